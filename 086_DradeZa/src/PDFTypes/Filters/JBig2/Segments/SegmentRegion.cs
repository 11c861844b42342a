

	/*
	 * Reads the information fields shared by region segments: size, position and the external
	 * combination operator. A derived class calls DecodeData, fills m_oRegionBitmap, and then
	 * calls CommitImage. For immediate segments, CommitImage passes the bitmap to the page
	 * information segment registered for this segment's page and then drops the local reference.
	 */
	namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
	{
	/// <summary>	
	/// Defines the set of header fields common to all three types of region segment
	/// information fields, as explained in 7.4.1.
	/// </summary>
	internal class  SegmentRegion : ASegment
	{
		/// <summary>
		/// Set by derived decoders and cleared by FreeAuxBuffer; a referring refinement segment
		/// reads it through Image.
		/// </summary>
		internal Bimage m_oRegionBitmap;

		protected int m_iWidth;			//7.4.1.1
		protected int m_iHeight;		//7.4.1.2

		protected int m_iX;				//7.4.1.3
		protected int m_iY;				//7.4.1.4

		//7.4.1.5.1 Region segment flags
		internal Bimage.CombinationOperatorEnu m_eExternalCombOp;

		public SegmentRegion ( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) 
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{
		}
		
		public int Width {
			get{ return m_iWidth; }
		}

		public int Height {
			get{ return m_iHeight; }
		}

		public int X {
			get{ return m_iX; }
		}
		
		public int Y {
			get{ return m_iY; }
		}

		internal Bimage.CombinationOperatorEnu ExternalCombOp {
			get{ return m_eExternalCombOp; }
		}

		internal Bimage Image {
			get{ return m_oRegionBitmap; }
		}

		protected void CommitImage()
		{
			// Non-immediate segments keep their bitmap so that a later segment that refers to them
			// can read it.
			if (m_bImmediate)
			{
				// The page information segment for this page must already be decoded, because its
				// DecodeData is what places it in Pages.
				SegmentPageInformation lPageData = 
					m_oFilterJBIG2.Pages[ m_oSegmentHeader.Page ];

				lPageData.CommitRegion(
					m_oRegionBitmap, 
					m_iX, 
					m_iY, 
					m_eExternalCombOp);

				// The page may still hold this same bitmap object, if CommitRegion took it over
				// directly.
				FreeAuxBuffer();
			}
		}

		protected override void DecodeData()
		{
			m_bDecoded = true;	
				
			//7.4.1.1
			m_iWidth = m_oJBIG2Stream.ReadInt32();

			//7.4.1.2
			m_iHeight = m_oJBIG2Stream.ReadInt32();

			//7.4.1.3
			m_iX = m_oJBIG2Stream.ReadInt32();

			//7.4.1.4
			m_iY = m_oJBIG2Stream.ReadInt32();

			//7.4.1.5 Region segment flags

			//  7.4.1.5.1 Region segment flags
			byte flags = m_oJBIG2Stream.ReadByte();

			// 7.4.1.5.2 External combination operator
			switch (flags & 0x7)
			{
				// Example: flags 0x02 gives XOR. Values 5 to 7 match no case and leave the field
				// as it was.
				case 0:
					m_eExternalCombOp = Bimage.CombinationOperatorEnu.OR;
					break;
				
				case 1:
					m_eExternalCombOp = Bimage.CombinationOperatorEnu.AND;
					break;
				
				case 2:
					m_eExternalCombOp = Bimage.CombinationOperatorEnu.XOR;
					break;
				
				case 3:
					m_eExternalCombOp = Bimage.CombinationOperatorEnu.XNOR;
					break;
				
				case 4:
					m_eExternalCombOp = Bimage.CombinationOperatorEnu.REPLACE;
					break;
			}
		}

		internal void FreeAuxBuffer()
		{
			// Only this segment's reference is dropped; other holders of the bitmap keep it.
			m_oRegionBitmap = null;
		}
	}
}
