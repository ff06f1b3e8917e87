using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using PBXBase;
using RCCEntity;

namespace ELVIZOData
{
    /// <summary>
    /// The CSTA link to one call manager: an application session over TCP, kept alive, through
    /// which the clients' requests go and the responses, faults and events come back. Every frame
    /// is a 4-byte header 00 00 LL LL (LL = length of header plus XML, big-endian) and the XML.
    /// </summary>
    public class ELVIZOManager : PBXManager
    {
        private readonly string cmIp;
        private readonly int cmPort;
        private readonly ELVIZOProecessResponse process = new ELVIZOProecessResponse();
        /// <summary>
        /// Which device sent the request still waiting under each invokeID.
        /// </summary>
        private readonly ResponseState pending = new ResponseState();
        private readonly ManualResetEvent sessionStarted = new ManualResetEvent(false);
        private readonly object sendLock = new object();
        private TcpClient client;
        private NetworkStream stream;
        private Timer sessionTimer;
        private string sessionId;
        private int invokeId;

        public ELVIZOManager(string cmIp, int cmPort)
        {
            this.cmIp = cmIp;
            this.cmPort = cmPort;
            // The state must be the name of a SignalAndLog.LogType member, or Enum.Parse throws.
            // Every line is tagged with this CM's IP.
            LoggerMethod = (state, name, content) =>
                SignalAndLog.LOG.LogWrite((SignalAndLog.LogType)Enum.Parse(typeof(SignalAndLog.LogType), state), name, content, cmIp);
        }

        public override int GetUserCount()
        {
            return process.Devices.Items.Count;
        }

        /// <summary>
        /// Returns at once while a client exists. Reset comes before the start request, so an
        /// earlier Set cannot satisfy the 10-second wait. If no session ID arrives, the link is
        /// closed and the caller gets an exception.
        /// </summary>
        public override void StartManager()
        {
            if (client != null)
                return;
            TcpClient connection = new TcpClient();
            connection.Connect(cmIp, cmPort);
            client = connection;
            // Keep-alive probes start after 30000 ms idle and repeat every 5000 ms.
            TcpKeepAliveHelper.SetKeepAliveValuesManaged(client.Client, true, 30000, 5000);
            stream = client.GetStream();
            Thread receive = new Thread(ReceiveLoop);
            receive.IsBackground = true;
            receive.Start(stream);

            sessionStarted.Reset();
            Send(ELVIZORequestMessage.GetStartApplicationSession());
            if (!sessionStarted.WaitOne(10000) || sessionId == null)
            {
                StopManager();
                throw new InvalidOperationException("No application session from CM " + cmIp + ":" + cmPort);
            }
        }

        /// <summary>
        /// The timer goes first so no reset request follows the stop request. The 200 ms sleep
        /// gives the stop request time to leave before the socket closes.
        /// </summary>
        public override void StopManager()
        {
            if (client == null)
                return;
            if (sessionTimer != null)
                sessionTimer.Dispose();
            sessionTimer = null;
            try
            {
                if (sessionId != null)
                    Send(ELVIZORequestMessage.GetStopApplicationSession(sessionId));
                Thread.Sleep(200);
            }
            catch (Exception ex)
            {
                WriteError("StopApplicationSession", ex.Message);
            }
            sessionId = null;
            client.Close();
            client = null;
        }

        /// <summary>
        /// ID is "UserID\x03ConnectionId"; the UserID is the device and the key of Devices.
        /// </summary>
        public void Get_ClientMessage(string ID, string Message)
        {
            // "DEVICEID:" is 9 characters long. With the suffix "Check" (5 characters), a device
            // that already has a RefID is left alone. Without it, a MonitorStart is sent every
            // time.
            string userId = ID.Split('\x03')[0];
            try
            {
                if (Message.StartsWith("DEVICEID:"))
                {
                    string device = Message.Substring(9).Split(',')[0];
                    bool check = device.EndsWith("Check");
                    if (check)
                        device = device.Substring(0, device.Length - 5);
                    ResponseInfo info = process.Devices.Search(device);
                    if (check && info != null && info.RefID != null)
                        return;
                    if (info == null)
                        process.Devices.Add(device, new ResponseInfo { DeviceID = device });
                    Send(ELVIZORequestMessage.MonitorStart(sessionId, NextInvokeId(device), device, "device"));
                }
                else if (Message.IndexOf("MonitorStop") != -1)
                {
                    ResponseInfo info = process.Devices.Search(userId);
                    if (info == null)
                        return;
                    Send(ELVIZORequestMessage.MonitorStop(sessionId, NextInvokeId(userId), info.RefID));
                    process.RemoveDevice(userId, cmIp);
                }
                else
                {
                    JObject json = JObject.Parse(Message);
                    Type type = typeof(RequestBase).Assembly.GetType((string)json["Name"]);
                    var build = type == null || !type.IsSubclassOf(typeof(RequestBase)) ? null : typeof(ELVIZORequestMessage).GetMethod(type.Name, new[] { type });
                    if (build == null)
                    {
                        WriteLog(LogType.NotImplemented, "Get_ClientMessage", Message);
                        return;
                    }
                    RequestBase request = (RequestBase)json.ToObject(type);
                    request.SessionID = sessionId;
                    request.InvokeID = NextInvokeId(userId);
                    Send((string)build.Invoke(null, new object[] { request }));
                }
            }
            catch (Exception ex)
            {
                WriteError("Get_ClientMessage", userId + " " + Message + " " + ex.Message);
            }
        }

        /// <summary>
        /// Interlocked gives concurrent client messages distinct IDs, starting at 1. The entry
        /// stays pending until a response with that invokeID arrives.
        /// </summary>
        private string NextInvokeId(string device)
        {
            string id = Interlocked.Increment(ref invokeId).ToString();
            pending.Add(id, new ResponseInfo { DeviceID = device });
            return id;
        }

        /// <summary>
        /// The length counts the 4 header bytes. For example, 300 bytes of XML gives a frame of 304
        /// = 0x0130, so the header is 00 00 01 30. Only two length bytes are written, so a frame
        /// must stay below 65536 bytes. The lock keeps timer and client frames from interleaving.
        /// </summary>
        private void Send(string xml)
        {
            byte[] data = Encoding.UTF8.GetBytes(xml);
            byte[] frame = new byte[data.Length + 4];
            frame[2] = (byte)(frame.Length >> 8);
            frame[3] = (byte)frame.Length;
            Array.Copy(data, 0, frame, 4, data.Length);
            lock (sendLock)
                stream.Write(frame, 0, frame.Length);
            WriteLog(LogType.Request, "Send", xml);
        }

        /// <summary>
        /// Header bytes 0 and 1 are ignored. The loop ends when the stream closes, even partway
        /// through a frame.
        /// </summary>
        private void ReceiveLoop(object state)
        {
            NetworkStream input = (NetworkStream)state;
            byte[] header = new byte[4];
            try
            {
                while (ReadFull(input, header))
                {
                    byte[] body = new byte[((header[2] << 8) | header[3]) - 4];
                    if (!ReadFull(input, body))
                        break;
                    Handle(Encoding.UTF8.GetString(body));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only while a client is set.
                if (client != null)
                    WriteError("Receive", ex.Message);
            }
            WriteLog(LogType.Event, "Receive", "CM connection closed");
        }

        /// <summary>
        /// Read can return fewer bytes than asked for, so it loops until the buffer is full. It
        /// returns false when the remote side closes.
        /// </summary>
        private static bool ReadFull(NetworkStream input, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = input.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        private void Handle(string message)
        {
            XElement root = XDocument.Parse(process.ExtendedTrim(message)).Root;
            if (root.Name.LocalName == "StartApplicationSessionPosResponse")
            {
                string duration;
                process.StartApplicationSessionPosResponse(message, out sessionId, out duration);
                WriteLog(LogType.Response, root.Name.LocalName, message);
                // A missing, non-numeric or too-small duration becomes 2 seconds, giving a 1000 ms
                // period. A duration of 180 gives 90000 ms.
                int seconds;
                if (!int.TryParse(duration, out seconds) || seconds < 2)
                    seconds = 2;
                // The session is reset at half its duration, well before it runs out.
                sessionTimer = new Timer(ResetSessionTimer, null, seconds * 500, seconds * 500);
                // sessionId is assigned before Set, so StartManager sees it once the wait ends.
                sessionStarted.Set();
                return;
            }
            XElement element = process.GetFirstElement(message);
            if (element == null)
            {
                WriteLog(LogType.Response, root.Name.LocalName, message);
                return;
            }
            // Events carry no invokeID and never touch the pending table. A response's entry is
            // removed once it is found. An unknown invokeID leaves the device null.
            string id = element.Name.LocalName.EndsWith("Event") ? null : process.GetInvokeID(message);
            ResponseInfo info = id == null ? null : pending.Search(id);
            if (info != null)
                pending.Remove(id, info);
            string device = info == null ? null : info.DeviceID;
            try
            {
                bool sent = Dispatch(element, device);
                WriteCompleteLog(element.Name.LocalName == "Fault" ? LogType.Fault : element.Name.LocalName.EndsWith("Event") ? LogType.Event : LogType.Response, sent + " " + message, element);
            }
            catch (Exception ex)
            {
                WriteError(element.Name.LocalName, ex.Message + " " + message);
            }
        }

        /// <summary>
        /// Returns whether anything was passed on. Element names not listed here return false.
        /// </summary>
        private bool Dispatch(XElement element, string device)
        {
            switch (element.Name.LocalName)
            {
                case "Fault": return process.FaultResponse(element, device);
                case "MonitorStartResponse": process.MonitorStartResponse(element, device); return true;
                case "MonitorStopResponse": return process.MonitorStopResponse(element);
                case "MakeCallResponse": return process.MakeCallResponse(element);
                case "ConsultationCallResponse": return process.ConsultationCallResponse(element);
                case "AnswerCallResponse": return process.AnswerCallResponse(element);
                case "HoldCallResponse": return process.HoldCallResponse(element);
                case "RetrieveCallResponse": return process.RetrievedCallResponse(element);
                case "ClearConnectionResponse": return process.ClearConnectionResponse(element);
                case "ReconnectCallResponse": return process.ReconnectResponse(element);
                case "DeflectCallResponse": return process.DeflectCallResponse(element);
                case "SetDoNotDisturbResponse": return process.SetDoNotDisturbResponse(element);
                case "SetForwardingResponse": return process.SetForwardingResponse(element);
                case "GetDoNotDisturbResponse": return process.GetDoNotDisturbResponse(element, device);
                case "GetForwardingResponse": return process.GetForwardingResponse(element, device);
                case "TransferCallResponse": return process.TransferCallResponseEvent(element, device);
                case "OriginatedEvent": return process.OriginatedEvent(element);
                case "ServiceInitiatedEvent": return process.ServiceInitiatedEvent(element);
                case "DeliveredEvent": return process.DeliveredEvent(element);
                case "EstablishedEvent": return process.EstablishedEvent(element);
                case "FailedEvent": return process.FailedEvent(element);
                case "ConnectionClearedEvent": return process.ConnectionClearedEvent(element);
                case "HeldEvent": return process.HeldEvent(element);
                case "RetrievedEvent": return process.RetrievedEvent(element);
                case "TransferedEvent": return process.TransferedEvent(element);
                case "ConferencedEvent": return process.ConferencedEvent(element);
                case "DivertedEvent": return process.DivertedEvent(element);
                case "DoNotDisturbEvent": return process.DoNotDisturbEvent(element);
                case "ForwardingEvent": return process.ForwardingEvent(element);
                case "OutOfServiceEvent": return process.OutOfServiceEvent(element);
                case "BackInServiceEvent": return process.BackInServiceEvent(element);
                default: return false;
            }
        }

        private void ResetSessionTimer(object state)
        {
            try
            {
                if (sessionId != null)
                    Send(ELVIZORequestMessage.GetResetApplicationSessionTimer(sessionId));
            }
            catch (Exception ex)
            {
                WriteError("ResetApplicationSessionTimer", ex.Message);
            }
        }
    }
}
