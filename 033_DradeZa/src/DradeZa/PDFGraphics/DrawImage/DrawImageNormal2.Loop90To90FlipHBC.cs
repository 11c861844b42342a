/*
 * Resamples a source image into a 32-bit destination bitmap with a quarter turn. Each destination
 * row walks along source columns and each destination column along source rows, and every output
 * pixel is the area-weighted average of the source window it covers. Row windows are computed once
 * per call into start/end index and edge-weight arrays, while the column window moves one step per
 * destination row. The methods differ by source layout (1-bit, 8-bit palette, 24-bit, 32-bit) and
 * by whether destination columns run against the source rows (Loop90) or with them (Loop90Flip),
 * and each writes through a direct store, a blend, or a blend with a soft-mask byte.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Averages palette-indexed 8-bit source pixels. Each index is looked up in a palette built
		/// from the fill opacity and dim value and split into per-channel tables, and the weighted
		/// channel sums are packed back into a 32-bit color.
		/// </summary>
		protected unsafe void Loop90_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array;
			// The graphics state's soft mask is used only when the image's own transparency is not
			// an SMask; otherwise no per-pixel mask byte is read.
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				array = pPDFGraphics.SMaskData;
			}
			else
			{
				array = null;
			}
			byte[] array2 = array;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			// Full is chosen whenever a mask array exists, and Mid when opacity, blend mode or
			// transparency flags require blending with the existing destination pixel. Simple
			// stores the averaged color as is.
			ColorType colorType = ColorType.Simple;
			if (array2 != null)
				colorType = ColorType.Full;
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
				colorType = ColorType.Mid;
			float num;
			// Scales below 1 are clamped to a one-pixel window, so every window covers at least
			// one source pixel and num5 never exceeds 1.
			if (!(yScale >= 1f))
			{
				num = 1f;
			}
			else
			{
				num = yScale;
			}
			float num2 = num;
			float num3;
			if (!(xScale >= 1f))
			{
				num3 = 1f;
			}
			else
			{
				num3 = xScale;
			}
			float num4 = num3;
			// num5 turns a weight sum into an average: for xScale = yScale = 2.5 the window area
			// is 6.25, so num5 is 0.16.
			float num5 = 1f / (num4 * num2);
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			float[] array5 = new float[width];
			float[] array6 = new float[width];
			// Row and column weights start at 1, and only the two edge entries of a window are
			// later overwritten with partial coverage. Interior weights stay 1 because
			// neighbouring windows meet only at their edge pixels.
			float[] array7 = new float[m_iHeight + 1];
			float[] array8 = new float[m_iWidth + 1];
			for (int num6 = m_iHeight; num6 >= 0; num6--)
				array7[num6] = 1f;
			for (int num7 = m_iWidth; num7 >= 0; num7--)
				array8[num7] = 1f;
			// Row windows are computed once for all destination columns and stored from the last
			// index backwards, so destination column 0 gets the last source window. With yScale
			// 2.5 and offsetY 0, window 0..2.5 spans rows 0..2 with weights 1, 1, 0.5. The next
			// window, 2.5..5, spans rows 2..5 with weights 0.5, 1, 1, 0, and both sums are 2.5.
			float num8 = -offsetY * yScale;
			int num9 = width;
			for (int num10 = 0; num10 < width; num10++)
			{
				float num11 = num8 + num2;
				int num12 = (int)num8;
				int num13 = (int)num11;
				float[] array9 = array5;
				int num14 = num9 - 1;
				num9 = num14;
				array9[num14] = 1f - (num8 - (float)num12);
				// A window that runs past the image bottom is cut at the last row, and that row is
				// then weighted in full.
				if (num13 >= m_iHeight)
				{
					array6[num9] = 1f;
					num13 = m_iHeight - 1;
				}
				else
				{
					array6[num9] = num11 - (float)num13;
				}
				array3[num9] = num12;
				array4[num9] = num13;
				num8 = num11;
			}
			byte[] data = m_oData;
			int[] array10 = BuildTempPalette(fillOpacity, pDimValue);
			int[] array11 = new int[256];
			int[] array12 = new int[256];
			int[] array13 = new int[256];
			int[] array14 = new int[256];
			// Each colour channel is kept at its bit position in the packed color. The weighted sum
			// of a channel, divided by the window area, stays inside that channel's mask. For
			// example, the 0xFF00 channel averages to at most 0xFF00. Alpha is kept as 0..255 and
			// shifted back into the top byte.
			for (int num15 = 0; num15 < array10.Length; num15++)
			{
				int num16 = array10[num15];
				array13[num15] = (num16 & 0xFF);
				array12[num15] = (num16 & 0xFF00);
				array11[num15] = (num16 & 0xFF0000);
				array14[num15] = (int)((uint)num16 >> 24);
			}
			float num17 = offsetX;
			for (int num18 = 0; num18 < height; num18++)
			{
				// num19 is this destination row's start in the soft mask, which is laid out row by
				// row with the background rectangle's width.
				int num19 = (pBmpRect.Y + num18) * width2 + pBmpRect.X;
				// Each destination row is reached through Scan0 plus its stride and written as
				// 32-bit ints.
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num18 * stride);
				float num20 = num17 + num4;
				int num21 = (int)num17;
				int num22 = (int)num20;
				// Column window for this destination row: partial weights go to its first and last
				// source column, and only then is the end clamped to the image width.
				array8[num21] = 1f - (num17 - (float)num21);
				array8[num22] = num20 - (float)num22;
				if (num22 >= m_iWidth)
					num22 = m_iWidth - 1;
				num17 = num20;
				for (int i = 0; i < width; i++)
				{
					float num23 = 0f;
					float num24 = 0f;
					float num25 = 0f;
					float num26 = 0f;
					int num27 = array3[i];
					int num28 = num27 * m_iStride;
					int num29 = array4[i];
					// The shared row-weight array gets this window's edge weights just before use,
					// because it still holds the edges of the previous window.
					array7[num27] = array5[i];
					array7[num29] = array6[i];
					// Rows advance by m_iStride bytes and columns by one byte, with one palette
					// index per pixel.
					for (int j = num27; j <= num29; j++)
					{
						for (int k = num21; k <= num22; k++)
						{
							float num30 = array8[k] * array7[j];
							num23 += (float)(array13[data[num28 + k]] * num30);
							num24 += (float)(array12[data[num28 + k]] * num30);
							num25 += (float)(array11[data[num28 + k]] * num30);
							// Only the blending paths read the alpha sum; the Simple case writes a
							// fixed opaque alpha instead.
							if (colorType != 0)
								num26 += (float)(array14[data[num28 + k]] * num30);
						}
						num28 += m_iStride;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// -16777216 is 0xFF000000, full opacity. The masks drop any bits that
							// spill out of a channel.
							ptr[i] = -16777216 | ((int)(num25 * num5) & 0xFF0000) | ((int)(num24 * num5) & 0xFF00) | ((int)(num23 * num5) & 0xFF);
							break;
						case ColorType.Mid:
							// The averaged alpha goes back into the top byte, and the color is
							// blended with the existing destination pixel.
							ptr[i] = APDFGraphics.PDF_AGGBlendColor(ptr[i], (int)(num26 * num5) << 24 | (int)(num25 * num5) & 0xFF0000 | (int)(num24 * num5) & 0xFF00 | (int)(num23 * num5) & 0xFF, blendMode);
							break;
						case ColorType.Full:
							{
								int num31 = ptr[i];
								// Without a mask array the mask byte is 255. Here -1 is passed
								// instead of pDimValue, which already went into BuildTempPalette.
								byte smaskValue = array2?[num19 + i] ?? byte.MaxValue;
								ptr[i] = APDFGraphics.PDF_AGGBlendColor(num31, smaskValue, (int)(num26 * num5) << 24 | (int)(num25 * num5) & 0xFF0000 | (int)(num24 * num5) & 0xFF00 | (int)(num23 * num5) & 0xFF, blendMode, -1);
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Averages 24-bit source pixels of three bytes each, without a palette, and gives every
		/// result the fill opacity as its alpha.
		/// </summary>
		protected unsafe void Loop90_24Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				array = pPDFGraphics.SMaskData;
			}
			else
			{
				array = null;
			}
			byte[] array2 = array;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// Unlike the palette version, a dim value other than -1 also selects the Full path,
			// since only that path passes pDimValue on.
			if (pDimValue != -1 || array2 != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
				colorType = ColorType.Mid;
			// The opacity is shifted into the alpha byte once, so each output pixel only ORs it
			// in.
			fillOpacity <<= 24;
			float num;
			if (!(yScale >= 1f))
			{
				num = 1f;
			}
			else
			{
				num = yScale;
			}
			float num2 = num;
			float num3;
			if (!(xScale >= 1f))
			{
				num3 = 1f;
			}
			else
			{
				num3 = xScale;
			}
			float num4 = num3;
			float num5 = 1f / (num4 * num2);
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			float[] array5 = new float[width];
			float[] array6 = new float[width];
			float[] array7 = new float[m_iHeight + 1];
			float[] array8 = new float[m_iWidth + 1];
			for (int num6 = m_iHeight; num6 >= 0; num6--)
				array7[num6] = 1f;
			for (int num7 = m_iWidth; num7 >= 0; num7--)
				array8[num7] = 1f;
			// Row windows are built in reverse order, as in Loop90_8Bit_HBC, so source rows run
			// against destination columns.
			float num8 = -offsetY * yScale;
			int num9 = width;
			for (int num10 = 0; num10 < width; num10++)
			{
				float num11 = num8 + num2;
				int num12 = (int)num8;
				int num13 = (int)num11;
				float[] array9 = array5;
				int num14 = num9 - 1;
				num9 = num14;
				array9[num14] = 1f - (num8 - (float)num12);
				if (num13 >= m_iHeight)
				{
					array6[num9] = 1f;
					num13 = m_iHeight - 1;
				}
				else
				{
					array6[num9] = num11 - (float)num13;
				}
				array3[num9] = num12;
				array4[num9] = num13;
				num8 = num11;
			}
			float num15 = offsetX;
			byte[] data = m_oData;
			for (int num16 = 0; num16 < height; num16++)
			{
				int num17 = (pBmpRect.Y + num16) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num16 * stride);
				float num18 = num15 + num4;
				int num19 = (int)num15;
				int num20 = (int)num18;
				// Edge weights are set before the end index is clamped to the image width.
				array8[num19] = 1f - (num15 - (float)num19);
				array8[num20] = num18 - (float)num20;
				if (num20 >= m_iWidth)
					num20 = m_iWidth - 1;
				num15 = num18;
				for (int i = 0; i < width; i++)
				{
					float num21 = 0f;
					float num22 = 0f;
					float num23 = 0f;
					int num24 = array3[i];
					int num25 = num24 * m_iStride;
					int num26 = array4[i];
					// This window's edge weights are written into the shared row-weight array
					// before summing.
					array7[num24] = array5[i];
					array7[num26] = array6[i];
					for (int j = num24; j <= num26; j++)
					{
						for (int k = num19; k <= num20; k++)
						{
							float num27 = array8[k] * array7[j];
							// At three bytes per pixel, column k starts at byte k * 3 of row j.
							int num28 = num25 + k * 3;
							num21 += data[num28] * num27;
							num22 += data[num28 + 1] * num27;
							num23 += data[num28 + 2] * num27;
						}
						num25 += m_iStride;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// The two multiplications by 256 put byte 2 in bits 16..23, byte 1 in
							// bits 8..15, and byte 0 in the low byte.
							ptr[i] = fillOpacity | ((int)(num23 * num5) * 256 | (int)(num22 * num5)) * 256 | (int)(num21 * num5);
							break;
						case ColorType.Mid:
							ptr[i] = APDFGraphics.PDF_AGGBlendColor(ptr[i], fillOpacity | ((int)(num23 * num5) * 256 | (int)(num22 * num5)) * 256 | (int)(num21 * num5), blendMode);
							break;
						case ColorType.Full:
							{
								int num29 = ptr[i];
								// The mask byte comes from the background-sized mask at this
								// destination pixel, or is 255 when there is no mask.
								byte smaskValue = array2?[num17 + i] ?? byte.MaxValue;
								ptr[i] = APDFGraphics.PDF_AGGBlendColor(num29, smaskValue, fillOpacity | ((int)(num23 * num5) * 256 | (int)(num22 * num5)) * 256 | (int)(num21 * num5), blendMode, pDimValue);
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Averages 4-byte source pixels and treats the fourth byte as alpha, which is rounded and
		/// combined with the fill opacity before the pixel is written.
		/// </summary>
		protected unsafe void Loop90_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				array = pPDFGraphics.SMaskData;
			}
			else
			{
				array = null;
			}
			byte[] array2 = array;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			// Transparency flags play no part in the choice here, because alpha comes from the
			// pixels themselves.
			if (pDimValue != -1 || array2 != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || blendMode != 0)
				colorType = ColorType.Mid;
			float num;
			if (!(yScale >= 1f))
			{
				num = 1f;
			}
			else
			{
				num = yScale;
			}
			float num2 = num;
			float num3;
			if (!(xScale >= 1f))
			{
				num3 = 1f;
			}
			else
			{
				num3 = xScale;
			}
			float num4 = num3;
			float num5 = 1f / (num4 * num2);
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			float[] array5 = new float[width];
			float[] array6 = new float[width];
			float[] array7 = new float[m_iHeight + 1];
			float[] array8 = new float[m_iWidth + 1];
			for (int num6 = m_iHeight; num6 >= 0; num6--)
				array7[num6] = 1f;
			for (int num7 = m_iWidth; num7 >= 0; num7--)
				array8[num7] = 1f;
			float num8 = -offsetY * yScale;
			int num9 = width;
			for (int num10 = 0; num10 < width; num10++)
			{
				float num11 = num8 + num2;
				int num12 = (int)num8;
				int num13 = (int)num11;
				float[] array9 = array5;
				int num14 = num9 - 1;
				num9 = num14;
				array9[num14] = 1f - (num8 - (float)num12);
				if (num13 >= m_iHeight)
				{
					array6[num9] = 1f;
					num13 = m_iHeight - 1;
				}
				else
				{
					array6[num9] = num11 - (float)num13;
				}
				array3[num9] = num12;
				array4[num9] = num13;
				num8 = num11;
			}
			float num15 = offsetX;
			byte[] data = m_oData;
			for (int num16 = 0; num16 < height; num16++)
			{
				int num17 = (pBmpRect.Y + num16) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num16 * stride);
				float num18 = num15 + num4;
				int num19 = (int)num15;
				int num20 = (int)num18;
				array8[num19] = 1f - (num15 - (float)num19);
				array8[num20] = num18 - (float)num20;
				if (num20 >= m_iWidth)
					num20 = m_iWidth - 1;
				num15 = num18;
				for (int i = 0; i < width; i++)
				{
					float num21 = 0f;
					float num22 = 0f;
					float num23 = 0f;
					float num24 = 0f;
					int num25 = array3[i];
					int num26 = num25 * m_iStride;
					int num27 = array4[i];
					array7[num25] = array5[i];
					array7[num27] = array6[i];
					for (int j = num25; j <= num27; j++)
					{
						for (int k = num19; k <= num20; k++)
						{
							float num28 = array8[k] * array7[j];
							// At four bytes per pixel, byte 3 is summed as alpha next to the three
							// color bytes.
							int num29 = num26 + k * 4;
							num21 += data[num29] * num28;
							num22 += data[num29 + 1] * num28;
							num23 += data[num29 + 2] * num28;
							num24 += data[num29 + 3] * num28;
						}
						num26 += m_iStride;
					}
					// A fill opacity of 0 leaves the destination pixel unchanged.
					switch (fillOpacity)
					{
						case 0:
							break;
						default:
							{
								int num30;
								if (fillOpacity == 255)
								{
									// At full opacity the rounded alpha is placed at bits 8..15,
									// and the two later 8-bit shifts move it into the top byte.
									num30 = (byte)(num24 * num5 + 0.5f) * 256;
								}
								else
								{
									// A fully transparent average skips the pixel. Partial alpha
									// is scaled by the opacity: alpha 128 with opacity 128 gives
									// 16384 & 0xFF00 = 0x4000, which is 64 in the alpha byte.
									num30 = (byte)(num24 * num5 + 0.5f);
									switch (num30)
									{
										case 0:
											// continue goes on to the next destination pixel and
											// leaves this one unchanged.
											continue;
										default:
											num30 = ((num30 != 255) ? (num30 * fillOpacity & 0xFF00) : (fillOpacity * 256));
											break;
									}
								}
								switch (colorType)
								{
									case ColorType.Simple:
										// 65280 is 0xFF00, alpha 255 in place. Only a fully opaque
										// result is stored directly, and anything else is blended,
										// including alpha 0 at opacity 255, which is not skipped.
										if (num30 != 65280)
											ptr[i] = APDFGraphics.PDF_AGGBlendColor(ptr[i], (((num30 | (int)(num23 * num5)) << 8) | (int)(num22 * num5)) << 8 | (int)(num21 * num5), blendMode);
										else
											ptr[i] = (-16777216 | ((int)(num23 * num5) * 256 | (int)(num22 * num5)) * 256 | (int)(num21 * num5));
										break;
									case ColorType.Mid:
										ptr[i] = APDFGraphics.PDF_AGGBlendColor(ptr[i], (((num30 | (int)(num23 * num5)) << 8) | (int)(num22 * num5)) << 8 | (int)(num21 * num5), blendMode);
										break;
									case ColorType.Full:
										{
											int num31 = ptr[i];
											byte smaskValue = array2?[num17 + i] ?? byte.MaxValue;
											// This path also passes the soft-mask byte and
											// pDimValue to the blend.
											ptr[i] = APDFGraphics.PDF_AGGBlendColor(num31, smaskValue, (((num30 | (int)(num23 * num5)) << 8) | (int)(num22 * num5)) << 8 | (int)(num21 * num5), blendMode, pDimValue);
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
		/// Averages a 1-bit source: the weight of set bits in each window, as a share of the
		/// window's area, picks an entry of fwk.
		/// </summary>
		protected unsafe void Loop90Flip_1Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				array = pPDFGraphics.SMaskData;
			}
			else
			{
				array = null;
			}
			byte[] array2 = array;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (array2 != null)
				colorType = ColorType.Full;
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
				colorType = ColorType.Mid;
			float num;
			if (!(yScale >= 1f))
			{
				num = 1f;
			}
			else
			{
				num = yScale;
			}
			float num2 = num;
			float num3;
			if (!(xScale >= 1f))
			{
				num3 = 1f;
			}
			else
			{
				num3 = xScale;
			}
			float num4 = num3;
			// 100 instead of 1 scales the covered share to 0..100, so a window whose weight is
			// half on set bits gives index 50.
			float num5 = 100f / (num4 * num2);
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			float[] array5 = new float[width];
			float[] array6 = new float[width];
			float[] array7 = new float[m_iHeight + 1];
			float[] array8 = new float[m_iWidth + 1];
			for (int num6 = m_iHeight; num6 >= 0; num6--)
				array7[num6] = 1f;
			for (int num7 = m_iWidth; num7 >= 0; num7--)
				array8[num7] = 1f;
			// This Flip variant starts windows at +offsetY * yScale and stores them forwards, so
			// source rows rise along with destination columns.
			float num8 = offsetY * yScale;
			for (int num9 = 0; num9 < width; num9++)
			{
				float num10 = num8 + num2;
				int num11 = (int)num8;
				int num12 = (int)num10;
				array5[num9] = 1f - (num8 - (float)num11);
				if (num12 >= m_iHeight)
				{
					array6[num9] = 1f;
					num12 = m_iHeight - 1;
				}
				else
				{
					array6[num9] = num10 - (float)num12;
				}
				array3[num9] = num11;
				array4[num9] = num12;
				num8 = num10;
			}
			float num13 = offsetX;
			byte[] data = m_oData;
			for (int num14 = 0; num14 < height; num14++)
			{
				int num15 = (pBmpRect.Y + num14) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num14 * stride);
				float num16 = num13 + num4;
				int num17 = (int)num13;
				int num18 = (int)num16;
				// The column window for this destination row gets its edge weights before its end
				// is clamped.
				array8[num17] = 1f - (num13 - (float)num17);
				array8[num18] = num16 - (float)num18;
				if (num18 >= m_iWidth)
					num18 = m_iWidth - 1;
				num13 = num16;
				for (int i = 0; i < width; i++)
				{
					int num19 = array3[i];
					int num20 = array4[i];
					array7[num19] = array5[i];
					array7[num20] = array6[i];
					int num21 = num19 * m_iStride;
					float num22 = 0f;
					for (int j = num19; j <= num20; j++)
					{
						for (int k = num17; k <= num18; k++)
						{
							// Bits are read most significant first: column 10 reads byte 1 with
							// mask 1 << (~10 & 7) = 0x20.
							if ((data[num21 + (k >> 3)] & (1 << (~k & 7))) > 0)
								num22 += array8[k] * array7[j];
						}
						num21 += m_iStride;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// Each path looks up fwk the same way; Mid and Full blend the result
							// with the existing pixel.
							ptr[i] = fwk[(int)(num22 * num5)];
							break;
						case ColorType.Mid:
							ptr[i] = APDFGraphics.PDF_AGGBlendColor(ptr[i], fwk[(int)(num22 * num5)], blendMode);
							break;
						case ColorType.Full:
							{
								int num23 = ptr[i];
								// The mask byte defaults to 255 without a mask array, and the dim
								// value is not passed (-1).
								byte smaskValue = array2?[num15 + i] ?? byte.MaxValue;
								ptr[i] = APDFGraphics.PDF_AGGBlendColor(num23, smaskValue, fwk[(int)(num22 * num5)], blendMode, -1);
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same palette averaging as Loop90_8Bit_HBC, but with windows in forward order,
		/// so source rows and destination columns run the same way.
		/// </summary>
		protected unsafe void Loop90Flip_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] array;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				array = pPDFGraphics.SMaskData;
			}
			else
			{
				array = null;
			}
			byte[] array2 = array;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRectangle = pPDFGraphics.BackgroundRectangle;
			int width2 = backgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			if (array2 != null)
				colorType = ColorType.Full;
			else if (fillOpacity != byte.MaxValue || blendMode != 0 || m_eTransparencyFlags != 0)
				colorType = ColorType.Mid;
			float num;
			if (!(yScale >= 1f))
			{
				num = 1f;
			}
			else
			{
				num = yScale;
			}
			float num2 = num;
			float num3;
			if (!(xScale >= 1f))
			{
				num3 = 1f;
			}
			else
			{
				num3 = xScale;
			}
			float num4 = num3;
			float num5 = 1f / (num4 * num2);
			int[] array3 = new int[width];
			int[] array4 = new int[width];
			float[] array5 = new float[width];
			float[] array6 = new float[width];
			float[] array7 = new float[m_iHeight + 1];
			float[] array8 = new float[m_iWidth + 1];
			for (int num6 = m_iHeight; num6 >= 0; num6--)
				array7[num6] = 1f;
			for (int num7 = m_iWidth; num7 >= 0; num7--)
				array8[num7] = 1f;
			// Unlike Loop90_8Bit_HBC, windows start at +offsetY * yScale and fill the arrays from
			// index 0 upwards.
			float num8 = offsetY * yScale;
			for (int num9 = 0; num9 < width; num9++)
			{
				float num10 = num8 + num2;
				int num11 = (int)num8;
				int num12 = (int)num10;
				array5[num9] = 1f - (num8 - (float)num11);
				if (num12 >= m_iHeight)
				{
					array6[num9] = 1f;
					num12 = m_iHeight - 1;
				}
				else
				{
					array6[num9] = num10 - (float)num12;
				}
				array3[num9] = num11;
				array4[num9] = num12;
				num8 = num10;
			}
			byte[] data = m_oData;
			// The palette is split into channel tables that keep each channel at its bit position,
			// as in Loop90_8Bit_HBC.
			int[] array9 = BuildTempPalette(fillOpacity, pDimValue);
			int[] array10 = new int[256];
			int[] array11 = new int[256];
			int[] array12 = new int[256];
			int[] array13 = new int[256];
			for (int num13 = 0; num13 < array9.Length; num13++)
			{
				int num14 = array9[num13];
				array12[num13] = (num14 & 0xFF);
				array11[num13] = (num14 & 0xFF00);
				array10[num13] = (num14 & 0xFF0000);
				array13[num13] = (int)((uint)num14 >> 24);
			}
			float num15 = offsetX;
			for (int num16 = 0; num16 < height; num16++)
			{
				int num17 = (pBmpRect.Y + num16) * width2 + pBmpRect.X;
				int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + num16 * stride);
				float num18 = num15 + num4;
				int num19 = (int)num15;
				int num20 = (int)num18;
				array8[num19] = 1f - (num15 - (float)num19);
				array8[num20] = num18 - (float)num20;
				if (num20 >= m_iWidth)
					num20 = m_iWidth - 1;
				num15 = num18;
				for (int i = 0; i < width; i++)
				{
					float num21 = 0f;
					float num22 = 0f;
					float num23 = 0f;
					float num24 = 0f;
					int num25 = array3[i];
					int num26 = num25 * m_iStride;
					int num27 = array4[i];
					// This window's edge weights are set in the shared row-weight array before its
					// pixels are summed.
					array7[num25] = array5[i];
					array7[num27] = array6[i];
					for (int j = num25; j <= num27; j++)
					{
						for (int k = num19; k <= num20; k++)
						{
							float num28 = array8[k] * array7[j];
							num21 += (float)(array12[data[num26 + k]] * num28);
							num22 += (float)(array11[data[num26 + k]] * num28);
							num23 += (float)(array10[data[num26 + k]] * num28);
							// Alpha is summed only for the blending paths.
							if (colorType != 0)
								num24 += (float)(array13[data[num26 + k]] * num28);
						}
						num26 += m_iStride;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							ptr[i] = -16777216 | ((int)(num23 * num5) & 0xFF0000) | ((int)(num22 * num5) & 0xFF00) | ((int)(num21 * num5) & 0xFF);
							break;
						case ColorType.Mid:
							ptr[i] = APDFGraphics.PDF_AGGBlendColor(ptr[i], (int)(num24 * num5) << 24 | (int)(num23 * num5) & 0xFF0000 | (int)(num22 * num5) & 0xFF00 | (int)(num21 * num5) & 0xFF, blendMode);
							break;
						case ColorType.Full:
							{
								int num29 = ptr[i];
								// The mask byte is 255 when there is no mask array, and -1 is
								// passed because the dim value went into the palette.
								byte smaskValue = array2?[num17 + i] ?? byte.MaxValue;
								ptr[i] = APDFGraphics.PDF_AGGBlendColor(num29, smaskValue, (int)(num24 * num5) << 24 | (int)(num23 * num5) & 0xFF0000 | (int)(num22 * num5) & 0xFF00 | (int)(num21 * num5) & 0xFF, blendMode, -1);
								break;
							}
					}
				}
			}
		}
	}
}
