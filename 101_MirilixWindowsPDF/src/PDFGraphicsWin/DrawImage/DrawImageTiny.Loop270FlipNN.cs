using System;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.PDFGraphics;
using DradeZa.PDFGraphics.Catalogs;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Core.Utilities;
using Mirilix.Windows.Utilities;
using BlendModeEnum = Mirilix.Core.Utilities.Graphics.BlendModeEnum;
using PDFPixelFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	/// <summary>
	/// This class handles down sampling of images in the transform window.  It uses a Replicate/Drop algorithm.
	/// </summary>
	public partial class DrawImageTiny: ADrawImage
	{
		#region Loop270Flip

		/// <summary>
		/// Draws a 1-bit image turned 270 degrees. Each destination row reads one source column and
		/// each destination column reads one source row, so the two scale factors apply to swapped
		/// axes.
		/// </summary>
		protected unsafe void Loop270Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// No smask?! damn u, forcing us to do opacity runtime
			byte fillOpacity = pPDFGraphics.FillOpacity;

			// A soft mask is only fetched when fill opacity is below 255. At full opacity any soft
			// mask is ignored and the mask branch below is never taken.
			byte[] sMask = fillOpacity == 255? null : pPDFGraphics.SMaskData;

			// No smask?! damn u, forcing us to do blend mode runtime
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// precompute Y offset
			int lPos = width - 1 - offsetY;
			// Maps each destination column to the bit offset of its source row, walking source
			// rows from the bottom up. The multiply by m_iStride * 8 turns a row index into a bit
			// index. For example, with m_iStride 4, source row 3 starts at bit 96.
			int[] lookup = new int[width];
			for (int x = 0; x < width; x++)
			{
				// The scaled row is truncated to int before it is multiplied by the stride. Moving
				// the cast would let fractional rows land partway into a row.
				lookup[x] = (int)((lPos--) * yScale) * m_iStride * 8;
			}

			int newpos;
			int pos = 0;
			// Bit 0 selects palette entry 0 and bit 1 selects entry 1, so the palette must hold at
			// least two entries.
			int color1 = m_oPaletteEntries[0], color2 = m_oPaletteEntries[1];
			int tempPos1;
			int* dstPtr;
			byte[] bmpTemp = m_oData;

			// modified ProcessColor2
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && sMask == null && m_eTransparencyFlags == MaskType.Null)
			{
				// Destination rows are filled bottom up while pos counts up. Source column 0 lands
				// on the last destination row, and that supplies the other half of the rotation.
				for (int row = height - 1; row >= 0; row--)
				{
					dstPtr = (int*)bmpData.Scan0 + row * stride;
					newpos = (int)(pos++ * xScale + offsetX);
					// perform horizontal scaling by nearest neighbor
					for (int y = 0; y < width; y++)
					{
						tempPos1 = newpos + lookup[y];
						// Bits are read most significant first. For example, bit index 10 is byte
						// 1, mask 1 << (~10 & 7) = 1 << 5 = 0x20.
						dstPtr[y] = (bmpTemp[tempPos1 >> 3] & (1 << (~tempPos1 & 7))) == 0 ? color1 : color2;
					}
				}
			}
			else
			{
				// The temporary palette already includes the fill opacity and dimming, so the
				// per-pixel calls below only blend.
				int[] blendTable = BuildTempPalette(fillOpacity, pDimValue);
				color1 = blendTable[0];
				color2 = blendTable[1];

				for (int row = height - 1; row >= 0; row--)
				{
					// The soft mask covers the whole background rectangle, so its index uses page
					// coordinates. For example, with a background width of 100 and pBmpRect at
					// (10, 20), row 0 starts at 20 * 100 + 10 = 2010.
					int initialPos = ((pBmpRect.Y + row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

					dstPtr = (int*)bmpData.Scan0 + row * stride;
					newpos = (int)(pos++ * xScale + offsetX);
					// perform horizontal scaling by nearest neighbor
					for (int x = 0; x < width; x++)
					{
						tempPos1 = newpos + lookup[x];
						if (sMask == null)
						{
							// Without a soft mask, only the blend mode is applied against the
							// existing destination pixel.
							dstPtr[x] = APDFGraphics.ProcessColor(
								dstPtr[x],
								(bmpTemp[tempPos1 >> 3] & (1 << (~tempPos1 & 7))) == 0 ? color1 : color2,
								blendMode);
						}
						else
						{
							// shouldn't be hardware smasks yo
							dstPtr[x] = APDFGraphics.ProcessColor(
								dstPtr[x],
								(byte) (sMask != null ? sMask[initialPos + x] : 255),
								((bmpTemp[tempPos1 >> 3] & (1 << (~tempPos1 & 7))) == 0 ? color1 : color2),
								blendMode,
								-1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Mask variant of the 1-bit loop. The palette colours go through ProcessMask, with no
		/// opacity, blend mode or dimming.
		/// </summary>
		protected unsafe void Loop270Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// precompute Y offset
			int lPos = width - 1 - offsetY;
			int[] lookup = new int[width];
			for (int x = 0; x < width; x++)
			{
				lookup[x] = (int)((lPos--) * yScale) * m_iStride * 8;
			}

			int newpos;
			int pos = 0;
			int color1 = m_oPaletteEntries[0], color2 = m_oPaletteEntries[1];
			int* dstPtr;
			byte[] bmpTemp = m_oData;

			for (int row = height - 1; row >= 0; row--)
			{
				dstPtr = (int*)bmpData.Scan0 + row * stride;
				newpos = (int)(pos++ * xScale + offsetX);
				// perform horizontal scaling by nearest neighbor
				for (int x = 0; x < width; x++)
				{
					int tempPos1 = newpos + lookup[x];
					dstPtr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessMask(dstPtr[x],
						(bmpTemp[tempPos1 >> 3] & (1 << (~tempPos1 & 7))) == 0 ? color1 : color2
						);
				}
			}
		}

		/// <summary>
		/// 8-bit indexed variant. Each source byte indexes the palette, and the lookup holds byte
		/// offsets rather than bit offsets.
		/// </summary>
		protected unsafe void Loop270Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;

			byte[] sMask = fillOpacity == 255 ? null : pPDFGraphics.SMaskData;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// precompute Y offset
			int lPos = width - 1 - offsetY;
			int[] lookup = new int[width];
			for (int x = 0; x < width; x++)
			{
				// No multiply by 8 here, because one pixel is one byte.
				lookup[x] = (int)((lPos--) * yScale) * m_iStride;
			}

			int newpos;
			int pos = 0; ;
			int* dstPtr;
			byte[] bmpTemp = m_oData;

			
			// Fast path: every pixel is written straight from the palette without reading the
			// destination. It is taken only when nothing could change the colour.
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && sMask == null && m_eTransparencyFlags == MaskType.Null)
			{
				for (int row = height - 1; row >= 0; row--)
				{
					dstPtr = (int*)bmpData.Scan0 + row * stride;
					newpos = (int)(pos++ * xScale + offsetX);
					// perform horizontal scaling by nearest neighbor
					for (int x = 0; x < width; x++)
					{
						// The byte value is used as a palette index with no range check, so the
						// palette must cover every value present in the data.
						dstPtr[x] = m_oPaletteEntries[bmpTemp[newpos + lookup[x]]];
					}
				}

			}
			else
			{
				// The blend table stands in for m_oPaletteEntries and carries the opacity and
				// dimming.
				int[] blendTable = BuildTempPalette(fillOpacity, pDimValue);

				for (int row = height - 1; row >= 0; row--)
				{
					int initialPos = ((pBmpRect.Y + row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

					dstPtr = (int*)bmpData.Scan0 + row * stride;
					newpos = (int)(pos++ * xScale + offsetX);
					
					if (sMask == null)
					{
						for (int x = 0; x < width; x++)
						{
							dstPtr[x] = APDFGraphics.ProcessColor(
								dstPtr[x],
								blendTable[bmpTemp[newpos + lookup[x]]],
								blendMode);
						}
					}
					else
					{
						for (int x = 0; x < width; x++)
						{
							dstPtr[x] = APDFGraphics.ProcessColor(
								dstPtr[x],
								(byte) (sMask != null ? sMask[initialPos + x] : 255),
								blendTable[bmpTemp[newpos + lookup[x]]],
								blendMode,
								-1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Mask variant of the 8-bit loop: a palette lookup, then ProcessMask.
		/// </summary>
		protected unsafe void Loop270Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// precompute Y offset
			int lPos = width - 1 - offsetY;
			int[] lookup = new int[width];
			for (int x = 0; x < width; x++)
			{
				lookup[x] = (int)((lPos--) * yScale) * m_iStride;
			}

			int newpos;
			int pos = 0; ;
			int* dstPtr;
			byte[] bmpTemp = m_oData;

			for (int row = height - 1; row >= 0; row--)
			{
				dstPtr = (int*)bmpData.Scan0 + row * stride;
				newpos = (int)(pos++ * xScale + offsetX);
				// perform horizontal scaling by nearest neighbor
				for (int x = 0; x < width; x++)
				{
					dstPtr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessMask(dstPtr[x], m_oPaletteEntries[bmpTemp[newpos + lookup[x]]]);
				}
			}
		}

		/// <summary>
		/// 24-bit BGR variant. The source offset is the pixel index times 3, and lookup already
		/// holds whole-row byte offsets.
		/// </summary>
		protected unsafe void Loop270Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// No smask?! damn u
			int fillOpacity = pPDFGraphics.FillOpacity;

			byte[] sMask = fillOpacity == 255 ? null : pPDFGraphics.SMaskData;

			// No smask?! damn u
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// precompute Y offset
			int lPos = width - 1 - offsetY;
			int[] lookup = new int[width];
			for (int x = 0; x < width; x++)
			{
				lookup[x] = (int)((lPos--) * yScale) * m_iStride;
			}

			int newpos;
			int pos = 0; ;
			int* dstPtr;
			byte[] bmpTemp = m_oData;

			// This fast path does not check m_eTransparencyFlags, unlike the 1-bit and 8-bit
			// loops. Every pixel is written opaque.
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && sMask == null)
			{
				for (int row = height - 1; row >= 0; row--)
				{
					dstPtr = (int*)bmpData.Scan0 + row * stride;

					// Only the column part is multiplied by 3. lookup[x] is already a byte offset
					// and must not be scaled again.
					newpos = (int)(pos++ * xScale + offsetX) * 3;
					// perform horizontal scaling by nearest neighbor
					for (int x = 0; x < width; x++)
					{
						// Packs B, G, R into 0xAARRGGBB with alpha forced to 0xFF. The uint cast
						// keeps the high bit from overflowing a checked int.
						dstPtr[x] =
							(int)unchecked((uint)(0xFF000000
							| ((bmpTemp[newpos + lookup[x] + 2] << 8
								| bmpTemp[newpos + lookup[x] + 1]) << 8
							| bmpTemp[newpos + lookup[x]])));
					}
				}
			}
			else
			{
				// With no dimming and no soft mask, only the opacity and blend mode matter, so the
				// mask-aware overload is skipped.
				if (pDimValue == -1 && sMask == null)
				{
					// rip out shift
					fillOpacity = (fillOpacity << 24);
					for (int row = height - 1; row >= 0; row--)
					{
						dstPtr = (int*)bmpData.Scan0 + row * stride;
						newpos = (int)(pos++ * xScale + offsetX) * 3;
						// perform horizontal scaling by nearest neighbor
						for (int x = 0; x < width; x++)
						{
							dstPtr[x] = APDFGraphics.ProcessColor(
								dstPtr[x],
								fillOpacity
								| ((bmpTemp[newpos + lookup[x] + 2] << 8
								| bmpTemp[newpos + lookup[x] + 1]) << 8
								| bmpTemp[newpos + lookup[x]]), blendMode);
						}
					}
				}
				else
				{
					// Same alpha placement as above. Here the soft-mask value and pDimValue are
					// passed per pixel as well.
					fillOpacity = (fillOpacity << 24);

					for (int row = height - 1; row >= 0; row--)
					{
						int initialPos = ((pBmpRect.Y + row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

						dstPtr = (int*)bmpData.Scan0 + row * stride;
						newpos = (int)(pos++ * xScale + offsetX) * 3;
						// perform horizontal scaling by nearest neighbor
						for (int x = 0; x < width; x++)
						{
							dstPtr[x] =
								APDFGraphics.ProcessColor(
								dstPtr[x],
								(byte) (sMask != null ? sMask[initialPos + x] : 255),		
								fillOpacity
								| ((bmpTemp[newpos + lookup[x] + 2] << 8
								| bmpTemp[newpos + lookup[x] + 1]) << 8
								| bmpTemp[newpos + lookup[x]]),
							blendMode, pDimValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// 32-bit variant with per-pixel alpha in byte 3. The source offset is the pixel index
		/// times 4.
		/// </summary>
		protected unsafe void Loop270Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// No smask?! damn u
			int fillOpacity = pPDFGraphics.FillOpacity;


			byte[] sMask = fillOpacity == 255? null : pPDFGraphics.SMaskData;

			// No smask?! damn u
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// precompute Y offset
			int lPos = width - 1 - offsetY;
			int[] lookup = new int[width];
			for (int x = 0; x < width; x++)
			{
				lookup[x] = (int)((lPos--) * yScale) * m_iStride;
			}

			int newpos;
			int pos = 0;
			int* dstPtr;
			int tempPos1;
			byte[] bmpTemp = m_oData;

			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && sMask == null)
			{
				for (int row = height - 1; row >= 0; row--)
				{
					dstPtr = (int*)bmpData.Scan0 + row * stride;
					newpos = (int)(pos++ * xScale + offsetX) * 4;
					// perform horizontal scaling by nearest neighbor
					for (int x = 0; x < width; x++)
					{
						tempPos1 = newpos + lookup[x];
						// Opaque source pixels are written directly. Only partly transparent ones
						// read the destination for blending.
						if (bmpTemp[tempPos1 + 3] == 255)
						{
							dstPtr[x] =
								(int)unchecked((uint)(0xFF000000 |
									((bmpTemp[tempPos1 + 2] << 8 |
										bmpTemp[tempPos1 + 1]) << 8
									| bmpTemp[tempPos1])));


						}
						else
						{
							dstPtr[x] = APDFGraphics.ProcessColor(dstPtr[x],
								((((
								bmpTemp[tempPos1 + 3] << 8 |
								bmpTemp[tempPos1 + 2]) << 8 |
								bmpTemp[tempPos1 + 1]) << 8) |
								bmpTemp[tempPos1]), blendMode);
						}
					}
				}
			}
			else
			{
				if (pDimValue == -1 && sMask == null)
				{
					// Opacity is shifted by 16, not 24, so that multiplying by an 8-bit source
					// alpha puts the product's high byte in bits 24 to 31. For example, alpha 255
					// times opacity 128 gives 0x7F8000, and the mask keeps 0x7F000000.
					fillOpacity = fillOpacity << 16;
					for (int row = height - 1; row >= 0; row--)
					{
						dstPtr = (int*)bmpData.Scan0 + row * stride;
						newpos = (int)(pos++ * xScale + offsetX) * 4;
						// perform horizontal scaling by nearest neighbor
						for (int x = 0; x < width; x++)
						{
							tempPos1 = newpos + lookup[x];
							// 16711680 is 255 << 16, meaning full fill opacity. In that case the
							// source alpha is used unchanged.
							if (fillOpacity == 16711680)
							{
								dstPtr[x] = APDFGraphics.ProcessColor(dstPtr[x],
									((((
									bmpTemp[tempPos1 + 3] << 8 |
									bmpTemp[tempPos1 + 2]) << 8 |
									bmpTemp[tempPos1 + 1]) << 8) |
									bmpTemp[tempPos1]), blendMode);
							}
							else
							{
								if (bmpTemp[tempPos1 + 3] == 255)
								{
									// With opaque source alpha, the combined alpha is just the
									// fill opacity. Shifting it left by 8 moves it from bit 16 to
									// bit 24.
									dstPtr[x] =
										APDFGraphics.ProcessColor(dstPtr[x],

										fillOpacity << 8 |
										(((
										bmpTemp[tempPos1 + 2] << 8 |
										bmpTemp[tempPos1 + 1]) << 8) |
										bmpTemp[tempPos1]), blendMode);
								}
								else
								{
									dstPtr[x] =
										APDFGraphics.ProcessColor(dstPtr[x],
										(int)unchecked((uint)((unchecked((bmpTemp[tempPos1 + 3] * fillOpacity) & 0xFF000000)) |
										(((bmpTemp[tempPos1 + 2] << 8 |
										bmpTemp[tempPos1 + 1]) << 8) |
										bmpTemp[tempPos1]))), blendMode);
								}
							}
						}
					}
				}
				else
				{
					// we need to search for alpha, do smask combining

					if (fillOpacity == 255 && sMask == null)
					{
						// Only dimming is active here, so soft-mask coverage is passed as 255 and
						// the source alpha is kept as it is.
						for (int row = height - 1; row >= 0; row--)
						{
							dstPtr = (int*)bmpData.Scan0 + row * stride;
							newpos = (int)(pos++ * xScale + offsetX) * 4;
							// perform horizontal scaling by nearest neighbor
							for (int x = 0; x < width; x++)
							{
								tempPos1 = newpos + lookup[x];
								dstPtr[x] = APDFGraphics.ProcessColor(dstPtr[x],
									(byte) 255,
									((((
									bmpTemp[tempPos1 + 3] << 8 |
									bmpTemp[tempPos1 + 2]) << 8 |
									bmpTemp[tempPos1 + 1]) << 8) |
									bmpTemp[tempPos1]), blendMode, pDimValue);
							}
						}
					}
					else
					{
						// The same alpha-times-opacity scheme as the branch above, now combined
						// with soft mask and dimming.
						fillOpacity = fillOpacity << 16;

						for (int row = height - 1; row >= 0; row--)
						{
							int initialPos = ((pBmpRect.Y + row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
							dstPtr = (int*)bmpData.Scan0 + row * stride;
							newpos = (int)(pos++ * xScale + offsetX) * 4;
							// perform horizontal scaling by nearest neighbor
							for (int x = 0; x < width; x++)
							{
								tempPos1 = newpos + lookup[x];
								dstPtr[x] = APDFGraphics.ProcessColor(dstPtr[x],
									(byte) (sMask != null ? sMask[initialPos + x] : 255),		
									(int)unchecked((uint)((unchecked((bmpTemp[tempPos1 + 3] * fillOpacity) & 0xFF000000)) |
									(((bmpTemp[tempPos1 + 2] << 8 |
									bmpTemp[tempPos1 + 1]) << 8) |
									bmpTemp[tempPos1]))), blendMode, pDimValue);
							}
						}
					}
				}
			}
		}

		#endregion // Loop270Flip

		#region Search For Transparency

		/// <summary>
		/// Cheap dirty method for checking if the data contains any transparent regions. Only ever used
		/// to avoid costly improcessmask result stuff for areas that obviously do not contain any
		/// transparency
		/// </summary>
		/// <returns>True if the image data has any transparency, false if it doesn't.</returns>
		public override bool CheckImageMaskForTransparency()
		{
			// transparency search is expensive, stop-gap so it does not impact performance as much
			if (m_iWidth * m_iHeight > 1024)
				return true;

			// For images with more than 1024 pixels, transparency is always assumed, so no scan
			// cost is paid.
			switch (m_ePDFPixelFormat)
			{
				case PDFPixelFormat.Mask:
					// Every byte of m_oData is scanned, including stride padding, so nonzero
					// padding counts as transparency.
					foreach (byte data in m_oData)
						// find nonzero, if we aren't 255, we know it *has* to have an alpha value somewhere
						if (data != 0)
							return true;
					return false;
				// this search does not happen for the other formats
				default:
					return true;

			}
		}

		#endregion

		/// <summary>
		/// An exact-match test. On success pColor holds the single colour. On failure pColor stays
		/// white and must not be used.
		/// </summary>
		public override bool IsSolidColor(out BBColor pColor)
		{
			pColor = BBColor.White;

			// and lets fruit ninja our way through look for individual pixel colors
			int iWidth = m_iWidth, iHeight = m_iHeight;

			int componentIndex = 0, pixelIndex = 0, row, col;
			// invalidate color if we've found no match
			switch (m_ePDFPixelFormat)
			{
				case PDFPixelFormat.Mask:
				{
					// Bytes per row of 1-bit data, rounded up. For example, a width of 13 gives 2
					// bytes, with 5 bits used in the last byte.
					int rowsize = iWidth / 8 + ((iWidth & 7) == 0 ? 0 : 1);
					int bits = iWidth & 7;
					// A 1-bit image can only be solid if its first byte is all zeros or all ones.
					// Any mixed first byte returns false at once.
					byte firstComponentArr = m_oData[0];
					switch (firstComponentArr)
					{
						case 0:
						case 255:
							// pre-search
							byte testBitData = 0;
							int lastComponent = rowsize - 1;
							// create the test pattern if left with fragment bit stream
							if (bits > 0)
							{
								switch (firstComponentArr)
								{
									case 0:
										// Selects the used high bits of the last byte. For
										// example, bits = 5 gives 255 - 7 = 0xF8. The padding bits
										// are ignored.
										testBitData = (byte) (255 - ((1 << (8 - bits)) - 1));
										break;
									case 255:
										// The complementary padding mask. For example, bits = 5
										// gives 0x07, so OR-ing it onto the byte must reach 255 if
										// all used bits are set.
										testBitData = (byte) ((1 << (8 - bits)) - 1);
										break;
								}
							}
							// need to search line by line
							for (row = iHeight - 1; row >= 0; row--)
							{
								// Rows are addressed by m_iStride, so row padding is skipped
								// rather than compared.
								pixelIndex = row * m_iStride;
								for (col = 0; col < rowsize; col++)
								{
									// are we done?
									byte component = m_oData[col + pixelIndex];
									// we have fragment bits at the end of each row, HANDLE AS SPECIAL CASE
									if (col == lastComponent && bits > 0)
									{
										switch (firstComponentArr)
										{
											case 0:
												if ((component & testBitData) != 0)
													return false;
												break;
											case 255:
												if ((component | testBitData) != 255)
													return false;
												break;
										}
									}
									else if (component != firstComponentArr)
										return false;
								}
							}
							// if we've made it through the entire bit stream and the first byte was of all similar bits
							pColor =
								BBColor.FromArgb(m_oPaletteEntries[firstComponentArr & 1]);
							return true;
						default:
							return false;
					}
				}
				case PDFPixelFormat.Index:
				{
					byte firstComponentArr = m_oData[0];
					for (row = iHeight - 1; row >= 0; row--)
					{
						pixelIndex = row * m_iStride;
						for (col = 0; col < iWidth; col++)
						{
							if (firstComponentArr != m_oData[col + pixelIndex])
								return false;
						}
					}
					pColor = BBColor.FromArgb(m_oPaletteEntries[(int)firstComponentArr]);
					return true;
				}
				// Bytes are compared in stored order 0, 1, 2. The names only label positions.
				case PDFPixelFormat.BGR24:
				{
					byte firstBlue = m_oData[2], firstGreen = m_oData[1], firstRed = m_oData[0];
					for (row = iHeight - 1; row >= 0; row--)
					{
						pixelIndex = row * m_iStride;
						for (col = 0; col < iWidth; col++)
						{
							componentIndex = pixelIndex + (col * 3);
							if (firstRed != m_oData[componentIndex] ||
							    firstGreen != m_oData[componentIndex + 1] ||
							    firstBlue != m_oData[componentIndex + 2])
								return false;
						}
					}
					// The same three bytes are passed to FromArgb in the order 2, 1, 0.
					pColor = BBColor.FromArgb(firstBlue, firstGreen, firstRed);
					return true;
				}
				case PDFPixelFormat.ARGB:
				{
					// case: 4 component no alpha channel
					// if all 4 bytes stay the same
					// move along to the next 4
					// if all of them stay the same
					// call it a day
					if (m_oData[3] != 255)
						return false;
					byte firstBlue = m_oData[2], firstGreen = m_oData[1], firstRed = m_oData[0];
					for (row = iHeight - 1; row >= 0; row--)
					{
						pixelIndex = row * m_iStride;
						for (col = 0; col < iWidth; col++)
						{
							componentIndex = pixelIndex + (col * 4);
							if (firstRed != m_oData[componentIndex] ||
							    firstGreen != m_oData[componentIndex + 1] ||
							    firstBlue != m_oData[componentIndex + 2] ||
							    m_oData[componentIndex + 3] != 255)
								return false;
						}
					}
					pColor = BBColor.FromArgb(firstBlue, firstGreen, firstRed);
					return true;
				}
				default:
					// do nothing case
					return false;
			}
		}

		/// <summary>
		/// Tolerant version: each BGR24 or ARGB channel may differ from the first pixel by up to
		/// pColorPlay. Mask and Index images still need an exact match.
		/// </summary>
		public override bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit)
		{
			// this is an educated guess
			pColor = BBColor.White;

			int iWidth = m_iWidth, iHeight = m_iHeight;

			// safety check: if we have one line then we have some problems
			// if the images are too small, abort, could cause memory problems
			if (pSizeLimit)
			{
				// When pSizeLimit is set, images under 8 pixels on either side are never reported
				// solid.
				if (iWidth < 8 || iHeight < 8)
					return false;
			}

			int componentIndex, pixelIndex, row, col;
			// invalidate color if we've found no match
			switch (m_ePDFPixelFormat)
			{
				default:
					return false;
				case PDFPixelFormat.Mask:
				{
					int rowsize = iWidth / 8 + ((iWidth & 7) == 0 ? 0 : 1);
					int bits = iWidth & 7;
					byte firstComponentArr = m_oData[0];
					switch (firstComponentArr)
					{
						case 0:
						case 255:
							// pre-search
							int lastComponent = rowsize - 1;
							byte testBitData = 0;
							// create the test pattern if left with fragment bit stream
							if (bits > 0)
							{
								switch (firstComponentArr)
								{
									case 0:
										testBitData = (byte) (255 - ((1 << (8 - bits)) - 1));
										break;
									case 255:
										testBitData = (byte) ((1 << (8 - bits)) - 1);
										break;
								}
							}
							// need to search line by line
							for (row = iHeight - 1; row >= 0; row--)
							{
								pixelIndex = row * m_iStride;
								for (col = 0; col < rowsize; col++)
								{
									// are we done?
									byte component = m_oData[col + pixelIndex];
									// we have fragment bits at the end of each row, HANDLE AS SPECIAL CASE
									if (col == lastComponent && bits > 0)
									{
										switch (firstComponentArr)
										{
											case 0:
												if ((component & testBitData) != 0)
													return false;
												break;
											case 255:
												if ((component | testBitData) != 255)
													return false;
												break;
										}
									}
									else if (component != firstComponentArr)
										return false;
								}
							}
							// if we've made it through the entire bit stream and the first byte was of all similar bits
							pColor =
								BBColor.FromArgb(m_oPaletteEntries[firstComponentArr & 1]);
							return true;
						default:
							return false;
					}
				}
				case PDFPixelFormat.Index:
				{
					byte firstComponentArr = m_oData[0];
					for (row = iHeight - 1; row >= 0; row--)
					{
						pixelIndex = row * m_iStride;
						for (col = 0; col < iWidth; col++)
						{
							if (firstComponentArr != m_oData[col + pixelIndex])
								return false;
						}
					}
					pColor = BBColor.FromArgb(m_oPaletteEntries[(int)firstComponentArr]);
					return true;
				}
				case PDFPixelFormat.BGR24:
				{
					byte firstBlue = m_oData[2], firstGreen = m_oData[1], firstRed = m_oData[0];
					for (row = iHeight - 1; row >= 0; row--)
					{
						pixelIndex = row * m_iStride;
						for (col = 0; col < iWidth; col++)
						{
							componentIndex = pixelIndex + (col * 3);
							if ((Math.Abs(firstRed - m_oData[componentIndex]) > pColorPlay) ||
							    Math.Abs(firstGreen - m_oData[componentIndex + 1]) > pColorPlay ||
							    Math.Abs(firstBlue - m_oData[componentIndex + 2]) > pColorPlay)
								return false;
						}
					}
					pColor = BBColor.FromArgb(firstBlue, firstGreen, firstRed);
					return true;
				}
				// Alpha is not checked in this overload, so ARGB pixels of any transparency can
				// count as solid.
				case PDFPixelFormat.ARGB:
				{
					// case: 4 component no alpha channel
					// if all 4 bytes stay the same
					// move along to the next 4
					// if all of them stay the same
					// call it a day

					// i know it says alpha, but skip this for now

					byte firstBlue = m_oData[2], firstGreen = m_oData[1], firstRed = m_oData[0];
					for (row = iHeight - 1; row >= 0; row--)
					{
						pixelIndex = row * m_iStride;
						for (col = 0; col < iWidth; col++)
						{
							componentIndex = pixelIndex + (col * 4);
							if ((Math.Abs(firstRed - m_oData[componentIndex]) > pColorPlay) ||
							    Math.Abs(firstGreen - m_oData[componentIndex + 1]) > pColorPlay ||
							    Math.Abs(firstBlue - m_oData[componentIndex + 2]) > pColorPlay)
								return false;
						}
					}
					pColor = BBColor.FromArgb(firstBlue, firstGreen, firstRed);
					return true;
				}
			}
		}

		/// <summary>
		/// Returns true on the first pixel equal to pColor. For Mask format, the meaning is
		/// reversed as described below.
		/// </summary>
		private bool ContainsColor(int pColor)
		{
			int colorOffset = 0;
			switch (m_ePDFPixelFormat)
			{
				case PDFPixelFormat.Mask:
					// this is a bitmask yo
					int rowsize = m_iWidth/8 + ((m_iWidth & 7) == 0 ? 0 : 1);
					int bits = m_iWidth & 7;

					// flip the color since we're matching the opposite end...ugh
					if (pColor == 0) pColor = 255; else pColor = 0;
				{
					byte testBitData = 0;
					// Generate a mask to test against the last byte
					if (bits > 0)
						switch (pColor)
						{
							case 0:
								testBitData = (byte) (255 - ((1 << (8 - bits)) - 1));
								break;
							case 255:
								testBitData = (byte) ((1 << (8 - bits)) - 1);
								break;
							default:
								break;
						}
					for (int row = 0; row < m_iHeight; row++)
					{
						colorOffset = row*m_iStride;
						for (int col = 0; col < rowsize; col++)
						{
							if (col == (rowsize - 1) && bits > 0)
							{
								switch (pColor)
								{
									case 0:
										if ((m_oData[col + colorOffset] & testBitData) != 0)
											return true;
										break;
									case 255:
										if ((m_oData[col + colorOffset] | testBitData) != 255)
											return true;
										break;
									default:
										break;
								}
							}
							else if (m_oData[col + colorOffset] != pColor)
							{
								return true;
							}
						}
					}
				}
					break;
				case PDFPixelFormat.Index:
				{
					for (int row = 0; row < m_iHeight; row++)
					{
						colorOffset = row*m_iStride;
						// This loop runs to m_iWidth rather than m_iStride, so padding bytes in
						// each row are not compared.
						for (int col = 0; col < m_iWidth; col++)
						{
							if (m_oData[colorOffset + col] == pColor)
								return true;
						}
					}
				}
					break;
				case PDFPixelFormat.BGR24:
				{
					for (int row = 0; row < m_iHeight; row++)
					{
						colorOffset = row*m_iStride;
						for (int col = 0; col < m_iWidth; col++)
						{
							// Packs stored bytes 2, 1, 0 into 0x00RRGGBB order. pColor must carry
							// zero in its top byte to match.
							if (((m_oData[colorOffset + (col*3) + 2] << 8 | m_oData[colorOffset + (col*3) + 1]) << 8 |
								 m_oData[colorOffset + (col*3)]) == pColor)
								return true;
						}
					}
				}
					break;
				case PDFPixelFormat.ARGB:
				{
					for (int row = 0; row < m_iHeight; row++)
					{
						colorOffset = row*m_iStride;
						for (int col = 0; col < m_iWidth; col++)
						{
							// All four bytes are packed, alpha included, so pColor must match the
							// alpha as well.
							if ((((m_oData[colorOffset + (col*4) + 3] << 8 |
								   m_oData[colorOffset + (col*4) + 2]) << 8 |
								  m_oData[colorOffset + (col*4) + 1]) << 8 |
								 m_oData[colorOffset + (col*4)]) == pColor)
								return true;
						}
					}
				}
					break;
			}
			return false;
		}
	}
}
