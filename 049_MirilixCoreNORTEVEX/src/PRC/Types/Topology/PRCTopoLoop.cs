namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
#endif

    public class PRCTopoLoop : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public byte LoopOrientation { get; private set; }

        public uint CoEdgeCount { get; private set; }

        public PRCCoEdgeInLoop[] CoEdges { get; private set; }

        public bool IsUVLoop { get; private set; }

        public PRCTopoFace ParentFace { get; set; }

        public PRCTopoLoop()
            : base(0x94, true)
        {
            this.IsUVLoop = true;
        }

        internal static PRCTopoLoop Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger("loop type");
                if (0x94 != type)
                {
                    return null;
                }
            }

            PRCTopoLoop oLoop = new PRCTopoLoop();

            prcReader.Indent("TopoLoop");

            oLoop.BaseTopology = PRCBaseTopology.Read(prcReader);
            oLoop.LoopOrientation = prcReader.ReadCharacter("LoopOrientation");
            oLoop.CoEdgeCount = prcReader.ReadUnsignedInteger("CoEdgeCount");

            LinkedList<PRCCoEdgeInLoop> oCoEdgesFound = new LinkedList<PRCCoEdgeInLoop>();
            for (int i = 0; i < oLoop.CoEdgeCount; ++i)
            {
                prcReader.Indent("CoEdge[" + i + "]");

                PRCCoEdgeInLoop oCoEdgeInLoop = new PRCCoEdgeInLoop();
                oCoEdgeInLoop.NextCoEdge = PRCPtrTopology.ReadTopoCoEdge(prcReader, pContext, oLoop);
                oCoEdgeInLoop.NeighborIndex = prcReader.ReadUnsignedInteger("NeighborIndex");

                oLoop.IsUVLoop &= oCoEdgeInLoop.NextCoEdge.IsUVCurve;

                if (oCoEdgesFound.Count == 0)
                {
                    oCoEdgesFound.AddFirst(oCoEdgeInLoop);
                }
                else if (oCoEdgesFound.First.Value.NextCoEdge.ComesAfter(oCoEdgeInLoop, pContext.Tolerance))
                {
                    oCoEdgesFound.AddFirst(oCoEdgeInLoop);
                }
                else if (oCoEdgesFound.Last.Value.NextCoEdge.ComesBefore(oCoEdgeInLoop, pContext.Tolerance))
                {
                    oCoEdgesFound.AddLast(oCoEdgeInLoop);
                }
                else
                {
                    prcReader.WriteString("coedges don't connect");
                    oCoEdgesFound.AddLast(oCoEdgeInLoop);
                }
                prcReader.Dedent("CoEdge[" + i + "]");
            }
            oLoop.CoEdges = oCoEdgesFound.ToArray();

            prcReader.Dedent("TopoLoop");

            return oLoop;
        }

        internal List<BBVector3> GetPoints(double pTolerance, double pMinimumEdgeLength, APRCSurface pSurface)
        {
            List<BBVector3> oPoints = new List<BBVector3>();
            for (int i = 0; i < this.CoEdgeCount; ++i)
            {
                List<BBVector3> oPointList = this.CoEdges[i].NextCoEdge.GetPoints(pTolerance, pMinimumEdgeLength, pSurface);
                oPoints.AddRange(oPointList.GetRange(0, oPointList.Count - 1));
            }

            if (this.LoopOrientation == 0)
            {
                oPoints.Reverse();
            }
            else if (this.LoopOrientation == 2)
            {
                throw new NotImplementedException("unknown loop orientation");
            }

            return oPoints;
        }

        internal List<int> GetPoints(Mirilix.Core.NORTEVEX.Meshing.MeshInformation pMeshInfo, double pTolerance, double pGrandularity, APRCSurface pSurface, PRCTopoContext pContext)
        {
            List<int> oPoints = new List<int>();
            for (int i = 0; i < this.CoEdgeCount; ++i)
            {
                PRCTopoCoEdge oCurrentCoEdge = this.CoEdges[i].NextCoEdge;

                PRCTopoCoEdge oRightCoEdge = null;
                APRCTopo oTopo;
                if (pContext.TopoReferenceDictionary.TryGetValue((int)this.CoEdges[i].NeighborIndex, out oTopo))
                {
                    oRightCoEdge = oTopo as PRCTopoCoEdge;
                }

                List<int> pointList = oCurrentCoEdge.GetPoints(pMeshInfo, pTolerance, pGrandularity, pSurface, oRightCoEdge);
                oPoints.AddRange(pointList.GetRange(0, pointList.Count - 1));
            }

            if (this.LoopOrientation == 0)
            {
                oPoints.Reverse();
            }
            else if (this.LoopOrientation == 2)
            {
                throw new NotImplementedException("unknown loop orientation");
            }

            return oPoints;
        }

        internal List<Mirilix.Core.NORTEVEX.Meshing.PositionNormalUV> GetParameterizedPoints(Mirilix.Core.NORTEVEX.Meshing.MeshInformation pMeshInfo, double pTolerance, double pMinimumEdgeLength, APRCSurface pSurface, PRCTopoContext pContext)
        {
            if (!this.IsUVLoop)
            {
                return null;
            }

            List<Mirilix.Core.NORTEVEX.Meshing.PositionNormalUV> oPoints = new List<Mirilix.Core.NORTEVEX.Meshing.PositionNormalUV>();
            for (int i = 0; i < this.CoEdgeCount; ++i)
            {
                PRCTopoCoEdge oCurrentCoEdge = this.CoEdges[i].NextCoEdge;

                PRCTopoCoEdge oRightCoEdge = null;
                APRCTopo oTopo;
                if (pContext.TopoReferenceDictionary.TryGetValue((int)this.CoEdges[i].NeighborIndex, out oTopo))
                {
                    oRightCoEdge = oTopo as PRCTopoCoEdge;
                }

                List<Mirilix.Core.NORTEVEX.Meshing.PositionNormalUV> pointList = oCurrentCoEdge.GetParameterizedPoints(pMeshInfo, pTolerance, pMinimumEdgeLength, pSurface, oRightCoEdge);
                oPoints.AddRange(pointList.GetRange(0, pointList.Count - 1));
            }

            if (this.LoopOrientation == 0)
            {
                oPoints.Reverse();
            }
            else if (this.LoopOrientation == 2)
            {
                throw new NotImplementedException("unknown loop orientation");
            }

            return oPoints;
        }
    }
}
