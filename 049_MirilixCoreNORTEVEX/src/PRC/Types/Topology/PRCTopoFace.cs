namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using System.Collections.Generic;

using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
#endif

    public class PRCTopoFace : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public APRCSurface Surface { get; private set; }

        public bool SurfaceIsTrimmed { get; private set; }

        public BBVector2 DomainMin { get; private set; }

        public BBVector2 DomainMax { get; private set; }

        public uint LoopCount { get; private set; }

        public int OuterLoopIndex { get; private set; }

        public PRCTopoLoop[] Loops { get; private set; }

        public double Tolerance
        {
            get
            {
                if (this.m_bHasTolerance)
                {
                    return this.m_dTolerance;
                }
                return this.Shell.Tolerance;
            }
        }

        private bool m_bHasTolerance;
        private double m_dTolerance;

        public PRCTopoShell Shell { get; private set; }

        public PRCTopoFace()
            : base(0x95, false)
        {
            
        }

        public PRCTopoFace(APRCSurface pSurface, Faces.PRCContentCompressedAnaFace pBoundary, double pTolerance)
            : base(0x95, false)
        {
            BaseTopology = null;
            Surface = pSurface;
            this.SurfaceIsTrimmed = pBoundary.IsTrimmed;
            this.m_bHasTolerance = true;
            this.m_dTolerance = pTolerance;
            this.LoopCount = (uint)pBoundary.TrimLoops.Length;
        }

        internal static PRCTopoFace Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType)
            {
                uint iType = prcReader.ReadUnsignedInteger();
                if (iType != 0x95)
                {
                    return null;
                }
            }

            prcReader.Indent("TopoFace");

            PRCTopoFace oFace = new PRCTopoFace();

            oFace.BaseTopology = PRCBaseTopology.Read(prcReader);
            oFace.Surface = PRCPtrSurface.Read(prcReader, pContext).GetSurface(pContext);
            oFace.SurfaceIsTrimmed = prcReader.ReadBoolean("SurfaceIsTrimmed");
            if (oFace.SurfaceIsTrimmed)
            {
                oFace.DomainMin = new BBVector2
                {
                    X = prcReader.ReadDouble("DomainMinX"),
                    Y = prcReader.ReadDouble("DomainMinY")
                };
                oFace.DomainMax = new BBVector2
                {
                    X = prcReader.ReadDouble("DomainMaxX"),
                    Y = prcReader.ReadDouble("DomainMinY")
                };
            }

            oFace.m_bHasTolerance = prcReader.ReadBoolean("HasTolerance");
            if (oFace.m_bHasTolerance)
            {
                oFace.m_dTolerance = prcReader.ReadDouble("Tolerance");
            }

            oFace.LoopCount = prcReader.ReadUnsignedInteger("LoopCount");
            oFace.OuterLoopIndex = prcReader.ReadInteger("OuterLoopIndex");
            List<PRCTopoLoop> oLoops = new List<PRCTopoLoop>();
            for (int i = 0; i < oFace.LoopCount; ++i)
            {
                oLoops.Add(PRCPtrTopology.ReadTopoLoop(prcReader, pContext, oFace));
            }
            oFace.Loops = oLoops.ToArray();

            prcReader.Dedent("TopoFace");

            return oFace;
        }

        internal void SetParentShell(PRCTopoShell pShell)
        {
            this.Shell = pShell;
        }

        internal void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals = true)
        {
            this.Surface.AddToMesh(pMeshInfo, pShaderIndex, pOutwardFacingNormals, this);
        }

        internal List<List<BBVector3>> GetLoopPoints()
        {
            List<List<BBVector3>> oLoopPoints = new List<List<BBVector3>>((int)this.LoopCount);
            for (int i = 0; i < this.LoopCount; ++i)
            {
                oLoopPoints.Add(this.Loops[i].GetPoints(this.Tolerance / 10, this.Shell.Connex.CyrariaData.Context.Grandularity / 20, this.Surface));
            }
            return oLoopPoints;
        }

        internal List<List<int>> GetLoopPoints(MeshInformation pMeshInfo)
        {
            List<List<int>> oLoopPoints = new List<List<int>>((int)this.LoopCount);
            for (int i = 0; i < this.LoopCount; ++i)
            {
                oLoopPoints.Add(this.Loops[i].GetPoints(pMeshInfo, this.Tolerance / 10, this.Shell.Connex.CyrariaData.Context.Grandularity / 20, this.Surface, this.Shell.Connex.CyrariaData.Context));
            }
            return oLoopPoints;
        }

        internal bool GetParameterizedLoopPoints(MeshInformation pMeshInfo, APRCSurface pSurface, out List<List<PositionNormalUV>> parameterizedLoops)
        {
            parameterizedLoops = new List<List<PositionNormalUV>>((int)this.LoopCount);
            for (int i = 0; i < this.LoopCount; ++i)
            {
                if (!this.Loops[i].IsUVLoop)
                {
                    return false; // we aren't iso oriented.
                }

                List<PositionNormalUV> loopPoints = this.Loops[i].GetParameterizedPoints(pMeshInfo, this.Tolerance / 10, this.Shell.Connex.CyrariaData.Context.Grandularity / 20, pSurface, this.Shell.Connex.CyrariaData.Context);
                parameterizedLoops.Add(loopPoints);
            }
            return true;
        }
    }
}
