using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ELVIZOData;
using Xunit;

// The gateway as ELVIZOServer joins it: log, SignalAndLog (SignalR server, tenants, client
// policy), the user list, and one ELVIZOManager on the CM stand-in.
public class GatewayFixture : IDisposable
{
    public readonly int Port = GatewayClient.FreePort();
    public readonly int CmPort = GatewayClient.FreePort();
    public readonly Process Cm;
    readonly SignalAndLog gateway;
    readonly Dictionary<string, ELVIZOManager> managers = new Dictionary<string, ELVIZOManager>();

    public GatewayFixture()
    {
        // The stub starts before Create. The log, the password table check and the user list are
        // set up before the server is built.
        Cm = GatewayDatabase.StartCm(CmPort);
        GatewayDatabase.Create(Port, CmPort);
        Assert.True(SignalAndLog.LOG.LogInitialize(GatewayDatabase.LogDir, "gateway_log", 30, 10, SignalAndLog.LogLevel.Debug, "127.0.0.1"));
        SignalAndLog.CheckTable_UserListPassword();
        // The user list is loaded from the database that Create has just written.
        Replication_DB.InitUserList();
        gateway = new SignalAndLog(managers, "127.0.0.1", Port);
        // The manager goes into the same dictionary that was passed to the server, keyed by the
        // CM's IP, and starts after it.
        managers.Add("127.0.0.1", new ELVIZOManager("127.0.0.1", CmPort));
        managers["127.0.0.1"].StartManager();
    }

    /// <summary>
    /// Registers, then sends DEVICEID without AUTH. It waits up to 5 s (50 × 100 ms) for the
    /// manager to count a user, then 500 ms more. The loop ends once any user is counted, so for a
    /// second client in the same test only the 500 ms wait applies.
    /// </summary>
    public GatewayClient Monitored(string userId)
    {
        var client = new GatewayClient(Port, userId);
        client.Send("Client_REG");
        client.Next(m => m.Item2 == "TenantPrefixNumber");
        client.Send("DEVICEID:" + userId + ",RCCVVERSION:R1.0.21");
        for (int i = 0; i < 50 && managers["127.0.0.1"].GetUserCount() == 0; i++)
            Thread.Sleep(100);
        Thread.Sleep(500);
        return client;
    }

    public void Dispose()
    {
        // Stops the manager first, then the server, then the stub.
        managers["127.0.0.1"].StopManager();
        gateway.StopServer();
        Cm.Kill();
    }
}

public class GatewayTests : IClassFixture<GatewayFixture>
{
    readonly GatewayFixture gw;

    public GatewayTests(GatewayFixture fixture)
    {
        gw = fixture;
    }

    /// <summary>
    /// A local select on the shared database. Succed is true only when rows come back, as
    /// SelectSucceedsOnlyWithRows shows.
    /// </summary>
    static SqlDataBase.SelectStruct Select(string sql)
    {
        var select = new SqlDataBase.SelectStruct { SQLString = sql };
        SqlDataBase.ChoiceDbSelect(ref select, SqlDataBase.DataBaseName);
        return select;
    }

    [Fact]
    public void KeepAliveIsSwitchedOnForTheCmConnection()
    {
        using (var cm = new TcpClient("127.0.0.1", gw.CmPort))
        {
            // Calls the helper on a client socket connected to the stub with true, 30000 and 5000.
            // The check reads the keep-alive option back as nonzero.
            Assert.True(TcpKeepAliveHelper.SetKeepAliveValuesManaged(cm.Client, true, 30000, 5000));
            Assert.NotEqual(0, (int)cm.Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive));
        }
    }

    [Fact]
    public void Registration_AnswersTenantPrefixAndPolicy_UnknownTenantIsLogged()
    {
        GatewayDatabase.Exec("DELETE FROM ClientIpPolicy_VC_IP; INSERT INTO ClientIpPolicy_VC_IP (CmgateIp, VcIP, VcPort) VALUES ('127.0.0.1', '127.0.0.1', '5060')");
        Thread.Sleep(2500);
        using (var client = new GatewayClient(gw.Port, "1030"))
        {
            client.Send("Client_REG");
            Assert.Equal("1030\x03" + "10\x03VcPbxIP=127.0.0.1;5060\x02", client.Next(m => m.Item2 == "TenantPrefixNumber").Item1);
            client.Send("Client_REG_Time");
            Assert.Equal("1030\x03" + "10\x03VcPbxIP=127.0.0.1;5060\x02", client.Next(m => m.Item2 == "TenantPrefixNumber").Item1);
            // "Re_start" makes the gateway send OnConnected again with the same connection id.
            client.Send("Re_start");
            Assert.Equal(client.ConnectionId, client.Next(m => m.Item1 == "OnConnected").Item2);
        }
        // 7001 matches no tenant prefix of the example configuration. Registration is logged as
        // having no device CM, and 7001 never enters ConnectList.
        using (var stranger = new GatewayClient(gw.Port, "7001"))
        {
            stranger.Send("Client_REG");
            Thread.Sleep(500);
            Assert.Contains("Client No Device CM\tSend Message Client ,7001", GatewayDatabase.LogText());
            Assert.False(SignalAndLog.ConnectList.ContainsKey("7001"));
        }
    }

    [Fact]
    public void Authentication_FirstRegistrySuccessFailureAndPasswordChange()
    {
        using (var client = new GatewayClient(gw.Port, "1040"))
        {
            client.Send("Client_REG");
            client.Next(m => m.Item2 == "TenantPrefixNumber");
            // AUTH carries "user|encrypted password". The first password stored answers
            // "Registry", the same one again "Success", and any other "Failure".
            string auth = "DEVICEID:1040,RCCVVERSION:R1.0.21,AUTH:1040|";
            client.Send(auth + GatewayClient.Encrypt("pw1"));
            Assert.Equal("Registry", client.Next(m => m.Item1 == "Auth_Proc").Item2);
            // The table holds the decrypted password "pw1", not the encrypted text.
            Assert.Equal("pw1", Select("Select [Password] from UserListPassword where UserNumber='1040'").ResultSQL[0][0]);
            client.Send(auth + GatewayClient.Encrypt("pw1"));
            Assert.Equal("Success", client.Next(m => m.Item1 == "Auth_Proc").Item2);
            client.Send(auth + GatewayClient.Encrypt("wrong"));
            Assert.Equal("Failure", client.Next(m => m.Item1 == "Auth_Proc").Item2);

            // NEWPASS carries "current|new". A wrong current password answers Failure on
            // Auth_Rereg_pass. The right one changes the password, so pw2 then authenticates.
            client.Send(auth + GatewayClient.Encrypt("pw1") + ",NEWPASS:" + GatewayClient.Encrypt("wrong") + "|" + GatewayClient.Encrypt("pw2"));
            Assert.Equal("Failure", client.Next(m => m.Item1 == "Auth_Rereg_pass").Item2);
            client.Send(auth + GatewayClient.Encrypt("pw1") + ",NEWPASS:" + GatewayClient.Encrypt("pw1") + "|" + GatewayClient.Encrypt("pw2"));
            Assert.Equal("Success", client.Next(m => m.Item1 == "Auth_Rereg_pass").Item2);
            client.Send(auth + GatewayClient.Encrypt("pw2"));
            Assert.Equal("Success", client.Next(m => m.Item1 == "Auth_Proc").Item2);
        }
    }

    [Fact]
    public void MakeCall_ResponseAndEventsAsJson_PushedEventReachesMonitoringClient()
    {
        using (var caller = gw.Monitored("1061"))
        {
            // A MakeCall from 1061 to 1062 answers the caller with a response and two events.
            // NextEntity drops what comes before each match, so the three must arrive in this
            // order.
            caller.Send("{\"Name\":\"RCCEntity.MakeCall\",\"CallingDevice\":\"1061\",\"CalledDirectoryNumber\":\"1062\"}");
            Assert.Contains("\"DeviceID\":\"1061\"", caller.NextEntity("MakeCallResponse"));
            Assert.Contains("\"CalledDevice\":\"1062\"", caller.NextEntity("OriginatedEvent"));
            Assert.Contains("\"AlertingDevice\":\"1062\"", caller.NextEntity("DeliveredEvent"));

            // The line "HeldEvent 1061" on the stub's input makes it push a held event for that
            // device, which must reach the monitoring client.
            gw.Cm.StandardInput.WriteLine("HeldEvent 1061");
            Assert.Contains("\"HoldingDevice\":\"1061\"", caller.NextEntity("HeldEvent"));

            caller.Send("{\"Name\":\"RCCEntity.GetDoNotDisturb\",\"Device\":\"1061\"}");
            Assert.Contains("\"DoNotDisturbOn\":\"false\"", caller.NextEntity("GetDoNotDisturbResponse"));
        }
    }

    static string CallId(string json)
    {
        // Reads the CallID property of a response's JSON as a string.
        return (string)Newtonsoft.Json.Linq.JObject.Parse(json)["CallID"];
    }

    [Fact]
    public void FaultAndTransferResponseOfARequest_ReachTheDeviceThatAskedOnly()
    {
        using (var a = gw.Monitored("1071"))
        using (var b = gw.Monitored("1072"))
        {
            // Holding call 999 gives b a FaultResponse naming it. a waits 2 s and must receive
            // none.
            b.Send("{\"Name\":\"RCCEntity.HoldCall\",\"CallID\":\"999\",\"DeviceID\":\"1072\"}");
            Assert.Contains("999", b.NextEntity("FaultResponse"));
            Assert.Throws<TimeoutException>(() => a.Next(m => m.Item2.Contains("FaultResponse"), 2));

            b.Send("{\"Name\":\"RCCEntity.MakeCall\",\"CallingDevice\":\"1072\",\"CalledDirectoryNumber\":\"1073\"}");
            // held is the call id from MakeCall, and active is the id from the consultation call
            // to 1074. The transfer joins them, and its response naming 1074 goes to b only.
            string held = CallId(b.NextEntity("MakeCallResponse"));
            b.Send("{\"Name\":\"RCCEntity.ConsultationCall\",\"CallID\":\"" + held + "\",\"DeviceID\":\"1072\",\"ConsultedDevice\":\"1074\"}");
            string active = CallId(b.NextEntity("ConsultationCallResponse"));
            b.Send("{\"Name\":\"RCCEntity.TransferCall\",\"HeldCallID\":\"" + held + "\",\"HeldDeviceID\":\"1072\",\"ActiveCallID\":\"" + active + "\",\"ActiveDeviceID\":\"1072\"}");
            Assert.Contains("\"DeviceID\":\"1074\"", b.NextEntity("TransferCallResponse"));
            Assert.Throws<TimeoutException>(() => a.Next(m => m.Item2.Contains("TransferCall"), 2));
        }
    }

    [Fact]
    public void MonitorStop_StopsMonitoringAndRemovesTheClient()
    {
        using (var client = gw.Monitored("1081"))
        {
            // One second after MonitorStop, 1081 is gone from ConnectList, and a held event pushed
            // for it does not arrive within 10 s.
            client.Send("MonitorStop");
            Thread.Sleep(1000);
            Assert.False(SignalAndLog.ConnectList.ContainsKey("1081"));
            gw.Cm.StandardInput.WriteLine("HeldEvent 1081");
            Assert.Throws<TimeoutException>(() => client.NextEntity("HeldEvent"));
        }
    }

    [Fact]
    public void TenantAndPolicyChangesInTheDatabase_ReachMemory()
    {
        GatewayDatabase.Exec("INSERT INTO TenantInfo (SerialNumber, TenantCode, CmIP, CompanyName) VALUES ('2', '20', '127.0.0.1', 'Second')");
        GatewayDatabase.Exec("INSERT INTO ClientIPPolicy (CmgateIp, BackupIP, BackupPort, RedundancyDEV, RelayIP, RelayPort) VALUES ('127.0.0.1', '127.0.0.3', '9003', 'Local Redundancy', '', '')");
        Thread.Sleep(3000);
        try
        {
            Assert.Contains(SignalAndLog.TenantPrefixList.Cast<SignalAndLog.TenantPrefix>(), t => t.TenantPrefixNumber == "20");
            Assert.Contains("BackIP=127.0.0.3;9003\x02", SignalAndLog.m_ClientPolicy.Sendstring);
            using (var client = new GatewayClient(gw.Port, "2001"))
            {
                client.Send("Client_REG");
                // User 2001 begins with 20, so registration now answers prefix 20.
                Assert.StartsWith("2001\x03" + "20\x03", client.Next(m => m.Item2 == "TenantPrefixNumber").Item1);
            }
        }
        finally
        {
            // Deleted in finally so later tests see the tenant table again as the example
            // configuration has it. This clears all ClientIPPolicy rows.
            GatewayDatabase.Exec("DELETE FROM TenantInfo WHERE TenantCode = '20'; DELETE FROM ClientIPPolicy");
        }
    }

    [Fact]
    public void ClientMove_TellsThatClientItsNewGateway()
    {
        using (var client = new GatewayClient(gw.Port, "1091"))
        {
            client.Send("Client_REG");
            client.Next(m => m.Item2 == "TenantPrefixNumber");
            // "ClientMove^user^ip^port", sent as a remote select, makes the gateway send that
            // client "ChangeGateIP^ip^port". For 9999, which has no client connected here, Succed
            // is false.
            var move = new SqlDataBase.SelectStruct { SQLString = "ClientMove^1091^127.0.0.1^9101" };
            SqlDataBase.IP_DbSelect(ref move, "127.0.0.1", gw.Port.ToString());
            Assert.True(move.Succed);
            Assert.Equal("ChangeGateIP^127.0.0.1^9101", client.Next(m => m.Item2.StartsWith("ChangeGateIP")).Item2);

            var unknown = new SqlDataBase.SelectStruct { SQLString = "ClientMove^9999^127.0.0.1^9101" };
            SqlDataBase.IP_DbSelect(ref unknown, "127.0.0.1", gw.Port.ToString());
            Assert.False(unknown.Succed);
        }
    }

    [Fact]
    public void RemoteSelect_AndUpdateAllListReloadsUsersAndAsksClientsToRegister()
    {
        // A remote select through the gateway's port returns the row as a local select would. One
        // with no rows gives Succed false.
        var select = new SqlDataBase.SelectStruct { SQLString = "Select CmgateIp,GwPort from CmGatewayInfo" };
        SqlDataBase.IP_DbSelect(ref select, "127.0.0.1", gw.Port.ToString());
        Assert.True(select.Succed);
        Assert.Equal(new[] { "127.0.0.1", gw.Port.ToString() }, select.ResultSQL[0]);

        var none = new SqlDataBase.SelectStruct { SQLString = "Select CmgateIp from CmGatewayInfo where CmgateIp = 'none'" };
        SqlDataBase.IP_DbSelect(ref none, "127.0.0.1", gw.Port.ToString());
        Assert.False(none.Succed);

        // A row whose change time is in another form loads too, and the reload ends.
        GatewayDatabase.Exec("INSERT INTO UserListPassword (UserNumber, Password, LastChangeTime) VALUES ('1111', 'set by admin', '2026-01-01 00:00:00'), ('1112', 'no time', '')");
        using (var client = new GatewayClient(gw.Port, "1012"))
        {
            var update = new SqlDataBase.SelectStruct { SQLString = "Select Update All List" };
            // The remote call runs on a task so the 20 s Wait bounds it. The lambda captures the
            // local update, so its result is readable after the wait. The reload also sends
            // "ALL_CLIENT_REG" to the connected client.
            Assert.True(Task.Run(() => SqlDataBase.IP_DbSelect(ref update, "127.0.0.1", gw.Port.ToString())).Wait(20000));
            Assert.True(update.Succed);
            Assert.Equal("ALL_CLIENT_REG", client.Next(m => m.Item1 == "ALL_CLIENT_REG").Item2);
            Assert.Contains(Replication_DB.All_UserList.Cast<Replication_DB.UserList>(), u => u.DeviceID == "1111" && u.Password == "set by admin");
            Assert.Contains(Replication_DB.All_UserList.Cast<Replication_DB.UserList>(), u => u.DeviceID == "1112" && u.Password == "no time");
        }
    }

    [Fact]
    public void Replication_TakesPasswordsFromTheBackupGateway()
    {
        // The geo-redundancy row is read into the backup lists, which are cleared first. It is
        // deleted right after so later tests never see it.
        GatewayDatabase.Exec("INSERT INTO ClientIPPolicy (CmgateIp, BackupIP, BackupPort, RedundancyDEV, RelayIP, RelayPort) VALUES ('127.0.0.1', '127.0.0.2', '9002', 'Geo Redundancy', '', '')");
        Replication_DB.BackupGatewayIP.Clear();
        Replication_DB.BackupGatewayPort.Clear();
        Replication_DB.GetBackupGatewayInfo();
        GatewayDatabase.Exec("DELETE FROM ClientIPPolicy");
        Assert.Equal(new object[] { "127.0.0.2" }, Replication_DB.BackupGatewayIP.ToArray());

        // This gateway stands as its own backup: rows it has that its user list lacks come back
        // through the hub, encrypted and decrypted again as a client's would be.
        GatewayDatabase.Exec("INSERT INTO UserListPassword (UserNumber, Password, LastChangeTime) VALUES ('1121', 'replicated', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");
        // The backup entry is pointed at this gateway's own address and port, so
        // CheckBackupGateway fetches from itself. The lists are cleared again afterwards.
        Replication_DB.BackupGatewayIP[0] = "127.0.0.1";
        Replication_DB.BackupGatewayPort[0] = gw.Port.ToString();
        Replication_DB.CheckBackupGateway();
        Replication_DB.BackupGatewayIP.Clear();
        Replication_DB.BackupGatewayPort.Clear();
        Assert.Contains(Replication_DB.All_UserList.Cast<Replication_DB.UserList>(), u => u.DeviceID == "1121" && u.Password == "replicated");
    }

    [Fact]
    public void LogFiles_RollOverBySize_AndOldDaysAreDeleted()
    {
        var info = SignalAndLog.LOG.m_Log_Lib_Info;
        // One file is dated 40 days back and one 2 days back. After the writes, the older is
        // deleted and the newer kept.
        string old = Path.Combine(GatewayDatabase.LogDir, info.LogFileName + "_" + DateTime.Now.AddDays(-40).ToString("yyyy_MM_dd") + "_0000.LOG");
        string recent = Path.Combine(GatewayDatabase.LogDir, info.LogFileName + "_" + DateTime.Now.AddDays(-2).ToString("yyyy_MM_dd") + "_0000.LOG");
        File.WriteAllText(old, "old");
        File.WriteAllText(recent, "recent");
        long maxFileSize = info.MaxFileSize;
        // BackLogDate and MaxFileSize change under the log's own lock. With a 2000-byte limit, 40
        // writes of over 100 characters each must spill into file _0001.
        lock (SignalAndLog.LOG.LogFileLock)
        {
            info.BackLogDate = "";
            info.MaxFileSize = 2000;
        }
        try
        {
            for (int i = 0; i < 40; i++)
                SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Event, "roll-over", new string('x', 100), "");
        }
        finally
        {
            // Only MaxFileSize is restored; BackLogDate is not.
            info.MaxFileSize = maxFileSize;
        }
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(recent));
        string today = info.LogFileName + "_" + DateTime.Now.ToString("yyyy_MM_dd") + "_";
        Assert.True(File.Exists(Path.Combine(GatewayDatabase.LogDir, today + "0001.LOG")));
        // Today's _0001 file must exist and stay under 2500 bytes.
        Assert.True(new FileInfo(Path.Combine(GatewayDatabase.LogDir, today + "0001.LOG")).Length < 2500);
    }

    [Fact]
    public void SelectSucceedsOnlyWithRows()
    {
        Assert.False(Select("Select CmIp from Cminfo where CmIp = 'none'").Succed);
        Assert.False(Select("Select nothing from nowhere").Succed);
        Assert.True(Select("Select CmIp from Cminfo").Succed);
        Assert.True(Select("pragma table_info(UserListPassword)").Succed);
        Assert.False(Select("pragma table_info(NoSuchTable)").Succed);
    }

    [Fact]
    public void AuthInfoParsing()
    {
        // The encrypted AUTH password "a,b" holds a comma, yet every field parses.
        // CurrAuthPassword and NewAuthPassword come back decrypted from NEWPASS as "cur" and
        // "new".
        string message = "DEVICEID:1001,RCCVVERSION:R1.0.21,AUTH:1001|" + GatewayClient.Encrypt("a,b") + ",NEWPASS:" + GatewayClient.Encrypt("cur") + "|" + GatewayClient.Encrypt("new");
        var auth = new SignalAndLog.AuthInfo(ref message);
        Assert.Equal(new[] { "1001", "R1.0.21", "1001", "cur", "new" }, new[] { auth.DeviceId, auth.RccvVersion, auth.AuthId, auth.CurrAuthPassword, auth.NewAuthPassword });
        Assert.True(auth.UseAuth && auth.UseNewAuthPassword);

        message = "DEVICEID:1001,RCCVVERSION:R1.0.21";
        auth = new SignalAndLog.AuthInfo(ref message);
        // Without AUTH or NEWPASS both flags are false, while DeviceId is still read.
        Assert.False(auth.UseAuth || auth.UseNewAuthPassword);
        Assert.Equal("1001", auth.DeviceId);
    }

    [Fact]
    public void TenantPrefixMatching()
    {
        ArrayList saved = SignalAndLog.TenantPrefixList;
        try
        {
            // With prefixes "10" and "2", user 2010 matches "2", not "10", which sits only inside
            // it. The match fills the prefix, CM IP and port; 3010 matches neither prefix.
            SignalAndLog.TenantPrefixList = new ArrayList { new SignalAndLog.TenantPrefix { TenantPrefixNumber = "10", CMIP = "127.0.0.1", CMPort = "1" }, new SignalAndLog.TenantPrefix { TenantPrefixNumber = "2", CMIP = "127.0.0.2", CMPort = "2" } };
            var user = new Connect_User_State { UserID = "2010" };
            Assert.True(SignalAndLog.SearchCM(ref user));
            Assert.Equal("2|127.0.0.2|2", user.TenantPrefixNumber + "|" + user.CmIP + "|" + user.CmPort);
            user = new Connect_User_State { UserID = "3010" };
            Assert.False(SignalAndLog.SearchCM(ref user));

            // One tenant "000000" takes every user, with an empty prefix.
            SignalAndLog.TenantPrefixList = new ArrayList { new SignalAndLog.TenantPrefix { TenantPrefixNumber = "000000", CMIP = "127.0.0.1", CMPort = "1" } };
            // With only tenant "000000", user 3010 is accepted and its prefix is set to "".
            user = new Connect_User_State { UserID = "3010" };
            Assert.True(SignalAndLog.SearchCM(ref user));
            Assert.Equal("", user.TenantPrefixNumber);
        }
        finally
        {
            // Restored in finally because the fixture's gateway uses this static list for every
            // test.
            SignalAndLog.TenantPrefixList = saved;
        }
    }
}
