/*
 * A PDFPath that also carries the pattern to paint with, exposed through the overridden Pattern
 * property. Instances come only from Create, because the constructor is private.
 */
namespace DradeZa.PDFGraphics
{
    #region Using Directives

    using Mirilix.Core.DataTypes;
    using DradeZa.PDFGraphics.ColorSpace.Patterns;
    
    #endregion

    internal class PDFPathPattern : PDFPath
    {
        private APattern m_oPattern;

        /// <summary>
        /// Create if accepted
        /// </summary>
        /// <param name="pPDFPathTerminator"></param>
        /// <param name="pPathCount"></param>
        /// <param name="pElements"></param>
        /// <returns>null if pPattern == null</returns>
        public static PDFPathPattern Create(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements, APattern pPattern)
        {
            // A missing pattern yields null rather than an instance. As a result, the builder's
            // paint methods return null for a pattern colour space whose Pattern is null.
            if (pPattern == null)
                return null;

            return new PDFPathPattern(pPDFPathTerminator, pPathCount, pElements, pPattern);
        }

        private PDFPathPattern(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements, APattern pPattern)
            :
            base(pPDFPathTerminator, pPathCount, pElements)
        {
            m_oPattern = pPattern;
        }

        /// <summary>
        /// Supplies the stored pattern wherever the base type reads Pattern.
        /// </summary>
        protected override APattern Pattern
        {
            get 
            {
                return m_oPattern;
            }
        }
    }
}
