/*
 * Represents a Tm operator, holding its matrix together with a copy of the CTM in effect when it
 * was created. It can combine the two into one text transform, and it can shift the matrix's
 * translation while keeping the written operands in step.
 */
using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// This class represents an item in a PDF parse.
    /// </summary>
    internal class ParseCommandItemTextMatrix : ParseCommandItem
    {
        private const int CMD_TEXT_MATRIX = ('T' << 8) | 'm';

        private BBMatrix m_oMatrix;

        private BBMatrix m_oCtm;

        /// <summary>
        /// Keeps the parsed operands as given and stores pMatrix without cloning, unlike the CTM.
        /// </summary>
        public ParseCommandItemTextMatrix(int pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData, BBMatrix pMatrix, BBMatrix pCtm)
            : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oMatrix = pMatrix;

            m_oCtm = pCtm.Clone();
        }

        public ParseCommandItemTextMatrix(BBMatrix pCtm, BBMatrix pTm)
            : base(CMD_TEXT_MATRIX)
        {
            m_oCtm = pCtm.Clone();

            m_oMatrix = pTm.Clone();

            // Operands follow the Tm order a b c d e f, which are M11 M12 M21 M22 M31 M32.
            m_oParams = new PDFBlockStream[6];
            m_oParams[0] = NumberToBlock(m_oMatrix.M11);
            m_oParams[1] = NumberToBlock(m_oMatrix.M12);
            m_oParams[2] = NumberToBlock(m_oMatrix.M21);
            m_oParams[3] = NumberToBlock(m_oMatrix.M22);
            m_oParams[4] = NumberToBlock(m_oMatrix.M31);
            m_oParams[5] = NumberToBlock(m_oMatrix.M32);
        }

        private static PDFBlockStream NumberToBlock(float pNumber)
        {
            return new PDFBlockStream(new PDFNumberFloat(pNumber).ToPDFString());
        }

        public BBMatrix Matrix
        {
            get { return m_oMatrix; }
        }

        /// <summary>
        /// Returns a new matrix: the CTM copy with the text matrix prepended. Neither stored matrix
        /// is changed.
        /// </summary>
        public BBMatrix GenerateTextMatrix()
        {
            BBMatrix oTextMatrix = m_oCtm.Clone();
            oTextMatrix.MultiplyPrepend(m_oMatrix);

            return oTextMatrix;
        }

        /// <summary>
        /// Only the e and f operands are rewritten, taken from elements 4 and 5 after the
        /// translation, so the params array must already hold six entries.
        /// </summary>
        public void UpdateOffset(float pDeltaX, float pDeltaY)
        {
            m_oMatrix.Translate(pDeltaX, pDeltaY);

            float[] aNewElements = this.m_oMatrix.Elements;

            m_oParams[4] = new PDFBlockStream(new PDFNumberFloat(aNewElements[4]).ToPDFString());
            m_oParams[5] = new PDFBlockStream(new PDFNumberFloat(aNewElements[5]).ToPDFString());
        }
    }
}
