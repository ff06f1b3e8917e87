using System;
using System.Windows.Forms;
using CmGatewayManager.Class;

namespace CmGatewayManager
{
    static class Program
    {
        /// <summary>
        /// The admin tool opens CM_Gateway_DB.db beside itself, as the gateway does; a missing
        /// file is created from the schema.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SqlDataBase.DataBaseName = "Provider=SQLOLEDB;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "CM_Gateway_DB.db";
            Application.Run(new MainForm());
        }
    }
}
