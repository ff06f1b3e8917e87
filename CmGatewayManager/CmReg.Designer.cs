using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

namespace CmGatewayManager
{ 
    partial class CmReg : Form
    {
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textCmMwmo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ButtonSave;
        private System.Windows.Forms.Button ButtonDelete;
        private System.Windows.Forms.TextBox textCmIP;
        private System.Windows.Forms.ColumnHeader columnHeader40;
        private System.Windows.Forms.ColumnHeader columnHeader39;
        private System.Windows.Forms.ColumnHeader columnHeader35;
        private System.Windows.Forms.ColumnHeader columnHeader32;
        private System.Windows.Forms.TextBox textCMName;
        private System.Windows.Forms.Label label71;
        private System.Windows.Forms.ListView listData;
        private Button buttonExit;
        private ColumnHeader columnHeader1;
        private TextBox textPort;
        private Label label2;

        /// <summary>
        /// 필수 디자이너 변수입니다.

        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            this.label4 = new System.Windows.Forms.Label();
            this.textCmMwmo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ButtonSave = new System.Windows.Forms.Button();
            this.ButtonDelete = new System.Windows.Forms.Button();
            this.textCmIP = new System.Windows.Forms.TextBox();
            this.columnHeader40 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader39 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader35 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader32 = new System.Windows.Forms.ColumnHeader();
            this.textCMName = new System.Windows.Forms.TextBox();
            this.label71 = new System.Windows.Forms.Label();
            this.listData = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.buttonExit = new System.Windows.Forms.Button();
            this.textPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();           
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(7, 66);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(99, 23);
            this.label4.TabIndex = 20058;
            this.label4.Text = "Memo : ";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
           
            // 
            // textCmMwmo
            // 
            this.textCmMwmo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textCmMwmo.Location = new System.Drawing.Point(111, 67);
            this.textCmMwmo.Multiline = true;
            this.textCmMwmo.Name = "textCmMwmo";
            this.textCmMwmo.Size = new System.Drawing.Size(320, 54);
            this.textCmMwmo.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 23);
            this.label1.TabIndex = 20055;
            this.label1.Text = "CM Name : ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
           
            // 
            // ButtonSave
            // 
            this.ButtonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonSave.Location = new System.Drawing.Point(452, 8);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(142, 23);
            this.ButtonSave.TabIndex = 5;
            this.ButtonSave.Text = "Save";
          
            this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // ButtonDelete
            // 

            this.ButtonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonDelete.Location = new System.Drawing.Point(452, 38);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new System.Drawing.Size(142, 23);
            this.ButtonDelete.TabIndex = 6;
            this.ButtonDelete.Text = "Delete";

            this.ButtonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);
            // 
            // textCmIP
            // 

            this.textCmIP.Location = new System.Drawing.Point(111, 9);
            this.textCmIP.Name = "textCmIP";
            this.textCmIP.Size = new System.Drawing.Size(217, 20);
            this.textCmIP.TabIndex = 0;

            // 
            // columnHeader40
            // 
            this.columnHeader40.Text = "Last Chang Time";
            this.columnHeader40.Width = 160;
            // 
            // columnHeader39
            // 
            this.columnHeader39.Text = "Memo";
            this.columnHeader39.Width = 179;
            // 
            // columnHeader35
            // 
            this.columnHeader35.Text = "CM Name";
            this.columnHeader35.Width = 202;
            // 
            // columnHeader32
            // 
            this.columnHeader32.Text = "CM IP";
            this.columnHeader32.Width = 133;
            // 
            // textCMName
            // 
            this.textCMName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textCMName.Location = new System.Drawing.Point(111, 38);
            this.textCMName.Name = "textCMName";
            this.textCMName.Size = new System.Drawing.Size(320, 20);
            this.textCMName.TabIndex = 2;
            // 
            // label71
            // 
            this.label71.Location = new System.Drawing.Point(7, 8);
            this.label71.Name = "label71";
            this.label71.Size = new System.Drawing.Size(99, 23);
            this.label71.TabIndex = 20053;
            this.label71.Text = "CM IP / Port : ";
            this.label71.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
           
            // 
            // listData
            // 
            this.listData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader32,this.columnHeader1,
            this.columnHeader35,
            this.columnHeader39,
            this.columnHeader40});
            this.listData.FullRowSelect = true;
            this.listData.GridLines = true;
            this.listData.HideSelection = false;
            this.listData.Location = new System.Drawing.Point(9, 128);
            this.listData.Name = "listData";
            this.listData.Size = new System.Drawing.Size(584, 438);
            this.listData.TabIndex = 4;
            this.listData.UseCompatibleStateImageBehavior = false;
            this.listData.View = System.Windows.Forms.View.Details;
            this.listData.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listData_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "CM Port";
            this.columnHeader1.Width = 91;
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExit.Location = new System.Drawing.Point(452, 99);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(142, 23);
            this.buttonExit.TabIndex = 7;
            this.buttonExit.Text = "Exit";
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // textPort
            // 
            this.textPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                       | System.Windows.Forms.AnchorStyles.Right)));
            this.textPort.Location = new System.Drawing.Point(345, 9);
            this.textPort.Name = "textPort";
            this.textPort.Size = new System.Drawing.Size(87, 20);
            this.textPort.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(329, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 23);
            this.label2.TabIndex = 20061;
            this.label2.Text = "/";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
           
            // 
            // CmReg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 580);  
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textPort);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textCmMwmo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ButtonSave);
            this.Controls.Add(this.ButtonDelete);
            this.Controls.Add(this.textCmIP);
            this.Controls.Add(this.textCMName);
            this.Controls.Add(this.label71);
            this.Controls.Add(this.listData);
           
            this.Name = "CmReg";          
            this.ShowIcon = false;           
            this.Text = "CM Reg";
            this.Load += new System.EventHandler(this.CmReg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
