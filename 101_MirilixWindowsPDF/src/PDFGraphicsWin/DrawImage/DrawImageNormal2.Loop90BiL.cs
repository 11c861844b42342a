// Represents experimental RGB draw image class
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{		
		//Bilinear interpolation. Bilinear rendering is technically differant from the other included renderers.
		//Bilinear looks at the 4 pixels around the current target pixel, instead of getting a single point value from the texture. This is far slower, but also has better quality
		#region Bilinear rendering Loop

		#region Loop90_1Bit_BiL

		//Bilinear rendering for null masks
		protected unsafe void Loop90_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
            // The weights on the four neighbours always add up to 1, so the sum in dFilteredValue
            // runs from 0 to 1. Scaled by 100, it picks one of entries 0 to 100 in jt, so jt needs
            // at least 101 entries.
            byte bFill = pPDFGraphics.FillOpacity; // Fill opacity
            byte[] pMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null; // Soft mask data
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; // Blend mode type
            int iBGWidth = pPDFGraphics.BackgroundRectangle.Width; // Stride of background image
            int iBitmapRow; // Location of the current scan line in the background image
            
            // Simple writes the looked-up colour straight over the destination. Mid blends it with
            // the destination using the blend mode. Full also applies the soft mask byte and the
            // dim value.
            ColorType eType = ColorType.Simple; // Type of color
            // If we're using a soft mask we need the alpha value of the color.
            // Currently this logic only depends on the blend mode and instanced opacity pass in (i.e. doesn't depend on what the actual mask looks like)
            if (pMask != null)
                eType = ColorType.Full;
            else if (bFill != 255 || eBlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
                eType = ColorType.Mid;

            // Temps values
            int[] piOffsets = new int[width];

            // Scanline pixel location for next line sample
            int[] piNewOffsets = new int[width];

            // BiLinear interpolation level
            float[] piOffsetsF = new float[width];

            // Source line for each output pixel, walking backwards
            int iSourceLine = width - 1 - offsetY;
            float fSourceLine;
            // The image is turned a quarter turn, so each output column i reads one fixed source
            // row. That row's byte offset, the offset of the row below it and the vertical
            // fraction are worked out once here and reused for every output row. For example, with
            // yScale 0.5 and source line 7, fSourceLine is 3.5, so the column reads rows 3 and 4
            // with a fraction of 0.5.
            for (int i = 0; i < width; i++)
            {
                fSourceLine = iSourceLine * yScale;
                iSourceLine--;
                piOffsets[i] = (int)fSourceLine * m_iStride;
                piNewOffsets[i] = piOffsets[i] + m_iStride;
                piOffsetsF[i] = fSourceLine - (int)fSourceLine;
            }

            // In the even that we start at the bottom of the image data, duplicate values. 
            for (int i = 0; i < width && piNewOffsets[i] >= m_oData.Length; i++)
            {
                // When the row below falls outside m_oData, it is pointed back at the same row and
                // given zero weight, so the second sample repeats the first. The source line count
                // goes down as i goes up, so only the first entries can run past the end. The loop
                // stops at the first entry that is in range.
                piNewOffsets[i] = piOffsets[i];
                piOffsetsF[i] = 0;
            }

			float  fInputLocationX;     // Real location (not offset) of x position on the current line} 
			float  fLoopX;              // Same as above, but converted to fractional values               }- Used for bilinear calculations
			float  fItrLoopX;           // Converse of the above 2
			float  fLoopY;              // Same as the x variant, but for the y component of the sample location
			float  fItrLoopY;           // converse of the above       	
			int    iLocationX;          // Offset value for the x sample
			int    iNewLocationX;       // ..And its corresponding secondary (alternate line + 1) value
			int    iLocationXMask;      // Used for masking bits we are interested in
			int    iNewLocationXMask;   // For the secondary line	

			float  dFilteredValue;      // Final, blended color value
			float  dFilteredValue1;     // Top
			float  dFilteredValue2;     // Bottom
			float  dFilteredValue3;     // Left
			float  dFilteredValue4;     // Right
			
			int * pColorDat;
			byte[] pData = m_oData;

			// Each output row j maps to one source x position. That is why the x sample, its
			// fraction and its bit masks are worked out once per row, outside the inner loop.
			for (int j = height-1; j > -1 ; j--)
			{
                // Scanline pixel location for line sample and next line sample
                int iMaskPos;
                int iNewMaskPos; 
                 
                // Get the current color output line position
                iBitmapRow = ((int)(pBmpRect.Y + j)) * iBGWidth + (int)(pBmpRect.X);

                //Get the the render line position
                pColorDat = (int*)((byte*)bmpData.Scan0 + j * stride);
				
                // Get the current location and +1 texture for line sample location
				fInputLocationX = j * xScale + offsetX;

				iLocationX = (int) fInputLocationX;
				iNewLocationX = iLocationX + 1;
				
				// Since we only have 1 bit per bixel, the non secondary x position might be the end by our new pixel position is the beginning
				if (iNewLocationX == m_iWidth)
				{
					// On the last source pixel the right neighbour is clamped to the same pixel,
					// so its weight lands on the pixel itself and the read stays inside the row.
					iNewLocationX = iLocationX;		// End slipped on to the next line
				}
				
				// Get the fractional value
				fLoopX = fInputLocationX - iLocationX;
				fItrLoopX = 1 - fLoopX;
  
				// Mask value for pixels
				iLocationXMask = 1 << (~iLocationX & 7);
				iNewLocationXMask = 1 << (~iNewLocationX & 7);

				// Shift to a byte level location for sample locations
				iLocationX = iLocationX >> 3;
				iNewLocationX = iNewLocationX >> 3;

				// Process pixels
				for (int i = 0; i < width; i++) 
				{
                    fLoopY = piOffsetsF[i];
                    fItrLoopY = 1 - fLoopY;

                    iMaskPos = piOffsets[i];
                    iNewMaskPos = piNewOffsets[i];

					// A set bit adds its bilinear weight and a clear bit adds nothing. The sum is
					// the share of set pixels under the sample, which is then used as a jt index.
					dFilteredValue1 = ((pData[iMaskPos + iLocationX] & iLocationXMask) == 0 ? 0 : fItrLoopX*fItrLoopY);
					dFilteredValue2 = ((pData[iNewMaskPos + iLocationX] & iLocationXMask) == 0 ? 0 : fItrLoopX*fLoopY);
                    dFilteredValue3 = ((pData[iMaskPos + iNewLocationX] & iNewLocationXMask) == 0 ? 0 : fLoopX*fItrLoopY);
					dFilteredValue4 = ((pData[iNewMaskPos + iNewLocationX] & iNewLocationXMask) == 0 ? 0 : fLoopX*fLoopY);

					// Sum Values
					dFilteredValue = dFilteredValue1 + dFilteredValue2 + dFilteredValue3 + dFilteredValue4;

                    // Simple render
                    switch (eType)
                    {
                        case ColorType.Simple:
                            pColorDat[i] = jt[(int)(dFilteredValue * 100)];
                            break;
                        case ColorType.Mid:
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], jt[(int)(dFilteredValue * 100)], eBlendMode);
                            break;
                        case ColorType.Full:
                            //Full render
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], pMask == null ? (byte)255 : pMask[iBitmapRow + i], jt[(int)(dFilteredValue * 100)], eBlendMode, pDimValue);
                            break;
                    }
				}
			}
			
		} // End fuction Loop90_1Bit_BiL
		#endregion
		
        #region Loop90_8Bit_BiL

        //Bilinear rendering for 8 bit tint masks based on pixel index
        protected unsafe void Loop90_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
            byte bFill = pPDFGraphics.FillOpacity; // Fill opacity
            byte[] pMask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null; // Soft mask data
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; // Blend mode type
            int iBGWidth = pPDFGraphics.BackgroundRectangle.Width; // Stride of background image
            int iBitmapRow; // Location of the current scan line in the background								

            ColorType eType = ColorType.Simple; // Type of color

            // If we're using a soft mask we need the alpha value of the color.
            // Currently this logic only depends on the blend mode and instanced opacity pass in (i.e. doesn't depend on what the actual mask looks like)
            if (pMask != null)
                eType = ColorType.Full;
            else if (bFill != 255 || eBlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
                eType = ColorType.Mid;

            // Get the pallete
            int[] plSrcPallete = BuildTempPalette(bFill, pDimValue);

            //Temps values
            int[] piOffsets = new int[width];

            // Scanline pixel location for next line sample
            int[] piNewOffsets = new int[width];

            // BiLinear interpolation level
            int[] piOffsetsBL = new int[width];

            // Source line for each output pixel, walking backwards
            int iSourceLine = width - 1 - offsetY;
            float fSourceLine;
            for (int i = 0; i < width; i++)
            {
                fSourceLine = iSourceLine * yScale;
                iSourceLine--;
                piOffsets[i] = (int)fSourceLine * m_iStride;
                piNewOffsets[i] = piOffsets[i] + m_iStride;
                // The vertical fraction is kept as a fixed-point value in sixteenths, from 0 to
                // 15, so the inner loop can stay in integer arithmetic.
                piOffsetsBL[i] = (byte)((fSourceLine - (int)fSourceLine) * 16);
            }

			// In the even that we start at the bottom of the image data, duplicate values. 
			for (int i = 0; i < width && piNewOffsets[i] >= m_oData.Length; i++) 
			{
				piNewOffsets[i] = piOffsets[i];
				piOffsetsBL[i] = 0;
			}

			float  fInputLocationX;     // Real location (not offset) of x position on the current line} 
			int    fInputLocationXBL;   // Same as above, but converted to fractional values               }- Used for bilinear calculations
			int    fItrInputLocationXBL;// Converse of the above 2
			int    fLoopYBL;            // Same as the x variant, but for the y component of the sample location
			int    fItrLoopYBL;         // converse of the above       	
			int    iLocationX;          // Offset value for the x sample
			int    iNewLocationX;       // ..And its corresponding secondary (alternate line + 1) value	

			int    iFilteredValue;      // Final, blended color value
			int    iFilteredValueTop;   // Top
			int    iFilteredValueBottom;// Bottom
			int    iFilteredValueLeft;  // Left
			int    iFilteredValueRight; // Right
			
			int    iYTempValue;		    // Color per pixel index value
			int    iNewTempValue;		// Next line

			int * pColorDat;
			byte[] pData = m_oData;

			for (int j = height-1; j > -1 ; j--)
			{
                //Get the current color output line position
                iBitmapRow = ((int)(pBmpRect.Y + j)) * iBGWidth + (int)(pBmpRect.X);

                //Get the the render line position
                pColorDat = (int*)((byte*)bmpData.Scan0 + j * stride);

				// Get the current location and +1 texture for line sample location
				fInputLocationX = j * xScale + offsetX;

				iLocationX = (int) fInputLocationX;
				iNewLocationX = iLocationX + 1;
				
				// The secondary x position might run past the end of the line
				if (iNewLocationX == m_iWidth) 
					iNewLocationX = iLocationX;		// End slipped on to the next line
				

				// Get the fractional value
				fInputLocationXBL = (int)((fInputLocationX - iLocationX)*16);
				fItrInputLocationXBL = 16 - fInputLocationXBL;		// Get the rest of the fractions

				// Process pixels
				for (int i = 0; i < width; i++) 
				{
                    
					fLoopYBL = piOffsetsBL[i];
					fItrLoopYBL = 16 - fLoopYBL;

					//Top, bottom
					iFilteredValueRight = fInputLocationXBL * fLoopYBL;
					iFilteredValueLeft = fInputLocationXBL * fItrLoopYBL;
					
					iFilteredValueBottom = fItrInputLocationXBL*fLoopYBL; 
					iFilteredValueTop = fItrInputLocationXBL*fItrLoopYBL;

					iYTempValue = piOffsets[i];
					iNewTempValue = piNewOffsets[i];

					// Each neighbour's index byte is looked up in the palette built with the fill
					// opacity and dim value. The filtering below then mixes packed 32-bit palette
					// colours, not raw indices.
					int temp1 = plSrcPallete[pData[iYTempValue + iLocationX]];
                    int temp2 = plSrcPallete[pData[iYTempValue + iNewLocationX]];

                    int temp3 = plSrcPallete[pData[iNewTempValue + iLocationX]];
                    int temp4 = plSrcPallete[pData[iNewTempValue + iNewLocationX]];

					// Calculate BiLinear filtered pixel colors for each RGB 
                    iFilteredValue = (((temp1 & 0xFF) * iFilteredValueTop) + ((temp3 & 0xFF) * iFilteredValueBottom) +
                                     ((temp2 & 0xFF) * iFilteredValueLeft) + ((temp4 & 0xFF) * iFilteredValueRight) & 0xff00) >> 8;

                    // The second byte times the weights fits under 0xFF0000. Masking with 0xff0000
                    // and shifting by 8 puts the result back into bits 8 to 15.
                    int iFilteredValue2 = (((temp1 & 0xFF00) * iFilteredValueTop) + ((temp3 & 0xFF00) * iFilteredValueBottom) +
											((temp2 & 0xFF00) * iFilteredValueLeft) + ((temp4 & 0xFF00) * iFilteredValueRight) & 0xff0000) >> 8;

                    // The third byte times 256 can reach bit 31 and turn negative. The arithmetic
                    // shift by 8, followed by the 0xff0000 mask, removes the sign bits and leaves
                    // the channel in bits 16 to 23.
                    int iFilteredValue3 = ((temp1 & 0xFF0000) * iFilteredValueTop) + ((temp3 & 0xFF0000) * iFilteredValueBottom) +
											((temp2 & 0xFF0000) * iFilteredValueLeft) + ((temp4 & 0xFF0000) * iFilteredValueRight) >> 8 & 0xff0000;

                    switch (eType)
                    {
                        case ColorType.Simple:
                            // On the Simple path the alpha is forced fully opaque. The palette
                            // alpha is only filtered on the Mid and Full paths below.
                            pColorDat[i] = (unchecked((int)0xFF000000) | iFilteredValue3 | iFilteredValue2 | iFilteredValue);
                            break;
                        case ColorType.Mid:
                            // The alpha byte is first moved down into bits 16 to 23 so that
                            // multiplying by weights up to 256 still fits in 32 bits. The top byte
                            // of the sum is then the filtered alpha.
                            int dFilteredAlpha = (((temp1 >> 8 & 0xff0000) * iFilteredValueTop) + ((temp3 >> 8 & 0xff0000) * iFilteredValueBottom) +
												  ((temp2 >> 8 & 0xff0000) * iFilteredValueLeft) + ((temp4 >> 8 & 0xff0000) * iFilteredValueRight)) & unchecked((int)0xff000000);

                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], (int)(dFilteredAlpha | iFilteredValue3 | iFilteredValue2 | iFilteredValue), eBlendMode);
                            break;
                        case ColorType.Full:
                            dFilteredAlpha = (((temp1 >> 8 & 0xff0000) * iFilteredValueTop) + ((temp3 >> 8 & 0xff0000) * iFilteredValueBottom) +
												  ((temp2 >> 8 & 0xff0000) * iFilteredValueLeft) + ((temp4 >> 8 & 0xff0000) * iFilteredValueRight)) & unchecked((int)0xff000000);

                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i],                        //Destination alpha
                                                                        pMask == null ? (byte)255 : pMask[iBitmapRow + i],                       //Src alpha
                                                                        (int)(dFilteredAlpha | iFilteredValue3 | iFilteredValue2 | iFilteredValue),     //src color                                                                
                                                                        eBlendMode, -1);
                            break;
                    }
				}
			}
			
		} // End function Loop90_8Bit_BiL

        #endregion
		
        #region Loop90_24Bit_BiL

        //Bilinear rendering for 24 bit images/masks
        protected unsafe void Loop90_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
            int iFillAlpha = pPDFGraphics.FillOpacity;    // Fill opacity
            byte[] pMask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null; // Soft mask data
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; // Blend mode type
            int iBGWidth = pPDFGraphics.BackgroundRectangle.Width; // Stride of background image
            int iBitmapRow; // Location of the current scan line in the background	

            ColorType eType = ColorType.Simple; // Type of color

            // If we're using a soft mask we need the alpha value of the color.
            // Currently this logic only depends on the blend mode and instanced opacity pass in (i.e. doesn't depend on what the actual mask looks like)
            if (pDimValue != -1 || pMask != null)
                eType = ColorType.Full;
            else if (iFillAlpha != 255 || eBlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
                eType = ColorType.Mid;

            // The fill opacity is moved into the alpha byte, so it can be ORed straight onto the
            // filtered colour.
            iFillAlpha = iFillAlpha << 24;

            // Temp offsets to the texture sample, and the scanline old pixel sample
            int[] piOffsets = new int[width];
			
			// Scanline pixel location for next line sample
			int[] piNewOffsets = new int[width];
			
			// BiLinear interpolation level
			int[] piOffsetsBL = new int[width];

            // Source line for each output pixel, walking backwards
            int iSourceLine = width - 1 - offsetY;
            float fSourceLine;
            for (int i = 0; i < width; i++)
            {
                fSourceLine = iSourceLine * yScale;
                iSourceLine--;
                piOffsets[i] = (int)fSourceLine * m_iStride;
                piNewOffsets[i] = piOffsets[i] + m_iStride;
                piOffsetsBL[i] = (byte)((fSourceLine - (int)fSourceLine) * 16);
            }

			// In the even that we start at the bottom of the image data, duplicate values. 
			for (int i = 0; i < width && piNewOffsets[i] >= m_oData.Length; i++) 
			{
				piNewOffsets[i] = piOffsets[i];
				piOffsetsBL[i] = 0;
			}
			
			float  fInputLocation;      // Real location of x position on the current line
			int    fInputLocationXBL;   // Same as above, but converted to fractional values               }- Used for bilinear calculations
            int    fItrInputLocationXBL;// Converse of the above 2			                                  
			int    fLoopYBL;            // Same as the x variant, but for the y component of the sample location
            int    fItrLoopYBL;         // converse of the above			
			int    iLocationX;          // Offset value for the x sample
			int    iNewLocationX;       // And its corresponding secondary (alternate line) value		

			int    iFilteredValue;      // Final, blended color values per channel	
			int    iFilteredValue1;     // Top	
			int    iFilteredValue2;     // Bottom	
			int    iFilteredValue3;     // Left		
			int    iFilteredValue4;     // Right	
										
			int    iXTempValue;			// Color per pixel index value
			int    iNewXTempValue;		// Next line
			
			int * pColorDat;
			byte[] pData = m_oData;

			for (int j = height-1; j > -1 ; j--)
			{
                //Get the current color output line position
                iBitmapRow = ((int)(pBmpRect.Y + j)) * iBGWidth + (int)(pBmpRect.X);

                //Get the the render line position
                pColorDat = (int*)((byte*)bmpData.Scan0 + j * stride);

				// Get the current location and +1 texture for line sample location
				fInputLocation = j * xScale + offsetX;
				iLocationX = (int) fInputLocation;
				iNewLocationX = iLocationX + 1;

				// The secondary x position might run past the end of the line
                if (iNewLocationX == m_iWidth)
                {
                    iNewLocationX = iLocationX;		// End slipped on to the next line
                }

				// Get the fractional value
				fInputLocationXBL = (int)((fInputLocation - iLocationX)*16);
				fItrInputLocationXBL = 16 - fInputLocationXBL;	// Get the rest of the fractions
				// Source pixels are three bytes wide, so the pixel x becomes a byte offset. The
				// channels follow at +1 and +2.
				iLocationX = iLocationX * 3;
                iNewLocationX = iNewLocationX * 3;              
				
				// Process pixels
				for (int i = 0; i < width; i++) 
				{		
					fLoopYBL = piOffsetsBL[i];
					fItrLoopYBL = 16 - fLoopYBL;

					//Top, bottom
					iFilteredValue1 = fItrInputLocationXBL * fItrLoopYBL;
					iFilteredValue2 = fInputLocationXBL * fItrLoopYBL; 
					
					iFilteredValue3 = fItrInputLocationXBL * fLoopYBL;
					iFilteredValue4 = fInputLocationXBL * fLoopYBL;
					
					iXTempValue = piOffsets[i];
					iNewXTempValue = piNewOffsets[i];
					
					// Actain filtered color, but not alpha
					iFilteredValue = ((pData[iXTempValue + iLocationX] * iFilteredValue1) + (pData[iXTempValue + iNewLocationX] * iFilteredValue2) +
									  (pData[iNewXTempValue + iLocationX] * iFilteredValue3) + (pData[iNewXTempValue + iNewLocationX] * iFilteredValue4) &
									  0xff00) >> 8;

                    int temp = iXTempValue + 1;
                    int temp1 = iNewXTempValue + 1;

					// The second byte keeps its & 0xFF00 result without a shift, so it lands in
					// bits 8 to 15 of the packed colour.
					int iFilteredValueR = ((pData[temp + iLocationX] * iFilteredValue1) + (pData[temp + iNewLocationX] * iFilteredValue2) +
						(pData[temp1 + iLocationX] * iFilteredValue3) + (pData[temp1 + iNewLocationX] * iFilteredValue4)) & 0xFF00;

                    temp += 1;
                    temp1 += 1;

                    // The third byte's integer part is multiplied by 0x100, which moves it from
                    // bits 8 to 15 up to bits 16 to 23.
                    int iFilteredValueG = ((pData[temp + iLocationX] * iFilteredValue1) + (pData[temp + iNewLocationX] * iFilteredValue2) +
						(pData[temp1 + iLocationX] * iFilteredValue3) + (pData[temp1 + iNewLocationX] * iFilteredValue4) &
                        0xff00) * 0x100;

                    switch (eType)
                    {
                        case ColorType.Simple:
                            pColorDat[i] = (unchecked((int)0xFF000000) | iFilteredValueG | iFilteredValueR | iFilteredValue);
                            break;
                        case ColorType.Mid:
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], (int)(iFillAlpha | iFilteredValueG | iFilteredValueR | iFilteredValue), eBlendMode);
                            break;
                        case ColorType.Full:
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i],                        //Destination alpha
												   							   pMask == null ? (byte)255 : pMask[iBitmapRow + i],                       //Src alpha
                                                                               (int)(iFillAlpha | iFilteredValueG | iFilteredValueR | iFilteredValue),     //src color                                                                
                                                                               eBlendMode, pDimValue);
							break;
                    }
				}
			}
			
		} // End function Loop90_24Bit_BiL
		
        #endregion

        #region Loop90_32Bit_BiL
        
        //Bilinear rendering for 32 bit images/masks
        protected unsafe void Loop90_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
            int iFillAlpha = pPDFGraphics.FillOpacity;    // Fill opacity
            byte[] pMask =  m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null; // Soft mask data
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; // Blend mode type
            int iBGWidth = pPDFGraphics.BackgroundRectangle.Width; // Stride of background image
            int iBitmapRow; // Location of the current scan line in the background

            ColorType eType = ColorType.Simple; // Type of color

            // If we're using a soft mask we need the alpha value of the color.
            // Currently this logic only depends on the blend mode and instanced opacity pass in (i.e. doesn't depend on what the actual mask looks like)
            if (pDimValue != -1 || pMask != null)
                eType = ColorType.Full;
            else if (iFillAlpha != 255 || eBlendMode != BlendModeEnum.Normal)
                eType = ColorType.Mid;

            // The fill opacity is scaled to the same fixed-point range as the sampled alpha, so
            // 255 becomes 0xFF00 and the case labels below compare like with like.
            iFillAlpha = iFillAlpha << 8;

			// Temp offsets to the texture sample, and the scanline old pixel sample
			int[] piOffsets = new int[width];
			
			// Scanline pixel location for next line sample
			int[] piNewOffsets = new int[width];
			
			// BiLinear interpolation level
			int[] piOffsetsBL = new int[width];

            // Source line for each output pixel, walking backwards
            int iSourceLine = width - 1 - offsetY;
            float fSourceLine;
            for (int i = 0; i < width; i++)
            {
                fSourceLine = iSourceLine * yScale;
                iSourceLine--;
                piOffsets[i] = (int)fSourceLine * m_iStride;
                piNewOffsets[i] = piOffsets[i] + m_iStride;
                piOffsetsBL[i] = (byte)((fSourceLine - (int)fSourceLine) * 16);
            }

			// In the even that we start at the bottom of the image data, duplicate values. 
			for (int i = 0; i < width && piNewOffsets[i] >= m_oData.Length; i++) 
			{
				piNewOffsets[i] = piOffsets[i];
				piOffsetsBL[i] = 0;
			}
			
			float  fInputLocation;      // Real location of x position on the current line
			int    fInputLocationXBL;   // Same as above, but converted to fractional values               }- Used for bilinear calculations
            int    fItrInputLocationXBL;// Converse of the above 2
			int    fLoopYBL;            // Same as the x variant, but for the y component of the sample location
            int    fItrLoopYBL;         // converse of the above
			int    iLocationX;          // Offset value for the x sample
			int    iNewLocationX;       // And its corresponding secondary (alternate line) value
			
			int    iFilteredValue;      // Final, blended color value
			int    iFilteredValue2;     // Top
			int    iFilteredValue3;     // Bottom
			int    iFilteredValue4;     // Left
			int    iFilteredValue5;     // Right			
			int    iFilteredAlpha=0;    // Alpha component of the sample                 
			int    iXTempValue;			// Color per pixel index value
			int    iNewXTempValue;		// Next line
			
			int * pColorDat;
			byte[] pData = m_oData;

			for (int j = height-1; j > -1 ; j--)
			{
                //Get the current color output line position
                iBitmapRow = ((int)(pBmpRect.Y + j)) * iBGWidth + (int)(pBmpRect.X);

                //Get the the render line position
                pColorDat = (int*)((byte*)bmpData.Scan0 + j * stride);
				
				// Get the current location and +1 texture for line sample location
				fInputLocation = j * xScale + offsetX;

				iLocationX = (int) fInputLocation;
				iNewLocationX = iLocationX + 1;
				
				// The secondary x position might run past the end of the line
				if (iNewLocationX == m_iWidth) 
					iNewLocationX = iLocationX;		// End slipped on to the next line

				// Get the fractional value
				fInputLocationXBL = (int)((fInputLocation - iLocationX)*16);
				fItrInputLocationXBL = 16 - fInputLocationXBL;	// Get the rest of the fractions
				// Source pixels are four bytes wide. The fourth byte, reached after the two
				// increments below, is the alpha sample.
				iLocationX = iLocationX * 4;
				iNewLocationX = iNewLocationX * 4;	
				
				// Process pixels
				for (int i = 0; i < width; i++) 
				{
					fLoopYBL = piOffsetsBL[i];
                    fItrLoopYBL = 16 - fLoopYBL;
					
					//Top, bottom
					iFilteredValue3 = fInputLocationXBL * fItrLoopYBL;
                    iFilteredValue2 = fItrInputLocationXBL * fItrLoopYBL;
					
					iFilteredValue5 = fInputLocationXBL * fLoopYBL;
                    iFilteredValue4 = fItrInputLocationXBL * fLoopYBL;
					
					iXTempValue = piOffsets[i];
					iNewXTempValue = piNewOffsets[i];
					
					// Actain filtered color, but not alpha
                    iFilteredValue = ((pData[iXTempValue + iLocationX] * iFilteredValue2) + (pData[iNewXTempValue + iLocationX] * iFilteredValue4) +
									 (pData[iXTempValue + iNewLocationX] * iFilteredValue3) + (pData[iNewXTempValue + iNewLocationX] * iFilteredValue5) & 0xff00) >> 8;

                    int temp = iXTempValue+1;
                    int temp1 = iNewXTempValue + 1;
                    
						
					int iFilteredValueR = ((pData[temp + iLocationX] * iFilteredValue2) + (pData[temp1 + iLocationX] * iFilteredValue4) +
						(pData[temp + iNewLocationX] * iFilteredValue3) + (pData[temp1 + iNewLocationX] * iFilteredValue5)) & 0xFF00;

                    temp += 1;
                    temp1 += 1;

					int iFilteredValueG = ((pData[temp + iLocationX] * iFilteredValue2) + (pData[temp1 + iLocationX] * iFilteredValue4) +
						(pData[temp + iNewLocationX] * iFilteredValue3) + (pData[temp1 + iNewLocationX] * iFilteredValue5) &
						0xff00) * 0x100;

                    temp += 1;
                    temp1 += 1;

					// Alpha contribution
					switch (iFillAlpha)
					{
						// With zero fill opacity the pixel is skipped, and the destination keeps
						// its old colour.
						case 0:
							// 0, no need to calculate
							continue;
						// Fully opaque
						case 0xFF00:
							// When the fill is fully opaque, only the sampled alpha counts.
							// Shifting its bits 8 to 15 left by 16 puts it in the top byte.
							iFilteredAlpha = ((pData[temp + iLocationX] * iFilteredValue2) + (pData[temp1 + iLocationX] * iFilteredValue4) +
								(pData[temp + iNewLocationX] * iFilteredValue3) + (pData[temp1 + iNewLocationX] * iFilteredValue5) & 
								0xff00) << 16;
							break;
						default:
						    // Without parentheses, & binds after +, so the whole weighted sum is
						    // masked to its integer alpha in bits 8 to 15.
						    iFilteredAlpha = pData[temp + iLocationX] * iFilteredValue2 + pData[temp1 + iLocationX] * iFilteredValue4 +
											 pData[temp + iNewLocationX] * iFilteredValue3 + pData[temp1 + iNewLocationX] * iFilteredValue5 &
											 0xff00;

						    // Fully transparent sample
						    if (iFilteredAlpha == 0)
								continue;
							
							if (iFilteredAlpha == 0xFF00)
							{								
								// Fully opaque sample, only the fill alpha counts
								iFilteredAlpha = iFillAlpha << 16;
							}
							else
							{
								// Two values in bits 8 to 15 multiply into bits 24 to 31. For
								// example, 0x8000 × 0xFF00 = 0x7F800000, which is about half of
								// 255 in the alpha byte.
								iFilteredAlpha = (iFilteredAlpha * iFillAlpha) & unchecked((int)0xFF000000);
							}
							break;
					}

					switch (eType)
					{
						case ColorType.Simple:
							// -16777216 is 0xFF000000. Only a fully opaque result may overwrite
							// the destination directly; anything else has to be blended.
							if (iFilteredAlpha == -16777216)
								pColorDat[i] = (unchecked((int)0xFF000000) | iFilteredValueG | iFilteredValueR | iFilteredValue);
							else 
								pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], iFilteredAlpha | iFilteredValueG | iFilteredValueR | iFilteredValue, eBlendMode);
							break;
						case ColorType.Mid:
							pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], iFilteredAlpha | iFilteredValueG | iFilteredValueR | iFilteredValue, eBlendMode);
							break;
						case ColorType.Full:
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], //Destination alpha
                                                                            pMask == null ? (byte)255 : pMask[iBitmapRow + i], //Src alpha
                                                                            iFilteredAlpha | iFilteredValueG | iFilteredValueR | iFilteredValue, //src color
                                                                            eBlendMode, pDimValue);
							break;							
					}
				}
			}
			
		} // End function Loop90_32Bit_BiL
		
		#endregion
		#endregion

		#region Bilinear rendering Loop - flipped

		#region Loop90Flip_1Bit_BiL

		//Bilinear rendering for null masks
		protected unsafe void Loop90Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
            byte bFill = pPDFGraphics.FillOpacity; // Fill opacity
            byte[] pMask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null; // Soft mask data
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; // Blend mode type
            int iBGWidth = pPDFGraphics.BackgroundRectangle.Width; // Stride of background image
            int iBitmapRow; // Location of the current scan line in the background								

            ColorType eType = ColorType.Simple; // Type of color

            // If we're using a soft mask we need the alpha value of the color.
            // Currently this logic only depends on the blend mode and instanced opacity pass in (i.e. doesn't depend on what the actual mask looks like)
            if (pMask != null)
                eType = ColorType.Full;
            else if (bFill != 255 || eBlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
                eType = ColorType.Mid;

            // Temps values
            int[] piOffsets = new int[width];

            // Scanline pixel location for next line sample
            int[] piNewOffsets = new int[width];

            // BiLinear interpolation level
            float[] piOffsetsF = new float[width];

            // Source line for each output pixel, walking forwards
            int iSourceLine = offsetY;
            float fSourceLine;
            for (int i = 0; i < width; i++)
            {
                fSourceLine = iSourceLine * yScale;
                iSourceLine++;
                piOffsets[i] = (int)fSourceLine * m_iStride;
                piNewOffsets[i] = piOffsets[i] + m_iStride;
                // In the mirrored loops the source line count rises with i, the reverse of the
                // unflipped loops.
                piOffsetsF[i] = fSourceLine - (int)fSourceLine;
            }

            // In the even that we start at the bottom of the image data, duplicate values. 
            for (int i = width - 1; i > -1 && piNewOffsets[i] >= m_oData.Length; i--)
            {
                piNewOffsets[i] = piOffsets[i];
                piOffsetsF[i] = 0;
            }

			float  fInputLocationX;     // Real location (not offset) of x position on the current line} 
			float  fLoopX;              // Same as above, but converted to fractional values               }- Used for bilinear calculations
			float  fItrLoopX;           // Converse of the above 2
			float  fLoopY;              // Same as the x variant, but for the y component of the sample location
			float  fItrLoopY;           // converse of the above       	
			int    iLocationX;          // Offset value for the x sample
			int    iNewLocationX;       // ..And its corresponding secondary (alternate line + 1) value
			int    iLocationXMask;      // Used for masking bits we are interested in
			int    iNewLocationXMask;   // For the secondary line	

			float  dFilteredValue;      // Final, blended color value
			float  dFilteredValue1;     // Top
			float  dFilteredValue2;     // Bottom
			float  dFilteredValue3;     // Left
			float  dFilteredValue4;     // Right
			
			int * pColorDat;
			byte[] pData = m_oData;

			for (int j = height-1; j > -1 ; j--)
			{
                // Scanline pixel location for line sample and next line sample
                int iMaskPos;
                int iNewMaskPos;

                //Get the current color output line position
                iBitmapRow = ((int)(pBmpRect.Y + j)) * iBGWidth + (int)(pBmpRect.X);

                //Get the the render line position
                pColorDat = (int*)((byte*)bmpData.Scan0 + j * stride);

				// Get the current location and +1 texture for line sample location
				fInputLocationX = j * xScale + offsetX;

				iLocationX = (int) fInputLocationX;
				iNewLocationX = iLocationX + 1;
				
				// Since we only have 1 bit per bixel, the non secondary x position might be the end by our new pixel position is the beginning
				if (iNewLocationX == m_iWidth) 
					iNewLocationX = iLocationX;		// End slipped on to the next line
				
				// Get the fractional value
				fLoopX = fInputLocationX - iLocationX;
				fItrLoopX = 1 - fLoopX;
  
				// Mask value for pixels
				iLocationXMask = 1 << (~iLocationX & 7);
				iNewLocationXMask = 1 << (~iNewLocationX & 7);

				// Shift to a byte level location for sample locations
				iLocationX = iLocationX >> 3;
				iNewLocationX = iNewLocationX >> 3;

				// Process pixels					
				for (int i = 0; i < width; i++)
				{
                    // Get the fractional levl of the line sample
                    fLoopY = piOffsetsF[i];    
                    fItrLoopY = 1 - fLoopY;

                    // Get the offset value for the sample
					iMaskPos = piOffsets[i];		
					iNewMaskPos = piNewOffsets[i];
					
					dFilteredValue1 = ((pData[iMaskPos + iLocationX] & iLocationXMask) == 0 ? 0 : fItrLoopX*fItrLoopY);
					dFilteredValue2 = ((pData[iNewMaskPos + iLocationX] & iLocationXMask) == 0 ? 0 : fItrLoopX*fLoopY);
                    dFilteredValue3 = ((pData[iMaskPos + iNewLocationX] & iNewLocationXMask) == 0 ? 0 : fLoopX*fItrLoopY);
					dFilteredValue4 = ((pData[iNewMaskPos + iNewLocationX] & iNewLocationXMask) == 0 ? 0 : fLoopX*fLoopY);

					// Sum Values
					dFilteredValue = dFilteredValue1 + dFilteredValue2 + dFilteredValue3 + dFilteredValue4;

                    // Simple render
                    switch (eType)
                    {
                        case ColorType.Simple:
                            // The same 0 to 100 jt index is used as in the unflipped 1-bit loop.
                            pColorDat[i] = jt[(int)(dFilteredValue * 100)];
                            break;
                        case ColorType.Mid:
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], jt[(int)(dFilteredValue * 100)], eBlendMode);
                            break;
                        case ColorType.Full:
                            //Full render
                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], pMask == null ? (byte)255 : pMask[iBitmapRow + i], jt[(int)(dFilteredValue * 100)], eBlendMode, pDimValue);
                            break;
                    }
				}
			}
			
		} // End fuction Loop90Flip_1Bit_BiL

		#endregion
		
        #region Loop90Flip_8Bit_BiL

        //Bilinear rendering for 8 bit tint masks based on pixel index
        protected unsafe void Loop90Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
            byte bFill = pPDFGraphics.FillOpacity; // Fill opacity
            byte[] pMask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null; // Soft mask data
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; // Blend mode type
            int iBGWidth = pPDFGraphics.BackgroundRectangle.Width; // Stride of background image
            int iBitmapRow; // Location of the current scan line in the background								

            ColorType eType = ColorType.Simple; // Type of color

            // If we're using a soft mask we need the alpha value of the color.
            // Currently this logic only depends on the blend mode and instanced opacity pass in (i.e. doesn't depend on what the actual mask looks like)
            if (pMask != null)
                eType = ColorType.Full;
            else if (bFill != 255 || eBlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != 0)
                eType = ColorType.Mid;

            // Get the pallete
            int[] plSrcPallete = BuildTempPalette(bFill, pDimValue);

            //Temps values
            int[] piOffsets = new int[width];

            // Scanline pixel location for next line sample
            int[] piNewOffsets = new int[width];

            // BiLinear interpolation level
            int[] piOffsetsBL = new int[width];

            // Source line for each output pixel, walking forwards
            int iSourceLine = offsetY;
            float fSourceLine;
            for (int i = 0; i < width; i++)
            {
                fSourceLine = iSourceLine * yScale;
                iSourceLine++;
                piOffsets[i] = (int)fSourceLine * m_iStride;
                piNewOffsets[i] = piOffsets[i] + m_iStride;
                // The fraction is again stored in sixteenths, from 0 to 15, matching the 256 total
                // of the weights below.
                piOffsetsBL[i] = (byte)((fSourceLine - (int)fSourceLine) * 16);
            }

			// In the even that we start at the bottom of the image data, duplicate values. 
			for (int i = width - 1; i > -1 && piNewOffsets[i] >= m_oData.Length; i--) 
			{
				piNewOffsets[i] = piOffsets[i];
				piOffsetsBL[i] = 0;
			}

			float  fInputLocationX;     // Real location (not offset) of x position on the current line} 
			int    fInputLocationXBL;   // Same as above, but converted to fractional values               }- Used for bilinear calculations
			int    fItrInputLocationXBL;// Converse of the above 2
			int    fLoopYBL;            // Same as the x variant, but for the y component of the sample location
			int    fItrLoopYBL;         // converse of the above       	
			int    iLocationX;          // Offset value for the x sample
			int    iNewLocationX;       // ..And its corresponding secondary (alternate line + 1) value	

			int    iFilteredValue;      // Final, blended color value
			int    iFilteredValueTop;   // Top
			int    iFilteredValueBottom;// Bottom
			int    iFilteredValueLeft;  // Left
			int    iFilteredValueRight; // Right
			
			int    iYTempValue;		    // Color per pixel index value
			int    iNewTempValue;		// Next line

			int * pColorDat;
			byte[] pData = m_oData;

			for (int j = height-1; j > -1 ; j--)
			{
                //Get the current color output line position
                iBitmapRow = ((int)(pBmpRect.Y + j)) * iBGWidth + (int)(pBmpRect.X);

                //Get the the render line position
                pColorDat = (int*)((byte*)bmpData.Scan0 + j * stride);

				// Get the current location and +1 texture for line sample location
				fInputLocationX = j * xScale + offsetX;

				iLocationX = (int) fInputLocationX;
				iNewLocationX = iLocationX + 1;
				
				// The secondary x position might run past the end of the line
				if (iNewLocationX == m_iWidth) 
					iNewLocationX = iLocationX;		// End slipped on to the next line
				

				// Get the fractional value
				fInputLocationXBL = (int)((fInputLocationX - iLocationX)*16);
				fItrInputLocationXBL = 16 - fInputLocationXBL;		// Get the rest of the fractions

				// Process pixels
				for (int i = 0; i < width; i++) 
				{
                    // Get the fractional level of the line sample
					fLoopYBL = piOffsetsBL[i];
					fItrLoopYBL = 16 - fLoopYBL;

					//Top, bottom
					iFilteredValueRight = fInputLocationXBL * fLoopYBL;
					iFilteredValueLeft = fInputLocationXBL * fItrLoopYBL;
					
					iFilteredValueBottom = fItrInputLocationXBL*fLoopYBL; 
					iFilteredValueTop = fItrInputLocationXBL*fItrLoopYBL;

                    // Get the offset value for the sample
					iYTempValue = piOffsets[i];
					iNewTempValue = piNewOffsets[i];						

					int temp1 = plSrcPallete[pData[iYTempValue + iLocationX]];
                    int temp2 = plSrcPallete[pData[iYTempValue + iNewLocationX]];

					int temp3 = plSrcPallete[pData[iNewTempValue + iLocationX]];
					int temp4 = plSrcPallete[pData[iNewTempValue + iNewLocationX]];

					// Calculate BiLinear filtered pixel colors for each RGB 
					iFilteredValue = (((temp1 & 0xFF) * iFilteredValueTop) + ((temp3 & 0xFF) * iFilteredValueBottom) +
									  ((temp2 & 0xFF) * iFilteredValueLeft) + ((temp4 & 0xFF) * iFilteredValueRight) & 0xff00) >> 8;
					
					int iFilteredValue2 = (((temp1 & 0xFF00) * iFilteredValueTop) + ((temp3 & 0xFF00) * iFilteredValueBottom) +
											((temp2 & 0xFF00) * iFilteredValueLeft) + ((temp4 & 0xFF00) * iFilteredValueRight) & 0xff0000) >> 8;

					int iFilteredValue3 = ((temp1 & 0xFF0000) * iFilteredValueTop) + ((temp3 & 0xFF0000) * iFilteredValueBottom) +
											((temp2 & 0xFF0000) * iFilteredValueLeft) + ((temp4 & 0xFF0000) * iFilteredValueRight) >> 8 & 0xff0000;

                    switch (eType)
                    {
                        case ColorType.Simple:
                            pColorDat[i] = (unchecked((int)0xFF000000) | iFilteredValue3 | iFilteredValue2 | iFilteredValue);
                            break;
                        case ColorType.Mid:
                            int dFilteredAlpha = (((temp1 >> 8 & 0xff0000) * iFilteredValueTop) + ((temp3 >> 8 & 0xff0000) * iFilteredValueBottom) +
												  ((temp2 >> 8 & 0xff0000) * iFilteredValueLeft) + ((temp4 >> 8 & 0xff0000) * iFilteredValueRight)) & unchecked((int)0xff000000);

                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i], (int)(dFilteredAlpha | iFilteredValue3 | iFilteredValue2 | iFilteredValue), eBlendMode);
                            break;
                        case ColorType.Full:
                            // The alpha is moved to bits 16 to 23 before weighting, so the
                            // weighted sum fits in 32 bits and its top byte is the alpha.
                            dFilteredAlpha = (((temp1 >> 8 & 0xff0000) * iFilteredValueTop) + ((temp3 >> 8 & 0xff0000) * iFilteredValueBottom) +
												  ((temp2 >> 8 & 0xff0000) * iFilteredValueLeft) + ((temp4 >> 8 & 0xff0000) * iFilteredValueRight)) & unchecked((int)0xff000000);

                            pColorDat[i] = APDFGraphics.ProcessColor(pColorDat[i],                        //Destination alpha
                                                                        pMask == null ? (byte)255 : pMask[iBitmapRow + i],                       //Src alpha
                                                                        (int)(dFilteredAlpha | iFilteredValue3 | iFilteredValue2 | iFilteredValue),     //src color                                                                
                                                                        eBlendMode, -1);
                            break;
                    }
				}
			}
		} // End function Loop90Flip_8Bit_BiL

        #endregion
		
        
		// Note that there is no x flipped 24, or 32bit image, as we just flip the image itself (as a 1bit image would also get flipped)
		#endregion
    }
}
