/*
 * Resamples the source image held in the shared fields m_oData, m_iWidth, m_iHeight and m_iStride
 * into a locked 32-bit destination bitmap using bilinear filtering. There is one method per source
 * layout: 24-bit and 32-bit in both normal and flipped row order, and 1-bit and 8-bit in flipped
 * order only. Each method first builds per-column tables holding the two neighbouring source
 * offsets and a horizontal weight, clamping the columns at the right edge. It then walks
 * destination rows from bottom to top, picks two source rows and a vertical weight, and blends
 * four samples for each pixel. A colour path is chosen once per call: opaque pixels are written
 * directly, and the others go through APDFGraphics.ProcessColor, which combines them with the
 * pixel already in the destination.
 */
using System.Drawing;
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;

using DradeZa.PDFGraphics.Rendering;


namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Source pixels are 3 bytes each, read as blue, green, red. Destination row y samples
		/// source row offsetY + y * yScale, so the image keeps its orientation. xScale and yScale
		/// give the number of source pixels per destination pixel.
		/// </summary>
		protected unsafe void Loop0_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			// The graphics state's soft mask is used only when this image is not itself flagged as
			// an SMask. Otherwise sMaskData stays null, and the Full path passes 255 as the mask
			// byte.
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backGroundRectWidth = pPDFGraphics.BackgroundRectangle.Width;

			ColorType colorType = ColorType.Simple;
			// Full applies when a dim value or soft mask is present. Mid applies when opacity,
			// blend mode or transparency flags require blending. Otherwise Simple writes opaque
			// pixels without reading the destination.
			if(pDimValue != -1 || sMaskData != null)
				colorType = ColorType.Full;
			else if(opacity != 255 || blendMode != Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				colorType = ColorType.Mid;

			// Moves the fill opacity into the alpha byte, so 128 becomes 0x80000000 and can be
			// OR-ed with the channel bits.
			opacity <<= 24;
			int i;

			// These tables are built once so the inner loop does no horizontal float work. They
			// hold the left sample's byte offset, the right sample's byte offset, and a weight
			// from 0 to 15 for the right sample.
			int[] ix = new int[width];
			int[] ix1 = new int[width];
			int[] fracX = new int[width];
			int x = offsetX;
			float xTemp;
			for(int loop0 = 0; loop0 < width; loop0++)
			{
				// Example: offsetX 2, xScale 1.5, loop0 1 gives xTemp 4.5, so ix is 12, ix1 is 15
				// and fracX is (byte)(0.5 * 16) = 8.
				xTemp = (x++) * xScale;
				ix[loop0] = (int)(xTemp) * 3;
				ix1[loop0] = ix[loop0] + 3;
				fracX[loop0] = (byte)((xTemp - (int)(xTemp)) * 16.0f);
			}
            int widthMinus1 = width - 1;
			// Walks back from the last column while its right sample would fall past the row end.
			// Each such column then reads only its left pixel. With m_iWidth 10 the limit is 30,
			// so ix 27 gets ix1 27 and weight 0. The walk stops at the first column that is in
			// range.
			for( ; widthMinus1 > -1 && ix1[widthMinus1] >= m_iWidth * 3; widthMinus1--)
			{
				ix1[widthMinus1] = ix[widthMinus1];
				fracX[widthMinus1] = 0;
			}

			float tx;
			int fx, fxs, fy, fys, iy, iy1;
			int* bmpDataScan0Y;
			int col0, col1, w00, w01, w10, w11;
			int blueSum, greenSum, redSum, blue, green, red;
			byte[] imageData = m_oData;
			// Here the source row follows y directly: offsetY 0, yScale 2 and y 3 sample source
			// row 6.
			for(int y = height - 1; y >= 0; y--)
			{
				// Index of this row's first pixel in the soft mask, which is laid out at the
				// background rectangle's width, with pBmpRect giving the image's place in it.
				i = (pBmpRect.Y + y) * backGroundRectWidth + pBmpRect.X;
				// The destination is addressed as 32-bit ints, so x2 counts whole pixels.
				bmpDataScan0Y = (int*)((byte*)bmpData.Scan0 + y * stride);
				tx = offsetY + y * yScale;
				iy = (int)tx;
				iy1 = iy + 1;
				// On the last source row the lower neighbour is replaced by the row itself.
				if(iy1 == m_iHeight) iy1 = iy;

				// Vertical weight in sixteenths: a tx of 3.25 gives fy 4 and fys 12.
				fy = (int)((tx - iy) * 16.0f);
				fys = 16 - fy;

				// Converts rows into byte offsets through the source stride, so column offsets can
				// be added directly.
				iy *= m_iStride;
				iy1 *= m_iStride;

				for(int x2 = 0; x2 < width; x2++)
				{
					fx = fracX[x2];
					// The four weights always sum to 256. For example, fx 4 and fy 8 give w00 96,
					// w01 96, w10 32 and w11 32; w00 weights the upper-left sample and w11 the
					// lower-right.
					w10 = fx * fys;
					w11 = fx * fy;

					fxs = 16 - fx;
					w00 = fxs * fys;
					w01 = fxs * fy;

					col0 = ix[x2];
					col1 = ix1[x2];

					blueSum = imageData[iy + col0] * w00 + imageData[iy1 + col0] * w01 + imageData[iy + col1] * w10 + imageData[iy1 + col1] * w11;
					// A weighted sum is at most 255 * 256 = 0xff00, so its high byte is the
					// interpolated value. For example, samples 0, 0, 255, 255 with weights 96, 96,
					// 32, 32 sum to 16320 = 0x3FC0, which gives 63.
					blue = (int)(((blueSum & 0xff00) >> 8)); //Blue

					greenSum = imageData[iy + (col0 + 1)] * w00 + imageData[iy1 + (col0 + 1)] * w01 + imageData[iy + (col1 + 1)] * w10 + imageData[iy1 + (col1 + 1)] * w11;
					// Masking without a shift leaves green in bits 8-15. Red is shifted one byte
					// further, into bits 16-23, which yields 0x00RRGGBB.
					green = (int)(greenSum & 0xff00); //Green

					redSum = imageData[iy + (col0 + 2)] * w00 + imageData[iy1 + (col0 + 2)] * w01 + imageData[iy + (col1 + 2)] * w10 + imageData[iy1 + (col1 + 2)] * w11;
					red = (int)(redSum & 0xff00) << 8; //Red
					switch(colorType)
					{
						case ColorType.Simple:
							bmpDataScan0Y[x2] = unchecked((int)0xff000000) | red | green | blue;
							break;

						case ColorType.Mid:
							// Mid uses the fill opacity as alpha when blending with the existing
							// destination pixel.
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], (int)(opacity | red | green | blue), blendMode);
							break;

						case ColorType.Full:
							// Full also passes this pixel's soft-mask byte (255 when there is no
							// mask) and the dim value.
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], sMaskData == null ? (byte)255 : sMaskData[i + x2], opacity | red | green | blue, blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Same sampling as the 24-bit loop, but with 4 bytes per source pixel; the fourth byte is
		/// interpolated as alpha and combined with the fill opacity.
		/// </summary>
		protected unsafe void Loop0_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
            Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backGroundRectWidth = pPDFGraphics.BackgroundRectangle.Width;

			ColorType colorType = ColorType.Simple;
			// The transparency flags are not consulted here. Translucency from source alpha is
			// handled by the opacity switch below.
			if(pDimValue != -1 || sMaskData != null)
				colorType = ColorType.Full;
			else if(opacity != 255 || blendMode != Core.Utilities.Graphics.BlendModeEnum.Normal)
				colorType = ColorType.Mid;

			// Puts opacity on the same 0..0xff00 scale as the interpolated sums, so full opacity
			// 255 becomes 0xff00.
			opacity <<= 8;
			int i;

			int[] ix = new int[width];
			int[] ix1 = new int[width];
			int[] fracX = new int[width];
			int x = offsetX;
			float xTemp;
			for(int loop0 = 0; loop0 < width; loop0++)
			{
				xTemp = (x++) * xScale;
				ix[loop0] = (int)(xTemp) * 4;
				ix1[loop0] = ix[loop0] + 4;
				fracX[loop0] = (byte)((xTemp - (int)(xTemp)) * 16.0f);
			}
            int widthMinus1 = width - 1;
			for( ; widthMinus1 > -1 && ix1[widthMinus1] >= m_iWidth * 4; widthMinus1--)
			{
				ix1[widthMinus1] = ix[widthMinus1];
				fracX[widthMinus1] = 0;
			}

			float tx;
			int fx, fxs, fy, fys, iy, iy1;
			int* bmpDataScan0Y;
			int col0, col1, w00, w01, w10, w11;
			int blueSum, greenSum, redSum, alphaSum, blue, green, red, alpha;
			byte[] imageData = m_oData;

			for(int y = height - 1; y >= 0; y--)
			{
				i = (pBmpRect.Y + y) * backGroundRectWidth + pBmpRect.X;
				bmpDataScan0Y = (int*)((byte*)bmpData.Scan0 + y * stride);

				tx = offsetY + y * yScale;
				iy = (int)tx;
				iy1 = iy + 1;
				if(iy1 == m_iHeight) iy1 = iy;

				fy = (int)((tx - iy) * 16.0f);
				fys = 16 - fy;

				iy *= m_iStride;
				iy1 *= m_iStride;

				for(int x2 = 0; x2 < width; x2++)
				{
					fx = fracX[x2];
					w10 = fx * fys;
					w11 = fx * fy;

					fxs = 16 - fx;
					w00 = fxs * fys;
					w01 = fxs * fy;

					col0 = ix[x2];
					col1 = ix1[x2];

					blueSum = imageData[iy + col0] * w00 + imageData[iy1 + col0] * w01 + imageData[iy + col1] * w10 + imageData[iy1 + col1] * w11;
					blue = (int)(((blueSum & 0xff00) >> 8)); //Blue

					greenSum = imageData[iy + (col0 + 1)] * w00 + imageData[iy1 + (col0 + 1)] * w01 + imageData[iy + (col1 + 1)] * w10 + imageData[iy1 + (col1 + 1)] * w11;
					green = (int)(greenSum & 0xff00); //Green

					redSum = imageData[iy + (col0 + 2)] * w00 + imageData[iy1 + (col0 + 2)] * w01 + imageData[iy + (col1 + 2)] * w10 + imageData[iy1 + (col1 + 2)] * w11;
					red = (int)(redSum & 0xff00) << 8; //Red

					// Zero opacity skips every pixel and leaves the destination untouched. Full
					// opacity takes the interpolated alpha as it is.
					switch(opacity)
					{
						case 0: continue;

						case 0xff00:	//Opacity is 255
							alpha = (imageData[iy + (col0 + 3)] * w00 + imageData[iy1 + (col0 + 3)] * w01 + imageData[iy + (col1 + 3)] * w10 + imageData[iy1 + (col1 + 3)] * w11) & 0xff00;
							// Moves alpha from bits 8-15 into the alpha byte, so 200 (0xC800)
							// becomes 0xC8000000.
							alpha <<= 16;
							break;

						default:
							// Partial opacity skips transparent samples, gives fully opaque
							// samples the fill opacity, and multiplies the two for everything
							// else. Both factors are scaled by 256, so the product's top byte is
							// their product divided by 256: 0x8000 * 0x8000 = 0x40000000, an alpha
							// of 64.
							alphaSum = imageData[iy + (col0 + 3)] * w00 + imageData[iy1 + (col0 + 3)] * w01 + imageData[iy + (col1 + 3)] * w10 + imageData[iy1 + (col1 + 3)] * w11;
							alpha = alphaSum & 0xff00;
							if(alpha == 0) continue; else
							if(alpha == 0xff00) alpha = opacity << 16;
							else alpha = (alpha * opacity) & unchecked((int)0xff000000);
							break;
					}

					switch(colorType)
					{
						case ColorType.Simple:
							// Only a fully opaque result is written directly. Under Simple,
							// anything else is still blended with the destination.
							if(alpha == unchecked((int)0xff000000))
								bmpDataScan0Y[x2] = unchecked((int)0xff000000) | red | green | blue;
							else
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], alpha | red | green | blue, blendMode);
							break;

						case ColorType.Mid:
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], (int)(alpha | red | green | blue), blendMode);
							break;

						case ColorType.Full:
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], sMaskData == null ? (byte)255 : sMaskData[i + x2], alpha | red | green | blue, blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Samples a 1-bit image in flipped row order using float weights. Each neighbour adds its
		/// weight only when its bit is set, which gives a coverage value from 0 to 1.
		/// </summary>
		protected unsafe void Loop0Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backGroundRectWidth = pPDFGraphics.BackgroundRectangle.Width;

			ColorType colorType = ColorType.Simple;
			// Only a soft mask selects Full here; pDimValue plays no part in the choice.
			if(sMaskData != null)
				colorType = ColorType.Full;
			else if(opacity != 255 || blendMode != Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				colorType = ColorType.Mid;

			int[] ix = new int[width];
			int[] ix1 = new int[width];
			float[] fracX = new float[width];
			int x = offsetX;
			float xTemp;
			for(int loop0 = 0; loop0 < width; loop0++)
			{
				xTemp = (x++) * xScale;
				// Here columns are pixel indices, which are bit positions within the row, rather
				// than byte offsets.
				ix[loop0] = (int)xTemp;
				ix1[loop0] = ix[loop0] + 1;
				fracX[loop0] = xTemp - ix[loop0];
			}
            int widthMinus1 = width - 1;
			// Applies the same right-edge clamp as the other loops, measured in pixels.
			for( ; widthMinus1 > -1 && ix1[widthMinus1] >= m_iWidth; widthMinus1--)
			{
				ix1[widthMinus1] = ix[widthMinus1];
				fracX[widthMinus1] = 0f;
			}

			float tx, fracXlocal, fracXlocalInv;
			float fracYInv, fracY;
			int iy, iy1;
			float result;
			int col0, col1, mask0, mask1;
			int* bmpDataScan0Y;

			int yLoop = 0;
			int i;
			byte[] imageData = m_oData;

			// yLoop counts up while y counts down, which flips the image vertically. For example,
			// with height 3, yScale 1 and offsetY 0, destination row 2 reads source row 0.
			for(int y = height - 1; y >= 0; y--)
			{
				i = (pBmpRect.Y + y) * backGroundRectWidth + pBmpRect.X;
				bmpDataScan0Y = (int*)((byte*)bmpData.Scan0 + y * stride);

				//Setup data variable that actually change on a per pixel basis: pixel interpolation weight,
				//image data column to use, and column maks for that column
				tx = offsetY + yLoop++ * yScale;
				iy = (int)(tx);
				iy1 = iy + 1;
				if(iy1 == m_iHeight) iy1 = iy;

				fracY = tx - iy;
				fracYInv = 1f - fracY;

				iy *= m_iStride;
				iy1 *= m_iStride;

				for(int x2 = 0; x2 < width; x2++)
				{
					fracXlocal = fracX[x2];
					fracXlocalInv = 1f - fracXlocal;

					col0 = ix[x2];
					col1 = ix1[x2];
					// Bits are read most significant first. Pixel 10 uses mask 1 << (~10 & 7) =
					// 0x20 in byte 10 >> 3 = 1, which is the third bit of that byte.
					mask0 = 1 << (~col0 & 7);
					mask1 = 1 << (~col1 & 7);

					col0 >>= 3;
					col1 >>= 3;

					// Each term adds its bilinear weight only when its bit is set. All four bits
					// set give 1, and none set give 0.
					result = (((imageData[iy + col0] & mask0) != 0) ? fracYInv * fracXlocalInv : 0f)
									+ (((imageData[iy1 + col0] & mask0) != 0) ? fracY * fracXlocalInv : 0f)
									+ (((imageData[iy + col1] & mask1) != 0) ? fracYInv * fracXlocal : 0f)
									+ (((imageData[iy1 + col1] & mask1) != 0) ? fracY * fracXlocal : 0f);

					switch(colorType)
					{
						case ColorType.Simple:  //Always opaque
							// Coverage is truncated to an index from 0 to 100 into jt, so 0.537
							// gives 53. The int at that index is stored as the pixel.
							bmpDataScan0Y[x2] = jt[(int)(result * 100f)];
							break;

						case ColorType.Mid:
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], jt[(int)(result * 100f)], blendMode);
							break;

						case ColorType.Full:
							bmpDataScan0Y[x2] = APDFGraphics.ProcessColor(bmpDataScan0Y[x2], sMaskData == null ? (byte)255 : sMaskData[i + x2], jt[(int)(result * 100f)], blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Samples an 8-bit indexed image in flipped row order. Each neighbour is looked up in a
		/// palette first, and the packed colours are then interpolated channel by channel,
		/// including alpha.
		/// </summary>
		protected unsafe void Loop0Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte opacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backGroundRectWidth = pPDFGraphics.BackgroundRectangle.Width;

			ColorType colorType = ColorType.Simple;
			if(sMaskData != null)
				colorType = ColorType.Full;
			else if(opacity != 255 || blendMode != Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				colorType = ColorType.Mid;

			// Rebuilt on each call from the fill opacity and dim value. The code below reads its
			// entries as 0xAARRGGBB.
			int[] bPalette = BuildTempPalette(opacity, pDimValue);

			int[] ix = new int[width];
			int[] ix1 = new int[width];
			int[] fracX = new int[width];
			int x = offsetX;
			float xTemp;
			for(int loop0 = 0; loop0 < width; loop0++)
			{
				xTemp = (x++) * xScale;
				// With one byte per pixel, offsets equal pixel indices.
				ix[loop0] = (int)(xTemp);
				ix1[loop0] = ix[loop0] + 1;
				fracX[loop0] = (byte)((xTemp - (int)(xTemp)) * 16.0f);
			}
            int widthMinus1 = width - 1;
			for( ; widthMinus1 > -1 && ix1[widthMinus1] >= m_iWidth; widthMinus1--)
			{
				ix1[widthMinus1] = ix[widthMinus1];
				fracX[widthMinus1] = 0;
			}

			float tx;
			int fx, fxs, fy, fys, iy, iy1;
			int* bmpDataScan0Y;
			int col0, col1, w00, w01, w10, w11;
			int c00, c01, c10, c11;
			int blue, green, red, alpha;
			int yLoop = 0;
			int i;
			byte[] imageData = m_oData;

			for(int y = height - 1; y >= 0; y--)
			{
				i = (pBmpRect.Y + y) * backGroundRectWidth + pBmpRect.X;
				bmpDataScan0Y = (int*)((byte*)bmpData.Scan0 + y * stride);

				tx = offsetY + yLoop++ * yScale;
				iy = (int)(tx);
				iy1 = iy + 1;
				if(iy1 == m_iHeight) iy1 = iy;

				fy = (int)((tx - iy) * 16.0f);
				fys = 16 - fy;

				iy *= m_iStride;
				iy1 *= m_iStride;

				for(int x3 = 0; x3 < width; x3++)
				{
					fx = fracX[x3];
					w10 = fx * fys;
					w11 = fx * fy;

					fxs = 16 - fx;
					w00 = fxs * fys;
					w01 = fxs * fy;

					col0 = ix[x3];
					col1 = ix1[x3];

					// Interpolation blends colours, not palette indices, because each index is
					// converted before weighting.
					c00 = bPalette[imageData[iy + col0]];
					c10 = bPalette[imageData[iy + col1]];
					c01 = bPalette[imageData[iy1 + col0]];
					c11 = bPalette[imageData[iy1 + col1]];

					blue = ((c00 & 0x00ff) * w00 + (c01 & 0x00ff) * w01 + (c10 & 0x00ff) * w10 + (c11 & 0x00ff) * w11 & 0xff00) >> 8;	//Blue
					// Green is weighted while still in bits 8-15, so the sum is at most 0xff0000.
					// Shifting its bits 16-23 down one byte gives the result.
					green = (((c00 & 0xff00) * w00 + (c01 & 0xff00) * w01 + (c10 & 0xff00) * w10 + (c11 & 0xff00) * w11) & 0xff0000) >> 8;	//Green
					// Red is weighted in bits 16-23, so a sum can reach 0xff000000. The shift is
					// applied before the mask, so any bits it brings in above bit 23 are masked
					// away.
					red = ((c00 & 0xff0000) * w00 + (c01 & 0xff0000) * w01 + (c10 & 0xff0000) * w10 + (c11 & 0xff0000) * w11 >> 8 & 0xff0000);			//Red

					switch(colorType)
					{
						// Alpha is forced to opaque here, and the palette alpha is not read.
						case ColorType.Simple:  //Always opaque
							bmpDataScan0Y[x3] = unchecked((int)0xff000000) | red | green | blue;
							break;

						case ColorType.Mid:
							// Palette alpha is first moved from bits 24-31 to 16-23 so it can be
							// weighted like red. The sum's top byte is then the interpolated
							// alpha.
							alpha = (((c00 >> 8) & 0xff0000) * w00 + ((c01 >> 8) & 0xff0000) * w01 + ((c10 >> 8) & 0xff0000) * w10 + ((c11 >> 8) & 0xff0000) * w11 & unchecked((int)0xff000000));
							bmpDataScan0Y[x3] = APDFGraphics.ProcessColor(bmpDataScan0Y[x3], (int)(alpha | red | green | blue), blendMode);
							break;

						case ColorType.Full:
							alpha = (((c00 >> 8) & 0xff0000) * w00 + ((c01 >> 8) & 0xff0000) * w01 + ((c10 >> 8) & 0xff0000) * w10 + ((c11 >> 8) & 0xff0000) * w11 & unchecked((int)0xff000000));
							bmpDataScan0Y[x3] = APDFGraphics.ProcessColor(bmpDataScan0Y[x3], sMaskData == null ? (byte)255 : sMaskData[i + x3], alpha | red | green | blue, blendMode, -1);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Same as Loop0_24Bit_BiL, except that source rows are taken in flipped order through
		/// yLoop.
		/// </summary>
		protected unsafe void Loop0Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backGroundRectWidth = pPDFGraphics.BackgroundRectangle.Width;

			ColorType colorType = ColorType.Simple;
			if(pDimValue != -1 || sMaskData != null)
				colorType = ColorType.Full;
			else if(opacity != 255 || blendMode != Core.Utilities.Graphics.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
				colorType = ColorType.Mid;

			opacity <<= 24;
			int i;
			int[] ix = new int[width];
			int[] ix1 = new int[width];
			int[] fracX = new int[width];
			int x = offsetX;
			float xTemp;
			for(int loop0 = 0; loop0 < width; loop0++ )
			{
				xTemp = (x++) * xScale;
				ix[loop0] = (int)(xTemp) * 3;
				ix1[loop0] = ix[loop0] + 3;
				fracX[loop0] = (byte)((xTemp - (int)(xTemp)) * 16.0f);
			}
			int widthMinus1 = width - 1;
			for( ; widthMinus1 > -1 && ix1[widthMinus1] >= m_iWidth * 3; widthMinus1--)
			{
				ix1[widthMinus1] = ix[widthMinus1];
				fracX[widthMinus1] = 0;
			}

			float tx;
			int fx, fxs, fy, fys, iy, iy1;
			int* bmpDataScan0Y;
			int col0, col1, w00, w01, w10, w11;
			int blueSum, greenSum, redSum, blue, green, red;
			byte[] imageData = m_oData;
			int yLoop = 0;
			for(int y = height - 1; y >= 0; y--)
			{
				i = (pBmpRect.Y + y) * backGroundRectWidth + pBmpRect.X;
				bmpDataScan0Y = (int*)((byte*)bmpData.Scan0 + y * stride);

				// The source row advances from offsetY while destination rows are filled from the
				// bottom up.
				tx = offsetY + yLoop++ * yScale;

				iy = (int)(tx);
				iy1 = iy + 1;
				if(iy1 == m_iHeight) iy1 = iy;

				fy = (int)((tx - iy) * 16.0f);
				fys = 16 - fy;

				iy *= m_iStride;
				iy1 *= m_iStride;

				for(int x4 = 0; x4 < width; x4++)
				{
					fx = fracX[x4];
					w10 = fx * fys;
					w11 = fx * fy;

					fxs = 16 - fx;
					w00 = fxs * fys;
					w01 = fxs * fy;

					col0 = ix[x4];
					col1 = ix1[x4];

					blueSum = imageData[iy + col0] * w00 + imageData[iy1 + col0] * w01 + imageData[iy + col1] * w10 + imageData[iy1 + col1] * w11;
					blue = (int)((blueSum & 0xff00) >> 8); //Blue

					greenSum = imageData[iy + (col0 + 1)] * w00 + imageData[iy1 + (col0 + 1)] * w01 + imageData[iy + (col1 + 1)] * w10 + imageData[iy1 + (col1 + 1)] * w11;
					green = (int)(greenSum & 0xff00); //Green

					redSum = imageData[iy + (col0 + 2)] * w00 + imageData[iy1 + (col0 + 2)] * w01 + imageData[iy + (col1 + 2)] * w10 + imageData[iy1 + (col1 + 2)] * w11;
					red = (int)(redSum & 0xff00) << 8; //Red
					switch(colorType)
					{
						case ColorType.Simple:  //Always opaque
							bmpDataScan0Y[x4] = unchecked((int)0xff000000) | red | green | blue;
							break;

						case ColorType.Mid:
							bmpDataScan0Y[x4] = APDFGraphics.ProcessColor(bmpDataScan0Y[x4], opacity | red | green | blue, blendMode);
							break;

						case ColorType.Full:
							bmpDataScan0Y[x4] = APDFGraphics.ProcessColor(bmpDataScan0Y[x4], sMaskData == null ? (byte)255 : sMaskData[i + x4], opacity | red | green | blue, blendMode, pDimValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Flipped-row counterpart of Loop0_32Bit_BiL. Only the choice of source row differs; alpha
		/// and opacity handling are unchanged.
		/// </summary>
		protected unsafe void Loop0Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int opacity = pPDFGraphics.FillOpacity;
			byte[] sMaskData = ((m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null);
			Core.Utilities.Graphics.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			int backGroundRectWidth = pPDFGraphics.BackgroundRectangle.Width;

			ColorType colorType = ColorType.Simple;
			if(pDimValue != -1 || sMaskData != null)
				colorType = ColorType.Full;
			else if(opacity != 255 || blendMode != Core.Utilities.Graphics.BlendModeEnum.Normal)
				colorType = ColorType.Mid;

			opacity <<= 8;
			int i;

			int[] ix = new int[width];
			int[] ix1 = new int[width];
			int[] fracX = new int[width];
			int x = offsetX;
			float xTemp;
			for(int loop0 = 0; loop0 < width; loop0++)
			{
				xTemp = (x++) * xScale;
				ix[loop0] = (int)xTemp * 4;
				ix1[loop0] = ix[loop0] + 4;
				fracX[loop0] = (byte)((xTemp - (int)xTemp) * 16.0f);
			}
			int widthMinus1 = width - 1;
			for( ; widthMinus1 > -1 && ix1[widthMinus1] >= m_iWidth * 4; widthMinus1--)
			{
				ix1[widthMinus1] = ix[widthMinus1];
				fracX[widthMinus1] = 0;
			}

			float tx;
			int fx, fxs, fy, fys, iy, iy1;
			int* bmpDataScan0Y;
			int col0, col1, w00, w01, w10, w11;
			int blueSum, greenSum, redSum, alphaSum, blue, green, red, alpha;
			int yLoop = 0;
			byte[] imageData = m_oData;

			for(int y = height - 1; y >= 0; y--)
			{
				i = (pBmpRect.Y + y) * backGroundRectWidth + pBmpRect.X;
				bmpDataScan0Y = (int*)((byte*)bmpData.Scan0 + y * stride);

				tx = offsetY + yLoop++ * yScale;

				iy = (int)tx;
				iy1 = iy + 1;
				if(iy1 == m_iHeight) iy1 = iy;

				fy = (int)((tx - iy) * 16.0f);
				fys = 16 - fy;

				iy *= m_iStride;
				iy1 *= m_iStride;

				for(int x5 = 0; x5 < width; x5++)
				{
					fx = fracX[x5];
					w10 = fx * fys;
					w11 = fx * fy;

					fxs = 16 - fx;
					w00 = fxs * fys;
					w01 = fxs * fy;

					col0 = ix[x5];
					col1 = ix1[x5];

					blueSum = imageData[iy + col0] * w00 + imageData[iy1 + col0] * w01 + imageData[iy + col1] * w10 + imageData[iy1 + col1] * w11;
					blue = (int)((blueSum & 0xff00) >> 8); //Blue

					greenSum = imageData[iy + (col0 + 1)] * w00 + imageData[iy1 + (col0 + 1)] * w01 + imageData[iy + (col1 + 1)] * w10 + imageData[iy1 + (col1 + 1)] * w11;
					green = (int)(greenSum & 0xff00); //Green

					redSum = imageData[iy + (col0 + 2)] * w00 + imageData[iy1 + (col0 + 2)] * w01 + imageData[iy + (col1 + 2)] * w10 + imageData[iy1 + (col1 + 2)] * w11;
					red = (int)(redSum & 0xff00) << 8; //Red

					// As in Loop0_32Bit_BiL, zero opacity, or zero alpha under partial opacity,
					// leaves the destination pixel unchanged.
					switch(opacity)
					{
						case 0: continue;

						case 0xff00:	//Opacity is full
							alpha = (imageData[iy + (col0 + 3)] * w00 + imageData[iy1 + (col0 + 3)] * w01 + imageData[iy + (col1 + 3)] * w10 + imageData[iy1 + (col1 + 3)] * w11) & 0xff00;
							alpha <<= 16;
							break;

						default:
							alphaSum = imageData[iy + (col0 + 3)] * w00 + imageData[iy1 + (col0 + 3)] * w01 + imageData[iy + (col1 + 3)] * w10 + imageData[iy1 + (col1 + 3)] * w11;
							alpha = alphaSum & 0xff00;
							if(alpha == 0) continue; else
							if(alpha == 0xff00) alpha = opacity << 16;
							else alpha = (alpha * opacity) & unchecked((int)0xff000000);
							break;
					}

					switch(colorType)
					{
						case ColorType.Simple:
							if(alpha == unchecked((int)0xff000000))
								bmpDataScan0Y[x5] = unchecked((int)0xff000000) | red | green | blue;
							else
								bmpDataScan0Y[x5] = APDFGraphics.ProcessColor(bmpDataScan0Y[x5], alpha | red | green | blue, blendMode);
							break;

						case ColorType.Mid:
							bmpDataScan0Y[x5] = APDFGraphics.ProcessColor(bmpDataScan0Y[x5], alpha | red | green | blue, blendMode);
							break;

						case ColorType.Full:
							bmpDataScan0Y[x5] = APDFGraphics.ProcessColor(bmpDataScan0Y[x5], sMaskData == null ? (byte)255 : sMaskData[i + x5], alpha | red | green | blue, blendMode, pDimValue);
							break;
					}
				}
			}
		}

	}
}
