// Stand-in for the OWIN self-host (Microsoft.Owin.Hosting.WebApp with the HttpListener server):
// finds the Startup class, lets it configure the app, and serves the result on
// System.Net.HttpListener, one thread per request.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using Microsoft.AspNet.SignalR;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        // url: "http://host:port". Throws TargetInvocationException when the listener cannot start,
        // as the OWIN host does (it creates its server by reflection).
        public static IDisposable Start(string url)
        {
            MethodInfo configuration = FindStartup();
            if (configuration == null)
                throw new EntryPointNotFoundException("No class Startup with a public Configuration(IAppBuilder) method is loaded.");

            var app = new AppBuilder();
            configuration.Invoke(Activator.CreateInstance(configuration.DeclaringType), new object[] { app });

            object signalRPath;
            app.Properties.TryGetValue(SignalRAppBuilderExtensions.SignalRPathKey, out signalRPath);
            var server = new HttpServer(url.TrimEnd('/') + "/", (string)signalRPath, app.Properties.ContainsKey(CorsExtensions.CorsKey));
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                server.Dispose();
                throw new TargetInvocationException(e);
            }
            return server;
        }

        private static MethodInfo FindStartup()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in TypeScan.LoadableTypes(assembly))
                {
                    if (type.Name != "Startup" || type.IsAbstract)
                        continue;
                    MethodInfo method = type.GetMethod("Configuration", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(IAppBuilder) }, null);
                    if (method != null)
                        return method;
                }
            }
            return null;
        }
    }

    internal sealed class AppBuilder : IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }

    internal sealed class HttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string signalRPath;
        private readonly bool cors;
        private Thread acceptThread;
        private volatile bool stopping;

        public HttpServer(string prefix, string signalRPath, bool cors)
        {
            listener.Prefixes.Add(prefix);
            this.signalRPath = signalRPath;
            this.cors = cors;
        }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "HttpServer accept" };
            acceptThread.Start();
        }

        public void Dispose()
        {
            if (stopping)
                return;
            stopping = true;
            ConnectionRegistry.WakeAll();
            try
            {
                listener.Close();
            }
            catch (Exception)
            {
            }
            if (acceptThread != null && acceptThread != Thread.CurrentThread)
                acceptThread.Join(5000);
        }

        private void AcceptLoop()
        {
            while (!stopping)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    if (stopping)
                        return;
                    continue;
                }
                new Thread(() => Handle(context)) { IsBackground = true, Name = "HttpServer request" }.Start();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                if (cors)
                {
                    response.AddHeader("Access-Control-Allow-Origin", "*");
                    if (context.Request.HttpMethod == "OPTIONS")
                    {
                        response.AddHeader("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                        string headers = context.Request.Headers["Access-Control-Request-Headers"];
                        if (!string.IsNullOrEmpty(headers))
                            response.AddHeader("Access-Control-Allow-Headers", headers);
                        response.StatusCode = 204;
                        response.Close();
                        return;
                    }
                }
                string path = context.Request.Url.AbsolutePath;
                // A path counts as SignalR when it merely begins with the SignalR path, so
                // "/signalrx" is routed here as well; the real MapSignalR goes through OWIN's Map,
                // which matches only whole path segments.
                if (signalRPath != null && path.StartsWith(signalRPath, StringComparison.OrdinalIgnoreCase))
                {
                    new SignalRRequest(() => stopping, context, signalRPath, path.Substring(signalRPath.Length).Trim('/')).Process();
                    return;
                }
                response.StatusCode = 404;
                response.Close();
            }
            catch (Exception)
            {
                try
                {
                    response.Abort();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
