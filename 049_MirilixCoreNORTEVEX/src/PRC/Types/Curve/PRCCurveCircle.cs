/*
 * Reads a circle curve from a PRC stream and evaluates it. The circle lies in its local XY plane
 * around the origin with Radius; Parameterization maps the caller's parameter to an angle, and an
 * optional transformation places the circle in space. GetPoint, GetTangent and Parameterize all
 * branch on HasTransform, and the inverse computed once while reading lets Parameterize map world
 * points back to local space.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCCurveCircle : APRCCurve
    {
        public bool HasTransform { get; private set; }

        public PRCTransformation Transformation { get; private set; }

        public PRCTransformation InverseTransformation { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        public double Radius { get; private set; }

        public PRCCurveCircle() : base(14)
        {
        }

        internal new static PRCCurveCircle Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger("crv circle type");
                if (type != 14)
                {
                    return null;
                }
            }

            prcReader.Indent("CurveCircle");

            var curve = new PRCCurveCircle();

            curve.ReadBase(prcReader);
            // When this flag is false, Transformation and InverseTransformation stay null, so
            // every use of them must be guarded by it.
            curve.HasTransform = prcReader.ReadBoolean("hastransform");

            if (curve.HasTransform)
            {
                curve.Transformation = PRCTransformation.Read(prcReader, false);
                // Inverting once here avoids an inversion on every Parameterize call.
                curve.InverseTransformation = curve.Transformation.Invert();
            }

            curve.Parameterization = PRCParameterization.Read(prcReader);
            curve.Radius = prcReader.ReadDouble("Radius");

            prcReader.Dedent("CurveCircle");

            return curve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curvecircle.getderivative");
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            // Example: Radius 2 and an implicit angle of π/2 give cos·(2,0,0) + sin·(0,2,0) =
            // (0,2,0) before any transformation.
            var uImplicitParameter = this.Parameterization.EvaluateImplicitParameter(pParam);
            var xAxis = new BBVector3(this.Radius, 0.0, 0.0);
            var yAxis = new BBVector3(0.0, this.Radius, 0.0);
            var p = Math.Cos(uImplicitParameter) * xAxis + Math.Sin(uImplicitParameter) * yAxis;
            if (this.HasTransform)
            {
                return this.Transformation.TransformVector(p);
            }

            return p;
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return this.GetPointsAdaptive(pTolerance, pMinimumEdgeLength, this.Parameterization.MinValue, this.Parameterization.MaxValue);
        }

        internal override BBVector3 GetStartPoint()
        {
            return this.GetPoint(this.Parameterization.MinValue);
        }

        internal override BBVector3 GetEndPoint()
        {
            return this.GetPoint(this.Parameterization.MaxValue);
        }

        internal override BBVector3 GetTangent(double pParam)
        {
            var uImplicitParameter = this.Parameterization.EvaluateImplicitParameter(pParam);
            // The local direction of motion along (cos a, sin a) is (−sin a, cos a); only rotation
            // is applied because a direction must not be translated, and normalizing keeps it unit
            // length.
            var uTangent = new BBVector3(-Math.Sin(uImplicitParameter),
                                         Math.Cos(uImplicitParameter),
                                         0.0);
            if (this.HasTransform)
            {
                uTangent = Transformation.RotateVector(uTangent);
            }

            uTangent.Normalize();
            return uTangent;
        }

        internal override double GetRange()
        {
            return this.Parameterization.MaxValue - this.Parameterization.MinValue;
        }

        internal override double Parameterize(BBVector3 pPoint)
        {
            // Normalizing drops the radius, so only the direction from the centre matters; acos
            // returns 0..π and a negative Y selects the lower half. Example: (0,−3,0) becomes
            // (0,−1,0), acos(0) = π/2, and Y < 0 gives 3π/2, which EvaluateExplicitParameter maps
            // back to the caller's parameter.
            var uStuff = this.HasTransform ? this.InverseTransformation.TransformVector(pPoint) : pPoint;
            uStuff.Normalize();
            var uAngle = Math.Acos(uStuff.X);
            if (uStuff.Y < 0.0)
            {
                uAngle = 2.0 * Math.PI - uAngle;
            }

            return this.Parameterization.EvaluateExplicitParameter(uAngle);
        }
    }
}
