// Stand-in for the call manager (CSTA server) that the gateway connects to. It is NOT the real
// switch: this file reads and writes the framed CSTA XML of one gateway connection and keeps its
// application session.

using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace CmStub
{
    /// <summary>
    /// One TCP connection from a gateway. Frames both ways: 00 00 LL LL (big-endian length of
    /// header plus XML), then the UTF-8 XML.
    /// </summary>
    class GatewayConnection
    {
        static int lastId;

        public readonly int Id = Interlocked.Increment(ref lastId);
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly Switch sw;
        readonly int duration;
        readonly object writeLock = new object();
        string sessionId;
        DateTime sessionEnds;
        string endedSession;
        string endedWhy;

        public GatewayConnection(TcpClient client, Switch sw, int duration)
        {
            this.client = client;
            this.sw = sw;
            this.duration = duration;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        public void Run()
        {
            Log.Line("[conn " + Id + "] connected from " + client.Client.RemoteEndPoint);
            lock (sw.Sync)
            {
                sw.Connections.Add(this);
            }
            try
            {
                string xml;
                while ((xml = ReadFrame()) != null)
                {
                    // Line breaks between tags are dropped so that each frame prints on one line.
                    Log.Line("[conn " + Id + "] <- " + Regex.Replace(xml, @">\s*[\r\n]\s*<", "><"));
                    Handle(xml);
                }
                Log.Line("[conn " + Id + "] closed by the gateway");
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidDataException)
            {
                Log.Line("[conn " + Id + "] closed: " + e.Message);
            }
            finally
            {
                lock (sw.Sync)
                {
                    sw.DropMonitors(this);
                    sw.Connections.Remove(this);
                }
                client.Close();
            }
        }

        /// <summary>Reads one frame; null when the peer closed between frames.</summary>
        string ReadFrame()
        {
            byte[] header = new byte[4];
            if (!ReadExactly(header, true))
            {
                return null;
            }
            int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            if (length < 4 || length > 16 * 1024 * 1024)
            {
                throw new InvalidDataException("bad frame header " + BitConverter.ToString(header));
            }
            byte[] body = new byte[length - 4];
            ReadExactly(body, false);
            return Encoding.UTF8.GetString(body).Trim('\uFEFF', '\0', ' ', '\r', '\n', '\t');
        }

        bool ReadExactly(byte[] buffer, bool eofAllowed)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n == 0)
                {
                    if (done == 0 && eofAllowed)
                    {
                        return false;
                    }
                    throw new IOException("connection closed inside a frame");
                }
                done += n;
            }
            return true;
        }

        /// <summary>Frames and sends one message; a dead connection is only logged (its reader cleans up).</summary>
        public void Send(XElement message)
        {
            string text = Csta.Text(message);
            byte[] xml = Encoding.UTF8.GetBytes(text);
            int length = xml.Length + 4;
            byte[] frame = new byte[length];
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            Buffer.BlockCopy(xml, 0, frame, 4, xml.Length);
            try
            {
                lock (writeLock)
                {
                    stream.Write(frame, 0, frame.Length);
                }
                Log.Line("[conn " + Id + "] -> " + text);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                Log.Line("[conn " + Id + "] send failed: " + e.Message);
            }
        }

        void Handle(string xml)
        {
            XElement root;
            try
            {
                root = XDocument.Parse(xml).Root;
            }
            catch (Exception e)
            {
                Log.Line("[conn " + Id + "] not XML, ignored: " + e.Message);
                return;
            }
            lock (sw.Sync)
            {
                CheckExpiry();
                if (root.Name == Csta.Soap + "Envelope")
                {
                    HandleSoap(root);
                }
                else if (root.Name.Namespace == Csta.Appl)
                {
                    HandleSession(root);
                }
                else
                {
                    Log.Line("[conn " + Id + "] unknown message " + root.Name + ", ignored");
                }
            }
        }

        void HandleSoap(XElement envelope)
        {
            XElement header = envelope.Element(Csta.Soap + "Header");
            string invokeId = header?.Element(Csta.InvokeNs + "invokeID")?.Value.Trim();
            string requestSession = header?.Element(Csta.SessionNs + "sessionID")?.Value.Trim();
            XElement request = envelope.Element(Csta.Soap + "Body")?.Elements().FirstOrDefault();
            if (request == null)
            {
                Send(Csta.Fault(invokeId, "no request element in the SOAP Body"));
            }
            else if (string.IsNullOrEmpty(requestSession))
            {
                Send(Csta.Fault(invokeId, "invalidSessionID: the request carries no sessionID"));
            }
            else if (requestSession != sessionId)
            {
                string why = requestSession == endedSession ? endedWhy : "is not an open session of this connection";
                Send(Csta.Fault(invokeId, "invalidSessionID: session " + requestSession + " " + why));
            }
            else
            {
                // The response is written before any event the request caused, because
                // Switch.Handle only queues events and FlushEvents sends them afterwards. In this
                // stub the gateway therefore always sees the response first.
                Send(sw.Handle(this, invokeId, request));
                sw.FlushEvents();
            }
        }

        void HandleSession(XElement request)
        {
            string name = request.Name.LocalName;
            string given = request.Element(Csta.Appl + "sessionID")?.Value.Trim();
            switch (name)
            {
                case "StartApplicationSession":
                    // A second StartApplicationSession on the same connection ends the first
                    // session and drops its monitors, so in this stub one connection never holds
                    // two sessions at once.
                    if (sessionId != null)
                    {
                        EndSession("replaced by a new StartApplicationSession");
                    }
                    sessionId = Guid.NewGuid().ToString("N");
                    // The duration the gateway asks for in StartApplicationSession is not read:
                    // every session gets the fixed duration from this stub's command line, reports
                    // it back as actualSessionDuration, and ends once no
                    // ResetApplicationSessionTimer arrives within that many seconds.
                    sessionEnds = DateTime.UtcNow.AddSeconds(duration);
                    Send(Csta.Session("StartApplicationSessionPosResponse",
                        Csta.Session("sessionID", sessionId),
                        Csta.Session("actualSessionDuration", duration)));
                    break;
                case "ResetApplicationSessionTimer":
                    if (given == null || given != sessionId)
                    {
                        Send(NegResponse(name));
                        break;
                    }
                    sessionEnds = DateTime.UtcNow.AddSeconds(duration);
                    Send(Csta.Session("ResetApplicationSessionTimerPosResponse",
                        Csta.Session("actualSessionDuration", duration)));
                    break;
                case "StopApplicationSession":
                    if (given == null || given != sessionId)
                    {
                        Send(NegResponse(name));
                        break;
                    }
                    Send(Csta.Session("StopApplicationSessionPosResponse"));
                    EndSession("stopped by the gateway");
                    break;
                default:
                    Log.Line("[conn " + Id + "] unknown session request " + name + ", ignored");
                    break;
            }
        }

        static XElement NegResponse(string request)
        {
            return Csta.Session(request + "NegResponse",
                Csta.Session("errorCode", Csta.Session("definedError", "invalidSessionID")));
        }

        /// <summary>Ends the session when its timer ran out (called under Sync).</summary>
        public void CheckExpiry()
        {
            if (sessionId != null && DateTime.UtcNow > sessionEnds)
            {
                EndSession("expired: no ResetApplicationSessionTimer within " + duration + " s");
            }
        }

        void EndSession(string why)
        {
            Log.Line("[conn " + Id + "] session " + sessionId + " " + why + "; its monitors are dropped");
            endedSession = sessionId;
            endedWhy = why;
            sessionId = null;
            sw.DropMonitors(this);
        }

        public string Describe()
        {
            return "connection " + Id + " from " + client.Client.RemoteEndPoint + ": "
                + (sessionId == null ? "no session" : "session " + sessionId + ", ends in "
                    + Math.Max(0, (int)(sessionEnds - DateTime.UtcNow).TotalSeconds) + " s");
        }
    }
}
