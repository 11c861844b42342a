/*
 * Represents one visual search hit as a search result: a rectangle on a page plus a preview
 * bitmap, both taken in the constructor and returned unchanged. The hit is graphical, not text, so
 * the text-position overrides report a start of 0, a length of 0 and an empty result string.
 */
using System.Drawing;
using DradeZa.Fonts.TextData.SearchResult;

namespace DradeZa.PDFGraphics.Search
{
    public class VisualSearchResult : APDFSearchResult
    {
        private RectangleF m_rBounds;
        private Bitmap m_bmPreview;

        /// <param name="pPreview">BITMAP</param>
        public VisualSearchResult(Page pPage, RectangleF pRect, Bitmap pPreview) : base(pPage) 
        {
            m_rBounds = pRect;
            m_bmPreview = pPreview;
        }

        public Bitmap Preview
        {
            get { return m_bmPreview; }
        }

        /// <summary>
        /// Exposes the base class's PagePrefix under a public name.
        /// </summary>
        public string Prefix
        {
            get { return this.PagePrefix; }
        }

        #region Abstract Functions
        public override RectangleF GetBounds()
        {
            return m_rBounds;
        }

        public override int MatchStart
        {
            get { return 0; }
        }

        public override int MatchLength
        {
            get { return 0; }
        }

        public override string ResultString
        {
            get { return string.Empty; }
        }
        #endregion

    }
}
