/*
 * Search result for a visual match, holding the page, the matched rectangle and a preview bitmap.
 * GetBounds returns the stored rectangle, while the text-related overrides return fixed zero or
 * empty values because the result carries no text.
 */
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Fonts.TextData.SearchResult;

namespace Mirilix.Core.Application.Rendering.VisualSearch
{
    public class VisualSearchResult : APDFSearchResult
    {
        private BBRectangleF m_rRect;
        private Bitmap m_oPreview;

        public VisualSearchResult(Page pPage, BBRectangleF pRect, Bitmap pPreview)
            : base(pPage)
        {
            m_rRect = pRect;
            m_oPreview = pPreview;
        }

        public Bitmap Preview
        {
            get
            {
                return m_oPreview;
            }
        }

        /// <summary>
        /// Exposes the base class PagePrefix under a shorter name.
        /// </summary>
        public string Prefix
        {
            get
            {
                return PagePrefix;
            }
        }

        public override BBRectangleF GetBounds()
        {
            return m_rRect;
        }

        /// <summary>
        /// Always 0, like MatchLength and the empty ResultString, since the match has no text
        /// offset.
        /// </summary>
        public override int MatchStart
        {
            get
            {
                return 0;
            }
        }

        public override int MatchLength
        {
            get
            {
                return 0;
            }
        }

        public override string ResultString
        {
            get 
            {
                return string.Empty;
            }
        }

    }
}
