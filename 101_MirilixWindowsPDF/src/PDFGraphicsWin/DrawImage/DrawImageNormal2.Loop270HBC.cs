/*
 * Draws a source image into a 32-bit destination bitmap turned by a quarter turn, box-filtering
 * each destination pixel from the source pixels its footprint covers. There is one routine per
 * source layout (1-bit, 8-bit palette, 24-bit, 32-bit) plus a mirrored 1-bit variant. Each routine
 * first picks one of three output paths from the graphics state: a direct write, a blend through
 * APDFGraphics.ProcessColor, or a blend that also takes a soft-mask byte. It then precomputes, for
 * every destination column, the range of source rows and the weights of that range's first and
 * last row. Next it walks destination rows from the bottom up, advancing a window over source
 * columns by one step per row. The shared weight arrays resultSampleX and resultSampleY hold 1 for
 * interior source pixels, and only the two edge entries of the current window are rewritten before
 * each sum.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Renders a 1-bit source: each set bit adds its covered area to the pixel's sum, and that
		/// coverage, scaled to 0–100, is the index into jt whose value is written or blended.
		/// </summary>
		protected unsafe void Loop270_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			// When the image carries its own SMask flag, the graphics state's soft mask is
			// ignored, so it cannot force the Full path.
			byte[] smaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			var blendMode = pPDFGraphics.BlendMode;

			int destinationStride = pPDFGraphics.BackgroundRectangle.Width;
			int bufferPos;

			// Simple writes the computed pixel directly, Mid blends it with the existing pixel,
			// and Full also passes the soft-mask byte for that background position; a soft mask
			// takes precedence over opacity or blend-mode changes.
			ColorType colorType = DrawImageNormal2.ColorType.Simple;
			if (smaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			// A footprint is never narrower than one source pixel, so when upscaling (scale below
			// 1) each destination pixel still averages a full source pixel.
			float incrementY = yScale < 1 ? 1 : yScale;
			float incrementX = xScale < 1 ? 1 : xScale;

			// The weights of one window add up to incrementX * incrementY, so this maps full
			// coverage to 100; scales 2.5 and 2 give a window area of 5 and fillScale 20, and a
			// fully set window yields index 100.
			float fillScale = 100 / (incrementX * incrementY);
			int[] intYArea = new int[width];
			int[] intYArea2 = new int[width];
			float[] floatYArea = new float[width];
			float[] floatYArea2 = new float[width];
			// Indexed by source row and source column; every entry starts at 1 so interior pixels
			// of a window count fully, and only edge entries are overwritten per window.
			float[] resultSampleY = new float[m_iHeight + 1];
			float[] resultSampleX = new float[m_iWidth + 2];

			for (int i = m_iHeight; i >= 0; i--)
				resultSampleY[i] = 1;
			for (int i = m_iWidth; i >= 0; i--)
				resultSampleX[i] = 1;
			// Destination columns walk down the source rows, so the vertical source position is
			// derived from the column index, starting at offsetY scaled by yScale.
			float targetLowY = offsetY * yScale;
			float targetY;
			int targetIntLowY;
			int targetIntHighY;

			// Each column's source-row window is the same for every destination row, so it is
			// computed once. With yScale 2.5 and offsetY 0, column 0 covers rows 0–2 with edge
			// weights 1 and 0.5, column 1 covers rows 2–5 with edge weights 0.5 and 0, so each
			// window weighs 2.5.
			for (int iY = 0; iY < width; ++iY)
			{
				targetY = targetLowY + incrementY;
				targetIntLowY = (int)targetLowY;
				targetIntHighY = (int)targetY;

				floatYArea[iY] = 1 - (targetLowY - targetIntLowY);
				// A window that runs past the last source row is clamped to it, and its last row
				// is counted with weight 1.
				if (targetIntHighY >= m_iHeight)
				{
					floatYArea2[iY] = 1;
					targetIntHighY = m_iHeight - 1;
				}
				else
				{
					floatYArea2[iY] = targetY - targetIntHighY;
				}
				intYArea[iY] = targetIntLowY;
				intYArea2[iY] = targetIntHighY;
				// Windows are contiguous: each starts where the previous ended, so a boundary row
				// is an edge of two neighbouring windows.
				targetLowY = targetY;
			}
			int i2;
			int j;
			int j2;
			int* pbuffer;

			float targetLowX = offsetX;
			float targetX;
			int targetIntLowX;
			int targetIntHighX;

			float sampleSum;
			int yAreaI;
			byte[] pData = m_oData;

			// Destination rows run from the bottom up and each reads the next window of source
			// columns, so the bottom destination row takes the columns starting at offsetX.
			for (int k = height - 1; k >= 0; k--)
			{
				// Position of this row's first pixel in the soft mask, which has one byte per
				// background pixel and a row width of BackgroundRectangle.Width.
				bufferPos = (pBmpRect.Y + k) * destinationStride + pBmpRect.X;
				// The destination is addressed as one int per pixel, with rows stride bytes apart.
				pbuffer = (int*)((IntPtr)bmpData.Scan0 + (k * stride));

				targetX = targetLowX + incrementX;
				targetIntLowX = (int)targetLowX;
				targetIntHighX = (int)targetX;

				// The edge weights are stored before the high index is clamped, which is why
				// resultSampleX has slots past m_iWidth - 1.
				resultSampleX[targetIntLowX] = 1 - (targetLowX - targetIntLowX);
				resultSampleX[targetIntHighX] = targetX - targetIntHighX;
				if (targetIntHighX >= m_iWidth)
					targetIntHighX = m_iWidth - 1;
				targetLowX = targetX;

				//Rectangle sample
				for (int i = 0; i < width; ++i)
				{
					// The Y edge weights must be rewritten for every column because neighbouring
					// windows share a boundary row with different weights; with yScale 2.3, row 2
					// weighs 0.3 for column 0 and 0.7 for column 1. When i2 equals j2, the second
					// write wins.
					i2 = intYArea[i];
					j2 = intYArea2[i];
					resultSampleY[i2] = floatYArea[i];
					resultSampleY[j2] = floatYArea2[i];

					yAreaI = i2 * m_iStride;

					sampleSum = 0;
					for (j = i2; j <= j2; ++j)
					{
						for (int k2 = targetIntLowX; k2 <= targetIntHighX; ++k2)
						{
							// Bits are packed eight per byte with the leftmost pixel in the most
							// significant bit: pixel 10 is in byte 1 under mask 0x20.
							if ((pData[yAreaI + (k2 >> 3)] & 1 << (~k2 & 7)) > 0)
								sampleSum += resultSampleX[k2] * resultSampleY[j];
						}
						yAreaI += m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// The (int) cast truncates, so partial coverage goes to the next lower
							// index.
							pbuffer[i] = jt[(int)(sampleSum * fillScale)];
							break;
						case ColorType.Mid:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], jt[(int)(sampleSum * fillScale)], blendMode);
							break;
						case ColorType.Full:
							// The soft-mask byte is taken at this pixel's background position,
							// bufferPos + i.
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], smaskData == null ? (byte)255 : smaskData[bufferPos + i], jt[(int)(sampleSum * fillScale)], blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Renders an 8-bit palette source: each byte indexes a palette from BuildTempPalette, and
		/// the palette entries' channels are averaged with the window weights.
		/// </summary>
		protected unsafe void Loop270_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] smaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			var blendMode = pPDFGraphics.BlendMode;

			int destinationStride = pPDFGraphics.BackgroundRectangle.Width;
			int bufferPos;

			ColorType colorType = DrawImageNormal2.ColorType.Simple;
			if (smaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			float incrementY = yScale < 1 ? 1 : yScale;
			float incrementX = xScale < 1 ? 1 : xScale;

			float fillScale = 1.0f / (incrementX * incrementY);
			int[] intYArea = new int[width];
			int[] intYArea2 = new int[width];
			float[] floatYArea = new float[width];
			float[] floatYArea2 = new float[width];
			float[] resultSampleY = new float[m_iHeight + 1];
			float[] resultSampleX = new float[m_iWidth + 1];

			for (int i = m_iHeight; i >= 0; i--)
				resultSampleY[i] = 1;
			for (int i = m_iWidth; i >= 0; i--)
				resultSampleX[i] = 1;
			float targetLowY = offsetY * yScale;
			float targetY;
			int targetIntLowY;
			int targetIntHighY;

			for (int iY = 0; iY < width; ++iY)
			{
				targetY = targetLowY + incrementY;
				targetIntLowY = (int)targetLowY;
				targetIntHighY = (int)targetY;


				floatYArea[iY] = 1 - (targetLowY - targetIntLowY);

				if (targetIntHighY >= m_iHeight)
				{
					floatYArea2[iY] = 1;
					targetIntHighY = m_iHeight - 1;
				}
				else
				{
					floatYArea2[iY] = targetY - targetIntHighY;
				}
				intYArea[iY] = targetIntLowY;
				intYArea2[iY] = targetIntHighY;
				targetLowY = targetY;
			}

			int i2;
			int j;
			int j2;
			int* pbuffer;

			float targetLowX = offsetX;
			float targetX;
			int targetIntLowX;
			int targetIntHighX;

			float sampleSum, sampleSumB, sampleSumG, sampleSumR, sampleSumA;
			int yAreaI;
			byte[] pData = m_oData;

			// Opacity and pDimValue are both handed to BuildTempPalette; unlike the 24- and 32-bit
			// routines, this one passes -1 rather than pDimValue to ProcessColor.
			var colorPalette = BuildTempPalette(opacity, pDimValue);

			int[] blue = new int[256];
			int[] green = new int[256];
			int[] red = new int[256];
			int[] alpha = new int[256];
			int temp;

			// Red, green and blue are kept in their packed positions (red in bits 0-7, green 8-15,
			// blue 16-23), so their weighted sums can be masked straight back into place without
			// shifting. Alpha is kept as a plain byte and shifted back into the top byte.
			for (int i = 0; i < colorPalette.Length; i++)
			{
				temp = colorPalette[i];
				red[i] = temp & 0x000000FF;
				green[i] = temp & 0x0000FF00;
				blue[i] = temp & 0x00FF0000;
				alpha[i] = (temp >> 24) & 0xFF;
			}

			for (int k = height - 1; k >= 0; k--)
			{
				bufferPos = (pBmpRect.Y + k) * destinationStride + pBmpRect.X;
				pbuffer = (int*)((IntPtr)bmpData.Scan0 + (k * stride));

				targetX = targetLowX + incrementX;
				targetIntLowX = (int)targetLowX;
				targetIntHighX = (int)targetX;

				resultSampleX[targetIntLowX] = 1 - (targetLowX - targetIntLowX);
				resultSampleX[targetIntHighX] = targetX - targetIntHighX;

				if (targetIntHighX >= m_iWidth)
					targetIntHighX = m_iWidth - 1;
				targetLowX = targetX;

				//Rectangle sample
				for (int i = 0; i < width; ++i)
				{
					sampleSum = 0;
					sampleSumB = 0;
					sampleSumG = 0;
					sampleSumR = 0;
					sampleSumA = 0;
					i2 = intYArea[i];
					yAreaI = i2 * m_iStride;
					j2 = intYArea2[i];
					resultSampleY[i2] = floatYArea[i];
					resultSampleY[j2] = floatYArea2[i];

					for (j = i2; j <= j2; ++j)
					{
						for (int k2 = targetIntLowX; k2 <= targetIntHighX; ++k2)
						{
							// Here sampleSum is the weight of one source pixel, not a running
							// total; the per-channel sums are the totals.
							sampleSum = resultSampleX[k2] * resultSampleY[j];
							sampleSumR += red[(pData[yAreaI + k2])] * sampleSum;
							sampleSumG += green[(pData[yAreaI + k2])] * sampleSum;
							sampleSumB += blue[(pData[yAreaI + k2])] * sampleSum;
							// Alpha is summed only when it is used; Simple always writes an opaque
							// 0xFF alpha.
							if (colorType != ColorType.Simple)
								sampleSumA += alpha[(pData[yAreaI + k2])] * sampleSum;
						}

						yAreaI += m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// The weighted average of packed values stays in its byte's range, and
							// the mask drops fraction bits that spill below it: greens 0x8000 and
							// 0x8100 at weight 0.5 each give 0x8080, masked to 0x8000.
							pbuffer[i] = unchecked((int)0xFF000000) | ((int)(sampleSumB * fillScale) & 0x00FF0000) | ((int)(sampleSumG * fillScale) & 0x0000FF00) | ((int)(sampleSumR * fillScale) & 0x000000FF);
							break;
						case ColorType.Mid:
							// The averaged alpha goes into the top byte, with the packed channels
							// masked as in the Simple case.
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], ((int)(sampleSumA * fillScale) << 24) | ((int)(sampleSumB * fillScale) & 0x00FF0000) | ((int)(sampleSumG * fillScale) & 0x0000FF00) | ((int)(sampleSumR * fillScale) & 0x000000FF), blendMode);
							break;
						case ColorType.Full:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], smaskData == null ? (byte)255 : smaskData[bufferPos + i], ((int)(sampleSumA * fillScale) << 24) | ((int)(sampleSumB * fillScale) & 0x00FF0000) | ((int)(sampleSumG * fillScale) & 0x0000FF00) | ((int)(sampleSumR * fillScale) & 0x000000FF), blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Renders a 24-bit source: three bytes per pixel read as red, green, blue, averaged and
		/// packed with red in the low byte and the fill opacity in the top byte.
		/// </summary>
		protected unsafe void Loop270_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] smaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			var blendMode = pPDFGraphics.BlendMode;

			int destinationStride = pPDFGraphics.BackgroundRectangle.Width;
			int bufferPos;

			ColorType colorType = DrawImageNormal2.ColorType.Simple;
			// A dim value other than -1 also forces the Full path, the only path that hands
			// pDimValue to ProcessColor.
			if (pDimValue != -1 || smaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// Shifted once so every packed pixel can OR it in; 255 becomes 0xFF000000. The
			// colorType tests above use the unshifted value, so this must stay after them.
			opacity = opacity << 24;

			float incrementY = yScale < 1 ? 1 : yScale;
			float incrementX = xScale < 1 ? 1 : xScale;

			float fillScale = 1.0f / (incrementX * incrementY);
			int[] intYArea = new int[width];
			int[] intYArea2 = new int[width];
			float[] floatYArea = new float[width];
			float[] floatYArea2 = new float[width];
			float[] resultSampleY = new float[m_iHeight + 1];
			float[] resultSampleX = new float[m_iWidth + 1];

			for (int i = m_iHeight; i >= 0; i--)
				resultSampleY[i] = 1;
			for (int i = m_iWidth; i >= 0; i--)
				resultSampleX[i] = 1;
			float targetLowY = offsetY * yScale;
			float targetY;
			int targetIntLowY;
			int targetIntHighY;

			for (int iY = 0; iY < width; ++iY)
			{
				targetY = targetLowY + incrementY;
				targetIntLowY = (int)targetLowY;
				targetIntHighY = (int)targetY;

				floatYArea[iY] = 1 - (targetLowY - targetIntLowY);

				if (targetIntHighY >= m_iHeight)
				{
					floatYArea2[iY] = 1;
					targetIntHighY = m_iHeight - 1;
				}
				else
				{
					floatYArea2[iY] = targetY - targetIntHighY;
				}
				intYArea[iY] = targetIntLowY;
				intYArea2[iY] = targetIntHighY;
				targetLowY = targetY;
			}

			int i2;
			int j;
			int j2;

			int* pbuffer;

			float sampleSum, sampleSumB, sampleSumG, sampleSumR;
			int sampleIndex;
			float targetLowX = offsetX;
			float targetX;
			int targetIntLowX;
			int targetIntHighX;

			int yAreaI;
			byte[] pData = m_oData;

			for (int k = height - 1; k >= 0; k--)
			{
				bufferPos = (pBmpRect.Y + k) * destinationStride + pBmpRect.X;
				pbuffer = (int*)((IntPtr)bmpData.Scan0 + (k * stride));

				targetX = targetLowX + incrementX;
				targetIntLowX = (int)targetLowX;
				targetIntHighX = (int)targetX;

				resultSampleX[targetIntLowX] = 1 - (targetLowX - targetIntLowX);
				resultSampleX[targetIntHighX] = targetX - targetIntHighX;

				if (targetIntHighX >= m_iWidth)
					targetIntHighX = m_iWidth - 1;

				targetLowX = targetX;

				//Rectangle sample
				for (int i = 0; i < width; ++i)
				{
					sampleSum = 0;
					sampleSumB = 0;
					sampleSumG = 0;
					sampleSumR = 0;
					i2 = intYArea[i];
					yAreaI = i2 * m_iStride;
					j2 = intYArea2[i];
					resultSampleY[i2] = floatYArea[i];
					resultSampleY[j2] = floatYArea2[i];

					for (j = i2; j <= j2; ++j)
					{
						for (int k2 = targetIntLowX; k2 <= targetIntHighX; ++k2)
						{
							sampleSum = resultSampleX[k2] * resultSampleY[j];
							// Each source pixel is three bytes, so column k2 starts at k2 * 3
							// within the row.
							sampleIndex = yAreaI + (k2 * 3);
							sampleSumR += pData[sampleIndex] * sampleSum;
							sampleSumG += pData[sampleIndex + 1] * sampleSum;
							sampleSumB += pData[sampleIndex + 2] * sampleSum;
						}

						yAreaI += m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// Channels are not masked here, so this relies on each average staying
							// within 0–255 once fillScale divides out the window area.
							pbuffer[i] = opacity | (int)(sampleSumB * fillScale) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale);
							break;
						case ColorType.Mid:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], opacity | (int)(sampleSumB * fillScale) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale), blendMode);
							break;
						case ColorType.Full:
							// The soft-mask byte is 255 when smaskData is null, which happens when
							// Full was chosen for the dim value alone.
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], smaskData == null ? (byte)255 : smaskData[bufferPos + i], opacity | (int)(sampleSumB * fillScale) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Renders a 32-bit source: four bytes per pixel read as red, green, blue, alpha. The
		/// averaged alpha is combined with the fill opacity, and a zero result leaves the
		/// destination pixel untouched.
		/// </summary>
		protected unsafe void Loop270_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] smaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			var blendMode = pPDFGraphics.BlendMode;

			int destinationStride = pPDFGraphics.BackgroundRectangle.Width;
			int bufferPos;
			ColorType colorType = DrawImageNormal2.ColorType.Simple;
			// Unlike the other routines, the image's transparency flag does not push this one to
			// Mid; only opacity and blend mode do.
			if (pDimValue != -1 || smaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}

			float incrementY = yScale < 1 ? 1 : yScale;
			float incrementX = xScale < 1 ? 1 : xScale;

			float fillScale = 1.0f / (incrementX * incrementY);
			int[] intYArea = new int[width];
			int[] intYArea2 = new int[width];
			float[] floatYArea = new float[width];
			float[] floatYArea2 = new float[width];
			float[] resultSampleY = new float[m_iHeight + 1];
			float[] resultSampleX = new float[m_iWidth + 1];

			for (int i = m_iHeight; i >= 0; i--)
				resultSampleY[i] = 1;
			for (int i = m_iWidth; i >= 0; i--)
				resultSampleX[i] = 1;
			float targetLowY = offsetY * yScale;
			float targetY;
			int targetIntLowY;
			int targetIntHighY;

			for (int iY = 0; iY < width; ++iY)
			{
				targetY = targetLowY + incrementY;
				targetIntLowY = (int)targetLowY;
				targetIntHighY = (int)targetY;

				floatYArea[iY] = 1 - (targetLowY - targetIntLowY);

				if (targetIntHighY >= m_iHeight)
				{
					floatYArea2[iY] = 1;
					targetIntHighY = m_iHeight - 1;
				}
				else
				{
					floatYArea2[iY] = targetY - targetIntHighY;
				}
				intYArea[iY] = targetIntLowY;
				intYArea2[iY] = targetIntHighY;
				targetLowY = targetY;
			}

			int i2;
			int j;
			int j2;
			int* pbuffer;

			float sampleSum, sampleSumB, sampleSumG, sampleSumR, sampleSumA;

			int sampleIndex;

			float targetLowX = offsetX;
			float targetX;
			int targetIntLowX;
			int targetIntHighX;
			int alpha;

			int yAreaI;
			byte[] pData = m_oData;

			for (int k = height - 1; k >= 0; k--)
			{
				bufferPos = (pBmpRect.Y + k) * destinationStride + pBmpRect.X;
				pbuffer = (int*)((IntPtr)bmpData.Scan0 + (k * stride));

				targetX = targetLowX + incrementX;
				targetIntLowX = (int)targetLowX;
				targetIntHighX = (int)targetX;

				resultSampleX[targetIntLowX] = 1 - (targetLowX - targetIntLowX);
				resultSampleX[targetIntHighX] = targetX - targetIntHighX;

				if (targetIntHighX >= m_iWidth)
					targetIntHighX = m_iWidth - 1;

				targetLowX = targetX;

				//Rectangle sample
				for (int i = 0; i < width; ++i)
				{
					sampleSum = 0;
					sampleSumA = 0;
					sampleSumB = 0;
					sampleSumG = 0;
					sampleSumR = 0;
					i2 = intYArea[i];
					yAreaI = i2 * m_iStride;
					j2 = intYArea2[i];

					resultSampleY[i2] = floatYArea[i];
					resultSampleY[j2] = floatYArea2[i];

					for (j = i2; j <= j2; ++j)
					{
						for (int k2 = targetIntLowX; k2 <= targetIntHighX; ++k2)
						{
							sampleSum = resultSampleX[k2] * resultSampleY[j];
							sampleIndex = yAreaI + (k2 * 4);
							sampleSumR += pData[sampleIndex] * sampleSum;
							sampleSumG += pData[sampleIndex + 1] * sampleSum;
							sampleSumB += pData[sampleIndex + 2] * sampleSum;
							sampleSumA += pData[sampleIndex + 3] * sampleSum;
						}

						yAreaI += m_iStride;
					}
					// The resulting alpha is kept in bits 8–15 so that OR-ing it with the blue
					// average and shifting left by 16 puts alpha in bits 24–31 and blue in 16–23.
					switch (opacity)
					{
						// Zero opacity draws nothing; continue moves to the next pixel without
						// writing.
						case 0:
							continue;
						case 255:
							// Rounded to nearest, unlike the colour channels, which truncate.
							alpha = (byte)((sampleSumA * fillScale) + 0.5f) << 8;
							break;
						default:
							// A zero alpha skips the pixel, and alpha 255 takes opacity unchanged.
							// Otherwise the product of two bytes masked with 0xFF00 is their
							// product divided by 256: alpha 128 and opacity 200 give 25600,
							// 0x6400, so 100 lands in bits 8–15.
							alpha = (byte)((sampleSumA * fillScale) + 0.5f);
							if (alpha == 0)
								continue;
							if (alpha == 255)
								alpha = opacity << 8;
							else
								alpha = (alpha * opacity) & 0xFF00;
							break;
					}
					switch (colorType)
					{
						case ColorType.Simple:
							// Simple implies opacity 255, so only a fully opaque averaged alpha is
							// written directly; anything less is blended.
							if (alpha == 0xFF00)
								pbuffer[i] = unchecked((int)0xFF000000) | (int)(sampleSumB * fillScale) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale);
							else
								pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], (alpha | (int)(sampleSumB * fillScale)) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale), blendMode);
							break;
						case ColorType.Mid:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], (alpha | (int)(sampleSumB * fillScale)) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale), blendMode);
							break;
						case ColorType.Full:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], smaskData == null ? (byte)255 : smaskData[bufferPos + i], (alpha | (int)(sampleSumB * fillScale)) << 16 | (int)(sampleSumG * fillScale) << 8 | (int)(sampleSumR * fillScale), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Works like the 1-bit routine, but the column windows are laid out in reverse, so the
		/// picture is mirrored across the destination columns.
		/// </summary>
		protected unsafe void Loop270Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] smaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			var blendMode = pPDFGraphics.BlendMode;

			int destinationStride = pPDFGraphics.BackgroundRectangle.Width;
			int bufferPos;
			ColorType colorType = DrawImageNormal2.ColorType.Simple;
			if (smaskData != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			float incrementY = yScale < 1 ? 1 : yScale;
			float incrementX = xScale < 1 ? 1 : xScale;

			float fillScale = 100 / (incrementX * incrementY);
			int[] intYArea = new int[width];
			int[] intYArea2 = new int[width];
			float[] floatYArea = new float[width];
			float[] floatYArea2 = new float[width];
			float[] resultSampleY = new float[m_iHeight + 1];
			float[] resultSampleX = new float[m_iWidth + 1];

			for (int i = m_iHeight; i >= 0; i--)
				resultSampleY[i] = 1;
			for (int i = m_iWidth; i >= 0; i--)
				resultSampleX[i] = 1;

			// The start is the negated offsetY scaled by yScale; (int) truncates toward zero, so a
			// start between -1 and 0 maps to source row 0.
			float targetLowY = -offsetY * yScale;
			float targetY;
			int targetIntLowY;
			int targetIntHighY;

			// Filled from the last column backwards: column width - 1 gets the first source rows
			// and column 0 the last, while the row loop below still visits columns from 0 upward.
			for (int iY = width - 1; iY >= 0; --iY)
			{
				targetY = targetLowY + incrementY;
				targetIntLowY = (int)targetLowY;
				targetIntHighY = (int)targetY;

				floatYArea[iY] = 1 - (targetLowY - targetIntLowY);
				if (targetIntHighY >= m_iHeight)
				{
					floatYArea2[iY] = 1;
					targetIntHighY = m_iHeight - 1;
				}
				else
				{
					floatYArea2[iY] = targetY - targetIntHighY;
				}
				intYArea[iY] = targetIntLowY;
				intYArea2[iY] = targetIntHighY;
				targetLowY = targetY;
			}

			int i2;
			int j;
			int j2;
			int* pbuffer;

			float targetLowX = offsetX;
			float targetX;
			int targetIntLowX;
			int targetIntHighX;

			float sampleSum;
			int yAreaI;
			byte[] pData = m_oData;

			for (int k = height - 1; k >= 0; k--)
			{
				bufferPos = (pBmpRect.Y + k) * destinationStride + pBmpRect.X;
				pbuffer = (int*)((IntPtr)bmpData.Scan0 + (k * stride));

				targetX = targetLowX + incrementX;
				targetIntLowX = (int)targetLowX;
				targetIntHighX = (int)targetX;

				resultSampleX[targetIntLowX] = 1 - (targetLowX - targetIntLowX);
				resultSampleX[targetIntHighX] = targetX - targetIntHighX;
				if (targetIntHighX >= m_iWidth)
					targetIntHighX = m_iWidth - 1;
				targetLowX = targetX;

				//Rectangle sample
				for (int i = 0; i < width; ++i)
				{
					i2 = intYArea[i];
					j2 = intYArea2[i];
					resultSampleY[i2] = floatYArea[i];
					resultSampleY[j2] = floatYArea2[i];
					yAreaI = i2 * m_iStride;

					sampleSum = 0;
					for (j = i2; j <= j2; ++j)
					{
						for (int k2 = targetIntLowX; k2 <= targetIntHighX; ++k2)
						{
							if ((pData[yAreaI + (k2 >> 3)] & 1 << (~k2 & 7)) > 0)
								sampleSum += resultSampleX[k2] * resultSampleY[j];
						}
						yAreaI += m_iStride;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							pbuffer[i] = jt[(int)(sampleSum * fillScale)];
							break;
						case ColorType.Mid:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], jt[(int)(sampleSum * fillScale)], blendMode);
							break;
						case ColorType.Full:
							pbuffer[i] = APDFGraphics.ProcessColor(pbuffer[i], smaskData == null ? (byte)255 : smaskData[bufferPos + i], jt[(int)(sampleSum * fillScale)], blendMode, -1);
							break;
					}
				}
			}
		}
	}
}
