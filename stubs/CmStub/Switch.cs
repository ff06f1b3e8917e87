// Stand-in for the call manager (CSTA server) that the gateway connects to. It is NOT the real
// switch: it keeps a small model of calls, monitors and device settings, answers the gateway's
// requests from it and sends the events the requests imply to the monitored devices.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CmStub
{
    /// <summary>A request the stand-in cannot serve; the message becomes the fault detail.</summary>
    class CstaError : Exception
    {
        public CstaError(string message) : base(message) { }
    }

    /// <summary>One MonitorStart of one gateway session.</summary>
    class Monitor
    {
        public string RefId;
        public string Device;
        public GatewayConnection Conn;
    }

    /// <summary>A device in a call and the state of its connection (localConnectionInfo).</summary>
    class Party
    {
        public string Device;
        public string State;
    }

    class Call
    {
        public string Id;
        public string Calling;
        public string Called;
        public readonly List<Party> Parties = new List<Party>();

        public Party Find(string device)
        {
            return Parties.FirstOrDefault(p => p.Device == device);
        }

        public Party Add(string device, string state)
        {
            Party p = Find(device);
            if (p == null)
            {
                p = new Party { Device = device };
                Parties.Add(p);
            }
            p.State = state;
            return p;
        }

        public void Remove(string device)
        {
            Parties.RemoveAll(p => p.Device == device);
        }

        public List<string> Devices()
        {
            return Parties.Select(p => p.Device).ToList();
        }

        public override string ToString()
        {
            return "call " + Id + " (" + Calling + " -> " + Called + "): "
                + string.Join(", ", Parties.Select(p => p.Device + " " + p.State));
        }
    }

    class ForwardItem
    {
        public string Type;
        public bool On;
        public string Dn;
    }

    /// <summary>
    /// The switch model. Every member runs under Sync. Events are queued while a request or a
    /// console line is handled and sent by FlushEvents after the response.
    /// </summary>
    class Switch
    {
        public readonly object Sync = new object();
        public readonly List<GatewayConnection> Connections = new List<GatewayConnection>();

        readonly List<Monitor> monitors = new List<Monitor>();
        readonly List<Call> calls = new List<Call>();
        readonly Dictionary<string, bool> doNotDisturb = new Dictionary<string, bool>();
        readonly Dictionary<string, List<ForwardItem>> forwarding = new Dictionary<string, List<ForwardItem>>();
        readonly List<(GatewayConnection Conn, XElement Message)> pending = new List<(GatewayConnection, XElement)>();
        readonly Dictionary<string, Func<GatewayConnection, XElement, XElement>> requests;
        readonly Dictionary<string, (string Usage, Action<string, string[]> Push)> pushers;
        int lastCallId;
        int lastRefId;

        public Switch()
        {
            requests = new Dictionary<string, Func<GatewayConnection, XElement, XElement>>
            {
                ["MonitorStart"] = MonitorStart,
                ["MonitorStop"] = MonitorStop,
                ["MakeCall"] = MakeCall,
                ["AnswerCall"] = AnswerCall,
                ["ClearConnection"] = ClearConnection,
                ["HoldCall"] = HoldCall,
                ["RetrieveCall"] = RetrieveCall,
                ["DeflectCall"] = DeflectCall,
                ["GetDoNotDisturb"] = GetDoNotDisturb,
                ["SetDoNotDisturb"] = SetDoNotDisturb,
                ["GetForwarding"] = GetForwarding,
                ["SetForwarding"] = SetForwarding,
                ["DirectedPickupCall"] = DirectedPickupCall,
                ["TransferCall"] = TransferCall,
                ["ConsultationCall"] = ConsultationCall,
                ["ReconnectCall"] = ReconnectCall,
                ["SingleStepTransferCall"] = SingleStepTransferCall,
            };
            pushers = new Dictionary<string, (string, Action<string, string[]>)>(StringComparer.OrdinalIgnoreCase)
            {
                ["ServiceInitiatedEvent"] = ("<device> [calledDevice] [callID]", PushServiceInitiated),
                ["OriginatedEvent"] = ("<device> [calledDevice] [callID]", PushOriginated),
                ["DeliveredEvent"] = ("<device> [callingDevice] [callID]   (new incoming call unless callID)", PushDelivered),
                ["EstablishedEvent"] = ("<device> [otherDevice] [callID]", PushEstablished),
                ["FailedEvent"] = ("<device> [otherDevice] [callID] [cause]", PushFailed),
                ["ConnectionClearedEvent"] = ("<device> [otherDevice] [callID]", PushCleared),
                ["HeldEvent"] = ("<device> [otherDevice] [callID]", PushHeld),
                ["RetrievedEvent"] = ("<device> [otherDevice] [callID]", PushRetrieved),
                ["TransferedEvent"] = ("<device> [transferredTo] [callID]", PushTransfered),
                ["ConferencedEvent"] = ("<device> [addedDevice] [callID]", PushConferenced),
                ["DivertedEvent"] = ("<device> [newDestination] [callID]", PushDiverted),
                ["DoNotDisturbEvent"] = ("<device> [true|false]   (default: toggles)", PushDoNotDisturb),
                ["ForwardingEvent"] = ("<device> [forwardingType] [true|false] [forwardTo]", PushForwarding),
                ["OutOfServiceEvent"] = ("<device> [cause]", PushOutOfService),
                ["BackInServiceEvent"] = ("<device> [cause]", PushBackInService),
            };
        }

        // ---- requests -------------------------------------------------------------------------

        /// <summary>Answers one SOAP request body: the response envelope, or a fault. Events wait in pending.</summary>
        public XElement Handle(GatewayConnection conn, string invokeId, XElement request)
        {
            pending.Clear();
            try
            {
                // Only the names in the requests table are served. Any other request gets a SOAP
                // fault saying it is unknown, including a request to conference calls. Conferences
                // reach the gateway only as ConferencedEvent lines typed on the console.
                if (request.Name.Namespace != Csta.Ns || !requests.TryGetValue(request.Name.LocalName, out var handler))
                {
                    throw new CstaError("unknown request " + request.Name);
                }
                return Csta.Envelope(invokeId, handler(conn, request));
            }
            catch (CstaError e)
            {
                pending.Clear();
                // The fault detail is the plain text of the CstaError message, for example
                // "invalidCallID: no call 7", under faultcode SOAP-ENV:Client. No structured error
                // code is sent. Events queued before the error are dropped, so a faulted request
                // sends no events.
                return Csta.Fault(invokeId, e.Message);
            }
        }

        /// <summary>Sends the queued events, each to the connection of its monitor.</summary>
        public void FlushEvents()
        {
            var list = pending.ToList();
            pending.Clear();
            foreach (var item in list)
            {
                item.Conn.Send(item.Message);
            }
        }

        XElement MonitorStart(GatewayConnection conn, XElement req)
        {
            // Any device string is accepted, because this stub has no list of configured devices,
            // so MonitorStart never fails for an unknown number. A second MonitorStart for the
            // same device on the same connection returns the existing monitorCrossRefID and adds
            // no new monitor.
            string device = Need(req, "monitorObject", "deviceObject");
            Monitor m = monitors.FirstOrDefault(x => x.Conn == conn && x.Device == device);
            if (m == null)
            {
                m = new Monitor { RefId = (++lastRefId).ToString(), Device = device, Conn = conn };
                monitors.Add(m);
            }
            return Csta.E("MonitorStartResponse", Csta.E("monitorCrossRefID", m.RefId));
        }

        XElement MonitorStop(GatewayConnection conn, XElement req)
        {
            string refId = Need(req, "monitorCrossRefID");
            Monitor m = monitors.FirstOrDefault(x => x.Conn == conn && x.RefId == refId);
            if (m == null)
            {
                throw new CstaError("invalidMonitorCrossRefID: no monitor " + refId + " in this session");
            }
            monitors.Remove(m);
            return Csta.E("MonitorStopResponse");
        }

        XElement MakeCall(GatewayConnection conn, XElement req)
        {
            string calling = Need(req, "callingDevice");
            string called = Need(req, "calledDirectoryNumber");
            // The called device only alerts and nothing answers on its own. The call stays
            // alerting until an AnswerCall request, or an EstablishedEvent line typed on the
            // console, connects it.
            Call c = Originate(calling, called, "newCall");
            return Csta.E("MakeCallResponse", Csta.ConnectionId("callingDevice", c.Id, calling));
        }

        XElement AnswerCall(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "callToBeAnswered");
            c.Add(device, "connected");
            Established(c, device, "newCall", c.Devices());
            return Csta.E("AnswerCallResponse");
        }

        XElement ClearConnection(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "connectionToBeCleared");
            Clear(c, device, "normalClearing");
            return Csta.E("ClearConnectionResponse");
        }

        XElement HoldCall(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "callToBeHeld");
            c.Add(device, "hold");
            Held(c, device, "normal", c.Devices());
            return Csta.E("HoldCallResponse");
        }

        XElement RetrieveCall(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "callToBeRetrieved");
            c.Add(device, "connected");
            Retrieved(c, device, "normal", c.Devices());
            return Csta.E("RetrieveCallResponse");
        }

        XElement DeflectCall(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "callToBeDiverted");
            string destination = Need(req, "newDestination");
            var involved = c.Devices().Append(destination).ToList();
            c.Remove(device);
            c.Add(destination, "alerting");
            Diverted(c, device, destination, "redirected", involved);
            Delivered(c, destination, "redirected", c.Devices());
            return Csta.E("DeflectCallResponse");
        }

        XElement GetDoNotDisturb(GatewayConnection conn, XElement req)
        {
            string device = Need(req, "device");
            // doNotDisturbOn carries no namespace: the gateway looks it up without one.
            return Csta.E("GetDoNotDisturbResponse", new XElement("doNotDisturbOn", Bool(DoNotDisturbOn(device))));
        }

        XElement SetDoNotDisturb(GatewayConnection conn, XElement req)
        {
            string device = Need(req, "deviceID");
            bool on = ParseBool(Need(req, "doNotDisturbOn"), "doNotDisturbOn");
            doNotDisturb[device] = on;
            DoNotDisturb(device, on);
            return Csta.E("SetDoNotDisturbResponse");
        }

        XElement GetForwarding(GatewayConnection conn, XElement req)
        {
            string device = Need(req, "device");
            var items = ForwardItems(device).ToList();
            if (items.Count == 0)
            {
                // Nothing set yet: forwarding is off.
                items.Add(new ForwardItem { Type = "forwardImmediate", On = false, Dn = "" });
            }
            return Csta.E("GetForwardingResponse", Csta.E("forwardingList", items.Select(i =>
                Csta.E("forwardListItem",
                    Csta.E("forwardingType", i.Type),
                    Csta.E("forwardStatus", Bool(i.On)),
                    Csta.E("forwardDN", i.Dn)))));
        }

        XElement SetForwarding(GatewayConnection conn, XElement req)
        {
            string device = Need(req, "device");
            string type = Need(req, "forwardingType");
            bool on = ParseBool(Need(req, "activateForward"), "activateForward");
            string dn = Csta.Value(req, "forwardDN") ?? "";
            SetForward(device, type, on, dn);
            Forwarding(device, type, on, dn);
            return Csta.E("SetForwardingResponse");
        }

        XElement DirectedPickupCall(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "callToBePickedUp");
            string requesting = Need(req, "requestingDevice");
            var involved = c.Devices().Append(requesting).ToList();
            c.Remove(device);
            foreach (Party p in c.Parties)
            {
                p.State = "connected";
            }
            c.Add(requesting, "connected");
            Diverted(c, device, requesting, "callPickup", involved);
            Established(c, requesting, "callPickup", c.Devices());
            return Csta.E("DirectedPickupCallResponse", Csta.ConnectionId("pickedCall", c.Id, requesting));
        }

        XElement TransferCall(GatewayConnection conn, XElement req)
        {
            var (held, device) = FindConnection(req, "heldCall");
            var (active, activeDevice) = FindConnection(req, "activeCall");
            if (activeDevice != device)
            {
                throw new CstaError("invalidConnectionID: heldCall is at " + device + " but activeCall at " + activeDevice);
            }
            if (held == active)
            {
                throw new CstaError("invalidCallID: heldCall and activeCall are the same call " + held.Id);
            }
            string target = active.Parties.FirstOrDefault(p => p.Device != device)?.Device;
            if (target == null)
            {
                throw new CstaError("invalidCallID: activeCall " + active.Id + " has no other party to transfer to");
            }
            Call result = Transfer(held, active, device, target, "transfer", held.Devices().Concat(active.Devices()));
            return Csta.E("TransferCallResponse", Csta.ConnectionId("transferredCall", result.Id, target));
        }

        XElement ConsultationCall(GatewayConnection conn, XElement req)
        {
            var (existing, device) = FindConnection(req, "existingCall");
            string consulted = Need(req, "consultedDevice");
            existing.Add(device, "hold");
            Held(existing, device, "consultation", existing.Devices());
            Call c = Originate(device, consulted, "consultation");
            return Csta.E("ConsultationCallResponse", Csta.ConnectionId("initiatedCall", c.Id, device));
        }

        XElement ReconnectCall(GatewayConnection conn, XElement req)
        {
            var (active, device) = FindConnection(req, "activeCall");
            var (held, heldDevice) = FindConnection(req, "heldCall");
            if (heldDevice != device)
            {
                throw new CstaError("invalidConnectionID: activeCall is at " + device + " but heldCall at " + heldDevice);
            }
            if (held == active)
            {
                throw new CstaError("invalidCallID: activeCall and heldCall are the same call " + held.Id);
            }
            Clear(active, device, "normalClearing");
            held.Add(device, "connected");
            Retrieved(held, device, "normal", held.Devices());
            return Csta.E("ReconnectCallResponse");
        }

        XElement SingleStepTransferCall(GatewayConnection conn, XElement req)
        {
            var (c, device) = FindConnection(req, "activeCall");
            string target = Need(req, "transferredTo");
            Call result = Transfer(c, c, device, target, "singleStepTransfer", c.Devices().Append(target));
            Delivered(result, target, "singleStepTransfer", result.Devices());
            return Csta.E("SingleStepTransferCallResponse", Csta.ConnectionId("transferredCall", result.Id, target));
        }

        // ---- call model ---------------------------------------------------------------------------

        Call NewCall(string calling, string called)
        {
            var c = new Call { Id = (++lastCallId).ToString(), Calling = calling, Called = called };
            calls.Add(c);
            return c;
        }

        /// <summary>A new call from calling to called with its events: initiated, originated, then delivered or failed.</summary>
        Call Originate(string calling, string called, string cause)
        {
            Call c = NewCall(calling, called);
            c.Add(calling, "initiated");
            ServiceInitiated(c, calling, cause, new[] { calling });
            c.Add(calling, "connected");
            Originated(c, calling, cause, new[] { calling });
            // Do-not-disturb is the only setting that changes how a new call ends up, and with it
            // the called device fails with cause doNotDisturb. Forwarding stored by SetForwarding
            // is never applied to a call, so a device with forwardImmediate on still alerts
            // itself.
            if (DoNotDisturbOn(called))
            {
                c.Add(called, "fail");
                Failed(c, called, "doNotDisturb", c.Devices());
            }
            else
            {
                c.Add(called, "alerting");
                Delivered(c, called, cause, c.Devices());
            }
            return c;
        }

        /// <summary>Drops one connection; a call left with fewer than two parties ends.</summary>
        void Clear(Call c, string device, string cause)
        {
            var involved = c.Devices();
            c.Remove(device);
            ConnectionCleared(c, device, cause, involved);
            if (c.Parties.Count < 2)
            {
                foreach (Party p in c.Parties.ToList())
                {
                    c.Remove(p.Device);
                    ConnectionCleared(c, p.Device, cause, involved);
                }
                calls.Remove(c);
            }
        }

        /// <summary>
        /// The transferring device leaves both calls (one call for a single step transfer); the
        /// other parties and the target meet in a new call.
        /// </summary>
        Call Transfer(Call primary, Call secondary, string device, string target, string cause, IEnumerable<string> involved)
        {
            var others = primary.Parties.Concat(secondary.Parties).Where(p => p.Device != device).Distinct().ToList();
            Call result = NewCall(others.FirstOrDefault()?.Device ?? device, target);
            foreach (Party p in others)
            {
                result.Add(p.Device, p.State == "hold" ? "connected" : p.State);
            }
            if (result.Find(target) == null)
            {
                result.Add(target, "alerting");
            }
            calls.Remove(primary);
            calls.Remove(secondary);
            Transfered(primary, secondary, device, target, result, cause, involved);
            return result;
        }

        Call FindCall(string callId)
        {
            return calls.FirstOrDefault(c => c.Id == callId);
        }

        /// <summary>The call and device named by a ConnectionID child of the request; faults when there is none.</summary>
        (Call, string) FindConnection(XElement req, string name)
        {
            string callId = Need(req, name, "callID");
            string device = Need(req, name, "deviceID");
            Call c = FindCall(callId);
            if (c == null)
            {
                throw new CstaError("invalidCallID: no call " + callId);
            }
            if (c.Find(device) == null)
            {
                throw new CstaError("invalidConnectionID: device " + device + " is not in call " + callId);
            }
            return (c, device);
        }

        bool DoNotDisturbOn(string device)
        {
            return doNotDisturb.TryGetValue(device, out bool on) && on;
        }

        IEnumerable<ForwardItem> ForwardItems(string device)
        {
            return forwarding.TryGetValue(device, out var list) ? list : Enumerable.Empty<ForwardItem>();
        }

        /// <summary>Stores a forwarding setting; the last set type comes first in the list.</summary>
        void SetForward(string device, string type, bool on, string dn)
        {
            if (!forwarding.TryGetValue(device, out var list))
            {
                forwarding[device] = list = new List<ForwardItem>();
            }
            // One entry is kept per device and forwarding type. Type names are not checked, so any
            // text the gateway sends is stored as it is and returned by GetForwarding.
            list.RemoveAll(i => i.Type == type);
            list.Insert(0, new ForwardItem { Type = type, On = on, Dn = dn });
        }

        static string Need(XElement req, params string[] path)
        {
            string value = Csta.Value(req, path);
            if (string.IsNullOrEmpty(value))
            {
                throw new CstaError("missing " + string.Join("/", path) + " in " + req.Name.LocalName);
            }
            return value;
        }

        static bool ParseBool(string value, string name)
        {
            switch (value.ToLowerInvariant())
            {
                case "true": case "1": return true;
                case "false": case "0": return false;
                default: throw new CstaError("invalid " + name + " '" + value + "'");
            }
        }

        static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        // ---- events -------------------------------------------------------------------------------

        /// <summary>Queues an event for every monitor of the given devices, built for that monitor.</summary>
        void Notify(IEnumerable<string> devices, Func<Monitor, XElement> build)
        {
            foreach (string device in devices.Where(d => !string.IsNullOrEmpty(d)).Distinct())
            {
                foreach (Monitor m in monitors.Where(x => x.Device == device))
                {
                    pending.Add((m.Conn, Csta.Envelope(null, build(m))));
                }
            }
        }

        static XElement Event(string name, Monitor m, params object[] content)
        {
            return Csta.E(name, Csta.E("monitorCrossRefID", m.RefId), content);
        }

        /// <summary>localConnectionInfo: the state of the monitored device's own connection in the call.</summary>
        static XElement Local(Call c, Monitor m)
        {
            // A device that is not, or no longer, in the call reports the text null as its local
            // connection state.
            return Csta.E("localConnectionInfo", c.Find(m.Device)?.State ?? "null");
        }

        void ServiceInitiated(Call c, string device, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("ServiceInitiatedEvent", m,
                Csta.ConnectionId("initiatedConnection", c.Id, device),
                Csta.E("initiatingDevice", Csta.E("deviceIdentifier", device)),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void Originated(Call c, string device, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("OriginatedEvent", m,
                Csta.ConnectionId("originatedConnection", c.Id, device),
                Csta.E("callingDevice", c.Calling),
                Csta.E("calledDevice", c.Called),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void Delivered(Call c, string alerting, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("DeliveredEvent", m,
                Csta.ConnectionId("connection", c.Id, alerting),
                Csta.E("alertingDevice", alerting),
                Csta.E("callingDevice", c.Calling),
                Csta.E("calledDevice", c.Called),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void Established(Call c, string answering, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("EstablishedEvent", m,
                Csta.ConnectionId("establishedConnection", c.Id, answering),
                Csta.E("answeringDevice", answering),
                Csta.E("callingDevice", c.Calling),
                Csta.E("calledDevice", c.Called),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void Failed(Call c, string failing, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("FailedEvent", m,
                Csta.ConnectionId("failedConnection", c.Id, failing),
                Csta.E("failingDevice", failing),
                Csta.E("callingDevice", c.Calling),
                Csta.E("calledDevice", c.Called),
                Csta.E("cause", cause)));
        }

        void ConnectionCleared(Call c, string dropped, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("ConnectionClearedEvent", m,
                Csta.ConnectionId("droppedConnection", c.Id, dropped),
                Csta.E("releasingDevice", dropped),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void Held(Call c, string holding, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("HeldEvent", m,
                Csta.ConnectionId("heldConnection", c.Id, holding),
                Csta.E("holdingDevice", holding),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void Retrieved(Call c, string retrieving, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("RetrievedEvent", m,
                Csta.ConnectionId("retrievedConnection", c.Id, retrieving),
                Csta.E("retrievingDevice", retrieving),
                Csta.E("cause", cause)));
        }

        void Transfered(Call primary, Call secondary, string transferring, string target, Call result, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("TransferedEvent", m,
                Csta.ConnectionId("primaryOldCall", primary.Id, transferring),
                Csta.ConnectionId("secondaryOldCall", secondary.Id, transferring),
                Csta.E("transferringDevice", transferring),
                Csta.E("transferredToDevice", target),
                Csta.E("transferredConnections", result.Parties.Select(p =>
                    Csta.E("connectionListItem", Csta.ConnectionId("newConnection", result.Id, p.Device)))),
                Local(result, m),
                Csta.E("cause", cause)));
        }

        void Conferenced(Call old, string device, Call result, IEnumerable<string> to)
        {
            Notify(to, m => Event("ConferencedEvent", m,
                Csta.ConnectionId("primaryOldCall", old.Id, device),
                Csta.E("conferenceConnections", result.Parties.Select(p =>
                    Csta.E("connectionListItem", Csta.ConnectionId("newConnection", result.Id, p.Device))))));
        }

        void Diverted(Call c, string diverting, string destination, string cause, IEnumerable<string> to)
        {
            Notify(to, m => Event("DivertedEvent", m,
                Csta.ConnectionId("connection", c.Id, diverting),
                Csta.E("divertingDevice", diverting),
                Csta.E("newDestination", destination),
                Csta.E("callingDevice", c.Calling),
                Csta.E("calledDevice", c.Called),
                Local(c, m),
                Csta.E("cause", cause)));
        }

        void DoNotDisturb(string device, bool on)
        {
            // doNotDisturbOn carries no namespace: the gateway looks it up without one.
            Notify(new[] { device }, m => Event("DoNotDisturbEvent", m,
                Csta.E("device", device),
                new XElement("doNotDisturbOn", Bool(on))));
        }

        void Forwarding(string device, string type, bool on, string forwardTo)
        {
            Notify(new[] { device }, m => Event("ForwardingEvent", m,
                Csta.E("device", device),
                Csta.E("forwardingType", type),
                Csta.E("forwardStatus", Bool(on)),
                Csta.E("forwardTo", forwardTo)));
        }

        void ServiceState(string name, string device, string cause)
        {
            Notify(new[] { device }, m => Event(name, m,
                Csta.E("device", Csta.E("deviceIdentifier", device)),
                Csta.E("cause", cause)));
        }

        // ---- sessions -----------------------------------------------------------------------------

        /// <summary>Forgets the monitors of a connection whose session ended or that closed.</summary>
        public void DropMonitors(GatewayConnection conn)
        {
            monitors.RemoveAll(m => m.Conn == conn);
        }

        public void ExpireSessions()
        {
            foreach (GatewayConnection conn in Connections.ToList())
            {
                conn.CheckExpiry();
            }
        }

        // ---- console ------------------------------------------------------------------------------

        /// <summary>Runs one line typed on standard input; returns what to print.</summary>
        public string Command(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }
            string name = words[0];
            if (name.Equals("help", StringComparison.OrdinalIgnoreCase))
            {
                return Help();
            }
            if (name.Equals("status", StringComparison.OrdinalIgnoreCase))
            {
                return Status();
            }
            if (!pushers.TryGetValue(name, out var pusher))
            {
                return "unknown command '" + name + "'; type help";
            }
            if (words.Length < 2)
            {
                return "usage: " + name + " " + pusher.Usage;
            }
            string device = words[1];
            // Console events go only to devices that some gateway connection monitors. For an
            // unmonitored device the model is left unchanged and nothing is queued.
            if (!monitors.Any(m => m.Device == device))
            {
                return device + " is not monitored; nothing sent";
            }
            // "-" skips an optional value, e.g. "HeldEvent 1001 - 3".
            string[] extra = words.Skip(2).Select(w => w == "-" ? null : w).ToArray();
            pending.Clear();
            try
            {
                pusher.Push(device, extra);
            }
            catch (CstaError e)
            {
                pending.Clear();
                return e.Message;
            }
            int count = pending.Count;
            FlushEvents();
            return name + " sent to " + count + " monitor(s) of " + device;
        }

        string Help()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Type an event line to push one event to the monitors of a monitored device:");
            foreach (var p in pushers)
            {
                sb.AppendLine("  " + p.Key + " " + p.Value.Usage);
            }
            sb.AppendLine("Without callID a call event uses the device's latest call, or starts a new one.");
            sb.AppendLine("'-' skips an optional value. Other commands: help, status.");
            return sb.ToString().TrimEnd();
        }

        string Status()
        {
            var sb = new StringBuilder();
            foreach (GatewayConnection conn in Connections)
            {
                sb.AppendLine(conn.Describe());
            }
            foreach (Monitor m in monitors)
            {
                sb.AppendLine("monitor " + m.RefId + ": device " + m.Device + " on connection " + m.Conn.Id);
            }
            foreach (Call c in calls)
            {
                sb.AppendLine(c.ToString());
            }
            foreach (var d in doNotDisturb.Where(d => d.Value))
            {
                sb.AppendLine("do not disturb: " + d.Key);
            }
            foreach (var f in forwarding)
            {
                foreach (ForwardItem i in f.Value)
                {
                    sb.AppendLine("forwarding " + f.Key + ": " + i.Type + " " + Bool(i.On) + " " + i.Dn);
                }
            }
            return sb.Length == 0 ? "no connections, monitors or calls" : sb.ToString().TrimEnd();
        }

        static string Arg(string[] extra, int index)
        {
            return index < extra.Length ? extra[index] : null;
        }

        /// <summary>
        /// The call a console event is about: the given callID, else the device's latest call, else
        /// a new call between the device and the other device (when given).
        /// </summary>
        Call CallFor(string device, string other, string callId)
        {
            if (callId != null)
            {
                return FindCall(callId) ?? throw new CstaError("no call " + callId);
            }
            // Without a callID, the device's latest call is used. If there is none, a call is made
            // up with its parties already connected and without sending any ServiceInitiated,
            // Originated or Delivered event first. A console event may therefore name a call that
            // the gateway never saw start.
            Call c = calls.LastOrDefault(x => x.Find(device) != null);
            if (c == null)
            {
                c = NewCall(device, other ?? "");
                c.Add(device, "connected");
                if (other != null)
                {
                    c.Add(other, "connected");
                }
            }
            return c;
        }

        /// <summary>The call's far end as seen from the device when it placed the call, else the device itself.</summary>
        static string CalledSide(Call c, string device)
        {
            return device == c.Calling && !string.IsNullOrEmpty(c.Called) && c.Called != device ? c.Called : device;
        }

        void DropIfEmpty(Call c)
        {
            if (c.Parties.Count == 0)
            {
                calls.Remove(c);
            }
        }

        void PushServiceInitiated(string device, string[] extra)
        {
            string called = Arg(extra, 0), callId = Arg(extra, 1);
            Call c = callId != null ? CallFor(device, null, callId) : NewCall(device, called ?? "");
            if (called != null)
            {
                c.Called = called;
            }
            c.Add(device, "initiated");
            ServiceInitiated(c, device, "newCall", new[] { device });
        }

        void PushOriginated(string device, string[] extra)
        {
            string called = Arg(extra, 0);
            Call c = CallFor(device, null, Arg(extra, 1));
            c.Calling = device;
            if (called != null)
            {
                c.Called = called;
            }
            c.Add(device, "connected");
            Originated(c, device, "newCall", new[] { device });
        }

        void PushDelivered(string device, string[] extra)
        {
            string caller = Arg(extra, 0), callId = Arg(extra, 1);
            Call c;
            if (callId != null)
            {
                c = CallFor(device, null, callId);
            }
            else
            {
                c = NewCall(caller ?? "", device);
                if (caller != null)
                {
                    c.Add(caller, "connected");
                }
            }
            string alerting = CalledSide(c, device);
            c.Add(alerting, "alerting");
            Delivered(c, alerting, "newCall", new[] { device });
        }

        void PushEstablished(string device, string[] extra)
        {
            Call c = CallFor(device, Arg(extra, 0), Arg(extra, 1));
            string answering = CalledSide(c, device);
            c.Add(answering, "connected");
            c.Add(device, "connected");
            Established(c, answering, "newCall", new[] { device });
        }

        void PushFailed(string device, string[] extra)
        {
            Call c = CallFor(device, Arg(extra, 0), Arg(extra, 1));
            string failing = CalledSide(c, device);
            c.Add(failing, "fail");
            Failed(c, failing, Arg(extra, 2) ?? "busy", new[] { device });
        }

        void PushCleared(string device, string[] extra)
        {
            Call c = CallFor(device, Arg(extra, 0), Arg(extra, 1));
            c.Remove(device);
            ConnectionCleared(c, device, "normalClearing", new[] { device });
            DropIfEmpty(c);
        }

        void PushHeld(string device, string[] extra)
        {
            Call c = CallFor(device, Arg(extra, 0), Arg(extra, 1));
            c.Add(device, "hold");
            Held(c, device, "normal", new[] { device });
        }

        void PushRetrieved(string device, string[] extra)
        {
            Call c = CallFor(device, Arg(extra, 0), Arg(extra, 1));
            c.Add(device, "connected");
            Retrieved(c, device, "normal", new[] { device });
        }

        void PushTransfered(string device, string[] extra)
        {
            Call c = CallFor(device, null, Arg(extra, 1));
            string target = Arg(extra, 0) ?? c.Parties.FirstOrDefault(p => p.Device != device)?.Device ?? "";
            Call result = Transfer(c, c, device, target, "transfer", new[] { device });
            DropIfEmpty(result);
        }

        void PushConferenced(string device, string[] extra)
        {
            string added = Arg(extra, 0);
            Call old = CallFor(device, null, Arg(extra, 1));
            Call result = NewCall(old.Calling, old.Called);
            foreach (Party p in old.Parties)
            {
                result.Add(p.Device, "connected");
            }
            result.Add(device, "connected");
            if (added != null)
            {
                result.Add(added, "connected");
            }
            calls.Remove(old);
            Conferenced(old, device, result, new[] { device });
        }

        void PushDiverted(string device, string[] extra)
        {
            string destination = Arg(extra, 0);
            Call c = CallFor(device, null, Arg(extra, 1));
            c.Remove(device);
            if (destination != null)
            {
                c.Add(destination, "alerting");
            }
            Diverted(c, device, destination ?? "", "redirected", new[] { device });
            DropIfEmpty(c);
        }

        void PushDoNotDisturb(string device, string[] extra)
        {
            string value = Arg(extra, 0);
            bool on = value != null ? ParseBool(value, "doNotDisturbOn") : !DoNotDisturbOn(device);
            doNotDisturb[device] = on;
            DoNotDisturb(device, on);
        }

        void PushForwarding(string device, string[] extra)
        {
            string type = Arg(extra, 0) ?? "forwardImmediate";
            ForwardItem old = ForwardItems(device).FirstOrDefault(i => i.Type == type);
            string value = Arg(extra, 1);
            bool on = value != null ? ParseBool(value, "forwardStatus") : !(old?.On ?? false);
            string dn = Arg(extra, 2) ?? old?.Dn ?? "";
            SetForward(device, type, on, dn);
            Forwarding(device, type, on, dn);
        }

        void PushOutOfService(string device, string[] extra)
        {
            ServiceState("OutOfServiceEvent", device, Arg(extra, 0) ?? "normal");
        }

        void PushBackInService(string device, string[] extra)
        {
            ServiceState("BackInServiceEvent", device, Arg(extra, 0) ?? "normal");
        }
    }
}
