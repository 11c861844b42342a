using System;

using Mirilix.Core.Graphics;

namespace DradeZa.Fonts.TextData.SearchResult
{
    /// <summary>
    /// A search result where a string is also provided.
    /// For annotations and data, the description will contain a string
    /// indicating where it's from, what's the content, etc.
    /// </summary>
    public class PDFSearchResultGeneric : APDFSearchResult
    {
        private string m_sResult;
        private int m_iStartPos;
        private int m_iLength;

        public PDFSearchResultGeneric(Page pPage, string pPrefix, string pSourceText, string pText, bool pCaseSensitive)
            : base(pPage)
        {
            m_sResult = pPrefix + pSourceText;

            // Computing $m_iStartPos and $m_iLength
            string str = m_sResult;
            if (!pCaseSensitive)
            {
                str = m_sResult.ToLower();
                pText = pText.ToLower();
            }

            // The search starts after the prefix, so only the source text can match.
            m_iStartPos = str.IndexOf(pText, pPrefix.Length);
            m_iLength = pText.Length;

            // If nothing is found the match is reset to an empty span at position 0.
            if (m_iStartPos < 0)
            {
                m_iStartPos = 0;
                m_iLength = 0;
            }
        }

        public override BBRectangleF GetBounds()
        {
            // Generic results carry no page location.
            return BBRectangleF.Empty;
        }

        public override int MatchStart
        {
            get
            {
                return m_iStartPos;
            }
        }

        public override int MatchLength
        {
            get
            {
                return m_iLength;
            }
        }

        public override string ResultString
        {
            get
            {
                return m_sResult;
            }
        }
    }
}
