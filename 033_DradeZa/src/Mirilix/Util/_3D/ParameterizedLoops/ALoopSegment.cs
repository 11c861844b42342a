using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Util._3D.ParameterizedLoops
{
    /// <summary>
    /// Ordered run of point indices (into the loop set's point list) that forms one piece of a
    /// ParameterizedLoop.
    /// </summary>
    public abstract class ALoopSegment
    {
        protected LinkedList<int> m_oList;
        private ParameterizedLoop myLoop;

        public ParameterizedLoop Loop {
            get { return myLoop; }
            set { myLoop = value; }
        }
        public int Count {
            get { return m_oList.Count; }
        }
        public LinkedListNode<int> First {
            get { return m_oList.First; }
        }
        public LinkedListNode<int> Last {
            get { return m_oList.Last; }
        }
        public LinkedList<int> List {
            get { return m_oList; }
        }

        public ALoopSegment(ParameterizedLoop pLoop)
        {
            m_oList = new LinkedList<int>();
            Loop = pLoop;
        }

        public ALoopSegment(int pIndex, ParameterizedLoop pLoop)
        {
            m_oList = new LinkedList<int>();
            m_oList.AddFirst(pIndex);
            Loop = pLoop;
        }

        /// <summary>
        /// Helper method to remove the first point. Primarily used by edge detection.
        /// </summary>
        public void RemoveFirst() {
            m_oList.RemoveFirst();
        }

        /// <summary>
        /// Helper method to remove the last point. Primarily used by edge detection.
        /// </summary>
        public void RemoveLast()
        {
            m_oList.RemoveLast();
        }

        /// <summary>
        /// Helper method to remove the given node. Primarily used by edge detection.
        /// </summary>
        public void Remove(LinkedListNode<int> pNode)
        {
            m_oList.Remove(pNode);
        }

        /// <summary>
        /// Finds this segment in the loop's segment list, a linear search, and starts an iterator
        /// at its first index. The segment must belong to Loop.Segments.
        /// </summary>
        internal ParameterizedLoop.LoopIterator getIterator(){
            return new ParameterizedLoop.LoopIterator(Loop.Segments.Find(this), this.First);
        }

        /// <summary>
        /// Add a point to the segment
        /// </summary>
        /// <param name="pIndex">Index of the new point</param>
        /// <param name="pPoints">List of all points (used to verify or find info)</param>
        public virtual void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            m_oList.AddLast(pIndex);
        }

        /// <summary>
        /// Append the given segment to this segment.
        /// </summary>
        public void AppendSegment(ALoopSegment pOther) {
            // Copies pOther's indices onto the end in their order; pOther is left unchanged.
            for (LinkedListNode<int> node = pOther.m_oList.First; node != null; node = node.Next) {
                m_oList.AddLast(node.Value);
            }
        }

        /// <summary>
        /// Put the given segment at the beginning of this segment.
        /// </summary>
        internal void Prepend(ALoopSegment right)
        {
            // Walks right from its last node back to its first and adds each at the front, so
            // right's original order is kept before the existing indices.
            for (LinkedListNode<int> node = right.m_oList.Last; node != null; node = node.Previous)
            {
                m_oList.AddFirst(node.Value);
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        internal void flip()
        {
            // Reverses the order in place by swapping values from both ends toward the middle. The
            // check after advancing first stops an even-length list once the pointers meet; on an
            // empty list, First and Last are both null, so nothing runs.
            for (LinkedListNode<int> first = m_oList.First, last = m_oList.Last; first != last; last = last.Previous)
            {
                swapValues(first, last);
                first = first.Next;

                if (first == last)
                    break;
            }
        }

        private static void swapValues(LinkedListNode<int> first, LinkedListNode<int> last)
        {
            int val = first.Value;
            first.Value = last.Value;
            last.Value = val;
        }
    }
}
