/*
 * Runs an upgrade install. Settings come from sections of upgrade.ini beside the executable, and a
 * registry lookup by product code finds where an earlier version is installed. If one exists, the
 * user confirms, the listed config files are copied into cfg_bak, and the earlier version is
 * uninstalled through a hidden command shell. Then upgrade.dat is copied to upgrade.exe, which is
 * run and waited on, then deleted, and the saved config files are copied back. Backup must run
 * before uninstall and restore after upgrade.exe exits, since both use the same cfg_bak folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;

namespace setup
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A missing section leaves the title and product code empty and the kill and backup
            // lists as empty arrays, so the later loops do nothing.
            string strTitle = string.Empty;
            string strPreProductCode = string.Empty;
            string[] KillProcesses = new string[0];
            string[] BackupFiles = new string[0];
            string[] strArray = ReadIniFile("[ProductName]");
            // The title and product code are taken only from a section with exactly one line; a
            // section with two or more lines leaves them empty.
            if (strArray.Length == 1)
                strTitle = strArray[0];
            strArray = ReadIniFile("[PreProductCode]");
            if (strArray.Length == 1)
                strPreProductCode = strArray[0];

            strArray = ReadIniFile("[KillProcesses]");
            if (strArray.Length > 0)
                KillProcesses = strArray;

            strArray = ReadIniFile("[BackupFiles]");
            if (strArray.Length > 0)
                BackupFiles = strArray;


            // A null or empty result means no earlier version was found, so the prompt, backup and
            // uninstall are skipped. Directory.Exists is then false for this path, so no restore
            // happens either.
            string path = ExistPreVersion(strPreProductCode);
            if (!string.IsNullOrEmpty(path))
            {
                DialogResult ret = MessageBox.Show("This setup will perform an updrade of '" + strTitle + "'. Do you want to continue?", strTitle + " - InstallShield Wizard", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (ret == DialogResult.No)
                    return;
                // Backup runs before uninstall so the config files are copied while they still
                // exist in the install folder.
                if (Directory.Exists(path))
                    BackupPreVersionConfigFiles(path, BackupFiles, true);
                UninstallPreVersion(strPreProductCode, KillProcesses);
            }
            try
            {
                // Copy failures are ignored, so the wait loop below depends on an upgrade.exe
                // already being present.
                if (File.Exists(Application.StartupPath + "\\upgrade.dat"))
                    File.Copy(Application.StartupPath + "\\upgrade.dat", Application.StartupPath + "\\upgrade.exe", true);
            }
            catch
            {
            }
            // Polls up to 500 times at 100 ms, about 50 seconds, for upgrade.exe. If it never
            // appears, the program ends without running it or restoring config files.
            for (int wait = 500; wait > 0; wait--)
            {
                Thread.Sleep(100);					
                if (File.Exists(Application.StartupPath + "\\upgrade.exe"))
                {
                    Process.Start(Application.StartupPath + "\\upgrade.exe").WaitForExit();
                    // The delete is retried up to 20 times, 100 ms apart, because the file may
                    // stay locked just after exit. A failed delete continues the loop, and a
                    // successful one breaks out.
                    for (int i = 20; i > 0; i--)
                    {
                        Thread.Sleep(100);
                        if (File.Exists(Application.StartupPath + "\\upgrade.exe"))
                        {
                            try
                            {
                                File.Delete(Application.StartupPath + "\\upgrade.exe");
                            }
                            catch
                            {
                                continue;
                            }
                            break;
                        }
                    }
                    if (Directory.Exists(path))
                        BackupPreVersionConfigFiles(path, BackupFiles, false);
                    break;
                }
            }
        }

        /// <summary>
        /// With bBackup true, copies each listed file from the install folder into cfg_bak; with
        /// false, copies them back and then removes cfg_bak. Each copy has its own try, so one
        /// failure does not stop the rest.
        /// </summary>
        static void BackupPreVersionConfigFiles(string path, string[] backupFiles, bool bBackup)
        {
            string rootPath = path + @"\";
            // Appending a backslash and collapsing doubles leaves one separator: "C:\App\" becomes
            // "C:\App\\" and then "C:\App\".
            rootPath = rootPath.Replace(@"\\", @"\");
            string bakPath = path + @"cfg_bak\";
            if (bBackup)
            {
                try
                {
                    Directory.CreateDirectory(bakPath);
                    foreach (var item in backupFiles)
                    {
                        try
                        {
                            File.Copy(rootPath + item, bakPath + item, true);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                bool restored = true;
                foreach (var item in backupFiles)
                {
                    try
                    {
                        File.Copy(bakPath + item, rootPath + item, true);
                    }
                    catch
                    {
                        // A file that was never backed up has nothing to restore.
                        if (File.Exists(bakPath + item))
                            restored = false;
                    }
                }

                // Pause briefly before removing the backup folder after the copies; it is kept
                // when a file could not be restored, and any failure to delete it is ignored.
                Thread.Sleep(300);
                try
                {
                    if (restored)
                        Directory.Delete(bakPath, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns false for null or empty text, or for text with any listed character, which cmd
        /// treats as an operator, quote, variable marker, group or line break. Callers skip such
        /// values instead of writing them to the shell.
        /// </summary>
        static bool IsSafeCommandArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            return value.IndexOfAny(new char[] { '&', '|', '<', '>', '^', '"', '%', '(', ')', '\r', '\n' }) < 0;
        }

        /// <summary>
        /// Commands written to cmd's standard input run in order. Every listed process is ended
        /// before the uninstall starts. Any exception is swallowed, so Main goes on to the upgrade
        /// even if the uninstall fails.
        /// </summary>
        static void UninstallPreVersion(string productCode, string[] killProcesses)
        {
            try
            {
                // 创建启动对象
                ProcessStartInfo start = new ProcessStartInfo();
                Process p = new Process();
                // 设置运行命令行文件名
                start.FileName = "cmd";
                // 声明隐藏运行命令行方式
                start.WindowStyle = ProcessWindowStyle.Hidden;
                // 不创建新窗口
                start.CreateNoWindow = true;

                // 候才能重定向 StandardOutput
                start.UseShellExecute = false;
                // 重定向标准输出
                start.RedirectStandardOutput = true;
                // 重定向输入
                start.RedirectStandardInput = true;
                // 重定向错误信息
                start.RedirectStandardError = true;

                p.EnableRaisingEvents = false;
                p.StartInfo = start;
                
                // 启动进程
                p.Start();

                // 关闭相关进程
                foreach (var kp in killProcesses)
                {
                    if (!IsSafeCommandArgument(kp))
                        continue;
                    // /F forces termination and /IM matches by image name, so every running
                    // instance with that name is ended.
                    p.StandardInput.Write("TASKKILL.exe /F /IM " + kp + Environment.NewLine); 
                }
                // msiexec /x removes the product with this code, and /qn shows no user interface.
                if (!string.IsNullOrEmpty(productCode) && IsSafeCommandArgument(productCode))
                    p.StandardInput.Write("msiexec.exe /x " + productCode + " /qn" + Environment.NewLine);
                // Closing standard input lets cmd exit after the last command. Reading standard
                // output to the end before WaitForExit keeps cmd from stalling on a full output
                // pipe.
                p.StandardInput.Close();
                //阻塞式
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }
            catch
            {
            }
        }


		
		/// <summary>
		/// 读取指定节点信息
		/// </summary>
		/// <param name="name">节点名称</param>
		public static string[] ReadIniFile(string name)
		{
			// Collects the lines after the line equal to name, such as "[KillProcesses]", up to
			// the next line whose trimmed text starts with '['. A missing file gives an empty
			// array, and a read error gives the lines gathered so far.
			List<string> lists = new List<string>();

			string FilePath = Application.StartupPath + "\\upgrade.ini";
			if (!File.Exists(FilePath))
				return new string[] {} ;
			TextReader Reader = null;
			try
			{
				Reader = new StreamReader(FilePath, System.Text.Encoding.ASCII);
				bool bInSection = false;

				while (true)
				{
					string line = Reader.ReadLine();
					if (line == null)
						break;
					if (line.Trim() == string.Empty)
					{
						continue;
					}
					else
					{
						// The header must match exactly, without trimming, so "[ProductName] "
						// with a trailing space is not found. Only the first matching section is
						// read.
						if ((!bInSection) && (name == line))
						{
							bInSection = true;
							continue;
						}
						
						if ((bInSection) && (line.Trim()[0] == '['))
						{
							bInSection = false;
							break;
						}
						
 
						if (bInSection)
						{
							// Kept lines are not trimmed, so surrounding spaces become part of a
							// process or file name.
							if (line != string.Empty)
								lists.Add(line);
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				if (Reader != null)
					Reader.Close();
				Reader = null;
			}

			return lists.ToArray();
		}

        public static string ExistPreVersion(string productCode)
        {
            RegistryKey uninstallNode = Registry.LocalMachine;
            RegistryKey oSubKey = null;
            try
            {
                oSubKey = uninstallNode.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + productCode);
                if (oSubKey != null)
                {
                    // Convert.ToString turns a missing InstallLocation value into an empty string,
                    // which Main treats as no earlier version.
                    return Convert.ToString(oSubKey.GetValue("InstallLocation"));
                }
                return null;
            }
            catch
            {
                // Any registry error is reported the same as no earlier version.
                return null;
            }
            finally
            {
                if (oSubKey != null)
                    oSubKey.Close(); 
                if (uninstallNode != null)
                    uninstallNode.Close();
            }
        }
    }
}
