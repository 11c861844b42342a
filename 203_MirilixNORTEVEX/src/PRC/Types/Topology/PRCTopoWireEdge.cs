using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.PRC.Types.Topology {
    public class PRCTopoWireEdge : APRCTopo {
        public PRCBaseTopology BaseTopology { get; private set; }
        /// <summary>
        /// Base 3d curve that defines the edge.
        /// </summary>
        public APRCCurve Curve { get; private set; }
        /// <summary>
        /// Defines whether a sub-part or the entire underlying curve are considered.
        /// </summary>
        public bool CurveTrimInterval { get; private set; }
        public double IntervalMin { get; private set; }
        public double IntervalMax { get; private set; }
        public PRCTopoWireEdge()
            : base(145u, true) {
        }
        /// <summary>
        /// Will parse a PRC file and create a PRCTopoWireEdge out of it.
        /// </summary>
        /// <param name="pReader">Reader object .</param>
        /// <param name="pContext">PRC context</param>
        /// <param name="bReadType">Should read the type or not</param>
        internal static PRCTopoWireEdge Read(PRCReader pReader, PRCTopoContext pContext, bool bReadType = true) {
            if (bReadType &&
                pReader.ReadUnsignedInteger() != 145u)
                return null;

            pReader.Indent("TopoWireEdge");
            PRCTopoWireEdge pPTWEB = new PRCTopoWireEdge();

            pPTWEB.BaseTopology = PRCBaseTopology.Read(pReader);
            // The curve pointer is resolved at once against the context, so the referenced curve
            // has to be resolvable at this point in the read.
            pPTWEB.Curve = PRCPtrCurve.Read(pReader, pContext).Resolve(pContext);
            pPTWEB.CurveTrimInterval = pReader.ReadBoolean("CurveTrimInterval");
            // IntervalMin and IntervalMax are only read and meaningful when CurveTrimInterval is
            // true; otherwise both stay 0.
            if (pPTWEB.CurveTrimInterval) {
                pPTWEB.IntervalMin = pReader.ReadDouble("IntervalMin");
                pPTWEB.IntervalMax = pReader.ReadDouble("IntervalMax");
            }

            pReader.Dedent("TopoWireEdge");

            return pPTWEB;
        }
        /// <summary>
        /// Without a curve this returns an empty list; otherwise it samples adaptively, limited to
        /// [IntervalMin, IntervalMax] when the edge is trimmed.
        /// </summary>
        internal List<Mirilix.Core.Utilities.BBVector3> GetPoints(double pTolerance, double pAngle) {
            if (this.Curve == null)
                return new List<Mirilix.Core.Utilities.BBVector3>(0);
            if (this.CurveTrimInterval)
                return this.Curve.GetPointsAdaptive(pTolerance, pAngle, this.IntervalMin, this.IntervalMax);
            return this.Curve.GetPointsAdaptive(pTolerance, pAngle);
        }

        /// <summary>
        /// The point getters return the origin (0,0,0) when there is no curve, so a missing curve
        /// cannot be told apart from a point at the origin.
        /// </summary>
        internal Mirilix.Core.Utilities.BBVector3 GetPoint(double pParameter) {
            if (this.Curve == null)
                return new Mirilix.Core.Utilities.BBVector3(0, 0, 0);
            return this.Curve.GetPoint(pParameter);
        }
        internal Mirilix.Core.Utilities.BBVector3 GetStartPoint() {
            if (this.Curve == null)
                return new Mirilix.Core.Utilities.BBVector3(0, 0, 0);
            // Uses IntervalMin when the edge is trimmed, otherwise the curve's own start.
            if (this.CurveTrimInterval)
                return this.Curve.GetPoint(this.IntervalMin);
            return this.Curve.GetStartPoint();
        }
        internal Mirilix.Core.Utilities.BBVector3 GetEndPoint() {
            if (this.Curve == null)
                return new Mirilix.Core.Utilities.BBVector3(0, 0, 0);
            if (this.CurveTrimInterval)
                return this.Curve.GetPoint(this.IntervalMax);
            return this.Curve.GetEndPoint();
        }
    }
}
