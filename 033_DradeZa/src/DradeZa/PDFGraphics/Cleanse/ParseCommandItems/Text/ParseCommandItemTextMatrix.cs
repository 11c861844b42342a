/*
 * Stores a text-matrix command's operands together with the matrix they describe and a clone of
 * the CTM current at that point. GenerateTextMatrix multiplies a copy of the CTM by the matrix,
 * and UpdateOffset translates the matrix and writes the new translation back into operands 4 and
 * 5.
 */
using DradeZa.PDFTypes;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// Entity class encapsulating parsings for Concat Text Matrix command
    /// </summary>
    internal class ParseCommandItemTextMatrix : ParseCommandItem
    {
 
        /// <summary>
        /// Not cloned, so UpdateOffset also changes the matrix object the caller passed in.
        /// </summary>
        private Matrix m_oMatrix;
        private Matrix m_oCTM;

        public ParseCommandItemTextMatrix(int pCmd, int pIndexTop, int pCount, PDFBlock[] pData, Matrix pMatrix, Matrix pCtm)
            : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oMatrix = pMatrix;
            m_oCTM = pCtm.Clone();
        }
        public Matrix Matrix
        {
            get { return m_oMatrix; }
        }
        public Matrix GenerateTextMatrix()
        {
            Matrix m = m_oCTM.Clone();
            // Matrix.Multiply prepends by default, so points pass through the text matrix first
            // and then the CTM.
            m.Multiply(m_oMatrix);
            return m;
        }
        public void UpdateOffset(float pDeltaX, float pDeltaY)
        {
            // Translate also prepends, so the shift happens in the matrix's own space: with a
            // scale of 2, Translate(1, 0) raises element 4 by 2.
            m_oMatrix.Translate(pDeltaX, pDeltaY);
            float[] matrixValues = m_oMatrix.Elements;
            m_oParams[4] = new PDFBlock(new PDFNumber(matrixValues[4]).ToPDFString());
            m_oParams[5] = new PDFBlock(new PDFNumber(matrixValues[5]).ToPDFString());
        }
    }
}
