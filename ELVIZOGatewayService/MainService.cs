/*
 * Runs the gateway as a Windows service. OnStart calls Load, which finds the folder of the running
 * assembly, reads the gateway IP and port from the first row of the CmGatewayInfo table in the
 * database file there, starts the log system and then calls Start. Start builds SignalAndLog
 * around the shared manager dictionary, loads tenant prefixes and client policy, prepares the user
 * list, launches a background database check thread, and starts one ELVIZOManager for each
 * distinct CM IP in the prefix list. Stop, reached from OnStop or from a failed Load, walks the
 * same prefix list to stop those managers and then ends an RcclogDbInsert process.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceProcess;
using System.Collections.Generic;
using PBXBase;
using ELVIZOData; 
using System.Threading;
using System.Configuration;
namespace ELVIZOGatewayService
{
    public class MainService : System.ServiceProcess.ServiceBase
    {
        /// <summary>
        /// Holds one manager per CM IP; Start fills it and Stop looks managers up in it by the CMIP
        /// of each tenant prefix.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ELVIZOManager> m_ELVIZOManager = new System.Collections.Generic.Dictionary<string, ELVIZOManager>();
        private SignalAndLog ELVIZOMain = null;
        /// <summary>
        /// Both values start from the service configuration, but Load replaces them with the first
        /// database row when the query succeeds.
        /// </summary>
        public string GatewayIP = ConfigurationManager.AppSettings["GatewayIP"];
        public string GatewayPort = ConfigurationManager.AppSettings["GatewayPort"];
        private System.ComponentModel.IContainer components = null;
        public MainService()
        {
        }

        protected override void OnStart(string[] args)
        {
            Load();
        }
        protected override void OnStop()
        {
            GatewayLOG("OnStop");
            Stop();
        }
        private void GatewayLOG(string TempLOG)
        {
        }
        private void Load()
        {
            try
            {
                GatewayLOG("Load Start");
                #region ProcessRead
                string ProcessPath = "";
                try
                {
                    // Rebuilds the assembly's folder from its path, e.g. C:\svc\app.exe splits
                    // into C:, svc and app.exe, and every part but the last is joined back as
                    // C:\svc\ with a trailing separator; any failure leaves ProcessPath empty.
                    string AssemblyPath = typeof(MainService).Assembly.Location.Replace('/', '\\');
                    string[] AssemblyPathParts = AssemblyPath.Split('\\');
                    ProcessPath = "";
                    if (AssemblyPathParts.Length > 0)
                    {
                        for (int i = 0; i < AssemblyPathParts.Length - 1; i++)
                        {
                            ProcessPath += AssemblyPathParts[i] + "\\";
                        }
                    }
                }
                catch { }
                #endregion

                SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();

                GatewayLOG("Process Read OK");

                SQL.SQLString = "Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay from CmGatewayInfo  order by CmgateIp ";

                // The file name is appended with its own leading separator to the folder built
                // above, which already ends with one.
                SqlDataBase.DataBaseName = "Provider=SQLOLEDB;Data Source=" + ProcessPath + "\\CM_Gateway_DB.db";
                SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
                // Only the first row's first two columns are used, so with several gateway rows
                // the one with the lowest CmgateIp under the query's ordering wins.
                if (SQL.Succed == true)
                {
                    GatewayLOG("DB Read Fail SQL.Succed == true");
                    GatewayIP = SQL.ResultSQL[0][0];
                    GatewayPort = SQL.ResultSQL[0][1];
                }
                else
                {
                    GatewayLOG("DB Read Fail SQL.Succed != true");
                    // Stop runs here before Start has created any manager, so each lookup it makes
                    // fails and is logged by its inner catch.
                    Stop();
                    return;
                }
                #region Log System Start
                #region TEMP
                // 초기화 환경에 대한 임시 데이타 
                string LogPath = ""; // CM_Gateway_DB.db LogFilePath
                string LogFileName = ""; // CM_Gateway_DB.db LogFileName 
                int PolicyDay = 0; // CM_Gateway_DB.db LOGPolicyDay
                int MaxFileSize = 0; // CM_Gateway_DB.db LogFileSize
                #endregion
                GatewayLOG("LogInitialize Start");

                // The log system is initialized with the empty path and name and zero values set
                // just above, and only a true result lets the service go on to Start.
                if (SignalAndLog.LOG.LogInitialize(LogPath, LogFileName, PolicyDay, MaxFileSize, SignalAndLog.LogLevel.Debug, GatewayIP) == true)
                {
                    GatewayLOG("LogInitialize Started");
                    Start();
                }
                else
                {
                    GatewayLOG("Log System Start Fail");
                    Stop();
                    return;
                }
                #endregion
            }
            catch (Exception ex)
            {
                GatewayLOG("LOAD ERROR " + ex.ToString());
                SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "LOAD ERROR", ex.ToString(), GatewayIP);
            }
            GatewayLOG("LOAD END");
        }

        /// <summary> 
        /// 서비스를 시작할 때 실행됩니다. 
        /// </summary> 
        private void Start()
        {
            // A port missing from both the configuration and the database falls back to 808 before
            // it is parsed.
            if (GatewayPort == null)
                GatewayPort = "808"; 
            GatewayLOG("Start GatewayIP = " + GatewayIP + " , GatewayPort = " + GatewayPort.ToString());
            ELVIZOMain = new SignalAndLog(m_ELVIZOManager, GatewayIP, int.Parse(GatewayPort));
            GatewayLOG("Start SignalAndLog.Read_TenantPrefix");
            // The prefix list must be read before the loop below, which takes every CM IP and port
            // from it.
            SignalAndLog.Read_TenantPrefix();
            GatewayLOG("Start SignalAndLog.Read_ClientPolicy");
            SignalAndLog.Read_ClientPolicy();

            GatewayLOG("Check Database Table UserListPassword");
            SignalAndLog.CheckTable_UserListPassword();

            GatewayLOG("InitUserList");
            Replication_DB.InitUserList();

            GatewayLOG("ThreadingCheckDB Start");
            // As a background thread it does not keep the process alive once the service's
            // foreground threads end.
            Thread ThreadCheckDBMan = new Thread(new ThreadStart(Replication_DB.ThreadingCheckDB));
            ThreadCheckDBMan.IsBackground = true;
            ThreadCheckDBMan.Start();


            // Prefix 관계선상에 있는 숫자만큼 
            for (int i = 0; i < SignalAndLog.TenantPrefixList.Count; i++)
            {
                // 메모리에 Prefix 와 대응 하는 IP/PostNumber 정보를 이용 하여 
                // CM 과의 connect 처리를 반복 한다. 
                SignalAndLog.TenantPrefix Temp_TenantPrefix = new SignalAndLog.TenantPrefix();
                try
                {
                    Temp_TenantPrefix = (SignalAndLog.TenantPrefix)SignalAndLog.TenantPrefixList[i];
                    // Several prefixes can point at one CM; e.g. three prefixes on two IPs produce
                    // two managers, since a second prefix with a known IP is skipped.
                    if (m_ELVIZOManager.ContainsKey(Temp_TenantPrefix.CMIP) == false)
                    {
                        GatewayLOG("m_ELVIZOManager.Add  Temp_TenantPrefix.CMIP = " + Temp_TenantPrefix.CMIP.ToString());
                        m_ELVIZOManager.Add(Temp_TenantPrefix.CMIP, new ELVIZOManager(Temp_TenantPrefix.CMIP, int.Parse(Temp_TenantPrefix.CMPort)));
                        try
                        {
                            GatewayLOG("m_ELVIZOManager[Temp_TenantPrefix.CMIP].StartManager()  Temp_TenantPrefix.CMIP = " + Temp_TenantPrefix.CMIP.ToString());
                            // A failed StartManager is logged under the CM's IP and leaves the
                            // manager in the dictionary, and the loop moves on to the next prefix.
                            m_ELVIZOManager[Temp_TenantPrefix.CMIP].StartManager();
                        }
                        catch
                        {
                            SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "CM Sart Fail", "CM Sart Fail", Temp_TenantPrefix.CMIP);
                        }
                    }
                }
                catch
                {
                    // 예외 발생시 로그 폼으로 연결 해제에 대한 부분 처리 
                    SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "connected Fail", "CM connected Fail", Temp_TenantPrefix.CMIP);
                }
            }
        }
        /// <summary> 
        /// 서비스가 중지될 때 실행됩니다. 
        /// </summary> 
        private void Stop()
        {
            // Managers are found through the prefix list rather than through the dictionary, so a
            // prefix whose IP was never added raises a missing-key error that the inner catch
            // logs.
            for (int i = 0; i < SignalAndLog.TenantPrefixList.Count; i++)
            {
                // 메모리에 Prefix 와 대응 하는 IP/PostNumber 정보를 이용 하여 
                // CM 과의 disconnect 처리를 반복 한다. 
                SignalAndLog.TenantPrefix Temp_TenantPrefix = new SignalAndLog.TenantPrefix();
                try
                {
                    Temp_TenantPrefix = (SignalAndLog.TenantPrefix)SignalAndLog.TenantPrefixList[i];
                    try
                    {
                        m_ELVIZOManager[Temp_TenantPrefix.CMIP].StopManager();
                    }
                    catch
                    {
                        SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "CM disconnected Fail", "CM disconnected Fail", Temp_TenantPrefix.CMIP);
                    }
                }
                catch
                {
                    // 예외 발생시 로그 폼으로 연결 해제에 대한 부분 처리 
                    SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "disconnected Fail", "CM disconnected Fail", Temp_TenantPrefix.CMIP);
                }
            }



            System.Diagnostics.Process[] LogDbInsertProcesses;
            // Only the first process found with this name is killed, followed by a one-second
            // pause; failures to kill it are ignored.
            LogDbInsertProcesses = System.Diagnostics.Process.GetProcessesByName("RcclogDbInsert");
            if (LogDbInsertProcesses.Length >= 1)
            {
                try
                {
                    LogDbInsertProcesses[0].Kill();
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다. 
        /// </summary> 
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고 그렇지 않으면 false입니다.</param> 
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, and the base class
            // is disposed in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>

        private void InitializeComponent()
        {
            this.ServiceName = "Service1";
        }
    }
}
