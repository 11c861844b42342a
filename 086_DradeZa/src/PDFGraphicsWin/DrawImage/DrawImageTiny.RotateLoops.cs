using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{

	/// <summary>
	/// This class is NOT Thread-safe!
	/// </summary>
	public unsafe partial class DrawImageTiny : IRenderableBitmapGDI
	{
        #region RotateLoops

        /// <summary>
        /// Method that will rotate a 1bit Image from 90 deg.
        /// </summary>
        /// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
        /// <param name="xScale">The value, by which we scale our x position.</param>
        /// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
									  float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{


			byte iFillOpacity = pPDFGraphics.FillOpacity;
			// When the image itself is drawn as a soft mask, the graphics state's SMaskData is
			// ignored so that it is not applied a second time; pSMask is then null and the slower
			// paths below skip per-pixel mask lookups.
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			// Output columns walk the source rows from the bottom up (cY counts down from width -
			// 1 - offsetY), which is what makes this a quarter turn rather than a plain copy; the
			// flipped variants count up from offsetY instead.
			int cY = width - 1 - offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Each entry is the start of the source row, in bits, that output column i reads:
				// for a 1-bit image the row offset m_iStride is in bytes, so it is shifted left by
				// 3 to become a bit offset, which lets one index y address a single pixel as byte
				// y >> 3 and bit y & 7.
				indexX[i] = ((int)((float)cY-- * yScale) * m_iStride) << 3;
			}

			int ite;
			int y;

			int clr0 = m_oPaletteEntries[0];
			int clr1 = m_oPaletteEntries[1];
			byte[] pByte8 = m_oData;
			int* pDestPos;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null && m_eTransparencyFlags == 0)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					// The output row i selects the source column, so ite is the bit position
					// within a source row; adding indexX[j] gives the absolute bit position of the
					// pixel.
					ite = (int)((float)i * xScale + offsetX);
					for (int j = 0; j < width; j++)
					{
						y = ite + indexX[j];
						// Bits are read most significant first: ~y & 7 equals 7 - (y & 7), so
						// pixel 0 of a byte is bit 7 and pixel 7 is bit 0. For example y = 10
						// reads byte 1 with mask 1 << 5 = 0x20.
						pDestPos[j] = (pByte8[y >> 3] & (1 << (~y & 7))) == 0 ? clr0 : clr1;
					}
				}
				return;
			}


			// The remaining paths read colors from a palette that already carries fill opacity and
			// dimming, so the per-pixel ProcessColor calls below pass DimParams.None to avoid
			// dimming twice.
			int[] aColorTable = BuildTempPalette(iFillOpacity, pDimParams);
			clr0 = aColorTable[0];
			clr1 = aColorTable[1];

			// SMask / opacity / other blend mode than normal
			for (int i = height - 1; i >= 0; i--)
			{
				// c indexes the soft mask, which is laid out with the width of the background
				// rectangle, at the start of this output row inside pBmpRect; pSMask[c + j] is the
				// mask value for output pixel j.
				int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				ite = (int)((float)i * xScale + offsetX);
				for (int j = 0; j < width; j++)
				{
					y = ite + indexX[j];
					if (pSMask == null)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], ((pByte8[y >> 3] & (1 << (~y & 7))) == 0) ? clr0 : clr1, eGroupBlendMode);
					else
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
							: (byte)255, ((pByte8[y >> 3] & (1 << (~y & 7))) == 0) ? clr0 : clr1, eGroupBlendMode, DimParams.None);
				}
			}

			#endregion


		}

		/// <summary>
		/// Method that will rotate a 1bit Image from 90 deg, we only need the alpha channel for the mask.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image. In here, we will only set the alpha channel.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, 
										   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int cY = width - 1 - offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Mask variant of the same bit-offset table as the color loop; the table must be
				// built the same way or mask and image would be sampled from different pixels.
				indexX[i] = ((int)((float)cY-- * yScale) * m_iStride) << 3; // Stride must be in bit instead of byte
			}

			int y, ite;

			int clr0 = m_oPaletteEntries[0];
			int clr1 = m_oPaletteEntries[1];
			byte[] pByte8 = m_oData;
			int* pDestPos;

			// loop
			for (int i = height - 1; i >= 0; i--)
			{
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				ite = (int)((float)i * xScale + offsetX);
				for (int j = 0; j < width; j++)
				{
					y = ite + indexX[j];
					// Only the alpha of the destination is affected here; the palette entry for
					// the bit supplies the mask value, and no opacity, blend mode or dimming is
					// applied.
					pDestPos[j] = APDFGraphics.ProcessMask(pDestPos[j], ((pByte8[y >> 3] & (1 << (~y & 7))) == 0) ? clr0 : clr1);
				}
			}
		}

		/// <summary>
		/// Method that will rotate an 8bit Image from 90 deg.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
									  float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			int cY = width - 1 - offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				// For 8-bit indexed data one byte is one pixel, so the row offset stays in bytes
				// and needs no shift.
				indexX[i] = ((int)((float)cY-- * yScale) * m_iStride);
			}

			int* pDestPos;
			byte[] pByte8 = m_oData;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null && m_eTransparencyFlags == 0)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX);
					for (int j = 0; j < width; j++)
						pDestPos[j] = m_oPaletteEntries[pByte8[ite + indexX[j]]];
				}
				return;
			}


			// The temporary palette folds opacity and dimming into the colors once, instead of per
			// pixel.
			int[] aColorTable = BuildTempPalette(iFillOpacity, pDimParams);

			// SMask / opacity / other blend mode than normal
			for (int i = height - 1; i >= 0; i--)
			{
				int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				int ite = (int)((float)i * xScale + offsetX);
				if (pSMask == null)
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (aColorTable[(int)pByte8[ite + indexX[j]]]), eGroupBlendMode);
				else
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
							: (byte)255, (aColorTable[(int)pByte8[ite + indexX[j]]]), eGroupBlendMode, DimParams.None);
			}

			#endregion


		}

		/// <summary>
		/// Method that will rotate an 8bit Image from 90 deg, we only need the alpha channel for the mask.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image. In here, we will only set the alpha channel.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, 
										   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int cY = width - 1 - offsetY;
			int[] indexX = new int[width];
            for (int i = 0; i < width; i++)
			{
				indexX[i] = (int)((float)cY-- * yScale) * m_iStride;
			}

			int* pDestPos;
			byte[] pByte8 = m_oData;

			for (int i = height - 1; i >= 0; i--)
			{
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				int ite = (int)((float)i * xScale + offsetX);
				for (int j = 0; j < width; j++)
					pDestPos[j] = APDFGraphics.ProcessMask(pDestPos[j], (m_oPaletteEntries[(int)pByte8[ite + indexX[j]]]));
			}
		}

		/// <summary>
		/// Method that will rotate a 24bit Image from 90 deg.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
									   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			int cY = width - 1 - offsetY;
			int[] indexX = new int[width];
            for (int i = 0; i < width; i++)
			{
				indexX[i] = (int)((float)cY-- * yScale) * m_iStride;
			}

			int* pDestPos;
			byte[] pByte8 = m_oData;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					// A 24-bit pixel occupies 3 bytes, so the source column is multiplied by 3;
					// indexX holds row offsets in bytes and needs no multiplier.
					int ite = (int)((float)i * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
						pDestPos[j] = (int)((int)(255 << 24) | ((pByte8[ite + indexX[j] + 2] << 8 | pByte8[ite + indexX[j] + 1]) << 8 | pByte8[ite + indexX[j]])); ;
				}
				return;
			}

			// Without dimming or a soft mask, only opacity and blend mode differ from the fast
			// path, so the three-argument ProcessColor suffices.
			if (pDimParams.IsNone && pSMask == null)
			{
				// Fill opacity moves into the alpha byte so it can be OR'ed with the packed color;
				// with opacity 128 the alpha becomes 0x80000000.
				iFillOpacity <<= 24;
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)(iFillOpacity | ((pByte8[ite + indexX[j] + 2] << 8 | pByte8[ite + indexX[j] + 1]) << 8 | pByte8[ite + indexX[j]])), eGroupBlendMode);
				}
				return;
			}
			else // SMask / opacity / other blend mode than normal
			{
				iFillOpacity <<= 24;
				for (int i = height - 1; i >= 0; i--)
				{
					int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
                            : (byte)255, (int)((iFillOpacity | ((pByte8[ite + indexX[j] + 2] << 8 | pByte8[ite + indexX[j] + 1]) << 8 | pByte8[ite + indexX[j]]))), eGroupBlendMode, pDimParams);
				}
				return;
			}
			#endregion

		}



		/// <summary>
		/// Method that will rotate a 32Bit Image from 90 deg.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="pBmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams,
									   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			int cY = width - 1 - offsetY;
			int[] indexX = new int[width];
            for (int i = 0; i < width; i++)
			{
				indexX[i] = (int)((float)cY-- * yScale) * m_iStride;
			}

			int index;
			int* pDestPos;
			byte[] pByte8 = m_oData;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					// A 32-bit pixel occupies 4 bytes in blue, green, red, alpha order.
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{

						index = ite + indexX[j];

						// Fully opaque source pixels are copied directly; others must be blended
						// with the destination because their own alpha is below 255.
						if (pByte8[index + 3] == 255)
							pDestPos[j] = (int)((int)(255 << 24) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index]);
						else
							pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)((((pByte8[index + 3] << 8 | pByte8[index + 2]) << 8) | pByte8[index + 1]) << 8 | pByte8[index]), eGroupBlendMode);
					}
				}
				return;
			}


			if (pDimParams.IsNone && pSMask == null)
			{
				// Opacity is kept 16 bits up so that multiplying by the source alpha lands the
				// product in the top byte: for opacity 128 and alpha 200, 128 * 200 = 25600,
				// shifted up 16 gives 0x64000000 after masking, an alpha of 100, roughly 128 * 200
				// / 256.
				iFillOpacity <<= 16;
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						index = ite + indexX[j];

                        // Opacity 255 shifted by 16 equals 0xFF0000; in that case the source alpha
                        // is used unchanged rather than scaled by a product that would slightly
                        // darken it (255 * 255 / 256 is 254).
                        if (iFillOpacity == 0xFF0000)
                            pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)(((((pByte8[index + 3] << 8 | pByte8[index + 2]) << 8)
                                | pByte8[index + 1]) << 8 | pByte8[index])), eGroupBlendMode);
                        else if (pByte8[index + 3] == 255)
							pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)((iFillOpacity << 8) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index]), eGroupBlendMode);
						else
                            pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], iFillOpacity * pByte8[index + 3] & unchecked((int)0xFF000000) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index], eGroupBlendMode);
					}
				}
				return;
			}

			// Here dimming or a soft mask is present but opacity is full and no soft mask, so only
			// dimming applies; the source alpha passes through unchanged with a mask value of 255.
			if (iFillOpacity == 255 && pSMask == null)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						index = ite + indexX[j];
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (byte)255, ((((pByte8[index + 3] << 8 | pByte8[index + 2]) << 8 | pByte8[index + 1]) << 8 | pByte8[index])), eGroupBlendMode, pDimParams);
					}
				}
				return;
			}

			// SMask / opacity / other blend mode than normal
			{
				// Same 16-bit shift as above, so that source alpha times opacity lands in the top
				// byte before masking with 0xFF000000.
				iFillOpacity <<= 16;
				for (int i = height - 1; i >= 0; i--)
				{
					int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						index = ite + indexX[j];
                        pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
                            : (byte)255, pByte8[index + 3] * iFillOpacity & unchecked((int)0xFF000000) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index], eGroupBlendMode, pDimParams);
                    }
				}
				return;
			}
			#endregion

		}


        /// <summary>
        /// Method that will rotate a 1bit Image from 90 deg and flip it.
        /// </summary>
        /// <param name="pPDFGraphics"></param>
        /// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
        /// <param name="xScale">The value, by which we scale our x position.</param>
        /// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
										  float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer

			// In the flipped variants the source rows are walked top down starting at offsetY,
			// mirroring the image along the rotation axis.
			int cY = offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Same bit-offset table as the non-flipped 1-bit loop, only in the opposite row
				// order.
				indexX[i] = ((int)((float)cY++ * yScale) * m_iStride) << 3;
			}

			int ite;
			int y;

			int clr0 = m_oPaletteEntries[0];
			int clr1 = m_oPaletteEntries[1];
			byte[] pByte8 = m_oData;
			int* pDestPos;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null && m_eTransparencyFlags == 0)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					ite = (int)((float)i * xScale + offsetX);
					for (int j = 0; j < width; j++)
					{
						y = ite + indexX[j];
						pDestPos[j] = (pByte8[y >> 3] & (1 << (~y & 7))) == 0 ? clr0 : clr1;
					}
				}
				return;
			}


			int[] aColorTable = BuildTempPalette(iFillOpacity, pDimParams);
			clr0 = aColorTable[0];
			clr1 = aColorTable[1];

			// SMask / opacity / other blend mode than normal
			for (int i = height - 1; i >= 0; i--)
			{
				int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				ite = (int)((float)i * xScale + offsetX);
				for (int j = 0; j < width; j++)
				{
					y = ite + indexX[j];
					if (pSMask == null)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], ((pByte8[y >> 3] & (1 << (~y & 7))) == 0) ? clr0 : clr1, eGroupBlendMode);
					else
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
							: (byte)255, ((pByte8[y >> 3] & (1 << (~y & 7))) == 0) ? clr0 : clr1, eGroupBlendMode, DimParams.None);
				}
			}

			#endregion

		}

		/// <summary>
		/// Method that will rotate a 1bit Image from 90 deg and flip it, we only need the alpha channel for the mask.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image. In here, we will only set the alpha channel.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
											   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int cY = offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				indexX[i] = ((int)((float)cY++ * yScale) * m_iStride) << 3;
			}

			int y, ite;

			int clr0 = m_oPaletteEntries[0];
			int clr1 = m_oPaletteEntries[1];
			byte[] pByte8 = m_oData;
			int* pDestPos;

			// loop
			for (int i = height - 1; i >= 0; i--)
			{
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				ite = (int)((float)i * xScale + offsetX);
				for (int j = 0; j < width; j++)
				{
					y = ite + indexX[j];
					pDestPos[j] = APDFGraphics.ProcessMask(pDestPos[j], ((pByte8[y >> 3] & (1 << (~y & 7))) == 0) ? clr0 : clr1);
				}
			}
		}

		/// <summary>
		/// Method that will rotate an 8bit Image from 90 deg and flip it.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, 
										  int stride, DimParams pDimParams,
										  float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			int cY = offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				indexX[i] = ((int)((float)cY++ * yScale) * m_iStride);
			}

			int* pDestPos;
			byte[] pByte8 = m_oData;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null && m_eTransparencyFlags == 0)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX);
					for (int j = 0; j < width; j++)
						pDestPos[j] = m_oPaletteEntries[pByte8[ite + indexX[j]]];
				}
				return;
			}


			int[] aColorTable = BuildTempPalette(iFillOpacity, pDimParams);

			// SMask / opacity / other blend mode than normal
			for (int i = height - 1; i >= 0; i--)
			{
				int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				int ite = (int)((float)i * xScale + offsetX);
				if (pSMask == null)
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (aColorTable[(int)pByte8[ite + indexX[j]]]), eGroupBlendMode);
				else
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
							: (byte)255, (aColorTable[(int)pByte8[ite + indexX[j]]]), eGroupBlendMode, DimParams.None);
			}

			#endregion


		}

		/// <summary>
		/// Method that will rotate an 8bit Image from 90 deg and flip it, we only need the alpha channel for the mask.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image. In here, we will only set the alpha channel.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
											   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// Starting row in the source bitmap for output column 0.
			int cY = offsetY; // start x deep in the source bitmap
			// Byte offset of the source row that each output column reads.
			int[] indexX = new int[width]; // deep in the source bitmap for the current loop of x
            for (int i = 0; i < width; i++)
			{
				indexX[i] = (int)((float)cY++ * yScale) * m_iStride;
			}

			int* pDestPos;
			byte[] pByte8 = m_oData;

			for (int i = height - 1; i >= 0; i--) // y
			{
				pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
				int ite = (int)((float)i * xScale + offsetX);
				for (int j = 0; j < width; j++) // width
					pDestPos[j] = APDFGraphics.ProcessMask(pDestPos[j], (m_oPaletteEntries[(int)pByte8[ite + indexX[j]]]));
			}
		}

		/// <summary>
		/// Method that will rotate a 24bit Image from 90 deg and flip it.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="bmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
										   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			int cY = offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				indexX[i] = (int)((float)cY++ * yScale) * m_iStride;
			}

			int* pDestPos;
			byte[] pByte8 = m_oData;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
						pDestPos[j] = (int)((int)(255 << 24) | ((pByte8[ite + indexX[j] + 2] << 8 | pByte8[ite + indexX[j] + 1]) << 8 | pByte8[ite + indexX[j]])); ;
				}
				return;
			}

			if (pDimParams.IsNone && pSMask == null)
			{
				iFillOpacity <<= 24;
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)(iFillOpacity | ((pByte8[ite + indexX[j] + 2] << 8 | pByte8[ite + indexX[j] + 1]) << 8 | pByte8[ite + indexX[j]])), eGroupBlendMode);
				}
				return;
			}
			else // SMask / opacity / other blend mode than normal
			{
				iFillOpacity <<= 24;
				for (int i = height - 1; i >= 0; i--)
				{
					int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
					pDestPos = (int*)((byte*)bmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 3;
					for (int j = 0; j < width; j++)
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
                            : (byte)255, (int)((iFillOpacity | ((pByte8[ite + indexX[j] + 2] << 8 | pByte8[ite + indexX[j] + 1]) << 8 | pByte8[ite + indexX[j]]))), eGroupBlendMode, pDimParams);
				}
				return;
			}
			#endregion

		}




		/// <summary>
		/// Method that will rotate and flip a 32Bit Image from 90 deg.
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pBmpRect">The rect, that describes the size and position we will need to write into pBmpData.</param>
		/// <param name="pBmpData">The output, that will contain the rotated image.</param>
		/// <param name="stride">The memorylength of one line for the output image.</param>
		/// <param name="pDimParams">DimParams that affect the new colors.</param>
		/// <param name="xScale">The value, by which we scale our x position.</param>
		/// <param name="yScale">The value, by which we scale our y position.</param>
		/// <param name="offsetX">The x postion of the area of our input image, that will be translated.</param>
		/// <param name="offsetY">The y postion of the area of our input image, that will be translated.</param>
		/// <param name="width">The width of the area of our input image, that will be translated.</param>
		/// <param name="height">The height of the area of our input image, that will be translated.</param>
		protected void Loop90Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams,
										   float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eGroupBlendMode = pPDFGraphics.BlendMode;

			#region Fill buffer



			int cY = offsetY;
			int[] indexX = new int[width];
			for (int i = 0; i < width; i++)
			{
				indexX[i] = (int)((float)cY++ * yScale) * m_iStride;
			}

			int index;
			int* pDestPos;
			byte[] pByte8 = m_oData;

			// fast loop
			if (iFillOpacity == 255 && eGroupBlendMode == 0 && pDimParams.IsNone && pSMask == null)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{

						index = ite + indexX[j];

						if (pByte8[index + 3] == 255)
							pDestPos[j] = (int)((int)(255 << 24) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index]);
                        else
							pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)((((pByte8[index + 3] << 8 | pByte8[index + 2]) << 8) | pByte8[index + 1]) << 8 | pByte8[index]), eGroupBlendMode);
					}
				}
				return;
			}


			if (pDimParams.IsNone && pSMask == null)
			{
				iFillOpacity <<= 16;
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						index = ite + indexX[j];

                        // Full opacity leaves the source alpha as stored, as in the non-flipped
                        // 32-bit loop.
                        if (iFillOpacity == 0xFF0000)
                            pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)(((((pByte8[index + 3] << 8 | pByte8[index + 2]) << 8)
                                | pByte8[index + 1]) << 8 | pByte8[index])), eGroupBlendMode);
                        else if (pByte8[index + 3] == 255)
							pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (int)((iFillOpacity << 8) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index]), eGroupBlendMode);
						else
                            pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], iFillOpacity * pByte8[index + 3] & unchecked((int)0xFF000000) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index], eGroupBlendMode);
					}
				}
				return;
			}

			if (iFillOpacity == 255 && pSMask == null)
			{
				for (int i = height - 1; i >= 0; i--)
				{
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						index = ite + indexX[j];
						pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], (byte)255, ((((pByte8[index + 3] << 8 | pByte8[index + 2]) << 8 | pByte8[index + 1]) << 8 | pByte8[index])), eGroupBlendMode, pDimParams);
					}
				}
				return;
			}

			// SMask / opacity / other blend mode than normal
			{
				// Opacity sits 16 bits up so that multiplying by the source alpha places the
				// result in the alpha byte.
				iFillOpacity <<= 16;
				for (int i = height - 1; i >= 0; i--)
				{
					int c = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
					pDestPos = (int*)((byte*)pBmpData.Scan0 + i * stride);
					int ite = (int)((float)i * xScale + offsetX) * 4;
					for (int j = 0; j < width; j++)
					{
						index = ite + indexX[j];
                        pDestPos[j] = APDFGraphics.ProcessColor(pDestPos[j], pSMask != null ? (pSMask[c + j])
                            : (byte)255, pByte8[index + 3] * iFillOpacity & unchecked((int)0xFF000000) | (pByte8[index + 2] << 8 | pByte8[index + 1]) << 8 | pByte8[index], eGroupBlendMode, pDimParams);
                    }
				}
				return;
			}
			#endregion

		}
        #endregion
    }
}
