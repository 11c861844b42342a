/*
 * A color item for a pattern color whose shading carries two colors. Change swaps whichever of the
 * two equals the given color and pushes the pair to the PatternShading; patterns of other kinds
 * are left alone. MakeTransparent and IsFill are overridden so the pattern is never made
 * transparent or reported as a fill.
 */
using System.Drawing;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    //****************************************************************************
    // Class:       ParseCommandItemShadingColors
    //
    /// <summary>
    ///   Extension of ParseCommandItemColor for storing COLORS.
    ///   Keeps track of pattern shading colors.
    /// </summary>
    //
    //****************************************************************************
    internal class ParseCommandItemShadingColors : ParseCommandItemColor
    {
        #region Constructor

        public ParseCommandItemShadingColors(int pCmd, int pIndexTop, int pCount, PDFBlock[] pData, System.Drawing.Color pColor, System.Drawing.Color pColor2, CSPattern pCSPattern)
            : base(pCmd, pIndexTop, pCount, pData, pColor)
        {
            m_oColor2 = pColor2;
            m_oCSPattern = pCSPattern;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// The shading's second color; the first is the inherited m_oColor.
        /// </summary>
        protected System.Drawing.Color m_oColor2;
        private CSPattern m_oCSPattern;


        #endregion

        #region Public Methods

        public System.Drawing.Color Color2
        {
            get { return m_oColor2; }
        }


        /// <summary>
        /// Both colors are replaced if both equal pFrom. SetColors runs only when at least one
        /// matched.
        /// </summary>
        internal void Change(System.Drawing.Color pFrom, System.Drawing.Color pTo)
        {
            if (m_oCSPattern.Pattern is PatternShading)
            {
                bool bFlag = false;

                if (pFrom == m_oColor)
                {
                    m_oColor = pTo;
                    bFlag = true;
                }

                if (pFrom == m_oColor2)
                {
                    m_oColor2 = pTo;
                    bFlag = true;
                }

                if (bFlag)
                {
                    (m_oCSPattern.Pattern as PatternShading).SetColors(m_oColor, m_oColor2);
                }
            }
        }

        #endregion

        /// <summary>
        /// Pattern colors stay as they are, so ToPDFString's transparent path leaves shading
        /// unchanged.
        /// </summary>
        internal override void MakeTransparent()
        {
            // you cannot do much with a pattern
        }

        /// <summary>
        /// Shading items report false whether the operator is stroking or nonstroking.
        /// </summary>
        public override bool IsFill()
        {
            return false;
        }
    }
}
