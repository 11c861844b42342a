/*
 * Keeps the markup tree list in step with the document shown in the tab, and exposes its columns
 * and a few read-outs of it. Event handlers for documents, spaces, units, preferences, batches and
 * selection work out whether the change concerns the current `_documentContext`. They then update
 * single cells, rebuild the tree, rebuild the whole markup list or only repaint. The refresh
 * helpers share one pattern: compare each node's cell text with the markup's current value, write
 * only the differences, and rebuild only if something changed. Handlers that can be raised off the
 * UI thread first move to it through the application or core invoker. `DisableEvents`,
 * `_suspendRefresh` and `_ignoreTLViewSelection` are shared flags that stop handlers from feeding
 * back into each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using Mirilix.Core.Application;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Localization;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.FeatureFlags.Core;
using Mirilix.FeatureFlags.Core.Settings;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Windows.Collaboration.ViewModels;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Commands;
using Mirilix.Windows.UI.WinForms.Forms;
using Mirilix.Windows.UI.WinForms.Input;
using Mirilix.Windows.Util;
using Mirilix.Windows.View;
using TreeListView = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TreeListView;
using TLNode = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode;
using TLColumn = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn;
using TLSubItemTextbox = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLSubItemTextbox;
using TLSubItemCombobox = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLSubItemCombobox;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Application.Rendering.Util;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// The tab's default docking position is always the bottom edge.
        /// </summary>
        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Bottom; }
        }

        public bool ContainsRedactMarkup
        {
            // Scans every auto node in order and stops at the first one whose tag is a redaction;
            // it is false for an empty list.
            get { return TLView.AutoNodes.FirstOrDefault(x => x.Tag is AnnotationRedact) != null; }
        }
        /// <summary>
        /// Reads the filter state of the current document context, so it reflects the filter and
        /// not whether any nodes are actually visible.
        /// </summary>
        public bool HasHiddenAllMarkups => GetMarkupFilterInfo(_documentContext).FilterAll;

        public void ToggleMarkups()
        {
            // The search text is cleared first so the rebuild below runs without a leftover search
            // narrowing the list; this also happens when no document is open.
            if (!string.IsNullOrEmpty(_searchBox.Text))
                _searchBox.Text = string.Empty;
            if (_documentContext != null)
            {
                // Selection and input are dropped before the filter flips, so neither keeps
                // pointing at a markup that may be hidden afterwards.
                _documentContext.ActiveAnnotation = null;
                _inputManager.CurrentInputAnnotation = null;
                GetMarkupFilterInfo(_documentContext).ToggleMarkups();
                // The callback refreshes the view of whatever context it receives and tolerates a
                // null context through the null-conditional.
                RebuildMarkupList(_documentContext, c => Redline.Core.DoViewRefresh(c?.Document), false);
            }
        }

        public void GetData(AnnotationMarkup pMarkup, string pKey, bool pGetGroupDataIfAvailable, out string pColumnName, out string pMarkupData)
        {
            pColumnName = null;
            pMarkupData = null;
            // With group data requested, the group row is preferred and the markup's own row is
            // the fallback; otherwise only the markup's own row is looked up.
            var node = !pGetGroupDataIfAvailable ? FindNode(pMarkup) : FindGroupNode(pMarkup) ?? FindNode(pMarkup);
            // Both outputs stay null when the markup has no row, or when no column matches the
            // key.
            if (node == null)
                return;
            foreach (var column in TLView.TLColumns)
            {
                // The first column whose serialization key matches wins, and its header text and
                // the row's summary string for that column are returned.
                if (column.SerializationKey == pKey)
                {
                    pColumnName = column.Text;
                    pMarkupData = node.GetSubItem(column).GetSummaryString(true);
                    return;
                }
            }
        }

        public void RefreshSpaces(Page pPage)
        {
            // Nothing is done while the space column is not part of the tree's column set.
            if (!TLView.TLColumns.Contains(ColumnSpace))
            {
                return;
            }
            bool rebuild = false;
            TLView.AutoNodes.Apply(node =>
                {
                    var markup = node.Tag as AnnotationMarkup;
                    // Only markups lying on the given page are compared, so other pages keep their
                    // current cell text.
                    if (markup != null && pPage == markup.Page)
                    {
                        // Rows whose space cell is not a text box are skipped.
                        var spaceSubItem = node.GetSubItem(ColumnSpace) as TLSubItemTextbox;
                        if (spaceSubItem != null)
                        {
                            var newSpace = markup.GetSpace();
                            if (newSpace != spaceSubItem.Text)
                            {
                                spaceSubItem.Text = newSpace;
                                rebuild = true;
                            }
                        }
                    }
                }
            );
            // A structural rebuild is needed only when at least one cell text changed; otherwise a
            // repaint is enough.
            if (rebuild)
                TLView.Rebuild(true);
            else
                TLView.Invalidate();
        }

        /// <summary>
        /// Same comparison as the page overload but over every markup on every page, and without
        /// checking first that the space column is present.
        /// </summary>
        public void RefreshSpaces()
        {
            bool rebuild = false;
            TLView.AutoNodes.Apply(node =>
                {
                    var markup = node.Tag as AnnotationMarkup;
                    if (markup != null)
                    {
                        var spaceSubItem = node.GetSubItem(ColumnSpace) as TLSubItemTextbox;
                        if (spaceSubItem != null)
                        {
                            var newSpace = markup.GetSpace();
                            if (newSpace != spaceSubItem.Text)
                            {
                                spaceSubItem.Text = newSpace;
                                rebuild = true;
                            }
                        }
                    }
                }
            );
            if (rebuild)
                TLView.Rebuild(true);
            else
                TLView.Invalidate();
        }

        /// <summary>
        /// Same compare-and-write pass for the legend cell. Instead of rebuilding, it reports
        /// through the output whether the caller should rebuild.
        /// </summary>
        private void RefreshLegends(out bool pRebuildRequired)
        {
            bool rebuild = false;
             TLView.AutoNodes.Apply(node =>
                {
                    var markup = node.Tag as AnnotationMarkup;
                    if (markup != null)
                    {
                        var legend = node.GetSubItem(ColumnLegend) as TLSubItemTextbox;
                        if (legend != null)
                        {
                            var newLegend = markup.ContainingLegendTitle;
                            if (newLegend != legend.Text)
                            {
                                legend.Text = newLegend;
                                rebuild = true;
                            }
                        }
                    }
                }
             );
            pRebuildRequired = rebuild;
            // Texts are updated even while the legend column is hidden, but a hidden column never
            // asks for a rebuild.
            if (!ColumnLegend.Visible)
                pRebuildRequired = false;
        }

        /// <summary>
        /// Same pattern for the 3D view cell: each markup's `View3DName` is written where it
        /// differs, followed by one rebuild or a repaint.
        /// </summary>
        public void RefreshView3D()
        {
            bool rebuild = false;
            TLView.AutoNodes.Apply(n =>
            {
                if (n.Tag is AnnotationMarkup  annot) 
                {
                    var legend = n.GetSubItem(ColumnView3D) as TLSubItemTextbox;
                    if (legend != null)
                    {
                        var newLegend = annot.View3DName;
                        if (newLegend != legend.Text)
                        {
                            legend.Text = newLegend;
                            rebuild = true;
                        }
                    }
                }
            });

            if (rebuild)
                TLView.Rebuild(true);
            else
                TLView.Invalidate();
        }

        /// <summary>
        /// These get-only properties can only be assigned during construction, so every column
        /// object stays the same for the tab's lifetime.
        /// </summary>
        public TLColumn ColumnSubject { get; }
        public TLColumn ColumnPageLabel { get; }
        public TLColumn ColumnPageIndex { get; }
        public TLColumn ColumnLock { get; }
        public TLColumn ColumnStatus { get; }
        public TLColumn ColumnChecked { get; }
        public TLColumn ColumnAuthor { get; }
        public TLColumn ColumnDate { get; }
        public TLColumn ColumnDateCreation { get; }
        public TLColumn ColumnColor { get; }
        public TLColumn ColumnX { get; }
        public TLColumn ColumnY { get; }
        public TLColumn ColumnXCenter { get; }
        public TLColumn ColumnYCenter { get; }
        public TLColumn ColumnWidth { get; }
        public TLColumn ColumnHeight { get; }
        public TLColumn ColumnDepth { get; }
        public TLColumn ColumnRiseDrop { get; }
        public TLColumn ColumnSlope { get; }
        public TLColumn ColumnComments { get; }
        public TLColumn ColumnMeasureLength { get; }
        public TLColumn ColumnMeasureWidth { get; }
        public TLColumn ColumnMeasureHeight { get; }
        public TLColumn ColumnMeasureUnit { get; }
        public TLColumn ColumnMeasureArea { get; }
        public TLColumn ColumnMeasureWallArea { get; }
        public TLColumn ColumnMeasureVolume { get; }
        public TLColumn ColumnMeasureCount { get; }
        public TLColumn ColumnMeasureMeasurement { get; }
        public TLColumn ColumnLabel { get; }
        public TLColumn ColumnSequence { get; }
        public TLColumn ColumnView3D { get; }
        public TLColumn ColumnLayer { get; }
        public TLColumn ColumnLegend { get; }
        public TLColumn ColumnSpace { get; }
        public TLColumn ColumnCapture { get; }

        public TLColumn GetBuiltInColumn(String key)
        {
            // An unknown key yields null rather than an exception, so callers must check the
            // result.
            return _builtInColumns.TryGetValue(key, out TLColumn column) ? column : null;
        }

        #region Event Hooks

        private void BatchAnnotationManagerOnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            // Silent batches and batches arriving while no document is shown are ignored
            // completely.
            if (pSilent || _documentContext == null)
                return;
            var rebuild = false;
            // Rebuilds are suspended so the many per-item node updates below add up to at most one
            // rebuild at the end.
            TLView.SuspendRebuild();
            bool updated;
            var groupParents = new HashSet<Annotation>();
            //Hackjob. Cache all top level group tags
            foreach (AnnEventItem item in pAnnots)
            {
                var annotation = item.Annotation;
                // First pass: collect every grouped parent in the batch except measure-count ones.
                // A child whose parent is also in this batch is then handled through the parent
                // only.
                if (annotation.IsGroupedParent && !(annotation is AnnotationMeasureCount) && !groupParents.Contains(annotation))
                    groupParents.Add(annotation);
            }

            foreach (AnnEventItem item in pAnnots)
            {
                var annotation = item.Annotation;
                // Second pass: temporary documents are skipped. Annotations from another document
                // are skipped as well, unless their document is a temporary remote one.
                if (TempCheck(annotation.Document))
                    continue;
                if (!annotation.Document.IsTempRemote && _documentContext.Document != annotation.Document)
                    continue;
                // For example, a batch holding a group parent and two of its children processes
                // only the parent. A null group parent never matches, because only non-null
                // annotations are collected.
                if (groupParents.Contains((item.Annotation as AnnotationMarkup)?.GroupParent))
                    continue;
                updated = false;
                // Move and Set both just refresh the existing node; any other event kind leaves
                // `updated` false.
                switch (item.ItemType)
                {
                    case AnnEventEnum.Add:
                        ProcessOnAdd(annotation, out updated);
                        break;
                    case AnnEventEnum.Delete:
                        ProcessOnDelete(annotation, out updated);
                        break;
                    case AnnEventEnum.Move:
                        UpdateNode(annotation, out updated);
                        break;
                    case AnnEventEnum.Set:
                        UpdateNode(annotation, out updated);
                        break;
                }

                rebuild |= updated;
            }

            // Rebuilding resumes before the single rebuild, which runs only if at least one item
            // changed the tree.
            TLView.ResumeRebuild();
            if (rebuild)
                TLView.Rebuild(false);

            // After the batch, the tree selection is brought back in line with the document's
            // active annotations, and is cleared when there are none.
            var annots = _documentContext.ActiveAnnotations;
            if (annots != null && annots.Count != 0)
            {
                // Without an in-group selection, the active annotations' rows are selected
                // directly.
                if (Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotationsCount == 0)
                {
                    var nodes = FindNodes(annots);
                    TLView.UpdateSelectedNodes(nodes);
                    if (nodes.Count == 1)
                    {
                        //workaround, update selected nodes doesn't work while RTE is open, yet scroll to node does
                        TLView.ScrollToNode(nodes[0], true);
                    }
                }
                else
                {
                    // With an in-group selection, those rows are re-selected only if at least one
                    // is not already selected, which avoids a needless selection update.
                    var nodes = FindNodes(Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations);
                    var changed = false;
                    foreach (TLNode node in nodes)
                    {
                        if (!TLView.SelectedNodes.Contains(node))
                            changed = true;
                    }
                    if (changed)
                        TLView.UpdateSelectedNodes(nodes);
                }
            }
            else
            {
                TLView.SelectedNode = null;
            }
        }

        private void RedlineOnResumeRefresh()
        {
            // A full markup list rebuild runs only if something during the suspension asked for
            // it; otherwise the existing nodes are just rebuilt.
            _suspendRefresh = false;
            if (_rebuildRequiredOnResume)
                RebuildMarkupList(_documentContext);
            else
                TLView.Rebuild(false);
            RefreshDisplay();
        }

        private void RedlineOnSuspendRefresh()
        {
            _suspendRefresh = true;
            // The rebuild request is reset on each suspend, so only changes made during this
            // suspension count on resume.
            _rebuildRequiredOnResume = false;
        }

        private void RedlineOnRedlineLoadComplete()
        {
            // The base scale is multiplied by 72 to get the resolution handed to the tree; for
            // example, a scale of 1.5 gives 108 on that axis.
            TLView.UpdateDPI(Redline.BaseScaleX * 72f, Redline.BaseScaleY * 72f);
            // The refresh goes through the throttle rather than running at once.
            _refreshThrottleBehavior.RequestRefresh();
        }

        private void PreferenceKegOnPreferencesUpdated()
        {
            // Word wrap is applied on every preference change, while the whole list is rebuilt
            // only when the rich-text setting actually flips.
            TLView.WordWrap = APreferences.Keg.MarkupTabWordWrap;
            if (_useRichText != APreferences.Keg.MarkupTabUseRichText)
            {
                _useRichText = APreferences.Keg.MarkupTabUseRichText;
                RebuildMarkupList(_documentContext);
            }
        }

        private void DocumentsOnDocClosed(Document pDocument, bool pExiting)
        {
            var invoker = Revu.Application.GetInvoker();
            // When raised off the UI thread, the refresh is queued with `BeginInvoke`, so the
            // closing thread does not wait for it.
            if (invoker.InvokeRequired)
            {
                invoker.BeginInvoke(new Action(() => RefreshDisplay()));
            }
            else
            {
                RefreshDisplay();
            }
        }

        private void DocumentsOnDocSaved(Document pDocument)
        {
            // Saves of other documents are ignored; a save of the shown document rebuilds the
            // whole list.
            if (_documentContext == null || _documentContext.Document != pDocument)
                return;
            RebuildMarkupList(_documentContext);
        }

        private void DocumentsOnSpaceAdded(Space pSpace)
        {
            if (_documentContext == null)
                return;
            // Single space events are ignored during a batch space transaction; the batch-end
            // handler refreshes that page once instead.
            if (pSpace.Page.InBatchSpaceTransaction)
                return;
            if (pSpace.Document == _documentContext.Document)
                RefreshSpaces(pSpace.Page);
        }

        private void DocumentsOnSpaceDeleted(Space pSpace)
        {
            if (_documentContext == null)
                return;
            // Same rule as for an added space: batched deletions wait for the batch-end refresh.
            if (pSpace.Page.InBatchSpaceTransaction)
                return;
            if (pSpace.Document == _documentContext.Document)
                RefreshSpaces(pSpace.Page);
        }

        private void DocumentsOnSpaceEdited(Space pSpace)
        {
            if (_documentContext == null)
                return;
            // Same rule for edits inside a batch space transaction.
            if (pSpace.Page.InBatchSpaceTransaction)
                return;
            if (pSpace.Document == _documentContext.Document)
                RefreshSpaces(pSpace.Page);
        }

        private void DocumentsOnSpacesBatchTransactionEnd(Page pPage)
        {
            // Refreshes once, for the page whose space transaction ended, when that page belongs
            // to the shown document.
            if (_documentContext == null)
                return;
            if (pPage.Document == _documentContext.Document)
                RefreshSpaces(pPage);
        }

        /// <summary>
        /// A document-wide spaces update refreshes the space cells on every page rather than on
        /// one.
        /// </summary>
        private void CoreOnSpacesUpdate(Document pDocument)
        {
            if (_documentContext == null)
                return;
            if (pDocument == _documentContext.Document)
                RefreshSpaces();
        }

        private void DocumentsOnAnnotation3DEditView(Annotation3D pAnnotation3D)
        {
            // Only 3D view edits in the shown document refresh the 3D view cells.
            if (_documentContext == null)
                return;
            if (pAnnotation3D.Document == _documentContext.Document)
                RefreshView3D();

        }
        private void UnitsManagerOnUnitsChanged(UnitsEnu pNewUnits)
        {
            // Every units change rebuilds the whole list for the current context, without checking
            // which document it concerns.
            RebuildMarkupList(_documentContext);
        }

        private void RedlineInputManagerOnBeforeInteractionModeSwitch(string oldKey, string pKey, bool pPush)
        {
            // The tree selection is cleared only when the interaction mode really changes and the
            // document has no active annotation; with no document, nothing happens.
            if ((_documentContext != null && _documentContext.ActiveAnnotation == null) && !oldKey.Equals(pKey))
            {
                TLView.SelectedNode = null;
            }
        }

        private void DeselectSpaces()
        {
            // Only when this tab has a selection is the selection in the spaces tab, found under
            // the key "Spaces", cleared, so the two tabs do not both hold one.
            if (TLView.SelectedNodes != null && TLView.SelectedNodes.Any())
            {
                DockTabSpacesOld dto = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;
                if(dto != null && HasSelectedSpaces(dto))
                {
                    ClearSelectedSpaces(dto);
                }
            }
        }

        /// <summary>
        /// Returns false for a missing spaces tab instead of failing.
        /// </summary>
        private bool HasSelectedSpaces(DockTabSpacesOld dts)
        {
            if(dts == null)
            {
                return false;
            }
            return dts.HasSelectedSpaces();
        }

        private void ClearSelectedSpaces(DockTabSpacesOld dts)
        {
            if(dts != null)
            {
                dts.ClearSelected();
            }
        }

        private void RedlineOnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            var invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
            {
                // Re-enters itself synchronously on the UI thread and returns, so the rest of the
                // method always runs there.
                invoker.Invoke(new Handler(() => RedlineOnAnnotationsSwitch(pAnnotations)));
                return;
            }

            // Ignored while this tab is itself pushing a selection, which prevents re-entry. It is
            // also ignored while a batch is queueing, since the batch-end handler resyncs the
            // selection.
            if (DisableEvents ||
                Redline.Core.BatchAnnotationManager.AnyQueing)
                return;

            try
            {
                // The flag is reset in the `finally` block, so an exception here cannot leave
                // events disabled.
                DisableEvents = true;

                if (pAnnotations == null || pAnnotations.Count == 0)
                {
                    TLView.SelectedNode = null;

                }
                else
                {
                    var nodes = FindNodes(pAnnotations);
                    // When the lookup finds no rows, each auto node is matched by tag identity,
                    // adding each row at most once.
                    if (nodes.Count == 0)
                    {
                        foreach (var ann in pAnnotations)
                        {
                            var node = TLView.AutoNodes.FirstOrDefault(x => x.Tag == ann && !nodes.Contains(x));
                            if (node != null)
                                nodes.Add(node);
                        }
                    }
                    //avoid the disabled selection mechanism
                    TLView.UpdateSelectedNodes(nodes);

                    // A single selected row is also scrolled into view, and any error from
                    // scrolling is reported and swallowed.
                    if (nodes.Count == 1)
                    {
                        try
                        {
                            Action testy = () => TLView.ScrollToNode(nodes[0], true);
                            if (invoker.InvokeRequired)
                                invoker.Invoke(testy);
                            else
                            {
                                testy();
                            }
                        }
                        catch (Exception e4)
                        {
                            PDFUtil.Report.Err(e4);
                        }
                    }

                    // Checks whether every annotation row sits under the same group parent. Rows
                    // whose tag is not an annotation do not affect the result.
                    var annotationsAreGrouped = true;
                    AnnotationMarkup groupParent = null;
                    TLNode groupNode = null;
                    foreach (TLNode node in nodes)
                    {
                        if (node.Tag is Annotation)
                        {
                            var isSub = false;
                            if (node.Parent != null && node.Parent.GroupTag != null)
                            {
                                groupNode = node.Parent;
                                // Climbs from the row's parent to the highest ancestor whose own
                                // parent still carries a tag, which is taken as the group's top
                                // row.
                                while (groupNode.Parent != null && groupNode.Parent.Tag != null)
                                    groupNode = groupNode.Parent;
                                var nodeGroupParent = node.Parent.GroupTag as AnnotationMarkup;
                                // The first grouped row fixes the group parent, and later rows
                                // count only if they share it. For example, children of groups A
                                // and B together clear the flag.
                                if (groupParent == null)
                                {
                                    groupParent = nodeGroupParent;
                                    isSub = true;
                                }
                                else if (groupParent == nodeGroupParent)
                                {
                                    isSub = true;
                                }
                            }

                            annotationsAreGrouped &= isSub;
                        }
                    }

                    // When all rows belong to one group, the group's top row is selected and
                    // scrolled to instead of the individual rows. With no rows, `groupNode` stays
                    // null and this is skipped.
                    if (annotationsAreGrouped && groupNode != null)
                    {
                        try
                        {
                            Action testy = () =>
                            {
                                TLView.UpdateSelectedNodes(new List<TLNode>() {groupNode});
                                TLView.ScrollToNode(groupNode, true);
                            };
                            if (invoker.InvokeRequired)
                                invoker.Invoke(testy);
                            else
                            {
                                testy();
                            }
                        }
                        catch (Exception e4)
                        {
                            PDFUtil.Report.Err(e4);
                        }
                    }
                }
                // The input manager's Alt state is reset unless Alt is still physically held.
                if ((ModifierKeys & Keys.Alt) != Keys.Alt)
                    _inputManager.SetAltDown(false);

                DeselectSpaces();
                RefreshDisplay();
            }
            finally
            {
                DisableEvents = false;
            }
        }

        private void RedlineOnDocumentContextClose(IDocumentContextCore pDocumentContext)
        {
            // Removes the remote-document subscription that the opened handler adds for the same
            // event.
            if (pDocumentContext.Document != null &&
                pDocumentContext.Document.RemoteDocument is DradeZa.Remote.StudioRemoteDocument)
                (pDocumentContext.Document.RemoteDocument as DradeZa.Remote.StudioRemoteDocument).OnAnnotationAttached -= DocumentsOnAnnotationDelete;

            // Only closing the shown context empties the tab: spinner, filter, filter header and
            // list are all reset.
            if (_documentContext == pDocumentContext)
            {
                SpinnerStop();
                _filterManager.SelectedFilter = null;
                UpdateFilterHeaderUI(null);
                RebuildMarkupList(null);
                RefreshDisplay();
            }
        }

        private void RedlineOnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            if (_editNode != null)
            {
                // An open rich-text popup is closed while a cell is being edited, so the edit does
                // not carry over to another document.
                if (DialogRichTextPopup.RichTextPopupVisible)
                    DialogRichTextPopup.ClosePopup();
            }
            SpinnerStop();
            
            // A context that is not yet opened is only stored; the list is neither switched nor
            // refreshed for it here.
            if (pDocumentContext is DocumentContext context && !context.Opened)
            {
                DocumentContext = context;
                return;
            }

            ChangeDocumentContext(pDocumentContext as DocumentContext);
            RefreshDisplay();
        }

        private void RedlineOnDocumentContextOpened(IDocumentContextCore pDocumentContext, bool pActive)
        {
            // Subscribes to the remote document's attach event, which the close handler removes
            // again.
            if (pDocumentContext.Document != null &&
                pDocumentContext.Document.RemoteDocument is DradeZa.Remote.StudioRemoteDocument)
                (pDocumentContext.Document.RemoteDocument as DradeZa.Remote.StudioRemoteDocument).OnAnnotationAttached += DocumentsOnAnnotationDelete;

            // Contexts opened in the background are subscribed but not shown.
            if (pActive)
            {
                ChangeDocumentContext(pDocumentContext as DocumentContext);
                RefreshDisplay();
            }
        }

        private void RedlineOnAnnotationsLoaded(Document pDocument)
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            // Checks against the core's active context rather than `_documentContext`, and only
            // rebuilds once the document reports as loaded.
            if (documentContext != null && documentContext.Document == pDocument && Document.IsLoaded(pDocument))
            {
                RebuildMarkupList(documentContext);
            }
        }

        private void DocumentsOnImportComments(Document pDocument)
        {
            // Imported comments rebuild the whole list, but only when they land in the shown
            // document.
            if (_documentContext != null && pDocument == _documentContext.Document)
            {
                RebuildMarkupList(_documentContext);
            }
        }

        private void DocumentsOnAnnotationUpdate(Annotation pAnnotation)
        {
            // Updates raised while a batch is queueing are dropped here, because the batch-end
            // handler processes them together.
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
                return;
            if (TempCheck(pAnnotation.Document))
                return;
            ProcessAnnotationUpdate(pAnnotation);
        }

        public void ProcessAnnotationUpdate(Annotation pAnnotation)
        {
            var invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
                invoker.BeginInvoke(new HandlerAnnotation(ProcessAnnotationUpdateEvent), pAnnotation);//use begin instead of infinite hang incase fileloader is modal
            else
                ProcessAnnotationUpdateEvent(pAnnotation);
        }
        /// <summary>
        /// Errors are reported rather than thrown, and the tree is rebuilt only when updating the
        /// node requires it; otherwise it is just repainted.
        /// </summary>
        private void ProcessAnnotationUpdateEvent(Annotation pAnnotation)
        {
            try
            {
                bool needsRebuild;
                UpdateNode(pAnnotation, out needsRebuild);
                if (needsRebuild)
                    TLView.Rebuild(true);
                else
                    TLView.Invalidate();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        private void DocumentsOnAnnotationInputSelection(Annotation pAnnotation)
        {
            ProcessAnnotationSelectForInput(pAnnotation);
        }
        
        public void ProcessAnnotationSelectForInput(Annotation pAnnotation)
        {
            var invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
                invoker.BeginInvoke(new HandlerAnnotation(ProcessAnnotationSelectForInputEvent), pAnnotation);//use begin instead of infinite hang incase fileloader is modal
            else
                ProcessAnnotationSelectForInputEvent(pAnnotation);
        }
        /// <summary>
        /// Annotations selected inside a group are left alone. Otherwise the flag is raised around
        /// the call so handlers that check it can tell that this selection came from here.
        /// </summary>
        private void ProcessAnnotationSelectForInputEvent(Annotation pAnnotation)
        {
            if (!Redline.Core.ActiveDocumentContext.IsAnnotationSelectedInGroup(pAnnotation))
            {
                _ignoreTLViewSelection = true;
                SelectNodeForAnnotation(pAnnotation);
                _ignoreTLViewSelection = false;
            }
        }

        #endregion Event Hooks
    }
}
