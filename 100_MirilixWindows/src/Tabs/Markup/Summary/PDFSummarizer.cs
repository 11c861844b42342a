/*
 * Builds a PDF markup summary report. Begin opens or reuses a document, creates the ReportBuilder
 * and starts the first page. Each call to ProcessTree or ProcessTreeInternationalized then draws
 * one sort group: a header, optional totals, one row per markup, and replies indented beneath
 * their parent. Every row pairs bold labels with values and adds a markup preview, an optional
 * rich-text comment block, photo thumbnails and hyperlinks. All layout moves a shared
 * m_fCurrentYOffset cursor down the page and starts a new page when a row would cross the bottom
 * margin. PostProcess, End or EndPrintSummarizer finish the report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Markup;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Capture;
using DradeZa.Dependencies;
using DradeZa.Documents;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.HeaderFooter;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Remote;
using DradeZa.Resources;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using DradeZa.Util.Report;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using System.Windows.Forms;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.BaseRequestTypes;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using DradeZa.Fonts.Builders;
using Mirilix.FeatureFlags.Core;

namespace Mirilix.Windows.Tabs.Markup.Summary
{
	public class PDFSummarizer : ASummarizer
	{
		/// <summary>
		/// Signature shared by CreateHyperlink and CreateMultiDocHyperlink, so either can be passed
		/// to the core invoker together with the summary page, the preview rectangle and the target
		/// markup.
		/// </summary>
		protected delegate void CreateHyperlinkHandler(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget);
		private delegate bool PasteHandler(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Annotation> pNewAnnots);

		/// <summary>
		/// Holds, for one reply nesting level, the node that opened the level and the point where
		/// its vertical connector line starts. ProcessNode adds entries and FlushPage moves their Y
		/// to the top of each new page.
		/// </summary>
		private class ReplyLinePointItem
		{
			private PDFSummarizer m_oSummarizer;
			private MarkupListItem m_oNode;
			private BBPointF m_oPointF;

			public ReplyLinePointItem(PDFSummarizer pSummarizer, MarkupListItem pNode, BBPointF pPoint)
			{
				m_oSummarizer = pSummarizer;
				m_oNode = pNode;
				m_oPointF = pPoint;
			}

			public MarkupListItem Node
			{
				get { return m_oNode; }
			}

			public BBPointF PointF
			{
				get { return m_oPointF; }
				set { m_oPointF = value; }
			}

			/// <summary>
			/// True while any child of the node has an ID not yet in the summarizer's
			/// m_oProcessedNodes set. FlushPage uses it to decide whether a connector must be
			/// continued to the bottom margin before a page break.
			/// </summary>
			public bool HasUnprocessedChildren
			{
				get
				{
					foreach (MarkupListItem node in m_oNode.Children)
					{
						if (!m_oSummarizer.m_oProcessedNodes.Contains(node.ID))
							return true;
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Used both as the 10-point font size of group headers and totals and as the vertical
		/// space reserved for a group header. Totals lines step by this value times m_fLeading,
		/// which is 10 × 1.15 = 11.5 points.
		/// </summary>
		protected const float GROUP_HEADER_HEIGHT = 10; // this is total group header height
		private const float REPLY_WIDTH = 9f;
		private const float REPLY_HEIGHT = 9f;
		private const float PREVIEW_WIDTH = 72;
		private const float PREVIEW_HEIGHT = 54;
		/// <summary>
		/// Width of the label and value text column: 72 × 3.5 = 252 points. Rows with photos give
		/// up ANNOTATION_PHOTO_PREVIEW_WIDTH, 72 × 1.5 = 108 points, which leaves 144.
		/// </summary>
		private const float ANNOTATION_SUMMARY_WIDTH = PREVIEW_WIDTH * 3.5f;
		private const float ANNOTATION_PHOTO_PREVIEW_WIDTH = PREVIEW_WIDTH * 1.5f;
		private const float SPACE_MARGIN = 9f;

		protected const int MARKUP_COLUMN_INDEX = 0;
		/// <summary>
		/// Raw item count above which Begin asks the ReportBuilder to cache pages to disk, and only
		/// when page content is also included. With page content on, 301 items turn caching on and
		/// 300 do not.
		/// </summary>
		private const int MARKUP_CACHE_THRESHOLD = 300;

		private Documents m_oDocuments;
		private Document m_oOldDoc;
		protected Document m_oDoc;
		private Page m_oTempPage;
		private int m_iInitialPage;
		protected int m_iPrimarySortIndex;
		protected int m_iColorIndex;
		protected int m_iStatusIndex;
		/// <summary>
		/// Running row index, passed by reference through ProcessNode and its reply recursion. Each
		/// drawn row increments it, and it is given to DrawMarkupPhotos as the capture-media index.
		/// </summary>
		private int m_iMarkupIndex;

		protected bool m_bCachePagesToDisk;
		protected bool m_bMultiDoc;
		protected bool m_bSaveOnCompletion;
		protected bool m_bOpenOnCompletion;
		protected bool m_bAppendToCurrentPDF;
		protected bool m_bCreateHyperlinks;
		bool m_bIncludePageContent;
		private bool m_bIncludeTotals;
		private bool m_bIncludeCaptureMediaAddendum;
		private bool m_bAttachMediaAsLinked;
		private bool m_bShowMarkups;
		private bool m_bIncludeSpaces;
		protected string m_sInsertPageBreakPer;
		protected string m_sCurrentPageBreakValue;
		protected bool m_bPageBreakValueSet;
		private bool m_bCanPrint;
		protected bool m_bPreDrawFirstItem;
		protected bool m_bUseCurrentColumnWidths;
		float m_fPreviewFactor;
		float m_fPreviewWidth;
		float m_fPreviewHeight;
		float m_fContentPadding;
		string m_sTitle;
		List<string> m_oColumnHeaders;
		protected List<string> m_oHeaderText;
		protected List<float> m_oColumnWidths;
		protected bool m_bUseInternationalVersion;

		protected float m_fWidth;
		protected float m_fHeight;
		private float m_fLeading;
		protected float m_fMarginLeft;
		protected float m_fMarginRight;
		protected float m_fMarginTop;
		protected float m_fMarginBottom;
		/// <summary>
		/// Current vertical drawing position in PDF points, measured up from the page bottom. Every
		/// drawing step reads it and lowers it, and AddPage resets it to the page height minus the
		/// top margin.
		/// </summary>
		private float m_fCurrentYOffset;

		private BBColor m_oAnnotColor;

		/// <summary>
		/// One entry per open reply level. Index 0 belongs to the top-level row, and index n-1 is
		/// the parent point for a reply drawn at level n.
		/// </summary>
		private List<ReplyLinePointItem> m_oReplyLinePoints;
		/// <summary>
		/// IDs of nodes whose rows have been processed. ProcessChildNodes fills the set and
		/// ReplyLinePointItem.HasUnprocessedChildren reads it.
		/// </summary>
		private HashSet<string> m_oProcessedNodes;

		protected ReportBuilder m_oReportBuilder;
		/// <summary>
		/// Set by RequestCancel. Canceled also reports true when the tracker itself was canceled,
		/// and the tree and node loops check it between rows.
		/// </summary>
		bool _cancelationPending;
		/// <summary>
		/// Set by ProcessTreePageBreak when spaces are included but a new group's first markup has
		/// no space. DrawSpace reads it to choose the title gap and whether to start a new page.
		/// </summary>
		private bool m_bNoSpace;

		/// <summary>
		/// Checked between rows and children, so a cancel takes effect at the next check rather
		/// than in the middle of a row.
		/// </summary>
		protected bool Canceled { get { return _cancelationPending || m_oSummaryTracker.Canceled; } }

		private readonly InputManager _inputManager;

		/// <summary>
		/// Only stores settings and defaults here; no document or ReportBuilder exists until Begin
		/// runs. Margins default to half an inch on three sides and two thirds of an inch at the
		/// top, expressed in multiples of PDFUtil.Device.PDF_Inch. The page size defaults to
		/// PDF_LetterWidth by PDF_LetterHeight.
		/// </summary>
		public PDFSummarizer(IReportTracker pSummaryTracker, Document pOldDoc, string pFileName, List<int> pPages, bool saveOnCompletion, bool openOnCompletion, InputManager inputManager) : base(pSummaryTracker, pPages)
		{
			m_oOldDoc = pOldDoc;
			m_sFileName = pFileName;
			m_bSaveOnCompletion = saveOnCompletion;
			m_bOpenOnCompletion = openOnCompletion;
			m_oDoc = null;
			m_oAnnotColor = BBColor.Red;
			m_iInitialPage = 0;
			m_iPrimarySortIndex = 0;
			m_iColorIndex = -1;
			m_iStatusIndex = -1;
			m_iMarkupIndex = 0;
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
			// Goes through the property setter, so m_fPreviewWidth and m_fPreviewHeight are
			// derived as 72 and 54.
			PreviewFactor = 1.0f;
			m_fContentPadding = .25f;
			m_oColumnHeaders = null;
			m_fWidth = (float)PDFUtil.Device.PDF_LetterWidth;
			m_fHeight = (float)PDFUtil.Device.PDF_LetterHeight;
			m_fLeading = 1.15f;
			m_fMarginLeft = (float)PDFUtil.Device.PDF_Inch * .5f;
			m_fMarginRight = (float)PDFUtil.Device.PDF_Inch * .5f;
			m_fMarginTop = (float)PDFUtil.Device.PDF_Inch * .6666666666f;
			m_fMarginBottom = (float)PDFUtil.Device.PDF_Inch * .5f;
			m_fCurrentYOffset = (float)0;
			m_oReplyLinePoints = new List<ReplyLinePointItem>();
			m_oProcessedNodes = new HashSet<string>();
			m_oHeaderText = new List<string>();
			m_oColumnWidths = new List<float>();
			m_bUseInternationalVersion = false;
			m_bNoSpace = false;
			m_bPageBreakValueSet = false;
			_inputManager = inputManager;
		}

		/// <summary>
		/// Falls back to the application-wide Redline.Core collection when no value was assigned.
		/// TempPage below follows the same rule.
		/// </summary>
		public Documents Documents
		{
			get { return m_oDocuments != null ? m_oDocuments : Redline.Core.Documents; }
			set	{ m_oDocuments = value;}
		}

		public Page TempPage
		{
			get { return m_oTempPage != null ? m_oTempPage : Redline.Core.TempPage; }
			set { m_oTempPage = value; }
		}

		public bool AppendToCurrentPDF
		{
			get { return m_bAppendToCurrentPDF; }
			set { m_bAppendToCurrentPDF = value; }
		}

		public bool CreateHyperlinks
		{
			get { return m_bCreateHyperlinks; }
			set { m_bCreateHyperlinks = value; }
		}

		public bool UseCurrentColumnWidths
		{
			set { m_bUseCurrentColumnWidths = value; }
		}

		public string FileName
		{
			get { return m_sFileName; } set { m_sFileName = value; }
		}

		/// <summary>
		/// Each component is multiplied by PREVIEW_WIDTH, 72, so Left = 0.5 gives a 36-point left
		/// margin. The rectangle's Width and Height are read as the right and bottom margins, not
		/// as sizes.
		/// </summary>
		public RectangleF Margins
		{
			set
			{
				m_fMarginLeft = value.Left * PREVIEW_WIDTH;
				m_fMarginTop = value.Top * PREVIEW_WIDTH;
				m_fMarginRight = value.Width * PREVIEW_WIDTH;
				m_fMarginBottom = value.Height * PREVIEW_WIDTH;
			}
		}

		public float TEMPLATE_HEADER_OFFSET // vertical offset to start printing content
		{
			get { return 48f; }
		}

		public bool IncludePageContent
		{
			get { return m_bIncludePageContent; }
			set { m_bIncludePageContent = value; }
		}

		public float ContentPadding
		{
			get { return m_fContentPadding; }
			set { m_fContentPadding = value; }
		}

		public bool IncludeTotals
		{
			set { m_bIncludeTotals = value; }
			get { return m_bIncludeTotals; }
		}

		public bool IncludeCaptureMediaAddendum
		{
			set { m_bIncludeCaptureMediaAddendum = value; }
			get { return m_bIncludeCaptureMediaAddendum; }
		}

		public bool AttachMediaAsLinked
		{
			set { m_bAttachMediaAsLinked = value; }
			get { return m_bAttachMediaAsLinked; }
		}

		public bool IncludeSpaces
		{
			set { m_bIncludeSpaces = value; }
			get
			{
				return m_bIncludeSpaces;
			}
		}

		public bool ShowMarkups
		{
			set { m_bShowMarkups = value; }
			get
			{
				return m_bShowMarkups;
			}
		}

		public bool CanPrint
		{
			get { return m_bCanPrint; }
		}


		public string InsertPageBreakPer
		{
			set { m_sInsertPageBreakPer = value; }
			get
			{
				return m_sInsertPageBreakPer;
			}
		}

		/// <summary>
		/// Scales the preview box from its base size of 72 × 54 points; a factor of 1.5 gives 108 ×
		/// 81. Row height and the start of the text column both depend on these derived sizes.
		/// </summary>
		public float PreviewFactor
		{
			get { return m_fPreviewFactor; }
			set
			{
				m_fPreviewFactor = value;
				m_fPreviewWidth = m_fPreviewFactor * PREVIEW_WIDTH;
				m_fPreviewHeight = m_fPreviewFactor * PREVIEW_HEIGHT;
			}
		}

		public String Title
		{
			get { return m_sTitle; }
			set { m_sTitle = value; }
		}

		public float Width
		{
			get { return m_fWidth; }
			set { m_fWidth = value; }
		}

		public float Height
		{
			get { return m_fHeight; }
			set { m_fHeight = value; }
		}

		#region Overrides

		public override bool UseInternationalVersion
		{
			get { return m_bUseInternationalVersion; }
		}

		public override bool Begin(MarkupListDataModel model)
		{
			return Begin(model, null, default(BBRectangleF));
		}

		/// <summary>
		/// Must run before any ProcessTree call, because it creates m_oDoc and m_oReportBuilder and
		/// opens the first page. m_iInitialPage records the page count before that first page.
		/// PostProcess and EndInvoke use it to find where the summary begins, even when the report
		/// is appended to an existing PDF.
		/// </summary>
		public override bool Begin(MarkupListDataModel model, Document template, BBRectangleF contentBounds)
		{
			base.Begin(model);
			m_bCachePagesToDisk = model.RawItems.Count > MARKUP_CACHE_THRESHOLD && m_bIncludePageContent;
			m_oColumnHeaders = GetColumnHeaders(model, false);
			// Decides once per report whether rows use the font-mapped international path. The
			// result also selects the title routine below and the child routine in
			// ProcessChildNodes.
			m_bUseInternationalVersion = ContainsNonWesternMarkups(model);

			if (m_bAppendToCurrentPDF && m_oOldDoc != null)
			{
				m_oDoc = m_oOldDoc;
			}
			else
			{
				m_oDoc = Documents.CreateNewDocument(m_sFileName, m_bUniqueFileName);
			}

			m_oReportBuilder = new ReportBuilder(m_oDoc, template, contentBounds, m_bCachePagesToDisk, Documents);
			FileName = m_oDoc.FileName;
			// The batch label gets a leading asterisk only when a new document is created.
			Redline.Core.BatchAnnotationManager.Begin(m_oDoc, (m_bAppendToCurrentPDF ? "" : "*") + CoreLoc.Translated.StrMarkupSummary);
			m_iInitialPage = m_oDoc.DocCatalog.Pages.Count;
			m_oReportBuilder.NewPage(m_fWidth, m_fHeight);
			// Leaves 18 points below the top margin for the first title line, which is drawn at 18
			// points.
			m_fCurrentYOffset = m_fHeight - m_fMarginTop - 18;

			if (!String.IsNullOrEmpty(m_sTitle))
			{
				if (!m_bUseInternationalVersion)
				{
					InsertTitle();
				}
				else
				{
					InsertTitleInternational();
				}
			}

			if (m_bCreateHyperlinks)
			{
				// Only unfiltered items are checked, and one message is shown however many items
				// come from a StudioRemoteDocument. ProcessNode later skips hyperlinks for those
				// items.
				if (model.RawItems.Where(x => !x.Filtered).Any(y => y.Annotation.Document.RemoteDocument is StudioRemoteDocument))
					MessageBox.Show(CoreLoc.Translated.StrCannotHyperlinkSessionDoc);
			}

			return true;
		}

		private void InsertTitle()
		{
			InsertTitle(m_sTitle);
		}

		/// <summary>
		/// Word wraps the title in 18-point Helvetica across the page width from the left margin.
		/// Each line is drawn 18 points below the previous one, and a further 7.2-point gap
		/// follows. A title that wraps into two lines moves the cursor down 43.2 points.
		/// </summary>
		private void InsertTitle(string title)
		{
			List<string> textLines;
			List<bool> breakAfter;
			string fontRes;
			IBuilderFont builderFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", string.Empty, out fontRes);
			m_oReportBuilder.WordWrap(title, builderFont, 18, Width, m_fMarginLeft, out textLines, out breakAfter);
			foreach (string s in textLines)
			{
				m_oReportBuilder.PCB.BeginText();
				m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, m_fCurrentYOffset);
				m_oReportBuilder.TextShow("Helvetica", "Normal", "Normal", 18, s);
				m_oReportBuilder.PCB.EndText();
				m_fCurrentYOffset -= 18;
			}
			m_fCurrentYOffset -= 7.2f;
		}

		/// <summary>
		/// Draws the title as a single font-mapped line at 9 points without wrapping, then lowers
		/// the cursor by 7.2 points.
		/// </summary>
		private void InsertTitleInternational()
		{
			string[] cIDFontResources;
			FontMappedString headerStrTemp = GetFontMappedString(m_oReportBuilder, m_sTitle, false, out cIDFontResources);
			m_oReportBuilder.PCB.BeginText();
			m_oReportBuilder.PCB.TextStartLine(m_fMarginLeft, m_fCurrentYOffset);
			m_oReportBuilder.TextShow(headerStrTemp, 9);
			m_oReportBuilder.PCB.EndText();
			m_fCurrentYOffset -= 7.2f;
		}

		/// <summary>
		/// Returns true at the first non-Western character found in the title, or in the column
		/// headers joined with the summary strings of any markup on a selected page. Filtered
		/// markups are skipped when ExcludeFilteredMarkups is set. The header list is rebuilt for
		/// each node because that node's summary strings are appended to it.
		/// </summary>
		private bool ContainsNonWesternMarkups(MarkupListDataModel model)
		{
			// In addition to checking all the markup values, we also need to check all the column titles
			if (m_sTitle != null)
			{
				if (CharCatalog.ContainsNonWesternUnicodeCharacter(m_sTitle))
				{
					return true;
				}
			}
			foreach (MarkupListItem node in model.Items)
			{
				Annotation annot = node.Annotation;
				if (annot != null && Pages.Contains(annot.Page.Index))
				{
					if (ExcludeFilteredMarkups && node.Filtered) 
						continue;

					List<string> headerText = GetColumnHeaders(model, false);

					headerText.AddRange(GetSubItems(model, node).Select(subitem => subitem.GetSummaryString())  // look in the items
						.ToList());
					if (CharCatalog.ContainsNonWesternUnicodeCharacter(string.Join("", headerText)))
					{
						return true;
					}
				}
			}
			return false;
		}

		#region Cancelation Code
		/// <summary>
		/// Only sets the flag; the loops stop at their next check, and Cancel does the teardown.
		/// </summary>
		public override void RequestCancel()
		{
			_cancelationPending = true;
		}

		/// <summary>
		/// Cancels the report, then cancels the batch annotation session through the invoker. An
		/// appended report refreshes the active document, while a new one closes its document
		/// without saving. DoEvents then lets the queued UI work run before the method returns.
		/// </summary>
		public override void Cancel()
		{
			m_oReportBuilder.CancelReport();
			var invoker = Redline.Core.GetInvoker();
			invoker.Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.Cancel), m_oDoc);
			if (m_bAppendToCurrentPDF)
			{
				invoker.Invoke(new Handler(Redline.Core.RefreshDocument));
			}
			else
			{
				invoker.Invoke(new Action<Document, bool, bool, bool>(m_oDoc.Documents.Close), m_oDoc, false, false, false);
			}
			System.Windows.Forms.Application.DoEvents();
		}
		#endregion

		/// <summary>
		/// Draws a filled and stroked arrow centered in the rectangle, with coordinates in sixths
		/// of its width and height; a 9 × 9 box gives 1.5-point units. Push and Pop keep the color
		/// and line-width changes local.
		/// </summary>
		protected void DrawReplyArrow(BBRectangleF pRect)
		{
			PDFContentBuilder ops = m_oReportBuilder.PCB;
			ops.Push();
			ops.SetFillRGB(BBColor.FromArgb(28,45,129));
			ops.SetStrokeRGB(BBColor.FromArgb(106, 176, 43));
			ops.SetLineWidth(0.4f);
			BBPointF center = GraphicUtil.FindCenter(pRect);
			float width = pRect.Width / 6;
			float height = pRect.Height / 6;
			ops.MoveTo(center.X + 2f * width, center.Y);
			ops.LineTo(center.X - .5f * width, center.Y - 2f * height);
			ops.LineTo(center.X, center.Y - .5f * height);
			ops.CurveTo(center.X - 2f * width, center.Y - .5f * height, center.X - 2f * width, center.Y + .5f * height, center.X - 1f * width, center.Y + 2.5f * height);
			ops.CurveTo(center.X - 1.5f * width, center.Y + 1f * height, center.X - 1f * width, center.Y + .5f * height, center.X, center.Y + .5f * height);
			ops.LineTo(center.X - .5f * width, center.Y + 2f * height);
			ops.CloseFillStroke();
			ops.Pop();
		}

		/// <summary>
		/// Before the new page, checks each of the first pLevel reply levels. If a level's node
		/// still has unprocessed children, it strokes a line from that level's start point down to
		/// the bottom margin. After AddPage, every stored point's Y moves to the new top, so
		/// replies on the next page connect from there. With pLevel 0 no lines are drawn.
		/// </summary>
		protected void FlushPage(int pLevel)
		{
			if (pLevel > 0)
			{
				var ops = m_oReportBuilder.PCB;
				ops.SetStrokeRGB(BBColor.DarkGray);
				ops.SetLineWidth(0.75f);
				for (int i = 0; i < pLevel; i++)
				{
					ReplyLinePointItem item = m_oReplyLinePoints[i];
					if (item.HasUnprocessedChildren)
					{
						var pt = item.PointF;
						ops.MoveTo(pt);
						ops.LineTo(pt.X, m_fMarginBottom);
						ops.Stroke();
					}
				}
			}
			AddPage();
			for (int i = 0; i < m_oReplyLinePoints.Count; i++)
				m_oReplyLinePoints[i].PointF = new BBPointF(m_oReplyLinePoints[i].PointF.X, m_fCurrentYOffset);
		}

		protected void AddPage()
		{
			m_oReportBuilder.NewPage(m_fWidth, m_fHeight);
			m_fCurrentYOffset = m_fHeight - m_fMarginTop;
		}

		/// <summary>
		/// Writes the group sort string followed by the item count in parentheses in 10-point
		/// Helvetica at the left margin. For example, a sort string "Open" with 12 items prints
		/// "Open (12)".
		/// </summary>
		protected virtual void ProcessGroupHeader(float pHeaderOffset, AMarkupDataItem pHeaderItem, MarkupListItem pNode)
		{

			var builder = m_oReportBuilder;
			builder.PCB.BeginText();
			builder.PCB.TextStartLine(m_fMarginLeft, pHeaderOffset);
			string content = $"{pHeaderItem.GetSortString()} ({pNode.SortHeaderCount})";
			builder.TextShow("Helvetica", "Normal", "Normal", GROUP_HEADER_HEIGHT, content);
			builder.PCB.EndText();
		}

		/// <summary>
		/// The top group line sits GROUP_HEADER_HEIGHT above the header offset and runs from margin
		/// to margin. DrawLastGroupHeaderLine draws the bottom line at whatever offset it is given.
		/// </summary>
		protected virtual void DrawFirstGroupHeaderLine(float pHeaderOffset)
		{
			PDFContentBuilder ops = m_oReportBuilder.PCB;
			ops.MoveTo(m_fMarginLeft, pHeaderOffset + GROUP_HEADER_HEIGHT);
			ops.LineTo(m_fWidth - m_fMarginRight, pHeaderOffset + GROUP_HEADER_HEIGHT);
			ops.Stroke();
		}

		protected virtual void DrawLastGroupHeaderLine(float pHeaderOffset)
		{
			var ops = m_oReportBuilder.PCB;
			ops.MoveTo(m_fMarginLeft, pHeaderOffset);
			ops.LineTo(m_fWidth - m_fMarginRight, pHeaderOffset);
			ops.Stroke();
		}

		/// <summary>
		/// Adds an empty value beside the "Status: " label, then one value line per status part,
		/// each with an empty label. For example, "Open|Reviewed" gives the labels "Status: ", "",
		/// "" and the values "", "Open", "Reviewed".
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
		/// Draws a square in the group color, 10.35 points on a side (9 × 1.15) and shrunk by one
		/// point on each edge. Its corner sits 2 × 1.15 points below the header offset. Callers
		/// pass a MarkupColorDataItem here.
		/// </summary>
		protected virtual void DrawColorAsGroupHeader(AMarkupDataItem pHeaderItem, float pHeaderOffset)
		{
			var item = pHeaderItem as MarkupColorDataItem;
			float size = REPLY_WIDTH * m_fLeading;
			float y = pHeaderOffset - 2 * m_fLeading;
			float x = m_fMarginLeft;

			PDFContentBuilder pcb = m_oReportBuilder.PCB;
			pcb.Push();
			pcb.SetFillRGB(item.Color);
			pcb.SetStrokeRGB(BBColor.LightGray);
			
			var rect = new BBRectangleF(x, y, size, size);
			rect.Inflate(-1, -1);
			pcb.Rectangle(rect);
			pcb.FillStroke();
			pcb.Pop();
		}

		/// <summary>
		/// These hooks are empty in this class; derived summarizers can record column widths, place
		/// comments in the data lines, store totals and right-align columns. Because
		/// AddCommentsColumn does nothing here, comments appear only as the rich-text block.
		/// </summary>
		protected virtual void AddColumnWidth(string pKey, int pColumnWidth) { }
		protected virtual void AddCommentsColumn(List<string> pDataText, string pStr) { }
		protected virtual void InsertTotal(int col, string value) { }
		protected virtual void AddRightAlignColumn(int pCol) { }

		/// <summary>
		/// Returning true tells ProcessNode and ProcessNodeInternationalized that the row has been
		/// handled. They then return at once, before page breaks, drawing and child processing.
		/// </summary>
		protected virtual bool ProcessRow(List<string> pDataText, AnnotationMarkup pAnnMarkup, int pLevel, MarkupListItem pNode, bool pFirstNode, MarkupListDataModel model, ref int pIndex, float annotAspectRatio, BBColor annotColor)
		{
			return false;
		}

		/// <summary>
		/// Processes page breaks for pdfs
		/// </summary>
		/// <param name="node">The node to process</param>
		protected virtual void ProcessTreePageBreak(MarkupListDataModel model, MarkupListItem pNode, List<MarkupListItem> pNodes)
		{
			// Acts only when the page-break property is the primary sort property and the group's
			// sort string differs from the stored one. If spaces are included and the first
			// child's annotation has a space, the space snapshot is drawn instead of a plain page
			// flush. Otherwise a new page starts only when an earlier value exists, so the first
			// group stays on the first page. Those branches read pNode.Children[0], so the group
			// needs at least one child.
			if (m_sInsertPageBreakPer == model.SortProperties[0].Item1)
			{
				if (!pNode.SortHeaderData.GetSortString().Equals(m_sCurrentPageBreakValue))
				{
					if (m_bIncludeSpaces && pNode.Children[0].Annotation.Space != null)
					{
						DrawSpace(pNode.Children[0].Annotation.Space, Redline.BaseScaleX, 1);
						m_bNoSpace = false;
					}
					else if (m_bPageBreakValueSet)
					{
						FlushPage(0);
					}
					else if (m_bIncludeSpaces)
					{
						m_bNoSpace = true;
					}

					m_sCurrentPageBreakValue = pNode.SortHeaderData.GetSortString();
					m_bPageBreakValueSet = true;
				}
			}
		}

		// helper function for ProcessTree
		public override void ProcessTreeInternationalized(MarkupListDataModel model, MarkupListItem pNode, List<MarkupListItem> pNodes)
		{
			// Uses the same layout as ProcessTree, but child rows go through the font-mapped
			// international path. The column index given to AddRightAlignColumn and InsertTotal
			// also counts hidden columns, because no Visible check is made here.
			ProcessTreePageBreak(model, pNode, pNodes);

			// Starts a new page first if the 10-point group header would cross the bottom margin.
			if (m_fCurrentYOffset - GROUP_HEADER_HEIGHT < m_fMarginBottom)
				FlushPage(0);

			m_fCurrentYOffset -= GROUP_HEADER_HEIGHT;

			float headerHeight = 3.9999998f;
			float headerOffset = m_fCurrentYOffset;

			List<string> totalsHeader = new List<string>();
			List<string> totalsValues = new List<string>();
			List<AMarkupDataItem> subItems = GetSubItems(model, pNode);
			List<string> columnHeaders = GetColumnHeaders(model, false);
			// Index 0 is skipped, since it holds the markup column that chooses the header style
			// below. Every other column whose group copy string is non-empty is marked
			// right-aligned and, when totals are on, becomes a "Header: value" entry.
			for (int i = 1; i < subItems.Count; i++)
			{
				AMarkupDataItem item = subItems[i];
				string columnHeader = columnHeaders[i];
				string copyString = item.GetCopyString();
				if (!string.IsNullOrEmpty(copyString))
				{
					AddRightAlignColumn(i);
					if (m_bIncludeTotals)
					{
						string hText = (columnHeader + ": ");
						totalsHeader.Add(hText);
						totalsValues.Add(copyString);
						InsertTotal(i, copyString);
					}
				}
			}

			float totalsHeight = TotalsHeight(totalsHeader, totalsValues, headerHeight);

			m_fCurrentYOffset -= totalsHeight;

			int count = pNodes.Count;
			if (count > 0)
			{
				// With m_bPreDrawFirstItem set, the first row is drawn before the header. If that
				// row starts a new page, it updates headerOffset by reference, and the header,
				// lines and totals below follow it onto that page.
				if (m_bPreDrawFirstItem)
				{
					m_fCurrentYOffset -= headerHeight;
					if (Canceled) return;
					ProcessNodeInternationalized(model, pNodes[0], ref m_iMarkupIndex, 0, true, headerHeight, totalsHeight, ref headerOffset);
				}
			}

			// first parent item decides header type (color or page #)
			var groupHeaderItem = pNode.Data[model.Columns[MARKUP_COLUMN_INDEX].Key];
			if (groupHeaderItem is MarkupColorDataItem)
				DrawColorAsGroupHeader(groupHeaderItem, headerOffset);
			else
				ProcessGroupHeader(headerOffset, pNode.SortHeaderData, pNode);

			if (count > 0)
			{
				if (!m_bPreDrawFirstItem)
				{
					if (Canceled) return;
					ProcessNodeInternationalized(model, pNodes[0], ref m_iMarkupIndex, 0, true, headerHeight, totalsHeight, ref headerOffset);
				}
			}

			DrawFirstGroupHeaderLine(headerOffset);
			DrawTotals(totalsHeader, totalsValues, headerOffset - GROUP_HEADER_HEIGHT * m_fLeading);
			DrawLastGroupHeaderLine(headerOffset - totalsHeight - headerHeight);

			if (count > 0) // Any children?
			{
				MarkupListItem currentNode = pNodes[0];
				var currentAnnot = currentNode.Annotation;
				// A grouped parent is replaced by its node found in the model, and that node's
				// children are drawn at level 1. Only children with no GroupNesting are drawn.
				// After each one, the reply point list is cut back to the single top-level entry.
				if (currentAnnot != null && currentAnnot.IsGroupedParent)
					currentNode = FindNode(model, currentAnnot);

				if (currentNode != null)
				{
					foreach (MarkupListItem childNode in currentNode.Children)
					{
						// If this is a canceled print, return;
						if (Canceled)
							return;
						// Process child nodes
						if (childNode.GroupNesting == null)
						{
							float nodeHeight = 0; // dummy
							ProcessNodeInternationalized(model, childNode, ref m_iMarkupIndex, 1, false, 0, 0, ref nodeHeight);
							int nLevel;
							while ((nLevel = m_oReplyLinePoints.Count) > 1)
								m_oReplyLinePoints.RemoveAt(nLevel - 1);
						}
					}
				}
				for (int i = 1; i < count; i++)
				{
					if (Canceled) return;
					MarkupListItem node = pNodes[i];
					float nodeHeight = 0; // dummy
					ProcessNodeInternationalized(model, node, ref m_iMarkupIndex, 0, false, 0, 0, ref nodeHeight);
				}
			}
		}

		/// <summary>
		/// Returns 0 for null lists, and 0 unless totals are on and at least one entry exists.
		/// Otherwise it returns the number of wrapped totals lines times 11.5 points, so entries
		/// that wrap onto two lines give 23.
		/// </summary>
		private float TotalsHeight(List <string> pTotalsHeader, List<string> pTotalsValues, float pHeaderHeight)
		{
			if (pTotalsHeader == null || pTotalsValues == null)
			{
				return 0;
			}

			float totalsHeight = 0;
			if (m_bIncludeTotals && pTotalsHeader.Count > 0)
			{
				StringBuilder totalsString = new StringBuilder();
				foreach (string chunk in pTotalsHeader)
				{
					totalsString.Append(chunk);
				}

				string fontRes;
				IBuilderFont boldFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", totalsString.ToString(), out fontRes);
				List<int> whereToDraw = GetLastItemOnEachLine(pTotalsHeader, pTotalsValues, boldFont);
				totalsHeight += whereToDraw.Count * GROUP_HEADER_HEIGHT * m_fLeading;
			}

			return totalsHeight;
		}


		/// <summary>
		/// Processes a node that is being summarized
		/// </summary>
		/// <param name="node">The node to process</param>
		/// <param name="summary">the string that is being created for the pdf</param>
		public override void ProcessTree(MarkupListDataModel model, MarkupListItem pNode, List<MarkupListItem> pNodes)
		{
			// Plain counterpart of ProcessTreeInternationalized: it draws a group header, totals
			// and the first row, then that row's replies, then the remaining rows. Totals here
			// count only visible columns, so colCount is the position among visible columns passed
			// to AddRightAlignColumn and InsertTotal.
			ProcessTreePageBreak(model, pNode, pNodes);
			// The header-space check runs only when the first item is drawn first; otherwise the
			// header is placed at the current cursor without this check.
			if (m_bPreDrawFirstItem)
			{
				if (m_fCurrentYOffset - GROUP_HEADER_HEIGHT < m_fMarginBottom)
					FlushPage(0);
			}
			m_fCurrentYOffset -= GROUP_HEADER_HEIGHT;

			float headerHeight = 3.9999998f;
			float headerOffset = m_fCurrentYOffset;

			List<string> totalsHeader = new List<string>();
			List<string> totalsValues = new List<string>();
			List<AMarkupDataItem> subItems = GetSubItems(model, pNode);
			List<string> columnHeaders = GetColumnHeaders(model, false);

			int colCount = 0;
			for (int i = 1; i < subItems.Count; i++)
			{
				AMarkupDataItem item = subItems[i];
				string columnHeader = columnHeaders[i];

				if (item.Column.Visible)
				{
					colCount++;
					string copyString = item.GetCopyString();
					if (!string.IsNullOrEmpty(copyString))
					{
						AddRightAlignColumn(colCount);
						if (m_bIncludeTotals)
						{
							string hText = (columnHeader + ": ");
							totalsHeader.Add(hText);
							totalsValues.Add(copyString);
							InsertTotal(colCount, copyString);
						}
					}
				}
			}

			float totalsHeight = TotalsHeight(totalsHeader, totalsValues, headerHeight);

			m_fCurrentYOffset -= totalsHeight;

			int count = pNodes.Count;
			if (count > 0)
			{
				if (m_bPreDrawFirstItem)
				{
					m_fCurrentYOffset -= headerHeight;
					if (Canceled) return;
					ProcessNode(model, pNodes[0], ref m_iMarkupIndex, 0, true, headerHeight, totalsHeight, ref headerOffset);
				}
			}

			// first parent item decides header type (color or page #)

			var groupHeaderItem = pNode.Data[model.Columns[MARKUP_COLUMN_INDEX].Key];
			if (groupHeaderItem is MarkupColorDataItem)
				DrawColorAsGroupHeader(groupHeaderItem, headerOffset);
			else
				ProcessGroupHeader(headerOffset, pNode.SortHeaderData, pNode);

			if (count > 0)
			{
				if (!m_bPreDrawFirstItem)
				{
					if (Canceled) return;
					ProcessNode(model, pNodes[0], ref m_iMarkupIndex, 0, true, headerHeight, totalsHeight, ref headerOffset);
				}
			}

			// The top line, totals and bottom line are drawn at headerOffset, which the first row
			// may have moved to a new page. The bottom line lies totalsHeight plus headerHeight
			// below that offset.
			DrawFirstGroupHeaderLine(headerOffset);
			DrawTotals(totalsHeader, totalsValues, headerOffset - GROUP_HEADER_HEIGHT * m_fLeading);
			DrawLastGroupHeaderLine(headerOffset - totalsHeight - headerHeight);

			if (count > 0) // Any children?
			{
				// Reply children of the first row are drawn here, because ProcessChildNodes skips
				// them when pFirstNode is true.
				ProcessReplyToNodes(model, pNodes[0]);
				for (int i = 1; i < count; i++)
				{
					if (Canceled) return;
					MarkupListItem node = pNodes[i];
					float nodeHeight = 0; // dummy
					ProcessNode(model, node, ref m_iMarkupIndex, 0, false, 0, 0, ref nodeHeight);
				}
			}
		}

		private void InsertSpaceTitle(string title)
		{
			InsertTitle(title);
		}


		/// <summary>
		/// Renders the part of the space's page that lies inside the space outline and the crop
		/// box, as a snapshot below the space title. Curved outlines are flattened first. An empty
		/// clip or a zero-sized bitmap returns with nothing drawn. A vector copy is used when the
		/// snapshot preference asks for one and it can be made; otherwise the bitmap is used.
		/// </summary>
		public void DrawSpace(Space space, float baseScaleX, float contextScale)
		{
			var srcPage = space.Page;

			float spaceGap = 0;

			List<BBPointF> pathPoints = null;
			if (GraphicUtil.IsRectangle(space.Path))
			{
				pathPoints = new List<BBPointF>();
				foreach (var polyItem in space.Path)
				{
					pathPoints.Add(polyItem.Point);
				}
			}
			else
			{
				pathPoints = GraphicUtil.FlattenCurve(space.Path, tolerance: CurveToleranceQuality.Medium);
			}

			Polygon poly = Polygon.Clip(new Polygon(pathPoints), Polygon.FromRectangle(space.Page.CropBox), PolygonClipModeEnu.Intersect);

			if (poly == null || poly.IsEmpty())
			{
				// No clippable area
				return;
			}
			List<BBPointF> spacePoints = poly.ToPointFs();
			for (int i = 0; i < spacePoints.Count; i++)
			{
				var pt = spacePoints[i];
				// Coordinates that are exactly zero are set to 0.1 before the bounding box and
				// clip path are built.
				if (BBMath.IsZero(pt.X)) pt.X = .1F;
				if (BBMath.IsZero(pt.Y)) pt.Y = .1F;
				spacePoints[i] = pt;
			}
			var clip = spacePoints.FindBoundingBoxPoints();

			var clipSpacePath = clip;

			// Use the scale of the space from the markup list (the scale that the tree is at),
			//  this way the pictures will be scaled properly
			float resolution;
			// A negative preference means the resolution comes from the base scale times 72 times
			// the context scale. Bitmap size is the clip size times resolution / 72, rounded. For
			// example, a 144-point-wide clip at resolution 150 gives 300 pixels, with scale 150 /
			// 72 ≈ 2.08.
			if (APreferences.Keg.SnapshotResolution < 0)
			{
				resolution = baseScaleX * PREVIEW_WIDTH * contextScale;
			}
			else
			{
				resolution = APreferences.Keg.SnapshotResolution;
			}

			clip.Location = srcPage.ConvertFromPDF(clip.X, clip.Y);
			int width = (int)((clip.Width * resolution / PREVIEW_WIDTH) + 0.5f);
			int height = (int)((clip.Height * resolution / PREVIEW_WIDTH) + 0.5f);

			if (width == 0 || height == 0)
			{
				// Sometimes it can be 0 if it comes from the MarkupList View
				return;
			}

			float scale = (float)resolution / PREVIEW_WIDTH;

			bool successDraw = false;

			PDFBitmap bmp = new PDFBitmap(width, height, PDFPixelFormat.Format24bppRgb);
			bmp.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), g =>
			{
				g.Clear(BBColor.White);
				g.ScaleTransform(scale, scale);

				// This cursor change happens inside the drawing callback, before the title. It
				// applies when no page-break value has been set yet or the group had no space.
				if (!m_bPageBreakValueSet || m_bNoSpace)
					m_fCurrentYOffset -= 7.2f;

				// Moves the clip corner to the bitmap origin for each right-angle rotation. Any
				// other Rotate value gets no translation.
				switch (srcPage.Rotate)
				{
					case 0:
						g.TranslateTransform(-clip.X, -(srcPage.Height - clip.Y - clip.Height));
						break;

					case 90:
						g.TranslateTransform(-clip.X, -(srcPage.Height - clip.Y));
						break;

					case 180:
						g.TranslateTransform(-clip.X + clip.Width, -(srcPage.Height - clip.Y));
						break;

					case 270:
						g.TranslateTransform(-clip.X + clip.Height, -(srcPage.Height - clip.Y - clip.Width));
						break;
				}

				g.ScaleTransform(1.0f / scale, 1.0f / scale);

				// Maps page coordinates into the bitmap in five steps: scale, move to the page
				// center, rotate by the page rotation, flip Y, then shift by the crop box origin
				// and half its size. This lines the clip path up with the rendered page.
				BBMatrix m = BBMatrix.Identity;
				float pageX = srcPage.Width;
				float pageY = srcPage.Height;

				m.Scale(scale, scale);
				m.Translate(pageX / 2, pageY / 2);
				m.Rotate((float)(srcPage.Rotate % 360));
				m.Scale(1f, -1f);
				m.Translate(-srcPage.CropBox.X, -srcPage.CropBox.Y);
				m.Translate(srcPage.CropBox.Width / -2, srcPage.CropBox.Height / -2);

				using (IPDFGraphicsPath p = g.CreateGraphicsPath())
				{
					for (int i = 1; i < spacePoints.Count; i++)
					{
						p.AddLine(spacePoints[i - 1], spacePoints[i]);
					}
					p.CloseFigure();
					p.Transform(m);
					g.InitializeClip();
					g.IntersectClip(p);
				}

				// The static close-button flag is turned off for the render and restored in
				// finally, even when rendering throws.
				Annotation3D.SHOW_CLOSE_BUTTON = false;
				try
				{
					var drawParams = new DrawParams
					{
						DrawAnnotations = APreferences.Keg.SnapshotIncludeMarkups,
						NoClip = true
					};
					RenderServiceRequest renderRequest = new RenderServiceRequest(srcPage)
					{
						Graphics = g,
						ClipRect = BBRectangleF.Empty,
						DrawParams = drawParams,
						Scale = scale,
						BaseScale = baseScaleX
					};

					var renderServiceResponse = Revu.Application.RenderService.ProcessRenderRequest(renderRequest);
					successDraw = renderServiceResponse.DrawResult == DrawResult.Success;
				}
				finally
				{
					Annotation3D.SHOW_CLOSE_BUTTON = true;
				}
			});

			if (successDraw)
			{
				// Starts a new page before the title when a page-break value was already set or
				// the group had no space.
				if (m_bPageBreakValueSet || m_bNoSpace)
					AddPage();
				InsertSpaceTitle(space.FullTitle);
				// The available width subtracts the left and right margins.
				float availableWidth = m_fWidth - (m_fMarginLeft + m_fMarginRight);
				float availableHeight = m_fCurrentYOffset - (m_fMarginTop + m_fMarginBottom);

				var stream = APreferences.Keg.SnapshotTakeVector ? CreateSnapshotFromSpace(space, clipSpacePath, spacePoints) : null;
				if (stream != null)
				{
					float imageWidth = stream.BBox.Width;
					float imageHeight = stream.BBox.Height;
					// Each check scales both sides by the same factor, so the aspect ratio is
					// kept. For example, an 800 × 400 image in 540 points of width becomes 540 ×
					// 270, and shrinks again only if 270 exceeds the available height.
					if (imageWidth > availableWidth)
					{
						float newScale = availableWidth / imageWidth;
						imageWidth = imageWidth * newScale;
						imageHeight = imageHeight * newScale;
					}
					if (imageHeight > availableHeight)
					{
						float newScale = availableHeight / imageHeight;
						imageWidth = imageWidth * newScale;
						imageHeight = imageHeight * newScale;
					}
					m_oReportBuilder.AddMarkupFromCopy(stream, new BBRectangleF(m_fMarginLeft, m_fCurrentYOffset - imageHeight,
						imageWidth, imageHeight), false, 0, 0);
					// The gap comes only from the vector copy's box height. In the bitmap branch
					// it stays 0, so the final step lowers the cursor by only PREVIEW_WIDTH / 8 =
					// 9 points.
					spaceGap = stream.BBox.Height;
				}
				else
				{
					float imageWidth = bmp.Width;
					float imageHeight = bmp.Height;
					if (imageWidth > availableWidth)
					{
						float newScale = availableWidth / imageWidth;
						imageWidth = imageWidth * newScale;
						imageHeight = imageHeight * newScale;
					}
					if (imageHeight > availableHeight)
					{
						float newScale = availableHeight / imageHeight;
						imageWidth = imageWidth * newScale;
						imageHeight = imageHeight * newScale;
					}
					m_oReportBuilder.AddImage(bmp,  new BBRectangleF(m_fMarginLeft, m_fCurrentYOffset - imageHeight,
						imageWidth, imageHeight), 96);
				}
			}
			bmp.Dispose();
			m_fCurrentYOffset -= spaceGap + PREVIEW_WIDTH/8;
		}

		/// <summary>
		/// Copies the space's page into a temporary document, prepares its markups and wraps the
		/// clip region as a snapshot stamp inside a CopyItem. Any exception is reported and null is
		/// returned. The temporary document is closed in every case.
		/// </summary>
		private CopyItem CreateSnapshotFromSpace(Space space, BBRectangleF pClipRectangle, List<BBPointF> pClipPath, bool includeSpace = false)
		{
			CopyItem copyItem = null;
			Document tempDoc = null;
			try
			{
				Document oldDoc = space.Document;
				tempDoc = Documents.CreateTempDocument("spaceTemp.pdf");
				List<int> pages = new List<int>();
				pages.Add(space.Page.Index);
				tempDoc.DocCatalog.Pages.Insert(0, oldDoc, pages);

				if (oldDoc.RemoteDocument != null)
				{
					// For a remote document, its markups are committed into the temporary copy
					// through the invoker, so the copied page carries them.
					Redline.Core.GetInvoker().Invoke(new ARemoteDocument.HandlerCommitMarkups(oldDoc.RemoteDocument.CommitMarkups), tempDoc, pages);
				}

				Page tempPage = tempDoc.DocCatalog.Pages[0];

				bool showSpaceMarkups = APreferences.Keg.SnapshotIncludeMarkupsFromSpaces && space != null;
				bool showPageMarkups = APreferences.Keg.SnapshotIncludeMarkups && space == null;

				if (showSpaceMarkups || showPageMarkups)
				{
					List<Annotation3D> processed = new List<Annotation3D>();
					List<Annotation> toBringToFront = new List<Annotation>();
					List<Annotation> toDelete = new List<Annotation>();
					var images = new List<Tuple<PDFBitmap, BBRectangleF>>();

					tempPage.Annotations.Load(release: false, load3d: true);
					// A markup is marked filtered when the model has no node for it or that node
					// is filtered. Each 3D annotation with a matching MD5 on the source page is
					// rendered to a static image at the source annotation's size and recorded for
					// replacement.
					foreach (Annotation ann in tempPage.Annotations)
					{
						AnnotationMarkup annMarkup = ann as AnnotationMarkup;
						if (annMarkup != null)
						{
							MarkupListItem node = _model.FindNode(annMarkup);
							annMarkup.Filtered = node == null || node.Filtered;
						}
						else if (ann is Annotation3D)
						{
							var annot3D = ann as Annotation3D;

							var space3D = space.Page.Annotations.FirstOrDefault(i => i is Annotation3D && ((Annotation3D)i).GetMD5() == annot3D.GetMD5());
							var annot3Dpage = space3D != null ? space3D as Annotation3D : null;
							if (annot3Dpage != null)
							{
								processed.Add(annot3D);
								PDFBitmap bmp = annot3D.Scene.GetImageStatic(annot3Dpage.Rect.Width, annot3Dpage.Rect.Height);
								images.Add(new Tuple<PDFBitmap, BBRectangleF>(bmp, annot3D.Rect));
							}
						}
					}

					// update the views with current annotations
					foreach (Annotation ann in tempPage.Annotations)
					{
						// A markup bound to a 3D view is kept and brought to front only when its
						// 3D annotation was replaced and the view is in the scene's view.
						// Otherwise the markup is deleted.
						AnnotationMarkup ann2 = ann as AnnotationMarkup;
						if (ann2 != null && ann2.Annotation3D != null && ann2.View3D != null)
						{
							var space3D = space.Page.Annotations.FirstOrDefault(i => i is Annotation3D && ((Annotation3D)i).GetMD5() == ann2.Annotation3D.GetMD5());
							var annot3Dpage = space3D != null ? space3D as Annotation3D : null;
							if (annot3Dpage != null && processed.Contains(ann2.Annotation3D) && annot3Dpage.Scene.InView(ann2.View3D))
							{
								toBringToFront.Add(ann2);
							}
							else
							{
								toDelete.Add(ann2);
							}
						}
					}

					// Kept markups are unbound from their 3D annotation before the 3D annotations
					// are deleted. The static images are then added at the old rectangles, and
					// visible markups, form fields and 3D content are flattened into the page.
					foreach (var item in toBringToFront)
					{
						var annItem = item as AnnotationMarkup;
						if (annItem != null)
							annItem.UnbindAnnotation3D();
					}
					foreach (var item in toDelete)
					{
						tempPage.Annotations.Delete(item);
					}
					foreach (var annot3D in processed)
					{
						tempPage.Annotations.Delete(annot3D);
					}

					foreach (var imageInfo in images)
					{
						var image = tempPage.Annotations.Add(AnnotationTypeEnu.BBImage) as AnnotationBBImage;
						image.PDFBitmap = imageInfo.Item1;
						image.ImageType = DradeZa.PDFTypes.ImageTypeEnum.PNGCompressed;
						image.RectangleF = imageInfo.Item2;
						image.Rebuild();
					}

					tempPage.Annotations.BringToFront(toBringToFront, false);
					var flattenOptions = new FlattenMarkupOptions(Documents, saveMarkupState: false)
					{
						MarkupSet = FlattenMarkupOptions.MarkupSetEnum.Visible,
						FlattenFormFields = true,
						Flatten3D = true
					};
					tempPage.FlattenMarkups(flattenOptions, throwExceptionIfFails: true);
				}

				AnnotationBRXStamp spaceStamp = (AnnotationBRXStamp)tempPage.Annotations.Add(AnnotationTypeEnu.BRXStamp);
				spaceStamp.Snapshot = true;

				// If the stamp cannot take the clipped page, it is deleted and no copy is
				// produced.
				if (!spaceStamp.SetPageAsStamp(tempPage, pClipRectangle, pClipPath, true))
				{
					tempPage.Annotations.Delete(spaceStamp);
					spaceStamp = null;
				}

				if (spaceStamp != null)
				{
					if (space != null)
					{
						if (includeSpace)
						{
							List<PolyPointItem> spacePoints = new List<PolyPointItem>();
							foreach (PolyPointItem ppt in space.Path)
							{
								spacePoints.Add(ppt.Clone());
							}
							spaceStamp.StoreSpaceInformation(space.Title, spacePoints);
						}
					}
					copyItem = new CopyItem(tempPage);
					copyItem.AddItem(spaceStamp, spaceStamp.RectangleF);
					copyItem.StoreGlobalResources();
				}

			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				// The temp document is closed even if an earlier step throws.
				if (tempDoc != null)
					Documents.Close(tempDoc, false);
			}

			return copyItem;
		}

		/// <summary>
		/// Draws the reply children of the given node at level 1, after swapping a grouped parent
		/// for its model node. After each reply, the reply point list is cut back to the top-level
		/// entry, so the next sibling connects to the parent row.
		/// </summary>
		protected void ProcessReplyToNodes(MarkupListDataModel model, MarkupListItem node)
		{
			if (node.Annotation != null && node.Annotation.IsGroupedParent)
				node = FindNode(model, node.Annotation);

			if (node != null)
			{
				foreach (MarkupListItem childNode in node.Children)
				{
					// If this is a canceled print, return;
					if (Canceled)
						return;
					// Process child nodes
					if (childNode.IsReply)
					{
						float nodeHeight = 0; // dummy
						ProcessNode(model, childNode, ref m_iMarkupIndex, 1, false, 0, 0, ref nodeHeight);
						int nLevel;
						while ((nLevel = m_oReplyLinePoints.Count) > 1)
							m_oReplyLinePoints.RemoveAt(nLevel - 1);
					}
				}
			}
		}

		/// <summary>
		/// Breaks totals into lines greedily: entries are appended while the measured line still
		/// fits between the margins, and the index of the last entry on each line is recorded. For
		/// example, with three entries where the third overflows, the result is [1, 2]: entries 0
		/// and 1 on line one, entry 2 on line two.
		/// </summary>
		private List<int> GetLastItemOnEachLine(List<string> pTotalsHeader, List<string> pTotalsValues, IBuilderFont pBoldFont)
		{
			List<int> whereToDraw = new List<int>();
			string currentLine = String.Empty;
			float currentLineLength = 0;
			for (int i = 0; i < pTotalsHeader.Count; i++)
			{
				string str = currentLine + pTotalsHeader[i] + pTotalsValues[i];
				// Measures at size 10 and multiplies by GROUP_HEADER_HEIGHT, 10, to get the width
				// in points.
				currentLineLength = FontRenderer.MeasureStringWidth(pBoldFont.Font, str, 10) * GROUP_HEADER_HEIGHT;
				if (m_fMarginLeft + currentLineLength + m_fMarginRight > m_fWidth)
				{
					whereToDraw.Add(i - 1);
					currentLine = pTotalsHeader[i] + pTotalsValues[i] + " ";
				}
				else
				{
					currentLine = str;
				}
				if (i < pTotalsHeader.Count - 1)
				{
					currentLine += " ";
				}
				else
				{
					whereToDraw.Add(i);
				}
			}

			return whereToDraw;
		}

		/// <summary>
		/// Writes totals line by line using the breaks from GetLastItemOnEachLine. Labels are bold
		/// and values regular, both at 10 points. A space follows each entry except the last, and
		/// lines are 11.5 points apart.
		/// </summary>
		protected virtual void DrawTotals(List<string> pTotalsHeader, List<string> pTotalsValues, float pHeaderOffset)
		{
			if (!m_bIncludeTotals || pTotalsHeader.Count == 0)
			{
				return;
			}

			StringBuilder totalsString = new StringBuilder();

			foreach (string chunk in pTotalsHeader)
			{
				totalsString.Append(chunk);
			}

			String boldFontRes = null;
			IBuilderFont boldFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", totalsString.ToString(), out boldFontRes);

			List<int> whereToDraw = GetLastItemOnEachLine(pTotalsHeader, pTotalsValues, boldFont);

			PDFContentBuilder ops = m_oReportBuilder.PCB;

			float currentHeight = pHeaderOffset;

			String regFontRes = null;
			IBuilderFont regFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", totalsString.ToString(), out regFontRes);
			int count = pTotalsHeader.Count;
			int startIndex = 0;
			for (int i = 0; i < whereToDraw.Count; i++)
			{
				int endIndex = whereToDraw[i];

				ops.BeginText();
				ops.TextStartLine(m_fMarginLeft, currentHeight);
				for (int j = startIndex; j <= endIndex; j++)
				{
					ops.SetTextFont(boldFontRes, GROUP_HEADER_HEIGHT);
					string header = pTotalsHeader[j];
					ops.TextShow(boldFont.EncodeStringForContentStream(header));

					ops.SetTextFont(regFontRes, GROUP_HEADER_HEIGHT);
					string value = pTotalsValues[j].CleanNonBreakingSpaces(); // This is here for backwards compatibility.
					ops.TextShow(regFont.EncodeStringForContentStream(value + (j < count - 1 ? " " : String.Empty)));
				}
				ops.EndText();
				if (i != whereToDraw.Count - 1)
				{
					currentHeight -= GROUP_HEADER_HEIGHT * m_fLeading;
				}

				startIndex = endIndex + 1;
			}
		}

		/// <summary>
		/// Shows each label and value pair on its own line at 9 points, skipping empty labels. It
		/// moves down 10.35 points between lines, but not after the last one. The caller must
		/// already have begun the text object and set its start point.
		/// </summary>
		private void DrawText(List<FontMappedString> pDataText, List<FontMappedString> pHeaderText,
			String[] dataFontResources, String[] headerFontResources)
		{
			for (int i = 0; i < pDataText.Count; i++)
			{
				FontMappedString headerStr = pHeaderText[i];

				if (headerStr.Text.Length > 0)
				{
					m_oReportBuilder.TextShow(headerStr, 9);
				}

				FontMappedString dataStr = pDataText[i];
				m_oReportBuilder.TextShow(dataStr, 9);

				if (i != pDataText.Count - 1)
				{
					m_oReportBuilder.PCB.TextStartLine(0, -9 * m_fLeading);
				}
			}
		}

		/// <summary>
		/// Uses the same line layout with named font resources. A non-empty label is shown in bold,
		/// then the font switches back to regular for the value. A null value is shown as empty
		/// text. The caller sets the regular font before the first line.
		/// </summary>
		private void DrawText(List<string> pDataText, List<string> pHeaderText, string pBoldRes, IBuilderFont pBoldFont, String pRes, IBuilderFont pFont)
		{
			for (int i = 0; i < pDataText.Count; i++)
			{
				string headerStr = pHeaderText[i];
				string dataStr = pDataText[i];

				if (dataStr == null)
				{
					dataStr = string.Empty;
				}

				if (headerStr.Length > 0)
				{
					m_oReportBuilder.PCB.SetTextFont(pBoldRes, 9);
					m_oReportBuilder.PCB.TextShow(pBoldFont.EncodeStringForContentStream(headerStr));
					m_oReportBuilder.PCB.SetTextFont(pRes, 9);
				}
				m_oReportBuilder.PCB.TextShow(pFont.EncodeStringForContentStream(dataStr));

				if (i != pDataText.Count - 1)
				{
					m_oReportBuilder.PCB.TextStartLine(0, -9 * m_fLeading);
				}
			}
		}

		/// <summary>
		/// Reports progress and marks the node processed. Except for the first node of a group, it
		/// then draws the node's reply children one level deeper. After each reply, the point list
		/// is trimmed back to nLvl entries, so siblings share the same parent connector. Replies of
		/// the first node are drawn by the calling tree method instead.
		/// </summary>
		protected void ProcessChildNodes(MarkupListItem pNode, bool pFirstNode, int pLevel, MarkupListDataModel model, ref int pIndex)
		{
			if (Canceled)
				return;

			m_oSummaryTracker.UpdateProgress();
			// Process child nodes
			m_oProcessedNodes.Add(pNode.ID);
			if (!pFirstNode)
			{
				foreach (MarkupListItem childNode in pNode.Children)
				{
					// If this is a canceled print, return;
					if (Canceled)
						return;
					// Process child nodes
					if (childNode.IsReply)
					{
						float nodeHeight = 0; // dummy
						int nLvl = pLevel + 1; // initial level for child nodes
						if (m_bUseInternationalVersion)
							ProcessNodeInternationalized(model, childNode, ref pIndex, nLvl, false, 0, 0, ref nodeHeight);
						else
							ProcessNode(model, childNode, ref pIndex, nLvl, false, 0, 0, ref nodeHeight);
						int nLevel;
						while ((nLevel = m_oReplyLinePoints.Count) > nLvl)
							m_oReplyLinePoints.RemoveAt(nLevel - 1);
					}
				}
			}
		}

		/// <summary>
		/// Fills a rectangle in the given color with a light gray outline, keeping the graphics
		/// state local.
		/// </summary>
		protected void DrawColorBox(BBRectangleF pRect, BBColor pColor)
		{
			PDFContentBuilder ops = m_oReportBuilder.PCB;
			ops.Push();
			ops.SetFillRGB(pColor);
			ops.SetStrokeRGB(BBColor.LightGray);
			ops.Rectangle(pRect);
			ops.FillStroke();
			ops.Pop();
		}

		#region Methods for Handling International Strings (UNICODE)

		/// <summary>
		/// Collects every character that the font at fontIndex renders across all the strings, and
		/// always adds a space.
		/// </summary>
		private static HashSet<char> GetCharacterSet(List<FontMappedString> strings, int fontIndex)
		{
			HashSet<char> characterSet = new HashSet<char>();

			foreach (var str in strings)
			{
				characterSet.UnionWith(str.GetCharacterSet(fontIndex));
			}

			characterSet.Add(' ');

			return characterSet;
		}

		private static FontMappedString GetFontMappedString(ReportBuilder builder, string str, bool useBold, out string[] resourceNames)
		{
			var stringList = new List<string> { str };
			return GetFontMappedStringList(builder, stringList, useBold, out resourceNames)[0];
		}

		/// <summary>
		/// Each FontMappedString adds the fonts it needs to the shared list, so once every string
		/// is mapped the list holds each font in use. Each font is then registered with the builder
		/// together with the characters it must cover. resourceNames[i] is the resource for font i,
		/// and entry 0 is the one ProcessNodeInternationalized selects before drawing text.
		/// </summary>
		private static List<FontMappedString> GetFontMappedStringList(ReportBuilder builder, List<string> strings, bool useBold, out string[] resourceNames)
		{
			var fontCache = PDFFactory.Worker.GetFontCache();
			var fonts = new List<AFontItem>();
			var fms = strings.Select(str => new FontMappedString(str, fontCache, fonts, useBold, false, "Helvetica")).ToList();
			
			resourceNames = new string[fonts.Count];

			for (int i = 0; i < fonts.Count(); ++i)
			{
				string resName;
				builder.GetFont(fonts[i], GetCharacterSet(fms, i), out resName);
				resourceNames[i] = resName;
			}

			return fms;
		}

		#endregion Methods for Handling International Strings (UNICODE)

		/// <summary>
		/// True only for non-reply nodes whose page-break property is set, present in the node's
		/// data and different from the stored value. An empty property turns the check off.
		/// </summary>
		private bool HasPageBreakValueChanged(MarkupListItem node)
		{
			return !string.IsNullOrEmpty(m_sInsertPageBreakPer) &&
					!node.IsReply && node.Data.ContainsKey(m_sInsertPageBreakPer) &&
					!node.Data[m_sInsertPageBreakPer].GetSortString().Equals(m_sCurrentPageBreakValue);
		}

		/// <summary>
		/// Lays out one markup row with font-mapped strings. It builds parallel label and value
		/// lists from the visible columns, word wraps them, and sizes the row from its lines,
		/// preview and comments. After breaking the page if needed, it draws the text, color box,
		/// comments, preview or reply arrow, and photos, then recurses into replies. The labels
		/// live in the shared m_oHeaderText, which stays valid only until the next row starts.
		/// </summary>
		private void ProcessNodeInternationalized(MarkupListDataModel model, MarkupListItem pNode, ref int pIndex, int pLevel, bool pFirstNode, float pHeaderHeight, float pTotalsHeight, ref float pHeaderOffset)
		{
			// A changed page-break value starts a new page here, except for the first value seen.
			// The value is stored so later checks compare against it.
			if (HasPageBreakValueChanged(pNode))
			{
				if (m_bPageBreakValueSet)
				{
					AddPage();
				}
				m_sCurrentPageBreakValue = pNode.Data[m_sInsertPageBreakPer].GetSortString();
				m_bPageBreakValueSet = true;
			}

			List<AMarkupDataItem> subItems = GetSubItems(model, pNode); //this makes new amarkup data items from the pNode entries
			List<string> columnHeaders = GetColumnHeaders(model, false);

			// These are temporary annotations that get inserted to the temp page and 
			// then removed after the data is captured to strings, which are then inserted into the PDF.
			Annotation templateTextAnoation = TempPage.Annotations.Add(AnnotationTypeEnu.FreeformTxt);
			AMarkupDataItem item = null;

			m_oHeaderText.Clear();
			List<string> dataText = new List<string>();
			List<int> wordWrapList = new List<int>();
			m_oColumnWidths.Clear();
			m_oAnnotColor = BBColor.Red;
			m_iPrimarySortIndex = 0;
			m_iColorIndex = -1;
			m_iStatusIndex = -1;

			bool hasPhotos = pNode.AttachmentCount > 0;

			// As in ProcessNode, hidden columns are skipped, but a status list split by '|' is not
			// marked for word wrapping.
			for (int i = 0; i < subItems.Count; i++)
			{
				AMarkupDataItem dataItem = subItems[i];
				MarkupListColumnDefinition column = dataItem.Column;

				if (!column.Visible)
				{
					continue;
				}

				AddColumnWidth(column.SerializationKey, (int)column.Width);

				// Records the index within subItems, which counts hidden columns as well.
				if (column.Key.Equals(model.SortProperties[0].Item1))
				{
					m_iPrimarySortIndex = i;
				}

				if (column.Key == "Subject")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrAutoCompleteCategorySubject + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Lock")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrFeatureLock + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Status")
				{
					m_iStatusIndex = m_oHeaderText.Count;
					string statusString = dataItem.GetSummaryString();
					string[] statusStrings = statusString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					m_oHeaderText.Add(CoreLoc.Translated.StrStatus + ": ");
					if (statusStrings.Length <= 1)
						dataText.Add(statusString);
					else
						UpdateMultiLineStatusText(statusStrings, dataText);
				}
				else if (column.Key == "Checkmark")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrCheckmark + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Author")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrAuthor + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Date")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrColumnDate + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Creation Date")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrCreationDate + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Color")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrBlendModeColor + ": ");
					var colorDataItem = dataItem as MarkupColorDataItem;
					if (colorDataItem != null)
					{
						m_oAnnotColor = colorDataItem.Color;
						dataText.Add("");
						// Records the label line that will carry the color box. Word wrapping
						// below moves this index when lines are inserted above it.
						m_iColorIndex = m_oHeaderText.Count - 1;
					}
					else
					{
						dataText.Add(dataItem.GetSummaryString());
					}
				}
				else if (column.Key == "Comments")
				{
					item = dataItem;
					AddCommentsColumn(dataText, dataItem.GetSummaryString());
				}
				else
				{
					// Only columns without a fixed label are marked for word wrapping here, so
					// fixed fields such as Author stay on one line.
					string hText = (columnHeaders[i] + ": ");
					m_oHeaderText.Add(hText);
					dataText.Add(dataItem.GetSummaryString());
					wordWrapList.Add(m_oHeaderText.Count - 1);
				}
			}

			string[] headerFontResources;
			List<FontMappedString> headerMappedText = GetFontMappedStringList(m_oReportBuilder, m_oHeaderText, true, out headerFontResources);
			string[] dataFontResources;
			List<FontMappedString> dataMappedText = GetFontMappedStringList(m_oReportBuilder, dataText, false, out dataFontResources);

			WordWrap(wordWrapList, headerMappedText, dataMappedText, hasPhotos);

			// Places the comments block beside the text column. With 36-point margins on a
			// 612-point page, it starts at 36 + 72 + 252 + 4 = 364 and is 612 - 36 - 364 - 4 = 208
			// wide. With photos, it starts at 256 and is still 208 wide after the 108-point photo
			// column is removed.
			float annotationAvailableWidth = ANNOTATION_SUMMARY_WIDTH;
			if (hasPhotos)
			{
				annotationAvailableWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
			}

			float annotationLeftOffset = m_fMarginLeft + m_fPreviewWidth + annotationAvailableWidth + 4f;
			float annotationWidth = m_fWidth - m_fMarginRight - annotationLeftOffset - 4f;

			if (hasPhotos)
			{
				annotationWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
			}

			BBRectangleF annotationRect = new BBRectangleF(annotationLeftOffset, m_fCurrentYOffset, annotationWidth, m_fPreviewHeight - 8);
			PCBRTRenderer commentsRenderer = null;
			PDFRichText richText = null;
			if (item != null)
			{
				// With the rich-text preference on and an annotation present, the annotation's own
				// rich text is used; otherwise the comment string is wrapped in 9-point Helvetica
				// rich text. Its preferred size sets the block height, and the block is placed 8
				// points below the cursor.
				if (pNode.Annotation != null && APreferences.Keg.MarkupTabUseRichText)
				{
					richText = pNode.Annotation.RichText;
				}
				else
				{
					richText = new PDFRichText(templateTextAnoation, "font: Helvetica,sans-serif 9.0pt; text-align:left; color:#000000", false, true);
					richText.Add(item.ToString());
				}

				if (richText != null && richText.Count > 0)
				{
					commentsRenderer = new PCBRTRenderer(richText, annotationRect, m_oReportBuilder.PCB, ARTRenderer.DisplayModeEnu.Printer);
					var richTextAnnotationPreferredSize = commentsRenderer.GetPreferredSize();
					annotationRect.Height = richTextAnnotationPreferredSize.Height;
					annotationRect.Y = m_fCurrentYOffset - richTextAnnotationPreferredSize.Height - 8;
				}
			}

			// Row height is the larger of the text block and the preview box, then the larger of
			// that and the comments block. For example, five lines give 9 × 1.15 × 5 + 8 = 59.75,
			// which exceeds the 54-point preview.
			float rowHeight = Math.Max(9 * m_fLeading * dataMappedText.Count + 8, m_fPreviewHeight);
			if (commentsRenderer != null)
			{
				rowHeight = Math.Max(rowHeight, annotationRect.Height);
			}
			float annotChartRectangleAspactRatio = m_fPreviewWidth / m_fPreviewHeight;

			if (ProcessRow(dataText, pNode.Annotation, pLevel, pNode, pFirstNode, model, ref pIndex, annotChartRectangleAspactRatio, m_oAnnotColor))
			{
				return;
			}

			bool forceAddPage = false;

			if (HasPageBreakValueChanged(pNode))
			{
				if (m_bPageBreakValueSet)
				{
					forceAddPage = true;
				}
				m_sCurrentPageBreakValue = pNode.Data[m_sInsertPageBreakPer].GetSortString();
				m_bPageBreakValueSet = true;
			}

			float offset = pFirstNode ? pHeaderHeight + pTotalsHeight : 0;

			// For the first row, the group header and totals heights are added to the fit check.
			// After a flush, the cursor skips the group header space and the new header offset is
			// handed back to the caller. The comments block is then rebuilt at the new position.
			if (forceAddPage || m_fCurrentYOffset - rowHeight - offset < m_fMarginBottom)
			{
				FlushPage(pLevel);

				if (pFirstNode)
					m_fCurrentYOffset -= GROUP_HEADER_HEIGHT;

				// Fonts are mapped again after the new page, so the resource names used below come
				// from calls made after that page started.
				headerMappedText = GetFontMappedStringList(m_oReportBuilder, m_oHeaderText, true, out headerFontResources);
				dataMappedText = GetFontMappedStringList(m_oReportBuilder, dataText, false, out dataFontResources);

				pHeaderOffset = m_fCurrentYOffset;
				m_fCurrentYOffset -= offset;

				if (commentsRenderer != null)
				{
					annotationRect = new BBRectangleF(annotationLeftOffset, m_fCurrentYOffset, annotationWidth, m_fPreviewHeight - 8);
					commentsRenderer = new PCBRTRenderer(richText, annotationRect, m_oReportBuilder.PCB, ARTRenderer.DisplayModeEnu.Printer);
					var richTextAnnotationPreferredSize = commentsRenderer.GetPreferredSize();
					annotationRect.Height = richTextAnnotationPreferredSize.Height;

					annotationRect.Y = m_fCurrentYOffset - richTextAnnotationPreferredSize.Height - 8;
				}
			}

			var ops = m_oReportBuilder.PCB;
			// Rows after the first get a dashed separator from the text column to the right
			// margin.
			if (!pFirstNode)
			{
				ops.SetDashPattern(new[] { 2f, 2f }, 0);
				ops.MoveTo(m_fMarginLeft + m_fPreviewWidth, m_fCurrentYOffset);
				ops.LineTo(m_fWidth - m_fMarginRight, m_fCurrentYOffset);
				ops.Stroke();
				ops.SetDashPattern(new float[] { }, 0);
			}

			float posY = m_fCurrentYOffset; // saves current y pos for the aphoto sub

			ops.BeginText();
			ops.SetTextFont(dataFontResources[0], 9);
			// The first baseline sits 13 points below the row top, and DrawText steps down from
			// there.
			m_fCurrentYOffset -= 13;
			ops.TextStartLine(m_fMarginLeft + m_fPreviewWidth + 4f, m_fCurrentYOffset);

			DrawText(dataMappedText, headerMappedText, dataFontResources, headerFontResources);

			ops.EndText();

			if (m_iColorIndex >= 0)
			{
				FontMappedString strToMeasure = headerMappedText[m_iColorIndex];
				// Places the color box right after the Color label on its line. Lines are 10.35
				// points apart, so index 2 sits 20.7 points below the first baseline. x is just
				// past the measured label width.
				float y = m_fCurrentYOffset - m_iColorIndex * 9f * m_fLeading;
				float x = m_fMarginLeft + m_fPreviewWidth + 4f + strToMeasure.MeasureWidth() * 9f;

				float size = REPLY_WIDTH * m_fLeading;
				BBRectangleF rect = new BBRectangleF(x, y - (m_fLeading - 1) * 9, size, size);
				rect.Inflate(-1, -1);

				DrawColorBox(rect, m_oAnnotColor);
			}

			if (commentsRenderer != null)
			{
				ops.Push();
				richText.RenderOntoPage(commentsRenderer, m_oReportBuilder.Page, annotationRect);
				ops.Pop();
			}

			// A reply gets a connector from the parent level's point down to its mid-height, then
			// across to an arrow indented 9 points per level. If this level is new, its point is
			// added, so deeper replies start under this arrow.
			if (pNode.IsReply)
			{
				ops.Push();
				ops.SetStrokeRGB(BBColor.DarkGray);

				float x = m_fMarginLeft + pLevel * 9f;
				float y = m_fCurrentYOffset - 9f;
				ops.SetLineWidth(0.75f);
				int pos = pLevel - 1;
				var pt = m_oReplyLinePoints[pos].PointF;
				ops.MoveTo(pt);
				ops.LineTo(new BBPointF(pt.X, y + 4.5f));
				ops.LineTo(x, y + 4.5f);
				ops.Stroke();

				DrawReplyArrow(new BBRectangleF(x, y, 9, 9));

				ops.Pop();

				if (pLevel == m_oReplyLinePoints.Count)
					m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(x + 4.5f, y)));
			}
			else
			{
				// A top-level row gets a preview of its annotation, or of the node's stored
				// preview when there is no annotation. The box top is 4 points below the row top,
				// because the cursor was already lowered by 13. Hyperlinks over the box are
				// created through the invoker.
				float x = m_fMarginLeft;
				float y = m_fCurrentYOffset - m_fPreviewHeight + 9;

				BBRectangleF rect = new BBRectangleF(x, y, m_fPreviewWidth, m_fPreviewHeight);
				BBRectangleF rect2 = rect;

				if (pNode.Annotation != null)
				{
					m_oReportBuilder.AddMarkup(pNode.Annotation, rect2, m_bIncludePageContent, 4, m_fContentPadding);
				}
				else
				{
					m_oReportBuilder.AddMarkupFromCopy(pNode.Preview, rect2, m_bIncludePageContent, 4, m_fContentPadding);
				}

				if (m_bCreateHyperlinks && pNode.Annotation != null)
				{
					if (m_bAppendToCurrentPDF)
					{
						Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateHyperlink), m_oReportBuilder.Page, rect, pNode.Annotation);
					}
					else
					{
						Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateMultiDocHyperlink), m_oReportBuilder.Page, rect, pNode.Annotation);
					}
				}
			}

			// Photos fill a 108-point column at the right margin, spanning the row height less 8
			// points.
			if (hasPhotos)
			{
				RectangleF aPhotoArea = new RectangleF(m_fWidth - m_fMarginRight - (ANNOTATION_PHOTO_PREVIEW_WIDTH), m_fCurrentYOffset - rowHeight + 9 + 4, ANNOTATION_PHOTO_PREVIEW_WIDTH, rowHeight - 8);
				DrawMarkupPhotos(pNode, aPhotoArea, posY, pIndex); // draws all child markup photos within a rectangle we got above
			}

			m_fCurrentYOffset -= rowHeight;

			// A top-level row resets the reply points to a single entry, 4.5 points right of the
			// margin at the row bottom, which its replies connect from.
			if (pLevel == 0)
			{
				m_oReplyLinePoints.Clear();
				m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(m_fMarginLeft + 4.5f, m_fCurrentYOffset)));
			}

			pIndex++;
			TempPage.Annotations.Delete(templateTextAnoation);

			ProcessChildNodes(pNode, pFirstNode, pLevel, model, ref pIndex);
		}

		/// <summary>
		/// Plain-text counterpart of ProcessNodeInternationalized, using named Helvetica resources.
		/// A Status column marks every line built so far for wrapping, and other values have
		/// non-breaking spaces cleaned. A cancel check runs before drawing, and hyperlinks skip
		/// StudioRemoteDocument markups. A changed page-break value only forces a page at the fit
		/// check, with no page added on entry.
		/// </summary>
		private void ProcessNode(MarkupListDataModel model, MarkupListItem pNode, ref int pIndex, int pLevel, bool pFirstNode, float pHeaderHeight, float pTotalsHeight, ref float pHeaderOffset)
		{
			List<AMarkupDataItem> subItems = GetSubItems(model, pNode); //this makes new amarkup data items from the pNode entries
			List<string> columnHeaders = GetColumnHeaders(model, false);

			// These are temporary annotations that get inserted to the temp page and 
			// then removed after the data is captured to strings, which are then inserted into the PDF.
			Annotation templateTextAnoation = TempPage.Annotations.Add(AnnotationTypeEnu.FreeformTxt);
			AMarkupDataItem item = null;

			m_oHeaderText.Clear();
			List<string> dataText = new List<string>();
			List<int> wordWrapList = new List<int>();
			m_oColumnWidths.Clear();
			m_oAnnotColor = BBColor.Red;
			m_iPrimarySortIndex = 0;
			m_iColorIndex = -1;
			m_iStatusIndex = -1;

			bool hasPhotos = pNode.AttachmentCount > 0;

			for (int i = 0; i < subItems.Count; i++)
			{
				AMarkupDataItem dataItem = subItems[i];
				MarkupListColumnDefinition column = dataItem.Column;

				if (!column.Visible)
				{
					continue;
				}
				if (column.Key.Equals(model.SortProperties[0].Item1))
				{
					m_iPrimarySortIndex = i;
				}

				AddColumnWidth(column.SerializationKey, (int)column.Width);

				if (column.Key == "Subject")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrAutoCompleteCategorySubject + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Lock")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrFeatureLock + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Status")
				{
					m_iStatusIndex = m_oHeaderText.Count;
					string statusString = dataItem.GetSummaryString();

					string[] statusStrings = statusString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					m_oHeaderText.Add(CoreLoc.Translated.StrStatus + ": ");
					if (statusStrings.Length <= 1)
					{
						dataText.Add(statusString);
					}
					else
					{
						UpdateMultiLineStatusText(statusStrings, dataText);
					}
					// Enumerable.Range(0, dataText.Count) marks every data line collected so far
					// for wrapping, including lines from earlier columns.
					wordWrapList.AddRange(Enumerable.Range(0, dataText.Count));
				}
				else if (column.Key == "Checkmark")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrCheckmark + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Author")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrAuthor + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Date")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrColumnDate + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Creation Date")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrCreationDate + ": ");
					dataText.Add(dataItem.GetSummaryString());
				}
				else if (column.Key == "Color")
				{
					m_oHeaderText.Add(CoreLoc.Translated.StrBlendModeColor + ": ");
					var colorDataItem = dataItem as MarkupColorDataItem;
					if (colorDataItem != null)
					{
						m_oAnnotColor = colorDataItem.Color;
						dataText.Add("");
						m_iColorIndex = m_oHeaderText.Count - 1;
					}
					else
					{
						dataText.Add(dataItem.GetSummaryString());
					}
				}
				else if (column.Key == "Comments")
				{
					item = dataItem;
					AddCommentsColumn(dataText, dataItem.GetSummaryString());
				}
				else
				{
					string hText = (columnHeaders[i] + ": ");
					m_oHeaderText.Add(hText);
					dataText.Add(dataItem.GetSummaryString().CleanNonBreakingSpaces());
					wordWrapList.Add(m_oHeaderText.Count - 1);
				}
			}

			// The bold and regular fonts are requested with all of the row's label and value text,
			// so their resources cover every character used. Null entries are skipped.
			StringBuilder headerString = new StringBuilder();
			foreach (string chunk in m_oHeaderText)
			{
				if (chunk != null)
				{
					headerString.Append(chunk);
				}
			}
			string headerFontRes = string.Empty;
			IBuilderFont headerFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", headerString.ToString(), out headerFontRes);

			StringBuilder dataString = new StringBuilder();
			foreach (string chunk in dataText)
			{
				if (chunk != null)
				{
					dataString.Append(chunk);
				}
			}
			string dataFontRes = string.Empty;

			IBuilderFont dataFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", dataString.ToString(), out dataFontRes);

			WordWrap(wordWrapList, dataText, hasPhotos, headerFont, dataFont);

			float annotationAvailableWidth = ANNOTATION_SUMMARY_WIDTH;
			if (hasPhotos)
			{
				annotationAvailableWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
			}

			float annotationLeftOffset = m_fMarginLeft + m_fPreviewWidth + annotationAvailableWidth + 4f;
			float annotationWidth = m_fWidth - m_fMarginRight - annotationLeftOffset - 4f;

			if (hasPhotos)
			{
				annotationWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
			}

			BBRectangleF annotationRect = new BBRectangleF(annotationLeftOffset, m_fCurrentYOffset, annotationWidth, m_fPreviewHeight - 8);
			PCBRTRenderer commentsRenderer = null;
			PDFRichText richText = null;
			if (item != null)
			{
				if (pNode.Annotation != null && APreferences.Keg.MarkupTabUseRichText)
				{
					richText = pNode.Annotation.RichText;
				}
				else
				{
					richText = new PDFRichText(templateTextAnoation, "font: Helvetica,sans-serif 9.0pt; text-align:left; color:#000000", false, true);
					richText.Add(item.ToString());
				}

				if (richText != null && richText.Count > 0)
				{
					commentsRenderer = new PCBRTRenderer(richText, annotationRect, m_oReportBuilder.PCB, ARTRenderer.DisplayModeEnu.Printer);
					var richTextAnnotationPreferredSize = commentsRenderer.GetPreferredSize();
					annotationRect.Height = richTextAnnotationPreferredSize.Height;
					annotationRect.Y = m_fCurrentYOffset - richTextAnnotationPreferredSize.Height - 8;
				}
			}

			float rowHeight = Math.Max(9 * m_fLeading * dataText.Count + 8, m_fPreviewHeight);
			if (commentsRenderer != null)
			{
				rowHeight = Math.Max(rowHeight, annotationRect.Height);
			}
			float annotChartRectangleAspactRatio = m_fPreviewWidth / m_fPreviewHeight;

			if (ProcessRow(dataText, pNode.Annotation, pLevel, pNode, pFirstNode, model, ref pIndex, annotChartRectangleAspactRatio, m_oAnnotColor))
			{
				return;
			}

			// A cancel after layout removes the temporary annotation and draws nothing for this
			// row.
			if (Canceled)
			{
				TempPage.Annotations.Delete(templateTextAnoation);
				return;
			}

			bool forceAddPage = false;

			if (HasPageBreakValueChanged(pNode))
			{
				if (m_bPageBreakValueSet)
				{
					forceAddPage = true;
				}
				m_sCurrentPageBreakValue = pNode.Data[m_sInsertPageBreakPer].GetSortString();
				m_bPageBreakValueSet = true;
			}

			float totalHeight = pFirstNode ? pHeaderHeight + pTotalsHeight : 0;

			if (forceAddPage || m_fCurrentYOffset - rowHeight - totalHeight < m_fMarginBottom)
			{
				FlushPage(pLevel);

				if (pFirstNode)
					m_fCurrentYOffset -= GROUP_HEADER_HEIGHT;

				// After a page break, the fonts are requested again, first with empty text and
				// then with the row's text. The resource names used on the new page therefore come
				// from calls made after it started.
				m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", string.Empty, out headerFontRes);
				m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", string.Empty, out dataFontRes);

				headerFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Bold", headerString.ToString(), out headerFontRes);
				dataFont = m_oReportBuilder.GetFont("Helvetica", "Normal", "Normal", dataString.ToString(), out dataFontRes);

				pHeaderOffset = m_fCurrentYOffset;
				m_fCurrentYOffset -= totalHeight;

				if (commentsRenderer != null)
				{
					annotationRect = new BBRectangleF(annotationLeftOffset, m_fCurrentYOffset, annotationWidth, m_fPreviewHeight - 8);
					commentsRenderer = new PCBRTRenderer(richText, annotationRect, m_oReportBuilder.PCB, ARTRenderer.DisplayModeEnu.Printer);
					var richTextAnnotationPreferredSize = commentsRenderer.GetPreferredSize();
					annotationRect.Height = richTextAnnotationPreferredSize.Height;

					annotationRect.Y = m_fCurrentYOffset - richTextAnnotationPreferredSize.Height - 8;
				}
			}

			PDFContentBuilder ops = m_oReportBuilder.PCB;
			if (!pFirstNode)
			{
				ops.SetDashPattern(new[] { 2f, 2f }, 0);
				ops.MoveTo(m_fMarginLeft + m_fPreviewWidth, m_fCurrentYOffset);
				ops.LineTo(m_fWidth - m_fMarginRight, m_fCurrentYOffset);
				ops.Stroke();
				ops.SetDashPattern(new float[] { }, 0);
			}

			float posY = m_fCurrentYOffset; // saves current y pos for the aphoto sub

			ops.BeginText();
			ops.SetTextFont(dataFontRes, 9);
			m_fCurrentYOffset -= 13;
			ops.TextStartLine(m_fMarginLeft + m_fPreviewWidth + 4f, m_fCurrentYOffset);

			DrawText(dataText, m_oHeaderText, headerFontRes, headerFont, dataFontRes, dataFont);

			ops.EndText();

			if (m_iColorIndex >= 0)
			{
				string stringToMeasure = m_oHeaderText[m_iColorIndex];
				float y = m_fCurrentYOffset - m_iColorIndex * 9f * m_fLeading;
				// As in the international path, x adds the label width measured at 9 points and
				// then scaled by 9.
				float x = m_fMarginLeft + m_fPreviewWidth + 4f + FontRenderer.MeasureStringWidth(headerFont.Font, stringToMeasure, 9) * 9f;

				float size = REPLY_WIDTH * m_fLeading;
				BBRectangleF rect = new BBRectangleF(x, y - (m_fLeading - 1) * 9, size, size);
				rect.Inflate(-1, -1);

				DrawColorBox(rect, m_oAnnotColor);
			}

			if (commentsRenderer != null)
			{
				ops.Push();
				richText.RenderOntoPage(commentsRenderer, m_oReportBuilder.Page, annotationRect);
				ops.Pop();
			}

			if (pNode.IsReply)
			{
				ops.Push();
				ops.SetStrokeRGB(BBColor.DarkGray);

				float x = m_fMarginLeft + pLevel * 9.0f;
				float y = m_fCurrentYOffset - 9f;
				ops.SetLineWidth(0.75f);
				int pos = pLevel - 1;
				var pt = m_oReplyLinePoints[pos].PointF;
				ops.MoveTo(pt);
				ops.LineTo(new BBPointF(pt.X, y + 4.5f));
				ops.LineTo(x, y + 4.5f);
				ops.Stroke();

				DrawReplyArrow(new BBRectangleF(x, y, 9, 9));

				ops.Pop();

				if (pLevel == m_oReplyLinePoints.Count)
					m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(x + 4.5f, y)));
			}
			else
			{
				float x = m_fMarginLeft;
				float y = m_fCurrentYOffset - m_fPreviewHeight + 9;

				BBRectangleF rect = new BBRectangleF(x, y, m_fPreviewWidth, m_fPreviewHeight);
				BBRectangleF rect2 = rect;

				if (pNode.Annotation != null)
				{
					m_oReportBuilder.AddMarkup(pNode.Annotation, rect2, m_bIncludePageContent, 4, m_fContentPadding);
				}
				else
				{
					m_oReportBuilder.AddMarkupFromCopy(pNode.Preview, rect2, m_bIncludePageContent, 4, m_fContentPadding);
				}

				if (m_bCreateHyperlinks && pNode.Annotation != null && !(pNode.Annotation.Document.RemoteDocument is StudioRemoteDocument))
				{
					if (m_bAppendToCurrentPDF)
					{
						Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateHyperlink), m_oReportBuilder.Page, rect, pNode.Annotation);
					}
					else
					{
						Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateMultiDocHyperlink), m_oReportBuilder.Page, rect, pNode.Annotation);
					}
				}
			}

			if (hasPhotos)
			{
				var aPhotoArea = new RectangleF(m_fWidth - m_fMarginRight - (ANNOTATION_PHOTO_PREVIEW_WIDTH), m_fCurrentYOffset - rowHeight + 9 + 4, ANNOTATION_PHOTO_PREVIEW_WIDTH, rowHeight - 8);
				DrawMarkupPhotos(pNode, aPhotoArea, posY, pIndex); // draws all child markup photos within a rectangle we got above
			}

			m_fCurrentYOffset -= rowHeight;

			if (pLevel == 0)
			{
				m_oReplyLinePoints.Clear();
				m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new BBPointF(m_fMarginLeft + 4.5f, m_fCurrentYOffset)));
			}

			pIndex++;
			TempPage.Annotations.Delete(templateTextAnoation);

			ProcessChildNodes(pNode, pFirstNode, pLevel, model, ref pIndex);
		}

		/// <summary>
		/// Queues an item for the capture media addendum only when that option is on. PostProcess
		/// builds the addendum pages from this queue.
		/// </summary>
		protected void CacheCaptureMarkup(AnnotationMarkup pAnnotationMarkup, ReportBuilder.ReportLinkTarget pLinkTarget, ReportBuilder.ReportLinkSource pLinkSource, int pIndex)
		{
			if (m_bIncludeCaptureMediaAddendum)
			{
				m_oReportBuilder.CaptureItems.Add(new PDFCaptureMediaSummarizer.CaptureMediaItem(pAnnotationMarkup, pLinkTarget, pLinkSource, pIndex));
			}
		}

		// Utilized for printing markup photo attachments, that were initially added to Summary rows during markup iteration.
		private void DrawMarkupPhotos(MarkupListItem pNode, RectangleF pPhotoArea, float pNodeTop, int pMarkupIndex)
		{
			// The link target fits the view horizontally at the row top, and the link source is
			// the photo area, both on the current report page. They are queued together with the
			// markup for the addendum.
			ReportBuilder.ReportLinkTargetFitH linkTarget = new ReportBuilder.ReportLinkTargetFitH(m_oReportBuilder.Page, pNodeTop);
			ReportBuilder.ReportLinkSource linkSource = new ReportBuilder.ReportLinkSource(m_oReportBuilder.Page, pPhotoArea.ToBB());

			if (pNode.Annotation != null)
			{
				CacheCaptureMarkup(pNode.Annotation, linkTarget, linkSource, pMarkupIndex);
			}

			int totalAttachmentCount = pNode.AttachmentCount;

			// With the addendum on, the grid becomes 1 × 1, so only attachment 0 is drawn.
			if (m_bIncludeCaptureMediaAddendum && totalAttachmentCount > 0)
				totalAttachmentCount = 1; // if we are including capture media then we only want to print one photo

			// start square-packing..
			int ncols = (int)Math.Ceiling(Math.Sqrt(totalAttachmentCount)); // this is a very rough approach!
			// Sizes the photo grid from the attachment count. For example, 5 photos give ceil(√5)
			// = 3 columns and ceil(5 / 3) = 2 rows, and each cell is inset 4 points on every side.
			int nRows = (int)Math.Ceiling((double)totalAttachmentCount / ncols);

			float sizeX = pPhotoArea.Width / ncols; // subdivide packing area into these blocks
			float sizeY = pPhotoArea.Height / nRows;

			int index = 0;

			// Counting blocks from bottom left
			for (float k = nRows - 1; k >= 0; k--)
			{
				for (float j = 0; j < ncols; j++)
				{
					float x = pPhotoArea.X + j * sizeX + 4;
					// k starts at the highest row offset, and Y grows upward on these pages, so
					// attachment 0 lands in the top-left cell. Cells beyond the attachment count
					// stay empty.
					float y = pPhotoArea.Y + k * sizeY + 4;
					float xSpace = sizeX - 8;
					float ySpace = sizeY - 8;
					if (index < pNode.AttachmentCount) // stay within n attachments..
					{
						// Loads up a photo directly from node.
						PDFBitmap fileProcessTempResultBitmap = pNode.GetAttachmentBitmap(index);
						if (fileProcessTempResultBitmap != null)
						{
							DrawPhoto(fileProcessTempResultBitmap, new BBRectangleF(x, y, xSpace, ySpace)); // Draws directly to report builder.
							// Each bitmap is drawn at 200 and handed back to the node for disposal
							// immediately afterwards.
							pNode.DisposeAttachmentBitmap(fileProcessTempResultBitmap);
						}
					}
					index++;
				}
			}
		}

		/// <summary>
		/// Builds a preview bitmap from the attachment and closes the temporary stream the
		/// previewer returns. The bitmap is drawn at 200 and then disposed; nothing is drawn when
		/// no bitmap comes back.
		/// </summary>
		protected void DrawPhoto(FileAttachment pFileAttachment, BBRectangleF pRectangle)
		{
			Stream fileProcessTempResult = null;
			using (IFileAttachmentPreviewer fileAttachmentPreviewer = new WinFileAttachmentPreviewer())
			{
				var bmp = fileAttachmentPreviewer.BuildPreview(pFileAttachment, out fileProcessTempResult);
				if (fileProcessTempResult != null)
				{
					fileProcessTempResult.Close();
				}
				if (bmp != null)
				{
					m_oReportBuilder.AddImage(bmp, pRectangle, 200);
					bmp.Dispose();
				}
			}
		}

		protected void DrawPhoto(PDFBitmap bmp, BBRectangleF pRectangle)
		{
			m_oReportBuilder.AddImage(bmp, pRectangle, 200);
		}

		#region Wordwrapping

		protected virtual void WordWrap(List<int> pWordWraps, List<FontMappedString> pHeadersText, List<FontMappedString> pDataText, bool pHasPhotos)
		{
			for (int i = m_oHeaderText.Count - 1; i >= 0; i--)
			{
				if (!pWordWraps.Contains(i))
				{
					continue;
				}

				FontMappedString headerStr = pHeadersText[i];
				FontMappedString dataStr = pDataText[i];
				if (dataStr == null)
				{
					continue;
				}

				float headerStrWidth = headerStr.MeasureWidth() * 9;
				float annotationAvailableWidth = ANNOTATION_SUMMARY_WIDTH;
				if (pHasPhotos)
				{
					annotationAvailableWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
				}

				List<FontMappedString> newDataStr;
				List<Boolean> breakAfter;
				m_oReportBuilder.PCB.WordWrap(dataStr, 9, annotationAvailableWidth, headerStrWidth, out newDataStr, out breakAfter);

				if (newDataStr.Count > 0)
				{
					pDataText[i] = newDataStr[0];
					for (int j = 1; j < newDataStr.Count; j++)
					{
						int pos = i + j;
						if (pos < pDataText.Count)
						{
							pDataText.Insert(pos, newDataStr[j]);
							pHeadersText.Insert(pos, new FontMappedString(headerStr.Fonts));
						}
						else
						{
							pDataText.Add(newDataStr[j]);
							pHeadersText.Add(new FontMappedString(headerStr.Fonts));
						}
						// The color box index moves down by one for each line inserted at or above
						// it, so the box stays beside the Color label.
						if (pos <= m_iColorIndex)
						{
							++m_iColorIndex;
						}
					}
				}
			}
		}


		/// <summary>
		/// Applies the same wrapping to plain strings, measuring labels with the bold font. Empty
		/// strings are inserted into m_oHeaderText, so labels and values stay paired index for
		/// index.
		/// </summary>
		protected virtual void WordWrap(List<int> pWordWraps, List<string> pDataText, bool pHasPhotos, IBuilderFont pBoldFont, IBuilderFont pFont)
		{
			for (int i = m_oHeaderText.Count - 1; i >= 0; i--)
			{
				if (!pWordWraps.Contains(i))
				{
					continue;
				}

				string headerStr = m_oHeaderText[i];
				string dataStr = pDataText[i];
				if (dataStr == null)
				{
					continue;
				}

				float headerStrWidth = FontRenderer.MeasureStringWidth(pBoldFont.Font, headerStr, 9) * 9;
				float annotationAvailableWidth = ANNOTATION_SUMMARY_WIDTH;
				if (pHasPhotos)
				{
					annotationAvailableWidth -= ANNOTATION_PHOTO_PREVIEW_WIDTH;
				}

				List<string> newDataStr;
				List<Boolean> breakAfter;
				m_oReportBuilder.PCB.WordWrap(dataStr, pFont, 9, annotationAvailableWidth, headerStrWidth, out newDataStr, out breakAfter);

				if (newDataStr.Count > 0)
				{
					pDataText[i] = newDataStr[0];
					for (int j = 1; j < newDataStr.Count; j++)
					{
						int pos = i + j;
						if (pos < pDataText.Count)
						{
							pDataText.Insert(pos, newDataStr[j]);
							m_oHeaderText.Insert(pos, string.Empty);
						}
						else
						{
							pDataText.Add(newDataStr[j]);
							m_oHeaderText.Add(string.Empty);
						}
						if (pos <= m_iColorIndex)
						{
							++m_iColorIndex;
						}
					}
				}
			}
		}

		#endregion Wordwrapping

		/// <summary>
		/// Adds a hyperlink over the preview rectangle on the summary page. Its click action zooms
		/// to the target markup's rectangle on that markup's page. For markups bound to 3D, a 3D
		/// view action is chained after the zoom.
		/// </summary>
		protected void CreateHyperlink(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget)
		{
			AnnotationHyperlink link = pPage.Annotations.Add(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
			link.RectangleF = pRect;

			ActionGoTo action = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
			BBRectangleF annotRect = GetTargetRectangleForHyperlink(pTarget);
			action.EditFitR((Page)pTarget.Page, annotRect);
			if (pTarget.Annotation3D != null)
			{
				ActionGoTo3DView action3DView = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoTo3DView) as ActionGoTo3DView;
				action3DView.Edit(pTarget.Annotation3D, pTarget.View3D);
				action.Next = action3DView;
			}
			link.ActionClick = action;
			link.Rebuild();
		}

		/// <summary>
		/// Links to a markup in another document. It uses a remote go-to action when the target
		/// document has a DMS document, and otherwise an embedded go-to action that names both
		/// documents.
		/// </summary>
		protected void CreateMultiDocHyperlink(Page pPage, BBRectangleF pRect, AnnotationMarkup pTarget)
		{
			AnnotationHyperlink link = pPage.Annotations.Add(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
			link.RectangleF = pRect;
			AAction goto1;
			BBRectangleF annotRect = GetTargetRectangleForHyperlink(pTarget);
			if (pTarget.Document.DMSDocument != null)
			{
				goto1 = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoToR);
				((ActionGoToR)goto1).EditFitR(( Page )pTarget.Page, annotRect, false);
			}
			else
			{
				goto1 = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoToE);
				((ActionGoToE)goto1).EditFitR((Document)pPage.Document, (Document)pTarget.Document, pTarget.Page, annotRect, false);
			}
			link.ActionClick = goto1;
			link.Rebuild();
		}

		/// <summary>
		/// Starts from the markup rectangle, or from its group's bounding box, grows it to leave
		/// padding, then clips it to the media box. With padding 0.25 the scale is 0.75, so a
		/// 100-point-wide markup grows by 100 / 0.75 / 2 ≈ 66.7 points on each side, to about 233
		/// points.
		/// </summary>
		private BBRectangleF GetTargetRectangleForHyperlink(AnnotationMarkup pTarget)
		{
			BBRectangleF annotRect = pTarget.Rect;

			if (pTarget.IsGroupedParent)
				annotRect = Annotation.FindBoundingBoxControlPoints(pTarget.GetGroup(), considerStrokeWidth: true, forceToPage: true);

			BBRectangleF sizedRect = annotRect;
			float targetScale = 1 - m_fContentPadding;
			sizedRect.Inflate(annotRect.Width * (1 / targetScale) / 2, annotRect.Height * (1 / targetScale) / 2);
			sizedRect.Intersect(pTarget.Page.MediaBox);
			return sizedRect;
		}

		/// <summary>
		/// After the ReportBuilder post-pass, builds the capture media addendum when items were
		/// queued. Disk caching is switched off for this step and restored in finally. The addendum
		/// is given portrait dimensions, so a 792 × 612 page is passed as 612 × 792.
		/// </summary>
		public override bool PostProcess()
		{
			m_oReportBuilder.PostProcess();
			if (m_bIncludeCaptureMediaAddendum && m_oReportBuilder.CaptureItems.Count > 0)
			{
				bool isCachingPagesToDisk = m_oReportBuilder.CachePagesToDisk;
				try
				{
					m_oReportBuilder.CachePagesToDisk = false;
					PDFCaptureMediaSummarizer mediaSummarizer = new PDFCaptureMediaSummarizer(m_oSummaryTracker, m_oOldDoc, m_oReportBuilder, m_oReportBuilder.CaptureItems);
					mediaSummarizer.AttachMediaAsLinked = m_bAttachMediaAsLinked;
					float unrotatedWidth = m_fWidth;
					float unrotatedHeight = m_fHeight;
					if (unrotatedWidth > unrotatedHeight)
					{
						// 90 and 270 degree rotated pages
						float dummy = unrotatedWidth;
						unrotatedWidth = unrotatedHeight;
						unrotatedHeight = dummy;
					}

					mediaSummarizer.Width = unrotatedWidth;
					mediaSummarizer.Height = unrotatedHeight;
					mediaSummarizer.MarginLeft = m_fMarginLeft;
					mediaSummarizer.MarginRight = m_fMarginRight;
					mediaSummarizer.MarginTop = m_fMarginTop;
					mediaSummarizer.MarginBottom = m_fMarginBottom;
					mediaSummarizer.ContentPadding = m_fContentPadding;

					if (mediaSummarizer.Process())
					{
						// Only the center slot of the right array gets the "Page 1 of n" footer.
						// The selected range is one-based: with 3 pages before the summary and 10
						// in total, it reads "4-10". pagesToUpdate holds the zero-based indices 3
						// through 9.
						PageHeaderFooter[] leftHFArray = new PageHeaderFooter[3];
						PageHeaderFooter[] rightHFArray = new PageHeaderFooter[3];
						rightHFArray[1] =
							new PageHeaderFooter(m_oDoc, "<<Page 1 of n>>", PageHeaderFooter.PageHeaderFooterJustificationEnum.Center);

						var pageRangeData = new DradeZa.HeaderFooter.PageRangeData();
						pageRangeData.SelectedPages = (m_iInitialPage + 1) + "-" + m_oDoc.DocCatalog.Pages.Count;
						pageRangeData.PageRangeInfo = Mirilix.Types.Core.Enums.PageRangeFlags.SelectedPages;

						var margins = new DradeZa.HeaderFooter.Margins
						{
							Bottom = m_fMarginBottom
						};

						var pagesToUpdate = new List<int>();
						for (int i = m_iInitialPage; i < m_oDoc.DocCatalog.Pages.Count; i++)
						{
							pagesToUpdate.Add(i);
						}

						m_oDoc.Pages.AddHeaderFooters(leftHFArray, rightHFArray, new DradeZa.HeaderFooter.HeaderFooterDefaults(), pageRangeData, margins,
							PDFFactory.Worker.GetFontCache().Helvetica, 9, BBColor.Black, false, false, 0, pagesToUpdate);
					}

				}
				finally
				{
					m_oReportBuilder.CachePagesToDisk = isCachingPagesToDisk;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the finishing steps through the invoker and always returns true.
		/// </summary>
		public override bool End()
		{
			Redline.Core.GetInvoker().Invoke(new Action(EndInvoke));
			return true;
		}

		/// <summary>
		/// Saves if asked, activates a new document when it should open, and ends the batch
		/// session. An appended or opened report is refreshed and shown from the first summary
		/// page. A fit-width or fit-height zoom is kept with a light refresh; otherwise continuous
		/// layout fits width and other layouts fit height. In every other case the document is
		/// closed without saving.
		/// </summary>
		private void EndInvoke()
		{
			if (m_bSaveOnCompletion)
			{
				m_oDoc.Save(Document.SaveTypeEnum.SaveTypeEnu_Save);
			}

			if (!m_bAppendToCurrentPDF && m_bOpenOnCompletion)
			{
				Redline.Core.Documents.ActivateNewDocument(m_oDoc);
			}

			Redline.Core.BatchAnnotationManager.End(m_oDoc);

			if (m_bAppendToCurrentPDF || m_bOpenOnCompletion)
			{
				Redline.Core.RefreshDocument();
				DocumentContext dContext = Redline.Core.ActiveDocumentContext;
				if (dContext != null)
				{
					dContext.SetActivePageIndex(m_iInitialPage);
					var index = dContext.ScaleType;
					if (index == ZoomFitEnu.FitHeight || index == ZoomFitEnu.FitWidth)
					{
						((DocumentCanvas)dContext.DocumentCanvas).LightRefresh(false);
					}
					else if (dContext.PageLayout == PageLayoutEnum.Continuous)
					{
						dContext.ZoomFit(ZoomFitEnu.FitWidth);
					}
					else
					{
						dContext.ZoomFit(ZoomFitEnu.FitHeight);
					}
				}
			}
			else
			{
				m_oDoc.Documents.Close(m_oDoc, false);
			}
		}

		/// <summary>
		/// Ends the report and the batch session through the invoker, then sets CanPrint, which
		/// stays false until this runs.
		/// </summary>
		protected bool EndPrintSummarizer()
		{
			m_oReportBuilder.EndReport();
			Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.End), m_oDoc);
			m_bCanPrint = true;
			return true;
		}
		#endregion Overrides
	}
}
