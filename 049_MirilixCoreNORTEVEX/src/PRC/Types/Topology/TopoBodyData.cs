namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using System.Collections.Generic;

using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
#endif

    public class TopoBodyData
    {
        private PRCTopoContext m_oContext;

        private List<BBVector3> m_oVertices;
        private List<APRCCompressedCurve> m_oCurves;
        private int m_iIsoVertexCount = 0;
        private int m_iIsoCurveCount = 0;

        public uint ReferenceBitCount { get; private set; }

        public double CompressedTolerance { get; private set; }

        public double Tolerance { get { return m_oContext.Tolerance; } }
        public double Grandularity { get { return m_oContext.Grandularity; } }

        public TopoBodyData(PRCTopoContext pContext, double pCompressedTolerance, uint pReferenceBitCount, int pIsoVertexCount, int pIsoCurveCount)
        {
            this.m_oContext = pContext;

            this.m_oVertices = new List<BBVector3>(pIsoVertexCount);
            for (int i = 0; i < pIsoVertexCount; ++i)
            {
                this.m_oVertices.Add(new BBVector3());
            }

            this.m_oCurves = new List<APRCCompressedCurve>(pIsoCurveCount);
            for (int i = 0; i < pIsoCurveCount; ++i)
            {
                this.m_oCurves.Add(null);
            }

            this.m_iIsoCurveCount = 0;
            this.m_iIsoVertexCount = 0;
            this.CompressedTolerance = pCompressedTolerance;
            this.ReferenceBitCount = pReferenceBitCount;
        }

        public TopoBodyData(PRCTopoContext pContext, double pCompressedTolerance)
        {
            this.m_oContext = pContext;
            this.m_oVertices = new List<BBVector3>();
            this.m_oCurves = new List<APRCCompressedCurve>();
            this.m_iIsoCurveCount = -1;
            this.m_iIsoVertexCount = -1;
            this.CompressedTolerance = pCompressedTolerance;
            this.ReferenceBitCount = 0;
        }

        public int AddIsoVertex(BBVector3 pVertex)
        {
            this.m_oVertices[this.m_iIsoVertexCount++] = pVertex;
            return (this.m_iIsoVertexCount - 1);
        }

        public int AddAnaVertex(BBVector3 pVertex)
        {
            this.m_oVertices.Add(pVertex);
            return this.m_oVertices.Count - 1;
        }

        public int AddIsoCurve(APRCCompressedCurve pCurve)
        {
            this.m_oCurves[this.m_iIsoCurveCount++] = pCurve;
            return (this.m_iIsoCurveCount - 1);
        }

        public int AddAnaCurve(APRCCompressedCurve pCurve)
        {
            this.m_oCurves.Add(pCurve);
            return this.m_oCurves.Count - 1;
        }

        public BBVector3 GetVertex(uint pIndex)
        {
            return this.m_oVertices[(int)pIndex];
        }

        public APRCCompressedCurve GetCurve(uint pIndex)
        {
            return this.m_oCurves[(int)pIndex];
        }
    }
}
