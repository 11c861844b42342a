/*
 * Document, page, markup-batch and signing commands for the main window, each run from a menu or
 * tool action. Most methods first call InputManager.SetDefaultInteractionAndClearInputFlags and do
 * nothing if it returns false. They then build a WinForms dialog or a view model from the active
 * document, page index and selected pages, show it modally, and call RefreshDocument when the
 * result reports success. Commands that run long operations turn off the Sets tab's
 * document-closing flag with UpdateSetsCanCloseDocumentsInRevu and restore it in a finally block.
 * The methods share ActiveDocument, ActiveDocumentContext, DockTabs, DMSManager and
 * _messageManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows.Interop;

using Mirilix.Core.Application.Markup;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IPC;
using Mirilix.Core.Utilities.Networking;
using Mirilix.MIP;
using DradeZa;
using DradeZa.Measurement;
using DradeZa.Outputs;
using DradeZa.Outputs.XFDF;
using DradeZa.Shapes;
using DradeZa.Softproof;
using DradeZa.Support;
using DradeZa.Util;
using Mirilix.Revu.Localization;
using Mirilix.Revu.Model;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.UserControl;
using Mirilix.Studio.ClientSDK;
using Mirilix.Studio.WebService;
using Mirilix.StudioShare;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.ApplySignature;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.BatchSign;
using Mirilix.Windows.Dialogs.BatchSummary;
using Mirilix.Windows.Dialogs.BatchSummary.FilterFields;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.Content;
using Mirilix.Windows.Dialogs.Report.FillSign;
using Mirilix.Windows.Dialogs.Security;
using Mirilix.Windows.Dialogs.Setup;
using Mirilix.Windows.Dialogs.Spelling;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.PrintElement;
using Mirilix.Windows.Support.ReduceFileSize;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.BatchMatchTable;
using Mirilix.Windows.Tabs.TabStates;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View;
using Mirilix.Windows.View.MarkupButtons.CallOutTool;
using Mirilix.Windows.View.MarkupButtons.DistanceTool;
using Mirilix.Windows.View.MarkupButtons.HyperlinkTool;
using Mirilix.Windows.View.MarkupButtons.ImportTool;
using Mirilix.Windows.View.MarkupButtons.LeaderTool;
using Mirilix.Windows.View.MarkupButtons.PerimeterTool;
using Mirilix.Windows.View.MarkupButtons.StampTool;
using Mirilix.Windows.View.Studio;
using Mirilix.Windows.View.Tooltips;

using OpenTK;

using RedlineLib;

namespace Mirilix.Windows
{
    public partial class Revu : Redline
    {

        #region File Menu

        // Create new file
        public void CreateLayeredPDF()
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            // The dialog is created before the try block so the finally block can always dispose
            // it, even if creating the document or Init throws.
            var dialog = new DialogInsertPages(_messageManager, DMSManager);

            try
            {
                // The new document exists before the dialog opens. It is either activated or
                // closed below, so a cancelled dialog or a failed Init leaves no extra document
                // open.
                var newDoc = Documents.CreateNewDocument();
                // Because of short-circuiting, a false Init skips ShowDialog and goes to the close
                // branch. The index 0, null file list and two true flags differ from the
                // false/false used by DocumentInsertPages and the false/true used by
                // DocumentLayerPages.
                if (dialog.Init(newDoc, 0, null, true, true) && dialog.ShowDialog(ParentWindow) == DialogResult.OK)
                {
                    // Only an OK result makes the new document active.
                    Documents.ActivateNewDocument(newDoc);
                }
                else
                {
                    // Reached on a failed Init as well as on any non-OK dialog result.
                    Documents.Close(newDoc, false);
                }
            }
            finally
            {
                dialog.Dispose();
            }
        }

        #endregion

        #region Document Menu

        /// <summary>
        /// Flattens markups on the active page or selected pages, then offers Save As PDF. The save
        /// step runs only when flattening returns true.
        /// </summary>
        public void DocumentFlattenMarkupsAs()
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            // With no active document context, the null-conditional passes null as the selection,
            // and DocumentFlattenMarkups gets only ActivePage.
            if (DocumentFlattenMarkups(ActivePage, ActiveDocumentContext?.GetSelectedPages(true), null))
            {
                // Skipped when DocumentFlattenMarkups returns false, so a declined or failed
                // flatten never opens the save dialog.
                SaveAs(SaveAsType.PDF, null);
            }
        }

        #endregion

        #region Menus. Tools.

        /// <summary>
        /// Adds a bookmark titled with the text currently selected through TextManager. It does
        /// nothing when no document is active.
        /// </summary>
        public void AddBookmark()
        {
            if (ActiveDocument != null)
            {
                InputManager.ClearInputFlags(); //SHIFT key might still be down after ALT, View, B.

                // Make sure the bookmark tab is open.
                DockTabBookmarks bookmarksTab = DockTabs["Bookmarks"] as DockTabBookmarks;
                bookmarksTab.ShowTab();

                // The bookmark text comes from the current text selection at the moment of the
                // call.
                bookmarksTab.AddBookmark(TextManager.SelectedText);
            }
        }

        /// <summary>
        /// Same steps as the parameterless overload, but the caller supplies the bookmark text
        /// instead of the text selection.
        /// </summary>
        public void AddBookmark(string pText)
        {
            if (ActiveDocument != null)
            {
                InputManager.ClearInputFlags(); //SHIFT key might still be down after ALT, View, B.

                // Make sure the bookmark tab is open.
                DockTabBookmarks bookmarksTab = DockTabs["Bookmarks"] as DockTabBookmarks;
                bookmarksTab.ShowTab();

                bookmarksTab.AddBookmark(pText);
            }
        }

        /// <summary>
        /// Opens the spell checker only when the active document allows commenting or form filling.
        /// Without an active document it returns at once.
        /// </summary>
        public void CheckSpelling()
        {
            Document document = ActiveDocument;
            if (document == null)
                return;

            // Either permission is enough. For example, CanComment false and CanFillFormFields
            // true still opens the dialog, while both false skips it silently.
            bool canEditFields = document.DocSecurityFlags.CanComment || document.DocSecurityFlags.CanFillFormFields;

            if (canEditFields)
            {
                var dialog = new DialogSpellCheck(_messageManager);
                dialog.ShowDialog(ParentWindow);
                // The dialog is disposed right after the modal call returns, because nothing reads
                // from it afterwards.
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Opens the help site in a web tab. When the machine reports no internet connection, it
        /// shows an offline warning instead.
        /// </summary>
        public void ShowHelp()
        {
            try
            {
                // Calling this method directly navigates to the General Documentation
                // Revu page.
                string strHelpSite = CoreLoc.Regional.StrRevuHelpWebResource;

                // The connectivity check has its own try block. If it throws, the error is logged
                // and the method carries on as if online, still opening the help tab.
                try
                {
                    if (!new NetworkListManager().IsConnectedToInternet)
                    {
                        // Offline path: a warning box with only an OK button. The return skips
                        // both the web tab and the analytics event.
                        var viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrHelp, null, CoreLoc.Translated.StrOfflineHelp, AlertIcons.Warning, false, AlertButtons.OK.ToDialogResults());

                        viewModel.DialogService.ShowModal(viewModel);

                        return;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e, "Failed to determine network status before opening help.");
                }

                // Any exception from here on falls to the outer empty catch, so a failure to open
                // the tab is silently ignored.
                ActiveWorkspaceControl.OpenWebTab(strHelpSite, true, WebTabControlFlagsEnum.All);

                // Tracked only after OpenWebTab returns without throwing.
                Analytics.EventTrack(AnalyticsCategory.Help, "ShowHelp");
            }
            catch
            {
                // Cannot open browser
            }
        }

        #endregion

        #region Relections between windows.

        /// <summary>
        /// Emails the active document with its selected pages. With no active document context, it
        /// passes null for both, and EmailUtil.LaunchDefault receives no document.
        /// </summary>
        public void Email()
        {
            var activeDocumentContext = ActiveDocumentContext;
            if (activeDocumentContext != null)
            {
                Email(activeDocumentContext.Document, activeDocumentContext.GetSelectedPages(true));
            }
            else
            {
                Email(null, null);
            }
        }

        /// <summary>
        /// Checks the input gate, then hands the document and page list to EmailUtil.LaunchDefault.
        /// Null arguments are passed through unchanged.
        /// </summary>
        public void Email(Document pDocument, List<int> pSelectedPages)
        {

            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            EmailUtil emailUtil = new EmailUtil();
            emailUtil.LaunchDefault(pDocument, pSelectedPages);
        }

        #endregion

        #region Page Manipulation 

        /// <summary>
        /// Opens the header/footer dialog for the given page's document. When pActivePage is null,
        /// the document is null, the index is 0 and pSelectedPages is dropped, even if the caller
        /// supplied it.
        /// </summary>
        public void DocumentHeaderFooter(Page pActivePage, List<int> pSelectedPages, bool pIsEditing, bool isBatch = true)
        {

            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            // Starts as false so the finally block still has a value to pass if
            // UpdateSetsCanCloseDocumentsInRevu throws before assigning it.
            bool canCloseDocumentInRevu = false;

            try
            {
                // Passes false for the duration of the dialog. The value handed back through out
                // is stored so the finally block can pass it back.
                UpdateSetsCanCloseDocumentsInRevu(false, out canCloseDocumentInRevu);

                DialogHeaderFooter dialogHeaderFooter = new DialogHeaderFooter(m_oHeaderFooterManager, pActivePage?.Document, pActivePage?.Index ?? 0, pActivePage != null ? pSelectedPages : null, pIsEditing, isBatch, _messageManager, DMSManager);

                // The dialog is shown only if its constructor completed initialization.
                // RefreshDocument then runs whatever result the dialog closed with.
                if (dialogHeaderFooter.IsInitialized)
                {
                    dialogHeaderFooter.ShowDialog();

                    RefreshDocument();
                }
            }
            finally
            {
                // Runs on every exit path, including exceptions, and passes back the value the
                // first call reported.
                UpdateSetsCanCloseDocumentsInRevu(canCloseDocumentInRevu, out canCloseDocumentInRevu);
            }
        }

        /// <summary>
        /// Opens the crop dialog on the chosen tab. pCropBox is passed as the starting rectangle
        /// and pSelectedPages goes to the constructor; with a null page, Init gets a null document
        /// and index 0.
        /// </summary>
        public void DocumentCropPageSetup(Page pActivePage, List<int> pSelectedPages, DialogCropPages.DialogCropPagesTab pCropPagesTab, BBRectangleF pCropBox)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            bool canCloseDocumentInRevu = false;

            try
            {
                var dialog = new DialogCropPages(_messageManager, DMSManager, pSelectedPages);
                // This call comes after the dialog is constructed. If the constructor throws, the
                // finally block passes the initial false.
                UpdateSetsCanCloseDocumentsInRevu(false, out canCloseDocumentInRevu);

                if (dialog.Init(pActivePage?.Document, pActivePage?.Index ?? 0, pCropPagesTab))
                {
                    // Rectangle mode: the crop box is supplied and both deskew points are empty.
                    // DocumentCropPageSetupDeskew does the reverse.
                    dialog.ShowDialog(true, pCropBox, BBPointF.Empty, BBPointF.Empty);
                    RefreshDocument();
                }

                dialog.Dispose();
            }
            finally
            {
                UpdateSetsCanCloseDocumentsInRevu(canCloseDocumentInRevu, out canCloseDocumentInRevu);
            }
        }

        /// <summary>
        /// Opens the crop dialog on the deskew-line tab, seeded with a line from pStartPoint to
        /// pEndPoint. pActivePage must be non-null because Document and Index are read directly.
        /// </summary>
        public void DocumentCropPageSetupDeskew(Page pActivePage, BBPointF pStartPoint, BBPointF pEndPoint)
        {

            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            // No page selection is passed. Unlike the rectangle variant, the Sets closing flag is
            // not changed here.
            var dialog = new DialogCropPages(_messageManager, DMSManager);
            // Show dialog
            if (dialog.Init(pActivePage.Document, pActivePage.Index, DialogCropPages.DialogCropPagesTab.DeskewLine))
            {
                // An empty rectangle with the two line points selects deskew mode in the dialog
                // call.
                dialog.ShowDialog(true, BBRectangleF.Empty, pStartPoint, pEndPoint);
                RefreshDocument();
            }

            dialog.Dispose();
        }

        /// <summary>
        /// Shows the stamp dialog modally, with the Sets closing flag switched off while it is
        /// open.
        /// </summary>
        public void DocumentApplyStamp(Page pActivePage, List<int> pSelectedPages)
        {

            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            bool canCloseDocumentInRevu = false;

            try
            {
                UpdateSetsCanCloseDocumentsInRevu(false, out canCloseDocumentInRevu);

                // The document comes from ActiveDocument, not from pActivePage. Only the page
                // index is taken from the page, and it falls back to 0 when the page is null.
                var activeDocument = ActiveDocument;
                var activeDocumentPageIndex = pActivePage?.Index ?? 0;

                var viewModel = new ApplyStampViewModel(activeDocument, activeDocumentPageIndex, pSelectedPages, DMSManager);

                viewModel.DialogService.ShowModal(viewModel);
            }
            finally
            {
                UpdateSetsCanCloseDocumentsInRevu(canCloseDocumentInRevu, out canCloseDocumentInRevu);
            }
        }

        /// <summary>
        /// Runs the spelling-mistake markup dialog. A null page means the whole active document;
        /// otherwise the dialog covers the page's document and the given selection.
        /// </summary>
        public void DocumentMarkupSpellingMistakes(Page pActivePage, List<int> pSelectedPages)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;


            var dialog = new DialogMarkupSpellingMistakes(_messageManager);

            if (pActivePage == null)
            {
                // All pages in the active document.
                if (dialog.Init(null, 0, null))
                    dialog.ShowDialog(ParentWindow);
            }
            else
            {
                if (dialog.Init(pActivePage.Document, pActivePage.Index, pSelectedPages))
                {
                    dialog.ShowDialog(ParentWindow);
                }
            }

            // Disposed on both branches, including when Init returned false and the dialog never
            // showed.
            dialog.Dispose();
        }

        /// <summary>
        /// Converts URL text to hyperlinks. The null-page branch gives the view model no document,
        /// index 0 and no selection, and ignores pSelectedPages, matching
        /// DocumentMarkupSpellingMistakes.
        /// </summary>
        public void DocumentCreateHyperlinksFromURLs(Page pActivePage, List<int> pSelectedPages)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var viewModel = pActivePage == null
                ? new DialogCreateHyperlinksViewModel(null, 0, null, _messageManager, DMSManager)
                : new DialogCreateHyperlinksViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, _messageManager, DMSManager);

            viewModel.DialogService.ShowModal(viewModel);
        }

        /// <summary>
        /// Opens the translate-markups dialog. Unlike its neighbours, a null page is not treated as
        /// the whole document.
        /// </summary>
        public void DocumentTranslateMarkups(Page pActivePage, List<int> pSelectedPages)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            if (pActivePage is null)
            {
                // A null page is recorded as an analytics event, and the method returns without
                // showing any dialog.
                Analytics.EventTrack(AnalyticsCategory.ToolStrip, "ActivePageIsNull");

                return;
            }

            var viewModel = new DialogTranslateMarkupsWpfViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, DMSManager, _messageManager, Analytics);

            viewModel.DialogService.ShowModal(viewModel);
        }

        /// <summary>
        /// Returns false only when the input gate refuses. It returns true even when no page was
        /// given and nothing was shown.
        /// </summary>
        public bool DocumentPageNumbering(Page pActivePage, List<int> pSelectedPages)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            // If the user has a document open.
            if (pActivePage != null)
            {
                var viewModel = new DialogPageNumberingViewModel(pActivePage.Document, pActivePage.Index, pSelectedPages, DMSManager);

                viewModel.DialogService.ShowModal(viewModel);
            }

            return true;
        }

        /// <summary>
        /// Copies the selected pages of the active document to the page clipboard. It refreshes and
        /// returns true only when the copy reports success.
        /// </summary>
        public bool DocumentCopyPages(List<int> pSelectedPages)
        {

            if (PageClipboardUtil.CopyPages(this.ActiveDocument, pSelectedPages))
            {
                RefreshDocument();

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same shape as DocumentCopyPages. InputManager is passed through to the cut operation.
        /// </summary>
        public bool DocumentCutPages(List<int> pSelectedPages)
        {
            if (PageClipboardUtil.CutPages(this.ActiveDocument, pSelectedPages, InputManager))
            {
                RefreshDocument();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Pastes clipboard pages at the given index. On success it refreshes both the document and
        /// its tabs, not just the document.
        /// </summary>
        public void DocumentPastePages(int pActivePageIndex)
        {
            if (PageClipboardUtil.PastePages(this.ActiveDocument, pActivePageIndex, InputManager))
            {
                this.RefreshDocumentAndTabs(ActiveDocument);
            }
        }

        /// <summary>
        /// Inserts blank pages at pActivePageIndex in the active document, refreshing only when the
        /// dialog returns OK.
        /// </summary>
        public void DocumentInsertBlankPages(int pActivePageIndex)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var viewModel = new DialogInsertBlankPageViewModel(_messageManager);

            viewModel.InitializeInsertIntoExistingDocument(ActiveDocument, pActivePageIndex);

            var result = viewModel.DialogService.ShowModal(viewModel);

            if (result == BBDialogResult.OK)
            {
                RefreshDocument();
            }
        }


        /// <summary>
        /// Inserts pages from files into the active document at the given index. pInsertFiles may
        /// be null, and the null is passed on to Init unchanged.
        /// </summary>
        public void DocumentInsertPages(int pActivePageIndex, string[] pInsertFiles)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            DialogInsertPages dialog = new DialogInsertPages(_messageManager, DMSManager);

            if (dialog.Init(ActiveDocument, pActivePageIndex, pInsertFiles, false, false) 
                && dialog.ShowDialog(ParentWindow) == DialogResult.OK)
            {
                RefreshDocument();
            }

            // Disposed only on the normal path; the dialog is created and shown outside any try
            // block.
            dialog.Dispose();

            // DoEvents processes the window messages queued while the modal dialog ran, before the
            // Sets tab is asked to tag pages.
            System.Windows.Forms.Application.DoEvents();


            // Tagging runs whatever the dialog result was, but only when the Sets tab exists and
            // has a BEX file loaded.
            var pagesetsTab = DockTabs["Sets"] as DockTabPageSet;
            if (pagesetsTab != null && pagesetsTab.PageSetBEXFile != null)
            {
                pagesetsTab.PageSetBEXFile.DoTaggingOnNewPages(false);
            }
        }

        /// <summary>
        /// Same flow as DocumentInsertPages, but passes true as the last Init flag. It skips the
        /// DoEvents and Sets-tab tagging steps.
        /// </summary>
        public void DocumentLayerPages(int pActivePageIndex, string[] pInsertFiles)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            DialogInsertPages dialog = new DialogInsertPages(_messageManager, DMSManager);

            if (dialog.Init(ActiveDocument, pActivePageIndex, pInsertFiles, false, true) 
                && dialog.ShowDialog(ParentWindow) == DialogResult.OK)
            {
                RefreshDocument();
            }

            dialog.Dispose();
        }

        /// <summary>
        /// Inserts scanned pages at the given index. The dialog is shown only if Init accepts the
        /// document and index, and the document refreshes only on OK.
        /// </summary>
        public void DocumentInsertScannedPages(int pActivePageIndex)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var viewModel = new InsertFromScannerViewModel();

            if (viewModel.Init(ActiveDocument, pActivePageIndex))
            {
                var result = viewModel.DialogService.ShowModal(viewModel);

                if (result == BBDialogResult.OK)
                {
                    RefreshDocument();
                }
            }
        }

        /// <summary>
        /// Opens the extract-pages dialog for the active document. It returns early when there is
        /// no active document context.
        /// </summary>
        public void DocumentExtractPages(List<int> pSelectedPages)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var activeDocumentContext = this.ActiveDocumentContext;
            if (activeDocumentContext == null)
            {
                return;
            }

            // Clears the active annotation before the dialog works on the pages.
            activeDocumentContext.ActiveAnnotation = null;

            // A null selection becomes a one-item list holding the active page index. For example,
            // active page 4 gives [4]; if there is no active page either, the list stays null.
            if (pSelectedPages == null)
            {
                var activePage = activeDocumentContext.ActivePage;
                if (activePage != null)
                {
                    pSelectedPages = new List<int>();
                    pSelectedPages.Add(activePage.Index);
                }
            }

            var viewModel = new DialogExtractPagesViewModel(activeDocumentContext.Document, activeDocumentContext.ActivePageIndex, pSelectedPages, DMSManager);

            viewModel.DialogService.ShowModal(viewModel);
        }

        /// <summary>
        /// Splits the active document. The Sets closing flag is off while the dialog is open, and
        /// the document refreshes only on OK.
        /// </summary>
        public void SplitDocument(Page pActivePage, List<int> pSelectedPages)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            bool canCloseDocumentInRevu = false;

            try
            {
                UpdateSetsCanCloseDocumentsInRevu(false, out canCloseDocumentInRevu);

                // As in DocumentApplyStamp, the document comes from ActiveDocument and only the
                // index comes from pActivePage.
                var activeDocument = ActiveDocument;
                var activeDocumentPageIndex = pActivePage?.Index ?? 0;

                var viewModel = new DialogSplitDocumentsViewModel(activeDocument, activeDocumentPageIndex, pSelectedPages, DMSManager);

                var result = viewModel.DialogService.ShowModal(viewModel);

                if (result == BBDialogResult.OK)
                {
                    RefreshDocument();
                }
            }
            finally
            {
                UpdateSetsCanCloseDocumentsInRevu(canCloseDocumentInRevu, out canCloseDocumentInRevu);
            }
        }

        /// <summary>
        /// Replaces pages in the active document starting at pActivePageIndex. pReplaceFile may be
        /// null, in which case the user picks a file first.
        /// </summary>
        public void DocumentReplacePages(int pActivePageIndex, string pReplaceFile)
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var activeDocumentContext = this.ActiveDocumentContext;
            if (activeDocumentContext == null)
            {
                return;
            }

            activeDocumentContext.ActiveAnnotation = null;
            // Filled only when DoOpenFilesDialog goes through the DMS path; it stays null when a
            // file name was passed in or chosen from the local dialog.
            List<Mirilix.Windows.DMS.ADMSDocument> listDMSDocument = null;
            // Pop up a browse dialog if we were not passed in a file.
            if (DoOpenFilesDialog(ref pReplaceFile, ref listDMSDocument))
            {

                var viewModel = new DialogReplacePagesViewModel();
                var dialog = new DialogReplacePages(viewModel);

                // The WPF dialog is bound to the view model before Init. It is shown only if Init
                // accepts the document, index, file and DMS list.
                if (viewModel.Init(activeDocumentContext.Document, pActivePageIndex, pReplaceFile, listDMSDocument, _messageManager))
                {
                    // ShowDialog returns a nullable bool. GetValueOrDefault treats null as false,
                    // so only an explicit true refreshes the document.
                    if (dialog.ShowDialog(ParentWindow).GetValueOrDefault())
                    {
                        RefreshDocument();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true without prompting when a file name is already set. Otherwise it asks
        /// DMSManager, where OK with an empty list returns false, Retry opens a local PDF picker,
        /// and Cancel returns false.
        /// </summary>
        private bool DoOpenFilesDialog(ref string pReplaceWithFile, ref List<Mirilix.Windows.DMS.ADMSDocument> pDMSDocumentList)
        {
            if (pReplaceWithFile == null)
            {
                var result = DMSManager.OpenFilesDialog(null, true, false, false, false, Mirilix.Windows.DMS.DMSFileFilterType.PDF, out pDMSDocumentList);
                switch (result)
                {
                    case DialogResult.OK:
                        // Only an empty list is rejected. OK with a null list falls through to
                        // return true while pReplaceWithFile is still null.
                        if (pDMSDocumentList != null && pDMSDocumentList.Count == 0)
                            return false;
                        break;
                    // Retry switches to the standard Windows file dialog, filtered with the
                    // localized PDF filter.
                    case DialogResult.Retry:
                        var dialog = new OpenFileDialog();
                        dialog.Filter = CoreLoc.Translated.StrPDFFilter;
                        if (dialog.ShowDialog(ParentWindow) == DialogResult.OK)
                        {
                            // The chosen path is written back through the ref parameter for the
                            // caller to pass to Init.
                            pReplaceWithFile = dialog.FileName;
                        }
                        else
                            return false;
                        break;
                    case DialogResult.Cancel:
                        return false;
                };
            }



            // Also reached for any DMS result other than OK, Retry or Cancel, since the switch has
            // no default case.
            return true;
        }

        #endregion

        #region PageSet Batch Functions

        /// <summary>
        /// Starts the batch page-match wizard in slip-sheet mode. The wizard handles all further
        /// steps itself.
        /// </summary>
        public void DocumentBatchSlipSheetPages()
        {
            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var batch = new DialogBatchPageMatchBaseModel(BatchOperationEnu.SlipSheet, _messageManager, DMSManager);
            batch.DoBatchMatchWizard();
        }

        /// <summary>
        /// Deletes pages from the active document. A null selection defaults to the active page,
        /// using the same rule as DocumentExtractPages.
        /// </summary>
        public void DocumentDeletePages(List<int> pSelectedPages)
        {

            // Clear all keys
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            var activeDocumentContext = this.ActiveDocumentContext;
            if (activeDocumentContext == null)
            {
                return;
            }

            activeDocumentContext.ActiveAnnotation = null;

            if (pSelectedPages == null)
            {
                var activePage = activeDocumentContext.ActivePage;
                if (activePage != null)
                {
                    pSelectedPages = new List<int>();
                    pSelectedPages.Add(activePage.Index);
                }
            }

            // The signatures tab may be missing, so the calls on it below are null-conditional.
            var signaturesTab = DockTabs["Signatures"] as DockTabSignatures;

            BBDialogResult dialogResult;
            try
            {
                // AcroForm invalidation handling in the signatures tab is suspended while the
                // dialog runs, and resumed in finally even if the dialog throws.
                signaturesTab?.SuspendOnAcroFormInvalidate();

                var viewModel = new DialogDeletePagesViewModel(activeDocumentContext.Document, activeDocumentContext.ActivePageIndex, pSelectedPages, DMSManager);
                dialogResult = viewModel.DialogService.ShowModal(viewModel);
            }
            finally
            {
                signaturesTab?.ResumeOnAcroFormInvalidate();
            }

            // dialogResult is always assigned here, because an exception from ShowModal leaves the
            // method after the finally block runs.
            if (dialogResult == BBDialogResult.OK)
            {
                RefreshDocument();
            }
        }

        #endregion

        #region Markup Batch Functions

        /// <summary>
        /// Runs the markup summary export for the active document or selected pages. summaryType,
        /// when given, overrides the configured export format.
        /// </summary>
        public void DoBatchSummary(List<int> selectedPages, AnalyticsCategory analyticsCategory, MarkupListDataModel.SummaryTypeEnum? summaryType = null)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;
            var tab = DockTabs["Markups"] as DockTabMarkup;
            BatchSummaryManager batchSummaryManager = new BatchSummaryManager(Analytics, analyticsCategory, UnitsManager, ActiveDocument, tab, _messageManager, InputManager, DMSManager);
            if (summaryType.HasValue)
                batchSummaryManager.Configuration.ExportFormat = summaryType.Value;

            var canContinue = true;
            var pageIndex = ActivePage?.Index ?? 0;

            Document d = ActiveDocument;
            // MIP documents are replaced by null, so the summary view model opens with no document
            // instead of the protected one.
            if (d != null && d.IsMipDocument)
                d = null;

            using (var viewModel = new BatchSummaryViewModel(batchSummaryManager, d, pageIndex, selectedPages, Analytics, EntitlementService, _messageManager, InputManager, DMSManager))
            {
                try
                {
                    // A missing summary model is an error only for a real, non-package document.
                    // With no document, or with a package, the dialog still opens.
                    if (batchSummaryManager.Model == null && d != null && !d.IsPackage)
                    {
                        Application.DoErrorMessage(CoreLoc.Translated.ErrStrUnexpectedError);
                    }
                    else
                    {
                        // The dialog is shown again after an OK whose ExecuteBatchSummary returned
                        // false. For example, OK then false shows it again with the same settings,
                        // OK then true ends, and any non-OK result ends.
                        while (canContinue)
                        {
                            var result = viewModel.DialogService.ShowModal(viewModel);
                            canContinue = result == BBDialogResult.OK && !batchSummaryManager.ExecuteBatchSummary();

                            // Keep the BatchSummaryManager configuration but reset the ViewModel.Result value to avoid re-running the BatchSummaryManager.
                            if (canContinue)
                                viewModel.ResetResult();
                        }
                    }
                }
                finally
                {
                    // Runs before the using block disposes the view model, on every exit path.
                    batchSummaryManager.CleanUp();
                }
            }
        }

        #endregion

        #region Batch Sign

        /// <summary>
        /// Starts the batch sign/seal wizard. If the active document has unsaved changes, it first
        /// asks whether to save.
        /// </summary>
        public void DocumentBatchSign()
        {
            Document doc = this.ActiveDocument;
            if (doc != null && doc.IsDirty)
            {
                var bodyTextBuilder = new StringBuilder();

                // The document's file name and the localized sign/seal label are the format
                // arguments for the dirty-file message.
                bodyTextBuilder.AppendFormat(CoreLoc.Translated.StrTheFileIsDirtyBatch + Environment.NewLine, doc.FileName, CoreLoc.Translated.StrSignSeal);
                bodyTextBuilder.AppendLine(Environment.NewLine + CoreLoc.Translated.StrSaveChanges);

                var viewModel = new MessageBoxViewModel(CoreLoc.Translated.StrSignSeal, null, bodyTextBuilder.ToString(), AlertButtons.YesNoCancel, AlertIcons.Question, false, null, BBDialogResult.Yes);
                // Yes saves first, No continues with the unsaved document, and any other result,
                // such as Cancel, abandons the command.
                switch (viewModel.DialogService.ShowModal(viewModel))
                {
                    case BBDialogResult.Yes:
                        Save();
                        break;
                    case BBDialogResult.No:
                        break;
                    default:
                        return;
                }
            }

            var activeDocumentPageIndex = ActivePage?.Index ?? 0;
            var selectedDocumentPages = ActiveDocumentContext?.GetSelectedPages(true);
            var wizard = new BatchSignWizard(APreferences.Keg, UnitsManager, DMSManager);
            // A Retry result reruns the whole command, including the dirty-document prompt. Each
            // retry adds one level of recursion.
            if (wizard.Show(doc, activeDocumentPageIndex, selectedDocumentPages) == BBDialogResult.Retry)
            {
                DocumentBatchSign();
            }
        }

        #endregion

        #region Reduce File Size

        /// <summary>
        /// Opens the reduce-file-size dialog for the active document. While it runs, the Sets tab's
        /// page-set rebuild flag is held at false.
        /// </summary>
        public void DocumentReduceFileSize()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;


            bool bRebuildPageSetList = false;
            var dockTabPageSet = DockTabs["Sets"] as DockTabPageSet;
            if (dockTabPageSet != null && dockTabPageSet.PageSetBEXFile != null)
            {
                // The current flag value is saved before clearing it, so it can be put back after
                // the dialog closes.
                bRebuildPageSetList = dockTabPageSet.PageSetBEXFile.m_bRebuildPageSetList;
                dockTabPageSet.PageSetBEXFile.m_bRebuildPageSetList = false;
            }

            Document doc = ActiveDocument;
            var activeDocumentPageIndex = ActivePage?.Index ?? 0;
            var selectedDocumentPages = ActiveDocumentContext?.GetSelectedPages(true);

            var viewModel = new DialogReduceFileSizeSimpleViewModel(m_oReduceFileSizeOptionsManager, doc, activeDocumentPageIndex, selectedDocumentPages, DMSManager);

            if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
            {
                // The summary is shown only after OK, with ParentWindow cast to a WinForms Control
                // as its owner.
                viewModel.ShowSummary(ParentWindow as System.Windows.Forms.Control);

                RefreshDocument();
            }

            // Puts back the saved rebuild flag, whatever the dialog result was.
            if (dockTabPageSet != null && dockTabPageSet.PageSetBEXFile != null)
            {
                dockTabPageSet.PageSetBEXFile.m_bRebuildPageSetList = bRebuildPageSetList;
            }
        }

        #endregion

        #region Content Removal Tools

        /// <summary>
        /// Opens the cleanse-content dialog with the Sets closing flag off. Unlike
        /// DocumentApplyStamp, the document comes from pActivePage and is null when no page is
        /// given.
        /// </summary>
        public void DocumentCleanseContent(Page pActivePage, List<int> pSelectedPages)
        {

            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            bool canCloseDocumentInRevu = false;

            try
            {
                UpdateSetsCanCloseDocumentsInRevu(false, out canCloseDocumentInRevu);

                var activeDocument = pActivePage?.Document;
                var activeDocumentPageIndex = pActivePage?.Index ?? 0;

                var viewModel = new CleanseContentViewModel(activeDocument, activeDocumentPageIndex, pSelectedPages, DMSManager);

                if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
                {
                    RefreshDocument();
                }
            }
            finally
            {
                UpdateSetsCanCloseDocumentsInRevu(canCloseDocumentInRevu, out canCloseDocumentInRevu);
            }
        }
        #endregion

    }
}
