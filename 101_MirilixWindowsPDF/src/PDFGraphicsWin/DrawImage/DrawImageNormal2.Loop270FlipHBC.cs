/*
 * Downsamples a source image into a locked 32-bit destination bitmap with a box filter, mapping it
 * rotated 270 degrees and flipped, for 8-bit palette, 24-bit and 32-bit source data. Each method
 * first picks how pixels are written: directly, blended, or blended through a soft-mask byte. It
 * then precomputes, for every destination column, the span of source rows that column covers, with
 * fractional weights for the two edge rows. Destination rows are walked from the bottom up, each
 * advancing a running span of source columns. Every destination pixel sums its weighted source box
 * and normalises the sum by the box area.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Each source byte indexes a palette built from fillOpacity and pDimValue, so the
		/// per-pixel work only sums palette channels. The Full write passes -1 where the 24-bit and
		/// 32-bit versions pass pDimValue.
		/// </summary>
		protected unsafe void Loop270Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// sMaskData is null whenever the image's own transparency flag is SMask, so the
			// graphics-state mask is ignored for such images.
			byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			// Simple writes an opaque pixel straight over the destination. It holds only when
			// there is no mask, fillOpacity is 255, the blend mode is CompatibleAndFast and no
			// transparency flag is set. Mid blends through ProcessColor, and Full also passes the
			// mask byte.
			ColorType colorType = ColorType.Simple;
			if (sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.CompatibleAndFast || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}

			// Scales below 1 are treated as 1, so each destination pixel steps at least one source
			// pixel along each axis.
			float num = ((yScale >= 1f) ? yScale : 1f);
			float num2 = ((xScale >= 1f) ? xScale : 1f);
			// num3 is the reciprocal of the box area and normalises the weighted sums. With xScale
			// 2 and yScale 3 a box covers 6 source pixels, so num3 is 1/6.
			float num3 = 1f / (num2 * num);
			// array and array2 hold the first and last source row of each destination column, and
			// array3 and array4 hold the weights of those two edge rows. array5 and array6 are
			// per-source-row and per-source-column weights, sized one past the image so that index
			// m_iWidth, written before the column clamp, stays in range.
			int[] array = new int[width];
			int[] array2 = new int[width];
			float[] array3 = new float[width];
			float[] array4 = new float[width];
			float[] array5 = new float[m_iHeight + 1];
			float[] array6 = new float[m_iWidth + 1];

			// Every row and column weight starts at 1. Only edge entries are overwritten later, so
			// rows and columns strictly inside a span keep full weight.
			int num4 = m_iHeight;
			while(num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			int num5 = m_iWidth;
			while(num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			// Spans are stored from the last destination column backwards, so the rightmost column
			// takes the first source rows. Example: a start of 2.25 with a step of 2 gives rows 2
			// to 4 with weights 0.75, 1 and 0.25, which total the step.
			float num6 = (float)(-offsetY) * yScale;
			int num7 = width;
			int num9;
			for(int i = 0; i < width; i++)
			{
				float num8 = num6 + num;
				num9 = (int)num6;
				int num10 = (int)num8;
				array3[--num7] = 1f - (num6 - (float) num9);
				// A span that reaches past the last row is clamped to that row, and the row gets
				// full weight instead of its fraction.
				if (num10 >= m_iHeight)
				{
					array4[num7] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array4[num7] = num8 - (float) num10;
				}
				array[num7] = num9;
				array2[num7] = num10;
				num6 = num8;
			}
			byte[] data = m_oData;
			int[] array7 = BuildTempPalette(fillOpacity, pDimValue);
			int[] array8 = new int[256];
			int[] array9 = new int[256];
			int[] array10 = new int[256];
			int[] array11 = new int[256];
			// Splits each palette entry into pre-masked colour channel lanes. The sums then keep the
			// colour channels in place and only need masking after scaling.
			for(int j = 0; j < array7.Length; j++)
			{
				int num11 = array7[j];
				array10[j] = (num11 & 0xFF);
				array9[j] = (num11 & 0xFF00);
				array8[j] = (num11 & 0xFF0000);
				// Alpha is shifted down to 0..255 rather than kept in place, because the top byte
				// left in position would make the int negative for alpha of 128 or more.
				array11[j] = (num11 >> 24) & 0xFF;
			}
			
			// Each destination row consumes the next num2-wide span of source columns. Rows run
			// from height - 1 down to 0, so the bottom row starts at offsetX.
			float num12 = (float)offsetX;
			for (num9 = height - 1; num9 >= 0; num9--)
			{
				// num13 is the offset of this row's first pixel in the mask buffer, which uses the
				// background rectangle's width as its row length.
				int num13 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
				// Destination pixels are read and written as 32-bit ints, one per pixel, starting
				// at the row's stride offset.
				int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + num9 * stride);
				float num14 = num12 + num2;
				int num15 = (int)num12;
				int num16 = (int)num14;
				// The column edge weights are written before num16 is clamped. For a span ending
				// past the image, the fraction therefore lands at index m_iWidth, which the
				// summing loop below no longer reaches.
				array6[num15] = 1f - (num12 - (float)num15);
				array6[num16] = num14 - (float)num16;
				if (num16 >= m_iWidth)
				{
					num16 = m_iWidth - 1;
				}
				num12 = num14;
				for(int num17 = 0; num17 < width; num17++)
				{
					float num18 = 0f;
					float num19 = 0f;
					float num20 = 0f;
					float num21 = 0f;
					int num8 = array[num17];
					int num22 = num8 * m_iStride;
					int num23 = array2[num17];
					// Edge row weights for this column are installed just before summing, because
					// every column reuses the same array5 entries.
					array5[num8] = array3[num17];
					array5[num23] = array4[num17];
					for (int k = num8; k <= num23; k++)
					{
						for (int num24 = num15; num24 <= num16; num24++)
						{
							// Each source pixel contributes with the product of its column weight
							// and row weight.
							float num25 = array6[num24] * array5[k];
							num18 += (float)array10[data[num22 + num24]] * num25;
							num19 += (float)array9[data[num22 + num24]] * num25;
							num20 += (float)array8[data[num22 + num24]] * num25;
							// Alpha is summed only when it will be used, since the Simple write
							// forces alpha to 0xFF.
							if (colorType != ColorType.Simple)
							{
								num21 += (float)array11[data[num22 + num24]] * num25;
							}
						}
						num22 += m_iStride;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// After scaling by num3, each lane is masked back to its own byte.
							// -16777216 is 0xFF000000, an opaque alpha.
							ptr[num17] = -16777216 | ((int)(num20 * num3) & 0xFF0000 | (int)(num19 * num3) & 0xFF00 | (int)(num18 * num3) & 0xFF);
							break;
						case ColorType.Mid:
							ptr[num17] = APDFGraphics.ProcessColor(ptr[num17], ((int)(num21 * num3) & 0xFF) << 24 | ((int)(num20 * num3) & 0xFF0000 | (int)(num19 * num3) & 0xFF00 | (int)(num18 * num3) & 0xFF), blendMode);
							break;
						case ColorType.Full:
							ptr[num17] = APDFGraphics.ProcessColor(ptr[num17], (sMaskData == null) ? byte.MaxValue : sMaskData[num13 + num17], ((int)(num21 * num3) & 0xFF) << 24 | ((int)(num20 * num3) & 0xFF0000 | (int)(num19 * num3) & 0xFF00 | (int)(num18 * num3) & 0xFF), blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Reads three bytes per source pixel, and bytes 0, 1 and 2 become bits 0-7, 8-15 and 16-23
		/// of the output. Opacity is not folded into a palette here, so fillOpacity supplies the
		/// alpha byte, and any pDimValue other than -1 selects Full.
		/// </summary>
		protected unsafe void Loop270Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.CompatibleAndFast || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// The shift must come after the comparison with 255 above. From here on fillOpacity is
			// the alpha byte in bits 24-31, so 255 becomes 0xFF000000.
			fillOpacity <<= 24;

			float num = ((yScale >= 1f) ? yScale : 1f);
			float num2 = ((xScale >= 1f) ? xScale : 1f);
			float num3 = 1f / (num2 * num);
			int[] array = new int[width];
			int[] array2 = new int[width];
			float[] array3 = new float[width];
			float[] array4 = new float[width];
			float[] array5 = new float[m_iHeight + 1];
			float[] array6 = new float[m_iWidth + 1];

			int num4 = m_iHeight;
			while(num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			int num5 = m_iWidth;
			while (num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			float num6 = (float)(-offsetY) * yScale;
			int num7 = width;
			int num9;
			for (int i = 0; i < width; i++)
			{
				float num8 = num6 + num;
				num9 = (int)num6;
				int num10 = (int)num8;
				array3[--num7] = 1f - (num6 - (float) num9);
				if (num10 >= m_iHeight)
				{
					array4[num7] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array4[num7] = num8 - (float) num10;
				}
				array[num7] = num9;
				array2[num7] = num10;
				num6 = num8;
			}

			float num11 = (float)offsetX;
			float num12;
			int num16;
			int num17;
			byte[] data = m_oData;

			for (int j = height - 1; j >= 0; j--)
			{
				int num13 = (pBmpRect.Y + j) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + j * stride);
				num12 = num11 + num2;
				int num14;
				num14 = (int)num11;
				int num15;
				num15 = (int)num12;
				array6[num14] = 1f - (num11 - (float)num14);
				array6[num15] = num12 - (float)num15;
				if (num15 >= m_iWidth)
				{
					num15 = m_iWidth - 1;
				}
				num11 = num12;
				for (num9 = 0; num9 < width; num9++)
				{
					float num18 = 0f;
					float num19 = 0f;
					float num20 = 0f;
					int num8 = array[num9];
					// num16 walks the source rows of the span in steps of m_iStride, while num21 *
					// 3 picks the pixel within a row.
					num16 = (int)num8 * m_iStride;
					num17 = array2[num9];
					array5[(int)num8] = array3[num9];
					array5[num17] = array4[num9];
					for (int k = (int)num8; k <= num17; k++)
					{
						for (int num21 = num14; num21 <= num15; num21++)
						{
							float num22 = array6[num21] * array5[k];
							int num23 = num16 + num21 * 3;
							num18 += (float)((int)data[num23]) * num22;
							num19 += (float)((int)data[num23 + 1]) * num22;
							num20 += (float)((int)data[num23 + 2]) * num22;
						}
						num16 += m_iStride;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// Channels are packed by multiplying by 256 between ORs, so the third
							// byte's sum ends up in bits 16-23 and the first byte's in bits 0-7,
							// under the alpha from fillOpacity.
							ptr[num9] = (int)(fillOpacity | (((int)(num20 * num3) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3)));
							break;
						case ColorType.Mid:
							ptr[num9] = APDFGraphics.ProcessColor(ptr[num9], (int)(fillOpacity | (((int)(num20 * num3) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3))), blendMode);
							break;
						case ColorType.Full:
							ptr[num9] = APDFGraphics.ProcessColor(ptr[num9], (sMaskData == null) ? byte.MaxValue : sMaskData[num13 + num9], fillOpacity | (((int)(num20 * num3) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3)), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Reads four bytes per source pixel, sums the fourth as alpha, and combines that alpha
		/// with fillOpacity per pixel before choosing how to write. Its Mid test does not look at
		/// the transparency flag.
		/// </summary>
		protected unsafe void Loop270Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			byte[] sMaskData = (m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.CompatibleAndFast)
			{
				colorType = ColorType.Mid;
			}

			float num = ((yScale >= 1f) ? yScale : 1f);
			float num2 = ((xScale >= 1f) ? xScale : 1f);
			float num3 = 1f / (num2 * num);
			int[] array = new int[width];
			int[] array2 = new int[width];
			float[] array3 = new float[width];
			float[] array4 = new float[width];
			float[] array5 = new float[m_iHeight + 1];
			float[] array6 = new float[m_iWidth + 1];

			int num4 = m_iHeight;
			while(num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			int num5 = m_iWidth;
			while (num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			float num6 = (float)(-offsetY) * yScale;
			int num7 = width;
			int num9;
			for (int i = 0; i < width; i++)
			{
				float num8 = num6 + num;
				num9 = (int)num6;
				int num10 = (int)num8;
				array3[--num7] = 1f - (num6 - (float) num9);
				if (num10 >= m_iHeight)
				{
					array4[num7] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array4[num7] = num8 - (float) num10;
				}
				array[num7] = num9;
				array2[num7] = num10;
				num6 = num8;
			}

			float num11 = (float)offsetX;
			float num12;
			int num16;
			int num17;
			byte[] data = m_oData;

			for (int j = height - 1; j >= 0; j--)
			{
				int num13 = (pBmpRect.Y + j) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + j * stride);
				num12 = num11 + num2;
				int num14;
				num14 = (int)num11;
				int num15;
				num15 = (int)num12;
				array6[num14] = 1f - (num11 - (float)num14);
				array6[num15] = num12 - (float)num15;
				if (num15 >= m_iWidth)
				{
					num15 = m_iWidth - 1;
				}
				num11 = num12;
				for (num9 = 0; num9 < width; num9++)
				{
					float num18 = 0f;
					float num19 = 0f;
					float num20 = 0f;
					float num21 = 0f;
					int num8 = array[num9];
					num16 = (int)num8 * m_iStride;
					num17 = array2[num9];
					array5[(int)num8] = array3[num9];
					array5[num17] = array4[num9];
					int num22;
					int num23;
					for (int k = (int)num8; k <= num17; k++)
					{
						for (int num25 = num14; num25 <= num15; num25++)
						{
							float num26 = array6[num25] * array5[k];
							int num27 = num16 + num25 * 4;
							num18 += (float)((int)data[num27]) * num26;
							num19 += (float)((int)data[num27 + 1]) * num26;
							num20 += (float)((int)data[num27 + 2]) * num26;
							num21 += (float)((int)data[num27 + 3]) * num26;
						}
						num16 += m_iStride;
					}

					// A fillOpacity of 0 writes nothing and leaves every destination pixel
					// unchanged.
					switch (fillOpacity)
					{
						case 0:
							break;
						default:
							// num22 holds the final alpha in bits 8-15, and the two later
							// multiplications by 256 move it up to bits 24-31.
							if (fillOpacity == 255)
							{
								num22 = (byte)(num21 * num3 + 0.5f) * 256;
							}
							else
							{
								// With partial fill opacity, a pixel whose averaged alpha rounds
								// to 0 is skipped by continue, which moves on to the next pixel.
								// Otherwise the product keeps its high byte: alpha 128 with
								// opacity 128 gives 16384 (0x4000), so the written alpha is 64.
								num22 = (byte)(num21 * num3 + 0.5f);
								num23 = num22;
								if (num23 == 0)
								{
									continue;
								}
								if (num23 == 255)
								{
									num22 = fillOpacity * 256;
								}
								else
								{
									num22 = num22 * fillOpacity & 0xFF00;
								}
							}
							switch (colorType)
							{
								case ColorType.Simple:
									// 65280 is 0xFF00, a fully opaque alpha, and that case is
									// written directly. Any lower alpha is blended through
									// ProcessColor even in the Simple case.
									if (num22 == 65280)
									{
										ptr[num9] = (int)(-16777216 | (((int)(num20 * num3) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3)));
									}
									else
									{
										ptr[num9] = APDFGraphics.ProcessColor(ptr[num9], ((num22 | (int)(num20 * num3)) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3), blendMode);
									}
									break;
								case ColorType.Mid:
									ptr[num9] = APDFGraphics.ProcessColor(ptr[num9], ((num22 | (int)(num20 * num3)) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3), blendMode);
									break;
								case ColorType.Full:
									ptr[num9] = APDFGraphics.ProcessColor(ptr[num9], (sMaskData == null) ? byte.MaxValue : sMaskData[num13 + num9], ((num22 | (int)(num20 * num3)) * 256 | (int)(num19 * num3)) * 256 | (int)(num18 * num3), blendMode, pDimValue);
									break;
							}
							break;
					}
				}
			}
		}
	}
}
