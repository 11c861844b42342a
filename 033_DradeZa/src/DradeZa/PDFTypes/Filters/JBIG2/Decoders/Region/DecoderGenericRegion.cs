using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region
{
    /// <summary>
    /// Class for decoding a generic region
    /// </summary>
    internal class DecoderGenericRegion
    {
        #region Private fields
        private DecoderArithmetic vDecoderArithmetic;
        private FilterJBIG2 vFilterJBIG2;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pFilterJBIG2">JBIG2 filter</param>
        public DecoderGenericRegion(FilterJBIG2 pFilterJBIG2)
        {
            vFilterJBIG2 = pFilterJBIG2;
            vDecoderArithmetic = vFilterJBIG2.DecoderArithmetic;
        }

        /// <summary>
        /// masks defined to get the correct bit to set or get
        /// </summary>
        internal static readonly byte[] BitMask = { 128, 64, 32, 16, 8, 4, 2, 1 };
    }
}
