/*
 * Inspects and exports the pixel buffer m_oData of DrawImageTiny, reading it row by row with
 * m_iStride as the byte distance between rows. IsSolidColor checks whether every pixel matches the
 * first one, either exactly or within a per-channel tolerance, and reports that color.
 * CheckForValue checks whether any pixel holds a given palette index or packed color. The other
 * members save through a native GDI bitmap, give row byte offsets and hand out copies of the
 * default palettes for indexed formats.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.ColorSpaces;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	//each 'tiny' presents a custom little pixel plotter
	public partial class DrawImageTiny : IRenderableBitmapGDI
	{
		private enum ClipState
		{
			none = 0,
			contains,
			intersects,
			clipped
		};

		/// <summary>
		/// Kind of transparency attached to the image. DrawImageTiny1x1 treats any value other than
		/// None as needing blending, and it ignores graphics mask data when the value is SMask.
		/// </summary>
		protected internal enum MaskType
		{
			None,
			ColorMask,
			Simple,
			SMask
		};

		/// <summary>
		/// Exact test: each pixel is compared with the first one, and for 32-bit data every alpha
		/// must also be 255, so any transparency makes the image non-solid. pColor stays white
		/// whenever the result is false, and formats outside the four handled here return false.
		/// </summary>
		public bool IsSolidColor(out BBColor pColor)
		{
			pColor = BBColor.White;
			var iWidth = m_iWidth;
			var iHeight = m_iHeight;

			int iPos = 0, pos = 0;
			byte bC0, bC1, bC2;

			switch (m_ePDFPixelFormat)
			{
				case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
					{
						// Bytes per 1-bit row: for example width 13 gives 1 + 1 = 2 bytes, with
						// iRem1 = 5 pixels in the last byte.
						var iBytes = iWidth / 8 + ((iWidth % 8 != 0) ? 1 : 0);
						var iRem1 = iWidth % 8;
						bC0 = m_oData[0];
						// Only a first byte of all zeros or all ones can start a solid run; any
						// other value returns false.
						switch (bC0)
						{
							case 0x00:
							case 0xff:
								{
									byte bMask = 0;
									var iCol = iBytes - 1;
									// Pixels fill the last byte from the high bit, so the padding
									// bits must be ignored. With iRem1 = 5, an all-zero image
									// masks in the used bits 0xF8 and checks that they are clear,
									// while an all-one image ORs in the padding 0x07 and checks
									// that the result is 0xff.
									if (iRem1 > 0)
									{
										if (bC0 == 0)
											bMask = (byte)(0xff - ((1 << (8 - iRem1)) - 1));
										else if (bC0 == 0xff)
											bMask = (byte)((1 << (8 - iRem1)) - 1);
									}
									for (int iRow = iHeight - 1; iRow >= 0; iRow--)
									{
										iPos = iRow * m_iStride;
										for (int col = 0; col < iBytes; col++)
										{
											bC1 = m_oData[col + iPos];
											if (col == iCol && iRem1 > 0)
											{
												if (bC0 == 0)
												{
													if ((bC1 & bMask) == 0)
														continue;
												}
												else if (bC0 == 0xff)
												{
													if ((bC1 | bMask) == 0xff)
														continue;
												}
												return false;
											}
											else if (bC1 != bC0)
												return false;
										}
									}
									// bC0 & 1 maps 0x00 to palette entry 0 and 0xff to entry 1.
									pColor = BBColor.FromArgb(m_oPaletteEntries[bC0 & 1]);
									return true;
								}
						}
						return false;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
					{
						bC0 = m_oData[0];
						for (int iRow = iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int col = 0; col < iWidth; col++)
								if (bC0 != m_oData[col + iPos])
									return false;
						}
						pColor = BBColor.FromArgb(m_oPaletteEntries[bC0]);
						return true;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
					{
						// Pixels are stored as blue, green, red, so bC0 holds red and bC2 holds
						// blue.
						bC0 = m_oData[2];
						bC1 = m_oData[1];
						bC2 = m_oData[0];
						for (int iRow = iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int col = 0; col < iWidth; col++)
							{
								pos = iPos + col * 3;
								if (bC2 != m_oData[pos] || bC1 != m_oData[pos + 1] || bC0 != m_oData[pos + 2])
									return false;
							}
						}
						pColor = BBColor.FromArgb(bC0, bC1, bC2);
						return true;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
					{
						if (m_oData[3] != 255)
							return false;
						bC0 = m_oData[2];
						bC1 = m_oData[1];
						bC2 = m_oData[0];
						pos = 0;
						for (int iRow = iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int col = 0; col < iWidth; col++)
							{
								pos = iPos + col * 4;
								if (bC2 != m_oData[pos] || bC1 != m_oData[pos + 1] || bC0 != m_oData[pos + 2] || m_oData[pos + 3] != 255)
									return false;
							}
						}
						pColor = BBColor.FromArgb(bC0, bC1, bC2);
						return true;
					}
			}
			return false;
		}

		/// <summary>
		/// Tolerant variant: each color channel may differ from the first pixel by at most
		/// pColorPlay, and alpha is never compared. For example, a first red of 200 with pColorPlay
		/// 4 accepts reds from 196 to 204. With pSizeLimit set, images under 8 pixels in either
		/// dimension are rejected at once. 1-bit and 8-bit data are still compared exactly, and
		/// other formats return false.
		/// </summary>
		public bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit)
		{
			pColor = BBColor.White;
			var iWidth = m_iWidth;
			var iHeight = m_iHeight;
			if (pSizeLimit)
			{
				if (iWidth < 8 || iHeight < 8)
					return false;
			}
			int pos, iPos = 0;
			byte bC0, bC1, bC2;

			switch (m_ePDFPixelFormat)
			{
				default:
					return false;
				case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
					{
						var iBytes = iWidth / 8 + ((iWidth % 8 != 0) ? 1 : 0);
						var iRem1 = iWidth % 8;
						bC0 = m_oData[0];
						switch (bC0)
						{
							case 0x00:
							case 0xff:
								{
									var iCol = iBytes - 1;
									byte bMask = 0;
									if (iRem1 > 0)
									{
										if (bC0 == 0)
											bMask = (byte)(0xff - ((1 << (8 - iRem1)) - 1));
										else if (bC0 == 0xff)
											bMask = (byte)((1 << (8 - iRem1)) - 1);
									}
									for (int iRow = iHeight - 1; iRow >= 0; iRow--)
									{
										iPos = iRow * m_iStride;
										for (int col = 0; col < iBytes; col++)
										{
											bC1 = m_oData[col + iPos];
											if (col == iCol && iRem1 > 0)
											{
												if (bC0 == 0)
												{
													if ((bC1 & bMask) == 0)
														continue;
												}
												else if (bC0 == 0xff)
												{
													if ((bC1 | bMask) == 0xff)
														continue;
												}
												return false;
											}
											else if (bC1 != bC0)
												return false;
										}
									}
									pColor = BBColor.FromArgb(m_oPaletteEntries[bC0 & 1]);
									return true;
								}
						}
						return false;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
					{
						bC0 = m_oData[0];
						for (int iRow = iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int col = 0; col < iWidth; col++)
								if (bC0 != m_oData[col + iPos])
									return false;
						}
						pColor = BBColor.FromArgb(m_oPaletteEntries[bC0]);
						return true;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
					{
						bC0 = m_oData[2];
						bC1 = m_oData[1];
						bC2 = m_oData[0];
						for (int iRow = iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int col = 0; col < iWidth; col++)
							{
								pos = iPos + col * 3;
								if (Math.Abs(bC2 - m_oData[pos]) > pColorPlay ||
									Math.Abs(bC1 - m_oData[pos + 1]) > pColorPlay ||
									Math.Abs(bC0 - m_oData[pos + 2]) > pColorPlay)
									return false;
							}
						}
						pColor = BBColor.FromArgb(bC0, bC1, bC2);
						return true;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
					{
						bC0 = m_oData[2];
						bC1 = m_oData[1];
						bC2 = m_oData[0];
						for (int iRow = iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int col = 0; col < iWidth; col++)
							{
								pos = iPos + col * 4;
								if (Math.Abs(bC2 - m_oData[pos]) > pColorPlay ||
									Math.Abs(bC1 - m_oData[pos + 1]) > pColorPlay ||
									Math.Abs(bC0 - m_oData[pos + 2]) > pColorPlay)
									return false;
							}
						}
						pColor = BBColor.FromArgb(bC0, bC1, bC2);
						return true;
					}
			}
		}

		/// <summary>
		/// Returns true as soon as one pixel equals pValue. That is a palette index for 8-bit data,
		/// R &lt;&lt; 16 | G &lt;&lt; 8 | B for 24-bit data, and A &lt;&lt; 24 | R &lt;&lt; 16 | G
		/// &lt;&lt; 8 | B for 32-bit data. For 1-bit data, pValue 0 looks for a 0 pixel and any
		/// other value looks for a 1 pixel.
		/// </summary>
		private bool CheckForValue(int pValue)
		{
			int iPos = 0;
			switch (m_ePDFPixelFormat)
			{
				case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
					{
						var iBytes = m_iWidth / 8 + ((m_iWidth % 8 != 0) ? 1 : 0);
						var iOddSides = m_iWidth % 8;
						// Swaps pValue to the fill that holds none of the wanted pixels (0xff when
						// looking for zeros), so any used bit that differs from it is a hit.
						pValue = pValue == 0 ? 0xff : 0x000;
						byte bMask = 0;
						var iCol = iBytes - 1;
						// Uses the same last-byte masking as IsSolidColor, so padding bits never
						// count as hits.
						if (iOddSides > 0)
						{
							if (pValue == 0)
								bMask = (byte)(0xff - ((1 << (8 - iOddSides)) - 1));
							else if (pValue == 0xff)
								bMask = (byte)((1 << (8 - iOddSides)) - 1);
						}
						for (int iRow = m_iHeight - 1; iRow >= 0; iRow--)
						{
							iPos = iRow * m_iStride;
							for (int iCurrentRow = 0; iCurrentRow < iBytes; iCurrentRow++)
							{
								if (iCurrentRow == iCol && iOddSides > 0)
								{
									if (pValue == 0)
									{
										if ((m_oData[iCurrentRow + iPos] & bMask) == 0)
											continue;
										else
											return true;
									}
									else if (pValue == 0xff)
									{
										if ((m_oData[iCurrentRow + iPos] | bMask) == 0xff)
											continue;
										else
											return true;
									}
								}
								else if (m_oData[iCurrentRow + iPos] != pValue)
									return true;
							}
						}
						break;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
					{
						for (int y = 0; y < m_iHeight; y++)
						{
							iPos = y * m_iStride;
							for (int x = 0; x < m_iWidth; x++)
								if (m_oData[iPos + x] == pValue)
									return true;
						}
						break;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
					{
						int iCurrent, z;
						for (int x = 0; x < m_iHeight; x++)
						{
							iPos = x * m_iStride;
							for (int y = 0; y < m_iWidth; y++)
							{
								z = y * 3;
								// Bytes B, G and R at offsets 0, 1 and 2 combine into 0xRRGGBB;
								// for example B 0x10, G 0x20 and R 0x30 give 0x302010.
								iCurrent = (((m_oData[iPos + z + 2] << 8) |
									m_oData[iPos + z + 1]) << 8) |
									m_oData[iPos + z];
								if (iCurrent == pValue)
									return true;
							}
						}
						break;
					}
				case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
					{
						int iCurrent, z;
						for (int x = 0; x < m_iHeight; x++)
						{
							iPos = x * m_iStride;
							for (int y = 0; y < m_iWidth; y++)
							{
								z = y * 4;
								iCurrent = (((((m_oData[iPos + z + 3] << 8) |
									m_oData[iPos + z + 2]) << 8) |
									m_oData[iPos + z + 1]) << 8) |
									m_oData[iPos + z];
								if (iCurrent == pValue)
									return true;
							}
						}
						break;
					}
			}
			return false;
		}

		public void Save(Stream pStream, PDFGraphicsTypes.PDFImageFormat pImageFormat)
		{
			// The temporary native bitmap is disposed once it has been written.
			using (var oBitmap = GetNativeBitmap())
				oBitmap.Save(pStream, pImageFormat);
		}

		public int GetScanLinePosition(int pLineIndex)
		{
			// Byte offset where a row starts in m_oData; for example row 3 with stride 40 starts
			// at 120.
			return pLineIndex * this.m_iStride;
		}

		public string PaletteEntriesAsString
		{ get { return PDFBitmap.GetPaletteEntriesAsString(PaletteEntries); } }

		public bool IsStrideBroken()
		{
			// Always reports false.
			return false;
		}

		public static int[] BuildPaletteArray(PDFGraphicsTypes.PDFPixelFormat pFormat)
		{
			switch (pFormat)
			{
				case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
					// Returns a clone, so a caller can change its palette without changing the
					// shared static table. Formats without a palette get null.
					return BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
				case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
					return BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
			}
			return null;
		}
	}
}
