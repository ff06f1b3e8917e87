/*
 * Turns CSTA XML messages from a telephony server into RCCEntity objects and sends each one, as
 * JSON, to the device it belongs to. Raw text goes through ExtendedTrim and XDocument.Parse.
 * GetFirstElement and GetInvokeID pull the body element and header id from a SOAP envelope, and
 * the Start-session parser reads its own document. Each per-message handler fills an entity and
 * routes it through the Devices map. Responses are routed by device id. Monitored events are
 * routed by the monitorCrossRefID that MonitorStartResponse stored on that device, so
 * MonitorStartResponse must run for a device before its events can reach it.
 */
using Newtonsoft.Json;
using RCCEntity;
using DeviceInfoCollection = PBXBase.ResponseState;
using DeviceInfo = PBXBase.ResponseInfo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace ELVIZOData
{
    public class ELVIZOProecessResponse
    {
        /// <summary>
        /// Registry of known devices, looked up through Items as key/value pairs of device id and
        /// DeviceInfo. Every routing method and RemoveDevice read or change this shared state.
        /// </summary>
        public DeviceInfoCollection Devices { get; set; }
        /// <summary>
        /// SOAP envelope namespace, used for the Header, Body and fault detail elements.
        /// </summary>
        readonly internal XNamespace XNS_SOAPENV = @"http://schemas.xmlsoap.org/soap/envelope/";
        /// <summary>
        /// CSTA namespace that qualifies almost every child element read by the handlers below.
        /// </summary>
        readonly internal XNamespace XNS_CSTA = @"http://www.ecma-international.org/standards/ecma-323/csta/ed5";
        readonly internal XNamespace XNS_SESSIONID = @"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID";
        /// <summary>
        /// Namespace of the invokeID element inside the SOAP header, read by GetInvokeID.
        /// </summary>
        readonly internal XNamespace XNS_INVOKEID = @"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID";
        /// <summary>
        /// Application-session namespace, used only by StartApplicationSessionPosResponse.
        /// </summary>
        readonly internal XNamespace XNS = @"http://www.ecma-international.org/standards/ecma-354/appl_session";

        public ELVIZOProecessResponse()
        {
            Devices = new DeviceInfoCollection();
        }

        /// <summary>
        /// Both out values start as null, so a caller gets null for any field the reply did not
        /// carry.
        /// </summary>
        public void StartApplicationSessionPosResponse(string message, out string sessionId, out string actualSessionDuration)
        {
            sessionId = null;
            actualSessionDuration = null;

            // An empty message or the literal "restart" returns before parsing, with both outputs
            // null. A null message is not caught here and throws inside ExtendedTrim.
            if (message == "") return;
            if (message == "restart") return;

            XDocument doc = XDocument.Parse(ExtendedTrim(message), LoadOptions.None);

            // On an XDocument, Element matches only the root, so the reply must be the document
            // root. Any other root leaves both outputs null.
            if (doc.Element(XNS + "StartApplicationSessionPosResponse") != null)
            {
                var nodes = from item in doc.Element(XNS + "StartApplicationSessionPosResponse").Elements()
                            select item;

                // Unknown children are ignored. If sessionID or actualSessionDuration appears more
                // than once, the last one read wins.
                foreach (XElement node in nodes)
                {
                    if (node.Name == XNS + "sessionID")
                    {
                        sessionId = node.Value;
                    }
                    else if (node.Name == XNS + "actualSessionDuration")
                    {
                        actualSessionDuration = node.Value;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Binds a device to its monitor cross-reference id, which SendMessageWithRefID later uses
        /// to route every monitored event to that device.
        /// </summary>
        public void MonitorStartResponse(XElement element, string deviceId)
        {
            try
            {
                var monitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;

                // FirstOrDefault returns a default pair when no key matches, and that pair is
                // filtered out by the next check. An unknown deviceId therefore changes nothing
                // and raises no error.
                var dev = Devices.Items.FirstOrDefault(i => i.Key == deviceId);
                if (!dev.Equals(default(KeyValuePair<string, DeviceInfo>)))
                {
                    dev.Value.RefID = monitorCrossRefID;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this wraps the failure in a plain Exception rather
                // than an InvalidOperationException. A missing monitorCrossRefID ends up here
                // through the NullReferenceException from .Value.
                throw new Exception("MonitorStartResponse 파싱 오류", ex);
            }

        }

        /// <summary>
        /// Returns true only when a device whose key equals the callingDevice deviceID exists and
        /// the send succeeds.
        /// </summary>
        internal bool MakeCallResponse(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.MakeCallResponse evt = new RCCEntity.MakeCallResponse();
                // GetType().ToString() gives the full type name, for example
                // "RCCEntity.MakeCallResponse", which travels in the JSON so the receiver can tell
                // message kinds apart.
                evt.Name = evt.GetType().ToString();
                // Each chained Element(...).Value throws if a step is missing. The catch then
                // wraps that failure, so every element read here is required.
                evt.CallID = element.Element(XNS_CSTA + "callingDevice").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "callingDevice").Element(XNS_CSTA + "deviceID").Value;

                ret = SendMessageWithDeviceID(evt.DeviceID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("MakeCallResponse 파싱 오류", ex);
            }
            return ret;
        }

        internal bool ConsultationCallResponse(XElement element)
        {
            bool ret = false;
            try
            {
                // Same pattern as MakeCallResponse, but the call id and device come from
                // initiatedCall.
                RCCEntity.ConsultationCallResponse evt = new RCCEntity.ConsultationCallResponse();
                evt.Name = evt.GetType().ToString();
                evt.CallID = element.Element(XNS_CSTA + "initiatedCall").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "initiatedCall").Element(XNS_CSTA + "deviceID").Value;

                ret = SendMessageWithDeviceID(evt.DeviceID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ConsultationCallResponse 파싱 오류", ex);
            }
            return ret;
        }

        /// <summary>
        /// This acknowledgement carries nothing to forward, so it reports success without reading
        /// the element or touching Devices. The same holds for the other bodies that simply return
        /// true down to SetForwardingResponse.
        /// </summary>
        internal bool AnswerCallResponse(XElement element)
        {
            return true;
        }

        internal bool HoldCallResponse(XElement element)
        {
            return true;
        }

        internal bool RetrievedCallResponse(XElement element)
        {
            return true;

        }

        internal bool ClearConnectionResponse(XElement element)
        {
            return true;

        }

        internal bool ReconnectResponse(XElement element)
        {
            return true;

        }

        internal bool DeflectCallResponse(XElement element)
        {
            return true;

        }

        internal bool MonitorStopResponse(XElement element)
        {
            return true;

        }

        internal bool SetDoNotDisturbResponse(XElement element)
        {
            return true;

        }

        internal bool SetForwardingResponse(XElement element)
        {
            return true;

        }

        /// <summary>
        /// deviceId comes from the caller rather than from the XML, because this reply carries no
        /// device of its own.
        /// </summary>
        internal bool GetDoNotDisturbResponse(XElement element, string deviceId)
        {
            var ret = false;
            try
            {
                RCCEntity.GetDoNotDisturbResponse evt = new RCCEntity.GetDoNotDisturbResponse();
                evt.Name = evt.GetType().ToString();
                // This name has no namespace, so it matches only a doNotDisturbOn child with no
                // namespace, unlike the CSTA-qualified lookups elsewhere.
                evt.DoNotDisturbOn = element.Element("doNotDisturbOn").Value;

                ret = SendMessageWithDeviceID(deviceId, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("GetDoNotDisturbResponse 파싱 오류", ex);
            }
            return ret;
        }

        internal bool FaultResponse(XElement element, string deviceId)
        {
            var ret = false;
            try
            {
                RCCEntity.FaultResponse evt = new RCCEntity.FaultResponse();
                evt.Name = evt.GetType().ToString();
                // XElement.Value joins the text of all descendants, so a structured detail block
                // arrives as one flat string.
                evt.Detail = element.Element(XNS_SOAPENV + "detail").Value;

                ret = SendMessageWithDeviceID(deviceId, evt);
            }
            catch (Exception ex)
            {
                // The fault XML is appended to the exception message, so the raw fault survives
                // even when parsing it fails.
                throw new InvalidOperationException("FaultResponse 파싱 오류\r\n" + element.ToString(), ex);
            }
            return ret;
        }

        internal bool GetForwardingResponse(XElement element, string deviceId)
        {
            var ret = false;
            try
            {
                RCCEntity.GetForwardingResponse evt = new RCCEntity.GetForwardingResponse();
                evt.Name = evt.GetType().ToString();
                // Element returns the first match only, so just the first forwardListItem in the
                // list is reported. All three fields below come from that same item.
                evt.ForwardingType = element.Element(XNS_CSTA + "forwardingList").Element(XNS_CSTA + "forwardListItem").Element(XNS_CSTA + "forwardingType").Value;
                evt.ForwardStatus = element.Element(XNS_CSTA + "forwardingList").Element(XNS_CSTA + "forwardListItem").Element(XNS_CSTA + "forwardStatus").Value;
                evt.ForwardDN = element.Element(XNS_CSTA + "forwardingList").Element(XNS_CSTA + "forwardListItem").Element(XNS_CSTA + "forwardDN").Value;

                ret = SendMessageWithDeviceID(deviceId, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("GetDoNotDisturbResponse 파싱 오류", ex);
            }
            return ret;
        }

        /// <summary>
        /// Routed by the device in primaryOldCall rather than by monitorCrossRefID, so it reaches
        /// that device even if no monitor id has been stored.
        /// </summary>
        internal bool ConferencedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.ConferencedEventResponse evt = new RCCEntity.ConferencedEventResponse();
                evt.Name = evt.GetType().ToString();
                evt.Device = element.Element(XNS_CSTA + "primaryOldCall").Element(XNS_CSTA + "deviceID").Value;
                evt.OrgCall_ID = element.Element(XNS_CSTA + "primaryOldCall").Element(XNS_CSTA + "callID").Value;
                // Only the first connectionListItem is read, giving one new call id even when the
                // conference joins more connections.
                evt.NewCall_ID = element.Element(XNS_CSTA + "conferenceConnections").Element(XNS_CSTA + "connectionListItem").Element(XNS_CSTA + "newConnection").Element(XNS_CSTA + "callID").Value;

                ret = SendMessageWithDeviceID(evt.Device, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ConferencedEventResponse Parser Fault", ex);
            }
            return ret;
        }

        /// <summary>
        /// Every monitored event below follows this shape. It reads monitorCrossRefID plus its own
        /// fields, and any missing element aborts the whole event. It then hands the entity to
        /// SendMessageWithRefID, which returns false when no device holds that monitor id.
        /// </summary>
        public bool OriginatedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.OriginatedEvent evt = new RCCEntity.OriginatedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "originatedConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "originatedConnection").Element(XNS_CSTA + "deviceID").Value;
                // Device fields are read with Value, which joins nested text. For example,
                // <callingDevice><deviceIdentifier>100</deviceIdentifier></callingDevice> gives
                // "100".
                evt.CallingDevice = element.Element(XNS_CSTA + "callingDevice").Value;
                evt.CalledDevice = element.Element(XNS_CSTA + "calledDevice").Value;
                // localConnectionInfo and cause are required here too. A message without either is
                // rejected through the catch rather than forwarded with blanks.
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ServiceInitiatedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool ServiceInitiatedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.ServiceInitiatedEvent evt = new RCCEntity.ServiceInitiatedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "initiatedConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "initiatedConnection").Element(XNS_CSTA + "deviceID").Value;
                // The initiating device is read from its nested deviceIdentifier, not from the
                // element's whole text as the other device fields are.
                evt.DeviceIdentifier = element.Element(XNS_CSTA + "initiatingDevice").Element(XNS_CSTA + "deviceIdentifier").Value;
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ServiceInitiatedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool OutOfServiceEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.OutOfServiceEvent evt = new RCCEntity.OutOfServiceEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                // For service-state events the device sits under device/deviceIdentifier, not
                // under a connection element.
                evt.DeviceID = element.Element(XNS_CSTA + "device").Element(XNS_CSTA + "deviceIdentifier").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("OutOfServiceEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool BackInServiceEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.BackInServiceEvent evt = new RCCEntity.BackInServiceEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "device").Element(XNS_CSTA + "deviceIdentifier").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("BackInServiceEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool DeliveredEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.DeliveredEvent evt = new RCCEntity.DeliveredEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                // Delivered and Diverted events carry their call in an element named connection,
                // while the other events use a role-specific name such as establishedConnection.
                evt.CallID = element.Element(XNS_CSTA + "connection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "connection").Element(XNS_CSTA + "deviceID").Value;
                evt.AlertingDevice = element.Element(XNS_CSTA + "alertingDevice").Value;
                evt.CallingDevice = element.Element(XNS_CSTA + "callingDevice").Value;
                evt.CalledDevice = element.Element(XNS_CSTA + "calledDevice").Value;
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("DeliveredEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool EstablishedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.EstablishedEvent evt = new RCCEntity.EstablishedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "establishedConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "establishedConnection").Element(XNS_CSTA + "deviceID").Value;
                evt.AnsweringDevice = element.Element(XNS_CSTA + "answeringDevice").Value;
                evt.CallingDevice = element.Element(XNS_CSTA + "callingDevice").Value;
                evt.CalledDevice = element.Element(XNS_CSTA + "calledDevice").Value;
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("EstablishedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool FailedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.FailedEvent evt = new RCCEntity.FailedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "failedConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "failedConnection").Element(XNS_CSTA + "deviceID").Value;
                evt.FailingDevice = element.Element(XNS_CSTA + "failingDevice").Value;
                evt.CallingDevice = element.Element(XNS_CSTA + "callingDevice").Value;
                evt.CalledDevice = element.Element(XNS_CSTA + "calledDevice").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("FailedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool ConnectionClearedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.ConnectionClearedEvent evt = new RCCEntity.ConnectionClearedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "droppedConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "droppedConnection").Element(XNS_CSTA + "deviceID").Value;
                evt.ReleasingDevice = element.Element(XNS_CSTA + "releasingDevice").Value;
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ConnectionClearedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool HeldEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.HeldEvent evt = new RCCEntity.HeldEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "heldConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "heldConnection").Element(XNS_CSTA + "deviceID").Value;
                evt.HoldingDevice = element.Element(XNS_CSTA + "holdingDevice").Value;
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("HeldEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool RetrievedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.RetrievedEvent evt = new RCCEntity.RetrievedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "retrievedConnection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "retrievedConnection").Element(XNS_CSTA + "deviceID").Value;
                evt.RetrievingDevice = element.Element(XNS_CSTA + "retrievingDevice").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ConnectionClearedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool TransferedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.TransferedEvent evt = new RCCEntity.TransferedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.PrimaryOldCallID = element.Element(XNS_CSTA + "primaryOldCall").Element(XNS_CSTA + "callID").Value;
                evt.PrimaryOldCallDeviceID = element.Element(XNS_CSTA + "primaryOldCall").Element(XNS_CSTA + "deviceID").Value;
                evt.SecondaryOldCallID = element.Element(XNS_CSTA + "secondaryOldCall").Element(XNS_CSTA + "callID").Value;
                evt.SecondaryOldCallDeviceID = element.Element(XNS_CSTA + "secondaryOldCall").Element(XNS_CSTA + "deviceID").Value;
                evt.TransferringDevice = element.Element(XNS_CSTA + "transferringDevice").Value;
                evt.TransferredToDevice = element.Element(XNS_CSTA + "transferredToDevice").Value;

                // Every connectionListItem is read in document order. An empty
                // transferredConnections leaves the list empty, but a missing
                // transferredConnections element throws.
                var nodes = element.Element(XNS_CSTA + "transferredConnections").Elements(XNS_CSTA + "connectionListItem");
                foreach (var node in nodes)
                {
                    NewConnection item = new NewConnection();
                    item.DeviceID = node.Element(XNS_CSTA + "newConnection").Element(XNS_CSTA + "deviceID").Value;
                    item.CallID = node.Element(XNS_CSTA + "newConnection").Element(XNS_CSTA + "callID").Value;

                    evt.TransferredConnections.Add(item);
                }

                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("TransferedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool DivertedEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.DivertedEvent evt = new RCCEntity.DivertedEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.CallID = element.Element(XNS_CSTA + "connection").Element(XNS_CSTA + "callID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "connection").Element(XNS_CSTA + "deviceID").Value;
                evt.DivertingDevice = element.Element(XNS_CSTA + "divertingDevice").Value;
                evt.NewDestination = element.Element(XNS_CSTA + "newDestination").Value;
                evt.CallingDevice = element.Element(XNS_CSTA + "callingDevice").Value;
                evt.CalledDevice = element.Element(XNS_CSTA + "calledDevice").Value;
                evt.LocalConnectionInfo = element.Element(XNS_CSTA + "localConnectionInfo").Value;
                evt.Cause = element.Element(XNS_CSTA + "cause").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("DivertedEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool DoNotDisturbEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.DoNotDisturbEvent evt = new RCCEntity.DoNotDisturbEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                // Here device is read as plain text, while OutOfService and BackInService read it
                // through deviceIdentifier.
                evt.DeviceID = element.Element(XNS_CSTA + "device").Value;
                // Like GetDoNotDisturbResponse, this looks up doNotDisturbOn with no namespace.
                evt.DoNotDisturbOn = element.Element("doNotDisturbOn").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("DoNotDisturbEvent 파싱 오류", ex);
            }
            return ret;
        }

        public bool ForwardingEvent(XElement element)
        {
            bool ret = false;
            try
            {
                RCCEntity.ForwardingEvent evt = new RCCEntity.ForwardingEvent();
                evt.Name = evt.GetType().ToString();
                evt.MonitorCrossRefID = element.Element(XNS_CSTA + "monitorCrossRefID").Value;
                evt.DeviceID = element.Element(XNS_CSTA + "device").Value;
                evt.ForwardingType = element.Element(XNS_CSTA + "forwardingType").Value;
                evt.ForwardStatus = element.Element(XNS_CSTA + "forwardStatus").Value;
                // forwardTo is required, so a forwarding event without a destination is rejected.
                evt.ForwardTo = element.Element(XNS_CSTA + "forwardTo").Value;

                ret = SendMessageWithRefID(evt.MonitorCrossRefID, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("ForwardingEvent 파싱 오류", ex);
            }
            return ret;
        }

        /// <summary>
        /// The parsed transferredCall device fills the entity, but routing uses the deviceId
        /// argument, so the two may differ.
        /// </summary>
        public bool TransferCallResponseEvent(XElement element, string deviceId)
        {
            bool ret = false;
            try
            {
                RCCEntity.TransferCallResponse evt = new RCCEntity.TransferCallResponse();
                evt.Name = evt.GetType().ToString();
                evt.DeviceID = element.Element(XNS_CSTA + "transferredCall").Element(XNS_CSTA + "deviceID").Value;
                evt.CallID = element.Element(XNS_CSTA + "transferredCall").Element(XNS_CSTA + "callID").Value;

                ret = SendMessageWithDeviceID(deviceId, evt);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("TransferCallResponse 파싱 오류", ex);
            }
            return ret;
        }
        /// <summary>
        /// Reads the SOAP header's invokeID and trims it. It returns null when the header has no
        /// invokeID, and throws when parsing fails or the Header element is absent.
        /// </summary>
        public string GetInvokeID(string message)
        {
            try
            {
                XDocument doc = XDocument.Parse(ExtendedTrim(message), LoadOptions.None);
                XElement element = doc.Root.Element(XNS_SOAPENV + "Header").Element(XNS_INVOKEID + "invokeID");
                string id = null;

                if (element != null)
                {
                    id = ExtendedTrim(element.Value);
                }

                return id;
            }
            catch (Exception ex)
            {
                // The raw message is added to the error text to help diagnose unparseable input.
                throw new InvalidOperationException("InvokeId를 찾을 수 없습니다." + message, ex);
            }
        }

        /// <summary>
        /// Cuts a string at its first null character, then trims whitespace. For example,
        /// "&lt;a/&gt;\0\0xx " has its first null at index 4; Substring(0, 5) gives "&lt;a/&gt;\0",
        /// TrimEnd gives "&lt;a/&gt;", and Trim leaves "&lt;a/&gt;". This keeps null padding and
        /// anything after it away from XDocument.Parse. A null source throws at IndexOf.
        /// </summary>
        public string ExtendedTrim(string source)
        {
            string ret = source;
            int stopper = ret.IndexOf('\0');
            if (stopper > -1)
            {
                ret = source.Substring(0, stopper + 1);
            }

            return ret.TrimEnd('\0').Trim();
        }

        /// <summary>
        /// Returns the first child of the SOAP Body, which names the message type. Any failure,
        /// whether bad XML, no Body or an empty Body, yields null instead of an exception, so
        /// callers must check for null.
        /// </summary>
        public XElement GetFirstElement(string message)
        {
            try
            {
                XDocument doc = XDocument.Parse(ExtendedTrim(message), LoadOptions.None);
                XElement element = doc.Root.Element(XNS_SOAPENV + "Body").Elements().First();

                return element;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Routes monitored events. It finds the first device whose stored RefID equals refId and
        /// sends to that device's key. With no match, the entity is dropped and false is returned.
        /// </summary>
        private bool SendMessageWithRefID(string refId, EntityBase entity)
        {
            bool ret = false;

            // A device only gets a RefID through MonitorStartResponse, so events for a device that
            // was never started, or was removed, fall through to false.
            var idDevice = Devices.Items.FirstOrDefault(i => i.Value.RefID == refId);

            if (!idDevice.Equals(default(KeyValuePair<string, DeviceInfo>)))
            {
                ret = SendEventAndResponse(idDevice.Key, entity);
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Routes responses by exact device key. An unknown id returns false without sending.
        /// </summary>
        private bool SendMessageWithDeviceID(string deviceId, EntityBase entity)
        {
            bool ret = false;
            var idDevice = Devices.Items.FirstOrDefault(i => i.Key == deviceId);
            if (!idDevice.Equals(default(KeyValuePair<string, DeviceInfo>)))
            {
                ret = SendEventAndResponse(idDevice.Key, entity);
            }
            return ret;
        }

        /// <summary>
        /// Removes a device, which also stops event routing to it because SendMessageWithRefID
        /// searches the same map. CMServerIP is used only in the log entry.
        /// </summary>
        public void RemoveDevice(string id, string CMServerIP)
        {
            DeviceInfo device = null;
            var idDevice = Devices.Items.FirstOrDefault(i => i.Key == id);
            if (!idDevice.Equals(default(KeyValuePair<string, DeviceInfo>)))
            {
                // The removed DeviceInfo is discarded. A log line is written only when the device
                // was present.
                Devices.Items.TryRemove(idDevice.Key, out device);
                SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.NotImplemented, "removed  device", id, CMServerIP);
            }
        }

        /// <summary>
        /// Serializes the entity with Json.NET and passes the JSON text to
        /// SignalAndLog.Send_Message for the given device key. The return value is whatever that
        /// call reports.
        /// </summary>
        private bool SendEventAndResponse(string ID, object obj)
        {
            try
            {
                string message = JsonConvert.SerializeObject(obj);
                byte[] data = System.Text.Encoding.ASCII.GetBytes(message);

                byte[] buff = new byte[data.Length + 4];

                using (MemoryStream ms = new MemoryStream(buff, true))
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    short length = IPAddress.HostToNetworkOrder((short)buff.Length);
                    bw.Write(length);
                    bw.Write(data);
                }

                if (!SignalAndLog.Send_Message(ID, message))
                {
                    data = null;
                    buff = null;
                    return false;
                }
                else
                {
                    data = null;
                    buff = null;
                    return true;
                }

            }
            catch (SocketException ex)
            {
                // A SocketException is logged to debug output and rethrown as the same exception
                // type, so callers can still tell network failures apart.
                Debug.WriteLine(ex.Message);
                throw ex;
            }
            catch (Exception)
            {
                // Any other failure becomes a plain Exception with no inner exception, so callers
                // see only this message and not the original cause.
                throw new Exception("SendEventToClient Error");
            }

        }

    }
}
