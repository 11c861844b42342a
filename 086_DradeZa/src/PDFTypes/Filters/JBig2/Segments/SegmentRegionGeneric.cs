using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;

	namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
	{
	/// <summary>	
	/// SegmentRegionGeneric
	/// </summary>
	internal class  SegmentRegionGeneric : SegmentRegion
	{
		//7.4.1.5.3 Generic region segment flags
		private bool		m_bMMR;					// Region data is MMR coded or arithmetic coded.

		// fed into DecoderGenericRegion.Decode

		private int			m_iGBTemplate;			// Template used, when region segment data is arithmetic coded.
		private int			m_iTPGDOn;				
		private int			m_iGBAtx1;
		private int			m_iGBAty1;
		private int			m_iGBAtx2;
		private int			m_iGBAty2;
		private int			m_iGBAtx3;
		private int			m_iGBAty3;
		private int			m_iGBAtx4;
		private int			m_iGBAty4;
		private long		m_lDataEndPosition; // Position in underlying stream after data has been decoded.

		public SegmentRegionGeneric ( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) 
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{
		}

		public long DataEndPosition {
			get{ return m_lDataEndPosition;}
		}

		protected override void DecodeData()
		{
			base.DecodeData();

			// 7.4.6.4.10-12 AT pixels
			// Note: The relevant part of jbig2dec actually stops at litax_bit_7.  
			// I've added the entire processing as in the spec.
			byte flags = m_oJBIG2Stream.ReadByte();
			m_bMMR = (flags & 0x1) == 0x1;
			m_iGBTemplate = (flags >> 1) & 0x3;
			m_iTPGDOn = (flags >> 3) & 0x1;

			// 7.4.6.2 Reading AT flags.
			m_iGBAtx1 = 0;
			m_iGBAty1 = 0;
			m_iGBAtx2 = 0;
			m_iGBAty2 = 0;
			m_iGBAtx3 = 0;
			m_iGBAty3 = 0;
			m_iGBAtx4 = 0;
			m_iGBAty4 = 0;

			if (!m_bMMR) 
			{
				if( m_iGBTemplate == 0)
				{
					m_iGBAtx1 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAty1 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAtx2 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAty2 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAtx3 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAty3 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAtx4 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAty4 = (sbyte)m_oJBIG2Stream.ReadByte();
				}
				else
				{
					m_iGBAtx1 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iGBAty1 = (sbyte)m_oJBIG2Stream.ReadByte();
				}
			}

			// 6.2.5.7 #3c
			if (!m_bMMR)
			{
				m_oFilterJBIG2.DecoderArithmetic.ClearAll();
				m_oFilterJBIG2.DecoderArithmetic.InitDec();
			}

			DecoderGenericRegion lRegionDecoder = new DecoderGenericRegion( m_oFilterJBIG2);

			m_oRegionBitmap = lRegionDecoder.Decode( m_bMMR,
				m_iWidth, m_iHeight, 
				m_iGBTemplate, m_iTPGDOn == 1, false, 
				m_iGBAtx1, m_iGBAty1, 
				m_iGBAtx2, m_iGBAty2, 
				m_iGBAtx3, m_iGBAty3,
				m_iGBAtx4, m_iGBAty4);


			if (m_oSegmentHeader.DataLength == -1)
			{
				byte endMarker1 = (byte)( m_bMMR ? 0x00 : 0xFF);
				byte endMarker2 = (byte)(m_bMMR ? 0x00 : 0xAC);

				// Back of a little and search for the terminator.
				if (m_oJBIG2Stream.Position >= 5)
					m_oJBIG2Stream.Position -= 5;

				while (true)
				{
					int lByteRead = m_oJBIG2Stream.ReadByte();
					if (m_oJBIG2Stream.EOF)
					{
						DradeZa.Util.PDFUtil.Report.Err( "JBIG2", "Unexpected EOF");
						break;
					}
					long lPositionBeforeRead = m_oJBIG2Stream.Position;
					

					if (lByteRead == endMarker1)
					{
						int lTryEndMarker = m_oJBIG2Stream.ReadByte();

						if (lTryEndMarker == endMarker2)
						{
							int lEndRow = m_oJBIG2Stream.ReadInt32();

							if (lEndRow == m_iHeight)
							{
								// We found the end.  Exit, leaving the stream at this spot.
								break;
							}
						}

						m_oJBIG2Stream.Position = lPositionBeforeRead;
					}
				}
			}
			
			m_lDataEndPosition = m_oJBIG2Stream.Position;

			CommitImage();
		}
	}
}
