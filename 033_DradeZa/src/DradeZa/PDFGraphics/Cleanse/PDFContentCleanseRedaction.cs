/*
 * Parses a PDF content stream into a list of command items, marks which of them fall inside
 * redaction areas, and leaves what happens to those items to the cleanup passes. ParseCleanseData
 * reads tokens and buffers operands until a short operator token arrives. It then tracks the
 * graphics state, text state, current matrix and path through stacks saved at q and restored at Q,
 * and adds one item per operator to m_oParseCmdItemList. CleanseData walks that list, asks shape,
 * text, image and form items to redact themselves against the redaction rectangles as the options
 * allow, and then runs the cleanup passes. A form XObject is parsed by a nested instance of this
 * class that shares the rectangles, options, clip rectangle, user unit and resource pointer
 * manager.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using DradeZa.Fonts;
	using DradeZa.Fonts.TextData;
	using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
	using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
	using DradeZa.PDFGraphics.ColorSpace;
	using DradeZa.PDFTypes;
	using DradeZa.Util;

	internal class PDFContentCleanseRedaction : PDFContentCleanseBase
	{
		//--------------------------------------------------------------------------------
		#region Protected Members

		private List<RedactItem> m_oRedactRectangles;
		/// <summary>
		/// Consulted in CleanseData to decide whether text, image and vector path items are
		/// redacted, and forwarded to form object items.
		/// </summary>
		private RedactionOptions m_oRedactionOptions;

		/// <summary>
		/// When not empty, the include region starts as everything outside this rectangle. It is
		/// also passed to every Redact call and to nested form cleansers.
		/// </summary>
		protected RectangleF m_oClipRect;
		/// <summary>
		/// The starting matrix is scaled by this factor, cm translations are divided by it, and
		/// form matrices are scaled by its inverse before being handed to a nested cleanser.
		/// </summary>
		protected float m_fUserUnit;

		#endregion
		//--------------------------------------------------------------------------------
		#region Private Members

		private bool _onlySetIfSmaller;

		#endregion
		//--------------------------------------------------------------------------------
		#region Init Members

		internal PDFContentCleanseRedaction(
			Document pDoc, DocObject pDocObject,
			List<PDFStream> pPDFStreamList,
			List<RedactItem> pRedactRectangles, RedactionOptions pRedactionOptions, 
			RectangleF pClipRect, float pUserUnit,
			int pProgressID)
			: base(pDoc, pDocObject, pPDFStreamList, RectangleF.Empty, pProgressID)
		{
			this.m_oRedactRectangles = pRedactRectangles;
			this.m_oRedactionOptions = pRedactionOptions;
			this.m_oClipRect = pClipRect;
			this.m_fUserUnit = pUserUnit;
			this._onlySetIfSmaller = false;
		}

		/// <summary>
		/// Affects only images parsed after the call. Nested form cleansers built by GetFormCleanse
		/// go through the constructor, which resets the flag, and the value is not copied to them.
		/// </summary>
		public void OnlySetImageIfSmaller(bool pEnable)
		{
			_onlySetIfSmaller = pEnable;
		}
		#endregion


		/// <summary>
		/// Builds the cleanser for a form XObject from the form's own content streams. It keeps
		/// this instance's rectangles, options, clip rectangle, user unit and progress id, and
		/// shares its resource pointer manager object.
		/// </summary>
		protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
		{
			var oPDFContentCleanseBase = new PDFContentCleanseRedaction(
				m_oDoc, formObject,
				formObject.ContentsStreams,
				this.m_oRedactRectangles,
				this.m_oRedactionOptions,
                this.m_oClipRect,
				this.m_fUserUnit,
				this.m_iProgressID);

			oPDFContentCleanseBase.SetResourcePtrManager(this.m_oResourcePtrManager);

			return oPDFContentCleanseBase;
		}

		/// <summary>
		/// The image, form object and font extraction flags are static, so they stay on for every
		/// item of those types created during the base run, including items in nested forms, and
		/// are switched off afterwards. If CleanseData ORed a reload request from a nested form
		/// into m_bRequiresPageReload, the page is unloaded after the base run.
		/// </summary>
		public override bool RunProcess(bool pDoUnload = true)
		{
			ParseCommandItemImage.SetExtractImage(true);
			ParseCommandItemFormObject.SetExtractImage(true);
			ParseCommandItemTextFont.SetExtractFont(true);

			var response = base.RunProcess(pDoUnload);

			if (m_bRequiresPageReload)
			{
				this.m_oDoc.UnloadPage(true);
			}

			ParseCommandItemImage.SetExtractImage(false);
			ParseCommandItemFormObject.SetExtractImage(false);
			ParseCommandItemTextFont.SetExtractFont(false);

			return response;
		}

		/// <summary>
		/// Returns false when there is no data stream, when loading it fails, or when the parse is
		/// cancelled, and true once the stream has been read to its end. A missing default stroke
		/// or fill color space falls back to an 8-bit DeviceGray.
		/// </summary>
		protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
		{
			if (!this.HasDataStream() || !this.DataStreamLoad())
				return false;

			// Counts processed operators and drives the progress refresh. Operand tokens do not
			// increment it, so while it sits on a multiple of 100 (including 0 at the start) the
			// refresh also repeats for each operand read before the next operator.
			int intCmdIdx = 0;

			var oCurrentGS = new BuildGraphicsStates(
				null, 
				pDefaultStrockCS != null ? pDefaultStrockCS : new DeviceGray(8), 
				pDefaultFillCS != null ? pDefaultFillCS : new DeviceGray(8));

			// Graphics states saved by q, and briefly by a form Do. Whatever depth is left when
			// parsing ends is copied to m_iStackCount.
			var _GSStack = new Stack<BuildGraphicsStates>(32);
			var _GSTextStack = default(Stack<PDFTextState>);

			PDFTextState oCurrentTextState = new PDFTextState();

			// The text stack starts with the initial state. q pushes a clone and Q pops one, so
			// that base entry stays at the bottom.
			_GSTextStack = new Stack<PDFTextState>(64);
			_GSTextStack.Push(oCurrentTextState);

			// oPath collects the current path in user coordinates, and each painting operator
			// hands it to an item and starts a new one. pShadingPath holds the device-space clip
			// path that bounds sh, saved and restored with q and Q.
			GraphicsPath oPath = new GraphicsPath();
			GraphicsPath pShadingPath = new GraphicsPath();
			var _ShadingPathStack = new Stack<GraphicsPath>(64);

			// A single text data object for this parse, given to every text item, and set to null
			// again in the finally block.
			this.m_oTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);

			// oLineStart is the current point; oPathStart is scratch space for the endpoint of an
			// l operator.
			PointF oPathStart = Point.Empty;
			PointF oLineStart = Point.Empty;

			Stack<Matrix> _MatrixStackInstance = new Stack<Matrix>(64);
			// This is the same Matrix object as m_oCurrentMatrix, so the user-unit scale also
			// applies to that field until a Q or a form Do replaces the local variable with a
			// popped clone. For example, with a user unit of 2 every coordinate is doubled.
			var pCurrentMatrix = m_oCurrentMatrix;

			pCurrentMatrix.Scale(m_fUserUnit, m_fUserUnit);

			var _GSCmdStack = new Stack<ParseCommandItem>(64);
			ParseCommandItem oParseItem;


			// Number of operands collected since the last operator. The last operand is at
			// pTokenBlockArray[CmdOrderIndex - 1], so an operator with n operands reads indexes
			// CmdOrderIndex - n through CmdOrderIndex - 1.
			int CmdOrderIndex = 0;
			var pTokenBlockArray = this.BuildBlockDataArray(64);

			// A cancel requested before parsing starts releases the paths and the data stream and
			// returns false without reading any token.
			if (this.CancelDraw)
			{
				oPath.Dispose();
				pShadingPath.Dispose();
				DataStreamRelease();
				return false;
			}

			try
			{
			PDFUtil.Report.TimerStart("Cleanse.ParseData");
			this.ProgressInitalize(m_iProgressID);
			var _TextStateCount = 0;

			// With a clip rectangle, XOR of an infinite region with it leaves everything outside
			// the rectangle. For example, a page rectangle of 0,0,612,792 gives the area beyond
			// the page. Without one the region starts empty, so only the redaction areas are
			// included.
			this.m_oIncludeRegion = new Region();

			if (!this.m_oClipRect.IsEmpty)
			{
				this.m_oIncludeRegion.MakeInfinite();
				this.m_oIncludeRegion.Xor(this.m_oClipRect);
			}
			else
			{
				this.m_oIncludeRegion.MakeEmpty();
			}

			if (m_oRedactRectangles != null)
			{
				foreach (var redactItem in m_oRedactRectangles)
				{
					// An identity matrix keeps each redaction path in its own coordinates. The
					// returned path is disposed once it has been added to the region.
					var redactPath = redactItem.Transform(new Matrix(), false);
					m_oIncludeRegion.Union(redactPath);
					redactPath.Dispose();
				}
			}


			// The loop ends only when m_bParseComplete is set or the user cancels. In both cases
			// the finally block still releases the stream and the path.
			while (true)
			{
				if (intCmdIdx % 100 == 0)
				{
					this.ProgressUpdateLoad(true);
				}

				if (this.m_bParseComplete)
				{
					break;
				}

				if (this.m_bCancelParseUser)
				{
					return false;
				}

				//First Try to Scan For A Operator or Operand
				var pPDFBlock = GetToken();

				// Null and empty tokens are skipped without touching the operand buffer.
				if (pPDFBlock == null)
				{
					continue;
				}

				int pPDFBlockCount = pPDFBlock.Count;
				if (pPDFBlockCount == 0)
				{
					continue;
				}

				// Only tokens of up to three bytes can be operators; longer tokens are stored as
				// operands. A short token that matches no case, such as the number 12, goes to the
				// default branch and is also stored as an operand.
				if (pPDFBlockCount <= 3)
				{
					try
					{
						// The token is turned into a number and compared with operator codes, each
						// of which is labelled with its operator name.
						var PreInt = pPDFBlock.ToIntBin4();
                            switch (PreInt)
						{
							case 16969: // BI
								{
									// The inline image is read from the stream here. The item
									// receives the current matrix object itself, not a clone,
									// together with the include region.
									var oPDFInLine = GetInlineImage();

									var oParseCmdItem = new ParseCommandItemInLine(
										oPDFInLine,
										pCurrentMatrix,
										m_oIncludeRegion);

									this.m_oParseCmdItemList.Add(oParseCmdItem);
									break;
								}
							case 16980: // BT
								{
									// _TextStateCount counts open BT blocks; Q tests it to learn
									// whether it falls inside a text object.
									oCurrentTextState.BeginText();
									_TextStateCount++;

									AddCmdItem(16980);

									break;
								}
							case 99: // c
								{
									// The operands are x1 y1 x2 y2 x3 y3, so index -6 holds x1.
									// For example, 0 0 10 10 20 0 c draws a curve from the current
									// point with control points (0,0) and (10,10) to (20,0), which
									// becomes the new current point. Path points stay in user
									// space; the matrix is applied when the path is painted.
									AddSubCmdItem(99, CmdOrderIndex, 6, pTokenBlockArray);

									float _Row1Y = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									float _Row1X = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									float _Row2Y = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();
									float _Row2X = pTokenBlockArray[CmdOrderIndex - 4].ToFloat();

									float _Row3Y = pTokenBlockArray[CmdOrderIndex - 5].ToFloat();
									float _Row3X = pTokenBlockArray[CmdOrderIndex - 6].ToFloat();

									oPath.AddBezier(
										oLineStart.X, oLineStart.Y,
										_Row3X, _Row3Y,
										_Row2X, _Row2Y,
										_Row1X, _Row1Y);

									oLineStart = new PointF(_Row1X, _Row1Y);
									break;
								}
							case 26483: // gs
								{
									AddCmdItem(26483, CmdOrderIndex, 1, pTokenBlockArray);
									oCurrentGS.GSCloneType = GSCloneEnum.Full;

									// The named ExtGState is resolved from the resources. If that
									// yields no dictionary, GetKeys throws, and the outer catch
									// reports the error and skips the operator.
									var _PDFName = new PDFName(pTokenBlockArray[CmdOrderIndex - 1].ToString(), true);

									var _ExtGState = m_oDoc.Resolve(m_oDocObject.GetResourceEntry("ExtGState", _PDFName.Value)) as PDFDictionary;

									var _SetOpacity = false;

									var _GSKeys = _ExtGState.GetKeys();
									foreach (var _GSKey in _GSKeys)
									{
										var _GSValue = _ExtGState[_GSKey];
										if (_GSValue == null)
										{
											continue;
										}

										// LW, LC, LJ and ML are copied into the graphics state. D,
										// Font, BM, CA and ca only force a full clone of the
										// state.
										switch (_GSKey)
										{
											case "LW":
												{
													oCurrentGS.SetLineWidth((_GSValue as PDFNumber).ValueFloat);
													break;
												}
											case "LC":
												{
													oCurrentGS.SetCapStyle((_GSValue as PDFNumber).ValueInt);
													break;
												}
											case "LJ":
												{
													oCurrentGS.SetJoinStyle((_GSValue as PDFNumber).ValueInt);
													break;
												}
											case "ML":
												{
													oCurrentGS.SetMiterLimit((_GSValue as PDFNumber).ValueFloat);
													break;
												}
											case "D":
												{
													oCurrentGS.GSCloneType = GSCloneEnum.Full;
													break;
												}
											case "OP":
											case "op":
											case "OPM":
												{
													// _SetOpacity lets this block run once per
													// dictionary even when OP, op and OPM are all
													// present.
													if (_SetOpacity)
														break;

													_SetOpacity = true;

													var _OP = false;
													var _op = false;
													var _OPM = 0;

													var _OPTemp = _ExtGState["OP"] as PDFBool;
													if (_OPTemp != null)
														_OP = _OPTemp.Value;

													_OPTemp = _ExtGState["op"] as PDFBool;
													if (_OPTemp != null)
														_op = _OPTemp.Value;

													var _OPMTemp = _ExtGState["OPM"] as PDFNumber;
													if (_OPMTemp == null)
														break;

													_OPM = _OPMTemp.ValueInt;

													break;
												}
											case "Font":
												{
													oCurrentGS.GSCloneType = GSCloneEnum.Full;
													PDFUtil.Report.MsgSilent(@"Reactor\GraphicsState", "Found Font Entry");
													break;
												}
											case "BM":
												{
													oCurrentGS.GSCloneType = GSCloneEnum.Full;
													break;
												}
											case "CA":
											case "ca":
												{
													oCurrentGS.GSCloneType = GSCloneEnum.Full;
													break;
												}
										}
									}
									break;
								}
							case 113: // q
								{
									// The q item is kept on _GSCmdStack so the matching Q can flag
									// it. The old state object is saved and work continues on a
									// clone, while the text state and matrix are saved as clones.
									_GSCmdStack.Push(AddCmdItem(113));

									_GSStack.Push(oCurrentGS);
									oCurrentGS = oCurrentGS.Clone();
									_ShadingPathStack.Push(pShadingPath);

									_GSTextStack.Push(oCurrentTextState.Clone());
									_MatrixStackInstance.Push(pCurrentMatrix.Clone());
									break;
								}
							case 81: // Q
								{
									// A Q with no saved state is ignored and adds no item.
									if (_GSStack.Count <= 0)
										break;

									oParseItem = _GSCmdStack.Pop();

									// When the state needs saving after redaction, the q item is
									// flagged Droppable and no Q item is added. Otherwise a Q item
									// is added and the q item is left as it is.
									if (oCurrentGS.NeedsSavePostRedact(_TextStateCount > 0))
									{
										oParseItem.Droppable = true;
									}
									else
									{
										AddCmdItem(81);
									}

									oCurrentGS = _GSStack.Pop();
									pShadingPath = _ShadingPathStack.Pop();
									oCurrentTextState = _GSTextStack.Pop();
									// The current matrix is disposed before the saved clone
									// replaces it.
									pCurrentMatrix.Dispose();
									pCurrentMatrix = _MatrixStackInstance.Pop();

									break;
								}
							case 25453: // cm
								{
									// The operands are a b c d e f. The new matrix is built as (a,
									// b, c, d, e/u, f/u) and prepended. For example, with user
									// unit 2, 1 0 0 1 100 50 cm gives a translation of (50,25)
									// before the ×2 scale, so points move by (100,50).
									oCurrentGS.GSCloneType = GSCloneEnum.Matrix;

									float _Vector1 = pTokenBlockArray[CmdOrderIndex - 1].ToFloat() / m_fUserUnit;
									float _Vector2 = pTokenBlockArray[CmdOrderIndex - 2].ToFloat() / m_fUserUnit;
									float _Matrix1 = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();

									float _Matrix2 = pTokenBlockArray[CmdOrderIndex - 4].ToFloat();
									float _Matrix3 = pTokenBlockArray[CmdOrderIndex - 5].ToFloat();
									float _Matrix4 = pTokenBlockArray[CmdOrderIndex - 6].ToFloat();

									Matrix _TempMatrix = new Matrix(_Matrix4, _Matrix3, _Matrix2, _Matrix1, _Vector2, _Vector1);

									pCurrentMatrix.Multiply(_TempMatrix);
									_TempMatrix.Dispose();

									AddCmdItem(25453, CmdOrderIndex, 6, pTokenBlockArray);
									break;
								}
							case 109: // m
								{
									// StartFigure begins a new subpath. Nothing is drawn until a
									// segment operator arrives.
									AddSubCmdItem(109, CmdOrderIndex, 2, pTokenBlockArray);

									var _y = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									var _x = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();
									oPath.StartFigure();

									oLineStart = new PointF(_x, _y);

									break;
								}
							case 108: // l
								{
									// An l to the current point would make a zero-length line, so
									// its end y is moved by 0.001 to keep a nonzero segment in the
									// path.
									AddSubCmdItem(108, CmdOrderIndex, 2, pTokenBlockArray);
									oPathStart.Y = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									oPathStart.X = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									if (oLineStart != oPathStart)
									{
										oPath.AddLine(oLineStart, oPathStart);
									}
									else
									{
										oPathStart.Y += 0.001f;
										oPath.AddLine(oLineStart, oPathStart);
									}

									oLineStart = oPathStart;
									break;
								}
							case 118: // v
								{
									// For v the first control point is the current point. The
									// operands x2 y2 x3 y3 give the second control point and the
									// endpoint.
									AddSubCmdItem(118, CmdOrderIndex, 4, pTokenBlockArray);

									float _Row1Y = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									float _Row1X = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									float _Row2Y = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();
									float _Row2X = pTokenBlockArray[CmdOrderIndex - 4].ToFloat();

									oPath.AddBezier(oLineStart.X, oLineStart.Y, oLineStart.X, oLineStart.Y, _Row2X, _Row2Y, _Row1X, _Row1Y);
									oLineStart = new PointF(_Row1X, _Row1Y);

									break;
								}
							case 121: // y
								{
									// For y the second control point equals the endpoint (x3, y3).
									AddSubCmdItem(121, CmdOrderIndex, 4, pTokenBlockArray);
									float _Row1Y = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									float _Row1X = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									float _Row2Y = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();
									float _Row2X = pTokenBlockArray[CmdOrderIndex - 4].ToFloat();

									oPath.AddBezier(oLineStart.X, oLineStart.Y, _Row2X, _Row2Y, _Row1X, _Row1Y, _Row1X, _Row1Y);
									oLineStart = new PointF(_Row1X, _Row1Y);
									break;
								}
							case 104: // h
								{
									AddSubCmdItem(104);
									oPath.CloseFigure();
									break;
								}
							case 29285: // re
								{
									// The operands are x y width height. For example, 10 20 30 40
									// re adds the closed square (10,20), (40,20), (40,60),
									// (10,60), and the current point becomes (10,20).
									AddSubCmdItem(29285, CmdOrderIndex, 4, pTokenBlockArray);
									var _Height = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									var _Width = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();
									var _Y = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();
									var _X = pTokenBlockArray[CmdOrderIndex - 4].ToFloat();

									oPath.StartFigure();

									var _PointOrigin = new PointF(_X, _Y);
									var _PointHoriz = new PointF(_X + _Width, _Y);
									var _PointVert = new PointF(_X + _Width, _Y + _Height);
									var _PointOppo = new PointF(_X, _Y + _Height);

									oPath.AddLine(_PointOrigin, _PointHoriz);
									oPath.AddLine(_PointHoriz, _PointVert);
									oPath.AddLine(_PointVert, _PointOppo);
									oPath.CloseFigure();

									oLineStart = _PointOrigin;
									break;
								}
							case 83: // S
								{
									// Each painting operator passes the path and the current
									// matrix to an item and starts a new path. s, b and b* close
									// the figure first. F and f are both recorded as f.
									AddCmdItemPath(83, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();

									break;
								}
							case 115: // s
								{
									oPath.CloseFigure();
									AddCmdItemPath(115, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 70: // F
							case 102: // f
								{
									// Winding is the nonzero rule, and Alternate is the even-odd
									// rule used by the starred operators.
									oPath.FillMode = FillMode.Winding;
									AddCmdItemPath(102, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 26154: // f*
								{
									oPath.FillMode = FillMode.Alternate;
									AddCmdItemPath(26154, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 66: // B
								{
									oPath.FillMode = FillMode.Winding;
									AddCmdItemPath(66, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 16938: // B*
								{
									oPath.FillMode = FillMode.Alternate;
									AddCmdItemPath(16938, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 98: // b
								{
									oPath.CloseFigure();
									oPath.FillMode = FillMode.Winding;
									AddCmdItemPath(98, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 25130: // b*
								{
									oPath.CloseFigure();
									oPath.FillMode = FillMode.Alternate;
									AddCmdItemPath(25130, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 110: // n
								{
									// n paints nothing but still adds an item, and it consumes the
									// path that a preceding W or W* left in place.
									AddCmdItemPath(110, oPath, pCurrentMatrix);
									oPath = new GraphicsPath();
									break;
								}
							case 87: // W
								{
									// The clip path is cloned into device space to bound later sh
									// operators. oPath is not reset, because the painting or n
									// operator that follows consumes it.
									pShadingPath = oPath.Clone() as GraphicsPath;
									pShadingPath.Transform(pCurrentMatrix);

									AddCmdItemPath(87, oPath, pCurrentMatrix);

									oCurrentGS.GSCloneType = GSCloneEnum.Matrix;
									break;
								}
							case 22314: // W*
								{
									pShadingPath = oPath.Clone() as GraphicsPath;
									pShadingPath.Transform(pCurrentMatrix);

									AddCmdItemPath(22314, oPath, pCurrentMatrix);
									oCurrentGS.GSCloneType = GSCloneEnum.Matrix;
									break;
								}
							case 17748: // ET
								{
									oCurrentTextState.EndText();
									// This balances the BT count that Q checks.
									_TextStateCount--;
									AddCmdItem(17748);
									break;
								}
							case 21603: // Tc
								{
									// Each text state operator is added as an item with its
									// operand, and the state is updated so that text items built
									// later get the new values.
									AddCmdItem(21603, CmdOrderIndex, 1, pTokenBlockArray);
									var NewFontSize = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									oCurrentTextState.CharSpacing = NewFontSize;
									break;
								}
							case 21623: // Tw
								{
									AddCmdItem(21623, CmdOrderIndex, 1, pTokenBlockArray);
									var NewFontSizeX1 = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									oCurrentTextState.WordSpacing = NewFontSizeX1;
									break;
								}
							case 21626: // Tz
								{
									AddCmdItem(21626, CmdOrderIndex, 1, pTokenBlockArray);
									var _NewFontScale = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									// Tz is given in percent, so 100 is stored as a scale of 1.
									oCurrentTextState.HorizontalScaling = _NewFontScale / 100f;
									break;
								}
							case 21580: // TL
								{
									AddCmdItem(21580, CmdOrderIndex, 1, pTokenBlockArray);
									var _Leading = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									// Leading is stored negated. For example, 14 TL stores -14,
									// and T* then calls TextNewLine(0, -14).
									oCurrentTextState.Leading = _Leading * -1f;
									break;
								}
							case 21619: // Ts
								{
									AddCmdItem(21619, CmdOrderIndex, 1, pTokenBlockArray);
									var _Rise = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									oCurrentTextState.Rise = _Rise;
									break;
								}
							case 21606: // Tf
								{
									// The item takes the font name and size operands. If the font
									// lookup fails, the error is reported, the item stays in the
									// list, and the text state keeps its previous font.
									var oParseCmdItemTextFont = new ParseCommandItemTextFont(
										pTokenBlockArray[CmdOrderIndex - 2],
										pTokenBlockArray[CmdOrderIndex - 1],
										this);

									this.m_oParseCmdItemList.Add(oParseCmdItemTextFont);

									try
									{
										oCurrentTextState.CurrentFont = m_oDoc.FontCatalog.GetUsingResourceEntry(
											m_oDocObject, oParseCmdItemTextFont.ResourceName.Value, false);
										oCurrentTextState.CurrentFontSize = oParseCmdItemTextFont.FontSize;
									}
									catch (Exception _Er)
									{
										PDFUtil.Report.Err(_Er);
									}
									break;
								}
							case 21618: // Tr
								{
									AddCmdItem(21618, CmdOrderIndex, 1, pTokenBlockArray);
									oCurrentGS.GSCloneType = GSCloneEnum.Matrix;

									var _Data = pTokenBlockArray[CmdOrderIndex - 1].ToInt();
									oCurrentTextState.RenderMode = _Data;
									break;
								}
							case 21572: // TD
								{
									// The operands are tx ty. TD is added as a TL item with -ty
									// followed by a Td with the same operands. The stored Leading
									// becomes ty, which is the negated form of that TL value.
									var _Totalxe = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									var _YPos = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									AddCmdItem(21580, new string[] { (new PDFNumber(-_Totalxe)).ToPDFString() });


									AddCmdItem(21604, CmdOrderIndex, 2, pTokenBlockArray);

									oCurrentTextState.Leading = _Totalxe;
									oCurrentTextState.TextNewLine(_YPos, _Totalxe);

									break;
								}
							case 21604: // Td
								{
									// The operands are tx ty, read from indexes -2 and -1, and
									// they move the line start by that offset.
									AddCmdItem(21604, CmdOrderIndex, 2, pTokenBlockArray);

									var _NewLeading = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									var _NewLeadingX = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									oCurrentTextState.TextNewLine(_NewLeadingX, _NewLeading);
									break;
								}
							case 21546: // T*
								{
									AddCmdItem(21546);
									oCurrentTextState.TextNewLine(0, oCurrentTextState.Leading);
									break;
								}
							case 21613: // Tm
								{
									AddCmdItem(21613, CmdOrderIndex, 6, pTokenBlockArray);
									var _nTextMatrix3 = pTokenBlockArray[CmdOrderIndex - 1].ToFloat();
									var _nTextMatrix2 = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();

									var _nTextMatrix1 = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();
									var _nTextMatrix0 = pTokenBlockArray[CmdOrderIndex - 4].ToFloat();

									var _nTextMatrixN1 = pTokenBlockArray[CmdOrderIndex - 5].ToFloat();
									var _nTextMatrixN0 = pTokenBlockArray[CmdOrderIndex - 6].ToFloat();

									// If |a| < |b|, a and d are set to zero when they fall below
									// TEXT_MATRIX_EPSILON; otherwise b and c are. For example, 1
									// 0.0000001 0 1 72 700 Tm has |a| ≥ |b|, so b is zeroed if it
									// is under the epsilon.
									var _MatrixFontM0 = Math.Abs(_nTextMatrixN0);
									var _MatrixFontM1 = Math.Abs(_nTextMatrixN1);

									if (_MatrixFontM0 < _MatrixFontM1)
									{
										var _MatrixFontM2 = Math.Abs(_nTextMatrix1);

										if (_MatrixFontM0 < TEXT_MATRIX_EPSILON)
											_nTextMatrixN0 = 0;

										if (_MatrixFontM2 < TEXT_MATRIX_EPSILON)
											_nTextMatrix1 = 0;
									}
									else
									{
										var _MatrixFontS2 = Math.Abs(_nTextMatrix0);

										if (_MatrixFontM1 < TEXT_MATRIX_EPSILON)
											_nTextMatrixN1 = 0;

										if (_MatrixFontS2 < TEXT_MATRIX_EPSILON)
											_nTextMatrix0 = 0;
									}

									var _Matrix = new Matrix(_nTextMatrixN0, _nTextMatrixN1, _nTextMatrix0, _nTextMatrix1, _nTextMatrix2, _nTextMatrix3);
									oCurrentTextState.TextMatrix(_Matrix);
									break;
								}
							case 34: // "
								{
									oCurrentTextState.TextNewLine(0, oCurrentTextState.Leading);
									// The operands are aw ac string: ac goes to CharSpacing and aw
									// to WordSpacing. The operator is added as separate Tw and Tc
									// items followed by a ' text item for the string.
									var _TextPointX = pTokenBlockArray[CmdOrderIndex - 2].ToFloat();
									var _TextPointY = pTokenBlockArray[CmdOrderIndex - 3].ToFloat();

									oCurrentTextState.CharSpacing = _TextPointX;
									oCurrentTextState.WordSpacing = _TextPointY;

									m_oParseCmdItemList.Add(new ParseCommandItem(21623, CmdOrderIndex - 2, 1, pTokenBlockArray));
									m_oParseCmdItemList.Add(new ParseCommandItem(21603, CmdOrderIndex - 1, 1, pTokenBlockArray));
									m_oParseCmdItemList.Add(new ParseCommandItemText(
										this.m_oTextData,
										39,
										CmdOrderIndex, 1,
										pTokenBlockArray,
										oCurrentTextState, pCurrentMatrix,
										this.m_oIncludeRegion));

									break;
								}
							case 39: // '
								{
									oCurrentTextState.TextNewLine(0, oCurrentTextState.Leading);
									m_oParseCmdItemList.Add(new ParseCommandItemText(
										this.m_oTextData,
										39,
										CmdOrderIndex, 1,
										pTokenBlockArray,
										oCurrentTextState, pCurrentMatrix,
										this.m_oIncludeRegion));
									break;
								}
							case 21610: // Tj
								{

									m_oParseCmdItemList.Add(new ParseCommandItemText(
										this.m_oTextData,
										21610,
										CmdOrderIndex, 1,
										pTokenBlockArray,
										oCurrentTextState, pCurrentMatrix,
										this.m_oIncludeRegion));

									break;
								}
							case 21578: // TJ
								{
									// A TJ with no collected operand adds no item.
									if ((CmdOrderIndex == 0) || (CmdOrderIndex > pTokenBlockArray.Length))
									{
										break;
									}

									m_oParseCmdItemList.Add(new ParseCommandItemText(
										this.m_oTextData,
										21578,
										CmdOrderIndex, 1,
										pTokenBlockArray,
										oCurrentTextState, pCurrentMatrix,
										this.m_oIncludeRegion));
									break;
								}
							// Glyph metrics, flatness, marked content and compatibility operators
							// are only added with their operands and do not change any tracked
							// state.
							case 25648: // d0
								{
									AddCmdItem(25648, CmdOrderIndex, 2, pTokenBlockArray);
									break;
								}
							case 25649: // d1
								{
									AddCmdItem(25649, CmdOrderIndex, 6, pTokenBlockArray);
									break;
								}
							case 105: // i
								{
									AddCmdItem(105, CmdOrderIndex, 1, pTokenBlockArray);
									break;
								}
							case 21315: // SC
							case 5456718: // SCN
								{
									// SC, SCN, sc and scn take a variable number of operands, so
									// every operand collected since the last operator is included,
									// and the code is computed again from the token.
									AddCmdItem(pPDFBlock.ToIntBin4(), CmdOrderIndex, CmdOrderIndex, pTokenBlockArray);
									oCurrentGS.GSCloneType = GSCloneEnum.Full;
									break;
								}
							case 29539: // sc
							case 7562094: // scn
								{
									AddCmdItem(pPDFBlock.ToIntBin4(), CmdOrderIndex, CmdOrderIndex, pTokenBlockArray);
									oCurrentGS.GSCloneType = GSCloneEnum.Full;
									break;
								}
							case 71: // G
								{
									AddCmdItem(71, CmdOrderIndex, 1, pTokenBlockArray);
									// G, g, RG, rg, K and k switch the stroke or fill space to the
									// device space that matches their operand count of 1, 3 or 4.
									var _StrokeDevice = new DeviceGray(8);
									oCurrentGS.CurrentStrokeColorSpace = _StrokeDevice;
									break;
								}
							case 103: // g
								{
									AddCmdItem(103, CmdOrderIndex, 1, pTokenBlockArray);
									var _FillDevice = new DeviceGray(8);
									oCurrentGS.CurrentFillColorSpace = _FillDevice;
									break;
								}
							case 21063: // RG
								{
									AddCmdItem(21063, CmdOrderIndex, 3, pTokenBlockArray);
									var _StrokeDevice = new DeviceRGB();
									oCurrentGS.CurrentStrokeColorSpace = _StrokeDevice;
									break;
								}
							case 29287: // rg
								{
									AddCmdItem(29287, CmdOrderIndex, 3, pTokenBlockArray);
									var _FillDevice = new DeviceRGB();
									oCurrentGS.CurrentFillColorSpace = _FillDevice;
									break;
								}
							case 75: // K
								{
									AddCmdItem(75, CmdOrderIndex, 4, pTokenBlockArray);
									var _StrokeDevice = new DeviceCMYK();
									oCurrentGS.CurrentStrokeColorSpace = _StrokeDevice;
									break;
								}
							case 107: // k
								{
									AddCmdItem(107, CmdOrderIndex, 4, pTokenBlockArray);
									var _FillDevice = new DeviceCMYK();
									oCurrentGS.CurrentFillColorSpace = _FillDevice;
									break;
								}
							case 29289: // ri
								{
									oCurrentGS.GSCloneType = GSCloneEnum.Full;
									AddCmdItem(29289, CmdOrderIndex, 1, pTokenBlockArray);
									break;
								}
							case 4345155: // BMC
								{
									AddCmdItem(4345155, CmdOrderIndex, 1, pTokenBlockArray);
									break;
								}
							case 17519: // Do
								{
									var _PdfNameData = new PDFName(pTokenBlockArray[CmdOrderIndex - 1].ToString(), true);

									// Only stream XObjects of subtype Image or Form add an item.
									// Other subtypes and non-stream entries are just reported.
									var oPDFXObject = m_oDocObject.GetResourceEntry("XObject", _PdfNameData.Value);
									if (oPDFXObject is PDFStream)
									{
										var oPDFStreamImage = oPDFXObject as PDFStream;
										var oPDFStreamSubName = (oPDFStreamImage[CMD_DO_SUBTYPE] as PDFName).Value;

										switch (oPDFStreamSubName)
										{
											case "Image":
												var oPDFImage = new PDFImage(m_oPage, m_oDocObject, oPDFStreamImage);
												// The image gets its own clone, so later cm
												// operators do not change the matrix that image is
												// placed with.
												var _ImageMatrix = pCurrentMatrix.Clone();

												var oParseCmdItem = new ParseCommandItemImage(
													oPDFImage,
													pTokenBlockArray[CmdOrderIndex - 1],
													_ImageMatrix,
													this.m_oIncludeRegion,
													this._onlySetIfSmaller);

												this.m_oParseCmdItemList.Add(oParseCmdItem);
												break;
											case "Form":
												{
													_GSStack.Push(oCurrentGS);

													oCurrentGS.GSCloneType = GSCloneEnum.Full;

													_MatrixStackInstance.Push(pCurrentMatrix.Clone());
													_GSTextStack.Push(oCurrentTextState.Clone());

													// For a form, the state is saved, the matrix clone
													// is scaled by 1/m_fUserUnit, and a nested cleanser
													// parses the form with it. The nested cleanser joins
													// m_oPDFContentCleanseSubForms for CleanseData, and
													// the saved state is then restored.
													oPDFStreamImage.TrimToLength(m_oDoc, false);

													var _MatrixForm = pCurrentMatrix.Clone();
													_MatrixForm.Scale(1f / m_fUserUnit, 1f / m_fUserUnit);

													var oPDFForm = new FormObject(m_oDoc, m_oDocObject, oPDFStreamImage);
													var _InnerParser = this.GetFormCleanse(oPDFForm);
													if (_InnerParser != null)
													{
														_InnerParser.RunProcessBeginForm(oPDFForm, _MatrixForm, this.m_fUserUnit);

														this.m_oPDFContentCleanseSubForms.Add(_InnerParser);
													}

													var oData = new ParseCommandItemFormObject(pTokenBlockArray[CmdOrderIndex - 1], _MatrixForm, _InnerParser, false);

													this.m_oParseCmdItemList.Add(oData);

													if (_GSStack.Count > 0)
													{
														oCurrentGS = _GSStack.Pop();
														oCurrentTextState = _GSTextStack.Pop();
														pCurrentMatrix.Dispose();
														pCurrentMatrix = _MatrixStackInstance.Pop();
													}

													break;
												}
											default:
												PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + oPDFStreamSubName);
												break;
										}
									}
									else
									{
										PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
									}

									break;
								}
							case 19792: // MP
								{
									AddCmdItem(19792, CmdOrderIndex, 1, pTokenBlockArray);
									break;
								}
							case 17488: // DP
								{
									AddCmdItem(17488, CmdOrderIndex, 2, pTokenBlockArray);
									break;
								}
							case 119: // w
								{
									AddCmdItem(119, CmdOrderIndex, 1, pTokenBlockArray);
									oCurrentGS.SetLineWidth(pTokenBlockArray[CmdOrderIndex - 1].ToFloat());
									break;
								}
							case 74: // J
								{
									AddCmdItem(74, CmdOrderIndex, 1, pTokenBlockArray);
									oCurrentGS.SetCapStyle(pTokenBlockArray[CmdOrderIndex - 1].ToInt());
									break;
								}
							case 106: // j
								{
									AddCmdItem(106, CmdOrderIndex, 1, pTokenBlockArray);
									oCurrentGS.SetJoinStyle(pTokenBlockArray[CmdOrderIndex - 1].ToInt());
									break;
								}
							case 77: // M
								{
									AddCmdItem(77, CmdOrderIndex, 1, pTokenBlockArray);
									oCurrentGS.SetMiterLimit(pTokenBlockArray[CmdOrderIndex - 1].ToFloat());
									break;
								}
							case 100: // d
								{
									oCurrentGS.GSCloneType = GSCloneEnum.Full;
									AddCmdItem(100, CmdOrderIndex, 2, pTokenBlockArray);
									break;
								}
							case 17235: // CS
								{
									AddCmdItem(17235, CmdOrderIndex, 1, pTokenBlockArray);
									var _StrokeSpaceName = new PDFName(pTokenBlockArray[CmdOrderIndex - 1].ToString(), true);
									oCurrentGS.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, _StrokeSpaceName);
									break;
								}
							case 25459: // cs
								{
									AddCmdItem(25459, CmdOrderIndex, 1, pTokenBlockArray);
									var _FillSpaceName = new PDFName(pTokenBlockArray[CmdOrderIndex - 1].ToString(), true);
									oCurrentGS.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, _FillSpaceName);
									break;
								}
							case 29544: // sh
								{
									// The shading is bounded by the clip path in force (a Q restores
									// the one saved at q). With no earlier W or W*, that path is empty.
									AddCmdItemShading(pTokenBlockArray[CmdOrderIndex - 1], pShadingPath);
									oCurrentGS.GSCloneType = GSCloneEnum.Full;
									break;
								}
							case 4342851: // BDC
								{
									AddCmdItem(4342851, CmdOrderIndex, 2, pTokenBlockArray);
									break;
								}
							case 4541763: // EMC
								{
									AddCmdItem(4541763);
									break;
								}
							case 16984: // BX
								{
									AddCmdItem(16984);
									break;
								}
							case 17752: // EX
								{
									AddCmdItem(17752);
									break;
								}
							default:
								{
									// Operands are buffered here; continue skips both the buffer
									// reset and the operator count.
									pTokenBlockArray[CmdOrderIndex++] = pPDFBlock;
									continue;
								}
						}

						// Every recognized operator empties the operand buffer for the next one.
						CmdOrderIndex = 0;
					}
					catch (Exception _Ex)
					{
						// A malformed operator is reported and skipped. CmdOrderIndex is reset
						// here too, so its operands do not stay in front of those of the next operator.
						PDFUtil.Report.Err(_Ex);
						CmdOrderIndex = 0;
					}

					intCmdIdx++;
				}
				else
				{
					pTokenBlockArray[CmdOrderIndex++] = pPDFBlock;
				}
			}
			}
			finally
			{
				// This runs on normal end, on cancel and on an exception: it records any unmatched
				// q depth, disposes the path and releases the data stream.
				this.ProgressUpdateLoad(true);

				if (oPath != null)
				{
					oPath.Dispose();
					oPath = null;
				}

				if (_GSStack != null)
				{
					m_iStackCount = _GSStack.Count;
				}
                DataStreamRelease();

				pTokenBlockArray = null;
				oCurrentGS = null;
				_GSStack = null;
				this.m_oTextData = null;
				PDFUtil.Report.TimerEnd("Cleanse.ParseData");
			}

			return true;
		}

		protected internal override bool CleanseData()
		{
			// Every nested form is finished first, and any reload request it returns is ORed into
			// m_bRequiresPageReload for RunProcess.
			foreach (var oPDFContentCleanseBase in this.m_oPDFContentCleanseSubForms)
			{
				this.m_bRequiresPageReload |= oPDFContentCleanseBase.RunProcessEnd(false, true);
			}

			var oPDFContentDroppedCmds = new Stack<bool>();

			// Set when a clip path item becomes Droppable after redaction. Later shapes and forms
			// are then flagged Droppable without being redacted, until the Q matching the
			// enclosing q restores the value saved at that q.
			var _DroppedItem = false;

			var _NumPDFCmds = this.m_oParseCmdItemList.Count;
			for (var i = 0; i < _NumPDFCmds; i++)
			{
				var oParseCommandItem = this.m_oParseCmdItemList[i];

				// Shape items already flagged Droppable skip redaction and fall to the q/Q switch.
				// Text, image and vector items are redacted only when RedactText, RedactImage or
				// RedactVector is set; other shape kinds always are. For example, a q with 0 0 10
				// 10 re W n whose W ends up Droppable drops everything up to the matching Q.
				if ((oParseCommandItem is ParseCommandItemShape) && (!oParseCommandItem.Droppable))
				{
					if ((!(oParseCommandItem is ParseCommandItemText) || this.m_oRedactionOptions.RedactText) &&
						(!(oParseCommandItem is ParseCommandItemImageBase) || this.m_oRedactionOptions.RedactImage) &&
						(!(oParseCommandItem is ParseCommandItemPath) || this.m_oRedactionOptions.RedactVector))
					{
						var pParseCommandItemShape = oParseCommandItem as ParseCommandItemShape;
						if (_DroppedItem)
						{
							pParseCommandItemShape.Droppable = true;
						}
						else
						{
							// The item gets the whole list and its own index, the redaction
							// rectangles and the clip rectangle.
							pParseCommandItemShape.Redact(
								this.m_oParseCmdItemList, i,
								this.m_oRedactRectangles,
                                this.m_oClipRect);

							if (pParseCommandItemShape is ParseCommandItemPath &&
								(pParseCommandItemShape as ParseCommandItemPath).IsClipCommand())
							{
								_DroppedItem = pParseCommandItemShape.Droppable;
							}
						}
					}
				}
				else if (oParseCommandItem is ParseCommandItemFormObject)
				{
					if (_DroppedItem)
					{
						oParseCommandItem.Droppable = true;
					}
					else
					{
						var pParseCommandItemFormObject = oParseCommandItem as ParseCommandItemFormObject;
						pParseCommandItemFormObject.Redact(
							this.m_oRedactionOptions,
							this.m_oRedactRectangles,
                            this.m_oClipRect);
					}
				}
				else
				{
					var _Command = oParseCommandItem.Command;

					switch (_Command)
					{
						case 81: // Q
							{
								if (oPDFContentDroppedCmds.Count > 0)
								{
									_DroppedItem = oPDFContentDroppedCmds.Pop();
								}
								break;
							}
						case 113: // q
							{
								oPDFContentDroppedCmds.Push(_DroppedItem);
								break;
							}
					}
				}
			}

			// The four cleanup passes run after every item has been visited, on the updated list.
			CleanseDataTextCleanup();
			CleanseDataGeneralGSCleanup();
			CleanseDataGSCorrection();
			CleanseDataOptionalContent();

			return true;
		}
	}
}
