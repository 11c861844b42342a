namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU

using System.Collections.Generic;

using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
#endif

    public class PRCTopoWireEdge : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public APRCCurve Curve { get; private set; }

        public bool CurveTrimInterval { get; private set; }

        public double IntervalMin { get; private set; }

        public double IntervalMax { get; private set; }

        public PRCTopoWireEdge()
            : base(0x91, true)
        {
            
        }

        internal static PRCTopoWireEdge Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger();
                if (0x91 != type)
                {
                    return null;
                }
            }

            prcReader.Indent("TopoWireEdge");

            PRCTopoWireEdge oWireEdge = new PRCTopoWireEdge();
            oWireEdge.BaseTopology = PRCBaseTopology.Read(prcReader);
            oWireEdge.Curve = PRCPtrCurve.Read(prcReader, pContext).GetCurve(pContext);
            oWireEdge.CurveTrimInterval = prcReader.ReadBoolean("CurveTrimInterval");
            if (oWireEdge.CurveTrimInterval)
            {
                oWireEdge.IntervalMin = prcReader.ReadDouble("IntervalMin");
                oWireEdge.IntervalMax = prcReader.ReadDouble("IntervalMax");
            }

            prcReader.Dedent("TopoWireEdge");

            return oWireEdge;
        }

        internal List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            if (this.Curve == null)
            {
                return new List<BBVector3>();
            }

            if (this.CurveTrimInterval)
            {
                return this.Curve.GetPointsAdaptive(pTolerance, pMinimumEdgeLength, this.IntervalMin, this.IntervalMax);
            }
            else
            {
                return this.Curve.GetPointsAdaptive(pTolerance, pMinimumEdgeLength);
            }
        }

        internal BBVector3 GetPoint(double pParameter)
        {
            if (this.Curve == null)
            {
                return BBVector3.Zero;
            }

            return this.Curve.GetPoint(pParameter);
        }

        internal BBVector3 GetStartPoint()
        {
            if (this.Curve == null)
            {
                return BBVector3.Zero;
            }
            if (this.CurveTrimInterval)
            {
                return this.Curve.GetPoint(this.IntervalMin);
            }
            return this.Curve.GetStartPoint();
        }

        internal BBVector3 GetEndPoint()
        {
            if (this.Curve == null)
            {
                return BBVector3.Zero;
            }
            if (this.CurveTrimInterval)
            {
                return this.Curve.GetPoint(this.IntervalMax);
            }
            return this.Curve.GetEndPoint();
        }
    }
}
