/*
 * Turns the class's raw pixel buffer into a Direct2D bitmap of premultiplied 32-bit BGRA pixels
 * and draws it. The buffer is 1-bit or 8-bit indexed, 24-bit BGR or 32-bit BGRA, with rows
 * m_iStride bytes apart. Draw(DeviceContext, Rectangle) first sorts m_oDrawPoints into one
 * orientation value. GetSharpDXImage then writes the pixels into a stream in the order that
 * orientation needs, and swaps width and height for the four column-wise orders. For None, the
 * bitmap is mapped onto the draw points by an affine transform; for every other orientation, the
 * reordered bitmap is stretched over the points' bounding rectangle.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphics.DrawImage
{
    public partial class DrawImageTiny : ADrawImage
    {
		/**<
		 * \~English
		 * Gets the SharpDX image from the data
		 * @param pGraphics The graphics context
		 * @param pOrthogonal The PDF orthogonal enum
		 */
		public SharpDX.Direct2D1.Bitmap1 GetSharpDXImage(SharpDX.Direct2D1.DeviceContext pGraphics, PDF.PDFTypes.Extended.OrthogonalEnum pOrthogonal)
		{
			// The bitmap is built inside the using block from the filled stream, and the stream is
			// disposed when the block ends, after the bitmap constructor has read it.
			SharpDX.Direct2D1.Bitmap1 oResult = null;
			// The stream holds exactly four bytes per pixel, width times height, and every branch
			// below writes one 32-bit value per pixel; a 10 by 3 image takes 120 bytes whatever
			// its stride.
			using (var outStream = new SharpDX.DataStream(m_iHeight * m_iWidth * 4, true, true))
			{
				bool					bSwapAxes = false;
				// Palette entries are written to the stream unchanged as 32-bit pixels, so they
				// are expected in the same premultiplied BGRA layout the bitmap declares below.
				// The indexed formats index this array by pixel value.
				int[]					iHack = this.GetPalettePremultiplied();
				// This timer covers only the reordering of pixels; its TimerEnd follows the
				// switch, and a second timer covers creating the bitmap.
				DradeZa.Util.PDFUtil.Report.TimerStart("ImageDraw.FillStream");
				// Each format handles None and eight orientations. The cases that set bSwapAxes
				// emit source columns as output rows, giving an image m_iHeight wide and m_iWidth
				// tall. The rest emit source rows, bottom row first or top row first, and each row
				// left to right or right to left. Formats not listed here write nothing to the
				// stream.
				switch (m_ePixelFormat)
				{
					case PixelFormat.Format1bppIndexed:
					{
						// A clear bit selects palette entry 0 and a set bit selects entry 1.
						int iColor0 = iHack[0], iColor1 = iHack[1];
						// iWidth counts the pixels already emitted in the current row, or the
						// columns in the transposed cases. It ends each bit loop at m_iWidth, so
						// padding bits in a row's last byte are never drawn. iBitIndex holds the
						// mask the next byte's loop starts at.
						int iWidth = 0, iBitIndex = 0;
						switch (pOrthogonal)
						{
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeft:
							case PDF.PDFTypes.Extended.OrthogonalEnum.None:
								// Rows are emitted bottom row first, each from left to right; None
								// uses this order too and gets its final placement from the
								// transform in Draw.
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									iWidth = 0;
									int iSrcIndex = m_iStride * y;
									int iEndIndex = iSrcIndex + m_iStride;
									// The loop walks every byte of the stride, but once iWidth
									// reaches m_iWidth the inner loop does nothing, so padding
									// bytes are skipped.
									for (int x = iSrcIndex; x < iEndIndex; x++)
									{
										byte iByteSrc = m_oData[x];
										// Shifting the byte left after each pixel keeps the next
										// pixel in the top bit, so bit 0x80 is always the leftmost
										// remaining pixel.
										for (int i = 0; iWidth < m_iWidth && i < 8; i++)
										{
											outStream.Write(((iByteSrc & 0x80) == 0) ? iColor0 : iColor1);

											iWidth++;
											iByteSrc = (byte)(iByteSrc << 1);
										}
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeftUp:
							{
								// Source columns are emitted from rightmost to leftmost, each read
								// from the bottom row up, as the rows of a transposed bitmap.
								bSwapAxes = true;
								// This is the byte offset of the start of the last row. Adding
								// column byte x gives that byte in the bottom row, and each step
								// back by m_iStride climbs the column.
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// This is the index of the last byte that holds pixels, the byte
								// count rounded up minus one: width 10 gives 1 + 1 - 1 = 1.
								int iBitMask = m_iWidth / 8 + ((m_iWidth % 8 > 0) ? 1 : 0) - 1;
								// In the last byte only the high m_iWidth % 8 bits are pixels. The
								// mask starts just above the padding bits and then moves toward
								// the top bit, which walks the columns from right to left. For
								// example, a width of 10 starts at 1 << 6 = 0x40, so it reads bits
								// 0x40 to 0x80 of byte 1.
								iBitIndex = 1 << ((8 - m_iWidth % 8) % 8);
								for (int x = iBitMask; x >= 0; x--)
								{
									// Masks grow from the start bit up to 0x80, so pixels within
									// one byte come out right to left; the loop also stops once
									// all m_iWidth columns are out.
									for (int i = iBitIndex; i < 256 && iWidth < m_iWidth; i = i << 1, iWidth++)
									{
										for (int y = iEndY + x; y >= 0; y -= m_iStride)
										{
											outStream.Write(((m_oData[y] & i) == 0) ? iColor0 : iColor1);
										}
									}
									// Every earlier byte is full of pixels, so it is read from bit
									// 0x01.
									iBitIndex = 1;
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRight:
							{
								// Here this holds the count of bytes with pixels, not the last
								// index: width 10 gives 2, so the walk starts at byte iStartIndex
								// + 1.
								int iBitMask = m_iWidth / 8 + ((m_iWidth % 8 > 0) ? 1 : 0);
								// This is the mask of the rightmost real pixel in the last byte.
								// Width 10 gives 1 << 6 = 0x40, and a width that is a multiple of
								// 8 gives 1, the bottom bit.
								int iStartBit = 1 << ((8 - m_iWidth % 8) % 8);
								// Rows are emitted bottom first, each read right to left. For
								// width 10, masks 0x40 and 0x80 of byte 1 give pixels 9 and 8,
								// then byte 0 read from 0x01 to 0x80 gives pixels 7 down to 0.
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									iWidth = 0;
									// Both counters reset for each row, because every row begins
									// again at its own last pixel byte.
									iBitIndex = iStartBit;
									int iStartIndex = m_iStride * y;
									int iEndIndex = iStartIndex + iBitMask;
									for (int x = iEndIndex - 1; x >= iStartIndex; x--)
									{
										byte iByteSrc = m_oData[x];
										for (int i = iBitIndex; i < 256 && iWidth < m_iWidth; i = i << 1, iWidth++)
										{
											outStream.Write(((iByteSrc & i) == 0) ? iColor0 : iColor1);
										}
										iBitIndex = 1;
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRightUp:
							{
								bSwapAxes = true;
								// This is one past the last byte of the buffer. Starting at column
								// byte x and stepping forward by m_iStride walks a column from the
								// top row down.
								int iEndY = this.m_iHeight * m_iStride;
								int iBitMask = m_iWidth / 8 + ((m_iWidth % 8 > 0) ? 1 : 0) - 1;
								iBitIndex = 1 << ((8 - m_iWidth % 8) % 8);
								// Columns are emitted rightmost first, as in BottomLeftUp, but
								// each column is read top to bottom.
								for (int x = iBitMask; x >= 0; x--)
								{
									for (int i = iBitIndex; i < 256 && iWidth < m_iWidth; i = i << 1, iWidth++)
									{
										for (int y = x; y < iEndY; y += m_iStride)
										{
											outStream.Write(((m_oData[y] & i) == 0) ? iColor0 : iColor1);
										}
									}
									iBitIndex = 1;
								}

								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeft:
								// This uses the same bit walk as BottomLeft, but rows are emitted
								// top row first, which is the buffer's own order.
								for (int y = 0; y < m_iHeight; y++)
								{
									iWidth = 0;
									int iSrcIndex = m_iStride * y;
									int iEndIndex = iSrcIndex + m_iStride;
									for (int x = iSrcIndex; x < iEndIndex; x++)
									{
										byte iByteSrc = m_oData[x];
										for (int i = 0; iWidth < m_iWidth && i < 8; i++)
										{
											outStream.Write(((iByteSrc & 0x80) == 0) ? iColor0 : iColor1);

											iWidth++;
											iByteSrc = (byte)(iByteSrc << 1);
										}
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeftDown:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// Columns are emitted leftmost first, walking each stride byte
								// from bit 0x80 down to 0x01. iWidth ends the walk after m_iWidth
								// columns, so padding bits and bytes produce nothing.
								for (int x = 0; x < m_iStride; x++)
								{
									for (int i = 0x80; i > 0 && iWidth < m_iWidth; i = i >> 1, iWidth++)
									{
										// Each column is read from the bottom row up.
										for (int y = iEndY + x; y >= 0; y -= m_iStride)
										{
											outStream.Write(((m_oData[y] & i) == 0) ? iColor0 : iColor1);
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRight:
							{
								// This uses the same right-to-left row walk as BottomRight, with
								// rows emitted top row first.
								int iBitMask = m_iWidth / 8 + ((m_iWidth % 8 > 0) ? 1 : 0);
								int iStartBit = 1 << ((8 - m_iWidth % 8) % 8);
								for (int y = 0; y < m_iHeight; y++)
								{
									iWidth = 0;
									iBitIndex = iStartBit;
									int iStartIndex = m_iStride * y;
									int iEndIndex = iStartIndex + iBitMask;
									for (int x = iEndIndex - 1; x >= iStartIndex; x--)
									{
										byte iByteSrc = m_oData[x];
										for (int i = iBitIndex; i < 256 && iWidth < m_iWidth; i = i << 1, iWidth++)
										{
											outStream.Write(((iByteSrc & i) == 0) ? iColor0 : iColor1);
										}
										iBitIndex = 1;
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRightDown:
							{
								bSwapAxes = true;
								int iEndY = this.m_iHeight * m_iStride;
								// Columns are emitted leftmost first, each read from the top row
								// down, so output pixel (r, c) is source pixel (c, r), a plain
								// transpose.
								for (int x = 0; x < m_iStride; x++)
								{
									for (int i = 0x80; i > 0 && iWidth < m_iWidth; i = i >> 1, iWidth++)
									{
										for (int y = x; y < iEndY; y += m_iStride)
										{
											outStream.Write(((m_oData[y] & i) == 0) ? iColor0 : iColor1);
										}
									}
								}
								break;
							}
						}
                        break;
                    }
					case PixelFormat.Format8bppIndexed:
					{
						// With one byte per pixel, a pixel's value indexes the palette directly
						// and column positions are byte offsets.
						switch (pOrthogonal)
						{
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeft:
							case PDF.PDFTypes.Extended.OrthogonalEnum.None:
							{
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									// iWidth holds the byte offset of row y here; only the first
									// m_iWidth bytes of the row are read, so padding at its end is
									// ignored.
									int iWidth = m_iStride * y;
									int iByteEndIndex = iWidth + m_iWidth;
									for (int x = iWidth; x < iByteEndIndex; x++)
									{
										outStream.Write(iHack[m_oData[x]]);
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeftUp:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// Columns run from m_iWidth - 1 down to 0, each read from the
								// bottom row up.
								for (int x = m_iWidth - 1; x >= 0; x--)
								{
									for (int y = iEndY + x; y >= 0; y -= m_iStride)
									{
										outStream.Write(iHack[m_oData[y]]);
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRight:
							{
								// Rows are emitted bottom first, each read from its last pixel
								// byte back to its first.
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									int iIndex = m_iStride * y;
									int iByteEndIndex = iIndex + m_iWidth;
									for (int x = iByteEndIndex - 1; x >= iIndex; x--)
									{
										outStream.Write(iHack[m_oData[x]]);
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRightUp:
							{
								bSwapAxes = true;
								// Columns are emitted rightmost first, each read top to bottom
								// from byte x of the first row.
								int iEndY = this.m_iHeight * m_iStride;
								for (int x = m_iWidth - 1; x >= 0; x--)
								{
									for (int y = x; y < iEndY; y += m_iStride)
									{
										outStream.Write(iHack[m_oData[y]]);
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeft:
								for (int y = 0; y < m_iHeight; y++)
								{
									int iStartIndex = m_iStride * y;
									int iEndIndex = iStartIndex + m_iWidth;
									for (int x = iStartIndex; x < iEndIndex; x++)
									{
										outStream.Write(iHack[m_oData[x]]);
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeftDown:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// Columns are emitted leftmost first, each read from the bottom
								// row up.
								for (int x = 0; x < m_iWidth; x++)
								{
									for (int y = iEndY + x; y >= 0; y -= m_iStride)
									{
										outStream.Write(iHack[m_oData[y]]);
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRight:
								// Rows are emitted top first, each right to left.
								for (int y = 0; y < m_iHeight; y++)
								{
									int iIndex = m_iStride * y;
									int iEndIndex = iIndex + m_iWidth;
									for (int x = iEndIndex - 1; x >= iIndex; x--)
									{
										outStream.Write(iHack[m_oData[x]]);
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRightDown:
							{
								bSwapAxes = true;
								int iEndY = this.m_iHeight * m_iStride;
								// Columns are emitted leftmost first, each top to bottom: a plain
								// transpose.
								for (int x = 0; x < m_iWidth; x++)
								{
									for (int y = x; y < iEndY; y += m_iStride)
									{
										outStream.Write(iHack[m_oData[y]]);
									}
								}
								break;
							}
						}
						break;
					}
					// Source pixels are three bytes in blue, green, red order and are given full
					// alpha, so no premultiplication is needed.
					case PixelFormat.Format24bppRgb:
						switch (pOrthogonal)
						{
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeft:
							case PDF.PDFTypes.Extended.OrthogonalEnum.None:
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									int iYMax = m_iStride * y;
									int iEndIndex = iYMax + m_iWidth * 3;
									for (int x = iYMax; x < iEndIndex; x += 3)
									{
										// This packs 0xFF000000 | red << 16 | green << 8 | blue,
										// which in little-endian memory lands as bytes blue,
										// green, red, 0xFF; source bytes 0x10, 0x20, 0x30 give
										// 0xFF302010. The unchecked cast lets the constant
										// 0xFF000000 become a negative int.
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[x + 2] << 8 | m_oData[x + 1]) << 8) | m_oData[x]));
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeftUp:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// x is the byte offset of a column, at three bytes per pixel,
								// starting from the rightmost column at (m_iWidth - 1) * 3; each
								// column is read from the bottom row up.
								for (int x = ((m_iWidth - 1) * 3); x >= 0; x -= 3)
								{
									for (int y = iEndY + x; y >= 0; y -= m_iStride)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[y + 2] << 8 | m_oData[y + 1]) << 8) | m_oData[y]));
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRight:
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									int iYMax = m_iStride * y;
									int iEndIndex = iYMax + m_iWidth * 3;
									// The walk starts at the row's last pixel, three bytes before
									// its pixel end, and steps back one pixel at a time.
									for (int x = iEndIndex - 3; x >= iYMax; x -= 3)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[x + 2] << 8 | m_oData[x + 1]) << 8) | m_oData[x]));
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRightUp:
							{
								bSwapAxes = true;
								int iEndY = this.m_iHeight * m_iStride;
								// Columns are emitted rightmost first, each from the top row down.
								for (int x = ((m_iWidth - 1) * 3); x >= 0; x -= 3)
								{
									for (int y = x; y < iEndY; y += m_iStride)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[y + 2] << 8 | m_oData[y + 1]) << 8) | m_oData[y]));
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeft:
								for (int y = 0; y < m_iHeight; y++)
								{
									int iYMax = m_iStride * y;
									int iEndIndex = iYMax + m_iWidth * 3;
									for (int x = iYMax; x < iEndIndex; x += 3)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[x + 2] << 8 | m_oData[x + 1]) << 8) | m_oData[x]));
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeftDown:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// Columns are emitted leftmost first, each from the bottom row up.
								for (int x = 0; x < (m_iWidth * 3); x += 3)
								{
									for (int y = iEndY + x; y >= 0; y -= m_iStride)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[y + 2] << 8 | m_oData[y + 1]) << 8) | m_oData[y]));
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRight:
								// Rows are emitted top first, each right to left.
								for (int y = 0; y < m_iHeight; y++)
								{
									int iYMax = m_iStride * y;
									int iEndIndex = iYMax + m_iWidth * 3;
									for (int x = iEndIndex - 3; x >= iYMax; x -= 3)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[x + 2] << 8 | m_oData[x + 1]) << 8) | m_oData[x]));
									}
								}
								break;
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRightDown:
							{
								bSwapAxes = true;
								int iEndY = this.m_iHeight * m_iStride;
								// Columns are emitted leftmost first, each from the top row down:
								// a plain transpose.
								for (int x = 0; x < (m_iWidth * 3); x += 3)
								{
									for (int y = x; y < iEndY; y += m_iStride)
									{
										outStream.Write((unchecked((int)0xFF000000) | ((m_oData[y + 2] << 8 | m_oData[y + 1]) << 8) | m_oData[y]));
									}
								}
								break;
							}
						}
						break;

					// Both 32-bit formats take byte 3 of each pixel as alpha, so for
					// Format32bppRgb whatever that byte holds decides the output.
					case PixelFormat.Format32bppRgb:
					case PixelFormat.Format32bppArgb:
					{
						// This is the alpha of the current pixel. Because the bitmap is
						// premultiplied, the three colour bytes are scaled by it.
						byte				iAlpha;
						switch (pOrthogonal)
						{
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeft:
							case PDF.PDFTypes.Extended.OrthogonalEnum.None:	// no switching needed
							{
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									int iYMax = m_iStride * y;
									int iEndIndex = iYMax + this.m_iStride;
									for (int x = iYMax; x < iEndIndex; x += 4)
									{
										// Alpha 0 writes four zero bytes, fully transparent, and
										// 255 copies the colours unchanged. Any other value
										// multiplies each colour by alpha and shifts right by 8,
										// so a channel of 200 with alpha 128 becomes 200 * 128 >>
										// 8 = 100.
										switch (iAlpha = m_oData[x + 3])
										{
											case 0x00:
												outStream.Write(0);
												break;
											case 255:
												outStream.WriteByte(m_oData[x]);
												outStream.WriteByte(m_oData[x + 1]);
												outStream.WriteByte(m_oData[x + 2]);
												outStream.WriteByte(0xFF);
												break;
											default:
												outStream.WriteByte((byte)(m_oData[x] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[x + 1] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[x + 2] * iAlpha >> 8));
												outStream.WriteByte(iAlpha);
												break;
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomLeftUp:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// Column byte offsets step four bytes per pixel from the rightmost
								// column, and each column is read from the bottom row up.
								for (int x = ((m_iWidth - 1) * 4); x >= 0; x -= 4)
								{
									for (int y = iEndY + x; y >= 0; y -= m_iStride)
									{
										switch (iAlpha = m_oData[y + 3])
										{
											case 0x00:
												outStream.Write(0);
												break;
											case 0xFF:
												outStream.WriteByte(m_oData[y]);
												outStream.WriteByte(m_oData[y + 1]);
												outStream.WriteByte(m_oData[y + 2]);
												outStream.WriteByte(0xFF);
												break;
											default:
												outStream.WriteByte((byte)(m_oData[y] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[y + 1] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[y + 2] * iAlpha >> 8));
												outStream.WriteByte(iAlpha);
												break;
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRight:
							{
								// Rows are emitted bottom first, each read from its last pixel,
								// four bytes before the row's pixel end, back to its first.
								for (int y = m_iHeight - 1; y >= 0; y--)
								{
									int iByteIndex = m_iStride * y;
									int iByteEndIndex = iByteIndex + m_iWidth * 4;
									for (int x = iByteEndIndex - 4; x >= iByteIndex; x -= 4)
									{
										switch (iAlpha = m_oData[x + 3])
										{
											case 0x00:
												outStream.Write(0);
												break;
											case 0xFF:
												outStream.WriteByte(m_oData[x]);
												outStream.WriteByte(m_oData[x + 1]);
												outStream.WriteByte(m_oData[x + 2]);
												outStream.WriteByte(0xFF);
												break;
											default:
												outStream.WriteByte((byte)(m_oData[x] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[x + 1] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[x + 2] * iAlpha >> 8));
												outStream.WriteByte(iAlpha);
												break;
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.BottomRightUp:
							{
								bSwapAxes = true;
								int iEndY = this.m_iHeight * m_iStride;
								// Columns are emitted rightmost first, each from the top row down.
								for (int x = ((m_iWidth - 1) * 4); x >= 0; x -= 4)
								{
									for (int y = x; y < iEndY; y += m_iStride)
									{
										switch (iAlpha = m_oData[y + 3])
										{
											case 0x00:
												outStream.Write(0);
												break;
											case 0xFF:
												outStream.WriteByte(m_oData[y]);
												outStream.WriteByte(m_oData[y + 1]);
												outStream.WriteByte(m_oData[y + 2]);
												outStream.WriteByte(0xFF);
												break;
											default:
												outStream.WriteByte((byte)(m_oData[y] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[y + 1] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[y + 2] * iAlpha >> 8));
												outStream.WriteByte(iAlpha);
												break;
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeft:
							{
								// Rows are emitted in buffer order, each left to right over
								// m_iWidth * 4 bytes.
								for (int y = 0; y < m_iHeight; y++)
								{
									int iYMax = m_iStride * y;
									int iEndIndex = iYMax + m_iWidth * 4;
									for (int x = iYMax; x < iEndIndex; x += 4)
									{
										switch (iAlpha = m_oData[x + 3])
										{
											case 0x00:
												outStream.Write(0);
												break;
											case 0xFF:
												outStream.WriteByte(m_oData[x]);
												outStream.WriteByte(m_oData[x + 1]);
												outStream.WriteByte(m_oData[x + 2]);
												outStream.WriteByte(0xFF);
												break;
											default:
												outStream.WriteByte((byte)(m_oData[x] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[x + 1] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[x + 2] * iAlpha >> 8));
												outStream.WriteByte(iAlpha);
												break;
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopLeftDown:
							{
								bSwapAxes = true;
								int iEndY = (this.m_iHeight - 1) * m_iStride;
								// Columns are emitted leftmost first, each from the bottom row up.
								for (int x = 0; x < m_iWidth * 4; x += 4)
								{
									for (int y = iEndY + x; y >= 0; y -= m_iStride)
									{
										switch (iAlpha = m_oData[y + 3])
										{
											case 0x00:
												outStream.Write(0);
												break;
											case 0xFF:
												outStream.WriteByte(m_oData[y]);
												outStream.WriteByte(m_oData[y + 1]);
												outStream.WriteByte(m_oData[y + 2]);
												outStream.WriteByte(0xFF);
												break;
											default:
												outStream.WriteByte((byte)(m_oData[y] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[y + 1] * iAlpha >> 8));
												outStream.WriteByte((byte)(m_oData[y + 2] * iAlpha >> 8));
												outStream.WriteByte(iAlpha);
												break;
										}
									}
								}
								break;
							}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRight:
								{
									// Rows are emitted top first, each right to left.
									for (int y = 0; y < m_iHeight; y++)
									{
										int iByteIndex = m_iStride * y;
										int iByteEndIndex = iByteIndex + m_iWidth * 4;
										for (int x = iByteEndIndex - 4; x >= iByteIndex; x -= 4)
										{
											switch (iAlpha = m_oData[x + 3])
											{
												case 0x00:
													outStream.Write(0);
													break;
												case 0xFF:
													outStream.WriteByte(m_oData[x]);
													outStream.WriteByte(m_oData[x + 1]);
													outStream.WriteByte(m_oData[x + 2]);
													outStream.WriteByte(0xFF);
													break;
												default:
													outStream.WriteByte((byte)(m_oData[x] * iAlpha >> 8));
													outStream.WriteByte((byte)(m_oData[x + 1] * iAlpha >> 8));
													outStream.WriteByte((byte)(m_oData[x + 2] * iAlpha >> 8));
													outStream.WriteByte(iAlpha);
													break;
											}
										}
									}
									break;
								}
							case PDF.PDFTypes.Extended.OrthogonalEnum.TopRightDown:
								{
									bSwapAxes = true;
									int iEndY = this.m_iHeight * m_iStride;
									// Columns are emitted leftmost first, each from the top row
									// down: a plain transpose.
									for (int x = 0; x < m_iWidth * 4; x += 4)
									{
										for (int y = x; y < iEndY; y += m_iStride)
										{
											switch (iAlpha = m_oData[y + 3])
											{
												case 0x00:
													outStream.Write(0);
													break;
												case 0xFF:
													outStream.WriteByte(m_oData[y]);
													outStream.WriteByte(m_oData[y + 1]);
													outStream.WriteByte(m_oData[y + 2]);
													outStream.WriteByte(0xFF);
													break;
												default:
													outStream.WriteByte((byte)(m_oData[y] * iAlpha >> 8));
													outStream.WriteByte((byte)(m_oData[y + 1] * iAlpha >> 8));
													outStream.WriteByte((byte)(m_oData[y + 2] * iAlpha >> 8));
													outStream.WriteByte(iAlpha);
													break;
											}
										}
									}
									break;
								}
						}
                        break;
                    }
				}
                // After the fill the position sits at the end of the stream; rewinding it makes
                // the bitmap read the pixels from the first byte.
                outStream.Position = 0;
				DradeZa.Util.PDFUtil.Report.TimerEnd("ImageDraw.FillStream");

                // This declares the layout every branch above produces: bytes blue, green, red,
                // alpha, with colours already multiplied by alpha.
                SharpDX.Direct2D1.BitmapProperties1 oProp = new SharpDX.Direct2D1.BitmapProperties1(
					new SharpDX.Direct2D1.PixelFormat(SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Premultiplied));
				DradeZa.Util.PDFUtil.Report.TimerStart("ImageDraw.NewBitMap");
				// Transposed orders produce rows of m_iHeight pixels, so size and pitch swap. A
				// 100 by 40 source becomes a bitmap 40 wide and 100 tall with a pitch of 160
				// bytes.
				if(bSwapAxes)
					oResult = new SharpDX.Direct2D1.Bitmap1(pGraphics, new SharpDX.Size2(m_iHeight, m_iWidth), outStream, m_iHeight * 4, oProp);
				else
					oResult = new SharpDX.Direct2D1.Bitmap1(pGraphics, new SharpDX.Size2(m_iWidth, m_iHeight), outStream, m_iWidth * 4, oProp);
				DradeZa.Util.PDFUtil.Report.TimerEnd("ImageDraw.NewBitMap");
			}
            
            return oResult;
		}
		/**<
		 * \~English
		 * Draw the image
		 * @param pGraphics The graphics context
		 * @param pBitmapRect The enclosing rectangle
		 */
		public override void Draw(SharpDX.Direct2D1.DeviceContext pGraphics, System.Drawing.Rectangle pBitmapRect)
        {
			// there are 8 possible orthogonal draws and we'll need these all
            PDF.PDFTypes.Extended.OrthogonalEnum	iOrtho = PDF.PDFTypes.Extended.PDFRectangle.GetOrthogonalEnum(m_oDrawPoints);
			// m_oDrawPoints decide the orientation, and the pixels come back already reordered for
			// it.
			SharpDX.Direct2D1.Bitmap1 oImage = this.GetSharpDXImage(pGraphics, iOrtho);
			if (oImage != null)
			{
				try
				{
					SharpDX.Matrix3x2						oScaling;
					// Only None needs a general affine transform, because the reordering above
					// reduces each other orientation to a stretch into an axis-aligned rectangle.
					switch (iOrtho)
					{
						case PDF.PDFTypes.Extended.OrthogonalEnum.None:
						{
							// The old transform is kept so the image's matrix can be combined with
							// it and then undone afterwards.
							SharpDX.Direct2D1.RenderTarget	oGraphics = pGraphics;
							SharpDX.Matrix3x2				oOldMatrix = oGraphics.Transform;
							try
							{
								// The System.Drawing matrix maps the rectangle 0, 0, width, height
								// onto the parallelogram given by the three points of
								// m_oDrawPoints: upper-left, upper-right and lower-left. Elements
								// returns its six values m11, m12, m21, m22, dx, dy, which is the
								// order SharpDX.Matrix3x2 takes.
								float[]							oDrawPoints = (new System.Drawing.Drawing2D.Matrix(new RectangleF(0, 0, this.m_iWidth, this.m_iHeight), m_oDrawPoints)).Elements;
								// Values under 0.00001 in magnitude become exactly 0, so rounding
								// leftovers such as 1e-7 in a shear term cannot tilt an
								// axis-aligned draw.
								for (int i = 0; i < 6; i++)
								{
									if (Math.Abs(oDrawPoints[i]) < 0.00001)
										oDrawPoints[i] = 0;
								}
								oScaling = new SharpDX.Matrix3x2(oDrawPoints);
								// In SharpDX's row-vector convention, the image-to-page mapping is
								// applied first and the context's existing transform after it.
								oGraphics.Transform = oScaling * oOldMatrix;
							
								// The bitmap is drawn at its own pixel size at the origin, so the
								// transform alone sets its final place and size; nearest-neighbour
								// keeps pixel edges hard.
								pGraphics.DrawBitmap(oImage, 1, SharpDX.Direct2D1.InterpolationMode.NearestNeighbor);
							}
							finally
							{
								// reset transformations
								oGraphics.Transform = oOldMatrix;
							}
							break;
						}
						default:
						{
							// The bounding rectangle of the draw points is the target; the pixels
							// are already in their final orientation, so only scaling remains.
							SharpDX.RectangleF						oImageBoundingRect = PDF.PDFGraphics.Rendering.PDFGraphicsTypes.DX.SharpDXUtil.GetBoundingRect(m_oDrawPoints);
							pGraphics.DrawBitmap(oImage, oImageBoundingRect, 1, SharpDX.Direct2D1.InterpolationMode.NearestNeighbor, null, null);
							break;
						}
					}
				}
				finally
				{
					// The bitmap is made for this call only, so it is released here even if
					// drawing throws.
					oImage.Dispose();
				}
			}
		}
		/**<
		 * \~English
		 * Draw the image with attributes
		 * @param pGraphics The graphics context
		 * @param pBitmapRect The enclosing rectangle
		 * @param ia Image attributes
		 */
		public override void Draw(SharpDX.Direct2D1.DeviceContext pGraphics, Rectangle pBitmapRect, System.Drawing.Imaging.ImageAttributes ia)
        {
		}
    }
}
