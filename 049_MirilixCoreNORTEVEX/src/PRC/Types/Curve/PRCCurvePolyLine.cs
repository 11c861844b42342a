/*
 * Reads a PRC polyline curve, type 25, and answers curve queries from its stored vertices. Read
 * reads the base curve data, a transformation, a parameterisation, a point count and then the
 * points, three coordinates each when the curve is 3D and two when it is not. The adaptive
 * sampling overrides return the stored vertices unchanged. The start and end points are the first
 * and last vertex. The other evaluation overrides throw NotImplementedException.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCCurvePolyLine : APRCCurve
    {
        // Name: CurvePolyLine
        // Reference: Acrobat SDK 8.1 > PRC File Format Specifications > PRC File Format Class Definitions

        // base class: APRCCurve
        public Types.Surface.PRCSurfaceTransformation Transformation { get; private set; }

        public PRCParameterization Parameterization { get; private set; }
        public uint PointCount { get; private set; }
        public BBVector3[] Points { get; private set; }


        public PRCCurvePolyLine() : base(25u) { }

        /// <summary>
        /// With pReadType false the caller has already consumed the type word, and no check is
        /// made. With pReadType true a type other than 25 returns null.
        /// </summary>
        internal static PRCCurvePolyLine Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadUnsignedInteger() != 25u)
                return null;

            prcReader.Indent("CurvePolyLine");
            var retVal = new PRCCurvePolyLine();

            retVal.ReadBase(prcReader);

            // Is3D is read after ReadBase, and it decides both the flag passed to the
            // transformation reader and how many coordinates each point has.
            retVal.Transformation = Types.Surface.PRCSurfaceTransformation.Read(prcReader, !retVal.Is3D);
            retVal.Parameterization = PRCParameterization.Read(prcReader);

            retVal.PointCount = prcReader.ReadUnsignedInteger("PointCount");

            var points = new List<BBVector3>();
            for (int i = 0; i < retVal.PointCount; i++)
            {
                if (retVal.Is3D)
                {
                    points.Add(prcReader.ReadPoint3D("Points[" + i + "]"));
                }
                else
                {
                    // A 2D point sets only X and Y. Z stays at whatever value a new BBVector3 has.
                    var point = new BBVector3();
                    point.X = prcReader.ReadDouble("Points[" + i + "].X");
                    point.Y = prcReader.ReadDouble("Points[" + i + "].Y");
                    points.Add(point);
                }
            }
            retVal.Points = points.ToArray();
            prcReader.Dedent("CurvePolyLine");
            return retVal;
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            throw new NotImplementedException("curvepolyline.getpoint");
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curvepolyline.getderivative");
        }

        /// <summary>
        /// Tolerance and minimum edge length are ignored. The result is a fresh list holding every
        /// stored vertex in file order.
        /// </summary>
        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return new List<BBVector3>(Points);
        }

        /// <summary>
        /// The interval bounds are ignored as well, so this returns the whole polyline even when
        /// only part of the parameter range is asked for.
        /// </summary>
        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength, double pIntervalMin, double pIntervalMax)
        {
            return new List<BBVector3>(Points);
        }

        /// <summary>
        /// This and GetEndPoint both index the stored array directly and assume at least one point
        /// was read.
        /// </summary>
        internal override BBVector3 GetStartPoint()
        {
            return Points[0];
        }

        internal override BBVector3 GetEndPoint()
        {
            return Points[PointCount - 1];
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
