/*
 * Holds a matrix-setting operator such as cm together with its BBMatrix. Depending on the
 * constructor, the operands are absent, taken from the parsed data, or six numbers built from the
 * matrix elements. In every case the matrix reference is stored as given.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Cleanse;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemMatrix : ParseCommandItem
	{
		private BBMatrix m_oMatrix;

        public ParseCommandItemMatrix(Keywords pCmd, BBMatrix pMatrix) : base(pCmd)
        {
            m_oMatrix = pMatrix;
        }

        public ParseCommandItemMatrix(Keywords pCmd, BBMatrix pMatrix, int pIndexTop, int pCount, PDFBlockStream[] pData) : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oMatrix = pMatrix;
        }

        /// <summary>
        /// pNew only selects this overload (as in 033's copy): the six matrix elements become the operands.
        /// </summary>
        public ParseCommandItemMatrix(Keywords pCmd, BBMatrix pMatrix, bool pNew) : base(pCmd, BuildMatrixNumberArray(pMatrix))
        {
            m_oMatrix = pMatrix;
        }

		/// <summary>
		/// Element i of the matrix becomes operand i, each written as a float number.
		/// </summary>
		private static PDFNumber[] BuildMatrixNumberArray(BBMatrix pMatrix)
		{
			PDFNumber[] matrix = new PDFNumber[6];
			float[] elements = pMatrix.Elements;
			matrix[0] = new PDFNumberFloat(elements[0]);
			matrix[1] = new PDFNumberFloat(elements[1]);
			matrix[2] = new PDFNumberFloat(elements[2]);
			matrix[3] = new PDFNumberFloat(elements[3]);
			matrix[4] = new PDFNumberFloat(elements[4]);
			matrix[5] = new PDFNumberFloat(elements[5]);
			return matrix;
		}

		public BBMatrix Matrix
		{
			get { return m_oMatrix; }
		}
	} // end of ParseCommandMatrix
}
