/*
 * Represents one text search hit on a page. It keeps the matched characters and the text data they
 * belong to. At construction it builds a display string from the page prefix, the characters
 * before the match, the match itself and the characters after it. MatchStart and MatchLength
 * locate the match inside that string, and GetBounds measures the match on the page by walking the
 * character chain. UpdateWithNewTextData carries the match over to new text data through that
 * data's map from old characters to new ones.
 */
using DradeZa.Fonts.TextData;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using DradeZa.Util;
using System.Drawing.Imaging;

namespace DradeZa.Fonts.TextData.SearchResult
{
    public class PDFTextResult : APDFSearchResult
    {
        private PDFTextData text;
        /// <summary>
        /// Ordered characters of the hit; GetBounds treats the first and last as the two ends of a
        /// chain linked through Next.
        /// </summary>
        private List<PDFTextChar> match;
        /// <summary>
        /// Number of characters AppendChars reported for the preceding context, so the match begins
        /// this far after the page prefix.
        /// </summary>
        private int i_iStart;
        private int i_iLength;
        private int i_iPostfixLength;
        private string s_strResultString;

        public PDFTextResult(Page pPage, PDFTextData pTextData, List<PDFTextChar> pMatch, List<PDFTextChar> pPrevious, List<PDFTextChar> pNext)
            : base(pPage)
        {
            this.text = pTextData;
            this.match = pMatch;
            // Runs after the base constructor, so PagePrefix is available to start the result
            // string.
            updateResultStrings(pPrevious, pMatch, pNext);
        }

        /// <summary>
        /// Gets the text data the result applies to.
        /// </summary>
        public PDFTextData TextData
        {
            get { return text; }
        }

        /// <summary>
        /// Gets the list of chars in the match.
        /// </summary>
        public List<PDFTextChar> Match
        {
            get { return match; }
        }

        /// <summary>
        /// Returns true when pTextData is the same instance, or when every matched character has an
        /// entry in its CharMapFromOld; the match is then rebuilt in order from the mapped
        /// characters. If the map is missing or any character lacks an entry, the match list is
        /// emptied and false is returned. The text data is replaced in every case, and neither path
        /// recomputes the result string or its offsets.
        /// </summary>
        public bool UpdateWithNewTextData(PDFTextData pTextData)
        {
            if (pTextData == this.text)
                return true;

            Dictionary<PDFTextChar, PDFTextChar> dict = pTextData.CharMapFromOld;
            if (dict != null)
            {
                List<PDFTextChar> newMatch = new List<PDFTextChar>();
                foreach (PDFTextChar c in match)
                    if (dict.TryGetValue(c, out PDFTextChar n))
                        newMatch.Add(n);
                    else
                    {
                        match.Clear();
                        text = pTextData;
                        return false;
                    }

                match = newMatch;
                text = pTextData;
                return true;
            }
            else
            {
                match.Clear();
                text = pTextData;
                return false;
            }
        }

        public override RectangleF GetBounds()
        {
            if (this.match != null && this.match.Count > 0)
            {
                PDFTextChar cStart = this.match[0];
                PDFTextChar cEnd = this.match[this.match.Count - 1];
                using (GraphicsPath path = new GraphicsPath())
                {
                    // Follows Next from the first matched character until it reaches the last, so
                    // the last must be reachable from the first. Each character's outline becomes
                    // its own closed figure, and the path's bounds are their union.
                    for (PDFTextChar c = cStart; ; c = c.Next)
                    {
                        path.AddLines(c.GetBounds());
                        path.CloseFigure();
                        if (c == cEnd)
                            break;
                    }
                    return path.GetBounds();
                }
            }
            return Rectangle.Empty;
        }

        public override int MatchStart
        {
            // Offset into ResultString: with a 5-character prefix and 12 characters of preceding
            // context, the match starts at 17.
            get { return this.PagePrefix.Length + this.i_iStart; }
        }

        public override int MatchLength
        {
            get { return i_iLength; }
        }

        public string MatchString
        {
            get
            {
                // Built fresh from the current match rather than taken from ResultString, so it
                // reflects any remapping done by UpdateWithNewTextData.
                StringBuilder sb = new StringBuilder();
                bool bDummy = false;

                if (match != null)
                    this.AppendChars(sb, this.match, ref bDummy);

                return sb.ToString();
            }
        }

        private void updateResultStrings(List<PDFTextChar> pPrevious, List<PDFTextChar> pMatch, List<PDFTextChar> pNext)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.PagePrefix);
            // One flag is passed by reference through all three AppendChars calls, so whatever
            // AppendChars leaves in it after the preceding context carries into the match and then
            // into the following context.
            bool bDummy = false;

            if (pPrevious != null)
                this.i_iStart = this.AppendChars(sb, pPrevious, ref bDummy);
            else
                this.i_iStart = 0;

            if (pMatch != null)
                this.i_iLength = this.AppendChars(sb, pMatch, ref bDummy);
            else
                this.i_iLength = 0;

            // A null list counts as empty and leaves its length at zero.
            if (pNext != null)
                this.i_iPostfixLength = this.AppendChars(sb, pNext, ref bDummy);
            else
                this.i_iPostfixLength = 0;

            this.s_strResultString = sb.ToString();
        }

        public override string ResultString
        {
            get { return s_strResultString; }
        }
    }
}
