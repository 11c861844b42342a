/*
 * Extracts the unmatched new-revision pages that the user selects into new PDF files, either one
 * file per page or one file per source document. OnOkExecute groups the selected pages by source
 * file, asks whether to continue if a source is secured, asks for a DMS or local target folder,
 * and computes unique output names. It checks that each target can be written before starting. A
 * progress dialog then calls ProcessExtraction, which extracts each document and updates the
 * progress. Afterwards the option choices are saved to preferences, the dialog closes unless the
 * user cancelled, and the output files are opened if requested.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Support;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    using Redline = Mirilix.Framework.Redline;
    using UniqueID = DradeZa.UniqueID;
    using DMSManager = Mirilix.Framework.DMS.DMSManager;
    using SplitItem = Mirilix.Framework.Redline.SplitItem;

    /// <summary>
    /// Wraps one unmatched page with a display string that is built once in the constructor, so
    /// later changes to the page item do not show in ToString.
    /// </summary>
    public class FormattedUnmatchedExtractItem
    {
        private string _displayString;

        public BatchSinglePageItem BatchPageItem { get; }

        public FormattedUnmatchedExtractItem(BatchSinglePageItem pBatchPageItem) 
        {
            BatchPageItem = pBatchPageItem;
            _displayString = string.Format(CoreLoc.Translated.StrFileLabelIndexFormat, "", pBatchPageItem.ShortFileName, pBatchPageItem.DisplayLabel, "(", pBatchPageItem.DisplayPageIndex, pBatchPageItem.TotalPageCount, ")");
        }

        public override string ToString()
        {
            return _displayString;
        }
    }

	public class BatchMatchSummaryExtractViewModel : WindowViewModel
	{
        private const string KEY_INVALID_CHARS_MSG = "BatchPageMatchSummaryExtractInvalidCharsMsg";
		/// <summary>
		/// One entry per source document; _outFilesLists and _splitItemsLists are keyed by these
		/// same items and filled in the same loop, so lookups by an entry always find a value.
		/// </summary>
		private List<IPageRangeDocItem> _extractionDocItems;
		private Dictionary<IPageRangeDocItem, List<string>> _outFilesLists;
		private Dictionary<IPageRangeDocItem, List<SplitItem>> _splitItemsLists;

		private DialogProgressViewModel _dialogProgress;
		private ADMSFolder _DMSFolder;

		/// <summary>
		/// Set by the progress dialog's cancel event and read by ProcessExtraction, OnOkExecute and
		/// DoOpenFiles.
		/// </summary>
		private bool _userCancel;
        /// <summary>
        /// True when at least one document's extraction succeeded; it gates DoOpenFiles.
        /// </summary>
        private bool _success;

		/// <summary>
		/// Progress share of each document: 1 divided by the document count.
		/// </summary>
		private float _factor;
		private int _counter;

        private readonly IWinDMSManager _dmsManager;

		/// <summary>
		/// Static, so every instance in the process passes the same ID to ExtractPages.
		/// </summary>
		private static readonly int EXTRACTION_ID = UniqueID.Get();

		/// <summary>
		/// Initalizes an instance of the step three view model for the batch page matching process.
		/// </summary>
		/// <param name="pBatchMatchManager">The datastore for all the batch match information.</param>
		public BatchMatchSummaryExtractViewModel(BatchMatchManager pBatchMatchManager, IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			ExtractionPageItems = new RangeObservableCollection<FormattedUnmatchedExtractItem>();
			SelectedExtractionPageItems = new RangeObservableCollection<FormattedUnmatchedExtractItem>();
			// Subscribed so that OK enablement follows the selection count.
			SelectedExtractionPageItems.CollectionChanged += SelectedExtractionPageItems_CollectionChanged;

			_extractionDocItems = new List<IPageRangeDocItem>();
			_outFilesLists = new Dictionary<IPageRangeDocItem, List<string>>();
			_splitItemsLists = new Dictionary<IPageRangeDocItem, List<SplitItem>>();

			_dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrExtractingPages, true, 0, 100);
			_dialogProgress.OnProgressProcess += ProcessExtraction;
			_dialogProgress.OnProgressCancel += m_oDialogProgress_OnProgressCancel;

			// Assigning SeparateFiles first also sets UsePageLabel and OverwriteExistingFiles
			// through its setter, but only if the stored preference differs from the field's
			// default of false.
			this.SeparateFiles = APreferences.Keg.ExtractPagesAsSeparateFiles;
			this.OpenFiles = APreferences.Keg.ExtractPagesOpenFiles;
            this.UpdateHyperLinksRelativePath = false;

			// Notifications are suspended while the list is filled and resumed after the loop.
			this.ExtractionPageItems.SuspendNotification();
			foreach (BatchSinglePageItem bspi in pBatchMatchManager.UnmatchedNewRevisionPages)
			{
				this.ExtractionPageItems.Add(new FormattedUnmatchedExtractItem(bspi));
			}
			this.ExtractionPageItems.ResumeNotification();
        }

        public override string Title { get { return CoreLoc.Translated.StrBatchSlipsheetPages; } }

        public RangeObservableCollection<FormattedUnmatchedExtractItem> ExtractionPageItems { get; }

        /// <summary>
        /// Holds the selected revised pages.
        /// </summary>
        public RangeObservableCollection<FormattedUnmatchedExtractItem> SelectedExtractionPageItems { get; set; }

		private void SelectedExtractionPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only these actions are handled because OK depends solely on the selection count,
			// which Move and Replace do not change.
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
			{
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		#region save dialog properties
		// Separate Files
		private bool _separateFiles;
		public bool SeparateFiles
		{
			get { return _separateFiles; }
			set
			{
				if (_separateFiles != value)
				{
					_separateFiles = value;
					this.RaisePropertyChanged("SeparateFiles");
					// The two dependent options follow this one: switching it off forces both to
					// false, and switching it on restores both from preferences.
					UsePageLabel = value && APreferences.Keg.ExtractPagesUsePageLabel;
					OverwriteExistingFiles = value && APreferences.Keg.ExtractPagesOverwriteExistingFile;
				}
			}
		}

		// Use Page Label
		private bool _usePageLabel;
		public bool UsePageLabel
		{
			get { return _usePageLabel; }
			set
			{
				if (_usePageLabel != value)
				{
					_usePageLabel = value;
					this.RaisePropertyChanged("UsePageLabel");
				}
			}
		}

		// Overwrite Existing Files
		private bool _overwriteExistingFiles;
		public bool OverwriteExistingFiles
		{
			get { return _overwriteExistingFiles; }
			set
			{
				if (_overwriteExistingFiles != value)
				{
					_overwriteExistingFiles = value;
					this.RaisePropertyChanged("OverwriteExistingFiles");
				}
			}
		}

		// Open New Files
		private bool _openFiles;
		public bool OpenFiles
		{
			get { return _openFiles; }
			set
			{
				if (_openFiles != value)
				{
					_openFiles = value;
					this.RaisePropertyChanged("OpenFiles");
				}
			}
		}

		// Correct Hyperlinks Relative Path
		private bool _updateHyperLinksRelativePath;
		public bool UpdateHyperLinksRelativePath
		{
			get { return _updateHyperLinksRelativePath; }
			set
			{
				if (_updateHyperLinksRelativePath != value)
				{
					_updateHyperLinksRelativePath = value;
					this.RaisePropertyChanged("UpdateHyperLinksRelativePath");
				}
			}
		}
		#endregion

		private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
		{
			_userCancel = true;
		}

		/// <summary>
		/// Called only after a run that was not cancelled, so after a cancel the dialog can start
		/// another run with the same handlers.
		/// </summary>
		private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
		{
			pDialogProgress.OnProgressProcess -= ProcessExtraction;
			pDialogProgress.OnProgressCancel -= m_oDialogProgress_OnProgressCancel;
		}

		private void Documents_OnProgressDoc(Document pDoc, float pProgress, int pProgressID)
		{
            //Do not Remove This Code, we do not understand why setting this here will
            //fix crashing when there are many documents & pages. If we take this code
            //out and test large sets of documents will crash.
		}

		protected override void OnOkExecute(object arg)
		{
			try
			{
				_userCancel = false;
				_success = false;
				// Per-run state is reset because OK can run again on the same instance after a
				// cancelled run.
				_extractionDocItems.Clear();
				_outFilesLists.Clear();
				_splitItemsLists.Clear();
				Dictionary<string, Dictionary<int, string>> pageLabels = new Dictionary<string, Dictionary<int, string>>();

                // Group pages by document
                List<int> tempPageList = null;
                Dictionary<int, string> tempPageLabels = null;

                foreach (FormattedUnmatchedExtractItem bspi in this.SelectedExtractionPageItems)
				{
                    var origItem = bspi.BatchPageItem;
					// pageLabels, keyed by full file name, records which documents are already
					// grouped; the matching entry in _extractionDocItems is then found by
					// comparing file names.
					if (pageLabels.ContainsKey(origItem.Doc.FullFileName) == true)
					{
						foreach (IPageRangeDocItem dr in _extractionDocItems)
						{
                            if (dr.Document.FullFileName == origItem.Doc.FullFileName)
							{
                                dr.Pages.Add(origItem.PageIndex);
								// Dictionary.Add throws if the same page index of one document is
								// selected twice; that exception would be caught and reported by
								// the catch block below.
								pageLabels[origItem.Doc.FullFileName].Add(origItem.PageIndex, origItem.DisplayLabel);
								break;
							}
						}
					}
					else
					{
						tempPageList = new List<int>();
                        tempPageList.Add(origItem.PageIndex);
						tempPageLabels = new Dictionary<int, string>();
                        tempPageLabels.Add(origItem.PageIndex, origItem.DisplayLabel);

                        // A new group starts with a list that holds only this page; later pages of
                        // the same file are appended to that list.
                        _extractionDocItems.Add(new PageRangeDocItemWPF(origItem.Doc, tempPageList, origItem.PageIndex, true));
                        pageLabels.Add(origItem.Doc.FullFileName, tempPageLabels);
					}
				}

				// Check for secure files
				foreach (IPageRangeDocItem dr in _extractionDocItems)
				{
					if (dr.Document.SecurityEnabled)
					{
                        // One warning covers all secured sources: after OK the loop breaks, and
                        // Cancel stops the extraction before any folder is chosen.
                        BBDialogResult result = DialogService.ShowAlert(this.Title, CoreLoc.Translated.StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings, AlertButtons.OkCancel, AlertIcons.Warning);
                        if (result == Core.Utilities.GUI.BBDialogResult.Cancel)
                            return;

                        break;
					}
				}

				// Get Initial Directory
				var firstDoc = _extractionDocItems.First().Document;
                string directory = System.IO.Path.GetDirectoryName(firstDoc.LocalFileName);
				_DMSFolder = null;
				ADMSFolder parentFolder;
				if (firstDoc.DMSDocument != null)
				{
                    parentFolder = (firstDoc.DMSDocument as ADMSDocument).GetDMSFolder();
				}
				else
				{
					parentFolder = null;
				}

				// OK picks a DMS folder, Yes falls back to a local folder picker that starts in
				// the first document's directory, and Cancel stops. Any other result keeps that
				// directory, with _DMSFolder set by the out parameter.
				switch (_dmsManager.SelectFolderDialog(parentFolder, false, CoreLoc.Translated.StrSelectFolderToExtractFilesTo1, out _DMSFolder).ToBB())
				{
					case BBDialogResult.OK:
						directory = _DMSFolder.Path;
						break;
					case BBDialogResult.Yes:
						var args = DialogService.ShowOpenFolder(null, directory, false);
						if (args.Result == BBDialogResult.Cancel)
							return;
						directory = args.Paths[0];
						break;
					case BBDialogResult.Cancel:
						return;
				}


				List<SplitItem> splitPages = null;
				List<string> outFiles = null, processedFiles = null;
				string outFile = null;
				bool pageLabelWasNotSupported = false;
				StringBuilder sb = null;
				foreach (IPageRangeDocItem doc in _extractionDocItems)
				{
					splitPages = new List<SplitItem>();
					outFiles = new List<string>();
					// processedFiles is created once and shared across documents, so names already
					// taken by earlier documents in this run are also avoided.
					processedFiles = processedFiles ?? new List<string>();
					sb = new StringBuilder();
					string docName = Path.GetFileNameWithoutExtension(doc.Document.LocalFileName);
					string outFileBaseName = _DMSFolder != null ? _DMSFolder.Combine(directory, docName) : Path.Combine(directory, docName);
					if (this.SeparateFiles)
					{
						// Each page in a separate file
						foreach (int page in doc.Pages)
						{
							// Page Label or Page Number
							string filename = "";
							if (this.UsePageLabel)
							{
								// The page's display label becomes the file name; invalid
								// file-name characters are replaced and the flag remembers this
								// for the warning shown after extraction.
								filename = pageLabels[doc.Document.FullFileName][page] + ".pdf";
								pageLabelWasNotSupported = Win32Util.RemoveInvalidFilenameCharacters(ref filename) || pageLabelWasNotSupported;
							}
							else
							{
								// Without page labels every page of a document gets the same base
								// name, and the conflict check below tells them apart: for a local
								// file Plan.pdf, page index 0 gives Plan.pdf and page index 1
								// gives Plan (Page 2).pdf, with the localized page word.
								filename = outFileBaseName + ".pdf";
							}

							outFile = _DMSFolder != null ? _DMSFolder.Combine(directory, filename) : Path.Combine(directory, filename);

							// Check for conflict with one already added
							if (processedFiles.Contains(outFile))
							{
								// The conflict name uses the 1-based page number; if that name is
								// also taken, _1, _2 and so on are appended to it.
								sb.Clear();
								sb.Append(Path.GetFileNameWithoutExtension(filename));
								sb.Append(" (");
								sb.Append(CoreLoc.Translated.StrPage);
								sb.Append(' ');
								sb.Append(page + 1);
								sb.Append(").pdf");

								outFile = _DMSFolder != null ? _DMSFolder.Combine(directory, sb.ToString()) : Path.Combine(directory, sb.ToString());
								int dupCtr = 1;
								string dupBase = Path.GetFileNameWithoutExtension(sb.ToString());
								while (processedFiles.Contains(outFile))
								{
									string dupName = dupBase + "_" + dupCtr++ + ".pdf";
									outFile = _DMSFolder != null ? _DMSFolder.Combine(directory, dupName) : Path.Combine(directory, dupName);
								}
								processedFiles.Add(outFile);
							}
							else
							{
								processedFiles.Add(outFile);
							}

							// Check if file exists ( for multiple files and out file selected is different from original )
							if (!this.OverwriteExistingFiles)
							{
								// Existing files get a numeric suffix: if A.pdf exists the name
								// becomes A_1.pdf, then A_2.pdf, until no such file exists,
								// checked in the DMS folder or on the local file system.
								sb.Clear();
								sb.Append(Path.GetFileNameWithoutExtension(outFile));
								string filename2 = "";
								int ctr = 1;
								if (_DMSFolder != null)
								{
									while (_DMSFolder.FileExists(outFile))
									{
										//${fullPathWithoutExtension}_{index}.pdf
										filename2 = sb.ToString() + "_" + ctr++ + ".pdf";
										outFile = _DMSFolder.Combine(directory, filename2);
									}
								}
								else
								{
									while (File.Exists(outFile))
									{
										//${fullPathWithoutExtension}_{index}.pdf
										filename2 = sb.ToString() + "_" + ctr++ + ".pdf";
										outFile = Path.Combine(directory, filename2);
									}
								}
							}

							outFiles.Add(outFile);
							splitPages.Add(new SplitItem(doc.Document, this._DMSFolder, outFile, new List<int>() { page }));
						}
					}
					else
					{
						// Overwrite existing files if send pages as keep in the same file
						this.OverwriteExistingFiles = true;

						// Set base filename
						pageLabelWasNotSupported |= Win32Util.RemoveInvalidFilenameCharacters(ref docName);
						// The output name comes from the localized StrPagesFrom format applied to
						// the cleaned document name; an existing file adds a _N suffix, as in the
						// separate-files branch.
						outFileBaseName = Path.Combine(directory, string.Format(CoreLoc.Translated.StrPagesFrom, docName));
						outFile = outFileBaseName + ".pdf";

						int ctr = 1;
						//Check if file exists
						if (_DMSFolder == null)
						{
							while (File.Exists(outFile))
							{
								outFile = string.Format("{0}_{1}.pdf", outFileBaseName, ctr++);
							}
						}
						else
						{
							while (_DMSFolder.FileExists(outFile))
							{
								outFile = string.Format("{0}_{1}.pdf", outFileBaseName, ctr++);
							}
						}
						outFiles.Add(outFile);
						// One SplitItem carries all of the document's selected pages, while the
						// separate-files branch creates one per page.
						splitPages.Add(new SplitItem(doc.Document, this._DMSFolder, outFile, doc.Pages));
					}
					_outFilesLists.Add(doc, outFiles);
					_splitItemsLists.Add(doc, splitPages);

					//Check ability to alter destination documents...
					foreach (string fileName in outFiles)
					{

						if (_DMSFolder == null)
						{
							// For local targets CheckFileAccess shows its own alert, and returning
							// ends the whole run before any extraction starts.
							if (!CheckFileAccess(fileName))
								return;
						}
						else
						{
							if (_DMSFolder.FileExists(fileName))
							{
								// An existing DMS target must open as a DMS document and be
								// available; otherwise an alert explains why and the run stops.
								var admsDoc = _DMSFolder.DMS.OpenFileDMSDocument(fileName, false);
								if (admsDoc == null)
								{
									string msg = DMSManager.IsStudioProject(fileName) ? CoreLoc.Translated.ErrStrBatchMatchOutputOpenFromStudio : CoreLoc.Translated.ErrStrBatchMatchErrorCreatingDMSOutput;
									DialogService.ShowAlert(Title, string.Format(msg, System.IO.Path.GetFileName(fileName)), AlertButtons.Ok, AlertIcons.Error);
									return;
								}
								if (!admsDoc.IsAvailable(false))
								{
									DialogService.ShowAlert(System.IO.Path.GetFileName(fileName), CoreLoc.Translated.ErrStrFileExistsAndIsLocked, AlertButtons.Ok, AlertIcons.Error);
									return;
								}

							}
						}
					}
				}

				// With 4 documents each finished document adds 0.25, so progress reaches 0.5 after
				// the second one.
				_factor = 1.0f / _extractionDocItems.Count;
				// Counts finished documents, so after the first document progress is one factor.
				_counter = 0;
				// Subscribed only for the extraction run and removed again in the finally block.
				Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;
				// Runs ProcessExtraction through the OnProgressProcess handler.
				_dialogProgress.RunProgressTask(false);

				// After a cancel the dialog stays open, so the progress handlers are kept for another run.
				if (!_userCancel)
					CleanUpProgress(_dialogProgress);

				// The warning is shown through the show-again manager under KEY_INVALID_CHARS_MSG.
				if (pageLabelWasNotSupported)
				{
					Redline.Core.DialogShowAgainManager.ShowDialog(Redline.Core.ParentWindow, DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.StrExtractPagesComplete, CoreLoc.Translated.StrWarningPageLabelInvalidCharactersSubstituted, KEY_INVALID_CHARS_MSG);
				}

				// Save Preferences
				APreferences.Keg.ExtractPagesAsSeparateFiles = SeparateFiles;
				if (SeparateFiles)
				{
					APreferences.Keg.ExtractPagesUsePageLabel = UsePageLabel;
					APreferences.Keg.ExtractPagesOverwriteExistingFile = OverwriteExistingFiles;
				}
				APreferences.Keg.ExtractPagesOpenFiles = OpenFiles;
			}
			catch (Exception e)
			{
				// Errors are reported and not rethrown, so the finally block still runs.
				PDFUtil.Report.Err(e);
			}
			finally
			{
				Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
				if (!_userCancel)
				{
					// The dialog closes on every path that did not cancel the progress dialog,
					// including the early returns above.
					base.OnOkExecute(arg);
				}

				// Safe to call on every path, since it opens files only after at least one
				// successful, uncancelled extraction.
				DoOpenFiles();
			}
		}

		protected override bool OnOkCanExecute(object arg)
		{
			return this.SelectedExtractionPageItems.Count > 0;
		}

		/// <summary>
		/// Returns true for a file that does not exist yet. An existing file must not be read-only,
		/// must not be open as a document here, and must open for exclusive read and write; each
		/// refusal shows an alert and returns false.
		/// </summary>
		private bool CheckFileAccess(string pFileName)
		{
            System.IO.FileInfo fi = new System.IO.FileInfo(pFileName);
			if (!fi.Exists)
				return true;

			if (fi.IsReadOnly)
			{
				DialogService.ShowAlert(this.Title, string.Format(CoreLoc.Translated.StrErrFileIsReadOnly, Path.GetFileName(pFileName)), AlertButtons.Ok, AlertIcons.Error);
				return false;
			}

			foreach (Document doc in Redline.Core.Documents)
			{
				if (pFileName == doc.FullFileName)
				{
					DialogService.ShowAlert(this.Title, string.Format(CoreLoc.Translated.StrErrFileIsOpen, Path.GetFileName(pFileName)), AlertButtons.Ok, AlertIcons.Error);
					return false;
				}
			}

			FileStream stream = null;
			try
			{
				// Opening with FileShare.None fails while any other handle is open, which is how a
				// lock held by another process is detected.
				stream = new FileStream(pFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch
			{
				DialogService.ShowAlert(this.Title, string.Format(CoreLoc.Translated.ErrStrFileXIsCurrentlyLockedByAnotherProcess, Path.GetFileName(pFileName)), AlertButtons.Ok, AlertIcons.Error);
				return false;
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}

			return true;
		}

        /// <summary>
        /// Extracts each document in turn; a cancel is checked only after a document finishes, so
        /// the current document is completed and the rest are skipped.
        /// </summary>
        private void ProcessExtraction(DialogProgressViewModel pDialogProgress)
		{
            var success = false;
            var pageLabelWasNotSupported = false;

			foreach (IPageRangeDocItem doc in _extractionDocItems)
			{
				success = Revu.Application.ExtractPages(doc.Document, doc.Pages
					, this._DMSFolder
					, this._outFilesLists[doc]              /* Out files */
					, false                                 /* as flat */
					, EXTRACTION_ID                         /* ID */
					, ref pageLabelWasNotSupported          /* Page label not supported */
					, this._splitItemsLists[doc]            /* Split pages */
					, UpdateHyperLinksRelativePath
					, true                                  /* Save file? */
					, OverwriteExistingFiles                /* Override files */
					, false                                 /* Enforce override */
					, true                                  /* Copy comments */
					, false                                 /* All comments */
					);

				if (_userCancel)
					return;

				_counter++;
				pDialogProgress.Progress = _counter * _factor;
				// One successful document is enough to set _success, even if later documents fail.
				if (success)
					_success = true;

			} // Loop through alert => documents
		}

		private void DoOpenFiles()
		{
			if (_success && !_userCancel)
			{
				if (this.OpenFiles)
				{
					Documents.DocumentOpenResultEnu result;
					foreach (IPageRangeDocItem doc in _extractionDocItems)
					{
						List<string> files = _outFilesLists[doc];
						foreach (string file in files)
						{
							try
							{
								// Empty names are skipped, and a file-format error on one file is
								// reported without stopping the remaining files.
								if (!string.IsNullOrEmpty(file))
									_dmsManager.Open(file, false, false, out result);
							}
							catch (PDFFileFormateException pex)
							{
								PDFUtil.Report.Err(pex);
								DialogService.ShowAlert(Title, pex.Message, AlertButtons.Ok, AlertIcons.Error);
							}
						}
					}
				}
			}
		}
    }
}
