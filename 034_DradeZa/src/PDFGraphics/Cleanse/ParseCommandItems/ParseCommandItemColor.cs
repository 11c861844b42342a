/*
 * Wraps a parsed colour-setting operator together with the colour it resolves to, and can rewrite
 * that operator as an RGB one. Stroke operators (G, K, RG, SC, SCN) become RG and fill operators
 * (g, k, rg, sc, scn) become rg. The operands are replaced by three numbers built from the stored
 * colour's channels divided by 255. ChangeColor(BBColor) and UpdateRGB both go through
 * UpdatePDFBlocks, so the stored colour must be set before the operands are rebuilt.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemColor : ParseCommandItem
    {
        /// <summary>
        /// Resolved colour that the operands are regenerated from; it can differ from the current
        /// operands until UpdatePDFBlocks runs.
        /// </summary>
        protected BBColor m_oColor;
        

        /// <summary>
        /// Constructor. Should only be used by subtypes that have more complex behavior.
        /// </summary>
        public ParseCommandItemColor(Keywords pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData, BBColor pColor) : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oColor = pColor;
        }

        public BBColor Color
        {
            get { return m_oColor; }
        }

        /// <summary>
        /// Any operator outside the ten colour operators returns before the operands are touched,
        /// so non-colour items keep their command and data.
        /// </summary>
        internal void ChangeColor(PDFBlockStream r, PDFBlockStream g, PDFBlockStream b)
        {
            switch (m_iCmd)
            {
                case Keywords.G:
                case Keywords.K:
                case Keywords.RG:
                case Keywords.SC:
                case Keywords.SCN:
                    m_iCmd = Keywords.RG;
                    break;
                case Keywords.g:
                case Keywords.k:
                case Keywords.rg:
                case Keywords.sc:
                case Keywords.scn:
                    m_iCmd = Keywords.rg;
                    break;
                default:
                    return;
            }

            m_oParams = new PDFBlockStream[3];
            m_oParams[0] = r;
            m_oParams[1] = g;
            m_oParams[2] = b;
        }

        /// <summary>
        /// Only the stored colour changes; the written operands stay as they were until a rebuild
        /// method is called.
        /// </summary>
        internal virtual void MakeTransparent()
        {
            m_oColor = BBColor.Transparent;
        }

        /// <summary>
        /// Lower-case operators set the fill colour; upper-case ones and any other command count as
        /// not fill.
        /// </summary>
        public virtual bool IsFill()
        {
            switch (m_iCmd)
            {
                case Keywords.G:
                case Keywords.K:
                case Keywords.RG:
                case Keywords.SC:
                case Keywords.SCN:
                    return false;
                    
                case Keywords.g:
                case Keywords.k:
                case Keywords.rg:
                case Keywords.sc:
                case Keywords.scn:
                    return true;
                    

                default:
                    return false;
            }
        }

        /// <summary>
        /// Operands are rebuilt from the new colour, and the operator is rewritten as RG or rg.
        /// </summary>
        public void ChangeColor(BBColor pColor)
        {
            m_oColor = pColor;
            UpdatePDFBlocks();
            ChangeColor(m_oParams[0], m_oParams[1], m_oParams[2]);
         }

        /// <summary>
        /// Each channel becomes a 0..1 fraction formatted with PDFUtil.NFI; for example R = 255
        /// gives "1" and R = 0 gives "0".
        /// </summary>
        private void UpdatePDFBlocks()
        {
            m_oParams = new PDFBlockStream[3];
            m_oParams[0] = new PDFBlockStream((m_oColor.R / 255.0f).ToString(PDFUtil.NFI));
            m_oParams[1] = new PDFBlockStream((m_oColor.G / 255.0f).ToString(PDFUtil.NFI));
            m_oParams[2] = new PDFBlockStream((m_oColor.B / 255.0f).ToString(PDFUtil.NFI));
        }


        /// <summary>
        /// Returns true only when K, SC, SCN or their fill forms were converted; gray and RGB
        /// operators are left untouched and return false, so G keeps its single gray operand.
        /// </summary>
        internal bool UpdateRGB()
        {
            switch (m_iCmd)
            {
                case Keywords.G:
                case Keywords.RG:
                    return false;
                case Keywords.K:
                case Keywords.SC:
                case Keywords.SCN:
                    m_iCmd = Keywords.RG;
                    break;
                case Keywords.g:
                case Keywords.rg:
                    return false;
                case Keywords.k:
                case Keywords.sc:
                case Keywords.scn:
                    m_iCmd = Keywords.rg;
                    break;
                default:
                    return false; // not a color object
            }
            UpdatePDFBlocks();
            return true;
        }
    }
}
