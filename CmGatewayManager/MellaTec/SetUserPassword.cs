using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.AspNet.SignalR.Client;
using System.Net.Http;
using CmGatewayManager.Class;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace MellaTec
{
    public partial class SetUserPassword : Form
    {
        private string LocalGateIP = "";
        private string LocalGatePort = "";

        public SetUserPassword()
        {
            InitializeComponent();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private int SearchPassword(string UserID)
        {
            for (int i = 0; i < this.UserList.Items.Count; i++)
            {
                if (this.UserList.Items[i].SubItems[0].Text.ToString() == UserID)
                {
                    return i;
                }
            }
            return -1;
        }

        private bool UpdatePassword(string Userid, string Password)
        {
            SqlDataBase.DMLStruct SQL;
            SQL = new SqlDataBase.DMLStruct();

            // 전체 문장 만들기
            SQL.SQLString = "UPDATE [UserListPassword] SET ";
            // 변경 값 만들기

            SQL.SQLString = SQL.SQLString + "[Password]='" + Password.Replace("'", "''") + "',";
            SQL.SQLString = SQL.SQLString + "[LastChangeTime] ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                + "' where [UserNumber]='" + Userid.Replace("'", "''") + "'"; ;


            SqlDataBase.ChoiceDbDML(ref SQL, SqlDataBase.DataBaseName);


            if (!SQL.Succed)
            {
                MessageBox.Show("Data Save fail Retry !!!!");
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool InsertUserList()
        {
            SqlDataBase.SelectStruct SQL;

            bool IsUpdate = false;
            bool IsSaved = true;
            int index = -1;

            string SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";

            SQL = new SqlDataBase.SelectStruct();
            SQL.SQLString = SQLString;


            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                for (int i = 0; i < SQL.ResultSQL.Count; i++)
                {
                    index = SearchPassword(SQL.ResultSQL[i][0].ToString());

                    if (index != -1)
                    {
                        if (SQL.ResultSQL[i][1].ToString() != this.UserList.Items[index].SubItems[1].Text)
                        {
                         // A failed update ends the save; the ones before it still reach the gateway below.
                         if (!UpdatePassword(SQL.ResultSQL[i][0].ToString(), this.UserList.Items[index].SubItems[1].Text)) { IsSaved = false; break; }

                         IsUpdate = true;
                        }
                    }
                    this.Invoke((MethodInvoker)delegate
                    {
                        ButtonSave.Text = SQL.ResultSQL.Count.ToString() + "/" + i.ToString();
                    });

                    Application.DoEvents();

                }
            }

            if (IsUpdate == true)
            {
                SqlDataBase.SelectStruct SQL1 = new SqlDataBase.SelectStruct();
                SQL1.SQLString = "Select Update All List";
                SqlDataBase.IP_DbSelect(ref SQL1, LocalGateIP, LocalGatePort);
                if (!SQL1.Succed) MessageBox.Show("Gateway Update All List fail !!!!");
            }

            return IsSaved;
        }


        private void UserList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (this.UserList.Items[e.ItemIndex].SubItems[0].Text.ToString() != "")
            {
                textUser.Text = this.UserList.Items[e.ItemIndex].SubItems[0].Text.ToString();
                textPassword.Text = this.UserList.Items[e.ItemIndex].SubItems[1].Text.ToString();
            }
            else
            {
                MessageBox.Show("Fail Data Select");
            }
        }

        private void UserListDisplay()
        {
            try
            {
                SqlDataBase.SelectStruct SQL;

                this.UserList.Items.Clear();

                string SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";

                SQL = new SqlDataBase.SelectStruct();
                SQL.SQLString = SQLString;



                SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
                if (SQL.Succed)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        for (int i = 0; i < SQL.ResultSQL.Count; i++)
                        {
                            this.UserList.Items.Add(new ListViewItem(new string[] {
                       SQL.ResultSQL[i][0].ToString(),
                       SQL.ResultSQL[i][1].ToString(),
                       SQL.ResultSQL[i][2].ToString()
                    }));
                        }
                    });
                }

            }
            catch
            {
                MessageBox.Show("Fail Data Select");
            }
        }


        private void SetUserPassword_Load(object sender, EventArgs e)
        {
            try
            {
                string SQLString = "Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active,GwMemo,LastChangeTime from CmGatewayInfo order by CmgateIp";

                SqlDataBase.SelectStruct SQL;

                SQL = new SqlDataBase.SelectStruct();
                SQL.SQLString = SQLString;

                SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

                if (SQL.Succed)
                {
                    try
                    {
                        LocalGateIP = SQL.ResultSQL[0][0].ToString();
                        LocalGatePort = SQL.ResultSQL[0][1].ToString();

                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
                MessageBox.Show("DataBase Error this Close Retry !!");
                this.Close();
            }

            UserListDisplay();

        }

        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            String User = "";
            int index = -1;


            if (textUser.Text == "")
            {
                MessageBox.Show("Check Auth ID!!!");
            }
            else
            {
                User = this.textUser.Text;
                for (int i = 0; i < UserList.Items.Count; i++)
                {
                    if (UserList.Items[i].SubItems[0].Text.ToString() == User)
                    {
                        User = this.textUser.Text;
                        index = i;
                        break;
                    }
                }

                if (index == -1)
                {
                    MessageBox.Show("Check Auth ID!!!");
                    return;
                }
                this.Invoke((MethodInvoker)delegate
                {
                    textPassword.Text ="";
                    UserList.Items[index].SubItems[1].Text = "";

                });


            }


        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            ButtonSave.Enabled = false;

            if (InsertUserList())
            {
                UserListDisplay();
            }

            ButtonSave.Text = "Save";
            ButtonSave.Enabled = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SqlDataBase.SelectStruct SQL;

            SQL = new SqlDataBase.SelectStruct();
            SQL.SQLString = "Select [UserNumber],[Password],[LastChangeTime] From [UserListPassword] ";

            SqlDataBase.IP_DbSelect(ref SQL, "203.0.113.24", "808");

            if(SQL.Succed)
            {
                int i = 0;

            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            String User = "";
            int index = -1;


            if (textUser.Text == "")
            {

                MessageBox.Show("Check User Number !!!");
            }
            else
            {
                User = this.textUser.Text;
                for (int i = 0; i < UserList.Items.Count; i++)
                {
                    if (UserList.Items[i].SubItems[0].Text.ToString() == User)
                    {
                        User = this.textUser.Text;
                        index = i;
                        break;
                    }
                }

                if (index == -1)
                {
                    MessageBox.Show("Check User Number !!!");
                    return;
                }
                this.Invoke((MethodInvoker)delegate
                {
                    using (RandomNumberGenerator ran = RandomNumberGenerator.Create())
                    {
                        byte[] data = new byte[4];
                        ran.GetBytes(data);
                        textPassword.Text = (BitConverter.ToUInt32(data, 0) % 900000 + 100000).ToString();
                    }
                    UserList.Items[index].SubItems[1].Text = textPassword.Text;

                });


            }

        }

        private void button3_Click(object sender, EventArgs e)
        {
            String User = "";
            int index = -1;


            if (textUser.Text == "")
            {

                MessageBox.Show("Check User Number !!!");
            }
            else
            {
                User = this.textUser.Text;
                for (int i = 0; i < UserList.Items.Count; i++)
                {
                    if (UserList.Items[i].SubItems[0].Text.ToString() == User)
                    {
                        User = this.textUser.Text;
                        index = i;
                        break;
                    }
                }

                if (index == -1)
                {
                    MessageBox.Show("Check User Number !!!");
                    return;
                }
                this.Invoke((MethodInvoker)delegate
                {
                    UserList.Items[index].SubItems[1].Text = textPassword.Text;

                });


            }

        }

        public static void Test2(object args)
        {
            while (true)
            {
                try
                {
                    string SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";

                    SqlDataBase.SelectStruct SQL;

                    SQL = new SqlDataBase.SelectStruct();
                    SQL.SQLString = SQLString;



                    SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

                    if (SQL.Succed)
                    {

                    }
                    else
                    {
                        MessageBox.Show("");
                    }

                  
                }
                catch
                {
                    MessageBox.Show("");
                }
            }


        }

        public static void Test1(object args)
        {
            while(true)
            {
                try
                {
                    string SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";

                    SqlDataBase.SelectStruct SQL;

                    SQL = new SqlDataBase.SelectStruct();
                    SQL.SQLString = SQLString;



                    SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

                    if (SQL.Succed)
                    {

                    }
                    else
                    {
                        MessageBox.Show("");
                    }

                }
                catch
                {
                    MessageBox.Show("");
                }
            }


        }

        private void button1_Click_1(object sender, EventArgs e)
        {



            Thread SendThread = new Thread(Test1);
            SendThread.IsBackground = true;
            SendThread.Start(new object[] { "start" });


            Thread SendThread1 = new Thread(Test2);
            SendThread1.IsBackground = true;
            SendThread1.Start(new object[] { "start" });



        }
    }
}
