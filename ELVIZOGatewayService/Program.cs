/*
 * Runs the process as a Windows service hosting a MainService instance.
 */
using System.ServiceProcess;

namespace ELVIZOGatewayService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new MainService());
        }
    }
}
