using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;

using DradeZa;
using DradeZa.JavaScript;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa.Forms;
using DradeZa.Util;
using DradeZa.Dependencies;
using DradeZa.Security;

using Mirilix.Framework.Dock;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Thumbnail;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Framework
{
    /// <summary>
    /// The Redline core.
    /// </summary>
    public partial class Redline
    {

        #region Document Events

        // GDI: OnPlotGDIAnnot
        internal bool IsPlotGDIAnnotHandled()
        {
            return egr != null;
        }

        // GDI: OnPlotAnnotToPrinter
        internal bool PlotAnnotToPrinter(Document a)
        {
            return egq != null && egq(a);
        }

        internal void DoPlotGDIAnnot(Document a)
        {
            if (IsPlotGDIAnnotHandled())
                egr(a);
        }

        #endregion

        #region Document Actions

        /// <summary>
        /// Process the given action from the given event.
        /// </summary>
        public void DoAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            #region Preconditions
            if (pAction == null)
                return;
            #endregion

            DocumentContext dctx = FindDocumentContext(pAction.Document);

            if (pAction is ActionGoTo)
            {
                if (dctx == null)
                    return;

                bool handled = false;
                // Add to a document's page set if the document's in it.
                DockTabPageSet pageSets = DockTabs["Sets"] as DockTabPageSet;
                if (pageSets != null && pageSets.IsInPageSet(pAction.Document))
                {
                    ActionGoTo localGoTo = pAction as ActionGoTo;
                    Destination localDestination = localGoTo.Destination;
                    // Find the page in this document that corresponds to the destination.
                    PageSetItem pageSetItem = pageSets.PageSetBEXFile.GetPageSetItem(
                        localDestination.Page, true);
                    // If the destination page has no page set item, handling falls through to a
                    // plain in-document destination below.
                    if (pageSetItem != null)
                    {
                        // Switch to the page in the page set.
                        pageSets.PageSetBEXFile.ActivatePageSetItem(pageSetItem);
                        // Do the destination on the corresponding page.
                        DoDestination(localDestination, pageSetItem.GetDocument(true, false, Int32.MaxValue),
                            pageSetItem.Page, dctx.Scale);
                        handled = true;
                    }
                }
                if (!handled)
                {
                    // Goto: Page
                    DoDestination((pAction as ActionGoTo).Destination, dctx.Scale);
                }
            }
            else if (pAction is ActionGoToR)
            {
                if (dctx == null)
                    return;

                ActionGoToR aa = (pAction as ActionGoToR);
                if (Container.RedirectActionToURL)
                {
                    Container.LaunchURL(aa.RemoteFileName, aa.NewWinodwFlag, true);
                }
                else
                {
                    bool handled = false;
                    // Add to a document's page set if the document's in it.
                    DockTabPageSet pageSets = DockTabs["Sets"] as DockTabPageSet;
                    if (pageSets != null)
                    {
                        // Either end being in the page set is enough: a link from a set member, or
                        // a link into a set member, both resolve through the set first.
                        if (pageSets.IsInPageSet(pAction.Document) ||
                            pageSets.IsInPageSet(aa.RemoteDocument))
                        {
                            // ActionGoToR is typically a link to a pdf document. Convert remote path to
                            // full path, i.e. E:\test.pdf". Will be relative is a DMS document.
                            string fullPath = aa.RemoteFullFileName(true);
                            // Find remote PDF in page set.
                            Document remoteDocument = pageSets.PageSetBEXFile.GetDocument(
                                fullPath, false, true, false, Int32.MaxValue);
                            // If we can't find it let's try to force it in.
                            if (remoteDocument == null && !pageSets.IsInPageSet(pAction.Document))
                            {
                                remoteDocument = pageSets.PageSetBEXFile.GetDocument(
                                fullPath, false, true, false, Int32.MaxValue);
                            }
                            if (remoteDocument != null)
                            {
                                // Recover document this links points to into the GoToR action.
                                aa.RemoteDocument = remoteDocument;
                                PageSetItem pageSetItem = pageSets.PageSetBEXFile.GetPageSetItem(
                                aa.RemoteDestination.Page, true);
                                if (pageSetItem != null)
                                {
                                    handled = true;
                                    // Switch to the page in the page set.
                                    pageSets.PageSetBEXFile.ActivatePageSetItem(pageSetItem);
                                    // Do the destination on the corresponding page.
                                    DoDestination(aa.RemoteDestination, pageSetItem.GetDocument(true, false,
                                        Int32.MaxValue), pageSetItem.Page, dctx.Scale);
                                }
                            }
                        }
                    }
                    if (!handled)
                    {
                        // Load the remote document (if possible, else might open a new view of the document).
                        if (!aa.TryLoadRemoteDocument(out Document externalDocument, null))
                        {
                            // The document is not loaded, try to load it
                            string fullPath = aa.RemoteFullFileName(false);
                            if (!string.IsNullOrEmpty(fullPath))
                            {
                                // Tack on path relative to DMS doc
                                if (aa.IsRelative && aa.Document.DMSDocument != null)
                                    fullPath = (aa.Document.DMSDocument as ADMSDocument).DMS.BuildFullPath(fullPath);

                                Documents.DocumentOpenResultEnu openResult;
                                externalDocument = this.DMSManager.Open(fullPath, true, false, out openResult, null, false);
                                aa.RemoteDocument = externalDocument;
                            }
                        }

                        // If we could get a document, activate it and the run the GoToR action
                        // The description is file name followed by page and characteristics info
                        if (externalDocument != null)
                        {
                            // Activate the document (make sure it is in MDI window in case we have
                            // the same document open in a document canvas other than the current one)
                            if (externalDocument != this.ActiveDocument)
                                ActivateDocument(externalDocument);

                            // Do the destination
                            DoDestination(aa.RemoteDestination, dctx == null ? 1.0f : dctx.Scale);
                        }
                    }
                }
            }
            else if (pAction is ActionGoToE)
            {
                ActionGoToE goToE = (pAction as ActionGoToE);

                // Clear runs in finally, so the embedded-target state of the action is released
                // even when Execute or activation throws.
                try
                {
                    if (goToE.Execute(null, pIsOpenAction))
                    {
                        // Activate the document (make sure it is in MDI window in case we have
                        // the same document open in a document canvas other than the current one)
                        if (goToE.TargetDocument != Core.ActiveDocument)
                            ActivateDocument(goToE.TargetDocument);

                        // Do the destination
                        DoDestination(goToE.TargetDestination, dctx == null ? 1.0f : dctx.Scale);
                    }
                }
                finally
                {
                    goToE.Clear();
                }
            }
            else if (pAction is ActionNamed)
            {
                if (dctx == null)
                    return;

                ActionNamed actionNamed = (pAction as ActionNamed);
                switch (actionNamed.Name)
                {
                    case ActionNamed.ActionNamedEnu.FirstPage:
                        dctx.FirstPage();
                        break;
                    case ActionNamed.ActionNamedEnu.LastPage:
                        dctx.LastPage();
                        break;
                    case ActionNamed.ActionNamedEnu.NextPage:
                        dctx.NextPage();
                        break;
                    case ActionNamed.ActionNamedEnu.PrevPage:
                        dctx.PrevPage();
                        break;
                    case ActionNamed.ActionNamedEnu.Print:
                        this.Print();
                        break;
                    case ActionNamed.ActionNamedEnu.SaveAs:
                        this.SaveAs();
                        break;
                    case ActionNamed.ActionNamedEnu.GoBack:
                        this.Container.PreviousView();
                        break;
                    case ActionNamed.ActionNamedEnu.SendMail:
                        actionNamed.DoSendMail();
                        break;
                    case ActionNamed.ActionNamedEnu.GoToPage:
                        GoToPage();
                        break;
                    default:
                        // Named actions not listed here go to the container, so an application can
                        // supply its own behaviour.
                        this.Container.ExecuteNamedAction(actionNamed); // Allow an application to act on this
                        break;
                }
            }
            else if (this.Container.RedirectActionToURL && pAction is ActionLaunch)
            {
                ActionLaunch launch = pAction as ActionLaunch;
                string fileName, parameters;
                if (launch.GetPath(out fileName, out parameters))
                {
                    this.Container.LaunchURL(fileName, launch.NewWinodwFlag, true);
                }
            }
            else if (this.Container.RedirectActionToURL && pAction is ActionURI)
            {
                ActionURI uri = pAction as ActionURI;
                this.Container.LaunchURL(uri.TextDescription, true, false);
            }
            else
            {
                bool refreshDisplayed = false;
                bool handled = false;
                bool cancelled = false;
                // See if we need to add to a page set.
                DockTabPageSet pageSets = DockTabs["Sets"] as DockTabPageSet;
                ActionLaunch launchAction = pAction as ActionLaunch;
                if (launchAction != null)
                {
                    if (pageSets != null && pageSets.IsInPageSet(pAction.Document))
                    {
                        // Find the launched document - we should insert into the page set if it makes sense.
                        string documentFile = "";
                        string defaultDirectory = "";
                        if (launchAction.GetPath(out documentFile, out defaultDirectory))
                        {
                            // Construct the full path name.
                            // Check if this is from a DMS document.
                            if (launchAction.Document.DMSDocument != null)
                            {
                                // Get the relative path of the current PDF, then add on the relative
                                // path of the file to insert. Add this to the DMS and open it.
                                int fileNameLength = launchAction.Document.DMSDocument.FileNameOnly.Length;
                                // Strip off the current PDF name.
                                string fullPath = launchAction.Document.DMSDocument.RemoteFilePathDisplay;
                                // Removes the current file name from the end of the displayed
                                // remote path, leaving its folder; the launch target is relative
                                // to that folder.
                                fullPath = fullPath.Substring(0, fullPath.Length - fileNameLength);
                                // Add on the add path.
                                documentFile = fullPath + documentFile;
                                // Open the document from the DMS.
                                if (DMSManager.IsProjectWise(launchAction.Document.DMSDocument.RemoteFilePath))
                                {
                                    ADMSDocument file = Core.DMSManager.OpenDMSDocument(
                                        documentFile, false, false, true, out Documents.DocumentOpenResultEnu openResult,
                                        false, false, Int32.MaxValue);
                                    documentFile = (file != null) ? file.RemoteFilePath : "";
                                }
                            }
                            else
                            {
                                // Construct path from the local PDF.
                                documentFile = Mirilix.Utilities.Win32Util.GetFullPath(
                                    Path.GetDirectoryName(launchAction.Document.BaseFileName), documentFile);
                            }
                            // Find remote PDF in page set.
                            PageSetItem pageSetItem = pageSets.PageSetBEXFile.GetPageSetItem(documentFile, 0, true, null);
                            if (pageSetItem != null)
                            {
                                handled = true;
                                // Switch to the page in the page set.
                                pageSets.PageSetBEXFile.ActivatePageSetItem(pageSetItem);
                            }
                        }
                    }
                }
                else
                {
                    ActionURI uriAction = pAction as ActionURI;
                    if (uriAction != null)
                    {
                        string fullPathOrURL = uriAction.TextDescription;
                        // Open if it happens to be DMS.
                        Documents.DocumentOpenResultEnu result;
                        // A URI might name a DMS document; opening it first lets the page set be
                        // searched by the DMS remote path. If the user cancels, both Execute and
                        // the refreshes below are skipped.
                        ADMSDocument file = Core.DMSManager.OpenDMSDocumentWithCancel(
                            fullPathOrURL, false, false, false, out result, out cancelled, false, false, Int32.MaxValue);
                        if (!cancelled)
                        {
                            if (file != null)
                                fullPathOrURL = file.RemoteFilePath;

                            // Find PDF in page set.
                            PageSetItem pageSetItem = null;
                            if (pageSets != null && pageSets.PageSetBEXFile != null)
                                pageSetItem = pageSets.PageSetBEXFile.GetPageSetItem(fullPathOrURL, 0, true, null);
                            if (pageSetItem != null)
                            {
                                handled = true;
                                // Switch to the page in the page set.
                                pageSets.PageSetBEXFile.ActivatePageSetItem(pageSetItem);
                            }
                        }
                    }
                }
                // Execute runs only when no page set item took over the action and the user did
                // not cancel.
                if (!handled && !cancelled)
                {
                    // Do the action.
                    pAction.Execute(pEvent, pIsOpenAction);
                }
                if (pEvent != null && !cancelled)
                {
                    // Execute may have changed the active view, so use the local dctx.
                    if (dctx != null && pEvent.RefreshDocument)
                        // Document may have been modified.
                        this.RefreshDocumentAndTabs(dctx.Document);
                    if (pEvent.RefreshDisplay)
                    {
                        refreshDisplayed = true;
                        RefreshDisplay();
                    }
                    foreach (JavaScriptEventProcessedDocumentItem item in pEvent.ProcessedDocuments)
                    {
                        if (item.RefreshDocument)
                            // Document may have been modified.
                            this.RefreshDocumentAndTabs(item.Document);
                        if (item.RefreshDisplay && !refreshDisplayed)
                        {
                            refreshDisplayed = true;
                            RefreshDisplay();
                        }
                    }
                }
            }

            // Chained actions run after this one, with the same event. They are never treated as
            // open actions, and they still run after an early return path is skipped, since each
            // branch only returns before reaching this point when the context is missing.
            AAction nextAction = pAction.Next;
            if (nextAction != null)
            {
                DoAction(nextAction, pEvent, false);
            }
        }
        #endregion

        #region Document View Actions

        /// <summary>
        /// Rotate the document view's view clockwise.
        /// </summary>
        public void RotateViewClockwise()
        {
            DocumentContext dctx = this.ActiveDocumentContext;
            if (dctx == null)
                return;
            // The rotation is passed through as is, without wrapping, so any range normalisation
            // is left to SetRotation.
            dctx.SetRotation((dctx.Rotation + 90), true);
        }

        /// <summary>
        /// Rotate the document view's view counterclockwise.
        /// </summary>
        public void RotateViewCounterClockwise()
        {
            DocumentContext dctx = this.ActiveDocumentContext;
            if (dctx == null)
                return;
            dctx.SetRotation(dctx.Rotation - 90, true);
        }

        #endregion

        #region Page Operations

        #region ExtractPages

        /// <summary>
        /// Extract pages from one PDF to create another PDF.
        /// </summary>
        /// <param name="pDoc">The source document.</param>
        /// <param name="pages">List of pages to extract.</param>
        /// <param name="pDMSFolder">Folder to save extracted page pdfs in. DMS or file directory.</param>
        /// <param name="filenames">The names of the files to save the extracted pages as.</param>
        /// <param name="pDeletePages">Whether or not to delete the original pages.</param>
        /// <param name="pProgressID">Progress ID for indicator. -1 if not using a progress indicator.</param>
        /// <param name="pSplitItems">List of SplitItem to save destination pages on.</param>
        /// <param name="pUpdateToRelativePaths">Update links with relative paths.</param>
        /// <param name="pUpdateExistingRelativePaths">Update existing links that use relative paths.</param>
        /// <param name="pOverwriteExistingFiles">Overwrite existing files.</param>
        /// <returns>Whether or not the save was successful.</returns>
        public bool ExtractPages(Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<string> filenames,
            bool pDeletePages, int pProgressID, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths,
            bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles)
        {
            // The overload without a cancel flag passes a local flag that nothing can set, so the
            // extraction cannot be cancelled from here.
            bool cancel = false;
            return ExtractPages(pDoc, pages, pDMSFolder, filenames, pDeletePages, pProgressID, ref cancel,
                pSplitItems, pUpdateToRelativePaths, pUpdateExistingRelativePaths, pOverwriteExistingFiles, false);
        }

        /// <summary>
        /// Extract pages from one PDF to create other PDFs. With one file name every page goes
        /// into that file; with several, the file at each position receives the page at the
        /// same position.
        /// </summary>
        /// <param name="pCancel">Checked after each file of a multi-file extract: when set, the
        /// remaining files are skipped and false is returned.</param>
        /// <param name="pExcludeLayersWithoutMarkup">Leave out the layers that hold no markup.</param>
        /// <returns>Whether or not the extract (and the delete, when asked) was successful.</returns>
        public bool ExtractPages(Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<string> filenames,
            bool pDeletePages, int pProgressID, ref bool pCancel, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths,
            bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles, bool pExcludeLayersWithoutMarkup)
        {
            try
            {
                if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
                    return false;
                if (filenames.Count > 1 && filenames.Count != pages.Count)
                    return false;

                Mirilix.Core.Utilities.IMainThreadInvoker invoker = GetInvoker();
                DradeZa.Documents docs = new DradeZa.Documents();
                // Only the single-file save decides the result; a multi-file extract goes on.
                bool saved = true;
                if (filenames.Count > 1)
                {
                    for (int i = 0; i < pages.Count; i++)
                    {
                        bool stored, fileSaved;
                        if (!ExtractPagesToFile(docs, pDoc, new List<int> { pages[i] }, pDMSFolder, filenames[i], pDeletePages, pProgressID,
                            pSplitItems, pUpdateToRelativePaths, pUpdateExistingRelativePaths, pOverwriteExistingFiles, pExcludeLayersWithoutMarkup, out fileSaved, out stored))
                            return false;
                        // A file the DMS folder did not take is blanked, so the caller can tell
                        // which files are missing.
                        if (!stored)
                            filenames[i] = string.Empty;
                        if (pCancel)
                            return false;
                    }
                    invoker.Invoke(() => docs.CloseAll(false, true));
                }
                else
                {
                    bool stored;
                    if (!ExtractPagesToFile(docs, pDoc, pages, pDMSFolder, filenames[0], pDeletePages, pProgressID,
                        pSplitItems, pUpdateToRelativePaths, pUpdateExistingRelativePaths, pOverwriteExistingFiles, pExcludeLayersWithoutMarkup, out saved, out stored))
                        return false;
                    invoker.Invoke(() => docs.CloseAll(false, true));
                    if (!stored)
                        return false;
                }
                if (!saved)
                    return false;

                if (pDeletePages)
                {
                    // Deleting every page is refused; the extracted files stay.
                    if (pages.Count >= pDoc.DocCatalog.Pages.Count || !DeletePages(pDoc, pages))
                        return false;
                    invoker.Invoke(() => RefreshDocumentAndTabs(pDoc));
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                DoErrorMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the given pages of pDoc to one new file (through a temporary file when a DMS
        /// folder is given), fixing its links. Returns false when the pages could not be copied;
        /// pSaved tells whether the save succeeded, pStored whether the file reached its DMS folder.
        /// </summary>
        private bool ExtractPagesToFile(DradeZa.Documents pDocs, Document pDoc, List<int> pPages, ADMSFolder pDMSFolder,
            string pFileName, bool pDeletePages, int pProgressID, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths,
            bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles, bool pExcludeLayersWithoutMarkup, out bool pSaved, out bool pStored)
        {
            pSaved = false;
            pStored = true;
            Mirilix.Core.Utilities.IMainThreadInvoker invoker = GetInvoker();
            string fileName = pDMSFolder != null ? pDMSFolder.GetTempFileName(pFileName) : pFileName;

            Document doc = pDocs.CreateNewDocument(fileName, false);
            doc.CopyDocDataForExtract(pDoc, pExcludeLayersWithoutMarkup);
            if (!doc.DocCatalog.Pages.Insert(0, pDoc, pPages, false, false, false, true, false, pProgressID))
                return false;

            // A link that cannot be fixed is reported silently; the pages are still saved.
            try
            {
                UpdateSplitItemLinks(doc.DocCatalog.Pages[0], pFileName, pSplitItems, pUpdateToRelativePaths, pPages, pDoc, pDeletePages);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
            if (pUpdateExistingRelativePaths)
            {
                try
                {
                    UpdateHyperlinkPageMap pageMap = new UpdateHyperlinkPageMap();
                    for (int i = 0; i < doc.DocCatalog.Pages.Count; i++)
                        pageMap.AddPageMapEntry(pDoc.DocCatalog.Pages[pPages[i]], doc.DocCatalog.Pages[i]);
                    UpdateHyperlinks.InsertPages_RebuildHyperlinks(doc, pDocs, pageMap, null, null, false);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.ErrSilent(ex);
                }
            }

            // The markups of a remote source are committed for these pages before the save.
            if (pDoc.RemoteDocument != null)
                invoker.Invoke(() => pDoc.RemoteDocument.CommitMarkups(doc, pPages));
            pSaved = invoker.Invoke(() => doc.Save(APreferences.Keg.DocumentSaveMode, -1));
            invoker.Invoke(() => pDocs.Close(doc, true, false, false));

            if (pDMSFolder != null)
                pStored = invoker.Invoke(() => pDMSFolder.CreateNewDocument(fileName, pOverwriteExistingFiles, true)) != null;
            return true;
        }

        /// <summary>
        /// Maps a page index in the source document to its index once the pages in e are gone. Only
        /// indices in e that come before a are counted, so e must be ascending. For example, with a
        /// = 7 and e = {2, 4, 9}, two removed pages come before it and the result is 5. If a itself
        /// is in e the result is 0. When g is false, a is returned unchanged.
        /// </summary>
        private int GetAdjustedPageIndex(int a, IEnumerable<int> e, bool g)
        {
            if (!g)
                return a;
            int result = 0;
            foreach (int i in e)
            {
                if (i < a)
                    result++;
                else if (i == a)
                    return 0;
                else
                    break;
            }
            return a - result;
        }

        private void UpdateSplitItemLinks(Page page, string destinationFileName, List<SplitItem> pSplitItems,
            bool relativePaths, List<int> pageIndexes, Document doc, bool updateExisting)
        {
            #region Preconditions
            // The page being fixed must belong to a document with exactly one page per entry in
            // pageIndexes, because each source index is paired in order with the next page of that
            // document; a mismatch throws before anything is edited.
            if (page.Document.DocCatalog.Pages.Count != pageIndexes.Count)
                throw new InvalidOperationException();
            if (pSplitItems == null)
                return;
            #endregion
            // Sorting matters twice: the pairing loop walks the new document's pages in ascending
            // order, and GetAdjustedPageIndex stops at the first index greater than its target,
            // which is only correct on an ascending list. The caller's list is sorted in place.
            pageIndexes.Sort();

            IList<AnnotationHyperlink> destLinks = new List<AnnotationHyperlink>();
            IList<AnnotationHyperlink> destLinksNew = new List<AnnotationHyperlink>();
            int startIndex = 0;
            foreach (int pageIndex in pageIndexes)
            {
                // Load annotation from original.
                Page pg = doc.DocCatalog.Pages[pageIndex];
                pg.Annotations.Load(false);
                foreach (Annotation annotation in pg.Annotations)
                {
                    if (annotation is AnnotationHyperlink && annotation.ActionClick is ActionGoTo)
                        destLinks.Add(annotation as AnnotationHyperlink);
                }

                // Load annotation from new.
                Page pgNew = page.Document.DocCatalog.Pages[startIndex++];
                pgNew.Annotations.Load(true);
                foreach (Annotation annotation in pgNew.Annotations)
                {
                    if (annotation is AnnotationHyperlink && annotation.ActionClick is ActionGoTo)
                        destLinksNew.Add(annotation as AnnotationHyperlink);
                }
            }
            // Links are matched by position, the i-th go-to link of the source against the i-th
            // go-to link of the copy, so both sides must yield the same number in the same order.
            // Otherwise the rewrite would target the wrong link, so it throws.
            if (destLinksNew.Count != destLinks.Count)
                throw new InvalidOperationException();

            #region Update Go To Links
            for (int i = 0; i < destLinksNew.Count; i++)
            {
                Destination destTmp = (destLinks[i].ActionClick as ActionGoTo).Destination;
                // Only links with an explicit target page are rewritten; named or unresolved
                // destinations keep their original go-to action.
                if (destTmp != null && destTmp.Page != null) // Only process fixed destinations.
                {
                    #region Split item on same page, external
                    SplitItem spi = null;
                    foreach (SplitItem split in pSplitItems)
                    {
                        // The first split item from this same source that contains the target page
                        // wins; if several contain it, later ones are ignored.
                        if (split.SourceDocument == doc && split.Pages.Contains(destTmp.Page.Index))
                        {
                            spi = split;
                            break;
                        }
                    }
                    #endregion
                    if (spi != null)
                    {
                        #region External
                        #region Get page
                        // Position of the target page inside the split item's page list, which is
                        // its page number in that split file. If the loop finds no match it ends
                        // at spi.Pages.Count, but spi was chosen because Pages contains the index,
                        // so a match is always found.
                        int newPageIndex = 0;
                        for (newPageIndex = 0; newPageIndex < spi.Pages.Count; newPageIndex++)
                        {
                            if (spi.Pages[newPageIndex] == destTmp.Page.Index)
                                break;
                        }
                        #endregion

                        // A target that lands in the same file being written needs no rewrite, so
                        // the link keeps its go-to action. Only a target that lands in another
                        // split file becomes a remote link.
                        if (destinationFileName != spi.FileName)
                        {
                            #region File
                            #region Relative path
                            bool IsRelative = relativePaths;
                            bool resolved = true;
                            string ResolvePath = Factory.Worker.GetPathResolver().ResolveActionDestinationPath(
                                page, destinationFileName, relativePaths, spi.FileName, out IsRelative, out resolved);
                            #endregion

                            // When the resolver can express the target path, the link becomes a
                            // GoToR that keeps the original destination type and parameters.
                            // Otherwise it falls back to a Launch action on the resolved path,
                            // which keeps the file but drops the page.
                            if (resolved)
                            {
                                #region Internal
                                ActionGoToR aa0 = AAction.CreateAction(page.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                                aa0.EditRaw(
                                           GetAdjustedPageIndex(newPageIndex, pageIndexes, updateExisting),
                                           ResolvePath, IsRelative, // Save path as relative to current document.
                                          destTmp.DesintationType, destTmp.Params, false);
                                // Children of the old action are removed before the new action is
                                // assigned, so no chained actions from the go-to survive on the
                                // rewritten link.
                                destLinksNew[i].DeleteAllChildren(); // Destroy link childern.
                                destLinksNew[i].ActionClick = aa0;
                                #endregion
                            }
                            else
                            {
                                #region External
                                ActionLaunch aa0 = AAction.CreateAction(page.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                                aa0.Edit(ResolvePath);
                                destLinksNew[i].DeleteAllChildren(); // Destroy link childern.
                                destLinksNew[i].ActionClick = aa0;
                                #endregion
                            }
                            #endregion
                        }
                        #endregion
                    }
                    else
                    {
                        #region External same
                        #region File
                        // Original for relative path.
                        string fileName = page.Document.FileName;
                        foreach (SplitItem split in pSplitItems)
                        {
                            if (split.SourceDocument == doc)
                            {
                                fileName = split.FileName;
                                break;
                            }
                        }

                        #region Relative path
                        bool IsRelative = relativePaths;
                        bool resolved = true;
                        string ResolvePath = Factory.Worker.GetPathResolver().ResolveActionDestinationPath(page,
                            fileName, relativePaths, doc.FileName, out IsRelative, out resolved);
                        #endregion
                        #endregion

                        if (resolved)
                        {
                            #region Internal
                            ActionGoToR aa0 = AAction.CreateAction(page.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                            aa0.EditRaw(
                                GetAdjustedPageIndex(destTmp.Page.Index, pageIndexes, updateExisting),
                                ResolvePath, IsRelative, // Save path as relative to current document.
                                destTmp.DesintationType, destTmp.Params, false);
                            destLinksNew[i].DeleteAllChildren(); // Destroy link childern.
                            destLinksNew[i].ActionClick = aa0;
                            #endregion
                        }
                        else
                        {
                            #region External
                            ActionLaunch aa0 = AAction.CreateAction(page.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                            aa0.Edit(ResolvePath);
                            destLinksNew[i].DeleteAllChildren(); // Destroy link childern.
                            destLinksNew[i].ActionClick = aa0;
                            #endregion
                        }
                        #endregion
                    }
                }
            }
            #endregion
        }

        #endregion

        #region DeletePages

        /// <summary>
        /// Delete pages from a PDF.
        /// </summary>
        /// <param name="pDoc">The document to delete pages from.</param>
        /// <param name="pages">List of pages to extract.</param>
        /// <returns>Whether or not the delete was successful.</returns>
        public bool DeletePages(Document pDoc, List<int> pages)
        {
            return DeletePages(pDoc, pages, false);
        }

        /// <summary>
        /// Delete pages from a PDF.
        /// </summary>
        /// <param name="pDoc">The document to delete pages from.</param>
        /// <param name="pages">List of pages to extract.</param>
        /// <param name="pAllowAllPages">Allow deleting every page in the document.</param>
        /// <returns>Whether or not the delete was successful.</returns>
        public bool DeletePages(Document pDoc, List<int> pages, bool pAllowAllPages)
        {
            // Verify cases of not being able to remove.
            if (pDoc == null || pages == null ||
                (pages.Count >= pDoc.DocCatalog.Pages.Count && !pAllowAllPages))
                return false;

            pDoc.DocCatalog.Pages.Delete(pages, false, out _, pAllowAllPages);
            return true;
        }

        #endregion

        #endregion

        #region Forms

        /// <summary>
        /// Reset all fields on a page to their default values.
        /// </summary>
        public void ResetForm()
        {
            Document doc = this.ActiveDocument;
            if (doc == null)
                return;
            AcroForm form = doc.DocCatalog.AcroForm;
            if (form == null)
                return;

            // The reset runs inside a transaction with a Markup rebuild, which closes in finally
            // so a failing reset still ends the transaction. The view refresh comes after the
            // transaction has ended.
            try
            {
                doc.TransactionStart(Mirilix.Properties.Resources.StrResetForm, DocTransRebuildEnum.Markup, null);
                form.ResetAll();
            }
            finally
            {
                doc.TransactionEnd();
            }
            DoViewRefresh();
        }

        #endregion

        #region Pages

        /// <summary>
        /// Go To Page
        /// </summary>
        public void GoToPage()
        {
            // Setup the form
            DialogGoToPage dialog = new DialogGoToPage();
            dialog.ShowDialog(this.ParentWindow);
        }

        #endregion

        #region Document Password

        /// <summary>
        /// Prompt the user for the password.
        /// </summary>
        /// <param name="pDocument"></param>
        public void DocumentsOnPromptPassword(Document pDocument, Documents.PromptPasswordEventArgs e)
        {
            // A document that does not want a prompt is let through without a password. Loading is
            // not cancelled here; authentication is left to later handling.
            if (!pDocument.PromptForPassword)
            {
                e.CancelLoad = false;
                return;
            }

            Mirilix.Core.Utilities.IMainThreadInvoker invoker = GetInvoker();
            // The dialog must run on the UI thread, so a background call re-enters this method
            // there and returns. The outcome is passed back through e.
            if (invoker.InvokeRequired)
            {
                invoker.Invoke(new HandlerDocumentPassword(DocumentsOnPromptPassword), new object[] { pDocument, e });
                return;
            }

            DialogInputBox inputBox = new DialogInputBox(Mirilix.Properties.Resources.StrPassword);
            inputBox.Statement = System.IO.Path.GetFileName(pDocument.FileName) + " " + Mirilix.Properties.Resources.StrIsProtectedPleaseEnterAPassword;
            inputBox.Prompt = Mirilix.Properties.Resources.StrPassword + Mirilix.Properties.Resources.StrColon;
            inputBox.UseSystemPasswordChar = true;
            inputBox.Image = Dialog.DialogBoxImageEnu.Warning;

            // The user gets sCounter attempts. Cancelling the dialog, or using up the last attempt,
            // sets CancelLoad. If sCounter is zero or less the loop never runs and loading is
            // cancelled.
            for (int tries = 0; tries < sCounter; tries++)
            {
                if (inputBox.ShowDialog(ParentWindow) != DialogResult.OK)
                {
                    e.CancelLoad = true;
                    return;
                }
                else if (pDocument.Authenticate(inputBox.Value))
                {
                    e.CancelLoad = false;
                    return;
                }

                // The wrong entry is selected so the next typing replaces it when the dialog
                // reopens.
                inputBox.SelectAll();
                DoErrorMessage(Mirilix.Properties.Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);

                if (tries == sCounter - 1)
                {
                    e.CancelLoad = true;
                    return;
                }
            }

            e.CancelLoad = true;
        }

        #endregion

        #region Document Properties

        /// <summary>
        /// Show the document properties dialog.
        /// </summary>
        /// <param name="pTab">Document properties tab to display.</param>
        public void ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab pTab)
        {
            // The dialog opens only after the input manager returns to default interaction. If
            // that fails, nothing is shown.
            if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
                return;
            try
            {
                DialogDocumentProperties dialog = new DialogDocumentProperties();
                dialog.Document = this.ActiveDocument;
                dialog.CurrentTab = pTab;
                dialog.ShowDialog(this.Container.ParentWindow);
                dialog.Dispose();
                this.DoDocumentStructureChanged();
                this.RefreshDisplay();
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.ErrSilent(e);
            }
        }

        #endregion

        #region Document View Refresh

        /// <summary>
        /// Reset the ActiveAnnotation property in the ActiveDocumentContext
        /// </summary>
        public void ResetActiveAnnotation()
        {
            DocumentContext dctx = this.ActiveDocumentContext;
            if (dctx != null)
            {
                dctx.ActiveAnnotation = null;
                dctx.ClearFocusedAnnotation();
            }
        }

        /// <summary>
        /// Rebuilds the annotations of active document context.
        /// </summary>
        public void RebuildAnnotations(DocSecurityFlags pDocSecurtiyFlags)
        {
            DocumentContext dctx = this.ActiveDocumentCanvas.DocumentContext;
            if (dctx == null)
                return;

            // Rebuilding is limited to documents that allow commenting. The batch uses the first
            // annotation's document, so every active annotation is assumed to share that document.
            List<Annotation> activeAnnotations = dctx.ActiveAnnotations;
            if (activeAnnotations.Count > 0 && pDocSecurtiyFlags.CanComment)
            {
                try
                {
                    this.BatchAnnotationManager.Begin(activeAnnotations[0].Document,
                        Mirilix.Properties.Resources.StrRebuildMarkups, null);
                    foreach (Annotation annot in activeAnnotations)
                    {
                        annot.Edit();
                        annot.Rebuild();
                    }
                }
                finally
                {
                    this.BatchAnnotationManager.End(activeAnnotations[0].Document);
                }
            }
        }

        /// <summary>
        /// Rebuild the given document, executing and rebuilding actions required.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pDocTransRebuildEnum"></param>
        /// <param name="pIsUndo"></param>
        /// <param name="pText"></param>
        public void RebuildDocument(Document pDoc, DocTransRebuildEnum pDocTransRebuildEnum, bool pIsUndo, string pText)
        {
            // A Markup rebuild takes priority over Markup_Select_Changed, so when both flags are
            // set only the full markup rebuild runs.
            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Markup) == DocTransRebuildEnum.Markup)
                this.RebuildMarkups(pDoc, pText);
            else if ((pDocTransRebuildEnum & DocTransRebuildEnum.Markup_Select_Changed) == DocTransRebuildEnum.Markup_Select_Changed)
                this.RebuildMarkupSelectionChanged(pDoc, pText);

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Thumbnails) == DocTransRebuildEnum.Thumbnails)
                this.RebuildThumbnails(pDoc);

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Bookmarks) == DocTransRebuildEnum.Bookmarks)
            {
                DockTabBookmarks bookmarks = DockTabs["Bookmarks"] as DockTabBookmarks;
                if (bookmarks != null)
                    bookmarks.RebuildOutline(pDoc);
            }

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Layer) == DocTransRebuildEnum.Layer)
                this.RebuildLayers(pDoc);

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Security) == DocTransRebuildEnum.Security)
                pDoc.SecurityTransactionEventRebuild(pIsUndo);

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.JavaScript) == DocTransRebuildEnum.JavaScript)
            {
                pDoc.ResetStateModels();
                pDoc.RefreshJavaScript(true);
            }

            // The dirty state is updated last, after every requested part has been rebuilt.
            pDoc.DoDirtyUpdate(false);
        }

        /// <summary>
        /// Tells the listeners that the markups of the given document were rebuilt, rebuilds the
        /// markups list when the document is the active one and redraws its views.
        /// </summary>
        public void RebuildMarkups(Document pDoc, string pText)
        {
            if (FindDocumentContext(pDoc) == null)
                return;

            if (egf != null)
                egf(pDoc, pText);

            if (pDoc == this.ActiveDocument)
            {
                DockTabMarkup markups = DockTabs["Markups"] as DockTabMarkup;
                if (markups != null)
                    markups.RebuildMarkupList(this.ActiveDocumentContext);
            }
            DoViewRefresh(pDoc);
        }

        /// <summary>
        /// Updates the markups list nodes of the selected markups of the given document and
        /// redraws its views.
        /// </summary>
        public void RebuildMarkupSelectionChanged(Document pDoc, string pText)
        {
            DocumentContext dctx = FindDocumentContext(pDoc);
            if (dctx == null)
                return;

            if (pDoc == this.ActiveDocument)
            {
                DockTabMarkup markups = DockTabs["Markups"] as DockTabMarkup;
                if (markups != null)
                {
                    foreach (Annotation annot in dctx.ActiveAnnotations)
                        markups.ProcessAnnotationUpdate(annot);
                }
            }
            DoViewRefresh(pDoc);
        }

        /// <summary>
        /// Updates the thumbnail data of every view of the given document and refreshes the
        /// thumbnails tab when the document is the active one.
        /// </summary>
        public void RebuildThumbnails(Document pDoc)
        {
            foreach (DocumentContext dctx in this.GetDocumentContexts(pDoc))
            {
                ThumbnailViewInfo info = dctx.GetData("Thumbnails") as ThumbnailViewInfo;
                if (info != null)
                    info.DocCatalogUpdated(dctx);
            }

            if (pDoc == this.ActiveDocument)
            {
                DockTabThumbnails thumbnails = DockTabs["Thumbnails"] as DockTabThumbnails;
                if (thumbnails != null)
                    thumbnails.RefreshDisplay(this.ActiveDocumentContext);
            }
        }

        /// <summary>
        /// Rebuilds the thumbnails of the active document (after its pages were relabelled).
        /// </summary>
        public void RefreshDockTabThumbnails()
        {
            DocumentContext activeDocumentContext = this.ActiveDocumentContext;
            if (activeDocumentContext != null)
                RebuildThumbnails(activeDocumentContext.Document);
        }

        /// <summary>
        /// Rebuilds the layers tab when the given document is the active one and redraws its
        /// views, since layer states decide what is drawn.
        /// </summary>
        public void RebuildLayers(Document pDoc)
        {
            if (pDoc == this.ActiveDocument)
            {
                DockTabLayers layers = DockTabs["Layers"] as DockTabLayers;
                if (layers != null)
                    layers.Rebuild(this.ActiveDocumentContext);
            }
            DoViewRefresh(pDoc);
        }

        #endregion

        #region Document Refresh

        /// <summary>
        /// Refresh the given document and update the tabs if it's active.
        /// </summary>
        /// <param name="pDoc"></param>
        public void RefreshDocument(Document pDoc)
        {
            // Documents that are no longer open are ignored.
            if (this.Documents.Contains(pDoc))
            {
                this.RefreshDocumentAndTabs(pDoc);
                this.OnPageActiveChanged(this.ActiveDocumentContext);
            }
        }

        /// <summary>
        /// Refresh the active document.
        /// </summary>
        public void RefreshDocument()
        {
            this.RefreshDocumentAndTabs(this.ActiveDocument);
            this.OnPageActiveChanged(this.ActiveDocumentContext);
        }

        /// <summary>
        /// Refresh the given document.
        /// </summary>
        /// <param name="pDoc"></param>
        public void RefreshDocumentAndTabs(Document pDoc)
        {
            if (pDoc != null)
                this.RefreshDocumentAndTabs(pDoc, true);
        }

        /// <summary>
        /// Called when a PDFA select finishes to refresh and call back to DPM.
        /// </summary>
        /// <param name="pDoc"></param>
        public void DoPDFARefresh(Document pDoc)
        {
            // Sanity check.
            if (pDoc == null)
                return;

            DocumentContext dctx = this.ActiveDocumentContext;
            // Sanity check.
            if (dctx == null)
                return;
            // The refresh and callback run only when pDoc is the document in the active view.
            if (dctx.Document != pDoc)
                return;

            this.RefreshDocumentAndTabs(pDoc, true);

            if (OnPDFARefresh != null)
                OnPDFARefresh(pDoc);
        }

        /// <summary>
        /// Refresh the given doc.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pClearSearchResults"></param>
        public void RefreshDocumentAndTabs(Document pDoc, bool pClearSearchResults)
        {
            #region Tab::Thumbnails

            // Update thumbnail info and all rotations.
            List<DocumentContext> allDctx = this.GetDocumentContexts(pDoc);
            ThumbnailViewInfo info;
            // Every view of the document is refreshed, not only the active one. Stale thumbnail
            // data, the cached bookmark data and the tile bitmaps are reset per view.
            foreach (DocumentContext dctx in allDctx)
            {
                info = dctx.GetData("Thumbnails") as ThumbnailViewInfo;
                if (info != null)
                    info.DocCatalogUpdated(dctx);

                // Distrory the document outline thumbnail info, causes Bookmarks to update on
                // the next query.
                dctx.SetData("Bookmarks", null);

                // Clear the raster tiles bufffer, since we have changed the document.
                dctx.DocumentView.DocumentCanvas.Refresh(true);
            }

            #endregion

            // Refresh the threads/page thread in case there have been any link, etc. changes.
            this.Container.RefreshDocument(pDoc, pClearSearchResults);

            // Is the current document reflected in the tabs?
            if (pDoc == this.ActiveDocument)
            {
                // The side tabs are looked up and used without null checks, so each must be
                // registered under these keys while a document is active.
                DocumentContext activeDctx = this.ActiveDocumentContext;

                #region Tab::Thumbnails

                // Get the thubmanails tab.
                DockTabThumbnails thumbnails = DockTabs["Thumbnails"] as DockTabThumbnails;
                // Refresh thubnails tab.
                thumbnails.RefreshDisplay(activeDctx);

                #endregion

                #region Tab::Markups
                // Get tthe markups tab.
                DockTabMarkup markups = DockTabs["Markups"] as DockTabMarkup;
                // Rebuild the markups list.
                markups.RebuildMarkupList(activeDctx);
                #endregion

                #region Tab::Bookmarks

                // Get the bookmarks tab.
                DockTabBookmarks bookmarks = DockTabs["Bookmarks"] as DockTabBookmarks;
                // Rebuild with update (refresh readeing order text as well).
                bookmarks.RebuildOutline(activeDctx, true);

                #endregion

                #region Tab::Layers

                // Update layer's list as well.
                DockTabLayers layers = DockTabs["Layers"] as DockTabLayers;
                layers.Rebuild(activeDctx);

                #endregion

                #region Tab::Spaces

                // Update spaces
                DockTabSpaces spaces = DockTabs["Spaces"] as DockTabSpaces;
                spaces.RebuildSpaces(activeDctx);

                #endregion

                // Make sure UI is updated.
                this.RefreshDocument(false);

                //Ensure document canvas size is updated 
                //for drawings and text boxes before first refresh
                this.ActiveDocumentView.DocumentCanvas.RefreshSize(true);
                this.ActiveDocumentView.syncScrollBars();
            }
        }

        /// <summary>
        /// Refresh the views that show the given document.
        /// </summary>
        /// <param name="pDoc">The document to refresh.</param>
        /// <param name="pForceRefresh">Whether or not to unload the pages.</param>
        public void RefreshDocument(DradeZa.Document pDoc, bool pForceRefresh)
        {
            if (pDoc == null)
            {
                return;
            }
            Mirilix.Core.Utilities.IMainThreadInvoker invoker = this.GetInvoker();
            if (invoker.InvokeRequired)
            {
                // Marshals synchronously to the main thread, so the caller waits for the refresh.
                invoker.Invoke(new Action(() => this.RefreshDocument(pDoc, pForceRefresh)));
                return;
            }
            // Pages are unloaded and flagged for reload even while refresh is suspended. Only the
            // canvas repaint below is skipped.
            if (pForceRefresh)
            {
                pDoc.DocCatalog.Pages.Unload();
                foreach (DradeZa.Page page in pDoc.DocCatalog.Pages)
                {
                    page.OnReloadRequired();
                }
            }
            if (this.Suspended)
            {
                return;
            }
            foreach (DocumentView documentView in this.DocumentViews.Where(dv => dv.DocumentContext?.Document == pDoc))
            {
                documentView.DocumentCanvas.Refresh(true);
            }
            this.RefreshDisplay();
        }

        /// <summary>
        /// Refresh the display.
        /// </summary>
        /// <param name="pForceRefresh">Whether or not to unload the pages.</param>
        public void RefreshDocument(bool pForceRefresh)
        {
            // Unloading the pages of the active document happens before the Suspended check, so a
            // forced refresh still discards the loaded pages while suspended.
            if (pForceRefresh)
            {
                DocumentContext dctx = this.ActiveDocumentContext;
                if (dctx != null)
                    dctx.Document.DocCatalog.Pages.Unload();
            }

            if (this.Suspended)
                return;

            foreach (DocumentView view in this.DocumentViews)
            {
                // Invalidate all refine info like hit test items.
                view.DocumentCanvas.Refresh(true);
            }

            this.RefreshDisplay();
        }

        #endregion
    }
}
