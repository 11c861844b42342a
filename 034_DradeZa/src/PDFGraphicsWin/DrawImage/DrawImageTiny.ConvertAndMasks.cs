/*
 * Converts a DrawImageTiny's pixels between 1, 8, 24 and 32 bits per pixel, either one row at a
 * time into a caller's buffer or in place for the whole image, and manages its masks. The in-place
 * conversions keep the old buffer, stride and palette in locals, then read from those locals while
 * writing through m_oData and m_iStride as SetSize leaves them. The mask methods share that same
 * state: the two-entry palette of 1bpp images, the fourth byte of 32bpp pixels, and
 * m_eTransparencyFlags, which each of them updates. ApplySMask combines this image with a mask of
 * possibly different size into a new 32bpp image. The position members hand their work to
 * m_oPosition.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	/// <summary>
	/// The uber fast Bitmap renderer.  Only handles rectangular shaped DrawImages R90 or Del180.  
	/// should be used for almost all raster images. 
	/// </summary>
	public partial class DrawImageTiny : IRenderableBitmapGDI
	{
		#region Properties
		#region IRenderableBitmap
		/// <summary>
		/// Returns row pRowIndex of the image in pPDFPixelFormat without changing the image. The
		/// outer switch picks the stored format and the inner one picks the target. Pairs with no
		/// branch fall through to the end and return the buffer unfilled, while 8bpp or 32bpp to
		/// 1bpp returns null.
		/// </summary>
		public byte[] ConvertPixelFormatRow(byte[] pRowData, PDFPixelFormat pPDFPixelFormat, int pRowIndex)
		{
			// A row past the bottom is not read; the caller's buffer, which may be null, comes
			// back as it was.
			if (pRowIndex >= m_iHeight)
				return pRowData;
			// When no buffer is given, one of a single target stride is made, sized by
			// PDFBitmap.StrideSize for the width and target format.
			byte[] retRowData = pRowData ?? new byte[PDFBitmap.StrideSize(m_iWidth, pPDFPixelFormat)];
			int retIdx = 0;
			byte b;
			// Each source row starts at a multiple of the stored stride, so any padding at the end
			// of the previous row is skipped.
			int startOffset = m_iStride * pRowIndex;
			switch (m_ePDFPixelFormat)
			{
				case PDFPixelFormat.Format1bppIndexed:
					// Packed bytes used by the row: a width of 10 gives 1 + 1 = 2 bytes, the
					// second holding only two used bits.
					int endOffset = startOffset + (m_iWidth >> 3) + ((m_iWidth & 7) > 0 ? 1 : 0);
					int i;
					// wLen counts the pixels left, so padding bits in the final byte never produce
					// output.
					int wLen = m_iWidth;
					switch (pPDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							// Same format: the whole stored stride is copied, padding included, so
							// the target buffer must hold at least that many bytes.
							for (retIdx = 0; retIdx < m_iStride; retIdx++)
								retRowData[retIdx] = m_oData[startOffset++];
							return retRowData;

						case PDFPixelFormat.Format8bppIndexed:
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								b = m_oData[ind];
								// Bits are read most significant first, and each becomes one byte
								// of 0 or 1, one per pixel.
								for (i = 0; wLen > 0 && i < 8; i++, wLen--)
								{
									retRowData[retIdx++] = (byte)((b & 128) != 0 ? 1 : 0);
									b <<= 1;
								}
							}
							return retRowData;

						case PDFPixelFormat.Format24bppRgb:
							// A clear bit takes palette entry 0 and a set bit takes entry 1; each
							// entry's three low bytes are written from least significant upward.
							int c1 = m_oPaletteEntries[0];
							int c2 = m_oPaletteEntries[1];
							byte b1 = (byte)c1;
							byte g1 = (byte)(c1 >> 8);
							byte r1 = (byte)(c1 >> 16);
							byte b2 = (byte)c2;
							byte g2 = (byte)(c2 >> 8);
							byte r2 = (byte)(c2 >> 16);
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								b = m_oData[ind];
								for (i = 0; wLen > 0 && i < 8; i++, wLen--)
								{
									if ((b & 128) == 0)
									{
										retRowData[retIdx++] = b1;
										retRowData[retIdx++] = g1;
										retRowData[retIdx++] = r1;
									}
									else
									{
										retRowData[retIdx++] = b2;
										retRowData[retIdx++] = g2;
										retRowData[retIdx++] = r2;
									}
									b <<= 1;
								}
							}
							return retRowData;

						case PDFPixelFormat.Format32bppArgb:
							// Same as the 24bpp case, plus the entry's top byte as the fourth byte
							// of each pixel.
							c1 = m_oPaletteEntries[0];
							c2 = m_oPaletteEntries[1];
							byte b11 = (byte)c1;
							c1 >>= 8;
							byte g11 = (byte)c1;
							c1 >>= 8;
							byte r11 = (byte)c1;
							byte a1 = (byte)(c1 >> 8);
							byte b22 = (byte)c2;
							c2 >>= 8;
							byte g22 = (byte)c2;
							c2 >>= 8;
							byte r22 = (byte)c2;
							byte a2 = (byte)(c2 >> 8);
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								b = m_oData[ind];
								for (i = 0; wLen > 0 && i < 8; i++, wLen--)
								{
									if ((b & 128) == 0)
									{
										retRowData[retIdx++] = b11;
										retRowData[retIdx++] = g11;
										retRowData[retIdx++] = r11;
										retRowData[retIdx++] = a1;
									}
									else
									{
										retRowData[retIdx++] = b22;
										retRowData[retIdx++] = g22;
										retRowData[retIdx++] = r22;
										retRowData[retIdx++] = a2;
									}
									b <<= 1;
								}
							}
							return retRowData;
					}
					break;

				case PDFPixelFormat.Format8bppIndexed:
					// With one byte per pixel, the row's data ends width bytes after its start.
					endOffset = startOffset + m_iWidth;
					switch (pPDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							// There is no 8bpp to 1bpp row conversion; the caller gets null rather
							// than the buffer.
							return null;

						case PDFPixelFormat.Format8bppIndexed:
							for (retIdx = 0; retIdx < m_iWidth; retIdx++)
								retRowData[retIdx] = m_oData[startOffset++];
							return retRowData;

						case PDFPixelFormat.Format24bppRgb:
							int sourceWord;
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								// Each index is looked up in the palette, and the entry's low
								// three bytes are written, least significant first.
								sourceWord = m_oPaletteEntries[m_oData[ind]];
								retRowData[retIdx++] = (byte)sourceWord;
								sourceWord >>= 8;
								retRowData[retIdx++] = (byte)sourceWord;
								sourceWord >>= 8;
								retRowData[retIdx++] = (byte)sourceWord;
							}
							return retRowData;

						case PDFPixelFormat.Format32bppArgb:
							int sourceWord2;
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								// Here all four bytes of the palette entry are written, the top
								// byte last.
								sourceWord2 = m_oPaletteEntries[m_oData[ind]];
								retRowData[retIdx++] = (byte)sourceWord2;
								sourceWord2 >>= 8;
								retRowData[retIdx++] = (byte)sourceWord2;
								sourceWord2 >>= 8;
								retRowData[retIdx++] = (byte)sourceWord2;
								sourceWord2 >>= 8;
								retRowData[retIdx++] = (byte)sourceWord2;
							}
							return retRowData;
					}
					break;

				case PDFPixelFormat.Format24bppRgb:
					endOffset = startOffset + m_iWidth * 3;
					switch (pPDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							// A pixel whose three bytes are all above WHITE_CUTOFF becomes a set
							// bit; anything darker becomes a clear bit.
							byte curPixelRow = 0;
							int ind = startOffset;
							// curPixelRow gains a 1 for a light pixel and is shifted left after
							// each pixel except every eighth, when it is stored and cleared, so
							// the first pixel of a group ends up in bit 7.
							while (ind < endOffset)
							{
								byte r = m_oData[ind++];
								byte g = m_oData[ind++];
								byte bb = m_oData[ind++];
								if ((r > WHITE_CUTOFF) && (bb > WHITE_CUTOFF) && (g > WHITE_CUTOFF))
									curPixelRow++;

								// ind has already moved past the 3 bytes of this pixel. The test
								// is true after every 8th pixel, counted from the start of the row.
								if (ind > startOffset && ((ind - startOffset) / 3 % 8 == 0))
								{
									retRowData[retIdx++] = curPixelRow;
									curPixelRow = 0;
								}
								else
									curPixelRow <<= 1;
							}

							//Partial remaining byte
							if (((ind - startOffset) / 3 % 8) != 0)
							{
								// After r leftover pixels the first one sits at bit r, so shifting
								// by 7 - r moves it to bit 7. With 3 leftovers the shift is 4,
								// leaving the low five bits zero.
								curPixelRow <<= 7 - (((ind - startOffset) / 3) % 8);
								retRowData[retIdx++] = curPixelRow;
							}

							return retRowData;

						case PDFPixelFormat.Format8bppIndexed:
							for (ind = startOffset; ind < endOffset; )
							{
								// Grey is 0.11, 0.59 and 0.3 times the first, second and third
								// byte. C# evaluates operands left to right, so each ind++ reads
								// the next byte; bytes (100, 200, 50) give about 11 + 118 + 15 =
								// 144.
								retRowData[retIdx++] = (byte)(0.11F * m_oData[ind++] + 0.59F * m_oData[ind++] + 0.3F * m_oData[ind++]);
							}
							return retRowData;

						case PDFPixelFormat.Format24bppRgb:
							// BlockCopy copies one whole stored stride, padding included.
							Buffer.BlockCopy(m_oData, startOffset, retRowData, 0, m_iStride);

							return retRowData;

						case PDFPixelFormat.Format32bppArgb:
							for (ind = startOffset; ind < endOffset; )
							{
								retRowData[retIdx++] = m_oData[ind++];
								retRowData[retIdx++] = m_oData[ind++];
								retRowData[retIdx++] = m_oData[ind++];
								// The added fourth byte is 255 for every pixel.
								retRowData[retIdx++] = 255;
							}
							return retRowData;
					}
					break;

				case PDFPixelFormat.Format32bppArgb:
					// Four bytes per pixel: width << 2 is width * 4.
					endOffset = startOffset + (m_iWidth << 2);
					switch (pPDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							return null;

						case PDFPixelFormat.Format8bppIndexed:
							// The header's ind++ plus the three in the body advance four bytes per
							// pixel, so the fourth byte of each pixel is skipped.
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								retRowData[retIdx++] = (byte)(0.11F * m_oData[ind++] + 0.59F * m_oData[ind++] + 0.3F * m_oData[ind++]);
							}
							return retRowData;

						case PDFPixelFormat.Format24bppRgb:
							// As above, four bytes are consumed per pixel and only the first three
							// are kept.
							for (int ind = startOffset; ind < endOffset; ind++)
							{
								retRowData[retIdx++] = m_oData[ind++];
								retRowData[retIdx++] = m_oData[ind++];
								retRowData[retIdx++] = m_oData[ind++];
							}
							return retRowData;

						case PDFPixelFormat.Format32bppArgb:
							for (retIdx = 0; retIdx < m_iStride; retIdx++)
								retRowData[retIdx] = m_oData[startOffset++];
							return retRowData;
					}
					break;
			}
			// Reached only for a stored format with no branch; the buffer is returned unfilled.
			return retRowData;
		}

		/// <summary>
		/// Converts the image to the specified pixel format, returns if the conversion was successfull.
		/// </summary>
		public bool ConvertPixelFormat(PDFPixelFormat pPDFPixelFormat)
		{
			// The same format needs no work. Otherwise the outer switch picks the target and the
			// inner one the current format; pairs without a conversion return false or end at the
			// ArgumentException below.
			if (pPDFPixelFormat == m_ePDFPixelFormat)
				return true;

			switch (pPDFPixelFormat)
			{
				case PDFPixelFormat.Format1bppIndexed:
					switch (m_ePDFPixelFormat)
					{
						case PDFPixelFormat.Format8bppIndexed:
							// The rows below are read from these saved locals and written through
							// m_oData and m_iStride as SetSize leaves them for the 1bpp layout.
							byte[] oldBytes = m_oData;
							int oldstride = m_iStride;
							int[] oldPalette = m_oPaletteEntries;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format1bppIndexed, true);
							byte curPixelRow = 0;
							int ind = 0;
							// Rows run bottom to top; each row is handled on its own, so the order
							// does not change which bytes are written.
							for (int j = m_iHeight - 1; j >= 0; j--)
							{
								int startRead = j * oldstride;
								int startWrite = j * m_iStride;

								for (ind = 0; ind < oldstride; ind++)
								{
									// IsCloseToWhite on the pixel's palette colour decides the
									// bit. Each old byte is one pixel, and packing is the same as
									// in ConvertPixelFormatRow, with the first pixel in bit 7.
									if (IsCloseToWhite(oldPalette[oldBytes[ind + startRead]]))
										curPixelRow++;
									if ((ind % 8) == 7)
									{
										m_oData[startWrite++] = curPixelRow;
										curPixelRow = 0;
									}
									else
										curPixelRow <<= 1;
								}

								//Partial remaining byte
								if ((ind % 8) != 0)
								{
									// Leftover pixels are moved up into the top bits and written
									// without advancing startWrite.
									curPixelRow <<= 7 - (ind % 8);
									m_oData[startWrite] = curPixelRow;
								}

							}
							return true;

						case PDFPixelFormat.Format24bppRgb:
							oldBytes = m_oData;
							oldstride = m_iStride;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format1bppIndexed, true);
							curPixelRow = 0;
							ind = 0;
							int rgbX3;
							for (int j = m_iHeight - 1; j >= 0; j--)
							{
								int startRead = j * oldstride;
								int startWrite = j * m_iStride;

								for (ind = 0; ind < m_iWidth; ind++)
								{
									rgbX3 = (ind * 3) + startRead;
									// With these nested tests, a pixel counts as light only when
									// all three bytes exceed WHITE_CUTOFF; the second and third
									// bytes are read only if the first one passes.
									if (oldBytes[rgbX3++] > WHITE_CUTOFF)
										if ((oldBytes[rgbX3++] > WHITE_CUTOFF) && (oldBytes[rgbX3] > WHITE_CUTOFF))
											curPixelRow++;

									if ((ind % 8) == 7)
									{
										m_oData[startWrite++] = curPixelRow;
										curPixelRow = 0;
									}
									else
										curPixelRow <<= 1;
								}

								//Partial remaining byte
								if ((ind % 8) != 0)
								{
									curPixelRow <<= 7 - (ind % 8);
									m_oData[startWrite] = curPixelRow;
								}
							}
							return true;

						case PDFPixelFormat.Format32bppArgb:
							oldBytes = m_oData;
							oldstride = m_iStride;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format1bppIndexed, true);
							curPixelRow = 0;
							ind = 0;
							int rgbPosition;
							for (int j = m_iHeight - 1; j >= 0; j--)
							{
								int startRead = j * oldstride;
								int startWrite = j * m_iStride;

								for (ind = 0; ind < m_iWidth; ind++)
								{
									// Same as the 24bpp case with a four-byte step; the fourth
									// byte plays no part in the threshold.
									rgbPosition = (ind << 2) + startRead;
									if (oldBytes[rgbPosition++] > WHITE_CUTOFF)
										if ((oldBytes[rgbPosition++] > WHITE_CUTOFF) && (oldBytes[rgbPosition] > WHITE_CUTOFF))
											curPixelRow++;

									if ((ind % 8) == 7)
									{
										m_oData[startWrite++] = curPixelRow;
										curPixelRow = 0;
									}
									else
										curPixelRow <<= 1;
								}

								//Partial remaining byte
								if ((ind % 8) != 0)
								{
									curPixelRow <<= 7 - (ind % 8);
									m_oData[startWrite] = curPixelRow;
								}
							}
							return true;
					}
					break;

				case PDFPixelFormat.Format8bppIndexed:
					switch (m_ePDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							// 1bpp to 8bpp is not supported and reports failure.
							return false;

						case PDFPixelFormat.Format24bppRgb:
							byte[] oldBytes = m_oData;
							int oldstride = m_iStride;

							// Bytes are combined with the same 0.11, 0.59 and 0.3 weights as
							// ConvertPixelFormatRow. BuildGreyScalePalette afterwards supplies the
							// palette that the new indices refer to.
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);
							int j;
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								j = 0;
								for (; j < m_iWidth; j++)
								{
									m_oData[startWrite + j] = (byte)(0.11F * oldBytes[startRead + (j * 3)] + 0.59F * oldBytes[startRead + (j * 3) + 1] + 0.3F * oldBytes[startRead + (j * 3) + 2]);
								}
							}

							BuildGreyScalePalette();
							return true;

						case PDFPixelFormat.Format32bppArgb:
							oldBytes = m_oData;
							oldstride = m_iStride;

							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								j = 0;
								for (; j < m_iWidth; j++)
								{
									// Same as the 24bpp case with a four-byte step; the fourth
									// byte is dropped.
									m_oData[startWrite + j] = (byte)(0.11F * oldBytes[startRead + (j * 4)] + 0.59F * oldBytes[startRead + (j * 4) + 1] + 0.3F * oldBytes[startRead + (j * 4) + 2]);
								}
							}

							BuildGreyScalePalette();
							return true;
					}
					break;

				case PDFPixelFormat.Format24bppRgb:
					switch (m_ePDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							// Each palette entry is split into its three low bytes, least
							// significant first. These become the pixel's bytes for a clear or a
							// set bit.
							int oldPalette1 = m_oPaletteEntries[0];
							int oldPalette2 = m_oPaletteEntries[1];
							byte r1 = (byte)oldPalette1;
							byte g1 = (byte)(oldPalette1 >> 8);
							byte b1 = (byte)(oldPalette1 >> 16);
							byte r2 = (byte)oldPalette2;
							byte g2 = (byte)(oldPalette2 >> 8);
							byte b2 = (byte)(oldPalette2 >> 16);
							var oldBytes = m_oData;
							int oldstride = m_iStride;
							int pos = 0;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format24bppRgb, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								pos = 0;
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								// Every old byte of the row is visited, but pos stops at the
								// width, so padding bits produce no pixels. For width 10, byte 0
								// yields 8 pixels and byte 1 yields 2.
								for (int j = 0; j < oldstride; j++)
								{
									byte curByte = oldBytes[j + startRead];
									for (int bit = 0; pos < m_iWidth && bit < 8; bit++, pos++)
									{
										if ((curByte & 128) == 0)
										{
											m_oData[startWrite++] = r1;
											m_oData[startWrite++] = g1;
											m_oData[startWrite++] = b1;
										}
										else
										{
											m_oData[startWrite++] = r2;
											m_oData[startWrite++] = g2;
											m_oData[startWrite++] = b2;
										}
										curByte <<= 1;
									}
								}
							}
							return true;

						case PDFPixelFormat.Format8bppIndexed:
							int[] oldPalette = m_oPaletteEntries;
							oldBytes = m_oData;
							oldstride = m_iStride;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format24bppRgb, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								for (int j = 0; j < m_iWidth; j++)
								{
									// Each index picks a palette entry, and its three low bytes
									// are written, least significant first.
									int sourceWord = oldPalette[oldBytes[j + startRead]];
									m_oData[startWrite++] = (byte)sourceWord;
									sourceWord >>= 8;
									m_oData[startWrite++] = (byte)sourceWord;
									sourceWord >>= 8;
									m_oData[startWrite++] = (byte)sourceWord;
								}
							}
							return true;

						case PDFPixelFormat.Format32bppArgb:
							oldBytes = m_oData;
							oldstride = m_iStride;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format24bppRgb, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								for (int j = 0; j < m_iWidth; j++)
								{
									// The source advances four bytes per pixel, and only the first
									// three are kept.
									int sourcePos = j * 4 + startRead;
									m_oData[startWrite++] = oldBytes[sourcePos++];
									m_oData[startWrite++] = oldBytes[sourcePos++];
									m_oData[startWrite++] = oldBytes[sourcePos];
								}
							}
							return true;
					}
					break;

				case PDFPixelFormat.Format32bppArgb:
					switch (m_ePDFPixelFormat)
					{
						case PDFPixelFormat.Format1bppIndexed:
							// All four bytes of each entry are used, least significant first, so a
							// clear bit copies entry 0 as it sits in memory order.
							int oldPalette1 = m_oPaletteEntries[0];
							int oldPalette2 = m_oPaletteEntries[1];
							byte a1 = (byte)oldPalette1;

							byte r1 = (byte)(oldPalette1 >> 8);
							byte g1 = (byte)(oldPalette1 >> 16);
							byte b1 = (byte)(oldPalette1 >> 24);
							byte a2 = (byte)oldPalette2;
							byte r2 = (byte)(oldPalette2 >> 8);
							byte g2 = (byte)(oldPalette2 >> 16);
							byte b2 = (byte)(oldPalette2 >> 24);
							var oldBytes = m_oData;
							int oldstride = m_iStride;
							int pos = 0;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format32bppArgb, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								pos = 0;
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								for (int j = 0; j < oldstride; j++)
								{
									byte curByte = oldBytes[j + startRead];
									for (int bit = 0; pos < m_iWidth && bit < 8; bit++, pos++)
									{
										if ((curByte & 128) == 0)
										{
											m_oData[startWrite++] = a1;
											m_oData[startWrite++] = r1;
											m_oData[startWrite++] = g1;
											m_oData[startWrite++] = b1;
										}
										else
										{
											m_oData[startWrite++] = a2;
											m_oData[startWrite++] = r2;
											m_oData[startWrite++] = g2;
											m_oData[startWrite++] = b2;
										}
										curByte <<= 1;
									}
								}
							}
							return true;

						case PDFPixelFormat.Format8bppIndexed:
							int[] oldPalette = m_oPaletteEntries;
							oldBytes = m_oData;
							oldstride = m_iStride;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format32bppArgb, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								for (int j = 0; j < m_iWidth; j++)
								{
									// All four bytes of the entry, least significant first, become
									// the pixel.
									int sourceWord = oldPalette[oldBytes[j + startRead]];
									m_oData[startWrite++] = (byte)sourceWord;
									sourceWord >>= 8;
									m_oData[startWrite++] = (byte)sourceWord;
									sourceWord >>= 8;
									m_oData[startWrite++] = (byte)sourceWord;
									sourceWord >>= 8;
									m_oData[startWrite++] = (byte)sourceWord;
								}
							}
							return true;

						case PDFPixelFormat.Format24bppRgb:
							oldBytes = m_oData;
							oldstride = m_iStride;
							SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format32bppArgb, false);
							for (int i = m_iHeight - 1; i >= 0; i--)
							{
								int startRead = i * oldstride;
								int startWrite = i * m_iStride;
								for (int j = 0; j < m_iWidth; j++)
								{
									int sourcePos = j * 3 + startRead;
									m_oData[startWrite++] = oldBytes[sourcePos++];
									m_oData[startWrite++] = oldBytes[sourcePos++];
									m_oData[startWrite++] = oldBytes[sourcePos];
									// The added fourth byte is 255 for every pixel.
									m_oData[startWrite++] = 255;
								}
							}

							return true;
					}
					break;
			}

			// Reached for any target or current format with no branch; the message names the
			// requested format.
			throw new ArgumentException("DrawImageTiny cannot lock bits on PixelFormat: " + pPDFPixelFormat.ToString());
		}
		#endregion //IRenderableBitmap

		#region IRenderableRaster
		/// <summary>
		/// DrawPoints and the methods after it pass their work straight to m_oPosition.
		/// </summary>
		public BBPointF[] DrawPoints
		{
			get { return m_oPosition.DrawPoints; }
			set { m_oPosition.ResetPoints(value); }
		}

		public void TransformPoints(float[] pMatrixElements)
		{
			m_oPosition.TransformPoints(pMatrixElements);
		}

		/// <summary>
		/// Restore default points.
		/// </summary>
		public void ResetPoints()
		{
			m_oPosition.ResetPoints();
		}

		public void ResetPoints(BBPointF[] pNewPoints)
		{
			m_oPosition.ResetPoints(pNewPoints);
		}

		public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
		{
			return m_oPosition.GetPath(pPDFGraphics);
		}

		/// <summary>
		/// Determines whether or not this DrawImage is an Image Mask, with a Color Mask. (SColorMask)
		/// </summary>
		public bool IsImageMaskColor
		{
			// True only while the flags hold ColorMask; InitalizeImageMask sets that value and
			// ColorMaskHasBeenApplied moves it on to Simple.
			get { return m_eTransparencyFlags == MaskType.ColorMask; }
		}

		/// <summary>
		/// Some of Images have a 4th channel Alpha mask for Format32BitsPerPixel formats.  The image
		/// is cached with the alpha in the 4th channel.  This method creates a copy of the image
		/// with just the alpha layer.  Useful for SMasks (see PDF specs section 11.6.5.3)
		/// </summary>
		public DrawImageTiny GetSMask()
		{
			// Only 32bpp images carry a fourth byte to copy, and an image flagged None has no
			// mask, so both cases return null.
			if (m_ePDFPixelFormat != PDFPixelFormat.Format32bppArgb)
				return null;

			if (m_eTransparencyFlags == MaskType.None)
				return null;

			// The result is an 8bpp image with a grey palette, so each copied byte reads as a grey
			// level.
			DrawImageTiny retImage = new DrawImageTiny(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed);
			retImage.BuildGreyScalePalette();

			byte[] smaskBytes = retImage.m_oData;
			int smaskStride = retImage.Stride;
			for (int y = m_iHeight - 1; y >= 0; y--)
			{
				int wsMask = y * smaskStride;
				// Reading starts at byte 3 of the row, so stepping x by 4 picks the fourth byte of
				// every pixel in turn.
				int rRead = y * m_iStride + 3;
				for (int x = 0; x < m_iStride; x += 4)
					smaskBytes[wsMask++] = m_oData[x + rRead];
			}

			return retImage;
		}

		/// <summary>
		/// Builds a new 32bpp image as large as the larger of this image and sMaskImage in each
		/// dimension. Colour comes from this image's rows and alpha from the mask's rows, both read
		/// as 24bpp through DrawImageRow. The result gets a copy of this image's draw points and is
		/// flagged SMask.
		/// </summary>
		public DrawImageTiny ApplySMask(ILargeImageTracker pTracker, DrawImageTiny sMaskImage, BBColor matteColor)
		{
			var maskHeight = sMaskImage.Height;
			var maskWidth = sMaskImage.Width;
			var height = Height;
			var width = Width;
			var maxHeight = height > maskHeight ? height : maskHeight;
			var maxWidth = width > maskWidth ? width : maskWidth;
			DrawImageTiny retImage = CreateNew(maxWidth, maxHeight, PDFPixelFormat.Format32bppArgb, false);
			var noMaskPixelRow = new DrawImageRow(this, PDFPixelFormat.Format24bppRgb);
			var maskPixelRow = new DrawImageRow(sMaskImage, PDFPixelFormat.Format24bppRgb);
			// wFactor and wFactorMask are source height over output height and scale row indices;
			// hFactor and hFactorMask are source width over output width and scale columns.
			var wFactor = (float)height / maxHeight;
			var hFactor = (float)width / maxWidth;
			var wFactorMask = (float)maskHeight / maxHeight;
			var hFactorMask = (float)maskWidth / maxWidth;
			// The returned bytes are written directly, and each output row starts at Stride *
			// hPos.
			var retBytes = retImage.LockBitsByteArr();
			float wFactor2 = 1, hFactor2 = 1, wFactorMask2 = 1, hFactorMask2 = 1;
			// Only a source smaller than the output is scaled. For example, an image 100 wide by
			// 50 tall with a mask of 200 by 100 gives a 200 by 100 output; the mask factors are 1
			// and the image factors 0.5, so output row 37 reads image row 18. When each source is
			// short in a different dimension, both sets of factors are used.
			if (wFactor == 1 && hFactor == 1)
			{
				wFactorMask2 = wFactorMask;
				hFactorMask2 = hFactorMask;
			}
			else if (wFactorMask == 1 && hFactorMask == 1)
			{
				wFactor2 = wFactor;
				hFactor2 = hFactor;
			}
			else if (height != maskHeight && width != maskWidth)
			{
				wFactor2 = wFactor;
				wFactorMask2 = wFactorMask;
				hFactor2 = hFactor;
				hFactorMask2 = hFactorMask;
			}

			for (int hPos = 0; hPos < maxHeight; hPos++)
			{
				var retPos = retImage.Stride * hPos;
				byte[] noMaskRow = noMaskPixelRow.GetRow((int)(hPos * wFactor2));
				byte[] maskRow = maskPixelRow.GetRow((int)(hPos * wFactorMask2));
				for (int wPos = 0; wPos < maxWidth; wPos++)
				{
					// The scaled source column is multiplied by 3, the byte size of a 24bpp pixel.
					var outCol = (int)(wPos * hFactor2) * 3;
					var outColMask = (int)(wPos * hFactorMask2) * 3;
					// With a white matte, or where alpha is 0, the colour bytes are copied as they
					// are. The zero test also keeps the division below from running with a zero
					// divisor.
					if (matteColor == BBColor.White || maskRow[outColMask] == 0)
					{
						retBytes[retPos++] = noMaskRow[outCol++];
						retBytes[retPos++] = noMaskRow[outCol++];
						retBytes[retPos++] = noMaskRow[outCol];
						// The mask pixel's first byte becomes the fourth byte, the alpha, of the
						// output pixel.
						retBytes[retPos++] = maskRow[outColMask];
					}
					else
					{
						var curAlpha = maskRow[outColMask];
						// This undoes premultiplication against the matte: (c - m) * 255 / a + m, then
						// clamped to 0..255.
						var newPixelR = (((noMaskRow[outCol++] - matteColor.B) * 255) / curAlpha) + matteColor.B;
						var newPixelG = (((noMaskRow[outCol++] - matteColor.G) * 255) / curAlpha) + matteColor.G;
						var newPixelB = (((noMaskRow[outCol] - matteColor.R) * 255) / curAlpha) + matteColor.R;
						// Example: colour 150, matte 100 and alpha 128 give 50 * 255 / 128, about
						// 99, so about 199. Colour 20 with the same matte gives a negative value,
						// which is clamped to 0.
						retBytes[retPos++] = (byte)BBMath.Clamp(newPixelR, 0, 255);
						retBytes[retPos++] = (byte)BBMath.Clamp(newPixelG, 0, 255);
						retBytes[retPos++] = (byte)BBMath.Clamp(newPixelB, 0, 255);
						retBytes[retPos++] = curAlpha;
					}
				}
			}

			// The clone gives the new image its own copy of the points array.
			retImage.m_oPosition.ResetPoints((BBPointF[])DrawPoints.Clone());
			retImage.m_eTransparencyFlags = MaskType.SMask;
			return retImage;
		}
		#endregion //IRenderableRaster

		/// <summary>
		/// Empty here; it is virtual and is called right before each palette change below, so an
		/// override can act on that moment.
		/// </summary>
		internal virtual void ResetAliasPalette() { }

		/// <summary>
		/// Only a two-entry palette becomes a colour mask. Other images are left unchanged, and
		/// pFirstObjDrawn is not stored for them.
		/// </summary>
		public void InitalizeImageMask(bool pFirstObjDrawn)
		{
			if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
			{
				m_eTransparencyFlags = MaskType.ColorMask;
				m_bFirstObjDrawn = pFirstObjDrawn;
			}
		}

		public void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
		{
			int fillCol = pFillColor.ToArgb();
			if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
			{
				// Skipped when the palette already holds the fill colour and 0xFFFFFF, unless
				// printing, which always rewrites it.
				if (((m_oPaletteEntries[0] != fillCol || m_oPaletteEntries[1] != 0xFFFFFF)) || pPrinting)
				{
					ResetAliasPalette();
					m_oPaletteEntries[0] = fillCol;
					// Entry 1 becomes either 0xFFFFFF or BBColor.White.ToArgb(). 0xFFFFFF has a
					// zero top byte and is the same value ApplyMaskColors writes into palette
					// entries it makes transparent. m_bFirstObjDrawn is the value stored by
					// InitalizeImageMask.
					m_oPaletteEntries[1] = (!m_bFirstObjDrawn && (!pPrinting || CheckForValue(1))) ? 0xFFFFFF : BBColor.White.ToArgb();
					// A ColorMask flag is kept; any other state becomes Simple.
					if (m_eTransparencyFlags != MaskType.ColorMask)
						m_eTransparencyFlags = MaskType.Simple;
				}
			}
		}

		public void SetLayerMaskColor()
		{
			if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
			{
				// Entry 0 becomes -1, with every bit set, and entry 1 becomes 0xFFFFFF. Nothing
				// happens if they already hold those values.
				if (m_oPaletteEntries[0] != -1 || m_oPaletteEntries[1] != 0xFFFFFF)
				{
					ResetAliasPalette();
					m_oPaletteEntries[0] = -1;
					m_oPaletteEntries[1] = 0xFFFFFF;
					if (m_eTransparencyFlags != MaskType.ColorMask)
						m_eTransparencyFlags = MaskType.Simple;
				}
			}
		}

		public void InitalizeImageMaskDropColor(BBColor pFillColor, BBColor pTransColor)
		{
			// Writes the two colours straight into the palette and sets the flags to None, so
			// GetSMask returns null afterwards.
			if (m_oPaletteEntries.Length == 2)
			{
				m_oPaletteEntries[0] = pFillColor.ToArgb();
				m_oPaletteEntries[1] = pTransColor.ToArgb();
				m_eTransparencyFlags = MaskType.None;
			}
		}

		public void ColorMaskHasBeenApplied()
		{
			// Moves the flags to Simple, so IsImageMaskColor turns false.
			m_eTransparencyFlags = MaskType.Simple;
		}

		public void ApplyMaskColor(BBColor pTransparentColor)
		{
			// Wraps the single colour in a set so that both entry points share ApplyMaskColors.
			HashSet<int> newSet = new HashSet<int>();
			newSet.Add(pTransparentColor.ToArgb());
			ApplyMaskColors(newSet);
		}

		public void ApplyMaskColors(HashSet<int> pTransparentColors)
		{
			bool transparent = false;
			// 24bpp images match no case and are left unchanged, with their flags as they were.
			switch (m_ePDFPixelFormat)
			{
				case PDFPixelFormat.Format32bppArgb:
				case PDFPixelFormat.Format1bppIndexed:
					// A 1bpp image is first widened to 32bpp, so that each pixel has a fourth byte
					// to clear.
					if (m_ePDFPixelFormat == PDFPixelFormat.Format1bppIndexed)
						ConvertPixelFormat(PDFPixelFormat.Format32bppArgb);
					int foundPos = 0, argb = 0, b;
					for (int i = m_iHeight - 1; i >= 0; i--)
					{
						foundPos = i * m_iStride;
						for (int j = 0; j < m_iWidth; j++)
						{
							argb = foundPos + (j * 4);
							// The pixel's third, second and first bytes go to BuildArgb, and the
							// result is looked up in the set. Colours must therefore be given in
							// the same form BuildArgb produces.
							b = AColorSpace.BuildArgb(m_oData[argb + 2], m_oData[argb + 1], m_oData[argb]);
							if (pTransparentColors.Contains(b))
							{
								// A match zeroes the pixel's fourth byte, its alpha.
								m_oData[argb + 3] = 0;
								transparent = true;
							}
						}
					}
					break;

				case PDFPixelFormat.Format8bppIndexed:
					// For 8bpp only palette entries change: each matching entry becomes 0xFFFFFF,
					// which affects every pixel that uses it.
					for (var i = m_oPaletteEntries.Length - 1; i >= 0; i--)
					{
						if (pTransparentColors.Contains(m_oPaletteEntries[i]))
						{
							m_oPaletteEntries[i] = 0xFFFFFF;
							transparent = true;
						}
					}
					break;
			}

			// The flags change to Simple only when at least one pixel or entry matched; otherwise
			// they stay as they were.
			if (transparent)
				m_eTransparencyFlags = MaskType.Simple;
		}
		#endregion Properties
	}
}
