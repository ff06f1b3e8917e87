/*
 * Lists the gateways recorded in a central database, checks each one's recent activity through its
 * own database, shows the clients recently seen on one gateway, and sends move commands for the
 * checked clients. On load, the gateway list and target combo are filled from CmGatewayInfo and
 * ClientIpPolicy. Refresh then fills the count, state and last-check columns. Selecting a row
 * stores its index in a hidden text box. The detail display reads that index and copies it into
 * DisplayNumber, which the move then uses as the source gateway. All methods share the row order
 * and column positions of listViewGateList, so the list must be loaded before anything reads an
 * index from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO.Ports;
using CmGatewayManager.Class;

namespace CmGatewayManager
{
    /// <summary>
    /// A window that holds both lists, the filter inputs and the move controls; all work runs on
    /// the UI thread from event handlers.
    /// </summary>
    public class GatewayState : Form
    {
        private ListView listData;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader32;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader35;
        private ColumnHeader columnHeader1;
        private ListView listViewGateList;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private Label label1;
        private ColumnHeader columnHeader7;
        private Label label2;
        private ComboBox comboGateWayIP;
        private Label label5;
        private Button ButtonClientMove;
        private Button buttonDisplay;
        private ColumnHeader columnHeader8;
        private Label label3;
        private ColumnHeader columnHeader9;
        private Button buttonGatewayListRefresh;
        private Button buttonExit;
        private TextBox textBackupNumber;
        private ColumnHeader columnHeader10;
        private Button button1;
        private TextBox textClientIP;
        private ComboBox comboBox_CMIP;
        /// <summary>
        /// Number of checked rows in listData. listData_ItemChecked recomputes it, and the move
        /// refuses to run while it is zero.
        /// </summary>
        private int CheckCount = 0;
        /// <summary>
        /// Row index in listViewGateList of the gateway whose clients are shown. It stays 0, the
        /// first row, until a detail display parses an index.
        /// </summary>
        private int DisplayNumber = 0;
        private TextBox textBoxClientID;
        private Button button2;
        private Label label6;
        private Button buttonCondition;
        private string ConfGateIP = "";
        /// <summary>
        /// CM IP filter, applied only when GatewayDetailDisplay runs with Conf true; "" disables
        /// it.
        /// </summary>
        private string ConfCMIP = "";
        private TextBox textBoxSelectCount;
        private System.ComponentModel.IContainer components = null;

        public GatewayState()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds the gateway list in two passes, local gateways first and then the backup targets
        /// from the policy table, with no duplicate IPs across the two passes.
        /// </summary>
        private void GatewayState_Load(object sender, EventArgs e)
        {
            SqlDataBase.SelectStruct SQL;
            // Set to the first IP added, which is the lowest CmgateIp because the query is
            // ordered. It stays "" when the first query fails or returns no rows.
            string LocalGateway = "";
            comboBox_CMIP.Items.Clear();

            listData.Items.Clear();
            listViewGateList.Items.Clear();
            comboGateWayIP.Items.Clear();

            // Shared by both passes, so an IP listed as local is not listed again as a target.
            ArrayList ListedIPs = new ArrayList();
            SQL = new SqlDataBase.SelectStruct();
            // The literal columns 'Local' and '-' become the role and redundancy-device cells of
            // each row.
            SQL.SQLString = "Select 'Local',CmgateIp,'-',GwPort from CmGatewayInfo order by CmgateIp";
            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                // Control.Invoke runs the delegate synchronously, so LocalGateway is set before
                // the policy query below is built.
                this.Invoke(new MethodInvoker(delegate
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        if (ListedIPs.IndexOf(SQL.ResultSQL[i][1]) == -1)
                        {
                            // Column layout relied on by the other methods: 0 role, 1 IP, 2
                            // redundancy device, 3 client count, 4 state, 5 port, 6 last check
                            // time.
                            listViewGateList.Items.Add(new ListViewItem(new string[] { SQL.ResultSQL[i][0], SQL.ResultSQL[i][1], SQL.ResultSQL[i][2], "0", "unconfirmed", SQL.ResultSQL[i][3], "-" }));
                            comboGateWayIP.Items.Add(SQL.ResultSQL[i][1]);
                            ListedIPs.Add(SQL.ResultSQL[i][1]);
                            if (ListedIPs.Count == 1) LocalGateway = ListedIPs[0].ToString();
                        }
                    }
                }));
            }
            // The same struct is reused, so only SQLString is replaced before the second query.
            SQL.SQLString = "Select CmgateIp,BackupIP,RedundancyDEV,BackupPort from ClientIpPolicy order by CmgateIp";
            // When there is a local gateway, only the policies of the first one (lowest CmgateIp)
            // are read.
            if (LocalGateway != "") SQL.SQLString = "Select CmgateIp,BackupIP,RedundancyDEV,BackupPort from ClientIpPolicy Where CmgateIp = '" + LocalGateway.Replace("'", "''") + "' order by CmgateIp";
            SqlDataBase.ChoiceDbSelect(ref SQL, SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    for (int i = 0; i < SQL.ResultSQL.Count; i++)
                    {
                        // A backup IP that is already listed, as local or from an earlier row, is
                        // skipped, so each IP appears once in both the list and the combo.
                        if (ListedIPs.IndexOf(SQL.ResultSQL[i][1]) == -1)
                        {
                            listViewGateList.Items.Add(new ListViewItem(new string[] { "Target Gateway", SQL.ResultSQL[i][1], SQL.ResultSQL[i][2], "0", "unconfirmed", SQL.ResultSQL[i][3], "-" }));
                            comboGateWayIP.Items.Add(SQL.ResultSQL[i][1]);
                            ListedIPs.Add(SQL.ResultSQL[i][1]);
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// Runs the two queries for each row in order, synchronously, so the form does not respond
        /// until every gateway has answered or failed.
        /// </summary>
        private void IPSelectGate()
        {
            for (int i = 0; i < listViewGateList.Items.Count; i++)
            {
                // Column 1 is the IP and column 5 the port used to reach that gateway's database.
                string GatewayIP = listViewGateList.Items[i].SubItems[1].Text;
                string GatewayPort = listViewGateList.Items[i].SubItems[5].Text;
                SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
                // This queries each gateway's own database. The cutoff is text in this machine's
                // local time, for example at 10:05:30 it is "... 10:03:30". The fixed-width format
                // makes string order match time order.
                SQL.SQLString = "Select LOGTime from GateState where GateWayIP = '" + GatewayIP.Replace("'", "''") + "' and LOGTime>'" + DateTime.Now.AddMinutes(-2).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                SqlDataBase.IP_DbSelect(ref SQL, GatewayIP, GatewayPort);
                if (SQL.Succed)
                {
                    // A successful state query marks the row Active and copies the first LOGTime
                    // into column 6.
                    listViewGateList.Items[i].SubItems[4].Text = "Active";
                    // This reads the first row, so Succed must imply at least one result row.
                    listViewGateList.Items[i].SubItems[6].Text = SQL.ResultSQL[0][0];
                    SQL = new SqlDataBase.SelectStruct();
                    // Clients count as connected if they logged within the last 5 minutes, the
                    // same window GatewayDetailDisplay uses.
                    SQL.SQLString = "Select Count(logTime) from ClientState where GatewayIP = '" + GatewayIP.Replace("'", "''") + "' and logTime>'" + DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    SqlDataBase.IP_DbSelect(ref SQL, GatewayIP, GatewayPort);
                    if (SQL.Succed)
                    {
                        listViewGateList.Items[i].SubItems[3].Text = SQL.ResultSQL[0][0];
                    }
                    else
                    {
                        // A failed count query marks the gateway Passive, even though its state
                        // query succeeded.
                        listViewGateList.Items[i].SubItems[3].Text = "-";
                        listViewGateList.Items[i].SubItems[4].Text = "Passive";
                    }
                }
                else
                {
                    listViewGateList.Items[i].SubItems[3].Text = "-";
                    listViewGateList.Items[i].SubItems[4].Text = "Passive";
                }
            }
        }

        /// <summary>
        /// Rebuilds the client list for the gateway row chosen in the gateway list. With Conf false
        /// every recent client row is shown. With Conf true each row must pass every non-empty
        /// condition.
        /// </summary>
        private void GatewayDetailDisplay(bool Conf)
        {
            try
            {
                listData.Items.Clear();
                // Clearing raises no ItemChecked, so the count is taken again here.
                listData_ItemChecked(listData, null);
                // The combo is rebuilt from the loaded rows, so it offers only CM IPs from the
                // current gateway.
                comboBox_CMIP.Items.Clear();
                // The blank first entry lets the user clear the CM IP condition;
                // buttonCondition_Click turns it into "".
                comboBox_CMIP.Items.Add("");
                // The row index comes from the hidden textBackupNumber. With no gateway selected,
                // parsing fails and both lists stay cleared.
                int i = int.Parse(textBackupNumber.Text);
                // The move sends to the gateway whose clients are shown.
                DisplayNumber = i;
                string GatewayIP = listViewGateList.Items[i].SubItems[1].Text;
                string GatewayPort = listViewGateList.Items[i].SubItems[5].Text;

                SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
                SQL.SQLString = "Select GatewayIP,CMIP,ClientCode,ClientIP,logTime from ClientState where GatewayIP = '" + GatewayIP.Replace("'", "''") + "' and logTime>'" + DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                SqlDataBase.IP_DbSelect(ref SQL, GatewayIP, GatewayPort);
                if (SQL.Succed)
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        for (int k = 0; k < SQL.ResultSQL.Count; k++)
                        {
                            // Every CM IP seen is offered in the combo, including ones on rows
                            // that the filter hides.
                            if (comboBox_CMIP.Items.IndexOf(SQL.ResultSQL[k][1]) == -1) comboBox_CMIP.Items.Add(SQL.ResultSQL[k][1]);
                            // true means at least one condition failed and the row is not added.
                            bool ConfState = false;
                            if (Conf)
                            {
                                if (ConfGateIP != "")
                                {
                                    // ConfGateIP is compared with column 0 (gateway IP), and
                                    // ConfCMIP with column 1 (CM IP). Any failed condition hides
                                    // the row, so the conditions combine as AND.
                                    if (ConfGateIP != SQL.ResultSQL[k][0]) ConfState = true;
                                }

                                if (ConfCMIP != "")
                                {
                                    if (ConfCMIP != SQL.ResultSQL[k][1]) ConfState = true;
                                }
                                // Client ID and client IP are substring matches, so "12" keeps
                                // both "A12" and "120". CM IP must match exactly.
                                if (textBoxClientID.Text != "")
                                {
                                    if (SQL.ResultSQL[k][2].IndexOf(textBoxClientID.Text) == -1) ConfState = true;
                                }

                                if (textClientIP.Text != "")
                                {
                                    if (SQL.ResultSQL[k][3].IndexOf(textClientIP.Text) == -1) ConfState = true;
                                }
                            }
                            if (!ConfState)
                            {
                                listData.Items.Add(new ListViewItem(new string[] { SQL.ResultSQL[k][0], SQL.ResultSQL[k][1], SQL.ResultSQL[k][2], SQL.ResultSQL[k][3], SQL.ResultSQL[k][4] }));
                            }
                        }
                    }));

                }
            }
            catch { }
        }

        /// <summary>
        /// The button is disabled while IPSelectGate runs and enabled again afterwards.
        /// </summary>
        private void buttonGatewayListRefresh_Click(object sender, EventArgs e)
        {
            buttonGatewayListRefresh.Enabled = false;
            IPSelectGate();
            buttonGatewayListRefresh.Enabled = true;
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void listViewGateList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // This stores the index of the last item whose selection changed, including
            // deselection, which is the index the detail view reads.
            textBackupNumber.Text = e.ItemIndex.ToString();
        }

        /// <summary>
        /// Shows all recent clients of the selected gateway and ignores the condition inputs.
        /// </summary>
        private void buttonDisplay_Click(object sender, EventArgs e)
        {
            buttonDisplay.Enabled = false;
            GatewayDetailDisplay(false);
            buttonDisplay.Enabled = true;
        }

        /// <summary>
        /// Each Checked assignment raises listData_ItemChecked, which recounts the whole list, so
        /// CheckCount ends equal to the item count.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listData.Items.Count; i++)
            {
                listData.Items[i].Checked = true;
            }
        }

        /// <summary>
        /// Unchecks every row, and the per-item ItemChecked events bring CheckCount back to 0.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listData.Items.Count; i++)
            {
                listData.Items[i].Checked = false;
            }
        }

        /// <summary>
        /// Also called with a null event argument after the list is cleared; the argument is never
        /// read.
        /// </summary>
        private void listData_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The whole list is recounted on every check change. ButtonClientMove_Click relies on
            // CheckCount being current.
            CheckCount = 0;
            for (int i = 0; i < listData.Items.Count; i++)
            {
                if (listData.Items[i].Checked) CheckCount++;
            }
            // The "##,###,###" format gives "" for 0 and "1,234" for 1234.
            textBoxSelectCount.Text = CheckCount.ToString("##,###,###");
        }

        /// <summary>
        /// Takes the CM IP from the combo and redisplays with filters. The client ID and client IP
        /// conditions are read directly from their text boxes inside GatewayDetailDisplay.
        /// </summary>
        private void buttonCondition_Click(object sender, EventArgs e)
        {
            buttonCondition.Enabled = false;
            if (comboBox_CMIP.SelectedItem == null)
            {
                // No selection clears the CM IP condition.
                ConfCMIP = "";
            }
            else
            {
                ConfCMIP = comboBox_CMIP.SelectedItem.ToString();
            }
            GatewayDetailDisplay(true);
            buttonCondition.Enabled = true;
        }

        /// <summary>
        /// Sends one move command per checked client to the source gateway's database. The target
        /// is the combo's IP, or a relay from the policy table when one is configured for that IP.
        /// </summary>
        private void ButtonClientMove_Click(object sender, EventArgs e)
        {

            if (comboGateWayIP.SelectedItem == null)
            {
                MessageBox.Show("GateWayIP Select ReTry !!!");
                return;
            }
            if (CheckCount <= 0)
            {
                MessageBox.Show("Client list Check ReTry !!!");
                return;
            }

            // The source is the gateway last displayed, which may differ from the row currently
            // selected in the gateway list.
            int ConnectNumber = DisplayNumber;
            string GatewayIP = listViewGateList.Items[ConnectNumber].SubItems[1].Text;
            string GatewayPort = listViewGateList.Items[ConnectNumber].SubItems[5].Text;
            string GatewayToIP = comboGateWayIP.SelectedItem.ToString();
            // This port is used only when the target IP is not found in the gateway list.
            string GatewayToPort = "808";

            // The first row whose IP equals the target supplies the port. Target IPs come from
            // this list, so the fallback applies only when the combo holds other text.
            for (int i = 0; i < listViewGateList.Items.Count; i++)
            {
                if (listViewGateList.Items[i].SubItems[1].Text == GatewayToIP)
                {
                    GatewayToPort = listViewGateList.Items[i].SubItems[5].Text;
                    break;
                }
            }

            // Choosing the same gateway only shows a warning; the confirmation below still decides
            // whether to proceed.
            if (GatewayIP == GatewayToIP) MessageBox.Show("Target Gateyate IP Same Select(Send) Gateyate IP");
            SqlDataBase.SelectStruct SQL = new SqlDataBase.SelectStruct();
            DialogResult result = MessageBox.Show("'Yes' Select Client List Move Gateway \r\rAre you sure you want to proceed?", "Caution", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // DialogResult.Yes.ToString() is "Yes", so only the Yes button continues.
            if (result.ToString() != "Yes")
            {
                return;
            }

            ButtonClientMove.Enabled = false;
            buttonDisplay.Enabled = false;
            buttonCondition.Enabled = false;
            try
            {
                int SelectCount = 0;
                // Unchecked rows only refresh the progress text; they send nothing.
                for (int k = 0; k < listData.Items.Count; k++)
                {
                    if (listData.Items[k].Checked)
                    {
                        SelectCount++;
                        // The command has the form "ClientMove^<client ID>^<target IP>^<target
                        // port>", with the client ID taken from column 2 of listData.
                        SQL.SQLString = "ClientMove^" + listData.Items[k].SubItems[2].Text + "^" + GatewayToIP + "^" + GatewayToPort;

                        //이중 이동 상황시 Relay 장비 추가 
                        SqlDataBase.SelectStruct PolicySQL = new SqlDataBase.SelectStruct();
                        // This lookup goes to the central database through ChoiceDbSelect, not to
                        // a gateway's own database.
                        PolicySQL.SQLString = "Select BackupIP,RelayIP,RelayPort from ClientIPPolicy where BackupIP='" + GatewayToIP.Replace("'", "''") + "'";
                        SqlDataBase.ChoiceDbSelect(ref PolicySQL, SqlDataBase.DataBaseName);
                        if (PolicySQL.Succed)
                        {
                            // The client is redirected to the relay only when the policy row for
                            // the target backup IP has both RelayIP and RelayPort filled in. Only
                            // the first matching row is used, and it is looked up again for every
                            // checked client.
                            if ((PolicySQL.ResultSQL[0][1] != "") && (PolicySQL.ResultSQL[0][2] != ""))
                            {
                                SQL.SQLString = "ClientMove^" + listData.Items[k].SubItems[2].Text + "^" + PolicySQL.ResultSQL[0][1] + "^" + PolicySQL.ResultSQL[0][2];
                            }
                        }

                        // GatewayIP and GatewayPort belong to the source gateway, the one whose
                        // clients are displayed.
                        SqlDataBase.IP_DbSelect(ref SQL, GatewayIP, GatewayPort);
                    }
                    // The progress shows checked/sent, for example "12/3". DoEvents repaints the
                    // form during a long loop while the move, display and condition buttons stay
                    // disabled, so the list is not refilled under the loop.
                    textBoxSelectCount.Text = CheckCount.ToString("##,###,###") + "/" + SelectCount.ToString("##,###,###");
                    Application.DoEvents();
                }
            }
            catch { }
            ButtonClientMove.Enabled = true;
            buttonDisplay.Enabled = true;
            buttonCondition.Enabled = true;


        }
        /// <summary>
        /// Disposes the container of designer components and then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the event handlers. The "100", "500" and "1000" items placed
        /// in both combos are cleared by GatewayState_Load, and the CM IP combo is also refilled by
        /// GatewayDetailDisplay. textBackupNumber is created hidden because it only carries the
        /// selected row index. listData has CheckBoxes enabled, which is what raises ItemChecked.
        /// </summary>
        private void InitializeComponent()
        {
            this.listData = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader32 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader35 = new System.Windows.Forms.ColumnHeader();
            this.listViewGateList = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboGateWayIP = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ButtonClientMove = new System.Windows.Forms.Button();
            this.buttonDisplay = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonGatewayListRefresh = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.textBackupNumber = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.textClientIP = new System.Windows.Forms.TextBox();
            this.comboBox_CMIP = new System.Windows.Forms.ComboBox();
            this.textBoxClientID = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonCondition = new System.Windows.Forms.Button();
            this.textBoxSelectCount = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // listData
            // 
            this.listData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listData.CheckBoxes = true;
            this.listData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader32,
            this.columnHeader2,
            this.columnHeader1,
            this.columnHeader35});
            this.listData.FullRowSelect = true;
            this.listData.GridLines = true;
            this.listData.HideSelection = false;
            this.listData.Location = new System.Drawing.Point(142, 194);
            this.listData.Name = "listData";
            this.listData.Size = new System.Drawing.Size(932, 392);
            this.listData.TabIndex = 12;
            this.listData.UseCompatibleStateImageBehavior = false;
            this.listData.View = System.Windows.Forms.View.Details;
            this.listData.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listData_ItemChecked);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Gateway IP";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader32
            // 
            this.columnHeader32.Text = "CM IP";
            this.columnHeader32.Width = 133;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Client ID";
            this.columnHeader2.Width = 128;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Client IP";
            this.columnHeader1.Width = 141;
            // 
            // columnHeader35
            // 
            this.columnHeader35.Text = "Last Connect Time";
            this.columnHeader35.Width = 177;
            // 
            // listViewGateList
            // 
            this.listViewGateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader7,
            this.columnHeader6,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.listViewGateList.FullRowSelect = true;
            this.listViewGateList.GridLines = true;
            this.listViewGateList.HideSelection = false;
            this.listViewGateList.Location = new System.Drawing.Point(142, 9);
            this.listViewGateList.Name = "listViewGateList";
            this.listViewGateList.Size = new System.Drawing.Size(932, 88);
            this.listViewGateList.TabIndex = 0;
            this.listViewGateList.UseCompatibleStateImageBehavior = false;
            this.listViewGateList.View = System.Windows.Forms.View.Details;
            this.listViewGateList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewGateList_ItemSelectionChanged);
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Gateway IP";
            this.columnHeader4.Width = 120;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Backup IP";
            this.columnHeader5.Width = 102;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Redundancy DEV";
            this.columnHeader7.Width = 155;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Client Connectd Count";
            this.columnHeader6.Width = 146;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Gateway State";
            this.columnHeader8.Width = 108;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Backup Port";
            this.columnHeader9.Width = 120;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Last check Time";
            this.columnHeader10.Width = 160;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 21);
            this.label1.TabIndex = 20104;
            this.label1.Text = "Gateway List : ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 194);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 21);
            this.label2.TabIndex = 20105;
            this.label2.Text = "Client List : ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboGateWayIP
            // 
            this.comboGateWayIP.FormattingEnabled = true;
            this.comboGateWayIP.Items.AddRange(new object[] {
            "100",
            "500",
            "1000"});
            this.comboGateWayIP.Location = new System.Drawing.Point(142, 113);
            this.comboGateWayIP.Name = "comboGateWayIP";
            this.comboGateWayIP.Size = new System.Drawing.Size(122, 20);
            this.comboGateWayIP.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(-2, 112);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(138, 21);
            this.label5.TabIndex = 20107;
            this.label5.Text = "Target Gateway IP : ";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ButtonClientMove
            // 
            this.ButtonClientMove.Location = new System.Drawing.Point(270, 112);
            this.ButtonClientMove.Name = "ButtonClientMove";
            this.ButtonClientMove.Size = new System.Drawing.Size(395, 21);
            this.ButtonClientMove.TabIndex = 2;
            this.ButtonClientMove.Text = "Selected Client Move";
            this.ButtonClientMove.Click += new System.EventHandler(this.ButtonClientMove_Click);
            // 
            // buttonDisplay
            // 
            this.buttonDisplay.Location = new System.Drawing.Point(669, 139);
            this.buttonDisplay.Name = "buttonDisplay";
            this.buttonDisplay.Size = new System.Drawing.Size(405, 21);
            this.buttonDisplay.TabIndex = 6;
            this.buttonDisplay.Text = "Selected Gateway Detail Display";
            this.buttonDisplay.Click += new System.EventHandler(this.buttonDisplay_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(-2, 139);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 21);
            this.label3.TabIndex = 20110;
            this.label3.Text = "Select Count : ";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonGatewayListRefresh
            // 
            this.buttonGatewayListRefresh.Location = new System.Drawing.Point(12, 46);
            this.buttonGatewayListRefresh.Name = "buttonGatewayListRefresh";
            this.buttonGatewayListRefresh.Size = new System.Drawing.Size(122, 51);
            this.buttonGatewayListRefresh.TabIndex = 13;
            this.buttonGatewayListRefresh.Text = "GatewayList State Refresh";
            this.buttonGatewayListRefresh.Click += new System.EventHandler(this.buttonGatewayListRefresh_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(669, 112);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(405, 21);
            this.buttonExit.TabIndex = 3;
            this.buttonExit.Text = "Exit";
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // textBackupNumber
            // 
            this.textBackupNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBackupNumber.Location = new System.Drawing.Point(30, 285);
            this.textBackupNumber.Name = "textBackupNumber";
            this.textBackupNumber.Size = new System.Drawing.Size(93, 21);
            this.textBackupNumber.TabIndex = 20114;
            this.textBackupNumber.Visible = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(270, 138);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(191, 21);
            this.button1.TabIndex = 4;
            this.button1.Text = "All Select";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textClientIP
            // 
            this.textClientIP.Location = new System.Drawing.Point(529, 167);
            this.textClientIP.Name = "textClientIP";
            this.textClientIP.Size = new System.Drawing.Size(136, 21);
            this.textClientIP.TabIndex = 10;
            // 
            // comboBox_CMIP
            // 
            this.comboBox_CMIP.FormattingEnabled = true;
            this.comboBox_CMIP.Items.AddRange(new object[] {
            "100",
            "500",
            "1000"});
            this.comboBox_CMIP.Location = new System.Drawing.Point(270, 168);
            this.comboBox_CMIP.Name = "comboBox_CMIP";
            this.comboBox_CMIP.Size = new System.Drawing.Size(124, 20);
            this.comboBox_CMIP.TabIndex = 8;
            // 
            // textBoxClientID
            // 
            this.textBoxClientID.Location = new System.Drawing.Point(400, 167);
            this.textBoxClientID.Name = "textBoxClientID";
            this.textBoxClientID.Size = new System.Drawing.Size(123, 21);
            this.textBoxClientID.TabIndex = 9;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(474, 138);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(191, 21);
            this.button2.TabIndex = 5;
            this.button2.Text = "All Non Select";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 168);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(136, 21);
            this.label6.TabIndex = 20121;
            this.label6.Text = "Condition : ";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonCondition
            // 
            this.buttonCondition.Location = new System.Drawing.Point(669, 166);
            this.buttonCondition.Name = "buttonCondition";
            this.buttonCondition.Size = new System.Drawing.Size(405, 21);
            this.buttonCondition.TabIndex = 11;
            this.buttonCondition.Text = "Condition Display";
            this.buttonCondition.Click += new System.EventHandler(this.buttonCondition_Click);
            // 
            // textBoxSelectCount
            // 
            this.textBoxSelectCount.Location = new System.Drawing.Point(142, 139);
            this.textBoxSelectCount.Name = "textBoxSelectCount";
            this.textBoxSelectCount.ReadOnly = true;
            this.textBoxSelectCount.Size = new System.Drawing.Size(123, 21);
            this.textBoxSelectCount.TabIndex = 20123;
            this.textBoxSelectCount.TabStop = false;
            this.textBoxSelectCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // GatewayState
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1078, 598);
            this.Controls.Add(this.textBoxSelectCount);
            this.Controls.Add(this.buttonCondition);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.textBoxClientID);
            this.Controls.Add(this.comboBox_CMIP);
            this.Controls.Add(this.textClientIP);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBackupNumber);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonGatewayListRefresh);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonDisplay);
            this.Controls.Add(this.ButtonClientMove);
            this.Controls.Add(this.comboGateWayIP);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listViewGateList);
            this.Controls.Add(this.listData);
            this.Name = "GatewayState";
            this.ShowIcon = false;
            this.Text = "GatewayState";
            this.Load += new System.EventHandler(this.GatewayState_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
