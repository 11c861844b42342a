/*
 * Reads a PRC curve defined as the intersection of two surfaces from a PRC stream, and evaluates
 * points on it numerically. Read fills the properties in stream order and keeps the topology
 * context, whose Tolerance GetPoint later needs. GetPoint converts the parameter and picks the two
 * stored crossing points around it. It interpolates along their chord, then refines the estimate
 * for at most eight rounds by projecting onto each surface in turn and stepping along the cross
 * product of their normals.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Misc;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using SlimDX;
using SlimDX.Direct3D9;
using System;
using System.Collections.Generic;
namespace Mirilix.PRC.Types.Curve
{
    public class PRCCurveIntersection : APRCCurve
    {
        /// <summary>
        /// Assigned only in Read; GetPoint reads its Tolerance, so an instance made with the public
        /// constructor alone has no context to evaluate with.
        /// </summary>
        private PRCTopoContext pContext;

        public PRCTransformation Transform { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        public APRCSurface Surface1 { get; private set; }

        public APRCSurface Surface2 { get; private set; }

        public bool Sense1 { get; private set; }

        public bool Sense2 { get; private set; }

        public bool SenseCross { get; private set; }

        public uint CrossingsCount { get; private set; }

        /// <summary>
        /// Holds CrossingsCount entries in stream order; GetPoint's scan stops at the first
        /// crossing whose Parameter exceeds t, so it relies on ascending parameters.
        /// </summary>
        public PRCCrossingPoint[] Crossings { get; private set; }

        public PRCVector3d StartLimit { get; private set; }

        public uint StartLimitType { get; private set; }

        public PRCVector3d EndLimit { get; private set; }

        public uint EndLimitType { get; private set; }

        public double ChordError { get; private set; }

        public double AngleError { get; private set; }

        public bool ParamRespected { get; private set; }

        /// <summary>
        /// Trace of the last GetPoint call, cleared at its start: each point of interest is added,
        /// then the point offset by 1e-5 along a tangent or normal, then the point again, forming
        /// short tick segments.
        /// </summary>
        private List<PRCVector3d> cachedpoints = new List<PRCVector3d>();

        public PRCCurveIntersection()
            : base(21)
        { }

        /// <summary>
        /// Parses the fields in the fixed stream order below, bracketed by Indent and Dedent. With
        /// bCheckType true the type tag is consumed first, and null is returned for any tag other
        /// than 21.
        /// </summary>
        internal static APRCCurve Read(PRCReader pReader, PRCTopoContext pContext, bool bCheckType = true)
        {
            if (bCheckType)
            {
                uint nextType = pReader.ReadUnsignedInteger(null);
                if (nextType != 21)
                    return null;
            }
            pReader.Indent("CurveIntersection");
            PRCCurveIntersection curve = new PRCCurveIntersection();
            curve.pContext = pContext;
            curve.ReadBase(pReader);

            if (pReader.ReadBoolean("Hastransformation"))
            {
                curve.Transform = PRCTransformation.Read(pReader, false);
            }

            curve.Parameterization = PRCParameterization.Read(pReader);

            // Both surfaces are stored as references and resolved through the context straight
            // away, so they must be resolvable when this curve is read.
            curve.Surface1 = (PRCPtrSurface.Read(pReader, pContext)).Dereference(pContext);
            curve.Surface2 = (PRCPtrSurface.Read(pReader, pContext)).Dereference(pContext);

            curve.Sense1 = pReader.ReadBoolean("Sense1");
            curve.Sense2 = pReader.ReadBoolean("Sense2");
            curve.SenseCross = pReader.ReadBoolean("SenseCross");

            curve.CrossingsCount = pReader.ReadUnsignedInteger("CrossingsCount");
            List<PRCCrossingPoint> crossings = new List<PRCCrossingPoint>();
            // Exactly CrossingsCount points follow; zero gives an empty array, for which GetPoint
            // returns StartLimit.
            for (uint i = 0; i < curve.CrossingsCount; i++)
            {
                crossings.Add(PRCCrossingPoint.Read(pReader));
            }
            curve.Crossings = crossings.ToArray();

            curve.StartLimit = PRCVector3d.Read(pReader, "StartLimit");
            curve.StartLimitType = pReader.ReadUnsignedInteger("StartLimitType");
            curve.EndLimit = PRCVector3d.Read(pReader, "EndLimit");
            curve.EndLimitType = pReader.ReadUnsignedInteger("EndLimitType");
            curve.ChordError = pReader.ReadDouble("ChordError");
            curve.AngleError = pReader.ReadDouble("AngleError");
            curve.ParamRespected = pReader.ReadBoolean("ParamRespected");

            pReader.Dedent("CurveIntersection");
            return curve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curveintersection.getderivative");
        }

        internal override PRCVector3d GetPoint(double pParam)
        {
            double t = Parameterization.ConvertControlPointToEvaluationPoint(pParam);
            this.cachedpoints.Clear();

            Mirilix.Util._3D.DoubleComparer comparer = new Mirilix.Util._3D.DoubleComparer(1e11f);

            int minIndex = 0;
            // A crossing matching t within the comparer is returned directly; otherwise minIndex
            // ends as the number of crossings scanned before the first one beyond t.
            for (int i = 0; i < this.CrossingsCount; i++)
            {
                PRCCrossingPoint cp = this.Crossings[i];
                if (comparer.Equals(cp.Parameter, t))
                {
                    return cp.Position;
                }
                if (t < cp.Parameter)
                {
                    break;
                }
                minIndex++;
            }

            // With fewer than two crossings there is no segment; otherwise minIndex is clamped so
            // that a t outside the stored span extrapolates from the first or last segment.
            if (this.Crossings.Length < 2)
            {
                return this.Crossings.Length == 1 ? this.Crossings[0].Position : this.StartLimit;
            }
            // Example: crossing parameters 0, 1, 2 and t = 1.5 give minIndex 2, the segment from
            // crossing 1 to 2; t = -1 gives 0, clamped to 1; t = 5 gives 3, clamped to 2.
            minIndex = Math.Max(1, Math.Min(minIndex, this.Crossings.Length - 1));
            PRCCrossingPoint previousCrossingLocal = this.Crossings[minIndex - 1];
            PRCCrossingPoint nextCrossingPoint = this.Crossings[minIndex];

            PRCVector3d chord = nextCrossingPoint.Position - previousCrossingLocal.Position;
            // Linear estimate along the chord: t = 1.5 between parameters 1 and 2 lands halfway
            // between their positions; outside the span the fraction drops below 0 or exceeds 1.
            PRCVector3d extrapPoint = previousCrossingLocal.Position + chord * (t - previousCrossingLocal.Parameter) / (nextCrossingPoint.Parameter - previousCrossingLocal.Parameter);
            PRCVector3d extrapTangent = previousCrossingLocal.Tangent;
            PRCVector3d p2 = previousCrossingLocal.Position;

            this.cachedpoints.Add(p2);
            this.cachedpoints.Add(p2);
            this.cachedpoints.Add(p2 + extrapTangent*1e-5);
            this.cachedpoints.Add(p2);

            // Squared because PointTest compares squared lengths.
            double tol = this.pContext.Tolerance * this.pContext.Tolerance;
            
            int counter = 0;
            // If no round passes PointTest, the last point projected onto Surface2 is returned.
            while (counter++ < 8)
            {
                // Step along the current tangent whose projection onto the chord equals that of
                // the offset from p2 to the fixed chord estimate; clamping to plus or minus
                // ChordError bounds each move.
                double deltaA = PRCVector3d.Dot(extrapPoint - p2, chord) / PRCVector3d.Dot(extrapTangent, chord);
                deltaA = Math.Max(Math.Min(deltaA, this.ChordError), -this.ChordError);

                PRCVector3d guessPoint = p2 + deltaA * extrapTangent;
                this.cachedpoints.Add(guessPoint);

                // The guess is projected onto Surface1 and that result onto Surface2; the Sense
                // flags flip the normals that set the next tangent.
                Mirilix.Util._3D.UVPair uv1 = this.Surface1.Parameterize(guessPoint);
                PRCVector3d sp1 = this.Surface1.GetPoint(uv1.U, uv1.V);
                this.cachedpoints.Add(sp1);
                PRCVector3d normal1 = this.Surface1.GetNormal(uv1.U, uv1.V);
                if (!this.Sense1)
                    normal1 = -normal1;
                this.cachedpoints.Add(sp1 + normal1 * 1e-5);
                this.cachedpoints.Add(sp1);

                Mirilix.Util._3D.UVPair uv2 = this.Surface2.Parameterize(sp1);
                PRCVector3d sp2 = this.Surface2.GetPoint(uv2.U, uv2.V);
                this.cachedpoints.Add(sp2);
                PRCVector3d normal2 = this.Surface2.GetNormal(uv2.U, uv2.V);
                if (!this.Sense2)
                    normal2 = -normal2;
                this.cachedpoints.Add(sp2 + normal2 * 1e-5);
                this.cachedpoints.Add(sp2);

                if (this.PointTest(guessPoint, sp1, sp2, tol))
                    return guessPoint;

                // two adjacent surfaces: take cross product
                p2 = sp2;
                // Perpendicular to both normals, so it runs along both surfaces at the new start
                // point sp2.
                extrapTangent = PRCVector3d.Cross(normal1, normal2);
                extrapTangent.Normalize();
                this.cachedpoints.Add(p2 + extrapTangent * 1e-5);
                this.cachedpoints.Add(p2);
            }

            this.cachedpoints.Add(p2);
            return p2;
        }

        /// <summary>
        /// True only when all three pairwise squared distances are below toleranceSquared; later
        /// checks run only if earlier ones pass.
        /// </summary>
        private bool PointTest(PRCVector3d point1, PRCVector3d point2, PRCVector3d point3, double toleranceSquared)
        {
            PRCVector3d v1 = point1 - point2;
            if (v1.LengthSquared() < toleranceSquared)
            {
                PRCVector3d v2 = point2 - point3;
                if (v2.LengthSquared() < toleranceSquared)
                {
                    PRCVector3d v3 = point1 - point3;
                    return v3.LengthSquared() < toleranceSquared;
                }
            }
            return false;
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Color4 pColor)
        {
            throw new NotImplementedException("curveintersection.buildpart color");
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
            throw new NotImplementedException("curveintersection.buildpart intervals");
        }

        /// <summary>
        /// Samples the whole range from Parameterization.MinValue to MaxValue through the base
        /// class.
        /// </summary>
        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return base.GetPointsAdaptive(pTolerance, pMinimumEdgeLength, this.Parameterization.MinValue, this.Parameterization.MaxValue);
        }

        internal override PRCVector3d GetStartPoint()
        {
            throw new NotImplementedException();
        }

        internal override PRCVector3d GetEndPoint()
        {
            throw new NotImplementedException();
        }

        internal override PRCVector3d GetTangent(double pParam)
        {
            throw new NotImplementedException();
        }

        internal override double Parameterize(PRCVector3d pPoint)
        {
            throw new NotImplementedException();
        }
    }
}
