/*
 * Renders the markup list of a tree view as a paginated PDF summary, into a new document or
 * appended to the open one. Begin must run first: it picks the target document, opens an
 * annotation batch, creates the ReportBuilder that every other method draws through, and starts
 * the first page. ProcessTree or ProcessTreeInternationalized then lays out each group as a header
 * with totals, followed by one row per markup and, recursively, its replies. They all move the
 * shared cursor m_fCurrentY down and call FlushPage when a row would cross the bottom margin.
 * PostProcess may append a capture media addendum, and End or Cancel closes the batch on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Capture;
using DradeZa.Util.Report;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Builders;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Properties;
using DradeZa.HeaderFooter;
using Mirilix.Core.Utilities;
using Mirilix.Windows.PDF;
using Mirilix.Framework;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Fonts;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
	public class PDFSummarizer : ASummarizer
	{
		/// <summary>
		/// Holds the anchor point for reply connector lines at one nesting level, together with the
		/// tree node whose children hang from that anchor. FlushPage reads these items to decide
		/// which vertical connectors must continue to the bottom of the page before a break.
		/// </summary>
		private class ReplyLinePointItem
		{
			private PDFSummarizer m_oSummarizer;

			private TLNode m_oNode;

			private BBPointF m_oPointF;

			public TLNode Node => m_oNode;

			public BBPointF PointF
			{
				get
				{
					return m_oPointF;
				}
				set
				{
					m_oPointF = value;
				}
			}

			/// <summary>
			/// True while at least one child of the node is missing from m_oProcessedNodes.
			/// ProcessChildNodes adds every node it visits to that set, so the connector stops
			/// being extended once every reply below this node has been drawn.
			/// </summary>
			public bool HasUnprocessedChildren
			{
				get
				{
					foreach (TLNode child in m_oNode.Children)
					{
						if (!m_oSummarizer.m_oProcessedNodes.ContainsKey(child))
						{
							return true;
						}
					}
					return false;
				}
			}

			public ReplyLinePointItem(PDFSummarizer pSummarizer, TLNode pNode, BBPointF pPoint)
			{
				m_oSummarizer = pSummarizer;
				m_oNode = pNode;
				m_oPointF = pPoint;
			}
		}

		/// <summary>
		/// Lets CreateHyperlink be passed to the main-thread invoker together with its three
		/// arguments.
		/// </summary>
		protected delegate void CreateHyperlinkHandler(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget);

		private delegate bool PasteHandler(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Annotation> pNewAnnots);

		protected const float GROUP_HEADER_HEIGHT = 10f;

		protected const int MARKUP_COLUMN_INDEX = 0;

		/// <summary>
		/// The document that was open when the summary started. It becomes the target when
		/// appending, and PostProcess passes it to the capture media addendum.
		/// </summary>
		private Document m_oOldDoc;

		private string m_sFileName;

		/// <summary>
		/// Target document chosen in Begin. It is null until Begin runs, and Cancel, End and
		/// PostProcess all assume it has been set.
		/// </summary>
		protected Document m_oDoc;

		protected DockTabMarkup m_oDockTabMarkup;

		/// <summary>
		/// Page count of the target before the first report page was added. Because pages are
		/// indexed from zero, this value is also the index of the first report page, which
		/// FinishReport shows and PostProcess uses as the start of the footer range.
		/// </summary>
		private int m_iStartPageCount;

		/// <summary>
		/// Line index of the Color label within m_oHeaderText for the row being built, or -1 when
		/// the row has no color swatch. It is reset for each markup, and WordWrap shifts it down
		/// when continuation lines are inserted above it.
		/// </summary>
		protected int m_iColorIndex;

		/// <summary>
		/// Line indexes of the Subject and Status labels in m_oHeaderText for the current row, or
		/// -1 when that column is absent. Both are reset for every markup.
		/// </summary>
		protected int m_iSubjectIndex;

		protected int m_iStatusIndex;

		/// <summary>
		/// Running number of drawn markup rows across all groups. It is passed by ref through the
		/// node recursion so that every row increments the same counter, and DrawPhotos hands the
		/// current value to the capture media addendum.
		/// </summary>
		private int m_iItemIndex;

		protected bool m_bAppendToCurrentPDF;

		protected bool m_bCreateHyperlinks;

		private bool m_bIncludePageContent;

		private bool m_bIncludeTotals;

		private bool m_bIncludeCaptureMediaAddendum;

		private bool m_bAttachMediaAsLinked;

		private bool m_bShowMarkups;

		private bool m_bCanPrint;

		/// <summary>
		/// When true, each group's first row is laid out before its header is drawn. A page break
		/// caused by that row then moves the header onto the new page along with it.
		/// </summary>
		protected bool m_bPreDrawFirstItem;

		protected bool m_bUseCurrentColumnWidths;

		/// <summary>
		/// Preview size in points, derived only by the PreviewFactor setter as 72 by 54 times the
		/// factor, which keeps a 4:3 shape.
		/// </summary>
		private float m_fPreviewFactor;

		private float m_fPreviewWidth;

		private float m_fPreviewHeight;

		/// <summary>
		/// Fraction of the preview area given to surrounding content. It is passed to AddMarkup and
		/// also widens the zoom rectangle in CreateHyperlink. The default is 0.25.
		/// </summary>
		private float m_fContentPadding;

		private string m_sTitle;

		private List<string> m_oColumnHeaders;

		/// <summary>
		/// Bold labels for the row being built, one entry per text line and parallel to the value
		/// list. Continuation lines and extra status lines get empty labels, so the label and value
		/// lists stay the same length.
		/// </summary>
		protected List<string> m_oHeaderText;

		/// <summary>
		/// Cleared for every row. In this class AddColumnWidth adds nothing, so the list stays
		/// empty unless a derived class fills it.
		/// </summary>
		protected List<float> m_oColumnWidths;

		protected bool m_bUseInternationalVersion;

		/// <summary>
		/// Page size in points; the defaults of 612 by 792 are 8.5 by 11 inches at 72 points per
		/// inch.
		/// </summary>
		protected float m_fWidth;

		protected float m_fHeight;

		/// <summary>
		/// Multiplier on the 9-point row text, so one text line advances 9 × 1.15 = 10.35 points.
		/// </summary>
		private float m_fLineSpacing;

		/// <summary>
		/// Margins in points. The defaults are 36 on the left, right and bottom, and 48 at the top.
		/// </summary>
		protected float m_fMarginLeft;

		protected float m_fMarginRight;

		protected float m_fMarginTop;

		protected float m_fMarginBottom;

		/// <summary>
		/// Vertical drawing cursor in PDF page space, where y grows upward, so layout moves it down
		/// by subtracting. FlushPage resets it to m_fHeight - m_fMarginTop.
		/// </summary>
		private float m_fCurrentY;

		/// <summary>
		/// Fill color for the current row's color swatch. It is reset to red for each markup and
		/// replaced by the value of the Color column when that column holds a color.
		/// </summary>
		private BBColor m_oMarkupColor;

		/// <summary>
		/// Stack of reply anchors indexed by nesting level: entry k is the anchor of the level-k
		/// ancestor of the row being drawn. A level-0 row resets the stack, a reply at level L adds
		/// entry L, and callers trim the stack after each child so that siblings connect to their
		/// parent's anchor.
		/// </summary>
		private List<ReplyLinePointItem> m_oReplyLinePoints;

		/// <summary>
		/// Used as a set of nodes already visited, so the bool value carries no meaning. A node may
		/// be visited at most once, because Dictionary.Add throws on a duplicate key.
		/// </summary>
		private Dictionary<TLNode, bool> m_oProcessedNodes;

		/// <summary>
		/// Created in Begin on m_oDoc; every drawing call goes through its PCB content builder.
		/// </summary>
		protected ReportBuilder m_oReportBuilder;

		/// <summary>
		/// Markups with photos, collected by CacheCaptureMarkup for the addendum that PostProcess
		/// builds.
		/// </summary>
		private List<PDFCaptureMediaSummarizer.CaptureMediaItem> m_oCaptureMediaItems = new List<PDFCaptureMediaSummarizer.CaptureMediaItem>();

		public bool AppendToCurrentPDF
		{
			get
			{
				return m_bAppendToCurrentPDF;
			}
			set
			{
				m_bAppendToCurrentPDF = value;
			}
		}

		public bool CreateHyperlinks
		{
			get
			{
				return m_bCreateHyperlinks;
			}
			set
			{
				m_bCreateHyperlinks = value;
			}
		}

		public bool UseCurrentColumnWidths
		{
			set
			{
				m_bUseCurrentColumnWidths = value;
			}
		}

		/// <summary>
		/// Takes margins in inches and converts them to points at 72 per inch. Width carries the
		/// right margin and Height the bottom margin, not a size; for example, Left 0.5 becomes 36
		/// points.
		/// </summary>
		public RectangleF Margins
		{
			set
			{
				m_fMarginLeft = value.Left * 72f;
				m_fMarginTop = value.Top * 72f;
				m_fMarginRight = value.Width * 72f;
				m_fMarginBottom = value.Height * 72f;
			}
		}

		public bool IncludePageContent
		{
			get
			{
				return m_bIncludePageContent;
			}
			set
			{
				m_bIncludePageContent = value;
			}
		}

		public float ContentPadding
		{
			get
			{
				return m_fContentPadding;
			}
			set
			{
				m_fContentPadding = value;
			}
		}

		public bool IncludeTotals
		{
			get
			{
				return m_bIncludeTotals;
			}
			set
			{
				m_bIncludeTotals = value;
			}
		}

		public bool IncludeCaptureMediaAddendum
		{
			get
			{
				return m_bIncludeCaptureMediaAddendum;
			}
			set
			{
				m_bIncludeCaptureMediaAddendum = value;
			}
		}

		public bool AttachMediaAsLinked
		{
			get
			{
				return m_bAttachMediaAsLinked;
			}
			set
			{
				m_bAttachMediaAsLinked = value;
			}
		}

		public bool ShowMarkups
		{
			get
			{
				return m_bShowMarkups;
			}
			set
			{
				m_bShowMarkups = value;
			}
		}

		public bool CanPrint => m_bCanPrint;

		/// <summary>
		/// Setting the factor also recomputes the preview size; for example, a factor of 1.5 gives
		/// a preview of 108 by 81 points.
		/// </summary>
		public float PreviewFactor
		{
			get
			{
				return m_fPreviewFactor;
			}
			set
			{
				m_fPreviewFactor = value;
				m_fPreviewWidth = m_fPreviewFactor * 72f;
				m_fPreviewHeight = m_fPreviewFactor * 54f;
			}
		}

		public string Title
		{
			get
			{
				return m_sTitle;
			}
			set
			{
				m_sTitle = value;
			}
		}

		public float Width
		{
			get
			{
				return m_fWidth;
			}
			set
			{
				m_fWidth = value;
			}
		}

		public float Height
		{
			get
			{
				return m_fHeight;
			}
			set
			{
				m_fHeight = value;
			}
		}

		/// <summary>
		/// Decided once in Begin; it selects which of the two drawing paths every later call takes.
		/// </summary>
		public override bool UseInternationalVersion => m_bUseInternationalVersion;

		/// <summary>
		/// Sets the layout defaults. The page list passed to the base class limits which annotation
		/// pages count when Begin scans for non-Western text.
		/// </summary>
		public PDFSummarizer(IReportTracker pSummaryTracker, DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages)
			: base(pSummaryTracker, pPages)
		{
			m_oDockTabMarkup = pDockTabMarkup;
			m_oOldDoc = pOldDoc;
			m_sFileName = pFileName;
			m_oDoc = null;
			m_oMarkupColor = BBColor.Red;
			m_iStartPageCount = 0;
			m_iColorIndex = -1;
			m_iSubjectIndex = -1;
			m_iStatusIndex = -1;
			m_iItemIndex = 0;
			m_sTitle = "";
			m_bAppendToCurrentPDF = false;
			m_bCreateHyperlinks = false;
			IncludePageContent = false;
			m_bIncludeTotals = true;
			m_bIncludeCaptureMediaAddendum = false;
			m_bAttachMediaAsLinked = false;
			m_bShowMarkups = true;
			m_bCanPrint = false;
			m_bPreDrawFirstItem = true;
			m_bUseCurrentColumnWidths = true;
			// Assigned through the property so that the preview width and height are derived as
			// well (72 by 54 points).
			PreviewFactor = 1f;
			m_fContentPadding = 0.25f;
			m_oColumnHeaders = null;
			m_fWidth = 612f;
			m_fHeight = 792f;
			m_fLineSpacing = 1.15f;
			m_fMarginLeft = 36f;
			m_fMarginRight = 36f;
			m_fMarginTop = 48f;
			m_fMarginBottom = 36f;
			m_fCurrentY = 0f;
			m_oReplyLinePoints = new List<ReplyLinePointItem>();
			m_oProcessedNodes = new Dictionary<TLNode, bool>();
			m_oHeaderText = new List<string>();
			m_oColumnWidths = new List<float>();
			m_bUseInternationalVersion = false;
		}

		/// <summary>
		/// Column headers and the choice of drawing path are settled before any document work. The
		/// target is either the open document or a newly created one, and the batch is opened on it
		/// before the page count is captured. The batch name gets a leading '*' only for a new
		/// document. Always returns true.
		/// </summary>
		public override bool Begin(TLView pTLView)
		{
			base.Begin(pTLView);
			m_oColumnHeaders = GetColumnHeaders(pTLView);
			m_bUseInternationalVersion = RequiresInternationalVersion(pTLView);
			if (m_bAppendToCurrentPDF)
			{
				m_oDoc = m_oOldDoc;
			}
			else
			{
				m_oDoc = Redline.Core.Documents.CreateNewDocument(m_sFileName, true);
			}
			m_oReportBuilder = new ReportBuilder(m_oDoc);
			Redline.Core.BatchAnnotationManager.Begin(m_oDoc, (m_bAppendToCurrentPDF ? "" : "*") + Resources.StrMarkupSummary, true, BatchAnnotationManager.BatchRebuildType.DocumentRebuild, null);
			// Read before the first NewPage, so this count is the zero-based index of the first
			// report page.
			m_iStartPageCount = m_oDoc.DocCatalog.Pages.Count;
			m_oReportBuilder.NewPage(m_fWidth, m_fHeight);
			// Places the title baseline one title height (18 points) below the top margin; with
			// the defaults this is 792 - 48 - 18 = 726.
			m_fCurrentY = m_fHeight - m_fMarginTop - 18f;
			// With an empty or null title nothing is drawn, but the cursor still starts at the
			// title baseline.
			if (m_sTitle != null && m_sTitle.Length > 0)
			{
				if (!m_bUseInternationalVersion)
				{
					DrawTitle();
				}
				else
				{
					DrawTitleInternationalized();
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the title in 18-point Helvetica at the left margin, then moves the cursor 7.2
		/// points further down.
		/// </summary>
		private void DrawTitle()
		{
			m_oReportBuilder.PCB.BeginText();
			m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, m_fCurrentY);
			m_oReportBuilder.TextShow("Helvetica", "Normal", "Normal", 18f, m_sTitle);
			m_oReportBuilder.PCB.EndText();
			m_fCurrentY -= 7.2f;
		}

		/// <summary>
		/// Maps the title onto fonts that cover its characters and shows the mapped string at the
		/// same 18-point size and position as DrawTitle.
		/// </summary>
		private void DrawTitleInternationalized()
		{
			FontMappedString title = MapString(m_oReportBuilder, m_sTitle, false, out var fontNames);
			m_oReportBuilder.PCB.BeginText();
			m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, m_fCurrentY);
			m_oReportBuilder.TextShow(title, 18f);
			m_oReportBuilder.PCB.EndText();
			m_fCurrentY -= 7.2f;
		}

		/// <summary>
		/// Returns true at the first non-Western character found, checking the title first and then
		/// the column headers plus summary strings of each child of the view's top-level nodes.
		/// Children that are not annotations, that lie on pages outside Pages, or that are filtered
		/// while ExcludeFilteredMarkups is set are skipped. Deeper reply nodes are not examined.
		/// </summary>
		private bool RequiresInternationalVersion(TLView pTLView)
		{
			if (m_sTitle != null && CharCatalog.ContainsNonWesternUnicodeCharacter(m_sTitle))
			{
				return true;
			}
			List<TLNode> nodes = pTLView.Nodes;
			foreach (TLNode item in nodes)
			{
				foreach (TLNode child in item.Children)
				{
					Annotation annotation = child.Tag as Annotation;
					if (annotation == null || !Pages.Contains(annotation.Page.Index))
					{
						continue;
					}
					if (ExcludeFilteredMarkups && annotation.Filtered)
					{
						continue;
					}
					List<string> columnHeaders = GetColumnHeaders(pTLView);
					columnHeaders.AddRange(GetSubItems(pTLView, child).Select(ToSummaryString).ToList());
					if (CharCatalog.ContainsNonWesternUnicodeCharacter(string.Join("", columnHeaders)))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Closes the batch with Cancel on the main thread. When appending, the open document is
		/// refreshed; otherwise the newly created document is closed. DoEvents then processes
		/// pending window messages before the method returns.
		/// </summary>
		public override void Cancel()
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			invoker.Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.Cancel), m_oDoc);
			if (m_bAppendToCurrentPDF)
			{
				invoker.Invoke(new Handler(Redline.Core.RefreshDocument));
			}
			else
			{
				invoker.Invoke(new HandlerDocumentBool((pDoc, pExiting) => m_oDoc.Documents.Close(pDoc, pExiting)), m_oDoc, false);
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Draws a filled arrow glyph inside pRect on a grid of sixths of its width and height,
		/// measured around the centre. With the 9 by 9 box used for replies each sixth is 1.5
		/// points, so the tip sits 3 points right of the centre. Push and Pop keep the fill, stroke
		/// and line-width changes from leaking into later drawing.
		/// </summary>
		protected void DrawReplyArrow(BBRectangleF pRect)
		{
			PDFContentBuilder pCB = m_oReportBuilder.PCB;
			pCB.Push();
			pCB.SetFillRGB(BBColor.FromArgb(28, 45, 129));
			pCB.SetStrokeRGB(BBColor.FromArgb(106, 176, 43));
			pCB.SetLineWidth(0.4f);
			BBPointF bBPointF = pRect.CenterPoint;
			float sixthWidth = pRect.Width / 6f;
			float sixthHeight = pRect.Height / 6f;
			pCB.MoveTo(bBPointF.X + 2f * sixthWidth, bBPointF.Y);
			pCB.LineTo(bBPointF.X - 0.5f * sixthWidth, bBPointF.Y - 2f * sixthHeight);
			pCB.LineTo(bBPointF.X, bBPointF.Y - 0.5f * sixthHeight);
			pCB.CurveTo(bBPointF.X - 2f * sixthWidth, bBPointF.Y - 0.5f * sixthHeight, bBPointF.X - 2f * sixthWidth, bBPointF.Y + 0.5f * sixthHeight, bBPointF.X - sixthWidth, bBPointF.Y + 2.5f * sixthHeight);
			pCB.CurveTo(bBPointF.X - 1.5f * sixthWidth, bBPointF.Y + sixthHeight, bBPointF.X - sixthWidth, bBPointF.Y + 0.5f * sixthHeight, bBPointF.X, bBPointF.Y + 0.5f * sixthHeight);
			pCB.LineTo(bBPointF.X - 0.5f * sixthWidth, bBPointF.Y + 2f * sixthHeight);
			pCB.CloseFillStroke();
			pCB.Pop();
		}

		/// <summary>
		/// Starts a new page during a row. First, every open reply level below pLevel whose node
		/// still has undrawn children gets its connector extended straight down to the bottom
		/// margin. The new page's cursor starts at the top margin with no title offset, and every
		/// anchor's Y is moved there so connectors continue from the top of the new page.
		/// </summary>
		protected void FlushPage(int pLevel)
		{
			if (pLevel > 0)
			{
				PDFContentBuilder pCB = m_oReportBuilder.PCB;
				pCB.SetStrokeRGB(BBColor.DarkGray);
				pCB.SetLineWidth(0.75f);
				// Reads entries 0 to pLevel-1, so the stack must hold at least pLevel anchors.
				// Level 0 draws nothing.
				for (int i = 0; i < pLevel; i++)
				{
					ReplyLinePointItem replyLinePointItem = m_oReplyLinePoints[i];
					if (replyLinePointItem.HasUnprocessedChildren)
					{
						BBPointF pointF = replyLinePointItem.PointF;
						pCB.MoveTo(pointF);
						pCB.LineTo(pointF.X, m_fMarginBottom);
						pCB.Stroke();
					}
				}
			}
			m_oReportBuilder.NewPage(m_fWidth, m_fHeight);
			m_fCurrentY = m_fHeight - m_fMarginTop;
			for (int j = 0; j < m_oReplyLinePoints.Count; j++)
			{
				m_oReplyLinePoints[j].PointF = new BBPointF(m_oReplyLinePoints[j].PointF.X, m_fCurrentY);
			}
		}

		/// <summary>
		/// Appends the group's child count in parentheses when totals are enabled and the header is
		/// a single-line text box, so a header "Cloud" with five children becomes "Cloud (5)".
		/// Other header kinds keep their text unchanged.
		/// </summary>
		protected string GetGroupHeaderStr(ATLSubItem pHeaderItem, TLTree pTree)
		{
			string headerText = pHeaderItem.ToString();
			if (m_bIncludeTotals && pHeaderItem is TLSubItemTextbox textbox && !textbox.Multiline)
			{
				headerText = headerText + " (" + ((TLNode)pTree).ChildCount + ")";
			}
			return headerText;
		}

		/// <summary>
		/// Draws the header text in 10-point Helvetica at the left margin, with its baseline at
		/// pHeaderOffset.
		/// </summary>
		protected virtual void ProcessGroupHeader(float pHeaderOffset, ATLSubItem pHeaderItem, TLTree pTree)
		{
			m_oReportBuilder.PCB.BeginText();
			m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, pHeaderOffset);
			string groupHeaderStr = GetGroupHeaderStr(pHeaderItem, pTree);
			m_oReportBuilder.TextShow("Helvetica", "Normal", "Normal", 10f, groupHeaderStr);
			m_oReportBuilder.PCB.EndText();
		}

		/// <summary>
		/// Draws a rule 10 points above the header baseline across the content width, from the left
		/// margin to the right margin.
		/// </summary>
		protected virtual void DrawFirstGroupHeaderLine(float pHeaderOffset)
		{
			PDFContentBuilder pCB = m_oReportBuilder.PCB;
			pCB.MoveTo(m_fMarginLeft, pHeaderOffset + 10f);
			pCB.LineTo(m_fWidth - m_fMarginRight, pHeaderOffset + 10f);
			pCB.Stroke();
		}

		/// <summary>
		/// Draws a rule at the given height. Callers pass a height about 4 points below the header
		/// baseline, so the header text sits between the two rules.
		/// </summary>
		protected virtual void DrawLastGroupHeaderLine(float pHeaderOffset)
		{
			PDFContentBuilder pCB = m_oReportBuilder.PCB;
			pCB.MoveTo(m_fMarginLeft, pHeaderOffset);
			pCB.LineTo(m_fWidth - m_fMarginRight, pHeaderOffset);
			pCB.Stroke();
		}

		/// <summary>
		/// Handles a status value that holds several entries. The "Status: " label line gets an
		/// empty value, and each status follows on its own line with an empty label. For "A|B" the
		/// lines become ("Status: ", ""), ("", "A"), ("", "B"), which keeps labels and values the
		/// same length.
		/// </summary>
		protected virtual void UpdateMultiLineStatusText(string[] pStatus, List<string> pDataText)
		{
			pDataText.Add("");
			pDataText.AddRange(pStatus);
			for (int i = 0; i < pStatus.Length; i++)
			{
				m_oHeaderText.Add("");
			}
		}

		/// <summary>
		/// Draws a swatch instead of text when the group's header column holds a color; the caller
		/// checks the type before calling. The box is 9 × 1.15 = 10.35 points square, its bottom
		/// sits 2.3 points below the baseline, and Inflate(-1, -1) shrinks it so the light gray
		/// border stays inside.
		/// </summary>
		protected virtual void DrawColorAsGroupHeader(ATLSubItem pHeaderItem, float pHeaderOffset)
		{
			TLSubItemColor tLSubItemColor = pHeaderItem as TLSubItemColor;
			float boxSize = 9f * m_fLineSpacing;
			float boxY = pHeaderOffset - 2f * m_fLineSpacing;
			float boxX = m_fMarginLeft;
			PDFContentBuilder pCB = m_oReportBuilder.PCB;
			pCB.Push();
			pCB.SetFillRGB(tLSubItemColor.Color.ToBBColor());
			pCB.SetStrokeRGB(BBColor.LightGray);
			BBRectangleF bBRectangleF = new BBRectangleF(boxX, boxY, boxSize, boxSize);
			bBRectangleF.Inflate(-1f, -1f);
			pCB.Rectangle(bBRectangleF);
			pCB.FillStroke();
			pCB.Pop();
		}

		/// <summary>
		/// Empty hooks for derived layouts. In this class the comments text never becomes a
		/// label/value line; comments are drawn separately as rich text.
		/// </summary>
		protected virtual void AddColumnWidth(string pKey, int pColumnWidth)
		{
		}

		protected virtual void AddCommentsColumn(List<string> pDataText, string pStr)
		{
		}

		protected virtual void InsertTotal(int col, string value)
		{
		}

		protected virtual void AddRightAlignColumn(int pCol)
		{
		}

		/// <summary>
		/// Hook that lets a derived class draw the row itself. Returning true makes the caller
		/// return at once, so neither the default row nor the node's children are drawn. The base
		/// always returns false.
		/// </summary>
		protected virtual bool ProcessRow(List<string> pDataText, AnnotationMarkup pAnnMarkup, int pLevel, TLNode pNode, bool pFirstNode, TLView pTLView, ref int pIndex, float annotAspectRatio, BBColor annotColor)
		{
			return false;
		}

		/// <summary>
		/// Lays out one group and its markups on the internationalized path, calling
		/// ProcessNodeInternationalized for each row.
		/// </summary>
		public override void ProcessTreeInternationalized(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
		{
			// Reserves 10 points for the group header and starts a new page, with no connectors,
			// when that space would cross the bottom margin.
			if (m_fCurrentY - 10f < m_fMarginBottom)
			{
				FlushPage(0);
			}
			m_fCurrentY -= 10f;
			// Gap of about 4 points between the header baseline, where the lower rule is drawn,
			// and the top of the first row.
			float firstHeaderOffset = 3.9999998f;
			float groupHeaderOffset = m_fCurrentY;
			int count = pNodes.Count;
			// The first item may be laid out before the header. If it forces a page break, groupHeaderOffset is
			// moved by ref, so the header is drawn on the same page as that item.
			if (count > 0 && m_bPreDrawFirstItem)
			{
				m_fCurrentY -= firstHeaderOffset;
				if (m_oSummaryTracker.Canceled)
				{
					return;
				}
				ProcessNodeInternationalized(pTLView, pNodes[0], ref m_iItemIndex, 0, pFirstNode: true, firstHeaderOffset, ref groupHeaderOffset);
			}
			// Column 0 of the group node supplies the header; the totals loop below therefore
			// starts at column 1.
			ATLSubItem subItem = ((TLNode)pTree).GetSubItem(0);
			if (subItem is TLSubItemColor)
			{
				DrawColorAsGroupHeader(subItem, groupHeaderOffset);
			}
			else
			{
				ProcessGroupHeader(groupHeaderOffset, subItem, pTree);
			}
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			List<ATLSubItem> subItems = GetSubItems(pTLView, pTree);
			List<string> columnHeaders = GetColumnHeaders(pTLView);
			// Each non-empty group value in columns 1 and up becomes a "Header: value" totals
			// pair. AddRightAlignColumn is called for those columns even when totals are off.
			for (int i = 1; i < subItems.Count; i++)
			{
				ATLSubItem aTLSubItem = subItems[i];
				string columnHeader = columnHeaders[i];
				string copyString = aTLSubItem.GetCopyString(true);
				if (!string.IsNullOrEmpty(copyString))
				{
					AddRightAlignColumn(i);
					if (m_bIncludeTotals)
					{
						string item = columnHeader + ": ";
						list.Add(item);
						list2.Add(copyString);
						InsertTotal(i, copyString);
					}
				}
			}
			// Without pre-drawing, the first row follows the header here, and its possible page
			// break still updates groupHeaderOffset.
			if (count > 0 && !m_bPreDrawFirstItem)
			{
				if (m_oSummaryTracker.Canceled)
				{
					return;
				}
				ProcessNodeInternationalized(pTLView, pNodes[0], ref m_iItemIndex, 0, pFirstNode: true, firstHeaderOffset, ref groupHeaderOffset);
			}
			// Totals and both rules are drawn at groupHeaderOffset, which the first row may have
			// moved to a new page.
			DrawTotals(list, list2, groupHeaderOffset);
			DrawFirstGroupHeaderLine(groupHeaderOffset);
			groupHeaderOffset -= firstHeaderOffset;
			DrawLastGroupHeaderLine(groupHeaderOffset);
			// An empty group produces only the header, the totals and the two rules.
			if (count <= 0)
			{
				return;
			}
			// The first row was processed with pFirstNode set, which makes ProcessChildNodes skip
			// its children, so they are drawn here at level 1. For a grouped parent, FindNode
			// supplies the tree node whose children are used. Children that have a NestingNode are
			// skipped, and after each child the reply stack is trimmed back to the level-0 anchor.
			TLNode tLNode = pNodes[0];
			if (tLNode.Tag is AnnotationMarkup annotationMarkup && annotationMarkup.IsGroupedParent)
			{
				tLNode = FindNode(pTLView, annotationMarkup);
			}
			if (tLNode != null)
			{
				foreach (TLNode child in tLNode.Children)
				{
					if (m_oSummaryTracker.Canceled)
					{
						return;
					}
					if (child.NestingNode == null)
					{
						float pHeaderOffset = 0f;
						ProcessNodeInternationalized(pTLView, child, ref m_iItemIndex, 1, pFirstNode: false, 0f, ref pHeaderOffset);
						int replyPointCount;
						while ((replyPointCount = m_oReplyLinePoints.Count) > 1)
						{
							m_oReplyLinePoints.RemoveAt(replyPointCount - 1);
						}
					}
				}
			}
			// The remaining nodes are drawn at level 0; each one draws its own replies through
			// ProcessChildNodes. Cancelling stops the loop.
			for (int j = 1; j < count; j++)
			{
				if (m_oSummaryTracker.Canceled)
				{
					break;
				}
				TLNode child2 = pNodes[j];
				float pHeaderOffset2 = 0f;
				ProcessNodeInternationalized(pTLView, child2, ref m_iItemIndex, 0, pFirstNode: false, 0f, ref pHeaderOffset2);
			}
		}

		/// <summary>
		/// Same group layout on the plain path; every row goes through ProcessNode instead.
		/// </summary>
		public override void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
		{
			if (m_fCurrentY - 10f < m_fMarginBottom)
			{
				FlushPage(0);
			}
			m_fCurrentY -= 10f;
			float firstHeaderOffset = 3.9999998f;
			float groupHeaderOffset = m_fCurrentY;
			int count = pNodes.Count;
			// The first item may be laid out before the header. If it forces a page break, groupHeaderOffset is
			// moved by ref, so the header is drawn on the same page as that item.
			if (count > 0 && m_bPreDrawFirstItem)
			{
				m_fCurrentY -= firstHeaderOffset;
				if (m_oSummaryTracker.Canceled)
				{
					return;
				}
				ProcessNode(pTLView, pNodes[0], ref m_iItemIndex, 0, pFirstNode: true, firstHeaderOffset, ref groupHeaderOffset);
			}
			ATLSubItem subItem = ((TLNode)pTree).GetSubItem(0);
			if (subItem is TLSubItemColor)
			{
				DrawColorAsGroupHeader(subItem, groupHeaderOffset);
			}
			else
			{
				ProcessGroupHeader(groupHeaderOffset, subItem, pTree);
			}
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			List<ATLSubItem> subItems = GetSubItems(pTLView, pTree);
			List<string> columnHeaders = GetColumnHeaders(pTLView);
			for (int i = 1; i < subItems.Count; i++)
			{
				ATLSubItem aTLSubItem = subItems[i];
				string columnHeader = columnHeaders[i];
				string copyString = aTLSubItem.GetCopyString(true);
				if (!string.IsNullOrEmpty(copyString))
				{
					AddRightAlignColumn(i);
					if (m_bIncludeTotals)
					{
						string item = columnHeader + ": ";
						list.Add(item);
						list2.Add(copyString);
						InsertTotal(i, copyString);
					}
				}
			}
			if (count > 0 && !m_bPreDrawFirstItem)
			{
				if (m_oSummaryTracker.Canceled)
				{
					return;
				}
				ProcessNode(pTLView, pNodes[0], ref m_iItemIndex, 0, pFirstNode: true, firstHeaderOffset, ref groupHeaderOffset);
			}
			DrawTotals(list, list2, groupHeaderOffset);
			DrawFirstGroupHeaderLine(groupHeaderOffset);
			groupHeaderOffset -= firstHeaderOffset;
			DrawLastGroupHeaderLine(groupHeaderOffset);
			if (count <= 0)
			{
				return;
			}
			TLNode tLNode = pNodes[0];
			if (tLNode.Tag is AnnotationMarkup annotationMarkup && annotationMarkup.IsGroupedParent)
			{
				tLNode = FindNode(pTLView, annotationMarkup);
			}
			if (tLNode != null)
			{
				foreach (TLNode child in tLNode.Children)
				{
					if (m_oSummaryTracker.Canceled)
					{
						return;
					}
					if (child.NestingNode == null)
					{
						float pHeaderOffset = 0f;
						ProcessNode(pTLView, child, ref m_iItemIndex, 1, pFirstNode: false, 0f, ref pHeaderOffset);
						int replyPointCount;
						while ((replyPointCount = m_oReplyLinePoints.Count) > 1)
						{
							m_oReplyLinePoints.RemoveAt(replyPointCount - 1);
						}
					}
				}
			}
			for (int j = 1; j < count; j++)
			{
				if (m_oSummaryTracker.Canceled)
				{
					break;
				}
				TLNode child2 = pNodes[j];
				float pHeaderOffset2 = 0f;
				ProcessNode(pTLView, child2, ref m_iItemIndex, 0, pFirstNode: false, 0f, ref pHeaderOffset2);
			}
		}

		/// <summary>
		/// Draws the totals pairs right-aligned on the header baseline, with bold labels and normal
		/// values at 10 points. Each font is requested for the concatenation of its strings so that
		/// it covers every glyph. The total width adds one space for each gap between pairs (count
		/// - 1 of them), and the start X is the right margin minus that width. When totals are off
		/// or there are no pairs, nothing is drawn.
		/// </summary>
		protected virtual void DrawTotals(List<string> pTotalsHeader, List<string> pTotalsValues, float pHeaderOffset)
		{
			if (!m_bIncludeTotals)
			{
				return;
			}
			float totalsWidth = 0f;
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string item in pTotalsHeader)
			{
				stringBuilder.Append(item);
			}
			string fontName;
			IBuilderFont font = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", stringBuilder.ToString(), out fontName);
			foreach (string item2 in pTotalsHeader)
			{
				totalsWidth += FontRenderer.MeasureStringWidth(font.Font, item2, 10) * 10f;
			}
			stringBuilder.Length = 0;
			foreach (string pTotalsValue in pTotalsValues)
			{
				stringBuilder.Append(pTotalsValue);
			}
			string fontName2;
			IBuilderFont font2 = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", stringBuilder.ToString(), out fontName2);
			foreach (string pTotalsValue2 in pTotalsValues)
			{
				totalsWidth += FontRenderer.MeasureStringWidth(font2.Font, pTotalsValue2, 10) * 10f;
			}
			int count = pTotalsHeader.Count;
			if (count > 0)
			{
				totalsWidth += FontRenderer.MeasureStringWidth(font2.Font, " ", 10) * 10f * (float)(count - 1);
				PDFContentBuilder pCB = m_oReportBuilder.PCB;
				pCB.BeginText();
				pCB.TextStartLine(m_fWidth - m_fMarginRight - totalsWidth, pHeaderOffset);
				for (int i = 0; i < count; i++)
				{
					pCB.SetTextFont(fontName, 10f);
					string s = pTotalsHeader[i];
					pCB.TextShow(font.EncodeStringForContentStream(s));
					pCB.SetTextFont(fontName2, 10f);
					string s2 = pTotalsValues[i];
					pCB.TextShow(font2.EncodeStringForContentStream(s2 + ((i < count - 1) ? " " : string.Empty)));
				}
				pCB.EndText();
			}
		}

		/// <summary>
		/// Shows, for each line, the label if it has text and then the value, then moves down one
		/// line of 9 × m_fLineSpacing; no move follows the last line. pCellHeader must hold at
		/// least as many entries as pCell.
		/// </summary>
		private void DrawCellTextInternationalized(List<FontMappedString> pCell, List<FontMappedString> pCellHeader, string[] pFontsCell, string[] pFontsHdr)
		{
			for (int i = 0; i < pCell.Count; i++)
			{
				FontMappedString fontMappedString = pCellHeader[i];
				if (fontMappedString.Text.Length > 0)
				{
					m_oReportBuilder.TextShow(fontMappedString, 9f);
				}
				FontMappedString fontMappedString2 = pCell[i];
				m_oReportBuilder.TextShow(fontMappedString2, 9f);
				if (i != pCell.Count - 1)
				{
					m_oReportBuilder.PCB.TextStartLine(0f, -9f * m_fLineSpacing);
				}
			}
		}

		/// <summary>
		/// Switches to bold only for non-empty labels and back to the normal font for the value; a
		/// null value is shown as empty. A line whose label is empty uses whatever font is current,
		/// so the caller must set the normal font before the first line.
		/// </summary>
		private void DrawCellText(List<string> pCell, List<string> pCellHeader, string pFontBold, IBuilderFont pNameBold, string pFontSmall, IBuilderFont pNameSmall)
		{
			for (int i = 0; i < pCell.Count; i++)
			{
				string cellHeader = pCellHeader[i];
				string cellValue = pCell[i];
				if (cellValue == null)
				{
					cellValue = string.Empty;
				}
				if (cellHeader.Length > 0)
				{
					m_oReportBuilder.PCB.SetTextFont(pFontBold, 9f);
					m_oReportBuilder.PCB.TextShow(pNameBold.EncodeStringForContentStream(cellHeader));
					m_oReportBuilder.PCB.SetTextFont(pFontSmall, 9f);
				}
				m_oReportBuilder.PCB.TextShow(pNameSmall.EncodeStringForContentStream(cellValue));
				if (i != pCell.Count - 1)
				{
					m_oReportBuilder.PCB.TextStartLine(0f, -9f * m_fLineSpacing);
				}
			}
		}

		/// <summary>
		/// Reports progress and marks the node as visited before any of its children are drawn. For
		/// a group's first node it stops there, because ProcessTree draws those children itself.
		/// </summary>
		protected void ProcessChildNodes(TLNode pNode, bool pFirstNode, int pLevel, TLView pTLView, ref int pIndex)
		{
			m_oSummaryTracker.UpdateProgress();
			m_oProcessedNodes.Add(pNode, value: true);
			if (pFirstNode)
			{
				return;
			}
			foreach (TLNode child in pNode.Children)
			{
				if (m_oSummaryTracker.Canceled)
				{
					break;
				}
				if (child.NestingNode == null)
				{
					float pHeaderOffset = 0f;
					int pLevel2 = pLevel + 1;
					if (m_bUseInternationalVersion)
					{
						ProcessNodeInternationalized(pTLView, child, ref pIndex, pLevel2, pFirstNode: false, 0f, ref pHeaderOffset);
					}
					else
					{
						ProcessNode(pTLView, child, ref pIndex, pLevel2, pFirstNode: false, 0f, ref pHeaderOffset);
					}
					int replyPointCount;
					// Trims the stack to pLevel + 1 entries. This drops the anchor the child
					// pushed and anything deeper, so the next sibling connects to this node's
					// anchor at index pLevel.
					while ((replyPointCount = m_oReplyLinePoints.Count) > pLevel2)
					{
						m_oReplyLinePoints.RemoveAt(replyPointCount - 1);
					}
				}
			}
		}

		/// <summary>
		/// Fills the rectangle with pColor inside a light gray border; Push and Pop keep the color
		/// changes local.
		/// </summary>
		protected void DrawColorBox(BBRectangleF pRect, BBColor pColor)
		{
			PDFContentBuilder pCB = m_oReportBuilder.PCB;
			pCB.Push();
			pCB.SetFillRGB(pColor);
			pCB.SetStrokeRGB(BBColor.LightGray);
			pCB.Rectangle(pRect);
			pCB.FillStroke();
			pCB.Pop();
		}

		/// <summary>
		/// Collects every character that the strings assign to font index pFontIndex, so that the
		/// font the builder creates for that index can render all of them.
		/// </summary>
		private static HashSet<char> GetCharacterSet(List<FontMappedString> pStrings, int pFontIndex)
		{
			HashSet<char> hashSet = new HashSet<char>();
			foreach (FontMappedString item in pStrings)
			{
				hashSet.UnionWith(item.GetCharacterSet(pFontIndex));
			}
			// The space is added even when no string contains one, so every font obtained from
			// this set covers it.
			hashSet.Add(' ');
			return hashSet;
		}

		/// <summary>
		/// Single-string form of MapStrings; it returns the one mapped string together with its
		/// font resource names.
		/// </summary>
		private static FontMappedString MapString(ReportBuilder pReportBuilder, string pText, bool pBold, out string[] pFontNames)
		{
			List<FontMappedString> list = MapStrings(pReportBuilder, new List<string> { pText }, pBold, out pFontNames);
			return list[0];
		}

		/// <summary>
		/// Maps each string onto fonts chosen from the shared font cache, with Helvetica as the
		/// base family, collecting the font items used into one list. Each item is then replaced by
		/// the report builder's font for exactly the characters mapped to that index, and that
		/// font's resource name is returned in pFontNames at the same index.
		/// </summary>
		private static List<FontMappedString> MapStrings(ReportBuilder pReportBuilder, List<string> pStrings, bool pBold, out string[] pFontNames)
		{
			bool useBold = pBold;
			IFontCache fontCache = Factory.Worker.GetFontCache();
			List<AFontItem> fonts = new List<AFontItem>();
			List<FontMappedString> list = pStrings.Select((string str) => new FontMappedString(str, fontCache, fonts, useBold, false, "Helvetica")).ToList();
			pFontNames = new string[fonts.Count];
			string fontName = null;
			for (int j = 0; j < fonts.Count; j++)
			{
				fonts[j] = (AFontItem)pReportBuilder.GetFont(fonts[j], GetCharacterSet(list, j), out fontName);
				pFontNames[j] = fontName;
			}
			return list;
		}

		/// <summary>
		/// Builds and draws one markup row on the internationalized path, then its children. Labels
		/// and values are mapped to fonts by MapStrings and drawn as FontMappedString lines; the
		/// layout, page break and reply handling match ProcessNode.
		/// </summary>
		private void ProcessNodeInternationalized(TLView pTLView, TLNode pNode, ref int pIndex, int pLevel, bool pFirstNode, float pFirstHeaderOffset, ref float pGroupHeaderOffset)
		{
			if (pNode.Tag is AnnotationMarkup annotationMarkup)
			{
				List<ATLSubItem> subItems = GetSubItems(pTLView, pNode);
				List<string> columnHeaders = GetColumnHeaders(pTLView);
				ATLSubItem aTLSubItem = null;
				m_oHeaderText.Clear();
				List<string> list = new List<string>();
				List<int> list2 = new List<int>();
				m_oColumnWidths.Clear();
				m_oMarkupColor = BBColor.Red;
				m_iColorIndex = -1;
				m_iSubjectIndex = -1;
				m_iStatusIndex = -1;
				bool hasPhotos = annotationMarkup.Attachments.Count > 0;
				// Known columns get a localized label, while any other column uses the view's
				// header text and is the only kind recorded in list2 as a word-wrap candidate. In
				// this class every column except Comments adds exactly one label and one value,
				// and multi-status rows add matching extra lines, so m_oHeaderText and list stay
				// parallel.
				for (int j = 0; j < subItems.Count; j++)
				{
					ATLSubItem aTLSubItem2 = subItems[j];
					TLColumn column = aTLSubItem2.Column;
					AddColumnWidth(column.SerializationKey, column.Width);
					if (column == m_oDockTabMarkup.ColumnSubject)
					{
						m_iSubjectIndex = m_oHeaderText.Count;
						m_oHeaderText.Add(Resources.StrSubject + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnLock)
					{
						m_oHeaderText.Add(Resources.StrLock + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnStatus)
					{
						m_iStatusIndex = m_oHeaderText.Count;
						string summaryString = aTLSubItem2.GetSummaryString(true);
						// Status entries are split on '|' with empty parts dropped; for example,
						// "Open|Closed" yields two entries and is spread over several lines, while
						// zero or one entry keeps the raw string on one line.
						string[] statuses = summaryString.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						m_oHeaderText.Add(Resources.StrStatus + ": ");
						if (statuses.Length <= 1)
						{
							list.Add(summaryString);
						}
						else
						{
							UpdateMultiLineStatusText(statuses, list);
						}
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnChecked)
					{
						m_oHeaderText.Add(Resources.StrCheckmark + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnAuthor)
					{
						m_oHeaderText.Add(Resources.StrAuthor + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnDate)
					{
						m_oHeaderText.Add(Resources.StrDate + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnDateCreation)
					{
						m_oHeaderText.Add(Resources.StrCreationDate + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnColor)
					{
						m_oHeaderText.Add(Resources.StrColor + ": ");
						// A color value is drawn as a swatch later on, so its text stays empty and
						// m_iColorIndex records which line the swatch belongs to.
						if (aTLSubItem2 is TLSubItemColor tLSubItemColor)
						{
							m_oMarkupColor = tLSubItemColor.Color.ToBBColor();
							list.Add("");
							m_iColorIndex = m_oHeaderText.Count - 1;
						}
						else
						{
							list.Add(aTLSubItem2.GetSummaryString(true));
						}
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnComments)
					{
						aTLSubItem = aTLSubItem2;
						AddCommentsColumn(list, aTLSubItem2.GetSummaryString(true));
						continue;
					}
					string item = columnHeaders[j] + ": ";
					m_oHeaderText.Add(item);
					list.Add(aTLSubItem2.GetSummaryString(true));
					list2.Add(m_oHeaderText.Count - 1);
				}
				string[] fonts;
				// Labels are mapped with bold fonts and values with normal ones; both must be
				// mapped before WordWrap measures them.
				List<FontMappedString> list3 = MapStrings(m_oReportBuilder, m_oHeaderText, true, out fonts);
				string[] fonts2;
				List<FontMappedString> list4 = MapStrings(m_oReportBuilder, list, false, out fonts2);
				WordWrap(list2, list3, list4, hasPhotos);
				float textColumnWidth = 252f;
				if (hasPhotos)
				{
					textColumnWidth -= 108f;
				}
				float commentLeft = m_fMarginLeft + m_fPreviewWidth + textColumnWidth + 4f;
				float commentWidth = m_fWidth - m_fMarginRight - commentLeft - 4f;
				if (hasPhotos)
				{
					commentWidth -= 108f;
				}
				BBRectangleF pRectangle = new BBRectangleF(commentLeft, m_fCurrentY, commentWidth, m_fPreviewHeight - 8f);
				PCBRTRenderer pCBRTRenderer = null;
				PDFRichText pRT = null;
				if (aTLSubItem != null)
				{
					if (APreferences.Keg.MarkupTabUseRichText)
					{
						pRT = annotationMarkup.RichText;
					}
					else
					{
						pRT = new PDFRichText(annotationMarkup, "font: Helvetica,sans-serif 9.0pt; text-align:left; color:#000000", false, true);
						pRT.Add(annotationMarkup.Contents);
					}
					if (pRT != null && pRT.Count > 0)
					{
						pCBRTRenderer = new PCBRTRenderer(pRT, pRectangle, m_oReportBuilder.PCB, PCBRTRenderer.DisplayModeEnu.FreeText);
						BBSizeF preferredSize = pCBRTRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
						float height = preferredSize.Height;
						pRectangle.Height = height;
						pRectangle.Y = m_fCurrentY - height - 8f;
					}
				}
				// Uses the wrapped line count, which counts every continuation line WordWrap
				// inserted.
				float textHeight = 9f * m_fLineSpacing * (float)list4.Count + 8f;
				float rowHeight = Math.Max(textHeight, m_fPreviewHeight);
				if (pCBRTRenderer != null)
				{
					rowHeight = Math.Max(rowHeight, pRectangle.Height);
				}
				float pParentAnnotationAspectRatio = m_fPreviewWidth / m_fPreviewHeight;
				if (ProcessRow(list, annotationMarkup, pLevel, pNode, pFirstNode, pTLView, ref pIndex, pParentAnnotationAspectRatio, m_oMarkupColor))
				{
					return;
				}
				float pHeaderOffset = (pFirstNode ? pFirstHeaderOffset : 0f);
				if (m_fCurrentY - rowHeight - pHeaderOffset < m_fMarginBottom)
				{
					FlushPage(pLevel);
					if (pFirstNode)
					{
						m_fCurrentY -= 10f;
					}
					Page page = m_oReportBuilder.Page;
					pGroupHeaderOffset = m_fCurrentY;
					m_fCurrentY -= pHeaderOffset;
					if (pCBRTRenderer != null)
					{
						pRectangle = new BBRectangleF(commentLeft, m_fCurrentY, commentWidth, m_fPreviewHeight - 8f);
						pCBRTRenderer = new PCBRTRenderer(pRT, pRectangle, m_oReportBuilder.PCB, PCBRTRenderer.DisplayModeEnu.FreeText);
						BBSizeF preferredSize2 = pCBRTRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
						float height2 = preferredSize2.Height;
						pRectangle.Height = height2;
						pRectangle.Y = m_fCurrentY - height2 - 8f;
					}
				}
				PDFContentBuilder pCB = m_oReportBuilder.PCB;
				if (!pFirstNode)
				{
					pCB.SetDashPattern(new float[2] { 2f, 2f }, 0f);
					pCB.MoveTo(m_fMarginLeft + m_fPreviewWidth, m_fCurrentY);
					pCB.LineTo(m_fWidth - m_fMarginRight, m_fCurrentY);
					pCB.Stroke();
					pCB.SetDashPattern(new float[0], 0f);
				}
				float rowTop = m_fCurrentY;
				pCB.BeginText();
				pCB.SetTextFont(fonts2[0], 9f);
				m_fCurrentY -= 13f;
				pCB.TextStartLine(m_fMarginLeft + m_fPreviewWidth + 4f, m_fCurrentY);
				DrawCellTextInternationalized(list4, list3, fonts2, fonts);
				pCB.EndText();
				if (m_iColorIndex >= 0)
				{
					FontMappedString fontMappedString = list3[m_iColorIndex];
					float colorRowY = m_fCurrentY - (float)m_iColorIndex * 9f * m_fLineSpacing;
					float colorBoxX = m_fMarginLeft + m_fPreviewWidth + 4f + fontMappedString.MeasureWidth() * 9f;
					float colorBoxSize = 9f * m_fLineSpacing;
					BBRectangleF pRect = new BBRectangleF(colorBoxX, colorRowY - (m_fLineSpacing - 1f) * 9f, colorBoxSize, colorBoxSize);
					pRect.Inflate(-1f, -1f);
					DrawColorBox(pRect, m_oMarkupColor);
				}
				if (pCBRTRenderer != null)
				{
					pCB.Push();
					pRT.RenderOntoPage(pCBRTRenderer, m_oReportBuilder.Page, pRectangle);
					pCB.Pop();
				}
				if (annotationMarkup.InReplyTo != null)
				{
					pCB.Push();
					pCB.SetStrokeRGB(BBColor.DarkGray);
					float arrowX = m_fMarginLeft + (float)pLevel * 9f;
					float arrowY = m_fCurrentY - 9f;
					pCB.SetLineWidth(0.75f);
					int index = pLevel - 1;
					BBPointF pointF = m_oReplyLinePoints[index].PointF;
					pCB.MoveTo(pointF);
					pCB.LineTo(new BBPointF(pointF.X, arrowY + 4.5f));
					pCB.LineTo(arrowX, arrowY + 4.5f);
					pCB.Stroke();
					DrawReplyArrow(new BBRectangleF(arrowX, arrowY, 9f, 9f));
					pCB.Pop();
					if (pLevel == m_oReplyLinePoints.Count)
					{
						m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(arrowX + 4.5f, arrowY)));
					}
				}
				else
				{
					float y = m_fCurrentY - m_fPreviewHeight + 9f;
					new BBPointF(m_fMarginLeft, y);
					BBRectangleF bBRectangleF = new BBRectangleF(m_fMarginLeft, y, m_fPreviewWidth, m_fPreviewHeight);
					BBRectangleF bBRectangleF2 = bBRectangleF;
					m_oReportBuilder.AddMarkup(annotationMarkup, bBRectangleF2, m_bIncludePageContent, 4f, m_fContentPadding);
					if (m_bAppendToCurrentPDF && m_bCreateHyperlinks)
					{
						Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateHyperlink), m_oReportBuilder.Page, bBRectangleF, annotationMarkup);
					}
				}
				if (hasPhotos)
				{
					RectangleF pSummaryRect = new RectangleF(m_fWidth - m_fMarginRight - 108f, m_fCurrentY - rowHeight + 9f + 4f, 108f, rowHeight - 8f);
					DrawPhotos(annotationMarkup, pSummaryRect, rowTop, pIndex);
				}
				m_fCurrentY -= rowHeight;
				if (pLevel == 0)
				{
					m_oReplyLinePoints.Clear();
					m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(m_fMarginLeft + 4.5f, m_fCurrentY)));
				}
				pIndex++;
				if (annotationMarkup.IsGroupedParent)
				{
					pNode = FindNode(pTLView, annotationMarkup);
				}
			}
			if (pNode != null)
			{
				ProcessChildNodes(pNode, pFirstNode, pLevel, pTLView, ref pIndex);
			}
		}

		/// <summary>
		/// Builds and draws one markup row, then its children; a node that does not hold a markup
		/// draws nothing, but its children are still processed. The steps are: collect label and
		/// value lines, choose fonts, wrap, measure the comments, break the page if needed, then
		/// draw the separator, text, swatch, comments, reply connector or preview, and photos, and
		/// finally advance the cursor.
		/// </summary>
		private void ProcessNode(TLView pTLView, TLNode pNode, ref int pIndex, int pLevel, bool pFirstNode, float pFirstHeaderOffset, ref float pGroupHeaderOffset)
		{
			if (pNode.Tag is AnnotationMarkup annotationMarkup)
			{
				List<ATLSubItem> subItems = GetSubItems(pTLView, pNode);
				List<string> columnHeaders = GetColumnHeaders(pTLView);
				ATLSubItem aTLSubItem = null;
				m_oHeaderText.Clear();
				List<string> list = new List<string>();
				List<int> list2 = new List<int>();
				m_oColumnWidths.Clear();
				m_oMarkupColor = BBColor.Red;
				m_iColorIndex = -1;
				m_iSubjectIndex = -1;
				m_iStatusIndex = -1;
				bool hasPhotos = annotationMarkup.Attachments.Count > 0;
				for (int j = 0; j < subItems.Count; j++)
				{
					ATLSubItem aTLSubItem2 = subItems[j];
					TLColumn column = aTLSubItem2.Column;
					AddColumnWidth(column.SerializationKey, column.Width);
					if (column == m_oDockTabMarkup.ColumnSubject)
					{
						m_iSubjectIndex = m_oHeaderText.Count;
						m_oHeaderText.Add(Resources.StrSubject + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnLock)
					{
						m_oHeaderText.Add(Resources.StrLock + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnStatus)
					{
						m_iStatusIndex = m_oHeaderText.Count;
						string summaryString = aTLSubItem2.GetSummaryString(true);
						string[] statuses = summaryString.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						m_oHeaderText.Add(Resources.StrStatus + ": ");
						if (statuses.Length <= 1)
						{
							list.Add(summaryString);
						}
						else
						{
							UpdateMultiLineStatusText(statuses, list);
						}
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnChecked)
					{
						m_oHeaderText.Add(Resources.StrCheckmark + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnAuthor)
					{
						m_oHeaderText.Add(Resources.StrAuthor + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnDate)
					{
						m_oHeaderText.Add(Resources.StrDate + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnDateCreation)
					{
						m_oHeaderText.Add(Resources.StrCreationDate + ": ");
						list.Add(aTLSubItem2.GetSummaryString(true));
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnColor)
					{
						m_oHeaderText.Add(Resources.StrColor + ": ");
						if (aTLSubItem2 is TLSubItemColor tLSubItemColor)
						{
							m_oMarkupColor = tLSubItemColor.Color.ToBBColor();
							list.Add("");
							m_iColorIndex = m_oHeaderText.Count - 1;
						}
						else
						{
							list.Add(aTLSubItem2.GetSummaryString(true));
						}
						continue;
					}
					if (column == m_oDockTabMarkup.ColumnComments)
					{
						aTLSubItem = aTLSubItem2;
						AddCommentsColumn(list, aTLSubItem2.GetSummaryString(true));
						continue;
					}
					string item = columnHeaders[j] + ": ";
					m_oHeaderText.Add(item);
					list.Add(aTLSubItem2.GetSummaryString(true));
					list2.Add(m_oHeaderText.Count - 1);
				}
				// Fonts are requested for the concatenated labels (bold) and the concatenated
				// values (normal) so that each font covers every character it will show; null
				// entries are skipped.
				StringBuilder stringBuilder = new StringBuilder();
				foreach (string item2 in m_oHeaderText)
				{
					if (item2 != null)
					{
						stringBuilder.Append(item2);
					}
				}
				string boldFontName = string.Empty;
				IBuilderFont pNameBold = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", stringBuilder.ToString(), out boldFontName);
				stringBuilder.Length = 0;
				foreach (string item3 in list)
				{
					if (item3 != null)
					{
						stringBuilder.Append(item3);
					}
				}
				string normalFontName = string.Empty;
				IBuilderFont pFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", stringBuilder.ToString(), out normalFontName);
				// Runs after font selection because it measures with those fonts; it inserts
				// continuation lines into list and m_oHeaderText in place.
				WordWrap(list2, list, hasPhotos, pNameBold, pFont);
				// The text column is 252 points wide, or 144 with photos, leaving a 108-point
				// photo strip. With the defaults (margins 36, preview 72) the comments box starts
				// at 36 + 72 + 252 + 4 = 364 and is 612 - 36 - 364 - 4 = 208 wide. With photos it
				// starts at 256 and is again 208 wide once the strip is taken off.
				float textColumnWidth = 252f;
				if (hasPhotos)
				{
					textColumnWidth -= 108f;
				}
				float commentLeft = m_fMarginLeft + m_fPreviewWidth + textColumnWidth + 4f;
				float commentWidth = m_fWidth - m_fMarginRight - commentLeft - 4f;
				if (hasPhotos)
				{
					commentWidth -= 108f;
				}
				// The rectangle's Y is its bottom. After measuring, the box is given its preferred
				// height and placed so that its top sits 8 points below the cursor.
				BBRectangleF pRectangle = new BBRectangleF(commentLeft, m_fCurrentY, commentWidth, m_fPreviewHeight - 8f);
				PCBRTRenderer pCBRTRenderer = null;
				PDFRichText pRT = null;
				// Comments are drawn only when the view has a Comments column. The text is the
				// markup's rich text when that preference is on; otherwise the plain Contents is
				// shown in 9-point black Helvetica. Empty rich text creates no renderer.
				if (aTLSubItem != null)
				{
					if (APreferences.Keg.MarkupTabUseRichText)
					{
						pRT = annotationMarkup.RichText;
					}
					else
					{
						pRT = new PDFRichText(annotationMarkup, "font: Helvetica,sans-serif 9.0pt; text-align:left; color:#000000", false, true);
						pRT.Add(annotationMarkup.Contents);
					}
					if (pRT != null && pRT.Count > 0)
					{
						pCBRTRenderer = new PCBRTRenderer(pRT, pRectangle, m_oReportBuilder.PCB, PCBRTRenderer.DisplayModeEnu.FreeText);
						BBSizeF preferredSize = pCBRTRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
						float height = preferredSize.Height;
						pRectangle.Height = height;
						pRectangle.Y = m_fCurrentY - height - 8f;
					}
				}
				// Row height is the number of lines × 10.35 + 8, but never less than the preview
				// height or the comments height. For example, 5 lines give 59.75, which beats a
				// 54-point preview.
				float textHeight = 9f * m_fLineSpacing * (float)list.Count + 8f;
				float rowHeight = Math.Max(textHeight, m_fPreviewHeight);
				if (pCBRTRenderer != null)
				{
					rowHeight = Math.Max(rowHeight, pRectangle.Height);
				}
				// Always 72 / 54 = 4/3, whatever the preview factor.
				float pParentAnnotationAspectRatio = m_fPreviewWidth / m_fPreviewHeight;
				if (ProcessRow(list, annotationMarkup, pLevel, pNode, pFirstNode, pTLView, ref pIndex, pParentAnnotationAspectRatio, m_oMarkupColor))
				{
					return;
				}
				// A group's first row must also leave room for the gap below the header rule.
				float pHeaderOffset = (pFirstNode ? pFirstHeaderOffset : 0f);
				if (m_fCurrentY - rowHeight - pHeaderOffset < m_fMarginBottom)
				{
					// On a break, connectors are continued and the first row reserves the 10-point
					// header again. pGroupHeaderOffset is moved by ref to the new page so the
					// caller draws the header there, and the comments renderer is rebuilt because
					// its rectangle was placed against the old cursor.
					FlushPage(pLevel);
					if (pFirstNode)
					{
						m_fCurrentY -= 10f;
					}
					Page page = m_oReportBuilder.Page;
					// The fonts are looked up again with empty text only so they can be compared
					// with the ones chosen before the break.
					IBuilderFont font = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", string.Empty, out var fontName);
					string fontName2 = string.Empty;
					IBuilderFont font2 = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", string.Empty, out fontName2);
					// The font items chosen before the break are registered on the new page, so
					// the already encoded strings and font names (boldFontName, normalFontName) stay valid there.
					if (font2 != pFont)
					{
						normalFontName = pFont.AddDependency(page);
					}
					if (font != pNameBold)
					{
						boldFontName = pNameBold.AddDependency(page);
					}
					pGroupHeaderOffset = m_fCurrentY;
					m_fCurrentY -= pHeaderOffset;
					if (pCBRTRenderer != null)
					{
						pRectangle = new BBRectangleF(commentLeft, m_fCurrentY, commentWidth, m_fPreviewHeight - 8f);
						pCBRTRenderer = new PCBRTRenderer(pRT, pRectangle, m_oReportBuilder.PCB, PCBRTRenderer.DisplayModeEnu.FreeText);
						BBSizeF preferredSize2 = pCBRTRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
						float height2 = preferredSize2.Height;
						pRectangle.Height = height2;
						pRectangle.Y = m_fCurrentY - height2 - 8f;
					}
				}
				PDFContentBuilder pCB = m_oReportBuilder.PCB;
				// Rows after a group's first row get a dashed separator (2 on, 2 off) from the
				// right edge of the preview to the right margin; the dash is reset to solid
				// afterwards.
				if (!pFirstNode)
				{
					pCB.SetDashPattern(new float[2] { 2f, 2f }, 0f);
					pCB.MoveTo(m_fMarginLeft + m_fPreviewWidth, m_fCurrentY);
					pCB.LineTo(m_fWidth - m_fMarginRight, m_fCurrentY);
					pCB.Stroke();
					pCB.SetDashPattern(new float[0], 0f);
				}
				float rowTop = m_fCurrentY;
				pCB.BeginText();
				pCB.SetTextFont(normalFontName, 9f);
				// The first baseline is 13 points below the row top; text starts 4 points right of
				// the preview.
				m_fCurrentY -= 13f;
				pCB.TextStartLine(m_fMarginLeft + m_fPreviewWidth + 4f, m_fCurrentY);
				DrawCellText(list, m_oHeaderText, boldFontName, pNameBold, normalFontName, pFont);
				pCB.EndText();
				// The swatch line's baseline is m_iColorIndex line heights below the first
				// baseline; for index 2 that is 20.7 points lower. The box starts right after the
				// measured bold label, is one line height square, drops (1.15 - 1) × 9 = 1.35
				// points below the baseline, and is then shrunk by Inflate(-1, -1).
				if (m_iColorIndex >= 0)
				{
					string colorHeader = m_oHeaderText[m_iColorIndex];
					float colorRowY = m_fCurrentY - (float)m_iColorIndex * 9f * m_fLineSpacing;
					float colorBoxX = m_fMarginLeft + m_fPreviewWidth + 4f + FontRenderer.MeasureStringWidth(pNameBold.Font, colorHeader, 9) * 9f;
					float colorBoxSize = 9f * m_fLineSpacing;
					BBRectangleF pRect = new BBRectangleF(colorBoxX, colorRowY - (m_fLineSpacing - 1f) * 9f, colorBoxSize, colorBoxSize);
					pRect.Inflate(-1f, -1f);
					DrawColorBox(pRect, m_oMarkupColor);
				}
				if (pCBRTRenderer != null)
				{
					pCB.Push();
					pRT.RenderOntoPage(pCBRTRenderer, m_oReportBuilder.Page, pRectangle);
					pCB.Pop();
				}
				// A reply draws a connector down from its parent level's anchor (index pLevel -
				// 1), then across to a 9 by 9 arrow indented 9 points per level; at level 1 with
				// the default margin the arrow sits at x = 45. It adds its own anchor at the
				// arrow's centre only when its level has none yet. A reply therefore needs pLevel
				// ≥ 1 and an anchor at pLevel - 1.
				if (annotationMarkup.InReplyTo != null)
				{
					pCB.Push();
					pCB.SetStrokeRGB(BBColor.DarkGray);
					float arrowX = m_fMarginLeft + (float)pLevel * 9f;
					float arrowY = m_fCurrentY - 9f;
					pCB.SetLineWidth(0.75f);
					int index = pLevel - 1;
					BBPointF pointF = m_oReplyLinePoints[index].PointF;
					pCB.MoveTo(pointF);
					pCB.LineTo(new BBPointF(pointF.X, arrowY + 4.5f));
					pCB.LineTo(arrowX, arrowY + 4.5f);
					pCB.Stroke();
					DrawReplyArrow(new BBRectangleF(arrowX, arrowY, 9f, 9f));
					pCB.Pop();
					if (pLevel == m_oReplyLinePoints.Count)
					{
						m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(arrowX + 4.5f, arrowY)));
					}
				}
				else
				{
					// Markups that are not replies get a preview of the markup at the left margin,
					// with its top 4 points below the row top. The hyperlink is added only when
					// appending, and it is created on the main thread.
					float y = m_fCurrentY - m_fPreviewHeight + 9f;
					new BBPointF(m_fMarginLeft, y);
					BBRectangleF bBRectangleF = new BBRectangleF(m_fMarginLeft, y, m_fPreviewWidth, m_fPreviewHeight);
					BBRectangleF bBRectangleF2 = bBRectangleF;
					m_oReportBuilder.AddMarkup(annotationMarkup, bBRectangleF2, m_bIncludePageContent, 4f, m_fContentPadding);
					if (m_bAppendToCurrentPDF && m_bCreateHyperlinks)
					{
						Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateHyperlink), m_oReportBuilder.Page, bBRectangleF, annotationMarkup);
					}
				}
				// The photo strip sits against the right margin; its bottom is 13 points above the
				// row's bottom edge, and the row top becomes the photos' link target.
				if (hasPhotos)
				{
					RectangleF pSummaryRect = new RectangleF(m_fWidth - m_fMarginRight - 108f, m_fCurrentY - rowHeight + 9f + 4f, 108f, rowHeight - 8f);
					DrawPhotos(annotationMarkup, pSummaryRect, rowTop, pIndex);
				}
				// The cursor ends at rowTop - 13 - rowHeight.
				m_fCurrentY -= rowHeight;
				// A top-level row resets the reply stack to a single anchor 4.5 points inside the
				// margin at the row's bottom edge, so its replies hang below the preview.
				if (pLevel == 0)
				{
					m_oReplyLinePoints.Clear();
					m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(m_fMarginLeft + 4.5f, m_fCurrentY)));
				}
				pIndex++;
				// For a grouped parent, the children come from the node returned by FindNode; when
				// that is null, no children are processed.
				if (annotationMarkup.IsGroupedParent)
				{
					pNode = FindNode(pTLView, annotationMarkup);
				}
			}
			if (pNode != null)
			{
				ProcessChildNodes(pNode, pFirstNode, pLevel, pTLView, ref pIndex);
			}
		}

		/// <summary>
		/// Records the markup with its link target and link source only when the addendum is
		/// enabled; PostProcess passes the collected list to PDFCaptureMediaSummarizer.
		/// </summary>
		protected void CacheCaptureMarkup(AnnotationMarkup pAnnotationMarkup, ReportBuilder.ReportLinkTarget pLinkTarget, ReportBuilder.ReportLinkSource pLinkSource, int pIndex)
		{
			if (m_bIncludeCaptureMediaAddendum)
			{
				m_oCaptureMediaItems.Add(new PDFCaptureMediaSummarizer.CaptureMediaItem(pAnnotationMarkup, pLinkTarget, pLinkSource, pIndex));
			}
		}

		/// <summary>
		/// Registers the row for the addendum, then lays the attachments out in a near-square grid
		/// of ceil(sqrt(n)) columns and ceil(n / columns) rows; for example, 5 photos give 3
		/// columns and 2 rows. Each cell is inset 4 points on every side.
		/// </summary>
		private void DrawPhotos(AnnotationMarkup pAnnotationMarkup, RectangleF pRect, float pTargetY, int pIndex)
		{
			ReportBuilder.ReportLinkTargetFitH pLinkTarget = new ReportBuilder.ReportLinkTargetFitH(m_oReportBuilder.Page, pTargetY);
			ReportBuilder.ReportLinkSource pLinkSource = new ReportBuilder.ReportLinkSource(m_oReportBuilder.Page, pRect.ToBB());
			CacheCaptureMarkup(pAnnotationMarkup, pLinkTarget, pLinkSource, pIndex);
			int photoCount = pAnnotationMarkup.Attachments.Count;
			// With the addendum on, only the first photo is drawn, and it fills the whole strip.
			if (m_bIncludeCaptureMediaAddendum && photoCount > 0)
			{
				photoCount = 1;
			}
			int columnCount = (int)Math.Ceiling(Math.Sqrt(photoCount));
			int rowCount = (int)Math.Ceiling((double)photoCount / (double)columnCount);
			float cellWidth = pRect.Width / (float)columnCount;
			float cellHeight = pRect.Height / (float)rowCount;
			int photoIndex = 0;
			// Rows run from the highest index down because y grows upward, so photos fill left to
			// right starting with the top row.
			for (float row = rowCount - 1; row >= 0f; row -= 1f)
			{
				for (float column = 0f; column < (float)columnCount; column += 1f)
				{
					float pX = pRect.X + column * cellWidth + 4f;
					float pY = pRect.Y + row * cellHeight + 4f;
					float photoWidth = cellWidth - 8f;
					float photoHeight = cellHeight - 8f;
					if (photoIndex < pAnnotationMarkup.Attachments.Count)
					{
						FileAttachment fileAttachment = pAnnotationMarkup.Attachments[photoIndex];
						DrawPhoto(fileAttachment, new BBRectangleF(pX, pY, photoWidth, photoHeight));
					}
					photoIndex++;
				}
			}
		}

		/// <summary>
		/// Builds a bitmap preview of the attachment and adds it to the page in pRectangle. The
		/// preview stream is closed right away, the bitmap is disposed after being added, and the
		/// previewer is disposed in finally even when building fails.
		/// </summary>
		protected void DrawPhoto(FileAttachment pFileAttachment, BBRectangleF pRectangle)
		{
			Stream preview;
			IFileAttachmentPreviewer fileAttachmentPreviewer = Factory.Worker.CreateFileAttachmentPreviewer();
			try
			{
				PDFBitmap iPDFBitmap = fileAttachmentPreviewer.BuildPreview(pFileAttachment, out preview);
				if (preview != null)
				{
					preview.Close();
				}
				if (iPDFBitmap != null)
				{
					m_oReportBuilder.AddImage(iPDFBitmap, pRectangle, 200f);
					iPDFBitmap.Dispose();
				}
			}
			finally
			{
				fileAttachmentPreviewer?.Dispose();
			}
		}

		protected virtual void WordWrap(List<int> pWordWraps, List<FontMappedString> pHeadersText, List<FontMappedString> pDataText, bool pHasPhotos)
		{
			for (int rowIndex = m_oHeaderText.Count - 1; rowIndex >= 0; rowIndex--)
			{
				if (!pWordWraps.Contains(rowIndex))
				{
					continue;
				}
				FontMappedString fontMappedString = pHeadersText[rowIndex];
				FontMappedString fontMappedString2 = pDataText[rowIndex];
				if (fontMappedString2 == null)
				{
					continue;
				}
				float labelWidth = fontMappedString.MeasureWidth() * 9f;
				float columnWidth = 252f;
				if (pHasPhotos)
				{
					columnWidth -= 108f;
				}
				List<FontMappedString> pTextLines;
				List<bool> pEndNewLine;
				// The first line starts after the bold label (labelWidth); later lines use the full
				// column width.
				m_oReportBuilder.PCB.WordWrap(fontMappedString2, 9f, columnWidth, labelWidth, out pTextLines, out pEndNewLine);
				if (pTextLines.Count <= 0)
				{
					continue;
				}
				pDataText[rowIndex] = pTextLines[0];
				for (int i = 1; i < pTextLines.Count; i++)
				{
					int insertIndex = rowIndex + i;
					if (insertIndex < pDataText.Count)
					{
						pDataText.Insert(insertIndex, pTextLines[i]);
						pHeadersText.Insert(insertIndex, new FontMappedString(fontMappedString.Fonts));
					}
					else
					{
						pDataText.Add(pTextLines[i]);
						pHeadersText.Add(new FontMappedString(fontMappedString.Fonts));
					}
					// Only the color index is shifted when lines are inserted.
					if (insertIndex <= m_iColorIndex)
					{
						m_iColorIndex++;
					}
				}
			}
		}

		/// <summary>
		/// Same wrapping for plain strings, measuring labels with the bold font and wrapping values
		/// with the normal font; m_oHeaderText receives the empty labels.
		/// </summary>
		protected virtual void WordWrap(List<int> pWordWraps, List<string> pDataText, bool pHasPhotos, IBuilderFont pBoldFont, IBuilderFont pFont)
		{
			for (int rowIndex = m_oHeaderText.Count - 1; rowIndex >= 0; rowIndex--)
			{
				if (!pWordWraps.Contains(rowIndex))
				{
					continue;
				}
				string pString = m_oHeaderText[rowIndex];
				string pString2 = pDataText[rowIndex];
				if (pString2 == null)
				{
					continue;
				}
				float labelWidth = FontRenderer.MeasureStringWidth(pBoldFont.Font, pString, 9) * 9f;
				float columnWidth = 252f;
				if (pHasPhotos)
				{
					columnWidth -= 108f;
				}
				List<string> pTextLines;
				List<bool> pEndNewLine;
				// The first line starts after the bold label (labelWidth); later lines use the full
				// column width.
				m_oReportBuilder.PCB.WordWrap(pString2, pFont, 9f, columnWidth, labelWidth, out pTextLines, out pEndNewLine);
				if (pTextLines.Count <= 0)
				{
					continue;
				}
				pDataText[rowIndex] = pTextLines[0];
				for (int i = 1; i < pTextLines.Count; i++)
				{
					int insertIndex = rowIndex + i;
					if (insertIndex < pDataText.Count)
					{
						pDataText.Insert(insertIndex, pTextLines[i]);
						m_oHeaderText.Insert(insertIndex, string.Empty);
					}
					else
					{
						pDataText.Add(pTextLines[i]);
						m_oHeaderText.Add(string.Empty);
					}
					if (insertIndex <= m_iColorIndex)
					{
						m_iColorIndex++;
					}
				}
			}
		}

		/// <summary>
		/// Adds a link annotation over the preview whose click runs a GoTo action zooming (FitR) to
		/// the markup on its page. A 3D markup also chains a GoTo3DView action as the next action.
		/// The link is rebuilt after its action is set.
		/// </summary>
		protected void CreateHyperlink(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget)
		{
			AnnotationHyperlink annotationHyperlink = pPage.Annotations.Add(AnnotationTypeEnu.Link) as AnnotationHyperlink;
			annotationHyperlink.RectangleF = pRect;
			ActionGoTo actionGoTo = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
			BBRectangleF bBRectangleF = pTarget.Rect;
			// For a grouped parent, the zoom target is the bounding box of the parent and all of
			// its group children.
			if (pTarget.IsGroupedParent)
			{
				List<Annotation> list = new List<Annotation>();
				list.Add(pTarget);
				list.AddRange(pTarget.GetGroupChildren());
				bBRectangleF = Annotation.FindBoundingBoxControlPoints(list, true, true);
			}
			BBRectangleF bBRectangleF2 = bBRectangleF;
			// Inflate receives half of width / (1 - padding) per axis; with padding 0.25 and a
			// width of 100 that is 66.7.
			float visibleFraction = 1f - m_fContentPadding;
			bBRectangleF2.Inflate(bBRectangleF.Width * (1f / visibleFraction) / 2f, bBRectangleF.Height * (1f / visibleFraction) / 2f);
			// Clipping to the media box keeps the zoom rectangle on the target page.
			bBRectangleF2.Intersect(pTarget.Page.MediaBox);
			actionGoTo.EditFitR(pTarget.Page, bBRectangleF2);
			if (pTarget.Annotation3D != null)
			{
				ActionGoTo3DView actionGoTo3DView = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Goto3DView) as ActionGoTo3DView;
				actionGoTo3DView.Edit(pTarget.Annotation3D, pTarget.View3D);
				actionGoTo.Next = actionGoTo3DView;
			}
			annotationHyperlink.ActionClick = actionGoTo;
			annotationHyperlink.Rebuild();
		}

		/// <summary>
		/// Builds the capture media addendum when it is enabled and there are collected items; it
		/// always returns true.
		/// </summary>
		public override bool PostProcess()
		{
			if (m_bIncludeCaptureMediaAddendum && m_oCaptureMediaItems.Count > 0)
			{
				PDFCaptureMediaSummarizer pDFCaptureMediaSummarizer = new PDFCaptureMediaSummarizer(m_oSummaryTracker, m_oOldDoc, m_oReportBuilder, m_oCaptureMediaItems)
				{
					AttachMediaAsLinked = m_bAttachMediaAsLinked
				};
				// The addendum always uses portrait size, so a landscape report of 792 by 612
				// gives it 612 by 792, with the same margins and padding.
				float pageWidth = m_fWidth;
				float pageHeight = m_fHeight;
				if (pageWidth > pageHeight)
				{
					float swap = pageWidth;
					pageWidth = pageHeight;
					pageHeight = swap;
				}
				pDFCaptureMediaSummarizer.Width = pageWidth;
				pDFCaptureMediaSummarizer.Height = pageHeight;
				pDFCaptureMediaSummarizer.MarginLeft = m_fMarginLeft;
				pDFCaptureMediaSummarizer.MarginRight = m_fMarginRight;
				pDFCaptureMediaSummarizer.MarginTop = m_fMarginTop;
				pDFCaptureMediaSummarizer.MarginBottom = m_fMarginBottom;
				pDFCaptureMediaSummarizer.ContentPadding = m_fContentPadding;
				if (pDFCaptureMediaSummarizer.Process())
				{
					m_oReportBuilder.EndReport();
					// On success, a page-number footer is added at bottom centre; only the middle
					// entry of the even array is set. The range covers the report pages, given
					// once as a one-based string and once as zero-based indexes: a 3-page document
					// plus 4 report pages gives "4-7" and indexes 3 to 6.
					PageHeaderFooter[] odd = new PageHeaderFooter[3];
					PageHeaderFooter[] even = new PageHeaderFooter[3]
					{
						null,
						new PageHeaderFooter(m_oDoc, "<<Page 1 of n>>", PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter),
						null
					};
					PageRangeData settings = new PageRangeData
					{
						PageRangeInfo = Mirilix.Types.Core.Enums.PageRangeFlags.Selection,
						SelectedPages = (m_iStartPageCount + 1).ToString() + "-" + m_oDoc.DocCatalog.Pages.Count
					};
					Margins margins = new Margins();
					margins.Bottom = m_fMarginBottom;
					AFontItem font = Factory.Worker.GetFontCache().MatchFont(null, "normal", "normal", "Helvetica", out bool _, out bool _, out bool _);
					List<int> list = new List<int>();
					for (int i = m_iStartPageCount; i < m_oDoc.DocCatalog.Pages.Count; i++)
					{
						list.Add(i);
					}
					m_oDoc.DocCatalog.Pages.AddHeaderFooters(odd, even, new HeaderFooterDefaults(), settings, margins, font, 9f, BBColor.Black, false, false, 0, list, null, null);
				}
			}
			return true;
		}

		/// <summary>
		/// Ends the report and then runs FinishReport on the main thread.
		/// </summary>
		public override bool End()
		{
			m_oReportBuilder.EndReport();
			Redline.Core.GetInvoker().Invoke(new Action(FinishReport));
			return true;
		}

		/// <summary>
		/// Activates a newly created document, closes the batch, refreshes, and shows the first
		/// report page. A fit-page or fit-width view is only repainted; otherwise the view fits the
		/// width in one-column layout and fits the page in any other layout.
		/// </summary>
		private void FinishReport()
		{
			if (!m_bAppendToCurrentPDF)
			{
				Redline.Core.Documents.ActivateNewDocument(m_oDoc);
			}
			Redline.Core.BatchAnnotationManager.End(m_oDoc);
			Redline.Core.RefreshDocument();
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				activeDocumentContext.SetPage(m_iStartPageCount, false);
				if (activeDocumentContext.ScaleType == ZoomFitEnu.Page || activeDocumentContext.ScaleType == ZoomFitEnu.Width)
				{
					activeDocumentContext.DocumentCanvas.LightRefresh(false);
				}
				else if (activeDocumentContext.PageLayout == PageLayoutEnum.OneColumn)
				{
					activeDocumentContext.DocumentCanvas.ZoomFit(ZoomFitEnu.Width);
				}
				else
				{
					activeDocumentContext.DocumentCanvas.ZoomFit(ZoomFitEnu.Page);
				}
			}
		}

		/// <summary>
		/// Print variant of End: it closes the batch on the main thread without activating the
		/// document or moving the view, then allows printing.
		/// </summary>
		protected bool EndPrintSummarizer()
		{
			m_oReportBuilder.EndReport();
			Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.End), (object)m_oDoc);
			m_bCanPrint = true;
			return true;
		}

		/// <summary>
		/// Method-group form of GetSummaryString(true) for the Select in
		/// RequiresInternationalVersion.
		/// </summary>
		private static string ToSummaryString(ATLSubItem pSubItem)
		{
			return pSubItem.GetSummaryString(true);
		}
	}
}
