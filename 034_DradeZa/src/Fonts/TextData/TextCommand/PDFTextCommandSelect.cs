/*
 * Records the transformation state in effect for a text command. The current transform, text and
 * font matrices are cloned when the command is made, so later changes to the caller's matrices do
 * not reach it. TextPositionMatrix combines the current transform with the text matrix, and
 * TextRenderMatrix also prepends the font matrix.
 */
using Mirilix.Core.Graphics;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.Cache.FontItem;

namespace DradeZa.Fonts.TextData.TextCommand
{
    public class PDFTextCommandSelect:APDFTextCommand
    {
        protected BBMatrix m_oCTM, m_oTextMatrix, m_oFontMatrix;
        internal PDFTextCommandSelect(AFontItem pFontItem, PDFTextData pTextData, BBMatrix pCurrentTransformMatrix, BBMatrix pTextMatrix, BBMatrix pFontMatrix)
            : base(pFontItem, pTextData)
        {
            m_oCTM = pCurrentTransformMatrix.Clone();
            m_oTextMatrix = pTextMatrix.Clone();
            m_oFontMatrix = pFontMatrix.Clone();
        }

        public override BBMatrix TextRenderMatrix
        {
            get 
            {
                // This works on a clone so that the stored current transform is never altered by
                // the prepends.
                BBMatrix oTRM = m_oCTM.Clone();
                oTRM.MultiplyPrepend(m_oTextMatrix);
                oTRM.MultiplyPrepend(m_oFontMatrix);
                return oTRM;
            }
        }

        public override BBMatrix TM
        {
            get 
            {
                // A clone is returned so that callers cannot change the stored text matrix.
                return m_oTextMatrix.Clone();
            }
        }

        public override BBMatrix TextPositionMatrix
        {
            get 
            {
                BBMatrix oTPM = m_oCTM.Clone();
                oTPM.MultiplyPrepend(m_oTextMatrix);
                return oTPM;
            }
        }
    }
}
