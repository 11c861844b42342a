using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Mirilix.Framework;
using DradeZa.Annotations;
using Mirilix.U3D.Blocks.U3DExtTypes;
using DradeZa.PDFGraphics3D;
using Mirilix.Utilities;
using SlimDX;
using SlimDX.Direct3D9;
using Device = SlimDX.Direct3D9.Device;

namespace Mirilix.U3D.Blocks
{
	/// <summary>
	/// Represents a LineSet Block of an U3D File
	/// </summary>
	public class U3DBlockLineSet : U3DBlock
	{
		#region Private Members

		/// <summary>
		/// The internal LineSetDescription
		/// </summary>
		private U3DLineSetDescription m_oLineSetDescription = null;

		/// <summary>
		/// The Line Set Description.
		/// </summary>
		public U3DLineSetDescription LineSetDescription
		{
			get
			{
				return m_oLineSetDescription;
			}
			private set
			{
				m_oLineSetDescription = value;
			}
		}

		/// <summary>
		/// The internal QualityFactors
		/// </summary>
		private U3DQualityFactors m_oQualityFactors = null;
		/// <summary>
		/// The internal InverseQuantizationValues
		/// </summary>
		private U3DInverseQuantization m_oInverseQuantizationValues = null;
		/// <summary>
		/// List of U3DBlockLineSetContinuation that are associated with this U3DBlockLineSet
		/// </summary>

		private List<U3DBlockLineSetContinuation> m_LineSetContinuations = null;

		/// <summary>
		/// The internal SkeletonDescription
		/// </summary>
		private U3DSkeletonDescription m_SkeletonDescription = null;

		private uint m_modifierChainCount = 0;

		/// <summary>
		/// The 3DO that have the current lines
		/// </summary>
		private Part3DLines m_3DLines = null;

		/// <summary>
		/// The line analyzer.
		/// </summary>
		private U3DLineSetAnalyzer m_analyzer = null;

		/// <summary>
		/// The internal QualityFactors
		/// </summary>
		public U3DQualityFactors QualityFactors
		{
			get
			{
				return m_oQualityFactors;
			}
			private set
			{
				m_oQualityFactors =  value;
			}
		}

		/// <summary>
		/// Gets or sets the inverse quantization values.
		/// </summary>
		/// <value>The inverse quantization values.</value>
		public U3DInverseQuantization InverseQuantizationValues
		{
			get
			{
				return m_oInverseQuantizationValues;
			}
			private set
			{
				m_oInverseQuantizationValues =  value;
			}
		}
		#endregion

		#region Public Members

		#region LineSet Data

		/// <summary>
		/// An array-based collection of 3D positions used by U3D LineSet
		/// </summary>
		public Vector3[] Positions;

		/// <summary>
		/// The number of positions in the Positions Array
		/// </summary>
		public uint PositionCount;

		/// <summary>
		/// An array-based collection of NewLineInfos
		/// </summary>
		public U3DNewLineInfo[] LineInfo;

		/// <summary>
		/// The Number of NewLineInfo in LineInfo
		/// </summary>		
		public uint LineCount;

		/// <summary>
		/// An array-based collection of diffuse colors used by U3D LineSet
		/// </summary>
		public Color4[] DiffuseColors;

		/// <summary>
		/// An array-based list of diffuse colors used by U3D LineSet
		/// </summary>
		public List<Color4> DiffuseColorsList;


		/// <summary>
		/// The number of colors in the DiffuseColors Array
		/// </summary>
		public uint DiffuseCount;
		#endregion

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the default LineSet Block
		/// </summary>
		/// <param name="pU3DFile"> The Current U3DFile</param>
		/// <returns> The Default U3DBlockLineSet Block</returns>
		public static U3DBlock GetDefault(U3DFile pU3DFile)
		{
			return new U3DBlockLineSet(pU3DFile, BLOCK_Line_Set1, null)
			       	{
			       		InverseQuantizationValues =
			       			{
			       				DiffuseColorInverseQuant = 6.103516E-05F,
			       				NormalInverseQuant = 6.103516E-05F,
			       				PositionInverseQuant = 0.00020812837F,
			       				SpecularColorInverseQuant = 6.103516E-05F,
			       				TextureCoordInverseQuant = 6.103516E-05F
			       			}

			       	};
		}

		/// <summary>
		/// Creates a U3DBlockLineSet
		/// </summary>
		/// <param name="pU3DFile"> U3DFile that the LineSet is in </param>
		/// <param name="pType"> The Type of LineSet </param>
		/// <param name="pU3DReader"> The IU3DReader being used to read into the U3DFile </param>
		public U3DBlockLineSet(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
			if (pU3DReader == null)
			{
				Name = string.Empty;
				m_modifierChainCount = 0;
				LineSetDescription = new U3DLineSetDescription();
				QualityFactors = new U3DQualityFactors();
				InverseQuantizationValues = new U3DInverseQuantization();
				m_SkeletonDescription = new U3DSkeletonDescription();
				m_LineSetContinuations = null;
			}
		}

		/// <summary>
		/// Parses the data into the Block
		/// </summary>
		protected override void ParseData()
		{
			Name = ReadString();
			m_modifierChainCount = ReadU32();
			LineSetDescription = new U3DLineSetDescription(this);
			Positions = new Vector3[LineSetDescription.PositionCount];
			PositionCount = 0;
			LineInfo = new U3DNewLineInfo[LineSetDescription.LineCount];
			LineCount = 0;
			DiffuseColorsList = new List<Color4>((int) (LineSetDescription.DiffuseColorCount * 1.5));
			DiffuseCount = 0;
			m_analyzer = new U3DLineSetAnalyzer(this);
			QualityFactors = new U3DQualityFactors(this);
			InverseQuantizationValues = new U3DInverseQuantization(this);

			ReadU32();
			ReadU32();
			ReadU32();

			m_SkeletonDescription = new U3DSkeletonDescription(this);
		}

		/// <summary>
		/// Sets the name of the current block
		/// </summary>
		/// <param name="newName">The new name of the block</param>
		public void SetName(string newName)
		{
			Name = newName;
			m_iDataSize = GetSize();
		}

		/// <summary>
		/// Gets the size of the block
		/// </summary>
		/// <returns>The size of the block</returns>
		public int GetSize()
		{
			var iSize = 6; // U32 == uint == 4 bytes // +2 for name length


			if (Name != null)
			{
				iSize += System.Text.Encoding.UTF8.GetByteCount(Name);
			}

			iSize += LineSetDescription.GetSize();

			if (QualityFactors != null)
			{
				iSize += QualityFactors.GetSize();
			}

			if (InverseQuantizationValues != null)
			{
				iSize += InverseQuantizationValues.GetSize();
			}

			iSize += 12;

			if (m_SkeletonDescription != null)
			{
				iSize += m_SkeletonDescription.GetSize();
			}

			return iSize;
		}

		/// <summary>
		/// Writes this LineSet into a file
		/// </summary>
		protected override void WriteData()
		{
			WriteString(Name);
			WriteU32(m_modifierChainCount);
			LineSetDescription.Write(this);
			QualityFactors.Writer(this);
			InverseQuantizationValues.Write(this);
			const uint iFinalDataSize = 0;
			const uint iFinalDataResourceIndex = 0;
			const uint iSkeletonResourceIndex = 0;

			WriteU32(iFinalDataSize);
			WriteU32(iFinalDataResourceIndex);
			WriteU32(iSkeletonResourceIndex);

			if (m_SkeletonDescription != null)
			{
				m_SkeletonDescription.Write(this);
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return "Block LineSet: " + Name;
		}

		/// <summary>
		/// Gets the blocks that make up this Line Set
		/// </summary>
		/// <returns> An array of U3DBlockLineSetContinuation that are part of this Line Set</returns>
		internal List<U3DBlockLineSetContinuation> GetContinuationBlocks()
		{
			return m_LineSetContinuations;
		}

		/// <summary>
		/// Sets the continuation blocks.
		/// </summary>
		/// <param name="pLineSetContinuation">The lineset continuation.</param>
		public void SetContinuation(U3DBlockLineSetContinuation pLineSetContinuation)
		{
			if (m_LineSetContinuations == null)
			{
				m_LineSetContinuations = new List<U3DBlockLineSetContinuation>();
			}
			m_LineSetContinuations.Add(pLineSetContinuation);
		}

		/// <summary>
		/// Updates the line set.
		/// </summary>
		internal void UpdateLineSet()
		{
			m_analyzer.Update();
		}

		/// <summary>
		/// Gets the lines at this position.
		/// </summary>
		/// <param name="pPositionIndex">Index of the p position.</param>
		/// <returns></returns>
		internal List<uint> GetLinesIndexAtPosition(uint pPositionIndex)
		{
			if (m_analyzer.m_oPosInfo[pPositionIndex] == null)
			{
				m_analyzer.m_oPosInfo[pPositionIndex] = new U3DLineSetAnalyzer.U3DPositionConnectivity();
			}
			return m_analyzer.m_oPosInfo[pPositionIndex].m_LineIndex;
		}

		/// <summary>
		/// Gets the positions at each lines.
		/// </summary>
		/// <param name="pPositionIndex">Index of the p position.</param>
		/// <returns></returns>
		internal List<uint> GetEndPositionAtPosition(uint pPositionIndex)
		{
			if (m_analyzer.m_oPosInfo[pPositionIndex] == null)
			{
				m_analyzer.m_oPosInfo[pPositionIndex] = new U3DLineSetAnalyzer.U3DPositionConnectivity();
			}
			return m_analyzer.m_oPosInfo[pPositionIndex].m_EndPosIndex;
		}

		/// <summary>
		/// Gets the PDF Graphics part.
		/// </summary>
		/// <param name="pDevice">The device.</param>
		/// <param name="pOwner">The owner.</param>
		/// <param name="pTransformMatrix">Transformation matrix.</param>
		/// <param name="modelVisible"> The visible part of the model</param>
		/// <param name="shaders">Shaders</param>
		/// <returns>
		/// The 3DO w/ the line set.
		/// </returns>
		internal APart3D GetPart3D(Device pDevice, Annotation3D pOwner, Matrix pTransformMatrix, ModelVisible modelVisible, List<Shader3D> shaders)
		{
			if (m_3DLines != null)
			{
				if (m_3DLines.Disposed)
				{
					m_3DLines = null;
				}
				else if (m_3DLines.Device != pDevice)
				{
					m_3DLines = null;
				}

				if (m_3DLines != null)
				{
					// Subsequent modify
					return m_3DLines = (Part3DLines) m_3DLines.ModifyParameters(pDevice, pTransformMatrix, modelVisible);
				}
			}

			// First time
			return m_3DLines = new Part3DLines(pDevice, pOwner, Name, GetLines(pDevice, shaders), pTransformMatrix, modelVisible);
		}

		/// <summary>
		/// Gets the 2D coordinates of each lines.
		/// </summary>
		/// <param name="pDevice">The device.</param>
		/// <param name="shaders">Shaders</param>
		/// <returns></returns>
		private PositionColored[] GetLines(Device pDevice, List<Shader3D> shaders)
		{
			var lines = new PositionColored[(LineSetDescription.LineCount * 2)];
			var defaultColor = System.Drawing.Color.Black.ToArgb();
			if (shaders != null && shaders.Count > 0)
			{
				defaultColor = shaders[0].GetDiffuseWithAlpha(1).ToArgb();
			}
			var iPos = 0;
			foreach (var line in LineInfo)
			{
				if (line.HasDiffuseColors[0])
				{
					defaultColor = DiffuseColors[line.DiffuseColorIndices[0]].ToArgb();
				}
				lines[iPos++] = new PositionColored(Positions[line.FirstPositionIndex], defaultColor);

				if (line.HasDiffuseColors[1])
				{
					defaultColor = DiffuseColors[line.DiffuseColorIndices[1]].ToArgb();
				}
				lines[iPos++] = new PositionColored(Positions[line.SecondPositionIndex], defaultColor);
			}
			
			if (shaders != null && shaders.Count > 0)
			{
				foreach (var oShader in shaders) oShader.ReleaseTextures();
				shaders.Clear();
			}

			return lines;
		}

		#endregion
		#region U3DLineSetAnalyzer

		/// <summary>
		/// This class helps analyzing the line set.
		/// </summary>
		private class U3DLineSetAnalyzer
		{

			/// <summary>
			/// A position connectivity class.
			/// </summary>
			public class U3DPositionConnectivity
			{
				/// <summary>
				/// The number of lines at a position.
				/// </summary>
				public uint m_iLineCount;
				/// <summary>
				/// The line indexes
				/// </summary>
				public List<uint> m_LineIndex = new List<uint>();

				/// <summary>
				/// The end Position indexes
				/// </summary>
				public List<uint> m_EndPosIndex = new List<uint>();
			}

			/// <summary>
			/// The max position count.
			/// </summary>
			public uint m_iMaxPositionCount = 0;
			/// <summary>
			/// The internal array of position connectivity.
			/// </summary>
			public U3DPositionConnectivity[] m_oPosInfo = null;
		
			/// <summary>
			/// The previous position count
			/// </summary>
			private uint m_iPrevPosCount = 0;
			/// <summary>
			/// The previous line count.
			/// </summary>
			private uint m_iPrevLineCount = 0;

			/// <summary>
			/// The line set to analyze.
			/// </summary>
			private readonly U3DBlockLineSet m_lineSet;

			/// <summary>
			/// Initializes a new instance of the <see cref="U3DLineSetAnalyzer"/> class.
			/// </summary>
			/// <param name="pLineSet">The line set.</param>
			public U3DLineSetAnalyzer(U3DBlockLineSet pLineSet)
			{
				m_lineSet = pLineSet;
				m_iMaxPositionCount = pLineSet.LineSetDescription.PositionCount;
				m_oPosInfo = new U3DPositionConnectivity[m_iMaxPositionCount];
				m_iPrevPosCount = pLineSet.PositionCount;
				m_iPrevLineCount = pLineSet.LineCount;
			}

			/// <summary>
			/// Updates the analysis of the line set.
			/// </summary>
			public void Update()
			{
				for (var i = m_iPrevLineCount; i < m_lineSet.LineCount; i++)
				{
					var oLine = m_lineSet.LineInfo[i];
					var iFirstPos = oLine.FirstPositionIndex;
					var iSecondPos = oLine.SecondPositionIndex;
					// Update First position

					if (m_oPosInfo[iFirstPos] == null)
					{
						m_oPosInfo[iFirstPos] = new U3DPositionConnectivity();
					}

					// Update second position
					if (m_oPosInfo[iSecondPos] == null)
					{
						m_oPosInfo[iSecondPos] = new U3DPositionConnectivity();
					}

					m_oPosInfo[iFirstPos].m_iLineCount++;
					m_oPosInfo[iSecondPos].m_iLineCount++;
					m_oPosInfo[iFirstPos].m_LineIndex.Add(i);
					m_oPosInfo[iSecondPos].m_LineIndex.Add(i);
					m_oPosInfo[iFirstPos].m_EndPosIndex.Add(iSecondPos);
					m_oPosInfo[iSecondPos].m_EndPosIndex.Add(iFirstPos);
				}
				m_iPrevLineCount = m_lineSet.LineCount;
				m_iPrevPosCount = m_lineSet.PositionCount;
			}
		}
		#endregion
	}
}
