/*
 * Sets up text region decoding: the constructor stores the filter and takes its JBIG2 stream and
 * Huffman decoder from it, and RefCornerEnu names the four corners a region can be referenced
 * from.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;

using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region
{
	internal class DecoderTextRegion
	{

		//Reference corner for the region.
		internal enum RefCornerEnu
		{
			BottomLeft, TopLeft, BottomRight, TopRight
		}

		//Classes.
		private FilterJBIG2 m_oFilterJBIG2;

		private JBIG2Stream m_oJBIG2Stream;
		private DecoderHuffman m_oDecoderHuffman;

		/// <summary>
		/// Text Region Constructor.
		/// </summary>
		/// <param name="pFilterJBIG2"></param>
		public DecoderTextRegion(FilterJBIG2 pFilterJBIG2)
		{
			m_oFilterJBIG2 = pFilterJBIG2;

			m_oJBIG2Stream = m_oFilterJBIG2.JBIG2Stream;
			m_oDecoderHuffman = m_oFilterJBIG2.DecoderHuffman;
		}
	}
}
