/*
 * Bridges client devices on a SignalR hub to CM servers, using database tables filtered by this
 * gateway's IP. The constructor loads the tenant prefixes and the client policy, starts the OWIN
 * web app and the polling thread, restarts the RcclogDbInsert process, and stores the managers
 * keyed by CM IP. Client_Message and Add_ConnectList keep ConnectList (user ID to connection
 * state), may check a password through AuthInfo against UserListPassword, and forward traffic to
 * the manager for the client's CM IP. TimeThread rereads both tables every second and swaps
 * changed data in under LockChange, which SearchCM also takes. The nested LOG class writes
 * timestamped lines to daily files that rotate by size and expire after a set number of days.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ELVIZOData
{
    public class SignalAndLog
    {
        /// <summary>
        /// Managers keyed by CM IP. Client_Message looks one up with the CmIP stored in the
        /// client's ConnectList entry; a missing key makes the indexer throw, and that is caught
        /// and logged as "Fail Send CM". It is assigned at the end of the constructor.
        /// </summary>
        private static Dictionary<string, ELVIZOManager> m_ELVIZOManager = null;
        /// <summary>
        /// Used as the CmgateIp filter in every tenant, policy and gateway query, and as the host
        /// of the server URI built in StartServer.
        /// </summary>
        public static string    GatewayIP    = "";
        /// <summary>
        /// Port of the server URI. LogInitialize overwrites it when the CmGatewayInfo row holds a
        /// parsable GwPort.
        /// </summary>
        public static int       GatewayPort  = 0;

        //GWCMList,CmInfo,TenantInfo
        public static ArrayList TenantPrefixList = new ArrayList();
        /// <summary>
        /// One row of the GWCMList/cminfo/TenantInfo join. It is a struct, so each value cast out
        /// of TenantPrefixList is a copy, and changing that copy leaves the list entry as it was.
        /// </summary>
        public struct TenantPrefix
        {
            /// <summary>
            /// Compared in SearchCM as a leading prefix of a client's UserID. The value "000000" is
            /// a catch-all, but only when it is the sole entry in the list.
            /// </summary>
            public string TenantPrefixNumber;
            public string CMIP;
            public string CMPort;
            public string CorporateName;
            public DateTime LastTime;
        }

        //ClientIpPolicy_VC_IP,ClientIPPolicy
        public static ClientPolicy m_ClientPolicy = new ClientPolicy();
        /// <summary>
        /// Where a client is pointed: the VC PBX address plus local and geo backup addresses. The
        /// ArrayLists hold IPs and ports as parallel strings at matching indexes.
        /// </summary>
        public struct ClientPolicy
        {
            public string VcPbxIP;
            public string VcPbxPort;
            public DateTime LastTime;
            public ArrayList BackUpIP;
            public ArrayList BackUpPort;
            public ArrayList GeoBackUpIP;
            public ArrayList GeoBackUpPort;
            /// <summary>
            /// Holds one "Key=IP;Port" entry per address, each ending in \x02, in the order the
            /// rows were read. ClientPolicyEquals compares only this field.
            /// </summary>
            public string Sendstring;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty literal. For example O'Neil becomes O''Neil, giving ... where
        /// CmgateIp='O''Neil'.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a fresh policy from two separate queries. A failure in either one is logged and
        /// the other still runs, so the caller can get a partly filled policy rather than an
        /// exception from row handling.
        /// </summary>
        public static ClientPolicy Read_ClientPolicy()
        {
            // The four lists are created up front so later Adds, and any Count a caller reads,
            // work even when both queries fail.
            ClientPolicy ReturnTemp = new ClientPolicy();
            ReturnTemp.BackUpIP = new ArrayList();
            ReturnTemp.BackUpPort = new ArrayList();
            ReturnTemp.GeoBackUpIP = new ArrayList();
            ReturnTemp.GeoBackUpPort = new ArrayList();

            // First query: the VC PBX address for this gateway. Only the first row is used.
            string SelectString = "Select CmgateIp,VcIP,VcPort  from ClientIpPolicy_VC_IP  where CmgateIp='" + SqlText(GatewayIP) + "' order by CmgateIp " ;

            SqlDataBase.SelectStruct m_SelectStruct = new SqlDataBase.SelectStruct();
            m_SelectStruct.SQLString = SelectString;
            SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);
            if (m_SelectStruct.Succed)
            {
                try
                {
                    // Index 0 throws when the result holds no rows; the catch logs it and leaves
                    // VcPbxIP, VcPbxPort and Sendstring null. Later += on a null Sendstring
                    // behaves as if it started empty.
                    ReturnTemp.VcPbxIP = m_SelectStruct.ResultSQL[0][1];
                    ReturnTemp.VcPbxPort = m_SelectStruct.ResultSQL[0][2];
                    ReturnTemp.LastTime = DateTime.Now;
                    ReturnTemp.Sendstring = "VcPbxIP=" + ReturnTemp.VcPbxIP + ";" + ReturnTemp.VcPbxPort + "\x02";
                }
                catch
                {
                    LOG.LogWrite(LogType.Fault, "ClientPolicy", "Read DataBase error 'VC IP'", "");
                }
            }
            else
            {
                LOG.LogWrite(LogType.Fault, "ClientPolicy", "Data Not Found 'VC IP'", "");
            }

            // Second query: one row per backup device. Column 3 (RedundancyDEV) chooses the kind,
            // columns 1 and 2 hold the backup address, and columns 4 and 5 hold an optional relay
            // address.
            SelectString = "Select CmgateIp,BackupIP,BackupPort,RedundancyDEV,RelayIP,RelayPort,LastChangeTime  from ClientIPPolicy  where CmgateIp='" + SqlText(GatewayIP) + "' order by CmgateIp ";
            m_SelectStruct = new SqlDataBase.SelectStruct();
            m_SelectStruct.SQLString = SelectString;
            SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);
            if (m_SelectStruct.Succed)
            {



                try
                {
                    // Rows are handled in query order, so the list order and the order of entries
                    // in Sendstring follow the rows.
                    for (int i = 0; i < m_SelectStruct.ResultSQL.Count; i++)
                    {
                        // "Geo Redundancy" or "Local Redundancy"
                        //Relay IP

                        if (m_SelectStruct.ResultSQL[i][3] == "Geo Redundancy")
                        {
                            // The relay address wins only when both relay IP and relay port are
                            // non-empty. Otherwise the row's backup IP and port are used. For
                            // example RelayIP "" with RelayPort "7000" still falls back to
                            // BackupIP/BackupPort.
                            if ((m_SelectStruct.ResultSQL[i][4] != "") && (m_SelectStruct.ResultSQL[i][5] != ""))
                            {
                                ReturnTemp.GeoBackUpIP.Add(m_SelectStruct.ResultSQL[i][4]);
                                ReturnTemp.GeoBackUpPort.Add(m_SelectStruct.ResultSQL[i][5]);
                                ReturnTemp.Sendstring += "GeoBackUpIP=" + m_SelectStruct.ResultSQL[i][4] + ";" + m_SelectStruct.ResultSQL[i][5] + "\x02";
                            }
                            else
                            {
                                ReturnTemp.GeoBackUpIP.Add(m_SelectStruct.ResultSQL[i][1]);
                                ReturnTemp.GeoBackUpPort.Add(m_SelectStruct.ResultSQL[i][2]);
                                ReturnTemp.Sendstring += "GeoBackUpIP=" + m_SelectStruct.ResultSQL[i][1] + ";" + m_SelectStruct.ResultSQL[i][2] + "\x02";
                            }
                        }
                        // RedundancyDEV values other than the two exact strings match neither
                        // test, and such rows are skipped.
                        if (m_SelectStruct.ResultSQL[i][3] == "Local Redundancy")
                        {
                            if ((m_SelectStruct.ResultSQL[i][4] != "") && (m_SelectStruct.ResultSQL[i][5] != ""))
                            {
                                ReturnTemp.BackUpIP.Add(m_SelectStruct.ResultSQL[i][4]);
                                ReturnTemp.BackUpPort.Add(m_SelectStruct.ResultSQL[i][5]);
                                // Local entries use the key "BackIP=", where geo entries use
                                // "GeoBackUpIP=".
                                ReturnTemp.Sendstring += "BackIP=" + m_SelectStruct.ResultSQL[i][4] + ";" + m_SelectStruct.ResultSQL[i][5] + "\x02";
                            }
                            else
                            {
                                ReturnTemp.BackUpIP.Add(m_SelectStruct.ResultSQL[i][1]);
                                ReturnTemp.BackUpPort.Add(m_SelectStruct.ResultSQL[i][2]);
                                ReturnTemp.Sendstring += "BackIP=" + m_SelectStruct.ResultSQL[i][1] + ";" + m_SelectStruct.ResultSQL[i][2] + "\x02";
                            }
                        }
                    }

                }
                catch
                {
                    // Rows appended before the failing row stay in the lists and in Sendstring.
                    LOG.LogWrite(LogType.Fault, "ClientPolicy", "Read DataBase error 'Backup IP'", "");
                }
            }
            else
            {
                LOG.LogWrite(LogType.Fault, "ClientPolicy", "Data Not Found 'Backup IP'", "");
            }








            // The result carries LastTime only when the first query filled it.
            return ReturnTemp;
        }




        public static void CheckTable_UserListPassword()
        {
            SqlDataBase.SelectStruct m_SelectStruct = new SqlDataBase.SelectStruct();
            m_SelectStruct.SQLString = "pragma table_info(UserListPassword)";
            SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);

            if (m_SelectStruct.Succed)
            {
                LOG.LogWrite(LogType.Event, "Check OK  TABLE UserListPassword", "", "");

            }
            else
            {
                LOG.LogWrite(LogType.Fault, "CheckTable_UserListPassword", "Table Not Found 'UserListPassword'", "");

                SqlDataBase.DMLStruct m_DMLStruct = new SqlDataBase.DMLStruct();


                m_DMLStruct.SQLString = "";

                m_DMLStruct.SQLString += "CREATE TABLE [UserListPassword] ( ";
                m_DMLStruct.SQLString += "[UserNumber] VARCHAR2,  ";
                m_DMLStruct.SQLString += "[Password] VARCHAR2,  ";
                m_DMLStruct.SQLString += "[LastChangeTime] VARCHAR(20),  ";
                // Comparing keys with the RTRIM collation ignores trailing spaces, so "123" and
                // "123 " count as the same UserNumber.
                m_DMLStruct.SQLString += "CONSTRAINT [] PRIMARY KEY ([UserNumber] COLLATE RTRIM ASC)); ";

                SqlDataBase.ChoiceDbDML(ref m_DMLStruct, SqlDataBase.DataBaseName);

                LOG.LogWrite(LogType.Event, "CREATE TABLE UserListPassword", "", "");
            }



        }

        /// <summary>
        /// Joins GWCMList, cminfo and TenantInfo on CmIp for this gateway and builds one
        /// TenantPrefix per distinct TenantCode. It always returns a list, empty when the query
        /// fails, and never null.
        /// </summary>
        public static ArrayList Read_TenantPrefix()
        {
            SqlDataBase.SelectStruct m_SelectStruct = new SqlDataBase.SelectStruct();
            m_SelectStruct.SQLString = "Select a.CmgateIp,a.CmIp,c.CompanyName,b.CmPort,c.TenantCode from GWCMList as a, cminfo as b,TenantInfo as c  where a.CmIp=b.CmIp and a.CmIp=C.CmIp and a.CmgateIp='" + SqlText(GatewayIP) + "' order by a.CmgateIp ";
            SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);
            ArrayList ReadPrefixList = new ArrayList();
            if (m_SelectStruct.Succed)
            {
                try
                {
                    for (int i = 0; i < m_SelectStruct.ResultSQL.Count; i++)
                    {
                        TenantPrefix TempTenant = new TenantPrefix();
                        TempTenant.TenantPrefixNumber = m_SelectStruct.ResultSQL[i][4];
                        TempTenant.CMIP = m_SelectStruct.ResultSQL[i][1];
                        TempTenant.CMPort = m_SelectStruct.ResultSQL[i][3];
                        TempTenant.CorporateName = m_SelectStruct.ResultSQL[i][2];
                        TempTenant.LastTime = DateTime.Now;
                        // Duplicate prefixes are merged: a later row replaces the earlier entry in
                        // the earlier entry's position. For example rows ("12", CM A) then ("12",
                        // CM B) leave one entry for CM B at the first position.
                        int TempIndex = ReadPrefixList.Cast<TenantPrefix>().ToList().FindIndex(t => t.TenantPrefixNumber == TempTenant.TenantPrefixNumber);
                        if (TempIndex >= 0)
                        {
                            ReadPrefixList[TempIndex] = TempTenant;
                        }
                        else
                        {
                            ReadPrefixList.Add(TempTenant);
                        }
                    }
                    // A normal finish returns here. After an exception, the entries built before
                    // it are returned by the final return.
                    return ReadPrefixList;
                }
                catch
                {
                    LOG.LogWrite(LogType.Fault, "TenantPrefix", "Read file error 'TenantPrefix'", "");
                }
            }
            else
            {
                LOG.LogWrite(LogType.Fault, "TenantPrefix", "Read file error 'TenantPrefix'", "");
            }
            return ReadPrefixList;
        }









        /// <summary>
        /// Handle returned by WebApp.Start. StopServer disposes it, which shuts down the
        /// self-hosted web app.
        /// </summary>
        public static IDisposable SignalR = null;
        /// <summary>
        /// Default only; StartServer rebuilds it from GatewayIP and GatewayPort before each start
        /// attempt.
        /// </summary>
        public static string ServerURI = "http://localhost:8080";
        // CM SERVER check 
        public static Hashtable ConnectList = new Hashtable();
        /// <summary>
        /// Counts successful starts. The netsh hint is logged only while it is still zero, so only
        /// before any start has worked.
        /// </summary>
        public static int StartServer_Count = 0;

        /// <summary>
        /// Sets the gateway statics first, because Read_TenantPrefix, Read_ClientPolicy and
        /// StartServer all read them. StartServer also launches TimeThread, which begins polling
        /// from then on.
        /// </summary>
        public SignalAndLog(Dictionary<string, ELVIZOManager> ELVIZOManager, string m_GatewayIP, int m_GatewayPort)
        {
            string tempPath = "";
            GatewayIP = m_GatewayIP;
            GatewayPort = m_GatewayPort;

            TenantPrefixList = Read_TenantPrefix();
            m_ClientPolicy = Read_ClientPolicy();

            LOG.LogWrite(LogType.Event, "", "StartServer()", "");
            StartServer();
            Process[] processes_p;

            try
            {
                // Takes the running executable's directory, with a trailing backslash, by dropping
                // the last backslash-separated part. For example "C:\App\gw.exe" splits into
                // ["C:","App","gw.exe"] and gives "C:\App\". Any failure leaves tempPath empty.
                string CurrentPath = Process.GetCurrentProcess().MainModule.FileName.ToString();

                string[] CurrentPath_List = CurrentPath.Split('\\');
                tempPath = "";

                if (CurrentPath_List.Length > 0)
                {
                    for (int i = 0; i < CurrentPath_List.Length - 1; i++)
                    {
                        tempPath = tempPath + CurrentPath_List[i] + "\\";
                    }
                }

            }
            catch { }

            
            // If RcclogDbInsert is running, the first process found is killed and then started
            // again from the executable's directory. If it is not running, it is just started.
            // Both paths end in one start attempt.
            processes_p = Process.GetProcessesByName("RcclogDbInsert");
            if (processes_p.Length >= 1)
            {
                LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Find.", "");
                LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Unload Try.", "");

                try
                {
                    processes_p[0].Kill();
                    LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Unload Success.", "");

                    // Waits one second between the kill and the restart. It is skipped when Kill
                    // throws.
                    Thread.Sleep(1000);
                }
                catch (System.Exception ex_p)
                {
                    LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Unload Fail.", "");
                }



                LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Restart Try", "");

                try
                {
                    Process.Start(tempPath + "RcclogDbInsert");
                    LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Restart Success", "");
                }
                catch (System.Exception ExceptionInfo_p)
                {
                    // Restart failures are logged with the full exception text and the path that
                    // was tried.
                    LOG.LogWrite(LogType.Event, "RcclogDbInsert Program Restart Fail." + ExceptionInfo_p.ToString(), tempPath + "RcclogDbInsert", "");
                }

            }
            else
            {
                // RcclogDbInsert 프로그램이 존재하는지 파악하고 존재하지 않으면 RcclogDbInsert 프로그램을 기동한다.

                LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Not Find Restart Try", "");

                try
                {
                    //RcclogDbInsert
                    Process.Start(tempPath + "RcclogDbInsert");
                    LOG.LogWrite(LogType.Event, "", "RcclogDbInsert Program Restart Success", "");
                }
                catch (System.Exception ExceptionInfo_p)
                {
                    LOG.LogWrite(LogType.Event, "RcclogDbInsert Program Restart Fail." + ExceptionInfo_p.ToString(), tempPath + "RcclogDbInsert", "");
                }

            }

            // Until this assignment, Client_Message has no manager dictionary to forward to.
            m_ELVIZOManager = ELVIZOManager;

        }


        /// <summary>
        /// Makes at most two start attempts, five seconds apart. The second attempt catches only
        /// TargetInvocationException and returns without starting TimeThread; other exception types
        /// from it leave this method. After a successful start, the polling thread is created and
        /// started.
        /// </summary>
        public void StartServer()
        {

            ServerURI = "http://" + GatewayIP.ToString() + ":" + GatewayPort.ToString();
            try
            {
                // Starts the OWIN self-host at the URI using the application's startup
                // configuration, which is where the hub is mapped.
                SignalR = WebApp.Start(ServerURI);
                StartServer_Count++;

            }
            catch (System.Exception exp)
            {
                LOG.LogWrite(LogType.Fault, "Server failed to start. ", exp.ToString(), GatewayIP.ToString());
                if (StartServer_Count == 0)
                {
                    // Logs the netsh urlacl command that reserves the URL for the process, written
                    // into all three log fields.
                    LOG.LogWrite(LogType.Fault, "Run -->CMD(Administrator)  'netsh http add urlacl url=http://'" + GatewayIP + ":" + GatewayPort.ToString() + "/ user=Everyone'  -->> try to start server again", "Run -->CMD(Administrator)  'netsh http add urlacl url=http://'" + GatewayIP + ":" + GatewayPort.ToString() + "/ user=Everyone'  -->> try to start server again", "Run -->CMD(Administrator)  'netsh http add urlacl url=http://'" + GatewayIP + ":" + GatewayPort.ToString() + "/ user=Everyone'  -->> try to start server again");
                    LOG.LogWrite(LogType.Fault, "Server failed to start. A server is already running on " + ServerURI, exp.ToString(), "");
                }
                // Pauses five seconds before the retry, which uses the same URI.
                Thread.Sleep(5000);

                ServerURI = "http://" + GatewayIP.ToString() + ":" + GatewayPort.ToString();
                try
                {
                    LOG.LogWrite(LogType.Fault, "reTry start server again", "", "");
                    SignalR = WebApp.Start(ServerURI);
                    StartServer_Count++;
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    if (StartServer_Count == 0)
                    {
                        LOG.LogWrite(LogType.Fault, "Run -->CMD(Administrator)  'netsh http add urlacl url=http://'" + GatewayIP + ":" + GatewayPort.ToString() + "/ user=Everyone'  -->> try to start server again", "Run -->CMD(Administrator)  'netsh http add urlacl url=http://'" + GatewayIP + ":" + GatewayPort.ToString() + "/ user=Everyone'  -->> try to start server again", "Run -->CMD(Administrator)  'netsh http add urlacl url=http://'" + GatewayIP + ":" + GatewayPort.ToString() + "/ user=Everyone'  -->> try to start server again");
                        LOG.LogWrite(LogType.Fault, "Server failed to start. A server is already running on " + ServerURI, exp.ToString(), "");
                    }
                    return;
                }
            }




            LOG.LogWrite(LogType.Event, "Connect SignalR", "Server started at " + ServerURI, "");

            try
            {
                // Each successful call starts a new polling thread and overwrites m_TimeThread.
                m_TimeThread = new Thread(new ThreadStart(TimeThread));
                // A background thread does not keep the process alive after the foreground threads
                // end.
                m_TimeThread.IsBackground = true;
                m_TimeThread.Start();
                LOG.LogWrite(LogType.Event, "Start", "Check Timer ", "");
            }
            catch
            {
                LOG.LogWrite(LogType.Error, "Start", "Check Timer ", " No Start");
            }


        }


        /// <summary>
        /// Aborts the polling thread, then disposes the web app. The empty catch also covers the
        /// case where m_TimeThread is null because no thread was started.
        /// </summary>
        public void StopServer()
        {
            try
            {
                m_TimeThread.Abort();
                m_TimeThread = null;
                LOG.LogWrite(LogType.Event, "Stop", "Check Timer ", "");
            }
            catch
            {
            }


            // SignalR is set to null afterwards, so a second StopServer call skips Dispose.
            if (SignalR != null)
                SignalR.Dispose();
            SignalR = null;
        }

        /// <summary>
        /// The polling thread started by StartServer; set to null by StopServer.
        /// </summary>
        public static Thread m_TimeThread = null;
        
        /// <summary>
        /// Taken by SearchCM while it reads TenantPrefixList and by TimeThread while it replaces
        /// TenantPrefixList or m_ClientPolicy.
        /// </summary>
        public static object LockChange = new object();

        /// <summary>
        /// Fills the client's tenant prefix and CM address through the ref struct. If the list
        /// holds exactly one entry with prefix "000000", that CM is used and the prefix sent to the
        /// client is blank. Otherwise the first entry, in list order, whose prefix starts the
        /// UserID wins. It returns false when nothing matches or on an exception.
        /// </summary>
        public static bool SearchCM(ref Connect_User_State Client)
        {



            try
            {
                lock (LockChange)
                {
                    try
                    {
                        if (TenantPrefixList.Count == 1)
                        {
                            TenantPrefix tempItemTenant = (TenantPrefix)TenantPrefixList[0];

                            // The "000000" case applies only when it is the single entry; in a
                            // longer list, "000000" is matched as an ordinary prefix.
                            if (tempItemTenant.TenantPrefixNumber == "000000")
                            {
                                Client.TenantPrefixNumber = "";
                                Client.CmIP = tempItemTenant.CMIP;
                                Client.CmPort = tempItemTenant.CMPort;
                                LOG.LogWrite(LogType.Event, Client.TenantPrefixNumber, "One TenantPrefix", "");
                                return true;

                            }
                        }
                    }
                    catch {
                        return false;
                    }
                    for (int i = 0; i < TenantPrefixList.Count; i++)
                    {
                        TenantPrefix tempItemTenant = (TenantPrefix)TenantPrefixList[i];

                        // IndexOf == 0 tests for a leading prefix. For example prefixes
                        // ["12","123"] with UserID "12345" pick "12", because it comes first. An
                        // empty prefix returns 0 and matches every user.
                        if (Client.UserID.IndexOf(tempItemTenant.TenantPrefixNumber) == 0)
                        {
                            Client.TenantPrefixNumber = tempItemTenant.TenantPrefixNumber;
                            Client.CmIP = tempItemTenant.CMIP;
                            Client.CmPort = tempItemTenant.CMPort;
                            LOG.LogWrite(LogType.Event, Client.TenantPrefixNumber.ToString(), "Check TenantPrefix", "");
                            return true;
                        }

                    }

                }
            }
            catch
            {
                return false;
            }




            return false;
        }


        /// <summary>
        /// Registers or refreshes a client and sends it its registration message: UserID, prefix
        /// and policy Sendstring joined by \x03. A known ID sends that message once per call. A new
        /// ID is added only when SearchCM finds a CM; otherwise the failure is logged. Each send
        /// has its own catch, so the outer catch sees only TargetInvocationException.
        /// </summary>
        public static void Add_ConnectList(string ID, string Key,string ClientIP)
        {
            try
            {
                // Built for the new-ID path. For a known ID it is replaced by the stored entry,
                // which keeps the earlier tenant and CM fields.
                Connect_User_State newClient = new Connect_User_State();
                newClient.ConnectKey = Key;
                newClient.UserID = ID;
                newClient.LastConnectTime = DateTime.Now;

                if (ConnectList.ContainsKey(ID))
                {
                    // The cast unboxes a copy, so the changes below take effect only through the
                    // write-back into ConnectList.
                    newClient = (Connect_User_State)ConnectList[ID];

                    if (newClient.ConnectKey != Key)
                    {
                        try
                        {
                            LOG.LogWrite(LogType.Event, "Client DeviceRegister", "Send Message Client ," + ID + "," + ClientIP, newClient.CmIP);
                            // Sends a "Connect Ke Change" notice to the old connection key, before
                            // the stored key is overwritten with the new one.
                            GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { newClient.ConnectKey.ToString() }).addMessage("Connect Ke Change", newClient.ConnectKey.ToString());
                        }
                        catch
                        {
                            LOG.LogWrite(LogType.Error, "Client ConnectKey Change Catch Error ", "Send Message Client ," + ID, "");
                        }
                    }
                    // From here on, the stored entry carries the new key and a fresh
                    // LastConnectTime.
                    newClient.ConnectKey = Key;
                    newClient.LastConnectTime = DateTime.Now;
                    ConnectList[ID] = newClient;
                    // ConnectKey_back is the last key that received a registration message.
                    // Because ConnectKey now equals Key, this branch runs when the caller's key
                    // differs from that one, and it then records the key.
                    if (newClient.ConnectKey_back != newClient.ConnectKey)
                    {
                        try
                        {
                            LOG.LogWrite(LogType.Event, "Client ConnectKey Change", "Send Message Client ," + ID + "," + ClientIP, newClient.CmIP);
                            ///Send Messaage Rereg 
                            GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { newClient.ConnectKey }).addMessage(newClient.UserID + "\x03" + newClient.TenantPrefixNumber.ToString() + "\x03" + m_ClientPolicy.Sendstring, "TenantPrefixNumber");

                            newClient.ConnectKey_back = newClient.ConnectKey;
                            ConnectList[ID] = newClient;
                        }
                        catch
                        {
                            LOG.LogWrite(LogType.Error, "Client ConnectKey Change Catch Error ", "Send Message Client ," + ID, "");
                        }
                    }
                    else
                    {
                        // Same key as last time: the registration message is sent again and logged
                        // as a timer check, with no change to the stored entry.
                        try
                        {
                            LOG.LogWrite(LogType.Event, "Client Timer Check", "Send Message Client ," + ID + "," + ClientIP, newClient.CmIP);
                            ///Send Messaage Rereg 
                            GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { newClient.ConnectKey }).addMessage(newClient.UserID + "\x03" + newClient.TenantPrefixNumber.ToString() + "\x03" + m_ClientPolicy.Sendstring, "TenantPrefixNumber");
                        }
                        catch
                        {
                            LOG.LogWrite(LogType.Error, "Client Timer Check Catch Error ", "Send Message Client ," + ID, "");
                        }
                    }


                }
                else
                {
                    //SearchCM
                    if (SearchCM(ref newClient))
                    {
                        try 
                        {
                            // Recording the key as already sent makes the next call with the same
                            // key take the timer-check path.
                            newClient.ConnectKey_back = Key;

                            // Hashtable.Add throws if the ID is already present; the catch logs
                            // that as a registration error and nothing is sent.
                            ConnectList.Add(newClient.UserID, newClient);
                            GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { newClient.ConnectKey }).addMessage(newClient.UserID + "\x03" + newClient.TenantPrefixNumber.ToString() + "\x03" + m_ClientPolicy.Sendstring, "TenantPrefixNumber");

                            LOG.LogWrite(LogType.Event, "Client New Register", "Send Message Client ," + ID + " , " + newClient.UserID + "," + ClientIP, newClient.CmIP);
                        }
                        catch
                        {
                            LOG.LogWrite(LogType.Error, "Client Reg Catch Error ", "Send Message Client ," + ID, "");
                        }


                    }
                    else
                    {
                        LOG.LogWrite(LogType.Error, "Client No Device CM", "Send Message Client ," + ID, "");
                    }
                }




            }
            catch (System.Reflection.TargetInvocationException)
            {

                LOG.LogWrite(LogType.Error, "Client Reg False ", "Send Message Client ," + ID, "");
            }

        }

        /// <summary>
        /// Entry point for client traffic. ID must be "UserID\x03ConnectKey"; any other shape is
        /// ignored with no reply. The message text picks the action: a timer registration, a plain
        /// registration, a restart handshake, or an optional auth check followed by forwarding to
        /// the client's CM.
        /// </summary>
        public static void Client_Message(string ID, string Message, string ClientIP)
        {
            // For example "12345\x03abc" splits into UserID "12345" and connection key "abc".
            string[] ID_Split = ID.Split('\x03');

            if (ID_Split.Length == 2)
            {
                // This test must stay before the "Client_REG" test, because "Client_REG_Time" also
                // starts with "Client_REG" and would otherwise be handled as a plain registration.
                if (Message.IndexOf("Client_REG_Time") == 0)
                {
                    // CM_REG
                    //The client register is done because it checks the maintenance time of a client.

                    Add_ConnectList(ID_Split[0], ID_Split[1], ClientIP);
                    // Registration can fail when no tenant matches, so the entry is checked before
                    // any forwarding.
                    if (ConnectList.ContainsKey(ID_Split[0]))
                    {
                        Connect_User_State Temp_Connect_User_State = (Connect_User_State)ConnectList[ID_Split[0]];


                        try
                        {
                            if (!ConnectList.ContainsKey(ID_Split[0]))
                            {
                                Add_ConnectList(ID_Split[0], ID_Split[1], ClientIP);
                            }
                            // Forwards the full ID (with key) and, for user 12345, the text
                            // "DEVICEID:12345Check" to the manager for the client's CM IP.
                            m_ELVIZOManager[Temp_Connect_User_State.CmIP].Get_ClientMessage(ID, "DEVICEID:" + Temp_Connect_User_State.UserID + "Check");

                        }
                        catch (Exception ex)
                        {
                            LOG.LogWrite(LogType.Fault, "Fail Send CM", "ID = " + ID_Split[0] + " Message = " + Message + " " + ex.Message, Temp_Connect_User_State.CmIP);
                        }
                    }
                }
                else if(Message.IndexOf("Client_REG")==0)
                {
                    //Client REG
                    // no send cm data , reg client info

                    Add_ConnectList(ID_Split[0], ID_Split[1], ClientIP);
                }
                else
                {


                    if (Message == "Re_start")
                    {

                        // Replies directly to the connection key taken from the ID, without
                        // looking at ConnectList.
                        GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("OnConnected", ID_Split[1]);
                    }
                    else
                    {

                        Connect_User_State Temp_Connect_User_State;

                        // The message is passed by ref, but the parsing shown only reads it. Its
                        // comma fields fill the AuthInfo properties.
                        AuthInfo authInfo = new AuthInfo(ref Message);

                        if(authInfo.UseAuth)
                        {
                            bool authFirstRegistry = false;
                            bool rereg = false;

                            // When auth fields are present, only the first comma field (the
                            // DEVICEID part) is forwarded to the CM, so no credentials are sent
                            // on.
                            string[] DeviceIDList = Message.Split(',');   
                            if(DeviceIDList.Length!=0)
                                Message = DeviceIDList[0];

                            // Besides checking, this can insert the account or store a first
                            // password, and it reports the first-registration case through
                            // authFirstRegistry.
                            if (AuthInfo.CheckAuthAccount(authInfo,out authFirstRegistry))
                            {
                                //인증을 재 등록하면 
                                if(authInfo.UseNewAuthPassword)
                                {
                                    // A password change request ends here after the
                                    // Auth_Rereg_pass reply; the message is not forwarded.
                                    rereg=AuthInfo.ReregisterAuthPassword(authInfo);

                                    if(rereg)
                                    {
                                        GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("Auth_Rereg_pass", "Success");
                                        LOG.LogWrite(LogType.NotImplemented, "Authentication Password Re-register", "Success", ClientIP);
                                    }
                                    else
                                    {
                                        GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("Auth_Rereg_pass", "Failure");
                                        LOG.LogWrite(LogType.Error, "Authentication Password Re-register", "Failure", ClientIP);
                                    }
                                    return;
                                }
                               
 

                                // A first registration replies "Registry" and a normal match
                                // replies "Success"; in both cases processing goes on to the
                                // forwarding below.
                                if(authFirstRegistry)
                                {
                                    GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("Auth_Proc", "Registry");

                                    LOG.LogWrite(LogType.NotImplemented, "Authentication Process", "Registry", ClientIP);
                                }
                                else
                                { 
                                    GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("Auth_Proc", "Success");

                                    LOG.LogWrite(LogType.NotImplemented, "Authentication Process", "Success", ClientIP);
                                }
                            }
                            else
                            {
                                GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("Auth_Proc", "Failure");
                                LOG.LogWrite(LogType.Error, "Authentication Process", "Failure", ClientIP);

                                // A failed check replies "Failure" and stops, so the message never
                                // reaches the CM.
                                return;
                            }
                        }

                        // Messages without auth fields skip the block above and go straight here.
                        Temp_Connect_User_State = new Connect_User_State();

                        if (ConnectList.ContainsKey(ID_Split[0]))
                        {
                            Temp_Connect_User_State = (Connect_User_State)ConnectList[ID_Split[0]];
                            try
                            {
                                if (!ConnectList.ContainsKey(ID_Split[0]))
                                {
                                    Add_ConnectList(ID_Split[0], ID_Split[1], ClientIP);
                                }
                                // A client whose CM IP has no manager throws KeyNotFoundException
                                // here, which is logged as "Fail Send CM".
                                m_ELVIZOManager[Temp_Connect_User_State.CmIP].Get_ClientMessage(ID, Message);

                                // MonitorStop anywhere in the text removes the client after the
                                // message has been forwarded, so its next non-registration message
                                // gets a Re_start reply.
                                if (Message.IndexOf("MonitorStop") != -1)
                                {
                                    try
                                    {
                                        Temp_Connect_User_State = new Connect_User_State();

                                        if (ConnectList.ContainsKey(ID_Split[0]))
                                        {
                                            Temp_Connect_User_State = (Connect_User_State)ConnectList[ID_Split[0]];
                                            ConnectList.Remove(Temp_Connect_User_State.UserID);
                                            LOG.LogWrite(LogType.Event, "ConnectList.Remove", "ID = " + Temp_Connect_User_State.UserID, Message.ToString());
                                        }
                                    }
                                    catch { }
                                }
                            }
                            catch (Exception ex)
                            {
                                LOG.LogWrite(LogType.Fault, "Fail Send CM", "ID = " + ID_Split[0] + " Message = " + Message + " " + ex.Message, Temp_Connect_User_State.CmIP);
                            }

                        }
                        else
                        {
                            try
                            {
                                // Only registration messages add clients to ConnectList, so an
                                // unknown sender is told to restart and register again.
                                GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { ID_Split[1] }).addMessage("Re_start", "Re_start");
                            }
                            catch
                            {
                            }

                            LOG.LogWrite(LogType.Fault, "Fail Search CM", "ID = " + ID_Split[0] + "Message = " + Message, "");

                        }
                    }


                }
            }

        }

        /// <summary>
        /// Broadcasts ALL_CLIENT_REG to every connected client on the hub.
        /// </summary>
        public static void All_Client_Re_reg()
        {
            GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.All.addMessage("ALL_CLIENT_REG", "ALL_CLIENT_REG");
        }


        /// <summary>
        /// Equal means the same count and the same TenantPrefixNumber at each index; CM IP, port
        /// and name are not compared. So a change of CM address alone does not trigger a reload,
        /// while the same prefixes in a different order do.
        /// </summary>
        public static bool TenantEquals(ArrayList TempTenant)
        {
            if (TempTenant.Count != TenantPrefixList.Count)
                return false;

            for (int i = 0; i < TempTenant.Count; i++)
            {

                TenantPrefix TempTenant1 = (TenantPrefix)TenantPrefixList[i];
                TenantPrefix TempTenant2 = (TenantPrefix)TempTenant[i];

                if (TempTenant1.TenantPrefixNumber != TempTenant2.TenantPrefixNumber)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares only Sendstring. LastTime differs on every read, and the address lists are
        /// already encoded in the string.
        /// </summary>
        public static bool ClientPolicyEquals(ClientPolicy TempClientPolicy)
        {
            if (m_ClientPolicy.Sendstring != TempClientPolicy.Sendstring)
                return false;

            return true;
        }
        /// <summary>
        /// Loops for the thread's lifetime, sleeping about one second per pass and issuing the
        /// tenant query plus both policy queries on each pass. Each part has its own try, so a
        /// failure in the tenant part still lets the policy part run.
        /// </summary>
        public static void TimeThread()
        {
            while (true)
            {
                Thread.Sleep(1000);

                //1.  TenantPrefix 변경 되었는지 체크 후 메모리 리스트 리프레쉬
                try
                {
                    ArrayList Temp_TenantPrefixList = Read_TenantPrefix();
                    if (TenantEquals(Temp_TenantPrefixList) == false)
                    {
                        LOG.LogWrite(LogType.Event, "Try TenantPrefix Chang", "Check Timer ", "TenantPrefix");
                        lock (LockChange)
                        {
                           
                            // A new ArrayList replaces the old one under LockChange, so SearchCM,
                            // which takes the same lock, sees either the old list or the complete
                            // new one.
                            TenantPrefixList = new ArrayList();
                            for (int i = 0; i < Temp_TenantPrefixList.Count; i++)
                            {
                                TenantPrefixList.Add(Temp_TenantPrefixList[i]);
                            }
                            LOG.LogWrite(LogType.Event, "TenantPrefix Change Success", "Check Timer ", "TenantPrefix");

                        }

                    }
                }
                catch
                {
                    LOG.LogWrite(LogType.Error, "ERROR", "Check Timer ", "TenantPrefix");

                }


                //2.   Client Policy Check

                try
                {
                    // Read_ClientPolicy logs its own query failures, so a failed read can still
                    // produce a different Sendstring and be swapped in.
                    ClientPolicy Temp_ClientPolicy = Read_ClientPolicy();


                    if (ClientPolicyEquals(Temp_ClientPolicy) == false)
                    {
                        LOG.LogWrite(LogType.Event, "Try ClientPolicy Chang", "Check Timer ", "ClientPolicy");
                        lock (LockChange)
                        {
                            m_ClientPolicy = new ClientPolicy();

                            m_ClientPolicy = Temp_ClientPolicy;


                        }

                    }
                }
                catch
                {
                    LOG.LogWrite(LogType.Error, "ERROR", "Check Timer ", "ClientPolicy");

                }




            }
        }



        /// <summary>
        /// Sends Message to a registered client with "ID\x03prefix" as the first addMessage
        /// argument. Returns false when the ID is not in ConnectList, when its TenantPrefixNumber
        /// is null, or when the send throws; otherwise true once the call returns.
        /// </summary>
        public static bool Send_Message(string ID, string Message)
        {
            Connect_User_State Client;

            if (ConnectList.ContainsKey(ID))
            {
                try
                {
                    Client = (Connect_User_State)ConnectList[ID];
                    if (Client.TenantPrefixNumber == null)
                    {
                        // This assignment changes only the local value read from ConnectList.
                        Client.TenantPrefixNumber = "";
                        return false;
                    }

                 GlobalHost.ConnectionManager.GetHubContext<MyHub>().Clients.Clients(new List<string> { Client.ConnectKey }).addMessage(ID + "\x03" + Client.TenantPrefixNumber, Message);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }



        public static bool ClientMove(string Message)
        {

            try
            {
                // Replace removes every occurrence of "ClientMove^", not only the leading one.
                string NewMessage = Message.Replace("ClientMove^", "");


                string[] NewMessage_Split = NewMessage.Split('^');

                NewMessage = NewMessage_Split[0];

                return Send_Message(NewMessage, "ChangeGateIP^" + NewMessage_Split[1] + "^" + NewMessage_Split[2]);

                    


            }
            catch
            {

            }
               
            return false;
        }







        /// <summary>
        /// Parses the comma-separated fields of a client message by position: 0 DEVICEID, 1
        /// RCCVVERSION, 2 AUTH, 3 NEWPASS. Empty fields are dropped before indexing, so an empty
        /// field shifts the later fields one position left and their prefix checks then fail.
        /// </summary>
        public class AuthInfo
        {
            private string _deviceId = string.Empty;
            /// <summary>
            /// 단말 ID
            /// </summary>
            public string DeviceId
            {
                get { return _deviceId; }
            }

            private string _rccvVersion = string.Empty;
            /// <summary>
            /// RccV 버전
            /// </summary>
            public string RccvVersion
            {
                get { return _rccvVersion; }
            }

            private bool _useAuth= false;
            /// <summary>
            /// 인증 사용 여부
            /// </summary>
            public bool UseAuth
            {
                get { return _useAuth; }
            }

            private string _authId = string.Empty;
            /// <summary>
            /// 인증 ID
            /// </summary>
            public string AuthId
            {
                get { return _authId; }
            }

            private string _authPassword = string.Empty;
            /// <summary>
            /// 인증 암호
            /// </summary>
            public string AuthPassword
            {
                get { return _authPassword; }
            }

            private bool _useNewAuthPassword = false;
            /// <summary>
            /// 신규 인증 암호 사용 여부
            /// </summary>
            public bool UseNewAuthPassword
            {
                get { return _useNewAuthPassword; }
            }

            private string _currAuthPassword = string.Empty;
            /// <summary>
            /// 인증 암호 재 등록 시 현재 인증 암호
            /// </summary>
            public string CurrAuthPassword
            {
                get { return _currAuthPassword; }
            }

            private string _newAuthPassword = string.Empty;
            /// <summary>
            /// 인증 암호 재 등록 시 수정할 인증 암호
            /// </summary>
            public string NewAuthPassword
            {
                get { return _newAuthPassword; }
            }

            /// <summary>
            /// Resets every field to its default before parsing, so a message without auth fields
            /// yields UseAuth false and empty strings.
            /// </summary>
            public AuthInfo(ref string message)
            {
                this._deviceId = string.Empty;
                this._rccvVersion = string.Empty;
                this._useAuth = false;
                this._authId = string.Empty;
                this._authPassword = string.Empty;

                this._useNewAuthPassword = false;
                this._currAuthPassword = string.Empty;
                this._newAuthPassword = string.Empty;

                this.GetValuesFromMessage(ref message);
            }

            /// <summary>
            /// Null or empty input returns an empty string without calling the decryptor.
            /// </summary>
            private string DecryptPassword(string encPassword)
            {
                string decPassword = string.Empty;
                if (!string.IsNullOrEmpty(encPassword))
                    decPassword = CryptManager.Instance.Decrypt(encPassword, "YOUR_CRYPT_KEY");

                return decPassword;
            }

            private void GetValuesFromMessage(ref string message)
            {
                // setting values from message
               string[] infos = message.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // DeviceID
                if (infos.Length >= 1)
                {
                    // Substring(9) skips the eight letters plus one separator character, so
                    // "DEVICEID:12345" gives "12345".
                    if (infos[0].StartsWith("DEVICEID"))
                        this._deviceId = infos[0].Substring(9);
                }

                // RCCV Version
                if (infos.Length >= 2)
                {
                    // Eleven letters plus one separator: "RCCVVERSION:2.1" gives "2.1".
                    if (infos[1].StartsWith("RCCVVERSION"))
                        this._rccvVersion = infos[1].Substring(12);
                }

                // Authentication Info
                if (infos.Length >= 3)
                {
                    if (infos[2].StartsWith("AUTH"))
                    {
                        // After "AUTH" and one separator the field is "id|encryptedPassword".
                        // Extra parts after the second are ignored, and fewer than two leave
                        // UseAuth false.
                        string[] authInfos = infos[2].Substring(5).Split('|');
                        if (authInfos.Length >= 2)
                        {
                            this._authId = authInfos[0];
                            this._authPassword = this.DecryptPassword(authInfos[1]);
                            this._useAuth = true;
                        }
                    }
                }

                // New Authentication Password Info
                if (infos.Length >= 4)
                {
                    if (infos[3].StartsWith("NEWPASS"))
                    {
                        // After "NEWPASS" and one separator the field is "current|new", both
                        // encrypted. Both are decrypted, and the flag is set only when two parts
                        // exist.
                        string[] newPasswords = infos[3].Substring(8).Split('|');
                        if (newPasswords.Length >= 2)
                        {
                            this._currAuthPassword = this.DecryptPassword(newPasswords[0]);
                            this._newAuthPassword = this.DecryptPassword(newPasswords[1]);
                            this._useNewAuthPassword = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Matches AuthId against DeviceID in Replication_DB.All_UserList. A found user with an
            /// empty stored password gets a first password and authFirstRegistry true. A matching
            /// password gives true; a wrong one gives false. An unknown ID is inserted and read
            /// back. Any exception gives false.
            /// </summary>
            public static bool CheckAuthAccount(AuthInfo authInfo, out bool authFirstRegistry)
            {
                authFirstRegistry = false;

                try
                {
                    bool found = false;

                        for (int i = 0; i < Replication_DB.All_UserList.Count; i++)
                        {
                            Replication_DB.UserList tempItemUser = (Replication_DB.UserList)Replication_DB.All_UserList[i];

                            if (authInfo.AuthId == tempItemUser.DeviceID)
                            {
                                // 패스워드 아직 사용하지 않은 사용자인 경우 (패스워드 없음)
                                if (tempItemUser.Password == "")
                                {
                                    string Temp_FirstRegiPass;

                                    // The cache gets the new password when the message also
                                    // carried NEWPASS, otherwise the AUTH password.
                                    if (authInfo.NewAuthPassword == "")
                                    {
                                        Temp_FirstRegiPass = authInfo._authPassword;
                                    }
                                    else
                                    {
                                        Temp_FirstRegiPass = authInfo.NewAuthPassword;
                                    }


                                    SqlDataBase.DMLStruct FirstRegiPass_DMLStruct = new SqlDataBase.DMLStruct();

                                    FirstRegiPass_DMLStruct.SQLString = "UPDATE [UserListPassword] SET ";
                                    FirstRegiPass_DMLStruct.SQLString += "[Password]='" + SqlText(authInfo._authPassword) + "',";
                                    // "yyyy-MM-dd HH:mm:ss" is 19 characters, which fits the
                                    // VARCHAR(20) LastChangeTime column.
                                    FirstRegiPass_DMLStruct.SQLString += "[LastChangeTime] ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                    FirstRegiPass_DMLStruct.SQLString += " where [UserNumber]='" + SqlText(authInfo.AuthId) + "'";

                                    SqlDataBase.ChoiceDbDML(ref FirstRegiPass_DMLStruct, SqlDataBase.DataBaseName);
                                    // Updates the in-memory user list so the next check compares
                                    // against the newly stored password without another read of
                                    // the table.
                                    Replication_DB.NewAndUpdate(authInfo.AuthId, Temp_FirstRegiPass, DateTime.Now);

                                    authFirstRegistry = true;
                                    return true;
                                }
                                else if (authInfo.AuthPassword == tempItemUser.Password)
                                    return true;
                                else
                                    return false; // 패스워드 불일치
                            } // 인증 ID 일치하는 경우
                        }

                    // 인증 ID 일치하는 항목 없는 경우
                    if (!found)
                    { 
                          SqlDataBase.DMLStruct FirstRegiPass_DMLStruct = new SqlDataBase.DMLStruct();

                    FirstRegiPass_DMLStruct.SQLString = "insert into [UserListPassword] ([UserNumber],[Password],[LastChangeTime]) values('" + SqlText(authInfo.AuthId) + "','" + SqlText(authInfo.AuthPassword) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                    SqlDataBase.ChoiceDbDML(ref FirstRegiPass_DMLStruct, SqlDataBase.DataBaseName);

                    // The insert's own result is not checked; the success of this follow-up select
                    // decides whether the new account is accepted.
                    SqlDataBase.SelectStruct m_SelectStruct = new SqlDataBase.SelectStruct();
                    m_SelectStruct.SQLString = "Select [Password]  from UserListPassword  where  [UserNumber]='" + SqlText(authInfo.AuthId) + "'";
                    SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);

                    if (m_SelectStruct.Succed)
                    {
                        LOG.LogWrite(LogType.Event, "CheckAuthAccount", "insert User UserListPassword", "");
                        Replication_DB.NewAndUpdate(authInfo.AuthId, authInfo.AuthPassword, DateTime.Now);

                        authFirstRegistry = true;
                        return true;
                    }
                    else
                    {
                        LOG.LogWrite(LogType.Fault, "CheckAuthAccount", "insert User UserListPassword Fail", "");

                        return false;
                    }
                    } // 인증 ID 일치하는 항목 없는 경우
                }
                catch 
                {
                    LOG.LogWrite(LogType.Fault, "CheckAuthAccount", "Database Fail", "");
                    return false;
                }


                return false;
            }


     

            /// <summary>
            /// Changes a password only when the stored password equals the decrypted current
            /// password. It then writes the new one, reads it back and updates the in-memory user
            /// list. Returns false when the first select fails, when the passwords differ, or on an
            /// exception; an empty result throws at index 0 and ends in false.
            /// </summary>
            public static bool ReregisterAuthPassword(AuthInfo authInfo)
            {
                try
                {

                    string temp_SelectString = "Select [Password]  from UserListPassword  where  [UserNumber]='" + SqlText(authInfo.AuthId) + "'";
                    string RetPassword = "";

                    SqlDataBase.SelectStruct m_SelectStruct = new SqlDataBase.SelectStruct();
                    m_SelectStruct.SQLString = temp_SelectString;
                    SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);

                    if (m_SelectStruct.Succed == false)
                    {
                        return false;
                    }
                    // Only the first row is read; UserNumber is the table's primary key.
                    RetPassword = m_SelectStruct.ResultSQL[0][0];

                    if (RetPassword == authInfo.CurrAuthPassword)
                    {
                        SqlDataBase.DMLStruct ReregPass_DMLStruct = new SqlDataBase.DMLStruct();

                        ReregPass_DMLStruct.SQLString = "UPDATE [UserListPassword] SET ";
                        ReregPass_DMLStruct.SQLString += "[Password]='" + SqlText(authInfo.NewAuthPassword) + "',";
                        ReregPass_DMLStruct.SQLString += "[LastChangeTime] ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        ReregPass_DMLStruct.SQLString += " where [UserNumber]='" + SqlText(authInfo.AuthId) + "'";

                        SqlDataBase.ChoiceDbDML(ref ReregPass_DMLStruct, SqlDataBase.DataBaseName);





                     temp_SelectString = "Select [Password]  from UserListPassword  where  [UserNumber]='" + SqlText(authInfo.AuthId) + "'";
                    SqlDataBase.SelectStruct m_SelectStruct1 = new SqlDataBase.SelectStruct();
                     m_SelectStruct1.SQLString = temp_SelectString;
                    SqlDataBase.ChoiceDbSelect(ref m_SelectStruct1, SqlDataBase.DataBaseName);

                    // The success of the read-back select decides the result and whether the cache
                    // is updated.
                    if (m_SelectStruct1.Succed)
                    {
                        LOG.LogWrite(LogType.Event, "CheckAuthAccount", "Update User UserListPassword", "");
                        Replication_DB.NewAndUpdate(authInfo.AuthId, authInfo.NewAuthPassword, DateTime.Now);

                        return true;
                    }
                    else
                    {
                        LOG.LogWrite(LogType.Fault, "CheckAuthAccount", "insert User UserListPassword Fail", "");

                        return false;
                    }


                    }

                }
                catch
                {

                }
                return false; // catch
                }
        }



        /// <summary>
        /// Shared state of the file logger. FileSize is the current file's size when it was last
        /// measured and BuffSize counts bytes written since, so their sum estimates the file's
        /// length. MaxFileSize is in bytes once LogInitialize has run, and 0 turns rotation off.
        /// </summary>
        public class Log_Lib_Info
        {
            
            public string LogPath = "";
            public string NowLogFileName = "";
            public string LogFileName = "";
            /// <summary>
            /// Retention in days, used by PolicyDay to delete files whose date in the name is
            /// older.
            /// </summary>
            public int PolicyDay = 180;
            public long FileSize = 1 * 1024;
            public long BuffSize = 1 * 1024;
            /// <summary>
            /// Copied from LogInitialize; LogWrite writes every line whatever this is set to.
            /// </summary>
            public LogLevel LogLevel = LogLevel.Indispensable;
            /// <summary>
            /// Date, as "yyyy_MM_dd", of the files currently written to. A change of day is
            /// detected by comparing against it.
            /// </summary>
            public string BackLogDate = "";
            /// <summary>
            /// Four-digit sequence suffix of the current file; rotation increments it.
            /// </summary>
            public int LogCount = 0;
            /// <summary>
            /// Wildcard pattern for today's files, used by logFileCount.
            /// </summary>
            public string SearchLogFileName = "";
            public long MaxFileSize = 1 * 1024;
            /// <summary>
            /// Notes of deleted or undeletable files, flushed into the current log by the next
            /// LogWrite.
            /// </summary>
            public string DeleteFileList = "";
        }


        public enum LogType
        {
            Request,
            Response,
            Event,
            Fault,
            NotImplemented,
            Error,
        }

        /// <summary>
        /// LogInitialize maps the logLevel column texts "Debug", "Operate" and "Indispensable" to
        /// these values.
        /// </summary>
        public enum LogLevel
        {
            Indispensable,
            Operate,
            Debug
        }
        /// <summary>
        /// File logger. All writes are serialized through LogFileLock, and file names have the form
        /// path + name + "_yyyy_MM_dd_NNNN.LOG".
        /// </summary>
        public static class LOG
        {

            public static void GatewayLOG(string TempLOG)
            {
            }
            public static Log_Lib_Info m_Log_Lib_Info = new Log_Lib_Info();
            /// <summary>
            /// Sets both connection strings before querying, then lets the CmGatewayInfo row for
            /// this gateway override the parameters and GatewayPort. Column values that do not
            /// parse keep the passed-in values. Missing name or path fall back to defaults,
            /// negative numbers become 0, and MaxFileSize is taken as megabytes. Returns false on
            /// any exception.
            /// </summary>
            public static bool LogInitialize(string LogPath, string LogFileName, int PolicyDay, int MaxFileSize, LogLevel m_LogLevel, string m_GatewayIP)
            {
                try
                {
                    SqlDataBase.SelectStruct m_SelectStruct = new SqlDataBase.SelectStruct();
                    m_SelectStruct.SQLString = "Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay from CmGatewayInfo where CmgateIp = '" + SqlText(m_GatewayIP) + "' order by CmgateIp ";

                    // Both files are looked up in the application's base directory; DataBaseName
                    // is used by every query in this class.
                    SqlDataBase.DataBaseName = "Provider=SQLOLEDB;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "\\CM_Gateway_DB.db";
                    SqlDataBase.DataBaseName_log = "Provider=SQLOLEDB;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "\\CM_Gateway_LOG_DB.db";

                    SqlDataBase.ChoiceDbSelect(ref m_SelectStruct, SqlDataBase.DataBaseName);
                    if (m_SelectStruct.Succed)
                    {
                        try
                        {
                            // Each numeric column is parsed in its own try, so one bad value does
                            // not discard the others.
                            int PortNumber = int.Parse(m_SelectStruct.ResultSQL[0][1]);
                            GatewayPort = PortNumber;
                        }
                        catch
                        {

                        }

                        // These are taken as read, and the null and empty checks below replace
                        // missing values.
                        LogFileName = m_SelectStruct.ResultSQL[0][3];
                        LogPath = m_SelectStruct.ResultSQL[0][4];



                        try
                        {
                            int PolicyDay_temp = int.Parse(m_SelectStruct.ResultSQL[0][7]);
                            PolicyDay = PolicyDay_temp;

                        }
                        catch
                        {


                        }
                        try
                        {
                            int MaxFileSize_temp = int.Parse(m_SelectStruct.ResultSQL[0][6]);
                            MaxFileSize = MaxFileSize_temp;

                        }
                        catch
                        {
                        }


                        // Text other than the three names keeps the level passed in.
                        if (m_SelectStruct.ResultSQL[0][5] == "Debug")
                        {
                            m_LogLevel = LogLevel.Debug;
                        }
                        if (m_SelectStruct.ResultSQL[0][5] == "Operate")
                        {
                            m_LogLevel = LogLevel.Operate;

                        }
                        if (m_SelectStruct.ResultSQL[0][5] == "Indispensable")
                        {
                            m_LogLevel = LogLevel.Indispensable;

                        }
                    }



                    // Catches values outside the enum, such as an out-of-range integer cast to
                    // LogLevel, and logs them at Indispensable.
                    if (((m_LogLevel == LogLevel.Indispensable) || (m_LogLevel == LogLevel.Operate) || (m_LogLevel == LogLevel.Debug)) == false)
                    {
                        m_Log_Lib_Info.LogLevel = LogLevel.Indispensable;
                    }
                    else
                    {
                        if (m_LogLevel == LogLevel.Indispensable)
                        {
                            m_Log_Lib_Info.LogLevel = LogLevel.Indispensable;
                        }
                        if (m_LogLevel == LogLevel.Operate)
                        {
                            m_Log_Lib_Info.LogLevel = LogLevel.Operate;
                        }
                        if (m_LogLevel == LogLevel.Debug)
                        {
                            m_Log_Lib_Info.LogLevel = LogLevel.Debug;
                        }
                    }





                    if (LogPath == null)
                    {
                        LogPath = "C:\\temp\\SellaZaLog";
                    }

                    // Negative days or sizes become 0; a MaxFileSize of 0 turns off size rotation
                    // in CreateLogFile.
                    if (PolicyDay < 0)
                    {
                        PolicyDay = 0;
                    }

                    if (MaxFileSize < 0)
                    {
                        MaxFileSize = 0;
                    }


                    if (LogFileName == null)
                    {
                        LogFileName = "Garsatia_log";
                    }

                    if (LogPath == "")
                    {
                        LogPath = "C:\\temp\\SellaZaLog";
                    }

                    if (LogFileName == "")
                    {
                        LogFileName = "Garsatia_log";
                    }

                    try
                    {
                        m_Log_Lib_Info.LogPath = LogPathInitialize(LogPath);
                        m_Log_Lib_Info.LogFileName = LogFileName;
                        m_Log_Lib_Info.PolicyDay = PolicyDay;

                        // Megabytes to bytes: for example 100 becomes 104,857,600.
                        m_Log_Lib_Info.MaxFileSize = MaxFileSize * 1048576;
                        m_Log_Lib_Info.LogCount = 0;
                        m_Log_Lib_Info.BackLogDate = "";

                        // This first write runs CreateLogFile, which creates the day's first file
                        // and sets the current file name.
                        LOG.LogWrite(SignalAndLog.LogType.Event, "LogPath = " + m_Log_Lib_Info.LogPath, "LOG System Start", "");
                        SignalAndLog.LOG.GatewayLOG("LOG Init  return true");
                        return true;
                    }
                    catch
                    {
                        SignalAndLog.LOG.GatewayLOG("LOG Init  return false");

                        return false;
                    }
                }
                catch (Exception e)
                {
                    SignalAndLog.LOG.GatewayLOG("LOG Init ERROR " + e.ToString());

                    return false;
                }
            }


            /// <summary>
            /// Strips trailing backslashes and appends exactly one directory separator. For example
            /// "C:\Logs\\\" gives "C:\Logs\" and "C:\Logs" gives "C:\Logs\". The loop stops before
            /// index 0, so the first character is never stripped.
            /// </summary>
            private static string LogPathInitialize(string LogPath)
            {
                string ReturnString = LogPath;
                string TempString = "";

                for (int i = LogPath.Length; i > 1; i--)
                {
                    TempString = LogPath.Substring((i - 1), 1);

                    if (TempString == "\\")
                    {
                        ReturnString = LogPath.Substring(0, (i - 1));
                    }
                    else
                    {
                        return ReturnString + Path.DirectorySeparatorChar;
                    }
                }
                return ReturnString + Path.DirectorySeparatorChar;
            }


            /// <summary>
            /// Finds the highest four-digit suffix among today's files matching SearchLogFileName,
            /// stores it in LogCount and returns it zero-padded. For example a file ending
            /// "_0003.LOG" has the path, name and date prefix removed, then ".LOG" and "_" removed,
            /// leaving "0003", which gives 3 and "0003". Any exception returns "0000" and leaves
            /// LogCount unchanged.
            /// </summary>
            private static string logFileCount()
            {
                try
                {
                    if (m_Log_Lib_Info.NowLogFileName == "")
                    {
                        m_Log_Lib_Info.NowLogFileName = m_Log_Lib_Info.LogPath + m_Log_Lib_Info.LogFileName + "_" + m_Log_Lib_Info.BackLogDate + "_" + "0000" + ".LOG";
                    }


                    string[] SearchFiles = System.IO.Directory.GetFiles(m_Log_Lib_Info.LogPath, m_Log_Lib_Info.SearchLogFileName, System.IO.SearchOption.TopDirectoryOnly);

                    string TempFileString = "";
                    int SaveMaxCount = 0;

                    int tempInt = 0;
                    string OnlyFileName = m_Log_Lib_Info.LogPath + m_Log_Lib_Info.LogFileName + "_" + m_Log_Lib_Info.BackLogDate;

                    for (int i = 0; i < SearchFiles.Length; i++)
                    {

                        TempFileString = SearchFiles[i].Replace(OnlyFileName, "");

                        TempFileString = TempFileString.Replace(".LOG", "");
                        TempFileString = TempFileString.Replace("_", "");

                        // Only exactly four remaining characters count, so names with other text
                        // after the date are skipped; non-numeric ones fail int.Parse and are
                        // skipped too.
                        if (TempFileString.Length == 4)
                        {
                            try
                            {
                                tempInt = int.Parse(TempFileString);
                                if (tempInt > SaveMaxCount)
                                {
                                    SaveMaxCount = tempInt;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }


                    // Measures the file named before this call; CreateLogFile remeasures the
                    // selected file right afterwards.
                    FileInfo Fileinfo = new FileInfo(m_Log_Lib_Info.NowLogFileName.ToString());
                    m_Log_Lib_Info.FileSize = Fileinfo.Length;

                    m_Log_Lib_Info.BuffSize = 0;

                    m_Log_Lib_Info.LogCount = SaveMaxCount;
                    return SaveMaxCount.ToString("#0000");
                }
                catch
                {
                    return "0000";
                }
            }
            /// <summary>
            /// Guards all file logger state; LogWrite takes it around each write.
            /// </summary>
            public static object LogFileLock = new object();

            /// <summary>
            /// Deletes log files whose date in the name plus PolicyDay days is earlier than now,
            /// and records each attempt in DeleteFileList. A name qualifies only when, after
            /// removing path, name and ".LOG", exactly 16 characters remain in the form
            /// "_yyyy_MM_dd_NNNN". Files that fail to parse are skipped one by one.
            /// </summary>
            private static bool PolicyDay()
            {
                m_Log_Lib_Info.DeleteFileList = "";

                try
                {
                    string[] SearchFiles = System.IO.Directory.GetFiles(m_Log_Lib_Info.LogPath, "*" + m_Log_Lib_Info.LogFileName + "*", System.IO.SearchOption.TopDirectoryOnly);

                    string TempFileString = "";
                    string OnlyFileName = m_Log_Lib_Info.LogPath + m_Log_Lib_Info.LogFileName;
                    string StringDate = "";
                    DateTime TempDateTime = DateTime.Now;
                    for (int i = 0; i < SearchFiles.Length; i++)
                    {
                        try
                        {
                            TempFileString = SearchFiles[i].Replace(OnlyFileName, "");
                            TempFileString = TempFileString.Replace(".LOG", "");
                            if (TempFileString.Length == (1 + 10 + 5))
                            {
                                // Characters 1 to 10 are the date, for example "_2020_01_31_0002"
                                // gives "2020_01_31", which ParseExact reads as midnight of that
                                // day.
                                StringDate = TempFileString.Substring(1, (10));

                                TempDateTime = System.DateTime.ParseExact(StringDate, "yyyy_MM_dd", null);

                                // PolicyDay 사용하여 다른 것은 삭제해라
                                if (TempDateTime.AddDays(m_Log_Lib_Info.PolicyDay) < DateTime.Now)
                                {
                                    try
                                    {
                                        System.IO.File.Delete(SearchFiles[i]);

                                        m_Log_Lib_Info.DeleteFileList += (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff") + " : " + SearchFiles[i] + " Log File Delete (for Policy ...  Set = " + m_Log_Lib_Info.PolicyDay.ToString() + ")\r\n");
                                    }
                                    catch
                                    {
                                        m_Log_Lib_Info.DeleteFileList += (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff") + " : " + SearchFiles[i] + " Log File Delete Fail (for Policy ...  Set = " + m_Log_Lib_Info.PolicyDay.ToString() + ")\r\n");
                                    }

                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    return true;
                }
                catch
                {

                }
                return false;
            }
            /// <summary>
            /// Called before every write. On the first call of each day it sets the date and search
            /// pattern, runs the retention cleanup, makes sure the _0000 file exists, and resumes
            /// the highest-numbered file of the day. It then rotates to the next number once the
            /// written bytes reach MaxFileSize.
            /// </summary>
            public static void CreateLogFile()
            {

                if (m_Log_Lib_Info.BackLogDate != DateTime.Now.ToString("yyyy_MM_dd"))
                {
                    m_Log_Lib_Info.BackLogDate = DateTime.Now.ToString("yyyy_MM_dd");
                    m_Log_Lib_Info.SearchLogFileName = "*" + m_Log_Lib_Info.LogFileName + "_" + DateTime.Now.ToString("yyyy_MM_dd") + "*.*";


                    string FirstFileName = m_Log_Lib_Info.LogPath + m_Log_Lib_Info.LogFileName + "_" + DateTime.Now.ToString("yyyy_MM_dd") + "_" + "0000" + ".LOG";

                    PolicyDay();

                    // The directory is created as needed and an empty _0000 file is made, so
                    // logFileCount and the FileInfo below find at least one file.
                    if (!File.Exists(FirstFileName))
                    {
                        DirectoryInfo di = new DirectoryInfo(m_Log_Lib_Info.LogPath);
                        if (!(di.Exists))
                            di.Create();

                        FileStream OutputStream = File.Open(FirstFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                        OutputStream.Close();
                    }


                    string LogEndNumber = logFileCount();
                    m_Log_Lib_Info.NowLogFileName = m_Log_Lib_Info.LogPath + m_Log_Lib_Info.LogFileName + "_" + DateTime.Now.ToString("yyyy_MM_dd") + "_" + LogEndNumber + ".LOG";
                    FileInfo NowFileinfo = new FileInfo(m_Log_Lib_Info.NowLogFileName.ToString());
                    m_Log_Lib_Info.FileSize = NowFileinfo.Length;
                    m_Log_Lib_Info.BuffSize = 0;
                }

                if (m_Log_Lib_Info.MaxFileSize != 0)
                {
                    // The check runs before a write, so a file can exceed the limit by up to one
                    // line. For example a limit of 1,048,576 with FileSize 1,048,000 and BuffSize
                    // 600 gives 1,048,600, and the next line goes to the following number.
                    if ((m_Log_Lib_Info.BuffSize + m_Log_Lib_Info.FileSize) >= m_Log_Lib_Info.MaxFileSize)
                    {
                        m_Log_Lib_Info.LogCount = m_Log_Lib_Info.LogCount + 1;
                        m_Log_Lib_Info.NowLogFileName = m_Log_Lib_Info.LogPath + m_Log_Lib_Info.LogFileName + "_" + DateTime.Now.ToString("yyyy_MM_dd") + "_" + m_Log_Lib_Info.LogCount.ToString("#0000") + ".LOG";
                        // If the next numbered file already exists, its current size is used
                        // instead of starting at zero.
                        if (!File.Exists(m_Log_Lib_Info.NowLogFileName))
                        {
                            DirectoryInfo di = new DirectoryInfo(m_Log_Lib_Info.LogPath);
                            if (!(di.Exists))
                                di.Create();

                            FileStream OutputStream = File.Open(m_Log_Lib_Info.NowLogFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                            OutputStream.Close();

                            m_Log_Lib_Info.BuffSize = 0;
                            m_Log_Lib_Info.FileSize = 0;
                        }
                        else
                        {
                            FileInfo Fileinfo = new FileInfo(m_Log_Lib_Info.NowLogFileName.ToString());
                            m_Log_Lib_Info.FileSize = Fileinfo.Length;

                            m_Log_Lib_Info.BuffSize = 0;
                        }
                    }
                }
            }

            /// <summary>
            /// Logs the element's XML text as the content.
            /// </summary>
            public static void LogWriteXML(SignalAndLog.LogType state, string Category, XElement element ,string CM_IP)
            {
                LogWrite(state, Category, element.ToString(), CM_IP);
            }

            /// <summary>
            /// Adds "CM_IP = ..." to the category when an IP is given. Under LogFileLock it
            /// prepares the current file, writes any pending deletion notes, then appends
            /// "timestamp : type\tcategory\tcontent". Errors are swallowed, and a logger with no
            /// file name is first set up with default settings.
            /// </summary>
            public static void LogWrite(SignalAndLog.LogType state, string Category, string Content,string CM_IP)
            {
                string Work = state.ToString();
                if (CM_IP == null)
                {
                    CM_IP = "";
                }
                if (CM_IP != "")
                {
                    if (Category == "")
                    {
                        Category += "CM_IP = " + CM_IP;
                    }
                    else
                    {
                        Category += " , " + "CM_IP = " + CM_IP;
                    }
                }


                FileStream OutputStream = null;
                StreamWriter StreamWriter = null;

                lock (LogFileLock)
                {

                    #region Sub-Proc - DataBase)
                    try
                    {
                        CreateLogFile();


                        if (m_Log_Lib_Info.DeleteFileList != "")
                        {
                            string temp_delete_File_LOG = m_Log_Lib_Info.DeleteFileList;
                            m_Log_Lib_Info.DeleteFileList = "";
                            OutputStream = File.Open(m_Log_Lib_Info.NowLogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                            StreamWriter = new StreamWriter(OutputStream, System.Text.Encoding.GetEncoding("utf-8"));

                            StreamWriter.WriteLine(temp_delete_File_LOG);

                            StreamWriter.Flush();
                            StreamWriter.Close();
                        }


                        // The text already ends in \r\n and WriteLine adds another line break, so
                        // each entry is followed by an empty line.
                        string TotalLogText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff") + " : "+Work+"\t" + Category + "\t" + Content + "\r\n";
                        // BuffSize grows by the ASCII byte count, one byte per character of the
                        // line.
                        byte[] TotalLogTextBuff = Encoding.ASCII.GetBytes(TotalLogText);

                        OutputStream = File.Open(m_Log_Lib_Info.NowLogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                        StreamWriter = new StreamWriter(OutputStream, System.Text.Encoding.GetEncoding("utf-8"));


                        StreamWriter.WriteLine(TotalLogText);

                        StreamWriter.Flush();
                        StreamWriter.Close();

                        m_Log_Lib_Info.BuffSize += TotalLogTextBuff.Length;


                    }
                    catch
                    {
                        if (m_Log_Lib_Info.LogFileName == "")
                        {
                            // LogInitialize itself calls LogWrite. The lock allows that re-entry
                            // on the same thread, and the inner call takes the normal path once a
                            // file name is set.
                            LogInitialize(@"c:\Temp\Garsatia\", "Garsatia_BasicLogFile", 180, 100, SignalAndLog.LogLevel.Indispensable, SignalAndLog.GatewayIP);
                        }
                    }
                    finally
                    {
                        // Closes the writer if an exception left it open; closing an already
                        // closed writer has no effect.
                        if (StreamWriter != null) StreamWriter.Close();
                    }
                    #endregion 
                }
            }
        }
    }
}
