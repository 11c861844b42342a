/*
 * Lets the user pick new-revision pages that a batch match left unmatched and extract them into
 * PDF files, either one file per page or one file per source document. On load the list is filled
 * from the BatchMatchManager and the progress dialog is wired up. The OK click groups the checked
 * pages by document, asks for a target folder, works out every output name, checks that each can
 * be written, and then shows the progress dialog, whose process handler calls Core.ExtractPages
 * once per document. The grouped pages, output names and split items are kept in fields so that
 * the progress handler and the closing handler can read them, and the closing handler opens the
 * new files if asked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Redline;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
	/// <summary>
	/// Summary dialog for extracting unmatched pages; a cancelled OK click leaves it open, and the
	/// FormClosed handler opens the new files afterwards.
	/// </summary>
	public class DialogBatchPageMatchSummaryExtract : Framework.Dialogs.Dialog
	{
		#region ---- variables ---------------------------------------------------------------
		

		#region Instance Variables

		private BatchMatchManager batchMatchManager;
		/// <summary>
		/// One entry per source document that has checked pages, in the order each document is
		/// first met among the checked list items.
		/// </summary>
		private List<PageRangeDocItem> pageRangeDocItems;
		// Pages with output filenames
		private Dictionary<PageRangeDocItem, List<string>> outputFilenames;
		/// <summary>
		/// Built in the same pass as outputFilenames, with the same keys: one SplitItem per output
		/// file, each holding the pages that go into that file.
		/// </summary>
		private Dictionary<PageRangeDocItem, List<SplitItem>> splitItems;

		private DialogProgress dialogProgress;
		/// <summary>
		/// A single id for every instance of this dialog, passed to Core.ExtractPages on each call.
		/// </summary>
		private static readonly int progressId = UniqueID.Get();
		private Document currentDocument;
		private ADMSFolder dmsFolder;
		/// <summary>
		/// Set when the user backs out at any prompt or in the progress dialog; it keeps the form
		/// open and stops extraction and the opening of files.
		/// </summary>
		private bool cancelled;
		private bool pagesExtracted;
		/// <summary>
		/// Progress added per extracted page, equal to 1 divided by the number of checked pages.
		/// </summary>
		private float progressStep;
		private int progressCount;
		private bool extractPagesState;
		private bool updateHyperlinks; // ShouldRelink
		private bool overwriteExistingFiles;
		private IContainer components;
		private GroupBox groupBoxOptions;
		private CheckBox checkBoxOpenFiles;
		private CheckBox checkBoxSeparateFiles;
		private CheckBox checkBoxUsePageLabel;
		private CheckBox checkBoxUpdateHyperLinksRelativePath;
		private CheckBox checkBoxOverwriteExistingFiles;
		private GroupBox groupBoxUnmatchedPages;
		private ListView listViewUnmatchedPages;
		private ToolTip toolTip;
		private ColumnHeader columnHeaderPageItem;
		#endregion


		#endregion
		#region ---- ctors -------------------------------------------------------------------
		/// <summary>
		/// For the designer and unit test
		/// </summary>
		public DialogBatchPageMatchSummaryExtract()
		{
			InitializeComponent();
		}

		/// <summary>
		/// This constructor prepare the list of pages to be matched.
		/// </summary>
		/// <param name="pBatchMatchManager"></param>
		public DialogBatchPageMatchSummaryExtract(BatchMatchManager pBatchMatchManager)
		{
			InitializeComponent();
			// Only this constructor sets the manager and creates the working collections that
			// FillControls and the OK handler use.
			batchMatchManager = pBatchMatchManager;
			pageRangeDocItems = new List<PageRangeDocItem>();
			outputFilenames = new Dictionary<PageRangeDocItem, List<string>>();
			splitItems = new Dictionary<PageRangeDocItem, List<SplitItem>>();
		}
		#endregion

		#region ---- voids -------------------------------------------------------------------

		private void DialogComparisonSummary_Load(object sender, EventArgs e)
		{
			FillControls();
			// Translated captions can be wider than the designer sizes, so each button is only
			// ever widened. Cancel stays flush with the right edge of the page group box, and OK
			// is then placed to its left with both margins between them.
			if (LocalizationUtil.IsInternational)
			{
				// Make sure the larger of the two buttons has its preferred size, but don't shrink it.
				int cancelPreferredWidth = buttonCancel.PreferredSize.Width;
				int okPreferredWidth = buttonOK.PreferredSize.Width;

				if (cancelPreferredWidth > buttonCancel.Width)
				{
					buttonCancel.Width = cancelPreferredWidth;
					buttonCancel.Left = groupBoxUnmatchedPages.Right - buttonCancel.Width;
				}
				if (okPreferredWidth > buttonOK.Width)
				{
					buttonOK.Width = okPreferredWidth;
				}
				// Line up the OK and cancel buttons next to one another with a margin allowance.
				buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
			}
			
			// The progress dialog is created once here and reused on every OK click; its process
			// callback does the extraction while it is shown modally.
			dialogProgress = new DialogProgress();
			dialogProgress.Abortable = false;
			dialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DialogProgress_Process);
			dialogProgress.OnProgressCancel += new DialogProgress.ProgressProcess(DialogProgress_Cancel);
			dialogProgress.OnProgressClose += new DialogProgress.ProgressProcess(DialogProgress_Close);
			Core.Documents.OnProgressDoc += new HandlerDocumentProgress(Documents_ProgressDoc);
			
		}

		private void DialogProgress_Cancel(DialogProgress progressDialog)
		{
			progressDialog.DialogResult = DialogResult.Cancel;
			cancelled = true;
		}

		private void DialogProgress_Close(DialogProgress progressDialog)
		{
			// Unhooks everything hooked in the Load handler when the progress dialog closes, so a
			// later OK click does not add a second set of handlers.
			progressDialog.OnProgressProcess -= new DialogProgress.ProgressProcess(DialogProgress_Process);
			progressDialog.OnProgressCancel -= new DialogProgress.ProgressProcess(DialogProgress_Cancel);
			progressDialog.OnProgressClose -= new DialogProgress.ProgressProcess(DialogProgress_Close);
			Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(Documents_ProgressDoc);
		}

		private void Documents_ProgressDoc(Document pDocument, float pProgress, int pID)
		{	
		}


		private void FillControls()
		{
			Text = Resources.StrBatch + " " + Resources.StrFeatureBatchSlipsheetPages;
			// The child boxes are set after the parent box, so the saved preferences replace
			// whatever the CheckedChanged handler applies when this line changes the parent state.
			checkBoxSeparateFiles.Checked = APreferences.Keg.ExtractPagesAsSeparateFiles;
			if (checkBoxSeparateFiles.Checked)
			{
				checkBoxUsePageLabel.Checked = APreferences.Keg.ExtractPagesUsePageLabel;
				checkBoxOverwriteExistingFiles.Checked = APreferences.Keg.ExtractPagesOverwriteExistingFile;
			}
			else
			{
				checkBoxUsePageLabel.Checked = false;
				checkBoxOverwriteExistingFiles.Checked = false;
			}
			checkBoxOpenFiles.Checked = APreferences.Keg.ExtractPagesOpenFiles;
			checkBoxUsePageLabel.Enabled = checkBoxSeparateFiles.Checked;
			checkBoxOverwriteExistingFiles.Enabled = checkBoxSeparateFiles.Checked;

			// Adds one list row per unmatched new-revision page; rows added at design time come
			// before these.
			foreach (BatchSinglePageItem pageItem in batchMatchManager.UnmatchedNewRevisionPages)
			{
				AddPageItem(pageItem);
			}
		}

		private void AddPageItem(BatchSinglePageItem pageItem)
		{
			// The format receives an empty first argument, then the short file name, the page
			// label or region, and the display index and total page count between the given
			// brackets.
			string labelPageIndexItem = string.Format(
				Resources.StrFileLabelIndexFormat,
				"",
				pageItem.ShortFileName,
				pageItem.GetPageLabelOrRegion(),
				"(", pageItem.DisplayPageIndex, pageItem.TotalPageCount, ")");

			ListViewItem item = new ListViewItem(labelPageIndexItem);
			item.ToolTipText = pageItem.Doc.FileName;
			// The Tag is what the OK handler reads back; rows without a Tag are never extracted.
			item.Tag = pageItem;
			listViewUnmatchedPages.Items.Add(item);
		}


		private void buttonOK_Click(object sender, EventArgs e)
		{
			try
			{
				cancelled = false;
				updateHyperlinks = checkBoxUpdateHyperLinksRelativePath.Checked;
				overwriteExistingFiles = checkBoxOverwriteExistingFiles.Checked;
				// Extraction goes ahead only when the registration check returns true.
				if (!(Core.ShowRegistration()))
				{
					return;
				}

				// Assemble the list of selected pages
				Dictionary<string, Dictionary<int, string>> documentDictionaryItem = new Dictionary<string, Dictionary<int, string>>();
				List<int> pageList = null;
				Dictionary<int, string> pageLabelList = null;
				List<BatchSinglePageItem> selectedItems = new List<BatchSinglePageItem>();
				// The design-time row at index 0 has no Tag, so the null check leaves it out even
				// when it is checked.
				foreach (ListViewItem item in listViewUnmatchedPages.Items)
				{
					if (item.Checked == true && item.Tag != null)
					{
						selectedItems.Add((BatchSinglePageItem)(item.Tag));
					}
				}
				if (selectedItems.Count == 0)
				{
					return;
				}

				pageRangeDocItems.Clear();
				outputFilenames.Clear();
				splitItems.Clear();
				// Pages are grouped by full file name. The first page of a document creates its
				// PageRangeDocItem and label map, and later pages of that document are appended to
				// both.
				foreach (BatchSinglePageItem pageItem in selectedItems)
				{
					if (documentDictionaryItem.ContainsKey(pageItem.Doc.FullFileName))
					{
						foreach (PageRangeDocItem docItem in pageRangeDocItems)
						{
							if (docItem.Document.FullFileName == pageItem.Doc.FullFileName)
							{
								docItem.Pages.Add(pageItem.PageIndex);
								documentDictionaryItem[pageItem.Doc.FullFileName].Add(pageItem.PageIndex, pageItem.GetPageLabelOrRegion());
								break;
							}
						}
					}
					else
					{
						pageList = new List<int>();
						pageList.Add(pageItem.PageIndex);
						pageLabelList = new Dictionary<int, string>();
						pageLabelList.Add(pageItem.PageIndex, pageItem.GetPageLabelOrRegion());
						// Remember the startPageIndex for slipsheet insert.
						pageRangeDocItems.Add(new PageRangeDocItem(pageItem.Doc, pageList, pageItem.PageIndex));
						documentDictionaryItem.Add(pageItem.Doc.FullFileName, pageLabelList);
					}
				}

				// Display warning message if one of the file is a secure file.
				foreach (PageRangeDocItem docItem in pageRangeDocItems)
				{
					// The warning appears at most once, at the first secure document. Cancel stops
					// the whole operation, and any other answer skips the remaining checks.
					if (docItem.Document.SecurityEnabled)
					{
						DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warning, Resources.StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings);
						dialogMessage.EnableCancel = true;
						if (dialogMessage.ShowDialog() != DialogResult.Cancel)
						{
							break; // Do one time only.
						}
						else
						{
							cancelled = true;
							return;
						}
					}
				}

				// The output folder defaults to the folder of the first document and, when that
				// document is in a DMS, its DMS folder is offered first.
				Document firstDocument = pageRangeDocItems.First().Document;
				// Folder which to keep the output PVF. 
				string directory = Path.GetDirectoryName(firstDocument.LocalFileName);

				dmsFolder = null;
				ADMSFolder adMSFolder = firstDocument.DMSDocument != null ? (firstDocument.DMSDocument as ADMSDocument).GetDMSFolder() : null;
				DialogResult dialogResult = Core.DMSManager.SelectFolderDialog(adMSFolder, false, Resources.StrSelectFolderToExtractFilesTo, out dmsFolder);
				// OK means a DMS folder was chosen, Retry falls back to a local folder browser,
				// and Cancel aborts. Any other result keeps the first document's local folder.
				switch (dialogResult)
				{
					case DialogResult.OK:
						directory = dmsFolder.Path;
						break;
					case DialogResult.Retry:
						BBFolderBrowserDialog bBFolderBrowserDialog = new BBFolderBrowserDialog();
						bBFolderBrowserDialog.SelectedPath = directory;
						bBFolderBrowserDialog.Description = Resources.StrSelectFolderToExtractFilesTo;
						bBFolderBrowserDialog.ShowNewFolderButton = true;
						if (bBFolderBrowserDialog.ShowDialog(this) == DialogResult.Cancel)
						{
							cancelled = true;
							return;
						}
						else
						{
							directory = bBFolderBrowserDialog.SelectedPath;
						}
						break;
					case DialogResult.Cancel:
						cancelled = true;
						return;
				}

				// Remove this operation can resolve the GDI+ Parameters identification error.
				Application.DoEvents();
				DialogQuestion dialogQuestion = new DialogQuestion();
				List<SplitItem> splitItemList = null;
				List<string> outputFilenameList = null;
				// Shared across all documents, so the same page label in two documents is caught
				// as a clash.
				List<string> usedFilenameList = new List<string>();
				string targetFileName = null;
				bool hasInvalidCharacters = false;
				StringBuilder stringBuilder = null;

				// Prepare the output filename
				foreach (PageRangeDocItem docItem in pageRangeDocItems)
				{
					// Remember to add each collection.
					splitItemList = new List<SplitItem>();
					outputFilenameList = new List<string>();
					stringBuilder = new StringBuilder();
					string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(docItem.Document.LocalFileName);
					// The full path stem of the source file in the chosen folder, before any
					// suffix is added.
					string targetFileNamePrefix = (dmsFolder != null) ? dmsFolder.Combine(new[] { directory, fileNameWithoutExtension }) : Path.Combine(directory, fileNameWithoutExtension);

					// For every target file, there is a split item!
					if (checkBoxSeparateFiles.Checked == true)
					{
						foreach (int pageIndex in docItem.Pages)
						{
							// Individual file item
							targetFileName = "";
							if (checkBoxUsePageLabel.Checked == true)
							{
								Dictionary<int, string> pageLabelDictionaryValue = documentDictionaryItem[docItem.Document.FullFileName];
								targetFileName = pageLabelDictionaryValue[pageIndex] + ".pdf";
								// The label becomes the file name once characters that are not
								// allowed in file names have been removed; a single removal
								// anywhere triggers the warning shown after extraction.
								hasInvalidCharacters |= Win32Util.RemoveInvalidFilenameCharacters(ref targetFileName);
								
							}
							else
							{
								// Without labels every page of a document starts from the same
								// name, so only its first page keeps it and later pages get the
								// page number. For example, pages 0 and 2 of A become "A.pdf" and
								// "A (Page 3).pdf".
								targetFileName = targetFileNamePrefix + ".pdf";
							}

							if (dmsFolder != null)
							{
								targetFileName = dmsFolder.Combine(new string[] { directory, targetFileName });
							}
							else
							{
								// Path.Combine returns the second part unchanged when it is
								// already a rooted path, as the prefix built above is.
								targetFileName = Path.Combine(directory, targetFileName);
							}

							// A name already used for any document gets the 1-based page number
							// appended, e.g. "A.pdf" for page index 4 becomes "A (Page 5).pdf".
							// That new name is not recorded in the used list.
							if (usedFilenameList.Contains(targetFileName))
							{
								// For the most of individual page, add the page number at the end of output filename.
								stringBuilder.Clear();
								stringBuilder.Append(Path.GetFileNameWithoutExtension(targetFileName));
								stringBuilder.Append(" (");
								stringBuilder.Append(Resources.StrPage);
								stringBuilder.Append(' ');
								stringBuilder.Append(pageIndex + 1); // The string type should be in concordance with the English page format shown.
								stringBuilder.Append(").pdf");
								if (dmsFolder != null)
								{
									targetFileName = dmsFolder.Combine(new string[] { directory, stringBuilder.ToString() });
								}
								else
								{
									targetFileName = Path.Combine(directory, stringBuilder.ToString());
								}
							}
							else
							{
								usedFilenameList.Add(targetFileName);
							}

							// When existing files must not be overwritten, _1, _2 and so on are
							// appended to the stem until the name is free. The stem is captured
							// before the loop, so the names run "A_1.pdf", "A_2.pdf" rather than
							// "A_1_2.pdf".
							if (overwriteExistingFiles == false)
							{
								// or with incremental file name if it is still duplicated.
								stringBuilder.Clear();
								stringBuilder.Append(Path.GetFileNameWithoutExtension(targetFileName));
								string outputFileName = "";
								int num = 1;
								if (dmsFolder != null)
								{
									while (dmsFolder.FileExists(targetFileName))
									{
										outputFileName = stringBuilder.ToString() + '_' + num + ".pdf";
										targetFileName = dmsFolder.Combine(new string[] { directory, outputFileName });
										num++;
									}
								}
								else
								{
									while (File.Exists(targetFileName))
									{
										outputFileName = stringBuilder.ToString() + '_' + num + ".pdf";
										targetFileName = Path.Combine(directory, outputFileName);
										num++;
									}
								}
							}

							outputFilenameList.Add(targetFileName);
							splitItemList.Add(new SplitItem(docItem.Document, dmsFolder, targetFileName, new List<int>() { pageIndex }));
						}
					}
					else
					{
						// Merged Individual files
						// Because the below expression will not be executed after the shutdown of "individual files" option, so proactively change the value of overwriteExistingFiles
				        // here.
						overwriteExistingFiles = true;
						// One file per source document holds all its checked pages, named from the
						// StrPagesFrom format; if "X.pdf" exists, the loop tries "X_1.pdf", then
						// "X_2.pdf", until it finds a free name.
						hasInvalidCharacters |= Win32Util.RemoveInvalidFilenameCharacters(ref fileNameWithoutExtension);
						targetFileNamePrefix = Path.Combine(directory, string.Format(Resources.StrPagesFrom, fileNameWithoutExtension));
						targetFileName = targetFileNamePrefix + ".pdf";
						// or with incremental file name if it is still duplicated. 
						for (int num = 1; dmsFolder != null ? dmsFolder.FileExists(targetFileName) : File.Exists(targetFileName); targetFileName = $"{targetFileNamePrefix}_{num++}.pdf")
						{
						}
						Application.DoEvents();
						outputFilenameList.Add(targetFileName);
						// The single split item carries the document's whole page list.
						splitItemList.Add(new SplitItem(docItem.Document, dmsFolder, targetFileName, docItem.Pages));
					}
					outputFilenames.Add(docItem, outputFilenameList);
					splitItems.Add(docItem, splitItemList);
				}

				// Check for the output file locations
				bool canWrite = true;
				// Every document's output list is checked here.
				if (dmsFolder == null)
				{
					// The &= operator evaluates CanOutput for every file even after a failure, so
					// each problem file reports its own message before the click is abandoned.
					foreach (string fileName in outputFilenames.Values.SelectMany(list => list))
					{
						canWrite &= CanOutput(fileName);
					}
				}
				else
				{
					foreach (string fileName in outputFilenames.Values.SelectMany(list => list))
					{
						// In a DMS, the first existing output that cannot be opened as a DMS
						// document, or is not available, shows an error and ends the click at
						// once.
						if (dmsFolder.FileExists(fileName))
						{
							ADMSDocument fileDMSDocument = dmsFolder.DMS.OpenFileDMSDocument(fileName, false);
							if (fileDMSDocument == null)
							{
								// check the file path to see if it Studio project which needs to be opened in Studio
								if (Core.DMSManager.IsStudioProject(fileName))
								{
									Core.DoErrorMessage(string.Format(Resources.ErrStrBatchMatchOutputOpenFromStudio, fileName));
								}
								else
								{
									Core.DoErrorMessage(string.Format(Resources.ErrStrBatchMatchErrorCreatingDMSOutput, fileName));
								}
								return;
							}
							if (!fileDMSDocument.IsAvailable(false))
							{
								Core.DoErrorMessage(string.Format(Resources.ErrStrFileExistsAndIsLocked, Path.GetFileName(fileName)));
								return;
							}
						}
					}
				}

				if (canWrite == false)
				{
					return;
				}

				dialogProgress.Message = Resources.StrExtractingPages;
				pagesExtracted = false;
				// progressCount starts at -1 and grows by each document's page count. For 4 pages
				// split 3 and 1 over two documents, progress reads 2 × 0.25 = 0.5 after the first
				// and 0.75 after the second.
				progressStep = 1.0f / selectedItems.Count;
				currentDocument = null;
				progressCount = -1;
				// Blocks until the progress dialog closes, during which DialogProgress_Process
				// runs the extraction.
				dialogProgress.ShowDialog(this);
				// The warning is shown through the show-again manager under its own key, so the
				// user can turn it off.
				if (hasInvalidCharacters == true)
				{
					Core.DialogShowAgainManager.ShowDialog(this, 
						DialogQuestion.DialogQuestionEnum.Yes, 
						DialogMessage.DialogMessageEnum.Warning, 
						Resources.StrExtractPagesComplete, 
						Resources.StrWarningPageLabelInvalidCharactersSubstituted,
						"BatchPageMatchSummaryExtractInvalidCharsMsg");
				}
				// The options are saved only after the progress dialog has closed; the page label
				// and overwrite options are saved only when separate files are chosen.
				APreferences.Keg.ExtractPagesAsSeparateFiles = checkBoxSeparateFiles.Checked;
				if (APreferences.Keg.ExtractPagesAsSeparateFiles == true)
				{
					APreferences.Keg.ExtractPagesUsePageLabel = checkBoxUsePageLabel.Checked;
					APreferences.Keg.ExtractPagesOverwriteExistingFile = checkBoxOverwriteExistingFiles.Checked;
				}
				APreferences.Keg.ExtractPagesOpenFiles = checkBoxOpenFiles.Checked;
			}
			catch (Exception exception)
			{
				PDFUtil.Report.Err(exception);
			}
			finally
			{
				// When the operation is cancelled, the dialog should stay open,
				// so the DialogResult is reset to None.
				if (cancelled == true)
				{
					// Clearing the result keeps this form open after any cancelled step.
					DialogResult = DialogResult.None;
				}
			}

		}


		private bool CanOutput(string filename)
		{
			// Returns true for a missing file. An existing file fails, with a message, if it is
			// read-only, open in the application (by exact full name match), or cannot be opened
			// with no sharing.
			var fileInfo = new FileInfo(filename);
			// File doesn't exist
			if (!fileInfo.Exists)
			{
				return true;
			}

			// ReadOnly
			if (fileInfo.IsReadOnly)
			{
				Core.DoErrorMessage(string.Format(Resources.StrErrFileIsReadOnly, Path.GetFileName(filename)));
				return false;
			}

			// Open Document
			foreach (Document openDocument in Core.Documents)
			{
				if (filename == openDocument.FullFileName)
				{
					Core.DoErrorMessage(string.Format(Resources.StrErrFileIsOpen, Path.GetFileName(filename)));
					return false;
				}
			}

			// Exclusively accessible
			FileStream fileStream = null;
			try
			{
				// Opening with FileShare.None succeeds only when no other handle is held; the
				// stream is closed at once in the finally block.
				fileStream = new FileStream(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch
			{
				Core.DoErrorMessage(string.Format(Resources.ErrStrFileXIsCurrentlyLockedByAnotherProcess, Path.GetFileName(filename)));
				return false;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return true;
		}


		private void DialogProgress_Process(DialogProgress progressDialog)
		{
			// Runs inside the modal progress dialog and extracts each document in turn, sharing
			// extractPagesState by reference across the calls.
			bool docPagesExtracted = false;
			foreach (PageRangeDocItem docItem in pageRangeDocItems)
			{
				docPagesExtracted = Core.ExtractPages(docItem.Document, docItem.Pages, dmsFolder, outputFilenames[docItem], false, progressId, ref extractPagesState, splitItems[docItem], updateHyperlinks, true, overwriteExistingFiles, false);
				// Cancel is checked only between documents, so a document already started runs to
				// the end of its ExtractPages call.
				if (cancelled)
				{
					return;
				}
				progressCount += docItem.Pages.Count;
				progressDialog.Progress = progressCount * progressStep;
				if (docPagesExtracted == true)
				{
					// One document that succeeds is enough for the closing handler to open the
					// output files.
					pagesExtracted = true;
				}
			}
		}

		private void checkBoxSeparateFiles_CheckedChanged(object sender, EventArgs e)
		{
			checkBoxUsePageLabel.Enabled = checkBoxSeparateFiles.Checked;
			checkBoxOverwriteExistingFiles.Enabled = checkBoxSeparateFiles.Checked;
			// Turning separate files off clears both child options; turning it on applies the
			// default page-label preference and the saved overwrite preference.
			if (checkBoxUsePageLabel.Enabled == false)
			{
				checkBoxUsePageLabel.Checked = false;
			}
			else
			{
				checkBoxUsePageLabel.Checked = APreferences.Keg.ExtractPagesUsePageLabel_Default;
			}
			if (checkBoxOverwriteExistingFiles.Enabled == false)
			{
				checkBoxOverwriteExistingFiles.Checked = false;
			}
			else
			{
				checkBoxOverwriteExistingFiles.Checked = APreferences.Keg.ExtractPagesOverwriteExistingFile;
			}
		}

		private void DialogBatchPageMatchSummaryExtract_FormClosed(object sender, FormClosedEventArgs e)
		{
			Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(Documents_ProgressDoc);
			// Comment this operation can avoid the invisible abnormal unresponsive issue.
			Application.DoEvents();
			Documents.DocumentOpenResultEnu documentOpenResultEnu = default(Documents.DocumentOpenResultEnu);
			// Files are opened only after a run that extracted something and was not cancelled,
			// and only when "open files" is checked.
			if (pagesExtracted == true && cancelled == false)
			{
				if (checkBoxOpenFiles.Checked == true)
				{
					foreach (PageRangeDocItem docItem in pageRangeDocItems)
					{
						foreach (string filename in outputFilenames[docItem])
						{
							try
							{
								if (string.IsNullOrEmpty(filename) == false)
								{
									Core.DMSManager.Open(filename, false, false, ref documentOpenResultEnu, null, false);
								}
							}
							catch (PDFFileFormateException exception)
							{
								// A format error on one file is reported, and the remaining files
								// are still opened.
								PDFUtil.Report.Err(exception);
								Core.DoErrorMessage(exception.Message);
							}
						}
					}
				}
			}
		}

		private void listViewUnmatchedPages_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			bool buttonOkEnabled = false;
			// Row 0 acts as a select-all box: checking or unchecking it sets every other row the
			// same way, and each such change raises this handler again for that row.
			if (e.Item == listViewUnmatchedPages.Items[0])
			{
				if (e.Item.Checked == true)
				{
					buttonOkEnabled = true;
				}
				for (int i = 1; i < listViewUnmatchedPages.Items.Count; i++)
				{
					ListViewItem item = listViewUnmatchedPages.Items[i];
					item.Checked = buttonOkEnabled;
				}
			}
			else
			{
				if (e.Item.Checked == true)
				{
					buttonOkEnabled = true;
				}
				else
				{
					// OK stays enabled while any row, row 0 included, is still checked.
					foreach (ListViewItem item in listViewUnmatchedPages.Items)
					{
						if (item.Checked == true)
						{
							buttonOkEnabled = true;
							break;
						}
					}
				}
			}
			buttonOK.Enabled = buttonOkEnabled;
		}


		#endregion

		#region Windows Form Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogBatchPageMatchSummaryExtract));
			groupBoxOptions = new GroupBox();
			checkBoxOverwriteExistingFiles = new CheckBox();
			checkBoxUpdateHyperLinksRelativePath = new CheckBox();
			checkBoxUsePageLabel = new CheckBox();
			checkBoxOpenFiles = new CheckBox();
			checkBoxSeparateFiles = new CheckBox();
			groupBoxUnmatchedPages = new GroupBox();
			listViewUnmatchedPages = new ListView();
			columnHeaderPageItem = new ColumnHeader();
			toolTip = new ToolTip(components);
			groupBoxOptions.SuspendLayout();
			groupBoxUnmatchedPages.SuspendLayout();
			SuspendLayout();
			//
			// buttonOK
			//
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Click += new EventHandler(buttonOK_Click);
			//
			// buttonCancel
			//
			resources.ApplyResources(buttonCancel, "buttonCancel");
			//
			// groupBoxOptions
			//
			resources.ApplyResources(groupBoxOptions, "groupBoxOptions");
			groupBoxOptions.Controls.Add(checkBoxOverwriteExistingFiles);
			groupBoxOptions.Controls.Add(checkBoxUpdateHyperLinksRelativePath);
			groupBoxOptions.Controls.Add(checkBoxUsePageLabel);
			groupBoxOptions.Controls.Add(checkBoxOpenFiles);
			groupBoxOptions.Controls.Add(checkBoxSeparateFiles);
			groupBoxOptions.Name = "groupBoxOptions";
			groupBoxOptions.TabStop = false;
			//
			// checkBoxOverwriteExistingFiles
			//
			resources.ApplyResources(checkBoxOverwriteExistingFiles, "checkBoxOverwriteExistingFiles");
			checkBoxOverwriteExistingFiles.Name = "checkBoxOverwriteExistingFiles";
			checkBoxOverwriteExistingFiles.UseVisualStyleBackColor = true;
			//
			// checkBoxUpdateHyperLinksRelativePath
			//
			resources.ApplyResources(checkBoxUpdateHyperLinksRelativePath, "checkBoxUpdateHyperLinksRelativePath");
			checkBoxUpdateHyperLinksRelativePath.Checked = true;
			checkBoxUpdateHyperLinksRelativePath.CheckState = CheckState.Checked;
			checkBoxUpdateHyperLinksRelativePath.Name = "checkBoxUpdateHyperLinksRelativePath";
			checkBoxUpdateHyperLinksRelativePath.UseVisualStyleBackColor = true;
			//
			// checkBoxUsePageLabel
			//
			resources.ApplyResources(checkBoxUsePageLabel, "checkBoxUsePageLabel");
			checkBoxUsePageLabel.Name = "checkBoxUsePageLabel";
			checkBoxUsePageLabel.UseVisualStyleBackColor = true;
			//
			// checkBoxOpenFiles
			//
			resources.ApplyResources(checkBoxOpenFiles, "checkBoxOpenFiles");
			checkBoxOpenFiles.Name = "checkBoxOpenFiles";
			checkBoxOpenFiles.UseVisualStyleBackColor = true;
			//
			// checkBoxSeparateFiles
			//
			resources.ApplyResources(checkBoxSeparateFiles, "checkBoxSeparateFiles");
			checkBoxSeparateFiles.Name = "checkBoxSeparateFiles";
			checkBoxSeparateFiles.UseVisualStyleBackColor = true;
			checkBoxSeparateFiles.CheckedChanged += new EventHandler(checkBoxSeparateFiles_CheckedChanged);
			//
			// groupBoxUnmatchedPages
			//
			resources.ApplyResources(groupBoxUnmatchedPages, "groupBoxUnmatchedPages");
			groupBoxUnmatchedPages.Controls.Add(listViewUnmatchedPages);
			groupBoxUnmatchedPages.Controls.Add(groupBoxOptions);
			groupBoxUnmatchedPages.Name = "groupBoxUnmatchedPages";
			groupBoxUnmatchedPages.TabStop = false;
			//
			// listViewUnmatchedPages
			//
			resources.ApplyResources(listViewUnmatchedPages, "listViewUnmatchedPages");
			listViewUnmatchedPages.CheckBoxes = true;
			listViewUnmatchedPages.Columns.AddRange(new ColumnHeader[] { columnHeaderPageItem });
			listViewUnmatchedPages.HeaderStyle = ColumnHeaderStyle.None;
			listViewUnmatchedPages.Items.AddRange(new ListViewItem[] { (ListViewItem)resources.GetObject("listViewUnmatchedPages.Items") });
			listViewUnmatchedPages.MultiSelect = false;
			listViewUnmatchedPages.Name = "listViewUnmatchedPages";
			listViewUnmatchedPages.ShowItemToolTips = true;
			listViewUnmatchedPages.UseCompatibleStateImageBehavior = false;
			listViewUnmatchedPages.View = View.Details;
			listViewUnmatchedPages.ItemChecked += new ItemCheckedEventHandler(listViewUnmatchedPages_ItemChecked);
			//
			// columnHeaderPageItem
			//
			resources.ApplyResources(columnHeaderPageItem, "columnHeaderPageItem");
			//
			// DialogBatchPageMatchSummaryExtract
			//
			AcceptButton = null;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBoxUnmatchedPages);
			FormBorderStyle = FormBorderStyle.Sizable;
			Name = "DialogBatchPageMatchSummaryExtract";
			FormClosed += new FormClosedEventHandler(DialogBatchPageMatchSummaryExtract_FormClosed);
			Load += new EventHandler(DialogComparisonSummary_Load);
			Controls.SetChildIndex(buttonOK, 0);
			Controls.SetChildIndex(buttonCancel, 0);
			Controls.SetChildIndex(groupBoxUnmatchedPages, 0);
			groupBoxOptions.ResumeLayout(false);
			groupBoxOptions.PerformLayout();
			groupBoxUnmatchedPages.ResumeLayout(false);
			ResumeLayout(false);
		}
		

		#endregion
	}

}
