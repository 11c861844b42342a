/*
 * Samples an image's raw pixel buffer into a locked destination bitmap with a 270-degree rotation
 * and flip by nearest neighbour, for 8-bit indexed, 24-bit and 32-bit source data, and also
 * inspects or walks that same buffer. Each drawing loop first computes one source row offset per
 * destination column. It then steps one source column per destination row from the bottom row
 * upward, using a direct-copy path when no opacity, blend mode, dim value or soft mask applies and
 * APDFGraphics.BlendPixel otherwise. The inspection methods test the buffer for a single colour,
 * for non-zero mask bits or for a given colour, and ProcessPixels hands each pixel as packed ARGB
 * to a callback. All of them read m_oData at m_iStride bytes per row, and m_ePixelFormat selects
 * the byte layout.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageTiny : ADrawImage
	{
		private enum ClipState
		{
			none,
			contains,
			intersects,
			clipped
		}

		/// <summary>
		/// Destination column j reads source row (int)((width - 1 - offsetY - j) * yScale), and
		/// destination row i reads source column (int)(n * xScale + offsetX), where n counts rows
		/// already done from the bottom, so both axes are swapped and reversed relative to the
		/// destination.
		/// </summary>
		protected unsafe void Loop270Flip_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect,
			BitmapData bmpData, int stride, int pDimValue,
			float xScale, float yScale, float offsetX, int offsetY,
			int width, int height)
		{
			byte fillOpacity = pPDFGraphics.FillOpacity;
			// The graphics state's soft mask is used only when this image is not itself flagged as
			// an SMask; otherwise the null selects the paths without a per-pixel mask.
			byte[] SMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// One byte offset per destination column, built once so the inner loops only add; e.g.
			// width 4, offsetY 0 and yScale 2 give source rows 6, 4, 2, 0, each multiplied by
			// m_iStride after truncation.
			int iWalker = width - 1 - offsetY;
			int[] iYAdds = new int[width];
			for (int Y = 0; Y < width; Y++)
			{
				iYAdds[Y] = (int)(iWalker-- * yScale) * this.m_iStride;
			}
			int iXMod;
			int iXWalker = 0;
			int* pCol;
			byte[] data = m_oData;
			int i, j;
			// Direct copy needs full opacity, blend mode 0, no dim (-1), no soft mask and no
			// transparency flags on the image; the palette entry then replaces the destination
			// pixel outright.
			if (fillOpacity == 255 && blendMode == 0 && pDimValue == -1 && SMaskData == null && m_eTransparencyFlags == 0)
			{
				// Source Copy
				for (i = height - 1; i >= 0; i--)
				{
					// Scan0 plus i * stride is the start of destination row i; rows are filled
					// from the last upward, so source column offsetX lands in the bottom row, and
					// with xScale 0.5 the next rows read columns offsetX, offsetX, offsetX + 1.
					pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
					iXMod = (int)(iXWalker++ * xScale + offsetX);

					for (j = 0; j < width; j++)
					{
						*(pCol + j) = this.m_oPaletteEntries[data[iXMod + iYAdds[j]]];
					}
				}

				return;
			}

			// iBmpWalker indexes the soft-mask array, laid out at the background rectangle's width
			// per row, at the pixel under row i's first column shifted by pBmpRect.
			int iBmpWalker;
			// BuildTempPalette receives the fill opacity and dim value, and its result takes the
			// place of m_oPaletteEntries in both blend loops below.
			int[] tempPalette = this.BuildTempPalette(fillOpacity, pDimValue);
			// Render normally
			for (i = height - 1; i >= 0; i--)
			{
				// get start pos for row
				iBmpWalker = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
				pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
				iXMod = (int)(iXWalker++ * xScale + offsetX);
				if (SMaskData == null)
				{
					for (j = 0; j < width; j++)
					{
						*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), tempPalette[data[iXMod + iYAdds[j]]], blendMode);
					}
				}
				else
				{
					// The mask byte for each pixel is passed with -1 as the last argument; the dim
					// value reaches these pixels only through tempPalette.
					for (j = 0; j < width; j++)
					{
						*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), SMaskData != null ? SMaskData[iBmpWalker
							+ j] : ((byte)(255)),
							tempPalette[data[iXMod + iYAdds[j]]], blendMode, -1);
					}
				}
			}
		}

		/// <summary>
		/// Same rotated sampling as Loop270Flip_8Bit_NN, but with no opacity, blend mode, dim or
		/// soft mask: each sample is blended with the two-argument BlendPixel using the unmodified
		/// palette.
		/// </summary>
		protected unsafe void Loop270Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect,
			BitmapData bmpData, int stride,
			float xScale, float yScale, float offsetX, int offsetY,
			int width, int height)
		{
			int iWalker = width - 1 - offsetY;
			int[] iYAdds = new int[width];
			for (int Y = 0; Y < width; Y++)
			{
				iYAdds[Y] = (int)(iWalker-- * yScale) * this.m_iStride;
			}
			int iXMod;
			int iXWalker = 0;
			int* pCol;
			byte[] data = m_oData;
			int i, j;

			// Render normally
			for (i = height - 1; i >= 0; i--)
			{
				pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
				iXMod = (int)(iXWalker++ * xScale + offsetX);

				for (j = 0; j < width; j++)
				{
					*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), this.m_oPaletteEntries[data[iXMod + iYAdds[j]]]);
				}
			}
		}

		/// <summary>
		/// Source pixels are three bytes in blue, green, red order, so the column index is scaled
		/// by 3 while iYAdds already holds row byte offsets; each packed value is alpha, R &lt;&lt;
		/// 16, G &lt;&lt; 8, B.
		/// </summary>
		protected unsafe void Loop270Flip_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale,
			float offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			byte[] SMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iWalker = width - 1 - offsetY;
			int[] iYAdds = new int[width];
			for (int Y = 0; Y < width; Y++)
			{
				iYAdds[Y] = (int)(iWalker-- * yScale) * this.m_iStride;
			}
			int iXMod;
			int iXWalker = 0;
			int* pCol;
			byte[] data = m_oData;
			int i, j;
			// Fast path writes opaque pixels with alpha forced to 0xff and no blending; unlike the
			// 8-bit loop it does not look at m_eTransparencyFlags.
			if (fillOpacity == 255 && blendMode == 0 && pDimValue == -1 && SMaskData == null)
			{
				for (i = height - 1; i >= 0; i--)
				{
					pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
					iXMod = (int)(iXWalker++ * xScale + offsetX) * 3;

					for (j = 0; j < width; j++)
					{
						*(pCol + j) = unchecked((int)0xff000000) | (data[iXMod + iYAdds[j] + 2] << 16) |
									 (data[iXMod + iYAdds[j] + 1] << 8) | (data[iXMod + iYAdds[j]]);
					}
				}

				return;
			}

			if (pDimValue == -1 && SMaskData == null)
			{
				// Fill opacity moves into the alpha byte, e.g. 128 becomes 0x80000000, and is ORed
				// onto every sample before blending with the blend mode.
				fillOpacity = fillOpacity << 24;
				for (i = height - 1; i >= 0; i--)
				{
					pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
					iXMod = (int)(iXWalker++ * xScale + offsetX) * 3;
					for (j = 0; j < width; j++)
					{
						*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), fillOpacity | (data[iXMod + iYAdds[j] + 2] << 16) |
									 (data[iXMod + iYAdds[j] + 1] << 8) | (data[iXMod + iYAdds[j]]), blendMode);
					}
				}

				return;
			}

			// Remaining case, a dim value or a soft mask is present: each pixel gets the mask
			// byte, or 255 without a mask, the dim value, and the same shifted opacity as alpha.
			fillOpacity = fillOpacity << 24;
			int iBmpWalker;
			for (i = height - 1; i >= 0; i--)
			{
				// get start pos for row
				iBmpWalker = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
				pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
				iXMod = (int)(iXWalker++ * xScale + offsetX) * 3;

				for (j = 0; j < width; j++)
				{
					*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), SMaskData != null ? SMaskData[iBmpWalker + j] : ((byte)(255)),
						fillOpacity | (data[iXMod + iYAdds[j] + 2] << 16) |
										 (data[iXMod + iYAdds[j] + 1] << 8) | (data[iXMod + iYAdds[j]]), blendMode, pDimValue);
				}
			}
		}

		/// <summary>
		/// Source pixels are four bytes B, G, R, A; four paths follow, chosen by fill opacity,
		/// blend mode, dim value and soft mask, and each keeps the stored alpha unless it combines
		/// it with fill opacity.
		/// </summary>
		protected unsafe void Loop270Flip_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData,
			int stride, int pDimValue, float xScale, float yScale,
			float offsetX, int offsetY, int width, int height)
		{
			int fillOpacity = (int)pPDFGraphics.FillOpacity;
			byte[] SMaskData = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iWalker = width - 1 - offsetY;
			int[] iYAdds = new int[width];
			for (int Y = 0; Y < width; Y++)
			{
				iYAdds[Y] = (int)(iWalker-- * yScale) * this.m_iStride;
			}
			int iXMod;
			int iXWalker = 0;
			int* pCol;
			int iPixel;
			byte[] data = m_oData;
			int i, j;
			if (fillOpacity == 255 && blendMode == 0 && pDimValue == -1 && SMaskData == null)
			{
				for (i = height - 1; i >= 0; i--)
				{
					pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
					iXMod = (int)(iXWalker++ * xScale + offsetX) * 4;

					for (j = 0; j < width; j++)
					{
						iPixel = iXMod + iYAdds[j];
						// Fully opaque source pixels are written directly; any lower alpha goes
						// through BlendPixel so the destination shows through.
						if (data[iPixel + 3] == 255)
						{
							*(pCol + j) = unchecked((int)0xff000000) | (data[iPixel + 2] << 16) |
										 (data[iPixel + 1] << 8) | (data[iPixel]);
						}
						else
						{
							*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), (data[iPixel + 3] << 24) | (data[iPixel + 2] << 16) |
																	 (data[iPixel + 1] << 8) | (data[iPixel]), blendMode);
						}
					}
				}

				return;
			}

			if (pDimValue == -1 && SMaskData == null)
			{
				// Opacity is kept at bits 16 to 23 so that multiplying by an 8-bit alpha leaves
				// the product's high byte in the alpha position: alpha 128 times opacity 128 is
				// 16384, shifted 0x40000000, so alpha 64 after masking.
				fillOpacity = fillOpacity << 16;
				for (i = height - 1; i >= 0; i--)
				{
					pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
					iXMod = (int)(iXWalker++ * xScale + offsetX) * 4;
					for (j = 0; j < width; j++)
					{
						iPixel = iXMod + iYAdds[j];
						// 0xff0000 means fill opacity 255, which reaches this path only with a
						// non-zero blend mode, so the source alpha is used unchanged.
						if (fillOpacity == unchecked((int)0xff0000))
						{
							*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j),
								(data[iPixel + 3] << 24) | (data[iPixel + 2] << 16) | (data[iPixel + 1] << 8) | (data[iPixel]), blendMode);
							continue;
						}

						// With source alpha 255 the combined alpha is just the fill opacity,
						// shifted the remaining 8 bits into the top byte.
						if (data[iPixel + 3] == 255)
						{
							// alpha = 255
							*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), (fillOpacity << 8) | (data[iPixel + 2] << 16) |
									 (data[iPixel + 1] << 8) | (data[iPixel]), blendMode);
						}
						else
						{
							*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j),
									((data[iPixel + 3] * fillOpacity) & unchecked((int)0xff000000)) | (data[iPixel + 2] << 16) |
									 (data[iPixel + 1] << 8) | (data[iPixel]), blendMode);

						}
					}
				}

				return;
			}

			// Only the dim value differs from the plain case here, so fillOpacity is still
			// unshifted; the mask argument is a constant 255 and the source alpha passes through.
			if (fillOpacity == 255 && SMaskData == null)
			{
				for (i = height - 1; i >= 0; i--)
				{
					pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
					iXMod = (int)(iXWalker++ * xScale + offsetX) * 4;
					for (j = 0; j < width; j++)
					{
						iPixel = iXMod + iYAdds[j];
						*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), (byte)(255),
									((data[iPixel + 3] << 24) | (data[iPixel + 2] << 16) |
									 (data[iPixel + 1] << 8) | (data[iPixel])), blendMode, pDimValue);
					}
				}

				return;
			}

			// General case with a soft mask, and possibly dim or partial opacity: alpha is the
			// same product of source alpha and opacity as above, and the mask byte comes from
			// iBmpWalker plus column j.
			fillOpacity = fillOpacity << 16;
			int iBmpWalker;
			for (i = height - 1; i >= 0; i--)
			{

				// get start pos for row
				iBmpWalker = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
				pCol = (int*)((byte*)bmpData.Scan0 + (i * stride));
				iXMod = (int)(iXWalker++ * xScale + offsetX) * 4;

				for (j = 0; j < width; j++)
				{
					iPixel = iXMod + iYAdds[j];

					*(pCol + j) = APDFGraphics.BlendPixel(*(pCol + j), SMaskData != null ? SMaskData[iBmpWalker + j] : ((byte)(255)),
									((data[iPixel + 3] * fillOpacity) & unchecked((int)0xff000000)) | (data[iPixel + 2] << 16) |
									 (data[iPixel + 1] << 8) | (data[iPixel]), blendMode, pDimValue);
				}
			}
		}

		#region Image Inspection
		/// <summary>
		/// Images over 1024 pixels report transparency without scanning, e.g. 32 by 32 is scanned
		/// but 33 by 32 is not; only 1-bit data is scanned, where any non-zero byte, padding
		/// included, counts, and other formats return true.
		/// </summary>
		internal override bool CheckImageMaskForTransparency()
		{
			if ((this.m_iWidth * this.m_iHeight) > (1024))
				return true;
			switch (this.m_ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					int iLength = this.m_oData.Length;
					for (int i = 0; i < iLength; i++)
					{
						if (this.m_oData[i] != 0)
							return true;
					}
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Reports whether every pixel equals the first and gives its colour; pColor stays white
		/// whenever false is returned, including for images under 16 pixels in either dimension.
		/// </summary>
		public override bool IsSolidColor(out System.Drawing.Color pColor)
		{
			pColor = System.Drawing.Color.White;
			int i, j, h, w = this.m_iWidth, iPos;
			byte R, G, B;
			if (w < 16)
				return false;
			if ((h = this.m_iHeight) < 16)
				return false;

			iPos = 0;
			switch (this.m_ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					// iLength is the bytes holding pixels per row and iOffset the pixels used in a
					// partial last byte, e.g. width 20 gives 3 bytes with 4 pixels in the last.
					int iLength = (w / 8) + (w % 8 == 0 ? 0 : 1);
					int iOffset = w % 8;

					R = this.m_oData[0];
					// Only a first byte of all zeros or all ones can begin a solid image; a mixed
					// first byte returns false at once.
					switch (R)
					{
						//we might be fast, let's check some things
						case 0:
						case 255:
							byte bMask = 0x00;
							int iLast;
							iLast = iLength - 1;

							if (iOffset > 0)
							{
								switch (R)
								{
									case 0:
										// Pixels sit most significant bit first, so for width 20
										// (iOffset 4) 2 << 3 is 16 and the masks are 0xF0, the
										// used bits, when testing for zeros and 0x0F, the padding
										// bits, when testing for ones.
										bMask = (byte)(255 - ((2 << (7 - iOffset)) - 1));
										break;
									case 255:
										bMask = (byte)((2 << (7 - iOffset)) - 1);
										break;
								}
							}

							for (i = h - 1; i >= 0; i--)
							{
								iPos = i * this.m_iStride;
								for (j = 0; j < iLength; j++)
								{
									B = this.m_oData[j + iPos];
									// The partial last byte compares only its used bits, so
									// padding bits never break a match.
									if (j == iLast && iOffset > 0)
									{
										switch (R)
										{
											case 0:
												if ((B & bMask) == 0)
													continue;
												else
													return false;
											case 255:
												if ((B | bMask) == 255)
													continue;
												else
													return false;
										}
									}
									if (B != R)
										return false;
								}
							}

							// All-zero data maps to palette entry 0 and all-one data to entry 1.
							pColor = System.Drawing.Color.FromArgb(this.m_oPaletteEntries[R & 0x01]);
							return true;
					}

					return false;
				case PixelFormat.Format8bppIndexed:
					R = this.m_oData[0];
					// Each row is compared only up to the width, so padding bytes up to the stride
					// are ignored.
					for (i = h - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (j = 0; j < w; j++)
						{
							if (R != this.m_oData[j + iPos])
								return false;
						}
					}
					pColor = System.Drawing.Color.FromArgb(this.m_oPaletteEntries[R]);
					return true;
				case PixelFormat.Format24bppRgb:
					R = this.m_oData[2];
					G = this.m_oData[1];
					B = this.m_oData[0];
					int i2;
					for (i = h - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (j = 0; j < w; j++)
						{
							// i2 is the pixel's first byte, 3 * j past the row start, and the
							// pre-increments walk it through green and red.
							i2 = iPos + (j << 1) + j;
							if (B != this.m_oData[i2] ||
								G != this.m_oData[++i2] ||
								R != this.m_oData[++i2])
								return false;
						}
					}
					pColor = System.Drawing.Color.FromArgb(R, G, B);
					return true;
				case PixelFormat.Format32bppArgb:
					// Any pixel whose alpha is not 255, starting with the first, makes the image
					// not solid.
					if (this.m_oData[3] != 255)
						return false;

					R = this.m_oData[2];
					G = this.m_oData[1];
					B = this.m_oData[0];
					for (i = h - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (j = 0; j < w; j++)
						{
							i2 = iPos + (j << 2);
							if (B != this.m_oData[i2] ||
								G != this.m_oData[++i2] ||
								R != this.m_oData[++i2] ||
								this.m_oData[++i2] != 255)
								return false;
						}
					}
					pColor = System.Drawing.Color.FromArgb(R, G, B);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Tolerant variant: 1-bit and 8-bit data still need an exact match, while each 24- and
		/// 32-bit channel may differ from the first pixel's by up to pColorPlay, e.g. with 2 a
		/// first blue of 100 accepts 98 to 102; pSizeLimit lowers the minimum size to 8, and
		/// without it no size is rejected.
		/// </summary>
		public override bool IsSolidColor(out System.Drawing.Color pColor, int pColorPlay, bool pSizeLimit)
		{
			pColor = System.Drawing.Color.White;
			int i, j, h = this.m_iHeight, w = this.m_iWidth, iPos;
			byte R, G, B;
			if (pSizeLimit)
			{

				if (w < 8)
					return false;
				if (h < 8)
					return false;
			}

			iPos = 0;
			switch (this.m_ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					int iLength = (w / 8) + (w % 8 == 0 ? 0 : 1);
					int iOffset = w % 8;

					R = this.m_oData[0];
					switch (R)
					{
						//we might be fast, let's check some things
						case 0:
						case 255:
							byte bMask = 0x00;
							int iLast;
							iLast = iLength - 1;

							if (iOffset > 0)
							{
								switch (R)
								{
									case 0:
										bMask = (byte)(255 - ((2 << (7 - iOffset)) - 1));
										break;
									case 255:
										bMask = (byte)((2 << (7 - iOffset)) - 1);
										break;
								}
							}

							for (i = h - 1; i >= 0; i--)
							{
								iPos = i * this.m_iStride;
								for (j = 0; j < iLength; j++)
								{
									B = this.m_oData[j + iPos];
									if (j == iLast && iOffset > 0)
									{
										switch (R)
										{
											case 0:
												if ((B & bMask) == 0)
													continue;
												else
													return false;
											case 255:
												if ((B | bMask) == 255)
													continue;
												else
													return false;
										}
									}
									if (B != R)
										return false;
								}
							}

							pColor = System.Drawing.Color.FromArgb(this.m_oPaletteEntries[R & 0x01]);
							return true;
					}

					return false;
				case PixelFormat.Format8bppIndexed:
					R = this.m_oData[0];
					for (i = h - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (j = 0; j < w; j++)
						{
							if (R != this.m_oData[j + iPos])
								return false;
						}
					}
					pColor = System.Drawing.Color.FromArgb(this.m_oPaletteEntries[R]);
					return true;
				case PixelFormat.Format24bppRgb:
					R = this.m_oData[2];
					G = this.m_oData[1];
					B = this.m_oData[0];
					int i2;
					for (i = h - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (j = 0; j < w; j++)
						{
							i2 = iPos + (j << 1) + j;
							if (Math.Abs(B - this.m_oData[i2]) > pColorPlay ||
								Math.Abs(G - this.m_oData[++i2]) > pColorPlay ||
								Math.Abs(R - this.m_oData[++i2]) > pColorPlay)
								return false;
						}
					}
					pColor = System.Drawing.Color.FromArgb(R, G, B);
					return true;
				case PixelFormat.Format32bppArgb:

					R = this.m_oData[2];
					G = this.m_oData[1];
					B = this.m_oData[0];
					for (i = h - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (j = 0; j < w; j++)
						{
							i2 = iPos + (j << 2);
							// Alpha is not compared here, and the colour returned is the first
							// pixel's, not an average.
							if (Math.Abs(B - this.m_oData[i2]) > pColorPlay ||
								Math.Abs(G - this.m_oData[++i2]) > pColorPlay ||
								Math.Abs(R - this.m_oData[++i2]) > pColorPlay)
								return false;
						}
					}
					pColor = System.Drawing.Color.FromArgb(R, G, B);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when some pixel matches pColor: for 1-bit data pColor 0 looks for any clear
		/// bit and any other value for any set bit, for 8-bit data it is a palette index, for
		/// 24-bit a 0xRRGGBB value and for 32-bit a 0xAARRGGBB value; images narrower than 8 pixels
		/// return false without scanning.
		/// </summary>
		private bool hasColorChannel(int pColor)
		{
			if (this.m_iWidth < 8)
				return false;
			int iPos = 0;
			switch (this.m_ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					int iLength = (this.m_iWidth / 8) + (this.m_iWidth % 8 == 0 ? 0 : 1);
					int iOffset = this.m_iWidth % 8;

					// The target is inverted so the scan below can reuse the all-same-byte test: a
					// byte that is not entirely the opposite bit holds a pixel of the wanted bit.
					if (pColor == 0)
						pColor = 255;
					else
						pColor = 0;

					byte bMask = 0x00;
					int iLast = iLength - 1;
					if (iOffset > 0)
					{
						switch (pColor)
						{
							case 0:
								bMask = (byte)(255 - ((2 << (7 - iOffset)) - 1));
								break;
							case 255:
								bMask = (byte)((2 << (7 - iOffset)) - 1);
								break;
						}
					}

					for (int i = this.m_iHeight - 1; i >= 0; i--)
					{
						iPos = i * this.m_iStride;
						for (int j = 0; j < iLength; j++)
						{
							if (j == iLast && iOffset > 0)
							{
								switch (pColor)
								{
									case 0:
										if ((this.m_oData[j + iPos] & bMask) == 0)
											continue;
										else
											return true;
									case 255:
										if ((this.m_oData[j + iPos] | bMask) == 255)
											continue;
										else
											return true;
								}
							}

							if (this.m_oData[j + iPos] != pColor)
								return true;
						}
					}

					break;
				case PixelFormat.Format8bppIndexed:
					for (int i = 0; i < this.m_iHeight; i++)
					{
						iPos = i * this.m_iStride;
						// This scans only the pixels of the row, so padding bytes after the last
						// pixel are not matched.
						for (int j = 0; j < this.m_iWidth; j++)
						{
							if (this.m_oData[iPos + j] == pColor)
								return true;
						}
					}
					break;
				case PixelFormat.Format24bppRgb:
					for (int i = 0; i < this.m_iHeight; i++)
					{
						iPos = i * this.m_iStride;
						for (int j = 0; j < this.m_iWidth; j++)
						{
							// Bytes are combined red, green, blue into an int with no alpha, so
							// pColor must have a zero top byte to match.
							if (((this.m_oData[iPos + (j * 3) + 2] << 8 | this.m_oData[iPos + (j * 3) + 1]) << 8 |
								this.m_oData[iPos + (j * 3)]) == pColor)
								return true;
						}
					}

					break;
				case PixelFormat.Format32bppArgb:
					for (int i = 0; i < this.m_iHeight; i++)
					{
						iPos = i * this.m_iStride;
						for (int j = 0; j < this.m_iWidth; j++)
						{
							if ((((this.m_oData[iPos + (j << 2) + 3] << 8 | this.m_oData[iPos + (j << 2) + 2]) << 8 |
								this.m_oData[iPos + (j << 2) + 1]) << 8 | this.m_oData[iPos + (j << 2)]) == pColor)
								return true;
						}
					}
					break;
			}
			return false;
		}
		#endregion

		#region Image Iterating

		/// <summary>
		/// Calls pProcessor with x, y and a packed ARGB value for each pixel and stops as soon as
		/// it returns false; a null processor does nothing. 1-bit rows are visited from the bottom
		/// up, other formats from the top down.
		/// </summary>
		public override void ProcessPixels(ADrawImage.ProcessPixel pProcessor)
		{
			if (pProcessor == null)
				return;
			int iPos = 0;
			switch (this.m_ePixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					// A clear bit maps to palette entry 0 and a set bit to entry 1.
					int white = this.m_oPaletteEntries[0];

					int black = this.m_oPaletteEntries[1];

					for (int i = this.m_iHeight - 1; i >= 0; i--)
					{
						int relX = 0;
						iPos = i * this.m_iStride;
						for (int j = 0; j < this.m_iStride; j++)
						{
							byte pCol = this.m_oData[j + iPos];
							// Bits are read from the high end by shifting left; relX stops at the
							// image width so padding bits in the last byte are never reported.
							for (int iCur = 0; relX < this.m_iWidth && iCur < 8; iCur++)
							{
								if (!pProcessor(((j * 8) + iCur), i, (pCol & 0x80) == 0 ? white : black))
									return;
								++relX;
								pCol <<= 1;
							}
						}
					}

					break;
				case PixelFormat.Format8bppIndexed:

					for (int i = 0; i < this.m_iHeight; i++)
					{
						iPos = i * this.m_iStride;
						for (int j = 0; j < this.m_iWidth; j++)
						{
							byte b = this.m_oData[iPos + j];
							int rgb = m_oPaletteEntries[b];

							if (!pProcessor(j, i, rgb))
								return;
						}
					}

					break;
				case PixelFormat.Format24bppRgb:
					for (int i = 0; i < this.m_iHeight; i++)
					{
						iPos = i * this.m_iStride;
						for (int j = 0; j < this.m_iWidth; j++)
						{
							byte B = this.m_oData[iPos + (j * 3)];
							byte G = this.m_oData[iPos + (j * 3) + 1];
							byte R = this.m_oData[iPos + (j * 3) + 2];

							// 24-bit pixels carry no alpha, so 0xff is supplied.
							int rgb = unchecked((int)(0xff000000 | (R << 16) | (G << 8) | B));
							if (!pProcessor(j, i, rgb))
								return;
						}
					}

					break;
				case PixelFormat.Format32bppArgb:

					for (int i = 0; i < this.m_iHeight; i++)
					{
						iPos = i * this.m_iStride;
						for (int j = 0; j < this.m_iWidth; j++)
						{
							byte B = this.m_oData[iPos + (j << 2)];
							byte G = this.m_oData[iPos + (j << 2) + 1];
							byte R = this.m_oData[iPos + (j << 2) + 2];
							byte A = this.m_oData[iPos + (j << 2) + 3];

							int rgb = unchecked((int)((A << 24) | (R << 16) | (G << 8) | B));
							if (!pProcessor(j, i, rgb))
								return;
						}
					}
					break;
			}

			return;
		}

		#endregion
	}
}
