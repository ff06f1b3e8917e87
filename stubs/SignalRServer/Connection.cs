// Stand-in for the connection tracking of the SignalR 2 server (its message bus, transport
// heartbeat and disconnect timeout): each connection keeps a numbered buffer of the messages
// for its client; a transport sends what lies after the client's cursor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.AspNet.SignalR
{
    internal sealed class Connection
    {
        private const int BufferSize = 1000;

        private readonly object sync = new object();
        private readonly List<KeyValuePair<long, string>> buffer = new List<KeyValuePair<long, string>>();
        private long lastId;
        private int transportVersion;
        private int activeTransports;
        private DateTime lastSeen = DateTime.UtcNow;

        public Connection(string id, string[] hubs, IDictionary<string, object> environment)
        {
            Id = id;
            Hubs = hubs;
            Environment = environment;
        }

        public string Id { get; }

        public string[] Hubs { get; }

        // Environment of the request that last reached this connection.
        public IDictionary<string, object> Environment { get; set; }

        public bool Closed { get; private set; }

        public long Cursor
        {
            get { lock (sync) return lastId; }
        }

        public void Enqueue(string message)
        {
            lock (sync)
            {
                buffer.Add(new KeyValuePair<long, string>(++lastId, message));
                if (buffer.Count > BufferSize)
                    buffer.RemoveRange(0, buffer.Count - BufferSize);
                Monitor.PulseAll(sync);
            }
        }

        // A transport request begins: an older transport of this connection ends.
        public int BeginTransport()
        {
            lock (sync)
            {
                activeTransports++;
                lastSeen = DateTime.UtcNow;
                Monitor.PulseAll(sync);
                return ++transportVersion;
            }
        }

        public void EndTransport()
        {
            lock (sync)
            {
                activeTransports--;
                lastSeen = DateTime.UtcNow;
            }
        }

        // Waits until messages after the cursor exist (returned, with the new cursor), or the
        // timeout passes, the transport is replaced, the connection closes or the server stops.
        // Returns false when the transport must end.
        public bool Wait(int version, ref long cursor, int timeoutMs, Func<bool> stopping, out List<string> messages)
        {
            messages = new List<string>();
            lock (sync)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (true)
                {
                    if (Closed || version != transportVersion || stopping())
                        return false;
                    long after = cursor;
                    if (lastId > after)
                    {
                        messages.AddRange(buffer.Where(m => m.Key > after).Select(m => m.Value));
                        cursor = lastId;
                        return true;
                    }
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return true;
                    Monitor.Wait(sync, left);
                }
            }
        }

        public void Wake()
        {
            lock (sync)
                Monitor.PulseAll(sync);
        }

        public bool Close()
        {
            lock (sync)
            {
                if (Closed)
                    return false;
                Closed = true;
                Monitor.PulseAll(sync);
                return true;
            }
        }

        public bool IdleLongerThan(TimeSpan timeout)
        {
            lock (sync)
                return activeTransports == 0 && DateTime.UtcNow - lastSeen > timeout;
        }
    }

    // The connections of the process (shared by every server started, as GlobalHost is).
    internal static class ConnectionRegistry
    {
        public static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(30);

        private static readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
        private static readonly Timer sweeper = new Timer(_ => Sweep(), null, 5000, 5000);

        public static Connection Find(string id)
        {
            lock (connections)
            {
                Connection connection;
                return id != null && connections.TryGetValue(id, out connection) ? connection : null;
            }
        }

        // Returns the connection with that id, adding the given one when there is none.
        public static Connection GetOrAdd(Connection connection, out bool added)
        {
            lock (connections)
            {
                Connection existing;
                added = !connections.TryGetValue(connection.Id, out existing);
                if (!added)
                    return existing;
                connections[connection.Id] = connection;
                return connection;
            }
        }

        public static void Remove(Connection connection)
        {
            lock (connections)
            {
                Connection existing;
                if (connections.TryGetValue(connection.Id, out existing) && existing == connection)
                    connections.Remove(connection.Id);
            }
        }

        public static List<Connection> WithHub(string hubName)
        {
            lock (connections)
                return connections.Values.Where(c => c.Hubs.Contains(hubName, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        public static void WakeAll()
        {
            List<Connection> all;
            lock (connections)
                all = connections.Values.ToList();
            foreach (Connection connection in all)
                connection.Wake();
        }

        // Connections without a transport for the disconnect timeout are gone: OnDisconnected(false).
        private static void Sweep()
        {
            List<Connection> idle;
            lock (connections)
                idle = connections.Values.Where(c => c.IdleLongerThan(DisconnectTimeout)).ToList();
            foreach (Connection connection in idle)
                HubDispatcher.Disconnect(connection, false);
        }
    }
}
