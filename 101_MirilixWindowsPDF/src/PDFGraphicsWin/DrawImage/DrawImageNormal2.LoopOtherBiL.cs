/*
 * Draws a source image into a locked destination bitmap with bilinear sampling, one method per
 * source layout (1-bit, 8-bit indexed, 24-bit, 32-bit). The LoopOther methods map each destination
 * pixel back through a six-value affine matrix, while the Loop0 methods handle plain scaling and
 * precompute per-column source positions once. Every method first picks a ColorType: writing the
 * colour directly, passing it to the three-argument ProcessColor with the blend mode, or to the
 * five-argument one with a mask byte. The 1-bit methods index the 101-entry table jt, which
 * BuildAliasPalette fills and caches in jt, js and ᐂ, and which ResetAliasPalette clears.
 */
using SD = System.Drawing;

using BB = Mirilix;


namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Sets js and ᐂ to values that differ from each other and clears jt, so the next
		/// BuildAliasPalette call fails its cache test and rebuilds the table.
		/// </summary>
		internal override void ResetAliasPalette()
		{
			js = -1;
			ᐂ = -2;
			jt = null;
		}

		/// <summary>
		/// Builds a 101-entry table that steps from palette entry 0 to entry 1 after both are
		/// passed through ProcessColorAlphaGray with this opacity and dim value; the 1-bit loops
		/// index it with coverage × 100.
		/// </summary>
		private void BuildAliasPalette(int opacity, int dimValue)
		{
			// The table is reused only when one exists and was built with the same opacity and dim
			// value.
			if (jt != null && opacity == js && dimValue == ᐂ)
			{
				return;
			}
			// There are steps + 1 entries, so a coverage of exactly 1.0 gives index 100, which is
			// still in range.
			int steps = 100;
			int[] palette = new int[steps + 1];
			byte alpha0;
			byte red0;
			byte green0;
			byte blue0;
			byte alpha1;
			byte red1;
			byte green1;
			byte blue1;
			int deltaAlpha;
			int deltaRed;
			int deltaGreen;
			int deltaBlue;
			// Index 0 holds the colour for coverage 0; its four channels are split out below, blue
			// from the low byte and alpha from the high byte.
			int color = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColorAlphaGray(m_oPaletteEntries[0], opacity, dimValue);
			palette[0] = color;
			// Each byte cast keeps only the low 8 bits, so sign bits brought in by shifting a
			// negative colour are dropped.
			blue0 = (byte)color;
			green0 = (byte)(color = color >> 8);
			red0 = (byte)(color = color >> 8);
			alpha0 = (byte)(color >> 8);
			color = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColorAlphaGray(m_oPaletteEntries[1], opacity, dimValue);
			// Entries 98, 99 and 100 all hold the full second colour, so any coverage from 0.98 up
			// draws it unblended.
			palette[steps] = color;
			palette[steps - 1] = color;
			palette[steps - 2] = color;
			blue1 = (byte)color;
			green1 = (byte)(color = color >> 8);
			red1 = (byte)(color = color >> 8);
			alpha1 = (byte)(color >> 8);
			deltaBlue = blue1 - blue0;
			deltaGreen = green1 - green0;
			deltaRed = red1 - red0;
			deltaAlpha = alpha1 - alpha0;
			// Fills entries 1 to 97 by linear interpolation per channel. For example, with alpha
			// going from 0 to 255, step 50 gives 0 + 255 × 0.5 = 127.5, truncated to 127.
			for (int step = 1; step < steps - 2; step++)
			{
				float fraction = (float)step / (float)steps;
				int alpha = (int)((float)alpha0 + (float)deltaAlpha * fraction);
				int red = (int)((float)red0 + (float)deltaRed * fraction);
				int green = (int)((float)green0 + (float)deltaGreen * fraction);
				int blue = (int)((float)blue0 + (float)deltaBlue * fraction);
				// Packs the channels back as ARGB, alpha in the top byte.
				palette[step] = ((alpha << 8 | red) << 8 | green) << 8 | blue;
			}
			// The table and the key it was built for are saved together so the cache test at the
			// top stays valid.
			jt = palette;
			js = opacity;
			ᐂ = dimValue;
		}

		/// <summary>
		/// Affine-transformed 1-bit image: for each destination pixel it weighs the four
		/// surrounding source bits by their bilinear area and picks the jt entry for that coverage.
		/// It reads jt without building it, so BuildAliasPalette must have run first.
		/// </summary>
		protected unsafe void LoopOther_1Bit_BiL(BB.PDF.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BB.Core.Graphics.BBRectangle pBmpRect, SD.Imaging.BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			// The graphics object's SMaskData is used unless the image's own transparency flag is
			// SMask, in which case no mask array is read.
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BB.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			int maskRow;
			// Simple writes the palette colour as it is; Mid is chosen for partial fill opacity, a
			// non-Normal blend mode or any transparency flag; Full is chosen whenever a mask array
			// is present.
			ColorType colorType = ColorType.Simple;
			if (sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BB.Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			byte[] data = m_oData;
			float m0 = cm[0];
			float m1 = cm[1];
			float m2 = cm[2];
			float m3 = cm[3];
			float m4 = cm[4];
			float m5 = cm[5];
			// Rows are walked from the bottom up. Each destination row is addressed from Scan0
			// plus row × stride, computed in long so large bitmaps do not overflow int.
			for (int row = height - 1; row >= 0; row--)
			{
				// Start of this row in the mask array, which is laid out at the background
				// rectangle's width and offset by the bitmap rectangle's position.
				maskRow = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((long)bmpData.Scan0 + (long)row * (long)stride);
				float destY = offsetY + (float)row;
				float destX = offsetX - 1f;
				// The row-constant parts of the mapping: srcX = m0·x + m2·y + m4 and srcY = m1·x +
				// m3·y + m5, so only the m0 and m1 terms change along the row.
				float baseX = m2 * destY + m4;
				float baseY = m3 * destY + m5;
				for (int col = 0; col < width; col++)
				{
					destX += 1f;
					float srcX = m0 * destX + baseX;
					int x0 = (int)srcX;
					float srcY = m1 * destX + baseY;
					int y0 = (int)srcY;
					// Destination pixels that map outside the source are skipped and keep their
					// existing colour.
					if (srcX >= 0f && srcY >= 0f && srcX < m_iWidth && srcY < m_iHeight)
					{
						// At the last source row or column the neighbour is clamped to the same
						// sample, so reads stay inside the image.
						int y1 = y0 + 1;
						if (y1 == m_iHeight)
						{
							y1 = y0;
						}
						float fracY = srcY - (float)y0;
						float invFracY = 1f - fracY;
						y0 *= m_iStride;
						y1 *= m_iStride;
						int x1 = x0 + 1;
						if (x1 == m_iWidth)
						{
							x1 = x0;
						}
						float fracX = srcX - (float)x0;
						float invFracX = 1f - fracX;
						// Bits are taken most significant first: x = 0 gives ~0 & 7 = 7, mask
						// 0x80; x = 9 gives 6, mask 0x40, in byte 9 >> 3 = 1.
						int bit0 = 1 << (~x0 & 7);
						int bit1 = 1 << (~x1 & 7);
						x0 >>= 3;
						x1 >>= 3;
						// Coverage is the summed bilinear weight of the set bits, from 0 to 1. For
						// example, with fractions 0.25 and 0.5 and only the top-left bit set it is
						// 0.75 × 0.5 = 0.375, giving table index 37.
						float coverage = (((data[y0 + x0] & bit0) != 0) ? (invFracX * invFracY) : 0f)
							+ (((data[y1 + x0] & bit0) != 0) ? (invFracX * fracY) : 0f)
							+ (((data[y0 + x1] & bit1) != 0) ? (fracX * invFracY) : 0f)
							+ (((data[y1 + x1] & bit1) != 0) ? (fracX * fracY) : 0f);
						// The existing destination pixel is passed to ProcessColor together with
						// the new colour in the Mid and Full cases; Full also passes the mask byte
						// and -1 as the dim value.
						switch (colorType)
						{
						case ColorType.Simple:
							dest[col] = jt[(int)(coverage * 100f)];
							break;
						case ColorType.Mid:
							dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], jt[(int)(coverage * 100f)], blendMode);
							break;
						case ColorType.Full:
							dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], (sMask != null) ? sMask[maskRow + col] : byte.MaxValue, jt[(int)(coverage * 100f)], blendMode, -1);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Affine-transformed 8-bit indexed image: the four neighbouring indices are looked up in a
		/// palette and the resulting ARGB colours are blended with 4-bit fixed-point weights.
		/// </summary>
		protected unsafe void LoopOther_8Bit_BiL(BB.PDF.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BB.Core.Graphics.BBRectangle pBmpRect, SD.Imaging.BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BB.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			int maskRow;
			ColorType colorType = ColorType.Simple;
			if (sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BB.Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// The dim value goes to BuildTempPalette here, which is why the Full case below passes
			// -1 to ProcessColor.
			int[] palette = BuildTempPalette(opacity, pDimValue);
			float m0 = cm[0];
			float m1 = cm[1];
			float m2 = cm[2];
			float m3 = cm[3];
			float m4 = cm[4];
			float m5 = cm[5];
			byte[] data = m_oData;
			for (int row = height - 1; row >= 0; row--)
			{
				maskRow = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((long)bmpData.Scan0 + (long)row * (long)stride);
				float destY = offsetY + (float)row;
				float destX = offsetX - 1f;
				float baseX = m2 * destY + m4;
				float baseY = m3 * destY + m5;
				for (int col = 0; col < width; col++)
				{
					destX += 1f;
					float srcX = m0 * destX + baseX;
					int x0 = (int)srcX;
					float srcY = m1 * destX + baseY;
					int y0 = (int)srcY;
					if (srcX >= 0f && srcY >= 0f && srcX < m_iWidth && srcY < m_iHeight)
					{
						int y1 = y0 + 1;
						if (y1 == m_iHeight)
						{
							y1 = y0;
						}
						int x1 = x0 + 1;
						if (x1 == m_iWidth)
						{
							x1 = x0;
						}
						// Fractions are quantised to sixteenths, so each weight pair sums to 16
						// and the four products sum to 256. For example, fracX 0.3 gives 4 and 12
						// and fracY 0.5 gives 8 and 8, so w00 = 96, w01 = 96, w10 = 32 and w11 =
						// 32.
						int weightY = (int)((srcY - (float)y0) * 16f);
						int invWeightY = 16 - weightY;
						int weightX = (int)((srcX - (float)x0) * 16f);
						int invWeightX = 16 - weightX;
						int w00 = invWeightX * invWeightY;
						int w01 = invWeightX * weightY;
						int w10 = weightX * invWeightY;
						int w11 = weightX * weightY;
						y0 *= m_iStride;
						y1 *= m_iStride;
						// c10 and c01 swap the usual index order here: c10 is the right neighbour
						// on the same row and c01 the one on the next row, matching w10 and w01.
						int c00 = palette[data[y0 + x0]];
						int c10 = palette[data[y0 + x1]];
						int c01 = palette[data[y1 + x0]];
						int c11 = palette[data[y1 + x1]];
						// Each channel is weighted in place: blue sums to at most 255 × 256, so
						// masking with 0xFF00 and shifting right by 8 leaves the blended byte.
						int blue = (((c00 & 0xFF) * w00 + (c01 & 0xFF) * w01 + (c10 & 0xFF) * w10 + (c11 & 0xFF) * w11) & 0xFF00) >> 8;
						// Green sits in bits 8–15, so its weighted sum lands in bits 16–23 and is
						// shifted back down by 8.
						int green = (((c00 & 0xFF00) * w00 + (c01 & 0xFF00) * w01 + (c10 & 0xFF00) * w10 + (c11 & 0xFF00) * w11) & 0xFF0000) >> 8;
						// Red's weighted sum reaches bits 24–31 and can set the sign bit; the
						// arithmetic right shift comes before the 0xFF0000 mask, so the sign bits
						// it brings in are masked off.
						int red = ((c00 & 0xFF0000) * w00 + (c01 & 0xFF0000) * w01 + (c10 & 0xFF0000) * w10 + (c11 & 0xFF0000) * w11) >> 8 & 0xFF0000;
						int alpha;
						switch (colorType)
						{
						case ColorType.Simple:
							// In the Simple case the blended alpha is not computed and the pixel
							// is written fully opaque.
							dest[col] = (int)(0xFF000000u | (uint)red | (uint)green | (uint)blue);
							break;
						case ColorType.Mid:
							// Alpha is first moved down into bits 16–23 so that its weighted sum
							// fits in bits 24–31, which the 0xFF000000 mask keeps.
							alpha = ((c00 >> 8 & 0xFF0000) * w00 + (c01 >> 8 & 0xFF0000) * w01 + (c10 >> 8 & 0xFF0000) * w10 + (c11 >> 8 & 0xFF0000) * w11) & unchecked((int)0xFF000000);
							dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], alpha | red | green | blue, blendMode);
							break;
						case ColorType.Full:
							alpha = ((c00 >> 8 & 0xFF0000) * w00 + (c01 >> 8 & 0xFF0000) * w01 + (c10 >> 8 & 0xFF0000) * w10 + (c11 >> 8 & 0xFF0000) * w11) & unchecked((int)0xFF000000);
							dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], (sMask != null) ? sMask[maskRow + col] : byte.MaxValue, alpha | red | green | blue, blendMode, -1);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Affine-transformed 24-bit image, read with blue at byte 0, green at byte 1 and red at
		/// byte 2 of each three-byte pixel, and given the fill opacity as its alpha.
		/// </summary>
		protected unsafe void LoopOther_24Bit_BiL(BB.PDF.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BB.Core.Graphics.BBRectangle pBmpRect, SD.Imaging.BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BB.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			int maskRow = 0;
			ColorType colorType = ColorType.Simple;
			// A dim value other than -1 forces the Full path, because only that ProcessColor
			// overload takes a dim value.
			if (pDimValue != -1 || sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BB.Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// Opacity moves to the alpha byte so that it can be ORed straight into the packed
			// colour.
			opacity <<= 24;
			float m0 = cm[0];
			float m1 = cm[1];
			float m2 = cm[2];
			float m3 = cm[3];
			float m4 = cm[4];
			float m5 = cm[5];
			byte[] data = m_oData;
			for (int row = height - 1; row >= 0; row--)
			{
				maskRow = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((long)bmpData.Scan0 + (long)row * (long)stride);
				float destY = offsetY + (float)row;
				float destX = offsetX - 1f;
				float baseX = m2 * destY + m4;
				float baseY = m3 * destY + m5;
				for (int col = 0; col < width; col++)
				{
					destX += 1f;
					float srcX = m0 * destX + baseX;
					int x0 = (int)srcX;
					float srcY = m1 * destX + baseY;
					int y0 = (int)srcY;
					if (srcX >= 0f && srcY >= 0f && srcX < m_iWidth && srcY < m_iHeight)
					{
						int y1 = y0 + 1;
						if (y1 == m_iHeight)
						{
							y1 = y0;
						}
						int x1 = x0 + 1;
						if (x1 == m_iWidth)
						{
							x1 = x0;
						}
						int weightY = (int)((srcY - (float)y0) * 16f);
						int invWeightY = 16 - weightY;
						int weightX = (int)((srcX - (float)x0) * 16f);
						int invWeightX = 16 - weightX;
						int w00 = invWeightX * invWeightY;
						int w01 = invWeightX * weightY;
						int w10 = weightX * invWeightY;
						int w11 = weightX * weightY;
						y0 *= m_iStride;
						y1 *= m_iStride;
						// Columns are turned into byte offsets of three bytes per pixel; rows are
						// already scaled by m_iStride.
						x0 *= 3;
						x1 *= 3;
						int p00 = y0 + x0;
						int p01 = y1 + x0;
						int p10 = y0 + x1;
						int p11 = y1 + x1;
						// With weights summing to 256, masking each sum with 0xFF00 leaves the
						// channel times 256. Blue is shifted down to bits 0–7, green stays in bits
						// 8–15 and red is shifted up to bits 16–23.
						int blue = (data[p00] * w00 + data[p01] * w01 + data[p10] * w10 + data[p11] * w11 & 0xFF00) >> 8;
						int green = data[p00 + 1] * w00 + data[p01 + 1] * w01 + data[p10 + 1] * w10 + data[p11 + 1] * w11 & 0xFF00;
						int red = (data[p00 + 2] * w00 + data[p01 + 2] * w01 + data[p10 + 2] * w10 + data[p11 + 2] * w11 & 0xFF00) << 8;
						switch (colorType)
						{
						case ColorType.Simple:
							dest[col] = (int)(0xFF000000u | (uint)red | (uint)green | (uint)blue);
							break;
						case ColorType.Mid:
							dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], opacity | red | green | blue, blendMode);
							break;
						case ColorType.Full:
							dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], (sMask != null) ? sMask[maskRow + col] : byte.MaxValue, opacity | red | green | blue, blendMode, pDimValue);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Affine-transformed 32-bit image with its own alpha at byte 3, combined with the fill
		/// opacity. Pixels whose resulting alpha is zero are skipped.
		/// </summary>
		protected unsafe void LoopOther_32Bit_BiL(BB.PDF.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BB.Core.Graphics.BBRectangle pBmpRect, SD.Imaging.BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BB.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			int maskRow;
			ColorType colorType = ColorType.Simple;
			// Unlike the other loops, the Mid choice here does not look at the transparency flags,
			// since the image's own alpha is handled inside the loop.
			if (pDimValue != -1 || sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BB.Core.Utilities.Graphics.BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}
			// Opacity is kept at opacity × 256, so full opacity is 65280 (0xFF00), the same scale
			// as the masked alpha sums below.
			opacity <<= 8;
			float m0 = cm[0];
			float m1 = cm[1];
			float m2 = cm[2];
			float m3 = cm[3];
			float m4 = cm[4];
			float m5 = cm[5];
			byte[] data = m_oData;
			for (int row = height - 1; row >= 0; row--)
			{
				maskRow = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((long)bmpData.Scan0 + (long)row * (long)stride);
				float destY = offsetY + (float)row;
				float destX = offsetX - 1f;
				float baseX = m2 * destY + m4;
				float baseY = m3 * destY + m5;
				for (int col = 0; col < width; col++)
				{
					destX += 1f;
					float srcX = m0 * destX + baseX;
					int x0 = (int)srcX;
					float srcY = m1 * destX + baseY;
					int y0 = (int)srcY;
					if (srcX >= 0f && srcY >= 0f && srcX < m_iWidth && srcY < m_iHeight)
					{
						int y1 = y0 + 1;
						if (y1 == m_iHeight)
						{
							y1 = y0;
						}
						int x1 = x0 + 1;
						if (x1 == m_iWidth)
						{
							x1 = x0;
						}
						int weightY = (int)((srcY - (float)y0) * 16f);
						int invWeightY = 16 - weightY;
						int weightX = (int)((srcX - (float)x0) * 16f);
						int invWeightX = 16 - weightX;
						int w00 = invWeightX * invWeightY;
						int w01 = invWeightX * weightY;
						int w10 = weightX * invWeightY;
						int w11 = weightX * weightY;
						y0 *= m_iStride;
						y1 *= m_iStride;
						x0 *= 4;
						x1 *= 4;
						int p00 = y0 + x0;
						int p01 = y1 + x0;
						int p10 = y0 + x1;
						int p11 = y1 + x1;
						int blue = (data[p00] * w00 + data[p01] * w01 + data[p10] * w10 + data[p11] * w11 & 0xFF00) >> 8;
						int green = data[p00 + 1] * w00 + data[p01 + 1] * w01 + data[p10 + 1] * w10 + data[p11 + 1] * w11 & 0xFF00;
						int red = (data[p00 + 2] * w00 + data[p01 + 2] * w01 + data[p10 + 2] * w10 + data[p11 + 2] * w11 & 0xFF00) << 8;
						int alpha;
						// When fill opacity is zero, nothing is written for the pixel.
						if (opacity != 0)
						{
							if (opacity == 65280)
							{
								// At full opacity the blended source alpha, held at alpha × 256,
								// is shifted up into bits 24–31.
								alpha = (data[p00 + 3] * w00 + data[p01 + 3] * w01 + data[p10 + 3] * w10 + data[p11 + 3] * w11 & 0xFF00) << 16;
							}
							else
							{
								// If the blended alpha is zero the pixel is left as it is.
								alpha = data[p00 + 3] * w00 + data[p01 + 3] * w01 + data[p10 + 3] * w10 + data[p11 + 3] * w11 & 0xFF00;
								if (alpha == 0)
								{
									continue;
								}
								// A fully opaque source takes the fill opacity as its alpha.
								// Otherwise the product (a·256)·(o·256) is masked to its top byte:
								// a = 128 and o = 128 give 0x8000 × 0x8000 = 0x40000000, which is
								// alpha 64.
								alpha = ((alpha != 65280) ? (alpha * opacity & unchecked((int)0xFF000000)) : (opacity << 16));
							}
							switch (colorType)
							{
							case ColorType.Simple:
								// Even in the Simple case only fully opaque results are written
								// directly; partly transparent ones go through ProcessColor.
								if (alpha == unchecked((int)0xFF000000))
								{
									dest[col] = (int)(0xFF000000u | (uint)red | (uint)green | (uint)blue);
								}
								else
								{
									dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], alpha | red | green | blue, blendMode);
								}
								break;
							case ColorType.Mid:
								dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], alpha | red | green | blue, blendMode);
								break;
							case ColorType.Full:
								dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], (sMask != null) ? sMask[maskRow + col] : byte.MaxValue, alpha | red | green | blue, blendMode, pDimValue);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unrotated, scaled 1-bit image: source positions are simply column × xScale and row ×
		/// yScale, so the per-column values are computed once and reused on every row. Like
		/// LoopOther_1Bit_BiL it reads jt without building it.
		/// </summary>
		protected unsafe void Loop0_1Bit_BiL(BB.PDF.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BB.Core.Graphics.BBRectangle pBmpRect, SD.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BB.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			int maskRow;
			ColorType colorType = ColorType.Simple;
			if (sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BB.Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// Per-column left index, right index and horizontal fraction for every destination
			// column, shared by all rows.
			int[] srcX0 = new int[width];
			int[] srcX1 = new int[width];
			float[] fracX = new float[width];
			int srcCol = offsetX;
			float srcX;
			for (int col = 0; col < width; col++)
			{
				srcX = (srcCol++) * xScale;
				srcX0[col] = (int)srcX;
				srcX1[col] = srcX0[col] + 1;
				fracX[col] = srcX - (float)srcX0[col];
			}
			// From the right end, columns whose right neighbour falls past the source width are
			// clamped to the left sample with zero fraction, so reads stay in bounds and no weight
			// goes to a missing pixel. It stops at the first column that is in range.
			for (int last = width - 1; last > -1 && srcX1[last] >= m_iWidth; last--)
			{
				srcX1[last] = srcX0[last];
				fracX[last] = 0f;
			}
			byte[] data = m_oData;
			for (int row = height - 1; row >= 0; row--)
			{
				maskRow = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((long)bmpData.Scan0 + (long)row * (long)stride);
				float destY = offsetY + row;
				// The vertical position and fraction depend only on the row, so they are worked
				// out once here rather than per pixel.
				float srcY = destY * yScale;
				int y0 = (int)srcY;
				int y1 = y0 + 1;
				if (y1 == m_iHeight)
				{
					y1 = y0;
				}
				float fracY = srcY - (float)y0;
				float invFracY = 1f - fracY;
				y0 *= m_iStride;
				y1 *= m_iStride;
				for (int col = 0; col < width; col++)
				{
					float fx = fracX[col];
					float invFx = 1f - fx;
					int x0 = srcX0[col];
					int x1 = srcX1[col];
					int bit0 = 1 << (~x0 & 7);
					int bit1 = 1 << (~x1 & 7);
					x0 >>= 3;
					x1 >>= 3;
					// Same four-bit coverage sum as the affine version, using this column's cached
					// fraction and the row's shared vertical fraction.
					float coverage = (((data[y0 + x0] & bit0) != 0) ? (invFx * invFracY) : 0f)
						+ (((data[y1 + x0] & bit0) != 0) ? (invFx * fracY) : 0f)
						+ (((data[y0 + x1] & bit1) != 0) ? (fx * invFracY) : 0f)
						+ (((data[y1 + x1] & bit1) != 0) ? (fx * fracY) : 0f);
					switch (colorType)
					{
					case ColorType.Simple:
						dest[col] = jt[(int)(coverage * 100f)];
						break;
					case ColorType.Mid:
						dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], jt[(int)(coverage * 100f)], blendMode);
						break;
					case ColorType.Full:
						dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], (sMask != null) ? sMask[maskRow + col] : byte.MaxValue, jt[(int)(coverage * 100f)], blendMode, -1);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Unrotated, scaled 8-bit indexed image: it combines the per-column tables of
		/// Loop0_1Bit_BiL with the palette lookup and 4-bit fixed-point blending of
		/// LoopOther_8Bit_BiL.
		/// </summary>
		protected unsafe void Loop0_8Bit_BiL(BB.PDF.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BB.Core.Graphics.BBRectangle pBmpRect, SD.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BB.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			int maskRow;
			ColorType colorType = ColorType.Simple;
			if (sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (opacity != 255 || blendMode != BB.Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// The dim value goes to BuildTempPalette here, so the Full case passes -1 to
			// ProcessColor.
			int[] palette = BuildTempPalette(opacity, pDimValue);
			int[] srcX0 = new int[width];
			int[] srcX1 = new int[width];
			int[] weightX = new int[width];
			int srcCol = offsetX;
			float srcX;
			for (int col = 0; col < width; col++)
			{
				srcX = (srcCol++) * xScale;
				srcX0[col] = (int)srcX;
				srcX1[col] = srcX0[col] + 1;
				// The horizontal weight is stored in sixteenths (0 to 15): for example, srcX 7.7
				// gives 0.7 × 16 = 11.2, stored as 11.
				weightX[col] = (byte)((srcX - (float)(int)srcX) * 16f);
			}
			// Right-edge columns are clamped as in the 1-bit version, with a weight of 0 so the
			// left sample gets all 16 parts.
			for (int last = width - 1; last > -1 && srcX1[last] >= m_iWidth; last--)
			{
				srcX1[last] = srcX0[last];
				weightX[last] = 0;
			}
			byte[] data = m_oData;
			for (int row = height - 1; row >= 0; row--)
			{
				maskRow = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
				int* dest = (int*)((long)bmpData.Scan0 + (long)row * (long)stride);
				float destY = offsetY + row;
				float srcY = destY * yScale;
				int y0 = (int)srcY;
				int y1 = y0 + 1;
				if (y1 == m_iHeight)
				{
					y1 = y0;
				}
				int weightY = (int)((srcY - (float)y0) * 16f);
				int invWeightY = 16 - weightY;
				y0 *= m_iStride;
				y1 *= m_iStride;
				for (int col = 0; col < width; col++)
				{
					// The four weights come from this column's cached horizontal weight and the
					// row's vertical weight; they sum to 256, matching the right shift by 8 in the
					// channel blends below.
					int wx = weightX[col];
					int w10 = wx * invWeightY;
					int w11 = wx * weightY;
					int invWx = 16 - wx;
					int w00 = invWx * invWeightY;
					int w01 = invWx * weightY;
					int x0 = srcX0[col];
					int x1 = srcX1[col];
					int c00 = palette[data[y0 + x0]];
					int c10 = palette[data[y0 + x1]];
					int c01 = palette[data[y1 + x0]];
					int c11 = palette[data[y1 + x1]];
					int blue = (((c00 & 0xFF) * w00 + (c01 & 0xFF) * w01 + (c10 & 0xFF) * w10 + (c11 & 0xFF) * w11) & 0xFF00) >> 8;
					int green = (((c00 & 0xFF00) * w00 + (c01 & 0xFF00) * w01 + (c10 & 0xFF00) * w10 + (c11 & 0xFF00) * w11) & 0xFF0000) >> 8;
					int red = ((c00 & 0xFF0000) * w00 + (c01 & 0xFF0000) * w01 + (c10 & 0xFF0000) * w10 + (c11 & 0xFF0000) * w11) >> 8 & 0xFF0000;
					int alpha;
					switch (colorType)
					{
					case ColorType.Simple:
						dest[col] = (int)(0xFF000000u | (uint)red | (uint)green | (uint)blue);
						break;
					case ColorType.Mid:
						alpha = ((c00 >> 8 & 0xFF0000) * w00 + (c01 >> 8 & 0xFF0000) * w01 + (c10 >> 8 & 0xFF0000) * w10 + (c11 >> 8 & 0xFF0000) * w11) & unchecked((int)0xFF000000);
						dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], alpha | red | green | blue, blendMode);
						break;
					case ColorType.Full:
						alpha = ((c00 >> 8 & 0xFF0000) * w00 + (c01 >> 8 & 0xFF0000) * w01 + (c10 >> 8 & 0xFF0000) * w10 + (c11 >> 8 & 0xFF0000) * w11) & unchecked((int)0xFF000000);
						dest[col] = BB.PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(dest[col], (sMask != null) ? sMask[maskRow + col] : byte.MaxValue, alpha | red | green | blue, blendMode, -1);
						break;
					}
				}
			}
		}
	}
}
