/*
 * Nearest-neighbour blitters that copy this image's source pixels (m_oData, rows m_iStride bytes
 * apart) into a locked 32-bit BitmapData, one int per destination pixel, while rotating or
 * mirroring. The Loop180 methods reverse both rows and columns. The Loop180Flip methods reverse
 * only columns. The Loop270 methods swap the axes, so each destination column samples a source
 * row. Each method first fills a per-column table of scaled source offsets, then walks destination
 * rows from bottom to top, either copying pixels directly when opacity is full, blending is
 * Normal, pDimValue is -1 and no soft mask applies, or compositing each pixel through
 * APDFGraphics.ProcessColor, or through ProcessMask in the _Mask_ variants.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageTiny : IRenderableBitmapGDI, PDFGraphicsTypes.IRenderableBitmap, IDisposable
	{
		/// <summary>
		/// Draws an 8-bit indexed image rotated by 180 degrees. Destination column x reads source
		/// column trunc((width - 1 - offsetX - x) * xScale). Destination row height-1 reads source
		/// row trunc(offsetY), row height-2 reads trunc(offsetY + yScale), and so on. Each source
		/// byte indexes the palette. For example, width 4, offsetX 0 and xScale 2 fill the table
		/// with 6, 4, 2, 0.
		/// </summary>
		protected unsafe void Loop180_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// The graphics state's soft mask is used only when this image does not carry its own
			// SMask transparency; otherwise it is treated as absent.
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			// srcX counts down as the table fills, so the first destination column takes the last
			// source column. offsetX is subtracted before scaling, so it is counted in destination
			// pixels.
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale);
			}
			// srcRow counts up while y counts down, which is what reverses the rows. offsetY is
			// added after scaling, so it is counted in source rows.
			int srcRow = 0;
			byte[] data = m_oData;
			// With full opacity, Normal blending, no dimming, no soft mask and no transparency
			// flags on the image, palette entries are written straight over the destination
			// without reading it.
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					// Row pointer into the locked bitmap. stride is in bytes, and each pixel is
					// read and written as one 32-bit int, so the bitmap must hold 4 bytes per
					// pixel.
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					// Source row start in bytes. The scaled row number is truncated to an int
					// before multiplying by m_iStride, which is what makes the sampling
					// nearest-neighbour.
					int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						dest[x] = m_oPaletteEntries[data[rowStart + xOffsets[x]]];
					}
				}
				return;
			}
			// BuildTempPalette receives the fill opacity and dim value, and its result replaces
			// m_oPaletteEntries below. The five-argument ProcessColor calls pass -1 as the dim
			// value, so pDimValue reaches them only through this palette.
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			for (int y = height - 1; y >= 0; y--)
			{
				// Soft-mask index of this row's first pixel. The mask holds one byte per
				// background pixel, row-major with BackgroundRectangle.Width bytes per row, offset
				// by the image position in pBmpRect. For example, Y 10, y 2, width 100 and X 5
				// give (10 + 2) * 100 + 5 = 1205.
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
				// The mask test is made once per row. Without a mask, the three-argument
				// ProcessColor blends with blendMode alone.
				if (sMaskData == null)
				{
					for (int x = 0; x < width; x++)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], palette[data[rowStart + xOffsets[x]]], blendMode);
					}
				}
				else
				{
					for (int x = 0; x < width; x++)
					{
						// With a mask, each pixel's mask byte is passed to ProcessColor together
						// with the palette colour.
						dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, palette[data[rowStart + xOffsets[x]]], blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same 180-degree sampling as Loop180_8Bit_NN, but for mask images. Each sampled
		/// palette entry is combined with the existing destination pixel through ProcessMask, and
		/// no opacity, blend mode, dim value or soft mask takes part.
		/// </summary>
		protected unsafe void Loop180_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale);
			}
			int srcRow = 0;
			byte[] data = m_oData;
			for (int y = height - 1; y >= 0; y--)
			{
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					// The stored palette is used directly, not a temporary one.
					dest[x] = APDFGraphics.ProcessMask(dest[x], m_oPaletteEntries[data[rowStart + xOffsets[x]]]);
				}
			}
		}

		/// <summary>
		/// Draws a 3-bytes-per-pixel image rotated 180 degrees with the same row and column walk as
		/// Loop180_8Bit_NN. It has three tiers: a direct opaque copy, an opacity-and-blend path
		/// without dimming or mask, and a full path with mask byte and dim value.
		/// </summary>
		protected unsafe void Loop180_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Table entries are byte offsets: the scaled source column times 3 bytes per
				// pixel.
				xOffsets[i] = (int)((float)srcX-- * xScale) * 3;
			}
			int srcRow = 0;
			byte[] data = m_oData;
			// Unlike the indexed variants, this fast path does not test m_eTransparencyFlags.
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						// Packs the three source bytes with alpha forced to 0xFF (-16777216). Byte
						// 0 becomes the low byte, byte 1 the next and byte 2 the third, so bytes
						// 10, 20, 30 give 0xFF1E140A.
						dest[x] = (int)(-16777216 | (((data[rowStart + xOffsets[x] + 2] << 8) | data[rowStart + xOffsets[x] + 1]) << 8) | data[rowStart + xOffsets[x]]);
					}
				}
				return;
			}
			if (pDimValue == -1 && sMaskData == null)
			{
				// Moves the opacity into the alpha byte so it can be ORed with the packed colour;
				// for example, 128 becomes 0x80000000. This tier runs when opacity is below 255 or
				// blending is not Normal.
				fillOpacity <<= 24;
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], fillOpacity | (((data[rowStart + xOffsets[x] + 2] << 8) | data[rowStart + xOffsets[x] + 1]) << 8) | data[rowStart + xOffsets[x]], blendMode);
					}
				}
				return;
			}
			// Reached only when a dim value or a soft mask is present. fillOpacity is still
			// unshifted here because the tier above returned, so it is moved into the alpha byte
			// again.
			fillOpacity <<= 24;
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					// sMaskData can be null here when only a dim value is set, so the ternary
					// supplies 255 as a fully open mask byte.
					dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, fillOpacity | (((data[rowStart + xOffsets[x] + 2] << 8) | data[rowStart + xOffsets[x] + 1]) << 8) | data[rowStart + xOffsets[x]], blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// Draws a 4-bytes-per-pixel image whose own alpha sits in byte 3, rotated 180 degrees. It
		/// has four tiers: a direct copy, opacity or blend only, a dim value at full opacity
		/// without mask, and the general case with mask byte and dim value.
		/// </summary>
		protected unsafe void Loop180_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Byte offsets at 4 bytes per source pixel.
				xOffsets[i] = (int)((float)srcX-- * xScale) * 4;
			}
			int srcRow = 0;
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						int index = rowStart + xOffsets[x];
						// Even on the fast path, only pixels with source alpha 255 are copied
						// directly. Any other alpha goes through ProcessColor with the source ARGB
						// unchanged.
						if (data[index + 3] == byte.MaxValue)
						{
							dest[x] = -16777216 | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index];
						}
						else
						{
							// Packs all four bytes, with byte 3 becoming the alpha byte.
							dest[x] = APDFGraphics.ProcessColor(dest[x], ((((data[index + 3] << 8) | data[index + 2]) << 8) | data[index + 1]) << 8 | data[index], blendMode);
						}
					}
				}
				return;
			}
			if (pDimValue == -1 && sMaskData == null)
			{
				// Opacity is shifted by 16 rather than 24, so that multiplying by the 8-bit source
				// alpha and keeping the top byte yields alpha * opacity / 256. Opacity 255 shifted
				// this way becomes 16711680 (0xFF0000).
				fillOpacity <<= 16;
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						int index = rowStart + xOffsets[x];
						// Opacity 255 reaches this tier only when the blend mode is not Normal.
						// The source ARGB is then passed unchanged.
						if (fillOpacity == 16711680)
						{
							dest[x] = APDFGraphics.ProcessColor(dest[x], ((((data[index + 3] << 8) | data[index + 2]) << 8) | data[index + 1]) << 8 | data[index], blendMode);
						}
						else if (data[index + 3] == byte.MaxValue)
						{
							// For an opaque source pixel, shifting a further 8 bits puts the fill
							// opacity itself in the alpha byte.
							dest[x] = APDFGraphics.ProcessColor(dest[x], (fillOpacity << 8) | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index], blendMode);
						}
						else
						{
							// Combined alpha: source alpha 128 and opacity 128 give 128 * 0x800000
							// = 0x40000000, which is alpha 64; 255 and 255 give 0xFE010000, which
							// is alpha 254. The product can exceed the int range, so this relies
							// on unchecked arithmetic keeping the low 32 bits before the mask.
							dest[x] = APDFGraphics.ProcessColor(dest[x], ((data[index + 3] * fillOpacity) & -16777216) | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index], blendMode);
						}
					}
				}
				return;
			}
			// fillOpacity is still unshifted here because the tier above returned. This tier
			// covers a dim value at full opacity with no mask, and passes 255 as the mask byte.
			if (fillOpacity == 255 && sMaskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						int index = rowStart + xOffsets[x];
						dest[x] = APDFGraphics.ProcessColor(dest[x], byte.MaxValue, ((((data[index + 3] << 8) | data[index + 2]) << 8) | data[index + 1]) << 8 | data[index], blendMode, pDimValue);
					}
				}
				return;
			}
			// The general case uses the shifted opacity combined with source alpha as above, plus
			// the mask byte (or 255) and the dim value.
			fillOpacity <<= 16;
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)srcRow++ * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					int index = rowStart + xOffsets[x];
					dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, ((data[index + 3] * fillOpacity) & -16777216) | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index], blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// Draws a 1-bit image mirrored left to right only. Columns use the same reversed table as
		/// Loop180, but destination row y reads source row trunc(offsetY + y * yScale), so rows
		/// keep their order. Each bit selects palette entry 0 or 1.
		/// </summary>
		protected unsafe void Loop180Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				// For 1-bit data the table holds bit positions within a row, one bit per source
				// pixel.
				xOffsets[i] = (int)((float)srcX-- * xScale);
			}
			int color0 = m_oPaletteEntries[0];
			int color1 = m_oPaletteEntries[1];
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					// Multiplying the byte stride by 8 turns the row start into a bit index, so
					// bitIndex addresses a single bit across the whole buffer.
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride * 8;
					for (int x = 0; x < width; x++)
					{
						int bitIndex = rowStart + xOffsets[x];
						// Bits are read most significant first: ~bitIndex & 7 equals 7 - (bitIndex
						// % 8), so bitIndex 10 tests byte 1 with mask 0x20. A clear bit selects
						// color0 and a set bit selects color1.
						dest[x] = ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1;
					}
				}
				return;
			}
			// In the composited path the two colours come from the temporary palette, built from
			// the fill opacity and the dim value.
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			color0 = palette[0];
			color1 = palette[1];
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride * 8;
				for (int x = 0; x < width; x++)
				{
					int bitIndex = rowStart + xOffsets[x];
					// Here the mask test sits inside the pixel loop; both branches extract the bit
					// the same way.
					if (sMaskData == null)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1, blendMode);
					}
					else
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1, blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Mask variant of the left-to-right mirror for 1-bit data. Each bit picks stored palette
		/// entry 0 or 1, which ProcessMask combines with the destination pixel.
		/// </summary>
		protected unsafe void Loop180Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale);
			}
			int color0 = m_oPaletteEntries[0];
			int color1 = m_oPaletteEntries[1];
			byte[] data = m_oData;
			for (int y = height - 1; y >= 0; y--)
			{
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride * 8;
				for (int x = 0; x < width; x++)
				{
					int bitIndex = rowStart + xOffsets[x];
					dest[x] = APDFGraphics.ProcessMask(dest[x], ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1);
				}
			}
		}

		/// <summary>
		/// The 8-bit indexed counterpart of Loop180Flip_1Bit_NN: columns are mirrored, rows stay in
		/// order, and each byte is looked up in the palette. The fast path and temporary-palette
		/// compositing match Loop180_8Bit_NN.
		/// </summary>
		protected unsafe void Loop180Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale);
			}
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					// Row order is kept because the source row is computed from y itself, not from
					// a separate counter.
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						dest[x] = m_oPaletteEntries[data[rowStart + xOffsets[x]]];
					}
				}
				return;
			}
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					if (sMaskData == null)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], palette[data[rowStart + xOffsets[x]]], blendMode);
					}
					else
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, palette[data[rowStart + xOffsets[x]]], blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Mask variant for 8-bit indexed data with mirrored columns. Each stored palette entry is
		/// combined with the destination through ProcessMask.
		/// </summary>
		protected unsafe void Loop180Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale);
			}
			byte[] data = m_oData;
			for (int y = height - 1; y >= 0; y--)
			{
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					dest[x] = APDFGraphics.ProcessMask(dest[x], m_oPaletteEntries[data[rowStart + xOffsets[x]]]);
				}
			}
		}

		/// <summary>
		/// The 24-bit counterpart of Loop180_24Bit_NN, with the same three tiers and byte packing.
		/// Rows keep their order, so the image is only mirrored left to right.
		/// </summary>
		protected unsafe void Loop180Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale) * 3;
			}
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						dest[x] = (int)(-16777216 | (((data[rowStart + xOffsets[x] + 2] << 8) | data[rowStart + xOffsets[x] + 1]) << 8) | data[rowStart + xOffsets[x]]);
					}
				}
				return;
			}
			if (pDimValue == -1 && sMaskData == null)
			{
				// Puts the opacity in the alpha byte, as in the 180-degree version.
				fillOpacity <<= 24;
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], fillOpacity | (((data[rowStart + xOffsets[x] + 2] << 8) | data[rowStart + xOffsets[x] + 1]) << 8) | data[rowStart + xOffsets[x]], blendMode);
					}
				}
				return;
			}
			// Reached only with a dim value or a soft mask; fillOpacity is unshifted here because
			// the tier above returned.
			fillOpacity <<= 24;
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					// Passes the mask byte, or 255 when only a dim value is set.
					dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, fillOpacity | (((data[rowStart + xOffsets[x] + 2] << 8) | data[rowStart + xOffsets[x] + 1]) << 8) | data[rowStart + xOffsets[x]], blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// The 32-bit counterpart of Loop180_32Bit_NN, mirrored left to right with rows in order.
		/// The four tiers and the alpha arithmetic are the same.
		/// </summary>
		protected unsafe void Loop180Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcX = width - 1 - offsetX;
			int[] xOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				xOffsets[i] = (int)((float)srcX-- * xScale) * 4;
			}
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						int index = rowStart + xOffsets[x];
						if (data[index + 3] == byte.MaxValue)
						{
							dest[x] = -16777216 | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index];
						}
						else
						{
							dest[x] = APDFGraphics.ProcessColor(dest[x], ((((data[index + 3] << 8) | data[index + 2]) << 8) | data[index + 1]) << 8 | data[index], blendMode);
						}
					}
				}
				return;
			}
			if (pDimValue == -1 && sMaskData == null)
			{
				// Shift by 16 for the alpha-times-opacity product; 255 becomes the 16711680 tested
				// below.
				fillOpacity <<= 16;
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						int index = rowStart + xOffsets[x];
						if (fillOpacity == 16711680)
						{
							dest[x] = APDFGraphics.ProcessColor(dest[x], ((((data[index + 3] << 8) | data[index + 2]) << 8) | data[index + 1]) << 8 | data[index], blendMode);
						}
						else if (data[index + 3] == byte.MaxValue)
						{
							dest[x] = APDFGraphics.ProcessColor(dest[x], (fillOpacity << 8) | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index], blendMode);
						}
						else
						{
							// Puts alpha * opacity / 256 in the top byte; for example, alpha 200
							// and opacity 128 give 200 * 0x800000 = 0x64000000, which is alpha
							// 100.
							dest[x] = APDFGraphics.ProcessColor(dest[x], ((data[index + 3] * fillOpacity) & -16777216) | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index], blendMode);
						}
					}
				}
				return;
			}
			// fillOpacity is unshifted here because the tier above returned; the mask byte is 255
			// and the dim value is applied.
			if (fillOpacity == 255 && sMaskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
					int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
					for (int x = 0; x < width; x++)
					{
						int index = rowStart + xOffsets[x];
						dest[x] = APDFGraphics.ProcessColor(dest[x], byte.MaxValue, ((((data[index + 3] << 8) | data[index + 2]) << 8) | data[index + 1]) << 8 | data[index], blendMode, pDimValue);
					}
				}
				return;
			}
			// The general case: shifted opacity, mask byte or 255, and the dim value.
			fillOpacity <<= 16;
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
				int rowStart = (int)(offsetY + (float)y * yScale) * m_iStride;
				for (int x = 0; x < width; x++)
				{
					int index = rowStart + xOffsets[x];
					dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, ((data[index + 3] * fillOpacity) & -16777216) | (((data[index + 2] << 8) | data[index + 1]) << 8) | data[index], blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// Draws a 1-bit image with the axes swapped. Destination column x reads source row
		/// trunc((offsetY + x) * yScale). Destination row y reads source column trunc(srcCol *
		/// xScale + offsetX), where srcCol counts up from 0 as y counts down from height-1. Here
		/// offsetY is an int applied before scaling and offsetX a float applied after, the reverse
		/// of the Loop180 methods.
		/// </summary>
		protected unsafe void Loop270_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcY = offsetY;
			// The table is indexed by destination column but holds source row starts in bits (row
			// * m_iStride * 8), so its length is width.
			int[] rowOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				rowOffsets[i] = (int)((float)srcY++ * yScale) * m_iStride * 8;
			}
			int srcCol = 0;
			int color0 = m_oPaletteEntries[0];
			int color1 = m_oPaletteEntries[1];
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					// Column start in bits; adding the row's bit offset gives this pixel's bit.
					// With xScale 1 and offsetX 0, the bottom destination row (y = height-1) reads
					// source column 0.
					int colStart = (int)((float)srcCol++ * xScale + offsetX);
					for (int x = 0; x < width; x++)
					{
						int bitIndex = colStart + rowOffsets[x];
						// Most-significant-first bit test, as in the 1-bit Loop180Flip methods.
						dest[x] = ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1;
					}
				}
				return;
			}
			// The composited path uses entries 0 and 1 of the temporary palette.
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			color0 = palette[0];
			color1 = palette[1];
			for (int y = height - 1; y >= 0; y--)
			{
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int colStart = (int)((float)srcCol++ * xScale + offsetX);
				for (int x = 0; x < width; x++)
				{
					int bitIndex = colStart + rowOffsets[x];
					if (sMaskData == null)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1, blendMode);
					}
					else
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1, blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Mask variant of Loop270_1Bit_NN. It uses the same swapped-axis sampling, and each bit's
		/// stored palette colour is combined with the destination through ProcessMask.
		/// </summary>
		protected unsafe void Loop270_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int srcY = offsetY;
			int[] rowOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				rowOffsets[i] = (int)((float)srcY++ * yScale) * m_iStride * 8;
			}
			int srcCol = 0;
			int color0 = m_oPaletteEntries[0];
			int color1 = m_oPaletteEntries[1];
			byte[] data = m_oData;
			for (int y = height - 1; y >= 0; y--)
			{
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int colStart = (int)((float)srcCol++ * xScale + offsetX);
				for (int x = 0; x < width; x++)
				{
					int bitIndex = colStart + rowOffsets[x];
					dest[x] = APDFGraphics.ProcessMask(dest[x], ((data[bitIndex >> 3] & (1 << (~bitIndex & 7))) == 0) ? color0 : color1);
				}
			}
		}

		/// <summary>
		/// The 8-bit indexed version of the swapped-axis walk. rowOffsets hold source row starts in
		/// bytes, colStart is the source column, and their sum indexes the palette byte. The fast
		/// path and compositing follow Loop180_8Bit_NN.
		/// </summary>
		protected unsafe void Loop270_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int srcY = offsetY;
			int[] rowOffsets = new int[width];
			for (int i = 0; i < width; i++)
			{
				rowOffsets[i] = (int)((float)srcY++ * yScale) * m_iStride;
			}
			int srcCol = 0;
			byte[] data = m_oData;
			if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
					int colStart = (int)((float)srcCol++ * xScale + offsetX);
					for (int x = 0; x < width; x++)
					{
						// The byte index is the source column plus the source row start; colStart
						// 3 with a row offset of 2 * m_iStride reads byte 2 * m_iStride + 3.
						dest[x] = m_oPaletteEntries[data[colStart + rowOffsets[x]]];
					}
				}
				return;
			}
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			for (int y = height - 1; y >= 0; y--)
			{
				// The soft mask is indexed by destination position, not source position, so the
				// axis swap does not change how it is read.
				int maskIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* dest = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
				int colStart = (int)((float)srcCol++ * xScale + offsetX);
				if (sMaskData == null)
				{
					for (int x = 0; x < width; x++)
					{
						dest[x] = APDFGraphics.ProcessColor(dest[x], palette[data[colStart + rowOffsets[x]]], blendMode);
					}
				}
				else
				{
					for (int x = 0; x < width; x++)
					{
						// Passes the destination-aligned mask byte and the temporary-palette
						// colour, with -1 as the dim value.
						dest[x] = APDFGraphics.ProcessColor(dest[x], (sMaskData != null) ? sMaskData[maskIndex + x] : byte.MaxValue, palette[data[colStart + rowOffsets[x]]], blendMode, -1);
					}
				}
			}
		}
	}
}
