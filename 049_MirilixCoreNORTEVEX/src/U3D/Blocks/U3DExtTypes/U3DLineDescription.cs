/*
 * Decodes and encodes one position of a line-set continuation together with any new lines that
 * start at it. Each position is coded as a difference from an earlier split position chosen by
 * index, so the shared LineSet's Positions must already hold every earlier position when a later
 * one is read or written. Write emits the fields in the same order the reading constructor
 * consumes them.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DLineDescription
	{
		public uint SplitPositionCount { get; private set; }
		private uint m_iCurrentIndex;

		/// <summary>
		/// Derives the split index as one less than the position, e.g. 5 gives split 4, while 0 and
		/// 1 both give split 0.
		/// </summary>
		public U3DLineDescription(uint position)
		{
			SplitPositionCount = (position < 2) ? 0 : position - 1;
			m_iCurrentIndex = position;
		}

		public U3DLineDescription(uint position, uint currentIndex)
		{
			SplitPositionCount = position;
			m_iCurrentIndex = currentIndex;
		}

		public void Write(U3DBlockLineSetContinuation pU3DBlock)
		{
			BBVector3 vStartAdjustedPos = BBVector3.Zero;
			U3DBlockLineSet pParentLineSet = pU3DBlock.LineSet;
			uint iWriteCount = m_iCurrentIndex;
			// The first position has no earlier one to predict from, so it is coded from the zero
			// vector and its split index uses a range of 1, matching the reader.
			if (m_iCurrentIndex != 0)
			{
				vStartAdjustedPos = pU3DBlock.LineSet.Positions[(int)SplitPositionCount];
			}
			else
			{
				iWriteCount = 1;
			}
			pU3DBlock.WriteCompressedStaticU32(iWriteCount, SplitPositionCount);

			U3DVector.WriteU3DVector3(pU3DBlock.LineSet.Positions[(int)m_iCurrentIndex], (U3DBlock)pU3DBlock, vStartAdjustedPos, pParentLineSet.InverseQuantizationValues.PositionInverseQuant,
											  U3DContexts.cPositionDiffSigns,
											  U3DContexts.cPositionDiffMagX,
											  U3DContexts.cPositionDiffMagY,
											  U3DContexts.cPositionDiffMagZ);
			pU3DBlock.WriteCompressedU32(U3DContexts.cNumLocalNormals, 0);

			uint iWriteTime = 0;
			// Writes one new line for odd indices and none for even ones; index 3 writes
			// LineInfo[1].
			if (m_iCurrentIndex % 2 != 0)
			{
				iWriteTime = 1;
			}
			pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, iWriteTime);

			if (iWriteTime == 1)
			{
				pU3DBlock.LineSet.LineInfo[(int)(m_iCurrentIndex / 2)].Write(pU3DBlock, m_iCurrentIndex, SplitPositionCount);
			}
		}

		internal U3DLineDescription(U3DBlockLineSetContinuation pU3DBlock, uint pCurPos)
		{
			BBVector3 vStartAdjustedPos = BBVector3.Zero;
			U3DBlockLineSet pParentLineSet = pU3DBlock.LineSet;
			m_iCurrentIndex = pCurPos;

			if (pCurPos == 0)
			{
				SplitPositionCount = pU3DBlock.ReadCompressedStaticU32(1);
			}
			else
			{
				// The split index is coded with a range equal to the count of positions already
				// decoded.
				SplitPositionCount = pU3DBlock.ReadCompressedStaticU32((uint)pCurPos);
				vStartAdjustedPos = pU3DBlock.LineSet.Positions[(int)SplitPositionCount];
			}

			pU3DBlock.LineSet.Positions[(int)pCurPos] = U3DVector.ReadU3DVector3((U3DBlock)pU3DBlock, vStartAdjustedPos, pParentLineSet.InverseQuantizationValues.PositionInverseQuant,
																U3DContexts.cPositionDiffSigns,
																U3DContexts.cPositionDiffMagX,
																U3DContexts.cPositionDiffMagY,
																U3DContexts.cPositionDiffMagZ);
			// Stores the decoded position and counts it at once, so a later position can use it as
			// its split position.
			pU3DBlock.LineSet.PositionCount++;

			uint iNumLocalNormals = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
			for (int n = 0; n < iNumLocalNormals; n++)
			{
				// Normals are decoded only to advance the stream; the results are not stored.
				U3DVector.ReadU3DVector3((U3DBlock)pU3DBlock, vStartAdjustedPos, pParentLineSet.InverseQuantizationValues.NormalInverseQuant,
													U3DContexts.cNormalDiffSigns,
													U3DContexts.cNormalDiffMagX,
													U3DContexts.cNormalDiffMagY,
													U3DContexts.cNormalDiffMagZ);
			}

			uint iReadTime = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
			for (int t = 0; t < iReadTime; t++)
			{
				// New lines fill consecutive slots after LineCount, which is raised only after the
				// loop, so LineInfo must already have a slot at each of those indices.
				pU3DBlock.LineSet.LineInfo[pU3DBlock.LineSet.LineCount + t] = new U3DNewLineInfo(pU3DBlock, pCurPos, SplitPositionCount);
			}
			pU3DBlock.LineSet.LineCount += iReadTime;
		}
	}
}
