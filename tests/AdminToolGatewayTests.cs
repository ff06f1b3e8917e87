/*
 * Drives the admin tool against a real gateway service process, one fresh product folder per test
 * instance. The constructor copies the built binaries into that folder, points the process-wide
 * connection setting at a database file there, and seeds one gateway on a free loopback port, one
 * CM and tenant "7". Dispose kills the tool, stops and deletes the service and removes the folder.
 * One test clicks the real tool's X windows while a hidden form in the test process reads the
 * button states. The others start the service, register SignalR clients and drive forms through
 * AdminToolUi, checking what the clients receive and what the database holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CmGatewayManager;
using CmGatewayManager.Class;
using MellaTec;
using Xunit;

// The admin tool with the gateway service: service buttons, gateway state, user passwords. The
// product runs from a folder of its own (a copy of bin/, as installed) with its own
// CM_Gateway_DB.db, holding one gateway on 127.0.0.1
// with a tenant "7" on one CM; the gateway runs as the service ELVIZOGatewayService through the
// service-manager stand-in (sc).
public class AdminToolGatewayTests : IDisposable
{
    const string Service = "ELVIZOGatewayService";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder and its own
    /// port.
    /// </summary>
    readonly string app = TestPaths.NewTempDir("product");
    /// <summary>
    /// Kept as a string because it goes into SQL parameters and expected row text; it is parsed
    /// back wherever a socket or client needs a number.
    /// </summary>
    readonly string port = GatewayClient.FreePort().ToString();
    Process adminTool;

    public AdminToolGatewayTests()
    {
        // The stand-ins on PATH and the tests' own service state (AdminToolUi) before sc runs.
        Assert.NotNull(AdminToolUi.ScState);
        // Database files are skipped, so the folder does not take the build's database along with
        // the binaries.
        foreach (string file in Directory.GetFiles(TestPaths.Bin).Where(f => !f.EndsWith(".db")))
            File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
        // DataBaseName is static and so shared by the whole test process; each instance points it
        // at its own folder before seeding.
        SqlDataBase.DataBaseName = "Provider=SQLOLEDB;Data Source=" + Path.Combine(app, "CM_Gateway_DB.db");
        // The gateway's port is this instance's free port, which Listening() later probes. The log
        // path is the product folder with a trailing "/".
        AdminToolUi.Exec("INSERT INTO CmGatewayInfo (CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active) VALUES (@p0,@p1,'GW','gw',@p2,'Debug','100','7','NEW')",
            "127.0.0.1", port, app + "/");
        // The CM gets a second free port of its own, separate from the gateway's.
        AdminToolUi.Exec("INSERT INTO Cminfo (CmIp,CmPort,CmName) VALUES ('127.0.0.1',@p0,'CM')", GatewayClient.FreePort().ToString());
        AdminToolUi.Exec("INSERT INTO GWCMList (CmgateIp,CmIp) VALUES ('127.0.0.1','127.0.0.1')");
        // Tenant code "7" is the middle field that Register waits for in the gateway's reply.
        AdminToolUi.Exec("INSERT INTO TenantInfo (SerialNumber,TenantCode,CmIP,PrefixCode,CompanyName) VALUES ('1','7','127.0.0.1','7','Tenant seven')");
    }

    public void Dispose()
    {
        // Kill throws if the tool already exited, and adminTool is null in tests that never start
        // it; both are ignored.
        try { adminTool?.Kill(); } catch { }
        // Stop and delete run in every test, even when no service was created; their output is not
        // checked.
        TestPaths.Run("sc", "stop " + Service, null);
        TestPaths.Run("sc", "delete " + Service, null);
        try { Directory.Delete(app, true); } catch { }
    }

    /// <summary>
    /// Polls the gateway port up to 100 times, 100 ms apart, so it gives up after about 10 s. A
    /// refused connection raises SocketException and is retried; any other exception propagates.
    /// </summary>
    bool Listening()
    {
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, int.Parse(port));
                    return true;
                }
            }
            catch (SocketException) { Thread.Sleep(100); }
        }
        return false;
    }

    string State()
    {
        string query = TestPaths.Run("sc", "query " + Service, null);
        // "FAILED 1060" marks a service that does not exist. Otherwise the single line holding
        // STATE is split on spaces and its last token kept, so "STATE : 4 RUNNING" gives
        // "RUNNING". Single throws if there is no STATE line or more than one.
        return query.Contains("FAILED 1060") ? "not installed" : query.Split('\n').Single(l => l.Contains("STATE")).Split(' ').Last();
    }

    void StartGateway()
    {
        // The service binary is the copy in the product folder, so the service reads that folder's
        // database.
        TestPaths.Run("sc", "create " + Service + " binPath= \"" + Path.Combine(app, "ELVIZOGatewayService.exe") + "\"", null);
        // The start output must end with RUNNING; the port probe then waits until the gateway
        // actually accepts connections.
        Assert.EndsWith("RUNNING", TestPaths.Run("sc", "start " + Service, null));
        Assert.True(Listening());
    }

    // The admin tool as its user runs it; its buttons are X windows named after their text.
    static void ClickWindow(string name)
    {
        // --sync makes xdotool wait until a visible window with exactly this name exists, and
        // timeout caps that wait at 120 s. The ^…$ anchors stop "OK" from matching longer titles.
        // Only the first window id is kept; the result is empty when nothing appeared in time.
        string window = TestPaths.Run("timeout", "120 xdotool search --sync --onlyvisible --name \"^" + name + "$\"", null).Split('\n')[0];
        Assert.NotEqual("", window);
        // Moves the pointer 8 px into the window and pauses 200 ms before the click, so the click
        // lands on that window.
        TestPaths.Run("xdotool", "mousemove --window " + window + " 8 8", null);
        Thread.Sleep(200);
        TestPaths.Run("xdotool", "click 1", null);
    }

    // Clicks a service button of GatewayRegForm, then OK on the message box it shows, then waits
    // past the form's 1.5 s status timer.
    static void ClickAndConfirm(string button)
    {
        ClickWindow(button);
        ClickWindow("OK");
        Thread.Sleep(2000);
    }

    static string Buttons(GatewayRegForm form)
    {
        // Runs the form's timer handler directly, so the button states are refreshed from the
        // service state now rather than on the timer.
        AdminToolUi.Click(form, "timer1_Tick");
        // Lists the enabled buttons in this fixed order, so after an install the result is
        // "buttonStart buttonUninstall". Enabled is read through AdminToolUi.Run, the form's
        // thread.
        return string.Join(" ", new[] { "ButtonInstall", "buttonStart", "buttonStop", "buttonUninstall" }
            .Where(name => AdminToolUi.Run(() => AdminToolUi.Get<Button>(form, name).Enabled)));
    }

    [Fact]
    public void ServiceInstallStartStopUninstall_ButtonsFollowTheState()
    {
        var start = TestPaths.Mono("CmGatewayManager.exe", app);
        adminTool = Process.Start(start);
        // Opens the registration screen from the tool's main window by its button title.
        ClickWindow("Gateway Registration");
        // A second GatewayRegForm in the test process, not shown, reads the same service state.
        var watcher = AdminToolUi.Run(() => new GatewayRegForm());
        try
        {
            // Before anything is installed, only the install button is enabled.
            Assert.Equal("ButtonInstall", Buttons(watcher));

            ClickAndConfirm("Service Install");
            Assert.Equal("STOPPED", State());
            // The installed service must point at the product folder's executable.
            Assert.Contains("BINARY_PATH_NAME   : " + Path.Combine(app, "ELVIZOGatewayService.exe"), TestPaths.Run("sc", "qc " + Service, null));
            Assert.Equal("buttonStart buttonUninstall", Buttons(watcher));

            ClickAndConfirm("Service Start");
            Assert.Equal("RUNNING", State());
            Assert.True(Listening());
            Assert.Equal("buttonStop buttonUninstall", Buttons(watcher));

            ClickAndConfirm("Service Stop");
            Assert.Equal("STOPPED", State());
            Assert.Equal("buttonStart buttonUninstall", Buttons(watcher));

            ClickAndConfirm("Service Uninstall");
            Assert.Equal("not installed", State());
            Assert.Equal("ButtonInstall", Buttons(watcher));
        }
        finally
        {
            // The watcher was created through AdminToolUi.Run, so it is disposed the same way.
            AdminToolUi.Run(() => watcher.Dispose());
        }
    }

    // A client of the gateway registered for tenant "7" (GatewayClient: the SignalR client on MyHub).
    GatewayClient Register(string userId)
    {
        var client = new GatewayClient(int.Parse(port), userId);
        client.Send("Client_REG");
        client.Next(m => m.Item1.StartsWith(userId + "\u00037\u0003"));
        return client;
    }

    [Fact]
    public void GatewayState_ActiveCountClientsFiltersChecksAndClientMove()
    {
        StartGateway();
        using (var first = Register("7001"))
        using (var second = Register("7002"))
        {
            // The companion program turns the gateway's log into GateState and ClientState.
            TestPaths.Run("mono", "\"" + Path.Combine(app, "RcclogDbInsert.exe") + "\" --once", app);
            var form = AdminToolUi.Open<GatewayState>();
            try
            {
                // Before a refresh the gateway row shows 0 clients and "unconfirmed". After the
                // refresh it shows the two registered clients and "Active". The last field is only
                // compared by prefix.
                Assert.Equal(new[] { "Local|127.0.0.1|-|0|unconfirmed|" + port + "|-" }, AdminToolUi.Rows(form, "listViewGateList"));
                AdminToolUi.Click(form, "buttonGatewayListRefresh_Click");
                Assert.StartsWith("Local|127.0.0.1|-|2|Active|" + port + "|", AdminToolUi.Rows(form, "listViewGateList")[0]);

                AdminToolUi.Select(form, "listViewGateList", 0);
                AdminToolUi.Click(form, "buttonDisplay_Click");
                // Each client row loses its last field and the rows are sorted, so the check does
                // not depend on arrival order.
                Assert.Equal(new[] { "127.0.0.1|127.0.0.1|7001|127.0.0.1", "127.0.0.1|127.0.0.1|7002|127.0.0.1" },
                    AdminToolUi.Rows(form, "listData").Select(row => row.Substring(0, row.LastIndexOf('|'))).OrderBy(row => row));
                // A client-ID filter leaves one row. Clearing it and filtering by CM IP instead
                // brings back both clients.
                AdminToolUi.SetText(form, "textBoxClientID", "7002");
                AdminToolUi.Click(form, "buttonCondition_Click");
                Assert.Single(AdminToolUi.Rows(form, "listData"));
                AdminToolUi.SetText(form, "textBoxClientID", "");
                AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboBox_CMIP").SelectedItem = "127.0.0.1");
                AdminToolUi.Click(form, "buttonCondition_Click");
                Assert.Equal(2, AdminToolUi.Rows(form, "listData").Length);

                // button1 puts the row count 2 into textBoxSelectCount; button2 empties it.
                AdminToolUi.Click(form, "button1_Click");
                Assert.Equal("2", AdminToolUi.Get<TextBox>(form, "textBoxSelectCount").Text);
                AdminToolUi.Click(form, "button2_Click");
                Assert.Equal("", AdminToolUi.Get<TextBox>(form, "textBoxSelectCount").Text);

                // Move the first client to the gateway picked in the combo (here the same one).
                AdminToolUi.Click(form, "ButtonClientMove_Click");
                // With no target gateway picked, the move is refused with this message and nothing
                // is sent.
                Assert.Equal(new[] { "GateWayIP Select ReTry !!!" }, AdminToolUi.TakeMessages());
                AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboGateWayIP").SelectedItem = "127.0.0.1");
                int row = Array.FindIndex(AdminToolUi.Rows(form, "listData"), r => r.Contains("|7001|"));
                AdminToolUi.Run(() => AdminToolUi.Get<ListView>(form, "listData").Items[row].Checked = true);
                AdminToolUi.Click(form, "ButtonClientMove_Click");
                // Picking the sending gateway as target gives a warning first and then the
                // confirmation; the move still goes ahead.
                Assert.Equal(new[] { "Target Gateyate IP Same Select(Send) Gateyate IP", "'Yes' Select Client List Move Gateway \r\rAre you sure you want to proceed?" },
                    AdminToolUi.TakeMessages());
                Assert.Equal(Tuple.Create("7001\u00037", "ChangeGateIP^127.0.0.1^" + port), first.Next(m => m.Item2.StartsWith("ChangeGateIP")));

                // Displayed again, nothing is checked.
                AdminToolUi.Click(form, "buttonDisplay_Click");
                Assert.Equal("", AdminToolUi.Get<TextBox>(form, "textBoxSelectCount").Text);
            }
            finally
            {
                AdminToolUi.Close(form);
            }
        }
    }

    [Fact]
    public void ClientMoveGoesToTheRelayOfTheTargetWhenItHasOne()
    {
        AdminToolUi.Exec("INSERT INTO ClientIPPolicy (CmgateIp,BackupIP,BackupPort,RedundancyDEV,RelayIP,RelayPort) VALUES ('127.0.0.1','127.0.0.1',@p0,'Geo Redundancy','127.0.0.1','18999'),('127.0.0.1','127.0.0.2','1','Local Redundancy','','')", port);
        StartGateway();
        using (var client = Register("7001"))
        {
            TestPaths.Run("mono", "\"" + Path.Combine(app, "RcclogDbInsert.exe") + "\" --once", app);
            var form = AdminToolUi.Open<GatewayState>();
            try
            {
                AdminToolUi.Select(form, "listViewGateList", 0);
                AdminToolUi.Click(form, "buttonDisplay_Click");
                // Another gateway picked after the display: the move still goes through the one holding the clients.
                AdminToolUi.Select(form, "listViewGateList", 1);
                AdminToolUi.Run(() => AdminToolUi.Get<ComboBox>(form, "comboGateWayIP").SelectedItem = "127.0.0.1");
                AdminToolUi.Run(() => AdminToolUi.Get<ListView>(form, "listData").Items[0].Checked = true);
                AdminToolUi.Click(form, "ButtonClientMove_Click");
                // The move carries the relay's port 18999, not the gateway's own port.
                Assert.Equal(Tuple.Create("7001\u00037", "ChangeGateIP^127.0.0.1^18999"), client.Next(m => m.Item2.StartsWith("ChangeGateIP")));

                // Answered No, nothing is sent.
                AdminToolUi.Answers.Enqueue(DialogResult.OK);
                AdminToolUi.Answers.Enqueue(DialogResult.No);
                AdminToolUi.Click(form, "ButtonClientMove_Click");
                // With No answered, nothing arrives within the short wait passed as 5, so Next
                // throws TimeoutException.
                Assert.Throws<TimeoutException>(() => client.Next(m => m.Item2.StartsWith("ChangeGateIP"), 5));
            }
            finally
            {
                AdminToolUi.Close(form);
            }
        }
    }

    [Fact]
    public void UserPasswords_RandomTypedClearSaveAndGatewayReloads()
    {
        StartGateway();
        // The gateway creates UserListPassword as it starts.
        for (int i = 0; i < 100 && AdminToolUi.Query("pragma table_info(UserListPassword)").Length == 0; i++)
            Thread.Sleep(100);
        foreach (string user in new[] { "7001", "7002", "7003" })
            AdminToolUi.Exec("INSERT INTO UserListPassword (UserNumber,Password,LastChangeTime) VALUES (@p0,'1111','2024-01-01 00:00:00')", user);
        using (var client = Register("7001"))
        {
            var form = AdminToolUi.Open<SetUserPassword>();
            try
            {
                // Rows drop their last field before comparing; each user starts with password
                // 1111.
                Assert.Equal(new[] { "7001|1111", "7002|1111", "7003|1111" }, AdminToolUi.Rows(form, "UserList").Select(r => r.Substring(0, r.LastIndexOf('|'))));
                // button2 with no user selected refuses with a message.
                AdminToolUi.Click(form, "button2_Click");
                Assert.Equal(new[] { "Check User Number !!!" }, AdminToolUi.TakeMessages());

                AdminToolUi.Select(form, "UserList", 0);
                AdminToolUi.Click(form, "button2_Click");
                // With a user selected, button2 fills textPassword with a random six-digit number
                // that never starts with 0, so the test keeps that value for the later checks.
                string random = AdminToolUi.Get<TextBox>(form, "textPassword").Text;
                Assert.Matches("^[1-9][0-9]{5}$", random);
                // Row 1 gets a typed password through button3. ButtonDelete on row 2 clears that
                // user's password but keeps the row.
                AdminToolUi.Select(form, "UserList", 1);
                AdminToolUi.SetText(form, "textPassword", "4321");
                AdminToolUi.Click(form, "button3_Click");
                AdminToolUi.Select(form, "UserList", 2);
                AdminToolUi.Click(form, "ButtonDelete_Click");

                AdminToolUi.Click(form, "ButtonSave_Click");
                // Saving makes the gateway send ALL_CLIENT_REG to the registered client.
                Assert.Equal("ALL_CLIENT_REG", client.Next(m => m.Item1 == "ALL_CLIENT_REG").Item2);
                Assert.Equal(new[] { "7001|" + random, "7002|4321", "7003|" }, AdminToolUi.Rows(form, "UserList").Select(r => r.Substring(0, r.LastIndexOf('|'))));
            }
            finally
            {
                AdminToolUi.Close(form);
            }
        }
        // After the form is closed, the database holds the typed and the cleared password. 7001 is
        // left out because its value is random.
        Assert.Equal(new[] { "7002|4321", "7003|" }, AdminToolUi.Query("Select UserNumber,Password from UserListPassword where UserNumber <> '7001' order by UserNumber"));
    }
}
