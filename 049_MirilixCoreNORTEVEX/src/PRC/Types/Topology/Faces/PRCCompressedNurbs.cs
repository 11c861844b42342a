/*
 * Decodes a compressed NURBS surface from a PRC bit stream and builds a PRCSurfaceNURBS from the
 * decoded data. Read follows a fixed sequence: degrees, knot multiplicities per direction, closure
 * flags and bit widths, then ReadControlPoints, ReadKnotVectors and, for rational surfaces,
 * ReadWeights. Each step consumes bits in stream order, so reordering any of them would misread
 * everything after it. Counts derived early, such as the control point grid size, size the arrays
 * the later readers fill. After the surface is built, closed directions get their first row or
 * column of control points copied onto the last, and the final points and knots are written to the
 * reader's trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCCompressedNurbs
    {
        /// <summary>
        /// Surface built at the end of Read from this object's decoded fields; GetSurface returns
        /// it.
        /// </summary>
        private Mirilix.Core.NORTEVEX.PRC.Types.Surface.PRCSurfaceNURBS m_oSurfaceNURBS;

        public uint DegreeInU { get; private set; }

        public uint DegreeInV { get; private set; }

        /// <summary>
        /// Read from the stream as the number of distinct knots. ReadKnotVectors then overwrites it
        /// with the length of the expanded knot vector, which is the sum of MultiplicityInU.
        /// </summary>
        public uint KnotCountInU { get; private set; }

        public uint KnotCountInV { get; private set; }

        /// <summary>
        /// Repeat count of each distinct knot; the sum of these counts is the full knot count that
        /// sizes the control grid.
        /// </summary>
        public uint[] MultiplicityInU { get; private set; }

        public uint[] MultiplicityInV { get; private set; }

        public bool IsClosedU { get; private set; }

        public bool IsClosedV { get; private set; }

        /// <summary>
        /// This and BitCountForRest are bit widths, each used plus one. This one covers the first
        /// row and column of control points; BitCountForRest covers the interior points.
        /// </summary>
        public uint BitCountForIsoMin { get; private set; }

        public uint BitCountForRest { get; private set; }
        public uint ControlPointCountU { get; private set; }
        public uint ControlPointCountV { get; private set; }
        /// <summary>
        /// Grid of ControlPointCountU by ControlPointCountV. Entry [0,0] is full precision, the
        /// first row and column use BitCountForIsoMin, and interior points hold only the
        /// coordinates selected by ControlPointTypes.
        /// </summary>
        public BBVector3[,] CompressedControlPoints { get; private set; }
        /// <summary>
        /// 2-bit code per interior point: 1 stores Z only, 2 stores X and Y, 3 stores all three,
        /// and 0 stores none; entries in the first row and column stay 0.
        /// </summary>
        public uint[,] ControlPointTypes { get; private set; }

        /// <summary>
        /// 0 uniform, 1 non-uniform, 2 pseudo-uniform, matching the trace text written by
        /// ReadKnotVectors.
        /// </summary>
        public uint TypeParamU { get; private set; }

        public uint TypeParamV { get; private set; }

        public double[] CompressedKnotsU { get; private set; }

        public double[] CompressedKnotsV { get; private set; }

        public bool IsRational { get; private set; }

        /// <summary>
        /// Flattened array with ControlPointCountU times ControlPointCountV entries, filled only
        /// when IsRational.
        /// </summary>
        public double[] Weights { get; private set; }

        public double NurbsTolerance { get; private set; }

        public PRCCompressedNurbs() { }

        /// <summary>
        /// Reads every field in stream order and then builds the surface. It throws on oversized
        /// knot counts, on a repeated first U multiplicity and on knot sums too small for the
        /// degree.
        /// </summary>
        internal static PRCCompressedNurbs Read(PRC.PRCReader prcReader, PRCTopoCyrariaDataCompress pCyrariaData, bool pReadType = true)
        {
            prcReader.Indent("CompressedNurbs");
            PRCCompressedNurbs tNurbs = new PRCCompressedNurbs();
            // Control point coordinates are quantised at one fifth of the body's compressed
            // tolerance.
            tNurbs.NurbsTolerance = pCyrariaData.CompressedTolerance / 5.0;

            tNurbs.DegreeInU = prcReader.ReadUnsignedIntegerWithVariableBitNumber(5, "DegreeInU");
            tNurbs.DegreeInV = prcReader.ReadUnsignedIntegerWithVariableBitNumber(5, "DegreeInV");
            tNurbs.KnotCountInU = prcReader.ReadUnsignedIntegerWithVariableBitNumber(16, "KnotCountInU");
            // Caps the allocation of MultiplicityInU before any large array is created.
            if (tNurbs.KnotCountInU > 10000)
                throw new Exception("probably too many knots in nurbs surface, stopping to save memory");
            // The width is just enough to hold degree+1. For degree 3, ceil(log2(5)) gives 3 bits;
            // degrees 0 and 1 both give 2 bits.
            uint tBitNumberParameterForMultiplicities = tNurbs.DegreeInU > 0 ? (uint)Math.Ceiling(Math.Log(tNurbs.DegreeInU + 2) / Math.Log(2)) : (uint)2;
            tNurbs.MultiplicityInU = new uint[tNurbs.KnotCountInU];
            uint tKnotsMultSumU = 0;
            for (int i = 0; i < tNurbs.KnotCountInU; i++)
            {
                // A set flag means this knot repeats the previous knot's multiplicity, so no value
                // bits follow.
                bool tDuplicateMultiplicity = prcReader.ReadBoolean();
                if (!tDuplicateMultiplicity)
                    tNurbs.MultiplicityInU[i] = prcReader.ReadUnsignedIntegerWithVariableBitNumber(tBitNumberParameterForMultiplicities, "MultiplicityInU[" + i + "]");
                else if (i == 0)
                    throw new Exception("first knot multiplicity cannot repeat a previous multiplicity");
                else
                {
                    tNurbs.MultiplicityInU[i] = tNurbs.MultiplicityInU[i - 1];
                    prcReader.WriteString("MultiplicityInU[" + i + "]: " + tNurbs.MultiplicityInU[i] + "*");
                }
                // Running total of the expanded knot count, used below to derive the number of
                // control points.
                tKnotsMultSumU += tNurbs.MultiplicityInU[i];
            }

            prcReader.WriteString("KnotCountU(Multiplicities Summed): " + tKnotsMultSumU);

            tNurbs.KnotCountInV = prcReader.ReadUnsignedIntegerWithVariableBitNumber(16, "KnotCountInV");
            if (tNurbs.KnotCountInV > 10000)
                throw new Exception("probably too many knots in nurbs surface, stopping to save memory");

            tBitNumberParameterForMultiplicities = tNurbs.DegreeInV > 0 ? (uint)Math.Ceiling(Math.Log(tNurbs.DegreeInV + 2) / Math.Log(2)) : (uint)2;
            tNurbs.MultiplicityInV = new uint[tNurbs.KnotCountInV];
            uint tKnotsMultSumV = 0;
            // V multiplicities use the same flag-then-value scheme as U, with the width based on
            // DegreeInV.
            for (int i = 0; i < tNurbs.KnotCountInV; i++)
            {
                bool tDuplicateMultiplicity = prcReader.ReadBoolean();
                if (!tDuplicateMultiplicity)
                    tNurbs.MultiplicityInV[i] = prcReader.ReadUnsignedIntegerWithVariableBitNumber(tBitNumberParameterForMultiplicities, "MultiplicityInV[" + i + "]");
                else if (i != 0)
                {
                    tNurbs.MultiplicityInV[i] = tNurbs.MultiplicityInV[i - 1];
                    prcReader.WriteString("MultiplicityInV[" + i + "]: " + tNurbs.MultiplicityInV[i] + "*");
                }
                tKnotsMultSumV += tNurbs.MultiplicityInV[i];
            }

            prcReader.WriteString("KnotCountV(Multiplicities Summed): " + tKnotsMultSumV);

            // This guarantees at least one control point per direction, which ReadControlPoints
            // relies on when it writes entry [0,0].
            if (tKnotsMultSumU < tNurbs.DegreeInU + 2 || tKnotsMultSumV < tNurbs.DegreeInV + 2)
                throw new Exception("too few knots in nurbs surface for its degree");

            // The formula is knots minus degree minus one. For degree 3 and multiplicities
            // {4,1,4}, the sum 9 gives 9-3+1-2 = 5 control points.
            tNurbs.ControlPointCountU = tKnotsMultSumU - tNurbs.DegreeInU + 1 - 2;
            tNurbs.ControlPointCountV = tKnotsMultSumV - tNurbs.DegreeInV + 1 - 2;
            prcReader.WriteString("ControlPointCountU: " + tNurbs.ControlPointCountU + " <- KnotCountU - DegreeInU + 1 - 2");
            prcReader.WriteString("ControlPointCountV: " + tNurbs.ControlPointCountV + " <- KnotCountV - DegreeInV + 1 - 2");

            tNurbs.IsClosedU = prcReader.ReadBoolean("IsClosedU");
            tNurbs.IsClosedV = prcReader.ReadBoolean("IsClosedV");

            tNurbs.BitCountForIsoMin = prcReader.ReadUnsignedIntegerWithVariableBitNumber(20, "BitCountForIsoMin");
            tNurbs.BitCountForRest = prcReader.ReadUnsignedIntegerWithVariableBitNumber(20, "BitCountForRest");

            // Control points come before knot vectors and weights because that is their order in
            // the stream.
            tNurbs.ReadControlPoints(prcReader);
            tNurbs.ReadKnotVectors(prcReader);

            tNurbs.IsRational = prcReader.ReadBoolean("IsRational");
            if (tNurbs.IsRational)
                tNurbs.ReadWeights(prcReader);

            tNurbs.m_oSurfaceNURBS = new Surface.PRCSurfaceNURBS(tNurbs);

            // Closed in U: each column index i gets a copy of the first row's point written into
            // the last row.
            if (tNurbs.IsClosedU)
            {
                for (int i = 0; i < tNurbs.m_oSurfaceNURBS.ControlPointCountV; ++i)
                {
                    tNurbs.m_oSurfaceNURBS.ControlPoints[tNurbs.m_oSurfaceNURBS.ControlPointCountU - 1, i] =
                        new Content.Data.PRCControlPointNURBS(tNurbs.m_oSurfaceNURBS.ControlPoints[0, i]);
                }
            }
            // V closure runs after U closure, so when both are closed the corner [U-1,V-1] copies
            // [U-1,0], which was already a copy of [0,0].
            if (tNurbs.IsClosedV)
            {
                for (int i = 0; i < tNurbs.m_oSurfaceNURBS.ControlPointCountU; ++i)
                {
                    tNurbs.m_oSurfaceNURBS.ControlPoints[i, tNurbs.m_oSurfaceNURBS.ControlPointCountV - 1] =
                        new Content.Data.PRCControlPointNURBS(tNurbs.m_oSurfaceNURBS.ControlPoints[i, 0]);
                }
            }

            // Trace only: it dumps the surface's control points and expanded knots, bounded by the
            // multiplicity sums computed above.
            prcReader.WriteString("***");
            for (int i = 0; i < tNurbs.m_oSurfaceNURBS.ControlPointCountU; ++i)
            {
                for (int j = 0; j < tNurbs.m_oSurfaceNURBS.ControlPointCountV; ++j)
                {
                    prcReader.WriteString("ActualControlPoint[" + i + "," + j + "] " +
                        tNurbs.m_oSurfaceNURBS.ControlPoints[i, j].ToString());
                }
            }
            for (int i = 0; i < tKnotsMultSumU; ++i)
                prcReader.WriteString("ActualKnotU[" + i + "] " + tNurbs.m_oSurfaceNURBS.KnotsU[i]);
            for (int j = 0; j < tKnotsMultSumV; ++j)
                prcReader.WriteString("ActualKnotV[" + j + "] " + tNurbs.m_oSurfaceNURBS.KnotsV[j]);
            prcReader.WriteString("***");

            prcReader.Dedent("CompressedNurbs");
            return tNurbs;
        }

        /// <summary>
        /// Fills the grid in three passes: the origin at full precision, then the first row and
        /// first column, then the interior. Each interior point is preceded by its 2-bit type code.
        /// </summary>
        private void ReadControlPoints(Mirilix.Core.NORTEVEX.PRC.PRCReader prcReader)
        {
            this.CompressedControlPoints = new BBVector3[this.ControlPointCountU, this.ControlPointCountV];
            this.ControlPointTypes = new uint[this.ControlPointCountU, this.ControlPointCountV];

            this.CompressedControlPoints[0, 0] = prcReader.ReadPoint3D("ControlPoint[0,0]");

            // Points along j in row 0 and along i in column 0 share the BitCountForIsoMin width.
            for (int j = 1; j < this.ControlPointCountV; j++)
                this.CompressedControlPoints[0, j] = prcReader.ReadPoint3DWithVariableBitNumber(this.NurbsTolerance, this.BitCountForIsoMin + 1, "ControlPoint[0," + j + "]");

            for (int i = 1; i < this.ControlPointCountU; i++)
                this.CompressedControlPoints[i, 0] = prcReader.ReadPoint3DWithVariableBitNumber(this.NurbsTolerance, this.BitCountForIsoMin + 1, "ControlPoint[" + i + ",0]");

            for (int i = 1; i < this.ControlPointCountU; i++)
            {
                for (int j = 1; j < this.ControlPointCountV; j++)
                {
                    this.ControlPointTypes[i, j] = prcReader.ReadUnsignedIntegerWithVariableBitNumber(2);
                    // A fresh vector is created before any coordinates are read, so a type-0
                    // point, or an axis that type 1 or 2 does not store, keeps the value new
                    // BBVector3() gives it.
                    this.CompressedControlPoints[i, j] = new BBVector3();
                    switch (this.ControlPointTypes[i, j])
                    {
                        case 1:
                            this.CompressedControlPoints[i, j].Z = prcReader.ReadDoubleWithVariableBitNumber(this.NurbsTolerance, this.BitCountForRest + 1);
                            break;
                        case 2:
                            this.CompressedControlPoints[i, j].X = prcReader.ReadDoubleWithVariableBitNumber(this.NurbsTolerance, this.BitCountForRest + 1);
                            this.CompressedControlPoints[i, j].Y = prcReader.ReadDoubleWithVariableBitNumber(this.NurbsTolerance, this.BitCountForRest + 1);
                            break;
                        case 3:
                            this.CompressedControlPoints[i, j].X = prcReader.ReadDoubleWithVariableBitNumber(this.NurbsTolerance, this.BitCountForRest + 1);
                            this.CompressedControlPoints[i, j].Y = prcReader.ReadDoubleWithVariableBitNumber(this.NurbsTolerance, this.BitCountForRest + 1);
                            this.CompressedControlPoints[i, j].Z = prcReader.ReadDoubleWithVariableBitNumber(this.NurbsTolerance, this.BitCountForRest + 1);
                            break;
                    }
                    prcReader.Print("ControlPoint[" + i + "," + j + "]{Type:" + this.ControlPointTypes[i, j] + "}", this.CompressedControlPoints[i, j]);
                }
            }
        }

        /// <summary>
        /// For U and then V, reads a chain of flags: 0 set means uniform; otherwise 1 set means
        /// non-uniform, or else 2 is tested for pseudo-uniform. Non-uniform vectors read explicit
        /// intervals; every other type value goes down the pseudo-uniform path and reads a low and
        /// high interval.
        /// </summary>
        private void ReadKnotVectors(Mirilix.Core.NORTEVEX.PRC.PRCReader prcReader)
        {
            if (prcReader.ReadBoolean("TypeParamUIs0"))
            {
                this.TypeParamU = 0;
                prcReader.WriteString("uniform knot vector");
                this.CompressedKnotsU = GetUniformKnotVector(this.MultiplicityInU);
            }
            else
            {
                // non-uniform
                if (prcReader.ReadBoolean("TypeParamUIs1"))
                {
                    this.TypeParamU = 1;
                    prcReader.WriteString("non-uniform knot vector");
                }
                // pseudo-uniform
                else if (prcReader.ReadBoolean("TypeParamUIs2"))
                {
                    this.TypeParamU = 2;
                    prcReader.WriteString("pseudo-uniform knot vector");
                }

                // This width drives both the tolerance and ReadCompressedDouble. For example, 10
                // bits gives a tolerance of 1/2^9, about 0.00195.
                uint tNumberBitParameter = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "numberBitParameter");
                double tToleranceParameter = 1.0 / Math.Pow(2, tNumberBitParameter - 1);
                prcReader.WriteString("ToleranceParamter: " + tToleranceParameter);

                if (this.TypeParamU == 1) // non-uniform
                {
                    // Stops KnotCountInU - 2 from wrapping around as an unsigned value when the
                    // array is sized.
                    if (this.KnotCountInU < 2)
                        throw new Exception("too few knots in non-uniform knot vector");
                    // The first and last knots are fixed at 0 and 1, so only the gaps between the
                    // remaining distinct knots are stored.
                    double[] tKnotIntervals = new double[this.KnotCountInU - 2];
                    for (int i = 0; i < tKnotIntervals.Length; ++i)
                        tKnotIntervals[i] = ReadCompressedDouble(tToleranceParameter, tNumberBitParameter, prcReader, "KnotIntervalU[" + i + "]");
                    this.CompressedKnotsU = GetNonUniformKnotVector(this.MultiplicityInU, tKnotIntervals);
                }
                else // pseudo-uniform
                {
                    double tLowInterval = ReadCompressedDouble(tToleranceParameter, tNumberBitParameter, prcReader, "LowInterval");
                    double tHighInterval = ReadCompressedDouble(tToleranceParameter, tNumberBitParameter, prcReader, "HighInterval");
                    this.CompressedKnotsU = GetPseudoUniformKnotVector(this.MultiplicityInU, tLowInterval, tHighInterval);
                }
            }
            // From here KnotCountInU counts expanded knots rather than distinct ones.
            this.KnotCountInU = (uint)this.CompressedKnotsU.Length;

            // V knot vector, decoded with the same flag chain and interval rules as U.
            if (prcReader.ReadBoolean("TypeParamVIs0"))
            {
                this.TypeParamV = 0;
                prcReader.WriteString("uniform knot vector");
                this.CompressedKnotsV = GetUniformKnotVector(this.MultiplicityInV);
            }
            else
            {
                // non-uniform
                if (prcReader.ReadBoolean("TypeParamVIs1"))
                {
                    this.TypeParamV = 1;
                    prcReader.WriteString("non-uniform knot vector");
                }
                // pseudo-uniform
                else if (prcReader.ReadBoolean("TypeParamVIs2"))
                {
                    this.TypeParamV = 2;
                    prcReader.WriteString("pseudo-uniform knot vector");
                }

                uint tNumberBitParameter = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "numberBitParameter");
                double tToleranceParameter = 1.0 / Math.Pow(2, tNumberBitParameter - 1);
                prcReader.WriteString("ToleranceParamter: " + tToleranceParameter);

                if (this.TypeParamV == 1) // non-uniform
                {
                    if (this.KnotCountInV < 2)
                        throw new Exception("too few knots in non-uniform knot vector");
                    double[] tKnotIntervals = new double[this.KnotCountInV - 2];
                    for (int i = 0; i < tKnotIntervals.Length; ++i)
                        tKnotIntervals[i] = ReadCompressedDouble(tToleranceParameter, tNumberBitParameter, prcReader, "KnotIntervalV[" + i + "]");
                    this.CompressedKnotsV = GetNonUniformKnotVector(this.MultiplicityInV, tKnotIntervals);
                }
                else // pseudo-uniform
                {
                    double tLowInterval = ReadCompressedDouble(tToleranceParameter, tNumberBitParameter, prcReader, "LowInterval");
                    double tHighInterval = ReadCompressedDouble(tToleranceParameter, tNumberBitParameter, prcReader, "HighInterval");
                    this.CompressedKnotsV = GetPseudoUniformKnotVector(this.MultiplicityInV, tLowInterval, tHighInterval);
                }
            }
            this.KnotCountInV = (uint)this.CompressedKnotsV.Length;
        }

        /// <summary>
        /// Reads one weight per control point. Above 30 bits, each weight is a full double;
        /// otherwise a tolerance is read first and each weight uses that many bits plus one.
        /// </summary>
        private void ReadWeights(Mirilix.Core.NORTEVEX.PRC.PRCReader prcReader)
        {
            try
            {
                var tWeightCount = this.ControlPointCountU * this.ControlPointCountV;
                this.Weights = new double[tWeightCount];
                if (this.Weights != null)
                {
                    uint tWeigthsBitCount = prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "NumberBitsWeight");

                    if (tWeigthsBitCount > 30)
                    {
                        for (int i = 0; i < tWeightCount; i++)
                            this.Weights[i] = prcReader.ReadDouble("Weights[" + i + "]");
                    }
                    else
                    {
                        double tWeightTolerance = prcReader.ReadDouble("WeightTolerance");
                        for (int i = 0; i < tWeightCount; i++)
                        {
                            this.Weights[i] = prcReader.ReadDoubleWithVariableBitNumber(tWeightTolerance, tWeigthsBitCount + 1);
                            prcReader.WriteString("Weights[" + i + "]: " + this.Weights[i]);
                        }
                    }
                }
            }
            catch
            {
                // The problem is logged to the trace, then the bare throw passes the original
                // exception on with its stack trace intact.
                prcReader.WriteString("problem with weight calculations");
                throw;
            }
        }

        /// <summary>
        /// Returns null unless this instance was produced by Read.
        /// </summary>
        internal Mirilix.Core.NORTEVEX.PRC.Types.Surface.PRCSurfaceNURBS GetSurface()
        {
            return this.m_oSurfaceNURBS;
        }

        /// <summary>
        /// Spaces distinct knots evenly across [0,1] and repeats each by its multiplicity. For
        /// example, {3,1,3} gives 0,0,0,0.5,1,1,1.
        /// </summary>
        private static double[] GetUniformKnotVector(uint[] pMultiplicities)
        {
            List<double> tKnots = new List<double>();
            for (int i = 0; i < pMultiplicities.Length; i++)
                for (int j = 0; j < pMultiplicities[i]; j++)
                    tKnots.Add((double)i / ((double)pMultiplicities.Length - 1.0));
            return tKnots.ToArray();
        }

        /// <summary>
        /// Pins the first knot to 0 and the last to 1, with each interior knot equal to the
        /// previous knot plus its interval. For example, {4,1,1,4} with intervals {0.3,0.4} gives
        /// 0,0,0,0,0.3,0.7,1,1,1,1.
        /// </summary>
        private static double[] GetNonUniformKnotVector(uint[] pMultiplicities, double[] pIntervals)
        {
            List<double> tKnots = new List<double>();
            for (int i = 0; i < pMultiplicities[0]; i++)
                tKnots.Add(0.0);
            for (int i = 1; i < pMultiplicities.Length - 1; i++)
            {
                double tKnot = tKnots[tKnots.Count - 1] + pIntervals[i - 1];
                for (int j = 0; j < pMultiplicities[i]; j++)
                    tKnots.Add(tKnot);
            }

            for (int i = 0; i < pMultiplicities[pMultiplicities.Length - 1]; i++)
                tKnots.Add(1.0);

            return tKnots.ToArray();
        }

        /// <summary>
        /// Returns the same evenly spaced knots as GetUniformKnotVector.
        /// </summary>
        private static double[] GetPseudoUniformKnotVector(uint[] pMultiplicities, double pLowInterval, double pHighInterval)
        {
            return GetUniformKnotVector(pMultiplicities);
        }

        /// <summary>
        /// Widths from 1 to 30 read a quantised value using width plus one bits; anything else,
        /// including 0, reads a full double.
        /// </summary>
        private static double ReadCompressedDouble(double pTolerance, uint pNumberBitParameter, Mirilix.Core.NORTEVEX.PRC.PRCReader prcReader, string pName = null)
        {
            if (pNumberBitParameter > 30 || pNumberBitParameter < 1)
                return prcReader.ReadDouble(pName);
            else
                return prcReader.ReadDoubleWithVariableBitNumber(pTolerance, pNumberBitParameter + 1, pName);
        }
    }
}
