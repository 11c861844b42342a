/*
 * Scales a source bitmap with bilinear interpolation into a locked bitmap of four-byte pixels
 * while swapping axes: each destination column reads one source row, and each destination row,
 * taken from the bottom up, reads one source column. Every method first picks a write path: a
 * plain opaque store, a blend through ProcessColor, or a blend that also takes soft-mask alpha and
 * the dim value. It then precomputes per-column source row offsets, next-row offsets and vertical
 * fractions, and pulls back next rows that run past the end of m_oData, before walking the
 * destination rows. The Flip methods read the source rows in reverse order, and the variants
 * differ by source layout: 1-bit, 8-bit palette, 24-bit, and 32-bit with alpha.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	using System.Drawing;
	using System.Drawing.Imaging;
	using Mirilix.Core.Graphics;
	using DradeZa.PDFGraphics.Rendering;

	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Non-flipped 24-bit path: three bytes per source pixel, read at offsets 0, 1 and 2 into
		/// the blue, green and red bytes of the packed result.
		/// </summary>
		protected unsafe void Loop270_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] softMask = (base.m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;

			// Full is chosen when a dim value is given (anything but -1) or a soft mask exists.
			// Mid is chosen for opacity below 255, a non-zero blend mode or any transparency flag.
			// Otherwise Simple stores opaque pixels directly.
			if (pDimValue != -1 || softMask != null)
				colorType = ColorType.Full;

			else if (opacity != 255 || blendMode != 0 || base.m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			// Moves fill opacity into the alpha byte so it can be ORed with the packed RGB; 128
			// becomes 0x80000000.
			opacity <<= 24;

			// Indexed by destination column; each column maps to one source row, so these are
			// computed once instead of per pixel.
			int[] rowOffsets = new int[width];
			int[] nextRowOffsets = new int[width];
			int[] rowFractions = new int[width];
			int sourceRow = offsetY;

			float sourceY;

			for (int j = 0; j < width; j++)
			{
				// With offsetY 2 and yScale 1.5, column 0 reads sourceY 3.0 (row 3, fraction 0)
				// and column 1 reads 4.5 (row 4, fraction 8 of 16).
				sourceY = (float)(sourceRow++ * yScale);
				rowOffsets[j] = ((int)sourceY * m_iStride);
				nextRowOffsets[j] = (rowOffsets[j] + m_iStride);
				// Fractions are quantized to sixteenths (0 to 15), so all weights below are
				// integers.
				rowFractions[j] = (byte)((sourceY - (int)sourceY) * 16f);
			}

			// With a positive yScale, source rows rise with j, so next rows past the data can only
			// sit at the end. The walk runs backward, stops at the first in-range entry, and
			// reuses the row itself with fraction 0 so no byte beyond m_oData is read.
			for (int j = width - 1; j > -1 && nextRowOffsets[j] >= m_oData.Length; j--)
			{
				nextRowOffsets[j] = rowOffsets[j];
				rowFractions[j] = 0;
			}

			int step = 0;
			byte[] oData = m_oData;

			for (int scanRow = height - 1; scanRow >= 0; scanRow--)
			{
				// The soft mask is indexed in background-rectangle coordinates: row pBmpRect.Y +
				// scanRow, starting at column pBmpRect.X; adding scanCol selects the pixel.
				int maskIndex = (pBmpRect.Y + scanRow) * backgroundWidth + pBmpRect.X;
				// Start of this destination scan line; stride is in bytes, so the cast to int*
				// comes after the byte offset.
				int* ptr = (int*)((byte*)bmpData.Scan0 + scanRow * stride);
				// step counts rows already done from the bottom, so the bottom row reads source
				// column offsetX and each row above advances by xScale.
				float sourceX = step++ * xScale + offsetX;
				int x0 = (int)sourceX;
				int x1 = x0 + 1;

				// Right-edge clamp: the last column interpolates with itself. Only equality is
				// caught, so sourceX must stay below m_iWidth.
				if (x1 == m_iWidth)
					x1 = x0;

				int xFraction = (int)((sourceX - x0) * 16f);
				int xInverse = 16 - xFraction;
				// Turns pixel columns into byte offsets within a row, three bytes per pixel.
				x0 *= 3;
				x1 *= 3;

				for (int scanCol = 0; scanCol < width; scanCol++)
				{
					int yFraction = rowFractions[scanCol];
					int yInverse = 16 - yFraction;
					// The four weights always sum to 256, since (xInverse + xFraction) and
					// (yInverse + yFraction) are both 16. With xFraction 4 and yFraction 8 they
					// are 96, 96, 32 and 32.
					int weight00 = xInverse * yInverse;
					int weight01 = xInverse * yFraction;
					int weight10 = xFraction * yInverse;
					int weight11 = xFraction * yFraction;
					int row0 = rowOffsets[scanCol];
					int row1 = nextRowOffsets[scanCol];
					int index00 = row0 + x0;
					int index01 = row1 + x0;
					int index10 = row0 + x1;
					int index11 = row1 + x1;
					// Each weighted sum is at most 255 * 256 = 65280, so masking with 65280 keeps
					// the integer result in bits 8-15. Blue is shifted down to bits 0-7, green
					// stays in place, and red is moved up to bits 16-23. For example, four samples
					// of 200 sum to 0xC800, giving blue 200.
					int blue = (((int)oData[index00] * weight00 + (int)oData[index01] * weight01 + (int)oData[index10] * weight10 + (int)oData[index11] * weight11) & 65280) >> 8;
					int green = ((int)oData[index00 + 1] * weight00 + (int)oData[index01 + 1] * weight01 + (int)oData[index10 + 1] * weight10 + (int)oData[index11 + 1] * weight11) & 65280;
					int red = (((int)oData[index00 + 2] * weight00 + (int)oData[index01 + 2] * weight01 + (int)oData[index10 + 2] * weight10 + (int)oData[index11 + 2] * weight11) & 65280) * 256;

					switch (colorType)
					{
						case ColorType.Simple:
							// -16777216 is 0xFF000000, an opaque alpha byte.
							ptr[scanCol] = -16777216 | red | green | blue;
							break;

						case ColorType.Mid:
							ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], (int)(opacity | red | green | blue), blendMode);
							break;

						case ColorType.Full:
							int pColor = ptr[scanCol];
							// Without a soft mask the pixel is treated as fully unmasked with 255.
							byte pAlpha = (softMask != null) ? softMask[maskIndex + scanCol] : (byte)255;
							ptr[scanCol] = APDFGraphics.ProcessColor(pColor, pAlpha, (int)(opacity | red | green | blue), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Non-flipped 32-bit path: four bytes per source pixel with alpha at offset 3. Unlike the
		/// 24-bit path, transparency flags do not push it to Mid, because per-pixel alpha is
		/// handled below.
		/// </summary>
		protected unsafe void Loop270_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] softMask = (base.m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;

			if (pDimValue != -1 || softMask != null)
				colorType = ColorType.Full;

			else if (opacity != 255 || blendMode != 0)
				colorType = ColorType.Mid;

			// Scales opacity to match interpolated alpha, which sits in bits 8-15; 255 becomes
			// 65280 (0xFF00).
			opacity <<= 8;

			int[] rowOffsets = new int[width];
			int[] nextRowOffsets = new int[width];
			int[] rowFractions = new int[width];
			int sourceRow = offsetY;

			float sourceY;

			for (int j = 0; j < width; j++)
			{
				sourceY = (float)(sourceRow++ * yScale);
				rowOffsets[j] = ((int)sourceY * m_iStride);
				nextRowOffsets[j] = (rowOffsets[j] + m_iStride);
				rowFractions[j] = (byte)((sourceY - (int)sourceY) * 16f);
			}

			for (int j = width - 1; j > -1 && nextRowOffsets[j] >= m_oData.Length; j--)
			{
				nextRowOffsets[j] = rowOffsets[j];
				rowFractions[j] = 0;
			}

			int step = 0;
			int blue = 0;
			int green = 0;
			int red = 0;
			int alpha = 0;
			byte[] oData = m_oData;

			for (int scanRow = height - 1; scanRow >= 0; scanRow--)
			{
				int maskIndex = (pBmpRect.Y + scanRow) * backgroundWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + scanRow * stride);
				float sourceX = step++ * xScale + offsetX;
				int x0 = (int)sourceX;
				int x1 = x0 + 1;

				if (x1 == m_iWidth)
					x1 = x0;

				int xFraction = (int)((sourceX - x0) * 16f);
				int xInverse = 16 - xFraction;
				x0 *= 4;
				x1 *= 4;

				for (int scanCol = 0; scanCol < width; scanCol++)
				{
					int yFraction = rowFractions[scanCol];
					int weight01 = xInverse * yFraction;
					int weight11 = xFraction * yFraction;
					int yInverse = 16 - yFraction;
					int weight00 = xInverse * yInverse;
					int weight10 = xFraction * yInverse;
					int row0 = rowOffsets[scanCol];
					int row1 = nextRowOffsets[scanCol];
					int index00 = row0 + x0;
					int index01 = row1 + x0;
					int index10 = row0 + x1;
					int index11 = row1 + x1;
					blue = (((int)oData[index00] * weight00 + (int)oData[index01] * weight01 + (int)oData[index10] * weight10 + (int)oData[index11] * weight11) & 65280) >> 8;
					green = ((int)oData[index00 + 1] * weight00 + (int)oData[index01 + 1] * weight01 + (int)oData[index10 + 1] * weight10 + (int)oData[index11 + 1] * weight11) & 65280;
					red = (((int)oData[index00 + 2] * weight00 + (int)oData[index01 + 2] * weight01 + (int)oData[index10 + 2] * weight10 + (int)oData[index11 + 2] * weight11) & 65280) * 256;

					// Merges the fill opacity with the interpolated source alpha before the write
					// path is chosen.
					switch (opacity)
					{
						// Zero opacity skips the pixel and leaves the destination untouched.
						case 0:
							continue;

						case 65280:
							// At full opacity the interpolated alpha is moved from bits 8-15 to
							// bits 24-31.
							alpha = (((int)oData[index00 + 3] * weight00 + (int)oData[index01 + 3] * weight01 + (int)oData[index10 + 3] * weight10 + (int)oData[index11 + 3] * weight11) & 65280) << 16;
							break;

						default:
							// Here a sample with alpha a (held as a << 8) times opacity o (held as
							// o << 8) gives a * o << 16, whose top byte is a * o / 256. For
							// example, 128 and 128 give 0x40000000, which is alpha 64.
							alpha = ((int)oData[index00 + 3] * weight00 + (int)oData[index01 + 3] * weight01 + (int)oData[index10 + 3] * weight10 + (int)oData[index11 + 3] * weight11) & 65280;

							// A fully transparent sample leaves the destination unchanged.
							if (alpha == 0)
								continue;

							// An opaque sample simply takes the opacity byte as its alpha; 0x8000
							// << 16 is 0x80000000.
							if (alpha == 65280)
								alpha = (opacity << 16);

							else
								alpha = ((alpha * opacity) & -16777216);

							break;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// In the Simple path only a fully opaque result is stored directly;
							// partial alpha still has to blend through ProcessColor.
							if (alpha == -16777216)
								ptr[scanCol] = (int)(0xff000000 | (uint)red | (uint)green | (uint)blue);

							else
								ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], alpha | red | green | blue, blendMode);

							break;

						case ColorType.Mid:
							ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], (int)(alpha | red | green | blue), blendMode);
							break;

						case ColorType.Full:
							int pColor = ptr[scanCol];
							byte pAlpha = (softMask != null) ? softMask[maskIndex + scanCol] : (byte)255;
							ptr[scanCol] = APDFGraphics.ProcessColor(pColor, pAlpha, (int)(alpha | red | green | blue), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Flipped 1-bit path: each source pixel is one bit, most significant bit first, and
		/// weights are floats. The dim value does not affect the path choice here; it is passed
		/// only in the Full case.
		/// </summary>
		protected unsafe void Loop270Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale,
			float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] softMask = (base.m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;

			if (softMask != null)
				colorType = ColorType.Full;

			else if (opacity != 255 || blendMode != 0 || base.m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			int[] rowOffsets = new int[width];
			int[] nextRowOffsets = new int[width];
			float[] rowFractions = new float[width];
			// Source rows run downward: with width 4, offsetY 0 and yScale 1, columns 0 to 3 read
			// rows 3, 2, 1 and 0.
			int sourceRow = width - 1 - offsetY;
			float sourceY;

			for (int j = 0; j < width; j++)
			{
				sourceY = (float)(sourceRow-- * yScale);
				rowOffsets[j] = ((int)sourceY * m_iStride);
				nextRowOffsets[j] = (rowOffsets[j] + m_iStride);
				rowFractions[j] = sourceY - (int)sourceY;
			}

			// Rows fall as j rises, so any next row past the data sits at the start; the walk runs
			// forward and stops at the first in-range entry.
			for (int j = 0; j < width && nextRowOffsets[j] >= m_oData.Length; j++)
			{
				nextRowOffsets[j] = rowOffsets[j];
				rowFractions[j] = 0f;
			}

			int step = 0;
			byte[] oData = m_oData;

			for (int scanRow = height - 1; scanRow >= 0; scanRow--)
			{
				int maskIndex = (pBmpRect.Y + scanRow) * backgroundWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + scanRow * stride);
				float sourceX = (float)(step++ * xScale) + offsetX;
				int x0 = (int)sourceX;
				int x1 = x0 + 1;

				if (x1 == m_iWidth)
					x1 = x0;

				float xFraction = sourceX - x0;
				float xInverse = 1f - xFraction;
				// Selects the bit within its byte, high bit first. Column 10 gives ~10 & 7 = 5, so
				// mask 0x20 in byte 10 >> 3 = 1.
				int bit0 = 1 << (~x0 & 7);
				int bit1 = 1 << (~x1 & 7);
				x0 >>= 3;
				x1 >>= 3;

				for (int scanCol = 0; scanCol < width; scanCol++)
				{
					float yFraction = rowFractions[scanCol];
					float yInverse = 1f - yFraction;
					int row0 = rowOffsets[scanCol];
					int row1 = nextRowOffsets[scanCol];
					// A set bit adds its bilinear weight and a clear bit adds 0, so coverage is
					// the weighted share of set pixels, from 0 to 1.
					float weight00 = ((oData[row0 + x0] & (uint)bit0) == 0) ? 0f : (xInverse * yInverse);
					float weight01 = ((oData[row1 + x0] & (uint)bit0) == 0) ? 0f : (xInverse * yFraction);
					float partial1 = weight00 + weight01;
					float weight10 = ((oData[row0 + x1] & (uint)bit1) == 0) ? 0f : (xFraction * yInverse);
					float partial2 = partial1 + weight10;
					float weight11 = ((oData[row1 + x1] & (uint)bit1) == 0) ? 0f : (xFraction * yFraction);
					float coverage = partial2 + weight11;

					switch (colorType)
					{
						case ColorType.Simple:
							// Coverage times 100, truncated, is the index into jt; 0.5 gives 50,
							// and the range is 0 to 100 when the weights sum to one.
							ptr[scanCol] = jt[(int)(coverage * 100f)];
							break;

						case ColorType.Mid:
							ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], jt[(int)(coverage * 100f)], blendMode);
							break;

						case ColorType.Full:
							int pColor = ptr[scanCol];
							byte pAlpha = (softMask != null) ? softMask[maskIndex + scanCol] : (byte)255;
							ptr[scanCol] = APDFGraphics.ProcessColor(pColor, pAlpha, jt[(int)(coverage * 100f)], blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Flipped 8-bit path: one byte per source pixel, used as an index into a palette of packed
		/// ARGB ints. The path choice ignores pDimValue, which goes only to BuildTempPalette.
		/// </summary>
		protected unsafe void Loop270Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] softMask = (base.m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;

			if (softMask != null)
				colorType = ColorType.Full;

			else if (opacity != 255 || blendMode != 0 || base.m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			// The palette is built from opacity and pDimValue, so the interpolation below reads
			// alpha and colour from its entries and not from the fill state.
			int[] palette = BuildTempPalette(opacity, pDimValue);
			int[] rowOffsets = new int[width];
			int[] nextRowOffsets = new int[width];
			int[] rowFractions = new int[width];
			// Source rows run downward, as in the other Flip methods.
			int sourceRow = width - 1 - offsetY;

			for (int j = 0; j < width; j++)
			{
				float sourceY = (float)(sourceRow-- * yScale);
				rowOffsets[j] = ((int)sourceY * m_iStride);
				nextRowOffsets[j] = (rowOffsets[j] + m_iStride);
				rowFractions[j] = (byte)((sourceY - (int)sourceY) * 16f);
			}

			// Pulls back next rows past the data from the start, where the highest rows sit.
			for (int j = 0; j < width && nextRowOffsets[j] >= m_oData.Length; j++)
			{
				nextRowOffsets[j] = rowOffsets[j];
				rowFractions[j] = 0;
			}

			int step = 0;
			byte[] oData = m_oData;

			for (int scanRow = height - 1; scanRow >= 0; scanRow--)
			{
				int maskIndex = (pBmpRect.Y + scanRow) * backgroundWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + scanRow * stride);
				float sourceX = step++ * xScale + offsetX;
				int x0 = (int)sourceX;
				int x1 = x0 + 1;

				if (x1 == m_iWidth)
					x1 = x0;

				int xFraction = (int)((sourceX - x0) * 16f);
				int xInverse = 16 - xFraction;

				for (int scanCol = 0; scanCol < width; scanCol++)
				{
					int yFraction = rowFractions[scanCol];
					int weight01 = xInverse * yFraction;
					int weight11 = xFraction * yFraction;
					int yInverse = 16 - yFraction;
					int weight00 = xInverse * yInverse;
					int weight10 = xFraction * yInverse;
					int row0 = rowOffsets[scanCol];
					int row1 = nextRowOffsets[scanCol];
					// Single-byte pixels need no column scaling: x0 and x1 index bytes directly.
					int color00 = palette[oData[row0 + x0]];
					int color10 = palette[oData[row0 + x1]];
					int color01 = palette[oData[row1 + x0]];
					int color11 = palette[oData[row1 + x1]];
					// Each channel is weighted in place and then masked. Green sums reach 0xFF0000
					// and are shifted back to bits 8-15. Red sums can reach 0xFF000000, past int
					// range, so red is shifted first and then masked, which drops any sign bits.
					int blue = (((color00 & 0xFF) * weight00 + (color01 & 0xFF) * weight01 + (color10 & 0xFF) * weight10 + (color11 & 0xFF) * weight11) & 65280) >> 8;
					int green = (((color00 & 0xFF00) * weight00 + (color01 & 0xFF00) * weight01 + (color10 & 0xFF00) * weight10 + (color11 & 0xFF00) * weight11) & 0xFF0000) >> 8;
					int red = ((color00 & 0xFF0000) * weight00 + (color01 & 0xFF0000) * weight01 + (color10 & 0xFF0000) * weight10 + (color11 & 0xFF0000) * weight11 >> 8) & 0xFF0000;

					switch (colorType)
					{
						case ColorType.Simple:
							// Simple ignores palette alpha and writes the colour opaque.
							ptr[scanCol] = -16777216 | red | green | blue;
							break;

						case ColorType.Mid:
							// Alpha is moved from bits 24-31 to 16-23, with the mask removing sign
							// extension, then weighted so that its sum lands in the top byte.
							int midAlpha = ((color00 >> 8 & 0xFF0000) * weight00 + (color01 >> 8 & 0xFF0000) * weight01 + (color10 >> 8 & 0xFF0000) * weight10 + (color11 >> 8 & 0xFF0000) * weight11 & -16777216);
							ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], midAlpha | red | green | blue, blendMode);
							break;

						case ColorType.Full:
							int pColor = ptr[scanCol];
							int fullAlpha = (int)(((color00 >> 8) & 0xFF0000) * weight00 + ((color01 >> 8) & 0xFF0000) * weight01 + ((color10 >> 8) & 0xFF0000) * weight10 + ((color11 >> 8) & 0xFF0000) * weight11 & -16777216);
							byte pAlpha = (softMask != null) ? softMask[maskIndex + scanCol] : (byte)255;
							// Passes -1 as the dim value instead of pDimValue.
							ptr[scanCol] = APDFGraphics.ProcessColor(pColor, pAlpha, fullAlpha | red | green | blue, blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Flipped 24-bit path: the same pixel handling as Loop270_24Bit_BiL, but source rows are
		/// read in reverse column order.
		/// </summary>
		protected unsafe void Loop270Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] softMask = (base.m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;

			if (pDimValue != -1 || softMask != null) colorType = ColorType.Full;

			else if (opacity != 255 || blendMode != 0 || base.m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			opacity <<= 24;

			int[] rowOffsets = new int[width];
			int[] nextRowOffsets = new int[width];
			int[] rowFractions = new int[width];
			// The first column reads the highest source row, width - 1 - offsetY, scaled by
			// yScale.
			int sourceRow = width - 1 - offsetY;

			float sourceY;

			for (int j = 0; j < width; j++)
			{
				sourceY = (float)(sourceRow-- * yScale);
				rowOffsets[j] = ((int)sourceY * m_iStride);
				nextRowOffsets[j] = (rowOffsets[j] + m_iStride);
				rowFractions[j] = (byte)((sourceY - (int)sourceY) * 16f);
			}

			// Forward walk, because out-of-range next rows can only appear at the start when rows
			// decrease.
			for (int j = 0; j < width && nextRowOffsets[j] >= m_oData.Length; j++)
			{
				nextRowOffsets[j] = rowOffsets[j];
				rowFractions[j] = 0;
			}

			int step = 0;
			byte[] oData = m_oData;

			for (int scanRow = height - 1; scanRow >= 0; scanRow--)
			{
				int maskIndex = (pBmpRect.Y + scanRow) * backgroundWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + scanRow * stride);
				float sourceX = step++ * xScale + offsetX;
				int x0 = (int)sourceX;
				int x1 = x0 + 1;

				if (x1 == m_iWidth)
					x1 = x0;

				int xFraction = (int)((sourceX - x0) * 16f);
				int xInverse = 16 - xFraction;
				x0 *= 3;
				x1 *= 3;

				for (int scanCol = 0; scanCol < width; scanCol++)
				{
					int yFraction = rowFractions[scanCol];
					int yInverse = 16 - yFraction;
					int weight00 = xInverse * yInverse;
					int weight01 = xInverse * yFraction;
					int weight10 = xFraction * yInverse;
					int weight11 = xFraction * yFraction;
					int row0 = rowOffsets[scanCol];
					int row1 = nextRowOffsets[scanCol];
					int index00 = row0 + x0;
					int index01 = row1 + x0;
					int index10 = row0 + x1;
					int index11 = row1 + x1;
					// Same fixed-point unpacking as the non-flipped path: sums up to 65280, with
					// the integer part in bits 8-15.
					int blue = ((oData[index00] * weight00 + oData[index01] * weight01 + oData[index10] * weight10 + oData[index11] * weight11) & 65280) >> 8;
					int green = (oData[index00 + 1] * weight00 + oData[index01 + 1] * weight01 + oData[index10 + 1] * weight10 + oData[index11 + 1] * weight11) & 65280;
					int red = ((oData[index00 + 2] * weight00 + oData[index01 + 2] * weight01 + oData[index10 + 2] * weight10 + oData[index11 + 2] * weight11) & 65280) * 256;

					switch (colorType)
					{
						case ColorType.Simple:
							ptr[scanCol] = -16777216 | red | green | blue;
							break;

						case ColorType.Mid:
							ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], (int)(opacity | red | green | blue), blendMode);
							break;

						case ColorType.Full:
							int pColor = ptr[scanCol];
							byte pAlpha = (softMask != null) ? softMask[maskIndex + scanCol] : (byte)255;
							ptr[scanCol] = APDFGraphics.ProcessColor(pColor, pAlpha, (int)(opacity | red | green | blue), blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Flipped 32-bit path: the same alpha and opacity merging as Loop270_32Bit_BiL, with
		/// source rows read in reverse column order.
		/// </summary>
		protected unsafe void Loop270Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] softMask = (base.m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;

			if (pDimValue != -1 || softMask != null)
				colorType = ColorType.Full;

			else if (opacity != 255 || blendMode != 0)
				colorType = ColorType.Mid;

			// 255 becomes 65280, the value the full-opacity case below matches.
			opacity <<= 8;

			int[] rowOffsets = new int[width];
			int[] nextRowOffsets = new int[width];
			int[] rowFractions = new int[width];
			// Columns map to source rows counting down from width - 1 - offsetY.
			int sourceRow = width - 1 - offsetY;

			float sourceY;

			for (int j = 0; j < width; j++)
			{
				sourceY = (float)(sourceRow-- * yScale);
				rowOffsets[j] = ((int)sourceY * m_iStride);
				nextRowOffsets[j] = (rowOffsets[j] + m_iStride);
				rowFractions[j] = (byte)((sourceY - (int)sourceY) * 16f);
			}

			// Clamps from the front, where the highest source rows sit.
			for (int j = 0; j < width && nextRowOffsets[j] >= m_oData.Length; j++)
			{
				nextRowOffsets[j] = rowOffsets[j];
				rowFractions[j] = 0;
			}

			int step = 0;
			int blue = 0;
			int green = 0;
			int red = 0;
			int alpha = 0;
			byte[] oData = m_oData;

			for (int scanRow = height - 1; scanRow >= 0; scanRow--)
			{
				int maskIndex = (pBmpRect.Y + scanRow) * backgroundWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + scanRow * stride);
				float sourceX = step++ * xScale + offsetX;
				int x0 = (int)sourceX;
				int x1 = x0 + 1;

				if (x1 == m_iWidth)
					x1 = x0;

				int xFraction = (int)((sourceX - x0) * 16f);
				int xInverse = 16 - xFraction;
				// Four bytes per source pixel; alpha is read at offset 3.
				x0 *= 4;
				x1 *= 4;

				for (int scanCol = 0; scanCol < width; scanCol++)
				{
					int yFraction = rowFractions[scanCol];
					int weight01 = xInverse * yFraction;
					int weight11 = xFraction * yFraction;
					int yInverse = 16 - yFraction;
					int weight00 = xInverse * yInverse;
					int weight10 = xFraction * yInverse;
					int row0 = rowOffsets[scanCol];
					int row1 = nextRowOffsets[scanCol];
					int index00 = row0 + x0;
					int index01 = row1 + x0;
					int index10 = row0 + x1;
					int index11 = row1 + x1;
					blue = (((int)oData[index00] * weight00 + (int)oData[index01] * weight01 + (int)oData[index10] * weight10 + (int)oData[index11] * weight11) & 65280) >> 8;
					green = ((int)oData[index00 + 1] * weight00 + (int)oData[index01 + 1] * weight01 + (int)oData[index10 + 1] * weight10 + (int)oData[index11 + 1] * weight11) & 65280;
					red = (((int)oData[index00 + 2] * weight00 + (int)oData[index01 + 2] * weight01 + (int)oData[index10 + 2] * weight10 + (int)oData[index11 + 2] * weight11) & 65280) * 256;

					// Zero opacity skips the pixel, full opacity keeps sample alpha, and anything
					// else scales sample alpha by opacity.
					switch (opacity)
					{
						case 0:
							continue;

						case 65280:
							alpha = (((int)oData[index00 + 3] * weight00 + (int)oData[index01 + 3] * weight01 + (int)oData[index10 + 3] * weight10 + (int)oData[index11 + 3] * weight11) & 65280) << 16;
							break;

						default:
							alpha = ((int)oData[index00 + 3] * weight00 + (int)oData[index01 + 3] * weight01 + (int)oData[index10 + 3] * weight10 + (int)oData[index11 + 3] * weight11) & 65280;

							// Transparent samples leave the destination as it is.
							if (alpha == 0)
								continue;

							if (alpha == 65280)
								alpha = (opacity << 16);

							else
								alpha = ((alpha * opacity) & -16777216);

							break;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// Only an alpha of exactly 0xFF000000 bypasses blending.
							if (alpha == -16777216)
								ptr[scanCol] = (int)(0xff000000 | (uint)red | (uint)green | (uint)blue);

							else
								ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], alpha | red | green | blue, blendMode);

							break;

						case ColorType.Mid:
							ptr[scanCol] = APDFGraphics.ProcessColor(ptr[scanCol], alpha | red | green | blue, blendMode);
							break;

						case ColorType.Full:
							int pColor = ptr[scanCol];
							byte pAlpha = (softMask != null) ? softMask[maskIndex + scanCol] : (byte)255;
							ptr[scanCol] = APDFGraphics.ProcessColor(pColor, pAlpha, alpha | red | green | blue, blendMode, pDimValue);
							break;
					}
				}
			}
		}
	}
}
