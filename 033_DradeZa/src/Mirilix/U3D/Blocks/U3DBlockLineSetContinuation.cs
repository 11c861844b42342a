using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using Mirilix.U3D.Blocks.U3DExtTypes;

namespace Mirilix.U3D.Blocks
{
	/// <summary>
	/// The associated attributes to the LineSetContinuation.
	/// </summary>
	public class U3DBlockLineSetContinuation : U3DBlockCompressed
	{
		#region Private Members

		/// <summary>
		/// The Chain Index
		/// </summary>
		private uint m_iChainIndex = 0;

		/// <summary>
		/// The start position index
		/// </summary>
		private uint m_iStartPositionIndex = 0;

		/// <summary>
		/// The end position index
		/// </summary>
		private uint m_iEndPositionIndex = 0;

		/// <summary>
		/// The Line Description
		/// </summary>
		private U3DLineDescription[] m_LineDescription = null;

		/// <summary>
		/// The LineSet associated with the U3DBlockLineSetContinuation
		/// </summary>
		private U3DBlockLineSet _lineSet = null;

		/// <summary>
		/// Gets the LineSet associated with this continuation.
		/// </summary>
		internal U3DBlockLineSet LineSet
		{
			get
			{
				return _lineSet;
			}
			private set
			{
				_lineSet = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a U3DBlockLineSetContinuation
		/// </summary>
		/// <param name="pU3DFile">The Current U3DFile</param>
		/// <param name="pType">The Type of Line Set</param>
		/// <param name="pU3DReader">The IU3D(Bit)Reader being used to read into the U3DFile</param>
		public U3DBlockLineSetContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
			if (pU3DReader == null)
			{
				Name = string.Empty;
				m_iChainIndex = 0;
				m_iStartPositionIndex = 0;
				m_iEndPositionIndex = 0;
			}
		}

		/// <summary>
		/// Creates a U3DBlockLineSetContinuation.
		/// It's the non writen vesion of the block line set continuation
		/// </summary>
		/// <param name="blockLineSet">The ref block to the lineset.</param>
		/// <param name="name">The name of the resource.</param>
		/// <param name="positions">The positions in the V3 array.</param>
		public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name, Vector3[] positions)
			: base(0xFFFFFF3F)
		{
			_lineSet = blockLineSet;
			Name = name;

			SetContent(positions);
		}

		/// <summary>
		/// Sets the content of this block line set.
		/// </summary>
		/// <param name="positions">The V3 positions.</param>
		public void SetContent(Vector3[] positions)
		{
			m_iChainIndex = 0;
			m_iStartPositionIndex = 0;
			m_iEndPositionIndex = (uint) positions.Length;
			var count = m_iEndPositionIndex - m_iStartPositionIndex;
			m_LineDescription = new U3DLineDescription[count];
			_lineSet.LineInfo = new U3DNewLineInfo[count/2];
			_lineSet.LineCount = count/2;
			var i = 0;
			for (var ispos = m_iStartPositionIndex; ispos < m_iEndPositionIndex; ispos++)
			{
				m_LineDescription[ispos - m_iStartPositionIndex] = new U3DLineDescription(ispos);

				if ((i%2) != 0)
				{
					_lineSet.LineInfo[i/2] = new U3DNewLineInfo(ispos);
				}
				i++;
			}
		}

		public int CalculateDataSize()
		{
			var data = SerializeBlockData();
			return data.Length;
		}

		/// <summary>
		/// Writes the specified Data into the Block
		/// </summary>
		protected override void WriteData()
		{
			WriteString(Name);
			WriteU32(m_iChainIndex);
			WriteU32(m_iStartPositionIndex);
			WriteU32(m_iEndPositionIndex);
			for (var ispos = m_iStartPositionIndex; ispos < m_iEndPositionIndex; ispos++)
			{
				m_LineDescription[ispos - m_iStartPositionIndex].Write(this, ispos);
			}
		}

		/// <summary>
		/// Parses the DataBlock to extract it's information
		/// </summary>
		protected override void ParseData()
		{
			try
			{
				Name = ReadString();
				m_iChainIndex = ReadU32();

				var oBlock = m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name);

				if (oBlock is U3DBlockLineSet)
				{
					_lineSet = (oBlock as U3DBlockLineSet);
					(oBlock as U3DBlockLineSet).SetContinuation(this);
				}
				else
				{
					Framework.Redline.DoMessageDebug("Invalid LineSet");
				}

				m_iStartPositionIndex = ReadU32();
				m_iEndPositionIndex = ReadU32();

				if (_lineSet == null || m_iStartPositionIndex > m_iEndPositionIndex ||
					m_iEndPositionIndex > _lineSet.LineSetDescription.PositionCount)
				{
					Framework.Redline.DoMessageDebug("Invalid LineSet position range");
					return;
				}

				var count = m_iEndPositionIndex - m_iStartPositionIndex;
				m_LineDescription = new U3DLineDescription[count];

				for (var ispos = m_iStartPositionIndex; ispos < m_iEndPositionIndex; ispos++)
				{
					m_LineDescription[ispos - m_iStartPositionIndex] = new U3DLineDescription(this, ispos);
					_lineSet.UpdateLineSet();
				}
				_lineSet.DiffuseColors = _lineSet.DiffuseColorsList.ToArray();
			}
			catch (Exception ex)
			{
				Framework.Redline.DoMessageDebug("Invalid LineSet continuation: " + ex.Message);
			}
		}


		/// <summary>
		/// Calculates the predicted color at split pos.
		/// </summary>
		/// <param name="pDiffuse">if set to <c>true</c> [p diffuse].</param>
		/// <param name="pCurrPosInd">The p curr position ind.</param>
		/// <param name="pSplitPosInd">The p split position ind.</param>
		/// <returns></returns>
		public Color4 CalculatePredictedColorAtSplitPos(bool pDiffuse, uint pCurrPosInd, uint pSplitPosInd)
		{
			var oRes = new Color4(0, 0, 0);
			if (_lineSet.LineSetDescription.LineCount == 0 || _lineSet.LineSetDescription.PositionCount == 0 || pCurrPosInd == 0 || (_lineSet.LineSetDescription.DiffuseColorCount == 0 && pDiffuse != false) ||
				(_lineSet.LineSetDescription.SpecularColorCount == 0 && pDiffuse != true))
			{
				return oRes;
			}

			var oSplitPosLineIndList = _lineSet.GetLinesIndexAtPosition(pSplitPosInd);
			var oSplitPosEndPosList = _lineSet.GetEndPositionAtPosition(pSplitPosInd);
			var oLinesAtSplitPosInd = new List<uint>();
		
			var oEndPos = new List<uint>();
		
			if (oSplitPosLineIndList.Count == 0)
			{
				return oRes;
			}

			var iCount = 0;
		
			for (var i = 0; i < oSplitPosLineIndList.Count; i++)
			{
				if (oSplitPosEndPosList[i] < pCurrPosInd)
				{
					oLinesAtSplitPosInd.Add(oSplitPosLineIndList[i]);
					oEndPos.Add(oSplitPosEndPosList[i]);
					iCount++;
				}
			}

			if (iCount == 0)
			{
				return oRes;
			}

			for (var i = 0; i < iCount; i++)
			{
				var info = _lineSet.LineInfo[oLinesAtSplitPosInd[i]];
				if (info.FirstPositionIndex == pSplitPosInd)
				{
					oRes += _lineSet.DiffuseColorsList[(int) info.DiffuseColorIndices[0]];
				}
				else
				{
					oRes += _lineSet.DiffuseColorsList[(int) info.DiffuseColorIndices[1]];
				}
			}
			oRes = Color4.Scale(oRes, 1.0f/((float) iCount));
			return oRes;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return "Block LineSetContinuation: " + Name;
		}

		#endregion
	}
}
