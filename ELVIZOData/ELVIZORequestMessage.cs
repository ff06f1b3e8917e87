/*
 * Builds the XML messages a client sends to a CSTA server and returns each one as a plain string.
 * Three of them are ECMA-354 application-session messages (start, stop and reset timer), written
 * as bare documents. The rest are ECMA-323 edition 5 call-control requests, each wrapped in a SOAP
 * envelope whose header carries a session ID and an invoke ID. Each builder is static, keeps no
 * shared state, creates its own StringBuilder, appends a fixed skeleton and returns the text, so
 * the code itself imposes no order of calls. Every caller-supplied value passes through Escape
 * before it lands in an element. Nothing here sends a message or checks that a value is present or
 * well-formed.
 */
using System;
using System.Security;
using System.Text;

namespace ELVIZOData
{
    public class ELVIZORequestMessage
    {
        /// <summary>
        /// Takes no input. The application ID and the single requested protocol version are fixed
        /// text, so every call returns the same document. The requested version, ECMA-323 edition
        /// 5, is the same URI the SOAP builders below declare for the csta prefix, so keep the two
        /// in step when editing either one.
        /// </summary>
        public static string GetStartApplicationSession()
        {
            // 500 is only the starting capacity. StringBuilder grows past it when a message is
            // longer, so the number limits nothing.
            StringBuilder sb = new StringBuilder(500);

            // The declaration names UTF-8, but the method returns a .NET string. The bytes on the
            // wire only match this declaration if whoever sends the string encodes it as UTF-8.
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<StartApplicationSession xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
            sb.AppendLine("<applicationInfo>");
            sb.AppendLine("<applicationID>ELVIZO Application</applicationID>");
            sb.AppendLine("</applicationInfo>");
            sb.AppendLine("<requestedProtocolVersions>");
            sb.AppendLine("<protocolVersion>http://www.ecma-international.org/standards/ecma-323/csta/ed5</protocolVersion>");
            sb.AppendLine("</requestedProtocolVersions>");
            sb.AppendLine("</StartApplicationSession>");
            return sb.ToString();
        }

        /// <summary>
        /// Unlike the SOAP builders, the session messages carry the session ID as a plain child
        /// element rather than in a header. A null sessionId comes back from Escape as null, and
        /// AppendFormat writes a null argument as empty text, so the result holds an empty
        /// sessionID element instead of throwing.
        /// </summary>
        public static string GetStopApplicationSession(string sessionId)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<StopApplicationSession xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
            // AppendFormat adds no line break, so the closing StopApplicationSession tag follows
            // on the same line. This changes only the whitespace between elements, not the parsed
            // content.
            sb.AppendFormat("<sessionID>{0}</sessionID>", Escape(sessionId));
            sb.AppendLine("</StopApplicationSession>");
            return sb.ToString();
        }

        /// <summary>
        /// Same shape as the stop message, except that the sessionID line ends with an explicit
        /// CRLF so the closing tag starts a new line. For example, a session ID of a&amp;b is
        /// written as a&amp;amp;b by Escape.
        /// </summary>
        public static string GetResetApplicationSessionTimer(string sessionId)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<ResetApplicationSessionTimer xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
            sb.AppendFormat("<sessionID>{0}</sessionID>\r\n", Escape(sessionId));
            sb.AppendLine("</ResetApplicationSessionTimer>");
            return sb.ToString();
        }

        /// <summary>
        /// Asks the server to start monitoring one device. Under ECMA-323 the invokeID in the
        /// header is what lets a response be paired with its request. This builder neither
        /// generates nor tracks that value, so the caller must supply one it can match later.
        /// monitorType is written exactly as given apart from escaping, so it must already be a
        /// value the server's schema accepts.
        /// </summary>
        public static string MonitorStart(
          string sessionId,
          string invokeId,
          string deviceObject,
         
          string monitorType)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            // Only two prefixes are declared: SOAP-ENV for the envelope and csta for the request
            // body. Every body element below uses the csta prefix, which places it in the ECMA-323
            // edition 5 namespace.
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            // The header elements carry their own default namespaces, which differ from the csta
            // namespace, so sessionID and invokeID are not csta elements.
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>\r\n", Escape(sessionId));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(invokeId));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:MonitorStart>");
            sb.AppendLine("<csta:monitorObject>");
            sb.AppendFormat("<csta:deviceObject>{0}</csta:deviceObject>\r\n", Escape(deviceObject));
            sb.AppendLine("</csta:monitorObject>");
            // Uses string concatenation instead of AppendFormat, but the value still passes
            // through Escape first. A null monitorType concatenates as empty text, which gives an
            // empty monitorType element.
            sb.AppendLine("<csta:monitorType>" + Escape(monitorType) + "</csta:monitorType>");
            sb.AppendLine("</csta:MonitorStart>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");

            return sb.ToString();
        }

        /// <summary>
        /// Ends a monitor. In ECMA-323, monitorCrossRefID is the identifier the server assigns to a
        /// started monitor in its MonitorStart response. This class builds requests only and parses
        /// no responses, so the caller must keep that value and pass it back here.
        /// </summary>
        public static string MonitorStop(string sessionId, string invokeId, string monitorCrossRefID)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(sessionId));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(invokeId));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:MonitorStop>");
            sb.AppendFormat("<csta:monitorCrossRefID>{0}</csta:monitorCrossRefID>\r\n", Escape(monitorCrossRefID));
            sb.AppendLine("</csta:MonitorStop>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");

            return sb.ToString();
        }

        /// <summary>
        /// Reads SessionID, InvokeID, CallingDevice and CalledDirectoryNumber from the request. A
        /// null request throws NullReferenceException at the first property read, while a null
        /// property only produces an empty element. Both device values are written as given, with
        /// only markup characters escaped.
        /// </summary>
        public static string MakeCall(RCCEntity.MakeCall request)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>\r\n", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:MakeCall>");
            sb.AppendFormat("<csta:callingDevice>{0}</csta:callingDevice>\r\n", Escape(request.CallingDevice));
            sb.AppendFormat("<csta:calledDirectoryNumber>{0}</csta:calledDirectoryNumber>\r\n", Escape(request.CalledDirectoryNumber));
            sb.AppendLine("</csta:MakeCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");

            return sb.ToString();
        }

        /// <summary>
        /// The call to answer is named by a callID and deviceID pair, which together identify one
        /// connection. Both go inside callToBeAnswered in that order.
        /// </summary>
        public static string AnswerCall(RCCEntity.AnswerCall request)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>\r\n", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:AnswerCall>");
            //callToBeAnswered is the call identifier of one of the calls of a device
            sb.AppendLine("<csta:callToBeAnswered>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>\r\n", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>\r\n", Escape(request.DeviceID));
            sb.AppendLine("</csta:callToBeAnswered>"); 
            sb.AppendLine("</csta:AnswerCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");

            return sb.ToString();
        } 
        
        #region 20150831 增加

        /// <summary>
        /// 清除连接
        /// </summary>
        public static string ClearConnection(RCCEntity.ClearConnection request)
        {
            // Clears one connection, named by its callID and deviceID inside
            // connectionToBeCleared. From here on, no builder adds a line break after its
            // formatted values, so adjacent elements share a line; only whitespace differs from
            // the earlier builders.
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:ClearConnection>");
            sb.AppendLine("<csta:connectionToBeCleared>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            sb.AppendLine("</csta:connectionToBeCleared>");
            sb.AppendLine("</csta:ClearConnection>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Puts one connection on hold. The input is the same callID and deviceID pair as
        /// ClearConnection; only the wrapping element names differ.
        /// </summary>
        public static string HoldCall(RCCEntity.HoldCall request)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:HoldCall>");
            sb.AppendLine("<csta:callToBeHeld>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            sb.AppendLine("</csta:callToBeHeld>");
            sb.AppendLine("</csta:HoldCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Resumes a held connection named by the same kind of pair that HoldCall takes. The
        /// builder does not check that a hold was ever requested for it.
        /// </summary>
        public static string RetrieveCall(RCCEntity.RetrieveCall request)
        {
            StringBuilder sb = new StringBuilder(500);

            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:RetrieveCall>");
            sb.AppendLine("<csta:callToBeRetrieved>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            sb.AppendLine("</csta:callToBeRetrieved>");
            sb.AppendLine("</csta:RetrieveCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Diverts a call to NewDestination. The call is wrapped in callToBeDiverted, and
        /// newDestination is written after that wrapper as its sibling, not inside it.
        /// </summary>
        public static string DeflectCall(RCCEntity.DeflectCall request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:DeflectCall>");
            sb.AppendLine("<csta:callToBeDiverted>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            sb.AppendLine("</csta:callToBeDiverted>");
            sb.AppendFormat("<csta:newDestination>{0}</csta:newDestination>", Escape(request.NewDestination));
            sb.AppendLine("</csta:DeflectCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Queries the do-not-disturb state of one device. The device goes in a device element,
        /// whereas SetDoNotDisturb uses deviceID. These element names are fixed for each request
        /// type and cannot be swapped.
        /// </summary>
        public static string GetDoNotDisturb(RCCEntity.GetDoNotDisturb request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:GetDoNotDisturb>");
            sb.AppendFormat("<csta:device>{0}</csta:device>", Escape(request.Device));
            sb.AppendLine("</csta:GetDoNotDisturb>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Turns do-not-disturb on or off for DeviceID, whose value goes into deviceID. The on/off
        /// flag arrives as a string rather than a boolean.
        /// </summary>
        public static string SetDoNotDisturb(RCCEntity.SetDoNotDisturb request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:SetDoNotDisturb>");
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            // The flag is lowercased before escaping, so True becomes true, the lowercase form XML
            // Schema booleans require. ToLower is called directly on the property, so a null
            // DoNotDisturbOn throws NullReferenceException here. Every other field in this class
            // would simply become an empty element.
            sb.AppendFormat("<csta:doNotDisturbOn>{0}</csta:doNotDisturbOn>", Escape(request.DoNotDisturbOn.ToLower()));
            sb.AppendLine("</csta:SetDoNotDisturb>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Reads the forwarding settings of one device. It has the same structure as
        /// GetDoNotDisturb, with a different body element.
        /// </summary>
        public static string GetForwarding(RCCEntity.GetForwarding request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:GetForwarding>");
            sb.AppendFormat("<csta:device>{0}</csta:device>", Escape(request.Device));
            sb.AppendLine("</csta:GetForwarding>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Sets one forwarding entry for Device. ForwardingType, ActivateForward and ForwardDN are
        /// written in that order with no conversion beyond escaping. Because Escape accepts any
        /// object, ActivateForward is written as whatever its ToString yields. Unlike
        /// DoNotDisturbOn, it is not lowercased, so the caller must already pass the form the
        /// server expects.
        /// </summary>
        public static string SetForwarding(RCCEntity.SetForwarding request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:SetForwarding>");
            sb.AppendFormat("<csta:device>{0}</csta:device>", Escape(request.Device));
            sb.AppendFormat("<csta:forwardingType>{0}</csta:forwardingType>", Escape(request.ForwardingType));
            sb.AppendFormat("<csta:activateForward>{0}</csta:activateForward>", Escape(request.ActivateForward));
            sb.AppendFormat("<csta:forwardDN>{0}</csta:forwardDN>", Escape(request.ForwardDN));
            sb.AppendLine("</csta:SetForwarding>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// The method name and the emitted element differ: the body element is DirectedPickupCall.
        /// The call to take is given by PickUpCallID and PickUpDeviceID inside callToBePickedUp.
        /// RequestingDevice, the device asking for the call, is written as a sibling after that
        /// wrapper.
        /// </summary>
        public static string DirectPickup(RCCEntity.DirectPickup request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:DirectedPickupCall>");
            sb.AppendLine("<csta:callToBePickedUp>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.PickUpCallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.PickUpDeviceID));
            sb.AppendLine("</csta:callToBePickedUp>");            
            sb.AppendFormat("<csta:requestingDevice>{0}</csta:requestingDevice>", Escape(request.RequestingDevice));
            sb.AppendLine("</csta:DirectedPickupCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Names two calls at a device: heldCall first, then activeCall, each as a callID and
        /// deviceID pair. ReconnectCall writes the same two pairs in the opposite order, so neither
        /// layout should be copied into the other.
        /// </summary>
        public static string TransferCall(RCCEntity.TransferCall request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:TransferCall>");
            sb.AppendLine("<csta:heldCall>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.HeldCallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.HeldDeviceID));
            sb.AppendLine("</csta:heldCall>");
            sb.AppendLine("<csta:activeCall>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.ActiveCallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.ActiveDeviceID));
            sb.AppendLine("</csta:activeCall>");
            sb.AppendLine("</csta:TransferCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Opens a consultation from an existing connection to ConsultedDevice. consultOptions is
        /// fixed text rather than a request field, so every consultation built here asks for
        /// transfer only. Offering another option would need a new request field and a change to
        /// that line.
        /// </summary>
        public static string ConsultationCall(RCCEntity.ConsultationCall request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:ConsultationCall>");
            sb.AppendLine("<csta:existingCall>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            sb.AppendLine("</csta:existingCall>");
            sb.AppendFormat("<csta:consultedDevice>{0}</csta:consultedDevice>", Escape(request.ConsultedDevice));
            sb.AppendLine("<csta:consultOptions>transferOnly</csta:consultOptions>");//transferOnly/conferenceOnly/dual
            sb.AppendLine("</csta:ConsultationCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Takes the active and held pairs from the same kind of properties as TransferCall, but
        /// writes activeCall before heldCall. Keep this order when editing either builder.
        /// </summary>
        public static string ReconnectCall(RCCEntity.ReconnectCall request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:ReconnectCall>");
            sb.AppendLine("<csta:activeCall>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.ActiveCallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.ActiveDeviceID));
            sb.AppendLine("</csta:activeCall>");
            sb.AppendLine("<csta:heldCall>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.HeldCallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.HeldDeviceID));
            sb.AppendLine("</csta:heldCall>");            
            sb.AppendLine("</csta:ReconnectCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// Transfers one active connection straight to TransferredTo, with no consultation step.
        /// transferredTo is written as a sibling after activeCall, outside the callID and deviceID
        /// wrapper.
        /// </summary>
        public static string SingleStepTransferCall(RCCEntity.SingleStepTransferCall request)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:csta=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5\">");
            sb.AppendLine("<SOAP-ENV:Header>");
            sb.AppendFormat("<sessionID xmlns=\"http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID\">{0}</sessionID>", Escape(request.SessionID));
            sb.AppendFormat("<invokeID xmlns=\"http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID\">{0}</invokeID>", Escape(request.InvokeID));
            sb.AppendLine("</SOAP-ENV:Header>");
            sb.AppendLine("<SOAP-ENV:Body>");
            sb.AppendLine("<csta:SingleStepTransferCall>");
            sb.AppendLine("<csta:activeCall>");
            sb.AppendFormat("<csta:callID>{0}</csta:callID>", Escape(request.CallID));
            sb.AppendFormat("<csta:deviceID>{0}</csta:deviceID>", Escape(request.DeviceID));
            sb.AppendLine("</csta:activeCall>");
            sb.AppendFormat("<csta:transferredTo>{0}</csta:transferredTo>", Escape(request.TransferredTo));
            sb.AppendLine("</csta:SingleStepTransferCall>");
            sb.AppendLine("</SOAP-ENV:Body>");
            sb.AppendLine("</SOAP-ENV:Envelope>");
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Shared by every builder. Null stays null, so AppendFormat or concatenation writes
        /// nothing and the element comes out empty. Any other value is turned into text with
        /// ToString, then SecurityElement.Escape replaces &lt;, &gt;, &amp;, double quote and
        /// apostrophe with XML entities; for example, R&amp;D &lt;1&gt; becomes R&amp;amp;D
        /// &amp;lt;1&amp;gt;. Nothing is trimmed, validated or length-limited.
        /// </summary>
        private static string Escape(object value)
        {
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }
    }
}
