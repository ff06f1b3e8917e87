// Stand-in for the transports and the hub dispatcher of the SignalR 2 server (protocol 1.x/2.x as
// spoken by Microsoft.AspNet.SignalR.Client 2.x): negotiate, connect/reconnect over
// serverSentEvents or longPolling, poll, start, send, abort and ping under /signalr.
// WebSockets are refused (TryWebSockets false).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR
{
    internal sealed class SignalRRequest
    {
        private const int KeepAliveMs = 10000;
        private const int PollTimeoutMs = 60000;

        private readonly Func<bool> stopping;
        private readonly HttpListenerContext context;
        private readonly string basePath;
        private readonly string action;
        private readonly IDictionary<string, object> environment;

        public SignalRRequest(Func<bool> stopping, HttpListenerContext context, string basePath, string action)
        {
            this.stopping = stopping;
            this.context = context;
            this.basePath = basePath;
            this.action = action.ToLowerInvariant();
            environment = new Dictionary<string, object>
            {
                ["owin.RequestMethod"] = context.Request.HttpMethod,
                ["owin.RequestPath"] = context.Request.Url.AbsolutePath,
                ["server.RemoteIpAddress"] = context.Request.RemoteEndPoint.Address.ToString(),
                ["server.RemotePort"] = context.Request.RemoteEndPoint.Port.ToString(),
                ["server.LocalIpAddress"] = context.Request.LocalEndPoint.Address.ToString(),
                ["server.LocalPort"] = context.Request.LocalEndPoint.Port.ToString(),
            };
        }

        private string Query(string name) => context.Request.QueryString[name];

        public void Process()
        {
            switch (action)
            {
                case "negotiate":
                    Negotiate();
                    break;
                case "connect":
                case "reconnect":
                case "poll":
                    Transport();
                    break;
                case "send":
                    Send();
                    break;
                // start is answered without looking at the connection token, which SignalR checks
                // before answering.
                case "start":
                    WriteText("{\"Response\":\"started\"}");
                    break;
                case "ping":
                    WriteText("{\"Response\":\"pong\"}");
                    break;
                case "abort":
                    Connection connection = ConnectionRegistry.Find(Query("connectionToken"));
                    if (connection != null)
                        HubDispatcher.Disconnect(connection, true);
                    WriteText("");
                    break;
                default:
                    WriteText("Unknown SignalR request.", "text/plain", 404);
                    break;
            }
        }

        private void Negotiate()
        {
            string id = Guid.NewGuid().ToString();
            // ConnectionToken is the same plain GUID as ConnectionId here, while SignalR hands out
            // a protected token that differs from the id; TryWebSockets is always false.
            var answer = new JObject
            {
                ["Url"] = basePath,
                ["ConnectionToken"] = id,
                ["ConnectionId"] = id,
                ["KeepAliveTimeout"] = KeepAliveMs * 2 / 1000.0,
                ["DisconnectTimeout"] = ConnectionRegistry.DisconnectTimeout.TotalSeconds,
                ["ConnectionTimeout"] = 110.0,
                ["TryWebSockets"] = false,
                ["ProtocolVersion"] = Query("clientProtocol") ?? "1.2",
                ["TransportConnectTimeout"] = 5.0,
                ["LongPollDelay"] = 0.0,
            };
            WriteText(answer.ToString(Formatting.None));
        }

        // The connection named by connectionToken (the token is the connection id); a token of an
        // earlier server run in this process (a client reconnecting after a restart) is taken again.
        private Connection ResolveConnection(out bool added)
        {
            added = false;
            Guid id;
            if (!Guid.TryParse(Query("connectionToken") ?? "", out id))
                return null;
            // Any well-formed GUID token is accepted and, when no connection has it, becomes a new
            // connection, even for send or poll, whereas SignalR rejects a token it cannot
            // unprotect.
            return ConnectionRegistry.GetOrAdd(new Connection(id.ToString(), HubNames(), environment), out added);
        }

        private string[] HubNames()
        {
            try
            {
                // Names that match no hub class are kept and later skipped, whereas SignalR fails
                // the request when connectionData names a hub it cannot resolve.
                return JArray.Parse(Query("connectionData") ?? "[]")
                    .OfType<JObject>()
                    .Select(hub => (string)hub.GetValue("Name", StringComparison.OrdinalIgnoreCase))
                    .Where(name => name != null)
                    .ToArray();
            }
            catch (JsonException)
            {
                return new string[0];
            }
        }

        private void Transport()
        {
            string transport = Query("transport");
            bool sse = transport == "serverSentEvents";
            bool added;
            Connection connection = ResolveConnection(out added);
            if (connection == null || (!sse && transport != "longPolling"))
            {
                WriteText("Protocol error: unknown transport or connection token.", "text/plain", 400);
                return;
            }
            connection.Environment = environment;

            long cursor;
            if (action == "connect" || !long.TryParse(Query("messageId"), out cursor))
                cursor = connection.Cursor;
            if (sse)
                ServerSentEvents(connection, cursor);
            else
                LongPolling(connection, cursor);
        }

        private void ServerSentEvents(Connection connection, long cursor)
        {
            HttpListenerResponse response = context.Response;
            int version = connection.BeginTransport();
            try
            {
                response.ContentType = "text/event-stream";
                response.SendChunked = true;
                response.AddHeader("Cache-Control", "no-cache");
                Stream stream = response.OutputStream;
                WriteEvent(stream, "initialized");
                if (action == "connect")
                {
                    // OnConnected runs before the client's Start completes; its messages follow the init.
                    HubDispatcher.Connected(connection);
                    WriteEvent(stream, "{\"C\":\"" + cursor + "\",\"S\":1,\"M\":[]}");
                }
                else
                {
                    HubDispatcher.Reconnected(connection);
                }

                List<string> messages;
                while (connection.Wait(version, ref cursor, KeepAliveMs, stopping, out messages))
                    WriteEvent(stream, messages.Count == 0 ? "{}" : Frame(cursor, messages));
                response.Close();
            }
            catch (Exception)
            {
                response.Abort();
            }
            finally
            {
                connection.EndTransport();
            }
        }

        private static void WriteEvent(Stream stream, string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes("data: " + data + "\n\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private void LongPolling(Connection connection, long cursor)
        {
            int version = connection.BeginTransport();
            try
            {
                if (action == "connect")
                {
                    HubDispatcher.Connected(connection);
                    WriteText("{\"C\":\"" + cursor + "\",\"S\":1,\"M\":[]}");
                    return;
                }
                if (action == "reconnect")
                    HubDispatcher.Reconnected(connection);

                List<string> messages;
                connection.Wait(version, ref cursor, PollTimeoutMs, stopping, out messages);
                WriteText(connection.Closed ? "{\"D\":1,\"M\":[]}" : Frame(cursor, messages));
            }
            finally
            {
                connection.EndTransport();
            }
        }

        private static string Frame(long cursor, List<string> messages)
        {
            return "{\"C\":\"" + cursor + "\",\"M\":[" + string.Join(",", messages) + "]}";
        }

        private void Send()
        {
            bool added;
            Connection connection = ResolveConnection(out added);
            if (connection == null)
            {
                WriteText("Protocol error: unknown connection token.", "text/plain", 400);
                return;
            }
            connection.Environment = environment;

            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string data = body.Split('&')
                .Where(field => field.StartsWith("data=", StringComparison.Ordinal))
                .Select(field => WebUtility.UrlDecode(field.Substring(5)))
                .FirstOrDefault();
            WriteText(data == null ? "" : HubDispatcher.Invoke(connection, environment, data));
        }

        private void WriteText(string text, string contentType = "application/json; charset=UTF-8", int status = 200)
        {
            HttpListenerResponse response = context.Response;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.AddHeader("Cache-Control", "no-cache");
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    // Finds hubs and hub methods by name and runs them, one hub instance per call.
    internal static class HubDispatcher
    {
        private static readonly Dictionary<string, Type> hubs = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void Connected(Connection connection)
        {
            RunEvent(connection, hub => hub.OnConnected());
        }

        public static void Reconnected(Connection connection)
        {
            RunEvent(connection, hub => hub.OnReconnected());
        }

        public static void Disconnect(Connection connection, bool stopCalled)
        {
            if (!connection.Close())
                return;
            ConnectionRegistry.Remove(connection);
            RunEvent(connection, hub => hub.OnDisconnected(stopCalled));
        }

        private static void RunEvent(Connection connection, Func<Hub, Task> handler)
        {
            foreach (string name in connection.Hubs)
            {
                Type type = FindHub(name);
                if (type == null)
                    continue;
                try
                {
                    handler(CreateHub(type, connection.Id, connection.Environment))?.Wait();
                }
                catch (Exception e)
                {
                    Trace.TraceError("SignalR hub " + type.Name + " event failed: " + e);
                }
            }
        }

        // data: {"H":hub,"M":method,"A":[args],"I":id}; answers {"I":id,"R":result} or {"I":id,"E":error}.
        public static string Invoke(Connection connection, IDictionary<string, object> environment, string data)
        {
            var answer = new JObject();
            try
            {
                // Caller state ("S") in the invocation is ignored and no "S" is sent back, unlike
                // SignalR.
                JObject invocation = JObject.Parse(data);
                answer["I"] = invocation["I"];
                string hubName = (string)invocation["H"];
                string methodName = (string)invocation["M"];
                JArray args = invocation["A"] as JArray ?? new JArray();

                Type type = FindHub(hubName);
                if (type == null)
                    throw new InvalidOperationException("'" + hubName + "' Hub could not be resolved.");
                // Methods are matched on name, in any case, and argument count only; a
                // [HubMethodName] attribute, which SignalR honors, has no effect here.
                MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase)
                        && m.DeclaringType.IsSubclassOf(typeof(Hub))
                        && m.GetParameters().Length == args.Count);
                if (method == null)
                    throw new InvalidOperationException("'" + methodName + "' method could not be resolved on hub '" + hubName + "'.");

                ParameterInfo[] parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    values[i] = args[i].ToObject(parameters[i].ParameterType);

                object result = method.Invoke(CreateHub(type, connection.Id, environment), values);
                Type returnType = method.ReturnType;
                if (result is Task task)
                {
                    task.Wait();
                    result = returnType.IsGenericType ? returnType.GetProperty("Result").GetValue(task) : null;
                    returnType = returnType.IsGenericType ? returnType.GetGenericArguments()[0] : typeof(void);
                }
                if (returnType != typeof(void))
                    answer["R"] = result == null ? JValue.CreateNull() : JToken.FromObject(result);
            }
            catch (Exception e)
            {
                while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                    e = e.InnerException;
                // The exception's own message always goes to the client, whereas SignalR sends it
                // only with detailed errors on or for a HubException, and a generic message
                // otherwise.
                answer["E"] = e.Message;
            }
            return answer.ToString(Formatting.None);
        }

        private static Hub CreateHub(Type type, string connectionId, IDictionary<string, object> environment)
        {
            var hub = (Hub)Activator.CreateInstance(type);
            hub.Context = new HubCallerContext(new ServerRequest(environment), connectionId);
            hub.Clients = new HubConnectionContext(type.Name, connectionId);
            return hub;
        }

        private static Type FindHub(string name)
        {
            if (name == null)
                return null;
            lock (hubs)
            {
                Type type;
                if (!hubs.TryGetValue(name, out type))
                {
                    // Assemblies may have been loaded since the last look.
                    hubs.Clear();
                    // Keys are class names, so a [HubName] attribute has no effect, and of two hub
                    // classes with one name in different namespaces only the last found stays;
                    // SignalR throws on duplicate hub names.
                    foreach (Type hub in AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypeScan.LoadableTypes)
                        .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(Hub))))
                        hubs[hub.Name] = hub;
                    hubs.TryGetValue(name, out type);
                }
                return type;
            }
        }
    }

    internal static class TypeScan
    {
        public static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            if (assembly.IsDynamic)
                return Enumerable.Empty<Type>();
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
