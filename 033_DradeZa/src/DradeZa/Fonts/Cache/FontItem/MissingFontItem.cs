/*
 * Stands in for a font family that could not be found. It reports the requested family name as its
 * own name but takes every metric and style flag from a fallback item. It also loads its glyphs
 * through that fallback.
 */
namespace DradeZa.Fonts.Cache.FontItem
{
    /// <summary>
    /// Summary description for MissingFontItem.
    /// </summary>
    public class MissingFontItem : AFontItem
    {
        #region Class members
        /// <summary>
        /// Kept so that LoadAFont and FallBackFontItem can reach the substitute item after
        /// construction.
        /// </summary>
        private AFontItem m_oFallbackFontItem;
        #endregion

        #region Constructors / Cleanup
        /// <summary>
        /// The requested family becomes both the PostScript and family name, with empty alternate
        /// and subfamily names. A null fallback throws at the first property read.
        /// </summary>
        public MissingFontItem(string pFontFamily, AFontItem pFallbackFontItem)
        {
            m_sPostscriptName = pFontFamily;
            m_sAlternateName = "";
            m_sFamilyName = pFontFamily;
            m_sSubFamilyName = "";

            m_bBold = pFallbackFontItem.Bold;
            m_bItalic = pFallbackFontItem.Italic;
            m_iStemV = pFallbackFontItem.StemV;

            m_fBBoxLowerLeftX = pFallbackFontItem.BBoxLowerLeftX;
            m_fBBoxLowerLeftY = pFallbackFontItem.BBoxLowerLeftY;
            m_fBBoxUpperRightX = pFallbackFontItem.BBoxUpperRightX;
            m_fBBoxUpperRightY = pFallbackFontItem.BBoxUpperRightY;

            m_fAscent = pFallbackFontItem.Ascent;
            m_fDescent = pFallbackFontItem.Descent;
            m_bSymbol = pFallbackFontItem.Symbol;

            m_fAverageWidth = pFallbackFontItem.AverageWidth;

            // The fallback reference is stored last, after its values have been copied into this
            // item's own fields.
            m_oFallbackFontItem = pFallbackFontItem;
        }
        #endregion

        #region Properties / Methods / Events
        public AFontItem FallBackFontItem
        {
            get { return this.m_oFallbackFontItem; }
        }

        protected internal override Mirilix.Fonts.AFont LoadAFont()
        {
            // Delegates to the fallback, so any text drawn with this item uses the fallback's
            // glyphs.
            return this.m_oFallbackFontItem.LoadAFont();
        }
        #endregion
    }
}
