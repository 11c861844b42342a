/*
 * Adds the parsed color to an operator item and rewrites color operators as RGB. Stroking
 * operators (G, K, RG, SC, SCN) become RG and nonstroking ones (g, k, rg, sc, scn) become rg, each
 * with three operands. The operands come either from the caller or from the stored color scaled to
 * 0 to 1.
 */
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;
using System.Drawing;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    //****************************************************************************
    // Class:       ParseCommandItemColor
    //
    /// <summary>
    ///   Extension of ParseCommandItem for storing COLORS.
    /// </summary>
    //
    //****************************************************************************
    internal class ParseCommandItemColor : ParseCommandItem
    {
        #region Constructor

        public ParseCommandItemColor(int pCmd, int pIndexTop, int pCount, PDFBlock[] pData, Color pColor)
            : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oColor = pColor;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// The color as parsed. MakeTransparent and ChangeColor change it, and ChangeParams derives
        /// operands from it.
        /// </summary>
        protected System.Drawing.Color m_oColor;


        #endregion

        #region Public Methods

        public System.Drawing.Color Color
        {
            get { return m_oColor; }
        }

        /// <summary>
        /// Converts the command to the appropriate type of color parse command item.
        ///   stroking/nonstroking
        ///   rg/k/scn
        /// 
        /// </summary>
        internal void ChangeToRGB(PDFBlock paramR, PDFBlock paramG, PDFBlock paramB)
        {
            // Operators outside both groups return here with their operator and operands
            // untouched.
            switch (m_iCmd)
            {
                case 71:        // G
                case 75:        // K
                case 21063:     // RG
                case 21315:     // SC
                case 5456718:   // SCN
                    m_iCmd = 21063;
                    break;
                case 103:       // g
                case 107:       // k
                case 29287:     // rg
                case 29539:     // sc
                case 7562094:   // scn
                    m_iCmd = 29287;
                    break;
                default:
                    return;

            }

            // Any previous operands are replaced whatever their count, e.g. the four of k become
            // three RGB values.
            m_oParams = new PDFBlock[3];
            m_oParams[0] = paramR;
            m_oParams[1] = paramG;
            m_oParams[2] = paramB;
        }

        /// <summary>
        /// Changes only the stored color; the operator and operands stay as they were.
        /// </summary>
        internal virtual void MakeTransparent()
        {
            m_oColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// This hides the non-virtual base IsFill rather than overriding it. Called through a
        /// ParseCommandItem reference, the base version runs and counts only rg, g and k, while
        /// this one also counts sc and scn.
        /// </summary>
        public virtual bool IsFill()
        {
            switch (this.m_iCmd)
            {
                case 71:        // G
                case 75:        // K
                case 21063:     // RG
                case 21315:     // SC
                case 5456718:   // SCN
                    return false;

                case 103:       // g
                case 107:       // k
                case 29287:     // rg
                case 29539:     // sc
                case 7562094:   // scn
                    return true;

            }
            return false;
        }

        /// <summary>
        /// Operands are rebuilt from pColor first. For an operator outside ChangeToRGB's list, the
        /// new operands remain but the operator is not renamed.
        /// </summary>
        public void ChangeColor(System.Drawing.Color pColor)
        {
            m_oColor = pColor;
            ChangeParams();
            ChangeToRGB(m_oParams[0], m_oParams[1], m_oParams[2]);
        }

        private void ChangeParams()
        {
            this.m_oParams = new PDFBlock[3];
            // Full float text, formatted with PDFUtil.NFI, e.g. 128 gives 128/255 ≈ 0.50196; this
            // is not rounded like BitToString's three decimals.
            this.m_oParams[0] = new PDFBlock((m_oColor.R / 255f).ToString(PDFUtil.NFI));
            this.m_oParams[1] = new PDFBlock((m_oColor.G / 255f).ToString(PDFUtil.NFI));
            this.m_oParams[2] = new PDFBlock((m_oColor.B / 255f).ToString(PDFUtil.NFI));
        }

        /// <summary>
        /// Rewrites only K/k, SC/sc and SCN/scn from the stored color and returns true. G, g, RG
        /// and rg keep their operands and return false, as do unknown operators.
        /// </summary>
        internal bool ChangeParsedParams()
        {
            switch (this.m_iCmd)
            {
                case 71:        // G
                case 21063:     // RG
                    return false;

                case 75:        // K
                case 21315:     // SC
                case 5456718:   // SCN
                    m_iCmd = 21063;
                    break;

                case 103:       // g
                case 29287:     // rg
                    return false;
                case 107:       // k
                case 29539:     // sc
                case 7562094:   // scn
                    m_iCmd = 29287;
                    break;
                default:
                    return false;
            }

            ChangeParams();
            return true;

        }

        #endregion
    }
}
