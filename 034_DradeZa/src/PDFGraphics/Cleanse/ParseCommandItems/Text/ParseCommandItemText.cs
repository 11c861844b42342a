/*
 * Represents a text-showing operator whose characters can be removed by redaction areas or a clip
 * rectangle. The public constructor copies the operands from the stack, and Parse builds the text
 * command and its bounds, clearing the command when the bounds miss the include region. Redact
 * marks characters to remove and rewrites the operator as a single TJ array. Each removed run
 * becomes a position offset, so later kept characters are still shifted by the space the removed
 * ones took. The item is dropped when the result only moves the pen before a line change.
 */
using System.Collections.Generic;
using System.Text;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Fonts;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
	internal class ParseCommandItemText : ParseCommandItemShape
	{
		/// <summary>
		/// A character is removed when its overlap value with a redaction area exceeds this ratio,
		/// which is also passed to IntersectsWithPercent.
		/// </summary>
		private const float OVERLAP_RULE = 0.33f;

		protected PDFTextData m_oTextData;
		protected BBMatrix m_oCTM;
		protected float m_fHorizontalScaling;
		protected APDFTextCommand m_oTextCommand;

		public ParseCommandItemText(PDFTextData pTextData, int pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData, PDFTextState pTextState, BBMatrix pCTM, IHitTester pIncludeRegion)
			: base(pCmd , BBRectangleF.Empty )
		{
			m_oTextData = pTextData;
			m_iCmd = pCmd;
			if (pCount > 0 && pData != null)
			{
				m_oParams = new PDFBlockStream[pCount];
				// Copies the pCount operands that end just before pIndexTop: with pCount 3 and
				// pIndexTop 10, m_oParams gets pData[7], pData[8] and pData[9] in that order.
				for (int oIndex = pCount; oIndex > 0; --oIndex)
					m_oParams[pCount - oIndex] = pData[pIndexTop - oIndex].Clone();
			}
			else
				m_oParams = null;

			m_fHorizontalScaling = pTextState.Scale;
			m_oCTM = pCTM.Clone();

			Parse(pTextState, pIncludeRegion);
		}
		
		/// <summary>
		/// Builds an item from an existing text command and a ready single operand; no Parse runs,
		/// so the bounding box stays empty.
		/// </summary>
		protected ParseCommandItemText(PDFTextData pTextData, APDFTextCommand pTextCommand, int pCmd, string pData, float pFontScale, BBMatrix pCtm)
			: base(pCmd, BBRectangleF.Empty)
		{
			m_oTextData = pTextData;
			m_oTextCommand = pTextCommand;
			m_iCmd = pCmd;
			m_oParams = new PDFBlockStream[1];
			m_oParams[0] = new PDFBlockStream(pData);

			m_fHorizontalScaling = pFontScale;

			m_oCTM = pCtm.Clone();
		}

		public APDFTextCommand TextCommand
		{
			get { return m_oTextCommand; }
		}

		internal BBMatrix CTM
		{
			get { return m_oCTM; }
		}

		/// <summary>
		/// Writes a command's characters as a TJ array. Each nonzero Spacing becomes -Spacing times
		/// 1000 placed before the char, ending the current string, and a char wider than one byte
		/// makes the current string hex. Example: A, then B with Spacing 0.2, gives a string for A,
		/// then -200, then a string for B.
		/// </summary>
		protected string GeneratePDFArrayFromCommand(APDFTextCommand pTextCommand)
		{
			PDFArray oTJdata = new PDFArray();

			StringBuilder strBuilder = new StringBuilder();
			PDFStringEncodeEnum eOldEncoding = PDFStringEncodeEnum.NORMAL;

			PDFString newPdfString = null;

			foreach (Fonts.TextData.PDFTextChar theChar in pTextCommand.Chars)
			{
				float fTextUnits = -theChar.Spacing * 1000.0f;

				if (fTextUnits != 0.0f)
				{
					if (strBuilder.Length != 0)
					{
						newPdfString = new PDFString(strBuilder.ToString(), 0);
						newPdfString.EncodeEnum = eOldEncoding;
						oTJdata.Add(newPdfString);
						strBuilder.Length = 0;
						eOldEncoding = PDFStringEncodeEnum.NORMAL;
					}

					oTJdata.Add(new PDFNumberFloat(fTextUnits));
				}

				int iByteLength = theChar.ByteLength;
				if (iByteLength > 1)
					eOldEncoding = PDFStringEncodeEnum.HEX;

				strBuilder.Append(theChar.GetEncodedString(iByteLength));
			}

			if (strBuilder.Length != 0)
			{
				newPdfString = new PDFString(strBuilder.ToString(), 0);
				newPdfString.EncodeEnum = eOldEncoding;
				oTJdata.Add(newPdfString);
			}

			return oTJdata.ToPDFString();
		}

		internal override void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRedactList, BBRectangleF pClipRect)
		{
			// A command cleared by Parse, or never built, leaves the item untouched.
			if (m_oTextCommand == null)
			{
				return;
			}

			bool bNeedsRedaction = false;
			Dictionary<PDFTextChar, bool> dictCharactersToReaact = new Dictionary<PDFTextChar, bool>();

			if (pRedactList != null)
			{
				foreach (RedactItem oRedactItem in pRedactList)
				{
					foreach (PDFTextChar oChar in m_oTextCommand.Chars)
					{
						BBRectangleF bbox = GraphicUtil.FindBoundingBoxPoints(oChar.GetBounds());

						if (oRedactItem.IntersectsWithPercent(bbox, OVERLAP_RULE) > OVERLAP_RULE)
						{
							dictCharactersToReaact[oChar] = true;
							bNeedsRedaction = true;
						}
					}
				}
			}

			if (!pClipRect.IsEmpty)
			{
				//check for chars outside of clip rect
				foreach (PDFTextChar oChar in m_oTextCommand.Chars)
				{
					BBRectangleF bbox = GraphicUtil.FindBoundingBoxPoints(oChar.GetBounds());

					// A char wholly outside a non-empty clip rectangle is removed too.
					if (!pClipRect.IntersectsWith(bbox))
					{
						dictCharactersToReaact[oChar] = true;
						bNeedsRedaction = true;
					}
				}
			}

			if (!bNeedsRedaction)
				return;

			switch (m_iCmd)
			{
				// The quote operators also set spacing or move to the next line, so those effects
				// are kept as Tw, Tc and T* sub commands while TJ takes over the showing part.
				case (int)OperatorEnum.QUOTE:
					{
						string strWordSpace = m_oParams[0].ToString();
						string strCharSpace = m_oParams[1].ToString();
						m_oSubCmds = new List<ParseCommandItem>();
						m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.Tw, new string[] { strWordSpace }));
						m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.Tc, new string[] { strCharSpace }));
						m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.T_star));
					}
					break;
				case (int)OperatorEnum.SINGLE_QUOTE:
					{
						m_oSubCmds = new List<ParseCommandItem>();
						m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.T_star));
					}
					break;
			}

			m_iCmd = (int)OperatorEnum.TJ_BIG;
			PDFArray oTJdata = new PDFArray();

			float fTotalLostSpace = 0;

			StringBuilder strBuilder = new StringBuilder();
			PDFStringEncodeEnum eOldEncoding = PDFStringEncodeEnum.NORMAL;

			PDFString newPdfString = null;

			foreach (PDFTextChar oChar in m_oTextCommand.Chars)
			{
				bool bRemoveChar = false;

				dictCharactersToReaact.TryGetValue(oChar, out bRemoveChar);

				if (bRemoveChar)
				{
					if (strBuilder.Length > 0)
					{
						newPdfString = new PDFString(strBuilder.ToString(), 0);
						newPdfString.EncodeEnum = eOldEncoding;
						oTJdata.Add(newPdfString);
						strBuilder.Length = 0;
						eOldEncoding = PDFStringEncodeEnum.NORMAL;
					}

					// A removed char adds its Spacing plus its advance to the lost space: DeltaX,
					// or DeltaY in vertical mode, where each char must be a PDFTextCharVertical.
					fTotalLostSpace += oChar.Spacing;

					switch (m_oTextCommand.WritingMode)
					{
						case DradeZa.Fonts.WritingModeEnum.Horizontal:
							fTotalLostSpace += oChar.DeltaX;
							break;
						case DradeZa.Fonts.WritingModeEnum.Vertical:
							{
								PDFTextCharVertical vertChar = (oChar as PDFTextCharVertical);
								fTotalLostSpace += vertChar.DeltaY;
							}
							break;
					}
				}
				else
				{
					float fSpaceUnits = 0.00f;
					// Lost space is folded into the next kept char's offset and scaled by the
					// horizontal scaling. Example: a removed char with Spacing 0 and DeltaX 0.5,
					// at scaling 1, followed by a kept char with Spacing 0, gives -500. Only this
					// branch truncates the offset to a whole number.
					if (BBMath.IsZero(fTotalLostSpace))
					{
						fSpaceUnits = -oChar.Spacing * m_fHorizontalScaling * 1000.0f;
					}
					else
					{
						fSpaceUnits = (int)(-(fTotalLostSpace + oChar.Spacing) * m_fHorizontalScaling * 1000.0f);
					}
					fTotalLostSpace = 0;

					if (fSpaceUnits != 0.0)
					{
						if (strBuilder.Length != 0)
						{
							newPdfString = new PDFString(strBuilder.ToString(), 0);
							newPdfString.EncodeEnum = eOldEncoding;
							oTJdata.Add(newPdfString);
							strBuilder.Length = 0;
							eOldEncoding = PDFStringEncodeEnum.NORMAL;
						}

						oTJdata.Add(new PDFNumberFloat(fSpaceUnits));
					}

					int iByteLength = oChar.ByteLength;
					if (iByteLength > 1)
						eOldEncoding = PDFStringEncodeEnum.HEX;

					strBuilder.Append(oChar.GetEncodedString(iByteLength));
				}
			}

			if (strBuilder.Length != 0)
			{
				newPdfString = new PDFString(strBuilder.ToString(), 0);
				newPdfString.EncodeEnum = eOldEncoding;
				oTJdata.Add(newPdfString);
			}
			else if (fTotalLostSpace != 0)
			{
				oTJdata.Add(new PDFNumberInt((int)-(fTotalLostSpace * m_fHorizontalScaling * 1000.0f)));
			}

			// A TJ holding just one offset draws nothing and only moves the pen, so the following
			// commands are scanned. Another text-showing operator stops the scan and keeps the
			// offset. ET or a line-positioning operator reached first makes the offset needless,
			// so the item becomes its Tw, Tc and T* sub commands if it has any, or is dropped.
			// Other operators are skipped, and reaching the end of the list keeps the TJ.
			if (oTJdata.Length == 1 && oTJdata[0] is PDFNumber)
			{
				bool bStopPeek = false;
				for (int oPeek = pCmdIndex + 1; oPeek < pCmdList.Count && !bStopPeek; ++oPeek)
				{
					switch (pCmdList[oPeek].Command)
					{
						case (int)OperatorEnum.QUOTE:
						case (int)OperatorEnum.SINGLE_QUOTE:
						case (int)OperatorEnum.TJ_BIG:
						case (int)OperatorEnum.Tj_Snip:
							bStopPeek = true;
							break;
						case (int)OperatorEnum.ET:
						case (int)OperatorEnum.T_star:
						case (int)OperatorEnum.TD:
						case (int)OperatorEnum.Td:
						case (int)OperatorEnum.Tm:
							{
								if (m_oSubCmds != null && m_oSubCmds.Count > 0)
								{
									pCmdList[pCmdIndex] = new ParseCommandItemInsertCmds(m_oSubCmds);
									return;
								}
								Droppable = true;
								bStopPeek = true;
							}
							break;
					}
				}
			}

			string strTJ = oTJdata.ToPDFString();
			m_oParams = new PDFBlockStream[1];
			m_oParams[0] = new PDFBlockStream(strTJ);
		}

		/// <summary>
		/// QUOTE takes its string from the third operand, after the two spacing values, and the
		/// other string operators take it from the first; TJ_BIG passes the whole array.
		/// </summary>
		protected virtual void Parse(PDFTextState pTextState, IHitTester pIncludeRegion)
		{
			switch (m_iCmd)
			{
				case (int)OperatorEnum.QUOTE:
					m_oTextCommand = m_oTextData.BuildCommand(pTextState, PDFString.ParseData(m_oParams[2].ToString()), m_oCTM);
					break;
				case (int)OperatorEnum.SINGLE_QUOTE:
					m_oTextCommand = m_oTextData.BuildCommand(pTextState, PDFString.ParseData(m_oParams[0].ToString()), m_oCTM);
					break;
				case (int)OperatorEnum.Tj_Snip:
					m_oTextCommand = m_oTextData.BuildCommand(pTextState, PDFString.ParseData(m_oParams[0].ToString()), m_oCTM);
					break;
				case (int)OperatorEnum.TJ_BIG:
					m_oTextCommand = m_oTextData.BuildCommand(pTextState, new PDFArray(m_oParams[0]), m_oCTM);
					break;
			}

			if (m_oTextCommand != null)
			{
				m_oBBox = m_oTextCommand.GetBounds(0.00f);

				// A miss of the include region clears the command, so Redact later leaves the item
				// alone, and resets the CTM to identity.
				if (pIncludeRegion != null && !pIncludeRegion.HitTest(m_oBBox))
				{
					m_oTextCommand = null;
					m_oCTM = BBMatrix.Identity;
				}
			}
			else
				m_oCTM = BBMatrix.Identity;
		}
	}
}
