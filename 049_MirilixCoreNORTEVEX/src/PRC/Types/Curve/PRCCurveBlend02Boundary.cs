/*
 * Parses one blend-boundary curve record from a PRC stream into read-only properties. Read is the
 * only place these properties are filled: it checks the type code 12 unless the caller has already
 * consumed it, then reads the common base fields and every specific field in a fixed stream order
 * between Indent and Dedent. The geometric queries inherited from APRCCurve are overridden but
 * compute nothing here, so an instance carries parsed data only.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCCurveBlend02Boundary : APRCCurve
    {
        public PRCSurfaceTransformation Transformation { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// Blend02Surface and BoundSurface are kept as surface pointers read with the topology
        /// context, not as resolved surfaces.
        /// </summary>
        public PRCPtrSurface Blend02Surface { get; private set; }

        public int Bound { get; private set; }

        public uint NumberOfCrossingPoints { get; private set; }

        /// <summary>
        /// After Read, CrossingPoints always has NumberOfCrossingPoints entries; a count of zero
        /// gives an empty array, not null.
        /// </summary>
        public BBVector3[] CrossingPoints { get; private set; }

        public double ChordError { get; private set; }

        public double AngleError { get; private set; }

        public PRCPtrSurface BoundSurface { get; private set; }

        public bool BoundSurfaceSense { get; private set; }

        public bool IntersectionOrder { get; private set; }

        public bool IntersectionCurveSense { get; private set; }

        public double BaseParameter { get; private set; }

        public double BaseScale { get; private set; }

        public BBVector3 StartingLimitPoint { get; private set; }

        public uint StartingLimitType { get; private set; }

        public BBVector3 EndingLimitPoint { get; private set; }

        public uint EndingLimitType { get; private set; }

        /// <summary>
        /// 12 is the same type code that Read checks, so a parsed object's base type matches the
        /// record it came from.
        /// </summary>
        public PRCCurveBlend02Boundary() : base(12)
        {
        }

        internal static PRCCurveBlend02Boundary Read(
            PRCReader prcReader,
            PRCTopoContext pContext,
            bool pReadType = true)
        {
            // Pass pReadType false when the caller has already read the type code to choose this
            // class; otherwise it is read here, and any code other than 12 returns null after that
            // integer has been consumed.
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger();
                if (type != 12)
                {
                    return null;
                }
            }

            var curve = new PRCCurveBlend02Boundary();

            prcReader.Indent("CurveBlend02Boundary");

            // Each call consumes the next value from the stream, so the order of these reads must
            // match the record layout exactly; moving or dropping one misaligns every later field.
            curve.ReadBase(prcReader);
            curve.Transformation = PRCSurfaceTransformation.Read(prcReader, false);
            curve.Parameterization = PRCParameterization.Read(prcReader);
            curve.Blend02Surface = PRCPtrSurface.Read(prcReader, pContext);
            curve.Bound = prcReader.ReadInteger("Bound");
            curve.NumberOfCrossingPoints = prcReader.ReadUnsignedInteger("NumberOfCrossingPoints");
            // Crossing points here carry only a position, one 3D point each, unlike the
            // PRCCrossingPoint records used by intersection curves.
            var crossingPoints = new List<BBVector3>();
            for (uint u = 0; u < curve.NumberOfCrossingPoints; ++u)
            {
                crossingPoints.Add(prcReader.ReadPoint3D());
            }

            curve.CrossingPoints = crossingPoints.ToArray();

            curve.ChordError = prcReader.ReadDouble("ChordError");
            curve.AngleError = prcReader.ReadDouble("AngleError");
            curve.BoundSurface = PRCPtrSurface.Read(prcReader, pContext);
            curve.BoundSurfaceSense = prcReader.ReadBoolean("BoundSurfaceSense");
            curve.IntersectionOrder = prcReader.ReadBoolean("IntersectionOrder");
            curve.IntersectionCurveSense = prcReader.ReadBoolean("IntersectionCurveSense");
            curve.BaseParameter = prcReader.ReadDouble("BaseParameter");
            curve.BaseScale = prcReader.ReadDouble("BaseScale");
            curve.StartingLimitPoint = prcReader.ReadPoint3D("StartingLimitPoint");
            curve.StartingLimitType = prcReader.ReadUnsignedInteger("StartingLimitType");
            curve.EndingLimitPoint = prcReader.ReadPoint3D("EndingLimitPoint");
            curve.EndingLimitType = prcReader.ReadUnsignedInteger("EndingLimitType");

            prcReader.Dedent("CurveBlend02Boundary");

            return curve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException();
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            throw new NotImplementedException();
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            throw new NotImplementedException();
        }

        internal override BBVector3 GetStartPoint()
        {
            throw new NotImplementedException();
        }

        internal override BBVector3 GetEndPoint()
        {
            throw new NotImplementedException();
        }

        internal override BBVector3 GetTangent(double pParam)
        {
            throw new NotImplementedException();
        }

        internal override double Parameterize(BBVector3 pPoint)
        {
            throw new NotImplementedException();
        }
    }
}
