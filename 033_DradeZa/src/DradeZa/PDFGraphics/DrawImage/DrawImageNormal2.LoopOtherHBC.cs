/*
 * Draws a scaled, transformed source image into a locked 32-bit destination bitmap using box
 * filtering. Each destination pixel is mapped through the six-value matrix cm to a point in the
 * source image. The source pixels covered by a box around that point are then averaged, with
 * fractional weights at the box edges. The three variants read 1-bit, palette-indexed 8-bit and
 * 3-byte-per-pixel data from m_oData, with m_iStride bytes per source row, and all share the same
 * mapping, weighting and edge handling. Before looping, each method picks one write mode: a direct
 * write, a blend with the existing destination pixel, or a blend that also uses a per-pixel byte
 * from SMaskData.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		protected unsafe void LoopOther_1Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, PointF[] pPoints, int pDimValue)
		{
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			// num and num2 are the lengths of the edges from pPoints[0] to pPoints[1] and to
			// pPoints[2]. These are the destination extents matched against the image width and
			// height below.
			float num = (float)GraphicUtil.LineLength(pPoints[0], pPoints[1]);
			float num2 = (float)GraphicUtil.LineLength(pPoints[0], pPoints[2]);
			ColorType colorType = ColorType.Simple;
			// Mask bytes are used only when the image's own transparency type is not SMask. A mask
			// forces Full; otherwise a fill opacity other than 255, a non-zero blend mode or any
			// transparency flag forces Mid.
			byte[] maskData = (m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			if (maskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || pPDFGraphics.BlendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// num3 and num4 are source pixels per destination pixel along x and y, and num5 maps a
			// full box's total weight (num3*num4) to 100. Example: a 400-pixel-wide image drawn
			// over 100 pixels gives num3 = 4, halved below to a half-width of 2.
			float num3 = (float)m_iWidth / num;
			float num4 = (float)m_iHeight / num2;
			float num5 = 100f / (num4 * num3);
			num4 /= 2f;
			num3 /= 2f;
			// Per-row and per-column weights. Every entry is 1 between pixels. Each pixel
			// temporarily writes the fractional weights of its box's first and last row and
			// column, then puts them back to 1, so the next pixel sees only its own edges.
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
			bool flag = false;
			float num8 = 0f;
			byte[] data = m_oData;
			float num10 = cm[0];
			float num11 = cm[1];
			float num12 = cm[2];
			float num13 = cm[3];
			float num14 = cm[4];
			float num15 = cm[5];
			for (int num16 = height - 1; num16 >= 0; num16--)
			{
				// num17 is this row's start in the mask buffer, which uses the background
				// rectangle's width as its row length; ptr is the row's start in the locked
				// bitmap.
				int num17 = (pBmpRect.Y + num16) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num16 * stride);
				float num18 = offsetY + (float)num16;
				float num19 = offsetX - 1f;
				// The matrix maps destination (x, y) to source x = cm0*x + cm2*y + cm4 and y =
				// cm1*x + cm3*y + cm5. The y terms are fixed for the row, so only the x terms
				// change per pixel.
				float num20 = num12 * num18 + num14;
				float num21 = num13 * num18 + num15;
				for (int num22 = 0; num22 < width; num22++)
				{
					// num19 starts one below offsetX, so the first pixel of the row uses offsetX
					// itself.
					num19 += 1f;
					float num23 = num10 * num19 + num20;
					float num24 = num11 * num19 + num21;
					// Destination pixels whose source point falls outside the image are left
					// untouched.
					if (num23 >= 0f && num24 >= 0f && num23 < (float)m_iWidth && num24 < (float)m_iHeight)
					{
						// Box rows span the source y plus or minus the half-height. Example: y =
						// 10.3 with half-height 2 gives rows 8 to 12, with weight 0.7 for row 8,
						// 0.3 for row 12 and 1 for the three rows between, a total of 4.
						float f = num24 - num4;
						float f2 = num24 + num4;
						int num25 = (int)f;
						int num26 = (int)f2;
						// A box reaching row 0 or beyond the last row is clamped to the image and
						// flagged. Its covered weight is then less than a full box, so it must be
						// summed rather than assumed.
						if (num25 > 0)
						{
							array[num25] = 1f - (f - (float)num25);
						}
						else
						{
							num25 = 0;
							flag = true;
						}
						if (num26 < m_iHeight)
						{
							array[num26] = f2 - (float)num26;
						}
						else
						{
							num26 = m_iHeight - 1;
							flag = true;
						}
						int num27 = num25 * m_iStride;
						// Columns are bounded and weighted the same way as rows, using the
						// half-width num3.
						float f3 = num23 - num3;
						float f4 = num23 + num3;
						int num28 = (int)f3;
						int num29 = (int)f4;
						if (num28 > 0)
						{
							array2[num28] = 1f - (f3 - (float)num28);
						}
						else
						{
							num28 = 0;
							flag = true;
						}
						if (num29 < m_iWidth)
						{
							array2[num29] = f4 - (float)num29;
						}
						else
						{
							num29 = m_iWidth - 1;
							flag = true;
						}
						float num30 = 0f;
						// Interior box: the total weight equals the full box area, so the weighted
						// count is scaled by the precomputed num5 into an index from 0 to 100 into
						// fwk.
						if (!flag)
						{
							for (int i = num25; i <= num26; i++)
							{
								int num31 = num28;
								while (num31 <= num29)
								{
									// Bits are packed most significant first: column x lives in
									// byte x >> 3 of the row, at bit 7 - x % 8. Column 0 is 0x80
									// of byte 0, and column 10 is 0x20 of byte 1.
									if ((data[num27 + (num31 >> 3)] & (1 << (~num31 & 7))) > 0)
									{
										num30 += array2[num31] * array[i];
									}
									num31++;
								}
								num27 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								*(int*)((byte*)ptr + num22 * 4) = fwk[(int)(num30 * num5)];
								break;
							case ColorType.Mid:
								*(int*)((byte*)ptr + num22 * 4) = APDFGraphics.BlendPixel(*(int*)((byte*)ptr + num22 * 4), fwk[(int)(num30 * num5)], pPDFGraphics.BlendMode);
								break;
							case ColorType.Full:
							{
								int* num32 = ptr + num22;
								int num33 = *(int*)((byte*)ptr + num22 * 4);
								byte b = ((maskData == null) ? byte.MaxValue : maskData[num17 + num22]);
								*num32 = APDFGraphics.BlendPixel(num33, b, fwk[(int)(num30 * num5)], pPDFGraphics.BlendMode, -1);
								break;
							}
							}
							// Restoring the four edge entries keeps the all-ones state the next
							// pixel relies on.
							array2[num28] = 1f;
							array2[num29] = 1f;
							array[num25] = 1f;
							array[num26] = 1f;
						}
						else
						{
							// Edge box: the flag is cleared for the next pixel, and the weights
							// actually visited are summed in num8. The weighted count is divided
							// by that sum, so a box cut off by the border still yields an index
							// from 0 to 100.
							flag = false;
							num8 = 0f;
							for (int j = num25; j <= num26; j++)
							{
								for (int k = num28; k <= num29; k++)
								{
									float num34 = num8;
									float num35 = array2[k] * array[j];
									float num36 = num35;
									num8 = num34 + num35;
									if ((data[num27 + (k >> 3)] & (1 << (~k & 7))) > 0)
									{
										num30 += num36;
									}
								}
								num27 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								*(int*)((byte*)ptr + num22 * 4) = fwk[(int)(num30 / num8 * 100f)];
								break;
							case ColorType.Mid:
								*(int*)((byte*)ptr + num22 * 4) = APDFGraphics.BlendPixel(*(int*)((byte*)ptr + num22 * 4), fwk[(int)(num30 / num8 * 100f)], pPDFGraphics.BlendMode);
								break;
							case ColorType.Full:
							{
								int* num37 = ptr + num22;
								int num38 = *(int*)((byte*)ptr + num22 * 4);
								byte b2 = ((maskData == null) ? byte.MaxValue : maskData[num17 + num22]);
								*num37 = APDFGraphics.BlendPixel(num38, b2, fwk[(int)(num30 / num8 * 100f)], pPDFGraphics.BlendMode, -1);
								break;
							}
							}
							array2[num28] = 1f;
							array2[num29] = 1f;
							array[num25] = 1f;
							array[num26] = 1f;
						}
					}
				}
			}
		}

		protected unsafe void LoopOther_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, PointF[] pPoints, int pDimValue)
		{
			// Source bytes are palette indices, averaged through channel tables built from the
			// palette.
			byte fillOpacity = pPDFGraphics.FillOpacity;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			float num = (float)GraphicUtil.LineLength(pPoints[0], pPoints[1]);
			float num2 = (float)GraphicUtil.LineLength(pPoints[0], pPoints[2]);
			ColorType colorType = ColorType.Simple;
			byte[] maskData = (m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			if (maskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != byte.MaxValue || pPDFGraphics.BlendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			float num3 = (float)m_iWidth / num;
			float num4 = (float)m_iHeight / num2;
			// Unlike the 1-bit variant, num5 is the plain reciprocal of the box area, so scaled
			// sums stay in each channel's own value range.
			float num5 = 1f / (num4 * num3);
			num4 /= 2f;
			num3 /= 2f;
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
			// The fill opacity and pDimValue go into BuildTempPalette here, while BlendPixel below
			// is given -1.
			int[] array3 = BuildTempPalette(fillOpacity, pDimValue);
			// Each colour channel is kept masked in its own bit position. The weighted sums then
			// stay in place, and after scaling, masking with the same field gives the averaged channel.
			// For example, green 0x8000 averaged with 0x4000 gives 0x6000.
			int[] array4 = new int[256];
			int[] array5 = new int[256];
			int[] array6 = new int[256];
			int[] array7 = new int[256];
			for (int i = 0; i < array3.Length; i++)
			{
				int num8 = array3[i];
				array6[i] = (num8 & 0xFF);
				array5[i] = (num8 & 0xFF00);
				array4[i] = (num8 & 0xFF0000);
				// Alpha is kept as 0..255 and shifted back into the top byte.
				array7[i] = (int)((uint)num8 >> 24);
			}
			bool flag = false;
			float num9 = 0f;
			byte[] data = m_oData;
			float num10 = cm[0];
			float num11 = cm[1];
			float num12 = cm[2];
			float num13 = cm[3];
			float num14 = cm[4];
			float num15 = cm[5];
			for (int num16 = height - 1; num16 >= 0; num16--)
			{
				int num17 = (pBmpRect.Y + num16) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num16 * stride);
				float num18 = offsetY + (float)num16;
				float num19 = offsetX - 1f;
				float num20 = num12 * num18 + num14;
				float num21 = num13 * num18 + num15;
				for (int num22 = 0; num22 < width; num22++)
				{
					num19 += 1f;
					float num23 = num10 * num19 + num20;
					float num24 = num11 * num19 + num21;
					if (num23 >= 0f && num24 >= 0f && num23 < (float)m_iWidth && num24 < (float)m_iHeight)
					{
						float num25 = num24 - num4;
						float num26 = num24 + num4;
						int num27 = (int)num25;
						int num28 = (int)num26;
						if (num27 > 0)
						{
							array[num27] = 1f - (num25 - (float)num27);
						}
						else
						{
							num27 = 0;
							flag = true;
						}
						if (num28 < m_iHeight)
						{
							array[num28] = num26 - (float)num28;
						}
						else
						{
							num28 = m_iHeight - 1;
							flag = true;
						}
						int num29 = num27 * m_iStride;
						float num30 = num23 - num3;
						float num31 = num23 + num3;
						int num32 = (int)num30;
						int num33 = (int)num31;
						if (num32 > 0)
						{
							array2[num32] = 1f - (num30 - (float)num32);
						}
						else
						{
							num32 = 0;
							flag = true;
						}
						if (num33 < m_iWidth)
						{
							array2[num33] = num31 - (float)num33;
						}
						else
						{
							num33 = m_iWidth - 1;
							flag = true;
						}
						float num34 = 0f;
						float num35 = 0f;
						float num36 = 0f;
						float num37 = 0f;
						if (!flag)
						{
							for (int j = num27; j <= num28; j++)
							{
								// k is a byte offset within the row, since each source pixel is
								// one palette index byte.
								for (int k = num32; k <= num33; k++)
								{
									float num38 = array2[k] * array[j];
									num34 += (float)array6[data[num29 + k]] * num38;
									num35 += (float)array5[data[num29 + k]] * num38;
									num36 += (float)array4[data[num29 + k]] * num38;
									// The alpha sum feeds only the Mid and Full outputs; the
									// Simple output forces alpha to 0xFF.
									if (colorType != 0)
									{
										num37 += (float)array7[data[num29 + k]] * num38;
									}
								}
								num29 += m_iStride;
							}
							switch (colorType)
							{
							// -16777216 is 0xFF000000, a fully opaque alpha over the averaged
							// channels.
							case ColorType.Simple:
								*(int*)((byte*)ptr + num22 * 4) = -16777216 | ((int)(num36 * num5) & 0xFF0000) | ((int)(num35 * num5) & 0xFF00) | ((int)(num34 * num5) & 0xFF);
								break;
							case ColorType.Mid:
								*(int*)((byte*)ptr + num22 * 4) = APDFGraphics.BlendPixel(*(int*)((byte*)ptr + num22 * 4), (int)((uint)((int)(num37 * num5) & -16777216) | (uint)((int)(num36 * num5) & 0xFF0000) | (uint)((int)(num35 * num5) & 0xFF00) | (uint)((int)(num34 * num5) & 0xFF)), pPDFGraphics.BlendMode);
								break;
							case ColorType.Full:
							{
								int* num39 = ptr + num22;
								int num40 = *(int*)((byte*)ptr + num22 * 4);
								byte b = ((maskData == null) ? byte.MaxValue : maskData[num17 + num22]);
								*num39 = APDFGraphics.BlendPixel(num40, b, (int)((uint)((int)(num37 * num5) & -16777216) | (uint)((int)(num36 * num5) & 0xFF0000) | (uint)((int)(num35 * num5) & 0xFF00) | (uint)((int)(num34 * num5) & 0xFF)), pPDFGraphics.BlendMode, -1);
								break;
							}
							}
							array2[num32] = 1f;
							array2[num33] = 1f;
							array[num27] = 1f;
							array[num28] = 1f;
						}
						else
						{
							// As in the 1-bit variant, a clamped box divides each channel sum by
							// the visited weight num9 instead of multiplying by num5.
							flag = false;
							num9 = 0f;
							for (int l = num27; l <= num28; l++)
							{
								for (int m = num32; m <= num33; m++)
								{
									float num41 = num9;
									float num42 = array2[m] * array[l];
									float num43 = num42;
									num9 = num41 + num42;
									num34 += (float)array6[data[num29 + m]] * num43;
									num35 += (float)array5[data[num29 + m]] * num43;
									num36 += (float)array4[data[num29 + m]] * num43;
									if (colorType != 0)
									{
										num37 += (float)array7[data[num29 + m]] * num43;
									}
								}
								num29 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								*(int*)((byte*)ptr + num22 * 4) = -16777216 | ((int)(num36 / num9) & 0xFF0000) | ((int)(num35 / num9) & 0xFF00) | ((int)(num34 / num9) & 0xFF);
								break;
							// Here the averaged alpha, between 0 and 255, is shifted into the top
							// byte before blending.
							case ColorType.Mid:
								*(int*)((byte*)ptr + num22 * 4) = APDFGraphics.BlendPixel(*(int*)((byte*)ptr + num22 * 4), (int)((uint)((int)(num37 / num9) << 24) | (uint)((int)(num36 / num9) & 0xFF0000) | (uint)((int)(num35 / num9) & 0xFF00) | (uint)((int)(num34 / num9) & 0xFF)), pPDFGraphics.BlendMode);
								break;
							case ColorType.Full:
							{
								int* num44 = ptr + num22;
								int num45 = *(int*)((byte*)ptr + num22 * 4);
								byte b2 = ((maskData == null) ? byte.MaxValue : maskData[num17 + num22]);
								*num44 = APDFGraphics.BlendPixel(num45, b2, (int)((uint)((int)(num37 / num9) << 24) | (uint)((int)(num36 / num9) & 0xFF0000) | (uint)((int)(num35 / num9) & 0xFF00) | (uint)((int)(num34 / num9) & 0xFF)), pPDFGraphics.BlendMode, -1);
								break;
							}
							}
							array2[num32] = 1f;
							array2[num33] = 1f;
							array[num27] = 1f;
							array[num28] = 1f;
						}
					}
				}
			}
		}

		protected unsafe void LoopOther_24Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, PointF[] pPoints, int pDimValue)
		{
			// Starts as the fill opacity and becomes the alpha byte ORed into every output colour.
			int num = (int)pPDFGraphics.FillOpacity;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			float num2 = (float)GraphicUtil.LineLength(pPoints[0], pPoints[1]);
			float num3 = (float)GraphicUtil.LineLength(pPoints[0], pPoints[2]);
			ColorType colorType = ColorType.Simple;
			byte[] maskData = (m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			// A dim value other than -1 forces Full, even without a mask, because only that mode
			// passes pDimValue on to BlendPixel.
			if (pDimValue != -1 || maskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (num != byte.MaxValue || pPDFGraphics.BlendMode != 0 || m_eTransparencyFlags != 0)
			{
				colorType = ColorType.Mid;
			}
			// Example: opacity 128 becomes 0x80000000.
			num <<= 24;
			float num4 = (float)m_iWidth / num2;
			float num5 = (float)m_iHeight / num3;
			// num6 is the reciprocal of the full box area, so an interior sum times num6 is the
			// weighted mean byte.
			float num6 = 1f / (num5 * num4);
			num5 /= 2f;
			num4 /= 2f;
			float[] array = new float[m_iHeight + 2];
			float[] array2 = new float[m_iWidth + 2];
			for (int num7 = m_iHeight; num7 >= 0; num7--)
			{
				array[num7] = 1f;
			}
			for (int num8 = m_iWidth; num8 >= 0; num8--)
			{
				array2[num8] = 1f;
			}
			bool flag = false;
			byte[] data = m_oData;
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
				float num19 = num11 * num17 + num13;
				float num20 = num12 * num17 + num14;
				for (int num21 = 0; num21 < width; num21++)
				{
					num18 += 1f;
					float num22 = num9 * num18 + num19;
					float num23 = num10 * num18 + num20;
					if (num22 >= 0f && num23 >= 0f && num22 < (float)m_iWidth && num23 < (float)m_iHeight)
					{
						float num24 = num23 - num5;
						float num25 = num23 + num5;
						int num26 = (int)num24;
						int num27 = (int)num25;
						// Rows and columns are bounded, weighted and flagged exactly as in the
						// other two variants.
						if (num26 > 0)
						{
							array[num26] = 1f - (num24 - (float)num26);
						}
						else
						{
							flag = true;
							num26 = 0;
						}
						if (num27 < m_iHeight)
						{
							array[num27] = num25 - (float)num27;
						}
						else
						{
							num27 = m_iHeight - 1;
							flag = true;
						}
						int num28 = num26 * m_iStride;
						float num29 = num22 - num4;
						float num30 = num22 + num4;
						int num31 = (int)num29;
						int num32 = (int)num30;
						if (num31 > 0)
						{
							array2[num31] = 1f - (num29 - (float)num31);
						}
						else
						{
							flag = true;
							num31 = 0;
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
						float num34 = 0f;
						float num35 = 0f;
						if (!flag)
						{
							for (int i = num26; i <= num27; i++)
							{
								for (int j = num31; j <= num32; j++)
								{
									float num36 = array2[j] * array[i];
									// Source pixels are three bytes. The byte at offset 0 becomes
									// the lowest output byte and offset 2 becomes bits 16 to 23.
									// Example: bytes 10, 20 and 30 averaged unchanged give
									// 0x1E140A under the alpha byte.
									int num37 = num28 + j * 3;
									num33 += (float)data[num37] * num36;
									num34 += (float)data[num37 + 1] * num36;
									num35 += (float)data[num37 + 2] * num36;
								}
								num28 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								*(int*)((byte*)ptr + num21 * 4) = num | ((int)(num35 * num6) * 256 | (int)(num34 * num6)) * 256 | (int)(num33 * num6);
								break;
							case ColorType.Mid:
								*(int*)((byte*)ptr + num21 * 4) = APDFGraphics.BlendPixel(*(int*)((byte*)ptr + num21 * 4), num | ((int)(num35 * num6) * 256 | (int)(num34 * num6)) * 256 | (int)(num33 * num6), pPDFGraphics.BlendMode);
								break;
							case ColorType.Full:
							{
								int* num38 = ptr + num21;
								int num39 = *(int*)((byte*)ptr + num21 * 4);
								// Full mode can be chosen here with no mask, because of pDimValue;
								// the pixel then blends with a mask value of 255.
								byte b = ((maskData == null) ? byte.MaxValue : maskData[num16 + num21]);
								*num38 = APDFGraphics.BlendPixel(num39, b, num | ((int)(num35 * num6) * 256 | (int)(num34 * num6)) * 256 | (int)(num33 * num6), pPDFGraphics.BlendMode, pDimValue);
								break;
							}
							}
							// Restore the edge weights to 1 before the next pixel.
							array2[num31] = 1f;
							array2[num32] = 1f;
							array[num26] = 1f;
							array[num27] = 1f;
						}
						else
						{
							// num40 sums the weights visited in a clamped box, and each channel
							// sum is divided by it.
							float num40 = 0f;
							flag = false;
							for (int k = num26; k <= num27; k++)
							{
								for (int l = num31; l <= num32; l++)
								{
									float num41 = num40;
									float num42 = array2[l] * array[k];
									float num43 = num42;
									num40 = num41 + num42;
									int num44 = num28 + l * 3;
									num33 += (float)data[num44] * num43;
									num34 += (float)data[num44 + 1] * num43;
									num35 += (float)data[num44 + 2] * num43;
								}
								num28 += m_iStride;
							}
							switch (colorType)
							{
							case ColorType.Simple:
								*(int*)((byte*)ptr + num21 * 4) = num | ((int)(num35 / num40) * 256 | (int)(num34 / num40)) * 256 | (int)(num33 / num40);
								break;
							case ColorType.Mid:
								*(int*)((byte*)ptr + num21 * 4) = APDFGraphics.BlendPixel(*(int*)((byte*)ptr + num21 * 4), num | ((int)(num35 / num40) * 256 | (int)(num34 / num40)) * 256 | (int)(num33 / num40), pPDFGraphics.BlendMode);
								break;
							case ColorType.Full:
							{
								int* num45 = ptr + num21;
								int num46 = *(int*)((byte*)ptr + num21 * 4);
								// The mask index adds the column to the row's mask offset,
								// matching the destination pixel written.
								byte b2 = ((maskData == null) ? byte.MaxValue : maskData[num16 + num21]);
								*num45 = APDFGraphics.BlendPixel(num46, b2, num | ((int)(num35 / num40) * 256 | (int)(num34 / num40)) * 256 | (int)(num33 / num40), pPDFGraphics.BlendMode, pDimValue);
								break;
							}
							}
							// The clamped path also restores its edge entries, so every pixel
							// starts from all-ones weights.
							array2[num31] = 1f;
							array2[num32] = 1f;
							array[num26] = 1f;
							array[num27] = 1f;
						}
					}
				}
			}
		}
	}
}
