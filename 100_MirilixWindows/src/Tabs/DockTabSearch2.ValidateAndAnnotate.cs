/*
 * Turns the checked or selected rows of the search results tree into edits on their documents.
 * ProcessAnnotateSearchResults walks each document node, filters its result rows by mode, checks
 * the document with a validation callback, and wraps the per-document work in a batch annotation
 * Begin/End while a callback annotates each result. ProcessCount records one center point per
 * result, keyed by page, into m_oActiveCountHash; EndProcessCount later turns those points into
 * grouped count annotations and clears the map. Text replacement stores the dialog choices in
 * fields, then runs ProcessReplaceTextHandler as a progress task that edits page by page, polls
 * m_bUserCancel (set by the cancel event) and sends tree and message updates to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Windows.BBEvents;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Search;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.UI.WinForms.Prefs;
using Mirilix.Windows.View;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Menus;
using DradeZa;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult.Text;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Core.Annotations;
using DradeZa.Annotations;
using DradeZa.Spaces;

using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Application.Rendering.VisualSearch;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Security;
using Mirilix.Revu.Types.Core.Enums;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Utilities.IO;
using BB.Common.Preferences;
using Mirilix.Windows.View.ResourceSwap;
using Mirilix.Core.RecentsDb;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// Turns the points gathered by ProcessCount into count annotations, one per point, page by
        /// page. The counts are grouped, given the user's subject and label overrides and a shared
        /// NumCounts, and optionally split into groups by space. Afterwards the point map is
        /// cleared and the count style is reported to analytics.
        /// </summary>
        void EndProcessCount()
        {
            // The default tool's data is the baseline, but m_sCountData wins whenever it is set,
            // because it is assigned second.
            AnnotationMeasureCount lToolDefault = Revu.Application.DefaultsManager.GetDefaultAnnotation("Measure.Count") as AnnotationMeasureCount;
            string lCountData = null;
            if (lToolDefault != null)
                lCountData = lToolDefault.GetData();
            if (m_sCountData != null)
                lCountData = m_sCountData;

            // Starts as the built-in circle and is overwritten by each page's first count, so
            // analytics sees the last page's style. With no pages it reports the built-in event.
            MeasureCountStyleEnum lCountStyle = MeasureCountStyleEnum.Built_In_Circle;
            foreach (Page lPage in m_oActiveCountHash.Keys)
            {
                List<Annotation> lList = new List<Annotation>();
                foreach (BBPointF lPoint in m_oActiveCountHash[lPage])
                {
                    // If Add returns something other than a count annotation, the cast gives null
                    // and that point is skipped, so lList can hold fewer entries than the page has
                    // points.
                    AnnotationMeasureCount lCount = lPage.Annotations.Add(AnnotationTypeEnu.MeasurementCount) as AnnotationMeasureCount;
                    if(lCountData != null)
                        lCount?.SetData(lCountData);
                    if (lCount != null)
                    {
                        lCount.Center = lPoint;
                        lCount.Rebuild();
                        lList.Add(lCount);
                    }
                }

                // The first created count on the page supplies the subject, label and style that
                // the page's counts inherit.
                AnnotationMeasureCount lFirstCount = lList[0] as AnnotationMeasureCount;
                if (lFirstCount != null)
                {
                    string lSubject = lFirstCount.Subject;
                    string lLabel = lFirstCount.Label;
                    lCountStyle = lFirstCount.CountStyle;

                    // Grouping is only done for two or more counts; a lone count stays ungrouped
                    // here.
                    if (lList.Count > 1)
                        Annotation.GroupAnnotations(lList);

                    // If the user is overriding properties, we need to change the group
                    // parent AND all subsequent AnnotationMeasureCount objects.
                    // Use those property values to modify the NumCounts property for 
                    // all the annotations.
                    // This is odd to handle for the user, because the user doesn't see
                    // or work with the actual objects as they add them, but this is how
                    // the batch action specifies things and we don't know until after
                    // we do this initial creation what overrides the user is performing.
                    // Though the reason this is even an issue is because the user could have
                    // changed things while the dialog is up and the dialog is still up 
                    // while we're creating things.
                    lFirstCount.Edit();

                    // For subject and label, the UseSubject and UseLabel flags on this model pick
                    // between the user's values and the ones captured from the first count.
                    IMeasurementCreationContextModel lUserModel = Redline.Core.RevuContextModel.MeasurementCreationContextModel;

                    lFirstCount.Subject = lUserModel.UseSubject ? lUserModel.Subject : lSubject;
                    lFirstCount.Label = lUserModel.UseLabel ? lUserModel.Label : lLabel;
                    // NumCounts is the total for the page, for example 5 points giving 5 counts,
                    // before any split by space.
                    lFirstCount.NumCounts = lList.Count;
                    lFirstCount.Rebuild();


                    List<List<Annotation>> gList = new List<List<Annotation>>();
                    // Dissolves the first grouping so the same annotations can be regrouped either
                    // per space or as one group below.
                    lList.Where(x => x.IsGroupedParent).ToList().ForEach(x =>
                    {
                        (x as AnnotationMarkup)?.UngroupAnnotations();
                    });

                    // With the preference on, counts are grouped by SpaceSource in order of first
                    // appearance. For example, 5 counts with 3 in one space and 2 in another give
                    // two groups with NumCounts 3 and 2. Otherwise the page has one group of 5.
                    if (APreferences.Keg.SplitCountBySpace)
                    {
                        // We need to group annotations based on their space first
                        gList = lList.GroupBy(x => x.SpaceSource).Select(g => g.ToList()).ToList();
                    }
                    else
                    {
                        gList.Add(lList);
                    }

                    foreach (var currentAnnotations in gList)
                    {
                        Annotation.GroupAnnotations(currentAnnotations);
                        // The first annotation of each group acts as the parent whose values the
                        // children copy.
                        lFirstCount = currentAnnotations[0] as AnnotationMeasureCount;
                        if (lFirstCount != null)
                        {
                            lFirstCount.Edit();
                            lFirstCount.Subject = lUserModel.UseSubject ? lUserModel.Subject : lSubject;
                            lFirstCount.Label = lUserModel.UseLabel ? lUserModel.Label : lLabel;
                            lFirstCount.NumCounts = currentAnnotations.Count;
                            // Children get the same total, subject and label, so every member of a
                            // group reports the group's count rather than the page total.
                            foreach (AnnotationMeasureCount child in lFirstCount.GetGroupChildren())
                            {
                                child.NumCounts = currentAnnotations.Count;
                                child.Subject = lFirstCount.Subject;
                                child.Label = lFirstCount.Label;
                            }
                            lFirstCount.Rebuild();
                        }
                    }
                }
                // Runs once per page, after that page's counts are built.
                Redline.Core.RebuildMarkupList(null);
            }
            // Emptying the map stops the next batch from adding these points again; it must happen
            // only after every page has been handled.
            m_oActiveCountHash.Clear();

            // Track count
            _analytics.EventTrack(AnalyticsCategory.Count, lCountStyle == MeasureCountStyleEnum.Custom ? "ApplyCustomCountToSearch" : "ApplyBuiltInCountToSearch");
        }

        /// <summary>
        /// Ignores a null result. Otherwise it creates the page's point list on first use and
        /// appends the center of the result's bounds; no annotation is created until
        /// EndProcessCount.
        /// </summary>
        void ProcessCount(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
        {
            if(pSearchResult == null)
                return;
            Page lPage = pSearchResult.Page;
            if (!m_oActiveCountHash.TryGetValue(lPage, out var lPageList))
            {
                lPageList = new List<BBPointF>();
                m_oActiveCountHash[lPage] = lPageList;
            }

            // Only the center of the bounds is kept; the rectangle's size is not used for the
            // count.
            BBPointF lCenter = GraphicUtil.FindCenter(pRect);
            lPageList.Add(lCenter);
        }

        /// <summary>
        /// If the document can be saved and edited Remotely.  Either Edit or SaveRemote should work 
        /// since one overrides the other
        /// </summary>
        /// <param name="pDoc"></param>
        /// <returns>True if it passed security checks for document editing</returns>
        public bool ValidateDocumentEdit(Document pDoc)
        {
            // Both flags must be set; a document that allows editing but not remote saving fails.
            DocSecurityFlags lFlags = pDoc.DocSecurityFlags;
            return (lFlags.CanEdit && lFlags.CanSaveRemote);
        }

        public bool ValidateDocumentComment(Document pDoc)
        {
            // Only the comment permission is checked, so documents that deny editing can still
            // pass.
            return pDoc.DocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Returns the document of the first document node, in tree order, that has a row matching
        /// the mode, or null when none does. A mode other than Checked or Selected matches no row.
        /// </summary>
        public Document GetFirstDocToAnnotate(ProcessModeEnum pProcessMode)
        {
            foreach (TLNode lDocNode in _parentNode.Children)
            {
                SearchManager.SearchResultDoc lSearchDoc = lDocNode.Tag as SearchManager.SearchResultDoc;

                foreach (TLNode lNode in lDocNode.Children)
                {
                    switch (pProcessMode)
                    {
                        case ProcessModeEnum.Checked:
                            // The check box state lives on the column 0 sub item of each result
                            // row.
                            if (((TLSubItemSearchResult) lNode.GetSubItem(0)).Checked)
                                {
                                    return lSearchDoc.Document;
                                }
                            break;
                        case ProcessModeEnum.Selected:
                            if (tlView.SelectedNodes.Contains(lNode))
                            {
                                return lSearchDoc.Document;
                            }
                            break;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Convenience overload that passes no per-document begin or end callbacks.
        /// </summary>
        public void ProcessAnnotateSearchResults(ProcessModeEnum pProcessMode, ProcessAnnotateHandler pAnnotateHandler,
                           ValidateDocumentHandler pValidateHandler, string pTransactionText, string transactionImageName, out List<Document> pProcessDocuments)
        {
            ProcessAnnotateSearchResults(pProcessMode, null, null, pAnnotateHandler, pValidateHandler, pTransactionText,
                transactionImageName, out pProcessDocuments);
        }

        /// <summary>
        /// For each document with matching rows: validate it, activate it, open a batch, preload
        /// page annotations and call the annotate handler per result, then close the batch.
        /// Rejected documents are listed in one error message at the end. The documents that were
        /// processed are returned through pProcessDocuments and refreshed together.
        /// </summary>
        public void ProcessAnnotateSearchResults(ProcessModeEnum pProcessMode, Handler pOnDocBegin, Handler pOnDocEnd, 
            ProcessAnnotateHandler pAnnotateHandler, ValidateDocumentHandler pValidateHandler, string pTransactionText, 
            string transactionImageName, out List<Document> pProcessDocuments)
        {
            // Holds the display names of documents the validator rejected, for a single error
            // message after the loop.
            List<string> lFileName = new List<string>();
            pProcessDocuments = new List<Document>();

            //Loop over all documents;
            foreach (TLNode lDocNode in _parentNode.Children)
            {
                Document lDoc = (lDocNode.Tag as SearchManager.SearchResultDoc).Document;

                // True only until the first result of this document is handed to the handler; it
                // is reset for each document.
                bool lFirstAnnotation = true;

                #region Filter nodes, by the processing mode

                // Rows are collected first so a document with no matching rows is skipped before
                // any validation, activation or batch.
                List<TLNode> lProcessingNodes = new List<TLNode>();

                foreach (TLNode lNode in lDocNode.Children)
                {
                    switch (pProcessMode)
                    {
                        case ProcessModeEnum.Checked:
                            if (((TLSubItemSearchResult) lNode.GetSubItem(0)).Checked)
                                lProcessingNodes.Add(lNode);
                            break;
                        case ProcessModeEnum.Selected:
                            if (tlView.SelectedNodes.Contains(lNode))
                                lProcessingNodes.Add(lNode);
                            break;
                    }
                }

                #endregion

                //If there are processable nodes
                if (lProcessingNodes.Count <= 0)
                    continue;

                #region Make Sure the document is editable

                // A rejected document is recorded by its column 0 text and skipped before
                // activation or batch.
                if (!pValidateHandler(lDoc)) //can't save and can't edit remote doc
                {
                    lFileName.Add(lDocNode.GetSubItem(0).ToString());
                    continue;
                }

                // Only documents that passed validation are returned and later refreshed.
                pProcessDocuments.Add(lDoc);

                #endregion

                //try to activate the new document.
                m_oSearchManager.TryActivateNewDocument(lDoc);

                #region Process Each Node


                try
                {
                    // Begin comes first in the try, so the finally block ends the batch even when
                    // the begin callback or a handler throws.
                    Redline.Core.BatchAnnotationManager.Begin(lDoc, pTransactionText, null);

                    if (pOnDocBegin != null)
                        pOnDocBegin();

                    foreach (TLNode lNode in lProcessingNodes)
                    {
                        // Text results are tried first, then visual results; a row that is neither
                        // is skipped and leaves the first flag unchanged.
                        PDFTextResult lResult = ((lNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult) as PDFTextResult;
                        if (lResult != null)
                        {
                            // A text result with no selection metrics is skipped and does not
                            // clear the first flag.
                            List<PDFTextSelectionMetric> lHighLightMetrics = GetResultMetrics(lResult);

                            if (lHighLightMetrics.Count > 0)
                            {
                                //we want to preloaded annotations on this page so we don't clobber annots when we commit
                                lResult.Page.Annotations.Load(false, true);

                                // A null handler is allowed; the pages are still preloaded and the
                                // flag still advances.
                                if (pAnnotateHandler != null)
                                    pAnnotateHandler(lResult, lHighLightMetrics, lResult.GetBounds(), lFirstAnnotation);

                                lFirstAnnotation = false;
                            }
                        }
                        else
                        {
                            // Visual results have no text metrics, so the handler gets null for
                            // them.
                            VisualSearchResult visualSearchResult = ((lNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult) as VisualSearchResult;
                            if (visualSearchResult != null)
                            {
                                //we want to preloaded annotations on this page so we don't clobber annots when we commit
                                visualSearchResult.Page.Annotations.Load(false, true);

                                if (pAnnotateHandler != null)
                                    pAnnotateHandler(visualSearchResult, null, visualSearchResult.GetBounds(), lFirstAnnotation);

                                lFirstAnnotation = false;
                            }
                        }


                    }

                }
                finally
                {
                    // The end callback runs before the batch closes, so its changes fall inside
                    // the batch.
                    if (pOnDocEnd != null)
                        pOnDocEnd();

                    // The named overload of End is used only when an image name was given.
                    if (transactionImageName != null) Redline.Core.BatchAnnotationManager.End(lDoc, pTransactionText, transactionImageName);
                    else Redline.Core.BatchAnnotationManager.End(lDoc);
                }

                #endregion
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(pProcessDocuments, GraphicsUtil.RefreshFlags.Overlays);

            // BuildMessage returns null for an empty list, so the error appears only when some
            // document was rejected.
            string lMessage = BuildMessage(lFileName, CoreLoc.Translated.ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity);

            if (lMessage != null)
                Redline.Core.GetInvoker().Invoke(new HandlerString(_messageManager.DoErrorMessage), lMessage);
        }

        /// <summary>
        /// Shows the replace dialog and, on OK, saves its choices in fields and runs
        /// ProcessReplaceTextHandler under a progress dialog. The event hooks, the suppression of
        /// obsolete checking and the default interaction are restored whatever the outcome.
        /// </summary>
        void ProcessReplaceTextSearchResults(ProcessModeEnum pProcessMode)
        {
            DialogSearchAndReplace lReplaceDialog = new DialogSearchAndReplace(m_sSearchTerms, _messageManager);
            
            if (lReplaceDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
            {
                // These fields carry the dialog's choices to the handler, which runs as the
                // progress task and takes no such arguments.
                m_sReplaceText = lReplaceDialog.ReplacementText;
                // A null fallback font means a character that cannot be inserted stops the
                // replacement for that result.
                m_oFallbackFont = lReplaceDialog.FontMode == DialogSearchAndReplace.FontReplaceModeEnum.Use
                    ? lReplaceDialog.FallbackFont
                    : null;
                                
                m_oReplaceProcessMode = pProcessMode;

                // Reset before each run so that a cancel from an earlier run does not stop this
                // one at once.
                m_bUserCancel = false;

                m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrReplacingText, true, 0, 100);

                m_oDialogProgress.OnProgressProcess += ProcessReplaceTextHandler;
                m_oDialogProgress.OnProgressCancel += dp_OnProgressCancel;

                try
                {
                    m_oSearchManager.SuppressObsoleteChecking = true;

                    m_oDialogProgress.RunProgressTask(false);
                }
                finally
                {
                    // Unhooking in the finally block keeps handlers from piling up on repeated
                    // runs.
                    m_oDialogProgress.OnProgressProcess -= ProcessReplaceTextHandler;
                    m_oDialogProgress.OnProgressCancel -= dp_OnProgressCancel;
                    m_oDialogProgress = null;

                    m_oSearchManager.SuppressObsoleteChecking = false;

                    _inputManager.SetDefaultInteraction();
                }

            }
        }

        /// <summary>
        /// Gathers the matching rows per document, then edits each editable document in its own
        /// transaction, page batch by page batch, updating progress. Finished rows are removed
        /// unless cancelled. Afterwards it refreshes the touched documents and reports security and
        /// font problems on the main thread.
        /// </summary>
        void ProcessReplaceTextHandler(DialogProgressViewModel pDialogProgress)
        {
            List<string> lNoChangeFileName = new List<string>();
            List<string> lFallbackFontFileName = new List<string>();
            List<Document> lProcessDocuments = new List<Document>();
            // Maps each document to its matching rows, so the second pass can work document by
            // document.
            Dictionary<Document, List<TLNode>> lToProcess = new Dictionary<Document, List<TLNode>>();
            List<Document> lFinalRefresh = new List<Document>();

            //build hash of local TLNode's to process
            foreach (TLNode lDocNode in _parentNode.Children)
            {
                Document lDoc = (lDocNode.Tag as SearchManager.SearchResultDoc).Document;

                List<TLNode> lProcessingNodes = new List<TLNode>();

                foreach (TLNode lNode in lDocNode.Children)
                {
                    switch (m_oReplaceProcessMode)
                    {
                        case ProcessModeEnum.Checked:
                            if (((TLSubItemSearchResult)lNode.GetSubItem(0)).Checked)
                                lProcessingNodes.Add(lNode);
                            break;
                        case ProcessModeEnum.Selected:
                            if (tlView.SelectedNodes.Contains(lNode))
                                lProcessingNodes.Add(lNode);
                            break;
                    }

                }

                if (lProcessingNodes.Count > 0)
                {
                    lProcessDocuments.Add(lDoc);
                    lToProcess[lDoc] = lProcessingNodes;
                }

            }

            // Progress is split evenly: each document gets 1/N and each of its pages a share of
            // that. For example, with 2 documents and a 10-page second document, lDocPercent is
            // 0.5 and lPagePercent 0.05. After page index 3 with one document done, progress is
            // 0.5 + 4 × 0.05 = 0.7.
            float lDocCount = lProcessDocuments.Count;
            float lDocPercent = 1f / lDocCount;
            int lDocsProcessed = 0;

            foreach (Document lDoc in lProcessDocuments)
            {
                if (m_bUserCancel)
                    break;

                float lPageCount = lDoc.DocCatalog.Pages.Count;
                float lPagePercent = lDocPercent / lPageCount;
                string lDocFileName = lDoc.FileName;

                List<TLNode> lProcessingNodes = lToProcess[lDoc];

                // Only CanEdit is checked here; documents without it are named in the security
                // error.
                if (!lDoc.DocSecurityFlags.CanEdit) //can't save and can't edit remote doc
                    lNoChangeFileName.Add(lDocFileName);
                else
                {
                    //try to activate the new document.
                    m_oSearchManager.TryActivateNewDocument(lDoc);

                    lFinalRefresh.Add(lDoc);

                    #region Process Each Node

                    bool lCancelled = false;
                    try
                    {
                        // All of a document's edits share one transaction, so a cancel can roll
                        // back the whole document.
                        lDoc.TransactionStart(CoreLoc.Translated.StrEditText, DocTransRebuildEnum.Grid);
                        Page lCurrentPage = null;

                        // Consecutive results on the same page are buffered and edited in one
                        // pass. If a page appears again after another page, it gets a second pass.
                        List<PDFTextResult> lPageResults = new List<PDFTextResult>();

                        foreach (TLNode lNode in lProcessingNodes)
                        {
                            if (m_bUserCancel)
                                break;

                            PDFTextResult lResult = ((lNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult) as PDFTextResult;
                            if (lResult != null)
                            {
                                Page lPage = ((APDFSearchResult)lResult).Page;

                                //multiple results on the same page, try to edit them all at a time.
                                if (lPage != lCurrentPage)
                                {
                                    if (lPageResults.Count > 0)
                                    {
                                        // A false return marks the file for the font licensing
                                        // warning; the Contains check keeps each file listed once.
                                        if (!ProcessReplaceTextSearchResultsPage(lCurrentPage, lPageResults, m_sReplaceText) && !lFallbackFontFileName.Contains(lDocFileName))
                                            lFallbackFontFileName.Add(lDocFileName);

                                        // Progress moves to the end of the page just flushed,
                                        // using its zero-based index plus one.
                                        if (lCurrentPage != null)
                                            m_oDialogProgress.Progress = lDocPercent * lDocsProcessed + (lCurrentPage.Index + 1) * lPagePercent;
                                    }

                                    // The buffer starts over for the new page.
                                    lPageResults.Clear();
                                    lCurrentPage = lPage;
                                }

                                lPageResults.Add(lResult);
                            }
                        }

                        //don't forget to proccess the last batch!
                        if (lPageResults.Count > 0)
                        {
                            // The last page's buffer is never flushed inside the loop, so it is
                            // flushed here.
                            if (!ProcessReplaceTextSearchResultsPage(lCurrentPage, lPageResults, m_sReplaceText) && !lFallbackFontFileName.Contains(lDocFileName))
                                lFallbackFontFileName.Add(lDocFileName);

                            if (lCurrentPage != null)
                                m_oDialogProgress.Progress = lDocPercent * lDocsProcessed + (lCurrentPage.Index + 1) * lPagePercent;
                        }

                    }
                    finally
                    {
                        // The cancel flag is read once here. A cancel rolls back the transaction
                        // through the main-thread invoker; otherwise the edits are committed.
                        lCancelled = m_bUserCancel;
                        if (lCancelled)
                            lDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                        else
                            lDoc.TransactionEnd();
                    }

                    #endregion

                    //Remove Results
                    if (!lCancelled)
                        tlView.Invoke(new RemoveProcssedNodesHandler(RemoveProcessedNodes), lProcessingNodes); //can't edit form the backgroud thread

                    // Only editable documents advance this counter, so skipped documents do not
                    // move the progress bar.
                    lDocsProcessed++;

                    // Snaps progress to the document boundary, which covers pages after the last
                    // page that had results.
                    m_oDialogProgress.Progress = lDocPercent * lDocsProcessed; //ensure we roll it over
                }
            }
            
            #region We got to make sure we show this messages on the GUI thread
            
            // Refreshes, tree rebuilds and messages are all sent through the invoker because this
            // handler runs as the progress task.
            IMainThreadInvoker lInvoker = Redline.Core.GetInvoker();
            
            foreach (Document lDoc in lFinalRefresh)
            {
                lInvoker.Invoke(new HandlerDocumentBool(Redline.Core.RefreshDocumentAndTabs), lDoc, false);
            }
            
            // Rebuilds the tree's locations once, after all documents, rather than per document.
            lInvoker.Invoke(new HandlerBool(tlView.RebuildLocations), true);
            
            string lNoChangeMessage = BuildMessage(lNoChangeFileName, CoreLoc.Translated.ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity);
            if (lNoChangeMessage != null)
                lInvoker.Invoke(new HandlerString(_messageManager.DoErrorMessage), lNoChangeMessage);
            
            // Documents where some text could not be inserted get a warning rather than an error.
            string lFallbackFontMessage = BuildMessage(lFallbackFontFileName, CoreLoc.Translated.WarnStrFollowingCouldNotProcessedDueToFontLicensing);
            if (lFallbackFontMessage != null)
                lInvoker.Invoke(new HandlerString(_messageManager.DoWarningMessage), lFallbackFontMessage);
            #endregion
        }

        /// <summary>
        /// Called on the tree's thread through tlView.Invoke. For each row it removes the text
        /// result from the search manager and the row from its parent, then redraws once.
        /// </summary>
        void RemoveProcessedNodes(List<TLNode> pNodes)
        {
            foreach (TLNode lNode in pNodes)
            {
                PDFTextResult lResult = ((lNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult) as PDFTextResult;

                m_oSearchManager.RemoveResult(lResult);

                TLTree lParent = lNode.Parent as TLTree;
                if (lParent != null)
                {
                    lParent.RemoveChild(lNode);
                }
            }
            tlView.Invalidate();
        }

        /// <summary>
        /// Only sets the flag. The replace loop checks it between documents and between rows, so
        /// the page being edited finishes before the transaction is rolled back.
        /// </summary>
        void dp_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            m_bUserCancel = true;
        }

        /// <summary>
        /// Replaces each match on the page by inserting the new characters at the match's first
        /// character and then deleting the matched characters. It returns false if a character
        /// could not be inserted and no fallback font was set, or if an exception occurred;
        /// otherwise true.
        /// </summary>
        bool ProcessReplaceTextSearchResultsPage(Page pPage, List<PDFTextResult> pPageResults, string pNewText)
        {
            try
            {
                bool lUsedFallbackFont = true;

                // The page's edit session is closed in the outer finally block, even when editing
                // throws.
                PDFTextData lTextData = pPage.BeginEditText();

                try
                {
                    foreach (PDFTextResult lResult in pPageResults)
                    {
                        // Results with an empty match are skipped.
                        if (lResult.Match.Count > 0)
                        {
                            bool lAnyEdit = false;
                            PDFTextChar lInsertPoint = lResult.Match[0];

                            BBRectangleF lBounds;     //Don't care, we use getbounds after
                            foreach (char lChar in pNewText)
                            {
                                //Check for success
                                if (lTextData.InsertCharacter(lInsertPoint, lChar, false, null, true, out lBounds) ==
                                    null)
                                {
                                    //If fallback exists use it
                                    if (m_oFallbackFont != null)
                                    {
                                        // The retry with the fallback font is not checked, and it
                                        // counts as an edit.
                                        lTextData.InsertCharacter(lInsertPoint, lChar, false, m_oFallbackFont, true,
                                            out lBounds);
                                        lAnyEdit = true;
                                        continue;
                                    }

                                    // Without a fallback, insertion stops for this result only and
                                    // the page is marked as failed. For example, replacing with
                                    // "abc" where 'b' fails leaves "a" inserted, and the old match
                                    // is still deleted.
                                    lUsedFallbackFont = false;
                                    break;
                                }

                                lAnyEdit = true;
                            }

                            // The match is deleted only if at least one character was inserted. If
                            // the first character fails, or the replacement text is empty, the
                            // original text stays.
                            if (lAnyEdit)
                            {
                                foreach (PDFTextChar oChar in lResult.Match)
                                {
                                    lTextData.DeleteCharacter(oChar, true, out lBounds);
                                }
                            }
                        }
                    }
                }

                catch (Exception lEx)
                {
                    // An exception ends work on the remaining results of this page, and the page
                    // is reported as failed.
                    PDFUtil.Report.Err(lEx);
                    lUsedFallbackFont = false;
                }

                return lUsedFallbackFont;
            }
            finally
            {
                // EndEditText is run on the main thread through the invoker.
                Redline.Core.GetInvoker().Invoke((HandlerInt)pPage.EndEditText, -1);
            }
        }

        /// <summary>
        /// Returns the message followed by CRLF and the file names joined by CRLF, with no trailing
        /// break, or null when the list is empty. For example, two files a.pdf and b.pdf give
        /// message, CRLF, a.pdf, CRLF, b.pdf.
        /// </summary>
        string BuildMessage(List<string> pFiles, string pMessage)
        {
            int lCount = pFiles.Count;
            if (lCount > 0)
            {
                StringBuilder lSB = new StringBuilder();

                lSB.Append(pMessage);
                lSB.Append("\r\n");

                for (int i = 0; i < lCount; i++)
                {
                    lSB.Append(pFiles[i]);

                    if (i < lCount - 1)
                        lSB.Append("\r\n");

                }

                return lSB.ToString();
            }

            return null;
        }

        /// <summary>
        /// Clears the selection on every character, selects only the match, reads the metrics, then
        /// clears the selection again. The text data is left with nothing selected.
        /// </summary>
        List<PDFTextSelectionMetric> GetResultMetrics(PDFTextResult pResult)
        {
            PDFTextData lData = pResult.TextData;

            //Clear current state.
            for (PDFTextChar lChar = lData.First; lChar != null; lChar = lChar.Next)
                lChar.Selected = false;

            foreach (PDFTextChar lChar in pResult.Match)
                lChar.Selected = true;

            List<PDFTextSelectionMetric> lMetrics = lData.GetSelectedTextMetrics();

            foreach (PDFTextChar lChar in pResult.Match)
                lChar.Selected = false;

            lData.ClearTextSelectedFlag();

            return lMetrics;
        }

        /// <summary>
        /// Uses the same select, read and clear sequence as GetResultMetrics, but returns the
        /// selected text instead of metrics.
        /// </summary>
        string GetResultText(PDFTextResult pResult)
        {
            PDFTextData lData = pResult.TextData;

            //Clear current state.
            for (PDFTextChar lChar = lData.First; lChar != null; lChar = lChar.Next)
                lChar.Selected = false;

            foreach (PDFTextChar lChar in pResult.Match)
                lChar.Selected = true;

            string lText = lData.GetSelectedText();

            foreach (PDFTextChar lChar in pResult.Match)
                lChar.Selected = false;

            lData.ClearTextSelectedFlag();

            return lText;
        }

        #region File Name / Open

        /// <summary>
        /// Resolves pPath against the directory of the document's base file, or the current
        /// directory if that directory is empty or cannot be found. With pRelative set it returns a
        /// relative path. If that fails it shows an error, reports it and returns the full path
        /// instead. Otherwise it returns the full path.
        /// </summary>
        internal static string ProcessRelative(Document pDoc, bool pRelative, string pPath, IShowMessage messageManager)
        {
            string lBase = null;
            try
            {
                lBase = Path.GetDirectoryName(pDoc.BaseFileName);
                if (string.IsNullOrEmpty(lBase))
                    lBase = Directory.GetCurrentDirectory();
            }
            catch (Exception)
            {
                lBase = Directory.GetCurrentDirectory();
            }

            string lFileName;
            if (pRelative)
            {
                try
                {
                    lFileName = Win32Util.GetRelativePath(lBase, pPath);
                }
                catch (Exception lEx)
                {
                    messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSpecifiedPathCannotBeMadeRelative);
                    PDFUtil.Report.Err(lEx);

                    lFileName = Win32Util.GetFullPath(lBase, pPath);
                }
            }
            else
                return Win32Util.GetFullPath(lBase, pPath);

            return lFileName;
        }

        #endregion

        #region ICollapsePanelContainer

        /// <summary>
        /// Draws the panel background only in the headers.
        /// </summary>
        public bool BackgroundInHeadersOnly => true;

        /// <summary>
        /// Content starts below the tool strip, or at 0 when the tool strip is null.
        /// </summary>
        public int TopOffset => toolStrip?.Bottom ?? 0;

        /// <summary>
        /// Headers get no extra offset.
        /// </summary>
        public int GetHeaderOffset(CollapsePanel pCollapsePanel)
        {
            return 0;
        }

        #endregion

        /// <summary>
        /// Only checking the box resets the sensitivity; unchecking leaves the track bar as it is.
        /// </summary>
        void checkBoxVisualSearch2_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxVisualSearch2.Checked)
            {
                trackBarSensitivity.Value = 1; // recommended sensitivity
            }
        }

        /// <summary>
        /// Does nothing without an active document context. When the visual search document is the
        /// active one, it replaces the page's generic selections with the stored search rectangle
        /// and jumps to it.
        /// </summary>
        private void panelVisualPreview_MouseClick(object sender, MouseEventArgs e)
        {
            var lContext = Redline.Core.ActiveDocumentContext;
            if (lContext == null)
                return;

            if (m_oVisualSearchDocument == Redline.Core.ActiveDocument)
            {
                m_oVisualSearchPage.ClearGenericSelections();
                m_oVisualSearchPage.AddGenericSelection(m_rVisualSearchRect);
                lContext.JumpToRectangle(m_oVisualSearchPage, m_rVisualSearchRect, true, true);
            }
        }
    }
}
