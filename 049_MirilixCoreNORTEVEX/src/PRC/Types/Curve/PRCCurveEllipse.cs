/*
 * Reads an ellipse curve from a PRC stream and evaluates points on it. The ellipse is centred at
 * the local origin with semi-axes RadiusX along X and RadiusY along Y; Parameterization turns the
 * caller's parameter into the angle, and an optional transformation places the result in space.
 * Start, end and adaptive sampling all go through GetPoint over the parameterization's
 * MinValue..MaxValue interval.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCCurveEllipse : APRCCurve
    {
        public bool HasTransform { get; private set; }

        public PRCTransformation Transformation { get; private set; }

        public PRCTransformation InverseTransformation { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        public double RadiusX { get; private set; }

        public double RadiusY { get; private set; }

        public PRCCurveEllipse() : base(17)
        {
        }

        internal new static PRCCurveEllipse Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger("crv ellipse type");
                if (type != 17)
                {
                    return null;
                }
            }

            prcReader.Indent("CurveEllipse");

            var curve = new PRCCurveEllipse();

            curve.ReadBase(prcReader);
            // The transformation and its inverse are read only when this flag is set; otherwise
            // both stay null and GetPoint returns the local point.
            curve.HasTransform = prcReader.ReadBoolean("hastransform");

            if (curve.HasTransform)
            {
                curve.Transformation = PRCTransformation.Read(prcReader, false);
                // The inverse is computed once at read time, alongside the transformation.
                curve.InverseTransformation = curve.Transformation.Invert();
            }

            curve.Parameterization = PRCParameterization.Read(prcReader);
            // RadiusX is read before RadiusY to match the record layout; swapping them would
            // stretch the ellipse along the wrong axis.
            curve.RadiusX = prcReader.ReadDouble("RadiusX");
            curve.RadiusY = prcReader.ReadDouble("RadiusY");

            prcReader.Dedent("CurveEllipse");

            return curve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curveellipse.getderivative");
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            // Example: RadiusX 3, RadiusY 1 and an implicit angle of π/2 give 0·(3,0,0) +
            // 1·(0,1,0) = (0,1,0); at angle 0 the point is (3,0,0).
            var uImplicitParameter = this.Parameterization.EvaluateImplicitParameter(pParam);
            var uXAxis = new BBVector3(RadiusX, 0.0, 0.0);
            var uYAxis = new BBVector3(0.0, RadiusY, 0.0);
            var uTransformedPoint = Math.Cos(uImplicitParameter) * uXAxis + Math.Sin(uImplicitParameter) * uYAxis;
            if (this.HasTransform)
            {
                return this.Transformation.TransformVector(uTransformedPoint);
            }

            return uTransformedPoint;
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            // Samples the whole curve by delegating to the base overload with the
            // parameterization's full interval.
            return GetPointsAdaptive(pTolerance,
                                     pMinimumEdgeLength,
                                     Parameterization.MinValue,
                                     Parameterization.MaxValue);
        }

        internal override BBVector3 GetStartPoint()
        {
            return this.GetPoint(Parameterization.MinValue);
        }

        internal override BBVector3 GetEndPoint()
        {
            return this.GetPoint(Parameterization.MaxValue);
        }

        internal override BBVector3 GetTangent(double pParam)
        {
            throw new NotImplementedException("curveEllipse.getTangent");
        }

        internal override double GetRange()
        {
            // The range is measured in the caller's parameter, not in the implicit angle.
            return this.Parameterization.MaxValue - this.Parameterization.MinValue;
        }

        internal override double Parameterize(BBVector3 pPoint)
        {
            throw new NotImplementedException("curveEllipse.Parameterize");
        }
    }
}
