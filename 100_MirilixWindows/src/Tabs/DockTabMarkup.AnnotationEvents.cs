using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using Mirilix;
using Mirilix.Core.Accessibility;
using Mirilix.Core.Accessibility.Base;
using Mirilix.Core.Accessibility.Cloud;
using Mirilix.Core.Accessibility.WinForms;
using Mirilix.Core.Accessibility.WPF;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Core.Launch;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Dock;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Docking;
using Mirilix.Windows.Docking.Events;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Menu;
using Mirilix.Windows.Support.Selection;
using Mirilix.Windows.View;
using Mirilix.Studio.Client.SDK.Models;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : DockTab
    {
        #region Document Event Handlers

        /// <summary>
        /// Rebuilds tree nodes for markups that were ungrouped: any group node for each markup (and
        /// for a group parent's children) is removed, then group parents get a fresh group node and
        /// plain top-level markups a fresh single node. One full Rebuild runs at the end.
        /// </summary>
        private void DocumentsOnAnnotationUngroup(List<Annotation> pUngroupedAnnotations)
        {
            foreach (Annotation a in pUngroupedAnnotations)
            {
                TLNode nRemove = FindGroupNode(a);

                if (nRemove != null)
                {
                    TLView.RemoveAutoNode(nRemove);
                    RemoveGroupLookup(a);
                }

                AnnotationMarkup m = a as AnnotationMarkup;
                if (m != null)
                {
                    if (m.IsGroupedParent)
                    {
                        foreach (var child in m.GetGroupChildren())
                        {
                            nRemove = FindGroupNode(child);

                            if (nRemove != null)
                            {
                                TLView.RemoveAutoNode(nRemove);
                                RemoveGroupLookup(child);
                            }
                        }

                        // The removed group node is replaced by a new group node tagged with the
                        // parent markup, so the group lookup maps the parent to this node.
                        nRemove = new TLNode(true, false)
                        {
                            SquareCollase = false,
                            GroupTag = m,
                            Tag = m,
                            NestingNode = m.GroupNesting,
                            ImageName = AnnotationImages.GetImageName(m, false),
                        };
                        // A group nesting with no subject falls back to a translated default group
                        // name rather than an empty label.
                        if (m.GroupNesting != null && m.GroupNesting.Subject != null && m.GroupNesting.Subject != String.Empty)
                        {
                            nRemove.GroupSubject = m.GroupNesting.Subject;
                        }
                        else
                        {
                            nRemove.GroupSubject = CoreLoc.Translated.StrAcroformRadioButtonGroupName;
                        }

                        // The parent row either carries sub-items built from the group nesting or
                        // the parent markup's own sub-items, depending on
                        // CheckCreateGroupSubItems.
                        if (CheckCreateGroupSubItems(m))
                        {
                            AddGroupNodeSubItems(nRemove, m.GroupNesting, m, true);
                        }
                        else
                        {
                            AddNodeSubItems(nRemove, m);
                        }
                        TLView.AddAutoNode(nRemove);
                        AddGroupLookup(m, nRemove);
                        // Children are filled in after the group node is added and registered,
                        // using the nesting's child nodes.
                        FillGroupNode(m.GroupNesting.ChildNodes, nRemove, null);
                    }
                    else if (!m.IsGroupedChild)
                    {
                        nRemove = FindNode(m);
                        if (nRemove != null)
                        {
                            TLView.RemoveAutoNode(nRemove);
                        }
                        TLNode nodeNew = CreateNode(m, true);
                        TLView.AddAutoNode(nodeNew);
                        AddLookup(m, nodeNew);
                    }
                }
            }
            TLView.Rebuild();
        }

        private void DocumentsOnAnnotationParentUpdate(Annotation pAnnotation)
        {
            // Events during a batch or on a temp document are ignored; the batch end or a later
            // rebuild is expected to bring the list up to date.
            if (Redline.Core.BatchAnnotationManager.AnyQueing || TempCheck(pAnnotation.Document)) { return; }

            // Updates for the shared temp document never reach the list even when the temp check
            // above passes.
            if (pAnnotation.Document != Redline.Core.TempDocument)
            {
                IMainThreadInvoker i = Redline.Core.GetInvoker();
                // Document events can arrive off the UI thread; tree work is marshalled to the
                // main thread, asynchronously so the raising thread is not blocked.
                if (i.InvokeRequired)
                {
                    i.BeginInvoke(new HandlerAnnotation(this.ProcessAnnotationUpdateEvent), pAnnotation);
                }
                else
                {
                    ProcessAnnotationUpdateEvent(pAnnotation);
                }
            }

        }
        private void DocumentsOnAnnotationDelete(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing || TempCheck(pAnnotation.Document)) { return; }

            IMainThreadInvoker i = Redline.Core.GetInvoker();
            if (i.InvokeRequired)
            {
                i.BeginInvoke(new HandlerAnnotation(this.ProcessAnnotationDeleteEvent), pAnnotation);
            }
            else
            {
                this.ProcessAnnotationDeleteEvent(pAnnotation);
            }
        }

        private void ProcessAnnotationDeleteEvent(Annotation pAnnotation)
        {
            if (ProcessOnDelete(pAnnotation, out _)) { RefreshDisplay(); }
        }

        /// <summary>
        /// Returns false only for temp documents; otherwise true even when no node was found.
        /// pRebuildRequired is true when a top-level entry or a tree node was removed.
        /// </summary>
        private bool ProcessOnDelete(Annotation pAnnotation, out bool pRebuildRequired)
        {
            pRebuildRequired = false;

            if (TempCheck(pAnnotation.Document))
                return (false);

            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                if (_topLevelAnnotations.Contains(markup))
                {
                    _topLevelAnnotations.Remove(markup);
                    pRebuildRequired = true;
                }
            }

            OnProcessDelete?.Invoke();

            // A grouped markup is stored in the group lookup, so that is checked first before
            // falling back to the plain node lookup.
            TLNode nodeGroup = FindGroupNode(pAnnotation);
            if (nodeGroup == null)
                nodeGroup = FindNode(pAnnotation);
            if (nodeGroup != null)
            {
                // The selected node is cleared before removal so the tree never holds a selection
                // pointing at a detached node.
                if (nodeGroup == TLView.SelectedNode)
                    TLView.SelectedNode = null; // Clear it, since it's no longer valid.
                TLView.RemoveAutoNode(nodeGroup);
                RemoveLookup(pAnnotation);
                pRebuildRequired = true;
            }

            return (true);
        }

        private void DocumentsOnAnnotationBeforeAdd(Page pPage)
        {
            var doc = pPage.Document;
            if (TempCheck(doc))
                return;

            ApplyDefaultColumns(pPage.Document);
        }

        /// <summary>
        /// Remote documents are never treated as temp, whatever IsTemp says.
        /// </summary>
        private bool TempCheck(Document pDocument)
        {
            //A remote document will never be considered a temp document as the entire batch manager and and temp document is now local.
            if (pDocument.IsTempRemote)
                return false;
            return pDocument.IsTemp;
        }

        private void DocumentsOnAnnotationAdd(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing || TempCheck(pAnnotation.Document))
                return;

            lock (processAnnotationAddQueue)
            {
                processAnnotationAddQueue.Enqueue(pAnnotation);

                // Only one drain is scheduled at a time. The flag is set under the queue lock here
                // and cleared under the same lock when the drain finds the queue empty, so an add
                // arriving mid-drain is either picked up by the running loop or schedules a fresh
                // one.
                if (!processingQueue)
                {
                    processingQueue = true;
                    Redline.Core.GetInvoker().BeginInvoke(new Handler(() => { ProcessAnnotationAddEvent(); }));
                }
            }
        }

        private void ProcessAnnotationAddSynchronous()
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
                return;
            bool pending;
            lock (processAnnotationAddQueue)
            {
                pending = processAnnotationAddQueue.Count > 0;
            }
            if (pending)
            {
                // Runs the pending drain on the main thread and blocks until it finishes, so
                // callers see every queued add in the tree. Wait is called inside Invoke, so
                // this must not be reached from the main thread while the drain needs it.
                Redline.Core.GetInvoker().Invoke(new Handler(() => { ProcessAnnotationAddEvent().Wait(); }));
            }
        }

        private async Task ProcessAnnotationAddEvent()
        {
            if (_documentContext == null)
            {
                lock (processAnnotationAddQueue) { processingQueue = false; }
                return;
            }

            bool rebuildRequired = false;

            // Ensures that the document context has not been changed or set to null while the semaphore is waiting.
            DocumentContext cachedContextMarkupRebuild = _documentContext;
            // The context is captured before awaiting the lock; if another rebuild swapped or
            // cleared it meanwhile, this pass releases the lock and drops out, leaving queued
            // items for the next pass.
            await _rebuildMarkupListLock.WaitAsync();
            if (_documentContext != cachedContextMarkupRebuild)
            {
                lock (processAnnotationAddQueue) { processingQueue = false; }
                _rebuildMarkupListLock.Release();
                return;
            }

            try
            {
                TLView.SuspendRebuild();
                Annotation now = null;

                // Items are dequeued one at a time under the lock and processed outside it, so
                // adds raised while a markup is being inserted can still enqueue without waiting
                // on the tree work.
                while(true)
                {
                    lock (processAnnotationAddQueue)
                    {
                        if (processAnnotationAddQueue.Count == 0)
                        {
                            processingQueue = false;
                            break;
                        }

                        now = processAnnotationAddQueue.Dequeue();
                    }

                    if (TempCheck(now.Document))
                    {
                        continue;
                    }

                    // This is because we consider the document window to just be a part of the document view, meaning that this leads to random event handlers breaking on a new document open
                    // due to how early we attach them. eg new phantom documents would have given the main windows sidebards the document context of the phantom doc.
                    // This ultimately breaks the clipboard creation - which looped over all the main windows child views after creating a phantom doc, and applied it to each of the dockcontrols
                    // depending on their main windows document context. The sidebars would be the first of these so worked until testing the new markups tab. This is untangleable until
                    // the doc view is less godlike. But it fundamentally comes down to the fact that the main windows sidebars are attached irrespective the of routed documents.
                    if (!now.Document.IsTempRemote && _documentContext.Document != now.Document)
                        continue;

                    ProcessOnAdd(now, out var rebuildRequiredAdd);
                    rebuildRequired |= rebuildRequiredAdd;
                }
                // Rebuilds were suspended for the whole drain so that many adds cost one rebuild;
                // this must be resumed before the single Rebuild below or that rebuild would be
                // deferred.
                TLView.ResumeRebuild();

                if (rebuildRequired)
                    TLView.Rebuild(false);

                var selection = _documentContext.ActiveAnnotations;

                // An empty or null selection clears the tree's selected node, so no node stays
                // highlighted for a markup that is not selected.
                if (selection == null || selection.Count == 0)
                {
                    // No selection.  Clear the focus of the control so the next arrow key keypress 
                    // doesn't capture focus to a visible node.  The user should first manually
                    // select a node in the tree first.
                    TLView.SelectedNode = null;
                }
                else if (Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotationsCount == 0)
                {
                    // If we are adding a whole new selection to replace the group or adding one item to the selection when nothing was selected in the group, we want to select it in the tree.
                    List<TLNode> nodes = FindNodes(selection);

                    TLView.UpdateSelectedNodes(nodes, false);

                    // For a single item select, we want to ensure it's visible.
                    if (nodes.Count == 1)
                     TLView.ScrollToNode(nodes[0], true);
                }
                else
                {
                    // If we adding a selection item to an existing group selection, then appending it to our selection.
                    List<TLNode> selectionNodes = FindNodes(Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations);

                    bool foundNewNode = false;
                    // The selection is only reset when at least one group node is not already
                    // selected, which avoids redundant selection churn on repeated events.
                    foreach (var node in selectionNodes)
                    {
                        if (!TLView.SelectedNodes.Contains(node))
                        {
                            foundNewNode = true;
                        }
                    }

                    if (foundNewNode)
                    {
                        TLView.UpdateSelectedNodes(selectionNodes, false); // This creates a new node selection.
                    }
                }
            }
            finally
            {
                _rebuildMarkupListLock.Release();
            }
        }

        private bool ProcessOnAdd(Annotation pAnnotation, out bool pRebuildRequired)
        {
            pRebuildRequired = false;

            if (TempCheck(pAnnotation.Document))
                return (false);

            try
            {
                AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
                if (markup != null)
                {
                    if (_documentContext != null)
                    {
                        // Replies that are not grouped children are inserted under their parent's
                        // node at the same index they hold in the parent's Replies array, so tree
                        // order matches reply order. A reply whose parent has no node gets no node
                        // and is not added at top level.
                        if (markup.InReplyTo != null && !markup.IsGroupedChild)
                        {
                            AnnotationMarkup parent = markup.InReplyTo;
                            int indexToParent = Array.IndexOf(parent.Replies, markup);

                            if (indexToParent >= 0)
                            {
                                TLNode nodeParent = FindNode(parent);
                                if (nodeParent != null)
                                {
                                    TLNode nodeReply = CreateNode(markup, false);

                                    nodeParent.InsertChild(indexToParent, nodeReply);
                                    AddLookup(markup, nodeReply);

                                    TLView.Rebuild(false);

                                    pRebuildRequired = true;
                                }
                            }

                            // Update that reply status history panel if available:
                            if (!TLView.RebuildSuspended && markup.InReplyToRoot != null && AnnotationText.IsStatusMarkup(markup))
                                UpdateNode(markup.InReplyToRoot, out pRebuildRequired);

                            return (true);
                        }

                        bool toAdd = ValidateAnnotation(markup, false, true);

                        if (toAdd)
                        {
                            // Any existing node for the markup is removed before a new one is
                            // created, so a markup re-added to the list never appears twice.
                            TLNode nodeDelete = FindNode(markup);
                            if (nodeDelete != null)
                            {
                                TLView.RemoveAutoNode(nodeDelete);
                                RemoveLookup(markup);
                            }

                            // Ungrouped markups, and grouped ones not treated as a group, get
                            // their own node; otherwise only a group parent creates a node, and
                            // group children get none here.
                            if (!markup.IsGrouped || !markup.TreatAsGroup)
                            {
                                TLNode nodeNew = CreateNode(markup, true);

                                if (nodeNew != null)
                                {
                                    // It would make more sense for the filter to handle this, but this must be done now since the node is being added to the tree.
                                    bool filter = Filter3(_documentContext, markup);

                                    // Hidden state is set before the node enters the tree so a
                                    // filtered markup never flashes visible until the next filter
                                    // pass.
                                    nodeNew.Hidden = filter;
                                    SetAnnotationFilter(markup, filter);

                                    TLView.AddAutoNode(nodeNew);
                                    AddLookup(markup, nodeNew);

                                    TLView.Rebuild(false);

                                    pRebuildRequired = true;
                                }

                                // Added to the top-level list even when CreateNode returned null.
                                _topLevelAnnotations.Add(markup);
                            }
                            else
                            {
                                if (markup.IsGroupedParent)
                                {
                                    CreateGroupParentNode(markup);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Set markup data into a custom column of the markup.
        /// </summary>
        /// <param name="pMarkup">Markup for whom data to be set</param>
        /// <param name="pTransactionText">Custom text for transaction</param>
        /// <param name="pIndex">Column index</param>
        /// <param name="pText">Column text</param>
        /// <param name="pDoViewRefresh">Whether or not to refresh the view after data is set. This should not be necessary on full sets outside of the column management dialog.</param>
        /// <param name="pReformatMeasure">Whether the measurement is reformatted</param>
        public void SetColumnMarkupData(AnnotationMarkup pMarkup, string pTransactionText, int pIndex, string pText,
            bool pDoViewRefresh, bool pReformatMeasure = false)
        {
            // Column containers must exist on the document before column data is written.
            ApplyDefaultColumns(pMarkup.Document);
            try
            {
                // The edit runs inside a batch so it does not mark the document modified; End is
                // in finally so a throw cannot leave the batch open.
                Redline.Core.BatchAnnotationManager.Begin(pMarkup.Document, pTransactionText); // We do not want this editing process to flag the document as modified.
                pMarkup.SetBSIColumnData(pIndex, pText, pReformatMeasure); // For now, this is invariably called internally to catch Markups and Groups containing Measurements with *changing* totals.

                // This may look odd, but the cost of reformatting and updating the label is neglectible compared to the added complexity of previously determining whether or not to do so.
                // *Any* of the following column indexes could identify the annotation as a measurement and have had their values changed, which would merit reformatting and updating the label.
                if (pMarkup.LabelReferencesCustomColumnType(BSIColumnItem.BSIColumnItemType.PartNumber) ||
                    pMarkup.LabelReferencesCustomColumnType(BSIColumnItem.BSIColumnItemType.Model) ||
                    pMarkup.LabelReferencesCustomColumnType(BSIColumnItem.BSIColumnItemType.Quantity) ||
                    pMarkup.LabelReferencesCustomColumnType(BSIColumnItem.BSIColumnItemType.Invalid))
                    pMarkup.EditReformatMeasureRebuild();

                // For a count measurement the same column value is copied to each group child,
                // which is then reformatted so its label matches the parent.
                if (pMarkup is AnnotationMeasureCount)
                {
                    foreach (AnnotationMarkup child in pMarkup.GetGroupChildren())
                    {
                        Annotation annot = child;
                        annot.SetBSIColumnData(pIndex, pText, false);
                        annot.EditReformatMeasureRebuild();
                    }
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(pMarkup.Document);
            }

            if (pDoViewRefresh)
                Redline.Core.DoViewRefresh(pMarkup.Document, GraphicsUtil.RefreshFlags.Visual);
        }

        /// <summary>
        /// When markups are edited or added, this ensures the markup column data containers are set up. This is done on the client model (without a transaction or calling SetMarkupData); use EnsureColumnsAreSetup() to set them up when a document has been opened or when importing from PDF.
        /// </summary>
        /// <param name="pDoc"></param>
        public void ApplyDefaultColumns(Document pDoc)
        {
            // markups sent through studio already had there columns during localisation. the below call to document catalogue was returning null columns at this point, even though they are set in the catalogue during the EnsureColumnSetup. Additionally, the columns still need to be refreshed here even if the markup has columns already.
           if (!pDoc.IsRemote)
            {
                BSIColumns tempColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
                if (tempColumns != null)
                {
                    if (pDoc.DocCatalog.BSIColumns == null)
                    {
                        pDoc.TransactionStart(CoreLoc.Translated.StrInitializeCustomColumns, DocTransRebuildEnum.DoRedraw);
                        try
                        {
                            // The markup list is rebuilt inside the same transaction so the new
                            // columns appear in the tree. On failure the transaction is cancelled
                            // and the error reported, leaving the document without columns.
                            pDoc.DocCatalog.CreateBSIColumns().LoadFromExisting(tempColumns);
                            this.RebuildMarkupList(_documentContext);
                            pDoc.TransactionEnd();
                        }
                        catch (Exception e)
                        {
                            pDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                            PDFUtil.Report.Err(e);
                            // ignore error
                        }
                    }
                }
            }
        }

        #endregion

        private void TLViewOnNodeCollapseChanged(TLNode pSender)
        {
            // To make the grid polace the expand/collapse toggle at the right
            // place.
            RefreshDisplay();
        }

        /// <summary>
        /// Layer checkboxes update optional content directly, with no transaction, and refresh the
        /// view; other checkboxes are cancelled unless a listener handles them. Rows not tagged
        /// with a markup always cancel.
        /// </summary>
        private void TLViewOnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox,
            TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            AnnotationMarkup markup = pCheckBox.Parent.Tag as AnnotationMarkup;
            if (markup == null)
            {
                e.Cancel = true;
                return;
            }

            if (pCheckBox.Column == ColumnLayer)
            {
                (pCheckBox as Layers.TLSubItemLayer).UpdateOptionalContent(); // No transaction.

                // A phantom document's markups do not refresh the real tab, so the refresh goes to
                // the underlying real document.
                if (markup.Document is PhantomDocument) // When in a multi-document view, the markup doc may be a phantom. However, 
                {                                       // the refresh call lives on the real document it modifies.
                    
                    PhantomDocument pDoc = markup.Document as PhantomDocument; 
                    
                    // Since the markups in the phantom document are flagged as belonging to it
                    // they don't refresh the real tab. Hence the need to refresh the real underlying document.
                    
                    Redline.Core.DoViewRefresh(pDoc.RealDocument, GraphicsUtil.RefreshFlags.Visual | GraphicsUtil.RefreshFlags.Measure);
                }
                else
                {
                    Redline.Core.DoViewRefresh(markup.Document, GraphicsUtil.RefreshFlags.Visual | GraphicsUtil.RefreshFlags.Measure);
                }
            }

            else
            {
                if (OnCheckBoxCheckChanged != null)
                {
                    OnCheckBoxCheckChanged(pCheckBox, e);
                }
                else
                { 
                    e.Cancel = true; // If this side of the check events is not being listened for, we don't want to change.

                }
            }
        }

        /// <summary>
        /// Double-left-click opens the editor that matches the sub-item type; right-click shows
        /// either the tree-wide or the node context menu.
        /// </summary>
        private void TLViewOnSubItemMouseDown(ATLSubItem pSender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (e.Clicks == 2)
                {
                    if (pSender is TLSubItemTextbox)
                    {
                        TLSubItemTextbox pSubtexbox = pSender as TLSubItemTextbox;
                        if (pSubtexbox.Column == ColumnComments)
                        {
                            EditRichTextBox(pSubtexbox);
                        }
                        else if (EditTextBox(pSubtexbox))
                            FocusTextBox(e.Location);
                    }
                    else if (pSender is TLSubItemCombobox)
                    {
                        TLSubItemCombobox pSubCombobox = pSender as TLSubItemCombobox;
                        EditComboBox(pSubCombobox);
                    }
                    else if (pSender is Markup.TLSubItemComboboxLazy)
                    {
                        Markup.TLSubItemComboboxLazy pSubCombobox = pSender as Markup.TLSubItemComboboxLazy;
                        EditComboBox(pSubCombobox);
                    }
                    else if (pSender is Markup.TLStatusHistoryCombobox)
                    {
                        Markup.TLStatusHistoryCombobox pStatusCombo = pSender as Markup.TLStatusHistoryCombobox;
                        EditStatusHistory(pStatusCombo);
                    }
                    else if (pSender is TLSubItemDate)
                    {
                        TLSubItemDate pDatebox = pSender as TLSubItemDate;
                        EditDateTime(pDatebox);
                    }
                    else if (pSender is Markup.TLSubItemNumber)
                    {
                        Markup.TLSubItemNumber pSubNumber = pSender as Markup.TLSubItemNumber;
                        EditNumericUpDown(pSubNumber);
                    }
                    else if (pSender is Markup.TLSubItemRichTextbox)
                    {
                        Markup.TLSubItemRichTextbox pSubRichTextBox = pSender as Markup.TLSubItemRichTextbox;
                        EditRichTextBox(pSubRichTextBox);
                    }
                    else if (pSender is TLSubItemColor)
                    {
                        // Colour edits need a writable sub-item, comment permission on the
                        // document, and a markup that is neither locked nor read-only.
                        if (pSender.Parent.Tag is AnnotationMarkup
                            && !pSender.ReadOnly
                            && (pSender.Parent.Tag as AnnotationMarkup).Document.DocSecurityFlags.CanComment)
                        {
                            //Not allowed if collab locked
                            if (!(pSender.Parent.Tag as AnnotationMarkup).Locked && !(pSender.Parent.Tag as AnnotationMarkup).ReadOnly)
                            {

                                // Group parents other than count measurements change the colour of
                                // the whole group, and only when the collaboration markup
                                // properties feature is enabled.
                                if ((pSender.Parent.Tag as AnnotationMarkup).IsGroupedParent && !((pSender.Parent.Tag as AnnotationMarkup) is AnnotationMeasureCount))
                                {
                                    if (!EntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
                                    {
                                        return;
                                    }

                                    List<Annotation> multiAnnots = (pSender.Parent.Tag as AnnotationMarkup).GetGroup();

                                    // The picker opens from a 10 ms timer tick instead of straight
                                    // from the click handler; the group list travels in the
                                    // timer's Tag.
                                    Timer t = new Timer();
                                    t.Interval = 10; // There are some weird behaviors that arrisen from going straight to the picker on the click event. This is a hack.
                                    t.Tick += new EventHandler(this.ShowMultiAnnotationColorChangerTick);
                                    t.Tag = multiAnnots;
                                    t.Start();
                                }
                                else
                                {
                                    // Set some state variables so that the colour picker can keep track of things:
                                    _colorNode = pSender.Parent;
                                    var countAnn = (pSender.Parent.Tag as AnnotationMeasureCount);
                                    // Custom count measurements keep their colour; the picker is
                                    // not shown for them.
                                    if (countAnn != null && countAnn.IsCustom)
                                    {
                                        return;
                                    }
                                    BBColorPickerDropDown.Show(TLView, e.Location, false, true, (pSender as TLSubItemColor).Color,
                                        OnColorSelection, ColorSources.Line);
                                }
                            }
                        }
                    }
                    else if (pSender is Layers.TLSubItemLayer)
                    {
                        Layers.TLSubItemLayer pSubLayer = pSender as Layers.TLSubItemLayer;
                        // A click on the layer checkbox itself is left to the checkbox handler;
                        // only clicks elsewhere in the cell open the layer drop-down, and only for
                        // a writable, unlocked active annotation.
                        if (!pSubLayer.CheckRectangle.Contains(e.Location) && !pSubLayer.ReadOnly &&
                            !pSubLayer.ReadOnly && Redline.Core.ActiveDocumentContext != null)
                        {
                            Annotation pAnnot = Redline.Core.ActiveDocumentContext.ActiveAnnotation;
                            if (pAnnot == null || pAnnot.ReadOnly || pAnnot.Locked)
                                return;
                            DockTabLayers layer = Redline.Core.DockTabs["Layers"] as DockTabLayers;
                            if (layer != null)
                            {
                                Layers.LayersDropDown dd = layer.BuildContextMenuDropDown(24);
                                if (dd != null)
                                    dd.Show(TLView, pSubLayer.Column.X, pSubLayer.Rectangle.Bottom);
                            }
                        }
                    }
                    else if (pSender is Markup.TLSubItemMeasure)
                    {
                        var pSubMeasure = pSender as Markup.TLSubItemMeasure;
                        if (pSubMeasure != null && EditMeasureBox(pSubMeasure))
                            FocusTextBox(e.Location);
                    }
                    else if (pSender is Markup.TLSubItemCaptureBox)
                    {
                        var markup = pSender.Parent.Tag as AnnotationMarkup;
                        // Capture only starts for markups that already have attachments; captured
                        // images, video and audio are attached to that markup in the current
                        // document context.
                        if (markup.Attachments.Count > 0 && _documentContext != null)
                        {
                            var camera = new View.MarkupButtons.PhotoPreview.CameraCapture(markup);

                            camera.OnImageCaptured += pImage =>
                            {
                                View.MarkupButtons.PhotoPreview.CameraCapture.AttachImage(pImage, markup,
                                    _documentContext, null);
                            };

                            camera.OnVideoCaptured += pFilepath =>
                            {
                                View.MarkupButtons.PhotoPreview.CameraCapture.AttachVideo(pFilepath, markup,
                                    _documentContext, null);
                            };

                            camera.OnAudioCaptured += pFilepath =>
                            {
                                View.MarkupButtons.PhotoPreview.CameraCapture.AttachAudio(pFilepath, markup,
                                    _documentContext, null);
                            };

                            camera.Begin(View.MarkupButtons.PhotoPreview.CameraDropDownMode.Preview, _dmsManager);
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (_documentContext != null)
                {
                    string copyString = pSender.GetCopyString(true); //Common between both context menus.

                    // If the user right clicked outside the nodes, we don't want the TLNode object
                    if (pSender.Parent is TLTree)
                    {
                        _contextMenuStripTree.Tag = pSender; //store the underlying nodeSubItem (useful for plugins that want to act on the custom/column items)

                        if (!string.IsNullOrEmpty(copyString))
                        {
                            _copyTreeContextMenuToolStripMenuItem.Enabled = true;
                            _copyTreeContextMenuToolStripMenuItem.Tag = copyString;
                            _copyTreeContextMenuToolStripMenuItem.Text = String.Format(CoreLoc.Translated.StrCopy + " '{0}'", copyString);
                        }
                        else
                        {
                            _copyTreeContextMenuToolStripMenuItem.Enabled = false;
                            _copyTreeContextMenuToolStripMenuItem.Tag = null;
                            _copyTreeContextMenuToolStripMenuItem.Text = CoreLoc.Translated.StrCopy;
                        }

                        _expandTreeContextMenuToolStripMenuItem.Text = pSender.Parent.Collapsed ? CoreLoc.Translated.StrExpand : CoreLoc.Translated.StrCollapse;

                        _contextMenuStripTree.Show(this, e.X, e.Y + m_oToolStrip.Height);
                    }
                    else
                    {                       
                        if(!string.IsNullOrEmpty(copyString))
                        {
                            _copyNodeMenuItem.Enabled = true;
                            _copyNodeMenuItem.Tag = copyString;

                            // Menu text is cut for display only; the Tag keeps the full string.
                            // Text longer than 128 characters is shown as its first 64 followed by
                            // "...", so a 200-character value shows 64 characters.
                            copyString = copyString.Replace('\r', ' ');
                            if (copyString.Length > 128)
                            {
                                copyString = copyString.Substring(0, 64);
                                copyString += "..."; // The full info can be seen in the tree. This is just to give an indicator of what is being copied.
                            }

                            _copyNodeMenuItem.Text = String.Format(CoreLoc.Translated.StrCopy + " '{0}'", copyString);
                        }
                        else
                        {
                            _copyNodeMenuItem.Enabled = false;
                            _copyNodeMenuItem.Tag = null;
                            _copyNodeMenuItem.Text = CoreLoc.Translated.StrCopy;
                        }

                        _expandCollapseNodeMenuItem.Text = pSender.Parent.Collapsed ? CoreLoc.Translated.StrExpand : CoreLoc.Translated.StrCollapse;
                        // Expand/collapse is disabled on nodes without children.
                        _expandCollapseNodeMenuItem.Enabled = pSender.Parent.Children.Count > 0;

                        OnBeforeContextMenuShow?.Invoke(pSender, e);

                        // Remember which annot the was user right clicked on
                        RightClickedNodeAnnot = pSender.Parent.Tag as Annotation;

                        m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
                    }
                }
            }
        }
    }

}
