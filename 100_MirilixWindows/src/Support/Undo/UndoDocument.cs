/*
 * Keeps the undo and redo history of one document as two lists whose last element is the top, and
 * moves each item between them as it is undone or redone, passing each step to an attached
 * recovery document when one is set. Undo and Redo work on whole user steps: hidden transactions
 * travel with the nearest visible one, so one step may move several items. The drop-down builders
 * turn the lists into menu entries in batches, adding a "show more" entry when more remain, and a
 * click on an entry goes back to UndoRedoItemClickHandler, which steps until the clicked item has
 * moved. Every public step suspends refresh and flags the document as in undo/redo, then rebuilds
 * it and refreshes the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Support.Undo.Recovery;

using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Support.Undo
{
    public class UndoDocument
    {
        // this number of undo items is displayed each time is the undo drop down button is clicked
        // this is not the maximum number of undo items that can exist, but the maximum file undo item to display at once with the option to display more
        // making this list too large (1000s) causes objects to be created an potentially explodes memory as there can be many undo graphic items for each undo document item that
        // cannot be release until till the object list is cleared
        internal const int MAX_UNDO_ITEMS_FOR_EACH_LOAD = 20;

        /// <summary>
        /// The last element is the most recent edit; undoing takes from the end and appends the
        /// item to the end of m_oRedoList.
        /// </summary>
        private List<UndoItem> m_oUndoList;
        /// <summary>
        /// The last element is the next item to redo; AddUndo empties this list whenever a new edit
        /// is recorded.
        /// </summary>
        private List<UndoItem> m_oRedoList;

        /// <summary>
        /// True only while UndoInternal or RedoInternal is stepping one item; AddUndo, Undo, Redo
        /// and both internal steps return at once while it is set, so an edit raised by an item's
        /// own undo is not recorded.
        /// </summary>
        private bool m_bInUndoRedo;

        private DradeZa.Document m_oDoc;

        private RecoverDocument m_oRecoverDocument;

        /// <summary>
        /// Cached answers for the buttons, updated by CheckCanUndoRedo, the menu builders and
        /// AddUndo rather than computed on each read.
        /// </summary>
        private bool m_bCanUndo = false;
        private bool m_bCanRedo = false;
        /// <summary>
        /// Set for the whole of a menu-entry click, so the CheckCanUndoRedo call inside each
        /// RedoInternal step is skipped until the batch is done.
        /// </summary>
        private bool m_bInUndoRedoEvent = false;

        internal UndoDocument(DradeZa.Document pDocument)
        {
            m_oDoc = pDocument;
            m_oUndoList = new List<UndoItem>();
            m_oRedoList = new List<UndoItem>();
            m_bInUndoRedo = false;
            // No recovery document until RecoverDocumentAttach is called; every recovery call
            // below is skipped while this is null.
            m_oRecoverDocument = null;
        }

        internal void RecoverDocumentAttach(RecoverDocument pRecoverDocument)
        {
            m_oRecoverDocument = pRecoverDocument;
        }

        internal bool CanUndo { get { return m_bCanUndo; } }
        internal bool CanRedu { get { return m_bCanRedo; } }

        internal DradeZa.Document Document { get { return m_oDoc; } }
        
        internal int UndoCount { get { return m_oUndoList.Count; } }

        internal int RedoCount { get { return m_oRedoList.Count; } }

        /// <summary>
        /// Unhooks the click handler from each entry before emptying the drop-down;
        /// DetachMenuItemEvent leaves alone any entry whose Tag is not an UndoItem, such as the
        /// "show more" entry.
        /// </summary>
        internal static void ClearMenuItems(ToolStripDropDownItem pToolStripButton)
        {
            ToolStripItemCollection oCollection = pToolStripButton.DropDownItems;

            if (oCollection != null)
            {
                foreach (object oItem in oCollection)
                {
                    UndoItem.DetachMenuItemEvent(oItem as ToolStripItem);
                }

                oCollection.Clear();
            }
        }

        /// <summary>
        /// Fills the drop-down from the top of the undo list downward, newest first. pStart is how
        /// many items to skip from the top and pCount the batch size; the loop is inclusive, so up
        /// to pCount + 1 items are visited and hidden ones are left out. Example with 50 items,
        /// pStart 0 and pCount 20: nStart is 49 and nEnd 29, indices 49 down to 29 are visited, and
        /// because nEnd is above 0 a "show more" entry is appended.
        /// </summary>
        internal void BuildUndoMenuItems(ToolStripDropDownItem pToolStripButton, int pStart, int pCount)
        {
            if (pToolStripButton != null)
            {
                int nStart = Math.Max(m_oUndoList.Count - 1 - pStart, 0);
                int nEnd =Math.Max(nStart - pCount, 0);

                ToolStripItemCollection oCollection = pToolStripButton.DropDownItems;

                // Only the first batch replaces the old entries; batches requested by LoadMoreUndo
                // are appended below the ones already shown.
                if (pStart == 0)
                {
                    ClearMenuItems(pToolStripButton);
                }

                // On an empty list nothing is added, and m_bCanUndo below becomes false.
                if (m_oUndoList.Count > 0)
                {
                    List<ToolStripItem> oList = new List<ToolStripItem>();

                    for (int i = nStart; i >= nEnd; i--)
                    {
                        ToolStripItem oItem = m_oUndoList[i].BuildToolStripMenuItem();

                        if (oItem != null)
                        {
                            oList.Add(oItem);
                        }
                    }

                    if (nEnd > 0)
                    {
                        // Its Tag holds the drop-down so LoadMoreUndo knows which menu to extend.
                        ToolStripItem oItem = new NorraReltripMenuItem(CoreLoc.Translated.StrShowMoreHistory, new EventHandler(LoadMoreUndo));

                        oItem.Tag = pToolStripButton;

                        oList.Add(oItem);
                    }
                    
                    oCollection.AddRange(oList.ToArray());
                }

                // Based on the list count, so hidden items count here too.
                m_bCanUndo = m_oUndoList.Count > 0;
            }
        }
        

        /// <summary>
        /// Removes the "show more" entry first, then starts the next batch just below the last
        /// entry already shown.
        /// </summary>
        private void LoadMoreUndo(Object sender, EventArgs e)
        {
            ToolStripItem oStripItem = sender as ToolStripItem;

            if (oStripItem != null)
            {
                ToolStripDropDownItem oDropDown = oStripItem.Tag as ToolStripDropDownItem;

                if (oDropDown != null)
                {
                    oDropDown.DropDownItems.Remove(oStripItem);

                    // The item count includes only visible entries, so the offset is taken from
                    // the list position of the last entry shown when it can be found.
                    int nShown = oDropDown.DropDownItems.Count;
                    UndoItem oLastShown = nShown > 0 ? oDropDown.DropDownItems[nShown - 1].Tag as UndoItem : null;
                    int nLastIndex = oLastShown != null ? m_oUndoList.IndexOf(oLastShown) : -1;
                    // Example with 50 items: if the last entry shown is at index 29, pStart is 50
                    // - 29 = 21, so the next batch starts at index 28 and runs down to 8. When the
                    // last entry cannot be matched to a list item, the number of entries shown is
                    // used instead.
                    this.BuildUndoMenuItems(oDropDown, nLastIndex >= 0 ? m_oUndoList.Count - nLastIndex : nShown, MAX_UNDO_ITEMS_FOR_EACH_LOAD);
                }
            }
        }

        /// <summary>
        /// Mirrors BuildUndoMenuItems over m_oRedoList, so entries run from the next redo outward.
        /// m_bCanRedo is cleared first and set again only when at least one entry, counting a "show
        /// more" entry, was built.
        /// </summary>
        internal void BuildRedoMenuItems(ToolStripDropDownItem pToolStripButton, int pStart, int pCount)
        {
            if (pToolStripButton != null)
            {
                int nStart = Math.Max(m_oRedoList.Count - 1 - pStart, 0);
                int nEnd = Math.Max(nStart - pCount, 0);

                ToolStripItemCollection oCollection = pToolStripButton.DropDownItems;

                m_bCanRedo = false;

                if (pStart == 0)
                {
                    ClearMenuItems(pToolStripButton);
                }

                if (m_oRedoList.Count > 0)
                {
                    List<ToolStripItem> oList = new List<ToolStripItem>();

                    for (int i = nStart; i >= nEnd; i--)
                    {
                        ToolStripItem oItem = m_oRedoList[i].BuildToolStripMenuItem();

                        if (oItem != null)
                        {
                            oList.Add(oItem);
                        }
                    }

                    if (nEnd > 0)
                    {
                        ToolStripItem oItem = new NorraReltripMenuItem(CoreLoc.Translated.StrShowMoreHistory, new EventHandler(LoadMoreRedo));

                        oItem.Tag = pToolStripButton;

                        oList.Add(oItem);
                    }

                    m_bCanRedo = oList.Count > 0;

                    oCollection.AddRange(oList.ToArray());
                }
            }
        }

        /// <summary>
        /// Removes the "show more" entry, then uses the number of entries still shown as the offset
        /// for the next batch.
        /// </summary>
        private void LoadMoreRedo(Object sender, EventArgs e)
        {
            ToolStripItem oStripItem = sender as ToolStripItem;

            if (oStripItem != null)
            {
                ToolStripDropDownItem oDropDown = oStripItem.Tag as ToolStripDropDownItem;

                if (oDropDown != null)
                {
                    oDropDown.DropDownItems.Remove(oStripItem);

                    // Example with 50 redo items and 21 entries shown: nStart is 50 - 1 - 21 = 28,
                    // so the batch continues just below the entries already there.
                    this.BuildRedoMenuItems(oDropDown, oDropDown.DropDownItems.Count, MAX_UNDO_ITEMS_FOR_EACH_LOAD);
                }
            }
        }

        /// <summary>
        /// Sets each flag to whether any item in its list has a visible transaction, stopping at
        /// the first one found.
        /// </summary>
        private void CheckCanUndoRedo()
        {
            // Skipped during a menu-entry click; the click handler's finally block calls this
            // again after clearing the flag.
            if (m_bInUndoRedoEvent)
            {
                return;
            }
            m_bCanUndo = false;
            m_bCanRedo = false;

            if (m_oUndoList.Count > 0)
            {
                foreach (UndoItem oItem in m_oUndoList)
                {
                    if (oItem.DocumentTransaction.Visible == true)
                    {
                        m_bCanUndo = true;
                        break;
                    }
                }
            }

            if (m_oRedoList.Count > 0)
            {
                foreach (UndoItem oItem in m_oRedoList)
                {
                    if (oItem.DocumentTransaction.Visible == true)
                    {
                        m_bCanRedo = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a history entry by moving every item from the top of its list down to
        /// and including the clicked one, so the clicked step and all newer ones are undone, or it
        /// and all steps before it are redone. Does nothing if the sender is not a menu item or its
        /// Tag is not an UndoItem.
        /// </summary>
        internal void UndoRedoItemClickHandler(object sender, EventArgs e)
        {
            try
            {
                m_bInUndoRedoEvent = true;
                ToolStripMenuItem oItem = sender as ToolStripMenuItem;

                if (oItem == null)
                {
                    return;
                }

                UndoItem oUndoItem = oItem.Tag as UndoItem;

                if (oUndoItem == null)
                {
                    return;
                }

                UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Undo, "UndoRedoHistroy");

                // The rebuild flags from every step are OR-ed together so the document is rebuilt
                // once at the end.
                DocTransRebuildEnum nRebuild = DocTransRebuildEnum.NoRebuild;

                if (m_oUndoList.Contains(oUndoItem))
                {
                    // undo stuff
                    try
                    {
                        Redline.Core.DoSuspendRefresh();

                        m_oDoc.IsInUndoRedo = true;

                        Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc, false);

                        // Undoes every newer item until the clicked one is on top; the check below
                        // then undoes the clicked item itself.
                        while ((m_oUndoList.Count > 0) && (m_oUndoList[m_oUndoList.Count - 1] != oUndoItem))
                        {
                            nRebuild |= UndoInternal();
                        }

                        if ((m_oUndoList.Count > 0) && m_oUndoList[m_oUndoList.Count - 1] == oUndoItem)
                        {
                            nRebuild |= UndoInternal();
                        }

                        RebuildDocument(nRebuild, UndoStatusEnum.Undo, CoreLoc.Translated.StrUndo);
                    }
                    finally
                    {
                        Redline.Core.DoResumeRefresh();
                    }
                }
                else if (m_oRedoList.Contains(oUndoItem))
                {
                    try
                    {
                        Redline.Core.DoSuspendRefresh();

                        m_oDoc.IsInUndoRedo = true;

                        Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc, false);

                        while ((m_oRedoList.Count > 0) && (m_oRedoList[m_oRedoList.Count - 1] != oUndoItem))
                        {
                            nRebuild |= RedoInternal();
                        }

                        if ((m_oRedoList.Count > 0) && (m_oRedoList[m_oRedoList.Count - 1] == oUndoItem))
                        {
                            nRebuild |= RedoInternal();
                        }

                        // Hidden transactions that followed the clicked item are redone with it,
                        // so no hidden item is left on top of the redo list, the same grouping
                        // Redo uses.
                        while ((m_oRedoList.Count > 0) && m_oRedoList[m_oRedoList.Count - 1].DocumentTransaction.Visible == false)
                        {
                            nRebuild |= RedoInternal();
                        }

                        RebuildDocument(nRebuild, UndoStatusEnum.Other, CoreLoc.Translated.StrRedo);
                    }
                    finally
                    {
                        Redline.Core.DoResumeRefresh();
                    }
                }
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the document
                // flag, the click flag and the cached button states are restored before the views
                // refresh.
                m_oDoc.IsInUndoRedo = false;

                m_bInUndoRedoEvent = false;

                CheckCanUndoRedo();

                ((IRefreshView)Redline.Core).DoViewRefresh(m_oDoc, RefreshFlags.Display | RefreshFlags.Tools);
            }
        }

        /// <summary>
        /// Resets annotation loading only when the combined flags report a selection change or a
        /// needed redraw, then passes the flags, status and label on to the core rebuild; nothing
        /// happens when Redline.Core is null.
        /// </summary>
        private void RebuildDocument(DocTransRebuildEnum pDocTransRebuildEnum, UndoStatusEnum pUndoStatus, string pText)
        {
            if (Redline.Core != null)
            {
                if (pDocTransRebuildEnum.HasFlag(DocTransRebuildEnum.SelectionChanged) || pDocTransRebuildEnum.HasFlag(DocTransRebuildEnum.NeedsRedraw))
                {
                    Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);
                }

                Redline.Core.RebuildDocument(m_oDoc, pDocTransRebuildEnum, pUndoStatus, pText);
            }
        }

        /// <summary>
        /// Adds a transaction to the bottom of the redo list with no page position resolver.
        /// Because each call inserts at index 0, adding A then B gives [B, A], and Redo applies A
        /// before B. A null transaction is ignored.
        /// </summary>
        internal void AddUndoRecover(DradeZa.DocumentTransaction pDocTrans)
        {
            if (pDocTrans == null)
            {
                return;
            }
            UndoItem oItem = new UndoItem(this, pDocTrans, null);

            m_bCanRedo |= pDocTrans.Visible;

            m_oRedoList.Insert(0, oItem);
        }
        
        /// <summary>
        /// Records a new edit as the top undo item and drops all redo history. Returns false,
        /// recording nothing, while an item is being undone or redone or when pDocTrans is null.
        /// </summary>
        internal bool AddUndo(DradeZa.DocumentTransaction pDocTrans, PagePositionResolver pPagePositionResolver)
        {
            if (m_bInUndoRedo == true)
            {
                return false;
            }

            if (pDocTrans != null)
            {
                UndoItem oUndoItem = new UndoItem(this, pDocTrans, pPagePositionResolver);
                if (m_oUndoList.Count == 0)
                {
                    // This is the first editable change. since the document is about to become dirty,
                    // we need to inform the undoitem so that it can force the undoItem to be visible and 
                    // never be hidden.
                    oUndoItem.ForceVisible();
                }
                m_oUndoList.Add(oUndoItem);

                m_bCanUndo |= oUndoItem.DocumentTransaction.Visible;

                // A new edit makes the redo history invalid, so it is dropped and m_bCanRedo
                // cleared.
                m_oRedoList.Clear();
                m_oDoc.SecurityTransactionEventClear(true);
                m_bCanRedo = false;
                // The recovery document is told about the item only after it is on the undo list.
                if (m_oRecoverDocument != null)
                {
                    m_oRecoverDocument.AddUndo(oUndoItem);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Undoes one user step by taking items from the top until a visible transaction has been
        /// undone, so hidden ones above it go with it. Example with [V1, H2, H3], H3 newest: H3, H2
        /// and V1 are undone in that order. Returns true even when the list was empty, and false
        /// when a step is already running or an exception escaped.
        /// </summary>
        public bool Undo()
        {
            if (m_bInUndoRedo == true)
            {
                return false;
            }

            try
            {
                try
                {
                    Redline.Core.DoSuspendRefresh();

                    m_oDoc.IsInUndoRedo = true;

                    Redline.Core?.AnnotationManager.LoadAnnotationsCancel(m_oDoc, false);

                    DocTransRebuildEnum nRebuild = DocTransRebuildEnum.NoRebuild;

                    while (m_oUndoList.Count > 0)
                    {
                        UndoItem oFirstItem = m_oUndoList[m_oUndoList.Count - 1];
                        nRebuild |= UndoInternal();
                        if (oFirstItem.DocumentTransaction.Visible == true)
                        {
                            break;
                        }
                    }

                    RebuildDocument(nRebuild, UndoStatusEnum.Undo, CoreLoc.Translated.StrUndo);
                }
                finally
                {
                    Redline.Core.DoResumeRefresh();

                    ((IRefreshView)Redline.Core).DoViewRefresh(m_oDoc, RefreshFlags.Display | RefreshFlags.Tools);

                    m_oDoc.IsInUndoRedo = false;
                }

                CheckCanUndoRedo();

                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Moves the top undo item to the top of the redo list before undoing it, so an item whose
        /// Undo throws still counts as undone; the exception is reported and that item's flags are
        /// lost. Because of the m_bInUndoRedo guard, a nested call returns NoRebuild and moves
        /// nothing.
        /// </summary>
        private DocTransRebuildEnum UndoInternal()
        {
            DocTransRebuildEnum nRebuildFlag = DocTransRebuildEnum.NoRebuild;

            if (m_bInUndoRedo == true)
            {
                return nRebuildFlag;
            }

            m_bInUndoRedo = true;

            try
            {
                if (m_oUndoList.Count > 0)
                {
                    int nIndex = m_oUndoList.Count - 1;
                    UndoItem oLastItem = m_oUndoList[nIndex];

                    m_oUndoList.RemoveAt(nIndex);
                    m_oRedoList.Add(oLastItem);
                    nRebuildFlag |= oLastItem.Undo();
                    if (m_oRecoverDocument != null)
                    {
                        m_oRecoverDocument.Undo();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_bInUndoRedo = false;
            }

            return nRebuildFlag;
        }

        /// <summary>
        /// Redoes one user step: the top item is redone, then more items while the new top is
        /// hidden. Continuing the Undo example, the redo list ends [H3, H2, V1]; V1, H2 and H3 are
        /// redone, and the loop stops at the next visible item or when the list is empty.
        /// </summary>
        public bool Redo()
        {
            if (m_bInUndoRedo == true)
            {
                return false;
            }

            try
            {
                try
                {
                    Redline.Core.DoSuspendRefresh();

                    m_oDoc.IsInUndoRedo = true;

                    Redline.Core?.AnnotationManager.LoadAnnotationsCancel(m_oDoc, false);

                    DocTransRebuildEnum nRebuild = DocTransRebuildEnum.NoRebuild;

                    while (m_oRedoList.Count > 0)
                    {
                        nRebuild |= RedoInternal();

                        if (m_oRedoList.Count > 0 && m_oRedoList[m_oRedoList.Count - 1].DocumentTransaction.Visible == true)
                        {
                            break;
                        }
                    }

                    RebuildDocument(nRebuild, UndoStatusEnum.Redo, CoreLoc.Translated.StrRedo);
                }
                finally
                {
                    Redline.Core.DoResumeRefresh();

                    ((IRefreshView)Redline.Core).DoViewRefresh(m_oDoc, RefreshFlags.Display | RefreshFlags.Tools);

                    m_oDoc.IsInUndoRedo = false;
                }

                CheckCanUndoRedo();

                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Keeps only the items whose transaction passes the filter, in their original order, then
        /// recomputes the button flags.
        /// </summary>
        public void Filter(Func<DradeZa.DocumentTransaction, bool> filter)
        {
            m_oUndoList = m_oUndoList.Where(item => filter(item.DocumentTransaction)).ToList();
            m_oRedoList = m_oRedoList.Where(item => filter(item.DocumentTransaction)).ToList();
            CheckCanUndoRedo();
        }

        /// <summary>
        /// The same move as UndoInternal in the other direction: the top redo item goes onto the
        /// top of the undo list before its Redo runs. The flag update after each step is skipped
        /// during a menu-entry click.
        /// </summary>
        private DocTransRebuildEnum RedoInternal()
        {
            DocTransRebuildEnum nRebuildFlag = DocTransRebuildEnum.NoRebuild;

            if (m_bInUndoRedo == true)
            {
                return nRebuildFlag;
            }

            m_bInUndoRedo = true;

            try
            {
                if (m_oRedoList.Count > 0)
                {
                    UndoItem oLastItem = m_oRedoList[m_oRedoList.Count - 1];

                    m_oRedoList.RemoveAt(m_oRedoList.Count - 1);
                    
                    m_oUndoList.Add(oLastItem);
                    
                    nRebuildFlag |= oLastItem.Redo();

                    if (m_oRecoverDocument != null)
                    {
                        m_oRecoverDocument.Redo();
                    }

                    CheckCanUndoRedo();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_bInUndoRedo = false;
            }

            return nRebuildFlag;
        }

        /// <summary>
        /// Closes every item before emptying both lists; any exception from Close is swallowed so
        /// the lists are still emptied.
        /// </summary>
        internal void Clear()
        {
            try
            {
                foreach (UndoItem oItem in m_oRedoList)
                {
                    oItem.Close();
                }

                foreach (UndoItem oItem in m_oUndoList)
                {
                    oItem.Close();
                }
            }
            catch { }

            m_oRedoList.Clear();
            m_oUndoList.Clear();
            m_oDoc.SecurityTransactionEventClear(false);
            CheckCanUndoRedo();
        }

        /// <summary>
        /// After a save the recovery data is erased and the whole history is dropped, so nothing
        /// from before the save can be undone.
        /// </summary>
        internal void DocumentSaved()
        {
            if (m_oRecoverDocument != null)
            {
                m_oRecoverDocument.EraseSavedEdits();
            }

            this.Clear();

            CheckCanUndoRedo();
        }
        /// <summary>
        /// Keeps the recovery edits only when the close comes from an error and the document has
        /// unsaved changes; otherwise they are erased. Afterwards the document and both lists are
        /// null, so any other member that touches them would throw NullReferenceException.
        /// </summary>
        internal void DocumentClose(bool pFromError)
        {
            if (m_oRecoverDocument != null)
            {
                if (pFromError && m_oDoc.IsDirty == true)
                {
                    m_oRecoverDocument.PreserveEditsForRecovery();
                }
                else
                {
                    m_oRecoverDocument.EraseSavedEdits();
                }
            }

            m_oRecoverDocument = null;
            m_oDoc = null;

            if (m_oRedoList != null)
            {
                foreach (UndoItem undoItem in m_oRedoList)
                {
                    undoItem.Close();
                }

                m_oRedoList.Clear();
                m_oRedoList = null;
            }

            if (m_oUndoList != null)
            {
                foreach (UndoItem oItem in m_oUndoList)
                {
                    oItem.Close();
                }

                m_oUndoList.Clear();
                m_oUndoList = null;
            }
        }
    }
}
