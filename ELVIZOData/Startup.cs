/*
 * Configures the OWIN pipeline to accept cross-origin requests from any origin and to serve
 * SignalR hubs.
 */
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.Owin.Cors;
using Owin;
using System.Reflection;
using System.Windows.Forms;

namespace ELVIZOData
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            try
            {
                // 如需如何設定應用程式的詳細資訊，請流覽 http://go.microsoft.com/fwlink/?LinkID=316888
                app.UseCors(CorsOptions.AllowAll);
                app.MapSignalR();
            }
            catch (TargetInvocationException)
            {
                // A TargetInvocationException during setup shows the netsh URL reservation command
                // only while StartServer_Count is zero; otherwise it passes without notice.
                if (SignalAndLog.StartServer_Count == 0)
                {
                    MessageBox.Show("Run -->CMD(Administrator)  'netsh http add urlacl url=http://'GatewayIP:GatewayPort/ user=Everyone'  -->> try to start server again");
                }
            }
        }
    }
}
