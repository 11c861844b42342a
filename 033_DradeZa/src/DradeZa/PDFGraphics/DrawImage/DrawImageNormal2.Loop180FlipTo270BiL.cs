/*
 * Draws a source image that has already been decoded into the m_oData buffer into a locked 32-bit
 * destination bitmap, using bilinear filtering. One group of methods reverses the column order
 * while keeping rows in order, and the other maps destination columns to source rows and
 * destination rows to source columns. Each method first picks a colour path: Simple writes pixels
 * directly, Mid blends with the current pixel through BlendColor, and Full also blends with a
 * per-pixel mask byte taken from the graphics state's SMaskData. It then precomputes per-column
 * sample positions and weights, and walks destination rows from bottom to top.
 */
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Utils;
using DradeZa.PDFUtility;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Samples a 1-bit-per-pixel source whose bits are packed with the most significant bit
		/// first, then turns each bilinear coverage value in the range 0 to 1 into a colour from
		/// fwk.
		/// </summary>
		protected unsafe void Loop180Flip_1Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity  = pPDFGraphics.FillOpacity;
			// Mask bytes are read from the graphics state only when the image's own transparency
			// is not an SMask; otherwise mData stays null and the Full path is not chosen on its
			// account.
			byte[] mData = ((m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// Mask data forces Full. Otherwise any opacity below 255, a non-Normal blend mode or
			// any transparency flag selects Mid. Only a fully opaque, Normal, flag-free draw
			// writes pixels without reading the destination.
			if (mData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			int[] array = new int[width];
			int[] array2 = new int[width];
			float[] array3 = new float[width];
			// Destination column i samples source x = (width - 1 - offsetX - i) * xScale, so the
			// columns come out mirrored. array holds the left neighbour, array2 the right
			// neighbour and array3 the fractional weight of the right one.
			int num = width - 1 - offsetX;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)num-- * xScale;
				array[i] = (int)num2;
				array2[i] = array[i] + 1;
				array3[i] = num2 - (float)array[i];
			}
			// Only the leading columns are checked because they map to the largest source x. The
			// loop stops at the first column whose right neighbour is inside the image; it then
			// reuses the left pixel with weight 0 so nothing is read past the row.
			for (int j = 0; j < width && array2[j] >= m_iWidth; j++)
			{
				array2[j] = array[j];
				array3[j] = 0f;
			}
			byte[] mData2 = m_oData;
			int num3 = height - 1;
			while (num3 >= 0)
			{
				// num4 is the offset of this destination row inside the background-sized mask,
				// which is (pBmpRect.Y + row) * background width + pBmpRect.X. Column k's mask
				// byte is at num4 + k.
				int num4 = (pBmpRect.Y + num3) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
				float num5 = (float)offsetY + (float)num3 * yScale;
				int num6 = (int)num5;
				// Rows are not mirrored: destination row r samples source y = offsetY + r *
				// yScale. When the lower neighbour would be exactly m_iHeight, the same row is
				// used twice.
				int num7 = num6 + 1;
				if (num7 == m_iHeight)
				{
					num7 = num6;
				}
				float num8 = num5 - (float)num6;
				float num9 = 1f - num8;
				num6 *= m_iStride;
				num7 *= m_iStride;
				for (int k = 0; k < width; k++)
				{
					float num10 = array3[k];
					float num11 = 1f - num10;
					int num12 = array[k];
					int num13 = array2[k];
					// ~x & 7 equals 7 - (x mod 8), so pixel 0 of a byte tests bit 0x80 and pixel 7
					// tests bit 0x01. x >> 3 then gives the byte within the row.
					int num14 = 1 << (~num12 & 7);
					int num15 = 1 << (~num13 & 7);
					num12 >>= 3;
					num13 >>= 3;
					// Adds the bilinear weight of each of the four neighbours whose bit is set.
					// With fx = 0.25 and fy = 0.5, and only the top-left bit set, the coverage is
					// 0.75 * 0.5 = 0.375.
					float num16 = ((((mData2[num6 + num12] & num14) == 0) ? 0f : (num11 * num9)) + (((mData2[num7 + num12] & num14) == 0) ? 0f : (num11 * num8)) + (((mData2[num6 + num13] & num15) == 0) ? 0f : (num10 * num9))) + (((mData2[num7 + num13] & num15) == 0) ? 0f : (num10 * num8));
					switch (colorType)
					{
						case ColorType.Simple:
							// Coverage times 100 is truncated, so fwk is indexed from 0 to 100. In
							// the example above, 0.375 reads entry 37.
							ptr[k] = fwk[(int)(num16 * 100f)];
							break;
						case ColorType.Mid:
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], fwk[(int)(num16 * 100f)], blendMode);
							break;
						case ColorType.Full:
							// In the Full path the mask byte for this pixel and pDimValue go to
							// BlendColor together with the looked-up colour.
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], (mData == null) ? byte.MaxValue : mData[num4 + k], fwk[(int)(num16 * 100f)], blendMode, pDimValue);
							break;
					}
				}
				num3--;
			}
		}

		/// <summary>
		/// Samples an 8-bit indexed source. Each byte is mapped through a palette, and the four
		/// palette colours are interpolated per channel with integer weights in sixteenths.
		/// </summary>
		protected unsafe void Loop180Flip_8Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity  = pPDFGraphics.FillOpacity;
			byte[] mData = ((m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (mData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// The palette is built with the fill opacity and dimming value, so its entries already
			// carry any opacity in their top byte.
			int[] array = BuildTempPalette(fillOpacity, pDimValue);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			int num = width - 1 - offsetX;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)num-- * xScale;
				array2[i] = (int)num2;
				array3[i] = array2[i] + 1;
				// The horizontal fraction is truncated to sixteenths, giving 0 to 15. The later
				// weight products therefore always sum to 16 * 16 = 256.
				array4[i] = (byte)((num2 - (float)((int)num2)) * 16f);
			}
			for (int j = 0; j < width && array3[j] >= m_iWidth; j++)
			{
				array3[j] = array2[j];
				array4[j] = 0;
			}
			byte[] mData2 = m_oData;
			int num3 = height - 1;
			while (num3 >= 0)
			{
				int num4 = (pBmpRect.Y + num3) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
				float num5 = (float)offsetY + (float)num3 * yScale;
				int num6 = (int)num5;
				int num7 = num6 + 1;
				if (num7 == m_iHeight)
				{
					num7 = num6;
				}
				// The vertical fraction is quantised the same way. num8 weights the lower row and
				// num9 = 16 - num8 weights the upper row.
				int num8 = (int)((num5 - (float)num6) * 16f);
				int num9 = 16 - num8;
				num6 *= m_iStride;
				num7 *= m_iStride;
				for (int k = 0; k < width; k++)
				{
					int num10 = array4[k];
					// Each weight is a product of the two axis weights. For fx = 4 and fy = 8 this
					// gives 96 for top-left, 96 for bottom-left, 32 for top-right and 32 for
					// bottom-right, which sum to 256, so dividing by 256 returns each channel to
					// its 0 to 255 range.
					int num11 = num10 * num9;
					int num12 = num10 * num8;
					num10 = 16 - num10;
					int num13 = num10 * num9;
					int num14 = num10 * num8;
					int num15 = array2[k];
					int num16 = array3[k];
					int num17 = array[mData2[num6 + num15]];
					int num18 = array[mData2[num6 + num16]];
					int num19 = array[mData2[num7 + num15]];
					int num20 = array[mData2[num7 + num16]];
					// Each channel is masked in place before it is weighted. A blue sum of at most
					// 255 * 256 = 0xFF00 becomes a byte after >> 8. Green keeps its position
					// because its sum is masked with 0xFF0000 and then shifted back by 8.
					int num21 = ((num17 & 0xFF) * num13 + (num19 & 0xFF) * num14 + (num18 & 0xFF) * num11 + (num20 & 0xFF) * num12 & 0xFF00) >> 8;
					int num22 = ((num17 & 0xFF00) * num13 + (num19 & 0xFF00) * num14 + (num18 & 0xFF00) * num11 + (num20 & 0xFF00) * num12 & 0xFF0000) >> 8;
					// The red sum can reach 0xFF000000 and go negative as an int. It is therefore
					// shifted first and masked afterwards, which keeps only the red byte despite
					// the arithmetic shift.
					int num23 = ((num17 & 0xFF0000) * num13 + (num19 & 0xFF0000) * num14 + (num18 & 0xFF0000) * num11 + (num20 & 0xFF0000) * num12 >> 8) & 0xFF0000;
					switch (colorType)
					{
						case ColorType.Simple:
							// The Simple path discards the palette alpha and writes a fully opaque
							// pixel.
							ptr[k] = -16777216 | num23 | num22 | num21;
							break;
						case ColorType.Mid:
						{
							// Alpha is moved down to bit 16 before weighting so that its sum fits
							// in the top byte, and & -16777216 keeps that byte.
							int num24 = ((num17 >> 8) & 0xFF0000) * num13 + ((num19 >> 8) & 0xFF0000) * num14 + ((num18 >> 8) & 0xFF0000) * num11 + ((num20 >> 8) & 0xFF0000) * num12 & -16777216;
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], num24 | num23 | num22 | num21, blendMode);
							break;
						}
						case ColorType.Full:
						{
							int num25 = ((num17 >> 8) & 0xFF0000) * num13 + ((num19 >> 8) & 0xFF0000) * num14 + ((num18 >> 8) & 0xFF0000) * num11 + ((num20 >> 8) & 0xFF0000) * num12 & -16777216;
							// The Full path passes -1 as the dimming value here, because pDimValue
							// was already given to BuildTempPalette.
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], (mData == null) ? byte.MaxValue : mData[num4 + k], num25 | num23 | num22 | num21, blendMode, -1);
							break;
						}
					}
				}
				num3--;
			}
		}

		/// <summary>
		/// Samples a 3-bytes-per-pixel source and writes the three interpolated bytes as the low
		/// three bytes of each destination int, applying the fill opacity as alpha on the blending
		/// paths.
		/// </summary>
		protected unsafe void Loop180Flip_24Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity  = pPDFGraphics.FillOpacity;
			byte[] mData = ((m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// Unlike the indexed variants, any dimming value other than -1 forces the Full path
			// here, since no palette has applied it.
			if (pDimValue != -1 || mData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// The opacity is shifted into the alpha byte once, so 255 becomes 0xFF000000 and is
			// ORed into the colour on the Mid and Full paths.
			fillOpacity <<= 24;
			int[] array = new int[width];
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int num = width - 1 - offsetX;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)num-- * xScale;
				// Positions are kept as byte offsets within a row (pixel * 3). The right-edge test
				// below therefore compares against m_iWidth * 3.
				array[i] = (int)num2 * 3;
				array2[i] = array[i] + 3;
				array3[i] = (byte)((num2 - (float)((int)num2)) * 16f);
			}
			for (int j = 0; j < width && array2[j] >= m_iWidth * 3; j++)
			{
				array2[j] = array[j];
				array3[j] = 0;
			}
			byte[] mData2 = m_oData;
			int num3 = height - 1;
			while (num3 >= 0)
			{
				int num4 = (pBmpRect.Y + num3) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
				float num5 = (float)offsetY + (float)num3 * yScale;
				int num6 = (int)num5;
				int num7 = num6 + 1;
				if (num7 == m_iHeight)
				{
					num7 = num6;
				}
				int num8 = (int)((num5 - (float)num6) * 16f);
				int num9 = 16 - num8;
				num6 *= m_iStride;
				num7 *= m_iStride;
				for (int k = 0; k < width; k++)
				{
					int num10 = array3[k];
					int num11 = num10 * num9;
					int num12 = num10 * num8;
					num10 = 16 - num10;
					int num13 = num10 * num9;
					int num14 = num10 * num8;
					int num15 = array[k];
					int num16 = array2[k];
					// Source byte 0 goes to bits 0 to 7, byte 1 stays at bits 8 to 15 after its &
					// 0xFF00, and byte 2 is moved to bits 16 to 23 by << 8. Each is a 256-weighted
					// sum.
					int num17 = (mData2[num6 + num15] * num13 + mData2[num7 + num15] * num14 + mData2[num6 + num16] * num11 + mData2[num7 + num16] * num12 & 0xFF00) >> 8;
					int num18 = mData2[num6 + num15 + 1] * num13 + mData2[num7 + num15 + 1] * num14 + mData2[num6 + num16 + 1] * num11 + mData2[num7 + num16 + 1] * num12 & 0xFF00;
					int num19 = (mData2[num6 + num15 + 2] * num13 + mData2[num7 + num15 + 2] * num14 + mData2[num6 + num16 + 2] * num11 + mData2[num7 + num16 + 2] * num12 & 0xFF00) << 8;
					switch (colorType)
					{
						case ColorType.Simple:
							ptr[k] = -16777216 | num19 | num18 | num17;
							break;
						case ColorType.Mid:
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], fillOpacity | num19 | num18 | num17, blendMode);
							break;
						case ColorType.Full:
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], (mData == null) ? byte.MaxValue : mData[num4 + k], fillOpacity | num19 | num18 | num17, blendMode, pDimValue);
							break;
					}
				}
				num3--;
			}
		}

		/// <summary>
		/// Samples a 4-bytes-per-pixel source with its own alpha byte, combines that alpha with the
		/// fill opacity, and leaves destination pixels untouched wherever the resulting alpha is
		/// zero.
		/// </summary>
		protected unsafe void Loop180Flip_32Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity  = pPDFGraphics.FillOpacity;
			byte[] mData = ((m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || mData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}
			// Shifted by 8, the opacity lines up with the interpolated alpha kept in bits 8 to 15.
			// Full opacity is therefore 65280 (0xFF00).
			fillOpacity <<= 8;
			int[] array = new int[width];
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int num = width - 1 - offsetX;
			for (int i = 0; i < width; i++)
			{
				float num2 = (float)num-- * xScale;
				array[i] = (int)num2 * 4;
				array2[i] = array[i] + 4;
				array3[i] = (byte)((num2 - (float)((int)num2)) * 16f);
			}
			for (int j = 0; j < width && array2[j] >= m_iWidth * 4; j++)
			{
				array2[j] = array[j];
				array3[j] = 0;
			}
			byte[] mData2 = m_oData;
			int num3 = height - 1;
			while (num3 >= 0)
			{
				int num4 = (pBmpRect.Y + num3) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num3 * stride);
				float num5 = (float)offsetY + (float)num3 * yScale;
				int num6 = (int)num5;
				int num7 = num6 + 1;
				if (num7 == m_iHeight)
				{
					num7 = num6;
				}
				int num8 = (int)((num5 - (float)num6) * 16f);
				int num9 = 16 - num8;
				num6 *= m_iStride;
				num7 *= m_iStride;
				for (int k = 0; k < width; k++)
				{
					int num10 = array3[k];
					int num11 = num10 * num9;
					int num12 = num10 * num8;
					num10 = 16 - num10;
					int num13 = num10 * num9;
					int num14 = num10 * num8;
					int num15 = array[k];
					int num16 = array2[k];
					int num17 = (mData2[num6 + num15] * num13 + mData2[num7 + num15] * num14 + mData2[num6 + num16] * num11 + mData2[num7 + num16] * num12 & 0xFF00) >> 8;
					int num18 = mData2[num6 + num15 + 1] * num13 + mData2[num7 + num15 + 1] * num14 + mData2[num6 + num16 + 1] * num11 + mData2[num7 + num16 + 1] * num12 & 0xFF00;
					int num19 = (mData2[num6 + num15 + 2] * num13 + mData2[num7 + num15 + 2] * num14 + mData2[num6 + num16 + 2] * num11 + mData2[num7 + num16 + 2] * num12 & 0xFF00) << 8;
					// Zero fill opacity skips the pixel after the colour is computed, so nothing
					// is written.
					if (fillOpacity == 0)
					{
						continue;
					}
					int num20;
					// At full opacity the interpolated source alpha is used as it is, moved into
					// the top byte.
					if (fillOpacity == 65280)
					{
						num20 = (mData2[num6 + num15 + 3] * num13 + mData2[num7 + num15 + 3] * num14 + mData2[num6 + num16 + 3] * num11 + mData2[num7 + num16 + 3] * num12 & 0xFF00) << 16;
					}
					else
					{
						num20 = mData2[num6 + num15 + 3] * num13 + mData2[num7 + num15 + 3] * num14 + mData2[num6 + num16 + 3] * num11 + mData2[num7 + num16 + 3] * num12 & 0xFF00;
						// An interpolated alpha of 0 skips the pixel, and 65280 means all four
						// samples are opaque, so the fill opacity alone becomes alpha. Otherwise
						// the product gives the top byte: alpha 128 (0x8000) times opacity 128
						// (0x8000) is 0x40000000, which is alpha 64.
						switch (num20)
						{
							case 0:
								continue;
							case 65280:
								num20 = fillOpacity << 16;
								break;
							default:
								num20 = num20 * fillOpacity & -16777216;
								break;
						}
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// Fully opaque results are written directly. Anything with partial
							// alpha is still blended even on the Simple path.
							if (num20 == -16777216)
							{
								ptr[k] = -16777216 | num19 | num18 | num17;
							}
							else
							{
								ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], num20 | num19 | num18 | num17, blendMode);
							}
							break;
						case ColorType.Mid:
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], num20 | num19 | num18 | num17, blendMode);
							break;
						case ColorType.Full:
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], (mData == null) ? byte.MaxValue : mData[num4 + k], num20 | num19 | num18 | num17, blendMode, pDimValue);
							break;
					}
				}
				num3--;
			}
		}

		/// <summary>
		/// Samples a 1-bit source with the axes exchanged: destination column j reads source row
		/// offsetY + j, scaled by yScale, and destination row r reads source column (height - 1 -
		/// r) * xScale + offsetX.
		/// </summary>
		protected unsafe void Loop270_1Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity  = pPDFGraphics.FillOpacity;
			byte[] mData = ((m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (mData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			int[] array = new int[width];
			int[] array2 = new int[width];
			float[] array3 = new float[width];
			// Per-column entries hold byte offsets of the upper and lower source rows, so the
			// inner loop only adds the byte index of the column.
			int num = offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = num++ * yScale;
				array[i] = (int)num2 * m_iStride;
				array2[i] = array[i] + m_iStride;
				array3[i] = num2 - (float)((int)num2);
			}
			// Source rows grow with the column index, so only the trailing columns can reach past
			// the buffer. They are clamped from the end until a lower row offset lies inside
			// m_oData.
			for (int num3 = width - 1; num3 > -1 && array2[num3] >= m_oData.Length; num3--)
			{
				array2[num3] = array[num3];
				array3[num3] = 0f;
			}
			int num4 = 0;
			byte[] mData2 = m_oData;
			int num5 = height - 1;
			while (num5 >= 0)
			{
				int num6 = (pBmpRect.Y + num5) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num5 * stride);
				// num4 counts up while rows are walked from the bottom, so the bottom destination
				// row takes source x = offsetX. A right neighbour of exactly m_iWidth falls back
				// to the same column.
				float num7 = (float)num4++ * xScale + (float)offsetX;
				int num8 = (int)num7;
				int num9 = num8 + 1;
				if (num9 == m_iWidth)
				{
					num9 = num8;
				}
				float num10 = num7 - (float)num8;
				float num11 = 1f - num10;
				// The source column is fixed for a whole destination row, so its two bit masks and
				// byte indexes are computed once per row rather than per pixel.
				int num12 = 1 << (~num8 & 7);
				int num13 = 1 << (~num9 & 7);
				num8 >>= 3;
				num9 >>= 3;
				for (int j = 0; j < width; j++)
				{
					float num14 = array3[j];
					float num15 = 1f - num14;
					int num16 = array[j];
					int num17 = array2[j];
					float num18 = ((((mData2[num16 + num8] & num12) == 0) ? 0f : (num11 * num15)) + (((mData2[num17 + num8] & num12) == 0) ? 0f : (num11 * num14)) + (((mData2[num16 + num9] & num13) == 0) ? 0f : (num10 * num15))) + (((mData2[num17 + num9] & num13) == 0) ? 0f : (num10 * num14));
					switch (colorType)
					{
						case ColorType.Simple:
							ptr[j] = fwk[(int)(num18 * 100f)];
							break;
						case ColorType.Mid:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[j], fwk[(int)(num18 * 100f)], blendMode);
							break;
						case ColorType.Full:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[j], (mData == null) ? byte.MaxValue : mData[num6 + j], fwk[(int)(num18 * 100f)], blendMode, pDimValue);
							break;
					}
				}
				num5--;
			}
		}

		/// <summary>
		/// Samples an 8-bit indexed source with the same exchanged axes as the 1-bit variant, and
		/// blends palette colours with integer weights in sixteenths.
		/// </summary>
		protected unsafe void Loop270_8Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity  = pPDFGraphics.FillOpacity;
			byte[] mData = ((m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (mData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			int[] array = BuildTempPalette(fillOpacity, pDimValue);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			int num = offsetY;
			for (int i = 0; i < width; i++)
			{
				float num2 = num++ * yScale;
				array2[i] = (int)num2 * m_iStride;
				array3[i] = array2[i] + m_iStride;
				array4[i] = (byte)((num2 - (float)((int)num2)) * 16f);
			}
			for (int j = width - 1; j > -1 && array3[j] >= m_oData.Length; j--)
			{
				array3[j] = array2[j];
				array4[j] = 0;
			}
			int num3 = 0;
			byte[] mData2 = m_oData;
			int num4 = height - 1;
			while (num4 >= 0)
			{
				int num5 = (pBmpRect.Y + num4) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num4 * stride);
				float num6 = (float)num3++ * xScale + (float)offsetX;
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
					// num12 weights the left column of the lower row, num13 the right column of
					// the lower row, num15 the left column of the upper row and num16 the right
					// column of the upper row. All four sum to 256.
					int num12 = num10 * num11;
					int num13 = num9 * num11;
					int num14 = 16 - num11;
					int num15 = num10 * num14;
					int num16 = num9 * num14;
					int num17 = array2[k];
					int num18 = array3[k];
					// The column positions are pixel indexes, which are also byte indexes at one
					// byte per pixel, and they are added to the row offsets precomputed per
					// destination column.
					int num19 = array[mData2[num17 + num7]];
					int num20 = array[mData2[num17 + num8]];
					int num21 = array[mData2[num18 + num7]];
					int num22 = array[mData2[num18 + num8]];
					int num23 = ((num19 & 0xFF) * num15 + (num21 & 0xFF) * num12 + (num20 & 0xFF) * num16 + (num22 & 0xFF) * num13 & 0xFF00) >> 8;
					int num24 = ((num19 & 0xFF00) * num15 + (num21 & 0xFF00) * num12 + (num20 & 0xFF00) * num16 + (num22 & 0xFF00) * num13 & 0xFF0000) >> 8;
					int num25 = ((num19 & 0xFF0000) * num15 + (num21 & 0xFF0000) * num12 + (num20 & 0xFF0000) * num16 + (num22 & 0xFF0000) * num13 >> 8) & 0xFF0000;
					switch (colorType)
					{
						case ColorType.Simple:
							ptr[k] = -16777216 | num25 | num24 | num23;
							break;
						case ColorType.Mid:
						{
							int num26 = ((num19 >> 8) & 0xFF0000) * num15 + ((num21 >> 8) & 0xFF0000) * num12 + ((num20 >> 8) & 0xFF0000) * num16 + ((num22 >> 8) & 0xFF0000) * num13 & -16777216;
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], num26 | num25 | num24 | num23, blendMode);
							break;
						}
						case ColorType.Full:
						{
							int num26 = ((num19 >> 8) & 0xFF0000) * num15 + ((num21 >> 8) & 0xFF0000) * num12 + ((num20 >> 8) & 0xFF0000) * num16 + ((num22 >> 8) & 0xFF0000) * num13 & -16777216;
							ptr[k] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendColor(ptr[k], (mData == null) ? byte.MaxValue : mData[num5 + k], num26 | num25 | num24 | num23, blendMode, -1);
							break;
						}
					}
				}
				num4--;
			}
		}
	}
}
