/*
 * Decodes and encodes one new face attached to a split position in a CLOD mesh progressive
 * continuation block: its shading ID, orientation and third corner. The caller's position set and
 * left and right third-index sets are shared state updated on both read and write, so faces must
 * be handled in the same order on both sides for local indices to line up.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DNewFacePositionInfo
	{
		public uint ShadingID;
		public FaceOrientationEnum m_eFaceOrientation;
		private ThridPositionType m_eThridPositionType;
		internal uint m_iThirdPositionIndex;
		public uint CornerA;
		public uint CornerB;
		public uint CornerC;

		#region VARIABLES

		internal enum ThridPositionType : byte
		{
			Local = 1,
			Global = 2,
		}

		public enum FaceOrientationEnum : byte
		{
			Left = 1,
			Right = 2,
		}

		const byte LEFT_ORIENTATION = 1;

		#endregion

		/// <summary>
		/// Stores the given values only; the corner fields keep their default of 0.
		/// </summary>
		internal U3DNewFacePositionInfo(uint shadingID, FaceOrientationEnum faceOrientation, ThridPositionType thirdPositionType, uint thirdPositionIndex)
		{
			ShadingID = shadingID;
			m_eFaceOrientation = faceOrientation;
			m_eThridPositionType = thirdPositionType;
			m_iThirdPositionIndex = thirdPositionIndex;
		}

		public U3DNewFacePositionInfo(U3DBlockCLODMeshProgressiveContinuation pU3DBlock,
            uint pGlobalSetSize,
            uint pSplitPositionIndex,
            List<uint> pPositionSet,
            List<uint> pLeftThirdIndexSet,
            List<uint> pRightThirdIndexSet)
		{
			ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cShadingID_Author);
			m_eFaceOrientation = (FaceOrientationEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cMotionDiffTime);
			m_eThridPositionType = (ThridPositionType)pU3DBlock.ReadCompressedU8(U3DContexts.cMotionSignDisplacement);

			switch (m_eThridPositionType)
			{
                case ThridPositionType.Global:
                    // A global third position is coded with the global set size as its range and
                    // is added to the position set so later faces can refer to it locally.
                    m_iThirdPositionIndex = pU3DBlock.ReadCompressedStaticU32(pGlobalSetSize);
				    pPositionSet.Add(m_iThirdPositionIndex);
				    break;

                case ThridPositionType.Local:
                    uint tempIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionDiffDisplacement);
                    // The set is sorted with the block's reverse comparer before indexing, so the
                    // local index refers to that order and not to insertion order.
                    pPositionSet.Sort(pU3DBlock.ReverseComparer);
					m_iThirdPositionIndex = pPositionSet[(int)tempIndex];
				    break;
            }

			// Any orientation byte other than 1 or 2 matches no case and leaves the corners at 0.
			switch (m_eFaceOrientation)
			{
                case FaceOrientationEnum.Left:
			        // For a left face the split position is corner A and pGlobalSetSize is corner
			        // B; a right face swaps these two.
			        CornerA = pSplitPositionIndex;
			        CornerB = pGlobalSetSize;
			        CornerC = m_iThirdPositionIndex;
			        pLeftThirdIndexSet.Add(m_iThirdPositionIndex);
			        break;

                case FaceOrientationEnum.Right:
			        CornerB = pSplitPositionIndex;
			        CornerA = pGlobalSetSize;
			        CornerC = m_iThirdPositionIndex;
			        pRightThirdIndexSet.Add(m_iThirdPositionIndex);
			        break;
            }
		}

		public void Write(U3DBlockCLODMeshProgressiveContinuation block, uint globalSetSize, uint newSplitPositionIndex, List<uint> positionSet, List<uint> leftThirdIndexSet, List<uint> rightThirdIndexSet)
		{
			block.WriteCompressedU32(U3DContexts.cShadingID_Author, ShadingID);
			block.WriteCompressedU8(U3DContexts.cMotionDiffTime, (byte)m_eFaceOrientation);
			block.WriteCompressedU8(U3DContexts.cMotionSignDisplacement, (byte)m_eThridPositionType);

			switch (m_eThridPositionType)
			{
				case ThridPositionType.Global:
					block.WriteCompressedStaticU32(globalSetSize, m_iThirdPositionIndex);
					positionSet.Add(m_iThirdPositionIndex);
					break;

				case ThridPositionType.Local:
					// Sorting the same way the reader does lets IndexOf give the index the reader
					// will look up; the third position must already be in the set.
					positionSet.Sort(block.ReverseComparer);
					int tempIndex = positionSet.IndexOf(m_iThirdPositionIndex);
					block.WriteCompressedU32(U3DContexts.cMotionDiffDisplacement, (uint)tempIndex);
					break;
			}

			switch (m_eFaceOrientation)
			{
				case FaceOrientationEnum.Left:
					leftThirdIndexSet.Add(m_iThirdPositionIndex);
					break;

				case FaceOrientationEnum.Right:
					rightThirdIndexSet.Add(m_iThirdPositionIndex);
					break;
			}
		}
	}
}
