/*
 * Manages the rows of the DBSync table in a SQLite database through the Class.SqlDataBase helpers.
 * On Load, the table-name and local-gateway combos are filled from SyncTableName and
 * CmGatewayInfo, and the DBSync rows are then listed. Selecting a list row copies its values into
 * the inputs. Save updates the row keyed by local IP, sync IP and table name, or inserts one
 * through a parameterized command, and Delete removes the row matching the inputs. After a
 * successful change, ClearText resets the inputs and DisplayView reloads the list. Each combo's
 * Enabled flag is shared state that ClearText and the selection handlers use as a guard.
 */
namespace CmGatewayManager
{
    using System;
    using System.Data;
    using System.Windows.Forms;

    /// <summary>
    /// DB Sync 설정 화면
    /// </summary>
    public class DBSyncForm : Form
    {
        private Label label1;
        /// <summary>
        /// Read-only. It is filled only by the gateway combo handler from
        /// CmGatewayInfo.CmGatewayName, and it is never saved.
        /// </summary>
        private TextBox textGateName;
        /// <summary>
        /// Holds local gateway IPs from CmGatewayInfo. Its selected text is the first part of the
        /// DBSync row key.
        /// </summary>
        private ComboBox comboGateWayIP;
        private Label label5;
        private Label label2;
        /// <summary>
        /// Free-text sync gateway IP. It is the second part of the row key and is stored as typed.
        /// </summary>
        private TextBox textBoxBackupIP;
        private Label label3;
        private ComboBox comboBoxDBTablename;
        /// <summary>
        /// Seven columns whose order matches the select in DisplayView and the header order set up
        /// in InitializeComponent.
        /// </summary>
        private ListView listData;
        private ColumnHeader columnHeader32;
        private ColumnHeader columnHeader35;
        private ColumnHeader columnHeader39;
        private ColumnHeader columnHeader40;
        private ColumnHeader columnHeader1;
        /// <summary>
        /// Fixed choices of seconds set in InitializeComponent. No handler is attached, so
        /// selecting one triggers no lookup.
        /// </summary>
        private ComboBox comboBoxCyclicTime;
        private Label label4;
        /// <summary>
        /// Ticked maps to the stored text "Geo Redundancy" and unticked to "Local Redundancy".
        /// </summary>
        private CheckBox checkBoxGeoRedundancy;
        private Label label6;
        private TextBox textSyncMemo;
        private Button buttonExit;
        private Button ButtonSave;
        private Button ButtonDelete;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        /// <summary>
        /// Nothing assigns this field in InitializeComponent, so it stays null and Dispose only
        /// disposes the base form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 생성자
        /// </summary>
        public DBSyncForm()
        {
            // Builds the controls and wires the Load event. No database access happens until Load
            // fires.
            InitializeComponent();
        }

        /// <summary>
        /// SQL 문자열 리터럴용 작은따옴표 이스케이프
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal: O'Neil
            // becomes O''Neil. Null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 게이트웨이 목록
        /// </summary>
        private void GWListADD()
        {
            Class.SqlDataBase.SelectStruct SQL;
            // Clearing first means a failed select below leaves the combo empty rather than
            // holding stale entries.
            comboGateWayIP.Items.Clear();

            SQL = new Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "Select CmgateIp from CmGatewayInfo order by CmgateIp ";
            // The struct is passed by ref; the helper sets Succed and ResultSQL on it.
            // ResultSQL[i][0] is the first selected column of row i.
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            // On failure nothing is reported here, and the combo stays empty.
            if (SQL.Succed)
            {
                // Items are added through Invoke on the form's thread. The window handle exists by
                // the time Load runs.
                this.Invoke((MethodInvoker)(() =>
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        // Raw IP text from the database becomes the combo item, and the save paths
                        // later read that text back with ToString.
                        comboGateWayIP.Items.Add(SQL.ResultSQL[i][0]);
                    }
                }));
            }
        }

        /// <summary>
        /// DB 테이블명 목록
        /// </summary>
        private void TableListADD()
        {
            Class.SqlDataBase.SelectStruct SQL;
            comboBoxDBTablename.Items.Clear();

            SQL = new Class.SqlDataBase.SelectStruct();
            // Table names come from SyncTableName. The memo for each name is looked up separately
            // when one is selected.
            SQL.SQLString = "Select Sync_tablename from SyncTableName order by Sync_tablename ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        comboBoxDBTablename.Items.Add(SQL.ResultSQL[i][0]);
                    }
                }));
            }
        }

        /// <summary>
        /// 폼로드
        /// </summary>
        private void DBSyncForm_Load(object sender, EventArgs e)
        {
            // The combos are filled before the list. Row values are matched against combo items
            // when a row is selected.
            TableListADD();
            // Runs after TableListADD, so both combos are filled by the time the list is drawn.
            GWListADD();
            DisplayView();
        }

        /// <summary>
        /// 종료 버튼 클릭
        /// </summary>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            // Close ends with Dispose below, which releases the controls.
            this.Close();
        }

        /// <summary>
        /// 로컬게이트웨이IP 선택
        /// </summary>
        private void comboGateWayIP_SelectedIndexChanged(object sender, EventArgs e)
        {
            textGateName.Text = "";
            // Enabled doubles as a guard. ClearText disables the combo before it sets
            // SelectedIndex, so the name lookup is skipped then, but the name box is still cleared
            // above.
            if (comboGateWayIP.Enabled)
            {
                // Disabled while the query runs and restored afterwards, so the next user
                // selection triggers a lookup again.
                comboGateWayIP.Enabled = false;

                Class.SqlDataBase.SelectStruct SQL;
                SQL = new Class.SqlDataBase.SelectStruct();
                // SqlText keeps a quote inside the IP text from ending the literal early, so the
                // where clause compares the whole value.
                SQL.SQLString = "Select CmGatewayName from CmGatewayInfo where CmgateIp = '" + SqlText(comboGateWayIP.SelectedItem.ToString()) + "'";
                Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
                if (SQL.Succed)
                {
                    // Only the first row of the result is read.
                    textGateName.Text = SQL.ResultSQL[0][0];
                }

                // Reached whether or not the select succeeded, so the combo never stays disabled
                // after a lookup.
                comboGateWayIP.Enabled = true;
            }
        }

        /// <summary>
        /// DB 테이블명 선택
        /// </summary>
        private void comboBoxDBTablename_SelectedIndexChanged(object sender, EventArgs e)
        {
            textSyncMemo.Text = "";
            // Same Enabled guard as the gateway combo: ClearText resets the index while the combo
            // is disabled, so no memo lookup runs then.
            if (comboBoxDBTablename.Enabled)
            {
                comboBoxDBTablename.Enabled = false;

                Class.SqlDataBase.SelectStruct SQL;
                SQL = new Class.SqlDataBase.SelectStruct();
                // The memo is looked up by the exact table name text shown in the combo.
                SQL.SQLString = "Select SyncTableMemo from SyncTableName where Sync_tablename = '" + SqlText(comboBoxDBTablename.SelectedItem.ToString()) + "'";
                Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
                if (SQL.Succed)
                {
                    textSyncMemo.Text = SQL.ResultSQL[0][0];
                }
                // Restored after both success and failure, matching the gateway combo handler.
                comboBoxDBTablename.Enabled = true;
            }
        }

        /// <summary>
        /// DBSync 저장
        /// </summary>
        private bool InsertDBSync()
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            // DataBaseName is used as the connection string here and as the database argument of
            // the select helpers, so all queries address the same database.
            System.Data.SQLite.SQLiteConnection sqlite3Connection = new System.Data.SQLite.SQLiteConnection(Class.SqlDataBase.DataBaseName);
            try
            {
                System.Data.SQLite.SQLiteCommand sqlite3CommandObj = new System.Data.SQLite.SQLiteCommand("INSERT INTO DBSync (CmgateIp,SyncGateWayIP,RedundancyDEV,Sync_tablename,CyclicTime,LastChangeTime) "
                    + "VALUES (@CmgateIp,@SyncGateWayIP,@RedundancyDEV,@Sync_tablename,@CyclicTime,@LastChangeTime)", sqlite3Connection);
                sqlite3CommandObj.CommandType = CommandType.Text;
                // A value of 0 removes the command time limit, so the insert waits for the
                // database rather than failing on time.
                sqlite3CommandObj.CommandTimeout = 0;

                System.Data.SQLite.SQLiteParameterCollection param = sqlite3CommandObj.Parameters;

                // Each Add creates an empty string parameter with a size. Values are assigned only
                // after Prepare, by index.
                param.Add("@CmgateIp", DbType.String, 100);
                param.Add("@SyncGateWayIP", DbType.String, 100);
                param.Add("@RedundancyDEV", DbType.String, 100);
                param.Add("@Sync_tablename", DbType.String, 200);
                param.Add("@CyclicTime", DbType.String, 100);
                param.Add("@LastChangeTime", DbType.String, 20);

                // Open, BeginTransaction, attaching the transaction and Prepare must come in this
                // order, because a transaction needs an open connection and the command must carry
                // it before it executes.
                sqlite3Connection.Open();
                transaction = sqlite3Connection.BeginTransaction();
                sqlite3CommandObj.Transaction = transaction;
                sqlite3CommandObj.Prepare();

                // These two strings are read back by the list handler. Only "Geo Redundancy" ticks
                // the checkbox.
                string Redundancy = "Geo Redundancy";
                if (!checkBoxGeoRedundancy.Checked)
                    Redundancy = "Local Redundancy";

                // Parameters are filled by position, so this order must follow the Add calls
                // above.
                param[0].Value = comboGateWayIP.SelectedItem.ToString();
                param[1].Value = textBoxBackupIP.Text;
                param[2].Value = Redundancy;
                param[3].Value = comboBoxDBTablename.SelectedItem.ToString();
                param[4].Value = comboBoxCyclicTime.SelectedItem.ToString();
                // The 19-character text fits the declared size of 20 and sorts correctly as plain
                // text.
                param[5].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Inserts exactly one row. Commit then makes it visible to the select-based
                // helpers that DisplayView uses.
                sqlite3CommandObj.ExecuteNonQuery();
                transaction.Commit();
                sqlite3Connection.Close();
                // The command is disposed after the connection is closed. The connection object
                // itself is only closed, in both paths.
                sqlite3CommandObj.Dispose();

                return true;

            }
            catch (Exception)
            {
                // Any failure rolls back, closes, tells the user and returns false, and the caller
                // then leaves the inputs and list unchanged.
                if (transaction != null) transaction.Dispose();
                // Closing here covers failures after Open as well as those before it.
                sqlite3Connection.Close();
                MessageBox.Show("DBSync Insert Fail ReTry Again");
                return false;
            }
        }

        /// <summary>
        /// 텍스트 입력 박스 지우기
        /// </summary>
        private void ClearText()
        {
            // Resets every input so the next Save starts from defaults. After the reset the cyclic
            // time is "30", and redundancy is local because the box is unticked.
            textBoxBackupIP.Text = "";
            textGateName.Text = "";
            textSyncMemo.Text = "";
            checkBoxGeoRedundancy.Checked = false;
            // Every combo must hold at least one item, because setting SelectedIndex to 0 on an
            // empty list throws.
            comboGateWayIP.Enabled = false;
            comboGateWayIP.SelectedIndex = 0;
            comboGateWayIP.Enabled = true;

            comboBoxDBTablename.Enabled = false;
            comboBoxDBTablename.SelectedIndex = 0;
            comboBoxDBTablename.Enabled = true;
            // The cyclic combo has no handler, so this toggle only mirrors the other two. Index 0
            // is "30".
            comboBoxCyclicTime.Enabled = false;
            comboBoxCyclicTime.SelectedIndex = 0;
            comboBoxCyclicTime.Enabled = true;
        }

        /// <summary>
        /// Display
        /// </summary>
        private void DisplayView()
        {
            Class.SqlDataBase.SelectStruct SQL;
            // Emptied first, so a failed select shows an empty list instead of stale rows.
            listData.Items.Clear();

            // The column order here fixes the subitem indexes used in the list selection handler.
            SQL = new Class.SqlDataBase.SelectStruct();
            // SyncState is only displayed here; neither save path writes it.
            SQL.SQLString = "Select CmgateIp,SyncGateWayIP,RedundancyDEV,Sync_tablename,CyclicTime,SyncState,LastChangeTime from DBSync order by  CmgateIp,SyncGateWayIP,Sync_tablename ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        // Subitem order equals select column order, so index 5 is SyncState and 6
                        // is LastChangeTime.
                        listData.Items.Add(new ListViewItem(new string[] {
                              SQL.ResultSQL[i][0]
                            , SQL.ResultSQL[i][1]
                            , SQL.ResultSQL[i][2]
                            , SQL.ResultSQL[i][3]
                            , SQL.ResultSQL[i][4]
                            , SQL.ResultSQL[i][5]
                            , SQL.ResultSQL[i][6]
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// 저장
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The null check must come first, since the ToString call on the next check would
            // throw on null.
            if (comboGateWayIP.SelectedItem == null)
            {
                MessageBox.Show("Local GateWay IP is No Select No Save !!");
                return;
            }
            if (comboGateWayIP.SelectedItem.ToString() == "")
            {
                MessageBox.Show("Local GateWay IP is No Select No Save !!");
                return;
            }
            // The cyclic time is stored as the selected text, a number of seconds such as "30".
            if (comboBoxCyclicTime.SelectedItem == null || comboBoxCyclicTime.SelectedItem.ToString() == "")
            {
                MessageBox.Show("Cyclic Time(S) is No Select No Save !!");
                return;
            }
            if (comboBoxDBTablename.SelectedItem == null || comboBoxDBTablename.SelectedItem.ToString() == "")
            {
                MessageBox.Show("DB Table Name is No Select No Save !!");
                return;
            }
            // Only emptiness is checked; the sync IP is stored as typed.
            if (textBoxBackupIP.Text == "")
            {
                MessageBox.Show("Sync GateWay IP is Space !!");
                return;
            }

            // A DBSync row is identified by local gateway IP, sync gateway IP and table name
            // together. A successful select here is taken to mean such a row exists, and it is
            // updated; otherwise a new row is inserted.
            Class.SqlDataBase.SelectStruct SQL;
            SQL = new Class.SqlDataBase.SelectStruct();
            // The key values are the selected items' text and the typed sync IP. The where clause
            // uses the same three columns as the update and delete below.
            SQL.SQLString = "Select CmgateIp from DBSync where CmgateIp = '" + SqlText(comboGateWayIP.SelectedItem.ToString())
                + "'  and SyncGateWayIP = '" + SqlText(textBoxBackupIP.Text)
                + "'  and Sync_tablename = '" + SqlText(comboBoxDBTablename.SelectedItem.ToString())
                + "' limit 1";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);

            if (SQL.Succed)
            {
                Class.SqlDataBase.DMLStruct DML;
                DML = new Class.SqlDataBase.DMLStruct();
                // The three key columns are set to the same values the where clause matches, so
                // only RedundancyDEV, CyclicTime and LastChangeTime actually change.
                DML.SQLString = "UPDATE DBSync SET ";
                // The key columns are written as strings escaped by SqlText, like the where
                // clause, so both produce the same text for the same input.
                DML.SQLString = DML.SQLString + "CmgateIp='" + SqlText(comboGateWayIP.SelectedItem.ToString()) + "',";
                DML.SQLString = DML.SQLString + "SyncGateWayIP ='" + SqlText(textBoxBackupIP.Text) + "',";

                string Redundancy = "Geo Redundancy";
                if (!checkBoxGeoRedundancy.Checked)
                    Redundancy = "Local Redundancy";

                // Redundancy is one of two fixed strings, so it is written without escaping.
                DML.SQLString = DML.SQLString + "RedundancyDEV ='" + Redundancy + "',";
                DML.SQLString = DML.SQLString + "Sync_tablename ='" + SqlText(comboBoxDBTablename.SelectedItem.ToString()) + "',";
                DML.SQLString = DML.SQLString + "CyclicTime ='" + SqlText(comboBoxCyclicTime.SelectedItem.ToString()) + "',";
                // Same timestamp format as the insert path, so rows from either path sort together
                // by text.
                DML.SQLString = DML.SQLString + "LastChangeTime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";

                DML.SQLString = DML.SQLString + " where CmgateIp = '" + SqlText(comboGateWayIP.SelectedItem.ToString())
                    + "'  and SyncGateWayIP = '" + SqlText(textBoxBackupIP.Text)
                    + "'  and Sync_tablename = '" + SqlText(comboBoxDBTablename.SelectedItem.ToString()) + "'";

                // Runs the update text and reports through DML.Succed. On failure the inputs and
                // list stay as they are, and no message is shown here.
                Class.SqlDataBase.ChoiceDbDML(ref DML, Class.SqlDataBase.DataBaseName);
                if (DML.Succed)
                {
                    ClearText();
                    DisplayView();
                }

            }
            else
            {
                // InsertDBSync shows its own failure message, so only the success path is handled
                // here.
                if (InsertDBSync())
                {
                    ClearText();
                    DisplayView();
                }
            }
        }

        /// <summary>
        /// DB Sync 목록 선택
        /// </summary>
        private void listData_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // This handler loads the row at e.ItemIndex whether that row was selected or
            // deselected. Setting the gateway combo raises its SelectedIndexChanged, which refills
            // the gateway name.
            textGateName.Text = "";
            textSyncMemo.Text = "";

            // Subitem indexes follow the column order of the select in DisplayView: 0 local IP, 1
            // sync IP, 2 redundancy, 3 table, 4 cyclic time.
            comboGateWayIP.SelectedItem = listData.Items[e.ItemIndex].SubItems[0].Text;
            textBoxBackupIP.Text = listData.Items[e.ItemIndex].SubItems[1].Text;
            // Reset before the test, so a row holding "Local Redundancy" or any other text leaves
            // the box unticked.
            checkBoxGeoRedundancy.Checked = false;
            // The comparison text must match the Redundancy string written by both save paths
            // exactly.
            if (listData.Items[e.ItemIndex].SubItems[2].Text == "Geo Redundancy")
                checkBoxGeoRedundancy.Checked = true;

            // This raises the table combo handler, which reloads the memo that was cleared above.
            comboBoxDBTablename.SelectedItem = listData.Items[e.ItemIndex].SubItems[3].Text;
            // Restores the stored seconds, for example "60", so saving again without edits keeps
            // the same cyclic time.
            comboBoxCyclicTime.SelectedItem = listData.Items[e.ItemIndex].SubItems[4].Text;
        }

        /// <summary>
        /// DB Sync 삭제
        /// </summary>
        private void DeleteDBSync()
        {
            // The row to delete comes from the current input values, not from the list selection.
            // The list handler copies the selected row into these inputs. A combo with nothing
            // selected gives "", which matches no row.
            Class.SqlDataBase.SelectStruct SQL;
            SQL = new Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "Select CmgateIp from DBSync where CmgateIp = '" + SqlText(Convert.ToString(comboGateWayIP.SelectedItem))
                + "'  and SyncGateWayIP = '" + SqlText(textBoxBackupIP.Text)
                + "'  and Sync_tablename = '" + SqlText(Convert.ToString(comboBoxDBTablename.SelectedItem))
                + "' limit 1";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                Class.SqlDataBase.DMLStruct DML;
                DML = new Class.SqlDataBase.DMLStruct();
                // The delete uses the same three-column key as the select above, so it removes the
                // same row or rows.
                DML.SQLString = "delete from DBSync  where CmgateIp = '" + SqlText(comboGateWayIP.SelectedItem.ToString())
                    + "'  and SyncGateWayIP = '" + SqlText(textBoxBackupIP.Text)
                    + "'  and Sync_tablename = '" + SqlText(comboBoxDBTablename.SelectedItem.ToString()) + "'";

                // On success the inputs are reset and the list is rebuilt, and ButtonDelete_Click
                // then picks a row from the new list.
                Class.SqlDataBase.ChoiceDbDML(ref DML, Class.SqlDataBase.DataBaseName);
                if (DML.Succed)
                {
                    ClearText();
                    DisplayView();
                }
                else
                {
                    MessageBox.Show("delete DBSync  Fail ");
                }
            }
            else
            {
                // Reached when the inputs match no stored row, for example when they were edited
                // after a row was selected.
                MessageBox.Show("delete DBSync Data No Match ");
            }
        }

        /// <summary>
        /// DB Sync 삭제 버튼
        /// </summary>
        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            // The index is captured before the delete, because DisplayView rebuilds the list. With
            // 5 rows and index 1 deleted, 4 remain and index 1, the row that followed, is
            // selected. With index 4 deleted, 4+1 < 4 fails and the last row, index 3, is
            // selected.
            int delindex = 0;
            // With nothing selected, delindex stays 0 and the first remaining row is selected
            // after the delete.
            if (listData.SelectedItems.Count > 0)
                delindex = listData.SelectedItems[0].Index;
            // If the delete fails or matches nothing, the list is not rebuilt, and the selection
            // below works on the unchanged rows.
            DeleteDBSync();

            // An empty list skips selection, leaving the inputs as ClearText set them.
            if (listData.Items.Count > 0)
            {
                if (delindex + 1 < listData.Items.Count)
                {
                    // Selecting a row raises ItemSelectionChanged, which loads that row into the
                    // inputs for the next delete or save.
                    listData.Items[delindex].Selected = true;
                }
                else
                {
                    // Selects the last row when the deleted one was at or next to the end of the
                    // list.
                    listData.Items[listData.Items.Count - 1].Selected = true;
                }
            }
        }

        /// <summary>
        /// Disposes the components container when one exists, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// The items set here for the gateway and table combos are replaced when Load clears and
        /// refills them from the database.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textGateName = new TextBox();
            this.comboGateWayIP = new ComboBox();
            this.label5 = new Label();
            this.label2 = new Label();
            this.textBoxBackupIP = new TextBox();
            this.label3 = new Label();
            this.comboBoxDBTablename = new ComboBox();
            this.listData = new ListView();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader32 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader35 = new ColumnHeader();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader40 = new ColumnHeader();
            this.columnHeader39 = new ColumnHeader();
            this.comboBoxCyclicTime = new ComboBox();
            this.label4 = new Label();
            this.checkBoxGeoRedundancy = new CheckBox();
            this.label6 = new Label();
            this.textSyncMemo = new TextBox();
            this.buttonExit = new Button();
            this.ButtonSave = new Button();
            this.ButtonDelete = new Button();
            base.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(0x20, 0x25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x74, 0x15);
            this.label1.TabIndex = 0x4e7a;
            this.label1.Text = "Gateway Name : ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textGateName.Location = new System.Drawing.Point(0x9a, 0x26);
            this.textGateName.Name = "textGateName";
            this.textGateName.ReadOnly = true;
            this.textGateName.Size = new System.Drawing.Size(0x175, 0x15);
            this.textGateName.TabIndex = 0x4e78;
            this.comboGateWayIP.FormattingEnabled = true;
            this.comboGateWayIP.Items.AddRange(new object[] { "100", "500", "1000" });
            this.comboGateWayIP.Location = new System.Drawing.Point(0x9a, 0xc);
            this.comboGateWayIP.Name = "comboGateWayIP";
            this.comboGateWayIP.Size = new System.Drawing.Size(0x175, 20);
            this.comboGateWayIP.TabIndex = 0;
            this.comboGateWayIP.SelectedIndexChanged += new System.EventHandler(this.comboGateWayIP_SelectedIndexChanged);
            this.label5.Location = new System.Drawing.Point(10, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0x8a, 0x15);
            this.label5.TabIndex = 0x4e79;
            this.label5.Text = "Local Gateway IP : ";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label2.Location = new System.Drawing.Point(12, 0x4a);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x88, 0x15);
            this.label2.TabIndex = 0x4e7f;
            this.label2.Text = "Sync Gateway IP : ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textBoxBackupIP.Location = new System.Drawing.Point(0x9a, 0x4b);
            this.textBoxBackupIP.Name = "textBoxBackupIP";
            this.textBoxBackupIP.Size = new System.Drawing.Size(0xf9, 0x15);
            this.textBoxBackupIP.TabIndex = 1;
            this.label3.Location = new System.Drawing.Point(12, 101);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x88, 0x15);
            this.label3.TabIndex = 0x4e81;
            this.label3.Text = "DB Table Name : ";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.comboBoxDBTablename.FormattingEnabled = true;
            this.comboBoxDBTablename.Items.AddRange(new object[] { "100", "500", "1000" });
            this.comboBoxDBTablename.Location = new System.Drawing.Point(0x9a, 0x66);
            this.comboBoxDBTablename.Name = "comboBoxDBTablename";
            this.comboBoxDBTablename.Size = new System.Drawing.Size(0x175, 20);
            this.comboBoxDBTablename.TabIndex = 3;
            this.comboBoxDBTablename.SelectedIndexChanged += new System.EventHandler(this.comboBoxDBTablename_SelectedIndexChanged);
            this.listData.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            this.listData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeader3, this.columnHeader32, this.columnHeader2, this.columnHeader35, this.columnHeader1, this.columnHeader40, this.columnHeader39 });
            this.listData.FullRowSelect = true;
            this.listData.GridLines = true;
            this.listData.HideSelection = false;
            this.listData.Location = new System.Drawing.Point(14, 0xea);
            this.listData.Name = "listData";
            this.listData.Size = new System.Drawing.Size(0x2a5, 0x121);
            this.listData.TabIndex = 8;
            this.listData.UseCompatibleStateImageBehavior = false;
            this.listData.View = System.Windows.Forms.View.Details;
            this.listData.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listData_ItemSelectionChanged);
            this.columnHeader3.Text = "Local Gateway IP";
            this.columnHeader3.Width = 120;
            this.columnHeader32.Text = "Sync Gateway IP";
            this.columnHeader32.Width = 0x85;
            this.columnHeader2.Text = "Redundancy DEV";
            this.columnHeader2.Width = 0x80;
            this.columnHeader35.Text = "DB Table Name";
            this.columnHeader35.Width = 0xb1;
            this.columnHeader1.Text = "Sync Time";
            this.columnHeader1.Width = 0x8d;
            this.columnHeader40.Text = "Sync State";
            this.columnHeader40.Width = 0x69;
            this.columnHeader39.Text = "Last Chang Time";
            this.columnHeader39.Width = 0xb3;
            this.comboBoxCyclicTime.FormattingEnabled = true;
            this.comboBoxCyclicTime.Items.AddRange(new object[] { 
                "30", "60", "120", "180", "240", "300", "360", "420", "480", "540", "600", "660", "720", "780", "840", "900", 
                "960", "1120"
             });
            this.comboBoxCyclicTime.Location = new System.Drawing.Point(0x9a, 0xd0);
            this.comboBoxCyclicTime.Name = "comboBoxCyclicTime";
            this.comboBoxCyclicTime.Size = new System.Drawing.Size(0x175, 20);
            this.comboBoxCyclicTime.TabIndex = 4;
            this.label4.Location = new System.Drawing.Point(12, 0xcf);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0x88, 0x15);
            this.label4.TabIndex = 0x4e86;
            this.label4.Text = "Cyclic Time(S) : ";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxGeoRedundancy.AutoSize = true;
            this.checkBoxGeoRedundancy.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0x81);
            this.checkBoxGeoRedundancy.Location = new System.Drawing.Point(0x195, 0x4e);
            this.checkBoxGeoRedundancy.Name = "checkBoxGeoRedundancy";
            this.checkBoxGeoRedundancy.Size = new System.Drawing.Size(0x7a, 0x10);
            this.checkBoxGeoRedundancy.TabIndex = 2;
            this.checkBoxGeoRedundancy.Text = "Geo Redundancy";
            this.checkBoxGeoRedundancy.UseVisualStyleBackColor = true;
            this.label6.Location = new System.Drawing.Point(0x20, 0x7f);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(0x74, 0x15);
            this.label6.TabIndex = 0x4e8c;
            this.label6.Text = "Memo : ";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textSyncMemo.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.textSyncMemo.Location = new System.Drawing.Point(0x9a, 0x80);
            this.textSyncMemo.Multiline = true;
            this.textSyncMemo.Name = "textSyncMemo";
            this.textSyncMemo.ReadOnly = true;
            this.textSyncMemo.Size = new System.Drawing.Size(0x175, 0x4a);
            this.textSyncMemo.TabIndex = 0x4e8b;
            this.buttonExit.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.buttonExit.Location = new System.Drawing.Point(0x216, 0x65);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(0xa6, 0x15);
            this.buttonExit.TabIndex = 7;
            this.buttonExit.Text = "Exit";
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            this.ButtonSave.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.ButtonSave.Location = new System.Drawing.Point(0x216, 11);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(0xa6, 0x15);
            this.ButtonSave.TabIndex = 5;
            this.ButtonSave.Text = "Save";
            this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            this.ButtonDelete.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.ButtonDelete.Location = new System.Drawing.Point(0x216, 0x2f);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new System.Drawing.Size(0xa6, 0x15);
            this.ButtonDelete.TabIndex = 6;
            this.ButtonDelete.Text = "Delete";
            this.ButtonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x2bf, 0x217);
            base.Controls.Add(this.buttonExit);
            base.Controls.Add(this.ButtonSave);
            base.Controls.Add(this.ButtonDelete);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.textSyncMemo);
            base.Controls.Add(this.checkBoxGeoRedundancy);
            base.Controls.Add(this.comboBoxCyclicTime);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.listData);
            base.Controls.Add(this.comboBoxDBTablename);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.textBoxBackupIP);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textGateName);
            base.Controls.Add(this.comboGateWayIP);
            base.Controls.Add(this.label5);
            base.Name = "DBSyncForm";
            base.ShowIcon = false;
            this.Text = "DBSyncForm";
            base.Load += new System.EventHandler(this.DBSyncForm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }

}
