/*
 * Decodes one new face created by a progressive mesh split. It reads the face's shading ID, its
 * orientation and how its third corner is coded, then assigns the three corners from
 * pSplitPositionIndex, pGlobalSetSize and the decoded third index. The caller's position set and
 * left and right third-index sets are updated as it goes, so faces must be decoded in stream
 * order.
 */
using System;
using System.Collections.Generic;

using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DNewFacePositionInfo
    {
        //U32 aFaceAttributes[pWidth+pDepth+pHeight][u32FaceCount-pFaceCount].faceID Unsigned integer 3 See 8.
        public UInt32 ShadingID;

        // U8 aFaceAttributes[u32FaceCount-pFaceCount].faceOrientation Raw 0x8 See 1.
        public FaceOrientationEnum m_eFaceOrientation;

        /// <summary>
        /// Tells how the third corner is coded: Local means an index into the caller's position
        /// set, and Global means an index bounded by the global set size.
        /// </summary>
        private enum ThridPositionType : byte
        {
            Local = 0x01,
            Global = 0x02
        };

        private ThridPositionType m_eThridPositionType;

        private UInt32 m_u32ThirdPosIndex;
        //U32 aFaceAttributes[u32FaceCount-pFaceCount].thirdPosition
        //Depends on faceOrientation1 See 4.

        public UInt32 CornerA;
        public UInt32 CornerB;
        public UInt32 CornerC;

        public U3DNewFacePositionInfo(U3DBlockCLODMeshProgressiveContinuation pU3DBlock, UInt32 pGlobalSetSize, UInt32 pSplitPositionIndex, List<UInt32> pPositionSet, List<UInt32> pLeftThirdIndexSet, List<UInt32> pRightThirdIndexSet)
        {
            ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cShadingID_Author);
            m_eFaceOrientation = (FaceOrientationEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cMotionDiffTime);
            m_eThridPositionType = (ThridPositionType)pU3DBlock.ReadCompressedU8(U3DContexts.cMotionSignDisplacement);
            // Local first sorts pPositionSet in place with the block's ReverseComparer, so the
            // decoded index picks from that sorted order. Global appends its index to pPositionSet
            // so that later Local references can reach it. Any other type value leaves the third
            // index at zero.
            switch (m_eThridPositionType)
            {
                case ThridPositionType.Local:
                    m_u32ThirdPosIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionDiffDisplacement);
                    pPositionSet.Sort(pU3DBlock.ReverseComparer);
                    m_u32ThirdPosIndex = pPositionSet[(int)m_u32ThirdPosIndex];
                    break;
                case ThridPositionType.Global:
                    m_u32ThirdPosIndex = pU3DBlock.ReadCompressedStaticU32(pGlobalSetSize);
                    pPositionSet.Add(m_u32ThirdPosIndex);
                    break;
            }

            // Left and Right differ only in which of CornerA and CornerB gets the split position
            // and which gets pGlobalSetSize, and each records the third index in its own set. Any
            // other value leaves all three corners at zero.
            switch (m_eFaceOrientation)
            {
                case FaceOrientationEnum.Left:
                    CornerA = pSplitPositionIndex;
                    CornerB = pGlobalSetSize;
                    CornerC = m_u32ThirdPosIndex;
                    pLeftThirdIndexSet.Add(m_u32ThirdPosIndex);
                    break;
                case FaceOrientationEnum.Right:
                    CornerB = pSplitPositionIndex;
                    CornerA = pGlobalSetSize;
                    CornerC = m_u32ThirdPosIndex;
                    pRightThirdIndexSet.Add(m_u32ThirdPosIndex);
                    break;
            }
        }

        public enum FaceOrientationEnum : byte
        {
            Left = 0x01,
            Right = 0x02
        };
    }
}
