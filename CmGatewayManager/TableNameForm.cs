/*
 * Shows the rows of SyncTableName in a list and lets the user save or delete one by name. Load
 * fills the list through DisplayView, and selecting a row copies its name and memo into the two
 * text boxes. Save and Delete both act on whatever the text boxes hold at that moment, not on the
 * list selection. Each successful change calls DisplayView, which clears the text boxes and
 * reloads the list. After a delete, ButtonDelete_Click then selects a nearby row, which fills the
 * boxes again.
 */
using CmGatewayManager.Class;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace CmGatewayManager
{
    /// <summary>
    /// Maintains SyncTableName. Sync_tablename acts as the key: Save updates the row with that name
    /// if one exists and inserts one otherwise.
    /// </summary>
    public class TableNameForm : Form
    {
        private IContainer components = null;

        private Button buttonExit;

        private Label label4;

        private TextBox textSyncMemo;

        private Button ButtonSave;

        private Button ButtonDelete;

        private TextBox textTableName;

        private Label label71;

        /// <summary>
        /// Columns 0, 1 and 2 hold name, memo and LastChangeTime, in the same order as the
        /// DisplayView select. The selection handler reads subitems 0 and 1.
        /// </summary>
        private ListView listData;

        private ColumnHeader columnHeader32;

        private ColumnHeader columnHeader39;

        private ColumnHeader columnHeader40;

        public TableNameForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Inserts one row from the text boxes using bound parameters, so no quote escaping is
        /// needed. Any exception makes it return false, and the caller then skips the reload.
        /// </summary>
        private bool InsertTableName()
        {
            SQLiteTransaction sQLiteTransaction = null;
            // The same DataBaseName value that the SqlDataBase helpers receive is used here
            // directly as the connection string.
            SQLiteConnection sQLiteConnection = new SQLiteConnection(SqlDataBase.DataBaseName);
            bool inserted;
            try
            {
                SQLiteCommand sQLiteCommand = new SQLiteCommand("INSERT INTO SyncTableName (Sync_tablename,SyncTableMemo,LastChangeTime) VALUES (@Sync_tablename,@SyncTableMemo,@LastChangeTime)", sQLiteConnection)
                {
                    CommandType = CommandType.Text,
                    CommandTimeout = 0
                };
                SQLiteParameterCollection parameters = sQLiteCommand.Parameters;
                // The parameters are reached later by position, so the indices 0, 1 and 2 depend
                // on the order in which they are added here.
                parameters.Add("@Sync_tablename", DbType.String, 200);
                parameters.Add("@SyncTableMemo", DbType.String, 1800);
                // "yyyy-MM-dd HH:mm:ss" is 19 characters, which fits this size of 20.
                parameters.Add("@LastChangeTime", DbType.String, 20);
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();
                // The transaction is attached before Prepare and before execution, so the insert
                // becomes visible only at Commit.
                sQLiteCommand.Transaction = sQLiteTransaction;
                // The values are assigned after Prepare, and the prepared command uses whatever
                // values its parameters hold when it executes.
                sQLiteCommand.Prepare();
                parameters[0].Value = this.textTableName.Text;
                parameters[1].Value = this.textSyncMemo.Text;
                parameters[2].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                sQLiteCommand.ExecuteNonQuery();
                sQLiteTransaction.Commit();
                sQLiteConnection.Close();
                sQLiteCommand.Dispose();
                inserted = true;
            }
            catch (Exception)
            {
                // The open transaction is rolled back and the connection closed, so no lock stays
                // held.
                if (sQLiteTransaction != null) sQLiteTransaction.Dispose();
                sQLiteConnection.Close();
                inserted = false;
            }
            return inserted;
        }

        /// <summary>
        /// Called at the start of every reload, so a successful save or delete leaves both boxes
        /// empty until a row is selected again.
        /// </summary>
        private void ClearText()
        {
            this.textTableName.Text = "";
            this.textSyncMemo.Text = "";
        }

        /// <summary>
        /// The name to delete comes from textTableName. If the user edited the box after selecting
        /// a row, the edited name is the one looked up and deleted.
        /// </summary>
        private void DeleteTableName()
        {
            // Single quotes are doubled so the name matches literally, e.g. a'b becomes 'a''b'.
            SqlDataBase.SelectStruct selectStruct = new SqlDataBase.SelectStruct()
            {
                SQLString = "Select Sync_tablename from SyncTableName where Sync_tablename = '" + this.textTableName.Text.Replace("'", "''") + "'  limit 1"
            };
            SqlDataBase.ChoiceDbSelect(ref selectStruct, SqlDataBase.DataBaseName);
            // Here, Succed being false is treated as "no matching row".
            if (!selectStruct.Succed)
            {
                MessageBox.Show("delete SyncTableName No Match ");
                return;
            }
            SqlDataBase.DMLStruct dMLStruct = new SqlDataBase.DMLStruct()
            {
                SQLString = string.Concat("delete from SyncTableName  where Sync_tablename='", this.textTableName.Text.Replace("'", "''"), "'")
            };
            SqlDataBase.ChoiceDbDML(ref dMLStruct, SqlDataBase.DataBaseName);
            // On either failure the list is not reloaded, so the rows and the text boxes stay as
            // they were.
            if (!dMLStruct.Succed)
            {
                MessageBox.Show("delete SyncTableName Fail ");
                return;
            }
            // DisplayView clears both text boxes and reloads the list.
            this.DisplayView();
        }

        /// <summary>
        /// The text boxes and the list are cleared before the query runs, so a failed select leaves
        /// an empty list.
        /// </summary>
        private void DisplayView()
        {
            this.ClearText();
            this.listData.Items.Clear();
            SqlDataBase.SelectStruct selectStruct = new SqlDataBase.SelectStruct()
            {
                SQLString = "Select Sync_tablename,SyncTableMemo,LastChangeTime from SyncTableName order by Sync_tablename "
            };
            SqlDataBase.ChoiceDbSelect(ref selectStruct, SqlDataBase.DataBaseName);
            if (selectStruct.Succed)
            {
                // Called from UI events after Load, so the handle exists and Invoke runs the loop
                // on the UI thread.
                base.Invoke(new MethodInvoker(() =>
                {
                    for (int i = 0; i < selectStruct.ResultSQL.Count; i++)
                    {
                        this.listData.Items.Add(new ListViewItem(new string[] { selectStruct.ResultSQL[i][0], selectStruct.ResultSQL[i][1], selectStruct.ResultSQL[i][2] }));
                    }
                }));
            }
        }

        /// <summary>
        /// This is the first fill of the list. Before it runs, the text boxes and the list are
        /// empty.
        /// </summary>
        private void TableNameForm_Load(object sender, EventArgs e)
        {
            this.DisplayView();
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // Only an empty name is rejected. A name made only of spaces is saved.
            if (this.textTableName.Text == "")
            {
                MessageBox.Show("Table Name Space No Save !!");
                return;
            }
            SqlDataBase.SelectStruct selectStruct = new SqlDataBase.SelectStruct()
            {
                SQLString = "Select Sync_tablename from SyncTableName where Sync_tablename = '" + this.textTableName.Text.Replace("'", "''") + "'  limit 1"
            };
            SqlDataBase.ChoiceDbSelect(ref selectStruct, SqlDataBase.DataBaseName);
            // Starts true and becomes false only when the update or the insert reports failure.
            bool saved = true;
            // A matching row gets only its memo and LastChangeTime rewritten; the name stays as it
            // is.
            if (selectStruct.Succed)
            {
                // The memo and the name are both quote-doubled, and the timestamp uses the same
                // format as InsertTableName writes.
                SqlDataBase.DMLStruct dMLStruct = new SqlDataBase.DMLStruct()
                {
                    SQLString = string.Concat(new string[] { "UPDATE SyncTableName SET SyncTableMemo='", this.textSyncMemo.Text.Replace("'", "''"), "',LastChangeTime = '", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "' WHERE Sync_tablename = '", this.textTableName.Text.Replace("'", "''"), "'" })
                };
                SqlDataBase.ChoiceDbDML(ref dMLStruct, SqlDataBase.DataBaseName);
                if (dMLStruct.Succed)
                {
                    this.DisplayView();
                }
                else
                {
                    saved = false;
                }
            }
            else if (this.InsertTableName())
            {
                this.DisplayView();
            }
            else
            {
                saved = false;
            }
            // Shown after every save attempt. On success, it appears after the list has already
            // been reloaded.
            MessageBox.Show(saved ? "It has been saved." : "save SyncTableName Fail ");
        }

        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            // The selected position is remembered before the list reloads. With 5 rows, deleting
            // index 1 reselects index 1, which is the next row. Deleting index 4 leaves 4 rows, so
            // index 3, the new last row, is selected. With nothing selected, the position is 0.
            int selectedIndex = 0;
            // With FullRowSelect, the first selected item gives the row index that the reselect
            // logic below starts from.
            if (this.listData.SelectedItems.Count > 0)
            {
                selectedIndex = this.listData.SelectedItems[0].Index;
            }
            this.DeleteTableName();
            // If the delete failed, the list was not reloaded and still holds the same rows, so
            // the row at the remembered index is selected again. An empty list gets no selection.
            if (this.listData.Items.Count > 0)
            {
                if (selectedIndex + 1 >= this.listData.Items.Count)
                {
                    // Selecting a row raises ItemSelectionChanged, which fills the text boxes
                    // again.
                    this.listData.Items[this.listData.Items.Count - 1].Selected = true;
                    return;
                }
                // For example, with 5 rows, deleting index 2 reselects index 2, which is the next
                // row. Selecting it refills the text boxes.
                this.listData.Items[selectedIndex].Selected = true;
            }
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// e.ItemIndex is the row whose state changed, and it is valid for both selection and
        /// deselection.
        /// </summary>
        private void listData_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // This event fires on deselection as well as selection, and e.IsSelected is not
            // checked, so deselecting a row also copies it into the text boxes.
            if (this.listData.Items[e.ItemIndex].SubItems[0].Text != "")
            {
                this.textTableName.Text = this.listData.Items[e.ItemIndex].SubItems[0].Text;
                this.textSyncMemo.Text = this.listData.Items[e.ItemIndex].SubItems[1].Text;
                return;
            }
            // Reached only for a row whose first column is empty. The text boxes keep whatever
            // they held before.
            MessageBox.Show("Fail Table Name Select");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab order runs name, memo, Save, Delete, Exit, list. HideSelection is false, so the
        /// selected row stays highlighted while focus is in the text boxes. The list is anchored on
        /// all four sides and grows with the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonExit = new Button();
            this.label4 = new Label();
            this.textSyncMemo = new TextBox();
            this.ButtonSave = new Button();
            this.ButtonDelete = new Button();
            this.textTableName = new TextBox();
            this.label71 = new Label();
            this.listData = new ListView();
            this.columnHeader32 = new ColumnHeader();
            this.columnHeader39 = new ColumnHeader();
            this.columnHeader40 = new ColumnHeader();
            base.SuspendLayout();
            this.buttonExit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonExit.Location = new System.Drawing.Point(453, 101);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(142, 23);
            this.buttonExit.TabIndex = 4;
            this.buttonExit.Text = "Exit";
            this.buttonExit.Click += new EventHandler(this.buttonExit_Click);
            this.label4.Location = new System.Drawing.Point(8, 42);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(99, 23);
            this.label4.TabIndex = 0x4e64;
            this.label4.Text = "Memo : ";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textSyncMemo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textSyncMemo.Location = new System.Drawing.Point(112, 43);
            this.textSyncMemo.Multiline = true;
            this.textSyncMemo.Name = "textSyncMemo";
            this.textSyncMemo.Size = new System.Drawing.Size(320, 80);
            this.textSyncMemo.TabIndex = 1;
            this.ButtonSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonSave.Location = new System.Drawing.Point(453, 10);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(142, 23);
            this.ButtonSave.TabIndex = 2;
            this.ButtonSave.Text = "Save";
            this.ButtonSave.Click += new EventHandler(this.ButtonSave_Click);
            this.ButtonDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonDelete.Location = new System.Drawing.Point(453, 40);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new System.Drawing.Size(142, 23);
            this.ButtonDelete.TabIndex = 3;
            this.ButtonDelete.Text = "Delete";
            this.ButtonDelete.Click += new EventHandler(this.ButtonDelete_Click);
            this.textTableName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textTableName.Location = new System.Drawing.Point(112, 11);
            this.textTableName.Name = "textTableName";
            this.textTableName.Size = new System.Drawing.Size(320, 20);
            this.textTableName.TabIndex = 0;
            this.label71.Location = new System.Drawing.Point(8, 10);
            this.label71.Name = "label71";
            this.label71.Size = new System.Drawing.Size(99, 23);
            this.label71.TabIndex = 0x4e61;
            this.label71.Text = "Table Name : ";
            this.label71.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.listData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listData.Columns.AddRange(new ColumnHeader[] { this.columnHeader32, this.columnHeader39, this.columnHeader40 });
            this.listData.FullRowSelect = true;
            this.listData.GridLines = true;
            this.listData.HideSelection = false;
            this.listData.Location = new System.Drawing.Point(9, 130);
            this.listData.Name = "listData";
            this.listData.Size = new System.Drawing.Size(584, 438);
            this.listData.TabIndex = 5;
            this.listData.UseCompatibleStateImageBehavior = false;
            this.listData.View = View.Details;
            this.listData.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listData_ItemSelectionChanged);
            this.columnHeader32.Text = "Table Name";
            this.columnHeader32.Width = 179;
            this.columnHeader39.Text = "Memo";
            this.columnHeader39.Width = 332;
            this.columnHeader40.Text = "Last Chang Time";
            this.columnHeader40.Width = 160;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(603, 580);
            base.Controls.Add(this.buttonExit);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.textSyncMemo);
            base.Controls.Add(this.ButtonSave);
            base.Controls.Add(this.ButtonDelete);
            base.Controls.Add(this.textTableName);
            base.Controls.Add(this.label71);
            base.Controls.Add(this.listData);
            base.Name = "TableNameForm";
            this.ShowIcon = false;
            this.Text = "TableNameForm";
            base.Load += new EventHandler(this.TableNameForm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
