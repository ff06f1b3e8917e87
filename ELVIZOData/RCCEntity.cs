// These are the request, response and event entities that travel as JSON between the clients and
// the gateway. Clients send a request whose "Name" is the full type name (for example
// "RCCEntity.MakeCall"), and it is deserialized to that type. The gateway fills responses and
// events and serializes them back to the client with Newtonsoft JSON. Keep them plain: public
// string properties with get and set, and no constructor logic.
using System.Collections.Generic;

namespace RCCEntity
{
    /// <summary>
    /// Base of every entity. Name holds the full type name, which tells the receiver what the
    /// JSON is.
    /// </summary>
    public class EntityBase
    {
        /// <summary>
        /// For requests this is resolved with Assembly.GetType, so it must be namespace-qualified.
        /// "RCCEntity.HoldCall" is found, but "HoldCall" is not.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Base of every request. The gateway sets SessionID and InvokeID before it builds the XML.
    /// </summary>
    public class RequestBase : EntityBase
    {
        /// <summary>
        /// Whatever the client sends here is overwritten, so clients may leave both fields empty.
        /// </summary>
        public string SessionID { get; set; }
        public string InvokeID { get; set; }
    }

    #region Requests

    /// <summary>
    /// A request type is only handled when ELVIZORequestMessage has a static method of the same
    /// name taking it. Otherwise it is logged as NotImplemented and nothing goes to the CM.
    /// </summary>
    public class MakeCall : RequestBase
    {
        public string CallingDevice { get; set; }
        public string CalledDirectoryNumber { get; set; }
    }

    public class AnswerCall : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class ClearConnection : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class HoldCall : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class RetrieveCall : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class DeflectCall : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string NewDestination { get; set; }
    }

    /// <summary>
    /// GetDoNotDisturb and GetForwarding call the device "Device", while SetDoNotDisturb uses
    /// "DeviceID". The JSON keys follow the property names, so clients must send each one as
    /// spelled here.
    /// </summary>
    public class GetDoNotDisturb : RequestBase
    {
        public string Device { get; set; }
    }

    public class SetDoNotDisturb : RequestBase
    {
        public string DeviceID { get; set; }
        public string DoNotDisturbOn { get; set; }
    }

    public class GetForwarding : RequestBase
    {
        public string Device { get; set; }
    }

    public class SetForwarding : RequestBase
    {
        public string Device { get; set; }
        public string ForwardingType { get; set; }
        public string ActivateForward { get; set; }
        public string ForwardDN { get; set; }
    }

    public class DirectPickup : RequestBase
    {
        public string PickUpCallID { get; set; }
        public string PickUpDeviceID { get; set; }
        public string RequestingDevice { get; set; }
    }

    public class TransferCall : RequestBase
    {
        public string HeldCallID { get; set; }
        public string HeldDeviceID { get; set; }
        public string ActiveCallID { get; set; }
        public string ActiveDeviceID { get; set; }
    }

    public class ConsultationCall : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string ConsultedDevice { get; set; }
    }

    public class ReconnectCall : RequestBase
    {
        public string ActiveCallID { get; set; }
        public string ActiveDeviceID { get; set; }
        public string HeldCallID { get; set; }
        public string HeldDeviceID { get; set; }
    }

    public class SingleStepTransferCall : RequestBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string TransferredTo { get; set; }
    }

    #endregion

    #region Responses

    /// <summary>
    /// Responses derive from EntityBase and carry no invokeID. The gateway finds the device from
    /// the invokeID it kept when sending the request.
    /// </summary>
    public class MakeCallResponse : EntityBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class ConsultationCallResponse : EntityBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class TransferCallResponse : EntityBase
    {
        public string CallID { get; set; }
        public string DeviceID { get; set; }
    }

    public class GetDoNotDisturbResponse : EntityBase
    {
        public string DoNotDisturbOn { get; set; }
    }

    public class FaultResponse : EntityBase
    {
        public string Detail { get; set; }
    }

    public class GetForwardingResponse : EntityBase
    {
        public string ForwardingType { get; set; }
        public string ForwardStatus { get; set; }
        public string ForwardDN { get; set; }
    }

    public class ConferencedEventResponse : EntityBase
    {
        public string Device { get; set; }
        public string OrgCall_ID { get; set; }
        public string NewCall_ID { get; set; }
    }

    #endregion

    #region Events

    /// <summary>
    /// Event types end in "Event", and that suffix is what makes the gateway skip the invokeID
    /// lookup and log them as events. The entity names should match the XML element names so that
    /// pattern holds.
    /// </summary>
    public class OriginatedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string CallingDevice { get; set; }
        public string CalledDevice { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class ServiceInitiatedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string DeviceIdentifier { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class OutOfServiceEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string DeviceID { get; set; }
        public string Cause { get; set; }
    }

    public class BackInServiceEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string DeviceID { get; set; }
        public string Cause { get; set; }
    }

    public class DeliveredEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string AlertingDevice { get; set; }
        public string CallingDevice { get; set; }
        public string CalledDevice { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class EstablishedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string AnsweringDevice { get; set; }
        public string CallingDevice { get; set; }
        public string CalledDevice { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class FailedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string FailingDevice { get; set; }
        public string CallingDevice { get; set; }
        public string CalledDevice { get; set; }
        public string Cause { get; set; }
    }

    public class ConnectionClearedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string ReleasingDevice { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class HeldEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string HoldingDevice { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class RetrievedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string RetrievingDevice { get; set; }
        public string Cause { get; set; }
    }

    /// <summary>
    /// One connection that results from a transfer: the callID and deviceID pair of a
    /// connectionListItem.
    /// </summary>
    public class NewConnection
    {
        public string DeviceID { get; set; }
        public string CallID { get; set; }
    }

    public class TransferedEvent : EntityBase
    {
        public TransferedEvent()
        {
            // The response parser adds to this list without creating it.
            TransferredConnections = new List<NewConnection>();
        }

        public string MonitorCrossRefID { get; set; }
        public string PrimaryOldCallID { get; set; }
        public string PrimaryOldCallDeviceID { get; set; }
        public string SecondaryOldCallID { get; set; }
        public string SecondaryOldCallDeviceID { get; set; }
        public string TransferringDevice { get; set; }
        public string TransferredToDevice { get; set; }
        /// <summary>
        /// This starts empty rather than null, so a transfer without connection items yields an
        /// empty list.
        /// </summary>
        public List<NewConnection> TransferredConnections { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class DivertedEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string CallID { get; set; }
        public string DeviceID { get; set; }
        public string DivertingDevice { get; set; }
        public string NewDestination { get; set; }
        public string CallingDevice { get; set; }
        public string CalledDevice { get; set; }
        public string LocalConnectionInfo { get; set; }
        public string Cause { get; set; }
    }

    public class DoNotDisturbEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string DeviceID { get; set; }
        public string DoNotDisturbOn { get; set; }
    }

    /// <summary>
    /// ForwardingEvent carries the target as ForwardTo, while GetForwardingResponse uses ForwardDN.
    /// Clients read each under its own name.
    /// </summary>
    public class ForwardingEvent : EntityBase
    {
        public string MonitorCrossRefID { get; set; }
        public string DeviceID { get; set; }
        public string CallID { get; set; }
        public string ForwardingType { get; set; }
        public string ForwardStatus { get; set; }
        public string ForwardTo { get; set; }
    }

    #endregion
}
