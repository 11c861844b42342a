/*
 * Parses a PDF content stream into a flat list of command items, runs cleanup passes that mark
 * redundant commands as droppable, and writes the list back as a new stream. ParseCleanseData
 * reads the stream token by token. Operands are buffered until an operator arrives, path
 * construction operators collect in a pending sub-list that the next painting or clipping operator
 * takes over, and q/Q nesting is counted. RunProcess runs parse, CleanseData and SaveData in that
 * order; RunProcessBegin and RunProcessEnd split the same work, so forms drawn by Do can be parsed
 * while their caller is still being cleaned. The cleanup passes share state through the command
 * lists, a ResourceCounter and the nested CleanseCleanup tracker, and they recurse into
 * ParseCommandItemInsertCmds containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System.Threading;

namespace DradeZa.PDFGraphics.Cleanse
{
	/// <summary>
	/// Parent class for all page content process classes
	/// </summary>
	internal class PDFContentCleanseBase
	{
		#region Local Variables

		internal const string resource_XObject = "XObject"; // resource dictionary key read by the redaction pass

		protected Document m_oDoc;
		protected Page m_oPage;
		/// <summary>
		/// The page or form whose content is processed; the Page casts below apply only when it is
		/// a Page.
		/// </summary>
		protected DocObject m_oDocObject;
		/// <summary>
		/// Owns loading, tokenizing and saving of the stream data; every exit path of the run
		/// methods calls DataStreamRelease on it.
		/// </summary>
		protected PDFContentStream m_oContentStream;

		/// <summary>
		/// Clip rectangle given to the constructor; RunProcessBeginForm replaces it with the form's
		/// transformed bounding box.
		/// </summary>
		protected BBRectangleF m_rClippy;

		/// <summary>
		/// Set by the content stream through GetToken when the tokenizer reaches the end of the
		/// data; the parse loop stops on it, and a parse that starts with it already set returns
		/// false.
		/// </summary>
		protected bool m_bParseComplete;

		/// <summary>
		/// Top-level command items in stream order. Each method that starts a parse creates it, and
		/// RunProcess, RunProcessEnd and CancelProcess set it back to null.
		/// </summary>
		protected List<ParseCommandItem> m_oParseCmdItemList;
		/// <summary>
		/// Path construction items (m, l, c, v, y, h, re) waiting for the painting or clipping
		/// operator that ends the path.
		/// </summary>
		protected List<ParseCommandItem> m_oParseCmdItemSubList;
		/// <summary>
		/// Cleansers created for forms drawn by Do; CancelProcess cascades into them and the GS
		/// cleanup merges their resource counts.
		/// </summary>
		protected List<PDFContentCleanseBase> m_oPDFContentCleanseSubForms;

		/// <summary>
		/// Result of the parse in RunProcessBegin or RunProcessBeginForm, read by RunProcessEnd to
		/// decide whether to cleanse and save.
		/// </summary>
		protected bool m_bProcessCleanseData;

		/// <summary>
		/// Number of q operators not yet closed by Q. An unmatched Q is left out of the list, so
		/// this never goes below zero.
		/// </summary>
		protected int m_iStackCount;
		/// <summary>
		/// Set when an operator other than Q leaves the depth at zero after the first operator;
		/// CleanseDataGSCorrection then wraps the stream in a new q/Q pair.
		/// </summary>
		protected bool m_bCmdAtLevelZero;

		protected BBMatrix m_oCurrentMatrix;
		/// <summary>
		/// Handed to path and inline image items; every reset in this class sets it to null.
		/// </summary>
		protected Dependencies.IHitTester m_oHitTester;

		/// <summary>
		/// Set by SaveData after a successful save; the page is then unloaded and told to reload.
		/// </summary>
		protected bool m_bRequiresPageReload;
		protected int m_iProgressID;
		protected IDocumentProgressUpdate m_oProgressUpdate;

		/// <summary>
		/// Form pointers passed in by the caller, or an empty set when none are given.
		/// </summary>
		protected HashSet<PDFXRefPtr> m_oParentFormPtrs;

		/// <summary>
		/// Built anew by each CleanseDataGeneralGSCleanup call; the counters of subform cleansers
		/// are merged into the parent's.
		/// </summary>
		protected ResourceCounter m_oResCounter;
		protected ResourcePtrManager m_oResourcePtrManager;

		/// <summary>
		/// Set when an operator fails inside the parse loop; ParseErrorCheck reports it as
		/// UnhandledException.
		/// </summary>
		private bool m_bUnhandledException;

		/// <summary>
		/// Outcome of ParseErrorCheck. Cancel covers any false parse, including a missing or
		/// unloadable data stream, not only a user cancel.
		/// </summary>
		public enum ParseResult
		{
			OK,
			Cancel,
			UnhandledException,
			NoCommandList,
		}

		/// <summary>
		/// Replaced at the start of RunProcess, RunProcessBegin and ParseErrorCheck, so a cancel
		/// requested before one of those starts has no effect on the new run.
		/// </summary>
		private CancellationTokenSource _cancelSource = new CancellationTokenSource();
		
		#endregion

		/// <summary>
		/// Polled by the parse loop between tokens.
		/// </summary>
		protected bool m_bCancelParseUser => _cancelSource.IsCancellationRequested;

		protected CancellationToken _cancellationToken => _cancelSource.Token;

		/// <summary>
		/// Sets the Cancellation Token Source
		/// </summary>
		public void ResetCancel()
		{
			// A fresh source drops any earlier cancellation, while tokens already taken from the
			// old source stay cancelled.
			_cancelSource = new CancellationTokenSource();
		}
		#region Properties

		public DocObject DocObject { get { return m_oDocObject; } }

		public BBRectangleF ClipRect { get { return m_rClippy; } }

		#endregion

		/// <summary>
		/// Wraps one stream in the list form that the constructor takes.
		/// </summary>
		protected static List<PDFStream> BuildList(PDFStream pPDFStream)
		{
			return new List<PDFStream>() { pPDFStream };
		}

		#region Constructor

		internal PDFContentCleanseBase(DocObject pDocObject, List<PDFStream> pPDFStreamList, BBRectangleF pClipRect, int pProgressId, HashSet<PDFXRefPtr> pParentFormPtrs=null)
		{
			m_oContentStream = new PDFContentStream(pDocObject, pPDFStreamList, true);

			m_oDoc = m_oContentStream.Document;
			m_oPage = m_oContentStream.Page;
			m_oDocObject = pDocObject;

			m_rClippy = pClipRect;

			// The reporter gets CancellationToken.None, so it is not tied to this instance's
			// cancel source.
			m_oProgressUpdate = new DocumentProgressReporter(pDocObject, pProgressId, CancellationToken.None);
			m_oResourcePtrManager = new ResourcePtrManager();
			m_oPDFContentCleanseSubForms = new List<PDFContentCleanseBase>();

			m_iProgressID = pProgressId;
			m_oParentFormPtrs = pParentFormPtrs ?? new HashSet<PDFXRefPtr>();

			// Passes a wrapper around this instance, with the progress id, to the document's
			// Documents collection once the fields above are set.
			m_oDoc.Documents.DoPDFContentCleanseCreate(new PDFContentCleanseWrapper(this), pProgressId);
		}
		#endregion

		#region Add To Parse Command List
		/// <summary>
		/// Each add helper appends to the top-level list and returns the new item, so a caller can
		/// keep it, as the q case does when it pushes the item.
		/// </summary>
		protected ParseCommandItem AddCmdItem(int pCMD)
		{
			ParseCommandItem ParseCmdItem = new ParseCommandItem(pCMD);
			m_oParseCmdItemList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		protected ParseCommandItem AddCmdItemMatrix(int pCMD, BBMatrix pMatrix)
		{
			ParseCommandItemMatrix ParseCmdItemMatrix = new ParseCommandItemMatrix(pCMD, pMatrix);
			m_oParseCmdItemList.Add(ParseCmdItemMatrix);
			return ParseCmdItemMatrix;
		}

		protected ParseCommandItem AddCmdItem(int pCMD, params string[] pData)
		{
			ParseCommandItem ParseCmdItem = new ParseCommandItem(pCMD, pData);
			m_oParseCmdItemList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		protected ParseCommandItemColor AddCmdItemColor(int pCMD, int pDataIndex, int pCount, PDFBlockStream[] pParams, BBColor pColor)
		{
			ParseCommandItemColor ParseCmdItemColor = new ParseCommandItemColor(pCMD, pDataIndex, pCount, pParams, pColor);
			m_oParseCmdItemList.Add(ParseCmdItemColor);
			return ParseCmdItemColor;
		}

		protected ParseCommandItemShadingColors AddCmdItemShadingColor(int pCMD, int pDataIndex, int pCount, PDFBlockStream[] pParams, BBColor pColor, BBColor pColor2, CSPattern pCSPattern)
		{
			ParseCommandItemShadingColors ParseCmdItemShadingColor = new ParseCommandItemShadingColors(pCMD, pDataIndex, pCount, pParams, pColor, pColor2, pCSPattern);
			m_oParseCmdItemList.Add(ParseCmdItemShadingColor);
			return ParseCmdItemShadingColor;
		}
		protected ParseCommandItemShading AddCmdItemShading(PDFBlockStream pResName, PDFPath pClipPath)
		{
			ParseCommandItemShading ParseCmdItemShading = new ParseCommandItemShading(pResName, pClipPath);
			m_oParseCmdItemList.Add(ParseCmdItemShading);
			return ParseCmdItemShading;
		}

		/// <summary>
		/// With a null or empty operand array, the item is built without operands. Otherwise the
		/// buffer, its fill index and the expected operand count go to the item constructor.
		/// </summary>
		protected ParseCommandItem AddCmdItem(int pCMD, int pDataIndex, int pCount, PDFBlockStream[] pParams)
		{
			ParseCommandItem ParseCmdItem;
			if (pParams != null && pParams.Length > 0)
			{
				ParseCmdItem = new ParseCommandItem(pCMD, pDataIndex, pCount, pParams);

			}
			else
			{
				ParseCmdItem = new ParseCommandItem(pCMD);
			}

			m_oParseCmdItemList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		protected ParseCommandItem AddCmdItemMatrix(int pCMD, BBMatrix pMatrix, int pDataIndex, int pCount, PDFBlockStream[] pParams)
		{
			ParseCommandItem ParseCmdItemMatrix;
			if (pParams != null && pParams.Length > 0)
			{
				ParseCmdItemMatrix = new ParseCommandItemMatrix(pCMD, pMatrix, pDataIndex, pCount, pParams);
			}
			else
			{
				ParseCmdItemMatrix = new ParseCommandItemMatrix(pCMD, pMatrix);
			}

			m_oParseCmdItemList.Add(ParseCmdItemMatrix);
			return ParseCmdItemMatrix;
		}

		/// <summary>
		/// With pCheckSubList true, the pending path items become this item's sub-commands and a
		/// new empty sub-list starts, so each painting or clipping operator owns only the path
		/// built since the previous one. Example: in "0 0 10 10 re W n", W takes the re and n gets
		/// no sub-commands, because the sub-list is empty when n arrives.
		/// </summary>
		protected ParseCommandItem AddCmdItem(int pCMD, bool pCheckSubList)
		{
			ParseCommandItem ParseCmdItem = new ParseCommandItem(pCMD);

			if (pCheckSubList && m_oParseCmdItemSubList != null && m_oParseCmdItemSubList.Count > 0)
			{
				ParseCmdItem.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}

			m_oParseCmdItemList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		/// <summary>
		/// Always takes the pending path, like the overload above with pCheckSubList true.
		/// </summary>
		protected ParseCommandItem AddCmdItemShape(int pCMD, BBRectangleF pBBox)
		{
			ParseCommandItem ParseCmdItem = new ParseCommandItemShape(pCMD, pBBox);

			if (m_oParseCmdItemSubList != null && m_oParseCmdItemSubList.Count > 0)
			{
				ParseCmdItem.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}

			m_oParseCmdItemList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		protected ParseCommandItem AddCmdItemPath(int pCMD, PDFPath pPath, BBMatrix pCM)
		{
			ParseCommandItem ParseCommandItemPath = new ParseCommandItemPath(pCMD, pPath, pCM, m_oHitTester);

			if (m_oParseCmdItemSubList != null && m_oParseCmdItemSubList.Count > 0)
			{
				ParseCommandItemPath.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}

			m_oParseCmdItemList.Add(ParseCommandItemPath);
			return ParseCommandItemPath;
		}

		/// <summary>
		/// The path is built from the pending items before they move into the item, so the sub-list
		/// must not be null here.
		/// </summary>
		protected ParseCommandItem AddCmdItemPath(int pCMD, BBMatrix pCM)
		{
			PDFPath pPath = BuildPDFPath(pCMD, m_oParseCmdItemSubList);

			ParseCommandItem ParseCommandItemPath = new ParseCommandItemPath(pCMD, pPath, pCM, m_oHitTester);

			if (m_oParseCmdItemSubList != null && m_oParseCmdItemSubList.Count > 0)
			{
				ParseCommandItemPath.AddSubCmdList(m_oParseCmdItemSubList);
				m_oParseCmdItemSubList = new List<ParseCommandItem>();
			}

			m_oParseCmdItemList.Add(ParseCommandItemPath);
			return ParseCommandItemPath;
		}

		#endregion

		#region Add To Parse Sub Command List

		/// <summary>
		/// Path construction operators go to the sub-list, not the top-level list, until a painting
		/// or clipping operator claims them.
		/// </summary>
		protected ParseCommandItem AddSubCmdItem(int pCMD)
		{
			ParseCommandItem ParseCmdItem = new ParseCommandItem(pCMD);
			m_oParseCmdItemSubList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		protected ParseCommandItem AddSubCmdItem(int pCMD, int pDataIndex, int pCount, PDFBlockStream[] pParams)
		{
			ParseCommandItem ParseCmdItem;
			if (pParams != null && pParams.Length > 0)
			{
				ParseCmdItem = new ParseCommandItem(pCMD, pDataIndex, pCount, pParams);
			}
			else
			{
				ParseCmdItem = new ParseCommandItem(pCMD);
			}

			m_oParseCmdItemSubList.Add(ParseCmdItem);
			return ParseCmdItem;
		}

		#endregion

		#region Parse Command Build

		/// <summary>
		/// Replays the path items into a PDFPathBuilder and finishes the path according to pCMD.
		/// Operands are read by position: m and l take x y, re takes x y width height, c takes
		/// three point pairs, and v and y take two. A pCMD outside the final switch returns null.
		/// </summary>
		protected PDFPath BuildPDFPath(int pCMD, List<ParseCommandItem> pSubCmdList)
		{
			PDFPathBuilder lBuilder = new PDFPathBuilder();
			// Tracks the current point, so that a line to the same point can be detected.
			BBPointF lastPoint = BBPointF.Empty;
			BBPointF newPoint;

			foreach (ParseCommandItem item in pSubCmdList)
			{
				switch (item.Command)
				{
					case (int)CMDCode.m:
						float lX1 = item.GetParameter(0).ToFloat();
						float lY1 = item.GetParameter(1).ToFloat();
						lBuilder.MoveTo(lX1, lY1);
						lastPoint = new BBPointF(lX1, lY1);
						break;
					case (int)CMDCode.l:
						newPoint.X = item.GetParameter(0).ToFloat();
						newPoint.Y = item.GetParameter(1).ToFloat();
						// Example: after "20 20 l", a second "20 20 l" is emitted as a line to
						// (20, 20.001).
						if(lastPoint == newPoint)
						{
							// if we delete first m command
							// we might end up with two l commands
							// that are the same, Reader doesn't like that
							newPoint.Y += 0.001f;
						}
						lBuilder.LineTo(newPoint);
						lastPoint = newPoint;
						break;
					case (int)CMDCode.c:
						float lY2a = item.GetParameter(5).ToFloat();
						float lX2a = item.GetParameter(4).ToFloat();
						float lY3a = item.GetParameter(3).ToFloat();
						float lX3a = item.GetParameter(2).ToFloat();
						float lY2b = item.GetParameter(1).ToFloat();
						float lX2b = item.GetParameter(0).ToFloat();
						lBuilder.CurveTo(lX2b, lY2b, lX3a, lY3a, lX2a, lY2a);
						// The end point of c, operands 4 and 5, becomes the current point.
						lastPoint = new BBPointF(lX2a, lY2a);
						break;
					case (int)CMDCode.v:
						float lY2c = item.GetParameter(3).ToFloat();
						float lX2c = item.GetParameter(2).ToFloat();
						float lY3c = item.GetParameter(1).ToFloat();
						float lX3c = item.GetParameter(0).ToFloat();
						lBuilder.CurveToV(lX3c, lY3c, lX2c, lY2c);
						// For v the current point becomes its second pair, operands 2 and 3; for y
						// the end point is also operands 2 and 3.
						lastPoint = new BBPointF(lX2c, lY2c);
						break;
					case (int)CMDCode.y:
						float lY3d = item.GetParameter(3).ToFloat();
						float lX3d = item.GetParameter(2).ToFloat();
						float lY2d = item.GetParameter(1).ToFloat();
						float lX2d = item.GetParameter(0).ToFloat();
						lBuilder.CurveToY(lX2d, lY2d, lX3d, lY3d);
						lastPoint = new BBPointF(lX3d, lY3d);
						break;
					case (int)CMDCode.h:
						lBuilder.CloseFigure();
						break;
					case (int)CMDCode.re:
						float lH = item.GetParameter(3).ToFloat();
						float lW = item.GetParameter(2).ToFloat();
						float lY4 = item.GetParameter(1).ToFloat();
						float lX4 = item.GetParameter(0).ToFloat();
						lBuilder.Rectangle(lX4, lY4, lW, lH);
						// In this tracking, re leaves the current point at the rectangle's origin.
						lastPoint = new BBPointF(lX4, lY4);
						break;
				}
			}

			PDFPath lPDFPath = null;

			switch (pCMD)
			{
				case (int)CMDCode.S:
					// s closes the figure before stroking, and only S and s differ here: S
					// strokes the path as it is.
					lPDFPath = lBuilder.Stroke();
					break;
				case (int)CMDCode.s:
					lBuilder.CloseFigure();
					lPDFPath = lBuilder.Stroke();
					break;
				// F and f produce the same nonzero winding fill.
				case (int)CMDCode.F:
				case (int)CMDCode.f:
					lPDFPath = lBuilder.FillWinding();
					break;
				case (int)CMDCode.f_star:
					lPDFPath = lBuilder.FillAlternate();
					break;
				case (int)CMDCode.B:
					lPDFPath = lPDFPath = lBuilder.FillStrokeWinding();
					break;
				case (int)CMDCode.B_star:
					lPDFPath = lBuilder.FillStrokeAlternate();
					break;
				case (int)CMDCode.b:
					lPDFPath = lBuilder.FillStrokeCloseWinding();
					break;
				case (int)CMDCode.b_star:
					lPDFPath = lBuilder.FillStrokeCloseAlternate();
					break;
				// n ends the path without painting; W and W* create clip paths with the winding
				// and the alternate rule.
				case (int)CMDCode.n:
					lPDFPath = lPDFPath = lBuilder.Noop();
					break;
				case (int)CMDCode.W:
					lPDFPath = lBuilder.CreateFillWinding();
					break;
				case (int)CMDCode.W_star:
					lPDFPath = lBuilder.CreateFillAlternate();
					break;
			}

			return lPDFPath;
		}


		#endregion

		#region Parse Helpers

		/// <summary>
		/// Passes m_bParseComplete by reference so the tokenizer can set it at the end of the data.
		/// A token with no data becomes null, and the parse loop then only rechecks the flag.
		/// </summary>
		protected PDFBlockStream GetToken()
		{
			PDFBlock lToken = m_oContentStream.GetToken(ref m_bParseComplete);
			if (lToken.Data == null)
				return null;

			return new PDFBlockStream(lToken);
		}
		#endregion

		#region Process Execution

		/// <summary>
		/// Full single-call run: reset the state, parse, cleanse, save. Returns true only when
		/// SaveData succeeds. A failed step returns false, and so does an exception, which is
		/// reported and not rethrown.
		/// </summary>
		public virtual bool RunProcess(bool pDoUnload = true)
		{
			try
			{
				PDFUtil.Report.TimerStart( "Cleanse.FullProcess" );
				
				_cancelSource = new CancellationTokenSource();

				m_bParseComplete = false;

				m_iStackCount = 0;
				m_bCmdAtLevelZero = false;
				m_bRequiresPageReload = false;

				m_oParseCmdItemList = new List<ParseCommandItem>();
				m_oParseCmdItemSubList = new List<ParseCommandItem>();

				// Page content starts from the identity matrix.
				m_oCurrentMatrix = BBMatrix.Identity;

				m_oHitTester = null;

				if (ParseCleanseData(null, null))
				{
					if (CleanseData())
					{
						return SaveData();
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				// The finally block runs on every path, including a successful return. It releases
				// the stream, resets progress, unloads and reloads the page only when a save
				// happened and pDoUnload is true, and clears both lists.
				m_oContentStream.DataStreamRelease();

				m_oProgressUpdate.ProgressReset();

				if (m_bRequiresPageReload && this.m_oDocObject is Page && pDoUnload)
				{
					((Page)this.m_oDocObject).UnloadPage(true);
					((Page)this.m_oDocObject).OnReloadRequired();
				}

				m_oParseCmdItemList = null;
				m_oParseCmdItemSubList = null;

				PDFUtil.Report.TimerEnd( "Cleanse.FullProcess" );
			}
			return false;
		}

		/// <summary>
		/// First half of a split run. It does the same reset as RunProcess but uses the caller's
		/// matrix. The lists stay populated for RunProcessEnd, and ParseCleanseData releases the
		/// stream data itself.
		/// </summary>
		public virtual bool RunProcessBegin(BBMatrix pCurrentMatrix, bool pResourceCount)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.BeginProcess");
				
				_cancelSource = new CancellationTokenSource();

				m_bParseComplete = false;

				m_iStackCount = 0;
				m_bCmdAtLevelZero = false;
				m_bRequiresPageReload = false;

				m_oParseCmdItemList = new List<ParseCommandItem>();
				m_oParseCmdItemSubList = new List<ParseCommandItem>();

				m_oCurrentMatrix = pCurrentMatrix;

				m_oHitTester = null;

				return m_bProcessCleanseData = ParseCleanseData(null, null);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				PDFUtil.Report.TimerEnd("Cleanse.BeginProcess");
			}
			return false;
		}
		/// <summary>
		/// Second half: cleanses and saves only if the parse in RunProcessBegin or
		/// RunProcessBeginForm succeeded, then tears down as RunProcess does.
		/// </summary>
		public virtual bool RunProcessEnd(bool pResourceCount, bool pDoUnload = true)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.EndProcess");

				if (m_bProcessCleanseData && CleanseData())
				{
					return SaveData();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				m_oContentStream.DataStreamRelease();

				m_oProgressUpdate.ProgressReset();

				if (m_bRequiresPageReload && this.m_oDocObject is Page && pDoUnload)
				{
					((Page)this.m_oDocObject).UnloadPage(true);
					((Page)this.m_oDocObject).OnReloadRequired();
				}

				m_oParseCmdItemList = null;
				m_oParseCmdItemSubList = null;

				PDFUtil.Report.TimerEnd("Cleanse.EndProcess");
			}
			return false;
		}

		/// <summary>
		/// Performs the same page reload as the run methods, for a caller that passed pDoUnload
		/// false and wants it done later.
		/// </summary>
		public void TryPageUnload()
		{
			if (m_bRequiresPageReload && this.m_oDocObject is Page)
			{
				((Page)this.m_oDocObject).UnloadPage(true);
				((Page)this.m_oDocObject).OnReloadRequired();
			}
		}

		/// <summary>
		/// Cancels this instance and every subform cleanser, recursively, then tears down as the
		/// run methods do; both lists are null afterwards.
		/// </summary>
		internal void CancelProcess()
		{
			_cancelSource.Cancel();

			for (int i = 0; i < m_oPDFContentCleanseSubForms.Count; i++)
			{
				m_oPDFContentCleanseSubForms[i].CancelProcess();
			}

			m_oContentStream.DataStreamRelease();

			m_oProgressUpdate.ProgressReset();

			if (m_bRequiresPageReload && this.m_oDocObject is Page)
			{
				((Page)this.m_oDocObject).UnloadPage(true);
				((Page)this.m_oDocObject).OnReloadRequired();
			}

			m_oParseCmdItemList = null;
			m_oParseCmdItemSubList = null;
		}

		/// <summary>
		/// Lets cleansers share one pointer manager. Its count starts here, and
		/// CleanseDataGeneralGSCleanup ends it in its finally block.
		/// </summary>
		internal void SetResourcePtrManager(ResourcePtrManager pResourcePtrManager)
		{
			m_oResourcePtrManager = pResourcePtrManager;
			m_oResourcePtrManager.StartResourceCount();
		}

		#endregion

		#region Sub Form Handling

		/// <summary>
		/// Returns null here, so a Do that draws a form starts no subform parse unless a subclass
		/// supplies a cleanser.
		/// </summary>
		protected virtual PDFContentCleanseBase GetFormCleanse(FormObject formObject)
		{
			return null;
		}

		/// <summary>
		/// Parses a form's content with the form matrix prepended to pCTM. The clip becomes the
		/// bounding box of the BBox corners under the form matrix scaled by pUserUnit; for example,
		/// BBox 0 0 100 50 with an identity matrix and unit 2 gives a clip from (0,0) to (200,100).
		/// It resets neither the cancel source nor m_bParseComplete, and it has no catch, so
		/// exceptions reach the caller.
		/// </summary>
		internal virtual bool RunProcessBeginForm(FormObject pFormObject, BBMatrix pCTM, float pUserUnit)
		{
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.ParseDataForm");

				m_oCurrentMatrix = pCTM.Clone();
				m_oCurrentMatrix.MultiplyPrepend(pFormObject.Matrix);

				PDFArray lBBox = m_oDoc.GetXRefItem(pFormObject.PDFDict["BBox"]) as PDFArray;
				// Without a BBox array, the clip rectangle from the constructor stays.
				if (lBBox != null)
				{
					BBPointF[] lRectArrayF = PDFRectangle.RectangleFToPointFArray(PDFRectangle.ArrayToRectangleF(m_oDoc, lBBox));

					BBMatrix lUserMatrix = pFormObject.Matrix.Clone();
					lUserMatrix.Scale(pUserUnit, pUserUnit);

					GraphicUtil.TransformPoints(lUserMatrix, lRectArrayF);

					m_rClippy = GraphicUtil.FindBoundingBoxPoints(lRectArrayF);
				}

				AColorSpace defaultStrockCS = null;
				AColorSpace defaultFillCS = null;

				// Fills in the default stroke and fill color spaces from the form's group, which
				// are passed on to the parse.
				PDFContentStream.InitializeFromGroup(null, pFormObject, ref defaultStrockCS, ref defaultFillCS);

				m_iStackCount = 0;
				m_bCmdAtLevelZero = false;

				m_oParseCmdItemList = new List<ParseCommandItem>();
				m_oParseCmdItemSubList = new List<ParseCommandItem>();

				return m_bProcessCleanseData = ParseCleanseData(defaultStrockCS, defaultFillCS);
			}
			finally
			{
				PDFUtil.Report.TimerEnd("Cleanse.ParseDataForm");
			}
		}

		/// <summary>
		/// Parses without cleansing or saving, to classify the content. The checks run in order: a
		/// false parse gives Cancel, then a caught operator failure gives UnhandledException, then
		/// an empty list gives NoCommandList. The lists are left populated.
		/// </summary>
		public ParseResult ParseErrorCheck()
		{
			_cancelSource = new CancellationTokenSource();

			m_bParseComplete = false;

			m_iStackCount = 0;
			m_bCmdAtLevelZero = false;
			m_bRequiresPageReload = false;

			m_oParseCmdItemList = new List<ParseCommandItem>();
			m_oParseCmdItemSubList = new List<ParseCommandItem>();

			m_oCurrentMatrix = BBMatrix.Identity;

			m_oHitTester = null;

			m_bUnhandledException = false;

			if (!ParseCleanseData(null, null))
			{
				return ParseResult.Cancel;
			}
			if (this.m_bUnhandledException)
			{
				return ParseResult.UnhandledException;
			}
			if (!m_oParseCmdItemList.Any())
			{
				return ParseResult.NoCommandList;
			}
			return ParseResult.OK;
		}

		#endregion

		#region  Cleanse Parse

		/// <summary>
		/// Main tokenizer loop. A token is buffered as an operand until one decodes to a listed
		/// operator code; that operator takes the buffered operands, and the buffer index returns
		/// to zero. Returns false for no data, a failed load, an already set completion flag or a
		/// user cancel, and true once the completion flag ends the loop; the stream data is
		/// released in every case.
		/// </summary>
		protected virtual bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
		{
			// Grab and build content stream
			if (!m_oContentStream.HasDataStream())
				return false;
			if (!m_oContentStream.DataStreamLoad(_cancelSource.Token))
				return false;

			int lLoopCnt = 0;
			// Each q item is pushed here, while the depth checks use m_iStackCount.
			Stack<ParseCommandItem> lParseCmdStackItem = new Stack<ParseCommandItem>(64);
			int lParseCmdItemIndex = 0;
			// Operand buffer; lParseCmdItemIndex is the number of operands stored since the last
			// operator.
			PDFBlockStream[] lParseCmdItemData = PDFContentStream.BuildBlockDataArray();

			// Content processing will abort when this flags is set
			// through either ceasing the overall process or a critical
			// error
			// Nothing has been changed on the content 
			if (this.m_bParseComplete || this.m_bCancelParseUser)
			{
				m_oContentStream.DataStreamRelease();
				return false;
			}

			try
			{
				PDFUtil.Report.TimerStart("Cleanse.ParseData");

				// Progress is measured as the stream position against the stream length.
				m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);

				while (true)
				{
					// lLoopCnt counts operator tokens, not operands, and is checked before each
					// token.
					if (lLoopCnt % 100 == 0)
					{
						m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
					}

					if (this.m_bParseComplete)
						break;

					if (this.m_bCancelParseUser)
						return false;

					PDFBlockStream lToken = GetToken();
					if (lToken == null)
					{
						// Empty token, the completion flag ends the loop
						continue;
					}

					//Ignore no data commands
					int lTokenCount = lToken.Count;
					// A token with no bytes carries nothing and is skipped.
					if (lTokenCount == 0)
					{
						continue;
					}

					// If Contents passed as whitespace token in
					if (lTokenCount > 3)
					{
						lParseCmdItemData[lParseCmdItemIndex++] = lToken;
						continue;
					}

					try
					{
						// The token's bytes are packed into an int so they can be compared with
						// the CMDCode values.
						int CmdCode = (int)lToken.ToIntBin4();
						switch (CmdCode)
						{
							// Color space selections with no current options
							case (int)CMDCode.w:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.J:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.j:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.M:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.d:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.ri:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.i:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.gs:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;

							// Graphics save/restore
							case (int)CMDCode.q:
								lParseCmdStackItem.Push(AddCmdItem(CmdCode));
								m_iStackCount++;
								break;
							case (int)CMDCode.Q:
								// An unmatched Q is reported and left out of the list, so the
								// output never closes more blocks than it opens.
								if (m_iStackCount > 0)
								{
									m_iStackCount--;
									AddCmdItem(CmdCode);
								}
								else
								{
									PDFUtil.Report.Msg("ParseCleanseGraphicsStack", "Missmatch push pop");
								}
								break;
							// Transformation
							case (int)CMDCode.cm:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 6, lParseCmdItemData);
								break;

							// Path Construction
							case (int)CMDCode.m:
								AddSubCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.l:
								AddSubCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.c:
								AddSubCmdItem(CmdCode, lParseCmdItemIndex, 6, lParseCmdItemData);
								break;
							case (int)CMDCode.v:
								AddSubCmdItem(CmdCode, lParseCmdItemIndex, 4, lParseCmdItemData);
								break;
							case (int)CMDCode.y:
								AddSubCmdItem(CmdCode, lParseCmdItemIndex, 4, lParseCmdItemData);
								break;
							case (int)CMDCode.h:
								AddSubCmdItem(CmdCode);
								break;
							case (int)CMDCode.re:
								AddSubCmdItem(CmdCode, lParseCmdItemIndex, 4, lParseCmdItemData);
								break;
							// Close and fill path
							case (int)CMDCode.S:
								// Each painting or clipping operator claims the pending path
								// through the true argument.
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.s:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.F:
							case (int)CMDCode.f:
								// F is stored as f, so later passes and the saved stream see only
								// f.
								AddCmdItem((int)CMDCode.f, true);
								break;
							case (int)CMDCode.f_star:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.B:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.B_star:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.b:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.b_star:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.n:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.W:
								AddCmdItem(CmdCode, true);
								break;
							case (int)CMDCode.W_star:
								AddCmdItem(CmdCode, true);
								break;

							// Text State
							case (int)CMDCode.BT:
								AddCmdItem(CmdCode);
								break;
							case (int)CMDCode.ET:
								AddCmdItem(CmdCode);
								break;
							// Text State
							case (int)CMDCode.Tc:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Tw:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Tz:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.TL:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Ts:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Tr:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Tf:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.TD:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.Td:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.Tm:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 6, lParseCmdItemData);
								break;
							case (int)CMDCode.T_star:
								AddCmdItem(CmdCode);
								break;
							case (int)CMDCode.TJ:
								// TJ is added only when at least one operand is buffered.
								if (lParseCmdItemIndex >= 1 && lParseCmdItemIndex <= lParseCmdItemData.Length)
								{
									AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								}
								break;
							case (int)CMDCode.Tj:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Tj_Quote:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.Tj_DQuote:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 3, lParseCmdItemData);
								break;
							// Type 3 glyph metrics
							case (int)CMDCode.d0:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.d1:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 6, lParseCmdItemData);
								break;
							// Color space selections
							case (int)CMDCode.CS_U:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.CS_L:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							// Color space with selectable params
							case (int)CMDCode.SC_U:
							case (int)CMDCode.SCN:
								// For SC, SCN, sc and scn the number of operands varies with the
								// color space, so the buffered operand count is passed as the
								// count.
								AddCmdItem(lToken.ToIntBin4(), lParseCmdItemIndex, lParseCmdItemIndex, lParseCmdItemData);
								break;
							case (int)CMDCode.SC_L:
							case (int)CMDCode.scn:
								AddCmdItem(lToken.ToIntBin4(), lParseCmdItemIndex, lParseCmdItemIndex, lParseCmdItemData);
								break;
							case (int)CMDCode.G_U:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.g_L:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							// Color space selections RGB/CMYK
							case (int)CMDCode.RG_U:
							case (int)CMDCode.rg_L:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 3, lParseCmdItemData);
								break;
							case (int)CMDCode.K_U:
							case (int)CMDCode.k_L:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 4, lParseCmdItemData);
								break;
							// Shading
							case (int)CMDCode.sh:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;

							// Image drawing
							case (int)CMDCode.BI:
								// The inline image data is read straight from the content stream
								// here, and the item is built with the identity matrix.
								ParseCommandItem lParseCmdItemInLine = new ParseCommandItemInLine(m_oContentStream.GetInlineImage(), BBMatrix.Identity, m_oHitTester);
								m_oParseCmdItemList.Add(lParseCmdItemInLine);
								break;

							// External objects (XObject)
							case (int)CMDCode.Do:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;

							// Marked Content Operators
							case (int)CMDCode.BMC:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.BDC:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;
							case (int)CMDCode.EMC:
								AddCmdItem(CmdCode);
								break;
							case (int)CMDCode.MP:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 1, lParseCmdItemData);
								break;
							case (int)CMDCode.DP:
								AddCmdItem(CmdCode, lParseCmdItemIndex, 2, lParseCmdItemData);
								break;

							// Compatibility Operators
							case (int)CMDCode.BX:
								AddCmdItem(CmdCode);
								break;
							case (int)CMDCode.EX:
								AddCmdItem(CmdCode);
								break;

							// Any token that is not a listed operator, such as a name, number or
							// string, is buffered as an operand. continue skips both the index
							// reset and the loop count below.
							default:
								lParseCmdItemData[lParseCmdItemIndex++] = lToken;
								continue;
						}
						// we processed the command at hand, reset the data index
						lParseCmdItemIndex = 0;
					}
					catch (Exception ex)
					{
						PDFUtil.Report.Err(ex);
						this.m_bUnhandledException = true;
					}

					#region If There is invalid data at the front of the content stream
					// This check will occur fairly quickly
					lLoopCnt++;
					// lLoopCnt is 1 at the first operator, so that operator never sets the flag.
					// The check runs after the switch, when a q has already raised the depth, so
					// the flag is set only by an operator other than Q that leaves the depth at
					// zero. Example: in "q 1 g Q 0 g" the final g sets it; in "q 1 g Q q 0 g Q"
					// nothing does.
					if (lLoopCnt > 1)
					{
						// If there is a 'q' command then don't 
						if (m_iStackCount == 0 && m_bCmdAtLevelZero == false)
						{
							if (lToken.ToIntBin4() != (int)CMDCode.Q)
							{
								m_bCmdAtLevelZero = true;
							}
						}
					}
					#endregion
				}
			}
			catch
			{
				this.m_bUnhandledException = true;
				throw;
			}
			finally
			{
				m_oContentStream.DataStreamRelease();
				lParseCmdItemData = null;
				PDFUtil.Report.TimerEnd("Cleanse.ParseData");
			}
			return true;
		}
		#endregion

		#region Cleanse Process
		/// <summary>
		/// Makes no edits here; subclasses override it to mark commands, and returning true lets
		/// RunProcess go on to SaveData.
		/// </summary>
		protected internal virtual bool CleanseData()
		{
			return true;
		}

		/// <summary>
		/// Balances and wraps the stream. Each q still open at the end gets a Q appended. Then, if
		/// a command ran at depth zero, or the list does not start with q and end with Q, the first
		/// item is replaced by a container holding a new q and that item, and a Q is appended.
		/// Example: "1 0 0 1 5 5 cm q ... Q" becomes "q cm q ... Q Q". Returns true when anything
		/// was added.
		/// </summary>
		protected bool CleanseDataGSCorrection()
		{
			bool modified = false;

			while (m_iStackCount > 0)
			{
				m_iStackCount--;
				AddCmdItem((int)CMDCode.Q);
				modified = true;
			}

			if (m_oParseCmdItemList.Count > 0)
			{
				if (m_bCmdAtLevelZero || m_oParseCmdItemList[0].Command != (int)CMDCode.q || m_oParseCmdItemList[m_oParseCmdItemList.Count - 1].Command != (int)CMDCode.Q)
				{
					// if we have a bad content stream (see above) or the q Q pair is not the first 
					// and last command respectively, we need to re-create the q Q with variable
					// substution

					var subsCmds = new List<ParseCommandItem>();

					subsCmds.Add(new ParseCommandItem((int)CMDCode.q));
					subsCmds.Add(m_oParseCmdItemList[0]);

					// Replacing index 0 with a container keeps the original item in its place
					// while putting q in front of it.
					ParseCommandItem lParseCmdItemInsert = new ParseCommandItemInsertCmds(subsCmds.ToArray());
					m_oParseCmdItemList[0] = lParseCmdItemInsert;

					m_oParseCmdItemList.Add(new ParseCommandItem((int)CMDCode.Q));
					modified = true;
				}
			}
			if (!modified)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Drops empty marked-content pairs through the nested processor, which always returns
		/// true.
		/// </summary>
		protected bool CleanseDataOptionalContent()
		{
			CleanseDataOptionalContentProcessor processor = new CleanseDataOptionalContentProcessor();
			return processor.Run(m_oParseCmdItemList);
		}

		#region GS Clenase Data
		/// <summary>
		/// Walks backward from pIndex, marking items droppable up to and including the q that
		/// opened the block, and returns true when that q is found. Items already dropped, and
		/// marked-content operators, are passed over, while gs and CS items also release their
		/// resource use. Containers are searched from their last sub-item, and a q found inside one
		/// ends the walk.
		/// </summary>
		private bool DropQBlock(List<ParseCommandItem> pParseCmdList, int pIndex, ResourceCounter pResCounter)
		{
			while (pIndex >= 0)
			{
				ParseCommandItem lParseCmdItem = pParseCmdList[pIndex--];

				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					if (DropQBlock(lParseCmdItem.SubCommands, lParseCmdItem.SubCommands.Count - 1, pResCounter))
					{
						return true;
					}
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					continue;
				}

				// Leave these
				if (lParseCmdItem.Command == (int)CMDCode.BDC ||
					lParseCmdItem.Command == (int)CMDCode.BMC ||
					lParseCmdItem.Command == (int)CMDCode.EMC)
				{
					continue;
				}

				lParseCmdItem.Droppable = true;

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.q:
						return true;

					case (int)CMDCode.gs:
						{
							pResCounter.Drop(lParseCmdItem, ResourceType.ExtGState.ToString());
						}
						break;

					case (int)CMDCode.CS_L:
					case (int)CMDCode.CS_U:
						{
							pResCounter.Drop(lParseCmdItem, ResourceType.ColorSpace.ToString());
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Walks backward from the ET at pIndex to its BT, marking T*, TD, Td, Tm and TJ droppable
		/// and leaving every other operator as it is. BT and ET are marked only when
		/// pTextStateFound is false, so text state operators that stay behind remain inside a text
		/// object. Returns true on reaching BT.
		/// </summary>
		private bool DropBTBlock(List<ParseCommandItem> pParseCmdList, int pIndex, bool pTextStateFound)
		{
			while (pIndex >= 0)
			{
				ParseCommandItem lParseCmdItem = pParseCmdList[pIndex--];

				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					if (DropBTBlock(lParseCmdItem.SubCommands, lParseCmdItem.SubCommands.Count - 1, pTextStateFound))
					{
						return true;
					}
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					continue;
				}

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.BT:
						if (!pTextStateFound)
						{
							lParseCmdItem.Droppable = true;
						}
						return true;

					case (int)CMDCode.ET:
						if (!pTextStateFound)
						{
							lParseCmdItem.Droppable = true;
						}
						break;

					case (int)CMDCode.T_star:
					case (int)CMDCode.TD:
					case (int)CMDCode.Td:
					case (int)CMDCode.Tm:
						{
							lParseCmdItem.Droppable = true;
						}
						break;

					case (int)CMDCode.TJ:
						lParseCmdItem.Droppable = true;
						break;

					default:
						continue;
				}
			}

			return false;
		}

		/// <summary>
		/// Forward pass over a list and, recursively, its containers. It counts drawing operators
		/// per q block with pShowCmdStack and drops a block that drew nothing when its Q arrives.
		/// State setters go to pCleanupState, which drops a setter overridden before anything
		/// draws. The pass also counts resource uses and starts cleansers for forms drawn by Do.
		/// Returns the index of the last drawing or clipping item, or of the container holding it,
		/// or -1.
		/// </summary>
		private int GeneralGSCleanupPass1(List<ParseCommandItem> pParseCmdItemList, ResourceCounter pResCounter, Stack<int> pShowCmdStack, CleanseCleanup pCleanupState, PDFContentLastGS pLastGS, ref int pShowCmd)
		{
			int lShowCmdIndex = -1;
			// A null list counts as empty.
			int lParseCmdItemCount = pParseCmdItemList == null ? 0 : pParseCmdItemList.Count;

			for (int i = 0; i < lParseCmdItemCount; i++)
			{
				ParseCommandItem lParseCmdItem = pParseCmdItemList[i];

				// pLastGS is passed by value, so a change made inside a container is not seen
				// after it.
				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					if (GeneralGSCleanupPass1(lParseCmdItem.SubCommands, pResCounter, pShowCmdStack, pCleanupState, pLastGS, ref pShowCmd) >= 0)
					{
						lShowCmdIndex = i;
					}
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					// Do not count drooped entries
					continue;
				}

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.w:
					case (int)CMDCode.J:
					case (int)CMDCode.j:
					case (int)CMDCode.M:
					case (int)CMDCode.d:
					case (int)CMDCode.ri:
					case (int)CMDCode.i:
						{
							// An ExtGState with general state no longer applies
							if (pLastGS != null && pLastGS.HasGeneralGS)
							{
								// The explicit setter now decides that parameter, so the earlier
								// ExtGState no longer counts as the last one.
								pLastGS = null;
							}
							// Handled by cleanse of these commands
							pCleanupState.Set(lParseCmdItem);
						}
						break;
					case (int)CMDCode.gs:
						{
							// Check the state of gs
							var key = pResCounter.Add(lParseCmdItem, ResourceType.ExtGState.ToString(), pLastGS != null ? pLastGS.GSResKey : null);
							if (key == null)
							{
								// Dropped resource, skip
								continue;
							}
							if (pLastGS != null && key == pLastGS.GSResKey)
							{
								// No Change in ExtGState, skip
								continue;
							}

							// Build PDFContentLastGS
							pLastGS = new PDFContentLastGS(m_oDoc, m_oDocObject, key);
							if (!pLastGS.HasGeneralGS)
							{
								// Dont care about these, skip
								continue;
							}

							// We found a change there, dump past test data
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.q:
						{
							// Track Save Graphics state
							pLastGS = null;
							// The count from outside the block is saved, and the block starts
							// counting from zero.
							pShowCmdStack.Push(pShowCmd);
							pShowCmd = 0;
							// don't clean up across graphic state saves - even if we don't "emit" anything
							// in the prior one, we might have set a variable here with variables inside that
							// we don't understand
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.Q:
						{
							// Track Graphic state
							if (pShowCmdStack.Count > 0)
							{
								// Zero means nothing in this block drew, nested blocks included,
								// since each Q adds the inner count to the outer one below.
								// Example: "q 0 0 10 10 re W n Q" is dropped whole, the re going
								// with W as its sub-command. When no saved count is on the stack,
								// nothing is dropped.
								if (pShowCmd == 0)
								{
									DropQBlock(pParseCmdItemList, i, pResCounter);
								}
								pShowCmd += pShowCmdStack.Pop();
							}
							pLastGS = null;
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.cm:
						{
							// Reset ExtGState, given this matrix forced
							pLastGS = null;
							pCleanupState.Clear();
						}
						break;

					// Draw Calls
					case (int)CMDCode.S:
					case (int)CMDCode.s:
					case (int)CMDCode.F:
					case (int)CMDCode.f:
					case (int)CMDCode.f_star:
					case (int)CMDCode.B:
					case (int)CMDCode.B_star:
					case (int)CMDCode.b:
					case (int)CMDCode.b_star:
						{
							// A drawing operator uses every pending setter, so the tracker is
							// cleared and none of them can be dropped later.
							++pShowCmd;
							lShowCmdIndex = i;
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.n:
					case (int)CMDCode.W:
					// n, W and W* set the last index but not the count, so a block that only clips
					// is still dropped.
					case (int)CMDCode.W_star:// This is not a draw call, but no other pos
						{
							lShowCmdIndex = i;
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.sh:
						{
							pResCounter.Add(lParseCmdItem, "Shading", null);
							++pShowCmd;
							lShowCmdIndex = i;
							pCleanupState.Clear();
						}
						break;

					// Text show calls
					case (int)CMDCode.Tj:
					case (int)CMDCode.TJ:
					case (int)CMDCode.Tj_Quote:
					case (int)CMDCode.Tj_DQuote:
						{
							++pShowCmd;
							lShowCmdIndex = i;
							pCleanupState.Clear();
						}
						break;

					// Text State
					case (int)CMDCode.Tf:
					case (int)CMDCode.TL:
					case (int)CMDCode.Tc:
					case (int)CMDCode.Ts:
					case (int)CMDCode.Tw:
					case (int)CMDCode.Tz:
						{
							// Reset ExtGState
							pLastGS = null;
							// Handled by cleanse of these commands
							pCleanupState.Set(lParseCmdItem);
						}
						break;
					case (int)CMDCode.Tr:
						{
							pLastGS = null;
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.T_star:
					case (int)CMDCode.TD:
					case (int)CMDCode.Td:
					case (int)CMDCode.Tm:
						{
							pCleanupState.Clear();
						}
						break;
					case (int)CMDCode.CS_L:
					case (int)CMDCode.CS_U:
						{
							// Color space selections are counted and tracked under their own
							// operator code.
							pResCounter.Add(lParseCmdItem, ResourceType.ColorSpace.ToString());
							pCleanupState.Set(lParseCmdItem);
						}
						break;
					case (int)CMDCode.G_U:
					case (int)CMDCode.K_U:
					case (int)CMDCode.RG_U:
					case (int)CMDCode.SC_U:
					case (int)CMDCode.SCN:
						{
							// Handled by cleanse of these commands
							pCleanupState.Set(-1, lParseCmdItem);
						}
						break;
					case (int)CMDCode.g_L:
					case (int)CMDCode.k_L:
					case (int)CMDCode.rg_L:
					case (int)CMDCode.SC_L:
					case (int)CMDCode.scn:
						{
							// Handled by cleanse of these commands
							pCleanupState.Set(-2, lParseCmdItem);
						}
						break;

					// Image Start
					case (int)CMDCode.BI:
						{
							var inlineItem = lParseCmdItem as ParseCommandItemInLine;
							if (inlineItem != null)
							{
								// Only an inline image color space given as a name refers to a
								// resource, so only that case is counted.
								var csObj = inlineItem.PDFInlineImage.ColorSpace as PDFName;
								if (csObj != null)
								{
									pResCounter.Add(csObj, ResourceType.ColorSpace.ToString());
								}
							}

							pShowCmd++;
							lShowCmdIndex = i;
							pCleanupState.Clear();
						}
						break;

					case (int)CMDCode.Do:
						{
							// Track Forms and loading there Subform classes
							PDFName lPDFName = new PDFName(lParseCmdItem.GetParameter(0).ToString(), true);

							PDFObject lPDFObj = m_oDocObject.GetResource(ResourceType.XObject.ToString(), lPDFName.Value);
							if (lPDFObj is PDFStream)
							{
								PDFStream formStream = lPDFObj as PDFStream;
								string formType = (formStream["Subtype"] as PDFName).Value;

								if (formType == ResourceType.Form.ToString())
								{
									// Check for Cyclical Forms
									if (!m_oPDFContentCleanseSubForms.Any(subform => subform.DocObject.PDFXRefPtr.Equals(formStream.PDFXRefPtr)))
									{
										FormObject formObj = new FormObject(m_oDocObject, formStream);
										PDFContentCleanseBase lPDFContentCleanse = GetFormCleanse(formObj);
										if (lPDFContentCleanse != null)
										{
											m_oPDFContentCleanseSubForms.Add(lPDFContentCleanse);
											// Only the parse of the subform runs here, with the
											// identity matrix.
											lPDFContentCleanse.RunProcessBegin(BBMatrix.Identity, false);
										}
									}
								}
							}

							// A Do counts as drawing, whatever the XObject is.
							pShowCmd++;
							lShowCmdIndex = i;
							pCleanupState.Clear();
						}
						break;
					default:
						break;
				}
			}

			return lShowCmdIndex;
		}

		/// <summary>
		/// Marks general state setters, text state setters and color setters droppable at and after
		/// pStartIndex, and releases gs and CS resource use there, since nothing draws after that
		/// index. A start of 0 or less returns at once; containers are visited with 0.
		/// </summary>
		private void GeneralGSCleanupPass2(List<ParseCommandItem> pParseCmdItemList, ResourceCounter pResCounter, int pStartIndex)
		{
			if (pStartIndex <= 0)
			{
				// No Show cmd found, no need to continue
				return;
			}

			int lParseCmdItems = pParseCmdItemList.Count;
			for (int i = pStartIndex; i < lParseCmdItems; i++)
			{
				ParseCommandItem lParseCmdItem = m_oParseCmdItemList[i];

				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					GeneralGSCleanupPass2(lParseCmdItem.SubCommands, pResCounter, 0);
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					// Do not count drooped entries
					continue;
				}

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.gs:
						{
							pResCounter.Drop(lParseCmdItem, ResourceType.ExtGState.ToString());
						}
						break;

					// Dropping General Graph Calls after index
					case (int)CMDCode.w:
					case (int)CMDCode.J:
					case (int)CMDCode.j:
					case (int)CMDCode.M:
					case (int)CMDCode.d:
					case (int)CMDCode.ri:
					case (int)CMDCode.i:
					case (int)CMDCode.Tc:
					case (int)CMDCode.Tw:
					case (int)CMDCode.Tz:
					case (int)CMDCode.TL:
					case (int)CMDCode.Ts:
					case (int)CMDCode.Tr:
					case (int)CMDCode.Tf:
						{
							// Drop
							lParseCmdItem.Droppable = true;
						}
						break;

					case (int)CMDCode.CS_L:
					case (int)CMDCode.CS_U:
						{
							pResCounter.Drop(lParseCmdItem, ResourceType.ColorSpace.ToString());
						}
						break;

					case (int)CMDCode.G_U:
					case (int)CMDCode.g_L:
					case (int)CMDCode.RG_U:
					case (int)CMDCode.rg_L:
					case (int)CMDCode.K_U:
					case (int)CMDCode.k_L:
					case (int)CMDCode.SC_U:
					case (int)CMDCode.SC_L:
					case (int)CMDCode.SCN:
					case (int)CMDCode.scn:
						{
							// Drop
							lParseCmdItem.Droppable = true;
						}
						break;

					default:
						continue;
				}
			}
		}

		/// <summary>
		/// Runs the graphics state cleanup for this content and the forms it draws. A new counter
		/// is built over the pointer manager, and pass 1 runs over this list. It then runs over
		/// each subform whose resources are inherited, sharing the q stack, tracker and drawing
		/// count, so those forms read as a continuation of this stream. Pass 2 follows for each
		/// list. The counter is finalized and the pointer count ended even when a pass throws.
		/// </summary>
		public void CleanseDataGeneralGSCleanup()
		{
			m_oResCounter = new ResourceCounter(m_oDocObject, m_oResourcePtrManager);

			try
			{
				// Take care of sub Forms first
				if (m_oPDFContentCleanseSubForms != null)
				{
					// Only cleansers already in the list are merged here; pass 1 below is what
					// starts new ones.
					foreach (PDFContentCleanseBase tmpContentClass in m_oPDFContentCleanseSubForms)
					{
						// Forms may have a CS resource and drop sharable items
						m_oResCounter.MergeColorSpace(tmpContentClass.m_oResCounter);
					}
				}

				// Parent Stack
				// Star show command
				Stack<int> lCleanupShowCmdStack = new Stack<int>();

				// Last GS Command
				PDFContentCleanseBase.CleanseCleanup lCleanupState = new PDFContentCleanseBase.CleanseCleanup();

				// Clean up and const optimize
				int lShowCmd = 0;
				// Subform cleansers started for Do during this pass are in the list before the
				// loop below reads it.
				int lStartIndex = GeneralGSCleanupPass1(this.m_oParseCmdItemList, this.m_oResCounter, lCleanupShowCmdStack, lCleanupState, null, ref lShowCmd);

				// Map forms to cleanup drops later
				Dictionary<PDFContentCleanseBase, int> lCleanupSubFormMap = new Dictionary<PDFContentCleanseBase, int>();

				// Set lobal Resource for Forms				
				if (m_oPDFContentCleanseSubForms != null)
				{
					// Only inherited resources should apply
					// Check is forms without resources
					// Form is a reference to this.m_oPDFContentCleanseSubForms
					// Note: Drop sets droppable to true where a walk through of list
					// Will obey this over processing.  As well as skip over recurse
					List<PDFContentCleanseBase> forms = m_oPDFContentCleanseSubForms.Where(subform => subform.m_oDocObject.IsResourcesInherited).ToList();
					foreach (PDFContentCleanseBase subCleanse in forms)
					{
						int lCleanupIndex = subCleanse.GeneralGSCleanupPass1(subCleanse.m_oParseCmdItemList, this.m_oResCounter, lCleanupShowCmdStack, lCleanupState, null, ref lShowCmd);
						lCleanupSubFormMap.Add(subCleanse, lCleanupIndex);
					}
				}

				// Now Cleanup drops
				GeneralGSCleanupPass2(this.m_oParseCmdItemList, this.m_oResCounter, lStartIndex);
				foreach (KeyValuePair<PDFContentCleanseBase, int> subForm in lCleanupSubFormMap)
				{
					PDFContentCleanseBase subCleanse = subForm.Key;
					int lStart = subForm.Value;
					subCleanse.GeneralGSCleanupPass2(subCleanse.m_oParseCmdItemList, this.m_oResCounter, lStart);
				}
			}
			finally
			{
				// Handle Page Resource Dict cleanup
				this.m_oResCounter.ResouceCounterFinalize();
				this.m_oResourcePtrManager.EndResourceCount();
			}
		}
		#endregion

		#region Text State Clenase
		/// <summary>
		/// Finds text that can be removed. pBeginTextCount tracks BT depth. A first-level BT block
		/// without q, Q, Tj, ', " or visible TJ goes to DropBTBlock at its ET, with pTextStateFound
		/// telling whether text state operators appeared. Returns the index of the last
		/// text-showing item or Do, or -1.
		/// </summary>
		private int TextDataCleanupPass1(List<ParseCommandItem> pParseCmdItemList, ref bool pAbortCleanup, ref bool pTextStateFound, ref int pBeginTextCount)
		{
			int lShowCmdIndex = -1;

			for (int i = 0; i < pParseCmdItemList.Count; i++)
			{
				ParseCommandItem lParseCmdItem = pParseCmdItemList[i];

				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					if (TextDataCleanupPass1(lParseCmdItem.SubCommands, ref pAbortCleanup, ref pTextStateFound, ref pBeginTextCount) >= 0)
					{
						lShowCmdIndex = i;
					}
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					// Do not count drooped entries
					continue;
				}

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.q:
					case (int)CMDCode.Q:
						{
							pAbortCleanup = true;
						}
						break;

					case (int)CMDCode.BT:
						{
							// A nested BT marks the block as not cleanable.
							if (++pBeginTextCount == 1)
							{
								// We only care about the first BT .. ET in this cleanse path
								pAbortCleanup = false;
								pTextStateFound = false;
							}
							else
							{
								// For information that I don't know yet, skip this and move along
								pAbortCleanup = true;
							}
						}
						break;

					case (int)CMDCode.ET:
						{
							// The ET that closes the first-level block resets both flags for the
							// next block.
							if (--pBeginTextCount == 0)
							{
								if (!pAbortCleanup)
								{
									DropBTBlock(pParseCmdItemList, i, pTextStateFound);
								}
								pAbortCleanup = false;
								pTextStateFound = false;
							}
						}
						break;

					case (int)CMDCode.TJ:
						{
							// Look for illegal varibles only
							PDFBlockStream lPDFFontSize = lParseCmdItem.GetParameter(0);
							if (lPDFFontSize != null)
							{
								PDFArray lArray = PDFObject.ParseData(lPDFFontSize) as PDFArray;
								// A TJ whose array holds a single number only adjusts the text
								// position and shows nothing. Example: "[-250] TJ" keeps the block
								// cleanable, while "[(Hi)] TJ" does not. continue moves on to the
								// next item.
								if (lArray != null && lArray.Length == 1 && lArray[0] is PDFNumber)
								{
									// No bad data, continue
									continue;
								}
							}

							// Illegal parameter with TJ found, abort
							pAbortCleanup = true;
							lShowCmdIndex = i;
						}
						break;

					case (int)CMDCode.Tj:
					case (int)CMDCode.Tj_Quote:
					case (int)CMDCode.Tj_DQuote:
						{
							lShowCmdIndex = i;
							pAbortCleanup = true;
						}
						break;

					case (int)CMDCode.Tf:
					case (int)CMDCode.TL:
					case (int)CMDCode.Tc:
					case (int)CMDCode.Ts:
					case (int)CMDCode.Tr:
					case (int)CMDCode.Tw:
					case (int)CMDCode.Tz:
						{
							pTextStateFound = true;
						}
						break;

					// Do does not stop the cleanup but counts as showing, so text state set before
					// it is kept.
					case (int)CMDCode.Do:
						{
							// Draw call that can contain text commands
							// They should be cleaned up inside Do say
							lShowCmdIndex = i;
						}
						break;
				}
			}

			return lShowCmdIndex;
		}

		/// <summary>
		/// Drops text state setters after pLastShowTextCommand, which can affect no shown text.
		/// Before that index, it drops a setter that the same operator replaces before any text is
		/// shown. Example: "/F1 12 Tf /F2 10 Tf (x) Tj" drops the first Tf. q and Q end tracking,
		/// and a show uses every pending setter.
		/// </summary>
		private void TextDataCleanupPass2(List<ParseCommandItem> pParseCmdItemList, CleanseCleanup pCleanupState, int pLastShowTextCommand)
		{
			int lParseCmdItems = pParseCmdItemList.Count;

			for (int i = 0; i < lParseCmdItems; i++)
			{
				ParseCommandItem lParseCmdItem = pParseCmdItemList[i];

				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					// A container after the last show gets -1, so all its text state setters are
					// dropped; one at or before it gets int.MaxValue, so none of its setters are
					// dropped by position.
					TextDataCleanupPass2(lParseCmdItem.SubCommands, pCleanupState, (i > pLastShowTextCommand ? -1 : int.MaxValue));
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					// Do not count drooped entries
					continue;
				}

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.q:
					case (int)CMDCode.Q:
						{
							pCleanupState.Clear();
						}
						break;

					// Text State cleanup logic
					// Text state set after the last show text command
					case (int)CMDCode.Tf:
					case (int)CMDCode.TL:
					case (int)CMDCode.Tc:
					case (int)CMDCode.Ts:
					case (int)CMDCode.Tr:
					case (int)CMDCode.Tw:
					case (int)CMDCode.Tz:
						{
							if (i > pLastShowTextCommand)
							{
								// delayed, safe to drop
								lParseCmdItem.Droppable = true;
							}
							else
							{
								pCleanupState.Set(lParseCmdItem);
							}
						}
						break;

					case (int)CMDCode.T_star:
						{
							// T* uses the leading, so a pending TL counts as used and must not be
							// dropped by a later TL.
							pCleanupState.Remove((int)CMDCode.TL);
						}
						break;

					case (int)CMDCode.Tj:
					case (int)CMDCode.TJ:
					case (int)CMDCode.Tj_Quote:
					case (int)CMDCode.Tj_DQuote:
						{
							pCleanupState.Clear();
						}
						break;
				}
			}
		}

		/// <summary>
		/// After the earlier passes, finds BT blocks with no undropped text operator left and drops
		/// their BT and ET through DropBTBlock. Example: a "BT /F1 12 Tf ET" after the last show
		/// loses its Tf in pass 2, then its BT and ET here.
		/// </summary>
		private void TextDataCleanupPass3(List<ParseCommandItem> pParseCmdItemList, ref bool pDropTextBlock)
		{
			int lParseCmdItems = pParseCmdItemList.Count;

			for (int i = 0; i < lParseCmdItems; i++)
			{
				ParseCommandItem lParseCmdItem = pParseCmdItemList[i];

				if (lParseCmdItem is ParseCommandItemInsertCmds)
				{
					TextDataCleanupPass3(lParseCmdItem.SubCommands, ref pDropTextBlock);
					continue;
				}

				if (lParseCmdItem.Droppable)
				{
					// Do not count drooped entries
					continue;
				}

				switch (lParseCmdItem.Command)
				{
					case (int)CMDCode.q:
					case (int)CMDCode.Q:
						{
							// A q or Q between BT and ET keeps the block.
							pDropTextBlock = false;
						}
						break;

					case (int)CMDCode.BT:
						{
							pDropTextBlock = true;
						}
						break;

					case (int)CMDCode.ET:
						{
							if (pDropTextBlock)
							{
								DropBTBlock(pParseCmdItemList, i, false);
							}
						}
						break;

					case (int)CMDCode.Tf:
					case (int)CMDCode.TL:
					case (int)CMDCode.Tc:
					case (int)CMDCode.Ts:
					case (int)CMDCode.Tr:
					case (int)CMDCode.Tw:
					case (int)CMDCode.Tz:
					case (int)CMDCode.T_star:
					case (int)CMDCode.TD:
					case (int)CMDCode.Td:
					case (int)CMDCode.Tm:
					case (int)CMDCode.Tj:
					case (int)CMDCode.TJ:
					case (int)CMDCode.Tj_Quote:
					case (int)CMDCode.Tj_DQuote:
						{
							pDropTextBlock = false;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Runs the three text passes in order. Pass 2 uses the last show index from pass 1, and
		/// pass 3 relies on the drops made by both.
		/// </summary>
		public void CleanseDataTextCleanup()
		{
			// Text State
			bool lDropBlock = false;
			bool lTextState = false;
			int lBlockCount = 0;

			// Clean up and const optimize
			int lDataIndex = -1;
			lDataIndex = TextDataCleanupPass1(m_oParseCmdItemList, ref lDropBlock, ref lTextState, ref lBlockCount);

			// Last state
			PDFContentCleanseBase.CleanseCleanup lCleanupState = new PDFContentCleanseBase.CleanseCleanup();
			TextDataCleanupPass2(m_oParseCmdItemList, lCleanupState, lDataIndex);

			bool lAbort = false;
			TextDataCleanupPass3(m_oParseCmdItemList, ref lAbort);
		}


		#endregion

		/// <summary>
		/// Reports whether any top-level item is marked droppable; items inside containers are not
		/// checked.
		/// </summary>
		protected bool CheckDroppedCmds(List<ParseCommandItem> pParseCmdItemList)
		{
			int lParseCmdItemsCnt = pParseCmdItemList.Count;
			ParseCommandItem lParseCmdItem = null;
			for (int i = 0; i < lParseCmdItemsCnt; i++)
			{
				lParseCmdItem = pParseCmdItemList[i];

				// If dropped or dropped with non-required update
				if (lParseCmdItem != null && lParseCmdItem.Droppable)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Cleanse Save

		/// <summary>
		/// Serializes every top-level item in order into memory and hands the bytes, with
		/// DataStreamSavePostProcess, to the content stream. The reload flag is set only when that
		/// save succeeds. Exceptions are not caught here; RunProcess and RunProcessEnd catch them.
		/// </summary>
		protected internal virtual bool SaveData()
		{
			System.IO.MemoryStream lMemoryStream = null; // This is the working stream
			try
			{
				PDFUtil.Report.TimerStart("Cleanse.SaveData");

				//Stream createing and filtering
				lMemoryStream = new System.IO.MemoryStream();

				foreach (ParseCommandItem lParseCmdItem in m_oParseCmdItemList)
				{
					lParseCmdItem.WriteData(lMemoryStream);
				}

				if (m_oContentStream.DataStreamSave(lMemoryStream, DataStreamSavePostProcess))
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

		/// <summary>
		/// Adds the new stream to the document and returns its cross-reference pointer to
		/// DataStreamSave; a subclass can override this to place the stream differently.
		/// </summary>
		internal virtual PDFObject DataStreamSavePostProcess(PDFStream pPDFStream, List<PDFStream> pDataStreamList)
		{
			return m_oDoc.Add(pPDFStream).PDFXRefPtr;
		}
		#endregion

		#region Nested Helpers

		/// <summary>
		/// Marks marked-content blocks that enclose nothing undropped. One instance keeps its state
		/// across containers, so a block may open in one list and close in another.
		/// </summary>
		internal class CleanseDataOptionalContentProcessor
		{
			private bool m_bDrop;
			private ParseCommandItem m_oOCStart;
			private Stack<ParseCommandItem> m_oOCStack;
			private Stack<bool> m_oOCDropStack;

			internal CleanseDataOptionalContentProcessor()
			{
				m_bDrop = false;
				m_oOCStart = null;
				m_oOCStack = new Stack<ParseCommandItem>();
				m_oOCDropStack = new Stack<bool>();
			}

			internal bool Run(List<ParseCommandItem> pParseCmdItemList)
			{
				int lParseCmdItems = pParseCmdItemList.Count;
				for (int i = 0; i < lParseCmdItems; i++)
				{
					ParseCommandItem lParseCmdItem = pParseCmdItemList[i];

					// Dropped items do not count as content, so a block that other passes have
					// emptied is dropped too.
					if (lParseCmdItem.Droppable)
					{
						continue;
					}

					if (lParseCmdItem is ParseCommandItemInsertCmds)
					{
						Run(lParseCmdItem.SubCommands);
						continue;
					}

					switch (lParseCmdItem.Command)
					{
						case (int)CMDCode.BDC:
						case (int)CMDCode.BMC:
							{
								// Nested marked content, remember the outer block
								if (m_oOCStart != null)
								{
									m_oOCStack.Push(m_oOCStart);
									m_oOCDropStack.Push(m_bDrop);
								}
								m_oOCStart = lParseCmdItem;
								// Opening a block starts it as empty; any other undropped command
								// clears the flag.
								m_bDrop = true;
							}
							break;

						case (int)CMDCode.EMC:
							{
								if (m_bDrop && m_oOCStart != null)
								{
									// Empty marked content block
									m_oOCStart.Droppable = true;
									lParseCmdItem.Droppable = true;
								}
								else if (m_oOCStart == null)
								{
									// Unmatched end of marked content
									lParseCmdItem.Droppable = true;
								}

								if (m_oOCStack.Count > 0)
								{
									m_oOCStart = m_oOCStack.Pop();
									// The outer block stays empty only if it was empty before the
									// inner block opened and the inner block was empty. Example:
									// "/A BMC /B BMC EMC EMC" drops both pairs, while "/A BMC 0 g
									// /B BMC EMC EMC" drops only the inner pair.
									m_bDrop &= m_oOCDropStack.Pop();
								}
								else
								{
									m_oOCStart = null;
								}
							}
							break;

						default:
							m_bDrop = false;
							break;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Remembers, per key, the last state setter not yet used by a drawing or show; setting the
		/// same key again marks the earlier setter droppable. Keys are operator codes, or -1 and -2
		/// for stroke and non-stroke colors.
		/// </summary>
		private class CleanseCleanup
		{
			private Dictionary<int, ParseCommandItem> m_oCMDDict;

			public CleanseCleanup()
			{
				m_oCMDDict = new Dictionary<int, ParseCommandItem>();
			}

			public void Set(ParseCommandItem pParseCmdItem)
			{
				if (pParseCmdItem == null)
				{
					return;
				}

				int lCmd = pParseCmdItem.Command;
				ParseCommandItem lPrevious = null;
				if (m_oCMDDict.TryGetValue(lCmd, out lPrevious))
				{
					// Overridden before use, drop it
					lPrevious.Droppable = true;
				}
				m_oCMDDict[lCmd] = pParseCmdItem;
			}

			public void Set(int pCmd, ParseCommandItem pParseCmdItem)
			{
				if (pParseCmdItem == null)
				{
					return;
				}

				ParseCommandItem lPrevious = null;
				if (m_oCMDDict.TryGetValue(pCmd, out lPrevious))
				{
					// Overridden before use, drop it
					lPrevious.Droppable = true;
				}
				m_oCMDDict[pCmd] = pParseCmdItem;
			}

			/// <summary>
			/// Forgets the pending setters without dropping them. Callers clear once the state has
			/// been used, or when it may be read in a way not tracked here.
			/// </summary>
			public void Clear()
			{
				m_oCMDDict.Clear();
			}

			public void Remove(int pCmd)
			{
				m_oCMDDict.Remove(pCmd);
			}

			/// <summary>
			/// Marks every pending setter droppable.
			/// </summary>
			internal void DropAll()
			{
				foreach (ParseCommandItem lParseCmdItem in m_oCMDDict.Values)
				{
					lParseCmdItem.Droppable = true;
				}
			}
		}

		/// <summary>
		/// Holds the last ExtGState applied and whether its dictionary sets general parameters.
		/// </summary>
		private class PDFContentLastGS
		{
			public string GSResKey;
			public bool HasGeneralGS;

			internal PDFContentLastGS(Document pDoc, DocObject pDocObject, string pGSResKey)
			{
				GSResKey = pGSResKey;
				PDFDictionary lGSDict = pDoc.GetXRefItem(pDocObject.GetResource("ExtGState", GSResKey)) as PDFDictionary;
				HasGeneralGS = GSHasGeneralState(lGSDict);
			}

			/// <summary>
			/// LW, LC, LJ, ML, D and RI are line width, cap, join, miter limit, dash and rendering
			/// intent, the values that w, J, j, M, d and ri set. A missing dictionary counts as
			/// setting none of them.
			/// </summary>
			private bool GSHasGeneralState(PDFDictionary pGSdict)
			{
				return pGSdict != null &&
					(pGSdict.ContainsKey("LW") ||
					pGSdict.ContainsKey("LJ") ||
					pGSdict.ContainsKey("LC") ||
					pGSdict.ContainsKey("ML") ||
					pGSdict.ContainsKey("D") ||
					pGSdict.ContainsKey("RI"));
			}
		}

		#endregion
	}
}
