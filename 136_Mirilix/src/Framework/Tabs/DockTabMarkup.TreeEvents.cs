/*
 * Keeps the markup list pane's tree in step with the document and turns the user's actions in the
 * tree into document actions. Annotation added, modified and removed events arrive from the
 * document context. Each handler returns early while a batch is queuing or the document is an
 * ignored temporary one, hops to the UI thread with BeginInvoke when needed, and then adds,
 * replaces or removes auto nodes in tlView before rebuilding and refreshing. In the other
 * direction, selection, checkbox and mouse events on rows become canvas selection, zoom, layer
 * toggles, camera capture and a context menu. The header filter drop-down and the author filter
 * write into the tab's markup filter info and rebuild the whole list. m_oFilterColumn and
 * m_oFilterItems carry the open drop-down's state from the button handler to its release callback.
 */
using System;
using Mirilix.Windows.UI.WinForms.Controls;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Utilities.GUI.TreeListView;

using DradeZa;
using DradeZa.Columns;
using DradeZa.Util;
using DradeZa.Annotations;

using Mirilix.Framework.View;

using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Annotations.RichText;

using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Filter;

using Mirilix.Framework.Dialogs.Markup.Filter;

using Mirilix.Framework.View.MarkupButtons.PhotoPreview;

namespace Mirilix.Framework.Tabs
{
    using static Mirilix.Framework.Redline;

    /// <summary>
    /// Provides the sidebar functionality of the markup list pane
    /// </summary>
    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// The column whose header filter drop-down is open, and the cells offered in it.
        /// </summary>
        private TLColumn m_oFilterColumn;
        /// <summary>
        /// Filled by the header filter button handler and read later by its release callback and
        /// the custom filter dialog, so both belong to the drop-down shown most recently.
        /// </summary>
        private List<ATLSubItem> m_oFilterItems;

        /// <summary>
        /// Set while a selection made in the list is passed on to the document.
        /// </summary>
        private bool m_oTreeList_SubItemsSelectChanged_Cool;

        #region Refresh

        /// <summary>
        /// This should be called when the Annotations are added to the document.
        /// Internally this method adds the Markup to the MarkupList.
        /// Only to be called from DockTabMarkup.
        /// </summary>
        /// <param name="markups">The Annotations to add to the List.</param>
        private void AddMarkup(List<Annotation> markups)
        {
            // Any node already shown for an annotation is removed before a node is built for it,
            // so adding the same annotation twice leaves one node and not two.
            foreach (Annotation markup in markups)
            {
                TLNode fnode = FindNode(markup);
                if (fnode != null)
                {
                    tlView.RemoveAutoNode(fnode, false);
                }

                // Annotations that are not AnnotationMarkup get only the removal above and no new
                // node.
                AnnotationMarkup markupM = markup as AnnotationMarkup;

                if (markupM != null)
                {
                    // A group parent stands for the whole group. Nodes that its children may have
                    // as top-level entries are removed first, because they are shown again beneath
                    // the group node.
                    if (markupM.IsGroupedParent)
                    {
                        foreach (AnnotationMarkup sub in markupM.GetGroupChildren())
                        {
                            fnode = FindNode(sub);
                            if (fnode != null)
                            {
                                tlView.RemoveAutoNode(fnode, false);
                            }
                        }

                        // The group node carries the parent markup both as GroupTag and as Tag.
                        // The selection handler uses a non-null GroupTag to spot a group header
                        // and expand it into its descendants.
                        TLNode node = new TLNode();
                        node.GroupTag = markupM;
                        node.Tag = markupM;
                        node.NestingNode = markupM.GroupNesting;
                        node.Image = AnnotationImages.GetImage(markupM);
                        node.ImageSelected = AnnotationImages.GetImage(markupM, true, false);
                        // A null or empty group subject falls back to the generic group caption
                        // from the resources.
                        if (markupM.GroupNesting != null && markupM.GroupNesting.Subject != null && markupM.GroupNesting.Subject != "")
                        {
                            node.GroupSubject = markupM.GroupNesting.Subject;
                        }
                        else
                        {
                            node.GroupSubject = Properties.Resources.MsgSubjectGroup;
                        }

                        // Chooses between cells built from the group nesting and the plain cells
                        // of the parent markup, as decided by CheckCreateGroupSubItems.
                        if (CheckCreateGroupSubItems(markupM))
                            AddGroupSubItems(node, markupM.GroupNesting, markupM, true);
                        else
                            AddSubItems(node, markupM);

                        tlView.AddAutoNode(node);
                        // Reads GroupNesting without a null check, while the subject test above
                        // allows a null GroupNesting.
                        AddNestedChildNodes(markupM.GroupNesting.ChildNodes, node, null);
                    }
                    else if (!markupM.IsGroupedChild)
                    {
                        // Markups that are neither group parents nor grouped children become
                        // ordinary top-level nodes. Grouped children are never added on their own
                        // here and appear only through their parent's nested child nodes.
                        TLNode find = FindNode(markupM);

                        if (find != null)
                        {
                            tlView.RemoveAutoNode(find, false);
                        }

                        tlView.AddAutoNode(CreateNode(markupM, true));
                    }
                }
            }
            // A single rebuild after the whole batch instead of one for each markup. It runs even
            // when the list is empty.
            tlView.Rebuild(true);
        }

        /// <summary>
        /// This method is called when an annotation is added.
        /// </summary>
        /// <param markup=""></param>
        void DocumentContextEvents_AnnotationAdded(Annotation pAnn)
        {
            // While a batch of annotation changes is queuing, single events are dropped. The batch
            // path is expected to rebuild the list as a whole.
            if (Core.BatchAnnotationManager.AnyQueing)
                return;

            if (IgnoreDocTemp(pAnn.Document))
                return;

            // Events for Core.TempDocument are dropped. An added annotation then follows the same
            // path as a modified one, and that path creates its node when it matches the list.
            if (pAnn.Document != Core.TempDocument)
            {
                if (InvokeRequired)
                {
                    // BeginInvoke queues the work on the UI thread and returns at once, so the
                    // tree is changed only on the thread that owns it, and only after this handler
                    // has returned.
                    this.BeginInvoke(new HandlerAnnotation(InternalAnnotationModified), new object[] { pAnn });
                    return;
                }

                InternalAnnotationModified(pAnn);
            }
        }

        /// <summary>
        /// This method is called when markups are removed from our document.
        /// </summary>
        /// <param markup=""></param>
        void DocumentContextEvents_AnnotationRemoved(Annotation pAnn)
        {
            // Same guards as the add handler, except that annotations of Core.TempDocument are not
            // excluded here.
            if (Core.BatchAnnotationManager.AnyQueing)
                return;

            if (IgnoreDocTemp(pAnn.Document))
                return;

            if (InvokeRequired)
            {
                this.BeginInvoke(new HandlerAnnotation(InternalAnnotationRemoved), new object[] { pAnn });
                return;
            }

            InternalAnnotationRemoved(pAnn);
        }

        /// <summary>
        /// RefreshDisplay runs whenever the removal helper returns true, which is the case for
        /// every document not ignored by IgnoreDocTemp.
        /// </summary>
        void InternalAnnotationRemoved(Annotation pAnn)
        {
            bool markupAdded;
            if (InternalAnnotationRemovedMarkup(pAnn, out markupAdded))
                RefreshDisplay();
        }

        /// <summary>
        /// markupAdded ends up true if the markup was taken out of lMarkups or its node was taken
        /// out of the tree. It tells the caller whether anything visible changed.
        /// </summary>
        bool InternalAnnotationRemovedMarkup(Annotation pAnn, out bool markupAdded)
        {
            markupAdded = false;

            if (IgnoreDocTemp(pAnn.Document))
                return false;

            AnnotationMarkup markup = pAnn as AnnotationMarkup;

            if (markup != null)
            {
                // Only AnnotationMarkup instances are kept in lMarkups, so other annotation types
                // skip this step.
                if (lMarkups.Contains(markup))
                {
                    lMarkups.Remove(markup);
                    markupAdded = true;
                }
            }

            // Subscribers are told of the delete before the node leaves the tree, so they can
            // still find it.
            if (OnProcessDelete != null)
                OnProcessDelete();

            TLNode node = FindNode(pAnn);
            if (node == null)
                node = FindNode(pAnn);
            if (node != null)
            {
                // The selection is cleared before a selected node is removed, so SelectedNode
                // never points at a node that is gone.
                if (node == tlView.SelectedNode)
                {
                    tlView.SelectedNode = null;
                }
                tlView.RemoveAutoNode(node, false);
                markupAdded = true;
            }

            // Returns true even when nothing was found to remove.
            return true;
        }

        /// <summary>
        /// When a page's columns change, the document is given the default custom columns if it has
        /// none. Temporary documents that IgnoreDocTemp excludes are skipped.
        /// </summary>
        void DocumentContextEvents_ColumnsChanged(Page pPage)
        {
            Document fDoc = pPage.Document;

            if (IgnoreDocTemp(fDoc))
                return;

            ApplyDefaultColumns(pPage.Document);
        }

        /// <summary>
        /// Returns true to ignore, false to do the default
        /// </summary>
        /// <param markup=""></param>
        /// <returns></returns>
        bool IgnoreDocTemp(Document pDoc)
        {
            // A temporary remote document is always processed. Any other document is ignored
            // exactly when it is temporary. For example, IsTempRemote true with IsTemp true gives
            // false, so the event is handled.
            if (pDoc.IsTempRemote)
                return false;

            return pDoc.IsTemp;
        }

        /// <summary>
        /// This method is called when a markup has its properties changed.
        /// </summary>
        /// <param markup=""></param>
        void DocumentContextEvents_AnnotationModified(Annotation pAnn)
        {
            // Same pattern as the add handler: drop while a batch queues, drop ignored temp
            // documents, then marshal to the UI thread.
            if (Core.BatchAnnotationManager.AnyQueing)
                return;

            if (IgnoreDocTemp(pAnn.Document))
                return;

            if (InvokeRequired)
            {
                this.BeginInvoke(new HandlerAnnotation(InternalAnnotationModified), new object[] { pAnn });
                return;
            }
            InternalAnnotationModified(pAnn);
        }

        void InternalAnnotationModified(Annotation pAnn)
        {
            int screenIndex;
            // The node at the top of the visible area and its screen index are taken before the
            // tree changes, so AvoidScrolling can put the view back where it was after the
            // rebuild.
            TLNode t = tlView.FindNodeOnScreen(out screenIndex);

            bool markupAdded;
            // Rebuild, scroll restore and display refresh run only if the helper returns true,
            // which is false only for ignored temp documents.
            if (InternalAnnotationModifiedMarkup(pAnn, out markupAdded))
            {
                tlView.Rebuild(false);
                if (t != null)
                {
                    tlView.AvoidScrolling(t, screenIndex);
                }
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Returns true for every document not ignored, whether or not a node changed. markupAdded
        /// reports whether a node was inserted, added or updated.
        /// </summary>
        bool InternalAnnotationModifiedMarkup(Annotation pAnn, out bool markupAdded)
        {
            markupAdded = false;

            if (IgnoreDocTemp(pAnn.Document))
                return false;

            AnnotationMarkup markup = pAnn as AnnotationMarkup;
            if (markup != null)
            {
                if (m_oDocContext != null)
                {
                    // A reply that is not inside a group is placed under its parent's node at the
                    // same position it holds in the parent's Replies array. If the markup is not
                    // found in that array, or the parent has no node, no node is inserted.
                    if (markup.InReplyTo != null && !markup.IsGroupedChild)
                    {
                        // Reply to somebody else
                        AnnotationMarkup parent = markup.InReplyTo;

                        var sibblings = parent.Replies;
                        // Array.IndexOf returns -1 when the markup is not among the replies, and
                        // the insert is then skipped.
                        var index = Array.IndexOf(sibblings, markup);
                        if (index >= 0)
                        {
                            TLNode parentNode = FindNode(parent);
                            if (parentNode != null)
                            {
                                TLNode newNode = CreateNode(markup, false);
                                // For example, a reply at index 2 of three replies becomes the
                                // parent node's third child.
                                parentNode.InsertChild(index, newNode);
                                tlView.Rebuild(false);
                                markupAdded = true;
                            }
                        }


                        // When a reply carries a state model, the root of its reply chain is
                        // updated as well, so a status shown on the root reflects the change. This
                        // out parameter overwrites the markupAdded set by the insert above.
                        if (markup.InReplyToRoot != null && markup is AnnotationText && (markup as AnnotationText).StateModel != null)
                        {
                            //then we are changin the status of a child, send to parent
                            UpdateNode(markup.InReplyToRoot, out markupAdded);
                        }
                    }
                    else if (Matches(markup, false, true))
                    {
                        // A markup that passes Matches is shown again from scratch: its old node
                        // is removed and a new one is created, so edited properties show up in the
                        // cells.
                        TLNode node = FindNode(markup);

                        if (node != null)
                        {
                            tlView.RemoveAutoNode(node, false);
                        }

                        // Markups that are ungrouped, or grouped but not treated as a group, get
                        // their own node. A grouped parent that is treated as a group has its
                        // existing group node updated in place.
                        if (!markup.IsGrouped || !markup.TreatAsGroup)
                        {
                            TLNode newNode = CreateNode(markup, true);
                            if (newNode != null)
                            {
                                // The node is kept in the tree but hidden when Filter3 filters it
                                // out, and the filtered state is recorded on the annotation so
                                // other views can read it.
                                bool filtered = Filter3(m_oDocContext, markup);
                                newNode.Hidden = filtered;
                                SetAnnotationFiltered(markup, filtered);
                                tlView.AddAutoNode(newNode);
                                tlView.Rebuild(false);
                                markupAdded = true;
                            }

                            // This adds to lMarkups without checking Contains, unlike the
                            // removal path.
                            lMarkups.Add(markup);
                        }
                        else if (markup.IsGroupedParent)
                        {
                            // Grouped children treated as a group fall through both branches and
                            // are not touched here.
                            UpdateNode(markup, out markupAdded);
                        }
                    }
                }

            }
            return true;
        }

        #endregion

        #region Document Related Methods

        /// <summary>
        /// Sets the column value for a given markup. Does `NOT` refresh the tab!
        /// </summary>
        public void SetColumnMarkupData(AnnotationMarkup pMarkup, string pTransactionText, int pIndex, string pText, bool pDoViewRefresh)
        {
            // Makes sure the document has its custom column set before a value is written into one
            // of its columns.
            ApplyDefaultColumns(pMarkup.Document);

            try
            {
                // The column write happens inside a batch so the annotation events it raises are
                // not handled one by one; the handlers here return at once whenever AnyQueing is
                // true.
                Core.BatchAnnotationManager.Begin(pMarkup.Document, pTransactionText, null);
                pMarkup.SetBSIColumnData(pIndex, pText);
            }
            finally
            {
                // End is in finally, so the batch is closed even if SetBSIColumnData throws.
                Core.BatchAnnotationManager.End(pMarkup.Document);
            }

            // The caller decides whether the view refreshes; the list tab itself is not rebuilt
            // here.
            if (pDoViewRefresh)
                Core.DoViewRefresh(pMarkup.Document);
        }

        /// <summary>
        /// Gives a local document a copy of the default custom columns held by the temp document's
        /// catalog, but only once. A remote document, a missing source, or a document that already
        /// has columns returns without change.
        /// </summary>
        public void ApplyDefaultColumns(Document pDoc)
        {
            if (pDoc.IsRemote)
                return;

            BSIColumns sourceCol = Core.TempDocument.DocCatalog.BSIColumns;
            if (sourceCol == null)
                return;

            var docCatalog = pDoc.DocCatalog;
            BSIColumns col = docCatalog.BSIColumns;
            // Existing columns are never overwritten, so calling this on every column change or
            // column write costs only these checks.
            if (col != null)
            {
                return;
            }

            // ---------------------------
            // newly create/modify document scope below
            // ---------------------------

            pDoc.TransactionStart(Properties.Resources.StrInitializeCustomColumns, DocTransRebuildEnum.none);

            try
            {
                // Creating and filling the columns and rebuilding the list happen inside one
                // document transaction, so they are committed together by TransactionEnd.
                col = docCatalog.CreateBSIColumns();
                col.LoadFromExisting(sourceCol);
                // The rebuild uses the tab's current document context and not pDoc.
                RebuildMarkupList(m_oDocContext);
                pDoc.TransactionEnd();
            }
            catch (Exception e)
            {
                // On any exception the transaction is cancelled and the error is reported instead
                // of being thrown to the caller.
                pDoc.TransactionCancelInvoke(Core.GetInvoker(), true);
                PDFUtil.Report.Err(e);                
            }
        }

        #endregion

        #region Tree Events
        /// <summary>
        /// This method know when a node is expanded/collapsed, so it should re-invoke the size event. 
        /// </summary>
        /// <param markup=""></param>
        private void TreeListChanged(TLNode node)
        {
            // Expanding or collapsing changes the tree's height, so the display is refreshed to
            // fit.
            RefreshDisplay();
        }

        /// <summary>
        /// Handles a checkbox change in a markup row; the layer column toggles the layer state.
        /// </summary>
        void m_oTreeList_SubItemCheckboxCheckChanged(TLSubItemCheckbox itemCheckbox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            // Nodes whose Tag is not a markup, such as an ungrouped root, never accept a checkbox
            // change: the change is cancelled.
            AnnotationMarkup markup = itemCheckbox.Parent.Tag as AnnotationMarkup;
            if (markup == null)
            {
                // ungrouped root, tag is null
                e.Cancel = true;
                return;
            }

            // The layer column is handled here. The layer state change is applied and the view is
            // refreshed, and the handler returns without raising OnCheckBoxCheckChanged.
            if (itemCheckbox.Column == m_oLayer)
            {
                (itemCheckbox as TLSubItemLayer).CheckLayerStateChange();

                if (markup.Document.IsTempRemote)
                    Core.DoViewRefresh(markup.Document.RemoteDocument.Document);
                else
                    Core.DoViewRefresh(markup.Document);

                return;
            }

            // Other checkbox columns are delegated to the subscriber. With no subscriber the
            // change is cancelled, so the box does not change state.
            if (OnCheckBoxCheckChanged != null)
                OnCheckBoxCheckChanged(itemCheckbox, e);
            else
                e.Cancel = true;
        }

        /// <summary>
        /// Handles both a left double-click on a capture box cell and a right-click on any row. A
        /// single left click does nothing here.
        /// </summary>
        void m_oTreeList_RowMouseLeftDown(ATLSubItem pItem, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                if (pItem is TLSubItemCaptureBox)
                {
                    AnnotationMarkup annMarkup = pItem.Parent.Tag as AnnotationMarkup;
                    // Capture opens only for a markup that already has attachments and while a
                    // document context is present.
                    if (annMarkup.Attachments.Count > 0 && m_oDocContext != null)
                    {
                        var cap = new CameraCapture(annMarkup);
                        // Each lambda captures annMarkup and reads m_oDocContext when the capture
                        // finishes, not when it starts, so the context current at that moment
                        // receives the attachment.
                        cap.OnImageCaptured += pImage => { CameraCapture.AttachImage(pImage, annMarkup, m_oDocContext); };
                        cap.OnVideoCaptured += pFilepath => { CameraCapture.AttachVideo(pFilepath, annMarkup, m_oDocContext); };
                        cap.OnAudioCaptured += pFilepath => { CameraCapture.AttachAudio(pFilepath, annMarkup, m_oDocContext); };
                        cap.Begin(CameraDropDownMode.Preview);
                    }
                }
            }
            else if (e.Button == MouseButtons.Right && m_oDocContext != null)
            {
                // The copy string is taken first. The menu item's Tag holds the text that the copy
                // command uses, and its Text only shows it.
                var copyStr = pItem.GetCopyString(true);
                // The row belongs to a tree node: the copy caption shows the full string, and
                // neither OnBeforeContextMenuShow nor RightClickedNodeAnnot is touched.
                if (pItem.Parent is TLTree)
                {
                    m_oContextMenu.Tag = pItem;
                    if (!String.IsNullOrEmpty(copyStr))
                    {
                        copyMenuItem.Enabled = true;
                        copyMenuItem.Tag = copyStr;
                        copyMenuItem.Text = String.Format("{0} '{1}'", Properties.Resources.StrCopy, copyStr);
                    }
                    else
                    {
                        copyMenuItem.Enabled = false;
                        copyMenuItem.Tag = null;
                        copyMenuItem.Text = Properties.Resources.StrCopy;
                    }

                    // The expand item's caption follows the row's current state: Expand for a
                    // collapsed row, Collapse for an expanded one.
                    this.expandMenuItem.Text = pItem.Parent.Collapsed ? Properties.Resources.StrExpand : Properties.Resources.StrCollapse;

                    m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
                }
                else
                {
                    if (!String.IsNullOrEmpty(copyStr))
                    {
                        copyMenuItem.Enabled = true;
                        copyMenuItem.Tag = copyStr;
                        // The Tag keeps the original string. Only the caption has its carriage
                        // returns replaced by spaces, so a multi-line value shows on one line.
                        copyStr = copyStr.Replace('\r', ' ');

                        // Strings longer than 128 characters are cut to their first 64 plus "...".
                        // A 200-character value shows 64 characters and the dots, and a
                        // 100-character value is shown whole.
                        const int ENTIRE_COPY_MAX_SIZE = 128;
                        if (copyStr.Length > ENTIRE_COPY_MAX_SIZE)
                        {
                            copyStr = copyStr.Substring(0, 64);
                            copyStr += "...";
                        }

                        copyMenuItem.Text = String.Format("{0} '{1}'", Properties.Resources.StrCopy, copyStr);
                    }
                    else
                    {
                        copyMenuItem.Enabled = false;
                        copyMenuItem.Tag = null;
                        copyMenuItem.Text = Properties.Resources.StrCopy;
                    }

                    this.expandMenuItem.Text = pItem.Parent.Collapsed ? Properties.Resources.StrExpand : Properties.Resources.StrCollapse;
                    // Expand and collapse are disabled for rows without children.
                    this.expandMenuItem.Enabled = pItem.Parent.Children.Count > 0;

                    // Subscribers can adjust the menu before it opens, for example by enabling or
                    // hiding items for this row.
                    if (OnBeforeContextMenuShow != null)
                        OnBeforeContextMenuShow(pItem, e);

                    // The menu's commands act on the annotation of the right-clicked row.
                    RightClickedNodeAnnot = pItem.Parent.Tag as Annotation;

                    // The menu opens relative to this tab, with the toolstrip's height added to
                    // e.Y.
                    m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
                }
            }
        }

        /// <summary>
        /// This method is called when something is selected in the treelist.
        /// It highlights this location and zooms to it if only on element is selected.
        /// </summary>
        void m_oTreeList_SubItemsSelectChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pChange)
        {
            // Avoid `recursion exception` resulting from `DoViewRefresh()`'s `Application.DoEvents()`
            if (m_oTreeList_SubItemsSelectChanged_Cool)
                return;

            // The flag is set inside try and cleared in finally, so it is reset on every exit,
            // including the early return when there is no active document context.
            try
            {
                m_oTreeList_SubItemsSelectChanged_Cool = true;

                if (OnBeforeSelectedNodesChangedProcessed != null)
                {
                    OnBeforeSelectedNodesChangedProcessed();
                }

                // The active document context is read from Core and not from m_oDocContext, so the
                // selection goes to whichever document is active.
                var fMarkupView = Core.ActiveDocumentContext;
                if (fMarkupView == null)
                    return;

                List<Annotation> fSelectedMarkups = new List<Annotation>();

                // Starts true and stays true only if every selected annotation node sits under the
                // same group. An empty selection sets it false at once.
                var fOneUsingMarkupGroups = true;
                AnnotationMarkup fLastMarkupGroup = null;

                if (pNodes.Count == 0)
                    fOneUsingMarkupGroups = false;

                // Turn all of the selected nodes into Markups now
                if (pNodes.Count == 1 && pNodes[0].GroupTag != null && !tlView.AutoNodes.Contains(pNodes[0]))
                {
                    // A single group header that is not a top-level auto node is swapped for all
                    // nodes below it. The list is then selected with GetChildNodesRecursive's
                    // second argument true, so choosing a nested group selects its members.
                    var parentNode = pNodes[0];
                    var nodesList = tlView.GetChildNodesRecursive(parentNode, false);  // No subitems selected, no focus
                    pNodes.Clear();
                    pNodes.AddRange(nodesList);

                    nodesList = tlView.GetChildNodesRecursive(parentNode, true);
                    tlView.UpdateSelectedNodes(nodesList, false);
                }

                // Nodes whose Tag is not an annotation are skipped and do not affect the group
                // test. For example, two members of group G give true, a member of G and one of H
                // give false, and one top-level markup gives false because its parent has no
                // GroupTag.
                foreach (var fNode in pNodes)
                {
                    var fMarkup = fNode.Tag as Annotation;
                    if (fMarkup != null)
                    {
                        fSelectedMarkups.Add(fMarkup);

                        bool isSelectedMarkupGroup = false;
                        if (fNode.Parent != null && fNode.Parent.GroupTag != null)
                        {
                            AnnotationMarkup markupGroup = fNode.Parent.GroupTag as AnnotationMarkup;

                            if (fLastMarkupGroup == null)
                            {
                                fLastMarkupGroup = markupGroup;
                                isSelectedMarkupGroup = true;
                            }
                            else if (fLastMarkupGroup == markupGroup)
                            {
                                isSelectedMarkupGroup = true;
                            }
                        }
                        // Once false, the flag cannot become true again, because &= only clears
                        // it.
                        fOneUsingMarkupGroups &= isSelectedMarkupGroup;
                    }
                }

                // Zoom or jump happens only when exactly one annotation is selected and the
                // selection is not being set from code. The preference chooses zoom-to-fit over a
                // plain jump.
                if (fSelectedMarkups.Count == 1 && !bSettingSelectedNodes)
                {
                    if (APreferences.Keg.MarkupTabZoomFit)
                    {
                        Core.ActiveDocumentCanvas.ZoomFitMarkup(fSelectedMarkups[0], false);
                    }
                    else
                    {
                        Core.ActiveDocumentCanvas.JumpToMarkup(fSelectedMarkups[0]);
                    }
                }

                // Every annotation under the auto nodes is first removed from the in-group
                // selection, so stale members of a group selected earlier do not stay selected.
                foreach (var node in TLView.AutoNodes)
                {
                    DeselectMarkupGroup(node);
                }

                // The in-group selection is refilled only when all selected annotations come from
                // one group. Otherwise it is left empty.
                if (fOneUsingMarkupGroups)
                {
                    Core.ActiveDocumentContext.ClearSelectedInGroupAnnotations();
                    foreach (var item in fSelectedMarkups)
                    {
                        Core.ActiveDocumentContext.AddSelectedInGroupAnnotation(item);
                    }
                }
                else
                    Core.ActiveDocumentContext.ClearSelectedInGroupAnnotations();

                // The canvas selection is skipped while the extender is in phantom text edit mode.
                if (this.Extender == null || !this.Extender.IsPhantomTextEdit)
                {
                    // FR 36526 – multi-select markups in markup list to select multiple markups on canvas
                    fMarkupView.SelectAnnotations(fSelectedMarkups);
                }

                if (DialogRichTextPopup.RichTextPopupVisible)
                    DialogRichTextPopup.ClosePopup();

                // The refresh may pump messages, and the guard flag stops the nested selection
                // event this can cause from running this handler again.
                Core.DoViewRefresh(Core.ActiveDocumentView);
            }
            finally
            {
                m_oTreeList_SubItemsSelectChanged_Cool = false;
            }
        }

        /// <summary>
        /// Walks a node and all its descendants depth first, removing each annotation Tag from the
        /// active context's in-group selection.
        /// </summary>
        void DeselectMarkupGroup(TLNode pNode)
        {
            var markup = pNode.Tag as Annotation;
            if (markup != null)
            {
                Core.ActiveDocumentContext.RemoveSelectedInGroupAnnotation(markup);
            }

            foreach (var child in pNode.Children)
            {
                DeselectMarkupGroup(child);
            }
        }
        #endregion

        #region Overwrite Methods

        #region Marked Header and Filters
        /// <summary>
        /// This method returns the tagged value in the given subitem.
        /// </summary>
        /// <param unifiedSubItem="cu"></param>
        /// <returns></returns>
        internal object GetSubItemValue(ATLSubItem unifiedSubItem)
        {
            // Columns are matched by reference in a fixed order. Known columns are read through
            // their expected cell type, and any other column falls back to a test of the cell's
            // type. If nothing matches, the result is null.
            TLColumn column = unifiedSubItem.Column;
            object val = null;

            // Text columns give strings, checkbox columns bools, date columns DateTime values,
            // measures their formatted text and the layer column its OCGroup. The value becomes
            // the match value of a MarkupFilter, so its type must match what the filter compares.
            if (column == m_cmName)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oSubject)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_cmLocation)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_cmApproved)
                val = (unifiedSubItem as TLSubItemCheckbox).Checked;
            else if (column == m_oStatus)
                val = (unifiedSubItem as TLStatusHistoryCombobox).StateLatest;
            else if (column == m_cmExcludeFromList)
                val = (unifiedSubItem as TLSubItemCheckbox).Checked;
            else if (column == m_oAuthor)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oCreationDate)
                val = (unifiedSubItem as TLSubItemDate).DateTime;
            else if (column == m_oDate)
                val = (unifiedSubItem as TLSubItemDate).DateTime;
            else if (column == m_oColor)
                val = (unifiedSubItem as TLSubItemColor).Color.ToBBColor();
            else if (column == m_oPageIndex)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oPage)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oSpace)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_cmDocument)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oComments)
            {
                // The comments cell is read as a rich text box or a plain text box depending on
                // the same preference that decides which kind of cell is created.
                if (APreferences.Keg.MarkupTabUseRichText)
                    val = (unifiedSubItem as TLSubItemRichTextbox).Text;
                else
                    val = (unifiedSubItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oLength)
                val = (unifiedSubItem as TLSubItemMeasure).FormattedValue;
            else if (column == m_oArea)
                val = (unifiedSubItem as TLSubItemMeasure).FormattedValue;
            else if (column == m_oVolume)
                val = (unifiedSubItem as TLSubItemMeasure).FormattedValue;
            else if (column == m_cmAngle)
                val = (unifiedSubItem as TLSubItemNumber).ToString();
            else if (column == m_oDepth)
                val = (unifiedSubItem as TLSubItemMeasure).FormattedValue;
            else if (column == m_cmDiameter)
                val = (unifiedSubItem as TLSubItemMeasure).FormattedValue;
            else if (column == m_cmRadius)
                val = (unifiedSubItem as TLSubItemMeasure).FormattedValue;
            else if (column == m_cmStamp)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_cmMarkupNumber)
                val = (unifiedSubItem as TLSubItemNumber).ToString();
            else if (column == m_cmAttachment)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oLayer)
                val = (unifiedSubItem as TLSubItemLayer).OCGroup;
            else if (column == m_cmHyperlink)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (column == m_oCheckmark)
                val = (unifiedSubItem as TLSubItemCheckbox).Checked;
            else if (unifiedSubItem is TLSubItemTextbox)
                val = (unifiedSubItem as TLSubItemTextbox).Text;
            else if (unifiedSubItem is TLSubItemCheckbox)
                val = (unifiedSubItem as TLSubItemCheckbox).Checked;
            else if (unifiedSubItem is TLSubItemCombobox)
                val = (unifiedSubItem as TLSubItemCombobox).SelectedItem == null ? string.Empty : (unifiedSubItem as TLSubItemCombobox).SelectedItem.ToString();
            else if (unifiedSubItem is TLSubItemNumber)
            {
                TLSubItemNumber numItem = unifiedSubItem as TLSubItemNumber;
                // A number cell without a value gives null and not zero, so an empty cell can be
                // told apart from 0.
                val = numItem.HasValue ? (object)numItem.Value : null;
            }
            else if (unifiedSubItem is TLSubItemDate)
                val = (unifiedSubItem as TLSubItemDate).DateTime;

            // A combobox with nothing selected gives an empty string, not null.
            return val;
        }

        /// <summary>
        /// This method is called when the filter button on one of the headers is pressed.
        /// </summary>
        /// <param markup="TLColumn"></param>
        /// <param markup="MouseEventArgs"></param>
        private void m_oTreeList_HeaderColumnFilterButtonDown(Rectangle areaRect, TLColumn myColumn, int columnIndex)
        {
            // Without a document context the button does nothing and no popup opens.
            if (m_oDocContext != null)
            {
                // Only top-level auto nodes are scanned, so rows nested under a group node do not
                // add their own values to the list.
                List<TLNode> fNodes = tlView.AutoNodes;

                m_oFilterItems = new List<ATLSubItem>();

                foreach (TLNode item in fNodes)
                {
                    // A plain node is tested through its markup, and a group node through the node
                    // itself. In both cases the cell is offered only when Filter reports that the
                    // row is not excluded by the other active filters.
                    if (item.GroupTag == null)
                    {
                        AnnotationMarkup fMarkup = item.Tag as AnnotationMarkup;
                        ATLSubItem fSubItem = item.GetSubItem(columnIndex);
                        if (!m_oFilterItems.Contains(fSubItem))
                        {
                            if (!Filter(m_oDocContext, fMarkup, myColumn))  // Filtering per Tab
                            {
                                m_oFilterItems.Add(fSubItem);  // Adding it to the options if is not filtered
                            }
                        }
                    }
                    else
                    {                        
                        ATLSubItem fSubItem = item.GetSubItem(columnIndex);
                        if (!m_oFilterItems.Contains(fSubItem))
                        {
                            // Contains compares the cell objects, so two rows with equal text
                            // still add two entries unless ATLSubItem defines its own equality.
                            if (!Filter(m_oDocContext, item, myColumn))  // Filtering per Tab
                            {
                                m_oFilterItems.Add(fSubItem);  // Adding it to the options if is not filtered
                            }
                        }
                    }
                }

                // Sort uses the default comparer of ATLSubItem.
                m_oFilterItems.Sort();

                // Must be set before the popup opens, because the release callback and the custom
                // filter dialog read it.
                m_oFilterColumn = myColumn;

                // The popup opens under the column header, at the column's x position and one text
                // line down, and as wide as the column.
                BBListBoxDropDown.ShowPopup(tlView, m_oFilterItems, new Point(myColumn.X, tlView.StandardTextHeight),
                                            myColumn.Width, m_oTreeList_HeaderColumnFilterButtonDownRelease);
            }
        }

        void m_oTreeList_HeaderColumnFilterButtonDownRelease(BBListBox pListBox, ATLSubItem pSelectedItem)
        {
            // A null selection means the popup was dismissed, and the filters stay unchanged.
            if (pSelectedItem != null)
            {
                var fChosenMarkupFilterInfo = GetMarkupFilterInfo(m_oDocContext);

                // The custom entry opens the filter dialog with the column's current filter and
                // the values offered in the drop-down.
                if (pSelectedItem == pListBox.CustomItem)
                {
                    // Pull up current filter
                    MarkupFilter fMarkupFilter = fChosenMarkupFilterInfo.GetFilter3(m_oFilterColumn);

                    // Show 'Custom Filter' Dialog
                    DialogCustomFilter fDialog = new DialogCustomFilter(this, fMarkupFilter, m_oFilterItems, m_oFilterColumn);

                    // Handle what happens after user filters
                    if (fDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // Only an OK result marks the column as filtered and stores the dialog's
                        // filter.
                        fChosenMarkupFilterInfo.ColumnsFiltered[m_oFilterColumn] = true;
                        fChosenMarkupFilterInfo.SetFilter3(m_oFilterColumn, fDialog.GetMarkupFilter());
                        fDialog.Dispose();
                    }
                    else
                    {
                        // Cancel returns before the rebuild, so the list stays exactly as it was.
                        fDialog.Dispose();
                        return;
                    }
                }
                else if (pSelectedItem == pListBox.AllItem)
                {
                    // User wants to remove the filter
                    fChosenMarkupFilterInfo.ColumnsFiltered[m_oFilterColumn] = false;
                    // The "all" entry removes the column's filter and clears its flag.
                    fChosenMarkupFilterInfo.SetFilter3(m_oFilterColumn, null);
                }
                else
                {
                    fChosenMarkupFilterInfo.ColumnsFiltered[m_oFilterColumn] = true;
                    
                    // Any other entry becomes a filter on that cell's value, as read by
                    // GetSubItemValue.
                    object val = GetSubItemValue(pSelectedItem);
                    MarkupFilter fMarkupFilter = new MarkupFilter(val);
                    fChosenMarkupFilterInfo.SetFilter3(m_oFilterColumn, fMarkupFilter);
                }

                // Refresh
                RebuildMarkupList(m_oDocContext);
                // Filter changes take effect only by rebuilding the whole list for the context and
                // refreshing the view.
                Core.DoViewRefresh();
            }
        }

        #region Filter by Author
        /// <summary>
        /// Returns true if the active tab is filtered by the given user.
        /// </summary>
        public bool IsFilteredByAuthor(string pAuthor)
        {
            // True only when all of these hold: there is a document context, filtering is enabled,
            // the author column is filtered, and that column's filter returns false for pAuthor
            // from Filter.
            if (m_oDocContext == null)
                return false;

            var fMarkupFilter = GetMarkupFilterInfo(m_oDocContext);
            if (!fMarkupFilter.FilteringEnabled)
                return false;

            if (!fMarkupFilter.IsColumnFiltered(m_oAuthor))
                return false;

            var fFilter = fMarkupFilter.GetFilter3(m_oAuthor);
            // The result is the negation of Filter, so a Filter result of false means the author's
            // markups pass the active author filter.
            return !fFilter.Filter(pAuthor);
        }

        /// <summary>
        /// Sets the markup filter to the given author.
        /// </summary>
        public void FilterByAuthorToggle(string pAuthor)
        {
            // Does nothing without a document context.
            if (m_oDocContext == null)
                return;

            var fMarkupFilter = GetMarkupFilterInfo(m_oDocContext);
            // Toggles: a second call with the same author switches filtering off again.
            if (IsFilteredByAuthor(pAuthor))
            {
                // Both branches begin with Clear, so the toggle replaces any filters that other
                // columns had.
                fMarkupFilter.Clear();
                fMarkupFilter.FilteringEnabled = false;
            }
            else
            {
                // Enables filtering with the author column as the only filter, set to match
                // pAuthor.
                fMarkupFilter.Clear();

                fMarkupFilter.FilteringEnabled = true;
                fMarkupFilter.ColumnsFiltered[m_oAuthor] = true;
                
                MarkupFilter fFilter = new MarkupFilter(pAuthor);
                fMarkupFilter.SetFilter3(m_oAuthor, fFilter);
            }

            // The list is rebuilt and the view refreshed after either branch, as with the header
            // drop-down.
            RebuildMarkupList(m_oDocContext);
            Core.DoViewRefresh();
        }
        #endregion
        #endregion
        #endregion
    }
}
