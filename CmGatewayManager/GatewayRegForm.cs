/*
 * Edits one gateway record and the list of CMs assigned to it, both stored in SQLite, and manages
 * a Windows service and two SNMP scripts. On load it fills the available CM list from Cminfo,
 * reads the gateway row from CmGatewayInfo into the fields, and loads that gateway's CMs from
 * GWCMList. Users move CMs between the two lists through hidden text boxes that remember the last
 * index each list reported. Saving rewrites GWCMList for the gateway IP, then replaces the
 * CmGatewayInfo row, each in its own transaction, and reloads both views. A timer polls the
 * service state to enable the service buttons, and the SNMP buttons run cmd scripts from the
 * program folder and show their output.
 */
using CmGatewayManager.Class;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Reflection;
using System.IO;

namespace CmGatewayManager
{
/// <summary>
/// GateWay 등록 폼
/// </summary>
	public class GatewayRegForm : Form
	{
        /// <summary>
        /// Container for timer1, so that Dispose releases the timer together with the form.
        /// </summary>
        private IContainer components = null;
        private Button buttonExit;
        private TextBox textGWmemo;
        private Button ButtonSave;
        private TextBox textGateName;
        private Label label71;
        private TextBox textGateIP;
        private Label label1;
        private Label label2;
        private TextBox textLogFileName;
        private Label label3;
        private TextBox textLogPath;
        private Label label4;
        private Label label5;
        private Label label6;
        /// <summary>
        /// CMs assigned to the gateway, with the CM IP in subitem 0 and the name in subitem 1;
        /// InsertGWCmList saves exactly these rows.
        /// </summary>
        private ListView listCM;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private Label label7;
        private ComboBox comboLogLevel;
        private ComboBox comboLogSize;
        private Button ButtonPath;
        private ComboBox comboBoxLOGPolicyDay;
        private Label label8;

        private System.Windows.Forms.FolderBrowserDialog dirDialog;
        private TextBox textGatePort;
        private Label label9;
        /// <summary>
        /// Every CM from Cminfo, filled by CMDisplayView; each row holds four subitems, but only
        /// two columns are shown.
        /// </summary>
        private ListView listViewCMList;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Button buttonListToSelect;
        private Button buttonSelectToList;
        /// <summary>
        /// Hidden box holding the index last reported by listViewCMList's ItemSelectionChanged; it
        /// stays empty until then, and buttonListToSelect_Click parses it with Int32.Parse.
        /// </summary>
        private TextBox textCmListIndex;
        /// <summary>
        /// Hidden box holding the index last reported by listCM; buttonSelectToList_Click parses it
        /// and then empties it.
        /// </summary>
        private TextBox textSelectCmListIndex;
        private Button buttonStop;
        private Button buttonStart;
        private Button buttonUninstall;
        private Button ButtonInstall;
        /// <summary>
        /// Enabled in the designer with a 1500 ms interval, so timer1_Tick starts polling the
        /// service as soon as the form runs.
        /// </summary>
        private Timer timer1;
        private Label label10;
        private Button button_SNMPInstall;
        private Button button_SNMPUnInstall;

		/// <summary>
		/// 생성자
		/// </summary>
		public GatewayRegForm()
		{
			// Creates the controls and wires every event handler, including Load and the timer's
			// Tick.
			InitializeComponent();
		}

		/// <summary>
		/// GateWay 등록 폼 로드
		/// </summary>
		/// <param name="sender">이벤트를 발생시킨 Object</param>
		/// <param name="e">이벤트 인수</param>
		private void GatewayRegForm_Load(object sender, EventArgs e)
		{
			// The combo boxes start on their first entries ("Debug", "100", "7"), so
			// InsertGateway's SelectedItem.ToString() has a selection even when no stored row
			// replaces them.
			comboLogLevel.SelectedIndex = 0;
			comboLogSize.SelectedIndex = 0;
            comboBoxLOGPolicyDay.SelectedIndex = 0;
            // Fills the available CMs first; GWListDisplay then loads the stored gateway and,
            // through DBtoCmlistDisplay, its assigned CMs.
            CMDisplayView();
            GWListDisplay();            
		}

        /// <summary>
        /// 텍스트 데이타 클리어
        /// </summary>
        private void ClearText()
        {
            // Resets the gateway fields to the same defaults Load uses and empties listViewCMList,
            // the available list; listCM is left as it is.
            textGateIP.Text = "";
            textGatePort.Text = "";
            textGateName.Text = "";
            textLogFileName.Text = "";
            textLogPath.Text = "";
            comboLogLevel.SelectedIndex = 0;
            comboLogSize.SelectedIndex = 0;
            comboBoxLOGPolicyDay.SelectedIndex = 0;
            textGWmemo.Text ="";
            listViewCMList.Items.Clear();
                
        }

        /// <summary>
        /// 데이타가 로드될 경우 작동- Data를 표시한다.
        /// </summary>
        /// <param name="GWIP">게이트웨이 IP</param>
        private void DBtoCmlistDisplay(string GWIP)
        {
            // ChoiceDbSelect takes the struct by ref and sets Succed and ResultSQL; each result
            // row is indexed by the column's position in the select list.
            SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();

                // The list is cleared first, so a reload replaces the rows instead of appending to
                // them.
                listCM.Items.Clear();
                // Single quotes are doubled for the SQL literal and null becomes an empty string,
                // so gateway IP a'b becomes 'a''b'. The inner join shows only GWCMList rows whose
                // CmIp also exists in cminfo.
                SQL.SQLString = "Select a.CmgateIp,a.CmIp,b.CmName  from GWCMList as a, cminfo as b where a.CmIp=b.CmIp and a.CmgateIp='" + (GWIP ?? "").Replace("'", "''") + "' order by a.CmgateIp ";

            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

            if (SQL.Succed)
            {
                // Invoke runs the delegate on the form's UI thread and returns only after it has
                // finished.
                this.Invoke((MethodInvoker)delegate
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        // Columns 1 and 2 are CmIp and CmName; the gateway IP in column 0 is not
                        // displayed.
                        listCM.Items.Add(new ListViewItem(new string[] { SQL.ResultSQL[i][1], SQL.ResultSQL[i][2] }));
                    }
                });
            }

        }

        /// <summary>
        /// 데이타가 로드될 경우 작동- Data를 표시한다.
        /// </summary>
        private void GWListDisplay()
        {
            // Only row 0 of CmGatewayInfo is read, because InsertGateway keeps the table at one
            // row.
            SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
            SQL.SQLString = "Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active,GwMemo,LastChangeTime from CmGatewayInfo order by CmgateIp ";

            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

            if (SQL.Succed)
            {
                // Indexes follow the select list; active (8) and LastChangeTime (10) are read but
                // not shown.
                textGateIP.Text = SQL.ResultSQL[0][0];
                textGatePort.Text = SQL.ResultSQL[0][1];
                textGateName.Text = SQL.ResultSQL[0][2];
                textLogFileName.Text = SQL.ResultSQL[0][3];
                textLogPath.Text = SQL.ResultSQL[0][4];
                // The stored strings, such as "500", are matched against the combo items.
                comboLogLevel.SelectedItem = SQL.ResultSQL[0][5];
                comboLogSize.SelectedItem = SQL.ResultSQL[0][6];
                comboBoxLOGPolicyDay.SelectedItem = SQL.ResultSQL[0][7];
                textGWmemo.Text = SQL.ResultSQL[0][9];
                // Loads the assigned CMs for the IP that was just put in the field.
                DBtoCmlistDisplay(textGateIP.Text);
            }

            // With no stored path, the log path defaults to the executable's folder with a
            // trailing backslash.
            if (textLogPath.Text == "")
            {
                string strFilePath = "";

                try
                {
                    // For example, C:\Apps\Manager.exe splits into C:, Apps and Manager.exe; the
                    // loop stops before the last part and gives C:\Apps\.
                    string prodAssem = Application.ExecutablePath.Replace('/', '\\');

                    string[] splitString = prodAssem.Split('\\');

                    if (splitString.Length > 0)
                    {
                        for (int i = 0; i < splitString.Length - 1; i++)
                        {
                            strFilePath = strFilePath + splitString[i] + "\\";
                        }

                    }

                    // If anything above throws, the catch leaves the path empty.
                    textLogPath.Text = strFilePath;

                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 게이트웨이에 소속된 CM 리스트를 등록한다.
        /// </summary>
        private bool InsertGWCmList()
        {

            // Returns true after the commit, or false after showing a message, which makes
            // ButtonSave_Click stop before the gateway row is written.
            SqlDataBase.DMLStruct SQL = new SqlDataBase.DMLStruct();

            // This delete runs inside the transaction below, so it is undone when an insert fails.
            SQL.SQLString = "delete from GWCMList  where CmgateIp='" + textGateIP.Text.Replace("'", "''") + "'";

            SQLiteTransaction SqlTransaction = null;

            // SqlDataBase.DataBaseName is used directly as the connection string.
            SQLiteConnection SqlConnection = new SQLiteConnection(SqlDataBase.DataBaseName);

            try
            {
                string InsertString = "INSERT INTO GWCMList (CmgateIp,CmIp,LastChangeTime) VALUES (@CmgateIp,@CmIp,@LastChangeTime)";

                SQLiteCommand InsertCommand = new SQLiteCommand(InsertString, SqlConnection);

                InsertCommand.CommandType = System.Data.CommandType.Text;
                // A timeout of 0 removes the command's time limit.
                InsertCommand.CommandTimeout = 0;

                SQLiteParameterCollection InsertParms = InsertCommand.Parameters;

                // The loop sets these by position 0, 1 and 2, so the order of these Add calls
                // matters.
                InsertParms.Add("@CmgateIp", DbType.String, 200);
                InsertParms.Add("@CmIp", DbType.String, 20);
                InsertParms.Add("@LastChangeTime", DbType.String, 20);

                SqlConnection.Open();

                // The delete and every insert share this transaction, so the gateway's list is
                // replaced as a whole or not at all.
                SqlTransaction = SqlConnection.BeginTransaction();

                InsertCommand.Transaction = SqlTransaction;

                using (SQLiteCommand DeleteCommand = new SQLiteCommand(SQL.SQLString, SqlConnection, SqlTransaction)) DeleteCommand.ExecuteNonQuery();

                // Prepared once; the loop only changes parameter values before each execution.
                InsertCommand.Prepare();

                // One row per listCM item; an empty list commits the delete alone and leaves the
                // gateway with no CM rows.
                for (int i = 0; i < listCM.Items.Count; i++)
                {
                    InsertParms[0].Value = textGateIP.Text;
                    // Subitem 0 holds the CM IP, whether the row came from the database or was
                    // copied from listViewCMList.
                    InsertParms[1].Value = listCM.Items[i].SubItems[0].Text ;
                    // Each row is stamped with the current clock when it is inserted; the
                    // 19-character format fits the 20-character parameter.
                    InsertParms[2].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    InsertCommand.ExecuteNonQuery();
                }

                SqlTransaction.Commit();
                SqlConnection.Close();
                InsertCommand.Dispose();

                return true;

            }
            catch (Exception )
            {
                // A transaction disposed without Commit is rolled back, which undoes the delete
                // and any inserts already run.
                if (SqlTransaction != null) SqlTransaction.Dispose();
                SqlConnection.Close();

                MessageBox.Show("CM LIST Insert Fail ReTry Again");

                return false;

            }

        }

        /// <summary>
        /// 게이트웨이를 등록한다.
        /// </summary>
        private bool InsertGateway()
        {

            // Replaces the single CmGatewayInfo row with the values in the form.
            SQLiteTransaction SqlTransaction = null;
            
            SQLiteConnection SqlConnection = new SQLiteConnection(SqlDataBase.DataBaseName);

            try
            {
                // The eleven columns follow the same order that GWListDisplay selects them in.
                string InsertString = "INSERT INTO CmGatewayInfo (CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active,GwMemo,LastChangeTime) VALUES (@CmgateIp,@GwPort,@CmGatewayName,@LogFileName,@LogFilePath,@logLevel,@LogFileSize,@LOGPolicyDay,@active,@GwMemo,@LastChangeTime)";

                SQLiteCommand InsertCommand = new SQLiteCommand(InsertString, SqlConnection);

                InsertCommand.CommandType = System.Data.CommandType.Text;
                InsertCommand.CommandTimeout = 0;

                SQLiteParameterCollection InsertParms = InsertCommand.Parameters;

                // InsertParms is indexed by position below, so indexes 0 to 10 must follow the order
                // of these Add calls.
                InsertParms.Add("@CmgateIp", DbType.String, 100);
                InsertParms.Add("@GwPort", DbType.String, 20);
                InsertParms.Add("@CmGatewayName", DbType.String, 200);
                InsertParms.Add("@LogFileName", DbType.String, 200);
                InsertParms.Add("@LogFilePath", DbType.String, 2000);
                InsertParms.Add("@logLevel", DbType.String, 200);
                InsertParms.Add("@LogFileSize", DbType.String, 200);
                InsertParms.Add("@LOGPolicyDay", DbType.String, 20);
                InsertParms.Add("@active", DbType.String, 200);
                InsertParms.Add("@GwMemo", DbType.String, 1800);
                InsertParms.Add("@LastChangeTime", DbType.String, 20);

                SqlConnection.Open();

                SqlTransaction = SqlConnection.BeginTransaction();

                InsertCommand.Transaction = SqlTransaction;

                // CmGatewayInfo holds a single gateway. Every save empties the whole table and
                // inserts the form's values as the one row, in one transaction, which is why
                // GWListDisplay reads only row 0.
                using (SQLiteCommand DeleteCommand = new SQLiteCommand("Delete from CmGatewayInfo ", SqlConnection, SqlTransaction)) DeleteCommand.ExecuteNonQuery();

                // Prepared after the delete, inside the same transaction, and executed once.
                InsertCommand.Prepare();

                InsertParms[0].Value = textGateIP.Text;
                InsertParms[1].Value = textGatePort.Text;
                InsertParms[2].Value = textGateName.Text;
                InsertParms[3].Value = textLogFileName.Text;
                InsertParms[4].Value = textLogPath.Text;
                // SelectedItem.ToString() needs a selection; Load's defaults or the stored values
                // provide one.
                InsertParms[5].Value = comboLogLevel.SelectedItem.ToString();
                InsertParms[6].Value = comboLogSize.SelectedItem.ToString();
                InsertParms[7].Value = comboBoxLOGPolicyDay.SelectedItem.ToString();
                // Every save stores active as "NEW", whatever value the table held before.
                InsertParms[8].Value = "NEW";
                InsertParms[9].Value = textGWmemo.Text; 
                InsertParms[10].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                InsertCommand.ExecuteNonQuery();

                SqlTransaction.Commit();
                SqlConnection.Close();
                SqlTransaction.Dispose();

                return true;

            }
            catch (Exception )
            {
                // Disposing the uncommitted transaction rolls back the delete, so the previous row
                // stays in place.
                if (SqlTransaction != null) SqlTransaction.Dispose();
                SqlConnection.Close();

                // Returning false stops ButtonSave_Click before it tells the user the data was saved.
                MessageBox.Show("Gateway Insert Fail ReTry Again");

                return false;

            }

        }

        /// <summary>
        /// CM 리스트를 리스트뷰에 표시한다.
        /// </summary>
        private void CMDisplayView()
        {
            // Rebuilds the list of available CMs from Cminfo, sorted by CmIp.
            SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();

            listViewCMList.Items.Clear();
            // CmMemo and LastChangeTime go into subitems 2 and 3 even though the list shows only
            // two columns.
            SQL.SQLString = "Select CmIp,CmName,CmMemo,LastChangeTime from Cminfo order by CmIp ";

            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);


            if (SQL.Succed)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        listViewCMList.Items.Add(new ListViewItem(new string[] { SQL.ResultSQL[i][0], SQL.ResultSQL[i][1], SQL.ResultSQL[i][2], SQL.ResultSQL[i][3]  }));
                    }
                });
            }
        }

        /// <summary>
        /// 로그 경로 선택
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void ButtonPath_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current path; on Cancel the text is left unchanged.
            dirDialog.SelectedPath = textLogPath.Text;

            if (DialogResult.OK == dirDialog.ShowDialog())
            {

                textLogPath.Text = dirDialog.SelectedPath;
            }
        }

        /// <summary>
        /// CM 리스트에 CM을 추가한다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void buttonListToSelect_Click(object sender, EventArgs e)
        {
            
            // Nothing happens until an available CM has been selected at least once.
            if (textCmListIndex.Text == "") return;
            // Looks up the IP by the stored index, not by the list's current selection.
            string CmIp = listViewCMList.Items[Int32.Parse(textCmListIndex.Text)].SubItems[0].Text;

            bool bAlreadyListed = false;

            for (int i = 0; i < listCM.Items.Count; i++)
            {

                if (listCM.Items[i].SubItems[0].Text == CmIp)
                {
                    bAlreadyListed = true;
                    break;
                }


            }
            if (bAlreadyListed == false)
            {
                this.Invoke((MethodInvoker)delegate
                {
                        // Copies only the IP and name; the memo and time subitems are not carried
                        // over.
                        listCM.Items.Add(new ListViewItem(new string[] { listViewCMList.Items[Int32.Parse(textCmListIndex.Text)].SubItems[0].Text, listViewCMList.Items[Int32.Parse(textCmListIndex.Text)].SubItems[1].Text }));

                });
            }
        }


        /// <summary>
        /// CM 리스트에서 CM 아이템의 선택이 바뀔때 발생
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void listCM_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // ItemSelectionChanged fires for both selection and deselection, and gives the index
            // of the item whose state changed.
            textSelectCmListIndex.Text = e.ItemIndex.ToString();
        }


        /// <summary>
        /// 선택 가능한 CM 리스트에서 CM 아이템의 선택이 바뀔때 발생
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void listViewCMList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Keeps the index for buttonListToSelect_Click.
            textCmListIndex.Text = e.ItemIndex.ToString();
        }

        /// <summary>
        /// 선택된 CM 리스트에서 CM을 삭제한다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void buttonSelectToList_Click(object sender, EventArgs e)
        {
            // Nothing happens until an assigned CM has been selected.
            if (textSelectCmListIndex.Text == "") return;


            this.Invoke((MethodInvoker)delegate
            {
                // Clearing the box after removal makes a second click return early until another
                // item is selected.
                listCM.Items.RemoveAt(Int32.Parse(textSelectCmListIndex.Text));
                textSelectCmListIndex.Text = "";
            });

        }

        /// <summary>
        /// 저장 버튼 클릭시 작동
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // Rebuilds the executable's folder in the same way GWListDisplay does, so the two
            // strings can be compared.
            string strFilePath = "";

            try
            {
                string prodAssem = Application.ExecutablePath.Replace('/', '\\');

                string[] splitString = prodAssem.Split('\\');

                if (splitString.Length > 0)
                {
                    for (int i = 0; i < splitString.Length - 1; i++)
                    {
                        strFilePath = strFilePath + splitString[i] + "\\";
                    }

                }

                // Warns when the log path is still the program folder; the save goes on after the
                // warning.
                if (textLogPath.Text == strFilePath)
                {
                    MessageBox.Show("LogPath Disk Full Attention");

                }

            }
            catch
            {

            }


            // Gateway에 소속된 CM 리스트 등록
            if (InsertGWCmList() == false) return;

            // Runs only after the CM list has been committed; if it fails, GWCMList already holds
            // the new rows for this gateway IP.
            if (InsertGateway() == false) return;

            // Reloads both lists, so the form shows what the database now holds and the available
            // list is rebuilt.
            GWListDisplay();
            CMDisplayView();

            MessageBox.Show("It has been saved.");

        }

        /// <summary>
        /// 종료 버튼 클릭시 작동
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            // Closing the form leads to Dispose, which stops timer1 through the component
            // container.
            Close();
        }

        /// <summary>
        /// service install
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void ButtonInstall_Click(object sender, EventArgs e)
        {
            try
            {
                // Registers the service executable found next to this program, passing the same
                // name string twice.
                ServiceInstaller serviceInstall = new ServiceInstaller();

                serviceInstall.InstallService(Application.StartupPath + "\\ELVIZOGatewayService.exe", "ELVIZOGatewayService", "ELVIZOGatewayService");
                MessageBox.Show("Service Install OK");
            }catch (Exception SwEx)
            {
                MessageBox.Show(SwEx.Message);
            }
        }

        /// <summary>
        /// service Start
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void buttonStart_Click(object sender, EventArgs e)
        {

           // Creating the controller does not check the service; reading Status throws when it is
           // not registered, and the catch shows that message.
           ServiceController service = new ServiceController("ELVIZOGatewayService");
            try
            {
                // Starts only from Stopped and waits up to 100 seconds; WaitForStatus throws on
                // expiry, and the catch shows the message.
                TimeSpan timeout = TimeSpan.FromMilliseconds(100000);
                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    MessageBox.Show("Service Start OK");
                }
            }
            catch (Exception SwEx)
            {

                MessageBox.Show(SwEx.Message);

            }

        }


        /// <summary>
        /// service Stop
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            ServiceController service = new ServiceController("ELVIZOGatewayService");
            try
            {
                // Stops only from Running and waits up to 30 seconds for Stopped.
                TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
                if (service.Status == ServiceControllerStatus.Running)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

                    MessageBox.Show("Service Stop OK");
                }
            }
            catch (Exception SwEx)
            {

                MessageBox.Show(SwEx.Message);

            }

        }


        /// <summary>
        /// service uninstall
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 Object</param>
        /// <param name="e">이벤트 인수</param>
        private void buttonUninstall_Click(object sender, EventArgs e)
        {
            try
            {
                ServiceInstaller serviceInstall = new ServiceInstaller();

                // Removes the service by its name; any exception is shown as a message.
                serviceInstall.UnInstallService("ELVIZOGatewayService");
                MessageBox.Show("Service Un Install OK  this Program Re Start !!!");
            }
            catch (Exception SwEx)
            {
              MessageBox.Show(SwEx.Message);
            }



        }

        /// <summary>
        /// Gateway 서비스가 실행중인지 체크
        /// </summary>
        private bool IsRunningService()
        {
            // Reading Status throws InvalidOperationException when the service is not registered,
            // so this returns false in that case.
            ServiceController service = new ServiceController("ELVIZOGatewayService");
            try
            {

                if (service.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
                else return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gateway 서비스가 설치되어 있는지 체크
        /// </summary>
        private bool IsInstalledService()
        {
            // Returns true whenever Status can be read, whatever its value, and false only when
            // reading it throws InvalidOperationException.
            ServiceController service = new ServiceController("ELVIZOGatewayService");
            try
            {
                if (service.Status == ServiceControllerStatus.Running || service.Status == ServiceControllerStatus.Stopped
                    || service.Status == ServiceControllerStatus.StartPending || service.Status == ServiceControllerStatus.StopPending)
                {
                    return true;
                }

                return true;
               
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs every 1.5 seconds. For example, when the service is installed and stopped, Install
        /// is disabled, Uninstall enabled, Start enabled and Stop disabled.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (IsInstalledService())
            {
                ButtonInstall.Enabled = false;
                buttonUninstall.Enabled = true;


                if (IsRunningService())
                {
                    buttonStart.Enabled = false;
                    buttonStop.Enabled = true;

                }
                else
                {
                    buttonStart.Enabled = true;
                    buttonStop.Enabled = false;
                }

            }
            else
            {
                // When the service is not installed, only Install is enabled.
                buttonStart.Enabled = false;
                buttonStop.Enabled = false;
                ButtonInstall.Enabled = true;
                buttonUninstall.Enabled = false;
            }


        }

        /// <summary>
        /// Runs the SNMP install script through cmd in the program's folder and shows what it
        /// writes to standard output.
        /// </summary>
        private void button_SNMPInstall_Click(object sender, EventArgs e)
        {

            string strFilePath = "";

            try
            {
                // Takes the full path of the running process's main module and cuts it to its
                // folder with a trailing backslash.
                string prodAssem = Process.GetCurrentProcess().MainModule.FileName;

                string[] splitString = prodAssem.Split('\\');

                if (splitString.Length > 0)
                {
                    for (int i = 0; i < splitString.Length - 1; i++)
                    {
                        strFilePath = strFilePath + splitString[i] + "\\";
                    }

                }

            }
            catch
            {

            }

            var startInfo = new ProcessStartInfo();
            var cmdProcess = new Process();
            startInfo.FileName = "C:\\Windows\\System32\\cmd.exe";
            // Removes the trailing backslash, so C:\Apps\ becomes C:\Apps.
            startInfo.WorkingDirectory = strFilePath.Substring(0, strFilePath.Length -1);
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = false;
            // Redirecting the standard streams needs UseShellExecute set to false.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardError = true;
            cmdProcess.StartInfo.Verb = "runas";
            startInfo.Verb = "runas";
            cmdProcess.StartInfo = startInfo;
            cmdProcess.Start();
            // Standard error is drained as it comes, so a full error pipe cannot block cmd.
            cmdProcess.BeginErrorReadLine();
            // The script name is resolved against the working directory set above.
            cmdProcess.StandardInput.Write("Install_Ubibase-Snmp_with_HealthLib.cmd");
            cmdProcess.StandardInput.Write(Environment.NewLine);
            // Closing standard input sends end-of-file, so cmd exits after running the script.
            cmdProcess.StandardInput.Close();
            // Reads all output until cmd closes the stream, before WaitForExit, so a full output
            // pipe cannot stall cmd.
            string strResult = cmdProcess.StandardOutput.ReadToEnd();
            cmdProcess.WaitForExit();
            cmdProcess.Close();


            MessageBox.Show(strResult, "Start", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Does the same as the install handler but runs the SNMP uninstall script.
        /// </summary>
        private void button_SNMPUnInstall_Click(object sender, EventArgs e)
        {
            string strFilePath = "";

            try
            {
                string prodAssem = Process.GetCurrentProcess().MainModule.FileName;

                string[] splitString = prodAssem.Split('\\');

                if (splitString.Length > 0)
                {
                    for (int i = 0; i < splitString.Length - 1; i++)
                    {
                        strFilePath = strFilePath + splitString[i] + "\\";
                    }

                }

            }
            catch
            {

            }

            var startInfo = new ProcessStartInfo();
            var cmdProcess = new Process();
            startInfo.FileName = "C:\\Windows\\System32\\cmd.exe";
            // Removes the trailing backslash from the folder path in the same way.
            startInfo.WorkingDirectory = strFilePath.Substring(0, strFilePath.Length - 1);

            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = false;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardError = true;
            cmdProcess.StartInfo.Verb = "runas";
            startInfo.Verb = "runas";
            cmdProcess.StartInfo = startInfo;
            cmdProcess.Start();
            // Standard error is drained as it comes, so a full error pipe cannot block cmd.
            cmdProcess.BeginErrorReadLine();
            // The script name is resolved against the working directory.
            cmdProcess.StandardInput.Write("Uninstall_Ubibase-Snmp_with_HealthLib.cmd");
            cmdProcess.StandardInput.Write(Environment.NewLine);
            cmdProcess.StandardInput.Close();
            string strResult = cmdProcess.StandardOutput.ReadToEnd();
            cmdProcess.WaitForExit();
            cmdProcess.Close();


            // Shows the script's standard output; standard error is read but not displayed.
            MessageBox.Show(strResult, "Start", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
            // Disposes the container, and with it timer1, only when called from Dispose() rather
            // than from a finalizer.
            if( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
		/// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            buttonExit = new System.Windows.Forms.Button();
            textGWmemo = new System.Windows.Forms.TextBox();
            ButtonSave = new System.Windows.Forms.Button();
            textGateName = new System.Windows.Forms.TextBox();
            label71 = new System.Windows.Forms.Label();
            textGateIP = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            textLogFileName = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            textLogPath = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            listCM = new System.Windows.Forms.ListView();
            columnHeader4 = new System.Windows.Forms.ColumnHeader();
            columnHeader5 = new System.Windows.Forms.ColumnHeader();
            label7 = new System.Windows.Forms.Label();
            comboLogLevel = new System.Windows.Forms.ComboBox();
            comboLogSize = new System.Windows.Forms.ComboBox();
            ButtonPath = new System.Windows.Forms.Button();
            comboBoxLOGPolicyDay = new System.Windows.Forms.ComboBox();
            label8 = new System.Windows.Forms.Label();
            dirDialog = new System.Windows.Forms.FolderBrowserDialog();
            textGatePort = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            listViewCMList = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            buttonListToSelect = new System.Windows.Forms.Button();
            buttonSelectToList = new System.Windows.Forms.Button();
            textCmListIndex = new System.Windows.Forms.TextBox();
            textSelectCmListIndex = new System.Windows.Forms.TextBox();
            buttonStop = new System.Windows.Forms.Button();
            buttonStart = new System.Windows.Forms.Button();
            buttonUninstall = new System.Windows.Forms.Button();
            ButtonInstall = new System.Windows.Forms.Button();
            timer1 = new System.Windows.Forms.Timer(components);
            label10 = new System.Windows.Forms.Label();
            button_SNMPInstall = new System.Windows.Forms.Button();
            button_SNMPUnInstall = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // buttonExit
            // 
            buttonExit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            buttonExit.Location = new System.Drawing.Point(570, 34);
            buttonExit.Name = "buttonExit";
            buttonExit.Size = new System.Drawing.Size(166, 21);
            buttonExit.TabIndex = 13;
            buttonExit.Text = "Exit";
            buttonExit.Click += buttonExit_Click;
            // 
            // textGWmemo
            // 
            textGWmemo.Location = new System.Drawing.Point(147, 171);
            textGWmemo.Multiline = true;
            textGWmemo.Name = "textGWmemo";
            textGWmemo.Size = new System.Drawing.Size(352, 116);
            textGWmemo.TabIndex = 9;
            // 
            // ButtonSave
            // 
            ButtonSave.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            ButtonSave.Location = new System.Drawing.Point(570, 9);
            ButtonSave.Name = "ButtonSave";
            ButtonSave.Size = new System.Drawing.Size(166, 21);
            ButtonSave.TabIndex = 11;
            ButtonSave.Text = "Save";
            ButtonSave.Click += ButtonSave_Click;
            // 
            // textGateName
            // 
            textGateName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            textGateName.Location = new System.Drawing.Point(147, 37);
            textGateName.Name = "textGateName";
            textGateName.Size = new System.Drawing.Size(352, 21);
            textGateName.TabIndex = 2;
            // 
            // label71
            // 
            label71.Location = new System.Drawing.Point(27, 9);
            label71.Name = "label71";
            label71.Size = new System.Drawing.Size(115, 21);
            label71.TabIndex = 20064;
            label71.Text = "Gateway IP/Port : ";
            label71.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textGateIP
            // 
            textGateIP.Location = new System.Drawing.Point(147, 9);
            textGateIP.Name = "textGateIP";
            textGateIP.Size = new System.Drawing.Size(229, 21);
            textGateIP.TabIndex = 0;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(27, 36);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(115, 21);
            label1.TabIndex = 20068;
            label1.Text = "Gateway Name : ";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(27, 63);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(115, 21);
            label2.TabIndex = 20070;
            label2.Text = "LOG File Name : ";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textLogFileName
            // 
            textLogFileName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            textLogFileName.Location = new System.Drawing.Point(147, 64);
            textLogFileName.Name = "textLogFileName";
            textLogFileName.Size = new System.Drawing.Size(352, 21);
            textLogFileName.TabIndex = 3;
            // 
            // label3
            // 
            label3.Location = new System.Drawing.Point(27, 90);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(115, 21);
            label3.TabIndex = 20072;
            label3.Text = "LOG Path : ";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textLogPath
            // 
            textLogPath.Location = new System.Drawing.Point(147, 91);
            textLogPath.Name = "textLogPath";
            textLogPath.Size = new System.Drawing.Size(322, 21);
            textLogPath.TabIndex = 4;
            // 
            // label4
            // 
            label4.Location = new System.Drawing.Point(-42, 343);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(115, 21);
            label4.TabIndex = 20074;
            label4.Text = "LOG Level : ";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label4.Visible = false;
            // 
            // label5
            // 
            label5.Location = new System.Drawing.Point(-4, 116);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(146, 21);
            label5.TabIndex = 20076;
            label5.Text = "LOG Size(Megabyte) : ";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            label6.Location = new System.Drawing.Point(28, 169);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(115, 21);
            label6.TabIndex = 20077;
            label6.Text = "Memo : ";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // listCM
            // 
            listCM.Columns.AddRange(new ColumnHeader[] { columnHeader4, columnHeader5 });
            listCM.FullRowSelect = true;
            listCM.GridLines = true;
            listCM.HideSelection = false;
            listCM.Location = new System.Drawing.Point(147, 301);
            listCM.Name = "listCM";
            listCM.Size = new System.Drawing.Size(352, 168);
            listCM.TabIndex = 20078;
            listCM.UseCompatibleStateImageBehavior = false;
            listCM.View = System.Windows.Forms.View.Details;
            listCM.ItemSelectionChanged += listCM_ItemSelectionChanged;
            // 
            // columnHeader4
            // 
            columnHeader4.Text = "CM IP";
            columnHeader4.Width = 210;
            // 
            // columnHeader5
            // 
            columnHeader5.Text = "CM Name";
            columnHeader5.Width = 300;
            // 
            // label7
            // 
            label7.Location = new System.Drawing.Point(26, 301);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(115, 21);
            label7.TabIndex = 20079;
            label7.Text = "CM List : ";
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboLogLevel
            // 
            comboLogLevel.FormattingEnabled = true;
            comboLogLevel.Items.AddRange(new object[] { "Debug", "Full", "Simple" });
            comboLogLevel.Location = new System.Drawing.Point(79, 343);
            comboLogLevel.Name = "comboLogLevel";
            comboLogLevel.Size = new System.Drawing.Size(352, 20);
            comboLogLevel.TabIndex = 6;
            comboLogLevel.Visible = false;
            // 
            // comboLogSize
            // 
            comboLogSize.BackColor = System.Drawing.SystemColors.Window;
            comboLogSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboLogSize.FormattingEnabled = true;
            comboLogSize.Items.AddRange(new object[] { "100", "500", "1000" });
            comboLogSize.Location = new System.Drawing.Point(147, 117);
            comboLogSize.Name = "comboLogSize";
            comboLogSize.Size = new System.Drawing.Size(352, 20);
            comboLogSize.TabIndex = 20082;
            // 
            // ButtonPath
            // 
            ButtonPath.Location = new System.Drawing.Point(474, 90);
            ButtonPath.Name = "ButtonPath";
            ButtonPath.Size = new System.Drawing.Size(24, 21);
            ButtonPath.TabIndex = 5;
            ButtonPath.Text = "...";
            ButtonPath.UseVisualStyleBackColor = true;
            ButtonPath.Click += ButtonPath_Click;
            // 
            // comboBoxLOGPolicyDay
            // 
            comboBoxLOGPolicyDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxLOGPolicyDay.FormattingEnabled = true;
            comboBoxLOGPolicyDay.Items.AddRange(new object[] { "7", "14", "21", "31", "90", "180", "365", "730", "1400", "4000", "8000", "10000" });
            comboBoxLOGPolicyDay.Location = new System.Drawing.Point(147, 143);
            comboBoxLOGPolicyDay.Name = "comboBoxLOGPolicyDay";
            comboBoxLOGPolicyDay.Size = new System.Drawing.Size(352, 20);
            comboBoxLOGPolicyDay.TabIndex = 20085;
            // 
            // label8
            // 
            label8.Location = new System.Drawing.Point(27, 142);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(115, 21);
            label8.TabIndex = 20084;
            label8.Text = "LOG Policy Day : ";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textGatePort
            // 
            textGatePort.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            textGatePort.Location = new System.Drawing.Point(399, 9);
            textGatePort.Name = "textGatePort";
            textGatePort.Size = new System.Drawing.Size(98, 21);
            textGatePort.TabIndex = 1;
            // 
            // label9
            // 
            label9.Location = new System.Drawing.Point(376, 9);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(16, 21);
            label9.TabIndex = 20087;
            label9.Text = "/";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // listViewCMList
            // 
            listViewCMList.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            listViewCMList.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2 });
            listViewCMList.FullRowSelect = true;
            listViewCMList.GridLines = true;
            listViewCMList.HideSelection = false;
            listViewCMList.Location = new System.Drawing.Point(569, 301);
            listViewCMList.Name = "listViewCMList";
            listViewCMList.Size = new System.Drawing.Size(166, 168);
            listViewCMList.TabIndex = 10;
            listViewCMList.UseCompatibleStateImageBehavior = false;
            listViewCMList.View = System.Windows.Forms.View.Details;
            listViewCMList.ItemSelectionChanged += listViewCMList_ItemSelectionChanged;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "CM IP";
            columnHeader1.Width = 210;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "CM Name";
            columnHeader2.Width = 300;
            // 
            // buttonListToSelect
            // 
            buttonListToSelect.Font = new System.Drawing.Font("Gulim", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            buttonListToSelect.Location = new System.Drawing.Point(522, 359);
            buttonListToSelect.Name = "buttonListToSelect";
            buttonListToSelect.Size = new System.Drawing.Size(38, 21);
            buttonListToSelect.TabIndex = 20089;
            buttonListToSelect.Text = "<<";
            buttonListToSelect.UseVisualStyleBackColor = true;
            buttonListToSelect.Click += buttonListToSelect_Click;
            // 
            // buttonSelectToList
            // 
            buttonSelectToList.Location = new System.Drawing.Point(522, 332);
            buttonSelectToList.Name = "buttonSelectToList";
            buttonSelectToList.Size = new System.Drawing.Size(38, 21);
            buttonSelectToList.TabIndex = 20090;
            buttonSelectToList.Text = ">>";
            buttonSelectToList.UseVisualStyleBackColor = true;
            buttonSelectToList.Click += buttonSelectToList_Click;
            // 
            // textCmListIndex
            // 
            textCmListIndex.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            textCmListIndex.Location = new System.Drawing.Point(490, 171);
            textCmListIndex.Name = "textCmListIndex";
            textCmListIndex.Size = new System.Drawing.Size(59, 21);
            textCmListIndex.TabIndex = 20091;
            textCmListIndex.Visible = false;
            // 
            // textSelectCmListIndex
            // 
            textSelectCmListIndex.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            textSelectCmListIndex.Location = new System.Drawing.Point(490, 198);
            textSelectCmListIndex.Name = "textSelectCmListIndex";
            textSelectCmListIndex.Size = new System.Drawing.Size(59, 21);
            textSelectCmListIndex.TabIndex = 20092;
            textSelectCmListIndex.Visible = false;
            // 
            // buttonStop
            // 
            buttonStop.Location = new System.Drawing.Point(569, 140);
            buttonStop.Name = "buttonStop";
            buttonStop.Size = new System.Drawing.Size(167, 21);
            buttonStop.TabIndex = 20096;
            buttonStop.Text = "Service Stop";
            buttonStop.Click += buttonStop_Click;
            // 
            // buttonStart
            // 
            buttonStart.Location = new System.Drawing.Point(569, 116);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new System.Drawing.Size(167, 21);
            buttonStart.TabIndex = 20095;
            buttonStart.Text = "Service Start";
            buttonStart.Click += buttonStart_Click;
            // 
            // buttonUninstall
            // 
            buttonUninstall.Location = new System.Drawing.Point(570, 201);
            buttonUninstall.Name = "buttonUninstall";
            buttonUninstall.Size = new System.Drawing.Size(166, 21);
            buttonUninstall.TabIndex = 20094;
            buttonUninstall.Text = "Service Uninstall";
            buttonUninstall.Click += buttonUninstall_Click;
            // 
            // ButtonInstall
            // 
            ButtonInstall.Location = new System.Drawing.Point(570, 174);
            ButtonInstall.Name = "ButtonInstall";
            ButtonInstall.Size = new System.Drawing.Size(166, 21);
            ButtonInstall.TabIndex = 20093;
            ButtonInstall.Text = "Service Install";
            ButtonInstall.Click += ButtonInstall_Click;
            // 
            // timer1
            // 
            timer1.Enabled = true;
            timer1.Interval = 1500;
            timer1.Tick += timer1_Tick;
            // 
            // label10
            // 
            label10.ForeColor = System.Drawing.Color.Red;
            label10.Location = new System.Drawing.Point(504, 92);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(213, 21);
            label10.TabIndex = 20097;
            label10.Text = "** LogPath Disk Full Attention";
            label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_SNMPInstall
            // 
            button_SNMPInstall.Location = new System.Drawing.Point(569, 242);
            button_SNMPInstall.Name = "button_SNMPInstall";
            button_SNMPInstall.Size = new System.Drawing.Size(167, 21);
            button_SNMPInstall.TabIndex = 20098;
            button_SNMPInstall.Text = "SNMP Install";
            button_SNMPInstall.Click += button_SNMPInstall_Click;
            // 
            // button_SNMPUnInstall
            // 
            button_SNMPUnInstall.Location = new System.Drawing.Point(569, 266);
            button_SNMPUnInstall.Name = "button_SNMPUnInstall";
            button_SNMPUnInstall.Size = new System.Drawing.Size(167, 21);
            button_SNMPUnInstall.TabIndex = 20099;
            button_SNMPUnInstall.Text = "SNMP Uninstall";
            button_SNMPUnInstall.Click += button_SNMPUnInstall_Click;
            // 
            // GatewayRegForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(745, 474);
            Controls.Add(button_SNMPUnInstall);
            Controls.Add(button_SNMPInstall);
            Controls.Add(label10);
            Controls.Add(buttonStop);
            Controls.Add(buttonStart);
            Controls.Add(buttonUninstall);
            Controls.Add(ButtonInstall);
            Controls.Add(textSelectCmListIndex);
            Controls.Add(textCmListIndex);
            Controls.Add(buttonSelectToList);
            Controls.Add(buttonListToSelect);
            Controls.Add(listViewCMList);
            Controls.Add(label9);
            Controls.Add(textGatePort);
            Controls.Add(comboBoxLOGPolicyDay);
            Controls.Add(label8);
            Controls.Add(ButtonPath);
            Controls.Add(comboLogSize);
            Controls.Add(comboLogLevel);
            Controls.Add(label7);
            Controls.Add(listCM);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(textLogPath);
            Controls.Add(label2);
            Controls.Add(textLogFileName);
            Controls.Add(label1);
            Controls.Add(textGateIP);
            Controls.Add(buttonExit);
            Controls.Add(textGWmemo);
            Controls.Add(ButtonSave);
            Controls.Add(textGateName);
            Controls.Add(label71);
            Name = "GatewayRegForm";
            ShowIcon = false;
            Text = "GatewayRegForm";
            Load += GatewayRegForm_Load;
            ResumeLayout(false);
            PerformLayout();

        }

		#endregion
    }

}
