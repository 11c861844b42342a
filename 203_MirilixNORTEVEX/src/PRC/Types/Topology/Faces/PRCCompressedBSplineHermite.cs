/*
 * Holds a compressed B-spline Hermite curve, built either from one edge of an iso NURBS surface or
 * read from a PRC stream, and turns it into a PRCCurveNURBS that drives tessellation and length.
 * When read, interior points arrive as deltas and one tangent arrives per point. The reader
 * decodes them, then builds the NURBS from the delta and tangent arrays. Start and end tangents
 * are cached as unit vectors. A reversed clone reuses the same curve data and flips a flag, so
 * GetPoints walks the samples backwards between the swapped endpoints.
 */
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Represents a compressed BSplineHermit
    /// </summary>
    public class PRCCompressedBSplineHermite : APRCCompressedCurve
    {
        /// <summary>
        /// The compression of an <see cref="PRCCompressedBSplineHermite"/> is special in
        /// that it is a cubic 3d vector nurbs curve, which is also problematic because it can only 
        /// approximate curves, but we don't have the nurbs data at compression
        /// </summary>
        private PRCCurveNURBS m_oBSplineCurve;

        /// <summary>
        /// Tolerance and granularity are handed to adaptive sampling in GetPoints; both
        /// construction paths store granularity as ten times the context value, so they sample
        /// alike.
        /// </summary>
        private double m_dTolerance;
        private double m_dGranularity;
        /// <summary>
        /// Unit directions; GetReversedClone swaps and negates them instead of evaluating the curve
        /// again.
        /// </summary>
        private BBVector3 m_oStartTangent;
        private BBVector3 m_oEndTangent;
        /// <summary>
        /// Absolute interior points rebuilt from deltas in Read; only Read fills it, and reversed
        /// clones get the same list instance.
        /// </summary>
        private List<BBVector3> m_oControlPointList;

        /// <summary>
        /// The number of points in the B-Spline
        /// </summary>
        public uint NumberPoints { get; private set; }

        /// <summary>
        /// Shows weather the compressed BSpline was reversed when read
        /// </summary>
        public bool Reversed { get; private set; }

        /// <summary>
        /// Creates a new BSpline Curve
        /// </summary>
        public PRCCompressedBSplineHermite() : base((uint)PRCCompressedCurveType.BSplineHermitCurveClosed)
        {
            Reversed = false;
        }

        /// <summary>
        /// Needs at least two control points on the converted edge curve, because the tangents
        /// index [1] and [last - 1].
        /// </summary>
        public PRCCompressedBSplineHermite(PRCIsoNurbs nurbs, int pIndex) : base((uint)PRCCompressedCurveType.BSplineHermitCurveClosed)
        {
            Reversed = false;
            m_dTolerance = nurbs.Shell.CyrariaData.Context.Tolerance;
            m_dGranularity = nurbs.Shell.CyrariaData.Context.Grandularity * 10.0;

            int edge_id = nurbs.GetEdgeId(pIndex);
            //this has sense applied
            m_oBSplineCurve = new PRCCurveNURBS(nurbs.CompressedNurbs.ConvertToBasicNURBS(), edge_id, nurbs.SenseArray[2]);

            // The endpoints are the first and last control points after sense has been applied, so
            // they match the curve's own direction.
            m_oStartEndData = new PRCStartEndData(m_oBSplineCurve.ControlPoints[0].ToBBVector(), m_oBSplineCurve.ControlPoints[m_oBSplineCurve.ControlPointCount - 1].ToBBVector());

            NumberPoints = m_oBSplineCurve.ControlPointCount;

            int last = (int)m_oBSplineCurve.ControlPointCount - 1;
            // Each tangent is the chord of the end control segment; for example P0 = (0,0,0) and
            // P1 = (2,0,0) give a start tangent of (1,0,0) once normalized.
            m_oStartTangent = m_oBSplineCurve.ControlPoints[1].ToBBVector() - m_oBSplineCurve.ControlPoints[0].ToBBVector();
            m_oEndTangent = m_oBSplineCurve.ControlPoints[last].ToBBVector() - m_oBSplineCurve.ControlPoints[last - 1].ToBBVector();
            m_oStartTangent.Normalize();
            m_oEndTangent.Normalize();
        }


        /// <summary>
        /// The read order must match the stream exactly: start/end data, a 4-bit width, the point
        /// count, a 6-bit point width, NumberPoints - 2 interior points, a 6-bit tangent width,
        /// then NumberPoints tangents.
        /// </summary>
        internal static APRCCompressedCurve Read(PRCReader pReader, TopoBodyData pTopologyData, bool pHasStart, bool pHasEnd, bool pSense)
        {
            pReader.Indent("CompressedBSplineHermite");

            PRCCompressedBSplineHermite retVal = new PRCCompressedBSplineHermite();

            retVal.m_dTolerance = pTopologyData.Tolerance;
            retVal.m_dGranularity= pTopologyData.Grandularity*10.0;
            // Half the compressed tolerance is the quantization step for every variable-bit point
            // and tangent read below.
            double eps = pTopologyData.CompressedTolerance / 2.0;
            retVal.m_oStartEndData = PRCStartEndData.Read(pReader, pTopologyData, pHasStart, pHasEnd);

            uint num_bits = pReader.ReadUnsignedIntegerWithVariableBitNumber(4, "NumberBits");
            retVal.NumberPoints = pReader.ReadUnsignedIntegerWithVariableBitNumber(num_bits, "NumberPoints");
            // The two endpoints come from the start/end data, and this check stops the unsigned
            // NumberPoints - 2 from wrapping to a huge array size.
            if (retVal.NumberPoints < 2)
            {
                throw new InvalidDataException("CompressedBSplineHermite requires at least 2 points, found " + retVal.NumberPoints);
            }

            uint point_number_bits = pReader.ReadUnsignedIntegerWithVariableBitNumber(6, "PointNumberBits");
            BBVector3[] point_array = new BBVector3[retVal.NumberPoints - 2];
            // A width above 30 bits means the values are stored as full-precision points rather
            // than quantized ones.
            if (point_number_bits > 30)
            {
                for (int a = 0; a < retVal.NumberPoints - 2; a++)
                {
                    point_array[a] = pReader.ReadPoint3D("Point[" + a + "]");
                }
            }
            else
            {
                for (int b = 0; b < retVal.NumberPoints - 2; b++)
                {
                    point_array[b] = pReader.ReadPoint3DWithVariableBitNumber(eps, point_number_bits, "Point[" + b + "]");
                }
            }

            // Each stored point is a delta: the first is relative to Start, and each later one is
            // relative to the previous point. For example, Start (0,0,0) with deltas (1,0,0) and
            // (0,2,0) gives (1,0,0) and (1,2,0).
            retVal.m_oControlPointList = new List<BBVector3>();
            if (point_array.Length > 0)
            {
                retVal.m_oControlPointList.Add(point_array[0] + retVal.Start);
                for (int c = 1; c < point_array.Length; c++)
                {
                    retVal.m_oControlPointList.Add(retVal.m_oControlPointList[c-1]+point_array[c]);
                }
            }

            uint tangent_number_bits = pReader.ReadUnsignedIntegerWithVariableBitNumber(6, "TangentNumberBits");
            BBVector3[] tangent_array = new BBVector3[retVal.NumberPoints];
            if (tangent_number_bits > 30)
            {
                for (int a = 0; a < retVal.NumberPoints; a++)
                {
                    tangent_array[a] = pReader.ReadPoint3D("Tangent[" + a + "]");
                }
            }
            else
            {
                for (int b = 0; b < retVal.NumberPoints; b++)
                {
                    tangent_array[b] = pReader.ReadPoint3DWithVariableBitNumber(eps, tangent_number_bits, "Tangent[" + b + "]");
                    // Quantized tangents that are not zero are scaled to length 1/3, and zero
                    // vectors stay zero because normalizing them would divide by zero.
                    // Full-precision tangents keep their stored length.
                    if(tangent_array[b].LengthSquared()!=0)
                    {
                        tangent_array[b].Normalize();
                        tangent_array[b] = tangent_array[b] / 3.0;
                    }
                }
            }

            // Only the first and last tangents are cached, normalized again, which drops the 1/3
            // scaling.
            retVal.m_oStartTangent = tangent_array[0];
            retVal.m_oEndTangent = tangent_array[tangent_array.Length - 1];
            retVal.m_oStartTangent.Normalize();
            retVal.m_oEndTangent.Normalize();
            retVal.OrientationWithSurface = pSense;
            pReader.WriteString("building PRCCurveNURBS from bspline data");
            // The NURBS receives the delta array and the tangent array, not m_oControlPointList.
            retVal.m_oBSplineCurve = new PRCCurveNURBS(retVal, point_array, tangent_array);
            // Trace output only; it lists the resulting control points and knots through the
            // reader's log.
            for(int m = 0; m < retVal.m_oBSplineCurve.ControlPointCount; m++)
            {
                pReader.WriteString("CP[" + m + "]: " + retVal.m_oBSplineCurve.ControlPoints[m]);
            }
            for(int k = 0; k < retVal.m_oBSplineCurve.KnotCount; k++)
            {
                pReader.WriteString("Knot[" + k + "]: " + retVal.m_oBSplineCurve.Knots[k]);
            }
            pReader.Dedent("CompressedBSplineHermite");
            return retVal;
        }


        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
        {
            throw new Exception("I dont think compressedbsplinehermite is used in an iso face");
        }


        /// <summary>
        /// Gets the length of the BSpline
        /// </summary>
        /// <returns>The approximated length of the BSpline</returns>
        internal override double GetLength()
        {
            // The length is the sum of chord lengths over the tessellation, so it depends on
            // m_dTolerance and m_dGranularity and never exceeds the true arc length.
            double length = 0;
            List<BBVector3> points = GetPoints();
            for (int a = 1; a < points.Count; a++)
            {
                length += (points[a] - points[a - 1]).Length();
            }
            return length;
        }

        /// <summary>
        /// Gets an ordered list of all points in the Compressed NURBS
        /// </summary>
        /// <returns>An ordered list of points of the NURBS curve</returns>
        internal override List<BBVector3> GetPoints(bool pReverse = false)
        {
            List<BBVector3> list = new List<BBVector3>();

            // The first and last samples are replaced by the stored Start and End, so the curve
            // meets its neighbours exactly at its endpoints.
            List<BBVector3> internal_list = m_oBSplineCurve.GetPointsAdaptive(m_dTolerance, m_dGranularity);
            // The curve data is not reversed, so a reversed clone reads the interior samples from
            // the back, while its Start and End were already swapped by GetReversedClone.
            if (Reversed)
            {
                list.Add(m_oStartEndData.Start);
                for (int a = 1; a < internal_list.Count - 1; a++)
                {
                    list.Add(internal_list[internal_list.Count - 1 - a]);
                }
                list.Add(m_oStartEndData.End);
            }
            else
            {
                list.Add(m_oStartEndData.Start);
                for (int a = 1; a < internal_list.Count - 1; a++)
                {
                    list.Add(internal_list[a]);
                }
                list.Add(m_oStartEndData.End);
            }
            // pReverse flips the finished list, in addition to any reversal from the Reversed
            // flag.
            if (pReverse)
            {
                list.Reverse();
            }
            return list;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            PRCCompressedBSplineHermite new_me = new PRCCompressedBSplineHermite();
            new_me.m_oStartEndData=new PRCStartEndData(m_oStartEndData.End, m_oStartEndData.Start);
            new_me.NumberPoints=NumberPoints;
            // The control list and the NURBS curve are assigned rather than rebuilt; only the
            // Reversed flag changes how GetPoints reads them.
            new_me.m_oControlPointList=m_oControlPointList;
            new_me.m_oBSplineCurve=m_oBSplineCurve;
            new_me.Reversed = !Reversed;
            new_me.m_dTolerance=m_dTolerance;
            new_me.m_dGranularity=m_dGranularity;
            // The old end direction, negated, becomes the new start direction: an end tangent of
            // (0,1,0) gives a start tangent of (0,-1,0).
            new_me.m_oStartTangent=-m_oEndTangent;
            new_me.m_oEndTangent = -m_oStartTangent;
            return new_me;
        }

        /// <summary>
        /// Returns the cached unit tangent rather than evaluating the NURBS at its end.
        /// </summary>
        internal override BBVector3 GetEndTangent()
        {
            return m_oEndTangent;
        }

        internal override BBVector3 GetStartTangent()
        {
            return m_oStartTangent;
        }

        /// <summary>
        /// Overridden for debugging purposes, will print the entire NURBS curve
        /// </summary>
        /// <returns>The NURBS curve description in human readable form</returns>
        public override string ToString()
        {
            // Only the endpoints are printed, not the control points or knots.
            string toReturn = "BSpline: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
            return toReturn;
        }
    }
}
