/*
 * Draws an image that is a single pixel, so every target pixel it covers gets one packed ARGB
 * color. BuildColorData computes that color: with full opacity and no dimming for Color1x1 and
 * GetNativeBitmap, and with the graphics' fill opacity and dim settings when drawing. DrawToFast
 * locks the target region of the buffered background bitmap and decides once how much per-pixel
 * blending is needed. For an axis-aligned placement it then fills the whole region; for a rotated
 * or skewed one it maps each target pixel back through the inverted placement matrix and paints
 * only the pixels that land in the unit square.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes.Extended;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	//the 1x1 pixel plotter
	public class DrawImageTiny1x1 : DrawImageTiny
	{
		private int m_iLastAlpha;
		private PDFGraphics.DimParams m_oLastDimParams;
		/// <summary>
		/// Packed as 0xAARRGGBB; GetNativeBitmap writes it low byte first, which gives the B, G, R,
		/// A byte order of Format32bppArgb memory.
		/// </summary>
		private int m_iColor;

		public DrawImageTiny1x1(PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
			: base(1, 1, pPDFPixelFormat)
		{
			m_iLastAlpha = -1;
			m_oLastDimParams = PDFGraphics.DimParams.None;
			m_iColor = 0;
		}

		public static DrawImageTiny1x1 FromBitmap(Bitmap pBitmap)
		{
			return new DrawImageTiny1x1(pBitmap);
		}

		protected DrawImageTiny1x1(Bitmap pBitmap)
			: base(pBitmap)
		{
			m_iColor = 0;
		}

		public DrawImageTiny1x1(DrawImageTiny1x1 pDitSource, bool pFullClone)
			: base(pDitSource, pFullClone)
		{
			// The color and its last build inputs are copied, so the clone starts with the same
			// color state as the source.
			m_iLastAlpha = pDitSource.m_iLastAlpha;
			m_oLastDimParams = pDitSource.m_oLastDimParams;
			m_iColor = pDitSource.m_iColor;
		}

		public override DrawImageTiny Clone()
		{
			return new DrawImageTiny1x1(this, false);
		}

		public override DrawImageTiny Clone(bool pFullClone)
		{
			return new DrawImageTiny1x1(this, pFullClone);
		}

		internal int Color1x1
		{
			get
			{
				// Built at full opacity with no dimming, so the value does not depend on any
				// graphics state.
				BuildColorData(255, PDFGraphics.DimParams.None);
				return m_iColor;
			}
		}

		public override PDFBitmapGDI GetNativeBitmap()
		{
			BuildColorData(255, PDFGraphics.DimParams.None);
			var oData = new byte[4];
			oData[0] = (byte)m_iColor;
			oData[1] = (byte)(m_iColor >> 8);
			oData[2] = (byte)(m_iColor >> 16);
			oData[3] = (byte)(m_iColor >> 24);

			return new PDFBitmapGDI(1, 1, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb, oData, null);
		}

		protected override void DrawToFast(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, PDFGraphics.DimParams pDimParams)
		{
			//first, convert our drawing rectangle to gdi
			var iHeight = pIntercestRect.Height;
			var iWidth = pIntercestRect.Width;
			// An empty intersection has nothing to paint, and returning here also avoids locking a
			// zero-sized region.
			if (iHeight == 0 || iWidth == 0)
				return;

			BitmapData oBitmapData = null;

			unsafe
			{
				int scanned = 0;
				try
				{
                    var iAlpha = pPDFGraphics.FillOpacity;
                    // Mask data from the graphics is ignored when this image's own transparency is
                    // an SMask.
                    var bSMaskData = m_eTransparencyFlags != MaskType.SMask ?
                        pPDFGraphics.SMaskData : null;
                    var oBlendMode = pPDFGraphics.BlendMode;
                    var oScanRect = pPDFGraphics.BackgroundRectangle;
                    // The cast expects buffered GDI graphics. Only the intersect rectangle is
                    // locked, so row y of the locked data is target row pIntercestRect.Y + y.
                    oBitmapData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
					// Stride is in bytes and can include padding, so rows are stepped by it and
					// not by width * 4.
					scanned = oBitmapData.Stride;
					//make a careful build that will know how the color is expected to change
					BuildColorData(iAlpha, pDimParams);
					// Simple overwrites pixels with the color, Mid blends the color with the
					// existing pixel, and Full also blends through the per-pixel mask value. The
					// mode is chosen once, before the loops.
					ColorType oColorType = ColorType.Simple;
					if (bSMaskData != null)
					{
						//having any mask data at all indicates this is the most complex
						oColorType = ColorType.Full;
					}
					else if ((m_iColor & 0xff000000) != 0xff000000 || oBlendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
					{
						//the alpha or the blend mode isn't the 'simple' solution
						//or there is a mask needing to be applied
						//flag so that we can do the color lookup just once.
						oColorType = ColorType.Mid;
					}

					if (pOrthogonalEnum == OrthogonalEnum.None)
					{
						//we're going to need to rotate to set this right, we're using the float per pixel slow version, but in an optimized sense
						var oImageByToRect = new BBRectangle(0, 0, 1, 1);
						// Maps the unit square onto the destination points. Inverting it sends
						// each destination pixel back into image space, where the image covers
						// 0..1 on both axes.
						var oMatrix = new BBMatrix(oImageByToRect, pPoints);
						oMatrix.Invert();
						var oMatrixArray = oMatrix.Elements;
						// Back-mapped device coordinates start at the rectangle origin, clamped to
						// 0.
						var iXStart = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
						var iYStart = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;

						for (int y = iHeight - 1; y >= 0; y--)
						{
							// Offset of this row's first pixel in the mask, which spans the whole
							// background width; for example Y 10, y 2, X 5 and width 100 give 12 *
							// 100 + 5 = 1205.
							var iMaskScanPosY = (pIntercestRect.Y + y) * oScanRect.Width + pIntercestRect.X;
							var pScan0Pos1 = (int*)((byte*)oBitmapData.Scan0 + y * scanned);
							float iRealY = iYStart + y;
							float iRealX = iXStart;
							// The y terms of the inverse transform (elements 2 and 4 for x, 3 and
							// 5 for y) are computed once per row, so the inner loop only adds the
							// x terms.
							var ix1 = oMatrixArray[2] * iRealY + oMatrixArray[4];
							var iy1 = oMatrixArray[3] * iRealY + oMatrixArray[5];
							for (int x = 0; x < iWidth; x++)
							{
								var ix2 = oMatrixArray[0] * iRealX + ix1;
								var iy2 = oMatrixArray[1] * iRealX + iy1;
								iRealX++;
								// The >= 0 tests stop values between -1 and 0 from truncating to 0
								// and counting as inside the 1x1 square.
								if (ix2 >= 0 && iy2 >= 0 && oImageByToRect.Contains((int)ix2, (int)iy2))
								{
									switch (oColorType)
									{
										case ColorType.Simple:
											pScan0Pos1[x] = m_iColor;
											break;
										case ColorType.Mid:
											pScan0Pos1[x] = APDFGraphics.ProcessColor(pScan0Pos1[x], m_iColor, oBlendMode);
											break;
										case ColorType.Full:
											pScan0Pos1[x] = APDFGraphics.ProcessColor(pScan0Pos1[x], bSMaskData[x + iMaskScanPosY], m_iColor, oBlendMode, PDFGraphics.DimParams.None);
											break;
									}
								}
							}
						}
					}
					else
					{
						unsafe
						{
							// With an axis-aligned placement every pixel of the locked rectangle
							// is painted, with no inside test, and the mode switch sits outside
							// the loops.
							switch (oColorType)
							{
								case ColorType.Simple:
									for (int y = iHeight - 1; y >= 0; y--)
									{
										var pScan0Pos1 = (int*)((byte*)oBitmapData.Scan0 + y * scanned);
										for (int x = 0; x < iWidth; x++)
											pScan0Pos1[x] = m_iColor;
									}
									break;
								case ColorType.Mid:
									for (int y = iHeight - 1; y >= 0; y--)
									{
										var pScan0Pos1 = (int*)((byte*)oBitmapData.Scan0 + y * scanned);
										for (int x = 0; x < iWidth; x++)
											pScan0Pos1[x] = APDFGraphics.ProcessColor(pScan0Pos1[x], m_iColor, oBlendMode);
									}
									break;
								case ColorType.Full:
									for (int y = iHeight - 1; y >= 0; y--)
									{
										var iMaskScanPosY = (pIntercestRect.Y + y) * oScanRect.Width + pIntercestRect.X;
										var pScan0Pos1 = (int*)((byte*)oBitmapData.Scan0 + y * scanned);
										for (int x = 0; x < iWidth; x++)
											pScan0Pos1[x] = APDFGraphics.ProcessColor(pScan0Pos1[x], bSMaskData[x + iMaskScanPosY], m_iColor, oBlendMode, PDFGraphics.DimParams.None);
									}
									break;
							}
						}
					}
				}
				finally
				{
					// Unlocking here runs even when a blend call throws. If LockBits itself
					// failed, oBitmapData is still null and nothing is released.
					if (oBitmapData != null)
						(pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(oBitmapData);
				}
			}
		}
	}
}
