/*
 * Reads a page information segment's size, resolution, flags and striping field, registers the
 * segment in the filter's page table, and then builds the page bitmap from the region bitmaps
 * committed to it. Regions arrive through CommitRegion. When the page is striped and its height is
 * -1, each region is drawn into a stripe buffer, and CommitStripe appends that buffer to a page
 * image grown to the given end row. Otherwise the page image is allocated on first need by
 * GetCreateImage, or a region covering the whole page is taken over directly. DecodeData must run
 * before any commit, because the commits rely on the width, height and stripe buffer it sets.
 */
using DradeZa.PDFTypes.Filters.JBIG2.Segments;
using DradeZa.Util;


namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	/// <summary>
	/// <para>
	/// JBIG2 Decoder
	/// </para>
	/// 
	/// <para>
	/// <a href="http://jbig2dec.sourceforge.net/">http://jbig2dec.sourceforge.net/</a>
	/// </para>
	/// 
	/// <para>
	/// 7.4.8 Page information segment syntax.
	/// This segment defines various attributes of a particular page. 
	/// Among these attributes are the page's bitmap width and height,
	/// and the page's resolution. Each page must have a page information 
	/// segment before any region segment appears.
	/// </para>
	/// </summary>
	internal class  SegmentPageInformation : ASegment
	{
		private int m_iWidth;
		/// <summary>
		/// A height of -1 together with the striped flag selects stripe mode, where the page grows
		/// as stripes are committed.
		/// </summary>
		private int m_iHeight;
		private int m_iXRes;
		private int m_iYRes;
		private bool m_bLossless;
		private bool m_bMayContainRefinements;
		private int m_iDefaultPixelValue;
		private Bimage.CombinationOperatorEnu m_eDefaultCombinationOperator;
		private bool m_bRequiresAuxBuffers;
		private bool m_bPageCombOpOverriden;
		private bool m_bPageStriped;
		/// <summary>
		/// Low 15 bits of the striping field; this is the row count of the stripe buffer.
		/// </summary>
		private int m_iMaxStripeSize;
		private Bimage m_oImage;
		private Bimage m_oCurrentStripe;
		/// <summary>
		/// Page row of the current stripe, taken from the Y of the most recent region committed in
		/// stripe mode.
		/// </summary>
		private int m_iCurrentStripeOffset;

		public SegmentPageInformation( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
			: base( pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{
		}

		#region ISegmentData Members

		protected override void DecodeData()
		{
			// 7.4.8.1
			m_iWidth = m_oJBIG2Stream.ReadInt32();
			m_iHeight = m_oJBIG2Stream.ReadInt32();

			//7.4.8
			m_iXRes = m_oJBIG2Stream.ReadInt32();
			m_iYRes = m_oJBIG2Stream.ReadInt32();

			// 7.4.8.5 Page segment flags
			byte flags = m_oJBIG2Stream.ReadByte();

			// 7.4.8.5
			m_bLossless  = ((flags & 0x1) == 0x1);
			m_bMayContainRefinements = ((flags >> 1 & 0x1) == 0x1);
			// Example: flags 0x1B (binary 11011) gives lossless true, refinements true, default
			// pixel 0, and (0x1B >> 3) & 3 = 3, which selects XNOR.
			m_iDefaultPixelValue = (flags >> 2) & 0x1;

			// 7.4.8.5 bit4
			switch ((flags >> 3) & 0x3)
			{
				case 0:
					m_eDefaultCombinationOperator = Bimage.CombinationOperatorEnu.OR;
					break;
				
				case 1:
					m_eDefaultCombinationOperator = Bimage.CombinationOperatorEnu.AND;
					break;
				
				case 2:
					m_eDefaultCombinationOperator = Bimage.CombinationOperatorEnu.XOR;
					break;
					
				case 3:
					m_eDefaultCombinationOperator = Bimage.CombinationOperatorEnu.XNOR;
					break;
			}

			// 7.4.8.5 bit6
			m_bRequiresAuxBuffers = ((flags >> 5 & 0x1) == 0x1);

			// 7.4.8.5 bit7
			m_bPageCombOpOverriden = ((flags >> 6 & 0x1) == 0x1);

			//7.4.8.6
			ushort striping = (ushort)m_oJBIG2Stream.ReadInt16();
			// Example: 0x8040 sets the striped flag and gives a maximum stripe size of 0x40 = 64
			// rows.
			m_bPageStriped = ((striping&0x8000) == 0x8000);
			m_iMaxStripeSize = (striping & 0x7fff);

			// Set this now to avoid circular reference.
			m_bDecoded = true;

			// If we're striped, this is where it occurs.  Allocate a separate structure to hold
			// stripes for combining.
			if (m_bPageStriped && m_iHeight == -1)
			{
				// The stripe buffer is allocated only in this case, with its rows starting at 0.
				m_iCurrentStripeOffset = 0;
				m_oCurrentStripe = new Bimage(m_iWidth, m_iMaxStripeSize);

				if (m_iDefaultPixelValue != 0)
				{
					// Clear is called only for a non-zero default pixel value.
					m_oCurrentStripe.Clear(m_iDefaultPixelValue);
				}
			}

			// Add it to the jbig2 state.
			m_oFilterJBIG2.Pages[m_oSegmentHeader.Page] = this;
		}

		public int Width {
			get{ return m_iWidth; }
		}

		public int Height {
			get{ return m_iHeight; }
		}

		public int XRes {
			get{ return m_iXRes; }
		}

		public int YRes {
			get{ return m_iYRes; }
		}

		public bool Lossless {
			get{ return m_bLossless; }
		}

		public bool MayContainRefinements {
			get{ return m_bMayContainRefinements; }
		}

		public int DefaultPixelValue {
			get{ return m_iDefaultPixelValue; }
		}

		internal Bimage.CombinationOperatorEnu DefaultCombinationOperator {
			get{ return m_eDefaultCombinationOperator; }
		}

		public bool RequiresAuxBuffers {
			get{ return m_bRequiresAuxBuffers; }
		}

		public bool PageCombOpOverriden {
			get{ return m_bPageCombOpOverriden; }
		}

		public bool PageStriped {
			get{ return m_bPageStriped; }
		}

		public int MaxStripeSize {
			get{ return m_iMaxStripeSize; }
		}

		public Bimage Image {
			get {
				return GetCreateImage();
			}
		}

		// Locally guarantee that image != 0.
		Bimage GetCreateImage()
		{ 
			// The page bitmap is allocated at full width by height and filled with the default
			// pixel when that value is non-zero.
			if (m_oImage == null)
			{
				m_oImage = new Bimage(m_iWidth, m_iHeight);

				if (m_iDefaultPixelValue != 0)
				{
					m_oImage.Clear(m_iDefaultPixelValue);
				}
			}

			return m_oImage;
		}

		internal void CommitRegion (Bimage pRegionBitmap , int pX , int pY, Bimage.CombinationOperatorEnu pCombOp)
		{
			if (m_bPageStriped && m_iHeight == -1)
			{
				// The region is drawn at row 0 of the stripe, and its page Y is kept so that
				// CommitStripe places the stripe there.
				m_iCurrentStripeOffset = pY;
				m_oCurrentStripe.DrawBimage(pRegionBitmap, pX, 0, pCombOp);
			}
			else
			{
				if (m_oImage == null)
				{
					// With no page image yet, a default pixel of 0, and a region at the origin
					// that is exactly page-sized, OR, REPLACE and XOR would leave the region's
					// pixels unchanged against a page of 0 pixels, so the page keeps a reference
					// to the region bitmap instead of drawing it; AND and XNOR fall through.
					if ((m_iDefaultPixelValue == 0) &&
					    (pX == 0) &&
					    (pY == 0) &&
					    (pRegionBitmap.Width == m_iWidth) &&
					    (pRegionBitmap.Height == m_iHeight))
					{
						switch (pCombOp)
						{
							case Bimage.CombinationOperatorEnu.OR:
							case Bimage.CombinationOperatorEnu.REPLACE:
							case Bimage.CombinationOperatorEnu.XOR:
								m_oImage = pRegionBitmap;
								return;
						}
					}


				}

				// Make sure it's allocated.
				Bimage lImage = GetCreateImage();

				lImage.DrawBimage( pRegionBitmap, pX, pY, pCombOp, true );
			}
		}

		internal void CommitStripe(int pY)
		{
			// Acts only when the height is -1. The page is resized to pY + 1 rows. Example: with a
			// 64-row image and pY = 127, a 128-row bitmap receives the old rows, then the stripe
			// at its offset.
			if (m_iHeight == -1)
			{
				if (m_oImage == null)
				{
					m_oImage = new Bimage(m_iWidth, pY + 1);
				}
				else
				{
					Bimage oldBitmap = new Bimage( m_iWidth, pY + 1 );

					// copy in the old bitmap
					oldBitmap.DrawBimage( m_oImage, 0, 0, Bimage.CombinationOperatorEnu.OR );

					m_oImage = oldBitmap;
				}

				m_oImage.DrawBimage( m_oCurrentStripe, 0, m_iCurrentStripeOffset, Bimage.CombinationOperatorEnu.OR);
				// Reset to the default pixel so that the next stripe starts blank.
				m_oCurrentStripe.Clear( m_iDefaultPixelValue);
			}
		}


		#endregion
	}
}
