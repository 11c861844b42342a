/*
 * Command handlers for editing markups in the active document: taking markups or subgroups out of
 * groups, flattening group nesting, changing draw order, toggling a markup's popup, resetting
 * captions and dimension extension lengths, splitting, merging and resuming counts, and resuming a
 * sequence. Each handler reads Revu.ActiveDocumentContext first and does nothing when it is null.
 * Most editing handlers open a BatchAnnotationManager transaction, wrap every changed annotation
 * in Edit() and Rebuild(), and in a finally block end the batch and refresh the view with
 * GeometryChanged. The four draw-order commands differ only in the delegate they pass to
 * DoOrderOperation. The group commands take their targets from the tree view of the "Markups" dock
 * tab rather than from the document selection.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Sequences;
using DradeZa.Spaces;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View;
using View = Mirilix.Windows.View;
using Tabs = Mirilix.Windows.Tabs;
using Mirilix.Framework.User;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

#endregion

namespace Mirilix.Windows.User
{
    using Redline = Mirilix.Framework.Redline;
    using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;
    using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;

    public partial class Features : AFeatures
    {
        #region Edit Commands

        /// <summary>
        /// Ungroups the nodes selected in the Markups tree. Nodes that sit under another selected
        /// node are dropped first, so only the top-most selections are acted on. A row holding a
        /// markup is removed from its group. A row holding only a subgroup is detached from the
        /// group that owns it. All changes form one undoable batch named by
        /// StrFeatureRemoveFromGroup.
        /// </summary>
        private void FeatureMarkupRemoveFromGroup(object sender, EventArgs e)
        {
            var dc = Revu.ActiveDocumentContext;
            if (dc is null)
                return;

            var dtm = Revu.DockTabs["Markups"] as DockTabMarkup;

            //This is the right click actions being performed from the Markups window.
            if (dtm.TLView.SelectedNodes.Count > 0)
            {
                try
                {

                    // Begin runs inside the try, so End in the finally always closes the batch,
                    // even when an ungroup call throws.
                    Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrFeatureRemoveFromGroup,
                        dc.GetPagePosition());

                    // The selection is copied into a separate list so that entries can be removed
                    // below without touching the tree view's own SelectedNodes collection.
                    List<TLNode> nodes = new List<TLNode>();
                    nodes.AddRange(dtm.TLView.SelectedNodes.ToArray());

                    // The nested scan marks every selected node that is a direct child of another
                    // selected node, or that appears in that node's GetAllChildren. For example,
                    // with A and its child B selected, A's pass marks B and B's pass is skipped,
                    // so only A is ungrouped. A node never marks itself, because it is not in its
                    // own Children and NodeIsChild returns false for the same node.
                    List<TLNode> childNodes = new List<TLNode>();

                    foreach (TLNode parent in nodes)
                    {
                        if (!childNodes.Contains(parent))
                        {
                            foreach (TLNode child in nodes)
                            {
                                if (!childNodes.Contains(child))
                                {
                                    if (parent.Children.Contains(child) || NodeIsChild(parent, child))
                                    {
                                        childNodes.Add(child);
                                    }
                                }
                            }
                        }
                    }

                    // Marked nodes are removed only after the scan finishes, because removing from
                    // nodes while it is being enumerated would throw InvalidOperationException.
                    foreach (TLNode childToRemove in childNodes)
                    {
                        nodes.Remove(childToRemove);
                    }

                    foreach (TLNode node in nodes)
                    {

                        // Rows whose NestingNode is not a GroupNestingNode are ignored.
                        GroupNestingNode gnNode = node.NestingNode as GroupNestingNode;

                        if (gnNode is null)
                            continue;

                        // The row holds a single markup. Its group owner is its GroupParent. When
                        // it has none but is itself the grouped parent, the markup is removed from
                        // its own group.
                        if (gnNode.Markup is not null)
                        {
                            AnnotationMarkup parent = gnNode.Markup.GroupParent as AnnotationMarkup;
                            //If nested in subgroup.
                            if (parent is null)
                            {
                                if (gnNode.Markup.IsGroupedParent)
                                {
                                    parent = gnNode.Markup;
                                }
                            }

                            if (parent is not null)
                            {
                                //Ungroup the selected markup from it's group.
                                parent.RemoveAnnotationFromGroup(new List<AnnotationMarkup>() { gnNode.Markup });
                            }
                        }
                        else if (gnNode.HasChildren)
                        {
                            // The row is a subgroup with no markup of its own. It is handled only
                            // when its tree parent also has a NestingNode. The owner is found
                            // through the first markup returned by GetChildMarkupsDeep, and
                            // nothing happens if that array is empty.
                            TLNode parentNode = node.Parent;
                            if (parentNode != null)
                            {
                                if (parentNode.NestingNode != null)
                                {
                                    var childMarkups = gnNode.GetChildMarkupsDeep();
                                    if (childMarkups.Length > 0)
                                    {
                                        AnnotationMarkup parent = childMarkups[0].GroupParent as AnnotationMarkup;
                                        //If nested in subgroup.
                                        if (parent is null)
                                        {

                                            if (childMarkups[0].IsGroupedParent)
                                            {
                                                parent = childMarkups[0];
                                            }
                                        }

                                        if (parent != null)
                                        {
                                            //Ungroup the selected sub group from it's group.
                                            parent.UngroupSubGroup(gnNode);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                finally
                {
                    Revu.BatchAnnotationManager.End(dc.Document);

                    // Unless Alt is physically held right now, the InputManager's Alt-down flag is
                    // cleared, so the stored state matches the keyboard after the menu action.
                    if ((Control.ModifierKeys & Keys.Alt) != Keys.Alt)
                    {
                        FeatureManager.InputManager.SetAltDown(false);
                    }

                    Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                }
            }
        }

        /// <summary>
        /// Returns false when both arguments are the same node, so a node is never counted as its
        /// own child. Otherwise it searches the list from pParent.GetAllChildren() for pChild.
        /// </summary>
        private bool NodeIsChild(TLNode pParent, TLNode pChild)
        {
            if (pParent == pChild)
            {
                return false;
            }

            var pChildren = pParent.GetAllChildren();
            return pChildren.Contains(pChild);
        }

        /// <summary>
        /// For each selected markup row, climbs to the group parent if the row is a grouped child.
        /// When that parent's GroupNesting has NestingDepth above 1, the nesting is replaced by a
        /// new single-level GroupNestingNode. The new node has the same Subject and takes every
        /// markup from GetChildMarkupsDeep as a direct child. For example, subgroups {a, b} and {c}
        /// become one level holding a, b and c. Nesting of depth 1 is left unchanged.
        /// </summary>
        private void FeatureMarkupRemoveGroupNesting(object sender, EventArgs e)
        {
            var dc = Revu.ActiveDocumentContext;
            if (dc is null)
                return;

            var dtm = Revu.DockTabs["Markups"] as DockTabMarkup;

            //This is the right click actions being performed from the Markups window.
            if (dtm.TLView.SelectedNodes.Count > 0)
            {
                try
                {
                    Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrFeatureRemoveGroupNesting,
                        dc.GetPagePosition());

                    List<TLNode> nodes = new List<TLNode>();
                    nodes.AddRange(dtm.TLView.SelectedNodes.ToArray());

                    foreach (TLNode node in nodes)
                    {
                        // Rows whose Tag is not an AnnotationMarkup are skipped.
                        AnnotationMarkup parentMarkup = node.Tag as AnnotationMarkup;

                        if (parentMarkup is not null)
                        {
                            if (parentMarkup.IsGroupedChild)
                            {
                                AnnotationMarkup parent = parentMarkup.GroupParent as AnnotationMarkup;
                                if (parent is not null)
                                {
                                    parentMarkup = parent;
                                }
                            }

                            if (parentMarkup.IsGroupedParent)
                            {
                                if (parentMarkup.GroupNesting is not null)
                                {
                                    if (parentMarkup.GroupNesting.NestingDepth > 1)
                                    {
                                        parentMarkup.Edit();
                                        var markups = parentMarkup.GroupNesting.GetChildMarkupsDeep();

                                        GroupNestingNode nesting = new GroupNestingNode();
                                        nesting.Subject = parentMarkup.GroupNesting.Subject;
                                        foreach (AnnotationMarkup m in markups)
                                        {
                                            nesting.AddChild(m);
                                        }

                                        // The new nesting is assigned between Edit() and
                                        // Rebuild(), so the parent markup is rebuilt with the
                                        // flattened structure.
                                        parentMarkup.GroupNesting = nesting;
                                        parentMarkup.Rebuild();
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Revu.BatchAnnotationManager.End(dc.Document);

                    if ((Control.ModifierKeys & Keys.Alt) != Keys.Alt)
                    {
                        FeatureManager.InputManager.SetAltDown(false);
                    }

                    Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                }
            }
        }

        #endregion

        #region View Commands

        private void FeatureBringToFront(object sender, EventArgs e)
        {
            var dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            // The lambda receives a Page and returns that page's BringToFront method, bound to its
            // Annotations collection. DoOrderOperation can then call the right per-page method
            // without knowing which of the four operations it is running.
            var getOrderOp = new HandlerGetOrderOpperation((p) => p.Annotations.BringToFront);
            DoOrderOperation(dc, getOrderOp, CoreLoc.Translated.StrBringToFront);
        }
        private void FeatureSendToBack(object sender, EventArgs e)
        {
            var dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            var getOrderOp = new HandlerGetOrderOpperation((p) => p.Annotations.SendToBack);
            DoOrderOperation(dc, getOrderOp, CoreLoc.Translated.StrFeatureSendToBack);
        }
        private void FeatureBringForward(object sender, EventArgs e)
        {
            var dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            var getOrderOp = new HandlerGetOrderOpperation((p) => p.Annotations.BringForward);

            DoOrderOperation(dc, getOrderOp, CoreLoc.Translated.StrBringForward);
        }
        private void FeatureSendBackward(object sender, EventArgs e)
        {
            var dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            var getOrderOp = new HandlerGetOrderOpperation((p) => p.Annotations.SendBackward);

            DoOrderOperation(dc, getOrderOp, CoreLoc.Translated.StrFeatureSendBackward);
        }

        /// <summary>
        /// Chooses the target annotations, then calls the chosen order method once for each page
        /// that has active annotations, passing the same list and flag to every page. If Shift is
        /// held without Ctrl, only CurrentInputAnnotation is used and isCurrentSelect is true. Any
        /// other key state uses the whole ActiveAnnotations list with the flag false. If there is
        /// no target, such as Shift without Ctrl and no current input annotation, the method
        /// returns without opening a batch.
        /// </summary>
        private void DoOrderOperation(DocumentContext pDocumentContext, HandlerGetOrderOpperation pGetOrderOp, string pTransaction)
        {
            // Nothing runs without an active canvas, even when the document context passed in is
            // valid.
            if (Revu.ActiveDocumentCanvas is null)
                return;

            Document doc = pDocumentContext.Document;

            bool isCurrentSelect = false;
            List<Annotation> actAnnots = null;
            if (FeatureManager.InputManager.SHIFTDown && !FeatureManager.InputManager.CTRLDown)
            {
                isCurrentSelect = true;
                Annotation cur = FeatureManager.InputManager.CurrentInputAnnotation;
                if (cur is not null)
                {
                    actAnnots = new List<Annotation>();
                    actAnnots.Add(cur);
                }
            }
            else
            {
                actAnnots = pDocumentContext.ActiveAnnotations;
            }
            // The page list always comes from the active selection, including in the Shift case
            // where only one annotation is passed on.
            List<Page> actAnnotPages = pDocumentContext.PagesWithActiveAnnotations;

            if (actAnnots != null && actAnnots.Count > 0)
            {
                try
                {
                    Revu.BatchAnnotationManager.Begin(doc, pTransaction, pDocumentContext.GetPagePosition());

                    //Depending on which operation, we need to iterate through all the pages and perform the operation if there are annotations on that page.
                    foreach (Page pg in actAnnotPages)
                    {
                        pGetOrderOp.Invoke(pg).Invoke(actAnnots, isCurrentSelect);
                    }
                }
                finally
                {
                    // Unlike the other handlers here, End also receives the transaction name.
                    Revu.BatchAnnotationManager.End(doc, pTransaction);

                    //Need to repaint markups in the markups list since draw order likely changed.
                    Redline.Core.RebuildMarkupList(pDocumentContext);

                    Revu.DoViewRefresh(doc, GraphicsUtil.RefreshFlags.GeometryChanged);
                }
            }

        }

        /// <summary>
        /// Looks for the first popup on the markup's page whose PopupParent is the active markup.
        /// If that popup is open, the method closes it, refreshes and returns. If the popup is
        /// closed or none is found, it calls Revu.ShowPopup(markup, false) and refreshes. Because
        /// of the break and return, only the first matching popup is ever looked at.
        /// </summary>
        private void FeatureTogglePopup(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is not null)
            {
                AnnotationMarkup markup = dc.ActiveAnnotation as AnnotationMarkup;
                if (markup is not null)
                {
                    foreach (AnnotationPopup popup in markup.Page.Annotations.Popups)
                    {
                        if (popup.PopupParent == markup)
                        {
                            if (popup.Open)
                            {
                                // The Edit/Rebuild pair is used only when the document allows
                                // comments and the parent markup is not read-only. Otherwise only
                                // the Open flag is set to false.
                                if (popup.Document.DocSecurityFlags.CanComment && !popup.PopupParent.ReadOnly)
                                {
                                    popup.Edit();
                                    popup.Open = false;
                                    popup.Rebuild();
                                }
                                else
                                {
                                    popup.Open = false;
                                }
                                Revu.DoViewRefresh(popup.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                                return;
                            }
                            break;
                        }
                    }
                    Revu.ShowPopup(markup, false);
                    Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                }
            }
        }

        /// <summary>
        /// For each active markup that supports a caption offset or rotation, sets the offset to
        /// BBPointF.Empty, assigns the rotation value 9999f and clears any per-segment text
        /// offsets. Non-markup annotations and markups without caption support are skipped. Begin
        /// is called before the try, so End runs only once Begin has returned.
        /// </summary>
        private void FeatureResetCaptionPosition(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is not null)
            {
                DocumentContext.PagePosition pos = dc.GetPagePosition();
                Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrFeatureResetCaptionPosition, pos);
                try
                {
                    List<Annotation> actAnnots = dc.ActiveAnnotations;
                    foreach (Annotation action in actAnnots)
                    {
                        AnnotationMarkup markup = action as AnnotationMarkup;
                        if (markup is not null)
                        {
                            if (markup.SupportCaptionOffset || markup.SupportCaptionRotation)
                            {
                                markup.Edit();
                                markup.CaptionOffset = BBPointF.Empty;
                                markup.CaptionRotation = 9999f;
                                if (markup.SegmentTextOffsets is not null)
                                {
                                    markup.SegmentTextOffsets.Clear();
                                }
                                markup.Rebuild();
                            }
                        }
                    }
                }
                finally
                {
                    Revu.BatchAnnotationManager.End(dc.Document);
                    Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                }
            }
        }

        /// <summary>
        /// Calls ResetDimensionHeight on each active AnnotationLine whose LineType is
        /// LineDimension. Every other annotation is left untouched.
        /// </summary>
        private void FeatureResetExtensionLength(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is not null)
            {
                DocumentContext.PagePosition pos = dc.GetPagePosition();
                Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrFeatureResetExtensionLength, pos);
                try
                {
                    List<Annotation> actAnnots = dc.ActiveAnnotations;
                    foreach (Annotation action in actAnnots)
                    {
                        AnnotationLine line = action as AnnotationLine;
                        if (line is not null && line.LineType == AnnotationLine.LineTypeEnum.LineDimension)
                        {
                            line.Edit();
                            line.ResetDimensionHeight();
                            line.Rebuild();
                        }
                    }
                }
                finally
                {
                    Revu.BatchAnnotationManager.End(dc.Document);
                    Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                }
            }
        }

        #endregion

        #region Measure Commands

        /// <summary>
        /// Starts the count tool again on an existing count. The first active annotation is used,
        /// or its group parent when it is a grouped child. The method switches the input
        /// interaction to the count tool and hands it the count through ResumeCount. It clears the
        /// selection and current input annotation, then repaints. The finally block puts the
        /// earlier ActiveAnnotation back, whether or not the switch succeeded.
        /// </summary>
        private void FeatureResumeCount(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            List<Annotation> actAnnots = dc.ActiveAnnotations;
            if (actAnnots.Count == 0) return;

            AnnotationMeasureCount count = actAnnots[0] as AnnotationMeasureCount;
            // A selected child of a count group resumes the whole group through its parent.
            // Nothing happens when the first active annotation is not a count.
            if (count is not null && count.IsGroupedChild)
            {
                count = count.GroupParent as AnnotationMeasureCount;
            }
            if (count is null) return;

            Annotation curSel = dc.ActiveAnnotation;
            try
            {
                FeatureManager.InputManager.SetCurrentInteraction(MeasureCount);
                (FeatureManager.InputManager.CurrentInteraction as View.Input.Measurement.MeasureCount).ResumeCount = count;
                dc.ActiveAnnotation = null;
                FeatureManager.InputManager.CurrentInputAnnotation = null;
                Revu.RefreshDisplay();
            }
            finally
            {
                dc.ActiveAnnotation = curSel;
            }
            Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
        }

        /// <summary>
        /// Splits one count group in two: the selected members form one group and the unselected
        /// members form the other. At least two annotations must be active. For example, parent P
        /// with children a, b, c and d, with a and b selected, gives list 1 = [a, b] and list 2 =
        /// [c, d, P]. Each list is regrouped and gets NumCounts equal to its size, Merged false and
        /// the old group's Subject. Afterwards list 1 is left selected.
        /// </summary>
        private void FeatureSplitCount(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            if (dc.ActiveAnnotations.Count <= 1) return;

            AnnotationMeasureCount cnt = null;
            List<Annotation> newGrp1Markups = new List<Annotation>();
            List<Annotation> newGrp2Markups = new List<Annotation>();
            // Every grouped-parent count in ActiveSubGroup goes into the first list. The last one
            // found becomes cnt.
            foreach (Annotation annot in dc.ActiveSubGroup)
            {
                AnnotationMeasureCount count = annot as AnnotationMeasureCount;
                if (count is not null && annot.IsGroupedParent)
                {
                    cnt = count;
                    newGrp1Markups.Add(annot);
                }
            }
            if (cnt is null)
            {
                // No grouped parent is selected, so cnt is taken from the group parent of the
                // first ActiveSubGroup entry. The method returns unchanged if that parent is not a
                // count.
                AnnotationMarkup markup = dc.ActiveSubGroup[0] as AnnotationMarkup;
                if (markup.IsGroupedChild)
                {
                    cnt = markup.GroupParent as AnnotationMeasureCount;
                }
                if (cnt is null)
                {
                    return;
                }
            }
            foreach (Annotation annot in (cnt as AnnotationMarkup).GetGroupChildren())
            {
                if (dc.ActiveSubGroup.Contains(annot))
                {
                    newGrp1Markups.Add(annot);
                }
                else
                {
                    newGrp2Markups.Add(annot);
                }
            }
            // When the group's parent count was not selected, it joins the unselected side.
            if (!newGrp1Markups.Contains(cnt))
            {
                newGrp2Markups.Add(cnt);
            }


            try
            {
                Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrGroupMarkups, false, dc.GetPagePosition());

                //Ungroup to group again after change the group ordering.
                cnt.UngroupAnnotations();
                // A list of one member is not regrouped and stays a single count, but it still
                // gets NumCounts 1 below.
                if (newGrp1Markups.Count > 1)
                {
                    Annotation.GroupAnnotations(newGrp1Markups);
                }

                if (newGrp2Markups.Count > 1)
                {
                    Annotation.GroupAnnotations(newGrp2Markups);
                }

                // Counts are updated on the first entry of each list and on whatever
                // GetGroupChildren reports for that entry.
                if (newGrp1Markups.Count > 0)
                {
                    newGrp1Markups[0].Edit();

                    (newGrp1Markups[0] as AnnotationMeasureCount).Merged = false;
                    (newGrp1Markups[0] as AnnotationMeasureCount).NumCounts = newGrp1Markups.Count;
                    (newGrp1Markups[0] as AnnotationMeasureCount).Subject = cnt.Subject;
                    newGrp1Markups[0].Rebuild();

                    var children = (newGrp1Markups[0] as AnnotationMeasureCount).GetGroupChildren();
                    foreach (AnnotationMarkup markup in children)
                    {
                        var meas = markup as Annotation;
                        meas.Edit();
                        (meas as AnnotationMeasureCount).Merged = false;
                        (meas as AnnotationMeasureCount).NumCounts = newGrp1Markups.Count;
                        (meas as AnnotationMeasureCount).Subject = cnt.Subject;
                        meas.Rebuild();
                    }
                }

                if (newGrp2Markups.Count > 0)
                {
                    newGrp2Markups[0].Edit();

                    (newGrp2Markups[0] as AnnotationMeasureCount).Merged = false;
                    (newGrp2Markups[0] as AnnotationMeasureCount).NumCounts = newGrp2Markups.Count;
                    (newGrp2Markups[0] as AnnotationMeasureCount).Subject = cnt.Subject;
                    newGrp2Markups[0].Rebuild();

                    var children = (newGrp2Markups[0] as AnnotationMeasureCount).GetGroupChildren();
                    foreach (AnnotationMarkup markup in children)
                    {
                        var meas = markup as Annotation;
                        meas.Edit();
                        (meas as AnnotationMeasureCount).Merged = false;
                        (meas as AnnotationMeasureCount).NumCounts = newGrp2Markups.Count;
                        (meas as AnnotationMeasureCount).Subject = cnt.Subject;
                        meas.Rebuild();
                    }
                }

            }
            finally
            {
                // The selection is cleared even on failure. After a normal run, the lines below
                // make the first list the new selection.
                dc.ActiveAnnotations.Clear();
                Revu.BatchAnnotationManager.End(dc.Document);
                Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
            }

            dc.ActiveAnnotations.Clear();
            dc.ActiveAnnotations.AddRange(newGrp1Markups);

            FeatureManager.InputManager.CurrentInputAnnotation = null;
        }

        /// <summary>
        /// Requires at least one grouped parent among the active annotations. Every active
        /// annotation gets NumCounts 1 and the first parent's Subject, then each selected parent is
        /// ungrouped. Afterwards the selection, active annotation and current input annotation are
        /// cleared.
        /// </summary>
        private void FeatureSplitAll(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            List<Annotation> actAnnots = dc.ActiveAnnotations;
            if (actAnnots.Count == 0) return;

            // parentMarkups is a deferred LINQ query, so it is evaluated again, over the current
            // contents of actAnnots, by FirstOrDefault and by the second loop.
            var parentMarkups = actAnnots.Where(p => p.IsGroupedParent);

            // Nothing is split when no selected annotation is a grouped parent. The Subject of
            // the first parent is copied to every selected count.
            var parent = parentMarkups.FirstOrDefault() as AnnotationMarkup;
            if (parent is null) return;

            try
            {
                Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrGroupMarkups, dc.GetPagePosition());


                foreach (AnnotationMarkup markup in actAnnots)
                {
                    markup.Edit();
                    (markup as AnnotationMeasureCount).NumCounts = 1;
                    (markup as AnnotationMeasureCount).Subject = parent.Subject;
                    markup.Rebuild();
                }

                foreach (Annotation markup in parentMarkups)
                {
                    markup.Edit();
                    (markup as AnnotationMarkup).UngroupAnnotations();
                    markup.Rebuild();
                }
            }
            finally
            {
                dc.ActiveAnnotations.Clear();
                Revu.BatchAnnotationManager.End(dc.Document);
                Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
            }
            dc.ActiveAnnotation = null;

            FeatureManager.InputManager.CurrentInputAnnotation = null;
        }

        /// <summary>
        /// Merges every selected count into one group. Selected grouped parents are ungrouped
        /// first. Each count then takes the data of a source markup while keeping its own Center,
        /// and NumCounts becomes the total. The source is the annotation right-clicked in the
        /// Markups tab if there is one, otherwise the active annotation. Counts spread over more
        /// than one Space are flagged Merged. Finally all counts are grouped together.
        /// </summary>
        private void FeatureMergeCounts(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            List<Annotation> actAnnots = dc.ActiveAnnotations;
            if (actAnnots.Count == 0) return;

            DockTabMarkup dtm = Revu.DockTabs["Markups"] as DockTabMarkup;
            try
            {
                List<Annotation> groupedCounts = new List<Annotation>();
                var parentMarkups = actAnnots.Where(p => p.IsGroupedParent);

                Revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrGroupMarkups, dc.GetPagePosition());

                foreach (Annotation markup in parentMarkups)
                {
                    (markup as AnnotationMarkup).UngroupAnnotations();
                }

                // Only AnnotationMeasureCount instances are merged. Other selected annotations
                // stay ungrouped after the ungroup step.
                foreach (Annotation g in actAnnots)
                {
                    if (g is AnnotationMeasureCount)
                    {
                        groupedCounts.Add(g);
                    }
                }

                var mark = dc.ActiveAnnotation;
                if (dtm != null)
                {
                    if (dtm.RightClickedNodeAnnot != null)
                    {
                        mark = dtm.RightClickedNodeAnnot;
                    }
                }

                // Keeps one count for each distinct Space value; null spaces fall into a single
                // group. The query is deferred, so spaces.Count() redoes the grouping on every
                // pass of the loop.
                var spaces = from x in groupedCounts.Cast<AnnotationMeasureCount>()
                             group x by x.Space into g
                             select g.First();

                foreach (Annotation annot in groupedCounts)
                {
                    AnnotationMeasureCount count = annot as AnnotationMeasureCount;
                    // Center is read before SetData and written back after it, so each count keeps
                    // its own position while taking the rest of its data from mark.
                    var loc = count.Center;
                    count.Edit();
                    count.SetData(mark.GetData(), false, false);
                    // For example, counts in spaces A, A and B give two groups, so all three are
                    // flagged Merged. If all are in A, Merged is not assigned here.
                    if (spaces.Count() > 1)
                    {
                        count.Merged = true;
                    }
                    count.NumCounts = groupedCounts.Count;
                    count.Center = loc;
                    count.Rebuild();
                }

                Annotation.GroupAnnotations(groupedCounts);
            }
            finally
            {
                dc.ActiveAnnotations.Clear();

                if (dtm != null)
                {
                    // The right-clicked annotation is cleared, so a later merge does not reuse it
                    // as its source.
                    dtm.RightClickedNodeAnnot = null;
                }
                Revu.BatchAnnotationManager.End(dc.Document);
                Revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.GeometryChanged);
                // The analytics event is recorded in the finally block, so it is sent even when
                // the merge throws.
                Analytics.EventTrack(AnalyticsCategory.Misc, MergeCounts);
            }
            dc.ActiveAnnotation = null;

            FeatureManager.InputManager.CurrentInputAnnotation = null;
        }

        #endregion

        #region Tool Chest Commands

        /// <summary>
        /// Takes the first active annotation, or its group parent when it is a grouped child, and
        /// reads its Sequence. If a sequence is set, the item and markup are passed to the Tool
        /// Chest tab's SequenceResume. Without a sequence, nothing happens.
        /// </summary>
        private void FeatureResumeSequence(object sender, EventArgs e)
        {
            DocumentContext dc = Revu.ActiveDocumentContext;
            if (dc is null) return;

            List<Annotation> actAnnots = dc.ActiveAnnotations;
            if (actAnnots.Count == 0) return;

            AnnotationMarkup markup = actAnnots[0] as AnnotationMarkup;

            if (markup.IsGroupedChild)
            {
                markup = markup.GroupParent as AnnotationMarkup;
            }

            BSISequenceItem item = markup.Sequence;

            if (item is not null)
            {
                (Revu.DockTabs["Tool Chest"] as Tabs.DockTabToolChest).SequenceResume(item, markup);
            }
        }

        #endregion
    }
}
