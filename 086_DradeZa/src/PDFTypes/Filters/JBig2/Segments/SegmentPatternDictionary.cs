/*
 * Decodes a pattern dictionary. It reads the flags, the pattern size and the pattern count,
 * decodes every pattern at once as a single bitmap laid side by side, and slices that bitmap into
 * equal-width sub-images. The Pattern property then hands these tiles to halftone regions.
 */
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;

	namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
	{
	internal class  SegmentPatternDictionary : ASegment
	{
		private Bimage[] m_oPattern;
		private int m_iNumPatterns;
		private int m_iPatternWidth;
		private int m_iPatternHeight;

		public SegmentPatternDictionary ( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) 
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{
		}
		
		#region ISegmentData Members 

		protected override void DecodeData()
		{
			byte flags = m_oJBIG2Stream.ReadByte();
			bool codingTemplateIsMmr = (flags & 0x1) == 0x1;
			int codingTemplate = flags >> 1 & 0x3;

			// 7.4.4.1.2
			m_iPatternWidth = m_oJBIG2Stream.ReadByte();
			m_iPatternHeight = m_oJBIG2Stream.ReadByte();

			// 7.4.4.1.3
			m_iNumPatterns = m_oJBIG2Stream.ReadInt32() + 1;

			if (!codingTemplateIsMmr)
			{
				// The shared arithmetic decoder is reset only for arithmetic coding, not for MMR.
				m_oFilterJBIG2.DecoderArithmetic.ClearAll();
				m_oFilterJBIG2.DecoderArithmetic.InitDec();
			}

			DecoderGenericRegion gbReader = new DecoderGenericRegion(m_oFilterJBIG2);

			// The collective bitmap's width is count times pattern width, for example 16 × 8 =
			// 128; checked makes an overflowing product throw OverflowException instead of
			// wrapping.
			Bimage bitmap = gbReader.Decode( codingTemplateIsMmr, 
				checked(m_iNumPatterns * m_iPatternWidth), m_iPatternHeight, 
				codingTemplate, false, false, -m_iPatternWidth, 0, -3, -1, 2, -2, -2, -2);

			//  (These are only potentially consumed in the next level up)
			m_oPattern = new Bimage[m_iNumPatterns];
			for (int i = 0; i < m_iNumPatterns; i++)
			{
				// Pattern i covers columns i*width to i*width+width-1; with width 8, pattern 2
				// covers columns 16 to 23.
				m_oPattern[i] = bitmap.SubImage( (i*m_iPatternWidth), 0,
					m_iPatternWidth, m_iPatternHeight);
			}
		}
		
		internal Bimage[] Pattern {
			get{ return m_oPattern; }
		}

		public int NumPatterns {
			get{ return m_iNumPatterns; }
		}

		public int PatternWidth {
			get{ return m_iPatternWidth; }
		}
		
		public int PatternHeight {
			get{ return m_iPatternHeight; }
		}
		
		#endregion
	}
}
