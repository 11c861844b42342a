/*
 * Pairs a style value with a comparison delegate and a setter delegate. ApplyStyle calls the
 * setter only when the comparer reports that the element does not already carry the style, so
 * elements that already match are left untouched.
 */
using DradeZa.Fonts.RichText.Elements;

namespace DradeZa.Fonts.RichText
{
    public class RichTextStyleItem
    {
        private PDFRichText.RichTextStyleSetEnu m_eStyleEnu;
        private HandlerRichTextStyleComparison m_oComparer;
        private HandlerRichTextStyleSetter m_oSetter;
        private object m_oStyle;

        public RichTextStyleItem(PDFRichText.RichTextStyleSetEnu pStyleEnu,
                                 HandlerRichTextStyleComparison pComparer,
                                 HandlerRichTextStyleSetter pSetter,
                                 object pStyle)
        {
            m_eStyleEnu = pStyleEnu;
            m_oComparer = pComparer;
            m_oSetter = pSetter;
            m_oStyle = pStyle;
        }

        public PDFRichText.RichTextStyleSetEnu StyleEnu
        {
            get
            {
                return m_eStyleEnu;
            }
        }

        public HandlerRichTextStyleComparison Comparer
        {
            get
            {
                return m_oComparer;
            }
        }

        public HandlerRichTextStyleSetter Setter
        {
            get
            {
                return m_oSetter;
            }
        }

        public object Style
        {
            get
            {
                return m_oStyle;
            }
            set
            {
                // Replacing the style changes what later ApplyStyle calls compare against and set.
                m_oStyle = value;
            }
        }

        public void ApplyStyle(AElement pElement)
        {
            // The same stored value is passed to both delegates.
            if (!m_oComparer(pElement, m_oStyle))
            {
                m_oSetter(pElement, m_oStyle);
            }
        }
    }
}
