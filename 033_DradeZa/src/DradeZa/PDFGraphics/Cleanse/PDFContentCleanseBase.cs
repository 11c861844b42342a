/*
 * Turns a PDF content stream into a list of ParseCommandItem objects, lets cleanup passes mark
 * items as Droppable, and writes the list back as a new stream. ParseCleanseData reads tokens,
 * buffers operands and adds one item for each recognised operator. Path-construction operators
 * collect in a side list until the next painting or clipping operator takes them over. RunProcess,
 * or RunProcessBegin followed by RunProcessEnd, runs the parse, the virtual CleanseData and
 * SaveData in that order, and unloads the page after a successful save. The cleanup helpers walk
 * the list, recursing into ParseCommandItemInsertCmds, to drop state-setting, text-object and
 * marked-content operators that have no visible effect, and they record resource use in a
 * ResourceCounter.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;

	using DradeZa.PDFTypes;
	using DradeZa.PDFTypes.Extended;
	using DradeZa.Util;

	using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
	using DradeZa.PDFGraphics.ColorSpace;

	/// <summary>
	/// The base CleanseData does nothing and GetFormCleanse returns null, so derived classes decide
	/// which cleanup passes run and how forms are handled.
	/// </summary>
	internal class PDFContentCleanseBase : PDFContent
	{
		/// <summary>
		/// Top-level items in stream order. The list is created fresh at the start of each parse
		/// and set to null when a run ends, so the Add helpers and cleanup passes can only be used
		/// between those points.
		/// </summary>
		protected List<ParseCommandItem> m_oParseCmdItemList;
		/// <summary>
		/// Path-construction operators (m, l, c, v, y, h, re) waiting for the painting or clipping
		/// operator that uses them.
		/// </summary>
		protected List<ParseCommandItem> m_oParseCmdItemSubList;
		/// <summary>
		/// Cleansers of form XObjects. CleanseDataGeneralGSCleanup merges each one's m_oResCounter
		/// into this cleanser's counter.
		/// </summary>
		protected List<PDFContentCleanseBase> m_oPDFContentCleanseSubForms;
		/// <summary>
		/// Result of the last parse started by RunProcessBegin or RunProcessBeginForm.
		/// RunProcessEnd cleanses and saves only when it is true.
		/// </summary>
		protected bool m_bProcessCleanseData;

		/// <summary>
		/// Current q nesting depth. A Q is only recorded while the depth is above zero, and
		/// CleanseDataGSCorrection closes any q left open.
		/// </summary>
		protected int m_iStackCount;
		/// <summary>
		/// Set when an operator other than Q is parsed at depth zero after the first operator. This
		/// makes CleanseDataGSCorrection wrap the whole list in q...Q.
		/// </summary>
		protected bool m_bCmdAtLevelZero;
		protected Matrix m_oCurrentMatrix;
		protected Region m_oIncludeRegion;
		/// <summary>
		/// Set only by a successful SaveData. It decides whether RunProcess, RunProcessEnd,
		/// TryPageUnload and Dispose unload the page.
		/// </summary>
		protected bool m_bRequiresPageReload;
		protected int m_iProgressID;
		/// <summary>
		/// Built and disposed by CleanseDataGeneralGSCleanup but kept in this field so that a
		/// parent cleanser can merge it.
		/// </summary>
		protected ResourceCounter m_oResCounter;
		/// <summary>
		/// MarkupPTR replaces this when several cleansers share one manager.
		/// CleanseDataGeneralGSCleanup calls Completed on it when it finishes.
		/// </summary>
		protected ResourcePtrManager m_oResourcePtrManager;

		/// <summary>
		/// Wraps a single stream in the list form that the constructor takes.
		/// </summary>
		protected static List<PDFStream> BuildList(PDFStream pPDFStream)
		{
			return new List<PDFStream>() { pPDFStream };
		}

		/// <summary>
		/// Before any parsing happens, registers a wrapper around this cleanser with the document's
		/// ModifyPage under pProgressId.
		/// </summary>
		internal PDFContentCleanseBase(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, RectangleF pClipRect, int pProgressId)
			: base(pDoc, pDocObject, pPDFStreamList, pClipRect, false, true, true)
		{
			m_oResourcePtrManager = new ResourcePtrManager();
			m_oPDFContentCleanseSubForms = new List<PDFContentCleanseBase>();
			m_iProgressID = pProgressId;
			m_oDoc.Documents.ModifyPage(new PDFContentCleanseWrapper(this), pProgressId);
		}

		/// <summary>
		/// Each Add helper appends its item to m_oParseCmdItemList and returns it, so the caller
		/// can set more on the item.
		/// </summary>
		protected ParseCommandItem AddCmdItem(int pCMD)
		{
			ParseCommandItem lParseCmdItem = new ParseCommandItem(pCMD);
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		protected ParseCommandItem AddCmdItemMatrix(int pCMD, Matrix pMatrix)
		{
			ParseCommandItemMatrix lParseCmdItem = new ParseCommandItemMatrix(pCMD, pMatrix);
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}
		protected ParseCommandItem AddCmdItem(int pCMD, params string[] pData)
		{
			ParseCommandItem lParseCmdItem = new ParseCommandItem(pCMD, pData);
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}
		protected ParseCommandItemColor AddCmdItemColor(int pCMD, int pDataIndex, int pCount, PDFBlock[] pParams, Color pColor)
		{
			ParseCommandItemColor lParseCmdItem = new ParseCommandItemColor(pCMD, pDataIndex, pCount, pParams, pColor);
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}
		protected ParseCommandItemShadingColors AddCmdItemShadingColor(int pCMD, int pDataIndex, int pCount, PDFBlock[] pParams, Color pColor, Color pColor2, CSPattern pCSPattern)
		{
			ParseCommandItemShadingColors lParseCmdItem = new ParseCommandItemShadingColors(pCMD, pDataIndex, pCount, pParams, pColor, pColor2, pCSPattern);
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}
		protected ParseCommandItemShading AddCmdItemShading(PDFBlock pResName, GraphicsPath pClipPath)
		{
			ParseCommandItemShading lParseCmdItem = new ParseCommandItemShading(pResName, pClipPath);
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}
		/// <summary>
		/// pDataIndex is the number of operands buffered so far and pCount is the number the
		/// operator takes. When there is no operand array, or it is empty, the item is created
		/// bare.
		/// </summary>
		protected ParseCommandItem AddCmdItem(int pCMD, int pDataIndex, int pCount, PDFBlock[] pParams)
		{
			ParseCommandItem lParseCmdItem;
			if ((pParams != null) && (pParams.Length > 0))
			{
				lParseCmdItem = new ParseCommandItem(pCMD, pDataIndex, pCount, pParams);
			}
			else
			{
				lParseCmdItem = new ParseCommandItem(pCMD);
			}
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}
		/// <summary>
		/// Same as the operand form of AddCmdItem, but the item also keeps pMatrix.
		/// </summary>
		protected ParseCommandItem AddCmdItemMatrix(int pCMD, Matrix pMatrix, int pDataIndex, int pCount, PDFBlock[] pParams)
		{
			ParseCommandItem lParseCmdItem;
			if ((pParams != null) && (pParams.Length > 0))
			{
				lParseCmdItem = new ParseCommandItemMatrix(pCMD, pMatrix, pDataIndex, pCount, pParams);
			}
			else
			{
				lParseCmdItem = new ParseCommandItemMatrix(pCMD, pMatrix);
			}
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		/// <summary>
		/// With pCheckSubList, the pending path operators are handed to this painting or clipping
		/// item. A new side list is then started instead of clearing the old one, so later path
		/// operators never change the list that was handed over.
		/// </summary>
		protected ParseCommandItem AddCmdItem(int pCMD, bool pCheckSubList)
		{
			ParseCommandItem lParseCmdItem = new ParseCommandItem(pCMD);
			if (pCheckSubList && (m_oParseCmdItemSubList != null) && (m_oParseCmdItemSubList.Count > 0))
			{
				lParseCmdItem.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		/// <summary>
		/// Like the path-taking AddCmdItem, but the item also carries a bounding box.
		/// </summary>
		protected ParseCommandItem AddCmdItemShape(int pCMD, RectangleF pBBox)
		{
			ParseCommandItem lParseCmdItem = new ParseCommandItemShape(pCMD, pBBox);
			if ((m_oParseCmdItemSubList != null) && (m_oParseCmdItemSubList.Count > 0))
			{
				lParseCmdItem.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		/// <summary>
		/// Also stores the current m_oIncludeRegion, which every RunProcess or RunProcessBegin
		/// resets to null.
		/// </summary>
		protected ParseCommandItem AddCmdItemPath(int pCMD, GraphicsPath pPath, Matrix pCM)
		{
			ParseCommandItem lParseCmdItem = new ParseCommandItemPath(pCMD, pPath, pCM, m_oIncludeRegion);
			if ((m_oParseCmdItemSubList != null) && (m_oParseCmdItemSubList.Count > 0))
			{
				lParseCmdItem.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}
			m_oParseCmdItemList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		/// <summary>
		/// These side-list helpers need m_oParseCmdItemSubList to exist, and the Run methods create
		/// it.
		/// </summary>
		protected ParseCommandItem AddSubCmdItem(int pCMD)
		{
			ParseCommandItem lParseCmdItem = new ParseCommandItem(pCMD);
			m_oParseCmdItemSubList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		protected ParseCommandItem AddSubCmdItem(int pCMD, int pDataIndex, int pCount, PDFBlock[] pParams)
		{
			ParseCommandItem lParseCmdItem;
			if ((pParams != null) && (pParams.Length > 0))
			{
				lParseCmdItem = new ParseCommandItem(pCMD, pDataIndex, pCount, pParams);
			}
			else
			{
				lParseCmdItem = new ParseCommandItem(pCMD);
			}
			m_oParseCmdItemSubList.Add(lParseCmdItem);
			return lParseCmdItem;
		}

		/// <summary>
		/// Full run: resets the parse state, parses with the identity matrix, then runs CleanseData
		/// and SaveData. It returns true only when the save succeeds; any exception is logged and
		/// gives false.
		/// </summary>
		public virtual bool RunProcess(bool pDoUnload = true)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.FullProcess");
				m_bCancelParseUser = false;
				m_bParseComplete = false;
				m_iStackCount = 0;
				m_bCmdAtLevelZero = false;
				m_bRequiresPageReload = false;
				m_oParseCmdItemList = new List<ParseCommandItem>();
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
				m_oCurrentMatrix = new Matrix();
				m_oIncludeRegion = null;
				if (ParseCleanseData(null, null))
				{
					if (CleanseData())
					{
						return SaveData();
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				// Runs on every outcome. It releases the stream and the progress, and unloads the
				// page only when a save succeeded and pDoUnload is true. With pDoUnload false, the
				// caller can unload later through TryPageUnload.
				DataStreamRelease();
				ProgressReset();
				if (m_bRequiresPageReload && (m_oDocObject is Page))
				{
					if (pDoUnload)
					{
						(m_oDocObject as Page).UnloadPage(true);
					}
				}
				// Setting the lists to null ends the run. Nothing can be added to them until the
				// next Run call creates them again.
				m_oParseCmdItemList = null;
				m_oParseCmdItemSubList = null;
				PDFUtil.Report.TimerEnd("Cleanse.FullProcess");
			}
			return false;
		}

		/// <summary>
		/// First half of a two-step run. It parses with the caller's matrix and keeps the result in
		/// m_bProcessCleanseData for RunProcessEnd. It releases nothing, so the lists stay alive
		/// until RunProcessEnd or Dispose.
		/// </summary>
		public virtual bool RunProcessBegin(Matrix pCurrentMatrix, bool pResourceCount)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.BeginProcess");
				m_bCancelParseUser = false;
				m_bParseComplete = false;
				m_iStackCount = 0;
				m_bCmdAtLevelZero = false;
				m_bRequiresPageReload = false;
				m_oParseCmdItemList = new List<ParseCommandItem>();
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
				m_oCurrentMatrix = pCurrentMatrix;
				m_oIncludeRegion = null;
				return m_bProcessCleanseData = ParseCleanseData(null, null);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				PDFUtil.Report.TimerEnd("Cleanse.BeginProcess");
			}
			return false;
		}

		/// <summary>
		/// Second half of the two-step run. It cleanses and saves only if the preceding parse
		/// succeeded, then always does the same release and unload steps as RunProcess.
		/// </summary>
		public virtual bool RunProcessEnd(bool pResourceCount, bool pDoUnload = true)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.EndProcess");
				if (m_bProcessCleanseData)
				{
					if (CleanseData())
					{
						return SaveData();
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				DataStreamRelease();
				ProgressReset();
				if (m_bRequiresPageReload)
				{
					if (pDoUnload && (m_oDocObject is Page))
					{
						(m_oDocObject as Page).UnloadPage(true);
					}
				}
				m_oParseCmdItemList = null;
				m_oParseCmdItemSubList = null;
				PDFUtil.Report.TimerEnd("Cleanse.EndProcess");
			}
			return false;
		}

		/// <summary>
		/// Lets a caller that passed pDoUnload false unload the page after a save.
		/// </summary>
		public void TryPageUnload()
		{
			if (m_bRequiresPageReload && (m_oDocObject is Page))
			{
				(m_oDocObject as Page).UnloadPage(true);
			}
		}

		/// <summary>
		/// Does the same clean-up as the end of RunProcess, and unloads the page whenever a save
		/// succeeded.
		/// </summary>
		internal void Dispose()
		{
			DataStreamRelease();
			ProgressReset();
			if (m_bRequiresPageReload && (m_oDocObject is Page))
			{
				(m_oDocObject as Page).UnloadPage(true);
			}
			m_oParseCmdItemList = null;
			m_oParseCmdItemSubList = null;
		}

		/// <summary>
		/// Call this before CleanseDataGeneralGSCleanup if the shared manager is to be used. That
		/// method builds its ResourceCounter from m_oResourcePtrManager and calls Completed on it.
		/// </summary>
		internal void MarkupPTR(ResourcePtrManager pResourcePtrManager)
		{
			m_oResourcePtrManager = pResourcePtrManager;
			m_oResourcePtrManager.Begin();
		}

		protected virtual PDFContentCleanseBase GetFormCleanse(FormObject formObject)
		{
			return null;
		}

		/// <summary>
		/// Parses a form XObject's content in the context of its parent. There is no catch here, so
		/// exceptions reach the caller. m_bCancelParseUser and m_bParseComplete keep their current
		/// values instead of being reset.
		/// </summary>
		internal virtual bool RunProcessBeginForm(FormObject pFormObject, Matrix pCTM, float pUserUnit)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.ParseDataForm");
				// Matrix.Multiply prepends by default, so points pass through the form's Matrix
				// first and then through pCTM.
				m_oCurrentMatrix = pCTM.Clone();
				m_oCurrentMatrix.Multiply(pFormObject.Matrix);
				// When BBox resolves to an array, the clip becomes the bounding box of its four
				// corners after scaling by pUserUnit and then the form matrix, since Scale also
				// prepends; pCTM is not applied here. For example, a 100 by 50 BBox with an
				// identity form matrix and a user unit of 2 gives a 200 by 100 clip.
				PDFArray lBBoxArray = m_oDoc.GetRefObj(pFormObject.Dictionary["BBox"]) as PDFArray;
				if (lBBoxArray != null)
				{
					RectangleF lBBox = PDFRectangle.ArrayToRectangleF(lBBoxArray);
					PointF[] lPts = PDFRectangle.RectangleFToPointFArray(lBBox);
					Matrix lMatrix = pFormObject.Matrix.Clone();
					lMatrix.Scale(pUserUnit, pUserUnit);
					GraphicUtil.TransformPoints(lMatrix, lPts);
					m_rClippy = GraphicUtil.FindBoundingBoxPoints(lPts);
				}
				AColorSpace lDefaultStrockCS = null;
				AColorSpace lDefaultFillCS = null;
				// The default stroke and fill colour spaces are passed by reference to
				// InitializeFromGroup and then on to ParseCleanseData.
				InitializeFromGroup(pFormObject, ref lDefaultStrockCS, ref lDefaultFillCS);
				m_iStackCount = 0;
				m_bCmdAtLevelZero = false;
				m_oParseCmdItemList = new List<ParseCommandItem>();
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
				return m_bProcessCleanseData = ParseCleanseData(lDefaultStrockCS, lDefaultFillCS);
			}
			finally
			{
				PDFUtil.Report.TimerEnd("Cleanse.ParseDataForm");
			}
		}

		/// <summary>
		/// Returns false when there is no stream, the stream fails to load, a parse has already
		/// completed or the user cancels. Otherwise it loops until m_bParseComplete is set, which
		/// this loop never does itself, and then returns true. Operands go into a 64-slot buffer,
		/// and each recognised operator becomes an item built from them.
		/// </summary>
		protected virtual bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
		{
			if (HasDataStream() && DataStreamLoad())
			{
				int lTokenCount = 0;
				Stack<ParseCommandItem> lParseGSStack = new Stack<ParseCommandItem>(64);
				int lParamIndex = 0;
				PDFBlock[] lParameters = BuildBlockDataArray(64);

				// This check comes after the load, so an early exit releases the stream that was
				// just loaded.
				if (m_bParseComplete || m_bCancelParseUser)
				{
					DataStreamRelease();
					return false;
				}

				try
				{
					PDFUtil.Report.TimerStart("Cleanse.ParseData");
					ProgressInitalize(m_iProgressID);
					while (true)
					{
						// lTokenCount counts operators only. So this fires on every pass while
						// that count is a multiple of 100, including for every operand token
						// before the first operator.
						if ((lTokenCount % 100) == 0)
						{
							ProgressUpdateLoad(true);
						}
						if (m_bParseComplete)
						{
							break;
						}
						if (m_bCancelParseUser)
						{
							return false;
						}
						// A null token is skipped without ending the loop.
						PDFBlock lBlock = GetToken();
						if (lBlock != null)
						{
							// Tokens of one to three bytes may be operators. Longer tokens, and
							// short ones that match no case, are buffered as operands.
							int lInt = lBlock.Count;
							if (lInt != 0)
							{
								if (lInt <= 3)
								{
									try
									{
										// ToIntBin4 packs the token bytes into an int, and each
										// case key is the value for the operator named in its
										// comment.
										switch (lBlock.ToIntBin4())
										{
											case 119: AddCmdItem(119, lParamIndex, 1, lParameters); break;	// w
											case 74: AddCmdItem(74, lParamIndex, 1, lParameters); break;	// J
											case 106: AddCmdItem(106, lParamIndex, 1, lParameters); break;	// j
											case 77: AddCmdItem(77, lParamIndex, 1, lParameters); break;	// M
											case 100: AddCmdItem(100, lParamIndex, 2, lParameters); break;	// d

											case 29289: AddCmdItem(29289, lParamIndex, 1, lParameters); break; 	// ri
											case 105: AddCmdItem(105, lParamIndex, 1, lParameters); break;	// i
											case 26483: AddCmdItem(26483, lParamIndex, 1, lParameters); break;	// gs

											// q and Q get no operands. A Q with no open q is
											// reported and left out of the list, so the output
											// never pops more than it pushed.
											case 113: // q
												lParseGSStack.Push(AddCmdItem(113));
												m_iStackCount++;
												break;
											case 81: // Q
												if (m_iStackCount > 0)
												{
													m_iStackCount--;
													AddCmdItem(81);
												}
												else
												{
													PDFUtil.Report.MsgSilent("ParseCleanseGraphicsStack", "Missmatch push pop");
												}
												break;

											case 25453: AddCmdItem(25453, lParamIndex, 6, lParameters); break; // cm
											// Path-construction operators go to the side list
											// until a painting or clipping operator takes them.
											case 109: AddSubCmdItem(109, lParamIndex, 2, lParameters); break; // m
											case 108: AddSubCmdItem(108, lParamIndex, 2, lParameters); break; // l
											case 99: AddSubCmdItem(99, lParamIndex, 6, lParameters); break; // c

											case 118: AddSubCmdItem(118, lParamIndex, 4, lParameters); break; // v
											case 121: AddSubCmdItem(121, lParamIndex, 4, lParameters); break; // y
											case 104: AddSubCmdItem(104); break; // h
											case 29285: AddSubCmdItem(29285, lParamIndex, 4, lParameters); break; // re

											case 83: // S
												AddCmdItem(83, true);
												break;

											case 115:	// s
												AddCmdItem(115, true);
												break;

											// F is stored as f.
											case 70:	// F
											case 102:	// f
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

											case 87: // W
												AddCmdItem(87, true);
												break;

											case 22314: // W*
												AddCmdItem(22314, true);
												break;

											case 16980: // BT
												AddCmdItem(16980);
												break;

											case 17748: // ET
												AddCmdItem(17748);
												break;

											case 21603: // Tc
											case 21623: // Tw
											case 21626: // Tz
											case 21580: // TL
											case 21618: // Tr
											case 21619: // Ts
												AddCmdItem(lBlock.ToIntBin4(), lParamIndex, 1, lParameters);
												break;

											case 21606: // Tf
											case 21572: // TD
											case 21604: // Td
												AddCmdItem(lBlock.ToIntBin4(), lParamIndex, 2, lParameters);
												break;

											case 21546: // T*
												AddCmdItem(21546);
												break;

											case 21613: // Tm
												AddCmdItem(21613, lParamIndex, 6, lParameters);
												break;

											case 34: // "
												AddCmdItem(34, lParamIndex, 3, lParameters);
												break;
											case 39: // '
												AddCmdItem(39, lParamIndex, 1, lParameters);
												break;

											case 21610: // Tj
												AddCmdItem(21610, lParamIndex, 1, lParameters);
												break;
											case 21578: // TJ
												// TJ is recorded only when at least one operand is
												// buffered; otherwise the token adds nothing to the
												// list.
												if ((lParamIndex >= 1) && (lParamIndex <= lParameters.Length))
													AddCmdItem(21578, lParamIndex, 1, lParameters);
												break;

											case 25648: // d0
												AddCmdItem(25648, lParamIndex, 2, lParameters);
												break;
											case 25649: // d1
												AddCmdItem(25649, lParamIndex, 6, lParameters);
												break;

											case 17235: // CS
												AddCmdItem(17235, lParamIndex, 1, lParameters);
												break;
											case 25459: // cs
												AddCmdItem(25459, lParamIndex, 1, lParameters);
												break;

											// SC and SCN take a variable number of operands, so
											// the number of buffered operands is passed as the
											// count.
											case 21315: // SC
											case 5456718: // SCN
												AddCmdItem(lBlock.ToIntBin4(), lParamIndex, lParamIndex, lParameters);
												break;

											case 29539: // sc
											case 7562094: // scn
												AddCmdItem(lBlock.ToIntBin4(), lParamIndex, lParamIndex, lParameters);
												break;

											case 71: // G
												AddCmdItem(71, lParamIndex, 1, lParameters);
												break;
											case 103: // g
												AddCmdItem(103, lParamIndex, 1, lParameters);
												break;
											case 21063: // RG
												AddCmdItem(21063, lParamIndex, 3, lParameters);
												break;
											case 29287: // rg
												AddCmdItem(29287, lParamIndex, 3, lParameters);
												break;
											case 75: // K
												AddCmdItem(75, lParamIndex, 4, lParameters);
												break;
											case 107: // k
												AddCmdItem(107, lParamIndex, 4, lParameters);
												break;

											// The inline image is read by GetInlineImage and added
											// directly with an identity matrix.
											case 16969: // BI
												{
													PDFInlineImage lPDFInlineImage = GetInlineImage();
													ParseCommandItemInLine lParseCmdItem = new ParseCommandItemInLine(lPDFInlineImage, new Matrix(), null);
													m_oParseCmdItemList.Add(lParseCmdItem);
													break;
												}

											case 17519: // Do
												AddCmdItem(17519, lParamIndex, 1, lParameters);
												break;
											case 19792: // MP
												AddCmdItem(19792, lParamIndex, 1, lParameters);
												break;
											case 17488: // DP
												AddCmdItem(17488, lParamIndex, 2, lParameters);
												break;
											case 16984: // BX
												AddCmdItem(16984);
												break;
											case 17752: // EX
												AddCmdItem(17752);
												break;
											case 29544: // sh
												AddCmdItem(29544, lParamIndex, 1, lParameters);
												break;
											case 4345155: // BMC
												AddCmdItem(4345155, lParamIndex, 1, lParameters);
												break;
											case 4342851: // BDC
												AddCmdItem(4342851, lParamIndex, 2, lParameters);
												break;
											case 4541763: // EMC
												AddCmdItem(4541763);
												break;

											// The continue skips the operand reset and the
											// operator counting below, so the buffered operand is
											// kept for the next operator.
											default:
												lParamIndex = AddParameter(lParameters, lParamIndex, lBlock);
												continue;
										}
										// Operands belong only to the operator that follows them,
										// so the buffer starts over.
										lParamIndex = 0;
									}
									catch (Exception ex)
									{
										PDFUtil.Report.Err(ex);
									}
									// From the second operator on, any operator other than Q at
									// depth zero marks content outside q...Q. A q has already
									// raised the depth when this runs, so it never counts. For q w
									// Q the flag stays false; for q w Q w it becomes true.
									lTokenCount++;
									if (lTokenCount > 1)
									{
										if (m_iStackCount == 0)
										{
											if (!m_bCmdAtLevelZero)
											{
												if (lBlock.ToIntBin4() != 81)
													m_bCmdAtLevelZero = true;
											}
										}
									}
								}
								else
								{
									lParamIndex = AddParameter(lParameters, lParamIndex, lBlock);
									continue;
								}
							}
						}
					}
				}
				finally
				{
					// The stream is released on every exit, including cancel and exceptions.
					DataStreamRelease();
					lParameters = null;
					PDFUtil.Report.TimerEnd("Cleanse.ParseData");
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Keeps the most recent operands when there are more than the buffer holds. A full buffer
		/// shifts left by one and drops the oldest. With 64 slots and index 64, slots 1..63 move to
		/// 0..62, the new operand goes into slot 63, and 64 is returned again.
		/// </summary>
		private static int AddParameter(PDFBlock[] pParameters, int pParamIndex, PDFBlock pBlock)
		{
			if (pParamIndex >= pParameters.Length)
			{
				Array.Copy(pParameters, 1, pParameters, 0, pParameters.Length - 1);
				pParamIndex = pParameters.Length - 1;
			}
			pParameters[pParamIndex] = pBlock;
			return pParamIndex + 1;
		}

		/// <summary>
		/// The base does nothing and reports success, so RunProcess saves the list as it was
		/// parsed.
		/// </summary>
		protected internal virtual bool CleanseData()
		{
			return true;
		}

		/// <summary>
		/// Closes each q still open with a Q. It then wraps the list in q...Q unless the list
		/// already starts with q, ends with Q and had no operator at depth zero. Returns true when
		/// anything was added.
		/// </summary>
		protected bool CleanseDataGSCorrection()
		{
			bool lAddedCmd = false;
			while (m_iStackCount > 0)
			{
				m_iStackCount--;
				AddCmdItem(81); // Q
				lAddedCmd = true;
			}
			if (m_oParseCmdItemList.Count > 0)
			{
				// Example: q A Q q B Q is left alone, because the second q is parsed at depth one
				// and the flag stays false. w q A Q is wrapped because it does not start with q.
				if (m_bCmdAtLevelZero || (m_oParseCmdItemList[0].Command != 113) || (m_oParseCmdItemList[m_oParseCmdItemList.Count - 1].Command != 81))
				{
					// The first item is replaced by an insert item holding q and the old first
					// item, so no entries shift and the list order stays the same.
					m_oParseCmdItemList[0] = new ParseCommandItemInsertCmds(new ParseCommandItem[] {
						new ParseCommandItem(113),	// q
						m_oParseCmdItemList[0]
						});
					m_oParseCmdItemList.Add(new ParseCommandItem(81));	// Q
					lAddedCmd = true;
				}
			}
			if (!lAddedCmd)
				return false;
			return true;
		}

		/// <summary>
		/// A new processor is made for each call, so marked-content state never carries over
		/// between calls.
		/// </summary>
		protected bool CleanseDataOptionalContent()
		{
			CleanseDataOptionalContentProcessor lCleanseDataOptionalContentProcessor = new CleanseDataOptionalContentProcessor();
			return lCleanseDataOptionalContentProcessor.Process(m_oParseCmdItemList);
		}

		#region General GS Cleanup Methods

		/// <summary>
		/// Called at a Q whose block painted nothing. It walks backward from the Q and marks every
		/// not-yet-dropped item droppable, except BDC, BMC and EMC. At the matching q, which is
		/// marked too, it returns true. Items already dropped, such as emptied inner blocks, are
		/// passed over. gs, CS and cs items are passed to pResCounter.AddUsage. A true from a
		/// nested insert item ends the walk.
		/// </summary>
		private bool RemoveGeneralGSUnused(List<ParseCommandItem> pParseCmdList, int pRemoveIndex, ResourceCounter pResCounter)
		{
			while (pRemoveIndex >= 0)
			{
				ParseCommandItem lParseCmd = pParseCmdList[pRemoveIndex];
				pRemoveIndex--;
				if (lParseCmd is ParseCommandItemInsertCmds)
				{
					if (RemoveGeneralGSUnused(lParseCmd.SubCommands, lParseCmd.SubCommands.Count - 1, pResCounter))
					{
						return true;
					}
				}
				else
				{
					if (!lParseCmd.Droppable)
					{
						switch (lParseCmd.Command) // Cmd ID
						{
							case 4342851: // BDC
							case 4345155: // BMC
							case 4541763: // EMC
								break;
							default:
								lParseCmd.Droppable = true;
								break;
						}
						switch (lParseCmd.Command) // Cmd ID
						{
							case 113: // q
								return true;
							case 26483: // gs
								pResCounter.AddUsage(lParseCmd, "ExtGState");
								break;
							case 17235: // CS
							case 25459: // cs
								pResCounter.AddUsage(lParseCmd, "ColorSpace");
								break;
							default:
								break;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Walks backward from the top-level ET of a text object that showed no text, and stops at
		/// its BT. T*, TD, Td, Tm and TJ are always marked droppable. BT and ET are dropped only
		/// when pHasTextCmds is false, so an object that set Tf, Tc and the like keeps its BT, its
		/// ET and those setters.
		/// </summary>
		private bool TakeAction(List<ParseCommandItem> pParseCmdList, int pRemoveIndex, bool pHasTextCmds)
		{
			while (pRemoveIndex >= 0)
			{
				ParseCommandItem lParseCmd = pParseCmdList[pRemoveIndex];
				pRemoveIndex--;
				if (lParseCmd is ParseCommandItemInsertCmds)
				{
					if (TakeAction(lParseCmd.SubCommands, lParseCmd.SubCommands.Count - 1, pHasTextCmds))
					{
						return true;
					}
				}
				else
				{
					if (!lParseCmd.Droppable)
					{
						switch (lParseCmd.Command) // Cmd ID
						{
							case 16980: // BT
								if (!pHasTextCmds)
								{
									lParseCmd.Droppable = true;
								}
								return true;
							case 17748: // ET
								if (pHasTextCmds)
								{
									continue;
								}
								lParseCmd.Droppable = true;
								break;
							case 21546: // T*
							case 21572: // TD
							case 21604: // Td
							case 21613: // Tm
								lParseCmd.Droppable = true;
								break;
							// Callers only get here when the TJ items in range show no glyphs,
							// such as a TJ whose array holds a single number.
							case 21578: // TJ
								lParseCmd.Droppable = true;
								break;
							default:
								continue;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// First pass of the general-state cleanup, in stream order. pCleanseCleanup remembers the
		/// last unused setter for each operator, so a second setter of the same kind marks the
		/// first droppable. q, Q, cm, Tr, clipping and most painting operators make it forget them.
		/// pStackCount counts painting operators in the current q block, and pStackSave holds the
		/// outer counts. Returns the index of the last painting or clipping item in this list, or
		/// -1.
		/// </summary>
		private int RemoveGeneralGS(List<ParseCommandItem> pParseCmdList, ResourceCounter pResCounter, Stack<int> pStackSave, CleanseCleanup pCleanseCleanup, PDFContentLastGS pLastGS, ref int pStackCount)
		{
			int lGSFailIndex = -1;
			int lCount = pParseCmdList.Count;
			for (int lIdx = 0; lIdx < lCount; lIdx++)
			{
				ParseCommandItem lParseCmd = pParseCmdList[lIdx];
				if (lParseCmd is ParseCommandItemInsertCmds)
				{
					if (RemoveGeneralGS(lParseCmd.SubCommands, pResCounter, pStackSave, pCleanseCleanup, pLastGS, ref pStackCount) >= 0)
					{
						lGSFailIndex = lIdx;
					}
				}
				else
				{
					if (!lParseCmd.Droppable)
					{
						switch (lParseCmd.Command) // Cmd ID
						{
							case 74: // J
							case 77: // M
							case 100: // d
							case 105: // i
							case 106: // j
							case 119: // w
							case 29289: // ri
								// An explicit line or intent setter overrides what a general gs
								// set. So the last gs is forgotten, and a later gs with the same
								// key is not skipped as a repeat.
								if ((pLastGS != null) && pLastGS.HasGeneralGS)
								{
									pLastGS = null;
								}
								pCleanseCleanup.Set(lParseCmd);
								break;
							case 26483: // gs
								// A gs whose AddUsage result is null, or equals the last gs key,
								// is skipped. A gs whose ExtGState sets line, dash or intent keys
								// clears the pending setters, so no setter before it is dropped
								// because of one after it.
								string lNewGS = pResCounter.AddUsage(lParseCmd, "ExtGState", pLastGS == null ? null : pLastGS.GSResKey);
								if ((lNewGS == null) || ((pLastGS != null) && (lNewGS == pLastGS.GSResKey)))
								{
									continue;
								}
								pLastGS = new PDFContentLastGS(m_oDoc, m_oDocObject, lNewGS);
								if (!pLastGS.HasGeneralGS)
								{
									continue;
								}
								pCleanseCleanup.Clear();
								continue;
							// A new block starts with a zero paint count. The outer count is saved
							// here and added back at the matching Q.
							case 113: // q
								pLastGS = null;
								pStackSave.Push(pStackCount);
								pStackCount = 0;
								pCleanseCleanup.Clear();
								break;
							// Example: in q q Q f Q, the inner q Q block is dropped because its
							// count is zero. The outer block is kept because its count is one
							// after f. Adding the popped count carries inner paint counts outward,
							// so an outer block with painting inside nested blocks is kept.
							case 81: // Q
								if (pStackSave.Count > 0)
								{
									if (pStackCount == 0)
									{
										RemoveGeneralGSUnused(pParseCmdList, lIdx, pResCounter);
									}
									pStackCount += pStackSave.Pop();
								}
								pLastGS = null;
								pCleanseCleanup.Clear();
								break;
							case 25453: // cm
							case 21618: // Tr
								pLastGS = null;
								pCleanseCleanup.Clear();
								break;
							case 21580: // TL
							case 21603: // Tc
							case 21606: // Tf
							case 21619: // Ts
							case 21623: // Tw
							case 21626: // Tz
								pLastGS = null;
								pCleanseCleanup.Set(lParseCmd);
								break;
							case 21546: // T*
							case 21572: // TD
							case 21604: // Td
							case 21613: // Tm
								pCleanseCleanup.Clear();
								break;
							case 17235: // CS
							case 25459: // cs
								pResCounter.AddUsage(lParseCmd, "ColorSpace", null);
								pCleanseCleanup.Set(lParseCmd);
								break;
							// Stroke colour operators share key -1 and fill colour operators share
							// key -2. So a later colour replaces an earlier one from any operator
							// in the same group: 0.5 G followed by 1 0 0 RG marks the G droppable.
							case 71: // G
							case 75: // K
							case 21063: // RG
							case 21315: // SC
							case 5456718: // SCN
								pCleanseCleanup.Set(-1, lParseCmd);
								break;
							case 103: // g
							case 107: // k
							case 29287: // rg
							case 29539: // sc
							case 7562094: // scn
								pCleanseCleanup.Set(-2, lParseCmd);
								break;
							case 16969: // BI
								if (lParseCmd is ParseCommandItemInLine)
								{
									PDFName lPDFName = (lParseCmd as ParseCommandItemInLine).PDFInlineImage.ToReferenceObject() as PDFName;
									if (lPDFName != null)
									{
										pResCounter.AddUsage(lPDFName, "ColorSpace", null);
									}
								}
								// Inline images and shadings paint, so they also end the range where
								// trailing state can be dropped.
								pStackCount++;
								lGSFailIndex = lIdx;
								break;
							case 29544: // sh
								pResCounter.AddUsage(lParseCmd, "Shading", null);
								pStackCount++;
								lGSFailIndex = lIdx;
								break;
							case 34: // "
							case 39: // '
							case 21578: // TJ
							case 21610: // Tj
							case 17519: // Do
							case 66: // B
							case 70: // F
							case 83: // S
							case 98: // b
							case 102: // f
							case 115: // s
							case 16938: // B*
							case 25130: // b*
							case 26154: // f*
								pStackCount++;
								lGSFailIndex = lIdx;
								pCleanseCleanup.Clear();
								break;
							// Clipping ends the droppable range like painting does, but does not
							// add to the block's paint count.
							case 87: // W
							case 110: // n
							case 22314: // W*
								lGSFailIndex = lIdx;
								pCleanseCleanup.Clear();
								break;
							default:
								break;
						}
					}
				}
			}
			return lGSFailIndex;
		}

		/// <summary>
		/// Second pass, over the range from the last painting or clipping index to the end. Nothing
		/// after that index paints, so line, text-state and colour setters in the range are marked
		/// droppable, while gs, CS and cs stay and are counted. An index of -1 or 0 leaves the list
		/// unchanged. Nested insert items are called with 0, so this pass does not change them.
		/// </summary>
		private void RemoveGeneralGS(List<ParseCommandItem> pParseCmdList, ResourceCounter pResCounter, int pLastGSIndex)
		{
			if (pLastGSIndex > 0)
			{
				int lCount = pParseCmdList.Count;
				for (int lIdx = pLastGSIndex; lIdx < lCount; lIdx++)
				{
					ParseCommandItem lParseCmd = m_oParseCmdItemList[lIdx];
					if (lParseCmd is ParseCommandItemInsertCmds)
					{
						RemoveGeneralGS(lParseCmd.SubCommands, pResCounter, 0);
					}
					else
					{
						if (!lParseCmd.Droppable)
						{
							switch (lParseCmd.Command) // Cmd ID
							{
								case 74: // J
								case 77: // M
								case 100: // d
								case 105: // i
								case 106: // j
								case 119: // w
								case 29289: // ri
									lParseCmd.Droppable = true;
									break;
								case 26483: // gs
									pResCounter.AddUsage(lParseCmd, "ExtGState");
									break;
								case 21580: // TL
								case 21603: // Tc
								case 21606: // Tf
								case 21618: // Tr
								case 21619: // Ts
								case 21623: // Tw
								case 21626: // Tz
									lParseCmd.Droppable = true;
									break;
								case 17235: // CS
									pResCounter.AddUsage(lParseCmd, "ColorSpace");
									break;
								case 71: // G
								case 75: // K
								case 21063: // RG
								case 21315: // SC
								case 5456718: // SCN
									lParseCmd.Droppable = true;
									break;
								case 25459: // cs
									pResCounter.AddUsage(lParseCmd, "ColorSpace");
									break;
								case 103: // g
								case 107: // k
								case 29287: // rg
								case 29539: // sc
								case 7562094: // scn
									lParseCmd.Droppable = true;
									break;
								default:
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs both RemoveGeneralGS passes over the whole list with a fresh ResourceCounter, which
		/// first absorbs the counters of the sub-form cleansers. Those cleansers need to have run
		/// this method already for their counters to be built. The counter is disposed, and the
		/// pointer manager completed, even if a pass throws.
		/// </summary>
		public void CleanseDataGeneralGSCleanup()
		{
			m_oResCounter = new ResourceCounter(m_oDoc, m_oDocObject, m_oResourcePtrManager);
			try
			{
				// Sum up sub form refs to xObject refs
				if (m_oPDFContentCleanseSubForms != null)
				{
					foreach (PDFContentCleanseBase pPDFContentCleanseBase in m_oPDFContentCleanseSubForms)
					{
						m_oResCounter.MergeSubResCounter(pPDFContentCleanseBase.m_oResCounter);
					}
				}
				{
					Stack<int> lStackSave = new Stack<int>();
					CleanseCleanup lCleanseCleanup = new CleanseCleanup();
					int lStackCount = 0;
					int lLastGSIndex = RemoveGeneralGS(m_oParseCmdItemList, m_oResCounter, lStackSave, lCleanseCleanup, null, ref lStackCount);
					RemoveGeneralGS(m_oParseCmdItemList, m_oResCounter, lLastGSIndex);
				}
			}
			finally
			{
				m_oResCounter.Dispose();
				m_oResourcePtrManager.Completed();
			}
		}

		/// <summary>
		/// First text pass. It tracks BT nesting and, at each top-level ET, calls TakeAction when
		/// the object showed no text. q, Q, a nested BT, Tj, ', " and any TJ except a single-number
		/// one count as text; text-state setters only set pHasTextCmds. Returns the index of the
		/// last text-showing or Do item in this list, or -1, for RemoveTextStateUnused.
		/// </summary>
		private int CanRemoveTextBeginEnd(List<ParseCommandItem> pParseCmdList, ref bool pHasText, ref bool pHasTextCmds, ref int pNestingLevel)
		{
			int lInvalidAction = -1;
			int lCount = pParseCmdList.Count;
			for (int lIdx = 0; lIdx < lCount; lIdx++)
			{
				ParseCommandItem lParseCmd = pParseCmdList[lIdx];
				if (lParseCmd is ParseCommandItemInsertCmds)
				{
					if (CanRemoveTextBeginEnd(lParseCmd.SubCommands, ref pHasText, ref pHasTextCmds, ref pNestingLevel) >= 0)
					{
						lInvalidAction = lIdx;
					}
				}
				else
				{
					if (!lParseCmd.Droppable)
					{
						switch (lParseCmd.Command) // Cmd ID
						{
							case 113: // q
							case 81: // Q
								pHasText = true;
								break;
							case 16980: // BT
								pNestingLevel++;
								if (pNestingLevel == 1)
								{
									pHasText = false;
									pHasTextCmds = false;
								}
								else
								{
									pHasText = true;
								}
								break;
							case 17748: // ET
								pNestingLevel--;
								if (pNestingLevel != 0)
								{
									break;
								}
								if (!pHasText)
								{
									TakeAction(pParseCmdList, lIdx, pHasTextCmds);
								}
								pHasText = false;
								pHasTextCmds = false;
								break;
							case 21580: // TL
							case 21603: // Tc
							case 21606: // Tf
							case 21618: // Tr
							case 21619: // Ts
							case 21623: // Tw
							case 21626: // Tz
								pHasTextCmds = true;
								break;
							case 21578: // TJ
								{
									PDFBlock lBlock = lParseCmd.GetParameter(0);
									if (lBlock != null)
									{
										PDFArray lPDFArray = PDFObject.ParseData(lBlock) as PDFArray;
										// A TJ array holding one number only moves the text
										// position and shows no glyphs, so [ -250 ] TJ does not
										// count as text.
										if ((lPDFArray != null) && (lPDFArray.Length == 1) && (lPDFArray[0] is PDFNumber))
										{
											break;
										}
									}
									pHasText = true;
									lInvalidAction = lIdx;
									break;
								}
							case 34: // "
							case 39: // '
							case 21610: // Tj
								lInvalidAction = lIdx;
								pHasText = true;
								break;
							case 17519: // Do
								lInvalidAction = lIdx;
								break;
							default:
								break;
						}
					}
				}
			}
			return lInvalidAction;
		}

		/// <summary>
		/// Drops redundant text-state setters. After pLastIndex nothing shows text, so every setter
		/// there is dropped. Before it, a setter replaces the pending one of the same operator, and
		/// q, Q and text-showing operators make it forget the pending ones. A nested insert item
		/// gets -1 when it lies after pLastIndex, so all its setters are dropped; otherwise it gets
		/// int.MaxValue, so none are dropped by position.
		/// </summary>
		private void RemoveTextStateUnused(List<ParseCommandItem> pParseCmdList, CleanseCleanup pCleanseCleanup, int pLastIndex)
		{
			int lCount = pParseCmdList.Count;
			for (int lIdx = 0; lIdx < lCount; lIdx++)
			{
				ParseCommandItem lParseCmd = pParseCmdList[lIdx];
				if (lParseCmd is ParseCommandItemInsertCmds)
				{
					RemoveTextStateUnused(lParseCmd.SubCommands, pCleanseCleanup, lIdx > pLastIndex ? -1 : int.MaxValue);
				}
				else
				{
					if (!lParseCmd.Droppable)
					{
						switch (lParseCmd.Command) // Cmd ID
						{
							case 113: // q
							case 81: // Q
								pCleanseCleanup.Clear();
								break;
							case 34: // "
							case 39: // '
							case 21578: // TJ
							case 21610: // Tj
								pCleanseCleanup.Clear();
								break;
							case 21546: // T*
								// T* moves by the leading that TL sets. So the pending TL is
								// forgotten, and a later TL will not drop it.
								pCleanseCleanup.Remove(21580); // TL
								break;
							case 21580: // TL
							case 21603: // Tc
							case 21606: // Tf
							case 21618: // Tr
							case 21619: // Ts
							case 21623: // Tw
							case 21626: // Tz
								if (lIdx > pLastIndex)
								{
									lParseCmd.Droppable = true;
									break;
								}
								pCleanseCleanup.Set(lParseCmd);
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Third text pass, run after the others have dropped items. A BT followed by an ET with no
		/// non-dropped text operator, q or Q between them is removed through TakeAction. Operators
		/// outside the listed cases, such as colour or line setters, do not count as content, so BT
		/// 1 0 0 rg ET loses its BT and ET but keeps the rg.
		/// </summary>
		private void CanRemoveTextBeginEnd(List<ParseCommandItem> pParseCmdList, ref bool pEmptyText)
		{
			int lCount = pParseCmdList.Count;
			for (int lIdx = 0; lIdx < lCount; lIdx++)
			{
				ParseCommandItem lParseCmd = pParseCmdList[lIdx];
				if (lParseCmd is ParseCommandItemInsertCmds)
				{
					CanRemoveTextBeginEnd(lParseCmd.SubCommands, ref pEmptyText);
				}
				else
				{
					if (!lParseCmd.Droppable)
					{
						switch (lParseCmd.Command) // Cmd ID
						{
							case 16980: // BT
								pEmptyText = true;
								break;
							case 17748: // ET
								if (pEmptyText)
								{
									TakeAction(pParseCmdList, lIdx, false);
								}
								break;
							case 113: // q
							case 81: // Q
							case 34: // "
							case 39: // '
							case 21578: // TJ
							case 21610: // Tj
							case 21546: // T*
							case 21572: // TD
							case 21604: // Td
							case 21613: // Tm
							case 21580: // TL
							case 21603: // Tc
							case 21606: // Tf
							case 21618: // Tr
							case 21619: // Ts
							case 21623: // Tw
							case 21626: // Tz
								pEmptyText = false;
								break;
							default:
								break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The order matters. The first pass finds the last text-showing index that the second pass
		/// needs, and the second pass may empty text objects that only the third pass then removes.
		/// </summary>
		public void CleanseDataTextCleanup()
		{
			bool lHasText = false;
			bool lHasTextCmds = false;
			int lNestingLevel = 0;
			int lInvalidAction = -1;
			lInvalidAction = CanRemoveTextBeginEnd(m_oParseCmdItemList, ref lHasText, ref lHasTextCmds, ref lNestingLevel);

			CleanseCleanup lCleanseCleanup = new CleanseCleanup();
			RemoveTextStateUnused(m_oParseCmdItemList, lCleanseCleanup, lInvalidAction);
			bool lEmptyText = false;
			CanRemoveTextBeginEnd(m_oParseCmdItemList, ref lEmptyText);
		}

		#endregion General GS Cleanup Methods

		/// <summary>
		/// Only top-level items are checked; droppable items inside insert items are not seen. Null
		/// entries are skipped.
		/// </summary>
		protected bool CheckDroppedCmds(List<ParseCommandItem> pParseCmdItemList)
		{
			int lCount = pParseCmdItemList.Count;
			ParseCommandItem lParseCmd = null;
			for (int lIdx = 0; lIdx < lCount; lIdx++)
			{
				lParseCmd = pParseCmdItemList[lIdx];
				if ((lParseCmd != null) && lParseCmd.Droppable)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Writes every item in list order through its own WriteData and saves the result as the
		/// new stream. A successful save sets m_bRequiresPageReload. Exceptions propagate, and
		/// RunProcess and RunProcessEnd catch them.
		/// </summary>
		protected internal virtual bool SaveData()
		{
			MemoryStream lMemoryStream = null;
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.SaveData");
				lMemoryStream = new MemoryStream();
				foreach (ParseCommandItem lParseCmd in m_oParseCmdItemList)
				{
					lParseCmd.WriteData(lMemoryStream);
				}
				if (DataStreamSave(lMemoryStream))
				{
					m_bRequiresPageReload = true;
					return true;
				}
			}
			finally
			{
				lMemoryStream = null;
				PDFUtil.Report.TimerEnd("Cleanse.SaveData");
			}
			return false;
		}

		internal class CleanseDataOptionalContentProcessor
		{
			/// <summary>
			/// Stays true only while no other non-dropped operator has appeared since the open BDC
			/// or BMC.
			/// </summary>
			private bool lOC_ContentFlag;
			private ParseCommandItem lOC_DrawState;
			/// <summary>
			/// Outer open markers and their flags, pushed when a marker opens inside another one.
			/// </summary>
			private Stack<ParseCommandItem> lOC_DrawStateStack;
			private Stack<bool> lOC_ContentFlagStack;

			internal CleanseDataOptionalContentProcessor()
			{
				lOC_ContentFlag = false;
				lOC_DrawState = null;
				lOC_DrawStateStack = new Stack<ParseCommandItem>();
				lOC_ContentFlagStack = new Stack<bool>();
			}

			/// <summary>
			/// Walks the items in order, sharing one state across nested insert items, and always
			/// returns true. Items that are already dropped are ignored, so they neither reset the
			/// flag nor close a marker.
			/// </summary>
			internal bool Process(List<ParseCommandItem> pParseCmdItemList)
			{
				int lCount = pParseCmdItemList.Count;
				for (int lIdx = 0; lIdx < lCount; lIdx++)
				{
					ParseCommandItem lParseCmd = pParseCmdItemList[lIdx];
					if (!lParseCmd.Droppable)
					{
						if (lParseCmd is ParseCommandItemInsertCmds)
						{
							Process(lParseCmd.SubCommands);
						}
						else
						{
							switch (lParseCmd.Command)
							{
								case 4342851: // BDC
								case 4345155: // BMC
									if (lOC_DrawState != null)
									{
										lOC_DrawStateStack.Push(lOC_DrawState);
										lOC_ContentFlagStack.Push(lOC_ContentFlag);
									}
									lOC_DrawState = lParseCmd;
									lOC_ContentFlag = true;
									break;
								// An empty section loses both its opener and its EMC, and an EMC
								// with no open marker is dropped alone. The outer marker then
								// resumes, and its flag stays true only if both it and the inner
								// section were empty. For BMC BMC EMC EMC both pairs go; for BMC f
								// BMC EMC EMC only the inner pair goes.
								case 4541763: // EMC
									if (lOC_ContentFlag && (lOC_DrawState != null))
									{
										lOC_DrawState.Droppable = true;
										lParseCmd.Droppable = true;
									}
									else if (lOC_DrawState == null)
									{
										lParseCmd.Droppable = true;
									}
									if (lOC_DrawStateStack.Count > 0)
									{
										lOC_DrawState = lOC_DrawStateStack.Pop();
										lOC_ContentFlag &= lOC_ContentFlagStack.Pop();
									}
									else
									{
										lOC_DrawState = null;
									}
									break;
								default:
									lOC_ContentFlag = false;
									break;
							}
						}
					}
				}
				return true;
			}
		}

		// Used to collect last instance and used to remove older unused

		private class CleanseCleanup
		{
			/// <summary>
			/// Maps an operator, or one of the group keys -1 and -2, to its latest setter that has
			/// not yet been followed by a use.
			/// </summary>
			Dictionary<int, ParseCommandItem> m_oParseCmdList;
			public CleanseCleanup()
			{
				m_oParseCmdList = new Dictionary<int, ParseCommandItem>();
			}
			/// <summary>
			/// Marks the previous setter under the same key droppable and stores the new one. For
			/// example, 1 w followed by 2 w marks the first w droppable.
			/// </summary>
			public void Set(ParseCommandItem pParseCmdItem)
			{
				if (pParseCmdItem != null)
				{
					int lCmd = pParseCmdItem.Command;
					ParseCommandItem lParseCmdOld = null;
					if (m_oParseCmdList.TryGetValue(lCmd, out lParseCmdOld))
					{
						lParseCmdOld.Droppable = true;
					}
					m_oParseCmdList[lCmd] = pParseCmdItem;
				}
			}
			public void Set(int pCmd, ParseCommandItem pParseCmdItem)
			{
				if (pParseCmdItem != null)
				{
					ParseCommandItem lParseCmdOld = null;
					if (m_oParseCmdList.TryGetValue(pCmd, out lParseCmdOld))
					{
						lParseCmdOld.Droppable = true;
					}
					m_oParseCmdList[pCmd] = pParseCmdItem;
				}
			}
			/// <summary>
			/// Forgets the pending setters without dropping them, because an operator that may rely
			/// on them has appeared.
			/// </summary>
			public void Clear()
			{
				m_oParseCmdList.Clear();
			}
			public void Remove(int pCmd)
			{
				m_oParseCmdList.Remove(pCmd);
			}
			/// <summary>
			/// Marks every pending setter droppable.
			/// </summary>
			internal void Dispose()
			{
				foreach (ParseCommandItem lParseCmd in m_oParseCmdList.Values)
				{
					lParseCmd.Droppable = true;
				}
			}
		}

		/// <summary>
		/// Holds an ExtGState resource key and whether its dictionary sets any of LW, LJ, LC, ML, D
		/// or RI: line width, join, cap, miter limit, dash and rendering intent.
		/// </summary>
		private class PDFContentLastGS
		{
			public string GSResKey;
			public bool HasGeneralGS;
			internal PDFContentLastGS(Document pDoc, DocObject pDocObject, string pGSResKey)
			{
				GSResKey = pGSResKey;
				// The dictionary is looked up through the document object's ExtGState resources.
				// If none is found, HasGeneralGS is false.
				PDFDictionary lPDFDict = pDoc.GetRefObj(pDocObject.GetByPath("ExtGState", GSResKey)) as PDFDictionary;
				HasGeneralGS = IsGeneralGS(lPDFDict);
			}

			private bool IsGeneralGS(PDFDictionary pPDFDict)
			{
				return (pPDFDict != null) && (pPDFDict.Contains("LW") || pPDFDict.Contains("LJ") || pPDFDict.Contains("LC") || pPDFDict.Contains("ML") || pPDFDict.Contains("D") || pPDFDict.Contains("RI"));
			}
		}
	}
}
