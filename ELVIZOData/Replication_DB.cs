/*
 * Keeps an in-memory copy of the local UserListPassword table and regularly pulls newer passwords
 * from backup gateways listed in ClientIpPolicy. InitUserList fills All_UserList from the local
 * database, and GetBackupGatewayInfo fills the parallel BackupGatewayIP and BackupGatewayPort
 * lists. ThreadingCheckDB loops forever and, every 200 seconds, either loads the gateway lists
 * while they are empty or runs CheckBackupGateway. That method compares each backup row with
 * All_UserList, writes a newer password to the local table first, and only then updates the
 * in-memory entry through NewAndUpdate. All members are static, so every caller shares the same
 * lists and the single AddUserList value.
 */
using System;
using System.Collections;
using System.Linq;

using System.Threading;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.Data.SQLite;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Diagnostics.Eventing.Reader;
using RCCEntity;

namespace ELVIZOData
{
    public class Replication_DB
    {
        /// <summary>
        /// Holds boxed UserList values, one per DeviceID as loaded by InitUserList; reading an item
        /// unboxes a copy, so a change only takes effect when the value is written back to its
        /// index.
        /// </summary>
        public static ArrayList All_UserList = new ArrayList();
        /// <summary>
        /// Taken only around writing a single slot or appending in NewAndUpdate; the searches over
        /// All_UserList run outside it.
        /// </summary>
        public static object UserLock = new object();
        /// <summary>
        /// Parallel with BackupGatewayPort: index j in one list belongs to index j in the other, so
        /// both must be appended together, as GetBackupGatewayInfo does.
        /// </summary>
        public static ArrayList BackupGatewayIP = new ArrayList();
        public static ArrayList BackupGatewayPort = new ArrayList();
        /// <summary>
        /// One user's stored credentials; DeviceID holds the UserNumber column and LastTime the
        /// LastChangeTime column, which decides which copy of a password is newer.
        /// </summary>
        public struct UserList
        {

            public string DeviceID;
            public string Password;
            public DateTime LastTime;
        }

        /// <summary>
        /// Shared scratch value that NewAndUpdate fills before storing it; because it is a struct,
        /// storing it boxes a copy, so later calls do not alter entries already in All_UserList.
        /// </summary>
        public static UserList AddUserList = new UserList();
        /// <summary>
        /// Appends the backup address of each ClientIpPolicy row, with the port from the fourth
        /// column, to the backup lists. Nothing is cleared first, so a backup IP named in several
        /// rows is added once per row; ThreadingCheckDB calls this only while the lists are empty.
        /// </summary>
        public static void GetBackupGatewayInfo()
        {
            SqlDataBase.SelectStruct SelectTB = new SqlDataBase.SelectStruct();
            SelectTB.SQLString = "Select CmgateIp,BackupIP,RedundancyDEV,BackupPort from ClientIpPolicy order by CmgateIp";
            SqlDataBase.ChoiceDbSelect(ref SelectTB, SqlDataBase.DataBaseName);
            if (SelectTB.Succed)
            {
                for (int i = 0; i < SelectTB.ResultSQL.Count; i++)
                {
                    // Column 1 is BackupIP; skipping a match with GatewayIP keeps this gateway
                    // from replicating from itself, and the check below skips rows with no backup
                    // IP.
                    if (SignalAndLog.GatewayIP != SelectTB.ResultSQL[i][1])
                    {
                        if (SelectTB.ResultSQL[i][1] != "")
                        {
                            BackupGatewayIP.Add(SelectTB.ResultSQL[i][1]);
                            BackupGatewayPort.Add(SelectTB.ResultSQL[i][3]);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Stores the credentials under UserID, replacing the matching entry in place or appending
        /// one when no DeviceID matches. Each write is tried up to 50 times with a 50 ms pause
        /// after a failure, so one write can wait about 2.5 seconds.
        /// </summary>
        public static void NewAndUpdate(string UserID, string PWD, DateTime LastTime)
        {
            AddUserList.DeviceID = UserID;
            AddUserList.Password = PWD;
            AddUserList.LastTime = LastTime;
            bool Flag = false;
            // Linear search by DeviceID; the first match is replaced and the search stops, so a
            // later entry with the same DeviceID is left as it is.
            for (int i = 0; i < All_UserList.Count; i++)
            {
                Replication_DB.UserList All_UserListData = (Replication_DB.UserList)All_UserList[i];
                if (AddUserList.DeviceID == All_UserListData.DeviceID)
                {
                    int AddProcess = 0;
                    while (AddProcess < 50)
                    {
                        try
                        {

                            lock (UserLock)
                            {
                                All_UserList[i] = AddUserList;
                            }
                            Flag = true;
                            break;
                        }
                        catch
                        {
                            Thread.Sleep(50);
                            AddProcess++;
                        }
                    }

                    break;
                }
            }

            // Flag is set only after a successful replacement, so this branch handles a UserID not
            // yet in the list.
            if (!Flag)
            {
                int AddProcess = 0;
                while (AddProcess < 50)
                {
                    try
                    {

                        lock (UserLock)
                        {
                            All_UserList.Add(AddUserList);
                        }
                       
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(50);
                        AddProcess++;
                    }
                }

            }
        }


        /// <summary>
        /// Rebuilds All_UserList from the local UserListPassword table, trying up to three times. A
        /// query that reports Succed false ends the loop at once and leaves the list empty; only an
        /// exception, which is logged, leads to another try.
        /// </summary>
        public static void InitUserList()
        {
            for (int Retry = 0; Retry < 3; Retry++)
            {
                try
                {
                    // Clearing at the start of each try drops rows added by an earlier try that
                    // threw partway through.
                    All_UserList.Clear();
                    string strSQL = "Select [UserNumber],[Password],[LastChangeTime]  from UserListPassword  ";
                    SqlDataBase.SelectStruct QueryTable = new SqlDataBase.SelectStruct();
                    QueryTable.SQLString = strSQL;
                    //取得主設備Table
                    SqlDataBase.ChoiceDbSelect(ref QueryTable, SqlDataBase.DataBaseName);
                    if (QueryTable.Succed == true)
                    {  //如果清單存在
                        // One struct is reused for every row; All_UserList.Add boxes a copy, so
                        // overwriting its fields for the next row leaves entries already added
                        // unchanged.
                        Replication_DB.UserList All_UserListData = new Replication_DB.UserList();
                        for (int k = 0; k < QueryTable.ResultSQL.Count; k++)
                        {
                            All_UserListData.DeviceID = QueryTable.ResultSQL[k][0];
                            All_UserListData.Password = QueryTable.ResultSQL[k][1];
                           
                            // A change time in another form leaves DateTime.MinValue, so a backup gateway's copy counts as newer.
                            DateTime.TryParseExact(QueryTable.ResultSQL[k][2], "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out All_UserListData.LastTime);
                            // When the table holds the same UserNumber twice, only the first row
                            // read is kept.
                            if (!All_UserList.Cast<Replication_DB.UserList>().Any(u => u.DeviceID == All_UserListData.DeviceID))
                            {
                                All_UserList.Add(All_UserListData);
                            }
                        }
                    }
                    break;
                }
                catch
                {
                    //unknow Error
                    SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Event, "InitUserList", "Select All", "");
                    continue;
                }

            }
        }
        /// <summary>
        /// Compares each backup gateway's UserListPassword rows with All_UserList, gateway by
        /// gateway in list order. For a known user whose password differs, the backup's password
        /// replaces the local one only when the backup's change time is later than the local
        /// LastTime. The local table is written first and the memory entry only after that write
        /// succeeds. Users missing from All_UserList are passed to CheckAuthAccount instead.
        /// </summary>
        public static void CheckBackupGateway()
        {
            if (Replication_DB.BackupGatewayIP != null)
            {
                if (Replication_DB.BackupGatewayIP.Count > 0)
                {
                    BackupGatewaySqlDataBase.SelectStruct BackupDB = new BackupGatewaySqlDataBase.SelectStruct();
                    for (int j = 0; j < Replication_DB.BackupGatewayIP.Count; j++)
                    {
                        BackupDB.SQLString = "Select [UserNumber],[Password],[LastChangeTime] From [UserListPassword] ";
                        // The port comes from the same index j as the IP; a gateway whose query
                        // fails is skipped and the next one is tried.
                        BackupGatewaySqlDataBase.IP_DbSelect(ref BackupDB, Replication_DB.BackupGatewayIP[j].ToString(), Replication_DB.BackupGatewayPort[j].ToString());
                        if (BackupDB.Succed)
                        {
                            bool UserFindFlag = false;
                            for (int BackupRow = 0; BackupRow < BackupDB.ResultSQL.Count; BackupRow++)
                            {
                                UserFindFlag = false;
                                //找UserID找是否有此項目
                                for (int UserIndex = 0; UserIndex < Replication_DB.All_UserList.Count; UserIndex++)
                                {
                                    Replication_DB.UserList All_UserListData = (Replication_DB.UserList)Replication_DB.All_UserList[UserIndex];
                                    // Column 0 is UserNumber; once a match has a differing
                                    // password, the break below ends the search, while a match
                                    // with the same password needs no change.
                                    if (All_UserListData.DeviceID == BackupDB.ResultSQL[BackupRow][0])
                                    {
                                        UserFindFlag = true;
                                        //確定是否要更新
                                        if (All_UserListData.Password != BackupDB.ResultSQL[BackupRow][1])
                                        {
                                            //應該不會有空白著情形
                                            //取得Auth字串
                                            string AuthPWD = CryptManager.Instance.Encrypt(BackupDB.ResultSQL[BackupRow][1], "YOUR_CRYPT_KEY");
                                            // The backup's UserNumber is used as both device ID
                                            // and account, with the encrypted password after the
                                            // vertical bar; AuthId and AuthPassword are then read
                                            // from the resulting AuthInfo.
                                            string AuthMessage = "DEVICEID:" + BackupDB.ResultSQL[BackupRow][0] + ",RCCVVERSION:R1.0.21,AUTH:" + BackupDB.ResultSQL[BackupRow][0] + "|" + AuthPWD;
                                            SignalAndLog.AuthInfo AuthAccount = new SignalAndLog.AuthInfo(ref AuthMessage);
                                            try
                                            {
                                                // ParseExact throws on any other format; the catch
                                                // below logs it and leaves that user unchanged.
                                                DateTime PWDTime = DateTime.ParseExact(BackupDB.ResultSQL[BackupRow][2], "yyyy-MM-dd HH:mm:ss", null);
                                                // Example: if the local LastTime is one minute
                                                // earlier than the backup's, the update runs; if the
                                                // two are equal or the local one is later, nothing
                                                // changes even though the passwords differ.
                                                if (All_UserListData.LastTime < PWDTime)
                                                {
                                                    //S1:變更SDB
                                                    SqlDataBase.DMLStruct UpdateUserListPWD = new SqlDataBase.DMLStruct();
                                                    UpdateUserListPWD.SQLString = "UPDATE [UserListPassword] SET ";
                                                    // Single quotes are doubled so the values fit inside
                                                    // SQL string literals; the change time is written in
                                                    // the same text form in which it was read from the
                                                    // backup.
                                                    UpdateUserListPWD.SQLString = UpdateUserListPWD.SQLString + "[Password]='" + BackupDB.ResultSQL[BackupRow][1].Replace("'", "''") + "',";
                                                    UpdateUserListPWD.SQLString = UpdateUserListPWD.SQLString + "[LastChangeTime] ='" + BackupDB.ResultSQL[BackupRow][2].Replace("'", "''") + "' where [UserNumber]='"
                                                        + AuthAccount.AuthId.Replace("'", "''") + "'";
                                                    SqlDataBase.ChoiceDbDML(ref UpdateUserListPWD, SqlDataBase.DataBaseName);
                                                    // Only a successful table write updates
                                                    // All_UserList, with the backup's change time, so
                                                    // the next pass sees equal times and does not repeat
                                                    // this update.
                                                    if (UpdateUserListPWD.Succed)
                                                    {
                                                        //S2:更新MDB _ LIST
                                                        NewAndUpdate(AuthAccount.AuthId, AuthAccount.AuthPassword, PWDTime);
                                                    }
                                                    else
                                                    {
                                                        SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "CheckBackupGateway", "UPDATE Fail " + AuthAccount.AuthId, "");
                                                    }
                                                }
                                            }
                                            catch (Exception ep)
                                            {
                                                SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Error, "CheckBackupGateway", "UPDATE Fail " + AuthAccount.AuthId + " " + ep.Message, "");
                                            }

                                            //跳出FOR
                                            break;
                                        }
                                    }

                                }
                                //DB UserList 沒有找到user
                                if (!UserFindFlag)
                                {
                                    // A user present on the backup but absent from All_UserList is
                                    // put in the same auth message form and passed to
                                    // CheckAuthAccount; nothing is added to All_UserList here.
                                    bool authFirstRegistry;

                                    //應該不會有空白著情形
                                    //取得Auth字串
                                    string AuthPWD = CryptManager.Instance.Encrypt(BackupDB.ResultSQL[BackupRow][1], "YOUR_CRYPT_KEY");

                                    string AuthMessage = "DEVICEID:" + BackupDB.ResultSQL[BackupRow][0] + ",RCCVVERSION:R1.0.21,AUTH:" + BackupDB.ResultSQL[BackupRow][0] + "|" + AuthPWD;
                                    SignalAndLog.AuthInfo AuthAccount = new SignalAndLog.AuthInfo(ref AuthMessage);
                                    if (SignalAndLog.AuthInfo.CheckAuthAccount(AuthAccount, out authFirstRegistry))
                                    {
                                        //不用做事
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Never returns: each cycle sleeps 200 one-second steps, about 3 minutes 20 seconds, then
        /// syncs when backup gateways are known or loads them otherwise. Loading and syncing fall
        /// in separate cycles, so the first sync comes one cycle after the lists are filled.
        /// </summary>
        public static void ThreadingCheckDB()
        {

            while (true)
            {
                try
                {
                    for (int i = 0; i < 200; i++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        
                    }
                    if (Replication_DB.BackupGatewayIP != null)
                    {
                        if (Replication_DB.BackupGatewayIP.Count > 0)
                        {
                            CheckBackupGateway();
                        }
                        else
                        {
                            GetBackupGatewayInfo();
                        }
                    }
                    else
                    {
                        GetBackupGatewayInfo();
                    }
                }
                catch (Exception ep)
                {
                    // Line breaks are replaced so the whole exception text fits on one log line;
                    // the loop carries on after any exception.
                    SignalAndLog.LOG.LogWrite(SignalAndLog.LogType.Event, "ThreadingCheckDB", "UPDATE", ep.ToString().Replace("\r\n", "__"));
                }

            }
        }
    }
}
