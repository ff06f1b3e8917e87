/*
 * Runs the server as a hidden Windows Forms window. On load it reads the log settings from the
 * application config and initializes logging only if they are all valid. It then builds the
 * gateway SignalAndLog object and starts one ELVIZOManager for each distinct CMIP in the tenant
 * prefix list. Closing the form, whether normally or on window message 0x404, calls Stop. Stop
 * stops the managers and then the gateway. The same manager dictionary object is handed to
 * SignalAndLog's constructor before Start fills it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
 
using PBXBase;
using ELVIZOData;
using System.Configuration;

namespace ELVIZOServer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Keyed by CMIP, so tenant prefixes that share a CMIP share one manager object.
        /// </summary>
        private Dictionary<string, ELVIZOManager> m_ELVIZOManager = new Dictionary<string, ELVIZOManager>();
        private ELVIZOData.SignalAndLog ELVIZOMain = null;

        /// <summary>
        /// Read during field initialization, before the constructor body runs. It is null if the
        /// key is missing, and it is passed both to LogInitialize and to SignalAndLog.
        /// </summary>
        public string GatewayIP = System.Configuration.ConfigurationManager.AppSettings["GatewayIP"];
        /// <summary>
        /// A missing key becomes "808" in Start. An empty or non-numeric value makes int.Parse
        /// throw there, and nothing in Start catches it.
        /// </summary>
        public string GatewayPort = System.Configuration.ConfigurationManager.AppSettings["GatewayPort"];        
        public MainForm()
        {
            InitializeComponent();

            // The form is kept out of the taskbar and minimized, and OnLoad and OnShown also hide
            // it, so the server runs without a visible window.
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Any key absent from the config comes back as null, and the checks below handle that.
            string LogPath = System.Configuration.ConfigurationManager.AppSettings["LogPath"];
            string LOGFileName = System.Configuration.ConfigurationManager.AppSettings["LOG_FileName"];
            string LogLevel = System.Configuration.ConfigurationManager.AppSettings["LOG_LogLevel"];
            string MaxFileSize = System.Configuration.ConfigurationManager.AppSettings["LOG_MaxFileSize"];
            string PolicyDay = System.Configuration.ConfigurationManager.AppSettings["LOG_PolicyDay"];

            // bLogSettingsValid stays true only when all five log settings are present and non-empty
            // and PolicyDay and MaxFileSize both parse as int. Otherwise logging is never initialized.
            bool bLogSettingsValid = true;
            if (LogPath == null || LOGFileName == null || LogLevel == null || MaxFileSize == null || PolicyDay == null)
            {
                bLogSettingsValid = false;
            }


            if (LogPath == "" || LOGFileName == "" || LogLevel == "" || MaxFileSize == "" || PolicyDay == "")
            {
                bLogSettingsValid = false;
            }

            // For example, PolicyDay "7" passes, while "7d" throws FormatException and clears the
            // flag. A null value also throws, which is likewise caught here.
            try
            {
                int.Parse(PolicyDay);
            }
            catch
            {
                bLogSettingsValid = false;
            }

            try
            {
                int.Parse(MaxFileSize);
            }
            catch
            {
                bLogSettingsValid = false;
            }

            if (bLogSettingsValid)
            {
                // The LogLevel setting is only checked for presence. The level passed here is
                // always Debug.
                ELVIZOData.SignalAndLog.LOG.LogInitialize(LogPath, LOGFileName, int.Parse(PolicyDay), int.Parse(MaxFileSize), SignalAndLog.LogLevel.Debug, GatewayIP);
            }
            // Hiding happens before Start, so the window stays hidden while the managers start up.
            this.Hide();
            Start();
        }




        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Application.Run shows the form after OnLoad returns, so it is hidden again here.
            this.Hide();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }




        /// <summary>
        /// Must run after logging setup, so that the LogWrite calls below go to a log configured
        /// from the settings.
        /// </summary>
        private void Start()
        {
            if (GatewayPort == null)
                GatewayPort = "808";

            // Created before any tenant data is read. This means Stop's null check only skips
            // StopServer if this constructor or the port parse failed.
            ELVIZOMain = new SignalAndLog(m_ELVIZOManager,
                                        GatewayIP,
                                        int.Parse(GatewayPort));

            // Fills the static TenantPrefixList that the loop below walks, so it must come first.
            ELVIZOData.SignalAndLog.Read_TenantPrefix();
            ELVIZOData.SignalAndLog.CheckTable_UserListPassword();
            ELVIZOData.Replication_DB.InitUserList();

            for (int TPIndex = 0; TPIndex < ELVIZOData.SignalAndLog.TenantPrefixList.Count; TPIndex++)
            {
                ELVIZOData.SignalAndLog.TenantPrefix TenantPrefixTemp = new SignalAndLog.TenantPrefix();
                try
                {
                    // If the cast fails or the port parse below throws, the outer catch logs the
                    // CMIP of the fresh TenantPrefix created above, and no manager is added.
                    TenantPrefixTemp = (SignalAndLog.TenantPrefix)ELVIZOData.SignalAndLog.TenantPrefixList[TPIndex];

                    if (!m_ELVIZOManager.ContainsKey(TenantPrefixTemp.CMIP))
                    {
                        m_ELVIZOManager.Add(TenantPrefixTemp.CMIP, new ELVIZOData.ELVIZOManager(TenantPrefixTemp.CMIP, int.Parse(TenantPrefixTemp.CMPort)));
                    }

                    try
                    {
                        // Runs once per prefix entry, even when the key already existed. A CMIP
                        // shared by three prefixes therefore gets StartManager called three times.
                        m_ELVIZOManager[TenantPrefixTemp.CMIP].StartManager();
                    }
                    catch
                    {
                        ELVIZOData.SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "CM Sart Fail", "CM Sart Fail", TenantPrefixTemp.CMIP);
                    }
                }
                catch
                {
                    ELVIZOData.SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "connected Fail", "CM connected Fail", TenantPrefixTemp.CMIP);
                }
            }
        }




        private void Stop()
        {
            for (int TPIndex = 0; TPIndex < ELVIZOData.SignalAndLog.TenantPrefixList.Count; TPIndex++)
            {
                ELVIZOData.SignalAndLog.TenantPrefix TenantPrefixTemp = new SignalAndLog.TenantPrefix();
                try
                {
                    TenantPrefixTemp = (SignalAndLog.TenantPrefix)ELVIZOData.SignalAndLog.TenantPrefixList[TPIndex];

                    try
                    {
                        // Like StartManager, this is called once per prefix entry. If Start never
                        // added this CMIP, the indexer throws KeyNotFoundException, which is
                        // caught and logged just below.
                        m_ELVIZOManager[TenantPrefixTemp.CMIP].StopManager();
                    }
                    catch
                    {
                        ELVIZOData.SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "CM disconnected Fail", "CM disconnected Fail", TenantPrefixTemp.CMIP);
                    }
                }
                catch
                {
                    ELVIZOData.SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "disconnected Fail", "CM disconnected Fail", TenantPrefixTemp.CMIP);
                }
            }

            // The gateway server is stopped only after every manager has been asked to stop, and
            // only when Start got as far as creating it.
            if (ELVIZOMain != null)
                ELVIZOMain.StopServer();
        }




        protected override void OnClosed(EventArgs e)
        {
            // Managers and the gateway are stopped before the base class raises the Closed event.
            Stop();
            base.OnClosed(e);
        }




        protected override void WndProc(ref Message m)
        {
            // Close leads to OnClosed and therefore Stop. The message is still passed on to
            // base.WndProc afterwards.
            if (0x404 == m.Msg)
            {
                Close();
            }

            base.WndProc(ref m);
        }





        /// <summary>
        /// base.OnLoad raises the Load event, so this empty handler runs from inside OnLoad before
        /// the log settings are read.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {

        }
    }
}
