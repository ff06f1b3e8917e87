/*
 * Exports tenant records from the database to a tab-separated text file in a folder and under a
 * name the user picks. The static DevOutTextFile must be set by other code before Run is clicked:
 * empty stops with "No Config", and only "TenantRegForm" leads to an export. For that value,
 * OutTextFileTenant queries TenantInfo through SqlDataBase and writes one UTF-8 line per row.
 */
using CmGatewayManager.Class;
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Text;
using System.Windows.Forms;

namespace CmGatewayManager
{
    public class OutFileForm : Form
    {
        /// <summary>
        /// Static, so it is shared by every instance of this form and keeps its value between
        /// openings.
        /// </summary>
        public static string DevOutTextFile = "";

        private IContainer components = null;

        private Button ButtonPath;

        private Label label16;

        private TextBox textOutFilePath;

        private Label label1;

        private TextBox textOutFileName;

        private Button ButtonRun;

        private Button ButtonExit;

        private FolderBrowserDialog dirDialog;

        public OutFileForm()
        {
            this.InitializeComponent();
        }

        private bool OutTextFileTenant()
        {
            // The folder and name are joined with a backslash, so "C:\out" and "t.txt" give
            // "C:\out\t.txt".
            string filePath = this.textOutFilePath.Text + "\\" + this.textOutFileName.Text;
            // This only asks for confirmation. The stream below opens with FileMode.Create, so an
            // existing file is overwritten.
            if (System.IO.File.Exists(filePath) && MessageBox.Show("'Yes' File Over Write.\r\rContinue? ▶▶ ", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question).ToString() != "Yes")
            {
                return true;
            }
            try
            {
                SqlDataBase.SelectStruct selectStruct = new SqlDataBase.SelectStruct()
                {
                    SQLString = "Select SerialNumber,TenantCode,CmIP,PrefixCode,CompanyName,CmMwmo,LastChangeTime from TenantInfo order by SerialNumber,TenantCode "
                };
                // selectStruct is passed by ref, and the code then reads its Succed and ResultSQL.
                // If Succed is false, no file is opened and the method still returns true.
                SqlDataBase.ChoiceDbSelect(ref selectStruct, SqlDataBase.DataBaseName);
                if (selectStruct.Succed)
                {
                    // The file is only created after the query has succeeded, so a failed query
                    // leaves any existing file as it was.
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite, 8, System.IO.FileOptions.Asynchronous))
                    {
                        string line = "";
                        // Each row gives its seven columns in SELECT order, each followed by a
                        // tab, and the last also by CRLF. For example, "1\tA\t...\tG\t\r\n". This
                        // relies on every row holding at least seven values.
                        for (int i = 0; i < selectStruct.ResultSQL.Count; i++)
                        {
                            line = "";
                            line = line + selectStruct.ResultSQL[i][0] + "\t";
                            line = line + selectStruct.ResultSQL[i][1] + "\t";
                            line = line + selectStruct.ResultSQL[i][2] + "\t";
                            line = line + selectStruct.ResultSQL[i][3] + "\t";
                            line = line + selectStruct.ResultSQL[i][4] + "\t";
                            line = line + selectStruct.ResultSQL[i][5] + "\t";
                            line = line + selectStruct.ResultSQL[i][6] + "\t\r\n";
                            // Encoding.UTF8.GetBytes emits no byte-order mark, so the file has
                            // none.
                            byte[] bytes = Encoding.UTF8.GetBytes(line);
                            fileStream.Write(bytes, 0, bytes.Length);
                        }
                        fileStream.Close();
                        fileStream.Dispose();
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
            }
            catch (Exception exception)
            {
                // Any query or file error is shown here, and false tells the caller to skip
                // "Process OK".
                MessageBox.Show(exception.Message);
                return false;
            }
            return true;
        }

        private void OutFileForm_Load(object sender, EventArgs e)
        {
        }

        private void ButtonPath_Click(object sender, EventArgs e)
        {
            // The folder dialog opens at whatever path the text box already holds.
            this.dirDialog.SelectedPath = this.textOutFilePath.Text;
            if (System.Windows.Forms.DialogResult.OK == this.dirDialog.ShowDialog())
            {
                this.textOutFilePath.Text = this.dirDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Validates the inputs and then runs the export synchronously on the UI thread. A failed
        /// export shows its error in place of "Process OK".
        /// </summary>
        private void ButtonRun_Click(object sender, EventArgs e)
        {
            if (this.textOutFileName.Text == "")
            {
                MessageBox.Show("No File Name");
                return;
            }
            if (CmGatewayManager.OutFileForm.DevOutTextFile == "")
            {
                MessageBox.Show("No Config");
                return;
            }
            // Both buttons stay disabled until the synchronous export returns, so a second run
            // cannot start from a click during it.
            this.ButtonRun.Enabled = false;
            this.ButtonExit.Enabled = false;
            bool succeeded = true;
            // Any other non-empty value runs no export but still reports "Process OK".
            if (CmGatewayManager.OutFileForm.DevOutTextFile == "TenantRegForm")
            {
                succeeded = this.OutTextFileTenant();
            }
            if (succeeded)
            {
                MessageBox.Show("Process OK");
            }
            this.ButtonExit.Enabled = true;
            this.ButtonRun.Enabled = true;
        }

        private void ButtonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this form, so in practice only the base disposal
            // runs.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the Load event and the Path, Run and Exit clicks. The two
        /// text boxes are anchored left and right, so they widen with the form, while the "..."
        /// button stays on the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonPath = new Button();
            this.label16 = new Label();
            this.textOutFilePath = new TextBox();
            this.label1 = new Label();
            this.textOutFileName = new TextBox();
            this.ButtonRun = new Button();
            this.ButtonExit = new Button();
            this.dirDialog = new FolderBrowserDialog();
            base.SuspendLayout();
            this.ButtonPath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonPath.Location = new System.Drawing.Point(399, 14);
            this.ButtonPath.Name = "ButtonPath";
            this.ButtonPath.Size = new System.Drawing.Size(21, 23);
            this.ButtonPath.TabIndex = 0x7d4;
            this.ButtonPath.Text = "...";
            this.ButtonPath.UseVisualStyleBackColor = true;
            this.ButtonPath.Click += new EventHandler(this.ButtonPath_Click);
            this.label16.Location = new System.Drawing.Point(8, 14);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(93, 17);
            this.label16.TabIndex = 0x7d3;
            this.label16.Text = "Out File Path :";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textOutFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textOutFilePath.Location = new System.Drawing.Point(108, 13);
            this.textOutFilePath.Name = "textOutFilePath";
            this.textOutFilePath.Size = new System.Drawing.Size(283, 20);
            this.textOutFilePath.TabIndex = 0x7d2;
            this.label1.Location = new System.Drawing.Point(9, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 17);
            this.label1.TabIndex = 0x7d6;
            this.label1.Text = "Out File Name :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textOutFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textOutFileName.Location = new System.Drawing.Point(108, 42);
            this.textOutFileName.Name = "textOutFileName";
            this.textOutFileName.Size = new System.Drawing.Size(283, 20);
            this.textOutFileName.TabIndex = 0x7d5;
            this.ButtonRun.Location = new System.Drawing.Point(108, 72);
            this.ButtonRun.Name = "ButtonRun";
            this.ButtonRun.Size = new System.Drawing.Size(87, 31);
            this.ButtonRun.TabIndex = 0x4e23;
            this.ButtonRun.Text = "Run";
            this.ButtonRun.Click += new EventHandler(this.ButtonRun_Click);
            this.ButtonExit.Location = new System.Drawing.Point(303, 72);
            this.ButtonExit.Name = "ButtonExit";
            this.ButtonExit.Size = new System.Drawing.Size(87, 31);
            this.ButtonExit.TabIndex = 0x4e24;
            this.ButtonExit.Text = "Exit";
            this.ButtonExit.Click += new EventHandler(this.ButtonExit_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(443, 124);
            base.Controls.Add(this.ButtonExit);
            base.Controls.Add(this.ButtonRun);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textOutFileName);
            base.Controls.Add(this.ButtonPath);
            base.Controls.Add(this.label16);
            base.Controls.Add(this.textOutFilePath);
            base.Name = "OutFileForm";
            this.ShowIcon = false;
            this.Text = "OutFileForm";
            base.Load += new EventHandler(this.OutFileForm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
