using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.SelraTra.Properties;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// Summary description for DialogCreateFileSet.
	/// </summary>
	public class DialogCreateFileSet : Form
	{
		/// <summary>
		/// MouseDown runs before Click, so a press in the button's right margin opens the menu and
		/// Click then does nothing.
		/// </summary>
		private bool _buttonContext;		// keep track of whether button right-click menu is shown
		/// <summary>
		/// Set while UpdatePageRangeText writes the combo box text, so the TextChanged that write
		/// raises does not feed back into UpdatePageRange.
		/// </summary>
		private bool _disablePageRangeUpdates;
		private bool _zeroFilesAllowable;
		private bool _fileListDirty;
		/// <summary>
		/// Set once the list is empty; nothing here resets it, so it stays true even if files are
		/// added again.
		/// </summary>
		private bool _completeListReplacement;
		private PageRangeLiteDocItem _activeDocItem;
		public bool FileListDirty 				{ get { return _fileListDirty; } }
		public bool CompleteListReplacement 	{ get { return _completeListReplacement; } }
		private PageRangeLiteDocItem ActiveDocItem
		{
			get { return _activeDocItem; }
			set { _activeDocItem = value; UpdatePagesDropDown(); }
		}
		public bool FileListNotEmpty			{ get { return listViewLinkFiles.Items.Count > 0; } }

		#region file opening support
		/// <summary>
		/// Static, so they are shared by every instance of this dialog; AddFiles sets them before
		/// each progress run and clears _progressDialog afterwards.
		/// </summary>
		private static DialogFileOpenProgress _progressDialog;
		private static bool _openCancelled = false;
		private static string[] _filesToOpen;
		private List<PageRangeLiteDocItem> _pendingFileAdds = new List<PageRangeLiteDocItem>();
		#endregion

		public DialogCreateFileSet(bool pZeroFilesAllowable)
		{
			InitializeComponent();
			LocalizeTextContent();
			_buttonContext = false;
			_disablePageRangeUpdates = false;
			_fileListDirty = false;
			_completeListReplacement = false;
			// Assigns the field, not the property, because the property setter calls
			// UpdatePagesDropDown, which dereferences the active item without a null check.
			_activeDocItem = null;
			_zeroFilesAllowable = pZeroFilesAllowable;
		}

		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.StrSelectFilesLinkedToWorkbook;

			this.buttonAddFiles.Text	= CoreLoc.Translated.StrAdd2;
			this.buttonRemoveFiles.Text	= CoreLoc.Translated.StrRemove;

			this.buttonOK.Text	= CoreLoc.Translated.StrOK1;
			this.buttonCancel.Text	= CoreLoc.Translated.StrCancel;

			this.columnHeaderFile.Text	= CoreLoc.Translated.StrFileName;
			this.columnHeaderPages.Text	= CoreLoc.Translated.StrPages;

			this.addFolderToolStripMenuItem.Text = CoreLoc.Translated.StrAddFolder;
			this.addFolderincludeSubfoldersToolStripMenuItem.Text = CoreLoc.Translated.StrAddFolderincludeSubfolders;
			this.addFilesToolStripMenuItem.Text = CoreLoc.Translated.StrAddFiles;
			this.openFileDialogPDF.Title = CoreLoc.Translated.StrAddFiles;
			this.openFileDialogPDF.Filter = CoreLoc.Translated.StrFilterPDFFiles7;
		}

		private void DialogCreateFileSet_Load(object sender, EventArgs e)
		{
			listViewLinkFiles.Scroll += listView_Scroll;

			FormsUtil.SetImageOnButton(buttonAddFiles, Resources.down_arrow_16x16);
			FormsUtil.LayoutListViewColumns(listViewLinkFiles);

			// add a little spacing to the custom button text
			if (!buttonAddFiles.Text.StartsWith(" "))
			{
				// Checked so the extra space is added only once.
				buttonAddFiles.Text = " " + buttonAddFiles.Text;
			}

			// populate the listview with the current PDFs referenced by the workbook
			try
			{
				// Items are clones, so page range edits and removals stay local to the dialog
				// until OK copies the list back into WorkbookPdfFiles.
				listViewLinkFiles.Items.AddRange(NorveRelAPIManager.WorkbookPdfFiles
												.ConvertAll(d => d.Clone() as PageRangeLiteDocItem)
												.ToArray());
			}
			catch (Exception ex)
			{
				NorveRelAPIManager.log.Err("SourceFiles_load", "", ex);
			}

			FormAdjustment.AlignFormControlsToLeft(new Control[] { this.buttonAddFiles, this.buttonRemoveFiles });
			FormAdjustment.AdjustFormControlsToRight(new Control[] { this.buttonOK, this.buttonCancel });

			RefreshDisplay();
		}

		private void DialogCreateFileSet_ResizeBegin(object sender, EventArgs e)
		{
			// The combo box is positioned only once, so any resize, scroll, column resize or click
			// hides it rather than leaving it misaligned.
			comboBoxPages.Visible = false;
		}

		private void buttonAddFiles_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.X > (buttonAddFiles.Width - FormsUtil.WINDOW_CONTEXTED_MENU_MARGIN))
			{
				_buttonContext = true;
				// Opens the menu just below the button's bottom edge.
				this.buttonAddFiles.ContextMenuStrip.Show(buttonAddFiles, new Point(2, buttonAddFiles.Height - 2));
			}
			else
				_buttonContext = false;
		}

		private void buttonAddFiles_Click(object sender, EventArgs e)
		{
			if (_buttonContext)
				return;
			AddFiles();
			_buttonContext = false;
		}

		private void addFilesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddFiles();
		}

		private void addFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddFolder(false);
		}

		private void addFolderincludeSubfoldersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddFolder(true);
		}

		private void buttonRemoveFiles_Click(object sender, EventArgs e)
		{
			RemoveFiles();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (_fileListDirty)
			{
				try
				{
					// first remove any temp docs that are no longer referenced
					for (int i = NorveRelAPIManager.WorkbookPdfFiles.Count; i > 0; i--)
					{
						PageRangeLiteDocItem oldItem = NorveRelAPIManager.WorkbookPdfFiles[i - 1];
						bool found = false;
						foreach (PageRangeLiteDocItem newItem in listViewLinkFiles.Items)
						{
							if (String.Compare(oldItem.UNCFilename, newItem.UNCFilename, true) == 0)
							{
								found = true;		// old item found in new list, no need to close
								break;
							}
						}

						if (!found)
						{
							NorveRelAPIManager.CloseWorkbookDocument(oldItem, false);			// passing in false to avoid prompting, that doc was temporary, anyway
						}
					}

					// now make new list
					NorveRelAPIManager.WorkbookPdfFiles.Clear();
					foreach (PageRangeLiteDocItem d in listViewLinkFiles.Items)
						NorveRelAPIManager.WorkbookPdfFiles.Add(d);
				}
				catch (Exception ex)
				{
					NorveRelAPIManager.log.Err("CreateFileSet", "Problem editing FileSet", ex);
				}
			}
			// OK still closes with DialogResult.OK if updating the list failed; the error is only
			// logged.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// close any newly opened documents
			if (_fileListDirty)
			{
				// Closes only documents that are in the dialog list but not in the unchanged
				// workbook list, meaning the ones opened during this dialog.
				foreach (PageRangeLiteDocItem oldItem in listViewLinkFiles.Items)
				{
					bool found = false;
					foreach (PageRangeLiteDocItem newItem in NorveRelAPIManager.WorkbookPdfFiles)
					{
						if (String.Compare(oldItem.UNCFilename, newItem.UNCFilename, true) == 0)
						{
							found = true;		// old item found in new list, no need to close
							break;
						}
					}

					if (!found)
					{
						NorveRelAPIManager.TempDocuments.Close(oldItem.Document, false, false, false);
					}
				}
			}
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void listView_Scroll(object sender, ScrollEventArgs e)
		{
			comboBoxPages.Visible = false;
		}

		private void listViewLinkFiles_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so only Ctrl+A exactly selects all items.
			if (e.KeyData == (Keys.A | Keys.Control))
			{
				listViewLinkFiles.Items.OfType<ListViewItem>().ToList().ForEach(item => item.Selected = true);
			}
			else if (e.KeyCode == Keys.Delete)
			{
				RemoveFiles();
			}
		}

		private void listViewLinkFiles_MouseDown(object sender, MouseEventArgs e)
		{
			comboBoxPages.Visible = false;
		}

		private void listViewLinkFiles_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (e.Column == 0)	// only sort if clicking on file column, not pages column
			{
				// switch sort order
				if (listViewLinkFiles.Sorting != SortOrder.Ascending)
				{
					listViewLinkFiles.Sorting = SortOrder.Ascending;
				}
				else
				{
					listViewLinkFiles.Sorting = SortOrder.Descending;
				}

				listViewLinkFiles.Sort();
			}
		}

		private void listViewLinkFiles_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
		{
			comboBoxPages.Visible = false;
		}

		private void listViewLinkFiles_DoubleClick(object sender, EventArgs e)
		{
			if (listViewLinkFiles.SelectedItems.Count > 0)
			{
				this.ActiveDocItem = listViewLinkFiles.SelectedItems[0] as PageRangeLiteDocItem;
				ShowPageRangeComboBox();
			}
		}

		private void listViewLinkFiles_MouseLeave(object sender, EventArgs e)
		{
			toolTipFilePath.Hide(this);
		}

		private void listViewLinkFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshDisplay();
		}

		private void listViewLinkFiles_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
		{
			Point mouse = PointToClient(Cursor.Position);
			if (e.Item is PageRangeLiteDocItem doc)
			{
				string text = doc.Document.FileName;
				if (mouse.X > listViewLinkFiles.Columns[0].Width)
				{
					text = CoreLoc.Translated.StrDoubleClickModifyPageRange;;
				}
				// The tooltip is drawn on the form and hides after 3000 ms.
				toolTipFilePath.Show(text, this, mouse.X, mouse.Y, 3000);
			}
		}

		private void ShowPageRangeComboBox()
		{
			toolTipFilePath.Hide(this);
			// Places the combo box over the Pages cell of the active row, offset by the list
			// view's position on the form.
			comboBoxPages.Left =  this.listViewLinkFiles.Left + _activeDocItem.Position.X + listViewLinkFiles.Columns[0].Width;
			comboBoxPages.Top = this.listViewLinkFiles.Top + _activeDocItem.Position.Y;
			// If it would extend past the list view width, it stays hidden.
			if (comboBoxPages.Right <= listViewLinkFiles.Width)
			{
				comboBoxPages.Visible = true;
				comboBoxPages.Focus();
			}
		}

		private void comboBoxPages_TextChanged(object sender, EventArgs e)
		{
			UpdatePageRange(false);

			// flag file list as dirty so we can now write out the new list of files to the workbook
			_fileListDirty = true;
		}

		private void comboBoxPages_Leave(object sender, EventArgs e)
		{
			UpdatePageRange(true);
			comboBoxPages.Visible = false;

			// flag file list as dirty so we can now write out the new list of files to the workbook
			_fileListDirty = true;
		}

		private void comboBoxPages_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				// Enter commits the same way as losing focus; Handled stops the key from being
				// processed further.
				comboBoxPages_Leave(null, null);
				e.Handled = true;

				// flag file list as dirty so we can now write out the new list of files to the workbook
				_fileListDirty = true;
			}
		}

		/// <summary>
		/// While typing, the text is stored as entered so the user can edit freely; only on leaving
		/// is a blank custom range replaced with "1".
		/// </summary>
		private void UpdatePageRange(bool pLeaving)
		{
			if (!_disablePageRangeUpdates && _activeDocItem != null)
			{
				// always populate selected pages with non-formatted text
				_activeDocItem.SelectedPagesText = GetPagesCleanText();

				// if leaving the control, we need to handle any formatting issues
				// if still in control, don't modify the text to allow user to freely update the numbers
				if (pLeaving)
				{
					_activeDocItem.SelectedPagesText = GetPagesCleanTextLeaving();
				}
				else
				{
					_activeDocItem.IsDirty = true;
				}

				// Rewrites the combo box text from the item; _disablePageRangeUpdates stops this
				// from re-entering here through TextChanged.
				UpdatePageRangeText();
			}
			return;
		}

		/// <summary>
		/// Populate pages combo box with possible options
		/// </summary>
		protected void UpdatePagesDropDown()
		{
			// Returns without rebuilding the drop-down when called off the UI thread, so the combo
			// box is left as it was.
			if (InvokeRequired)
			{
				return;		// need this check due to background thread penetrating UI in blocking thread action
			}

			// CurrentPage is not in this mask, so the current page option below is never offered,
			// though UpdatePageRangeText can still display it for an item already of that type.
			PageRangeEnum pageRangeTypes = PageRangeEnum.AllPages | PageRangeEnum.SelectedPages | PageRangeEnum.Custom;

			// decide which options to show
			comboBoxPages.Items.Clear();
			if ((pageRangeTypes & PageRangeEnum.AllPages) == PageRangeEnum.AllPages)
			{
				// only show page numbers if we actually have some open, otherwise show target file
				if (_activeDocItem.Document != null)
				{
					// A 12-page document gives "All pages (1 - 12)".
					comboBoxPages.Items.Add(CoreLoc.Translated.StrAllPages + " (1 - " +
											_activeDocItem.Document.DocCatalog.Pages.Count.ToString() + ")");
				}
				else
				{
					comboBoxPages.Items.Add(CoreLoc.Translated.StrAllPages);
				}
			}
			if ((_activeDocItem.CurrentPage.Index > -1) && (pageRangeTypes & PageRangeEnum.CurrentPage) == PageRangeEnum.CurrentPage)
			{
				comboBoxPages.Items.Add(CoreLoc.Translated.StrCurrent + " (" +
										(_activeDocItem.CurrentPage.Index + 1).ToString() + ")");
			}
			if (!string.IsNullOrEmpty(_activeDocItem.SelectedPagesTextDefault) &&
			    (pageRangeTypes & PageRangeEnum.SelectedPages) == PageRangeEnum.SelectedPages)
			{
				comboBoxPages.Items.Add(CoreLoc.Translated.StrSelected + " (" + _activeDocItem.SelectedPagesTextDefault + ")");
			}
			if ((pageRangeTypes & PageRangeEnum.Custom) == PageRangeEnum.Custom)
			{
				comboBoxPages.Items.Add(CoreLoc.Translated.StrCustomRange);
			}

			// now set text from doc item
			UpdatePageRangeText();
		}

		/// <summary>
		/// Maps the combo box text to a page range type by prefix. Picking "Selected (...)" stores
		/// SelectedPagesTextDefault, picking the custom range entry stores an empty string, and any
		/// other text is kept as typed and treated as Custom.
		/// </summary>
		private string GetPagesCleanText()
		{
			string returnLastEdit = comboBoxPages.Text;

			if (_activeDocItem != null)
			{
				if (returnLastEdit.StartsWith(CoreLoc.Translated.StrAllPages + " ("))
				{
					_activeDocItem.PageRangeType = PageRangeEnum.AllPages;
				}
				else if (returnLastEdit.StartsWith(CoreLoc.Translated.StrCurrent + " ("))
				{
					_activeDocItem.PageRangeType = PageRangeEnum.CurrentPage;
				}
				else if (returnLastEdit.StartsWith(CoreLoc.Translated.StrSelected + " ("))
				{
					_activeDocItem.PageRangeType = PageRangeEnum.SelectedPages;
					returnLastEdit = _activeDocItem.SelectedPagesTextDefault;
				}
				else if (returnLastEdit.StartsWith(CoreLoc.Translated.StrCustomRange))
				{
					// no modification of text needed
					// if declared as custom and it's blank that's OK, don't replace with page 1 just yet
					// wait until focus is lost to do that, allow user to enter text
					// in this case though, keep it blank
					_activeDocItem.PageRangeType = PageRangeEnum.Custom;
					returnLastEdit = string.Empty;
				}
				else
				{
					_activeDocItem.PageRangeType = PageRangeEnum.Custom;
				}
			}

			return returnLastEdit;
		}

		private string GetPagesCleanTextLeaving()
		{
			string returnLastEdit = string.Empty;

			// at this point, _activeDocItem.SelectedPagesText has been updated to what's in the combo box text
			// now must make sure that text is valid, otherwise may need to substitute something
			returnLastEdit = comboBoxPages.Text;

			// blank text isn't allowed, must replace with page 1
			if ((_activeDocItem != null) &&
			    (_activeDocItem.PageRangeType == PageRangeEnum.Custom) &&
			    string.IsNullOrEmpty(returnLastEdit))
			{
				returnLastEdit = "1";
			}

			return returnLastEdit;
		}

		private void UpdatePageRangeText()
		{
			_disablePageRangeUpdates = true;
			switch (_activeDocItem.PageRangeType)
			{
				case PageRangeEnum.AllPages:
					if (_activeDocItem.Document != null)
						comboBoxPages.Text = CoreLoc.Translated.StrAllPages + " (1 - " + _activeDocItem.Document.DocCatalog.Pages.Count.ToString() + ")";
					else
						comboBoxPages.Text = CoreLoc.Translated.StrAllPages;
					break;

				case PageRangeEnum.CurrentPage:
					if (_activeDocItem.CurrentPageIndex > -1)
						comboBoxPages.Text = CoreLoc.Translated.StrCurrent + " (" + (_activeDocItem.CurrentPage.Index + 1).ToString() + ")";
					else
						comboBoxPages.Text = CoreLoc.Translated.StrCurrent;
					break;

				case PageRangeEnum.SelectedPages:
					comboBoxPages.Text = CoreLoc.Translated.StrSelected + " (" + _activeDocItem.SelectedPagesTextDefault + ")";
					break;

				case PageRangeEnum.Custom:
					// Clears the list selection so the combo box shows the free-form range instead
					// of a drop-down entry.
					comboBoxPages.SelectedIndex = -1;
					comboBoxPages.Text = _activeDocItem.SelectedPagesText;
					break;
			}
			_disablePageRangeUpdates = false;
		}

		private void AddFiles()
		{
			if (openFileDialogPDF.ShowDialog(this) == DialogResult.OK)
				AddFiles(openFileDialogPDF.FileNames);
		}

		/// <summary>
		/// The progress dialog calls ProgressDialog_OnProgressProcess while this method blocks in
		/// ShowDialog, so the static fields below must be set first; opened items are only merged
		/// into the list view after the dialog returns.
		/// </summary>
		private void AddFiles(string[] pFileNames)
		{
			// set up for progress reporting dialog
			_filesToOpen = pFileNames;
			_progressDialog = new DialogFileOpenProgress();
			// The run cannot be aborted outright, only stopped between files via Cancel.
			_progressDialog.Abortable = false;
			_progressDialog.ShowCancel = true;
			_openCancelled = false;

			// give dialog a way to call back here to open files progressively
			_progressDialog.OnProgressProcess += ProgressDialog_OnProgressProcess;
			_progressDialog.OnProgressCancel += ProgressDialog_OnProgressCancel;

			// blocking call
			_progressDialog.ShowDialog(this, 100);

			// when completed, clean up
			_progressDialog.Dispose();
			_progressDialog = null;

			// now add files to listview, this must be done from main UI thread to avoid blow out
			try
			{
				foreach (PageRangeLiteDocItem item in _pendingFileAdds)
				{
					if (item == null) continue;
					bool found = false;		//check for dups within list, this should be rare since we're identifying by path not nametag, multiple refs
					foreach (PageRangeLiteDocItem existing in listViewLinkFiles.Items)
					{
						// Case-insensitive UNC path match against items already in the list, including ones
						// added earlier in this loop, so a duplicate within one batch is also
						// skipped.
						if (String.Compare(item.UNCFilename, existing.UNCFilename, true) == 0)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						listViewLinkFiles.Items.Add(item);
						item.IsDirty = true;
						_fileListDirty = true;
					}
				}
			}
			catch (Exception ex)
			{
				NorveRelAPIManager.log.Err(string.Empty, "Problem populating file list", ex);
			}
			finally
			{
				// Cleared even when merging throws, so the next AddFiles starts from an empty
				// list.
				_pendingFileAdds.Clear();
			}
			RefreshDisplay();
		}

		private void ProgressDialog_OnProgressCancel(DialogFileOpenProgress pDialogProgress)
		{
			_openCancelled = true;
		}

		// note:	this is where actual file opens are performed (since this occurs in background thread)
		//			NorveRelAPIManager.WorkbookPdfFiles won't be updated until after all files are opened
		//			since we can't update listview contents at this point due to blocked UI
		//			for now, we keep a local list and add it to listview after processing complete
		private void ProgressDialog_OnProgressProcess(DialogFileOpenProgress pDialogProgress)
		{
			// Starts each run empty so items from an earlier batch are never merged twice.
			_pendingFileAdds.Clear();

			int i = 0;
			foreach (string filename in _filesToOpen)
			{
				// Cancel only sets a flag, so the file being opened finishes and the loop stops
				// before the next one.
				if (_openCancelled)
					break;
				try
				{
					// Pre-increment before dividing, with a float cast to avoid integer division;
					// for 4 files this reports 0.25, 0.5, 0.75 and 1.0.
					_progressDialog.Progress = (float) ++i / _filesToOpen.Length;
					_progressDialog.Message = String.Format("{0} {1}...", CoreLoc.Translated.StrOpening, Path.GetFileName(filename));

					var newItem = NorveRelAPIManager.OpenDocument(filename, null);

					// add to file list view, this is just a preview, it hasn't been committed to the workbook, yet
					_pendingFileAdds.Add(newItem);
				}
				catch (Exception ex)
				{
					// A file that fails to open is logged and skipped; the remaining files are
					// still opened.
					NorveRelAPIManager.log.Err(string.Empty, "Problem opening file: " + filename, ex);
				}
			}

			// restore for next time
			_filesToOpen = null;
		}

		private void AddFolder(bool pIncludeSubfolders)
		{
			if (bbFolderBrowserDialogPDF.ShowDialog(this) == DialogResult.OK)
			{
				StringBuilder foldersWithoutFiles = new StringBuilder();
				foreach (string selectedPath in bbFolderBrowserDialogPDF.SelectedPaths)
				{
					string[] foundFiles;
					if (pIncludeSubfolders)
					{
						// A three-character extension pattern such as "*.pdf" also matches longer
						// extensions that begin with "pdf".
						foundFiles = Directory.GetFiles(selectedPath, "*.pdf", SearchOption.AllDirectories);
					}
					else
					{
						foundFiles = Directory.GetFiles(selectedPath, "*.pdf", SearchOption.TopDirectoryOnly);
					}

					if (foundFiles != null && foundFiles.Length != 0)
					{
						// Each folder gets its own progress run; folders without PDFs are gathered
						// and reported together in one message.
						AddFiles(foundFiles);
					}
					else
					{
						foldersWithoutFiles.AppendLine(selectedPath);
					}

				}

				if (foldersWithoutFiles.Length > 0)
				{
					// The resource string holds literal \r and \n sequences, turned into real line
					// breaks before the folder list fills {0}.
					MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrFolderContainsNoPDFFiles.Replace("\\r", "\r").Replace("\\n", "\n"), foldersWithoutFiles.ToString()));
				}
			}

		}

		private void RemoveFiles()
		{
			var minRemovedItemIndex = -1;
			var selectedItems = this.listViewLinkFiles.SelectedItems;
			if ((selectedItems != null) && (selectedItems.Count > 0))
			{
				// Index of the first selected item, used to reselect a neighbour. With 5 items and
				// items 3 and 4 removed, 3 is past the end, so index 2 is selected.
				minRemovedItemIndex = listViewLinkFiles.Items.IndexOf(selectedItems[0]);
				_fileListDirty = true;
				// Documents that belong to the workbook list stay open here; OK closes them if
				// they are no longer referenced.
				foreach (PageRangeLiteDocItem doc in selectedItems)
				{
					listViewLinkFiles.Items.Remove(doc);		// process may have removed listview item
					bool found = false;
					foreach (PageRangeLiteDocItem item in NorveRelAPIManager.WorkbookPdfFiles)		// but only close the doc if it's not in master list
					{
						if (String.Compare(doc.UNCFilename, item.UNCFilename, true) == 0)
						{
							found = true;
							break;		// old item found in new list, no need to close
						}
					}
					if (!found)
					{
						doc.Document.Documents.Close(doc.Document, false, false, false);
					}
				}
			}

			//move the selection to the same index that the items were removed from or the previous index if the
			//last item was removed
			if ((minRemovedItemIndex > -1) && (listViewLinkFiles.Items.Count > 0))
			{
				if ((minRemovedItemIndex >= listViewLinkFiles.Items.Count))
				{
					minRemovedItemIndex = listViewLinkFiles.Items.Count - 1;
				}
				listViewLinkFiles.Items[minRemovedItemIndex].Selected = true;
				listViewLinkFiles.Focus();
			}

			RefreshDisplay();
		}

		private void RefreshDisplay()
		{
			if (listViewLinkFiles.Items.Count == 0)
			{
				_completeListReplacement = true;
				// With zero files allowed, the OK button keeps whatever enabled state it already
				// had.
				if (!_zeroFilesAllowable)
					this.buttonOK.Enabled = false;
			}
			else
				this.buttonOK.Enabled = true;

			this.buttonRemoveFiles.Enabled = (listViewLinkFiles.SelectedItems != null) && (listViewLinkFiles.SelectedItems.Count > 0);
		}

		#region Control Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonAddFiles;
		private System.Windows.Forms.Button buttonRemoveFiles;
		private ScrollAwareListView listViewLinkFiles;
		private System.Windows.Forms.ColumnHeader columnHeaderFile;
		private System.Windows.Forms.ColumnHeader columnHeaderPages;
		private System.Windows.Forms.ComboBox comboBoxPages;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem addFilesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addFolderToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addFolderincludeSubfoldersToolStripMenuItem;
		private System.Windows.Forms.ToolTip toolTipFilePath;
		private OpenFileDialog openFileDialogPDF;
		private BBFolderBrowserDialog bbFolderBrowserDialogPDF;
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCreateFileSet));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.comboBoxPages = new System.Windows.Forms.ComboBox();
			this.buttonAddFiles = new System.Windows.Forms.Button();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addFolderincludeSubfoldersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonRemoveFiles = new System.Windows.Forms.Button();
			this.toolTipFilePath = new System.Windows.Forms.ToolTip(this.components);
			this.openFileDialogPDF = new System.Windows.Forms.OpenFileDialog();
			this.bbFolderBrowserDialogPDF = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.listViewLinkFiles = new Mirilix.SelraTra.ScrollAwareListView();
			this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPages = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// comboBoxPages
			// 
			this.comboBoxPages.DropDownWidth = 200;
			this.comboBoxPages.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
			this.comboBoxPages.Name = "comboBoxPages";
			this.comboBoxPages.TextChanged += new System.EventHandler(this.comboBoxPages_TextChanged);
			this.comboBoxPages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxPages_KeyDown);
			this.comboBoxPages.Leave += new System.EventHandler(this.comboBoxPages_Leave);
			// 
			// buttonAddFiles
			// 
			resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
			this.buttonAddFiles.ContextMenuStrip = this.contextMenuStrip;
			this.buttonAddFiles.Name = "buttonAddFiles";
			this.buttonAddFiles.UseVisualStyleBackColor = true;
			this.buttonAddFiles.Click += new System.EventHandler(this.buttonAddFiles_Click);
			this.buttonAddFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonAddFiles_MouseDown);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.addFilesToolStripMenuItem,
									this.addFolderToolStripMenuItem,
									this.addFolderincludeSubfoldersToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			// 
			// addFilesToolStripMenuItem
			// 
			this.addFilesToolStripMenuItem.Name = "addFilesToolStripMenuItem";
			resources.ApplyResources(this.addFilesToolStripMenuItem, "addFilesToolStripMenuItem");
			this.addFilesToolStripMenuItem.Click += new System.EventHandler(this.addFilesToolStripMenuItem_Click);
			// 
			// addFolderToolStripMenuItem
			// 
			this.addFolderToolStripMenuItem.Name = "addFolderToolStripMenuItem";
			resources.ApplyResources(this.addFolderToolStripMenuItem, "addFolderToolStripMenuItem");
			this.addFolderToolStripMenuItem.Click += new System.EventHandler(this.addFolderToolStripMenuItem_Click);
			// 
			// addFolderincludeSubfoldersToolStripMenuItem
			// 
			this.addFolderincludeSubfoldersToolStripMenuItem.Name = "addFolderincludeSubfoldersToolStripMenuItem";
			resources.ApplyResources(this.addFolderincludeSubfoldersToolStripMenuItem, "addFolderincludeSubfoldersToolStripMenuItem");
			this.addFolderincludeSubfoldersToolStripMenuItem.Click += new System.EventHandler(this.addFolderincludeSubfoldersToolStripMenuItem_Click);
			// 
			// buttonRemoveFiles
			// 
			resources.ApplyResources(this.buttonRemoveFiles, "buttonRemoveFiles");
			this.buttonRemoveFiles.Name = "buttonRemoveFiles";
			this.buttonRemoveFiles.UseVisualStyleBackColor = true;
			this.buttonRemoveFiles.Click += new System.EventHandler(this.buttonRemoveFiles_Click);
			// 
			// openFileDialogPDF
			// 
			this.openFileDialogPDF.DefaultExt = "pdf";
			resources.ApplyResources(this.openFileDialogPDF, "openFileDialogPDF");
			this.openFileDialogPDF.Multiselect = true;
			// 
			// bbFolderBrowserDialogPDF
			// 
			this.bbFolderBrowserDialogPDF.AllowMultiselect = true;
			this.bbFolderBrowserDialogPDF.RootFolder = System.Environment.SpecialFolder.Personal;
			// 
			// listViewLinkFiles
			// 
			resources.ApplyResources(this.listViewLinkFiles, "listViewLinkFiles");
			this.listViewLinkFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.columnHeaderFile,
									this.columnHeaderPages});
			this.listViewLinkFiles.FullRowSelect = true;
			this.listViewLinkFiles.Name = "listViewLinkFiles";
			this.listViewLinkFiles.UseCompatibleStateImageBehavior = false;
			this.listViewLinkFiles.View = System.Windows.Forms.View.Details;
			this.listViewLinkFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewLinkFiles_ColumnClick);
			this.listViewLinkFiles.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.listViewLinkFiles_ColumnWidthChanging);
			this.listViewLinkFiles.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.listViewLinkFiles_ItemMouseHover);
			this.listViewLinkFiles.SelectedIndexChanged += new System.EventHandler(this.listViewLinkFiles_SelectedIndexChanged);
			this.listViewLinkFiles.DoubleClick += new System.EventHandler(this.listViewLinkFiles_DoubleClick);
			this.listViewLinkFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewLinkFiles_KeyDown);
			this.listViewLinkFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewLinkFiles_MouseDown);
			this.listViewLinkFiles.MouseLeave += new System.EventHandler(this.listViewLinkFiles_MouseLeave);
			// 
			// columnHeaderFile
			// 
			resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
			// 
			// columnHeaderPages
			// 
			resources.ApplyResources(this.columnHeaderPages, "columnHeaderPages");
			// 
			// DialogCreateFileSet
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.comboBoxPages);
			this.Controls.Add(this.buttonAddFiles);
			this.Controls.Add(this.buttonRemoveFiles);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.listViewLinkFiles);
			this.Name = "DialogCreateFileSet";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.DialogCreateFileSet_Load);
			this.ResizeBegin += new System.EventHandler(this.DialogCreateFileSet_ResizeBegin);
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
