/*
 * Bilinear resampling loops that copy a source image from m_oData into a locked 32-bit ARGB
 * destination bitmap, for 1-, 8-, 24- and 32-bit source layouts. The Loop90Flip methods take the
 * source row from the destination column and the source column from the destination row, while the
 * Loop180 methods reverse both axes. Each method first builds per-column tables of source offsets
 * and fractional weights, then walks destination rows from bottom to top, blending four
 * neighbouring samples. A ColorType chosen once per call from fill opacity, blend mode, mask and
 * dim value decides whether a pixel is written directly or composited through
 * APDFGraphics.CalculateColor.
 */
using DradeZa.PDFGraphics.PDFContent;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Shading;
using DradeZa.PDFObjects;
using DradeZa.PDFObjects.xObjects;
using Mirilix.Utilities;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		#region Loop90 DrawImage Methods

		/// <summary>
		/// This method draws from the upper left corner of
		/// the bmp to the lower left corner of the bmp.
		/// Requires that dest image is Format32bppArgb
		/// </summary>
		/// <param name="pDimValue">The dim value</param>
		/// <param name="xScale">x scale factor</param>
		/// <param name="yScale">y scale factor</param>
		/// <param name="offsetX">x offset</param>
		/// <param name="offsetY">y offset</param>
		/// <param name="width">width of bounding area</param>
		/// <param name="height">height of bounding area</param>
		/// <param name="pPDFGraphics">PDF Graphics Object</param>
		protected unsafe void Loop90Flip_24Bit_BiL(
			APDFGraphics pPDFGraphics,
			Rectangle pBmpRect,
			BitmapData bmpData,
			int stride,
			int pDimValue,
			float xScale,
			float yScale,
			int offsetX,
			int offsetY,
			int width,
			int height)
		{
			// Fill opacity, mask, blend mode and background width are read once before the loops,
			// and the per-pixel loop uses only these locals.
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] myMask;
			// The graphics state's soft mask is used only when the image's own transparency flag
			// is not SMask; with SMask set, myMask stays null and no per-pixel mask byte is read.
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				myMask = pPDFGraphics.SMaskData;
			else
				myMask = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			// width2 is the row length of the mask buffer: the mask byte for destination pixel
			// (id, i) sits at (pBmpRect.Y + id) * width2 + pBmpRect.X + i.
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			int num;
			ColorType colorType = ColorType.Simple;
			// Full is chosen when there is a dim value (anything but -1) or a mask. Mid is chosen
			// for partial opacity, a non-Normal blend mode or any transparency flag. Simple, the
			// default, writes opaque pixels without reading the destination.
			if (pDimValue != -1 || myMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			// Moving the opacity into bits 24-31 lets it be ORed straight into a packed ARGB
			// value; for example 128 becomes 0x80000000.
			fillOpacity = fillOpacity << 24;
			// One entry per destination column: the byte offset of the source row, the offset of
			// the row below it, and the vertical fraction in sixteenths (0 to 15).
			var mvArray = new int[width];
			var nvArray = new int[width];
			var wrkvArray = new int[width];
			var pRes = this.m_oData;
			int num2 = offsetY;
			for (int i = 0; i < width; i++)
			{
				// Destination column i reads source row (offsetY + i) * yScale. For example,
				// offsetY 1 and yScale 1.5 give 1.5 for column 0, so row 1 and row 2 each get
				// weight 8.
				float num3 = num2++ * yScale;
				mvArray[i] = (int)num3 * m_iStride;
				nvArray[i] = mvArray[i] + m_iStride;
				wrkvArray[i] = (byte)((num3 - (int)num3) * 16f);
			}

			// Trailing columns whose lower row would start past the end of m_oData fall back to
			// the same row with zero weight. The scan runs from the last column and stops at the
			// first one that is in range.
			int num4 = width - 1;
			while (num4 > -1 && nvArray[num4] >= m_oData.Length)
			{
				nvArray[num4] = mvArray[num4];
				wrkvArray[num4] = 0;
				num4--;
			}

			// Destination rows are visited from the bottom up, and each row id maps to source
			// column id * xScale + offsetX.
			for (int id = height - 1; id >= 0; id--)
			{
				num = (pBmpRect.Y + id) * width2 + pBmpRect.X;
				// stride is in bytes, so the row offset is added to a byte pointer before it is
				// cast to int*.
				int* scan0 = (int*)((byte*)bmpData.Scan0.ToPointer() + id * stride);
				float num3 = (id) * xScale + offsetX;
				int num5 = (int)num3;
				int num6 = num5 + 1;
				// The right-hand neighbour is clamped only when it lands exactly on m_iWidth,
				// reusing the same column at the right edge.
				if (num6 == m_iWidth) num6 = num5;
				// remainderX is the horizontal fraction in sixteenths and remainderX2 its
				// complement. Both column indices are then scaled to byte offsets at 3 bytes per
				// pixel.
				int remainderX = (int)((num3 - num5) * 16f);
				int remainderX2 = 16 - remainderX;
				num5 = num5 * 3;
				num6 *= 3;
				for (int i = 0; i < width; i++)
				{
					// The four bilinear weights always total 256. For example, vertical 8 and
					// horizontal 4 give 12*8, 12*8, 4*8 and 4*8, that is 96+96+32+32.
					int num8 = wrkvArray[i];
					int num9 = 16 - num8;
					int num10 = remainderX2 * num9;
					int num11 = remainderX2 * num8;
					int i8 = remainderX * num9;
					int num15 = remainderX * num8;
					int i10 = mvArray[i];
					int num18 = nvArray[i];
					// Each channel sum is at most 255*256, so masking with 0xFF00 isolates the
					// interpolated byte. The first source byte is shifted down to bits 0-7, the
					// second stays in bits 8-15 and the third moves up to bits 16-23, which is the
					// blue, green, red layout of a Format32bppArgb pixel.
					int i11 = (pRes[i10 + num5] * num10 +
							pRes[num18 + num5] * num11 + pRes[i10 + num6] * i8 + pRes[num18 + num6] * num15 & 0xFF00) >> 8;

					int g3 = (pRes[i10 + num5 + 1] * num10 +
							  pRes[num18 + num5 + 1] * num11 + pRes[i10 + num6 + 1] * i8 + pRes[num18 + num6 + 1] * num15 & 0xFF00);
					int i12 = ((pRes[i10 + num5 + 2] * num10 +
						pRes[num18 + num5 + 2] * num11 + pRes[i10 + num6 + 2] * i8 + pRes[num18 + num6 + 2] * num15 & 0xFF00) << 8);


					switch (colorType)
					{
						case ColorType.Simple:
							// Simple forces alpha to 0xFF and overwrites the destination pixel.
							scan0[i] = unchecked((int)0xFF000000 | i12 | g3 | i11);
							break;

						case ColorType.Mid:
							// Mid composites over the existing pixel, with the fill opacity as the
							// source alpha.
							scan0[i] = APDFGraphics.CalculateColor(scan0[i], (fillOpacity | i12 | g3 | i11), blendMode);
							break;

						case ColorType.Full:
							{
								// Full reads the mask byte for this pixel, or uses 255 when there
								// is no mask, and passes it with the dim value to the
								// five-argument CalculateColor.
								int iBGPixel = scan0[i];
								byte alpha;
								if (myMask != null)
									alpha = myMask[num + i];
								else
									alpha = 255;

								int dest = (fillOpacity | i12 | g3 | i11);
								scan0[i] = APDFGraphics.CalculateColor(iBGPixel, alpha, dest, blendMode, pDimValue);
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Same mapping and bilinear weights as Loop90Flip_24Bit_BiL, but for a 4-byte-per-pixel
		/// source whose fourth byte is interpolated as alpha and combined with the fill opacity.
		/// Unlike the 24-bit method, the transparency flag alone does not select Mid here.
		/// </summary>
		protected unsafe void Loop90Flip_32Bit_BiL(
			APDFGraphics pPDFGraphics,
			Rectangle pBmpRect,
			BitmapData bmpData,
			int stride,
			int pDimValue,
			float xScale,
			float yScale,
			int offsetX,
			int offsetY,
			int width,
			int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] myMask;

			// As in the 24-bit method, the SMask flag suppresses the graphics-state mask.
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				myMask = pPDFGraphics.SMaskData;
			else
				myMask = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			int num;
			if (pDimValue != -1 || myMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}

			// Here the opacity is kept in bits 8-15, the same scale as a masked channel sum, so
			// full opacity is 0xFF00 and can be compared directly with the alpha sums below.
			fillOpacity = fillOpacity << 8;
			var mvArray = new int[width];
			var nvArray = new int[width];
			var wrkvArray = new int[width];
			var pRes = this.m_oData;
			int num2 = offsetY;
			for (int i = 0; i < width; i++)
			{
				float num3 = num2++ * yScale;
				mvArray[i] = (int)num3 * m_iStride;
				nvArray[i] = mvArray[i] + m_iStride;
				wrkvArray[i] = (byte)((num3 - (int)num3) * 16f);
			}

			// Same trailing-row fallback as in the 24-bit method: out-of-range lower rows reuse
			// the current row with zero weight.
			int num4 = width - 1;
			while (num4 > -1 && nvArray[num4] >= m_oData.Length)
			{
				nvArray[num4] = mvArray[num4];
				wrkvArray[num4] = 0;
				num4--;
			}

			// These values are declared outside the loops. i8 is reassigned on every path that
			// reaches the switch, so no alpha carries over from a skipped pixel.
			int g3 = 0;
			int i6 = 0;
			int i7 = 0;
			int i8 = 0;
			for (int id = height - 1; id >= 0; id--)
			{
				num = (pBmpRect.Y + id) * width2 + pBmpRect.X;
				int* scan0 = (int*)((byte*)bmpData.Scan0.ToPointer() + id * stride);
				float num3 = (id) * xScale + offsetX;
				int num5 = (int)num3;
				int num6 = num5 + 1;
				if (num6 == m_iWidth) num6 = num5;

				int remainderX = (int)((num3 - num5) * 16f);
				int remainderX2 = 16 - remainderX;
				// Column indices become byte offsets at four bytes per source pixel.
				num5 = num5 * 4;
				num6 *= 4;
				for (int i = 0; i < width; i++)
				{
					int num8 = wrkvArray[i];
					// The same four weights as in the 24-bit method, summing to 256, computed in a
					// different order.
					int num13 = remainderX2 * num8;
					int num14 = remainderX * num8;
					int num9 = 16 - num8;
					int num10 = remainderX2 * num9;
					int num15 = remainderX * num9;
					int i10 = mvArray[i];
					int num18 = nvArray[i];
					g3 = (pRes[i10 + num5] * num10 +
							pRes[num18 + num5] * num13 + pRes[i10 + num6] * num15 + pRes[num18 + num6] * num14 & 0xFF00) >> 8;

					i6 = pRes[i10 + num5 + 1] * num10 +
						 pRes[num18 + num5 + 1] * num13 + pRes[i10 + num6 + 1] * num15 + pRes[num18 + num6 + 1] * num14 & 0xFF00;

					i7 = ((pRes[i10 + num5 + 2] * num10 +
						pRes[num18 + num5 + 2] * num13 + pRes[i10 + num6 + 2] * num15 + pRes[num18 + num6 + 2] * num14 & 0xFF00) << 8);

					int fillForThisPixel = fillOpacity;
					// A zero fill opacity skips the pixel and leaves the destination unchanged.
					if (fillForThisPixel == 0)
						continue;
					// At full opacity, the interpolated fourth byte is moved from bits 8-15 to
					// bits 24-31 and used as the alpha directly.
					if (fillForThisPixel == 0xFF00)
						i8 = (pRes[i10 + num5 + 3] * num10 +
							pRes[num18 + num5 + 3] * num13 + pRes[i10 + num6 + 3] * num15 + pRes[num18 + num6 + 3] * num14 & 0xFF00) << 16;
					else
					{
						i8 = pRes[i10 + num5 + 3] * num10 +
							pRes[num18 + num5 + 3] * num13 + pRes[i10 + num6 + 3] * num15 + pRes[num18 + num6 + 3] * num14 & 0xFF00;
						// Otherwise a fully transparent sample is skipped, a fully opaque one
						// takes the fill opacity as alpha, and anything in between multiplies the
						// two. Since (a<<8)*(f<<8) is a*f<<16, its top byte is a*f/256; for
						// example a=128 and f=128 give 0x40000000, an alpha of 64.
						if (i8 == 0)
							continue;
						if (i8 == 0xFF00)
							i8 = fillOpacity << 16;
						else
							i8 = i8 * fillForThisPixel & unchecked((int)0xFF000000);
					}

					switch (colorType)
					{
						case ColorType.Simple:
							{
								// In Simple mode only a fully opaque result is written directly;
								// any lower alpha still goes through CalculateColor with the blend
								// mode.
								if (i8 == unchecked((int)0xFF000000))
									scan0[i] = unchecked((int)0xFF000000 | i7 | i6 | g3);
								else
									scan0[i] = APDFGraphics.CalculateColor(scan0[i], (i8 | i7 | i6 | g3), blendMode);
								break;
							}
						case ColorType.Mid:
							scan0[i] = APDFGraphics.CalculateColor(scan0[i], (i8 | i7 | i6 | g3), blendMode);
							break;
						case ColorType.Full:
							{
								int iBGPixel = scan0[i];
								byte alpha;
								if (myMask != null)
									alpha = myMask[num + i];
								else
									alpha = 255;
								int pix = (i8 | i7 | i6 | g3);
								scan0[i] = APDFGraphics.CalculateColor(iBGPixel, alpha, pix, blendMode, pDimValue);
								break;
							}
					}
				}
			}
		}

		#endregion // Loop90 DrawImage Methods

		#region Loop180 DrawImage Methods


		/// <summary>
		/// This method draws an image (180 rot) assuming everything is in 1-bit portions.
		/// </summary>
		protected unsafe void Loop180_1Bit_BiL(APDFGraphics pPDFGraphics,
			Rectangle pBmpRect,
			BitmapData bmpData,
			int stride,
			int pDimValue,
			float xScale,
			float yScale,
			int offsetX,
			int offsetY,
			int width,
			int height)
		{
			// The fill opacity is cast to a byte here.
			byte fillOpacity = (byte)pPDFGraphics.FillOpacity;
			byte[] myMask;

			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				myMask = pPDFGraphics.SMaskData;
			else
				myMask = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			int num;
			// Only a mask selects Full in this method; the dim value alone does not, although the
			// Full branch still passes pDimValue on.
			if (myMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			// Per destination column: the source bit index, the index of its right neighbour, and
			// the horizontal fraction as a float.
			var uArray = new int[width];
			var uIncArray = new int[width];
			var wrkArray = new float[width];
			// workX counts down from width-1-offsetX, so destination column 0 reads the highest
			// sampled source column, reversing the image horizontally. For example, width 4,
			// offsetX 0 and xScale 2 give source columns 6, 4, 2 and 0.
			int workX = width - 1 - offsetX;
			// BEGIN Build Traclookup tabl
			for (int i = 0; i < width; i++)
			{
				float num3 = (workX--) * xScale;
				uArray[i] = (int)num3;
				uIncArray[i] = uArray[i] + 1;
				wrkArray[i] = (float)(num3 - uArray[i]);
			}
			// Because columns decrease along the table, only leading entries can have a right
			// neighbour at or past m_iWidth. Those entries reuse their own column with zero
			// weight, and the scan stops at the first entry in range.
			for (int j = 0; j < width && uIncArray[j] >= m_iWidth; j++)
			{
				uIncArray[j] = uArray[j];
				wrkArray[j] = 0f;
			}

			// num2 counts up while id counts down, so the bottom destination row reads source row
			// offsetY, reversing the image vertically.
			int num2 = 0;

			var pRes = this.m_oData;

			for (int id = height - 1; id >= 0; id--)
			{
				float num3 = 0, num4, num5, oneMinusRemainderX;
				num = (pBmpRect.Y + id) * width2 + pBmpRect.X;
				int* scan0 = (int*)((byte*)bmpData.Scan0.ToPointer() + id * stride);
				float ix2 = (float)offsetY + ((float)num2++) * yScale;
				int num7 = (int)ix2;
				int num8 = num7 + 1;
				// The lower neighbour is clamped only when it equals m_iHeight.
				if (num8 == m_iHeight) num8 = num7;
				// num3 is the vertical fraction, and oneMinusRemainderX holds 1 minus that
				// fraction.
				num3 = (float)(ix2 - num7);
				oneMinusRemainderX = 1f - num3;
				num7 = num7 * m_iStride;
				num8 = num8 * m_iStride;
				for (int i1 = 0; i1 < width; i1++)
				{
					num4 = wrkArray[i1];
					num5 = 1f - num4;
					float num6, num7a;
					int u = uArray[i1];
					int nv = uIncArray[i1];
					// Bits are packed most significant first, so bit u of a row is in byte u >> 3
					// under mask 1 << (7 - (u & 7)). For example, u = 10 reads byte 1 with mask
					// 0x20.
					byte mask = (byte)(1 << (7 - (u & 7)));
					byte maskInc = (byte)(1 << (7 - (nv & 7)));
					u >>= 3;
					nv >>= 3;
					// Each set neighbour adds its bilinear weight, so num11 is the covered
					// fraction from 0 to 1. For example, a horizontal fraction of 0.25 and a
					// vertical fraction of 0.5 with only the top-left bit set give 0.75*0.5 =
					// 0.375.
					if ((pRes[num7 + u] & mask) != 0)
						num6 = num5 * oneMinusRemainderX;
					else
						num6 = 0;
					if ((pRes[num8 + u] & mask) != 0)
						num7a = num5 * num3;
					else
						num7a = 0;
					float num9 = num6 + num7a;
					if ((pRes[num7 + nv] & maskInc) != 0)
						num6 = num4 * oneMinusRemainderX;
					else
						num6 = 0;
					float num10 = num9 + num6;
					if ((pRes[num8 + nv] & maskInc) != 0)
						num6 = num4 * num3;
					else
						num6 = 0;
					float num11 = num10 + num6;


					switch (colorType)
					{
						case ColorType.Simple: //No Alpha, mask, affect, or blend
							// The coverage is scaled to an index from 0 to 100 into fwk, and that
							// entry is written as the pixel; 0.375 selects entry 37.
							scan0[i1] = fwk[(int)(num11 * 100f)];
							break;

						case ColorType.Mid:
							scan0[i1] = APDFGraphics.CalculateColor(scan0[i1], fwk[(int)(num11 * 100f)], blendMode);
							break;

						case ColorType.Full: //All Transparency and blending may take place
							{
								int iBGPixel = scan0[i1];
								byte alpha;
								if (myMask != null)
									alpha = myMask[num + i1];
								else
									alpha = 255;
								scan0[i1] = APDFGraphics.CalculateColor(iBGPixel, alpha,
									fwk[(int)(num11 * 100f)], blendMode, pDimValue);
								break;
							}
					}
				}
			}

		}

		/// <summary>
		/// This method draws an image (180 rot) assuming
		/// the source is 8 bits per pixel. (palletted or mono)
		/// </summary>
		protected unsafe void Loop180_8Bit_BiL(APDFGraphics pPDFGraphics,
			Rectangle pBmpRect,
			BitmapData bmpData,
			int stride,
			int pDimValue,
			float xScale,
			float yScale,
			int offsetX,
			int offsetY,
			int width,
			int height)
		{
			byte fillOpacity = (byte)pPDFGraphics.FillOpacity;
			byte[] myMask;

			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				myMask = pPDFGraphics.SMaskData;
			else
				myMask = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			int num;
			// As in the 1-bit method, only a mask selects Full.
			if (myMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			// BuildTempPalette receives the fill opacity and dim value. Each source byte indexes
			// the returned table as a packed 32-bit color.
			int[] tmpPalette = BuildTempPalette(fillOpacity, pDimValue);
			var uArray = new int[width];
			var uIncArray = new int[width];
			var wrkArray = new int[width];
			int workX = width - 1 - offsetX;
			// BEGIN Build Traclookup tabl
			for (int i1 = 0; i1 < width; i1++)
			{
				float ix1 = (workX--) * xScale;
				uArray[i1] = (int)ix1;
				uIncArray[i1] = uArray[i1] + 1;
				// The horizontal fraction is stored in sixteenths, giving integer weights like the
				// vertical ones.
				wrkArray[i1] = (byte)((ix1 - (int)ix1) * 16f);
			}
			for (int j = 0; j < width && uIncArray[j] >= m_iWidth; j++)
			{
				uIncArray[j] = uArray[j];
				wrkArray[j] = 0;
			}

			int num2 = 0;

			var pRes = (byte[])this.m_oData;

			for (int id = height - 1; id >= 0; id--)
			{
				int num15, num3;
				int num16, num17, num18, num19, num20, num21, num22, r, g, b;
				num = (pBmpRect.Y + id) * width2 + pBmpRect.X;
				int* scan0 = (int*)((byte*)bmpData.Scan0.ToPointer() + id * stride);
				float ix2 = offsetY + ((float)num2++) * yScale;
				int num7 = (int)ix2;
				int num8 = num7 + 1;
				if (num8 == m_iHeight) num8 = num7;

				num15 = (int)((ix2 - num7) * 16f);
				num16 = 16 - num15;
				num7 = num7 * m_iStride;
				num8 = num8 * m_iStride;
				for (int i1 = 0; i1 < width; i1++)
				{
					num3 = wrkArray[i1];
					// num19, num20, num17 and num18 weight the current, lower, right and
					// lower-right samples, and together they total 256.
					num17 = num3 * num16;
					num18 = num3 * num15;
					int num9 = 16 - num3;
					num19 = num9 * num16;
					num20 = num9 * num15;
					int u = uArray[i1];
					int nv = uIncArray[i1];
					int t2 = tmpPalette[pRes[num7 + u]];
					int t3 = tmpPalette[pRes[num7 + nv]];
					int t4 = tmpPalette[pRes[num8 + u]];
					int t5 = tmpPalette[pRes[num8 + nv]];
					// Each palette channel is weighted in its own byte position: the low byte's
					// sum is masked and shifted down, the second byte's sum is masked with
					// 0xFF0000 and shifted to bits 8-15, and the third byte's sum is shifted
					// before masking. That third sum can set the sign bit, which the shift and
					// final mask discard.
					r = (((t2 & 255) * num19 + (t4 & 255) * num20 + (t3 & 255) * num17 + (t5 & 255) * num18) & 0xFF00) >> 8;
					g = (((t2 & 65280) * num19 + (t4 & 65280) * num20 + (t3 & 65280) * num17 + (t5 & 65280) * num18) & 0xFF0000) >> 8;
					b = ((t2 & 16711680) * num19 + (t4 & 16711680) * num20 + (t3 & 16711680) * num17 + (t5 & 16711680) * num18) >> 8 & 0xFF0000;

					switch (colorType)
					{
						case ColorType.Simple: //No Alpha, mask, affect, or blend
							// Simple ignores any palette alpha and writes an opaque pixel.
							scan0[i1] = unchecked((int)0xFF000000) | b | g | r;
							break;

						case ColorType.Mid:
							// The alpha byte is shifted down 8 bits before weighting, so the sum,
							// at most 0xFF0000*256, lands back in bits 24-31 where the mask keeps
							// it. Weighting it in place would need more than 32 bits.
							num21 = (t2 >> 8 & 16711680) * num19 +
								(t4 >> 8 & 16711680) * num20 + (t3 >> 8 & 16711680) * num17 + (t5 >> 8 & 16711680) * num18;
							num22 = num21 & unchecked((int)0xFF000000);
							scan0[i1] = APDFGraphics.CalculateColor(scan0[i1], num22 | b | g | r, blendMode);
							break;

						case ColorType.Full: //All Transparency and blending may take place
							{
								num21 = (t2 >> 8 & 16711680) * num19 +
									(t4 >> 8 & 16711680) * num20 + (t3 >> 8 & 16711680) * num17 + (t5 >> 8 & 16711680) * num18;
								num22 = num21 & unchecked((int)0xFF000000);
								int iBGPixel = scan0[i1];
								byte alpha;
								if (myMask != null)
									alpha = myMask[num + i1];
								else
									alpha = 255;
								// The palette was built with pDimValue, and this call passes -1 as
								// the dim value.
								scan0[i1] = APDFGraphics.CalculateColor(iBGPixel, alpha,
									num22 | b | g | r, blendMode, -1);
								break;
							}
					}

				}
			}

		}

		/// <summary>
		/// This method draws an image (180 rot) assuming source is a
		/// 24-bit image.
		/// </summary>
		protected unsafe void Loop180_24Bit_BiL(APDFGraphics pPDFGraphics,
			Rectangle pBmpRect,
			BitmapData bmpData,
			int stride,
			int pDimValue,
			float xScale,
			float yScale,
			int offsetX,
			int offsetY,
			int width,
			int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] myMask;

			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				myMask = pPDFGraphics.SMaskData;
			else
				myMask = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			int num;
			// Full is chosen for a dim value or a mask, and Mid for partial opacity, a non-Normal
			// blend mode or any transparency flag.
			if (pDimValue != -1 || myMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}

			fillOpacity = fillOpacity << 24;
			var uArray = new int[width];
			var uIncArray = new int[width];
			var wrkArray = new int[width];
			int workX = width - 1 - offsetX;
			// BEGIN Build Traclookup tabl
			for (int i = 0; i < width; i++)
			{
				float num3 = (workX--) * xScale;
				// Source offsets are stored in bytes, 3 per pixel, so the edge test compares
				// against m_iWidth * 3.
				uArray[i] = (int)num3 * 3;
				uIncArray[i] = uArray[i] + 3;
				wrkArray[i] = (byte)((num3 - (int)num3) * 16f);
			}
			for (int j = 0; j < width && uIncArray[j] >= m_iWidth * 3; j++)
			{
				uIncArray[j] = uArray[j];
				wrkArray[j] = 0;
			}

			int num2 = 0;

			var pRes = this.m_oData;
			for (int h = height - 1; h >= 0; h--)
			{
				int num15, num16, num16a, num3;
				int num17, num18, num19;
				num = (pBmpRect.Y + h) * width2 + pBmpRect.X;
				int* scan0 = (int*)((byte*)bmpData.Scan0.ToPointer() + h * stride);
				// Rows run in reverse as in the other Loop180 methods: the bottom destination row
				// reads source row offsetY.
				float num4 = offsetY + ((float)num2++) * yScale;
				int num7 = (int)num4;
				int num8 = num7 + 1;
				if (num8 == m_iHeight) num8 = num7;

				// num16 is the vertical fraction in sixteenths and num15 its complement.
				num16 = (int)((num4 - num7) * 16f);
				num15 = 16 - num16;
				num7 = num7 * m_iStride;
				num8 = num8 * m_iStride;
				for (int i = 0; i < width; i++)
				{
					num3 = wrkArray[i];
					// num18, num19, num16a and num17 weight the current, lower, right and
					// lower-right samples at num20, num21, num22 and num23. Each set of four
					// totals 256.
					num16a = num3 * num15;
					num17 = num3 * num16;
					num3 = 16 - num3;
					num18 = num3 * num15;
					num19 = num3 * num16;
					int num9 = uArray[i];
					int num14 = uIncArray[i];
					int num20 = num7 + num9;
					int num21 = num8 + num9;
					int num22 = num7 + num14;
					int num23 = num8 + num14;
					int g1 = (pRes[num20] * num18 +
						pRes[num21] * num19 + pRes[num22] * num16a + pRes[num23] * num17 & 0xFF00) >> 8;
					int g2 = pRes[num20 + 1] * num18 +
						pRes[num21 + 1] * num19 + pRes[num22 + 1] * num16a + pRes[num23 + 1] * num17 & 0xFF00;
					int i5 = ((pRes[num20 + 2] * num18 +
						pRes[num21 + 2] * num19 + pRes[num22 + 2] * num16a + pRes[num23 + 2] * num17 & 0xFF00) << 8);

					// Channel packing and the three color modes match Loop90Flip_24Bit_BiL.
					switch (colorType)
					{
						case ColorType.Simple: //No Alpha, mask, affect, or blend
							scan0[i] = unchecked((int)0xFF000000 | i5 | g2 | g1);
							break;

						case ColorType.Mid:
							scan0[i] = APDFGraphics.CalculateColor(scan0[i], (fillOpacity | i5 | g2 | g1), blendMode);
							break;

						case ColorType.Full: //All Transparency and blending may take place
							{
								int iBGPixel = scan0[i];
								byte alpha;
								if (myMask != null)
									alpha = myMask[num + i];
								else
									alpha = 255;

								int dest = (fillOpacity | i5 | g2 | g1);
								scan0[i] = APDFGraphics.CalculateColor(iBGPixel, alpha, dest, blendMode, pDimValue);
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// This method draws an image (180 rot) assuming source is a
		/// 32-bit image.
		/// </summary>
		protected unsafe void Loop180_32Bit_BiL(APDFGraphics pPDFGraphics,
			Rectangle pBmpRect,
			BitmapData bmpData,
			int stride,
			int pDimValue,
			float xScale,
			float yScale,
			int offsetX,
			int offsetY,
			int width,
			int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] myMask;

			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
				myMask = pPDFGraphics.SMaskData;
			else
				myMask = null;

			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType colorType = ColorType.Simple;
			int num;
			// Like Loop90Flip_32Bit_BiL, this method does not let the transparency flag alone
			// select Mid.
			if (pDimValue != -1 || myMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}

			// Opacity is kept on the 0xFF00 scale so it can be compared with masked alpha sums.
			fillOpacity = fillOpacity << 8;
			var uArray = new int[width];
			var uIncArray = new int[width];
			var wrkArray = new int[width];
			int workX = width - 1 - offsetX;
			// BEGIN Build Traclookup tabl
			for (int i = 0; i < width; i++)
			{
				float ix1 = (workX--) * xScale;
				// Offsets are in bytes at four per pixel, and the edge test uses m_iWidth * 4.
				uArray[i] = (int)ix1 * 4;
				uIncArray[i] = uArray[i] + 4;
				wrkArray[i] = (byte)((ix1 - (int)ix1) * 16f);
			}
			for (int j = 0; j < width && uIncArray[j] >= m_iWidth * 4; j++)
			{
				uIncArray[j] = uArray[j];
				wrkArray[j] = 0;
			}

			int num2 = 0;

			var pRes = this.m_oData;
			for (int h = height - 1; h >= 0; h--)
			{
				int num16;
				int num15, num17, num18, num19, num20, num21, num22, num24;
				int ui, num14, num23, num3;
				num = (pBmpRect.Y + h) * width2 + pBmpRect.X;
				int* scan0 = (int*)((byte*)bmpData.Scan0.ToPointer() + h * stride);
				float ix2 = offsetY + ((float)num2++) * yScale;
				int num7 = (int)ix2;
				int num8 = num7 + 1;
				if (num8 == m_iHeight) num8 = num7;

				num17 = (int)((ix2 - num7) * 16f);
				num16 = 16 - num17;
				num7 = num7 * m_iStride;
				num8 = num8 * m_iStride;
				for (int i = 0; i < width; i++)
				{
					num3 = wrkArray[i];
					num15 = num3 * num16;
					ui = num3 * num17;
					num3 = 16 - num3;
					num18 = num3 * num16;
					num19 = num3 * num17;
					num14 = uArray[i];
					num23 = uIncArray[i];
					num20 = num7 + num14;
					num21 = num8 + num14;
					num22 = num7 + num23;
					num24 = num8 + num23;
					int g1 = (pRes[num20] * num18 +
						pRes[num21] * num19 + pRes[num22] * num15 + pRes[num24] * ui & 0xFF00) >> 8;
					int g2 = pRes[num20 + 1] * num18 +
						pRes[num21 + 1] * num19 + pRes[num22 + 1] * num15 + pRes[num24 + 1] * ui & 0xFF00;
					int i5 = ((pRes[num20 + 2] * num18 +
						  pRes[num21 + 2] * num19 + pRes[num22 + 2] * num15 + pRes[num24 + 2] * ui & 0xFF00) << 8);

					int fillForThisPixel = fillOpacity;
					int i6;
					// Alpha handling matches Loop90Flip_32Bit_BiL: zero opacity or a zero alpha
					// sample skips the pixel, and partial values multiply into bits 24-31.
					if (fillForThisPixel == 0)
						continue;
					if (fillForThisPixel == 0xFF00)
						i6 = (pRes[num20 + 3] * num18 +
							pRes[num21 + 3] * num19 + pRes[num22 + 3] * num15 + pRes[num24 + 3] * ui & 0xFF00) << 16;
					else
					{
						i6 = pRes[num20 + 3] * num18 +
							 pRes[num21 + 3] * num19 + pRes[num22 + 3] * num15 + pRes[num24 + 3] * ui & 0xFF00;
						if (i6 == 0)
							continue;
						if (i6 == 0xFF00)
							i6 = fillOpacity << 16;
						else
							i6 = i6 * fillForThisPixel & unchecked((int)0xFF000000);
					}

					switch (colorType)
					{
						case ColorType.Simple: //No Alpha, mask, affect, or blend
							{
								// A fully opaque result is written directly; anything less is
								// blended with the existing pixel.
								if (i6 == unchecked((int)0xFF000000))
									scan0[i] = unchecked((int)0xFF000000 | i5 | g2 | g1);
								else
									scan0[i] = APDFGraphics.CalculateColor(scan0[i], (i6 | i5 | g2 | g1),
										blendMode);
								break;
							}

						case ColorType.Mid:
							scan0[i] = APDFGraphics.CalculateColor(scan0[i], (i6 | i5 | g2 | g1), blendMode);
							break;

						case ColorType.Full: //All Transparency and blending may take place
							{
								// The mask byte comes from the background-sized buffer at num + i,
								// or is 255 when there is no mask.
								int iBGPixel = scan0[i];
								byte alpha;
								if (myMask != null)
									alpha = myMask[num + i];
								else
									alpha = 255;

								int dest = (i6 | i5 | g2 | g1);
								scan0[i] = APDFGraphics.CalculateColor(iBGPixel, alpha, dest,
									blendMode, pDimValue);
								break;
							}
					}
				}
			}
		}

		#endregion // Loop180 DrawImage Methods
	}
}
