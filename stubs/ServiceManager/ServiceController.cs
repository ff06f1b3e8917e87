// Stand-in for the Windows service manager's client class, System.ServiceProcess.ServiceController,
// which throws NotImplementedException under Mono on Linux. Compiled into CmGatewayManager.exe only
// when not building on Windows; GatewayRegForm then resolves ServiceController to this class (a type
// of its own namespace wins over its using System.ServiceProcess). It asks the `sc` stand-in
// (stubs/path/sc) for the state and to start and stop the service, as the real class asks the
// service manager. Only the members GatewayRegForm uses are here.
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;

namespace CmGatewayManager
{
    public class ServiceController
    {
        private readonly string serviceName;

        public ServiceController(string name)
        {
            serviceName = name;
        }

        /// <summary>
        /// The current state; a service that is not installed throws InvalidOperationException,
        /// as the real class does.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                string output;
                if (Sc("query", out output) != 0)
                    throw new InvalidOperationException("Service " + serviceName + " was not found on computer '.'.", new Exception(output));
                Match state = Regex.Match(output, @"STATE\s*:\s*(\d+)");
                if (!state.Success)
                    throw new InvalidOperationException("Cannot read the state of service " + serviceName + ": " + output);
                return (ServiceControllerStatus)int.Parse(state.Groups[1].Value);
            }
        }

        public void Start()
        {
            string output;
            if (Sc("start", out output) != 0)
                throw new InvalidOperationException("Cannot start service " + serviceName + " on computer '.'.", new Exception(output));
        }

        public void Stop()
        {
            string output;
            if (Sc("stop", out output) != 0)
                throw new InvalidOperationException("Cannot stop " + serviceName + " service on computer '.'.", new Exception(output));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= end)
                    throw new System.ServiceProcess.TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
        }

        private int Sc(string command, out string output)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("sc", command + " \"" + serviceName + "\"");
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            using (Process process = Process.Start(startInfo))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
