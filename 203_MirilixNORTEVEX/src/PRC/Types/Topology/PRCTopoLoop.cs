/*
 * Reads a loop of coedges and produces its outline as parameter points, mesh indices or
 * position-normal-UV points. While reading, Read orders the coedges by testing whether each new
 * one joins the current first or last coedge within the context tolerance. It also records whether
 * every coedge has a UV curve. The three output methods share one pattern: they take each coedge's
 * points minus its last one, since that point repeats as the next coedge's first. They then
 * reverse the list for orientation 0 and throw for orientation 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoLoop : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }
        public byte LoopOrientation { get; private set; }
        public uint CoEdgeCount { get; private set; }
        public PRCCoEdgeInLoop[] CoEdges { get; private set; }
        public bool IsUVLoop { get; private set; }
        public PRCTopoFace ParentFace { get; set; }

        /// <summary>
        /// IsUVLoop starts true and Read only ever clears it, so a loop with no coedges counts as a
        /// UV loop.
        /// </summary>
        public PRCTopoLoop() : base(148, true)
        {
            IsUVLoop = true;
        }

        internal static PRCTopoLoop Read(PRCReader reader, PRCTopoContext ctx, bool bCheckType = true)
        {
            if (bCheckType && reader.ReadUnsignedInteger("loop type") != 148)
            {
                return null;
            }

            PRCTopoLoop ret = new PRCTopoLoop();
            reader.Indent("TopoLoop");
            ret.BaseTopology = PRCBaseTopology.Read(reader);

            ret.LoopOrientation = reader.ReadCharacter("LoopOrientation");

            ret.CoEdgeCount = reader.ReadUnsignedInteger("CoEdgeCount");

            LinkedList<PRCCoEdgeInLoop> l = new LinkedList<PRCCoEdgeInLoop>(); //is needed for sorting

            for (int x = 0; x < ret.CoEdgeCount; ++x)
            {
                reader.Indent("CoEdge[" + x + "]");

                PRCCoEdgeInLoop s = new PRCCoEdgeInLoop();

                s.NextCoEdge = PRCPtrTopology.Read(reader, ctx, ret);

                s.NeighborIndex = reader.ReadUnsignedInteger("NeighborIndex");

                ret.IsUVLoop &= s.NextCoEdge.IsUVCurve;

                // A coedge goes to the front when the current first coedge's IsStartCoEdgeOf test
                // passes for it, and to the back when the current last coedge's IsEndCoEdgeOf test
                // passes. A coedge that passes neither is appended after a note in the reader log.
                if (l.Count == 0)
                {
                    l.AddFirst(s);
                }
                else if (l.First.Value.NextCoEdge.IsStartCoEdgeOf(s, ctx.Tolerance))
                {
                    l.AddFirst(s);
                }
                else if (l.Last.Value.NextCoEdge.IsEndCoEdgeOf(s, ctx.Tolerance))
                {
                    l.AddLast(s);
                }
                else
                {
                    reader.WriteString("coedges don't connect");
                    l.AddLast(s);
                }

                reader.Dedent("CoEdge[" + x + "]");
            }
            ret.CoEdges = l.ToArray();
            reader.Dedent("TopoLoop");
            return ret;
        }

        /// <summary>
        /// For coedges giving [A,B,C] and [C,D,A], this yields [A,B,C,D], or [D,C,B,A] for
        /// orientation 0. Every coedge must return at least one point for the range to be valid.
        /// Orientation values other than 0 and 2 keep the read order.
        /// </summary>
        internal List<BBVector3> GetUVPoints(double surfE, double uvE, APRCSurface s)
        {
            List<BBVector3> n = new List<BBVector3>();
            for (int x = 0; x < CoEdgeCount; ++x)
            {
                PRCTopoCoEdge coedge = CoEdges[x].NextCoEdge;

                List<BBVector3> l = coedge.GetUVPoints(surfE, uvE, s);
                n.AddRange(l.GetRange(0, l.Count - 1));
            }
            if (LoopOrientation == 0)
            {
                n.Reverse();
            }
            else if (LoopOrientation == 2)
            {
                throw new NotImplementedException("unknown loop orientation");
            }

            return n;
        }

        internal List<int> GetGraphicsIndicies(MeshInformation m, double surfE, double uvE, APRCSurface s, PRCTopoContext ctx)
        {
            List<int> n = new List<int>();
            for (int x = 0; x < CoEdgeCount; ++x)
            {
                PRCTopoCoEdge coedge = CoEdges[x].NextCoEdge;

                // NeighborIndex is looked up in the context's topology table. A missing entry, or
                // an entry that is not a coedge, passes null as the neighbour.
                APRCTopo refTopo;
                PRCTopoCoEdge neighbour = null;
                if (ctx.TopoReferenceDictionary.TryGetValue((int)CoEdges[x].NeighborIndex, out refTopo))
                {
                    neighbour = refTopo as PRCTopoCoEdge;
                }

                List<int> l = coedge.GetGraphicsIndicies(m, surfE, uvE, s, neighbour);

                n.AddRange(l.GetRange(0, l.Count - 1));
            }
            if (LoopOrientation == 0)
            {
                n.Reverse();
            }
            else if (LoopOrientation == 2)
            {
                throw new NotImplementedException("unknown loop orientation");
            }

            return n;
        }


        internal List<PositionNormalUV> GetPNUVPoints(MeshInformation m, double surfE, double uvE, APRCSurface s, PRCTopoContext ctx)
        {
            // Returns null for a non-UV loop. PRCTopoFace.GetPNUVPoints checks IsUVLoop before
            // calling.
            if (!IsUVLoop)
            {
                return null;
            }

            List<PositionNormalUV> n = new List<PositionNormalUV>();
            for (int x = 0; x < CoEdgeCount; ++x)
            {
                PRCTopoCoEdge coedge = CoEdges[x].NextCoEdge;

                APRCTopo refTopo;
                PRCTopoCoEdge neighbour = null;
                if (ctx.TopoReferenceDictionary.TryGetValue((int)CoEdges[x].NeighborIndex, out refTopo))
                {
                    neighbour = refTopo as PRCTopoCoEdge;
                }

                List<PositionNormalUV> l = coedge.GetPNUVPoints(m, surfE, uvE, s, neighbour);

                n.AddRange(l.GetRange(0, l.Count - 1)); //the start vertex of the curve is the same as the end of the last curve
            }
            if (LoopOrientation == 0)
            {
                n.Reverse();
            }
            else if (LoopOrientation == 2)
            {
                throw new NotImplementedException("unknown loop orientation");
            }

            return n;
        }
    }
}
