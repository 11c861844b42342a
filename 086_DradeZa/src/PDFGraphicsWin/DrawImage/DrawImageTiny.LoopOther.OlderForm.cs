#if UNSAFE
#pragma warning disable S3267
#endif
#pragma warning disable RCS1163
#pragma warning disable CC0004


using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using static Mirilix.Core.Utilities.GraphicsUtil;


namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageTiny : IRenderableBitmapGDI
	{
		#region *** DrawImageTiny Methods ***

		/// <summary>
		/// Draws Mask Only
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pPoints">Points containing the desitation location of the image</param>
		/// <param name="pOrthogonalEnum">Orthoganol affect to Matrix</param>
		/// <param name="pDrawRect">The rectangle in which the image will be drawn</param>
		/// <param name="pIntercestRect">A rectangle specifying the array of pixels in the image that should be drawn</param>
		protected void DrawMaskFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect)
		{
			int iHeight = pIntercestRect.Height;
			int iWidth = pIntercestRect.Width;

			if(0 == iHeight || 0 == iWidth)
				return;

			BitmapData bmpData = null;
			try
			{
				// Destination bitmap it the background bitmap
				bmpData	= (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(),
					ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				int iDestinationHeightStride  = bmpData.Stride;

				int iDrawHeight           = pDrawRect.Height;
				int iDrawWidth            = pDrawRect.Width;

				int iOffsetX;
				int iOffsetY;

				float fX;
				float fY;

				float fUnits1;
				float fUnits2;

				switch(pOrthogonalEnum)
				{
					case OrthogonalEnum.TopLeftDown:
					case OrthogonalEnum.TopRightDown:
					case OrthogonalEnum.BottomLeftUp:
					case OrthogonalEnum.BottomRightUp:
						fUnits1 = m_iWidth / (float)iDrawHeight;
						fUnits2 = m_iHeight / (float)iDrawWidth;
						break;
					default:
						fUnits1 = m_iWidth / (float)iDrawWidth;
						fUnits2 = m_iHeight / (float)iDrawHeight;
						break;
				}


				switch(pOrthogonalEnum)
				{
					case OrthogonalEnum.None:
					{
						BBMatrix oCM = new BBMatrix(new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight), pPoints);
						oCM.Invert();
						float[] afCM = oCM.Elements;

						float fSrcOffsetX = (float)(pIntercestRect.X < 0 ? 0 : pIntercestRect.X);
						float fSrcOffsetY = (float)(pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y);

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								LoopOther_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									afCM, fSrcOffsetX, fSrcOffsetY, iWidth, iHeight);
								break;
							case PDFPixelFormat.Format8bppIndexed:
								LoopOther_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									afCM, fSrcOffsetX, fSrcOffsetY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.BottomLeft:
					{
						int iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawHeight);
						fY = iY > 0 ? 0 : -iY * fUnits2;

						iOffsetX = pIntercestRect.X - pDrawRect.X;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop0Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop0Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.TopRightDown:
					{
						iOffsetX = pDrawRect.Y - pIntercestRect.Y;
						iOffsetY = pIntercestRect.X - pDrawRect.X;

						fX = iOffsetX > 0 ? 0 : -iOffsetX * fUnits1;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop90Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fX, iOffsetY, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop90Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
																fUnits1, fUnits2, fX, iOffsetY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.BottomRight:
					{

						int iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawHeight);
						int iX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawWidth);

						iOffsetX = (iX > 0 ? 0 : iX);
						fY = iY > 0 ? 0 : -iY * fUnits2;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop180_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop180_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.TopLeftDown:
					{
						int iTemp = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawWidth);
						iOffsetY = pDrawRect.Y - pIntercestRect.Y;

						iOffsetX = iTemp > 0 ? 0 : iTemp;
						fX = iOffsetY > 0 ? 0 : -iOffsetY * fUnits1;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop90_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fX, iOffsetX, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop90_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fX, iOffsetX, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.TopLeft:
					{
						iOffsetX = pIntercestRect.X - pDrawRect.X;
						iOffsetY = pIntercestRect.Y - pDrawRect.Y;

						fY = iOffsetY < 0 ? 0 : iOffsetY * fUnits2;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop0_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop0_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.BottomRightUp:
					{
						int iTemp = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawHeight);
						iOffsetX = pDrawRect.X - pIntercestRect.X;

						iOffsetY = iOffsetX > 0 ? 0 : -iOffsetX;
						fX = iTemp > 0 ? 0 : -iTemp * fUnits1;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop270_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fX, iOffsetY, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop270_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fX, iOffsetY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.TopRight:
					{
						int iX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawWidth);
						iOffsetY = pDrawRect.Y - pIntercestRect.Y;

						iOffsetX = iX > 0 ? 0 : iX;
						fY = iOffsetY > 0 ? 0 : -iOffsetY * fUnits2;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop180Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						case PDFPixelFormat.Format8bppIndexed:
								Loop180Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, iOffsetX, fY, iWidth, iHeight);
								break;
						}
						break;
					}

					case OrthogonalEnum.BottomLeftUp:
					{
						int iX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawWidth);
						int iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawHeight);

						iOffsetX = iX > 0 ? 0 : iX;
						fY = iY > 0 ? 0 : -iY * fUnits1;

						switch(m_ePDFPixelFormat)
						{
							case PDFPixelFormat.Format24bppRgb:
							case PDFPixelFormat.Format32bppArgb:
								break;
							case PDFPixelFormat.Format1bppIndexed:
								Loop270Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fY, iOffsetX, iWidth, iHeight);
								break;
							case PDFPixelFormat.Format8bppIndexed:
								Loop270Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, iDestinationHeightStride,
									fUnits1, fUnits2, fY, iOffsetX, iWidth, iHeight);
								break;
						}
						break;
					}
				}
			}
			finally
			{
				if(null != bmpData)
				{
					(pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(bmpData);
					bmpData = null;
				}
			}
		}

        /// <summary>
        /// Build a temporary palette table to use if an alpha or dim is present
        /// </summary>
        /// <param name="pAlpha">The Current alpha</param>
        /// <param name="pDimParams">The current dim parameters</param>
        /// <returns></returns>
        protected int[] BuildTempPalette(int pAlpha, DimParams pDimParams)
        {
            if (pAlpha == 255 && pDimParams.IsNone)
                return m_oPaletteEntries;

            int[] aColors = new int[m_oPaletteEntries.Length];

            for (int i = 0; i < aColors.Length; i++)
            {
                BBColor oColor = BBColor.FromArgb(m_oPaletteEntries[i]);

                if(!pDimParams.IsNone)
                    oColor = pDimParams.GetColor(oColor);
                
                if (pAlpha == 255)
                    aColors[i] = oColor.ToArgb();
                else
                    aColors[i] = oColor.ToRGB((byte) ((oColor.A * pAlpha) >> 8));
            }
            return aColors;
        }

		#region *** LoopOther_1Bit_NN ***
		/// <summary>
		/// Loops through the source rectangle, for each pixel that is defined, sets
		/// it in the destination bitmap. Optionally uses an SMask
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pBmpRect">Background Intercept rectangle</param>
		/// <param name="bmpData">Background bitmap locked bits</param>
		/// <param name="stride">Background Intercept Height stride</param>
		/// <param name="cm">Transform matrix (array of 6 elements)</param>
		/// <param name="offsetX">Horizontal offset in pattern space</param>
		/// <param name="offsetY">Vertical offset in pattern space</param>
		/// <param name="width">Number of pixels to draw in each row</param>
		/// <param name="height">Number of rows to draw</param>
		/// <param name="pDimParams">Holds dimensions brightness and hue shift</param>
        protected unsafe void LoopOther_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
		{
            byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] backdropMask = (m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData);
			BlendModeEnum pdfBlendMode = pPDFGraphics.BlendMode;
            float tempY;
            float tempX;
            int panternX;
            int panternY;
            float xArray;
            float yArray;

            int[] aiColors = BuildTempPalette(fillOpacity, pDimParams);

            int paletteZero = aiColors[0];
            int paletteOne = aiColors[1];

            float cmTwo = cm[2];
            float cmThree = cm[3];
            float cmFour = cm[4];
            float cmFive = cm[5];

            int* plScan0;
            int byteIndex;

            byte[] sourcePixels = m_oData;
            float cmOne = cm[0];
            float cmZero = cm[1];
            if (pDimParams.IsNone && backdropMask == null)
            {
                for (int dy = height - 1; dy >= 0; dy--)
                {
                    plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
                    tempY = offsetY + dy;
                    tempX = offsetX - 1;
                    float rowX = (cmTwo * tempY) + cmFour;
                    float rowY = (cmThree * tempY) + cmFive;
                    for (int dx = 0; dx < width; dx++)
                    {
                        tempX++;
                        panternX = (int)(xArray = (cmOne * tempX) + rowX);
                        panternY = (int)(yArray = (cmZero * tempX) + rowY);
                        if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
                        {
                            byteIndex = (panternY * m_iStride << 3) + panternX;
                            if ((byteIndex >> 3) >= sourcePixels.Length)
                                continue;
                            plScan0[dx] = APDFGraphics.ProcessColor(plScan0[dx],
                                ((sourcePixels[byteIndex >> 3] & (1 << (~byteIndex & 7))) == 0) ? paletteZero : paletteOne, pdfBlendMode);

						}
                    }
                }
            }
            else
            {
                int cdx;
                int loc;

                for (int dy = height - 1; dy >= 0; dy--)
                {
                    cdx = ((pBmpRect.Y + dy) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
                    tempY = offsetY + dy;
                    tempX = offsetX - 1;
                    float rowX = (cmTwo * tempY) + cmFour;
                    float rowY = (cmThree * tempY) + cmFive;
                    for (loc = 0; loc < width; loc++)
                    {
                        tempX++;
                        panternX = (int)(xArray = (cmOne * tempX) + rowX);
                        panternY = (int)(yArray = (cmZero * tempX) + rowY);
                        if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
                        {
                            byteIndex = (panternY * m_iStride << 3) + panternX;
                            if ((byteIndex >> 3) >= sourcePixels.Length)
                                continue;
                            plScan0[loc] = APDFGraphics.ProcessColor(
                                plScan0[loc],
                                (backdropMask != null ? backdropMask[(cdx) + loc] : (byte)255),
                                 ((sourcePixels[byteIndex >> 3] & (1 << (~byteIndex & 7))) == 0) ? paletteZero : paletteOne,
                                pdfBlendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        #endregion

        #region *** LoopOther_Mask_1Bit_NN ***
        /// <summary>
		/// Loops through the source rectangle for mask only
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pBmpRect">Background Intercept rectangle</param>
		/// <param name="bmpData">Background bitmap locked bits</param>
		/// <param name="stride">Background Intercept Height stride</param>
		/// <param name="cm">Transform matrix (array of 6 elements)</param>
		/// <param name="offsetX">Horizontal offset in pattern space</param>
		/// <param name="offsetY">Vertical offset in pattern space</param>
		/// <param name="width">Number of pixels to draw in each row</param>
		/// <param name="height">Number of rows to draw</param>
        protected unsafe void LoopOther_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
			float[] cm, float offsetX, float offsetY, int width, int height)
		{
			float tempY;
			float tempX;
			int panternX;
			int panternY;
			float xArray;
			float yArray;			
			int paletteZero = m_oPaletteEntries[0];
			int paletteOne = m_oPaletteEntries[1];
			float cmTwo = cm[2];
			float cmThree = cm[3];
			float cmFour = cm[4];
			float cmFive = cm[5];
			int* plScan0;
			int byteIndex;
			byte[] sourcePixels = m_oData;
			float cmOne = cm[0];
			float cmZero = cm[1];

			for (int dy = height-1; dy >=0; dy--)
			{
                plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
                tempY = offsetY +dy;
				tempX = offsetX - 1;
				xArray = (cmTwo * tempY) + cmFour;
				yArray = (cmThree * tempY) + cmFive;
				for (int dx = 0; dx < width; dx++)
				{
					tempX++;
					panternX = (int)(xArray=(cmOne * tempX) + xArray);
					panternY = (int)(yArray=(cmZero * tempX) + yArray);
					if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
					{
						byteIndex = (panternY * m_iStride << 3) + panternX;
						if ((byteIndex >> 3) >= sourcePixels.Length)
							continue;
                        plScan0[dx] = APDFGraphics.ProcessMask(plScan0[dx],
							((sourcePixels[byteIndex >> 3] & (1 << (~byteIndex & 7))) == 0)
							? paletteZero : paletteOne);
					}
				}
			}
		}
		#endregion
		
		#region *** LoopOther_8Bit_NN ***

		/// <summary>
		/// Loops through the source rectangle, for each pixel that is defined, sets
		/// it in the destination bitmap. Optionally uses an SMask
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pBmpRect">Background Intercept rectangle</param>
		/// <param name="bmpData">Background bitmap locked bits</param>
		/// <param name="stride">Background Intercept Height stride</param>
		/// <param name="cm">Transform matrix (array of 6 elements)</param>
		/// <param name="offsetX">Horizontal offset in pattern space</param>
		/// <param name="offsetY">Vertical offset in pattern space</param>
		/// <param name="width">Number of pixels to draw in each row</param>
		/// <param name="height">Number of rows to draw</param>
		/// <param name="pDimParams">Holds dimmenions</param>
        protected unsafe void LoopOther_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,int stride,
            float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams )
		{
            byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] backdropMask = (m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData);
			BlendModeEnum pdfBlendMode = pPDFGraphics.BlendMode;
			float tempY;
			float tempX;
			int panternX;
			int panternY;
			float xArray;
			float yArray;

            int[] aiColors = BuildTempPalette(fillOpacity, pDimParams);
            
            float cmOne = cm[0];
			float cmZero = cm[1];
			float cmTwo = cm[2];
			float cmThree = cm[3];
			float cmFour = cm[4];
			float cmFive = cm[5];
			int* plScan0;
			byte[] sourcePixels = m_oData;
			if (pDimParams.IsNone && backdropMask == null)
			{

				for (int dy = height - 1; dy >=0; dy--)
				{
					plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
					tempY = (offsetY + dy);
					tempX = offsetX - 1;

					xArray = (cmTwo * tempY) + cmFour;
					yArray = (cmThree * tempY) + cmFive;
					for (int dx = 0; dx < width; dx++)
					{
						tempX++;
						panternX = (int)(xArray = (cmOne * tempX) + xArray);
						panternY = (int)(yArray = (cmZero * tempX) + yArray);
						if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
						{
                            int pixelIndex = (panternY * m_iStride) + panternX;
                            if (pixelIndex >= sourcePixels.Length || sourcePixels[pixelIndex] >= aiColors.Length)
                                continue;
                            plScan0[dx] = APDFGraphics.ProcessColor(plScan0[dx],
                                    aiColors[sourcePixels[pixelIndex]], pdfBlendMode);
						}
					}
				}
			}
			else
			{
				int cdx;
				int loc;

				for (int dy = height - 1; dy >=0; dy--)
				{
					cdx = ((pBmpRect.Y + dy) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
					plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
					tempY = offsetY + dy;
					tempX = offsetX - 1;
					xArray = (cmTwo * tempY) + cmFour;
					yArray = (cmThree * tempY) + cmFive;

					for (loc = 0; loc < width; loc++)
					{
						tempX++;
						panternX = (int)(xArray = (cmOne * tempX) + xArray);
						panternY = (int)(yArray = (cmZero * tempX) + yArray);
						if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
						{
                            int pixelIndex = (panternY * m_iStride) + panternX;
                            if (pixelIndex >= sourcePixels.Length || sourcePixels[pixelIndex] >= aiColors.Length)
                                continue;
                            plScan0[loc] = APDFGraphics.ProcessColor(
                                    plScan0[loc], (backdropMask != null ? backdropMask[cdx + loc] : (byte) 255),
                                    aiColors[sourcePixels[pixelIndex]], pdfBlendMode, DimParams.None);
						}
					}
				}
			}
		}

		#endregion

		#region *** LoopOther_Mask_8Bit_NN ***

		/// <summary>
		/// Loops through the source rectangle drawing mask only
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pBmpRect">Background Intercept rectangle</param>
		/// <param name="bmpData">Background bitmap locked bits</param>
		/// <param name="stride">Background Intercept Height stride</param>
		/// <param name="cm">Transform matrix (array of 6 elements)</param>
		/// <param name="offsetX">Horizontal offset in pattern space</param>
		/// <param name="offsetY">Vertical offset in pattern space</param>
		/// <param name="width">Number of pixels to draw in each row</param>
		/// <param name="height">Number of rows to draw</param>
		protected unsafe void LoopOther_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
			float[] cm, float offsetX, float offsetY, int width, int height)
		{
			float tempY;
			float tempX;
			int panternX;
			int panternY;
			float xArray;
			float yArray;

			int[] aiColors = m_oPaletteEntries;
			float cmOne = cm[0];
			float cmZero = cm[1];
			float cmTwo = cm[2];
			float cmThree = cm[3];
			float cmFour = cm[4];
			float cmFive = cm[5];
			int* plScan0;
			byte[] sourcePixels = m_oData;
			

			for (int dy = height - 1;dy >=0; dy--)
			{
                plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
                tempY = offsetY + dy;
				tempX = offsetX - 1;
				xArray = (cmTwo * tempY) + cmFour;
				yArray = (cmThree * tempY) + cmFive;

				for (int dx = 0; dx < width; dx++)
				{
					tempX++;
					panternX = (int)(xArray = (cmOne * tempX) + xArray);
					panternY = (int)(yArray = (cmZero * tempX) + yArray);
					if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
					{
						int pixelIndex = (panternY * m_iStride) + panternX;
						if (pixelIndex >= sourcePixels.Length || sourcePixels[pixelIndex] >= aiColors.Length)
							continue;
                        plScan0[dx] = APDFGraphics.ProcessMask(plScan0[dx],
							aiColors[sourcePixels[pixelIndex]]);
					}
				}
			}
		}
		#endregion

		#region *** LoopOther_24Bit_NN ***

		/// <summary>
		/// Loops through the source rectangle, for each pixel that is defined, sets
		/// it in the destination bitmap. Optionally uses an SMask
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pBmpRect">Background Intercept rectangle</param>
		/// <param name="bmpData">Background bitmap locked bits</param>
		/// <param name="stride">Background Intercept Height stride</param>
		/// <param name="cm">Transform matrix (array of 6 elements)</param>
		/// <param name="offsetX">Horizontal offset in pattern space</param>
		/// <param name="offsetY">Vertical offset in pattern space</param>
		/// <param name="width">Number of pixels to draw in each row</param>
		/// <param name="height">Number of rows to draw</param>
		/// <param name="pDimParams">The dim Params</param>
		protected unsafe void LoopOther_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
			float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
		{

            int fillOpacity = pPDFGraphics.FillOpacity << 24;
			byte[] backdropMask = (m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData);
			BlendModeEnum pdfBlendMode = pPDFGraphics.BlendMode;

			float tempY;
			float tempX;
			int panternX;
			int panternY;
			float xArray;
			float yArray;
			int byteIndex;
			
			float cmOne = cm[0];
			float cmZero = cm[1];
			float cmTwo = cm[2];
			float cmThree = cm[3];
			float cmFour = cm[4];
			float cmFive = cm[5];
			int* plScan0;
			byte[] sourcePixels = m_oData;

			if (pDimParams.IsNone && backdropMask == null)
			{
				for (int dy = height - 1; dy >=0; dy--)
				{
					plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
					tempY = offsetY + dy;
					tempX = offsetX - 1;

					xArray = (cmTwo * tempY) + cmFour;
					yArray = (cmThree * tempY) + cmFive;

					for (int dx = 0; dx < width; dx++)
					{
						tempX++;
						panternX = (int)(xArray = (cmOne * tempX) + xArray);
						panternY = (int)(yArray = (cmZero * tempX) + yArray);
						if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
						{
							byteIndex = (panternY * m_iStride + panternX * 3);
							if (byteIndex + 2 >= sourcePixels.Length)
								continue;
                            plScan0[dx] = 
								APDFGraphics.ProcessColor(plScan0[dx],
                                 (fillOpacity | (sourcePixels[byteIndex + 2] << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex]),
                                 pdfBlendMode);
						}
					}
				}
			}
			else
			{
				int cdx;

				for (int dy = height - 1; dy >=0; dy--)
				{
					cdx = ((pBmpRect.Y + dy) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
					plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
					tempY = offsetY + dy;
					tempX = offsetX - 1;

					xArray = (cmTwo * tempY) + cmFour;
					yArray = (cmThree * tempY) + cmFive;

					for (int dx = 0; dx < width; dx++)
					{
						tempX++;
						panternX = (int)(xArray = (cmOne * tempX) + xArray);
						panternY = (int)(yArray = (cmZero * tempX) + yArray);
						if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
						{
							byteIndex = (panternY * m_iStride + panternX * 3);
							if (byteIndex + 2 >= sourcePixels.Length)
								continue;
                            plScan0[dx] = APDFGraphics.ProcessColor(plScan0[dx], 
                                    (backdropMask != null ? backdropMask[cdx+dx] : (byte) 255),
                                    (fillOpacity | (sourcePixels[byteIndex + 2] << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex]),
                                    pdfBlendMode, pDimParams);
						}
					}
				}
			}
		}

		#endregion

		#region *** LoopOther_32Bit_NN ***

		/// <summary>
		/// Loops through the source rectangle, for each pixel that is defined, sets
		/// it in the destination bitmap. Optionally uses an SMask
		/// </summary>
		/// <param name="pPDFGraphics">Graphics to draw to</param>
		/// <param name="pBmpRect">Background Intercept rectangle</param>
		/// <param name="bmpData">Background bitmap locked bits</param>
		/// <param name="stride">Background Intercept Height stride</param>
		/// <param name="cm">Transform matrix (array of 6 elements)</param>
		/// <param name="offsetX">Horizontal offset in pattern space</param>
		/// <param name="offsetY">Vertical offset in pattern space</param>
		/// <param name="width">Number of pixels to draw in each row</param>
		/// <param name="height">Number of rows to draw</param>
		/// <param name="pDimParams">Holds dimmensions</param>
        protected unsafe void LoopOther_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
			float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] backdropMask = (m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData);
			BlendModeEnum pdfBlendMode = pPDFGraphics.BlendMode;
			float tempY;
			float tempX;
			int panternX;
			int panternY;
			float xArray;
			float yArray;
			int byteIndex;
			float cmOne = cm[0];
			float cmZero = cm[1];
			float cmTwo = cm[2];
			float cmThree = cm[3];
			float cmFour = cm[4];
			float cmFive = cm[5];
			int* plScan0;
			byte[] sourcePixels = m_oData;

			if (pDimParams.IsNone && backdropMask == null)
			{
				for (int dy = height - 1; dy >=0; dy--)
				{
					plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
					tempY = offsetY + dy;
					tempX = offsetX - 1;

					xArray = (cmTwo * tempY) + cmFour;
					yArray = (cmThree * tempY) + cmFive;

					for (int dx = 0; dx < width; dx++)
					{
						tempX++;
						panternX = (int)(xArray = (cmOne * tempX) + xArray);
						panternY = (int)(yArray = (cmZero * tempX) + yArray);
						if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
						{
							byteIndex = (panternY * m_iStride + panternX * 4);
							if (byteIndex + 3 >= sourcePixels.Length)
								continue;
							if (sourcePixels[byteIndex + 3] == 255)
							{
                                plScan0[dx] = 
									APDFGraphics.ProcessColor(plScan0[dx],
										((fillOpacity << 8 | sourcePixels[byteIndex + 2]) << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex],
										pdfBlendMode);
							}
							else if(0xff == fillOpacity)
							{
                                plScan0[dx] = 
									APDFGraphics.ProcessColor(plScan0[dx],
										((sourcePixels[byteIndex + 3] << 8 | sourcePixels[byteIndex + 2]) << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex],
										pdfBlendMode);
							}
							else
							{
                                plScan0[dx] =
									APDFGraphics.ProcessColor(plScan0[dx],
										(((sourcePixels[byteIndex + 3] * fillOpacity & 0xFF00) | sourcePixels[byteIndex + 2]) << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex],
										pdfBlendMode);
							}
						}
					}
				}
			}
			else
			{
				int cdx;

				for (int dy = height - 1;dy >=0; dy--)
				{
					cdx = ((pBmpRect.Y + dy) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
					plScan0 = (int*)((byte*)bmpData.Scan0 + dy * stride);
					tempY = offsetY + dy;
					tempX = offsetX - 1;

					xArray = (cmTwo * tempY) + cmFour;
					yArray = (cmThree * tempY) + cmFive;

					for (int dx = 0; dx < width; dx++)
					{
						tempX++;
						panternX = (int)(xArray = (cmOne * tempX) + xArray);
						panternY = (int)(yArray = (cmZero * tempX) + yArray);

						if ((xArray >= 0) && (yArray >= 0) && (xArray < m_iWidth) && (yArray < m_iHeight))
						{
							byteIndex = (panternY * m_iStride + panternX * 4);
							if (byteIndex + 3 >= sourcePixels.Length)
								continue;
							if (sourcePixels[byteIndex + 3] == 255)
							{
                                plScan0[dx] = 
									APDFGraphics.ProcessColor(plScan0[dx], (backdropMask != null ? backdropMask[cdx+dx] : (byte) 255),
										((fillOpacity << 8 | sourcePixels[byteIndex + 2]) << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex],
										pdfBlendMode, pDimParams);
							}
							else if(0xff == fillOpacity)
							{
                                plScan0[dx] =
									APDFGraphics.ProcessColor(plScan0[dx], (backdropMask != null ? backdropMask[cdx+dx] : (byte) 255),
										((sourcePixels[byteIndex + 3] << 8 | sourcePixels[byteIndex + 2]) << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex],
										pdfBlendMode, pDimParams);
							}
							else
							{
                                plScan0[dx] =
									APDFGraphics.ProcessColor(plScan0[dx], (backdropMask != null ? backdropMask[cdx+dx] : (byte) 255),
										(((sourcePixels[byteIndex + 3] * fillOpacity & 0xFF00) | sourcePixels[byteIndex + 2]) << 8 | sourcePixels[byteIndex + 1]) << 8 | sourcePixels[byteIndex],
										pdfBlendMode, pDimParams);
							}
						}
					}
				}
			}
		}

		#endregion
		#endregion
	}
}
