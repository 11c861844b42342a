/*
 * Holds the setup for generic region decoding: the constructor stores the filter and takes its
 * arithmetic decoder from it. The constants give the "GB" context name, fixed context indices for
 * templates 0 to 3, and MASK, where MASK[n] selects bit n of a byte counted from the most
 * significant, so MASK[3] is 0x10.
 */
using Mirilix.Core.Graphics;

using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region
{
	class DecoderGenericRegion
	{
		//Constants.
		private const string CX_GB = "GB";

		//Reused context indicies.
		private const int GBTEMPLATE_0_REUSED = 22099;
		private const int GBTEMPLATE_1_REUSED = 5923;
		private const int GBTEMPLATE_2_REUSED = 457;
		private const int GBTEMPLATE_3_REUSED = 345;

		//Constant arrays.
		internal static byte[] MASK = new byte[] { 0x80, 0x40, 0x20, 0x10, 0x8, 0x4, 0x2, 0x1 };

		//Classes.
		private DecoderArithmetic m_oDecoderArithmetic;
		private FilterJBIG2 m_oFilterJBIG2;

		/// <summary>
		/// Generic Region Decoder Constructor
		/// </summary>
		/// <param name="pFilterJBIG2"></param>
		public DecoderGenericRegion(FilterJBIG2 pFilterJBIG2)
		{
			m_oFilterJBIG2 = pFilterJBIG2;

			m_oDecoderArithmetic = m_oFilterJBIG2.DecoderArithmetic;
		}

	}
}
