/*
 * Renders a source image held in m_oData, whose rows are m_iStride bytes apart, into a locked
 * 32-bit destination bitmap using nearest-neighbour sampling with the axes swapped. Each
 * destination row reads one source column, chosen by row * xScale + offsetX, and each destination
 * column reads one source row, taken from an offset table built once per call. The Loop90 methods
 * walk the source rows downward from (width - 1) - offsetY, and the Loop90Flip methods walk them
 * upward from offsetY. The colour variants read fill opacity, blend mode and soft mask from the
 * APDFGraphics object. They store pixels directly when the drawing is opaque, Normal-blended,
 * undimmed and unmasked, and otherwise route each pixel through APDFGraphics.ProcessColor; the two
 * Mask variants always go through APDFGraphics.ProcessMask.
 */
#region usings
using System.Drawing;
using System.Drawing.Imaging;
using System;

using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using Graphics = System.Drawing.Graphics;
#endregion

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageTiny: ADrawImage
	{
		#region methods
		/// <summary>
		/// Draws 3-byte source pixels with the source rows reversed. Each destination int is built
		/// as (byte2 &lt;&lt; 16) | (byte1 &lt;&lt; 8) | byte0, with the alpha byte set to 0xFF on
		/// the direct path and to the fill opacity on the other paths. The loops differ only in how
		/// much of opacity, blend, mask and dim reaches ProcessColor.
		/// </summary>
		protected unsafe void Loop90_24Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData bmpData, 
			Int32 stride,  
			Int32 pDimValue, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Int32 opacity = pPDFGraphics.FillOpacity;
			// When the image's own transparency flag is SMask, the graphics state's soft mask is
			// ignored. Otherwise SMaskData may still be null, which every branch below treats as
			// no mask.
			Byte[] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			BlendModeEnum blend = pPDFGraphics.BlendMode;
			// Worked example: with width 4, offsetY 0 and yScale 0.5, iRY runs 3, 2, 1, 0. The
			// truncated rows are then 1, 1, 0, 0, so destination columns 0 and 1 both sample
			// source row 1.
			Int32 iRY = (width - 1) - offsetY;
			// Source row offsets depend only on the destination column, so they are computed once
			// here instead of being multiplied again for every destination row.
			Int32[] iyValues = new Int32[width];
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = (Int32)(iRY-- * yScale) * m_iStride;
			{
				Byte[] srcBits = m_oData;
				Int32 srcY, ysrc, xDest;

				//completely opaque and normal blend mode, seperate cases so the transparency check can be removed from the loop
				if (opacity == 255 && blend == BlendModeEnum.Normal && pDimValue == -1 && mask == null)
				{
					//copy the image
					for (srcY = (height - 1); srcY >= 0; srcY--)
					{
						// The row address uses the destination stride parameter, not m_iStride.
						// The stores through this pointer are unchecked, so width and height must
						// fit inside the locked bitmap.
						int* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
						// This converts the sampled source column to a byte offset. For example,
						// srcY 10, xScale 0.5 and offsetX 2 give column 7 and byte offset 21.
						// Reads from srcBits are array accesses, so an offset past the end throws
						// IndexOutOfRangeException.
						ysrc = ((Int32)(srcY * xScale + offsetX)) * 3;
						//do nearest neighbor
						for (xDest = 0; xDest < width; xDest++)
							paintBits[xDest] = unchecked((0xFF << 24) | ((((srcBits[ysrc + iyValues[xDest] + 2] << 8) | srcBits[ysrc + iyValues[xDest] + 1]) << 8) | srcBits[ysrc + iyValues[xDest]]));
					}
				}
				else
				{
					// This branch is reached when only opacity or blend differ from the direct
					// case, so no mask byte or dim value is passed.
					if (pDimValue == -1 && mask == null)
					{
						// Moves the opacity into the alpha byte, so 128 becomes 0x80000000 before
						// it is ORed with the colour bytes.
						opacity <<= 24;
						for (srcY = (height - 1); srcY >= 0; srcY--)
						{
							int* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
							ysrc = ((Int32)(srcY * xScale + offsetX)) * 3;
							//do nearest neighbor
							for (xDest = 0; xDest < width; xDest++)
								paintBits[xDest] = APDFGraphics.ProcessColor(paintBits[xDest], opacity |
									(((((srcBits[ysrc + iyValues[xDest] + 2] << 8) | srcBits[ysrc + iyValues[xDest] + 1]) << 8) | srcBits[ysrc + iyValues[xDest]])), blend);
						}
					}
					else
					{
						int maskY;
						opacity <<= 24;
						for (srcY = (height - 1); srcY >= 0; srcY--)
						{
							// The mask holds one byte per pixel of the background rectangle, in
							// row-major order. For example, a background width of 100, pBmpRect at
							// (5, 20) and row 3 give a start index of 23 * 100 + 5 = 2305.
							maskY = ((pBmpRect.Y + srcY) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
							int* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
							ysrc = ((Int32)(srcY * xScale + offsetX)) * 3;
							//do nearest neighbor
							for (xDest = 0; xDest < width; xDest++)
								paintBits[xDest] = APDFGraphics.ProcessColor(paintBits[xDest], (mask == null ? (Byte)255 : mask[maskY + xDest]), opacity |
									(((((srcBits[ysrc + iyValues[xDest] + 2] << 8) | srcBits[ysrc + iyValues[xDest] + 1]) << 8) | srcBits[ysrc + iyValues[xDest]])), blend, pDimValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws 4-byte source pixels with the source rows reversed, where byte 3 is the source
		/// alpha. Source alpha is kept on every path, and the fill opacity is folded into it only
		/// when the opacity is below 255.
		/// </summary>
		protected unsafe void Loop90_32Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData pBmpData, 
			Int32 stride,  
			Int32 pDimValue, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Int32 opacity = pPDFGraphics.FillOpacity;
			Byte[] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			BlendModeEnum blend = pPDFGraphics.BlendMode;
			Int32 iRY = (width - 1) - offsetY;
			Int32[] iyValues = new Int32[width];
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = ((Int32)(iRY-- * yScale)) * m_iStride;
			{ 
				Byte[] pSrcBits = m_oData;
				Int32 ysrc,xDest,xOffset;

				if (opacity == 255 && blend == BlendModeEnum.Normal && pDimValue == -1 && mask == null)
				{
					for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
					{
						Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
						// Shifting left by 2 multiplies the sampled column by the 4 bytes of a
						// pixel.
						ysrc = ((Int32)(yDest*xScale+offsetX)) << 2;
						//do nearest neighbor
						for (xDest = 0; xDest < width; xDest++)
						{
							xOffset = ysrc+iyValues[xDest];
							// A fully opaque source pixel is written directly. Any other source
							// alpha goes through ProcessColor with the source alpha intact, so
							// translucent pixels still combine with the destination.
							if (pSrcBits[xOffset+3] == 255)
								pPaintBits[xDest] = unchecked((Int32)(0xFF000000 | ((pSrcBits[xOffset + 2]<<8) | pSrcBits[xOffset + 1])<<8 | pSrcBits[xOffset]));
							else
								pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], ((pSrcBits[xOffset + 3] <<8 | pSrcBits[xOffset + 2]) <<8 | pSrcBits[xOffset + 1]) <<8 | pSrcBits[xOffset],blend);
						}
					}
				}
				else
				{
					if (pDimValue == -1 && mask == null)
					{
						// Shifting by 16 rather than 24 lets source alpha times opacity land in
						// the top byte after masking with 0xFF000000. For example, alpha 128 and
						// opacity 128 give 16384 << 16 = 0x40000000, an alpha of 64. The result is
						// roughly alpha * opacity / 256, so 255 and 255 give 0xFE.
						opacity <<= 16;
						for (Int32 yDest = (Int32)(height - 1); yDest >= 0; yDest--)
						{
							Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
							ysrc = ((Int32)(yDest * xScale + offsetX)) << 2;
							//do nearest neighbor
							for (xDest = 0; xDest < width; xDest++)
							{
								xOffset = ysrc + iyValues[xDest];
								// 0x00FF0000 is opacity 255 after the shift. This happens here
								// when the blend mode alone is not Normal, so the source pixel is
								// passed unchanged.
								if (opacity == 0x00FF0000)
									pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], ((pSrcBits[xOffset + 3] <<8 | pSrcBits[xOffset + 2]) <<8 | pSrcBits[xOffset + 1]) <<8 | pSrcBits[xOffset],blend);
								else
								{
									// When the source alpha is 255, the scaled product is skipped
									// and opacity << 8 puts the opacity itself into the alpha
									// byte.
									if (pSrcBits[xOffset + 3] == 0xFF)
										pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], opacity <<8 | (pSrcBits[xOffset + 2] <<8 | pSrcBits[xOffset + 1]) <<8 | pSrcBits[xOffset],blend);
									else
										pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], pSrcBits[xOffset + 3] * opacity & unchecked((Int32)0xFF000000) | (pSrcBits[xOffset + 2] <<8 | pSrcBits[xOffset + 1]) <<8 | pSrcBits[xOffset],blend);
								}
							}
						}
					}
					else
					{
						// When opacity is 255 and there is no mask, a dim value must be set. The
						// mask byte is then fixed at 0xFF and the raw source pixel, with its own
						// alpha, is passed along with the dim value.
						if (opacity == 0xFF && mask == null)
						{
							//Dim without opacity
							for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
							{
								Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
								ysrc = ((Int32)(yDest*xScale+offsetX)) << 2;
								//do nearest neighbor
								for (xDest = 0; xDest < width; xDest++)
								{
									xOffset = ysrc+iyValues[xDest];
									pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], (Byte)0xFF, ((pSrcBits[xOffset + 3] <<8 | pSrcBits[xOffset + 2]) <<8 | pSrcBits[xOffset + 1]) <<8 | pSrcBits[xOffset],blend,(Int32)pDimValue);
								}
							}
						}
						else
						{
							//Dim with opacity
							int maskY;
							// The opacity is scaled against source alpha exactly as in the
							// non-dimmed branch. A null mask, possible when only dim is set,
							// contributes a mask byte of 255.
							opacity <<= 16;
							for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
							{
								maskY = ((pBmpRect.Y + yDest) * pPDFGraphics.BackgroundRectangle.Width)+pBmpRect.X;
								Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
								ysrc = ((Int32)(yDest * xScale + offsetX)) << 2;
								//do nearest neighbor
								for (xDest = 0; xDest < width; xDest++)
								{
									xOffset = ysrc + iyValues[xDest];
									pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], (mask == null?(Byte)255:mask[maskY+xDest]), pSrcBits[xOffset + 3] * opacity & unchecked((Int32)0xFF000000) | (pSrcBits[xOffset + 2] <<8 | pSrcBits[xOffset + 1]) <<8 | pSrcBits[xOffset], blend, (Int32)pDimValue);
								}
							}  
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws a 1-bit palette image with the source rows taken in increasing order. A clear bit
		/// selects palette entry 0 and a set bit selects entry 1.
		/// </summary>
		protected unsafe void Loop90Flip_1Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData bmpData, 
			Int32 stride,  
			Int32 pDimValue, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Byte opacity = pPDFGraphics.FillOpacity;
			Byte[] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			BlendModeEnum blend = pPDFGraphics.BlendMode;
			Int32 iy = offsetY;
			Int32[] iyValues = new Int32[width];
			// For 1-bit data the table holds bit offsets rather than byte offsets: the row's byte
			// offset is shifted left by 3, because * binds tighter than <<.
			for (Int32 count = 0; count < width; count++)
                iyValues[count] = (Int32)(iy++ * yScale) * m_iStride << 3;
			{
				// The raw palette is used only on the direct path. The other path replaces it with
				// the palette returned by BuildTempPalette.
				int colorOffValue = m_oPaletteEntries[0], colorOnValue = m_oPaletteEntries[1];
				int maskY;
				Byte[] srcBits = m_oData;
				Int32 srcY, ysrc, xest;

				//completely opaque and normal blend mode, and no dim so alpha can be 0xFF all the time, 
				//seperate cases so the transparency check can be removed from the loop
				if (opacity == 255 && blend == BlendModeEnum.Normal && pDimValue == -1 && mask == null && m_eTransparencyFlags == MaskType.None)
				{
					// Besides the usual opaque, Normal, undimmed, unmasked conditions, this path
					// also requires MaskType.None, so palette entries can be stored without any
					// per-pixel processing.
					for (srcY = (height - 1); srcY >= 0; srcY--)
					{
						int* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
						ysrc = ((int)(srcY * xScale + offsetX));
						//do nearest neighbor
						for (xest = 0; xest < width; xest++)
						{
							// Bits are read most significant first. For example, bit offset 10
							// reads byte 1 with bit mask 1 << (~10 & 7) = 0x20, the third bit from
							// the top.
							int bitValue = ysrc + iyValues[xest];
							paintBits[xest] = ((srcBits[bitValue >> 3] & (1 << (~bitValue & 0x7))) == 0)?colorOffValue: colorOnValue;
						}
					}
				}
				else
				{
					//build the tmpPalette
					int[] tmpPalette = BuildTempPalette(opacity, pDimValue);
					// The opacity and dim value reach this loop only through BuildTempPalette.
					// That is why the masked ProcessColor call below passes -1 as its dim
					// argument.
					colorOffValue = tmpPalette[0];
					colorOnValue = tmpPalette[1];
					for (srcY = (height - 1); srcY >= 0; srcY--)
					{
						maskY = ((pBmpRect.Y + srcY) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
						int* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
						ysrc = ((int)(srcY * xScale + offsetX));
						//do nearest neighbor
						for (xest = 0; xest < width; xest++)
						{
							// The mask null test runs per pixel, but it gives the same answer for
							// the whole call, so every pixel takes the same ProcessColor overload.
							int bitValue = ysrc + iyValues[xest];
							if (mask == null)
								paintBits[xest] = APDFGraphics.ProcessColor(paintBits[xest], ((srcBits[bitValue >> 3] & (1 << (~bitValue & 0x7))) == 0) ? colorOffValue : colorOnValue, blend);
							else
								paintBits[xest] = APDFGraphics.ProcessColor(paintBits[xest], (mask == null ? (Byte)255 : mask[maskY + xest]), ((srcBits[bitValue >> 3] & (1 << (~bitValue & 0x7))) == 0) ? colorOffValue : colorOnValue, blend, -1);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Applies a 1-bit image through APDFGraphics.ProcessMask, using the raw palette entries
		/// and the same bit addressing and row order as Loop90Flip_1Bit_NN. Opacity, blend, dim and
		/// the soft mask are not consulted.
		/// </summary>
		protected unsafe void Loop90Flip_Mask_1Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData bmpData, 
			Int32 stride, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Int32 iy = offsetY;
			Int32[] iyValues = new Int32[width];
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = (Int32)(iy++ * yScale) * m_iStride << 3;

			{
				Int32 xrc;
				Int32 colorOffValue = m_oPaletteEntries[0], colorOnValue = m_oPaletteEntries[1];
				Int32* pPaintBits;
				Byte[] pSrcBits = m_oData;
				Int32 ySrc;

				for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
				{
					pPaintBits = (Int32*)((Byte*)bmpData.Scan0 + (yDest * stride));
					ySrc = ((int)(yDest * xScale + offsetX));
					for (Int32 xDest = 0; xDest < width; xDest++)
					{
						xrc = ySrc + iyValues[xDest];
						*pPaintBits = APDFGraphics.ProcessMask(*pPaintBits, ((pSrcBits[xrc >> 3] & (1 << (~xrc & 0x7))) == 0) ? colorOffValue : colorOnValue);
						// The pointer walks along the row instead of being indexed. It is reset
						// from Scan0 at the start of each row, so the destination padding at the
						// end of each stride is never written.
						pPaintBits++;
					}
				}
			}
		}
		
		/// <summary>
		/// Draws an 8-bit palette image with the source rows taken in increasing order. Each source
		/// byte is an index into the palette.
		/// </summary>
		protected unsafe void Loop90Flip_8Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData bmpData, 
			Int32 stride, 
			Int32 pDimValue, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Byte opacity = pPDFGraphics.FillOpacity;
			Byte[] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			BlendModeEnum blend = pPDFGraphics.BlendMode;
			Int32 iy = offsetY;
			Int32[] iyValues = new Int32[width];
			// For 8-bit data each source pixel is one byte, so the table holds plain byte offsets
			// of the source rows and the column needs no scaling.
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = ((Int32)(iy++ * yScale)) * m_iStride;
			{
				Byte[] srcBits = m_oData;
				Int32 srcY, ysrc, xDest;

				if (opacity == 255 && blend == BlendModeEnum.Normal && pDimValue == -1 && mask == null && m_eTransparencyFlags == MaskType.None)
				{
					for (srcY = (height - 1); srcY >= 0; srcY--)
					{
						Int32* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
						ysrc = (Int32)(srcY * xScale + offsetX);
						//do nearest neighbor
						for (xDest = 0; xDest < width; xDest++)
							paintBits[xDest] = m_oPaletteEntries[srcBits[ysrc + iyValues[xDest]]];
					}
				}
				else
				{
					int maskY;
					// tmpPalette is indexed directly by source bytes, so it must have an entry for
					// every index that occurs in m_oData. An index beyond it throws
					// IndexOutOfRangeException.
					Int32[] tmpPalette = BuildTempPalette(opacity, pDimValue);
					for (srcY = (height - 1); srcY >= 0; srcY--)
					{
						maskY = ((pBmpRect.Y + srcY) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
						Int32* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
						ysrc = (Int32)(srcY * xScale + offsetX);
						//do nearest neighbor
						if (mask == null)
						{
							for (xDest = 0; xDest < width; xDest++)
								paintBits[xDest] = APDFGraphics.ProcessColor(paintBits[xDest], tmpPalette[srcBits[ysrc + iyValues[xDest]]], blend);                            
						}
						else
						{
							for (xDest = 0; xDest < width; xDest++)
								paintBits[xDest] = APDFGraphics.ProcessColor(paintBits[xDest], (mask == null ? (Byte)255 : mask[maskY + xDest]), tmpPalette[srcBits[ysrc + iyValues[xDest]]], blend, -1);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Applies an 8-bit image through APDFGraphics.ProcessMask, passing the raw palette entry
		/// for each sampled byte. Only sampling and row order are shared with Loop90Flip_8Bit_NN;
		/// opacity, blend, dim and the soft mask are not consulted.
		/// </summary>
		protected unsafe void Loop90Flip_Mask_8Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData bmpData, 
			Int32 stride, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Int32 iy = offsetY;
			Int32[] iyValues = new Int32[width];
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = ((Int32)(iy++ * yScale)) * m_iStride;

			{
				Int32* paintBits;
				Int32 ysrc;
				Byte[] srcBits = m_oData;
                Int32 srcY;

				for (srcY = (height - 1); srcY >= 0; srcY--)
				{
					paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
					ysrc = (Int32)(srcY * xScale + offsetX);
					for (int xrc = 0; xrc < width; xrc++)
					{
						*paintBits = APDFGraphics.ProcessMask(*paintBits, m_oPaletteEntries[srcBits[ysrc + iyValues[xrc]]]);
						paintBits++;
					}
				}
			}
		}

		/// <summary>
		/// Same three paths and pixel packing as Loop90_24Bit_NN. The only difference is that
		/// destination column 0 samples the source row at offsetY and later columns move down the
		/// source.
		/// </summary>
		protected unsafe void Loop90Flip_24Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData bmpData, 
			Int32 stride, 
			Int32 pDimValue, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Int32 opacity = pPDFGraphics.FillOpacity;
			Byte[] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			BlendModeEnum blend = pPDFGraphics.BlendMode;
			// Worked example: with offsetY 2 and yScale 1.5, the rows sampled are 3, 4, 6 and so
			// on, because 2 * 1.5, 3 * 1.5 and 4 * 1.5 are truncated to whole rows.
			Int32 iRY = offsetY;
			Int32[] iyValues = new Int32[width];
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = (Int32)(iRY++ * yScale) * m_iStride;
			{
				Byte[] srcBits = m_oData;
				Int32 ysrc, xDest;

				//completely opaque and normal blend mode, seperate cases so the transparency check can be removed from the loop
				if (opacity == 255 && blend == BlendModeEnum.Normal && pDimValue == -1 && mask == null)
				{
					//copy the image
					for (Int32 srcY = (height - 1); srcY >= 0; srcY--)
					{
						Int32* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
						ysrc = ((Int32)(srcY * xScale + offsetX)) * 3;
						//do nearest neighbor
						for (xDest = 0; xDest < width; xDest++)
							paintBits[xDest] = unchecked((0xFF << 24) | ((((srcBits[ysrc + iyValues[xDest] + 2] << 8) | srcBits[ysrc + iyValues[xDest] + 1]) << 8) | srcBits[ysrc + iyValues[xDest]]));
					}
				}
				else
				{
					if (pDimValue == -1 && mask == null)
					{
						opacity <<= 24;
						for (Int32 srcY = (height - 1); srcY >= 0; srcY--)
						{
							Int32* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
							ysrc = ((Int32)(srcY * xScale + offsetX)) * 3;
							//do nearest neighbor
							for (xDest = 0; xDest < width; xDest++)
								paintBits[xDest] = APDFGraphics.ProcessColor(paintBits[xDest], opacity |
									(((((srcBits[ysrc + iyValues[xDest] + 2] << 8) | srcBits[ysrc + iyValues[xDest] + 1]) << 8) | srcBits[ysrc + iyValues[xDest]])), blend);
						}
					}
					else
					{
						int maskY;
						opacity <<= 24;
						for (Int32 srcY = (height - 1); srcY >= 0; srcY--)
						{
							maskY = ((pBmpRect.Y + srcY) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
							Int32* paintBits = (Int32*)((Byte*)bmpData.Scan0 + (srcY * stride));
							ysrc = ((Int32)(srcY * xScale + offsetX)) * 3;
							//do nearest neighbor
							for (xDest = 0; xDest < width; xDest++)
								paintBits[xDest] = APDFGraphics.ProcessColor(paintBits[xDest], (mask == null ? (Byte)255 : mask[maskY + xDest]), opacity |
									(((((srcBits[ysrc + iyValues[xDest] + 2] << 8) | srcBits[ysrc + iyValues[xDest] + 1]) << 8) | srcBits[ysrc + iyValues[xDest]])), blend, pDimValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same paths and alpha handling as Loop90_32Bit_NN, with the source rows taken in
		/// increasing order starting at offsetY.
		/// </summary>
		protected unsafe void Loop90Flip_32Bit_NN(
			APDFGraphics pPDFGraphics, 
			BBRectangle pBmpRect,
			BitmapData pBmpData, 
			Int32 stride, 
			Int32 pDimValue, 
			Single xScale,
			Single yScale,
			Single offsetX, 
			Int32 offsetY, 
			Int32 width, 
			Int32 height)
		{
			Int32 opacity = pPDFGraphics.FillOpacity;
			Byte[] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			BlendModeEnum blend = pPDFGraphics.BlendMode;
			Int32 iRY = offsetY;
			Int32[] iyValues = new Int32[width];
			for (Int32 count = 0; count < width; count++)
				iyValues[count] = ((Int32)(iRY++ * yScale)) * m_iStride;
			{
				Byte[] pSrcBits = m_oData;
				Int32 ysrc, xDest, xOffset;

				if (opacity == 255 && blend == BlendModeEnum.Normal && pDimValue == -1 && mask == null)
				{
					for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
					{
						Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
						ysrc = ((Int32)(yDest * xScale + offsetX)) << 2;
						//do nearest neighbor
						for (xDest = 0; xDest < width; xDest++)
						{
							xOffset = ysrc + iyValues[xDest];
							// This test applies only on the direct path: an opaque source pixel is
							// stored directly, and any other is combined through ProcessColor
							// using its own alpha.
							if (pSrcBits[xOffset + 3] == 255)
								pPaintBits[xDest] = unchecked((Int32)(0xFF000000 | ((pSrcBits[xOffset + 2] << 8) | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset]));
							else
								pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], ((pSrcBits[xOffset + 3] << 8 | pSrcBits[xOffset + 2]) << 8 | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset], blend);
						}
					}
				}
				else
				{
					if (pDimValue == -1 && mask == null)
					{
						// As in Loop90_32Bit_NN, opacity is kept 16 bits up so that its product
						// with the source alpha byte falls into the alpha position after masking.
						opacity <<= 16;
						for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
						{
							Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
							ysrc = ((Int32)(yDest * xScale + offsetX)) << 2;
							//do nearest neighbor
							for (xDest = 0; xDest < width; xDest++)
							{
								xOffset = ysrc + iyValues[xDest];
								if (opacity == 0x00FF0000)
									pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], ((pSrcBits[xOffset + 3] << 8 | pSrcBits[xOffset + 2]) << 8 | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset], blend);
								else
								{
									if (pSrcBits[xOffset + 3] == 0xFF)
										pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], opacity << 8 | (pSrcBits[xOffset + 2] << 8 | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset], blend);
									else
										pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], pSrcBits[xOffset + 3] * opacity & unchecked((Int32)0xFF000000) | (pSrcBits[xOffset + 2] << 8 | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset], blend);
								}
							}
						}
					}
					else
					{
						// Dim with full opacity and no mask passes a fixed mask byte of 0xFF and
						// leaves the source alpha unchanged.
						if (opacity == 0xFF && mask == null)
						{
							for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
							{
								Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
								ysrc = ((Int32)(yDest * xScale + offsetX)) << 2;
								//do nearest neighbor
								for (xDest = 0; xDest < width; xDest++)
								{
									xOffset = ysrc + iyValues[xDest];
									pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], (Byte)0xFF, ((pSrcBits[xOffset + 3] << 8 | pSrcBits[xOffset + 2]) << 8 | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset], blend, (Int32)pDimValue);
								}
							}
						}
						else
						{
							int maskY;
							opacity <<= 16;
							for (Int32 yDest = (height - 1); yDest >= 0; yDest--)
							{
								// The mask index uses the destination row of this call offset by
								// pBmpRect within the background rectangle, so the mask stays
								// aligned with the page rather than with the source image.
								maskY = ((pBmpRect.Y + yDest) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
								Int32* pPaintBits = (Int32*)((Byte*)pBmpData.Scan0 + (yDest * stride));
								ysrc = ((Int32)(yDest * xScale + offsetX)) << 2;
								//do nearest neighbor
								for (xDest = 0; xDest < width; xDest++)
								{
									xOffset = ysrc + iyValues[xDest];
									pPaintBits[xDest] = APDFGraphics.ProcessColor(pPaintBits[xDest], (mask == null?(Byte)255:mask[maskY+xDest]), pSrcBits[xOffset + 3] * opacity & unchecked((Int32)0xFF000000) | (pSrcBits[xOffset + 2] << 8 | pSrcBits[xOffset + 1]) << 8 | pSrcBits[xOffset], blend, (Int32)pDimValue);
								}
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
