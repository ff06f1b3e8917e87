// Stand-in for RcclogDbInsert, the companion log-to-database program the gateway starts by name
// (SignalAndLog's constructor) and kills on stop; its real code is outside this product.
// Every few seconds, for each gateway row of CmGatewayInfo in CM_Gateway_DB.db beside this program:
//  - GateState(GateWayIP, LOGTime): one row per gateway IP, LOGTime = now ('yyyy-MM-dd HH:mm:ss');
//  - ClientState(GatewayIP, CMIP, ClientCode, ClientIP, logTime): one row per client, from the new
//    lines of the gateway's log files <LogFilePath>\<LogFileName>_yyyy_MM_dd_NNNN.LOG that
//    Add_ConnectList writes ("Client New Register" / "Client Timer Check" /
//    "Client ConnectKey Change" / "Client DeviceRegister"); logTime is the line's time.
// It also ends when the process that started it (the gateway) is gone: under Mono the gateway's
// Process.GetProcessesByName("RcclogDbInsert") does not find it (Mono names it after the runtime),
// so the gateway's kill on stop cannot reach it.
// Argument "--once": run one pass and exit (for tests).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace RcclogDbInsert
{
    internal static class Program
    {
        private const int IntervalMs = 5000;
        private const string ContentPrefix = "Send Message Client ,";
        private const string CmIpMark = " , CM_IP = ";
        private static readonly string[] ClientCategories =
            { "Client New Register", "Client Timer Check", "Client ConnectKey Change", "Client DeviceRegister" };

        // "<gateway IP>|<log file>" -> bytes of that file already read.
        private static readonly Dictionary<string, long> Offsets = new Dictionary<string, long>();

        private class ClientRow { public string CmIp, ClientIp, Time; }

        private static void Main(string[] args)
        {
            string dbFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CM_Gateway_DB.db");
            bool once = Array.IndexOf(args, "--once") >= 0;
            int parent = ParentPid();
            while (true)
            {
                try { Pass(dbFile); }
                catch (Exception e) { Console.Error.WriteLine("RcclogDbInsert: " + e.Message); }
                if (once) return;
                for (int waited = 0; waited < IntervalMs; waited += 1000)
                {
                    Thread.Sleep(1000);
                    if (parent > 1 && ParentPid() != parent) return;
                }
            }
        }

        // The parent's process id from /proc (Linux); 0 where there is none.
        private static int ParentPid()
        {
            try
            {
                string stat = File.ReadAllText("/proc/self/stat"); // "pid (name) state ppid ..."
                return int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
            }
            catch { return 0; }
        }

        private static void Pass(string dbFile)
        {
            // The gateway creates the database; an empty file made here would hide its absence.
            if (!File.Exists(dbFile)) return;
            using (var cn = new SQLiteConnection("Data Source=" + dbFile))
            {
                cn.Open();
                Exec(cn, "CREATE TABLE IF NOT EXISTS GateState (GateWayIP TEXT, LOGTime TEXT)");
                Exec(cn, "CREATE TABLE IF NOT EXISTS ClientState (GatewayIP TEXT, CMIP TEXT, ClientCode TEXT, ClientIP TEXT, logTime TEXT)");

                var gateways = new List<string[]>();
                using (var cmd = new SQLiteCommand("Select CmgateIp,LogFilePath,LogFileName from CmGatewayInfo", cn))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        gateways.Add(new[] { Text(r, 0), Text(r, 1), Text(r, 2) });

                foreach (var gw in gateways)
                {
                    if (gw[0] == "") continue;
                    var clients = ReadClients(gw[0], gw[1], gw[2]);
                    using (var tr = cn.BeginTransaction())
                    {
                        Upsert(cn, "UPDATE GateState SET LOGTime=@t WHERE GateWayIP=@gw",
                            "INSERT INTO GateState (GateWayIP,LOGTime) VALUES (@gw,@t)",
                            "@gw", gw[0], "@t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        foreach (var c in clients)
                            Upsert(cn, "UPDATE ClientState SET CMIP=@cm,ClientIP=@ip,logTime=@t WHERE GatewayIP=@gw AND ClientCode=@code",
                                "INSERT INTO ClientState (GatewayIP,CMIP,ClientCode,ClientIP,logTime) VALUES (@gw,@cm,@code,@ip,@t)",
                                "@gw", gw[0], "@code", c.Key, "@cm", c.Value.CmIp, "@ip", c.Value.ClientIp, "@t", c.Value.Time);
                        tr.Commit();
                    }
                }
            }
        }

        // The client lines written since the last pass, latest per client code.
        private static Dictionary<string, ClientRow> ReadClients(string gatewayIp, string logPath, string logName)
        {
            // The gateway's own defaults (SignalAndLog.LOG.LogInitialize) when the row has none.
            if (logPath == "") logPath = "C:\\temp\\SellaZaLog";
            if (logName == "") logName = "Garsatia_log";
            var clients = new Dictionary<string, ClientRow>();
            string dir = LocalPath(logPath);
            if (!Directory.Exists(dir)) return clients;

            string[] files = Directory.GetFiles(dir, logName + "_*.LOG");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string key = gatewayIp + "|" + file;
                long length = new FileInfo(file).Length;
                long offset;
                if (!Offsets.TryGetValue(key, out offset))
                    // Files last written long ago hold no client still connected: skip their contents.
                    offset = File.GetLastWriteTime(file) < DateTime.Now.AddMinutes(-10) ? length : 0;
                if (offset > length) offset = 0; // the file was made anew
                if (offset < length)
                {
                    byte[] buf;
                    using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        fs.Seek(offset, SeekOrigin.Begin);
                        buf = new byte[length - offset];
                        int got = 0, n;
                        while (got < buf.Length && (n = fs.Read(buf, got, buf.Length - got)) > 0) got += n;
                        if (got < buf.Length) Array.Resize(ref buf, got);
                    }
                    // Only whole lines; a line still being written is read on the next pass.
                    int end = Array.LastIndexOf(buf, (byte)'\n') + 1;
                    foreach (string line in Encoding.UTF8.GetString(buf, 0, end).Split('\n'))
                        ParseLine(line.TrimEnd('\r'), clients);
                    offset += end;
                }
                Offsets[key] = offset;
            }
            return clients;
        }

        // "yyyy-MM-dd HH:mm:ss ffff : <LogType>\t<Category>[ , CM_IP = <cmip>]\t<Content>"
        private static void ParseLine(string line, Dictionary<string, ClientRow> clients)
        {
            string[] f = line.Split(new[] { '\t' }, 3);
            if (f.Length < 3 || f[0].Length < 19) return;
            DateTime time;
            if (!DateTime.TryParseExact(f[0].Substring(0, 19), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)) return;

            string category = f[1], cmIp = "";
            int mark = category.IndexOf(CmIpMark, StringComparison.Ordinal);
            if (mark >= 0)
            {
                cmIp = category.Substring(mark + CmIpMark.Length).Trim();
                category = category.Substring(0, mark);
            }
            if (Array.IndexOf(ClientCategories, category.Trim()) < 0) return;
            if (!f[2].StartsWith(ContentPrefix, StringComparison.Ordinal)) return;

            // "<ID> , <UserID>,<ClientIP>" (new register) or "<ID>,<ClientIP>"
            string[] p = f[2].Substring(ContentPrefix.Length).Split(',');
            if (p.Length < 2) return;
            string code = p[p.Length - 2].Trim();
            if (code == "") return;
            clients[code] = new ClientRow { CmIp = cmIp, ClientIp = p[p.Length - 1].Trim(), Time = time.ToString("yyyy-MM-dd HH:mm:ss") };
        }

        // The DB holds Windows paths; on Linux use '/' and drop a drive letter.
        private static string LocalPath(string path)
        {
            if (Path.DirectorySeparatorChar == '\\') return path;
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0])) path = path.Substring(2);
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static string Text(SQLiteDataReader r, int i)
        {
            return r.IsDBNull(i) ? "" : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture).Trim();
        }

        private static void Exec(SQLiteConnection cn, string sql)
        {
            using (var cmd = new SQLiteCommand(sql, cn)) cmd.ExecuteNonQuery();
        }

        // Runs the update; inserts when it changed no row. nameValues: "@name", value, ...
        private static void Upsert(SQLiteConnection cn, string update, string insert, params string[] nameValues)
        {
            foreach (string sql in new[] { update, insert })
            {
                using (var cmd = new SQLiteCommand(sql, cn))
                {
                    for (int i = 0; i + 1 < nameValues.Length; i += 2)
                        if (sql.Contains(nameValues[i])) cmd.Parameters.AddWithValue(nameValues[i], nameValues[i + 1]);
                    if (cmd.ExecuteNonQuery() > 0) return;
                }
            }
        }
    }
}
