/*
 * Reads a polyline curve from a PRC stream and turns it into a renderable line part or a plain
 * list of its vertices. ReadCurvePolyLine fills the common curve fields through ReadBase. It then
 * reads a transformation, a parameterization, a point count and that many points, each with two or
 * three coordinates depending on Is3D. BuildPart and the point accessors work only from Points and
 * PointCount, so they assume the object came from ReadCurvePolyLine.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Surface;
using SlimDX;
using SlimDX.Direct3D9;
using System.Collections.Generic;

namespace Mirilix.PRC.Types.Curve
{
    public class PRCCurvePolyLine : APRCCurve
    {
        public PRCSurfaceTransformation Transformation { get; private set; }
        public PRCParameterization Parameterization { get; private set; }
        public uint PointCount { get; private set; }
        public PRCVector3d[] Points { get; private set; }

        /// <summary>
        /// Passes the CurvePolyLine type code to the base; the properties stay unset until
        /// ReadCurvePolyLine fills them.
        /// </summary>
        public PRCCurvePolyLine()
            : base((uint)PRCType.CurvePolyLine)
        {
            ;
        }

        internal static PRCCurvePolyLine ReadCurvePolyLine(PRCReader prcReader, bool readType = true)
        {
            // When readType is true the type tag is consumed and checked, and a mismatch returns
            // null with the tag already read; callers that have read the tag themselves pass
            // false.
            if (readType && prcReader.ReadUnsignedInteger() != (uint)PRCType.CurvePolyLine)
                return null;

            prcReader.Indent("CurvePolyLine");

            PRCCurvePolyLine curvePolyLine = new PRCCurvePolyLine();

            curvePolyLine.ReadBase(prcReader);

            // Is3D, as it stands after ReadBase, picks the layout: the transformation's own type
            // tag is read only for a 2D curve.
            curvePolyLine.Transformation = PRCSurfaceTransformation.ReadSurfaceTransformation(prcReader, readType: !curvePolyLine.Is3D);
            curvePolyLine.Parameterization = PRCParameterization.ReadParameterization(prcReader);
            curvePolyLine.PointCount = prcReader.ReadUnsignedInteger("PointCount");

            // grow with the data actually read rather than preallocating from the stored count
            List<PRCVector3d> points = new List<PRCVector3d>();
            for (long i = 0; i < curvePolyLine.PointCount; i++)
            {
                if (curvePolyLine.Is3D)
                    points.Add(PRCVector3d.Read(prcReader, "Points[" + i + "]"));
                else
                {
                    // A 2D point stores only X and Y; Z keeps whatever the parameterless
                    // constructor gives it.
                    PRCVector3d point = new PRCVector3d();
                    point.X = prcReader.ReadDouble("Points[" + i + "].X");
                    point.Y = prcReader.ReadDouble("Points[" + i + "].Y");
                    points.Add(point);
                }
            }
            // The loop adds one point per count, so Points.Length equals PointCount after a
            // complete read.
            curvePolyLine.Points = points.ToArray();

            prcReader.Dedent("CurvePolyLine");
            return curvePolyLine;
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, SlimDX.Color4 pColor)
        {
            // Each point is narrowed from double to float for the Direct3D vertex and paired with
            // the single colour, then all are drawn as one line part with an identity matrix, both
            // faces visible and depth testing on.
            PositionColored[] polylinePoints = new PositionColored[PointCount];
            for (int i = 0; i < PointCount; i++)
                polylinePoints[i] = new PositionColored(new Vector3((float)Points[i].X, (float)Points[i].Y, (float)Points[i].Z), pColor);
            return new Part3DLines(pDevice, pAnnotation3D, "polylines", polylinePoints, Matrix.Identity, ModelVisible.FrontAndBack, depthTestEnabled: true);
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
            throw new System.NotImplementedException("curvepolyline.buildpart intervals");
        }


        internal override PRCVector3d GetPoint(double pParam)
        {
            throw new System.NotImplementedException("curvepolyline.getpoint");
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new System.NotImplementedException("curvepolyline.getderivative");
        }

        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            // Returns a fresh list holding the stored vertices; tolerance and minimum edge length
            // play no part, and changing the list leaves Points as it is.
            List<PRCVector3d> retval = new List<PRCVector3d>(Points);
            return retval;
        }

        internal override List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength, double pIntervalMin, double pIntervalMax)
        {
            // The interval bounds are not used either, so the full vertex list comes back.
            List<PRCVector3d> retval = new List<PRCVector3d>(Points);
            return retval;
        }

        internal override PRCVector3d GetStartPoint()
        {
            // An empty Points array makes this throw IndexOutOfRangeException.
            return Points[0];
        }

        internal override PRCVector3d GetEndPoint()
        {
            // With PointCount 0 the unsigned subtraction wraps to UInt32.MaxValue, so this also
            // throws rather than returning a point.
            return Points[PointCount - 1];
        }


        internal override PRCVector3d GetTangent(double pParam)
        {
            throw new System.NotImplementedException();
        }

        internal override double Parameterize(PRCVector3d pPoint)
        {
            throw new System.NotImplementedException();
        }
    }
}
