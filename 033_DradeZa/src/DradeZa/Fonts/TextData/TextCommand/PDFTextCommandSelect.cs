using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Fonts.Cache.FontItem;

namespace DradeZa.Fonts.TextData.TextCommand
{
    /// <summary>
    /// Select command that has the applied matrix associated with it.
    /// </summary>
    public class PDFTextCommandSelect : APDFTextCommand
    {
        #region Variables

        /// <summary>
        /// Text Matrix.
        /// </summary>
        protected Matrix m_oTextMatrix;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pFontItem">Font.</param>
        /// <param name="pTextData">Text associated with this command.</param>
        /// <param name="pTextMatrix">Text Matrix.</param>
        internal PDFTextCommandSelect(AFontItem pFontItem, PDFTextData pTextData, Matrix pTextMatrix) 
            : base(pFontItem, pTextData)
        {
            // The matrix is stored as given and backs every transform made by the base class.
            m_oTextMatrix = pTextMatrix;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text Matrix.
        /// </summary>
        public override Matrix TextMatrix
        {
            get { return m_oTextMatrix; }
        }

        #endregion
    }
}
