using System;
using System.Collections.Generic;
using Mirilix.U3D;
using Mirilix.U3D.Blocks.U3DExtTypes;
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    #region U3DLineSetDescription
    /// <summary>
    /// Class representing the description of a line set.
    /// Contained within a U3DBlock, but is not a U3DBlock itself.
    /// </summary>
    public class U3DLineSetDescription
    {
        Dictionary<uint, int> shadingLookup;// hashtable for quickly looking up a shadingdescription

        private uint _LineSetReserved;
        private uint _LineCount;
        private uint _PositionCount;
        private uint _NormalCount;
        private uint _DiffuseColorCount;
        private uint _SpecularColorCount;
        private uint _TextureCoordCount;
        private uint _ShadingCount;
        private U3DShadingDescription[] _ShadingDescriptions;

        public uint LineSetReserved { get { return _LineSetReserved; } private set { _LineSetReserved = value; } }
        public uint LineCount { get { return _LineCount; } set { _LineCount = value; } }
        public uint PositionCount { get { return _PositionCount; } set { _PositionCount = value; } }
        public uint NormalCount { get { return _NormalCount; } private set { _NormalCount = value; } }
        public uint DiffuseColorCount { get { return _DiffuseColorCount; } set { _DiffuseColorCount = value; } }
        public uint SpecularColorCount { get { return _SpecularColorCount; } private set { _SpecularColorCount = value; } }
        public uint TextureCoordCount { get { return _TextureCoordCount; } private set { _TextureCoordCount = value; } }
        public uint ShadingCount { get { return _ShadingCount; } private set { _ShadingCount = value; } }
        public U3DShadingDescription[] ShadingDescriptions { get { return _ShadingDescriptions; } private set { _ShadingDescriptions = value; } }

        public U3DLineSetDescription()
        {
            shadingLookup = new Dictionary<uint, int>();
            LineSetReserved = 0;
            LineCount = 0;
            PositionCount = 0;
            NormalCount = 0;
            DiffuseColorCount = 0;
            SpecularColorCount = 0;
            TextureCoordCount = 0;
            ShadingCount = 1;

            ShadingDescriptions = new U3DShadingDescription[ShadingCount];
            for (int pSubDescriptionIndex = 0; pSubDescriptionIndex < ShadingCount; pSubDescriptionIndex++)
                ShadingDescriptions[0] = new U3DShadingDescription();
        }
        /// <summary>
        /// Construct an instance of <code>U3DLineSetDescription</code> using a <seealso cref="U3DBlock"/> .
        /// Creates the instance from the Currentblock
        /// </summary>
        public U3DLineSetDescription(U3DBlock pU3DBlock)
        {
            shadingLookup = new Dictionary<uint, int>();
            LineSetReserved = pU3DBlock.ReadU32();
            LineCount = pU3DBlock.ReadU32();
            PositionCount = pU3DBlock.ReadU32();
            NormalCount = pU3DBlock.ReadU32();
            DiffuseColorCount = pU3DBlock.ReadU32();
            SpecularColorCount = pU3DBlock.ReadU32();
            TextureCoordCount = pU3DBlock.ReadU32();
            ShadingCount = pU3DBlock.ReadU32();

            // grow as entries are read, so the stored count cannot size memory ahead of the data
            List<U3DShadingDescription> descriptions = new List<U3DShadingDescription>();
            for (int pSubDescriptionIndex = 0; pSubDescriptionIndex < ShadingCount; pSubDescriptionIndex++)
                descriptions.Add(new U3DShadingDescription(pU3DBlock));
            ShadingDescriptions = descriptions.ToArray();
        }
        /// <summary>
        /// Writes this description to the given data.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(LineSetReserved);
            writer.WriteU32(LineCount);
            writer.WriteU32(PositionCount);
            writer.WriteU32(NormalCount);
            writer.WriteU32(DiffuseColorCount);
            writer.WriteU32(SpecularColorCount);
            writer.WriteU32(TextureCoordCount);
            writer.WriteU32(ShadingCount);
            for (int pSubDescriptionIndex = 0; pSubDescriptionIndex < ShadingCount; pSubDescriptionIndex++)
                ShadingDescriptions[pSubDescriptionIndex].Write(writer);
        }
        /// <summary>
        /// The size of this description when written to U3D.
        /// </summary>
        public int GetSize()
        {
            int size = 32;
            for (int i = 0; i < ShadingCount; i++)
                size += ShadingDescriptions[i].GetSize();
            return size;
        }
        internal U3DShadingDescription GetShadingDescriptionForModifier(uint shadingID)
        {
            if (this.ShadingDescriptions.Length == 1)
                return this.ShadingDescriptions[0];

            int x;
            if (!this.shadingLookup.TryGetValue(shadingID, out x))
            {
                x = this.shadingLookup.Count;
                this.shadingLookup.Add(shadingID, x);
            }

            if (x < this.ShadingDescriptions.Length)
                return this.ShadingDescriptions[x];

            // uh-oh!
            return this.ShadingDescriptions[0];
        }

    }
    #endregion

    public static class U3DMatrix
    {
        public static void Write(SlimDX.Matrix m, IU3DWriter writer)
        {
            writer.WriteF32(m.M11);
            writer.WriteF32(m.M12);
            writer.WriteF32(m.M13);
            writer.WriteF32(m.M14);
            writer.WriteF32(m.M21);
            writer.WriteF32(m.M22);
            writer.WriteF32(m.M23);
            writer.WriteF32(m.M24);
            writer.WriteF32(m.M31);
            writer.WriteF32(m.M32);
            writer.WriteF32(m.M33);
            writer.WriteF32(m.M34);
            writer.WriteF32(m.M41);
            writer.WriteF32(m.M42);
            writer.WriteF32(m.M43);
            writer.WriteF32(m.M44);
        }
        public static SlimDX.Matrix Read(U3DBlock pU3DBlock)
        {
            return new SlimDX.Matrix
            {
                M11 = pU3DBlock.ReadF32(),
                M12 = pU3DBlock.ReadF32(),
                M13 = pU3DBlock.ReadF32(),
                M14 = pU3DBlock.ReadF32(),
                M21 = pU3DBlock.ReadF32(),
                M22 = pU3DBlock.ReadF32(),
                M23 = pU3DBlock.ReadF32(),
                M24 = pU3DBlock.ReadF32(),
                M31 = pU3DBlock.ReadF32(),
                M32 = pU3DBlock.ReadF32(),
                M33 = pU3DBlock.ReadF32(),
                M34 = pU3DBlock.ReadF32(),
                M41 = pU3DBlock.ReadF32(),
                M42 = pU3DBlock.ReadF32(),
                M43 = pU3DBlock.ReadF32(),
                M44 = pU3DBlock.ReadF32()
            };
        }
        /// <summary>
        /// Get the transformation without the changes provided by the translations and the scale.
        /// </summary>
        public static SlimDX.Matrix GetRotationOnly(SlimDX.Matrix pMatrix)
        {
            // Just get rid of the translation
            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            // calculate the magnitude of the vector (0,0,1).
            SlimDX.Vector3 xVector = SlimDX.Vector3.TransformCoordinate(SlimDX.Vector3.UnitZ, pMatrix);
            float xMagnitude = 1 / SlimDX.Vector3.Distance(SlimDX.Vector3.Zero, xVector);
            // normalize the rotation matrix based on the above calculated magnitude
            return SlimDX.Matrix.Scaling(xMagnitude, xMagnitude, xMagnitude) * pMatrix;
        }
        /// <summary>
        /// Get the X,Y,Z axes of rotation and the angles associated with each without the changes provided by the translations and the scale.
        /// </summary>
        public static SlimDX.Matrix GetRotationParts(SlimDX.Matrix pMatrix, out float pPitch, out float pYaw, out float pRoll)
        {
            // strip out any mirroring/scaling as well as translations
            pMatrix = GetRotationOnly(pMatrix);

            // reverse engineer the Euler angles
            double m31 = pMatrix.M32;
            double version1 = System.Math.Asin(-m31);
            double delta = 0.001;
            double cosPitch = System.Math.Cos(version1);

            // if we aren't in an edge case
            if (cosPitch > delta)
            {
                pRoll = (float)System.Math.Atan2(pMatrix.M12, pMatrix.M22);
                pYaw = (float)System.Math.Atan2(pMatrix.M31, pMatrix.M33);
            }
            else
            {
                pRoll = (float)System.Math.Atan2(-pMatrix.M21, pMatrix.M11);
                pYaw = 0;
            }

            pPitch = (float)version1;
            // don't forget to return the orthogonal part too
            return pMatrix;
        }
        /// <summary>
        /// Get the X,Y,Z scales as well as the X,Y,Z axes of rotation and the angles associated with each
        /// </summary>
        public static void GetParts(SlimDX.Matrix pMatrix, out float pTranslateX, out float pTranslateY, out float pTranslateZ, out float pScale, out float pPitch, out float pYaw, out float pRoll)
        {
            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;

            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            // calculate the magnitude of the vector (0,0,1).
            SlimDX.Vector3 xVector = SlimDX.Vector3.TransformCoordinate(SlimDX.Vector3.UnitZ, pMatrix);
            pScale = SlimDX.Vector3.Distance(SlimDX.Vector3.Zero, xVector);
            float xMagnitude = 1 / pScale;
            // normalize the rotation matrix based on the above calculated magnitude
            pMatrix = SlimDX.Matrix.Scaling(xMagnitude, xMagnitude, xMagnitude) * pMatrix;

            double m31 = pMatrix.M32;
            double version1 = System.Math.Asin(-m31);
            double delta = 0.001;
            double cosPitch = System.Math.Cos(version1);

            // if we aren't in an edge case
            if (cosPitch > delta)
            {
                pRoll = (float)System.Math.Atan2(pMatrix.M12, pMatrix.M22);
                pYaw = (float)System.Math.Atan2(pMatrix.M31, pMatrix.M33);
            }
            else
            {
                pRoll = (float)System.Math.Atan2(-pMatrix.M21, pMatrix.M11);
                pYaw = 0;
            }

            pPitch = (float)version1;
        }
        /// <summary>
        /// Get the X,Y,Z scales, the centered axis of rotation, and the X,Y,Z translation.
        /// </summary>
        public static void GetParts(SlimDX.Matrix pMatrix, float pCenterDistance, out float pTranslateX, out float pTranslateY, out float pTranslateZ, out float pScale, out SlimDX.Quaternion pQuaterion)
        {
            pQuaterion = SlimDX.Quaternion.RotationMatrix(pMatrix);

            SlimDX.Quaternion pInvertedQuaterion = pQuaterion;
            pInvertedQuaterion.Invert();

            pMatrix = pMatrix * SlimDX.Matrix.Translation(0, 0, -pCenterDistance) * SlimDX.Matrix.RotationQuaternion(pInvertedQuaterion) * SlimDX.Matrix.Translation(0, 0, -pCenterDistance);

            pTranslateX = pMatrix.M41;
            pTranslateY = pMatrix.M42;
            pTranslateZ = pMatrix.M43;

            pMatrix.M41 = 0;
            pMatrix.M42 = 0;
            pMatrix.M43 = 0;
            pMatrix.M44 = 1;

            SlimDX.Vector3 xVector = SlimDX.Vector3.TransformCoordinate(SlimDX.Vector3.UnitZ, pMatrix);
            pScale = SlimDX.Vector3.Distance(SlimDX.Vector3.Zero, xVector);
        }
        /// <summary>
        /// Determine if this transform is negative
        /// </summary>
        public static bool NegativelyScaled(SlimDX.Matrix pMatrix)
        {
            float f12 = pMatrix.M12 * pMatrix.M23 - pMatrix.M13 * pMatrix.M22;
            float f13 = pMatrix.M13 * pMatrix.M21 - pMatrix.M11 * pMatrix.M23;
            float f14 = pMatrix.M11 * pMatrix.M22 - pMatrix.M12 * pMatrix.M21;
            float det = f12 * pMatrix.M31 + f13 * pMatrix.M32 + f14 * pMatrix.M33;

            return det < 0;
        }

        #region Helpers for printing matrices

        /// <summary>
        /// Helper for debugging matrices
        /// </summary>
        internal static string FormatMatrix(SlimDX.Matrix m)
        {
            SlimDX.Vector3 trans, skewquat;
            SlimDX.Quaternion rot;
            m.Decompose(out trans, out rot, out skewquat);

            // get the three euler angles
            float yaw, pitch, roll;
            GetRotationParts(m, out pitch, out yaw, out roll);

            // put in degrees
            pitch *= 180f / (float)Math.PI;
            yaw *= 180f / (float)Math.PI;
            roll *= 180f / (float)Math.PI;

            // return a text representation
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            res.Append(trans.X.ToString("0.0"));
            res.Append(' ');
            res.Append(trans.Y.ToString("0.0"));
            res.Append(' ');
            res.Append(trans.Z.ToString("0.0"));
            res.Append(" : ");
            res.Append(pitch.ToString("0"));
            res.Append(", ");
            res.Append(yaw.ToString("0"));
            res.Append(", ");
            res.Append(roll.ToString("0"));
            return res.ToString();
        }
        /// <summary>
        /// Helper for checking if floating point numbers are within a certain tolerance of one another
        /// </summary>
        private static bool ApproxEqual(float a, float b)
        {
            return a == b || Math.Abs(a - b) < Math.Abs(a) / 10000.0f;
        }
        /// <summary>
        /// Helper for checking if matracies are within a certain tolerance of one another
        /// </summary>
        internal static bool ApproxEqual(ref SlimDX.Matrix ma, ref SlimDX.Matrix mb)
        {
            return ApproxEqual(ma.M11, mb.M11) && ApproxEqual(ma.M12, mb.M12) && ApproxEqual(ma.M13, mb.M13) && ApproxEqual(ma.M14, mb.M14)
                && ApproxEqual(ma.M21, mb.M21) && ApproxEqual(ma.M22, mb.M22) && ApproxEqual(ma.M23, mb.M23) && ApproxEqual(ma.M24, mb.M24)
                && ApproxEqual(ma.M31, mb.M31) && ApproxEqual(ma.M32, mb.M32) && ApproxEqual(ma.M33, mb.M33) && ApproxEqual(ma.M34, mb.M34)
                && ApproxEqual(ma.M41, mb.M41) && ApproxEqual(ma.M42, mb.M42) && ApproxEqual(ma.M43, mb.M43) && ApproxEqual(ma.M44, mb.M44);
        }

        #endregion
    }
    #region U3DMeshDescription
    public class U3DMeshDescription
    {
        Dictionary<uint, int> shadingLookup;// hashtable for quickly looking up a shadingdescription

        public const UInt32 ATTRIB_DEFAULT = 0;
        public const UInt32 ATTRIB_EXCLUDE_NORMALS = 1;

        private uint _Attributes;
        private uint _FaceCount;
        private uint _PositionCount;
        private uint _NormalCount;
        private uint _DiffuseColorCount;
        private uint _SpecularColorCount;
        private uint _TextureCoordCount;
        private uint _ShadingCount;
        private U3DShadingDescription[] _ShadingDescriptions;

        public uint Attributes { get { return _Attributes; } set { _Attributes = value; } }
        public uint FaceCount { get { return _FaceCount; } set { _FaceCount = value; } }
        public uint PositionCount { get { return _PositionCount; } set { _PositionCount = value; } }
        public uint NormalCount { get { return _NormalCount; } set { _NormalCount = value; } }
        public uint DiffuseColorCount { get { return _DiffuseColorCount; } set { _DiffuseColorCount = value; } }
        public uint SpecularColorCount { get { return _SpecularColorCount; } set { _SpecularColorCount = value; } }
        public uint TextureCoordCount { get { return _TextureCoordCount; } set { _TextureCoordCount = value; } }
        public uint ShadingCount { get { return _ShadingCount; } private set { _ShadingCount = value; } }
        public U3DShadingDescription[] ShadingDescriptions { get { return _ShadingDescriptions; } private set { _ShadingDescriptions = value; } }

        /// <summary>
        /// Construct an instance of <code>U3DMeshDescription</code> using a <seealso cref="U3DBlock"/> .
        /// </summary>
        /// <param name="pU3DBlock"> <seealso cref="U3DBlock"/> .</param>
        public U3DMeshDescription(U3DBlock pU3DBlock)
        {
            shadingLookup = new Dictionary<uint, int>();
            Attributes = pU3DBlock.ReadU32();
            FaceCount = pU3DBlock.ReadU32();
            PositionCount = pU3DBlock.ReadU32();
            NormalCount = pU3DBlock.ReadU32();
            DiffuseColorCount = pU3DBlock.ReadU32();
            SpecularColorCount = pU3DBlock.ReadU32();
            TextureCoordCount = pU3DBlock.ReadU32();
            ShadingCount = pU3DBlock.ReadU32();

            // grow as entries are read, so the stored count cannot size memory ahead of the data
            List<U3DShadingDescription> descriptions = new List<U3DShadingDescription>();
            for (int pSubDescriptionIndex = 0; pSubDescriptionIndex < ShadingCount; pSubDescriptionIndex++)
                descriptions.Add(new U3DShadingDescription(pU3DBlock));
            ShadingDescriptions = descriptions.ToArray();
        }

        public int GetSize()
        {
            int Size = 32;
            for (int i = 0; i < ShadingCount; i++)
                Size += ShadingDescriptions[i].GetSize();
            return Size;
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(Attributes);
            writer.WriteU32(FaceCount);
            writer.WriteU32(PositionCount);
            writer.WriteU32(NormalCount);
            writer.WriteU32(DiffuseColorCount);
            writer.WriteU32(SpecularColorCount);
            writer.WriteU32(TextureCoordCount);
            writer.WriteU32(ShadingCount);
            for (int pSubDescriptionIndex = 0; pSubDescriptionIndex < ShadingCount; pSubDescriptionIndex++)
                ShadingDescriptions[pSubDescriptionIndex].Write(writer);
        }

        public U3DMeshDescription()
        {
            Attributes = 0;
            FaceCount = 0;
            PositionCount = 0;
            NormalCount = 0;
            DiffuseColorCount = 0;
            SpecularColorCount = 0;
            TextureCoordCount = 0;
            ShadingCount = 0;
        }
        /// <summary>
        /// Add a <seealso cref="U3DShadingDescription"/> to this <code>U3DMeshDescription</code>
        /// </summary>
        /// <param name="shadingDescription"><seealso cref="U3DShadingDescription"/> to add.</param>
        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            ShadingCount = 1;
            ShadingDescriptions = new U3DShadingDescription[ShadingCount];
            ShadingDescriptions[0] = shadingDescription;
        }

        internal U3DShadingDescription GetShadingDescriptionForModifier(uint shadingID)
        {
            if (this.ShadingDescriptions.Length == 1)
                return this.ShadingDescriptions[0];

            int x;
            if (!this.shadingLookup.TryGetValue(shadingID, out x))
            {
                x = this.shadingLookup.Count;
                this.shadingLookup.Add(shadingID, x);
            }

            if (x < this.ShadingDescriptions.Length)
                return this.ShadingDescriptions[x];

            // uh-oh!
            return this.ShadingDescriptions[0];
        }
    }
    #endregion

    #region MotionInformation
    /// <summary>
    /// Contains information about a motion including is name, its attributes, its time offset, and its time scale.
    /// </summary>
    public class U3DMotionInformation
    {
        private string _Name;
        private uint _Attributes;
        private float _TimeOffset;
        private float _TimeScale;

        public UInt32 ATTRIB_LOOP = 0x00000001;
        public UInt32 ATTRIB_SYNC = 0x00000002;

        /// <summary>
        /// The name of this <code>MotionInformation</code> .
        /// </summary>
        public string Name { get { return _Name; } private set { _Name = value; } }
        /// <summary>
        /// The Attributes of this <code>MotionInformation</code> .
        /// </summary>
        public UInt32 Attributes { get { return _Attributes; } private set { _Attributes = value; } }
        public float TimeOffset { get { return _TimeOffset; } private set { _TimeOffset = value; } }
        public float TimeScale { get { return _TimeScale; } private set { _TimeScale = value; } }

        internal U3DMotionInformation(U3DBlock pU3DBlock)
        {
            Name = pU3DBlock.ReadString();
            Attributes = pU3DBlock.ReadU32();
            TimeOffset = pU3DBlock.ReadF32();
            TimeScale = pU3DBlock.ReadF32();
        }
    }
    #endregion

    #region MotionTrack
    /// <summary>
    /// Describes a motion track wich is name, the number of keyframes in this track, the inverseQuanitizations of this track's keyframes
    /// and a List of all the keyframes in this track.
    /// </summary>
    public class U3DMotionTrack
    {
        private string _Name;
        private uint _TimeCount;
        private float _DisplacementInverseQuant;
        private float _ScaleInverseQuant;
        private List<U3DKeyFrame> _KeyFrames;

        /// <summary>
        /// The name of the Track
        /// </summary>
        public string Name { get { return _Name; } private set { _Name = value; } }
        /// <summary>
        /// The amount of keyFrames in the Track
        /// </summary>
        public uint TimeCount { get { return _TimeCount; } private set { _TimeCount = value; } }
        /// <summary>
        /// The Inverse quantization of the frames displacement
        /// </summary>
        public float DisplacementInverseQuant { get { return _DisplacementInverseQuant; } private set { _DisplacementInverseQuant = value; } }
        /// <summary>
        /// The Inverse qunatization of the scale of a frame
        /// </summary>
        public float ScaleInverseQuant { get { return _ScaleInverseQuant; } private set { _ScaleInverseQuant = value; } }
        /// <summary>
        /// A list of the Keyframes in the track
        /// </summary>
        public List<U3DKeyFrame> KeyFrames { get { return _KeyFrames; } private set { _KeyFrames = value; } }

        /// <summary>
        /// Creates a track from a motionBlock. That means that it reads the name, template and all the keyframes in the block and
        /// reconstructs a track.
        /// </summary>
        public U3DMotionTrack(U3DBlockMotionResource pU3DBlock)
        {
            Name = pU3DBlock.ReadString();
            TimeCount = pU3DBlock.ReadU32();
            DisplacementInverseQuant = pU3DBlock.ReadF32();
            ScaleInverseQuant = pU3DBlock.ReadF32();
            KeyFrames = new List<U3DKeyFrame>();

            if (TimeCount > 0)
            {
                KeyFrames.Add(new U3DKeyFrame((U3DBlock)pU3DBlock));// The first keyframe doesnt have loads of information. Just give the block.

                for (int i = 1; i < TimeCount - 1; i++)
                    KeyFrames.Add(new U3DKeyFrame(pU3DBlock, this, KeyFrames[i - 1]));

                if (TimeCount > 1)// The last keyframe doesnt have loads of information either, we give just the block
                    KeyFrames.Add(new U3DKeyFrame((U3DBlock)pU3DBlock));
            }
        }
    }
    #endregion

    #region U3DNewFacePositionInfo
    public class U3DNewFacePositionInfo
    {
        public UInt32 ShadingID;// Id of material resource used
        public FaceOrientationEnum m_eFaceOrientation;
        private ThridPositionType _ThridPointType;
        private UInt32 _ThridPointIndex;

        public UInt32 CornerA;
        public UInt32 CornerB;
        public UInt32 CornerC;

        public U3DNewFacePositionInfo(U3DBlockCLODMeshProgressiveContinuation pU3DBlock, UInt32 pGlobalSetSize, UInt32 pSplitPositionIndex, List<UInt32> pPositionSet, List<UInt32> pLeftThirdIndexSet, List<UInt32> pRightThirdIndexSet)
        {
            ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cShadingID_Author);
            m_eFaceOrientation = (FaceOrientationEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cMotionDiffTime);
            _ThridPointType = (ThridPositionType)pU3DBlock.ReadCompressedU8(U3DContexts.cMotionSignDisplacement);

            switch (_ThridPointType)
            {
                case ThridPositionType.Local:
                    _ThridPointIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionDiffDisplacement);
                    pPositionSet.Sort((IComparer<UInt32>)pU3DBlock.ReverseComparer);
                    _ThridPointIndex = pPositionSet[(int)_ThridPointIndex];
                    break;
                case ThridPositionType.Global:
                    _ThridPointIndex = pU3DBlock.ReadCompressedStaticU32(pGlobalSetSize);
                    pPositionSet.Add(_ThridPointIndex);
                    break;
            }

            switch (m_eFaceOrientation)
            {
                case FaceOrientationEnum.Left:
                    CornerA = pSplitPositionIndex;
                    CornerB = pGlobalSetSize;
                    CornerC = _ThridPointIndex;
                    pLeftThirdIndexSet.Add(_ThridPointIndex);
                    break;
                case FaceOrientationEnum.Right:
                    CornerB = pSplitPositionIndex;
                    CornerA = pGlobalSetSize;
                    CornerC = _ThridPointIndex;
                    pRightThirdIndexSet.Add(_ThridPointIndex);
                    break;
            }
        }

        public enum FaceOrientationEnum : byte
        {
            Left = 1,
            Right = 2,
        }
        private enum ThridPositionType : byte
        {
            Local = 1,
            Global = 2,
        }
    }
    #endregion
}
