/*
 * Decodes a compressed NURBS surface from the PRC bit stream and keeps a PRCSurfaceNURBS built
 * from the decoded values. Read drives the whole decode. It reads the degrees and knot
 * multiplicities and derives the control-point counts from them. It then calls ReadControlPoints,
 * ReadKnotVectors and, for rational surfaces, ReadWeights in stream order, and each helper relies
 * on properties set before it. The static knot-vector builders expand per-knot multiplicities into
 * full knot arrays on the range 0 to 1. After decoding, a closed direction gets the last row or
 * column of the surface's control points rebuilt from the first, and GetSurface hands the result
 * to callers.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCCompressedNurbs
    {

        /// <summary>
        /// Surface assembled at the end of Read from this object's decoded values; GetSurface
        /// returns it, and it stays null for instances made through the public constructor.
        /// </summary>
        private PRCSurfaceNURBS m_oSurfaceNURBS;

        public UInt32 DegreeInU { get; private set; }
        public UInt32 DegreeInV { get; private set; }
        /// <summary>
        /// Holds the number of distinct knots while Read runs; ReadKnotVectors then replaces it
        /// with the expanded knot count, the sum of all multiplicities.
        /// </summary>
        public UInt32 KnotCountInU { get; private set; }
        public UInt32 KnotCountInV { get; private set; }
        public UInt32[] MultiplicityInU { get; private set; }
        public UInt32[] MultiplicityInV { get; private set; }
        public bool IsClosedU { get; private set; }
        public bool IsClosedV { get; private set; }
        /// <summary>
        /// Bit widths used by ReadControlPoints: BitCountForIsoMin for the first row and column,
        /// BitCountForRest for inner points, both passed with one added.
        /// </summary>
        public UInt32 BitCountForIsoMin { get; private set; }
        public UInt32 BitCountForRest { get; private set; }
        public UInt32 ControlPointCountU { get; private set; }
        public UInt32 ControlPointCountV { get; private set; }

        public BBVector3[,] CompressedControlPoints { get; private set; }
        /// <summary>
        /// Per inner control point, the 2-bit code telling which coordinates were stored; row 0 and
        /// column 0 are never assigned and stay 0.
        /// </summary>
        public UInt32[,] ControlPointTypes { get; private set; }
        public UInt32 TypeParamU { get; private set; }
        public UInt32 TypeParamV { get; private set; }
        public Double[] CompressedKnotsU { get; private set; }
        public Double[] CompressedKnotsV { get; private set; }
        public Boolean IsRational { get; private set; }
        public Double[] Weights { get; private set; }

        /// <summary>
        /// Quantization step for control-point coordinates, one fifth of the body's compressed
        /// tolerance.
        /// </summary>
        public Double NurbsTolerance { get; private set; }

        public PRCCompressedNurbs()
        {
            
        }

        internal static PRCCompressedNurbs Read(PRCReader prcReader, PRCTopoCyrariaDataCompress pCyrariaData, Boolean pReadType = true)
        {
            prcReader.Indent("CompressedNurbs");
            PRCCompressedNurbs o_NOutput = new PRCCompressedNurbs();

            // Example: a compressed tolerance of 0.01 gives a NurbsTolerance of 0.002.
            o_NOutput.NurbsTolerance = pCyrariaData.CompressedTolerance / 5.0;

            o_NOutput.DegreeInU = prcReader.ReadUnsignedIntegerWithVariableBitNumber(5, "DegreeInU");
            o_NOutput.DegreeInV = prcReader.ReadUnsignedIntegerWithVariableBitNumber(5, "DegreeInV");

            // Distinct knot count in U, stored in up to 16 bits; each knot then carries its own
            // multiplicity.
            o_NOutput.KnotCountInU = prcReader.ReadUnsignedIntegerWithVariableBitNumber(16, "KnotCountInU");

            if (o_NOutput.KnotCountInU > 10000)
            {
                throw new Exception(
                    "probably too many knots in nurbs surface, stopping to save memory");
            }


            //NewBitCount from the Degree in U
            int newBitCountForKnots = o_NOutput.DegreeInU > 0
                ? (int)Math.Ceiling(Math.Log(o_NOutput.DegreeInU + 2) / Math.Log(2))
                : 2;

            // Each multiplicity uses the width computed above, ceil(log2(degree + 2)) bits, or 2
            // bits for degree 0; for degree 3 that is ceil(log2 5) = 3 bits.
            o_NOutput.MultiplicityInU = new UInt32[o_NOutput.KnotCountInU];
            UInt32 sumKnotMultiplicitiesU = 0;
            for (int i = 0; i < o_NOutput.KnotCountInU; i++)
            {
                // A set flag means the knot repeats the previous multiplicity, so no value is
                // stored; a clear flag is followed by an explicit multiplicity.
                if (!prcReader.ReadBoolean())
                {
                    o_NOutput.MultiplicityInU[i] =
                        prcReader.ReadUnsignedIntegerWithVariableBitNumber(
                            (UInt32)newBitCountForKnots,
                            "MultiplicityInU[" + i + "]");

                }
                else
                {
                    // Knot 0 has no predecessor to repeat, so the stream is rejected.
                    if (i == 0)
                    {
                        throw new Exception("first knot multiplicity cannot repeat a previous multiplicity");
                    }
                    else
                    {
                        o_NOutput.MultiplicityInU[i] = o_NOutput.MultiplicityInU[i - 1];
                        prcReader.WriteString("MultiplicityInU[" + i + "]: " + o_NOutput.MultiplicityInU[i] + "*");
                    }
                }
                // The running sum is the full knot count in U, from which the control-point count
                // is derived below.
                sumKnotMultiplicitiesU += o_NOutput.MultiplicityInU[i];
            }
            prcReader.WriteString("KnotCountU(Multiplicities Summed): " + sumKnotMultiplicitiesU);

            o_NOutput.KnotCountInV = prcReader.ReadUnsignedIntegerWithVariableBitNumber(16, "KnotCountInV");

            if (o_NOutput.KnotCountInV > 10000)
            {
                throw new Exception(
                    "probably too many knots in nurbs surface, stopping to save memory");
            }

            // Same width rule, now taken from DegreeInV.
            newBitCountForKnots = o_NOutput.DegreeInV > 0
                ? (int)Math.Ceiling(Math.Log(o_NOutput.DegreeInV + 2) / Math.Log(2))
                : 2;

            o_NOutput.MultiplicityInV = new UInt32[o_NOutput.KnotCountInV];

            UInt32 sumKnotMultiplicitiesV = 0;

            // Mirrors the U loop, except that a repeat flag on knot 0 assigns nothing and leaves
            // that entry at its initial 0.
            for (int i = 0; i < o_NOutput.KnotCountInV; i++)
            {
                if (!prcReader.ReadBoolean())
                {
                    o_NOutput.MultiplicityInV[i] =
                        prcReader.ReadUnsignedIntegerWithVariableBitNumber(
                            (UInt32)newBitCountForKnots,
                            "MultiplicityInV[" + i + "]");

                }
                else
                {
                    if (i != 0)
                    {
                        o_NOutput.MultiplicityInV[i] = o_NOutput.MultiplicityInV[i - 1];
                        prcReader.WriteString("MultiplicityInV[" + i + "]: " + o_NOutput.MultiplicityInV[i] + "*");
                    }
                }

                sumKnotMultiplicitiesV += o_NOutput.MultiplicityInV[i];
            }
            prcReader.WriteString("KnotCountV(Multiplicities Summed): " + sumKnotMultiplicitiesV);

            // A surface needs more than degree + 1 knots in each direction; this check also keeps
            // the unsigned subtraction below from wrapping, and the UInt64 casts keep the addition
            // from wrapping.
            if ((UInt64)sumKnotMultiplicitiesU <= (UInt64)o_NOutput.DegreeInU + 1 ||
                (UInt64)sumKnotMultiplicitiesV <= (UInt64)o_NOutput.DegreeInV + 1)
            {
                throw new Exception(
                    "knot multiplicities do not match the degree of the nurbs surface");
            }

            // Knots = control points + degree + 1, so the count is sum - degree - 1; example:
            // degree 3 with summed multiplicities 8 gives 8 - 3 + 1 - 2 = 4 control points.
            o_NOutput.ControlPointCountU = sumKnotMultiplicitiesU - o_NOutput.DegreeInU + 1 - 2;
            o_NOutput.ControlPointCountV = sumKnotMultiplicitiesV - o_NOutput.DegreeInV + 1 - 2;

            // The product is taken in 64 bits so it cannot wrap before the comparison; the 2D
            // arrays and the weight count rely on this bound.
            if ((UInt64)o_NOutput.ControlPointCountU * o_NOutput.ControlPointCountV > int.MaxValue)
            {
                throw new Exception(
                    "probably too many control points in nurbs surface, stopping to save memory");
            }

            prcReader.WriteString("ControlPointCountU: " + o_NOutput.ControlPointCountU + " <- KnotCountU - DegreeInU + 1 - 2");
            prcReader.WriteString("ControlPointCountV: " + o_NOutput.ControlPointCountV + " <- KnotCountV - DegreeInV + 1 - 2");

            o_NOutput.IsClosedU = prcReader.ReadBoolean("IsClosedU");
            o_NOutput.IsClosedV = prcReader.ReadBoolean("IsClosedV");

            // Read before any point data because ReadControlPoints uses both widths.
            o_NOutput.BitCountForIsoMin = prcReader.ReadUnsignedIntegerWithVariableBitNumber(20, "BitCountForIsoMin");
            o_NOutput.BitCountForRest = prcReader.ReadUnsignedIntegerWithVariableBitNumber(20, "BitCountForRest");


            // Order matters: points, then knot vectors, then the rational flag and weights,
            // matching the stream layout.
            o_NOutput.ReadControlPoints(prcReader);
            o_NOutput.ReadKnotVectors(prcReader);

            o_NOutput.IsRational = prcReader.ReadBoolean("IsRational");
            if (o_NOutput.IsRational)
            {
                o_NOutput.ReadWeights(prcReader);
            }

            //temporarily store knot and controlpoint values, because later we have auto-manipulations targeting on better more stable results
            o_NOutput.m_oSurfaceNURBS = new PRCSurfaceNURBS(o_NOutput);


            // For a closed U direction the last row of the surface's control points is replaced by
            // points built from row 0, so the seam coincides; CompressedControlPoints keeps the
            // decoded values.
            if (o_NOutput.IsClosedU)
            {
                for (int i = 0; i < o_NOutput.m_oSurfaceNURBS.ControlPointCountV; i++)
                {
                    o_NOutput.m_oSurfaceNURBS.ControlPoints[o_NOutput.m_oSurfaceNURBS.ControlPointCountU - 1, i] =
                        new PRCControlPointNURBS(o_NOutput.m_oSurfaceNURBS.ControlPoints[0, i]);
                }
            }

            // Same for V: the last column is rebuilt from column 0, and when both directions are
            // closed this runs after the U pass.
            if (o_NOutput.IsClosedV)
            {
                for (int i = 0; i < o_NOutput.m_oSurfaceNURBS.ControlPointCountU; i++)
                {
                    o_NOutput.m_oSurfaceNURBS.ControlPoints[i, o_NOutput.m_oSurfaceNURBS.ControlPointCountV - 1] =
                        new PRCControlPointNURBS(o_NOutput.m_oSurfaceNURBS.ControlPoints[i, 0]);
                }
            }

            prcReader.WriteString("***");
            // Diagnostic dump of the surface's control points and knots; the knot loops index up
            // to the summed multiplicities in each direction.
            for (int i = 0; i < o_NOutput.m_oSurfaceNURBS.ControlPointCountU; i++)
            {
                for (int j = 0; j < o_NOutput.m_oSurfaceNURBS.ControlPointCountV; j++)
                {
                    prcReader.WriteString("ActualControlPoint[" + i + "," + j + "] " + o_NOutput.m_oSurfaceNURBS.ControlPoints[i, j]);

                }
            }

            for (int i = 0; i < sumKnotMultiplicitiesU; i++)
            {
                prcReader.WriteString("ActualKnotU[" + i + "] " + o_NOutput.m_oSurfaceNURBS.KnotsU[i]);
            }
            for (int i = 0; i < sumKnotMultiplicitiesV; i++)
            {
                prcReader.WriteString("ActualKnotV[" + i + "] " + o_NOutput.m_oSurfaceNURBS.KnotsV[i]);
            }
            prcReader.WriteString("***");
            prcReader.Dedent("CompressedNurbs");
            return o_NOutput;
        }

        /// <summary>
        /// Stream order: point [0,0] at full precision, then the rest of row 0 along V, then the
        /// rest of column 0 along U, each with BitCountForIsoMin + 1 bits, then every inner point
        /// row by row with a 2-bit type and its stored coordinates.
        /// </summary>
        private void ReadControlPoints(PRCReader prcReader)
        {
            CompressedControlPoints = new BBVector3[ControlPointCountU, ControlPointCountV];
            ControlPointTypes = new UInt32[ControlPointCountU, ControlPointCountV];
            CompressedControlPoints[0, 0] = prcReader.ReadPoint3D("ControlPoint[0,0]");
            for (int i = 1; i < ControlPointCountV; i++)
            {
                CompressedControlPoints[0, i] = prcReader.ReadPoint3DWithVariableBitNumber(NurbsTolerance, BitCountForIsoMin + 1, "ControlPoint[0,"+i+"]");
            }
            for (int i = 1; i < ControlPointCountU; i++)
            {
                CompressedControlPoints[i, 0] = prcReader.ReadPoint3DWithVariableBitNumber(NurbsTolerance, BitCountForIsoMin + 1, "ControlPoint[" + i + ",0]");
            }

            for (int i = 1; i < ControlPointCountU; i++)
            {
                for (int j = 1; j < ControlPointCountV; j++)
                {
                    // Type 0 stores no coordinate, 1 stores Z, 2 stores X and Y, and 3 stores X, Y
                    // and Z; any coordinate not read keeps the value of the newly constructed
                    // vector.
                    ControlPointTypes[i,j] = prcReader.ReadUnsignedIntegerWithVariableBitNumber(
                        2);
                    CompressedControlPoints[i, j] = new BBVector3();
                    switch (ControlPointTypes[i, j])
                    {
                        case 1:
                            CompressedControlPoints[i,j].Z =
                                prcReader.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            break;
                        case 2:
                            CompressedControlPoints[i,j].X =
                                prcReader.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            CompressedControlPoints[i,j].Y =
                                prcReader.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            break;
                        case 3:
                            CompressedControlPoints[i,j].X =
                                prcReader.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            CompressedControlPoints[i,j].Y =
                                prcReader.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest + 1);
                            CompressedControlPoints[i,j].Z =
                                prcReader.ReadDoubleWithVariableBitNumber(NurbsTolerance, BitCountForRest+1);
                            break;
                    }
                    prcReader.Print("ControlPoint["+i+","+j+"]{Type:"+ControlPointTypes[i,j]+"}", CompressedControlPoints[i, j]);
                }
            }

        }

        /// <summary>
        /// Reads the U then the V parameterization and replaces the distinct knot counts with
        /// expanded lengths; must run after the multiplicities are read.
        /// </summary>
        private void ReadKnotVectors(PRCReader prcReader)
        {
            // Flags are tested in sequence: a set TypeParamUIs0 means uniform and nothing more is
            // read; otherwise TypeParamUIs1 chooses non-uniform, else TypeParamUIs2 chooses
            // pseudo-uniform. If neither is set, TypeParamU keeps its default 0 and the
            // interval-pair branch below is taken.
            if (prcReader.ReadBoolean("TypeParamUIs0"))
            {
                TypeParamU = 0;
                prcReader.WriteString("uniform knot vector");
                CompressedKnotsU = GetUniformKnotVector(MultiplicityInU);
            }
            else
            {
                if (prcReader.ReadBoolean("TypeParamUIs1"))
                {
                    TypeParamU = 1;
                    prcReader.WriteString("non-uniform knot vector");
                }
                else if (prcReader.ReadBoolean("TypeParamUIs2"))
                {
                    TypeParamU = 2;
                    prcReader.WriteString("pseudo-uniform knot vector");
                }

                var numberBitParameter =
                    prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "numberBitParameter");
                // Parameter step from the bit count: for numberBitParameter 10 the tolerance is
                // 1/2^9 = 1/512.
                var tolerance = 1.0 / Math.Pow(2, (double)(numberBitParameter - 1));
                prcReader.WriteString("ToleranceParamter: " + tolerance);
                if (TypeParamU == 1)
                {
                    // One interval per interior knot; the first and last knots are fixed at 0 and
                    // 1, so KnotCountInU - 2 intervals are read.
                    Double[] intervals = new Double[KnotCountInU - 2];
                    for (int i = 0; i < intervals.Length; i++)
                    {
                        intervals[i] = ReadCompressedDouble(tolerance, numberBitParameter, prcReader, "KnotIntervalU[" + i + "]");
                    }
                    CompressedKnotsU = GetNonUniformKnotVector(MultiplicityInU, intervals);
                }
                else
                {
                    // Both values are read to advance the stream, though the pseudo-uniform
                    // builder ignores them.
                    var lowInterval = ReadCompressedDouble(tolerance, numberBitParameter, prcReader, "LowInterval");
                    var highInterval = ReadCompressedDouble(tolerance, numberBitParameter, prcReader, "HighInterval");

                    CompressedKnotsU = GetPseudoUniformKnotVector(MultiplicityInU, lowInterval, highInterval);
                }
            }

            // From here on KnotCountInU is the expanded knot count; for example, multiplicities
            // [4,1,4] give 9.
            KnotCountInU = (uint)CompressedKnotsU.Length;

            // V is decoded exactly like U, with its own flags, bit count and tolerance.
            if (prcReader.ReadBoolean("TypeParamVIs0"))
            {
                TypeParamV = 0;
                prcReader.WriteString("uniform knot vector");
                CompressedKnotsV = GetUniformKnotVector(MultiplicityInV);
            }
            else
            {
                if (prcReader.ReadBoolean("TypeParamVIs1"))
                {
                    TypeParamV = 1;
                    prcReader.WriteString("non-uniform knot vector");
                }
                else if (prcReader.ReadBoolean("TypeParamVIs2"))
                {
                    TypeParamV = 2;
                    prcReader.WriteString("pseudo-uniform knot vector");
                }

                var numberBitParameter =
                    prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "numberBitParameter");
                var tolerance = 1.0 / Math.Pow(2, (double)(numberBitParameter - 1));
                prcReader.WriteString("ToleranceParamter: " + tolerance);

                if (TypeParamV == 1)
                {
                    Double[] intervals = new Double[KnotCountInV - 2];
                    for (int i = 0; i < intervals.Length; i++)
                    {
                        intervals[i] = ReadCompressedDouble(tolerance, numberBitParameter, prcReader, "KnotIntervalV[" + i + "]");
                    }
                    CompressedKnotsV = GetNonUniformKnotVector(MultiplicityInV, intervals);
                }
                else
                {
                    var lowInterval = ReadCompressedDouble(tolerance, numberBitParameter, prcReader, "LowInterval");
                    var highInterval = ReadCompressedDouble(tolerance, numberBitParameter, prcReader, "HighInterval");

                    CompressedKnotsV = GetPseudoUniformKnotVector(MultiplicityInV, lowInterval, highInterval);
                }
            }

            KnotCountInV = (uint)CompressedKnotsV.Length;
        }

        /// <summary>
        /// Weights are stored one per control point in flat order; more than 30 bits means full
        /// doubles, otherwise a shared tolerance precedes values of numberBitsWeight + 1 bits each.
        /// </summary>
        private void ReadWeights(PRCReader prcReader)
        {
            try
            {
                // The product cannot exceed int.MaxValue because Read checks it before any points
                // are decoded.
                UInt32 count = ControlPointCountU * ControlPointCountV;
                Weights = new Double[count];
                if (Weights != null)
                {
                    var numberBitsWeight =
                        prcReader.ReadUnsignedIntegerWithVariableBitNumber(6, "NumberBitsWeight");
                    if (numberBitsWeight > 30)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            Weights[i] = prcReader.ReadDouble("Weights[" + i + "]");
                        }
                    }
                    else
                    {
                        var weightTolerance = prcReader.ReadDouble("WeightTolerance");

                        for (int i = 0; i < count; i++)
                        {
                            Weights[i] = prcReader.ReadDoubleWithVariableBitNumber(weightTolerance,
                                    numberBitsWeight + 1);
                            prcReader.WriteString("Weights["+i+"]: " + Weights[i]);
                        }
                    }


                }
            }
            catch
            {
                // Logs a marker to the reader's output, then rethrows with the original stack
                // trace.
                prcReader.WriteString("problem with weight calculations");
                throw;
            }
        }

        /// <summary>
        /// Returns the surface built in Read, so it is only set on instances produced by Read.
        /// </summary>
        internal PRCSurfaceNURBS GetSurface()
        {
            return m_oSurfaceNURBS;
        }

        /// <summary>
        /// Distinct knot i gets the value i/(n-1), repeated by its multiplicity; example: [3,1,1,3]
        /// gives 0,0,0,1/3,2/3,1,1,1, eight knots on the range 0 to 1.
        /// </summary>
        static Double[] GetUniformKnotVector(UInt32[] pMultiplicities)
        {
            var vector = new List<double>();
            for (var i = 0; i < pMultiplicities.Length; i++)
            {
                for (var j = 0; j < pMultiplicities[i]; j++)
                {
                    vector.Add((double)i / (pMultiplicities.Length-1));
                }
            }

            return vector.ToArray();
        }

        /// <summary>
        /// The first knot is fixed at 0 and the last at 1, each repeated by its multiplicity, and
        /// each interior knot is the previous value plus its interval. Example: multiplicities
        /// [4,1,4] with interval [0.5] give 0,0,0,0,0.5,1,1,1,1. The last knot is 1.0 whatever the
        /// intervals sum to.
        /// </summary>
        static Double[] GetNonUniformKnotVector(UInt32[] pMultiplicities, Double[] pIntervals)
        {
            var vector = new List<Double>();
            for (var j = 0; j < pMultiplicities[0]; j++)
            {
                vector.Add(0);
            }

            for (var i = 1; i < pMultiplicities.Length - 1; i++)
            {
                var iNumber = vector[vector.Count - 1] + pIntervals[i - 1];
                for (var j = 0; j < pMultiplicities[i]; j++)
                {
                    vector.Add(iNumber);
                }
            }

            for (var j = 0; j < pMultiplicities[pMultiplicities.Length - 1]; j++)
            {
                vector.Add(1.0);
            }

            return vector.ToArray();
        }

        /// <summary>
        /// Returns the same vector as the uniform case; the low and high intervals do not change
        /// the result.
        /// </summary>
        static Double[] GetPseudoUniformKnotVector(UInt32[] pMultiplicities, Double pLowInterval, Double pHighInterval)
        {
            return GetUniformKnotVector(pMultiplicities);
        }

        /// <summary>
        /// Bit counts 1 to 30 select a quantized value of pNumberBitParameter + 1 bits at
        /// pTolerance; 0 or anything above 30 falls back to a full double.
        /// </summary>
        static Double ReadCompressedDouble(Double pTolerance, UInt32 pNumberBitParameter, PRCReader prcReader, string pName = null)
        {
            if (pNumberBitParameter <= 30 && pNumberBitParameter >= 1)
            {
                return prcReader.ReadDoubleWithVariableBitNumber(pTolerance, pNumberBitParameter + 1, pName);
            }
            else
            {
                return prcReader.ReadDouble(pName);
            }
        }
    }
}
