/*
 * Turns the markup tree shown in the markup tab into summary pages of a PDF, either in a newly
 * created document or appended to the current one. Begin opens an import batch, inserts the first
 * page, embeds Helvetica and Helvetica-Bold and writes the title; ProcessTree is then called per
 * tree and hands each node to DoProcessProgress; End or Cancel closes the batch. Drawing goes into
 * m_oPCB for the current page while m_fCurrentY moves down from the top margin; DoEndPage writes
 * the stream, melts the queued MeltItems and starts the next page. m_oReplyLinePoints holds one
 * connector start per indent level, and m_oNodeRecurses records every node already handled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Redline.DockTabs.Markup.Summary;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Manager;
using Mirilix.Redline.Serialization;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.View.Input;
using Mirilix.Utilities.GUI.Controls;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.IO;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Forms;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Native;
using DradeZa.Pdfx;
using DradeZa.Pdfx.BoundingBox;
using DradeZa.PDFGraphics;
using DradeZa.Util;

namespace Mirilix.Redline.DockTabs.Markup.Summary
{
	/// <summary>
	/// The page list goes to the base class; this class only lays out and writes PDF content.
	/// </summary>
	public class PDFSummarizer : ASummarizer
	{
		#region Private Members
		#region Delegates

		/// <summary>
		/// Matches CreateHyperlink so it can be passed to m_oRedline.Invoke with its three
		/// arguments.
		/// </summary>
		private delegate void CreateHyperlinkHandler(Page pPage, RectangleF pRect, AnnotationMarkup pTarget);

		/// <summary>
		/// Matches BBCopyItem.Paste; because it is called through Invoke with an object array, the
		/// out list is read back from the array's last slot.
		/// </summary>
		private delegate bool PasteHandler(Redline pRedline, Page pPage, PDFDocumentTab pPDFDocumentTab, PointF pPoint,
										   bool pSelect, bool pSilent, out List<Annotation> pNewAnnots);

		#endregion // Delegates

		#region Internal Classes

		/// <summary>
		/// Encapsulate a bbox + delegate to call to melt
		/// </summary>
		protected class MeltItem
		{
			/// <summary>
			/// Page that receives the melt; it is the summary page that was current when the item
			/// was queued.
			/// </summary>
			private Page m_oPage;
			private List<Annotation> m_oAnnots;
			private RectangleF m_oBBox;

			/// <summary>
			/// Create a new melt item
			/// </summary>
			public MeltItem(Page pPage, List<Annotation> pAnnots, RectangleF pBBox)
			{
				m_oPage = pPage;
				m_oAnnots = pAnnots;
				m_oBBox = pBBox;
			}
			
			/// <summary>
			/// Create a new melt item
			/// </summary>
			public MeltItem(Page pPage, Annotation pAnnot, RectangleF pBBox)
			{
				m_oPage = pPage;
				m_oAnnots = new List<Annotation>();
				m_oAnnots.Add(pAnnot);
				m_oBBox = pBBox;
			}

			/// <summary>
			/// melts the annot to the bbox
			/// </summary>
			public void MeltToBBox()
			{
				// The list is released after melting, so each item is melted once; DoEndPage
				// clears the queue right after this loop.
				m_oPage.MeltMarkupsToBBox(m_oAnnots, m_oBBox, -1);
				m_oAnnots = null;
			}
		}

		/// <summary>
		/// Remembers where the vertical reply connector for one indent level currently starts,
		/// together with the tree node that owns that level.
		/// </summary>
		private class ReplyLinePointItem
		{
			private PDFSummarizer m_oSummarizer;
			private TLNode m_oNode;
			private PointF m_oPointF;

			/// <summary>
			/// Create a node/point item
			/// </summary>
			public ReplyLinePointItem(PDFSummarizer pSummarizer, TLNode pNode, PointF pPoint)
			{
				m_oSummarizer = pSummarizer;
				m_oNode = pNode;
				m_oPointF = pPoint;
			}

			/// <summary>
			/// Node from this item
			/// </summary>
			public TLNode Node
			{
				get {return m_oNode;}
			}

			/// <summary>
			/// Point from this item
			/// </summary>
			public PointF PointF
			{
				get {return m_oPointF;}
				set {m_oPointF = value;}
			}

			/// <summary>
			/// Determine if this item has any children not yet called
			/// </summary>
			public bool HasUnprocessedChildren
			{
				// True when any child of the node has not yet gone through DoProcessProgress,
				// which adds every visited node to m_oNodeRecurses; a node with no children gives
				// false.
				get
				{
					foreach (TLNode oChildNode in m_oNode.Children)
					{
						if (!m_oSummarizer.m_oNodeRecurses.ContainsKey(oChildNode))
							return true;
					}

					return false;
				}
			}
		}

		#endregion

		/// <summary>
		/// Host application; document creation, import batching, pasting and hyperlink creation all
		/// run through its Invoke.
		/// </summary>
		protected Redline m_oRedline;
		private DockTabMarkup m_oDockTabMarkup;
		/// <summary>
		/// Document used as the target when AppendToCurrentPDF is set; otherwise a new document
		/// named m_sFileName is created.
		/// </summary>
		private Document m_oOldDoc;
		private string m_sFileName;
		protected Document m_oDoc;
		/// <summary>
		/// Index of the first summary page, equal to the page count before Begin inserts; End
		/// passes it to the active tab.
		/// </summary>
		private int m_nStartPage;
		private bool m_bAppendToCurrentPDF;
		private bool m_bCreateHyperlinks;
		private bool m_bIncludePageContent;
		private float m_fPreviewFactor;
		/// <summary>
		/// Fraction of the preview box that a page-content stamp may fill; set together with
		/// IncludePageContent.
		/// </summary>
		private float m_fStampScale;
		private float m_fAnnotPreviewWidth;
		private float m_fAnnotPreviewHeight;
		private string m_sTitle;
		private List<string> m_oColumnHeaders;
		private float m_fWidth;
		private float m_fHeight;
		private float m_fLineSpacing;
		/// <summary>
		/// Left margin; m_fContentStopX is the right margin, measured in from m_fWidth.
		/// </summary>
		private float m_fContentStartX;
		private float m_fContentStopX;
		/// <summary>
		/// Top margin, measured down from m_fHeight; m_fContentStartY below is the bottom margin
		/// that triggers a page break.
		/// </summary>
		private float m_fContentStopY;
		private float m_fContentStartY;
		/// <summary>
		/// Current vertical position in PDF points from the page bottom; it only decreases until a
		/// new page resets it.
		/// </summary>
		private float m_fCurrentY;
		protected PDFContentBuilder m_oPCB;
		private PDFFontItem m_oFontItem;
		private PDFFontItem m_oBldFontItem;
		/// <summary>
		/// Resource names of the two fonts on the current page; DoEndPage fetches new names for
		/// each page through ReuseFont.
		/// </summary>
		private string m_sRsId;
		private string m_sBldRsId;
		protected Page m_oPage;
		/// <summary>
		/// Indexed by indent level: entry 0 belongs to the last root markup and entry n to the
		/// reply at depth n whose children draw from it.
		/// </summary>
		private List<ReplyLinePointItem> m_oReplyLinePoints;
		/// <summary>
		/// Used as a set of visited nodes; every value is true.
		/// </summary>
		private Dictionary<TLNode, bool> m_oNodeRecurses;
		/// <summary>
		/// Copies and stamps waiting to be melted into the current page when it is finished.
		/// </summary>
		protected List<MeltItem> m_oMeltItems;
		
		#endregion // Private Members

		#region Constructors

		/// <summary>
		/// Create a new PDF summarizer
		/// </summary>
		public PDFSummarizer(Redline pRedline, DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages)
			: base(pPages)
		{
			m_oRedline = pRedline;
			m_oDockTabMarkup = pDockTabMarkup;
			m_oOldDoc = pOldDoc;
			m_sFileName = pFileName;
			m_oDoc = null;
			m_nStartPage = 0;

			m_sTitle = "";
			m_bAppendToCurrentPDF = false;
			m_bCreateHyperlinks = false;
			// Set through the properties so the derived values follow: stamp scale 1 and a 72 by
			// 54 point preview box.
			IncludePageContent = false;
			PreviewFactor = 1;
			m_oColumnHeaders = null;
			m_fWidth = 612; // 8.5in wide by 11in tall
			m_fHeight = 792;
			m_fLineSpacing = 1.15f;
			// Half-inch (36 pt) margins on the left, right and bottom; the top margin is 48 pt.
			m_fContentStartX = 36;
			m_fContentStopX = 36;
			m_fContentStopY = 48;
			m_fContentStartY = 36;
			m_fCurrentY = 0;
			m_oPCB = null;
			m_oFontItem = null;
			m_oBldFontItem = null;
			m_sRsId = null;
			m_sBldRsId = null;
			m_oPage = null;
			m_oReplyLinePoints = new List<ReplyLinePointItem>();
			m_oNodeRecurses = new Dictionary<TLNode, bool>();
			m_oMeltItems = new List<MeltItem>();
		}

		#endregion // Constructors

		#region Properties
		
		/// <summary>
		/// Set whether we append to the current document
		/// </summary>
		public bool AppendToCurrentPDF
		{
			get {return m_bAppendToCurrentPDF;}
			set {m_bAppendToCurrentPDF = value;}
		}

		/// <summary>
		/// Set whether we create hyperlinks from the summary back to the markup
		/// </summary>
		public bool CreateHyperlinks
		{
			get {return m_bCreateHyperlinks;}
			set {m_bCreateHyperlinks = value;}
		}

		/// <summary>
		/// Set whether we include an icon and/or preview of the markup on the content
		/// </summary>
		public bool IncludePageContent
		{
			get {return m_bIncludePageContent;}
			set 
			{
				m_bIncludePageContent = value;

				// With page content included, the stamp fills 75% of its preview box.
				if (m_bIncludePageContent)
					m_fStampScale = 0.75f;
				else
					m_fStampScale = 1f;
			}
		}

		/// <summary>
		/// Set the page preview factor
		/// </summary>
		public float PreviewFactor
		{
			get {return m_fPreviewFactor;}
			set
			{
				m_fPreviewFactor = value;

				// One inch wide by three quarters of an inch tall per unit of factor; a factor of
				// 1.5 gives 108 by 81 points.
				m_fAnnotPreviewWidth = m_fPreviewFactor * 72;
				m_fAnnotPreviewHeight = m_fPreviewFactor * 54;
			}
		}

		/// <summary>
		/// Set the document title
		/// </summary>
		public string Title
		{
			get {return m_sTitle;}
			set {m_sTitle = value;}
		}

		/// <summary>
		/// Width of the document
		/// </summary>
		public float Width
		{
			get {return m_fWidth;}
			set {m_fWidth = value;}
		}

		/// <summary>
		/// Height of the document
		/// </summary>
		public float Height
		{
			get {return m_fHeight;}
			set {m_fHeight = value;}
		}

		#endregion // Properties

		#region Public Functions

		public override void Begin(TLView pTLView)
		{
			base.Begin(pTLView);

			m_oColumnHeaders = GetColumnHeaders(pTLView);

			// Appending writes into the existing document; otherwise a new document is created and
			// filled.
			if (m_bAppendToCurrentPDF)
				m_oDoc = m_oOldDoc;
			else
				m_oDoc = m_oRedline.Documents.CreateNewDocument(m_sFileName);

			// A new document's batch title gets a leading "*" that the appended case does not.
			m_oRedline.ImportManager.Begin(m_oDoc, (m_bAppendToCurrentPDF ? "" : "*") + Properties.Resources.PDF_SUMMARY_TITLE, 
										   true, BatchAnnotationManager.BatchRebuildType.DocumentRebuild, null);

			// store the starting page index
			m_nStartPage = m_oDoc.DocCatalog.Pages.Count;

			// PageInsert takes inches, so 612 by 792 points becomes 8.5 by 11.
			m_oDoc.DocCatalog.PageInsert(m_nStartPage, m_fWidth / 72, m_fHeight / 72, 1, Page.PageStyleEnum.PortraitScreen);

			m_oPage = m_oDoc.DocCatalog.Pages[m_nStartPage];
			// Annotations are loaded so pasted markups and stamps can be added to this page.
			m_oPage.LoadAnnotations(false);

			m_oPCB = new PDFContentBuilder();

			// The fonts are embedded on the first page only; later pages reuse these font items
			// under new resource names.
			AFontItem oFI = m_oRedline.Documents.FontCache.Standard14Fonts["Helvetica"];
			m_oFontItem = m_oPage.EmbedFont(oFI);
			m_sRsId = m_oFontItem.ResourceName;

			oFI = m_oRedline.Documents.FontCache.Standard14Fonts["Helvetica-Bold"];
			m_oBldFontItem = m_oPage.EmbedFont(oFI);
			m_sBldRsId = m_oBldFontItem.ResourceName;

			// prep for the summary
			m_fCurrentY = m_fHeight - m_fContentStopY - 18;

			// do the title
			if (m_sTitle != null && m_sTitle.Length > 0)
			{
				m_oPCB.BeginText();
				m_oPCB.SetTextFont(m_sRsId, 18);
				m_oPCB.TextStartLine(m_fContentStartX, m_fCurrentY);
				// Text is encoded as WinAnsi to match the Standard 14 fonts.
				m_oPCB.TextShow(CharCatalog.EncodeStringWinAnsi(m_sTitle));
				m_oPCB.EndText();

				// Only 7.2 points are taken after the title because ProcessTree subtracts another
				// 10 before its first row.
				m_fCurrentY -= 18 * 0.4f;
			}
		}

		public override void Cancel()
		{
			// Each step runs through m_oRedline.Invoke, in order: the import batch is cancelled
			// first, then the document is refreshed or the newly created one closed.
			m_oRedline.Invoke(new DocumentHandler(m_oRedline.ImportManager.Cancel), m_oDoc);

			if (m_bAppendToCurrentPDF)
				m_oRedline.Invoke(new Redline.RedlineHandler(m_oRedline.RefreshDocument));
			else
				m_oRedline.Invoke(new DocumentHandlerBool(m_oDoc.Documents.Close), m_oDoc, false);

			// Lets queued window messages run before control returns to the caller.
			Application.DoEvents();
		}

		/// <summary>
		/// Draw the reply arrow icon into the given rectangle
		/// </summary>
		private void DrawReplyIcon(RectangleF pRect)
		{
			// Push and Pop keep the icon's colours and line width from changing the state for
			// later drawing.
			m_oPCB.Push();
			m_oPCB.SetFillRGB(Color.FromArgb(28, 45, 129));
			m_oPCB.SetStrokeRGB(Color.FromArgb(106, 176, 43));
			m_oPCB.SetLineWidth(0.4f);

			PointF oCenter = GraphicUtil.FindCenter(pRect);
			// The arrow is laid out on a grid of sixths around the rectangle centre; a 9 by 9
			// rectangle gives a unit of 1.5 points.
			float fUnitX = pRect.Width / 6f;
			float fUnitY = pRect.Height / 6f;

			m_oPCB.MoveTo(oCenter.X + 2 * fUnitX, oCenter.Y);
			m_oPCB.LineTo(oCenter.X - 0.5f * fUnitX, oCenter.Y - 2 * fUnitY);
			m_oPCB.LineTo(oCenter.X, oCenter.Y - 0.5f * fUnitY);
			m_oPCB.CurveTo(oCenter.X - 2 * fUnitX, oCenter.Y - 0.5f * fUnitY, oCenter.X - 2 * fUnitX, oCenter.Y + 0.5f * fUnitY,
						   oCenter.X - fUnitX, oCenter.Y + 2.5f * fUnitY);
			m_oPCB.CurveTo(oCenter.X - 1.5f * fUnitX, oCenter.Y + fUnitY, oCenter.X - fUnitX, oCenter.Y + 0.5f * fUnitY,
						   oCenter.X, oCenter.Y + 0.5f * fUnitY);
			m_oPCB.LineTo(oCenter.X - 0.5f * fUnitX, oCenter.Y + 2 * fUnitY);
			m_oPCB.CloseFillStroke();
			m_oPCB.Pop();
		}

		/// <summary>
		/// Finish the current page and start a new one after it
		/// </summary>
		private void DoEndPage(int pReplyLineCount)
		{
			// continue the reply lines down to the bottom when more replies follow
			if (pReplyLineCount > 0)
			{
				m_oPCB.SetStrokeRGB(Color.DarkGray);
				m_oPCB.SetLineWidth(0.75f);
				for (int nLine = 0; nLine < pReplyLineCount; nLine++)
				{
					ReplyLinePointItem oItem = m_oReplyLinePoints[nLine];
					// Only levels whose node still has unvisited children get a line down to the
					// bottom margin, so finished branches end where they are.
					if (oItem.HasUnprocessedChildren)
					{
						PointF oPoint = oItem.PointF;
						m_oPCB.MoveTo(oPoint);
						m_oPCB.LineTo(oPoint.X, m_fContentStartY);
						m_oPCB.Stroke();
					}
				}
			}

			// The page's content is written and its melts applied before the page is unloaded.
			m_oPage.SetContentStream(m_oPCB);

			foreach (MeltItem oMI in m_oMeltItems)
				oMI.MeltToBBox();
			m_oMeltItems.Clear();

			m_oPage.UnloadPage();
			m_oPage.UnloadAnnotations();

			// The index is taken before m_oPage is dropped so the next page goes directly after
			// it.
			int nNewPage = m_oPage.Index + 1;
			m_oPage = null;
			// Forcing a collection and waiting for finalizers releases the unloaded page before
			// the next one is created.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			m_oDoc.DocCatalog.PageInsert(nNewPage, m_fWidth / 72, m_fHeight / 72, 1, Page.PageStyleEnum.PortraitScreen);

			m_oPage = m_oDoc.DocCatalog.Pages[nNewPage];
			m_oPage.LoadAnnotations(false);

			m_oPCB = new PDFContentBuilder();
			// Reuses the fonts embedded by Begin; the out parameters receive the names valid on
			// the new page.
			m_oPage.ReuseFont(m_oFontItem, out m_sRsId);
			m_oPage.ReuseFont(m_oBldFontItem, out m_sBldRsId);

			// Later pages have no title, so content starts right at the top margin, 744 on a 792
			// point page.
			m_fCurrentY = m_fHeight - m_fContentStopY;

			// reply lines continue from the top of the new page
			for (int nPoint = 0; nPoint < m_oReplyLinePoints.Count; nPoint++)
				m_oReplyLinePoints[nPoint].PointF = new PointF(m_oReplyLinePoints[nPoint].PointF.X, m_fCurrentY);
		}

		/// <summary>
		/// One tree becomes a header row followed by its markups: pNodes[0] is drawn first without
		/// recursion, its children are then walked at indent 1, and the remaining nodes at indent
		/// 0.
		/// </summary>
		public override void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
		{
			// Make sure we have room for another 10 pt row - if we don't move to new page
			if ((m_fCurrentY - 10) < m_fContentStartY)
				DoEndPage(0);

			m_fCurrentY -= 10;

			// keep track of our spacing
			float fSpace = 3.9999998f;
			// Header baseline; DoProcessProgress resets it through the ref argument when the first
			// node forces a page break, so the header lands on the new page.
			float startY = m_fCurrentY;

			int nNodeCount = pNodes.Count;
			int nPageCount = 0;
			if (nNodeCount > 0)
			{
				m_fCurrentY -= fSpace;
				// pWasFirstNode true keeps the first node from recursing, because its children are
				// walked below at indent 1.
				DoProcessProgress(pTLView, pNodes[0], ref nPageCount, 0, true, fSpace, ref startY);
			}

			// Print the header info
			ATLSubItem oFirstColumn = pTree.GetSubItem(0);
			// A colour column shows as a swatch in the header; any other column shows its text.
			if (oFirstColumn is TLSubItemColor)
			{
				TLSubItemColor oColorSubItem = oFirstColumn as TLSubItemColor;

				// The swatch is 9 x 1.15 = 10.35 points square, 2.3 below the baseline, and 8.35
				// points after the one-point inset on each side.
				float fRectW = 9 * m_fLineSpacing;
				float fRectH = fRectW;
				float fRectX = m_fContentStartX;
				float fRectY = startY - (2) * m_fLineSpacing;

				m_oPCB.Push();
					m_oPCB.SetFillRGB(oColorSubItem.Color);
					m_oPCB.SetStrokeRGB(Color.LightGray);
					RectangleF oRect = new RectangleF(fRectX, fRectY, fRectW, fRectH);
					oRect.Inflate(-1, -1);
					m_oPCB.Rectangle(oRect);
					m_oPCB.FillStroke();
				m_oPCB.Pop();
			}
			else
			{
				m_oPCB.BeginText();
				m_oPCB.SetTextFont(m_sRsId, 10);
				m_oPCB.TextStartLine(m_fContentStartX, startY);
				m_oPCB.TextShow(CharCatalog.EncodeStringWinAnsi(oFirstColumn.ToString()));
				m_oPCB.EndText();
			}

			// draw a line above the header row
			m_oPCB.MoveTo(m_fContentStartX, startY + 10);
			m_oPCB.LineTo(m_fWidth - m_fContentStopX, startY + 10);
			m_oPCB.Stroke();

			// The lower rule sits about 4 points under the header baseline.
			startY -= fSpace;

			// draw a line below the header row
			m_oPCB.MoveTo(m_fContentStartX, startY);
			m_oPCB.LineTo(m_fWidth - m_fContentStopX, startY);
			m_oPCB.Stroke();

			// Now recurse the tree to do the summary
			if (nNodeCount > 0)
			{
				foreach (TLNode oNode in pNodes[0].Children)
				{
					float fZero = 0;
					DoProcessProgress(pTLView, oNode, ref nPageCount, 1, false, 0, ref fZero);

					// remove added sub reply nodes
					int nNodePointsCount;
					// Trims the connector list back to the root's entry after each child subtree
					// so the next child draws from the root.
					while ((nNodePointsCount = m_oReplyLinePoints.Count) > 1)
						m_oReplyLinePoints.RemoveAt(nNodePointsCount - 1);
				}

				// do the rest of the nodes - they're all at the root level
				for (int nNode = 1; nNode < nNodeCount; nNode++)
				{
					TLNode oNode = pNodes[nNode];
					float fZero = 0;
					DoProcessProgress(pTLView, oNode, ref nPageCount, 0, false, 0, ref fZero);
				}
			}
		}

		/// <summary>
		/// Only nodes tagged with an AnnotationMarkup are drawn; every node is still marked visited
		/// and, unless pWasFirstNode, its children are walked at indent + 1. nPageCount counts
		/// markups drawn in the current tree and fStartY is moved to the new page top on a break.
		/// </summary>
		private void DoProcessProgress(TLView pTLView, TLNode pNode, ref int nPageCount, int pIndent, bool pWasFirstNode, float fLineSpace,
									   ref float fStartY)
		{
			AnnotationMarkup oAM = pNode.Tag as AnnotationMarkup;
			if (oAM != null)
			{
				// Sub items and headers share the same index i, so oHeaders[i] names the column of
				// oSubItems[i].
				List<ATLSubItem> oSubItems = GetSubItems(pTLView, pNode);
				List<string> oHeaders = GetColumnHeaders(pTLView);

				ATLSubItem oCommentsItem = null;

				List<string> oAnnotInfoHeaders = new List<string>();
				List<string> oAnnotInfo = new List<string>();
				Color oColorBg = Color.Red;
				int oColorInfoIndex = -1;
				for (int i = 0; i < oSubItems.Count; i++)
				{
					ATLSubItem oSubItem = oSubItems[i];
					TLColumn c = oSubItem.Column;

					// Columns are matched by object identity to choose the label; the two lists
					// grow in step so each value keeps its label.
					if (c == m_oDockTabMarkup.ColumnSubject)
					{
						oAnnotInfoHeaders.Add(oHeaders[i] + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnLock)
					{
						oAnnotInfoHeaders.Add(Properties.Resources.LOCK + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnStatus)
					{
						string v = oSubItem.GetSummaryString();

						// A status like "Open|Done" gives a "Status: " line with an empty value,
						// then one line per status with an empty label; an empty status splits
						// into nothing and shows just the label.
						string[] oStatuses = v.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);

						oAnnotInfoHeaders.Add(Properties.Resources.STATUS + ": ");
						if (oStatuses.Length == 1)
							oAnnotInfo.Add(v);
						else
						{
							oAnnotInfo.Add("");
							oAnnotInfo.AddRange(oStatuses);

							for (int xx = 0; xx < oStatuses.Length; xx++)
							{
								oAnnotInfoHeaders.Add("");
							}
						}
					}
					else if (c == m_oDockTabMarkup.ColumnChecked)
					{
						oAnnotInfoHeaders.Add(Properties.Resources.CHECKED + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnAuthor)
					{
						oAnnotInfoHeaders.Add(Properties.Resources.AUTHOR + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnDate)
					{
						oAnnotInfoHeaders.Add(Properties.Resources.DATE + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnDateCreation)
					{
						oAnnotInfoHeaders.Add(Properties.Resources.CREATION_DATE + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnColor)
					{
						oAnnotInfoHeaders.Add(Properties.Resources.COLOR + ": ");
						TLSubItemColor oSubAsColorItem = oSubItem as TLSubItemColor;
						// A colour sub item gets an empty text value and its line index is kept so
						// a swatch can be drawn after the label.
						if (oSubAsColorItem != null)
						{
							oColorBg = oSubAsColorItem.Color;
							oAnnotInfo.Add("");
							oColorInfoIndex = oAnnotInfoHeaders.Count - 1;
						}
						else
							oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
					else if (c == m_oDockTabMarkup.ColumnComments)
					{
						// Comments are not listed with the labels; they are drawn as rich text in
						// their own column.
						oCommentsItem = oSubItem;
					}
					else
					{
						oAnnotInfoHeaders.Add(oHeaders[i] + ": ");
						oAnnotInfo.Add(oSubItem.GetSummaryString());
					}
				}

				// The comments column starts after the margin, preview box, a 252 point label
				// column and 4 points of gap; at factor 1 that is x = 364 and width 612 - 36 - 364
				// - 4 = 208.
				float fAnnotSummaryeWidth = m_fContentStartX + m_fAnnotPreviewWidth + 252 + 4;
				RectangleF oCommentsRect = new RectangleF(fAnnotSummaryeWidth, m_fCurrentY, m_fWidth - m_fContentStopX - fAnnotSummaryeWidth - 4, m_fAnnotPreviewHeight - 8);

				PCBRTRenderer oRTRend = null;

				// setup the comments/content
				PDFRichText oRichText = null;
				if (oCommentsItem != null)
				{
					// With the preference set the markup's own rich text is used; otherwise its
					// plain contents get a fixed 9 pt Arial style.
					if (PreferenceKeg.MarkupTabUseRichText)
						oRichText = oAM.RichText;
					else
					{
						oRichText = new PDFRichText(oAM, "font: Arial,sans-serif 9.0pt; text-align:left; color:#000000", false);
						oRichText.Add(oAM.Contents);
					}

					if (oRichText != null && oRichText.Count > 0)
					{
						oRTRend = new PCBRTRenderer(oRichText, oCommentsRect, m_oPCB, ARTRenderer.DisplayModeEnu.None);
						// The preferred size gives the wrapped height; the rectangle is then moved
						// so its top sits 8 points under the current Y.
						SizeF oCommentsSize = oRTRend.GetPreferredSize(default(ARTRenderer.WordWrapModeEnu));
						float fCommentsHeight = oCommentsSize.Height;

						oCommentsRect.Height = fCommentsHeight;
						oCommentsRect.Y = m_fCurrentY - fCommentsHeight - 8;
					}
				}

				// size the label block
				float fHeight = 9 * m_fLineSpacing * oAnnotInfo.Count + 8;

				// The row takes whichever is tallest of the labels, the preview box and the
				// comments.
				float fFieldHeight = Math.Max(fHeight, m_fAnnotPreviewHeight);
				
				if (oRTRend != null)
					fFieldHeight = Math.Max(fFieldHeight, oCommentsRect.Height);

				// Only the first node of a tree keeps the spacing used under the header.
				float fIndentPadding = pWasFirstNode ? fLineSpace : 0;

				// see if we need to go to a new page
				bool bTooSmallForPage = false;
				// On a break the ancestor connectors are carried to the bottom and the comments
				// renderer is rebuilt, since the old one was bound to the previous page's content
				// builder.
				if (m_fCurrentY - fFieldHeight - fIndentPadding < m_fContentStartY)
				{
					DoEndPage(pIndent);

					bTooSmallForPage = true;

					fStartY = m_fCurrentY;
					m_fCurrentY -= fIndentPadding;
					if (oRTRend != null)
					{
						oCommentsRect = new RectangleF(fAnnotSummaryeWidth, m_fCurrentY, m_fWidth - m_fContentStopX - fAnnotSummaryeWidth - 4,
														m_fAnnotPreviewHeight - 8);
						oRTRend = new PCBRTRenderer(oRichText, oCommentsRect, m_oPCB, ARTRenderer.DisplayModeEnu.None);
						SizeF oCommentsSize = oRTRend.GetPreferredSize(default(ARTRenderer.WordWrapModeEnu));
						float fCommentsHeight = oCommentsSize.Height;

						oCommentsRect.Height = fCommentsHeight;
						oCommentsRect.Y = m_fCurrentY - fCommentsHeight - 8;
					}
				}

				// A dashed separator goes above every markup after the first in this tree, and
				// also above a non-first node that a break moved to a new page.
				if (nPageCount > 0 || (bTooSmallForPage && !pWasFirstNode))
				{
					m_oPCB.SetDashPattern(new float[]{2, 2}, 0);
					m_oPCB.MoveTo(m_fContentStartX + m_fAnnotPreviewWidth, m_fCurrentY);
					m_oPCB.LineTo(m_fWidth - m_fContentStopX, m_fCurrentY);
					m_oPCB.Stroke();
					// An empty dash array returns to solid lines for the drawing that follows.
					m_oPCB.SetDashPattern(new float[0], 0);
				}

				m_oPCB.BeginText();
				m_oPCB.SetTextFont(m_sRsId, 9);

				// The first baseline is one 9 pt line plus 4 points under the row top.
				m_fCurrentY -= 9 + 4;
				m_oPCB.TextStartLine(m_fContentStartX + m_fAnnotPreviewWidth + 4, m_fCurrentY);
				for (int i = 0; i < oAnnotInfo.Count; i++)
				{
					string h = oAnnotInfoHeaders[i];
					string v = oAnnotInfo[i];
					if (v == null)
						v = "\r";
					else
						v += "\r";

					// An empty label is how the status continuation lines skip the bold part.
					if (h.Length > 0)
					{
						m_oPCB.SetTextFont(m_sBldRsId, 9);
						m_oPCB.TextShow(CharCatalog.EncodeStringWinAnsi(h));
						m_oPCB.SetTextFont(m_sRsId, 9);
					}

					m_oPCB.TextShow(CharCatalog.EncodeStringWinAnsi(v));
					// Moves relative to the current line start, so each label line sits 10.35
					// points under the one before.
					if (i != oAnnotInfo.Count - 1)
						m_oPCB.TextStartLine(0, -9 * m_fLineSpacing);
				}
				m_oPCB.EndText();

				// do the color
				if (oColorInfoIndex >= 0)
				{
					string oString = oAnnotInfoHeaders[oColorInfoIndex];
					// The swatch Y steps 10.35 points per line from the first baseline; its X
					// follows the bold label, whose measured width is scaled by the 9 pt size.
					float fStartSubRectY = m_fCurrentY - (oColorInfoIndex * 9) * m_fLineSpacing;
					float fStartSubRectX = m_fContentStartX + m_fAnnotPreviewWidth + 4 + m_oBldFontItem.Font.MeasureStringWidth(oString, 9) * 9;
					float fWidth = 9 * m_fLineSpacing;

					m_oPCB.Push();
						m_oPCB.SetFillRGB(oColorBg);
						m_oPCB.SetStrokeRGB(Color.LightGray);
						// Dropping by (1.15 - 1) x 9 = 1.35 points puts the swatch on the text
						// line.
						RectangleF oRect = new RectangleF(fStartSubRectX, fStartSubRectY - (m_fLineSpacing - 1) * 9, fWidth, fWidth);
						oRect.Inflate(-1, -1);
						m_oPCB.Rectangle(oRect);
						m_oPCB.FillStroke();
					m_oPCB.Pop();
				}

				// do the comments
				if (oRTRend != null)
				{
					m_oPCB.Push();
					// The rich text is rendered onto the page within Push and Pop so it leaves the
					// graphics state as it was.
					oRichText.RenderOntoPage(oRTRend, m_oPage, oCommentsRect);
					m_oPCB.Pop();
				}

				// do a reply if needed
				if (oAM.InReplyTo != null)
				{
					// draw line back to previous reply or to the begining
					m_oPCB.Push();

					m_oPCB.SetStrokeRGB(Color.DarkGray);
					// The reply icon is indented 9 points per level; the connector starts at the
					// parent level's point, index pIndent - 1, so a reply needs an entry for the
					// level above it.
					float replyX = m_fContentStartX + pIndent * 9;
					float replyY = m_fCurrentY - 9;
					m_oPCB.SetLineWidth(0.75f);
					int lastReplyIndex = pIndent - 1;
					PointF oLineStart = m_oReplyLinePoints[lastReplyIndex].PointF;
					m_oPCB.MoveTo(oLineStart);
					// Runs down to the icon's vertical middle (4.5 of its 9 points) and then
					// across to it.
					m_oPCB.LineTo(new PointF(oLineStart.X, replyY + 4.5f));
					m_oPCB.LineTo(replyX, replyY + 4.5f);

					m_oPCB.Stroke();

					// draw the reply icon
					DrawReplyIcon(new RectangleF(replyX, replyY, 9, 9));

					m_oPCB.Pop();

					// Only the first reply at a level registers a start point, at the icon's
					// horizontal centre and bottom, for connectors to its own replies.
					if (pIndent == m_oReplyLinePoints.Count)
						m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new PointF(replyX + 4.5f, replyY)));
				}
				else
				{
					float fPreviewX = m_fContentStartX;
					float fPreviewY = m_fCurrentY - m_fAnnotPreviewHeight + 9;

					PointF oPoint = new PointF(fPreviewX, fPreviewY);
					RectangleF oRectF = new RectangleF(fPreviewX, fPreviewY, m_fAnnotPreviewWidth, m_fAnnotPreviewHeight);
					// At factor 1 the 72 by 54 box inset by 4 becomes 64 by 46, and the 75% copy
					// centred in it is 48 by 34.5.
					oRectF.Inflate(-4, -4);
					RectangleF oScaledRect = oRectF;
					PointF oCenter = GraphicUtil.FindCenter(oScaledRect);
					oScaledRect = new RectangleF(oCenter.X - oScaledRect.Width * 0.75f / 2, oCenter.Y - oScaledRect.Height * 0.75f / 2,
												 oScaledRect.Width * 0.75f, oScaledRect.Height * 0.75f);

					List<Annotation> oAnnots = new List<Annotation>();
					oAnnots.Add(oAM);
					// A grouped parent brings its group children so the whole group is copied and
					// stamped together.
					if (oAM.IsGroupedParent)
					{
						foreach (AnnotationMarkup oChild in oAM.GroupChildren)
						{
							oAnnots.Add(oChild);
						}
					}

					if (m_bIncludePageContent)
					{
						// Builds the union of all the markup rectangles in the group.
						float fMinX = float.MaxValue;
						float fMinY = float.MaxValue;
						float fMaxRightX = float.MinValue;
						float fMaxBottomY = float.MinValue;

						foreach (Annotation oAnnot in oAnnots)
						{
							RectangleF oBounds = oAnnot.Rect;
							if (oBounds.Left < fMinX)
								fMinX = oBounds.Left;
							if (oBounds.Right > fMaxRightX)
								fMaxRightX = oBounds.Right;
							if (oBounds.Y < fMinY)
								fMinY = oBounds.Y;
							if (oBounds.Y + oBounds.Height > fMaxBottomY)
								fMaxBottomY = oBounds.Y + oBounds.Height;
						}

						RectangleF oCombinedBounds = new RectangleF(fMinX, fMinY, fMaxRightX - fMinX, fMaxBottomY - fMinY);

						float oWidth = oRectF.Width;
						float oHeight = oRectF.Height;

						Page oAnnotPage = oAM.Page;
						// At 90 or 270 degrees the box's sides are swapped so the fit is worked
						// out in the source page's own orientation.
						switch (oAnnotPage.Rotate % 360)
						{
							case 90:
							case 270:
								oWidth = oRectF.Height;
								oHeight = oRectF.Width;
								break;
						}

						AnnotationBRXStamp oStamp = m_oPage.AddAnnotation(AnnotationTypeEnu.BRX_STAMP) as AnnotationBRXStamp;

						// A 64 by 46 box over 200 by 100 of markups gives min(0.32, 0.46) x 0.75 =
						// 0.24.
						float fScale = Math.Min(oWidth / oCombinedBounds.Width, oHeight / oCombinedBounds.Height) * this.m_fStampScale;

						PointF oCenterBounds = GraphicUtil.FindCenter(oCombinedBounds);
						// The source area is the box divided by the scale, 64 / 0.24 by 46 / 0.24,
						// or about 267 by 192 points centred on the markups.
						float fScaledWidth = oWidth / fScale;
						float fScaledHeight = oHeight / fScale;
						RectangleF oScaleCenteredSizedRect = new RectangleF(oCenterBounds.X - fScaledWidth / 2, oCenterBounds.Y - fScaledHeight / 2, fScaledWidth, fScaledHeight);

						if (oStamp.SetPageAsStamp(oAnnotPage, oScaleCenteredSizedRect, null, true, -1))
						{
							oStamp.Edit();

							// build expected bbox into staging space
							RectangleF oStampBBoxExp = oRectF;

							// now crop bbox to visible we are stamping with
							RectangleF oCropBox = oAnnotPage.CropBox;
							RectangleF oStampBBoxAct = oStamp.BBox;

							// A stamp box that differs from the requested area means the area was
							// cut back by the crop box; each side that overshoots is converted to
							// staging units with fScale and trimmed from the expected box, on the
							// side chosen by the page rotation.
							if (!PDFUtil.CompareFloat(oStampBBoxAct.Width, oScaleCenteredSizedRect.Width) ||
								!PDFUtil.CompareFloat(oStampBBoxAct.Height, oScaleCenteredSizedRect.Height))
							{
								//uhoh - resize it
								if (oScaleCenteredSizedRect.X < oCropBox.X)
								{
									float overshoot = (oCropBox.X - oScaleCenteredSizedRect.X) * fScale;
									switch (oAnnotPage.Rotate % 360)
									{
										case 0:
											// adjust local x
											oStampBBoxExp.X += overshoot;
											// adjust too
											oStampBBoxExp.Width -= overshoot;
											break;
										case 90:
											// adjust too
											oStampBBoxExp.Height -= overshoot;
											break;
										case 180:
											// adjust too 
											oStampBBoxExp.Width -= overshoot;
											break;
										case 270:
											oStampBBoxExp.Y += overshoot;
											// adjust too 
											oStampBBoxExp.Height -= overshoot;
											break;
									}
								}
								if (oScaleCenteredSizedRect.Right > oCropBox.Right)
								{
									float overshoot = (oScaleCenteredSizedRect.Right - oCropBox.Right) * fScale;
									switch (oAnnotPage.Rotate % 360)
									{
										case 0:
											// adjust too 
											oStampBBoxExp.Width -= overshoot;
											break;
										case 90:
											oStampBBoxExp.Y += overshoot;
											// adjust too
											oStampBBoxExp.Height -= overshoot;
											break;
										case 180:
											// adjust local x
											oStampBBoxExp.X += overshoot;
											// adjust too
											oStampBBoxExp.Width -= overshoot;
											break;
										case 270:
											// adjust too 
											oStampBBoxExp.Height -= overshoot;
											break;
									}
								}
								if (oScaleCenteredSizedRect.Y < oCropBox.Y)
								{
									float overshoot = (oCropBox.Y - oScaleCenteredSizedRect.Y) * fScale;
									switch (oAnnotPage.Rotate % 360)
									{
										case 0:
											oStampBBoxExp.Y += overshoot;
											// adjust too
											oStampBBoxExp.Height -= overshoot;
											break;
										case 90:
											// adjust local x
											oStampBBoxExp.X += overshoot;
											// adjust too
											oStampBBoxExp.Width -= overshoot;
											break;
										case 180:
											// adjust too 
											oStampBBoxExp.Height -= overshoot;
											break;
										case 270:
											// adjust too 
											oStampBBoxExp.Width -= overshoot;
											break;
									}
								}
								if (oScaleCenteredSizedRect.Bottom > oCropBox.Bottom)
								{
									float overshoot = (oScaleCenteredSizedRect.Bottom - oCropBox.Bottom) * fScale;
									switch (oAnnotPage.Rotate % 360)
									{
										case 0:
											// adjust too 
											oStampBBoxExp.Height -= overshoot;
											break;
										case 90:
											// adjust too 
											oStampBBoxExp.Width -= overshoot;
											break;
										case 180:
											oStampBBoxExp.Y += overshoot;
											// adjust too 
											oStampBBoxExp.Height -= overshoot;
											break;
										case 270:
											// adjust local x
											oStampBBoxExp.X += overshoot;
											// adjust too 
											oStampBBoxExp.Width -= overshoot;
											break;
									}
								}
							}

							// The stamp takes the trimmed box and the fit scale, is rebuilt, and
							// is queued to be melted when the page ends.
							oStamp.RectangleF = oStampBBoxExp;
							oStamp.ScaleX = fScale;
							oStamp.ScaleY = fScale;
							oStamp.Rebuild();

							m_oMeltItems.Add(new MeltItem(m_oPage, oStamp, oStampBBoxExp));
						}
					}

					// Now, copy the markups to the PDF
					RectangleF oScaledRectBounds = Annotation.FindBoundingBoxControlPoints(oAnnots);
					BBCopyItem oBBCI = new BBCopyItem();
					foreach (Annotation oAnnot in oAnnots)
					{
						oBBCI.AddItem(m_oRedline, oAnnot, oScaledRectBounds);
					}
					oBBCI.SortAnnotations();

					// Arguments in PasteHandler order: no document tab, paste at the preview
					// corner, not selected, silent, and a slot for the out list.
					object[] oParams = new object[] {m_oRedline, m_oPage, null, oPoint, false, true, null};
					m_oRedline.Invoke(new PasteHandler(oBBCI.Paste), oParams);
					oAnnots = oParams[oParams.Length - 1] as List<Annotation>;

					// The pasted copies are melted into the 75% centred rectangle when the page is
					// finished.
					m_oMeltItems.Add(new MeltItem(m_oPage, oAnnots, oScaledRect));

					// Links are made only in append mode, where the summary pages and the target
					// markups share one document.
					if (m_bAppendToCurrentPDF && m_bCreateHyperlinks)
						m_oRedline.Invoke(new CreateHyperlinkHandler(CreateHyperlink), m_oPage, oRectF, oAM);
				}
				
				m_fCurrentY -= fFieldHeight;

				// A root markup replaces all connector starts with one at x = margin + 4.5 and the
				// bottom of its row, for its replies.
				if (pIndent == 0)
				{
					m_oReplyLinePoints.Clear();
					m_oReplyLinePoints.Add(new ReplyLinePointItem(this, pNode, new PointF(m_fContentStartX + 4.5f, m_fCurrentY)));
				}

				nPageCount++;
			}

			this.UpdateProgress();

			// don't recurse anymore, the tree itself is handling the recursion
			this.m_oNodeRecurses.Add(pNode, true);

			// do the children if needed
			if (!pWasFirstNode)
			{
				foreach (TLNode oChild in pNode.Children)
				{
					float fZero = 0;
					int nIncreasedIndent = pIndent + 1;
					DoProcessProgress(pTLView, oChild, ref nPageCount, nIncreasedIndent, false, 0, ref fZero);

					// remove added sub reply nodes
					int nNodePointsCount;
					// Trims entries that deeper replies added so the next sibling draws from this
					// level's point.
					while ((nNodePointsCount = m_oReplyLinePoints.Count) > nIncreasedIndent)
						m_oReplyLinePoints.RemoveAt(nNodePointsCount - 1);
				}
			}
		}

		/// <summary>
		/// Makes the preview box a link whose GoTo action zooms the view onto the target markup or
		/// its whole group.
		/// </summary>
		private void CreateHyperlink(Page pPage, RectangleF pRect, AnnotationMarkup pTarget)
		{
			AnnotationHyperlink oHyperLink = pPage.AddAnnotation(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
			oHyperLink.RectangleF = pRect;
			ActionGoTo oActionGoTo = AAction.CreateAction(pPage.Doc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;

			RectangleF oPointRect = pTarget.Rect;
			if (pTarget.IsGroupedParent)
			{
				List<Annotation> oCurAnnots = new List<Annotation>();
				oCurAnnots.Add(pTarget);
				oCurAnnots.AddRange(pTarget.GroupChildren.ToArray());
				oPointRect = Annotation.FindBoundingBoxControlPoints(oCurAnnots, true);
			}
			RectangleF oClipRect = oPointRect;
			// Inflate pads each side by 2/3 of the size; a 30 by 20 target becomes a 70 by 46.7
			// view before it is clipped to the media box.
			oClipRect.Inflate(oPointRect.Width / 1.5f, oPointRect.Height / 1.5f);

			oClipRect.Intersect(pTarget.Page.MediaBox);
			oActionGoTo.EditFitR(pTarget.Page, oClipRect);

			oHyperLink.ActionClick = oActionGoTo;
			oHyperLink.Rebuild();
		}

		public override void End()
		{
			// Writes and melts the last page the same way DoEndPage does, without adding another
			// page.
			m_oPage.SetContentStream(m_oPCB);

			foreach (MeltItem oMI in m_oMeltItems)
				oMI.MeltToBBox();

			// Only a newly created document is activated; in append mode the document is already
			// open.
			if (!m_bAppendToCurrentPDF)
				m_oRedline.Invoke(new DocumentHandler(m_oRedline.Documents.ActivateNewDocument), m_oDoc);

			m_oRedline.Invoke(new DocumentHandler(m_oRedline.ImportManager.End), m_oDoc);

			m_oRedline.Invoke(new Redline.RedlineHandler(m_oRedline.RefreshDocument));

			// When a PDF tab is active it is moved to the first summary page.
			PDFDocumentTab oActiveDocTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (oActiveDocTab != null)
				m_oRedline.Invoke(new PDFTabInfo.PageNumberHandler(oActiveDocTab.CurrentPageNumber), m_nStartPage);
		}

		#endregion // Public Functions
	}
}
