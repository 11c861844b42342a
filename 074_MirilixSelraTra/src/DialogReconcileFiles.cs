/*
 * Shows a list of missing files, each by file name with its full path as tooltip, and lets the
 * user either point each one at a new location or drop it from the list. Picked paths whose file
 * name matches a listed item, ignoring case, go into ReplacementPaths in UNC form, and removed
 * items' full paths go into FilesToRemove. Every change goes through RefreshDisplay, which enables
 * or disables Remove and, once the list is empty, sets AddressedAllFiles and closes the dialog
 * with OK. The two lists, FileListDirty and AddressedAllFiles are the dialog's results, exposed as
 * internal read-only properties.
 */
namespace Mirilix.SelraTra
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    public class DialogReconcileFiles : Form
    {
        /// <summary>
        /// Chosen paths that matched a missing file, stored in UNC form; only
        /// buttonLocateFiles_Click adds to it.
        /// </summary>
        private List<string> _replacementPaths;
        /// <summary>
        /// Full original paths of entries the user removed, read back from each item's tooltip.
        /// </summary>
        private List<string> _filesToRemove;
        /// <summary>
        /// Set once the list becomes empty and never cleared again after the constructor.
        /// </summary>
        private bool _addressedAllFiles;

        private IContainer components = null;
        private Button buttonOK;
        private Button buttonLocateFiles;
        private Button buttonRemove;
        private Label labelReconcileInstructions;
        private ListView listViewMissingFiles;
        private ColumnHeader columnHeaderFileName;
        private OpenFileDialog openFileDialogLocateFiles;

        internal List<string> ReplacementPaths
        {
            get
            {
                return _replacementPaths;
            }
        }

        internal List<string> FilesToRemove
        {
            get
            {
                return _filesToRemove;
            }
        }

        internal bool FileListDirty
        {
            get
            {
                // True once at least one file was located or removed; one located and none removed
                // gives 1 > 0, so true.
                return ((_replacementPaths.Count > 0) || (_filesToRemove.Count > 0));
            }
        }

        internal bool AddressedAllFiles
        {
            get
            {
                return _addressedAllFiles;
            }
        }

        public DialogReconcileFiles()   // new file manager menu commands
        {
            this.InitializeComponent();
            this.LocalizeTextContent();
            Mirilix.Core.Utilities.GUI.FormAdjustment.AlignFormControlsToLeft(new System.Windows.Forms.Control[] { this.buttonLocateFiles, this.buttonRemove });
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)", Justification = "i.e. not exposing via API, no need to internationalize.")]
        private void LocalizeTextContent()
        {
            this.labelReconcileInstructions.Text = Core.Localization.CoreLoc.Translated.StrTheseFilesAreNoLongerConnectedThisWorkbookThey;
            this.Text = Core.Localization.CoreLoc.Translated.StrLiveLinkMenuTitle;
            this.openFileDialogLocateFiles.Filter = Core.Localization.CoreLoc.Translated.StrFilterPDFFiles;

            this.buttonOK.Text = Core.Localization.CoreLoc.Translated.StrOK1;
            this.buttonRemove.Text = Core.Localization.CoreLoc.Translated.StrRecoverStatusRemove;
            this.buttonLocateFiles.Text = Core.Localization.CoreLoc.Translated.StrLocateFiles;
            this.openFileDialogLocateFiles.Title = Core.Localization.CoreLoc.Translated.StrLocateFiles;
            this.columnHeaderFileName.Text = Core.Localization.CoreLoc.Translated.StrFileName;
        }

        /// <summary>
        /// Fills the list from pFiles; with pUpdatingLinks set, OK and the title-bar buttons are
        /// taken away, so the dialog closes by itself when the list empties.
        /// </summary>
        public DialogReconcileFiles(List<string> pFiles, bool pUpdatingLinks)  // called when file is loaded and links are out of date
        {
            this.InitializeComponent();
            this.LocalizeTextContent();

            _replacementPaths = new List<string>();
            _filesToRemove = new List<string>();
            _addressedAllFiles = false;

            if (pUpdatingLinks)
            {
                this.labelReconcileInstructions.Text = Mirilix.Core.Localization.CoreLoc.Translated.StrFilesNoLongerConnected;
                this.buttonOK.Visible = false;
                this.buttonOK.Enabled = false;
                this.ControlBox = false;
            }

            foreach (string path in pFiles)
            {
                // Each row shows only the file name; the full path goes into ToolTipText, which
                // RemoveFiles later reads back as the path to record.
                ListViewItem item = new ListViewItem(System.IO.Path.GetFileName(path));
                item.ToolTipText = path;

                this.listViewMissingFiles.Items.Add(item);
            }

            this.listViewMissingFiles.Sort();

            Mirilix.Core.Utilities.GUI.FormAdjustment.AlignFormControlsToLeft(new System.Windows.Forms.Control[] { this.buttonLocateFiles, this.buttonRemove });
            
            // Sets the starting state of Remove, which is disabled because nothing is selected
            // yet.
            RefreshDisplay();
        }

        private void listViewMissingFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Each header click flips the order; the first click, from the designer's default
            // order, gives ascending.
            if (listViewMissingFiles.Sorting != SortOrder.Ascending)
            {
                listViewMissingFiles.Sorting = SortOrder.Ascending;
            }
            else
            {
                listViewMissingFiles.Sorting = SortOrder.Descending;
            }

            listViewMissingFiles.Sort();
        }

        private void listViewMissingFiles_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RefreshDisplay();
        }

        private void listViewMissingFiles_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Delete removes the selected rows, the same as the Remove button.
            if (e.KeyCode == Keys.Delete)
            {
                RemoveFiles();
            }
        }

        private void RefreshDisplay()
        {
            // Emptying the list closes the dialog with OK. When pFiles is empty this
            // happens once the form loads.
            if (listViewMissingFiles.Items.Count == 0) // don't ask anymore. We've addressed all files.
            {
                _addressedAllFiles = true;
                // When the window doesn't exist yet, as when the constructor calls in, the close
                // is put off until the Load event.
                if (!this.IsHandleCreated)
                {
                    this.Load += (sender, e) => this.buttonOK_Click(null, null);
                    return;
                }

                this.buttonOK_Click(null, null);
                return;
            }

            // Remove is enabled only while at least one row is selected.
            if ((listViewMissingFiles.SelectedItems != null) && (listViewMissingFiles.SelectedItems.Count > 0))
            {
                buttonRemove.Enabled = true;
            }
            else
            {
                buttonRemove.Enabled = false;
            }
        }

        private void buttonLocateFiles_Click(object sender, System.EventArgs e)
        {
            // Multiselect is on, so several files can be located in one pick.
            if (openFileDialogLocateFiles.ShowDialog(this) == DialogResult.OK)
            {
                foreach (string path in openFileDialogLocateFiles.FileNames)
                {
                    string filename = System.IO.Path.GetFileName(path);
                    ListViewItem itemFound = null;

                    foreach (ListViewItem item in listViewMissingFiles.Items)
                    {
                        // Matches on file name only, ignoring folder and case: picking
                        // D:\New\Report.PDF resolves a listed report.pdf.
                        if (0 == string.Compare(filename, item.Text, true))
                        {
                            itemFound = item;
                            break;
                        }
                    }

                    if (itemFound != null)
                    {
                        // Picked files whose name matches no row are ignored; a match is recorded
                        // and its row dropped.
                        _replacementPaths.Add(Core.Utilities.WebUtilInfo.GetUNCPath(path));
                        listViewMissingFiles.Items.Remove(itemFound);
                    }

                    // Stops early once every row is matched, leaving any further picked files
                    // unused.
                    if (listViewMissingFiles.Items.Count == 0) // no need to continue. We've found 'em all.
                    {
                        break;
                    }
                }
            }

            // Runs even when the file dialog is cancelled; if the list has emptied, this closes
            // the dialog.
            RefreshDisplay();
        }

        private void buttonRemove_Click(object sender, System.EventArgs e)
        {
            RemoveFiles();
        }

        private void RemoveFiles()
        {
            // Remembers where the first selected row sat so a neighbouring row can be selected
            // afterwards.
            int itemIndex = -1;
            ListView.SelectedListViewItemCollection items = listViewMissingFiles.SelectedItems;

            if ((items != null) && (items.Count > 0))
            {
                itemIndex = listViewMissingFiles.Items.IndexOf(items[0]);

                foreach (ListViewItem item in items)
                {
                    // ToolTipText holds the full path set in the constructor, not the shown file
                    // name.
                    _filesToRemove.Add(item.ToolTipText);
                    listViewMissingFiles.Items.Remove(item);
                }
            }

            if ((itemIndex > -1) && (listViewMissingFiles.Items.Count > 0)) // restore selection
            {
                // Clamps to the last row: with rows 0 to 4 and row 4 removed, 4 rows remain, so
                // index 4 becomes 3.
                if (itemIndex >= listViewMissingFiles.Items.Count)
                {
                    itemIndex = listViewMissingFiles.Items.Count - 1;
                }

                // Selecting raises SelectedIndexChanged, which also calls RefreshDisplay.
                listViewMissingFiles.Items[itemIndex].Selected = true;
                listViewMissingFiles.Focus();
            }

            // If the removal emptied the list, this closes the dialog with OK.
            RefreshDisplay();
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Also called with null arguments from RefreshDisplay to close the dialog on its own.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogReconcileFiles));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonLocateFiles = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.labelReconcileInstructions = new System.Windows.Forms.Label();
            this.listViewMissingFiles = new System.Windows.Forms.ListView();
            this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.openFileDialogLocateFiles = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonLocateFiles
            // 
            resources.ApplyResources(this.buttonLocateFiles, "buttonLocateFiles");
            this.buttonLocateFiles.Name = "buttonLocateFiles";
            this.buttonLocateFiles.UseVisualStyleBackColor = true;
            this.buttonLocateFiles.Click += new System.EventHandler(this.buttonLocateFiles_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // labelReconcileInstructions
            // 
            resources.ApplyResources(this.labelReconcileInstructions, "labelReconcileInstructions");
            this.labelReconcileInstructions.Name = "labelReconcileInstructions";
            // 
            // listViewMissingFiles
            // 
            resources.ApplyResources(this.listViewMissingFiles, "listViewMissingFiles");
            this.listViewMissingFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName});
            this.listViewMissingFiles.FullRowSelect = true;
            this.listViewMissingFiles.Name = "listViewMissingFiles";
            this.listViewMissingFiles.ShowItemToolTips = true;
            this.listViewMissingFiles.UseCompatibleStateImageBehavior = false;
            this.listViewMissingFiles.View = System.Windows.Forms.View.Details;
            this.listViewMissingFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewMissingFiles_ColumnClick);
            this.listViewMissingFiles.SelectedIndexChanged += new System.EventHandler(this.listViewMissingFiles_SelectedIndexChanged);
            this.listViewMissingFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewMissingFiles_KeyDown);
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
            // 
            // openFileDialogLocateFiles
            // 
            resources.ApplyResources(this.openFileDialogLocateFiles, "openFileDialogLocateFiles");
            this.openFileDialogLocateFiles.Multiselect = true;
            // 
            // DialogReconcileFiles
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewMissingFiles);
            this.Controls.Add(this.labelReconcileInstructions);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonLocateFiles);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogReconcileFiles";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
