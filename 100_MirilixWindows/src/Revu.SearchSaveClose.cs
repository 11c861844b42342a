/*
 * Runs the main window's page and document commands: the dialogs for flattening, unflattening,
 * typewritten-text migration, auto-labelling and bookmark creation, page moves, search routing,
 * interactive line picking, save and close prompts, markup popups and review-text carets. Most
 * commands first call InputManager.SetDefaultInteractionAndClearInputFlags and return false if it
 * fails, then refresh the document after a dialog closes with OK. CheckClosingFiles is the shared
 * save gate: SaveAll and CloseDocument route through it, and DocumentFlattenMarkups uses the
 * application's version for dirty capture documents. InsertOrReplaceText places a caret at the
 * SelectText cursor and, when text is selected, calls BuildTextMarkupFromSelectedText to add a
 * strike-out that is grouped with the caret.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.View;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Fonts.TextData;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.Dialogs.PagesManagement;
using System.IO;
using Mirilix.Core.Localization;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.Support;
using DradeZa.Capture;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.View.Input.Get;
using System.Threading;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.Tabs;
using Mirilix.Core.Application;
using Mirilix.Core.XFA;
using System.Windows.Media;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Revu.Model.Core;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using DirectoryInfo = System.IO.DirectoryInfo;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.OptionalContent;
using Mirilix.Redline.Dialogs;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using PhotoPreviewControl = Mirilix.Windows.View.MarkupButtons.PhotoPreview.PhotoPreviewControl;
using SaveAsType = Mirilix.Framework.SaveAsType;
using DialogMigrateTypewrittenText = Mirilix.Redline.Dialogs.PagesManagement.DialogMigrateTypewrittenText;
using GetPDFLine = Mirilix.Windows.View.Input.Get.GetPDFLine;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    public partial class Revu : Mirilix.Framework.Redline, Mirilix.Types.Core.Interfaces.IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        #region User Commands

        /// <summary>
        /// Returns true only when the flatten dialog closes with OK, and false when the input state
        /// cannot be reset or the dialog is dismissed. A null pActivePage makes page index 0 the
        /// starting page passed to the view model.
        /// </summary>
        public bool DocumentFlattenMarkups(DradeZa.Page pActivePage, System.Collections.Generic.List<int> pSelectedPages, List<string> pLayerNames, bool isLayerComboboxEditable = true, bool isFlattenToLayerChecked = false)
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }

            bool retVal = false;

            // Starts as false so the finally block has a defined value even if the first
            // UpdateSetsCanCloseDocumentsInRevu call throws before it writes the out parameter.
            bool didCloseOpenDocuments = false;
            try
            {
                // The value written to didCloseOpenDocuments here is passed back in the finally
                // block, so the two calls bracket the whole command and the second one runs even
                // if the dialog throws.
                this.UpdateSetsCanCloseDocumentsInRevu(false, out didCloseOpenDocuments);

                DradeZa.Document activeDocument = this.ActiveDocument;

                int activePageIndex = pActivePage == null ? 0 : pActivePage.Index;

                // if capture document host, then close all documents open to cleanly apply markups/OCR.
                if (activeDocument?.IsCaptureDocHost == true)
                {
                    // Only capture documents whose Document is dirty are handed to the save
                    // prompt, so clean capture documents are never asked about.
                    var captureDocumentsDirty = PhotoPreviewControl.GetActiveCaptureDocuments(activeDocument)
                        .Where(cDoc => cDoc.Document.IsDirty).Select(cDoc => cDoc.Document).ToList();
                    // Page analysis runs only when the save check returns true; if the user
                    // cancels the prompt, analysis is skipped but the code still goes on to the
                    // close check and the dialog.
                    if(Revu.Application.CheckClosingFiles(false, captureDocumentsDirty))
                    {
                        PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(activeDocument);
                    }
                    // Capture documents close only when no capture save is running on the host and
                    // at least one capture document is active. The count uses the
                    // GetActiveCaptureDocuments overload that takes no host argument.
                    if (activeDocument.CaptureSaveRunningCount == 0 && PhotoPreviewControl.GetActiveCaptureDocuments().Count() > 0)
                    {
                        PhotoPreviewControl.CloseActiveCaptureDocuments(activeDocument, null, false);
                    }

                }

                // The layer names and the two layer flags go only to this view model, and the
                // dialog uses them from there.
                var viewModel = new FlattenMarkupsViewModel(activeDocument, activePageIndex, pSelectedPages, this.DMSManager, pLayerNames, isLayerComboboxEditable, isFlattenToLayerChecked);
                // Show the flattening dialog.
                if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
                {
                    retVal = true;

                    DocumentContext activeDocumentContext = this.ActiveDocumentContext; // document might have closed during the flattening process (should not happen)
                    if (activeDocumentContext != null)
                    {
                        // Both the active annotation and the focused annotation are cleared, so
                        // the context no longer points at a markup the flatten may have changed.
                        activeDocumentContext.ActiveAnnotation = null;

                        // 0043689: Crash - deletion of the TextMarkupFlattened markup.
                        activeDocumentContext.ClearFocusedAnnotation();
                    }

                    this.RefreshDocument(); // Refresh the UI after closing the dialog.
                }
            }
            finally
            {
                this.UpdateSetsCanCloseDocumentsInRevu(didCloseOpenDocuments, out didCloseOpenDocuments);
            }
            return retVal;
        }

        /// <summary>
        /// The unflatten dialog is shown through ShowUnflatten with the parent window and returns a
        /// WinForms DialogResult. Unlike flattening, this command does not change the
        /// close-documents setting and does not handle capture documents.
        /// </summary>
        public bool DocumentUnflattenMarkups(DradeZa.Page pActivePage, System.Collections.Generic.List<int> pSelectedPages, string pLayerName)
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }

            bool retVal = false;
            {
                DradeZa.Document activeDocument = this.ActiveDocument;

                int activePageIndex = pActivePage == null ? 0 : pActivePage.Index;

                // This view model is built without layer arguments; the layer name is passed only
                // to ShowUnflatten.
                FlattenMarkupsViewModel viewModel = new FlattenMarkupsViewModel(activeDocument, activePageIndex, pSelectedPages, this.DMSManager); // view model to hold state between updates.
                DialogResult result = viewModel.ShowUnflatten(this.ParentWindow, pLayerName);
                if (result == DialogResult.OK)
                {
                    retVal = true;
                    DocumentContext activeDocumentContext = this.ActiveDocumentContext;
                    if (activeDocumentContext != null)
                    {
                        activeDocumentContext.ActiveAnnotation = null;
                        activeDocumentContext.ClearFocusedAnnotation();
                    }
                    // Refresh the UI after closing the dialog.
                    this.RefreshDocument();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Moves the selected pages inside one document transaction and returns whether Move
        /// succeeded. Returns false without starting a transaction when no document is active.
        /// </summary>
        public bool DocumentMovePages(int pToLocation, System.Collections.Generic.List<int> pSelectedPages, bool pMoveOutlines, bool pRefreshDisplay)
        {
            DradeZa.Document activeDocument = this.ActiveDocument;

            if (activeDocument == null)
            {
                return false;
            }

            // Pages are always rebuilt. The OR below adds Bookmarks to the same flag set, so with
            // pMoveOutlines the transaction rebuilds both pages and bookmarks.
            DradeZa.DocTransRebuildEnum rebuild = DradeZa.DocTransRebuildEnum.DocTransRebuildPages;
            if (pMoveOutlines)
            {
                rebuild |= DradeZa.DocTransRebuildEnum.Bookmarks;
            }

            bool retVal = false;
            activeDocument.TransactionStart(CoreLoc.Translated.StrReorderPages, rebuild);

            try
            {
                // retVal stays false if Move throws, so the finally block then takes the cancel
                // branch and the exception continues to the caller.
                retVal = activeDocument.DocCatalog.Pages.Move(pToLocation, pSelectedPages, pMoveOutlines);
            }
            finally
            {
                if (retVal)
                {
                    // The update runs before TransactionEnd, so measurement changes for the "Page
                    // Index" column fall inside the same transaction as the move.
                    MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(activeDocument, "Page Index");
                    activeDocument.TransactionEnd();
                }
                else
                {
                    // Reached both when Move returns false and when it throws; the transaction is
                    // cancelled through this window's invoker.
                    activeDocument.TransactionCancelInvoke(this.GetInvoker(), false);
                }
            }

            // The refresh depends only on pRefreshDisplay, so it also runs after a failed move.
            if (pRefreshDisplay)
            {
                this.RefreshDocument();
            }
            return retVal;
        }

        /// <summary>
        /// Shows the migration dialog and returns true only when Init succeeds and the dialog
        /// closes with OK.
        /// </summary>
        public bool DocumentMigrateTypewrittenText(DradeZa.Page pActivePage, System.Collections.Generic.List<int> pSelectedPages)
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }

            bool retVal = false;
            {
                DialogMigrateTypewrittenText dlgMigrateTypewrittenText = new DialogMigrateTypewrittenText();

                bool isInit = false;
                if (pActivePage != null)
                {
                    isInit = dlgMigrateTypewrittenText.Init(pActivePage.Document, pActivePage.Index, pSelectedPages);
                }
                else
                {
                    // With no active page, Init receives a null document, index 0 and no page
                    // list, and its result still decides whether the dialog is shown.
                    isInit = dlgMigrateTypewrittenText.Init(null, 0, null);
                }

                if (isInit && dlgMigrateTypewrittenText.ShowDialog(this.ParentWindow) == DialogResult.OK)
                {
                    retVal = true;
                    DocumentContext activeDocumentContext = this.ActiveDocumentContext;
                    if (activeDocumentContext != null)
                    {
                        activeDocumentContext.ActiveAnnotation = null;
                    }
                    this.RefreshDocument(); // Refresh the UI after closing the dialog.
                }
                // Disposed after the result is read, whether or not the dialog was shown.
                dlgMigrateTypewrittenText.Dispose();
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when the last showing of the auto-label dialog ends with OK; this
        /// command does not refresh the document itself.
        /// </summary>
        public bool DocumentAutoLabelPages(DradeZa.Page pActivePage, List<int> pSelectedPages)
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }

            var viewModel =
                pActivePage == null
                ? new DialogAutoLabelPagesViewModel(null, 0, null, this._messageManager, this.DMSManager)
                : new DialogAutoLabelPagesViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, this._messageManager, this.DMSManager);

            // This starting value is always overwritten by the first ShowModal call inside the
            // do-while.
            var result = BBDialogResult.OK;
            do
            {
                // SelectingRegion is cleared before each showing. A Cancel reopens the dialog only
                // if the view model set the flag again during that showing, so a plain Cancel ends
                // the loop.
                viewModel.SelectingRegion = false;
                result = viewModel.DialogService.ShowModal(viewModel);
            } while (result == BBDialogResult.Cancel && viewModel.SelectingRegion);
            return result == BBDialogResult.OK;
        }

        /// <summary>
        /// Works like DocumentAutoLabelPages, then rebuilds the bookmark outline after an OK so the
        /// new bookmarks appear in the dock tab.
        /// </summary>
        public bool DocumentCreateBookmarks(DradeZa.Page pActivePage, List<int> pSelectedPages)
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }

            var viewModel =
                pActivePage == null
                ? new DialogCreateBookmarksViewModel(null, 0, null, this._messageManager, this.DMSManager)
                : new DialogCreateBookmarksViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, this._messageManager, this.DMSManager);

            var result = BBDialogResult.OK;
            do
            {
                // Clearing the flag each time means only a Cancel that comes with a region
                // selection reopens the dialog.
                viewModel.SelectingRegion = false;
                result = viewModel.DialogService.ShowModal(viewModel);
            } while (result == BBDialogResult.Cancel && viewModel.SelectingRegion);

            if (result == BBDialogResult.OK)
            {
                var context = this.ActiveDocumentContext;
                if (context != null)
                {
                    // The pattern match skips the rebuild when no Bookmarks tab is registered or
                    // when it is not a DockTabBookmarks.
                    if (this.DockTabs["Bookmarks"] is DockTabBookmarks bookmarks)
                    {
                        bookmarks.RebuildOutline(context, true);
                    }
                }
            }

            return result == BBDialogResult.OK;
        }

        /// <summary>
        /// When the active tab header is a web tab, the search runs on the page in that tab.
        /// Otherwise the Search dock tab opens and focuses its text box, prefilled from the
        /// selected document text when there is any.
        /// </summary>
        public void Search()
        {
            if(this.ActiveWorkspaceControl.ActiveTabHeader is ChromiumWebTabHeaderControl)
            {
                (this.ActiveWorkspaceControl.ActiveTabHeader as ChromiumWebTabHeaderControl).DoSearchOnPage();
            }
            else
            {
                this.InputManager.ClearInputFlags();
                if (this.DockTabs["Search"] is DockTabSearch2 search)
                {
                    search.ShowTab();

                    // Only the first line of the selection is used. For "Door A\r\nWindow B",
                    // IndexOf finds '\r' at 6, Substring keeps "Door A", and Trim removes the
                    // surrounding whitespace.
                    string text = TextManager.SelectedText;
                    if (!string.IsNullOrEmpty(text))
                    {
                        int pos = text.IndexOf('\r');
                        if (pos >= 0)
                        {
                            text = text.Substring(0, pos);
                        }
                        text = text.Trim();
                        // A selection of only whitespace trims to "" and is still passed here, not
                        // to the parameterless overload.
                        search.FocusTextBox(text);
                    }
                    else
                    {
                        // With no selection, the box gets focus and no text is passed.
                        search.FocusTextBox();
                    }
                }
            }           
        }

        /// <summary>
        /// Does nothing when the Search tab is missing or is not a DockTabSearch2; SearchPrevious
        /// below follows the same rule.
        /// </summary>
        public void SearchNext()
        {
            if (this.DockTabs["Search"] is DockTabSearch2 search)
            {
                search.NextResult();
            }
        }

        public void SearchPrevious()
        {
            if (this.DockTabs["Search"] is DockTabSearch2 search)
            {
                search.PreviousResult();
            }
        }

        /// <summary>
        /// Forwards with document switching turned off, so the line must be picked in the current
        /// document.
        /// </summary>
        public bool GetLine(out DradeZa.Page pPage, out BBPointF pStartPoint, out BBPointF pEndPoint)
        {
            return this.GetLine(false, out pPage, out pStartPoint, out pEndPoint);
        }

        /// <summary>
        /// Blocks the caller until the GetLine interaction leaves InProgress. On Complete it
        /// returns the active page of the view active at that moment and the two line points. Every
        /// other exit returns false with a null page and empty points, and the finally block always
        /// restores the default interaction.
        /// </summary>
        public bool GetLine(bool pAllowDocumentSwitching, out DradeZa.Page pPage, out BBPointF pStartPoint, out BBPointF pEndPoint)
        {
            try
            {
                DocumentView originalDocView = this.ActiveDocumentView;
                // The canvas gets focus before the interaction starts, so the user's clicks go to
                // the document view.
                originalDocView.DocumentCanvas.Focus();

                this.InputManager.SetCurrentInteraction("GetLine");
                GetPDFLine getPDFLine = this.InputManager.CurrentInteraction as GetPDFLine;

                // Covers the case where the "GetLine" interaction cannot be made current or is not
                // a GetPDFLine.
                if (getPDFLine == null)
                {
                    pPage = null;
                    pStartPoint = BBPointF.Empty;
                    pEndPoint = BBPointF.Empty;
                    return false;
                }

                getPDFLine.AllowDocumentSwitching = pAllowDocumentSwitching;

                // DoEvents keeps the message loop running so the user's clicks reach the
                // interaction while this method waits. The 50 ms sleep spaces out the status
                // checks, and any status other than InProgress ends the wait.
                while (getPDFLine.Status == GetStatusEnu.InProgress)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                if (getPDFLine.Status == GetStatusEnu.Complete)
                {
                    // When switching is allowed the line may be drawn in another view, so the page
                    // is taken from the view that is active after completion, not from
                    // originalDocView.
                    DocumentView newDocView = this.ActiveDocumentView;
                    DocumentContext newDocContext = newDocView.DocumentContext;
                    if (newDocContext == null)
                    {
                        pPage = null;
                        pStartPoint = BBPointF.Empty;
                        pEndPoint = BBPointF.Empty;
                        return false;
                    }
                    pPage = newDocContext.ActivePage;
                    getPDFLine.AquireLine(out pStartPoint, out pEndPoint);

                    // The line is read first; then the view the command started in is activated
                    // again.
                    if (originalDocView != newDocView)
                    {
                        DoActivate(originalDocView);
                    }

                    return true;
                }

                // Reached for any finished status other than Complete.
                pPage = null;
                pStartPoint = BBPointF.Empty;
                pEndPoint = BBPointF.Empty;
                return false;
            }
            finally
            {
                this.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Prompts for every dirty document with pClosing false, so answering "don't save" leaves
        /// their dirty flags set. The display is refreshed only when the check returns true.
        /// </summary>
        public bool SaveAll()
        {
            if (this.CheckClosingFiles(true, false))
            {
                this.RefreshDisplay();
                return true;
            }
            return false;
        }

        /// <summary>
        /// With pbNoSave the prompt is skipped and the document closes with its changes unsaved.
        /// Otherwise it closes only when CheckClosingFiles returns true for this one document.
        /// </summary>
        public void CloseDocument(DradeZa.Document pDocument, bool pbNoSave)
        {
            if (pbNoSave || this.CheckClosingFiles(false, new List<DradeZa.Document> { pDocument }))
            {
                // Either the user does not wish to save at this time or they want the changes saved and the close is proceeding. Either way we need to analyze the pages before closing.
                PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(pDocument);

                this.Documents.Close(pDocument, false, false, false);

                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Passes a null list and allows Cancel, so with pAllFiles false the check covers only the
        /// active document.
        /// </summary>
        public bool CheckClosingFiles(bool pAllFiles, bool pClosing = true)
        {
            return this.CheckClosingFiles(pAllFiles, null, pClosing, false);
        }

        /// <summary>
        /// Returns true when the caller may go on with its save or close. It collects dirty
        /// documents from all open documents, from pDocuments, or from the active document alone,
        /// shows one prompt, and acts on the answer. It returns false whenever any open document is
        /// busy, even when nothing was dirty, and a Cancel answer returns pDisallowCancel.
        /// </summary>
        public bool CheckClosingFiles(bool pAllFiles, System.Collections.Generic.List<DradeZa.Document> pDocuments, bool pClosing = true, bool pDisallowCancel = false)
        {
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }

            // With no documents open, prompting is skipped and the busy check below finds nothing,
            // so the result is true.
            if (this.Documents.Count > 0)
            {
                // The hook can veto the whole check before anything is collected.
                if (!this.DoOnBeforeCheckClosingDocuments()) { return false; }

                List<DradeZa.Document> _dirtyDocs = new List<DradeZa.Document>();
                if (pAllFiles)
                {
                    foreach (DradeZa.Document doc in this.Documents)
                    {
                        if (ShouldPromptForSave(doc))
                        {
                            if (doc.IsCaptureImagePdf)
                            {
                                // Capture image PDFs go to the front. For plain A, capture B and
                                // plain C the list becomes B, A, C. Two captures are reversed:
                                // capture A then capture B gives B, A.
                                _dirtyDocs.Insert(0, doc);
                            }
                            else
                            {
                                _dirtyDocs.Add(doc);
                            }
                        }
                    }
                }
                else if (pDocuments == null)
                {
                    // The active document may be null; ShouldPromptForSave returns false for null,
                    // so nothing is added.
                    DradeZa.Document doc = this.ActiveDocument;
                    if (ShouldPromptForSave(doc))
                    {
                        _dirtyDocs.Add(doc);
                    }
                }
                else
                {
                    foreach (DradeZa.Document doc in pDocuments)
                    {
                        if (ShouldPromptForSave(doc))
                        {
                            _dirtyDocs.Add(doc);
                        }
                    }
                }

                if (_dirtyDocs.Count > 0)
                {
                    // See Case 1960
                    DialogPromptSaveViewModel viewModel = new DialogPromptSaveViewModel(_dirtyDocs.Select(doc => doc.FileName).ToArray(), pClosing, pDisallowCancel);

                    #region try catch save
                    // The choice is read from viewModel.ReturnValue, not from ShowDialog's result.
                    new Mirilix.Redline.Dialogs.DialogPromptSave(viewModel).ShowDialog(this.ParentWindow);

                    switch (viewModel.ReturnValue)
                    {
                        case DialogPromptSaveViewModel.DialogAction.Save:
                            System.Collections.Generic.List<ARemoteDocument> remoteDocs = new List<ARemoteDocument>();

                            // if there are > 1 capture documents dirty and the app is closing, do not close any upon saving. We need all dirty rendition documents available
                            // when IRTIDs need to be updated, so they can be saved. Once this process is complete the documents will close. 
                            bool keepCaptureDocsOpenUntilRenditionRefreshCompletes = false;
                            // The flags below apply only when more than one dirty capture image
                            // PDF is in the list; a single one is saved without them.
                            if(_dirtyDocs.Where(d => d.IsCaptureImagePdf).Count() > 1)
                            {
                                keepCaptureDocsOpenUntilRenditionRefreshCompletes = true;
                            }

                            foreach (DradeZa.Document doc in _dirtyDocs)
                            {
                                // Remote and capture documents are saved directly. Their Save
                                // result is not checked, and they never fall back to SaveAs.
                                if (doc.IsRemote || doc.IsCaptureDocHost || doc.IsCaptureImagePdf)
                                {
                                    // don't add capture documents to remote save notification
                                    if (!doc.IsCaptureImagePdf && !doc.IsCaptureDocHost)
                                    {
                                        // Only remote, non-capture documents are collected for the
                                        // remote-save wait dialog.
                                        remoteDocs.Add(doc.RemoteDocument);
                                    }

                                    if ((doc.IsCaptureDocHost || doc.IsCaptureImagePdf) && keepCaptureDocsOpenUntilRenditionRefreshCompletes)
                                    {
                                        // prevent undo/redo from marking document as dirty 
                                        doc.CaptureSaveAllEventActivated = true;

                                        if (pClosing)
                                        {
                                            // When the app is closing, both the capture image PDF
                                            // and its host are marked to wait, so the host waits
                                            // as well.
                                            doc.CaptureWaitForClose = true;
                                            if(doc.IsCaptureImagePdf)
                                            {
                                                if (doc.CaptureDocumentHost.CaptureWaitForClose == false)
                                                {
                                                    doc.CaptureDocumentHost.CaptureWaitForClose = true;
                                                }
                                            }
                                        }                                        
                                    }

                                    // The save mode comes from the preferences, and progress is
                                    // reported on the active canvas's progress ID.
                                    doc.Save(DradeZa.APreferences.Keg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID);
                                }
                                else if ((System.IO.Path.GetDirectoryName(doc.FileName) == "" && !doc.IsPackageAttachment) || !doc.Save(DradeZa.APreferences.Keg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID))
                                {
                                    // if save fails, then use SaveAs dialog. This dialog, prior to saving again, will properly check document permissions and authentication cases
                                    if (doc.DocSecurityFlags.CanSave)
                                    {
                                        // Reached when the file name has no directory part and the
                                        // document is not a package attachment, for example
                                        // "Untitled.pdf", in which case Save is never tried. It is
                                        // also reached when Save returns false. SaveAs with
                                        // default settings runs only if the document's security
                                        // flags allow saving.
                                        SaveAsSettings defSettings = new SaveAsSettings();
                                        this.SaveAs(doc, SaveAsType.PDF, defSettings.Prompt, defSettings.FileName, defSettings.FDFNoPassword, defSettings.FDFFieldList, defSettings.SelectedPages, defSettings.MarkupsOnly, defSettings.UseActiveDMS, defSettings.DisableDMS, defSettings.RestoreDirectory, defSettings.Rect);
                                    }
                                }
                            }

                            // If the user cancels the remote wait dialog, the method returns false
                            // before the busy check. An exception from the dialog is reported
                            // silently and the check continues.
                            if (remoteDocs.Count > 0)
                            {
                                try
                                {
                                    DialogRemoteSaveWait dlgRemoteWait = new DialogRemoteSaveWait(remoteDocs);
                                    if (dlgRemoteWait.ShowDialog(this.ParentWindow) == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                }
                                catch (Exception e)
                                {
                                    PDFUtil.Report.ErrSilent(e);
                                }
                            }
                            break;
                        case DialogPromptSaveViewModel.DialogAction.NoSave:
                            if (pClosing)
                            {
                                foreach (DradeZa.Document doc in _dirtyDocs)
                                {
                                    // Dirty flags are cleared only when closing, so later checks
                                    // do not prompt again for changes the user discarded. A
                                    // non-closing "don't save" leaves them dirty.
                                    doc.IsDirty = false;
                                }
                            }
                            break;
                        case DialogPromptSaveViewModel.DialogAction.Cancel:
                            // Returns without the busy check, so with pDisallowCancel a Cancel
                            // still lets the caller proceed.
                            return pDisallowCancel;
                    }
                    #endregion
                }
            }

            // Determine if any document is loading and prevent the save. (We had crash #1048).
            bool hasLoadingDocument = false;
            // This runs after any saves, including the case where nothing was dirty. Busy
            // documents skipped by ShouldPromptForSave end up blocking the operation here with a
            // warning.
            foreach (DradeZa.Document nextDoc in this.Documents)
            {
                if (nextDoc != null && nextDoc.IsBusy)
                {
                    hasLoadingDocument = true;
                    break;
                }
            }

            if (hasLoadingDocument)
            {
                Mirilix.Framework.Dialogs.DialogMessage msg = new Mirilix.Framework.Dialogs.DialogMessage(DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.StrSavingFileCanNotCloseAtThisTime);
                msg.ShowDialog(this.ParentWindow);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false at the first workspace whose web tabs refuse to close; later workspaces
        /// are not asked.
        /// </summary>
        public bool TryCloseWebTabs()
        {
            foreach (WorkspaceControl workspace in this.MainWorkspaceContainerControl)
            {
                // workspace.CloseWebTabs may start an async close of the browser window, so we cannot be sure that the
                // browsers will be closed properly.
                if (!workspace.CloseWebTabs())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A document needs a prompt only if it is non-null, dirty, not busy, not a MIP document,
        /// and its remote document is not a StudioRemoteDocument.
        /// </summary>
        private bool ShouldPromptForSave(DradeZa.Document doc)
        {
            return doc != null &&
                   doc.IsDirty &&
                   !doc.IsBusy &&
                   !doc.IsMipDocument &&
                   !(doc.RemoteDocument is StudioRemoteDocument);
        }
        #endregion

        #region Popups

        /// <summary>
        /// Opens the popup of a markup, creating one when none exists and commenting is allowed. It
        /// then jumps to the popup and starts the EditPopupContent interaction with the caret after
        /// the parent's last character. Grouped children are redirected to their group parent
        /// first.
        /// </summary>
        internal void ShowPopup(AnnotationMarkup pAnnotation, bool pDoubleClicked = false)
        {
            if (pAnnotation == null)
            {
                return;
            }

            DocumentContext docContext = this.ActiveDocumentCanvas.DocumentContext;
            if (docContext == null)
            {
                return;
            }

            if (pAnnotation.IsGroupedChild)
            {
                pAnnotation = pAnnotation.GroupParent as AnnotationMarkup;
                if (pAnnotation == null) return;
            }

            AnnotationPopup popup = null;

            // Uses the first popup whose parent is this markup. If it is already open the loop
            // stops without editing it, and the method goes on to focus it.
            foreach (AnnotationPopup nextPopup in pAnnotation.Page.Annotations.Popups)
            {
                if (nextPopup.PopupParent == pAnnotation)
                {
                    popup = nextPopup;
                    if (popup.Open) break;

                    // Edit and Rebuild run only when the document allows comments and the markup
                    // is not read-only; otherwise the popup is only marked open.
                    if (docContext.Document.DocSecurityFlags.CanComment && !pAnnotation.ReadOnly)
                    {
                        popup.Edit();
                        popup.Open = true;
                        popup.Rebuild();
                    }
                    else
                    {
                        popup.Open = true;
                    }
                    break;
                }
            }

            if (popup == null)
            {
                // 0046705 no popup exists and current document is not allowed to comment or editing
                if (!docContext.Document.DocSecurityFlags.CanComment || pAnnotation.ReadOnly)
                {
                    return;
                }

                try
                {
                    // Creating the popup and changing the markup happen in one batch, and the
                    // batch is labelled in the finally block from the popup's display text.
                    BatchAnnotationManager.Begin(pAnnotation.Document, string.Empty, docContext.GetPagePosition());

                    popup = pAnnotation.Page.Annotations.Add(AnnotationTypeEnu.Popup, null) as AnnotationPopup;
                    popup.PopupParent = pAnnotation;
                    popup.Open = true;

                    // The new popup is always 180 by 120 and is placed 16 units from the markup,
                    // on a side that depends on page rotation. At rotation 0, a markup at X=100,
                    // Y=200, W=50, H=30 gives a popup at (166, 110). A Rotate of 450 takes the 90
                    // case.
                    switch (pAnnotation.Page.Rotate % 360)
                    {
                        case 90:
                            {
                                popup.Rectangle = new BBRectangleF(pAnnotation.Rect.X, pAnnotation.Rect.Y + pAnnotation.Rect.Height + 16 - 120, 180, 120);
                                break;
                            }
                        case 180:
                            {
                                popup.Rectangle = new BBRectangleF(pAnnotation.Rect.X - 16, pAnnotation.Rect.Y - 120, 180, 120);
                                break;
                            }
                        case 270:
                            {
                                popup.Rectangle = new BBRectangleF(pAnnotation.Rect.X + pAnnotation.Rect.Width, pAnnotation.Rect.Y - 120 - 16, 180, 120);
                                break;
                            }
                        default:
                            {
                                popup.Rectangle = new BBRectangleF(pAnnotation.Rect.X + pAnnotation.Rect.Width + 16, pAnnotation.Rect.Y + pAnnotation.Rect.Height - 120, 180, 120);
                                break;
                            }
                    }

                    popup.Rebuild();
                    // Rich text gets the best font for the current locale before Edit, so new
                    // popup text uses it.
                    pAnnotation.RichText.SetStyle(DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.Font, AnnotationPropertyManager.LookupBestFontForCurrentLocale(false));
                    pAnnotation.Edit();
                    pAnnotation.Popup = popup;
                    pAnnotation.Rebuild();
                }
                finally
                {
                    BatchAnnotationManager.End(docContext.Document, string.Format(CoreLoc.Translated.StrAddX, popup.DisplayText), AnnotationImages.GetImageName(pAnnotation, false));
                }
            }

            this.ActiveDocumentContext.JumpToMarkup(popup);

            // The parent markup becomes the active annotation while the popup becomes the input
            // annotation that the edit interaction works on.
            docContext.ActiveAnnotation = popup.PopupParent;
            this.InputManager.CurrentInputAnnotation = popup;
            this.InputManager.SetCurrentInteraction("EditPopupContent");
            if (pDoubleClicked)
            {
                EditPopupRichTextContent interaction = this.InputManager.CurrentInteraction as EditPopupRichTextContent;
                // This cast relies on "EditPopupContent" producing an EditPopupRichTextContent
                // interaction.
                interaction.JustDoubleClickedPopup = true;
            }

            // The index equals the character count, so the caret goes after the last character;
            // with 12 characters it is placed at 12.
            int cursorIndex = popup.PopupParent.RichText.Count;
            this.EditTextManager.ActiveEditor.UpdateCursor(cursorIndex, -1, true);
        }

        #endregion // Popups

        #region Review Text

        /// <summary>
        /// Places a review caret at the current SelectText cursor. When text is selected, it also
        /// strikes the selection out, groups the strike-out with the caret and marks the caret as a
        /// replacement. Returns null when there is no document context, the interaction is not
        /// SelectText, or there is no cursor node.
        /// </summary>
        internal AnnotationMarkup InsertOrReplaceText(bool pWrapInTransaction, bool pDoViewRefresh)
        {
            DocumentContext docContext = this.ActiveDocumentCanvas.DocumentContext;
            if (docContext == null)
            {
                return null;
            }

            SelectText selectText = this.InputManager.CurrentInteraction as SelectText;
            if (selectText == null)
            {
                return null;
            }

            DradeZa.Page page = docContext.ActivePage;
            PDFTextData textData = page.TextData;
            // Selection state and cursor fields are copied before ClearTextSelectedFlag and
            // DeselectAllText change them below.
            bool isTextSelected = TextManager.IsTextSelected();
            PDFTextChar cursorNode = selectText.CursorNode;
            PDFTextChar selectionStartNode = selectText.SelectionStartNode;
            bool cursorIsAfterCharacter = selectText.CursorIsAfterCharacter;
            bool phantomSelectionStart = selectText.PhantomSelectionStart;

            if (cursorNode == null)
            {
                return null;
            }

            if (isTextSelected)
            {
                textData.ClearTextSelectedFlag();

                // place the caret at the end of the selected text
                PDFTextData.CharacterOrderEnum order = textData.CompareOrder(selectionStartNode, cursorNode);
                // The caret goes after the selection. Equal means a single-point selection, so the
                // caret sits after that character. Backward means the cursor is before the start,
                // so the start node is used with the phantom flag. Forward keeps the cursor as it
                // is.
                if (order == PDFTextData.CharacterOrderEnum.Equal)
                {
                    cursorIsAfterCharacter = true;
                }
                else if (order == PDFTextData.CharacterOrderEnum.Backward)
                {
                    cursorNode = selectText.SelectionStartNode;
                    cursorIsAfterCharacter = phantomSelectionStart;
                }
            }

            // GetCursor returns a two-point line. The caret sits at the second point and its
            // height is the line's length, so points (10,20) and (10,32) give a height of 12.
            BBPointF[] cursorLine = cursorNode.GetCursor(cursorIsAfterCharacter);
            BBPointF caretPoint = cursorLine[1];
            float caretHeight = GraphicUtil.LineLength(cursorLine[0], cursorLine[1]);
            AnnotationCaret caret = null;

            try
            {
                if (pWrapInTransaction)
                {
                    BatchAnnotationManager.Begin(page.Document, CoreLoc.Translated.StrReviewText, docContext.GetPagePosition());
                }

                // The "ReviewText" default, if any, serves as the template. Without one, the caret
                // takes its default text color.
                AnnotationCaret defaultCaret = this.DefaultsManager.GetDefaultAnnotation("ReviewText") as AnnotationCaret;
                caret = page.Annotations.Add(AnnotationTypeEnu.Caret, defaultCaret) as AnnotationCaret;
                if (defaultCaret == null)
                {
                    caret.Color = caret.DefaultTextColor;
                }
                caret.SetCaret(caretPoint, caretHeight);
                caret.Rebuild();

                if (isTextSelected)
                {
                    // strike out the selected text and group it with the caret
                    AnnotationStrikeOut strikeOut = this.BuildTextMarkupFromSelectedText(AnnotationTypeEnu.StrikeOut, caret, false, false, false) as AnnotationStrikeOut;
                    List<Annotation> groupedAnnotations = new List<Annotation>();
                    groupedAnnotations.Add(caret);
                    // The strike-out is null when the selection has no text metrics; the caret is
                    // then grouped on its own.
                    if (strikeOut != null)
                    {
                        groupedAnnotations.Add(strikeOut);
                    }
                    Annotation.GroupAnnotations(groupedAnnotations);

                    caret.Edit();
                    caret.SetReplacement();
                    caret.Rebuild();

                    selectText.DeselectAllText(false, true);
                    selectText.SelectionStartNodeClear();
                }
            }
            finally
            {
                // End is called only when Begin was, so callers that manage their own batch keep
                // control of it.
                if (pWrapInTransaction)
                {
                    BatchAnnotationManager.End(page.Document);
                }
            }

            if (pDoViewRefresh)
            {
                this.DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.Annotations);
            }

            return caret;
        }

        #endregion // Review Text

        /// <summary>
        /// Builds one text markup with a quad point for each selection metric and returns it, or
        /// null when there is no document context or no metric. Whether or not a markup is made, a
        /// current SelectText interaction has its selection start cleared and its cursor timer
        /// restarted.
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
                    // Line breaks are reduced to '\r', so "a\r\nb" becomes "a\rb" in the markup
                    // contents.
                    text = text.Replace("\r\n", "\r");
                }
            }
            if (pRefresh)
            {
                // With pRefresh, the selected flag is cleared before the metrics are read below.
                textData.ClearTextSelectedFlag();
            }
            AnnotationTextMarkup annotationTextMarkup = null;
            List<PDFTextSelectionMetric> selectedTextMetrics = textData.GetSelectedTextMetrics();
            if (selectedTextMetrics.Count > 0)
            {
                annotationTextMarkup = activePage.Annotations.Add(pAnnotationType, pTempAnnotation as AnnotationTextMarkup) as AnnotationTextMarkup;
                if (pTempAnnotation != null)
                {
                    // A template of the same type is used only as the Add argument; when the types
                    // differ, only color, opacity, subject and optional content group name are
                    // copied.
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
                    // Without a template, the markup takes its default text color and default
                    // subject.
                    annotationTextMarkup.Color = annotationTextMarkup.DefaultTextColor;
                    annotationTextMarkup.SetSubject();
                }
                foreach (PDFTextSelectionMetric item in selectedTextMetrics)
                {
                    annotationTextMarkup.AddQuadPoint(item.StartPoint, item.EndPoint, item.Ascent, item.Descent);
                }
                // Contents are set only for non-empty text, so with pCopySelectedText false the
                // markup has no contents from here.
                if (!string.IsNullOrEmpty(text))
                {
                    annotationTextMarkup.Contents = text;
                }
                annotationTextMarkup.Rebuild();
                // The markup becomes the new default only when the caller allows it and
                // DynamicDefault is on.
                if (pAllowAutoSetAsDefault && DynamicDefault)
                {
                    DefaultsManager.SetDefaultAnnotation(annotationTextMarkup);
                }
            }
            if (pRefresh)
            {
                // The refresh path also clears the whole selection and refreshes the page's
                // document view.
                InputManager.CurrentInteraction.DeselectAllText(false, true);
                DoViewRefresh(activePage.Document);
            }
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
    }
}
