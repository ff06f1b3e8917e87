// Stand-in for the hub API of the SignalR 2 server (Microsoft.AspNet.SignalR.Hub, GlobalHost,
// HubCallerContext, the hub contexts): hubs call clients through dynamic proxies that queue
// {H, M, A} messages on the connections' message buffers.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using Newtonsoft.Json;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// Unlike SignalR's Hub, this class has no Groups property and does not implement IDisposable,
    /// so hub instances are never disposed.
    /// </summary>
    public abstract class Hub
    {
        // Set by the server on each new instance (one instance per invocation).
        public HubCallerContext Context { get; internal set; }

        public IHubCallerConnectionContext<dynamic> Clients { get; internal set; }

        public virtual Task OnConnected()
        {
            return Task.FromResult(0);
        }

        public virtual Task OnDisconnected(bool stopCalled)
        {
            return Task.FromResult(0);
        }

        public virtual Task OnReconnected()
        {
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// SignalR's HubCallerContext also offers User, Headers, QueryString and RequestCookies; only
    /// Request and ConnectionId exist here.
    /// </summary>
    public class HubCallerContext
    {
        public HubCallerContext(IRequest request, string connectionId)
        {
            Request = request;
            ConnectionId = connectionId;
        }

        public string ConnectionId { get; }

        public IRequest Request { get; }
    }

    public interface IRequest
    {
        // OWIN environment of the HTTP request ("server.RemoteIpAddress", ...).
        IDictionary<string, object> Environment { get; }
    }

    public static class GlobalHost
    {
        public static IConnectionManager ConnectionManager { get; } = new ConnectionManager();
    }

    internal sealed class ServerRequest : IRequest
    {
        public ServerRequest(IDictionary<string, object> environment)
        {
            Environment = environment;
        }

        public IDictionary<string, object> Environment { get; }
    }

    internal sealed class ConnectionManager : IConnectionManager
    {
        public IHubContext GetHubContext<T>() where T : Hub
        {
            // The hub name is always the class name here, while SignalR takes it from a [HubName]
            // attribute when the class has one.
            return new HubContext(typeof(T).Name);
        }
    }

    internal sealed class HubContext : IHubContext
    {
        public HubContext(string hubName)
        {
            Clients = new HubConnectionContext(hubName, null);
        }

        public IHubConnectionContext<dynamic> Clients { get; }
    }

    internal sealed class HubConnectionContext : IHubCallerConnectionContext<object> // <object> is <dynamic> at run time
    {
        private readonly string hubName;
        private readonly string callerId;

        public HubConnectionContext(string hubName, string callerId)
        {
            this.hubName = hubName;
            this.callerId = callerId;
        }

        public dynamic All => new ClientProxy(hubName, () => ConnectionRegistry.WithHub(hubName));

        public dynamic Caller => Client(callerId);

        public dynamic Client(string connectionId)
        {
            return Clients(new[] { connectionId });
        }

        public dynamic Clients(IList<string> connectionIds)
        {
            return new ClientProxy(hubName, () => connectionIds.Select(ConnectionRegistry.Find).Where(c => c != null));
        }
    }

    // Any method called on it becomes a hub message to the target connections.
    internal sealed class ClientProxy : DynamicObject
    {
        private readonly string hubName;
        private readonly Func<IEnumerable<Connection>> targets;

        public ClientProxy(string hubName, Func<IEnumerable<Connection>> targets)
        {
            this.hubName = hubName;
            this.targets = targets;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            string message = JsonConvert.SerializeObject(new { H = hubName, M = binder.Name, A = args });
            foreach (Connection connection in targets().ToList())
                connection.Enqueue(message);
            result = Task.FromResult(0);
            return true;
        }
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IConnectionManager
    {
        IHubContext GetHubContext<T>() where T : Hub;
    }

    public interface IHubContext
    {
        IHubConnectionContext<dynamic> Clients { get; }
    }

    public interface IHubConnectionContext<T>
    {
        T All { get; }

        T Client(string connectionId);

        T Clients(IList<string> connectionIds);
    }

    public interface IHubCallerConnectionContext<T> : IHubConnectionContext<T>
    {
        T Caller { get; }
    }
}
