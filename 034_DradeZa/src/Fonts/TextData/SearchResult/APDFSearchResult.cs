using System.Collections.Generic;
using System.Text;

using Mirilix.Core.Graphics;

namespace DradeZa.Fonts.TextData.SearchResult
{
    /// <summary>
    /// Retrieved after searching through a document.  Contains information about a match
    /// (which page was it found on, and where was it located on the page), and other
    /// relevant information you want to know (any text associated with the match, for 
	/// example.) 
    /// </summary>
    public abstract class APDFSearchResult
    {
        /// <summary>The page containing this match.</summary>
        protected Page m_oPage;

        /// <summary>Retrieves the location on the page where this match was located.</summary>
        public abstract BBRectangleF GetBounds();

        /// <summary>Retrieves the start of the text that contains the actual match.</summary>
        /// <remarks>You shouldn't need to used these values, since the underlying result
        /// strings are already combined to provide a nice preview of the matched region.
        /// (The user-displayable string will also have prefixing information added to it,
        /// which is updates the actual location of the match within the string.)
        /// </remarks>
        public abstract int MatchStart { get; }

        /// <summary>Retrieves the length of the text that contains the actual match.</summary>
        /// <remarks>You shouldn't need to used these values, since the underlying result
        /// strings are already combined to provide a nice preview of the matched region.
        /// (The user-displayable string will also have prefixing information added to it,
        /// which is updates the actual location of the match within the string.)
        /// </remarks>
        public abstract int MatchLength { get; }

        
        public abstract string ResultString { get; }
        
        protected internal APDFSearchResult(Page pPage)
        {
            m_oPage = pPage;
        }

        /// <summary>The page containing this match.</summary>
        public Page Page
        {
            get
            {
                return m_oPage;
            }
        }

        protected string PagePrefix
        {
            get
            {
                // Gives "(p.<label>) ", where the label is the page label; the search results add
                // its length to their match positions.
                StringBuilder sb = new StringBuilder();
                sb.Append("(p.");
                sb.Append(m_oPage.PageLabel(true));
                sb.Append(") ");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Appends printable characters and returns how many were appended, which can differ from
        /// the char count because of ligatures and dropped control characters.
        /// </summary>
        protected int AppendChars(StringBuilder pSb, List<PDFTextChar> pChars, ref bool pSkippedEOL)
        {
            // pSkippedEOL carries across calls so a line break at the end of one list becomes a
            // space at the start of the next.
            int iCount = 0;
            if (pChars != null)
            {
                foreach (PDFTextChar ch in pChars)
                {
                    if (pSkippedEOL)
                    {
                        // A skipped line end is only turned into a space once a following char
                        // arrives, so a trailing EOL never adds a space.
                        pSb.Append(' ');
                        iCount += 1; ;
                        pSkippedEOL = false;
                    }

                    bool bDoAppend = ch.IsEOL;
                    bool bIsWordBreak = false;
                    // A hyphen at a line end is treated as a word break: it is dropped and no
                    // space follows it, so the two halves of the word join.
                    if (bDoAppend && ch.IsHyphen)
                    {
                        bIsWordBreak = true;
                    }
                    else
                    {
                        string str = ch.Unicode;
                        for (int i = 0; i < str.Length; i++)
                        {
                            char chr = str[i];
                            // Characters below 32 are control characters and are left out, so they
                            // never count toward positions.
                            if (chr >= 32)
                            {
                                pSb.Append(chr);
                                iCount += 1;
                            }
                        }

                        if (ch.IsSpace)
                        {
                            //This covers some whacky font programmers who combined the
                            //end of line character with a space!
                            bDoAppend = false;
                        }
                    }

                    // No pending space is set while the builder is still empty, so a leading EOL
                    // adds nothing.
                    if (!bIsWordBreak && (pSb.Length > 0 && bDoAppend))
                    {
                        pSkippedEOL = true;
                    }
                }
            }
            return iCount;
        }
    }
}
