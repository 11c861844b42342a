/*
 * Shows a document's custom info entries as name/value rows in a grid and writes edits back to the
 * document. Setting Document reloads the rows from GetCustomInfo, skips names listed in Filter,
 * and makes the grid read-only when the document's CanEdit flag is off. When ApplyChanges is true,
 * cell edits and deletions go to the document at once inside undo transactions. When it is false,
 * deleted keys are queued in deletes, and switching ApplyChanges on pushes every row and queued
 * delete to the document. The duringLoad flag stops CellValueChanged from writing back while the
 * Document setter fills the grid.
 */
namespace Mirilix.Framework.View
{
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

using DradeZa;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dialogs;
using Mirilix.Core.Graphics;
using Mirilix.Properties;

    /// <summary>
    /// File properties editor control
    /// </summary>
    public class FilePropertiesEditor : UserControl
    {
        private BBDataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn ColumnValue;
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Names that are hidden from the grid and rejected as new names; null means no names are
        /// reserved.
        /// </summary>
        private List<string> filter = null;
        /// <summary>
        /// Direction used the next time the column in lastClick is clicked again.
        /// </summary>
        private bool ascending = true;
        /// <summary>
        /// Keys removed from the grid while ApplyChanges was false, waiting to be removed from the
        /// document.
        /// </summary>
        private List<string> deletes;
        /// <summary>
        /// Index of the column sorted last; it starts at the name column, 0.
        /// </summary>
        private int lastClick = 0;
        private Document consumedDocument = null;
        private bool applyUpdates = false;
        /// <summary>
        /// True only while the Document setter is refilling the grid.
        /// </summary>
        private bool duringLoad = false;
        /// <summary>
        /// Creates a new <see cref="FilePropertiesEditor"/> instance.
        /// </summary>
        public FilePropertiesEditor()
        {
            InitializeComponent();
            deletes = new List<string>();
            duringLoad = false;
        }
        /// <summary>
        /// DBA 24055: Split workspace into two parts to create trial/product/enterprise version.
        /// </summary>
        protected bool dataGridViewEnabled = true;

        /// <summary>
        /// Disabling switches the grid to programmatic-only editing, so keystrokes and F2 no longer
        /// open cells; the flag also forces the double-click dialog to read-only.
        /// </summary>
        public void EnableDataGridView(bool enable)
        {
            this.dataGridViewEnabled = enable;

            if (enable == false)
            {
                this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            }
            else
            {
                this.dataGridView1.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2; 
            }
        }

        /// <summary>
        /// Gets the number of pairs in the editor
        /// </summary>
        public int Count
        {
            // Subtracts one so the grid's last row is not counted as a pair; SetPair fills the row
            // second from the end for the same reason.
            get { return dataGridView1.Rows.Count - 1; }
        }

        /// <summary>
        /// Gets the key value pair at the specified index
        /// </summary>
        /// <param name="index">The zero based list index</param>
        public KeyValuePair<string, string> GetPair(int index)
        {
            // Both cells are cast to string, so an empty cell yields a null key or value.
            KeyValuePair<string, string> info = new KeyValuePair<string, string>(
                (string)dataGridView1.Rows[index].Cells[0].Value,
                (string)dataGridView1.Rows[index].Cells[1].Value);
            return info;
        }

        /// <summary>
        /// Adds a new key value pair to the editor
        /// </summary>
        /// <param name="value">The pair to add</param>
        public void SetPair(KeyValuePair<string, string> value)
        {
            dataGridView1.Rows.Add();
            // After Rows.Add the new pair row sits just before the grid's last row, at Rows.Count
            // - 2.
            dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[0].Value = value.Key;
            // The tag keeps the key as last written to the document, so CellValueChanged can tell
            // that a name was renamed.
            dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[0].Tag = value.Key;
            dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[1].Value = value.Value;
        }

        /// <summary>
        /// Deletes all selected key value pairs from the list
        /// </summary>
        public void DeleteSelected()
        {
            // Nothing is removed unless a document is set and editable.
            if (consumedDocument == null || !consumedDocument.DocSecurityFlags.CanEdit)
            {
                return;
            }
            // Each selected cell adds its row index, so a row with both cells selected appears
            // twice; sorting puts duplicates together and prev skips them.
            List<int> toDelete = new List<int>();
            foreach (DataGridViewCell cell in dataGridView1.SelectedCells)
            {
                toDelete.Add(cell.RowIndex);
            }
            toDelete.Sort();
            bool transactionStarted = false;
            int prev = -1;
            
            // Removing from the highest index down keeps the lower indexes valid; for rows 1 and
            // 3, row 3 goes first, then row 1.
            for (int i = toDelete.Count - 1; i >= 0; i--)
            {
                if (toDelete[i] != prev)
                {
                    // A failure on one row is swallowed and the loop moves on; prev is still
                    // updated afterwards.
                    try
                    {
                        KeyValuePair<string, string> pair = GetPair(toDelete[i]);
                        dataGridView1.Rows.RemoveAt(toDelete[i]);
                        if (ApplyChanges)
                        {
                            // One transaction is opened lazily for the whole batch, so all
                            // removals made in this call undo together.
                            if (!transactionStarted)
                            {
                                consumedDocument.TransactionStart(Resources.StrDeletedDocumentProperties, DocTransRebuildEnum.info, null);
                                transactionStarted = true;
                            }
                            consumedDocument.DocumentInfo.RemoveCustomInfo(pair.Key);
                        }
                        else
                        {
                            // Staged until ApplyChanges is switched on.
                            deletes.Add(pair.Key);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    prev = toDelete[i];
                }
            }
            // The transaction is closed and the display refreshed only if at least one removal
            // reached the document.
            if (transactionStarted)
            {
                consumedDocument.TransactionEnd();
                Redline.Core.RefreshDisplay();
            }
        }

        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int row = e.RowIndex;
            int col = e.ColumnIndex;
            // Header double-clicks carry a negative row index and are ignored.
            if (row < 0)
            {
                return;
            }
            // Ignored while a cell is in edit mode, so the dialog does not compete with in-place
            // editing.
            if (dataGridView1.EditingControl != null)
            {
                return;
            }
            string rowvalue = (string)dataGridView1.Rows[row].Cells[1].Value;
            // A double-click in the value column only opens the value when it is a URL; the dialog
            // is reserved for the name column.
            if (col > 0)
            {
                if (WebUtil.IsUrl(rowvalue))
                {
                    Redline.Core.Container.LaunchURL(rowvalue, null, false);
                }
                return;
            }
            DialogDocumentPropertiesCustomEdit dialog = new DialogDocumentPropertiesCustomEdit();
            dialog.Key = (string)dataGridView1.Rows[row].Cells[0].Value;
            dialog.Value = rowvalue;
            // The dialog is read-only when the document cannot be edited or the grid has been
            // disabled.
            dialog.ReadOnly = !consumedDocument.DocSecurityFlags.CanEdit;
            if (dataGridViewEnabled == false)
            {
                dialog.ReadOnly = true;
            }
            if (dialog.ShowDialog() == DialogResult.OK && consumedDocument.DocSecurityFlags.CanEdit)
            {
                // When the dialog edits the grid's last row, a row is appended first so the edited
                // row becomes a pair row.
                if (row == dataGridView1.Rows.Count - 1)
                {
                    dataGridView1.Rows.Add();
                }
                // These assignments raise CellValueChanged, which writes to the document when
                // ApplyChanges is on.
                dataGridView1.Rows[row].Cells[0].Value = dialog.Key;
                dataGridView1.Rows[row].Cells[1].Value = dialog.Value;
            }
            // Disposed whether or not the dialog was confirmed.
            dialog.Dispose();
        }

        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking the same column again toggles direction; because lastClick starts at 0 and
            // ascending at true, the first name-column click sorts ascending and the next one
            // descending.
            if (e.ColumnIndex == lastClick)
            {
                dataGridView1.Sort(dataGridView1.Columns[e.ColumnIndex], ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
                ascending = !ascending;
            }
            else
            {
                // A different column always starts ascending.
                dataGridView1.Sort(dataGridView1.Columns[e.ColumnIndex], ListSortDirection.Ascending);
                ascending = true;
            }
            lastClick = e.ColumnIndex;
        }

        /// <summary>
        /// The document to consume
        /// </summary>
        public Document Document
        {
            get
            {
                return consumedDocument;
            }
            set
            {
                try
                {
                    // Set before clearing and filling, so the CellValueChanged events raised by
                    // SetPair are not written back; finally resets it even if loading throws.
                    duringLoad = true;
                    consumedDocument = value;
                    // Queued deletes belong to the previous document and are dropped.
                    deletes.Clear();
                    dataGridView1.Rows.Clear();
                    if (value != null)
                    {
                        foreach (KeyValuePair<string, string> pair in consumedDocument.DocumentInfo.GetCustomInfo())
                        {
                            if (filter == null || !filter.Contains(pair.Key))
                            {
                                SetPair(pair);
                            }
                        }
                    }
                    // With no document the grid stays editable.
                    if (consumedDocument == null || consumedDocument.DocSecurityFlags.CanEdit)
                    {
                        dataGridView1.ReadOnly = false;
                    }
                    else
                    {
                        dataGridView1.ReadOnly = true;
                    }
                }
                finally
                {
                    duringLoad = false;
                }
            }
        }

        /// <summary>
        /// Specifies a list of reserved key names that will not be included in the list
        /// </summary>
        public List<string> Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
                // Rows already shown whose name is in the new list are removed; i-- re-checks the
                // index that the next row shifts into. Rows are not restored when names leave the
                // filter; they return on the next Document load.
                if (filter != null)
                {
                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        if (filter.Contains((string)dataGridView1.Rows[i].Cells[0].Value))
                        {
                            dataGridView1.Rows.RemoveAt(i--);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether to update pairs immediately or stage the changes for later.
        /// </summary>
        public bool ApplyChanges
        {
            get
            {
                return applyUpdates;
            }
            set
            {
                // Only the switch from false to true flushes. Each row whose value differs from
                // GetInfo is written with SetCustomInfo, outside any transaction. A key still
                // present in the grid is taken out of deletes, so a name removed and then re-added
                // is kept. A Document must be set first whenever rows or queued deletes exist.
                if (value && !applyUpdates)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        KeyValuePair<string, string> info = GetPair(i);
                        if (deletes.Contains(info.Key))
                        {
                            deletes.Remove(info.Key);
                        }
                        if (consumedDocument.DocumentInfo.GetInfo(info.Key) != info.Value)
                        {
                            consumedDocument.DocumentInfo.SetCustomInfo(info.Key, info.Value);
                        }
                    }
                    if (deletes.Count > 0)
                    {
                        // All queued removals share one undo transaction.
                        consumedDocument.TransactionStart(Resources.StrDeletedDocumentProperties, DocTransRebuildEnum.info, null);
                        for (int i = 0; i < deletes.Count; i++)
                        {
                            consumedDocument.DocumentInfo.RemoveCustomInfo(deletes[i]);
                        }
                        consumedDocument.TransactionEnd();
                        deletes.Clear();
                    }
                }
                applyUpdates = value;
            }
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (duringLoad)
            {
                return;
            }
            // Only name-column edits are checked: an empty name or a reserved name gets error
            // text, and nothing is written.
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                string name = (string)dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (name == "" || (filter != null && filter.Contains(name)))
                {
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = Resources.StrInvalidName;
                    return;
                }
                else
                {
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = "";
                }
            }
            if (ApplyChanges && e.RowIndex >= 0 && e.RowIndex < dataGridView1.Rows.Count)
            {
                KeyValuePair<string, string> pair = GetPair(e.RowIndex);
                // Only a name-column edit can be a rename; a value edit writes under the current
                // key.
                string oldKey = e.ColumnIndex == 0 ? (string)dataGridView1.Rows[e.RowIndex].Cells[0].Tag : null;
                bool renamed = oldKey != null && oldKey != pair.Key;
                // The document is written only when the key or the value really changes, each in
                // its own undo transaction; a renamed key is removed under its old name.
                if (renamed || consumedDocument.DocumentInfo.GetInfo(pair.Key) != pair.Value)
                {
                    consumedDocument.TransactionStart(Resources.StrUpdatedDocumentProperties, DocTransRebuildEnum.info, null);
                    if (renamed)
                    {
                        consumedDocument.DocumentInfo.RemoveCustomInfo(oldKey);
                    }
                    consumedDocument.DocumentInfo.SetCustomInfo(pair.Key, pair.Value);
                    consumedDocument.TransactionEnd();
                    Redline.Core.RefreshDisplay();
                }
                // The tag is updated even when nothing is written, so the next rename is measured
                // from the current name.
                dataGridView1.Rows[e.RowIndex].Cells[0].Tag = pair.Key;
            }
        }

        private void dataGridView1_KeyUp(object sender, KeyEventArgs e)
        {
            // Handled on key release; marking it handled keeps the key from being processed
            // further.
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                DeleteSelected();
            }
        }

        /// <summary>
        /// <para>Frees the resources used by the control</para>
        /// </summary>
        /// <param name="disposing">
        /// <para><see langword="true"/> if unmanaged resources should be released</para>
        /// <para>else <see langword="false"/></para>
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the grid is released through the base
            // control.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The handlers are attached here; CellDoubleClick is routed to
        /// dataGridView1_CellMouseDoubleClick, and the value column fills the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FilePropertiesEditor));
            this.dataGridView1 = new Mirilix.Framework.View.BBDataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnValue});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView1_CellMouseDoubleClick);
            this.dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.KeyUp += new KeyEventHandler(this.dataGridView1_KeyUp);
            // 
            // ColumnName
            // 
            resources.ApplyResources(this.ColumnName, "ColumnName");
            this.ColumnName.Name = "ColumnName";
            // 
            // ColumnValue
            // 
            this.ColumnValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ColumnValue, "ColumnValue");
            this.ColumnValue.Name = "ColumnValue";
            // 
            // FilePropertiesEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "FilePropertiesEditor";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
