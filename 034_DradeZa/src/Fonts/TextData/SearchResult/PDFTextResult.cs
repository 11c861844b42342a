using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Util;


namespace DradeZa.Fonts.TextData.SearchResult
{
    public class PDFTextResult : APDFSearchResult
    {
        private PDFTextData m_oTextData;
        private List<PDFTextChar> m_oMatch;

        //The number of characters this match has before the -actual- match.
        //Thanks to ligatures, this number may not equal to the number of PDFTextChars
        private int m_iPrevCount;

        //The total number of characters that make up the match.
        //Thanks to ligatures, this number may not equal to the number of PDFTextChars
        private int m_iMatchCount;

        //The number of characters this match has after the -actual- match.
        //Thanks to ligatures, this number may not equal to the number of PDFTextChars
        private int m_iNextCount;

        private int m_iPrefixLength;
        private string m_sResultString;

        public PDFTextResult(Page pPage, PDFTextData pTextData, List<PDFTextChar> pMatch, List<PDFTextChar> pPrevious, List<PDFTextChar> pNext)
            : base(pPage)
        {
            m_oTextData = pTextData;
            m_oMatch = pMatch;
            // PagePrefix must give the same string here as inside BuildResultString for MatchStart
            // to line up with ResultString.
            BuildResultString(pPrevious, pMatch, pNext);
            m_iPrefixLength = PagePrefix.Length;
        }

        public PDFTextData TextData
        {
            get
            {
                return m_oTextData;
            }
        }

        public List<PDFTextChar> Match
        {
            get
            {
                return m_oMatch;
            }
        }

        /// <summary>Attempts to update this result with new PDFTextData.</summary>
        /// <returns>Whether the update was successful.  The result's match condition
        /// will be wiped if this returns false, indicating this result is no longer valid.</returns>
        public bool UpdateWithNewTextData(PDFTextData pTextData)
        {
            if (pTextData == m_oTextData)
            {
                return true;
            }

            // A null map means the old chars can't be traced, so the match is lost.
            Dictionary<PDFTextChar, PDFTextChar> oMap = pTextData.CharMapFromOld;
            if (oMap != null)
            {
                List<PDFTextChar> oNewMatch = new List<PDFTextChar>();
                foreach (PDFTextChar oOld in m_oMatch)
                {
                    PDFTextChar oNew;
                    if (oMap.TryGetValue(oOld, out oNew))
                    {
                        oNewMatch.Add(oNew);
                    }
                    else
                    {
                        m_oMatch.Clear();
                        m_oTextData = pTextData;
                        return false;
                    }
                }
                m_oMatch = oNewMatch;
                m_oTextData = pTextData;
                return true;
            }
            else
            {
                m_oMatch.Clear();
                m_oTextData = pTextData;
                return false;
            }
        }

        public override BBRectangleF GetBounds()
        {
            if (m_oMatch != null && m_oMatch.Count > 0)
            {
                PDFTextChar oMatchFirst = m_oMatch[0];
                PDFTextChar oMatchLast = m_oMatch[m_oMatch.Count - 1];
                List<BBPointF> oPoints = new List<BBPointF>();
                // The first char's points are added twice; this doesn't change the bounding box.
                oPoints.AddRange(oMatchFirst.GetBounds());
                PDFTextChar oCh = oMatchFirst;
                // Walks the Next links from first to last, so it takes in any chars between them
                // and needs the last char to be reachable from the first.
                do
                {
                    oPoints.AddRange(oCh.GetBounds());
                    if (oCh == oMatchLast)
                    {
                        break;
                    }
                    oCh = oCh.Next;
                }
                while (true);
                   
                return GraphicUtil.FindBoundingBoxPoints(oPoints.ToArray());
            }
            else
            {
                return BBRectangleF.Empty;
            }
        }

        public override int MatchStart
        {
            get
            {
                // Example: with the prefix "(p.3) " (6 chars) and 10 context chars before the
                // match, the match starts at 16.
                return m_iPrefixLength + m_iPrevCount;
            }
        }

        public override int MatchLength
        {
            get
            {
                return m_iMatchCount;
            }
        }

        /// <returns>The raw string that was matched in the form (without indexing offsets,
        /// context, and indicators that an EOL was skipped.)</returns>
        public string MatchString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                bool bSkippedEOL = false;
                if (m_oMatch != null)
                {
                    AppendChars(sb, m_oMatch, ref bSkippedEOL);
                }
                return sb.ToString();
            }
        }

        private void BuildResultString(List<PDFTextChar> pPrevious, List<PDFTextChar> pMatch, List<PDFTextChar> pNext)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(PagePrefix);

            // One flag is shared by all three parts so a line break between context and match
            // becomes a single space.
            bool bSkippedEOL = false;

            if (pPrevious != null)
            {
                m_iPrevCount = AppendChars(sb, pPrevious, ref bSkippedEOL);
            }
            else
            {
                m_iPrevCount = 0;
            }

            if (pMatch != null)
            {
                m_iMatchCount = AppendChars(sb, pMatch, ref bSkippedEOL);
            }
            else
            {
                m_iMatchCount = 0;
            }

            if (pNext != null)
            {
                m_iNextCount = AppendChars(sb, pNext, ref bSkippedEOL);
            }
            else
            {
                m_iNextCount = 0;
            }

            m_sResultString = sb.ToString();
        }

        public override string ResultString
        {
            get
            {
                return m_sResultString;
            }
        }
    }
}
