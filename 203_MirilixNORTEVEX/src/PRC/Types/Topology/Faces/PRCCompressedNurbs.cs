/*
 * Decodes a compressed NURBS surface from a PRCReader and builds the PRCSurfaceNURBS it describes.
 * Read consumes the stream in a fixed order: degrees, per-knot multiplicities for U then V,
 * closure flags, two bit counts, control points, knot vectors and optional weights. Counts are
 * derived rather than stored: summed multiplicities give the full knot counts, and those give the
 * control grid size that the point and weight readers rely on. Once every value is set, the
 * surface is built, closed directions get their last control point row rebuilt from the first, all
 * values are echoed to the reader's log, and GetNurbs returns the result.
 */
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Hold data for CompressedNURBS Surfaces
    /// also serves as intermediate
    /// </summary>
    public class PRCCompressedNurbs
    {
        public UInt32 DegreeInU { get; private set; } //U0
        public UInt32 DegreeInV { get; private set; } //U0

        public UInt32 KnotCountInU { get; private set; } //U0
        public UInt32 KnotCountInV { get; private set; } //U0

        public UInt32[] MultiplicityInU { get; private set; } // KnotCountInU * U32
        public UInt32[] MultiplicityInV { get; private set; } // KnotCountInV * U32

        public Boolean IsClosedU { get; private set; } //Logical
        public Boolean IsClosedV { get; private set; } //Logical

        /// <summary>
        /// Bit width, minus one, of the variable-bit coordinates in the first row and first column
        /// of the control grid; BitCountForRest plays the same role for every interior point.
        /// </summary>
        public UInt32 BitCountForIsoMin { get; private set; } //U16 bit count for min
        public UInt32 BitCountForRest { get; private set; } //U16 bit count for rest
        public UInt32 ControlPointCountU { get; private set; } //Derived
        public UInt32 ControlPointCountV { get; private set; } //Derived

        public BBVector3[,] CompressedControlPoints { get; private set; } //U32*U32*Point3D  
        public UInt32[,] ControlPointTypes { get; private set; } //U32*U32
        //can be 0 = zero, 1 = Z-Only, 2 = XY-Only, 3 =full(coded)

        public UInt32 TypeParamU { get; private set; } //U2
        public UInt32 TypeParamV { get; private set; } //U2

        public Double[] CompressedKnotsU { get; private set; } //Derived
        public Double[] CompressedKnotsV { get; private set; } //Derived

        //NURBS is weighted
        public Boolean IsRational { get; private set; } //Logical

        /// <summary>
        /// The surface built at the end of Read from this object; it stays null until then, and
        /// GetNurbs returns it.
        /// </summary>
        private PRCSurfaceNURBS ams;
        public Double[] Weights { get; private set; }

        /// <summary>
        /// Read sets this to one fifth of the body's CompressedTolerance, so 0.01 becomes 0.002,
        /// and every variable-bit control point coordinate is decoded against it.
        /// </summary>
        public Double NurbsTolerance { get; private set; } //not read, but needed for calculating compressed double values since we dont save it otherwise

        /// <summary>
        /// need to do this by hand
        /// </summary>
        public PRCCompressedNurbs()
        {
            //this is favorable for unit tests
        }

        internal static PRCCompressedNurbs Read(PRCReader read, PRCTopoCyrariaDataCompress body, Boolean readEverything = true)
        {
            read.Indent("CompressedNurbs");
            PRCCompressedNurbs n = new PRCCompressedNurbs();

            //read curve-like data
            n.NurbsTolerance = body.CompressedTolerance / 5;

            n.DegreeInU = read.ReadUnsignedIntegerWithVariableBitNumber(5, "DegreeInU"); //U2
            n.DegreeInV = read.ReadUnsignedIntegerWithVariableBitNumber(5, "DegreeInV"); //U2

            // Here the value counts distinct knots, one multiplicity entry each;
            // DoubleValuesForKnots later overwrites it with the length of the expanded knot
            // vector.
            n.KnotCountInU = read.ReadUnsignedIntegerWithVariableBitNumber(16, "KnotCountInU"); //U15

            // The count is checked before the multiplicity array is allocated, so a value over
            // 10000 throws instead of allocating.
            if (n.KnotCountInU > 10000)
            {
                throw new Exception("probably too many knots in nurbs surface, stopping to save memory");
            }
            // Each multiplicity takes ceil(log2(degree + 2)) bits, enough for values up to degree
            // + 1: degree 3 gives ceil(log2 5) = 3 bits, and degree 0 falls back to 2 bits.
            UInt32 bitCountForMultiplicity = n.DegreeInU > 0 ? (UInt32)Math.Ceiling(Math.Log(n.DegreeInU + 2) / Math.Log(2)) : 2;
            n.MultiplicityInU = new UInt32[n.KnotCountInU];
            UInt32 knotCtrU = 0;
            for (int i = 0; i < n.KnotCountInU; i++)
            {
                // A set flag means the entry repeats the previous multiplicity and no value bits
                // follow.
                Boolean sameAsLast = read.ReadBoolean();
                if (!sameAsLast)
                {
                    n.MultiplicityInU[i] = read.ReadUnsignedIntegerWithVariableBitNumber(bitCountForMultiplicity, "MultiplicityInU[" + i + "]"); //U..
                }
                else
                {
                    if (i == 0) //cant start with this marker
                        throw new Exception("first knot multiplicity cannot repeat a previous multiplicity");

                    n.MultiplicityInU[i] = n.MultiplicityInU[i - 1];
                    read.WriteString("MultiplicityInU[" + i + "]: " + n.MultiplicityInU[i] + "*");
                }
                knotCtrU += n.MultiplicityInU[i];
            }
            read.WriteString("KnotCountU(Multiplicities Summed): " + knotCtrU);



            n.KnotCountInV = read.ReadUnsignedIntegerWithVariableBitNumber(16, "KnotCountInV"); //U15

            if (n.KnotCountInV > 10000)
            {
                throw new Exception("probably too many knots in nurbs surface, stopping to save memory");
            }

            bitCountForMultiplicity = n.DegreeInV > 0 ? (UInt32)Math.Ceiling(Math.Log(n.DegreeInV + 2) / Math.Log(2)) : 2;
            n.MultiplicityInV = new UInt32[n.KnotCountInV];
            UInt32 knotCtrV = 0;
            for (int i = 0; i < n.KnotCountInV; i++)
            {
                Boolean sameAsLast = read.ReadBoolean();
                if (!sameAsLast)
                {
                    n.MultiplicityInV[i] = read.ReadUnsignedIntegerWithVariableBitNumber(bitCountForMultiplicity, "MultiplicityInV[" + i + "]"); //U..
                }
                else if (i != 0)
                {
                    n.MultiplicityInV[i] = n.MultiplicityInV[i - 1];
                    read.WriteString("MultiplicityInV[" + i + "]: " + n.MultiplicityInV[i] + "*");
                }
                knotCtrV += n.MultiplicityInV[i];
            }
            read.WriteString("KnotCountV(Multiplicities Summed): " + knotCtrV);

            //calculate manually
            if ((UInt64)knotCtrU < (UInt64)n.DegreeInU + 1 || (UInt64)knotCtrV < (UInt64)n.DegreeInV + 1)
            {
                throw new Exception("knot count in nurbs surface too small for degree");
            }
            // Control points per direction = summed knots - degree - 1: multiplicities {4,1,4} sum
            // to 9, and degree 3 then gives 5. The 64-bit guard above keeps this UInt32 arithmetic
            // from wrapping, since at least degree + 1 knots leaves zero or more.
            n.ControlPointCountU = knotCtrU - n.DegreeInU + 1 - 2;
            n.ControlPointCountV = knotCtrV - n.DegreeInV + 1 - 2;

            read.WriteString("ControlPointCountU: " + n.ControlPointCountU + " <- KnotCountU - DegreeInU + 1 - 2");
            read.WriteString("ControlPointCountV: " + n.ControlPointCountV + " <- KnotCountV - DegreeInV + 1 - 2");

            n.IsClosedU = read.ReadBoolean("IsClosedU"); //Logical
            n.IsClosedV = read.ReadBoolean("IsClosedV"); //Logical

            // Both counts come from 20-bit fields and are used plus one as the width of each
            // coordinate.
            n.BitCountForIsoMin = read.ReadUnsignedIntegerWithVariableBitNumber(20, "BitCountForIsoMin"); //U16
            n.BitCountForRest = read.ReadUnsignedIntegerWithVariableBitNumber(20, "BitCountForRest"); //U16

            // Order matters: points are sized by the counts derived above, knots come from the
            // multiplicities, and weights are sized by the point counts, each matching stream
            // order.
            n.DoubleValuesForControlPoints(read);
            n.DoubleValuesForKnots(read);

            //read weighted properties
            n.IsRational = read.ReadBoolean("IsRational"); //Logical
            if (n.IsRational)
            {
                n.DoubleValuesForWeigths(read);
            }

            // This is built only after every decoded value is set, because the surface is
            // constructed from this object as a whole.
            n.ams = new PRCSurfaceNURBS(n); //realized surface

            // For closed U the last row is replaced with new PRCControlPointNURBS objects made
            // from row 0, overriding the decoded values. The V pass runs second, so when both are
            // closed the corner [U-1, V-1] comes from [U-1, 0], which was already rebuilt from [0,
            // 0].
            if (n.IsClosedU)
            {
                //when surface is closed u, then the last line equals the first
                for (int j = 0; j < n.ams.ControlPointCountV; j++)
                {
                    n.ams.ControlPoints[n.ams.ControlPointCountU - 1, j] = new PRCControlPointNURBS(n.ams.ControlPoints[0, j]);
                }
            }

            if (n.IsClosedV)
            {
                //when surface is closed v, then the last line equals the first
                for (int j = 0; j < n.ams.ControlPointCountU; j++)
                {
                    n.ams.ControlPoints[j, n.ams.ControlPointCountV - 1] = new PRCControlPointNURBS(n.ams.ControlPoints[j, 0]);
                }
            }


            read.WriteString("***");

            // Log-only echo of the realized surface; nothing below changes state.
            for (int j = 0; j < n.ams.ControlPointCountU; j++)
            {
                for (int k = 0; k < n.ams.ControlPointCountV; k++)
                {
                    read.WriteString("ActualControlPoint[" + j + "," + k + "] " + n.ams.ControlPoints[j, k].ToString());
                }
            }
            for (int j = 0; j < knotCtrU; j++)
            {
                read.WriteString("ActualKnotU[" + j + "] " + n.ams.KnotsU[j]);
            }
            for (int j = 0; j < knotCtrV; j++)
            {
                read.WriteString("ActualKnotV[" + j + "] " + n.ams.KnotsV[j]);
            }
            read.WriteString("***");

            read.Dedent("CompressedNurbs");

            return n;
        }



        /// <summary>
        /// Decodes the grid in three passes that follow stream order: point [0,0] as a full
        /// Point3D, then the rest of row 0 and column 0 at BitCountForIsoMin + 1 bits, then every
        /// interior point after a 2-bit type tag naming the coordinates present, each at
        /// BitCountForRest + 1 bits.
        /// </summary>
        private void DoubleValuesForControlPoints(PRCReader read)
        {
            CompressedControlPoints = new BBVector3[ControlPointCountU, ControlPointCountV];
            ControlPointTypes = new uint[ControlPointCountU, ControlPointCountV];

            //load first one by hand so we can use the first as reference
            CompressedControlPoints[0, 0] = read.ReadPoint3D("ControlPoint[0,0]");

            //load the first row -- compared to second one -- note that count starts different, as one is already loaded
            for (int j = 1; j < ControlPointCountV; j++)
            {
                CompressedControlPoints[0, j] = read.ReadPoint3DWithVariableBitNumber(NurbsTolerance, BitCountForIsoMin + 1, "ControlPoint[0," + j + "]");
            }
            for (int i = 1; i < ControlPointCountU; i++)
            {
                CompressedControlPoints[i, 0] = read.ReadPoint3DWithVariableBitNumber(NurbsTolerance, BitCountForIsoMin + 1, "ControlPoint[" + i + ",0]");
            }

            //load the remaining rows -- note that count starts at one
            for (int i = 1; i < ControlPointCountU; i++)
            {
                for (int j = 1; j < ControlPointCountV; j++)
                {
                    // A tag of 0 matches no case below, so the point keeps what new BBVector3()
                    // holds; tags 1 and 2 leave their skipped coordinates the same way.
                    ControlPointTypes[i, j] = read.ReadUnsignedIntegerWithVariableBitNumber(2);
                    CompressedControlPoints[i, j] = new BBVector3();

                    switch (ControlPointTypes[i, j])
                    {
                        case 1:
                            CompressedControlPoints[i, j].Z = read.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            break;
                        case 2:
                            CompressedControlPoints[i, j].X = read.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            CompressedControlPoints[i, j].Y = read.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            break;
                        case 3:
                            CompressedControlPoints[i, j].X = read.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            CompressedControlPoints[i, j].Y = read.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            CompressedControlPoints[i, j].Z = read.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            break;
                    }

                    read.Print("ControlPoint[" + i + "," + j + "]{Type:" + ControlPointTypes[i, j] + "}",CompressedControlPoints[i, j]);
                }
            }

        }

        /// <summary>
        /// Builds the U knot vector, then the V one. A first flag picks the uniform layout, which
        /// needs no further data; otherwise further flags pick non-uniform or pseudo-uniform, and a
        /// 6-bit width n follows.
        /// </summary>
        private void DoubleValuesForKnots(PRCReader read)
        {
            if (read.ReadBoolean("TypeParamUIs0"))
            {
                TypeParamU = 0;
                read.WriteString("uniform knot vector");
                CompressedKnotsU = CalcKnotKnotsUni(MultiplicityInU);
            }
            else
            {
                if (read.ReadBoolean("TypeParamUIs1"))
                {
                    TypeParamU = 1;
                    read.WriteString("non-uniform knot vector");
                }
                else if (read.ReadBoolean("TypeParamUIs2"))
                {
                    TypeParamU = 2;
                    read.WriteString("pseudo-uniform knot vector");
                }
                UInt32 numBitsParam = read.ReadUnsignedIntegerWithVariableBitNumber(6, "numberBitParameter"); //U6
                // The interval tolerance is 1 / 2^(n - 1), so n = 10 gives 1/512; both width and
                // tolerance go to ReadDoubleForKnotInterval for each value below.
                Double paramTol = 1 / Math.Pow(2, numBitsParam - 1);
                read.WriteString("ToleranceParamter: " + paramTol);
                if (TypeParamU == 1)
                {
                    // There is one interval per interior distinct knot. The first and last
                    // distinct knots are fixed at 0 and 1, and KnotCountInU still holds the
                    // distinct count here.
                    Double[] knotIntervals = new Double[KnotCountInU - 2];
                    for (int i = 0; i < knotIntervals.Length; i++)
                    {
                        knotIntervals[i] = ReadDoubleForKnotInterval(paramTol, numBitsParam, read, "KnotIntervalU[" + i + "]");
                    }
                    CompressedKnotsU = CalcKnotIntervalsAndMultiplicities(MultiplicityInU, knotIntervals);
                }
                else
                {
                    // Other layouts store a low and a high value here, and they must be consumed
                    // to stay aligned with the stream.
                    Double low = ReadDoubleForKnotInterval(paramTol, numBitsParam, read, "LowInterval");
                    Double high = ReadDoubleForKnotInterval(paramTol, numBitsParam, read, "HighInterval");
                    CompressedKnotsU = CalcKnotIntervalsAndMultiplicities(MultiplicityInU, low, high);
                }
            }
            // From here on KnotCountInU is the full knot count with repeats, e.g. 9 for
            // multiplicities {4,1,4}, not the 3 distinct entries read at the start.
            KnotCountInU = (UInt32)CompressedKnotsU.Length;

            if (read.ReadBoolean("TypeParamVIs0"))
            {
                TypeParamV = 0;
                read.WriteString("uniform knot vector");
                CompressedKnotsV = CalcKnotKnotsUni(MultiplicityInV);
            }
            else
            {
                if (read.ReadBoolean("TypeParamVIs1"))
                {
                    TypeParamV = 1;
                    read.WriteString("non-uniform knot vector");
                }
                else if (read.ReadBoolean("TypeParamVIs2"))
                {
                    TypeParamV = 2;
                    read.WriteString("pseudo-uniform knot vector");
                }
                UInt32 numBitsParam = read.ReadUnsignedIntegerWithVariableBitNumber(6, "numberBitParameter"); //U6
                Double paramTol = 1 / Math.Pow(2, numBitsParam - 1);
                read.WriteString("ToleranceParamter: " + paramTol);
                if (TypeParamV == 1)
                {
                    Double[] knotIntervals = new Double[KnotCountInV - 2];
                    for (int i = 0; i < knotIntervals.Length; i++)
                    {
                        knotIntervals[i] = ReadDoubleForKnotInterval(paramTol, numBitsParam, read, "KnotIntervalV[" + i + "]");
                    }
                    CompressedKnotsV = CalcKnotIntervalsAndMultiplicities(MultiplicityInV, knotIntervals);
                }
                else
                {
                    Double low = ReadDoubleForKnotInterval(paramTol, numBitsParam, read, "LowInterval");
                    Double high = ReadDoubleForKnotInterval(paramTol, numBitsParam, read, "HighInterval");
                    CompressedKnotsV = CalcKnotIntervalsAndMultiplicities(MultiplicityInV, low, high);
                }

            }
            KnotCountInV = (UInt32)CompressedKnotsV.Length;
        }

        /// <summary>
        /// Reads one weight per control point, ControlPointCountU * ControlPointCountV in all, into
        /// a flat array. A 6-bit width above 30 means every weight is a plain double; otherwise one
        /// double tolerance comes first, then each weight at width + 1 bits.
        /// </summary>
        private void DoubleValuesForWeigths(PRCReader read)
        {
            try
            {
                UInt32 lengthWeights = ControlPointCountU * ControlPointCountV;
                Weights = new Double[lengthWeights];

                if (Weights == null) return;
                {
                    UInt32 numBitsWeight = read.ReadUnsignedIntegerWithVariableBitNumber(6, "NumberBitsWeight"); //U6
                    if (numBitsWeight > 30)
                    {
                        //read as normal double
                        for (int i = 0; i < lengthWeights; i++)
                        {
                            Weights[i] = read.ReadDouble("Weights[" + i + "]");
                        }
                    }
                    else
                    {
                        Double weightTol = read.ReadDouble("WeightTolerance");
                        for (int i = 0; i < lengthWeights; i++)
                        {
                            Weights[i] = read.ReadDoubleWithVariableBitNumber(weightTol, numBitsWeight + 1);
                            read.WriteString("Weights[" + i + "]: " + Weights[i]);
                        }
                    }
                }
            }
            catch
            {
                // Logs the failure, then rethrows the same exception so Read still aborts.
                read.WriteString("problem with weight calculations");
                throw;
            }
        }

        /// <summary>
        /// Valid only after Read has run; the assert checks this in debug builds only.
        /// </summary>
        internal PRCSurfaceNURBS GetNurbs()
        {
            Debug.Assert(ams != null);
            return ams;
        }

        /// <summary>
        /// Spreads the distinct knots evenly over [0, 1]: entry i gets i / (count - 1), repeated by
        /// its multiplicity, so {4,1,4} gives 0,0,0,0, 0.5, 1,1,1,1.
        /// </summary>
        private static Double[] CalcKnotKnotsUni(UInt32[] multiplicity)
        {
            // assumption: KnotCountU = spans + 1
            List<Double> _knotsU = new List<Double>();
            for (int i = 0; i < multiplicity.Length; i++)
            {
                for (int j = 0; j < multiplicity[i]; j++)
                {
                    _knotsU.Add((Double)(i) / (Double)(multiplicity.Length - 1));
                }
            }
            return _knotsU.ToArray();
        }

        /// <summary>
        /// Distinct knot 0 sits at 0 and the last at 1, whatever the intervals sum to. Each
        /// interior knot j is the previous knot plus intervals[j - 1]: {3,1,1,3} with intervals
        /// {0.25, 0.5} gives 0,0,0, 0.25, 0.75, 1,1,1. The first interior knot reads the last one
        /// added, so multiplicities[0] must be at least 1.
        /// </summary>
        private static Double[] CalcKnotIntervalsAndMultiplicities(uint[] multiplicities, Double[] intervals)
        {
            List<Double> _knotsU = new List<double>();
            for (int i = 0; i < (int)(multiplicities[0]); i++)
            {
                _knotsU.Add(0);
            }
            for (int j = 1; j < multiplicities.Length - 1; j++)
            {

                Double previousKnot = _knotsU[_knotsU.Count - 1];
                Double addAmount = intervals[j - 1];
                for (int i = 0; i < (int)(multiplicities[j]); i++)
                {
                    _knotsU.Add(previousKnot + addAmount);
                }
            }

            for (int i = 0; i < (int)(multiplicities[multiplicities.Length - 1]); i++)
            {
                _knotsU.Add(1);
            }

            return _knotsU.ToArray();
        }

        private static Double[] CalcKnotIntervalsAndMultiplicities(uint[] multiplicities, Double low, Double high)
        {
            if (low < 0 || low > 1 || high < 0 || high > 1 || low + high > 1)
            {
                return CalcKnotKnotsUni(multiplicities);
            }
            else
            {
                return CalcKnotKnotsUni(multiplicities);
            }
        }

        /// <summary>
        /// A width outside 1..30 means the value is a full double; otherwise it takes numBits + 1
        /// bits at the given tolerance.
        /// </summary>
        private static Double ReadDoubleForKnotInterval(Double tol, uint numBits, PRCReader read, String message = null)
        {
            if (numBits > 30 || numBits < 1)
            {
                return read.ReadDouble(message);
            }

            return read.ReadDoubleWithVariableBitNumber(tol, numBits + 1, message);
        }
    }
}
