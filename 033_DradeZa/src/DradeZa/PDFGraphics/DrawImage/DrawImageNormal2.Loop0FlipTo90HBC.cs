/*
 * Resamples a source image held in m_oData (1, 8, 24 or 32 bits per pixel, rows m_iStride bytes
 * apart) into the int pixels of a locked bitmap by box filtering, so each destination pixel is the
 * area-weighted sum of the source pixels it covers. Each method first precomputes every
 * destination column's first and last source index and the fractional weights of those two edges,
 * then walks destination rows while moving a fractional source position. Edge weights live in
 * per-axis arrays that start at 1 and are shared across the loop. The Loop0Flip methods fill
 * destination rows from the bottom up, flipping the image vertically; Loop90 maps destination
 * columns, right to left, to source rows, rotating it. Each result is written directly or passed
 * to BlendPixel, depending on opacity, blend mode and soft mask.
 */
namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Downsamples a 1-bit image: each destination pixel adds up the weights of the set bits
		/// under its source box, scales that sum to 0..100 and looks the result up in fwk.
		/// </summary>
		protected unsafe void Loop0Flip_1Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// The graphics state's soft mask is used only when this image's own transparency type
			// is not SMask; when a mask is present it forces the Full path, which blends with a
			// per-pixel mask byte.
			byte[] sMaskData = this.m_eTransparencyFlags != (DradeZa.PDFGraphics.DrawImage.ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple;
			// Simple overwrites destination pixels. Mid blends through BlendPixel when opacity is
			// below 255, the blend mode is not Norm or transparency flags are set. Full also
			// passes a mask byte.
			if (sMaskData != null)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != Mirilix.Utilities.Redline.BlendModeEnum.Norm || m_eTransparencyFlags != 0)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid;
			}
			// Box size in source pixels per destination pixel on each axis, kept at 1 or more so
			// every destination pixel covers at least one source pixel.
			var num = System.Math.Max(yScale, 1f);
			var num2 = System.Math.Max(xScale, 1f);
			// Full coverage gives a weight sum of num2*num, so this factor maps the sum onto
			// 0..100; with a 2x2 box, four set bits give 4 * 100/4 = 100.
			var num3 = 100f / (num2 * num);
			var array = new int[width];
			var array2 = new int[width];
			var array3 = new float[width];
			var array4 = new float[width];
			// Row and column weights start at 1 so interior source pixels count fully; only box
			// edges are overwritten with fractional coverage. The spare slot takes the row end
			// index, which is stored before clamping and can equal m_iHeight.
			var array5 = new float[m_iHeight + 1];
			var array6 = new float[m_iWidth + 1];
			var num4 = m_iHeight;
			while (num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			var num5 = m_iWidth;
			while (num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			// For each destination column, stores the first and last source column and the
			// coverage of those two edges. Example: start 2.3 with step 1.5 ends at 3.8, giving
			// columns 2..3 with weights 0.7 and 0.8.
			var num6 = offsetX * xScale;
			for (var i = 0; i < width; i++)
			{
				var num7 = num6 + num2;
				var num8 = (int)num6;
				var num9 = (int)num7;
				array3[i] = 1f - (num6 - num8);
				// A box past the right edge is clamped to the last source column with full weight,
				// so reads stop at m_iWidth-1.
				if (num9 >= m_iWidth)
				{
					array4[i] = 1f;
					num9 = m_iWidth - 1;
				}
				else
				{
					array4[i] = num7 - num9;
				}
				array[i] = num8;
				array2[i] = num9;
				num6 = num7;
			}
			// Source y grows by num per destination row while destination rows run from height-1
			// down to 0, so the first source rows land at the bottom.
			var num10 = (float)offsetY;
			var oData = m_oData;
			var height2 = height - 1;
			while (height2 >= 0)
			{
				// Offset of this destination row's first pixel in the soft mask, which is laid out
				// with the background rectangle's width.
				var num11 = (pBmpRect.Y + height2) * width2 + pBmpRect.X;
				var ptr = (int*)((byte*)(void*)bmpData.Scan0 + height2 * stride);
				var num12 = num10 + num;
				var num13 = (int)num10;
				var num14 = (int)num12;
				// Start and end row weights are written before the clamp below. Example: y 2.0
				// with step 1 covers rows 2..3 with weights 1 and 0, so row 3 adds nothing.
				array5[num13] = 1f - (num10 - num13);
				array5[num14] = num12 - num14;
				if (num14 >= m_iHeight)
				{
					num14 = m_iHeight - 1;
				}
				num10 = num12;
				var num15 = num13 * m_iStride;
				for (var j = 0; j < width; j++)
				{
					var num16 = array[j];
					var num17 = array2[j];
					// Each column rewrites its own two edge weights before summing. Only span
					// edges are ever overwritten, so one shared array serves every column and row.
					array6[num16] = array3[j];
					array6[num17] = array4[j];
					var num18 = num15;
					var num19 = 0f;
					for (int k = num13; k <= num14; k++)
					{
						for (var l = num16; l <= num17; l++)
						{
							// Bits are read most significant first: ~l & 7 equals 7 - l % 8, so
							// column 10 tests byte 1 with mask 0x20.
							if ((oData[num18 + (l >> 3)] & (1 << (~l & 7))) > 0)
							{
								num19 += array6[l] * array5[k];
							}
						}

						num18 += m_iStride;
					}

					switch (colorType)
					{
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple:
							// The cast truncates, so partial coverage rounds down to the next
							// lower fwk entry.
							ptr[j] = fwk[(int)(num19 * num3)];
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j], fwk[(int)(num19 * num3)], blendMode);
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j], (byte)((sMaskData != null) ? sMaskData[num11 + j] : 255u), fwk[(int)(num19 * num3)], blendMode, -1);
							break;
					}
				}

				height2--;
			}
		}

		/// <summary>
		/// Downsamples an 8-bit indexed image through a palette from BuildTempPalette, averaging
		/// each ARGB channel by area weight.
		/// </summary>
		protected unsafe void Loop0Flip_8Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = this.m_eTransparencyFlags != (DradeZa.PDFGraphics.DrawImage.ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple;
			if (sMaskData != null)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != Mirilix.Utilities.Redline.BlendModeEnum.Norm || m_eTransparencyFlags != 0)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid;
			}
			var num = System.Math.Max(yScale, 1f);
			var num2 = System.Math.Max(xScale, 1f);
			// Plain 1/area normalization turns the weighted channel sums into averages.
			var num3 = 1f / (num2 * num);
			var array = new int[width];
			var array2 = new int[width];
			var array3 = new float[width];
			var array4 = new float[width];
			var array5 = new float[m_iHeight + 1];
			var array6 = new float[m_iWidth + 1];
			var num4 = m_iHeight;
			while (num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			var num5 = m_iWidth;
			while (num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			var num6 = offsetX * xScale;
			for (var i = 0; i < width; i++)
			{
				var num7 = num6 + num2;
				var num8 = (int)num6;
				var num9 = (int)num7;
				array3[i] = 1f - (num6 - num8);
				if (num9 >= m_iWidth)
				{
					array4[i] = 1f;
					num9 = m_iWidth - 1;
				}
				else
				{
					array4[i] = num7 - num9;
				}
				array[i] = num8;
				array2[i] = num9;
				num6 = num7;
			}
			var num10 = (float)offsetY;
			// Fill opacity and pDimValue go into the palette here rather than into BlendPixel,
			// which receives -1 below.
			var array7 = BuildTempPalette(fillOpacity, pDimValue);
			var array8 = new int[256];
			var array9 = new int[256];
			var array10 = new int[256];
			var array11 = new int[256];
			// Palette colour channels are split into their bits in place, so the weighted sums
			// stay in shifted form, and the mask after scaling picks out each channel. Alpha is
			// kept as 0..255 and shifted back into the top byte.
			for (var m = 0; m < array7.Length; m++)
			{
				var num11 = array7[m];
				array10[m] = num11 & 0xFF;
				array9[m] = num11 & 0xFF00;
				array8[m] = num11 & 0xFF0000;
				array11[m] = (int)((uint)num11 >> 24);
			}
			var oData = m_oData;
			var height2 = height - 1;
			while (height2 >= 0)
			{
				var num12 = (pBmpRect.Y + height2) * width2 + pBmpRect.X;
				var ptr = (int*)((byte*)(void*)bmpData.Scan0 + height2 * stride);
				var num13 = num10 + num;
				var num14 = (int)num10;
				var num15 = (int)num13;
				array5[num14] = 1f - (num10 - num14);
				array5[num15] = num13 - num15;
				if (num15 >= m_iHeight)
				{
					num15 = m_iHeight - 1;
				}
				num10 = num13;
				var num16 = num14 * m_iStride;
				for (var n = 0; n < width; n++)
				{
					var num17 = array[n];
					var num18 = array2[n];
					array6[num17] = array3[n];
					array6[num18] = array4[n];
					var num19 = num16;
					var num20 = 0f;
					var num21 = 0f;
					var num22 = 0f;
					var num23 = 0f;
					for (var num24 = num14; num24 <= num15; num24++)
					{
						for (var num25 = num17; num25 <= num18; num25++)
						{
							var num26 = array6[num25] * array5[num24];
							num20 += (float)array10[oData[num19 + num25]] * num26;
							num21 += (float)array9[oData[num19 + num25]] * num26;
							num22 += (float)array8[oData[num19 + num25]] * num26;
							// Alpha is summed only when colorType is nonzero; the Simple case
							// below ignores it and writes alpha 0xFF.
							if (colorType != 0)
							{
								num23 += (float)array11[oData[num19 + num25]] * num26;
							}
						}

						num19 += m_iStride;
					}

					switch (colorType)
					{
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple:
							// Masking drops fractions carried below each channel. Example: two
							// equally weighted greens 0x10 and 0x11 are held as 0x1000 and 0x1100;
							// their average 0x1080 masked with 0xFF00 gives 0x1000.
							ptr[n] = (-16777216 | (((int)(num22 * num3))&0xff0000) | (((int)(num21 * num3))&0xff00) |
							         (((int)(num20 * num3))&0xff));
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid:
							ptr[n] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[n],
								(((int)(num23 * num3))<<24) | (((int)(num22 * num3))&0xff0000) |
								(((int)(num21 * num3))&0xff00) | (((int)(num20 * num3))&0xff), blendMode);
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full:
							ptr[n] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[n],
								(byte)((sMaskData != null) ? sMaskData[num12 + n] : 255u),
								(((int)(num23 * num3))<<24) | (((int)(num22 * num3))&0xff0000) |
								(((int)(num21 * num3))&0xff00) | (((int)(num20 * num3))&0xff), blendMode, -1);
							break;
					}
				}

				height2--;
			}
		}

		/// <summary>
		/// Downsamples 24-bit pixels stored as three bytes each, using fill opacity as the alpha of
		/// every output pixel.
		/// </summary>
		protected unsafe void Loop0Flip_24Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int num = pPDFGraphics.FillOpacity;
			byte[] sMaskData = this.m_eTransparencyFlags != (DradeZa.PDFGraphics.DrawImage.ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple;
			// A dim value other than -1 also forces Full, the only path here that passes pDimValue
			// on to BlendPixel.
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full;
			}
			else if (num != 255 || blendMode != Mirilix.Utilities.Redline.BlendModeEnum.Norm || m_eTransparencyFlags != 0)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid;
			}

			// Fill opacity is moved into the alpha byte once so each output pixel can OR it in;
			// 255 becomes 0xFF000000.
			num <<= 24;
			var num2 = System.Math.Max(yScale, 1f);
			var num3 = System.Math.Max(xScale, 1f);
			var num4 = 1f / (num3 * num2);
			var array = new int[width];
			var array2 = new int[width];
			var array3 = new float[width];
			var array4 = new float[width];
			var array5 = new float[m_iHeight + 1];
			var array6 = new float[m_iWidth + 1];
			var num5 = m_iHeight;
			while (num5 >= 0)
			{
				array5[num5] = 1f;
				num5--;
			}
			var num6 = m_iWidth;
			while (num6 >= 0)
			{
				array6[num6] = 1f;
				num6--;
			}
			var num7 = offsetX * xScale;
			for (var i = 0; i < width; i++)
			{
				var num8 = num7 + num3;
				var num9 = (int)num7;
				var num10 = (int)num8;
				array3[i] = 1f - (num7 - num9);
				if (num10 >= m_iWidth)
				{
					array4[i] = 1f;
					num10 = m_iWidth - 1;
				}
				else
				{
					array4[i] = num8 - num10;
				}
				array[i] = num9;
				array2[i] = num10;
				num7 = num8;
			}
			var num11 = (float)offsetY;
			var oData = m_oData;
			var height2 = height - 1;
			while (height2 >= 0)
			{
				var num12 = (pBmpRect.Y + height2) * width2 + pBmpRect.X;
				var ptr = (int*)((byte*)(void*)bmpData.Scan0 + height2 * stride);
				var num13 = num11 + num2;
				var num14 = (int)num11;
				var num15 = (int)num13;
				array5[num14] = 1f - (num11 - num14);
				array5[num15] = num13 - num15;
				if (num15 >= m_iHeight)
				{
					num15 = m_iHeight - 1;
				}
				num11 = num13;
				var num16 = num14 * m_iStride;
				for (var j = 0; j < width; j++)
				{
					var num17 = array[j];
					var num18 = array2[j];
					array6[num17] = array3[j];
					array6[num18] = array4[j];
					var num19 = num16;
					var num20 = 0f;
					var num21 = 0f;
					var num22 = 0f;
					for (int k = num14; k <= num15; k++)
					{
						for (var l = num17; l <= num18; l++)
						{
							var num23 = array6[l] * array5[k];
							var num24 = num19 + l * 3;
							num20 += (oData[num24] * num23);
							num21 += (oData[num24 + 1] * num23);
							num22 += (oData[num24 + 2] * num23);
						}

						num19 += m_iStride;
					}

					switch (colorType)
					{
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple:
							// Repeated *256 packs the third byte's average into bits 16..23, the
							// second's into 8..15 and the first's into 0..7, with no masking.
							ptr[j] = num | (((int)(num22 * num4)) * 256 | ((int)(num21 * num4))) * 256 |
							          ((int)(num20 * num4));
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j],
								num | (((int)(num22 * num4)) * 256 | ((int)(num21 * num4))) * 256 |
								 ((int)(num20 * num4)), blendMode);
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j],
								(byte)((sMaskData != null) ? sMaskData[num12 + j] : 255u),
								num | (((int)(num22 * num4)) * 256 | ((int)(num21 * num4))) * 256 |
								 ((int)(num20 * num4)), blendMode, pDimValue);
							break;
					}
				}

				height2--;
			}
		}

		/// <summary>
		/// Downsamples 32-bit pixels whose fourth byte is alpha, combining the averaged alpha with
		/// fill opacity and leaving the destination unchanged where the result is fully
		/// transparent.
		/// </summary>
		protected unsafe void Loop0Flip_32Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = this.m_eTransparencyFlags != (DradeZa.PDFGraphics.DrawImage.ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple;
			if (pDimValue != -1 || sMaskData != null)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != Mirilix.Utilities.Redline.BlendModeEnum.Norm)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid;
			}

			var num = System.Math.Max(yScale, 1f);
			var num2 = System.Math.Max(xScale, 1f);
			var num3 = 1f / (num2 * num);
			var array = new int[width];
			var array2 = new int[width];
			var array3 = new float[width];
			var array4 = new float[width];
			var array5 = new float[m_iHeight + 1];
			var array6 = new float[m_iWidth + 1];
			var num4 = m_iHeight;
			while (num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			var num5 = m_iWidth;
			while (num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			var num6 = offsetX * xScale;
			for (var i = 0; i < width; i++)
			{
				var num7 = num6 + num2;
				var num8 = (int)num6;
				var num9 = (int)num7;
				array3[i] = 1f - (num6 - num8);
				if (num9 >= m_iWidth)
				{
					array4[i] = 1f;
					num9 = m_iWidth - 1;
				}
				else
				{
					array4[i] = num7 - num9;
				}
				array[i] = num8;
				array2[i] = num9;
				num6 = num7;
			}
			var num10 = (float)offsetY;
			var oData = m_oData;
			var height2 = height - 1;
			while (height2 >= 0)
			{
				var num11 = (pBmpRect.Y + height2) * width2 + pBmpRect.X;
				var ptr = (int*)((byte*)(void*)bmpData.Scan0 + height2 * stride);
				var num12 = num10 + num;
				var num13 = (int)num10;
				var num14 = (int)num12;
				array5[num13] = 1f - (num10 - num13);
				array5[num14] = num12 - num14;
				if (num14 >= m_iHeight)
				{
					num14 = m_iHeight - 1;
				}
				num10 = num12;
				var num15 = num13 * m_iStride;
				for (var j = 0; j < width; j++)
				{
					var num16 = array[j];
					var num17 = array2[j];
					array6[num16] = array3[j];
					array6[num17] = array4[j];
					var num18 = num15;
					var num19 = 0f;
					var num20 = 0f;
					var num21 = 0f;
					var num22 = 0f;
					int k;
					for (k = num13; k <= num14; k++)
					{
						int l;
						for (l = num16; l <= num17; l++)
						{
							var num23 = array6[l] * array5[k];
							var num24 = num18 + l * 4;
							num19 += (oData[num24] * num23);
							num20 += (oData[num24 + 1] * num23);
							num21 += (oData[num24 + 2] * num23);
							num22 += (oData[num24 + 3] * num23);
						}

						num18 += m_iStride;
					}

					// num25 ends up holding the output alpha in bits 8..15, so the two later *256
					// steps move it into the top byte. Opacity 0 leaves the destination pixel
					// untouched.
					var num25 = fillOpacity;
					if (num25 == 0)
					{
						continue;
					}

					if (num25 == 255)
					{
						num25 = ((byte)(num22 * num3 + 0.5f) * 256);
					}
					else
					{
						// Adding 0.5 rounds the averaged alpha; a rounded alpha of 0 skips the
						// pixel.
						num25 = (byte)(num22 * num3 + 0.5f);
						var alpha = num25;
						if (alpha == 0)
						{
							continue;
						}

						// Alpha and opacity are combined by keeping the product's high byte: alpha
						// 128 with opacity 200 gives 25600 = 0x6400, so the output alpha is 0x64 =
						// 100. Alpha 255 takes the opacity unchanged.
						num25 = ((alpha == 255) ? (fillOpacity << 8) : ((num25 * fillOpacity) & 0xFF00));
					}

					switch (colorType)
					{
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple:
							// 0xFF00 means fully opaque, so the pixel is written directly with
							// alpha 0xFF; any lower alpha is blended even on the Simple path.
							if (num25 == 65280)
							{
								ptr[j] = (-16777216 |
								          (((int)(num21 * num3)) * 256 | ((int)(num20 * num3))) * 256 |
								          ((int)(num19 * num3)));
							}
							else
							{
								ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j],
									(((num25 | ((int)(num21 * num3))) * 256 | ((int)(num20 * num3))) * 256 |
									 ((int)(num19 * num3))), blendMode);
							}

							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j],
								(((num25 | ((int)(num21 * num3))) * 256 | ((int)(num20 * num3))) * 256 |
								 ((int)(num19 * num3))), blendMode);
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full:
							ptr[j] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[j],
								(byte)((sMaskData != null) ? sMaskData[num11 + j] : 255u),
								(((num25 | ((int)(num21 * num3))) * 256 | ((int)(num20 * num3))) * 256 |
								 ((int)(num19 * num3))), blendMode, pDimValue);
							break;
					}
				}

				height2--;
			}
		}

		/// <summary>
		/// Rotated 1-bit variant: destination columns sample source rows and destination rows
		/// sample source columns. The column precompute therefore uses the vertical step and row
		/// weights, while each destination row moves along the source x axis.
		/// </summary>
		protected unsafe void Loop90_1Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = this.m_eTransparencyFlags != (DradeZa.PDFGraphics.DrawImage.ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int width2 = pPDFGraphics.BackgroundRectangle.Width;
			DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple;
			if (sMaskData != null)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != Mirilix.Utilities.Redline.BlendModeEnum.Norm || m_eTransparencyFlags != 0)
			{
				colorType = DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid;
			}
			var num = System.Math.Max(yScale, 1f);
			var num2 = System.Math.Max(xScale, 1f);
			var num3 = 100f / (num2 * num);
			var array = new int[width];
			var array2 = new int[width];
			var array3 = new float[width];
			var array4 = new float[width];
			var array5 = new float[m_iHeight + 1];
			var array6 = new float[m_iWidth + 1];
			var num4 = m_iHeight;
			while (num4 >= 0)
			{
				array5[num4] = 1f;
				num4--;
			}
			var num5 = m_iWidth;
			while (num5 >= 0)
			{
				array6[num5] = 1f;
				num5--;
			}
			// The source row position starts at -offsetY*yScale, and columns are filled from the
			// last one backward, so the first source rows land in the rightmost destination
			// column.
			var num6 = (float)(-offsetY) * yScale;
			var num7 = width;
			for (var i = 0; i < width; i++)
			{
				var num8 = num6 + num;
				var num9 = (int)num6;
				var num10 = (int)num8;
				var array7 = array3;
				int num11;
				num7 = (num11 = num7 - 1);
				array7[num11] = 1f - (num6 - num9);
				if (num10 >= m_iHeight)
				{
					array4[num7] = 1f;
					num10 = m_iHeight - 1;
				}
				else
				{
					array4[num7] = num8 - num10;
				}
				array[num7] = num9;
				array2[num7] = num10;
				num6 = num8;
			}
			// Destination rows run top to bottom, each covering the next num2-wide band of source
			// columns; its edge weights go into the column array before the inner loop.
			var num12 = (float)offsetX;
			var oData = m_oData;
			for (var j = 0; j < height; j++)
			{
				var num13 = (pBmpRect.Y + j) * width2 + pBmpRect.X;
				var ptr = (int*)((byte*)(void*)bmpData.Scan0 + j * stride);
				var num14 = num12 + num2;
				var num15 = (int)num12;
				var num16 = (int)num14;
				array6[num15] = 1f - (num12 - num15);
				array6[num16] = num14 - num16;
				if (num16 >= m_iWidth)
				{
					num16 = m_iWidth - 1;
				}
				num12 = num14;
				var num17 = 0;
				while (num17 < width)
				{
					var num18 = array[num17];
					var num19 = array2[num17];
					// Here the row edge weights come from the per-column precompute, the reverse
					// of the unrotated methods.
					array5[num18] = array3[num17];
					array5[num19] = array4[num17];
					var num20 = num18 * m_iStride;
					var num21 = 0f;
					for (var k = num18; k <= num19; k++)
					{
						var num22 = num15;
						while (num22 <= num16)
						{
							// Uses the same most-significant-first bit test as the unrotated 1-bit
							// method, with num22 as the source column.
							if ((oData[num20 + (num22 >> 3)] & (1 << (~num22 & 7))) > 0)
							{
								num21 += (array6[num22] * array5[k]);
							}

							num22++;
						}

						num20 += m_iStride;
					}

					switch (colorType)
					{
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Simple:
							ptr[num17] = fwk[(int)(num21 * num3)];
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Mid:
							ptr[num17] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[num17],
								fwk[(int)(num21 * num3)], blendMode);
							break;
						case DradeZa.PDFGraphics.DrawImage.ADrawImage.ColorType.Full:
							// Mask bytes are still indexed by destination row and column, whatever
							// the rotation.
							ptr[num17] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(ptr[num17],
								(byte)((sMaskData != null) ? sMaskData[num13 + num17] : 255u),
								fwk[(int)(num21 * num3)], blendMode, -1);
							break;
					}

					num17++;
				}
			}
		}
	}
}
