/*
 * Stores the JBIG2 stream and Huffman decoder taken from the filter passed in, and defines the
 * four reference-corner values 0 to 3; the class has no methods.
 */
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region
{
    /// <summary>
    /// Class for decoding a Text Region
    /// </summary>
    internal class DecoderTextRegion
    {
        #region Private fields

        private FilterJBIG2 vFilterJBIG2;
        private JBIG2Stream vJBIG2Stream;
        private DecoderHuffman vDecoderHuffman;

        #endregion Private fields
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pFilterJBIG2">JBIG2 Filter</param>
        public DecoderTextRegion(FilterJBIG2 pFilterJBIG2)
        {
            vFilterJBIG2 = pFilterJBIG2;
            // Stream and Huffman decoder are taken from the filter once, at construction, so the
            // instances in use are those the filter held at that moment.
            vJBIG2Stream = vFilterJBIG2.JBIG2Stream;
            vDecoderHuffman = vFilterJBIG2.DecoderHuffman;
        }
        /// <summary>
        /// Reference corners numbered 0 to 3, so a two-bit value can be cast directly to this enum.
        /// </summary>
        internal enum RefCornerEnu
        {
            BottomLeft = 0,
            TopLeft = 1,
            BottomRight = 2,
            TopRight = 3
        }
    }
}
