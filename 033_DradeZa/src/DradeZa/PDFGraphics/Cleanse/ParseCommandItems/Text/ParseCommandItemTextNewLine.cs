using DradeZa.PDFTypes;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// Entity class encapsulate a possible "New Line" command
    /// IMPROTANT! If "New Line" command resides in a Path, must check the existence of a prior "Text Out" command which will force Ts parameter be applied to the command
    /// </summary>
    internal class ParseCommandItemTextNewline : ParseCommandItem
    {
        //The matrix with which the "New Line" command should be transformed
        private Matrix m_oCTM;
        //The text matrix for the prior "Text Out" command
        private Matrix m_oTM;
        //The x-offset applied by "New Line" command
        private float m_fXOffset;
        //The y-offset applied by "New Line" command
        private float m_fYOffset;
        //Indicate whether the object is new added or parsed
        private bool m_fNew;
        public ParseCommandItemTextNewline(int pCmd, int pIndexTop, int pCount, PDFBlock[] pData, float pXOffset, float pYOffset, Matrix pCtm, Matrix pTm)
            : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oCTM = pCtm.Clone();
            m_oTM = pTm.Clone();
            m_fXOffset = pXOffset; m_fYOffset = pYOffset;
            // A command without operands gets an operand array filled from the supplied offsets so
            // it can be written out.
            if (m_oParams == null)
            {
                m_oParams = new PDFBlock[2];
                XOffset = m_fXOffset;
                YOffset = m_fYOffset;
            }
            // The command is stored under a different operator code from here on, keeping the
            // operands already set.
            if (m_iCmd == 21546)
            {
                m_iCmd = 21604;
            }
            m_fNew = false;
        }
        public ParseCommandItemTextNewline(float pXOffset, float pYOffset, Matrix pCtm, Matrix pTm)
            : base(PDFOperators.cTd)
        {
            m_oCTM = pCtm.Clone();
            m_oTM = pTm.Clone();
            m_oParams = new PDFBlock[2];
            XOffset = pXOffset;
            YOffset = pYOffset;
            m_fNew = true;
        }
        public bool New
        {
            get { return m_fNew; }
        }
        /// <summary>
        /// Setting an offset also rewrites its operand, so the written command matches the stored
        /// value.
        /// </summary>
        public float XOffset
        {
            get { return m_fXOffset; }
            set
            {
                m_fXOffset = value;
                m_oParams[0] = new PDFBlock(new PDFNumber(m_fXOffset).ToPDFString());
            }
        }
        public float YOffset
        {
            get { return m_fYOffset; }
            set
            {
                m_fYOffset = value;
                m_oParams[1] = new PDFBlock(new PDFNumber(m_fYOffset).ToPDFString());
            }
        }
        public Matrix GenerateTextMatrix()
        {
            Matrix m = m_oCTM.Clone();
            m.Multiply(m_oTM);
            return m;
        }
    }
}
