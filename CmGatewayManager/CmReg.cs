/*
 * Lets the user maintain the Cminfo table of CM entries keyed by IP. The list shows every stored
 * row, and selecting a row copies its fields into the text boxes. Save and Delete act on whatever
 * IP is in the IP box: Save looks the IP up and then either updates that row or inserts a new one
 * in a parameterized transaction, and Delete looks it up and removes it. After each successful
 * change DisplayView clears the inputs and reloads the list from the database, so the list always
 * reflects what is stored rather than any in-memory state. Reads and string-built statements go
 * through the SqlDataBase helpers, with quotes doubled by EscapeSql.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CmGatewayManager.Class;

namespace CmGatewayManager
{
    public partial class CmReg : Form
    {

        #region New, Load


        public CmReg()
        {
            // InitializeComponent attaches the Load, click and selection handlers, so the list is
            // first filled when the form loads.
            InitializeComponent();
        }
        #endregion
        #region DataBase



        /// <summary>
        /// [insert] CM
        /// </summary>
        /// <returns>성공:'True' 실패:'False'</returns>
        private bool InsertCm()
        {
            // tran is declared outside the try so the catch block can still reach it when a later
            // step throws.
            System.Data.SQLite.SQLiteTransaction tran = null;
            System.Data.SQLite.SQLiteConnection cn = new System.Data.SQLite.SQLiteConnection(SqlDataBase.DataBaseName);
            try
            {
                string strInsert = "INSERT INTO Cminfo (CmIp,CmPort,CmName,CmMemo,LastChangeTime) VALUES (@CmIp,@CmPort,@CmName,@CmMemo,@LastChangeTime)";

                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(strInsert, cn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;

                System.Data.SQLite.SQLiteParameterCollection param = cmd.Parameters;

                param.Add("@CmIp", DbType.String, 100);
                param.Add("@CmPort", DbType.String, 100);
                param.Add("@CmName", DbType.String, 200);
                param.Add("@CmMemo", DbType.String, 1800);
                param.Add("@LastChangeTime", DbType.String, 20);
               
                cn.Open();
                tran = cn.BeginTransaction();
                cmd.Transaction = tran;
                cmd.Prepare();
                // Parameters are added by name but filled by position, so indexes 0 to 4 must keep
                // the order of the Add calls above.
                param[0].Value = textCmIP.Text;
                param[1].Value = textPort.Text;
                param[2].Value = textCMName.Text;
                param[3].Value = textCmMwmo.Text;
                // This format yields 19 characters, within the size of 20 given to
                // @LastChangeTime. The UPDATE in ButtonSave_Click uses the same format, so both
                // paths store text in the same shape.
                param[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                cmd.ExecuteNonQuery();
                tran.Commit();

                cn.Close();
                cmd.Dispose();
                return true;

            }
            catch (Exception)
            {
                // Any exception gives false, and the caller then skips the refresh. The open
                // transaction is rolled back and the connection closed, so no lock stays held.
                if (tran != null) tran.Dispose();
                cn.Close();
                return false;
            }
        }
        #endregion

        #region Function


        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a value inside its quoted SQL literal: a'b becomes
            // a''b, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        private void ClearText()
        {
            textCmIP.Text = "";
            
            textPort.Text = "";
            textCMName.Text = "";
            textCmMwmo.Text = "";
        }

        private void DeleteCm()
        {

         

            SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
            // Both the lookup and the delete match on the IP box text, not on the list selection,
            // so an IP typed by hand can also be deleted.
            SQL.SQLString = "Select CmIp from Cminfo where CmIp = '" + EscapeSql(textCmIP.Text) + "'  limit 1";
            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

            if (SQL.Succed)
            {
                SqlDataBase.DMLStruct DML = new SqlDataBase.DMLStruct();

                DML.SQLString = "delete from Cminfo  where CmIp='" + EscapeSql(textCmIP.Text) + "'";

                SqlDataBase.ChoiceDbDML(ref DML, SqlDataBase.DataBaseName);
                // 성공여부 처리 
                if (DML.Succed)
                    DisplayView();

                else
                    MessageBox.Show("delete CM IP Fail ");
            }
            else
            {
                // This message is shown whenever the lookup does not report success, and nothing
                // is deleted.
                MessageBox.Show("delete CM IP No Match ");
            }
        }

        /// <summary>
        ///  개체 내용 표시
        /// </summary>
        private void DisplayView()
        {
            SqlDataBase.SelectStruct SQL;
            // ClearText runs on every refresh, so after a save or delete the input boxes stay
            // empty until a row is selected again.
            this.ClearText();

            // listView 초기화
            listData.Items.Clear();

            SQL = new SqlDataBase.SelectStruct();
            // The columns are selected in the same order as the list's columns: IP, Port, Name,
            // Memo, LastChangeTime.
            SQL.SQLString = "Select CmIp,CmPort,CmName,CmMemo,LastChangeTime from Cminfo order by CmIp ";
            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

            // 성공여부 처리 
            if (SQL.Succed)
            {
                // Invoke runs the loop on the form's UI thread. When it is called from Load or a
                // click handler, it runs synchronously.
                this.Invoke(new MethodInvoker(() =>
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        // listView에 추가

                        listData.Items.Add(new ListViewItem(new string[] {

                                 SQL.ResultSQL[i][0],
                                 SQL.ResultSQL[i][1],
                                 SQL.ResultSQL[i][2],
                                 SQL.ResultSQL[i][3],
                                 SQL.ResultSQL[i][4]
                          }));

                    }
                }));
            }
        }

        /// <summary>
        /// 폼로드 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmReg_Load(object sender, EventArgs e)
        {
            this.DisplayView();
        }
        #endregion



        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // 필수 입력부분 체크하기
            if (textCmIP.Text == "" || textPort.Text == "")
            {


                MessageBox.Show("CM IP null or CM Port null !!!");
            }
            else
            {
                SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
                // Only IP and port are required; name and memo may be empty. Entries are keyed by
                // IP, so an existing IP is updated in place (its port can change) and any other IP
                // is inserted as a new row.
                SQL.SQLString = "Select CmIp from Cminfo where CmIp = '" + EscapeSql(textCmIP.Text) + "'  limit 1";
                SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
                bool saved = true;

                if (SQL.Succed)
                {
                   
                        SqlDataBase.DMLStruct DML = new SqlDataBase.DMLStruct();

                        DML.SQLString = "UPDATE Cminfo SET CmName='" + EscapeSql(textCMName.Text) + "' , CmPort='" + EscapeSql(textPort.Text) + "',CmMemo='" + EscapeSql(textCmMwmo.Text) + "',LastChangeTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE CmIp = '" + EscapeSql(textCmIP.Text) + "'";

                        SqlDataBase.ChoiceDbDML(ref DML, SqlDataBase.DataBaseName);

                        // 성공여부 처리 
                        if (DML.Succed)
                            this.DisplayView();
                        else
                            saved = false;
 


                }
                else
                {


                    // InsertCm reads the same text boxes, which DisplayView clears only after the
                    // insert has returned.
                    if (this.InsertCm())
                        this.DisplayView();
                    else
                        saved = false;
                    }
                // saved stays true unless the update or insert fails, so a single message reports
                // either outcome.
                if (saved)
                    MessageBox.Show("It has been saved.");
                else
                    MessageBox.Show("save CM IP Fail ");
            }
        }


        private void ButtonDelete_Click(object sender, EventArgs e)
        {

            // The selected index is saved before DeleteCm, because DisplayView rebuilds the
            // list and drops the selection.
            int nSelectedIndex = 0;

            // With nothing selected the index stays 0, so the first remaining row is selected
            // afterwards.
            if (listData.SelectedItems.Count > 0)
                nSelectedIndex = listData.SelectedItems[0].Index;

            DeleteCm();


            // With five rows and index 1 selected, the delete leaves four rows and 2 < 4, so index
            // 1 (the row that followed the deleted one) is selected. With index 4 selected, 5 < 4
            // fails, so the last row, index 3, is selected. Selecting raises
            // listData_ItemSelectionChanged, which refills the text boxes.
            if (listData.Items.Count > 0)
            {
                if (nSelectedIndex + 1 < listData.Items.Count)
                {
                    listData.Items[nSelectedIndex].Selected = true;
                }
                else
                {
                    listData.Items[listData.Items.Count - 1].Selected = true;
                }
            }

        }

        private void listData_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The handler also runs when an item is deselected, because e.IsSelected is not
            // checked, so the boxes take the values of whichever item changed. When the IP cell is
            // empty, only IP and port are copied, and name and memo keep their previous text.
            if (listData.Items[e.ItemIndex].SubItems[0].Text != "")
            {
                textCmIP.Text = listData.Items[e.ItemIndex].SubItems[0].Text;
                textPort.Text = listData.Items[e.ItemIndex].SubItems[1].Text;
                textCMName.Text = listData.Items[e.ItemIndex].SubItems[2].Text;
                textCmMwmo.Text = listData.Items[e.ItemIndex].SubItems[3].Text;

            }
            else
            {
                textCmIP.Text = listData.Items[e.ItemIndex].SubItems[0].Text;
                textPort.Text = listData.Items[e.ItemIndex].SubItems[1].Text;
                MessageBox.Show("Fail Data Select");
            }
          
        }

       
    }
}
