/*
 * Encodes and decodes one line-set position together with the lines it introduces, inside a line
 * set continuation block. Each position is stored as a split index, a quantized difference from
 * the position at that index, a count of local normals, and a count of new lines; the reader and
 * writer must follow that order and use the same contexts. Decoding writes directly into the
 * parent line set's Positions and LineInfo arrays and advances its PositionCount and LineCount.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.NORTEVEX.U3D.Blocks.Structures;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DLineDescription
    {
        private uint positionIndex;
        private uint splitPositionCount;

        /// <summary>
        /// Index of an earlier position whose value serves as the prediction for this one.
        /// </summary>
        public uint SplitPositionCount
        {
            get { return this.splitPositionCount; }
            private set { this.splitPositionCount = value; }
        }

        public U3DLineDescription(uint position)
        {

            // The previous position is used as the split, so position 5 gives 4, while positions 0
            // and 1 both give 0.
            this.SplitPositionCount = position < 2 ? 0 : position - 1;
            this.positionIndex = position;
        }

        public U3DLineDescription(uint position, uint currentIndex)
        {
            this.SplitPositionCount = position;
            this.positionIndex = currentIndex;
        }

        public void Write(U3DBlockLineSetContinuation pU3DBlock)
        {
            try
            {
                BBVector3 prediction = BBVector3.Zero;
                U3DBlockLineSet lineSetBlock = pU3DBlock.GetLineSetBlock();

                // The first position has no earlier point, so its prediction stays zero and the
                // range sent with the split is 1, matching the reader's
                // ReadCompressedStaticU32(1).
                uint index = positionIndex;
                if (positionIndex != 0)
                {
                    prediction = pU3DBlock.GetLineSetBlock().Positions[SplitPositionCount];
                }
                else
                {
                    index = 1;
                }
                pU3DBlock.WriteCompressedStaticU32(index, SplitPositionCount);
                // Line Set Position
                U3DVector.WriteU3DVector3(pU3DBlock.GetLineSetBlock().Positions[positionIndex], pU3DBlock, prediction, lineSetBlock.InverseQuantizationValues.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);

                // Line Normals
                pU3DBlock.WriteCompressedU32(U3DContexts.cNumLocalNormals, 0);

                // Odd position indices carry a line: index 3 writes a count of 1 and then
                // LineInfo[1], while index 4 writes 0. The count uses the cMotionSignTime context,
                // as the reader does.
                uint toWrite = 0;
                if (positionIndex % 2 != 0)
                    toWrite = 1;

                pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, toWrite);
                if (toWrite == 1)
                    pU3DBlock.GetLineSetBlock().LineInfo[positionIndex / 2].Write(pU3DBlock, positionIndex, SplitPositionCount);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal U3DLineDescription(U3DBlockLineSetContinuation pU3DBlock, uint pCurPos)
        {
            BBVector3 prediction = BBVector3.Zero;
            U3DBlockLineSet lineSetBlock = pU3DBlock.GetLineSetBlock();

            if (pCurPos == 0)
            {
                SplitPositionCount = pU3DBlock.ReadCompressedStaticU32(1);
            }
            else
            {
                // The split is read within a range bounded by the current position, and the
                // position at that index becomes the prediction.
                SplitPositionCount = pU3DBlock.ReadCompressedStaticU32(pCurPos);
                prediction = pU3DBlock.GetLineSetBlock().Positions[SplitPositionCount];
            }

            // Positions must already be large enough to hold index pCurPos.
            pU3DBlock.GetLineSetBlock().Positions[pCurPos] = U3DVector.ReadU3DVector3(pU3DBlock, prediction, lineSetBlock.InverseQuantizationValues.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);

            pU3DBlock.GetLineSetBlock().PositionCount++;

            uint numLocalNormals;
            numLocalNormals = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
            // Local normals are decoded only to advance the stream; their values are not kept.
            for (int i = 0; i < numLocalNormals; i++)
            {
                U3DVector.ReadU3DVector3(pU3DBlock, prediction, lineSetBlock.InverseQuantizationValues.NormalInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cNormalDiffMagX, U3DContexts.cNormalDiffMagY, U3DContexts.cNormalDiffMagZ);
            }

            uint toRead = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);

            // New lines fill slots from the current LineCount upward, and LineCount is raised only
            // after the loop. With LineCount 2 and one new line, the line lands in LineInfo[2] and
            // LineCount becomes 3.
            for (int i = 0; i < toRead; i++)
            {
                pU3DBlock.GetLineSetBlock().LineInfo[pU3DBlock.GetLineSetBlock().LineCount + i] = new U3DNewLineInfo(pU3DBlock, pCurPos, SplitPositionCount);
            }
            pU3DBlock.GetLineSetBlock().LineCount += toRead;
        }
    }
}
