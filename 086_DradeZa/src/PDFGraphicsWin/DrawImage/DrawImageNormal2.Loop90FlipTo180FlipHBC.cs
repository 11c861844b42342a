using System.Drawing.Imaging;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;

using static DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Draws a 32-bit image, four bytes per pixel, with source rows mapped to output columns
		/// and source columns mapped to output rows. Each output pixel is the area-weighted average
		/// of the source pixels its footprint covers, then blended into the GDI bitmap row by row.
		/// </summary>
		protected unsafe void Loop90Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int iOpacity					= pPDFGraphics.FillOpacity;
			// When the image carries its own soft mask, the mask from the graphics state is not
			// applied here.
			byte[] oSMaskData				= (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum	eBlendMode				= pPDFGraphics.BlendMode;
			int iStride									= pPDFGraphics.BackgroundRectangle.Width;
			int i_Index;

			ColorType ePDFColorJANUS				= ColorType.Simple;

			// Only the Full overload of ProcessColor takes a mask byte and dim parameters. Mid is
			// used just for opacity or blend modes, and Simple writes pixels directly.
			if(!pDimParams.IsNone || oSMaskData != null)
				ePDFColorJANUS			= ColorType.Full;
			else
				if(iOpacity != 0xff || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal )
					ePDFColorJANUS		= ColorType.Mid;

			// Scales below 1 are treated as 1. Each footprint then spans at least one source pixel
			// and fAccum is at most 1. For example, xScale 2 and yScale 1.5 give an area of 3, so
			// fAccum = 1/3.
			float fScaleX								= (yScale >= 1.0f) ? yScale : 1.0f;
			float fScaleY								= (xScale >= 1.0f) ? xScale : 1.0f;

			//the accumulator is the reciprocal of the product of fScaleX and fScaleY
			float fAccum								= 1.0f / (fScaleY * fScaleX);

			// these are all reused in each x row
			int[] aiYStart								= new int[width];
			int[] aiYStop								= new int[width];
			float[] afYSubStart							= new float[width];
			float[] afYSubStop							= new float[width];
			float[] afXSubStart							= new float[m_iHeight + 1];
			float[] afXSubStop							= new float[m_iWidth + 1];

			float fYPos, fYStop;
			int iYPos, iYStop, iY2, iX, iX2;
			int *pRow;
			float fSum;
			int i_program;
			float fHalfPix, fHalfPixY, f_tCol, f_tCol2;
			int iStride2, iSource;
			int i_x;
			int i_PositionY;
			byte[] oBitmap								= m_oData;

			// Every weight starts at 1.0 so interior pixels count fully. Partial weights left by
			// earlier spans fall outside the current span or are overwritten, because spans are
			// contiguous and increase.
			for(i_x = m_iHeight;i_x >= 0;i_x--)
			{
				afXSubStart[i_x]							= 1.0f;
			}
			for(i_x = m_iWidth;i_x >= 0;i_x--)
			{
				afXSubStop[i_x]							= 1.0f;
			}

			fYPos										= offsetY * yScale;

			for(i_Index = 0; i_Index < width; i_Index++)
			{
				fYStop									= fYPos + fScaleX ;
				iYPos									= (int)fYPos;
				iYStop									= (int)fYStop;

				afYSubStart[i_Index]					= 1.0f -
														  ( fYPos - iYPos );

				// When the span runs past the last source row, it is cut at that row and the row
				// counts fully. The part beyond the image contributes nothing.
				if (iYStop >= m_iHeight)
				{
					afYSubStop[i_Index]					= 1.0f;
					iYStop								= m_iHeight - 1;
				}
				else
				{
					afYSubStop[i_Index]					= fYStop - iYStop;
				}

				aiYStart[i_Index]						= iYPos;
				aiYStop[i_Index]						= iYStop;

				fYPos									= fYStop;
			}

			float fXPos									= offsetX;
			for(i_PositionY = 0; i_PositionY < height;i_PositionY++)
			{
				// This is the offset of this output row within the background rectangle, whose
				// width is the row length of the mask data. It indexes oSMaskData per pixel.
				i_Index									= (pBmpRect.Y + i_PositionY) * iStride + pBmpRect.X;
				pRow									= (int *)((byte*) bmpData.Scan0 + i_PositionY * stride); // calculate location in GDI bitmap

				float fXStop							= fXPos + fScaleY;
				iX										= (int)fXPos;
				iX2										= (int)fXStop;

				// Both edge weights are written before iX2 is clamped. This is why afXSubStop has
				// m_iWidth + 1 slots: the unclamped stop index can be m_iWidth.
				afXSubStop[iX]							= 1.0f - (fXPos - iX);
				afXSubStop[iX2]							= fXStop - iX2;

				if (iX2 >= m_iWidth)
					iX2									= m_iWidth - 1;

				fXPos									= fXStop;

				for(i_program = 0; i_program < width; i_program++)
				{
					// At this point we have an image about to be draw with min scaling 1:1 
					// where we build a trapezoid over the image with each pixel in the image being a square
					// we then build for each possible square a percentage that it overlaps the trapezoid
					// and then we average all squares included in the final trapezoid determining the composit color to return
					fHalfPix							= 0.0f;
					fHalfPixY							= 0.0f;
					f_tCol								= 0.0f;
					f_tCol2								= 0.0f;

					iYPos								= aiYStart[i_program];
					iStride2							= iYPos * m_iStride;
					iYStop								= aiYStop[i_program];
					// Only the two edge rows of the span carry partial weights; every other row
					// keeps the 1.0 set at the start. When the span is clamped to one row, the
					// stop weight written second wins.
					afXSubStart[iYPos]					= afYSubStart[i_program];
					afXSubStart[iYStop]					= afYSubStop[i_program];


					// The outer loop walks source rows for this output column and the inner loop
					// walks source columns for this output row, which transposes the image.
					for(iY2 = iYPos; iY2 <= iYStop; iY2++)
					{
						for(i_x = iX; i_x <= iX2; i_x++)
						{
							fSum						= afXSubStop[i_x] * afXSubStart[iY2];
							iSource						= iStride2 + (i_x << 2);
							fHalfPix					+= oBitmap[iSource] * fSum;
							fHalfPixY					+= oBitmap[iSource + 1] * fSum;
							f_tCol						+= oBitmap[iSource + 2] * fSum;
							f_tCol2						+= oBitmap[iSource + 3] * fSum;
						}

						iStride2					+= m_iStride;
					}

					if(iOpacity  != 0)
					{
						if( iOpacity == 255)
							i_x								=  (byte)(f_tCol2 * fAccum + 0.5f) << 8;
						else
						{
							i_x								=  (byte)(f_tCol2 * fAccum + 0.5f);
							// A fully transparent average leaves the destination pixel untouched
							// instead of blending it.
							if( i_x == 0)
								continue;
							if( i_x == 255)
								i_x							= iOpacity << 8;
							else
								i_x							= (i_x * iOpacity) & 0XFF00;
						}
						switch(ePDFColorJANUS)
						{
							case ColorType.Simple:
								// Only a fully opaque result with normal blending may overwrite
								// the destination directly. Any partial alpha still has to go
								// through ProcessColor.
								if( i_x == 0xff00)
									pRow[i_program]			= unchecked((int)(0xff000000 | ((((int)(f_tCol * fAccum))<<8) |  ((int)(fHalfPixY * fAccum))) << 8 | ((int)(fHalfPix * fAccum))));
								else
									pRow[i_program]			= APDFGraphics.ProcessColor(pRow[i_program], (( i_x | (int)(f_tCol * fAccum)) << 8 | ((int)(fHalfPixY * fAccum))) << 8 | ((int)(fHalfPix * fAccum)), eBlendMode);
								break;
							case ColorType.Mid:
								pRow[i_program]				= APDFGraphics.ProcessColor(pRow[i_program], (( i_x | (int)(f_tCol * fAccum)) << 8 | ((int)(fHalfPixY * fAccum)))<<8 | ((int)(fHalfPix * fAccum)), eBlendMode);
								break;
							case ColorType.Full:
								pRow[i_program]				= APDFGraphics.ProcessColor(pRow[i_program], (oSMaskData == null) ? (byte)255 : oSMaskData[i_Index + i_program], (( i_x | (int)(f_tCol * fAccum)) << 8 | ((int)(fHalfPixY * fAccum))) << 8 | ((int)(fHalfPix * fAccum)), eBlendMode, pDimParams);
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws a 1-bit image rotated 180 degrees. Each output pixel becomes the fraction of set
		/// bits in its footprint, scaled to 0-100 and looked up in m_oAlaisPalette.
		/// </summary>
		protected unsafe void Loop180_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, 
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte bOpacity					= pPDFGraphics.FillOpacity;
			byte[] oSMaskData				= (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode				= pPDFGraphics.BlendMode;
			int iStride								= pPDFGraphics.BackgroundRectangle.Width;
			int i_Index;

			ColorType ePDFColorJANUS				= ColorType.Simple;

			// In this path, dimming never selects Full; only a soft mask does.
			if(oSMaskData != null)
				ePDFColorJANUS			= ColorType.Full;
			else
				if(!(bOpacity == 0xff && eBlendMode== Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && m_eTransparencyFlags == 0))
					ePDFColorJANUS		= ColorType.Mid;

			float fScaleX = (yScale >= 1.0f) ? yScale : 1.0f;
			float fScaleY = (xScale >= 1.0f) ? xScale : 1.0f;

			//the accumulator is 100 over the product of fScaleX and fScaleY
			float fAccum = 100.0f / (fScaleY * fScaleX);

			// these are all reused in each x row
			int[] aiYStart = new int[width];
			int[] aiYStop = new int[width];
			float[] afYSubStart = new float[width];
			float[] afYSubStop = new float[width];
			float[] afXSubStart = new float[m_iHeight + 1];
			float[] afXSubStop = new float[m_iWidth + 1];

			float fYPos, fYStop;
			int iYPos, iYStop, iY, iY2, iX, iX2, iHoldX, i_X;
			int *pRow;
			float fSum;
			int i_program, i_Y;

			int i_x;

			int i_PositionY;

			for(i_x = m_iHeight;i_x >= 0;i_x--)
			{
				afXSubStart[i_x] = 1.0f;
			}
			for(i_x = m_iWidth;i_x >= 0;i_x--)
			{
				afXSubStop[i_x] = 1.0f;
			}

			fYPos = -offsetX * xScale;

			i_X = width;
			for(i_Index = 0; i_Index < width; i_Index++)
			{
				fYStop = fYPos + fScaleY;
				iYPos = (int)fYPos;
				iYStop = (int)fYStop;

				// The spans are stored from the end backwards, so output column 0 takes the last
				// source span, which mirrors the image horizontally.
				afYSubStart[--i_X] = 1.0f - ( fYPos - iYPos );

				if (iYStop >= m_iWidth)
				{
					afYSubStop[i_X] = 1.0f;
					iYStop = m_iWidth - 1;
				}
				else
				{
					afYSubStop[i_X] = fYStop - iYStop;
				}

				aiYStart[i_X] = iYPos;
				aiYStop[i_X] = iYStop;

				fYPos = fYStop;
			}

			float fXPos = offsetY;
			byte[] oBitmap = m_oData;
			// Output rows are filled bottom-up while the source position advances, which mirrors
			// the image vertically.
			for(i_PositionY = height - 1; i_PositionY >= 0; i_PositionY--)
			{
				i_Index = (pBmpRect.Y + i_PositionY) * iStride + pBmpRect.X;
				pRow = (int *)((byte*) bmpData.Scan0 + i_PositionY * stride); // calculate location in GDI bitmap

				float fXStop = fXPos + fScaleX;
				iX = (int)fXPos;
				iX2 = (int)fXStop;

				afXSubStart[iX] = 1.0f - (fXPos - iX);
				afXSubStart[iX2] = fXStop - iX2;

				if (iX2 >= m_iHeight)
					iX2 = m_iHeight - 1;

				fXPos = fXStop;

				// iHoldX is the byte offset of the first source row in the footprint. i_Y restarts
				// from it for every output pixel.
				iHoldX = iX * m_iStride;

				for(i_program = 0; i_program < width; i_program++)
				{
					// At this point we have an image about to be draw with min scaling 1:1 
					// where we build a trapezoid over the image with each pixel in the image being a square
					// we then build for each possible square a percentage that it overlaps the trapezoid
					// and then we average all squares included in the final trapezoid determining the composit color to return
					iYPos						= aiYStart[i_program];
					iYStop						= aiYStop[i_program];
					afXSubStop[iYPos]			= afYSubStart[i_program]; 
					afXSubStop[iYStop]			= afYSubStop[i_program]; 
					i_Y							= iHoldX;
					fSum						= 0;

					for(iY = iX; iY <= iX2; iY++)
					{
						for(iY2 = iYPos; iY2 <= iYStop; iY2++)
						{
							//mask out bit at offset
							if( (oBitmap[i_Y + ( iY2 >> 3)] & (1 << (~iY2 & 0x7))) > 0)
								fSum				+= afXSubStop[iY2] * afXSubStart[iY] ; 
						}

						i_Y						+= m_iStride;
					}

					switch(ePDFColorJANUS)
					{
						case ColorType.Simple:
							pRow[i_program]		= m_oAlaisPalette[(int)(fSum * fAccum)];
							break;
						case ColorType.Mid:
							pRow[i_program]		= APDFGraphics.ProcessColor(pRow[i_program], m_oAlaisPalette[(int)(fSum * fAccum)], eBlendMode);
							break;
						case ColorType.Full:
							// The 1-bit path never dims; it always passes DimParams.None.
							pRow[i_program]		= APDFGraphics.ProcessColor(pRow[i_program], (oSMaskData == null) ? (byte)255 : oSMaskData[i_Index + i_program], m_oAlaisPalette[(int)(fSum * fAccum)], eBlendMode, DimParams.None);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Draws an 8-bit indexed image rotated 180 degrees. It averages palette colours channel by
		/// channel over each footprint.
		/// </summary>
		protected unsafe void Loop180_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, 
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte bOpacity					= pPDFGraphics.FillOpacity;
			byte[] oSMaskData				= (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum	eBlendMode				= pPDFGraphics.BlendMode;
			int iStride								= pPDFGraphics.BackgroundRectangle.Width;
			int i_Index;

			ColorType ePDFColorJANUS				= ColorType.Simple;

			if(oSMaskData != null)
				ePDFColorJANUS			= ColorType.Full;
			else
				if(!(bOpacity == 0xff && eBlendMode== Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && m_eTransparencyFlags == 0))
					ePDFColorJANUS		= ColorType.Mid;

			float fScaleX = (yScale >= 1.0f) ? yScale : 1.0f;
			float fScaleY = (xScale >= 1.0f) ? xScale : 1.0f;

			//the accumulator is the reciprocal of the product of fScaleX and fScaleY
			float fAccum = 1.0f / (fScaleY * fScaleX);

			// these are all reused in each x row
			int[] aiYStart = new int[width];
			int[] aiYStop = new int[width];
			float[] afYSubStart = new float[width];
			float[] afYSubStop = new float[width];
			float[] afXSubStart = new float[m_iHeight + 1];
			float[] afXSubStop = new float[m_iWidth + 1];

			float fYPos, fYStop;
			int iYPos, iYStop, iY2, iX, iX2, iHoldX, i_X;
			int *pRow;
			float fSum, fSum2, fSum3, fSum4;
			int i_program, i_Y;
			float fTemp0;

			int i_x;
			int i_alpha;

			int i_PositionY;

			for(i_x = m_iHeight;i_x >= 0;i_x--)
			{
				afXSubStart[i_x] = 1.0f;
			}
			for(i_x = m_iWidth;i_x >= 0;i_x--)
			{
				afXSubStop[i_x] = 1.0f;
			}

			fYPos = -offsetX * xScale;

			i_X = width;
			for(i_Index = 0; i_Index < width; i_Index++)
			{
				fYStop = fYPos + fScaleY;
				iYPos = (int)fYPos;
				iYStop = (int)fYStop;

				afYSubStart[--i_X] = 1.0f - ( fYPos - iYPos );

				if (iYStop >= m_iWidth)
				{
					afYSubStop[i_X] = 1.0f;
					iYStop = m_iWidth - 1;
				}
				else
				{
					afYSubStop[i_X] = fYStop - iYStop;
				}

				aiYStart[i_X] = iYPos;
				aiYStop[i_X] = iYStop;

				fYPos = fYStop;
			}

			float fXPos = offsetY;
			byte[] oBitmap = m_oData;
			// Opacity and dimming are folded into this palette, so the 8-bit Full path only adds
			// the mask and blend mode.
			int[] oTempPalette					= BuildTempPalette(bOpacity, pDimParams);

			int[] oUpperMid						= new int[256];
			int[] oLowerMid						= new int[256];
			int[] oTemp							= new int[256];
			int[] oFullAlpha					= new int[256];
			// Each colour channel is kept pre-masked in its own bit position, so weighted sums stay
			// there. This loop reuses i_X and i_Index; both are reset before they are read again.
			for(i_X = 0; i_X < oTempPalette.Length; i_X++)
			{
				i_Index							= oTempPalette[i_X];
				oTemp[i_X]						= i_Index & 0x00ff;
				oLowerMid[i_X]					= i_Index & 0x0000ff00;
				oUpperMid[i_X]					= i_Index & 0x00ff0000;
				oFullAlpha[i_X]					= (i_Index >> 24) & 0xff;
			}

			for (i_PositionY = height - 1; i_PositionY >= 0; i_PositionY--)
			{
				i_Index = (pBmpRect.Y + i_PositionY) * iStride + pBmpRect.X;
				pRow = (int*)((byte*)bmpData.Scan0 + i_PositionY * stride); // calculate location in GDI bitmap

				float fXStop = fXPos + fScaleX;
				iX = (int)fXPos;
				iX2 = (int)fXStop;

				afXSubStart[iX] = 1.0f - (fXPos - iX);
				afXSubStart[iX2] = fXStop - iX2;

				if (iX2 >= m_iHeight)
					iX2 = m_iHeight - 1;

				fXPos = fXStop;

				iHoldX = iX * m_iStride;

				for (i_program = 0; i_program < width; i_program++)
				{
					// At this point we have an image about to be draw with min scaling 1:1 
					// where we build a trapezoid over the image with each pixel in the image being a square
					// we then build for each possible square a percentage that it overlaps the trapezoid
					// and then we average all squares included in the final trapezoid determining the composit color to return
					iYPos = aiYStart[i_program];
					iYStop = aiYStop[i_program];
					afXSubStop[iYPos] = afYSubStart[i_program];
					afXSubStop[iYStop] = afYSubStop[i_program];
					i_Y = iHoldX;
					fSum = 0.0f;
					fSum2 = 0.0f;
					fSum3 = 0.0f;
					fSum4 = 0.0f;

					for (iY2 = iX; iY2 <= iX2; iY2++)
					{
						for (i_alpha = iYPos; i_alpha <= iYStop; i_alpha++)
						{
							fTemp0 = afXSubStop[i_alpha] * afXSubStart[iY2];
							fSum += oTemp[oBitmap[i_Y + i_alpha]] * fTemp0;
							fSum2 += oLowerMid[oBitmap[i_Y + i_alpha]] * fTemp0;
							fSum3 += oUpperMid[oBitmap[i_Y + i_alpha]] * fTemp0;
							// Simple always writes alpha 0xff, so the alpha sum is only needed for
							// the other paths.
							if(ePDFColorJANUS != ColorType.Simple)
								fSum4						+= oFullAlpha[oBitmap[i_Y + i_alpha]] * fTemp0;
						}

						i_Y += m_iStride;
					}

					switch(ePDFColorJANUS)
					{
						case ColorType.Simple:
							// Masking after scaling drops the low bits that the float average
							// carries into lower channel positions.
							pRow[i_program]				= unchecked((int)0xff000000 | (((((int)(fSum3 * fAccum)) & 0xff0000) | ((int)(fSum2 * fAccum) & 0xff00)) | (int)(fSum * fAccum) & 0xff));
							break;
						case ColorType.Mid:
							pRow[i_program]				= APDFGraphics.ProcessColor(pRow[i_program], ((((((int)(fSum4 * fAccum)) & 0xff) << 24) | ((((int)(fSum3 * fAccum)) & 0xff0000) | ((int)(fSum2 * fAccum) & 0xff00))) | (int)(fSum * fAccum) & 0xff), eBlendMode);
							break;
						case ColorType.Full:
							pRow[i_program]				= APDFGraphics.ProcessColor(pRow[i_program], (oSMaskData == null) ? (byte)255 : oSMaskData[i_Index + i_program], ((((((int)(fSum4 * fAccum)) & 0xff) << 24) | ((((int)(fSum3 * fAccum)) & 0xff0000) | ((int)(fSum2 * fAccum) & 0xff00))) | (int)(fSum * fAccum) & 0xff), eBlendMode, DimParams.None);
							break;
						default:
							break;
					}
				}
			}
		}
		/// <summary>
		/// Draws a 24-bit image, three bytes per pixel, rotated 180 degrees. Fill opacity supplies
		/// the alpha of every pixel.
		/// </summary>
		protected unsafe void Loop180_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, 
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int iOpacity					= pPDFGraphics.FillOpacity;
			byte[] oSMaskData				= (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum	eBlendMode				= pPDFGraphics.BlendMode;
			int iStride								= pPDFGraphics.BackgroundRectangle.Width;
			int i_Index;

			ColorType ePDFColorJANUS				= ColorType.Simple;

			if(!pDimParams.IsNone || oSMaskData != null)
				ePDFColorJANUS			= ColorType.Full;
			else
				if(iOpacity != 0xff || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
					ePDFColorJANUS		= ColorType.Mid;

			// Opacity is moved into the alpha byte once so each pixel can OR it in directly.
			iOpacity <<= 24;

			float fScaleX = (yScale >= 1.0f) ? yScale : 1.0f;
			float fScaleY = (xScale >= 1.0f) ? xScale : 1.0f;

			//the accumulator is the reciprocal of the product of fScaleX and fScaleY
			float fAccum = 1.0f / (fScaleY * fScaleX);

			// these are all reused in each x row
			int[] aiYStart = new int[width];
			int[] aiYStop = new int[width];
			float[] afYSubStart = new float[width];
			float[] afYSubStop = new float[width];
			float[] afXSubStart = new float[m_iHeight + 1];
			float[] afXSubStop = new float[m_iWidth + 1];

			float fYPos, fYStop;
			int iYPos, iYStop, iY2, iX, iX2, iHoldX, iLoop, i_X;
			int *pRow;
			float fSum, fSum2, fSum3;
			int i_program, i_Y;
			float fTemp;

			int i_x;

			int i_PositionY;

			for(i_x = m_iHeight;i_x >= 0;i_x--)
			{
				afXSubStart[i_x] = 1.0f;
			}
			for(i_x = m_iWidth;i_x >= 0;i_x--)
			{
				afXSubStop[i_x] = 1.0f;
			}

			fYPos = -offsetX * xScale;

			i_X = width;
			for(i_Index = 0; i_Index < width; i_Index++)
			{
				fYStop = fYPos + fScaleY;
				iYPos = (int)fYPos;
				iYStop = (int)fYStop;

				afYSubStart[--i_X] = 1.0f - ( fYPos - iYPos );

				if (iYStop >= m_iWidth)
				{
					afYSubStop[i_X] = 1.0f;
					iYStop = m_iWidth - 1;
				}
				else
				{
					afYSubStop[i_X] = fYStop - iYStop;
				}

				aiYStart[i_X] = iYPos;
				aiYStop[i_X] = iYStop;

				fYPos = fYStop;
			}

			float fXPos = offsetY;
			byte[] oBitmap = m_oData;
			for(i_PositionY = height - 1; i_PositionY >= 0; i_PositionY--)
			{
				i_Index = (pBmpRect.Y + i_PositionY) * iStride + pBmpRect.X;
				pRow = (int *)((byte*) bmpData.Scan0 + i_PositionY * stride); // calculate location in GDI bitmap

				float fXStop = fXPos + fScaleX;
				iX = (int)fXPos;
				iX2 = (int)fXStop;

				afXSubStart[iX] = 1.0f - (fXPos - iX);
				afXSubStart[iX2] = fXStop - iX2;

				if (iX2 >= m_iHeight)
					iX2 = m_iHeight - 1;

				fXPos = fXStop;

				iHoldX = iX * m_iStride;

				for(i_program = 0; i_program < width; i_program++)
				{
					// At this point we have an image about to be draw with min scaling 1:1 
					// where we build a trapezoid over the image with each pixel in the image being a square
					// we then build for each possible square a percentage that it overlaps the trapezoid
					// and then we average all squares included in the final trapezoid determining the composit color to return
					iYPos						= aiYStart[i_program];
					iYStop						= aiYStop[i_program];
					afXSubStop[iYPos]			= afYSubStart[i_program]; 
					afXSubStop[iYStop]			= afYSubStop[i_program]; 
					i_Y							= iHoldX;
					fSum						= 0;
					fSum2						= 0;
					fSum3						= 0;

					for(iY2 = iX; iY2 <= iX2; iY2++)
					{
						for(i_x = iYPos; i_x <= iYStop; i_x++)
						{
							fTemp				= afXSubStop[i_x] * afXSubStart[iY2];
							// Each source pixel takes three bytes; byte 0 goes to bits 0-7 and
							// byte 2 to bits 16-23.
							iLoop				= i_Y + i_x * 3;

							fSum				+= oBitmap[iLoop] * fTemp; 
							fSum2				+= oBitmap[iLoop + 1] * fTemp;
							fSum3				+= oBitmap[iLoop + 2] * fTemp;
						}

						i_Y						+= m_iStride;
					}

					switch(ePDFColorJANUS)
					{
						case ColorType.Simple:
							pRow[i_program]		= iOpacity | (unchecked((((int)(fSum3 * fAccum))<<8) | ((int)(fSum2 * fAccum))) << 8 | ((int)(fSum * fAccum)));
							break;
						case ColorType.Mid:
							pRow[i_program]		= APDFGraphics.ProcessColor(pRow[i_program], iOpacity | ((((int)(fSum3 * fAccum))<<8) | ((int)(fSum2 * fAccum))) << 8 | ((int)(fSum * fAccum)), eBlendMode);
							break;
						case ColorType.Full:
							pRow[i_program]		= APDFGraphics.ProcessColor(pRow[i_program], (oSMaskData == null) ? (byte)255 : oSMaskData[i_Index + i_program], iOpacity | ((((int)(fSum3 * fAccum))<<8) | ((int)(fSum2 * fAccum))) << 8 | ((int)(fSum * fAccum)), eBlendMode, pDimParams);
							break;
						default:
							break;
					}
				}
			}
		}
		/// <summary>
		/// Draws a 32-bit image rotated 180 degrees. Its alpha handling matches the 90-degree
		/// flipped loop above.
		/// </summary>
		protected unsafe void Loop180_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, 
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int iOpacity					= pPDFGraphics.FillOpacity;
			byte[] oSMaskData				= (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum	eBlendMode				= pPDFGraphics.BlendMode;
			int iStride								= pPDFGraphics.BackgroundRectangle.Width;
			int i_Index;

			ColorType ePDFColorJANUS				= ColorType.Simple;

			if(!pDimParams.IsNone || oSMaskData != null)
				ePDFColorJANUS			= ColorType.Full;
			else
				if(iOpacity != 0xff || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
					ePDFColorJANUS		= ColorType.Mid;

			float fScaleX = (yScale >= 1.0f) ? yScale : 1.0f;
			float fScaleY = (xScale >= 1.0f) ? xScale : 1.0f;

			//the accumulator is the reciprocal of the product of fScaleX and fScaleY
			float fAccum = 1.0f / (fScaleY * fScaleX);

			// these are all reused in each x row
			int[] aiYStart = new int[width];
			int[] aiYStop = new int[width];
			float[] afYSubStart = new float[width];
			float[] afYSubStop = new float[width];
			float[] afXSubStart = new float[m_iHeight + 1];
			float[] afXSubStop = new float[m_iWidth + 1];

			float fYPos, fYStop;
			int iYPos, iYStop, iY2, iX, iX2, iHoldX, iLoop, i_X;
			int *pRow;
			float fSum, fSum2, fSum3, fSum4;
			int i_program, i_Y;
			float fTemp;

			int i_x;

			int i_PositionY;

			for(i_x = m_iHeight;i_x >= 0;i_x--)
			{
				afXSubStart[i_x] = 1.0f;
			}
			for(i_x = m_iWidth;i_x >= 0;i_x--)
			{
				afXSubStop[i_x] = 1.0f;
			}

			fYPos = -offsetX * xScale;

			i_X = width;
			for(i_Index = 0; i_Index < width; i_Index++)
			{
				fYStop = fYPos + fScaleY;
				iYPos = (int)fYPos;
				iYStop = (int)fYStop;

				afYSubStart[--i_X] = 1.0f - ( fYPos - iYPos );

				if (iYStop >= m_iWidth)
				{
					afYSubStop[i_X] = 1.0f;
					iYStop = m_iWidth - 1;
				}
				else
				{
					afYSubStop[i_X] = fYStop - iYStop;
				}

				aiYStart[i_X] = iYPos;
				aiYStop[i_X] = iYStop;

				fYPos = fYStop;
			}

			float fXPos = offsetY;
			byte[] oBitmap = m_oData;
			for(i_PositionY = height - 1; i_PositionY >= 0; i_PositionY--)
			{
				i_Index = (pBmpRect.Y + i_PositionY) * iStride + pBmpRect.X;
				pRow = (int *)((byte*) bmpData.Scan0 + i_PositionY * stride); // calculate location in GDI bitmap

				float fXStop = fXPos + fScaleX;
				iX = (int)fXPos;
				iX2 = (int)fXStop;

				afXSubStart[iX] = 1.0f - (fXPos - iX);
				afXSubStart[iX2] = fXStop - iX2;

				if (iX2 >= m_iHeight)
					iX2 = m_iHeight - 1;

				fXPos = fXStop;

				iHoldX = iX * m_iStride;

				for(i_program = 0; i_program < width; i_program++)
				{
					// At this point we have an image about to be draw with min scaling 1:1 
					// where we build a trapezoid over the image with each pixel in the image being a square
					// we then build for each possible square a percentage that it overlaps the trapezoid
					// and then we average all squares included in the final trapezoid determining the composit color to return
					iYPos						= aiYStart[i_program];
					iYStop						= aiYStop[i_program];
					afXSubStop[iYPos]			= afYSubStart[i_program]; 
					afXSubStop[iYStop]			= afYSubStop[i_program]; 
					i_Y							= iHoldX;
					fSum						= 0;
					fSum2						= 0;
					fSum3						= 0;
					fSum4						= 0;

					for(iY2 = iX; iY2 <= iX2; iY2++)
					{
						for(i_x = iYPos; i_x <= iYStop; i_x++)
						{
							fTemp				= afXSubStop[i_x] * afXSubStart[iY2];
							iLoop				= i_Y + i_x * 4;

							fSum				+= oBitmap[iLoop] * fTemp; 
							fSum2				+= oBitmap[iLoop + 1] * fTemp;
							fSum3				+= oBitmap[iLoop + 2] * fTemp;
							fSum4				+= oBitmap[iLoop + 3] * fTemp;
						}

						i_Y						+= m_iStride;
					}

					if(iOpacity  != 0)
					{
						if( iOpacity == 255)
							i_x								=  (byte)(fSum4 * fAccum + 0.5f) << 8;
						else
						{
							i_x								=  (byte)(fSum4 * fAccum + 0.5f);
							if( i_x == 0)
								continue;
							if( i_x == 255)
								i_x							= iOpacity << 8;
							else
								i_x							= (i_x * iOpacity) & 0XFF00;
						}
						switch(ePDFColorJANUS)
						{
							case ColorType.Simple:
								if( i_x == 0xff00)
									pRow[i_program]			= unchecked((int)(0xff000000 | ((((int)(fSum3 * fAccum))<<8) |  ((int)(fSum2 * fAccum))) << 8 | ((int)(fSum * fAccum))));
								else
									pRow[i_program]			= APDFGraphics.ProcessColor(pRow[i_program], (( i_x | (int)(fSum3 * fAccum)) << 8 | ((int)(fSum2 * fAccum))) << 8 | ((int)(fSum * fAccum)), eBlendMode);
								break;
							case ColorType.Mid:
								pRow[i_program]				= APDFGraphics.ProcessColor(pRow[i_program], (( i_x | (int)(fSum3 * fAccum)) << 8 | ((int)(fSum2 * fAccum)))<<8 | ((int)(fSum * fAccum)), eBlendMode);
								break;
							case ColorType.Full:
								pRow[i_program]				= APDFGraphics.ProcessColor(pRow[i_program], (oSMaskData == null) ? (byte)255 : oSMaskData[i_Index + i_program], (( i_x | (int)(fSum3 * fAccum)) << 8 | ((int)(fSum2 * fAccum))) << 8 | ((int)(fSum * fAccum)), eBlendMode, pDimParams);
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws a 1-bit image with columns reversed and rows in forward order. Coverage to palette
		/// works as in Loop180_1Bit_HBC.
		/// </summary>
		protected unsafe void Loop180Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, 
			float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte bOpacity					= pPDFGraphics.FillOpacity;
			byte[] oSMaskData				= (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode				= pPDFGraphics.BlendMode;
			int iStride								= pPDFGraphics.BackgroundRectangle.Width;
			int i_Index;

			ColorType ePDFColorJANUS				= ColorType.Simple;

			if(oSMaskData != null)
				ePDFColorJANUS			= ColorType.Full;
			else
				if(!(bOpacity == 0xff && eBlendMode== Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && m_eTransparencyFlags == 0))
					ePDFColorJANUS		= ColorType.Mid;

			float fScaleX = (yScale >= 1.0f) ? yScale : 1.0f;
			float fScaleY = (xScale >= 1.0f) ? xScale : 1.0f;

			//the accumulator is 100 over the product of fScaleX and fScaleY
			float fAccum = 100.0f / (fScaleY * fScaleX);

			// these are all reused in each x row
			int[] aiYStart = new int[width];
			int[] aiYStop = new int[width];
			float[] afYSubStart = new float[width];
			float[] afYSubStop = new float[width];
			float[] afXSubStart = new float[m_iHeight + 1];
			float[] afXSubStop = new float[m_iWidth + 1];

			float fYPos, fYStop;
			int iYPos, iYStop, iY, iY2, iX, iX2, iHoldX, i_X;
			int *pRow;
			float fSum;
			int i_program, i_Y;

			int i_x;

			int i_PositionY;

			for(i_x = m_iHeight;i_x >= 0;i_x--)
			{
				afXSubStart[i_x] = 1.0f;
			}
			for(i_x = m_iWidth;i_x >= 0;i_x--)
			{
				afXSubStop[i_x] = 1.0f;
			}

			fYPos = -offsetX * xScale;

			i_X = width;
			for(i_Index = 0; i_Index < width; i_Index++)
			{
				fYStop = fYPos + fScaleY;
				iYPos = (int)fYPos;
				iYStop = (int)fYStop;

				afYSubStart[--i_X] = 1.0f - ( fYPos - iYPos );

				if (iYStop >= m_iWidth)
				{
					afYSubStop[i_X] = 1.0f;
					iYStop = m_iWidth - 1;
				}
				else
				{
					afYSubStop[i_X] = fYStop - iYStop;
				}

				aiYStart[i_X] = iYPos;
				aiYStop[i_X] = iYStop;

				fYPos = fYStop;
			}

			float fXPos = offsetY;
			byte[] oBitmap = m_oData;
			// Unlike Loop180_1Bit_HBC, rows are filled top-down, so only the horizontal order is
			// reversed.
			for(i_PositionY = 0; i_PositionY < height; i_PositionY++)
			{
				i_Index = (pBmpRect.Y + i_PositionY) * iStride + pBmpRect.X;
				pRow = (int *)((byte*) bmpData.Scan0 + i_PositionY * stride); // calculate location in GDI bitmap

				float fXStop = fXPos + fScaleX;
				iX = (int)fXPos;
				iX2 = (int)fXStop;

				afXSubStart[iX] = 1.0f - (fXPos - iX);
				afXSubStart[iX2] = fXStop - iX2;

				if (iX2 >= m_iHeight)
					iX2 = m_iHeight - 1;

				fXPos = fXStop;

				iHoldX = iX * m_iStride;

				for(i_program = 0; i_program < width; i_program++)
				{
					// At this point we have an image about to be draw with min scaling 1:1 
					// where we build a trapezoid over the image with each pixel in the image being a square
					// we then build for each possible square a percentage that it overlaps the trapezoid
					// and then we average all squares included in the final trapezoid determining the composit color to return
					iYPos						= aiYStart[i_program];
					iYStop						= aiYStop[i_program];
					afXSubStop[iYPos]			= afYSubStart[i_program]; 
					afXSubStop[iYStop]			= afYSubStop[i_program]; 
					i_Y							= iHoldX;
					fSum						= 0;

					for(iY = iX; iY <= iX2; iY++)
					{
						for(iY2 = iYPos; iY2 <= iYStop; iY2++)
						{
							//mask out bit at offset
							if( (oBitmap[i_Y + ( iY2 >> 3)] & (1 << (~iY2 & 0x7))) > 0)
								fSum				+= afXSubStop[iY2] * afXSubStart[iY] ; 
						}

						i_Y						+= m_iStride;
					}

					switch(ePDFColorJANUS)
					{
						case ColorType.Simple:
							pRow[i_program]		= m_oAlaisPalette[(int)(fSum * fAccum)];
							break;
						case ColorType.Mid:
							pRow[i_program]		= APDFGraphics.ProcessColor(pRow[i_program], m_oAlaisPalette[(int)(fSum * fAccum)], eBlendMode);
							break;
						case ColorType.Full:
							pRow[i_program]		= APDFGraphics.ProcessColor(pRow[i_program], (oSMaskData == null) ? (byte)255 : oSMaskData[i_Index + i_program], m_oAlaisPalette[(int)(fSum * fAccum)], eBlendMode, DimParams.None);
							break;
						default:
							break;
					}
				}
			}
		}
	}
}
