/*
 * Renders a source image held in m_oData onto a 32-bit destination bitmap locked as BitmapData,
 * walking destination rows from the bottom up. In the Loop270 methods each destination row reads
 * one source column and each destination column reads one source row. Row offsets and vertical
 * fractions are precomputed into per-column tables before the row loop, and each pixel is
 * interpolated bilinearly from four neighbours; the Flip variants walk source rows in reverse.
 * LoopOther_1Bit_HBC instead maps each destination pixel through the affine matrix cm and averages
 * a box of source bits. Every method first picks a ColorType: Simple writes most pixels directly,
 * Mid passes them to APDFGraphics.ProcessColor with the blend mode, and Full also passes a
 * soft-mask byte and a dim value or -1.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Four bytes per source pixel. Destination row k, counted from the bottom, reads source
		/// column offsetX + k*xScale, and destination column j reads source row (offsetY +
		/// j)*yScale. Each pixel is interpolated from the four neighbouring source pixels using
		/// weights in sixteenths.
		/// </summary>
		unsafe protected override void Loop270_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			// When the image's own transparency flag is SMask, the graphics state's soft mask is
			// not consulted, so sMaskData stays null and the Full path uses 255 as the mask byte.
			byte[] sMaskData = ((m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// The colour path is chosen once per call: Full for a dim value or a mask, Mid for
			// partial fill opacity or a non-zero blend mode, otherwise Simple.
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0)
			{
				colorType = ColorType.Mid;
			}
			// Moves the opacity into bits 8-15 so it can be compared with, and multiplied by,
			// interpolated sums that carry their byte there; 255 becomes 65280.
			fillOpacity <<= 8;
			// Per-column tables: the byte offset of the upper source row, the offset of the row
			// below it, and the vertical fraction in sixteenths (0-15). Example: yScale 0.5,
			// offsetY 3, column 0 gives 1.5, so row 1 with fraction 8.
			int[] array = new int[width];
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int num = offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)(num++) * yScale;
				array[i] = (int)num2 * m_iStride;
				array2[i] = array[i] + m_iStride;
				array3[i] = (byte)((num2 - (float)(int)num2) * 16f);
			}
			// Source rows grow with the column index here, so only trailing columns can point past
			// the data. Working from the end, each column whose lower row would start beyond
			// m_oData is clamped to its upper row with zero weight, and the loop stops at the
			// first column that fits.
			for (int num3 = width - 1; num3 > -1; num3--)
			{
				if (array2[num3] < m_oData.Length)
				{
					break;
				}
				array2[num3] = array[num3];
				array3[num3] = 0;
			}
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			byte[] oData = m_oData;
			for (int num9 = height - 1; num9 >= 0; num9--)
			{
				// Index of this destination row's first pixel in the soft mask, which is laid out
				// with the background rectangle's width and offset by the bitmap rectangle's
				// origin.
				int num10 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num9 * stride);
				float num11 = (float)(num4++) * xScale + (float)offsetX;
				int num12 = (int)num11;
				int num13 = num12 + 1;
				// The last source column has no right neighbour, so the same column is sampled
				// twice.
				if (num13 == m_iWidth)
				{
					num13 = num12;
				}
				// Horizontal fraction in sixteenths. Together with the vertical fraction it yields
				// four weights that sum to 256; e.g. fx 4 and fy 8 give 96, 96, 32 and 32.
				int num14 = (int)((num11 - (float)num12) * 16f);
				int num15 = 16 - num14;
				// Column indices become byte offsets at four bytes per pixel.
				num12 *= 4;
				num13 *= 4;
				for (int j = 0; j < width; j++)
				{
					int num16 = array3[j];
					// Weight pairing: num20 is upper row/left column, num17 lower/left, num21
					// upper/right, num18 lower/right.
					int num17 = num15 * num16;
					int num18 = num14 * num16;
					int num19 = 16 - num16;
					int num20 = num15 * num19;
					int num21 = num14 * num19;
					int num22 = array[j];
					int num23 = array2[j];
					int num24;
					// Each channel sum is at most 255*256 = 65280, so masking with 0xFF00 leaves
					// the interpolated byte in bits 8-15. Byte 0 is shifted down to bits 0-7, byte
					// 1 stays in 8-15 and byte 2 moves to 16-23.
					num5 = (((oData[num24 = num22 + num12] * num20 + oData[num24 = num23 + num12] * num17 + oData[num24 = num22 + num13] * num21 + oData[num24 = num23 + num13] * num18) & 0xFF00) >> 8);
					num6 = ((oData[num24 = num22 + num12 + 1] * num20 + oData[num24 = num23 + num12 + 1] * num17 + oData[num24 = num22 + num13 + 1] * num21 + oData[num24 = num23 + num13 + 1] * num18) & 0xFF00);
					num7 = ((oData[num24 = num22 + num12 + 2] * num20 + oData[num24 = num23 + num12 + 2] * num17 + oData[num24 = num22 + num13 + 2] * num21 + oData[num24 = num23 + num13 + 2] * num18) & 0xFF00) * 256;
					// A fill opacity of zero draws nothing and leaves the destination pixel as it
					// was.
					if (fillOpacity == 0)
					{
						continue;
					}
					// At full fill opacity the interpolated fourth byte is moved straight into
					// bits 24-31.
					if (fillOpacity == 65280)
					{
						num8 = ((oData[num24 = num22 + num12 + 3] * num20 + oData[num24 = num23 + num12 + 3] * num17 + oData[num24 = num22 + num13 + 3] * num21 + oData[num24 = num23 + num13 + 3] * num18) & 0xFF00) << 16;
					}
					else
					{
						// Otherwise a transparent source pixel is skipped and a fully opaque one
						// takes the fill opacity. Anything else uses the product, whose top byte
						// is about alpha*opacity/256; e.g. 128 and 128 give 64.
						num8 = oData[num24 = num22 + num12 + 3] * num20 + oData[num24 = num23 + num12 + 3] * num17 + oData[num24 = num22 + num13 + 3] * num21 + oData[num24 = num23 + num13 + 3] * num18 & 0xFF00;
						if (num8 == 0)
						{
							continue;
						}
						num8 = ((num8 != 65280) ? (num8 * fillOpacity & -16777216) : (fillOpacity << 16));
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// On the Simple path a fully opaque result is written directly, while
						// partial alpha still goes through ProcessColor.
						if (num8 == -16777216)
						{
							ptr[j] = -16777216 | num7 | num6 | num5;
							continue;
						}
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], num8 | num7 | num6 | num5, blendMode);
						continue;
					case ColorType.Mid:
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], num8 | num7 | num6 | num5, blendMode);
						continue;
					case ColorType.Full:
						break;
					default:
						continue;
					}
					// The Full path hands ProcessColor this pixel's soft-mask byte (255 without a
					// mask) together with the dim value.
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[num10 + j] : byte.MaxValue, num8 | num7 | num6 | num5, blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// 1-bit source with the same rotation, except destination column j reads source row
		/// (width-1-offsetY-j)*yScale, so columns run in reverse. Weights are floats, and the
		/// weighted coverage of set bits selects an entry of m_oAlaisPalette.
		/// </summary>
		unsafe protected override void Loop270Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			int[] array = new int[width];
			int[] array2 = new int[width];
			float[] array3 = new float[width];
			int num = width - 1 - offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)(num--) * yScale;
				array[i] = (int)num2 * m_iStride;
				array2[i] = array[i] + m_iStride;
				array3[i] = num2 - (float)(int)num2;
			}
			// Source rows fall as the column index grows, so out-of-range lower rows sit at the
			// front. Clamping therefore walks forward and stops at the first column that fits.
			for (int j = 0; j < width; j++)
			{
				if (array2[j] < m_oData.Length)
				{
					break;
				}
				array2[j] = array[j];
				array3[j] = 0f;
			}
			int num3 = 0;
			byte[] oData = m_oData;
			for (int num4 = height - 1; num4 >= 0; num4--)
			{
				int num5 = (pBmpRect.Y + num4) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
				float num6 = (float)(num3++) * xScale + (float)offsetX;
				int num7 = (int)num6;
				int num8 = num7 + 1;
				if (num8 == m_iWidth)
				{
					num8 = num7;
				}
				float num9 = num6 - (float)num7;
				float num10 = 1f - num9;
				// Bits are stored most significant first. The mask for column x is 1 << (7 - x %
				// 8) and its byte is x / 8; e.g. column 10 gives byte 1 and mask 0x20.
				int num11 = 1 << (~num7 & 7);
				int num12 = 1 << (~num8 & 7);
				num7 >>= 3;
				num8 >>= 3;
				for (int k = 0; k < width; k++)
				{
					float num13 = array3[k];
					float num14 = 1f - num13;
					int num15 = array[k];
					int num16 = array2[k];
					// Coverage is the sum of the bilinear weights of the set neighbours, between 0
					// and 1, and times 100 it indexes the palette. E.g. fractions 0.25 across and
					// 0.5 down with only the upper-left bit set give 0.75*0.5 = 0.375, so entry
					// 37.
					float num17 = (((oData[num15 + num7] & num11) == 0) ? 0f : (num10 * num14)) + (((oData[num16 + num7] & num11) != 0) ? num10 * num13 : 0f) + (((oData[num15 + num8] & num12) == 0) ? 0f : (num9 * num14)) + (((oData[num16 + num8] & num12) != 0) ? num9 * num13 : 0f);
					switch (colorType)
					{
					case ColorType.Simple:
						ptr[k] = m_oAlaisPalette[(int)(num17 * 100f)];
						continue;
					case ColorType.Mid:
						ptr[k] = APDFGraphics.ProcessColor(ptr[k], m_oAlaisPalette[(int)(num17 * 100f)], blendMode);
						continue;
					case ColorType.Full:
						break;
					default:
						continue;
					}
					// The dim value is passed as -1 on this path.
					ptr[k] = APDFGraphics.ProcessColor(ptr[k], (sMaskData != null) ? sMaskData[num5 + k] : byte.MaxValue, m_oAlaisPalette[(int)(num17 * 100f)], blendMode, -1);
				}
			}
		}
		
		/// <summary>
		/// 8-bit indexed source with the flipped rotation of the 1-bit loop. Each source byte is
		/// looked up in a palette of packed colours, and the four neighbouring colours are
		/// interpolated channel by channel.
		/// </summary>
		unsafe protected override void Loop270Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// Fill opacity and the dim value go into this palette; ProcessColor below receives -1
			// as its dim value.
			int[] array = BuildTempPalette(fillOpacity, pDimValue);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			int num = width - 1 - offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)(num--) * yScale;
				array2[i] = (int)num2 * m_iStride;
				array3[i] = array2[i] + m_iStride;
				array4[i] = (byte)((num2 - (float)(int)num2) * 16f);
			}
			for (int j = 0; j < width; j++)
			{
				if (array3[j] < m_oData.Length)
				{
					break;
				}
				array3[j] = array2[j];
				array4[j] = 0;
			}
			int num3 = 0;
			byte[] oData = m_oData;
			for (int num4 = height - 1; num4 >= 0; num4--)
			{
				int num5 = (pBmpRect.Y + num4) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
				float num6 = (float)(num3++) * xScale + (float)offsetX;
				int num7 = (int)num6;
				int num8 = num7 + 1;
				if (num8 == m_iWidth)
				{
					num8 = num7;
				}
				int num9 = (int)((num6 - (float)num7) * 16f);
				int num10 = 16 - num9;
				for (int k = 0; k < width; k++)
				{
					int num11 = array4[k];
					int num12 = num10 * num11;
					int num13 = num9 * num11;
					int num14 = 16 - num11;
					int num15 = num10 * num14;
					int num16 = num9 * num14;
					int num17 = array2[k];
					int num18 = array3[k];
					// Neighbours: num19 is upper left, num20 upper right, num21 lower left and
					// num22 lower right, each paired with the matching weight.
					int num19 = array[oData[num17 + num7]];
					int num20 = array[oData[num17 + num8]];
					int num21 = array[oData[num18 + num7]];
					int num22 = array[oData[num18 + num8]];
					switch (colorType)
					{
					case ColorType.Simple:
					{
						// Each channel is masked in place, multiplied by its weight and summed,
						// then the byte above the channel is kept. Blue lands in bits 8-15 and
						// shifts to 0-7, and green lands in 16-23 and shifts to 8-15. Red can
						// reach bit 31, so it is shifted before being masked to 16-23. Palette
						// alpha is ignored here and the pixel is written opaque.
						int num23 = ((((num19 & 0xFF) * num15 + (num21 & 0xFF) * num12 + (num20 & 0xFF) * num16 + (num22 & 0xFF) * num13) & 0xFF00) >> 8) | ((((num19 & 0xFF00) * num15 + (num21 & 0xFF00) * num12 + (num20 & 0xFF00) * num16 + (num22 & 0xFF00) * num13) & 0xFF0000) >> 8) | (((num19 & 0xFF0000) * num15 + (num21 & 0xFF0000) * num12 + (num20 & 0xFF0000) * num16 + (num22 & 0xFF0000) * num13) >> 8 & 0xFF0000);
						ptr[k] = -16777216 | num23;
						break;
					}
					case ColorType.Mid:
					{
						// Mid and Full also interpolate alpha: it is shifted down to bits 16-23
						// before weighting, so its result lands in bits 24-31.
						int num23 = ((((num19 & 0xFF) * num15 + (num21 & 0xFF) * num12 + (num20 & 0xFF) * num16 + (num22 & 0xFF) * num13) & 0xFF00) >> 8) | ((((num19 & 0xFF00) * num15 + (num21 & 0xFF00) * num12 + (num20 & 0xFF00) * num16 + (num22 & 0xFF00) * num13) & 0xFF0000) >> 8) | (((num19 & 0xFF0000) * num15 + (num21 & 0xFF0000) * num12 + (num20 & 0xFF0000) * num16 + (num22 & 0xFF0000) * num13) >> 8 & 0xFF0000) | ((((num19 >> 8) & 0xFF0000) * num15 + ((num21 >> 8) & 0xFF0000) * num12 + ((num20 >> 8) & 0xFF0000) * num16 + ((num22 >> 8) & 0xFF0000) * num13) & -16777216);
						ptr[k] = APDFGraphics.ProcessColor(ptr[k], num23, blendMode);
						break;
					}
					case ColorType.Full:
					{
						int num23 = ((((num19 & 0xFF) * num15 + (num21 & 0xFF) * num12 + (num20 & 0xFF) * num16 + (num22 & 0xFF) * num13) & 0xFF00) >> 8) | ((((num19 & 0xFF00) * num15 + (num21 & 0xFF00) * num12 + (num20 & 0xFF00) * num16 + (num22 & 0xFF00) * num13) & 0xFF0000) >> 8) | (((num19 & 0xFF0000) * num15 + (num21 & 0xFF0000) * num12 + (num20 & 0xFF0000) * num16 + (num22 & 0xFF0000) * num13) >> 8 & 0xFF0000) | ((((num19 >> 8) & 0xFF0000) * num15 + ((num21 >> 8) & 0xFF0000) * num12 + ((num20 >> 8) & 0xFF0000) * num16 + ((num22 >> 8) & 0xFF0000) * num13) & -16777216);
						ptr[k] = APDFGraphics.ProcessColor(ptr[k], (sMaskData != null) ? sMaskData[num5 + k] : byte.MaxValue, num23, blendMode, -1);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// 24-bit source with the flipped rotation, three bytes per pixel; alpha comes from the
		/// fill opacity alone.
		/// </summary>
		unsafe protected override void Loop270Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// The fill opacity becomes the alpha byte in bits 24-31 for the Mid and Full paths,
			// while Simple writes 0xFF there instead.
			fillOpacity <<= 24;
			int[] array = new int[width];
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int num = width - 1 - offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)(num--) * yScale;
				array[i] = (int)num2 * m_iStride;
				array2[i] = array[i] + m_iStride;
				array3[i] = (byte)((num2 - (float)(int)num2) * 16f);
			}
			for (int j = 0; j < width; j++)
			{
				if (array2[j] < m_oData.Length)
				{
					break;
				}
				array2[j] = array[j];
				array3[j] = 0;
			}
			int num3 = 0;
			byte[] oData = m_oData;
			for (int num4 = height - 1; num4 >= 0; num4--)
			{
				int num5 = (pBmpRect.Y + num4) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
				float num6 = (float)(num3++) * xScale + (float)offsetX;
				int num7 = (int)num6;
				int num8 = num7 + 1;
				if (num8 == m_iWidth)
				{
					num8 = num7;
				}
				int num9 = (int)((num6 - (float)num7) * 16f);
				int num10 = 16 - num9;
				// Column indices become byte offsets at three bytes per pixel.
				num7 *= 3;
				num8 *= 3;
				for (int k = 0; k < width; k++)
				{
					int num11 = array3[k];
					int num12 = 16 - num11;
					int num13 = num10 * num12;
					int num14 = num10 * num11;
					int num15 = num9 * num12;
					int num16 = num9 * num11;
					int num17 = array[k];
					int num18 = array2[k];
					int num19;
					// Same weighting and byte placement as the 32-bit loops; num13 is upper/left,
					// num14 lower/left, num15 upper/right and num16 lower/right.
					int num20 = (((oData[num19 = num17 + num7] * num13 + oData[num19 = num18 + num7] * num14 + oData[num19 = num17 + num8] * num15 + oData[num19 = num18 + num8] * num16) & 0xFF00) >> 8);
					int num21 = oData[num19 = num17 + num7 + 1] * num13 + oData[num19 = num18 + num7 + 1] * num14 + oData[num19 = num17 + num8 + 1] * num15 + oData[num19 = num18 + num8 + 1] * num16 & 0xFF00;
					int num22 = (oData[num19 = num17 + num7 + 2] * num13 + oData[num19 = num18 + num7 + 2] * num14 + oData[num19 = num17 + num8 + 2] * num15 + oData[num19 = num18 + num8 + 2] * num16 & 0xFF00) * 256;
					switch (colorType)
					{
					case ColorType.Simple:
						ptr[k] = -16777216 | num22 | num21 | num20;
						continue;
					case ColorType.Mid:
						ptr[k] = APDFGraphics.ProcessColor(ptr[k], fillOpacity | num22 | num21 | num20, blendMode);
						continue;
					case ColorType.Full:
						break;
					default:
						continue;
					}
					ptr[k] = APDFGraphics.ProcessColor(ptr[k], (sMaskData != null) ? sMaskData[num5 + k] : byte.MaxValue, fillOpacity | num22 | num21 | num20, blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// Matches Loop270_32Bit_BiL except that source rows run in reverse (starting at
		/// width-1-offsetY) and clamping proceeds from the first column.
		/// </summary>
		unsafe protected override void Loop270Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0)
			{
				colorType = ColorType.Mid;
			}
			fillOpacity <<= 8;
			int[] array = new int[width];
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int num = width - 1 - offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)(num--) * yScale;
				array[i] = (int)num2 * m_iStride;
				array2[i] = array[i] + m_iStride;
				array3[i] = (byte)((num2 - (float)(int)num2) * 16f);
			}
			// Source rows decrease with the column here, so any overflowing lower row is at the
			// front and clamping walks forward.
			for (int num3 = 0; num3 < width; num3++)
			{
				if (array2[num3] < m_oData.Length)
				{
					break;
				}
				array2[num3] = array[num3];
				array3[num3] = 0;
			}
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			byte[] oData = m_oData;
			for (int num9 = height - 1; num9 >= 0; num9--)
			{
				int num10 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num9 * stride);
				float num11 = (float)(num4++) * xScale + (float)offsetX;
				int num12 = (int)num11;
				int num13 = num12 + 1;
				if (num13 == m_iWidth)
				{
					num13 = num12;
				}
				int num14 = (int)((num11 - (float)num12) * 16f);
				int num15 = 16 - num14;
				num12 *= 4;
				num13 *= 4;
				for (int j = 0; j < width; j++)
				{
					int num16 = array3[j];
					int num17 = num15 * num16;
					int num18 = num14 * num16;
					int num19 = 16 - num16;
					int num20 = num15 * num19;
					int num21 = num14 * num19;
					int num22 = array[j];
					int num23 = array2[j];
					int num24;
					num5 = (((oData[num24 = num22 + num12] * num20 + oData[num24 = num23 + num12] * num17 + oData[num24 = num22 + num13] * num21 + oData[num24 = num23 + num13] * num18) & 0xFF00) >> 8);
					num6 = ((oData[num24 = num22 + num12 + 1] * num20 + oData[num24 = num23 + num12 + 1] * num17 + oData[num24 = num22 + num13 + 1] * num21 + oData[num24 = num23 + num13 + 1] * num18) & 0xFF00);
					num7 = ((oData[num24 = num22 + num12 + 2] * num20 + oData[num24 = num23 + num12 + 2] * num17 + oData[num24 = num22 + num13 + 2] * num21 + oData[num24 = num23 + num13 + 2] * num18) & 0xFF00) * 256;
					if (fillOpacity == 0)
					{
						continue;
					}
					if (fillOpacity == 65280)
					{
						num8 = ((oData[num24 = num22 + num12 + 3] * num20 + oData[num24 = num23 + num12 + 3] * num17 + oData[num24 = num22 + num13 + 3] * num21 + oData[num24 = num23 + num13 + 3] * num18) & 0xFF00) << 16;
					}
					else
					{
						num8 = oData[num24 = num22 + num12 + 3] * num20 + oData[num24 = num23 + num12 + 3] * num17 + oData[num24 = num22 + num13 + 3] * num21 + oData[num24 = num23 + num13 + 3] * num18 & 0xFF00;
						if (num8 == 0)
						{
							continue;
						}
						// Example: source alpha 255 with fill opacity 200 puts 200 in the top
						// byte; source alpha 0 was already skipped above.
						num8 = ((num8 != 65280) ? (num8 * fillOpacity & -16777216) : (fillOpacity << 16));
					}
					switch (colorType)
					{
					case ColorType.Simple:
						if (num8 == -16777216)
						{
							ptr[j] = -16777216 | num7 | num6 | num5;
							continue;
						}
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], num8 | num7 | num6 | num5, blendMode);
						continue;
					case ColorType.Mid:
						ptr[j] = APDFGraphics.ProcessColor(ptr[j], num8 | num7 | num6 | num5, blendMode);
						continue;
					case ColorType.Full:
						break;
					default:
						continue;
					}
					ptr[j] = APDFGraphics.ProcessColor(ptr[j], (sMaskData != null) ? sMaskData[num10 + j] : byte.MaxValue, num8 | num7 | num6 | num5, blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// 1-bit source through a general matrix. Each destination pixel is mapped to a source
		/// point by cm, and the set bits inside a box of one destination pixel's footprint around
		/// that point are summed with fractional edge weights to pick a palette entry.
		/// </summary>
		unsafe protected override void LoopOther_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData);
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			// Lengths of the two edges from pPoints[0] give the drawn image's size in destination
			// pixels, so num3 and num4 become source pixels per destination pixel across and down.
			float num = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
			float num2 = GraphicUtil.LineLength(pPoints[0], pPoints[2]);
			ColorType colorType = ColorType.Simple;
			if (sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			float num3 = (float)m_iWidth / num;
			float num4 = (float)m_iHeight / num2;
			// num5 scales a fully set box to 100; e.g. with 2 source pixels per destination pixel
			// both ways, the box area is 4 and num5 is 25. The halved values then serve as
			// half-widths of the box.
			float num5 = 100f / (num4 * num3);
			num4 /= 2f;
			num3 /= 2f;
			// Per-row and per-column weights, set to 1 through index m_iHeight and m_iWidth. For
			// each pixel only the first and last box entries get fractional coverage, and they are
			// reset to 1 afterwards, so the tables are all ones between pixels.
			float[] array = new float[m_iHeight + 2];
			float[] array2 = new float[m_iWidth + 2];
			for (int num6 = m_iHeight; num6 >= 0; num6--)
			{
				array[num6] = 1f;
			}
			for (int num7 = m_iWidth; num7 >= 0; num7--)
			{
				array2[num7] = 1f;
			}
			// flag marks a box clipped at an image edge; such a box's coverage is divided by its
			// actual weight total instead of the nominal area.
			bool flag = false;
			float num8 = 0f;
			byte[] oData = m_oData;
			float num9 = cm[0];
			float num10 = cm[1];
			float num11 = cm[2];
			float num12 = cm[3];
			float num13 = cm[4];
			float num14 = cm[5];
			for (int num15 = height - 1; num15 >= 0; num15--)
			{
				int num16 = (pBmpRect.Y + num15) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num15 * stride);
				float num17 = offsetY + (float)num15;
				float num18 = offsetX - 1f;
				// Row-dependent part of the affine map, computed once per row: source x = cm[0]*x
				// + cm[2]*y + cm[4] and source y = cm[1]*x + cm[3]*y + cm[5].
				float num19 = num11 * num17 + num13;
				float num20 = num12 * num17 + num14;
				for (int num21 = 0; num21 < width; num21++)
				{
					num18 += 1f;
					float num22 = num9 * num18 + num19;
					float num23 = num10 * num18 + num20;
					// Destination pixels whose source point falls outside the image are left
					// untouched.
					if (num22 >= 0f && num23 >= 0f && num22 < (float)m_iWidth && num23 < (float)m_iHeight)
					{
						float num24 = num23 - num4;
						float num25 = num23 + num4;
						int num26 = (int)num24;
						int num27 = (int)num25;
						// The partly covered first box row gets 1 minus its fraction. A box
						// starting at or above row 0 is clipped to row 0 and flagged. Example:
						// num23 5.3 with half-height 1 gives rows 4..6 weighted 0.7, 1 and 0.3.
						if (num26 > 0)
						{
							array[num26] = 1f - (num24 - (float)num26);
						}
						else
						{
							num26 = 0;
							flag = true;
						}
						// The last box row gets its fraction as weight; a box reaching the bottom
						// is clipped to the last row and flagged.
						if (num27 < m_iHeight)
						{
							array[num27] = num25 - (float)num27;
						}
						else
						{
							num27 = m_iHeight - 1;
							flag = true;
						}
						// Byte offset of the first box row; it advances by one stride per row
						// inside the sum.
						int num28 = num26 * m_iStride;
						float num29 = num22 - num3;
						float num30 = num22 + num3;
						int num31 = (int)num29;
						int num32 = (int)num30;
						// Columns are weighted and clipped in the same way as rows, flagging a box
						// that touches either side.
						if (num31 > 0)
						{
							array2[num31] = 1f - (num29 - (float)num31);
						}
						else
						{
							num31 = 0;
							flag = true;
						}
						if (num32 < m_iWidth)
						{
							array2[num32] = num30 - (float)num32;
						}
						else
						{
							num32 = m_iWidth - 1;
							flag = true;
						}
						float num33 = 0f;
						if (!flag)
						{
							for (int i = num26; i <= num27; i++)
							{
								for (int j = num31; j <= num32; j++)
								{
									// Tests the bit for column j, stored most significant bit
									// first.
									if ((oData[num28 + (j >> 3)] & (1 << (~j & 7))) > 0)
									{
										num33 += array2[j] * array[i];
									}
								}
								num28 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								ptr[num21] = m_oAlaisPalette[(int)(num33 * num5)];
								break;
							case ColorType.Mid:
								ptr[num21] = APDFGraphics.ProcessColor(ptr[num21], m_oAlaisPalette[(int)(num33 * num5)], blendMode);
								break;
							case ColorType.Full:
								ptr[num21] = APDFGraphics.ProcessColor(ptr[num21], (sMaskData != null) ? sMaskData[num16 + num21] : byte.MaxValue, m_oAlaisPalette[(int)(num33 * num5)], blendMode, -1);
								break;
							}
							// Restores the edge weights to 1 before the next pixel.
							array2[num31] = (array2[num32] = 1f);
							array[num26] = (array[num27] = 1f);
						}
						else
						{
							// flag is cleared for the next pixel, and the weight total num8 is
							// summed alongside the coverage, so a fully set clipped box still maps
							// to entry 100.
							flag = false;
							num8 = 0f;
							for (int i = num26; i <= num27; i++)
							{
								for (int j = num31; j <= num32; j++)
								{
									float num34;
									num8 += (num34 = array2[j] * array[i]);
									if ((oData[num28 + (j >> 3)] & (1 << (~j & 7))) > 0)
									{
										num33 += num34;
									}
								}
								num28 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								ptr[num21] = m_oAlaisPalette[(int)(num33 / num8 * 100f)];
								break;
							case ColorType.Mid:
								ptr[num21] = APDFGraphics.ProcessColor(ptr[num21], m_oAlaisPalette[(int)(num33 / num8 * 100f)], blendMode);
								break;
							case ColorType.Full:
								ptr[num21] = APDFGraphics.ProcessColor(ptr[num21], (sMaskData != null) ? sMaskData[num16 + num21] : byte.MaxValue, m_oAlaisPalette[(int)(num33 / num8 * 100f)], blendMode, -1);
								break;
							}
							array2[num31] = (array2[num32] = 1f);
							array[num26] = (array[num27] = 1f);
						}
					}
				}
			}
		}
	}
}
