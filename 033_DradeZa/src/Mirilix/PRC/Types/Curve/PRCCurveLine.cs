/*
 * Reads a PRC straight line from a PRC stream; the line runs along the local x axis and may be
 * placed by a transformation. GetPoint turns the converted parameter into an x coordinate and
 * applies Transform only when HasTransform is set. The start, end and sampling methods all go
 * through GetPoint, while GetTangent returns the x direction, rotated when a transform is present.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Misc;
using DradeZa.PDFGraphics3D;
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using SlimDX;


namespace Mirilix.PRC.Types.Curve
{
    public class PRCCurveLine : APRCCurve
    {
        public PRCCurveLine()
            : base(22)
        { }

        public PRCTransformation Transform { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// When false, Transform stays null and evaluation skips it.
        /// </summary>
        public bool HasTransform { get; private set; }

        /// <summary>
        /// With bCheckType true the type tag is consumed and null is returned for any tag other
        /// than 22.
        /// </summary>
        internal static PRCCurveLine Read(PRCReader pReader, bool bCheckType = true)
        {
            if (bCheckType)
            {
                uint nextType = pReader.ReadUnsignedInteger(null);
                if (nextType != 22)
                    return null;
            }

            pReader.Indent("CurveLine");
            PRCCurveLine curve = new PRCCurveLine();
            curve.ReadBase(pReader);

            curve.HasTransform = pReader.ReadBoolean("hasTransform");
            if (curve.HasTransform)
            {
                curve.Transform = PRCTransformation.Read(pReader, false);
            }

            curve.Parameterization = PRCParameterization.Read(pReader);

            pReader.Dedent("CurveLine");
            return curve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curveline.getderivative");
        }

        /// <summary>
        /// Example: a converted t of 3 without a transform gives (3, 0, 0).
        /// </summary>
        internal override PRCVector3d GetPoint(double pParam)
        {
            double t = Parameterization.ConvertControlPointToEvaluationPoint(pParam);
            if (this.HasTransform)
            {
                return this.Transform.TransformVector(new PRCVector3d(t, 0, 0));
            }
            return new PRCVector3d(t, 0, 0);
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Color4 pColor)
        {
            throw new NotImplementedException("curveline.buildpart color");
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
            throw new NotImplementedException("curveline.buildpart intervals");
        }

        /// <summary>
        /// Returns only the two end points, with no interior samples; the tolerance and edge-length
        /// arguments are ignored.
        /// </summary>
        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return new List<PRCVector3d>(2) { this.GetStartPoint(), this.GetEndPoint() };
        }

        /// <summary>
        /// The interval bounds are treated as parameters and pass through GetPoint's conversion, as
        /// MinValue and MaxValue do for the end points.
        /// </summary>
        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength, double pIntervalMin, double pIntervalMax)
        {
            return new List<PRCVector3d>(2) { this.GetPoint(pIntervalMin), this.GetPoint(pIntervalMax) };
        }

        internal override PRCVector3d GetStartPoint()
        {
            return this.GetPoint(this.Parameterization.MinValue);
        }

        internal override PRCVector3d GetEndPoint()
        {
            return this.GetPoint(this.Parameterization.MaxValue);
        }

        /// <summary>
        /// The result does not depend on pParam; the x axis goes through RotateVector and is then
        /// normalized, so it has unit length.
        /// </summary>
        internal override PRCVector3d GetTangent(double pParam)
        {
            if (!this.HasTransform)
            {
                return new PRCVector3d(1, 0, 0);
            }
            PRCVector3d n = this.Transform.RotateVector(new PRCVector3d(1, 0, 0));
            n.Normalize();
            return n;
        }

        internal override double Parameterize(PRCVector3d pPoint)
        {
            throw new NotImplementedException();
        }
    }
}
