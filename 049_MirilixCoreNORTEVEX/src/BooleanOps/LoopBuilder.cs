/*
 * Assembles unordered line segments into closed loops whose vertices share indices. A segment
 * whose end meets an open end of a chain extends it or joins two chains, and a segment that closes
 * a chain on itself turns it into a completed loop. Vertices first get provisional indices and
 * receive final indices into the caller's vertex list only when their loop completes or
 * UpdateIncompleteLoopIndexValues runs. Indices live in shared IndexHouse objects, so renumbering
 * one updates every segment and loop that refers to it. CompletedLoops keeps the loop with the
 * largest bounding diagonal at position zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// A mutable box for a vertex index, shared by reference so that changing Value renumbers every
    /// holder at once.
    /// </summary>
    public class IndexHouse
    {
        public int Value;

        public IndexHouse(int pResident)
        {
            this.Value = pResident;
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }
    }

    public class IndexedVertex
    {
        public IndexHouse Index;
        public BBVector3 Position;

        public IndexedVertex(IndexHouse pIndex, BBVector3 pPosition)
        {
            this.Index = pIndex;
            this.Position = pPosition;
        }
    }

    public class IndexedLineSegment
    {
        public IndexedVertex Start;
        public IndexedVertex End;

        /// <summary>
        /// AddLineSegment fills each end of such a segment with either an existing vertex or a new
        /// one.
        /// </summary>
        public IndexedLineSegment()
        {
            this.Start = null;
            this.End = null;
        }

        public IndexedLineSegment(IndexedVertex pStart, IndexedVertex pEnd)
        {
            this.Start = pStart;
            this.End = pEnd;
        }
    }

    public class LoopBuilder
    {
        /// <summary>
        /// Loops upon loops upon loops upon loops.
        /// </summary>
        private LinkedList<LinkedList<LinkedList<IndexedVertex>>> m_oLoops;

        /// <summary>
        /// Loops CompletedLoops made.. only populated when loops are finalized i.e. through physical completion.
        /// </summary>
        private List<List<IndexHouse>> m_oCompletedLoops;

        /// <summary>
        /// Vertices created on the fly... will only be populated after loops have been finalized.
        /// </summary>
        private List<BBVector3> m_oVertexList;

        /// <summary>
        /// Vertices created on the fly.
        /// </summary>
        private List<BBVector3> m_oTempVertexList;

        public List<List<IndexHouse>> CompletedLoops { get { return m_oCompletedLoops; } }

        /// <summary>
        /// The squared bounding-box diagonal of the largest completed loop; it is Double.MinValue
        /// until the first loop completes.
        /// </summary>
        public double MaxDiameterSquared { get; private set; }

        /// <summary>
        /// Records which IndexHouse objects already have a final index, so that each vertex is
        /// appended to m_oVertexList only once.
        /// </summary>
        private HashSet<IndexHouse> m_oMovedIndices = new HashSet<IndexHouse>();

        public LoopBuilder(List<BBVector3> pVertexList)
        {
            this.m_oLoops = new LinkedList<LinkedList<LinkedList<IndexedVertex>>>();

            this.m_oCompletedLoops = new List<List<IndexHouse>>();

            // The caller's list is appended to directly: its existing entries keep their indices
            // and new vertices number from its current Count.
            this.m_oVertexList = pVertexList;
            this.m_oTempVertexList = new List<BBVector3>();

            this.MaxDiameterSquared = Double.MinValue;
        }

        public IndexedLineSegment AddLineSegment(BBVector3 pStart, BBVector3 pEnd)
        {
            if (m_oLoops.Count == 0)
                return this.CreateLoopSegment(pStart, pEnd);

            IndexedLineSegment lOutput = new IndexedLineSegment();

            bool lStartAdded = false;
            bool lEndAdded = false;

            LinkedListNode<LinkedList<LinkedList<IndexedVertex>>> lStartMatchingLoop = null;
            LinkedListNode<LinkedList<LinkedList<IndexedVertex>>> lEndMatchingLoop = null;

            // Each chain is open at two ends: pStart is compared with the last vertex of its last
            // run and pEnd with the first vertex of its first run, using BBVector3.Equals. A later
            // chain that matches overwrites an earlier match until both ends are matched.
            for (LinkedListNode<LinkedList<LinkedList<IndexedVertex>>> lLoop = m_oLoops.First; lLoop != null; lLoop = lLoop.Next)
            {
                LinkedList<LinkedList<IndexedVertex>> T = lLoop.Value;

                if (BBVector3.Equals(pStart, T.Last.Value.Last.Value.Position))
                {
                    //We know that the start and end points cannot be equal.. but that we want the exact same index location
                    IndexedVertex lV = T.Last.Value.Last.Value;
                    lOutput.Start = lV;
                    lStartAdded = true;
                    lStartMatchingLoop = lLoop;
                }

                if (BBVector3.Equals(pEnd, T.First.Value.First.Value.Position))
                {
                    //We know that the start and end points cannot be equal.. but that we want the exact same index location
                    IndexedVertex lV = T.First.Value.First.Value;
                    lOutput.End = lV;
                    lEndAdded = true;
                    lEndMatchingLoop = lLoop;
                }

                if (lStartAdded & lEndAdded)
                {
                    // The segment leaves the chain's tail and enters its own head, so the chain
                    // closes; the matched vertices are reused and no new one is created.
                    if (lStartMatchingLoop == lEndMatchingLoop)
                    {
                        //We have a loop on our hands right now.
                        ConstructCompleteLoop(lStartMatchingLoop.Value);
                    }
                    else
                    {
                        // The runs of the chain the segment leads into are appended after the
                        // chain it leaves, which keeps the joined chain in one direction.
                        foreach (LinkedList<IndexedVertex> K in lEndMatchingLoop.Value)
                        {
                            lStartMatchingLoop.Value.AddLast(K);
                        }
                    }

                    // For a closed loop this removes the completed chain itself; for a join it
                    // removes the chain that was absorbed.
                    this.m_oLoops.Remove(lEndMatchingLoop);
                    return lOutput;
                }
            }
            
            //This line is part of a new loop.
            if (lStartAdded)
            {
                // Extends the tail: only the end is new, and the start reuses the matched vertex.
                IndexedVertex lEndVertex = this.NewVertex(pEnd);
                lStartMatchingLoop.Value.Last.Value.AddLast(lEndVertex);
                lOutput.End = lEndVertex;
                return lOutput;
            }
            else if (lEndAdded)
            {
                // Extends the head: only the start is new, and it goes at the front of the first
                // run.
                IndexedVertex lStartVertex = this.NewVertex(pStart);
                lEndMatchingLoop.Value.First.Value.AddFirst(lStartVertex);
                lOutput.Start = lStartVertex;
                return lOutput;
            }
            else
            {
                return this.CreateLoopSegment(pStart, pEnd);
            }
        }

        /// <summary>
        /// Flattens the runs into one index list and gives each vertex not yet renumbered the next
        /// index of m_oVertexList. Example: with 10 entries, the segments a-b, b-c and c-a give a
        /// chain a,b,c that closes as indices 10, 11 and 12. The chain is not removed from the open
        /// list here; AddLineSegment does that right after.
        /// </summary>
        public void ConstructCompleteLoop(LinkedList<LinkedList<IndexedVertex>> pLoop)
        {
            List<IndexHouse> lLoop = new List<IndexHouse>();
            BBVector3 lMin = BBVector3.MaxValue;
            BBVector3 lMax = BBVector3.MinValue;

            foreach (LinkedList<IndexedVertex> K in pLoop)
            {
                foreach (IndexedVertex lVertex in K)
                {
                    if (!m_oMovedIndices.Contains(lVertex.Index))
                    {
                        lVertex.Index.Value = this.m_oVertexList.Count;
                        this.m_oVertexList.Add(lVertex.Position);
                        m_oMovedIndices.Add(lVertex.Index);
                    }

                    lMin = BBVector3.Minimize(lMin, lVertex.Position);
                    lMax = BBVector3.Maximize(lMax, lVertex.Position);

                    lLoop.Add(lVertex.Index);
                }
            }

            // The squared diagonal of the loop's axis-aligned box measures its size.
            double lDiameter = (lMax - lMin).LengthSquared();

            if (this.m_oCompletedLoops.Count == 0)
            {
                this.MaxDiameterSquared = lDiameter;
            }

            // Keeps the largest loop first: with squared diagonals 4 and then 9, the second loop
            // moves to index 0 and the first moves to the end, while a later loop of 1 is simply
            // appended.
            if (lDiameter > this.MaxDiameterSquared)
            {
                this.MaxDiameterSquared = lDiameter;
                this.m_oCompletedLoops.Add(this.m_oCompletedLoops[0]);
                this.m_oCompletedLoops[0] = lLoop;
            }
            else
            {
                this.m_oCompletedLoops.Add(lLoop);
            }
        }

        private IndexedVertex NewVertex(BBVector3 pVertex)
        {
            // The index counts temporary vertices and is provisional; ConstructCompleteLoop or
            // UpdateIncompleteLoopIndexValues replaces it with a position in m_oVertexList.
            IndexedVertex lIV = new IndexedVertex(new IndexHouse(this.m_oTempVertexList.Count), pVertex);
            this.m_oTempVertexList.Add(pVertex);
            return lIV;
        }

        private IndexedLineSegment CreateLoopSegment(BBVector3 pStart, BBVector3 pEnd)
        {
            // A new chain starts with one run that holds both fresh vertices.
            this.m_oLoops.AddLast(new LinkedList<LinkedList<IndexedVertex>>());
            this.m_oLoops.Last.Value.AddLast(new LinkedList<IndexedVertex>());

            IndexedLineSegment lOutput = new IndexedLineSegment(this.NewVertex(pStart), this.NewVertex(pEnd));

            this.m_oLoops.Last.Value.Last.Value.AddLast(lOutput.Start);
            this.m_oLoops.Last.Value.Last.Value.AddLast(lOutput.End);
            
            return lOutput;
        }

        /// <summary>
        /// --WARNING--BRITTLE--ABSTRACTION INVASION--
        /// Sets the index value of any vertices in in incomplete loops to the a value that comes after the complete loop.
        /// Necessary to guard against the scenario where two or more separate PolyConstructions are merged multiple times.
        /// Will update indices only if the initial value is duplicated in the complete loop vertices.
        /// </summary>
        internal void UpdateIncompleteLoopIndexValues()
        {
            foreach (LinkedList<LinkedList<IndexedVertex>> L in m_oLoops)
            {
                foreach (LinkedList<IndexedVertex> K in L)
                {
                    foreach (IndexedVertex lVertex in K)
                    {
                        // Every vertex of an open chain that has not been renumbered gets the next
                        // index and is marked, so a loop that completes later keeps these indices.
                        if (!m_oMovedIndices.Contains(lVertex.Index))
                        {
                            lVertex.Index.Value = this.m_oVertexList.Count;
                            this.m_oVertexList.Add(lVertex.Position);
                            m_oMovedIndices.Add(lVertex.Index);
                        }
                    }
                }
            }
        }
    }
}
