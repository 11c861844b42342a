/*
 * Models a circular arc or a full circle as a compressed curve, storing start and end points, a
 * center, a normal and a sweep angle and deriving points, length and tangents from them. Each
 * factory, constructor and clone, and Read whenever start and end data are present, sets Radius,
 * Normal and m_dAngle first and then calls __InitializeProperties, which derives the end
 * correction that __GetPoint relies on. __GetPoints hands __GetPoint and __ShouldSubDiv to an
 * adaptive evaluator over the parameter range 0 to 1, so polyline density follows m_dTolerance.
 * Moving an endpoint through the base class reruns the angle and correction via OnSetStartPoint
 * and OnSetEndPoint.
 */
using System;
using System.Collections.Generic;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCCompressedCircle : APRCCompressedCurve
    {
        public static double Spacing = 0.0966643893412244;

        /// <summary>
        /// Sweep angle in radians as returned by __GetAngle: 2π for a full circle, π for other
        /// particular circles, otherwise the angle between the radial directions, or 2π minus it
        /// for large arcs.
        /// </summary>
        private Double m_dAngle;
        /// <summary>
        /// Correction added in proportion to the parameter by __GetPoint: none of it at t = 0 and
        /// all of it at t = 1, where it cancels the gap between the rotated radius and the stored
        /// End, so sampling ends exactly on End.
        /// </summary>
        private PRCVector3d m_vEndOffset;
        /// <summary>
        /// Compared against a squared distance in __ShouldSubDiv, so there it acts in squared
        /// length units; it is also handed to the adaptive evaluator.
        /// </summary>
        private Double m_dTolerance;
        private Boolean m_bIsParticularCircle;
        private Boolean m_bIsFullCircle;
        private PRCVector3d m_vCenter;
        /// <summary>
        /// __GetPoint and __InitializeProperties rotate about -Normal, so the factories and the
        /// full-circle Read path store the negated input normal and the rotation axis equals the
        /// normal the caller gave.
        /// </summary>
        private PRCVector3d m_vNormal;
        /// <summary>
        /// Set only for particular circles that are not full; Read derives Normal and Center from
        /// it and the clones carry it along.
        /// </summary>
        private PRCVector3d? m_vMiddlePoint;
        /// <summary>
        /// Radial vector from Center to Start that __GetPoint rotates, so it has to be refreshed
        /// whenever Start or Center changes.
        /// </summary>
        private PRCVector3d m_vRadius;
        /// <summary>
        /// True for arcs spanning more than π; it flips both the sign of the derived normal and the
        /// angle to 2π minus the unsigned angle.
        /// </summary>
        private Boolean m_bLargeAngle;
        public Boolean IsParticularCircle { get { return m_bIsParticularCircle; } private set { m_bIsParticularCircle = value; } }

        public Boolean IsFullCircle { get { return m_bIsFullCircle; } private set { m_bIsFullCircle = value; } }

        public PRCVector3d Center { get { return m_vCenter; } private set { m_vCenter = value; } }

        public PRCVector3d Normal { get { return m_vNormal; } private set { m_vNormal = value; } }

        public PRCVector3d? MiddlePoint { get { return m_vMiddlePoint; } private set { m_vMiddlePoint = value; } }

        public PRCVector3d Radius { get { return m_vRadius; } private set { m_vRadius = value; } }

        public Boolean LargeAngle { get { return m_bLargeAngle; } private set { m_bLargeAngle = value; } }

        public static PRCCompressedCircle CreateFullCircle(PRCVector3d pCenter, PRCVector3d pRadius, PRCVector3d pNormal, Double pTolerance)
        {
            PRCCompressedCircle oCompressedCircle = new PRCCompressedCircle();

            oCompressedCircle.IsParticularCircle = true;

            oCompressedCircle.IsFullCircle = true;
            // Start and End coincide at Center + pRadius; the 2π angle, not the endpoints, makes
            // the curve go all the way round.
            oCompressedCircle.m_oStartEndData = new PRCStartEndData(pCenter + pRadius, pCenter + pRadius);
            oCompressedCircle.Center = pCenter;
            oCompressedCircle.LargeAngle = false;
            oCompressedCircle.Normal = -pNormal;
            oCompressedCircle.OrientationWithSurface = true;
            oCompressedCircle.Radius = oCompressedCircle.m_oStartEndData.Start - oCompressedCircle.Center;
            oCompressedCircle.m_dTolerance = pTolerance;
            oCompressedCircle.m_dAngle = oCompressedCircle.__GetAngle();
            oCompressedCircle.__InitializeProperties();

            return oCompressedCircle;
        }

        /// <summary>
        /// The angle is fixed at π by __GetAngle whatever the positions of pStart and pEnd, so
        /// callers must pass the two ends of a half turn.
        /// </summary>
        public static PRCCompressedCircle CreateHalfCircle(PRCVector3d pCenter, PRCVector3d pStart, PRCVector3d pEnd, PRCVector3d pNormal, PRCVector3d pMiddlePoint, Double pTolerance)
        {
            PRCCompressedCircle oCompressedCircle = new PRCCompressedCircle();

            oCompressedCircle.IsParticularCircle = true;
            oCompressedCircle.IsFullCircle = false;
            oCompressedCircle.m_oStartEndData = new PRCStartEndData(pStart, pEnd);
            oCompressedCircle.Center = pCenter;
            oCompressedCircle.LargeAngle = false;
            oCompressedCircle.Normal = -pNormal;
            oCompressedCircle.MiddlePoint = pMiddlePoint;
            oCompressedCircle.OrientationWithSurface = true;
            oCompressedCircle.Radius = pStart - pCenter;
            oCompressedCircle.m_dTolerance = pTolerance;
            oCompressedCircle.m_dAngle = oCompressedCircle.__GetAngle();
            oCompressedCircle.__InitializeProperties();

            return oCompressedCircle;
        }

        /// <summary>
        /// Derives the normal from the cross product of the unit radial directions; example with
        /// Center at the origin, Start (1,0,0), End (0,1,0): the cross is (0,0,1), so a small arc
        /// stores (0,0,-1) and rotates about (0,0,1) through π/2, while a large arc stores (0,0,1)
        /// and rotates about (0,0,-1) through 3π/2.
        /// </summary>
        public PRCCompressedCircle(PRCVector3d pCenter, PRCVector3d pStart, PRCVector3d pEnd, Boolean pLargeAngle, Double pTolerance) 
            : base(1)
        {
            this.IsParticularCircle = false;
            this.IsFullCircle = false;
            m_oStartEndData = new PRCStartEndData(pStart, pEnd);
            this.Center = pCenter;
            this.LargeAngle = pLargeAngle;

            PRCVector3d oStart = m_oStartEndData.Start - Center;
            oStart.Normalize();
            PRCVector3d oEnd = m_oStartEndData.End - Center;
            oEnd.Normalize();
            PRCVector3d oNormal = PRCVector3d.CrossProduct(oStart, oEnd);
            oNormal.Normalize();

            this.Normal = LargeAngle ? oNormal : -oNormal;
            this.OrientationWithSurface = true;
            this.Radius = m_oStartEndData.Start - this.Center;
            this.m_dTolerance = pTolerance;
            this.m_dAngle = this.__GetAngle();
            this.__InitializeProperties();
        }

        /// <summary>
        /// Stores pNormal without negation, unlike the factories, so the rotation axis in
        /// __GetPoint is -pNormal.
        /// </summary>
        public PRCCompressedCircle(PRCVector3d pCenter, PRCVector3d pNormal, PRCVector3d pStart, PRCVector3d pEnd, Boolean pLargeAngle, Double pTolerance)
            : base(1)
        {
            this.IsParticularCircle = false;
            this.IsFullCircle = false;
            m_oStartEndData = new PRCStartEndData(pStart, pEnd);
            this.Center = pCenter;
            this.LargeAngle = pLargeAngle;
            this.Normal = pNormal;
            this.OrientationWithSurface = true;
            this.Radius = m_oStartEndData.Start - this.Center;
            this.m_dTolerance = pTolerance;
            this.m_dAngle = this.__GetAngle();
            this.__InitializeProperties();
        }

        /// <summary>
        /// Leaves every field at its default; Read and the clones set start and end data, Center,
        /// Radius, Normal and m_dAngle and then call __InitializeProperties before the curve is
        /// sampled.
        /// </summary>
        public PRCCompressedCircle()
            : base(1)
        {
        }

        /// <summary>
        /// Fields are read in stream order, so the sequence of reads must not change; a mismatching
        /// type tag returns null before any indent, and for a closing element the start and end
        /// data come from oStartEnd, which may be null.
        /// </summary>
        internal static PRCCompressedCircle Read(PRCReader pReader, TopoBodyData pBodyData, Boolean pOrientationWithEdge, Boolean pIsClosingElement, Boolean pGeometry3dExists, Boolean pOrientationWithSurface, Boolean readType = true, PRCStartEndData oStartEnd = null)
        {
            if (readType && pReader.ReadCompressedEntityType("TypeCircle{" + 1 + "}") != 1)
                return null;

            pReader.Indent("CompressedCircle");

            PRCCompressedCircle oCircle = new PRCCompressedCircle();
            oCircle.m_dTolerance = pBodyData.Tolerance;
            oCircle.IsParticularCircle = pReader.ReadBoolean("IsParticularCircle");

            if (oCircle.IsParticularCircle)
            {
                oCircle.IsFullCircle = pReader.ReadBoolean("IsFullCircle");

                if (!pIsClosingElement)
                    oCircle.m_oStartEndData = PRCStartEndData.Read(pReader, pBodyData, pOrientationWithEdge, pGeometry3dExists);
                else
                    oCircle.m_oStartEndData = oStartEnd;

                if (oCircle.IsFullCircle)
                {
                    oCircle.Center = PRCCompressedPoint.Read(pReader, pBodyData.CompressedTolerance).Position;
                    // Negated to match the convention of CreateFullCircle.
                    oCircle.Normal = -PRCCompressedPoint.Read(pReader, pBodyData.CompressedTolerance).Position;
                }
                else
                {
                    oCircle.MiddlePoint = PRCCompressedPoint.Read(pReader, pBodyData.CompressedTolerance).Position;

                    if (oCircle.m_oStartEndData != null)
                    {
                        // The normal comes from the plane through Start, the middle point and End,
                        // negated as in the factories; Start and End of a half circle lie opposite
                        // each other, so their average is the center.
                        PRCVector3d oMiddleNormal = PRCVector3d.CrossProduct(oCircle.MiddlePoint.Value - oCircle.m_oStartEndData.Start, oCircle.m_oStartEndData.End - oCircle.m_oStartEndData.Start);
                        oMiddleNormal.Normalize();
                        oCircle.Normal = -oMiddleNormal;
                        oCircle.Center = (oCircle.m_oStartEndData.Start + oCircle.m_oStartEndData.End)*0.5;
                    }
                }
            }
            else
            {
                if (!pIsClosingElement)
                    oCircle.m_oStartEndData = PRCStartEndData.Read(pReader, pBodyData, pOrientationWithEdge, pGeometry3dExists);
                else
                    oCircle.m_oStartEndData = oStartEnd;

                oCircle.Center = PRCCompressedPoint.Read(pReader, pBodyData.CompressedTolerance).Position;
                // Read only for general arcs; particular circles keep LargeAngle false.
                oCircle.LargeAngle = pReader.ReadBoolean("Angle > PI");
                if (oCircle.m_oStartEndData != null)
                {
                    PRCVector3d oStart = oCircle.m_oStartEndData.Start - oCircle.Center;
                    oStart.Normalize();
                    PRCVector3d oEnd = oCircle.m_oStartEndData.End - oCircle.Center;
                    oEnd.Normalize();
                    PRCVector3d oNormal = PRCVector3d.CrossProduct(oStart, oEnd);
                    oNormal.Normalize();
                    oCircle.Normal = oCircle.LargeAngle ? oNormal : -oNormal;    
                }
                
            }

            oCircle.OrientationWithSurface = pOrientationWithSurface;

            // Without start and end data, Radius, the angle and the end correction stay at their
            // defaults and only a marker string is written to the reader.
            if (oCircle.m_oStartEndData != null)
            {
                oCircle.Radius = oCircle.m_oStartEndData.Start - oCircle.Center;
                oCircle.m_dAngle = oCircle.__GetAngle();
                oCircle.__InitializeProperties();
            }
            else
            {
                pReader.WriteString("!! something needs to be done here maybe");
            }
            pReader.Dedent("CompressedCircle");
            return oCircle;
        }

        /// <summary>
        /// Example: a half circle with Radius length 2 gives π × 2 ≈ 6.283; a general arc with
        /// radial directions at right angles and radius 1 gives 1.571, or 4.712 when LargeAngle is
        /// set.
        /// </summary>
        internal override Double GetLength()
        {
            Double dAngle = __GetAngle();

            if (this.IsParticularCircle)
                return dAngle * this.Radius.Length();

            PRCVector3d vStart = m_oStartEndData.Start - this.Center;
            Double dLength = vStart.Length();
            return dAngle * dLength;
        }

        internal Double __GetAngle()
        {
            // Particular checks come first, so particular circles ignore their endpoints here and
            // never reach the dot-product path.
            if (this.IsFullCircle)
                return Math.PI * 2;

            if (this.IsParticularCircle)
                return Math.PI;

            PRCVector3d oStart = this.m_oStartEndData.Start - this.Center;
            oStart.Normalize();
            PRCVector3d oEnd = this.m_oStartEndData.End - this.Center;
            oEnd.Normalize();

            Double radAngle = PRCVector3d.DotProduct(oStart, oEnd);
            // Rounding can push the dot product of two unit vectors slightly past ±1, where
            // Math.Acos returns NaN; clamping turns e.g. 1.0000000002 into 1 and an angle of 0.
            radAngle = radAngle < -1 ? -1 : radAngle;
            radAngle = radAngle > 1 ? 1 : radAngle;
            radAngle = Math.Acos(radAngle);
            // Example: radial directions at right angles give a dot of 0 and π/2, which becomes
            // 3π/2 for a large arc.
            radAngle = this.LargeAngle ? (Math.PI * 2 - radAngle) : radAngle;
            return radAngle;
        }

        /// <summary>
        /// Splits a span when the arc point at the mid parameter strays from the chord midpoint by
        /// more than the tolerance, or when the span covers over 2π/3 of angle; a full circle (2π)
        /// therefore splits 0–1 and 0–0.5 and ends with at least four segments, and a half circle
        /// with at least two.
        /// </summary>
        private Boolean __ShouldSubDiv(AAdaptiveEvaluator<Double>.NodePair pNodes, out AAdaptiveEvaluator<Double>.Node oEvaluation)
        {
            Double dMidT = (pNodes.A.Value.ParameterValue + pNodes.B.Value.ParameterValue) / 2;
            PRCVector3d oCircleMid = this.__GetPoint(dMidT);

            PRCVector3d vLerp = (pNodes.A.Value.Position + pNodes.B.Value.Position) / 2;

            Double dMidDif = (oCircleMid - vLerp).LengthSquared();

            if ((dMidDif > this.m_dTolerance) || (Math.Abs(pNodes.A.Value.ParameterValue * this.m_dAngle - pNodes.B.Value.ParameterValue * this.m_dAngle) > Math.PI * 2 / 3))
            {
                // The new node carries both the evaluated point and its parameter and is returned
                // through the out parameter.
                oEvaluation = new AAdaptiveEvaluator<double>.Node(oCircleMid, dMidT);
                return true;
            }

            oEvaluation = null;
            return false;
        }

        internal List<PRCVector3d> __GetPoints(Double pSpacing, Boolean pReverse = false)
        {
            List<PRCVector3d> oPoints;
            // An exact zero angle, e.g. a general arc whose start and end directions match, skips
            // adaptive sampling and yields just the two endpoints.
            if (this.m_dAngle == 0)
            {
                oPoints = new List<PRCVector3d>(2) { m_oStartEndData.Start, m_oStartEndData.End };
            }
            else
            {
                // The spacing argument is not used by this sampling; only the tolerance controls
                // density.
                AdaptiveCurveEvaluator oEvaluator = new AdaptiveCurveEvaluator(__GetPoint, 0, 1, this.m_dTolerance);
                oPoints = oEvaluator.EvaluateToPRCVectorList(__ShouldSubDiv);
            }
            // Reversal happens after sampling, so reversed output is the same polyline in opposite
            // order.
            if (pReverse)
                oPoints.Reverse();
            return oPoints;
        }

        /// <summary>
        /// Gets the point on the circle at value T min = 0 max = 1
        /// </summary>
        internal PRCVector3d __GetPoint(Double pValueOnCircle)
        {
            PRCVector3d oCircleMiddle = pValueOnCircle * this.m_vEndOffset;
            pValueOnCircle *= this.m_dAngle;

            // At t = 1 this equals End because m_vEndOffset was built from the same rotation of
            // Start - Center; example: a half circle at t = 0.5 rotates Radius by π/2 and adds
            // half the correction.
            return this.Center + PRCVector3d.TransformCoord(this.Radius, -this.Normal, pValueOnCircle) + oCircleMiddle;
        }

        internal List<PRCVector3d> __GetPointsForAreaCalc(Double pSpacing, Boolean pReverse = false)
        {
            // Because __GetPoints ignores its spacing argument, this returns the same points as
            // GetPoints for the same pReverse.
            List<PRCVector3d> oPoints = this.__GetPoints(this.m_dTolerance / 10 / pSpacing, pReverse);

            return oPoints;
        }

        internal override List<PRCVector3d> GetPoints(bool pReverse = false)
        {
            return __GetPoints(this.m_dTolerance / 2, pReverse);
        }

        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(PRCVector3d pNewStart)
        {
            // vDiff moves the old End onto pNewStart and the curve runs the other way; example:
            // End (1,0,0) and pNewStart (3,0,0) give vDiff (2,0,0), shifting Start, Center and
            // MiddlePoint by it, while negating the normal reverses the rotation axis.
            PRCVector3d vDiff = pNewStart - m_oStartEndData.End;

            PRCCompressedCircle oNewCircle = new PRCCompressedCircle();
            oNewCircle.m_oStartEndData = new PRCStartEndData(pNewStart, m_oStartEndData.Start + vDiff);
            oNewCircle.IsFullCircle = this.IsFullCircle;
            oNewCircle.IsParticularCircle = this.IsParticularCircle;
            oNewCircle.Center = this.Center + vDiff;
            oNewCircle.Normal = -this.Normal;
            oNewCircle.MiddlePoint = this.MiddlePoint.HasValue ? this.MiddlePoint + vDiff : null;
            oNewCircle.Radius = oNewCircle.m_oStartEndData.Start - oNewCircle.Center;
            oNewCircle.LargeAngle = this.LargeAngle;
            oNewCircle.m_dTolerance = this.m_dTolerance;
            oNewCircle.m_dAngle = this.m_dAngle;
            oNewCircle.__InitializeProperties();
            return oNewCircle;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            // Same swap of ends without translation; Radius is recomputed because the new start is
            // the old End.
            PRCCompressedCircle oNewCircle = new PRCCompressedCircle();
            oNewCircle.m_oStartEndData = new PRCStartEndData(this.m_oStartEndData.End, this.m_oStartEndData.Start);
            oNewCircle.IsFullCircle = this.IsFullCircle;
            oNewCircle.IsParticularCircle = this.IsParticularCircle;
            oNewCircle.Center = this.Center;
            oNewCircle.Normal = -this.Normal;
            oNewCircle.MiddlePoint = this.MiddlePoint.HasValue ? (PRCVector3d?)this.MiddlePoint.Value : null;
            oNewCircle.Radius = oNewCircle.m_oStartEndData.Start - oNewCircle.Center;
            oNewCircle.LargeAngle = this.LargeAngle;
            oNewCircle.m_dTolerance = this.m_dTolerance;
            oNewCircle.m_dAngle = this.m_dAngle;
            oNewCircle.__InitializeProperties();
            return oNewCircle;
        }

        internal override PRCVector3d GetEndTangent()
        {
            // Perpendicular to both the radial vector and Normal, so the direction flips whenever
            // Normal is negated, as the clones do.
            PRCVector3d oTangent = PRCVector3d.CrossProduct(this.m_oStartEndData.End - this.Center, this.Normal);
            oTangent.Normalize();
            return oTangent;
        }

        internal override PRCVector3d GetStartTangent()
        {
            PRCVector3d oTangent = PRCVector3d.CrossProduct(this.m_oStartEndData.Start - this.Center, this.Normal);
            oTangent.Normalize();
            return oTangent;
        }

        private void __InitializeProperties()
        {
            // Needs Center, Normal, m_dAngle and the start and end data already set; it uses Start
            // - Center, which matches Radius wherever Radius has just been refreshed.
            m_vEndOffset = m_oStartEndData.End - Center - PRCVector3d.TransformCoord(m_oStartEndData.Start - Center, -Normal, m_dAngle);
        }

        protected override void OnSetStartPoint()
        {
            // Start moved, so Radius is recomputed before the angle and correction that depend on
            // it.
            this.Radius = m_oStartEndData.Start - this.Center;
            this.m_dAngle = this.__GetAngle();
            __InitializeProperties();
        }

        protected override void OnSetEndPoint()
        {
            // Radius depends only on Start, so only the angle and correction are refreshed; for
            // particular circles the angle is fixed and the correction alone absorbs the move.
            this.m_dAngle = this.__GetAngle();
            __InitializeProperties();
        }

        public override string ToString()
        {
            // Copes with missing start and end data and with an unset MiddlePoint.
            return "Circle: " + (m_oStartEndData != null ? "Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">" : "") + " Center<" + Center.ToString() + ">" + (MiddlePoint.HasValue ? " Middle<" + MiddlePoint.Value.ToString() + ">" : "");
        }

        /// <summary>
        /// Pairs two linked-list nodes with their curve parameters; __ShouldSubDiv works with
        /// AAdaptiveEvaluator&lt;Double&gt;.NodePair instead of this type.
        /// </summary>
        internal class NodePair
        {
            public System.Collections.Generic.LinkedListNode<PRCVector3d> nodeA;
            public Double tA;
            public System.Collections.Generic.LinkedListNode<PRCVector3d> nodeB;
            public Double tB;

            public NodePair(LinkedListNode<PRCVector3d> pA, Double pTA, LinkedListNode<PRCVector3d> pB, Double pTB)
            {
                this.nodeA = pA;
                this.tA = pTA;
                this.nodeB = pB;
                this.tB = pTB;
            }
        }
    }
}
