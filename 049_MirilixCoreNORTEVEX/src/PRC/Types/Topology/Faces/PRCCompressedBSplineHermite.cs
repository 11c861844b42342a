/*
 * Holds a Hermite-style spline curve as a PRCCurveNURBS and samples it into points on demand. Read
 * decodes the start and end data, then interior points stored as quantized deltas, then one
 * tangent per point, and builds the NURBS from them. The second constructor instead takes an edge
 * of an iso NURBS face. Reversed clones share the same NURBS and Points and only flip the Reversed
 * flag, so GetPoints reads the shared samples backward. Start and end always come from the stored
 * start and end data, never from the samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCCompressedBSplineHermite : APRCCompressedCurve
    {
        /// <summary>
        /// Number of control points used to approximate this spline.
        /// </summary>
        public uint NumberPoints { get; private set; }
        /// <summary>
        /// Data structure to store the nurbs representation prc can'T read.
        /// </summary>
        private Mirilix.Core.NORTEVEX.PRC.Types.Curve.PRCCurveNURBS m_oNurbsRepresentation;
        /// <summary>
        /// Copy from body data: tolerance used to calculate the necessary segments to approximate this compressed nurbs bezier.
        /// </summary>
        private double m_fTolerance;
        /// <summary>
        /// Copy from body data: minimum edge length to approximate a surface with.
        /// </summary>
        private double m_fMinimumEdgeLength;
        /// <summary>
        /// Absolute positions of the interior points, rebuilt in Read by adding each delta to the
        /// previous point. Clones share this same list.
        /// </summary>
        private List<BBVector3> Points;
        /// <summary>
        /// Returns if the curve was reversed by the iso curve this composite is present in is reversed.
        /// </summary>
        public bool Reversed { get; private set; }
        /// <summary>
        /// Empty constructor for PRCCompressedBSplineHermite.
        /// </summary>
        public PRCCompressedBSplineHermite() : base(2)
        {
            Reversed = false;
        }

        /// <summary>
        /// Default constructor for PRCCompressedBSplineHermite using the data from the iso nurbs face that the composit curve is present in when called from isononirational face read.
        /// </summary>
        /// <param name="nurbs">nurbs that contains all infomration needed to calculate the nurbs that we use to approximate this compressed bspline</param>
        /// <param name="pIndex">index of the composite curve that gets initialized</param>
        public PRCCompressedBSplineHermite(PRCIsoNurbs nurbs, int pIndex) : base(2)
        {
            Reversed = false;
            // Ten times the granularity becomes the shortest edge allowed in adaptive sampling.
            // For example, a granularity of 0.001 gives 0.01.
            m_fTolerance = nurbs.Shell.CyrariaData.Context.Tolerance;
            m_fMinimumEdgeLength = nurbs.Shell.CyrariaData.Context.Grandularity * 10.0d;
            int edge = nurbs.GetEdgeId(pIndex);
            m_oNurbsRepresentation = new PRCCurveNURBS(nurbs.CompressedNurbs.GetSurface(), edge, nurbs.SenseArray[2]);
            // Start and end are the first and last control points with the weight dropped. The
            // NURBS therefore needs at least two control points, which the index last - 1 below
            // also requires.
            m_oStartEndData = new PRCStartEndData(m_oNurbsRepresentation.ControlPoints[0].To3DIgnoreW(), m_oNurbsRepresentation.ControlPoints[(int)m_oNurbsRepresentation.ControlPointCount - 1].To3DIgnoreW());
            NumberPoints = m_oNurbsRepresentation.ControlPointCount;
            int last = (int)m_oNurbsRepresentation.ControlPointCount - 1;
            // Tangents come from the first and last control polygon legs. For example, control
            // points (0,0,0) and (2,0,0) give a start tangent of (1,0,0) after normalizing.
            m_oStartTangent = m_oNurbsRepresentation.ControlPoints[1].To3DIgnoreW() - m_oNurbsRepresentation.ControlPoints[0].To3DIgnoreW();
            m_oEndTangent = m_oNurbsRepresentation.ControlPoints[last].To3DIgnoreW() - m_oNurbsRepresentation.ControlPoints[last - 1].To3DIgnoreW();
            m_oStartTangent.Normalize();
            m_oEndTangent.Normalize();
        }
        /// <summary>
        /// Read the PRC Compressed BSplineHermite from the prcreader file using the topobodydata.
        /// </summary>
        internal new static APRCCompressedCurve Read(PRCReader prcReader, TopoBodyData pBodyData, bool pCurveTrimmingFace, bool pIsIsoFace, bool pOrientationWithSurface)
        {
            prcReader.Indent("CompressedBSplineHermite");
            PRCCompressedBSplineHermite curve = new PRCCompressedBSplineHermite();
            curve.m_fTolerance = pBodyData.Tolerance;
            curve.m_fMinimumEdgeLength = pBodyData.Grandularity * 10.0d;
            // Half the body's CompressedTolerance is the quantization step for points and
            // tangents. For example, 0.01 gives 0.005.
            double tolerance = (pBodyData.CompressedTolerance) / 2.0;
            curve.m_oStartEndData = PRCStartEndData.Read(prcReader, pBodyData, pCurveTrimmingFace, pIsIsoFace);
            // A 4-bit field first gives the bit width of NumberPoints, so the point count has a
            // variable size in the stream.
            uint numberBits = prcReader.ReadUnsignedIntegerWithVariableBitNumber(4, "NumberBits");
            curve.NumberPoints = prcReader.ReadUnsignedIntegerWithVariableBitNumber(numberBits, "NumberPoints");
            // NumberPoints includes the start and end points, which come from the start and end
            // data. Interior points number NumberPoints - 2, so fewer than 2 cannot be encoded.
            if (curve.NumberPoints < 2)
            {
                throw new Exception("compressed bspline hermite: point count < 2");
            }
            uint pointCompressedBits = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "PointNumberBits");
            BBVector3[] vecs1 = new BBVector3[curve.NumberPoints - 2];
            // A width above 30 bits means the points are stored as full uncompressed 3D points
            // instead of quantized values. The tangents use the same rule.
            if (pointCompressedBits > 30)
            {
                for (int i = 0; i < curve.NumberPoints - 2; i++)
                {
                    vecs1[i] = prcReader.ReadPoint3D("Point[" + i + "]");
                }
            }
            else
            {
                for (int i = 0; i < curve.NumberPoints - 2; i++)
                {
                    vecs1[i] = prcReader.ReadPoint3DWithVariableBitNumber(tolerance, pointCompressedBits, "Point[" + i + "]");
                }
            }
            curve.Points = new List<BBVector3>();
            // The values read are deltas. With Start at (0,0,0) and deltas (1,0,0) and (0,2,0),
            // the points are (1,0,0) and (1,2,0). vecs1 itself stays as deltas when it is passed
            // to PRCCurveNURBS.
            if (vecs1.Length > 0)
            {
                curve.Points.Add(vecs1[0] + curve.Start);
                for (int i = 1; i < vecs1.Length; i++)
                {
                    curve.Points.Add(curve.Points[i - 1] + vecs1[i]);
                }
            }
            uint tangentBits = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "TangentNumberBits");
            // There is one tangent per point, so the array has NumberPoints entries, including
            // both ends.
            BBVector3[] vecs2 = new BBVector3[curve.NumberPoints];
            if (tangentBits > 30)
            {
                for (int i = 0; i < curve.NumberPoints; i++)
                {
                    vecs2[i] = prcReader.ReadPoint3D("Tangent[" + i + "]");
                }
            }
            else
            {
                for (int i = 0; i < curve.NumberPoints; i++)
                {
                    vecs2[i] = prcReader.ReadPoint3DWithVariableBitNumber(tolerance, tangentBits, "Tangent[" + i + "]");

                    // Quantized tangents are scaled to one third of unit length. A zero tangent is
                    // left as zero rather than normalized. Uncompressed tangents are kept at their
                    // stored length.
                    if (vecs2[i].LengthSquared() != 0)
                    {
                        vecs2[i].Normalize();
                        vecs2[i] = vecs2[i] / 3;
                    }
                }
            }
            // The first and last tangents become the curve's end tangents, normalized for the
            // tangent getters.
            curve.m_oStartTangent = vecs2[0];
            curve.m_oEndTangent = vecs2[vecs2.Length - 1];
            curve.m_oStartTangent.Normalize();
            curve.m_oEndTangent.Normalize();
            curve.OrientationWithSurface = pOrientationWithSurface;
            prcReader.WriteString("building PRCCurveNURBS from bspline data");
            // The NURBS is built from the curve's start and end, the raw deltas and the scaled
            // tangents. GetPoints later samples it.
            curve.m_oNurbsRepresentation = new PRCCurveNURBS(curve, vecs1, vecs2);
            for (int i = 0; i < curve.m_oNurbsRepresentation.ControlPointCount; i++)
            {
                prcReader.WriteString("CP[" + i + "]: " + curve.m_oNurbsRepresentation.ControlPoints[i]);
            }
            for (int i = 0; i < curve.m_oNurbsRepresentation.KnotCount; i++)
            {
                prcReader.WriteString("Knot[" + i + "]: " + curve.m_oNurbsRepresentation.Knots[i]);
            }
            prcReader.Dedent("CompressedBSplineHermite");
            return curve;
        }

        /// <summary>
        /// The new end is placed so that the end-to-start displacement runs from pNewStart. For
        /// example, Start (0,0,0), End (2,1,0) and pNewStart (5,5,5) give End (3,4,5). Tangents are
        /// swapped and negated, and the sample data is shared by reference.
        /// </summary>
        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
        {
            return new PRCCompressedBSplineHermite()
            {
                m_oStartEndData = new PRCStartEndData(pNewStart, this.m_oStartEndData.Start - this.m_oStartEndData.End + pNewStart),
                NumberPoints = this.NumberPoints,
                Points = this.Points,
                m_oNurbsRepresentation = this.m_oNurbsRepresentation,
                Reversed = !this.Reversed,
                m_fTolerance = this.m_fTolerance,
                m_fMinimumEdgeLength = this.m_fMinimumEdgeLength,
                m_oStartTangent = -this.m_oEndTangent,
                m_oEndTangent = -this.m_oStartTangent
            };
        }

        /// <summary>
        /// Length of the sampled polyline. It depends on m_fTolerance and m_fMinimumEdgeLength
        /// through GetPoints.
        /// </summary>
        internal override double GetLength()
        {
            double length = 0;
            List<BBVector3> points = GetPoints();
            for (int i = 1; i < points.Count; i++)
                length += (points[i] - points[i - 1]).Length();
            return length;
        }

        /// <summary>
        /// The first and last adaptive samples are replaced by the stored start and end, so the
        /// endpoints match exactly what loop chaining compared. When Reversed, the interior samples
        /// are taken back to front. With fewer than three samples, only start and end are returned.
        /// </summary>
        internal override List<BBVector3> GetPoints(bool pReverse = false)
        {
            List<BBVector3> points = new List<BBVector3>();
            List<BBVector3> bsplinepts = m_oNurbsRepresentation.GetPointsAdaptive(m_fTolerance, m_fMinimumEdgeLength);

            //require the points to be ordered consistently - start to end
            if (Reversed)
            {
                points.Add(m_oStartEndData.Start);
                for (int i = 1; i < bsplinepts.Count - 1; i++)
                    points.Add(bsplinepts[bsplinepts.Count - 1 - i]);
                points.Add(m_oStartEndData.End);
            }
            else
            {
                points.Add(m_oStartEndData.Start);
                for (int i = 1; i < bsplinepts.Count - 1; i++)
                    points.Add(bsplinepts[i]);
                points.Add(m_oStartEndData.End);
            }
            if (pReverse)
                points.Reverse();
            return points;
        }

        /// <summary>
        /// Swaps start and end and flips Reversed, while the NURBS, the points and the settings are
        /// shared with the original. Its tangents are swapped and negated as in the inverted clone.
        /// </summary>
        internal override APRCCompressedCurve GetReversedClone()
        {
            return new PRCCompressedBSplineHermite()
            {
                m_oStartEndData = new PRCStartEndData(m_oStartEndData.End, m_oStartEndData.Start),
                NumberPoints = this.NumberPoints,
                Points = this.Points,
                m_oNurbsRepresentation = this.m_oNurbsRepresentation,
                Reversed = !this.Reversed,
                m_fTolerance = this.m_fTolerance,
                m_fMinimumEdgeLength = this.m_fMinimumEdgeLength,
                m_oStartTangent = -this.m_oEndTangent,
                m_oEndTangent = -this.m_oStartTangent
            };
        }
        /// <summary>
        /// Set by the constructor, by Read or by a clone. Both are normalized in Read and in the
        /// constructor.
        /// </summary>
        private BBVector3 m_oStartTangent;
        private BBVector3 m_oEndTangent;
        internal override BBVector3 GetEndTangent()
        {
            //should be normalized already
            return m_oEndTangent;
        }
        internal override BBVector3 GetStartTangent()
        {
            //should be normalized already
            return m_oStartTangent;
        }
        public override string ToString()
        {
            return "BSpline: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
        }
    }
}
