/*
 * Runs a batch page-matching wizard for compare, overlay or slip-sheet work as a loop of modal
 * dialogs that share one BatchMatchManager. Step one is shown first; OK there opens a step-two
 * view model chosen by the operation, and OK in step two leads to the summary dialogs. Closing
 * step one to pick a region sets the result to Yes, which shows step one again. A finally block
 * closes both file lists, passing a changed flag only when step two ended with OK, then cleans up
 * the manager and restores the Sets close behavior.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using static DradeZa.Document;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.OverlayPages;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.SlipSheet;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs;
using System;
using Mirilix.Framework.Tabs;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogBatchPageMatchBaseModel
	{
		public DialogBatchPageMatchBaseModel(BatchOperationEnu pBatchOperation, IShowMessage messageManager, IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			_batchOperation = pBatchOperation;
			_batchMatchManager = new BatchMatchManager(_batchOperation, messageManager, _dmsManager, null, false);
			_stepOneVM = new DialogBatchPageMatchBaseViewModel(_batchOperation, _batchMatchManager, _dmsManager);
			_messageManager = messageManager;
		}

		public void DoBatchMatchWizard()
		{
			var dresult = BBDialogResult.Cancel;
			try
			{
				// Turned off here and turned back on in the finally block, so it is restored even
				// when the loop returns early or throws.
				_batchMatchManager.ToggleSetsDocumentCloseBehavior(false, _batchOperation);
				UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.DocDisplay, "BatchOverlay", "Open");
				do
				{
					// Returning here still runs the finally block, so the file lists are closed
					// and the manager cleaned up.
					if (Redline.Core == null || !Revu.Application.ParentWindowHasValidHandle)
					{
						return;
					}
					// Reset on each pass so that a cancelled step ends the loop unless the region
					// branch sets Yes.
					dresult = BBDialogResult.Cancel;
					_stepOneVM.ForceCancel = false;
					if (_stepOneVM.DialogService.ShowModal(_stepOneVM, null) == BBDialogResult.OK)
					{
						// show BatchMatchStepTwo
						dresult = ShowBatchMatchStepTwo();
						if (dresult == BBDialogResult.OK)
						{
							// show BatchMatchSummary
							ShowBatchMatchSummary();
						}
					}
					else if (_stepOneVM.SelectingRegion)
					{
						_stepOneVM.SelectingRegion = false;
						dresult = BBDialogResult.Yes;
						// When GetRegions returns true, the select button's text changes to the
						// edit label for the next showing of step one.
						if (_batchMatchManager.RegionManager.GetRegions())
						{
							_stepOneVM.SelectButtonText = CoreLoc.Translated.StrEditEllipses;
						}
					}
				}
				while (dresult == BBDialogResult.Yes);
				UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.DocDisplay, "BatchOverlay", "Close");
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				if (_stepOneVM != null)
				{
					// If step two was never shown, the null-conditional calls leave both flags
					// false.
					var revisedDocHasChanged = _stepTwoVM?.ModifiesRevisedDocs() ?? false;
					var currentDocHasChanged = _stepTwoVM?.ModifiesCurrentDocs() ?? false;

					// For example, if step two reports modified current documents but ends with
					// Cancel, both flags are forced false before the lists are closed.
					if (dresult != BBDialogResult.OK)
					{
						revisedDocHasChanged = currentDocHasChanged = false;
					}

					_stepOneVM.CurrentFilesViewModel.Close(currentDocHasChanged, pCheckInToken: _stepOneVM.CheckinToken);
					_stepOneVM.RevisedFilesViewModel.Close(revisedDocHasChanged, pCheckInToken: _stepOneVM.CheckinToken);

					_batchMatchManager.Cleanup();
					_batchMatchManager.ToggleSetsDocumentCloseBehavior(true, _batchOperation);
				}
			}
		}

		private BBDialogResult ShowBatchMatchStepTwo()
		{
			if (_stepOneVM.ForceCancel)
			{
				return BBDialogResult.Cancel;
			}

			// The step-two view model is built once and reused; on later passes ResetPageLists
			// reloads it for the match type now selected in step one.
			if (_stepTwoVM == null)
			{
				switch (_batchOperation)
				{
					case BatchOperationEnu.Compare:
						_stepTwoVM = new BatchCompareStepTwoViewModel(_batchMatchManager, _stepOneVM.SelectedMatchType.Value, false, _messageManager, _dmsManager, _stepOneVM);
						break;
					case BatchOperationEnu.Overlay:
						_stepTwoVM = new BatchOverlayStepTwoViewModel(_batchMatchManager, _stepOneVM.SelectedMatchType.Value, false, _dmsManager, _stepOneVM);
						break;
					case BatchOperationEnu.SlipSheet:
						_stepTwoVM = new BatchSlipSheetStepTwoViewModel(_batchMatchManager, _stepOneVM.SelectedMatchType.Value, false, _stepOneVM);
						break;
				}
			}
			else
			{
				_stepTwoVM.ResetPageLists(_stepOneVM.SelectedMatchType.Value);
			}

			return _stepOneVM.DialogService.ShowModal(_stepTwoVM);
		}

		private void ShowBatchMatchSummary()
		{
			if (_batchOperation == BatchOperationEnu.Compare)
			{
				// The extract dialog appears only for Compare when unmatched new revision pages
				// exist; a null list makes the comparison false and skips it.
				if (_batchMatchManager.UnmatchedNewRevisionPages?.Count > 0)
				{
					var ex = new BatchMatchSummaryExtractViewModel(_batchMatchManager, _dmsManager);
					ex.DialogService.ShowModal(ex);
				}
			}

			var dockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;

			// Tagging of new pages in the Sets tab's file runs only for Compare, and only when
			// that file exists and has new pages.
			if (_batchOperation == BatchOperationEnu.Compare && dockTabPageSet.PageSetBEXFile != null && dockTabPageSet.PageSetBEXFile.HasNewPages)
			{
				System.Windows.Forms.Application.DoEvents(); // To ensure the Batch Overlay Summary view model remains on top of Revu
				dockTabPageSet.PageSetBEXFile.DoTaggingOnNewPages(true);
			}

			// The summary dialog is shown for every operation once step two has returned OK.
			var dii = new BatchMatchSummaryViewModel(_batchOperation, _batchMatchManager, _dmsManager, true);
			dii.DialogService.ShowModal(dii);
		}

		private DialogBatchPageMatchBaseViewModel _stepOneVM;

		private BatchMatchStepTwoViewModel _stepTwoVM;

		private BatchMatchManager _batchMatchManager;

		private BatchOperationEnu _batchOperation;

		private readonly IShowMessage _messageManager;
		private readonly IWinDMSManager _dmsManager;
	}
}
