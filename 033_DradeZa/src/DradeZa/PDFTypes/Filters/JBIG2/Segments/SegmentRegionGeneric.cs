using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	/// <summary>
	/// A generic or immediate generic region segment.
	/// </summary>
	internal class SegmentRegionGeneric : SegmentRegion
	{
		#region Ivars
		bool m_bMMR;
		int m_iTemplate;
		int m_iTypicalPrediction;
		int m_iAT1X;
		int m_iAT1Y;
		int m_iAT2X;
		int m_iAT2Y;
		int m_iAT3X;
		int m_iAT3Y;
		int m_iAT4X;
		int m_iAT4Y;
		long m_lDataEndPosition = 0;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the SegmentRegionGeneric type.
		/// </summary>
		/// <param name="pFilterJBIG2">The JBIG2 filter instance that created this segment instance.</param>
		/// <param name="pJBIG2Stream">The stream from which data is to be read.</param>
		/// <param name="pSegmentHeader">The segment header that precedes the data stream to be read.</param>
		/// <param name="pImmediate">Whether or not this segment begins painting itself to the page immediately.</param>
		public SegmentRegionGeneric(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{ }
		#endregion

		#region Properties
		public long DataEndPosition
		{
			get { return m_lDataEndPosition; }
		}

		#endregion

		#region SegmentRegion Overrides
		protected override void DecodeData()
		{
			base.DecodeData();
			byte bitField = m_oJBIG2Stream.ReadByte();

			m_bMMR = (bitField & 0x01) == 0x01;
			m_iTemplate = (bitField >> 1) & 0x03;
			m_iTypicalPrediction = (bitField >> 3) & 0x01;

			m_iAT1X = 0;
			m_iAT1Y = 0;
			m_iAT2X = 0;
			m_iAT2Y = 0;
			m_iAT3X = 0;
			m_iAT3Y = 0;
			m_iAT4X = 0;
			m_iAT4Y = 0;

			if (!m_bMMR)
			{
				if (m_iTemplate == 0)
				{
					m_iAT1X = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT1Y = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT2X = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT2Y = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT3X = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT3Y = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT4X = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT4Y = (sbyte)m_oJBIG2Stream.ReadByte();
				}
				else
				{
					m_iAT1X = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iAT1Y = (sbyte)m_oJBIG2Stream.ReadByte();
				}
			}

			if (!m_bMMR)
			{
				m_oFilterJBIG2.DecoderArithmetic.ᐃ();
				m_oFilterJBIG2.DecoderArithmetic.InitDec();
			}

			DecoderGenericRegion oDecoderGenericRegion = new DecoderGenericRegion(m_oFilterJBIG2);
			m_oImage = oDecoderGenericRegion.Decode(m_bMMR, m_iWidth, m_iHeight, m_iTemplate, m_iTypicalPrediction == 0x01, false, m_iAT1X, m_iAT1Y, m_iAT2X, m_iAT2Y, m_iAT3X, m_iAT3Y, m_iAT4X, m_iAT4Y);

			if (m_oSegmentHeader.DataLength == -1)
			{
				byte b1 = (m_bMMR ? (byte)0x00 : (byte)0xFF);
				byte b2 = (m_bMMR ? (byte)0x00 : (byte)0xAC);
				// Back up 5 bytes before searching for the terminating pattern, so that a pattern lacking its
				// second marker byte is still found and the search starts on a byte boundary.
				if (m_oJBIG2Stream.Position >= 5)
					m_oJBIG2Stream.Position -= 5;
				while (true)
				{
					int b = m_oJBIG2Stream.ReadByte();
					if (m_oJBIG2Stream.EOF)
					{
						PDFUtil.Report.Err("JBIG2", "Unexpected EOF");
						break;
					}

					long iPositionb = m_oJBIG2Stream.Position;

					if ((byte)b == b1)
					{
						int b3 = m_oJBIG2Stream.ReadByte();
						if ((byte)b3 == b2)
						{
							int b5 = m_oJBIG2Stream.ReadInt32();
							if (b5 == m_iHeight)
							{
								break;
							}
						}

						m_oJBIG2Stream.Position = iPositionb;
					}
				}
			}

			m_lDataEndPosition = m_oJBIG2Stream.Position;

			CommitImage();
		}
		#endregion
	}
}
