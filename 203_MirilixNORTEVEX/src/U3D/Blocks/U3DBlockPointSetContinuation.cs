/*
 * Represents a point set continuation block, which carries per-point descriptions for a range of
 * point indices. Parsing reads the name and a chain index, looks up the point set resource of that
 * name in the file, and then reads the range bounds and one description per index. The building
 * constructor goes the other way. It takes positions and diffuse colors, writes them into the
 * given point set, sets that set's position inverse quantization, and creates one description per
 * position for WriteData.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    public class U3DBlockPointSetContinuation : U3DBlockCompressed
    {
        private uint mChainIndex;
        private uint mMinPoint;
        private uint mMaxPoint;


        /// <summary>
        /// Indexed from 0, with position k holding the description for point index mMinPoint + k.
        /// Its length must equal mMaxPoint - mMinPoint for WriteData.
        /// </summary>
        private U3DPointDescription[] mPointDescriptions;
        private U3DBlockPointSet mPointSet;

        internal U3DBlockPointSet PointSet
        {
            get
            {
                return mPointSet;
            }
            private set
            {
                mPointSet = value;
            }
        }

        public U3DBlockPointSetContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                Name = String.Empty;
                mChainIndex = 0;
                mMinPoint = 0;
                mMaxPoint = 0;
            }
        }

        /// <summary>
        /// pPointSet must already have non-null PointSetDescription and InverseQuantizationValues,
        /// as a point set from U3DBlockPointSet.GetDefault does, because CreatePoints writes into
        /// both.
        /// </summary>
        public U3DBlockPointSetContinuation(U3DBlockPointSet pPointSet, string pName, BBVector3[] positions, BBColor4[] diffuseColors) : base(Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.BLOCK_Point_Set_Continuation)
        {
            PointSet = pPointSet;
            Name = pName;
            CreatePoints(positions, diffuseColors);
        }

        /// <summary>
        /// Sets the position inverse quantization from the larger of the bounding-box diagonal and
        /// the largest absolute coordinate, doubled and divided by 0xffffffff. For (1,2,3) and
        /// (-4,0,0), min is (-4,0,0), max is (1,2,3) and the largest coordinate is 4. The diagonal
        /// is sqrt(25+4+9) ≈ 6.16, so the value is about 12.33 / 4294967295.
        /// </summary>
        private void CreateQualityFactors(BBVector3[] pPositions)
        {
            BBVector3 aPositionMax = BBVector3.MinValue;
            BBVector3 aPositionMin = BBVector3.MaxValue;
            float mxmaxCoordinate = float.MinValue;
            foreach (BBVector3 aPosition in pPositions)
            {
                aPositionMin = BBVector3.Minimize(aPositionMin, aPosition);
                aPositionMax = BBVector3.Maximize(aPositionMax, aPosition);

                // The running min and max are checked after each update, so once the loop ends the
                // largest absolute coordinate over all positions has been found.
                if (Math.Abs(aPositionMin.X) > mxmaxCoordinate)
                {
                    mxmaxCoordinate = (float) Math.Abs(aPositionMin.X);
                }
                if (Math.Abs(aPositionMin.Y) > mxmaxCoordinate)
                {
                    mxmaxCoordinate = (float) Math.Abs(aPositionMin.Y);
                }
                if (Math.Abs(aPositionMin.Z) > mxmaxCoordinate)
                {
                    mxmaxCoordinate = (float) Math.Abs(aPositionMin.Z);
                }
                if (Math.Abs(aPositionMax.X) > mxmaxCoordinate)
                {
                    mxmaxCoordinate = (float) Math.Abs(aPositionMax.X);
                }
                if (Math.Abs(aPositionMax.Y) > mxmaxCoordinate)
                {
                    mxmaxCoordinate = (float) Math.Abs(aPositionMax.Y);
                }
                if (Math.Abs(aPositionMax.Z) > mxmaxCoordinate)
                {
                    mxmaxCoordinate = (float) Math.Abs(aPositionMax.Z);
                }
            }

            float aPositionLength = (float)(aPositionMax - aPositionMin).Length();
            PointSet.InverseQuantizationValues.PositionInverseQuant = Math.Max(aPositionLength, mxmaxCoordinate) * 2 / 0xffffffff;
        }

        private void CreatePoints(BBVector3[] pPositions, BBColor4[] pDiffuseColors)
        {
            CreateQualityFactors(pPositions);

            // The range starts at 0 and covers every position, so point index i refers to position
            // i. Diffuse colors may have a different length, which is stored as their own count.
            mChainIndex = 0;
            mMinPoint = 0;
            mMaxPoint = (uint) pPositions.Length;

            PointSet.Positions = pPositions;
            PointSet.PointSetDescription.PositionCount = (uint) pPositions.Length;
            PointSet.PositionCount = PointSet.PointSetDescription.PositionCount;

            PointSet.DiffuseColors = pDiffuseColors;
            PointSet.PointSetDescription.DiffuseCount = (uint) pDiffuseColors.Length;
            PointSet.DiffuseCount = PointSet.PointSetDescription.DiffuseCount;

            // Create new Point descriptions
            uint pointCount = mMaxPoint - mMinPoint;
            mPointDescriptions = new U3DPointDescription[pointCount];

            PointSet.PointCount = pointCount;
            PointSet.Points = new U3DPointInfo[PointSet.PointCount];
            PointSet.PointSetDescription.PointCount = PointSet.PointCount;

            int index = 0;
            for (uint i = mMinPoint; i < mMaxPoint; i++)
            {
                mPointDescriptions[i - mMinPoint] = new U3DPointDescription(i);
                PointSet.Points[index] = new U3DPointInfo(i);
                index++;
            }
        }
    
        /// <summary>
        /// Failures do not throw. A missing or wrong-typed resource only logs and leaves PointSet
        /// unset, and an inverted range logs and returns before any description is read. Any
        /// exception is logged and swallowed.
        /// </summary>
        protected override void ParseData()
        {
            try
            {
                Name = ReadString();
                mChainIndex = ReadU32();
                U3DBlock aResource = m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name);
                if (aResource is U3DBlockPointSet)
                {
                    PointSet = (U3DBlockPointSet)aResource;
                }
                else
                {
                    Logging.DoMessageDebug("Invalid PointSet");
                }
                mMinPoint = ReadU32();
                mMaxPoint = ReadU32();
                if (mMaxPoint < mMinPoint)
                {
                    Logging.DoMessageDebug("Invalid point range");
                    return;
                }
                List<U3DPointDescription> aPointDescriptions = new List<U3DPointDescription>();

                // Each description reads its own data from this block in index order, one per
                // index in the range; bounds 10 and 15 give five descriptions.
                for (uint i = mMinPoint; i < mMaxPoint; i++)
                {
                    aPointDescriptions.Add(new U3DPointDescription(this, i));
                }
                mPointDescriptions = aPointDescriptions.ToArray();
            }
            catch (Exception ex)
            {
                Logging.DoMessageDebug("Invalid PointSet continuation: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the range and then the descriptions by offset from mMinPoint, in the same order
        /// ParseData reads them.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(mChainIndex);
            WriteU32(mMinPoint);
            WriteU32(mMaxPoint);

            for (uint i = mMinPoint; i < mMaxPoint; i++)
            {
                mPointDescriptions[i - mMinPoint].Write(this);
            }
        }
    }
}
