/*
 * Runs a modal dialog in which the user builds an ordered list of documents for a batch operation
 * and sets an even/odd filter, an orientation filter and a page range for each one. ShowDialog
 * loads clones of the caller's items into the list view and may open the file picker first. On OK
 * it writes the list view's items back into the caller's list and updates the selected index.
 * Documents can come from picked files, from documents already open in the application, or from
 * the Sets dock tab, and each route drops packages and the protected documents that the handler
 * rejects. RefreshDisplay posts DoRefreshDisplay to the UI thread, where it copies the current
 * item's settings into the controls and sets button states. The bDoPageRangeEvent flag stops the
 * change events raised during that sync from writing back into the item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Utilities.GUI;
using System.Collections;
using DradeZa;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.DMS;
using System.IO;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;

using Bd = DradeZa.Dom2;

namespace Mirilix.Framework.Dialogs.PagesManagement {
    public class DialogPageRange : DialogPageManBase {

            /// <summary>
            /// True only while DoRefreshDisplay sets combo boxes and radio buttons from code. Every
            /// change handler checks it and does nothing, so copying an item into the controls
            /// never writes back into the item and never starts another refresh.
            /// </summary>
            private bool bDoPageRangeEvent;
            /// <summary>
            /// The batch name appears in the window title and in the protected-file and read-only
            /// warnings.
            /// </summary>
            private string strBatchName;
            /// <summary>
            /// Called for each document that is security-enabled or archive-locked. If it returns
            /// false, the document is left out of the list, and the file-adding routes also show a
            /// warning.
            /// </summary>
            private HandlerDocumentRetBool handlerDocumentRetBool;
            /// <summary>
            /// Passed unchanged to DMSManager.Open when picked file paths are opened.
            /// </summary>
            private bool combineAlways;

            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.GroupBox groupBoxPageFilter;
            private System.Windows.Forms.ComboBox comboBoxPageOrientation;
            private System.Windows.Forms.ComboBox comboBoxEvenOdd;
            private System.Windows.Forms.Label labelPageRotate;
            private System.Windows.Forms.GroupBox groupBoxPageRange;
            private System.Windows.Forms.GroupBox groupBoxInsertFiles;
            private System.Windows.Forms.Button buttonAddFiles;
            private System.Windows.Forms.ListView listViewInsertFiles;
            private System.Windows.Forms.ColumnHeader columnHeaderFile;
            private System.Windows.Forms.ColumnHeader columnHeaderPath;
            private System.Windows.Forms.ColumnHeader columnHeaderPages;
            private System.Windows.Forms.OpenFileDialog openFileDialog;
            private System.Windows.Forms.Button buttonDelete;
            private System.Windows.Forms.Button buttonDown;
            private System.Windows.Forms.Button buttonUp;
            private System.Windows.Forms.Button buttonSort;
            private System.Windows.Forms.ContextMenuStrip contextMenuStripSort;
            private System.Windows.Forms.ToolStripMenuItem filenameToolStripMenuItem;
            private System.Windows.Forms.ToolStripMenuItem fullPathToolStripMenuItem;
            private System.Windows.Forms.ToolStripMenuItem dateToolStripMenuItem;
            private System.Windows.Forms.ToolStripMenuItem byStartPageToolStripMenuItem;
            private System.Windows.Forms.ToolStripMenuItem byEndPageToolStripMenuItem;
            private System.Windows.Forms.Button buttonAddOpenFiles;
            private System.Windows.Forms.Button buttonAddSet;

            /// <summary>
            /// Form widths in pixels, chosen in ShowDialog by screen DPI: 580 at 96 DPI, 600
            /// otherwise. Each is applied only when the primary screen's working area is at least
            /// that wide. Otherwise the form keeps its resource width.
            /// </summary>
            private int DEFAULT_SCREEN_SCALED_WIDTH = 600;
            private int DEFAULT_LOCAL_SCALED_WIDTH = 580;

            /// <summary>
            /// Resets the batch name and the sync flag, then builds the controls and wires their
            /// event handlers.
            /// </summary>
            public DialogPageRange(){
                
                strBatchName = "";
                bDoPageRangeEvent = false;

                InitializeComponent();
            }

            /// <summary>
            /// Returns true only when the user confirms with OK. listPageRanges is in/out: the
            /// dialog works on clones, so Cancel leaves the caller's items untouched, and OK
            /// replaces the list's contents with the edited items. index picks the item selected on
            /// entry and must be a valid position when the list is not empty. bInsertFiles shows
            /// the file picker before the dialog when no open documents or sets can be added;
            /// cancelling that picker returns false without showing the dialog. bDisableAdvanced
            /// shows the selected-pages and current-view radio buttons and widens the allowed page
            /// ranges.
            /// </summary>
            internal bool ShowDialog(IWin32Window owner, Documents documents, List<PageRangeDocItem> listPageRanges,
                ref int index, bool bInsertFiles, string strBatchName, bool bDisableAdvanced, bool bRequiresSave,
                HandlerDocumentRetBool handlerDocumentRetBool, bool combineAlways) {

                try {
                    
                    // The sizing is wrapped in a try so that a failing screen or DPI query is only
                    // reported and the dialog still opens.
                    int width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;

                    // 96 is the standard Windows DPI, so this branch covers unscaled displays.
                    if (FormsUtil.ScreenDPI.Height == 96) {
                        if (width >= DEFAULT_LOCAL_SCALED_WIDTH)
                            this.Width = DEFAULT_LOCAL_SCALED_WIDTH;
                    } else {
                        if (width >= DEFAULT_SCREEN_SCALED_WIDTH)
                            this.Width = DEFAULT_SCREEN_SCALED_WIDTH;
                    }

                } catch (Exception ex) {
                    PDFUtil.Report.Err(ex);
                }

                // m_bRequiresSave controls the read-only and checkout checks in the file-adding
                // methods, and it also feeds the file dialog call in AddFiles.
                m_bRequiresSave = bRequiresSave;
                this.strBatchName = strBatchName;
                this.handlerDocumentRetBool = handlerDocumentRetBool;
                this.combineAlways = combineAlways;
                Text = Properties.Resources.StrBatch + " " + strBatchName;

                // Files opened by this dialog go into TmpDocuments. Later, a document is closed
                // only when its Documents collection is this one or, when deleted from the list,
                // is not the main collection, so documents the user already had open stay open.
                TmpDocuments = documents;

                bDoPageRangeEvent = false;
                
                labelPages.Visible = !bDisableAdvanced;
                radioButtonSelectedPages.Visible = bDisableAdvanced;
                radioButtonCurrentView.Visible = bDisableAdvanced;

                // The allowed page range flags are kept in the base class. CurrentPage and
                // CurrentView are allowed only when the radio buttons for them are shown.
                if (bDisableAdvanced) {
                    this.labelPages.Visible = false;
                    m_eAllowedPageRanges = PageRangeEnum.AllPages | PageRangeEnum.CurrentPage | 
                        PageRangeEnum.SelectedPages | PageRangeEnum.Custom | PageRangeEnum.CurrentView;
                }
                else {
                    this.labelPages.Visible = true;
                    m_eAllowedPageRanges = PageRangeEnum.AllPages | PageRangeEnum.SelectedPages | PageRangeEnum.Custom;
                }

                listViewInsertFiles.Items.Clear();
                // Clones are listed so that edits made in the dialog reach the caller only through
                // the copy-back on OK.
                foreach (PageRangeDocItem docItem in listPageRanges) {
                    listViewInsertFiles.Items.Add(docItem.Clone() as PageRangeDocItem);
                }

                // The && chain stops early: AddFiles is called only when neither the Add Open
                // Files nor the Add Set route has anything to offer. The method returns false only
                // if that picker produces no selection.
                if (bInsertFiles && !AddOpenFilesEnabled() && !AddSetEnabled() && !AddFiles(owner)) {
                    return false;
                }

                // Selecting the item does not run the handler by itself at this point, so it is
                // called directly to set CurrentDocItem and fill the page drop-down.
                if (listViewInsertFiles.Items.Count > 0) {
                    listViewInsertFiles.Items[index].Selected = true;
                    listViewInsertFiles_SelectedIndexChanged(null, null);
                }

                // ShowDialog(owner) is the Form overload and blocks until the dialog closes.
                if (ShowDialog(owner) == DialogResult.OK) {
                    listPageRanges.Clear();
                    foreach (PageRangeDocItem docItem in listViewInsertFiles.Items) {
                        listPageRanges.Add(docItem);
                    }
                    // index is replaced only when it no longer fits the edited list. For example,
                    // an index of 4 after the list shrank to 3 items becomes the index of the
                    // first selected item.
                    if (listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0) {
                        if (index > listPageRanges.Count - 1) {
                            index = listViewInsertFiles.SelectedItems[0].Index;
                        }
                        // Deselecting and emptying the list view detaches the items, which now
                        // belong to the caller's list, from this control. A ListViewItem can
                        // belong to only one ListView at a time.
                        listViewInsertFiles.SelectedItems[0].Selected = false;
                    }
                    listViewInsertFiles.Clear();
                    return true;
                }
                else {
                    // On cancel, the working items are discarded the same way, and the caller's
                    // list keeps its original objects.
                    if (listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0) {
                        listViewInsertFiles.SelectedItems[0].Selected = false;
                    }
                    listViewInsertFiles.Clear();
                }
                return false;
            }

            /// <summary>
            /// Resolves each path to a document and lists the ones that pass every check. An
            /// already open document, active or inactive, is reused; otherwise the file is opened
            /// into TmpDocuments, and a failed open skips the file. Returns true if at least one
            /// document was added.
            /// </summary>
            private bool AddOpenFiles(string[] strFiles) {

                // The password prompt handler is attached only for the duration of the opens, and
                // the finally block removes it. Removing a new delegate instance works because
                // delegates compare equal by target and method.
                TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
                try {

                    List<Document> documents = new List<Document>();

                    foreach (string strFile in strFiles) {
                        try {
                            // Reusing an open document avoids opening the same file twice. Such a
                            // document belongs to the main collection and is never closed here.
                            Document doc = Redline.Core.Documents.GetActiveAndInactiveDocument(strFile);
                            if (doc == null) {
                                Documents.DocumentOpenResultEnu docOpenResult;
                                doc = Redline.Core.DMSManager.Open(strFile, false, false, out docOpenResult, TmpDocuments, combineAlways);
                                if (docOpenResult != Documents.DocumentOpenResultEnu.Success) {
                                    continue;
                                }
                            }

                            // Protected or archive-locked documents need the handler's approval. A
                            // rejected one triggers a warning and is skipped.
                            if (doc.SecurityEnabled || doc.DocCatalog.PDFArchiveFormatIsLocked) {
                                if (!handlerDocumentRetBool(doc)) {

                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch, System.IO.Path.GetFileName(doc.FileName), strBatchName);
                                    DialogMessage dm = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sb.ToString());
                                    dm.ShowDialog();

                                    // The document is closed only if this dialog opened it into
                                    // TmpDocuments.
                                    if (doc.Documents == TmpDocuments) {
                                        TmpDocuments.Close(doc, false);
                                    }
                                    continue;
                                }
                            }

                            if (!doc.IsPackage) {

                                // The flag starts true, and the document is added while it stays
                                // true. It turns false only when a save is required, the document
                                // has no DMS document, and the file is marked read-only on disk;
                                // in that case the user is warned and a document opened here is
                                // closed.
                                bool bIsReadOnly = true;

                                try {
                                    if (m_bRequiresSave && doc.DMSDocument == null) {
                                        FileInfo fi = new FileInfo(doc.FileName);
                                        if (fi.IsReadOnly) {
                                            bIsReadOnly = false;

                                            StringBuilder sb = new StringBuilder();
                                            sb.AppendFormat(Properties.Resources.StrBatchFileReadonly, System.IO.Path.GetFileName(doc.FileName), strBatchName);
                                            DialogMessage dm = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sb.ToString());
                                            dm.ShowDialog();

                                            if (doc.Documents == TmpDocuments) {
                                                TmpDocuments.Close(doc, false);
                                            }
                                        }
                                    }
                                } catch (Exception) { }

                                if (bIsReadOnly) {
                                    documents.Add(doc);
                                }
                            }

                        } catch (PDFFileFormateException e) {
                            PDFUtil.Report.Err(e);
                            Redline.Core.DoErrorMessage(e.Message);
                        }
                    }

                    // Items are added only after the loop, so the list view gets only documents
                    // that passed every check, in the order of the input paths.
                    foreach (Document doc in documents) {
                        listViewInsertFiles.Items.Add(new PageRangeDocItem(doc, null, 0));
                    }

                    return documents.Count > 0;

                } finally {
                    TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
                }
            }

            /// <summary>
            /// DMS variant of the method above. A document already open under the remote path has
            /// its checkout state updated from the DMS record; otherwise the local copy is opened
            /// into TmpDocuments along with its DMS record. There is no read-only check here, and a
            /// rejected protected document has its checkout released as unmodified before it is
            /// closed.
            /// </summary>
            private bool AddOpenFiles(List<ADMSDocument> dmsdocuments) {

                TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
                try {

                    List<Document> documents = new List<Document>();

                    foreach (ADMSDocument dmsDoc in dmsdocuments) {
                        try {
                            Document doc = Redline.Core.Documents[dmsDoc.RemoteFilePath];
                            if (doc == null) {
                                Documents.DocumentOpenResultEnu docOpenResult;
                                doc = TmpDocuments.Open(dmsDoc.LocalFileName, false, out docOpenResult, false, dmsDoc);
                                if (docOpenResult != Documents.DocumentOpenResultEnu.Success)
                                    continue;
                            }
                            else
                                doc.DMSDocument.UpdateCheckOut(dmsDoc);

                            if (doc.SecurityEnabled || doc.DocCatalog.PDFArchiveFormatIsLocked) {
                                if (!handlerDocumentRetBool(doc)) {

                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch, System.IO.Path.GetFileName(doc.FileName), strBatchName);
                                    DialogMessage dm = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sb.ToString());
                                    dm.ShowDialog();

                                    if (doc.Documents == TmpDocuments) {
                                        // The checkout is released before the close, while the
                                        // document still exists, and only for documents this
                                        // dialog opened.
                                        if (doc.DMSDocument != null) doc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                                        TmpDocuments.Close(doc, false);
                                    }

                                    continue;
                                }
                            }

                            if (!doc.IsPackage) {
                                documents.Add(doc);
                            }

                        } catch (PDFFileFormateException e) {
                            PDFUtil.Report.Err(e);
                            Redline.Core.DoErrorMessage(e.Message);
                        }
                    }

                    foreach (Document doc in documents) {
                        listViewInsertFiles.Items.Add(new PageRangeDocItem(doc, null, 0));
                    }

                    return documents.Count > 0;
                }
                finally {
                    TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
                }
            }

            /// <summary>
            /// Shows the DMS open-files dialog first. OK adds the chosen DMS documents, and Retry
            /// falls back to the standard multi-select file dialog. Returns true whenever a
            /// selection was made, even if every file was then skipped. Any other result returns
            /// false.
            /// </summary>
            private bool AddFiles(IWin32Window owner) {
                List<ADMSDocument> dmsdocuments;

				DialogResult ret = Redline.Core.DMSManager.OpenFilesDialog(null, !m_bRequiresSave, true, false, false, DMSFileFilterType.PDF, out dmsdocuments);
				switch (ret) {
					case DialogResult.OK:
						AddOpenFiles(dmsdocuments);
                        return true;
                    
                    case DialogResult.Retry:
                        if (this.openFileDialog.ShowDialog(owner) == DialogResult.OK) {
                            AddOpenFiles(this.openFileDialog.FileNames);
                            return true;
                        }
                        break;
                }

			    return false;
            }

            /// <summary>
            /// BeginInvoke queues the refresh, so it runs after the current event handler returns
            /// and all selection changes are in place. Before the handle exists nothing happens,
            /// and the Load handler refreshes once the handle is ready.
            /// </summary>
            protected override void RefreshDisplay() {
                if(this.IsHandleCreated)
                    this.BeginInvoke(new Handler(DoRefreshDisplay));
            }

            /// <summary>
            /// True only when exactly one item is selected; with several selected, the page range
            /// controls are disabled.
            /// </summary>
            protected override bool DocItemSelected {
                get { return listViewInsertFiles.SelectedItems.Count == 1; }
            }

            /// <summary>
            /// Copies the current item's filters and range type into the controls, then sets the
            /// enabled state of the list, filter and OK buttons from the item count and selection.
            /// The whole body is skipped while a sync is already running.
            /// </summary>
            private void DoRefreshDisplay() {
                if (!bDoPageRangeEvent) {
                    try {
                        UpdatePageRangeText();

                        ListView.SelectedListViewItemCollection sic = listViewInsertFiles.SelectedItems;

                        // check button states
                        if (listViewInsertFiles.Items.Count > 0) {
                            // The flag is set before any SelectedIndex or Checked assignment
                            // because each raises a change event that would otherwise write into
                            // CurrentDocItem.
                            bDoPageRangeEvent = true;

                            // The combo index order is 0 All, 1 Even, 2 Odd. It must match
                            // comboBoxEvenOdd_SelectedIndexChanged and the order of the items
                            // added in InitializeComponent.
                            switch (CurrentDocItem.PageRangeFilter) {
                                case PageRangeDocItem.PageRangeFilterEnum.All:
                                default:
                                    comboBoxEvenOdd.SelectedIndex = 0;
                                    break;

                                case PageRangeDocItem.PageRangeFilterEnum.Even:
                                    comboBoxEvenOdd.SelectedIndex = 1;
                                    break;

                                case PageRangeDocItem.PageRangeFilterEnum.Odd:
                                    comboBoxEvenOdd.SelectedIndex = 2;
                                    break;
                            }

                            // CurrentView is shown only when its radio button is visible.
                            // Otherwise, and for every other range type, the selected-pages button
                            // is checked.
                            switch (CurrentDocItem.PageRangeType) {

                                case PageRangeEnum.CurrentView:
                                    if (radioButtonCurrentView.Visible) {
                                        radioButtonCurrentView.Checked = true;
                                    } else {
                                        radioButtonSelectedPages.Checked = true;
                                    }
                                    break;

                                default:
                                    radioButtonSelectedPages.Checked = true;
                                    break;
                            }

                            // The orientation index order is 0 Landscape, 1 Portrait, 2 Both,
                            // matching comboBoxPageOrientation_SelectedIndexChanged. Any unknown
                            // value shows as Both.
                            switch (CurrentDocItem.PageRangeFilterSize) {
                                case PageRangeDocItem.PageRangeFilterSizeEnum.Landscape:
                                    comboBoxPageOrientation.SelectedIndex = 0;
                                    break;

                                case PageRangeDocItem.PageRangeFilterSizeEnum.Portrait:
                                    comboBoxPageOrientation.SelectedIndex = 1;
                                    break;

                                case PageRangeDocItem.PageRangeFilterSizeEnum.Both:
                                default:
                                    comboBoxPageOrientation.SelectedIndex = 2;
                                    break;
                            }

                            // Updates the item's row text so the list shows the new settings.
                            CurrentDocItem.RefreshDisplay();
                            listViewInsertFiles.Refresh();
                        }

                        if (sic.Count > 0) {
                            buttonDelete.Enabled = true;

                            // With one item selected, Down is disabled on the last row and Up on
                            // the first. For example, in a 3-item list with index 2 selected, only
                            // Up stays enabled.
                            if (sic.Count == 1) {
                                buttonDown.Enabled = (sic[0] != listViewInsertFiles.Items[listViewInsertFiles.Items.Count - 1]);
                                buttonUp.Enabled = (sic[0] != listViewInsertFiles.Items[0]);

                                groupBoxPageFilter.Enabled = true;
                                groupBoxPageRange.Enabled = true;
                                radioButtonSelectedPages.Enabled = ((sic[0] as PageRangeDocItem).SelectedPages != null);
                            }
                            else {
                                // With several items selected, Up depends on the top selected row
                                // and Down on the bottom one. The filter and range groups are
                                // disabled because those settings apply to one item at a time.
                                if (sic[0].Index > 0) {
                                    buttonUp.Enabled = true;
                                } else {
                                    buttonUp.Enabled = false;
                                }

                                if (sic[sic.Count - 1].Index < listViewInsertFiles.Items.Count - 1) {
                                    buttonDown.Enabled = true;
                                } else {
                                    buttonDown.Enabled = false;
                                }
                                groupBoxPageFilter.Enabled = false;
                                groupBoxPageRange.Enabled = false;
                                radioButtonSelectedPages.Enabled = false;
                            }
                        } else {
                            buttonDelete.Enabled = false;
                            buttonDown.Enabled = false;
                            buttonUp.Enabled = false;

                            groupBoxPageFilter.Enabled = false;
                            radioButtonSelectedPages.Enabled = false;
                            groupBoxPageRange.Enabled = false;
                        }

                        // enable dialog OK button
                        if (listViewInsertFiles.Items.Count > 0){
                            buttonSort.Enabled = true;
                            buttonOK.Enabled = true;
                        } else {
                            buttonSort.Enabled = false;
                            buttonOK.Enabled = false;
                        }

                        // Add Open Files is disabled when nothing is left to add, but Add Set is
                        // hidden entirely when no set has documents.
                        this.buttonAddOpenFiles.Enabled = AddOpenFilesEnabled();
                        this.buttonAddSet.Visible = AddSetEnabled();

                    }
                    finally {
                        // The flag is cleared in finally so that an exception during the sync
                        // cannot leave every change handler ignored.
                        bDoPageRangeEvent = false;
                    }
                }

            }

            /// <summary>
            /// Returns true only when the "Sets" dock tab is loaded and reports that it has
            /// documents.
            /// </summary>
            private bool AddSetEnabled() {

				if(Redline.Core.DockTabs.IsLoaded("Sets")) {
					DockTabPageSet dockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
					return dockTabPageSet.HasDocuments;
				}

				return false;
            }

            /// <summary>
            /// After adding files, the first row is selected when nothing is selected, so the
            /// filter controls show a real item.
            /// </summary>
            private void buttonAddFiles_Click(object sender, EventArgs e) {
                AddFiles(this);
                if (listViewInsertFiles.Items.Count > 0 && listViewInsertFiles.SelectedItems.Count == 0) {
                    listViewInsertFiles.Items[0].Selected = true;
                    listViewInsertFiles_SelectedIndexChanged(null, null);
                }
            }

            /// <summary>
            /// Called by the ListView and also directly with null arguments after code changes the
            /// selection. It sets CurrentDocItem to the first selected item, refreshes the base
            /// class page drop-down, then queues a display refresh.
            /// </summary>
            private void listViewInsertFiles_SelectedIndexChanged(object sender, EventArgs e) {
                if (!bDoPageRangeEvent && listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0) {
                    CurrentDocItem = listViewInsertFiles.SelectedItems[0] as PageRangeDocItem;
                    buttonDelete.Enabled = CurrentDocItem.Index > 0;
                    IList pages = CurrentDocItem.Pages;
                }
                UpdatePagesDropDown();
                RefreshDisplay();
            }

            /// <summary>
            /// Writes the chosen filter into the current item. It does nothing during a sync or
            /// when no item is current.
            /// </summary>
            private void comboBoxEvenOdd_SelectedIndexChanged(object sender, EventArgs e) {
                if (!bDoPageRangeEvent && CurrentDocItem != null) {

                    switch (comboBoxEvenOdd.SelectedIndex) {
                        case 0:
                            CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.All;
                            break;

                        case 1:
                            CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Even;
                            break;

                        case 2:
                            CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Odd;
                            break;
                    }

                    RefreshDisplay();
                }
            }

            /// <summary>
            /// Same as the even/odd handler, using the orientation index order 0 Landscape, 1
            /// Portrait, 2 Both.
            /// </summary>
            private void comboBoxPageOrientation_SelectedIndexChanged(object sender, EventArgs e) {
                if (!bDoPageRangeEvent && CurrentDocItem != null) {

                    switch (comboBoxPageOrientation.SelectedIndex) {
                        case 0:
                            CurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Landscape;
                            break;

                        case 1:
                            CurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Portrait;
                            break;

                        case 2:
                            CurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Both;
                            break;
                    }

                    RefreshDisplay();
                }
            }

            /// <summary>
            /// The radio state is not stored here. Only the display is refreshed, and the base
            /// class reads the controls when it updates the range.
            /// </summary>
            private void radioButtonSelectedPages_CheckedChanged(object sender, EventArgs e) {
                if (!bDoPageRangeEvent && CurrentDocItem != null) {
                    RefreshDisplay();
                }
            }

            /// <summary>
            /// The sort key is a static property on PageRangeDocItem, so it is used in every
            /// comparison of those items, not just in this dialog. The items are copied out, sorted
            /// with their own comparison, and re-added in the new order. List.Sort does not keep
            /// the order of items that compare equal.
            /// </summary>
            private void SortBy(PageRangeDocItem.SortByEnum sortBy) {

                PageRangeDocItem.SortPageItemsBy = sortBy;
                
                List<PageRangeDocItem> sortedList = new List<PageRangeDocItem>();
                foreach (PageRangeDocItem prdoc in listViewInsertFiles.Items) {
                    sortedList.Add(prdoc);
                }
                sortedList.Sort();
                // The list view is emptied before re-adding because an item cannot be added while
                // it still belongs to a list.
                listViewInsertFiles.Items.Clear();
                foreach (PageRangeDocItem prdoc in sortedList) {
                    listViewInsertFiles.Items.Add(prdoc);
                }
                listViewInsertFiles.Focus();
            }

            private void filenameToolStripMenuItem_Click(object sender, EventArgs e) {
                SortBy(PageRangeDocItem.SortByEnum.Name);
            }

            private void fullpathToolStripMenuItem_Click(object sender, EventArgs e) {
                SortBy(PageRangeDocItem.SortByEnum.Path);
            }

            private void dateToolStripMenuItem_Click(object sender, EventArgs e) {
                SortBy(PageRangeDocItem.SortByEnum.Date);
            }

            private void byStartPageToolStripMenuItem_Click(object sender, EventArgs e) {
                SortBy(PageRangeDocItem.SortByEnum.StartPage);
            }

            private void byEndPageToolStripMenuItem_Click(object sender, EventArgs e) {
                SortBy(PageRangeDocItem.SortByEnum.EndPage);
            }

            /// <summary>
            /// The button is a child of groupBoxInsertFiles, so its location is converted to screen
            /// coordinates through the group box. The menu opens at the button's right edge.
            /// </summary>
            private void buttonSort_Click(object sender, EventArgs e) {
                this.contextMenuStripSort.Show(groupBoxInsertFiles.PointToScreen(new System.Drawing.Point(
                    this.buttonSort.Location.X + this.buttonSort.Size.Width,
                    this.buttonSort.Location.Y)));

                RefreshDisplay();
            }

            /// <summary>
            /// Moves each selected row up by one place; a row already at the top stays put. Rows
            /// are handled from top to bottom so that a moved row does not pass over a selected row
            /// above it.
            /// </summary>
            private void buttonUp_Click(object sender, EventArgs e) {
                ListView.SelectedListViewItemCollection sic = listViewInsertFiles.SelectedItems;
                if (sic.Count > 0) {
                    for (int i = 0; i < sic.Count; i++) {
                        int index = sic[i].Index;
                        if (index > 0) {
                            ListViewItem lvi = listViewInsertFiles.Items[index];
                            listViewInsertFiles.Items.Remove(lvi);
                            listViewInsertFiles.Items.Insert(--index, lvi);
                        }
                    }
                }
                listViewInsertFiles.Focus();
				RefreshDisplay();
            }

            /// <summary>
            /// Mirror of buttonUp_Click. Rows are handled from bottom to top for the same reason,
            /// and the last row stays put.
            /// </summary>
            private void buttonDown_Click(object sender, EventArgs e) {
                ListView.SelectedListViewItemCollection sic = listViewInsertFiles.SelectedItems;
                if (sic.Count > 0) {
                    for (int i = sic.Count - 1; i >= 0; i--) {
                        int index = sic[i].Index;
                        if (index < listViewInsertFiles.Items.Count - 1) {
                            ListViewItem lvi = listViewInsertFiles.Items[index];
                            listViewInsertFiles.Items.Remove(lvi);
                            listViewInsertFiles.Items.Insert(++index, lvi);
                        }
                    }
                }
                listViewInsertFiles.Focus();
				RefreshDisplay();
            }

            /// <summary>
            /// Removes the selected rows and closes their documents unless the main document
            /// collection owns them, releasing any DMS checkout as unmodified first. Then it
            /// selects the row at the old position of the last removed item, clamped to the new
            /// end. For example, deleting rows 3 and 4 of five gives 4, clamped to 2; deleting
            /// every row gives -1, and nothing is selected.
            /// </summary>
            private void buttonDelete_Click(object sender, EventArgs e) {
                if (listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0) {
                    ListView.SelectedListViewItemCollection sic = listViewInsertFiles.SelectedItems;
                    int selectedIndex = sic[sic.Count - 1].Index;
                    foreach (ListViewItem lvi in sic) {
                        PageRangeDocItem docItem = lvi as PageRangeDocItem;
                        listViewInsertFiles.Items.Remove(lvi);

                        // Casting both sides to object forces a reference comparison, so any ==
                        // operator defined on Documents is not used.
                        if ((object)docItem.Document.Documents != (object)Redline.Core.Documents) {
                            if (docItem.Document.DMSDocument != null) docItem.Document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                            docItem.Document.Documents.Close(docItem.Document, false);
                        }
                    }
                    if (selectedIndex > listViewInsertFiles.Items.Count - 1) {
                        selectedIndex = listViewInsertFiles.Items.Count - 1;
                    }
                    if (selectedIndex >= 0) {
                        listViewInsertFiles.Items[selectedIndex].Selected = true;
                        listViewInsertFiles_SelectedIndexChanged(null, null);
                    }
                }
                RefreshDisplay();
            }

            /// <summary>
            /// The Delete key does the same as the delete button.
            /// </summary>
            private void OnInsertFilesKeyUp(object sender, KeyEventArgs e) {
                if (e.KeyCode == Keys.Delete) {
                    buttonDelete_Click(null, null);
                }
            }

            /// <summary>
            /// Places the sort, up, down and delete buttons beside the list view, and sizes the
            /// columns, before the first refresh.
            /// </summary>
            private void DialogPageRange_Load(object sender, EventArgs e) {
                FormsUtil.LayoutVerticalButtons(this.listViewInsertFiles, new Button[] {
                    this.buttonSort,
                    this.buttonUp,
                    this.buttonDown,
                    this.buttonDelete});

                FormsUtil.LayoutListViewColumns(this.listViewInsertFiles);

                RefreshDisplay();
            }

            /// <summary>
            /// Adds documents that are open in the application and pass the same filters as
            /// AddOpenFilesEnabled. If a save is required and a DMS document is not editable, it
            /// first tries an automatic checkout. The button is disabled while this runs, and the
            /// finally block re-enables it and refreshes right away instead of queuing.
            /// </summary>
            private void OnAddOpenDocs(object sender, EventArgs e) {
                try {
                    this.buttonAddOpenFiles.Enabled = false;

                    List<Document> documents = Redline.Core.GetDocuments();
                    foreach (Document doc in documents) {

                        if (doc.SecurityEnabled || doc.DocCatalog.PDFArchiveFormatIsLocked) {
                            if (!handlerDocumentRetBool(doc)) {
                                continue;
                            }
                        }

                        // Documents that cannot be saved remotely, and packages, are never
                        // offered.
                        if (! doc.DocSecurityFlags.CanSaveRemote || doc.IsPackage) {
                            continue;
                        }

                        // When a save is required, a DMS document is skipped if it is neither
                        // available nor editable without checkout.
                        if( m_bRequiresSave && doc.DMSDocument != null ){
                            if( !doc.DMSDocument.IsAvailable(false) && !doc.DMSDocument.CanEdit(false)) {
                                continue;
                            }
                        }

                        // Documents are matched by a case-insensitive comparison of each item's
                        // FileName with the document's LocalFileName, so a file already in the
                        // list is not added again.
                        bool bFound = false;
                        foreach (PageRangeDocItem lvi in listViewInsertFiles.Items) {
                            if (String.Compare(lvi.FileName, doc.LocalFileName, true) == 0) {
                                bFound = true;
                                break;
                            }
                        }

                        if (!bFound) {
                            bool isAutoCheckout = false;
                            // If the automatic checkout fails, an error is shown. isAutoCheckout
                            // is set after the attempt either way, so whether the document is
                            // added then depends on CanEdit(true).
                            if (doc.DMSDocument!=null && !doc.DMSDocument.CanEdit(true) && m_bRequiresSave) { // see if we would want this after checking it out
                                if( !doc.DMSDocument.AutomatedCheckout(-1)) { // try to check it out we abort it if it fails
                                    string strMessage = String.Format(Properties.Resources.StrCannotCheckOutFileForEdits, Redline.Core.DMSManager.GetFileName(doc.DMSDocument.FileNameOnly));
                                    Redline.Core.DoErrorMessage(strMessage);
                                }
                                isAutoCheckout = true;
                            }

                            // The document is added if it has no DMS document, is editable, or no
                            // save is required.
                            if (doc.DMSDocument == null || doc.DMSDocument.CanEdit(isAutoCheckout) || !m_bRequiresSave) {
                                listViewInsertFiles.Items.Add(new PageRangeDocItem(doc, null, 0));
                            }
                        }
                    }

                    // Selects the first row when nothing is selected, so the controls show an
                    // item.
                    if (listViewInsertFiles.Items.Count > 0 && listViewInsertFiles.SelectedItems.Count == 0) {
                        listViewInsertFiles.Items[0].Selected = true;
                        listViewInsertFiles_SelectedIndexChanged(null, null);
                    }
                } finally {
                    buttonAddOpenFiles.Enabled = true;
                    DoRefreshDisplay();
                }
            }

            /// <summary>
            /// Runs the same filter chain as OnAddOpenDocs over the main document collection,
            /// without the checkout step. Returns true as soon as one document that passes is not
            /// yet listed, and false for a missing or empty collection.
            /// </summary>
            private bool AddOpenFilesEnabled() {
                if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0) {
                    return false;
                }
                
                foreach (Document doc in Redline.Core.Documents) {

                    if (doc.SecurityEnabled || doc.DocCatalog.PDFArchiveFormatIsLocked) {
                        if (!handlerDocumentRetBool(doc)) {
                            continue;
                        }
                    }

                    if ( !doc.DocSecurityFlags.CanSaveRemote || doc.IsPackage) {
                        continue;
                    }

                    if (m_bRequiresSave && doc.DMSDocument != null) {
                        if (!doc.DMSDocument.IsAvailable(false) && !doc.DMSDocument.CanEdit(false)) {
                            continue;
                        }
                    }

                    bool bFound = false;
                    foreach (PageRangeDocItem lvi in listViewInsertFiles.Items) {
                        if (0 == String.Compare(lvi.FileName, doc.LocalFileName, true)) {
                            bFound = true;
                            break;
                        }
                    }

                    if (!bFound) {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Replaces the whole list with the documents of the current set in the Sets tab. Items
            /// rejected by the protection handler, packages, and documents that cannot be saved
            /// remotely are left out. Clones are added so the set's own items are not moved into
            /// this list view. Removed items are not closed, and the first row is selected
            /// afterwards.
            /// </summary>
            private void AddSetClick(object sender, EventArgs e) {

                DockTabPageSet dockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
			    if(dockTabPageSet != null) {
				    PageSetBEXFile derivedPageSetBEXFile = dockTabPageSet.PageSetBEXFile;
				    if(derivedPageSetBEXFile != null) {
					    List<PageRangeDocItem> pageRangeDocItems = derivedPageSetBEXFile.GetPageRangeDocItems(false);
                        this.listViewInsertFiles.Items.Clear();

                        foreach (PageRangeDocItem item in pageRangeDocItems) {
                            Document doc = item.Document;

                            if (doc.SecurityEnabled || doc.DocCatalog.PDFArchiveFormatIsLocked) {
                                if (!handlerDocumentRetBool(doc)) {
                                    continue;
                                }
                            }

                            if (!doc.DocSecurityFlags.CanSaveRemote || doc.IsPackage) {
                                continue;
                            }

                            this.listViewInsertFiles.Items.Add(item.Clone() as PageRangeDocItem);
                        }
				    }
			    }

                if (listViewInsertFiles.Items.Count > 0) {
                    listViewInsertFiles.Items[0].Selected = true;
                    listViewInsertFiles_SelectedIndexChanged(null, null);
                }
                RefreshDisplay();
            }

            /// <summary>
            /// Disposes the components container, which owns the sort context menu, then lets the
            /// base class dispose the rest.
            /// </summary>
            protected override void Dispose(bool disposing) {
                if (disposing && components != null) {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Creates the controls, loads text and layout from the form's resources, and wires
            /// every event handler, including the base class radio buttons, page controls and
            /// OK/Cancel buttons. The combo items must stay in the index orders that the filter
            /// switches expect. Each SetChildIndex(…, 0) call brings a control to the front, so
            /// controls listed later sit on top of earlier ones.
            /// </summary>
            private void InitializeComponent() {
                this.components = new System.ComponentModel.Container();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageRange));
                this.groupBoxPageFilter = new System.Windows.Forms.GroupBox();
                this.comboBoxPageOrientation = new System.Windows.Forms.ComboBox();
                this.comboBoxEvenOdd = new System.Windows.Forms.ComboBox();
                this.labelPageRotate = new System.Windows.Forms.Label();
                this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
                this.groupBoxInsertFiles = new System.Windows.Forms.GroupBox();
                this.buttonAddSet = new System.Windows.Forms.Button();
                this.buttonAddOpenFiles = new System.Windows.Forms.Button();
                this.buttonDelete = new System.Windows.Forms.Button();
                this.buttonDown = new System.Windows.Forms.Button();
                this.buttonUp = new System.Windows.Forms.Button();
                this.buttonSort = new System.Windows.Forms.Button();
                this.buttonAddFiles = new System.Windows.Forms.Button();
                this.listViewInsertFiles = new System.Windows.Forms.ListView();
                this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
                this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
                this.columnHeaderPages = new System.Windows.Forms.ColumnHeader();
                this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
                this.contextMenuStripSort = new System.Windows.Forms.ContextMenuStrip(this.components);
                this.filenameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.fullPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.dateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.byStartPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.byEndPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.groupBoxPageFilter.SuspendLayout();
                this.groupBoxInsertFiles.SuspendLayout();
                this.contextMenuStripSort.SuspendLayout();
                this.SuspendLayout();

                resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
                this.radioButtonSelectedPages.CheckedChanged += new System.EventHandler(this.radioButtonSelectedPages_CheckedChanged);

                resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");

                resources.ApplyResources(this.labelPagesOf, "labelPagesOf");

                resources.ApplyResources(this.comboBoxPages, "comboBoxPages");

                resources.ApplyResources(this.labelPages, "labelPages");

                resources.ApplyResources(this.buttonOK, "buttonOK");

                resources.ApplyResources(this.buttonCancel, "buttonCancel");

                resources.ApplyResources(this.groupBoxPageFilter, "groupBoxPageFilter");
                this.groupBoxPageFilter.Controls.Add(this.comboBoxPageOrientation);
                this.groupBoxPageFilter.Controls.Add(this.comboBoxEvenOdd);
                this.groupBoxPageFilter.Controls.Add(this.labelPageRotate);
                this.groupBoxPageFilter.Name = "groupBoxPageFilter";
                this.groupBoxPageFilter.TabStop = false;

                this.comboBoxPageOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxPageOrientation.FormattingEnabled = true;
                this.comboBoxPageOrientation.Items.AddRange(new object[] {
                    resources.GetString("comboBoxPageOrientation.Items"),
                    resources.GetString("comboBoxPageOrientation.Items1"),
                    resources.GetString("comboBoxPageOrientation.Items2")});
                resources.ApplyResources(this.comboBoxPageOrientation, "comboBoxPageOrientation");
                this.comboBoxPageOrientation.Name = "comboBoxPageOrientation";
                this.comboBoxPageOrientation.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageOrientation_SelectedIndexChanged);

                this.comboBoxEvenOdd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxEvenOdd.FormattingEnabled = true;
                this.comboBoxEvenOdd.Items.AddRange(new object[] {
                    resources.GetString("comboBoxEvenOdd.Items"),
                    resources.GetString("comboBoxEvenOdd.Items1"),
                    resources.GetString("comboBoxEvenOdd.Items2")});
                resources.ApplyResources(this.comboBoxEvenOdd, "comboBoxEvenOdd");
                this.comboBoxEvenOdd.Name = "comboBoxEvenOdd";
                this.comboBoxEvenOdd.SelectedIndexChanged += new System.EventHandler(this.comboBoxEvenOdd_SelectedIndexChanged);

                resources.ApplyResources(this.labelPageRotate, "labelPageRotate");
                this.labelPageRotate.Name = "labelPageRotate";

                resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
                this.groupBoxPageRange.Name = "groupBoxPageRange";
                this.groupBoxPageRange.TabStop = false;

                resources.ApplyResources(this.groupBoxInsertFiles, "groupBoxInsertFiles");
                this.groupBoxInsertFiles.Controls.Add(this.buttonAddSet);
                this.groupBoxInsertFiles.Controls.Add(this.buttonAddOpenFiles);
                this.groupBoxInsertFiles.Controls.Add(this.buttonDelete);
                this.groupBoxInsertFiles.Controls.Add(this.buttonDown);
                this.groupBoxInsertFiles.Controls.Add(this.buttonUp);
                this.groupBoxInsertFiles.Controls.Add(this.buttonSort);
                this.groupBoxInsertFiles.Controls.Add(this.buttonAddFiles);
                this.groupBoxInsertFiles.Controls.Add(this.listViewInsertFiles);
                this.groupBoxInsertFiles.Name = "groupBoxInsertFiles";
                this.groupBoxInsertFiles.TabStop = false;

                resources.ApplyResources(this.buttonAddSet, "buttonAddSet");
                this.buttonAddSet.Name = "buttonAddSet";
                this.buttonAddSet.UseVisualStyleBackColor = true;
                this.buttonAddSet.Click += new System.EventHandler(this.AddSetClick);

                resources.ApplyResources(this.buttonAddOpenFiles, "buttonAddOpenFiles");
                this.buttonAddOpenFiles.Name = "buttonAddOpenFiles";
                this.buttonAddOpenFiles.UseVisualStyleBackColor = true;
                this.buttonAddOpenFiles.Click += new System.EventHandler(this.OnAddOpenDocs);

                resources.ApplyResources(this.buttonDelete, "buttonDelete");
                this.buttonDelete.Image = Properties.Resources.delete;
                this.buttonDelete.Name = "buttonDelete";
                this.buttonDelete.UseVisualStyleBackColor = true;
                this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);

                resources.ApplyResources(this.buttonDown, "buttonDown");
                this.buttonDown.Image = Properties.Resources.down;
                this.buttonDown.Name = "buttonDown";
                this.buttonDown.UseVisualStyleBackColor = true;
                this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);

                resources.ApplyResources(this.buttonUp, "buttonUp");
                this.buttonUp.Image = Properties.Resources.up;
                this.buttonUp.Name = "buttonUp";
                this.buttonUp.UseVisualStyleBackColor = true;
                this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);

                resources.ApplyResources(this.buttonSort, "buttonSort");
                this.buttonSort.Image = Properties.Resources.arrow_sort;
                this.buttonSort.Name = "buttonSort";
                this.buttonSort.UseVisualStyleBackColor = true;
                this.buttonSort.Click += new System.EventHandler(this.buttonSort_Click);

                resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
                this.buttonAddFiles.Name = "buttonAddFiles";
                this.buttonAddFiles.UseVisualStyleBackColor = true;
                this.buttonAddFiles.Click += new System.EventHandler(this.buttonAddFiles_Click);

                resources.ApplyResources(this.listViewInsertFiles, "listViewInsertFiles");
                this.listViewInsertFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                    this.columnHeaderFile,
                    this.columnHeaderPath,
                    this.columnHeaderPages});
                this.listViewInsertFiles.FullRowSelect = true;
                this.listViewInsertFiles.HideSelection = false;
                this.listViewInsertFiles.Name = "listViewInsertFiles";
                this.listViewInsertFiles.UseCompatibleStateImageBehavior = false;
                this.listViewInsertFiles.View = System.Windows.Forms.View.Details;
                this.listViewInsertFiles.SelectedIndexChanged += new System.EventHandler(this.listViewInsertFiles_SelectedIndexChanged);
                this.listViewInsertFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnInsertFilesKeyUp);

                resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");

                resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");

                resources.ApplyResources(this.columnHeaderPages, "columnHeaderPages");

                this.openFileDialog.DefaultExt = "pdf";
                resources.ApplyResources(this.openFileDialog, "openFileDialog");
                this.openFileDialog.Multiselect = true;

                this.contextMenuStripSort.ImageScalingSize = new System.Drawing.Size(0, 0);
                this.contextMenuStripSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.filenameToolStripMenuItem,
                    this.fullPathToolStripMenuItem,
                    this.dateToolStripMenuItem,
                    this.byStartPageToolStripMenuItem,
                    this.byEndPageToolStripMenuItem});
                this.contextMenuStripSort.Name = "contextMenuStripSort";
                this.contextMenuStripSort.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
                this.contextMenuStripSort.ShowImageMargin = false;
                resources.ApplyResources(this.contextMenuStripSort, "contextMenuStripSort");

                this.filenameToolStripMenuItem.Name = "filenameToolStripMenuItem";
                resources.ApplyResources(this.filenameToolStripMenuItem, "filenameToolStripMenuItem");
                this.filenameToolStripMenuItem.Click += new System.EventHandler(this.filenameToolStripMenuItem_Click);

                this.fullPathToolStripMenuItem.Name = "fullPathToolStripMenuItem";
                resources.ApplyResources(this.fullPathToolStripMenuItem, "fullPathToolStripMenuItem");
                this.fullPathToolStripMenuItem.Click += new System.EventHandler(this.fullpathToolStripMenuItem_Click);

                this.dateToolStripMenuItem.Name = "dateToolStripMenuItem";
                resources.ApplyResources(this.dateToolStripMenuItem, "dateToolStripMenuItem");
                this.dateToolStripMenuItem.Click += new System.EventHandler(this.dateToolStripMenuItem_Click);

                this.byStartPageToolStripMenuItem.Name = "byStartPageToolStripMenuItem";
                resources.ApplyResources(this.byStartPageToolStripMenuItem, "byStartPageToolStripMenuItem");
                this.byStartPageToolStripMenuItem.Click += new System.EventHandler(this.byStartPageToolStripMenuItem_Click);

                this.byEndPageToolStripMenuItem.Name = "byEndPageToolStripMenuItem";
                resources.ApplyResources(this.byEndPageToolStripMenuItem, "byEndPageToolStripMenuItem");
                this.byEndPageToolStripMenuItem.Click += new System.EventHandler(this.byEndPageToolStripMenuItem_Click);

                resources.ApplyResources(this, "$this");
                this.Controls.Add(this.groupBoxInsertFiles);
                this.Controls.Add(this.groupBoxPageFilter);
                this.Controls.Add(this.groupBoxPageRange);
                this.Name = "DialogPageRange";
                this.Load += new System.EventHandler(this.DialogPageRange_Load);
                this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
                this.Controls.SetChildIndex(this.buttonOK, 0);
                this.Controls.SetChildIndex(this.buttonCancel, 0);
                this.Controls.SetChildIndex(this.groupBoxPageFilter, 0);
                this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
                this.Controls.SetChildIndex(this.groupBoxInsertFiles, 0);
                this.Controls.SetChildIndex(this.labelPagesOf, 0);
                this.Controls.SetChildIndex(this.comboBoxPages, 0);
                this.Controls.SetChildIndex(this.labelPages, 0);
                this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
                this.groupBoxPageFilter.ResumeLayout(false);
                this.groupBoxInsertFiles.ResumeLayout(false);
                this.groupBoxInsertFiles.PerformLayout();
                this.contextMenuStripSort.ResumeLayout(false);
                this.ResumeLayout(false);
            }
    }
}
