/*
 * Edits a page set file in a dialog. SetFile copies the file's sort options, relative-path flag,
 * file list and addendum settings into the controls and the pending fields, and the user changes
 * them through the list, the combo boxes and an advanced-options dialog. UpdateUI recomputes
 * button states after each change, and for two of the sort-by choices it also forces the pending
 * addendum field. OptionsChanged compares the controls and pending fields with the file.
 * FileCheckOut checks the file out, writes the dialog state into it and rolls the options back if
 * adding files is cancelled; the OK, Open, Save and Save As buttons all go through it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using DradeZa.Util;
using DradeZa;
using Redline.Interfaces;
using System.IO;
using Mirilix.Framework.DMS;
using Mirilix.Properties;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Performance;

namespace Mirilix.Framework.Tabs.PageSet
{
    public class DialogPageSet : Mirilix.Framework.Dialogs.Dialog
    {
        /// <summary>
        /// The page set being edited. It stays null until SetFile runs, and the handlers read it,
        /// so SetFile must be called before the user can interact with the dialog.
        /// </summary>
        private PageSetBEXFile m_oFile = null;
        /// <summary>
        /// True only while SetFile fills the controls. Setting the combo boxes and check box raises
        /// their changed events, and this flag makes UpdateUI ignore them until everything is
        /// loaded.
        /// </summary>
        private bool m_bSuppressChangedEvent = false;
        /// <summary>
        /// The four pending addendum values start from the file in SetFile and change in
        /// AdvancedOptions (the field also changes in UpdateUI). OptionsChanged compares them with
        /// the file, and FileCheckOut writes them into it.
        /// </summary>
        private string m_sAddendumPropertyKey;
        private PageSetBEXFile.AddendumFieldType m_eAddendumFieldType;
        private PageSetBEXFile.PreviousRevisionAction m_ePreviousRevisionActionValue;
        private PageSetBEXFile.AddendumAction m_eAddendumActionValue;

        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.ColumnHeader columnHeaderFileName;
        private System.Windows.Forms.Button buttonAddOpenFiles;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.Windows.Forms.ComboBox comboBoxSortType;
        private System.Windows.Forms.Label labelSortType;
        private System.Windows.Forms.ComboBox comboBoxSortBy;
        private System.Windows.Forms.Label labelSortBy;
        /// <summary>
        /// Local multi-select picker. DoFileOpen uses it only when the document-management dialog
        /// returns Retry.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonSaveAs;
        private System.Windows.Forms.CheckBox checkBoxUseRelativePaths;

        public DialogPageSet()
        {
            // The parameterless constructor leaves the dialog without a file, so a caller has to
            // follow it with SetFile.
            m_oFile = null; //We are setting this for the designer
            InitializeComponent();
        }

        internal void SetFile(PageSetBEXFile oFile)
        {
            // The try/finally clears the flag even if loading throws, so later events are not
            // silenced for good.
            m_bSuppressChangedEvent = true;
            try
            {
                m_oFile = oFile;
                //Set up the sort options
                switch (m_oFile.SortBy)
                {
                    // PageLabelOnly and any unrecognised value both map to index 0. The index
                    // order 0, 1, 2 must stay the same as in UpdateUI, OptionsChanged,
                    // AdvancedOptions and FileCheckOut.
                    case PageSetBEXFile.PageSortBy.PageLabelOnly:
                    default:
                        comboBoxSortBy.SelectedIndex = 0;
                        break;
                    case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                        comboBoxSortBy.SelectedIndex = 1;
                        break;
                    case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                        comboBoxSortBy.SelectedIndex = 2;
                        break;
                }
                
                // Index order is AlphaNumericDescending 0, AlphaNumericAscending 1,
                // NumericDescending 2, NumericAscending 3, and unknown values fall back to 0.
                // OptionsChanged and FileCheckOut use the same mapping.
                switch( m_oFile.SortType )
                {
                    case PageSetBEXFile.PageSortType.AlphaNumericDescending:
                    default:
                        comboBoxSortType.SelectedIndex = 0;
                        break;
                    case PageSetBEXFile.PageSortType.AlphaNumericAscending:
                        comboBoxSortType.SelectedIndex = 1;
                        break;
                    case PageSetBEXFile.PageSortType.NumericDescending:
                        comboBoxSortType.SelectedIndex = 2;
                        break;
                    case PageSetBEXFile.PageSortType.NumericAscending:
                        comboBoxSortType.SelectedIndex = 3;
                        break;
                }

                // This is set before the items are added so that GetListViewName picks relative or
                // full display names to match the file.
                checkBoxUseRelativePaths.Checked = m_oFile.UseRelativePaths;
                listViewFiles.Items.Clear();
                foreach (string sFilePath in m_oFile.Files)
                {
                    // Each item's Name (its key) holds the stored path, which is used for
                    // duplicate checks and for saving. Its Text holds the display name.
                    listViewFiles.Items.Add(sFilePath, GetListViewName(sFilePath), -1);
                }

                // Ascending Sorting makes every later Sort call order the items by their displayed
                // text, not by the stored path.
                listViewFiles.Sorting = SortOrder.Ascending;
                listViewFiles.Sort();

                // The pending addendum values are copied only after the combo boxes are set,
                // because the suppressed events must not touch them.
                m_sAddendumPropertyKey = m_oFile.AddendumKey;
                m_eAddendumFieldType = m_oFile.AddendumField;
                m_ePreviousRevisionActionValue = m_oFile.PreviousRevisionActionValueWDefualt;
                m_eAddendumActionValue = m_oFile.AddendumActionValueWDefault;

                this.Text = Resources.StrPageSet + " : " + m_oFile.DisplayFileName;
            }
            finally
            {
                m_bSuppressChangedEvent = false;
            }

            // This runs after suppression ends, so with sort-by index 0 or 2 it replaces the
            // addendum field just loaded with PageLabel or FileName. Index 1 keeps the loaded
            // value.
            UpdateUI();
        }

        /// <summary>
        /// Gets the correct display name for a file item.  Handles the case for document package attachments.
        /// </summary>
        private string GetListViewName(string filePath)
        {
            // The path is first converted to its document-management display form, and only that
            // form is made relative when the check box is on.
            filePath = Redline.Core.DMSManager.GetDisplayFilePath(filePath);
            if ( checkBoxUseRelativePaths.Checked )
            {
                return m_oFile.GetRelativePath(filePath);
            }
            return filePath;
        }

        /// <summary>
        /// Updates all of the friendly names
        /// </summary>
        private void UpdateListViewItems()
        {
            //Refresh list view items
            foreach (ListViewItem item in listViewFiles.Items)
            {
                // The key (Name) never changes, so display names can be rebuilt from it at any
                // time, for example after the relative-path box is toggled or after a save.
                item.Text = GetListViewName(item.Name);
            }
        }

        private void UpdateUI()
        {
            // Skipped while SetFile is loading. SetFile then calls it once at the end, so button
            // states are computed on complete data.
            if (!m_bSuppressChangedEvent)
            {
                //Add open button
                buttonAddOpenFiles.Enabled = OpenFilesEnabled();

                //Add delete button
                buttonDelete.Enabled = listViewFiles.SelectedItems.Count > 0;

                //Save button
                buttonSave.Enabled = m_oFile.IsDirty() || OptionsChanged();

                //Mode
                switch (comboBoxSortBy.SelectedIndex)
                {
                    // Sort-by index 0 forces the addendum field to PageLabel and index 2 forces
                    // FileName. Index 1 leaves it to the advanced dialog, which is told about that
                    // case in AdvancedOptions.
                    case 0:
                        m_eAddendumFieldType = PageSetBEXFile.AddendumFieldType.PageLabel;
                        break;
                    case 2:
                        m_eAddendumFieldType = PageSetBEXFile.AddendumFieldType.FileName;
                        break;
                }
            }
        }

        private void ListViewFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Adds local paths and returns true if at least one was new. For three paths with one
        /// already listed, it shows one warning, adds two items and returns true.
        /// </summary>
        private bool AddFileItems(string[] filesToOpen)
        {
            int iNewFileCount = 0;
            foreach (string fileName in filesToOpen)
            {
                try
                {
                    // The duplicate check uses the item key, which is the stored path rather than
                    // the display text.
                    if (listViewFiles.Items.ContainsKey(fileName))
                    {
                        //Show message about duplicated file
                        StringBuilder message = new StringBuilder();
                        message.AppendFormat(Resources.StrTheFileIsAlreadyInList, Path.GetFileName(fileName));
                        DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, message.ToString());
                        dialog.ShowDialog();
                        continue;
                    }

                    listViewFiles.Items.Add(fileName, GetListViewName(fileName), -1);
                    iNewFileCount++;
                }
                catch (PDFFileFormateException ex)
                {
                    PDFUtil.Report.Err(ex);
                    Redline.Core.DoErrorMessage(ex.Message);
                }
            }

            //Sort the list view
            listViewFiles.Sort();

            return iNewFileCount > 0;
        }

        /// <summary>
        /// Same as the path overload, but keyed on each document's RemoteFilePath so that
        /// document-management items are stored by their remote path.
        /// </summary>
        private bool AddFileItems(List<Mirilix.Framework.DMS.ADMSDocument> addDocs)
        {
            int iNewFileCount = 0;
            foreach (ADMSDocument doc in addDocs)
            {
                try
                {
                    if (listViewFiles.Items.ContainsKey(doc.RemoteFilePath))
                    {
                        //Show message about duplicated file
                        StringBuilder message = new StringBuilder();
                        message.AppendFormat(Resources.StrTheFileIsAlreadyInList, Path.GetFileName(doc.RemoteFilePath));
                        DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, message.ToString());
                        dialog.ShowDialog();
                        continue;
                    }

                    listViewFiles.Items.Add(doc.RemoteFilePath, GetListViewName(doc.RemoteFilePath), -1);
                    iNewFileCount++;
                }
                catch (PDFFileFormateException ex)
                {
                    PDFUtil.Report.Err(ex);
                    Redline.Core.DoErrorMessage(ex.Message);
                }
            }

            //Sort the list view
            listViewFiles.Sort();

            return iNewFileCount > 0;
        }

        /// <summary>
        /// Adds every open document that passes the same filter as OpenFilesEnabled and is not
        /// already listed. The two loops must stay in step, or the button could be enabled and then
        /// add nothing.
        /// </summary>
        private void addOpenFiles(object sender, EventArgs e)
        {
            List<Document> documents = Redline.Core.GetDocuments();
            foreach (Document doc in documents)
            {
                // Documents that cannot be saved remotely, already have a RemoteDocument, are new,
                // or are packages or package attachments are skipped.
                if (!doc.DocSecurityFlags.CanSaveAsRemote || doc.RemoteDocument != null || doc.IsNew || doc.IsPackage || doc.IsPackageAttachment)
                {
                    //The document is NOT a RPX or the file is not
                    //linked with a remote document.
                    continue;
                }
                else
                {
                    //Verify the file is not already in the list
                    bool bFoundMatch = false;
                    foreach (ListViewItem item in listViewFiles.Items)
                    {
                        // The document's identity is its DMS remote path when DMSDocument is set,
                        // otherwise its local FileName. The comparison ignores case, so "A.pdf"
                        // matches "a.PDF".
                        if (doc.DMSDocument != null)
                        {
                            if (String.Compare(item.Name, doc.DMSDocument.RemoteFilePath, true) == 0)
                            {
                                bFoundMatch = true;
                                break;
                            }
                        }
                        else
                        {
                            if (String.Compare(item.Name, doc.FileName, true) == 0)
                            {
                                bFoundMatch = true;
                                break;
                            }
                        }
                    }

                    if (!bFoundMatch)
                    {
                        if (doc.DMSDocument != null)
                        {
                            listViewFiles.Items.Add(doc.DMSDocument.RemoteFilePath, GetListViewName(doc.DMSDocument.RemoteFilePath), -1);
                        }
                        else
                        {
                            listViewFiles.Items.Add(doc.FileName, GetListViewName(doc.FileName), -1);
                        }
                    }
                }
            }
            listViewFiles.Sort();
            UpdateUI();
            // Focus goes back to the list so Delete works at once on what was added.
            listViewFiles.Focus();
        }

        /// <summary>
        /// Returns true as soon as one open document passes the filter and is missing from the
        /// list. It returns false when there is no core, no document collection or no open
        /// documents.
        /// </summary>
        private bool OpenFilesEnabled()
        {
            if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
            {
                return false;
            }

            foreach (Document doc in Redline.Core.Documents)
            {
                if (!doc.DocSecurityFlags.CanSaveAsRemote || doc.RemoteDocument != null || doc.IsNew || doc.IsPackage || doc.IsPackageAttachment)
                {
                    //The document is NOT a RPX or the file is not
                    //linked with a remote document.
                    continue;
                }

                //Verify the file is not already in the list
                bool bFoundMatch = false;
                foreach (ListViewItem item in listViewFiles.Items)
                {
                    if (doc.DMSDocument != null)
                    {
                        if (String.Compare(item.Name, doc.DMSDocument.RemoteFilePath, true) == 0)
                        {
                            bFoundMatch = true;
                            break;
                        }
                    }
                    else
                    {
                        if (String.Compare(item.Name, doc.FileName, true) == 0)
                        {
                            bFoundMatch = true;
                            break;
                        }
                    }
                }

                if (!bFoundMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// BeginInvoke queues DoFileOpen on the UI message loop, so this click handler returns
        /// before the file dialogs open.
        /// </summary>
        private void addFiles(object sender, EventArgs e)
        {
            //Delayed to make sure the our dialog closes
            this.BeginInvoke(new Handler(DoFileOpen));
        }

        private void DoFileOpen()
        { 
                List<Mirilix.Framework.DMS.ADMSDocument> docsToAdd = null;
                // A Retry result from the document-management dialog falls back to the local
                // picker below. Any other result adds nothing but still refreshes the buttons.
                DialogResult result = Redline.Core.DMSManager.OpenFilesDialog(PreferenceKeg.InitialOpenDirectory, true, true, false, false, Mirilix.Framework.DMS.DMSFileFilterType.PDF, out docsToAdd);
                switch (result)
                {
                    case DialogResult.OK:
                        if (docsToAdd != null)
                        {
                            AddFileItems(docsToAdd);
                        }
                        break;
                    case DialogResult.Retry:
                        openFileDialog.InitialDirectory = PreferenceKeg.InitialOpenDirectory;
                        if (openFileDialog.ShowDialog(Redline.Core.ParentControl) == DialogResult.OK)
                        {
                            AddFileItems(openFileDialog.FileNames);

                            //Only change initial open dir when user has hit open so that "open with Photoshop"
                            //command works. It should open Photoshop on image dir but still keep docs from where
                            //Mirilix was last opened.
                            string initialDir = Path.GetDirectoryName(openFileDialog.FileName);
                            // The preference takes the folder of the first selected file, and only
                            // if that folder still exists.
                            if (Directory.Exists(initialDir))
                            {
                                PreferenceKeg.InitialOpenDirectory = initialDir;
                            }
                        }
                        break;
                }
            
            //must be called since we are taking the circle cross out of the picture
            UpdateUI();

            //Focus on file-list so we can delete files if we wish
            listViewFiles.Focus();
        }

        private void deleteSelectedFiles(object sender, EventArgs e)
        {
            // With no selection it does nothing, not even refresh the buttons.
            if (listViewFiles.SelectedItems.Count > 0)
            {
                //Make copy to avoid modifying selected item colection while its being enumerated
                List<ListViewItem> itemsToRemove = new List<ListViewItem>();
                foreach (ListViewItem item in listViewFiles.SelectedItems)
                {
                    itemsToRemove.Add(item);
                }

                //Remove selected items
                foreach (ListViewItem item in itemsToRemove)
                {
                    listViewFiles.Items.Remove(item);
                }

                // The list is re-sorted after removal, and UpdateUI then disables Delete and
                // re-checks Save, since the file list may now differ from the stored one.
                listViewFiles.Sort();
                UpdateUI();
            }
        }

        /// <summary>
        /// Sends the pending addendum values to the advanced dialog and copies them back only on
        /// OK, so Cancel keeps them. The UpdateUI call afterwards can still override the field:
        /// with sort-by index 2 a field chosen here becomes FileName again.
        /// </summary>
        private void AdvancedOptions(object sender, EventArgs e)
        {
            using (DialogPageSetAdvanced dialog = new DialogPageSetAdvanced())
            {
                // The second argument is true only for sort-by index 1, the one case where
                // UpdateUI does not force the addendum field.
                dialog.SetupAddendumField(m_eAddendumFieldType, (comboBoxSortBy.SelectedIndex == 1));
                dialog.AddendumKey = m_sAddendumPropertyKey;
                dialog.PreviousRevisionAction = m_ePreviousRevisionActionValue;
                dialog.AddendumAction = m_eAddendumActionValue;

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_sAddendumPropertyKey = dialog.AddendumKey;
                    m_eAddendumFieldType = dialog.AddendumField;
                    m_ePreviousRevisionActionValue = dialog.PreviousRevisionAction;
                    m_eAddendumActionValue = dialog.AddendumAction;
                }

                UpdateUI();

            }
        }

        /// <summary>
        /// Returns true at the first difference found. The checks run in this order: sort by, sort
        /// type, the four addendum values, relative paths, the file list, and finally the file's
        /// own dirty flag.
        /// </summary>
        private bool OptionsChanged()
        {
            //Mode
            switch (comboBoxSortBy.SelectedIndex)
            {
                // With no selection (SelectedIndex -1) the default branch applies, so the combo
                // box counts as PageLabelOnly.
                case 0:
                default:
                    if (m_oFile.SortBy != PageSetBEXFile.PageSortBy.PageLabelOnly)
                    {
                        return true;
                    }
                    break;
                case 1:
                    if (m_oFile.SortBy != PageSetBEXFile.PageSortBy.FileNamePageLabel)
                    {
                        return true;
                    }
                    break;
                case 2:
                    if (m_oFile.SortBy != PageSetBEXFile.PageSortBy.FileNamePageIndex)
                    {
                        return true;
                    }
                    break;
            }

            //Sort
            switch (comboBoxSortType.SelectedIndex)
            {
                case 0:
                default:
                    if (m_oFile.SortType != PageSetBEXFile.PageSortType.AlphaNumericDescending)
                    {
                        return true;
                    }
                    break;
                case 1:
                    if (m_oFile.SortType != PageSetBEXFile.PageSortType.AlphaNumericAscending)
                    {
                        return true;
                    }
                    break;
                case 2:
                    if (m_oFile.SortType != PageSetBEXFile.PageSortType.NumericDescending)
                    {
                        return true;
                    }
                    break;
                case 3:
                    if (m_oFile.SortType != PageSetBEXFile.PageSortType.NumericAscending)
                    {
                        return true;
                    }
                    break;
            }

            // Change in Set addendum Settings
            if (m_oFile.AddendumKey != m_sAddendumPropertyKey)
            {
                return true;
            }

            // Change in Set addendum Settings
            if (m_oFile.AddendumField != m_eAddendumFieldType)
            {
                return true;
            }

            // Change in Set addendum Settings
            if (m_oFile.PreviousRevisionActionValueWDefualt != m_ePreviousRevisionActionValue)
            {
                return true;
            }

            // Change in Set addendum Settings
            if (m_oFile.AddendumActionValueWDefault != m_eAddendumActionValue)
            {
                return true;
            }

            //Relative paths
            if (m_oFile.UseRelativePaths != checkBoxUseRelativePaths.Checked)
            {
                return true;
            }

            //Files
            List<String> oMyFiles = m_oFile.Files;
            // A different count means a change, and the lists are not compared one by one: 3
            // stored paths against 2 listed ones returns true.
            if (oMyFiles.Count != listViewFiles.Items.Count)
            {
                return true;
            }

            //Sort and compare
            oMyFiles.Sort();
            // Both lists are sorted so that order does not matter, then compared pair by pair
            // ignoring case. For example, stored "B.pdf", "a.pdf" and listed "A.PDF", "b.pdf" pair
            // as a/A and B/b, so no change is found.
            List<String> oNewFIles = new List<String>();
            for (int i = 0; i < listViewFiles.Items.Count; ++i)
            {
                oNewFIles.Add(listViewFiles.Items[i].Name);
            }
            oNewFIles.Sort();

            for (int i = 0; i < oNewFIles.Count; ++i)
            {
                if (!oMyFiles[i].Equals(oNewFIles[i], StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            //Nothing found within file, check dirty
            if (m_oFile.IsDirty())
            {
                return true;
            }

            //Nothing Found means we are the same as before
            return false;
        }

        /// <summary>
        /// Returns true when the caller may go on. If nothing has changed it returns true without
        /// checking out. It returns false after syncing a newer remote version (the form is
        /// reloaded), when check-out fails, or when the file add is cancelled.
        /// </summary>
        private bool FileCheckOut()
        {
            //Only check out if we need to proceed with save
            if (!OptionsChanged())
            {
                //No changes made, do not save
                return true;
            }

            //Check for updates
            if (m_oFile.CheckForUpdateDMS(false))
            {
                // The question is asked only when CheckForUpdateDMS(false) returns true. Yes calls
                // it again with true and reloads the dialog from the file, so unsaved dialog edits
                // are replaced.
                DialogQuestion dialog = new DialogQuestion();
                dialog.SetupQuestion(Resources.StrDeleteSettings, Resources.StrNewVersionFoundQuestion, DialogQuestion.DialogQuestionEnum.Yes_No);

                switch (dialog.ShowDialog(this))
                {
                    case DialogResult.Yes:
                        {
                            //Sync newest version
                            m_oFile.CheckForUpdateDMS(true);
                            //Refresh the UI
                            SetFile(m_oFile);
                            UpdateUI();

                            //Since the file has just been updated
                            //let the user know, the options are still there to update
                            //if it gets saved again
                            return false;
                        }
                    // Answering No keeps the file as it is and goes on to the check-out below,
                    // so the dialog's options are still written to the set.
                    case DialogResult.No:
                        //Keep the file as it is
                        break;
                }
            }

            //We should update
            if (!m_oFile.PreformCheckOutDMS())
            {
                // A modal form whose DialogResult is None stays open, so a failed check-out under
                // OK leaves the dialog up to show the message.
                DialogResult = DialogResult.None;
                string sMessage = string.Format(Resources.StrCannotCheckOutFileForEdits, Path.GetFileName(m_oFile.DMSRemoteFileName));
                DialogMessage message = new DialogMessage(DialogMessage.DialogMessageEnum.Err, sMessage);
                message.ShowDialog(this);
                return false;
            }

            //Save intial options
            PageSetBEXFile.PageSortBy eVal = m_oFile.SortBy;
            // This line and the one above save the file's current options before they are
            // overwritten, so the cancel branch below can restore them.
            PageSetBEXFile.PageSortType eType = m_oFile.SortType;
            string sAddendumPropertyKey = m_oFile.AddendumKey;
            PageSetBEXFile.AddendumFieldType eAddendumFieldType = m_oFile.AddendumField;
            PageSetBEXFile.PreviousRevisionAction ePreviousRevisionActionValue = m_oFile.PreviousRevisionActionValueWDefualt;
            PageSetBEXFile.AddendumAction eAddendumActionValue = m_oFile.AddendumActionValueWDefault;
            bool bUseRelative = m_oFile.UseRelativePaths;

            //Mode
            switch (comboBoxSortBy.SelectedIndex)
            {
                // The same index mapping as SetFile and OptionsChanged, here writing the controls
                // into the file.
                case 0:
                default:
                    m_oFile.SortBy = PageSetBEXFile.PageSortBy.PageLabelOnly;
                    break;
                case 1:
                    m_oFile.SortBy = PageSetBEXFile.PageSortBy.FileNamePageLabel;
                    break;
                case 2:
                    m_oFile.SortBy = PageSetBEXFile.PageSortBy.FileNamePageIndex;
                    break;
            }

            //Sort
            switch (comboBoxSortType.SelectedIndex )
            {
                case 0:
                default:
                    m_oFile.SortType =PageSetBEXFile.PageSortType.AlphaNumericDescending;
                    break;
                case 1:
                    m_oFile.SortType = PageSetBEXFile.PageSortType.AlphaNumericAscending;
                    break;
                case 2:
                    m_oFile.SortType = PageSetBEXFile.PageSortType.NumericDescending;
                    break;
                case 3:
                    m_oFile.SortType = PageSetBEXFile.PageSortType.NumericAscending;
                    break;
            }

            // Addendum Settings
            m_oFile.AddendumKey = m_sAddendumPropertyKey;
            // The pending addendum values are committed only here. Before this point they live
            // only in the dialog's fields.
            m_oFile.AddendumField = m_eAddendumFieldType;
            m_oFile.PreviousRevisionActionValueWDefualt = m_ePreviousRevisionActionValue;
            m_oFile.AddendumActionValueWDefault = m_eAddendumActionValue;
            m_oFile.UseRelativePaths = checkBoxUseRelativePaths.Checked;

            // Item keys are the stored paths, so the display-name setting does not change what is
            // written.
            List<String> oNewFIles = new List<String>();
            foreach (ListViewItem item in listViewFiles.Items)
            {
                oNewFIles.Add(item.Name);
            }
            // FileAddCancelled is read right after this call, so the two steps must stay together
            // in this order.
            m_oFile.SetValidFilesFromUI( oNewFIles );

            //Check for cancel
            if (m_oFile.FileAddCancelled)
            {
                //Set the initial options back
                m_oFile.SortBy = eVal;
                // Restores the seven option values saved above, and resets DialogResult so the
                // form stays open.
                m_oFile.SortType = eType;
                m_oFile.AddendumKey = sAddendumPropertyKey;
                m_oFile.AddendumField = eAddendumFieldType;
                m_oFile.PreviousRevisionActionValueWDefualt = ePreviousRevisionActionValue;
                m_oFile.AddendumActionValueWDefault = eAddendumActionValue;
                m_oFile.UseRelativePaths = bUseRelative;

                DialogResult = DialogResult.None;
                return false;
            }
            return true;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // When check-out fails or the file add is cancelled, FileCheckOut itself resets
            // DialogResult to None.
            FileCheckOut();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel releases the document-management check-out of the file.
            m_oFile.UndoCheckOutDMS();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (FileCheckOut())
            {
                // The docked tab is looked up by the key "Sets". If no tab of that type exists,
                // nothing is opened or saved, and UpdateUI in the save handlers still refreshes
                // the buttons.
                DockTabPageSet m_oPageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (m_oPageSetTab != null)
                {
                    if (m_oPageSetTab.PageSetOpen())
                    {
                        // When the open succeeds, the dialog is reloaded from m_oFile so that the
                        // controls match it.
                        SetFile(m_oFile);
                    }
                    UpdateUI();
                }
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (FileCheckOut())
            {
                DockTabPageSet m_oPageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (m_oPageSetTab != null)
                {
                    m_oPageSetTab.PageSetSave();
                    // Display names are rebuilt so that relative names match m_oFile after the
                    // save.
                    UpdateListViewItems();
                }
                UpdateUI();
            }
        }

        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            if (FileCheckOut())
            {
                DockTabPageSet m_oPageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (m_oPageSetTab != null)
                {
                    m_oPageSetTab.PageSetSaveAs();
                    // Rebuilt for the same reason after Save As.
                    UpdateListViewItems();
                }
                UpdateUI();
            }
        }

        private void comboBoxSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void comboBoxSortType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void listViewFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes the modifiers, so only a plain Delete matches. Shift+Delete does
            // not delete anything.
            Keys key = e.KeyData;
            switch (key)
            {
                case Keys.Delete:
                    deleteSelectedFiles(sender, e);
                    break;
            }
        }

        private void checkBoxUseRelativePaths_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the display names for the new setting. UpdateUI then re-checks Save,
            // because UseRelativePaths is part of OptionsChanged.
            UpdateListViewItems();
            UpdateUI();
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base class
        /// finish.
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
        /// Creates and wires the controls, including Click handlers on the base class's buttonOK
        /// and buttonCancel. The combo items come from resources in a fixed order, 3 for sort-by
        /// and 4 for sort-type, which must match the index mapping used elsewhere. The
        /// SetChildIndex calls fix the controls' z-order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageSet));
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.buttonAddOpenFiles = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.comboBoxSortType = new System.Windows.Forms.ComboBox();
            this.labelSortType = new System.Windows.Forms.Label();
            this.comboBoxSortBy = new System.Windows.Forms.ComboBox();
            this.labelSortBy = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonSaveAs = new System.Windows.Forms.Button();
            this.checkBoxUseRelativePaths = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOk_Click);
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
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.SelectedIndexChanged += new System.EventHandler(this.ListViewFiles_SelectedIndexChanged);
            this.listViewFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewFiles_KeyDown);
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
            // 
            // buttonAddOpenFiles
            // 
            resources.ApplyResources(this.buttonAddOpenFiles, "buttonAddOpenFiles");
            this.buttonAddOpenFiles.Name = "buttonAddOpenFiles";
            this.buttonAddOpenFiles.UseVisualStyleBackColor = true;
            this.buttonAddOpenFiles.Click += new System.EventHandler(this.addOpenFiles);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.addFiles);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.deleteSelectedFiles);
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
            this.buttonAdvanced.Click += new System.EventHandler(this.AdvancedOptions);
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
            this.comboBoxSortType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSortType_SelectedIndexChanged);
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
            this.comboBoxSortBy.SelectedIndexChanged += new System.EventHandler(this.comboBoxSortBy_SelectedIndexChanged);
            // 
            // labelSortBy
            // 
            resources.ApplyResources(this.labelSortBy, "labelSortBy");
            this.labelSortBy.Name = "labelSortBy";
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
            // DialogPageSet
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.listViewFiles);
            this.Controls.Add(this.buttonAddOpenFiles);
            this.Controls.Add(this.checkBoxUseRelativePaths);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonSaveAs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogPageSet";
            this.Controls.SetChildIndex(this.buttonSaveAs, 0);
            this.Controls.SetChildIndex(this.buttonDelete, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.buttonSave, 0);
            this.Controls.SetChildIndex(this.buttonOpen, 0);
            this.Controls.SetChildIndex(this.checkBoxUseRelativePaths, 0);
            this.Controls.SetChildIndex(this.buttonAddOpenFiles, 0);
            this.Controls.SetChildIndex(this.listViewFiles, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
