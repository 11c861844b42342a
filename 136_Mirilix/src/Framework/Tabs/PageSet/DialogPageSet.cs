/*
 * Runs a Windows Forms dialog that edits a page set held in a PageSetBEXFile: its sort options,
 * advanced addendum and revision settings, path display, category mode, and the list of files with
 * their categories. Init copies the file's settings into the controls and private fields. From
 * then on the list view is the working copy, with each item keyed by its full local or remote path
 * and carrying display text and one category sub item. Every add handler wired in
 * InitializeComponent first calls PromptForTemplate, and DoCategorySelectionOnly runs before any
 * file is added. SetButtonState checks the working state against the file through
 * IsPageSetBEXFileDirty after most changes. OnSave writes that state back, checking out the file
 * and calling Verify, before the Sets dock tab opens or saves the set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Mirilix.Framework.Dependencies;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// Derives from Mirilix.Framework.Dialogs.Dialog, which supplies the buttonOK and buttonCancel
    /// controls wired up in InitializeComponent.
    /// </summary>
    public class DialogPageSet : Mirilix.Framework.Dialogs.Dialog
    {
        #region Fields

        /// <summary>
        /// A reference to the open BEX file.
        /// </summary>
        private PageSetBEXFile m_pageSetBEXFile = null;

        /// <summary>
        /// Set by Init while it fills the controls. While it is set, SetButtonState returns at once
        /// and PromptForTemplate returns OK. This matters because setting SelectedIndex and Checked
        /// fires the change handlers before the file and fields are ready.
        /// </summary>
        private bool m_bInitializeControlsWorkInProgress = false;
        /// <summary>
        /// Set by buttonAddFiles_MouseDown when the press lands in the drop-down area, so the Click
        /// that follows only shows the menu and does not start DoAddFromOpenFiles. A press
        /// elsewhere clears it.
        /// </summary>
        private bool m_bAddFilesDropdownInProgress = false;
        /// <summary>
        /// Starts from the PageSetCategoriesDefaultDisplayTemplatesPrompt preference.
        /// PromptForTemplate shows the template dialog only while this is true, and
        /// buttonCategories_Click sets it false once the categories editor is accepted.
        /// </summary>
        private bool m_bShowedAutoCategorizationDialogOnce;

        // Sorting options
        private string m_sAddendumKey;
        /// <summary>
        /// Template used to build m_oDataset. SetupDataSetFromTemplate resets it to the preference
        /// default, and PromptForTemplate replaces it with the template picked in
        /// DialogSelectTemplate.
        /// </summary>
        private string m_sTemplatePath;
        /// <summary>
        /// Category chosen in DialogSelectCategory. AddFileToListViewItems writes it as the
        /// category text of new files whenever no explicit category is passed.
        /// </summary>
        private string m_sManualCategory;

        /// <summary>
        /// The advanced settings below are working copies. Init loads them from the file, and
        /// buttonAdvanced_Click replaces them when its dialog returns OK. IsPageSetBEXFileDirty
        /// compares them with the file, and OnSave writes them back.
        /// </summary>
        private PageSetBEXFile.AddendumFieldType m_eAddendumField;
        private PageSetBEXFile.PreviousRevisionAction m_ePreviousRevisionAction;
        private PageSetBEXFile.AddendumAction m_eAddendumAction;
        private PageSetBEXFile.RevisionFilter m_eRevisionFilter;
        private bool m_bCopyMarkups = false;
        private bool m_bUnflattenMarkups = false;
        private bool m_bFlattenMarkups = false;
        private bool m_bStampPrevious = false;

        /// <summary>
        /// Category data set, where table 0 holds one category per row with the name in column 0.
        /// DialogSelectCategory, DialogEmbeddedCategories, a loaded template or
        /// PageSetUtilities.BuildEmptyDataSet may each replace it.
        /// </summary>
        private DataSet m_oDataset = null;
        /// <summary>
        /// Category names taken from table 0 when Init runs. IsPageSetBEXFileDirty uses them to
        /// detect edits to the category table.
        /// </summary>
        protected List<string> m_oOriginalCategories = null;
        /// <summary>
        /// DMS folder last chosen in DoAddFilesFolder, passed back as the start folder on the next
        /// DMS folder pick. It is cleared after a local folder browse.
        /// </summary>
        private ADMSFolder m_oLastBrowsedFolder = null;
        private System.ComponentModel.IContainer components;
        private ListView listViewFiles;
        private ColumnHeader columnHeaderFileName;
        private Button buttonDelete;
        private GroupBox groupBoxOptions;
        private Button buttonAdvanced;
        private ComboBox comboBoxSortType;
        private Label labelSortType;
        private ComboBox comboBoxSortBy;
        private Label labelSortBy;
        private OpenFileDialog openFileDialog;
        private Button buttonOpen;
        private Button buttonSave;
        private Button buttonSaveAs;
        private CheckBox checkBoxUseRelativePaths;
        private Button buttonCategories;
        private Label labelCategories;
        private ComboBox comboBoxCategories;
        private Button buttonAddFiles;
        private ContextMenuStrip contextMenuStripAddFiles;
        private ToolStripMenuItem toolStripMenuItemAddFiles;
        private ToolStripMenuItem toolStripMenuItemAddOpenFiles;
        private ToolStripMenuItem toolStripMenuItemAddFolder;
        private ToolStripMenuItem toolStripMenuItemAddFolderIncludeSubfolders;
        private ContextMenuStrip contextMenuStripRecategorize;
        private CheckBox checkBoxShowPaths;

        #endregion Fields 

        #region Constructors

        /// <summary>
        /// Resets the fields and builds the controls but holds no page set. Init supplies the page
        /// set that SetButtonState, IsPageSetBEXFileDirty and OnSave read through m_pageSetBEXFile.
        /// </summary>
        public DialogPageSet()
        {
            m_pageSetBEXFile = null;
            m_bAddFilesDropdownInProgress = false;
            m_bShowedAutoCategorizationDialogOnce = Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultDisplayTemplatesPrompt;
            m_sTemplatePath = string.Empty;
            m_sManualCategory = string.Empty;
            m_oDataset = null;
            m_oOriginalCategories = null;
            m_oLastBrowsedFolder = null;

            InitializeComponent();

            // Puts the down-arrow image on the add button. buttonAddFiles_MouseDown treats a press
            // near the right edge of this button as opening its drop-down menu.
            FormsUtil.SetImageOnButton(buttonAddFiles, Mirilix.Properties.Resources.down_arrow_16x16);
        }

        #endregion Constructors 

        #region Methods

        /// <summary>
        /// Loads the dialog from a page set in this order: the category data set, the sort and path
        /// controls, the category mode, the file list, the advanced fields and the title. The
        /// controls are filled inside the work-in-progress flag so their change handlers do not
        /// judge dirtiness halfway through, and SetButtonState runs once at the end. Calling it
        /// again, as OnSave and buttonOpen_Click do, clears the file list and rebuilds it from the
        /// file.
        /// </summary>
        internal void Init(PageSetBEXFile doc)
        {
            m_bInitializeControlsWorkInProgress = true;
            try
            {
                // Read before the category combo box is set, so that
                // comboBoxCategories_SelectedIndexChanged sees this data set and loads the default
                // template only when the file returned none.
                m_oDataset = doc.GetCategoryDataSet();
                if (m_oDataset != null && m_oDataset.Tables != null && m_oDataset.Tables.Count > 0)
                {
                    // Snapshot of the categories as loaded. It stays null when the file has no
                    // category table.
                    m_oOriginalCategories = PageSetUtilities.CategoriesToList(m_oDataset.Tables[0]);
                }

                m_pageSetBEXFile = doc;

                // Initialize the dialog state from the pageset file here
                int i;
                // Sort By
                switch (m_pageSetBEXFile.SortBy)
                {
                    // Unknown values fall back to the first entry. These indexes must match the
                    // item order in comboBoxSortBy, and IsPageSetBEXFileDirty and OnSave map them
                    // back the same way.
                    case PageSetBEXFile.PageSortBy.PageLabelOnly:
                    default:
                        comboBoxSortBy.SelectedIndex = 0; break;
                    case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                        comboBoxSortBy.SelectedIndex = 1; break;
                    case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                        comboBoxSortBy.SelectedIndex = 2; break;
                }
                // Sort Type
                switch (m_pageSetBEXFile.SortType)
                {
                    // For sort type, index 0 is AlphaNumericDescending, not ascending.
                    // IsPageSetBEXFileDirty and OnSave use the same mapping.
                    case PageSetBEXFile.PageSortType.AlphaNumericDescending:
                    default:
                        comboBoxSortType.SelectedIndex = 0; break;
                    case PageSetBEXFile.PageSortType.AlphaNumericAscending:
                        comboBoxSortType.SelectedIndex = 1; break;
                    case PageSetBEXFile.PageSortType.NumericDescending:
                        comboBoxSortType.SelectedIndex = 2; break;
                    case PageSetBEXFile.PageSortType.NumericAscending:
                        comboBoxSortType.SelectedIndex = 3; break;
                }
                // Use Relative Paths
                checkBoxUseRelativePaths.Checked = m_pageSetBEXFile.UseRelativePaths;
                // Show Paths
                checkBoxShowPaths.Checked = m_pageSetBEXFile.ShowPaths;

                //Category
                comboBoxCategories.SelectedIndex = (int)doc.GetCategoryType();
                // The category type's numeric value is used directly as the combo box index.
                // Setting it, when the index changes, fires
                // comboBoxCategories_SelectedIndexChanged, which adds or removes the category
                // column before any file is added. This call then loads the default template only
                // for a nonzero index and only when no data set came from the file.
                SetupDataSetFromTemplate();

                // Add file names
                listViewFiles.Items.Clear();
                
                i = 0;
                // Files and their PageSetDocument entries are matched by position, so i advances
                // with each file name. When there is no document at an index, the category stays
                // null and the index 0, and AddFileToListViewItems works the category out from the
                // current mode.
                foreach (string sFileName in m_pageSetBEXFile.Files)
                {
                    String sCategory = null; int iCategoryIndex = 0;
                    PageSetDocument doc2 = m_pageSetBEXFile.GetPageSetDocument(i++);
                    if (doc2 != null)
                    {
                        sCategory = doc2.Category;
                        iCategoryIndex = doc2.CategoryIndex;
                    }
                    AddFileToListViewItems(sFileName, GetDisplayFilePath(sFileName), sCategory, iCategoryIndex);
                }
                // Ascending sort through whatever ListViewItemSorter the last
                // SetCategoryOnListViewItem call installed. If none was installed, the list sorts
                // by item text.
                listViewFiles.Sorting = SortOrder.Ascending;
                listViewFiles.Sort();

                m_sAddendumKey = m_pageSetBEXFile.WildcardFilter;

                m_eAddendumField = m_pageSetBEXFile.AddendumField;
                m_ePreviousRevisionAction = m_pageSetBEXFile.PreviousRevisionActionValueWDefualt;
                m_eAddendumAction = m_pageSetBEXFile.AddendumActionValueWDefault;
                m_eRevisionFilter = m_pageSetBEXFile.RevisionFilterValue;
                m_bCopyMarkups = m_pageSetBEXFile.CopyMarkups;
                m_bUnflattenMarkups = m_pageSetBEXFile.UnflattenMarkups;
                m_bFlattenMarkups = m_pageSetBEXFile.FlattenMarkups;
                m_bStampPrevious = m_pageSetBEXFile.StampPrevious;


                Text = Mirilix.Properties.Resources.StrPageSet + " : " + doc.DisplayFileName;
            }
            finally
            {
                // Cleared in finally so that an exception while loading does not leave
                // SetButtonState and PromptForTemplate switched off for the rest of the dialog's
                // life.
                m_bInitializeControlsWorkInProgress = false;
            }

            // Runs only after the flag is cleared, so the Save and Delete buttons reflect the
            // freshly loaded state.
            SetButtonState();
        }

        //
        //  Return the value to be displayed in the files list given the tracked path. 
        //
        private string GetDisplayFilePath(string sFilePath)
        {
            // The DMS manager first turns the tracked path, local or remote, into a display path.
            // Relative mode then rewrites it against the page set file, and with Show Paths off
            // only the last segment is kept. For example, a display path C:\Jobs\A1.pdf becomes
            // A1.pdf. The item key keeps the full tracked path, so toggling either checkbox only
            // needs the text recomputed.
            sFilePath = Redline.Core.DMSManager.GetDisplayFilePath(sFilePath);
            string sDisplayFilePath = sFilePath;

            if (checkBoxUseRelativePaths.Checked)
            {
                sDisplayFilePath = m_pageSetBEXFile.GetRelativeFileName(sFilePath);
            }
            if (!(checkBoxShowPaths.Checked))
            {
                sDisplayFilePath = System.IO.Path.GetFileName(sDisplayFilePath);
            }
            return sDisplayFilePath;
        }

        /// <summary>
        /// Recomputes each item's text from its key, which holds the tracked path. Keys, categories
        /// and order are left untouched.
        /// </summary>
        private void RefreshDisplayFilePaths()
        {
            foreach (ListViewItem item in listViewFiles.Items)
            {
                item.Text = GetDisplayFilePath(item.Name);
            }
        }

        /// <summary>
        /// Same recomputation from each item's key. It runs after the Sets tab saves and when Show
        /// Paths changes.
        /// </summary>
        private void RefreshFilesList()
        {
            foreach (ListViewItem item in listViewFiles.Items)
            {
                item.Text = GetDisplayFilePath(item.Name);
            }
        }

        /// <summary>
        /// Enables Delete for any selection, and enables Save when the file reports itself dirty or
        /// the dialog's state differs from it. It also keeps m_eAddendumField in step with the
        /// sort: index 0 forces PageLabel, index 2 forces FileName, and index 1 leaves the value
        /// chosen in the advanced dialog.
        /// </summary>
        private void SetButtonState()
        {
            if (m_bInitializeControlsWorkInProgress)
                return;

            // Let them delete, even in non-file based sorts let them delete
            buttonDelete.Enabled = (listViewFiles.SelectedItems.Count > 0);

            // If the page info is different, or the list of documents is different, then enable save.
            buttonSave.Enabled = (m_pageSetBEXFile.IsDirty() || IsPageSetBEXFileDirty());

            // Set the addendum field from the sort selection
            switch (comboBoxSortBy.SelectedIndex)
            {
                case 0: // PageLabelOnly
                    m_eAddendumField = PageSetBEXFile.AddendumFieldType.PageLabel;
                    return;
                case 1:
                    return; // FileNamePageLabel
                case 2:
                    break; // FileNamePageIndex
                default:
                    return; // Not a valid selection
            }

            m_eAddendumField = PageSetBEXFile.AddendumFieldType.FileName;
        }
        
        private void SortOptionChanged(object sender, EventArgs e)
        {
            SetButtonState();
        }

        /// <summary>
        /// Adds local paths, skipping any path already used as an item key. A duplicate is reported
        /// only when exactly one path was given, so adding a folder that holds known files stays
        /// silent. A PDFFileFormateException for one file is reported and the loop moves on to the
        /// next. The list is sorted once at the end, and the result is true when at least one item
        /// was added.
        /// </summary>
        private bool AddInFilesToFilesList(String[] sFileNames)
        {
            int nFilesAdded = 0;
            foreach (string sFileName in sFileNames)
            {
                try
                {
                    if (listViewFiles.Items.ContainsKey(sFileName))
                    {
                        // Only warn when a single file was selected.
                        if (sFileNames.Length == 1)
                        {
                            StringBuilder strMessage = new StringBuilder();
                            strMessage.AppendFormat(Mirilix.Properties.Resources.StrTheFileIsAlreadyInList, System.IO.Path.GetFileName(sFileName));

                            DialogMessage dlgMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, strMessage.ToString());
                            dlgMessage.ShowDialog();
                        }
                        continue;
                    }
                    AddFileToListViewItems(sFileName, GetDisplayFilePath(sFileName));

                    nFilesAdded++;
                }
                catch (PDFFileFormateException ex)
                {
                    PDFUtil.Report.Err(ex);
                    Redline.Core.DoErrorMessage(ex.Message);
                }
            }

            listViewFiles.Sort();
            
            return (nFilesAdded > 0);
        }

        /// <summary>
        /// Same steps as the string overload, except that each DMS document is keyed and displayed
        /// by its RemoteFilePath.
        /// </summary>
        private bool AddInFilesToFilesList(List<ADMSDocument> sFileNames)
        {
            int nFilesAdded = 0;
            foreach (ADMSDocument admsdoc in sFileNames)
            {
                try
                {
                    if (listViewFiles.Items.ContainsKey(admsdoc.RemoteFilePath))
                    {
                        // Only warn when a single file was selected.
                        if (sFileNames.Count == 1)
                        {
                            StringBuilder strMessage = new StringBuilder();
                            strMessage.AppendFormat(Mirilix.Properties.Resources.StrTheFileIsAlreadyInList, System.IO.Path.GetFileName(admsdoc.RemoteFilePath));

                            DialogMessage dlgMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, strMessage.ToString());
                            dlgMessage.ShowDialog();
                        }
                        continue;
                    }
                    AddFileToListViewItems(admsdoc.RemoteFilePath, GetDisplayFilePath(admsdoc.RemoteFilePath));

                    nFilesAdded++;
                }
                catch (PDFFileFormateException ex)
                {
                    PDFUtil.Report.Err(ex);
                    Redline.Core.DoErrorMessage(ex.Message);
                }
            }

            listViewFiles.Sort();
            
            return (nFilesAdded > 0);
        }

        /// <summary>
        /// Only the mode at index 1 asks for a category before files are added.
        /// DialogSelectCategory is shown with the current data set and template, and on OK the
        /// dialog keeps the chosen category (later written on each new item) and the data set,
        /// which may have been edited. Any other mode returns true with no prompt. A cancel returns
        /// false, and every caller then adds nothing.
        /// </summary>
        private bool DoCategorySelectionOnly()
        {
            if (comboBoxCategories.SelectedIndex != 1)
                return true;

            // Test the results, report if it was canceled.
            bool bCreated = false;
            DialogSelectCategory dlg = new DialogSelectCategory();
            dlg.m_oDataset = m_oDataset;
            dlg.Template = m_sTemplatePath;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_sManualCategory = dlg.Category;
                m_oDataset = dlg.m_oDataset;
                bCreated = true;
            }
            return bCreated;
        }
        
        /// <summary>
        /// Adds each open document that can be saved remotely, has no remote document, and is not
        /// new, a package or a package attachment, provided it is not listed yet. A document with a
        /// DMS copy is matched and added by its remote path, case-insensitively; one without is
        /// matched and added by its file name. It is reached from
        /// toolStripMenuItemAddOpenFiles_Click after the template prompt.
        /// </summary>
        private void buttonAddFiles_Click(object sender, EventArgs e)
        {
            if (!DoCategorySelectionOnly())
                return;

            List<DradeZa.Document> docs = Redline.Core.GetDocuments();
            foreach(DradeZa.Document doc in docs)
            {
                bool bFound;
                
                if(doc.DocSecurityFlags.CanSaveAsRemote && doc.RemoteDocument == null && !doc.IsNew && !doc.IsPackage && !doc.IsPackageAttachment)
                {
                    bFound = false;
                    foreach (ListViewItem item in this.listViewFiles.Items)
                    {
                        // For a document with a DMS copy only the remote path is compared; the
                        // continue skips the file name test for it.
                        if (doc.DMSDocument != null)
                        {
                            if (string.Compare(item.Name, doc.DMSDocument.RemoteFilePath, true) != 0)
                                continue;

                            bFound = true;
                            break;
                        }
                        if (string.Compare(item.Name, doc.FileName, true) == 0)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if(!bFound)
                    {
                        if (doc.DMSDocument != null) 
                            AddFileToListViewItems(doc.DMSDocument.RemoteFilePath, GetDisplayFilePath(doc.DMSDocument.RemoteFilePath));
                        else
                            AddFileToListViewItems(doc.FileName, GetDisplayFilePath(doc.FileName));
                    }
                }
            }

            listViewFiles.Sort();
            SetButtonState();
            listViewFiles.Focus();
        }
        
        /// <summary>
        /// Applies the same filter and match as buttonAddFiles_Click but stops at the first open
        /// document that would be added. It returns false when Redline.Core or its document list is
        /// null or empty, or when no document qualifies.
        /// </summary>
        private bool CanAddFilesFromOpen()
        {
            if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
                return false;

            foreach (DradeZa.Document doc in Redline.Core.Documents)
            {
                if (doc.DocSecurityFlags.CanSaveAsRemote && doc.RemoteDocument == null && !doc.IsNew && !doc.IsPackage && !doc.IsPackageAttachment)
                {
                    bool bFound = false;
                    foreach (ListViewItem item in this.listViewFiles.Items)
                    {
                        if (doc.DMSDocument != null)
                        {
                            if (string.Compare(item.Name, doc.DMSDocument.RemoteFilePath, true) != 0)
                                continue;

                            bFound = true;
                            break;
                        }
                        if (string.Compare(item.Name, doc.FileName, true) == 0)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// BeginInvoke posts DoAddFromOpenFiles to the form's message queue, so the picker opens
        /// after this click handler has returned.
        /// </summary>
        private void buttonAddFromOpenFiles_Click(object sender, EventArgs e)
        {
            BeginInvoke(new DradeZa.Handler(DoAddFromOpenFiles));
        }

        /// <summary>
        /// Shows the DMS file picker. Retry means fall back to the local open file dialog. In the
        /// DMS path and in the local path, a cancelled category prompt stops the add.
        /// The last opened folder is remembered only when it still exists.
        /// </summary>
        private void DoAddFromOpenFiles()
        {
            List<ADMSDocument> sFileNames = null;
            // The start folder is the remembered open directory and the filter limits the picker
            // to PDF. The chosen documents come back through sFileNames.
            DialogResult dlgResult = Redline.Core.DMSManager.OpenFilesDialog(
                    DradeZa.APreferences.Keg.InitialOpenDirectory,
                    true, true, false, false, DMSFileFilterType.PDF, out sFileNames);
            switch (dlgResult)
            {
                case DialogResult.OK:
                    // A null list from the picker or a cancelled category prompt adds nothing.
                    if (sFileNames != null && DoCategorySelectionOnly())
                    {
                        AddInFilesToFilesList(sFileNames);
                    }
                    break;

                case DialogResult.Retry:
                    // The local dialog is cleared and pointed at the remembered open folder each
                    // time. It is multi-select, so FileNames holds every chosen path.
                    this.openFileDialog.FileName = String.Empty;
                    this.openFileDialog.InitialDirectory = DradeZa.APreferences.Keg.InitialOpenDirectory;
                    if (this.openFileDialog.ShowDialog(Redline.Core.ParentWindow) == System.Windows.Forms.DialogResult.OK)
                    {
                        if (DoCategorySelectionOnly())
                        {
                            AddInFilesToFilesList(this.openFileDialog.FileNames);
                            // With several files selected, FileName is the first of them, so its
                            // folder is stored as the next start folder.
                            string sFileName = System.IO.Path.GetDirectoryName(this.openFileDialog.FileName);
                            if (System.IO.Directory.Exists(sFileName))
                            {
                                DradeZa.APreferences.Keg.InitialOpenDirectory = sFileName;
                            }
                        }
                        
                    }
                    break;
            }

            // Runs for every picker result, including a cancel, and returns focus to the list.
            SetButtonState();

            listViewFiles.Focus();
            return;
        }
        
        /// <summary>
        /// The selected items are copied to a separate list first, because removing them while
        /// enumerating SelectedItems would change the collection being enumerated.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedItems.Count > 0)
            {
                List<ListViewItem> selectedItems = new List<ListViewItem>();
                foreach (ListViewItem item in this.listViewFiles.SelectedItems)
                {
                    selectedItems.Add(item);
                }
                foreach (ListViewItem item in selectedItems)
                {
                    this.listViewFiles.Items.Remove(item);
                }
                
                listViewFiles.Sort();
                SetButtonState();
            }
        }

        /// <summary>
        /// Hands the working advanced values to DialogPageSetAdvanced, along with a flag that is
        /// true when sort-by index 1 is selected, and copies the values back only on OK. Cancelling
        /// leaves the fields as they were. SetButtonState runs either way, so for sort indexes 0
        /// and 2 it overwrites the addendum field again.
        /// </summary>
        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            using (DialogPageSetAdvanced dlg = new DialogPageSetAdvanced())
            {
                dlg.SetupAddendumField(m_eAddendumField, (comboBoxSortBy.SelectedIndex == 1));

                dlg.AddendumKey = m_sAddendumKey;
                dlg.PreviousRevisionAction = m_ePreviousRevisionAction;
                dlg.AddendumAction = m_eAddendumAction;
                dlg.RevisionFilter = m_eRevisionFilter;
                dlg.CopyMarkups = m_bCopyMarkups;
                dlg.UnflattenMarkups = m_bUnflattenMarkups;
                dlg.FlattenMarkups = m_bFlattenMarkups;
                dlg.StampPrevious = m_bStampPrevious;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    m_sAddendumKey = dlg.AddendumKey;
                    m_eAddendumField = dlg.AddendumField;
                    m_ePreviousRevisionAction = dlg.PreviousRevisionAction;
                    m_eAddendumAction = dlg.AddendumAction;
                    m_eRevisionFilter = dlg.RevisionFilter;
                    m_bCopyMarkups = dlg.CopyMarkups;
                    m_bUnflattenMarkups = dlg.UnflattenMarkups;
                    m_bFlattenMarkups = dlg.FlattenMarkups;
                    m_bStampPrevious = dlg.StampPrevious;
                }

                SetButtonState();
            }
        }
        
        /// <summary>
        /// Determines if the current options are different or not different from the options in the Bex file.
        /// </summary>
        private bool IsPageSetBEXFileDirty()
        {
            // Sort by
            switch (comboBoxSortBy.SelectedIndex)
            {
                // The first differing setting returns true at once. The checks run in order
                // through the sort combo boxes, category mode, advanced values, checkboxes, file
                // list, categories and category table.
                case 0:
                default:
                    if (m_pageSetBEXFile.SortBy != PageSetBEXFile.PageSortBy.PageLabelOnly)
                        return true;
                    break;
                case 1:
                    if (m_pageSetBEXFile.SortBy != PageSetBEXFile.PageSortBy.FileNamePageLabel)
                        return true;
                    break;
                case 2:
                    if (m_pageSetBEXFile.SortBy != PageSetBEXFile.PageSortBy.FileNamePageIndex)
                        return true;
                    break;
            }
            // Sort Type
            switch (comboBoxSortType.SelectedIndex)
            {
                case 0:
                default:
                    if (m_pageSetBEXFile.SortType != PageSetBEXFile.PageSortType.AlphaNumericDescending)
                        return true;
                    break;
                case 1:
                    if (m_pageSetBEXFile.SortType != PageSetBEXFile.PageSortType.AlphaNumericAscending)
                        return true;
                    break;
                case 2:
                    if (m_pageSetBEXFile.SortType != PageSetBEXFile.PageSortType.NumericDescending)
                        return true;
                    break;
                case 3:
                    if (m_pageSetBEXFile.SortType != PageSetBEXFile.PageSortType.NumericAscending)
                        return true;
                    break;
            }

            // Categories 
            if (comboBoxCategories.SelectedIndex != (int) m_pageSetBEXFile.GetCategoryType())
                return true;

            // Advanced
            if (m_pageSetBEXFile.AddendumKey != m_sAddendumKey)
                return true;
            if (m_pageSetBEXFile.AddendumField != m_eAddendumField)
                return true;
            if (m_pageSetBEXFile.PreviousRevisionActionValueWDefualt != m_ePreviousRevisionAction)
                return true;
            if (m_pageSetBEXFile.AddendumActionValueWDefault != m_eAddendumAction)
                return true;
            if (m_pageSetBEXFile.RevisionFilterValue != m_eRevisionFilter)
                return true;
            if (m_pageSetBEXFile.CopyMarkups != m_bCopyMarkups)
                return true;
            if (m_pageSetBEXFile.UnflattenMarkups != m_bUnflattenMarkups)
                return true;
            if (m_pageSetBEXFile.FlattenMarkups != m_bFlattenMarkups)
                return true;
            if (m_pageSetBEXFile.StampPrevious != m_bStampPrevious)
                return true;

            // Other stuff
            if (m_pageSetBEXFile.UseRelativePaths != checkBoxUseRelativePaths.Checked)
                return true;
            if (m_pageSetBEXFile.ShowPaths != checkBoxShowPaths.Checked)
                return true;

            // Files Listed
            List<string> sFiles = m_pageSetBEXFile.Files;
            // A different file count counts as dirty without further checks.
            if(sFiles.Count != listViewFiles.Items.Count)
                return true;

            // Both lists are sorted and compared ignoring case, so order and letter case do not
            // matter. For example, files {B.pdf, a.pdf} against items {A.pdf, b.pdf} compare
            // equal.
            sFiles.Sort();
            List<string> sItemFiles = new List<string>();
            
            int i;
            for(i = 0; i < listViewFiles.Items.Count; i++)
            {
                sItemFiles.Add(listViewFiles.Items[i].Name);
            }
            sItemFiles.Sort();
            for (i = 0; i < sItemFiles.Count; i++)
            {
                if(!sFiles[i].Equals(sItemFiles[i], StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            // Categories 
            List<string> sCategories = new List<string>();
            // Each file's category is read by position; when there is no document or no category,
            // the value counts as empty text.
            for (i = 0; i < m_pageSetBEXFile.Files.Count; i++)
            {
                string temp = GetCategory(i);
                if (temp == null)
                {
                    temp = string.Empty;
                }
                sCategories.Add(temp);
            }
            List<string> sItemCategories = new List<string>();

            // Item categories are read in list order from the second sub item. An item without one
            // is left out, which makes the counts differ.
            for (i = 0; i < listViewFiles.Items.Count; i++)
            {
                if (listViewFiles.Items[i].SubItems.Count > 1 && listViewFiles.Items[i].SubItems[1] != null)
                {
                    sItemCategories.Add(listViewFiles.Items[i].SubItems[1].Text);
                }
            }
            if (sCategories.Count != sItemCategories.Count)
                return true;

            // Categories are compared position by position, ignoring case.
            for (i = 0; i < sItemCategories.Count; i++)
            {
                if (!sCategories[i].Equals(sItemCategories[i], StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            // Categories Dataset
            if (m_oDataset != null && m_oDataset.Tables != null && m_oDataset.Tables.Count > 0 && PageSetUtilities.IsCategoriesModified(this.m_oDataset.Tables[0], this.m_oOriginalCategories))
            {
                // Edits to the category table since Init also count;
                // PageSetUtilities.IsCategoriesModified judges them against m_oOriginalCategories.
                return true;
            }

            if (m_pageSetBEXFile.IsDirty())
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if there were no changes after the save.
        /// </summary>
        private bool OnSave()
        {
            // Nothing is written when the dialog matches the file, and returning true lets callers
            // go on to open or save.
            if (!IsPageSetBEXFileDirty())
                return true;

            // The check first runs with false only to find a newer version. Yes reloads it and
            // refills the dialog, throwing away the edits. No keeps the file as it is and goes on
            // to the check-out below, so the dialog's options are still written to the set.
            if (m_pageSetBEXFile.CheckForUpdateDMS(false))
            {
                DialogQuestion question = new DialogQuestion();
                question.SetupQuestion(Mirilix.Properties.Resources.StrDeleteSettings, Mirilix.Properties.Resources.StrNewVersionFoundQuestion, DialogQuestion.DialogQuestionEnum.Yes_No);
                DialogResult result = question.ShowDialog(this);
                switch (result)
                {
                    case DialogResult.Yes:
                        // Returns false after the reload so that the caller's open or save does
                        // not run.
                        m_pageSetBEXFile.CheckForUpdateDMS(true);
                        Init(m_pageSetBEXFile);
                        SetButtonState();
                        return false;

                    case DialogResult.No:
                        break;
                }
            }

            if (!m_pageSetBEXFile.CheckOutForEdit())
            {
                // Clearing DialogResult keeps a modal form open when this runs from the OK button,
                // and returning false stops the open or save.
                DialogResult = DialogResult.None;
                string str = string.Format(Mirilix.Properties.Resources.StrCannotCheckOutFileForEdits, Path.GetFileName(m_pageSetBEXFile.DMSRemoteFileName));
                DialogMessage dm = new DialogMessage(DialogMessage.DialogMessageEnum.Err, str);
                dm.ShowDialog(this);
                return false;
            }
            
            // Keeps the current sort, addendum, revision and relative-path values so they can be
            // put back if Verify reports that adding files was cancelled.
            PageSetBEXFile.PageSortBy tmp = m_pageSetBEXFile.SortBy;
            PageSetBEXFile.PageSortType tmp2 = m_pageSetBEXFile.SortType;
            string tmpAddendumKey = m_pageSetBEXFile.AddendumKey;
            PageSetBEXFile.AddendumFieldType eAddendumField = m_pageSetBEXFile.AddendumField;
            PageSetBEXFile.PreviousRevisionAction tmpPre = m_pageSetBEXFile.PreviousRevisionActionValueWDefualt;
            PageSetBEXFile.AddendumAction tmpAction = m_pageSetBEXFile.AddendumActionValueWDefault;
            PageSetBEXFile.RevisionFilter tmpRevisionFilter = m_pageSetBEXFile.RevisionFilterValue;
            bool usePaths = m_pageSetBEXFile.UseRelativePaths;
            
            // Set the file state from the dialog.
            // Sort By
            switch (comboBoxSortBy.SelectedIndex)
            {
                case 0: // PageLabelOnly
                default:
                    m_pageSetBEXFile.SortBy = PageSetBEXFile.PageSortBy.PageLabelOnly; break;
                case 1: // FileNamePageLabel
                    m_pageSetBEXFile.SortBy = PageSetBEXFile.PageSortBy.FileNamePageLabel; break;
                case 2: // FileNamePageIndex
                    m_pageSetBEXFile.SortBy = PageSetBEXFile.PageSortBy.FileNamePageIndex; break;
            }

            // Sort Type
            switch (comboBoxSortType.SelectedIndex)
            {
                case 0:
                default:
                    m_pageSetBEXFile.SortType = PageSetBEXFile.PageSortType.AlphaNumericDescending; break;
                case 1:
                    m_pageSetBEXFile.SortType = PageSetBEXFile.PageSortType.AlphaNumericAscending; break;
                case 2:
                    m_pageSetBEXFile.SortType = PageSetBEXFile.PageSortType.NumericDescending; break;
                case 3:
                    m_pageSetBEXFile.SortType = PageSetBEXFile.PageSortType.NumericAscending; break;
            }

            // Advanced
            m_pageSetBEXFile.RevisionFilterValue = m_eRevisionFilter;
            m_pageSetBEXFile.AddendumKey = m_sAddendumKey;
            m_pageSetBEXFile.AddendumField = m_eAddendumField;
            m_pageSetBEXFile.PreviousRevisionActionValueWDefualt = m_ePreviousRevisionAction;
            m_pageSetBEXFile.AddendumActionValueWDefault = m_eAddendumAction;
            m_pageSetBEXFile.CopyMarkups = m_bCopyMarkups;
            m_pageSetBEXFile.UnflattenMarkups = m_bUnflattenMarkups;
            m_pageSetBEXFile.FlattenMarkups = m_bFlattenMarkups;
            m_pageSetBEXFile.StampPrevious = m_bStampPrevious;

            // Other stuff
            m_pageSetBEXFile.UseRelativePaths = checkBoxUseRelativePaths.Checked;
            m_pageSetBEXFile.ShowPaths = checkBoxShowPaths.Checked;

            // Set filenames and categories
            List<string> sFiles = new List<string>();
            // Files and category texts are gathered in list order. An item without a second sub
            // item adds no category, so the two lists can differ in length.
            List<string> sManualCategories = new List<string>();

            foreach (ListViewItem item in listViewFiles.Items)
            {
                sFiles.Add(item.Name);
                if (item.SubItems.Count > 1 && item.SubItems[1] != null)
                {
                    sManualCategories.Add(item.SubItems[1].Text);
                }
            }

            // Verify runs with document closing turned off, batch matching on only when the
            // revision filter is not Off, and the slip-sheet match type set. Each of these is
            // restored or reset straight after, so they apply to this call only.
            bool previousCanCloseDocuments = m_pageSetBEXFile.CanCloseDocuments;
            m_pageSetBEXFile.CanCloseDocuments = false;
            m_pageSetBEXFile.CanBatchMatch = m_eRevisionFilter != PageSetBEXFile.RevisionFilter.Off;
            m_pageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.SlipSheet;
            // Verify receives the files, their category texts, the category mode index and the
            // data set.
            m_pageSetBEXFile.Verify(sFiles, sManualCategories, comboBoxCategories.SelectedIndex, m_oDataset);
            m_pageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.None;
            m_pageSetBEXFile.CanBatchMatch = false;
            m_pageSetBEXFile.CanCloseDocuments = previousCanCloseDocuments;

            // When Verify reports a cancelled file add, the saved values are put back and false
            // keeps the dialog open with its controls as they were, so the user can try again.
            if (m_pageSetBEXFile.FileAddCancelled)
            {
                // Restore the settings instead of saving
                m_pageSetBEXFile.SortBy = tmp;
                m_pageSetBEXFile.SortType = tmp2;
                m_pageSetBEXFile.AddendumKey = tmpAddendumKey;
                m_pageSetBEXFile.AddendumField = eAddendumField;
                m_pageSetBEXFile.PreviousRevisionActionValueWDefualt = tmpPre;
                m_pageSetBEXFile.AddendumActionValueWDefault = tmpAction;
                m_pageSetBEXFile.RevisionFilterValue = tmpRevisionFilter;
                m_pageSetBEXFile.UseRelativePaths = usePaths;
                DialogResult = DialogResult.None;
                return false;
            }

            // Also returned once the file has been checked out and verified, which lets callers
            // open, save or save as.
            return true;
        }

        /// <summary>
        /// The result is not checked here, because OnSave clears DialogResult itself when the
        /// dialog must stay open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            OnSave();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Once OnSave succeeds, whether it wrote or had nothing to write, the Sets dock tab opens
        /// the page set. When that reports success, the dialog reloads from m_pageSetBEXFile.
        /// </summary>
        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (OnSave())
            {
                DockTabPageSet pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (pageSetTab != null)
                {
                    if (pageSetTab.PageSetOpen())
                    {
                        Init(m_pageSetBEXFile);
                    }
                    SetButtonState();
                }
            }
        }

        /// <summary>
        /// Saves through the Sets dock tab only after OnSave succeeds, then recomputes each item's
        /// display text.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (OnSave())
            {
                DockTabPageSet pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (pageSetTab != null)
                {
                    pageSetTab.PageSetSave();
                    RefreshFilesList();
                }
                SetButtonState();
            }
        }

        /// <summary>
        /// Save As is skipped when the tab's page set reports a cancelled list rebuild;
        /// SetButtonState still runs.
        /// </summary>
        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            if (OnSave())
            {
                DockTabPageSet pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (pageSetTab != null)
                {
                    if (!pageSetTab.PageSetBEXFile.RebuildPageSetListCancelled)
                    {
                        pageSetTab.PageSetSaveAs();
                        RefreshFilesList();
                    }
                }
                SetButtonState();
            }
        }

        /// <summary>
        /// Wired to the sort-by combo box, while the sort-type box uses SortOptionChanged. Both
        /// only refresh the buttons and the addendum field.
        /// </summary>
        private void FilesListChanged(object sender, EventArgs e)
        {
            SetButtonState();
        }

        private void FilesListSelectionChanged(object sender, EventArgs e)
        {
            SetButtonState();
        }

        /// <summary>
        /// KeyData includes modifier keys, so only a plain Delete press removes the selection;
        /// Shift+Delete does not match.
        /// </summary>
        private void listViewFiles_KeyDown(object sender, KeyEventArgs e)
        {
            Keys k = e.KeyData;
            if (k != Keys.Delete)
                return;
            buttonDelete_Click(sender, e);
            return;
        }

        /// <summary>
        /// Only the item texts change here; keys and categories stay as they are.
        /// </summary>
        private void checkBoxUseRelativePaths_CheckedChanged(object sender, EventArgs e)
        {
            RefreshDisplayFilePaths();
            SetButtonState();
        }

        private void checkBoxShowPaths_CheckedChanged(object sender, EventArgs e)
        {
            RefreshFilesList();
            SetButtonState();
        }
        
        /// <summary>
        /// The editor works on a copy of the data set, so cancelling discards its edits. On OK the
        /// copy replaces m_oDataset, the template prompt is turned off, and every item is
        /// recategorized against the new table.
        /// </summary>
        private void buttonCategories_Click(object sender, EventArgs e)
        {
            if (m_oDataset == null)
            {
                SetupDataSetFromTemplate();
            }

            DialogEmbeddedCategories dlg = new DialogEmbeddedCategories();
            dlg.m_oDataset = m_oDataset.Copy();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_oDataset = dlg.m_oDataset;
                m_bShowedAutoCategorizationDialogOnce = false;
                SetDataSetFromComboBox();
                SetButtonState();
            }
        }
        
        /// <summary>
        /// Loads the default template when no data set exists, enables the categories editor for
        /// any mode other than 0, and adds or removes the category column to match.
        /// </summary>
        private void comboBoxCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_oDataset == null)
            {
                SetupDataSetFromTemplate();
            }

            buttonCategories.Enabled = (comboBoxCategories.SelectedIndex != 0);
        
            SetColumnsFromCategories();
            SetButtonState();
        }

        /// <summary>
        /// Index 0 drops the category column and widens the name column. Any other index adds the
        /// column when it is absent and splits the width; for example, a 400-pixel list gives
        /// columns of 200 and 196. Nothing changes when the column count already fits the mode.
        /// </summary>
        private void SetColumnsFromCategories()
        {
            if (comboBoxCategories.SelectedIndex == 0 && listViewFiles.Columns.Count > 1)
            {
                listViewFiles.Columns.RemoveAt(1);
                listViewFiles.Columns[0].Width = listViewFiles.Width - 4;
            }
            else if (comboBoxCategories.SelectedIndex != 0 && listViewFiles.Columns.Count == 1)
            {
                listViewFiles.Columns.Insert(1, Mirilix.Properties.Resources.StrCategory);
                listViewFiles.Columns[0].Width = listViewFiles.Width / 2;
                listViewFiles.Columns[1].Width = listViewFiles.Width - listViewFiles.Columns[0].Width - 4;
            }
        }

        /// <summary>
        /// Each call installs a new CategoryIndex as the list's sorter and stores the same object
        /// in the item's Tag. The sorter in effect is therefore the one made for the item handled
        /// last. The key must name an existing item.
        /// </summary>
        private void SetCategoryOnListViewItem(int index, string key)
        {
            CategoryIndex comp = new CategoryIndex(index);
            listViewFiles.ListViewItemSorter = comp;
            listViewFiles.Items[key].Tag = comp;
        }

        /// <summary>
        /// A null manual text leaves the category sub item as it is; otherwise the item must
        /// already have its second sub item.
        /// </summary>
        private void SetCategoryOnListViewItem(int index, string key, string manual)
        {
            SetCategoryOnListViewItem(index, key);
            if (manual != null)
                listViewFiles.Items[key].SubItems[1].Text = manual;
        }

        /// <summary>
        /// Reapplies categories to all items after the data set changes, then sorts once. In the
        /// mode at index 1, a text not found in table 0 is cleared and a single warning follows the
        /// loop, though its index is still looked up from the original text. Other nonzero modes
        /// derive both category and index from each item's key.
        /// </summary>
        private void SetDataSetFromComboBox()
        {
            if (comboBoxCategories.SelectedIndex == 0)
                return;

            bool typedManually = false;
            int i = -1;
            string path = string.Empty;

            string temp;
            foreach (ListViewItem item in listViewFiles.Items)
            {
                if (comboBoxCategories.SelectedIndex == 1)
                {
                    // The category list is rebuilt from table 0 for every item.
                    List<string> categories = PageSetUtilities.CategoriesToList(m_oDataset.Tables[0]);
                    temp = item.SubItems[1].Text;
                    if (!String.IsNullOrEmpty(temp) && !categories.Contains(temp))
                    {
                        typedManually = true;
                        item.SubItems[1].Text = String.Empty;
                    }
                    int value = PageSetUtilities.DoGetCategoryIndex(temp, m_oDataset);
                    SetCategoryOnListViewItem(value, item.Name);
                }
                else
                {
                    PageSetUtilities.GetCategoryAndIndex(item.Name, m_oDataset, out path, out i);
                    SetCategoryOnListViewItem(i, item.Name, path);
                }
            }
            listViewFiles.Sort();
            if (typedManually)
            {
                DialogMessage dlgMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, Mirilix.Properties.Resources.WarnStrInvalidManualCategory);
                dlgMessage.ShowDialog();
            }
        }
        
        /// <summary>
        /// Adds one item keyed by the full path, with the display text and no image, then always
        /// adds exactly one category sub item. In a nonzero mode the index comes from the argument
        /// when a category is given. With no category, mode 2 derives both category and index from
        /// the path, and mode 1 looks up the index of m_sManualCategory in the page set. The sub
        /// item gets the derived or given category, or else m_sManualCategory.
        /// </summary>
        private void AddFileToListViewItems(string fullPath, string displayPath, string category=null, int index=0)
        {
            listViewFiles.Items.Add(fullPath, displayPath, -1);

            string path = category;

            // Add sub items depending on categorization status 
            if (comboBoxCategories.SelectedIndex != 0)
            {
                int temp = index;
                if (category == null && comboBoxCategories.SelectedIndex == 2)
                {
                    PageSetUtilities.GetCategoryAndIndex(fullPath, m_oDataset, out path, out temp);
                }
                else if (category == null && comboBoxCategories.SelectedIndex == 1)
                {
                    temp = PageSetUtilities.GetCategoryIndex(m_sManualCategory, m_pageSetBEXFile);
                }
                SetCategoryOnListViewItem(temp, fullPath);
            }
            if (path != null)
            {
                listViewFiles.Items[fullPath].SubItems.Add(path);
            }
            else
            {
                listViewFiles.Items[fullPath].SubItems.Add(m_sManualCategory);
            }
        }

        /// <summary>
        /// Decides whether adding files may go on. It returns OK with no prompt when the category
        /// mode is 0, the prompt is turned off, Init is running, or files and a data set both
        /// already exist. Otherwise DialogSelectTemplate is shown: OK loads the chosen template,
        /// and in the mode at index 1 a No answer builds an empty data set and counts as OK. Any
        /// other answer is returned unchanged, and the caller then adds nothing.
        /// </summary>
        private DialogResult PromptForTemplate()
        {
            DialogResult result = DialogResult.OK;
            if (comboBoxCategories.SelectedIndex == 0 || !m_bShowedAutoCategorizationDialogOnce || m_bInitializeControlsWorkInProgress)
                return DialogResult.OK;

            if (listViewFiles.Items.Count > 0 && m_oDataset != null)
            {
                return DialogResult.OK;
            }

            using DialogSelectTemplate dlg = new DialogSelectTemplate();
            // The skip button reads Skip in the mode at index 1 and Cancel otherwise, matching how
            // a No answer is handled below.
            dlg.ButtonSkipText = comboBoxCategories.SelectedIndex == 1 ? Mirilix.Properties.Resources.StrSkip : Mirilix.Properties.Resources.StrCancel;
            result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                //get new template
                m_sTemplatePath = dlg.Template;
                SetDatasetFromTemplate();
            }
            // if the dialog was skipped for manual categories
            else if (result == DialogResult.No && comboBoxCategories.SelectedIndex == 1)
            {
                //clear dataset. 
                m_sTemplatePath = dlg.Template;
                // A fresh empty data set replaces any earlier one, so categories from a previous
                // template are dropped.
                m_oDataset = new DataSet();
                PageSetUtilities.BuildEmptyDataSet(m_oDataset);
                // Treat a skip as OK so that adding files continues.
                if (comboBoxCategories.SelectedIndex == 1)
                {
                    result = DialogResult.OK;
                }
            }
            return result;
        }

        /// <summary>
        /// Ignored while the drop-down flag is set, so a press on the arrow only opens the menu.
        /// </summary>
        private void buttonAddFilesClicked(object sender, EventArgs e)
        {
            if (!m_bAddFilesDropdownInProgress && PromptForTemplate() == DialogResult.OK)
            {
                BeginInvoke(new DradeZa.Handler(DoAddFromOpenFiles));
            }
        }

        private void toolStripMenuItemAddFiles_Click(object sender, EventArgs e)
        {
            if (PromptForTemplate() == DialogResult.OK)
            {
                BeginInvoke(new DradeZa.Handler(DoAddFromOpenFiles));
            }
        }

        private void toolStripMenuItemAddOpenFiles_Click(object sender, EventArgs e)
        {
            if (PromptForTemplate() == DialogResult.OK)
            {
                buttonAddFiles_Click(sender, e);
            }
        }

        /// <summary>
        /// bSub chooses whether subfolders are searched. A DMS folder pick remembers the folder and
        /// collects every .pdf file in it, while Retry switches to the local folder browser. The
        /// category prompt runs after the files are collected and before any of them is added.
        /// </summary>
        private void DoAddFilesFolder(bool bSub)
        {
            if (PromptForTemplate() == DialogResult.OK)
            {
                ADMSFolder selectedFolder = null;
                DialogResult result = Redline.Core.DMSManager.SelectFolderDialog(this.m_oLastBrowsedFolder, false, Mirilix.Properties.Resources.StrAddFolder, out selectedFolder);
                switch (result)
                {
                    case DialogResult.OK:
                        this.m_oLastBrowsedFolder = selectedFolder;
                        List<ADMSDocument> sFileNames = new List<ADMSDocument>();
                        selectedFolder.GetAllFilesInFolder(bSub, ".pdf", sFileNames);
                        if (DoCategorySelectionOnly())
                        {
                            AddInFilesToFilesList(sFileNames);
                            SetButtonState();
                        }
                        break;

                    case DialogResult.Retry:    // file dialog
                        this.AddFilesFolderBuiltIn(bSub);
                        break;
                }
            }
        }

        /// <summary>
        /// Local fallback for folder adds. It starts at the remembered open folder and lists *.pdf
        /// files either directly in the folder or through all subfolders. It then stores the chosen
        /// folder as the next start folder and clears the remembered DMS folder. Nothing is stored
        /// when the browser or the category prompt is cancelled.
        /// </summary>
        private void AddFilesFolderBuiltIn(bool bSub)
        { 
            BBFolderBrowserDialog folderBrowserDialog = new BBFolderBrowserDialog();
            folderBrowserDialog.Description = Mirilix.Properties.Resources.StrAddFolder;
            folderBrowserDialog.SelectedPath = DradeZa.APreferences.Keg.InitialOpenDirectory; 
            if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            
            if (DoCategorySelectionOnly())
            {
                string[] sFileNames = null;
                if(bSub)
                {
                    sFileNames = Directory.GetFiles(folderBrowserDialog.SelectedPath, "*.pdf", SearchOption.AllDirectories);
                }
                else
                {
                    sFileNames = Directory.GetFiles(folderBrowserDialog.SelectedPath, "*.pdf");
                }

                AddInFilesToFilesList(sFileNames);

                SetButtonState();

                DradeZa.APreferences.Keg.InitialOpenDirectory = folderBrowserDialog.SelectedPath; 
                m_oLastBrowsedFolder = null;
            }
        }

        private void buttonAddFilesFolder_Click(object sender, EventArgs e)
        {
            DoAddFilesFolder(false);
        }

        private void buttonAddFilesIncludeSubsClick(object sender, EventArgs e)
        {
            DoAddFilesFolder(true);
        }

        /// <summary>
        /// Any press within FormsUtil.WINDOW_CONTEXTED_MENU_MARGIN pixels of the right edge opens
        /// the button's context menu just below it and sets the drop-down flag. A press elsewhere
        /// clears the flag, so the Click that follows adds files.
        /// </summary>
        private void buttonAddFiles_MouseDown(object sender, MouseEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                if (e.X > (button.Width - FormsUtil.WINDOW_CONTEXTED_MENU_MARGIN))
                {
                    m_bAddFilesDropdownInProgress = true;
                    button.ContextMenuStrip.Show(button, new Point(2, button.Height - 2));
                }
                else
                {
                    m_bAddFilesDropdownInProgress = false;
                }
            }
        }

        /// <summary>
        /// Item 1 is the Add Open Files entry, given the order of contextMenuStripAddFiles.Items.
        /// It is enabled only when some open document could still be added.
        /// </summary>
        private void contextMenuStripAddFiles_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            menu.Items[1].Enabled = CanAddFilesFromOpen();
        }

        /// <summary>
        /// Returns the single non-empty category shared by the selected items, ignoring empty ones,
        /// or empty text when there is none or they differ. For example, {A, empty, A} gives A, and
        /// {A, B} gives empty.
        /// </summary>
        private string GetSharedCategory()
        {
            string sharedCategory = string.Empty;
            foreach (ListViewItem item in listViewFiles.SelectedItems)
            {
                if (item.SubItems.Count <= 1 || item.SubItems[1] == null)
                    continue;

                string itemCategory = item.SubItems[1].Text;
                if (!string.IsNullOrEmpty(sharedCategory) && !string.IsNullOrEmpty(itemCategory) && itemCategory != sharedCategory)
                {
                    // The selection has mixed categories.
                    sharedCategory = string.Empty;
                    break;
                }
                if (!string.IsNullOrEmpty(itemCategory))
                    sharedCategory = itemCategory;
            }
            return sharedCategory;
        }

        /// <summary>
        /// The create entry is recognised by its text. When PageSetUtilities.AddCategory returns
        /// true, the new category is the name in column 0 of the table's last row; otherwise the
        /// name stays empty. Each selected item with a category sub item then gets that name and
        /// its index, and the list is sorted again.
        /// </summary>
        private void contextMenuStripRecategorize_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string item = string.Empty;
            if (e.ClickedItem.Text == Mirilix.Properties.Resources.StrCreateCategory)
            {
                if (PageSetUtilities.AddCategory(m_oDataset.Tables[0]))
                    item = (string)m_oDataset.Tables[0].Rows[m_oDataset.Tables[0].Rows.Count - 1][0];
            }
            else
            {
                item = e.ClickedItem.Text;
            }

            string temp;
            foreach (ListViewItem elem in listViewFiles.SelectedItems)
            {
                if (elem.SubItems.Count > 1 && elem.SubItems[1] != null)
                {
                    temp = item;
                    elem.SubItems[1].Text = temp;
                    int value = PageSetUtilities.DoGetCategoryIndex(temp, m_oDataset);
                    SetCategoryOnListViewItem(value, elem.Name);
                }
            }
            listViewFiles.Sort();
        }

        /// <summary>
        /// The menu is cancelled when nothing is selected or the mode is 0. Otherwise it is rebuilt
        /// on each opening from table 0, with the category shared by the selection in bold and the
        /// create entry placed after a separator.
        /// </summary>
        private void contextMenuStripRecategorize_Opening(object sender, CancelEventArgs e)
        {
            if (listViewFiles.SelectedItems.Count < 1 || comboBoxCategories.SelectedIndex == 0)
            {
                e.Cancel = true;
                return;
            }         
            
            contextMenuStripRecategorize.Items.Clear();
            string sharedCategory = GetSharedCategory();
            string temp;
            bool isBold;

            // Add stuff from the dataset
            foreach (DataRow row in m_oDataset.Tables[0].Rows)
            {
                temp = (string)row.ItemArray[0];
                isBold = sharedCategory == temp;
                AddCategoryNode(temp, isBold);
            }
            contextMenuStripRecategorize.Items.Add(new ToolStripSeparator());
            AddCategoryNode(Mirilix.Properties.Resources.StrCreateCategory, false);
        }

        /// <summary>
        /// The bold font is derived from the item's current font, so only the style changes.
        /// </summary>
        private void AddCategoryNode(string text, bool makeBold)
        {
            ToolStripMenuItem node = new ToolStripMenuItem();
            node.Text = text;
            if (makeBold)
            {
                Font oldFont = node.Font;
                Font newFont = new Font(oldFont, System.Drawing.FontStyle.Bold);
                node.Font = newFont;
            }
            contextMenuStripRecategorize.Items.Add(node);
        }

        /// <summary>
        /// Only nonzero modes use a template. The path is always reset to the preference default,
        /// but the data set is loaded only when none exists, so an existing one is kept.
        /// </summary>
        private void SetupDataSetFromTemplate()
        {
            if (comboBoxCategories.SelectedIndex > 0)
            {
                m_sTemplatePath = Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
                if (m_oDataset == null)
                {
                   SetDatasetFromTemplate();
                }
            }
        }

        /// <summary>
        /// PageSetUtilities.GetTemplateFileName resolves the path, and .xml is appended before
        /// loading. An empty name leaves m_oDataset unchanged.
        /// </summary>
        private void SetDatasetFromTemplate()
        {
            string fileName = PageSetUtilities.GetTemplateFileName(m_sTemplatePath);
            if (!String.IsNullOrEmpty(fileName))
            {
                fileName += ".xml";
                m_oDataset = PageSetUtilities.XmlFileToDataSet(fileName);
            }
        }

        private void OnRecategorizeFromAttachments(object sender, EventArgs e)
        {
            AddCategoryNode("item", false);
        }

        /// <summary>
        /// Null when the page set has no document at that index; otherwise the document's Category
        /// as stored.
        /// </summary>
        private string GetCategory(int index)
        {
            string category = null;

            PageSetDocument d = m_pageSetBEXFile.GetPageSetDocument(index);
            if (d != null)
                category = d.Category;

            return category;
        }
        /// <summary>
        /// Disposes the designer container, which owns both context menus, before the base form is
        /// disposed.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageSet));
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripRecategorize = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.buttonDelete = new System.Windows.Forms.Button();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.comboBoxSortType = new System.Windows.Forms.ComboBox();
            this.labelSortType = new System.Windows.Forms.Label();
            this.comboBoxSortBy = new System.Windows.Forms.ComboBox();
            this.labelSortBy = new System.Windows.Forms.Label();
            this.buttonAddFiles = new System.Windows.Forms.Button();
            this.contextMenuStripAddFiles = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddOpenFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddFolderIncludeSubfolders = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonCategories = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonSaveAs = new System.Windows.Forms.Button();
            this.checkBoxUseRelativePaths = new System.Windows.Forms.CheckBox();
            this.labelCategories = new System.Windows.Forms.Label();
            this.comboBoxCategories = new System.Windows.Forms.ComboBox();
            this.checkBoxShowPaths = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions.SuspendLayout();
            this.contextMenuStripAddFiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // listViewFiles
            // 
            resources.ApplyResources(this.listViewFiles, "listViewFiles");
            this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName});
            this.listViewFiles.ContextMenuStrip = this.contextMenuStripRecategorize;
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.SelectedIndexChanged += new System.EventHandler(this.FilesListSelectionChanged);
            this.listViewFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewFiles_KeyDown);
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
            // 
            // contextMenuStripRecategorize
            // 
            this.contextMenuStripRecategorize.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripRecategorize.Name = "contextMenuStripRecategorize";
            resources.ApplyResources(this.contextMenuStripRecategorize, "contextMenuStripRecategorize");
            this.contextMenuStripRecategorize.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripRecategorize_Opening);
            this.contextMenuStripRecategorize.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStripRecategorize_ItemClicked);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // groupBoxOptions
            // 
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Controls.Add(this.buttonAdvanced);
            this.groupBoxOptions.Controls.Add(this.comboBoxSortType);
            this.groupBoxOptions.Controls.Add(this.labelSortType);
            this.groupBoxOptions.Controls.Add(this.comboBoxSortBy);
            this.groupBoxOptions.Controls.Add(this.labelSortBy);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // comboBoxSortType
            // 
            this.comboBoxSortType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSortType.FormattingEnabled = true;
            this.comboBoxSortType.Items.AddRange(new object[] {
            resources.GetString("comboBoxSortType.Items"),
            resources.GetString("comboBoxSortType.Items1"),
            resources.GetString("comboBoxSortType.Items2"),
            resources.GetString("comboBoxSortType.Items3")});
            resources.ApplyResources(this.comboBoxSortType, "comboBoxSortType");
            this.comboBoxSortType.Name = "comboBoxSortType";
            this.comboBoxSortType.SelectedIndexChanged += new System.EventHandler(this.SortOptionChanged);
            // 
            // labelSortType
            // 
            resources.ApplyResources(this.labelSortType, "labelSortType");
            this.labelSortType.Name = "labelSortType";
            // 
            // comboBoxSortBy
            // 
            this.comboBoxSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSortBy.FormattingEnabled = true;
            this.comboBoxSortBy.Items.AddRange(new object[] {
            resources.GetString("comboBoxSortBy.Items"),
            resources.GetString("comboBoxSortBy.Items1"),
            resources.GetString("comboBoxSortBy.Items2")});
            resources.ApplyResources(this.comboBoxSortBy, "comboBoxSortBy");
            this.comboBoxSortBy.Name = "comboBoxSortBy";
            this.comboBoxSortBy.SelectedIndexChanged += new System.EventHandler(this.FilesListChanged);
            // 
            // labelSortBy
            // 
            resources.ApplyResources(this.labelSortBy, "labelSortBy");
            this.labelSortBy.Name = "labelSortBy";
            // 
            // buttonAddFiles
            // 
            resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
            this.buttonAddFiles.ContextMenuStrip = this.contextMenuStripAddFiles;
            this.buttonAddFiles.Name = "buttonAddFiles";
            this.buttonAddFiles.UseVisualStyleBackColor = true;
            this.buttonAddFiles.Click += new System.EventHandler(this.buttonAddFilesClicked);
            this.buttonAddFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonAddFiles_MouseDown);
            // 
            // contextMenuStripAddFiles
            // 
            this.contextMenuStripAddFiles.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripAddFiles.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddFiles,
            this.toolStripMenuItemAddOpenFiles,
            this.toolStripMenuItemAddFolder,
            this.toolStripMenuItemAddFolderIncludeSubfolders});
            this.contextMenuStripAddFiles.Name = "contextMenuStripAddFiles";
            resources.ApplyResources(this.contextMenuStripAddFiles, "contextMenuStripAddFiles");
            this.contextMenuStripAddFiles.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripAddFiles_Opening);
            // 
            // toolStripMenuItemAddFiles
            // 
            this.toolStripMenuItemAddFiles.Name = "toolStripMenuItemAddFiles";
            resources.ApplyResources(this.toolStripMenuItemAddFiles, "toolStripMenuItemAddFiles");
            this.toolStripMenuItemAddFiles.Click += new System.EventHandler(this.toolStripMenuItemAddFiles_Click);
            // 
            // toolStripMenuItemAddOpenFiles
            // 
            this.toolStripMenuItemAddOpenFiles.Name = "toolStripMenuItemAddOpenFiles";
            resources.ApplyResources(this.toolStripMenuItemAddOpenFiles, "toolStripMenuItemAddOpenFiles");
            this.toolStripMenuItemAddOpenFiles.Click += new System.EventHandler(this.toolStripMenuItemAddOpenFiles_Click);
            // 
            // toolStripMenuItemAddFolder
            // 
            this.toolStripMenuItemAddFolder.Name = "toolStripMenuItemAddFolder";
            resources.ApplyResources(this.toolStripMenuItemAddFolder, "toolStripMenuItemAddFolder");
            this.toolStripMenuItemAddFolder.Click += new System.EventHandler(this.buttonAddFilesFolder_Click);
            // 
            // toolStripMenuItemAddFolderIncludeSubfolders
            // 
            this.toolStripMenuItemAddFolderIncludeSubfolders.Name = "toolStripMenuItemAddFolderIncludeSubfolders";
            resources.ApplyResources(this.toolStripMenuItemAddFolderIncludeSubfolders, "toolStripMenuItemAddFolderIncludeSubfolders");
            this.toolStripMenuItemAddFolderIncludeSubfolders.Click += new System.EventHandler(this.buttonAddFilesIncludeSubsClick);
            // 
            // buttonCategories
            // 
            resources.ApplyResources(this.buttonCategories, "buttonCategories");
            this.buttonCategories.Name = "buttonCategories";
            this.buttonCategories.UseVisualStyleBackColor = true;
            this.buttonCategories.Click += new System.EventHandler(this.buttonCategories_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "pdf";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.Multiselect = true;
            // 
            // buttonOpen
            // 
            resources.ApplyResources(this.buttonOpen, "buttonOpen");
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonSaveAs
            // 
            resources.ApplyResources(this.buttonSaveAs, "buttonSaveAs");
            this.buttonSaveAs.Name = "buttonSaveAs";
            this.buttonSaveAs.UseVisualStyleBackColor = true;
            this.buttonSaveAs.Click += new System.EventHandler(this.buttonSaveAs_Click);
            // 
            // checkBoxUseRelativePaths
            // 
            resources.ApplyResources(this.checkBoxUseRelativePaths, "checkBoxUseRelativePaths");
            this.checkBoxUseRelativePaths.Name = "checkBoxUseRelativePaths";
            this.checkBoxUseRelativePaths.UseVisualStyleBackColor = true;
            this.checkBoxUseRelativePaths.CheckedChanged += new System.EventHandler(this.checkBoxUseRelativePaths_CheckedChanged);
            // 
            // labelCategories
            // 
            resources.ApplyResources(this.labelCategories, "labelCategories");
            this.labelCategories.Name = "labelCategories";
            // 
            // comboBoxCategories
            // 
            resources.ApplyResources(this.comboBoxCategories, "comboBoxCategories");
            this.comboBoxCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCategories.FormattingEnabled = true;
            this.comboBoxCategories.Items.AddRange(new object[] {
            resources.GetString("comboBoxCategories.Items"),
            resources.GetString("comboBoxCategories.Items1"),
            resources.GetString("comboBoxCategories.Items2")});
            this.comboBoxCategories.Name = "comboBoxCategories";
            this.comboBoxCategories.SelectedIndexChanged += new System.EventHandler(this.comboBoxCategories_SelectedIndexChanged);
            // 
            // checkBoxShowPaths
            // 
            resources.ApplyResources(this.checkBoxShowPaths, "checkBoxShowPaths");
            this.checkBoxShowPaths.Name = "checkBoxShowPaths";
            this.checkBoxShowPaths.UseVisualStyleBackColor = true;
            this.checkBoxShowPaths.CheckedChanged += new System.EventHandler(this.checkBoxShowPaths_CheckedChanged);
            // 
            // DialogPageSet
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxShowPaths);
            this.Controls.Add(this.buttonCategories);
            this.Controls.Add(this.buttonAddFiles);
            this.Controls.Add(this.comboBoxCategories);
            this.Controls.Add(this.labelCategories);
            this.Controls.Add(this.listViewFiles);
            this.Controls.Add(this.checkBoxUseRelativePaths);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonSaveAs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogPageSet";
            this.Load += new System.EventHandler(this.OnRecategorizeFromAttachments);
            this.Controls.SetChildIndex(this.buttonSaveAs, 0);
            this.Controls.SetChildIndex(this.buttonDelete, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.buttonSave, 0);
            this.Controls.SetChildIndex(this.buttonOpen, 0);
            this.Controls.SetChildIndex(this.checkBoxUseRelativePaths, 0);
            this.Controls.SetChildIndex(this.listViewFiles, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelCategories, 0);
            this.Controls.SetChildIndex(this.comboBoxCategories, 0);
            this.Controls.SetChildIndex(this.buttonAddFiles, 0);
            this.Controls.SetChildIndex(this.buttonCategories, 0);
            this.Controls.SetChildIndex(this.checkBoxShowPaths, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.contextMenuStripAddFiles.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Methods 
    } // class DialogPageSet
} // namespace Mirilix.Framework.Tabs.PageSet
