/*
 * Keeps tool chest items in step with document annotations and handles selection and scrolling in
 * the tab. AddItemToToolchest copies each top-level markup, with its group children, into a
 * BBCopyItem and wraps it in a ToolChestItem. It adds that item to a named view and registers it
 * in _lookupTbl. Document event handlers (add, group, ungroup, reorder, update and batch end) use
 * the same table, keyed by NameID and guarded by m_oLookupSyncRoot, to find, update or replace
 * items in the recents view. m_bUpdating stops the single-update handler from acting while an
 * update or a batch is already being processed. The last members paint the views, report the
 * selected item and move the selection and scroll position for wheel and section navigation.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Legend;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;

#endregion

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Dialogs;
    /// <summary>
    /// Dock tab for tool chest
    /// </summary>
    public partial class DockTabToolChest : DockTab
    {
        #region Public Methods

        /// <summary>
        /// Adds all compatible annotations to tool chest
        /// </summary>
        /// <param name="pTitle">toolset name</param>
        /// <param name="pAnnotations">list of annotations on page</param>
        /// <param name="pAllowTemp">Allow adding temp annotations</param>
        public void AddItemToToolchest(string pTitle, List<Annotation> pAnnotations, bool pAllowTemp = false)
        {
            // Any exception is reported and swallowed, so annotations processed before the failure
            // stay added and the rest are dropped.
            try
            {
                // Nothing is added when no active view matches the title.
                ToolChestView tcv = FindActiveToolChestView(pTitle);
                if (tcv == null)
                {
                    return;
                }

                // Returns without adding anything when the view does not grant its lock.
                if (!tcv.AskForLock())
                {
                    return;
                }

                // FOR EVERY SELECTED ANNOTATION
                BBCopyItem copyItem;
                // Reused for every annotation in the loop and cleared before each one, so it only
                // ever holds one primary and its children.
                List<Annotation> temps = new();
                if (pAnnotations != null && pAnnotations.Count > 0)
                {
                    // Only the first annotation's document decides for the whole list. A non-temp
                    // document always passes, and a temp document passes only with pAllowTemp or
                    // when it is a PhantomDocument.
                    if (!pAnnotations[0].Document.IsTemp || pAllowTemp ||
                        pAnnotations[0].Document is PhantomDocument) //We can't add annotations from temp documents.
                    {
                        // These sets hold existing items that were already reported as conflicts,
                        // so each one gets a single error dialog per call. For example, three
                        // annotations sharing one sequence give one dialog, and all three are
                        // skipped.
                        HashSet<ToolChestItem> badSequences = new();
                        HashSet<ToolChestItem> badActions = new();
                        foreach (var annotation in pAnnotations)
                        {
                            // Grouped children are skipped here because each is copied along with
                            // its parent through GetGroupChildren below.
                            if (annotation is AnnotationMarkup primary && !primary.IsGroupedChild)
                            {
                                BSISequenceItem sequence = primary.Sequence;
                                // check sequences
                                if (sequence != null)
                                {
                                    // A non-null result means a tool chest item already holds this
                                    // sequence ID. The annotation is then skipped instead of being
                                    // added a second time.
                                    var badToolchestItem = SequenceFindToolChestItem(sequence.SequenceID);
                                    if (badToolchestItem != null)
                                    {
                                        if (badSequences.Contains(badToolchestItem))
                                            continue;

                                        badSequences.Add(badToolchestItem);
                                        // The error dialog shows a thumbnail of the conflicting
                                        // item, at ITEM_SIZE_MAX on both sides with a transparent
                                        // background.
                                        DialogMessage mess = new DialogMessage(DialogMessage.DialogMessageEnum.Err,
                                            CoreLoc.Translated.ErrStrSequenceAlreadyExists)
                                        {
                                            CustomImage = badToolchestItem.CopyItem.CreateThumbnail(
                                                new Size(ITEM_SIZE_MAX, ITEM_SIZE_MAX), BBColor.Transparent, 0).Bitmap
                                        };
                                        mess.ShowDialog(Revu.Application.ParentWindow);
                                        // The thumbnail bitmap is disposed only after the modal
                                        // dialog has closed, since the dialog draws it while it is
                                        // open.
                                        mess.CustomImage.Dispose();
                                        continue;
                                    }
                                }

                                // check actions
                                BSIActionItem action = null;
                                if (primary.Action != null)
                                {
                                    action = primary.Action;
                                    // Same duplicate rule as for sequences, checked by action ID,
                                    // with its own set of already reported items.
                                    var badAction = ActionFindToolChestItem(action.ActionID);
                                    if (badAction != null)
                                    {
                                        if (badActions.Contains(badAction))
                                            continue;

                                        badActions.Add(badAction);
                                        DialogMessage messAct = new DialogMessage(DialogMessage.DialogMessageEnum.Err,
                                            CoreLoc.Translated.ErrStrActionAlreadyExists)
                                        {
                                            CustomImage = badAction.CopyItem.CreateThumbnail(
                                                new Size(ITEM_SIZE_MAX, ITEM_SIZE_MAX), BBColor.Transparent, 0).Bitmap
                                        };
                                        messAct.ShowDialog(Revu.Application.ParentWindow);
                                        messAct.CustomImage.Dispose();
                                        continue;
                                    }
                                }

                                temps.Clear();
                                temps.Add(primary);

                                // Count measurements are copied without their group children.
                                // Every other markup brings its children, so the copy holds the
                                // whole group.
                                if (!(primary is AnnotationMeasureCount))
                                {
                                    IReadOnlyList<AnnotationMarkup> tempAnnotations = primary.GetGroupChildren();
                                    if (tempAnnotations is { Count: > 0 })
                                    {
                                        foreach (var annot in tempAnnotations)
                                        {
                                            temps.Add(annot);
                                        }
                                    }
                                }

                                // One bounding box of the control points of the primary and its
                                // children serves as the shared offset, so every member is stored
                                // relative to the same origin.
                                BBRectangleF offset = Annotation.FindBoundingBoxControlPoints(temps, null, false);

                                //Add it to the toolchest
                                copyItem = new BBCopyItem(tcv.Context);
                                foreach (var annot in temps)
                                {
                                    copyItem.AddItem(annot, offset);
                                }

                                // Sorting is done before PrimaryAnnotation is read below.
                                copyItem.SortAnnotations();

                                // A copied group parent with no nesting information gets it built
                                // from the copied annotations.
                                if (copyItem.PrimaryAnnotation.IsGroupedParent &&
                                    copyItem.PrimaryAnnotation is AnnotationMarkup cPrimaryMarkup &&
                                    cPrimaryMarkup.GroupNesting == null)
                                {
                                    cPrimaryMarkup.BuildNestedGroupStructureFromTemp();
                                }

                                // The new item is keyed by the primary's NameID and belongs to the
                                // target view's context.
                                var tcItem = new ToolChestItem(copyItem, copyItem.PrimaryAnnotation.NameID, tcv.Context,
                                    _dmsManager);

                                // The source markup's sequence and action are carried over to the
                                // new item when present.
                                if (sequence != null)
                                {
                                    tcItem.ImportSequence(sequence);
                                }

                                if (action != null)
                                {
                                    tcItem.ImportAction(action);
                                }

                                // The view may refuse the item. Only an accepted item raises the
                                // added notification, logs legend analytics and is registered in
                                // the lookup table. The display-mode, sizing and dirty steps below
                                // still run when the item is refused.
                                if (tcv.AddItem(tcItem))
                                {
                                    tcv.DoToolChestItemAdded(tcItem);
                                    if (MarkupLegend.IsMarkupLegend(copyItem.PrimaryAnnotation))
                                    {
                                        _analytics.EventTrack(
                                            Core.Utilities.Dependencies.AnalyticsCategory.Redline_Addin_ToolChest,
                                            "SaveLegendToToolset");
                                    }

                                    lock (m_oLookupSyncRoot)
                                    {
                                        _lookupTbl.RegisterItems(tcItem);
                                    }
                                }

                                // Count and redact items placed in any view other than recents are
                                // set to show their properties.
                                if (primary is AnnotationMeasureCount || primary is AnnotationRedact)
                                {
                                    if (!tcv.IsRecents)
                                    {
                                        tcItem.DisplayMode = ToolChestItemDisplayMode.properties;
                                    }
                                }

                                // Sizes are recalculated and the view is marked dirty once for
                                // each annotation added, inside the loop.
                                SetSizes();
                                tcv.SetDirty();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Add annotation to the tool chest
        /// </summary>
        /// <param name="pAnnotation">annotation </param>
        /// <param name="pRefresh">should toolchest view re-draw all the items</param>
        private ToolChestItem AddItem(Annotation pAnnotation, bool pRefresh)
        {
            // Errors are reported and the method returns null, the same result as a rejected
            // annotation.
            try
            {
                // Only markups from non-temp documents are accepted, and only while the recents
                // view is shown.
                if (!m_oViewRecentTools.Hidden &&
                    pAnnotation != null &&
                    !(pAnnotation.Document.IsTemp) &&
                    pAnnotation is AnnotationMarkup)
                {
                    lock (m_oLookupSyncRoot)
                    {
                        // An existing entry with DisplayMode "no" blocks the annotation. An
                        // existing entry with any other mode does not stop a new item from being
                        // made.
                        if (_lookupTbl.TryGetValue(pAnnotation.NameID, out ToolChestLookupTable.Item dup))
                        {
                            if (dup.ToolChestItem.DisplayMode == ToolChestItemDisplayMode.no)
                            {
                                return null;
                            }
                        }

                        // Markups with HasToolchestFeature set are never copied into recents.
                        if (pAnnotation is AnnotationMarkup { HasToolchestFeature: true })
                        {
                            return null;
                        }

                        AnnotationMarkup primary = pAnnotation as AnnotationMarkup;

                        // Any grouped markup is redirected so that its whole group becomes one
                        // item built from the parent. Taking the lock again in AddGroupItem is
                        // allowed because a C# lock can be re-entered on the same thread.
                        if (primary.IsGroupedChild)
                        {
                            return AddGroupItem(primary.GroupParent, pRefresh);
                        }

                        if (primary.IsGroupedParent)
                        {
                            return AddGroupItem(primary, pRefresh);
                        }

                        // A single annotation is its own bounding box, so its stored offset is
                        // relative to itself.
                        var offset = Annotation.FindBoundingBoxControlPoints(new List<Annotation> {pAnnotation}, null,
                            false);

                        var copyItem = new BBCopyItem(m_oViewRecentTools.Context);
                        copyItem.AddItem(pAnnotation, offset);
                        copyItem.SortAnnotations();
                        var tcItem = new ToolChestItem(copyItem, pAnnotation.NameID, m_oViewRecentTools.Context,
                            _dmsManager);
                        if (m_oViewRecentTools.AddItem(tcItem))
                        {
                            // The item is registered only under this annotation's NameID and only
                            // when the view accepts it. It is returned either way.
                            _lookupTbl.RegisterItems(tcItem, new string[] {pAnnotation.NameID});
                        }

                        // Callers in a batch pass false and call SetSizes once at the end.
                        if (pRefresh)
                        {
                            SetSizes();
                        }

                        return tcItem;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        /// <summary>
        /// On annotation add
        /// </summary>
        /// <param name="pAnnotation">annotation to add to the list</param>
        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            // Event handlers skip all work while the recents view is hidden.
            if (m_oViewRecentTools.Hidden)
            {
                return;
            }

            var primary = pAnnotation as AnnotationMarkup;
            // Annotations are ignored while a batch is queueing, because the batch-end handler
            // processes them. Non-markups, temp documents, replies outside a group and text
            // markups are also ignored.
            if (Redline.Core.BatchAnnotationManager.AnyQueing || primary == null ||
                primary.Document.IsTemp || (primary.InReplyTo != null && !primary.IsGrouped) || primary.IsTextMarkup)
            {
                return;
            }

            // Invoke marshals the add onto the control's thread and waits for it to finish.
            if (InvokeRequired)
            {
                Invoke(new AddItemHandler(AddItem), new object[] {pAnnotation, true});
            }
            else
            {
                AddItem(pAnnotation, true);
            }
        }

        /// <summary>
        /// Add the group of annotations as tool chest item
        /// </summary>
        /// <param name="pPrimary">primary annotation in a group</param>
        /// <param name="pRefresh">should toolchest view re-draw all the items</param>
        /// <returns></returns>
        private ToolChestItem AddGroupItem(Annotation pPrimary, bool pRefresh)
        {
            // Uses the same acceptance rules as AddItem, applied to the group's primary.
            if (!m_oViewRecentTools.Hidden && pPrimary != null 
                && !pPrimary.Document.IsTemp && pPrimary is AnnotationMarkup)
            {
                var group = pPrimary.GetGroup();

                // A single text markup or toolchest-feature markup anywhere in the group rejects
                // the whole group.
                foreach (var item in group)
                {
                    if (item is AnnotationMarkup okMarkup)
                    {
                        if (okMarkup.IsTextMarkup || okMarkup.HasToolchestFeature)
                        {
                            return null;
                        }
                    }
                }


                lock (m_oLookupSyncRoot)
                {
                    // Each member's existing lookup entry is removed, with pDeleteItem true,
                    // before the group item is built. A member held as its own item therefore does
                    // not stay alongside the new group item.
                    this.RipOutAnnotationFromLookupTable(group, true);
                    // While a batch is queueing, the old entries are still removed but no new item
                    // is built, and null is returned.
                    if (!Redline.Core.BatchAnnotationManager.AnyQueing)
                    {
                        var offset = Annotation.FindBoundingBoxControlPoints(group, null, false);
                        var copyItem = new BBCopyItem(null);
                        // nameIds follows the group order, and every member is copied against the
                        // same group bounding box.
                        string[] nameIds = new string[group.Count];
                        for (int idx = 0; idx < group.Count; idx++)
                        {
                            var item = group[idx];
                            nameIds[idx] = item.NameID;
                            copyItem.AddItem(item, offset);
                        }

                        ToolChestItem tcItem = new ToolChestItem(copyItem, pPrimary.NameID, m_oViewRecentTools.Context,
                            _dmsManager);
                        // When the view accepts the item, it is registered under every member's
                        // NameID, so a three-member group maps three keys to one item. Otherwise
                        // it is registered through the overload without names.
                        bool registerItems = true;

                        if (m_oViewRecentTools.AddItem(tcItem))
                        {
                            registerItems = false;
                            _lookupTbl.RegisterItems(tcItem, nameIds);
                        }
                        copyItem.SortAnnotations();
                        if (registerItems)
                        {
                            _lookupTbl.RegisterItems(tcItem);
                        }

                        if (pRefresh)
                        {
                            SetSizes();
                        }

                        return tcItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Rips a list of Annotation out of the ToolchestLookupTable
        /// </summary>
        /// <param name="pAnnotations"> The list of annotations to be removed from the table </param>
        /// <param name="pDeleteItem"> Whether to delete the corresponding item from the table </param>
        internal void RipOutAnnotationFromLookupTable(List<Annotation> pAnnotations, bool pDeleteItem)
        {
            // A null list is ignored. Each annotation is removed under its own lock, so other
            // threads can act between removals.
            if (pAnnotations == null)
            {
                return;
            }

            foreach (var ann in pAnnotations)
            {
                this.RipOutAnnotationFromLookupTable(ann, pDeleteItem);
            }
        }

        /// <summary>
        /// Rips an Annotation out of the ToolchestLookupTable
        /// </summary>
        /// <param name="pAnnotation"> The annotation to be removed from the table </param>
        /// <param name="pDeleteItem"> Whether to delete the corresponding item from the table </param>
        internal void RipOutAnnotationFromLookupTable(Annotation pAnnotation, bool pDeleteItem)
        {
            lock (m_oLookupSyncRoot)
            {
                _lookupTbl.Remove(pAnnotation, pDeleteItem);
            }
        }

        /// <summary>
        /// On annotation group
        /// </summary>
        /// <param name="pAnnotation"></param>
        private void Documents_OnAnnotationGroup(Annotation pAnnotation)
        {
            if (m_oViewRecentTools.Hidden)
            {
                return;
            }

            // The annotation passed by the event is treated as the group's primary.
            AddGroupItem(pAnnotation, true);
        }

        /// <summary>
        /// On annotation Ungroup
        /// </summary>
        /// <param name="pAnnotations"></param>
        private void Documents_OnAnnotationUngroup(List<Annotation> pAnnotations)
        {
            if (m_oViewRecentTools.Hidden)
            {
                return;
            }

            // Every former member's entry is removed and its item deleted. No replacement
            // single-annotation items are created here.
            RipOutAnnotationFromLookupTable(pAnnotations, true);
        }

        /// <summary>
        /// Update the order of the Toolchest items associated to this Annotation group
        /// </summary>
        private void Documents_OnAnnotationUpdateOrder(int pTargetPos, Annotation pAnnotation)
        {
            // Non-markup annotations are ignored.
            if (pAnnotation is AnnotationMarkup markup)
            {
                AnnotationMarkup parentMarkup = null;

                // The lookup key is the group parent for grouped markups and the markup itself
                // otherwise. A GroupParent that is not a markup leaves parentMarkup null, and
                // nothing happens.
                if (markup.IsGroupedParent)
                {
                    parentMarkup = markup;
                }
                else if (markup.IsGroupedChild)
                {
                    parentMarkup = markup.GroupParent as AnnotationMarkup;
                }
                else
                {
                    parentMarkup = markup;
                }

                if (parentMarkup != null)
                {
                    lock (m_oLookupSyncRoot)
                    {
                        // For a tracked group, each member's stored index is copied from GetIndex
                        // so the copy follows the new order in the document. The item is then
                        // refreshed, its view marked dirty and the tab repainted.
                        if (_lookupTbl.TryGetValue(parentMarkup.NameID, out ToolChestLookupTable.Item lu))
                        {
                            var item = lu.ToolChestItem;
                            var group = parentMarkup.GetGroup();

                            foreach (var ele in group)
                            {
                                if (_lookupTbl.TryGetValue(ele.NameID, out var piece))
                                {
                                    piece.CopyItemItem.Index = ele.GetIndex();
                                }
                            }

                            item.Refresh(true);
                            item.ToolChestView.SetDirty();
                            Invalidate();
                        }
                        else if (AnnotationIsAllowedInRecents(parentMarkup))
                        {
                            AddItem(parentMarkup, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Count measurements and markup legends are kept out of the recents view. Every other
        /// annotation is allowed there.
        /// </summary>
        private bool AnnotationIsAllowedInRecents(Annotation primaryAnnotation)
        {
            return !(primaryAnnotation is AnnotationMeasureCount) && !MarkupLegend.IsMarkupLegend(primaryAnnotation);
        }

        private void UpdateOffsets(Annotation pAnnotation)
        {
            if (pAnnotation is AnnotationMarkup markup)
            {
                AnnotationMarkup parentMarkup = null;

                // Only grouped markups have offsets updated. An ungrouped annotation gets no
                // parent and nothing changes.
                if (markup.IsGroupedParent)
                {
                    parentMarkup = markup;
                }
                else if (markup.IsGroupedChild)
                {
                    parentMarkup = markup.GroupParent as AnnotationMarkup;
                }

                if (parentMarkup != null)
                {
                    var group = parentMarkup.GetGroup();

                    // For a temp document, offsets are never recalculated. Only the paired
                    // free-text form checked by IsValidCloud9, with exactly two members, updates
                    // its normalized offsets, and then the method returns.
                    if (pAnnotation.Document.IsTemp)
                    {
                        //Update normalized cloud9 properties if we're in a two-markup form of the cloud9
                        AnnotationFreeText ft = parentMarkup as AnnotationFreeText;
                        if (ft != null && ft.Cloud9Friend != null && ft.IsValidCloud9() && group.Count == 2)
                        {
                            lock (m_oLookupSyncRoot)
                            {
                                foreach (var ele in group)
                                {
                                    if (_lookupTbl.TryGetValue(ele.NameID, out var item))
                                    {
                                        item.CopyItemItem.UpdateNormalizedCloud9Offsets(ele);
                                    }
                                }
                            }
                        }

                        return;
                    }

                    // One bounding box for the whole group is used for every member's offset. This
                    // matches the shared origin used when AddGroupItem built the copy.
                    BBRectangleF offsetBBox =
                        Annotation.FindBoundingBoxControlPoints(group, null, false);

                    lock (m_oLookupSyncRoot)
                    {
                        foreach (var ele in group)
                        {
                            if (_lookupTbl.TryGetValue(ele.NameID, out var item))
                            {
                                item.CopyItemItem.UpdateOffset(ele, offsetBBox);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty pNameID replaces the annotation's own NameID as the lookup key. Null or
        /// empty falls back to pAnnotation.NameID.
        /// </summary>
        internal ToolChestItem UpdateItem(Annotation pAnnotation, bool pRefresh = true, string pNameID = "")
        {
            lock (m_oLookupSyncRoot)
            {
                string annotationNameID = String.IsNullOrEmpty(pNameID) ? pAnnotation.NameID : pNameID;

                // Returns null for an untracked annotation, and the batch handler uses that null
                // to decide whether to add the annotation instead.
                if (_lookupTbl.TryGetValue(annotationNameID, out var item))
                {
                    item.CopyItemItem.UpdateItem(pAnnotation);

                    if (pAnnotation is AnnotationMarkup markup)
                    {
                        // Tracked group children have their copies updated from the live children
                        // as well.
                        var markups = markup.GetGroupChildren();

                        foreach (var mark in markups)
                        {
                            if (_lookupTbl.TryGetValue(mark.NameID, out var childItem))
                            {
                                childItem.CopyItemItem.UpdateItem(mark);
                            }
                        }
                    }

                    // With pRefresh false, offsets, the redraw and the dirty flag are left to the
                    // caller, as the batch handler does. The updated notification is raised for
                    // every tracked item either way.
                    if (pRefresh)
                    {
                        UpdateOffsets(pAnnotation);
                        item.ToolChestItem.Refresh(true);
                        item.ToolChestItem.ToolChestView.SetDirty();
                    }

                    item.ToolChestItem.ToolChestView.DoToolChestItemUpdated(item.ToolChestItem);
                    return item.ToolChestItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Once annotation update is called, when Document is in a Redline form, all the number of the annotations will be
        /// updated, and the <see cref="DradeZa.Annotations.Annotation"/> is a clone of the existing one. however, it
        /// contains members, such as NameID, which doesn't change.
        /// So, to update the existing annotation, look for the duplication with the same NameID.
        /// </summary>
        /// <param name="pAnnotation"></param>
        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            try
            {
                // Skipped while a batch is queueing, and while m_bUpdating is set by this handler
                // or by the batch-end handler.
                if (!Redline.Core.BatchAnnotationManager.AnyQueing && pAnnotation != null && !m_bUpdating)
                {
                    try
                    {
                        AnnotationMarkup primary = pAnnotation as AnnotationMarkup;
                        if (primary is null)
                        {
                            return;
                        }

                        // Replies are ignored unless they are grouped children.
                        if (primary.InReplyTo != null && !primary.IsGroupedChild)
                        {
                            return;
                        }

                        if (primary.IsTextMarkup || primary.SuppressAddingToToolchest)
                        {
                            return;
                        }

                        // Set before a possible add, so update events raised during that add are
                        // ignored. The finally block clears it even if the add throws.
                        m_bUpdating = true;
                        bool tracked;
                        lock (m_oLookupSyncRoot)
                        {
                            // Only the check runs under the lock. The add below runs after the
                            // lock is released and takes the lock itself.
                            tracked = _lookupTbl.TryGetValue(pAnnotation.NameID, out var _);
                        }

                        // Only untracked annotations from non-temp documents that are allowed in
                        // recents are added. Tracked ones go straight to the sync below.
                        if (!tracked &&
                            !pAnnotation.Document.IsTemp && AnnotationIsAllowedInRecents(pAnnotation))
                        {
                            if (InvokeRequired)
                            {
                                Invoke(new AddItemHandler(AddItem), new object[] {pAnnotation, true});
                            }
                            else
                            {
                                AddItem(pAnnotation, true);
                            }
                        }
                    }
                    finally
                    {
                        m_bUpdating = false;
                    }

                    // Runs after the flag is cleared, for every annotation that passed the
                    // filters, whether it was already tracked or was just added.
                    SyncToolChestItemWithAnnotation(pAnnotation);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Once batch annotation update is ended
        /// </summary>
        /// <param name="pAnnots">annotations which are updated in the batch</param>
        /// <param name="pText">Text info for the update</param>
        /// <param name="pSilent">Whether the batch ended silently</param>
        /// <param name="pCancelled">Whether the batch was cancelled</param>
        /// <param name="pRemoteLoading">Whether the batch comes from remote loading</param>
        private void BatchAnnotationManager_OnEndBatch(List<Core.Framework.Support.Annotations.AnnEventItem> pAnnots,
            string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            // Silent batches and batches from remote loading leave the tool chest unchanged.
            if (pSilent || pRemoteLoading)
            {
                return;
            }

            // Set for the whole batch, so per-annotation update events raised while items are
            // added or updated here do nothing.
            m_bUpdating = true;

            try
            {
                // groupsUsed makes sure each group is handled once per batch. groupHash collects
                // each touched item once, with its group parent or null, for the second pass.
                HashSet<Annotation> groupsUsed = new();
                Dictionary<ToolChestItem, Annotation> groupHash = new();

                // The event list is expanded with all group children, so members whose own events
                // were not part of the batch are still visited.
                foreach (Core.Framework.Support.Annotations.AnnEventItem item in BatchAnnotationManager
                    .GetAnnEventItemsWithAllGroupChildern(pAnnots))
                {
                    if (!(item.Annotation is AnnotationMarkup currItem))
                    {
                        continue;
                    }

                    if (currItem.InReplyTo != null && !currItem.IsGrouped)
                    {
                        continue;
                    }

                    // A text markup is skipped. The rest of the batch is still processed.
                    if (currItem.IsTextMarkup)
                    {
                        continue;
                    }

                    bool allowedInRecents = AnnotationIsAllowedInRecents(currItem);
                    Annotation groupRef = null;

                    if (currItem.IsGroupedParent)
                    {
                        groupRef = currItem;
                    }
                    else if (currItem.IsGroupedChild)
                    {
                        groupRef = currItem.GroupParent;
                    }

                    // Groups whose parent or child carries the toolchest feature are skipped here.
                    if (groupRef is AnnotationMarkup {HasToolchestFeature: true})
                    {
                        continue; //This item is a group parent or child, and is from the toolchest. Documents_OnAnnotationUpdateOrder is responsible for updating
                    }
                    // Free-text annotations marked as a deleted sequence are skipped.
                    if (currItem is AnnotationFreeText ft && ft.IsDeletedSequence)
                    {
                        continue;
                    }

                    // Event types not listed here leave the switch without any action.
                    switch (item.ItemType)
                    {
                        case Core.Framework.Support.Annotations.AnnEventEnum.Order: // handled in Documents_OnAnnotationUpdateOrder
                        case Core.Framework.Support.Annotations.AnnEventEnum.Attachment:
                            continue;
                        // Only annotations allowed in recents are added. For a group, only its
                        // first visited member is passed on, and AddItem turns that member into a
                        // single item for the whole group.
                        case Core.Framework.Support.Annotations.AnnEventEnum.Add:
                            if (!allowedInRecents) continue;
                            if (groupRef != null)
                            {
                                if (groupsUsed.Contains(groupRef))
                                {
                                    continue;
                                }

                                groupsUsed.Add(groupRef);
                            }

                            AddItem(item.Annotation, false);
                            break;
                        // For example, when an untracked parent P is updated with children C1 and
                        // C2, adding P builds the group item and marks the group as used, so the
                        // events for C1 and C2 are skipped. Tracked members are each updated on
                        // their own.
                        case Core.Framework.Support.Annotations.AnnEventEnum.Update:
                            // groups are handled by adding or removing "grouped children" when the parent is part of the update event
                            if (groupRef != null && groupsUsed.Contains(groupRef)) continue;

                            ToolChestItem tcItem = UpdateItem(item.Annotation, false);
                            if (tcItem == null && allowedInRecents)
                            {
                                if (groupRef != null && !groupsUsed.Contains(groupRef))
                                {
                                    groupsUsed.Add(groupRef);
                                }

                                tcItem = AddItem(item.Annotation, false);
                            }

                            if (tcItem != null && !groupHash.ContainsKey(tcItem))
                            {
                                groupHash.Add(tcItem, groupRef);
                            }

                            // The item's sequence display copy is cleared and its temp annotation
                            // rebuilt after each update.
                            if (tcItem?.Sequence != null) // repetative for group members as well, but necessary for single annnotations
                            {
                                tcItem.Sequence.ClearDisplayCopyItem();
                                tcItem.Sequence.UpdateTempAnnotation();
                            }

                            break;
                    }
                }

                // Offsets are recalculated once per group, only after all members' copies are
                // updated. Each item is refreshed and marked dirty once.
                foreach (var tcItem in groupHash.Keys) // seperated from above to update group offsets after updating offsets on all members
                {
                    var groupRef = groupHash[tcItem];
                    if (groupRef != null)
                    {
                        UpdateOffsets(groupRef);
                    }

                    tcItem.Refresh(true);
                    tcItem.SetDirty();
                }

                // Sizes are recalculated once for the whole batch, since the per-item calls above
                // passed false.
                SetSizes();
            }
            finally
            {
                m_bUpdating = false;
            }
        }

        /// <summary>
        /// SetSizes for each ToolChestView so else everything doesn't look really small
        /// </summary>
        private void DockTabToolChest_Resize(object sender, EventArgs e)
        {
            // Sizing is skipped when the tab has no form or the form is minimized, so layout is
            // not computed from a minimized window.
            var f = FindForm();
            if (f is {WindowState: not FormWindowState.Minimized})
            {
                SetSizes();
            }
        }

        #endregion Private Methods

        #region internal Properties

        /// <summary>
        /// Height of the tool strip
        /// </summary>
        internal int ToolStripHeight => _toolStripMyTools.Height;

        #endregion internal Properties

        #region Protected Methods

        /// <summary>
        /// On Paint the DockTab
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int maxY = Height;

            BBRectangle outerBounds = Bounds.ToBB();
            // Each view draws itself within the tab's bounds.
            foreach (var view in m_oToolChestViews)
            {
                view.Draw(e.Graphics, Font, outerBounds);
                maxY = Math.Max(maxY, view.Height);
            }

            // While a drag is in progress, a preview of the selected item is drawn at the drag
            // point, relative to where the mouse went down.
            if (!m_oDragIconTo.IsEmpty)
            {
                var selectedItem = SelectedItem;

                selectedItem?.DragDraw(e.Graphics, m_oDragIconTo, m_oDownPosition, false);
            }
        }

        #endregion Protected Methods

        #region internal Properties

        /// <summary>Gets currently selected item.
        /// <para>NOTE: The selected item isn't necessarily currently visible.</para>
        /// </summary>
        /// <value>The selected item.</value>
        internal ToolChestItem SelectedItem
        {
            // The first view that has a selected item wins. Null when no view has a selection.
            get
            {
                ToolChestItem item = null;

                foreach (var view in m_oToolChestViews)
                {
                    item = view.SelectedItem;
                    if (item != null)
                    {
                        break;
                    }
                }

                return item;
            }
        }

        internal ToolChestModelSource AnnotationModelSource => _modelSource;

        #endregion internal Properties

        /// <summary>
        /// Mouse wheelpress
        /// </summary>
        public override void WheelPress()
        {
            // Wheel press restores the last radial selection, and the previous and next wheel
            // moves step through items.
            ReselectItem();
        }

        /// <summary>
        /// On Wheelpress Previous
        /// </summary>
        public override void WheelPrevious()
        {
            SelectPreviousItem();
        }

        /// <summary>
        /// On WheelPress Next
        /// </summary>
        public override void WheelNext()
        {
            SelectNextItem();
        }

        /// <summary>
        /// Recalculate the scrollbar and scroll position according to currently selected ToolChestItem
        /// </summary>
        private void RecalculateScroll()
        {
            // SelectedItem scans all views on each access. A collapsed view is expanded first so
            // the item has a real location.
            if (SelectedItem != null)
            {
                if (SelectedItem.ToolChestView.Collapsed)
                {
                    SelectedItem.ToolChestView.Collapsed = false;
                }

                int itemScrollPos = SelectedItem.Location.Y;
                int yOffset = SelectedItem.Size.Height / 2;
                // The scroll follows the item's vertical midpoint. For example, Y 500, height 40
                // and a bar height of 400 give 520 > 400, so the value rises by 120. An item above
                // the top scrolls back by Y minus the item height.
                if (itemScrollPos + yOffset > vScrollBar.Height)
                {
                    m_iScrollPosition = vScrollBar.Value += (itemScrollPos - vScrollBar.Height + yOffset);
                }
                else if (itemScrollPos - yOffset < 0)
                {
                    m_iScrollPosition = vScrollBar.Value += (itemScrollPos - SelectedItem.Size.Height);
                }
            }

            // Sizes are recalculated even when nothing is selected.
            SetSizes();
        }

        private bool ContainsView()
        {
            // Confirms the remembered radial view is still one of the tab's views.
            return m_oToolChestViews.Any(tcv => tcv.Equals(_lastRadialView));
        }

        public void ReselectItem()
        {
            // The remembered item is restored only when its number is positive and its view is
            // still present. Otherwise the first selectable item is picked.
            if (_lastRadialView != null && _lastRadialNum > 0 && ContainsView())
            {
                _lastRadialView.SelectItem(_lastRadialNum);
                _lastTcvCollapsed = _lastRadialView.Collapsed;
            }
            else
                SelectFirstItem();

            // Interactive mode is entered only when a positive item number is remembered and the
            // active document allows comments. A successful SelectFirstItem also qualifies.
            if (_lastRadialNum > 0)
            {
                var doc = Redline.Core.ActiveDocument;
                if (doc != null && doc.DocSecurityFlags.CanComment)
                {
                    SetInteractiveMode();
                }
            }

            RecalculateScroll();
        }

        public void SelectFirstItem()
        {
            // The remembered selection is reset first, so -1 and null remain when no view has a
            // selectable item.
            _lastRadialNum = -1;
            _lastRadialView = null;
            _lastTcvCollapsed = false;

            for (int tcvNum = 0; tcvNum < m_oToolChestViews.Count; tcvNum++)
            {
                var view = m_oToolChestViews[tcvNum];

                if (!view.Hidden && !view.IsAllFiltered)
                {
                    // Scans from item 0 for the first item not filtered out, and treats only a
                    // positive number as found.
                    int itemNum = view.GetNextNonFilteredItem(0);
                    if (itemNum > 0)
                    {
                        view.SelectItem(itemNum);
                        _lastRadialNum = SelectedItem.ItemNumber;
                        _lastRadialView = SelectedItem.ToolChestView;
                        _lastTcvCollapsed = view.Collapsed;
                        break;
                    }
                }
            }
        }

        private int LastVisibleToolChestView()
        {
            // The scan runs backwards and stops before index 0. It returns 0 both when only the
            // first view qualifies and when no view does.
            for (int index = m_oToolChestViews.Count - 1; index > 0; index--)
            {
                if (!m_oToolChestViews[index].Hidden &&
                    !m_oToolChestViews[index].IsAllFiltered)
                {
                    return index;
                }
            }

            return 0;
        }

        public void SelectNextSection()
        {
            if (SelectedItem != null)
            {
                int currIndex = m_oToolChestViews.IndexOf(SelectedItem.ToolChestView);
                // At or past the last visible view, the selection wraps around. The current view
                // gets back its remembered collapsed state and its selection is cleared with -1.
                // Item 1 of the first view is then selected, and that view's collapsed state is
                // remembered.
                if (currIndex >= LastVisibleToolChestView())
                {
                    SelectedItem.ToolChestView.Collapsed = _lastTcvCollapsed;

                    SelectedItem.ToolChestView.SelectItem(-1);
                    m_oToolChestViews[0].SelectItem(1);

                    _lastTcvCollapsed = m_oToolChestViews[0].Collapsed;
                }
                else
                {
                    this.SelectNextTcv();
                }

                // The new selection becomes the remembered radial item and view, so ReselectItem
                // returns to it later.
                _lastRadialNum = SelectedItem.ItemNumber;
                _lastRadialView = SelectedItem.ToolChestView;

                var doc = Redline.Core.ActiveDocument;
                if (doc != null && doc.DocSecurityFlags.CanComment)
                {
                    SetInteractiveMode();
                }

                RecalculateScroll();
            }
            else
            {
                // With nothing selected, falls back to restoring the remembered item or the first
                // selectable one.
                ReselectItem();
            }
        }
    }
}
