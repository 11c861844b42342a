/*
 * Walks the content stream of a page or form token by token, pairs each operator with the operand
 * tokens collected before it, and records into a shared ReduceFileSizeData the named resources the
 * content uses: graphics states, fonts, color spaces, images and forms. It follows the current
 * transformation matrix through q, Q and cm, so each image is recorded with the matrix in effect
 * where it is drawn. Each form XObject gets a nested instance of this class that shares the same
 * data object, user unit and resource manager; nested parses that start successfully are finished
 * later in CleanseData. RunProcess resets the state, seeds the matrix with the user-unit scale and
 * runs the parse. CleanseData then finishes the subforms and marks inline images under 400 pixels
 * for dropping.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;

namespace DradeZa.PDFGraphics.Cleanse
{
	/// <summary>
	/// Class combine ALL instructions with resources and filters out not needed objects. 
	/// </summary>
	/// <remarks>
	/// Class combine ALL instructions with resources and filters out not needed objects. 
	/// Parse the content stream for invisible elements
	/// </remarks>
	internal class PDFContentCleanseReduceFileSize : PDFContentCleanseBase
	{
		/// <summary>
		/// Collector shared with every nested form instance; Init is called with the current object
		/// at the start of each parse, and the resource lookups add to it.
		/// </summary>
		private ReduceFileSizeData m_oReduceFileSizeData;
		/// <summary>
		/// Scale factor that seeds the base matrix in RunProcess and is passed on to nested forms
		/// and RunProcessBeginForm.
		/// </summary>
		private float m_fUserUnit;

		internal PDFContentCleanseReduceFileSize(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, ReduceFileSizeData pReduceFileSizeData, float pUserUnit, int pProgressID)
							: base(pDoc, pDocObject, pPDFStreamList, System.Drawing.RectangleF.Empty, pProgressID)
		{
			m_fUserUnit = pUserUnit;
			m_oReduceFileSizeData = pReduceFileSizeData;
		}

		/// <summary>
		/// Builds the nested instance for a form XObject from the form's deflate streams, reusing
		/// this instance's ReduceFileSizeData, user unit and progress id, and giving it the same
		/// resource pointer manager as its parent.
		/// </summary>
		protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
		{
			PDFContentCleanseBase z = new PDFContentCleanseReduceFileSize(m_oDoc, formObject, formObject.GetDeflateStreams(),
				                                                          this.m_oReduceFileSizeData, m_fUserUnit, 
				                                                          this.m_iProgressID);
			z.SetResouceManager(m_oResourcePtrManager);
			return z;
		}

		protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS,
												AColorSpace pDefaultFillCS)
		{
			// Init runs before the data stream check, so it happens even when the method then
			// returns false for a missing or unloadable stream.
			m_oReduceFileSizeData.Init(this.m_oDocObject);
			if (!(HasDataStream() &&
				  DataStreamLoad()))
			{
				return false;
			}
			// Becomes true only when an inline image is met; it is the method's result.
			bool needsCleanse = false;
			// Counts handled operators, not operands, because operand tokens leave through
			// continue before the increment; while the count sits on a multiple of 100, every
			// operand token also triggers a progress update.
			int pTokenCount = 0;
			Stack<Matrix> matrixStack = new Stack<Matrix>(64);
			// Starts as the same object as m_oCurrentMatrix, which RunProcess creates; cm mutates
			// it in place through Multiply.
			Matrix workMatrix = this.m_oCurrentMatrix;
			// Number of operand tokens waiting in cmdLine for their operator, and the index of the
			// next free slot.
			int cmdCountInItems = 0;

			// parse and work on data
			PDFBlock[] cmdLine = BuildBlockDataArray(64);
			if (CancelDraw)
			{
				return false;
			}
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.ParseData");
				ProgressInitalize(m_iProgressID);
				while (true)
				{
					if ((pTokenCount % 100) == 0)
					{
						ProgressUpdateLoad(true);
					}
					// Apart from this flag, the loop ends only through user cancel or an
					// exception.
					if (m_bParseComplete)
					{
						break;
					}
					if (m_bCancelParseUser)
					{
						return false;
					}
					PDFBlock pToken = GetToken();
					if (pToken != null)
					{
						int cmdLength = pToken.Count;
						if (cmdLength == 0)
						{
							continue;
						}
						#region Tokenizer

						// Tokens of up to three bytes are tried as operators; longer tokens can
						// only be operands such as strings, arrays or long names.
						if (cmdLength <= 3)
						{
							try
							{
								// The case labels are the operator's ASCII bytes packed
								// big-endian, for example ri gives 'r' 114 * 256 + 'i' 105 =
								// 29289, and f* gives 102 * 256 + 42 = 26154.
								int cmd = pToken.ToIntBin4();
								switch (cmd)
								{
									// general graphics state
									case 119: // w
										// The third argument is the operator's operand count; the
										// operands are the last entries in cmdLine, as the reads
										// after gs, cm and Tf show.
										AddCmdItem(119, cmdCountInItems, 1, cmdLine);
										break;
									case 74: // J
										AddCmdItem(74, cmdCountInItems, 1, cmdLine);
										break;
									case 106: // j
										AddCmdItem(106, cmdCountInItems, 1, cmdLine);
										break;
									case 77: // M
										AddCmdItem(77, cmdCountInItems, 1, cmdLine);
										break;
									case 100: // d
										AddCmdItem(100, cmdCountInItems, 2, cmdLine);
										break;
									case 29289: // ri
										AddCmdItem(29289, cmdCountInItems, 1, cmdLine);
										break;
									case 105: // i
										AddCmdItem(105, cmdCountInItems, 1, cmdLine);
										break;
									case 26483: // gs
										{
											AddCmdItem(26483, cmdCountInItems, 1, cmdLine);
											// The state name is the last operand and is looked up
											// under the ExtGState resources; the result of the as
											// cast is passed on even when it is null.
											PDFName stateName = new PDFName(cmdLine[cmdCountInItems - 1].ToString(), true);
											PDFDictionary stateDict = m_oDoc.ResolveObject(m_oDocObject.GetResource("ExtGState", stateName.Value)) as PDFDictionary;
											m_oReduceFileSizeData.AddExtGState(m_oDocObject, stateName.Value, stateDict);
											break;
										}

									// special graphics state
									case 113: // q
										// Saves a clone, so later cm operations on workMatrix
										// leave the saved copy unchanged.
										m_iStackCount++;
										AddCmdItem(113);
										matrixStack.Push(workMatrix.Clone());
										break;
									case 81: // Q
										// An unbalanced Q is reported but not recorded, and the
										// matrix is restored only when a saved one exists;
										// otherwise workMatrix keeps its current value.
										if (m_iStackCount > 0)
										{
											m_iStackCount--;
											AddCmdItem(81);
										}
										else
										{
											PDFUtil.Report.MsgSilent("ParseCleanseGraphicsStack", "Missmatch push pop");
										}
										if (matrixStack.Count > 0)
										{
											// The replaced matrix is disposed because the popped
											// clone takes its place.
											workMatrix.Dispose();
											workMatrix = matrixStack.Pop();
										}
										break;
									case 25453: // cm
										{
											// The six operands a to f are read back from the last
											// six slots; Multiply with its default prepend order
											// applies the new matrix before the current one, as cm
											// requires.
											AddCmdItem(25453, cmdCountInItems, 6, cmdLine);
											float f = cmdLine[cmdCountInItems - 1].ToFloat();
											float e = cmdLine[cmdCountInItems - 2].ToFloat();
											float d = cmdLine[cmdCountInItems - 3].ToFloat();
											float c = cmdLine[cmdCountInItems - 4].ToFloat();
											float b = cmdLine[cmdCountInItems - 5].ToFloat();
											float a = cmdLine[cmdCountInItems - 6].ToFloat();
											Matrix cmMatrix = new Matrix(a, b, c, d, e, f);
											workMatrix.Multiply(cmMatrix);
											cmMatrix.Dispose();
											break;
										}

									// path construction
									case 109: // m
										AddSubCmdItem(109, cmdCountInItems, 2, cmdLine);
										break;
									case 108: // l
										AddSubCmdItem(108, cmdCountInItems, 2, cmdLine);
										break;
									case 99: // c
										AddSubCmdItem(99, cmdCountInItems, 6, cmdLine);
										break;
									case 118: // v
										AddSubCmdItem(118, cmdCountInItems, 4, cmdLine);
										break;
									case 121: // y
										AddSubCmdItem(121, cmdCountInItems, 4, cmdLine);
										break;
									case 104: // h
										AddSubCmdItem(104);
										break;
									case 29285: // re
										AddSubCmdItem(29285, cmdCountInItems, 4, cmdLine);
										break;

									// path painting
									case 83: // S
										AddCmdItem(83, true);
										break;
									case 115: // s
										AddCmdItem(115, true);
										break;
									case 70: // F
									// F is recorded under f's code 102, so both spellings are
									// treated alike.
									case 102: // f
										AddCmdItem(102, true);
										break;
									case 26154: // f*
										AddCmdItem(26154, true);
										break;
									case 66: // B
										AddCmdItem(66, true);
										break;
									case 16938: // B*
										AddCmdItem(16938, true);
										break;
									case 98: // b
										AddCmdItem(98, true);
										break;
									case 25130: // b*
										AddCmdItem(25130, true);
										break;
									case 110: // n
										AddCmdItem(110, true);
										break;

									// clipping
									case 87: // W
										AddCmdItem(87, true);
										break;
									case 22314: // W*
										AddCmdItem(22314, true);
										break;

									// text
									case 16980: // BT
										AddCmdItem(16980);
										break;
									case 17748: // ET
										AddCmdItem(17748);
										break;
									case 21603: // Tc
										AddCmdItem(21603, cmdCountInItems, 1, cmdLine);
										break;
									case 21623: // Tw
										AddCmdItem(21623, cmdCountInItems, 1, cmdLine);
										break;
									case 21626: // Tz
										AddCmdItem(21626, cmdCountInItems, 1, cmdLine);
										break;
									case 21580: // TL
										AddCmdItem(21580, cmdCountInItems, 1, cmdLine);
										break;
									case 21618: // Tr
										AddCmdItem(21618, cmdCountInItems, 1, cmdLine);
										break;
									case 21619: // Ts
										AddCmdItem(21619, cmdCountInItems, 1, cmdLine);
										break;
									case 21572: // TD
										AddCmdItem(21572, cmdCountInItems, 2, cmdLine);
										break;
									case 21604: // Td
										AddCmdItem(21604, cmdCountInItems, 2, cmdLine);
										break;
									case 21546: // T*
										AddCmdItem(21546);
										break;
									case 21613: // Tm
										AddCmdItem(21613, cmdCountInItems, 6, cmdLine);
										break;
									case 34: // " Move to next line..Set spacing
										AddCmdItem(34, cmdCountInItems, 3, cmdLine);
										break;
									case 39: // ' Move to next line
										AddCmdItem(39, cmdCountInItems, 1, cmdLine);
										break;
									case 21610: // Tj
										AddCmdItem(21610, cmdCountInItems, 1, cmdLine);
										break;
									case 21578: // TJ
										// With no pending operand, TJ is not recorded; the operand
										// count is still reset after the switch.
										if (cmdCountInItems < 1 || cmdCountInItems > cmdLine.Length)
										{
											break;
										}
										AddCmdItem(21578, cmdCountInItems, 1, cmdLine);
										break;
									case 21606: // Tf
										{
											AddCmdItem(21606, cmdCountInItems, 2, cmdLine);
											// Tf takes a font name and a size, so the name is the
											// second-to-last operand.
											PDFName fontName = new PDFName(cmdLine[cmdCountInItems - 2].ToString(), true);
											PDFDictionary fontDict = m_oDoc.ResolveObject(m_oDocObject.GetResource("Font", fontName.Value)) as PDFDictionary;
											m_oReduceFileSizeData.AddFont(m_oDocObject, fontName.Value, fontDict);
											break;
										}

									// type 3 fonts
									case 25648: // d0
										AddCmdItem(25648, cmdCountInItems, 2, cmdLine);
										break;
									case 25649: // d1
										AddCmdItem(25649, cmdCountInItems, 6, cmdLine);
										break;

									// color
									case 17235: // CS
										{
											AddCmdItem(17235, cmdCountInItems, 1, cmdLine);
											// CS and cs both register the named color space from
											// the ColorSpace resources.
											PDFName csName = new PDFName(cmdLine[cmdCountInItems - 1].ToString(), true);
											PDFObject csObject = m_oDoc.ResolveObject(m_oDocObject.GetResource("ColorSpace", csName.Value));
											m_oReduceFileSizeData.AddColorSpace(m_oDocObject, csName.Value, csObject);
											break;
										}
									case 25459: // cs
										{
											AddCmdItem(25459, cmdCountInItems, 1, cmdLine);
											PDFName csName = new PDFName(cmdLine[cmdCountInItems - 1].ToString(), true);
											PDFObject csObject = m_oDoc.ResolveObject(m_oDocObject.GetResource("ColorSpace", csName.Value));
											m_oReduceFileSizeData.AddColorSpace(m_oDocObject, csName.Value, csObject);
											break;
										}
									case 21315: // SC
									case 5456718: // SCN
										// SC and SCN take a number of operands that depends on the
										// color space, so every pending operand is passed as the
										// operand count.
										AddCmdItem(cmd, cmdCountInItems, cmdCountInItems, cmdLine);
										break;
									case 29539: // sc
									case 7562094: // scn
										AddCmdItem(cmd, cmdCountInItems, cmdCountInItems, cmdLine);
										break;
									case 71: // G
										AddCmdItem(71, cmdCountInItems, 1, cmdLine);
										break;
									case 103: // g
										AddCmdItem(103, cmdCountInItems, 1, cmdLine);
										break;
									case 21063: // RG
										AddCmdItem(21063, cmdCountInItems, 3, cmdLine);
										break;
									case 29287: // rg
										AddCmdItem(29287, cmdCountInItems, 3, cmdLine);
										break;
									case 75: // K
										AddCmdItem(75, cmdCountInItems, 4, cmdLine);
										break;
									case 107: // k
										AddCmdItem(107, cmdCountInItems, 4, cmdLine);
										break;

									// shading
									case 29544: // sh
										AddCmdItem(29544, cmdCountInItems, 1, cmdLine);
										break;

									// inline images
									case 16969: // BI
										{
											// An inline image is stored as its own item with the
											// current matrix and include region, and it alone
											// makes the method return true.
											needsCleanse = true;
											ParseCommandItemInLine cmdInline = new ParseCommandItemInLine(GetInlineImage(), workMatrix, m_oIncludeRegion);
											m_oParseCmdItemList.Add(cmdInline);
											break;
										}

									// xobjects
									case 17519: // Do
										{
											AddCmdItem(17519, cmdCountInItems, 1, cmdLine);
											PDFName xObjectName = new PDFName(cmdLine[cmdCountInItems - 1].ToString(), true);
											PDFObject xObject = m_oDocObject.GetResource("XObject", xObjectName.Value);
											if (xObject is PDFStream)
											{
												PDFStream xObjectStream = xObject as PDFStream;
												// The subtype decides whether the XObject is
												// registered as an image or parsed as a nested form.
												string subType = (xObjectStream[CMD_DO_SUBTYPE] as PDFName).Value;
												switch (subType)
												{
													case "Image":
														// The current matrix is passed along with the image,
														// so it carries the placement in effect at this Do.
														m_oReduceFileSizeData.AddImage(m_oDocObject, xObjectName.Value, xObjectStream, workMatrix);
														break;
													case "Form":
														{
															// Pushing here and popping below restores workMatrix
															// after the nested form, whatever the form does with
															// the matrix it receives.
															matrixStack.Push(workMatrix.Clone());
															xObjectStream.TrimToLength(m_oDoc, false);
															m_oReduceFileSizeData.AddForm(m_oDocObject, xObjectName.Value, xObjectStream);
															FormObject formObject = new FormObject(m_oDoc, m_oDocObject, xObjectStream);
															PDFContentCleanseBase formCleanse = GetFormCleanse(formObject);
															if (formCleanse != null)
															{
																// A nested parse that starts is kept for
																// CleanseData; one that does not start is ended at
																// once.
																if (formCleanse.RunProcessBeginForm(formObject, workMatrix, m_fUserUnit))
																{
																	m_oPDFContentCleanseSubForms.Add(formCleanse);
																}
																else
																{
																	formCleanse.RunProcessEnd(false, true);
																}
															}
															if (matrixStack.Count > 0)
															{
																workMatrix.Dispose();
																workMatrix = matrixStack.Pop();
															}
															break;
														}
													default:
														PDFUtil.Report.MsgSilent("XObject//Found", "Found : " + subType);
														break;
												}
											}
											else
											{
												PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
											}
											break;
										}

									// marked content
									case 19792: // MP
										AddCmdItem(19792, cmdCountInItems, 1, cmdLine);
										break;
									case 17488: // DP
										AddCmdItem(17488, cmdCountInItems, 2, cmdLine);
										break;
									case 4345155: // BMC
										AddCmdItem(4345155, cmdCountInItems, 1, cmdLine);
										break;
									case 4342851: // BDC
										AddCmdItem(4342851, cmdCountInItems, 2, cmdLine);
										break;
									case 4541763: // EMC
										AddCmdItem(4541763);
										break;

									// compatibility
									case 16984: // BX
										AddCmdItem(16984);
										break;
									case 17752: // EX
										AddCmdItem(17752);
										break;

									default:
										{
											// An unrecognized short token is taken as an operand,
											// such as a number or name, and stays pending for the
											// next operator.
											cmdLine[cmdCountInItems++] = pToken;
											continue;
										}
								}
								// Any recognized operator consumes all pending operands.
								cmdCountInItems = 0;
							}
							catch (Exception ex)
							{
								PDFUtil.Report.Err(ex);
								// A failure in one operator is logged, its operands are discarded
								// and parsing goes on with the next token.
								cmdCountInItems = 0;
							}
						}
						else
						{
							// Strings < X > <...{..}>  Custom
							cmdLine[cmdCountInItems++] = pToken;
							continue;
						}
						pTokenCount++;
					}
				}
			}
			finally
			{
				// Runs on every exit, including cancel, so the data stream is released and the
				// timer closed.
				ProgressUpdateLoad(true);
				DataStreamRelease();
				cmdLine = null;
				PDFUtil.Report.TimerEnd("Cleanse.ParseData");
			}
			return needsCleanse;
			#endregion
		}

		protected internal override bool CleanseData()
		{
			PDFUtil.Report.TimerStart("Cleanse.CleanseData");

			// True when any subform's end reports true or any inline image is newly marked.
			bool bUsed = false;
			// resolve subforms
			foreach (PDFContentCleanseBase z in m_oPDFContentCleanseSubForms)
			{
				// Finishes the subforms kept during parsing with the same arguments used for those
				// that failed to start.
				bUsed|= z.RunProcessEnd(false, true);
			}

			// Drop InLineImages smaller than 400 pixels
			ParseCommandItem p;
			int iMax = m_oParseCmdItemList.Count;
			for (int i = 0; i < iMax; i++)
			{
				if (this.m_bCancelParseUser)
				{
					return false;
				}
				p = m_oParseCmdItemList[i];
				// Items already marked droppable are skipped.
				if (p.Droppable)
				{
					// already dropped
					continue;
				}
				switch (p.Command)
				{
					case 16969: // BI
						{
							ParseCommandItemInLine pInline = p as ParseCommandItemInLine;
							// The image is parsed first so that Width and Height are available;
							// for example 16 by 24 gives 384 and is dropped, while 20 by 20 gives
							// 400 and is kept.
							pInline.PDFInlineImage.Parse();
							int picSize = pInline.PDFInlineImage.Width*pInline.PDFInlineImage.Height;
							if (picSize < 400)
							{
								pInline.MarkToDrop();
								bUsed = true;
							}
						}
						break;
				}
			}
			PDFUtil.Report.TimerEnd("Cleanse.CleanseData");
			return bUsed;
		}

		/// <summary>
		/// Returns the result of ParseCleanseData; if an exception is thrown, it is logged and the
		/// method returns false.
		/// </summary>
		public override bool RunProcess(bool pDoUnload=true)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.FullProcess");
				m_bCancelParseUser = false;
				m_bParseComplete = false;
				m_iStackCount = 0;
				m_bRequiresPageReload = false;

				m_oCurrentMatrix = new Matrix();
				// Each run starts from a fresh matrix scaled by the user unit; a user unit of 2
				// doubles both axes before any cm.
				m_oCurrentMatrix.Scale(m_fUserUnit, m_fUserUnit);

				return ParseCleanseData(null, null);
			
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				DataStreamRelease();
				this.ProgressReset();

				// The page is unloaded only when a reload was flagged, the object is a Page and
				// pDoUnload is true.
				if (m_bRequiresPageReload && 
					this.m_oDocObject is Page)
				{
					if (pDoUnload)
					{
						(this.m_oDocObject as Page).UnloadPage(true);
					}
				}
				// Both command lists are dropped after every run, whether parsing succeeded,
				// failed or threw.
				m_oParseCmdItemList = null;
				m_oParseCmdItemSubList = null;

				PDFUtil.Report.TimerEnd("Cleanse.FullProcess");
			}
			return false;
		}
	}
}
