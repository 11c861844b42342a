/*
 * Builds a buffer of PostScript pdfmark "/OUT" outline entries and writes them to a stream on
 * request. Each Add method formats the title, an RGB colour from GetColor, the style flags and a
 * destination, then appends one line ending in CRLF. Page numbers of zero or less are first
 * shifted by the PsDoc's input page sum plus its page offset. Clear empties the buffer, and
 * AppendBookmarks writes whatever has built up since then.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;

namespace Mirilix.Brewery.PDFMark
{
    public class Bookmarks
    {
        /// <summary>
        /// Holds every entry added since construction or the last Clear, one pdfmark line each, in
        /// call order.
        /// </summary>
        private System.Text.StringBuilder m_oBookmarks;
        /// <summary>
        /// Supplies InputFilePageSummation and PageOffset, which turn page numbers of zero or less
        /// into output page numbers.
        /// </summary>
        private PsDoc m_oPsDoc;

        private static string FormatPDFTextString(string sPS)
        {
            return DradeZa.Util.PDFUtil.ToPDFTextString(sPS);
        }

        private static string FormatPDFString(string sPS)
        {
            return DradeZa.Util.PDFUtil.ToPDFString(sPS);
        }

        public Bookmarks(PsDoc pPsDoc)
        {
            m_oPsDoc = pPsDoc;
            m_oBookmarks = new System.Text.StringBuilder();
        }


        public void Clear()
        {
            // Swaps in a new builder, so entries added before this call are dropped and never
            // written.
            m_oBookmarks = new System.Text.StringBuilder();
        }

        public void AddSnapshotView(string pTitle, int pCount, int pColor, int pStyle, int pPage, double pX1, double pY1, double pX2, double pY2)
        {
            // Write the bookmark to the PDF, using pdfmark="/OUT"

            string sTitle = FormatPDFTextString(pTitle);
			// Each corner is written with exactly four decimals using Utilities.NFI, so 12.5
			// becomes "12.5000".
			string x1 = pX1.ToString("0.0000", Utilities.NFI);
			string y1 = pY1.ToString("0.0000", Utilities.NFI);
			string x2 = pX2.ToString("0.0000", Utilities.NFI);
			string y2 = pY2.ToString("0.0000", Utilities.NFI);

            // determine page relative to output PDF
            if (pPage <= 0)
            {
                // Positive pages pass through unchanged. With a summation of 10 and an offset of
                // 2, page 0 becomes 12 and page -1 becomes 11.
                pPage += m_oPsDoc.InputFilePageSummation() + m_oPsDoc.PageOffset;
            }

            // FitR zooms the target page to the rectangle from (x1, y1) to (x2, y2), and /Count
            // goes out as given.
            String s = "[ /Title " + sTitle +
                            " /Count " + pCount.ToString() +
                            " /C " + GetColor(pColor) +
                            " /F " + pStyle.ToString() +
                            " /Page " + pPage.ToString() +
                            " /View [/FitR " + x1 + " " + y1 + " " + x2 + " " + y2 + "]" +
                            " /OUT pdfmark\r\n";
            m_oBookmarks.Append(s);
        }


        public void AddLinkToFile(string pTitle, int pColor, int pStyle, int pPage, string pFile)
        {
            // Write the bookmark to the PDF, using pdfmark="/OUT"

            string sTitle = FormatPDFTextString(pTitle);
            string sFile = FormatPDFString(pFile);

            // determine page relative to output PDF
            if (pPage <= 0)
            {
                pPage += m_oPsDoc.InputFilePageSummation() + m_oPsDoc.PageOffset;
            }

            // This entry has no /Page or /Count. Its destination is a Launch action on the
            // formatted file name.
            String s = "[ /C " + GetColor(pColor) +
                            " /F " + pStyle.ToString() +
                            "/Action /Launch /File " + sFile +
                            " /Title " + sTitle +
                            " /OUT pdfmark\r\n";
            m_oBookmarks.Append(s);
        }

        public void AddJumpToPage(string pTitle, int pCount, int pColor, int pStyle, int pPage)
        {
            // Write the bookmark to the PDF, using pdfmark="/OUT"

            string sTitle = FormatPDFTextString(pTitle);

            // determine page relative to output PDF
            if (pPage <= 0)
            {
                pPage += m_oPsDoc.InputFilePageSummation() + m_oPsDoc.PageOffset;
            }

            // Same as AddSnapshotView except the view is /Fit, so the whole page is shown rather
            // than a rectangle.
            String s = "[ /Title " + sTitle +
                            " /Count " + pCount.ToString() +
                            " /C " + GetColor(pColor) +
                            " /F " + pStyle.ToString() +
                            " /Page " + pPage.ToString() +
                            " /View [/Fit]" +
                            " /OUT pdfmark\r\n";
            m_oBookmarks.Append(s);
        }

        public void AddHyperlink(string pTitle, int pCount, int pColor, int pStyle, int pPage, string pURL)
        {
            // Write the bookmark to the PDF, using pdfmark="/OUT"

            string sTitle = FormatPDFTextString(pTitle);

            // determine page relative to output PDF
            if (pPage <= 0)
            {
                pPage += m_oPsDoc.InputFilePageSummation() + m_oPsDoc.PageOffset;
            }
            // The URL goes through the same text-string formatting as the title and is placed
            // inside a URI action dictionary.
            String s = "[ /Title " + sTitle +
                            " /Count " + pCount.ToString() +
                            " /C " + GetColor(pColor) +
                            " /F " + pStyle.ToString() +
                            " /Action << /Subtype /URI /URI " + FormatPDFTextString(pURL) + " >>" +
                            " /OUT pdfmark\r\n";

            m_oBookmarks.Append(s);
        }


        private string GetColor(int pColor)
        {
            // Only R, G and B are read and alpha is ignored; each is scaled to 0..1. For example
            // 0xFF0000 gives "[1 0 0]".
            string color = "[" + (Color.FromArgb(pColor).R / 255.0).ToString(Utilities.NFI) + " " +
                            (Color.FromArgb(pColor).G / 255.0).ToString(Utilities.NFI) + " " +
                            (Color.FromArgb(pColor).B / 255.0).ToString(Utilities.NFI) +
                            "]";

            return color;
        }

        public void AppendBookmarks(StreamWriter pSW)
        {
            // Writes the buffer without emptying it, so calling this twice without Clear writes
            // every entry twice.
            pSW.Write(m_oBookmarks.ToString());
        }
    }
}
