using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.Support.Undo.Recovery;
using DradeZa;
using DradeZa.Util;
using RES = Mirilix.Properties.Resources;

namespace Mirilix.Framework.Support.Undo
{
    /// <summary>
    /// Document level transaction manager
    /// </summary>
    /// <gendoc>
    /// Feature:Undo/Redo
    /// </gendoc>
    public class UndoDocument
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoDocument"/> class.
        /// </summary>
        /// <param name="pDocument">The p document.</param>
        internal UndoDocument(Document pDocument)
        {
            m_oDocument = pDocument;
            m_oUndoStack = new List<UndoItem>();
            m_oRedoStack = new List<UndoItem>();
            m_boUndoingRedoing = false;
            m_oRecoverDocument = null;
        }

        /// <summary>
        /// Assigns the recovery document.
        /// </summary>
        /// <param name="pRecoverDocument">The p recover document.</param>
        /// Feature:Undo/Redo
        internal void SetRecoverDocument(RecoverDocument pRecoverDocument)
        {
            m_oRecoverDocument = pRecoverDocument;
        }

        #endregion

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <value>The document.</value>
        internal Document Document
        {
            get { return m_oDocument; }
        }

        /// <summary>
        /// Gets the undo count.
        /// </summary>
        /// <value>The undo count.</value>
        internal int UndoCount
        {
            get { return m_oUndoStack.Count; }
        }

        /// <summary>
        /// Gets the redo count.
        /// </summary>
        /// <value>The redo count.</value>
        internal int RedoCount
        {
            get { return m_oRedoStack.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether CanUndo.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </value>
        internal bool CanUndo
        {
            get { return m_boCanUndo; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can redo.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can redo; otherwise, <c>false</c>.
        /// </value>
        internal bool CanRedo
        {
            get { return m_boCanRedo; }
        }

        /// <summary>
        /// Builds a UndoMenuItem on the UndoButton for every document in our list
        /// </summary>
        /// <param name="pSplitButton">The undo split button or the undo history menu item</param>
        internal void BuildUndoMenu(ToolStripDropDownItem pSplitButton)
        {
            ToolStripItemCollection completeCollection = pSplitButton.DropDownItems;

            // The menu is rebuilt only when the button shows another document or the item count
            // differs. Because the count includes hidden transactions, a stack with hidden items
            // never matches and so is rebuilt every time.
            if ((pSplitButton.Tag as Document) != m_oDocument || m_oUndoStack.Count != completeCollection.Count)
            {
                m_boCanUndo = false;
                completeCollection.Clear();

                if (m_oUndoStack.Count > 0)
                {
                    List<ToolStripItem> items = new List<ToolStripItem>();
                    // Walks from the top of the stack, so the most recent transaction is the first
                    // entry in the drop-down.
                    for (int i = m_oUndoStack.Count - 1; i >= 0; i--)
                    {
                        if (m_oUndoStack[i].MenuItem != null)
                            items.Add(m_oUndoStack[i].MenuItem);
                    }
                    // CanUndo is set only on rebuild, and only when at least one visible entry was
                    // added.
                    m_boCanUndo = items.Count > 0;
                    completeCollection.AddRange(items.ToArray());
                }
            }
        }



        /// <summary>
        /// Builds a RedoMenuItem on the RedoButton for every document in our list
        /// </summary>
        /// <param name="pSplitButton">The redo split button</param>
        internal void BuildRedoMenu(ToolStripSplitButton pSplitButton)
        {
            ToolStripItemCollection completeCollection = pSplitButton.DropDownItems;

            // Same rebuild rule as BuildUndoMenu, applied to the redo stack.
            if ((pSplitButton.Tag as Document) != m_oDocument || m_oRedoStack.Count != completeCollection.Count)
            {
                m_boCanRedo = false;
                completeCollection.Clear();

                if (m_oRedoStack.Count > 0)
                {
                    List<ToolStripItem> items = new List<ToolStripItem>();
                    // The top of the redo stack, the next thing to redo, comes first in the
                    // drop-down.
                    for (int i = m_oRedoStack.Count - 1; i >= 0; i--)
                    {
                        if (m_oRedoStack[i].MenuItem != null)
                            items.Add(m_oRedoStack[i].MenuItem);
                    }
                    m_boCanRedo = items.Count > 0;
                    completeCollection.AddRange(items.ToArray());
                }
            }
        }

        /// <summary>
        /// Updates the undo and redo flags according to the visible items in the lists
        /// </summary>
        void UpdateEnabledState()
        {
            // Set during a menu-driven multi-step undo or redo so the flags are computed only
            // once, after the whole run.
            if (this.m_suppressEnabledCheck)
                return;

            this.m_boCanUndo = false;
            this.m_boCanRedo = false;
            // A stack that holds only hidden transactions leaves the flag false, because the user
            // cannot pick such a transaction.
            if (this.m_oUndoStack.Count > 0)
            {
                foreach (UndoItem item in this.m_oUndoStack)
                {
                    if (item.DocumentTransaction.Visible)
                    {
                        this.m_boCanUndo = true;
                        break;
                    }
                }
            }

            if (this.m_oRedoStack.Count > 0)
            {
                foreach (UndoItem item in this.m_oRedoStack)
                {
                    if (item.DocumentTransaction.Visible)
                    {
                        this.m_boCanRedo = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes or redoes up to the clicked menu item.
        /// </summary>
        /// <param name="pSender">The clicked menu item.</param>
        /// <param name="pEvent">The event arguments.</param>
        internal void OnMenuItemClick(object pSender, EventArgs pEvent)
        {
            try
            {
                // Reset in the outer finally, which also recomputes the enabled flags once the run
                // is done.
                m_suppressEnabledCheck = true;

                ToolStripMenuItem mi = pSender as ToolStripMenuItem;
                if (mi == null)
                    return;

                UndoItem ui = mi.Tag as UndoItem;

                if (ui == null)
                    return;

                // Rebuild flags from every step are OR-ed together, so the document is rebuilt
                // once with the union of the flags.
                DocTransRebuildEnum reb = 0;

                // An item can be on only one stack at a time; UndoOne and RedoOne move items
                // between them.
                if (m_oUndoStack.Contains(ui) == true)
                {
                    try
                    {
                        Redline.Core.DoSuspendRefresh();
                        m_oDocument.IsInUndoRedo = true;
                        Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDocument);

                        // Undoes everything above the clicked entry, then the entry itself. The
                        // Count checks stop the loop if a failed step left the stack in an
                        // unexpected state.
                        while (m_oUndoStack.Count > 0 && m_oUndoStack[m_oUndoStack.Count - 1] != ui)
                        {
                            reb |= UndoOne();
                        }
                        if (m_oUndoStack.Count > 0 && m_oUndoStack[m_oUndoStack.Count - 1] == ui)
                        {
                            reb |= UndoOne();
                        }
                        RebuildCoreDocument(reb, true, RES.StrUndo);
                    }
                    finally
                    {
                        Redline.Core.DoResumeRefresh();
                    }
                }
                else if (m_oRedoStack.Contains(ui) == true)
                {
                    try
                    {
                        Redline.Core.DoSuspendRefresh();
                        m_oDocument.IsInUndoRedo = true;
                        Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDocument);

                        //Continue redoing the others
                        while (m_oRedoStack.Count > 0 && m_oRedoStack[m_oRedoStack.Count - 1] != ui)
                        {
                            reb |= RedoOne();
                        }
                        if (m_oRedoStack.Count > 0 && m_oRedoStack[m_oRedoStack.Count - 1] == ui)
                        {
                            reb |= RedoOne();
                        }

                        // After the chosen entry, hidden transactions left on top are redone as
                        // well, so the redo stack again starts with a visible entry.
                        while (m_oRedoStack.Count > 0 && !m_oRedoStack[m_oRedoStack.Count - 1].DocumentTransaction.Visible)
                        {
                            reb |= RedoOne();
                        }
                        RebuildCoreDocument(reb, false, RES.StrRedo);
                    }
                    finally
                    {
                        Redline.Core.DoResumeRefresh();
                    }
                }
            }
            finally
            {
                // Runs even on the early returns, so the document flag and the suppression flag
                // are never left set.
                m_oDocument.IsInUndoRedo = false;
                m_suppressEnabledCheck = false;
                UpdateEnabledState();
                Redline.Core.DoViewRefresh(m_oDocument);
            }
        }

        private void RebuildCoreDocument(DocTransRebuildEnum reb, bool isForUndoOperation, string undoRedoOperationText)
        {
            //When undoing or redoing operations that cause the document to restructure the annotations grouping
            //and ordering, the annotation manager needs to be reset to match the new state of the document.
            if (reb.HasFlag(DocTransRebuildEnum.doc) || reb.HasFlag(DocTransRebuildEnum.annot))
            {
                Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDocument);
            }
            // The annotation reset has to come before the rebuild, so the rebuild sees the new
            // annotation state.
            Redline.Core.RebuildDocument(m_oDocument, reb, isForUndoOperation, undoRedoOperationText);
        }
    
        /// <summary>
        /// Adds a <see cref="Undo.DocumentTransaction"/> to the bottom of the redo stack.
        /// </summary>
        /// <param name="pDocTransaction">The p doc transaction.</param>
        /// Feature:Undo/Redo
        internal void AddRedoTransaction(DocumentTransaction pDocTransaction)
        {
            // Inserted at index 0, the bottom of the stack, so it is redone last; a null
            // transaction is ignored.
            if (pDocTransaction != null)
            {
                //--add
                UndoItem ui = new UndoItem(this, pDocTransaction);
                m_boCanRedo |= pDocTransaction.Visible;
                m_oRedoStack.Insert(0, ui);
            }
        }

        /// <summary>
        /// Adds a <see cref="Undo.DocumentTransaction"/> to this undo stack and clears the redo stack.
        /// </summary>
        /// <param name="pDocTransaction">The p doc transaction.</param>
        /// <returns><c>true</c> if the transaction was added successfully, <c>False</c> otherwise</returns>
        internal bool AddTransaction(DocumentTransaction pDocTransaction)
        {
            // Transactions created while undo or redo is running are refused, so replaying history
            // does not record new history or clear the redo stack.
            if (m_boUndoingRedoing == true)
                return false;

            if (pDocTransaction != null)
            {
                //--add
                UndoItem ui = new UndoItem(this, pDocTransaction);
                // The first transaction on an empty undo stack is made visible, so the stack never
                // holds only hidden entries and Undo always has a visible point to stop at.
                bool needsClear = m_oUndoStack.Count == 0;
                if (needsClear)
                    ui.EnsureVisible();
                m_oUndoStack.Add(ui);
                m_boCanUndo |= ui.DocumentTransaction.Visible;

                //--clear it
                foreach (UndoItem uiRedo in m_oRedoStack)
                    uiRedo.DetachMenuItem();

                m_oRedoStack.Clear();

                // clear any document security logs written during this undo/redo operation
                m_oDocument.SecurityTransactionEventClear(true);

                m_boCanRedo = false;

                // Let the RecoverDocument know that it might have something to write out
                if (m_oRecoverDocument != null)
                    m_oRecoverDocument.RedoItem(ui);

                return true;
            }
            return false;
        }


        /// <summary>
        /// Undoes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Undo()
        {
            if (m_boUndoingRedoing == true)
                return false;

            try
            {
                try
                {
                    m_oDocument.IsInUndoRedo = true;
                    Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDocument);
                    DocTransRebuildEnum reb = 0;
                    // Pops hidden transactions together with the first visible one, so one Undo
                    // call moves back exactly one user-visible step. On a stack with no visible
                    // item it empties the stack.
                    while (m_oUndoStack.Count > 0)
                    {
                        //--last undo item
                        UndoItem ui = (UndoItem)m_oUndoStack[m_oUndoStack.Count - 1];
                        // The top item is read before UndoOne, because UndoOne has already moved
                        // it to the redo stack when its visibility is checked.
                        reb |= UndoOne();
                        if (ui.DocumentTransaction.Visible)
                            break;
                    }
                    RebuildCoreDocument(reb, true, RES.StrUndo);
                }
                finally
                {
                    m_oDocument.IsInUndoRedo = false;
                }
                UpdateEnabledState();

                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
            return false;
        }

        /// <summary>
        /// Undoes one transaction from the undo stack
        /// </summary>
        /// <returns>DocTransRebuildEnum</returns>
        private DocTransRebuildEnum UndoOne()
        {
            DocTransRebuildEnum reb = 0;
            // Guards against re-entry if undoing a transaction triggers another undo or redo.
            if (m_boUndoingRedoing == true)
                return reb;

            m_boUndoingRedoing = true;

            try
            {
                if (m_oUndoStack.Count > 0)
                {
                    //--get the item off the undo stack
                    int count = m_oUndoStack.Count - 1;
                    UndoItem ui = (UndoItem)m_oUndoStack[count];
                    // The item is moved to the redo stack before its Undo runs. If the Undo
                    // throws, the exception is reported and the item stays on the redo stack.
                    m_oUndoStack.RemoveAt(count);
                    //--push it on the redo stack
                    m_oRedoStack.Add(ui);
                    //--read it
                    reb |= ui.Undo();

                    //--let the recover doc know that it just performed an undo
                    if (m_oRecoverDocument != null)
                        m_oRecoverDocument.DecrementSaveCheckPoint();
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                //--nop
            }
            finally
            {
                m_boUndoingRedoing = false;
            }

            return reb;
        }

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Redo()
        {
            if (m_boUndoingRedoing == true)
                return false;

            try
            {
                try
                {
                    m_oDocument.IsInUndoRedo = true;
                    Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDocument);
                    DocTransRebuildEnum reb = 0;
                    // Redoes the next item, then stops once the new top of the redo stack is
                    // visible. Hidden items are redone together with the visible step before them.
                    while (m_oRedoStack.Count > 0)
                    {
                        reb |= RedoOne();
                        if (m_oRedoStack.Count > 0)
                        {
                            //--last redo item
                            UndoItem ui = (UndoItem)m_oRedoStack[m_oRedoStack.Count - 1];
                            if (ui.DocumentTransaction.Visible)
                                break;
                        }
                    }

                    RebuildCoreDocument(reb, false, RES.StrRedo);
                }
                finally
                {
                    m_oDocument.IsInUndoRedo = false;
                }
                UpdateEnabledState();

                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
            return false;
        }

        /// <summary>
        /// Redoes one transaction from the redo stack
        /// </summary>
        /// <returns></returns>
        private DocTransRebuildEnum RedoOne()
        {
            DocTransRebuildEnum reb = 0;
            if (m_boUndoingRedoing == true)
                return reb;

            m_boUndoingRedoing = true;

            try
            {
                if (m_oRedoStack.Count > 0)
                {
                    //--get the top item off the redo stack
                    UndoItem ui = (UndoItem)m_oRedoStack[m_oRedoStack.Count - 1];
                    // The item is moved to the undo stack before its Redo runs. If the Redo
                    // throws, the exception is reported and the item stays on the undo stack.
                    m_oRedoStack.RemoveAt(m_oRedoStack.Count - 1);

                    //--push it on the undo stack
                    m_oUndoStack.Add(ui);

                    //--read it
                    reb |= ui.Redo();

                    //--let the recover doc know that it just performed a Redo 
                    if (m_oRecoverDocument != null)
                        m_oRecoverDocument.IncrementSaveCheckPoint();

                    // Has no effect inside a menu-driven run, where m_suppressEnabledCheck is set.
                    UpdateEnabledState();
                }
            }
            catch (Exception exc)
            {
                //--nop
                PDFUtil.Report.Err(exc);
            }
            finally
            {
                m_boUndoingRedoing = false;
            }

            return reb;
        }

        #region private members

        /// <summary>
        /// empty the list of all undo objects in our list
        /// </summary>
        /// Feature:Undo/Redo
        internal void Clear()
        {
            try
            {
                // Any exception stops the destroy loops part way, but the stacks are still emptied
                // below.
                foreach (UndoItem ui in m_oRedoStack)
                {
                    ui.DetachMenuItem();
                    ui.Destroy();
                }

                foreach (UndoItem ui in m_oUndoStack)
                {
                    ui.DetachMenuItem();
                    ui.Destroy();
                }
            }
            catch
            {
                //--nop
            }
            m_oRedoStack.Clear();
            m_oUndoStack.Clear();

            // clear any document security logs written during this undo/redo operation
            m_oDocument.SecurityTransactionEventClear(false);

            UpdateEnabledState();
        }

        /// <summary>
        /// Clears the undo log (called when the document is saved).
        /// </summary>
        /// Feature:Undo/Redo
        internal void ClearUndoLog()
        {
            // Let the recover document know that there is no need to restore the undo log
            if (m_oRecoverDocument != null)
                m_oRecoverDocument.WriteClosedToCache();

            Clear();

            UpdateEnabledState();
        }

        /// <summary>
        /// Keeps only the undo and redo steps whose transaction the filter accepts.
        /// </summary>
        internal void Filter(Func<DocumentTransaction, bool> pFilter)
        {
            m_oUndoStack = m_oUndoStack.FindAll(item => pFilter(item.DocumentTransaction));
            m_oRedoStack = m_oRedoStack.FindAll(item => pFilter(item.DocumentTransaction));
            UpdateEnabledState();
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        internal void Destroy()
        {
            // The recovery document is notified before its reference is dropped.
            if (m_oRecoverDocument != null)
                m_oRecoverDocument.UndoneItem();
            m_oRecoverDocument = null;

            m_oDocument = null;

            if (m_oRedoStack != null && m_oRedoStack.Count > 0)
            {
                foreach (UndoItem ui in m_oRedoStack)
                {
                    ui.DetachMenuItem();
                    ui.Destroy();
                }
            }
            // Fails with a null reference if Destroy is called twice, because the lists are set to
            // null here.
            m_oRedoStack.Clear();
            m_oRedoStack = null;

            if (m_oUndoStack != null && m_oUndoStack.Count > 0)
            {
                foreach (UndoItem ui in m_oUndoStack)
                {
                    ui.DetachMenuItem();
                    ui.Destroy();
                }
            }
            m_oUndoStack.Clear();
            m_oUndoStack = null;
        }

        #endregion

        #region Members

        private List<UndoItem> m_oUndoStack;
        private List<UndoItem> m_oRedoStack;
        private bool m_boUndoingRedoing;
        private bool m_boCanUndo;
        private bool m_boCanRedo;
        bool m_suppressEnabledCheck = false;
        private Document m_oDocument;
        private RecoverDocument m_oRecoverDocument;

        #endregion
    }
}
