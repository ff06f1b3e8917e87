using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using Microsoft.AspNet.SignalR.Client;

namespace ELVIZOData
{
    /// <summary>
    /// The SQLite database shared by the gateway and the admin tool (CM_Gateway_DB.db), and the
    /// remote select through another gateway's hub. Every result value is returned as text. It
    /// writes no gateway log, since the admin tool uses it too; a failure leaves Succed false.
    /// </summary>
    public class SqlDataBase
    {
        public struct SelectStruct
        {
            public string SQLString;
            /// <summary>
            /// True only when the query ran and returned at least one row.
            /// </summary>
            public bool Succed;
            public List<List<string>> ResultSQL;
        }

        public struct DMLStruct
        {
            public string SQLString;
            public bool Succed;
        }

        private static string _dataBaseName = "";
        public static string DataBaseName_log = "";

        /// <summary>
        /// The connection string. Paths are written with backslashes; SQLite gets the platform's
        /// separator. A database file that does not exist yet is created from the schema.
        /// </summary>
        public static string DataBaseName
        {
            get { return _dataBaseName; }
            set
            {
                _dataBaseName = value.Replace('\\', Path.DirectorySeparatorChar);
                CreateFromSchema(_dataBaseName);
            }
        }

        private static void CreateFromSchema(string connectionString)
        {
            string file = new SQLiteConnectionStringBuilder(connectionString).DataSource;
            if (string.IsNullOrEmpty(file) || File.Exists(file))
                return;
            string schema;
            using (Stream stream = typeof(SqlDataBase).Assembly.GetManifestResourceStream("CM_Gateway_DB.sql"))
            using (StreamReader reader = new StreamReader(stream))
                schema = reader.ReadToEnd();
            DMLStruct create = new DMLStruct();
            create.SQLString = schema;
            ChoiceDbDML(ref create, connectionString);
        }

        public static void ChoiceDbSelect(ref SelectStruct select, string dbName)
        {
            select.Succed = false;
            select.ResultSQL = new List<List<string>>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(dbName))
                using (SQLiteCommand command = new SQLiteCommand(select.SQLString, connection))
                {
                    connection.Open();
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            List<string> row = new List<string>();
                            for (int i = 0; i < reader.FieldCount; i++)
                                row.Add(reader.IsDBNull(i) ? "" : Convert.ToString(reader.GetValue(i)));
                            select.ResultSQL.Add(row);
                        }
                    }
                }
                select.Succed = select.ResultSQL.Count > 0;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("ChoiceDbSelect " + ex.Message);
            }
        }

        public static void ChoiceDbDML(ref DMLStruct dml, string dbName)
        {
            dml.Succed = false;
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(dbName))
                using (SQLiteCommand command = new SQLiteCommand(dml.SQLString, connection))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
                dml.Succed = true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("ChoiceDbDML " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the text on the gateway at ip:port through its hub (MyHub.DbSelect): a select on
        /// that gateway's database, or one of the hub's commands.
        /// </summary>
        public static void IP_DbSelect(ref SelectStruct select, string ip, string port)
        {
            select.Succed = false;
            select.ResultSQL = new List<List<string>>();
            try
            {
                using (HubConnection connection = new HubConnection("http://" + ip + ":" + port + "/"))
                {
                    IHubProxy hub = connection.CreateHubProxy("MyHub");
                    if (!connection.Start().Wait(TimeSpan.FromSeconds(10)))
                        return;
                    List<List<string>> rows = hub.Invoke<List<List<string>>>("DbSelect", select.SQLString).Result;
                    if (rows != null)
                        select.ResultSQL = rows;
                    select.Succed = select.ResultSQL.Count > 0;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("IP_DbSelect " + ip + ":" + port + " " + ex.Message);
            }
        }
    }

    /// <summary>
    /// The remote select of SqlDataBase, as Replication_DB names it for the backup gateways.
    /// </summary>
    public class BackupGatewaySqlDataBase : SqlDataBase
    {
    }
}
