/*
 * Tests the two hosting programs, the desktop MainForm and the Windows service, by starting and
 * stopping each in process. The checks are log lines, the static SignalR reference, remote selects
 * and a client's registration and authentication answers. xUnit builds a new instance per test, so
 * each test gets its own two ports and its own stub process, killed in Dispose. The database file
 * is recreated after the stub starts.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELVIZOData;
using Xunit;

// The two programs' own start and stop, each with a client registering, on the
// database beside the program (the tests' folder) and the CM stand-in.
public class GatewayProgramTests : IDisposable
{
    /// <summary>
    /// These ports are chosen once per instance: port is the gateway's, cmPort the stub's. Create
    /// writes both into the database.
    /// </summary>
    readonly int port = GatewayClient.FreePort();
    readonly int cmPort = GatewayClient.FreePort();
    readonly System.Diagnostics.Process cm;

    public GatewayProgramTests()
    {
        cm = GatewayDatabase.StartCm(cmPort);
        GatewayDatabase.Create(port, cmPort);
    }

    public void Dispose()
    {
        cm.Kill();
    }

    // Registers device 1001 and, given a password, authenticates it: the Auth_Proc answer.
    string ClientRegisters(string password = null)
    {
        using (var client = new GatewayClient(port, "1001"))
        {
            client.Send("Client_REG");
            // Expects the user, then the example configuration's tenant prefix 10, each followed
            // by \x03, with nothing after them.
            Assert.Equal("1001\x03" + "10\x03", client.Next(m => m.Item2 == "TenantPrefixNumber").Item1);
            if (password == null)
                return null;
            client.Send("DEVICEID:1001,RCCVVERSION:R1.0.21,AUTH:1001|" + GatewayClient.Encrypt(password));
            // Returns the Auth_Proc text, for example "Registry" for a device's first password and
            // "Failure" for a wrong one.
            return client.Next(m => m.Item1 == "Auth_Proc").Item2;
        }
    }

    ELVIZOServer.MainForm StartServerProgram()
    {
        var form = new ELVIZOServer.MainForm();
        form.GatewayPort = port.ToString();
        form.Show();
        // Runs pending window messages once, since no message loop runs on the test thread.
        Application.DoEvents();
        return form;
    }

    [Fact]
    public void ServerProgram_LoadStartsTheGateway_CloseStopsIt()
    {
        var form = StartServerProgram();
        Assert.Contains("<StartApplicationSession ", GatewayDatabase.LogText());
        Assert.Equal("Registry", ClientRegisters("pw1"));

        form.Close();
        Assert.Contains("<StopApplicationSession ", GatewayDatabase.LogText());
        // After Close, the static SignalR reference is null. A remote select to the gateway's port
        // then fails, so the gateway no longer answers.
        Assert.Null(SignalAndLog.SignalR);
        var select = new SqlDataBase.SelectStruct { SQLString = "Select CmgateIp from CmGatewayInfo" };
        SqlDataBase.IP_DbSelect(ref select, "127.0.0.1", port.ToString());
        Assert.False(select.Succed);

        // Started again, as a new process with no user list in memory: the stored password holds.
        Replication_DB.All_UserList.Clear();
        form = StartServerProgram();
        Assert.Equal("Failure", ClientRegisters("wrong"));
        form.Close();
    }

    [Fact]
    public void Service_OnStartRunsTheGateway_OnStopStopsTheManagers()
    {
        var service = new ELVIZOGatewayService.MainService();
        // OnStart and OnStop are non-public, so they are called by reflection, OnStart with an
        // empty argument array.
        typeof(ELVIZOGatewayService.MainService).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new string[0] });
        try
        {
            Assert.Contains("<StartApplicationSession ", GatewayDatabase.LogText());
            var table = new SqlDataBase.SelectStruct { SQLString = "pragma table_info(UserListPassword)" };
            SqlDataBase.ChoiceDbSelect(ref table, SqlDataBase.DataBaseName);
            Assert.True(table.Succed);
            // With no password, only the registration answer is checked.
            ClientRegisters();

            typeof(ELVIZOGatewayService.MainService).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            Assert.Contains("<StopApplicationSession ", GatewayDatabase.LogText());
        }
        finally
        {
            // Disposed and set to null in finally, so the static is cleared whether or not an
            // assert failed.
            SignalAndLog.SignalR.Dispose();
            SignalAndLog.SignalR = null;
        }
    }
}
