/*
 * Resamples a source image held in m_oData (1-bit, 8-bit indexed, 24-bit or 32-bit, m_iWidth by
 * m_iHeight with m_iStride bytes per row) into a 32-bit-per-pixel destination BitmapData using
 * bilinear interpolation. The LoopOther routines map each destination pixel through a six-value
 * affine matrix and leave pixels whose sample falls outside the source untouched. The Loop0
 * routines handle pure scaling and precompute the column samples once per call. Every routine
 * picks one of three write modes up front from fill opacity, blend mode, soft mask and
 * transparency flags: direct store, ProcessColor blend, or blend with a per-pixel mask byte. The
 * 1-bit routines read the coverage table that BuildAliasPalette caches, so it must be built before
 * they run and again after ResetAliasPalette.
 */
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Logger;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	/// <summary>
	/// Normal draw with interpolation
	/// </summary>
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		#region Draw image not loop leap

		/// <summary>
		/// Setting the palette to null is enough to fail the cache test in BuildAliasPalette, so
		/// the next call rebuilds the table whatever alpha and dim it is given.
		/// </summary>
		internal override void ResetAliasPalette()
		{
			m_iAlaisPaletteLastAlpha = -1;
			m_iAlaisPaletteLastDimValue = -2;
			m_oAlaisPalette = null;
		}

		/// <summary>
		/// Builds a 101-entry table that maps 1-bit coverage, from 0 to 1 in steps of 0.01, to a
		/// colour blended between palette entries 0 and 1, after both went through
		/// ProcessColorAlphaGray with the given alpha and dim value. The table is reused while
		/// alpha and dim match the last call. Blending works on each of the four byte lanes of the
		/// packed int separately, so the lane names only label positions and the result keeps
		/// whatever layout ProcessColorAlphaGray returns.
		/// </summary>
		void BuildAliasPalette(int pAlpha, int pDimValue)
		{
			if (m_oAlaisPalette != null && pAlpha == m_iAlaisPaletteLastAlpha && pDimValue == m_iAlaisPaletteLastDimValue)
				return;

			// The table index is coverage * 100, so entries run from 0 (no neighbour bit set) to
			// 100 (all four set).
			const int val = 100;
			int[] aliasPalette = new int[val + 1];

			byte r1, g1, b1, a1, r2, g2, b2, a2;
			int dD, dC, dB, dK;

			// Entry 0 is the exact colour for a clear bit.
			int tempArgb = APDFGraphics.ProcessColorAlphaGray(m_oPaletteEntries[0], pAlpha, pDimValue);
			aliasPalette[0] = tempArgb;

			// Unpacks from the low byte upward, so a1 is the lowest lane and r1 the highest.
			a1 = (byte)tempArgb;
			tempArgb >>= 8;
			b1 = (byte)tempArgb;
			tempArgb >>= 8;
			g1 = (byte)tempArgb;
			tempArgb >>= 8;
			r1 = (byte)tempArgb;

			tempArgb = APDFGraphics.ProcessColorAlphaGray(m_oPaletteEntries[1], pAlpha, pDimValue);
			
			// The top three entries all take the set-bit colour, so coverage of 0.98 or more draws
			// it exactly; the loop below fills only indexes 1 to 97.
			aliasPalette[val] = tempArgb;
			aliasPalette[val - 1] = tempArgb;
			aliasPalette[val - 2] = tempArgb;

			a2 = (byte)tempArgb;
			tempArgb >>= 8;
			b2 = (byte)tempArgb;
			tempArgb >>= 8;
			g2 = (byte)tempArgb;
			tempArgb >>= 8;
			r2 = (byte)tempArgb;

			// Signed per-lane differences, so a lane may fall as well as rise; for example, going
			// from 200 to 50 gives -150.
			dB = b2 - b1;
			dC = g2 - g1;
			dD = r2 - r1;
			dK = a2 - a1;

			for (int i = 1; i < val - 2; i++)
			{
				// Linear step with truncation toward zero; for i = 50 and lane ends 0 and 200 the
				// lane becomes (int)(0 + 200 * 0.5) = 100.
				float temp = (float)i / val;
				int r = (int)(r1 + dD * temp);
				int g = (int)(g1 + dC * temp);
				int b = (int)(b1 + dB * temp);
				int a = (int)(a1 + dK * temp);
				// Repacks in the same lane order as the unpacking. Each lane lies between its two
				// end values, so it stays in 0..255 and never spills into a neighbouring lane.
				aliasPalette[i] = ((r << 8 | g) << 8 | b) << 8 | a;
			}

			// The cache keys are stored only once the table is complete.
			m_oAlaisPalette = aliasPalette;
			m_iAlaisPaletteLastAlpha = pAlpha;
			m_iAlaisPaletteLastDimValue = pDimValue;
		}

		/// <summary>
		/// Draws a 1-bit source through the matrix cm: source column = cmA*dx + cmC*dy + cmE and
		/// source row = cmB*dx + cmD*dy + cmF, with dx = offsetX + column and dy = offsetY + row. A
		/// sample's coverage is the sum of the bilinear weights of its set neighbour bits, looked
		/// up in m_oAlaisPalette, which must already be built.
		/// </summary>
		unsafe protected void LoopOther_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width,
			int height, int pDimValue)
		{
			// PROCESS MODE
			const float vZero = 0;
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// A soft mask is taken from the graphics state only when this image is not flagged as
			// an SMask. A non-null mask forces Full, while any fill opacity below 0xFF, a
			// non-Normal blend or a transparency flag forces Mid.
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex;
			ColorType tempType = ColorType.Simple;
			if (tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				tempType = ColorType.Mid;

			// TEMP VARIABLES
			float x, y, pixStart, yDy, yBy, temper_x, temper_y, weightX, weightX0, weightY, weightY0;
			int colorY, colorY_2, temper_xMask, temper_x1Mask, temper_x1, temper_y1;
			int* bmpScanX;
			byte[] tempData = m_oData;

			// cmA and cmB carry the destination column into source column and row, cmC and cmD do
			// the same for the destination row, and cmE and cmF translate.
			float cmA = cm[0];
			float cmB = cm[1];
			float cmC = cm[2];
			float cmD = cm[3];
			float cmE = cm[4];
			float cmF = cm[5];

			// LOOP ALL PIXELS
			for (int x_rcache = height - 1; x_rcache >= 0; x_rcache--)
			{
				// Index of this row's first pixel in the mask array, whose rows are the background
				// rectangle's width long.
				bmpRectIndex = (pBmpRect.Y + x_rcache) * backingWidth + pBmpRect.X;
				// Destination row start; the int* cast treats each destination pixel as 4 bytes.
				// Rows are visited bottom up, and each row is independent of the others.
				bmpScanX = (int*)((byte*)bmpData.Scan0 + x_rcache * stride);
				x = offsetY + x_rcache;
				y = offsetX - 1;
				// The row terms of the matrix are constant along a row, so only cmA*y and cmB*y
				// change per pixel.
				yDy = x * cmC + cmE;
				yBy = x * cmD + cmF;
				for (int xx = 0; xx < width; xx++)
				{
					y = y + 1;
					temper_x = (cmA * y + yDy);
					colorY_2 = (int)temper_x;
					temper_y = (cmB * y + yBy);
					colorY = (int)temper_y;

					// The test uses the unrounded coordinates, and because they are then
					// non-negative the int casts above equal floor; for example, 3.7 gives column
					// 3 with its right neighbour at 4.
					if (temper_x >= 0 && temper_y >= 0 && temper_x < m_iWidth && temper_y < m_iHeight)
					{
						// At the last row or column the neighbour is clamped to the sample itself,
						// which keeps the neighbour index inside the image; its weight is still
						// applied, to the same pixel.
						temper_y1 = colorY + 1;
						if (temper_y1 == m_iHeight)
							temper_y1 = colorY;

						temper_x1 = colorY_2 + 1;
						if (temper_x1 == m_iWidth)
							temper_x1 = colorY_2;
            
						// The fractional parts are the weights; for example, temper_y = 5.25 gives
						// weightY 0.25 toward the lower row and weightY0 0.75 toward the upper
						// row.
						weightY = temper_y - colorY;
						weightY0 = 1 - weightY;
            
						weightX = temper_x - colorY_2;
						weightX0 = 1 - weightX;
            
						colorY *= m_iStride;
						temper_y1 *= m_iStride;
            
						// Bits are packed most significant first, since ~x & 7 equals 7 - x % 8.
						// Column 10 gives mask 1 << 5 = 0x20 in byte 10 >> 3 = 1.
						temper_xMask = 1 << (~colorY_2 & 0x7);
						temper_x1Mask = 1 << (~temper_x1 & 0x7);

						colorY_2 >>= 3;
						temper_x1 >>= 3;

						// Each set bit adds its neighbour's weight. With weightX 0.25, weightY 0.5
						// and only the upper-left bit set, pixStart = 0.75 * 0.5 = 0.375 and the
						// table index is 37.
						pixStart = ((tempData[colorY + colorY_2] & temper_xMask) == 0 ? vZero : weightX0 * weightY0) +
									((tempData[temper_y1 + colorY_2] & temper_xMask) == 0 ? vZero : weightX0 * weightY) +
									((tempData[colorY + temper_x1] & temper_x1Mask) == 0 ? vZero : weightX * weightY0) +
									((tempData[temper_y1 + temper_x1] & temper_x1Mask) == 0 ? vZero : weightX * weightY);

						switch (tempType)
						{
							case ColorType.Simple:
								// Simple replaces the destination pixel with the table colour.
								bmpScanX[xx] = m_oAlaisPalette[(int)(pixStart * 100)];
								break;
							case ColorType.Mid:
								// Mid blends the table colour over the existing pixel with the
								// current blend mode.
								bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], m_oAlaisPalette[(int)(pixStart * 100)], blendMode);
								break;
							case ColorType.Full:
								// Here Full is chosen only when tempMask is non-null, so the mask
								// byte always comes from it. The dim argument is -1, while the
								// table entries were already produced by ProcessColorAlphaGray
								// with a dim value.
								bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], tempMask != null ? tempMask[bmpRectIndex + xx] : (byte)0xFF,
															m_oAlaisPalette[(int)(pixStart * 100)], blendMode, -1);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws an 8-bit indexed source through cm with the same mapping, edge clamping and
		/// outside-source skipping as the 1-bit routine. The four neighbours are translated through
		/// the BuildTempPalette table and then blended lane by lane with integer weights in
		/// sixteenths.
		/// </summary>
		unsafe protected void LoopOther_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width,
			int height, int pDimValue)
		{
			// PROCESS MODE
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex;
			ColorType tempType = ColorType.Simple;
			if (tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				tempType = ColorType.Mid;

			// BUILD TEMP PALETTE
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);

			// TEMP VARIABLES
			float yDy, yBy;

			float temper_x, temper_y, x, y;
			int pixStart, pixEnd;
			int colorY, colorY_2;
			int* bmpScanX;
			byte[] tempData = m_oData;

			float cmA = cm[0];
			float cmB = cm[1];
			float cmC = cm[2];
			float cmD = cm[3];
			float cmE = cm[4];
			float cmF = cm[5];

			int pix;

			int temper_y1;
			int colorA, colorB, colorC, colorD, xWeight, yWeight, xWeight0, yWeight0;
			int temper_x1;
			int fore0, fore1, fore2;
			int tempArgb;
			// LOOP ALL PIXELS
			for (int x_rcache = height - 1; x_rcache >= 0; x_rcache--)
			{
				bmpRectIndex = (pBmpRect.Y + x_rcache) * backingWidth + pBmpRect.X;
				bmpScanX = (int*)((byte*)bmpData.Scan0 + x_rcache * stride);
				x = offsetY + x_rcache;
				y = offsetX - 1;
				yDy = x * cmC + cmE;
				yBy = x * cmD + cmF;

				for (int xx = 0; xx < width; xx++)
				{
					y = y + 1;
					temper_x = (cmA * y + yDy);
					colorY_2 = (int)temper_x;
					temper_y = (cmB * y + yBy);
					colorY = (int)temper_y;
					// Samples outside the source leave the destination pixel unchanged.
					if (temper_x >= 0 && temper_y >= 0 && temper_x < m_iWidth && temper_y < m_iHeight)
					{
						temper_y1 = colorY + 1;
						if (temper_y1 == m_iHeight)
							temper_y1 = colorY;

						temper_x1 = colorY_2 + 1;
						if (temper_x1 == m_iWidth)
							temper_x1 = colorY_2;

						// Weights are quantised to sixteenths, so a fraction of 0.3 becomes
						// (int)4.8 = 4, and the four products always sum to 256. xWeight comes
						// from the row fraction and yWeight from the column fraction.
						xWeight = (int)((temper_y - colorY) * 16);
						xWeight0 = 16 - xWeight;
						yWeight = (int)((temper_x - colorY_2) * 16);
						yWeight0 = 16 - yWeight;
						// fore0 weights the upper-left colour A, fore1 the lower-left B and fore2
						// the upper-right D. After the next line, xWeight holds the lower-right
						// weight for C.
						fore0 = yWeight0 * xWeight0;
						fore1 = yWeight0 * xWeight;
						fore2 = yWeight * xWeight0;
						xWeight *= yWeight;
						colorY *= m_iStride;
						temper_y1 *= m_iStride;

						// Neighbours are read as raw index bytes and translated through the
						// palette before blending.
						colorA = tempPalette[tempData[colorY + colorY_2]];
						colorD = tempPalette[tempData[colorY + temper_x1]];
						colorB = tempPalette[tempData[temper_y1 + colorY_2]];
						colorC = tempPalette[tempData[temper_y1 + temper_x1]];
						
						// Each lane is blended in place. A lane value of at most 255 times weights
						// summing to 256 fits below the next lane up, so masking and shifting by 8
						// divides by 256. Four neighbours with low byte 0x80 give 0x8000, and
						// (0x8000 & 0xFF00) >> 8 = 0x80.
						pix = ((((colorA & 0xFF) * fore0 + (colorB & 0xFF) * fore1 +
											(colorD & 0xFF) * fore2 + (colorC & 0xFF) * xWeight) & 0xFF00) >> 8);
						pixStart = ((((colorA & 0xFF00) * fore0 + (colorB & 0xFF00) * fore1 +
											(colorD & 0xFF00) * fore2 + (colorC & 0xFF00) * xWeight) & 0xFF0000) >> 8);
						// The third lane can reach 0xFF0000 * 256, which sets the sign bit.
						// Shifting first and masking afterwards removes the copied sign bits.
						pixEnd = (((colorA & 0xFF0000) * fore0 + (colorB & 0xFF0000) * fore1 +
											(colorD & 0xFF0000) * fore2 + (colorC & 0xFF0000) * xWeight) >> 8) & 0xFF0000;

						switch (tempType)
						{
							case ColorType.Simple:
								// Simple forces the top lane to 0xFF whatever the palette's top
								// lane holds.
								bmpScanX[xx] = unchecked((int)0xFF000000) | pixStart | pixEnd | pix;
								break;
							case ColorType.Mid:
								// Mid and Full also blend the top lane. Shifting it down 8 first
								// lets its weighted sum land back in the top lane, and the final
								// mask keeps only that lane.
								tempArgb = ((colorA >> 8 & 0xFF0000) * fore0 + (colorB >> 8 & 0xFF0000) * fore1 +
											(colorD >> 8 & 0xFF0000) * fore2 + (colorC >> 8 & 0xFF0000) * xWeight) & unchecked((int)0xFF000000);
								bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], tempArgb | pixStart | pixEnd | pix, blendMode);
								break;
							case ColorType.Full:
								tempArgb = ((colorA >> 8 & 0xFF0000) * fore0 + (colorB >> 8 & 0xFF0000) * fore1 +
											(colorD >> 8 & 0xFF0000) * fore2 + (colorC >> 8 & 0xFF0000) * xWeight) & unchecked((int)0xFF000000);
								// Full is reached here only with a non-null mask, so the mask byte
								// is always read from tempMask.
								bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], tempMask != null ? tempMask[bmpRectIndex + xx] : (byte)0xFF, tempArgb | pixStart | pixEnd | pix, blendMode, -1);
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Draws a 3-bytes-per-pixel source through cm with the same mapping and clamping as the
		/// other transform loops. Each of the three bytes is blended with weights in sixteenths
		/// into the low three lanes of the destination colour. A dim value other than -1 also
		/// selects Full and is passed on to ProcessColor.
		/// </summary>
		unsafe protected void LoopOther_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width,
			int height, int pDimValue)
		{
			// PROCESS MODE
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex = 0;
			ColorType tempType = ColorType.Simple;
			if (pDimValue != -1 || tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				tempType = ColorType.Mid;

			// Fill opacity moves to the top lane so it can be ORed into the blended colour for Mid
			// and Full; for example, 0x80 becomes 0x80000000.
			fillOpacity <<= 24;

			// TEMP VARIABLES
			float x, y, yDy, yBy;

			float temper_x, temper_y;
			int pixStart, pixEnd;
			int colorY, colorY_2;
			int* bmpScanX;
			byte[] tempData = m_oData;

			float cmA = cm[0];
			float cmB = cm[1];
			float cmC = cm[2];
			float cmD = cm[3];
			float cmE = cm[4];
			float cmF = cm[5];

			int pix;

			int temper_y1;
			int colorY_3, temper_x1, temper_x1_3, cY2, cY3, wX1, wY1, wX2, wY2;
			int fore0, fore1, fore2, fore3;

			// LOOP ALL PIXELS
			for (int x_rcache = height - 1; x_rcache >= 0; x_rcache--)
			{
				bmpRectIndex = (pBmpRect.Y + x_rcache) * backingWidth + pBmpRect.X;
				bmpScanX = (int*)((byte*)bmpData.Scan0 + x_rcache * stride);
				x = offsetY + x_rcache;
				y = offsetX - 1;
				yDy = x * cmC + cmE;
				yBy = x * cmD + cmF;
				for (int xx = 0; xx < width; xx++)
				{
					y = y + 1;
					temper_x = (cmA * y + yDy);
					colorY_2 = (int)temper_x;
					temper_y = (cmB * y + yBy);
					colorY = (int)temper_y;
					if (temper_x >= 0 && temper_y >= 0 && temper_x < m_iWidth && temper_y < m_iHeight)
					{
						temper_y1 = colorY + 1;
						if (temper_y1 == m_iHeight)
							temper_y1 = colorY;
            
						temper_x1 = colorY_2 + 1;
						if (temper_x1 == m_iWidth)
							temper_x1 = colorY_2;
            
						// wY1 is the column fraction and wX1 the row fraction, both in sixteenths.
						// fore0 to fore3 weight upper-left, lower-left, upper-right and
						// lower-right, and they sum to 256.
						wY1 = (int)((temper_x - colorY_2) * 16);
						wX1 = (int)((temper_y - colorY) * 16);
						wY2 = 16 - wY1;
						wX2 = 16 - wX1;
            
						fore0 = wX2 * wY2;
						fore1 = wX1 * wY2;
						fore2 = wX2 * wY1;
						fore3 = wX1 * wY1;
						
            
						colorY *= m_iStride;
						temper_y1 *= m_iStride;

						// Column indexes become byte offsets within the row at three bytes per
						// pixel; the edge clamp above was done in pixel units before this step.
						colorY_2 *= 3;
						temper_x1 *= 3;
            
						// Source byte 0 goes to the lowest lane, byte 1 stays in the second lane
						// through the 0xFF00 mask, and * 256 moves byte 2 to the third lane.
						// Because & binds looser than +, each mask applies to the whole weighted
						// sum.
						pix = (((tempData[colorY + colorY_2] * fore0 + tempData[temper_y1 + colorY_2] * fore1 + tempData[colorY + temper_x1] * fore2 +
									tempData[temper_y1 + temper_x1] * fore3) & 0xFF00) >> 8);
						pixStart = (tempData[colorY + colorY_2 + 1] * fore0 + tempData[temper_y1 + colorY_2 + 1] * fore1 +
									tempData[colorY + temper_x1 + 1] * fore2 + tempData[temper_y1 + temper_x1 + 1] * fore3) & 0xFF00;
						pixEnd = (tempData[cY2 = colorY + colorY_2 + 2] * fore0 + tempData[cY3 = temper_y1 + colorY_2 + 2] * fore1 +
									tempData[colorY_3 = colorY + temper_x1 + 2] * fore2 + tempData[temper_x1_3 = temper_y1 + temper_x1 + 2] * fore3 & 0xFF00) * 256;

						switch (tempType)
						{
							case ColorType.Simple:
								// Simple writes an opaque colour, since this source format has no
								// alpha byte.
								bmpScanX[xx] = unchecked((int)0xFF000000) | pix | pixStart | pixEnd;
								break;
							case ColorType.Mid:
								bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], fillOpacity | pix | pixStart | pixEnd, blendMode);
								break;
							case ColorType.Full:
								// Full can be chosen by the dim value alone with a null tempMask,
								// and then 0xFF is passed as the mask byte.
								bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], tempMask != null ? tempMask[bmpRectIndex + xx] : (byte)0xFF, fillOpacity | pix | pixStart | pixEnd,
															blendMode, pDimValue);
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Draws a 4-bytes-per-pixel source through cm. The first three bytes are interpolated into
		/// colour lanes, and byte 3 is interpolated as alpha and combined with the fill opacity.
		/// Mid is selected by fill opacity or blend mode alone.
		/// </summary>
		unsafe protected void LoopOther_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width,
			int height, int pDimValue)
		{
			// PROCESS MODE
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex;
			ColorType tempType = ColorType.Simple;
			if (pDimValue != -1 || tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal)
				tempType = ColorType.Mid;

			// Opacity is held in the second lane (0..0xFF00) to match the scale of the
			// interpolated alpha sum it is multiplied with below.
			fillOpacity <<= 8;

			// TEMP VARIABLES
			float x, y, yDy, yBy;
			float temper_x, temper_y;
			int pixStart, pixEnd, pixMask;
			int colorY, colorY_2;
			int* bmpScanX;
			byte[] tempData = m_oData;

			float cmA = cm[0];
			float cmB = cm[1];
			float cmC = cm[2];
			float cmD = cm[3];
			float cmE = cm[4];
			float cmF = cm[5];

			int pix;

			int temper_y1;
			int colorY_4, temper_x1, temper_x1_4, cY3, cY4, wX1, wY1, wX2, wY2;

			// LOOP ALL PIXELS
			for (int x_rcache = height - 1; x_rcache >= 0; x_rcache--)
			{
				bmpRectIndex = (pBmpRect.Y + x_rcache) * backingWidth + pBmpRect.X;
				bmpScanX = (int*)((byte*)bmpData.Scan0 + x_rcache * stride);
				x = offsetY + x_rcache;
				y = offsetX - 1;
				yDy = x * cmC + cmE;
				yBy = x * cmD + cmF;
				for (int xx = 0; xx < width; xx++)
				{
					y = y + 1;
					temper_x = (cmA * y + yDy);
					colorY_2 = (int)temper_x;
					temper_y = (cmB * y + yBy);
					colorY = (int)temper_y;
					if (temper_x >= 0 && temper_y >= 0 && temper_x < m_iWidth && temper_y < m_iHeight)
					{
						temper_y1 = colorY + 1;
						if (temper_y1 == m_iHeight)
							temper_y1 = colorY;
            
						temper_x1 = colorY_2 + 1;
						if (temper_x1 == m_iWidth)
							temper_x1 = colorY_2;

						wY1 = (int)((temper_x - colorY_2) * 16);
						wY2 = 16 - wY1;
						wX1 = (int)((temper_y - colorY) * 16);
						wX2 = 16 - wX1;
            
						colorY *= m_iStride;
						temper_y1 *= m_iStride;

						// Four bytes per pixel; byte 3, read below, is the alpha.
						colorY_2 *= 4;
						temper_x1 *= 4;

						pix = (tempData[colorY + colorY_2] * wX2 * wY2 + tempData[temper_y1 + colorY_2] * wX1 * wY2 + tempData[colorY + temper_x1] * wY1 * wX2
										+ tempData[temper_y1 + temper_x1] * wY1 * wX1 & 0xFF00) >> 8;
						pixStart = (tempData[cY3 = colorY + colorY_2 + 1] * wX2 * wY2 + tempData[cY4 = temper_y1 + colorY_2 + 1] * wX1 * wY2 +
										tempData[colorY + temper_x1 + 1] * wY1 * wX2 + tempData[temper_y1 + temper_x1 + 1] * wY1 * wX1 & 0xFF00);
						pixEnd = (tempData[colorY_4 = colorY + colorY_2 + 2] * wX2 * wY2 + tempData[temper_x1_4 = temper_y1 + colorY_2 + 2] * wX1 * wY2 +
										tempData[colorY + temper_x1 + 2] * wY1 * wX2 + tempData[temper_y1 + temper_x1 + 2] * wY1 * wX1 & 0xFF00) * 256;
            
            
						// Nothing is written when fill opacity is zero. With full opacity, the
						// interpolated alpha goes straight to the top lane, and a zero alpha still
						// reaches the switch.
						if (fillOpacity != 0)
						{
							//WHEN ALPHA IS ZERO THERE IS NO POINT TO GO ON
							if (fillOpacity != 0xFF00)
							{
								// Interpolated alpha times 256, kept in the second lane. A result
								// of zero means the alpha falls below 1 after dividing by 256, so
								// the pixel is skipped.
								pixMask = tempData[colorY + colorY_2 + 3] * wX2 * wY2 + tempData[temper_y1 + colorY_2 + 3] * wX1 * wY2 +
												tempData[colorY + temper_x1 + 3] * wY1 * wX2 + tempData[temper_y1 + temper_x1 + 3] * wY1 * wX1 & 0xFF00;
								if (pixMask == 0)
									continue;
								// A fully opaque sample takes the fill opacity unchanged into the
								// top lane. Otherwise (alpha << 8) * (opacity << 8) puts alpha *
								// opacity / 256 in the top lane; for example, 0x80 and 0x80 give
								// 0x40000000, so 0x40.
								if (pixMask == 0xFF00)
									pixMask = fillOpacity << 16;
								else
									pixMask = pixMask * fillOpacity & unchecked((int)0xFF000000);
							}
							else
								pixMask = (tempData[colorY + colorY_2 + 3] * wX2 * wY2 + tempData[temper_y1 + colorY_2 + 3] * wX1 * wY2 +
												tempData[colorY + temper_x1 + 3] * wY1 * wX2 + tempData[temper_y1 + temper_x1 + 3] * wY1 * wX1 & 0xFF00) << 16;

							switch (tempType)
							{
								case ColorType.Simple:
									// Simple stores directly only when the combined alpha is
									// exactly 0xFF; any lower alpha is blended over the
									// destination instead.
									if (pixMask == unchecked((int)0xFF000000))
										bmpScanX[xx] = unchecked ((int)0xFF000000) | pixStart | pixEnd | pix;
									else
										bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], pixMask | pixStart | pixEnd | pix, blendMode);
									break;
								case ColorType.Mid:
									bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], pixMask | pixStart | pixEnd | pix, blendMode);
									break;
								case ColorType.Full:
									// Full can also come from the dim value alone, in which case
									// tempMask is null and 0xFF is passed as the mask byte.
									bmpScanX[xx] = APDFGraphics.ProcessColor(bmpScanX[xx], tempMask != null ? tempMask[bmpRectIndex + xx] : (byte)0xFF, pixMask | pixStart | pixEnd | pix,
																blendMode, pDimValue);
									break;
							}
						}
					}
				}
			}
		}
		#endregion

		#region Scale image

		/// <summary>
		/// Scales a 1-bit source without rotation. Destination column c samples source column
		/// (offsetX + c) * xScale and row r samples source row offsetY + r * yScale, so offsetX
		/// counts destination columns while offsetY is added in source rows. Coverage and table
		/// lookup work as in LoopOther_1Bit_BiL, and m_oAlaisPalette must already be built. There
		/// is no inside-source test, so every sampled left column and upper row must lie within the
		/// image.
		/// </summary>
		unsafe protected void Loop0_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, int pDimValue,
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// PROCESS MODE
			const float vZero = 0;
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex;
			ColorType tempType = ColorType.Simple;
			if (tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				tempType = ColorType.Mid;

			// Left and right source columns and the right column's weight, computed once and
			// shared by every row.
			int[] x000Left = new int[width];
			int[] x000Right = new int[width];
			float[] x000 = new float[width];
			int i = offsetX;
			float temper;

			for (int j = 0; j < width; j++)
			{
				// For example, with offsetX 0 and xScale 0.5, column 3 samples 1.5, which gives
				// left 1, right 2 and weight 0.5.
				temper = i++ * xScale;
				x000Left[j] = (int)temper;
				x000Right[j] = x000Left[j] + 1;
				x000[j] = temper - x000Left[j];
			}
			// Walks back from the last column while the right neighbour lies past the image,
			// clamping it to the left column with zero weight. It stops at the first in-range
			// column, which relies on source columns never decreasing along the row.
			for (i = width - 1; i > -1 && x000Right[i] >= m_iWidth; i--)
			{
				x000Right[i] = x000Left[i];
				x000[i] = 0;
			}

			float temperaryX0, temperaryX1, pixStart;
			float wY0, wY1, temp;
			int xLeft, xRight, xLeftIndexMask, xRightIndexMask;
			int pixel, pixelD2;
			int* bmpScanX;
			// CONST
			const float vAllOnes = 1;
			// USEFUL VARIABLES
			byte[] tempData = m_oData;

			for (int j = height - 1; j >= 0; j--)
			{
				bmpRectIndex = (pBmpRect.Y + j) * backingWidth + pBmpRect.X;
				bmpScanX = (int*)((byte*)bmpData.Scan0 + j * stride);
				// Row sample and its lower neighbour, clamped at the bottom edge; wY1 weights the
				// lower row.
				temp = offsetY + j * yScale;
				pixelD2 = (int)temp;
				pixel = pixelD2 + 1;
				if (pixel == m_iHeight)
					pixel = pixelD2;

				wY1 = temp - pixelD2;
				wY0 = vAllOnes - wY1;
				// Rows become byte offsets once here, so the inner loop only adds each column's
				// byte index.
				pixelD2 *= m_iStride;
				pixel *= m_iStride;

				for (int x = 0; x < width; x++)
				{
					temperaryX0 = x000[x];
					temperaryX1 = vAllOnes - temperaryX0;
					xLeft = x000Left[x];
					xRight = x000Right[x];

					// Same most-significant-first bit masks as the transform loop, taken before
					// the columns become byte indexes.
					xLeftIndexMask = 1 << (~xLeft & 0x7);
					xRightIndexMask = 1 << (~xRight & 0x7);

					xLeft >>= 3;
					xRight >>= 3;

					// temperaryX1 weights the left column and temperaryX0 the right; a clamped
					// column has right weight 0 and adds nothing from that side.
					pixStart = ((tempData[pixelD2 + xLeft] & xLeftIndexMask) == 0 ? vZero : temperaryX1 * wY0) +
								((tempData[pixel + xLeft] & xLeftIndexMask) == 0 ? vZero : temperaryX1 * wY1) +
								((tempData[pixelD2 + xRight] & xRightIndexMask) == 0 ? vZero : temperaryX0 * wY0) +
								((tempData[pixel + xRight] & xRightIndexMask) == 0 ? vZero : temperaryX0 * wY1);

					switch (tempType)
					{
						case ColorType.Simple:
							bmpScanX[x] = m_oAlaisPalette[(int)(pixStart * 100)];
							break;
						case ColorType.Mid:
							bmpScanX[x] = APDFGraphics.ProcessColor(bmpScanX[x], m_oAlaisPalette[(int)(pixStart * 100)], blendMode);
							break;
						case ColorType.Full:
							// Full is chosen only with a non-null tempMask here, so the mask byte
							// always comes from it.
							bmpScanX[x] = APDFGraphics.ProcessColor(bmpScanX[x], tempMask != null ? tempMask[bmpRectIndex + x] : (byte)0xFF,
															m_oAlaisPalette[(int)(pixStart * 100)], blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Scales an 8-bit indexed source with the same column precomputation and row mapping as
		/// Loop0_1Bit_BiL. Neighbours are translated through BuildTempPalette and blended lane by
		/// lane with weights in sixteenths, as in LoopOther_8Bit_BiL.
		/// </summary>
		unsafe protected void Loop0_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, int pDimValue,
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// PROCESS MODE
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex;
			ColorType tempType = ColorType.Simple;
			if (tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				tempType = ColorType.Mid;

			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);

			int[] x000Left = new int[width];
			int[] x000Right = new int[width];
			int[] x000 = new int[width];
			int i = offsetX;
			float temper;

			for (int j = 0; j < width; j++)
			{
				temper = i++ * xScale;
				x000Left[j] = (int)temper;
				x000Right[j] = x000Left[j] + 1;
				// Column weight in sixteenths, 0 to 15 because the fraction is below 1; for
				// example, 1.75 gives 12.
				x000[j] = (byte)((temper - (int)temper) * 16);
			}
			// Same right-edge clamp as the 1-bit version; a zero weight gives the left neighbour
			// the column's whole share.
			for (i = width - 1; i > -1 && x000Right[i] >= m_iWidth; i--)
			{
				x000Right[i] = x000Left[i];
				x000[i] = 0;
			}

			int x0, x1, x00, x10, x01, x11;
			int temperary1, temperary1WeightsY, temperary1WeightsYD5;
			int temperaryD5_1, temperaryWeightsYD5_1;
			int pixel, pixelD2, xLeft, xRight;
			int* bmpScanX;
			int fore0, fore1, fore2, fore3;
			int pix00, tempArgb;

			byte[] tempData = m_oData;
			for (int j = height - 1; j >= 0; j--)
			{
				bmpRectIndex = (pBmpRect.Y + j) * backingWidth + pBmpRect.X;
				bmpScanX = (int*)((byte*)bmpData.Scan0 + j * stride);
				float sourceY = offsetY + j * yScale;
				pixelD2 = (int)sourceY;
				pixel = pixelD2 + 1;
				if (pixel == m_iHeight)
					pixel = pixelD2;

				// Row weight in sixteenths toward the lower row; temperaryWeightsYD5_1 is the
				// upper row's share.
				temperaryD5_1 = (int)((sourceY - pixelD2) * 16);
				temperaryWeightsYD5_1 = 16 - temperaryD5_1;
				
				pixelD2 *= m_iStride;
				pixel *= m_iStride;
				for (int x = 0; x < width; x++)
				{
					temperary1 = x000[x];
					temperary1WeightsYD5 = temperary1 * temperaryD5_1;
					temperary1WeightsY = temperary1 * temperaryWeightsYD5_1;
					int inverseWeightX = 16 - temperary1;
					xLeft = x000Left[x];
					xRight = x000Right[x];

					x00 = tempPalette[tempData[pixelD2 + xLeft]];
					x01 = tempPalette[tempData[pixelD2 + xRight]];
					x10 = tempPalette[tempData[pixel + xLeft]];
					x11 = tempPalette[tempData[pixel + xRight]];
					// fore0 to fore3 weight upper-left x00, lower-left x10, upper-right x01 and
					// lower-right x11, and they sum to 256.
					fore0 = inverseWeightX * temperaryWeightsYD5_1;
					fore1 = inverseWeightX * temperaryD5_1;
					fore2 = temperary1WeightsY;
					fore3 = temperary1WeightsYD5;

					// x0 holds the two low lanes and x1 the third, each divided by 256 with the
					// same shift-and-mask steps as LoopOther_8Bit_BiL.
					x0 = ((pix00 = ((((x00 & 0xFF) * fore0 + (x10 & 0xFF) * fore1 + (x01 & 0xFF) * fore2 + (x11 & 0xFF) * fore3) & 0xFF00) >> 8)) |
									((((x00 & 0xFF00) * fore0 + (x10 & 0xFF00) * fore1 + (x01 & 0xFF00) * fore2 + (x11 & 0xFF00) * fore3) & 0xFF0000) >> 8));

					x1 = (((x00 & 0xFF0000) * fore0 + (x10 & 0xFF0000) * fore1 + (x01 & 0xFF0000) * fore2 + (x11 & 0xFF0000) * fore3) >> 8) & 0xFF0000;
					
						
					switch (tempType)
					{
						case ColorType.Simple:
							// Simple makes the result opaque and ignores the palette's top lane.
							bmpScanX[x] = unchecked((int)0xFF000000) | x1 | x0;
							break;
						case ColorType.Mid:
							// The top lane is blended only for the two modes that pass the colour
							// to ProcessColor.
							tempArgb = ((x00 >> 8 & 0xFF0000) * fore0 + (x10 >> 8 & 0xFF0000) * fore1 + (x01 >> 8 & 0xFF0000) * fore2 + (x11 >> 8 & 0xFF0000) * fore3) & unchecked((int)0xFF000000);
							bmpScanX[x] = APDFGraphics.ProcessColor(bmpScanX[x], tempArgb | x1 | x0, blendMode);
							break;
						case ColorType.Full:
							tempArgb = ((x00 >> 8 & 0xFF0000) * fore0 + (x10 >> 8 & 0xFF0000) * fore1 + (x01 >> 8 & 0xFF0000) * fore2 + (x11 >> 8 & 0xFF0000) * fore3) & unchecked((int)0xFF000000);

							bmpScanX[x] = APDFGraphics.ProcessColor(bmpScanX[x], tempMask != null ? tempMask[bmpRectIndex + x] : (byte)0xFF, tempArgb | x1 | x0, blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Scales a 3-bytes-per-pixel source with the same mapping as the other Loop0 routines,
		/// blending each byte with weights in sixteenths into the low three lanes. As in
		/// LoopOther_24Bit_BiL, a dim value other than -1 selects Full, and the fill opacity
		/// supplies the top lane for Mid and Full.
		/// </summary>
		unsafe protected void Loop0_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
			BitmapData bmpData, int stride, int pDimValue,
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			// PROCESS MODE
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] tempMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backingWidth = pPDFGraphics.BackgroundRectangle.Width;
			int bmpRectIndex;
			ColorType tempType = ColorType.Simple;
			if (pDimValue != -1 || tempMask != null)
				tempType = ColorType.Full;
			else if (fillOpacity != 0xFF || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				tempType = ColorType.Mid;

			fillOpacity <<= 24;

			int[] x000Left = new int[width];
			int[] x000Right = new int[width];
			int[] x000 = new int[width];
			int i = offsetX;
			float temper;

			for (int j = 0; j < width; j++)
			{
				temper = i++ * xScale;
				// Columns are stored as byte offsets (pixel * 3), so the right neighbour lies 3
				// bytes on and the edge test compares against m_iWidth * 3.
				x000Left[j] = (int)temper * 3;
				x000Right[j] = x000Left[j] + 3;
				x000[j] = (byte)((temper - (int)temper) * 16);
			}
			for (i = width - 1; i > -1 && x000Right[i] >= m_iWidth * 3; i--)
			{
				x000Right[i] = x000Left[i];
				x000[i] = 0;
			}

			int x0, x1, x00, x10, x01, x11;
			int temperary1, temperary1WeightsY, temperary1WeightsYD5,
				temperary0WeightsY, temperary0WeightsYD5,
				temperaryD5_1, temperaryWeightsYD5_1;
			int pixel, pixelD2, xLeft, xRight;
			int* bmpScanX;

			byte[] tempData = m_oData;
			for (int j = height - 1; j >= 0; j--)
			{
				bmpRectIndex = (pBmpRect.Y + j) * backingWidth + pBmpRect.X;
				bmpScanX = (int*)((byte*)bmpData.Scan0 + j * stride);
				float sourceY = offsetY + j * yScale;
				pixelD2 = (int)sourceY;
				pixel = pixelD2 + 1;
				if (pixel == m_iHeight)
					pixel = pixelD2;

				// Row weights in sixteenths, with temperaryD5_1 toward the lower row.
				temperaryD5_1 = (int)((sourceY - pixelD2) * 16);
				temperaryWeightsYD5_1 = 16 - temperaryD5_1;
				
				pixelD2 *= m_iStride;
				pixel *= m_iStride;
				for (int x = 0; x < width; x++)
				{
					temperary1 = x000[x];
					temperary1WeightsYD5 = temperary1 * temperaryD5_1;
					temperary1WeightsY = temperary1 * temperaryWeightsYD5_1;
					int inverseWeightX = 16 - temperary1;
					// temperary0 values weight the left column and temperary1 values the right,
					// and the YD5 ones the lower row; all four sum to 256.
					temperary0WeightsYD5 = inverseWeightX * temperaryD5_1;
					temperary0WeightsY = inverseWeightX * temperaryWeightsYD5_1;
					xLeft = x000Left[x];
					xRight = x000Right[x];

					// Byte 0 lands in the lowest lane, byte 1 stays in the second lane via the
					// 0xFF00 mask, and * 256 moves byte 2 to the third lane.
					x0 = (((x00 = tempData[pixelD2 + xLeft]) * temperary0WeightsY + (x10 = tempData[pixel + xLeft]) * temperary0WeightsYD5 +
						(x01 = tempData[pixelD2 + xRight]) * temperary1WeightsY + (x11 = tempData[pixel + xRight]) * temperary1WeightsYD5) & 0xFF00) >> 8;

					x1 = tempData[pixelD2 + xLeft + 1] * temperary0WeightsY + tempData[pixel + xLeft + 1] * temperary0WeightsYD5 +
						tempData[pixelD2 + xRight + 1] * temperary1WeightsY + tempData[pixel + xRight + 1] * temperary1WeightsYD5 & 0xFF00;

					int pix = (tempData[pixelD2 + xLeft + 2] * temperary0WeightsY + tempData[pixel + xLeft + 2] * temperary0WeightsYD5 +
						tempData[pixelD2 + xRight + 2] * temperary1WeightsY + tempData[pixel + xRight + 2] * temperary1WeightsYD5 & 0xFF00) * 256;

					switch (tempType)
					{
						case ColorType.Simple:
							// Simple writes opaque, while Mid and Full OR in the fill opacity as
							// the top lane.
							bmpScanX[x] = unchecked ((int)0xFF000000) | pix | x1 | x0;
							break;
						case ColorType.Mid:
							bmpScanX[x] = APDFGraphics.ProcessColor(bmpScanX[x], fillOpacity | pix | x1 | x0, blendMode);
							break;
						case ColorType.Full:
							// With a null tempMask, Full still runs when the dim value is set, and
							// then 0xFF is used as the mask byte.
							bmpScanX[x] = APDFGraphics.ProcessColor(bmpScanX[x], tempMask != null ? tempMask[bmpRectIndex + x] : (byte)0xFF,
														fillOpacity | pix | x1 | x0, blendMode, pDimValue);
							break;
					}
				}
			}
		}
		#endregion
	}
}
