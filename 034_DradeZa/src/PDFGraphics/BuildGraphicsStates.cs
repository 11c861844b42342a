/*
 * Tracks one graphics-state level while drawing commands are appended to a shared GCommand list:
 * the current stroke and fill color spaces, the line settings, and a GSCloneEnum kind that records
 * how much of the state a restore must bring back. Clone opens a nested level. It copies the line
 * settings, appends the nested level's PUSH command to the shared list and remembers where it
 * sits. Every setter that changes a value feeds a kind into GSCloneType, which combines it with
 * the kind already held. Before the level is popped, PreparePOP or PreparePOPDrop writes the final
 * kind into the PUSH command. It then either drops the PUSH or appends the matching POP, with
 * ENDTEXT first for the text kinds.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics;

using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;

using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

namespace DradeZa.PDFGraphics
{
	internal class BuildGraphicsStates
	{
		#region Private Variables
		/// <summary>
		/// Accumulated restore kind for this level; starts at None and changes only through the
		/// GSCloneType setter.
		/// </summary>
		private GSCloneEnum m_eGSClone;
		/// <summary>
		/// Shared with every clone; may be null, so every append checks for null first.
		/// </summary>
		private List<GCommand> m_oCommandList;
		/// <summary>
		/// PUSH command for this level; PreparePOP overwrites its CommandData[0] with the final
		/// kind.
		/// </summary>
		private GCommand m_oGCmdGS;
		private AColorSpace m_oCurrentStrokeColorSpace;
		private AColorSpace m_oCurrentFillColorSpace;
		private float m_fLineWidth;
		private float m_fMiterLimit;
		private int m_iLineCap;
		private int m_iLineJoin;
		private bool m_bDashPattern;
		#endregion Private Variables

		#region Constructor

		public BuildGraphicsStates(List<GCommand> pCommandList, AColorSpace pStrokeColorSpace, AColorSpace pFillColorSpace)
		{
			m_eGSClone = GSCloneEnum.None;
			m_oCommandList = pCommandList;
			m_oCurrentFillColorSpace = pFillColorSpace;
			m_oCurrentStrokeColorSpace = pStrokeColorSpace;
			// The -1 differs from any real width, so the first SetLineWidth call always emits a
			// command; LineWidth returns its absolute value, so it reads as 1 until set.
			m_fLineWidth = -1;
			m_fMiterLimit = 10;
			m_iLineCap = 0;
			m_iLineJoin = 0;
			m_bDashPattern = false;
			m_oGCmdGS = new GCommand(GCommandEnum.PUSH,GSCloneEnum.None);
			// -1 means the PUSH is not in the list, so the PushCommand setter only replaces the
			// field.
			PushCommandIndex = -1;
		}

		/// <summary>
		/// The clone's PUSH command is appended to the shared list here and its index is stored on
		/// the clone, so a later PushCommand assignment replaces it in place.
		/// </summary>
		public BuildGraphicsStates Clone()
		{
			// The clone shares the same command list and color spaces, and its restore kind starts
			// again at None.
			BuildGraphicsStates oClone = new BuildGraphicsStates(m_oCommandList,this.m_oCurrentStrokeColorSpace, m_oCurrentFillColorSpace);
			oClone.m_fLineWidth = m_fLineWidth;
			oClone.m_fMiterLimit = m_fMiterLimit;
			oClone.m_iLineCap = m_iLineCap;
			oClone.m_iLineJoin = m_iLineJoin;
			oClone.m_bDashPattern = m_bDashPattern;
			// With no list, the clone keeps PushCommandIndex at -1.
			if (m_oCommandList != null)
			{
				m_oCommandList.Add(oClone.m_oGCmdGS);
				oClone.PushCommandIndex = m_oCommandList.Count - 1;
			}
			return oClone;
		}
		#endregion Constructor

		public GCommand PushCommand
		{
			set 
			{
				// Replacing the entry at its stored index keeps the new PUSH ahead of the commands
				// emitted after the original one.
				if (PushCommandIndex != -1)
					m_oCommandList[PushCommandIndex] = value;
				m_oGCmdGS = value;
			}
			get { return m_oGCmdGS; }
		}
		public int PushCommandIndex { get; private set; }
		/// <summary>
		/// Combines the requested kind with the current one. Starting from None, Value gives Value,
		/// then Matrix gives MatrixValue, then MatrixwText gives FullwText. Assigning None changes
		/// nothing. So does any pair missing from an inner switch: Value on Full stays Full, and
		/// Matrix on MatrixValue stays MatrixValue.
		/// </summary>
		public GSCloneEnum GSCloneType
		{
			set
			{
				GSCloneEnum eValue;
				switch (value)
				{
					case GSCloneEnum.None:
						break;
					case GSCloneEnum.Value:
						eValue = this.m_eGSClone;
						switch (eValue)
						{
							case GSCloneEnum.None:
								m_eGSClone = GSCloneEnum.Value; break;
							case GSCloneEnum.Matrix:
								m_eGSClone = GSCloneEnum.MatrixValue; break;
							case GSCloneEnum.MatrixwText:
								m_eGSClone = GSCloneEnum.FullwText; break;
							case GSCloneEnum.Value:
								break;
							case GSCloneEnum.MatrixValue:
								break;
						}
						break;
					case GSCloneEnum.Matrix:
						eValue = this.m_eGSClone;
						switch (eValue)
						{
							case GSCloneEnum.Value:
								m_eGSClone = GSCloneEnum.MatrixValue; break;
							case GSCloneEnum.None:
								m_eGSClone = GSCloneEnum.Matrix; break;
						}
						break;
					case GSCloneEnum.MatrixValue:
						eValue = this.m_eGSClone;
						switch (eValue)
						{
							case GSCloneEnum.MatrixValue:
								m_eGSClone = GSCloneEnum.MatrixValue; break;
							case GSCloneEnum.Matrix:
							case GSCloneEnum.Value:
							case GSCloneEnum.None:
								m_eGSClone = GSCloneEnum.MatrixValue; break;
							case GSCloneEnum.MatrixwText:
							case GSCloneEnum.FullwText:
								m_eGSClone = GSCloneEnum.FullwText; break;
						}
						break;
					case GSCloneEnum.MatrixwText:
						eValue = this.m_eGSClone;
						switch (eValue)
						{
							case GSCloneEnum.MatrixwText:
								m_eGSClone = GSCloneEnum.MatrixwText; break;
							case GSCloneEnum.Matrix:
							case GSCloneEnum.None:
								m_eGSClone = GSCloneEnum.MatrixwText; break;
							case GSCloneEnum.Value:
							case GSCloneEnum.MatrixValue:
							case GSCloneEnum.Full:
							case GSCloneEnum.FullwText:
								m_eGSClone = GSCloneEnum.FullwText; break;
						}
						break;
					case GSCloneEnum.Full:
						eValue = this.m_eGSClone;
						switch (eValue)
						{
							case GSCloneEnum.Full:
							case GSCloneEnum.Matrix:
							case GSCloneEnum.Value:
							case GSCloneEnum.MatrixValue:
							case GSCloneEnum.None:
								m_eGSClone = GSCloneEnum.Full; break;
							case GSCloneEnum.MatrixwText:
							case GSCloneEnum.FullwText:
								m_eGSClone = GSCloneEnum.FullwText; break;
						}
						break;
					case GSCloneEnum.FullwText:
						this.m_eGSClone = GSCloneEnum.FullwText; break;
				}
			}
			get { return m_eGSClone; }
		}

		// Called before xxPOP
		internal bool PreparePOP(bool pInsideText)
		{
			// A restore inside a text object forces a full clone; a text kind becomes FullwText.
			if (pInsideText)
				this.GSCloneType = GSCloneEnum.Full;
			// Written before the switch so the PUSH records the kind; the Value cases then change
			// it to Full.
			m_oGCmdGS.CommandData[0] = this.m_eGSClone;
			switch (this.m_eGSClone)
			{
				// Nothing changed at this level, so the PUSH is dropped and no POP is added; this
				// is the only path that returns true.
				case GSCloneEnum.None:
					m_oGCmdGS.Drop();
					return true;
				case GSCloneEnum.Value:
				case GSCloneEnum.MatrixValue:
					// A level with changed values is saved as a Full push.
					m_oGCmdGS.CommandData[0] = GSCloneEnum.Full;
					if (m_oCommandList != null)
					{
						m_oCommandList.Add(new GCommand(GCommandEnum.POP));
					}
					return false;
				case GSCloneEnum.Matrix:
				case GSCloneEnum.Full:
					if (m_oCommandList != null)
					{
						m_oCommandList.Add(new GCommand(GCommandEnum.POP));
					}
					return false;
				case GSCloneEnum.MatrixwText:
				case GSCloneEnum.FullwText:
					if (m_oCommandList != null)
					{
						// Text kinds close the text object before restoring the state.
						m_oCommandList.Add(new GCommand(GCommandEnum.ENDTEXT));
						m_oCommandList.Add(new GCommand(GCommandEnum.POP));
					}
					return false;
			}
			return false;
		}

		// Called before xxPOP
		internal bool PreparePOPDrop(bool pInsideText,bool pAllowValue)
		{
			// Drops the PUSH and returns true for Matrix, and for Value or MatrixValue when
			// pAllowValue is set. Every other case goes through PreparePOP and returns false, even
			// when PreparePOP drops a None push. pInsideText is applied only on that fallback
			// path, so a Matrix level inside text is still dropped.
			switch (this.m_eGSClone)
			{
				case GSCloneEnum.Matrix:
					m_oGCmdGS.Drop();
					return true;
				case GSCloneEnum.Value:
				case GSCloneEnum.MatrixValue:
					if (pAllowValue)
					{
						m_oGCmdGS.Drop();
						return true;
					}
					break;
			}
			PreparePOP(pInsideText);
			return false;
		}

		public AColorSpace CurrentStrokeColorSpace
		{
			set
			{
				// Marks the level as changed even when the same color space is assigned again.
				this.GSCloneType = GSCloneEnum.Value;
				// SetPatternColors receives the previous fill and stroke spaces, because the field
				// is replaced only afterwards.
				if (value is CSPattern)
				{
					((CSPattern)value).SetPatternColors(m_oCurrentFillColorSpace, m_oCurrentStrokeColorSpace);
				}
				m_oCurrentStrokeColorSpace = value;
			}
			get { return m_oCurrentStrokeColorSpace; }
		}

		public AColorSpace CurrentFillColorSpace
		{
			set
			{
				this.GSCloneType = GSCloneEnum.Value;
				if (value is CSPattern)
				{
					((CSPattern)value).SetPatternColors(m_oCurrentFillColorSpace, m_oCurrentStrokeColorSpace);
				}
				m_oCurrentFillColorSpace = value;
			}
			get { return m_oCurrentFillColorSpace; }
		}

		public APattern CurrentFillPattern
		{
			// Null unless the fill color space is a pattern space.
			get { return m_oCurrentFillColorSpace is CSPattern ? (m_oCurrentFillColorSpace as CSPattern).Pattern : null; }
		}

		public float LineWidth
		{
			get { return Math.Abs(m_fLineWidth); }
		}
		public void SetLineWidth(float pLineWidth)
		{
			// An unchanged width neither emits a command nor changes the restore kind.
			if (m_fLineWidth != pLineWidth)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_fLineWidth = pLineWidth;
				if (m_oCommandList != null)
				{
					m_oCommandList.Add(new GCommand(GCommandEnum.SET_LINEWIDTH, m_fLineWidth));
				}
			}
		}
		/// <summary>
		/// Updates the width and the restore kind without appending a SET_LINEWIDTH command.
		/// </summary>
		public void SetLineWidthNoAdd(float pLineWidth)
		{
			if (m_fLineWidth != pLineWidth)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_fLineWidth = pLineWidth;
			}
		}
		internal void SetLineCap(int pLineCap)
		{
			if (m_iLineCap != pLineCap)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_iLineCap = pLineCap;
				if (m_oCommandList != null)
				{
					m_oCommandList.Add(new GCommand(GCommandEnum.SET_LINECAP, m_iLineCap));
				}
			}
		}
		internal void SetLineCapNoAdd(int pLineCap)
		{
			if (m_iLineCap != pLineCap)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_iLineCap = pLineCap;
			}
		}

		internal void SetLineJoin(int pLineJoin)
		{
			if (m_iLineJoin != pLineJoin)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_iLineJoin = pLineJoin;
				if (m_oCommandList != null)
				{
					m_oCommandList.Add(new GCommand(GCommandEnum.SET_LINEJOIN, m_iLineJoin));
				}
			}
		}
		internal void SetMiterLimit(float pMiterLimit)
		{
			if (m_fMiterLimit != pMiterLimit)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_fMiterLimit = pMiterLimit;
				if (m_oCommandList != null)
				{
					m_oCommandList.Add(new GCommand(GCommandEnum.SET_MITERLIMIT, m_fMiterLimit));
				}
			}
		}
		internal void SetMiterLimitNoAdd(float pMiterLimit)
		{
			if (m_fMiterLimit != pMiterLimit)
			{
				this.GSCloneType = GSCloneEnum.Value;
				m_fMiterLimit = pMiterLimit;
			}
		}

		/// <summary>
		/// Unlike the other settings, changing this flag does not affect the restore kind; Clone
		/// copies it.
		/// </summary>
		internal bool DashPattern
		{
			get { return this.m_bDashPattern; }
			set { this.m_bDashPattern = value; }
		}
	}
}
