/*
 * Decodes one point-set position from a point set continuation block into the shared
 * U3DBlockPointSet arrays, along with the normals and points attached to it. The position and the
 * normals are each read as a quantized difference from a predicted vector. An index read first
 * chooses which earlier position and normal serve as those predictions. The position is stored at
 * Positions[pCurPos], and normals are appended at NormalCount, which advances by one per normal.
 */
using Mirilix.U3D.Blocks.Compression;
using SlimDX;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    internal class U3DPointDescription
    {
        public U3DPointDescription(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos)
        {
            // Read position
            Vector3 lPrediction = Vector3.Zero;

            U3DBlockPointSet lPointSet = pU3DBlock.GetPointSet();

            uint lPositionIndex = 0;

            // The first position has no earlier one to predict from, so its prediction stays
            // Vector3.Zero.
            if (pCurPos == 0)
            {
                lPositionIndex = pU3DBlock.ReadCompressedStaticU32(1);
            }
            else
            {
                lPositionIndex = pU3DBlock.ReadCompressedStaticU32(pCurPos);
                lPrediction = lPointSet.Positions[lPositionIndex];
            }

            lPointSet.Positions[pCurPos] = U3DVector.ReadVector3(pU3DBlock, lPrediction, lPointSet.InverseQuantizationValues.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);
            lPointSet.PositionCount++;

            // Read normal count
            uint lNormalCount = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
            if (lNormalCount > 0)
            {
                // All normals of this position share one prediction: the normal stored at the
                // index read above.
                lPrediction = lPointSet.Normals[lPositionIndex];
                for(int vNormal = 0;vNormal < lNormalCount;vNormal++)
                    lPointSet.Normals[lPointSet.NormalCount++] = (U3DVector.ReadVector3(pU3DBlock, lPrediction, lPointSet.InverseQuantizationValues.NormalInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cNormalDiffMagX, U3DContexts.cNormalDiffMagY, U3DContexts.cNormalDiffMagZ));
            }
            
            // Read point count
            uint lPointCount = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            for(int p = 0;p < lPointCount;p++)            
            {
                lPointSet.Points[lPointSet.PointCount] = new U3DPointInfo(pU3DBlock, (uint)p,lPositionIndex);
            }



        }
    }
}
