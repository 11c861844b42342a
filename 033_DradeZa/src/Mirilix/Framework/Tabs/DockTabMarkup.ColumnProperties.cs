/*
 * Keeps the markup tab's tree-list view (pView) in step with the active document's annotations,
 * spaces, 3D views, filters and canvas selection, and exposes the view, its column objects and
 * selection helpers to other code. Single annotation events (update, modify, delete, grouped
 * child) return early while the batch annotation manager is queuing; queued events then arrive
 * together in EventArrived, which applies them with rebuilds suspended and rebuilds once at the
 * end. Handlers that may run off the UI thread hand their work to BeginInvoke. Temp documents are
 * skipped through IsTempDocument, which still lets temp remote documents through. pDocumentContext
 * names the document whose markups are shown, and pDisableEvents keeps canvas selection sync from
 * re-entering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Spaces;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
        #region Properties

        public TLView TLView { get { return pView; } }

        /// <summary>
        /// When true, AnnotationsSelectedChangedHandlerInternal returns at once, so canvas
        /// selection changes are not mirrored into the list; that handler also sets the flag itself
        /// while it runs.
        /// </summary>
        public bool DisableEvents
        {
            get { return pDisableEvents; }
            set { pDisableEvents = value; }
        }

        public DocumentContext DocumentContext { get { return pDocumentContext; } }

        public List<TLColumn> UserDefinedColumns { get { return pUserDefinedColumns; } }

        /// <summary>
        /// Builds a new list on every read, so a caller may reorder or trim the result without
        /// changing the column fields; the entries are the same column objects returned by the
        /// Column... accessors below.
        /// </summary>
        public List<TLColumn> DefaultColumns
        {
            get
            {
                return new List<TLColumn>() 
                { 
                    pColumnSubject,        // subject
			        pColumnPage,           // page
			        pColumnPageIndex,      // Page Label  

			        pColumnLock,           // lock
			        pColumnStatus,         // status
			        pColumnChecked,        // checked

			        pColumnAuthor,         // Author
			        pColumnDate,           // Date
			        pColumnDateCreation,   // Date Creation
			        pColumnColor,          // Color

			        pColumnX,              // X
			        pColumnY,              // Y
			        pColumnWidth,          // Width
			        pColumnHeight,         // Height

			        pColumnComments,       // Comments

			        pColumnMeasureLength,    // Length
			        pColumnMeasureArea,      // Area
			        pColumnMeasureWallArea,  // Wall Area
			        pColumnMeasureVolume,    // Volume
			        pColumnMeasureCount,     // equipment count
			        pColumnMeasureMeasurement, // measurement type

			        pColumnLabel,          // Label
			        pColumnSequence,       // Sequence
			        pColumnView3D,         // View3D
			        pColumnLayer,          // Layer
			        pColumnSpace,          // Space
                };
            }
        }

        /// <summary>
        /// Read-only pass-through to the view's current selection; there is no setter here.
        /// </summary>
        public TLNode SelectedNode { get { return pView.SelectedNode; } }
        /// <summary>
        /// select node for the corresponding group node
        /// </summary>
        /// <param name="pGroupMember"></param>
        public void SelectGroupNode(Annotation pGroupMember)
        {
            // Only markups take part in groups; null or any other annotation type falls through to
            // clearing the selection below.
            if (pGroupMember != null && pGroupMember is AnnotationMarkup)
            {
                AnnotationMarkup am = pGroupMember as AnnotationMarkup;
                AnnotationMarkup parent = null;
                // A group parent selects its own node and a grouped child is mapped to its
                // GroupParent; an ungrouped markup leaves parent null and the selection is
                // cleared.
                if (am.IsGroupedParent)
                {
                    parent = am;
                }
                else if (am.IsGroupedChild)
                {
                    parent = am.GroupParent as AnnotationMarkup;
                }

                if(parent!=null)
                {
                    // Linear scan of the view's auto nodes comparing GroupTag by reference; the
                    // first match is selected and the method returns before the clearing line.
                    foreach (TLNode node in pView.AutoNodes)
                    {
                        if (node.GroupTag == parent)
                        {
                            pView.SelectedNode = node;
                            return;
                        }
                    }
                }
            }

            // Reached for null, non-markup and ungrouped input, or when no auto node carries the
            // parent as GroupTag.
            pView.SelectedNode = null;
        }

        /// <summary>
        /// Selects the appropriate node for the given annotation
        /// </summary>
        /// <param name="pAnnotation"></param>
        public void SelectNodeForAnnotation(Annotation pAnnotation)
        {
            // Unlike SelectGroupNode, a missing node leaves the current selection untouched rather
            // than clearing it; a found node is selected first and then scrolled into view.
            TLNode node = FindNode(pAnnotation);
            if (node != null)
            {
                pView.SelectedNode = node;
                pView.ForceNodeVisible(node);
            }
        }

        #endregion Properties

        #region Overrides
        private bool MarkupTlViewMouseWheelOverride(object sender, MouseEventArgs e)
        {
            // The event location is relative to pView, so it is taken to screen coordinates and
            // then into this tab's client coordinates before the bounds test.
            Point loc = pView.PointToScreen(e.Location);
            loc = PointToClient(loc);
            // check if we are inside of the markup window - if not try to send mouse wheel event to the canvas since reference bug #33897
            if (ClientRectangle.Contains(loc))
            {
                // Inside the tab the true result lets the view's own wheel handling run.
                return true;
            }
            // Outside the tab the wheel event is handed to the input manager with pView as sender,
            // and false suppresses the view's default handling.
            Redline.Core.InputManager.MouseWheel(pView, e);
            return false; // do not execute the default overrriden method action
        }

        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // A wheel event raised on another control carries that control's coordinates, so they
            // are remapped into pView's client space before forwarding; a non-Control sender
            // forwards e unchanged.
            Control control = sender as Control;
            if (control != null)
            {
                Point p = control.PointToScreen(e.Location);
                p = pView.PointToClient(p);
                e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
            }

            pView.DoMouseWheel(pView, e);
        }

        /// <summary>
        /// for drop-down tab KeyDown event (forward to parent)
        /// </summary>
        void MarkupTlViewKeyDownOverride(object pSender, KeyEventArgs e)
        {
            // base.OnKeyDown runs DockTab's implementation directly, bypassing this class's empty
            // OnKeyDown override below.
            base.OnKeyDown(pSender, e);      // on preview keydown will forward TLView events sent to DockTab to parent
        }

        /// <summary>
        /// for drop-down tab key up (forward to parent)
        /// </summary>
        void MarkupTlViewKeyUpOverride(object pSender, KeyEventArgs e)
        {
            // Same as the key-down handler: DockTab's OnKeyUp is called directly rather than the
            // empty override in this class.
            base.OnKeyUp(pSender, e);      // on preview keydown will forward TLView events sent to DockTab to parent
        }

        // Note that TreeListView has overrides for the GKeyDown, KeyDown and KeyPressed
        // private member functions.  Since all the keyboard event handling is fully 
        // internal (i.e. doesn't pass the onKeyDown, etc functions to us in this
        // grid pane wrapper) - we need to call down into the TreeListView's internal
        // keyboard event handling to get it to update the UI for keyboard events.
        protected override void OnKeyDown(object sender, KeyEventArgs e) 
        { 
        }
        /// <summary>
        /// These key overrides are empty, so key events routed to this tab through them do nothing;
        /// only the Markup...Override handlers above reach DockTab's key handling.
        /// </summary>
        protected override void OnKeyUp(object sender, KeyEventArgs e) 
        { 
        }
        protected override void OnKeyPress(object sender, KeyPressEventArgs e)       // note e.KeyCode not filled in for this event
        { 
        }

        #endregion Overrides

        #region Public Methods
        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Bottom; }
        }

        //
        // see if markup tab data contains a redaction entries
        //
        public bool ContainsRedactMarkup
        {
            get
            {
                // The answer reflects the nodes currently held in pView.AutoNodes rather than the
                // document itself; it returns true at the first node tagged with an
                // AnnotationRedact and false for an empty list.
                foreach (TLNode n in pView.AutoNodes)
                {
                    AnnotationRedact red = n.Tag as AnnotationRedact;
                    if (red != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void ToggleMarkups()
        {
            // clean search text
            if (!string.IsNullOrEmpty(pSearchBox.Text))
            {
                pSearchBox.Text = string.Empty;
            }

            // Without a document context nothing happens, not even the filter toggle.
            if (pDocumentContext != null)
            {
                // Both the active annotation and the current input annotation are cleared before
                // toggling so the canvas drops hint and selection rectangles left from the
                // previous state.
                pDocumentContext.ActiveAnnotation = null;	// to cleanup ActiveAnnotationHintRectangle etc. in the canvas
                Redline.Core.InputManager.CurrentInputAnnotation = null;	// Bug 37458 if you have a custom tool highlighted showing a selection rectange and then exit the markup tab showing all 
                // highligh rectanlge should be removed, etc.

                MarkupFilterInfo filterInfo = GetFilterInfo(pDocumentContext);
                // The filter state is flipped before RebuildMarkupList so the rebuild and the view
                // refresh that follow see the new state.
                filterInfo.ToggleMarkups();
                RebuildMarkupList(pDocumentContext);
                Redline.Core.DoViewRefresh();
            }
        }
        public void GetData(AnnotationMarkup pMarkup, string pKey, out string pColumnName, out string pMarkupData)
        {
            // Both outputs stay null when the markup has no node or no column has a matching key;
            // with a node but no key match, both also stay null.
            pColumnName = null;
            pMarkupData = null;

            TLNode subject = FindNode(pMarkup);
            if (subject == null)
            {
                return;
            }

            // Columns are matched by SerializationKey and the first match wins; for example, a key
            // equal to the author column's key yields that column's header Text and the node's
            // author cell summary.
            foreach (TLColumn col in pView.TLColumns)
            {
                if (col.SerializationKey == pKey)
                {
                    pColumnName = col.Text;
                    pMarkupData = subject.GetSubItem(col).GetSummaryString();
                    break;
                }
            }
        }
        public void RefreshSpaces(Page pPage)
        {
            // Tracks whether any Space cell text actually changed, because a change calls a full
            // Rebuild while no change only repaints with Invalidate.
            bool rebuild = false;
            foreach (TLNode n in pView.AutoNodes)
            {
                AnnotationMarkup m = n.Tag as AnnotationMarkup;
                // Only markups whose Page is the given page (compared by reference) are refreshed;
                // nodes tagged with other annotation types are skipped.
                if (m != null && pPage == m.Page)
                {
                    TLSubItemTextbox t = n.GetSubItem(pColumnSpace) as TLSubItemTextbox;
                    string newText = m.GetSpace();
                    // The cell is written only when the markup's current space text differs, so an
                    // unchanged page costs a repaint and nothing more.
                    if (newText != t.Text)
                    {
                        t.Text = newText;
                        rebuild = true;
                    }
                }
            }
            if (rebuild)
            {
                pView.Rebuild();
            }
            else
            {
                pView.Invalidate();
            }

        }
        public void RefreshSpaces()
        {
            // Same comparison as the page overload, but across every markup node regardless of
            // page, as used when space assignments change for the whole document.
            bool rebuild = false;
            foreach (TLNode n in pView.AutoNodes)
            {
                AnnotationMarkup m = n.Tag as AnnotationMarkup;
                if (m != null)
                {
                    TLSubItemTextbox t = n.GetSubItem(pColumnSpace) as TLSubItemTextbox;
                    string newText = m.GetSpace();
                    if (newText != t.Text)
                    {
                        t.Text = newText;
                        rebuild = true;
                    }
                }
            }
            if (rebuild)
            {
                pView.Rebuild();
            }
            else
            {
                pView.Invalidate();
            }

        }
        public void RefreshView3D()
        {
            // Mirrors RefreshSpaces for the 3D view column, comparing each node's cell text with
            // the markup's View3DName; a changed value forces Rebuild, otherwise only Invalidate
            // runs.
            bool rebuild = false;
            foreach (TLNode n in pView.AutoNodes)
            {
                AnnotationMarkup m = n.Tag as AnnotationMarkup;
                if (m != null)
                {
                    TLSubItemTextbox t = n.GetSubItem(pColumnView3D) as TLSubItemTextbox;
                    string newText = m.View3DName;
                    if (newText != t.Text)
                    {
                        t.Text = newText;
                        rebuild = true;
                    }
                }
            }
            if (rebuild)
            {
                pView.Rebuild();
            }
            else
            {
                pView.Invalidate();
            }
        }
        /// <summary>
        /// Read-only accessors for the same column objects DefaultColumns lists.
        /// </summary>
        public TLColumn ColumnSubject { get { return pColumnSubject; } }
        public TLColumn ColumnPage { get { return pColumnPage; } }
        public TLColumn ColumnPageIndex { get { return pColumnPageIndex; } }
        public TLColumn ColumnLock { get { return pColumnLock; } }
        public TLColumn ColumnStatus { get { return pColumnStatus; } }
        public TLColumn ColumnChecked { get { return pColumnChecked; } }
        public TLColumn ColumnAuthor { get { return pColumnAuthor; } }
        public TLColumn ColumnDate { get { return pColumnDate; } }
        public TLColumn ColumnDateCreation { get { return pColumnDateCreation; } }
        public TLColumn ColumnColor { get { return pColumnColor; } }
        public TLColumn ColumnX { get { return pColumnX; } }
        public TLColumn ColumnY { get { return pColumnY; } }
        public TLColumn ColumnWidth { get { return pColumnWidth; } }
        public TLColumn ColumnHeight { get { return pColumnHeight; } }
        public TLColumn ColumnComments { get { return pColumnComments; } }
        public TLColumn ColumnMeasureLength { get { return pColumnMeasureLength; } }
        public TLColumn ColumnMeasureArea { get { return pColumnMeasureArea; } }
        public TLColumn ColumnMeasureWallArea { get { return pColumnMeasureWallArea; } }
        public TLColumn ColumnMeasureVolume	{ get { return pColumnMeasureVolume; } }
		public TLColumn ColumnMeasureCount { get { return pColumnMeasureCount; } }
		public TLColumn ColumnMeasureMeasurement { get { return pColumnMeasureMeasurement; } }
        public TLColumn ColumnLabel { get { return pColumnLabel; } }
        public TLColumn ColumnSequence { get { return pColumnSequence; } }
        public TLColumn ColumnView3D { get { return pColumnView3D; } }
        public TLColumn ColumnLayer { get { return pColumnLayer; } }
        public TLColumn ColumnSpace { get { return pColumnSpace; } }

        #endregion Public Methods

        #region Event Handlers
        /// <summary>
        /// "Flush" events received during batching
        /// </summary>
        void EventArrived(List<Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem> pEventData, string pTransactionName, bool pRollback, bool pTempToReal, bool pRemoteTempToLocalTemp)
        {
            // A rolled-back batch, or one arriving with no document context, changes nothing, and
            // the selection sync below is skipped as well.
            if (pRollback || pDocumentContext == null)
            {
                // clear rollback operations
                return;
            }
            bool rebuilt = false;
            // Rebuilds are suspended while the batch is applied so each event does not rebuild the
            // view on its own; ResumeRebuild must follow before the single Rebuild(false) below.
            pView.SuspendRebuild();
            foreach (Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem anEvent in pEventData)
            {
                Annotation ann = anEvent.Annotation;
                // Temp documents are skipped; after that, an event from a document other than the
                // context's document is skipped unless that document is temp remote, which passes
                // even when it is not the context document.
                if (IsTempDocument(ann.Document))
                    continue;

                // If remote temp document name changed just process this event.
                // Either it is first loaded remote temp document or remote temp document has been renamed.
                if (!ann.Document.IsTempRemote && pDocumentContext.Document != ann.Document)
                    continue;

                bool rebuildRequired = false;
                switch (anEvent.ItemType)
                {
                    // Each handler reports through its out value whether the view needs a rebuild;
                    // UpdateParent takes the same path as Update.
                    case Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum.Add:
                        AnnEvent_OnAdd(ann, out rebuildRequired);
                        break;
                    case Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum.Delete:
                        AnnEvent_OnDelete(ann, out rebuildRequired);
                        break;
                    case Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum.Update:
                        AnnEvent_OnUpdate(ann, out rebuildRequired);
                        break;
                    case Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum.UpdateParent:
                        AnnEvent_OnUpdate(ann, out rebuildRequired);
                        break;
                }

                // OR-accumulation means a single event needing a rebuild is enough to rebuild once
                // after the loop; for example, results false, true, false still leave rebuilt
                // true.
                rebuilt |= rebuildRequired;
            }
            
            pView.ResumeRebuild();
            if (rebuilt)
            {
                pView.Rebuild(false);
            }

            // clear selected nodes if no annotations selected
            List<Annotation> selectedAnnotations = pDocumentContext.ActiveAnnotations;
            // After the batch the list selection is resynchronised: no active annotations clears
            // it, and otherwise the path depends on whether anything is selected inside a group in
            // the active document context.
            if (selectedAnnotations == null || selectedAnnotations.Count == 0)
            {
                pView.SelectedNode = null;
            }
            else if(Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotationsCount == 0)
            { // making sure tt doesn't interfer with selection from the group bug #33130
                // With no in-group selection the nodes of all active annotations are selected, and
                // a lone node is also scrolled into view.
                List<TLNode> nodes = GetAnnotationNodes(selectedAnnotations);
                pView.UpdateSelectedNodes(nodes, false);
                if (nodes.Count == 1)
                {
                    pView.ForceNodeVisible(nodes[0]);
                }
            }
            else
            {
                /**
                 * selected in group and update - making sure all of them are selected 
                 * Bug #33571 - Markups inside a collapsed (Combined) group cannot be accessed from Markup Tab.
                 **/
                List<TLNode> nodes = GetAnnotationNodes(Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations);
                // In the group case the selection is reapplied only if at least one in-group node
                // is not already selected; for example, with three in-group nodes of which two are
                // selected, update becomes true and all three are selected.
                bool update = false;
                foreach (TLNode node in nodes)
                {
                        if (!pView.SelectedNodes.Contains(node))
                        {
                            update = true;
                        }
                } 

                if(update)
                {
                    pView.UpdateSelectedNodes(nodes, false);
                }
            }
        }



        /// <summary>
        /// FilterChanged processing
        /// </summary>
        void FilterChanged()
        {
            // Clears the tooltip cancel request that FilterChanging set.
            _isToolTipCancelRequested = false;
            // A text change set between FilterChanging and FilterChanged calls for a full
            // RebuildMarkupList from the document; any other filter change only rebuilds the
            // existing nodes with Rebuild(false).
            if (_textChanged)
            {
                RebuildMarkupList(pDocumentContext);
            }
            else
            {
                pView.Rebuild(false);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Before FilterChanged perform actions
        /// </summary>
        void FilterChanging()
        {
            // Must run before FilterChanged: it raises the tooltip cancel request and resets
            // _textChanged, so only a text change reported in between triggers the full rebuild.
            _isToolTipCancelRequested = true;
            _textChanged = false;
        }

        void DPIChangedHandlerInternal()
        {
            // The base scale factors are multiplied by 72 before being passed on; for example, a
            // scale of 1.25 passes 90 for that axis.
            pView.UpdateDPI(Redline.BaseScaleX * 72, Redline.BaseScaleY * 72);
            Refresh();
        }

        void WordWrapHandler()
        {
            // Word wrap is applied on every call, while the list is rebuilt only when the rich
            // text preference differs from the cached pUseNewLine; the cache is updated first so
            // the rebuild reads the new value.
            pView.WordWrap = PreferenceKeg.MarkupTabWordWrap;
            if(pUseNewLine != PreferenceKeg.MarkupTabUseRichText)
            {
               pUseNewLine = PreferenceKeg.MarkupTabUseRichText;
               RebuildMarkupList(pDocumentContext);
            }
        }

        void OnFilteringChanged(Document document, bool upgrade)
        {
			// Both arguments are ignored; any filtering change only refreshes the display.
			RefreshDisplay();
        }

        void OnDocumentLoaded(Document pDocument)
        {
            // A load of any document other than the one currently shown is ignored.
            if (pDocumentContext == null || pDocumentContext.Document != pDocument)
            {
                return;
            }
			RebuildMarkupList(pDocumentContext);
        }

        void OnSpaceAdded(Space pSpace)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            // Additions made inside a batch space transaction on the page are skipped here, so a
            // batch does not refresh the list once per space; the page-level handlers below have
            // no such check.
            if (pSpace.Page.InBatchSpaceTransaction)
            {
                return;
            }
            if (pSpace.Document == pDocumentContext.Document)
            {
                RefreshSpaces(pSpace.Page);
            }
        }

        void OnSpaceRemovingPage(Page pPage)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            // Refreshes only the Space cells of markups on the affected page, and only when that
            // page belongs to the shown document.
            if (pPage.Document == pDocumentContext.Document)
            {
                RefreshSpaces(pPage);
            }
        }

        void OnSpaceRemoving(Space pSpace)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            // Same batch-transaction skip as OnSpaceAdded.
            if (pSpace.Page.InBatchSpaceTransaction)
            {
                return;
            }
            if (pSpace.Document == pDocumentContext.Document)
            {
                RefreshSpaces(pSpace.Page);
            }
        }

        void OnSpaceRemoved(Space pSpace)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            // Same batch-transaction skip as OnSpaceAdded.
            if (pSpace.Page.InBatchSpaceTransaction)
            {
                return;
            }
            if (pSpace.Document == pDocumentContext.Document)
            {
                RefreshSpaces(pSpace.Page);
            }
        }

        void OnSpaceAddedPage(Page pPage)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            if (pPage.Document == pDocumentContext.Document)
            {
                RefreshSpaces(pPage);
            }
        }

        void OnSpaceAssignmentsChanged(Document pDocument)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            // A change of space assignments refreshes the Space cells on every page of the shown
            // document.
            if (pDocument == pDocumentContext.Document)
            {
                RefreshSpaces();
            }
        }

        void OnView3DCHanged(Annotation3D ann, View3D oldView3D)
        {
            if (pDocumentContext == null)
            {
                return;
            }
            // Refreshes the 3D view cells of all markup nodes, not only the node of the given
            // annotation; oldView3D is not read.
            if (ann.Document == pDocumentContext.Document)
            {
                RefreshView3D();
            }
        }

        void PageViewChangeHandlerInternal(DocumentView pNewPageView)
        {
            // The new page view is not read; the display is refreshed for any change.
            RefreshDisplay();
        }

        void OnMeasurementSelectionChanged(PreferenceKeg.UnitsEnu pScaleType)
        {
            // Any unit change rebuilds the whole list from the document, whatever pScaleType is.
            RebuildMarkupList(pDocumentContext);
        }

        /// <summary>
        /// Handles selection change events from the canvas
        /// </summary>
        void AnnotationsSelectedChangedHandlerInternal(List<Annotation> pSelectedAnnotations)
        {
            // Skipped while re-entered and while the batch manager is queuing; in the queuing case
            // EventArrived resynchronises the selection after the flush.
            if (pDisableEvents || Redline.Core.BatchAnnotationManager.AnyQueing)
            {
                return;
            }
            try
            {
                // The flag is set inside try so the finally block always clears it, even if the
                // selection update throws.
                pDisableEvents = true;

                if (pSelectedAnnotations == null || pSelectedAnnotations.Count == 0)
                {
                    pView.SelectedNode = null;
                }
                else
                {
                    // Nodes for all selected annotations are selected first, and a lone node is
                    // scrolled into view, before the group check below may replace the selection.
                    List<TLNode> nodes = GetAnnotationNodes(pSelectedAnnotations);
                    pView.UpdateSelectedNodes(nodes, false);
                    if (nodes.Count == 1)
                    {
                        pView.ForceNodeVisible(nodes[0]);
                    }
                    // singleGroupSelection stays true only if every node tagged with an Annotation
                    // has a parent with a GroupTag and all such parents share one GroupTag; for
                    // example, two children of the same group keep it true, while a group child
                    // plus an ungrouped markup make it false.
                    bool singleGroupSelection = true;
                    AnnotationMarkup lastGroupParent = null;
                    TLNode selectedParent = null;
                    foreach (TLNode node in nodes)
                    {
                        Annotation ann = node.Tag as Annotation;
                        if (ann != null)
                        {
                            bool lastGroupSelected = false;
                            if (node.Parent != null && node.Parent.GroupTag != null)
                            {
                                // finding the top parent of the selection
                                selectedParent = node.Parent;
                                // Climbs from the node's parent while the next parent has a Tag,
                                // stopping at the highest tagged ancestor; selectedParent ends up
                                // taken from the last grouped node visited.
                                while (selectedParent.Parent != null && selectedParent.Parent.Tag != null)
                                {
                                    selectedParent = selectedParent.Parent;
                                }

                                AnnotationMarkup newGroupParent = node.Parent.GroupTag as AnnotationMarkup;
                                if (lastGroupParent == null)
                                {
                                    lastGroupParent = newGroupParent;
                                    lastGroupSelected = true;
                                }
                                else if (lastGroupParent == newGroupParent)
                                {
                                    lastGroupSelected = true;
                                }
                            }

                            singleGroupSelection &= lastGroupSelected;
                        }
                    }
                    // select the top (group) parent if children are selected
                    if (singleGroupSelection && selectedParent != null)
                    {
                        // selecting the entire group - we can select a parent in this case; meaning that a group is the only selection
                        pView.UpdateSelectedNodes(new List<TLNode> { selectedParent }, false);

                        pView.ForceNodeVisible(selectedParent);
                    }
                }
                // If Alt is not physically held, the input manager is told Alt is up so a stale
                // Alt state does not persist.
                if ((Control.ModifierKeys & Keys.Alt) != Keys.Alt)
                {
                    Redline.Core.InputManager.SetAltDown(false);
                }
                RefreshDisplay(); // update prev/next button
            }
            finally
            {
                pDisableEvents = false;
            }
        }

        // Note that this is also hit whenever the Core.ClearActiveDocument is called.
        void DeleteDocumentMarkupsHandlerInternal(DocumentContext pContext)
        {
            // Only the context currently shown is cleared; the changing cleanup runs first, then
            // all auto nodes are removed, while pDocumentContext itself stays set.
            if (pDocumentContext == pContext)
            {
                ActiveDocumentChangingHandlerInternal();

                pView.ClearAutoNodes(false);

                RefreshDisplay();
            }
        }

        void ActiveDocumentChangedHandlerInternal(DocumentContext pContext)
        {
            // The cleanup runs before the context is replaced. A context that is not yet opened is
            // stored without building the list, and the list is then filled by OnDocumentLoaded or
            // by showing the tab; a null context goes on to RebuildMarkupList(null).
            ActiveDocumentChangingHandlerInternal();

            pDocumentContext = pContext;
            if (pDocumentContext != null && !pDocumentContext.Opened)
            {
                return;
            }

            RebuildMarkupList(pDocumentContext);
            RefreshDisplay();
        }

        void TabShownChangedHandlerInternal(DocumentContext pContext, bool shown)
        {
            // Hiding the tab does nothing; showing it adopts the given context and rebuilds the
            // list from it.
            if (shown)
            {
                pDocumentContext = pContext;
                RebuildMarkupList(pDocumentContext);
                RefreshDisplay();
            }
        }

        void MarkupsAddedOrUpdatedInternal(Document pDocument)
        {
            // Tests against the core's active document context rather than pDocumentContext, and
            // requires the document to be loaded before rebuilding.
            DocumentContext docCtx = Redline.Core.ActiveDocumentContext;
            if (docCtx != null
                && docCtx.Document == pDocument
                && Document.IsLoaded(pDocument))
            {
                RebuildMarkupList(docCtx);
            }
        }

        /// <summary>
        /// Rebuilds the markups list if the given document is the active document
        /// </summary>
        void MarkupsDeletedInternal(Document pDocument)
        {
            // Any deletion in the shown document rebuilds the whole list rather than removing
            // single nodes.
            if (pDocumentContext != null && pDocument == pDocumentContext.Document)
            {
                RebuildMarkupList(pDocumentContext);
            }
        }

        /// <summary>
        /// Called through BatchAnnotationManager for an updated annotation
        /// </summary>
        void OnAnnotationUpdate(Annotation ann)
        {
            // While the batch manager is queuing, the update is skipped here and reaches the list
            // through EventArrived instead.
            if (Redline.Core.BatchAnnotationManager.AnyQueing || IsTempDocument(ann.Document))
            {
                return;
            }
            ProcessAnnotationUpdate(ann);
        }

        public void ProcessAnnotationUpdate(Annotation pAnnotation)
        {
            // Off the UI thread the update is queued with BeginInvoke and applied later and
            // asynchronously; on the UI thread it runs at once.
            if(InvokeRequired)
            {
                BeginInvoke(new HandlerAnnotation(ProcessAnnotationUpdateInternal),new object[] { pAnnotation });
            }
            else
            {
                ProcessAnnotationUpdateInternal(pAnnotation);
            }
        }

        void ProcessAnnotationUpdateInternal(Annotation ann)
        {
            bool rebuildRequired;
            // A rebuild is done only when the update changed the node structure; otherwise a
            // repaint is enough.
            AnnEvent_OnUpdate(ann, out rebuildRequired);
            if (rebuildRequired)
            {
                pView.Rebuild();
            }
            else
            {
                pView.Invalidate();
            }
        }

        /// <summary>
        /// Called through BatchAnnotationManager after annotations were pasted
        /// </summary>
        void OnAnnotationPaste(List<Annotation> pAnnotations)
        {
            // Unlike the update and delete handlers, no queuing or temp-document check is made
            // here before the paste is processed.
            ProcessAnnotationPaste(pAnnotations);
        }

        public void ProcessAnnotationPaste(List<Annotation> pAnnotations)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new HandlerAnnotationList(ProcessAnnotationPasteInternal),new object[] { pAnnotations });
            }
            else
            {
                ProcessAnnotationPasteInternal(pAnnotations);
            }
        }
        void ProcessAnnotationPasteInternal(List<Annotation> pAnnotations)
        {
            AddPastedMarkups(pAnnotations);
        }


        void OnAnnotationAddedFromUserAction(Annotation ann)
        {
            ProcessAnnotationSelectForInput(ann);
        }

        public void ProcessAnnotationSelectForInput(Annotation pAnnotation)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new HandlerAnnotation(ProcessAnnotationSelectForInputInternal), new object[] { pAnnotation});
            }
            else
            {
                ProcessAnnotationSelectForInputInternal(pAnnotation);
            }
        }
        void ProcessAnnotationSelectForInputInternal(Annotation ann)
        {
            // Skipped when the annotation is selected inside a group, so an existing group
            // selection is not overridden; pHandlingSetSelectedAnnotation is true only for the
            // duration of the SelectNodeForAnnotation call.
            if (!Redline.Core.ActiveDocumentContext.IsAnnotationSelectedInGroup(ann))
            {
                pHandlingSetSelectedAnnotation = true;
                SelectNodeForAnnotation(ann);
                pHandlingSetSelectedAnnotation = false;
            }
        }
        void AddMarkups(List<Annotation> pAnnotations)
        {
            // Each annotation's existing node is removed first, so re-adding an annotation
            // replaces its node rather than duplicating it; a non-markup annotation is only
            // removed.
            foreach (Annotation ann in pAnnotations)
            {
                TLNode node;
                node = LookupNode(ann);
                if (node != null)
                {
                    pView.RemoveAutoNode(node, false);
                }
                AnnotationMarkup lastAdded = ann as AnnotationMarkup;
                if (lastAdded != null)
                {
                    // A group parent gets one group node tagged with the parent as both GroupTag
                    // and Tag, and the nodes of its children are removed because they are rebuilt
                    // under that group node.
                    if(lastAdded.IsGroupedParent)
                    {
                        foreach (AnnotationMarkup child in lastAdded.GroupChildren)
                        {
                            node = LookupNode(child);
                            if (node != null)
                            {
                                pView.RemoveAutoNode(node, false);
                            }
                        }
                        node = new TLNode();
                        node.GroupTag = lastAdded;
                        node.Tag = lastAdded;
                        node.NestingNode = lastAdded.GroupNesting;
                        node.Image = Annotation.GetImage(lastAdded);
                        node.ImageSelected = Annotation.GetImage(lastAdded, true, false);
                        // A null or empty nesting subject falls back to the resource text for
                        // groups.
                        if (lastAdded.GroupNesting != null && lastAdded.GroupNesting.Subject != null && lastAdded.GroupNesting.Subject != string.Empty)
                        {
                            node.GroupSubject = lastAdded.GroupNesting.Subject;
                        }
                        else
                        {
                            node.GroupSubject = Properties.Resources.MsgSubjectGroup;
                        }

                        // The preference chooses the AddChildren overload: when
                        // MarkupGroupColumnsFromDominant is false it receives the group nesting
                        // and true, otherwise only the parent markup.
                        if (!PreferenceKeg.MarkupGroupColumnsFromDominant)
                        {
                            AddChildren(node, lastAdded.GroupNesting, lastAdded, true);
                        }
                        else
                        {
                            AddChildren(node, lastAdded);
                        }

                        pView.AddAutoNode(node);

                        // The group node is added to the view before its sub nodes are attached
                        // from the nesting's child nodes.
                        AddSubNodes(lastAdded.GroupNesting.ChildNodes, node);
                    }
                    else if (!lastAdded.IsGroupedChild)
                    {
                        // An ungrouped markup also has any node FindNode returns removed before a
                        // new node is created; a grouped child gets no node of its own here.
                        TLNode oldNode = FindNode(lastAdded);
                        if (oldNode != null)
                        {
                            pView.RemoveAutoNode(oldNode, false);
                        }
                        pView.AddAutoNode(CreateNode(lastAdded, true));
                    }
                }   
            }

            // A single Rebuild after the whole list is processed.
            pView.Rebuild();
        }

        /// <summary>
        /// Called through BatchAnnotationManager for an updated annotation
        /// </summary>
        void OnAnnotationModified(Annotation ann)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing || IsTempDocument(ann.Document))
            {
                return;
            }
            // Besides the queuing and temp checks, the core's temp document is excluded
            // explicitly; the update is then handed to ProcessAnnotationUpdateInternal directly,
            // on the UI thread.
            if (ann.Document != Redline.Core.TempDocument)
            {
                if(InvokeRequired)
                {
                    BeginInvoke(new HandlerAnnotation(ProcessAnnotationUpdateInternal), new object[] { ann });
                }
                else
                {
                    ProcessAnnotationUpdateInternal(ann);
                }
            }
        }

        /// <summary>
        /// Handles a deleted annotation
        /// </summary>
        void OnAnnotationDelete(Annotation ann)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing || IsTempDocument(ann.Document))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerAnnotation(OnAnnotationDeleteInternal), new object[] { ann });
            }
            else
            {
                OnAnnotationDeleteInternal(ann);
            }
        }

        void OnAnnotationDeleteInternal(Annotation ann)
        {
            bool displayRefresh;
            // The display is refreshed whenever AnnEvent_OnDelete returns true, meaning any
            // non-temp document, even if no node was removed; the displayRefresh output is not
            // read here.
            if (AnnEvent_OnDelete(ann, out displayRefresh))
            {
                RefreshDisplay();
            }
        }
        /// <summary>
        /// Removes the node of the given annotation; returns false for temp documents
        /// </summary>
        /// <param name="ann"></param>
        /// <param name="displayRefresh"></param>
        bool AnnEvent_OnDelete(Annotation ann, out bool displayRefresh)
        {
            displayRefresh = false;
            if (IsTempDocument(ann.Document))
            {
                return false;
            }
            AnnotationMarkup am = ann as AnnotationMarkup;
            // A markup added through AnnEvent_OnAdd is tracked in _annotationsViaBatch; its
            // deletion removes it from the set and asks for a display refresh.
            if (am!=null && _annotationsViaBatch.Contains(am))
            {
                _annotationsViaBatch.Remove(am);
                displayRefresh = true;
            }
            // The summary-changed callback fires for every non-temp deletion, whether or not a
            // node is found.
            if (pShowSummaryChanged != null)
            {
                pShowSummaryChanged.Invoke();
            }

            TLNode node = LookupNode(ann);

            // LookupNode is tried first and FindNode only as a fallback when it returns null.
            if (node == null)
            {
                node = FindNode(ann);
            }
            if (node != null)
            {
                // A selected node is deselected before it is removed from the view.
                if (node == pView.SelectedNode)
                {
                    pView.SelectedNode = null;
                }
                pView.RemoveAutoNode(node, false);

                displayRefresh = true;
            }
            return true;
        }

        /// <summary>
        ///  upon document load
        /// </summary>
        void OnPageAdded(Page pPage)
        {
            Document pDocument = pPage.Document;
            if (IsTempDocument(pDocument))
            {
                return;
            }
            // Only pages of non-temp documents cause the default columns to be applied.
            ApplyDefaultColumns(pPage.Document);
        }

        /// <summary>
        /// Checks whether the document is a temp document
        /// </summary>
        /// <param name="pDocument"></param>
        /// <returns>True if the document is a temp doc other than a temp remote doc</returns>
        bool IsTempDocument(Document pDocument)
        {
            // A temp remote document counts as non-temp even when IsTemp is true, so its events
            // are processed; for example, IsTempRemote true and IsTemp true returns false.
            if (pDocument.IsTempRemote)
            {
                return false;
            }
            return pDocument.IsTemp;
        }

        /// <summary>
        /// see AnnotationGrouped.GroupedChild
        /// </summary>
        void OnAnnotationGroupedChild(Annotation ann)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing || IsTempDocument(ann.Document))
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerAnnotation(OnAnnotationGroupedChildInternal), new object[] { ann });
            }
            else
            {
                OnAnnotationGroupedChildInternal(ann);
            }
        }
        void OnAnnotationGroupedChildInternal(Annotation ann)
        {
            int nodeIndex;
            // The node on screen and its index are captured before the change so that, after the
            // rebuild, AvoidScrolling can be given them.
            TLNode oldTreeNode = (pView).FindNodeOnScreen(out nodeIndex);
            bool displayRefresh;
            if (AnnEvent_OnAdd(ann, out displayRefresh))
            {
                pView.Rebuild(false);
                if (oldTreeNode != null)
                {
                    (pView).AvoidScrolling(oldTreeNode, nodeIndex);
                }
                RefreshDisplay();
            }
        }
        /// <summary>
        /// Adds or refreshes the node of the given annotation; returns false for temp documents
        /// </summary>
        /// <param name="ann"></param>
        /// <param name="displayRefresh">e.g. for prev/next update</param>
        bool AnnEvent_OnAdd(Annotation ann, out bool displayRefresh)
        {
            // Temp documents return false and change nothing; a non-markup annotation, or no
            // document context, returns true without adding any node.
            displayRefresh = false;
            if (IsTempDocument(ann.Document))
                return false;

            AnnotationMarkup am = ann as AnnotationMarkup;
            if (am != null && pDocumentContext != null)
            {
                // add reply item at the right location, if its InReplyTo is the parent
                if (am.InReplyTo != null && !am.IsGroupedChild)
                {
                    // A reply that is not a grouped child is inserted under its parent's node at
                    // its position in parent.Replies; for example, Replies [r0, am, r2] gives
                    // index 1, so it becomes the parent node's second child.
                    AnnotationMarkup parent = am.InReplyTo;
                    AnnotationMarkup[] replies = parent.Replies;
                    int index = Array.IndexOf(replies, am);
                    if (index >= 0)
                    {
                        TLNode parentNode = FindNode(parent);
                        if (parentNode != null)
                        {
                            TLNode newChildNode = CreateNode(am);
                            parentNode.InsertChild(index, newChildNode);
                            pView.Rebuild(false);
                            displayRefresh = true;
                           
                        }
                    }
                    // A reply returns true even when it is missing from Replies or its parent has
                    // no node, in which case nothing is inserted.
                    return true;
                }
                else
                {
                    // A non-reply is handled only if it passes the filters; otherwise nothing
                    // changes and the method still returns true.
                    if (PassesFilters((Annotation)am, false, true))
                    {
                        TLNode oldNode = FindNode(am);
                        if (oldNode != null)
                        {
                            pView.RemoveAutoNode(oldNode, false);
                        }
                        // Ungrouped markups and measure counts get their own node; a group parent
                        // only has its existing nodes updated, and any other grouped child is left
                        // alone.
                        if (!am.IsGrouped || am is AnnotationMeasureCount) // handle MeasurementCounts in a special way since they are children even thou need some stuff from the parents
                        {
                            TLNode node = CreateNode(am, true);
                            if (node != null)
                            {
                                // Filter3's result is used as the node's Hidden state and is
                                // passed to UpdateMarkupNodes as well.
                                bool showFilter3 = Filter3(pDocumentContext, am);// set filter 3 hidden - follow opacity change
                                node.Hidden = showFilter3;
                                UpdateMarkupNodes(am, showFilter3);
                                pView.AddAutoNode(node);
                                pView.Rebuild(false);
                                displayRefresh = true;
                            }

                            // Recorded even if CreateNode returned null, so a later
                            // AnnEvent_OnDelete reports a display refresh for it.
                            _annotationsViaBatch.Add(am);
                        }
                        else if(am.IsGroupedParent)
                        {
                            UpdateMarkupNodes(am);
                        }
                    }
                }
            }
            return true;
        }

        public void SetColumnMarkupData(AnnotationMarkup pMarkup, string pTransactionText, int pIndex, string pText, bool pDoViewRefresh)
        {
            // Default columns are applied to the markup's document before the column data is
            // written.
            ApplyDefaultColumns(pMarkup.Document);

            try
            {
                // The write is bracketed by Begin and End on the batch manager, with End in
                // finally so the batch is closed even if SetBSIColumnData throws.
                Redline.Core.BatchAnnotationManager.Begin(pMarkup.Document, pTransactionText, null);
                pMarkup.SetBSIColumnData(pIndex, pText);
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(pMarkup.Document);
            }

            // The document view is refreshed only on request, and only after the batch has been
            // ended.
            if (pDoViewRefresh)
            {
                Redline.Core.DoViewRefresh(pMarkup.Document);
            }
        }
        #endregion Event Handlers
    }
}
