/*
 * Carries a search match that is not tied to a page. The caller supplies a name, which is used as
 * the whole result string, together with the match start and length, an id and a project id, and
 * the class only hands these back. No page is given to the base class, and GetBounds returns a
 * default rectangle.
 */
using Mirilix.Core.Graphics;
using System;

namespace DradeZa.Fonts.TextData.SearchResult
{
    public class StudioSearchResult : APDFSearchResult
    {
        private String m_sName;
        private Int32 m_iMatchStart, m_iMatchLength;
        public Int32 m_ID;

        public StudioSearchResult(String pFilename, Int32 pMatchStart, Int32 pMatchLength, Int32 id, String projectId)
            :base((Page) null)
        {
            m_sName = pFilename;
            m_iMatchStart = pMatchStart;
            m_iMatchLength = pMatchLength;
            m_ID = id;
            ProjectId = projectId;
        }

        public String ProjectId { get; }

        public override string ResultString
        {
	        get
            {
                return m_sName;
            }
        }

        public override BBRectangleF GetBounds()
        {
            return new BBRectangleF();
        }

        public override int MatchLength
        {
            get
            {
                return m_iMatchLength;
            }
        }

        public override int MatchStart
        {
            get
            {
                return m_iMatchStart;
            }
        }
    }
}
