/*
 * Runs the viewer's document-level commands: it dispatches actions, rotates the view, extracts or
 * deletes pages, resets forms, prompts for passwords and rebuilds annotations. DoAction picks a
 * branch by action type and then follows the action's Next chain. Link, launch and URI targets
 * that belong to the "Sets" page-set tab are opened there rather than executed. Page extraction
 * writes new documents through a temporary Documents collection and rewrites their GoTo hyperlinks
 * with UpdateLinks and PageIndexOffsetHelper, so links point at the split files. Saving, closing
 * and DMS calls are marshalled through Core.ParentControl.Invoke, which runs them on the control's
 * UI thread.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Ollie.Interaction;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Properties;
using Ollie.Interaction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// Runs one action and then recurses into pAction.Next with pIsOpenAction set to false, so
        /// only the head of a chain counts as the open action, while pEvent is shared by the whole
        /// chain. The GoTo, GoToR and Named branches return early when no document context is
        /// found, and that return also skips the Next chain.
        /// </summary>
        public void DoAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            // A null action ends the chain here.
            if (pAction == null)
            {
                return;
            }
            // The context can be null when the action's document is not open in a view, and each
            // branch below handles that case on its own.
            DocumentContext lDocumentContext = FindDocumentContext(pAction.Document);
            if (pAction is ActionGoTo)
            {
                if (lDocumentContext == null)
                {
                    return;
                }
                // When the action's document is part of the page set, the page-set item holding
                // the destination page is activated first, and DoDestination then navigates as
                // usual.
                DockTabPageSet lDockTabPageSet = Core.DockTabs["Sets"] as DockTabPageSet;
                if (lDockTabPageSet != null && lDockTabPageSet.IsInPageSet(pAction.Document))
                {
                    ActionGoTo lActionGoTo = pAction as ActionGoTo;
                    Destination lActiveDestination = lActionGoTo.Destination;
                    Mirilix.Framework.Tabs.PageSet.PageSetItem lPSI = lDockTabPageSet.PageSetBEXFile.GetPageSetItem(lActiveDestination.Page, true);
                    if (lPSI != null)
                    {
                        lDockTabPageSet.PageSetBEXFile.ActivatePageSetItem(lPSI);
                    }
                }
                // The context's current scale is passed on, so the jump keeps the present zoom.
                DoDestination((pAction as ActionGoTo).Destination, lDocumentContext.Scale);
            }
            else if (pAction is ActionGoToR)
            {
                if (lDocumentContext == null)
                {
                    return;
                }
                ActionGoToR lActionGoToR = pAction as ActionGoToR;
                // With URL redirection on, a remote GoTo becomes a launch of the remote file name,
                // honouring the action's new-window flag; the destination page is not used.
                if (Core.Container.RedirectActionToURL)
                {
                    Core.Container.LaunchURL(lActionGoToR.RemoteFileName, new bool?(lActionGoToR.NewWinodwFlag), true);
                }
                else
                {
                    bool lIsPageSetItemFound = false;
                    DockTabPageSet lDockTabPageSet = Core.DockTabs["Sets"] as DockTabPageSet;
                    if (lDockTabPageSet != null && lDockTabPageSet.IsInPageSet(pAction.Document))
                    {
                        // The remote file is opened through the page-set file, honouring
                        // IsRelative, and is stored on the action before RemoteDestination is read
                        // below.
                        string lFileFullName = lActionGoToR.RemoteFullFileName;
                        Document lDoc = lDockTabPageSet.PageSetBEXFile.OpenDocument(lFileFullName, true, lActionGoToR.IsRelative);
                        if (lDoc != null)
                        {
                            lActionGoToR.RemoteDocument = lDoc;
                            Mirilix.Framework.Tabs.PageSet.PageSetItem lPSI = lDockTabPageSet.PageSetBEXFile.GetPageSetItem(lActionGoToR.RemoteDestination.Page, true);
                            if (lPSI != null)
                            {
                                lIsPageSetItemFound = true;
                                lDockTabPageSet.PageSetBEXFile.ActivatePageSetItem(lPSI);
                                // Navigation goes to the item's own document and page, not to the
                                // active document.
                                DoDestination(lActionGoToR.RemoteDestination, lPSI.GetDocument(true), lPSI.Page, lDocumentContext.Scale);
                            }
                        }
                    }
                    // The action executes itself only when no page-set item took the jump, and
                    // navigation follows only when Execute returns true.
                    if (!lIsPageSetItemFound && lActionGoToR.Execute(null, pIsOpenAction))
                    {
                        if (lActionGoToR.RemoteDocument != Core.ActiveDocument)
                        {
                            ActivateDocument(lActionGoToR.RemoteDocument);
                        }
                        DoDestination(lActionGoToR.RemoteDestination, ((lDocumentContext == null) ? 1f : lDocumentContext.Scale));
                    }
                }
            }
            else if (pAction is ActionGoToE)
            {
                // The embedded-file action needs no context: with none, the scale falls back to 1.
                ActionGoToE lActionGoToE = pAction as ActionGoToE;
                try
                {
                    if (lActionGoToE.Execute(null, pIsOpenAction))
                    {
                        if (lActionGoToE.TargetDocument != Core.ActiveDocument)
                        {
                            ActivateDocument(lActionGoToE.TargetDocument);
                        }
                        DoDestination(lActionGoToE.TargetDestination, ((lDocumentContext == null) ? 1f : lDocumentContext.Scale));
                    }
                }
                finally
                {
                    // Clear runs whether Execute succeeded, failed or threw.
                    lActionGoToE.Clear();
                }
            }
            else if (pAction is ActionNamed)
            {
                if (lDocumentContext == null)
                {
                    return;
                }
                ActionNamed lActionNamed = pAction as ActionNamed;
                // Page moves go to the context, print, save-as and go-to-page go to this class,
                // and GoBack and any name not listed are passed to lij.
                switch (lActionNamed.Name)
                {
                    case ActionNamed.ActionNamedEnu.FirstPage:
                        lDocumentContext.FirstPage();
                        break;
                    case ActionNamed.ActionNamedEnu.LastPage:
                        lDocumentContext.LastPage();
                        break;
                    case ActionNamed.ActionNamedEnu.NextPage:
                        lDocumentContext.NextPage();
                        break;
                    case ActionNamed.ActionNamedEnu.PrevPage:
                        lDocumentContext.PrevPage();
                        break;
                    case ActionNamed.ActionNamedEnu.Print:
                        Print();
                        break;
                    case ActionNamed.ActionNamedEnu.SaveAs:
                        SaveAs();
                        break;
                    case ActionNamed.ActionNamedEnu.GoBack:
                        lij.PreviousView();
                        break;
                    case ActionNamed.ActionNamedEnu.SendMail:
                        lActionNamed.DoSendMail();
                        break;
                    case ActionNamed.ActionNamedEnu.GoToPage:
                        GoToPage();
                        break;
                    default:
                        lij.ExecuteNamedAction(lActionNamed);
                        break;
                }
            }
            else if (Core.Container.RedirectActionToURL && pAction is ActionLaunch)
            {
                ActionLaunch lActionLaunch = pAction as ActionLaunch;
                string lFullPath;
                string lLaunchParam;
                // If GetPath fails, nothing is launched, but the Next chain still runs.
                if (lActionLaunch.GetPath(out lFullPath, out lLaunchParam))
                {
                    Core.Container.LaunchURL(lFullPath, new bool?(lActionLaunch.NewWinodwFlag), true);
                }
            }
            else if (Core.Container.RedirectActionToURL && pAction is ActionURI)
            {
                ActionURI lActionURI = pAction as ActionURI;
                // URIs always request a new window and pass false as the last argument, where the
                // GoToR and launch redirects pass true.
                Core.Container.LaunchURL(lActionURI.TextDescription, new bool?(true), false);
            }
            else
            {
                // This branch covers un-redirected launch and URI actions and every other action
                // type. A launch or URI target that resolves to a page-set item is activated there
                // instead of being executed.
                bool lIsRefreshDisplay = false;
                bool lIsPageSetItemFound = false;
                DockTabPageSet lDockTabPageSet = Core.DockTabs["Sets"] as DockTabPageSet;
                // Launch targets are only looked up in the page set when the action's own document
                // is in it.
                ActionLaunch lActionLaunch = pAction as ActionLaunch;
                if (lActionLaunch != null)
                {
                    if (lDockTabPageSet != null && lDockTabPageSet.IsInPageSet(pAction.Document))
                    {
                        string lPath = "";
                        string lLaunchParam = "";
                        if (lActionLaunch.GetPath(out lPath, out lLaunchParam))
                        {
                            ADMSDocument lDMSDocument;
                            // For a DMS document, the folder is taken by cutting the file name off
                            // the display path. For example, "X/Folder/A.pdf" (14 chars) minus
                            // "A.pdf" (5 chars) gives Substring(0, 9) = "X/Folder/", and the
                            // launch path is appended to that.
                            if (lActionLaunch.Document.DMSDocument != null)
                            {
                                int lLength = lActionLaunch.Document.DMSDocument.FileNameOnly.Length;

                                string lDMSPath = lActionLaunch.Document.DMSDocument.RemoteFilePathDisplay;
                                lDMSPath = lDMSPath.Substring(0, lDMSPath.Length - lLength);
                                lPath = lDMSPath + lPath;

                                // For remote paths that pass this DMS check, the combined path is
                                // opened as a DMS document and replaced by its remote path. If
                                // opening fails, the path is emptied and the lookup below runs on
                                // "".
                                if (Core.DMSManager.IsProjectWise(lActionLaunch.Document.DMSDocument.RemoteFilePath))
                                {
                                    Documents.DocumentOpenResultEnu lDummy;
                                    lDMSDocument = Core.DMSManager.OpenDMSDocument(lPath, false, false, true, out lDummy);
                                    if (lDMSDocument != null)
                                    {
                                        lPath = lDMSDocument.RemoteFilePath;
                                    }
                                    else
                                    {
                                        lPath = "";
                                    }
                                }
                            }
                            else
                            {
                                // For a local file, a relative launch path is resolved against the
                                // folder of the document's base file name.
                                lPath = Mirilix.Utilities.Win32Util.GetFullPath(Path.GetDirectoryName(lActionLaunch.Document.BaseFileName), lPath);
                            }

                            // The lookup asks for page 0 of the target file.
                            Mirilix.Framework.Tabs.PageSet.PageSetItem lPSI = lDockTabPageSet.PageSetBEXFile.GetPageSetItem(lPath, 0, true);
                            if (lPSI != null)
                            {
                                lIsPageSetItemFound = true;
                                lDockTabPageSet.PageSetBEXFile.ActivatePageSetItem(lPSI);
                            }

                        }
                    }
                }
                else
                {
                    // URI targets are checked against the page set whether or not the action's
                    // document belongs to it, but only when a page-set file exists.
                    ActionURI lActionURI = pAction as ActionURI;
                    if (lActionURI != null)
                    {
                        string lPath = lActionURI.TextDescription;
                        Documents.DocumentOpenResultEnu lDummy;
                        // If the URI opens as a DMS document, its remote path is used for the
                        // lookup; otherwise the raw URI text is used.
                        ADMSDocument lDMSDocument = Core.DMSManager.OpenDMSDocument(lPath, false, false, false, out lDummy);
                        if (lDMSDocument != null)
                        {
                            lPath = lDMSDocument.RemoteFilePath;
                        }

                        Mirilix.Framework.Tabs.PageSet.PageSetItem lPSI = null;
                        if (lDockTabPageSet != null && lDockTabPageSet.PageSetBEXFile != null)
                        {
                            lPSI = lDockTabPageSet.PageSetBEXFile.GetPageSetItem(lPath, 0, true);
                        }
                        if (lPSI != null)
                        {
                            lIsPageSetItemFound = true;
                            lDockTabPageSet.PageSetBEXFile.ActivatePageSetItem(lPSI);
                        }
                    }
                }
                // Execute receives the event, so script actions can set the refresh flags read
                // below.
                if (!lIsPageSetItemFound)
                {
                    pAction.Execute(pEvent, pIsOpenAction);
                }
                // Each flagged document is refreshed, including every processed document that asks
                // for it. RefreshDisplay runs at most once, guarded by lIsRefreshDisplay.
                if (pEvent != null)
                {
                    if (lDocumentContext != null && pEvent.RefreshDocument)
                    {
                        RefreshDocumentAndTabs(lDocumentContext.Document);
                    }
                    if (pEvent.RefreshDisplay)
                    {
                        lIsRefreshDisplay = true;
                        RefreshDisplay();
                    }
                    foreach (JavaScriptEventProcessedDocumentItem lDocData in pEvent.ProcessedDocuments)
                    {
                        if (lDocData.RefreshDocument)
                        {
                            RefreshDocumentAndTabs(lDocData.Document);
                        }
                        if (lDocData.RefreshDisplay && !lIsRefreshDisplay)
                        {
                            lIsRefreshDisplay = true;
                            RefreshDisplay();
                        }
                    }
                }
            }
            // The chain is walked by recursion, so each linked action adds one stack frame.
            AAction lNextAction = pAction.Next;
            if (lNextAction != null)
            {
                DoAction(lNextAction, pEvent, false);
            }
        }

        public void RotateViewClockwise()
        {
            DocumentContext lDocumentContext = ActiveDocumentContext;
            if (lDocumentContext == null)
            {
                return;
            }
            // The angle is passed without wrapping: 270 + 90 gives 360, which goes to SetRotation
            // as is.
            lDocumentContext.SetRotation(lDocumentContext.Rotation + 90, true);
        }

        public void RotateViewCounterClockwise()
        {
            DocumentContext lDocumentContext = ActiveDocumentContext;
            if (lDocumentContext == null)
            {
                return;
            }
            // Likewise 0 - 90 is passed as -90.
            lDocumentContext.SetRotation(lDocumentContext.Rotation - 90, true);
        }

        /// <summary>
        /// Overload for callers that cannot cancel: the local flag is never set, so extraction
        /// always runs to the end.
        /// </summary>
        public bool ExtractPages(Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<string> filenames, bool pDeletePages, int pProgressID, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths, bool pOverwriteExistingFiles)
        {
            bool ignore = false;
            return ExtractPages(pDoc, pages, pDMSFolder, filenames, pDeletePages, pProgressID, ref ignore, pSplitItems, pUpdateToRelativePaths, pOverwriteExistingFiles);
        }

        /// <summary>
        /// Has two modes. With several file names, each page in pages goes to its own file, paired
        /// by position, so the counts must match. With one file name, all pages go into one file.
        /// It returns false on null or empty input, on cancel, on a failed DMS upload in single
        /// mode, on a refused delete and on any exception.
        /// </summary>
        public bool ExtractPages(Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<string> filenames, bool pDeletePages, int pProgressID, ref bool pCancel, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths, bool pOverwriteExistingFiles)
        {
            try
            {
                Control lControl = Core.ParentControl;

                Document lDoc = null;
                // Nothing is written when the document, page list or file names are missing, or
                // when the name list is empty.
                if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
                {
                    return false;
                }

                if (filenames.Count > 1)
                {
                    // For example, 3 pages with 2 names returns false before any file is created.
                    if (filenames.Count != pages.Count)
                    {
                        return false;
                    }

                    Documents lDocs = new Documents();
                    for (int lPageIndex = 0; lPageIndex < pages.Count; ++lPageIndex)
                    {
                        string lTempFileName = filenames[lPageIndex];
                        // With a DMS folder, the page is written to a temporary local name and
                        // handed to the folder after saving.
                        if (pDMSFolder != null)
                        {
                            lTempFileName = pDMSFolder.GetTempFileName(lTempFileName);
                        }
                        List<int> lPage = new List<int>();
                        lPage.Add(pages[lPageIndex]);
                        lDoc = lDocs.CreateNewDocument(lTempFileName, false);
                        lDoc.CopyDocDataForExtract(pDoc);
                        // The new document is filled with exactly one source page at index 0.
                        lDoc.DocCatalog.PageInsert(0, pDoc, lPage, false, false, false, true, false, pProgressID);

                        try
                        {
                            // A failure while rewriting links is reported silently, and the page
                            // is still saved without rewritten links.
                            UpdateLinks(lDoc.DocCatalog.Pages[0], filenames[lPageIndex], pSplitItems, pUpdateToRelativePaths, lPage, pDoc, pDeletePages);
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.ErrSilent(ex);
                        }

                        StudioRemoteDocument lRemoteDoc = pDoc.RemoteDocument as StudioRemoteDocument;
                        if (lRemoteDoc != null)
                        {
                            // For a studio remote source, markups are committed onto the new
                            // document for that page before saving.
                            lControl.Invoke(new StudioRemoteDocument.HandlerCommitMarkups(lRemoteDoc.CommitMarkups), new object[] { lDoc, lPage, null, true });
                        }
                        // Save and Close run on the UI thread; Close is passed true.
                        lControl.Invoke(new HandlerSave(lDoc.Save), new object[] { PreferenceKeg.DocumentSaveMode, -1 });
                        lControl.Invoke(new HandlerDocumentBool(lDocs.Close), new object[] { lDoc, true });

                        // If the DMS folder cannot create the document, that entry in the caller's
                        // filenames list is set to empty so the caller can see which page failed,
                        // and the loop goes on.
                        if (pDMSFolder != null && pDMSFolder.CreateNewDocument(lTempFileName, pOverwriteExistingFiles, true) == null)
                        {
                            filenames[lPageIndex] = string.Empty;
                        }
                        // Cancel is checked after each page is saved, so files already written
                        // stay written. Returning here skips CloseAll and the page deletion.
                        if (pCancel)
                        {
                            return false;
                        }
                    }
                    // Run once after every page has been handled.
                    lControl.Invoke(new HandlerBoolBool(lDocs.CloseAll), new object[] { false, true });
                }
                else
                {
                    string lTempFileName;
                    if (pDMSFolder != null)
                    {
                        lTempFileName = pDMSFolder.GetTempFileName(filenames[0]);
                    }
                    else
                    {
                        lTempFileName = filenames[0];
                    }

                    Documents lDocs = new Documents();
                    lDoc = lDocs.CreateNewDocument(lTempFileName, false);
                    lDoc.CopyDocDataForExtract(pDoc);
                    // All requested pages are inserted at once, in the list's order.
                    lDoc.DocCatalog.PageInsert(0, pDoc, pages, false, false, false, true, false, pProgressID);

                    try
                    {
                        // UpdateLinks sorts pages in place, so the later delete call receives the
                        // sorted list.
                        UpdateLinks(lDoc.DocCatalog.Pages[0], filenames[0], pSplitItems, pUpdateToRelativePaths, pages, pDoc, pDeletePages);
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.ErrSilent(ex);
                    }

                    StudioRemoteDocument lRemoteDoc = pDoc.RemoteDocument as StudioRemoteDocument;
                    if (lRemoteDoc != null)
                    {
                        lControl.Invoke(new StudioRemoteDocument.HandlerCommitMarkups(lRemoteDoc.CommitMarkups), new object[] { lDoc, pages, null, true });
                    }
                    lControl.Invoke(new HandlerSave(lDoc.Save), new object[] { PreferenceKeg.DocumentSaveMode, -1 });
                    lControl.Invoke(new HandlerDocumentBool(lDocs.Close), new object[] { lDoc, true });
                    lControl.Invoke(new HandlerBoolBool(lDocs.CloseAll), new object[] { false, true });
                    
                    if (pDMSFolder != null)
                    {
                        // The DMS upload runs on the UI thread. A null result returns false before
                        // any source pages are deleted.
                        ADMSDocument lDMSDocument = lControl.Invoke(new Func<string, bool, bool, ADMSDocument>(pDMSFolder.CreateNewDocument), new object[] { lTempFileName, pOverwriteExistingFiles, true }) as ADMSDocument;
                        if (lDMSDocument == null)
                        {
                            return false;
                        }
                    }
                }
                // Source pages are removed only after every output was written.
                if (pDeletePages)
                {
                    // At least one page must remain, so extracting all 3 pages of a 3-page
                    // document with delete on returns false, even though the files were already
                    // written.
                    if (pages.Count >= pDoc.DocCatalog.Pages.Count)
                    {
                        return false;
                    }

                    if (DeletePages(pDoc, pages))
                    {
                        // Document and tab refresh runs on the UI thread, and only after a
                        // successful delete.
                        lControl.Invoke(new HandlerDocument(Core.RefreshDocumentAndTabs), new object[] { pDoc });
                        return true;
                    }
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure in either mode is reported, shown to the user and returned as
                // false.
                PDFUtil.Report.Err(ex);
                Core.DoErrorMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Extracts the given pages from the document to a new document. Only the specified layers will
        /// remain, and all others will be deleted
        /// </summary>
        public bool ExtractPagesLayers(Document pDoc, List<int> pages, HashSet<OCGroup> pOCGroups, string pFilename, int pProgressID)
        {
            try
            {
                // Stays false unless at least one requested layer exists in the new document, and
                // it is both the save condition and the return value.
                bool lIsLayerFound = false;
                Control lControl = Core.ParentControl;

                Document lDoc = null;
                // An empty file name is refused before any document is created.
                if (pDoc == null || pages == null || string.IsNullOrEmpty(pFilename))
                {
                    return false;
                }

                string lTempFileName = pFilename;
                Documents lDocs = new Documents();
                lDoc = lDocs.CreateNewDocument(lTempFileName, false);
                lDoc.CopyDocDataForExtract(pDoc);
                // The pages are copied as a whole before any layers are stripped.
                lDoc.DocCatalog.PageInsert(0, pDoc, pages, false, false, false, true, false, pProgressID);

                StudioRemoteDocument lRemoteDoc = pDoc.RemoteDocument as StudioRemoteDocument;
                if (lRemoteDoc != null)
                {
                    lControl.Invoke(new StudioRemoteDocument.HandlerCommitMarkups(lRemoteDoc.CommitMarkups), new object[] { lDoc, pages, null, true });
                }

                HashSet<OCGroup> lGroupsToKeep = new HashSet<OCGroup>();
                // Without optional-content properties, no layer can match, so the document is
                // closed unsaved and false is returned.
                if (lDoc.DocCatalog.OCProperties != null)
                {
                    foreach (OCGroup lGroup in pOCGroups)
                    {
                        // Groups are matched by name, because the new document holds its own group
                        // objects.
                        OCGroup lGroupInDocument = lDoc.DocCatalog.OCProperties.GetOCGroup(lGroup.Name);
                        if (lGroupInDocument != null)
                        {
                            lGroupsToKeep.Add(lGroupInDocument);
                        }                        
                    }

                    // If none of the named groups exist in the new document, no layer content is
                    // deleted.
                    if (lGroupsToKeep.Count > 0)
                    {
                        HashSet<OCGroup> lGroupsToDelete = new HashSet<OCGroup>();
                        foreach (Page lPage in lDoc.DocCatalog.Pages)
                        {
                            // The layer references on each page decide which groups are candidates
                            // for deletion.
                            HashSet<PDFXRefPtr> lRefPtrs = lPage.GetLayerRefPtrs();
                            foreach (PDFXRefPtr lRefPtr in lRefPtrs)
                            {
                                OCGroup lGroup = lDoc.DocCatalog.OCProperties.GetOCGroup(lRefPtr) as OCGroup;
                                if (lGroup != null && !lGroupsToKeep.Contains(lGroup) && !lGroupsToDelete.Contains(lGroup))
                                {
                                    lGroupsToDelete.Add(lGroup);
                                }
                            }
                            // The delete set grows page by page and is never reset. Each page's
                            // call therefore receives every group found so far, not only its own.
                            lPage.LayerDeleteContent(lGroupsToDelete, true, true, true, pProgressID);
                        }
                        // The deleted groups are then removed from the document's optional-content
                        // definitions.
                        lDoc.DocCatalog.OptionalContentDelete(lGroupsToDelete);
                        lIsLayerFound = true;
                    }
                    // Otherwise the layers we were told to keep were not found, so there's nothing we
                    // can do: lIsLayerFound stays false and the document is closed below unsaved.
                }

                if (lIsLayerFound)
                {
                    // Only a document that had at least one layer kept is saved.
                    lControl.Invoke(new HandlerSave(lDoc.Save), new object[] { PreferenceKeg.DocumentSaveMode, -1 });
                }
                // Close and CloseAll run either way, so an unsaved document is discarded.
                lControl.Invoke(new HandlerDocumentBool(lDocs.Close), new object[] { lDoc, true });
                lControl.Invoke(new HandlerBoolBool(lDocs.CloseAll), new object[] { false, true });

                return lIsLayerFound;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                Core.DoErrorMessage(ex.Message);
                return false;
            }
        }

        public bool DeletePages(Document pDoc, List<int> pages)
        {
            return DeletePages(pDoc, pages, false);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the guard reads: null document, or null list,
        /// or (pages.Count &gt;= total pages and all pages not allowed). For example, 3 of 3 pages
        /// fails unless pAllowAllPages is true.
        /// </summary>
        public bool DeletePages(Document pDoc, List<int> pages, bool pAllowAllPages)
        {
            if (pDoc == null || pages == null || pages.Count >= pDoc.DocCatalog.Pages.Count && !pAllowAllPages)
            {
                return false;
            }
            // The allow flag is also passed on to the catalog's delete.
            pDoc.DocCatalog.DeletePages(pages, false, pAllowAllPages);
            return true;
        }

        /// <summary>
        /// Maps a page index into a document from which the pages in aOtherPageIndices were
        /// removed. It relies on aOtherPageIndices being sorted ascending, which UpdateLinks
        /// ensures by sorting before it calls this. When pIsAbsolute is false, the index is
        /// returned unchanged.
        /// </summary>
        private int PageIndexOffsetHelper(int pageIndex, IEnumerable<int> aOtherPageIndices, bool pIsAbsolute)
        {
            if (!pIsAbsolute)
            {
                return pageIndex;
            }

            // Counts the removed pages that come before pageIndex. For example, pageIndex 5 with
            // removed {1, 3, 7} counts 1 and 3, breaks at 7 and returns 5 - 2 = 3.
            int lOffset = 0;
            foreach (int lOtherPageIndex in aOtherPageIndices)
            {
                if (lOtherPageIndex < pageIndex)
                {
                    ++lOffset;
                }
                else if (lOtherPageIndex == pageIndex)
                {
                    // If the target page is itself in the list, 0 is returned.
                    return 0; // this is the page, so offset should be at least 0
                }
                else
                {
                    break; // past the page, nothing to do
                }
            }

            return pageIndex - lOffset;
        }

        /// <summary>
        /// Rewrites the GoTo hyperlinks of a freshly extracted document so they still reach their
        /// targets after a split. Source and new hyperlinks are paired by order across the sorted
        /// pages, and a mismatch in page or link counts throws. Each link is either left alone (its
        /// target is in the same output file) or replaced with a GoToR or Launch action. The target
        /// is either another split file or the source document.
        /// </summary>
        private void UpdateLinks(Page aPage, string newFilePath, List<SplitItem> pSplitItems, bool pIsNewValueRelativePath, List<int> pPagesMatchingAPage, Document pSourceDocument, bool pIsSourceDeleted)
        {
            // The new document must hold exactly one page per entry in pPagesMatchingAPage.
            if (aPage.Document.DocCatalog.Pages.Count != pPagesMatchingAPage.Count)
            {
                throw new InvalidOperationException();
            }

            // Without split items, links are left as copied.
            if (pSplitItems == null)
            {
                return;
            }

            // Sorting in place changes the caller's list. It also puts the source pages in the
            // same order as the new pages, which were filled in the caller's order.
            pPagesMatchingAPage.Sort();

            IList<AnnotationHyperlink> lExtractedHyperlinks = new List<AnnotationHyperlink>();
            IList<AnnotationHyperlink> lNewHyperlinks = new List<AnnotationHyperlink>();

            int lExtractedIndex = 0;
            foreach (int lCurrentPage in pPagesMatchingAPage)
            {
                Page lExtractedPage = pSourceDocument.DocCatalog.Pages[lCurrentPage];
                // The source page's annotations are loaded with false and the new page's with
                // true, and only hyperlinks whose click action is a GoTo are collected on both
                // sides.
                lExtractedPage.LoadAnnotations(false);
                foreach (Annotation lExtractedAnnot in lExtractedPage.Annotations)
                {
                    if (lExtractedAnnot is AnnotationHyperlink && lExtractedAnnot.ActionClick is ActionGoTo)
                    {
                        lExtractedHyperlinks.Add(lExtractedAnnot as AnnotationHyperlink);
                    }
                }
                // lExtractedIndex walks the new document's pages in step with the sorted source
                // pages.
                Page lNewPage = aPage.Document.DocCatalog.Pages[lExtractedIndex++];
                lNewPage.LoadAnnotations(true);
                foreach (Annotation lNewAnnot in lNewPage.Annotations)
                {
                    if (lNewAnnot is AnnotationHyperlink && lNewAnnot.ActionClick is ActionGoTo)
                    {
                        lNewHyperlinks.Add(lNewAnnot as AnnotationHyperlink);
                    }
                }
            }

            // Pairing by position is only valid when both sides found the same number of links.
            if (lNewHyperlinks.Count != lExtractedHyperlinks.Count)
            {
                throw new InvalidOperationException();
            }

            for (int i = 0; i < lNewHyperlinks.Count; ++i)
            {
                Destination lHyperlinkDestination = (lExtractedHyperlinks[i].ActionClick as ActionGoTo).Destination;
                // Links without a destination page are skipped and keep their copied action.
                if (lHyperlinkDestination == null || lHyperlinkDestination.Page == null)
                {
                    continue;
                }

                SplitItem lTargetedSplitItem = null;
                // The first split item from the same source that contains the destination page
                // wins.
                foreach (SplitItem lSplitItem in pSplitItems)
                {
                    if (lSplitItem.SourceDocument == pSourceDocument && lSplitItem.Pages.Contains(lHyperlinkDestination.Page.Index))
                    {
                        lTargetedSplitItem = lSplitItem;
                        break;
                    }
                }
                if (lTargetedSplitItem != null)
                {
                    int lNewPageIndex = 0;
                    // Contains above guarantees a match, so lNewPageIndex ends as the target's
                    // position inside that split item's page list.
                    for (lNewPageIndex = 0; lNewPageIndex < lTargetedSplitItem.Pages.Count; ++lNewPageIndex)
                    {
                        if (lTargetedSplitItem.Pages[lNewPageIndex] == lHyperlinkDestination.Page.Index)
                        {
                            break;
                        }
                    }
                    // The file name is compared as a plain string, so differing spellings of the
                    // same path are treated as different files.
                    if (newFilePath == lTargetedSplitItem.FileName)
                    {
                        continue; // the link's destination is one of the extracted pages, so this is an internal link (no updates needed)
                    }

                    bool lMakeRelative = pIsNewValueRelativePath;
                    bool lWriteAsRelative = true;
                    // Both out values overwrite the defaults set just above. lWriteAsRelative
                    // picks a GoToR action, and otherwise a Launch of the resolved path.
                    string lRelativePath = UpdateHyperlinks.ResolveActionDestinationPath(aPage, newFilePath, pIsNewValueRelativePath, lTargetedSplitItem.FileName, out lMakeRelative, out lWriteAsRelative);

                    if (lWriteAsRelative)
                    {
                        ActionGoToR lNewAction = AAction.CreateAction(aPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                        // The page index inside the target file is shifted by
                        // PageIndexOffsetHelper only when the source pages are being deleted.
                        lNewAction.EditRaw(PageIndexOffsetHelper(lNewPageIndex, pPagesMatchingAPage, pIsSourceDeleted), lRelativePath, lMakeRelative, lHyperlinkDestination.DesintationType, lHyperlinkDestination.Params, false);

                        // The hyperlink's children are removed before the new action is set as its
                        // click action.
                        lNewHyperlinks[i].DeleteAllChildren();
                        lNewHyperlinks[i].ActionClick = lNewAction;
                    }
                    else
                    {
                        ActionLaunch lNewAction = AAction.CreateAction(aPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                        lNewAction.Edit(lRelativePath);

                        lNewHyperlinks[i].DeleteAllChildren();
                        lNewHyperlinks[i].ActionClick = lNewAction;
                    }
                }
                else
                {
                    // target of the link still exists in the source document
                    string lTargetedSplitItemFileName = aPage.Document.FileName;
                    foreach (SplitItem lSplitInfo in pSplitItems)
                    {
                        if (lSplitInfo.SourceDocument == pSourceDocument)
                        {
                            lTargetedSplitItemFileName = lSplitInfo.FileName;
                            break;
                        }
                    }
                    bool lMakeRelative = pIsNewValueRelativePath;
                    bool lWriteAsRelative = true;
                    // The path is resolved toward the source document's file.
                    string lRelativePath = UpdateHyperlinks.ResolveActionDestinationPath(aPage, lTargetedSplitItemFileName, pIsNewValueRelativePath, pSourceDocument.FileName, out lMakeRelative, out lWriteAsRelative);

                    if (lWriteAsRelative)
                    {
                        ActionGoToR lNewAction = AAction.CreateAction(aPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                        // The source page index is shifted down by the number of extracted pages
                        // before it when those pages are deleted from the source.
                        lNewAction.EditRaw(PageIndexOffsetHelper(lHyperlinkDestination.Page.Index, pPagesMatchingAPage, pIsSourceDeleted), lRelativePath, lMakeRelative, lHyperlinkDestination.DesintationType, lHyperlinkDestination.Params, false);

                        lNewHyperlinks[i].DeleteAllChildren();
                        lNewHyperlinks[i].ActionClick = lNewAction;
                    }
                    else
                    {
                        ActionLaunch lNewAction = AAction.CreateAction(aPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                        lNewAction.Edit(lRelativePath);

                        lNewHyperlinks[i].DeleteAllChildren();
                        lNewHyperlinks[i].ActionClick = lNewAction;
                    }
                }
            }
        }

        public void ResetForm()
        {
            // Does nothing without an active document or when the document has no AcroForm.
            Document lDoc = ActiveDocument;
            if (lDoc == null)
            {
                return;
            }
            DradeZa.Forms.AcroForm lAcroForm = lDoc.DocCatalog.AcroForm;
            if (lAcroForm == null)
            {
                return;
            }
            try
            {
                // The reset runs inside a document transaction. TransactionEnd is in finally, so
                // the transaction closes even if ResetAll throws, and in that case the view
                // refresh is skipped.
                lDoc.TransactionStart(Resources.StrResetForm, DocTransRebuildEnum.doc, null);
                lAcroForm.ResetAll();
            }
            finally
            {
                lDoc.TransactionEnd();
            }
            DoViewRefresh();
        }

        public void GoToPage()
        {
            DialogGoToPage lDialog = new DialogGoToPage();
            // Shown modally, so the call blocks until the dialog closes.
            lDialog.ShowDialog(ParentControl);
        }

        /// <summary>
        /// Decides through e.CancelLoad whether a protected document keeps loading. Documents that
        /// do not ask for a prompt load without a dialog.
        /// </summary>
        public void DocumentsOnPromptPassword(Document pDocument, Documents.PromptPasswordEventArgs e)
        {
            if (!pDocument.PromptForPassword)
            {
                e.CancelLoad = false;
                return;
            }
            Control lParentControl = Core.ParentControl;

            // caller is UI thread if this fails
            if (lParentControl.InvokeRequired)
            {
                // Invoke is synchronous, so when it returns, the UI-thread call has already set
                // CancelLoad on the same args object.
                lParentControl.Invoke(new HandlerDocumentPassword(DocumentsOnPromptPassword), new object[] { pDocument, e });
            }
            else
            {
                DialogInputBox lDialog;
                lDialog = new DialogInputBox(Resources.StrPassword);
                lDialog.Statement = Path.GetFileName(pDocument.FileName) + " " + Resources.StrIsProtectedPleaseEnterAPassword;
                lDialog.Prompt = Resources.StrPassword + Resources.StrColon;
                lDialog.UseSystemPasswordChar = true;
                lDialog.Image = Mirilix.Framework.Dialogs.Dialog.DialogBoxImageEnu.Warning;

                // Allows lgg attempts. For example, with lgg = 3, the third wrong password (i = 2)
                // cancels the load. If lgg is 0 or less, the loop is skipped and the load is
                // cancelled.
                for (int i = 0; i < lgg; i++)
                {
                    if (lDialog.ShowDialog(ParentControl) == DialogResult.OK)
                    {
                        if (!pDocument.Authenticate(lDialog.Value))
                        {
                            // The entry is selected so the next try replaces it, and the same
                            // dialog is shown again.
                            lDialog.SelectAll();
                            DoErrorMessage(Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                            if (i == lgg - 1)
                            {
                                e.CancelLoad = true;
                                return;
                            }
                        }
                        else
                        {
                            e.CancelLoad = false;
                            return;
                        }
                    }
                    else
                    {
                        // Dismissing the dialog cancels the load at once, without further
                        // attempts.
                        e.CancelLoad = true;
                        return;
                    }
                }
                e.CancelLoad = true;
                return;

            }
        }

        internal bool IsDocumentHandlerSet()
        {
            // Reports whether lhx is assigned; InvokeDocumentHandler calls lhx only then.
            return !(lhx is null);
        }

        internal bool QueryDocumentHandler(Document pDocument)
        {
            // The type test also fails when lhw is null, so an unset lhw gives false without being
            // called.
            return lhw is HandlerDocumentRetBool && lhw(pDocument) == true;
        }
        internal void InvokeDocumentHandler(Document pDocument)
        {
            if (IsDocumentHandlerSet())
            {
                lhx(pDocument);
            }
        }

        /// <summary>
        /// The dialog opens only after the input manager returns to its default interaction; if
        /// that returns false, nothing happens.
        /// </summary>
        public void ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab pTab)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            try
            {
                new DialogDocumentProperties
                {
                    Document = ActiveDocument,
                    CurrentTab = pTab
                }.ShowDialog(lij.ParentControl);
                // State and display are refreshed after the modal dialog closes, since its changes
                // may affect the view. Any exception, including one from the dialog, is reported
                // silently.
                RefreshActiveDocumentState();
                RefreshDisplay();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
        }

        public void ResetActiveAnnotation()
        {
            DocumentContext lDoc = ActiveDocumentContext;
            if (lDoc != null)
            {
                // Both the active and the focused annotation are cleared.
                lDoc.ActiveAnnotation = null;
                lDoc.ClearFocusedAnnotation();
            }
        }

        //sometimes we need to rebuild Annotations
        public void RebuildAnnotations(DocSecurityFlags pDocSecurtiyFlags)
        {
            // Only the canvas's current context is used; without one, nothing is rebuilt.
            DocumentContext lDocCtx = ActiveDocumentCanvas.DocumentContext;
            if (lDocCtx == null)
            {
                return;
            }
            List<Annotation> lAnnotations = lDocCtx.ActiveAnnotations;
            // Runs only when annotations are active and the security flags allow commenting.
            if (lAnnotations.Count > 0 && pDocSecurtiyFlags.CanComment)
            {
                try
                {
                    // All edits share one batch on the first annotation's document, and End is in
                    // finally so the batch closes even if a rebuild throws.
                    Core.BatchAnnotationManager.Begin(lAnnotations[0].Document, Resources.StrRebuildMarkups);
                    foreach (Annotation lAnnotation in lAnnotations)
                    {
                        lAnnotation.Edit();
                        lAnnotation.Rebuild();
                    }
                }
                finally
                {
                    Core.BatchAnnotationManager.End(lAnnotations[0].Document);
                }
            }
        }
    }
}
