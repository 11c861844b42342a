using Mirilix.NORTEVEX.PRC.Types.Misc;
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
    /// <summary>
    /// Defines an arc or a circle. This curve is centered at the origin and spans along the X (first) and Y (second) 
    /// axes.
    /// The parameter is the angle from the X axis, counter-clockwise about the normal.
    /// The actual circle can be translated and transformed from this reference frame to the current frame of the CAD by 
    /// the local transformation, which may or may not exist.
    /// </summary>
    public class PRCCurveCircle : APRCCurve
    {
        /// <summary>
        /// Indicates if the circle has a transformation to the 3D space.
        /// </summary>
        public bool HasTransform { get; private set; }

        /// <summary>
        /// Transformation from the local parametric space to the actual 3D space.
        /// </summary>
        public PRCTransformation Transformation { get; private set; }

        /// <summary>
        /// The inverse of the transformation.
        /// </summary>
        public PRCTransformation InverseTransformation { get; private set; }

        /// <summary>
        /// Defines the parameterization of this circle.
        /// </summary>
        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// The circle's radius
        /// </summary>
        public double Radius { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PRCCurveCircle() : base(PRCConstants.TYPE_CRV_CIRCLE)
        {
        }

        /// <summary>
        /// Statically deserializes a CurveCircle from the PRC writer to a new data structure.
        /// </summary>
        /// <param name="pReader">The reader object through which the data structure will be read.</param>
        /// <param name="pBlockType">Indicates if this call must read the type of the PRC structure in the reader.</param>
        /// <returns>The deserialized data structure.</returns>
        internal static PRCCurveCircle Read(PRCReader pReader, bool pBlockType = true)
        {
            // A mismatched type tag returns null without reading further; with pBlockType false
            // the tag check is skipped entirely.
            if (pBlockType && PRCConstants.TYPE_CRV_CIRCLE != pReader.ReadUnsignedInteger("crv circle type"))
                return null;

            pReader.Indent("CurveCircle");
            var crv = new PRCCurveCircle();
            crv.ReadBase(pReader);

            // Assignment inside the condition stores the flag and decides whether a transformation
            // follows in the stream; without the flag, Transformation and InverseTransformation
            // stay null.
            if (crv.HasTransform = pReader.ReadBoolean("hastransform"))
            {
                crv.Transformation = PRCTransformation.Read(pReader, pBlockType: false);
                // The inverse is computed once here so Parameterize can map world points back to
                // the local frame without inverting each call.
                crv.InverseTransformation = crv.Transformation.Invert();
            }

            crv.Parameterization = PRCParameterization.Read(pReader);
            crv.Radius = pReader.ReadDouble("Radius");

            pReader.Dedent("CurveCircle");

            return crv;
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            // The external parameter is mapped back to the local angle in radians before
            // evaluating cosine and sine.
            double paramInCRV = Parameterization.InverseInterval(pParam);
            BBVector3 X = new BBVector3(Radius, 0, 0);
            BBVector3 Y = new BBVector3(0, Radius, 0);
            // In the local frame the point lies in the XY plane at distance Radius; for example an
            // angle of pi/2 with radius 2 gives (0, 2, 0).
            BBVector3 point = Math.Cos(paramInCRV) * X + Math.Sin(paramInCRV) * Y;
            if (HasTransform)
            {
                return Transformation.TransformVector(point);
            }
            return point;
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return base.GetPointsAdaptive(pTolerance, pMinimumEdgeLength, Parameterization.MinValue, Parameterization.MaxValue);
        }

        internal override BBVector3 GetStartPoint()
        {
            return GetPoint(Parameterization.MinValue);
        }

        internal override BBVector3 GetEndPoint()
        {
            return GetPoint(Parameterization.MaxValue);
        }

        /// <summary>
        /// The local tangent is the derivative direction of (cos t, sin t, 0); only rotation is
        /// applied, since translation must not move a direction.
        /// </summary>
        internal override BBVector3 GetTangent(double pParam)
        {
            double param = Parameterization.InverseInterval(pParam);
            BBVector3 result = new BBVector3(-Math.Sin(param), Math.Cos(param), 0);
            if (HasTransform)
            {
                result = Transformation.RotateVector(result);
            }
            // Normalizing after rotation keeps the result unit length even if the transformation
            // scales.
            result.Normalize();
            return result;
        }

        internal override double GetRange()
        {
            return Parameterization.MaxValue - Parameterization.MinValue;
        }

        internal override double Parameterize(BBVector3 pPoint)
        {
            // A copy is made when there is no transformation so that Normalize below does not
            // alter the caller's point.
            BBVector3 localPoint = HasTransform
                ? InverseTransformation.TransformVector(pPoint)
                : new BBVector3(pPoint.X, pPoint.Y, pPoint.Z);
            // After normalizing, X is the cosine of the angle, which removes the radius; the
            // centre point gives a zero vector.
            localPoint.Normalize();

            // Acos covers only 0 to pi, so a negative Y is mapped to the lower half; for example Y
            // < 0 with X = 0 gives 3pi/2 instead of pi/2.
            double angle = Math.Acos(localPoint.X);
            if (localPoint.Y < 0)
                angle = 2 * Math.PI - angle;

            // The local angle is converted back to the external parameter range, the inverse of
            // the mapping in GetPoint.
            return Parameterization.Interval(angle);
        }
    }
}
