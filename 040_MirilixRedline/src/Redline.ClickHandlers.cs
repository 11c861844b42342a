/*
 * Turns menu and toolbar clicks on the Redline control into operations on the active document, its
 * view, the tool strips and dialogs. Most handlers forward straight to one method of the partial
 * class. A few read the sender to choose a variant: a revision stored in a menu item's Tag, which
 * summary item was clicked, or whether cropping came from the main tool strip button. Handlers
 * that change state often follow up with UpdateToolbars, UpdateUndoState or RefreshActiveView so
 * the UI matches the new state. Help and support commands build URLs or mail text and hand them to
 * Process.Start, ignoring any failure, and the zoom box pairs a keystroke filter with a parser.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Forms;
using DradeZa.Util;

using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.Signatures;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.View.DocumentTab.PackageTab;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Support.Toolbar;

namespace Mirilix.Redline
{
	public partial class Redline : UserControl, IRedlineControl
	{
		/// <summary>
		/// Saves the active document, reverted to a chosen revision, under a new name. The sender
		/// decides the revision: a ToolStripMenuItem carries it as an int in its Tag, and any other
		/// sender means revision 0. Nothing past the bnb.ShowInProcess check runs unless that call
		/// returns true. UpdateToolbars runs whenever a document is active, even after the user
		/// cancels. Any exception, including a Tag that is not a boxed int, is caught and reported.
		/// </summary>
		void OnRevertClick(object a, EventArgs b) {
			try {
				Document doc = this.ActiveDocument;
				if (doc != null) {
					if (bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false)) {
						// Unsaved changes are not part of the revert, so the user must choose
						// Continue. Cancel aborts before any file name is proposed.
						if (doc.IsDirty) {
							DialogQuestion question = new DialogQuestion();
							question.SetRedline(this);
							question.SetupQuestion(Mirilix.Redline.Properties.Resources.ᐁᔭ(), Mirilix.Redline.Properties.Resources.ᐁᔬ(), DialogQuestion.DialogQuestionEnum.Continue_Cancel);
							if (question.ShowDialog() == DialogResult.Cancel) {
								return;
							};
						};
						int revision = 0;
						if (a is ToolStripMenuItem) {
							revision = (int)(a as ToolStripMenuItem).Tag;
						};
						string fileName = doc.FileName;
						// Proposes a name beside the original, with the revision inserted before
						// the extension; for example C:\docs\plan.pdf with revision 3 becomes
						// C:\docs\plan_Rev3.pdf.
						bfy.FileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_Rev" + revision + Path.GetExtension(fileName));
						// RevertAs is attempted only after the dialog returns OK, and it uses
						// whatever name the user finally chose. The tabs and the recent-file list
						// are updated only when RevertAs reports success.
						if (bfy.ShowDialog(this) == DialogResult.OK && doc.RevertAs(bfy.FileName, revision)) {
							RefreshDocumentTabs();
							bnk.AddRecentFile(bfy.FileName);
						};
					};
					UpdateToolbars();
				};
			} catch (Exception exc) {
				PDFUtil.Report.Err(exc);
			};
		}

		void OnPublishCompressedClick(object a, EventArgs b) {
			PublishCompressed();
		}

		void OnPublishUncompressedClick(object a, EventArgs b) {
			PublishUncompressed();
		}

		#region EventHandler
		void OnSaveAsTiffClick(object a, EventArgs b) {
			SaveAs(SaveAsType.TIFF);
		}

		void OnSaveAsJpegClick(object a, EventArgs b) {
			SaveAs(SaveAsType.JPEG);
		}

		void OnSaveAsPngClick(object a, EventArgs b) {
			SaveAs(SaveAsType.PNG);
		}

		void OnSaveAsGifClick(object a, EventArgs b) {
			SaveAs(SaveAsType.GIF);
		}

		void OnSaveAsBmpClick(object a, EventArgs b) {
			SaveAs(SaveAsType.BMP);
		}

		void OnSaveAsTextClick(object a, EventArgs b) {
			SaveAs(SaveAsType.TXT);
		}

		void OnImportCommentsClick(object a, EventArgs b) {
			ImportComments();
		}

		void OnExportCommentsClick(object a, EventArgs b) {
			ExportComments();
		}

		/// <summary>
		/// Picks the summary format by comparing the sender by reference against bkf, bkg, bkh and
		/// bki. Any other sender does nothing, and so does a click when bfz finds no DockTabMarkup.
		/// </summary>
		void OnSummaryClick(object a, EventArgs b) {
			DockTabMarkup dtm = this.bfz.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
			if (dtm != null) {
				if (a == this.bkf) {
					dtm.CSVSummary(null);
				} else if (a == this.bkg) {
					dtm.XMLSummary(null);
				} else if (a == this.bkh) {
					dtm.PDFSummary(null);
				} else if (a == this.bki) {
					dtm.PrintSummary(null);
				};
			};
		}

		/// <summary>
		/// The export handlers call SaveAs with null and true, while the Save As handlers above use
		/// its single-argument form for the same formats.
		/// </summary>
		void OnExportPdfClick(object a, EventArgs b) {
			SaveAs(SaveAsType.PDF, null, true);
		}

		void OnExportTiffClick(object a, EventArgs b) {
			SaveAs(SaveAsType.TIFF, null, true);
		}

		void OnExportJpegClick(object a, EventArgs b) {
			SaveAs(SaveAsType.JPEG, null, true);
		}

		void OnExportPngClick(object a, EventArgs b) {
			SaveAs(SaveAsType.PNG, null, true);
		}

		void OnExportGifClick(object a, EventArgs b) {
			SaveAs(SaveAsType.GIF, null, true);
		}

		void OnExportBmpClick(object a, EventArgs b) {
			SaveAs(SaveAsType.BMP, null, true);
		}

		void OnDocumentPropertiesClick(object a, EventArgs b) {
			ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.general);
		}

		internal void OnPrintClick(object a, EventArgs b) {
			Print();
		}

		void OnExitClick(object a, EventArgs b) {
			Exit();
		}

		/// <summary>
		/// UpdateUndoState runs right after the bnc call, so state derived from the active
		/// document's history catches up with the step just taken.
		/// </summary>
		internal void OnUndoClick(object a, EventArgs b) {
			this.bnc.Undo();
			this.UpdateUndoState(this.ActiveDocument);
		}

		internal void OnRedoClick(object a, EventArgs b) {
			this.bnc.Redo();
			this.UpdateUndoState(this.ActiveDocument);
		}

		internal void OnCutClick(object a, EventArgs b) {
			this.bnf.CutItem();
		}

		internal void OnCopyClick(object a, EventArgs b) {
			this.bnf.CopyItem();
		}

		internal void OnPasteClick(object a, EventArgs b) {
			this.bnf.PasteItem(false);
		}

		internal void OnDeleteClick(object a, EventArgs b) {
			this.bnf.DeleteItem();
		}

		void OnSelectAllTextClick(object a, EventArgs b) {
			this.bnf.SelectAllText();
		}

		internal void OnSelectTextClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.SelectText);
		}

		void OnMarkForRedactionClick(object a, EventArgs b) {
			MarkForRedaction();
		}

		void OnRedactSelectedTextClick(object a, EventArgs b) {
			this.bnf.MarkForRedactionSelectedText();
		}

		void OnApplyRedactionsClick(object a, EventArgs b) {
			DocumentApplyRedactions(null);
		}

		internal void OnEditTextClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.EditText);
		}

		void OnSelectAllClick(object a, EventArgs b) {
			this.bnf.SelectAll();
		}

		internal void OnSnapshotClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.SelectSnapshot);
		}

		internal void OnLassoSelectClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.LassoSelect);
		}

		void OnAddBookmarkClick(object a, EventArgs b) {
			AddBookmark();
		}

		internal void OnCheckSpellingClick(object a, EventArgs b) {
			CheckSpelling();
		}

		/// <summary>
		/// Recent-file items keep their target in Tag as a string. Items whose Tag is missing or is
		/// not a string are ignored.
		/// </summary>
		void OnRecentFileClick(object a, EventArgs b) {
			ToolStripMenuItem item = a as ToolStripMenuItem;
			if (item != null) {
				string _url = item.Tag as string;
				if (_url != null) {
					this.OpenRecentFile(_url);
				}
			}
		}

		internal void OnSearchClick(object a, EventArgs b) {
			Search();
		}

		void OnSearchNextClick(object a, EventArgs b) {
			SearchNext();
		}

		void OnSearchPreviousClick(object a, EventArgs b) {
			SearchPrevious();
		}

		void OnPreferencesClick(object a, EventArgs b) {
			ShowPreferences();
		}

		/// <summary>
		/// Each toggle reads the strip's current Visible value and passes the opposite to
		/// SetToolStripVisible, so clicking on a hidden strip shows it and clicking on a shown one
		/// hides it.
		/// </summary>
		void OnToggleMainToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMainToolStrip(), !this.bnt.GetMainToolStrip().Visible);
		}

		void OnToggleEditToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetEditToolStrip(), !this.bnt.GetEditToolStrip().Visible);
		}

		void OnToggleViewToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetViewToolStrip(), !this.bnt.GetViewToolStrip().Visible);
		}

		void OnToggleDocumentToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetDocumentToolStrip(), !this.bnt.GetDocumentToolStrip().Visible);
		}

		void OnToggleNavigationToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetNavigationToolStrip(), !this.bnt.GetNavigationToolStrip().Visible);
		}

		void OnToggleRotateToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetRotateToolStrip(), !this.bnt.GetRotateToolStrip().Visible);
		}

		void OnToggleMarkupToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupToolStrip(), !this.bnt.GetMarkupToolStrip().Visible);
		}

		void OnToggleMarkupHighlightToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupHighlightToolStrip(), !this.bnt.GetMarkupHighlightToolStrip().Visible);
		}

		void OnToggleMarkupTextToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupTextToolStrip(), !this.bnt.GetMarkupTextToolStrip().Visible);
		}

		void OnToggleMarkupShapesToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupShapesToolStrip(), !this.bnt.GetMarkupShapesToolStrip().Visible);
		}

		void OnToggleMarkupDrawingToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupDrawingToolStrip(), !this.bnt.GetMarkupDrawingToolStrip().Visible);
		}

		void OnToggleMarkupMeasureToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupMeasureToolStrip(), !this.bnt.GetMarkupMeasureToolStrip().Visible);
		}

		void OnToggleMarkupStampToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupStampToolStrip(), !this.bnt.GetMarkupStampToolStrip().Visible);
		}

		void OnToggleMarkupModificationToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetMarkupModificationToolStrip(), !this.bnt.GetMarkupModificationToolStrip().Visible);
		}

		void OnToggleCompareToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetCompareToolStrip(), !this.bnt.GetCompareToolStrip().Visible);
		}

		void OnToggleTopShortCutToolStripClick(object a, EventArgs b) {
			this.bnt.SetToolStripVisible(this.bnt.GetTopShortCutToolStrip(), !this.bnt.GetTopShortCutToolStrip().Visible);
		}

		void OnExpansion0Click(object a, EventArgs b) {
			ChangeExpansion0();
		}

		void OnExpansion1Click(object a, EventArgs b) {
			ChangeExpansion1();
		}

		void OnExpansion2Click(object a, EventArgs b) {
			ChangeExpansion2();
		}

		void OnExpansion3Click(object a, EventArgs b) {
			ChangeExpansion3();
		}

		void OnExpansion4Click(object a, EventArgs b) {
			ChangeExpansion4();
		}

		void OnNewWebTabClick(object a, EventArgs b) {
			NewWebTab();
		}

		internal void OnSelectClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.Select);
		}

		internal void OnPanZoomClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.PanZoom);
		}

		internal void OnZoomRectangleClick(object a, EventArgs b) {
			this.SetInteractionMode(InteractionModeEnu.ZoomRectangle);
		}

		void OnZoomActualClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.DocumentView.ZoomFit(Mirilix.Redline.View.DocumentTab.PDFTab.ZoomFitEnu.Actual);
		}

		void OnZoomFitPageClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.DocumentView.ZoomFit(Mirilix.Redline.View.DocumentTab.PDFTab.ZoomFitEnu.Page);
		}

		void OnZoomFitWidthClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.DocumentView.ZoomFit(Mirilix.Redline.View.DocumentTab.PDFTab.ZoomFitEnu.Width);
		}

		/// <summary>
		/// Layouts are set on the active view manager only; the two-page and two-column commands
		/// use the Right variants of PageLayoutEnum.
		/// </summary>
		void OnSinglePageLayoutClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.PageLayout = DradeZa.PageLayoutEnum.SinglePage;
		}

		void OnOneColumnLayoutClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.PageLayout = DradeZa.PageLayoutEnum.OneColumn;
		}

		void OnTwoPageLayoutClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.PageLayout = DradeZa.PageLayoutEnum.TwoPageRight;
		}

		void OnTwoColumnLayoutClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ActiveViewManager.PageLayout = DradeZa.PageLayoutEnum.TwoColumnRight;
		}

		internal void OnRotateViewClockwiseClick(object a, EventArgs b) {
			RotateViewClockwise();
		}

		/// <summary>
		/// Rotates by +90 degrees. When the document permits editing, the page content is rotated.
		/// With DocumentRotateAllPagesByDefault set, that covers every page from GetSelectedPages;
		/// otherwise it covers only the active page's index, passed in a one-item list. Without
		/// edit rights only the view turns and the document is left unchanged. The edit branch
		/// expects ActivePage to be non-null.
		/// </summary>
		internal void OnRotateClockwiseClick(object a, EventArgs b) {
			Document doc = ActiveDocument;
			if (doc != null) {
				if (doc.DocSecurityFlags.CanEdit) {
					if (PreferenceKeg.DocumentRotateAllPagesByDefault) {
						DocumentRotatePages(ActivePage, GetSelectedPages(), 90, true);
					} else {
						List<int> _pagesToRotate = new List<int>();
						_pagesToRotate.Add(ActivePage.Index);
						DocumentRotatePages(ActivePage, _pagesToRotate, 90, true);
					};
				} else {
					RotateViewClockwise();
				};
			};
		}

		internal void OnRotateViewCounterClockwiseClick(object a, EventArgs b) {
			RotateViewCounterClockwise();
		}

		/// <summary>
		/// Mirrors the clockwise handler with -90 degrees, including the same permission and
		/// preference branches.
		/// </summary>
		internal void OnRotateCounterClockwiseClick(object a, EventArgs b) {
			Document doc = ActiveDocument;
			if (doc != null) {
				if (doc.DocSecurityFlags.CanEdit) {
					if (PreferenceKeg.DocumentRotateAllPagesByDefault) {
						DocumentRotatePages(ActivePage, GetSelectedPages(), -90, true);
					} else {
						List<int> _pagesToRotate = new List<int>();
						_pagesToRotate.Add(ActivePage.Index);
						DocumentRotatePages(ActivePage, _pagesToRotate, -90, true);
					};
				} else {
					RotateViewCounterClockwise();
				};
			};
		}

		/// <summary>
		/// Page navigation applies only when the active tab is a PDFDocumentTab; web and package
		/// tabs ignore these commands.
		/// </summary>
		void OnFirstPageClick(object a, EventArgs b) {
			PDFDocumentTab tab = this.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (tab != null) {
				tab.GetDocumentNavigator().FirstPage();
			};
		}

		void OnPreviousPageClick(object a, EventArgs b) {
			PDFDocumentTab tab = this.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (tab != null) {
				tab.GetDocumentNavigator().PrevPage();
			};
		}

		void OnNextPageClick(object a, EventArgs b) {
			PDFDocumentTab tab = this.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (tab != null) {
				tab.GetDocumentNavigator().NextPage();
			};
		}

		void OnLastPageClick(object a, EventArgs b) {
			PDFDocumentTab tab = this.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (tab != null) {
				tab.GetDocumentNavigator().LastPage();
			};
		}

		void OnGoToPageClick(object a, EventArgs b) {
			GoToPage();
		}

		void OnNavigateBackClick(object a, EventArgs b) {
			this.bfz.DocumentManager.PDFNavBar.Backward();
		}

		void OnNavigateForwardClick(object a, EventArgs b) {
			this.bfz.DocumentManager.PDFNavBar.Forward();
		}

		void OnTraceBackwardClick(object a, EventArgs b) {
			this.bfz.DocumentManager.TraceBackward();
		}

		void OnTraceForwardClick(object a, EventArgs b) {
			this.bfz.DocumentManager.TraceForward();
		}

		void OnPageEditModeClick(object a, EventArgs b) {
			EnablePageEditMode(); 
		}

		void OnReservedViewClick(object a, EventArgs b) {

		}

		/// <summary>
		/// Refresh depends on the kind of tab in the active view. A PDF tab refreshes the document
		/// and then its view manager, but only when a document is active. A web tab reloads its
		/// browser, except for the StartPanelDocumentTab subtype, which is left alone. A package
		/// tab refreshes itself, and any other tab type is ignored.
		/// </summary>
		void OnRefreshClick(object a, EventArgs b) {
			ADocumentTab tab = this.ActiveViewManager.DocumentView.DocumentTab;
			if (tab is PDFDocumentTab) {
				Document doc = this.ActiveDocument;
				if (doc != null) {
					RefreshDocument(false);
					RefreshViewManager(this.ActiveViewManager);
				};
			} else if (tab is WebDocumentTab) {
				WebDocumentTab wdt = tab as WebDocumentTab;
				if (wdt != null) {
					if (!(wdt is StartPanelDocumentTab)) {
						wdt.GetWebControlPanel().WebBrowser.Refresh();
					};
				};
			} else if (tab is PDFPackageTab) {
				PDFPackageTab ppt = tab as PDFPackageTab;
				if (ppt != null) {
					ppt.Refresh();
				};
			};
		}

		void OnSecurityPropertiesClick(object a, EventArgs b) {
			ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.security);
		}

		void OnSignClick(object a, EventArgs b) {
			Document doc = this.ActiveDocument;
			if (doc != null) {
				DialogSign dialog_sign = new DialogSign(this, doc);
				dialog_sign.SetRedline(this);
				dialog_sign.ShowDialog(this);
			};
		}

		/// <summary>
		/// Validation runs only when the document has an AcroForm; the view is refreshed afterwards
		/// so the results are drawn.
		/// </summary>
		void OnValidateSignaturesClick(object a, EventArgs b) {
			Document doc = this.ActiveDocument;
			if (doc != null) {
				AcroForm af = doc.DocCatalog.AcroForm;
				if (af != null) {
					af.Validate();
					RefreshActiveView();
				};
			};
		}

		/// <summary>
		/// Clearing runs inside a document transaction started with the Rebuild flag.
		/// TransactionEnd and the refresh are reached only if ClearAllSignatures succeeds. On any
		/// exception the transaction is cancelled before the error is reported, so no transaction
		/// is left open.
		/// </summary>
		void OnClearSignaturesClick(object a, EventArgs b) {
			Document doc = this.ActiveDocument;
			if (doc != null) {
				AcroForm af = doc.DocCatalog.AcroForm;
				if (af != null) {
					doc.TransactionStart(Mirilix.Redline.Properties.Resources.ᓩ(), DocTransRebuildEnum.Rebuild, null);
					try {
						af.ClearAllSignatures();
						doc.TransactionEnd();
						RefreshActiveView();
					} catch (Exception exc) {
						doc.TransactionCancelInvoke(this, true);
						PDFUtil.Report.Err(exc);
					};
				};
			};
		}

		void OnManageDigitalIDsClick(object a, EventArgs b) {
			DialogManageDigitalIDs dialog_manage_ids = new DialogManageDigitalIDs(this, bny);
			dialog_manage_ids.ShowDialog(this);
		}

		void OnManageTrustedIdentitiesClick(object a, EventArgs b) {
			DialogManageTrustedIdentities dialog_manage_ids = new DialogManageTrustedIdentities();
			dialog_manage_ids.SetRedline(this);
			dialog_manage_ids.ShowDialog(this);
		}

		void OnCompareDocumentsClick(object a, EventArgs b) {
			// When there is no active page, -1 is passed as the page to display.
			int _pageToDisplay = ActivePage != null ? ActivePage.Index : -1;
			DocumentCompareDocuments(_pageToDisplay, GetSelectedPages(), false, null);
		}

		internal void OnDocumentPagesClick(object a, EventArgs b) {
			DocumentPagesOperation(ActivePage, GetSelectedPages());
		}

		void OnPageSetupClick(object a, EventArgs b) {
			DocumentCropPageSetup(ActivePage, GetSelectedPages(), DialogCropPages.DialogCropPagesTab.PageSetup, RectangleF.Empty);
		}

		void OnApplyStampClick(object a, EventArgs b) {
			DocumentApplyStamp(ActivePage, GetSelectedPages());
		}

		void OnMarkupSpellingMistakesClick(object a, EventArgs b) {
			DocumentMarkupSpellingMistakes(ActivePage, GetSelectedPages());
		}

		void OnCreateHyperlinksClick(object a, EventArgs b) {
			DocumentCreateHyperlinksFromURLs(ActivePage, GetSelectedPages());
		}

		void OnReservedPagesClick(object a, EventArgs b) {

		}

		/// <summary>
		/// These page operations read ActivePage.Index directly, so they require an active page.
		/// </summary>
		void OnInsertBlankPagesClick(object a, EventArgs b) {
			DocumentInsertBlankPages(ActivePage.Index);
		}

		void OnInsertPagesClick(object a, EventArgs b) {
			DocumentInsertPages(ActivePage.Index, null);
		}

		void OnLayerPagesClick(object a, EventArgs b) {
			DocumentLayerPages(ActivePage.Index, null);
		}

		void OnPageOperationClick(object a, EventArgs b) {
			DocumentPageOperation(ActivePage.Index);
		}

		void OnExtractPagesClick(object a, EventArgs b) {
			DocumentExtractPages(GetSelectedPages());
		}

		void OnReplacePagesClick(object a, EventArgs b) {
			DocumentReplacePages(ActivePage.Index, null);
		}

		void OnDeletePagesClick(object a, EventArgs b) {
			DocumentDeletePages(GetSelectedPages());
		}

		/// <summary>
		/// The angle comes from PreferenceKeg.LastPageRotation, and false is passed where the
		/// toolbar rotate handlers pass true.
		/// </summary>
		void OnRotatePagesClick(object a, EventArgs b) {
			DocumentRotatePages(ActivePage, GetSelectedPages(), PreferenceKeg.LastPageRotation, false);
		}

		/// <summary>
		/// The sender decides the route. The CropPages button on the main tool strip switches to
		/// drawing a crop box interactively. Any other sender, such as a menu item, opens the crop
		/// dialog on its CropPages tab with an empty rectangle.
		/// </summary>
		internal void OnCropPagesClick(object a, EventArgs b) {
			if (a == bnt.GetMainToolStrip()[ToolbarButtonEnu.CropPages]) {
				this.SetInteractionMode(InteractionModeEnu.SelectCropBox);
			} else {
				DocumentCropPageSetup(ActivePage, GetSelectedPages(), DialogCropPages.DialogCropPagesTab.CropPages, RectangleF.Empty);
			};
		}

		void OnPageNumberingClick(object a, EventArgs b) {
			DocumentPageNumbering(ActivePage, GetSelectedPages());
		}

		void OnReduceFileSizeClick(object a, EventArgs b) {
			DocumentReduceFileSize(ActiveDocument);
		}

		void OnCleanseContentClick(object a, EventArgs b) {
			DocumentCleanseContent(ActivePage, GetSelectedPages());
		}

		internal void OnFlattenMarkupsClick(object a, EventArgs b) {
			DocumentFlattenMarkups(ActivePage, GetSelectedPages());
		}

		void OnOpenFormClick(object a, EventArgs b) {
			Open(true);
		}

		void OnExportFormDataClick(object a, EventArgs b) {
			SaveAs(SaveAsType.FORMS);
		}

		void OnMergeFormDataClick(object a, EventArgs b) {
			Mirilix.Redline.Dialogs.DialogMergeFormData dialog = new Mirilix.Redline.Dialogs.DialogMergeFormData();
			dialog.Init(this);
			dialog.ShowDialog(this);
		}

		/// <summary>
		/// The highlight flag is a global preference, not a per-document one; the active view is
		/// refreshed so it repaints with the new setting.
		/// </summary>
		void OnToggleFormsHighlightClick(object a, EventArgs b) {
			PreferenceKeg.FormsHighlight = !PreferenceKeg.FormsHighlight;
			RefreshActiveView();
		}

		void OnMigrateTypewrittenTextClick(object a, EventArgs b) {
			DocumentMigrateTypewrittenText(ActivePage, null);
		}

		void OnResetFormClick(object a, EventArgs b) {
			ResetForm();
		}

		/// <summary>
		/// Split, unsplit and switch change the pane arrangement, so toolbars are updated
		/// afterwards. Toggling the orientation and balancing the split are not followed by
		/// UpdateToolbars.
		/// </summary>
		void OnUnsplitClick(object a, EventArgs b) {
			this.bfz.DocumentManager.DoUnsplit();
			UpdateToolbars();
		}

		void OnSplitVerticalClick(object a, EventArgs b) {
			this.bfz.DocumentManager.DoSplit(Orientation.Vertical);
			UpdateToolbars();
		}

		void OnSplitHorizontalClick(object a, EventArgs b) {
			this.bfz.DocumentManager.DoSplit(Orientation.Horizontal);
			UpdateToolbars();
		}

		void OnToggleSplitOrientationClick(object a, EventArgs b) {
			this.bfz.DocumentManager.ToggleSplitOrientation();
		}

		void OnSwitchSplitClick(object a, EventArgs b) {
			this.bfz.DocumentManager.Switch();
			UpdateToolbars();
		}

		void OnBalanceSplitClick(object a, EventArgs b) {
			this.bfz.DocumentManager.BalanceSplit();
		}

		void OnCloseDocumentClick(object a, EventArgs b) {
			CloseDocument();
		}

		void OnCloseAllClick(object a, EventArgs b) {
			CloseAll();
		}

		void OnHelpClick(object a, EventArgs b) {
			ShowHelp();
		}

		void OnQuickStartGuideClick(object a, EventArgs b) {
			ShowQuickStartGuide();
		}

		void OnTutorialClick(object a, EventArgs b) {
			ShowTutorial();
		}

		/// <summary>
		/// A failure while opening the web tab is swallowed with no report.
		/// </summary>
		void OnProductResourcesClick(object a, EventArgs b) {
			try {
				ActiveViewManager.AddWebTab(Mirilix.Utilities.Brand.BrandManager.URLProductResources, true);
			} catch {
			};
		}

		/// <summary>
		/// Builds an update URL from the branded base. The version is appended with &amp; when the
		/// base already contains a query string and with ? otherwise, so a base ending in /updates
		/// becomes /updates?version= followed by GetVersionNumber(). Any exception is swallowed.
		/// </summary>
		void OnCheckForUpdatesClick(object a, EventArgs b) {
			try {
				StringBuilder _url = new StringBuilder();
				String _base = Mirilix.Utilities.Brand.BrandManager.URLProductUpdates;
				_url.Append(_base);
				if (_base.Contains("?")) {
					_url.Append("&version=");
				} else {
					_url.Append("?version=");
				};
				_url.Append(GetVersionNumber());
				// For international builds, the UI culture's two-letter language code is
				// lowercased and added as lang. Only en is mapped, to us; every other code passes
				// unchanged, so de stays de.
				if (Mirilix.Utilities.LocalizationUtil.IsInternational) {
					String _local = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
					switch (_local) {
					case "en"://English = United States
						{
							_local = "us";
						} break;
					};
					_url.Append("&lang=");
					_url.Append(_local);
				};
				ActiveViewManager.AddWebTab(_url.ToString(), true);
			} catch {
			};
		}

		/// <summary>
		/// The version is appended after a space to the suggestions address, and the string goes to
		/// Process.Start, which lets the shell open its associated handler. Failures are ignored.
		/// </summary>
		void OnSuggestionsClick(object a, EventArgs b) {
			try {
				Process.Start(Mirilix.Utilities.Brand.BrandManager.MailToSuggestions + " " + GetVersionNumber());
			} catch {
			};
		}

		/// <summary>
		/// Gathers the product name, version, serial and platform details for the code that
		/// FindBestCode picks from PRODUCT_CODES, and starts a mail URI containing them. The text
		/// is appended directly onto MailToSupport, so line breaks are written URL-encoded (%0A
		/// line feed, %0D carriage return) rather than as raw characters. Every exception is
		/// swallowed, including an empty PRODUCT_CODES failing at index 0.
		/// </summary>
		void OnSupportRequestClick(object a, EventArgs b) {
			try {
				Int32 _code = bnb.FindBestCode(PRODUCT_CODES[0], PRODUCT_CODES);
				String _name = bnb.GetProductName(_code);
				String _version = bnb.GetVersionNumber(_code);
				String _license = bnb.GetSerialNumber(_code);
				// The platform text is the OS platform and version, a dash, and the runtime
				// version, for example Win32NT.10.0.19045.0 - 4.0.30319.42000.
				String _os = System.Environment.OSVersion.Platform + "." + System.Environment.OSVersion.Version + " - " + System.Environment.Version.ToString();
				StringBuilder _body = new StringBuilder();
				_body.Append(Mirilix.Redline.Properties.Resources.ᐁᑖ());
				_body.Append(": ");
				_body.Append(_name);
				_body.Append("%0A");//New line character for Mail To
				_body.Append(Mirilix.Redline.Properties.Resources.ᐁᔧ());
				_body.Append(": ");
				_body.Append(_version);
				_body.Append("%0A");//New line character for Mail To
				// Unlike the other labels, this one is followed by a single space rather than a
				// colon and space.
				_body.Append(Mirilix.Redline.Properties.Resources.ᐁᓉ());
				_body.Append(" ");
				_body.Append(_license);
				_body.Append("%0A");//New line character for Mail To
				_body.Append(Mirilix.Redline.Properties.Resources.ᐁᐖ());
				_body.Append(": ");
				_body.Append(_os);
				_body.Append("%0A");//New line character for Mail To
				_body.Append("%0D");
				_body.Append(Mirilix.Redline.Properties.Resources.ᔑ());
				_body.Append(":");
				_body.Append("%0A");//Line break for SUPPORT Requests
				_body.Append("%0D");
				_body.Append("%0A");//New line character for Mail To
				_body.Append("%0D");
				_body.Append(Mirilix.Redline.Properties.Resources.ᐁᐶ());
				_body.Append(":");
				_body.Append("%0A");//Line break for SUPPORT Requests
				_body.Append("%0D");
				String _rest = _body.ToString();
				String _all = Mirilix.Utilities.Brand.BrandManager.MailToSupport + _rest;
				Process.Start(_all);
			} catch {
			};
		}

		/// <summary>
		/// Runs the bnb dialog with true as its last argument, then enables bfo only while
		/// bnb.IsRegistered(PRODUCT_CODES) returns false.
		/// </summary>
		void OnRegisterClick(object a, EventArgs b) {
			try {
				bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, true);
				bfo.Enabled = !(bnb.IsRegistered(PRODUCT_CODES));
			} catch (Exception exc) {
				PDFUtil.Report.Err(exc);
			};
		}

		/// <summary>
		/// Launches an executable in a sibling folder of the entry assembly's directory, reached
		/// through .. from that directory. If the entry assembly is unavailable or the file is
		/// missing, the exception is reported rather than swallowed.
		/// </summary>
		void OnPushbuttonManagerClick(object a, EventArgs b) {
			try {
				Assembly thisExe = System.Reflection.Assembly.GetEntryAssembly();
				String _path = System.IO.Path.GetDirectoryName(thisExe.Location);
				_path = System.IO.Path.Combine(_path, "..\\Pushbutton PDF\\PbMngr5.exe");
				System.Diagnostics.Process.Start(_path);
			} catch (Exception exc) {
				PDFUtil.Report.Err(exc);
			};
		}

		/// <summary>
		/// The dialog opens only after SetDefaultInteractionModeAndClearInputFlags returns true. If
		/// it returns false, nothing is shown.
		/// </summary>
		void OnAboutClick(object a, EventArgs b) {
			if (!SetDefaultInteractionModeAndClearInputFlags()) {
				return;
			};
			DialogAbout dialog = new DialogAbout(bnb);
			dialog.ShowDialog(this);
		}

		/// <summary>
		/// Reads the Scale box text with % removed. If the text matches one of three resource
		/// strings, the view fits actual size, page or width, the toolbars update, and focus
		/// returns to the view. Otherwise the text is parsed as a percentage: 150% becomes 1.5, and
		/// unparsable text keeps the default of 1, so the view zooms to 100 percent around the
		/// screen centre.
		/// </summary>
		internal void OnScaleChanged(object a, EventArgs b) {
			String _zoomStr = bnt.GetMainToolStrip()[ToolbarButtonEnu.Scale].Text.Replace("%", "");
			DocumentView dv = bfz.DocumentManager.ActiveViewManager.DocumentView;
			if (_zoomStr == Mirilix.Redline.Properties.Resources.ᑱ()) {
				dv.ZoomFit(ZoomFitEnu.Actual);
				UpdateToolbars();
				dv.Focus();
				return;
			} else if (_zoomStr == Mirilix.Redline.Properties.Resources.ᗞ()) {
				dv.ZoomFit(ZoomFitEnu.Page);
				UpdateToolbars();
				dv.Focus();
				return;
			} else if (_zoomStr == Mirilix.Redline.Properties.Resources.ᗠ()) {
				dv.ZoomFit(ZoomFitEnu.Width);
				UpdateToolbars();
				dv.Focus();
				return;
			};
			float zScale = 1;
			try {
				// float.Parse follows the current culture's number format, so 12,5 parses as 12.5
				// only where the comma is the decimal separator.
				zScale = float.Parse(_zoomStr) / 100;
			} catch { };
			this.bfz.DocumentManager.ActiveViewManager.DocumentView.ZoomToCenterScreen(zScale);
		}

		/// <summary>
		/// Filters keystrokes in the Scale box. Backspace (char 8) passes, and the decimal
		/// separator passes only if the text does not already contain it. Digits pass, and every
		/// other key is marked Handled so it never reaches the box. For example, with a comma
		/// separator, typing a comma into 12 is accepted but a second one into 12,5 is dropped.
		/// </summary>
		internal void OnScaleKeyPress(Object a, KeyPressEventArgs b) {
			if (b.KeyChar == 8) {//Backspace
				return;
			}
			// The separator is the first character of the culture's currency decimal separator,
			// with '.' as the fallback if that string is empty.
			String _dataSep = System.Windows.Forms.Application.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
			char _separator = '.';
			if (_dataSep.Length > 0) {
				_separator = _dataSep[0];
			};
			if ((b.KeyChar == _separator) && (!bnt.GetMainToolStrip()[ToolbarButtonEnu.Scale].Text.Contains(_dataSep))) {
				return;
			};
			if (!Char.IsDigit(b.KeyChar)) {
				b.Handled = true;
			}
		}
		#endregion
	}
}
