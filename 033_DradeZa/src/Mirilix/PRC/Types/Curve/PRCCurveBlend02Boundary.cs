/*
 * Represents a PRC curve record with type code 12, bound to a blend surface and a bound surface,
 * together with its crossing points, error tolerances, base parameter and scale, and its two limit
 * points. Instances are built only through Read, which fills the properties in the exact order
 * they appear in the record. The topology context from the caller is passed on to the
 * surface-pointer reads. The constructor passes code 12 to the base class, and that matches the
 * code Read checks.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Curve
{
    public class PRCCurveBlend02Boundary : APRCCurve
    {
        public PRCSurfaceTransformation Transformation { get; private set; }
        public PRCParameterization Parameterization { get; private set; }
        public PRCPtrSurface Blend02Surface { get; private set; }
        public int Bound { get; private set; }
        public UInt32 NumberOfCrossingPoints { get; private set; }
        /// <summary>
        /// Holds NumberOfCrossingPoints entries, in stream order.
        /// </summary>
        public PRCVector3d[] CrossingPoints { get; private set; }
        public double ChordError { get; private set; }
        public double AngleError { get; private set; }
        public PRCPtrSurface BoundSurface { get; private set; }
        public bool BoundSurfaceSense { get; private set; }
        public bool IntersectionOrder { get; private set; }
        public bool IntersectionCurveSense { get; private set; }
        public double BaseParameter { get; private set; }
        public double BaseScale { get; private set; }
        public PRCVector3d StartingLimitPoint { get; private set; }
        public UInt32 StartingLimitType { get; private set; }
        public PRCVector3d EndingLimitPoint { get; private set; }
        public UInt32 EndingLimitType { get; private set; }

        public PRCCurveBlend02Boundary() : base(12)
        {
        }

        /// <summary>
        /// When readType is true, the leading type code is read first, and any code other than 12
        /// returns null without reading further. APRCCurve.Read passes false because it has already
        /// consumed the code. After that, the reads must follow the record layout, since each value
        /// is taken from the current stream position.
        /// </summary>
        internal static PRCCurveBlend02Boundary Read(PRCReader reader, PRCTopoContext context, bool readType = true)
        {
            if (readType)
            {
                var type = reader.ReadUnsignedInteger(null);
                if (type != 12)
                    return null;
            }

            PRCCurveBlend02Boundary rf = new PRCCurveBlend02Boundary();
            reader.Indent("CurveBlend02Boundary");
            rf.ReadBase(reader);
            rf.Transformation = PRCSurfaceTransformation.Read(reader, false);
            rf.Parameterization = PRCParameterization.Read(reader);
            // Both surface pointers are read with the same topology context that the caller passes
            // in.
            rf.Blend02Surface = PRCPtrSurface.Read(reader, context);
            rf.Bound = reader.ReadInteger("Bound");
            rf.NumberOfCrossingPoints = reader.ReadUnsignedInteger("NumberOfCrossingPoints");
            // Each crossing point is read as a bare vector with no label. With a count of zero the
            // loop reads nothing, and CrossingPoints becomes an empty array.
            var crossingPoints = new List<PRCVector3d>();
            for (long i = 0; i < rf.NumberOfCrossingPoints; ++i)
                crossingPoints.Add(PRCVector3d.Read(reader, null));
            rf.CrossingPoints = crossingPoints.ToArray();
            rf.ChordError = reader.ReadDouble("ChordError");
            rf.AngleError = reader.ReadDouble("AngleError");
            rf.BoundSurface = PRCPtrSurface.Read(reader, context);
            rf.BoundSurfaceSense = reader.ReadBoolean("BoundSurfaceSense");
            rf.IntersectionOrder = reader.ReadBoolean("IntersectionOrder");
            rf.IntersectionCurveSense = reader.ReadBoolean("IntersectionCurveSense");
            rf.BaseParameter = reader.ReadDouble("BaseParameter");
            rf.BaseScale = reader.ReadDouble("BaseScale");
            rf.StartingLimitPoint = PRCVector3d.Read(reader, "StartingLimitPoint");
            // The limit type values are stored as read; nothing here checks them.
            rf.StartingLimitType = reader.ReadUnsignedInteger("StartingLimitType");
            rf.EndingLimitPoint = PRCVector3d.Read(reader, "EndingLimitPoint");
            rf.EndingLimitType = reader.ReadUnsignedInteger("EndingLimitType");
            reader.Dedent("CurveBlend02Boundary");
            return rf;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException();
        }

        internal override PRCVector3d GetPoint(double pParam)
        {
            throw new NotImplementedException();
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Color4 pColor)
        {
            throw new NotImplementedException();
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
            throw new NotImplementedException();
        }

        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            throw new NotImplementedException();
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
