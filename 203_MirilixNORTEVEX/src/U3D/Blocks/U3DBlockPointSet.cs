/*
 * Represents a point set resource block. ParseData reads the name, a chain index, the point set
 * description, quality factors, inverse quantization values, three discarded 32-bit counts and a
 * skeleton description, and sizes the point arrays from the description's counts. WriteData writes
 * the same fields back, and GetSize must match that output. U3DBlockPointSetContinuation fills the
 * arrays and counters and sets the position inverse quantization.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    public class U3DBlockPointSet : U3DBlock
    {
        private uint mChainIndex;

        /// <summary>
        /// During parsing, each array is allocated from the matching count in PointSetDescription
        /// and the Count field beside it is reset to 0. The continuation's building constructor
        /// sets each array and its count to the same length.
        /// </summary>
        public BBVector3[] Positions;
        public uint PositionCount;
        public BBVector3[] Normals;
        public uint NormalCount;
        public BBColor4[] DiffuseColors;
        public uint DiffuseCount;
        public BBColor4[] SpecularColors;
        public uint SpecularCount;
        public U3DPointInfo[] Points;
        public uint PointCount;
        public U3DTextureCoord[] TexCoords;
        public uint TexCount;
        public U3DTextureCoord LastWrittenTextureCoord;

        public Int32? LastWrittenDiffuseColor = null;
        public Int32? LastWrittenSpecularColor = null;
        

        private U3DSkeletonDescription mSkeletonDescription;

        private U3DPointSetDescription mPointSetDescription;
        private U3DBlockPointSetContinuation mPointSetContinuation;
        private U3DQualityFactors mQualityFactors;
        private U3DInverseQuantization mInverseQuantization;


        public U3DPointSetDescription PointSetDescription
        {
            get
            {
                return mPointSetDescription;
            }
            private set
            {
                mPointSetDescription = value;
            }
        }

        public U3DBlockPointSetContinuation PointSetContinuation
        {
            get
            {
                return mPointSetContinuation;
            }
            private set
            {
                mPointSetContinuation = value;
            }
        }

        public U3DQualityFactors QualityFactors
        {
            get
            {
                return mQualityFactors;
            }
            private set
            {
                mQualityFactors = value;
            }
        }

        public U3DInverseQuantization InverseQuantizationValues
        {
            get
            {
                return mInverseQuantization;
            }
            private set
            {
                mInverseQuantization = value;
            }
        }

        /// <summary>
        /// Creates an empty point set for building. The null reader selects the constructor branch
        /// that creates the description, quality factors, quantization and skeleton objects, all of
        /// which WriteData and GetSize use.
        /// </summary>
        public static U3DBlockPointSet GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockPointSet(pU3DFile, U3DBlock.BLOCK_Point_Set1, null);
        }

        public U3DBlockPointSet(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                Name = String.Empty;
                mChainIndex = 0;
                PointSetDescription = new U3DPointSetDescription();
                QualityFactors = new U3DQualityFactors();
                InverseQuantizationValues = new U3DInverseQuantization();
                mSkeletonDescription = new U3DSkeletonDescription();
            }
        }

        protected override void ParseData()
        {
            Name = ReadString();
            mChainIndex = ReadU32();

            // The description must be read first, because its counts size the arrays below.
            PointSetDescription = new U3DPointSetDescription(this);

            Positions = new BBVector3[PointSetDescription.PositionCount];
            PositionCount = 0;
            Normals = new BBVector3[PointSetDescription.NormalCount];
            NormalCount = 0;
            DiffuseColors = new BBColor4[PointSetDescription.DiffuseCount];
            DiffuseCount = 0;
            SpecularColors = new BBColor4[PointSetDescription.SpecularCount];
            SpecularCount = 0;
            Points = new U3DPointInfo[PointSetDescription.PointCount];
            PointCount = 0;
            TexCoords = new U3DTextureCoord[PointSetDescription.TexCoordCount];
            TexCount = 0;

            QualityFactors = new U3DQualityFactors(this);
            InverseQuantizationValues = new U3DInverseQuantization(this);
            

            // Skip Resource Index Count
            //Skip Resource Index Continuation
            //Skip Resource Index Slow Continuation
            ReadU32();
            ReadU32();
            ReadU32();

            //Skeleton Description
            mSkeletonDescription = new U3DSkeletonDescription(this);
        }

        protected override void WriteData()
        {
            // Write the Data
            WriteString(Name);
            WriteU32(mChainIndex);
            PointSetDescription.Write(this);
            
            QualityFactors.Writer(this);
            InverseQuantizationValues.Write(this);

            // Write the Resource Index Count(s)
            uint aIndexCount = 0;
            uint aContinuationIndex = 0;
            uint aSlowContinuationIndex = 0;
            // The three resource index counts are written as 0, and ParseData reads and discards
            // them.
            WriteU32(aIndexCount);
            WriteU32(aContinuationIndex);
            WriteU32(aSlowContinuationIndex);

            //Skeleton Description
            mSkeletonDescription.Write(this);
        }

        public override String ToString()
        {
            return "Block PointSet: " + Name;
        }

        /// <summary>
        /// Changes the name without updating m_iDataSize, so call GetSize afterwards if the stored
        /// size matters.
        /// </summary>
        public void SetName(String pName)
        {
            Name = pName;
        }

        /// <summary>
        /// Adding a shading description changes the description's size, which is why m_iDataSize is
        /// recomputed right after.
        /// </summary>
        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            PointSetDescription.AddShadingDescription(shadingDescription);
            m_iDataSize = GetSize();
        }

        /// <summary>
        /// Adds 2 for the name's length prefix and 4 for the chain index, then the name's
        /// characters, the sub-structure sizes, and 12 for the three index counts. For name "pts":
        /// 2+4+3+12 = 21, plus the description, quality, quantization and skeleton sizes.
        /// PointSetDescription is used without a null check, so it must be non-null before this is
        /// called.
        /// </summary>
        public int GetSize()
        {
            int size = 2 + 4;

            if (Name != null)
            {
                size = size + Name.Length;
            }

            size = size + PointSetDescription.GetDataSize();
            
            if (QualityFactors != null)
            {
                size = size + QualityFactors.GetSize();
            }

            if (InverseQuantizationValues != null)
            {
                size = size + InverseQuantizationValues.GetSize();
            }

            size = size + 12;

            if (mSkeletonDescription != null)
            {
                size = size + mSkeletonDescription.GetSize();
            }
            return size;
        }

        /// <summary>
        /// Only records the continuation and does not change this block's data or size.
        /// </summary>
        public void SetContinuation(U3DBlockPointSetContinuation pointSetContinuation)
        {
            PointSetContinuation = pointSetContinuation;
        }
    }
}
