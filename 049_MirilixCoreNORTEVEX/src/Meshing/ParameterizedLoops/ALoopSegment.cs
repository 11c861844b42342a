/*
 * Holds an ordered run of vertex indices for one segment of a ParameterizedLoop in a linked list,
 * which subclasses fill through the constructors and AddVertex. Another segment's indices can be
 * copied onto either end to join segments. The run can also be reversed in place and trimmed at
 * either end or at a given node. GetIterator pairs this segment's node in the owning loop's
 * Segments with its first index node, giving the starting point for a walk.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public abstract class ALoopSegment
    {
        /// <summary>
        /// Indices into the loop set's point list, in loop order; the List accessor hands out this
        /// same instance, so changes made through it are seen by the segment.
        /// </summary>
        protected LinkedList<int> m_oList;

        #region Accessors

        public ParameterizedLoop Loop { get; set; }

        public int Count
        {
            get { return m_oList.Count; }
        }

        public LinkedListNode<int> First
        {
            get
            {
                return m_oList.First;
            }
        }
        public LinkedListNode<int> Last
        {
            get
            {
                return m_oList.Last;
            }
        }

        public LinkedList<int> List
        {
            get
            {
                return m_oList;
            }
        }

        #endregion

        #region Construction

        public ALoopSegment(ParameterizedLoop pLoop)
        {
            this.m_oList = new LinkedList<int>();
            this.Loop = pLoop;
        }

        public ALoopSegment(int pIndex, ParameterizedLoop pLoop)
        {
            this.m_oList = new LinkedList<int>();
            this.m_oList.AddFirst(pIndex);
            this.Loop = pLoop;
        }

        #endregion

        #region Deletion

        /// <summary>
        /// LinkedList.RemoveFirst and RemoveLast throw InvalidOperationException when the list is
        /// empty.
        /// </summary>
        public void RemoveFirst()
        {
            m_oList.RemoveFirst();
        }

        public void RemoveLast()
        {
            m_oList.RemoveLast();
        }

        /// <summary>
        /// LinkedList.Remove throws InvalidOperationException when the node belongs to a different
        /// list.
        /// </summary>
        public void Remove(LinkedListNode<int> pNode)
        {
            m_oList.Remove(pNode);
        }

        #endregion

        internal ParameterizedLoop.LoopIterator GetIterator()
        {
            ParameterizedLoop.LoopIterator itr = new ParameterizedLoop.LoopIterator(this.Loop.Segments.Find(this), this.First);
            return itr;
        }

        /// <summary>
        /// The base version ignores pPoints and appends the index at the end; subclasses override
        /// it to edit the point first or to insert elsewhere.
        /// </summary>
        public virtual void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            m_oList.AddLast(pIndex);
        }

        public void AppendSegment(ALoopSegment pOther)
        {
            for (LinkedListNode<int> node = pOther.m_oList.First; node != null; node = node.Next)
            {
                this.m_oList.AddLast(node.Value);
            }
        }

        /// <summary>
        /// Walks the other list backwards with AddFirst so its order is kept: this [5,6] and other
        /// [1,2] give [1,2,5,6].
        /// </summary>
        internal void PrependSegment(ALoopSegment pOther)
        {
            for (LinkedListNode<int> node = pOther.m_oList.Last; node != null; node = node.Previous)
            {
                this.m_oList.AddFirst(node.Value);
            }
        }

        public override string ToString()
        {
            return this.ToString();
        }

        /// <summary>
        /// Swaps values from both ends inward; the check after advancing aItr stops even counts,
        /// the loop test stops odd ones, and counts of 0 or 1 do nothing.
        /// </summary>
        internal void Reverse()
        {
            for (LinkedListNode<int> aItr = m_oList.First, bItr = m_oList.Last; aItr != bItr; bItr = bItr.Previous)
            {
                ALoopSegment.swap(aItr, bItr);
                aItr = aItr.Next;
                if (aItr == bItr)
                {
                    break;
                }
            }
        }

        private static void swap(LinkedListNode<int> a, LinkedListNode<int> b)
        {
            int temp = a.Value;
            a.Value = b.Value;
            b.Value = temp;
        }
    }
}
