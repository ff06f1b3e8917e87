// Stand-in for the OWIN interfaces (Owin.IAppBuilder), Microsoft.Owin.Cors and the MapSignalR
// extension of the SignalR 2 server: the app builder only records what Startup asked for, and
// WebApp.Start serves it.
using System.Collections.Generic;
using Microsoft.Owin.Cors;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class SignalRAppBuilderExtensions
    {
        internal const string SignalRPathKey = "signalr.Path";

        // Serves the hubs under /signalr.
        public static IAppBuilder MapSignalR(this IAppBuilder app)
        {
            app.Properties[SignalRPathKey] = "/signalr";
            return app;
        }
    }

    public static class CorsExtensions
    {
        internal const string CorsKey = "cors.Options";

        // Answers cross-origin requests (Access-Control-Allow-Origin: *).
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            app.Properties[CorsKey] = options;
            return app;
        }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        public static CorsOptions AllowAll { get; } = new CorsOptions();
    }
}
