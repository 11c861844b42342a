/*
 * Holds document-level commands and annotation helpers. The commands reorder pages inside a
 * document transaction, open modal dialogs for migrating typewritten text, auto-labelling pages
 * and creating bookmarks, send search to either the web tab or the search dock tab, capture a line
 * by running the message loop until the user finishes, and ask about unsaved documents before save
 * or close. The annotation helpers open or create a popup for a markup, place a caret at the text
 * cursor (grouped with a strikeout when text is selected), build text markups from the current
 * selection and attach a URI action to a markup. Many entry points first call
 * SetDefaultInteractionAndClearInputFlags and return false if it fails. Annotation edits are
 * wrapped in BatchAnnotationManager Begin/End, with End in a finally block so the batch is closed
 * even when an edit throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.TextData;
using DradeZa.OptionalContent;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Select;

namespace Mirilix.Windows;

#nullable disable
public partial class Revu : Redline
{
	/// <summary>
	/// Returns the result of Pages.Move. The transaction is ended only when the move succeeds and
	/// is cancelled otherwise. If Move throws, moved stays false, the finally block cancels the
	/// transaction, and the exception propagates without a refresh.
	/// </summary>
	public bool DocumentMovePages(int pToLocation, List<int> pSelectedPages, bool pMoveOutlines, bool pRefreshDisplay)
	{
		PDF.Document activeDocument = ActiveDocument;
		if (activeDocument == null)
		{
			return false;
		}
		// PAGES is always rebuilt, and OUTLINE is added when outlines move too, so pMoveOutlines
		// true gives PAGES | OUTLINE.
		DocTransRebuildEnum documentTransactionRebuild = DocTransRebuildEnum.PAGES;
		if (pMoveOutlines)
		{
			documentTransactionRebuild |= DocTransRebuildEnum.OUTLINE;
		}
		bool moved = false;
		activeDocument.TransactionStart(CoreLoc.Translated.StrReorderPages, documentTransactionRebuild);
		try
		{
			moved = activeDocument.DocCatalog.Pages.Move(pToLocation, pSelectedPages, pMoveOutlines);
		}
		finally
		{
			if (moved)
			{
				// Runs before TransactionEnd, so measurements that use the "Page Index" column are
				// updated inside the same transaction as the move.
				MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(activeDocument, "Page Index");
				activeDocument.TransactionEnd();
			}
			else
			{
				activeDocument.TransactionCancelInvoke(GetInvoker(), false);
			}
		}
		// The refresh runs whether or not the move succeeded.
		if (pRefreshDisplay)
		{
			RefreshDocument();
		}
		return moved;
	}

	/// <summary>
	/// Returns true only when the dialog initializes and the user confirms with OK. The using
	/// declaration disposes the dialog on every return path.
	/// </summary>
	public bool DocumentMigrateTypewrittenText(PDF.Page pActivePage, List<int> pSelectedPages)
	{
		if (!InputManager.SetDefaultInteractionAndClearInputFlags())
		{
			return false;
		}
		bool result = false;
		using DialogMigrateTypewrittenText dialogMigrateTypewrittenText = new DialogMigrateTypewrittenText(_messageManager);
		bool initialized;
		if (pActivePage != null)
		{
			initialized = dialogMigrateTypewrittenText.Init(pActivePage.Document, pActivePage.Index, pSelectedPages);
		}
		else
		{
			// With no active page, the dialog is initialized with a null document, index 0 and no
			// selection.
			PDF.Document document = null;
			int pActivePageIndex = 0;
			List<int> noSelectedPages = null;
			initialized = dialogMigrateTypewrittenText.Init(document, pActivePageIndex, noSelectedPages);
		}
		if (initialized && dialogMigrateTypewrittenText.ShowDialog(ParentWindow) == DialogResult.OK)
		{
			result = true;
			DocumentContext activeDocumentContext = ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				activeDocumentContext.ActiveAnnotation = null;
			}
			RefreshDocument();
		}
		return result;
	}

	/// <summary>
	/// Returns true only when the final modal result is OK. Passing a null page gives the view
	/// model a null document, index 0 and no selection.
	/// </summary>
	public bool DocumentAutoLabelPages(PDF.Page pActivePage, List<int> pSelectedPages)
	{
		if (!InputManager.SetDefaultInteractionAndClearInputFlags())
		{
			return false;
		}
		DialogAutoLabelPagesViewModel dialogAutoLabelPagesViewModel = ((pActivePage == null) ? new DialogAutoLabelPagesViewModel(null, 0, null, _messageManager, DMSManager) : new DialogAutoLabelPagesViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, _messageManager, DMSManager));
		BBDialogResult bBDialogResult = BBDialogResult.OK;
		do
		{
			// SelectingRegion is reset before each showing. A Retry therefore shows the dialog
			// again only if the view model set SelectingRegion during that showing, and a plain
			// Retry ends the loop with a false result.
			dialogAutoLabelPagesViewModel.SelectingRegion = false;
			bBDialogResult = dialogAutoLabelPagesViewModel.DialogService.ShowModal(dialogAutoLabelPagesViewModel);
		}
		while (bBDialogResult == BBDialogResult.Retry && dialogAutoLabelPagesViewModel.SelectingRegion);
		return bBDialogResult == BBDialogResult.OK;
	}

	/// <summary>
	/// Uses the same Retry/SelectingRegion loop as DocumentAutoLabelPages. On OK it also rebuilds
	/// the bookmarks dock tab, but only when a document context is active and the "Bookmarks" tab
	/// is a DockTabBookmarks.
	/// </summary>
	public bool DocumentCreateBookmarks(PDF.Page pActivePage, List<int> pSelectedPages)
	{
		if (!InputManager.SetDefaultInteractionAndClearInputFlags())
		{
			return false;
		}
		DialogCreateBookmarksViewModel dialogCreateBookmarksViewModel = ((pActivePage == null) ? new DialogCreateBookmarksViewModel(null, 0, null, _messageManager, DMSManager) : new DialogCreateBookmarksViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, _messageManager, DMSManager));
		BBDialogResult bBDialogResult = BBDialogResult.OK;
		do
		{
			dialogCreateBookmarksViewModel.SelectingRegion = false;
			bBDialogResult = dialogCreateBookmarksViewModel.DialogService.ShowModal(dialogCreateBookmarksViewModel);
		}
		while (bBDialogResult == BBDialogResult.Retry && dialogCreateBookmarksViewModel.SelectingRegion);
		if (bBDialogResult == BBDialogResult.OK)
		{
			if (ActiveDocumentContext != null)
			{
				if (DockTabs["Bookmarks"] is DockTabBookmarks dockTabBookmarks)
				{
					dockTabBookmarks.RebuildOutline(ActiveDocumentContext, true);
				}
			}
		}
		return bBDialogResult == BBDialogResult.OK;
	}

	public void Search()
	{
		// A web tab handles its own page search and returns early, without clearing input flags or
		// opening the search dock tab.
		if (ActiveWorkspaceControl.ActiveTabHeader is Mirilix.Windows.View.DocumentTab.WebTab.ChromiumWebTabHeaderControl)
		{
			(ActiveWorkspaceControl.ActiveTabHeader as Mirilix.Windows.View.DocumentTab.WebTab.ChromiumWebTabHeaderControl).DoSearchOnPage();
			return;
		}
		InputManager.ClearInputFlags();
		// If the "Search" tab is missing or of another type, nothing happens.
		if (DockTabs["Search"] is DockTabSearch2 dockTabSearch2)
		{
			dockTabSearch2.ShowTab();
			string text = TextManager.SelectedText;
			if (!string.IsNullOrEmpty(text))
			{
				// Only the first line of the selection is used to seed the search. For example,
				// "Wall A \r\nDoor 3" is cut at the '\r' and trimmed to "Wall A".
				int lineBreak = text.IndexOf('\r');
				if (lineBreak >= 0)
				{
					text = text.Substring(0, lineBreak);
				}
				text = text.Trim();
				dockTabSearch2.FocusTextBox(text);
			}
			else
			{
				dockTabSearch2.FocusTextBox();
			}
		}
	}

	/// <summary>
	/// Does nothing unless the "Search" dock tab is a DockTabSearch2. SearchPrevious below works
	/// the same way.
	/// </summary>
	public void SearchNext()
	{
		if (DockTabs["Search"] is DockTabSearch2 dockTabSearch)
		{
			dockTabSearch.NextResult();
		}
	}

	public void SearchPrevious()
	{
		if (DockTabs["Search"] is DockTabSearch2 dockTabSearch)
		{
			dockTabSearch.PreviousResult();
		}
	}

	/// <summary>
	/// Same as the full overload, with document switching disallowed.
	/// </summary>
	public bool GetLine(out PDF.Page pPage, out BBPointF pStartPoint, out BBPointF pEndPoint)
	{
		return GetLine(false, out pPage, out pStartPoint, out pEndPoint);
	}

	/// <summary>
	/// Blocks the caller until the "GetLine" interaction is complete or ends another way. Returns
	/// the page and both end points only on Complete; every other outcome returns false with a null
	/// page and empty points. The finally block restores the default interaction on every exit,
	/// including exceptions.
	/// </summary>
	public bool GetLine(bool pAllowDocumentSwitching, out PDF.Page pPage, out BBPointF pStartPoint, out BBPointF pEndPoint)
	{
		try
		{
			DocumentView activeDocumentView = ActiveDocumentView;
			activeDocumentView.DocumentCanvas.Focus();
			InputManager.SetCurrentInteraction("GetLine");
			// If setting "GetLine" does not produce a GetPDFLine interaction, the method fails at
			// once instead of waiting.
			if (!(InputManager.CurrentInteraction is GetPDFLine getPDFLine))
			{
				pPage = null;
				pStartPoint = BBPointF.Empty;
				pEndPoint = BBPointF.Empty;
				return false;
			}
			getPDFLine.AllowDocumentSwitching = pAllowDocumentSwitching;
			// DoEvents processes pending window messages so the user can draw the line while this
			// call stays on the stack. Other event handlers can therefore run during the wait. The
			// 50 ms sleep keeps the loop from spinning the CPU.
			while (getPDFLine.Status == Mirilix.Windows.View.Input.Get.GetStatusEnu.Incomplete)
			{
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(50);
			}
			if (getPDFLine.Status == Mirilix.Windows.View.Input.Get.GetStatusEnu.Complete)
			{
				// The active view is read again because, with switching allowed, the line may have
				// been drawn in another document. The page comes from that view's context.
				DocumentView currentDocumentView = ActiveDocumentView;
				DocumentContext documentContext = currentDocumentView.DocumentContext;
				if (documentContext == null)
				{
					pPage = null;
					pStartPoint = BBPointF.Empty;
					pEndPoint = BBPointF.Empty;
					return false;
				}
				pPage = documentContext.ActivePage;
				getPDFLine.AquireLine(out pStartPoint, out pEndPoint);
				// If the line was taken in another view, the view that was active at the start is
				// activated again.
				if (activeDocumentView != currentDocumentView)
				{
					DoActivate(activeDocumentView);
				}
				return true;
			}
			pPage = null;
			pStartPoint = BBPointF.Empty;
			pEndPoint = BBPointF.Empty;
			return false;
		}
		finally
		{
			InputManager.SetDefaultInteraction();
		}
	}

	/// <summary>
	/// pClosing is false here, so choosing not to save leaves the documents' dirty flags as they
	/// are.
	/// </summary>
	public bool SaveAll()
	{
		if (CheckClosingFiles(true, false))
		{
			RefreshDisplay();
			return true;
		}
		return false;
	}

	/// <summary>
	/// pbNoSave skips the save prompt entirely. Otherwise the document is closed only if
	/// CheckClosingFiles returns true.
	/// </summary>
	public void CloseDocument(PDF.Document pDocument, bool pbNoSave)
	{
		if (pbNoSave || CheckClosingFiles(false, new List<PDF.Document> { pDocument }))
		{
			PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(pDocument);
			Documents.Close(pDocument, false, false, false);
			RefreshDisplay();
		}
	}

	/// <summary>
	/// A null document list means that, when pAllFiles is false, only the active document is
	/// checked.
	/// </summary>
	public bool CheckClosingFiles(bool pAllFiles, bool pClosing = true)
	{
		return CheckClosingFiles(pAllFiles, null, pClosing);
	}

	/// <summary>
	/// Collects the documents to prompt for: all open documents, the given list, or only the active
	/// document. The list is filtered through ShouldPromptForSave, and one prompt is shown for
	/// every collected document. Returns false when the user cancels, when the remote-save wait
	/// dialog is cancelled, or when any open document is busy.
	/// </summary>
	public bool CheckClosingFiles(bool pAllFiles, List<PDF.Document> pDocuments, bool pClosing = true)
	{
		if (!InputManager.SetDefaultInteractionAndClearInputFlags())
		{
			return false;
		}
		// With no open documents, the prompt is skipped. The busy check below then finds nothing,
		// and the method returns true.
		if (Documents.Count > 0)
		{
			if (!DoOnBeforeCheckClosingDocuments())
			{
				return false;
			}
			List<PDF.Document> list = new List<PDF.Document>();
			if (pAllFiles)
			{
				foreach (PDF.Document document in Documents)
				{
					if (ShouldPromptForSave(document))
					{
						list.Add(document);
					}
				}
			}
			else if (pDocuments == null)
			{
				PDF.Document activeDocument = ActiveDocument;
				if (ShouldPromptForSave(activeDocument))
				{
					list.Add(activeDocument);
				}
			}
			else
			{
				foreach (PDF.Document pDocument in pDocuments)
				{
					if (ShouldPromptForSave(pDocument))
					{
						list.Add(pDocument);
					}
				}
			}
			if (list.Count > 0)
			{
				DialogPromptSaveViewModel viewModel = new DialogPromptSaveViewModel(list.Select((PDF.Document doc) => doc.FileName).ToArray(), pClosing);
				new DialogPromptSave(viewModel).ShowDialog(ParentWindow);
				switch (viewModel.ReturnValue)
				{
				case DialogPromptSaveViewModel.DialogAction.Save:
				{
					List<ARemoteDocument> remoteDocuments = new List<ARemoteDocument>();
					foreach (PDF.Document item in list)
					{
						// The save result for remote documents is ignored; they are collected so
						// that one wait dialog can follow their remote saves.
						if (item.IsRemote)
						{
							remoteDocuments.Add(item.RemoteDocument);
							item.Save(APreferences.Keg.DocumentSaveMode, ActiveDocumentCanvas.ProgressID);
						}
						else if (Path.GetDirectoryName(item.FileName) == "" && !item.IsPackageAttachment || !item.Save(APreferences.Keg.DocumentSaveMode, ActiveDocumentCanvas.ProgressID))
						{
							// SaveAs is offered only when the document's security flags allow
							// saving. Otherwise the document is left unsaved and the method
							// continues.
							if (item.DocSecurityFlags.CanSave)
							{
								SaveAs(item, SaveAsType.PDF, new SaveAsSettings(true, null));
							}
						}
					}
					if (remoteDocuments.Count > 0 && new DialogRemoteSaveWait(remoteDocuments).ShowDialog(ParentWindow) == DialogResult.Cancel)
					{
						return false;
					}
					break;
				}
				case DialogPromptSaveViewModel.DialogAction.NoSave:
				{
					// Dirty flags are cleared only when the documents are being closed, so the
					// close that follows does not prompt again.
					if (pClosing)
					{
						foreach (PDF.Document unsavedDocument in list)
						{
							unsavedDocument.IsDirty = false;
						}
					}
					break;
				}
				case DialogPromptSaveViewModel.DialogAction.Cancel:
					return false;
				}
			}
		}
		// This busy check runs even when no prompt was shown, so a document that is still saving
		// blocks both close and save-all.
		bool anyBusy = false;
		foreach (PDF.Document openDocument in Documents)
		{
			if (openDocument != null && openDocument.IsBusy)
			{
				anyBusy = true;
				break;
			}
		}
		if (anyBusy)
		{
			new DialogMessage(DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.StrSavingFileCanNotCloseAtThisTime).ShowDialog(ParentWindow);
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only for a non-null document that is dirty, not busy and not flagged IsMipDocument, and
	/// whose remote document is not a StudioRemoteDocument. Busy documents are left out here and
	/// caught by the busy check in CheckClosingFiles.
	/// </summary>
	private bool ShouldPromptForSave(PDF.Document doc)
	{
		if (doc != null && doc.IsDirty && !doc.IsBusy && !doc.IsMipDocument)
		{
			return !(doc.RemoteDocument is StudioRemoteDocument);
		}
		return false;
	}

	/// <summary>
	/// Opens the popup of a markup and starts popup text editing. A grouped child is replaced by
	/// its group parent. An existing closed popup is opened, and it is also put into edit mode and
	/// rebuilt when commenting is allowed and the markup is not read-only. If no popup exists, one
	/// is created, but only under those same permissions.
	/// </summary>
	internal void ShowPopup(AnnotationMarkup pAnnotation, bool pDoubleClicked)
	{
		if (pAnnotation == null)
		{
			return;
		}
		DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
		if (documentContext == null)
		{
			return;
		}
		if (pAnnotation.IsGroupedChild)
		{
			// If the group parent is not an AnnotationMarkup, the cast gives null and the next
			// check returns.
			pAnnotation = pAnnotation.GroupParent as AnnotationMarkup;
		}
		if (pAnnotation == null)
		{
			return;
		}
		AnnotationPopup annotationPopup = null;
		foreach (AnnotationPopup popup in pAnnotation.Page.Annotations.Popups)
		{
			if (popup.PopupParent == pAnnotation)
			{
				annotationPopup = popup;
				if (annotationPopup.Open)
				{
					// An already open popup is left unchanged, but it still receives focus and
					// editing below.
					break;
				}
				if (documentContext.Document.DocSecurityFlags.CanComment && !pAnnotation.ReadOnly)
				{
					annotationPopup.Edit();
					annotationPopup.Open = true;
					annotationPopup.Rebuild();
				}
				else
				{
					annotationPopup.Open = true;
				}
				break;
			}
		}
		if (annotationPopup == null)
		{
			if (!documentContext.Document.DocSecurityFlags.CanComment || pAnnotation.ReadOnly)
			{
				return;
			}
			try
			{
				BatchAnnotationManager.Begin(pAnnotation.Document, "", documentContext.GetPagePosition());
				annotationPopup = pAnnotation.Page.Annotations.Add(AnnotationTypeEnu.POPUP) as AnnotationPopup;
				annotationPopup.PopupParent = pAnnotation;
				annotationPopup.Open = true;
				// The new popup is 180 by 120 and placed 16 units away from the markup, on a side
				// that depends on page rotation. For example, with rotation 0 and Rect X=100,
				// Y=200, W=50, H=30, the popup is placed at (166, 110). Any rotation other than 0,
				// 90, 180 or 270 after % 360, including negative values such as -90, uses the
				// default layout.
				switch (pAnnotation.Page.Rotate % 360)
				{
				case 0:
				default:
					annotationPopup.Rectangle = new BBRectangleF(pAnnotation.Rect.X + pAnnotation.Rect.Width + 16f, pAnnotation.Rect.Y + pAnnotation.Rect.Height - 120f, 180f, 120f);
					break;
				case 90:
					annotationPopup.Rectangle = new BBRectangleF(pAnnotation.Rect.X, pAnnotation.Rect.Y + pAnnotation.Rect.Height + 16f - 120f, 180f, 120f);
					break;
				case 180:
					annotationPopup.Rectangle = new BBRectangleF(pAnnotation.Rect.X - 16f, pAnnotation.Rect.Y - 120f, 180f, 120f);
					break;
				case 270:
					annotationPopup.Rectangle = new BBRectangleF(pAnnotation.Rect.X + pAnnotation.Rect.Width, pAnnotation.Rect.Y - 120f - 16f, 180f, 120f);
					break;
				}
				annotationPopup.Rebuild();
				// The markup's rich text gets the best font for the current locale before editing
				// begins.
				pAnnotation.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FONT, AnnotationPropertyManager.LookupBestFontForCurrentLocale(false));
				pAnnotation.Edit();
				pAnnotation.Popup = annotationPopup;
				pAnnotation.Rebuild();
			}
			finally
			{
				BatchAnnotationManager.End(documentContext.Document, string.Format(CoreLoc.Translated.StrAddX, annotationPopup.DisplayText), AnnotationImages.GetImageName(pAnnotation));
			}
		}
		ActiveDocumentContext.JumpToMarkup(annotationPopup);
		documentContext.ActiveAnnotation = annotationPopup.PopupParent;
		InputManager.CurrentInputAnnotation = annotationPopup;
		InputManager.SetCurrentInteraction("EditPopupContent");
		if (pDoubleClicked)
		{
			(InputManager.CurrentInteraction as EditPopupRichTextContent).JustDoubleClickedPopup = true;
		}
		// The editor cursor is placed at the end of the parent's rich text, after its last item.
		int count = annotationPopup.PopupParent.RichText.Count;
		EditTextManager.ActiveEditor.UpdateCursor(count);
	}

	/// <summary>
	/// Adds a caret at the text cursor of a SelectText interaction. Returns null when there is no
	/// document context, no SelectText interaction or no cursor node. When text is selected, the
	/// caret goes to the later end of the selection and is grouped with a strikeout of the
	/// selection, which marks the text as replaced.
	/// </summary>
	internal AnnotationMarkup InsertOrReplaceText(bool pWrapInTransaction, bool pDoViewRefresh)
	{
		DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
		if (documentContext == null)
		{
			return null;
		}
		if (!(InputManager.CurrentInteraction is SelectText selectText))
		{
			return null;
		}
		Page activePage = documentContext.ActivePage;
		PDFTextData textData = activePage.TextData;
		bool isTextSelected = TextManager.IsTextSelected();
		PDFTextChar pDFTextChar = selectText.CursorNode;
		PDFTextChar selectionStartNode = selectText.SelectionStartNode;
		bool pAfter = selectText.CursorIsAfterCharacter;
		bool phantomSelectionStart = selectText.PhantomSelectionStart;
		if (pDFTextChar == null)
		{
			return null;
		}
		if (isTextSelected)
		{
			textData.ClearTextSelectedFlag();
			// If the selection starts before the cursor, the caret goes after the cursor
			// character. If it starts after, the caret goes at the selection start, and
			// PhantomSelectionStart decides whether it sits after that character. Any other order
			// keeps the cursor node and its original side.
			switch (textData.CompareOrder(selectionStartNode, pDFTextChar))
			{
			case PDFTextData.CharacterOrderEnum.BEFORE:
				pAfter = true;
				break;
			case PDFTextData.CharacterOrderEnum.AFTER:
				pDFTextChar = selectText.SelectionStartNode;
				pAfter = phantomSelectionStart;
				break;
			}
		}
		BBPointF[] cursor = pDFTextChar.GetCursor(pAfter);
		// The caret is anchored at the second cursor point. Its size is the distance between the
		// two cursor points, which is the cursor line's length.
		BBPointF caretPoint = cursor[1];
		float caretLength = GraphicUtil.LineLength(cursor[0], cursor[1]);
		AnnotationCaret annotationCaret = null;
		try
		{
			if (pWrapInTransaction)
			{
				BatchAnnotationManager.Begin(activePage.Document, CoreLoc.Translated.StrReviewText, documentContext.GetPagePosition());
			}
			// The "ReviewText" default serves as the template. When there is no such default, the
			// caret takes its own default text color.
			AnnotationCaret defaultCaret = DefaultsManager.GetDefaultAnnotation("ReviewText") as AnnotationCaret;
			annotationCaret = activePage.Annotations.Add(AnnotationTypeEnu.CARET, defaultCaret) as AnnotationCaret;
			if (defaultCaret == null)
			{
				annotationCaret.Color = annotationCaret.DefaultTextColor;
			}
			annotationCaret.SetCaret(caretPoint, caretLength);
			annotationCaret.Rebuild();
			if (isTextSelected)
			{
				// The strikeout is built with the caret as template, and copying, refresh and
				// auto-default are turned off, so this method keeps control of deselection and
				// refresh.
				AnnotationTextMarkup annotationTextMarkup = BuildTextMarkupFromSelectedText(AnnotationTypeEnu.STRIKEOUT, annotationCaret, false, false, false) as AnnotationStrikeOut;
				List<Annotation> list = new List<Annotation>();
				list.Add(annotationCaret);
				// If no strikeout was built, because there were no selection metrics or the result
				// is not an AnnotationStrikeOut, the group holds only the caret.
				if (annotationTextMarkup != null)
				{
					list.Add(annotationTextMarkup);
				}
				Annotation.GroupAnnotations(list);
				annotationCaret.Edit();
				annotationCaret.SetReplacement();
				annotationCaret.Rebuild();
				selectText.DeselectAllText(false, true);
				selectText.SelectionStartNodeClear();
			}
		}
		finally
		{
			// End is called only when Begin was, so callers that own the batch can open and close
			// it themselves.
			if (pWrapInTransaction)
			{
				BatchAnnotationManager.End(activePage.Document);
			}
		}
		if (pDoViewRefresh)
		{
			DoViewRefresh(activePage.Document);
		}
		return annotationCaret;
	}

	/// <summary>
	/// Creates an annotation of the given type with one quad point per selected text metric.
	/// Returns null when nothing is selected, but still clears the selection start and restarts the
	/// cursor timer. Add receives the template only when it is an AnnotationTextMarkup.
	/// </summary>
	internal AnnotationTextMarkup BuildTextMarkupFromSelectedText(AnnotationTypeEnu pAnnotationType, AnnotationMarkup pTempAnnotation, bool pCopySelectedText, bool pRefresh, bool pAllowAutoSetAsDefault)
	{
		DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
		if (documentContext == null)
		{
			return null;
		}
		Page activePage = documentContext.ActivePage;
		PDFTextData textData = activePage.TextData;
		string text = null;
		if (pCopySelectedText)
		{
			text = TextManager.SelectedText;
			if (text != null)
			{
				// CRLF pairs in the copied text are reduced to a single '\r' before it is stored
				// as the contents.
				text = text.Replace("\r\n", "\r");
			}
		}
		if (pRefresh)
		{
			textData.ClearTextSelectedFlag();
		}
		AnnotationTextMarkup annotationTextMarkup = null;
		List<PDFTextSelectionMetric> selectedTextMetrics = textData.GetSelectedTextMetrics();
		if (selectedTextMetrics.Count > 0)
		{
			annotationTextMarkup = activePage.Annotations.Add(pAnnotationType, pTempAnnotation as AnnotationTextMarkup) as AnnotationTextMarkup;
			if (pTempAnnotation != null)
			{
				// When the template's type differs from the new markup's, for example the caret
				// from InsertOrReplaceText, its color, opacity, subject and optional-content group
				// name are copied onto the markup.
				if (pTempAnnotation.GetType() != annotationTextMarkup.GetType())
				{
					annotationTextMarkup.Color = pTempAnnotation.Color;
					annotationTextMarkup.Opacity = pTempAnnotation.Opacity;
					annotationTextMarkup.Subject = pTempAnnotation.Subject;
					if (pTempAnnotation.GetOptionalContentGroup() is OCGroup oCGroup)
					{
						annotationTextMarkup.SetOptionalContentGroupName(oCGroup.Name);
					}
				}
			}
			else
			{
				annotationTextMarkup.Color = annotationTextMarkup.DefaultTextColor;
				annotationTextMarkup.SetSubject();
			}
			foreach (PDFTextSelectionMetric item in selectedTextMetrics)
			{
				annotationTextMarkup.AddQuadPoint(item.StartPoint, item.EndPoint, item.Ascent, item.Descent);
			}
			if (!string.IsNullOrEmpty(text))
			{
				annotationTextMarkup.Contents = text;
			}
			annotationTextMarkup.Rebuild();
			// The new markup becomes the default only when the caller allows it and DynamicDefault
			// is on.
			if (pAllowAutoSetAsDefault && DynamicDefault)
			{
				DefaultsManager.SetDefaultAnnotation(annotationTextMarkup, true);
			}
		}
		if (pRefresh)
		{
			InputManager.CurrentInteraction.DeselectAllText(false, true);
			DoViewRefresh(activePage.Document);
		}
		// Runs whether or not a markup was created, so the selection start is always cleared when
		// the interaction is SelectText.
		if (InputManager.CurrentInteraction is SelectText selectText)
		{
			selectText.SelectionStartNodeClear();
			if (selectText.IsCursorSupported)
			{
				selectText.StartCursorTimer();
			}
		}
		return annotationTextMarkup;
	}

	/// <summary>
	/// The provider reuses the markup's existing URI action when it receives one and creates a new
	/// URI action otherwise. Either way it sets the action to pURI and hands it to
	/// BuildMarkupEditAction along with a one-item list holding the markup.
	/// </summary>
	internal void BuildMarkupEditActionURI(DocumentContext pDocumentContext, AnnotationMarkup pMarkup, string pURI)
	{
		List<Annotation> list = new List<Annotation>();
		list.Add(pMarkup);
		ActionProvider actionProvider = (PDF.Document pDoc, AAction pOldAction) =>
		{
			ActionURI actionURI = pOldAction as ActionURI;
			if (actionURI == null)
			{
				actionURI = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.URI) as ActionURI;
			}
			actionURI.Edit(pURI);
			return actionURI;
		};
		BuildMarkupEditAction(pDocumentContext, list, actionProvider);
	}
}
#nullable restore
