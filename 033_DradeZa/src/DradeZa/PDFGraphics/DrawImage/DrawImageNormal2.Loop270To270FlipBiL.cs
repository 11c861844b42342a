/*
 * Resamples a source image held in m_oData into a locked bitmap with bilinear filtering, turning
 * source rows into destination columns and source columns into destination rows; the Flip variants
 * walk the source rows in reverse. Each method reads fill opacity, blend mode, soft-mask bytes and
 * background width from the APDFGraphics argument and picks one of three write paths once. It then
 * precomputes, per destination column, a source row offset and a fractional weight, and fills
 * destination rows from the bottom up. The variants differ in source pixel packing: 1-bit, 8-bit
 * palette indices, 24-bit, and 32-bit with alpha.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Gradient;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFKernel;
using DradeZa.PDFResource.ColorSpace;
using DradeZa.PDFResource.Interface;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		#region Direction = 270

		/// <summary>
		/// Fills width by height destination pixels from 3-byte source pixels. xScale and offsetX
		/// pick the source column for each destination row, and yScale and offsetY pick the source
		/// row for each destination column. m_oData is read as rows of m_iStride bytes, m_iWidth
		/// pixels wide.
		/// </summary>
		protected unsafe void Loop270_24Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int pfillOpacity = pPDFGraphics.FillOpacity;
			int fillOpacity = pfillOpacity;

			// The soft-mask bytes come from the graphics state only when the image's own
			// transparency is not an SMask; a null array leaves per-pixel masking out.
			byte[] maskArr;
			if (m_eTransparencyFlags != MaskType.SMask)
				maskArr = pPDFGraphics.SMaskData;
			else maskArr = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int bWidth = backgroundRect.Width;

			int dimAddress = pBmpRect.X + pBmpRect.Y * backgroundRect.Width;

			// Simple writes opaque pixels straight over the destination. Mid blends using the fill
			// opacity and blend mode. Full also passes a per-pixel mask byte and pDimValue, and is
			// chosen by any mask array or by a dim value other than -1.
			ColorType colorType = ColorType.Simple;

			if (pDimValue != -1 || maskArr != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.None || m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			// Moves the opacity byte to bits 24-31 so it can be ORed in as the alpha of the packed
			// pixel; 128 becomes 0x80000000.
			fillOpacity = fillOpacity << 24;

			// Per destination column: the byte offset of its source row, the offset of the row
			// below it, and the row position's fraction in sixteenths, 0 to 15.
			int[] widthOffsets = new int[width];
			int[] widthOffsetsPlus = new int[width];
			int[] shifts = new int[width];

			int tOffsetX = offsetY;

			for (int i = 0; i < width; i++)
			{
				// For offsetY 2 and yScale 1.5, column 1 gives temp 4.5: source row 4, neighbour
				// row 5, and shift (byte)(0.5 * 16) = 8.
				float temp = tOffsetX++ * yScale;

				widthOffsets[i] = (int)temp * m_iStride;
				widthOffsetsPlus[i] = widthOffsets[i] + m_iStride;
				shifts[i] = (byte)((temp - (int)temp) * 16);
			}

			// Where the row below would start at or past the end of the data, the same row is
			// reused with zero weight, so no read runs off the array. With positive yScale the
			// rows grow with i, so such columns sit at the end; the scan walks back from the last
			// one and stops at the first that fits.
			for (int i = width - 1; i > -1 && widthOffsetsPlus[i] >= m_oData.Length; i--)
			{
				widthOffsetsPlus[i] = widthOffsets[i];
				shifts[i] = 0;
			}

			int tOffsetY = 0;

			byte[] targetArr = m_oData;

			// Destination rows are filled bottom to top while tOffsetY counts up. The bottom row
			// samples source column offsetX, and each row above steps xScale further.
			for (int sctX = height - 1; sctX >= 0; sctX--)
			{
				// This is the index of the row's first pixel in the background-sized mask, so
				// maskArr[dimAddress + bmpX] lines up with the destination pixel.
				dimAddress = (pBmpRect.Y + sctX) * bWidth + pBmpRect.X;

				// The locked bitmap is addressed as one int per pixel, so its pixel format must be
				// 32 bits per pixel.
				int* pOffset = (int*)((byte*)bmpData.Scan0.ToPointer() + sctX * stride);

				float shift1 = tOffsetY++ * xScale + offsetX;
				int offset1 = (int)shift1;
				int offset2 = offset1 + 1;

				// The last source column has no right neighbour, so it is sampled twice.
				if (offset2 == m_iWidth)
					offset2 = offset1;

				// Horizontal weights are in sixteenths: shift1 3.3 gives offset1 3, shift2
				// (int)4.8 = 4 and shift3 12.
				int shift2 = (int)((shift1 - offset1) * 16);
				int shift3 = 16 - shift2;

				// Converts pixel indices to byte offsets at 3 bytes per pixel.
				offset1 = offset1 * 3;
				offset2 = offset2 * 3;

				for (int bmpX = 0; bmpX < width; bmpX++)
				{
					int fuzzy = shifts[bmpX];
					int fuzzy2 = 16 - fuzzy;

					// The four corner weights are products of sixteenths and always sum to (shift2
					// + shift3) * (fuzzy + fuzzy2) = 256. With shift2 4 and fuzzy 8 they are 96,
					// 96, 32 and 32.
					int iA = shift3 * fuzzy2;
					int iB = shift3 * fuzzy;
					int iC = shift2 * fuzzy2;
					int iD = shift2 * fuzzy;

					int scanMem1 = widthOffsets[bmpX];
					int scanMem2 = widthOffsetsPlus[bmpX];

					// mem1 and mem3 lie in the upper source row and mem2 and mem4 in the row
					// below; mem3 and mem4 are one pixel further along the row.
					int mem1 = scanMem1 + offset1;
					int mem2 = scanMem2 + offset1;
					int mem3 = scanMem1 + offset2;
					int mem4 = scanMem2 + offset2;

					// The weighted sum is at most 255 * 256 = 0xff00, so masking with 0xff00 keeps
					// the integer channel value in bits 8-15. Byte 0 is shifted down to bits 0-7,
					// byte 1 stays in bits 8-15, and byte 2 is moved up to bits 16-23.
					int red = (targetArr[mem1] * iA + targetArr[mem2] * iB + targetArr[mem3] * iC + targetArr[mem4] * iD) & 0xff00;
					red = red >> 8;

					int green = (targetArr[mem1 + 1] * iA + targetArr[mem2 + 1] * iB + targetArr[mem3 + 1] * iC + targetArr[mem4 + 1] * iD) & 0xff00;

					int blue = (targetArr[mem1 + 2] * iA + targetArr[mem2 + 2] * iB + targetArr[mem3 + 2] * iC + targetArr[mem4 + 2] * iD) & 0xff00;
					blue = blue << 8;

					switch (colorType)
					{
						case ColorType.Simple:
							// Alpha is forced to 0xff here, so opacity only takes effect on the
							// other two paths.
							pOffset[bmpX] = unchecked((int)0xff000000) | blue | green | red;
							break;
						case ColorType.Mid:
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], fillOpacity | blue | green | red, blendMode);
							break;
						case ColorType.Full:
							// When only pDimValue chose this path, the mask array is null and a
							// full 255 mask byte is passed instead.
							int target = APDFGraphics.BlendPixel(pOffset[bmpX], maskArr == null ? (byte)255 : maskArr[dimAddress + bmpX], fillOpacity | blue | green | red, blendMode, pDimValue);
							pOffset[bmpX] = target;
							break;
					}
				}
			}
		}


		/// <summary>
		/// Uses the same sampling as the 24-bit loop over 4-byte source pixels, whose fourth byte
		/// is sampled as alpha and combined with the fill opacity. A pixel is left untouched when
		/// the fill opacity is zero, or when the opacity is partial and the sampled alpha is zero.
		/// </summary>
		protected unsafe void Loop270_32Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;

			byte[] maskArr;
			if (m_eTransparencyFlags != MaskType.SMask)
				maskArr = pPDFGraphics.SMaskData;
			else maskArr = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int bWidth = backgroundRect.Width;

			int dimAddress = pBmpRect.X + pBmpRect.Y * backgroundRect.Width;

			ColorType colorType = ColorType.Simple;

			// Unlike the 24-bit loop, m_eTransparencyFlags alone does not select Mid here.
			if (pDimValue != -1 || maskArr != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || pPDFGraphics.BlendMode != BlendModeEnum.None)
				colorType = ColorType.Mid;

			// Opacity goes to bits 8-15 to match the masked alpha sum below; 255 becomes 0xff00,
			// which is the fully opaque case tested later.
			fillOpacity = fillOpacity << 8;

			int[] widthOffsets = new int[width];
			int[] widthOffsetsPlus = new int[width];
			int[] shifts = new int[width];

			int tOffsetX = offsetY;

			for (int i = 0; i < width; i++)
			{
				float temp = tOffsetX++ * yScale;

				widthOffsets[i] = (int)temp * m_iStride;
				widthOffsetsPlus[i] = widthOffsets[i] + m_iStride;
				shifts[i] = (byte)((temp - (int)temp) * 16);
			}

			for (int i = width - 1; i > -1 && widthOffsetsPlus[i] >= m_oData.Length; i--)
			{
				widthOffsetsPlus[i] = widthOffsets[i];
				shifts[i] = 0;
			}

			int tOffsetY = 0;
			int value;

			byte[] targetArr = m_oData;

			for (int sctX = height - 1; sctX >= 0; sctX--)
			{
				dimAddress = (pBmpRect.Y + sctX) * bWidth + pBmpRect.X;

				int* pOffset = (int*)((byte*)bmpData.Scan0.ToPointer() + sctX * stride);

				float shift1 = tOffsetY++ * xScale + offsetX;
				int offset1 = (int)shift1;
				int offset2 = offset1 + 1;

				if (offset2 == m_iWidth)
					offset2 = offset1;

				int shift2 = (int)((shift1 - offset1) * 16);
				int shift3 = 16 - shift2;

				// Converts pixel indices to byte offsets at 4 bytes per pixel.
				offset1 = offset1 << 2;
				offset2 = offset2 << 2;

				for (int bmpX = 0; bmpX < width; bmpX++)
				{
					int fuzzy = shifts[bmpX];
					int fuzzy2 = 16 - fuzzy;

					// These are the same four weights as in the 24-bit loop under other names. iD
					// weights the pixel at the row and column, iA the row below, iB the next
					// column, and iC the next column of the row below.
					int iA = shift3 * fuzzy;
					int iB = shift2 * fuzzy2;
					int iC = shift2 * fuzzy;
					int iD = shift3 * fuzzy2;

					int scanMem1 = widthOffsets[bmpX];
					int scanMem2 = widthOffsetsPlus[bmpX];

					int mem1 = scanMem1 + offset1;
					int mem2 = scanMem2 + offset1;
					int mem3 = scanMem1 + offset2;
					int mem4 = scanMem2 + offset2;

					int red = (targetArr[mem1] * iD + targetArr[mem2] * iA + targetArr[mem3] * iB + targetArr[mem4] * iC) & 0xff00;
					red = red >> 8;

					int green = (targetArr[mem1 + 1] * iD + targetArr[mem2 + 1] * iA + targetArr[mem3 + 1] * iB + targetArr[mem4 + 1] * iC) & 0xff00;

					int blue = (targetArr[mem1 + 2] * iD + targetArr[mem2 + 2] * iA + targetArr[mem3 + 2] * iB + targetArr[mem4 + 2] * iC) & 0xff00;
					blue = blue << 8;

					// Zero fill opacity skips the pixel and leaves the destination unchanged, even
					// though the colour sums were already computed.
					if (fillOpacity == 0x00000000) continue;

					// The sampled alpha lands in bits 8-15, on the same 0 to 0xff00 scale as
					// fillOpacity.
					int alpha = (targetArr[mem1 + 3] * iD + targetArr[mem2 + 3] * iA + targetArr[mem3 + 3] * iB + targetArr[mem4 + 3] * iC) & 0xff00;

					// At full fill opacity, the sampled alpha moves straight to bits 24-31.
					if (fillOpacity == 0xff00)
					{
						value = alpha << 16;
					}
					else
					{
						value = alpha;
						if (value == 0)
							continue;

						// A fully opaque sample takes the fill opacity as alpha. Otherwise the two
						// scaled bytes multiply to (a * f) << 16 and the top byte is kept: a = 128
						// and f = 128 give 16384 << 16 = 0x40000000, which is alpha 64.
						if (value == 0xff00)
							value = fillOpacity << 16;
						else value = value * fillOpacity & unchecked((int)0xff000000);
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// Only a fully opaque result is written directly; anything less goes
							// through BlendPixel even on the simple path.
							if (value == unchecked((int)0xff000000))
								pOffset[bmpX] = unchecked((int)0xff000000) | blue | green | red;
							else pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], value | blue | green | red, blendMode);
							break;
						case ColorType.Mid:
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], value | blue | green | red, blendMode);
							break;
						case ColorType.Full:
							int target = APDFGraphics.BlendPixel(pOffset[bmpX], maskArr == null ? (byte)255 : maskArr[dimAddress + bmpX], value | blue | green | red, blendMode, pDimValue);
							pOffset[bmpX] = target;
							break;
					}
				}
			}
		}
		#endregion
		#region Direction = 270 Flip

		/// <summary>
		/// Flipped variant for 1-bit source rows packed eight pixels per byte. The bilinear weights
		/// of the four neighbours are summed only where their bit is set, and the coverage, from 0
		/// to about 1, picks the entry of fwk at index (int)(total * 100).
		/// </summary>
		protected unsafe void Loop270Flip_1Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;

			byte[] maskArr;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				maskArr = pPDFGraphics.SMaskData;
			else maskArr = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int bWidth = backgroundRect.Width;

			int dimAddress = pBmpRect.X + pBmpRect.Y * bWidth;

			ColorType colorType = ColorType.Simple;

			// Only a mask array selects Full here; pDimValue is still passed to BlendPixel but
			// does not choose the path.
			if (maskArr != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.None || m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			int[] widthOffsets = new int[width];
			int[] widthOffsetsPlus = new int[width];
			float[] levels = new float[width];

			// With flipping, column 0 samples source row (width - 1 - offsetY) * yScale, and each
			// later column steps back by one row.
			int tOffsetX = width - 1 - offsetY;

			for (int i = 0; i < width; i++)
			{
				float temp = tOffsetX-- * yScale;

				widthOffsets[i] = (int)temp * m_iStride;
				widthOffsetsPlus[i] = widthOffsets[i] + m_iStride;
				// Fractions are kept as floats from 0 to 1 here rather than as sixteenths.
				levels[i] = temp - (int)temp;
			}

			// Rows shrink as i grows here, so with positive yScale any overflowing neighbour rows
			// sit at the start, and the scan runs forward until one fits.
			for (int i = 0; i < width && widthOffsetsPlus[i] >= m_oData.Length; i++)
			{
				widthOffsetsPlus[i] = widthOffsets[i];
				levels[i] = 0;
			}

			int tOffsetY = 0;

			byte[] targetArr = m_oData;

			for (int sctX = height - 1; sctX >= 0; sctX--)
			{
				dimAddress = (pBmpRect.Y + sctX) * bWidth + pBmpRect.X;

				int* pOffset = (int*)((byte*)bmpData.Scan0.ToPointer() + sctX * stride);

				float shift1 = tOffsetY++ * xScale + offsetX;
				int offset1 = (int)shift1;
				int offset2 = offset1 + 1;

				if (offset2 == m_iWidth)
					offset2 = offset1;

				float shift2 = shift1 - offset1;
				float shift3 = 1 - shift2;

				// Bits are read most significant first. Pixel 10 is in byte 10 >> 3 = 1 at bit ~10
				// & 7 = 5, mask 0x20; pixel 8 is bit 7 of that byte.
				int firstMask = 1 << ((~offset1) & 0x7);
				int secondMask = 1 << ((~offset2) & 0x7);

				// Converts pixel indices to byte offsets at eight pixels per byte; the masks above
				// already hold the bit position.
				offset1 = offset1 >> 3;
				offset2 = offset2 >> 3;

				for (int bmpX = 0; bmpX < width; bmpX++)
				{
					float fuzzy = levels[bmpX];
					float fuzzy2 = 1 - fuzzy;

					int scanMem1 = widthOffsets[bmpX];
					int scanMem2 = widthOffsetsPlus[bmpX];

					// Each neighbour contributes its bilinear weight where its bit is set and zero
					// where it is clear, so total is the covered share of the sample.
					float A = (targetArr[scanMem1 + offset1] & firstMask) != 0 ? shift3 * fuzzy2 : 0;
					float B = (targetArr[scanMem2 + offset1] & firstMask) != 0 ? shift3 * fuzzy : 0;
					float C = (targetArr[scanMem1 + offset2] & secondMask) != 0 ? shift2 * fuzzy2 : 0;
					float D = (targetArr[scanMem2 + offset2] & secondMask) != 0 ? shift2 * fuzzy : 0;

					float total = A + B + C + D;

					switch (colorType)
					{
						case ColorType.Simple:
							// When all four bits are set, total is close to 1, so the index runs
							// from 0 to about 100.
							pOffset[bmpX] = fwk[(int)(total * 100)];
							break;
						case ColorType.Mid:
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], fwk[(int)(total * 100)], blendMode);
							break;
						case ColorType.Full:
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], maskArr == null ? (byte)255 : maskArr[dimAddress + bmpX], fwk[(int)(total * 100)], blendMode, pDimValue);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Flipped variant for one-byte palette indices. Each index is looked up in a palette built
		/// for this call, and the four packed colours are blended channel by channel with the same
		/// sixteenth weights, alpha included.
		/// </summary>
		protected unsafe void Loop270Flip_8Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;

			byte[] maskArr;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				maskArr = pPDFGraphics.SMaskData;
			else maskArr = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int bWidth = backgroundRect.Width;

			int dimAddress = pBmpRect.X + pBmpRect.Y * bWidth;

			ColorType colorType = ColorType.Simple;

			if (maskArr != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.None || m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			// The palette receives the fill opacity and pDimValue; the Full path below then passes
			// -1 to BlendPixel rather than pDimValue.
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);

			int[] widthOffsets = new int[width];
			int[] widthOffsetsPlus = new int[width];
			int[] shifts = new int[width];

			int tOffsetX = width - 1 - offsetY;

			for (int i = 0; i < width; i++)
			{
				float temp = tOffsetX-- * yScale;

				widthOffsets[i] = (int)temp * m_iStride;
				widthOffsetsPlus[i] = widthOffsets[i] + m_iStride;
				shifts[i] = (byte)((temp - (int)temp) * 16);
			}

			for (int i = 0; i < width && widthOffsetsPlus[i] >= m_oData.Length; i++)
			{
				widthOffsetsPlus[i] = widthOffsets[i];
				shifts[i] = 0;
			}

			int tOffsetY = 0;
			int value;

			byte[] targetArr = m_oData;

			for (int sctX = height - 1; sctX >= 0; sctX--)
			{
				dimAddress = (pBmpRect.Y + sctX) * bWidth + pBmpRect.X;

				int* pOffset = (int*)((byte*)bmpData.Scan0.ToPointer() + sctX * stride);

				float shift1 = tOffsetY++ * xScale + offsetX;
				int offset1 = (int)shift1;
				int offset2 = offset1 + 1;

				if (offset2 == m_iWidth)
					offset2 = offset1;

				int shift2 = (int)((shift1 - offset1) * 16);
				int shift3 = 16 - shift2;

				for (int bmpX = 0; bmpX < width; bmpX++)
				{
					int fuzzy = shifts[bmpX];
					int fuzzy2 = 16 - fuzzy;

					int scanMem1 = widthOffsets[bmpX];
					int scanMem2 = widthOffsetsPlus[bmpX];

					// Source indices are byte offsets directly, at one byte per pixel. pix0 is the
					// sampled pixel, pix1 the next one in its row, pix2 the pixel in the row
					// below, and pix3 the next pixel of that row.
					int pix0 = tempPalette[targetArr[scanMem1 + offset1]];
					int pix1 = tempPalette[targetArr[scanMem1 + offset2]];
					int pix2 = tempPalette[targetArr[scanMem2 + offset1]];
					int pix3 = tempPalette[targetArr[scanMem2 + offset2]];

					// iC weights pix0, iA weights pix2, iD weights pix1 and iB weights pix3;
					// together they sum to 256.
					int iA = shift3 * fuzzy;
					int iB = shift2 * fuzzy;
					int iC = shift3 * fuzzy2;
					int iD = shift2 * fuzzy2;

					int red = ((pix0 & 0xff) * iC + (pix2 & 0xff) * iA + (pix1 & 0xff) * iD + (pix3 & 0xff) * iB & 0xff00) >> 8;

					// Each green byte stays in bits 8-15 before weighting, so the sum reaches at
					// most 0xff0000 and is masked and shifted back to bits 8-15.
					int green = ((pix0 & 0xff00) * iC + (pix2 & 0xff00) * iA + (pix1 & 0xff00) * iD + (pix3 & 0xff00) * iB & 0xff0000) >> 8;

					// Operator precedence makes this ((sum) >> 8) & 0xff0000. The sum can reach
					// 0xff000000 and turn negative, and the mask clears the sign bits the shift
					// copies in.
					int blue = (pix0 & 0xff0000) * iC + (pix2 & 0xff0000) * iA + (pix1 & 0xff0000) * iD + (pix3 & 0xff0000) * iB >> 8 & 0xff0000;

					switch (colorType)
					{
						case ColorType.Simple:
							// The palette's alpha byte is dropped on this path, and the pixel is
							// written opaque.
							pOffset[bmpX] = unchecked((int)0xff000000) | blue | green | red;
							break;
						case ColorType.Mid:
							// Shifting with pix >> 8 & 0xff0000 brings each palette alpha byte to
							// bits 16-23, so the weighted sum lands in bits 24-31.
							value = (pix0 >> 8 & 0xff0000) * iC + (pix2 >> 8 & 0xff0000) * iA + (pix1 >> 8 & 0xff0000) * iD + (pix3 >> 8 & 0xff0000) * iB & unchecked((int)0xff000000);
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], value | blue | green | red, blendMode);
							break;
						case ColorType.Full:
							value = (pix0 >> 8 & 0xff0000) * iC + (pix2 >> 8 & 0xff0000) * iA + (pix1 >> 8 & 0xff0000) * iD + (pix3 >> 8 & 0xff0000) * iB & unchecked((int)0xff000000);
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], maskArr == null ? (byte)255 : maskArr[dimAddress + bmpX], value | blue | green | red, blendMode, -1);

							break;
					}
				}
			}
		}


		/// <summary>
		/// Flipped counterpart of Loop270_24Bit_BiL. Only the mapping from destination column to
		/// source row and the direction of the neighbour-row fallback scan differ.
		/// </summary>
		protected unsafe void Loop270Flip_24Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int pfillOpacity = pPDFGraphics.FillOpacity;
			int fillOpacity = pfillOpacity;

			byte[] maskArr;
			if (m_eTransparencyFlags != MaskType.SMask)
				maskArr = pPDFGraphics.SMaskData;
			else maskArr = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int bWidth = backgroundRect.Width;

			int dimAddress = pBmpRect.X + pBmpRect.Y * backgroundRect.Width;

			ColorType colorType = ColorType.Simple;

			// As in the unflipped 24-bit loop, an image mask flag other than None pushes the
			// simple case to Mid, where the fill opacity supplies alpha.
			if (pDimValue != -1 || maskArr != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || pPDFGraphics.BlendMode != BlendModeEnum.None || m_eTransparencyFlags != ADrawImage.MaskType.None)
				colorType = ColorType.Mid;

			fillOpacity = fillOpacity << 24;

			int[] widthOffsets = new int[width];
			int[] widthOffsetsPlus = new int[width];
			int[] shifts = new int[width];

			int tOffsetX = width - 1 - offsetY;

			for (int i = 0; i < width; i++)
			{
				float temp = tOffsetX-- * yScale;

				widthOffsets[i] = (int)temp * m_iStride;
				widthOffsetsPlus[i] = widthOffsets[i] + m_iStride;
				shifts[i] = (byte)((temp - (int)temp) * 16);
			}

			// Overflowing neighbour rows are searched from the front, as in the other flipped
			// loops.
			for (int i = 0; i < width && widthOffsetsPlus[i] >= m_oData.Length; i++)
			{
				widthOffsetsPlus[i] = widthOffsets[i];
				shifts[i] = 0;
			}

			int tOffsetY = 0;

			byte[] targetArr = m_oData;

			for (int sctX = height - 1; sctX >= 0; sctX--)
			{
				dimAddress = (pBmpRect.Y + sctX) * bWidth + pBmpRect.X;

				int* pOffset = (int*)((byte*)bmpData.Scan0.ToPointer() + sctX * stride);

				float shift1 = tOffsetY++ * xScale + offsetX;
				int offset1 = (int)shift1;
				int offset2 = offset1 + 1;

				if (offset2 == m_iWidth)
					offset2 = offset1;

				int shift2 = (int)((shift1 - offset1) * 16);
				int shift3 = 16 - shift2;

				// Converts pixel indices to byte offsets at 3 bytes per pixel, as in the unflipped
				// loop.
				offset1 = offset1 * 3;
				offset2 = offset2 * 3;

				for (int bmpX = 0; bmpX < width; bmpX++)
				{
					int fuzzy = shifts[bmpX];
					int fuzzy2 = 16 - fuzzy;

					int iA = shift3 * fuzzy2;
					int iB = shift3 * fuzzy;
					int iC = shift2 * fuzzy2;
					int iD = shift2 * fuzzy;

					int scanMem1 = widthOffsets[bmpX];
					int scanMem2 = widthOffsetsPlus[bmpX];

					int mem1 = scanMem1 + offset1;
					int mem2 = scanMem2 + offset1;
					int mem3 = scanMem1 + offset2;
					int mem4 = scanMem2 + offset2;

					int red = (targetArr[mem1] * iA + targetArr[mem2] * iB + targetArr[mem3] * iC + targetArr[mem4] * iD) & 0xff00;
					red = red >> 8;

					int green = (targetArr[mem1 + 1] * iA + targetArr[mem2 + 1] * iB + targetArr[mem3 + 1] * iC + targetArr[mem4 + 1] * iD) & 0xff00;

					int blue = (targetArr[mem1 + 2] * iA + targetArr[mem2 + 2] * iB + targetArr[mem3 + 2] * iC + targetArr[mem4 + 2] * iD) & 0xff00;
					blue = blue << 8;

					switch (colorType)
					{
						case ColorType.Simple:
							// Alpha is forced to 0xff, so fill opacity only applies on the Mid and
							// Full paths.
							pOffset[bmpX] = unchecked((int)0xff000000) | blue | green | red;
							break;
						case ColorType.Mid:
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], fillOpacity | blue | green | red, blendMode);
							break;
						case ColorType.Full:
							int target = APDFGraphics.BlendPixel(pOffset[bmpX], maskArr == null ? (byte)255 : maskArr[dimAddress + bmpX], fillOpacity | blue | green | red, blendMode, pDimValue);
							pOffset[bmpX] = target;
							break;
					}
				}
			}
		}


		/// <summary>
		/// Flipped counterpart of Loop270_32Bit_BiL, with the same alpha handling and the reversed
		/// source-row mapping of the other flipped loops.
		/// </summary>
		protected unsafe void Loop270Flip_32Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;

			byte[] maskArr;
			if (m_eTransparencyFlags != MaskType.SMask)
				maskArr = pPDFGraphics.SMaskData;
			else maskArr = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int bWidth = backgroundRect.Width;

			int dimAddress = pBmpRect.X + pBmpRect.Y * backgroundRect.Width;

			ColorType colorType = ColorType.Simple;

			if (pDimValue != -1 || maskArr != null)
				colorType = ColorType.Full;
			else if (fillOpacity != 255 || pPDFGraphics.BlendMode != BlendModeEnum.None)
				colorType = ColorType.Mid;

			// Opacity goes to bits 8-15 so it can be compared with and multiplied by the sampled
			// alpha sum.
			fillOpacity = fillOpacity << 8;

			int[] widthOffsets = new int[width];
			int[] widthOffsetsPlus = new int[width];
			int[] shifts = new int[width];

			int tOffsetX = width - 1 - offsetY;

			for (int i = 0; i < width; i++)
			{
				float temp = tOffsetX-- * yScale;

				widthOffsets[i] = (int)temp * m_iStride;
				widthOffsetsPlus[i] = widthOffsets[i] + m_iStride;
				shifts[i] = (byte)((temp - (int)temp) * 16);
			}

			// Overflowing neighbour rows sit at the front with flipping, so this scan runs
			// forward.
			for (int i = 0; i < width && widthOffsetsPlus[i] >= m_oData.Length; i++)
			{
				widthOffsetsPlus[i] = widthOffsets[i];
				shifts[i] = 0;
			}

			int tOffsetY = 0;
			int value;

			byte[] targetArr = m_oData;

			for (int sctX = height - 1; sctX >= 0; sctX--)
			{
				dimAddress = (pBmpRect.Y + sctX) * bWidth + pBmpRect.X;

				int* pOffset = (int*)((byte*)bmpData.Scan0.ToPointer() + sctX * stride);

				float shift1 = tOffsetY++ * xScale + offsetX;
				int offset1 = (int)shift1;
				int offset2 = offset1 + 1;

				if (offset2 == m_iWidth)
					offset2 = offset1;

				int shift2 = (int)((shift1 - offset1) * 16);
				int shift3 = 16 - shift2;

				offset1 = offset1 << 2;
				offset2 = offset2 << 2;

				for (int bmpX = 0; bmpX < width; bmpX++)
				{
					int fuzzy = shifts[bmpX];
					int fuzzy2 = 16 - fuzzy;

					int iA = shift3 * fuzzy;
					int iB = shift2 * fuzzy2;
					int iC = shift2 * fuzzy;
					int iD = shift3 * fuzzy2;

					int scanMem1 = widthOffsets[bmpX];
					int scanMem2 = widthOffsetsPlus[bmpX];

					int mem1 = scanMem1 + offset1;
					int mem2 = scanMem2 + offset1;
					int mem3 = scanMem1 + offset2;
					int mem4 = scanMem2 + offset2;

					int red = (targetArr[mem1] * iD + targetArr[mem2] * iA + targetArr[mem3] * iB + targetArr[mem4] * iC) & 0xff00;
					red = red >> 8;

					int green = (targetArr[mem1 + 1] * iD + targetArr[mem2 + 1] * iA + targetArr[mem3 + 1] * iB + targetArr[mem4 + 1] * iC) & 0xff00;

					int blue = (targetArr[mem1 + 2] * iD + targetArr[mem2 + 2] * iA + targetArr[mem3 + 2] * iB + targetArr[mem4 + 2] * iC) & 0xff00;
					blue = blue << 8;

					if (fillOpacity == 0x00000000) continue;

					// The sampled alpha uses the same weights as the colour channels, on the 0 to
					// 0xff00 scale.
					int alpha = (targetArr[mem1 + 3] * iD + targetArr[mem2 + 3] * iA + targetArr[mem3 + 3] * iB + targetArr[mem4 + 3] * iC) & 0xff00;

					if (fillOpacity == 0xff00)
					{
						value = alpha << 16;
					}
					else
					{
						value = alpha;
						if (value == 0)
							continue;

						// With fill opacity 200 and a fully opaque sample, alpha becomes 200 <<
						// 24; a partial sample is multiplied by the opacity and keeps only the top
						// byte.
						if (value == 0xff00)
							value = fillOpacity << 16;
						else value = value * fillOpacity & unchecked((int)0xff000000);
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// A fully opaque result is stored directly; any other alpha goes
							// through BlendPixel.
							if (value == unchecked((int)0xff000000))
								pOffset[bmpX] = unchecked((int)0xff000000) | blue | green | red;
							else pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], value | blue | green | red, blendMode);
							break;
						case ColorType.Mid:
							pOffset[bmpX] = APDFGraphics.BlendPixel(pOffset[bmpX], value | blue | green | red, blendMode);
							break;
						case ColorType.Full:
							// The mask byte index follows dimAddress, which was recomputed for
							// this destination row.
							int target = APDFGraphics.BlendPixel(pOffset[bmpX], maskArr == null ? (byte)255 : maskArr[dimAddress + bmpX], value | blue | green | red, blendMode, pDimValue);
							pOffset[bmpX] = target;
							break;
					}
				}
			}
		}
		#endregion
	}
}
