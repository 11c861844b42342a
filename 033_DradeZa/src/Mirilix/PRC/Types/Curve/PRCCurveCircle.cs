/*
 * Models a PRC circle of a given radius centred at the origin of the XY plane, optionally placed
 * by a transformation. Read loads the shared curve header, the optional transformation with its
 * precomputed inverse, a parameterization and the radius. The parameterization maps curve
 * parameters to an angle, and points and unit tangents are computed from that angle. Parameterize
 * runs the same mapping backwards, and adaptive sampling runs the base-class subdivision over the
 * parameterization's range.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.Misc;
using Mirilix.PRC.Content.Data;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Curve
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

        internal static PRCCurveCircle Read(PRCReader reader, bool readType = true)
        {
            if (readType)
            {
                var type = reader.ReadUnsignedInteger("crv circle type");
                if (type != 14)
                    return null;
            }

            reader.Indent("CurveCircle");
            
            PRCCurveCircle circle = new PRCCurveCircle();
            circle.ReadBase(reader);
            circle.HasTransform = reader.ReadBoolean("hastransform");
            if (circle.HasTransform)
            {
                circle.Transformation = PRCTransformation.Read(reader,false);
                // The inverse is computed once here because Parameterize needs it on every call.
                // Without a transform, both properties stay null, so each use checks HasTransform
                // first.
                circle.InverseTransformation = circle.Transformation.Invert();
            }
            circle.Parameterization = PRCParameterization.Read(reader);
            circle.Radius = reader.ReadDouble("Radius");

            reader.Dedent("CurveCircle");
            return circle;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curvecircle.getderivative");
        }

        internal override PRCVector3d GetPoint(double pParam)
        {
            var t = Parameterization.ToCurveParameter(pParam);
            PRCVector3d xaxis = new PRCVector3d(Radius,0,0);
            PRCVector3d yaxis = new PRCVector3d(0,Radius,0);
            // Example: with Radius 2 and an angle of π/2, the point is (0, 2, 0) before any
            // transformation.
            PRCVector3d p = Math.Cos(t)*xaxis + Math.Sin(t)*yaxis;
            if (HasTransform)
                return Transformation.TransformVector(p);
            else
                return p;

        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Color4 pColor)
        {
            throw new NotImplementedException("curvecircle.buildpart color");
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
           throw new NotImplementedException("curvecircle.buildpart with interval");
        }

        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return base.GetPointsAdaptive(pTolerance, pMinimumEdgeLength, Parameterization.MinValue, Parameterization.MaxValue);
        }

        internal override PRCVector3d GetStartPoint()
        {
            return GetPoint(Parameterization.MinValue);
        }

        internal override PRCVector3d GetEndPoint()
        {
            return GetPoint(Parameterization.MaxValue);
        }
        internal override PRCVector3d GetTangent(double pParam)
        {
                var t = Parameterization.ToCurveParameter(pParam);
                PRCVector3d p = new PRCVector3d(-Math.Sin(t), Math.Cos(t), 0);
                if (HasTransform)
                    p = Transformation.RotateVector(p);
                p.Normalize();
                return p;

        }
        internal override double GetRange()
        {
            return Parameterization.MaxValue - Parameterization.MinValue;
        }
        internal override double Parameterize(PRCVector3d pPoint)
        {
            // The point is brought back into the circle's local frame and normalized, so its
            // distance from the centre does not affect the angle.
            var p = HasTransform ? InverseTransformation.TransformVector(pPoint) : pPoint;
            p.Normalize();
            // Acos alone gives angles from 0 to π, so points below the X axis are mirrored into π
            // to 2π. Example: (0, -R, 0) normalizes to (0, -1, 0), acos gives π/2, and the Y test
            // turns it into 3π/2.
            var t = Math.Acos(p.X);
            if (p.Y < 0)
                t = 2 * Math.PI - t;
            return Parameterization.FromCurveParameter(t);
        }
    }
}
