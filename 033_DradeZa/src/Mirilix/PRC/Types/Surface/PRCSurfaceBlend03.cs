/*
 * Reads a blend-surface record made of per-sample points, tangents and angles, rebuilds four
 * curves from those samples, and evaluates surface points from them. ReadFromFile pulls every
 * array from the reader in a fixed interleaved order and then calls generateCurve. generateCurve
 * turns points, tangents and parameter multiplicities into the curves held in the four mShape
 * fields. GetPoint samples three of those curves at the re-parameterized U and sweeps a circle
 * around the bottom curve by an angle that grows with V. A record whose curves fail to build still
 * loads, and GetPoint then returns the zero vector.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    public class PRCSurfaceBlend03 : APRCSurface
    {
        /// <summary>
        /// Assigned only in generateCurve: mShapeBottom from CenterPoints, mShapeTop from
        /// Rail1Points, mShapeRail from Rail2Points, and mShapeKVN from Rail2AnglesV carried in X.
        /// Each stays null unless its block finishes, and GetPoint checks all four.
        /// </summary>
        private PRCCurveNURBS mShapeBottom, mShapeTop, mShapeRail, mShapeKVN;

        private PRCTopoContext mContext;
        /// <summary>
        /// Sum of Multiplicities, accumulated while reading. It equals the length of every knot
        /// vector generateCurve builds and serves as their initial list capacity.
        /// </summary>
        private int mTotalMultiplicity;
        private static int mSurfaceBlend03Count;

        private PRCSurfaceTransformation mTransform;
        public PRCSurfaceTransformation Transform
        {
            get { return this.mTransform; }
            private set { this.mTransform = value; }
        }

        private PRCSurfaceUVParameterization mUVParameterization;
        public PRCSurfaceUVParameterization UVParameterization
        {
            get { return this.mUVParameterization; }
            private set { this.mUVParameterization = value; }
        }

        /// <summary>
        /// Number of samples. Every per-element array is allocated with this length, and
        /// generateCurve walks spans between consecutive samples.
        /// </summary>
        private int mElementCount;
        public int ElementCount
        {
            get { return mElementCount; }
            private set { mElementCount = value; }
        }

        /// <summary>
        /// One parameter per sample; generateCurve repeats Parameters[i] Multiplicities[i] times to
        /// form each knot vector.
        /// </summary>
        private double[] mParameters;
        public double[] Parameters
        {
            get { return mParameters; }
            private set { mParameters = value; }
        }

        /// <summary>
        /// Besides repeating knots, a multiplicity above one at a sample makes generateCurve insert
        /// tangent handle points next to that sample.
        /// </summary>
        private int[] mMultiplicities;
        public int[] Multiplicities
        {
            get { return mMultiplicities; }
            private set { mMultiplicities = value; }
        }

        private PRCVector3d[] mCenterPoints;
        public PRCVector3d[] CenterPoints
        {
            get { return mCenterPoints; }
            private set { mCenterPoints = value; }
        }

        private PRCVector3d[] mRail1Points;
        public PRCVector3d[] Rail1Points
        {
            get { return mRail1Points; }
            private set { mRail1Points = value; }
        }

        private PRCVector3d[] mRail2Points;
        public PRCVector3d[] Rail2Points
        {
            get { return mRail2Points; }
            private set { mRail2Points = value; }
        }

        private PRCVector3d[] mCenterTangents;
        public PRCVector3d[] CenterTangents
        {
            get { return mCenterTangents; }
            private set { mCenterTangents = value; }
        }

        private PRCVector3d[] mRail1Tangents;
        public PRCVector3d[] Rail1Tangents
        {
            get { return mRail1Tangents; }
            private set { mRail1Tangents = value; }
        }

        private PRCVector3d[] mRail2Tangents;
        public PRCVector3d[] Rail2Tangents
        {
            get { return mRail2Tangents; }
            private set { mRail2Tangents = value; }
        }

        private PRCVector3d[] mCenterSecondDerivatives;
        public PRCVector3d[] CenterSecondDerivatives
        {
            get { return mCenterSecondDerivatives; }
            private set { mCenterSecondDerivatives = value; }
        }

        private PRCVector3d[] mRail1SecondDerivatives;
        public PRCVector3d[] Rail1SecondDerivatives
        {
            get { return mRail1SecondDerivatives; }
            private set { mRail1SecondDerivatives = value; }
        }

        private PRCVector3d[] mRail2SecondDerivatives;
        public PRCVector3d[] Rail2SecondDerivatives
        {
            get { return mRail2SecondDerivatives; }
            private set { mRail2SecondDerivatives = value; }
        }

        private double[] mRail2AnglesV;
        public double[] Rail2AnglesV 
        { 
            get { return mRail2AnglesV; }
            private set { mRail2AnglesV = value; }
        }

        private double[] mRail2DerivativesV;
        public double[] Rail2DerivativesV
        {
            get { return mRail2DerivativesV; }
            private set { mRail2DerivativesV = value; }
        }

        private double[] mRail2SecondDerivativesV;
        public double[] Rail2SecondDerivativesV 
        {
            get { return mRail2SecondDerivativesV; }
            private set { mRail2SecondDerivativesV = value; }
        }

        /// <summary>
        /// Divisor in GetPoint: the interpolated angle is divided by it, so a V equal to this value
        /// sweeps exactly the interpolated angle.
        /// </summary>
        private double mRail2ParameterV;
        public double Rail2ParameterV 
        {
            get { return mRail2ParameterV; }
            private set { mRail2ParameterV = value; }
        }

        /// <summary>
        /// Replaced together with TrimVMax by 0 and 1 when the stored maximum is below the minimum.
        /// </summary>
        private double mTrimVMin;
        public double TrimVMin 
        {
            get { return mTrimVMin; }
            private set { mTrimVMin = value; }
        }

        private double mTrimVMax;
        public double TrimVMax 
        {
            get { return mTrimVMax; }
            private set { mTrimVMax = value; }
        }

        private int[] mReservedInt;
        public int[] ReservedInt
        {
            get { return mReservedInt; }
            private set { mReservedInt = value; }
        }

        private byte mReservedChar0;
        public byte ReservedChar0
        {
            get { return mReservedChar0; }
            private set { mReservedChar0 = value; }
        }
        

        private byte mReservedChar1;
        public byte ReservedChar1
        {
            get { return mReservedChar1; }
            private set { mReservedChar1 = value; }
        }

        private byte mReservedChar2;
        public byte ReservedChar2
        {
            get { return mReservedChar2; }
            private set { mReservedChar2 = value; }
        }

        private int mNumberOfSupplimentalDoubles;
        public int NumberOfSupplimentalDoubles
        {
            get { return mNumberOfSupplimentalDoubles; }
            private set { mNumberOfSupplimentalDoubles = value; }
        }

        private double[] mSupplimentalDoubles;
        public double[] SupplimentalDoubles
        {
            get { return mSupplimentalDoubles; }
            private set { mSupplimentalDoubles = value; }
        }

        int deltaV = 67;

        /// <summary>
        /// This type code must match the value ReadFromFile checks.
        /// </summary>
        public PRCSurfaceBlend03()
            : base(0x4F)
        { }

        /// <summary>
        /// Consumes the record strictly in stream order. It returns null on a type mismatch or a
        /// negative element count. Otherwise it returns a surface whose curves have already been
        /// generated from the data just read.
        /// </summary>
        internal static APRCSurface ReadFromFile(PRCReader pReader, PRCTopoContext pContext, bool pCheckWrittenType)
        {
            // The check runs before Indent, so this early return needs no Dedent. When
            // pCheckWrittenType is false, nothing is read here.
            if (pCheckWrittenType && pReader.ReadUnsignedInteger("Blend03Type( " + 0x4F  + ")") !=  0x4F)
                return null;

            var oSurface = new PRCSurfaceBlend03();

            pReader.Indent("SurfaceBlend03");
            oSurface.mContext = pContext;
            // Base data precedes the transformation and parameterization in the stream.
            oSurface.ReadBase(pReader);
            oSurface.Transform             = PRCSurfaceTransformation.ReadFromFile(pReader, false);
            oSurface.UVParameterization    = PRCSurfaceUVParameterization.ReadFromFile(pReader, true);
            oSurface.ElementCount = pReader.ReadInteger("ElementCount");
            // A negative count aborts, and Dedent is called first so Indent and Dedent stay
            // paired. A count of zero passes and produces empty arrays.
            if (oSurface.ElementCount < 0)
            {
                pReader.Dedent("SurfaceBlend03");
                return null;
            }

            var oParameters = new List<double>();
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oParameters.Add(pReader.ReadDouble("Parameters[" + i + "]"));
            }
            oSurface.Parameters = oParameters.ToArray();
            // Every per-element array is allocated up front, because the loops below fill several
            // arrays per index in one pass.
            oSurface.Multiplicities = new int[oSurface.ElementCount];

            oSurface.CenterPoints = new PRCVector3d[oSurface.ElementCount];
            oSurface.CenterTangents = new PRCVector3d[oSurface.ElementCount];
            oSurface.CenterSecondDerivatives = new PRCVector3d[oSurface.ElementCount];
            
            oSurface.Rail1Points = new PRCVector3d[oSurface.ElementCount];
            oSurface.Rail1Tangents = new PRCVector3d[oSurface.ElementCount];
            oSurface.Rail1SecondDerivatives = new PRCVector3d[oSurface.ElementCount];

            oSurface.Rail2Points = new PRCVector3d[oSurface.ElementCount];
            oSurface.Rail2Tangents = new PRCVector3d[oSurface.ElementCount];
            oSurface.Rail2SecondDerivatives = new PRCVector3d[oSurface.ElementCount];

            oSurface.Rail2AnglesV = new double[oSurface.ElementCount];
            oSurface.Rail2DerivativesV = new double[oSurface.ElementCount];
            oSurface.Rail2SecondDerivativesV = new double[oSurface.ElementCount];

            // Reset, then summed per sample; for example, multiplicities 6 and 6 give 12.
            oSurface.mTotalMultiplicity = 0;
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Multiplicities[i] = pReader.ReadInteger("Multiplicities[" + i + "]");
                oSurface.mTotalMultiplicity += oSurface.Multiplicities[i];
            }

            // For each index the stream holds the Rail1, Rail2 and then Center point, which is not
            // the property order. Reordering these reads would shift every value into the wrong
            // array.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail1Points[i] = PRCVector3d.Read(pReader, "Rail1Points[" + i + "]");
                oSurface.Rail2Points[i] = PRCVector3d.Read(pReader, "Rail2Points[" + i + "]");
                oSurface.CenterPoints[i] = PRCVector3d.Read(pReader, "CenterPoints[" + i + "]");

            }

            // All angles come as one block after all the points, not interleaved with them.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail2AnglesV[i] = pReader.ReadDouble("Rail2AnglesV[" + i + "]");
            }

            // Tangents use the same Rail1, Rail2, Center order per index as the points.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail1Tangents[i] = PRCVector3d.Read(pReader, "Rail1Tangents[" + i + "]");
                oSurface.Rail2Tangents[i] = PRCVector3d.Read(pReader, "Rail2Tangents[" + i + "]");
                oSurface.CenterTangents[i] = PRCVector3d.Read(pReader, "CenterTangents[" + i + "]");
            }

            // First V derivatives of the angles, one per sample; generateCurve uses them to size
            // the handles of the angle curve.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail2DerivativesV[i] = pReader.ReadDouble("Rail2DerivativesV[" + i + "]");
            }

            // Second derivatives keep the same per-index triplet order.
            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail1SecondDerivatives[i] = PRCVector3d.Read(pReader, "Rail1SecondDerivatives[" + i + "]");
                oSurface.Rail2SecondDerivatives[i] = PRCVector3d.Read(pReader, "Rail2SecondDerivatives[" + i + "]");
                oSurface.CenterSecondDerivatives[i] = PRCVector3d.Read(pReader, "CenterSecondDerivatives[" + i + "]");
            }

            for (int i = 0; i < oSurface.ElementCount; i++)
            {
                oSurface.Rail2SecondDerivativesV[i] = pReader.ReadDouble("Rail2SecondDerivativesV[" + i + "]");
            }

            // These three scalars follow every per-element block.
            oSurface.Rail2ParameterV = pReader.ReadDouble("Rail2ParameterV");
            oSurface.TrimVMin = pReader.ReadDouble("TrimVMin");
            oSurface.TrimVMax = pReader.ReadDouble("TrimVMax");

            // Only a reversed range is replaced; equal minimum and maximum values are kept as
            // read.
            if (oSurface.TrimVMax < oSurface.TrimVMin) 
            {
                oSurface.TrimVMin = 0.0;
                oSurface.TrimVMax = 1.0;
            }

            // Exactly six integers are read here, whatever the other fields hold.
            oSurface.ReservedInt = new int[6];
            for (int i = 0; i < 6; i++)
            {
                oSurface.ReservedInt[i] = pReader.ReadInteger("ReservedInt[" + i + "]");
            }

            oSurface.ReservedChar0 = pReader.ReadCharacter("ReservedChar0");
            oSurface.ReservedChar1 = pReader.ReadCharacter("ReservedChar1");
            oSurface.ReservedChar2 = pReader.ReadCharacter("ReservedChar2");

            // A zero or negative count reads no doubles and leaves SupplimentalDoubles null rather
            // than empty.
            oSurface.NumberOfSupplimentalDoubles = pReader.ReadInteger("NumberOfSupplimentalDoubles");
            if (oSurface.NumberOfSupplimentalDoubles > 0)
            {
                var oSupplimentalDoubles = new List<double>();
                for (int i = 0; i < oSurface.NumberOfSupplimentalDoubles; i++)
                {
                    oSupplimentalDoubles.Add(pReader.ReadDouble("SupplimentalDouble[" + i + "]"));
                }
                oSurface.SupplimentalDoubles = oSupplimentalDoubles.ToArray();
            }

            // Runs after every array is filled, because it reads them all. Its exceptions are
            // caught inside, so a malformed record still returns a surface.
            oSurface.generateCurve();

            pReader.Dedent("SurfaceBlend03");
            return oSurface;
        }

        /// <summary>
        /// Each curve is built the same way. Start at the first sample. For each span from i-1 to
        /// i, add an outgoing handle at point[i-1] plus its tangent and an incoming handle at
        /// point[i] minus its tangent, each only when that sample's multiplicity exceeds one, then
        /// add point[i]. The handle offset is the pqv() result times one third of the distance
        /// between the two samples; for example, samples 3 units apart scale it by exactly 1.
        /// </summary>
        private void generateCurve()
        {
            try
            {
                var oControlPoints1 = new List<PRCControlPointNURBS>(this.ElementCount);
                var oControlPoints2 = new List<PRCControlPointNURBS>(this.ElementCount);
                var oControlPoints3 = new List<PRCControlPointNURBS>(this.ElementCount);
                var oControlPoints4 = new List<PRCControlPointNURBS>(this.ElementCount);

                var oKnots1 = new List<double>(this.mTotalMultiplicity);
                var oKnots2 = new List<double>(this.mTotalMultiplicity);
                var oKnots3 = new List<double>(this.mTotalMultiplicity);
                var oKnots4 = new List<double>(this.mTotalMultiplicity);

                oControlPoints1.Add(new PRCControlPointNURBS(this.CenterPoints[0]));

                PRCVector3d oTangent, oTangent2;
                // Trace with two samples and multiplicities 6 and 6: P0, P0+T0, a repeat of it,
                // P1-T1, a repeat of it, then P1. That gives six control points against twelve
                // knots.
                for (int i = 1; i < this.ElementCount; ++i) 
                {
                    var oLength = (this.CenterPoints[i] - this.CenterPoints[i - 1]).Length();
                    oTangent    = this.CenterTangents[i - 1].pqv() * oLength / 3.0;
                    oTangent2   = this.CenterTangents[i].pqv() * oLength / 3.0;

                    if (this.Multiplicities[i - 1] > 1)
                        oControlPoints1.Add(new PRCControlPointNURBS(this.CenterPoints[i - 1] + oTangent));

                    // The first span's last entry is added a second time. If Multiplicities[0] is
                    // one, that entry is the starting sample itself.
                    if (i == 1)
                        oControlPoints1.Add(oControlPoints1[oControlPoints1.Count -1]);

                    if (this.Multiplicities[i] > 1)
                        oControlPoints1.Add(new PRCControlPointNURBS(this.CenterPoints[i] - oTangent2));

                    // On the final span, the last entry so far is likewise repeated before the end
                    // sample. That entry is the incoming handle, or an earlier entry when
                    // Multiplicities[i] is one.
                    if (i == ElementCount - 1)
                        oControlPoints1.Add(oControlPoints1[oControlPoints1.Count -1]);

                    oControlPoints1.Add(new PRCControlPointNURBS(this.CenterPoints[i]));
                }

                // Knot vector: each Parameters[i] is repeated Multiplicities[i] times. Parameters
                // 0 and 1 with multiplicities 6 and 6 give six 0s followed by six 1s, and a
                // multiplicity of zero or less adds no knot.
                for (int i = 0; i < this.Multiplicities.Length; i++)
                    for (int j = 0; j < this.Multiplicities[i]; j++)
                        oKnots1.Add(this.Parameters[i]);

                // The blocks for Rail1Points, Rail2Points and the angles repeat this construction,
                // so a change to one block generally has to be mirrored in the other three.
                mShapeBottom = new PRCCurveNURBS(5, oControlPoints1, oKnots1.ToArray(), false);

                oControlPoints2.Add(new PRCControlPointNURBS(this.Rail1Points[0]));

                for (int i = 1; i < this.ElementCount; ++i) 
                {
                    var oLength = (this.Rail1Points[i] - this.Rail1Points[i - 1]).Length();
                    oTangent    = this.Rail1Tangents[i - 1].pqv() * oLength / 3.0;
                    oTangent2   = this.Rail1Tangents[i].pqv() * oLength / 3.0;

                    if (this.Multiplicities[i - 1] > 1)
                        oControlPoints2.Add(new PRCControlPointNURBS(this.Rail1Points[i - 1] + oTangent));

                    if (i == 1)
                        oControlPoints2.Add(oControlPoints2[oControlPoints2.Count -1]);

                    if (this.Multiplicities[i] > 1)
                        oControlPoints2.Add(new PRCControlPointNURBS(this.Rail1Points[i] - oTangent2));

                    if (i == ElementCount - 1)
                        oControlPoints2.Add(oControlPoints2[oControlPoints2.Count -1]);

                    oControlPoints2.Add(new PRCControlPointNURBS(this.Rail1Points[i]));
                }

                for (int i = 0; i < this.Multiplicities.Length; i++)
                    for (int j = 0; j < this.Multiplicities[i]; j++)
                        oKnots2.Add(this.Parameters[i]);

                mShapeTop = new PRCCurveNURBS(5, oControlPoints2, oKnots2.ToArray(), false);

                oControlPoints3.Add(new PRCControlPointNURBS(this.Rail2Points[0]));

                for (int i = 1; i < this.ElementCount; ++i) 
                {
                    var oLength = (this.Rail2Points[i] - this.Rail2Points[i - 1]).Length();
                    oTangent    = this.Rail2Tangents[i - 1].pqv() * oLength / 3.0;
                    oTangent2   = this.Rail2Tangents[i].pqv() * oLength / 3.0;

                    if (this.Multiplicities[i - 1] > 1)
                        oControlPoints3.Add(new PRCControlPointNURBS(this.Rail2Points[i - 1] + oTangent));

                    if (i == 1)
                        oControlPoints3.Add(oControlPoints3[oControlPoints3.Count -1]);

                    if (this.Multiplicities[i] > 1)
                        oControlPoints3.Add(new PRCControlPointNURBS(this.Rail2Points[i] - oTangent2));

                    if (i == ElementCount - 1)
                        oControlPoints3.Add(oControlPoints3[oControlPoints3.Count -1]);

                    oControlPoints3.Add(new PRCControlPointNURBS(this.Rail2Points[i]));
                }

                for (int i = 0; i < this.Multiplicities.Length; i++)
                    for (int j = 0; j < this.Multiplicities[i]; j++)
                        oKnots3.Add(this.Parameters[i]);

                mShapeRail = new PRCCurveNURBS(5, oControlPoints3, oKnots3.ToArray(), false);

                // Angles are scalars, so they ride in X with Y and Z zero. GetPoint reads back
                // only X.
                oControlPoints4.Add(new PRCControlPointNURBS(this.Rail2AnglesV[0], 0, 0));

                double dTangentLength, oTangent4, oTangent5;
                for (int i = 1; i < this.ElementCount; ++i) 
                {
                    // Handles use the signed angle difference instead of a chord length. Angles
                    // 0.3 and 0.9 with derivative 1 give a handle offset of 0.6 / 3 = 0.2.
                    dTangentLength = this.Rail2AnglesV[i] - this.Rail2AnglesV[i - 1];
                    oTangent4   = this.Rail2DerivativesV[i - 1] * dTangentLength / 3.0;
                    oTangent5   = this.Rail2DerivativesV[i] * dTangentLength / 3.0;

                    if (this.Multiplicities[i - 1] > 1)
                        oControlPoints4.Add(new PRCControlPointNURBS(this.Rail2AnglesV[i - 1] + oTangent4, 0, 0));

                    if (i == 1)
                        oControlPoints4.Add(oControlPoints4[oControlPoints4.Count -1]);

                    if (this.Multiplicities[i] > 1)
                        oControlPoints4.Add(new PRCControlPointNURBS(this.Rail2AnglesV[i] - oTangent5, 0, 0));

                    if (i == ElementCount - 1)
                        oControlPoints4.Add(oControlPoints4[oControlPoints4.Count -1]);

                    oControlPoints4.Add(new PRCControlPointNURBS(this.Rail2AnglesV[i], 0, 0));
                }

                for (int i = 0; i < this.Multiplicities.Length; i++)
                    for (int j = 0; j < this.Multiplicities[i]; j++)
                        oKnots4.Add(this.Parameters[i]);

                mShapeKVN = new PRCCurveNURBS(5, oControlPoints4, oKnots4.ToArray(), false);
            }
            catch (Exception e)
            {
                // Any exception is written to the console and ends curve building; curves assigned
                // before it keep their values. One example is the index error on CenterPoints[0]
                // when ElementCount is zero.
                System.Console.WriteLine(e.Message);
            }
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
        }

        /// <summary>
        /// Maps (U, V) through UVParameterization. It samples the bottom, top and rail curves at
        /// the mapped U, and places the point on a circle around the bottom point whose angle is
        /// proportional to the mapped V. The transform is applied last.
        /// </summary>
        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            // Covers records whose generateCurve did not assign all four curves.
            if (mShapeBottom == null || mShapeTop == null || mShapeRail == null || mShapeKVN == null)
                return PRCVector3d.Zero;
            UVPair oPair = this.UVParameterization.Re_Parameterize(new UVPair(pU, pV));
            PRCVector3d oPoint2 = mShapeTop.GetPoint(oPair.U);
            PRCVector3d oPoint3 = mShapeRail.GetPoint(oPair.U);
            PRCVector3d oPoint1 = mShapeBottom.GetPoint(oPair.U);

            // Unit direction from the bottom curve toward the top curve; it is the zero-angle
            // direction of the sweep.
            PRCVector3d oTangent1   = oPoint2 - oPoint1;
            oTangent1.Normalize();

            PRCVector3d oTangent2   = oPoint3 - oPoint1;
            // (t1 × t2) × t1 is the part of t2 perpendicular to t1. After normalizing, t1 and t3
            // form an orthonormal pair in the plane of the three sampled points.
            PRCVector3d oTangent3   = PRCVector3d.Cross(PRCVector3d.Cross(oTangent1, oTangent2), oTangent1);
            oTangent3.Normalize();

            // Angle per unit V: the X of the angle curve divided by Rail2ParameterV. A zero
            // Rail2ParameterV makes this double division infinite or NaN.
            var oAngleD = mShapeKVN.GetPoint(oPair.U).X / Rail2ParameterV;
            // The radius is the unnormalized distance from the bottom point to the rail point.
            var oNormal = oTangent2.Length();
            // With r as the radius, V = 0 gives the bottom point plus r·t1. When angle·V equals
            // π/2, the point lies r along t3 instead.
            PRCVector3d oOutput = oPoint1 + oNormal * (Math.Cos(oAngleD * oPair.V) * oTangent1 + Math.Sin(oAngleD * oPair.V) * oTangent3);
            // The transform is applied to the finished point, not to the sampled curve points.
            oOutput = Transform.TransformVector(oOutput);
            return oOutput;
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            return PRCVector3d.Zero;
        }
    }
}
