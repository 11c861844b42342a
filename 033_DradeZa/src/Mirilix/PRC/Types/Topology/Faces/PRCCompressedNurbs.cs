/*
 * Decodes a compressed NURBS surface from a PRC bit stream and builds a PRCSurfaceNURBS from the
 * decoded values. Read takes the values in the exact order they sit in the stream: degrees,
 * per-knot multiplicities for U then V, closure flags and bit counts, then the control point grid,
 * the knot vectors and optional weights. Each step depends on the reader position the previous one
 * left. The control point counts derived from the multiplicity sums size the grid and weight
 * arrays read later. Once every property is set, the surface is constructed from this object, and
 * its edge control points are duplicated for each closed direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Topology.Faces {
    public class PRCCompressedNurbs {
        /// <summary>
        /// Surface built at the end of Read from this object's decoded properties; it stays null
        /// for an instance made by the public constructor, and that is what getSurface then
        /// returns.
        /// </summary>
        PRCSurfaceNURBS surfaceNURBS;

        #region properties

        public UInt32 DegreeInU { get; private set; }
        public UInt32 DegreeInV { get; private set; }
        public UInt32 KnotCountInU { get; private set; }
        public UInt32 KnotCountInV { get; private set; }
        /// <summary>
        /// One entry per distinct knot, giving how many times that knot repeats in the expanded
        /// knot vector; the sum over the array is the full knot count.
        /// </summary>
        public UInt32[] MultiplicityInU { get; private set; }
        public UInt32[] MultiplicityInV { get; private set; }
        public bool IsClosedU { get; private set; }
        public bool IsClosedV { get; private set; }
        public UInt32 BitCountForIsoMin { get; private set; }
        public UInt32 BitCountForRest { get; private set; }
        public UInt32 ControlPointCountU { get; private set; }
        public UInt32 ControlPointCountV { get; private set; }
        /// <summary>
        /// Values as read from the stream, indexed [u, v]; for interior points only the components
        /// named by ControlPointTypes are read.
        /// </summary>
        public PRCVector3d[,] CompressedControlPoints { get; private set; }
        public UInt32[,] ControlPointTypes { get; private set; }


        public UInt32 TypeParamU { get; private set; }
        public UInt32 TypeParamV { get; private set; }
        public double[] CompressedKnotsU { get; private set; }
        public double[] CompressedKnotsV { get; private set; }


        public bool IsRational { get; private set; }
        /// <summary>
        /// U*V weights in the order read; left null when IsRational is false.
        /// </summary>
        public double[] Weights { get; private set; }

        public double NurbsTolerance { get; private set; }
        #endregion

        public PRCCompressedNurbs() {
        }

        internal static PRCCompressedNurbs Read(PRCReader reader, PRCTopoCyrariaDataCompress pParentCyraria, Boolean pIsOwnerNurbs = true) {
            reader.Indent(@"CompressedNurbs");
            var result = new PRCCompressedNurbs();
            // The control point tolerance is a fifth of the parent's compressed tolerance; for
            // example a parent tolerance of 0.01 gives 0.002 for every variable-bit coordinate
            // read below.
            result.NurbsTolerance = pParentCyraria.CompressedTolerance / 5.0;
            // Nurbs
            result.DegreeInU = reader.ReadUnsignedIntegerWithVariableBitNumber(5, @"DegreeInU");
            result.DegreeInV = reader.ReadUnsignedIntegerWithVariableBitNumber(5, @"DegreeInV");
            result.KnotCountInU = reader.ReadUnsignedIntegerWithVariableBitNumber(16, @"KnotCountInU");
            // Rejects counts above 10000 before an array of that size is allocated for the
            // multiplicities.
            if(result.KnotCountInU > 10000) {
                throw new System.Exception(@"probably too many knots in nurbs surface, stopping to save memory");
            }
            // Multiplicities are stored in ceil(log2(degree + 2)) bits, or 2 bits for degree 0;
            // for example degree 3 gives ceil(log2 5) = 3 bits and degree 1 gives 2 bits. The same
            // variable is reused for V below and must be recomputed there.
            var numberOfBitForKnotMultiplicity = (UInt32)(result.DegreeInU > 0 ? ((UInt32)Math.Ceiling(Math.Log(result.DegreeInU + 2) / Math.Log(2))) : (2)); //2 for Hermite.
            result.MultiplicityInU = new UInt32[result.KnotCountInU];
            UInt32 lMultiplicityInUsum = 0;
            for(int i = 0; i < result.KnotCountInU; i++) {
                var lKnotMultiplicityContinuity = reader.ReadBoolean();
                //if multiplicity is the default (1 or the same multiplicity as the previous knot)
                if(!lKnotMultiplicityContinuity) {
                    result.MultiplicityInU[i] = reader.ReadUnsignedIntegerWithVariableBitNumber(numberOfBitForKnotMultiplicity, @"MultiplicityInU[" + i + @"]");
                } else {
                    // The first knot has no previous multiplicity to copy, so a set flag here is
                    // treated as corrupt input.
                    if(i == 0) {
                        throw new System.Exception(@"first knot multiplicity cannot repeat a previous multiplicity");
                    }
                    result.MultiplicityInU[i] = result.MultiplicityInU[i - 1];
                    reader.WriteString(@"MultiplicityInU[" + i + "]: " + result.MultiplicityInU[i] + "*");
                }
                // The running sum is the length of the expanded U knot vector and drives the
                // control point count below.
                lMultiplicityInUsum += result.MultiplicityInU[i];
            }
            reader.WriteString(@"KnotCountU(Multiplicities Summed): " + lMultiplicityInUsum);

            //V Parameter
            result.KnotCountInV = reader.ReadUnsignedIntegerWithVariableBitNumber(16, @"KnotCountInV");
            if(result.KnotCountInV > 10000) {
                throw new System.Exception(@"probably too many knots in nurbs surface, stopping to save memory");
            }
            numberOfBitForKnotMultiplicity = (UInt32)(result.DegreeInV > 0 ? ((UInt32)Math.Ceiling(Math.Log(result.DegreeInV + 2) / Math.Log(2))) : (2)); //2 for Hermite.
            result.MultiplicityInV = new UInt32[result.KnotCountInV];
            UInt32 lMultiplicityInVsum = 0;
            for(int i = 0; i < result.KnotCountInV; i++) {
                var lKnotMultiplicity = reader.ReadBoolean();
                //if multiplicity is the default (1 or the same multiplicity as the previous knot)
                if(!lKnotMultiplicity) {
                    result.MultiplicityInV[i] = reader.ReadUnsignedIntegerWithVariableBitNumber(numberOfBitForKnotMultiplicity, @"MultiplicityInV[" + i + @"]");
                } else if(i > 0) {
                    result.MultiplicityInV[i] = result.MultiplicityInV[i - 1];
                    reader.WriteString(@"MultiplicityInV[" + i + "]: " + result.MultiplicityInV[i] + "*");
                }
                lMultiplicityInVsum += result.MultiplicityInV[i];
            }
            reader.WriteString(@"KnotCountV(Multiplicities Summed): " + lMultiplicityInVsum);
            // Each sum must be at least degree + 2 so the unsigned subtraction below yields at
            // least one control point instead of wrapping around.
            if((long)lMultiplicityInUsum < (long)result.DegreeInU + 2 || (long)lMultiplicityInVsum < (long)result.DegreeInV + 2) {
                throw new System.Exception(@"knot multiplicities do not match the degree of the nurbs surface");
            }
            // Control points = expanded knot count - degree - 1; for example degree 3 with
            // multiplicities 4,4 gives 8 - 3 - 1 = 4 points in U.
            result.ControlPointCountU = lMultiplicityInUsum - result.DegreeInU + 1 - 2;
            result.ControlPointCountV = lMultiplicityInVsum - result.DegreeInV + 1 - 2;

            reader.WriteString(@"ControlPointCountU: " + result.ControlPointCountU + @" <- KnotCountU - DegreeInU + 1 - 2");
            reader.WriteString(@"ControlPointCountV: " + result.ControlPointCountV + @" <- KnotCountV - DegreeInV + 1 - 2");

            result.IsClosedU = reader.ReadBoolean(@"IsClosedU");
            result.IsClosedV = reader.ReadBoolean(@"IsClosedV");

            // Bit widths for the first row and column (BitCountForIsoMin) and for interior points
            // (BitCountForRest); ReadControlPointsAndTypes adds one to each.
            result.BitCountForIsoMin = reader.ReadUnsignedIntegerWithVariableBitNumber(20, @"BitCountForIsoMin");
            result.BitCountForRest = reader.ReadUnsignedIntegerWithVariableBitNumber(20, @"BitCountForRest");
            // These reads must stay in this order (control points, then knots, then the rational
            // flag and weights) to match the stream layout. ReadKnots also overwrites KnotCountInU
            // and KnotCountInV with the expanded lengths.
            result.ReadControlPointsAndTypes(reader);
            result.ReadKnots(reader);

            result.IsRational = reader.ReadBoolean(@"IsRational"); //=0 unless pIsOwnerNurbs
            if(result.IsRational) {
                result.ReadWeights(reader);
            }
            // The constructor receives this fully populated object, so it must come after every
            // read above.
            result.surfaceNURBS = new PRCSurfaceNURBS(result);
            // add tailing sample points if is closed
            if(result.IsClosedU) {
                for(int i = 0; i < result.surfaceNURBS.ControlPointCountV; i++) {
                    result.surfaceNURBS.ControlPoints[result.surfaceNURBS.ControlPointCountU - 1, i] = new PRCControlPointNURBS(result.surfaceNURBS.ControlPoints[0, i]);
                }
            }
            if(result.IsClosedV) {
                for(int i = 0; i < result.surfaceNURBS.ControlPointCountU; i++) {
                    result.surfaceNURBS.ControlPoints[i, result.surfaceNURBS.ControlPointCountV - 1] = new PRCControlPointNURBS(result.surfaceNURBS.ControlPoints[i, 0]);
                }
            }

            // Debug dump of the surface's final control points and knots. The knot loops run over
            // the multiplicity sums, which equal the lengths of CompressedKnotsU and
            // CompressedKnotsV as built in ReadKnots.
            reader.WriteString(@"***");
            for(int i=0; i< result.surfaceNURBS.ControlPointCountU; i++) {
                for(int j = 0; j < result.surfaceNURBS.ControlPointCountV; j++) {
                    reader.WriteString(@"ActualControlPoint[" + i + "," + j + @"] " + result.surfaceNURBS.ControlPoints[i, j].ToString());
                }
            }
            for(int i = 0; i < lMultiplicityInUsum; i++) {
                reader.WriteString(@"ActualKnotU[" + i + @"] " + result.surfaceNURBS.KnotsU[i]);
            }
            for(int i = 0; i < lMultiplicityInVsum; i++) {
                reader.WriteString(@"ActualKnotV[" + i + @"] " + result.surfaceNURBS.KnotsV[i]);
            }
            reader.WriteString(@"***");
            reader.Dedent(@"CompressedNurbs");

            return result;
        }
        #region ByteStreams


        /// <summary>
        /// Reads the control point grid in stream order. Point [0,0] is read as a full vector. The
        /// rest of row 0 along V and then the rest of column 0 along U follow, each with 1 +
        /// BitCountForIsoMin bits. Every interior point then follows row by row with 1 +
        /// BitCountForRest bits. Changing this order would misalign every later read from the
        /// stream.
        /// </summary>
        private void ReadControlPointsAndTypes(PRCReader reader) {
            CompressedControlPoints = new PRCVector3d[ControlPointCountU, ControlPointCountV];
            ControlPointTypes = new UInt32[ControlPointCountU, ControlPointCountV];
            CompressedControlPoints[0, 0] = PRCVector3d.Read(reader, "ControlPoint[0,0]");
            for(int j = 1; j < ControlPointCountV; j++) {
                ref var contPoint = ref CompressedControlPoints[0, j];
                contPoint = reader.ReadPoint3DWithVariableBitNumber(NurbsTolerance, 1 + BitCountForIsoMin, @"ControlPoint[0," + j + @"]");
            }
            for(int i = 1; i < ControlPointCountU; i++) {
                ref var contPoint = ref CompressedControlPoints[i, 0];
                contPoint = reader.ReadPoint3DWithVariableBitNumber(NurbsTolerance, 1 + BitCountForIsoMin, @"ControlPoint[" + i + @",0]");
            }
            //We now parse the rest of the control points
            for(int i = 1; i < ControlPointCountU; i++) {
                for(int j = 1; j < ControlPointCountV; j++) {
                    // A 2-bit type per interior point chooses which components follow: 0 none, 1 Z
                    // only, 2 X and Y, 3 all three. Components that are not read keep whatever the
                    // new PRCVector3d holds.
                    ControlPointTypes[i, j] = reader.ReadUnsignedIntegerWithVariableBitNumber(2, null);
                    CompressedControlPoints[i, j] = new PRCVector3d();
                    switch(ControlPointTypes[i, j]) {
                        case 1:
                            //Only Z component
                            CompressedControlPoints[i, j].Z = reader.ReadDoubleWithVariableBitNumber(NurbsTolerance, 1 + BitCountForRest, null);
                            break;
                        case 2:
                            //X and Y components
                            CompressedControlPoints[i, j].X = reader.ReadDoubleWithVariableBitNumber(NurbsTolerance, 1 + BitCountForRest, null);
                            CompressedControlPoints[i, j].Y = reader.ReadDoubleWithVariableBitNumber(NurbsTolerance, 1 + BitCountForRest, null);
                            break;
                        case 3:
                            //Full code: X, Y, and Z components with variable number of bits
                            CompressedControlPoints[i, j].X = reader.ReadDoubleWithVariableBitNumber(NurbsTolerance, 1 + BitCountForRest, null);
                            CompressedControlPoints[i, j].Y = reader.ReadDoubleWithVariableBitNumber(NurbsTolerance, 1 + BitCountForRest, null);
                            CompressedControlPoints[i, j].Z = reader.ReadDoubleWithVariableBitNumber(NurbsTolerance, 1 + BitCountForRest, null);
                            break;
                    }
                    CompressedControlPoints[i, j].WriteStringToReader(@"ControlPoint[" + i + "," + j + @"]{Type:" + ControlPointTypes[i, j] + @"}", reader);
                }
            }
        }

        /// <summary>
        /// Reads the U and then the V knot description. A set TypeParam...Is0 flag means uniform
        /// knots with no further data. Otherwise further flags pick non-uniform (1) or
        /// pseudo-uniform (2), and a 6-bit width follows. After that come either one interval per
        /// internal knot or a low and a high interval. Each direction ends by replacing its knot
        /// count with the expanded vector length.
        /// </summary>
        void ReadKnots(PRCReader reader) {
            //U Parameter
            //================================================================
            if(reader.ReadBoolean(@"TypeParamUIs0") == true) {
                TypeParamU = 0;
                reader.WriteString(@"uniform knot vector");
                CompressedKnotsU = pre(MultiplicityInU);
            } else {
                // Is2 is only read when Is1 is clear. If both are clear, TypeParamU keeps its
                // current value (0 on a fresh instance), and the low/high interval branch below is
                // taken.
                if(reader.ReadBoolean(@"TypeParamUIs1") == true) {
                    TypeParamU = 1;
                    reader.WriteString(@"non-uniform knot vector");
                } else if(reader.ReadBoolean(@"TypeParamUIs2") == true) {
                    TypeParamU = 2;
                    reader.WriteString(@"pseudo-uniform knot vector");
                }
                var numberBitParameter = reader.ReadUnsignedIntegerWithVariableBitNumber(6, @"numberBitParameter");
                // The parameter tolerance is 2^-(n-1); for example n = 10 gives 1/512.
                var toleranceParameter = 1.0 / Math.Pow(2, numberBitParameter - 1);
                reader.WriteString(@"ToleranceParamter: " + toleranceParameter);
                if(TypeParamU == 1) {
                    // Only internal knots carry an interval, so KnotCountInU - 2 values are read,
                    // or none with two or fewer knots; KnotCountInU here still holds the distinct
                    // count from Read.
                    var knotIntervals = new double[KnotCountInU > 2 ? KnotCountInU - 2 : 0]; //indices 1 thru Kn-1
                    for(int i = 0; i < knotIntervals.Length; i++) {
                        knotIntervals[i] = read(toleranceParameter, numberBitParameter, reader, @"KnotIntervalU[" + i + @"]");
                    }
                    CompressedKnotsU = pre(MultiplicityInU, knotIntervals);
                } else {
                    // Both intervals are read so the stream stays aligned for the V data that
                    // follows.
                    var lowInterval = read(toleranceParameter, numberBitParameter, reader, @"LowInterval");
                    var highInterval = read(toleranceParameter, numberBitParameter, reader, @"HighInterval");
                    CompressedKnotsU = pre(MultiplicityInU, lowInterval, highInterval);
                }
            }
            // From here on KnotCountInU holds the expanded length, equal to the sum of
            // MultiplicityInU, not the distinct knot count read in Read.
            KnotCountInU = (UInt32)CompressedKnotsU.Length;
            //V Parameter
            //================================================================
            if(reader.ReadBoolean(@"TypeParamVIs0") == true) {
                // The V branch mirrors U, reading its own flags, bit width and intervals directly
                // after the U data.
                TypeParamV = 0;
                reader.WriteString(@"uniform knot vector");
                CompressedKnotsV = pre(MultiplicityInV);
            } else {
                if(reader.ReadBoolean(@"TypeParamVIs1") == true) {
                    TypeParamV = 1;
                    reader.WriteString(@"non-uniform knot vector");
                } else if(reader.ReadBoolean(@"TypeParamVIs2") == true) {
                    TypeParamV = 2;
                    reader.WriteString(@"pseudo-uniform knot vector");
                }
                var numberBitParameter = reader.ReadUnsignedIntegerWithVariableBitNumber(6, @"numberBitParameter");
                var toleranceParameter = 1.0 / Math.Pow(2, numberBitParameter - 1);
                reader.WriteString(@"ToleranceParamter: " + toleranceParameter);
                if(TypeParamV == 1) {
                    var knotIntervals = new double[KnotCountInV > 2 ? KnotCountInV - 2 : 0]; //indices 1 thru Kn-1
                    for(int i = 0; i < knotIntervals.Length; i++) {
                        knotIntervals[i] = read(toleranceParameter, numberBitParameter, reader, @"KnotIntervalV[" + i + @"]");
                    }
                    CompressedKnotsV = pre(MultiplicityInV, knotIntervals);
                } else {
                    var lowInterval = read(toleranceParameter, numberBitParameter, reader, @"LowInterval");
                    var highInterval = read(toleranceParameter, numberBitParameter, reader, @"HighInterval");
                    CompressedKnotsV = pre(MultiplicityInV, lowInterval, highInterval);
                }
            }
            KnotCountInV = (UInt32)CompressedKnotsV.Length;
        }

        /// <summary>
        /// Reads U*V weights. A 6-bit width above 30 means every weight is a full double; otherwise
        /// a double tolerance comes first and each weight uses width + 1 bits. Any exception is
        /// logged to the reader and rethrown unchanged.
        /// </summary>
        private void ReadWeights(PRCReader reader) {
            try {
                var weightCount = ControlPointCountU * ControlPointCountV;
                Weights = new double[weightCount];
                if(Weights != null) {
                    var NumberBitshWeights = reader.ReadUnsignedIntegerWithVariableBitNumber(6, @"NumberBitsWeight");
                    if(NumberBitshWeights > 30) {
                        //No compression is available:
                        for(int i = 0; i < weightCount; i++) {
                            Weights[i] = reader.ReadDouble(@"Weights[" + i + @"]");
                        }
                    } else {
                        var toleranceForWeight = reader.ReadDouble(@"WeightTolerance");
                        for(int i = 0; i < weightCount; i++) {
                            Weights[i] = reader.ReadDoubleWithVariableBitNumber(toleranceForWeight, NumberBitshWeights + 1, null);
                            reader.WriteString(@"Weights[" + i + "]: " + Weights[i]);
                        }
                    }
                }
            } catch {
                reader.WriteString(@"problem with weight calculations");
                throw;
            }
        }
        #endregion
        /// <summary>
        /// Returns the surface built at the end of Read; null for an instance Read did not produce.
        /// </summary>
        internal PRCSurfaceNURBS getSurface() {
            return surfaceNURBS;
        }

        #region knotHelpers
        /// <summary>
        /// Uniform knot vector: distinct knot i sits at i / (count - 1), repeated by its
        /// multiplicity; for example multiplicities 4,1,4 give 0,0,0,0,0.5,1,1,1,1.
        /// </summary>
        static double[] pre(uint[] multiplicity) {
            List<double> result = new List<double>();
            for(int i = 0; i < multiplicity.Length; i++) {
                for(int j = 0; j < multiplicity[i]; j++) {
                    result.Add(i / (multiplicity.Length - 1.0));
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Non-uniform knot vector: the first knot is 0 and the last is 1. Each internal knot is
        /// the previous knot plus its interval, and every knot is repeated by its multiplicity. For
        /// example multiplicities 3,1,3 with interval 0.4 give 0,0,0,0.4,1,1,1. intervals needs at
        /// least multiplicity.Length - 2 entries.
        /// </summary>
        static double[] pre(uint[] multiplicity, double[] intervals) {
            List<double> result = new List<double>();
            //first element always 0.0
            for(int j = 0; j < multiplicity[0]; j++) {
                result.Add(0.0);
            }

            //then all the internal intervals
            for(int i = 1; i < multiplicity.Length - 1; i++) {
                var t = result[result.Count - 1] + intervals[i - 1];
                for(int j = 0; j < multiplicity[i]; j++) {
                    result.Add(t);
                }
            }
            //last element always 1.0
            for(int j = 0; j < multiplicity[multiplicity.Length - 1]; j++) {
                result.Add(1.0);
            }
            return result.ToArray();
        }

        static double[] pre(uint[] multiplicity, double lowInterval, double highInterval) {
            if(lowInterval < 0.0 || lowInterval > 1.0 || highInterval < 0.0 || highInterval > 1.0 || lowInterval + highInterval > 1.0) {
                return pre(multiplicity);
            }

            return pre(multiplicity);
        }

        /// <summary>
        /// Reads one knot interval. Widths from 1 to 30 use the variable-bit reader with width + 1
        /// bits and the given tolerance; any other width falls back to a full double.
        /// </summary>
        static double read(double tolerance, uint numberBitParameter, PRCReader reader, string debugname = null) {

            if(numberBitParameter > 30 || numberBitParameter < 1) {
                return reader.ReadDouble(debugname);
            }
            return reader.ReadDoubleWithVariableBitNumber(tolerance, numberBitParameter + 1, debugname);
        }
        #endregion
    }
}
