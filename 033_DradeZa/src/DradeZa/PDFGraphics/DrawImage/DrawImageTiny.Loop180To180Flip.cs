using DradeZa.PDFGraphics.Rendering;
using Mirilix.Fonts;
using DradeZa.Settings;
using System.Drawing;
using System.Drawing.Drawing2D;
using Redline = Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	/// <summary>
	/// Strategy class implementing small tiny images by extending the parent class.
	/// </summary>
	public partial class DrawImageTiny : ADrawImage
	{
		/// <summary>
		/// Draw the image using the 180-degree rotation algorithm on images with 8 bits per channel and no resizing.
		/// </summary>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="pDimValue">The dimension value used during color conversion</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//this costly if statement has to occur often and might be costly at this point due to the amount of functions calling the one variable
			//so... we're storing these values in temp vars, only to have to index the var again...
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// When this image is itself the soft mask, the graphics state's mask is ignored so the
			// image is not masked by itself. Otherwise a non-null SMaskData sends drawing away
			// from the fast path.
			byte[] asMask = (m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			// Maps each destination column to a source column, counting down from the right edge
			// so the image comes out mirrored horizontally. With width 4, offsetX 0 and xScale 1
			// the table holds 3, 2, 1, 0.
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale);

			int srcRow, count = 0;
			int* pBmpRow;
			byte[] imgData = m_oData;

			//although not the most readable structure, nested ifs allow the loops to be tailored for compilation. if any of these if statements executes, then the rest of the function will be skipped
			//if the inner most if statement executes, then the rest of the function will not
			Rectangle backgroundRectangle;
			// The fast path copies palette entries straight over the destination without blending.
			// It is valid only when nothing would change a pixel: full opacity, normal blend, no
			// dimming (-1), no soft mask and no transparency flags.
			if (fillOpacity == 255 && blendMode == Redline.BlendModeEnum.BM_NORMAL && pDimValue == -1 && asMask == null && m_eTransparencyFlags == MaskType.NONE)
			{ //fast loop: opaque images with no special coloring and no soft masks
				// Destination rows are filled bottom-up while count walks source rows top-down.
				// Together with the reversed column table, this turns the image half a turn.
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					// count, not dwBmpRow, picks the source row, so the first (bottom) destination
					// row reads source row offsetY. The float sum is truncated before it is
					// multiplied by m_iStride.
					srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
						pBmpRow[dwBmpCol] = m_oPaletteEntries[imgData[srcRow + pScanLines[dwBmpCol]]];
				}
				return;
			}

			//Restructure my palette to mix in the Fill Opacity
			int[] buildTempPalette = BuildTempPalette(fillOpacity, pDimValue);

			int dwBmpCol2;
			//Nested loop, fallbacks to all of the if statements
			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				long rowOffset = (pBmpRect.Y + dwBmpRow);
				// The background rectangle is read again on every row. The mask index above
				// depends on its current width.
				backgroundRectangle = pPDFGraphics.BackgroundRectangle;
				// pos is the soft mask index of this row's first pixel. The mask covers the whole
				// background rectangle, so the index is page row times background width plus the
				// image's left edge. With Y 10, dwBmpRow 2, width 100 and X 5, it is 1205.
				pos = (int)(rowOffset * backgroundRectangle.Width + pBmpRect.X);

				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				srcRow = (int)(offsetY + count++ * yScale) * m_iStride;

				// The mask test is made once per row rather than per pixel. Within the else branch
				// asMask is always non-null.
				if (asMask == null)
				{
					for (dwBmpCol2 = 0; dwBmpCol2 < width; dwBmpCol2++)
					{
						pBmpRow[dwBmpCol2] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol2], buildTempPalette[imgData[srcRow + pScanLines[dwBmpCol2]]], blendMode);
					}
				}
				else
				{
					for (dwBmpCol2 = 0; dwBmpCol2 < width; dwBmpCol2++)
					{
						// -1 is passed as the dim value because dimming is already baked into
						// buildTempPalette.
						pBmpRow[dwBmpCol2] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol2], (asMask == null) ? (byte)255 : asMask[pos + dwBmpCol2], buildTempPalette[imgData[srcRow + pScanLines[dwBmpCol2]]], blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Draw the masking related to an image using the 180-degree rotation algorithm on images with 8 bits per channel and no resizing.
		/// </summary>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale);

			int srcRow, count = 0;
			int* pBmpRow;
			byte[] imgData = m_oData;

			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				srcRow = (int)(offsetY + count++ * yScale) * m_iStride;

				for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
				{
					// Mask drawing blends plain palette colors only. Opacity, blend mode and the
					// soft mask do not apply here.
					pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], m_oPaletteEntries[imgData[srcRow + pScanLines[dwBmpCol]]]);
				}
			}
		}

		/// <summary>
		/// Draw the image using the 180-degree rotation algorithm on images with 24 bits per channel and no resizing.
		/// </summary>
		/// <remarks>Images with masking foreground colors (having a true palette), or with greater than 8 bits per pixel
		/// are converted into 24-bit images and then drawn using this strategy</remarks>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="pDimValue">The dimension value used during color conversion</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//this costly if statement has to occur often and might be costly at this point due to the amount of functions calling the one variable
			//so... we're storing these values in temp vars, only to have to index the var again...
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] asMask = (m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale) * 3;

			int srcRow, count = 0;
			int* pBmpRow;
			byte[] imgData = m_oData;

			//although not the most readable structure, nested ifs allow the loops to be tailored for compilation. if any of these if statements executes, then the rest of the function will be skipped
			//if the inner most if statement executes, then the rest of the function will not
			Rectangle backgroundRectangle;
			if (fillOpacity == 255 && blendMode == Redline.BlendModeEnum.BM_NORMAL && pDimValue == -1 && asMask == null)
			{ //fast loop: opaque images with no special coloring and no soft masks
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
						pBmpRow[dwBmpCol] = (int)((0xFF000000 |
							(imgData[srcRow + pScanLines[dwBmpCol] + 2] << 8 | imgData[srcRow + pScanLines[dwBmpCol] + 1]) << 8 |
							imgData[srcRow + pScanLines[dwBmpCol]]));
				}
				return;
			}

			// Reached when opacity is below 255 or the blend mode is not normal. With no dimming
			// and no mask, the two-argument blend is enough.
			if (pDimValue == -1 && asMask == null)
			{ //This faster loop works for opaque images which require coloring and blending
				// Opacity is moved into the alpha byte once, so each pixel only ORs it in. Opacity
				// 128 becomes 0x80000000.
				fillOpacity = fillOpacity << 24;
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (int)(fillOpacity |
							((imgData[srcRow + pScanLines[dwBmpCol] + 2] << 8 | imgData[srcRow + pScanLines[dwBmpCol] + 1]) << 8 |
							imgData[srcRow + pScanLines[dwBmpCol]])), blendMode);
				}
				return;
			}

			// The general loop needs the same alpha-byte opacity as the loop above, because that
			// earlier shift only ran on its own path.
			fillOpacity = fillOpacity << 24;

			int dwBmpCol2;
			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				long rowOffset = (pBmpRect.Y + dwBmpRow);
				backgroundRectangle = pPDFGraphics.BackgroundRectangle;
				pos = (int)(rowOffset * backgroundRectangle.Width + pBmpRect.X);
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
				for (dwBmpCol2 = 0; dwBmpCol2 < width; dwBmpCol2++)
					pBmpRow[dwBmpCol2] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol2], (asMask == null) ? (byte)255 : asMask[pos + dwBmpCol2], (int)(fillOpacity |
						((imgData[srcRow + pScanLines[dwBmpCol2] + 2] << 8 | imgData[srcRow + pScanLines[dwBmpCol2] + 1]) << 8 |
						imgData[srcRow + pScanLines[dwBmpCol2]])), blendMode, pDimValue);
			}
		}

		/// <summary>
		/// Draw the image using the 180-degree rotation algorithm on images with 32 bits per channel and no resizing.
		/// </summary>
		/// <remarks>Images with alpha values are instantiated as 32-bit images and then drawn using this strategy.</remarks>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="pBmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="pDimValue">The dimension value used during color conversion</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//this costly if statement has to occur often and might be costly at this point due to the amount of functions calling the one variable
			//so... we're storing these values in temp vars, only to have to index the var again...
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] asMask = (m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale) * 4;

			int srcRow, srcPos, count = 0;
			int* pBmpRow;
			byte[] imgData = m_oData;

			//although not the most readable structure, nested ifs allow the loops to be tailored for compilation. if any of these if statements executes, then the rest of the function will be skipped
			//if the inner most if statement executes, then the rest of the function will not
			Rectangle backgroundRectangle;
			if (fillOpacity == 255 && blendMode == Redline.BlendModeEnum.BM_NORMAL && pDimValue == -1 && asMask == null)
			{ //fast loop: opaque images with no special coloring and no soft masks
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)pBmpData.Scan0 + dwBmpRow * stride);
					srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{//images with alpha merge the alpha into the image
						srcPos = srcRow + pScanLines[dwBmpCol];
						// Fully opaque source pixels are copied directly. Only partly transparent
						// ones pay for a blend against the destination.
						if (imgData[srcPos + 3] == 255)
							pBmpRow[dwBmpCol] = (int)((0xFF000000 |
								(imgData[srcPos + 2] << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos]));
						else
							pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (int)((imgData[srcPos + 3] << 8 | imgData[srcPos + 2]) << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos], blendMode);

					}
				}
				return;
			}

			if (pDimValue == -1 && asMask == null)
			{ //This faster loop works for opaque images which require coloring and blending
				// Shifting by 16, not 24, leaves room for a multiply. Later, alpha times this
				// value, masked to the top byte, equals (alpha * opacity) >> 8 in the alpha
				// position. For alpha 128 and opacity 128: 128*128 = 16384, shifted left 16 is
				// 0x40000000, so the alpha is 64.
				fillOpacity = fillOpacity << 16; // ->> 8 << 24
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)pBmpData.Scan0 + dwBmpRow * stride);
					srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{
						srcPos = srcRow + pScanLines[dwBmpCol];
						// 0xFF0000 is opacity 255 after the shift. The source alpha is then used
						// unchanged, and only the blend mode differs from normal.
						if (fillOpacity == 0xFF0000)
							pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (int)((imgData[srcPos + 3] << 8 | imgData[srcPos + 2]) << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos], blendMode);
						else
							if (imgData[srcPos + 3] == 255)
							pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (int)(fillOpacity << 8 |
								(imgData[srcPos + 2] << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos]), blendMode);
						else
							pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (int)((imgData[srcPos + 3] * fillOpacity & 0xFF000000) |
								(imgData[srcPos + 2] << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos]), blendMode);
					}
				}
				return;
			}

			// Dimming is requested here but opacity is full and there is no mask. Coverage 255 is
			// passed with the pixel's own alpha.
			if (fillOpacity == 255 && asMask == null)
			{ //This faster loop works for opaque images which require coloring and blending
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)pBmpData.Scan0 + dwBmpRow * stride);
					srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{
						srcPos = srcRow + pScanLines[dwBmpCol];
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (byte)255, (int)((imgData[srcPos + 3] << 8 | imgData[srcPos + 2]) << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos], blendMode, pDimValue);
					}
				}
				return;
			}
			// Same scaled opacity as the earlier branch. That shift ran only on its own return
			// path, so it must be repeated here.
			fillOpacity = fillOpacity << 16; // ->> 8 << 24

			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				long rowOffset = (pBmpRect.Y + dwBmpRow);
				backgroundRectangle = pPDFGraphics.BackgroundRectangle;
				pos = (int)(rowOffset * backgroundRectangle.Width + pBmpRect.X);
				pBmpRow = (int*)((byte*)pBmpData.Scan0 + dwBmpRow * stride);
				srcRow = (int)(offsetY + count++ * yScale) * m_iStride;
				for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
				{
					srcPos = srcRow + pScanLines[dwBmpCol];
					// The soft mask coverage and the opacity-scaled alpha are both handed to
					// BlendCom along with the dim value.
					pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (asMask == null) ? (byte)255 : asMask[pos + dwBmpCol],
						(int)(imgData[srcPos + 3] * fillOpacity & 0xFF000000) | (imgData[srcPos + 2] << 8 | imgData[srcPos + 1]) << 8 | imgData[srcPos], blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// Draw the image using the 180-degree flipped and rotated algorithm on images with 1 bit per channel and no resizing.
		/// </summary>
		/// <remarks>The 1-bit per channel image path should only be used for monochome bitmaps and not for true color one bit per channel images.</remarks>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="pDimValue">The dimension value used during color conversion</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180Flip_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//this costly if statement has to occur often and might be costly at this point due to the amount of functions calling the one variable
			//so... we're storing these values in temp vars, only to have to index the var again...
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] asMask = (m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			//determine if the starting values are reached depending on type of loop
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale);
			// Only palette entries 0 and 1 matter. A clear bit picks colorFirst and a set bit
			// picks colorSecond.
			int dwMask, colorFirst = m_oPaletteEntries[0], colorSecond = m_oPaletteEntries[1];
			int dwSrcRow;
			int* pBmpRow;
			byte[] imageData = m_oData;
			Rectangle backgroundRectangle;
			if (fillOpacity == 255 && blendMode == Redline.BlendModeEnum.BM_NORMAL && pDimValue == -1 && asMask == null && m_eTransparencyFlags == MaskType.NONE)
			{
				//direct loop: no special coloring, no soft masks, no transparency (line art?), and full opacity
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					// The source row follows dwBmpRow directly instead of a separate counter. Rows
					// are therefore not reversed, and the result is mirrored only. Shifting left
					// by 3 turns the row's byte offset into a bit offset.
					dwSrcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride << 3;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{
						dwMask = dwSrcRow + pScanLines[dwBmpCol];
						// dwMask >> 3 is the byte, and (~dwMask & 7) picks the bit with the most
						// significant bit first. For example, dwMask 10 reads byte 1 with mask
						// 0x20.
						pBmpRow[dwBmpCol] = ((imageData[dwMask >> 3]
							& 0x01 << (~dwMask & 7)) != 0) ? colorSecond : colorFirst;
					}
				}
				return;
			}

			// Both colors are rebuilt with opacity and dimming, so the blend calls below pass -1
			// rather than dimming again.
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);
			colorFirst = tempPalette[0];
			colorSecond = tempPalette[1];

			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				long rowOffset = (pBmpRect.Y + dwBmpRow);
				backgroundRectangle = pPDFGraphics.BackgroundRectangle;
				pos = (int)(rowOffset * backgroundRectangle.Width + pBmpRect.X);
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				dwSrcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride << 3;
				for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
				{
					dwMask = dwSrcRow + pScanLines[dwBmpCol];
					// The mask is tested per pixel here. Either branch reads the same bit and
					// color pair.
					if (asMask == null)
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol],
							((imageData[dwMask >> 3]
							& 0x01 << (~dwMask & 7)) != 0) ? colorSecond : colorFirst,
							blendMode);
					else
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (asMask == null) ? (byte)255 : asMask[pos + dwBmpCol],
							((imageData[dwMask >> 3]
							& 0x01 << (~dwMask & 7)) != 0) ? colorSecond : colorFirst,
							blendMode, -1);
				}
			}
		}

		/// <summary>
		/// Draw the masking associated to an image using the 180-degree flipped and rotated algorithm on images with 1 bit per channel and no resizing.
		/// </summary>
		/// <remarks>The 1-bit per channel image path should only be used for monochome bitmaps and not for true color one bit per channel images.</remarks>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//determine if the starting values are reached depending on type of loop
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale);
			int dwMask, colorFirst = m_oPaletteEntries[0], colorSecond = m_oPaletteEntries[1];
			int dwSrcRow;
			int* pBmpRow;
			byte[] imageData = m_oData;

			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				// As in the drawing method, the source row tracks the destination row, so this
				// mask is mirrored horizontally but not flipped vertically.
				dwSrcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride << 3;
				for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
				{
					dwMask = dwSrcRow + pScanLines[dwBmpCol];
					// Mask drawing uses the raw palette colors, with no opacity, blend mode or
					// soft mask.
					pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol],
						((imageData[dwMask >> 3]
						& 0x01 << (~dwMask & 7)) != 0) ? colorSecond : colorFirst);
				}
			}
		}

		/// <summary>
		/// Draw the image using the 180-degree flipped and rotated algorithm on images with 8 bits per channel and no resizing.
		/// </summary>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="pDimValue">The dimension value used during color conversion</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180Flip_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//this costly if statement has to occur often and might be costly at this point due to the amount of functions calling the one variable
			//so... we're storing these values in temp vars, only to have to index the var again...
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] asMask = (m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale);

			int srcRow;
			int* pBmpRow;
			byte[] imgData = m_oData;
			Rectangle backgroundRectangle;
			if (fillOpacity == 255 && blendMode == Redline.BlendModeEnum.BM_NORMAL && pDimValue == -1 && asMask == null && m_eTransparencyFlags == MaskType.NONE)
			{ //fast loop: opaque images with no special coloring and no soft masks
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					// The source row follows the destination row directly, which gives a
					// horizontal mirror rather than a half turn.
					srcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
						pBmpRow[dwBmpCol] = m_oPaletteEntries[imgData[srcRow + pScanLines[dwBmpCol]]];
				}
				return;
			}

			//Restructure my palette to mix in the Fill Opacity
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);

			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				long rowOffset = (pBmpRect.Y + dwBmpRow);
				backgroundRectangle = pPDFGraphics.BackgroundRectangle;
				pos = (int)(rowOffset * backgroundRectangle.Width + pBmpRect.X);
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				srcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride;
				if (asMask == null)
				{
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol],
							tempPalette[imgData[srcRow + pScanLines[dwBmpCol]]], blendMode);

					}
				}
				else
				{
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{
						// -1 is passed because dimming is already baked into tempPalette.
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (asMask == null) ? (byte)255 : asMask[pos + dwBmpCol],
							tempPalette[imgData[srcRow + pScanLines[dwBmpCol]]], blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Draw the image using the 180-degree flipped and rotated algorithm on images with 8 bits per channel and no resizing.
		/// </summary>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale);

			int srcRow;
			int* pBmpRow;
			byte[] imgData = m_oData;

			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				// The palette index comes straight from the source byte. Mask drawing ignores the
				// graphics state.
				srcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride;
				for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
				{
					pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol],
						m_oPaletteEntries[imgData[srcRow + pScanLines[dwBmpCol]]]);
				}
			}
		}

		/// <summary>
		/// Draw the image using the 180-degree flipped and rotated algorithm on images with 24 bits per channel and no resizing.
		/// </summary>
		/// <remarks>Images with masking foreground colors (having a true palette), or with greater than 8 bits per pixel
		/// are converted into 24-bit images and then drawn using this strategy</remarks>
		/// <param name="pPDFGraphics">The PDF Graphics object used for drawing.</param>
		/// <param name="pBmpRect">The rectangle onto which the image is drawn.</param>
		/// <param name="bmpData">The gdi+ bitmap data.</param>
		/// <param name="stride">The width of the gdi+ bitmap data, forced divisible by 4</param>
		/// <param name="pDimValue">The dimension value used during color conversion</param>
		/// <param name="xScale">The horizontal ratio of image to bitmap extent.</param>
		/// <param name="yScale">The vertical ratio of image to bitmap extent.</param>
		/// <param name="offsetX">The number of pixels that the right of the image is outside the clipping region</param>
		/// <param name="offsetY">The sub-pixel y-offset component of the starting point</param>
		/// <param name="width">The width of the image (and the drawing rectangle)</param>
		/// <param name="height">The height of the image (and the drawing rectangle)</param>
		protected unsafe void Loop180Flip_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			//this costly if statement has to occur often and might be costly at this point due to the amount of functions calling the one variable
			//so... we're storing these values in temp vars, only to have to index the var again...
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] asMask = (m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			//create a lookup table in the case where we have to deal with missing dwScanLines
			int pos = width - 1 - offsetX;
			int[] pScanLines = new int[width];
			for (int x = 0; x < width; x++)
				pScanLines[x] = (int)(pos-- * xScale) * 3;

			int srcRow;
			int* pBmpRow;
			byte[] imgData = m_oData;

			//although not the most readable structure, nested ifs allow the loops to be tailored for compilation. if any of these if statements executes, then the rest of the function will be skipped
			//if the inner most if statement executes, then the rest of the function will not
			Rectangle backgroundRectangle;
			if (fillOpacity == 255 && blendMode == Redline.BlendModeEnum.BM_NORMAL && pDimValue == -1 && asMask == null)
			{ //fast loop: opaque images with no special coloring and no soft masks
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					// The source row equals the destination row scaled, so only the columns are
					// reversed.
					srcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
						pBmpRow[dwBmpCol] = (int)((0xFF000000 |
							(imgData[srcRow + pScanLines[dwBmpCol] + 2] << 8 | imgData[srcRow + pScanLines[dwBmpCol] + 1]) << 8 |
							imgData[srcRow + pScanLines[dwBmpCol]]));
				}
				return;
			}

			// Reached for non-normal blend or partial opacity, without dimming or a mask.
			if (pDimValue == -1 && asMask == null)
			{ //This faster loop works for opaque images which require coloring and blending
				fillOpacity = fillOpacity << 24;
				for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
				{
					pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
					srcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride;
					for (int dwBmpCol = 0; dwBmpCol < width; dwBmpCol++)
					{
						pBmpRow[dwBmpCol] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol], (int)(fillOpacity |
							((imgData[srcRow + pScanLines[dwBmpCol] + 2] << 8 | imgData[srcRow + pScanLines[dwBmpCol] + 1]) << 8 |
							imgData[srcRow + pScanLines[dwBmpCol]])), blendMode);
					}
				}
				return;
			}

			// The general loop needs opacity in the alpha byte, because the shift above ran only
			// on its own path.
			fillOpacity = fillOpacity << 24;

			int dwBmpCol2;
			for (int dwBmpRow = height - 1; dwBmpRow >= 0; dwBmpRow--)
			{
				long rowOffset = (pBmpRect.Y + dwBmpRow);
				backgroundRectangle = pPDFGraphics.BackgroundRectangle;
				pos = (int)(rowOffset * backgroundRectangle.Width + pBmpRect.X);
				pBmpRow = (int*)((byte*)bmpData.Scan0 + dwBmpRow * stride);
				srcRow = (int)(offsetY + dwBmpRow * yScale) * m_iStride;
				for (dwBmpCol2 = 0; dwBmpCol2 < width; dwBmpCol2++)
					pBmpRow[dwBmpCol2] = APDFGraphics.BlendCom(pBmpRow[dwBmpCol2], (asMask == null) ? (byte)255 : asMask[pos + dwBmpCol2], (int)(fillOpacity |
						((imgData[srcRow + pScanLines[dwBmpCol2] + 2] << 8 | imgData[srcRow + pScanLines[dwBmpCol2] + 1]) << 8 |
						imgData[srcRow + pScanLines[dwBmpCol2]])), blendMode, pDimValue);
			}
		}
	}
}
