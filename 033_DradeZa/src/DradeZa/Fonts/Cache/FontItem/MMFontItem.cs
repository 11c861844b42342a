/*
 * Describes a multiple-master font by four values: width, weight, italic angle and serif or sans
 * type. These values come either from a PDFFont or from the caller. LoadAFont passes them to
 * MMManager.LoadMMInstance, which builds the actual font on demand.
 */
using Mirilix.Fonts;
using DradeZa.Fonts.Type1.MultipleMaster;

namespace DradeZa.Fonts.Cache.FontItem
{
    /// <summary>
    /// Summary description for MMFontItem.
    /// </summary>
    public class MMFontItem : AFontItem
    {
        #region Class members
        private int m_iWidth;
        private int m_iWeight;
        private float m_fItalicAngle;
        private MMManager.MMTypeEnu m_eType;
        #endregion

        #region Constructors / Cleanup
        /// <summary>
        /// Copies FontStretch into the width field, and also takes ascent and descent from the
        /// PDFFont so the item has vertical metrics before any font is loaded.
        /// </summary>
        internal MMFontItem(PDFFont pFont)
        {
            m_iWidth = pFont.FontStretch;
            m_iWeight = pFont.FontWeight;
            m_fItalicAngle = pFont.ItalicAngle;
            // Only the Serif flag chooses the type: true gives Serif, and anything else gives
            // Sans.
            m_eType = pFont.Serif ? MMManager.MMTypeEnu.Serif : MMManager.MMTypeEnu.Sans;

            m_fAscent = pFont.Ascent;
            m_fDescent = pFont.Descent;
        }

        /// <summary>
        /// Unlike the PDFFont constructor, this one sets no ascent or descent.
        /// </summary>
        internal MMFontItem(int pWidth, int pWeight, float pItalicAngle,
            MMManager.MMTypeEnu pType)
        {
            m_iWidth = pWidth;
            m_iWeight = pWeight;
            m_fItalicAngle = pItalicAngle;
            m_eType = pType;
        }
        #endregion
        #region Properties / Methods / Events

        protected internal override AFont LoadAFont()
        {
            // Each call creates a new FontServiceProvider and asks MMManager for an instance
            // matching the stored four values.
            return MMManager.LoadMMInstance(new Dependencies.FontServiceProvider(), m_eType, m_iWeight, m_iWidth, m_fItalicAngle);
        }
        #endregion
    }
}
