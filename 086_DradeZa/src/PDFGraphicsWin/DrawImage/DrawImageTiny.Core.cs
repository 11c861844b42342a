/*
 * Nearest-neighbour loops that copy a source image into a locked 32-bit destination bitmap turned
 * a quarter turn: each destination row reads one source column, and each destination column reads
 * one source row. Loop90 variants step to a lower source row as the destination column grows,
 * while Loop90Flip variants step to a higher one, which mirrors the result. Separate methods
 * handle 1-bit and 8-bit palette data, 24-bit and 32-bit packed data, plus mask variants that pass
 * palette colours to ProcessMask. The colour methods share one shape: build a table of per-column
 * row offsets, write directly when no opacity, blend, dim or soft mask applies, and otherwise
 * blend each pixel through ProcessColor.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageTiny : IRenderableBitmapGDI
	{
		/// <summary>
		/// Draws 1-bit palette data rotated, addressing the source by bit offset with the most
		/// significant bit of each byte first. The destination is accessed through int pointers, so
		/// pixel j of a row sits 4 * j bytes past the row start given by stride.
		/// </summary>
		protected unsafe void Loop90_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// A soft mask from the graphics state is used only when the image's own transparency
			// is not an SMask; otherwise null turns the per-pixel mask lookups off.
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			// Source row for destination column 0; it drops by one per column, so column j reads
			// source row (int)((width - 1 - offsetY - j) * yScale).
			int num = width - 1 - offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Shift binds looser than multiply, so this is (row * m_iStride) << 3, the bit
				// offset of the row start in m_oData; with m_iStride 4 and row 3 that is byte 12,
				// bit 96.
				array[i] = (int)((float)num-- * yScale) * m_iStride << 3;
			}
			// Entry 0 is drawn for a clear bit and entry 1 for a set bit.
			int num2 = m_oPaletteEntries[0];
			int num3 = m_oPaletteEntries[1];
			byte[] oData = m_oData;
			// Direct path: full opacity, Normal blend, no dim, no soft mask and no image
			// transparency let palette colours overwrite the destination without reading it first.
			if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int num4 = height - 1; num4 >= 0; num4--)
				{
					// Each row is written independently of the others, so walking from the last
					// row upward does not change the result.
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
					// The destination row picks the source column: the row times xScale plus
					// offsetX, truncated toward zero.
					int num5 = (int)((float)num4 * xScale + offsetX);
					for (int j = 0; j < width; j++)
					{
						int num6 = num5 + array[j];
						// ~num6 & 7 equals 7 - (num6 & 7), so bits are read from the high end of
						// each byte; offset 10 reads byte 1 with mask 0x20.
						ptr[j] = (((oData[num6 >> 3] & (1 << (~num6 & 7))) != 0) ? num3 : num2);
					}
				}
				return;
			}
			// Opacity and dim are folded into a two-entry palette here, which is why the soft-mask
			// call below passes DimParams.None instead of pDimParams.
			int[] array2 = BuildTempPalette(fillOpacity, pDimParams);
			num2 = array2[0];
			num3 = array2[1];
			for (int num4 = height - 1; num4 >= 0; num4--)
			{
				// Soft-mask index of this row's first pixel, laid out at the background width;
				// with pBmpRect at (10, 5), background width 100 and row 2 it is 7 * 100 + 10 =
				// 710, and pixel j uses 710 + j.
				int num7 = (pBmpRect.Y + num4) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
				int num5 = (int)((float)num4 * xScale + offsetX);
				for (int j = 0; j < width; j++)
				{
					int num6 = num5 + array[j];
					if (sMaskData == null)
					{
						// Without a soft mask, the existing pixel is only combined with the
						// palette colour under the blend mode.
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], ((oData[num6 >> 3] & (1 << (~num6 & 7))) != 0) ? num3 : num2, blendMode);
						continue;
					}
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[num7 + j] : byte.MaxValue, ((oData[num6 >> 3] & (1 << (~num6 & 7))) != 0) ? num3 : num2, blendMode, DimParams.None);
				}
			}
		}

		/// <summary>
		/// Same rotated 1-bit addressing as Loop90_1Bit_NN, but every pixel goes through
		/// ProcessMask with the raw palette entries, so fill opacity, blend mode, dim and soft mask
		/// play no part.
		/// </summary>
		protected unsafe void Loop90_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = width - 1 - offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num-- * yScale) * m_iStride << 3;
			}
			int num2 = m_oPaletteEntries[0];
			int num3 = m_oPaletteEntries[1];
			byte[] oData = m_oData;
			for (int j = height - 1; j >= 0; j--)
			{
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + j * stride);
				int num4 = (int)((float)j * xScale + offsetX);
				for (int k = 0; k < width; k++)
				{
					int num5 = num4 + array[k];
					ptr[k] = APDFGraphics.ProcessMask(ptr[k], ((oData[num5 >> 3] & (1 << (~num5 & 7))) != 0) ? num3 : num2);
				}
			}
		}

		/// <summary>
		/// Draws 8-bit indexed data rotated; each source byte is a palette index, so the row
		/// offsets are plain byte offsets without the bit shift used for 1-bit data.
		/// </summary>
		protected unsafe void Loop90_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num = width - 1 - offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Byte offset of the source row that destination column i reads.
				array[i] = (int)((float)num-- * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int num2 = height - 1; num2 >= 0; num2--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num2 * stride);
					int num3 = (int)((float)num2 * xScale + offsetX);
					for (int j = 0; j < width; j++)
					{
						// The byte at source column num3 of this column's row selects the palette
						// colour, which is written as is.
						ptr[j] = m_oPaletteEntries[oData[num3 + array[j]]];
					}
				}
				return;
			}
			// Indices look up a copy of the palette with opacity and dim already applied, so both
			// branches below only add the blend and, when present, the soft mask.
			int[] array2 = BuildTempPalette(fillOpacity, pDimParams);
			for (int num2 = height - 1; num2 >= 0; num2--)
			{
				int k = (pBmpRect.Y + num2) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num2 * stride);
				int num3 = (int)((float)num2 * xScale + offsetX);
				// The soft-mask test sits outside the pixel loop because its result cannot change
				// within a row.
				if (sMaskData == null)
				{
					for (int j = 0; j < width; j++)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], array2[oData[num3 + array[j]]], blendMode);
					}
				}
				else
				{
					for (int j = 0; j < width; j++)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[k + j] : byte.MaxValue, array2[oData[num3 + array[j]]], blendMode, DimParams.None);
					}
				}
			}
		}

		/// <summary>
		/// 8-bit counterpart of Loop90_Mask_1Bit_NN: the palette entry picked by each source byte
		/// goes straight to ProcessMask.
		/// </summary>
		protected unsafe void Loop90_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = width - 1 - offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num-- * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			for (int j = height - 1; j >= 0; j--)
			{
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + j * stride);
				int num2 = (int)((float)j * xScale + offsetX);
				for (int k = 0; k < width; k++)
				{
					ptr[k] = APDFGraphics.ProcessMask(ptr[k], m_oPaletteEntries[oData[num2 + array[k]]]);
				}
			}
		}

		/// <summary>
		/// Draws 24-bit data rotated, three bytes per source pixel; with no palette to adjust, fill
		/// opacity is merged into the alpha byte of each assembled colour.
		/// </summary>
		protected unsafe void Loop90_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num2 = width - 1 - offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num2-- * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			if (num == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null)
			{
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
					// The source column is multiplied by 3 to become a byte offset within the row.
					int num4 = (int)((float)num3 * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
					{
						// -16777216 is 0xFF000000, an opaque alpha; the byte at +2 lands in bits
						// 16-23 and the byte at +0 in the low byte, so bytes 0x10, 0x20, 0x30
						// become 0xFF302010.
						ptr[j] = -16777216 | ((oData[num4 + array[j] + 2] * 256 + oData[num4 + array[j] + 1]) * 256 + oData[num4 + array[j]]);
					}
				}
				return;
			}
			// Only opacity or blend mode differ from the direct case here, so the colour is
			// blended with no mask value or dim.
			if (pDimParams.IsNone && sMaskData == null)
			{
				// Moves opacity into the alpha byte; 128 becomes 0x80000000, which is ORed onto
				// each assembled colour.
				num <<= 24;
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], num | ((oData[num4 + array[j] + 2] * 256 + oData[num4 + array[j] + 1]) * 256 + oData[num4 + array[j]]), blendMode);
					}
				}
				return;
			}
			// Dim or a soft mask is present: the mask byte, or 255 without a mask, and pDimParams
			// go to ProcessColor along with the opacity-tinted colour.
			num <<= 24;
			for (int num3 = height - 1; num3 >= 0; num3--)
			{
				int k = (pBmpRect.Y + num3) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
				int num4 = (int)((float)num3 * xScale + offsetX) * 3;
				for (int j = 0; j < width; j++)
				{
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[k + j] : byte.MaxValue, num | ((oData[num4 + array[j] + 2] * 256 + oData[num4 + array[j] + 1]) * 256 + oData[num4 + array[j]]), blendMode, pDimParams);
				}
			}
		}

		/// <summary>
		/// Draws 32-bit data rotated, four bytes per source pixel with the byte at +3 as alpha;
		/// fill opacity below 255 is multiplied into that alpha.
		/// </summary>
		protected unsafe void Loop90_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num2 = width - 1 - offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num2-- * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			if (num == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null)
			{
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						int num5 = num4 + array[j];
						// An opaque source pixel can be written directly; a translucent one still
						// has to be blended with what is already there.
						if (oData[num5 + 3] == byte.MaxValue)
						{
							ptr[j] = -16777216 | (oData[num5 + 2] * 256 + oData[num5 + 1]) * 256 + oData[num5];
						}
						else
						{
							// Bytes are packed with +3 in the top byte, the same layout as the
							// opaque write above.
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], (((oData[num5 + 3] << 8) | oData[num5 + 2]) << 8 | oData[num5 + 1]) << 8 | oData[num5], blendMode);
						}
					}
				}
				return;
			}
			if (pDimParams.IsNone && sMaskData == null)
			{
				// Opacity moves to bits 16-23, so 255 becomes 16711680 (0xFF0000), the value the
				// first test below compares against.
				num <<= 16;
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						int num5 = num4 + array[j];
						// Full opacity here means only the blend mode differs, so the source pixel
						// is blended unchanged.
						if (num == 16711680)
						{
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], (((oData[num5 + 3] << 8) | oData[num5 + 2]) << 8 | oData[num5 + 1]) << 8 | oData[num5], blendMode);
						}
						else if (oData[num5 + 3] == byte.MaxValue)
						{
							// Opaque source pixel: shifting once more puts the fill opacity into
							// the alpha byte.
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], num << 8 | ((oData[num5 + 2] << 8 | oData[num5 + 1]) << 8) | oData[num5], blendMode);
						}
						else
						{
							// Source alpha times shifted opacity, masked to the top byte, gives
							// alpha * opacity / 256 truncated; alpha 128 with opacity 128 gives
							// 16384 << 16 = 0x40000000, alpha 64. Large products pass the int
							// range, but under unchecked arithmetic the masked top byte keeps the
							// same bits.
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], (oData[num5 + 3] * num & unchecked((int)0xFF000000)) | (((oData[num5 + 2] << 8) | oData[num5 + 1]) << 8 | oData[num5]), blendMode);
						}
					}
				}
				return;
			}
			// num is still unshifted here; full opacity with no soft mask leaves dim as the
			// remaining case, passed to ProcessColor with a mask value of 255.
			if (num == 255 && sMaskData == null)
			{
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						int num5 = num4 + array[j];
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], byte.MaxValue, (((oData[num5 + 3] << 8) | oData[num5 + 2]) << 8 | oData[num5 + 1]) << 8 | oData[num5], blendMode, pDimParams);
					}
				}
				return;
			}
			// General path: alpha scaled by opacity as above, the soft-mask byte or 255, and
			// pDimParams.
			num <<= 16;
			for (int num3 = height - 1; num3 >= 0; num3--)
			{
				int k = (pBmpRect.Y + num3) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
				int num4 = (int)((float)num3 * xScale + offsetX) * 4;
				for (int j = 0; j < width; j++)
				{
					int num5 = num4 + array[j];
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[k + j] : byte.MaxValue, (oData[num5 + 3] * num & unchecked((int)0xFF000000)) | (((oData[num5 + 2] << 8) | oData[num5 + 1]) << 8 | oData[num5]), blendMode, pDimParams);
				}
			}
		}

		/// <summary>
		/// Mirrored form of Loop90_1Bit_NN: column j reads source row (int)((offsetY + j) *
		/// yScale), and all colour handling matches.
		/// </summary>
		protected unsafe void Loop90Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num = offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Counting up from offsetY, instead of down from width - 1 - offsetY, is what
				// mirrors the image.
				array[i] = (int)((float)num++ * yScale) * m_iStride << 3;
			}
			int num2 = m_oPaletteEntries[0];
			int num3 = m_oPaletteEntries[1];
			byte[] oData = m_oData;
			if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int num4 = height - 1; num4 >= 0; num4--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
					int num5 = (int)((float)num4 * xScale + offsetX);
					for (int j = 0; j < width; j++)
					{
						int num6 = num5 + array[j];
						ptr[j] = (((oData[num6 >> 3] & (1 << (~num6 & 7))) != 0) ? num3 : num2);
					}
				}
				return;
			}
			// As in the unflipped loop, opacity and dim live in the temporary palette, leaving
			// DimParams.None for the soft-mask blend.
			int[] array2 = BuildTempPalette(fillOpacity, pDimParams);
			num2 = array2[0];
			num3 = array2[1];
			for (int num4 = height - 1; num4 >= 0; num4--)
			{
				// Soft-mask index for this destination row, built the same way as in
				// Loop90_1Bit_NN.
				int num7 = (pBmpRect.Y + num4) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
				int num5 = (int)((float)num4 * xScale + offsetX);
				for (int j = 0; j < width; j++)
				{
					int num6 = num5 + array[j];
					if (sMaskData == null)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], ((oData[num6 >> 3] & (1 << (~num6 & 7))) != 0) ? num3 : num2, blendMode);
						continue;
					}
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[num7 + j] : byte.MaxValue, ((oData[num6 >> 3] & (1 << (~num6 & 7))) != 0) ? num3 : num2, blendMode, DimParams.None);
				}
			}
		}

		/// <summary>
		/// Mirrored rows as in Loop90Flip_1Bit_NN, with mask handling as in Loop90_Mask_1Bit_NN.
		/// </summary>
		protected unsafe void Loop90Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num++ * yScale) * m_iStride << 3;
			}
			int num2 = m_oPaletteEntries[0];
			int num3 = m_oPaletteEntries[1];
			byte[] oData = m_oData;
			for (int j = height - 1; j >= 0; j--)
			{
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + j * stride);
				int num4 = (int)((float)j * xScale + offsetX);
				for (int k = 0; k < width; k++)
				{
					int num5 = num4 + array[k];
					ptr[k] = APDFGraphics.ProcessMask(ptr[k], ((oData[num5 >> 3] & (1 << (~num5 & 7))) != 0) ? num3 : num2);
				}
			}
		}

		/// <summary>
		/// Mirrored form of Loop90_8Bit_NN; only the row offset table differs.
		/// </summary>
		protected unsafe void Loop90Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num = offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num++ * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				for (int num2 = height - 1; num2 >= 0; num2--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num2 * stride);
					int num3 = (int)((float)num2 * xScale + offsetX);
					for (int j = 0; j < width; j++)
					{
						ptr[j] = m_oPaletteEntries[oData[num3 + array[j]]];
					}
				}
				return;
			}
			// Opacity and dim are already in this palette, so the soft-mask branch passes
			// DimParams.None.
			int[] array2 = BuildTempPalette(fillOpacity, pDimParams);
			for (int num2 = height - 1; num2 >= 0; num2--)
			{
				int k = (pBmpRect.Y + num2) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num2 * stride);
				int num3 = (int)((float)num2 * xScale + offsetX);
				if (sMaskData == null)
				{
					for (int j = 0; j < width; j++)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], array2[oData[num3 + array[j]]], blendMode);
					}
				}
				else
				{
					for (int j = 0; j < width; j++)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[k + j] : byte.MaxValue, array2[oData[num3 + array[j]]], blendMode, DimParams.None);
					}
				}
			}
		}

		/// <summary>
		/// Mirrored form of Loop90_Mask_8Bit_NN, with rows counting up from offsetY.
		/// </summary>
		protected unsafe void Loop90Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num++ * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			for (int j = height - 1; j >= 0; j--)
			{
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + j * stride);
				int num2 = (int)((float)j * xScale + offsetX);
				for (int k = 0; k < width; k++)
				{
					ptr[k] = APDFGraphics.ProcessMask(ptr[k], m_oPaletteEntries[oData[num2 + array[k]]]);
				}
			}
		}

		/// <summary>
		/// Mirrored form of Loop90_24Bit_NN, with rows counting up from offsetY.
		/// </summary>
		protected unsafe void Loop90Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num2 = offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num2++ * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			if (num == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null)
			{
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
					{
						// Packs the three source bytes under an opaque alpha, as in the unflipped
						// 24-bit loop.
						ptr[j] = -16777216 | ((oData[num4 + array[j] + 2] * 256 + oData[num4 + array[j] + 1]) * 256 + oData[num4 + array[j]]);
					}
				}
				return;
			}
			if (pDimParams.IsNone && sMaskData == null)
			{
				// Opacity goes into the alpha byte, as in the unflipped 24-bit loop.
				num <<= 24;
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
					{
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], num | ((oData[num4 + array[j] + 2] * 256 + oData[num4 + array[j] + 1]) * 256 + oData[num4 + array[j]]), blendMode);
					}
				}
				return;
			}
			num <<= 24;
			for (int num3 = height - 1; num3 >= 0; num3--)
			{
				// Soft-mask index of this row's first pixel at the background width.
				int k = (pBmpRect.Y + num3) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
				int num4 = (int)((float)num3 * xScale + offsetX) * 3;
				for (int j = 0; j < width; j++)
				{
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[k + j] : byte.MaxValue, num | ((oData[num4 + array[j] + 2] * 256 + oData[num4 + array[j] + 1]) * 256 + oData[num4 + array[j]]), blendMode, pDimParams);
				}
			}
		}

		/// <summary>
		/// Mirrored form of Loop90_32Bit_NN; the four paths and the alpha scaling are the same.
		/// </summary>
		protected unsafe void Loop90Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int num2 = offsetY;
			int[] array = new int[width];
			for (int i = 0; i < width; i++)
			{
				array[i] = (int)((float)num2++ * yScale) * m_iStride;
			}
			byte[] oData = m_oData;
			if (num == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && sMaskData == null)
			{
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						int num5 = num4 + array[j];
						if (oData[num5 + 3] == byte.MaxValue)
						{
							ptr[j] = -16777216 | (oData[num5 + 2] * 256 + oData[num5 + 1]) * 256 + oData[num5];
						}
						else
						{
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], (((oData[num5 + 3] << 8) | oData[num5 + 2]) << 8 | oData[num5 + 1]) << 8 | oData[num5], blendMode);
						}
					}
				}
				return;
			}
			if (pDimParams.IsNone && sMaskData == null)
			{
				num <<= 16;
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						int num5 = num4 + array[j];
						// 16711680 is 255 << 16, full opacity after the shift above.
						if (num == 16711680)
						{
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], (((oData[num5 + 3] << 8) | oData[num5 + 2]) << 8 | oData[num5 + 1]) << 8 | oData[num5], blendMode);
						}
						else if (oData[num5 + 3] == byte.MaxValue)
						{
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], num << 8 | ((oData[num5 + 2] << 8 | oData[num5 + 1]) << 8) | oData[num5], blendMode);
						}
						else
						{
							// Alpha scaled by opacity into the top byte, as traced in
							// Loop90_32Bit_NN.
							ptr[j] = APDFGraphics.ProcessColor(ptr[j], (oData[num5 + 3] * num & unchecked((int)0xFF000000)) | (((oData[num5 + 2] << 8) | oData[num5 + 1]) << 8 | oData[num5]), blendMode);
						}
					}
				}
				return;
			}
			// Dim without a soft mask, at unshifted full opacity.
			if (num == 255 && sMaskData == null)
			{
				for (int num3 = height - 1; num3 >= 0; num3--)
				{
					int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
					int num4 = (int)((float)num3 * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						int num5 = num4 + array[j];
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], byte.MaxValue, (((oData[num5 + 3] << 8) | oData[num5 + 2]) << 8 | oData[num5 + 1]) << 8 | oData[num5], blendMode, pDimParams);
					}
				}
				return;
			}
			// General path combining scaled alpha, the soft mask and dim.
			num <<= 16;
			for (int num3 = height - 1; num3 >= 0; num3--)
			{
				int k = (pBmpRect.Y + num3) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)pBmpData.Scan0 + num3 * stride);
				int num4 = (int)((float)num3 * xScale + offsetX) * 4;
				for (int j = 0; j < width; j++)
				{
					int num5 = num4 + array[j];
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[k + j] : byte.MaxValue, (oData[num5 + 3] * num & unchecked((int)0xFF000000)) | (((oData[num5 + 2] << 8) | oData[num5 + 1]) << 8 | oData[num5]), blendMode, pDimParams);
				}
			}
		}
	}
}
