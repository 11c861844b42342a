/*
 * Resamples an in-memory source raster (m_oData, sized by m_iWidth, m_iHeight and m_iStride) into
 * the rows of a locked destination bitmap. There is one method per source bit depth and
 * orientation, and each destination pixel gets the average of every source sample it covers. Each
 * method first picks a write path from fill opacity, blend mode, soft mask and dim value. It then
 * builds a per-column table of the first and last source index and the partial weights of those
 * two end samples. For each destination row it finds the source range along the other axis and
 * stores that range's end weights in arrays preset to 1.0. It sums weight times sample over the
 * box, scales by the inverse box area, and either writes the pixel directly or passes it to
 * APDFGraphics.ProcessColor with the existing destination pixel.
 */
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Expands out the drawing loop for 180 Degree Flip 32Bit Image
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_HBC(APDFGraphics	pPDFGraphics,
													BBRectangle		pBmpRect, 
													BitmapData		bmpData, 
													int				stride, 
													int				pDimValue, 
													float			xScale, 
													float			yScale,
													int				offsetX, 
													int				offsetY, 
													int				width, 
													int				height)
        {
			// Fill opacity is used as a byte value. Zero leaves every pixel untouched below, and
			// 255 lets the averaged source alpha through unchanged.
			int a	= pPDFGraphics.FillOpacity;
			// No soft mask is used when the image's own transparency flag is SMask. Otherwise the
			// graphics state's soft mask bytes are used, one per background pixel, indexed below
			// by currentDst + pt0.
			byte[] smask = m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			// Width of the background buffer, needed to turn the destination rectangle position
			// into an index into the soft mask.
			int		bufferWidth	= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
			// Simple writes opaque pixels straight into the bitmap, Mid blends through
			// ProcessColor, and Full also passes a soft mask value and the dim value. A dim value
			// other than -1, or a present soft mask, selects Full even at full opacity.
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || smask != null)
			{
				colorType = ColorType.Full;
			}
			else if (a != 255 || blendMode != 0)
			{
				colorType = ColorType.Mid;
			}

            // Box size in source samples per destination pixel. Scales below 1 are clamped to one
            // sample, so each destination pixel reads a box at least one sample wide.
            float dy       = yScale >= 1 ? yScale : 1;
            float dx       = xScale >= 1 ? xScale : 1;
            // The inverse box area turns the weighted sums into averages; for xScale 2.5 and
            // yScale 2 it is 1/5.
            float weightX  = 1.0f / (dx * dy);
            // Per destination column: the first and last source column and the weights of those
            // two end columns. They are computed once and reused for every row.
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            // Weights per source row and per source column start at 1.0, so interior samples count
            // fully. Only the two end entries of a box are overwritten before each use. The extra
            // slot lets an end index equal to the image size be written before it is clamped.
            float[] weightY = new float[m_iHeight + 1];
            float[] weightOpYs = new float[m_iWidth + 1];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int pts;
            float temp;
            int   l;
            int   cby;
            int   cbx;
            int ind;
            float sum0, sum1, sum2, sum3;
			int r;
            int index;
            int totalindex;
            float weight;

            unsafe
            {
                for (int i = m_iHeight; i >= 0; i--)
                {
                    weightY[i] = 1.0f;
                }

                for (int i = m_iWidth; i >= 0; i--)
                {
                    weightOpYs[i] = 1.0f;
                }

                // The column walk starts at the negated offset scaled by xScale and advances by dx
                // per destination column.
                sy = -offsetX * xScale;

                // pt1 counts down from width, so the first source box lands in the last
                // destination column and the row comes out mirrored left to right.
                pt1 = width;
                for (pt0 = 0; pt0 < width; pt0++)
                {
                    // Worked example: sy 2.25 and dx 1 give ey 3.25, so the box starts at column 2
                    // with weight 0.75 and ends at column 3 with weight 0.25.
                    ey     = sy + dx;
					tempC  = (int)sy;
					tempF  = (int)ey;

                    ws0[--pt1] = 1 - (sy - tempC);

                    // A box that runs past the right edge is cut at the last source column, which
                    // then counts with full weight.
                    if (tempF >= m_iWidth)
                    {
                        ws1[pt1]   = 1.0f;
                        tempF = m_iWidth - 1;
                    }
                    else
                    {
                        // When ey is a whole number this weight is 0, so the last column is
                        // visited but adds nothing.
                        ws1[pt1] = ey - tempF;
                    }

                    pts0[pt1] = tempC;
                    pts1[pt1] = tempF;

                    // Each box starts where the previous one ended, so neighbouring destination
                    // columns cover the source with no gap or overlap.
                    sy = ey;
                }

                // The row walk starts at offsetY as given, with no scaling, and advances by dy per
                // destination row, from top to bottom.
                temp = offsetY;

                byte[] _srcData_ = m_oData;
	            for (l = 0; l < height; l++)
	            {
					// Index of this row's first pixel in the background buffer, used only to look
					// up the soft mask.
					currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

	                // Destination rows are stride bytes apart and hold one 32-bit pixel per
	                // column.
	                int* rgb = (int*)((byte*)bmpData.Scan0 + l * stride);

					ey     = temp + dy;
					cby     = (int)temp;
					cbx     = (int)ey;
					// End weights of this row's source box are stored by source row. If the box
					// starts and ends in the same row, the second write wins.
					weightY[cby] = 1 - (temp - cby);
                    
					weightY[cbx] = ey - cbx;

					// The clamp comes after the weight write, so the end weight may land in the
					// extra slot at m_iHeight.
					if (cbx >= m_iHeight)
						cbx = m_iHeight - 1;

					temp = ey;

					// Byte offset of the first source row in the box.
					int temp3 = cby * m_iStride;

					for (pt0 = 0; pt0 < width; pt0++)
					{
						pt1    = pts0[pt0];
						pts = pts1[pt0];

						// Column end weights are written into the shared column weight array just
						// before the box is summed. The same slots are rewritten for the next
						// column.
						weightOpYs[pt1] = ws0[pt0];
						weightOpYs[pts] = ws1[pt0];

                        tempC  = temp3;
						sum0 = 0.0f;
						sum1 = 0.0f;
						sum2 = 0.0f;
						sum3 = 0.0f;

						// Sums each channel over the box, four bytes per source pixel. sum3 is the
						// fourth byte and is treated as alpha below.
						for (totalindex = cby; totalindex <= cbx; tempC += m_iStride, totalindex++)
						{
							for (ind = pt1; ind <= pts; ind++)
							{
								weight = weightOpYs[ind] * weightY[totalindex];

								index = tempC + (ind << 2);

								sum0 += _srcData_[index + 0] * weight;
								sum1 += _srcData_[index + 1] * weight;
								sum2 += _srcData_[index + 2] * weight;
								sum3 += _srcData_[index + 3] * weight;
							}
						}

						// Zero fill opacity skips the pixel and leaves the destination as it was.
						if (a == 0)
							continue;

						// r holds the resulting alpha in bits 8 to 15, so the two shifts by 8 in
						// the packing below move it to bits 24 to 31.
						if (a == 255)
						{
							r = (byte)(sum3 * weightX + 0.5f) << 8;
						}
						else
						{
							// The averaged alpha is rounded. A fully transparent average skips the
							// pixel.
							r = (byte)(sum3 * weightX + 0.5f);
							if (r == 0)
								continue;


							// A fully opaque source takes the fill opacity as it is. Otherwise the
							// high byte of the product is kept in place: r 128 with a 128 gives
							// 0x4000, which is alpha 64.
							if (r == 255)
								r = a << 8;
							else
								r = (r * a) & 0x0000FF00;
						}

                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // A fully opaque result is written directly with alpha 0xFF. A
                                // partly transparent one goes through ProcessColor.
                                if (r == 0x0000FF00)
                                {
                                    // The packing puts sum2 in bits 16 to 23, sum1 in 8 to 15 and
                                    // sum0 in 0 to 7, in the same order as the source bytes.
                                    rgb[pt0] = unchecked((int)0xFF000000) | ((((int)(sum2 * weightX) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX);
                                    break;
                                }
                                rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], ((((r | (int)(sum2 * weightX)) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode);
                                break;
                            case ColorType.Mid:
                                rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], ((((r | (int)(sum2 * weightX)) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode);
                                break;
                            case ColorType.Full:
                                // With no soft mask the mask value passed is 255.
                                rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, ((((r | (int)(sum2 * weightX)) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode, pDimValue);
                                break;
                        }
					}
	            }
            }
        }


		/// <summary>
		/// Expands out the drawing loop for 270 Degree 1Bit Image
		/// </summary>
		protected unsafe void Loop270_1Bit_HBC(APDFGraphics		pPDFGraphics,
												BBRectangle		pBmpRect, 
												BitmapData		bmpData, 
												int				stride, 
												int				pDimValue, 
												float			xScale, 
												float			yScale,
												int				offsetX, 
												int				offsetY, 
												int				width, 
												int				height)
		{
			// Fill opacity only takes part in choosing the write path here; the palette lookup
			// does not use it.
			byte	a					= pPDFGraphics.FillOpacity;
			byte[]	smask				= m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			int		bufferWidth			= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
            ColorType colorType = ColorType.Simple;
            // Only a soft mask selects Full here, and Full passes -1 instead of pDimValue. Any
            // transparency flag other than 0 also sends pixels through ProcessColor.
            if (smask != null)
            {
                colorType = ColorType.Full;
            }
            else if (a != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }


            // The box width along destination columns comes from yScale, and along destination
            // rows from xScale. Destination columns walk source rows and destination rows walk
            // source columns.
            float dx       = yScale >= 1 ? yScale : 1;
            float dy       = xScale >= 1 ? xScale : 1;
            // The factor 100 turns the weighted area of set bits into an index from 0 to about 100
            // into m_oAlaisPalette.
            float weightX  = 100.0f / (dx * dy);
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            float[] weightY = new float[m_iHeight + 1];
            // One weight per source column. The loop below initializes entries 0 through m_iWidth.
            float[] weightOpYs = new float[m_iWidth + 2];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int pts;
            float temp;
            int   l;
            int   srcRow;
            int   cby;
            int   cbx;
            int ind;
            float sum0;

            unsafe
            {
                for (int i = m_iHeight; i >= 0; i--)
                {
                    weightY[i] = 1.0f;
                }

                for (int i = m_iWidth; i >= 0; i--)
                {
                    weightOpYs[i] = 1.0f;
                }

                // The column walk over source rows starts at offsetY scaled by yScale and moves
                // forward, so destination column 0 takes the first box.
                sy = offsetY * yScale;

                for (pt0 = 0; pt0 < width; pt0++)
                {
                    ey     = sy + dx;
                    tempC  = (int)sy;
                    tempF  = (int)ey;

                    ws0[pt0] = 1 - (sy - tempC);

                    // Boxes past the last source row are cut there, and that row then counts
                    // fully.
                    if (tempF >= m_iHeight)
                    {
                        ws1[pt0]   = 1.0f;
                        tempF = m_iHeight - 1;
                    }
                    else
                    {
                        ws1[pt0] = ey - tempF;
                    }

                    pts0[pt0] = tempC;
                    pts1[pt0] = tempF;

                    sy = ey;
                }
                // The row walk over source columns starts at offsetX and advances by dy per
                // destination row.
                temp = offsetX;

                byte[] _srcData_ = m_oData;
                // Rows are filled from the bottom up, so the bottom row takes the box at offsetX.
                // Together with columns walking source rows, this turns the image a quarter turn.
                for (l = height - 1; l >= 0; l--)
                {
                    currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

                    int* lpBmp = (int*)((byte*)bmpData.Scan0 + l * stride);

                    ey = temp + dy;
                    cby = (int)temp;
                    cbx = (int)ey;
                    // End weights of this row's source column range are stored by source column
                    // before the clamp below.
                    weightOpYs[cby] = 1 - (temp - cby);

                    weightOpYs[cbx] = ey - cbx;

                    if (cbx >= m_iWidth)
                        cbx = m_iWidth - 1;

                    temp = ey;

                    for (pt0 = 0; pt0 < width; pt0++)
                    {
                        pt1 = pts0[pt0];
                        pts = pts1[pt0];

                        // End weights of this column's source row range are stored by source row.
                        // They are rewritten for every pixel because each column has its own
                        // range.
                        weightY[pt1] = ws0[pt0];
                        weightY[pts] = ws1[pt0];

                        // Byte offset of the first source row in the box. Each later source row is
                        // m_iStride bytes further on.
                        tempC = pt1 * m_iStride;
                        sum0 = 0.0f;
                        for (srcRow = pt1; srcRow <= pts; srcRow++)
                        {
                            for (ind = cby; ind <= cbx; ind++)
                            {
                                // Tests bit 7 minus (ind mod 8) of byte ind / 8, most significant
                                // bit first. For example, ind 10 reads byte 1 with mask 0x20.
                                if ((_srcData_[tempC + (ind >> 3)] & (0x1 << (~ind & 0x7))) > 0)
                                {
									// Only set bits add weight, so sum0 is the weighted area of
									// set bits in the box.
									sum0 += weightOpYs[ind] * weightY[srcRow];
                                }
                            }
                            tempC += m_iStride;
                        }

                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // Simple writes the palette colour directly with no blending.
                                lpBmp[pt0] = m_oAlaisPalette[(int)(sum0 * weightX)];
                                break;
                            case ColorType.Mid:
                                lpBmp[pt0] = APDFGraphics.ProcessColor(lpBmp[pt0], m_oAlaisPalette[(int)(sum0 * weightX)], blendMode);
                                break;
                            case ColorType.Full:
                                lpBmp[pt0] = APDFGraphics.ProcessColor(lpBmp[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, m_oAlaisPalette[(int)(sum0 * weightX)], blendMode, -1);
                                break;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Expands out the drawing loop for 270 Degree 8Bit Image
		/// </summary>
		protected unsafe void Loop270_8Bit_HBC(APDFGraphics		pPDFGraphics,
													BBRectangle		pBmpRect, 
													BitmapData		bmpData, 
													int				stride, 
													int				pDimValue, 
													float			xScale, 
													float			yScale,
													int				offsetX, 
													int				offsetY, 
													int				width, 
													int				height)
		{
			byte	a					= pPDFGraphics.FillOpacity;
			byte[]	smask				= m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			int		bufferWidth			= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
            // The write path is chosen as in the 1-bit method: a soft mask gives Full, and any
            // opacity, blend mode or transparency flag gives Mid.
            ColorType colorType = ColorType.Simple;
            if (smask != null)
            {
                colorType = ColorType.Full;
            }
            else if (a != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }


            // dy steps destination columns over source rows and dx steps destination rows over
            // source columns.
            float dy       = yScale >= 1 ? yScale : 1;
            float dx       = xScale >= 1 ? xScale : 1;
            float weightX  = 1.0f / (dx * dy);
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            float[] weightY = new float[m_iHeight + 1];
            float[] weightOpYs = new float[m_iWidth + 1];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int offset;
            int pts;
            float temp;
            int   l;
            int   srcRow;
            int   cby;
            int   cbx;
            int ind;
            float sum0, sum1, sum2, sum3;
            float weight;

            for (int i = m_iHeight; i >= 0; i--)
            {
                weightY[i] = 1.0f;
            }

            for (int i = m_iWidth; i >= 0; i--)
            {
                weightOpYs[i] = 1.0f;
            }

            // Source rows for the columns start at offsetY scaled by yScale. The table is filled
            // in forward order.
            sy = offsetY * yScale;

            for (pt0 = 0; pt0 < width; pt0++)
            {
                ey     = sy + dy;
                tempC  = (int)sy;
                tempF  = (int)ey;

                ws0[pt0] = 1 - (sy - tempC);

                if (tempF >= m_iHeight)
                {
                    ws1[pt0]   = 1.0f;
                    tempF = m_iHeight - 1;
                }
                else
                {
                    ws1[pt0] = ey - tempF;
                }

                pts0[pt0] = tempC;
                pts1[pt0] = tempF;

                sy = ey;
            }

            byte[] _srcData_ = m_oData;

            int[] tempPalette, redMask, greenMask, blueMask, alphaMask;
            // BuildTempPalette is given the fill opacity and dim value. Its entries are packed
            // 32-bit colours that are split by byte below.
            tempPalette = BuildTempPalette(a, pDimValue);
            redMask = new int[256];
            greenMask = new int[256];
            blueMask = new int[256];
            alphaMask = new int[256];
            // Splits each palette entry into colour channel values kept at their bit positions.
            // The weighted sums then stay in place, and masking after scaling recovers each channel.
            for (int n = 0; n < tempPalette.Length; n++)
            {
                int nn = tempPalette[n];
                blueMask[n] = nn & 0xFF;
                greenMask[n] = nn & 0xFF00;
                redMask[n] = nn & 0xFF0000;
                // Alpha is shifted down to 0 to 255, unlike the other channels, and is shifted
                // back by 24 when packed.
                alphaMask[n] = (nn >> 24) & 0xFF;
            }

            temp = offsetX;
            for (l = height - 1; l >= 0; l--)
            {
                currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

                int* lpBmp = (int*)((byte*)bmpData.Scan0 + l * stride);

                ey = temp + dx;
                cby = (int)temp;
                cbx = (int)ey;
                // Source column end weights for this row. The box starts at offsetX and moves
                // forward as rows are filled from the bottom up.
                weightOpYs[cby] = 1 - (temp - cby);

                weightOpYs[cbx] = ey - cbx;

                if (cbx >= m_iWidth)
                    cbx = m_iWidth - 1;

                temp = ey;

                for (pt0 = 0; pt0 < width; pt0++)
                {
                    // Channel sums restart for each destination pixel.
                    sum0 = 0.0f;
                    sum1 = 0.0f;
                    sum2 = 0.0f;
                    sum3 = 0.0f;

                    pt1 = pts0[pt0];
                    // Byte offset of the first source row. 8-bit samples take one byte per pixel,
                    // so the column index is added directly.
                    tempC = pt1 * m_iStride;
                    pts = pts1[pt0];

                    weightY[pt1] = ws0[pt0];
                    weightY[pts] = ws1[pt0];

                        for (srcRow = pt1; srcRow <= pts; srcRow++)
                        {
                            for (ind = cby; ind <= cbx; ind++)
                            {
                                weight = weightOpYs[ind] * weightY[srcRow];

                                offset = tempC + ind;

                                // Each sample byte is a palette index. The mask tables give its
                                // channels already at their bit positions.
                                sum0 += blueMask[_srcData_[offset]] * weight;
                                sum1 += greenMask[_srcData_[offset]] * weight;
                                sum2 += redMask[_srcData_[offset]] * weight;
                                // Alpha is summed only when it is used, because Simple writes
                                // alpha 0xFF.
                                if (colorType != ColorType.Simple) sum3 += alphaMask[_srcData_[offset]] * weight;
                            }
                            tempC += m_iStride;
                        }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Masking after scaling drops the fractional spill from the lower
                            // channel. With weightX 1, greens 0x10 and 0x11 at weight 0.5 each sum
                            // to 0x1080, and the mask leaves 0x1000, which is green 0x10.
                            lpBmp[pt0] = unchecked((int)0xFF000000) | ((int)(sum2 * weightX) & 0x00FF0000) | ((int)(sum1 * weightX) & 0x0000FF00) | ((int)(sum0 * weightX) & 0x000000FF);
                            break;
                        case ColorType.Mid:
                            // The averaged palette alpha becomes the top byte before blending.
                            lpBmp[pt0] = APDFGraphics.ProcessColor(lpBmp[pt0], ((((int)(sum3 * weightX)) & 0xFF) << 24) | ((int)(sum2 * weightX) & 0x00FF0000) | ((int)(sum1 * weightX) & 0x0000FF00) | ((int)(sum0 * weightX) & 0x000000FF), blendMode);
                            break;
                        case ColorType.Full:
                            // Full passes -1 instead of pDimValue, so the dim value reaches this
                            // method only through BuildTempPalette.
                            lpBmp[pt0] = APDFGraphics.ProcessColor(lpBmp[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, ((((int)(sum3 * weightX)) & 0xFF) << 24) | ((int)(sum2 * weightX) & 0x00FF0000) | ((int)(sum1 * weightX) & 0x0000FF00) | ((int)(sum0 * weightX) & 0x000000FF), blendMode, -1);
                            break;
                    }
                }
            }
        }

		/// <summary>
		/// Expands out the drawing loop for 270 Degree 24Bit Image
		/// </summary>
		protected unsafe void Loop270_24Bit_HBC(APDFGraphics	pPDFGraphics,
												BBRectangle		pBmpRect, 
												BitmapData		bmpData, 
												int				stride, 
												int				pDimValue, 
												float			xScale, 
												float			yScale,
												int				offsetX, 
												int				offsetY, 
												int				width, 
												int				height)
		{
			int		fillOpacityAlpha	= pPDFGraphics.FillOpacity;
			byte[]	smask				= m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			int		bufferWidth			= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
            ColorType colorType = ColorType.Simple;
            // A dim value other than -1 or a soft mask selects Full. The opacity, blend mode and
            // transparency flags select Mid.
            if (pDimValue != -1 || smask != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacityAlpha != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }
            // Fill opacity moves to bits 24 to 31 and becomes the alpha of every pixel written
            // below.
            fillOpacityAlpha <<= 24;

            float dy       = yScale >= 1 ? yScale : 1;
            float dx       = xScale >= 1 ? xScale : 1;
            float weightX  = 1.0f / (dx * dy);
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            float[] weightY = new float[m_iHeight + 1];
            float[] weightOpYs = new float[m_iWidth + 1];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int offset;
            int pts;
            float temp;
            int   l;
            int   srcRow;

            float sum0, sum1, sum2;
            int index;
            float weight;

            for (int i = m_iHeight; i >= 0; i--)
            {
                weightY[i] = 1.0f;
            }

            for (int i = m_iWidth; i >= 0; i--)
            {
                weightOpYs[i] = 1.0f;
            }

            // Source rows for the columns start at offsetY scaled by yScale and advance by dy per
            // destination column.
            sy = offsetY * yScale;

            for (pt0 = 0; pt0 < width; pt0++)
            {
                ey     = sy + dy;
                tempC  = (int)sy;
                tempF  = (int)ey;

                ws0[pt0] = 1 - (sy - tempC);

                if (tempF >= m_iHeight)
                {
                    ws1[pt0]   = 1.0f;
                    tempF = m_iHeight - 1;
                }
                else
                {
                    ws1[pt0] = ey - tempF;
                }

                pts0[pt0] = tempC;
                pts1[pt0] = tempF;

                sy = ey;
            }

            // The source column walk starts at offsetX and advances by dx for each row, taken from
            // the bottom up.
            temp = offsetX;
            byte[] _srcData_ = m_oData;

            for (l = height - 1; l >= 0; l--)
            {
                currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

                int* lpBmp = (int*)((byte*)bmpData.Scan0 + l * stride);

                ey = temp + dx;
                // tempC and tempF are reused here as this row's first and last source column.
                tempC = (int)temp;
                tempF = (int)ey;
                weightOpYs[tempC] = 1 - (temp - tempC);

                weightOpYs[tempF] = ey - tempF;

                // The clamp follows the weight write, so an end index equal to m_iWidth only
                // touches the extra slot.
                if (tempF >= m_iWidth)
                    tempF = m_iWidth - 1;

                temp = ey;

                for (pt0 = 0; pt0 < width; pt0++)
                {
                    sum0 = 0.0f;
                    sum1 = 0.0f;
                    sum2 = 0.0f;
                    // index starts as the first source row and becomes its byte offset. pt1 is
                    // then reused as the source column counter.
                    index = pts0[pt0];
                    pt1 = index;

                    index = index * m_iStride;

                    pts = pts1[pt0];

                    // These writes happen before pt1 is reused, so weightY gets this column's row
                    // end weights.
                    weightY[pt1] = ws0[pt0];
                    weightY[pts] = ws1[pt0];

                        for (srcRow = pt1; srcRow <= pts; srcRow++)
                        {
                            for (pt1 = tempC; pt1 <= tempF; pt1++)
                            {
                                weight = weightOpYs[pt1] * weightY[srcRow];

                                // Three bytes per source pixel; sum0 takes the first byte, which
                                // ends up in bits 0 to 7.
                                offset = (index + pt1 * 3);

                                sum0 += _srcData_[offset] * weight;
                                sum1 += _srcData_[offset + 1] * weight;
                                sum2 += _srcData_[offset + 2] * weight;
                            }
                            index += m_iStride;
                        }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Each average is shifted into its byte position without masking, and
                            // the alpha comes from the fill opacity.
                            lpBmp[pt0] = fillOpacityAlpha | (((int)(sum2 * weightX) << 8 | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX);
                            break;
                        case ColorType.Mid:
                            lpBmp[pt0] = APDFGraphics.ProcessColor(lpBmp[pt0], fillOpacityAlpha | (((int)(sum2 * weightX) << 8 | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode);
                            break;
                        case ColorType.Full:
                            // The dim value is passed on, unlike in the 1-bit and 8-bit methods.
                            lpBmp[pt0] = APDFGraphics.ProcessColor(lpBmp[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, fillOpacityAlpha | (((int)(sum2 * weightX) << 8 | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode, pDimValue);
                            break;
                    }
                }
            }
        }

		/// <summary>
		/// Expands out the drawing loop for 270 Degree 32Bit Image
		/// </summary>
		protected unsafe void Loop270_32Bit_HBC(APDFGraphics	pPDFGraphics,
													BBRectangle		pBmpRect, 
													BitmapData		bmpData, 
													int				stride, 
													int				pDimValue, 
													float			xScale, 
													float			yScale,
													int				offsetX, 
													int				offsetY, 
													int				width, 
													int				height)
		{
			int		a					= pPDFGraphics.FillOpacity;
			byte[]	smask				= m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			int		bufferWidth			= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
            ColorType colorType = ColorType.Simple;
            // Only a dim value or a soft mask selects Full. Unlike the 8-bit and 24-bit methods,
            // the transparency flags do not affect the choice.
            if (pDimValue != -1 || smask != null)
            {
                colorType = ColorType.Full;
            }
            else if (a != 255 || blendMode != 0)
            {
                colorType = ColorType.Mid;
            }


            float dy       = yScale >= 1 ? yScale : 1;
            float dx       = xScale >= 1 ? xScale : 1;
            float weightX  = 1.0f / (dx * dy);
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            float[] weightY = new float[m_iHeight + 1];
            float[] weightOpYs = new float[m_iWidth + 1];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int pts;
            float temp;
            int   l;
            int   srcRow;
            int   cby;
            int   cbx;
            int ind;
            float sum0, sum1, sum2, sum3;
            int r;
            int index;
            float weight;

            for (int i = m_iHeight; i >= 0; i--)
            {
                weightY[i] = 1.0f;
            }

            for (int i = m_iWidth; i >= 0; i--)
            {
                weightOpYs[i] = 1.0f;
            }

            // Source rows for the columns start at offsetY scaled by yScale and advance by dy.
            sy = offsetY * yScale;

            for (pt0 = 0; pt0 < width; pt0++)
            {
                ey     = sy + dy;
                tempC  = (int)sy;
                tempF  = (int)ey;

                ws0[pt0] = 1 - (sy - tempC);

                if (tempF >= m_iHeight)
                {
                    ws1[pt0]   = 1.0f;
                    tempF = m_iHeight - 1;
                }
                else
                {
                    ws1[pt0] = ey - tempF;
                }

                pts0[pt0] = tempC;
                pts1[pt0] = tempF;

                sy = ey;
            }

            temp = offsetX;

            byte[] _srcData_ = m_oData;
	        // Rows are filled from the bottom up while the source column walk moves forward from
	        // offsetX.
	        for (l = height - 1; l >= 0; l--)
	        {
				currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

	            int* rgb = (int*)((byte*)bmpData.Scan0 + l * stride);

				// Source column box for this row. Its end weights are stored by column before the
				// clamp.
				ey     = temp + dx;
				cby    = (int)temp;
				cbx    = (int)ey;
				weightOpYs[cby] = 1 - (temp - cby);
                
				weightOpYs[cbx] = ey - cbx;

				if (cbx >= m_iWidth)
					cbx = m_iWidth - 1;

				temp = ey;

				for (pt0 = 0; pt0 < width; pt0++)
				{
					sum0 = 0.0f;
					sum1 = 0.0f;
					sum2 = 0.0f;
					sum3 = 0.0f;
					pt1 = pts0[pt0];
					tempC = pt1 * m_iStride;
					pts = pts1[pt0];

					weightY[pt1] = ws0[pt0];
					weightY[pts] = ws1[pt0];

					for (srcRow = pt1; srcRow <= pts; srcRow++)
					{
						for (ind = cby; ind <= cbx; ind++)
						{
							weight = weightOpYs[ind] * weightY[srcRow];

							// Four bytes per source pixel; the fourth is summed as alpha.
							index = tempC + (ind << 2);
							
							sum0 += _srcData_[index] * weight;
							sum1 += _srcData_[index + 1] * weight;
							sum2 += _srcData_[index + 2] * weight;
							sum3 += _srcData_[index + 3] * weight;
						}
						tempC += m_iStride;
					}

					// Zero fill opacity skips the whole write, so the destination pixel stays as
					// it was.
					if (a != 0)
					{
                        if (a == 255)
                        {
                            r = (byte)(sum3 * weightX + .5f) << 8;
                        }
                        else
                        {
                            r = (byte)(sum3 * weightX + .5f);
                            // A fully transparent averaged alpha moves on to the next column
                            // without writing.
                            if (r == 0)
                                continue;


                            // Alpha is combined as in the 180 method: full source alpha takes the
                            // fill opacity, and other values keep the product's high byte in bits
                            // 8 to 15.
                            if (r == 255)
                                r = a << 8;
                            else
                                r = (r * a) & 0x0000FF00;
                        }
					
                        switch(colorType)
						{
                            case ColorType.Simple:
                                // Only a fully opaque result is written directly. Partial alpha
                                // blends through ProcessColor even on the Simple path.
                                if (r == 0x0000FF00)
                                {
                                    rgb[pt0] = unchecked((int)0xFF000000) | ((((int)(sum2 * weightX) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX);
                                    break;
                                }
                                rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], ((((r | (int)(sum2 * weightX)) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode);
                                break;
                            case ColorType.Mid:
                                rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], ((((r | (int)(sum2 * weightX)) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode);
                                break;
                            case ColorType.Full:
                                rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, ((((r | (int)(sum2 * weightX)) << 8) | (int)(sum1 * weightX)) << 8) | (int)(sum0 * weightX), blendMode, pDimValue);
                                break;
                        }
					}
				}
	        }
        }

		/// <summary>
		/// Expands out the drawing loop for 270 Degree Flip 1bit Image
		/// </summary>
		protected unsafe void Loop270Flip_1Bit_HBC(APDFGraphics		pPDFGraphics,
													BBRectangle		pBmpRect, 
													BitmapData		bmpData, 
													int				stride, 
													int				pDimValue, 
													float			xScale, 
													float			yScale,
													int				offsetX, 
													int				offsetY, 
													int				width, 
													int				height)
		{
			byte	a					= pPDFGraphics.FillOpacity;
			byte[]	smask				= m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			int		bufferWidth			= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
            ColorType colorType = ColorType.Simple;
            // Same write path choice as Loop270_1Bit_HBC.
            if (smask != null)
            {
                colorType = ColorType.Full;
            }
            else if (a != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }


            // The column step comes from yScale and the row step from xScale. weightX scales the
            // covered area to a palette index of 0 to about 100.
            float dx       = yScale >= 1 ? yScale : 1;
            float dy       = xScale >= 1 ? xScale : 1;
            float weightX  = 100.0f / (dx * dy);
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            float[] weightY = new float[m_iHeight + 1];
            float[] weightOpYs = new float[m_iWidth + 1];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int pts;
            float temp;
            int   l;
            int   srcRow;
            int   cby;
            int   cbx;
            int ind;
            float sum0;

            for (int i = m_iHeight; i >= 0; i--)
            {
                weightY[i] = 1.0f;
            }

            for (int i = m_iWidth; i >= 0; i--)
            {
                weightOpYs[i] = 1.0f;
            }

            // The column walk over source rows starts at the negated offsetY scaled by yScale.
            sy = -offsetY * yScale;


            // The table is filled from the last column back, so the first source row box lands in
            // the rightmost destination column.
            pt1 = width;
            for (pt0 = 0; pt0 < width; pt0++)
            {
                ey     = sy + dx;
                tempC  = (int)sy;
                tempF  = (int)ey;

                // For sy 4.5 and dx 2, ey is 6.5, so the box covers rows 4 to 6 with end weights
                // 0.5 and 0.5 and an interior weight of 1.
                ws0[--pt1] = 1 - (sy - tempC);

                if (tempF >= m_iHeight)
                {
                    ws1[pt1]   = 1.0f;
                    tempF = m_iHeight - 1;
                }
                else
                {
                    ws1[pt1] = ey - tempF;
                }

                pts0[pt1] = tempC;
                pts1[pt1] = tempF;

                sy = ey;
            }

            temp = offsetX;

            byte[] _srcData_ = m_oData;
            // Rows are filled from the bottom up, each reading the next source column box from
            // offsetX onward.
            for (l = height - 1; l >= 0; l--)
            {
                currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

                int* rgb = (int*)((byte*)bmpData.Scan0 + l * stride);

                ey = temp + dy;
                cby = (int)temp;
                cbx = (int)ey;
                weightOpYs[cby] = 1 - (temp - cby);

                weightOpYs[cbx] = ey - cbx;

                if (cbx >= m_iWidth)
                    cbx = m_iWidth - 1;

                temp = ey;

                for (pt0 = 0; pt0 < width; pt0++)
                {
                    pt1 = pts0[pt0];
                    pts = pts1[pt0];

                    weightY[pt1] = ws0[pt0];
                    weightY[pts] = ws1[pt0];

                    tempC = pt1 * m_iStride;
                    sum0 = 0.0f;
                    for (srcRow = pt1; srcRow <= pts; srcRow++)
                    {
                        for (ind = cby; ind <= cbx; ind++)
                        {
                            // Same bit test as the unflipped method: bit 7 minus (ind mod 8) of
                            // byte ind / 8.
                            if ((_srcData_[tempC + (ind >> 3)] & (0x1 << (~ind & 0x7))) > 0)
                            {
                                sum0 += weightOpYs[ind] * weightY[srcRow];
                            }
                        }
                        tempC += m_iStride;
                    }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // The weighted area of set bits picks the palette entry directly.
                            rgb[pt0] = m_oAlaisPalette[(int)(sum0 * weightX)];
                            break;
                        case ColorType.Mid:
                            rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], m_oAlaisPalette[(int)(sum0 * weightX)], blendMode);
                            break;
                        case ColorType.Full:
                            rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, m_oAlaisPalette[(int)(sum0 * weightX)], blendMode, -1);
                            break;
                    }
                }
            }
        }

		/// <summary>
		/// Expands out the drawing loop for 270 Degree Flip 8Bit Image
		/// </summary>
		protected unsafe void Loop270Flip_8Bit_HBC(APDFGraphics		pPDFGraphics,
													BBRectangle		pBmpRect, 
													BitmapData		bmpData, 
													int				stride, 
													int				pDimValue, 
													float			xScale, 
													float			yScale,
													int				offsetX, 
													int				offsetY, 
													int				width, 
													int				height)
		{
			byte	a					= pPDFGraphics.FillOpacity;
			byte[]	smask				= m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
			GraphicsUtil.BlendModeEnum	blendMode		= pPDFGraphics.BlendMode;
			int		bufferWidth			= pPDFGraphics.BackgroundRectangle.Width;
			int		currentDst;
            ColorType colorType = ColorType.Simple;
            // A soft mask gives Full, and any opacity, blend mode or transparency flag gives Mid.
            if (smask != null)
            {
                colorType = ColorType.Full;
            }
            else if (a != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }


            float dy       = yScale >= 1 ? yScale : 1;
            float dx       = xScale >= 1 ? xScale : 1;
            float weightX  = 1.0f / (dx * dy);
            int[] pts0     = new int[width];
            int[] pts1     = new int[width];
            float[] ws0    = new float[width];
            float[] ws1    = new float[width];
            float[] weightY = new float[m_iHeight + 1];
            float[] weightOpYs = new float[m_iWidth + 1];
            float sy;
            float ey;
            int   pt0;
            int   pt1;
            int   tempC;
            int   tempF;
            int offset;
            int pts;
            float temp;
            int   l;
            int   srcRow;
            int   cby;
            int   cbx;
            int ind;
            float sum0, sum1, sum2, sum3;
            float weight;

            for (int i = m_iHeight; i >= 0; i--)
            {
                weightY[i] = 1.0f;
            }

            for (int i = m_iWidth; i >= 0; i--)
            {
                weightOpYs[i] = 1.0f;
            }

            // Source rows for the columns start at the negated offsetY scaled by yScale and
            // advance by dy.
            sy = -offsetY * yScale;


            // Filling from the last column back reverses the destination column order compared
            // with Loop270_8Bit_HBC.
            pt1 = width;
            for (pt0 = 0; pt0 < width; pt0++)
            {
                ey     = sy + dy;
                tempC  = (int)sy;
                tempF  = (int)ey;

                ws0[--pt1] = 1 - (sy - tempC);

                if (tempF >= m_iHeight)
                {
                    ws1[pt1]   = 1.0f;
                    tempF = m_iHeight - 1;
                }
                else
                {
                    ws1[pt1] = ey - tempF;
                }

                pts0[pt1] = tempC;
                pts1[pt1] = tempF;

                sy = ey;
            }

            byte[] _srcData_ = m_oData;

            int[] tempPalette, redMask, greenMask, blueMask, alphaMask;
            // Palette entries come from fill opacity and dim value, and each is split into
            // channels below.
            tempPalette = BuildTempPalette(a, pDimValue);
            redMask = new int[256];
            greenMask = new int[256];
            blueMask = new int[256];
            alphaMask = new int[256];
            // Splits each palette entry into colour channel values kept at their bit positions,
            // for summing in place.
            for (int n = 0; n < tempPalette.Length; n++)
            {
                int nn = tempPalette[n];
                blueMask[n] = nn & 0xFF;
                greenMask[n] = nn & 0xFF00;
                redMask[n] = nn & 0xFF0000;
                alphaMask[n] = (nn >> 24) & 0xFF;
            }

            temp = offsetX;
            for (l = height - 1; l >= 0; l--)
            {
                currentDst = (pBmpRect.Y + l) * bufferWidth + pBmpRect.X;

                int* rgb = (int*)((byte*)bmpData.Scan0 + l * stride);

                // Source column box for this row, advancing by dx as rows are filled from the
                // bottom up.
                ey = temp + dx;
                cby = (int)temp;
                cbx = (int)ey;
                weightOpYs[cby] = 1 - (temp - cby);

                weightOpYs[cbx] = ey - cbx;

                if (cbx >= m_iWidth)
                    cbx = m_iWidth - 1;

                temp = ey;

                for (pt0 = 0; pt0 < width; pt0++)
                {
                    sum0 = 0.0f;
                    sum1 = 0.0f;
                    sum2 = 0.0f;
                    sum3 = 0.0f;
                    pt1 = pts0[pt0];
                    tempC = pt1 * m_iStride;
                    pts = pts1[pt0];

                    weightY[pt1] = ws0[pt0];
                    weightY[pts] = ws1[pt0];

                    // Sums palette channels over the box, one byte per source pixel. Alpha is
                    // summed only when it is used.
                    for (srcRow = pt1; srcRow <= pts; srcRow++)
                    {
                        for (ind = cby; ind <= cbx; ind++)
                        {
                            weight = weightOpYs[ind] * weightY[srcRow];

                            offset = tempC + ind;

                            sum0 += blueMask[_srcData_[offset]] * weight;
                            sum1 += greenMask[_srcData_[offset]] * weight;
                            sum2 += redMask[_srcData_[offset]] * weight;
                            if (colorType != ColorType.Simple) sum3 += alphaMask[_srcData_[offset]] * weight;
                        }
                        tempC += m_iStride;
                    }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Masking after scaling recovers each averaged channel at its bit
                            // position, and alpha is set to 0xFF.
                            rgb[pt0] = unchecked((int)0xFF000000) | ((int)(sum2 * weightX) & 0x00FF0000) | ((int)(sum1 * weightX) & 0x0000FF00) | ((int)(sum0 * weightX) & 0x000000FF);
                            break;
                        case ColorType.Mid:
                            rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], ((((int)(sum3 * weightX)) & 0xFF) << 24) | ((int)(sum2 * weightX) & 0x00FF0000) | ((int)(sum1 * weightX) & 0x0000FF00) | ((int)(sum0 * weightX) & 0x000000FF), blendMode);
                            break;
                        case ColorType.Full:
                            // Full passes -1 instead of pDimValue; the dim value only affects the
                            // palette built above.
                            rgb[pt0] = APDFGraphics.ProcessColor(rgb[pt0], smask != null ? smask[currentDst + pt0] : (byte)255, ((((int)(sum3 * weightX)) & 0xFF) << 24) | ((int)(sum2 * weightX) & 0x00FF0000) | ((int)(sum1 * weightX) & 0x0000FF00) | ((int)(sum0 * weightX) & 0x000000FF), blendMode, -1);
                            break;
                    }
                }
            }
        }
    }
}
