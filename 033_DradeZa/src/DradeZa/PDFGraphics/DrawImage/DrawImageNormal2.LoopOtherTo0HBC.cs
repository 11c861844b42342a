/*
 * Resamples a source image held in m_oData onto a locked 32-bit destination bitmap. Each
 * destination pixel averages every source pixel its sample box covers, and source pixels cut by
 * the box edges count in proportion to the part that is covered. LoopOther_32Bit_HBC maps each
 * destination pixel through an affine matrix and divides by the summed weight when the box leaves
 * the image. The Loop0 methods handle axis-aligned scaling of 1-bit, 8-bit indexed, 24-bit and
 * 32-bit data, computing column spans once and walking rows in increasing order. Each method picks
 * one of three write paths before its loops: a direct store, PorDuff with the blend mode, or the
 * PorDuff overload that also takes a soft-mask byte and a dim value.
 */
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics;
using DradeZa.InternalObjects;
using Mirilix.NORTEVEX.Shapes;
using Mirilix.TileStore;
using Mirilix.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing;
using DradeZa.PDFGraphics.DocumentObjects;
using DradeZa.PDFMath;
using Mirilix.NORTEVEX;
using DradeZa.Util;
using DradeZa.PDFGraphics.Filter;
using Mirilix.CCITT;
using DradeZa.PDFGraphics.Interfaces;
using DradeZa.Encryption;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Color;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageNormal2 : DrawImageTiny
	{
		/// <summary>
		/// Affine path for source pixels of four bytes in blue, green, red, alpha order. The cm
		/// matrix maps each destination pixel (offsetX + x, offsetY + y) into source coordinates,
		/// and pixels whose mapped point falls outside the m_iWidth by m_iHeight image are left as
		/// they were. pPoints must hold at least three points, because the box size comes from the
		/// edges pPoints[0] to pPoints[1] and pPoints[0] to pPoints[2].
		/// </summary>
		protected unsafe void LoopOther_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, Rectangle imageRect, float offsetX, float offsetY, int width, int height, PointF[] pPoints, int pDimValue)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			// The graphics state's soft mask is used only when the image itself is not of the
			// SMask transparency type; otherwise sMask stays null and no per-pixel mask lookup
			// happens.
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int backgroundRectWidth = backgroundRect.Width;
			// Lengths of the two destination edges of the drawn image, used only to size the
			// sample box.
			float length = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
			float length2 = GraphicUtil.LineLength(pPoints[0], pPoints[2]);
			ColorType colorType = ColorType.Simple;
			// Full is needed whenever a dim value or a mask must reach PorDuff. Mid is used when
			// only opacity or blend mode differ from the plain case. Simple is used otherwise,
			// which lets opaque pixels be stored without compositing.
			if (pDimValue != -1 || sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}
			// Source pixels per destination pixel along each edge: a 400-pixel-wide image drawn
			// over an edge 200 units long gives a box 2 source pixels wide. areaScale is the
			// reciprocal of the box area.
			float sampleWidth = (float)m_iWidth / length;
			float sampleHeight = (float)m_iHeight / length2;
			float areaScale = 1f / (sampleHeight * sampleWidth);
			// From here on the two values are half-extents of the box.
			sampleHeight /= 2f;
			sampleWidth /= 2f;
			// Scratch weights in which every entry is 1 except the fractional edge entries written
			// for the current pixel. Those edge entries are put back to 1 after the pixel is
			// drawn, since the next pixel's box may lie anywhere in the image.
			float[] rowWeights = new float[m_iHeight + 2];
			float[] colWeights = new float[m_iWidth + 2];
			for (int row = m_iHeight; row >= 0; row--)
			{
				rowWeights[row] = 1f;
			}
			for (int col = m_iWidth; col >= 0; col--)
			{
				colWeights[col] = 1f;
			}
			bool clipped = false;
			byte[] data = m_oData;
			// cm maps destination to source as srcX = m11*x + m21*y + dx and srcY = m12*x + m22*y
			// + dy.
			float m11 = cm[0];
			float m12 = cm[1];
			float m21 = cm[2];
			float m22 = cm[3];
			float dx = cm[4];
			float dy = cm[5];
			for (int y = height - 1; y >= 0; y--)
			{
				// Index of this row's first pixel in the soft mask, which is laid out row by row
				// across the full background rectangle width.
				int maskOffset = (pBmpRect.Y + y) * backgroundRectWidth + pBmpRect.X;
				// Start of the destination row; each pixel is one int with alpha in the top byte.
				int* ptr = (int*)((byte*)bmpData.Scan0 + y * stride);
				float destY = offsetY + (float)y;
				// Starts one short because it is incremented before use, so the first column maps
				// offsetX.
				float destX = offsetX - 1f;
				// The row-constant parts of the matrix product are computed once, so the inner
				// loop adds only the destX terms.
				float rowX = m21 * destY + dx;
				float rowY = m22 * destY + dy;
				for (int x = 0; x < width; x++)
				{
					destX += 1f;
					float srcX = m11 * destX + rowX;
					float srcY = m12 * destX + rowY;
					if (srcX >= 0f && srcY >= 0f && srcX < (float)m_iWidth && srcY < (float)m_iHeight)
					{
						float top = srcY - sampleHeight;
						float bottom = srcY + sampleHeight;
						int firstRow = (int)top;
						int lastRow = (int)bottom;
						// The edge weight is the part of the boundary row that the box covers: top
						// = 3.25 gives firstRow 3 with weight 0.75. A box starting in row 0 or
						// above is clamped and flagged, as is one reaching past the last row.
						if (firstRow > 0)
						{
							rowWeights[firstRow] = 1f - (top - (float)firstRow);
						}
						else
						{
							firstRow = 0;
							clipped = true;
						}
						if (lastRow < m_iHeight)
						{
							rowWeights[lastRow] = bottom - (float)lastRow;
						}
						else
						{
							lastRow = m_iHeight - 1;
							clipped = true;
						}
						// Byte offset of the first row in the source buffer, advanced by m_iStride
						// for each row summed.
						int rowOffset = firstRow * m_iStride;
						float left = srcX - sampleWidth;
						float right = srcX + sampleWidth;
						int firstCol = (int)left;
						int lastCol = (int)right;
						if (firstCol > 0)
						{
							colWeights[firstCol] = 1f - (left - (float)firstCol);
						}
						else
						{
							firstCol = 0;
							clipped = true;
						}
						if (lastCol < m_iWidth)
						{
							colWeights[lastCol] = right - (float)lastCol;
						}
						else
						{
							lastCol = m_iWidth - 1;
							clipped = true;
						}
						float blueSum = 0f;
						float greenSum = 0f;
						float redSum = 0f;
						float alphaSum = 0f;
						// An unclipped box covers its full area, so multiplying by areaScale gives
						// the average. The clipped branch below divides by the weights actually
						// summed, because part of its box was cut off.
						if (!clipped)
						{
							for (int row = firstRow; row <= lastRow; row++)
							{
								for (int col = firstCol; col <= lastCol; col++)
								{
									float weight = colWeights[col] * rowWeights[row];
									// Four bytes per source pixel: blue, green, red, alpha.
									int index = rowOffset + col * 4;
									blueSum += (float)data[index] * weight;
									greenSum += (float)data[index + 1] * weight;
									redSum += (float)data[index + 2] * weight;
									alphaSum += (float)data[index + 3] * weight;
								}
								rowOffset += m_iStride;
							}
							if (fillOpacity != 0)
							{
								// alpha ends up in bits 8 to 15, so the packing below, which
								// shifts by 256 twice more, puts it in the top byte.
								int alpha;
								if (fillOpacity == 255)
								{
									alpha = (byte)(alphaSum * areaScale) * 256;
								}
								else
								{
									alpha = (byte)(alphaSum * areaScale);
									// A fully transparent sample is skipped. Its edge weights are
									// restored first because continue bypasses the reset at the
									// end.
									if (alpha == 0)
									{
										colWeights[firstCol] = 1f;
										colWeights[lastCol] = 1f;
										rowWeights[firstRow] = 1f;
										rowWeights[lastRow] = 1f;
										continue;
									}
									if (alpha == 255)
									{
										alpha = fillOpacity * 256;
									}
									else
									{
										// The high byte of the product of two bytes approximates
										// their product over 256: alpha 128 with fillOpacity 128
										// gives 0x4000, which is 64 already in bits 8 to 15.
										alpha = alpha * fillOpacity & 0xFF00;
									}
								}
								switch (colorType)
								{
								case ColorType.Simple:
									// An opaque result is stored directly as 0xFF000000 combined
									// with the averaged red, green and blue, with no compositing.
									if (alpha == 0xFF00)
									{
										ptr[x] = -16777216 | ((int)(redSum * areaScale) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale);
									}
									else
									{
										// A partly transparent result is packed as alpha, red,
										// green, blue and composited over the existing pixel with
										// the blend mode.
										ptr[x] = APDFGraphics.PorDuff(ptr[x], ((alpha | (int)(redSum * areaScale)) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode);
									}
									break;
								case ColorType.Mid:
									ptr[x] = APDFGraphics.PorDuff(ptr[x], ((alpha | (int)(redSum * areaScale)) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode);
									break;
								case ColorType.Full:
								{
									int oldColor = ptr[x];
									// Soft-mask byte for this pixel, or 255 when there is no mask
									// and Full was chosen for the dim value.
									byte shapeOpacity = (sMask != null) ? sMask[maskOffset + x] : (byte)255;
									ptr[x] = APDFGraphics.PorDuff(oldColor, shapeOpacity, ((alpha | (int)(redSum * areaScale)) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode, pDimValue);
									break;
								}
								}
								// Restore the edge entries to 1 so that the next pixel starts from
								// uniform weights.
								colWeights[firstCol] = 1f;
								colWeights[lastCol] = 1f;
								rowWeights[firstRow] = 1f;
								rowWeights[lastRow] = 1f;
							}
						}
						else
						{
							// Sum of the weights inside the clamped box, used as the divisor in
							// place of areaScale.
							float weightSum = 0f;
							// Cleared here so the flag is worked out afresh for the next pixel.
							clipped = false;
							for (int row = firstRow; row <= lastRow; row++)
							{
								for (int col = firstCol; col <= lastCol; col++)
								{
									float weight = colWeights[col] * rowWeights[row];
									weightSum += weight;
									int index = rowOffset + col * 4;
									blueSum += (float)data[index] * weight;
									greenSum += (float)data[index + 1] * weight;
									redSum += (float)data[index + 2] * weight;
									alphaSum += (float)data[index + 3] * weight;
								}
								rowOffset += m_iStride;
							}
							if (fillOpacity != 0)
							{
								int alpha;
								if (fillOpacity == 255)
								{
									alpha = (byte)(alphaSum / weightSum) * 256;
								}
								else
								{
									alpha = (byte)(alphaSum / weightSum);
									if (alpha == 0)
									{
										colWeights[firstCol] = 1f;
										colWeights[lastCol] = 1f;
										rowWeights[firstRow] = 1f;
										rowWeights[lastRow] = 1f;
										continue;
									}
									if (alpha == 255)
									{
										alpha = fillOpacity * 256;
									}
									else
									{
										alpha = alpha * fillOpacity & 0xFF00;
									}
								}
								switch (colorType)
								{
								case ColorType.Simple:
									if (alpha == 0xFF00)
									{
										ptr[x] = -16777216 | ((int)(redSum / weightSum) * 256 | (int)(greenSum / weightSum)) * 256 | (int)(blueSum / weightSum);
									}
									else
									{
										ptr[x] = APDFGraphics.PorDuff(ptr[x], ((alpha | (int)(redSum / weightSum)) * 256 | (int)(greenSum / weightSum)) * 256 | (int)(blueSum / weightSum), blendMode);
									}
									break;
								case ColorType.Mid:
									ptr[x] = APDFGraphics.PorDuff(ptr[x], ((alpha | (int)(redSum / weightSum)) * 256 | (int)(greenSum / weightSum)) * 256 | (int)(blueSum / weightSum), blendMode);
									break;
								case ColorType.Full:
								{
									int oldColor = ptr[x];
									byte shapeOpacity = (sMask != null) ? sMask[maskOffset + x] : (byte)255;
									ptr[x] = APDFGraphics.PorDuff(oldColor, shapeOpacity, ((alpha | (int)(redSum / weightSum)) * 256 | (int)(greenSum / weightSum)) * 256 | (int)(blueSum / weightSum), blendMode, pDimValue);
									break;
								}
								}
								colWeights[firstCol] = 1f;
								colWeights[lastCol] = 1f;
								rowWeights[firstRow] = 1f;
								rowWeights[lastRow] = 1f;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Axis-aligned path for 1-bit data. Each destination pixel sums the weights of the set
		/// bits in its box and uses that share to index fwk for its colour. pDimValue does not
		/// affect which path is chosen here, and the Full path passes -1.
		/// </summary>
		protected unsafe void Loop0_1Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int backgroundRectWidth = backgroundRect.Width;
			ColorType colorType = ColorType.Simple;
			if (sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// Boxes are at least one source pixel on each side, so a magnified image samples one
			// source pixel, plus fractional neighbours, per destination pixel.
			float sampleHeight = (yScale >= 1f) ? yScale : 1f;
			float sampleWidth = (xScale >= 1f) ? xScale : 1f;
			// Maps coverage onto 0 to 100. A 2 by 2 box has area 4 and scale 25, so three fully
			// covered set bits give index 75.
			float coverageScale = 100f / (sampleWidth * sampleHeight);
			// Column spans depend only on x, so they are computed once and reused for every row.
			int[] firstCols = new int[width];
			int[] lastCols = new int[width];
			float[] firstColWeights = new float[width];
			float[] lastColWeights = new float[width];
			// rowWeights has one extra entry because lastRow can equal m_iHeight when its weight
			// is written, which happens before the clamp below.
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			for (int row = m_iHeight; row >= 0; row--)
			{
				rowWeights[row] = 1f;
			}
			for (int col = m_iWidth; col >= 0; col--)
			{
				colWeights[col] = 1f;
			}
			// Traced with xScale 2.5 and offsetX 0: pixel 0 spans columns 0 to 2 with edge weights
			// 1 and 0.5, and pixel 1 spans columns 2 to 5 with weights 0.5 and 0, so each box sums
			// to 2.5. srcX advances by sampleWidth, so each box starts where the previous one
			// ended.
			float srcX = (float)offsetX * xScale;
			for (int x = 0; x < width; x++)
			{
				float nextX = srcX + sampleWidth;
				int firstCol = (int)srcX;
				int lastCol = (int)nextX;
				firstColWeights[x] = 1f - (srcX - (float)firstCol);
				// A box running past the last column is cut at m_iWidth - 1, with full weight on
				// that column.
				if (lastCol >= m_iWidth)
				{
					lastColWeights[x] = 1f;
					lastCol = m_iWidth - 1;
				}
				else
				{
					lastColWeights[x] = nextX - (float)lastCol;
				}
				firstCols[x] = firstCol;
				lastCols[x] = lastCol;
				srcX = nextX;
			}
			float srcY = (float)offsetY;
			byte[] data = m_oData;
			for (int y = 0; y < height; y++)
			{
				int maskOffset = (pBmpRect.Y + y) * backgroundRectWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + y * stride);
				float nextY = srcY + sampleHeight;
				int firstRow = (int)srcY;
				int lastRow = (int)nextY;
				// Edge weights are written without resetting earlier ones. This works because
				// boxes advance in order: each box's first row or column is the previous box's
				// last, which is overwritten here, and interior entries are never an edge of any
				// box, so they stay 1.
				rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
				rowWeights[lastRow] = nextY - (float)lastRow;
				if (lastRow >= m_iHeight)
				{
					lastRow = m_iHeight - 1;
				}
				srcY = nextY;
				int rowOffset = firstRow * m_iStride;
				for (int x = 0; x < width; x++)
				{
					int firstCol = firstCols[x];
					int lastCol = lastCols[x];
					// Set for each pixel because neighbouring pixels share their boundary column
					// with different weights.
					colWeights[firstCol] = firstColWeights[x];
					colWeights[lastCol] = lastColWeights[x];
					int offset = rowOffset;
					float coverage = 0f;
					for (int row = firstRow; row <= lastRow; row++)
					{
						for (int col = firstCol; col <= lastCol; col++)
						{
							// Bits are packed most significant first: column 0 tests 0x80 of the
							// row's first byte, and column 9 tests 0x40 of the second byte.
							if ((data[offset + (col >> 3)] & (1 << (~col & 7))) > 0)
							{
								coverage += colWeights[col] * rowWeights[row];
							}
						}
						offset += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// The index is 0 when no covered bit is set and reaches 100 when set bits
						// carry the whole box area.
						ptr[x] = fwk[(int)(coverage * coverageScale)];
						break;
					case ColorType.Mid:
						ptr[x] = APDFGraphics.PorDuff(ptr[x], fwk[(int)(coverage * coverageScale)], blendMode);
						break;
					case ColorType.Full:
					{
						int oldColor = ptr[x];
						byte shapeOpacity = (sMask != null) ? sMask[maskOffset + x] : (byte)255;
						ptr[x] = APDFGraphics.PorDuff(oldColor, shapeOpacity, fwk[(int)(coverage * coverageScale)], blendMode, -1);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Axis-aligned path for 8-bit indexed data, in which each source byte selects a palette
		/// entry. pDimValue reaches only BuildTempPalette, and only a soft mask selects Full, which
		/// passes -1 as the dim value.
		/// </summary>
		protected unsafe void Loop0_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int backgroundRectWidth = backgroundRect.Width;
			ColorType colorType = ColorType.Simple;
			if (sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			float sampleHeight = (yScale >= 1f) ? yScale : 1f;
			float sampleWidth = (xScale >= 1f) ? xScale : 1f;
			float areaScale = 1f / (sampleWidth * sampleHeight);
			int[] firstCols = new int[width];
			int[] lastCols = new int[width];
			float[] firstColWeights = new float[width];
			float[] lastColWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			for (int row = m_iHeight; row >= 0; row--)
			{
				rowWeights[row] = 1f;
			}
			for (int col = m_iWidth; col >= 0; col--)
			{
				colWeights[col] = 1f;
			}
			float srcX = (float)offsetX * xScale;
			// Same column precomputation as in Loop0_1Bit_HBC.
			for (int x = 0; x < width; x++)
			{
				float nextX = srcX + sampleWidth;
				int firstCol = (int)srcX;
				int lastCol = (int)nextX;
				firstColWeights[x] = 1f - (srcX - (float)firstCol);
				if (lastCol >= m_iWidth)
				{
					lastColWeights[x] = 1f;
					lastCol = m_iWidth - 1;
				}
				else
				{
					lastColWeights[x] = nextX - (float)lastCol;
				}
				firstCols[x] = firstCol;
				lastCols[x] = lastCol;
				srcX = nextX;
			}
			float srcY = (float)offsetY;
			int[] palette = BuildTempPalette(fillOpacity, pDimValue);
			// These tables have 256 entries, so any byte value can be looked up. Indices at or
			// past palette.Length keep their default of zero.
			int[] redValues = new int[256];
			int[] greenValues = new int[256];
			int[] blueValues = new int[256];
			int[] alphaValues = new int[256];
			// Each colour channel is kept at its own bit position, so its averaged sum only needs
			// masking, not shifting. Alpha is kept as 0..255 and shifted back into the top byte.
			for (int i = 0; i < palette.Length; i++)
			{
				int entry = palette[i];
				blueValues[i] = (entry & 0xFF);
				greenValues[i] = (entry & 0xFF00);
				redValues[i] = (entry & 0xFF0000);
				alphaValues[i] = (int)((uint)entry >> 24);
			}
			byte[] data = m_oData;
			for (int y = 0; y < height; y++)
			{
				int maskOffset = (pBmpRect.Y + y) * backgroundRectWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + y * stride);
				float nextY = srcY + sampleHeight;
				int firstRow = (int)srcY;
				int lastRow = (int)nextY;
				rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
				rowWeights[lastRow] = nextY - (float)lastRow;
				if (lastRow >= m_iHeight)
				{
					lastRow = m_iHeight - 1;
				}
				srcY = nextY;
				int rowOffset = firstRow * m_iStride;
				for (int x = 0; x < width; x++)
				{
					int firstCol = firstCols[x];
					int lastCol = lastCols[x];
					colWeights[firstCol] = firstColWeights[x];
					colWeights[lastCol] = lastColWeights[x];
					int offset = rowOffset;
					float blueSum = 0f;
					float greenSum = 0f;
					float redSum = 0f;
					float alphaSum = 0f;
					for (int row = firstRow; row <= lastRow; row++)
					{
						for (int col = firstCol; col <= lastCol; col++)
						{
							float weight = colWeights[col] * rowWeights[row];
							blueSum += (float)blueValues[data[offset + col]] * weight;
							greenSum += (float)greenValues[data[offset + col]] * weight;
							redSum += (float)redValues[data[offset + col]] * weight;
							// Alpha is summed only for compositing paths; Simple stores an opaque
							// result.
							if (colorType != ColorType.Simple)
							{
								alphaSum += (float)alphaValues[data[offset + col]] * weight;
							}
						}
						offset += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// Masking after averaging truncates: reds 0x80 and 0x81 averaged with
						// equal weight give 0x808000, which masks to 0x800000.
						ptr[x] = -16777216 | (int)(redSum * areaScale) & 0xFF0000 | (int)(greenSum * areaScale) & 0xFF00 | (int)(blueSum * areaScale) & 0xFF;
						break;
					case ColorType.Mid:
						ptr[x] = APDFGraphics.PorDuff(ptr[x], (int)(alphaSum * areaScale) << 24 | (int)(redSum * areaScale) & 0xFF0000 | (int)(greenSum * areaScale) & 0xFF00 | (int)(blueSum * areaScale) & 0xFF, blendMode);
						break;
					case ColorType.Full:
					{
						int oldColor = ptr[x];
						byte shapeOpacity = (sMask != null) ? sMask[maskOffset + x] : (byte)255;
						ptr[x] = APDFGraphics.PorDuff(oldColor, shapeOpacity, (int)(alphaSum * areaScale) << 24 | (int)(redSum * areaScale) & 0xFF0000 | (int)(greenSum * areaScale) & 0xFF00 | (int)(blueSum * areaScale) & 0xFF, blendMode, -1);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Axis-aligned path for source pixels of three bytes in blue, green, red order. The source
		/// has no alpha, so every output pixel takes the fill opacity as its alpha.
		/// </summary>
		protected unsafe void Loop0_24Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int backgroundRectWidth = backgroundRect.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
			{
				colorType = ColorType.Mid;
			}
			// Moved into the top byte once so it can be ORed into each packed pixel; 255 becomes
			// 0xFF000000.
			fillOpacity <<= 24;
			float sampleHeight = (yScale >= 1f) ? yScale : 1f;
			float sampleWidth = (xScale >= 1f) ? xScale : 1f;
			float areaScale = 1f / (sampleWidth * sampleHeight);
			int[] firstCols = new int[width];
			int[] lastCols = new int[width];
			float[] firstColWeights = new float[width];
			float[] lastColWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			for (int row = m_iHeight; row >= 0; row--)
			{
				rowWeights[row] = 1f;
			}
			for (int col = m_iWidth; col >= 0; col--)
			{
				colWeights[col] = 1f;
			}
			float srcX = (float)offsetX * xScale;
			for (int x = 0; x < width; x++)
			{
				float nextX = srcX + sampleWidth;
				int firstCol = (int)srcX;
				int lastCol = (int)nextX;
				firstColWeights[x] = 1f - (srcX - (float)firstCol);
				if (lastCol >= m_iWidth)
				{
					lastColWeights[x] = 1f;
					lastCol = m_iWidth - 1;
				}
				else
				{
					lastColWeights[x] = nextX - (float)lastCol;
				}
				firstCols[x] = firstCol;
				lastCols[x] = lastCol;
				srcX = nextX;
			}
			float srcY = (float)offsetY;
			byte[] data = m_oData;
			for (int y = 0; y < height; y++)
			{
				int maskOffset = (pBmpRect.Y + y) * backgroundRectWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + y * stride);
				float nextY = srcY + sampleHeight;
				int firstRow = (int)srcY;
				int lastRow = (int)nextY;
				rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
				rowWeights[lastRow] = nextY - (float)lastRow;
				if (lastRow >= m_iHeight)
				{
					lastRow = m_iHeight - 1;
				}
				srcY = nextY;
				int rowOffset = firstRow * m_iStride;
				for (int x = 0; x < width; x++)
				{
					int firstCol = firstCols[x];
					int lastCol = lastCols[x];
					colWeights[firstCol] = firstColWeights[x];
					colWeights[lastCol] = lastColWeights[x];
					int offset = rowOffset;
					float blueSum = 0f;
					float greenSum = 0f;
					float redSum = 0f;
					for (int row = firstRow; row <= lastRow; row++)
					{
						for (int col = firstCol; col <= lastCol; col++)
						{
							float weight = colWeights[col] * rowWeights[row];
							// Three bytes per source pixel.
							int index = offset + col * 3;
							blueSum += (float)data[index] * weight;
							greenSum += (float)data[index + 1] * weight;
							redSum += (float)data[index + 2] * weight;
						}
						offset += m_iStride;
					}
					switch (colorType)
					{
					case ColorType.Simple:
						// Simple is chosen only when fill opacity is 255, so this store is always
						// opaque.
						ptr[x] = fillOpacity | ((int)(redSum * areaScale) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale);
						break;
					case ColorType.Mid:
						ptr[x] = APDFGraphics.PorDuff(ptr[x], fillOpacity | ((int)(redSum * areaScale) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode);
						break;
					case ColorType.Full:
					{
						int oldColor = ptr[x];
						byte shapeOpacity = (sMask != null) ? sMask[maskOffset + x] : (byte)255;
						ptr[x] = APDFGraphics.PorDuff(oldColor, shapeOpacity, fillOpacity | ((int)(redSum * areaScale) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode, pDimValue);
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Axis-aligned path for source pixels of four bytes in blue, green, red, alpha order. It
		/// combines the averaged source alpha with fill opacity as LoopOther_32Bit_HBC does, but
		/// rounds the averaged alpha.
		/// </summary>
		protected unsafe void Loop0_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = pPDFGraphics.FillOpacity;
			byte[] sMask;
			if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
			{
				sMask = pPDFGraphics.SMaskData;
			}
			else
			{
				sMask = null;
			}
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;
			Rectangle backgroundRect = pPDFGraphics.BackgroundRectangle;
			int backgroundRectWidth = backgroundRect.Width;
			ColorType colorType = ColorType.Simple;
			if (pDimValue != -1 || sMask != null)
			{
				colorType = ColorType.Full;
			}
			else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal)
			{
				colorType = ColorType.Mid;
			}
			float sampleHeight = (yScale >= 1f) ? yScale : 1f;
			float sampleWidth = (xScale >= 1f) ? xScale : 1f;
			float areaScale = 1f / (sampleWidth * sampleHeight);
			int[] firstCols = new int[width];
			int[] lastCols = new int[width];
			float[] firstColWeights = new float[width];
			float[] lastColWeights = new float[width];
			float[] rowWeights = new float[m_iHeight + 1];
			float[] colWeights = new float[m_iWidth + 1];
			for (int row = m_iHeight; row >= 0; row--)
			{
				rowWeights[row] = 1f;
			}
			for (int col = m_iWidth; col >= 0; col--)
			{
				colWeights[col] = 1f;
			}
			float srcX = (float)offsetX * xScale;
			for (int x = 0; x < width; x++)
			{
				float nextX = srcX + sampleWidth;
				int firstCol = (int)srcX;
				int lastCol = (int)nextX;
				firstColWeights[x] = 1f - (srcX - (float)firstCol);
				if (lastCol >= m_iWidth)
				{
					lastColWeights[x] = 1f;
					lastCol = m_iWidth - 1;
				}
				else
				{
					lastColWeights[x] = nextX - (float)lastCol;
				}
				firstCols[x] = firstCol;
				lastCols[x] = lastCol;
				srcX = nextX;
			}
			float srcY = (float)offsetY;
			byte[] data = m_oData;
			for (int y = 0; y < height; y++)
			{
				int maskOffset = (pBmpRect.Y + y) * backgroundRectWidth + pBmpRect.X;
				int* ptr = (int*)((byte*)bmpData.Scan0 + y * stride);
				float nextY = srcY + sampleHeight;
				int firstRow = (int)srcY;
				int lastRow = (int)nextY;
				rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
				rowWeights[lastRow] = nextY - (float)lastRow;
				if (lastRow >= m_iHeight)
				{
					lastRow = m_iHeight - 1;
				}
				srcY = nextY;
				int rowOffset = firstRow * m_iStride;
				for (int x = 0; x < width; x++)
				{
					int firstCol = firstCols[x];
					int lastCol = lastCols[x];
					colWeights[firstCol] = firstColWeights[x];
					colWeights[lastCol] = lastColWeights[x];
					int offset = rowOffset;
					float blueSum = 0f;
					float greenSum = 0f;
					float redSum = 0f;
					float alphaSum = 0f;
					for (int row = firstRow; row <= lastRow; row++)
					{
						for (int col = firstCol; col <= lastCol; col++)
						{
							float weight = colWeights[col] * rowWeights[row];
							int index = offset + col * 4;
							blueSum += (float)data[index] * weight;
							greenSum += (float)data[index + 1] * weight;
							redSum += (float)data[index + 2] * weight;
							alphaSum += (float)data[index + 3] * weight;
						}
						offset += m_iStride;
					}
					// Nothing is drawn when fill opacity is 0.
					if (fillOpacity != 0)
					{
						int alpha;
						if (fillOpacity == 255)
						{
							// Adding 0.5 rounds the averaged alpha to the nearest byte, while the
							// colour channels below still truncate.
							alpha = (byte)(alphaSum * areaScale + 0.5f) * 256;
						}
						else
						{
							alpha = (byte)(alphaSum * areaScale + 0.5f);
							if (alpha == 0)
							{
								// For a transparent sample the destination pixel is kept. No
								// weight reset is needed, because edge weights are rewritten for
								// every pixel.
								continue;
							}
							if (alpha == 255)
							{
								alpha = fillOpacity * 256;
							}
							else
							{
								alpha = alpha * fillOpacity & 0xFF00;
							}
						}
						switch (colorType)
						{
						case ColorType.Simple:
							// Only a fully opaque result bypasses PorDuff.
							if (alpha == 0xFF00)
							{
								ptr[x] = -16777216 | ((int)(redSum * areaScale) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale);
							}
							else
							{
								ptr[x] = APDFGraphics.PorDuff(ptr[x], ((alpha | (int)(redSum * areaScale)) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode);
							}
							break;
						case ColorType.Mid:
							ptr[x] = APDFGraphics.PorDuff(ptr[x], ((alpha | (int)(redSum * areaScale)) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode);
							break;
						case ColorType.Full:
						{
							int oldColor = ptr[x];
							byte shapeOpacity = (sMask != null) ? sMask[maskOffset + x] : (byte)255;
							ptr[x] = APDFGraphics.PorDuff(oldColor, shapeOpacity, ((alpha | (int)(redSum * areaScale)) * 256 | (int)(greenSum * areaScale)) * 256 | (int)(blueSum * areaScale), blendMode, pDimValue);
							break;
						}
						}
					}
				}
			}
		}
	}
}
