/*
 * Keeps undo and redo history for a stamp control as two stacks of transactions, and replays them
 * against the control's item collection and a stamp data tracker. A transaction is a snapshot pair
 * for stamp properties, an element change carrying type, element, old and new data and index, or a
 * labelled group of transactions. New entries arrive through AddTransaction or the Start/End edit
 * pair, and while a group is open they are appended to the group at the top of the undo stack
 * instead of pushed. Undo and Redo move one entry between the stacks, and every new entry clears
 * the redo stack.
 */
using Mirilix.Stamp.StampElements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Stamp
{
    // abstract base class for undo and redo transactions
    public abstract class Transaction
    {
        protected Transaction()
        {
        }
    }

    /// <summary>
    /// Pairs the stamp data from before a change with the data after it. Undo hands the first to
    /// the stamp data tracker, and redo hands over the second.
    /// </summary>
    public class StampDataTransaction : Transaction
    {
        private StampData m_oOldData;
        private StampData m_oNewData;

        public StampDataTransaction(StampData pOldData, StampData pNewData)
        {
            m_oNewData = pNewData;
            m_oOldData = pOldData;
        }
        public StampData OldData
        {
            get { return m_oOldData; }
        }

        public StampData NewData
        {
            get { return m_oNewData; }
        }
    }

    /// <summary>
    /// Collects transactions under one label so they undo and redo as a single step. Every list
    /// member delegates to the inner list, which keeps insertion order.
    /// </summary>
    public class TransactionGroup : Transaction, IList<Transaction>
    {
        private List<Transaction> m_oTransactions = new List<Transaction>();
        private string m_sLabel;

        public TransactionGroup(string pLabel)
        {
            m_sLabel = pLabel;
        }

        public string Label
        {
            get { return m_sLabel; }

        }

        public int IndexOf(Transaction item)
        {
            return m_oTransactions.IndexOf(item);
        }

        public void Insert(int index, Transaction item)
        {
            m_oTransactions.Insert(index, item);
        }

        public Transaction this[int index]
        {
            get
            {
                return m_oTransactions[index];
            }
            set
            {
                m_oTransactions[index] = value;
            }
        }

        public void Add(Transaction item)
        {
            m_oTransactions.Add(item);
        }

        public bool Contains(Transaction item)
        {
            return m_oTransactions.Contains(item);
        }

        public void CopyTo(Transaction[] array, int arrayIndex)
        {
            m_oTransactions.CopyTo(array, arrayIndex);
        }

        public bool Remove(Transaction item)
        {
            return m_oTransactions.Remove(item);
        }

        IEnumerator<Transaction> IEnumerable<Transaction>.GetEnumerator()
        {
            return m_oTransactions.GetEnumerator();
        }

        public void RemoveAt(int index)
        {
            m_oTransactions.RemoveAt(index);
        }

        public void Clear()
        {
            m_oTransactions.Clear();
        }

        public int Count
        {
            get { return m_oTransactions.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_oTransactions.GetEnumerator();
        }
    }

    // manages undo and redo for the StampControl
    public class TransactionManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once by the constructor. The control is told about pen strokes during replay, and
        /// the item collection is what add, delete and edit act on.
        /// </summary>
        private StampControl m_oParentStampControl = null;
        private ItemCollection m_oStampElements = null;
        private ITrackStampData m_oStampDataTracker = null;

        // holds the Undo and Redo items
        private Stack<Transaction> m_oUndoStack = new Stack<Transaction>();
        private Stack<Transaction> m_oRedoStack = new Stack<Transaction>();

        // used in transaction grouping
        private bool m_bTGroupStarted = false;
        /// <summary>
        /// Edit begun by StartEditTransaction and waiting for EndEditTransaction or
        /// CancelEditTransaction; null when no edit is open.
        /// </summary>
        private ElementTransaction m_oStartedTransaction = null;

        public TransactionManager(StampControl pSC, ItemCollection pIC, ITrackStampData pITSD)
        {
            m_oParentStampControl = pSC;
            m_oStampElements = pIC;
            m_oStampDataTracker = pITSD;
        }

        /// <summary>
        /// Pushes an empty group at once, so it counts toward CanUndo even before anything is added
        /// to it.
        /// </summary>
        public void StartTransactionGroup(string pLabel)
        {
            m_bTGroupStarted = true;
            m_oUndoStack.Push(new TransactionGroup(pLabel));
        }

        /// <summary>
        /// Precondition: the undo stack is not empty, because Stack.Peek throws on an empty stack.
        /// A group that received no transactions is popped, so an empty group never stays as an
        /// undo step; a non-group entry on top is left alone.
        /// </summary>
        public void EndTransactionGroup()
        {
            m_bTGroupStarted = false;
            TransactionGroup oTG = m_oUndoStack.Peek() as TransactionGroup;
            if (oTG != null)
            {
                if (oTG.Count < 1)
                {
                    m_oUndoStack.Pop();
                }
            }
            RaisePropertyChanged("UndoList");
        }

        /// <summary>
        /// Any new entry invalidates the redo history, so the redo stack is cleared even when the
        /// entry was dropped because the top was not a group. While the group flag is set, the undo
        /// stack must not be empty, because of the Peek.
        /// </summary>
        public void AddTransaction(Transaction t)
        {
            if (m_bTGroupStarted)
            {
                // If the top entry is not a group, then t is not recorded.
                TransactionGroup oTG = m_oUndoStack.Peek() as TransactionGroup;
                if (oTG != null)
                {
                    oTG.Add(t);
                }
            }
            else
            {
                m_oUndoStack.Push(t);
            }
            m_oRedoStack.Clear();
            RaisePropertyChanged("UndoList");
            RaisePropertyChanged("RedoList");
        }

        /// <summary>
        /// oldData is the caller's snapshot from before the edit; EndEditTransaction fills in the
        /// new data and the index.
        /// </summary>
        public void StartEditTransaction(StampElementData pElement, StampElementData oldData)
        {
            m_oStartedTransaction = new ElementTransaction(
                TransactionTypes.Edit,
                pElement,
                oldData,
                null,
                0,
                "Edit");
        }

        /// <summary>
        /// Requires an open edit. It writes the old snapshot back onto the element, reverting the
        /// changes made since the start, and records nothing.
        /// </summary>
        public void CancelEditTransaction()
        {
            StampElementData.CopyProperties(m_oStartedTransaction.OldData, m_oStartedTransaction.Element);
            m_oStartedTransaction = null;
        }

        /// <summary>
        /// Copies the element's current state into a new instance, because keeping pElement itself
        /// would let the new data follow later changes. Index is the element's position when the
        /// edit ends. With no open edit nothing is recorded, but the redo stack is still cleared.
        /// </summary>
        public void EndEditTransaction(StampElementData pElement)
        {
            if (m_oStartedTransaction != null)
            {
                StampElementData oCE;
                oCE = pElement.CreateNewInstance();
                StampElementData.CopyProperties(pElement, oCE);
                m_oStartedTransaction.NewData = oCE;
                m_oStartedTransaction.Index = m_oStampElements.IndexOf(pElement);

                // Unlike AddTransaction, this checks Count first, so when the group flag is set
                // and the stack is empty, the edit is pushed as its own step.
                TransactionGroup oOpenTG = (m_bTGroupStarted && m_oUndoStack.Count > 0) ? m_oUndoStack.Peek() as TransactionGroup : null;
                if (oOpenTG != null)
                {
                    oOpenTG.Add(m_oStartedTransaction);
                }
                else
                {
                    m_oUndoStack.Push(m_oStartedTransaction);
                }
                m_oStartedTransaction = null;
            }

            m_oRedoStack.Clear();
            RaisePropertyChanged("UndoList");
            RaisePropertyChanged("RedoList");
        }

        public bool CanUndo
        {
            get { return (m_oUndoStack.Count > 0); }
        }

        public bool CanRedo
        {
            get { return (m_oRedoStack.Count > 0); }
        }

        /// <summary>
        /// A stack enumerates from top to bottom, so the most recent step comes first. ToList
        /// returns a copy that later pushes do not change.
        /// </summary>
        public IEnumerable<Transaction> UndoList
        {
            get
            {
                return m_oUndoStack.ToList();
            }
        }

        public IEnumerable<Transaction> RedoList
        {
            get
            {
                return m_oRedoStack.ToList();
            }
        }

        // performs an undo call
        public void Undo()
        {
            // Precondition: CanUndo is true, because Pop throws on an empty stack. The static
            // StampElementData flag stays set while the step is replayed. Undoing also closes any
            // open group, so later entries are pushed as separate steps.
            StampElementData.ShouldIgnoreChange = true;
            Transaction t = m_oUndoStack.Pop();
            Undo(t);
            m_oRedoStack.Push(t);
            m_bTGroupStarted = false;
            StampElementData.ShouldIgnoreChange = false;
            RaisePropertyChanged("UndoList");
            RaisePropertyChanged("RedoList");
        }

        // performs a redo call
        public void Redo()
        {
            // Mirror of Undo: it requires CanRedo, replays the top redo entry forward and moves it
            // back onto the undo stack.
            StampElementData.ShouldIgnoreChange = true;
            Transaction t = m_oRedoStack.Pop();
            Redo(t);
            m_oUndoStack.Push(t);
            m_bTGroupStarted = false;
            StampElementData.ShouldIgnoreChange = false;
            RaisePropertyChanged("UndoList");
            RaisePropertyChanged("RedoList");
        }

        private void Undo(Transaction t)
        {
            if (t is ElementTransaction)
            {
                Undo(t as ElementTransaction);
            }
            else if (t is StampDataTransaction)
            {
                Undo(t as StampDataTransaction);
            }
            else if (t is TransactionGroup)
            {
                var tg = t as TransactionGroup;
                // Group members are undone from last to first. For members A then B, B's change is
                // reverted before A's, so each member is undone against the state it left behind.
                for (int i = tg.Count - 1; i >= 0; i--)
                {
                    Undo(tg[i]);
                }
            }
        }

        private void Redo(Transaction t)
        {
            if (t is ElementTransaction)
            {
                Redo(t as ElementTransaction);
            }
            else if (t is StampDataTransaction)
            {
                Redo(t as StampDataTransaction);
            }
            else if (t is TransactionGroup)
            {
                var tg = t as TransactionGroup;
                // Redo replays members from first to last, the order in which they were recorded.
                foreach (Transaction tt in tg)
                {
                    Redo(tt);
                }
            }
        }

        private void Undo(ElementTransaction t)
        {
            switch (t.Type)
            {
                case TransactionTypes.Add:
                {
                    // Undoing an add removes the element, and a pen stroke also notifies the
                    // control.
                    this.m_oStampElements.Remove(t.Element);
                    if (t.Element is StampPenStroke)
                    {
                        this.m_oParentStampControl.AddPen_Undo();
                    }
                    break;
                }

                case TransactionTypes.Delete:
                {
                    // Reinserts at the index recorded for the delete, which puts the element back
                    // where it was when the rest of the collection is unchanged.
                    this.m_oStampElements.Insert(t.Index, t.Element);
                    if (t.Element is StampPenStroke)
                    {
                        this.m_oParentStampControl.DeletePen_Undo(t.Element as StampPenStroke);
                    }
                    break;
                }

                case TransactionTypes.Edit:
                {
                    // For paths, WritePoints is called on both the snapshot and the live element
                    // before the properties are copied back.
                    if (t.OldData is StampPath && t.Element is StampPath) //pathdata check
                    {
                        ((StampPath)t.OldData).WritePoints();
                        ((StampPath)t.Element).WritePoints();
                    }

                    StampElementData.CopyProperties(t.OldData, t.Element);

                    break;
                }
            }
        }

        private void Redo(ElementTransaction t)
        {
            switch (t.Type)
            {
                case TransactionTypes.Add:
                {
                    // Clamps the insert position so Insert cannot go past the end. Index 5 in a
                    // collection of 3 inserts at 3, and the clamped value is stored back in the
                    // transaction.
                    if (t.Index > this.m_oStampElements.Count)
                    {
                        t.Index = this.m_oStampElements.Count;
                    }
                    this.m_oStampElements.Insert(t.Index, t.Element);
                    if (t.Element is StampPenStroke)
                    {
                        this.m_oParentStampControl.AddPen_Redo(t.Element as StampPenStroke);
                    }
                    break;
                }


                case TransactionTypes.Delete:
                {
                    this.m_oStampElements.Remove(t.Element);
                    if (t.Element is StampPenStroke)
                    {
                        this.m_oParentStampControl.DeletePen_Redo();
                    }
                    break;
                }

                case TransactionTypes.Edit:
                {
                    // Writes the snapshot taken in EndEditTransaction onto the live element.
                    StampElementData.CopyProperties(t.NewData, t.Element);
                    break;
                }

            }
            
        }

        private void Undo(StampDataTransaction t)
        {
            // Hands the tracker a whole snapshot rather than single properties, in both
            // directions.
            m_oStampDataTracker.SetStampData(t.OldData);
        }

        private void Redo(StampDataTransaction t)
        {
            m_oStampDataTracker.SetStampData(t.NewData);
        }

        internal void testWriteItems()
        {
            UIElement ceU, ceC;
            string message;
            int Index = 0;
            foreach (ElementTransaction t in m_oUndoStack)
            {
                ceU = t.OldData;
                ceC = t.NewData;
                message = String.Format("Index:{2}, Element:{0}, CloneElement:{1}", ceU.Uid, ceC.Uid, Index);
                Index++;

            }
        }

        // clears out the undo collections
        public void Clear()
        {
            // Only the stacks are emptied. The group flag and any open edit keep their state, and
            // no change notification is raised.
            m_oRedoStack.Clear();
            m_oUndoStack.Clear();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
