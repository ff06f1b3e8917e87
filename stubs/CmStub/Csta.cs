// Stand-in for the call manager (CSTA server) that the gateway connects to. It is NOT the real
// switch: it only answers the gateway's CSTA XML requests and plays events from a small model.

using System.Linq;
using System.Xml.Linq;

namespace CmStub
{
    /// <summary>Namespaces and element builders of the CSTA XML the stand-in speaks.</summary>
    static class Csta
    {
        public static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Ns = "http://www.ecma-international.org/standards/ecma-323/csta/ed5";
        public static readonly XNamespace InvokeNs = "http://www.ecma-international.org/standards/ecma-323/csta/ed5/invokeID";
        public static readonly XNamespace SessionNs = "http://www.ecma-international.org/standards/ecma-354/appl_session/sessionID";
        public static readonly XNamespace Appl = "http://www.ecma-international.org/standards/ecma-354/appl_session";

        /// <summary>An element in the csta ed5 namespace.</summary>
        public static XElement E(string name, params object[] content)
        {
            return new XElement(Ns + name, content);
        }

        /// <summary>A ConnectionID: the callID and deviceID pair inside an element of the given name.</summary>
        public static XElement ConnectionId(string name, string callId, string deviceId)
        {
            return E(name, E("callID", callId), E("deviceID", deviceId));
        }

        /// <summary>A SOAP envelope; the header carries the invokeID when there is one (events have none).</summary>
        public static XElement Envelope(string invokeId, XElement body)
        {
            return new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "SOAP-ENV", Soap.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "csta", Ns.NamespaceName),
                new XElement(Soap + "Header", invokeId == null ? null : new XElement(InvokeNs + "invokeID", invokeId)),
                new XElement(Soap + "Body", body));
        }

        /// <summary>A SOAP fault answering the request with the given invokeID; detail holds the reason.</summary>
        public static XElement Fault(string invokeId, string reason)
        {
            return Envelope(invokeId, new XElement(Soap + "Fault",
                new XElement("faultcode", "SOAP-ENV:Client"),
                new XElement("faultstring", reason),
                new XElement(Soap + "detail", reason)));
        }

        /// <summary>An element of the application session protocol (appl_session default namespace).</summary>
        public static XElement Session(string name, params object[] content)
        {
            return new XElement(Appl + name, content);
        }

        /// <summary>The text of a message as it goes on the wire.</summary>
        public static string Text(XElement root)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The trimmed text at a path of csta children below an element, or null.</summary>
        public static string Value(XElement element, params string[] path)
        {
            XElement e = element;
            foreach (string name in path)
            {
                e = e?.Element(Ns + name);
            }
            return e?.Value.Trim();
        }
    }
}
