/*
 * Shared test helpers: a hub client that connects to a gateway on a loopback port and queues every
 * addMessage pair it receives, and a static class that builds the gateway's database file from the
 * example SQL, reads its log files and starts the CM stub process. A test picks ports with
 * FreePort, starts the stub, creates the database and then opens clients. Each client's
 * constructor waits for the OnConnected message to learn its connection id. Later calls to Next
 * consume queued messages in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ELVIZOData;
using Microsoft.AspNet.SignalR.Client;
using Xunit;

// A client of the gateway as the real ones are: the SignalR 2 client on MyHub, sending
// "UserID\x03ConnectionId" and the message, and receiving addMessage(a, b).
public class GatewayClient : IDisposable
{
    readonly HubConnection connection;
    readonly IHubProxy hub;
    /// <summary>
    /// The SignalR callback thread adds to this queue and Next takes from it on the test thread.
    /// The blocking collection lets Next wait with a timeout.
    /// </summary>
    readonly BlockingCollection<Tuple<string, string>> received = new BlockingCollection<Tuple<string, string>>();
    public readonly string UserId;
    public readonly string ConnectionId;

    public GatewayClient(int port, string userId)
    {
        UserId = userId;
        connection = new HubConnection("http://127.0.0.1:" + port + "/");
        hub = connection.CreateHubProxy("MyHub");
        hub.On<string, string>("addMessage", (a, b) => received.Add(Tuple.Create(a, b)));
        connection.Start().Wait();
        // The gateway's ("OnConnected", id) message gives the connection id that Send puts after
        // the user id.
        ConnectionId = Next(m => m.Item1 == "OnConnected").Item2;
    }

    public void Send(string message)
    {
        // For example, user "1001" with connection id "abc" sends "1001\x03abc" as the first
        // argument.
        hub.Invoke("Send", UserId + "\x03" + ConnectionId, message).Wait();
    }

    /// <summary>
    /// Every message taken that does not match is dropped, so a later Next never sees it. The
    /// deadline covers all takes together, and the remaining time is clamped at zero so TryTake
    /// never gets a negative span.
    /// </summary>
    public Tuple<string, string> Next(Func<Tuple<string, string>, bool> match, int seconds = 10)
    {
        Tuple<string, string> message;
        var until = DateTime.Now.AddSeconds(seconds);
        while (received.TryTake(out message, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero))
            if (match(message))
                return message;
        throw new TimeoutException("no matching message for " + UserId);
    }

    public string NextEntity(string name)
    {
        // For example, name "MakeCallResponse" matches a JSON text holding
        // "Name":"RCCEntity.MakeCallResponse". The whole JSON text is returned.
        return Next(m => m.Item2.Contains("\"Name\":\"RCCEntity." + name + "\"")).Item2;
    }

    public void Dispose()
    {
        connection.Stop();
    }

    public static int FreePort()
    {
        // Binding port 0 lets the system choose an unused loopback port. It is read and then
        // released for the gateway or stub to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static string Encrypt(string password)
    {
        // Gives the encrypted text that the AUTH and NEWPASS fields carry, made by CryptManager
        // with the key literal passed here.
        return CryptManager.Instance.Encrypt(password, "YOUR_CRYPT_KEY");
    }
}

// The gateway's own database beside the program (here the tests' folder), laid out as the example
// configuration: gateway 127.0.0.1:port, one CM stand-in, tenant prefix 10.
public static class GatewayDatabase
{
    /// <summary>
    /// One temp folder for the whole test run. The gateway's log writes here and LogText reads it
    /// back.
    /// </summary>
    public static readonly string LogDir = TestPaths.NewTempDir("log");

    public static void Create(int gatewayPort, int cmPort)
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CM_Gateway_DB.db");
        // The file is deleted first, so each Create starts from an empty database and not from the
        // previous test's rows.
        File.Delete(file);
        // Setting this static points every later SqlDataBase call in the process, the gateway's
        // own included, at this file.
        SqlDataBase.DataBaseName = "Provider=SQLOLEDB;Data Source=" + file;
        // The quoted ports '8808' and '4721' and the log path are replaced. For example,
        // gatewayPort 50123 turns '8808' into '50123'.
        string config = File.ReadAllText(Path.Combine(TestPaths.Repo, "example", "gateway.sql"))
            .Replace("'8808'", "'" + gatewayPort + "'").Replace("'4721'", "'" + cmPort + "'").Replace("/tmp/gateway-log", LogDir);
        Exec(config);
    }

    public static void Exec(string sql)
    {
        var dml = new SqlDataBase.DMLStruct { SQLString = sql };
        SqlDataBase.ChoiceDbDML(ref dml, SqlDataBase.DataBaseName);
        // The SQL is the assert message, so a failing script is shown.
        Assert.True(dml.Succed, sql);
    }

    public static string LogText()
    {
        string text = "";
        // FileShare.ReadWrite lets files be read while the log still has them open. All files are
        // joined in the order GetFiles returns them.
        foreach (string file in Directory.GetFiles(LogDir))
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text += reader.ReadToEnd();
        return text;
    }

    // The CM stand-in; a line written to its standard input pushes an event.
    public static Process StartCm(int port)
    {
        var start = TestPaths.Mono(Path.Combine(TestPaths.Bin, "CmStub.exe"), TestPaths.Bin, port.ToString());
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        var cm = Process.Start(start);
        // Output is read and discarded so the stub never blocks on a full output pipe.
        cm.OutputDataReceived += (sender, line) => { };
        cm.BeginOutputReadLine();
        // Polls up to 100 times, 100 ms apart (about 10 s), until the stub accepts a TCP
        // connection. If it never does, the process is returned anyway.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Close();
                break;
            }
            catch (SocketException)
            {
                System.Threading.Thread.Sleep(100);
            }
        }
        return cm;
    }
}
