/*
 * Shows and edits the client IP policy of one CM gateway, kept in a SQLite database. On load,
 * GWListDisplay fills the gateway combo, and DisplayGateway loads the gateway name, its tenants,
 * its backup list and its VC PBX address. Before any of this reads the relay columns,
 * DisplayTenantView makes sure ClientIPPolicy has them. The plus and minus buttons and the list
 * selection change only the ListView; the hidden index box carries the selected row from the
 * selection handler to the minus button. Save writes the VC row, then replaces the gateway's
 * ClientIPPolicy rows with the list contents.
 */
using System;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data;

namespace CmGatewayManager
{
    public partial class ClientPolicyForm : Form
    {
        /// <summary>
        /// Fills the tenant list from TenantInfo for every CM linked to the gateway, sorted by
        /// SerialNumber then TenantCode.
        /// </summary>
        void DisplayTenantView(string CmIpCondition)
        {
            Class.SqlDataBase.SelectStruct SQL;
            // Runs the relay-column check before any query that reads RelayIP or RelayPort.
            // DisplayGateway calls this method before DisplayBackupView, so the ClientIPPolicy
            // table is upgraded before that select runs.
            EnsureClientIPPolicyRelayColumns();
            listTenant.Items.Clear();

            // CmIpCondition is a ready-made condition from DisplayGateway, such as "(CmIP ='a' Or CmIP
            // ='b' )", with its quotes already doubled. It goes in as it is.
            SQL = new Class.SqlDataBase.SelectStruct();
            // Each result row holds strings in the order of this select, so index 0 is CmIP and
            // index 5 is LastChangeTime, matching the six tenant columns.
            SQL.SQLString = "Select CmIP,SerialNumber,TenantCode,CompanyName,CmMwmo,LastChangeTime from TenantInfo where " + CmIpCondition + " order by SerialNumber,TenantCode ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        listTenant.Items.Add(new ListViewItem(new string[] { SQL.ResultSQL[i][0], SQL.ResultSQL[i][1], SQL.ResultSQL[i][2], SQL.ResultSQL[i][3], SQL.ResultSQL[i][4], SQL.ResultSQL[i][5] }));

                    }
                }));
            }


        }
        /// <summary>
        /// Loads the saved backup entries of one gateway into the list, sorted by BackupIP.
        /// </summary>
        void DisplayBackupView(string GateIP)
        {
            Class.SqlDataBase.SelectStruct SQL;
            ListGatewayBackupIpList.Items.Clear();
            SQL = new Class.SqlDataBase.SelectStruct();
            // Doubling single quotes keeps a quote in the gateway IP from ending the literal
            // early.
            SQL.SQLString = "Select CmgateIp,BackupIP,BackupPort,RedundancyDEV,RelayIP,RelayPort,LastChangeTime from ClientIPPolicy where CmgateIp='" + GateIP.Replace("'", "''") + "' order by BackupIP ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        // Column 0 (CmgateIp) is left out, so subitems 0 to 5 are BackupIP,
                        // BackupPort, RedundancyDEV, RelayIP, RelayPort and LastChangeTime. The
                        // plus, minus, selection and save handlers all rely on this order.
                        ListGatewayBackupIpList.Items.Add(new ListViewItem(new string[] { SQL.ResultSQL[i][1], SQL.ResultSQL[i][2], SQL.ResultSQL[i][3],SQL.ResultSQL[i][4], SQL.ResultSQL[i][5], SQL.ResultSQL[i][6] }));

                    }
                }));
            }

        }
        /// <summary>
        /// Shows the gateway's VC PBX address. The boxes are cleared first, so nothing from a
        /// previous gateway remains; only the first result row is read.
        /// </summary>
        void DisplayVCIp(string GateIP)
        {
            textBoxVCpbxIp.Text = "";
            textBoxVCpbxPort.Text = "";

            Class.SqlDataBase.SelectStruct SQL;
            SQL = new Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "Select CmgateIp,VcIP,VcPort  from ClientIpPolicy_VC_IP  where CmgateIp='" + GateIP.Replace("'", "''") + "' order by CmgateIp ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                textBoxVCpbxIp.Text = SQL.ResultSQL[0][1];
                textBoxVCpbxPort.Text = SQL.ResultSQL[0][2];

            }


        }
        /// <summary>
        /// Reads CmGatewayName from CmGatewayInfo and shows it in the read-only name box, taking
        /// only the first row.
        /// </summary>
        void displayGateName(string GateIP)
        {
            textGateName.Text = "";
            Class.SqlDataBase.SelectStruct SQL;
            SQL = new Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "Select CmGatewayName  from CmGatewayInfo  where CmgateIp='" + GateIP.Replace("'", "''") + "' order by CmgateIp ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);

            if (SQL.Succed)
            {
                textGateName.Text = SQL.ResultSQL[0][0];

            }
        }
        /// <summary>
        /// Loads everything the form shows for one gateway. The steps run in a fixed order so that
        /// the table check inside DisplayTenantView happens before DisplayBackupView selects
        /// RelayIP and RelayPort.
        /// </summary>
        void DisplayGateway(string GateIP)
        {
            Class.SqlDataBase.SelectStruct SQL;
            SQL = new Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "Select a.CmgateIp,a.CmIp,b.CmName  from GWCMList as a, cminfo as b where a.CmIp=b.CmIp and a.CmgateIp='" + GateIP.Replace("'", "''") + "' order by a.CmgateIp ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            string CmIpCondition = "(";
            if (SQL.Succed)
            {
                // The CmName from the join is shown first, then replaced by the gateway name from
                // CmGatewayInfo when that query succeeds.
                textGateName.Text = SQL.ResultSQL[0][2];
                displayGateName(GateIP);
                for (int i = 0; i < SQL.ResultSQL.Count; i++) {
                    // Each linked CM adds one clause ending in "' Or ".
                    CmIpCondition = CmIpCondition + "CmIP ='" + SQL.ResultSQL[i][1].Replace("'", "''") + "' Or ";
                }
            }
            if (CmIpCondition != "(") {
                CmIpCondition = CmIpCondition.Substring(0, CmIpCondition.Length - 3) + ")";
            }
            DisplayTenantView(CmIpCondition);

            DisplayBackupView(GateIP);
            DisplayVCIp(GateIP);
        }

        /// <summary>
        /// Replaces the combo's designer items with every CmgateIp from CmGatewayInfo, in IP order.
        /// </summary>
        void GWListDisplay()
        {
            comboGateWayIP.Items.Clear();

            Class.SqlDataBase.SelectStruct SQL;
            SQL = new Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active,GwMemo,LastChangeTime from CmGatewayInfo order by CmgateIp ";
            Class.SqlDataBase.ChoiceDbSelect(ref SQL, Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                for (int i = 0; i < SQL.ResultSQL.Count; i++)
                {
                    comboGateWayIP.Items.Add(SQL.ResultSQL[i][0]);
                }
            }
            // The combo is created disabled and its change handler is empty, so the form shows the
            // first gateway, loaded here directly.
            if (comboGateWayIP.Items.Count > 0) comboGateWayIP.SelectedIndex = 0;
            if (comboGateWayIP.SelectedItem != null)
            {
                DisplayGateway(comboGateWayIP.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Saves the VC PBX IP and port of the selected gateway. ButtonSave_Click calls it before
        /// saving the backup list.
        /// </summary>
        void InsertVcIpToDb()
        {
            if (comboGateWayIP.SelectedItem == null) return;
            Class.SqlDataBase.DMLStruct DmlSQL;
            DmlSQL = new Class.SqlDataBase.DMLStruct();
            // The VC row for the gateway is replaced, not updated. The old row is deleted, then
            // one row is inserted from the text boxes, both in one transaction.
            DmlSQL.SQLString = "delete from ClientIpPolicy_VC_IP  where CmgateIp='" + comboGateWayIP.SelectedItem.ToString().Replace("'", "''") + "'";
            SQLiteTransaction tr = null;
            // DataBaseName is used here as the connection string, the same value the select
            // helpers receive.
            SQLiteConnection Connect = new SQLiteConnection(Class.SqlDataBase.DataBaseName);

            try
            {
                SQLiteCommand Insertcmd = new SQLiteCommand("INSERT INTO ClientIpPolicy_VC_IP (CmgateIp,VcIP,VcPort,LastChangeTime) VALUES (@CmgateIp,@VcIP,@VcPort,@LastChangeTime)", Connect);
                Insertcmd.CommandType = CommandType.Text;
                Insertcmd.CommandTimeout = 0;
                SQLiteParameterCollection paramcoll = Insertcmd.Parameters;
                paramcoll.Add("@CmgateIp", DbType.String, 100);
                paramcoll.Add("@VcIP", DbType.String, 100);
                paramcoll.Add("@VcPort", DbType.String, 100);
                paramcoll.Add("@LastChangeTime", DbType.String, 20);
                Connect.Open();
                tr = Connect.BeginTransaction();
                Insertcmd.Transaction = tr;
                // The delete runs in the same transaction as the insert, so a failed insert also
                // undoes the delete.
                using (SQLiteCommand Deletecmd = new SQLiteCommand(DmlSQL.SQLString, Connect, tr)) Deletecmd.ExecuteNonQuery();
                // The command is prepared first; its parameter values are set after it.
                Insertcmd.Prepare();

                paramcoll["@CmgateIp"].Value = comboGateWayIP.SelectedItem.ToString();
                paramcoll["@VcIP"].Value = textBoxVCpbxIp.Text;
                paramcoll["@VcPort"].Value = textBoxVCpbxPort.Text;
                // The timestamp uses a 19-character format, which fits the 20-character
                // LastChangeTime parameter.
                paramcoll["@LastChangeTime"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                Insertcmd.ExecuteNonQuery();

                tr.Commit();
                Connect.Close();
                Insertcmd.Dispose();
            }
            catch (System.Exception)
            {
                // Disposing the transaction without a commit rolls it back, so the old VC row is
                // kept.
                if (tr != null) tr.Dispose();
                Connect.Close();
                MessageBox.Show("VC PBX IP Insert Fail ReTry Again");
            }
        }

        /// <summary>
        /// Adds a backup entry to the list, or updates the matching one. Nothing is written to the
        /// database until Save.
        /// </summary>
        private void buttonPlus_Click(object sender, EventArgs e)
        {
            if (comboGateWayIP.SelectedItem == null) return;
            if (comboGateWayIP.SelectedItem.ToString() == "") return;
            // Only the backup IP must be filled in; empty port or relay fields are accepted as
            // empty strings.
            if (textBoxBackupIP.Text == "")
            {
                MessageBox.Show("Backup IP is Space !!");
                return;
            }
            string IP = textBoxBackupIP.Text;
            bool IpFound=false;
            for (int i = 0; i < ListGatewayBackupIpList.Items.Count; i++)
            {
                // A row matches when BackupIP, BackupPort, RelayIP and RelayPort are all equal,
                // the same columns that, with CmgateIp, form the table's primary key. Refusing a
                // second matching row here keeps the save from breaking that key.
                if (ListGatewayBackupIpList.Items[i].SubItems[0].Text == textBoxBackupIP.Text && ListGatewayBackupIpList.Items[i].SubItems[1].Text == textBoxBackupPort.Text && ListGatewayBackupIpList.Items[i].SubItems[3].Text == textBoxRelayIP.Text && ListGatewayBackupIpList.Items[i].SubItems[4].Text == textBoxRelayPort.Text)
                {
                    IpFound = true;
                    string Redundancy = "Geo Redundancy";
                    if (checkBoxGeoRedundancy.Checked == false) Redundancy = "Local Redundancy";
                    ListGatewayBackupIpList.Items[i].SubItems[0].Text = textBoxBackupIP.Text; 
                    ListGatewayBackupIpList.Items[i].SubItems[1].Text = textBoxBackupPort.Text;
                    ListGatewayBackupIpList.Items[i].SubItems[2].Text = Redundancy;
                    ListGatewayBackupIpList.Items[i].SubItems[3].Text = textBoxRelayIP.Text;
                    ListGatewayBackupIpList.Items[i].SubItems[4].Text = textBoxRelayPort.Text;
                    ListGatewayBackupIpList.Items[i].SubItems[5].Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                }
            }
            if (!IpFound)
            {
                string RedundancyDev = "Geo Redundancy";
                if (checkBoxGeoRedundancy.Checked == false) RedundancyDev = "Local Redundancy";
                this.Invoke(new MethodInvoker(() =>
                {
                ListGatewayBackupIpList.Items.Add(new ListViewItem(new string[] { IP, textBoxBackupPort.Text, RedundancyDev,textBoxRelayIP.Text,textBoxRelayPort.Text,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }));
                }));
                // The boxes are cleared only after an add; after an update they keep the values
                // just entered.
                textBoxBackupIP.Text = "";
                textBoxBackupPort.Text = "";
                textBoxRelayIP.Text = "";
                textBoxRelayPort.Text = "";
            }
        }

        /// <summary>
        /// Removes the row whose index the selection handler stored in the hidden box.
        /// </summary>
        private void buttonMinus_Click(object sender, EventArgs e)
        {
            if (comboGateWayIP.SelectedItem == null) return;
            if (comboGateWayIP.SelectedItem.ToString() == "") return;

            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                ListGatewayBackupIpList.Items.RemoveAt(Int32.Parse(textSelectBackuptIndex.Text));
                // Clearing the stored index makes a second click without a new selection fail to
                // parse, so no other row is removed.
                textSelectBackuptIndex.Text = "";
                }));
                textBoxBackupIP.Text = "";
                textBoxBackupPort.Text = "";
                textBoxRelayIP.Text = "";
                // These lines run only when the removal succeeds; a parse error or out-of-range
                // index goes to the empty catch and leaves the list and boxes as they were.
                textBoxRelayPort.Text = "";                
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies the row's values into the edit boxes and stores its index for the minus button.
        /// The handler also runs when a row is deselected, and then fills in that row too.
        /// </summary>
        private void ListGatewayBackupIpList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            textSelectBackuptIndex.Text = (e.ItemIndex).ToString();
            textBoxBackupIP.Text = ListGatewayBackupIpList.Items[e.ItemIndex].SubItems[0].Text;
            checkBoxGeoRedundancy.Checked = false;
            // This compares against the exact label written by buttonPlus_Click; any other text
            // leaves the box unchecked.
            if (ListGatewayBackupIpList.Items[e.ItemIndex].SubItems[2].Text == "Geo Redundancy") checkBoxGeoRedundancy.Checked = true;
            textBoxBackupPort.Text = ListGatewayBackupIpList.Items[e.ItemIndex].SubItems[1].Text;
            textBoxRelayIP.Text = ListGatewayBackupIpList.Items[e.ItemIndex].SubItems[3].Text;
            textBoxRelayPort.Text = ListGatewayBackupIpList.Items[e.ItemIndex].SubItems[4].Text;
        }

        private void ClientPolicyForm_Load(object sender, EventArgs e)
        {
            GWListDisplay();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The VC row and the backup list are saved in two separate transactions, so a VC failure
        /// shows its own message but the list is still saved.
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            InsertVcIpToDb();
            if (comboGateWayIP.SelectedItem == null) return;
            Class.SqlDataBase.DMLStruct DmlSQL;
            DmlSQL = new Class.SqlDataBase.DMLStruct();
            // The saved set for the gateway is replaced as a whole: this deletes every row for it,
            // then inserts one row per list item, in one transaction. With an empty list only the
            // delete takes effect.
            DmlSQL.SQLString = "delete from ClientIPPolicy  where CmgateIp='" + comboGateWayIP.SelectedItem.ToString().Replace("'", "''") + "'";
            SQLiteTransaction tr = null;
            SQLiteConnection Connect = new SQLiteConnection(Class.SqlDataBase.DataBaseName);

            try
            {
                SQLiteCommand Insertcmd = new SQLiteCommand("INSERT INTO ClientIPPolicy (CmgateIp,BackupIP,BackupPort,RedundancyDEV,RelayIP,RelayPort,LastChangeTime) VALUES (@CmgateIp,@BackupIP,@BackupPort,@RedundancyDEV,@RelayIP,@RelayPort,@LastChangeTime)", Connect);
                Insertcmd.CommandType = CommandType.Text;
                Insertcmd.CommandTimeout = 0;
                SQLiteParameterCollection paramcoll = Insertcmd.Parameters;
                paramcoll.Add("@CmgateIp", DbType.String, 100);
                paramcoll.Add("@BackupIP", DbType.String, 100);
                paramcoll.Add("@BackupPort", DbType.String, 100);
                paramcoll.Add("@RedundancyDEV", DbType.String, 100);
                paramcoll.Add("@RelayIP", DbType.String, 100);
                paramcoll.Add("@RelayPort", DbType.String, 100);
                paramcoll.Add("@LastChangeTime", DbType.String, 20);
                Connect.Open();
                tr = Connect.BeginTransaction();
                Insertcmd.Transaction = tr;
                using (SQLiteCommand Deletecmd = new SQLiteCommand(DmlSQL.SQLString, Connect, tr)) Deletecmd.ExecuteNonQuery();
                Insertcmd.Prepare();

                // If two list rows share a primary key, the insert fails and the catch rolls back
                // the whole transaction, delete included.
                for (int i = 0; i < ListGatewayBackupIpList.Items.Count; i++)
                {
                    paramcoll["@CmgateIp"].Value = comboGateWayIP.SelectedItem.ToString();
                    paramcoll["@BackupIP"].Value = ListGatewayBackupIpList.Items[i].SubItems[0].Text;
                    paramcoll["@BackupPort"].Value = ListGatewayBackupIpList.Items[i].SubItems[1].Text;
                    paramcoll["@RedundancyDEV"].Value = ListGatewayBackupIpList.Items[i].SubItems[2].Text;
                    paramcoll["@RelayIP"].Value = ListGatewayBackupIpList.Items[i].SubItems[3].Text;
                    paramcoll["@RelayPort"].Value = ListGatewayBackupIpList.Items[i].SubItems[4].Text;
                    // Every saved row gets the save time, replacing the time shown in the list.
                    paramcoll["@LastChangeTime"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    Insertcmd.ExecuteNonQuery();
                }
                tr.Commit();
                Connect.Close();
                Insertcmd.Dispose();
                MessageBox.Show("It has been saved.");
            }
            catch (System.Exception)
            {
                if (tr != null) tr.Dispose();
                Connect.Close();
                MessageBox.Show("Gateway Backup IP Insert Fail ReTry Again");
            }


        }
        /// <summary>
        /// Changing the selection here does not reload the view.
        /// </summary>
        private void comboGateWayIP_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void buttonUpdateTable_Click(object sender, EventArgs e)
        {
            // The button is hidden while the question is open and stays hidden after a rebuild; it
            // is shown again only when the answer is not Yes.
            buttonUpdateTable.Visible = false;
            DialogResult result = MessageBox.Show("'Yes' UpdateTable \r\rAre you sure you want to proceed?", "Caution", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // The dialog result is compared by its enum name, so only the Yes button continues.
            if (result.ToString() != "Yes")
            {
                buttonUpdateTable.Visible = true;
                return;
            }
            // Unlike the check in EnsureClientIPPolicyRelayColumns, this rebuild always runs. It copies only
            // CmgateIp, BackupIP, BackupPort, RedundancyDEV and LastChangeTime, so relay values
            // are not carried over.
            ChangeTableClientIPPolicy();
        }

    }
}
