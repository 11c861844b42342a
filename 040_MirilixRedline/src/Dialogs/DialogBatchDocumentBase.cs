/*
 * Dialog base for batch work on documents, used either on one given document or on a list of files
 * the user builds. Init picks the mode: with no document it creates a private Documents collection
 * for files opened just for the batch and shows the list group box, otherwise it hides the box.
 * Rows come from the file picker through AddFiles or from the application's open documents, must
 * pass the overridable CanChange and are skipped when the same file name (case-insensitive) is
 * already listed. The move and delete handlers and the list's selection change call RefreshDisplay
 * to reset button states. Closing the form runs CleanUp, which closes the temporary documents.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using IO = System.IO;

namespace Mirilix.Redline.Dialogs
{
	using Redline = Mirilix.Framework.Redline;
	using Mirilix.Framework.Dialogs;

    /// <summary>
    /// Subclasses call Init to choose the mode, override CanChange to filter documents, and read
    /// the final rows through GetSelectedItems.
    /// </summary>
    public class DialogBatchDocumentBase : Dialog
    {
        #region Member Vars

        /// <summary>
        /// Application object whose Documents collection holds the documents already open; set by
        /// Init and null until then.
        /// </summary>
        protected Redline m_oRedline;

        // Documents that are opened but no longer used
        protected Documents m_oTmpDocuments;
        /// <summary>
        /// The single target document; null means list mode, where the user picks files.
        /// </summary>
        protected Document m_oDocument;

        #endregion

        #region Designer Vars

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonBatchDelete;
        private System.Windows.Forms.Button buttonBatchDown;
        private System.Windows.Forms.Button buttonBatchUp;
        private System.Windows.Forms.Button buttonBatchSort;
        private System.Windows.Forms.Button buttonBatchAddOpenFiles;
        private System.Windows.Forms.Button buttonBatchAdd;
        private System.Windows.Forms.ListView listViewBatchDocuments;
        private System.Windows.Forms.ColumnHeader columnHeaderFileName;
        private System.Windows.Forms.ColumnHeader columnHeaderPath;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSort;
        private System.Windows.Forms.ToolStripMenuItem filenameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullPathToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateToolStripMenuItem;
        protected System.Windows.Forms.GroupBox groupBoxBatchFileList;
        protected System.Windows.Forms.TextBox textBoxSaveFilePrefix;
        protected System.Windows.Forms.TextBox textBoxSaveFileSuffix;
        private System.Windows.Forms.ColumnHeader columnHeaderSize;
        private System.Windows.Forms.ToolStripMenuItem bySizeToolStripMenuItem;
        protected System.Windows.Forms.Label labelSaveFilePrefix;
        protected System.Windows.Forms.Label labelSaveFileSuffix;

        #endregion

        public DialogBatchDocumentBase() 
        {
            m_oDocument = null;
            m_oTmpDocuments = null;

            InitializeComponent();
        }

        /// <summary>
        /// Closes every document in the temporary collection and drops the reference, so a second
        /// call does nothing; it runs from FormClosed whether the dialog was accepted or cancelled.
        /// </summary>
        protected virtual void CleanUp()
        {
            if (m_oTmpDocuments != null)
            {
                m_oTmpDocuments.CloseAll(true, false);
                m_oTmpDocuments = null;
            }
        }

        #region Init and Refresh

        /// <summary>
        /// Always returns true. A new temporary collection is made only in list mode; with a
        /// document the list is hidden and, when pChangeSize is set, the form shrinks by the group
        /// box height plus 4 pixels so no empty space is left.
        /// </summary>
        protected bool Init(Redline pRedline, Document pDoc, bool pChangeSize)
        {
            m_oRedline = pRedline;

            m_oDocument = pDoc; 
            
            if (m_oDocument == null)
            {
                m_oTmpDocuments = new Documents();
                groupBoxBatchFileList.Visible = true;
            }
            else
            {
                m_oTmpDocuments = null;
                groupBoxBatchFileList.Visible = false;

                if (pChangeSize)
                {
                    // Example: a 500 pixel form with a 300 pixel group box becomes 500 - 300 - 4 =
                    // 196 pixels high.
                    Height = Height - this.groupBoxBatchFileList.Height - 4;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows or hides the two prefix/suffix labels and their text boxes together, so they never
        /// get out of step.
        /// </summary>
        protected void DisplayPrefixSuffix(bool pVisible)
        {
            labelSaveFilePrefix.Visible = pVisible;
            labelSaveFileSuffix.Visible = pVisible;
            textBoxSaveFilePrefix.Visible = pVisible;
            textBoxSaveFileSuffix.Visible = pVisible;
        }

        #endregion

        #region Buttons

        protected virtual void RefreshDisplay()
        {
            buttonBatchDelete.Enabled = listViewBatchDocuments.SelectedItems != null && listViewBatchDocuments.SelectedItems.Count > 0;
            // Add Open Files is enabled only while some editable open document is not yet in the
            // list.
            buttonBatchAddOpenFiles.Enabled = FileNotAlreadyInList();

            
            // The list is single-select, so only the first selected row drives Delete, Up and
            // Down.
            ListView.SelectedListViewItemCollection items = listViewBatchDocuments.SelectedItems;
            if (items.Count > 0)
            {
                buttonBatchDelete.Enabled = true;
                // Down is off on the last row and Up is off on the first; with 3 rows and row 2
                // selected only Up is enabled.
                buttonBatchDown.Enabled = !(items[0] == listViewBatchDocuments.Items[listViewBatchDocuments.Items.Count - 1]);
                buttonBatchUp.Enabled = !(items[0] == listViewBatchDocuments.Items[0]);
            }
            else
            {
                buttonBatchDelete.Enabled = false;
                buttonBatchDown.Enabled = false;
                buttonBatchUp.Enabled = false;
            }

            // Sorting is offered only when there is at least one row.
            if (listViewBatchDocuments.Items.Count > 0)
            {
                buttonBatchSort.Enabled = true;
            }
            else
            {
                buttonBatchSort.Enabled = false;
            }
        }

		//Cor-4480: Check to see whether any editable open document is not yet included in the list.
        bool FileNotAlreadyInList() 
        {
            // No application, no document collection or no open documents means nothing could be
            // added.
            if (m_oRedline == null || m_oRedline.Documents == null || m_oRedline.Documents.Count == 0)
            {
                return false;
            }

            foreach (Document doc in m_oRedline.Documents)
            {
                // Only documents that can be both edited and saved remotely count as candidates.
                if (doc.DocSecurityFlags.CanEdit && doc.DocSecurityFlags.CanSaveRemote)
                {
                    bool BBFileAlreadyInList = false;
                    foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
                    {
                        // Case-insensitive name match, so "C:\A.pdf" and "c:\a.PDF" count as the
                        // same file.
                        if (string.Compare(item.FileName, doc.FileName, true) == 0)
                        {
                            BBFileAlreadyInList = true;
                            break;
                        }
                    }

                    if (!BBFileAlreadyInList)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Builds a new list on every read, holding the rows in their current display order;
        /// changing the returned list does not change the rows.
        /// </summary>
        internal List<BatchDocumentItem> ListBatchDocumentItem
        {
            get
            {
                List<BatchDocumentItem> lst = new List<BatchDocumentItem>();

                foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
                {
                    lst.Add(item);
                }

                return lst;
            }
        }

        /// <summary>
        /// The sort menu opens at the right edge of the Sort button, level with its top. Button
        /// locations are relative to the group box, so they are turned into screen coordinates
        /// through the group box.
        /// </summary>
        /// <summary>
        /// The documents the batch runs on: every row of the list, in its order.
        /// </summary>
        internal List<BatchDocumentItem> GetSelectedItems()
        {
            return ListBatchDocumentItem;
        }

        private void buttonBatchSort_Click(object sender, EventArgs e)
        {
            this.contextMenuStripSort.Show(this.groupBoxBatchFileList.PointToScreen(new System.Drawing.Point(this.buttonBatchSort.Location.X + buttonBatchSort.Size.Width, this.buttonBatchSort.Location.Y)));
            RefreshDisplay();
        }

        /// <summary>
        /// Moves the selected row one place up by removing it and inserting it at the index one
        /// lower, e.g. index 2 becomes 1; the item must leave the list before it can be inserted
        /// again.
        /// </summary>
        private void buttonBatchUp_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = this.listViewBatchDocuments.SelectedItems;
            if (items.Count > 0)
            {
                int iOldRow = items[0].Index;
                // Row 0 cannot move higher, so it is left in place.
                if (iOldRow > 0)
                {
                    // Save the item
                    ListViewItem item = listViewBatchDocuments.Items[iOldRow];
                    // Remove the item
                    listViewBatchDocuments.Items.Remove(item);
                    // Insert the item
                    listViewBatchDocuments.Items.Insert(--iOldRow, item);
                }
            }

            // Focus goes back to the list so the Delete key handler keeps receiving key presses.
            this.listViewBatchDocuments.Focus();
            RefreshDisplay();
        }

        private void buttonBatchDown_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = this.listViewBatchDocuments.SelectedItems;
            if (items.Count > 0)
            {
                int iOldRow = items[0].Index;
                // The last row cannot move lower, so it is left in place.
                if (iOldRow < (this.listViewBatchDocuments.Items.Count - 1))
                {
                    // Save the item
                    ListViewItem item = listViewBatchDocuments.Items[iOldRow];
                    // Remove the item
                    listViewBatchDocuments.Items.Remove(item);
                    // Insert the item
                    listViewBatchDocuments.Items.Insert(++iOldRow, item);
                }
            }

            this.listViewBatchDocuments.Focus();
            RefreshDisplay();
        }

        /// <summary>
        /// Removes the selected row, selects the row that takes its place, and closes the row's
        /// document unless it belongs to the application's open documents.
        /// </summary>
        private void buttonBatchDelete_Click(object sender, EventArgs e)
        {
            if (listViewBatchDocuments.SelectedItems != null && listViewBatchDocuments.SelectedItems.Count > 0)
            {
                BatchDocumentItem item = listViewBatchDocuments.SelectedItems[0] as BatchDocumentItem;

                int iOldRow = item.Index;
                listViewBatchDocuments.Items.RemoveAt(iOldRow);

                // If the selectd item is the last one in the list
                // enshre that an item is selected after the delete
                if (iOldRow > listViewBatchDocuments.Items.Count - 1)
                {
                    // Example: with 3 rows, deleting index 2 leaves 2 rows, so index 1 is
                    // selected; deleting the only row gives -1 and nothing is selected.
                    iOldRow = listViewBatchDocuments.Items.Count - 1;
                }

                // Selecting an item causes a redraw, we don't want to do that unless
                // something has been deleted
                if (iOldRow >= 0)
                {
                    listViewBatchDocuments.Items[iOldRow].Selected = true;
                }

                // If this item's document doesn't belong to our document list
                // just close it since we don't need it
                if (item.Document.Documents != m_oRedline.Documents)
                {
                    // The document is closed through its own collection, which for files opened by
                    // AddFiles is the temporary one.
                    item.Document.Documents.Close(item.Document, false);
                }
            }

            RefreshDisplay();
        }

		#region Cor-4480. Modified for multiple new saved docs.
		/// <summary>
		/// For each open document, adds a row unless its file name is already listed or CanChange
		/// rejects it.
		/// </summary>
		private void buttonBatchAddOpenFiles_Click(object sender, EventArgs e)
        {
            bool BBFileAlreadyInList = false;
            foreach (Document doc in m_oRedline.Documents)
            {
                BBFileAlreadyInList = false;
                foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
                {
                    if (string.Compare(item.FileName, doc.FileName, true) == 0)
                    {
                        BBFileAlreadyInList = true;
                        break;
                    }
                }

                if ( ! BBFileAlreadyInList && this.CanChange(doc))
                {
                    listViewBatchDocuments.Items.Add(new BatchDocumentItem(doc));
                }
            }

            // Selects the first row when nothing is selected, so RefreshDisplay can enable the
            // move and delete buttons.
            if (listViewBatchDocuments.Items.Count > 0 && listViewBatchDocuments.SelectedItems.Count == 0)
            {
                listViewBatchDocuments.Items[0].Selected = true;
            }

            RefreshDisplay();
        }
		#endregion
		
		/// <summary>
		/// The picker allows several files; the list is only changed and refreshed when the user
		/// confirms.
		/// </summary>
		private void buttonBatchAdd_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                AddFiles(openFileDialog.FileNames);
                RefreshDisplay();
            }
        }



        #endregion

        #region Other Callbacks

        private void listViewBatchDocuments_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// The Delete key behaves like the delete button; that handler ignores its sender and event
        /// arguments, so nulls are passed.
        /// </summary>
        private void listViewBatchDocuments_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                this.buttonBatchDelete_Click(null, null);
            }
        }

        /// <summary>
        /// The sort key is a static field on BatchDocumentItem, so it must be set before List.Sort,
        /// which orders items by their own comparison; the rows are then cleared and added back in
        /// the new order.
        /// </summary>
        private void filenameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BatchDocumentItem.m_eSortBy = BatchDocumentItem.SortByEnum.Name;

            List<BatchDocumentItem> list = new List<BatchDocumentItem>();
            foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
            {
                list.Add(item);
            }

            // List.Sort is not stable, so rows with equal keys may swap places.
            list.Sort();

            // Rows are cleared before being added back because a list view item can belong to only
            // one list view at a time.
            listViewBatchDocuments.Items.Clear();
            foreach (BatchDocumentItem item in list)
            {
                listViewBatchDocuments.Items.Add(item);
            }

            listViewBatchDocuments.Focus();
        }

        /// <summary>
        /// Same steps as sorting by name, keyed on the full path.
        /// </summary>
        private void fullPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BatchDocumentItem.m_eSortBy = BatchDocumentItem.SortByEnum.Path;

            List<BatchDocumentItem> list = new List<BatchDocumentItem>();
            foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
            {
                list.Add(item);
            }

            list.Sort();

            listViewBatchDocuments.Items.Clear();
            foreach (BatchDocumentItem item in list)
            {
                listViewBatchDocuments.Items.Add(item);
            }

            listViewBatchDocuments.Focus();
        }

        /// <summary>
        /// Same steps as sorting by name, keyed on the date.
        /// </summary>
        private void dateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BatchDocumentItem.m_eSortBy = BatchDocumentItem.SortByEnum.Date;

            List<BatchDocumentItem> list = new List<BatchDocumentItem>();
            foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
            {
                list.Add(item);
            }

            list.Sort();

            listViewBatchDocuments.Items.Clear();
            foreach (BatchDocumentItem item in list)
            {
                listViewBatchDocuments.Items.Add(item);
            }

            listViewBatchDocuments.Focus();
        }

        /// <summary>
        /// Same steps as sorting by name, keyed on the size.
        /// </summary>
        private void bySizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BatchDocumentItem.m_eSortBy = BatchDocumentItem.SortByEnum.Size;

            List<BatchDocumentItem> list = new List<BatchDocumentItem>();
            foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
            {
                list.Add(item);
            }

            list.Sort();

            listViewBatchDocuments.Items.Clear();
            foreach (BatchDocumentItem item in list)
            {
                listViewBatchDocuments.Items.Add(item);
            }

            listViewBatchDocuments.Focus();
        }

        private void DialogBatchDocumentBase_FormClosed(object sender, FormClosedEventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// Lays out the list buttons vertically beside the document list.
        /// </summary>
        private void DialogBatchDocumentBase_Load(object sender, EventArgs e)
        {
            Mirilix.Utilities.GUI.Support.FormsUtil.LayoutVerticalButtons((Control)listViewBatchDocuments, false, false,
                new Button[] { buttonBatchSort, buttonBatchUp, buttonBatchDown, buttonBatchDelete });
        }

        #endregion

        #region Can's and Are's

        /// <summary>
        /// The base accepts every document; subclasses narrow it, and AddFiles and the open-files
        /// handler check it before adding any row.
        /// </summary>
        protected virtual bool CanChange(Document pDoc)
        {
            return true;
        }

        #endregion

        #region File/Path Selection

        /// <summary>
        /// Needs list mode, since it uses the temporary collection made by Init. Each name is first
        /// looked up among the application's open documents and opened only if absent; accepted
        /// documents are gathered first and added as rows afterwards.
        /// </summary>
        private bool AddFiles(string[] arrFiles)
        {
            // Give the Documents object a OnPromptPassword event handler so that we can open encrypted
            // documents - this handler will get called anytime we try to open an encrypted file
            m_oTmpDocuments.OnPromptPassword += new HandlerDocumentPassword(m_oRedline.DocumentsOnPromptPassword);

            List<Document> lstDocs;
            Documents.DocumentOpenResultEnu enuResult;
            Document doc;
            bool bBBFileAlreadyInList = false;
            try
            {
                lstDocs = new List<Document>();

                foreach (string szFile in arrFiles)
                {
                    try
                    {
                        // A file already open in the application is reused instead of being opened
                        // a second time.
                        doc = m_oRedline.Documents[szFile];
                        if (doc == null)
                        {
                            // Files that fail to open or convert are skipped without a message.
                            doc = m_oTmpDocuments.Open(szFile, out enuResult);
                            if (enuResult != Documents.DocumentOpenResultEnu.Success)
                            {
                                // We can't open/convert this file... just go on
                                continue;
                            }
                        }

                        if (CanChange(doc))
                        {
                            lstDocs.Add(doc);
                        }
                        else
                        {
                            //Cor-5275. Reduce File Size shows a different error message
                            if (this is Mirilix.Redline.Dialogs.DialogReduceFileSize)
                            {
                                // The message carries only the file name, not the full path.
                                m_oRedline.Documents.DoDocError(doc, String.Format(Properties.Resources.IDM_ERROR_FILE_SIZE_IS_ZERO,
                                    IO.Path.GetFileName(doc.FileName)));
                            }
                            
                            // Only documents opened here are closed; documents the application
                            // already had stay open.
                            if (doc.Documents == m_oTmpDocuments)
                            {
                                m_oTmpDocuments.Close(doc, false);
                            }
                        }
                    }
                    catch (PDFFileFormateException ePFFE)
                    {
                        // yeah we have a bad file here...
                       DradeZa.Util.PDFUtil.Report.Err(ePFFE);
                       // A bad PDF is logged and reported, and the loop goes on with the next
                       // file.
                       m_oRedline.DoErrorMessage(ePFFE.Message);
                    }
                }

                // Second pass: documents whose file name is already listed get no row; any of them
                // opened here stay in the temporary collection until CleanUp.
                foreach (Document doc1 in lstDocs)
                {
					#region Cor-4480. Modified logic to avoid adding the same file more than once.
					bBBFileAlreadyInList = false;
					foreach (BatchDocumentItem item in listViewBatchDocuments.Items)
					{
						if (string.Compare(item.FileName, doc1.FileName, true) == 0)
						{
							bBBFileAlreadyInList = true;
							break;
						}
					}

					if (!bBBFileAlreadyInList && this.CanChange(doc1))
					{
						listViewBatchDocuments.Items.Add(new BatchDocumentItem(doc1));
					}
					#endregion
				}
            }
            finally
            {
                // Runs in finally so the handler is removed even after an exception, which stops
                // it piling up over repeated calls; a new delegate with the same target and method
                // matches the one added earlier.
                m_oTmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(m_oRedline.DocumentsOnPromptPassword);
            }

            // True when at least one file passed CanChange, even if every one of them was already
            // listed.
            return (lstDocs.Count > 0);
        }

        #endregion

        #region Keypress Handlers

        /// <summary>
        /// Setting Handled drops the keystroke, so these characters never reach the prefix box,
        /// which uses this handler directly and still accepts backslash.
        /// </summary>
        private void TextBoxPreventBadChars(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '/':
                case '<':
                case '>':
                case ':':
                case '?':
                case '*':
                case '"':
                    e.Handled = true;
                    break;
            }
        }

        private void textBoxSaveFileSuffix_KeyPress(object sender, KeyPressEventArgs e)
        {
            char cKeyChar = e.KeyChar;

            //Block out backward slashes
            switch (cKeyChar)
            {
                // The suffix also refuses backslash, then falls through to the shared character
                // filter.
                case '\\':
                    {
                        e.Handled = true;
                        return;
                    }
            }

            this.TextBoxPreventBadChars(sender, e);
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer's component container, which owns the sort context menu.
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
        /// buttonOK and buttonCancel come from the Dialog base; their child index is reset so they
        /// come before the group box in the control order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchDocumentBase));
            this.groupBoxBatchFileList = new System.Windows.Forms.GroupBox();
            this.textBoxSaveFilePrefix = new System.Windows.Forms.TextBox();
            this.labelSaveFilePrefix = new System.Windows.Forms.Label();
            this.labelSaveFileSuffix = new System.Windows.Forms.Label();
            this.textBoxSaveFileSuffix = new System.Windows.Forms.TextBox();
            this.buttonBatchDelete = new System.Windows.Forms.Button();
            this.buttonBatchDown = new System.Windows.Forms.Button();
            this.buttonBatchUp = new System.Windows.Forms.Button();
            this.buttonBatchSort = new System.Windows.Forms.Button();
            this.buttonBatchAddOpenFiles = new System.Windows.Forms.Button();
            this.buttonBatchAdd = new System.Windows.Forms.Button();
            this.listViewBatchDocuments = new System.Windows.Forms.ListView();
            this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuStripSort = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.filenameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bySizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxBatchFileList.SuspendLayout();
            this.contextMenuStripSort.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxBatchFileList
            // 
            resources.ApplyResources(this.groupBoxBatchFileList, "groupBoxBatchFileList");
            this.groupBoxBatchFileList.Controls.Add(this.textBoxSaveFilePrefix);
            this.groupBoxBatchFileList.Controls.Add(this.labelSaveFilePrefix);
            this.groupBoxBatchFileList.Controls.Add(this.labelSaveFileSuffix);
            this.groupBoxBatchFileList.Controls.Add(this.textBoxSaveFileSuffix);
            this.groupBoxBatchFileList.Controls.Add(this.buttonBatchDelete);
            this.groupBoxBatchFileList.Controls.Add(this.buttonBatchDown);
            this.groupBoxBatchFileList.Controls.Add(this.buttonBatchUp);
            this.groupBoxBatchFileList.Controls.Add(this.buttonBatchSort);
            this.groupBoxBatchFileList.Controls.Add(this.buttonBatchAddOpenFiles);
            this.groupBoxBatchFileList.Controls.Add(this.buttonBatchAdd);
            this.groupBoxBatchFileList.Controls.Add(this.listViewBatchDocuments);
            this.groupBoxBatchFileList.Name = "groupBoxBatchFileList";
            this.groupBoxBatchFileList.TabStop = false;
            // 
            // textBoxSaveFilePrefix
            // 
            resources.ApplyResources(this.textBoxSaveFilePrefix, "textBoxSaveFilePrefix");
            this.textBoxSaveFilePrefix.Name = "textBoxSaveFilePrefix";
            this.textBoxSaveFilePrefix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxPreventBadChars);
            // 
            // labelSaveFilePrefix
            // 
            resources.ApplyResources(this.labelSaveFilePrefix, "labelSaveFilePrefix");
            this.labelSaveFilePrefix.Name = "labelSaveFilePrefix";
            // 
            // labelSaveFileSuffix
            // 
            resources.ApplyResources(this.labelSaveFileSuffix, "labelSaveFileSuffix");
            this.labelSaveFileSuffix.Name = "labelSaveFileSuffix";
            // 
            // textBoxSaveFileSuffix
            // 
            resources.ApplyResources(this.textBoxSaveFileSuffix, "textBoxSaveFileSuffix");
            this.textBoxSaveFileSuffix.Name = "textBoxSaveFileSuffix";
            this.textBoxSaveFileSuffix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSaveFileSuffix_KeyPress);
            // 
            // buttonBatchDelete
            // 
            resources.ApplyResources(this.buttonBatchDelete, "buttonBatchDelete");
            this.buttonBatchDelete.Image = Mirilix.Redline.Properties.Resources.Delete;
            this.buttonBatchDelete.Name = "buttonBatchDelete";
            this.buttonBatchDelete.UseVisualStyleBackColor = true;
            this.buttonBatchDelete.Click += new System.EventHandler(this.buttonBatchDelete_Click);
            // 
            // buttonBatchDown
            // 
            resources.ApplyResources(this.buttonBatchDown, "buttonBatchDown");
            this.buttonBatchDown.Image = Mirilix.Redline.Properties.Resources.MoveDown;
            this.buttonBatchDown.Name = "buttonBatchDown";
            this.buttonBatchDown.UseVisualStyleBackColor = true;
            this.buttonBatchDown.Click += new System.EventHandler(this.buttonBatchDown_Click);
            // 
            // buttonBatchUp
            // 
            resources.ApplyResources(this.buttonBatchUp, "buttonBatchUp");
            this.buttonBatchUp.Image = Mirilix.Redline.Properties.Resources.MoveUp;
            this.buttonBatchUp.Name = "buttonBatchUp";
            this.buttonBatchUp.UseVisualStyleBackColor = true;
            this.buttonBatchUp.Click += new System.EventHandler(this.buttonBatchUp_Click);
            // 
            // buttonBatchSort
            // 
            resources.ApplyResources(this.buttonBatchSort, "buttonBatchSort");
            this.buttonBatchSort.Image = Mirilix.Redline.Properties.Resources.Sort;
            this.buttonBatchSort.Name = "buttonBatchSort";
            this.buttonBatchSort.UseVisualStyleBackColor = true;
            this.buttonBatchSort.Click += new System.EventHandler(this.buttonBatchSort_Click);
            // 
            // buttonBatchAddOpenFiles
            // 
            resources.ApplyResources(this.buttonBatchAddOpenFiles, "buttonBatchAddOpenFiles");
            this.buttonBatchAddOpenFiles.Name = "buttonBatchAddOpenFiles";
            this.buttonBatchAddOpenFiles.UseVisualStyleBackColor = true;
            this.buttonBatchAddOpenFiles.Click += new System.EventHandler(this.buttonBatchAddOpenFiles_Click);
            // 
            // buttonBatchAdd
            // 
            resources.ApplyResources(this.buttonBatchAdd, "buttonBatchAdd");
            this.buttonBatchAdd.Name = "buttonBatchAdd";
            this.buttonBatchAdd.UseVisualStyleBackColor = true;
            this.buttonBatchAdd.Click += new System.EventHandler(this.buttonBatchAdd_Click);
            // 
            // listViewBatchDocuments
            // 
            this.listViewBatchDocuments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName,
            this.columnHeaderPath,
            this.columnHeaderSize});
            this.listViewBatchDocuments.FullRowSelect = true;
            this.listViewBatchDocuments.HideSelection = false;
            resources.ApplyResources(this.listViewBatchDocuments, "listViewBatchDocuments");
            this.listViewBatchDocuments.MultiSelect = false;
            this.listViewBatchDocuments.Name = "listViewBatchDocuments";
            this.listViewBatchDocuments.UseCompatibleStateImageBehavior = false;
            this.listViewBatchDocuments.View = System.Windows.Forms.View.Details;
            this.listViewBatchDocuments.SelectedIndexChanged += new System.EventHandler(this.listViewBatchDocuments_SelectedIndexChanged);
            this.listViewBatchDocuments.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewBatchDocuments_KeyDown);
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
            // 
            // columnHeaderPath
            // 
            resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
            // 
            // columnHeaderSize
            // 
            resources.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "pdf";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.Multiselect = true;
            // 
            // contextMenuStripSort
            // 
            this.contextMenuStripSort.ImageScalingSize = new System.Drawing.Size(0, 0);
            this.contextMenuStripSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filenameToolStripMenuItem,
            this.fullPathToolStripMenuItem,
            this.dateToolStripMenuItem,
            this.bySizeToolStripMenuItem});
            this.contextMenuStripSort.Name = "contextMenuStripSort";
            this.contextMenuStripSort.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStripSort.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStripSort, "contextMenuStripSort");
            // 
            // filenameToolStripMenuItem
            // 
            this.filenameToolStripMenuItem.Name = "filenameToolStripMenuItem";
            resources.ApplyResources(this.filenameToolStripMenuItem, "filenameToolStripMenuItem");
            this.filenameToolStripMenuItem.Click += new System.EventHandler(this.filenameToolStripMenuItem_Click);
            // 
            // fullPathToolStripMenuItem
            // 
            this.fullPathToolStripMenuItem.Name = "fullPathToolStripMenuItem";
            resources.ApplyResources(this.fullPathToolStripMenuItem, "fullPathToolStripMenuItem");
            this.fullPathToolStripMenuItem.Click += new System.EventHandler(this.fullPathToolStripMenuItem_Click);
            // 
            // dateToolStripMenuItem
            // 
            this.dateToolStripMenuItem.Name = "dateToolStripMenuItem";
            resources.ApplyResources(this.dateToolStripMenuItem, "dateToolStripMenuItem");
            this.dateToolStripMenuItem.Click += new System.EventHandler(this.dateToolStripMenuItem_Click);
            // 
            // bySizeToolStripMenuItem
            // 
            this.bySizeToolStripMenuItem.Name = "bySizeToolStripMenuItem";
            resources.ApplyResources(this.bySizeToolStripMenuItem, "bySizeToolStripMenuItem");
            this.bySizeToolStripMenuItem.Click += new System.EventHandler(this.bySizeToolStripMenuItem_Click);
            // 
            // DialogBatchDocumentBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxBatchFileList);
            this.Name = "DialogBatchDocumentBase";
            this.Load += new System.EventHandler(this.DialogBatchDocumentBase_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogBatchDocumentBase_FormClosed);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxBatchFileList, 0);
            this.groupBoxBatchFileList.ResumeLayout(false);
            this.groupBoxBatchFileList.PerformLayout();
            this.contextMenuStripSort.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
