/*
 * Tests each admin screen inside the test process. AdminToolUi opens a form, sets its boxes, calls
 * a handler by name, reads list views as pipe-joined rows and collects message-box texts in order.
 * Results are checked against the rows the database returns through Query. Each instance points
 * the static connection setting at a database file in its own temp folder, so tests share no data.
 * The first tests go screen by screen; the rest cover insert-or-update by key, writes that fail,
 * the ClientIPPolicy upgrade and the export file's exact bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CmGatewayManager;
using CmGatewayManager.Class;
using Xunit;

// Each screen of the admin tool in the test process, on a database of its own,
// through the screen's own handlers; then the rules those screens rely on.
public class AdminToolTests : IDisposable
{
    readonly string dir = TestPaths.NewTempDir("admin");
    readonly string dbFile;

    public AdminToolTests()
    {
        dbFile = Path.Combine(dir, "CM_Gateway_DB.db");
        // DataBaseName is static, so every instance resets it before any form opens.
        SqlDataBase.DataBaseName = "Provider=SQLOLEDB;Data Source=" + dbFile;
    }

    public void Dispose()
    {
        try { Directory.Delete(dir, true); } catch { }
    }

    [Fact]
    public void CmReg_ListSaveUpdateDeleteAndRefuseEmpty()
    {
        var form = AdminToolUi.Open<CmReg>();
        try
        {
            // Saving with empty IP and port is refused with a message.
            AdminToolUi.Click(form, "ButtonSave_Click");
            Assert.Equal(new[] { "CM IP null or CM Port null !!!" }, AdminToolUi.TakeMessages());

            foreach (var cm in new[] { new[] { "127.0.0.2", "5002", "second" }, new[] { "127.0.0.1", "5001", "first" } })
            {
                AdminToolUi.SetText(form, "textCmIP", cm[0]);
                AdminToolUi.SetText(form, "textPort", cm[1]);
                AdminToolUi.SetText(form, "textCMName", cm[2]);
                AdminToolUi.SetText(form, "textCmMwmo", "memo");
                AdminToolUi.Click(form, "ButtonSave_Click");
            }
            Assert.Equal(new[] { "It has been saved.", "It has been saved." }, AdminToolUi.TakeMessages());
            string[] rows = AdminToolUi.Rows(form, "listData");
            Assert.Equal(2, rows.Length);
            Assert.StartsWith("127.0.0.1|5001|first|memo|", rows[0]);

            // Selecting a row fills the boxes; saving the same IP updates that row.
            AdminToolUi.Select(form, "listData", 1);
            Assert.Equal("127.0.0.2", AdminToolUi.Get<TextBox>(form, "textCmIP").Text);
            AdminToolUi.SetText(form, "textPort", "6002");
            AdminToolUi.Click(form, "ButtonSave_Click");
            Assert.Equal(new[] { "127.0.0.1|5001|first|memo", "127.0.0.2|6002|second|memo" }, AdminToolUi.Query("Select CmIp,CmPort,CmName,CmMemo from Cminfo order by CmIp"));

            AdminToolUi.Select(form, "listData", 0);
            AdminToolUi.Click(form, "ButtonDelete_Click");
            Assert.Equal(new[] { "127.0.0.2" }, AdminToolUi.Query("Select CmIp from Cminfo"));
            Assert.Single(AdminToolUi.Rows(form, "listData"));
        }
        finally
        {
            AdminToolUi.Close(form);
        }
    }

    [Fact]
    public void GatewayReg_PicksCmsSavesGatewayAndCmListWithLogPath()
    {
        AdminToolUi.Exec("INSERT INTO Cminfo (CmIp,CmPort,CmName,CmMemo,LastChangeTime) VALUES ('127.0.0.11','5001','CM A','',''),('127.0.0.12','5002','CM B','','')");
        var form = AdminToolUi.Open<GatewayRegForm>();
        try
        {
            // Each CM row shows its IP and name followed by two empty fields.
            Assert.Equal(new[] { "127.0.0.11|CM A||", "127.0.0.12|CM B||" }, AdminToolUi.Rows(form, "listViewCMList"));
            // With no gateway saved yet the log path is the program's own folder.
            string programFolder = Application.StartupPath.Replace('/', '\\') + "\\";
            Assert.Equal(programFolder, AdminToolUi.Get<TextBox>(form, "textLogPath").Text);

            // << adds the picked CM once; >> takes one back out.
            foreach (int pick in new[] { 0, 1, 0 })
            {
                AdminToolUi.Select(form, "listViewCMList", pick);
                AdminToolUi.Click(form, "buttonListToSelect_Click");
            }
            Assert.Equal(new[] { "127.0.0.11|CM A", "127.0.0.12|CM B" }, AdminToolUi.Rows(form, "listCM"));
            // A second >> with no new pick takes nothing more out.
            AdminToolUi.Select(form, "listCM", 0);
            // The first >> removes the selected CM A. The second, with no new selection, removes
            // nothing.
            AdminToolUi.Click(form, "buttonSelectToList_Click");
            AdminToolUi.Click(form, "buttonSelectToList_Click");
            Assert.Equal(new[] { "127.0.0.12|CM B" }, AdminToolUi.Rows(form, "listCM"));

            AdminToolUi.SetText(form, "textGateIP", "127.0.0.1");
            AdminToolUi.SetText(form, "textGatePort", "8080");
            AdminToolUi.SetText(form, "textGateName", "GW one");
            AdminToolUi.SetText(form, "textLogFileName", "gw");
            AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboLogSize").SelectedItem = "500");
            AdminToolUi.Click(form, "ButtonSave_Click");
            // With the default log path, the save shows the disk warning before the saved message,
            // and the row is still saved.
            Assert.Equal(new[] { "LogPath Disk Full Attention", "It has been saved." }, AdminToolUi.TakeMessages());

            AdminToolUi.SetText(form, "textLogPath", dir);
            AdminToolUi.Click(form, "ButtonSave_Click");
            Assert.Equal(new[] { "It has been saved." }, AdminToolUi.TakeMessages());
        }
        finally
        {
            AdminToolUi.Close(form);
        }
        // The saved row takes the log size from the combo and the defaults Debug, 7 and NEW for
        // level, policy days and active.
        Assert.Equal(new[] { "127.0.0.1|8080|GW one|gw|" + dir + "|Debug|500|7|NEW" },
            AdminToolUi.Query("Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active from CmGatewayInfo"));
        // Only CM B is left in the picked list, so only it is linked to the gateway.
        Assert.Equal(new[] { "127.0.0.1|127.0.0.12" }, AdminToolUi.Query("Select CmgateIp,CmIp from GWCMList"));

        // Opened again, the screen shows the saved gateway and its CMs.
        form = AdminToolUi.Open<GatewayRegForm>();
        try
        {
            Assert.Equal("GW one", AdminToolUi.Get<TextBox>(form, "textGateName").Text);
            Assert.Equal(dir, AdminToolUi.Get<TextBox>(form, "textLogPath").Text);
            Assert.Equal(new[] { "127.0.0.12|CM B" }, AdminToolUi.Rows(form, "listCM"));
        }
        finally
        {
            AdminToolUi.Close(form);
        }
    }

    [Fact]
    public void ClientPolicy_ShowsTenantsEditsBackupListAndSavesWithVcPbx()
    {
        // One gateway linked to CM A only, and a tenant on each CM.
        AdminToolUi.Exec("INSERT INTO CmGatewayInfo (CmgateIp,GwPort,CmGatewayName) VALUES ('127.0.0.1','8080','GW one')");
        AdminToolUi.Exec("INSERT INTO Cminfo (CmIp,CmName) VALUES ('127.0.0.11','CM A'),('127.0.0.12','CM B')");
        AdminToolUi.Exec("INSERT INTO GWCMList (CmgateIp,CmIp) VALUES ('127.0.0.1','127.0.0.11')");
        AdminToolUi.Exec("INSERT INTO TenantInfo (SerialNumber,TenantCode,CmIP,PrefixCode,CompanyName,CmMwmo,LastChangeTime) VALUES ('1','T1','127.0.0.11','71','Own','m','t'),('2','T2','127.0.0.12','72','Other','m','t')");
        var form = AdminToolUi.Open<ClientPolicyForm>();
        try
        {
            // The only gateway is preselected and its name filled in.
            Assert.Equal("127.0.0.1", AdminToolUi.Get<ComboBox>(form, "comboGateWayIP").SelectedItem);
            Assert.Equal("GW one", AdminToolUi.Get<TextBox>(form, "textGateName").Text);
            // Only the tenant on the gateway's own CM is listed.
            Assert.Equal(new[] { "127.0.0.11|1|T1|Own|m|t" }, AdminToolUi.Rows(form, "listTenant"));

            Add(form, "127.0.0.2", "8082", "", "", geo: true);
            Add(form, "127.0.0.3", "8083", "127.0.0.4", "8084", geo: false);
            Add(form, "127.0.0.9", "8089", "", "", geo: false);
            // The same key again updates its redundancy; a selected row can be taken out.
            Add(form, "127.0.0.2", "8082", "", "", geo: false);
            AdminToolUi.Select(form, "ListGatewayBackupIpList", 2);
            AdminToolUi.Click(form, "buttonMinus_Click");
            // Rows drop their last field. The empty relay of the first entry shows as two empty
            // fields.
            Assert.Equal(new[] { "127.0.0.2|8082|Local Redundancy||", "127.0.0.3|8083|Local Redundancy|127.0.0.4|8084" },
                AdminToolUi.Rows(form, "ListGatewayBackupIpList").Select(row => row.Substring(0, row.LastIndexOf('|'))));

            AdminToolUi.SetText(form, "textBoxVCpbxIp", "127.0.0.5");
            AdminToolUi.SetText(form, "textBoxVCpbxPort", "9000");
            AdminToolUi.Click(form, "ButtonSave_Click");
            Assert.Equal(new[] { "It has been saved." }, AdminToolUi.TakeMessages());
        }
        finally
        {
            AdminToolUi.Close(form);
        }
        // Both backup rows are stored under the gateway's IP, and the VC PBX address goes to its
        // own table.
        Assert.Equal(new[] { "127.0.0.1|127.0.0.2|8082|Local Redundancy||", "127.0.0.1|127.0.0.3|8083|Local Redundancy|127.0.0.4|8084" },
            AdminToolUi.Query("Select CmgateIp,BackupIP,BackupPort,RedundancyDEV,RelayIP,RelayPort from ClientIPPolicy order by BackupIP"));
        Assert.Equal(new[] { "127.0.0.1|127.0.0.5|9000" }, AdminToolUi.Query("Select CmgateIp,VcIP,VcPort from ClientIpPolicy_VC_IP"));

        // Reopening the screen loads the saved backups and the VC PBX IP.
        form = AdminToolUi.Open<ClientPolicyForm>();
        try
        {
            Assert.Equal(2, AdminToolUi.Rows(form, "ListGatewayBackupIpList").Length);
            Assert.Equal("127.0.0.5", AdminToolUi.Get<TextBox>(form, "textBoxVCpbxIp").Text);
        }
        finally
        {
            AdminToolUi.Close(form);
        }
    }

    /// <summary>
    /// Fills the backup and relay boxes and the Geo box, then presses +. Geo unchecked is stored as
    /// Local Redundancy.
    /// </summary>
    static void Add(Form form, string ip, string port, string relayIp, string relayPort, bool geo)
    {
        AdminToolUi.SetText(form, "textBoxBackupIP", ip);
        AdminToolUi.SetText(form, "textBoxBackupPort", port);
        AdminToolUi.SetText(form, "textBoxRelayIP", relayIp);
        AdminToolUi.SetText(form, "textBoxRelayPort", relayPort);
        AdminToolUi.Run(() => AdminToolUi.Get<CheckBox>(form, "checkBoxGeoRedundancy").Checked = geo);
        AdminToolUi.Click(form, "buttonPlus_Click");
    }

    [Fact]
    public void DBSync_RefusesMissingFieldsSavesUpdatesAndDeletes()
    {
        AdminToolUi.Exec("INSERT INTO CmGatewayInfo (CmgateIp,CmGatewayName) VALUES ('127.0.0.1','GW one')");
        AdminToolUi.Exec("INSERT INTO SyncTableName (Sync_tablename,SyncTableMemo) VALUES ('TenantInfo','tenants'),('UserListPassword','users')");
        var form = AdminToolUi.Open<DBSyncForm>();
        try
        {
            // Each step fails on the next missing field, and the messages come in this order.
            // Picking the gateway fills its name, and picking the table fills its memo from
            // SyncTableName.
            AdminToolUi.Click(form, "ButtonDelete_Click");
            AdminToolUi.Click(form, "ButtonSave_Click");
            AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboGateWayIP").SelectedIndex = 0);
            Assert.Equal("GW one", AdminToolUi.Get<TextBox>(form, "textGateName").Text);
            AdminToolUi.Click(form, "ButtonSave_Click");
            AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboBoxCyclicTime").SelectedItem = "60");
            AdminToolUi.Click(form, "ButtonSave_Click");
            AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboBoxDBTablename").SelectedItem = "UserListPassword");
            Assert.Equal("users", AdminToolUi.Get<TextBox>(form, "textSyncMemo").Text);
            AdminToolUi.Click(form, "ButtonSave_Click");
            Assert.Equal(new[] { "delete DBSync Data No Match ", "Local GateWay IP is No Select No Save !!", "Cyclic Time(S) is No Select No Save !!", "DB Table Name is No Select No Save !!", "Sync GateWay IP is Space !!" },
                AdminToolUi.TakeMessages());

            AdminToolUi.SetText(form, "textBoxBackupIP", "127.0.0.2");
            AdminToolUi.Click(form, "ButtonSave_Click");
            // The row's first five fields are gateway, sync gateway, Local Redundancy (Geo
            // unchecked), table and cyclic time.
            Assert.Equal(new[] { "127.0.0.1|127.0.0.2|Local Redundancy|UserListPassword|60" },
                AdminToolUi.Rows(form, "listData").Select(row => string.Join("|", row.Split('|').Take(5))));

            // The selected row comes back into the fields; saving it with Geo updates that row.
            AdminToolUi.Select(form, "listData", 0);
            // Selecting the row brings the sync gateway and the cyclic time back into the fields.
            Assert.Equal("127.0.0.2", AdminToolUi.Get<TextBox>(form, "textBoxBackupIP").Text);
            Assert.Equal("60", AdminToolUi.Get<ComboBox>(form, "comboBoxCyclicTime").SelectedItem);
            AdminToolUi.Run(() => AdminToolUi.Get<CheckBox>(form, "checkBoxGeoRedundancy").Checked = true);
            AdminToolUi.Click(form, "ButtonSave_Click");
            // Same key with Geo checked updates the one row instead of adding a second.
            Assert.Equal(new[] { "127.0.0.1|127.0.0.2|Geo Redundancy|UserListPassword|60" },
                AdminToolUi.Query("Select CmgateIp,SyncGateWayIP,RedundancyDEV,Sync_tablename,CyclicTime from DBSync"));

            AdminToolUi.Select(form, "listData", 0);
            // Deleting the selected row clears the table and the list without a message.
            AdminToolUi.Click(form, "ButtonDelete_Click");
            Assert.Empty(AdminToolUi.Query("Select * from DBSync"));
            Assert.Empty(AdminToolUi.Rows(form, "listData"));
            Assert.Empty(AdminToolUi.TakeMessages());
        }
        finally
        {
            AdminToolUi.Close(form);
        }
    }

    [Fact]
    public void TableName_ListSaveDelete()
    {
        var form = AdminToolUi.Open<TableNameForm>();
        try
        {
            // An empty table name is refused.
            AdminToolUi.Click(form, "ButtonSave_Click");
            Assert.Equal(new[] { "Table Name Space No Save !!" }, AdminToolUi.TakeMessages());

            foreach (string name in new[] { "UserListPassword", "TenantInfo" })
            {
                AdminToolUi.SetText(form, "textTableName", name);
                AdminToolUi.SetText(form, "textSyncMemo", "memo of " + name);
                AdminToolUi.Click(form, "ButtonSave_Click");
            }
            Assert.Equal(new[] { "It has been saved.", "It has been saved." }, AdminToolUi.TakeMessages());
            // TenantInfo is listed first although it was saved second, so the list is ordered by
            // name.
            Assert.Equal(new[] { "TenantInfo|memo of TenantInfo", "UserListPassword|memo of UserListPassword" },
                AdminToolUi.Rows(form, "listData").Select(row => row.Substring(0, row.LastIndexOf('|'))));

            AdminToolUi.Select(form, "listData", 0);
            Assert.Equal("TenantInfo", AdminToolUi.Get<TextBox>(form, "textTableName").Text);
            AdminToolUi.Click(form, "ButtonDelete_Click");
            Assert.Equal(new[] { "UserListPassword" }, AdminToolUi.Query("Select Sync_tablename from SyncTableName"));
            Assert.Single(AdminToolUi.Rows(form, "listData"));

            // Deleting a name that has no row reports "No Match".
            AdminToolUi.SetText(form, "textTableName", "NoSuchTable");
            AdminToolUi.Click(form, "ButtonDelete_Click");
            Assert.Equal(new[] { "delete SyncTableName No Match " }, AdminToolUi.TakeMessages());
        }
        finally
        {
            AdminToolUi.Close(form);
        }
    }

    [Fact]
    public void TenantExport_FromTheMainWindowWritesTheTenantList()
    {
        // Tenants are inserted in reverse serial order.
        AdminToolUi.Exec("INSERT INTO TenantInfo (SerialNumber,TenantCode,CmIP,PrefixCode,CompanyName,CmMwmo,LastChangeTime) VALUES ('2','T2','127.0.0.12','72','B Co','m2','2024-01-02 00:00:00'),('1','T1','127.0.0.11','71','A Co','m1','2024-01-01 00:00:00')");
        var main = AdminToolUi.Open<MainForm>();
        try
        {
            // The main window's handler opens the export screen, which Find then picks up; the
            // handler set DevOutTextFile to the tenant list.
            AdminToolUi.ClickLater(main, "buttonTenantOut_Click");
            var export = AdminToolUi.Find<OutFileForm>();
            Assert.Equal("TenantRegForm", OutFileForm.DevOutTextFile);
            // A folder that does not exist is told, not "Process OK".
            AdminToolUi.SetText(export, "textOutFilePath", Path.Combine(dir, "missing"));
            AdminToolUi.SetText(export, "textOutFileName", "tenants.txt");
            AdminToolUi.Click(export, "ButtonRun_Click");
            // A missing folder produces exactly one message, and it is not "Process OK".
            Assert.DoesNotContain("Process OK", Assert.Single(AdminToolUi.TakeMessages()));
            AdminToolUi.SetText(export, "textOutFilePath", dir);
            AdminToolUi.SetText(export, "textOutFileName", "tenants.txt");
            AdminToolUi.Click(export, "ButtonRun_Click");
            Assert.Equal(new[] { "Process OK" }, AdminToolUi.TakeMessages());
            AdminToolUi.Click(export, "ButtonExit_Click");
        }
        finally
        {
            AdminToolUi.Close(main);
        }
        // The file lists the tenants by serial number, 1 before 2, whatever their insert order.
        Assert.Equal(new[] { "1", "2" }, File.ReadAllLines(Path.Combine(dir, "tenants.txt")).Select(line => line.Split('\t')[0]));
    }

    [Fact]
    public void SaveInsertsOrUpdatesByKey()
    {
        var cm = AdminToolUi.Open<CmReg>();
        var table = AdminToolUi.Open<TableNameForm>();
        try
        {
            // Saving the same key twice with different memos leaves one row holding the second
            // memo, in both tables.
            foreach (string memo in new[] { "first", "second" })
            {
                AdminToolUi.SetText(cm, "textCmIP", "127.0.0.1");
                AdminToolUi.SetText(cm, "textPort", "5001");
                AdminToolUi.SetText(cm, "textCmMwmo", memo);
                AdminToolUi.Click(cm, "ButtonSave_Click");
                AdminToolUi.SetText(table, "textTableName", "TenantInfo");
                AdminToolUi.SetText(table, "textSyncMemo", memo);
                AdminToolUi.Click(table, "ButtonSave_Click");
            }
        }
        finally
        {
            AdminToolUi.Close(cm);
            AdminToolUi.Close(table);
        }
        Assert.Equal(new[] { "127.0.0.1|second" }, AdminToolUi.Query("Select CmIp,CmMemo from Cminfo"));
        Assert.Equal(new[] { "TenantInfo|second" }, AdminToolUi.Query("Select Sync_tablename,SyncTableMemo from SyncTableName"));
    }

    [Fact]
    public void SaveThatWritesNothingSaysSoAndKeepsTheGatewayRow()
    {
        // With both tables dropped, the CM and table-name saves cannot write anything.
        AdminToolUi.Exec("DROP TABLE Cminfo");
        AdminToolUi.Exec("DROP TABLE SyncTableName");
        AdminToolUi.Exec("INSERT INTO CmGatewayInfo (CmgateIp,GwPort,LogFilePath,logLevel,LogFileSize,LOGPolicyDay) VALUES ('127.0.0.1','8080',@p0,'Debug','100','7')", dir);
        // SQLite trigger: every insert into CmGatewayInfo fails with "disk full". The row inserted
        // just before it stays in place.
        AdminToolUi.Exec("CREATE TRIGGER insert_fails BEFORE INSERT ON CmGatewayInfo BEGIN SELECT RAISE(FAIL, 'disk full'); END");
        var cm = AdminToolUi.Open<CmReg>();
        var table = AdminToolUi.Open<TableNameForm>();
        var gateway = AdminToolUi.Open<GatewayRegForm>();
        try
        {
            AdminToolUi.SetText(cm, "textCmIP", "127.0.0.1");
            AdminToolUi.SetText(cm, "textPort", "5001");
            AdminToolUi.Click(cm, "ButtonSave_Click");
            AdminToolUi.SetText(table, "textTableName", "TenantInfo");
            AdminToolUi.Click(table, "ButtonSave_Click");
            AdminToolUi.Click(gateway, "ButtonSave_Click");
            // Each failed save reports its own message, in the order the saves were made.
            Assert.Equal(new[] { "save CM IP Fail ", "save SyncTableName Fail ", "Gateway Insert Fail ReTry Again" }, AdminToolUi.TakeMessages());
        }
        finally
        {
            AdminToolUi.Close(cm);
            AdminToolUi.Close(table);
            AdminToolUi.Close(gateway);
        }
        // The gateway row survives its failed save unchanged.
        Assert.Equal(new[] { "127.0.0.1|8080" }, AdminToolUi.Query("Select CmgateIp,GwPort from CmGatewayInfo"));
    }

    [Fact]
    public void OldClientIPPolicyGainsRelayColumnsKeepingItsRows()
    {
        AdminToolUi.Exec("DROP TABLE ClientIPPolicy");
        // The older layout without RelayIP and RelayPort, holding one row.
        AdminToolUi.Exec("CREATE TABLE ClientIPPolicy (CmgateIp varchar(100) NOT NULL, BackupIP varchar(100), BackupPort varchar(100), RedundancyDEV varchar(100), LastChangeTime varchar(20), PRIMARY KEY (CmgateIp, BackupIP, BackupPort))");
        AdminToolUi.Exec("INSERT INTO ClientIPPolicy VALUES (@p0, @p1, @p2, @p3, @p4)", "127.0.0.1", "127.0.0.2", "8082", "Geo Redundancy", "2024-01-01 00:00:00");
        AdminToolUi.Exec("INSERT INTO CmGatewayInfo (CmgateIp) VALUES ('127.0.0.1')");
        // A backup table left from an earlier run that cannot take the copy: the rows stay where they are.
        AdminToolUi.Exec("CREATE TABLE ClientIPPolicy1 (CmgateIp varchar(100))");
        // Opening the screen attempts the upgrade. With ClientIPPolicy1 blocking the copy, the
        // upgrade does not happen and the row stays in ClientIPPolicy.
        AdminToolUi.Close(AdminToolUi.Open<ClientPolicyForm>());
        Assert.Single(AdminToolUi.Query("Select BackupIP from ClientIPPolicy"));
        AdminToolUi.Exec("DROP TABLE ClientIPPolicy1");

        // With the blocker dropped, the next open upgrades the table. The row comes back with
        // empty relay fields.
        var form = AdminToolUi.Open<ClientPolicyForm>();
        try
        {
            Assert.Equal(new[] { "127.0.0.2|8082|Geo Redundancy|||2024-01-01 00:00:00" }, AdminToolUi.Rows(form, "ListGatewayBackupIpList"));
        }
        finally
        {
            AdminToolUi.Close(form);
        }
        // Field 1 of each table_info row is the column name. The relay columns land before
        // LastChangeTime.
        Assert.Equal(new[] { "CmgateIp", "BackupIP", "BackupPort", "RedundancyDEV", "RelayIP", "RelayPort", "LastChangeTime" },
            AdminToolUi.Query("pragma table_info(ClientIPPolicy)").Select(row => row.Split('|')[1]));
        // The backup table used for the copy is removed afterwards.
        Assert.Empty(AdminToolUi.Query("Select name from sqlite_master where name = 'ClientIPPolicy1'"));
    }

    [Fact]
    public void ExportFileLayout_SevenTabEndedFieldsCrLfUtf8WithoutBom()
    {
        // A non-ASCII company name and an empty memo test the encoding and an empty field.
        AdminToolUi.Exec("INSERT INTO TenantInfo (SerialNumber,TenantCode,CmIP,PrefixCode,CompanyName,CmMwmo,LastChangeTime) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6)",
            "1", "T1", "127.0.0.11", "71", "Café", "", "2024-01-01 00:00:00");
        // Set directly here; in the main window the tenant button sets it.
        OutFileForm.DevOutTextFile = "TenantRegForm";
        // An existing file, overwritten when the prompt is answered Yes.
        File.WriteAllText(Path.Combine(dir, "out.txt"), "old\r\n");
        var form = AdminToolUi.Open<OutFileForm>();
        try
        {
            AdminToolUi.SetText(form, "textOutFilePath", dir);
            AdminToolUi.SetText(form, "textOutFileName", "out.txt");
            AdminToolUi.Click(form, "ButtonRun_Click");
        }
        finally
        {
            AdminToolUi.Close(form);
        }
        // Each of the seven fields ends with a tab, so the empty memo gives two tabs in a row, and
        // the line ends with CRLF. Encoding.UTF8.GetBytes writes no BOM, so a file with a BOM, or
        // with "old" left in it, fails the byte comparison.
        byte[] expected = System.Text.Encoding.UTF8.GetBytes("1\tT1\t127.0.0.11\t71\tCafé\t\t2024-01-01 00:00:00\t\r\n");
        Assert.Equal(expected, File.ReadAllBytes(Path.Combine(dir, "out.txt")));
    }
}
