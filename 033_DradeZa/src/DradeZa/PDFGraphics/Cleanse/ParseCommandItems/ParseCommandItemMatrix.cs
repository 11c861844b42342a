/*
 * Pairs a command with a System.Drawing Matrix, so later steps can read the transform without
 * parsing operands. Two constructors reuse parsed operands; the bool overload builds fresh
 * operands from the matrix.
 */
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.Consts;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemMatrix : ParseCommandItem
    {
        private Matrix m_oMatrix;
        public Matrix Matrix
        {
            get { return m_oMatrix; }
        }

        public ParseCommandItemMatrix(  int pCmd,
                                        Matrix pMatrix):
            base(pCmd)
        {
            m_oMatrix = pMatrix;
        }

        /// <summary>
        /// The operands come from a range of parsed data, which is passed through to the base
        /// constructor.
        /// </summary>
        public ParseCommandItemMatrix(  int pCmd,
                                        Matrix pMatrix,
                                        int pIndexTop,
                                        int pCount,
                                        PDFBlock[] pData) :
            base(pCmd, pIndexTop, pCount, pData)
        {
            m_oMatrix = pMatrix;
        }
        /// <summary>
        /// Builds the six operands from the matrix itself.
        /// </summary>
        public ParseCommandItemMatrix(  int pCmd,
                                        Matrix pMatrix,
                                        bool pNew) :
            base(pCmd, ToPDFNumbers(pMatrix))
        {
            m_oMatrix=pMatrix;
        }

        /// <summary>
        /// Elements is ordered m11, m12, m21, m22, dx, dy, which matches the PDF operand order a b
        /// c d e f. For example, a translation by (10, 20) gives 1 0 0 1 10 20.
        /// </summary>
        private static PDFNumber[] ToPDFNumbers(Matrix pMatrix)
        {
            PDFNumber[] pdfNumber = new PDFNumber[6];
            float[] arrElements   = pMatrix.Elements;
            pdfNumber[0] = new PDFNumber(arrElements[0]);
            pdfNumber[1] = new PDFNumber(arrElements[1]);
            pdfNumber[2] = new PDFNumber(arrElements[2]);
            pdfNumber[3] = new PDFNumber(arrElements[3]);
            pdfNumber[4] = new PDFNumber(arrElements[4]);
            pdfNumber[5] = new PDFNumber(arrElements[5]);
            return pdfNumber;
        }
    }
} // end namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
