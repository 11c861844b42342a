using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// Base for typed runs of a loop: an ordered list of indices into the loop set's point list.
    /// Segments store indices only, so moving a point changes every segment that refers to it.
    /// </summary>
    public abstract class ALoopSegment
    {
        // The indices pointing to the actual vertices.
        protected LinkedList<int> m_oList;

        // The parameterized loop the segment belongs to.
        private ParameterizedLoop m_oLoop;

        public ParameterizedLoop Loop
        {
            get { return m_oLoop; }
            set { m_oLoop = value; }
        }

        // Easy access to elements of list.
        public int Count
        {
            get { return m_oList.Count; }
        }

        // Easy access to elements of list.
        public LinkedListNode<int> First
        {
            get { return m_oList.First; }
        }

        // Easy access to elements of list.
        public LinkedListNode<int> Last
        {
            get { return m_oList.Last; }
        }

        // Easy access to elements of list.
        public LinkedList<int> List
        {
            get { return m_oList; }
        }

        public ALoopSegment(ParameterizedLoop pLoop)
        {
            m_oList = new LinkedList<int>();

            this.Loop = pLoop;
        }

        public ALoopSegment(int pIndex, ParameterizedLoop pLoop)
        {
            m_oList = new LinkedList<int>();
            m_oList.AddFirst(pIndex);

            this.Loop = pLoop;
        }

        // Easy access to elements of list.
        public void RemoveFirst()
        {
            m_oList.RemoveFirst();
        }

        // Easy access to elements of list.
        public void RemoveLast()
        {
            m_oList.RemoveLast();
        }

        // Easy access to elements of list.
        public void Remove(LinkedListNode<int> pNode)
        {
            m_oList.Remove(pNode);
        }

        /// <summary>
        /// Creates an iterator to iterate over this specific loop segment.
        /// </summary>
        internal ParameterizedLoop.LoopIterator GetLoopIterator()
        {
            // Finds this segment by linear search in the loop's segment list, so the segment must
            // already belong to Loop.Segments.
            return new ParameterizedLoop.LoopIterator(this.Loop.Segments.Find(this), this.First);
        }

        /// <summary>
        /// Adds a vertex to the end of the list of vertices.
        /// Overridable in child classes if needed.
        /// </summary>
        /// <param name="pIndex">Vertex will get added at this index.</param>
        /// <param name="pPoints">List of points the loop is working with.</param>
        public virtual void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            this.m_oList.AddLast(pIndex);
        }

        // Simply appends the vertices from pOther to this segment.
        public void AppendSegment(ALoopSegment pOther)
        {
            for (LinkedListNode<int> node = pOther.m_oList.First; node != null; node = node.Next)
            {
                this.m_oList.AddLast(node.Value);
            }
        }

        // Simply prepends the vertices from pOther to this segment.
        internal void PrependSegment(ALoopSegment pOther)
        {
            for (LinkedListNode<int> node = pOther.m_oList.Last; node != null; node = node.Previous)
            {
                this.m_oList.AddFirst(node.Value);
            }
        }

        public override string ToString()
        {
            // Concatenating with this calls ToString again, so subclasses override it.
            return "" + this;
        }

        /// <summary>
        /// Reverse the list.
        /// </summary>
		internal void Reverse()
        {
            for (LinkedListNode<int> nFront = this.m_oList.First, nBack = this.m_oList.Last;
                        nFront != nBack; nBack = nBack.Previous)
            {
                Swap(nFront, nBack);
                nFront = nFront.Next;

                // For an even count the front reaches the back only after stepping; this check
                // stops before the two cross.
                if (nFront == nBack)
                {
                    // Nodes are adjacent; we're done now.
                    return;
                }
            }
        }

        /// <summary>
        /// Swaps the values of the two nodes.
        /// </summary>
        private static void Swap(LinkedListNode<int> pOne, LinkedListNode<int> pTwo)
        {
            int temp = pOne.Value;
            pOne.Value = pTwo.Value;
            pTwo.Value = temp;
        }
    }
}
