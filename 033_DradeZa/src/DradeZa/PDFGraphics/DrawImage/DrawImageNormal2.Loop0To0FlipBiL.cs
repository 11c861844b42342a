/*
 * Scales a source raster held in m_oData into a 32-bit destination bitmap with bilinear filtering,
 * with one method per source layout: packed 1-bit, 8-bit palette indices, 24-bit and 32-bit
 * pixels. Each method first computes, per destination column, the left and right source byte
 * offsets and a horizontal weight. It then walks destination rows from bottom to top, picks two
 * source rows and a vertical weight, and mixes four neighbouring samples. The Loop0 methods map
 * destination row k to source row offsetY + k * yScale, while the Flip methods map the bottom
 * destination row to offsetY, mirroring the picture vertically. Each pixel is then written
 * directly, blended through APDFGraphics.Blend, or blended with a soft-mask byte and dim value, by
 * a mode chosen once per call.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Bilinear scale of 3-byte source pixels, where the first, second and third bytes end up
		/// in bits 0–7, 8–15 and 16–23 of the written ARGB int (blue, green, red). Destination rows
		/// are addressed as int*, so bmpData must hold 32 bits per pixel.
		/// </summary>
		protected unsafe void Loop0_24Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fill = pPDFGraphics.FillOpacity;
			// Fill opacity moved into the alpha byte; it is ORed onto each interpolated colour in
			// the blended modes.
			int para = fill << 24;
			// When the image carries its own soft mask, the graphics state's SMaskData is ignored
			// for this draw.
			byte[] numArray = (this.m_eTransparencyFlags == ADrawImage.MaskType.SMask ? null : pPDFGraphics.SMaskData);
			byte[] numArray1 = numArray;
			Mirilix.Utilities.Redline.BlendModeEnum blendModeEnum = pPDFGraphics.BlendMode;
			int width1 = pPDFGraphics.BackgroundRectangle.Width;
			// Simple writes opaque pixels directly, Mid blends with the fill alpha and blend mode,
			// and Full also applies a per-pixel mask byte and pDimValue. Full takes priority
			// whenever a dim value other than -1 or a mask is present.
			ColorType num = ColorType.Simple;
			if (pDimValue != -1 || numArray1 != null)
			{
				num = ColorType.Full;
			}
			else if (fill != 255 || blendModeEnum != 0 || this.m_eTransparencyFlags != 0)
			{
				num = ColorType.Mid;
			}
			// Per destination column: the byte offset of the left sample, the byte offset of the
			// right sample, and the right sample's horizontal weight in sixteenths.
			int[] numArray2 = new int[width];
			int[] numArray3 = new int[width];
			int[] numArray4 = new int[width];
			int num1 = offsetX;
			for (int i = 0; i < width; i++)
			{
				// Source column is (offsetX + i) * xScale, so offsetX counts destination pixels.
				// For example, offsetX 0, i 3 and xScale 0.75 give 2.25, which yields left offset
				// 6, right offset 9 and weight (byte)(0.25 * 16) = 4.
				float single = (float)num1 * xScale;
				numArray2[i] = (int)single * 3;
				numArray3[i] = numArray2[i] + 3;
				numArray4[i] = (byte)((single - (float)((int)single)) * 16f);
				num1++;
			}
			// Columns whose right sample would fall past the last source pixel reuse the left
			// sample with weight 0. The walk stops at the first in-range column from the right,
			// which relies on source columns growing with i.
			for (int j = width - 1; j > -1 && numArray3[j] >= this.m_iWidth * 3; j--)
			{
				numArray3[j] = numArray2[j];
				numArray4[j] = 0;
			}
			byte[] mOData = this.m_oData;
			// Row k of the destination reads source row offsetY + k * yScale, so offsetY is
			// measured in source rows, unlike offsetX.
			for (int k = height - 1; k >= 0; k--)
			{
				// Start of this destination row in the soft mask, which is laid out row by row at
				// the background rectangle's width.
				int point = (pBmpRect.Y + k) * width1 + pBmpRect.X;
				int* x = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)k * (long)stride);
				float single1 = (float)offsetY + (float)k * yScale;
				int num2 = (int)single1;
				int num3 = num2 + 1;
				// On the last source row the lower sample repeats the upper one; only an exact
				// match with m_iHeight is clamped.
				if (num3 == this.m_iHeight)
				{
					num3 = num2;
				}
				// Weight of the lower row in sixteenths; source row 4.5 gives 8 for row 5 and 8
				// for row 4.
				int single2 = (int)((single1 - (float)num2) * 16f);
				int single3 = 16 - single2;
				num2 = num2 * this.m_iStride;
				num3 = num3 * this.m_iStride;
				for (int l = 0; l < width; l++)
				{
					// The four weights are products of sixteenths that always sum to 256: top-left
					// (16-fx)(16-fy), bottom-left (16-fx)fy, top-right fx(16-fy) and bottom-right
					// fx·fy. With fx 4 and fy 8 they are 96, 96, 32 and 32.
					int num4 = numArray4[l];
					int num5 = num4 * single3;
					int num6 = num4 * single2;
					int num7 = 16 - num4;
					int num8 = num7 * single3;
					int num9 = num7 * single2;
					int num10 = numArray2[l];
					int num11 = numArray3[l];
					int num12 = num2 + num10;
					int num13 = num3 + num10;
					int num14 = num2 + num11;
					int num15 = num3 + num11;
					// A channel's weighted sum is at most 255 * 256 = 65280, so masking with 65280
					// keeps the value times 256, and the shifts then move it into its ARGB byte.
					// Four samples of 200 give 51200, which carries 200 in its high byte.
					int num16 = ((int)mOData[num12] * num8 + (int)mOData[num13] * num9 + (int)mOData[num14] * num5 + (int)mOData[num15] * num6 & 65280) >> 8;
					int num17 = (int)mOData[num12 + 1] * num8 + (int)mOData[num13 + 1] * num9 + (int)mOData[num14 + 1] * num5 + (int)mOData[num15 + 1] * num6 & 65280;
					int num18 = ((int)mOData[num12 + 2] * num8 + (int)mOData[num13 + 2] * num9 + (int)mOData[num14 + 2] * num5 + (int)mOData[num15 + 2] * num6 & 65280) << 8;
					switch (num)
					{
						case ColorType.Simple:
						{
							// -16777216 is 0xFF000000, a fully opaque alpha.
							x[l] = -16777216 | num18 | num17 | num16;
							break;
						}
						case ColorType.Mid:
						{
							x[l] = APDFGraphics.Blend(x[l], para | num18 | num17 | num16, blendModeEnum);
							break;
						}
						case ColorType.Full:
						{
							int point1 = x[l];
							// When Full was chosen only by the dim value, the mask byte defaults
							// to 255.
							byte num19 = (numArray1 == null ? (byte)255 : numArray1[point + l]);
							x[l] = APDFGraphics.Blend(point1, num19, para | num18 | num17 | num16, blendModeEnum, pDimValue);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same walk as Loop0_24Bit_BiL over 4-byte pixels, but the fourth byte is interpolated as
		/// source alpha and combined with the fill opacity. Mid is chosen from fill opacity and
		/// blend mode only.
		/// </summary>
		protected unsafe void Loop0_32Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fill = pPDFGraphics.FillOpacity;
			// Fill opacity sits in bits 8–15, so 255 becomes 65280, the same scale as an
			// interpolated channel sum.
			int para = fill << 8;
			byte[] numArray = (this.m_eTransparencyFlags == ADrawImage.MaskType.SMask ? null : pPDFGraphics.SMaskData);
			byte[] numArray1 = numArray;
			Mirilix.Utilities.Redline.BlendModeEnum blendModeEnum = pPDFGraphics.BlendMode;
			int width1 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType num = ColorType.Simple;
			if (pDimValue != -1 || numArray1 != null)
			{
				num = ColorType.Full;
			}
			else if (fill != 255 || blendModeEnum != 0)
			{
				num = ColorType.Mid;
			}
			int[] numArray2 = new int[width];
			int[] numArray3 = new int[width];
			int[] numArray4 = new int[width];
			int num1 = offsetX;
			for (int i = 0; i < width; i++)
			{
				float single = (float)num1 * xScale;
				numArray2[i] = (int)single * 4;
				numArray3[i] = numArray2[i] + 4;
				numArray4[i] = (byte)((single - (float)((int)single)) * 16f);
				num1++;
			}
			for (int j = width - 1; j > -1 && numArray3[j] >= this.m_iWidth * 4; j--)
			{
				numArray3[j] = numArray2[j];
				numArray4[j] = 0;
			}
			byte[] mOData = this.m_oData;
			for (int k = height - 1; k >= 0; k--)
			{
				int point = (pBmpRect.Y + k) * width1 + pBmpRect.X;
				int* x = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)k * (long)stride);
				float single1 = (float)offsetY + (float)k * yScale;
				int num2 = (int)single1;
				int num3 = num2 + 1;
				if (num3 == this.m_iHeight)
				{
					num3 = num2;
				}
				int single2 = (int)((single1 - (float)num2) * 16f);
				int single3 = 16 - single2;
				num2 = num2 * this.m_iStride;
				num3 = num3 * this.m_iStride;
				for (int l = 0; l < width; l++)
				{
					int num4 = numArray4[l];
					int num5 = num4 * single3;
					int num6 = num4 * single2;
					int num7 = 16 - num4;
					int num8 = num7 * single3;
					int num9 = num7 * single2;
					int num10 = numArray2[l];
					int num11 = numArray3[l];
					int num12 = num2 + num10;
					int num13 = num3 + num10;
					int num14 = num2 + num11;
					int num15 = num3 + num11;
					int num16 = ((int)mOData[num12] * num8 + (int)mOData[num13] * num9 + (int)mOData[num14] * num5 + (int)mOData[num15] * num6 & 65280) >> 8;
					int num17 = (int)mOData[num12 + 1] * num8 + (int)mOData[num13 + 1] * num9 + (int)mOData[num14 + 1] * num5 + (int)mOData[num15 + 1] * num6 & 65280;
					int num18 = ((int)mOData[num12 + 2] * num8 + (int)mOData[num13 + 2] * num9 + (int)mOData[num14 + 2] * num5 + (int)mOData[num15 + 2] * num6 & 65280) << 8;
					int num19;
					int num20 = para;
					// Zero fill opacity leaves the destination pixel untouched.
					if (num20 == 0)
					{
						continue;
					}
					// At full fill the interpolated alpha is used as is and moved into bits 24–31.
					if (num20 == 65280)
					{
						num19 = ((int)mOData[num12 + 3] * num8 + (int)mOData[num13 + 3] * num9 + (int)mOData[num14 + 3] * num5 + (int)mOData[num15 + 3] * num6 & 65280) << 16;
					}
					else
					{
						// Otherwise the source alpha is combined with the fill: a zero source
						// alpha skips the pixel, and a full one takes the fill alone.
						num19 = (int)mOData[num12 + 3] * num8 + (int)mOData[num13 + 3] * num9 + (int)mOData[num14 + 3] * num5 + (int)mOData[num15 + 3] * num6 & 65280;
						int num21 = num19;
						if (num21 == 0)
						{
							continue;
						}
						if (num21 == 65280)
						{
							num19 = para << 16;
						}
						else
						{
							// Alpha*256 times fill*256 leaves alpha*fill/256 in the top byte. For
							// example, alpha 128 and fill 128 give 0x40000000, which is alpha 64.
							num19 = num19 * para & -16777216;
						}
					}
					switch (num)
					{
						// Simple is only reachable at full fill, so an opaque interpolated alpha
						// is written directly and anything less is blended.
						case ColorType.Simple:
						{
							if (num19 != -16777216)
							{
								x[l] = APDFGraphics.Blend(x[l], num19 | num18 | num17 | num16, blendModeEnum);
							}
							else
							{
								x[l] = -16777216 | num18 | num17 | num16;
							}
							break;
						}
						case ColorType.Mid:
						{
							x[l] = APDFGraphics.Blend(x[l], num19 | num18 | num17 | num16, blendModeEnum);
							break;
						}
						case ColorType.Full:
						{
							int point1 = x[l];
							byte num22 = (numArray1 == null ? (byte)255 : numArray1[point + l]);
							x[l] = APDFGraphics.Blend(point1, num22, num19 | num18 | num17 | num16, blendModeEnum, pDimValue);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Bilinear scale of a packed 1-bit source, mirrored vertically, using float weights
		/// instead of sixteenths. The weights of the set neighbours add up to a coverage between 0
		/// and 1, which selects a colour from fwk. pDimValue does not select Full here and is used
		/// only when a mask does.
		/// </summary>
		protected unsafe void Loop0Flip_1Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (this.m_eTransparencyFlags == ADrawImage.MaskType.SMask ? null : pPDFGraphics.SMaskData);
			byte[] numArray = sMaskData;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width1 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType num = ColorType.Simple;
			if (numArray != null)
			{
				num = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != 0 || this.m_eTransparencyFlags != 0)
			{
				num = ColorType.Mid;
			}
			// Column positions are in pixels, not bytes; the byte and bit are found per pixel in
			// the inner loop.
			int[] numArray1 = new int[width];
			int[] numArray2 = new int[width];
			float[] numArray3 = new float[width];
			int num1 = offsetX;
			for (int i = 0; i < width; i++)
			{
				float single = (float)num1 * xScale;
				numArray1[i] = (int)single;
				numArray2[i] = numArray1[i] + 1;
				numArray3[i] = single - (float)numArray1[i];
				num1++;
			}
			// Same right-edge clamp as the byte formats, compared in pixels.
			for (int j = width - 1; j > -1 && numArray2[j] >= this.m_iWidth; j--)
			{
				numArray2[j] = numArray1[j];
				numArray3[j] = 0f;
			}
			int num2 = 0;
			byte[] mOData = this.m_oData;
			for (int k = height - 1; k >= 0; k--)
			{
				int point = (pBmpRect.Y + k) * width1 + pBmpRect.X;
				int* x = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)k * (long)stride);
				// num2 counts from the first row drawn, which is the bottom one, so that row reads
				// source row offsetY and the image comes out mirrored.
				float single1 = (float)offsetY + (float)(num2++) * yScale;
				int num3 = (int)single1;
				int num4 = num3 + 1;
				if (num4 == this.m_iHeight)
				{
					num4 = num3;
				}
				float single2 = single1 - (float)num3;
				float single3 = 1f - single2;
				num3 = num3 * this.m_iStride;
				num4 = num4 * this.m_iStride;
				for (int l = 0; l < width; l++)
				{
					float item = numArray3[l];
					float single4 = 1f - item;
					int num5 = numArray1[l];
					int num6 = numArray2[l];
					// Bits are packed most significant first: pixel x lies in byte x >> 3 under
					// mask 1 << (7 - x % 8). For example, pixel 10 is in byte 1 under mask 0x20.
					int num7 = 1 << (~num5 & 7);
					int num8 = 1 << (~num6 & 7);
					num5 = num5 >> 3;
					num6 = num6 >> 3;
					// Coverage is the sum of the bilinear weights of the set neighbours; with all
					// four set it is 1.
					float single5 = (((mOData[num3 + num5] & num7) == 0 ? 0f : single4 * single3) + ((mOData[num4 + num5] & num7) == 0 ? 0f : single4 * single2)) + ((mOData[num3 + num6] & num8) == 0 ? 0f : item * single3) + ((mOData[num4 + num6] & num8) == 0 ? 0f : item * single2);
					switch (num)
					{
						case ColorType.Simple:
						{
							// Coverage times 100 indexes fwk, so entries 0 through 100 are read.
							x[l] = this.fwk[(int)(single5 * 100f)];
							break;
						}
						case ColorType.Mid:
						{
							x[l] = APDFGraphics.Blend(x[l], this.fwk[(int)(single5 * 100f)], blendMode);
							break;
						}
						case ColorType.Full:
						{
							int point1 = x[l];
							byte num9 = (numArray == null ? (byte)255 : numArray[point + l]);
							x[l] = APDFGraphics.Blend(point1, num9, this.fwk[(int)(single5 * 100f)], blendMode, pDimValue);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Bilinear scale of 8-bit indices, mirrored vertically: each of the four source bytes is
		/// looked up in a palette before interpolation, so channels are mixed in ARGB space.
		/// </summary>
		protected unsafe void Loop0Flip_8Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int num;
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = (this.m_eTransparencyFlags == ADrawImage.MaskType.SMask ? null : pPDFGraphics.SMaskData);
			byte[] numArray = sMaskData;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width1 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType num3 = ColorType.Simple;
			if (numArray != null)
			{
				num3 = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != 0 || this.m_eTransparencyFlags != 0)
			{
				num3 = ColorType.Mid;
			}
			// Fill opacity and pDimValue go into this palette; the Full branch passes -1 as its
			// dim argument, and pDimValue does not select Full.
			int[] numArray1 = this.BuildTempPalette(fillOpacity, pDimValue);
			int[] numArray2 = new int[width];
			int[] numArray3 = new int[width];
			int[] numArray4 = new int[width];
			int num4 = offsetX;
			for (int i = 0; i < width; i++)
			{
				float single = (float)num4 * xScale;
				numArray2[i] = (int)single;
				numArray3[i] = numArray2[i] + 1;
				numArray4[i] = (byte)((single - (float)((int)single)) * 16f);
				num4++;
			}
			// Right-edge clamp in pixels, since each source pixel is one byte.
			for (int j = width - 1; j > -1 && numArray3[j] >= this.m_iWidth; j--)
			{
				numArray3[j] = numArray2[j];
				numArray4[j] = 0;
			}
			int num5 = 0;
			byte[] mOData = this.m_oData;
			for (int k = height - 1; k >= 0; k--)
			{
				int point = (pBmpRect.Y + k) * width1 + pBmpRect.X;
				int* x = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)k * (long)stride);
				float single1 = (float)offsetY + (float)(num5++) * yScale;
				int num6 = (int)single1;
				int num7 = num6 + 1;
				if (num7 == this.m_iHeight)
				{
					num7 = num6;
				}
				int single2 = (int)((single1 - (float)num6) * 16f);
				int single3 = 16 - single2;
				num6 = num6 * this.m_iStride;
				num7 = num7 * this.m_iStride;
				for (int l = 0; l < width; l++)
				{
					int num8 = numArray4[l];
					int num9 = num8 * single3;
					int num10 = num8 * single2;
					int num11 = 16 - num8;
					int num12 = num11 * single3;
					int num13 = num11 * single2;
					int num14 = numArray2[l];
					int num15 = numArray3[l];
					int item = numArray1[mOData[num6 + num14]];
					int num16 = numArray1[mOData[num6 + num15]];
					int item1 = numArray1[mOData[num7 + num14]];
					int num17 = numArray1[mOData[num7 + num15]];
					// Each channel is weighted in place inside the palette ARGB int, so its sum
					// sits 8 bits higher; the mask and >> 8 bring it back. Green sums reach
					// 0xFF0000.
					int num18 = ((item & 255) * num12 + (item1 & 255) * num13 + (num16 & 255) * num9 + (num17 & 255) * num10 & 65280) >> 8;
					int num19 = ((item & 65280) * num12 + (item1 & 65280) * num13 + (num16 & 65280) * num9 + (num17 & 65280) * num10 & 16711680) >> 8;
					// The red sum can reach 0xFF000000 and wrap negative; shifting before masking
					// discards the sign-extended bits.
					int num20 = (item & 16711680) * num12 + (item1 & 16711680) * num13 + (num16 & 16711680) * num9 + (num17 & 16711680) * num10 >> 8 & 16711680;
					switch (num3)
					{
						case ColorType.Simple:
						{
							x[l] = -16777216 | num20 | num19 | num18;
							break;
						}
						case ColorType.Mid:
						{
							// Alpha is first moved down to bits 16–23 so that its weighted sum
							// lands in bits 24–31; Simple skips this and writes opaque pixels.
							num = (item >> 8 & 16711680) * num12 + (item1 >> 8 & 16711680) * num13 + (num16 >> 8 & 16711680) * num9 + (num17 >> 8 & 16711680) * num10 & -16777216;
							x[l] = APDFGraphics.Blend(x[l], num | num20 | num19 | num18, blendMode);
							break;
						}
						case ColorType.Full:
						{
							num = (item >> 8 & 16711680) * num12 + (item1 >> 8 & 16711680) * num13 + (num16 >> 8 & 16711680) * num9 + (num17 >> 8 & 16711680) * num10 & -16777216;
							int point1 = x[l];
							byte num22 = (numArray == null ? (byte)255 : numArray[point + l]);
							x[l] = APDFGraphics.Blend(point1, num22, num | num20 | num19 | num18, blendMode, -1);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Vertically mirrored twin of Loop0_24Bit_BiL, with identical sampling, channel layout and
		/// mode choice.
		/// </summary>
		protected unsafe void Loop0Flip_24Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fill = pPDFGraphics.FillOpacity;
			int para = fill << 24;
			byte[] numArray = (this.m_eTransparencyFlags == ADrawImage.MaskType.SMask ? null : pPDFGraphics.SMaskData);
			byte[] numArray1 = numArray;
			Mirilix.Utilities.Redline.BlendModeEnum blendModeEnum = pPDFGraphics.BlendMode;
			int width1 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType num = ColorType.Simple;
			if (pDimValue != -1 || numArray1 != null)
			{
				num = ColorType.Full;
			}
			else if (fill != 255 || blendModeEnum != 0 || this.m_eTransparencyFlags != 0)
			{
				num = ColorType.Mid;
			}
			int[] numArray2 = new int[width];
			int[] numArray3 = new int[width];
			int[] numArray4 = new int[width];
			int num1 = offsetX;
			for (int i = 0; i < width; i++)
			{
				float single = (float)num1 * xScale;
				numArray2[i] = (int)single * 3;
				numArray3[i] = numArray2[i] + 3;
				numArray4[i] = (byte)((single - (float)((int)single)) * 16f);
				num1++;
			}
			for (int j = width - 1; j > -1 && numArray3[j] >= this.m_iWidth * 3; j--)
			{
				numArray3[j] = numArray2[j];
				numArray4[j] = 0;
			}
			int num2 = 0;
			byte[] mOData = this.m_oData;
			for (int k = height - 1; k >= 0; k--)
			{
				int point = (pBmpRect.Y + k) * width1 + pBmpRect.X;
				int* x = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)k * (long)stride);
				// num2 starts at 0 on the bottom row, which produces the mirroring.
				float single1 = (float)offsetY + (float)(num2++) * yScale;
				int num3 = (int)single1;
				int num4 = num3 + 1;
				if (num4 == this.m_iHeight)
				{
					num4 = num3;
				}
				int single2 = (int)((single1 - (float)num3) * 16f);
				int single3 = 16 - single2;
				num3 = num3 * this.m_iStride;
				num4 = num4 * this.m_iStride;
				for (int l = 0; l < width; l++)
				{
					int num5 = numArray4[l];
					int num6 = num5 * single3;
					int num7 = num5 * single2;
					int num8 = 16 - num5;
					int num9 = num8 * single3;
					int num10 = num8 * single2;
					int num11 = numArray2[l];
					int num12 = numArray3[l];
					int num13 = num3 + num11;
					int num14 = num4 + num11;
					int num15 = num3 + num12;
					int num16 = num4 + num12;
					int num17 = ((int)mOData[num13] * num9 + (int)mOData[num14] * num10 + (int)mOData[num15] * num6 + (int)mOData[num16] * num7 & 65280) >> 8;
					int num18 = (int)mOData[num13 + 1] * num9 + (int)mOData[num14 + 1] * num10 + (int)mOData[num15 + 1] * num6 + (int)mOData[num16 + 1] * num7 & 65280;
					int num19 = ((int)mOData[num13 + 2] * num9 + (int)mOData[num14 + 2] * num10 + (int)mOData[num15 + 2] * num6 + (int)mOData[num16 + 2] * num7 & 65280) << 8;
					switch (num)
					{
						case ColorType.Simple:
						{
							x[l] = -16777216 | num19 | num18 | num17;
							break;
						}
						case ColorType.Mid:
						{
							x[l] = APDFGraphics.Blend(x[l], para | num19 | num18 | num17, blendModeEnum);
							break;
						}
						case ColorType.Full:
						{
							int point1 = x[l];
							byte num20 = (numArray1 == null ? (byte)255 : numArray1[point + l]);
							x[l] = APDFGraphics.Blend(point1, num20, para | num19 | num18 | num17, blendModeEnum, pDimValue);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Vertically mirrored twin of Loop0_32Bit_BiL, with the same alpha and fill handling.
		/// </summary>
		protected unsafe void Loop0Flip_32Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fill = pPDFGraphics.FillOpacity;
			int para = fill << 8;
			byte[] numArray = (this.m_eTransparencyFlags == ADrawImage.MaskType.SMask ? null : pPDFGraphics.SMaskData);
			byte[] numArray1 = numArray;
			Mirilix.Utilities.Redline.BlendModeEnum blendModeEnum = pPDFGraphics.BlendMode;
			int width1 = pPDFGraphics.BackgroundRectangle.Width;
			ColorType num = ColorType.Simple;
			if (pDimValue != -1 || numArray1 != null)
			{
				num = ColorType.Full;
			}
			else if (fill != 255 || blendModeEnum != 0)
			{
				num = ColorType.Mid;
			}
			int[] numArray2 = new int[width];
			int[] numArray3 = new int[width];
			int[] numArray4 = new int[width];
			int num1 = offsetX;
			for (int i = 0; i < width; i++)
			{
				float single = (float)num1 * xScale;
				numArray2[i] = (int)single * 4;
				numArray3[i] = numArray2[i] + 4;
				numArray4[i] = (byte)((single - (float)((int)single)) * 16f);
				num1++;
			}
			for (int j = width - 1; j > -1 && numArray3[j] >= this.m_iWidth * 4; j--)
			{
				numArray3[j] = numArray2[j];
				numArray4[j] = 0;
			}
			int num2 = 0;
			byte[] mOData = this.m_oData;
			for (int k = height - 1; k >= 0; k--)
			{
				int point = (pBmpRect.Y + k) * width1 + pBmpRect.X;
				int* x = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)k * (long)stride);
				float single1 = (float)offsetY + (float)(num2++) * yScale;
				int num3 = (int)single1;
				int num4 = num3 + 1;
				if (num4 == this.m_iHeight)
				{
					num4 = num3;
				}
				int single2 = (int)((single1 - (float)num3) * 16f);
				int single3 = 16 - single2;
				num3 = num3 * this.m_iStride;
				num4 = num4 * this.m_iStride;
				for (int l = 0; l < width; l++)
				{
					int num5 = numArray4[l];
					int num6 = num5 * single3;
					int num7 = num5 * single2;
					int num8 = 16 - num5;
					int num9 = num8 * single3;
					int num10 = num8 * single2;
					int num11 = numArray2[l];
					int num12 = numArray3[l];
					int num13 = num3 + num11;
					int num14 = num4 + num11;
					int num15 = num3 + num12;
					int num16 = num4 + num12;
					int num17 = ((int)mOData[num13] * num9 + (int)mOData[num14] * num10 + (int)mOData[num15] * num6 + (int)mOData[num16] * num7 & 65280) >> 8;
					int num18 = (int)mOData[num13 + 1] * num9 + (int)mOData[num14 + 1] * num10 + (int)mOData[num15 + 1] * num6 + (int)mOData[num16 + 1] * num7 & 65280;
					int num19 = ((int)mOData[num13 + 2] * num9 + (int)mOData[num14 + 2] * num10 + (int)mOData[num15 + 2] * num6 + (int)mOData[num16 + 2] * num7 & 65280) << 8;
					int num20;
					int num21 = para;
					// Zero fill skips the pixel, and full fill keeps the interpolated alpha.
					// Otherwise alpha is multiplied by fill, a zero source alpha is skipped, and a
					// full source alpha is replaced by the fill.
					if (num21 == 0)
					{
						continue;
					}
					if (num21 == 65280)
					{
						num20 = ((int)mOData[num13 + 3] * num9 + (int)mOData[num14 + 3] * num10 + (int)mOData[num15 + 3] * num6 + (int)mOData[num16 + 3] * num7 & 65280) << 16;
					}
					else
					{
						num20 = (int)mOData[num13 + 3] * num9 + (int)mOData[num14 + 3] * num10 + (int)mOData[num15 + 3] * num6 + (int)mOData[num16 + 3] * num7 & 65280;
						int num22 = num20;
						if (num22 == 0)
						{
							continue;
						}
						if (num22 == 65280)
						{
							num20 = para << 16;
						}
						else
						{
							num20 = num20 * para & -16777216;
						}
					}
					switch (num)
					{
						case ColorType.Simple:
						{
							// Fully opaque results bypass Blend.
							if (num20 != -16777216)
							{
								x[l] = APDFGraphics.Blend(x[l], num20 | num19 | num18 | num17, blendModeEnum);
							}
							else
							{
								x[l] = -16777216 | num19 | num18 | num17;
							}
							break;
						}
						case ColorType.Mid:
						{
							x[l] = APDFGraphics.Blend(x[l], num20 | num19 | num18 | num17, blendModeEnum);
							break;
						}
						case ColorType.Full:
						{
							int point1 = x[l];
							// Mask byte for this pixel, or 255 when only the dim value selected
							// Full.
							byte num23 = (numArray1 == null ? (byte)255 : numArray1[point + l]);
							x[l] = APDFGraphics.Blend(point1, num23, num20 | num19 | num18 | num17, blendModeEnum, pDimValue);
							break;
						}
					}
				}
			}
		}
	}
}
