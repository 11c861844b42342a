/*
 * Draws a source image into a 32-bit destination bitmap by nearest-neighbour sampling, with
 * separate loops for 1-bit and 8-bit palette indices, 24-bit colour and 32-bit colour with alpha.
 * LoopOther_32Bit_NN maps every destination pixel back through a six-value matrix, while the Loop0
 * methods handle axis-aligned scaling from precomputed column offsets, and the Flip variants read
 * source rows in reverse order. Every method reads source bytes from m_oData with row pitch
 * m_iStride and writes through the destination's Scan0 and stride, blending with
 * APDFGraphics.DoBlend. Fill opacity, blend mode, the soft mask from pPDFGraphics and pDimValue
 * decide whether a pixel is written directly or blended, and the Mask variants read none of them.
 */
namespace DradeZa.PDFGraphics.DrawImage
{
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Drawing2D;

	using Mirilix.Utilities;
	using Mirilix.Utilities.Redline;
	using DradeZa.PDFFilters;
	using DradeZa.PDFGraphics.Geometry;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.PDFGraphics.Color;

	public partial class DrawImageTiny : ADrawImage
	{
		// Loops for lowest resolution
		protected unsafe void LoopOther_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height,
			int pDimValue)
		{
			// Each destination pixel (offsetX + col, offsetY + row) is mapped into the source
			// through bufferX = cm[0]*x + cm[2]*y + cm[4] and bufferY = cm[1]*x + cm[3]*y + cm[5],
			// and the source pixel containing that point is blended onto it. Rows run from height
			// - 1 down to 0 and columns left to right.
			int fillOpacity = pPDFGraphics.FillOpacity;
			// The soft mask is read only when this image's own transparency is not MaskType.SMask;
			// otherwise softMaskData stays null.
			byte[] softMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null; // For compatibility, we do this instead of passing an extra parameter.
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			float spX, offX, offY;
			int row, col, x, y;
			float bufferXPrime, bufferYPrime;
			int currPixel;

			float acm0 = cm[0];
			float acm1 = cm[1];
			float acm2 = cm[2];
			float acm3 = cm[3];
			float acm4 = cm[4];
			float acm5 = cm[5];

			int yPrime;
			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;


			// With no dim value (-1) and no soft mask the three-argument DoBlend is used; any
			// other combination goes to the second loop, which also passes a mask byte and
			// pDimValue.
			if (pDimValue == -1 && softMaskData == null)
			{
				for (row = height - 1; row >= 0; row--)
				{
					yPrime = row * stride;
					row_0 = (int*)((byte*)bmpData.Scan0 + yPrime); //*row0 = pPoint's off image's (0,row)

					// The y terms of the mapping are constant across a row, so cm[2]*y + cm[4] and
					// cm[3]*y + cm[5] are computed once per row into offX and offY, with offY
					// reused to hold the second of them.
					offY = offsetY + row;
					// Starting one below offsetX lets the increment at the top of the column loop
					// give spX = offsetX + col on each pass.
					spX = offsetX - 1;
					offX = acm2 * offY + acm4;
					offY = acm3 * offY + acm5;
					for (col = 0; col < width; col++)
					{
						spX += 1.0F;
						bufferXPrime = acm0 * spX + offX;
						bufferYPrime = acm1 * spX + offY;
						// Points outside the source leave the destination pixel unchanged. Both
						// coordinates are non-negative here, so the int casts below floor them and
						// pick the source pixel that contains the point.
						if (bufferXPrime >= 0.0 && bufferYPrime >= 0.0 && bufferXPrime < m_iWidth && bufferYPrime < m_iHeight)
						{
							x = (int)bufferXPrime;
							y = (int)bufferYPrime;

							// Source pixels are four bytes each; bytes 0, 1 and 2 become bits 0-7,
							// 8-15 and 16-23 of the packed colour and byte 3 is the alpha.
							currPixel = y * m_iStride + (x * 4);

							// An opaque source pixel takes the fill opacity as its alpha, a full
							// fill opacity keeps the source alpha, and otherwise the two are
							// multiplied.
							if (o[currPixel + 3] == 255)
							{
								row_0[col] = APDFGraphics.DoBlend(row_0[col], ((fillOpacity << 8 | o[currPixel + 2]) << 8 | o[currPixel + 1]) << 8 | o[currPixel + 0], blendMode);
							}
							else if (fillOpacity == 255)
							{
								row_0[col] = APDFGraphics.DoBlend(row_0[col], ((o[currPixel + 3] << 8 | o[currPixel + 2]) << 8 | o[currPixel + 1]) << 8 | o[currPixel + 0], blendMode);
							}
							else
							{
								// The product of source alpha and fill opacity is masked to its
								// second byte, which the two later shifts move into bits 24-31,
								// giving about alpha * opacity / 256; for alpha 128 and opacity
								// 128 the product 16384 is 0x4000, so the result alpha is 0x40 =
								// 64.
								row_0[col] = APDFGraphics.DoBlend(row_0[col], ((((o[currPixel + 3] * fillOpacity) & 0x0000ff00) | o[currPixel + 2]) << 8 | o[currPixel + 1]) << 8 | o[currPixel + 0], blendMode);
							}
						}
					}
				}
			}
			else
			{
				Rectangle bufferExtents = pPDFGraphics.BackgroundRectangle;
				int bufferIndex;
				for (row = height - 1; row >= 0; row--)
				{
					// The soft mask uses the width of BackgroundRectangle as its row length, so
					// this row starts at (pBmpRect.Y + row) * width + pBmpRect.X and col is added
					// per pixel.
					bufferIndex = (pBmpRect.Y + row) * bufferExtents.Width + pBmpRect.X;
					yPrime = row * stride;
					row_0 = (int*)((byte*)bmpData.Scan0 + yPrime); //*row0 = pPoint's off image's (0,row)

					offY = offsetY + row;
					spX = offsetX - 1;
					offX = acm2 * offY + acm4;
					offY = acm3 * offY + acm5;
					for (col = 0; col < width; col++)
					{
						spX += 1.0F;
						bufferXPrime = acm0 * spX + offX;
						bufferYPrime = acm1 * spX + offY;
						if (bufferXPrime >= 0.0 && bufferYPrime >= 0.0 && bufferXPrime < m_iWidth && bufferYPrime < m_iHeight)
						{
							x = (int)bufferXPrime;
							y = (int)bufferYPrime;

							currPixel = y * m_iStride + (x * 4);
							if (o[currPixel + 3] == 255)
							{
								// When the soft mask is null a mask byte of 255 is passed in its
								// place.
								row_0[col] = APDFGraphics.DoBlend(row_0[col], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + col], ((fillOpacity << 8 | o[currPixel + 2]) << 8 | o[currPixel + 1]) << 8 | o[currPixel + 0], blendMode, pDimValue);
							}
							else if (fillOpacity == 255)
							{
								row_0[col] = APDFGraphics.DoBlend(row_0[col], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + col], ((o[currPixel + 3] << 8 | o[currPixel + 2]) << 8 | o[currPixel + 1]) << 8 | o[currPixel + 0], blendMode, pDimValue);
							}
							else
							{
								row_0[col] = APDFGraphics.DoBlend(row_0[col], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + col], ((((o[currPixel + 3] * fillOpacity) & 0x0000ff00) | o[currPixel + 2]) << 8 | o[currPixel + 1]) << 8 | o[currPixel + 0], blendMode, pDimValue);
							}
						}
					}
				}
			}
		}
		
		protected unsafe void Loop0_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Scales the 1-bit source along each axis: destination column x reads source column
			// xCoords[x] and destination row y reads source row (int)(offsetY + y * yScale); a set
			// bit picks palette entry 1 and a clear bit entry 0. There is no bounds check, so the
			// arguments must keep every index inside m_oData.
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] softMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null; // For compatibility, we do this instead of passing an extra parameter.
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// Source columns are computed once for all rows: for offsetX 10 and xScale 0.5,
			// xCoords starts 5, 5, 6, 6, because the post-increment uses offsetX itself for the
			// first entry.
			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int i = 0; i < width; i++)
			{
				xCoords[i] = (int)(currPixel++ * xScale);
			}

			int src_index, bufferIndex;

			int palette0 = m_oPaletteEntries[0];
			int palette1 = m_oPaletteEntries[1];

			int y, x;
			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;

			// With full fill opacity, Normal blend, no dim, no soft mask and m_eTransparencyFlags
			// of 0, the palette colour is written straight to the destination without calling
			// DoBlend.
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && softMaskData == null && m_eTransparencyFlags == 0)
			{
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

					// Multiplying the byte offset of the source row by 8 turns it into a bit
					// offset, so adding a column gives the bit index of the pixel.
					src_index = ((((int)(offsetY + y * yScale) * m_iStride) << 3)); // 8 firstPixel Time 8.	

					for (x = 0; x < width; x++)
					{
						// Bit index b lives in byte b >> 3, and ~b & 7 equals 7 - (b & 7), so
						// pixels are read from the most significant bit down; the shift binds
						// before the &, and for b = 10 the test is byte 1 against mask 0x20.
						bufferIndex = src_index + xCoords[x];
						*(row_0 + x) = (o[bufferIndex >> 3] & 1 << (~bufferIndex & 7)) != 0 ? palette1 : palette0;
					}
				}
				return;
			}
			int loc;
			// BuildTempPalette receives the fill opacity and dim value, and its two entries
			// replace the raw palette colours; the masked DoBlend call below passes -1 instead of
			// pDimValue.
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);
			palette0 = tempPalette[0];
			palette1 = tempPalette[1];
			// normal, Fill opacity, or softmask
			for (y = height - 1; y >= 0; y--)
			{
				// Soft mask row start, indexed with BackgroundRectangle.Width as the row length as
				// in LoopOther_32Bit_NN.
				bufferIndex = (int)((pBmpRect.Y + y) * (pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((((int)(offsetY + y * yScale) * m_iStride) << 3)); // 8 firstPixel Time 8.	

				for (x = 0; x < width; x++)
				{
					loc = src_index + xCoords[x];
					if (softMaskData == null)
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x], (o[loc >> 3] & 1 << (~loc & 7)) != 0 ? palette1 : palette0, blendMode);
					}
					else
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + (int)x], (o[loc >> 3] & 1 << (~loc & 7)) != 0 ? palette1 : palette0, blendMode, -1);
					}
				}
			}
		}
		
		protected unsafe void Loop0_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Uses the same axis-aligned sampling as Loop0_1Bit_NN, but every pixel goes through
			// the two-argument DoBlend with the raw palette entries; fill opacity, blend mode,
			// soft mask and dimming are not read.
			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int x = 0; x < width; ++x)
			{
				xCoords[x] = (int)(currPixel++ * xScale);
			}

			int src_index;

			int palette0 = m_oPaletteEntries[0];
			int palette1 = m_oPaletteEntries[1];

			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;


			for (int y = height - 1; y >= 0; y--)
			{
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((((int)(offsetY + y * yScale) * m_iStride) << 3)); // 8 firstPixel Time 8.	

				for (int x = 0; x < width; x++)
				{
					int loc = src_index + xCoords[x];
					row_0[x] = APDFGraphics.DoBlend(row_0[x], (o[loc >> 3] & 1 << (~loc & 7)) != 0 ? palette1 : palette0);
				}
			}
		}
		
		protected unsafe void Loop0_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Same sampling as Loop0_1Bit_NN for a source with one byte per pixel, where each byte
			// is an index into the palette.
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] softMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null; // For compatibility, we do this instead of passing an extra parameter.
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int i = 0; i < width; i++)
			{
				xCoords[i] = (int)(currPixel++ * xScale);
			}

			int src_index, bufferIndex;
				   
			int* row_0;  // pointer to pixel 0 of 'row'
					  
			byte[] o;
			
			o = m_oData;

			int y, x;
			// The same conditions as in the 1-bit loop allow a direct palette write with no
			// DoBlend call.
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && softMaskData == null && m_eTransparencyFlags == 0)
			{
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

					// The source offset stays in bytes here, since each byte is one pixel.
					src_index = ((int)(offsetY + y * yScale) * m_iStride);

					for (x = 0; x < width; x++)
					{
						*(row_0 + x) = m_oPaletteEntries[o[src_index + xCoords[x]]];
					}

				}
				return;
			}
			// normal, Fill opacity, or softmask
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);

			// Other cases blend colours from BuildTempPalette; the soft-mask test is made once per
			// row so each inner loop carries a single form of the DoBlend call.
			for (y = height - 1; y >= 0; y--)
			{
				bufferIndex = (int)((pBmpRect.Y + y) * (pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((int)(offsetY + y * yScale) * m_iStride);

				if (softMaskData == null)
				{
					for (x = 0; x < width; x++)
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x], tempPalette[o[src_index + xCoords[x]]], blendMode);
					}
				}
				else
				{
					for (x = 0; x < width; x++)
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + x], tempPalette[o[src_index + xCoords[x]]], blendMode, -1);
					}
				}

			}
		}
		
		protected unsafe void Loop0_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Blends an 8-bit palette-indexed source with the two-argument DoBlend and the raw
			// palette, without reading fill opacity, blend mode, soft mask or dimming.
			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int x = 0; x < width; x++)
			{
				xCoords[x] = (int)(currPixel++ * xScale);
			}

			int src_index;
			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;


			for (int y = height - 1; y >= 0; y--)
			{
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((int)(offsetY + y * yScale) * m_iStride);

				for (int x = 0; x < width; x++)
				{
					row_0[x] = APDFGraphics.DoBlend(row_0[x], m_oPaletteEntries[o[src_index + xCoords[x]]]);
				}

			}
		}
		
		protected unsafe void Loop0_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Scales a source with three bytes per pixel, packing bytes 0, 1 and 2 into bits 0-7,
			// 8-15 and 16-23 of the colour; three cases choose between a direct opaque write, a
			// blend with fill opacity as alpha, and a blend with soft mask and dim value.
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			byte[] softMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null; // For compatibility, we do this instead of passing an extra parameter.
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int i = 0; i < width; i++)
			{
				// Column offsets are stored in bytes, three per pixel.
				xCoords[i] = (int)(currPixel++ * xScale) * 3;
			}

			int src_index;

			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;

			int bufferIndex, y, x;
			// The direct write sets alpha 255 and skips DoBlend.
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && softMaskData == null)
			{
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)
					src_index = ((int)(offsetY + y * yScale) * m_iStride);

					for (x = 0; x < width; x++)
					{
						*(row_0 + x) = 255 << 24 | ((o[src_index + xCoords[x] + 2] << 8 | o[src_index + xCoords[x] + 1]) << 8 | o[src_index + xCoords[x] + 0]);
					}
				}
				return;
			}
			if (pDimValue == -1 && softMaskData == null)
			{
				// The source has no alpha of its own, so the fill opacity is moved into the alpha
				// byte once before the loops and each pixel only ORs it in.
				fillOpacity = fillOpacity << 24;
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)
					src_index = ((int)(offsetY + y * yScale) * m_iStride);

					for (x = 0; x < width; x++)
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x],
							fillOpacity | 
							((o[src_index + xCoords[x] + 2] << 8 | o[src_index + xCoords[x] + 1]) << 8 | o[src_index + xCoords[x] + 0]),
							blendMode);
					}
				}
				return;
			}
			// normal, Fill opacity, or softmask
			fillOpacity = fillOpacity << 24;
			// Reached only with a soft mask or a dim value; a null mask is replaced by the byte
			// 255.
			for (y = height - 1; y >= 0; y--)
			{
				bufferIndex = (int)((pBmpRect.Y + y) * (pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((int)(offsetY + y * yScale) * m_iStride);

				for (x = 0; x < width; x++)
				{
					row_0[x] = APDFGraphics.DoBlend(row_0[x], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + (int)x],
						fillOpacity | 
						((o[src_index + xCoords[x] + 2] << 8 | o[src_index + xCoords[x] + 1]) << 8 | o[src_index + xCoords[x] + 0]),
						blendMode, pDimValue);
				}

			}
		}
		
		protected unsafe void Loop0_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Scales a source with four bytes per pixel and alpha in byte 3 through four cases,
			// from a direct copy of opaque pixels up to a full blend with soft mask, dim value and
			// fill opacity combined with the source alpha.
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			byte[] softMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null; // For compatibility, we do this instead of passing an extra parameter.
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int i = 0; i < width; i++)
			{
				xCoords[i] = (int)(currPixel++ * xScale) * 4;
			}

			int src_index, dataIndex; 
			int* row_0;  // pointer to pixel 0 of 'row'
					  
			byte[] o;
			
			o = m_oData;

			int y, x;
			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && softMaskData == null)
			{
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)pBmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)
					src_index = ((int)(offsetY + y * yScale) * m_iStride);

					for (x = 0; x < width; x++)
					{
						dataIndex = src_index + xCoords[x];
						// In this path only pixels with source alpha 255 are copied directly;
						// others are blended with their own alpha.
						if (o[dataIndex + 3] == 255)
						{
							*(row_0 + x) = 255 << 24 | ((o[dataIndex + 2] << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0]);
						}
						else
						{
							*(row_0 + x) = APDFGraphics.DoBlend(row_0[x], ((o[dataIndex + 3] << 8 | o[dataIndex + 2]) << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0],
								blendMode);
						}
					}
				}
				return;
			}
			// No dim and no soft mask, but a fill opacity below 255 or a blend mode other than
			// Normal.
			if (pDimValue == -1 && softMaskData == null)
			{
				// Shifted by 16 so that its product with the source alpha has the scaled alpha in
				// bits 24-31, while shifting it 8 more places puts the plain opacity there.
				fillOpacity = fillOpacity << 16;
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)pBmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

					src_index = ((int)(offsetY + y * yScale) * m_iStride);

					for (x = 0; x < width; x++)
					{
						dataIndex = src_index + xCoords[x];
						// This equality holds when the fill opacity was 255, in which case the
						// source alpha is kept.
						if (fillOpacity == 255 * 256 * 256)
						{
							row_0[x] = APDFGraphics.DoBlend(row_0[x],
								((o[dataIndex + 3] << 8 | o[dataIndex + 2]) << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0],
								blendMode);
						}
						else if (o[dataIndex + 3] == 255)
						{
							row_0[x] = APDFGraphics.DoBlend(row_0[x],
								fillOpacity << 8 | ((o[dataIndex + 2] << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0]),
								blendMode);
						}
						else
						{
							// For alpha 128 and opacity 128 the product is 16384 << 16 =
							// 0x40000000, so the result alpha is 0x40; larger products exceed int
							// range and wrap, but the true product stays below 2^32, so the masked
							// top byte is unaffected.
							row_0[x] = APDFGraphics.DoBlend(row_0[x],
								(int)((o[dataIndex + 3] * fillOpacity) & 0xff000000 | (o[dataIndex + 2] << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0]),
								blendMode);
						}
					}
				}
				return;

			}
			int bufferIndex;
			// After the earlier returns this path runs only for a dim value with full opacity and
			// no soft mask, so the source alpha is used as is with a mask byte of 255.
			if (fillOpacity == 255 && softMaskData == null)
			{
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)pBmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

					src_index = ((int)(offsetY + y * yScale) * m_iStride);

					for (x = 0; x < width; x++)
					{
						dataIndex = src_index + xCoords[x];
						row_0[x] = APDFGraphics.DoBlend(row_0[x], (byte)255, 
							((o[dataIndex + 3] << 8 | o[dataIndex + 2]) << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0],
							blendMode, pDimValue);

					}
				}
				return;
			}
			// normal, Fill opacity, or softmask
			fillOpacity = fillOpacity << 16;
			// General case: fill opacity is combined with the source alpha as in the previous
			// path, and each pixel gets its soft mask byte (255 when there is no mask) and
			// pDimValue.
			for (y = height - 1; y >= 0; y--)
			{
				bufferIndex = (int)((pBmpRect.Y + y) * (pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);
				row_0 = (int*)((byte*)pBmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((int)(offsetY + y * yScale) * m_iStride);

				for (x = 0; x < width; x++)
				{
					dataIndex = src_index + xCoords[x];
					row_0[x] = APDFGraphics.DoBlend(row_0[x], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + (int)x],
						(int)((o[dataIndex + 3] * fillOpacity) & 0xff000000 | (o[dataIndex + 2] << 8 | o[dataIndex + 1]) << 8 | o[dataIndex + 0]),
						blendMode, pDimValue);
				}
			}
		}

		protected unsafe void Loop0Flip_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Same as Loop0_1Bit_NN except that source rows follow flipRow, which counts up while
			// destination rows count down, so the image is mirrored vertically.
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] softMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null; // For compatibility, we do this instead of passing an extra parameter.
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int i = 0; i < width; i++)
			{
				xCoords[i] = (int)(currPixel++ * xScale);
			}

			int src_index, bufferIndex;
			// flipRow starts at 0 and rises once per destination row in whichever branch runs, so
			// destination row height - 1 reads source row (int)offsetY and row 0 reads
			// (int)(offsetY + (height - 1) * yScale).
			int y, flipRow = 0;

			int palette0 = m_oPaletteEntries[0];
			int palette1 = m_oPaletteEntries[1];

			int x;
			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;

			if (fillOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && softMaskData == null && m_eTransparencyFlags == 0)
			{
				for (y = height - 1; y >= 0; y--)
				{
					row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

					src_index = ((((int)(offsetY + flipRow++ * yScale) * m_iStride) << 3)); // 8 firstPixel Time 8.	

					for (x = 0; x < width; x++)
					{
						bufferIndex = src_index + xCoords[x];
						*(row_0 + x) = (o[bufferIndex >> 3] & 1 << (~bufferIndex & 7)) != 0 ? palette1 : palette0;
					}
				}
				return;
			}
			int loc;
			int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);
			palette0 = tempPalette[0];
			palette1 = tempPalette[1];

			for (y = height - 1; y >= 0; y--)
			{
				bufferIndex = (int)((pBmpRect.Y + y) * (pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X);
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((((int)(offsetY + flipRow++ * yScale) * m_iStride) << 3)); // 8 firstPixel Time 8.	

				for (x = 0; x < width; x++)
				{
					loc = src_index + xCoords[x];
					if (softMaskData == null)
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x], (o[loc >> 3] & 1 << (~loc & 7)) != 0 ? palette1 : palette0, blendMode);
					}
					else
					{
						row_0[x] = APDFGraphics.DoBlend(row_0[x], softMaskData == null ? (byte)255 : softMaskData[bufferIndex + (int)x], (o[loc >> 3] & 1 << (~loc & 7)) != 0 ? palette1 : palette0, blendMode, -1);
					}
				}
			}
		}

		protected unsafe void Loop0Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale,
			int offsetX, float offsetY, int width, int height)
		{
			// Vertically mirrored form of Loop0_Mask_1Bit_NN: destination row y reads source row
			// (int)(offsetY + (height - 1 - y) * yScale) and blends with the two-argument DoBlend.
			int currPixel = offsetX;
			int[] xCoords = new int[width];
			for (int x = 0; x < width; x++)
			{
				xCoords[x] = (int)(currPixel++ * xScale);
			}

			int src_index, y, flipRow = 0;

			int palette0 = m_oPaletteEntries[0];
			int palette1 = m_oPaletteEntries[1];

			int* row_0;  // pointer to pixel 0 of 'row'

			byte[] o;

			o = m_oData;

			for (y = height - 1; y >= 0; y--)
			{
				row_0 = (int*)((byte*)bmpData.Scan0 + (y * stride)); //*row0 = pPoint's off image's (0,row)

				src_index = ((((int)(offsetY + flipRow++ * yScale) * m_iStride) << 3)); // 8 firstPixel Time 8.	

				for (int x = 0; x < width; x++)
				{
					int loc = src_index + xCoords[x];
					row_0[x] = APDFGraphics.DoBlend(row_0[x], (o[loc >> 3] & 1 << (~loc & 7)) != 0 ? palette1 : palette0);
				}
			}
		}
	}
}
