using System.Drawing.Imaging;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
/* This method is called by the render, and it draws the image to the background bitmap, using the supersampling de-aliasing approach. 
	pPDFGraphics is the interface we use to access the background bitmap in memory. pBmpRect is the rectangle into which we are drawing the scaled tiny image. */
	protected unsafe void Loop0_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, 
							 int offsetX, int offsetY, int width, int height)
	{
		// Graphics state is read once per call; FillOpacity arrives as 0..255 and is moved into
		// the alpha byte further down.
		int fillOpacity = pPDFGraphics.FillOpacity;
		// The background soft mask is taken only when the image's own transparency is not SMask;
		// otherwise pSMaskData stays null and no mask byte is read below.
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		// Picks one write path for the whole call. Simple overwrites the destination pixel.
		ColorType colorType = ColorType.Simple;

		// Full is chosen when a dim value other than -1 or a background mask must be applied. Mid
		// is chosen when opacity, a non-Normal blend mode or any image transparency flag forces
		// compositing with the existing pixel. Simple is used otherwise.
		if (pDimValue != -1 || pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ( (fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) || (m_eTransparencyFlags != MaskType.None) )
			colorType = ColorType.Mid;

		// The shift must follow the path test, which compares against 255 before the shift.
		// Afterwards the opacity sits in bits 24-31, so 255 becomes 0xFF000000 (-16777216 as an
		// int), ready to be OR'd with the packed colour.
		fillOpacity <<= 24;

		// Footprint of one output pixel in source pixels, never below 1 either way.
		// SSUnitComponentCountInv is the reciprocal of its area: xScale 2.5 and yScale 2 give an
		// area of 5 and a factor of 0.2, which turns each weighted sum into an average.
		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		float SSUnitComponentCountInv = 1 / (pixelWidth * pixelHeight); //avoid repetitive divisions
		
		// Per output column, the first and last source column touched and the weights of those two
		// edge columns. They are the same for every output row, so they are computed once.
		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		// Weight per source index, sized one past the image so that a boundary index equal to the
		// width or height still fits. Every entry starts at 1, the weight of a column or row lying
		// fully inside a footprint.
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
 		float HXUnitIn, HXNextIn;
		int HXUnitInInt, HXEnd;
		float HYUnitOut, HYRemainingForImage, HYNextOut;
		int HYUnitOutInt, HYEnd, imageRow, height3;

		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap.
		HXUnitIn = offsetX * xScale;
		// Walks the source x position in steps of pixelWidth. With offsetX 0 and pixelWidth 2.5,
		// column 0 spans 0..2.5: HStart 0, HEnd 2, start weight 1, end weight 0.5. Column 1 spans
		// 2.5..5: HStart 2, HEnd 5, start weight 0.5, end weight 0. Its weights 0.5+1+1+0 add up
		// to 2.5.
		for (int i = 0;i<width;i++)
		{

			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			// The first column's weight is the part of it right of HXUnitIn, one minus the
			// fractional position.
			HXSixtyFourth[i] = 1 - HXUnitIn + HXUnitInInt;
			// A footprint reaching past the last source column is clamped to m_iWidth-1, and that
			// column gets full weight instead of a fraction. Since pixelWidth is at least 1, HEnd
			// only equals HStart through this clamp.
			if (HXEnd >= m_iWidth)
			{
				HEndXSixtyFourth[i] = 1;
				HXEnd = m_iWidth-1;
			}
			else
				HEndXSixtyFourth[i] = HXNextIn-HXEnd;
			HStart[i] = HXUnitInInt; HEnd[i] = HXEnd;
			HXUnitIn = HXNextIn;
		}

		// The vertical source position starts at offsetY itself, while the horizontal one was
		// offsetX times xScale. It advances by pixelHeight per output row.
		HYUnitOut = offsetY;

		//This is our outer loop, which increments by rows.
		for (int hy2 = 0; hy2 < height; hy2++)
		{
			// height3 is the output row in background coordinates. imageRow indexes the mask entry
			// at pBmpRect.X on that row, using the background width as the mask's pitch.
			height3 = pBmpRect.Y+hy2;
			imageRow = height3 * backgroundPitch + pBmpRect.X;
			// Destination row pointer read as 32-bit pixels; stride is in bytes, hence the byte*
			// arithmetic before the cast.
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + (hy2*stride));

			HYRemainingForImage = HYUnitOut + pixelHeight;
			HYUnitOutInt = (int) HYUnitOut;
			HYNextOut = HYRemainingForImage;
			HYEnd = (int) HYNextOut;
            // This row's top and bottom edge weights are written into the shared YSixtyFourth
            // table, and the rows between keep their 1. A bottom row past the image is clamped to
            // m_iHeight-1 and its weight is not rewritten.
            YSixtyFourth[HYUnitOutInt] = 1 - HYUnitOut + HYUnitOutInt;
            if (HYEnd >= m_iHeight)
                HYEnd = m_iHeight - 1;
            else
                YSixtyFourth[HYEnd] = HYNextOut - HYEnd;
            HYUnitOut = HYNextOut;

			// Byte offset of the footprint's first source row; the inner loop adds m_iStride per
			// row.
			int InputByteStart = HYUnitOutInt * m_iStride; 
			//End calculations done outside loop --------------------

			for (int wx2=0;wx2<width;wx2++)
			{
				int HXUnitInInt2 = HStart[wx2];
				int HXEnd2 = HEnd[wx2];

				// Neighbouring footprints share a boundary index, since one column's HEnd is the
				// next one's HStart. So both edge weights are rewritten right before this column
				// is summed. The end weight is written second, so when the clamp makes the two
				// indices equal, its weight 1 wins.
				XSixtyFourth[HXUnitInInt2] = HXSixtyFourth[wx2];
				XSixtyFourth[HXEnd2] = HEndXSixtyFourth[wx2];

				int InputByte = InputByteStart;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponentBlue = 0, SampleComponentRed = 0, SampleComponentGreen = 0;
				// Weighted sum over the covered source rectangle: each source pixel adds its bytes
				// times the product of its column and row weights.
				for (int y=HYUnitOutInt; y<=HYEnd; y++)
				{
					for (int x=HXUnitInInt2;x<= HXEnd2; x++)
					{
                        var xComp = XSixtyFourth[x] * YSixtyFourth[y];
						int pixel = InputByte +(x * 3);
						// Byte 0 of the source pixel goes to SampleComponentBlue, byte 1 to Red
						// and byte 2 to Green. The packing puts them at bits 0-7, 8-15 and 16-23,
						// so the source byte order is kept in the output int.
						SampleComponentBlue+=m_oData[pixel]*xComp;
						SampleComponentRed  +=m_oData[pixel+1]*xComp;
						SampleComponentGreen+=m_oData[pixel+2]*xComp;
					}
					InputByte += m_iStride; 
				}
				//End calculations for sample of all input the output covers ---------------

				switch (colorType)
				{
					// The averages are truncated to int and packed as ((byte2<<8)|byte1)<<8|byte0
					// under the shifted opacity, replacing the destination pixel.
					case ColorType.Simple:
						pScanLine2[wx2] = fillOpacity /* the alpha value */
							| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
							| ((int) (SampleComponentBlue * SSUnitComponentCountInv));
						break;
					// Same packed colour, composed with the existing destination pixel by
					// ProcessColor using the blend mode.
					case ColorType.Mid:
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], (fillOpacity /* the alpha value */
							| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
							| ((int) (SampleComponentBlue * SSUnitComponentCountInv))), blendMode);
						break;
					case ColorType.Full:
						// The mask byte for this output pixel, or 255 when only a dim value chose
						// this path.
						byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx2] : (byte)255;
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], pSMData, (fillOpacity /* the alpha value */
							| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
							| ((int) (SampleComponentBlue * SSUnitComponentCountInv))), blendMode, pDimValue);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Same area averaging as Loop0_24Bit_HBC for four-byte source pixels, filling output rows
	/// top-down. The fourth byte is averaged as the pixel's alpha and merged with the fill opacity
	/// before the write. Here the opacity is not pre-shifted, and the image transparency flag does
	/// not by itself select the Mid path.
	/// </summary>
	protected unsafe void Loop0_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, 
						  int offsetX, int offsetY, int width, int height)
	{
		int fillOpacity = pPDFGraphics.FillOpacity;
		// As in the 24-bit loop, the background mask is ignored when the image carries SMask
		// transparency.
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		ColorType colorType = ColorType.Simple;

		if (pDimValue != -1 || pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ( (fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) )
			colorType = ColorType.Mid;

		// Footprint and averaging factor, as in the 24-bit loop.
		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		float SSUnitComponentCountInv = 1 / (pixelWidth * pixelHeight); //avoid repetitive divisions

		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
 		float HXUnitIn, HXNextIn;
		int HXUnitInInt, HXEnd;
		float HYUnitOut, HYRemainingForImage, HYNextOut;
		int HYUnitOutInt, HYEnd, imageRow, height3;

		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap.
		HXUnitIn = offsetX * xScale;
		for (int i = 0;i<width;i++)
		{
			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			HXSixtyFourth[i] = 1 - HXUnitIn + HXUnitInInt;
			if (HXEnd >= m_iWidth)
			{
				HEndXSixtyFourth[i] = 1;
				HXEnd = m_iWidth-1;
			}
			else
				HEndXSixtyFourth[i] = HXNextIn-HXEnd;
			HStart[i] = HXUnitInInt; HEnd[i] = HXEnd;
			HXUnitIn = HXNextIn;
		}

		// The vertical source position again starts at the unscaled offsetY.
		HYUnitOut = offsetY;

		//This is our outer loop, which increments by rows.
		for (int hy2 = 0; hy2 < height; hy2++)
		{
			height3 = pBmpRect.Y+hy2;
			imageRow = height3 * backgroundPitch + pBmpRect.X;
			// pScanLine2 points at output row hy2 of the locked bitmap.
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + (hy2*stride));

			HYRemainingForImage = HYUnitOut + pixelHeight;
			HYUnitOutInt = (int) HYUnitOut;
			HYNextOut = HYRemainingForImage;
			HYEnd = (int) HYNextOut;
            YSixtyFourth[HYUnitOutInt] = 1 - HYUnitOut + HYUnitOutInt;
            if (HYEnd >= m_iHeight)
                HYEnd = m_iHeight - 1;
            else
                YSixtyFourth[HYEnd] = HYNextOut - HYEnd;
            HYUnitOut = HYNextOut;

			// Byte offset of the footprint's first source row.
			int InputByteStart = HYUnitOutInt * m_iStride; 
			//End calculations done outside loop --------------------

			for (int wx2=0;wx2<width;wx2++)
			{
				int HXUnitInInt2 = HStart[wx2];
				int HXEnd2 = HEnd[wx2];

				// The edge weights are rewritten for each column because neighbouring columns
				// share boundary indices.
				XSixtyFourth[HXUnitInInt2] = HXSixtyFourth[wx2];
				XSixtyFourth[HXEnd2] = HEndXSixtyFourth[wx2];

				int InputByte = InputByteStart;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponentBlue = 0, SampleComponentRed = 0, SampleComponentGreen = 0, SampleComponentAlpha = 0;
				for (int y=HYUnitOutInt; y<=HYEnd; y++)
				{
					for (int x=HXUnitInInt2;x<= HXEnd2; x++)
					{
                        var xComp = XSixtyFourth[x] * YSixtyFourth[y]; //note that XSixtyFourth and YSixtyFourth will have been set by this point.
                        int pixel = InputByte +(x << 2); //Since we're multiplying length by four for this parameter, we're shifting to the left by 2 (eqv to *4).
						SampleComponentBlue +=m_oData[pixel]*xComp;
						SampleComponentRed  +=m_oData[pixel+1]*xComp;
						SampleComponentGreen+=m_oData[pixel+2]*xComp;
						// The fourth byte of each source pixel, averaged like the colour channels
						// and used as alpha below.
						SampleComponentAlpha+=m_oData[pixel+3]*xComp;
					}
					InputByte += m_iStride; 
				}
				//End calculations for sample of all input the output covers ---------------

				if (fillOpacity != 0 )
				{
					// alphaValue holds the final alpha in bits 8-15, so the two shifts by 8 in the
					// packing carry it to bits 24-31. With fill opacity 0 this whole block is
					// skipped, and every destination pixel is left unchanged.
					int alphaValue;
					// At full opacity it is just the rounded average alpha. A rounded alpha of 0
					// is not skipped here and still reaches the write.
					if (fillOpacity == 255)
						alphaValue = (byte)(SampleComponentAlpha * SSUnitComponentCountInv + 0.5f) << 8;
					else
					{
						// Rounded average alpha; a fully transparent result skips the pixel with
						// continue, leaving the destination untouched.
						int r = (byte)(SampleComponentAlpha * SSUnitComponentCountInv + 0.5f);
						if (r == 0) continue;

						// At r 255 the fill opacity is used directly. Otherwise masking
						// r*fillOpacity with 0xFF00 keeps the product's high byte, about
						// r*fillOpacity/256. For example, r 128 and opacity 200 give 25600 =
						// 0x6400, so alpha is 100.
						if (r == 255) 
							alphaValue = fillOpacity << 8;
						else
							alphaValue = ( r * fillOpacity ) & 65280;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// alphaValue 65280 means alpha 255, so the pixel is opaque and written
							// directly with 0xFF000000 (-16777216). Any lower alpha goes through
							// ProcessColor.
							if (alphaValue == 65280)
							pScanLine2[wx2] = -16777216 
								| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
								| ((int) (SampleComponentBlue * SSUnitComponentCountInv));
							else
								pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], ((alphaValue 
									| ((int) (SampleComponentGreen * SSUnitComponentCountInv))) << 8 | ((int) (SampleComponentRed * SSUnitComponentCountInv)) )
									<< 8
									| ((int) (SampleComponentBlue * SSUnitComponentCountInv)), blendMode);	
							break;
						case ColorType.Mid:
							// The packing is (alphaValue | byte2) << 8 | byte1, then << 8 | byte0.
							// Alpha ends in bits 24-31, byte2 in 16-23, byte1 in 8-15 and byte0 in
							// 0-7.
							pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], ((alphaValue 
								| ((int) (SampleComponentGreen * SSUnitComponentCountInv))) << 8 | ((int) (SampleComponentRed * SSUnitComponentCountInv)) )
								<< 8
								| ((int) (SampleComponentBlue * SSUnitComponentCountInv)), blendMode);	
							break;
						case ColorType.Full:
							// The mask byte at this output position, or 255 when only the dim
							// value chose this path.
							byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx2] : (byte)255;
							pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], pSMData, ((alphaValue 
								| ((int) (SampleComponentGreen * SSUnitComponentCountInv))) << 8 | ((int) (SampleComponentRed * SSUnitComponentCountInv)) )
								<< 8
								| ((int) (SampleComponentBlue * SSUnitComponentCountInv)), blendMode, pDimValue);	
							break;
					} 
				}
			}
		}
	}

	/// <summary>
	/// Area-averages a 1-bit-per-pixel source, filling output rows from the bottom up so that the
	/// first source rows land on the last output row. The covered area of set bits, scaled to 100
	/// for a fully covered footprint, indexes m_oAlaisPalette, and that entry is the colour written
	/// or composed.
	/// </summary>
	protected unsafe void Loop0Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,  BitmapData bmpData, int stride, int pDimValue, 
						  float xScale, float yScale, int offsetX, int offsetY, int width, int height)
	{
		// Here the opacity is read only to choose the write path.
		byte fillOpacity = pPDFGraphics.FillOpacity;
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		ColorType colorType = ColorType.Simple;

		// Only a background mask selects Full in this method.
		if (pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ( (fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) || (m_eTransparencyFlags != MaskType.None) )
			colorType = ColorType.Mid;

		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		// The scale is 100 rather than 1: a footprint fully covered by set bits gives index 100
		// and a half-covered one gives 50, so the sum becomes a percentage index into
		// m_oAlaisPalette.
		float SSUnitComponentCountInv = 100 / (pixelWidth * pixelHeight); //avoid repetitive divisions
		
		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
		
		float HXUnitIn, HXNextIn;
		int HXUnitInInt,  HXEnd;
		float HYUnitOut, HYRemainingForImage, HYNextOut;
		int HYUnitOutInt,  HYEnd, imageRow, height3;

		// Reset to 1 once per call; later writes touch only edge indices.
		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap.
		HXUnitIn = offsetX * xScale;
		// Column ranges and edge weights, computed exactly as in the unflipped loops.
		for (int i = 0;i<width;i++)
		{
			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			HXSixtyFourth[i] = 1-HXUnitIn+HXUnitInInt;
			if (HXEnd >= m_iWidth)
			{
				HEndXSixtyFourth[i] = 1;
				HXEnd = m_iWidth-1;
			}
			else
				HEndXSixtyFourth[i] = HXNextIn-HXEnd;
			HStart[i] = HXUnitInInt; 
			HEnd[i] = HXEnd;
			HXUnitIn = HXNextIn;
		}

		HYUnitOut = offsetY;

		//This is our outer loop, which increments by rows.
		for (int hy2 = height-1; hy2>=0; hy2--)
		{
			// Output rows are counted downward while HYUnitOut still advances through the source
			// from the top, which flips the image vertically. imageRow and pScanLine2 follow hy2,
			// so the mask is read at the output position.
			height3 = pBmpRect.Y+hy2;
			imageRow = height3 * backgroundPitch + pBmpRect.X;
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + (hy2*stride));
			
			HYRemainingForImage = HYUnitOut + pixelHeight;
			HYUnitOutInt = (int) HYUnitOut;
			HYNextOut = HYRemainingForImage;
			HYEnd = (int) HYNextOut;
            YSixtyFourth[HYUnitOutInt] = 1 - HYUnitOut + HYUnitOutInt;
            if (HYEnd >= m_iHeight)
                HYEnd = m_iHeight - 1;
            else
                YSixtyFourth[HYEnd] = HYNextOut - HYEnd;
            HYUnitOut = HYNextOut;

			// Byte offset of the footprint's first source row.
			int HYUnitOutIntStride = HYUnitOutInt * m_iStride; 
			//End calculations done outside loop --------------------

			for (int wx2=0;wx2<width;wx2++)
			{
				int HXUnitInInt2 = HStart[wx2];
				int HXEnd2 = HEnd[wx2];

				// The edge weights are rewritten per column because neighbouring columns share
				// boundary indices.
				XSixtyFourth[HXUnitInInt2] = HXSixtyFourth[wx2];
				XSixtyFourth[HXEnd2] = HEndXSixtyFourth[wx2];

				int InputByte = HYUnitOutIntStride;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponent = 0;
				for (int y=HYUnitOutInt; y<=HYEnd; y++)
				{
					for (int x=HXUnitInInt2;x<= HXEnd2; x++)
					{
                        var xComp = XSixtyFourth[x] * YSixtyFourth[y];

						// Eight pixels are packed per source byte. x>>3 picks the byte, and 1 <<
						// (~x & 7), which is 1 << (7 - x % 8), picks the bit, leftmost pixel in
						// the most significant bit. For example, x 10 reads byte 1 with mask 0x20.
						int pixel = InputByte +(x >> 3);
						int pixel7 = 1 << (~x & 7);
						// Only set bits add their weight, so SampleComponent is the covered area
						// of set pixels.
						if (((int) m_oData[pixel] & pixel7) > 0) SampleComponent+=xComp;
					}
					InputByte += m_iStride; 
				}
				//End calculations for sample of all input the output covers ---------------

				switch (colorType)
				{
					case ColorType.Simple:
						// The truncated index is 0 when no set bit is covered; the palette colour
						// replaces the destination pixel as is.
						pScanLine2[wx2] = m_oAlaisPalette[(int) (SampleComponent * SSUnitComponentCountInv)];
						break;
					case ColorType.Mid:
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], m_oAlaisPalette[(int) (SampleComponent * SSUnitComponentCountInv)],
							blendMode);
						break;
					case ColorType.Full:
						// The Full call passes -1 as the dim value.
						byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx2] : (byte)255;
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], pSMData, m_oAlaisPalette[(int) (SampleComponent * SSUnitComponentCountInv)],
							blendMode, -1);
						break;
				}
			}
		}
	}


	/// <summary>
	/// Area-averages an 8-bit indexed source bottom-up, like Loop0Flip_1Bit_HBC. Each source byte
	/// is looked up in a palette built by BuildTempPalette from the fill opacity and dim value, and
	/// the looked-up colours are averaged rather than the indices. The palette is split per channel
	/// before the row loop.
	/// </summary>
	protected unsafe void Loop0Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,  BitmapData bmpData, int stride, int pDimValue, 
						  float xScale, float yScale, int offsetX, int offsetY, int width, int height)
	{
		byte fillOpacity = pPDFGraphics.FillOpacity;
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		ColorType colorType = ColorType.Simple;

		// Only a background mask selects Full here.
		if (pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ( (fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) || (m_eTransparencyFlags != MaskType.None) )
			colorType = ColorType.Mid;

		// Footprint and averaging factor, as in the other loops.
		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		float SSUnitComponentCountInv = 1 / (pixelWidth * pixelHeight); //avoid repetitive divisions
		
		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
		
		float HXUnitIn, HXNextIn;
		int HXUnitInInt, HXEnd;
		float HYUnitOut, HYRemainingForImage, HYNextOut;
		int HYUnitOutInt, HYEnd, imageRow, height3;

		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap.
		HXUnitIn = offsetX * xScale;
		for (int i = 0;i<width;i++)
		{
			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			HXSixtyFourth[i] = 1 - HXUnitIn + HXUnitInInt;
			if (HXEnd >= m_iWidth)
			{
				HEndXSixtyFourth[i] = 1;
				HXEnd = m_iWidth-1;
			}
			else
				HEndXSixtyFourth[i] = HXNextIn-HXEnd;
			HStart[i] = HXUnitInInt; 
			HEnd[i] = HXEnd;
			HXUnitIn = HXNextIn;
		}

		HYUnitOut = offsetY;

		// The split arrays below have 256 entries and are filled only up to this palette's length;
		// any entries past it stay 0.
		var initTempPalette = BuildTempPalette(fillOpacity, pDimValue);
		// Each colour channel is kept at its bit position inside the int, which lets one weighted
		// sum per channel be masked straight back into place without shifting.
		int[] tempPaletteRed = new int[256], tempPaletteGreen = new int[256], tempPaletteBlue = new int[256], tempPaletteSMData = new int[256];
		for (int i = 0;i<initTempPalette.Length;i++)
		{
			int full = initTempPalette[i];
			// Each channel keeps its bit position. For example, 0xFF336699 splits into 0x99,
			// 0x6600 and 0x330000, with 0xFF for alpha.
			tempPaletteRed[i]   = full & 255;
			tempPaletteGreen[i] = full & 65280;
			tempPaletteBlue[i]  = full & 16711680;
			// Alpha is kept as 0..255 and shifted back into the top byte.
			tempPaletteSMData[i]= (int)((uint)full >> 24);
		}

		//This is our outer loop, which increments by rows.
		for (int hy2 = height-1; hy2>=0; hy2--)
		{
			// Bottom-up row order, as in Loop0Flip_1Bit_HBC.
			height3 = pBmpRect.Y+hy2;
			imageRow = height3 * backgroundPitch + pBmpRect.X;
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + (hy2*stride));
			
			HYRemainingForImage = HYUnitOut + pixelHeight;
			HYUnitOutInt = (int) HYUnitOut;
			HYNextOut = HYRemainingForImage;
			HYEnd = (int) HYNextOut;
            YSixtyFourth[HYUnitOutInt] = 1 - HYUnitOut + HYUnitOutInt;
            if (HYEnd >= m_iHeight)
                HYEnd = m_iHeight - 1;
            else
                YSixtyFourth[HYEnd] = HYNextOut - HYEnd;
            HYUnitOut = HYNextOut;

			// Byte offset of the footprint's first source row; one byte per pixel, so x is added
			// directly below.
			int InputByteStart = HYUnitOutInt * m_iStride; 
			//End calculations done outside loop --------------------

			for (int wx2=0;wx2<width;wx2++)
			{
				int HXUnitInInt2 = HStart[wx2];
				int HXEnd2 = HEnd[wx2];

				// The edge weights are rewritten per column because neighbouring columns share
				// boundary indices.
				XSixtyFourth[HXUnitInInt2] = HXSixtyFourth[wx2];
				XSixtyFourth[HXEnd2] = HEndXSixtyFourth[wx2];

				int InputByte = InputByteStart;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponentBlue = 0, SampleComponentRed = 0, SampleComponentGreen = 0, SampleComponentAlpha = 0;
				for (int y=HYUnitOutInt; y<=HYEnd; y++)
				{
					for (int x=HXUnitInInt2;x<= HXEnd2; x++)
					{
                        var xComp = XSixtyFourth[x] * YSixtyFourth[y];
                        byte componentByte = m_oData[InputByte + x];
						// SampleComponentBlue sums the low-byte channel, Red the bits 8-15 channel
						// and Green the bits 16-23 channel.
						SampleComponentBlue +=tempPaletteRed[(int) componentByte]*xComp;
						SampleComponentRed  +=tempPaletteGreen[(int) componentByte]*xComp;
						SampleComponentGreen+=tempPaletteBlue[(int) componentByte]*xComp;
						// Alpha is summed only when a path that reads it will run; the Simple
						// write forces alpha 255.
						if (colorType != ColorType.Simple)
							SampleComponentAlpha+=tempPaletteSMData[(int) componentByte]*xComp;
					}
					InputByte += m_iStride; 
				}
				//End calculations for sample of all input the output covers ---------------
				switch (colorType)
				{
					case ColorType.Simple:
						// & binds tighter than | in C#, so this is the OR of four masked terms. A
						// fractional average spills only into lower bits, which the mask removes:
						// 0x123456 masked with 0xFF0000 leaves 0x120000.
						pScanLine2[wx2] =  -16777216 | (int) (SampleComponentGreen * SSUnitComponentCountInv) & 16711680 
							| (int) (SampleComponentRed * SSUnitComponentCountInv) & 65280 | (int) (SampleComponentBlue * SSUnitComponentCountInv) & 255;
						break;
					case ColorType.Mid:
						// The averaged alpha is shifted back into the top byte.
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], (int) (SampleComponentAlpha * SSUnitComponentCountInv) << 24
							| (int) (SampleComponentGreen * SSUnitComponentCountInv) & 16711680 
							| (int) (SampleComponentRed * SSUnitComponentCountInv) & 65280 | (int) (SampleComponentBlue * SSUnitComponentCountInv) & 255,
							blendMode);
						break;
					case ColorType.Full:
						// The mask byte, or 255 when no mask is present; dim is passed as -1 to
						// this call.
						byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx2] : (byte)255;
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], pSMData, (int) (SampleComponentAlpha * SSUnitComponentCountInv) << 24
												| (int) (SampleComponentGreen * SSUnitComponentCountInv) & 16711680 
												| (int) (SampleComponentRed * SSUnitComponentCountInv) & 65280 | (int) (SampleComponentBlue * SSUnitComponentCountInv) & 255,
												blendMode, -1);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Same as Loop0_24Bit_HBC except that output rows are filled from the bottom up, which flips
	/// the image vertically.
	/// </summary>
	protected unsafe void Loop0Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,  BitmapData bmpData, int stride, int pDimValue, 
													  float xScale, float yScale, int offsetX, int offsetY, int width, int height)
	{
		int fillOpacity = pPDFGraphics.FillOpacity;
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		ColorType colorType = ColorType.Simple;

		if (pDimValue != -1 || pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ( (fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) || (m_eTransparencyFlags != MaskType.None) )
			colorType = ColorType.Mid;

		// Shifted after the path test, which compares the unshifted value with 255.
		fillOpacity <<= 24;

		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		float SSUnitComponentCountInv = 1 / (pixelWidth * pixelHeight); //avoid repetitive divisions
		
		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
 		float HXUnitIn, HXNextIn;
		int HXUnitInInt, HXEnd;
		float HYUnitOut, HYRemainingForImage, HYNextOut;
		int HYUnitOutInt, HYEnd, imageRow, height3;

		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap.
		HXUnitIn = offsetX * xScale;
		// Column ranges and edge weights, computed as in Loop0_24Bit_HBC.
		for (int i = 0;i<width;i++)
		{
			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			HXSixtyFourth[i] = 1 - HXUnitIn + HXUnitInInt;
			if (HXEnd >= m_iWidth)
			{
				HEndXSixtyFourth[i] = 1;
				HXEnd = m_iWidth-1;
			}
			else
				HEndXSixtyFourth[i] = HXNextIn-HXEnd;
			HStart[i] = HXUnitInInt; HEnd[i] = HXEnd;
			HXUnitIn = HXNextIn;
		}

		HYUnitOut = offsetY;

		//This is our outer loop, which increments by rows.
		for (int hy2 = height-1; hy2>=0; hy2--)
		{
			height3 = pBmpRect.Y+hy2;
			imageRow = height3 * backgroundPitch + pBmpRect.X;
			// Output row hy2 counts down while the source rows advance from offsetY.
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + (hy2*stride));

			HYRemainingForImage = HYUnitOut + pixelHeight;
			HYUnitOutInt = (int) HYUnitOut; 
			HYNextOut = HYRemainingForImage;
			HYEnd = (int) HYNextOut;
			YSixtyFourth[HYUnitOutInt] = 1 - HYUnitOut + HYUnitOutInt;
			if (HYEnd >= m_iHeight) 
				HYEnd = m_iHeight-1;
			else 
				YSixtyFourth[HYEnd] = HYNextOut-HYEnd;
			HYUnitOut = HYNextOut;

			int InputByteStart = HYUnitOutInt * m_iStride; 
			//End calculations done outside loop --------------------

			for (int wx2=0;wx2<width;wx2++)
			{
				int HXUnitInInt2 = HStart[wx2];
				int HXEnd2 = HEnd[wx2];

				// Boundary indices are shared between neighbouring columns, hence the rewrite
				// before each sum.
				XSixtyFourth[HXUnitInInt2] = HXSixtyFourth[wx2];
				XSixtyFourth[HXEnd2] = HEndXSixtyFourth[wx2];

				int InputByte = InputByteStart;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponentBlue = 0, SampleComponentRed = 0, SampleComponentGreen = 0;
				for (int y=HYUnitOutInt; y<=HYEnd; y++)
				{
					for (int x=HXUnitInInt2;x<= HXEnd2; x++)
					{
                        var xComp = XSixtyFourth[x] * YSixtyFourth[y];

						// (x << 1) + x is x * 3, the three bytes per source pixel.
						var pixel = InputByte +(x << 1) + x;
						SampleComponentBlue  +=m_oData[pixel]*xComp;
						SampleComponentRed   +=m_oData[pixel+1]*xComp;
						SampleComponentGreen +=m_oData[pixel+2]*xComp;
					}
					InputByte += m_iStride; 
				}
				//End calculations for sample of all input the output covers ---------------

				switch (colorType)
				{
					case ColorType.Simple:
						// Packs byte2, byte1 and byte0 into bits 16-23, 8-15 and 0-7 under the
						// shifted opacity.
						pScanLine2[wx2] = fillOpacity /* the alpha value */
						| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
						| ((int) (SampleComponentBlue * SSUnitComponentCountInv));
						break;
					case ColorType.Mid:
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], (fillOpacity /* the alpha value */
							| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
							| ((int) (SampleComponentBlue * SSUnitComponentCountInv))), blendMode);
						break;
					case ColorType.Full:
						// The mask byte, or 255 when only a dim value chose this path.
						byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx2] : (byte)255;
						pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], pSMData, (fillOpacity /* the alpha value */
							| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
							| ((int) (SampleComponentBlue * SSUnitComponentCountInv))), blendMode, pDimValue);
						break;
				}
			}
		}
	}

		/// <summary>
		/// Same per-pixel alpha handling as Loop0_32Bit_HBC, with output rows filled from the
		/// bottom up.
		/// </summary>
		protected unsafe void Loop0Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,  BitmapData bmpData, int stride, int pDimValue, 
								   float xScale, float yScale, int offsetX, int offsetY, int width, int height)
	{
		int fillOpacity = pPDFGraphics.FillOpacity;
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		ColorType colorType = ColorType.Simple;

		// As in the unflipped 32-bit loop, the image transparency flag is not part of the path
		// test.
		if (pDimValue != -1 || pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ( (fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) )
			colorType = ColorType.Mid;

		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		float SSUnitComponentCountInv = 1 / (pixelWidth * pixelHeight); //avoid repetitive divisions
		
		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
 		float HXUnitIn, HXNextIn;
		int HXUnitInInt, HXEnd;
		float HYUnitOut, HYRemainingForImage, HYNextOut;
		int HYUnitOutInt, HYEnd, imageRow, height3;

		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap.
		HXUnitIn = offsetX * xScale;
		for (int i = 0;i<width;i++)
		{
			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			HXSixtyFourth[i] = 1 - HXUnitIn + HXUnitInInt;
			if (HXEnd >= m_iWidth)
			{
				HEndXSixtyFourth[i] = 1;
				HXEnd = m_iWidth-1;
			}
			else
				HEndXSixtyFourth[i] = HXNextIn-HXEnd;
			HStart[i] = HXUnitInInt; HEnd[i] = HXEnd;
			HXUnitIn = HXNextIn;
		}

		HYUnitOut = offsetY;

		//This is our outer loop, which increments by rows.
		for (int hy2 = height-1; hy2>=0; hy2--)
		{
			// imageRow follows the counted-down output row, so the mask matches the written pixel.
			height3 = pBmpRect.Y+hy2;
			imageRow = height3 * backgroundPitch + pBmpRect.X;
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + (hy2*stride));

			HYRemainingForImage = HYUnitOut + pixelHeight;
			HYUnitOutInt = (int) HYUnitOut;
			HYNextOut = HYRemainingForImage;
			HYEnd = (int) HYNextOut;
            YSixtyFourth[HYUnitOutInt] = 1 - HYUnitOut + HYUnitOutInt;
            if (HYEnd >= m_iHeight)
                HYEnd = m_iHeight - 1;
            else
                YSixtyFourth[HYEnd] = HYNextOut - HYEnd;
            HYUnitOut = HYNextOut;

			int InputByteStart = HYUnitOutInt * m_iStride; 
			//End calculations done outside loop --------------------

			for (int wx2=0;wx2<width;wx2++)
			{
				int HXUnitInInt2 = HStart[wx2];
				int HXEnd2 = HEnd[wx2];

				XSixtyFourth[HXUnitInInt2] = HXSixtyFourth[wx2];
				XSixtyFourth[HXEnd2] = HEndXSixtyFourth[wx2];

				int InputByte = InputByteStart;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponentBlue = 0, SampleComponentRed = 0, SampleComponentGreen = 0, SampleComponentAlpha = 0;
				for (int y=HYUnitOutInt; y<=HYEnd; y++)
				{
					for (int x=HXUnitInInt2;x<= HXEnd2; x++)
					{
                        var xComp = XSixtyFourth[x] * YSixtyFourth[y];
                        // Four bytes per source pixel, so x is shifted left by 2.
                        int pixel = InputByte +(x << 2);
						SampleComponentBlue +=m_oData[pixel]*xComp;
						SampleComponentRed  +=m_oData[pixel+1]*xComp;
						SampleComponentGreen+=m_oData[pixel+2]*xComp;
						SampleComponentAlpha+=m_oData[pixel+3]*xComp;
					}
					InputByte += m_iStride; 
				}
				//End calculations for sample of all input the output covers ---------------

				if (fillOpacity != 0 )
				{
					// With fill opacity 0 nothing in the rectangle is written.
					int alphaValue;
					if (fillOpacity == 255)
						alphaValue = (byte)(SampleComponentAlpha * SSUnitComponentCountInv + 0.5f) << 8;
					else
					{
						// A rounded alpha of 0 skips the pixel only when opacity is below 255.
						int r = (byte)(SampleComponentAlpha * SSUnitComponentCountInv + 0.5f);
						if (r == 0) continue;
						// Opacity is used alone at r 255; otherwise the high byte of r*fillOpacity
						// lands in bits 8-15.
						if (r == 255) 
							alphaValue = fillOpacity << 8;
						else
							alphaValue = ( r * fillOpacity ) & 65280;
					}

					switch (colorType)
					{
						case ColorType.Simple:
							// 65280 means alpha 255, which is written as opaque without composing.
							if (alphaValue == 65280)
							pScanLine2[wx2] = -16777216 
								| ( (((int) (SampleComponentGreen * SSUnitComponentCountInv)) << 8) | ((int) (SampleComponentRed * SSUnitComponentCountInv)) ) << 8
								| ((int) (SampleComponentBlue * SSUnitComponentCountInv));
							else
								pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], ((alphaValue 
                                    | ((int) (SampleComponentGreen * SSUnitComponentCountInv))) << 8 | ((int) (SampleComponentRed * SSUnitComponentCountInv)) )
									<< 8
									| ((int) (SampleComponentBlue * SSUnitComponentCountInv)), blendMode);	
							break;
						case ColorType.Mid:
							pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], ((alphaValue 
                                    | ((int) (SampleComponentGreen * SSUnitComponentCountInv))) << 8 | ((int) (SampleComponentRed * SSUnitComponentCountInv)) )
								<< 8
								| ((int) (SampleComponentBlue * SSUnitComponentCountInv)), blendMode);	
							break;
						case ColorType.Full:
							// The mask byte, or 255 when only the dim value chose Full.
							byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx2] : (byte)255;
							pScanLine2[wx2] = APDFGraphics.ProcessColor(pScanLine2[wx2], pSMData, ((alphaValue 
								| ((int) (SampleComponentGreen * SSUnitComponentCountInv))) << 8 | ((int) (SampleComponentRed * SSUnitComponentCountInv)) )
								<< 8
								| ((int) (SampleComponentBlue * SSUnitComponentCountInv)), blendMode, pDimValue);	
							break;
					} 
				}
			}
		}
	}

	/// <summary>
	/// Rotated variant for 1-bit sources. Output columns take successive source rows and output
	/// rows take successive source columns, so the image is drawn turned by 90 degrees. Column
	/// parameters are stored in reverse, so the first source rows land in the last output column.
	/// Coverage of set bits becomes a 0..100 index into m_oAlaisPalette, as in Loop0Flip_1Bit_HBC.
	/// </summary>
	protected unsafe void Loop90_1Bit_HBC(
		APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
		float xScale, float yScale, int offsetX, int offsetY, int width, int height)
	{
		byte fillOpacity = pPDFGraphics.FillOpacity;
		byte[] pSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
		GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

		int backgroundPitch = pPDFGraphics.BackgroundRectangle.Width;

		ColorType colorType = ColorType.Simple;

		// Only a background mask selects Full here.
		if (pSMaskData != null) // check the least likely condition first.
			colorType = ColorType.Full;
		else if ((fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal) ||  (m_eTransparencyFlags != MaskType.None) )
			colorType = ColorType.Mid;

		float pixelHeight = yScale >= 1 ? yScale : 1, pixelWidth = xScale >= 1 ? xScale : 1;
		// The factor 100 turns the covered area into a percentage palette index.
		float SSUnitComponentCountInv = 100 / (pixelWidth * pixelHeight); //avoid repetitive divisions
		
		int[] HStart = new int[width]; 
		int[] HEnd = new int[width];
		// In this method HStart, HEnd and the HX weight arrays hold source row ranges and row edge
		// weights, one entry per output column.
		float[] HXSixtyFourth = new float[width];
		float[] HEndXSixtyFourth = new float[width];
		float[] YSixtyFourth = new float[m_iHeight+1];
		float[] XSixtyFourth = new float[m_iWidth+1];
		int iin, reverseIndex, imageRow;
 		float HXUnitIn, HXNextIn;
		int HXUnitInInt, HXEnd;
		float HYUnitOut, HYNextOut;
		int HYUnitOutInt, HYEnd;

		for (int k=m_iHeight;k>=0; k--) YSixtyFourth[k] = 1;
		for (int k=m_iWidth;k>=0; k--) XSixtyFourth[k] = 1;

		//Compute the parameters of the image in relation to the output bitmap. The column parameters are stored in reverse order.
		HYUnitOut = -offsetY * yScale;
		// Source rows start at -offsetY*yScale. reverseIndex counts down from width, so for width
		// 3 the source steps 0, 1 and 2 fill entries 2, 1 and 0.
		reverseIndex = width;
		for (int i = 0;i<width;i++)
		{
			HYNextOut = HYUnitOut+pixelHeight;
			HYUnitOutInt = (int) HYUnitOut;
			HYEnd = (int) HYNextOut;
			reverseIndex--;
			HXSixtyFourth[reverseIndex] = 1 - HYUnitOut + HYUnitOutInt;
            if (HYEnd >= m_iHeight)
            {
                HEndXSixtyFourth[reverseIndex] = 1;
                HYEnd = m_iHeight - 1;
            }
            else
                HEndXSixtyFourth[reverseIndex] = HYNextOut - HYEnd;
            HStart[reverseIndex] = HYUnitOutInt; HEnd[reverseIndex] = HYEnd;
			HYUnitOut = HYNextOut;
		}

		// Source columns start at the unscaled offsetX and advance by pixelWidth per output row.
		HXUnitIn = offsetX;

		//This is our outer loop, which increments by rows of the output bitmap.
		for (int width4 = 0; width4<height; width4++)
		{
			// Mask index of the first pixel of this output row, with the background width as
			// pitch.
			imageRow = (pBmpRect.Y + width4) * backgroundPitch + pBmpRect.X;
			int* pScanLine2 = (int*) (((byte*) bmpData.Scan0) + width4 * stride);
			HXNextIn = HXUnitIn+pixelWidth;
			HXUnitInInt = (int) HXUnitIn;
			HXEnd = (int) HXNextIn;
			// This output row's source column edge weights go into XSixtyFourth and are shared by
			// every column of the row. A clamped end column keeps its previous weight.
			XSixtyFourth[HXUnitInInt] = 1 - HXUnitIn + HXUnitInInt;
			if (HXEnd >= m_iWidth) 
				HXEnd = m_iWidth-1;
			else
				XSixtyFourth[HXEnd] = HXNextIn-HXEnd;
			HXUnitIn = HXNextIn;
			//End calculations done outside loop --------------------

			for (int wx=0;wx<width;wx++)
			{
				int HYUnitOutInt2 = HStart[wx];
				int HYEnd2 = HEnd[wx];
				// The row edge weights are rewritten per output column because neighbouring
				// columns share a boundary source row.
				YSixtyFourth[HYUnitOutInt2] = HXSixtyFourth[wx];
				YSixtyFourth[HYEnd2] = HEndXSixtyFourth[wx];
				// Byte offset of the first source row of this column's footprint.
				int iInputByte = HYUnitOutInt2 * m_iStride;

				//Begin calculations for sample of all input the output covers ---------------
				float SampleComponent = 0; 
				for (int y=HYUnitOutInt2; y<=HYEnd2; y++) //rows
				{
					for (int x=HXUnitInInt;x<= HXEnd; x++) //columns
					{
						// Same bit selection as Loop0Flip_1Bit_HBC: byte x>>3, and bit 7 - x % 8
						// counted from the least significant end.
						iin = iInputByte +(x >> 3);
						if ((m_oData[iin] & (1 << (~x & 7))) > 0) SampleComponent += XSixtyFourth[x] * YSixtyFourth[y];
					}
					iInputByte += m_iStride;
				}
				//End calculations for sample of all input the output covers ---------------

				switch (colorType)
				{
					case ColorType.Simple:
						// The palette colour replaces the destination pixel.
						pScanLine2[wx] = m_oAlaisPalette[(int) (SampleComponent * SSUnitComponentCountInv)];
						break;
					case ColorType.Mid:
						pScanLine2[wx] = APDFGraphics.ProcessColor(pScanLine2[wx], m_oAlaisPalette[(int) (SampleComponent * SSUnitComponentCountInv)],
							blendMode);
						break;
					case ColorType.Full:
						// The mask byte at this output position, or 255 without a mask; dim is
						// passed as -1.
						byte pSMData = pSMaskData != null ? pSMaskData[imageRow + wx] : (byte)255;
						pScanLine2[wx] = APDFGraphics.ProcessColor(pScanLine2[wx], pSMData, m_oAlaisPalette[(int) (SampleComponent * SSUnitComponentCountInv)],
							blendMode, -1);
						break;
				}
			}
		}
	}	  
	}
}
