/*
 * Receives events from a search manager and from the open documents, and turns them into updates
 * of a results tree, a status label and an actions menu on a search tab. Worker-thread handlers
 * pass their arguments through Invoke to stub methods, which add document and result nodes under
 * _parentNode, remove obsolete results, and format progress, cancel or completion text. The stubs
 * share m_iCount as the running result total and m_oLastSearchedDoc as the document node that
 * takes the next batch, while m_oSearchManager.Results supplies the document count in the
 * completed status. Document close or rebuild events and annotation deletions prune the matching
 * result nodes. Checkbox and selection handlers keep the header checkbox, the thumbnails page
 * selection and the actions menu in step with the tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;

using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI;

using Mirilix.FeatureFlags.Core;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Security;

using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using TLView = Mirilix.Utilities.GUI.TreeListView;

// Studio
using Mirilix.Studio.Client;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using static Mirilix.Windows.UI.WinForms.Controls.BBTextBox;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using AnnEventItem = Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem;
    using AnnEventEnum = Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum;
    using ICollapsePanelContainer = Mirilix.Windows.UI.WinForms.Controls.ICollapsePanelContainer;
    using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;
    using TLTree = Mirilix.Utilities.GUI.TreeListView.TLTree;
    using TLSubItemTextbox = Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox;
    using TLSubItemCheckbox = Mirilix.Utilities.GUI.TreeListView.TLSubItemCheckbox;
    using AnnotationImages = Mirilix.Framework.Support.Annotations.AnnotationImages;

    public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
    {
        #region Methods

        #region Search Thread Delegation

        /// <summary>
        /// Runs on the UI thread and adds one batch of results for one document. Only the slice
        /// from pStartPos for pCount items is added; for example, pStartPos 10 and pCount 5 add
        /// pSearchResults[10] to pSearchResults[14]. pIsFirst marks the batch that also forces a
        /// full page redraw.
        /// </summary>
        private void OnSearchResultsStub(SearchManager.SearchResultDoc pResult, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, Boolean pIsFirst)
        {
            // An empty batch changes nothing: no document node is created and m_oLastSearchedDoc
            // keeps its value.
            if (pCount == 0)
            {
                return;
            }

            TLNode tlDocNode;
            Boolean bAddDoc = false;
            // A new SearchResultDoc starts a new document node. A repeat of the last one appends
            // to the node made earlier, so this relies on batches for the same document arriving
            // one after another.
            if (m_oLastSearchedDoc != pResult)
            {
                bAddDoc = true;

                tlDocNode = new TLView.TLNode();
                tlDocNode.Tag = pResult;
                // The shown name is the file name wrapped in single quotes. For a
                // StudioRemoteDocument, the document's own FileName is used instead of the
                // result's.
                String sFileName = Path.GetFileName(pResult.FileName);

                DradeZa.Document pDoc = pResult.Document;
                if (pDoc.RemoteDocument is DradeZa.Remote.StudioRemoteDocument)
                {
                    sFileName = Path.GetFileName(pDoc.FileName);
                }
                //For subfolder results, give the file name more context by including a relative path
                if (comboBoxSearchIn.SelectedItem == FOLDER_ITEM && checkBoxIncludeSubFolders.Checked)
                {
                    // The comparison ignores case, so "C:\Proj" and "c:\proj" count as the search
                    // root and keep the bare name. Files deeper down are prefixed with the
                    // relative path: if GetRelativePath gives "Sub", the name becomes
                    // "Sub\plan.pdf".
                    String originalFolder = textBoxFolder.Text;
                    String currentFolder = Path.GetDirectoryName(pDoc.BaseFileName);
                    if(String.Compare(originalFolder, currentFolder, true) != 0 && !String.IsNullOrEmpty(currentFolder))
                    {
                        String relativePath = Win32Util.GetRelativePath(originalFolder, currentFolder);
                        StringBuilder narrativeExplanation = new StringBuilder();
                        narrativeExplanation.Append(relativePath);
                        narrativeExplanation.Append('\\');
                        narrativeExplanation.Append(sFileName);
                        sFileName = narrativeExplanation.ToString();
                    }
                }
                tlDocNode.AddSubItem(new TLView.TLSubItemTextbox('\'' + sFileName + '\'', false));
                // Remembered so the next batch for the same document reaches the else branch
                // below.
                m_oLastSearchedDoc = pResult;
            }
            else
            {
                // Reuses the last child of the first root node, which is the document node created
                // for the previous batch.
                tlDocNode = tlView.Nodes[0].Children[tlView.Nodes[0].Children.Count - 1];
            }

            // The running total is shown by UpdateStatus while in progress and at completion.
            m_iCount += pCount;

            tlDocNode.DrawsHierarchy = true;
            // Each result gets its own child node holding a TLSubItemSearchResult, which is what
            // the selection, context menu and delete handlers later read through GetSubItem(0).
            for (Int32 i = pStartPos; i < pStartPos + pCount; i++)
            {
                APDFSearchResult pSearchResult = pSearchResults[i];
                TLNode tlResultNode = new TLView.TLNode();
                tlResultNode.AddSubItem(new TLSubItemSearchResult(false, pSearchResult));
                tlDocNode.AddChild(tlResultNode);
                tlResultNode.DrawsHierarchy = true;
            }
            // Must check after items are added in order to get the correct checked state.
            tlView.OnSubItemCheckBoxCheckChanged -= tlView_OnSubItemCheckBoxCheckChanged;
            // Removing before adding leaves exactly one subscription, however many batches arrive.
            tlView.OnSubItemCheckBoxCheckChanged += tlView_OnSubItemCheckBoxCheckChanged;

            // A new document node is attached to _parentNode only after its result children exist.
            if (bAddDoc)
            {
                _parentNode.AddChild(tlDocNode);
            }

            // Rebuild locations so that we get immediate highlights.
            tlView.RebuildLocations(true);

            // Redraw the pages so we get immediate highlights.
            if (pIsFirst)
            {
                // Both the application display and this tab are refreshed, but only for the first
                // batch. Later batches rely on RebuildLocations alone.
                Redline.Core.RefreshDisplay();
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Handle the check state change event on tlSubItemCheckbox
        /// to check or uncheck the main header checkbox.
        /// </summary>
        /// <param name="pCheckBox">Checkbox that got checked</param>
        private void tlView_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            // The header checkbox is written only when its state differs, so it is checked exactly
            // when every result is checked.
            var areAllChecked = this.AreAllResultsChecked;
            if (toolStripCheckBox.Checked != areAllChecked)
            {
                   toolStripCheckBox.Checked = areAllChecked;
            }
        }

        /// <summary>
        /// Adds Studio search results as separate top-level trees through AddManualNode, each with
        /// a quoted header and a single result child, rather than under _parentNode.
        /// </summary>
        private void OnStudioSearchResultsStub(List<APDFSearchResult> pSearchResults, Int32 pDocumentsSearched)
        {
            foreach (APDFSearchResult pSearchResult in pSearchResults)
            {
                TLTree tlResultTree = new TLTree();
                tlResultTree.AddSubItem(new TLSubItemTextbox('\'' + pSearchResult.ResultString + '\'', false));

                TLNode tlResultNode = new TLView.TLNode();
                tlResultNode.DrawsHierarchy = true;
                tlResultNode.AddSubItem(new TLSubItemSearchResult(false, pSearchResult));
                tlResultTree.AddChild(tlResultNode);
                tlView.AddManualNode(tlResultTree);
            }

            // Rebuild locations so that we get immediate highlights.
            tlView.RebuildLocations(true);

            // Update our results count.
            m_iCount += pSearchResults.Count;

            // Update our documents searched count.
            for (Int32 i = 0; i < pDocumentsSearched; i++)
            {
                // Adds one placeholder SearchResultDoc with an empty name for each document
                // searched, so that Results.Count in the completed status counts Studio documents
                // too.
                m_oSearchManager.Results.Add(new SearchManager.SearchResultDoc(""));
            }
        }

        /// <summary>
        /// Remove the obsolete result
        /// </summary>
        private void m_oSearchManager_OnSearchResultObsolete(APDFSearchResult pSearchResult, Int32 pIndex)
        {
            // Called off the UI thread. Invoke blocks the caller until the stub has run, and
            // nothing is removed if the tree has no window handle yet.
            if (tlView.IsHandleCreated)
            {
                tlView.Invoke(new SearchManager.SearchResultHandler(OnSearchResultObsoleteStub), pSearchResult, pIndex);
            }
        }
        private void OnSearchResultObsoleteStub(APDFSearchResult pSearchResult, Int32 pIndex)
        {
            // Every document node whose SearchResultDoc holds the result's document loses its
            // child at pIndex. An index at or beyond the child count is skipped.
            DradeZa.Document pDocument = pSearchResult.Page.Document;
            foreach (TLView.TLNode tlDocNode in _parentNode.Children)
            {
                if ((tlDocNode.Tag as SearchManager.SearchResultDoc).Document == pDocument)
                {
                    if(pIndex < tlDocNode.ChildCount)
                    {
                        TLNode tlResultNode = tlDocNode.Children[pIndex];
                        tlDocNode.RemoveChild(tlResultNode);
                    }
                }
            }
        }

        /// <summary>
        /// Only switches the status label to the searching text, through Invoke on the tab.
        /// </summary>
        private void m_oSearchManager_OnStudioSearchBegin()
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchHandler(m_oSearchManager_OnStudioSearchStub));
            }
        }
        private void m_oSearchManager_OnStudioSearchStub()
        {
            labelStatus.Text = CoreLoc.Translated.StrSearchDot3X;
        }

        /// <summary>
        /// Runs once after obsolete results are removed. It rebuilds highlight locations on the
        /// tree's thread and then refreshes the tab, each only if its handle exists.
        /// </summary>
        private void m_oSearchManager_OnSearchResultObsoleteComplete()
        {
            if (tlView.IsHandleCreated)
            {
                tlView.Invoke(new HandlerBool(tlView.RebuildLocations), true);
            }

            if (this.IsHandleCreated)
            {
                this.Invoke(new Handler(RefreshDisplay));
            }
        }

        /// <summary>
        /// Handle the end of the search
        /// </summary>
        private void m_oSearchManager_OnSearchComplete()
        {
            // The completion and cancel stubs both restore the search button caption, show the
            // final count and re-enable the controls through ProcessEnabled(true). They differ
            // only in the status message.
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchHandler(OnSearchCompleteStub));
            }
        }
        private void OnSearchCompleteStub()
        {
            buttonSearch.Text = CoreLoc.Translated.StrAutoCompleteCategorySearch;
            UpdateStatus(StatusEnum.Completed, null, 0, m_iCount);
            ProcessEnabled(true);
        }

        private void m_oSearchManager_OnSearchCancel()
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchHandler(OnSearchCancelStub));
            }
        }
        private void OnSearchCancelStub()
        {
            buttonSearch.Text = CoreLoc.Translated.StrAutoCompleteCategorySearch;
            UpdateStatus(StatusEnum.Cancelled, null, 0, m_iCount);
            ProcessEnabled(true);
        }

        private void m_oSearchManager_OnProgressUpdateSnippetGeneration(DradeZa.Document pDocument, Int32 index, Int32 total)
        {
            if (this.IsHandleCreated)
            {
                // Marshals the progress of snippet generation to the UI thread with the same
                // handle check as the other handlers.
                this.Invoke(new SearchManager.SearchProgressHandlerSnippetGeneration(OnProgressUpdateSnippetGenerationStub), pDocument, index, total);
            }
        }

        /// <summary>
        /// Update the UI when the progress changes
        /// </summary>
        private void OnProgressUpdateSnippetGenerationStub(DradeZa.Document pDocument, Int32 index, Int32 total)
        {
            this.UpdateStatusSnippetGeneration(StatusEnum.InProgress, pDocument, index, total);
        }
        /// <summary>
        /// Builds text such as "&lt;Generating snippets&gt;: 3 &lt;of&gt; 10 'plan.pdf'", using the
        /// translated strings and the file name only. The quoted name is left out when pDocument is
        /// null.
        /// </summary>
        private void UpdateStatusSnippetGeneration(StatusEnum pStatus, DradeZa.Document pDocument, Int32 index, Int32 total)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(CoreLoc.Translated.StrGeneratingSnippets + CoreLoc.Regional.StrColon + " ");
            sb.Append(index.ToString() + " " + CoreLoc.Translated.StrOf + " " + total.ToString());
            if (pDocument != null)
            {
                sb.Append(" '");
                sb.Append(Path.GetFileName(pDocument.FileName));
                sb.Append('\'');
            }
            labelStatus.Text = sb.ToString();
        }

        /// <summary>
        /// Reports per-document search progress, with the percentage in pProgress, on the UI
        /// thread.
        /// </summary>
        private void m_oSearchManager_OnProgressUpdate(DradeZa.Document pDocument, Int32 pProgress)
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchProgressHandler(OnProgressUpdateStub), pDocument, pProgress);
            }
        }

        /// <summary>
        /// Update the UI when the progress changes
        /// </summary>
        private void OnProgressUpdateStub(DradeZa.Document pDocument, Int32 pProgress)
        {
            this.UpdateStatus(StatusEnum.InProgress, pDocument, pProgress, m_iCount);
        }
        /// <summary>
        /// For example, pProgress 45, pCount 12 and a document "C:\a\plan.pdf" give "(45%) 12
        /// &lt;results&gt; 'plan.pdf'". A progress of 0, as passed on completion and cancel, drops
        /// the percentage prefix.
        /// </summary>
        private void UpdateStatus(StatusEnum pStatus, DradeZa.Document pDocument, Int32 pProgress, Int32 pCount)
        {
            StringBuilder sb = new StringBuilder();
            if (pProgress > 0)
            {
                sb.Append('(');
                sb.Append(pProgress);
                sb.Append("%) ");
            }
            switch (pStatus)
            {
                case StatusEnum.InProgress:
                    sb.Append(pCount);
                    sb.Append(' ');
                    sb.Append(CoreLoc.Translated.StrResults);
                    if (pDocument != null)
                    {
                        sb.Append(" '");
                        sb.Append(Path.GetFileName(pDocument.FileName));
                        sb.Append('\'');
                    }
                    break;
                case StatusEnum.Cancelled:
                    // Cancelled and completed texts come from translated format strings. The
                    // completed one also gets the number of entries in m_oSearchManager.Results as
                    // its second argument.
                    sb.Append(string.Format(CoreLoc.Translated.StrResultCancelled, pCount));
                    break;
                case StatusEnum.Completed:
                    sb.Append(string.Format(CoreLoc.Translated.StrResultsCompleted, pCount, m_oSearchManager.Results.Count));
                    break;
            }
            labelStatus.Text = sb.ToString();
        }

        #endregion

        #region Events

        #region App Events

        /// <summary>
        /// The document context, page, open, page-set and selected-pages events all just refresh
        /// the tab so the search controls match the current state.
        /// </summary>
        private void m_oRedline_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            this.RefreshDisplay();
        }

        private void Core_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            this.RefreshDisplay();
        }

        /// <summary>
        /// Cancels whatever search is running; the document argument plays no part.
        /// </summary>
        public void ADMSCancelSearch(ADMSDocument admsDocument)
        {
            CancelSearch();
        }

        /// <summary>
        /// Results already in the tree stay. Only a running search is cancelled, so calling this
        /// while idle does nothing.
        /// </summary>
        public void CancelSearch()
        {
            //Cancel the search without clearing out any result..
            if (m_oSearchManager.Searching)
            {
                m_oSearchManager.CancelSearch();
            }
        }

        /// <summary>
        /// Cancel the search and clear the results of the closing document
        /// </summary>
        private void Documents_OnDocClose(Object sender, DocumentCloseEventArgs e)
        {
            // Close events can arrive off the UI thread. In that case the handler re-posts itself
            // with BeginInvoke and returns at once, so the work below always runs on the invoker's
            // thread.
            var invoker = Revu.Application.GetInvoker();
            if (invoker.InvokeRequired)
            {
                invoker.BeginInvoke(() => Documents_OnDocClose(sender, e));
                return;
            }

            // A close flagged with BypassCancelEvent leaves the search and its results untouched.
            if (e.BypassCancelEvent)
            {
                return;
            }

            // See if we need to clear out some stuff.
            this.CancelSearch();

            // Clear visual search.
            if (m_oVisualSearchPage != null && m_oVisualSearchPage.Document == e.Document)
            {
                // The visual search selection is cleared only if its page belongs to the closing
                // document.
                this.ClearVisualSelection();
            }

            ClearResult(e.Document);
        }

        /// <summary>
        /// The documents' close events hand over the document only: it is passed on as close
        /// event arguments.
        /// </summary>
        private void Documents_OnDocClose(DradeZa.Document pDocument)
        {
            // Wraps the bare document into DocumentCloseEventArgs with the documents collection as
            // sender, so both close events share one code path.
            Documents_OnDocClose(Redline.Core.Documents, new DocumentCloseEventArgs { Document = pDocument });
        }

        /// <summary>
        /// While the application is exiting, and when the search manager asks to ignore document
        /// closes, no refresh is done.
        /// </summary>
        private void Documents_OnDocClosed(DradeZa.Document pDocument, Boolean pExiting)
        {
            if (!pExiting)
            {
                if (m_oSearchManager.IgnoreDocClose)
                {
                    return;
                }
                this.RefreshDisplay();
            }
        }

        private void Documents_OnDocOpen(DradeZa.Document pDocument, Boolean pFocus)
        {
            this.RefreshDisplay();
        }

        /// <summary>
        /// A rebuilt document drops its results, since they were found in its earlier content.
        /// </summary>
        private void Documents_OnDocRebuild(DradeZa.Document pDocument)
        {
            ClearResult(pDocument);
        }

        /// <summary>
        /// Handler for Docs obj event AnnotationDelete
        /// </summary>
        /// <param name="pAnnotation"></param>
        private void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            // Deletions while the batch manager is queueing are left to
            // BatchAnnotationManager_OnEndBatch, which collects Delete items at batch end.
            // Temporary documents are ignored in both paths.
            if (Redline.Core.BatchAnnotationManager.AnyQueing || pAnnotation.Document.IsTemp)
            {
                return;
            }

            ProcessAnnotationDelete(new List<Annotation>() { pAnnotation });

        }

        private void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, String pText, Boolean pSilent, Boolean pCancelled, Boolean pRemoteLoading)
        {
            // Silent batches, and batches that end while the tab shows no results, are skipped.
            // Only Delete items on non-temporary documents are passed on.
            if (pSilent || !this.HasResults)
            {
                return;
            }

            List<Annotation> annots = new List<Annotation>();
            foreach (AnnEventItem item in pAnnots)
            {
                Annotation annot = item.Annotation;
                if (!annot.Document.IsTemp && item.ItemType == AnnEventEnum.Delete)
                {
                    annots.Add(annot);
                }
            }

            if (annots.Count > 0)
            {
                ProcessAnnotationDelete(annots);
            }
        }

        #endregion

        /// <summary>
        /// Remove the results of the deleted annotations
        /// </summary>
        private void ProcessAnnotationDelete(List<Annotation> pAnnotations)
        {
            // Does nothing when there are no results. Only the document of the first annotation is
            // matched, so all annotations in one call are treated as belonging to that document.
            if (!HasResults && pAnnotations.Count > 0)
            {
                return;
            }

            DradeZa.Document pDocument = pAnnotations[0].Document;

            // Annotate Results
            for (Int32 iDoc = 0; iDoc < _parentNode.ChildCount; iDoc++)
            {
                TLNode tlDocNode = _parentNode.Children[iDoc];

                if (tlDocNode != null)
                {
                    SearchManager.SearchResultDoc pResult = tlDocNode.Tag as SearchManager.SearchResultDoc;
                    if (pResult != null && pResult.Document == pDocument)
                    {
                        // bRemoved makes the finally block rebuild highlight locations once, and
                        // only when at least one node was removed.
                        Boolean bRemoved = false;
                        try
                        {
                            // Go in reverse order as we remove the child resulting in the children list being modified.
                            List<TLNode> children = tlDocNode.Children;
                            // Iterating backwards keeps the indexes of unvisited children valid
                            // while RemoveChild shortens the list.
                            for (Int32 i = children.Count - 1; i >= 0; i--)
                            {
                                TLView.TLNode tlResultNode = children[i];

                                // Get the search result.
                                PDFAnnotationResult pSearchResult = (tlResultNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult as PDFAnnotationResult;
                                if (pSearchResult != null)
                                {
                                    foreach (Annotation annot in pAnnotations)
                                    {
                                        if (pSearchResult.Annotation == annot)
                                        {
                                            bRemoved = true;
                                            // The node is removed from the tree, and its result
                                            // from the document's result list, so the tree and
                                            // SearchResultDoc.Results stay in step.
                                            tlDocNode.RemoveChild(tlResultNode);
                                            pResult?.Results.Remove(pSearchResult);
                                            if (pAnnotations.Count == 1)
                                            {
                                                // With a single annotation the first match ends the
                                                // method. The finally block still runs, so locations
                                                // are rebuilt before returning.
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (bRemoved)
                            {
                                this.tlView.RebuildLocations(true);
                            }
                        }
                        // Only the first document node for that document is processed.
                        break;
                    }
                }
            }
        }

        #region Redline events

        private void Core_OnSelectedPagesUpdate()
        {
            this.RefreshDisplay();
        }

        private void Core_OnPageSetUpdate(PageSetBEXFile pPageSetBEXFile)
        {
            this.RefreshDisplay();
        }

        #endregion

        /// <summary>
        /// Handler for Searching tab's treeview
        /// </summary>
        /// <param name="pNodes">List of selected nodes</param>
        /// <param name="pMethod">Method in which selection changed</param>
        private void tlView_OnSelectedNodesChanged(List<TLView.TLNode> pNodes, TLView.TLView.ChangeMethodEnum pMethod)
        {
            if (pNodes.Count > 0)
            {
                // The result to show comes from tlView.SelectedNode, not from pNodes. If that node
                // is a header rather than a result, nothing else happens.
                TLSubItemSearchResult tlSubItemSearchResult = this.tlView.SelectedNode.GetSubItem(0) as TLSubItemSearchResult;
                if(tlSubItemSearchResult == null)
                {
                    return;
                }

                this.SelectResult(tlSubItemSearchResult.SearchResult);

                // Get all selected pages in case there are selected nodes on multiple pages/documents
                if (tlView.SelectedNode != null)
                {
                    // Only select pages in your active document
                    if ((tlView.SelectedNode.GetSubItem(0) as TLSubItemSearchResult)?.SearchResult is StudioSearchResult)
                    {
                        return;
                    }
                    // Collects the distinct page indexes of the selected results that are in the
                    // active document. For example, results on pages 3, 1 and 3 give [1, 3] after
                    // sorting, which goes to the Thumbnails tab if it exists.
                    var pDocument = Redline.Core.ActiveDocument;
                    if (pDocument != null)
                    {
                        var pageIndices = new List<int>();
                        foreach (var node in pNodes)
                        {
                            var resultNode = node.GetSubItem(0) as TLSubItemSearchResult;
                            var searchResult = resultNode?.SearchResult;
                            if (searchResult != null)
                            {
                                var searchResultDoc = searchResult.Page.Document;
                                if (searchResultDoc == pDocument)
                                {
                                    var pageIndex = searchResult.Page.Index;
                                    if (!pageIndices.Contains(pageIndex))
                                    {
                                        pageIndices.Add(pageIndex);
                                    }
                                }
                            }
                        }

                        // Process all of the selected pages
                        pageIndices.Sort();
                        (Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails)?.SelectPages(pageIndices);
                    }
                }
            }
        }

        private void tlView_MouseUp(Object sender, MouseEventArgs e)
        {
            // No context menu is shown in view mode.
            if (Revu.Application.IsInViewMode)
            {
                return;
            }

            if (e.Button == MouseButtons.Right && tlView.SelectedNodes.Count > 0)
            {
                // This function requires that the selected node is a document search result anchor!
                if(!(this.tlView.SelectedNode.GetSubItem(0) is TLSubItemSearchResult))
                {
                    return;
                }

                TLView.TLView.MouseNodePositionEnum ePosition;
                // A click that lands on a TLTree outside the dead zone is on a header, so no menu
                // opens there.
                TLView.TLTree mouseNode = tlView.FindNodeFromPoint(e.Location, out ePosition) as TLTree;
                if (ePosition != TLView.TLView.MouseNodePositionEnum.DeadZone && mouseNode != null)
                {
                    // don't display if on header
                    return;
                }

                // The menu is built from the selected results before it is shown at the mouse
                // position.
                this.RefreshContextMenu(ProcessModeEnum.Selected);

                this._searchActionsView.Show(tlView, e.Location);
            }
        }

        /// <summary>
        /// Determines the focus of the context menu and sets up its content.
        /// </summary>
        /// <param name="pProcessMode">Determine which tool chest items can be added to</param>
        private void RefreshContextMenu(ProcessModeEnum pProcessMode)
        {
            // Gathers result nodes from every document node: checked ones in Checked mode,
            // selected ones in Selected mode. The tool set counts are built before the empty-list
            // return, so they are refreshed even when nothing matches.
            var nodeList = new List<TLNode>();

            foreach (TLView.TLNode tlDocNode in this._parentNode.Children)
            {
                foreach (TLView.TLNode tlResultNode in tlDocNode.Children)
                {
                    switch (pProcessMode)
                    {
                        case ProcessModeEnum.Checked:
                            if (((TLSubItemSearchResult)tlResultNode.GetSubItem(0)).Checked)
                            {
                                nodeList.Add(tlResultNode);
                            }
                            break;

                        case ProcessModeEnum.Selected:
                            if (this.tlView.SelectedNodes.Contains(tlResultNode))
                            {
                                nodeList.Add(tlResultNode);
                            }
                            break;
                    }
                }
            }

            // Build the custom list of tool sets and sets ActionContextMenu with custom tool set menu radio buttons
            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestMigration])
            {
                var dockTabToolChestViewModel = Revu.Application.ToolSetManager.DockTabToolChestViewModel;
                _searchActionsVM.BuildCustomCountList(pProcessMode == ProcessModeEnum.Checked, nodeList.Count, dockTabToolChestViewModel?.ToolSets);
            }
            else
            {
                var dockTabToolChest = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
                _searchActionsVM.BuildCustomCountList(pProcessMode == ProcessModeEnum.Checked, nodeList.Count, dockTabToolChest?.ToolChestViews);
            }

            bool allowed_TextResults = false;
            bool allowed_VisualResults = false;
            if (nodeList == null || nodeList.Count == 0) { return; }

            var rSub = nodeList[0].GetSubItem(0) as TLSubItemSearchResult;
            if (rSub == null) { return; }
            var upper = rSub.SearchResult;
            // Text and visual actions are enabled if any gathered result is of that kind. The
            // flags are ORed across the whole list, starting with the first node.
            allowed_TextResults = upper is PDFTextResult;
            allowed_VisualResults = upper is VisualSearchResult;
            var doc = upper.Page.Document;

            // The security flags of the first result's document apply when all results share that
            // document. Any result from another document replaces them with SECURITY_FLAGS_ALL.
            DocSecurityFlags docFlags = doc.DocSecurityFlags;

            foreach (var node in nodeList)
            {
                var nRecord = node.GetSubItem(0) as TLSubItemSearchResult;

                if (nRecord != null)
                {
                    upper = nRecord.SearchResult;

                    allowed_TextResults |= (upper is PDFTextResult);
                    allowed_VisualResults |= (upper is VisualSearchResult);
                    // Only when all searches are from one document we'll be allowed to copy/cut
                    if(doc != upper.Page.Document)
                        docFlags = DocSecurityFlags.SECURITY_FLAGS_ALL;
                }
            }

            _searchActionsVM.RefreshEnabledState(docFlags, allowed_TextResults, allowed_VisualResults);
        }

        /// <summary>
        /// Handler for the search terms text box' KeyDown event.
        /// </summary>
        private void textBoxSearchTerms_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                //this is added to suppress the ding sound that drops down when the
                //user presses the ENTER key but isn't doing anything entered inside a textbox
                //since the textboxes are multiline we need to stop the ding sound
                e.SuppressKeyPress = true;
                // Return starts the same search as the Search button.
                Search();
            }
        }

        private void comboBoxSearchIn_SelectedIndexChanged(Object sender, EventArgs e)
        {
            //ignore changes made while the controls are being refreshed
            if (this.m_bRefreshing)
            {
                return;
            }
            this.RefreshDisplay();
        }

        private void buttonBrowse_Click(Object sender, EventArgs e)
        {
            // The dialog opens at the current folder text, if any. The text box changes only when
            // the dialog returns OK.
            BBFolderBrowserDialog folderBrowserDialog = new BBFolderBrowserDialog();
            if (!String.IsNullOrEmpty(textBoxFolder.Text))
            {
                folderBrowserDialog.SelectedPath = textBoxFolder.Text;
            }

            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void buttonAdvanced_Click(Object sender, EventArgs e)
        {
            // No Options at this time. 
        }

        private void buttonSearch_Click(Object sender, EventArgs e)
        {
            this.Search();
        }

        private void ToolStripButtonCheckChanged(object sender, EventArgs e)
        {
            // Checking the box checks every result, and unchecking here only updates the tooltip
            // and redraws. Clearing all results is left to ToolStripCheckBox_Click, so code that
            // sets Checked to false, as the header sync does, does not uncheck results.
            BBCheckBox cb = sender as BBCheckBox;
            if (cb != null)
            {
                cb.ToolTipText = cb.Checked ? CoreLoc.Translated.StrDeselectAll : CoreLoc.Translated.StrFeatureSelectAll;   // Update Tooltip
                if (cb.Checked)
                {
                    ToogleAllResultsSelection(true);
                }
            }
            tlView.Invalidate();
        }

        private void ToolStripCheckBox_Click(object sender, EventArgs e)
        {
            BBCheckBox cb = sender as BBCheckBox;
            if (cb != null && !cb.Checked)
            {
                ToogleAllResultsSelection(false);
            }
        }

        /// <summary>
        /// Sets the check state of every result under every document node. Sub-items that are not
        /// search results are skipped.
        /// </summary>
        private void ToogleAllResultsSelection(bool value)
        {
            foreach (var tlDocSub in _parentNode.Children)
            {
                foreach (var tlResultSub in tlDocSub.Children)
                {
                    if (tlResultSub.GetSubItem(0) is TLSubItemSearchResult resultSub)
                    {
                        resultSub.Checked = value;
                    }
                }
            }
        }

        private void toolStripButtonClearSearchResults_Click(object sender, EventArgs e)
        {
            this.ClearResults();
        }

        #endregion Events

        #region Action Handlers

        internal void ApplyBookmarkExecution()
        {
            // Acts only when exactly one node is selected and it holds a text result.
            if (this.tlView.SelectedNodes.Count == 1)
            {
                PDFTextResult pResult = (this.tlView.SelectedNodes[0].GetSubItem(0) as TLSubItemSearchResult)?.SearchResult as PDFTextResult;
                if (pResult != null)
                {
                    DradeZa.Document pDocument = pResult.Page.Document;

                    // Activate found document if neccessary
                    m_oSearchManager.TryActivateNewDocument(pDocument);
                    ((IActiveDataOLD)Redline.Core).ActivateDocument(pDocument, false);

                    string text = GetResultText(pResult);
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Line breaks are stripped so the bookmark title is a single line. Empty
                        // text adds no bookmark.
                        text = text.Replace("\r\n", "");
                        Revu.Application.AddBookmark(text);
                    }
                }
            }
        }

        internal void ApplyHyperLinkExecution(bool pChecked)
        {
            // The true path works on checked results. It returns early when none are checked;
            // otherwise it asks for the link action using the first document to annotate as
            // context.
            if (pChecked == true)
            {
                if (!IsAnyChecked())
                {
                    return;
                }

                DradeZa.Document _contextDocument = GetFirstDocToAnnotate(ProcessModeEnum.Checked);
                m_oCachedHyperlinkAction = ActionsViewModel.GetAction(_contextDocument, ActionsViewModel.Tabs.Actions, out this.m_bCachedIsRelative, this._messageManager, this._dmsManager);
                // The cached action and its original share one reference at this point.
                // ProcessHyperlink is handed the checked results through
                // ProcessAnnotateSearchResults only when an action was chosen.
                m_oCachedOriginalHyperlinkAction = m_oCachedHyperlinkAction;

                if (m_oCachedHyperlinkAction != null)
                {
                    this.ProcessAnnotateSearchResults(ProcessModeEnum.Checked,
                                                      ProcessHyperlink,
                                                      ValidateDocumentEdit,
                                                      CoreLoc.Translated.StrAddHyperlink,
                                                      AnnotationImages.GetImageName(AnnotationTypeEnu.Link),
                                                      out _);
                }

                // The actions menu is closed whether or not an action was chosen.
                this._searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            else
            {
                this.ApplyHyperLinkSectionExecution();
            }
        }

        #endregion
        #endregion Methods
    }
}
