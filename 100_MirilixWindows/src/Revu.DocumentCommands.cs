using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Runtime;
using System.Runtime.Versioning;
using System.Diagnostics.CodeAnalysis;
using Mirilix;
using Mirilix.Core.Entitlement;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.View;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Core.Application;
using Mirilix.Windows.Support;
using Mirilix.Framework.Support.ReduceFileSize;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.BatchSign;
using Mirilix.Windows.Dialogs.BatchSummary;
using Mirilix.Windows.Tools;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.Model.PDF.Core.Models;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.XFA;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Core.Utilities.Networking;
using Mirilix.FeatureFlags;
using Mirilix.Core.Logger;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Size = System.Drawing.Size;
using BB_Rectangle = System.Drawing.Rectangle;
using BBPoint3D = System.Windows.Media.Media3D.Point3D;
using Mirilix.Core.Analytics;
using Mirilix.Windows.View.MarkupButtons;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using DialogInsertPages = Mirilix.Redline.Dialogs.PagesManagement.DialogInsertPages;
using DialogCropPages = Mirilix.Redline.Dialogs.PagesManagement.DialogCropPages;
using DialogHeaderFooter = Mirilix.Redline.Dialogs.PagesManagement.DialogHeaderFooter;
using DialogMarkupSpellingMistakes = Mirilix.Redline.Dialogs.Spelling.DialogMarkupSpellingMistakes;
using EmailUtil = Mirilix.Redline.Support.EmailUtil;
using Mirilix.Redline.Dialogs.Spelling;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

	public partial class Revu : Mirilix.Framework.Redline, Mirilix.Types.Core.Interfaces.IUserSettings, IParentForm, IPhotoPreviewModelFactory
	{
		#region Functions
		/// <summary>
		/// Adds a bookmark with the supplied text to the active document.
		/// </summary>
		/// <param name="pText">Text of the bookmark.</param>
		public void AddBookmark(string pText)
		{
			if (ActiveDocument != null)
			{
				InputManager.ClearInputFlags();
				DockTabBookmarks oDockTabBookmarks = DockTabs["Bookmarks"] as DockTabBookmarks;
				oDockTabBookmarks.ShowTab();
				oDockTabBookmarks.AddBookmark(pText);
			}
		}

		/// <summary>
		/// Display Spell Check dialog.
		/// </summary>
		public void CheckSpelling()
		{
			Document pDoc = ActiveDocument;
			if (pDoc != null && (pDoc.DocSecurityFlags.CanComment || pDoc.DocSecurityFlags.CanFillFormFields))
			{
				DialogSpellCheck oSpellDialog = new DialogSpellCheck(_messageManager);
				oSpellDialog.ShowDialog(ParentWindow);
				oSpellDialog.Dispose();
			}
		}
		
		/// <summary>
		/// Shows help.
		/// </summary>
		public void ShowHelp()
		{
			try
			{
				string strHelpUrl = CoreLoc.Regional.StrRevuHelpWebResource;

				try
				{
					INetworkListManager networklistManager = (INetworkListManager)new NetworkListManager();

					if (!networklistManager.IsConnectedToInternet)
					{
						var messageBox = new MessageBoxViewModel(CoreLoc.Translated.StrHelp, null, CoreLoc.Translated.StrOfflineHelp, AlertIcons.Information, false, AlertButtons.Ok.ToDialogResults(), null, BBDialogResult.OK);
						messageBox.DialogService.ShowModal(messageBox, null);
						return;
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex, "Failed to determine network status before opening help.");
				}

				ActiveWorkspaceControl.AddWebTab(strHelpUrl, true, WebTabControlFlagsEnum.NavButtons | WebTabControlFlagsEnum.RefreshButton | WebTabControlFlagsEnum.AddressBar, false);
				Analytics.EventTrack(AnalyticsCategory.Help, "ShowHelp");
			}
			catch
			{
			}
		}

		/// <summary>
		/// Create a new Email and add any selected (or all, if none explicitly selected) pages
		/// of the current document as an attachment.
		/// </summary>
		public void Email()
		{
			var dc = ActiveDocumentContext;

			if (dc != null)
			{
				Email(dc.Document, dc.GetSelectedPages(true));
			}
			else
			{
				Email(null, null);
			}
		}

		public void Email(Document pDocument, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			EmailUtil util = new EmailUtil();
			util.LaunchDefault(pDocument, pSelectedPages);
		}

		/// <summary>
		/// Shows Document Header/Footer dialog.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentHeaderFooter(Page pActivePage, List<int> pSelectedPages, bool pIsEditing, bool isBatch = true)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			bool bCanClose = false;

			try
			{
				UpdateSetsCanCloseDocumentsInRevu(false, out bCanClose);

				DialogHeaderFooter dialog = new DialogHeaderFooter(m_oHeaderFooterManager, pActivePage?.Document, pActivePage?.Index ?? 0, pActivePage != null ? pSelectedPages : null, pIsEditing, isBatch, _messageManager, DMSManager);

				if (dialog.IsInitialized)
				{
					dialog.ShowDialog();

					RefreshDocument();
				}
			}
			finally
			{
				UpdateSetsCanCloseDocumentsInRevu(bCanClose, out bCanClose);
			}
		}

		/// <summary>
		/// Displays Crop Pages dialog.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentCropPageSetup(Page pActivePage, List<int> pSelectedPages, DialogCropPages.DialogCropPagesTab pCropPagesTab, BBRectangleF pCropBox)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			bool bCanClose = false;

			try
			{
				DialogCropPages crop = new DialogCropPages();
				UpdateSetsCanCloseDocumentsInRevu(false, out bCanClose);
				if (crop.Init(pActivePage?.Document, pActivePage?.Index ?? 0, pSelectedPages, pCropPagesTab))
				{
					crop.ShowDialog(ParentWindow, true, pCropBox.ToGDI());
					RefreshDocument();
				}

				crop.Dispose();
			}
			finally
			{
				UpdateSetsCanCloseDocumentsInRevu(bCanClose, out bCanClose);
			}
		}

		/// <summary>
		/// Displays Crop Pages dialog.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentCropPageSetupDeskew(Page pActivePage, BBPointF pStartPoint, BBPointF pEndPoint)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogCropPages crop = new DialogCropPages(_messageManager, DMSManager, null);

			if (crop.Init(pActivePage.Document, pActivePage.Index, DialogCropPages.DialogCropPagesTab.DeskewLine))
			{
				crop.ShowDialog(true, BBRectangleF.Empty, pStartPoint, pEndPoint);
				RefreshDocument();
			}

			crop.Dispose();
		}

		
		/// <summary>
		/// Displays Apply Stamp dialog.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentApplyStamp(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			bool bCanClose = false;

			try
			{
				UpdateSetsCanCloseDocumentsInRevu(false, out bCanClose);
				var viewModel = new ApplyStampViewModel(ActiveDocument, pActivePage?.Index ?? 0, pSelectedPages, DMSManager);
				viewModel.DialogService.ShowModal(viewModel);
			}
			finally
			{
				UpdateSetsCanCloseDocumentsInRevu(bCanClose, out bCanClose);
			}
		}

		// display Markup Spelling Mistakes dialog
		public void DocumentMarkupSpellingMistakes(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogMarkupSpellingMistakes obj = new DialogMarkupSpellingMistakes(_messageManager);

			if (pActivePage == null)
			{
				if (obj.Init(null, 0, null))
				{
					obj.ShowDialog(ParentWindow);
				}
			}
			else
			{
				if (obj.Init(pActivePage.Document, pActivePage.Index, pSelectedPages))
				{
					obj.ShowDialog(ParentWindow);
				}
			}
			obj.Dispose();
		}

		public void DocumentCreateHyperlinksFromURLs(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogCreateHyperlinksViewModel viewModel;

			if (pActivePage == null)
			{
				viewModel = new DialogCreateHyperlinksViewModel(null, 0, null, _messageManager, DMSManager);
			}
			else
			{
				viewModel = new DialogCreateHyperlinksViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, 
					_messageManager, DMSManager);
			}

			viewModel.DialogService.ShowModal(viewModel);
		}

		// display Translate Markups dialog
		public void DocumentTranslateMarkups(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogTranslateMarkupsWpfViewModel viewModel;

			if (pActivePage == null)
			{
				viewModel = new DialogTranslateMarkupsWpfViewModel(null, 0, null, DMSManager, _messageManager, Analytics);
			}
			else
			{
				viewModel = new DialogTranslateMarkupsWpfViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, DMSManager, _messageManager, Analytics);
			}

			viewModel.DialogService.ShowModal(viewModel);
		}

		// displays Page Numbering dialog
		public bool DocumentPageNumbering(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}

			if (pActivePage != null)
			{
				var viewModel = new DialogPageNumberingViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, DMSManager);
				viewModel.DialogService.ShowModal(viewModel);
			}

			return true;
		}

		public bool DocumentCopyPages(List<int> pSelectedPages)
		{
			if (PageClipboardUtil.CopyPages(ActiveDocument, pSelectedPages))
			{
				RefreshDocument();
				return true;
			}

			return false;
		}

		public bool DocumentCutPages(List<int> pSelectedPages)
		{
			if (PageClipboardUtil.CutPages(ActiveDocument, pSelectedPages, InputManager))
			{
				RefreshDocument();
				return true;
			}

			return false;
		}

		public void DocumentPastePages(int pActivePageIndex)
		{
			if (PageClipboardUtil.PastePages(ActiveDocument, pActivePageIndex, InputManager))
			{
				RefreshDocumentAndTabs(ActiveDocument);
			}
		}

		// displays Insert Blank Pages dialog
		public void DocumentInsertBlankPages(int pActivePageIndex)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogInsertBlankPageViewModel vm = new DialogInsertBlankPageViewModel(_messageManager);
			vm.InitializeInsertIntoExistingDocument(ActiveDocument, pActivePageIndex);
			if (vm.DialogService.ShowModal(vm) == BBDialogResult.OK)
			{
				RefreshDocument();
			}
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentInsertPages(int pActivePageIndex, string[] pInsertFiles)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogInsertPages oDialog = new DialogInsertPages();

			if (oDialog.Start(this, ActiveDocument, pActivePageIndex, pInsertFiles, false, false) && oDialog.ShowDialog(ParentWindow) == DialogResult.OK)
			{
				RefreshDocument();
			}

			oDialog.Dispose();

			// force the sets tab to redraw itself
			System.Windows.Forms.Application.DoEvents();
			// For Bug #4068 - Inserting pages via application domain doesn't do tagging
			var pSetTab = DockTabs["Sets"] as DockTabPageSet;
			if (pSetTab != null && pSetTab.PageSetBEXFile != null)
			{
				pSetTab.PageSetBEXFile.DoTaggingOnNewPages(false);
			}
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentLayerPages(int pActivePageIndex, string[] pInsertFiles)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DialogInsertPages oDialog = new DialogInsertPages();

			if (oDialog.Start(this, ActiveDocument, pActivePageIndex, pInsertFiles, false, true) && oDialog.ShowDialog(ParentWindow) == DialogResult.OK)
			{
				RefreshDocument();
			}

			oDialog.Dispose();
		}

		public void DocumentInsertScannedPages(int pActivePageIndex)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			InsertFromScannerViewModel viewModel = new InsertFromScannerViewModel();
			if (viewModel.Init(ActiveDocument, pActivePageIndex))
			{
				if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
				{
					RefreshDocument();
				}
			}
		}

		// displays the Extract Pages dialog
		public void DocumentExtractPages(List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DocumentContext dc = ActiveDocumentContext;

			if (dc == null)
			{
				return;
			}

			dc.ActiveAnnotation = null;

			if (pSelectedPages == null && dc.ActivePage != null)
			{
				// make a selection containing the single current page
				pSelectedPages = new List<int>();
				pSelectedPages.Add(dc.ActivePage.Index);
			}

			var viewModel = new DialogExtractPagesViewModel(dc.Document, dc.ActivePageIndex, pSelectedPages, DMSManager);
			viewModel.DialogService.ShowModal(viewModel);
		}

		public void SplitDocument(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			bool bCanClose = false;

			try
			{
				UpdateSetsCanCloseDocumentsInRevu(false, out bCanClose);

				var viewModel = new DialogSplitDocumentsViewModel(ActiveDocument, pActivePage?.Index ?? 0, pSelectedPages, DMSManager);

				if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
				{
					RefreshDocument();
				}
			}
			finally
			{
				UpdateSetsCanCloseDocumentsInRevu(bCanClose, out bCanClose);
			}
		}

		// displays the Replace Page dialog
		public void DocumentReplacePages(int pActivePageIndex, string pReplaceFile)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DocumentContext dc = ActiveDocumentContext;

			if (dc == null)
			{
				return;
			}

			dc.ActiveAnnotation = null;
			List<ADMSDocument> pDMSDocumentList = null;

			if (DoOpenFilesDialog(ref pReplaceFile, ref pDMSDocumentList))
			{
				DialogReplacePagesViewModel vm = new DialogReplacePagesViewModel();
				var dialog = new DialogReplacePages(vm);
				if (vm.Init(dc.Document, pActivePageIndex, pReplaceFile, pDMSDocumentList, _messageManager) && dialog.ShowDialog(ParentWindow) == true)
				{
					RefreshDocument();
				}
			}
		}

		bool DoOpenFilesDialog(ref string pReplaceWithFile, ref List<ADMSDocument> pDMSDocumentList)
		{
			// already opened
			if (pReplaceWithFile != null)
			{
				return true;
			}
			DialogResult result = DMSManager.OpenFilesDialog(null, true, false, false, false, DMSFileFilterType.PDF, out pDMSDocumentList);

			switch (result)
			{
				case DialogResult.OK:
					if (pDMSDocumentList != null && pDMSDocumentList.Count == 0)
					{
						return false;
					}
					break;

				case DialogResult.Retry: // asked to browse for file
					OpenFileDialog od = new OpenFileDialog();
					od.Filter = CoreLoc.Translated.StrPDFFilter;
					if (od.ShowDialog(ParentWindow) == DialogResult.OK)
					{
						pReplaceWithFile = od.FileName;
					}
					else
					{
						return false; // do nothing
					}
					break;

				case DialogResult.Cancel:
					return false; // do nothing
			}

			return true;
		}

		// display Batch SlipSheet Wizard
		public void DocumentBatchSlipSheetPages()
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			var bpmbm = new DialogBatchPageMatchBaseModel(Dialogs.PagesManagement.BatchOperationEnu.SlipSheet, _messageManager, DMSManager);

			bpmbm.DoBatchMatchWizard();
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentDeletePages(List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			DocumentContext dc = ActiveDocumentContext;

			if (dc == null)
			{
				return;
			}

			dc.ActiveAnnotation = null;

			if (pSelectedPages == null && dc.ActivePage != null)
			{
				// make a selection containing the single current page
				pSelectedPages = new List<int>();
				pSelectedPages.Add(dc.ActivePage.Index);
			}

			DockTabSignatures pSignaturesTab = DockTabs["Signatures"] as DockTabSignatures;
			BBDialogResult dialogResult;

			try
			{
				// suspend document signatures while the document is being modified
				if (pSignaturesTab != null)
				{
					pSignaturesTab.SuspendOnAcroFormInvalidate();
				}

				var viewModel = new DialogDeletePagesViewModel(dc.Document, dc.ActivePageIndex, pSelectedPages, DMSManager);
				dialogResult = viewModel.DialogService.ShowModal(viewModel);
			}
			finally
			{
				// reactivate document signatures
				if (pSignaturesTab != null)
				{
					pSignaturesTab.ResumeOnAcroFormInvalidate();
				}
			}

			if (dialogResult == BBDialogResult.OK)
			{
				RefreshDocument();
			}
		}

		// display Batch Summary wizard
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DoBatchSummary(List<int> selectedPages, AnalyticsCategory analyticsCategory, Mirilix.Core.Application.MarkupList.MarkupListDataModel.SummaryTypeEnum? summaryType = null)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			var markupsTab = DockTabs["Markups"] as DockTabMarkup;
			var batchSummaryManager = new BatchSummaryManager(Analytics, analyticsCategory, UnitsManager, ActiveDocument, markupsTab, _messageManager, InputManager, DMSManager);

			if (summaryType.HasValue)
			{
				batchSummaryManager.Configuration.ExportFormat = summaryType.Value;
			}

			bool wizardComplete = true;
			var pageIndex = (ActivePage != null) ? ActivePage.Index : 0;

			var document = ActiveDocument;

			if (document != null && document.IsMipDocument)
			{
				document = null;
			}

			using (var viewModel = new BatchSummaryViewModel(batchSummaryManager, document, pageIndex, selectedPages, Analytics, EntitlementService, _messageManager, InputManager, DMSManager))
			{
				try
				{
					if (batchSummaryManager.Model == null &&
						document != null &&
						!document.IsPackage)
					{
						Application.DoErrorMessage(CoreLoc.Translated.ErrStrUnexpectedError);
						return;
					}

					while (wizardComplete)
					{
						wizardComplete = viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK &&
						                 !batchSummaryManager.ExecuteBatchSummary();
						if (wizardComplete)
						{
							viewModel.ResetResult();
						}
					}
				}
				finally
				{
					batchSummaryManager.CleanUp();
				}
			}
		}


		// display Batch Sign wizard
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void DocumentBatchSign()
		{
			Document activeDocument = ActiveDocument;
			if (activeDocument != null && activeDocument.IsDirty)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat(CoreLoc.Translated.StrTheFileIsDirtyBatch + Environment.NewLine, activeDocument.FileName, CoreLoc.Translated.StrSignSeal);
				sb.AppendLine(Environment.NewLine + CoreLoc.Translated.StrSaveChanges);
				var vm = new MessageBoxViewModel(CoreLoc.Translated.StrSignSeal, null, sb.ToString(), AlertButtons.YesNo,
					AlertIcons.Warning, false, null, BBDialogResult.Yes);
				BBDialogResult res = vm.DialogService.ShowModal(vm);
				if (res == BBDialogResult.Yes)
					Save();
				else if (res != BBDialogResult.No)
					return;
			}

			int currentPageIndex = (ActivePage != null) ? ActivePage.Index : 0;
			List<int> selectedPages = ActiveDocumentContext?.GetSelectedPages(true);

			BatchSignWizard wizard = new BatchSignWizard(DradeZa.APreferences.Keg, UnitsManager, DMSManager);
			if (wizard.Show(activeDocument, currentPageIndex, selectedPages) == BBDialogResult.Retry)
			{
				DocumentBatchSign();
			}
		}

		// display ReduceFileSize Batch Wizard
		public void DocumentReduceFileSize()
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			bool rebuildPageSetList = false;

			DockTabPageSet pSetTab = DockTabs["Sets"] as DockTabPageSet;
			if (pSetTab != null && pSetTab.PageSetBEXFile != null)
			{
				rebuildPageSetList = pSetTab.PageSetBEXFile.m_bRebuildPageSetList;
				pSetTab.PageSetBEXFile.m_bRebuildPageSetList = false;
			}

			var document = ActiveDocument;
			var currentPageIndex = ActivePage?.Index ?? 0;
			var selectedPages = ActiveDocumentContext?.GetSelectedPages(true);
			var viewModel = new DialogReduceFileSizeSimpleViewModel(m_oReduceFileSizeOptionsManager, document, currentPageIndex, selectedPages, DMSManager);

			if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
			{
				viewModel.ShowSummary(ParentWindow as System.Windows.Forms.Control);
				RefreshDocument();
			}

			if (pSetTab != null && pSetTab.PageSetBEXFile != null)
			{
				pSetTab.PageSetBEXFile.m_bRebuildPageSetList = rebuildPageSetList;
			}
		}

		public void DocumentCleanseContent(Page pActivePage, List<int> pSelectedPages)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}

			bool bCanClose = false;

			try
			{
				UpdateSetsCanCloseDocumentsInRevu(false, out bCanClose);

				var vm = new CleanseContentViewModel(pActivePage?.Document, pActivePage?.Index ?? 0, pSelectedPages, DMSManager);

				if (vm.DialogService.ShowModal(vm) == BBDialogResult.OK)
				{
					RefreshDocument();
				}
			}
			finally
			{
				UpdateSetsCanCloseDocumentsInRevu(bCanClose, out bCanClose);
			}
		}

#if REPEATED_DECLARATION
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public bool DocumentFlattenMarkups(Page pActivePage, List<int> pSelectedPages, List<string> pLayerNames, 
			bool isLayerComboboxEditable = true, bool isFlattenToLayerChecked = false)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}

			bool documentModified = false;		
			bool bCanClose = false;

			try
			{
				UpdateSetsCanCloseDocumentsInRevu(false, out bCanClose);

				var vm = new FlattenMarkupsViewModel(ActiveDocument, pActivePage?.Index ?? 0, pSelectedPages, DMSManager, pLayerNames, isLayerComboboxEditable, isFlattenToLayerChecked);

				if (vm.DialogService.ShowModal(vm) == BBDialogResult.OK)
				{
					documentModified = true;
					var context = ActiveDocumentContext;
					if (context != null)
					{
						context.ActiveAnnotation = null;
						context.ClearFocusedAnnotation();
					}
					RefreshDocument();
				}
			}
			finally
			{
				UpdateSetsCanCloseDocumentsInRevu(bCanClose, out bCanClose);
			}

			return documentModified;
		}
#endif

#if REPEATED_DECLARATION
		public bool DocumentUnflattenMarkups(Page pActivePage, List<int> pSelectedPages, string pLayerName)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}

			bool documentModified = false;
			
			var vm = new FlattenMarkupsViewModel(ActiveDocument, pActivePage?.Index ?? 0, pSelectedPages, DMSManager);

			if (vm.ShowUnflatten(ParentWindow, pLayerName) == DialogResult.OK)
			{
				documentModified = true;
				var context = ActiveDocumentContext;
				if (context != null)
				{
					context.ActiveAnnotation = null;
					context.ClearFocusedAnnotation();
				}
				RefreshDocument();
			}

			return documentModified;
		}
#endif

		#endregion
	}
}
