/*
 * Runs a content-cleanse (repair) pass over the pages picked in a single-document file selector,
 * using options the user toggles on this dialog. On OK, the toggles are copied into a
 * PDFContentCleanseOptions object and a progress dialog is run. That dialog calls
 * ProcessCleansePages, which cleanses each document inside its own transaction and writes a report
 * log. Progress comes from two places: a shared document progress event, filtered by a per-class
 * id, and a step after each finished document. Cancelling the progress dialog trips a token that
 * is passed into the cleanse call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using static Mirilix.Core.Utilities.GUI.BBDialogResult;
using DradeZa.Util;
using Mirilix.Core.Utilities.Dependencies;
using System.IO;
using UniqueID = DradeZa.UniqueID;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
	using Redline = Mirilix.Framework.Redline;

	public class CleanseContentViewModel : WindowViewModel
	{
		/// <summary>
		/// Resource key that FileSelectorViewModel.PromptForSaveMultipleFiles uses for its save
		/// prompt.
		/// </summary>
		private const string KEY_CLEANSE_MULTI_MOD_MSG = "CleanseMuiltiModMsg";

		/// <summary>
		/// One id per process, shared by every instance of the dialog; it is passed to
		/// ApplyCleansePages and used to tell this operation's progress events apart on the shared
		/// Redline.Core.Documents.OnProgressDoc event.
		/// </summary>
		private static readonly int CLEANSE_ID = UniqueID.Get();

        private DialogProgressViewModel _dialogProgress;

		/// <summary>
		/// Read and written by ProcessCleansePages and by the cancel handler, so it tracks whether
		/// the latest document cleanse succeeded.
		/// </summary>
		private bool _success;

		private PDFContentCleanseOptions _PDFCleanseOptions;

		private string _repairPDFReportFileName;

		private bool _processWipeouts;
		private bool _fixStripedImages;
		private bool _combineAdjacentImages;
		private bool _optimizeSolidColorImage;
		private bool _removeTextClipping;
		private bool _simplifyClippingPaths;
		private bool _repairFonts;
		private bool _cleanseContentStreams;

		private CancellationTokenSource _cancellationTokenSource;

		/// <summary>
		/// Set by ProcessCleansePages and read by Documents_OnProgressDoc to place a page-level
		/// progress value inside the overall range.
		/// </summary>
		private int _currentDocIndex;
		private int _currentDocPageCount;

		public CleanseContentViewModel(DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
			: base()
		{
			PageRangeFlags flags = RangeGroups.Default | RangeGroups.EvenOddOrientation;

			var validator = new CleanseContentFileValidator(BatchOperationEnu.RepairPDF);

			FileSelectorViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, flags, BatchOperationEnu.RepairPDF, dmsManager, Title, validator: validator, singleDoc: true);

			FileSelectorViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

			// Closes the file selector without saving, then closes the dialog with a Cancel
			// result.
			CleanupClosingCommand = new RelayCommand<object>((e) =>
			{
				FileSelectorViewModel.Close(false);
				RequestClose(Cancel);
			});

			//init the progress dialog
            _dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrCleansePageContents, true);
			//Add Event Handlers
            _dialogProgress.OnProgressProcess += this.ProcessCleansePages;
            // Both handlers are attached only here and removed by CleanUpProgress after the
            // progress run.
            _dialogProgress.OnProgressCancel += this.m_oDialogProgress_OnProgressCancel;
		}

		public IBBCommand CleanupClosingCommand { get; private set; }

		protected override void OnCancelExecute(object arg)
		{
			// Closes the selector with false before the base cancel runs; this is the same order
			// as CleanupClosingCommand.
			FileSelectorViewModel.Close(false);
			base.OnCancelExecute(arg);
		}

		public override string Title => CoreLoc.Translated.StrCleansePages;

		public FileSelectorViewModel FileSelectorViewModel { get; }

		private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Needed for GenericOK button becoming enabled immediately when doc is imported
			if (e.Action == NotifyCollectionChangedAction.Add ||
				e.Action == NotifyCollectionChangedAction.Remove ||
				e.Action == NotifyCollectionChangedAction.Reset)
			{
				OkCommand.RaiseCanExecuteChanged();
			}
		}
		
		/// <summary>
		/// Each of the eight option setters raises PropertyChanged only when the value changes, so
		/// re-setting the same value sends no notification.
		/// </summary>
		public bool ProcessWipeouts
		{
			get { return _processWipeouts; }
			set
			{
				if (_processWipeouts != value)
				{
					_processWipeouts = value;
					RaisePropertyChanged(nameof(ProcessWipeouts));
				}
			}
		}

		public bool FixStripedImages
		{
			get { return _fixStripedImages; }
			set
			{
				if (_fixStripedImages != value)
				{
					_fixStripedImages = value;
					RaisePropertyChanged(nameof(FixStripedImages));
				}
			}
		}

		public bool CombineAdjacentImages
		{
			get { return _combineAdjacentImages; }
			set
			{
				if (_combineAdjacentImages != value)
				{
					_combineAdjacentImages = value;
					RaisePropertyChanged(nameof(CombineAdjacentImages));
				}
			}
		}

		public bool OptimizeSolidColorImage
		{
			get { return _optimizeSolidColorImage; }
			set
			{
				if (_optimizeSolidColorImage != value)
				{
					_optimizeSolidColorImage = value;
					RaisePropertyChanged(nameof(OptimizeSolidColorImage));
				}
			}
		}

		public bool RemoveTextClipping
		{
			get { return _removeTextClipping; }
			set
			{
				if (_removeTextClipping != value)
				{
					_removeTextClipping = value;
					RaisePropertyChanged(nameof(RemoveTextClipping));
				}
			}
		}

		public bool SimplifyClippingPaths
		{
			get { return _simplifyClippingPaths; }
			set
			{
				if (_simplifyClippingPaths != value)
				{
					_simplifyClippingPaths = value;
					RaisePropertyChanged(nameof(SimplifyClippingPaths));
				}
			}
		}

		public bool RepairFonts
		{
			get { return _repairFonts; }
			set
			{
				if (_repairFonts != value)
				{
					_repairFonts = value;
					RaisePropertyChanged(nameof(RepairFonts));
				}
			}
		}

		public bool CleanseContentStreams
		{
			get { return _cleanseContentStreams; }
			set
			{
				if (_cleanseContentStreams != value)
				{
					_cleanseContentStreams = value;
					RaisePropertyChanged(nameof(CleanseContentStreams));
				}
			}
		}

		private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
		{
			pDialogProgress.OnProgressProcess -= ProcessCleansePages;
			pDialogProgress.OnProgressCancel -= m_oDialogProgress_OnProgressCancel;
			// Also detaches the document progress handler that OnOkExecute attached, so later
			// progress events from other operations no longer reach this instance.
			Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
		}
		protected override void OnOkExecute(object arg)
		{
			// Stops here and leaves the dialog open.
			if(!FileSelectorViewModel.CheckAndDisplayZeroPageFiles()) { return; }

			int _cleanseCount = 0;
			DMSCheckInToken _checkInToken;
			foreach (IPageRangeDocItem item in FileSelectorViewModel.DocItems)
				_cleanseCount += item.Pages.Count;

			// If the user declines the save prompt, nothing is cleansed and the dialog stays open.
			if (!FileSelectorViewModel.PromptForSaveMultipleFiles(KEY_CLEANSE_MULTI_MOD_MSG))
				return;
			
			_checkInToken = FileSelectorViewModel.PromptForCheckInMessage();

			_success = false;
			_cancellationTokenSource = new CancellationTokenSource();

			// Dialog names map onto option names that differ: ProcessWipeouts sets ProcessMasks,
			// CombineAdjacentImages sets CombineStripedImages and SimplifyClippingPaths sets
			// ReduceClippingComplexity.
			_PDFCleanseOptions = new PDFContentCleanseOptions();
			_PDFCleanseOptions.ProcessMasks = ProcessWipeouts;
			_PDFCleanseOptions.FixStripedImageTransparency = FixStripedImages;
			_PDFCleanseOptions.CombineStripedImages = CombineAdjacentImages;
			_PDFCleanseOptions.OptimizeSolidColorImages = OptimizeSolidColorImage;
			_PDFCleanseOptions.RemoveTextClipping = RemoveTextClipping;
			_PDFCleanseOptions.ReduceClippingComplexity = SimplifyClippingPaths;
			_PDFCleanseOptions.RepairFontIssues = RepairFonts;
			_PDFCleanseOptions.CleanseContentStreams = CleanseContentStreams;

			Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;

			// Runs ProcessCleansePages through the progress dialog; the steps after this read
			// _repairPDFReportFileName, which that method sets, so they rely on the run having
			// finished when this call returns.
			_dialogProgress.RunProgressTask();

			CleanUpProgress(_dialogProgress);

			// If the user answers Yes, the report file is opened with Process.Start.
			if (!string.IsNullOrEmpty(_repairPDFReportFileName))
				if (DialogService.ShowAlert(Title,CoreLoc.Translated.StrRepairPDFReportQuestion,
					AlertButtons.YesNo, AlertIcons.Question) == Yes)
					System.Diagnostics.Process.Start(_repairPDFReportFileName);


			// Closes the selector with true and the check-in token from the earlier prompt.
			FileSelectorViewModel.Close(true, _checkInToken);
			base.OnOkExecute(arg);
		}

		protected override bool OnOkCanExecute(object arg)
		{
			// If the selector or its list is null, the lifted comparison gives false, so OK stays
			// disabled.
			return FileSelectorViewModel?.DocItems?.Count > 0;
		}


		/// <summary>
		/// Progress report of the cleanse operation
		/// </summary>
		private void Documents_OnProgressDoc(DradeZa.Document pDocument, float pProgress, int pProgressID)
		{
			// Only progress reported for the cleanse operation is shown.
			if (pProgressID == CLEANSE_ID)
			{
				// Maps page-level progress into the whole run; for example, with document index 1,
				// pProgress 5, page count 10 and 4 items, the result is (1 + 5/10) / 4 = 0.375.
				float currentProgress = (_currentDocIndex + (pProgress / _currentDocPageCount)) / FileSelectorViewModel.DocItems.Count;
                _dialogProgress.Progress = currentProgress;
			}
		}

		private void ProcessCleansePages( DialogProgressViewModel pDialogProgress)
		{
			// The report log is written under the worker's log folder with a fixed file name.
			DocumentProcessReport report = new DocumentProcessReport(Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.LogFolder, "Repair PDF Report.log"));
			report.StartReport(CoreLoc.Translated.StrCleansePages, CoreLoc.Translated.StrRepairPDFReportDescription);

			try
			{
				double progress = 0;
				_currentDocIndex = 0;

				foreach (IPageRangeDocItem docItem in FileSelectorViewModel.DocItems)
				{
					// Items with no selected pages are skipped and do not advance
					// _currentDocIndex.
					if (docItem.Pages.Count == 0) { continue; }

					DradeZa.Document doc = docItem.Document;
					PDFUtil.Report.SetActiveDoc(doc);

					List<int> selectedPages = docItem.Pages;
					_currentDocPageCount = selectedPages.Count;

					// Groups all page edits on this document so they are either committed together
					// or rolled back together.
					doc.TransactionStart(CoreLoc.Translated.StrCleansePages, DocTransRebuildEnum.Unknown);

					string failureMessage;
					try
					{
						// Cleared before the call so that if ApplyCleansePages throws, the finally
						// block rolls the transaction back instead of committing it.
						_success = false;

						_success = ApplyCleanseContent.ApplyCleansePages(doc, selectedPages, CLEANSE_ID, withLM: true, withOC: true, pPDFCleanseOptions: this._PDFCleanseOptions, report, _cancellationTokenSource.Token, out failureMessage);
					}
					finally
					{
						if (_success)
						{
							doc.TransactionEnd();
						}
						else
						{
							// Rolls back this document's edits when the cleanse failed, was
							// cancelled or threw.
							doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
						}
					}

					if (!_success)
					{
						if (!string.IsNullOrEmpty(failureMessage))
						{
							DialogService.ShowAlert(Title, failureMessage, AlertButtons.Ok, AlertIcons.Error);
						}
						// Stops at the first failure; documents already processed keep their
						// committed changes and later documents are left untouched.
						return;
					}

					_currentDocIndex++;

					// After each finished document, progress snaps to the fraction of items done,
					// for example 2 of 4 gives 0.5.
					progress = Convert.ToSingle(_currentDocIndex) / Convert.ToSingle(FileSelectorViewModel.DocItems.Count);
					_dialogProgress.Progress = progress;
				}
			}
			finally
			{
				// Runs on normal completion, on an early return and on an exception, so the report
				// is always ended and its file name stored for OnOkExecute.
				_repairPDFReportFileName = report.EndReport();
			}
		}


        private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            // Signals the token that was passed into ApplyCleansePages; the token is created in
            // OnOkExecute before the progress run starts.
            _cancellationTokenSource.Cancel();
			_success = false;
		}	
	}

	/// <summary>
	/// Validator given to the file selector for the RepairPDF batch operation; it overrides only
	/// the feature-security check.
	/// </summary>
	class CleanseContentFileValidator : BaseEditActionFileValidator
	{
		public CleanseContentFileValidator(BatchOperationEnu pOperation): base(pOperation) { }

		protected override bool CheckFeatureSecurity(DradeZa.Document pDoc)
		{
			//If in readonly mode don't allow them to edit
			return !pDoc.DocSecurityFlags.CanEdit;
		}
	}
}
