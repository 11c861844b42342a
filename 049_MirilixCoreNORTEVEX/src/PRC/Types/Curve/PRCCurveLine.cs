/*
 * Reads a straight-line curve from a PRC stream and evaluates it. The line is the local X axis,
 * where the implicit parameter from Parameterization is used directly as the X coordinate and an
 * optional transformation places it in space; GetPoint, the endpoint helpers and sampling all
 * build on that mapping.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCCurveLine : APRCCurve
    {
        public PRCTransformation Transform { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        public bool HasTransform { get; private set; }

        public PRCCurveLine() : base(22) { }

        internal new static PRCCurveLine Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger();
                if (type != 22)
                {
                    return null;
                }
            }

            prcReader.Indent("CurveLine");

            var curve = new PRCCurveLine();

            curve.ReadBase(prcReader);
            // Transform is read only when this flag is set and otherwise stays null, so GetPoint
            // and GetTangent check the flag first.
            curve.HasTransform = prcReader.ReadBoolean("hasTransform");
            if (curve.HasTransform)
            {
                curve.Transform = PRCTransformation.Read(prcReader, false);
            }

            curve.Parameterization = PRCParameterization.Read(prcReader);

            prcReader.Dedent("CurveLine");

            return curve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curveline.getderivative");
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            // Example: an implicit parameter of 2.5 gives the local point (2.5, 0, 0), which the
            // transformation then moves if present.
            var uImplicitParameter = this.Parameterization.EvaluateImplicitParameter(pParam);
            if (this.HasTransform)
            {
                return this.Transform.TransformVector(new BBVector3(uImplicitParameter, 0.0, 0.0));
            }

            return new BBVector3(uImplicitParameter, 0.0, 0.0);
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            // Two points describe a line exactly, so tolerance and minimum edge length are ignored
            // and only the endpoints of the interval are returned.
            return new List<BBVector3>(2) { this.GetStartPoint(), this.GetEndPoint() };
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength, double pIntervalMin, double pIntervalMax)
        {
            return new List<BBVector3>(2) { this.GetPoint(pIntervalMin), this.GetPoint(pIntervalMax) };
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
            // The tangent does not depend on pParam; only rotation is applied because a direction
            // must not be translated, and normalizing keeps it unit length.
            var uTangent = new BBVector3(1.0, 0.0, 0.0);
            if (this.HasTransform)
            {
                uTangent = this.Transform.RotateVector(uTangent);
            }

            uTangent.Normalize();
            return uTangent;
        }

        internal override double Parameterize(BBVector3 pPoint)
        {
            throw new NotImplementedException();
        }
    }
}
