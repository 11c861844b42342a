using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.DocumentManagement;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// A subclass specifically for multiple lists of file display.
    /// </summary>
    public class DualFileSelectorViewModel : FileSelectorViewModel
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="DualFileSelectorViewModel"/> class.
		/// </summary>
		/// <param name="pAllowedPageRanges">The allowed page ranges setting.</param>
		/// <param name="pBatchOperation">The batch operation type.</param>
		/// <param name="dmsManager">The DMS Manager.</param>
		/// <param name="pWindowTitle">The window title.</param>
		/// <param name="pTempDocuments">The temp documents.</param>
		/// <param name="pEditFiles">If set to <c>true</c> [p edit files].</param>
		public DualFileSelectorViewModel(PageRangeFlags pAllowedPageRanges, BatchOperationEnu pBatchOperation, IWinDMSManager dmsManager, string pWindowTitle = "", Documents pTempDocuments = null, bool pEditFiles = true)
			: base(null, 0, null, pAllowedPageRanges, pBatchOperation, dmsManager, pWindowTitle, pTempDocuments, null, pEditFiles, false, false, true, true, null)
		{
			// Avoid confusion that there is only one batch cache for both sides
			ShowLoadBatch = false;
			ShowSaveBatch = false;
		}

		/// <summary>
		/// Gets the sibling view model.
		/// </summary>
		public DualFileSelectorViewModel SiblingViewModel { get; private set; }

		/// <summary>
		/// Handles the CollectionChanged event of the DocItems control.
		/// </summary>
		protected override void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			base.DocItems_CollectionChanged(sender, e);

			// Duplicates are checked across both lists, so any change in membership here can
			// enable or disable the sibling's add command. Move and Replace leave membership
			// unchanged.
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
				SiblingViewModel?.AddOpenFilesCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Sets the sibling view model.
		/// </summary>
		/// <param name="pSiblingViewModel">The sibling view model.</param>
		public void SetSiblingViewModel(DualFileSelectorViewModel pSiblingViewModel)
		{
			// The link is one way; each side must be given the other for cross-list checks to work
			// in both directions.
			SiblingViewModel = pSiblingViewModel;
		}

		/// <summary>
		/// Check the document against all of the items in both ViewModel collections
		/// to see if the document is filed previously.
		/// </summary>
		/// <param name="pDoc">The document.</param>
		/// <param name="pShowSameFilenameError">Show the error for same filenames in differing locations.</param>
		/// <returns><c>true</c> if was already added; otherwise false</returns>
		internal override bool DocumentAlreadyAdded(Document pDoc, out bool pShowSameFilenameError)
		{
			// Returns true for two kinds of match. The first is the same Document instance, or the
			// same full file name ignoring case, in either list; that leaves
			// pShowSameFilenameError false. The second is only the same short name in this list,
			// which sets it true.
			pShowSameFilenameError = false;
			bool docAlreadyAdded = false;
			foreach (PageRangeDocItemWPF docItem in DocItems)
			{
				if (docItem.Document == pDoc || string.Compare(docItem.FileName, pDoc.LocalFileName, true) == 0)
				{
					docAlreadyAdded = true;
					break;
				}
			}
			if (!docAlreadyAdded)
			{
				if (SiblingViewModel?.DocItems?.Count > 0)
				{
					foreach (PageRangeDocItemWPF docItem in SiblingViewModel.DocItems)
					{
						if (docItem.Document == pDoc || string.Compare(docItem.FileName, pDoc.LocalFileName, true) == 0)
						{
							docAlreadyAdded = true;
							break;
						}
					}
				}
			}
			
			// Short-name check covers this list only, so "C:\a\plan.pdf" here blocks
			// "D:\b\plan.pdf" on this side but not on the sibling side.
			if (!docAlreadyAdded)
			{
				foreach (PageRangeDocItemWPF docItem in DocItems)
				{
					if (string.Compare(((IBasicBatchDocItem)docItem).ShortFileName, System.IO.Path.GetFileName(pDoc.LocalFileName), true) == 0)
					{
						docAlreadyAdded = true;
						pShowSameFilenameError = true;
						break;
					}
				}
			}

			return docAlreadyAdded;
		}

		/// <summary>
		/// Convenience method for global display error message.
		/// </summary>
		protected override void DisplayDuplicateFileAddError()
		{
			DialogService.ShowAlert(_windowTitle, Core.Localization.CoreLoc.Translated.ErrStrBatchMatchDuplicateFilename, AlertButtons.OK, AlertIcons.Warning);
		}

		/// <summary>
		/// Saves the dual batch.
		/// </summary>
		public async Task SaveDualBatch()
		{
			await SaveBatchFileAccess().ConfigureAwait(true);
		}

		/// <summary>
		/// This child class version is used in the Save Batch and if clicked calls this method.
		/// </summary>
		/// <param name="pFilename">The filename.</param>
		protected override bool SaveBatch(string pFilename)
		{
			var currentRevisionPages = new List<IPageRangeDocItem>(DocItems.Count);
			var newRevisionPages = new List<IPageRangeDocItem>();
			currentRevisionPages.AddRange(DocItems);

			if (SiblingViewModel?.DocItems?.Count > 0)
			{
				newRevisionPages.AddRange(SiblingViewModel.DocItems);
			}

			// This list is always written as the current revision and the sibling as the new
			// revision, matching how LoadBatch splits them. Call SaveDualBatch and LoadDualBatch
			// on the same side, or the lists swap.
			return BatchFileHelper.SaveBatch(pFilename, newRevisionPages, currentRevisionPages);
		}

		/// <summary>
		/// The newer support version to put back the documents and restore the state of the page ranges with filters to open and valid file checks.
		/// </summary>
		public async Task LoadDualBatch()
		{
			await LoadBatchFileAccess().ConfigureAwait(true);
		}

		/// <summary>
		/// Loads the batch.
		/// </summary>
		/// <param name="pFilename">The filename.</param>
		protected override void LoadBatch(string pFilename)
		{
			NewItems.Clear();
			var container = BatchFileHelper.DeserializeBatchFile(pFilename, _messageManager);
			var selectedFiles = LoadDocsFromBatch(container, true, true);
			bool anyDocSameFilenameError = false;

			// Notifications on both lists stay suspended for the whole load and are resumed in
			// finally, so an exception still leaves both lists raising events.
			SuspendNotification();
			SiblingViewModel?.SuspendNotification();
			try
			{
				bool showSameFilenameErrorForDoc = false;
				foreach (Document validFile in selectedFiles.ValidFiles)
				{
                    //current revision items
                    var item = container.CurrentRevisionItems.FirstOrDefault(x => x.Filename.Equals(validFile.FileName));
					if (item != null)
					{
						if (!DocumentAlreadyAdded(validFile, out showSameFilenameErrorForDoc))
						{
							PageRangeDocItemWPF pageRangeDocItemWPF = CreatePageRangeItemFromBatchItem(validFile, item);

							pageRangeDocItemWPF.PropertyChanged += FileSelectorViewModel_PropertyChanged;

							// NewItems collects only items added to this list; items added to the
							// sibling are not recorded here.
							NewItems?.Add(pageRangeDocItemWPF);
							AddToCollection(pageRangeDocItemWPF);
						}
						else
							anyDocSameFilenameError |= showSameFilenameErrorForDoc;
					}

					//new revision items
					item = container.NewRevisionItems.FirstOrDefault(x => x.Filename.Equals(validFile.FileName));
					if (item != null)
					{
						if (!SiblingViewModel.DocumentAlreadyAdded(validFile, out showSameFilenameErrorForDoc))
						{
							PageRangeDocItemWPF pageRangeDocItemWPF = CreatePageRangeItemFromBatchItem(validFile, item);

							pageRangeDocItemWPF.PropertyChanged += FileSelectorViewModel_PropertyChanged;

							SiblingViewModel?.AddToCollection(pageRangeDocItemWPF);
						}
						else
							anyDocSameFilenameError |= showSameFilenameErrorForDoc;
					}

				}

				if (anyDocSameFilenameError)
					DisplayDuplicateFileAddError();
			}
			finally
			{
				ResumeNotification();
				SiblingViewModel?.ResumeNotification();
			}

			AddSkippedHelper(selectedFiles);
		}

		/// <summary>
		/// Alert for Zero File pages if any of the docs contain zero pages.
		/// </summary>
		/// <returns></returns>
		public override bool CheckAndDisplayZeroPageFiles()
		{
			Dictionary<string, string> filesWithNoPages = new Dictionary<string, string>();
			foreach (IPageRangeDocItem docItem in DocItems)
			{
				if (docItem.Pages.Count == 0)
				{
					filesWithNoPages.Add(docItem.FileName, Core.Localization.CoreLoc.Translated.StrThereAreNoPagesToOperate);
				}
			}

			foreach (IPageRangeDocItem docItem in SiblingViewModel.DocItems)
			{
				if (docItem.Pages.Count == 0)
				{
					filesWithNoPages.Add(docItem.FileName, Core.Localization.CoreLoc.Translated.StrThereAreNoPagesToOperate);
				}
			}

			// With no zero-page files, no dialog is shown and the method returns true, even for
			// empty lists.
			if (filesWithNoPages.Count > 0)
			{
				// Both lists need at least one file with pages. If either has none, the method
				// returns false even when the user accepts the summary.
				bool docsLeftToOperate = DocItems.Any(docItem => docItem.Pages.Any()) && SiblingViewModel.DocItems.Any(docItem => docItem.Pages.Any());
				var dialogErrorSummaryViewModel = new DialogBatchErrorSummaryViewModel(filesWithNoPages, _windowTitle, false, _dmsManager, docsLeftToOperate);

				if (DialogService.ShowModal(dialogErrorSummaryViewModel) == BBDialogResult.Cancel || !docsLeftToOperate)
					return false;
			}

			return true;
		}
	}
}
