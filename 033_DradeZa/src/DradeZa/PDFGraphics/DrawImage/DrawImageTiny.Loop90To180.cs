/*
 * Copies a decoded source image held in m_oData into a locked 32-bit destination bitmap with
 * nearest-neighbour sampling, with one routine per source depth (1-, 8-, 24- and 32-bit) and
 * orientation. Each routine first fills a per-column table of source offsets. It then walks
 * destination rows from the bottom up, adding a per-row source offset to each table entry to find
 * the sample. Fill opacity, blend mode, dim value and the SMaskData byte plane from the
 * APDFGraphics object decide between a direct store and calls to the FillRect90_32Bit overloads.
 * Destination rows are stepped with the stride argument, while source addressing uses m_iStride.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.DrawImage;


namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageTiny : ADrawImage
	{
		// Methods ////////////////////////////////////////////////////////////
		protected unsafe void Loop90_32Bit_NN( APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height )
		{
			// For a 90-degree turn: destination row y reads source column (int)(y*xScale +
			// offsetX), and destination column x reads a source row counted down from
			// width-1-offsetY, so the two source axes are swapped into the destination.
			Int32 iFillOpacity = pPDFGraphics.FillOpacity;
			// The page-level soft mask is used only when the image's own transparency kind is not
			// SMask; otherwise pmask stays null and the paths below use full coverage.
			Byte[] pmask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

			BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

			// Precompute X offset
			int yPos = width - 1 - offsetY;
			// xOffset holds byte offsets of whole source rows, one per destination column.
			// Example: width 4, offsetY 0, yScale 1 gives rows 3, 2, 1, 0, so the source row falls
			// as x rises.
			int[] xOffset = new int[width];
			for (int i = 0; i < width; i++ )
				xOffset[i] = (int)(yPos-- * yScale) * m_iStride;

			int scanLine;
			int nPos;
			int* DestPix;
			Byte[] pData = m_oData;

			// Fastest path: full opacity, normal blending, no dim (-1) and no mask, so only the
			// source alpha decides between a plain store and a blend.
			if (iFillOpacity == 255 && pBlendMode == BlendModeEnum.GrpNormal && pDimValue == -1 && pmask == null)
			{
				for(int y = height - 1; y >= 0; y--)
				{
					// Rows are addressed as 32-bit ints from Scan0 with the destination stride, so
					// the locked bitmap must hold 4 bytes per pixel.
					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					// Source column times 4 bytes per pixel; adding xOffset[x] gives the offset of
					// the pixel's first byte, and the four bytes are packed so byte 3 lands in the
					// top (alpha) byte of the int.
					scanLine = (int)(y*xScale + offsetX) * 4;

					for(int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];

						// An opaque source pixel replaces the destination outright, with alpha
						// forced to 0xff.
						if( pData[nPos + 3] == 255 )
						{
							*(int*)(DestPix + x) = (unchecked((int)0xff000000))  
								| (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos+0]; 								// No need to use blend function for replacement
						}
						else
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (((((pData[nPos+3]<<8) | pData[nPos+2])<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode);
						}

					} 
				}
			}
			else if( pDimValue == -1 && pmask == null )  // Background choked with no image mask
			{
				// Opacity is moved up 16 bits so that multiplying by an 8-bit source alpha leaves
				// the product's high byte in bits 24-31. Example: alpha 128 and opacity 128 give
				// 128*0x800000 = 0x40000000, an alpha of 64, about alpha*opacity/256. For an
				// opaque source, a further shift left by 8 makes the opacity itself the alpha.
				iFillOpacity = iFillOpacity << 16;
				for(int y = height - 1; y >= 0; y--)
				{
					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					scanLine = (int)(y*xScale + offsetX) * 4;

					for(int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];

						// After the shift, 0xff0000 means an opacity of 255; this path is then
						// reached only because the blend mode is not normal, so the source alpha
						// is passed unchanged.
						if(iFillOpacity == 0xff0000)
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x),(((((pData[nPos+3]<<8) | pData[nPos+2])<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode);
						}
						else if (pData[nPos+3] == 255)
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (iFillOpacity<<8) | (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode);
						}
						else
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (pData[nPos+3]*iFillOpacity & unchecked((int)0xff000000)) | (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode);
						}
					} 

				}
			}
			else if (iFillOpacity == 255 && pmask == null)
			{
				// Full opacity and no mask, but a dim value is set: every pixel goes through the
				// overload that takes a coverage byte, fixed here at 255, and the dim value.
				for(int y = height - 1; y >= 0; y--)
				{
					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					scanLine = (int)(y*xScale + offsetX) * 4;

					for(int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];
						*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (byte)255, (((((pData[nPos+3]<<8) | pData[nPos+2])<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode, pDimValue); 
					} 
				}
			}
			else
			{
				// Remaining cases: a soft mask is present, or a dim value is combined with partial
				// opacity or a non-normal blend mode; alpha is scaled by opacity as in the second
				// path.
				iFillOpacity <<= 16;
				int luminBits;

				for(int y = height - 1; y >= 0; y--) // setup vert luminosity mask, just use whole-number masks snap to nearest
				{																		// pixel.  Better results can be gotten with stencil masks
					// The mask holds one byte per background pixel in row-major order, so the row
					// start is (pBmpRect.Y + y) * background width + pBmpRect.X. Example:
					// rectangle at (10, 5), background width 100 and y 2 give 710, and column x
					// reads pmask[710 + x].
					luminBits = (((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);  // mask Y-component constant per scan line

					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					scanLine = (int)(y*xScale + offsetX) * 4;

					for(int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];

						DestPix[x] = APDFGraphics.FillRect90_32Bit( DestPix[x], (pmask == null) ? (byte)255 : pmask[luminBits + x],
							(pData[nPos+3]*iFillOpacity & unchecked( (int)0xff000000)) | (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode, pDimValue );
					}
				}
			}
		}



		/// <summary>
		/// For 1-bit palette images turned 90 degrees with the other row order: destination column
		/// x reads source row (int)((offsetY + x) * yScale), counting upward, and destination row y
		/// reads bit column (int)(y*xScale + offsetX).
		/// </summary>
		protected unsafe void Loop90Flip_1Bit_NN( APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height )
		{
			Byte iFillOpacity = pPDFGraphics.FillOpacity;
			Byte[] pmask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

			BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

			// Precompute X offset
			int yPos = offsetY;
			// Entries are bit offsets: the row times m_iStride bytes, then shifted left 3 (the
			// multiplication binds before the shift). Example: offsetY 0, yScale 2 and stride 10
			// give 0, 160, 320 and so on.
			int[] XOffset = new int[width];
			for (int i = 0; i < width; i++)
				XOffset[i] = ((int)(yPos++ * yScale)) * m_iStride << 3;

			int scanLine;
			int nPosition;
			int* DestPix1;
			Byte[] pData = m_oData;
			// Palette index 0 gives the colour for a clear bit, and index 1 the colour for a set
			// bit.
			int col0 = m_oPaletteEntries[0];
			int col1 = m_oPaletteEntries[1];

			// The direct-store path also requires TRNS transparency; any other kind, or any
			// opacity, blend, dim or mask setting, goes through the table-based branch.
			if (iFillOpacity == 255 && pBlendMode == BlendModeEnum.GrpNormal && pDimValue == -1 && pmask == null && m_eTransparencyFlags == MaskType.TRNS)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix1 = (int*)((byte*)bmpData.Scan0 + y*stride);
					scanLine = (int)(y*xScale + offsetX);

					for (int x = 0; x < width; x++)
					{
						// nPosition is a bit index: it reads byte nPosition >> 3, and the mask
						// 0x01 << (~nPosition & 7) picks bit 7 - (nPosition & 7), so pixels are
						// read most significant bit first. Example: nPosition 10 reads byte 1, bit
						// 5 (0x20).
						nPosition = scanLine + XOffset[x];
						*(int*)(DestPix1 + x) = (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0;
					}
				}
			}
			else
			{
				// Build a color table since we will be using it a lot.
				int[] tcol = BuildTempPalette(iFillOpacity, pDimValue);
				// For this branch the two colours come from BuildTempPalette, built once per call
				// from the fill opacity and dim value, instead of from the raw palette.
				col0 = tcol[0];
				col1 = tcol[1];

				int yval;

				for (int y = height - 1; y >= 0; y--)
				{
					// Row start in the one-byte-per-pixel mask, as in the 32-bit routines.
					yval = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

					DestPix1 = (int*)((byte*)bmpData.Scan0 + y*stride);
					scanLine = (int)(y*xScale + offsetX);

					for (int x = 0; x < width; x++)
					{
						// With a mask, the per-pixel overload receives the mask byte as coverage
						// and -1 as dim, so pDimValue reaches these pixels only through the table
						// entries.
						nPosition = scanLine + XOffset[x];

						// If there's no sMask, use constant blend
						if (pmask == null)
							*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0, pBlendMode);
						else // Use slower, per-pixel, blend
							*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (pmask == null) ? (byte)255 : pmask[yval + x], (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0, pBlendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Same mapping as Loop90Flip_1Bit_NN but with no opacity, blend mode, dim or mask
		/// handling: each bit picks a raw palette colour, which the two-argument FillRect90_32Bit
		/// overload combines with the destination.
		/// </summary>
		protected unsafe void Loop90Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// Precompute X offset
			int yPos = offsetY;
			int[] XOffset = new int[width];
			for (int i = 0; i < width; i++)
				XOffset[i] = ((int)(yPos++ * yScale)) * m_iStride << 3;

			int scanLine;
			int nPosition;
			int* DestPix1;
			Byte[] pData = m_oData;
			int col0 = m_oPaletteEntries[0];
			int col1 = m_oPaletteEntries[1];

			for (int y = height - 1; y >= 0; y--)
			{
				DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
				scanLine = (int)(y * xScale + offsetX);

				for (int x = 0; x < width; x++)
				{
					nPosition = scanLine + XOffset[x];
					*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0);
				}
			}
		}

		/// <summary>
		/// 8-bit palette version of the flipped 90-degree mapping: each source byte indexes the
		/// palette, and XOffset holds byte offsets rather than bit offsets of source rows.
		/// </summary>
		protected unsafe void Loop90Flip_8Bit_NN( APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height )
		{
			Byte iFillOpacity = pPDFGraphics.FillOpacity;
			Byte[] pmask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

			BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

			// Precompute X offset
			int yPos = offsetY;
			int[] XOffset = new int[width];
			for (int i = 0; i < width; i++)
				XOffset[i] = ((int)(yPos++ * yScale)) * m_iStride;

			int scanLine;
			int* DestPix1;
			Byte[] pData = m_oData;

			// Same direct-store condition as the 1-bit routine, including TRNS transparency; the
			// palette entry is written without blending.
			if (iFillOpacity == 255 && pBlendMode == BlendModeEnum.GrpNormal && pDimValue == -1 && pmask == null && m_eTransparencyFlags == MaskType.TRNS )
			{
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
					scanLine = (int)(y * xScale + offsetX);

					for (int x = 0; x < width; x++)
						*(int*)(DestPix1 + x) = m_oPaletteEntries[pData[scanLine + XOffset[x]]];
				}
			}
			else
			{
				// Build a color table since we will be using it a lot.
				int[] tcol = BuildTempPalette(iFillOpacity, pDimValue);

				// tcol is indexed directly by source bytes, so the table must cover every index
				// present in the data.
				int yval;

				for (int y = height - 1; y >= 0; y--)
				{
					yval = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

					DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
					scanLine = (int)(y * xScale + offsetX);

					// If there's no sMask, use constant blend
					if (pmask == null)
					{
						// The mask test is made once per row, so the loop without a mask skips the
						// per-pixel coverage lookup.
						for (int x = 0; x < width; x++)
							*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), tcol[pData[scanLine + XOffset[x]]], pBlendMode);
					}
					else // Use slower, per-pixel, blend
					{
						for (int x = 0; x < width; x++)
							*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (pmask == null) ? (byte)255 : pmask[yval + x], tcol[pData[scanLine + XOffset[x]]], pBlendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Palette lookup with no opacity, blend, dim or mask handling; the two-argument
		/// FillRect90_32Bit overload is applied to each pixel.
		/// </summary>
		protected unsafe void Loop90Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			// Precompute X offset
			int yPos = offsetY;
			int[] XOffset = new int[width];
			for (int i = 0; i < width; i++)
				XOffset[i] = ((int)(yPos++ * yScale)) * m_iStride;

			int scanLine;
			int* DestPix1;
			Byte[] pData = m_oData;

			for (int y = height - 1; y >= 0; y--)
			{
				DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
				scanLine = (int)(y * xScale + offsetX);

				for (int x = 0; x < width; x++)
					*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), m_oPaletteEntries[pData[scanLine + XOffset[x]]]);
			}
		}

		// Not optimized - but at least there are no gack amounts of branch mispredictions.
		protected unsafe void Loop90Flip_24Bit_NN( APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height )
		{
			// 24-bit sources carry no alpha of their own, so the three bytes fill the low 24 bits
			// of the int. The alpha comes from 0xff on the fast path, or from the fill opacity,
			// together with mask coverage in the last path.
			Int32 iFillOpacity = pPDFGraphics.FillOpacity;
			Byte[] pmask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

			BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

			// Precompute X offset
			int yPos = offsetY;
			int[] XOffset = new int[width];
			for( int i = 0; i < width; i++ )
				XOffset[i] = ((int)(yPos++ * yScale)) * m_iStride;


			int scanLine;
			int nPosition;
			int* DestPix1;
			Byte[] pData = m_oData;

			// With nothing to blend, every pixel is stored as opaque.
			if (iFillOpacity == 255 && pBlendMode == BlendModeEnum.GrpNormal && pDimValue == -1 && pmask == null)
			{
				for( int y = height-1; y >= 0; y--)
				{
					DestPix1 = (int*)((byte*)bmpData.Scan0 + y*stride);
					// Source column times 3 bytes per pixel; the row offsets in XOffset are also
					// in bytes.
					scanLine = (int)(y*xScale + offsetX)*3;

					for( int x = 0; x < width; x++)
					{
						nPosition = scanLine + XOffset[x];
						DestPix1[x] = unchecked((int)0xff000000) | (((pData[nPosition+2]<<8) | pData[nPosition+1])<<8) | pData[nPosition];
					} 
				}
			}
			else if( pDimValue == -1 && pmask == null )  // Background choked with no image mask
			{
				// The fill opacity moved to bits 24-31 becomes every pixel's alpha. Example:
				// opacity 128 gives 0x80000000.
				iFillOpacity = iFillOpacity << 24;
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
					scanLine = (int)(y*xScale + offsetX)*3;

					for( int x = 0; x < width; x++)
					{
						nPosition = scanLine + XOffset[x];
						DestPix1[x] = APDFGraphics.FillRect90_32Bit( DestPix1[x], iFillOpacity | (((pData[nPosition+2]<<8) | pData[nPosition+1])<<8) | pData[nPosition], pBlendMode );
					} 
				}
			}
			else
			{
				// Mask present or dim set: the same opacity alpha is used, plus mask coverage (255
				// without a mask) and the dim value passed to the five-argument overload.
				iFillOpacity = iFillOpacity << 24;
				int yval;

				for (int y = height - 1; y >= 0; y--) // setup vert luminosity mask, just use whole-number masks snap to nearest
				{																		// pixel.  Better results can be gotten with stencil masks
					yval = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;  // mask Y-component constant per scan line

					DestPix1 = (int*)((byte*)bmpData.Scan0 + y*stride);
					scanLine = (int)(y*xScale + offsetX)*3;

					for( int x = 0; x < width; x++)
					{
						nPosition = scanLine + XOffset[x];
						DestPix1[x] = APDFGraphics.FillRect90_32Bit( DestPix1[x],
							(pmask == null) ? (byte)255 : pmask[yval + x],
							iFillOpacity | (((pData[nPosition+2]<<8) | pData[nPosition+1])<<8) | pData[nPosition], pBlendMode, pDimValue );
					}
				}
			}
		}



		/// <summary>
		/// 32-bit version of the flipped 90-degree mapping, with the same four paths as
		/// Loop90_32Bit_NN. The difference is that destination column x reads source row
		/// (int)((offsetY + x) * yScale), which rises with x instead of falling.
		/// </summary>
		protected unsafe void Loop90Flip_32Bit_NN( APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height )
		{
			int iFillOpacity = pPDFGraphics.FillOpacity;
			Byte[] pmask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

			BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

			// Precompute X offset
			int yPos = offsetY;
			int[] xOffset = new int[width];
			for (int i = 0; i < width;)
				xOffset[i++] = (int)(yPos++ * yScale) * m_iStride;

			int scanLine;
			int nPos;
			int* DestPix;
			Byte[] pData = m_oData;

			if (iFillOpacity == 255 && pBlendMode == BlendModeEnum.GrpNormal && pDimValue == -1 && pmask == null)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					// The shift by 2 multiplies the source column by 4 bytes per pixel.
					scanLine = ((int)(y*xScale + offsetX)<<2);

					for (int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];

						if( pData[nPos + 3] == 255 )
						{
							*(int*)(DestPix + x) = (unchecked((int)0xff000000))  
								| (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos]; 								// No need to use blend function for replacement
						}
						else
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (((((pData[nPos+3]<<8) | pData[nPos+2])<<8) | pData[nPos+1])<<8) | pData[nPos], pBlendMode);
						}

					} 
				}
			}
			else if( pDimValue == -1 && pmask == null )  // Background choked with no image mask
			{
				// The opacity shift and alpha scaling match the second path of Loop90_32Bit_NN,
				// including the unchanged alpha when the shifted opacity equals 0xff0000.
				iFillOpacity = iFillOpacity << 16;
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					scanLine = ((int)(y*xScale + offsetX)<<2);

					for (int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];

						if (iFillOpacity == 0xff0000)
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (((((pData[nPos+3]<<8) | pData[nPos+2])<<8) | pData[nPos+1])<<8) | pData[nPos], pBlendMode);
						}
						else if (pData[nPos+3] == 255)
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (iFillOpacity<<8) | (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos], pBlendMode);
						}
						else
						{
							*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (pData[nPos+3]*iFillOpacity & unchecked((int)0xff000000)) | (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos], pBlendMode);
						}
					} 

				}
			}
			else if( iFillOpacity == 255 && pmask == null )
			{
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					scanLine = ((int)(y*xScale + offsetX)<<2);

					for (int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];
						*(int*)(DestPix + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix + x), (byte)255, (((((pData[nPos+3]<<8) | pData[nPos+2])<<8) | pData[nPos+1])<<8) | pData[nPos], pBlendMode, pDimValue); 
					} 
				}
			}
			else
			{
				// Mask present, or dim combined with partial opacity or a non-normal blend mode;
				// the mask row start is computed once per row.
				iFillOpacity <<= 16;
				int luminBits;

				for (int y = height - 1; y >= 0; y--) // setup vert luminosity mask, just use whole-number masks snap to nearest
				{																		// pixel.  Better results can be gotten with stencil masks
					luminBits = (((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);  // mask Y-component constant per scan line

					DestPix = (int*)((byte*)pBmpData.Scan0 + y*stride);
					scanLine = ((int)(y*xScale + offsetX)<<2);

					for (int x = 0; x < width; x++)
					{
						nPos = scanLine + xOffset[x];

						DestPix[x] = APDFGraphics.FillRect90_32Bit( DestPix[x], (pmask == null) ? (byte)255 : pmask[luminBits + x],
							(pData[nPos+3]*iFillOpacity & unchecked( (int)0xff000000)) | (((pData[nPos+2]<<8) | pData[nPos+1])<<8) | pData[nPos+0], pBlendMode, pDimValue );
					}
				}
			}
		}

		/// <summary>
		/// For a 180-degree turn of a 1-bit image, where offsetX counts whole pixels and offsetY
		/// may be fractional: columns are mirrored through XOffset, and rows through ptCount, which
		/// counts up while y counts down.
		/// </summary>
		protected unsafe void Loop180_1Bit_NN( APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height )
		{
			byte iFillOpacity = pPDFGraphics.FillOpacity;
			byte[] pmask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

			BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

			// Precompute X offset
			int xPos = width - 1 - offsetX;
			// Here XOffset holds bit columns rather than row offsets, since the row comes from
			// each destination row. Example: width 3, offsetX 0 and xScale 1 give 2, 1, 0.
			int[] XOffset = new int[width];
			for (int i = 0; i < width; i++)
				XOffset[i] = (int)(xPos-- * xScale);

			// ptCount makes the bottom destination row (y = height-1) read source row
			// (int)offsetY, with each row above stepping yScale further. Reversing the y loop
			// would undo the vertical flip.
			int ptCount = 0;
			int scanLine;
			int nPosition;
			int* DestPix1;
			Byte[] pData = m_oData;
			int col0 = m_oPaletteEntries[0];
			int col1 = m_oPaletteEntries[1];

			if (iFillOpacity == 255 && pBlendMode == BlendModeEnum.GrpNormal && pDimValue == -1 && pmask == null && m_eTransparencyFlags == MaskType.TRNS)
			{
				for (int y = height - 1; y >= 0; y--)
				{
					DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
					// Row bit offset: (int)(offsetY + ptCount*yScale) * m_iStride, then shifted
					// left 3; ptCount advances once per row.
					scanLine = (int)(offsetY + (ptCount++ * yScale)) * m_iStride << 3;

					for (int x = 0; x < width; x++)
					{
						nPosition = scanLine + XOffset[x];
						*(int*)(DestPix1 + x) = (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0;
					}
				}
			}
			else
			{
				// Build a color table since we will be using it a lot.
				int[] tcol = BuildTempPalette(iFillOpacity, pDimValue);
				col0 = tcol[0];
				col1 = tcol[1];

				int yval;

				for (int y = height - 1; y >= 0; y--)
				{
					yval = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

					DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
					scanLine = (int)(offsetY + (ptCount++ * yScale)) * m_iStride << 3;  // 1-bit 

					for (int x = 0; x < width; x++)
					{
						nPosition = scanLine + XOffset[x];

						// If there's no sMask, use constant blend
						if (pmask == null)
							*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0, pBlendMode);
						else
							*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (pmask == null) ? (byte)255 : pmask[yval + x], (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0, pBlendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Unblended counterpart of Loop180_1Bit_NN: raw palette colours, combined by the
		/// two-argument FillRect90_32Bit overload, with the same mirrored columns and ptCount row
		/// order.
		/// </summary>
		protected unsafe void Loop180_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Precompute X offset
			int xPos = width - 1 - offsetX;
			int[] XOffset = new int[width];
			for (int i = 0; i < width; i++)
				XOffset[i] = (int)(xPos-- * xScale);

			int ptCount = 0;
			int scanLine;
			int nPosition;
			int* DestPix1;
			Byte[] pData = m_oData;
			int col0 = m_oPaletteEntries[0];
			int col1 = m_oPaletteEntries[1];

			for (int y = height - 1; y >= 0; y--)
			{
				DestPix1 = (int*)((byte*)bmpData.Scan0 + y * stride);
				scanLine = (int)(offsetY + (ptCount++ * yScale)) * m_iStride << 3;  // 1-bit 

				for (int x = 0; x < width; x++)
				{
					nPosition = scanLine + XOffset[x];
					*(int*)(DestPix1 + x) = APDFGraphics.FillRect90_32Bit(*(int*)(DestPix1 + x), (0 != (pData[nPosition >> 3] & (0x01 << ((~nPosition) & 0x07)))) ? col1 : col0);
				}
			}
		}
	}
}
