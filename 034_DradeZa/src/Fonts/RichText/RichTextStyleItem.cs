using System;

using DradeZa.Fonts.RichText.Elements;

namespace DradeZa.Fonts.RichText
{
    /// <summary>
    /// A style that can be compared against an element and applied to it.
    /// </summary>
    public class RichTextStyleItem
    {
        #region Members

        /// <summary>
        /// Which kind of style this item applies; exposed through StyleEnu.
        /// </summary>
        private PDFRichText.RichTextStyleSetEnu m_eStyleEnu;
        private HandlerRichTextStyleComparison m_oComparer;
        private HandlerRichTextStyleSetter m_oSetter;
        /// <summary>
        /// Style value handed unchanged to both the comparer and the setter, so both must accept
        /// the same runtime type.
        /// </summary>
        private Object m_oStyle;

        #endregion Members


        #region Constructor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="pStyleEnu">The kind of style.</param>
        /// <param name="pComparer">Checks whether an element already has the style.</param>
        /// <param name="pSetter">Sets the style on an element.</param>
        /// <param name="pStyle">The style value.</param>
        public RichTextStyleItem(PDFRichText.RichTextStyleSetEnu pStyleEnu, HandlerRichTextStyleComparison pComparer, HandlerRichTextStyleSetter pSetter, Object pStyle)
        {
            m_eStyleEnu = pStyleEnu;
            m_oComparer = pComparer;
            m_oSetter = pSetter;
            m_oStyle = pStyle;
        }

        #endregion Constructor


        #region Properties

        /// <summary>
        /// Gets the kind of style.
        /// </summary>
        public PDFRichText.RichTextStyleSetEnu StyleEnu
        {
            get { return m_eStyleEnu; }
        }

        /// <summary>
        /// Gets the comparer.
        /// </summary>
        public HandlerRichTextStyleComparison Comparer
        {
            get { return m_oComparer; }
        }

        /// <summary>
        /// Gets the setter.
        /// </summary>
        public HandlerRichTextStyleSetter Setter
        {
            get { return m_oSetter; }
        }

        /// <summary>
        /// Gets or sets the style value.
        /// </summary>
        public Object Style
        {
            get { return m_oStyle; }
            set { m_oStyle = value; }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Applies the style to the element unless the element already has it.
        /// </summary>
        /// <param name="pElement">Element to style.</param>
        public void ApplyStyle(AElement pElement)
        {
            // The comparer runs first so a style the element already carries is never set again;
            // the setter only sees elements that differ.
            if (!m_oComparer(pElement, m_oStyle))
                m_oSetter(pElement, m_oStyle);
        }

        #endregion Methods
    }
}
