/*
 * Shows the rows of the UserListPassword table in a list and lets the operator change the password
 * column, writing changes back only on Save. On load the form reads the first CmGatewayInfo row
 * for a gateway IP and port, then fills the list. The reset, random and user-defined buttons
 * change only the selected row's list cell and the password box. Save re-reads the table, compares
 * each stored password with the matching list cell, and issues one UPDATE per difference. If any
 * row changed, it then asks the gateway at the stored address to reload its list. The list view is
 * the state that the editing handlers share with the save path.
 */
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
        /// <summary>
        /// Taken from the first CmGatewayInfo row, ordered by CmgateIp. Both stay empty if that
        /// query fails or returns no rows, and SavePasswords still sends its reload request with
        /// them.
        /// </summary>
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
        /// <summary>
        /// Linear scan over column 0 with an exact, case-sensitive match. Returns the first
        /// matching row, so with duplicate user numbers later rows are never found. Returns -1 when
        /// no row matches.
        /// </summary>
        private int FindUserIndex(string UserID)
        {
            for (int i = 0; i < this.UserList.Items.Count; i++)
            {
                if (this.UserList.Items[i].SubItems[0].Text == UserID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the UPDATE by string concatenation, doubling single quotes so that a value like
        /// a'b is stored as the literal 'a''b'. On failure it shows a message and returns false.
        /// </summary>
        private bool UpdatePassword(string Userid, string Password)
        {
            SqlDataBase.DMLStruct SQL = new SqlDataBase.DMLStruct();

            // 전체 문장 만들기
            SQL.SQLString = "UPDATE [UserListPassword] SET ";
            // 변경 값 만들기

            SQL.SQLString = SQL.SQLString + "[Password]='" + Password.Replace("'", "''") + "',";
            // LastChangeTime is the local clock in 24-hour yyyy-MM-dd HH:mm:ss form.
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

        /// <summary>
        /// Returns false only when an UPDATE fails. If the select itself fails, nothing is updated
        /// and it still returns true. Table rows with no list entry are skipped, and list rows
        /// missing from the table are ignored.
        /// </summary>
        private bool SavePasswords()
        {
            SqlDataBase.SelectStruct SQL;

            bool IsUpdate = false;
            bool IsSaved = true;
            int index = -1;

            SQL = new SqlDataBase.SelectStruct();
            SQL.SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";


            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                for (int i = 0; i < SQL.ResultSQL.Count; i++)
                {
                    index = FindUserIndex(SQL.ResultSQL[i][0]);

                    if (index != -1)
                    {
                        // An empty cell left by Reset differs from any stored non-empty value, so
                        // it is written as an empty password.
                        if (SQL.ResultSQL[i][1] != this.UserList.Items[index].SubItems[1].Text)
                        {
                         // A failed update ends the save; the ones before it still reach the gateway below.
                         if (!UpdatePassword(SQL.ResultSQL[i][0], this.UserList.Items[index].SubItems[1].Text)) { IsSaved = false; break; }

                         IsUpdate = true;
                        }
                    }
                    // Progress shows total/zero-based index, so with 5 rows the last text shown is
                    // "5/4". ButtonSave_Click restores the caption afterwards.
                    this.Invoke((MethodInvoker)delegate
                    {
                        ButtonSave.Text = SQL.ResultSQL.Count.ToString() + "/" + i.ToString();
                    });

                    // Pumps pending messages so the new caption paints during the loop. Other
                    // clicks are also processed here, which is why the Save button is disabled
                    // first.
                    Application.DoEvents();

                }
            }

            // A gateway reload is requested only when at least one row was updated. A failed
            // reload shows a message but does not change the return value.
            if (IsUpdate == true)
            {
                SqlDataBase.SelectStruct GatewaySelect = new SqlDataBase.SelectStruct();
                // This text is sent as the query to the gateway at LocalGateIP:LocalGatePort
                // through IP_DbSelect.
                GatewaySelect.SQLString = "Select Update All List";
                SqlDataBase.IP_DbSelect(ref GatewaySelect, LocalGateIP, LocalGatePort);
                if (!GatewaySelect.Succed) MessageBox.Show("Gateway Update All List fail !!!!");
            }

            return IsSaved;
        }


        /// <summary>
        /// e.IsSelected is not checked, so this runs for deselection as well as selection. In both
        /// cases the row's user number and password are copied into the two text boxes.
        /// </summary>
        private void UserList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (this.UserList.Items[e.ItemIndex].SubItems[0].Text != "")
            {
                textUser.Text = this.UserList.Items[e.ItemIndex].SubItems[0].Text;
                textPassword.Text = this.UserList.Items[e.ItemIndex].SubItems[1].Text;
            }
            else
            {
                MessageBox.Show("Fail Data Select");
            }
        }

        /// <summary>
        /// Clears the list and reloads it as user number, password and last change time. If the
        /// select fails, the list stays empty with no message; only an exception shows one.
        /// </summary>
        private void UserListDisplay()
        {
            try
            {
                SqlDataBase.SelectStruct SQL;

                this.UserList.Items.Clear();

                SQL = new SqlDataBase.SelectStruct();
                SQL.SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";



                SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
                if (SQL.Succed)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        for (int i = 0; i < SQL.ResultSQL.Count; i++)
                        {
                            this.UserList.Items.Add(new ListViewItem(new string[] {
                       SQL.ResultSQL[i][0],
                       SQL.ResultSQL[i][1],
                       SQL.ResultSQL[i][2]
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


        /// <summary>
        /// The inner catch absorbs an empty result, leaving the gateway address blank. The outer
        /// catch covers a failing database call.
        /// </summary>
        private void SetUserPassword_Load(object sender, EventArgs e)
        {
            try
            {
                SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
                SQL.SQLString = "Select CmgateIp,GwPort,CmGatewayName,LogFileName,LogFilePath,logLevel,LogFileSize,LOGPolicyDay,active,GwMemo,LastChangeTime from CmGatewayInfo order by CmgateIp";

                SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);

                if (SQL.Succed)
                {
                    try
                    {
                        LocalGateIP = SQL.ResultSQL[0][0];
                        LocalGatePort = SQL.ResultSQL[0][1];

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

        /// <summary>
        /// Blanks the password only in the text box and the list cell; the empty password reaches
        /// the table when Save runs.
        /// </summary>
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
                    if (UserList.Items[i].SubItems[0].Text == User)
                    {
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

        /// <summary>
        /// The button stays disabled for the whole save, so DoEvents cannot start a second save.
        /// The list is reloaded only on success, so the edits stay visible after a failed save.
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            ButtonSave.Enabled = false;

            if (SavePasswords())
            {
                UserListDisplay();
            }

            ButtonSave.Text = "Save";
            ButtonSave.Enabled = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
            SQL.SQLString = "Select [UserNumber],[Password],[LastChangeTime] From [UserListPassword] ";

            // Sends the query to a fixed address and port, not to the stored LocalGateIP and
            // LocalGatePort.
            SqlDataBase.IP_DbSelect(ref SQL, "203.0.113.24", "808");

            if(SQL.Succed)
            {

            }
        }

        /// <summary>
        /// Like Reset, this changes only the list cell; Save persists it.
        /// </summary>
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
                    if (UserList.Items[i].SubItems[0].Text == User)
                    {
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
                        // Four random bytes give a uint. Modulo 900000 plus 100000 keeps the
                        // result between 100000 and 999999, always six digits. For example,
                        // 1234567 % 900000 = 334567, and adding 100000 gives 434567.
                        textPassword.Text = (BitConverter.ToUInt32(data, 0) % 900000 + 100000).ToString();
                    }
                    UserList.Items[index].SubItems[1].Text = textPassword.Text;

                });


            }

        }

        /// <summary>
        /// Copies whatever is typed in the password box into the selected row's cell. An empty box
        /// becomes an empty password on Save.
        /// </summary>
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
                    if (UserList.Items[i].SubItems[0].Text == User)
                    {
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

        /// <summary>
        /// Runs the table select in an endless loop and does nothing with the rows. A failed select
        /// or an exception shows an empty message box, and the loop then continues. The argument is
        /// ignored.
        /// </summary>
        public static void Test2(object args)
        {
            while (true)
            {
                try
                {
                    SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
                    SQL.SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";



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

        /// <summary>
        /// Same endless select loop as Test2, with the same empty message box on failure or
        /// exception.
        /// </summary>
        public static void Test1(object args)
        {
            while(true)
            {
                try
                {
                    SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
                    SQL.SQLString = "Select [UserNumber] , [Password], [LastChangeTime] from [UserListPassword] order by [UserNumber]";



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

        /// <summary>
        /// Both threads are background threads, so they stop when the application's foreground
        /// threads end. The object array passed to Start is ignored by both loops.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {



            Thread Test1Thread = new Thread(Test1);
            Test1Thread.IsBackground = true;
            Test1Thread.Start(new object[] { "start" });


            Thread Test2Thread = new Thread(Test2);
            Test2Thread.IsBackground = true;
            Test2Thread.Start(new object[] { "start" });



        }
    }
}
