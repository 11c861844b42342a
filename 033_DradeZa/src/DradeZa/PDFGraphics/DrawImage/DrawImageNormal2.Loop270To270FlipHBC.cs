/*
 * Renders a source raster into 32-bit destination rows with box-filter averaging. Destination rows
 * run bottom to top and each takes the next band of source columns, while destination columns take
 * successive bands of source rows, so the image comes out rotated. Each method first fills
 * per-column tables of source row ranges and edge weights, then walks the rows and sums weighted
 * source samples per pixel. A ColorType picked once per call decides whether the averaged color is
 * written directly or combined with the existing destination pixel, with an optional per-pixel
 * mask byte. The five variants differ in how source samples are read (1-bit, 8-bit palette,
 * 24-bit, 32-bit) and in the mirrored column order of the flipped one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Each destination pixel's value is the weighted count of set source bits inside its box,
		/// scaled to an index into fwk, which supplies the output color.
		/// </summary>
		protected unsafe void Loop270_1Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// The mask array is taken from the graphics state only when this image's own
			// transparency flag is not SMask. A non-null array forces the Full path, which reads
			// one mask byte per destination pixel.
			byte[] array = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// Full when a mask array exists. Mid when fill opacity is below 255, the blend mode is
			// nonzero or any transparency flag is set. Otherwise Simple, which overwrites the
			// destination without reading it.
			if (array != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || (uint)m_eTransparencyFlags != 0u)
			{
				colorType = ColorType.Mid;
			}
			// Scales below 1 are raised to 1, so each destination pixel's box always spans at
			// least one source pixel; a yScale of 0.5 still steps one source row per column.
			float num = ((!(yScale >= 1f)) ? 1f : yScale);
			float num2 = ((!(xScale >= 1f)) ? 1f : xScale);
			// Full coverage of the box sums to its area, so this maps coverage onto 0..100. For
			// example, xScale 2.5 and yScale 2 give area 5: a fully set box indexes fwk[100], a
			// half-set box fwk[50].
			float num3 = 100f / (num2 * num);
			// These four tables hold, per destination column, the first and last source row of its
			// box and the weights of those two edge rows.
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			float[] array4 = new float[width];
			float[] array5 = new float[width];
			float[] array6 = new float[m_iHeight + 1];
			// The weight arrays default to 1 so interior rows and columns count fully; only the
			// two edge entries are rewritten per pixel. This one is longer than m_iWidth so the
			// end-index write before clamping stays inside the array.
			float[] array7 = new float[m_iWidth + 2];
			for (int num4 = m_iHeight; num4 >= 0; num4--)
			{
				array6[num4] = 1f;
			}
			for (int num5 = m_iWidth; num5 >= 0; num5--)
			{
				array7[num5] = 1f;
			}
			// The starting source row uses the raw yScale, while the step uses the clamped value.
			float num6 = (float)offsetY * yScale;
			for (int j = 0; j < width; j++)
			{
				// With a step of 2.5 starting at 1.5, the box ends at 4.0 and covers rows 1..4.
				// The weights are 0.5, 1, 1 and 0, totalling 2.5.
				float num7 = num6 + num;
				int num8 = (int)num6;
				int num9 = (int)num7;
				array4[j] = 1f - (num6 - (float)num8);
				// A box running past the last row is clamped to it, and that row gets full weight
				// instead of a fraction.
				if (num9 >= m_iHeight)
				{
					array5[j] = 1f;
					num9 = m_iHeight - 1;
				}
				else
				{
					array5[j] = num7 - (float)num9;
				}
				array2[j] = num8;
				array3[j] = num9;
				num6 = num7;
			}
			float num10 = offsetX;
			byte[] oData = m_oData;
			// Going bottom up while the source column position advances from offsetX means the
			// bottom destination row takes the leftmost source columns.
			for (int num11 = height - 1; num11 >= 0; num11--)
			{
				// Offset of this row's pixels in the background-sized mask array, used only on the
				// Full path.
				int num12 = (pBmpRect.Y + num11) * width2 + pBmpRect.X;
				// The stride is in bytes and the pointer is to 4-byte pixels, so the row offset is
				// divided by 4.
				int* ptr = (int*)((IntPtr)bmpData.Scan0).ToPointer() + (long)num11 * (long)(IntPtr)stride / 4;
				float num13 = num10 + num2;
				int num14 = (int)num10;
				int num15 = (int)num13;
				// Both column edge weights are stored before the end index is clamped, so a box
				// ending exactly at m_iWidth writes one slot beyond the last column.
				array7[num14] = 1f - (num10 - (float)num14);
				array7[num15] = num13 - (float)num15;
				if (num15 >= m_iWidth)
				{
					num15 = m_iWidth - 1;
				}
				num10 = num13;
				for (int k = 0; k < width; k++)
				{
					int num16 = array2[k];
					int num17 = array3[k];
					// The row edge weights are reapplied for every pixel because neighbouring
					// columns share boundary rows in the same weight array.
					array6[num16] = array4[k];
					array6[num17] = array5[k];
					int num18 = num16 * m_iStride;
					float num19 = 0f;
					for (int l = num16; l <= num17; l++)
					{
						for (int m = num14; m <= num15; m++)
						{
							// Bits are read most significant first: column m lives in byte m>>3 at
							// bit 7-(m&7). For example, m = 10 tests byte 1 with mask 0x20.
							if ((oData[num18 + (m >> 3)] & (1 << (~m & 7))) > 0)
							{
								num19 += array7[m] * array6[l];
							}
						}
						num18 += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						ptr[k] = fwk[(int)(num19 * num3)];
						break;
					case ColorType.Mid:
						ptr[k] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[k], fwk[(int)(num19 * num3)], blendMode);
						break;
					case ColorType.Full:
					{
						_ = ptr[k];
						// On the Full path this ternary always finds a non-null array, since only
						// the mask array selects Full here.
						byte b3 = ((array != null) ? array[num12 + k] : ((byte)byte.MaxValue));
						ptr[k] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[k], b3, fwk[(int)(num19 * num3)], blendMode, -1);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Averages palette colors over each box by summing channel values looked up through the
		/// source index bytes, then packs the mean into a 32-bit pixel.
		/// </summary>
		protected unsafe void Loop270_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (array != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || (uint)m_eTransparencyFlags != 0u)
			{
				colorType = ColorType.Mid;
			}
			float num = ((!(yScale >= 1f)) ? 1f : yScale);
			float num2 = ((!(xScale >= 1f)) ? 1f : xScale);
			// Dividing by the box area turns the weighted sums into channel means.
			float num3 = 1f / (num2 * num);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			float[] array4 = new float[width];
			float[] array5 = new float[width];
			float[] array6 = new float[m_iHeight + 1];
			float[] array7 = new float[m_iWidth + 1];
			for (int num4 = m_iHeight; num4 >= 0; num4--)
			{
				array6[num4] = 1f;
			}
			for (int num5 = m_iWidth; num5 >= 0; num5--)
			{
				array7[num5] = 1f;
			}
			float num6 = (float)offsetY * yScale;
			for (int j = 0; j < width; j++)
			{
				float num7 = num6 + num;
				int num8 = (int)num6;
				int num9 = (int)num7;
				array4[j] = 1f - (num6 - (float)num8);
				if (num9 >= m_iHeight)
				{
					array5[j] = 1f;
					num9 = m_iHeight - 1;
				}
				else
				{
					array5[j] = num7 - (float)num9;
				}
				array2[j] = num8;
				array3[j] = num9;
				num6 = num7;
			}
			byte[] oData = m_oData;
			// The palette depends on fill opacity and the dim value. Each entry is split into
			// per-channel tables that keep blue, green and red in their packed bit positions, so
			// sums can be masked back into place without shifting.
			int[] array8 = BuildTempPalette(fillOpacity, pDimValue);
			int[] array9 = new int[256];
			int[] array10 = new int[256];
			int[] array11 = new int[256];
			int[] array12 = new int[256];
			// Only the first array8.Length entries are filled; index bytes beyond that read zeros
			// from the remaining table slots.
			for (int n = 0; n < array8.Length; n++)
			{
				int num10 = array8[n];
				array11[n] = num10 & 0xFF;
				array10[n] = num10 & 0xFF00;
				array9[n] = num10 & 0xFF0000;
				// Alpha is kept as 0..255 and shifted back into the top byte.
				array12[n] = (int)((uint)num10 >> 24);
			}
			float num11 = offsetX;
			for (int num12 = height - 1; num12 >= 0; num12--)
			{
				int num13 = (pBmpRect.Y + num12) * width2 + pBmpRect.X;
				int* ptr = (int*)((IntPtr)bmpData.Scan0).ToPointer() + (long)num12 * (long)(IntPtr)stride / 4;
				float num14 = num11 + num2;
				int num15 = (int)num11;
				int num16 = (int)num14;
				array7[num15] = 1f - (num11 - (float)num15);
				array7[num16] = num14 - (float)num16;
				if (num16 >= m_iWidth)
				{
					num16 = m_iWidth - 1;
				}
				num11 = num14;
				for (int num17 = 0; num17 < width; num17++)
				{
					float num18 = 0f;
					float num19 = 0f;
					float num20 = 0f;
					float num21 = 0f;
					int num22 = array2[num17];
					int num23 = num22 * m_iStride;
					int num24 = array3[num17];
					array6[num22] = array4[num17];
					array6[num24] = array5[num17];
					for (int num25 = num22; num25 <= num24; num25++)
					{
						for (int num26 = num15; num26 <= num16; num26++)
						{
							float num27 = array7[num26] * array6[num25];
							num18 += (float)array11[oData[num23 + num26]] * num27;
							num19 += (float)array10[oData[num23 + num26]] * num27;
							num20 += (float)array9[oData[num23 + num26]] * num27;
							// Alpha is summed only for the enum's zero-valued case exclusion,
							// because the Simple branch writes opaque alpha and never uses it.
							if (colorType != 0)
							{
								num21 += (float)array12[oData[num23 + num26]] * num27;
							}
						}
						num23 += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// Masking after scaling drops the fractional residue that averaging leaves
						// below each in-place channel. For example, red entries of 0xFF0000
						// averaged over any box give 0xFF0000 exactly, and the top byte is forced
						// to 0xFF.
						ptr[num17] = -16777216 | ((int)(num20 * num3) & 0xFF0000) | ((int)(num19 * num3) & 0xFF00) | ((int)(num18 * num3) & 0xFF);
						break;
					case ColorType.Mid:
						// Unlike the color channels, the averaged alpha sum is at 0..255 scale, so
						// it is shifted left into the top byte after scaling.
						ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], ((int)(num21 * num3) << 24) | ((int)(num20 * num3) & 0xFF0000) | ((int)(num19 * num3) & 0xFF00) | ((int)(num18 * num3) & 0xFF), blendMode);
						break;
					case ColorType.Full:
					{
						_ = ptr[num17];
						byte b3 = ((array != null) ? array[num13 + num17] : ((byte)byte.MaxValue));
						ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], b3, ((int)(num21 * num3) << 24) | ((int)(num20 * num3) & 0xFF0000) | ((int)(num19 * num3) & 0xFF00) | ((int)(num18 * num3) & 0xFF), blendMode, -1);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Averages 3-byte source pixels over each box; the first byte of each triple lands in the
		/// low byte of the output and the third in bits 16..23.
		/// </summary>
		protected unsafe void Loop270_24Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] array = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// A dim value other than -1 also forces the Full path, the only overload that receives
			// pDimValue.
			if (pDimValue != -1 || array != null)
			{
				colorType = ColorType.Full;
			}
			else if (num != 255 || blendMode != 0 || (uint)m_eTransparencyFlags != 0u)
			{
				colorType = ColorType.Mid;
			}
			// The fill opacity becomes the output alpha byte; the shift comes after the 255
			// comparison above, which needs the unshifted value.
			num <<= 24;
			float num2 = ((!(yScale >= 1f)) ? 1f : yScale);
			float num3 = ((!(xScale >= 1f)) ? 1f : xScale);
			float num4 = 1f / (num3 * num2);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			float[] array4 = new float[width];
			float[] array5 = new float[width];
			float[] array6 = new float[m_iHeight + 1];
			float[] array7 = new float[m_iWidth + 1];
			for (int num5 = m_iHeight; num5 >= 0; num5--)
			{
				array6[num5] = 1f;
			}
			for (int num6 = m_iWidth; num6 >= 0; num6--)
			{
				array7[num6] = 1f;
			}
			float num7 = (float)offsetY * yScale;
			for (int j = 0; j < width; j++)
			{
				float num8 = num7 + num2;
				int num9 = (int)num7;
				int num10 = (int)num8;
				array4[j] = 1f - (num7 - (float)num9);
				if (num10 >= m_iHeight)
				{
					array5[j] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array5[j] = num8 - (float)num10;
				}
				array2[j] = num9;
				array3[j] = num10;
				num7 = num8;
			}
			float num11 = offsetX;
			byte[] oData = m_oData;
			for (int num12 = height - 1; num12 >= 0; num12--)
			{
				int num13 = (pBmpRect.Y + num12) * width2 + pBmpRect.X;
				int* ptr = (int*)((IntPtr)bmpData.Scan0).ToPointer() + (long)num12 * (long)(IntPtr)stride / 4;
				float num14 = num11 + num3;
				int num15 = (int)num11;
				int num16 = (int)num14;
				array7[num15] = 1f - (num11 - (float)num15);
				array7[num16] = num14 - (float)num16;
				if (num16 >= m_iWidth)
				{
					num16 = m_iWidth - 1;
				}
				num11 = num14;
				for (int num17 = 0; num17 < width; num17++)
				{
					float num18 = 0f;
					float num19 = 0f;
					float num20 = 0f;
					int num21 = array2[num17];
					int num22 = num21 * m_iStride;
					int num23 = array3[num17];
					array6[num21] = array4[num17];
					array6[num23] = array5[num17];
					for (int num24 = num21; num24 <= num23; num24++)
					{
						for (int num25 = num15; num25 <= num16; num25++)
						{
							float num26 = array7[num25] * array6[num24];
							// Three bytes per source pixel, with rows m_iStride bytes apart.
							int num27 = num22 + num25 * 3;
							num18 += (float)oData[num27] * num26;
							num19 += (float)oData[num27 + 1] * num26;
							num20 += (float)oData[num27 + 2] * num26;
						}
						num22 += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// Packs opacity, then the third, second and first channel sums from high
						// to low byte, each scaled to a mean.
						ptr[num17] = num | ((int)(num20 * num4) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4);
						break;
					case ColorType.Mid:
						ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], num | ((int)(num20 * num4) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode);
						break;
					case ColorType.Full:
					{
						_ = ptr[num17];
						// When Full was chosen only because of the dim value, no mask exists and a
						// full 255 mask byte is passed.
						byte b3 = ((array != null) ? array[num13 + num17] : ((byte)byte.MaxValue));
						ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], b3, num | ((int)(num20 * num4) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode, pDimValue);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Averages 4-byte source pixels over each box, including their alpha, and merges source
		/// alpha with the fill opacity before writing.
		/// </summary>
		protected unsafe void Loop270_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] array = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || array != null)
			{
				colorType = ColorType.Full;
			}
			else if (num != 255 || blendMode != 0)
			{
				colorType = ColorType.Mid;
			}
			float num2 = ((!(yScale >= 1f)) ? 1f : yScale);
			float num3 = ((!(xScale >= 1f)) ? 1f : xScale);
			float num4 = 1f / (num3 * num2);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			float[] array4 = new float[width];
			float[] array5 = new float[width];
			float[] array6 = new float[m_iHeight + 1];
			float[] array7 = new float[m_iWidth + 1];
			for (int num5 = m_iHeight; num5 >= 0; num5--)
			{
				array6[num5] = 1f;
			}
			for (int num6 = m_iWidth; num6 >= 0; num6--)
			{
				array7[num6] = 1f;
			}
			float num7 = (float)offsetY * yScale;
			for (int j = 0; j < width; j++)
			{
				float num8 = num7 + num2;
				int num9 = (int)num7;
				int num10 = (int)num8;
				array4[j] = 1f - (num7 - (float)num9);
				if (num10 >= m_iHeight)
				{
					array5[j] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array5[j] = num8 - (float)num10;
				}
				array2[j] = num9;
				array3[j] = num10;
				num7 = num8;
			}
			float num11 = offsetX;
			byte[] oData = m_oData;
			for (int num12 = height - 1; num12 >= 0; num12--)
			{
				int num13 = (pBmpRect.Y + num12) * width2 + pBmpRect.X;
				int* ptr = (int*)((IntPtr)bmpData.Scan0).ToPointer() + (long)num12 * (long)(IntPtr)stride / 4;
				float num14 = num11 + num3;
				int num15 = (int)num11;
				int num16 = (int)num14;
				array7[num15] = 1f - (num11 - (float)num15);
				array7[num16] = num14 - (float)num16;
				if (num16 >= m_iWidth)
				{
					num16 = m_iWidth - 1;
				}
				num11 = num14;
				for (int num17 = 0; num17 < width; num17++)
				{
					float num18 = 0f;
					float num19 = 0f;
					float num20 = 0f;
					float num21 = 0f;
					int num22 = array2[num17];
					int num23 = num22 * m_iStride;
					int num24 = array3[num17];
					array6[num22] = array4[num17];
					array6[num24] = array5[num17];
					for (int num25 = num22; num25 <= num24; num25++)
					{
						for (int num26 = num15; num26 <= num16; num26++)
						{
							float num27 = array7[num26] * array6[num25];
							// Four bytes per source pixel; the fourth byte is the alpha summed
							// into num21.
							int num28 = num23 + num26 * 4;
							num18 += (float)oData[num28] * num27;
							num19 += (float)oData[num28 + 1] * num27;
							num20 += (float)oData[num28 + 2] * num27;
							num21 += (float)oData[num28 + 3] * num27;
						}
						num23 += m_iStride;
					}
					// A fill opacity of 0 leaves the destination pixel untouched; 255 uses source
					// alpha alone; any other value scales source alpha by the opacity.
					switch (num)
					{
					case 0:
						break;
					case byte.MaxValue:
					{
						// The averaged alpha is rounded, then placed in bits 8..15, so the two
						// later multiplications by 256 move it into the top byte.
						int num31 = (byte)(num21 * num4 + 0.5f) * 256;
						switch (colorType)
						{
						case ColorType.Simple:
							// 65280 is alpha 255 in bits 8..15, so a fully opaque average is
							// written directly without combining.
							if (num31 == 65280)
							{
								ptr[num17] = -16777216 | ((int)(num20 * num4) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4);
							}
							else
							{
								ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], ((num31 | (int)(num20 * num4)) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode);
							}
							break;
						case ColorType.Mid:
							ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], ((num31 | (int)(num20 * num4)) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode);
							break;
						case ColorType.Full:
						{
							_ = ptr[num17];
							byte b3 = ((array != null) ? array[num13 + num17] : ((byte)byte.MaxValue));
							ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], b3, ((num31 | (int)(num20 * num4)) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode, pDimValue);
							break;
						}
						}
						break;
					}
					default:
					{
						// This case reads each source pixel's alpha the same way, but merges it
						// with the fill opacity before packing.
						int num32 = (byte)(num21 * num4 + 0.5f);
						switch (num32)
						{
						case 0:
							// A box whose averaged alpha rounds to 0 skips this destination pixel
							// entirely.
							continue;
						default:
							// The product of alpha and opacity is kept in bits 8..15,
							// approximating alpha*opacity/256. For example, 128 and 128 give
							// 16384, which is alpha 64.
							num32 = num32 * num & 0xFF00;
							break;
						case 255:
							// With fully opaque source alpha, the opacity alone becomes the alpha.
							num32 = num * 256;
							break;
						}
						switch (colorType)
						{
						case ColorType.Simple:
							if (num32 == 65280)
							{
								ptr[num17] = -16777216 | ((int)(num20 * num4) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4);
							}
							else
							{
								ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], ((num32 | (int)(num20 * num4)) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode);
							}
							break;
						case ColorType.Mid:
							ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], ((num32 | (int)(num20 * num4)) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode);
							break;
						case ColorType.Full:
						{
							_ = ptr[num17];
							byte b3 = ((array != null) ? array[num13 + num17] : ((byte)byte.MaxValue));
							ptr[num17] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num17], b3, ((num32 | (int)(num20 * num4)) * 256 | (int)(num19 * num4)) * 256 | (int)(num18 * num4), blendMode, pDimValue);
							break;
						}
						}
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Same as the 1-bit rotation, but destination columns take source row bands in reverse
		/// order, mirroring the result horizontally.
		/// </summary>
		protected unsafe void Loop270Flip_1Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (array != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || (uint)m_eTransparencyFlags != 0u)
			{
				colorType = ColorType.Mid;
			}
			float num = ((!(yScale >= 1f)) ? 1f : yScale);
			float num2 = ((!(xScale >= 1f)) ? 1f : xScale);
			float num3 = 100f / (num2 * num);
			int[] array2 = new int[width];
			int[] array3 = new int[width];
			float[] array4 = new float[width];
			float[] array5 = new float[width];
			float[] array6 = new float[m_iHeight + 1];
			float[] array7 = new float[m_iWidth + 1];
			for (int num4 = m_iHeight; num4 >= 0; num4--)
			{
				array6[num4] = 1f;
			}
			for (int num5 = m_iWidth; num5 >= 0; num5--)
			{
				array7[num5] = 1f;
			}
			// The source row walk starts from the negated offsetY.
			float num6 = (float)(-offsetY) * yScale;
			// The tables are filled from the last column backwards: with width 3, the first row
			// band goes to column 2, the next to column 1 and the last to column 0.
			int num7 = width;
			for (int j = 0; j < width; j++)
			{
				float num8 = num6 + num;
				int num9 = (int)num6;
				int num10 = (int)num8;
				float[] array8 = array4;
				int num11 = num7 - 1;
				num7 = num11;
				array8[num11] = 1f - (num6 - (float)num9);
				if (num10 >= m_iHeight)
				{
					array5[num7] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array5[num7] = num8 - (float)num10;
				}
				array2[num7] = num9;
				array3[num7] = num10;
				num6 = num8;
			}
			float num12 = offsetX;
			byte[] oData = m_oData;
			for (int num13 = height - 1; num13 >= 0; num13--)
			{
				int num14 = (pBmpRect.Y + num13) * width2 + pBmpRect.X;
				int* ptr = (int*)((IntPtr)bmpData.Scan0).ToPointer() + (long)num13 * (long)(IntPtr)stride / 4;
				float num15 = num12 + num2;
				int num16 = (int)num12;
				int num17 = (int)num15;
				array7[num16] = 1f - (num12 - (float)num16);
				array7[num17] = num15 - (float)num17;
				if (num17 >= m_iWidth)
				{
					num17 = m_iWidth - 1;
				}
				num12 = num15;
				for (int num18 = 0; num18 < width; num18++)
				{
					int num19 = array2[num18];
					int num20 = array3[num18];
					array6[num19] = array4[num18];
					array6[num20] = array5[num18];
					int num21 = num19 * m_iStride;
					float num22 = 0f;
					for (int l = num19; l <= num20; l++)
					{
						for (int m = num16; m <= num17; m++)
						{
							if ((oData[num21 + (m >> 3)] & (1 << (~m & 7))) > 0)
							{
								num22 += array7[m] * array6[l];
							}
						}
						num21 += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// As in the unflipped 1-bit variant, coverage scaled to 0..100 indexes fwk
						// for the output color.
						ptr[num18] = fwk[(int)(num22 * num3)];
						break;
					case ColorType.Mid:
						ptr[num18] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num18], fwk[(int)(num22 * num3)], blendMode);
						break;
					case ColorType.Full:
					{
						_ = ptr[num18];
						byte b3 = ((array != null) ? array[num14 + num18] : ((byte)byte.MaxValue));
						ptr[num18] = APDFGraphics.ICombinePixelAlphaMaskColorFast(ptr[num18], b3, fwk[(int)(num22 * num3)], blendMode, -1);
						break;
					}
					}
				}
			}
		}
	}
}
