/*
 * Reads a PDF content stream token by token to pull out its text, and also exposes drawing state
 * such as a blending flag, a transparency flag, the effective clip rectangle and color overrides.
 * ExtractText collects operand tokens in a fixed array until a token of up to three characters
 * names an operator it handles. It then applies that operator to a text state and a transform
 * matrix, saving and restoring both on q/Q stacks, and passes strings to the PDFTextData sink.
 * Form XObjects are read by a nested PDFContent that shares the same sink and the set of forms
 * already being read. Optional content groups opened by BDC and Do are passed to the sink each
 * time they change.
 */
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics
{

	internal partial class PDFContent : APDFContent, IDisposable
	{

		// Form streams currently being read further up the nesting chain.
		private HashSet<PDFStream> m_oFormChain;

		#region " Constructors "

		/// <summary>
		/// Starts with the blending and transparency flags off and no text sink; a sink is set only
		/// while ExtractText runs.
		/// </summary>
		public PDFContent(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, RectangleF pClipRect, bool pCancelable, bool pTrackResouces, bool pReleaseStream)
			: base(pDoc, pDocObject, pPDFStreamList, pClipRect, pCancelable, pReleaseStream)
		{
			this.m_oTextData = null;

			this.dcw = false;
			this.dcx = false;

			this.ᐃ = pTrackResouces;
			this.ᐄ = false;

			this.dcy = new PointF[3];
		}

		#endregion " Constructors "

		#region " Public Members "

		public List<GCommand> CommandList
		{
			get
			{
				return this.m_oCommandList;
			}
		}
		public bool EnableBlending
		{
			get
			{
				return this.dcw;
			}
			set
			{
				this.dcw = value;
			}
		}
		public bool HasTransparency
		{
			get
			{
				return this.dcx;
			}
			set
			{
				this.dcx = value;
			}
		}
		/// <summary>
		/// Clears both drawing flags, asks the font catalog to clean up fonts for this doc object,
		/// and drops the command list.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this.dcw = false;
			this.dcx = false;

			//  IDisposable should not touch other ref objects, as this could cause memory faults.
			//  In this instance ( Since we are renderer to a stream ) we can clean up a bit.
			if (this.m_oDoc != null && this.m_oDoc.FontCatalog != null)
			{
				this.m_oDoc.FontCatalog.CleanUp(this.m_oDocObject);
			}

			this.m_oCommandList = null;
		}
		/// <summary>
		/// Forwards to dcz when it is set and otherwise does nothing.
		/// </summary>
		internal void DrawImage(DrawImageLarge2 pDrawImage, int pMergePage)
		{
			if (this.dcz != null)
			{
				this.dcz.DrawImage(pDrawImage, pMergePage);
			}
		}
		/// <summary>
		/// Combines the two clip rectangles and ignores whichever one is empty. For example,
		/// (0,0,100,100) with (50,50,100,100) yields (50,50,50,50).
		/// </summary>
		public RectangleF ClipRect
		{
			get
			{
				RectangleF oClippy = this.m_rClippy;

				if (this.m_rTmpClippy.IsEmpty)
					return oClippy;
				if (oClippy.IsEmpty)
					return this.m_rTmpClippy;

				oClippy.Intersect(this.m_rTmpClippy);
				return oClippy;
			}
		}
		#endregion " Public Members "

		#region " Private Methods "

		/// <summary>
		/// Returns true when the stream ends normally or holds no data, and false on a user cancel
		/// or when the stream fails to load. The matrix passed in maps text into page space and is
		/// changed in place by cm and form matrices.
		/// </summary>
		private bool ExtractText(PDFTextData pTextData, Matrix pMatrix)
		{
			// Both flags are cleared, so the check below returns early only when a user cancel is
			// already pending.
			this.m_bParseComplete = false;
			this.CancelAll = false;
			this.m_oTextData = pTextData;
			if (this.m_bParseComplete || this.m_bCancelParseUser)
			{
				return false;
			}
			if (!base.HasDataStream())
			{
				// A content object with no data stream counts as success.
				return true;
			}
			if (!base.DataStreamLoad())
			{
				return false;
			}
			int successCount = 0;
			// Slot 0 of this placeholder command records whether cm changed the matrix inside the
			// current q level. q starts a fresh command and Q restores the saved one.
			GCommand oCommand = new GCommand(default(GCommandEnum), new object[]
			{
				GSCloneEnum.None
			});
			Stack<GCommand> oCommandStack = new Stack<GCommand>(32);
			// Track nested OC Groups
			List<IOCGroup> listGroups = new List<IOCGroup>();
			Stack<IOCGroup> oGroupStack = new Stack<IOCGroup>();
			PDFTextState oTextState = new PDFTextState();
			Stack<PDFTextState> oTextStateStack = new Stack<PDFTextState>(64);
			oTextStateStack.Push(oTextState);
			Stack<Matrix> oMatrixStack = new Stack<Matrix>(64);
			int operandCount = 0;
			// Holds up to 64 operands. Any further operands before an operator are silently
			// dropped.
			PDFBlock[] operands = this.BuildBlockDataArray(64);
			if (this.m_bParseComplete || this.m_bCancelParseUser)
			{
				return false;
			}
			bool result;
			try
			{
				this.m_bParseComplete = false;
				base.ProgressInitalize(-1);
				PDFBlock pdfblock;
				while (true)
				{
					if (this.m_bParseComplete)
					{
						return true;
					}
					if (this.m_bCancelParseUser)
					{
						return false;
					}
					pdfblock = this.GetToken();
					if (pdfblock != null)
					{
						int count = pdfblock.Count;
						if (count != 0)
						{
							// Operator codes are at most three characters long, so a longer token
							// is always an operand.
							if (count > 3)
							{
								if (operandCount < operands.Length)
								{
									operands[operandCount++] = pdfblock;
								}
								continue;
							}
							try
							{
								// The operator's bytes are packed into an int, e.g. "Tj" is 0x54
								// 0x6A = 84*256+106 = 21610 and "BDC" is 66*65536+68*256+67 =
								// 4342851.
								switch (pdfblock.ToIntBin4())
								{
									// Operands are read as word spacing, character spacing, then
									// string. Both spacings are stored before the string is drawn
									// on the next line.
									case 34:
										// '"'
										{
											oTextState.TextNewLine(0f, oTextState.Leading);
											PDFString oStr = PDFString.ParseData(operands[operandCount - 1].ToString());
											float charSpacing = operands[operandCount - 2].ToFloat();
											float wordSpacing = operands[operandCount - 3].ToFloat();
											oTextState.CharSpacing = charSpacing;
											oTextState.WordSpacing = wordSpacing;
											this.m_oTextData.DrawCharacter(oTextState, oStr, pMatrix);
											break;
										}
									case 39:
										// '''
										{
											oTextState.TextNewLine(0f, oTextState.Leading);
											PDFString oStr = PDFString.ParseData(operands[operandCount - 1].ToString());
											this.m_oTextData.DrawCharacter(oTextState, oStr, pMatrix);
											break;
										}
									case 66:
									// 'B'
									case 70:
									// 'F'
									case 71:
									// 'G'
									case 74:
									// 'J'
									case 75:
									// 'K'
									case 77:
									// 'M'
									case 83:
									// 'S'
									case 87:
									// 'W'
									case 98:
									// 'b'
									case 99:
									// 'c'
									case 100:
									// 'd'
									case 102:
									// 'f'
									case 103:
									// 'g'
									case 104:
									// 'h'
									case 105:
									// 'i'
									case 106:
									// 'j'
									case 107:
									// 'k'
									case 108:
									// 'l'
									case 109:
									// 'm'
									case 110:
									// 'n'
									case 115:
									// 's'
									case 118:
									// 'v'
									case 119:
									// 'w'
									case 121:
									// 'y'
									case 16938:
									// 'B*'
									case 16984:
									// 'BX'
									case 17235:
									// 'CS'
									case 17488:
									// 'DP'
									case 17752:
									// 'EX'
									case 19792:
									// 'MP'
									case 21063:
									// 'RG'
									case 21315:
									// 'SC'
									case 22314:
									// 'W*'
									case 25130:
									// 'b*'
									case 25459:
									// 'cs'
									case 25648:
									// 'd0'
									case 26154:
									// 'f*'
									case 26483:
									// 'gs'
									case 29285:
									// 're'
									case 29287:
									// 'rg'
									case 29289:
									// 'ri'
									case 29539:
									// 'sc'
									case 29544:
									// 'sh'
									case 5456718:
									// 'SCN'
									case 7562094:
										// 'scn'
										break;
									// A Q with nothing saved is ignored. Otherwise the current
									// matrix is disposed and replaced by the clone that q pushed.
									case 81:
										// 'Q'
										if (oCommandStack.Count > 0)
										{
											oCommand = oCommandStack.Pop();
											oTextState = oTextStateStack.Pop();
											pMatrix.Dispose();
											pMatrix = oMatrixStack.Pop();
										}
										break;
									case 113:
										// 'q'
										oCommandStack.Push(oCommand);
										// Clones are pushed so that later changes in this level do
										// not alter the saved copies.
										oTextStateStack.Push(oTextState.Clone());
										oMatrixStack.Push(pMatrix.Clone());
										oCommand = new GCommand(default(GCommandEnum), new object[]
										{
											GSCloneEnum.None
										});
										break;
									case 16969:
										// 'BI'
										this.GetInlineImage();
										break;
									case 16980:
										// 'BT'
										oTextState.BeginText();
										break;
									case 17519:
										// 'Do'
										{
											// Looks up the named XObject in the resources. Only
											// streams are handled; anything else is reported.
											PDFName oXObjectName = new PDFName(operands[operandCount - 1].ToString(), true);
											PDFObject resObject = this.m_oDocObject.GetResObject("XObject", oXObjectName.Value);
											if (resObject is PDFStream)
											{
												PDFStream oStream = resObject as PDFStream;
												string subType = (oStream[CMD_DO_SUBTYPE] as PDFName).Value;
												PDFXRefPtr oGroupPtr = oStream[CMD_DO_OC] as PDFXRefPtr;
												IOCGroup oXObjectGroup = (oGroupPtr != null) ? this.m_oDoc.DocCatalog.GetOCGroup(oGroupPtr) : null;
												// The form's optional content group is active for
												// the sink while the form is read and removed
												// afterwards.
												if (oXObjectGroup != null)
												{
													listGroups.Add(oXObjectGroup);
													this.m_oTextData.SetOCGroups(listGroups);
												}
												// A form already on the chain is skipped, so a form
												// that draws itself, directly or through others,
												// cannot recurse forever.
												if (subType != null && subType == "Form" && (this.m_oFormChain == null || !this.m_oFormChain.Contains(oStream)))
												{
													oCommandStack.Push(oCommand);
													// The caller's matrix is cloned before the form's
													// own Matrix entry is multiplied in, and it is
													// restored afterwards.
													Matrix oSavedMatrix = pMatrix.Clone();
													oStream.TrimToLength(this.m_oDoc, false);
													FormObject oForm = new FormObject(this.m_oDoc, this.m_oDocObject, oStream);
													PDFArray oFormMatrix = this.m_oDoc.ResolveObject(oForm.GetFormStream()["Matrix"]) as PDFArray;
													if (oFormMatrix != null)
													{
														float m11 = (oFormMatrix[0] as PDFNumber).ValueFloat;
														float m12 = (oFormMatrix[1] as PDFNumber).ValueFloat;
														float m21 = (oFormMatrix[2] as PDFNumber).ValueFloat;
														float m22 = (oFormMatrix[3] as PDFNumber).ValueFloat;
														float dx = (oFormMatrix[4] as PDFNumber).ValueFloat;
														float dy = (oFormMatrix[5] as PDFNumber).ValueFloat;
														Matrix oMatrix = new Matrix(m11, m12, m21, m22, dx, dy);
														pMatrix.Multiply(oMatrix);
													}
													PDFContent pdfcontent = new PDFContent(this.m_oDoc, oForm, oForm.GetStreamList(), RectangleF.Empty, this.m_bCancelable, true, this.m_bReleaseStream);
													// A top-level call has no chain yet, so one is
													// created for the nested reader. Nested readers
													// share the same set.
													pdfcontent.m_oFormChain = this.m_oFormChain ?? new HashSet<PDFStream>();
													pdfcontent.m_oFormChain.Add(oStream);
													try
													{
														pdfcontent.ExtractText(this.m_oTextData, pMatrix);
													}
													finally
													{
														// The stream leaves the chain even if the nested
														// read throws, so a later Do of the same form at
														// this level still runs.
														pdfcontent.m_oFormChain.Remove(oStream);
													}
													pMatrix = oSavedMatrix;
													if (oCommandStack.Count > 0)
													{
														oCommand = oCommandStack.Pop();
													}
												}
												if (oXObjectGroup != null)
												{
													listGroups.Remove(oXObjectGroup);
													this.m_oTextData.SetOCGroups(listGroups);
												}
											}
											else
											{
												PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
											}
											break;
										}
									case 17748:
										// 'ET'
										oTextState.EndText();
										break;
									case 21546:
										// 'T*'
										oTextState.TextNewLine(0f, oTextState.Leading);
										break;
									case 21572:
										// 'TD'
										{
											float ty = operands[operandCount - 1].ToFloat();
											float tx = operands[operandCount - 2].ToFloat();
											// TD sets the leading to ty as given, while TL stores
											// a negated value. T* and the quote operators then
											// move by (0, Leading).
											oTextState.Leading = ty;
											oTextState.TextNewLine(tx, ty);
											break;
										}
									// The bounds check keeps TJ from indexing outside the operand
									// array. The last operand is wrapped as the array of strings
									// and offsets.
									case 21578:
										// 'TJ'
										if (operandCount < 1 || operandCount > operands.Length)
										{
											break;
										}
										this.m_oTextData.DrawCharacter(oTextState, new PDFArray(operands[operandCount - 1]), pMatrix);
										break;
									case 21580:
										// 'TL'
										{
											float leading = operands[operandCount - 1].ToFloat();
											// Stored negated so that a new line moves down. For
											// example, "14 TL" gives Leading -14, and T* then
											// moves by (0, -14).
											oTextState.Leading = leading * -1f;
											break;
										}
									case 21603:
										// 'Tc'
										{
											float charSpacing = operands[operandCount - 1].ToFloat();
											oTextState.CharSpacing = charSpacing;
											break;
										}
									case 21604:
										// 'Td'
										{
											float ty = operands[operandCount - 1].ToFloat();
											float tx = operands[operandCount - 2].ToFloat();
											oTextState.TextNewLine(tx, ty);
											break;
										}
									// A font that fails to load is reported, and the previous font
									// and size stay in effect.
									case 21606:
										// 'Tf'
										try
										{
											float fontSize = operands[operandCount - 1].ToFloat();
											PDFName oFontName = new PDFName(operands[operandCount - 2].ToString(), true);
											PDFFont oFont = this.m_oDoc.FontCatalog.GetPDFFont(this.m_oDocObject, oFontName.Value, false);
											oTextState.fFont = oFont;
											oTextState.fFontSize = fontSize;
										}
										catch (Exception ex)
										{
											PDFUtil.Report.Err(ex);
										}
										break;
									case 21610:
										// 'Tj'
										{
											PDFString oStr = PDFString.ParseData(operands[operandCount - 1].ToString());
											this.m_oTextData.DrawCharacter(oTextState, oStr, pMatrix);
											break;
										}
									case 21613:
										// 'Tm'
										{
											// The six operands a b c d e f replace the text
											// matrix. They are read from the end of the operand
											// array backwards.
											float dy = operands[operandCount - 1].ToFloat();
											float dx = operands[operandCount - 2].ToFloat();
											float m22 = operands[operandCount - 3].ToFloat();
											float m21 = operands[operandCount - 4].ToFloat();
											float m12 = operands[operandCount - 5].ToFloat();
											float m11 = operands[operandCount - 6].ToFloat();
											Matrix oTextMatrix = new Matrix(m11, m12, m21, m22, dx, dy);
											oTextState.TextMatrix(oTextMatrix);
											break;
										}
									case 21618:
										// 'Tr'
										{
											int renderMode = operands[operandCount - 1].ToInt();
											oTextState.TextRenderMode = renderMode;
											break;
										}
									case 21619:
										// 'Ts'
										{
											float rise = operands[operandCount - 1].ToFloat();
											oTextState.TextRise = rise;
											break;
										}
									case 21623:
										// 'Tw'
										{
											float wordSpacing = operands[operandCount - 1].ToFloat();
											oTextState.WordSpacing = wordSpacing;
											break;
										}
									case 21626:
										// 'Tz'
										{
											float scale = operands[operandCount - 1].ToFloat();
											// The percentage operand becomes a factor, e.g. "50
											// Tz" gives 0.5.
											oTextState.HorizontalScaling = scale / 100f;
											break;
										}
									case 25453:
										// 'cm'
										{
											// Marks the current q level as having changed the
											// matrix, unless it is already marked.
											if ((GSCloneEnum)oCommand.CommandData[0] == GSCloneEnum.None)
											{
												oCommand.CommandData[0] = GSCloneEnum.Matrix;
											}
											float dy = operands[operandCount - 1].ToFloat();
											float dx = operands[operandCount - 2].ToFloat();
											float m22 = operands[operandCount - 3].ToFloat();
											float m21 = operands[operandCount - 4].ToFloat();
											float m12 = operands[operandCount - 5].ToFloat();
											float m11 = operands[operandCount - 6].ToFloat();
											Matrix oMatrix = new Matrix(m11, m12, m21, m22, dx, dy);
											// Matrix.Multiply prepends by default, so the new
											// matrix applies before the current transform.
											pMatrix.Multiply(oMatrix);
											break;
										}
									// The six glyph metrics are parsed and then discarded.
									case 25649:
										// 'd1'
										operands[operandCount - 1].ToFloat();
										operands[operandCount - 2].ToFloat();
										operands[operandCount - 3].ToFloat();
										operands[operandCount - 4].ToFloat();
										operands[operandCount - 5].ToFloat();
										operands[operandCount - 6].ToFloat();
										break;
									// A null is pushed so that every EMC pops one entry, whether
									// or not a group was opened.
									case 4345155:
										// 'BMC'
										oGroupStack.Push(null);
										break;
									case 4342851:
										// 'BDC'
										if (operands[operandCount - 2].ToString() == "/OC")
										{
											PDFName oPropertyName = new PDFName(operands[operandCount - 1].ToString(), true);
											PDFXRefPtr oPropertyPtr = this.m_oDocObject.GetResObjectRef("Properties", oPropertyName.Value);
											IOCGroup oGroup = this.m_oDoc.DocCatalog.GetOCGroup(oPropertyPtr);
											oGroupStack.Push(oGroup);
											if (oGroup != null)
											{
												listGroups.Add(oGroup);
												this.m_oTextData.SetOCGroups(listGroups);
											}
										}
										else
										{
											oGroupStack.Push(null);
										}
										break;
									// Only non-null entries change the active list, and they
									// remove its most recent group.
									case 4541763:
										// 'EMC'
										if (oGroupStack.Count > 0)
										{
											IOCGroup oGroup = oGroupStack.Pop();
											if (oGroup != null)
											{
												if (listGroups.Count > 0)
												{
													listGroups.RemoveAt(listGroups.Count - 1);
												}
												this.m_oTextData.SetOCGroups(listGroups);
											}
										}
										break;
									// Tokens of up to three characters that are not handled
									// operators, such as short numbers, names and unknown
									// operators, are kept as operands. continue skips the operand
									// reset and the success count.
									default:
										if (operandCount < operands.Length)
										{
											operands[operandCount++] = pdfblock;
										}
										continue;
								}
								// Reached only after a handled operator; the next operator starts
								// collecting operands from slot 0.
								operandCount = 0;
							}
							catch (Exception ex2)
							{
								PDFUtil.Report.Err(ex2);
							}
							// Counts every handled operator, including those whose handler threw.
							successCount++;
						}
					}
				}
			}
			catch (Exception ex3)
			{
				PDFUtil.Report.Err(ex3);
			}
			finally
			{
				// Runs on every exit. It releases the loaded stream and detaches the sink, so this
				// instance cannot write to it later.
				base.DataStreamRelease();
				this.ProgressReset();
				operands = null;
				oCommand = null;
				oCommandStack = null;
				this.m_oTextData = null;
			}
			// Reached only when an exception ended the loop. It reports success if at least one
			// operator was handled before that.
			result = (successCount > 0);
			return result;
		}

		#endregion " Private Methods "


		#region " Public Methods "

		//  Draw PDF Content into Draw Stream.
		//  General purpose no null parameter detection, or error checking.
		//  Use Overrides.
		public bool Draw(APDFGraphics g, int pProgressID)
		{
			// Draws with no clip rectangle and a default DrawParams.
			return this.Draw(g, RectangleF.Empty, pProgressID, new DrawParams(true));
		}

		/// <summary>
		/// The override table is applied first, so dimming works on the mapped colors. For example,
		/// a fill of pure red with DimValue 128 gives gray 76, then (76*128&gt;&gt;8)+255-128 =
		/// 38+127 = 165, an opaque (165,165,165).
		/// </summary>
		internal void ApplyColorOverride(APDFGraphics g, DrawParams pParams)
		{
			bool hasOverride = this.m_oDoc != null && this.m_oDoc.ColorOverride != null;
			if (pParams.Dim || hasOverride)
			{
				Color fillColor = g.FillColor;
				Color strokeColor = g.StrokeColor;
				if (hasOverride)
				{
					Color overrideColor;
					if (this.m_oDoc.ColorOverride.TryGetValue(fillColor, out overrideColor))
					{
						fillColor = overrideColor;
					}
					if (this.m_oDoc.ColorOverride.TryGetValue(strokeColor, out overrideColor))
					{
						strokeColor = overrideColor;
					}
				}
				if (pParams.Dim)
				{
					int gray = (int)((float)fillColor.R * 0.3f + (float)fillColor.G * 0.59f + (float)fillColor.B * 0.11f);
					// DimValue 0 gives 255 for any gray, while higher values keep more of the
					// gray.
					int dimmed = (gray * pParams.DimValue >> 8) + 255 - pParams.DimValue;
					fillColor = Color.FromArgb(dimmed, dimmed, dimmed);
					gray = (int)((float)strokeColor.R * 0.3f + (float)strokeColor.G * 0.59f + (float)strokeColor.B * 0.11f);
					dimmed = (gray * pParams.DimValue >> 8) + 255 - pParams.DimValue;
					strokeColor = Color.FromArgb(dimmed, dimmed, dimmed);
				}
				g.FillColor = fillColor;
				g.StrokeColor = strokeColor;
			}
		}
		/// <summary>
		/// True when the user cancelled, or when the content is cancelable, belongs to a page, and
		/// that page's annotation check asks to cancel.
		/// </summary>
		private bool IsCancelDraw
		{
			get
			{
				return this.m_bCancelDrawUser || (this.m_bCancelable && this.m_oPage != null && this.m_oPage.AnnotsCancel());
			}
		}
		internal int DrawProgress
		{
			get
			{
				return this.m_iDrawProgress;
			}
		}

		#endregion " Public Methods "
	}
}
