/*
 * Decodes the stored image buffer one pixel at a time by its pixel format and passes each pixel's
 * coordinates and a packed colour int to a callback; a false return ends the walk at once. Each
 * row starts at iY * m_iStride in m_oData. Save writes the image through a temporary bitmap from
 * GetPDFBitmap, and Clear fills the whole surface.
 */
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageTiny : ADrawImage
	{
		public override void ProcessPixels(APDFBitmap.ProcessPixel pProcessor)
		{
			// A null callback makes the call do nothing rather than throw.
			if (pProcessor == null)
			{
				return;
			}
			int iDataIndex = 0;
			int iX, iY;

			// Formats not listed here produce no callbacks.
			switch (m_ePDFPixelFormat)
			{
				case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
					int entry0 = m_oPaletteEntries[0];
					int entry1 = m_oPaletteEntries[1];
					// This format walks rows from the last to the first, while the other formats
					// go top to bottom.
					for (iY = m_iHeight - 1; iY >= 0; iY--)
					{
						// width counts the pixels reported on this row, so the padding bits at the
						// end of a row are never reported even though the remaining stride bytes
						// are still read.
						int width = 0;
						iDataIndex = iY * m_iStride;
						for (iX = 0; iX < m_iStride; iX++)
						{
							int currentRunSubIndex;
							// we can pull a byte from data for one line
							byte mask = m_oData[iDataIndex + iX];

							// Now loop through the 8 bits in this byte.
							for (currentRunSubIndex = 0;
								width < m_iWidth && currentRunSubIndex < 8;
								width++, currentRunSubIndex++, mask <<= 1)
							{
								// The top bit picks the colour before mask shifts left: for 0xA0,
								// pixels 0 and 2 get entry1 and pixels 1 and 3 get entry0.
								if (!pProcessor(
									(iX * 8) + currentRunSubIndex,
									iY,
									(mask & 0x80) == 0 ? entry0 : entry1))
								{
									// abort
									return;
								}
							}
						}
					}
					break;

				case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
					for (iY = 0; iY < m_iHeight; iY++)
					{
						iDataIndex = iY * m_iStride;
						for (iX = 0; iX < m_iWidth; iX++)
						{
							byte paletteIndex = m_oData[iDataIndex + iX];
							int ARGB = m_oPaletteEntries[paletteIndex];

							if (!pProcessor(iX, iY, ARGB))
							{
								// abort
								return;
							}
						}
					}
					break;

				case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
					for (iY = 0; iY < m_iHeight; iY++)
					{
						iDataIndex = iY * m_iStride;
						for (iX = 0; iX < m_iWidth; iX++)
						{
							byte r = m_oData[iDataIndex + iX * 3];
							byte g = m_oData[iDataIndex + iX * 3 + 1];
							byte b = m_oData[iDataIndex + iX * 3 + 2];
							// Endian depending
							int ARGB = unchecked((int)0xff000000) | (b << 16) | (g << 8) | r;

							if (!pProcessor(iX, iY, ARGB))
							{
								// abort
								return;
							}
						}
					}
					break;

				case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
					for (iY = 0; iY < m_iHeight; iY++)
					{
						iDataIndex = iY * m_iStride;
						for (iX = 0; iX < m_iWidth; iX++)
						{
							byte r = m_oData[iDataIndex + iX * 4];
							byte g = m_oData[iDataIndex + iX * 4 + 1];
							byte b = m_oData[iDataIndex + iX * 4 + 2];
							byte a = m_oData[iDataIndex + iX * 4 + 3];
							// Same packing as the 24bpp case, with alpha taken from the fourth
							// byte.
							int  ARGB = (a << 24) | (b << 16) | (g << 8) | r;

							if (!pProcessor(iX, iY, ARGB))
							{
								// abort
								return;
							}
						}
					}
					break;
			}
		}

		public override void Save(System.IO.Stream pStream, PDFGraphicsTypes.PDFImageFormat pImageFormat)
		{
			// The using block disposes the temporary bitmap once the save returns.
			using (PDFGraphicsTypes.IPDFBitmap pMap = GetPDFBitmap())
			{
				pMap.Save(pStream, pImageFormat);
			}
		}

		#region ARenderSurface Implementation

		public override void Clear(BBColor pColor)
		{
			FillRectangle(pColor, new BBRectangle(0, 0, Width, Height));
		}

		private enum ClipState
		{
			none,
			contains,
			intersects,
			clipped
		}

		#endregion
	}
}
