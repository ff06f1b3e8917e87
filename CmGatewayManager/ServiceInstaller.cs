using System;
using System.Diagnostics;

namespace CmGatewayManager
{
    /// <summary>
    /// Registers the gateway service with the service manager and removes it again, through the
    /// service manager's own command (sc).
    /// </summary>
    public class ServiceInstaller
    {
        /// <summary>
        /// 서비스 설치: registers the program at path as an automatically started service.
        /// </summary>
        public void InstallService(string path, string name, string displayName)
        {
            RunSc("create \"" + name + "\" binPath= \"" + path + "\" DisplayName= \"" + displayName + "\" start= auto");
        }

        /// <summary>
        /// 서비스 삭제
        /// </summary>
        public void UnInstallService(string name)
        {
            RunSc("delete \"" + name + "\"");
        }

        /// <summary>
        /// Runs sc and throws with its message when it fails, so the caller shows that message.
        /// </summary>
        private static void RunSc(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("sc", arguments);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;

            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(output.Trim());
            }
        }
    }
}
