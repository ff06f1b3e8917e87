using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;

namespace ELVIZOData
{
    /// <summary>
    /// The hub that clients, the admin tool and backup gateways call. Every answer to a client
    /// goes out as addMessage(a, b).
    /// </summary>
    public class MyHub : Hub
    {
        public override Task OnConnected()
        {
            Clients.Caller.addMessage("OnConnected", Context.ConnectionId);
            return base.OnConnected();
        }

        /// <summary>
        /// name is "UserID\x03ConnectionId".
        /// </summary>
        public void Send(string name, string message)
        {
            object clientIP;
            Context.Request.Environment.TryGetValue("server.RemoteIpAddress", out clientIP);
            SignalAndLog.Client_Message(name, message, clientIP as string);
        }

        /// <summary>
        /// The remote select (SqlDataBase.IP_DbSelect). "ClientMove^id^ip^port" and
        /// "Select Update All List" are commands that answer one row when they succeeded; any other
        /// text is a select on this gateway's database.
        /// </summary>
        public List<List<string>> DbSelect(string sqlString)
        {
            List<List<string>> done = new List<List<string>> { new List<string> { "OK" } };
            if (sqlString.StartsWith("ClientMove^"))
                return SignalAndLog.ClientMove(sqlString) ? done : new List<List<string>>();
            if (sqlString == "Select Update All List")
            {
                Replication_DB.InitUserList();
                SignalAndLog.All_Client_Re_reg();
                return done;
            }
            SqlDataBase.SelectStruct select = new SqlDataBase.SelectStruct();
            select.SQLString = sqlString;
            SqlDataBase.ChoiceDbSelect(ref select, SqlDataBase.DataBaseName);
            return select.ResultSQL;
        }
    }
}
