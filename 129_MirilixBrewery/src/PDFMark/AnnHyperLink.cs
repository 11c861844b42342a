/*
 * Builds a PDF link annotation that launches a URL or a file, or jumps to a page or to a rectangle
 * on a page. Each constructor fixes the link kind and stores the target, then sets the border
 * rectangle, source page and "/Link" subtype through the base Annotation setters. PutPDFMark picks
 * a writer by link kind to fill the annotation's entries, then calls the base PutPDFMark. Any
 * exception there is logged, not rethrown.
 */
using System;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Plugin;
using HyperLinkData = Mirilix.Core.Utilities.Plugin.HyperLinkData; // both usings name a HyperLinkData: the plug-in one is what PsDoc.DoAddHyperLink passes

namespace Mirilix.Brewery.PDFMark
{
	/// <summary>
	/// HyperLink annotation.
	/// </summary>
	public class AnnHyperLink : Annotation
	{
		private String m_sURL;
		private int m_iDestPage;
		private pdfLinkType m_eLinkType;
		private HyperLinkData m_oLinkData;

		private const string OPEN_PAREN = "(";
		private const string CLOSED_PAREN = ")";

		internal AnnHyperLink(PsDoc pPsDoc, String pURL, double pX1, double pY1, double pX2, double pY2, int pPage)
			: base(pPsDoc)
		{
			// Parentheses are kept only if both kinds appear, the first ")" follows the first "(",
			// and the last "(" precedes the last ")"; otherwise every one is stripped. Example:
			// "a(b)c" stays, "a)b(c" becomes "abc", "a(b" becomes "ab".
			if (pURL.Contains(OPEN_PAREN) || pURL.Contains(CLOSED_PAREN))
			{
				bool rebuild = false;

				if (pURL.Contains(OPEN_PAREN) && pURL.Contains(CLOSED_PAREN))
				{
					// If the closed paren comes before the open paren, we need to do something.
					// It also counts as a problem if there's an open paren after the last closed one
					if (pURL.IndexOf(CLOSED_PAREN) < pURL.IndexOf(OPEN_PAREN) ||
						pURL.LastIndexOf(OPEN_PAREN) > pURL.LastIndexOf(CLOSED_PAREN))
					{
						rebuild = true;
					}
				}
				else
				{
					rebuild = true;
				}

				if (rebuild)
				{
					pURL = pURL.Replace(OPEN_PAREN, "").Replace(CLOSED_PAREN, "");
				}
			}

			// Runs after the stripping, so the link kind is chosen from the cleaned string.
			SetURL(pURL); //Sets this to an external hyperlink, etc
			SetBorderRect(pX1, pY1, pX2, pY2, 0);
			SetPage(pPage);
			SetSubType("/Link");
		}

		/// <summary>
		/// No URL is stored here; PutPDFMark writes only the destination page.
		/// </summary>
		internal AnnHyperLink(PsDoc pPsDoc, int pDestPage, double pX1, double pY1, double pX2, double pY2, int pPage)
			: base(pPsDoc)
		{
			m_iDestPage = pDestPage;
			m_eLinkType = pdfLinkType.Page; //Local hyperlink
			SetBorderRect(pX1, pY1, pX2, pY2, 0);
			SetPage(pPage);
			SetSubType("/Link");
		}

		/// <summary>
		/// link is read for its corners when the annotation is written, so it must not be null.
		/// </summary>
		internal AnnHyperLink(PsDoc pPsDoc, int pSourcePage, int pDestPage, double pX1, double pY1, double pX2, double pY2, HyperLinkData link) :
			base(pPsDoc)
		{
			m_iDestPage = pDestPage;
			m_eLinkType = pdfLinkType.View; //Local hyperlink with View data
			m_oLinkData = link;
			SetBorderRect(pX1, pY1, pX2, pY2, 0);
			SetPage(pSourcePage);
			SetSubType("/Link");
		}

		public void SetURL(String URL)
		// Determines type of hyperlink
		{
			// Checks ignore case and match anywhere in the string, not just at the start; the
			// first matching scheme wins.
			String lURL = URL.ToLower();
			if (lURL.IndexOf("http:") > -1) //URL
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("ftp:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("https:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("telnet:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("gopher:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("mailto:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("mid:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("cid:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("news:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("nntp:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("rtsp:") > -1)
				m_eLinkType = pdfLinkType.URL;
			else if (lURL.IndexOf("file:") > -1) //File Link
				m_eLinkType = pdfLinkType.File;
			else if (WebUtil.IsUrl(lURL))  // If the link has only a URL-ish ending,
				m_eLinkType = pdfLinkType.URL; // Treat it as such.
			else
				m_eLinkType = pdfLinkType.File; //May be directory/file.ext, file.ext, etc

			if (m_eLinkType == pdfLinkType.File)
			{ //Remove "file://" and replace "\"s with "/"s
				int i = 0;
				if ((i = lURL.IndexOf("file://")) > -1)
					m_sURL = URL.Substring(i + 7);
				else if ((i = lURL.IndexOf("file:")) > -1)
					m_sURL = URL.Substring(i + 5);
				else
					m_sURL = URL;
				m_sURL = m_sURL.Replace('\\', '/');
				if (Path.GetExtension(lURL) == ".pdf") //PDF
					m_eLinkType = pdfLinkType.PDF;
			}
			else
				m_sURL = URL;
		}

		/// <summary>
		/// Setting this replaces the kind chosen by SetURL without touching the stored URL.
		/// </summary>
		public pdfLinkType LinkType
		{
			get
			{
				return m_eLinkType;
			}
			set
			{
				m_eLinkType = value;
			}
		}

		public override void PutPDFMark(StreamWriter sw)
		{
			try
			{
				switch (m_eLinkType)
				{
					case pdfLinkType.URL:
						WriteHyperLink();
						break;
					case pdfLinkType.File:
						WriteFileLink();
						break;
					// PDF and File links produce the same launch entries.
					case pdfLinkType.PDF:
						WriteFileLink();
						break;
					case pdfLinkType.Page:
						WritePageLink();
						break;
					case pdfLinkType.View:
						WritePageViewLink();
						break;
					default:
						WriteFileLink();
						break;
				}
				// Runs only after a writer has filled this annotation's entries.
				base.PutPDFMark(sw);
			}
			catch (Exception e)
			{
				PsDoc.Log.Err(nameof(AnnHyperLink) + "." + nameof(PutPDFMark), null,  e);
			}
		  
		}

		private void WriteHyperLink()
		{
			CommentHearder = "% Add Link Annotation to Launch a URL";
			this[KEY_ACTION] = "<< /Subtype /URI /URI " + Mark.ToPDFString(this.m_sURL) + " >>";
		}

		private void WriteFileLink()
		{
			CommentHearder = "% Add Link Annotation to Launch a File";
			this[KEY_ACTION] = "/Launch";
			this["/File"] = Mark.ToPDFString(this.m_sURL);
			// Launch links drop the flags entry.
			Remove(KEY_FLAGS);
		}

		private void WritePageLink()
		{
			CommentHearder = "% Add Link Annotation to another page in this PDF document";
			this["/Page"] = this.m_iDestPage.ToString();
		}

		private void WritePageViewLink()
		{
			CommentHearder = "% Add Link Annotation to a view within a page in this PDF document";
			this["/Page"] = this.m_iDestPage.ToString();
			// The view array is [/FitR x1 y1 x2 y2], taken from the lower-left and then the
			// upper-right corner of the link data.
			this["/View"] = Utilities.PdfArrayStr(new object[] { "/FitR", m_oLinkData.LowerLeft.X, m_oLinkData.LowerLeft.Y, m_oLinkData.UpperRight.X, m_oLinkData.UpperRight.Y });
		}
	}
}
