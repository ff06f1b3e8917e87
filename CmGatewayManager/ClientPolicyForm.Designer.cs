namespace CmGatewayManager
{
    partial class ClientPolicyForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public ClientPolicyForm()
        {
            InitializeComponent();
        }



        void ChangeTableClientIPPolicy()
        {
            CmGatewayManager.Class.SqlDataBase.DMLStruct DmlSQL;

            // ClientIPPolicy 를 ClientIPPolicy1 로 저장후
            DmlSQL = new CmGatewayManager.Class.SqlDataBase.DMLStruct();
            DmlSQL.SQLString = "CREATE TABLE [ClientIPPolicy1] (";
            DmlSQL.SQLString = DmlSQL.SQLString + "[CmgateIp] varchar(100) NOT NULL, ";
            DmlSQL.SQLString = DmlSQL.SQLString + "[BackupIP] varchar(100), ";
            DmlSQL.SQLString = DmlSQL.SQLString + "[BackupPort] varchar(100), ";
            DmlSQL.SQLString = DmlSQL.SQLString + "[RedundancyDEV] varchar(100),";
            DmlSQL.SQLString = DmlSQL.SQLString + "[RelayIP] varchar(100),";
            DmlSQL.SQLString = DmlSQL.SQLString + "[RelayPort] varchar(100),";
            DmlSQL.SQLString = DmlSQL.SQLString + "[LastChangeTime] varchar(20), ";
            DmlSQL.SQLString = DmlSQL.SQLString + " CONSTRAINT [] PRIMARY KEY ([CmgateIp], [BackupIP],[BackupPort],[RelayIP],[RelayPort] ));";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbDML(ref DmlSQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);
            DmlSQL.SQLString = "INSERT INTO ClientIPPolicy1(CmgateIp,BackupIP,BackupPort,RedundancyDEV,LastChangeTime) SELECT CmgateIp,BackupIP,BackupPort,RedundancyDEV,LastChangeTime FROM ClientIPPolicy";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbDML(ref DmlSQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);
            // A failed copy leaves ClientIPPolicy and its rows as they are.
            if (!DmlSQL.Succed) return;
            DmlSQL.SQLString = "drop table ClientIPPolicy";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbDML(ref DmlSQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);

            // RelayIP,RelayPort 필드 컬럼을 추가하여 
            // ClientIPPolicy 테이블 생성
            DmlSQL.SQLString = "CREATE TABLE [ClientIPPolicy] (";
            DmlSQL.SQLString = DmlSQL.SQLString + "[CmgateIp] varchar(100) NOT NULL, ";
            DmlSQL.SQLString = DmlSQL.SQLString + "[BackupIP] varchar(100), ";
            DmlSQL.SQLString = DmlSQL.SQLString + "[BackupPort] varchar(100), ";
            DmlSQL.SQLString = DmlSQL.SQLString + "[RedundancyDEV] varchar(100),";
            DmlSQL.SQLString = DmlSQL.SQLString + "[RelayIP] varchar(100),";
            DmlSQL.SQLString = DmlSQL.SQLString + "[RelayPort] varchar(100),";
            DmlSQL.SQLString = DmlSQL.SQLString + "[LastChangeTime] varchar(20), ";
            DmlSQL.SQLString = DmlSQL.SQLString + " CONSTRAINT [] PRIMARY KEY ([CmgateIp], [BackupIP],[BackupPort],[RelayIP],[RelayPort] ));";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbDML(ref DmlSQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);
            DmlSQL.SQLString = "INSERT INTO ClientIPPolicy(CmgateIp,BackupIP,BackupPort,RedundancyDEV,LastChangeTime) SELECT CmgateIp,BackupIP,BackupPort,RedundancyDEV,LastChangeTime FROM ClientIPPolicy1";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbDML(ref DmlSQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);
            // A failed copy back keeps the rows in ClientIPPolicy1.
            if (!DmlSQL.Succed) return;
            DmlSQL.SQLString = "drop table ClientIPPolicy1";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbDML(ref DmlSQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);


        }

        void EnsureClientIPPolicyRelayColumns()
        {
            bool is_yes_relay_field = false;
            CmGatewayManager.Class.SqlDataBase.SelectStruct SQL = new CmGatewayManager.Class.SqlDataBase.SelectStruct();
            SQL.SQLString = "pragma table_info(ClientIPPolicy)";
            CmGatewayManager.Class.SqlDataBase.ChoiceDbSelect(ref SQL, CmGatewayManager.Class.SqlDataBase.DataBaseName);
            if (SQL.Succed)
            {
                for (int i = 0; i < SQL.ResultSQL.Count; i++)
                {
                    if (SQL.ResultSQL[i][1].IndexOf("RelayIP") != -1)
                    {
                        is_yes_relay_field = true;
                        break;
                    }
                }
                if (is_yes_relay_field == false)
                {
                    ChangeTableClientIPPolicy();
                }
            }

        }

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textGateName = new System.Windows.Forms.TextBox();
            this.ListGatewayBackupIpList = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.ButtonSave = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxBackupIP = new System.Windows.Forms.TextBox();
            this.buttonPlus = new System.Windows.Forms.Button();
            this.buttonMinus = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.listTenant = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader32 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader35 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader38 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader39 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader40 = new System.Windows.Forms.ColumnHeader();
            this.textSelectBackuptIndex = new System.Windows.Forms.TextBox();
            this.checkBoxGeoRedundancy = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxVCpbxIp = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxBackupPort = new System.Windows.Forms.TextBox();
            this.textBoxVCpbxPort = new System.Windows.Forms.TextBox();
            this.comboGateWayIP = new System.Windows.Forms.ComboBox();
            this.textBoxRelayPort = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxRelayIP = new System.Windows.Forms.TextBox();
            this.buttonUpdateTable = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(-14, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(138, 21);
            this.label5.TabIndex = 20083;
            this.label5.Text = "Local Gateway IP : ";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 21);
            this.label1.TabIndex = 20086;
            this.label1.Text = "Gateway Name : ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textGateName
            // 
            this.textGateName.Location = new System.Drawing.Point(129, 38);
            this.textGateName.Name = "textGateName";
            this.textGateName.ReadOnly = true;
            this.textGateName.Size = new System.Drawing.Size(303, 21);
            this.textGateName.TabIndex = 99;
            // 
            // ListGatewayBackupIpList
            // 
            this.ListGatewayBackupIpList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ListGatewayBackupIpList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader2,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader3});
            this.ListGatewayBackupIpList.FullRowSelect = true;
            this.ListGatewayBackupIpList.GridLines = true;
            this.ListGatewayBackupIpList.HideSelection = false;
            this.ListGatewayBackupIpList.Location = new System.Drawing.Point(129, 206);
            this.ListGatewayBackupIpList.Name = "ListGatewayBackupIpList";
            this.ListGatewayBackupIpList.Size = new System.Drawing.Size(303, 129);
            this.ListGatewayBackupIpList.TabIndex = 10;
            this.ListGatewayBackupIpList.UseCompatibleStateImageBehavior = false;
            this.ListGatewayBackupIpList.View = System.Windows.Forms.View.Details;
            this.ListGatewayBackupIpList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.ListGatewayBackupIpList_ItemSelectionChanged);
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Backup Gateway IP";
            this.columnHeader4.Width = 129;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Backup Gateway Port";
            this.columnHeader5.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Redundancy Dev";
            this.columnHeader2.Width = 123;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Relay IP";
            this.columnHeader6.Width = 140;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Relay Port";
            this.columnHeader7.Width = 140;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Last Chang Time";
            this.columnHeader3.Width = 120;
            // 
            // ButtonSave
            // 
            this.ButtonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonSave.Location = new System.Drawing.Point(128, 341);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(107, 21);
            this.ButtonSave.TabIndex = 11;
            this.ButtonSave.Text = "Save";
            this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonExit.Location = new System.Drawing.Point(324, 341);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(107, 21);
            this.buttonExit.TabIndex = 12;
            this.buttonExit.Text = "Exit";
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(9, 117);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 21);
            this.label2.TabIndex = 20093;
            this.label2.Text = "Backup IP / Port : ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxBackupIP
            // 
            this.textBoxBackupIP.Location = new System.Drawing.Point(128, 118);
            this.textBoxBackupIP.Name = "textBoxBackupIP";
            this.textBoxBackupIP.Size = new System.Drawing.Size(201, 21);
            this.textBoxBackupIP.TabIndex = 3;
            // 
            // buttonPlus
            // 
            this.buttonPlus.Location = new System.Drawing.Point(358, 172);
            this.buttonPlus.Name = "buttonPlus";
            this.buttonPlus.Size = new System.Drawing.Size(27, 21);
            this.buttonPlus.TabIndex = 8;
            this.buttonPlus.Text = "+";
            this.buttonPlus.Click += new System.EventHandler(this.buttonPlus_Click);
            // 
            // buttonMinus
            // 
            this.buttonMinus.Location = new System.Drawing.Point(407, 172);
            this.buttonMinus.Name = "buttonMinus";
            this.buttonMinus.Size = new System.Drawing.Size(27, 21);
            this.buttonMinus.TabIndex = 9;
            this.buttonMinus.Text = "-";
            this.buttonMinus.Click += new System.EventHandler(this.buttonMinus_Click);
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(498, 338);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(134, 21);
            this.label3.TabIndex = 20097;
            this.label3.Text = "TenantPrefix  View";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // listTenant
            // 
            this.listTenant.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listTenant.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader32,
            this.columnHeader35,
            this.columnHeader38,
            this.columnHeader39,
            this.columnHeader40});
            this.listTenant.FullRowSelect = true;
            this.listTenant.GridLines = true;
            this.listTenant.HideSelection = false;
            this.listTenant.Location = new System.Drawing.Point(454, 12);
            this.listTenant.Name = "listTenant";
            this.listTenant.Size = new System.Drawing.Size(262, 323);
            this.listTenant.TabIndex = 13;
            this.listTenant.UseCompatibleStateImageBehavior = false;
            this.listTenant.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "CM IP";
            this.columnHeader1.Width = 120;
            // 
            // columnHeader32
            // 
            this.columnHeader32.Text = "Index";
            this.columnHeader32.Width = 48;
            // 
            // columnHeader35
            // 
            this.columnHeader35.Text = "TenantPrefix";
            this.columnHeader35.Width = 95;
            // 
            // columnHeader38
            // 
            this.columnHeader38.Text = "CompanyName";
            this.columnHeader38.Width = 132;
            // 
            // columnHeader39
            // 
            this.columnHeader39.Text = "Memo";
            this.columnHeader39.Width = 100;
            // 
            // columnHeader40
            // 
            this.columnHeader40.Text = "Last Chang Time";
            this.columnHeader40.Width = 160;
            // 
            // textSelectBackuptIndex
            // 
            this.textSelectBackuptIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textSelectBackuptIndex.Location = new System.Drawing.Point(21, 188);
            this.textSelectBackuptIndex.Name = "textSelectBackuptIndex";
            this.textSelectBackuptIndex.Size = new System.Drawing.Size(41, 21);
            this.textSelectBackuptIndex.TabIndex = 20098;
            this.textSelectBackuptIndex.Visible = false;
            // 
            // checkBoxGeoRedundancy
            // 
            this.checkBoxGeoRedundancy.AutoSize = true;
            this.checkBoxGeoRedundancy.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.checkBoxGeoRedundancy.Location = new System.Drawing.Point(130, 172);
            this.checkBoxGeoRedundancy.Name = "checkBoxGeoRedundancy";
            this.checkBoxGeoRedundancy.Size = new System.Drawing.Size(122, 16);
            this.checkBoxGeoRedundancy.TabIndex = 7;
            this.checkBoxGeoRedundancy.Text = "Geo Redundancy";
            this.checkBoxGeoRedundancy.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 64);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(115, 21);
            this.label4.TabIndex = 20100;
            this.label4.Text = "VC PBX IP /Port : ";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label4.Visible = false;
            // 
            // textBoxVCpbxIp
            // 
            this.textBoxVCpbxIp.Location = new System.Drawing.Point(129, 65);
            this.textBoxVCpbxIp.Name = "textBoxVCpbxIp";
            this.textBoxVCpbxIp.Size = new System.Drawing.Size(201, 21);
            this.textBoxVCpbxIp.TabIndex = 1;
            this.textBoxVCpbxIp.Visible = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(333, 119);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(17, 21);
            this.label6.TabIndex = 20102;
            this.label6.Text = "/";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(332, 65);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(17, 21);
            this.label7.TabIndex = 20103;
            this.label7.Text = "/";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label7.Visible = false;
            // 
            // textBoxBackupPort
            // 
            this.textBoxBackupPort.Location = new System.Drawing.Point(356, 119);
            this.textBoxBackupPort.Name = "textBoxBackupPort";
            this.textBoxBackupPort.Size = new System.Drawing.Size(76, 21);
            this.textBoxBackupPort.TabIndex = 4;
            // 
            // textBoxVCpbxPort
            // 
            this.textBoxVCpbxPort.Location = new System.Drawing.Point(357, 65);
            this.textBoxVCpbxPort.Name = "textBoxVCpbxPort";
            this.textBoxVCpbxPort.Size = new System.Drawing.Size(76, 21);
            this.textBoxVCpbxPort.TabIndex = 2;
            this.textBoxVCpbxPort.Visible = false;
            // 
            // comboGateWayIP
            // 
            this.comboGateWayIP.Enabled = false;
            this.comboGateWayIP.Items.AddRange(new object[] {
            "100",
            "500",
            "1000"});
            this.comboGateWayIP.Location = new System.Drawing.Point(129, 12);
            this.comboGateWayIP.Name = "comboGateWayIP";
            this.comboGateWayIP.Size = new System.Drawing.Size(303, 20);
            this.comboGateWayIP.TabIndex = 0;
            this.comboGateWayIP.SelectedIndexChanged += new System.EventHandler(this.comboGateWayIP_SelectedIndexChanged);
            // 
            // textBoxRelayPort
            // 
            this.textBoxRelayPort.Location = new System.Drawing.Point(356, 146);
            this.textBoxRelayPort.Name = "textBoxRelayPort";
            this.textBoxRelayPort.Size = new System.Drawing.Size(76, 21);
            this.textBoxRelayPort.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(333, 146);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(17, 21);
            this.label8.TabIndex = 20107;
            this.label8.Text = "/";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(9, 144);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(114, 21);
            this.label9.TabIndex = 20106;
            this.label9.Text = "Relay IP / Port : ";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxRelayIP
            // 
            this.textBoxRelayIP.Location = new System.Drawing.Point(128, 145);
            this.textBoxRelayIP.Name = "textBoxRelayIP";
            this.textBoxRelayIP.Size = new System.Drawing.Size(201, 21);
            this.textBoxRelayIP.TabIndex = 5;
            // 
            // buttonUpdateTable
            // 
            this.buttonUpdateTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonUpdateTable.Location = new System.Drawing.Point(10, 236);
            this.buttonUpdateTable.Name = "buttonUpdateTable";
            this.buttonUpdateTable.Size = new System.Drawing.Size(107, 21);
            this.buttonUpdateTable.TabIndex = 20108;
            this.buttonUpdateTable.Text = "Update Table";
            this.buttonUpdateTable.Visible = false;
            this.buttonUpdateTable.Click += new System.EventHandler(this.buttonUpdateTable_Click);
            // 
            // ClientPolicyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 371);
            this.Controls.Add(this.buttonUpdateTable);
            this.Controls.Add(this.textBoxRelayPort);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.textBoxRelayIP);
            this.Controls.Add(this.textBoxVCpbxPort);
            this.Controls.Add(this.textBoxBackupPort);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxVCpbxIp);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBoxGeoRedundancy);
            this.Controls.Add(this.textSelectBackuptIndex);
            this.Controls.Add(this.listTenant);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonMinus);
            this.Controls.Add(this.buttonPlus);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxBackupIP);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.ButtonSave);
            this.Controls.Add(this.ListGatewayBackupIpList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textGateName);
            this.Controls.Add(this.comboGateWayIP);
            this.Controls.Add(this.label5);
            this.Name = "ClientPolicyForm";
            this.ShowIcon = false;
            this.Text = "ClientPolicyForm";
            this.Load += new System.EventHandler(this.ClientPolicyForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textGateName;
        private System.Windows.Forms.ListView ListGatewayBackupIpList;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Button ButtonSave;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxBackupIP;
        private System.Windows.Forms.Button buttonPlus;
        private System.Windows.Forms.Button buttonMinus;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListView listTenant;
        private System.Windows.Forms.ColumnHeader columnHeader32;
        private System.Windows.Forms.ColumnHeader columnHeader35;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader38;
        private System.Windows.Forms.ColumnHeader columnHeader39;
        private System.Windows.Forms.ColumnHeader columnHeader40;
        private System.Windows.Forms.TextBox textSelectBackuptIndex;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.CheckBox checkBoxGeoRedundancy;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxVCpbxIp;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxBackupPort;
        private System.Windows.Forms.TextBox textBoxVCpbxPort;
        private System.Windows.Forms.ComboBox comboGateWayIP;
        private System.Windows.Forms.TextBox textBoxRelayPort;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxRelayIP;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Button buttonUpdateTable;
    }
}
