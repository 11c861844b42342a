/*
 * Defines a double-precision quaternion value type, enumerations of numeric codes for the
 * geometry, PRC and U3D namespaces, and read/write interfaces for U3D data. Normalize and Invert
 * change the quaternion they are called on, while Lerp, Multiply and RotationMatrix return new
 * values, and Lerp calls Normalize on its result. Several enumerations reuse the same numeric
 * value for different names, so comparing or switching on them needs care.
 */
using System;

namespace Mirilix.NORTEVEX
{
    /// <summary>
    /// A mutable struct with public fields, so a default instance is all zeros; calling Normalize
    /// on it computes 0/0 and leaves every component NaN.
    /// </summary>
    public struct BBQuaternion
    {
        /// <summary>
        /// W is the scalar part and X, Y, Z the vector part; both constructors take W as the last
        /// argument even though it is stored first.
        /// </summary>
        public double W;
        public double X;
        public double Y;
        public double Z;

        public BBQuaternion(BBVector3 pVector, double pW)
        {
            W = pW;
            X = pVector.X;
            Y = pVector.Y;
            Z = pVector.Z;
        }

        public BBQuaternion(double pX, double pY, double pZ, double pW)
        {
            W = pW;
            X = pX;
            Y = pY;
            Z = pZ;
        }

        /// <summary>
        /// Four-component Euclidean length; for (0, 0, 3, 4) it is sqrt(9 + 16) = 5.
        /// </summary>
        private double Magnitude()
        {
            return Math.Sqrt((X * X) + (Y * Y) + (Z * Z) + (W * W));
        }

        /// <summary>
        /// Divides every component by the length in place, so (X 0, Y 0, Z 3, W 4) becomes (0, 0,
        /// 0.6, 0.8); because this is a struct, only the variable it is called on changes, not
        /// earlier copies.
        /// </summary>
        public void Normalize()
        {
            double lMagnitude = Magnitude();
            X /= lMagnitude;
            Y /= lMagnitude;
            Z /= lMagnitude;
            W /= lMagnitude;
        }

        /// <summary>
        /// Negates the vector part and divides all four components by the length; for a unit
        /// quaternion this gives its conjugate, which is its inverse, e.g. (X 0.6, W 0.8) becomes
        /// (X -0.6, W 0.8).
        /// </summary>
        public void Invert()
        {
            double lMagnitude = Magnitude();
            W /= lMagnitude;
            X /= -lMagnitude;
            Y /= -lMagnitude;
            Z /= -lMagnitude;
        }

        /// <summary>
        /// Blends the components linearly and then normalizes, so the result is always unit length
        /// unless the blend passes through zero; pAmount is not clamped, so values outside 0..1
        /// extrapolate.
        /// </summary>
        public static BBQuaternion Lerp(BBQuaternion pStart, BBQuaternion pEnd, double pAmount)
        {
            // q and -q encode the same rotation, so the sign of this four-dimensional dot product
            // picks the shorter way round; a dot of exactly zero takes the first branch.
            double lDot = (pStart.X * pEnd.X) + (pStart.Y * pEnd.Y) + (pStart.Z * pEnd.Z) + (pStart.W * pEnd.W);

            BBQuaternion lQuaternion;
            if (lDot >= 0)
            {
                double lW = pEnd.W - pStart.W;
                double lX = pEnd.X - pStart.X;
                double lY = pEnd.Y - pStart.Y;
                double lZ = pEnd.Z - pStart.Z;

                // Example: start (0,0,0,1) and end (1,0,0,0) with amount 0.5 have dot 0 and give
                // (0.5,0,0,0.5), which Normalize turns into about (0.707,0,0,0.707).
                lQuaternion = new BBQuaternion(pStart.X + (lX * pAmount), pStart.Y + (lY * pAmount), pStart.Z + (lZ * pAmount), pStart.W + (lW * pAmount));
            }
            else
            {
                // This branch blends toward -pEnd: at amount 0 it yields pStart and at amount 1 it
                // yields -pEnd; for start W 1 and end W -1 the sum lW is 0, so the result stays at
                // W 1 for every amount.
                double lW = pEnd.W + pStart.W;
                double lX = pEnd.X + pStart.X;
                double lY = pEnd.Y + pStart.Y;
                double lZ = pEnd.Z + pStart.Z;

                lQuaternion = new BBQuaternion(pStart.X - (lX * pAmount), pStart.Y - (lY * pAmount), pStart.Z - (lZ * pAmount), pStart.W - (lW * pAmount));
            }

            // The straight-line blend shortens the quaternion between the endpoints, so
            // normalizing restores unit length.
            lQuaternion.Normalize();

            return lQuaternion;
        }

        /// <summary>
        /// Hamilton product of pQ1 then pQ2, which is not commutative: with pQ1 = (X 1) and pQ2 =
        /// (Y 1), lZ becomes 1, giving (0,0,1,0), while swapping the arguments gives Z -1.
        /// </summary>
        public static BBQuaternion Multiply(BBQuaternion pQ1, BBQuaternion pQ2)
        {
            double lW = (pQ1.W * pQ2.W) - (pQ1.X * pQ2.X) - (pQ1.Y * pQ2.Y) - (pQ1.Z * pQ2.Z);
            double lX = (pQ1.W * pQ2.X) + (pQ1.X * pQ2.W) + (pQ1.Y * pQ2.Z) - (pQ1.Z * pQ2.Y);
            double lY = (pQ1.W * pQ2.Y) - (pQ1.X * pQ2.Z) + (pQ1.Y * pQ2.W) + (pQ1.Z * pQ2.X);
            double lZ = (pQ1.W * pQ2.Z) + (pQ1.X * pQ2.Y) - (pQ1.Y * pQ2.X) + (pQ1.Z * pQ2.W);

            return new BBQuaternion(lX, lY, lZ, lW);
        }

        /// <summary>
        /// Reads only the diagonal and the off-diagonal terms of the upper-left 3x3 block, so any
        /// translation in the matrix is ignored. The result is not normalized, so it is unit length
        /// only when that block is a pure rotation. The branch is chosen so that the square root
        /// argument is as large as possible and the division never uses a tiny divisor.
        /// </summary>
        public static BBQuaternion RotationMatrix(BBMatrix44 pMatrix)
        {
            double lM11 = pMatrix.M11;
            double lM22 = pMatrix.M22;
            double lM33 = pMatrix.M33;
            double lTrace = lM11 + lM22 + lM33;
            // Identity example: trace 3 gives lScaledDoubleW = 2, W = 1, lInverseW = 0.25 and zero
            // off-diagonal differences, so the result is (0,0,0,1).
            if (lTrace >= 0.0)
            {
                // For a rotation matrix 1 + trace equals 4W², so this root is 2|W| and W is taken
                // as non-negative.
                double lScaledDoubleW = Math.Sqrt(1.0 + lTrace);
                // Equals 1/(4W), which turns each off-diagonal difference (4WX, 4WY or 4WZ) into a
                // single component.
                double lInverseW = 0.5 / lScaledDoubleW;

                BBQuaternion lResult = new BBQuaternion();
                lResult.W = 0.5 * lScaledDoubleW;
                lResult.X = (pMatrix.M23 - pMatrix.M32) * lInverseW;
                lResult.Y = (pMatrix.M31 - pMatrix.M13) * lInverseW;
                lResult.Z = (pMatrix.M12 - pMatrix.M21) * lInverseW;

                return lResult;
            }
            else if ((lM11 > lM22) && (lM11 > lM33))
            {
                // Used when the trace is negative and M11 is the largest diagonal entry, where the
                // root equals 2|X|. A 180-degree turn about X has diagonal (1, -1, -1), giving
                // root 2, X = 1 and all other components 0.
                double lScaledSingleX = Math.Sqrt(1.0 + lM11 - lM22 - lM33);
                double lInvScaledSingleX = 0.5 / lScaledSingleX;

                BBQuaternion lResult = new BBQuaternion();
                lResult.W = (pMatrix.M23 - pMatrix.M32) * lInvScaledSingleX;
                lResult.X = 0.5 * lScaledSingleX;
                lResult.Y = (pMatrix.M12 + pMatrix.M21) * lInvScaledSingleX;
                lResult.Z = (pMatrix.M13 + pMatrix.M31) * lInvScaledSingleX;

                return lResult;
            }
            else if (lM22 > lM33)
            {
                // Same scheme with Y as the dominant component; when M22 equals M33 the final
                // branch is taken instead.
                double lScaledSingleY = Math.Sqrt(1.0 + lM22 - lM11 - lM33);
                double lInvScaledSingleY = 0.5 / lScaledSingleY;

                BBQuaternion lResult = new BBQuaternion();
                lResult.W = (pMatrix.M31 - pMatrix.M13) * lInvScaledSingleY;
                lResult.X = (pMatrix.M21 + pMatrix.M12) * lInvScaledSingleY;
                lResult.Y = 0.5 * lScaledSingleY;
                lResult.Z = (pMatrix.M32 + pMatrix.M23) * lInvScaledSingleY;

                return lResult;
            }
            else
            {
                // Fallback when M33 is not smaller than the other diagonal entries; the root
                // equals 2|Z|.
                double lScaledSingleZ = Math.Sqrt(1.0 + lM33 - lM11 - lM22);
                double lInvScaledSingleZ = 0.5 / lScaledSingleZ;

                BBQuaternion lResult = new BBQuaternion();
                lResult.W = (pMatrix.M12 - pMatrix.M21) * lInvScaledSingleZ;
                lResult.X = (pMatrix.M31 + pMatrix.M13) * lInvScaledSingleZ;
                lResult.Y = (pMatrix.M32 + pMatrix.M23) * lInvScaledSingleZ;
                lResult.Z = 0.5 * lScaledSingleZ;

                return lResult;
            }
        }
    }

    public enum ContainmentType
    {
        Contains,
        Disjoint,
        Intersects,
    }

    public enum PlaneIntersectionType
    {
        Back,
        Front,
        Intersecting,
    }
}
namespace Mirilix.NORTEVEX.Meshing
{
    /// <summary>
    /// Exposes only a read-only UV value of type BBVector2.
    /// </summary>
    public interface IVertex
    {
        BBVector2 UV { get; }
    }
}
namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    /// Values are set explicitly so each name keeps its numeric code if the members are reordered.
    /// </summary>
    public enum PRCEKnotType
    {
        Uniform = 0x00,
        Unspecified = 0x01,
        QuasiUniform = 0x2,
        PiecewiseBezierKnots = 0x3,
    }
}
namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
    public enum PRCEBsplineCurveForm
    {
        Unspecified = 0x0,
        Polygon = 0x1,
        CircularArc = 0x2,
        EllipticArc = 0x3,
        ParabolicArc = 0x4,
        HyperbolicArc = 0x5,
    }
}
namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Values restart at 1 for each name prefix, so Datum_Ident, Dimension_Distance, GDT_FCF,
    /// Welding_Line and Other_Symbol_User are all equal. A value by itself does not tell which
    /// group it belongs to, and Enum.ToString on a shared value may return any of the names that
    /// share it.
    /// </summary>
    public enum KEPRCMarkupSubTypeEnum
    {
        Datum_Ident = 0x1,
        Datum_Target = 0x2,

        Dimension_Distance = 0x1,
        Dimension_Distance_Offset = 0x2,
        Dimension_Distance_Cumulate = 0x3,
        Dimension_Chamfer = 0x4,
        Dimension_Slope = 0x5,
        Dimension_Ordinate = 0x6,
        Dimension_Radius = 0x7,
        Dimension_Radius_Tangent = 0x8,
        Dimension_Radius_Cylinder = 0x9,
        Dimension_Radius_Edge = 0xA,
        Dimension_Diameter = 0xB,
        Dimension_Diameter_Tangent = 0xC,
        Dimension_Diameter_Cylinder = 0xD,
        Dimension_Diameter_Edge = 0xE,
        Dimension_Diameter_Cone = 0xF,
        Dimension_Length = 0x10,
        Dimension_Length_Curvilinear = 0x11,
        Dimension_Length_Circular = 0x12,
        Dimension_Angle = 0x13,

        GDT_FCF = 0x1,
        Welding_Line = 0x1,
        Welding_Spot = 0x2,


        Other_Symbol_User = 0x1,
        Other_Symbol_Utility = 0x2,
        Other_Symbol_Custom = 0x3,
        Other_GeometricReference = 0x4,
    }

    /// <summary>
    /// 0xF is not assigned: Table is 0xE and Other jumps to 0x10.
    /// </summary>
    public enum KEPRCMarkupTypeEnum
    {
        Unknown = 0x0,
        Text = 0x1,
        Dimension = 0x2,
        Arrow = 0x3,
        Balloon = 0x4,
        CircleCenter = 0x5,
        Coordinate = 0x6,
        Datum = 0x7,
        Fastener = 0x8,
        GDT = 0x9,
        Locator = 0xA,
        MeasurementPoint = 0xB,
        Roughness = 0xC,
        Welding = 0xD,
        Table = 0xE,
        Other = 0x10,
    }
}
namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
    public enum PRCEBSplineSurfaceForm
    {
        Plane = 0x0,
        Cylindrical = 0x1,
        Conical = 0x2,
        Spherical = 0x3,
        Revolution = 0x4,
        Ruled = 0x5,
        GeneralizedCone = 0x6,
        Quadric = 0x7,
        LinearExtrusion = 0x8,
        Unspecified = 0x9,
        Polynomial = 0xa,
    }
}
namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    /// <summary>
    /// The first four names take 0 through 3 implicitly, 4 and 5 are unused, and after FaceViewMode
    /// = 6 the rest count up by one, ending with LineWidth = 17.
    /// </summary>
    public enum ExtraDataType
    {
        Pattern,
        Picture,
        Triangles,
        Quads,
        FaceViewMode = 6,
        FrameDrawModel,
        FixedSizeModel,
        Symbol,
        Cylinder,
        Color,
        LineStipple,
        Font,
        Text,
        Points,
        Polygon,
        LineWidth,
    };
}
namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    /// <summary>
    /// Pairs a coedge reference with a uint index.
    /// </summary>
    public struct PRCCoEdgeInLoop
    {
        public PRCTopoCoEdge NextCoEdge;
        public uint NeighborIndex;
    }
}
namespace Mirilix.NORTEVEX.U3D
{
    /// <summary>
    /// Every fixed-size read returns a value of the named width. The second ReadString overload
    /// also returns a UInt16 length through its out parameter.
    /// </summary>
    public interface IU3DReader
    {
        Byte ReadU8();
        UInt16 ReadU16();
        UInt32 ReadU32();
        UInt64 ReadU64();
        Int16 ReadI16();
        Int32 ReadI32();
        Int64 ReadI64();
        Single ReadF32();
        Double ReadF64();
        Byte[] ReadBytes(Int32 pCount);
        string ReadString();
        string ReadString(out UInt16 pLength);
        void AlignTo4Byte();
    }

    /// <summary>
    /// Mirrors IU3DReader method for method, except that no string write variant reports a length.
    /// </summary>
    public interface IU3DWriter
    {
        void WriteU8(Byte u8);
        void WriteU16(UInt16 u16);
        void WriteU32(UInt32 u32);
        void WriteU64(UInt64 u64);
        void WriteI16(Int16 i16);
        void WriteI32(Int32 i32);
        void WriteI64(Int64 i64);
        void WriteF32(Single f32);
        void WriteF64(Double f64);
        void WriteBytes(Byte[] byteArray);
        void WriteString(string inputString);
        void WriteAlignTo4Byte();
    }

    /// <summary>
    /// Codes 0 through 6, set explicitly.
    /// </summary>
    public enum U3DResourceType
    {
        Node = 0x00000000,
        ModelRes = 0x00000001,
        LightRes = 0x00000002,
        TextureRes = 0x00000003,
        LitTextureRes = 0x00000004,
        MaterialRes = 0x00000005,
        MotionRes = 0x00000006,
    };
}
namespace Mirilix.NORTEVEX.U3D.Blocks.Compression
{
    /// <summary>
    /// Backed by uint, and many names share a value: cMotionSignTime, cBaseShadingID, cNumNewFaces,
    /// uAMPPredictMove, cLineShadingID and cPointShadingID are all 1. A C# switch cannot list two
    /// of these as separate case labels, because duplicate constant cases do not compile.
    /// </summary>
    public enum U3DContexts : uint
    {
        // Dynamic
        cMotionSignTime = 0x00000001,
        cMotionDiffTime = 0x00000002,
        cMotionSignDisplacement = 0x00000003,
        cMotionDiffDisplacement = 0x00000004,
        cMotionSignRotation = 0x00000005,
        cMotionDiffRotation = 0x00000006,
        cMotionSignScale = 0x00000007,
        cMotionDiffScale = 0x00000008,

        cBaseShadingID = 0x00000001,

        // CLOD
        cNumNewFaces = 0x00000001,
        /// <summary>
        /// 0x40 and 0x41 sit among the small values, out of numeric order.
        /// </summary>
        cNumNewTexCoords = 0x00000040,
        cShadingID_Author = 0x00000041,		// shading ID if diff face
        cOrientationType = 0x00000002,
        cThirdIndexType = 0x00000003,
        /// <summary>
        /// cLocal3rdPosition and uAMPPredictStay2 are both 4, and the uAMPPredict names count down
        /// from 4 to 0, so uAMPPredictNoGuess is the only zero in this enum.
        /// </summary>
        cLocal3rdPosition = 0x00000004,
        uAMPPredictStay2 = 0x00000004,
        uAMPPredictMove2 = 0x00000003,
        uAMPPredictStay = 0x00000002,
        uAMPPredictMove = 0x00000001,
        uAMPPredictNoGuess = 0x00000000,
        cStayMove = 0x0000000F,
        cPositionDiffSigns = 0x00000014,
        cPositionDiffMagX = 0x00000015,
        cPositionDiffMagY = 0x00000016,
        cPositionDiffMagZ = 0x00000017,

        /// <summary>
        /// This group runs without gaps from 0x63 to 0x7B.
        /// </summary>
        cNewDiffuseColorsCount = 0x00000063,
        cDiffuseColorSign = 0x00000064,
        cNewSpecularColorsCount = 0x00000065,
        cSpecularColorSign = 0x00000066,
        cTexCoordSign = 0x00000067,
        cDiffuseKeepChange = 0x00000068,
        cDiffuseChangeType = 0x00000069,
        cDiffuseChangeIndexNew = 0x0000006A,	// index of new color added in diffuse array
        cDiffuseChangeIndexLocal = 0x0000006B,	// index of color in current live diffuse array
        cDiffuseChangeIndexGlobal = 0x0000006C,	// index of color in global diffuse array
        cSpecularKeepChange = 0x0000006D,
        cSpecularChangeType = 0x0000006E,
        cSpecularChangeIndexNew = 0x0000006F,	// index of new color added in specular array
        cSpecularChangeIndexLocal = 0x00000070,	// index of color in current live specular array
        cSpecularChangeIndexGlobal = 0x00000071,// index of color in global specular array
        cTexCoordKeepChange = 0x00000072,
        cTexCoordChangeType = 0x00000073,
        cTexCoordChangeIndexNew = 0x00000074,	// index of new color added in tex-coord array
        cTexCoordChangeIndexLocal = 0x00000075,	// index of color in current live tex-coord array
        cTexCoordChangeIndexGlobal = 0x00000076,// index of color in global tex-coord array
        cVertColorSplitIndexLocal = 0x00000077,
        cVertColorSplitIndexGlobal = 0x00000078,
        cTexCoordSplitIndexLocal = 0x00000079,
        cTexCoordSplitIndexGlobal = 0x0000007A,
        cNewTexCoordsCount = 0x0000007B,

        /// <summary>
        /// 0x1C is skipped between cTexCoordListType and cTexCoordSplitType.
        /// </summary>
        cTexCoordUsedType = 0x00000018,
        cTexCoordIndexType = 0x00000019,		// single vs multi resolution
        cTexCoordCandType = 0x0000001A,
        cTexCoordListType = 0x0000001B,
        cTexCoordSplitType = 0x0000001D,
        cCandidateIndex = 0x0000001E,
        cListIndex = 0x0000001F,
        cTexCoordDiffSigns = 0x00000020,
        cTexCoordDiffMagU = 0x00000021,
        cTexCoordDiffMagV = 0x00000022,
        cTexCoordDiffMagS = 0x00000023,
        cTexCoordDiffMagT = 0x00000024,
        cTexCoordAttribType = 0x00000025,
        cTexCoordFaceUpdate = 0x00000026,
        cTexCoordDupType = 0x00000027,
        cNumLocalNormals = 0x00000028,
        cNormalDiffSigns = 0x00000029,
        cNormalDiffMagX = 0x0000002A,
        cNormalDiffMagY = 0x0000002B,
        cNormalDiffMagZ = 0x0000002C,
        cNormalLocalIndex = 0x0000002D,

        cNumNewDiffuseColors = 0x0000002E,
        cNumNewSpecularColors = 0x0000002F,
        /// <summary>
        /// 0x30 and 0x31 are unused, and 0x39 to 0x3B are unused before the colour magnitude names.
        /// </summary>
        cVertColorCount = 0x00000032,
        cVertColorUsedType = 0x00000033,		// used, new used, none used
        cVertColorCandType = 0x00000034,		// full candidate vs opp list
        cVertColorListType = 0x00000035,		// predict, global, local
        cVertColorChangeType = 0x00000036,
        cVertColorSplitType = 0x00000037,
        cVertColorDupType = 0x00000038,

        cVertexColorDiffMagR = 0x0000003C,
        cVertexColorDiffMagG = 0x0000003D,
        cVertexColorDiffMagB = 0x0000003E,
        cVertexColorDiffMagA = 0x0000003F,

        /// <summary>
        /// The three bone-weight contexts take consecutive values 0x42 to 0x44.
        /// </summary>
        cBoneWeightCount = 0x00000042,
        cBoneWeightBoneID = 0x00000043,
        cBoneWeightBoneWeight = 0x00000044,
        cLineShadingID = 0x00000001,
        cPointShadingID = 0x00000001,
    }
}
