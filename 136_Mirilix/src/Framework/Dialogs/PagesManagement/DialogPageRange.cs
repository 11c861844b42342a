/*
 * Shows a modal dialog where the user builds an ordered list of PDF documents and, for each one,
 * picks a page range, an even/odd filter and an orientation filter. DoDialogShow loads clones of
 * the caller's items into the list view. It can prompt for files first, then shows the form and on
 * OK writes the list back to the caller's collection. Documents enter the list from the DMS or
 * local file pickers, from documents already open in the editor, or from the "Sets" dock tab. Each
 * source applies similar protection, read-only and package checks. Control changes write into
 * CurrentDocItem, and ProcessRefresh pushes the item's state back into the controls; the shared
 * _bUpdateInProgress flag keeps those two directions from feeding each other.
 */
namespace Mirilix.Framework.Dialogs.PagesManagement {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DradeZa;
	using DradeZa.Util;
    using DradeZa.Dependencies;
    using Mirilix.Framework;
	using Mirilix.Framework.DMS;
	using Mirilix.Framework.Tabs;
	using Mirilix.Framework.Tabs.PageSet;
	using Mirilix.Utilities.GUI.Support;
	using Resources = Mirilix.Properties.Resources;

    /// <summary>
    /// Summary description for DialogPageRange.
    /// </summary>
    public class DialogPageRange : DialogPageManBase {
		/// <summary>
		/// Set while ProcessRefresh copies CurrentDocItem into the controls. The combo handlers and
		/// the selection handler check it so that programmatic SelectedIndex changes are not
		/// written back into the item.
		/// </summary>
		private bool _bUpdateInProgress;
		/// <summary>
		/// Kind of batch operation, shown in the window title and passed into the protected-file
		/// and read-only warning messages.
		/// </summary>
		private string _sInsertedFileType;
		/// <summary>
		/// Called for documents with security restrictions or a locked archive format; a false
		/// result keeps that document out of the list.
		/// </summary>
		private HandlerDocumentRetBool _ProtectedDocDelegate;
		/// <summary>
		/// Passed unchanged to the DMS open call in AddLocalFileInfos.
		/// </summary>
		private bool _bFromPrintCollate;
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

		//405400
		//used to scale dialog size on mac
		private int iBaseWindowWidth = 600;
		/// <summary>
		/// Candidate dialog widths chosen by DoDialogShow from the screen DPI; the width is applied
		/// only when the primary screen's working area is at least that wide.
		/// </summary>
		private int iScaledWindowWidth = 580;
        #region DialogPageRange
        /// <summary>
        /// Empty file type and a cleared update flag; DoDialogShow overwrites both before the
        /// dialog is shown.
        /// </summary>
        public DialogPageRange() {
            _sInsertedFileType = "";
            _bUpdateInProgress = false;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only when the user confirms with OK. selectedDocItemIndex must be a valid
        /// index into pageRangeDocItemCollection whenever the list is non-empty, because it is
        /// selected before showing. When true, the caller's collection has been rewritten from the
        /// list, and selectedDocItemIndex may have been moved onto the selected item. In insert
        /// mode with nothing addable from open files or a page set, a file picker runs first, and
        /// cancelling it returns false without showing the dialog.
        /// </summary>
        internal bool DoDialogShow(IWin32Window owner, Documents documents, List<PageRangeDocItem> pageRangeDocItemCollection, ref int selectedDocItemIndex, bool bInsertMode, string sInsertedFileType, bool bShowCurrentView, bool bRequiresSave, HandlerDocumentRetBool ProtectedDocDelegate, bool bFromPrintCollate)
		{
			//405400
			try
			{
				//hard scaling this for apple users to avoid sizing issues
				int iPrimaryScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
				// A vertical DPI of 96 corresponds to 100% display scaling and 120 to 125%; other
				// scalings keep the designer width.
				bool bWindows100Percent = Mirilix.Utilities.GUI.Support.FormsUtil.ScreenDPI.Height == 96;
				bool bWindows125Percent = Mirilix.Utilities.GUI.Support.FormsUtil.ScreenDPI.Height == 120;
				//There's other issues with 150% on windows, but probably a good idea to scale other people down like on mac
				if (bWindows100Percent || bWindows125Percent)
				{
					// At 100% the width becomes 580 and at 125% it becomes 600. For example, a
					// 1366-pixel-wide working area at 96 DPI gets a 580-pixel dialog, while a
					// 500-pixel-wide area keeps the designer width.
					int iScalingFactor = bWindows100Percent ? iScaledWindowWidth : iBaseWindowWidth;

					//make sure the dialog isn't wider than the user desktop during scaling
					if (iPrimaryScreenWidth >= iScalingFactor)
                        this.Width = iScalingFactor;
				}
			}
			catch (Exception ex)
			{
				// A failure while resizing is only reported, and setup continues with the current
				// width.
				PDFUtil.Report.Err(ex);
			}
			//End 405400

			m_bRequiresSave = bRequiresSave;
			// These values are read later by the add and refresh paths, so they must be stored
			// before any files are added at the insert-mode step below.
			_sInsertedFileType = sInsertedFileType;
			_ProtectedDocDelegate = ProtectedDocDelegate;
			_bFromPrintCollate = bFromPrintCollate;

			// For example, a file type of "Insert" gives a title of StrBatch followed by "
			// Insert".
			this.Text = Resources.StrBatch + " " + sInsertedFileType;
			TmpDocuments = documents;
			_bUpdateInProgress = false;

			labelPages.Visible = !bShowCurrentView;
			radioButtonSelectedPages.Visible = bShowCurrentView;
			radioButtonCurrentView.Visible = bShowCurrentView;

			// The current-view choice is offered only when the caller asks for it, and CurrentPage
			// is allowed only in that mode.
			if (bShowCurrentView) {
				labelPages.Visible = false;
				m_eAllowedPageRanges = PageRangeEnum.AllPages | PageRangeEnum.CurrentPage | PageRangeEnum.SelectedPages | PageRangeEnum.Custom | PageRangeEnum.CurrentView;
			}
			else {
				labelPages.Visible = true;
				m_eAllowedPageRanges = PageRangeEnum.AllPages | PageRangeEnum.SelectedPages | PageRangeEnum.Custom;
			}

			// The list holds clones, so edits made while the dialog is open do not reach the
			// caller's items unless the user presses OK.
			listViewInsertFiles.Items.Clear();
			foreach (PageRangeDocItem pageRangeDocItem in pageRangeDocItemCollection) {
				listViewInsertFiles.Items.Add((ListViewItem) pageRangeDocItem.Clone() as PageRangeDocItem);
			}

			// Short-circuit order matters: the file picker runs only in insert mode and only when
			// neither open editor documents nor page-set documents could be added through their
			// buttons.
			if (bInsertMode && !_CanAddOpenFiles() && !_CanAddPageSetFiles() && !AddFiles(owner))
				return false;

			// Selecting the caller's index and calling the selection handler directly sets
			// CurrentDocItem before the form first refreshes.
			if (listViewInsertFiles.Items.Count > 0) {
				this.listViewInsertFiles.Items[selectedDocItemIndex].Selected = true;
				listViewInsertFiles_SelectedIndexChanged(null, null);
			}

			// On OK, each list item is removed from the caller's collection and then appended, in
			// list order. Items the list shares with the collection therefore end up after any
			// others, and new items are added at the end.
			if (this.ShowDialog(owner) == DialogResult.OK) {
				//314452 - add the documents that have been moved to the end into the list so they aren't
				//destroyed below
				//(later there may be a reason to keep the entire list intact, but for now just add back the items that will be disposed below)
				foreach (PageRangeDocItem pageRangeDocItem in listViewInsertFiles.Items) {
					pageRangeDocItemCollection.Remove(pageRangeDocItem);
				}
				foreach (PageRangeDocItem pageRangeDocItem in listViewInsertFiles.Items) {
					pageRangeDocItemCollection.Add(pageRangeDocItem);
				}
				//314452 - end

				if (listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0) {
					// The caller's index is replaced by the selected item's list index only when
					// it now points past the end of the rewritten collection.
					if (selectedDocItemIndex > pageRangeDocItemCollection.Count - 1)
						selectedDocItemIndex = listViewInsertFiles.SelectedItems[0].Index;

                    listViewInsertFiles.SelectedItems[0].Selected = false;
				}

				// ListView.Clear drops items and columns, so the list view is left empty after the
				// dialog returns on either path.
				listViewInsertFiles.Clear();
				return true;
			}
			else {
				if (listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0)
                    listViewInsertFiles.SelectedItems[0].Selected = false;

                listViewInsertFiles.Clear();
				return false;
			}
        }

		/// <summary>
		/// Resolves each picked path to a Document and appends a new item for every accepted one.
		/// Returns true when at least one file was added. Per-file format errors are shown and
		/// skipped, so one bad file does not stop the rest.
		/// </summary>
		private bool AddLocalFileInfos(string[] Files) {
			// The password prompt handler is attached only while files are opened here and is
			// detached in the finally block, even on error.
			TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			try {
				List<Document> FilesToAdd = new List<Document>();

				//add the documents that are either: opened in the editor, opened in other instance of redline, or found in an unopened document lookup
				foreach (String file in Files) {
					Document doc;
					try {
						// A document already open anywhere is reused rather than opened again;
						// only when none is found is the file opened into the temporary
						// collection.
						doc = Redline.Core.Documents.GetActiveAndInactiveDocument(file);
						if (doc == null) {
							Documents.DocumentOpenResultEnu result;
							// Any result other than Success skips the file without a message here.
							doc = Redline.Core.DMSManager.Open(file, false, false, out result, TmpDocuments, _bFromPrintCollate);
							if (result != Documents.DocumentOpenResultEnu.Success)
								continue;
						}

						//Eventually when we open a document using a remote document, ProtectedDocDelegate will
						//be NULL and we will have to find a different way to determine the protected document
						//type.
						if (doc.DocSecurityFlags.HasRestrictionsNoDMS || doc.DocCatalog.PDFArchiveFormatIsLocked) {
							// When the delegate refuses a protected document, the user is warned.
							// The document is closed only if this dialog opened it into
							// TmpDocuments, so documents owned by the editor stay open.
							if (!_ProtectedDocDelegate(doc)) {
								//Protected doc, but can open as readonly, but our operation only works on readonly docs if we are SAVING!!
								System.Text.StringBuilder sBuild = new System.Text.StringBuilder();
								sBuild.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch, System.IO.Path.GetFileName(doc.FileName), _sInsertedFileType);
								DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sBuild.ToString());
								dialog.ShowDialog();
								if (doc.Documents == TmpDocuments)
									TmpDocuments.Close(doc, false);
								continue;
							}
						}

						// Packages are skipped silently and produce no item.
						if (!doc.IsPackage) {
							//trying not to attach a readonly document to an insert/append operation (which will be saved)
							bool bAddFile = true;
							try {
								// Only when a save will follow, and only for non-DMS documents: a
								// read-only file on disk is rejected with a warning. Any exception
								// from the file check leaves the file accepted.
								if (m_bRequiresSave && doc.DMSDocument == null && new System.IO.FileInfo(doc.FileName).IsReadOnly) {
									bAddFile = false;
									System.Text.StringBuilder sBuild = new System.Text.StringBuilder();
									sBuild.AppendFormat(Properties.Resources.StrBatchFileReadonly, System.IO.Path.GetFileName(doc.FileName), _sInsertedFileType);
									DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sBuild.ToString());
									dialog.ShowDialog();
									if (doc.Documents == TmpDocuments)
										TmpDocuments.Close(doc, false);
								}
							}
							catch (Exception) {
								//trap everything and give the benefit of the doubt and assume document is fine
							}

							if (bAddFile)
								FilesToAdd.Add(doc);
						}
					}
					catch (PDFFileFormateException ex) {
						// The exception is both reported and shown to the user, then the loop
						// moves on to the next file.
						PDFUtil.Report.Err(ex);
						Redline.Core.DoErrorMessage(ex.Message);
					}
				}

				//if the file wasn't currently opened in the editor or dms - create the new pagerange item objects for it
				foreach (Document doc in FilesToAdd)
					listViewInsertFiles.Items.Add(new PageRangeDocItem(doc, null, 0));

				// Items were appended in the order of the picked paths, after any items already in
				// the list.
				return FilesToAdd.Count > 0;
			}
			finally {
				// Detaching with a new delegate instance works because delegate removal matches on
				// target and method.
				TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			}
		}

		/// <summary>
		/// Same flow as AddLocalFileInfos for documents chosen in the DMS picker. A document
		/// already open is matched by its remote path and has its check-out updated from the newly
		/// picked entry. Otherwise the local copy is opened into TmpDocuments with the DMS entry
		/// attached. There is no read-only check here.
		/// </summary>
		private bool AddRemoteDocumentInfos(List<ADMSDocument> RemoteDocuments) {
			DradeZa.Documents.DocumentOpenResultEnu result = default(DradeZa.Documents.DocumentOpenResultEnu);

			TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			try {
				List<Document> FilesToAdd = new List<Document>();

				//add the documents that are either: opened in the editor, opened in other instance of redline, or found in an unopened document lookup
				foreach (ADMSDocument doc in RemoteDocuments) {
					try {
						// Lookup uses the remote path, while opening below uses the local file
						// name.
						Document document = Redline.Core.Documents.GetActiveAndInactiveDocument(doc.RemoteFilePath);
						if (document == null) {
							//open in current editor
							document = TmpDocuments.Open(doc.LocalFileName, false, ref result, false, doc);
							// A failed open skips the document silently; result is shared across
							// iterations and overwritten by each Open call.
							if (result != DradeZa.Documents.DocumentOpenResultEnu.Success)
								continue;
						}
						else {
							//update the doc so that changes will be uploaded
							(document.DMSDocument as ADMSDocument).UpdateCheckOut(doc);
						}

						//Eventually when we open a document using a remote document, ProtectedDocDelegate will
						//be NULL and we will have to find a different way to determine the protected document
						//type.
						if (document.DocSecurityFlags.HasRestrictionsNoDMS || document.DocCatalog.PDFArchiveFormatIsLocked) {
							// A rejected protected document opened by this dialog has its DMS
							// check-out released as unmodified before it is closed.
							if (!_ProtectedDocDelegate(document)) {
								//Protected doc, but can open as readonly, but our operation only works on readonly docs if we are SAVING!!
								System.Text.StringBuilder sBuild = new System.Text.StringBuilder();
								sBuild.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch, System.IO.Path.GetFileName(document.FileName), _sInsertedFileType);
								DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sBuild.ToString());
								dialog.ShowDialog();
								if (document.Documents == TmpDocuments) {
									if (document.DMSDocument != null)
										document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);

									TmpDocuments.Close(document, false);
								}
								continue;
							}
						}

						// Packages are dropped silently, just as on the local path.
						if (!document.IsPackage)
							FilesToAdd.Add(document);
					}
					catch (PDFFileFormateException ex) {
						PDFUtil.Report.Err(ex);
						Redline.Core.DoErrorMessage(ex.Message);
					}
				}

				//if the file wasn't currently opened in the editor or dms - create the new pgerange item objects for it
				foreach (Document doc in FilesToAdd)
					listViewInsertFiles.Items.Add(new PageRangeDocItem(doc, null, 0));

				return FilesToAdd.Count > 0;
			}
			finally {
				TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
			}
        }

		/// <summary>
		/// Tries the DMS picker first. OK adds the chosen remote documents, Retry falls back to the
		/// local OpenFileDialog, and any other result returns false. A true result means the user
		/// confirmed a selection, even if every file was then rejected.
		/// </summary>
		private bool AddFiles(IWin32Window owner) {
			List<ADMSDocument> RemoteDocuments;
			DialogResult ret = Redline.Core.DMSManager.OpenFilesDialog(null, !m_bRequiresSave, true, false, false, DMSFileFilterType.PDF, out RemoteDocuments, "");
			switch (ret) {
				case DialogResult.OK:
					AddRemoteDocumentInfos(RemoteDocuments);
					return true;
				case DialogResult.Retry:
					if (openFileDialog.ShowDialog(owner) == DialogResult.OK) {
						AddLocalFileInfos(openFileDialog.FileNames);
						return true;
					}
					break;
			}

			return false;
        }

        /// <summary>
        /// Posts ProcessRefresh through BeginInvoke so that it runs after the current event handler
        /// returns. Several changes in one handler each post a refresh, and each refresh reads the
        /// current state. Before the window handle exists, BeginInvoke would throw, so nothing is
        /// posted and DialogPageRange_Load triggers the first refresh instead.
        /// </summary>
        protected override void RefreshDisplay() {
			if (IsHandleCreated)    //otherwise failure
            	BeginInvoke(new Handler(ProcessRefresh));
        }

        /// <summary>
        /// True only when exactly one row is selected; a multiple selection counts as none.
        /// </summary>
        protected override bool DocItemSelected {
            get {return listViewInsertFiles.SelectedItems.Count == 1;}
        }

        /// <summary>
        /// Copies CurrentDocItem's settings into the controls, then enables buttons from the
        /// selection. The update flag is set only around the control writes and is cleared in
        /// finally, so a throwing refresh cannot leave the handlers muted.
        /// </summary>
        private void ProcessRefresh() {
            if (!_bUpdateInProgress) {
                try {
                    UpdatePageRangeText();
                    if (listViewInsertFiles.Items.Count > 0) {
                        // Setting SelectedIndex or Checked below raises change events; the flag
                        // makes those handlers return without writing back into CurrentDocItem.
                        _bUpdateInProgress = true;

                        // Combo indices must follow the item order in InitializeComponent: 0 All,
                        // 1 Even, 2 Odd. The same mapping is used in reverse by
                        // comboBoxEvenOdd_SelectedIndexChanged.
                        switch (CurrentDocItem.PageRangeFilter) {
                            case PageRangeDocItem.PageRangeFilterEnum.All:
                                comboBoxEvenOdd.SelectedIndex = 0;
                                break;
                            case PageRangeDocItem.PageRangeFilterEnum.Even:
                                comboBoxEvenOdd.SelectedIndex = 1;
                                break;
                            case PageRangeDocItem.PageRangeFilterEnum.Odd:
                                comboBoxEvenOdd.SelectedIndex = 2;
                                break;
                        }

                        // A stored CurrentView range falls back to the selected-pages option when
                        // the current-view radio button is hidden.
                        switch (CurrentDocItem.PageRangeType) {
                            case PageRangeEnum.CurrentView:
                                if (radioButtonCurrentView.Visible)
                                    radioButtonCurrentView.Checked = true;
                                else
                                    radioButtonSelectedPages.Checked = true;
                                break;
                            default:
                                radioButtonSelectedPages.Checked = true;
                                break;
                        }

                        // Index 0 Landscape, 1 Portrait, and any other value selects 2 (Both),
                        // matching comboBoxPageOrientation_SelectedIndexChanged.
                        switch (CurrentDocItem.PageRangeFilterSize) {
                            case PageRangeDocItem.PageRangeFilterSizeEnum.Landscape:
                                comboBoxPageOrientation.SelectedIndex = 0;
                                break;
                            case PageRangeDocItem.PageRangeFilterSizeEnum.Portrait:
                                comboBoxPageOrientation.SelectedIndex = 1;
                                break;
                            default:
                                comboBoxPageOrientation.SelectedIndex = 2;
                                break;
                        }

                        CurrentDocItem.RefreshDisplay();
                        listViewInsertFiles.Refresh();
                    }

                    // With one row selected, Up is disabled on the first row and Down on the last
                    // row, and the per-item groups are enabled.
                    System.Windows.Forms.ListView.SelectedListViewItemCollection SelectedItems = listViewInsertFiles.SelectedItems;

                    if (SelectedItems.Count > 0) {
                        buttonDelete.Enabled = true;
                            
                        if (SelectedItems.Count == 1) {
                            // Items are compared by reference, so on a one-item list both Up and
                            // Down end up disabled.
                            buttonDown.Enabled = (SelectedItems[0] != listViewInsertFiles.Items[listViewInsertFiles.Items.Count - 1]);
                            buttonUp.Enabled = (SelectedItems[0] != listViewInsertFiles.Items[0]);
                            groupBoxPageFilter.Enabled = true;
                            groupBoxPageRange.Enabled = true;
							//the selected page option will not be valid if the document has a restricted page selection
							radioButtonSelectedPages.Enabled = ((PageRangeDocItem)SelectedItems[0]).SelectedPages != null;
                        }
                        else {
                            //disable the move up and down buttons if some part of the 
                            //set of files isn't selected are at the top/bottom of list.
                            buttonUp.Enabled = SelectedItems[0].Index > 0;
                            // Multiple selection: with 5 rows and indices 0 and 2 selected, Up is
                            // disabled because the first selected index is 0, and Down is enabled
                            // because 2 < 4.
                            buttonDown.Enabled = SelectedItems[SelectedItems.Count - 1].Index < listViewInsertFiles.Items.Count - 1;
                            groupBoxPageFilter.Enabled = false;
                            groupBoxPageRange.Enabled = false;
                            radioButtonSelectedPages.Enabled = false;
                        }
                    }
                    else {
                        buttonDelete.Enabled = false;
                        buttonDown.Enabled = false;
                        buttonUp.Enabled = false;
                        groupBoxPageFilter.Enabled = false;
						radioButtonSelectedPages.Enabled = false;
                        groupBoxPageRange.Enabled = false;
                    }

					// OK needs at least one document in the list.
					if (listViewInsertFiles.Items.Count > 0) {
						buttonSort.Enabled = true;
						buttonOK.Enabled = true;
					}
					else {
						buttonSort.Enabled = false;
						buttonOK.Enabled = false;
					}
					// Both re-run the same checks as their buttons, so Add Open Files turns off
					// once every usable open document is listed.
					buttonAddOpenFiles.Enabled = _CanAddOpenFiles();
					buttonAddSet.Visible = _CanAddPageSetFiles();

				}
                finally {
                    // Cleared even when a control update throws.
                    _bUpdateInProgress = false;
                }
            }
        }

		/// <summary>
		/// True when the "Sets" dock tab is loaded and holds documents. This decides whether Add
		/// Set is visible and whether insert mode skips the file picker.
		/// </summary>
		private bool _CanAddPageSetFiles() {
			if (Redline.Core.DockTabs.IsLoaded("Sets")) {
				DockTabPageSet PageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
				if (PageSet.HasDocuments) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// After adding, the first row is selected only when nothing was selected, so an existing
		/// selection survives.
		/// </summary>
		private void buttonAddFiles_Click(object sender, EventArgs e) {
            AddFiles(this);

            // The selection handler is called directly so that CurrentDocItem follows the
            // programmatic selection.
            if (listViewInsertFiles.Items.Count > 0 && listViewInsertFiles.SelectedItems.Count == 0) {
                this.listViewInsertFiles.Items[0].Selected = true;
                listViewInsertFiles_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Also called with null arguments after programmatic selection. CurrentDocItem becomes the
        /// first selected row, except while ProcessRefresh is running.
        /// </summary>
        private void listViewInsertFiles_SelectedIndexChanged(object sender, EventArgs e) {
            if (!_bUpdateInProgress && listViewInsertFiles.SelectedItems != null && listViewInsertFiles.SelectedItems.Count > 0) {
                // The page drop-down and refresh below run even when nothing is selected.
                CurrentDocItem = this.listViewInsertFiles.SelectedItems[0] as PageRangeDocItem;
                buttonDelete.Enabled = CurrentDocItem.Index > 0;
            }

            UpdatePagesDropDown();
            RefreshDisplay();
        }

        /// <summary>
        /// True as soon as one open editor document would be accepted by buttonAddOpenFiles_Click
        /// and is not yet listed. It stops at the first match and returns false when no documents
        /// are open.
        /// </summary>
        private bool _CanAddOpenFiles() {
			if (Redline.Core != null && Redline.Core.Documents != null && Redline.Core.Documents.Count > 0) {
				foreach (Document doc in Redline.Core.Documents) {
					// Unrestricted documents pass directly; restricted or archive-locked ones pass
					// only when the protection delegate approves them.
					if (doc.DocSecurityFlags.HasRestrictionsNoDMS || doc.DocCatalog.PDFArchiveFormatIsLocked ? _ProtectedDocDelegate(doc) : true) {
						if (doc.DocSecurityFlags.CanSaveRemote) {
							if (doc.IsPackage)
								continue;

							// When a save will follow, a DMS document must be available or
							// editable; without a required save, every document passes this check.
							if ((!m_bRequiresSave || doc.DMSDocument == null || doc.DMSDocument.IsAvailable(false) || doc.DMSDocument.CanEdit(false))) {
								bool bAlreadyInList = false;

								foreach (PageRangeDocItem pageRangeItem in listViewInsertFiles.Items) {
									// Duplicates are detected by a case-insensitive comparison of
									// the item's file name with the document's local file name.
									if (string.Compare(pageRangeItem.FileName, doc.LocalFileName, true) == 0) {
										bAlreadyInList = true;
										break;
									}
								}

								if (!bAlreadyInList)
									return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Adds every open document that passes the same filter as _CanAddOpenFiles. When a save
		/// will follow, it first tries to check out DMS documents that are not yet editable. The
		/// button is disabled during the work and re-enabled in finally, followed by a synchronous
		/// refresh.
		/// </summary>
		private void buttonAddOpenFiles_Click(object sender, EventArgs e) {
			try {
				// Disabling the button first keeps the same documents from being added again by a
				// repeated click while the loop runs.
				buttonAddOpenFiles.Enabled = false;
				List<Document> FilesToAdd = Redline.Core.GetDocuments();

				foreach (Document doc in FilesToAdd) {
					if ((doc.DocSecurityFlags.HasRestrictionsNoDMS || doc.DocCatalog.PDFArchiveFormatIsLocked ? _ProtectedDocDelegate(doc) : true) && doc.DocSecurityFlags.CanSaveRemote && !doc.IsPackage) {
						if (!m_bRequiresSave || doc.DMSDocument == null || doc.DMSDocument.IsAvailable(false) || doc.DMSDocument.CanEdit(false)) {
							bool bAlreadyInList = false;
							foreach (PageRangeDocItem pageRangeItem in listViewInsertFiles.Items) {
								if (string.Compare(pageRangeItem.FileName, doc.LocalFileName, true) == 0) {
									bAlreadyInList = true;
									break;
								}
							}
							
							if (!bAlreadyInList) {
								//Tempering with DMS documents so notifiy plugins
								bool bCheckedOut = false;
								// A failed automated check-out shows an error. The document is
								// still tested below with CanEdit(true), which decides whether it
								// is listed.
								if (doc.DMSDocument != null && !doc.DMSDocument.CanEdit(true) && m_bRequiresSave) {
									if (!doc.DMSDocument.AutomatedCheckout(-1)) {
										string msg = string.Format(Properties.Resources.StrCannotCheckOutFileForEdits, Redline.Core.DMSManager.GetFileName(doc.DMSDocument.FileNameOnly));
										Redline.Core.DoErrorMessage(msg);
									}
									bCheckedOut = true;

								}

								// Non-DMS documents, and all documents when no save is required,
								// are listed without the edit check.
								if (doc.DMSDocument == null || doc.DMSDocument.CanEdit(bCheckedOut) || !m_bRequiresSave)
									listViewInsertFiles.Items.Add(new PageRangeDocItem(doc, null, 0));
							}
						}
					}
				}

				// The first row is selected only when no row is selected, which keeps
				// CurrentDocItem valid after adding.
				if (listViewInsertFiles.Items.Count > 0 && listViewInsertFiles.SelectedItems.Count == 0) {
					this.listViewInsertFiles.Items[0].Selected = true;
					listViewInsertFiles_SelectedIndexChanged(null, null);
				}
			}
			finally {
				// Calls ProcessRefresh directly rather than RefreshDisplay, so the buttons reflect
				// the new list before the handler returns.
				buttonAddOpenFiles.Enabled = true;
				ProcessRefresh();
			}
		}

		/// <summary>
		/// Replaces the whole list with clones of the page set's items that pass the protection,
		/// save-remote and package checks. The list is cleared only when the "Sets" tab provides
		/// page-set data; otherwise the current list stays.
		/// </summary>
		private void buttonAddSet_Click(object sender, EventArgs e) {
			DockTabPageSet PageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
			if (PageSet != null) {
				PageSetBEXFile PageSetInfo = PageSet.PageSetBEXFile;
				if (PageSetInfo != null) {
					List<PageRangeDocItem> PageRangeItems = PageSetInfo.GetPageRangeDocItems(false);
					// Items already in the list are discarded here, including documents added from
					// files or open documents.
					listViewInsertFiles.Items.Clear();
					foreach (PageRangeDocItem pageRangeDocItem in PageRangeItems) {
						Document Document = pageRangeDocItem.Document;
						// Same document filter as the open-documents path but with no DMS
						// editability check.
						if ((Document.DocSecurityFlags.HasRestrictionsNoDMS || Document.DocCatalog.PDFArchiveFormatIsLocked ? _ProtectedDocDelegate(Document) : true) && Document.DocSecurityFlags.CanSaveRemote && !Document.IsPackage)
							listViewInsertFiles.Items.Add((ListViewItem) pageRangeDocItem.Clone() as PageRangeDocItem);
					}
				}
			}
			if (listViewInsertFiles.Items.Count > 0) {
				this.listViewInsertFiles.Items[0].Selected = true;
				listViewInsertFiles_SelectedIndexChanged(null, null);
			}
			RefreshDisplay();
		}

        /// <summary>
        /// Wired to the selected-pages radio button; it only refreshes and does not change
        /// CurrentDocItem.
        /// </summary>
        private void radioButtonRotationChange(object sender, EventArgs e) {
            if (!_bUpdateInProgress && CurrentDocItem != null) {
                RefreshDisplay();
            }
        }

		//ComboBox.SelectedIndexChanged
        private void comboBoxEvenOdd_SelectedIndexChanged(object sender, EventArgs e) {
            // Writes the chosen filter into CurrentDocItem unless the change came from
            // ProcessRefresh. Index 0 maps to All, 1 to Even and 2 to Odd, and any other index
            // leaves the filter unchanged.
            if (!_bUpdateInProgress && CurrentDocItem != null) {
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

		//ComboBox.SelectedIndexChanged
        private void comboBoxPageOrientation_SelectedIndexChanged(object sender, EventArgs e) {
            // Index 0 maps to Landscape, 1 to Portrait and 2 to Both, the reverse of the mapping
            // in ProcessRefresh.
            if (!_bUpdateInProgress && CurrentDocItem != null) {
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
		/// Only schedules a refresh; the selected range is not stored here.
		/// </summary>
		private void radioButtonPageRange_CheckedChanged(object sender, EventArgs e) {
			RefreshDisplay();
        }

        /// <summary>
        /// Rebuilds the list in sorted order. The sort key is a type-wide setting on
        /// PageRangeDocItem, so it stays set for later comparisons of any item. List.Sort uses the
        /// items' default comparison and is not stable, so rows with equal keys may change places.
        /// </summary>
        private void SortBy(PageRangeDocItem.SortByEnum eSortBy) {
            PageRangeDocItem.SortBy = eSortBy;

            List<PageRangeDocItem> SortItems = new List<PageRangeDocItem>();
            foreach (PageRangeDocItem pageRangeDocItem in listViewInsertFiles.Items)
                SortItems.Add(pageRangeDocItem);

			// The list is cleared and refilled with the same item instances, so their settings
			// stay the same and only their order changes.
			SortItems.Sort();
            listViewInsertFiles.Items.Clear();
			foreach (PageRangeDocItem pageRangeDocItem in SortItems)
                listViewInsertFiles.Items.Add(pageRangeDocItem);

			listViewInsertFiles.Focus();
        }

        /// <summary>
        /// Each sort menu item passes one SortByEnum value to SortBy.
        /// </summary>
        private void toolStripMenuItemFilename_Click(object sender, EventArgs e) {
            SortBy(PageRangeDocItem.SortByEnum.Name);
        }

		private void toolStripMenuItemFullPath_Click(object sender, EventArgs e) {
			SortBy(PageRangeDocItem.SortByEnum.Path);
        }

		private void toolStripMenuItemDate_Click(object sender, EventArgs e) {
			SortBy(PageRangeDocItem.SortByEnum.Date);
        }

        private void toolStripMenuItemByStartPage_Click(object sender, EventArgs e) {
            SortBy(PageRangeDocItem.SortByEnum.StartPage);
        }

        private void toolStripMenuItemByEndPage_Click(object sender, EventArgs e) {
            SortBy(PageRangeDocItem.SortByEnum.EndPage);
        }

        private void buttonSort_Click(object sender, EventArgs e) {
            // The menu opens just right of the Sort button, at its top edge, converted from group
            // box coordinates to screen coordinates; Show returns at once, so the refresh does not
            // wait for a menu choice.
            contextMenuStripSort.Show(groupBoxInsertFiles.PointToScreen(new Point(buttonSort.Location.X + buttonSort.Size.Width, buttonSort.Location.Y)));
            RefreshDisplay();
        }

        /// <summary>
        /// Moves each selected row up by one, in ascending index order. A row already at index 0
        /// stays where it is.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e) {
            ListView.SelectedListViewItemCollection SelectedItems = listViewInsertFiles.SelectedItems;
            if (SelectedItems.Count > 0) {
                // Each item is removed and reinserted one position higher, at its old index minus
                // one.
                for (int i = 0; i < SelectedItems.Count; i++) {
                    int Index = SelectedItems[i].Index;
                    if (Index > 0) {
                        ListViewItem Item = listViewInsertFiles.Items[Index];
                        listViewInsertFiles.Items.Remove(Item);
                        listViewInsertFiles.Items.Insert(--Index, Item);
                    }
                }
            }

            this.listViewInsertFiles.Focus();
            RefreshDisplay();
        }

        /// <summary>
        /// Moves selected rows down by one, walking from the last selected to the first. With rows
        /// 2 and 3 of 5 selected, row 3 moves to 4 before row 2 moves to 3, so the two do not swap
        /// with each other.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e) {
            ListView.SelectedListViewItemCollection SelectedItems = listViewInsertFiles.SelectedItems;
            if (SelectedItems.Count > 0) {
                // A row already at the last index stays in place.
                for (int i = (SelectedItems.Count - 1); i >= 0; i--) {
                    int Index = SelectedItems[i].Index;
                    if (Index < (listViewInsertFiles.Items.Count - 1)) {
                        ListViewItem Item = listViewInsertFiles.Items[Index];
                        listViewInsertFiles.Items.Remove(Item);
                        listViewInsertFiles.Items.Insert(++Index, Item);
                    }
                }
            }

            this.listViewInsertFiles.Focus();
            RefreshDisplay();
        }

        /// <summary>
        /// Removes the selected rows and closes each removed document that is not in the core
        /// Documents collection, releasing any DMS check-out first. Documents from the main editor
        /// stay open. The row at the old index of the last removed row, clamped to the list's end,
        /// is then selected.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e) {
            //remove the selected items from the list
            if (this.listViewInsertFiles.SelectedItems != null && this.listViewInsertFiles.SelectedItems.Count > 0) {
                ListView.SelectedListViewItemCollection selectedItems = listViewInsertFiles.SelectedItems;
                // Example: in a 5-row list, deleting rows 3 and 4 records 4. Three rows remain, so
                // it is clamped to 2 and row 2 is selected.
                int itemIndexLastRemoved = selectedItems[selectedItems.Count - 1].Index;

                foreach (ListViewItem item in selectedItems) {
                    PageRangeDocItem fileitem = item as PageRangeDocItem;
                    this.listViewInsertFiles.Items.Remove(item);
					//Dispose() doesn't really dispose documents until client is disposed, Close does, however we r not 
					//allowed to close a document in other editor instances, and we do not want to close 
                    if (fileitem.Document.Documents != Redline.Core.Documents) {
						// The check-out is released as unmodified before closing, so a document
						// checked out only for this dialog is not left checked out.
						if (fileitem.Document.DMSDocument != null)
							fileitem.Document.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
						// Closing goes through the document's own collection, which is the one
						// that opened it.
						fileitem.Document.Documents.Close(fileitem.Document, false);
                    }
                }

                // When the list becomes empty the value drops to -1, and no selection is made.
                if (itemIndexLastRemoved > (this.listViewInsertFiles.Items.Count - 1))
                    itemIndexLastRemoved = (this.listViewInsertFiles.Items.Count - 1);


                if (itemIndexLastRemoved >= 0) {
                    this.listViewInsertFiles.Items[itemIndexLastRemoved].Selected = true;
                    listViewInsertFiles_SelectedIndexChanged(null, null);
                }

            }

            RefreshDisplay();
        }

        private void listViewInsertFiles_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            // The Delete key reuses the delete button's path, including its closing of documents.
            if (e.KeyCode == Keys.Delete) {
                this.buttonDelete_Click(null, null);
            }
        }

        private void DialogPageRange_Load(object sender, EventArgs e) {
			// Stacks the sort, up, down and delete buttons beside the list and sizes the columns
			// before the first refresh; the handle exists by now, so RefreshDisplay posts its
			// update.
			FormsUtil.LayoutVerticalButtons(listViewInsertFiles, new Button[] { buttonSort, buttonUp, buttonDown, buttonDelete });
			FormsUtil.LayoutListViewColumns(listViewInsertFiles);
			RefreshDisplay();
        }
        
        #region DialogPageRange.Dispose
        /// <summary>
        /// Disposes the designer container, which holds the sort context menu, then lets the base
        /// form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
			this.columnHeaderFile = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeaderPath = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeaderPages = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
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
			// 
			// radioButtonSelectedPages
			// 
			resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
			this.radioButtonSelectedPages.CheckedChanged += new System.EventHandler(this.radioButtonRotationChange);
			// 
			// radioButtonCurrentView
			// 
			resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
			// 
			// labelPagesOf
			// 
			resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
			// 
			// comboBoxPages
			// 
			resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
			// 
			// labelPages
			// 
			resources.ApplyResources(this.labelPages, "labelPages");
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxPageFilter
			// 
			resources.ApplyResources(this.groupBoxPageFilter, "groupBoxPageFilter");
			this.groupBoxPageFilter.Controls.Add(this.comboBoxPageOrientation);
			this.groupBoxPageFilter.Controls.Add(this.comboBoxEvenOdd);
			this.groupBoxPageFilter.Controls.Add(this.labelPageRotate);
			this.groupBoxPageFilter.Name = "groupBoxPageFilter";
			this.groupBoxPageFilter.TabStop = false;
			// 
			// comboBoxPageOrientation
			// 
			this.comboBoxPageOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageOrientation.FormattingEnabled = true;
			this.comboBoxPageOrientation.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageOrientation.Items"),
            resources.GetString("comboBoxPageOrientation.Items1"),
            resources.GetString("comboBoxPageOrientation.Items2")});
			resources.ApplyResources(this.comboBoxPageOrientation, "comboBoxPageOrientation");
			this.comboBoxPageOrientation.Name = "comboBoxPageOrientation";
			this.comboBoxPageOrientation.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageOrientation_SelectedIndexChanged);
			// 
			// comboBoxEvenOdd
			// 
			this.comboBoxEvenOdd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEvenOdd.FormattingEnabled = true;
			this.comboBoxEvenOdd.Items.AddRange(new object[] {
            resources.GetString("comboBoxEvenOdd.Items"),
            resources.GetString("comboBoxEvenOdd.Items1"),
            resources.GetString("comboBoxEvenOdd.Items2")});
			resources.ApplyResources(this.comboBoxEvenOdd, "comboBoxEvenOdd");
			this.comboBoxEvenOdd.Name = "comboBoxEvenOdd";
			this.comboBoxEvenOdd.SelectedIndexChanged += new System.EventHandler(this.comboBoxEvenOdd_SelectedIndexChanged);
			// 
			// labelPageRotate
			// 
			resources.ApplyResources(this.labelPageRotate, "labelPageRotate");
			this.labelPageRotate.Name = "labelPageRotate";
			// 
			// groupBoxPageRange
			// 
			resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
			this.groupBoxPageRange.Name = "groupBoxPageRange";
			this.groupBoxPageRange.TabStop = false;
			// 
			// groupBoxInsertFiles
			// 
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
			// 
			// buttonAddSet
			// 
			resources.ApplyResources(this.buttonAddSet, "buttonAddSet");
			this.buttonAddSet.Name = "buttonAddSet";
			this.buttonAddSet.UseVisualStyleBackColor = true;
			this.buttonAddSet.Click += new System.EventHandler(this.buttonAddSet_Click);
			// 
			// buttonAddOpenFiles
			// 
			resources.ApplyResources(this.buttonAddOpenFiles, "buttonAddOpenFiles");
			this.buttonAddOpenFiles.Name = "buttonAddOpenFiles";
			this.buttonAddOpenFiles.UseVisualStyleBackColor = true;
			this.buttonAddOpenFiles.Click += new System.EventHandler(this.buttonAddOpenFiles_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Image = global::Mirilix.Properties.Resources.delete;
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonDown
			// 
			resources.ApplyResources(this.buttonDown, "buttonDown");
			this.buttonDown.Image = global::Mirilix.Properties.Resources.down;
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonUp
			// 
			resources.ApplyResources(this.buttonUp, "buttonUp");
			this.buttonUp.Image = global::Mirilix.Properties.Resources.up;
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonSort
			// 
			resources.ApplyResources(this.buttonSort, "buttonSort");
			this.buttonSort.Image = global::Mirilix.Properties.Resources.arrow_sort;
			this.buttonSort.Name = "buttonSort";
			this.buttonSort.UseVisualStyleBackColor = true;
			this.buttonSort.Click += new System.EventHandler(this.buttonSort_Click);
			// 
			// buttonAddFiles
			// 
			resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
			this.buttonAddFiles.Name = "buttonAddFiles";
			this.buttonAddFiles.UseVisualStyleBackColor = true;
			this.buttonAddFiles.Click += new System.EventHandler(this.buttonAddFiles_Click);
			// 
			// listViewInsertFiles
			// 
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
			this.listViewInsertFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewInsertFiles_KeyDown);
			// 
			// columnHeaderFile
			// 
			resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
			// 
			// columnHeaderPath
			// 
			resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			// 
			// columnHeaderPages
			// 
			resources.ApplyResources(this.columnHeaderPages, "columnHeaderPages");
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
            this.byStartPageToolStripMenuItem,
            this.byEndPageToolStripMenuItem});
			this.contextMenuStripSort.Name = "contextMenuStripSort";
			this.contextMenuStripSort.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.contextMenuStripSort.ShowImageMargin = false;
			resources.ApplyResources(this.contextMenuStripSort, "contextMenuStripSort");
			// 
			// filenameToolStripMenuItem
			// 
			this.filenameToolStripMenuItem.Name = "filenameToolStripMenuItem";
			resources.ApplyResources(this.filenameToolStripMenuItem, "filenameToolStripMenuItem");
			this.filenameToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemFilename_Click);
			// 
			// fullPathToolStripMenuItem
			// 
			this.fullPathToolStripMenuItem.Name = "fullPathToolStripMenuItem";
			resources.ApplyResources(this.fullPathToolStripMenuItem, "fullPathToolStripMenuItem");
			this.fullPathToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemFullPath_Click);
			// 
			// dateToolStripMenuItem
			// 
			this.dateToolStripMenuItem.Name = "dateToolStripMenuItem";
			resources.ApplyResources(this.dateToolStripMenuItem, "dateToolStripMenuItem");
			this.dateToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemDate_Click);
			// 
			// byStartPageToolStripMenuItem
			// 
			this.byStartPageToolStripMenuItem.Name = "byStartPageToolStripMenuItem";
			resources.ApplyResources(this.byStartPageToolStripMenuItem, "byStartPageToolStripMenuItem");
			this.byStartPageToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemByStartPage_Click);
			// 
			// byEndPageToolStripMenuItem
			// 
			this.byEndPageToolStripMenuItem.Name = "byEndPageToolStripMenuItem";
			resources.ApplyResources(this.byEndPageToolStripMenuItem, "byEndPageToolStripMenuItem");
			this.byEndPageToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemByEndPage_Click);
			// 
			// DialogPageRange
			// 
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
        #endregion
	}
    #endregion
}
