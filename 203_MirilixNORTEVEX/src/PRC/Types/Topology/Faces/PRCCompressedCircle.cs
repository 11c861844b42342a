using Mirilix.NORTEVEX.Meshing;
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// A compressed circle entity
    /// </summary>
    public class PRCCompressedCircle : APRCCompressedCurve
    {
        private double m_dAngle;
        private BBVector3 m_oMiddlePerpendicular;
        private double m_dTolerance;

        /// <summary>
        /// True if this is a particular circle, false if it is a portion of a circle
        /// </summary>
        public bool IsParticularCircle { get; private set; }

        /// <summary>
        /// True if this is a full circle (always true for particular circle)
        /// </summary>
        public bool IsFullCircle { get; private set; }

        /// <summary>
        /// The center of this circle
        /// </summary>
        public BBVector3 Center { get; private set; }

        /// <summary>
        /// The normal vector of this circle
        /// </summary>
        public BBVector3 Normal { get; private set; }

        /// <summary>
        /// The middle point if this is a particular circle, half circle, null otherwise
        /// </summary>
        public BBVector3? MiddlePoint { get; private set; }

        /// <summary>
        /// The radius vector from the center to the start
        /// </summary>
        public BBVector3 Radius { get; private set; }

        /// <summary>
        /// True if the angle is greater than or equal to PI
        /// </summary>
        public bool LargeAngle { get; private set; }


        /// <summary>
        /// Creates a full circle
        /// </summary>
        /// <param name="pCenter">The center of the circle</param>
        /// <param name="pRadius">The radius vector (relative to the center) of the circle</param>
        /// <param name="pNormal">The normal vector to the circle</param>
        /// <returns>The full circle</returns>
        public static PRCCompressedCircle CreateFullCircle(BBVector3 pCenter, BBVector3 pRadius, BBVector3 pNormal, double pTolerance)
        {
            PRCCompressedCircle toReturn = new PRCCompressedCircle() { IsParticularCircle = true, IsFullCircle = true, m_oStartEndData = new PRCStartEndData(pCenter + pRadius, pCenter + pRadius), Center = pCenter, LargeAngle = false, Normal = -pNormal, OrientationWithSurface = true };
            toReturn.Radius = toReturn.m_oStartEndData.Start - toReturn.Center;
            toReturn.m_dAngle = toReturn.GetAngle();
            toReturn.InitializeAfterCommonMembers(pTolerance);
            return toReturn;
        }

	/// <summary>
	/// Creates a half circle
	/// </summary>
	/// <param name="pCenter">The center of the circle</param>
	/// <param name="pStart">The start point of the half circle</param>
	/// <param name="pEnd">The end point of the half circle</param>
	/// <param name="pNormal">The normal vector to the circle</param>
	/// <param name="pMiddlePoint">The middle point of the half circle</param>
	/// <returns>The half PRCCompressedCircle</returns>
	public static PRCCompressedCircle CreateHalfCircle(BBVector3 pCenter, BBVector3 pStart, BBVector3 pEnd, BBVector3 pNormal, BBVector3 pMiddlePoint, double pTolerance)
        {
            PRCCompressedCircle toReturn = new PRCCompressedCircle() { IsParticularCircle = true, IsFullCircle = false, m_oStartEndData = new PRCStartEndData(pStart, pEnd), Center = pCenter, LargeAngle = false, Normal = -pNormal, MiddlePoint = pMiddlePoint, OrientationWithSurface = true };
            toReturn.Radius = pStart - pCenter;
            toReturn.m_dAngle = toReturn.GetAngle();
            toReturn.InitializeAfterCommonMembers(pTolerance);
            return toReturn;
        }


        /// <summary>
        /// Constructor for creating a new PRCCompressedCircle when reading (does not support particular circle)
        /// </summary>
        /// <param name="pCenter">The center of the circle</param>
        /// <param name="pStart">The start point of the circle portion</param>
        /// <param name="pEnd">The end point of the circle portion</param>
        /// <param name="pLargeAngle">True if the angle is greater than or equal to PI </param>
        /// <param name="pTolerance">The compression tolerance</param>
        public PRCCompressedCircle(BBVector3 pCenter, BBVector3 pStart, BBVector3 pEnd, bool pLargeAngle, double pTolerance) : base((uint)PRCCompressedCurveType.CircleCurveClosedIsDegenerated)
        {
            IsParticularCircle = false;
            IsFullCircle = false;
            m_oStartEndData = new PRCStartEndData(pStart, pEnd);
            Center = pCenter;

            LargeAngle = pLargeAngle;
            BBVector3 from = m_oStartEndData.Start - Center;
            from.Normalize();
            BBVector3 to = m_oStartEndData.End - Center;
            to.Normalize();
            BBVector3 cross = BBVector3.Cross(from, to);
            cross.Normalize();
            Normal = LargeAngle ? cross : -cross;
            OrientationWithSurface = true;

            Radius = m_oStartEndData.Start - Center;

            m_dAngle = GetAngle();
            InitializeAfterCommonMembers(pTolerance);
        }
        
        /// <summary>
        /// creates the compressed circle in a clone method
        /// </summary>
        /// <param name="pCenter"></param>
        /// <param name="pNormal"></param>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <param name="pLargeAngle"></param>
        /// <param name="pTolerance"></param>
        public PRCCompressedCircle(BBVector3 pCenter, BBVector3 pNormal, BBVector3 pStart, BBVector3 pEnd, bool pLargeAngle, double pTolerance) : base((uint)PRCCompressedCurveType.CircleCurveClosedIsDegenerated)
        {
            IsParticularCircle = false;
            IsFullCircle = false;
            m_oStartEndData = new PRCStartEndData(pStart, pEnd);
            Center = pCenter;

            LargeAngle = pLargeAngle;
            Normal = pNormal;
            OrientationWithSurface = true;

            Radius = m_oStartEndData.Start - Center;

            m_dAngle = GetAngle();
            InitializeAfterCommonMembers(pTolerance);
        }

        /// <summary>
        /// Base constructor for setting the type of the curve
        /// </summary>
        public PRCCompressedCircle() : base((uint)PRCCompressedCurveType.CircleCurveClosedIsDegenerated)
        {
        }

        internal static PRCCompressedCircle Read(PRCReader pReader, TopoBodyData pTopologyData, bool pHasStart, bool pUseLineMergeData, bool pHasEnd, bool pSense, bool pReadType = true, PRCStartEndData pLineMergeData = null)
        {
            if (pReadType && pReader.ReadCompressedEntityType("TypeCircle{" + (uint)PRCCompressedCurveType.CircleCurveClosedIsDegenerated + "}") != (uint)PRCCompressedCurveType.CircleCurveClosedIsDegenerated)
            {
                return null;
            }
            pReader.Indent("CompressedCircle");
            PRCCompressedCircle toReturn = new PRCCompressedCircle();
            toReturn.m_dTolerance = pTopologyData.Tolerance;
            toReturn.IsParticularCircle = pReader.ReadBoolean("IsParticularCircle");
            if (toReturn.IsParticularCircle)
            {
                toReturn.IsFullCircle = pReader.ReadBoolean("IsFullCircle");
                if (!pUseLineMergeData)
                {
                    toReturn.m_oStartEndData = PRCStartEndData.Read(pReader, pTopologyData, pHasStart, pHasEnd);
                }
                else
                {
                    toReturn.m_oStartEndData = pLineMergeData;
                }
                if (toReturn.IsFullCircle)
                {
                    toReturn.Center = PRCCompressedPoint.Read(pReader, pTopologyData.CompressedTolerance).Position;
                    toReturn.Normal = -PRCCompressedPoint.Read(pReader, pTopologyData.CompressedTolerance).Position;
                }
                else
                {
                    //points are stored in compressed tolerance, which can be inverted. I need some normals from values that are uncompressed, so I cannot use Center here
                    toReturn.MiddlePoint = PRCCompressedPoint.Read(pReader, pTopologyData.CompressedTolerance).Position;
                    //I know that cross of the differences of a perpendicular(from midpoint) and a collinear point(from start) to an uncompressed circle
                    //will generate a vector in the correct direction, in this case the inverse
                    if (toReturn.m_oStartEndData != null)
                    {
                        BBVector3 n = BBVector3.Cross(toReturn.MiddlePoint.Value - toReturn.m_oStartEndData.Start, toReturn.m_oStartEndData.End - toReturn.m_oStartEndData.Start);
                        n.Normalize();
                        toReturn.Normal = -n;
                        toReturn.Center = (toReturn.m_oStartEndData.Start + toReturn.m_oStartEndData.End) * 0.5;
                    }
                }
            }
            else
            {
                if (!pUseLineMergeData)
                {
                    toReturn.m_oStartEndData = PRCStartEndData.Read(pReader, pTopologyData, pHasStart, pHasEnd);
                }
                else
                {
                    toReturn.m_oStartEndData = pLineMergeData;
                }
                toReturn.Center = PRCCompressedPoint.Read(pReader, pTopologyData.CompressedTolerance).Position;
                toReturn.LargeAngle = pReader.ReadBoolean("Angle > PI");

                if (toReturn.m_oStartEndData != null)
                {
                    BBVector3 from = toReturn.m_oStartEndData.Start - toReturn.Center;
                    from.Normalize();
                    BBVector3 to = toReturn.m_oStartEndData.End - toReturn.Center;
                    to.Normalize();
                    BBVector3 cross = BBVector3.Cross(from, to);
                    cross.Normalize();
                    toReturn.Normal = toReturn.LargeAngle ? cross : -cross;
                }
            }
            toReturn.OrientationWithSurface = pSense;
            if (toReturn.m_oStartEndData != null)
            {
                toReturn.Radius = toReturn.m_oStartEndData.Start - toReturn.Center;
                toReturn.m_dAngle = toReturn.GetAngle();
                toReturn.InitializeAfterCommonMembers(pTopologyData.Tolerance);
            }
            else
            {
                pReader.WriteString("!! something needs to be done here maybe");
            }
            pReader.Dedent("CompressedCircle");
            return toReturn;
        }

        /// <summary>
        /// Gets the length of the circle
        /// </summary>
        /// <returns>The length of the circle or arc</returns>
        internal override double GetLength()
        {
            double angle = GetAngle();
            if (IsParticularCircle)
            {
                return angle * Radius.Length();
            }
            BBVector3 radius = m_oStartEndData.Start - Center;
            double r_length = radius.Length();
            //the radius vector is already in it's "Uncompressed" form
            return angle * r_length;
        }

        /// <summary>
        /// Gets the angle of this curve in radians
        /// </summary>
        /// <returns>The angle</returns>
        internal double GetAngle()
        {
            if (IsFullCircle)
            {
                return 2.0 * Math.PI;
            }
            if (IsParticularCircle)
            {
                return Math.PI;
            }
            BBVector3 from = m_oStartEndData.Start - Center;
            from.Normalize();
            BBVector3 to = m_oStartEndData.End - Center;
            to.Normalize();
            double dot = BBVector3.Dot(from, to);
            if (dot < -1.0f) dot = -1.0f;
            if (dot > 1.0f) dot = 1.0f;
            double angle = Math.Acos(dot);
            angle = LargeAngle ? 2.0 * Math.PI - angle : angle;
            return angle;
        }

        #region Slow Circle Points
        /// <summary>
        /// Recursive function to get all points from a circle that are reasonably close, does not adapt well to complex geometry
        /// </summary>
        /// <param name="pNodePair">The pair of nodes to compare with</param>
        /// <param name="pNewNode">the new node that would go between the two old nodes</param>
        /// <returns>true if the old nodes need to have a new node added</returns>
        private bool RecursedCircleEvaluationFunction(AAdaptiveEvaluator<double, BBVector3>.NodePair pNodePair, out AAdaptiveEvaluator<double, BBVector3>.Node pNewNode)
        {
            // Add a jog until it is good enough
            double t = (pNodePair.NodeA.Value.ParameterValue + pNodePair.NodeB.Value.ParameterValue) / 2.0;
            BBVector3 newEvaluation = EvaluateValue(t);
            BBVector3 eval_avg = (pNodePair.NodeA.Value.OutValue + pNodePair.NodeB.Value.OutValue) / 2.0;
            if ((newEvaluation - eval_avg).LengthSquared() > m_dTolerance || Math.Abs(pNodePair.NodeA.Value.ParameterValue * m_dAngle - pNodePair.NodeB.Value.ParameterValue * m_dAngle) > (2.0 * Math.PI / 3.0))
                //second part attempts to prevent the loss of compare when the angle becomes too thin
            {
                pNewNode = new AAdaptiveEvaluator<double, BBVector3>.Node(newEvaluation, t);
                return true;
            }
            pNewNode = null;
            return false;
        }

        /// <summary>
        /// Gets the points for a curve given a number of segments
        /// </summary>
        /// <param name="pSegments">The number of segments for the curve</param>
        /// <returns>The tessellated points</returns>
        internal List<BBVector3> GetPointsBadly(double pSegments, bool pReverse = false)
        {
            if (m_dAngle == 0)
            {
                List<BBVector3> toReturn = new List<BBVector3>(2) { m_oStartEndData.Start, m_oStartEndData.End };
                if (pReverse) toReturn.Reverse();
                return toReturn;
            }

            AdaptiveCurveEvaluator eval = new AdaptiveCurveEvaluator(this.EvaluateValue, 0, 1, m_dTolerance);

            List<BBVector3> points = eval.EvaluateToValueList(RecursedCircleEvaluationFunction);
            if (pReverse) points.Reverse();
            return points;
        }

        /// <summary>
        /// Evaluates the value of this point at t
        /// </summary>
        /// <param name="pT">The value of t on 0->1</param>
        /// <returns>The evaluation at t</returns>
        internal BBVector3 EvaluateValue(double pT)
        {
            BBVector3 movement = pT * m_oMiddlePerpendicular;
            pT *= m_dAngle;
            return Center + (BBVector3.RotatedAbout(Radius, -Normal, pT)) + movement;
        }

        #endregion

        /// <summary>
        /// Gets the points of this circle in an ordered list
        /// </summary>
        /// <returns>The points from start to end as an ordered list</returns>
        internal List<BBVector3> GetPointsFast(double pSegments, bool pReverse = false)
        {
            List<BBVector3> toReturn = GetPointsBadly(m_dTolerance / 10.0 / pSegments, pReverse);
            return toReturn;
        }

        internal override List<BBVector3> GetPoints(bool pReverse = false)
        {
            return GetPointsBadly(m_dTolerance / 2.0, pReverse);
        }

        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
        {
            BBVector3 new_to_end = pNewStart - m_oStartEndData.End;
            PRCCompressedCircle retVal = new PRCCompressedCircle();
            retVal.m_oStartEndData = new PRCStartEndData(pNewStart, m_oStartEndData.Start + new_to_end);
            retVal.IsFullCircle = IsFullCircle;
            retVal.IsParticularCircle = IsParticularCircle;
            retVal.Center = Center + new_to_end;
            retVal.Normal = -Normal;
            retVal.MiddlePoint = MiddlePoint != null ? new BBVector3?(MiddlePoint.Value + new_to_end) : null;
            retVal.Radius = retVal.m_oStartEndData.Start - retVal.Center;
            retVal.LargeAngle = LargeAngle;
            retVal.m_dTolerance = m_dTolerance;
            retVal.m_dAngle = m_dAngle;

            retVal.InitializeAfterCommonMembers(m_dTolerance);
            return retVal;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            PRCCompressedCircle retVal = new PRCCompressedCircle();
            retVal.m_oStartEndData = new PRCStartEndData(m_oStartEndData.End, m_oStartEndData.Start);
            retVal.IsFullCircle = IsFullCircle;
            retVal.IsParticularCircle = IsParticularCircle;
            retVal.Center = Center;
            retVal.Normal = -Normal;
            retVal.MiddlePoint = MiddlePoint != null ? new BBVector3?(MiddlePoint.Value) : null;
            retVal.Radius = retVal.m_oStartEndData.Start - retVal.Center;
            retVal.LargeAngle = LargeAngle;
            retVal.m_dTolerance = m_dTolerance;
            retVal.m_dAngle = m_dAngle;

            retVal.InitializeAfterCommonMembers(m_dTolerance);
            return retVal;
        }

        internal override BBVector3 GetEndTangent()
        {
            BBVector3 toReturn = BBVector3.Cross(m_oStartEndData.End - Center, Normal);
            toReturn.Normalize();
            return toReturn;
        }

        internal override BBVector3 GetStartTangent()
        {
            BBVector3 toReturn = BBVector3.Cross(m_oStartEndData.Start - Center, Normal);
            toReturn.Normalize();
            return toReturn;
        }

        private void InitializeAfterCommonMembers(double pTolerance)
        {
            m_dTolerance = pTolerance;

            m_oMiddlePerpendicular = m_oStartEndData.End - Center - BBVector3.RotatedAbout(m_oStartEndData.Start - Center, -Normal, m_dAngle);
        }


        public static double Spacing = 0.0966643893412244;


        protected override void OnSetStartPoint()
        {
            Radius = m_oStartEndData.Start - Center;
            m_dAngle = GetAngle();
            InitializeAfterCommonMembers(m_dTolerance);
        }

        protected override void OnSetEndPoint()
        {
            m_dAngle = GetAngle();
            InitializeAfterCommonMembers(m_dTolerance);
        }


        /// <summary>
        /// Overridden for debugging purposes, will print specific details about a circle
        /// </summary>
        /// <returns>Circle description</returns>
        public override string ToString()
        {
            string toReturn = "Circle: " + (m_oStartEndData != null ? "Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">" : "") + " Center<" + Center.ToString() + ">" + (MiddlePoint != null ? " Middle<" + MiddlePoint.Value.ToString() + ">" : "");
            return toReturn;
        }

        /// <summary>
        /// Helper class to remain more allocation friendly.  Constructing new instances could cause a massive churn in available memory for the GC
        /// </summary>
        internal class NodePair
        {
            public LinkedListNode<BBVector3> nodeA;
            public double tA;
            public LinkedListNode<BBVector3> nodeB;
            public double tB;

            public NodePair(LinkedListNode<BBVector3> pA, double pTA, LinkedListNode<BBVector3> pB, double pTB)
            {
                nodeA = pA;
                tA = pTA;
                nodeB = pB;
                tB = pTB;
            }
        }
    }
}
