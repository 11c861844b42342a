using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Used to read and write PointDescriptions from and to the file stream
    /// </summary>
    internal class U3DPointDescription
    {
        #region Private
        /// <summary>
        /// The average split position in the position array that the points position, normal,
        /// and colors will be calculated from for calculating diffferentials for reads and writes
        /// </summary>
        private uint m_uSplitPositionIndex;
        /// <summary>
        /// The current position index of the first position in the file
        /// </summary>
        private uint m_uCurrentPos;
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes a position for a new node. Is potentially the only position in the node
        /// </summary>
        /// <param name="pCurrentPos">The current index to write the position to</param>
        public U3DPointDescription(uint pCurrentPos)
        {
            this.m_uSplitPositionIndex = pCurrentPos < 2 ? 0 : (pCurrentPos - 1);
            this.m_uCurrentPos = pCurrentPos;
        }

        /// <summary>
        /// reads a nodes position, normal, and colors or whatever attributes are available
        /// </summary>
        /// <param name="pU3DBlock">The current block we are reading in from</param>
        /// <param name="pCurPos">The current index of the point description</param>
        public U3DPointDescription(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos)
        {
            this.m_uCurrentPos = pCurPos;

            BBVector3 pPositionPred = BBVector3.Zero;
            U3DBlockPointSet pointSet = pU3DBlock.PointSet;
            if (pCurPos == 0)
            {
                this.m_uSplitPositionIndex = pU3DBlock.ReadCompressedStaticU32(1);
            }
            else
            {
                this.m_uSplitPositionIndex = pU3DBlock.ReadCompressedStaticU32(pCurPos);
                pPositionPred = pointSet.Positions[m_uSplitPositionIndex];
            }

            //Position
            pointSet.Positions[pCurPos] = U3DVector.ReadU3DVector3(pU3DBlock, pPositionPred, pointSet.InverseQuantizationValues.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);
            pointSet.PositionCount++;
            //Normal
            uint numLocalNormals = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
            if (numLocalNormals > 0)
            {
                //NOTE: All local normals are predicted from the normal at the split position.
                pPositionPred = pointSet.Normals[m_uSplitPositionIndex];
                for (int n = 0; n < numLocalNormals; n++)
                {
                    pointSet.Normals[pointSet.NormalCount] = U3DVector.ReadU3DVector3(pU3DBlock, pPositionPred, pointSet.InverseQuantizationValues.NormalInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cNormalDiffMagX, U3DContexts.cNormalDiffMagY, U3DContexts.cNormalDiffMagZ);
                    pointSet.NormalCount++;
                }
            }
            //Read the rest of the point information. This includes diffuse colors, specular colors, and Texture Coordinates
            uint numLocalMotion = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            for (int m = 0; m < numLocalMotion; m++)
            {
                pointSet.Points[pointSet.PointCount] = new U3DPointInfo(pU3DBlock, (uint)m, this.m_uSplitPositionIndex);
            }
        }

        /// <summary>
        /// Writes a point description for a new point. Writes position, Normal,
        /// and Point description as well
        /// NOTE: We cannot write ahead in this case because we are likely deleting colors
        ///         or other attributes. This means the prediction is not correct.
        /// </summary>
        /// <param name="pU3DBlock">The current block we are writing to</param>
        public void Write(U3DBlockPointSetContinuation pU3DBlock)
        {
            BBVector3 pPositionPred = BBVector3.Zero;
            U3DBlockPointSet pointSet = pU3DBlock.PointSet;
            //If this is the first point description
            if (this.m_uCurrentPos == 0)
            {
                pU3DBlock.WriteCompressedStaticU32(1, this.m_uSplitPositionIndex);
            }
            else
            {
                pU3DBlock.WriteCompressedStaticU32(this.m_uCurrentPos, this.m_uSplitPositionIndex);
                pPositionPred = pointSet.Positions[this.m_uSplitPositionIndex];
            }

            //Position
            U3DVector.WriteU3DVector3(pointSet.Positions[this.m_uCurrentPos], pU3DBlock, pPositionPred, pointSet.InverseQuantizationValues.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);
            pointSet.PositionCount++;

            pU3DBlock.WriteCompressedU32(U3DContexts.cNumLocalNormals, 0);
            //We do not write normals at all

            //Write the rest of the point information. This includes diffuse colors, specular colors, and Texture Coordinates
            pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, 1);//We never write more than one point per line description.
            pointSet.Points[this.m_uCurrentPos].Write(pU3DBlock, this.m_uCurrentPos, this.m_uSplitPositionIndex);
        }
        #endregion
    }
}
