/*
 * Shows a document's custom key-value properties in a two-column grid and writes edits back to the
 * document. The Document setter loads the pairs, skipping Filter keys, while the loading flag
 * mutes change events. After that, cell edits, double-click dialog edits and Delete-key removals
 * go through CellValueChanged and DeleteSelected. With ApplyChanges true each change is written at
 * once inside a document transaction and annotations are redrawn. With it false, deletions queue
 * in deletedKeys and all rows are written when ApplyChanges turns true; Initialize must supply the
 * Redline before any immediate change, since both paths call RedrawAnnots.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Redline.MRU;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;
using DradeZa;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.View
{
    /// <summary>
    /// A user control for displaying/editing key-value pairs of data on a document.
    /// </summary>
    public class FilePropertiesEditor : UserControl
    {
        private IContainer components;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn ColumnValue;
        /// <summary>
        /// Keys kept out of the grid and rejected as property names; null disables filtering.
        /// </summary>
        private List<string> filter;
        /// <summary>
        /// Keys deleted from the grid while ApplyChanges was false, removed from the document once
        /// it turns true; cleared whenever a new Document is set.
        /// </summary>
        private List<string> deletedKeys;
        private int sortCol  = 0;
        private bool changes = false;
        /// <summary>
        /// True while the Document setter fills the grid, so CellValueChanged ignores the values
        /// SetPair writes.
        /// </summary>
        private bool loading = false;
        private Document doc = null;
        private Redline redline;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePropertiesEditor));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnValue});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyUp);
            // 
            // ColumnName
            // 
            resources.ApplyResources(this.ColumnName, "ColumnName");
            this.ColumnName.Name = "ColumnName";
            // 
            // ColumnValue
            // 
            this.ColumnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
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

        /// <summary>
        /// Direction the next click on the header of sortCol sorts in; flipped after each such
        /// click.
        /// </summary>
        private bool sortAsc = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public FilePropertiesEditor()
        {
            InitializeComponent();

            deletedKeys = new List<string>();
            loading   = false;
            dataGridView1.BackgroundColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
        }

        /// <summary>
        /// Subtracts one for the trailing new-entry row the grid keeps at the end, the same row
        /// SetPair's Count - 2 index skips.
        /// </summary>
        public int Count
        {
            get { return dataGridView1.Rows.Count - 1; }
        }

        public KeyValuePair<string, string> GetPair( int index )
        {
            KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(
                (string)dataGridView1.Rows[index].Cells[0].Value,
                (string)dataGridView1.Rows[index].Cells[1].Value);

            return kvp;
        }

        public void SetPair( KeyValuePair<string, string> value )
        {
            // Rows.Add inserts before the trailing new-entry row, so the added row sits at Count -
            // 2.
            dataGridView1.Rows.Add( );
            dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[0].Value = value.Key;
            // The Tag keeps the key as last stored in the document; CellValueChanged compares
            // against it to detect a rename.
            dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[0].Tag = value.Key;
            dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[1].Value = value.Value;
        }

        /// <summary>
        /// Delete all selected cells.
        /// </summary>
        public void DeleteSelected()
        {
			// Without a document or edit permission nothing is removed, not even from the grid.
			if (doc == null || !doc.DocSecurityFlags.CanEdit)
			{
				return;
			}

            // Selecting both cells of a row lists that row twice; sorting groups the duplicates so
            // lastIndex can skip them.
            List<int> rows = new List<int>();
            foreach( DataGridViewCell cell in dataGridView1.SelectedCells )
            {
                rows.Add( cell.RowIndex );
            }
            rows.Sort();

            bool doTransaction = false;
            int lastIndex = -1;
            // Walks from the highest index down so each removal leaves the lower indexes still to
            // be removed in place, e.g. selected rows {1,3,3} remove 3, skip 3, then remove 1.
            for( int i = rows.Count - 1; i >= 0; i-- )
            {
                if( rows[i] != lastIndex )
                {
                    // Removing the uncommitted new-entry row throws InvalidOperationException; the
                    // empty catch drops that row and moves on.
                    try
                    {
                        KeyValuePair<string, string> p = GetPair( rows[i] );
                        dataGridView1.Rows.RemoveAt( rows[i] );

                        if ( ApplyChanges )
                        {
                            if( !doTransaction )
                            {
                                // The transaction is opened lazily on the first removal, so a
                                // batch of deletions shares one transaction and none is opened if
                                // nothing is removed.
                                doc.TransactionStart( Resources.DeleteCustomProperties, DocTransRebuildEnum.RebuildAll );
                                doTransaction = true;
                            }

                            doc.DocumentInfo.RemoveCustomInfo( p.Key );
                        }
                        else
                        {
                            // Queued for the ApplyChanges setter, which removes these keys from
                            // the document.
                            deletedKeys.Add( p.Key );
                        }
                    }
                    catch( Exception )
                    {                                 
                    }
                    lastIndex = rows[i];
                }
            }

            // Closes the single transaction only if one was opened, then repaints annotations.
            if ( doTransaction )
            {
                doc.TransactionEnd( );
                redline.RedrawAnnots( ); 
            }
        }

        /// <summary>
        /// Double click to edit a cell.
        /// </summary>
        private void dataGridView1_CellDoubleClick( object sender, DataGridViewCellEventArgs e )
        {
            int row = e.RowIndex;
            // A negative row index means a header was double-clicked.
            if( row < 0 )
            {
                return;
            }

            // A cell already in in-place edit mode keeps its editor rather than opening the
            // dialog.
            if( dataGridView1.EditingControl != null )
            {
                return;
            }

            DialogDocumentPropertiesCustomEdit dialog = new DialogDocumentPropertiesCustomEdit();
            dialog.Key   = (string)dataGridView1.Rows[row].Cells[0].Value;
            dialog.Value = (string)dataGridView1.Rows[row].Cells[1].Value;
            
            // Read-only documents still open the dialog, but only to view the pair.
            dialog.ReadOnly = !doc.DocSecurityFlags.CanEdit;

            dialog.ShowDialog();

			if (dialog.DialogResult == DialogResult.OK && doc.DocSecurityFlags.CanEdit)
			{
				// Avoid an exception if user dblclick on empty row
				if( row == dataGridView1.Rows.Count - 1 )
				{
					dataGridView1.Rows.Add( );
				}

				// Setting these values raises CellValueChanged, which validates the key and, with
				// ApplyChanges, writes it to the document.
				dataGridView1.Rows[row].Cells[0].Value = dialog.Key;
				dataGridView1.Rows[row].Cells[1].Value = dialog.Value;

			}
			dialog.Dispose();
        }

        private void dataGridView1_ColumnHeaderMouseClick( object sender, DataGridViewCellMouseEventArgs e )
        {
            // The same column toggles direction: starting at column 0 with sortAsc true, the first
            // click sorts ascending and the second descending.
            if( e.ColumnIndex == sortCol )
            {
                dataGridView1.Sort( dataGridView1.Columns[e.ColumnIndex], sortAsc ? ListSortDirection.Ascending : ListSortDirection.Descending );
                sortAsc = !sortAsc;
            }
            else
            {
                // A different column always starts ascending.
                dataGridView1.Sort( dataGridView1.Columns[e.ColumnIndex], ListSortDirection.Ascending );
                sortAsc = true;
            }

            sortCol = e.ColumnIndex;
        }

	    internal void Initialize( Redline redline )
	    {
			this.redline = redline;
		    // Keeps the grid background in step with later color changes.
		    this.redline.OnColorUpdate += OnColorUpdate;
	    }

	    private void OnColorUpdate( )
	    {
			dataGridView1.BackgroundColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
	    }

        public Document Document 
        {
            get { return doc; }
            set 
            {
                try
                {
                    // Set before any row is added and reset in finally, so a throw while loading
                    // cannot leave change events muted.
                    loading = true;
                    doc     = value;
                    // Queued deletions belong to the previous document and must not be applied to
                    // the new one.
                    deletedKeys.Clear( );

                    dataGridView1.Rows.Clear( );
                    if( value != null )
                    {
                        foreach( KeyValuePair<string, string> pair in doc.DocumentInfo.GetCustomInfo() )
                        {
                            if( filter == null || !filter.Contains( pair.Key ) )
                            {
                                SetPair( pair );
                            }
                        }
                    }

                    // With no document the grid stays editable; only a document lacking edit
                    // rights makes it read-only.
                    if(doc == null || doc.DocSecurityFlags.CanEdit == true)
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
                    loading = false;
                }
            }
        }

        /// <summary>
        /// A list of keys that cannot be used.
        /// </summary>
        public List<string> Filter
        {
            get { return filter; }
            set 
            {
                filter = value;

                // Rows already shown whose key is now filtered are removed from the grid only; the
                // document keeps them.
                if( filter != null )
                {
                    for( int i = 0; i < dataGridView1.Rows.Count; i++ )
                    {
                        if( filter.Contains( (string)dataGridView1.Rows[i].Cells[0].Value ) == true)
                        {
                            // The post-decrement makes the next pass re-check the same index,
                            // which now holds the row that followed the removed one.
                            dataGridView1.Rows.RemoveAt( i-- );
                        }
                    }                    
                }
            }
        }

        public bool ApplyChanges
        {
            get { return changes; }
            set 
            {
                // Only the false-to-true transition flushes pending edits; setting true again or
                // setting false just stores the value.
                if( value == true && changes == false)
                {
                    for( int i = 0; i < Count; i++ )
                    {
                        KeyValuePair<string, string> pair = GetPair(i);

                        // A key deleted and then re-entered is dropped from the queue before the
                        // removal loop, so the new row is not removed from the document.
                        if( deletedKeys.Contains( pair.Key ) )
                        {
                           deletedKeys.Remove( pair.Key );
                        }

                        // Writes only pairs whose stored value differs from the grid.
                        if( doc.DocumentInfo.GetInfo( pair.Key ) != pair.Value )
                        {
                            doc.DocumentInfo.SetCustomInfo( pair.Key, pair.Value );
                        }
                    }
                    // Remaining deleted keys are removed together in one transaction, then the
                    // queue is emptied.
                    if( deletedKeys.Count > 0 )
                    {

                        doc.TransactionStart( Resources.DeleteCustomProperties, DocTransRebuildEnum.RebuildAll );

                        for( int i = 0; i < deletedKeys.Count; i++ )
                        {
                            doc.DocumentInfo.RemoveCustomInfo( deletedKeys[i] );
                        }

                        doc.TransactionEnd( );
                        deletedKeys.Clear( );
                    }
                }

                changes = value;
            }
        }

        private void dataGridView1_CellValueChanged( object sender, DataGridViewCellEventArgs e )
        {
            // Ignores the writes made by SetPair while the Document setter loads.
            if( loading )
            {
                return;
            }
            
            if( e.ColumnIndex == 0 && e.RowIndex >= 0 )
            {
                string value = (string)dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                // An empty or filtered name marks the cell with an error and returns before
                // anything reaches the document.
                if( value == "" || ( filter != null && filter.Contains( value ) ) )
                {
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = Resources.InvalidPropertyName;
                    return;
                }
                else
                {
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = "";
                }
            }

            if( ApplyChanges && e.RowIndex >= 0 && e.RowIndex < dataGridView1.Rows.Count )
            {
                KeyValuePair<string, string> p = GetPair( e.RowIndex );
                // A previous key is looked up only for edits to the name column, since only those
                // can rename.
                string oldKey = e.ColumnIndex == 0 ? (string)dataGridView1.Rows[e.RowIndex].Cells[0].Tag : null;
                bool renamed = oldKey != null && oldKey != p.Key;
                // Example: Tag "Author", new name "Writer" gives renamed true, so "Author" is
                // removed and "Writer" stored with the row's value in one transaction.
                if( renamed || doc.DocumentInfo.GetInfo( p.Key ) != p.Value )
                {
                    doc.TransactionStart( Resources.EditCustomProperty, DocTransRebuildEnum.RebuildAll );
                    if( renamed )
                    {
                        doc.DocumentInfo.RemoveCustomInfo( oldKey );
                    }
                    doc.DocumentInfo.SetCustomInfo( p.Key, p.Value );
                    doc.TransactionEnd();

                    redline.RedrawAnnots();
                }
                // Records the key now in the document so the next rename of this row removes the
                // right entry.
                dataGridView1.Rows[e.RowIndex].Cells[0].Tag = p.Key;
            }
        }

        private void dataGridView1_KeyUp( object sender, KeyEventArgs e )
        {
            if( e.KeyCode == Keys.Delete )
            {
                // Marked handled so the grid does not process Delete itself; DeleteSelected does
                // the removal.
                e.Handled = true;
                DeleteSelected();
            }
        }

    }
}
