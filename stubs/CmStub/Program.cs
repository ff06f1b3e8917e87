// Stand-in for the call manager (CSTA server) that the gateway connects to. It is NOT the real
// switch: a small console program that plays a CSTA XML call manager over TCP for tests and
// manual runs.
//
//   mono bin/CmStub.exe <port> [sessionDurationSeconds]
//
// Listens on 127.0.0.1:<port>. Every frame received and sent is printed. A line on standard
// input pushes one event to a monitored device ("help" lists them).

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CmStub
{
    static class Program
    {
        static Timer expiryTimer;

        static int Main(string[] args)
        {
            int duration = 60;
            if (args.Length < 1 || !int.TryParse(args[0], out int port) || port < 1 || port > 65535
                || args.Length > 1 && (!int.TryParse(args[1], out duration) || duration < 1))
            {
                Console.Error.WriteLine("usage: CmStub.exe <port> [sessionDurationSeconds (default 60)]");
                return 2;
            }

            var sw = new Switch();
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("CmStub: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            Log.Line("CmStub (call manager stand-in, not the real switch) listening on 127.0.0.1:" + port
                + ", session duration " + duration + " s; type help for the events");

            new Thread(() => ReadConsole(sw)) { IsBackground = true }.Start();
            expiryTimer = new Timer(_ =>
            {
                lock (sw.Sync)
                {
                    sw.ExpireSessions();
                }
            }, null, 1000, 1000);

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var conn = new GatewayConnection(client, sw, duration);
                new Thread(conn.Run) { IsBackground = true }.Start();
            }
        }

        /// <summary>Runs the lines typed on standard input; when it closes the server goes on.</summary>
        static void ReadConsole(Switch sw)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string answer;
                lock (sw.Sync)
                {
                    answer = sw.Command(line);
                }
                if (answer != null)
                {
                    Log.Line(answer);
                }
            }
            Log.Line("standard input closed; still serving");
        }
    }

    static class Log
    {
        static readonly object sync = new object();

        public static void Line(string text)
        {
            lock (sync)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
                Console.Out.Flush();
            }
        }
    }
}
