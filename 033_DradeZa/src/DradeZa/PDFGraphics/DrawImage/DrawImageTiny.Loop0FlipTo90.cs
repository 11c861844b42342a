/*
 * Nearest-neighbour blitters that copy the image samples in m_oData into a locked 32-bit
 * destination bitmap, with one method per sample layout (1-bit or 8-bit indexed, 8-bit mask, 3 and
 * 4 bytes per sample) and per orientation. The Loop0Flip methods keep source columns in
 * destination columns but fill destination rows bottom to top, mirroring the image vertically. The
 * Loop90 methods instead feed destination columns from source rows in reverse order and
 * destination rows from source columns, a quarter turn. Each method precomputes a per-column
 * offset table from its integer offset and scale, then adds a per-row offset derived from its
 * float offset. Under full opacity, Normal blend, no dim value (-1) and no SMask data, non-mask
 * variants write pixels directly; otherwise, and in every mask variant, pixels go through
 * APDFGraphics.Multiply against the existing destination pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
	public partial class DrawImageTiny
		: ADrawImage
	{
		#region flipped code

		/// <summary>
		/// BPC = 8
		/// Components = 1
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop0Flip_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			byte iOpacity = pPDFGraphics.FillOpacity;
			// The graphics state's SMaskData is used only when this image is not itself an SMask;
			// a null here selects the paths that skip per-pixel mask lookups.
			byte[] smaskData  = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iScanY = offsetX;

			// piXScale[k] is the source byte offset within a row for destination column k,
			// computed once so the inner loops only add it to the row offset. Example: offsetX 10
			// and xScale 0.5 give entries 5, 5, 6 for columns 0, 1, 2.
			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				piXScale[iScanX] = (int) ((iScanY++) * xScale);
			}

			int k, srcPos;

			int iYCount = 0;
			unsafe
			{
				int* p;
				byte[] m_oDataSp = m_oData;

				// Fast path: with full opacity, Normal blend, no dim, no SMask and no transparency
				// flags, the palette colour simply replaces the destination pixel.
				if (iOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && smaskData == null && m_eTransparencyFlags == MaskType.None)
				{
					// Destination rows run bottom to top while iYCount counts up, so destination
					// row height-1 takes source row offsetY; this is the vertical flip.
					for (int y = height - 1; y >= 0; y--)
					{
						// stride is the destination row length in bytes, and the row pointer is
						// then stepped in 4-byte pixels.
						p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

						// The float row position is truncated to pick the nearest source row, then
						// multiplied by m_iStride, the source row length in bytes. Example:
						// offsetY 2 and yScale 1.5 give row 5 when iYCount is 2.
						srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

						for (k = 0; k < width; k++)
						{
							*(p + k) = m_oPaletteEntries[m_oDataSp[srcPos + piXScale[k]]];
						}
					}

					return;
				}

				int dest;

				// BuildTempPalette receives the opacity and dim value, so the loops below index it
				// instead of m_oPaletteEntries; Multiply itself is never handed pDimValue in this
				// method.
				int[] piPalette = BuildTempPalette(iOpacity, pDimValue);

				for (int y = height - 1; y >= 0; y--)
				{
					// dest is this row's left-edge index in a buffer laid out with the background
					// rectangle's width, which is how SMaskData is addressed per pixel.
					dest = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
					// Do Y
					p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

					if (smaskData == null)
					{
						for (k = 0; k < width; k++)
						{
							*(p + k) = APDFGraphics.Multiply(*(p + k), piPalette[m_oDataSp[srcPos + piXScale[k]]], blendMode);
						}
					}
					else
					{
						// With SMask data, each pixel's mask byte at dest + k goes to Multiply
						// with the temporary-palette colour, and dim is passed as -1.
						for (k = 0; k < width; k++)
						{
							*(p + k) = APDFGraphics.Multiply(*(p + k), smaskData?[dest + k] ?? 255, piPalette[m_oDataSp[srcPos + piXScale[k]]], blendMode, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// BPC = 8
		/// Colorspace = Mask
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop0Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int iScanY = offsetX;

			// Same column table as the 8-bit variant: one source byte offset per destination
			// column.
			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				piXScale[iScanX] = (int) ((iScanY++) * xScale);
			}

			int k, srcPos;

			int[] ipal = m_oPaletteEntries;
			int iYCount = 0;

			unsafe
			{
				int* p;
				byte[] m_oDataSp = m_oData;
				// Every pixel is composited with the two-argument Multiply; opacity, blend mode
				// and SMask data are not consulted in this variant.
				for (int y = height - 1; y >= 0; y--)
				{
					p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

					for (k = 0; k < width; k++)
					{
						*(p + k) = APDFGraphics.Multiply(*(p + k), ipal[m_oDataSp[srcPos + piXScale[k]]]);
					}
				}
			}
		}

		/// <summary>
		/// BPC = 8
		/// Components = 3
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop0Flip_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int iOpacity = pPDFGraphics.FillOpacity;
			byte[] smaskData  = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iScanY = offsetX;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				// Scaling is truncated before multiplying by 3, so each entry lands on the first
				// byte of a 3-byte sample. Example: column position 3 with xScale 0.5 gives 1,
				// hence byte offset 3.
				piXScale[iScanX] = (int) ((iScanY++) * xScale) * 3;
			}

			int k, srcPos;

			int iYCount = 0;

			// Unlike the indexed variants, m_eTransparencyFlags is not part of the fast-path
			// condition.
			if (iOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && smaskData == null)
			{
				unsafe
				{
					int* p;
					byte[] m_oDataSp = m_oData;
					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

						srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

						// Bytes at +2, +1 and +0 fill bits 16–23, 8–15 and 0–7, under an opaque
						// 0xff alpha byte.
						for (k = 0; k < width; k++)
						{
							*(p + k) = (int) (0xff000000 | (((m_oDataSp[srcPos + piXScale[k] + 2] << 8) | m_oDataSp[srcPos + piXScale[k] + 1]) << 8) | m_oDataSp[srcPos + piXScale[k]]);
						}
					}
				}

				return;
			}

			int dest;

			// Second path: opacity or blend differ, but with no dim and no SMask the opacity can
			// simply become the alpha byte of the packed colour.
			if (pDimValue == -1 && smaskData == null)
			{
				// iOpacity is an int here so it can hold the shifted value; example: 128 becomes
				// 0x80000000.
				iOpacity <<= 24;
				unsafe
				{
					int* p;
					byte[] m_oDataSp = m_oData;

					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

						srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

						for (k = 0; k < width; k++)
						{
							*(p + k) = APDFGraphics.Multiply(
								*(p + k),
								(iOpacity | (((m_oDataSp[srcPos + piXScale[k] + 2] << 8) | m_oDataSp[srcPos + piXScale[k] + 1]) << 8) | m_oDataSp[srcPos + piXScale[k]]), blendMode);
						}
					}
				}

				return;
			}

			unsafe
			{
				int* p;
				byte[] m_oDataSp = m_oData;
				// Remaining case: a dim value is set or SMask data is present. When SMaskData is
				// null, the ?? yields 255 as the mask byte for every pixel.
				iOpacity <<= 24;
				for (int y = height - 1; y >= 0; y--)
				{
					dest = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

					p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

					for (k = 0; k < width; k++)
					{
						*(p + k) = APDFGraphics.Multiply(
							*(p + k), smaskData?[dest + k] ?? 255, iOpacity | ((m_oDataSp[srcPos + piXScale[k] + 2] << 8 | m_oDataSp[srcPos + piXScale[k] + 1]) << 8) | m_oDataSp[srcPos + piXScale[k]], blendMode,
							pDimValue);
					}
				}
			}
		}

		/// <summary>
		/// BPC = 8
		/// Components = 4
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop0Flip_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			int iOpacity = pPDFGraphics.FillOpacity;
			byte[] smaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iScanY = offsetX;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				// Entries step by 4, one 4-byte sample per source column, with byte +3 read as the
				// sample's alpha.
				piXScale[iScanX] = (int) ((iScanY++) * xScale) * 4;
			}

			int k, srcPos;
			int source;

			int iYCount = 0;

			// Even the fast path checks each sample's alpha, since 4-byte samples carry their own
			// transparency.
			if (iOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && smaskData == null)
			{
				unsafe
				{
					int* p;
					byte[] m_oDataSp = m_oData;
					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) pBmpData.Scan0 + (y * stride));

						srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

						for (k = 0; k < width; k++)
						{
							source = srcPos + piXScale[k];
							// Opaque samples skip Multiply and are packed like 24-bit ones under
							// 0xff; others go to Multiply with Normal blend and their own alpha.
							if (m_oDataSp[source + 3] == 255)
							{
								*(p + k) = (int) (0xff000000 | (m_oDataSp[(int) (source + 2)] * 0x100 | m_oDataSp[(int) (source + 1)]) * 0x100 | m_oDataSp[(int) (source)]);
							}
							else
							{
								*(p + k) = APDFGraphics.Multiply(
									(*(p + k)),
									(int) (((m_oDataSp[(int) (source + 3)] << 8 | m_oDataSp[(int) (source + 2)]) << 8 | m_oDataSp[(int) (source + 1)]) << 8 | m_oDataSp[(int) (source)]), BlendModeEnum.Normal);
							}
						}
					}
				}
				return;
			}

			int dest;

			if (pDimValue == -1 && smaskData == null)
			{
				// Opacity is held shifted by 16 so that alpha × opacity has its high byte in bits
				// 24–31.
				iOpacity <<= 16;

				unsafe
				{
					int* p;
					byte[] m_oDataSp = m_oData;

					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*)((IntPtr)pBmpData.Scan0 + (y * stride));

						srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

						for (k = 0; k < width; k++)
						{
							source = srcPos + piXScale[k];
							// Full opacity: the sample's own ARGB goes to Multiply unchanged.
							if (iOpacity == (255 << 16))
							{
								*(p + k) = APDFGraphics.Multiply(*(p + k), (int) (((m_oDataSp[(int) (source + 3)] << 8 | m_oDataSp[(int) (source + 2)]) << 8 | m_oDataSp[(int) (source + 1)]) << 8 | m_oDataSp[(int) (source)]), blendMode);
							}
							else
							{
								// An opaque sample takes the opacity as its alpha (8 more bits of
								// shift); otherwise alpha × opacity × 65536 is masked to its top
								// byte, about alpha × opacity / 256. Example: alpha 128 and
								// opacity 128 give 16384 << 16 = 0x40000000, alpha 64.
								if (m_oDataSp[(int) (source + 3)] == 255)
									*(p + k) = APDFGraphics.Multiply(*(p + k), iOpacity << 8 | ((m_oDataSp[(int) (source + 2)] << 8 | m_oDataSp[(int) (source + 1)]) << 8 | m_oDataSp[(int) (source)]), blendMode);
								else
									*(p + k) = APDFGraphics.Multiply(*(p + k), (int) ((m_oDataSp[(int) (source + 3)] * iOpacity) & 0xff000000 | ((m_oDataSp[(int) (source + 2)] << 8 | m_oDataSp[(int) (source + 1)]) << 8 | m_oDataSp[(int) (source)])),
										blendMode);
							}
						}
					}
				}
				return;
			}

			// Reached only with a dim value set, since the no-dim, no-SMask case has returned; at
			// full opacity the sample keeps its own alpha and the mask byte is 0xff.
			if (iOpacity == 255 && smaskData == null)
			{
				unsafe
				{
					int* p;
					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) pBmpData.Scan0 + (y * stride));

						srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

						for (k = 0; k < width; k++)
						{
							source = srcPos + piXScale[k];
							*(p + k) = APDFGraphics.Multiply(*(p + k), 0xff, (int) (((m_oData[(int) (source + 3)] << 8 | m_oData[(int) (source + 2)]) << 8 | m_oData[(int) (source + 1)]) << 8 | m_oData[(int) (source)]), blendMode, pDimValue);
						}
					}
				}
				return;
			}

			// Final case: SMask data present, or a dim value with partial opacity; alpha is scaled
			// as above, and the mask byte is 255 when SMaskData is null.
			iOpacity <<= 16;

			unsafe
			{
				int* p;
				byte[] m_oDataSp = m_oData;

				for (int y = height - 1; y >= 0; y--)
				{
					dest = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

					p = (int*) ((IntPtr) pBmpData.Scan0 + (y * stride));

					srcPos = ((int) (offsetY + (iYCount++) * yScale)) * m_iStride;

					for (k = 0; k < width; k++)
					{
						// -16777216 below is 0xff000000 as a signed int, keeping only the scaled
						// alpha's top byte.
						source = srcPos + piXScale[k];
						*(p + k) = APDFGraphics.Multiply(*(p + k), smaskData?[dest + k] ?? 255, (int) (m_oDataSp[(int) (source + 3)] * iOpacity) & -16777216 | ((m_oDataSp[(int) (source + 2)] << 8 | m_oDataSp[(int) (source + 1)]) << 8 | m_oDataSp[(int) (source)]),
							blendMode, pDimValue);
					}
				}
			}
		}
		#endregion

		#region straight code

		/// <summary>
		/// BPC = 1
		/// Components = 1
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop90_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte iOpacity = pPDFGraphics.FillOpacity;
			byte[] smaskData  = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			// In the quarter-turn variants the integer offset selects source rows: destination
			// column 0 reads source row width-1-offsetY, and later columns read earlier rows.
			int iScanY = width - 1 - offsetY;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				// * binds before <<, so each entry is the bit offset of a source row's start,
				// scaled row × m_iStride × 8. Example: row 4 with m_iStride 3 gives 96.
				piXScale[iScanX] = (int) ((iScanY--) * yScale) * m_iStride << 3;
			}

			int dest;
			int srcPos;

			// Palette entry 0 is used for clear bits and entry 1 for set bits.
			int ipal1 = m_oPaletteEntries[0];
			int ipal2 = m_oPaletteEntries[1];
			int bit;

			byte[] m_oDataSp = m_oData;

			if (iOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && smaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				unsafe
				{
					int* p;
					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

						// Do Y
						srcPos = (int) (y * xScale + offsetX);

						// srcPos, computed from the destination row, is the source column, which
						// at one bit per sample is also its bit offset within the row.
						for (int x = 0; x < width; x++)
						{
							// Bits are read most significant first: bit >> 3 picks the byte and 1
							// << (~bit & 7) the mask. Example: bit 10 reads byte 1 with mask 0x20.
							bit = srcPos + piXScale[x];
							*(p + x) = (m_oDataSp[bit >> 3] & (1 << (~bit & 7))) != 0 ? ipal2 : ipal1;
						}
					}
				}

				return;
			}

			// else specialized - not simple drawing and we consume time
			int[] piPalette = BuildTempPalette(iOpacity, pDimValue);

			// in this case, palette values will stay the same throughout the loop, so we'll stick them here and cheat a little for
			// speed
			ipal1 = piPalette[0];
			ipal2 = piPalette[1];

			unsafe
			{
				int* p;

				for (int y = height - 1; y >= 0; y--)
				{
					// Same SMask row index as in the flipped methods.
					dest = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
					p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					// Do Y
					srcPos = (int) (y * xScale + offsetX);

					if (smaskData == null)
					{
						for (int x = 0; x < width; x++)
						{
							bit = (int) (srcPos + piXScale[x]);
							*(p + x) = APDFGraphics.Multiply(*(p + x), (m_oDataSp[bit >> 3] & (1 << (~bit & 7))) != 0 ? ipal2 : ipal1, blendMode);
						}
					}
					else
					{
						// The SMask path passes -1 as dim to Multiply; pDimValue goes only into
						// BuildTempPalette here.
						for (int x = 0; x < width; x++)
						{
							bit = srcPos + piXScale[x];
							*(p + x) = APDFGraphics.Multiply(*(p + x), smaskData?[dest + x] ?? 255, (m_oDataSp[bit >> 3] & (1 << (~bit & 7))) != 0 ? ipal2 : ipal1, blendMode, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// BPC = 1
		/// colorspace = mask
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop90_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iScanY = width - 1 - offsetY;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				piXScale[iScanX] = (int) ((iScanY--) * yScale) * m_iStride << 3;
			}

			int srcPos;

			int ipal1 = m_oPaletteEntries[0];
			int ipal2 = m_oPaletteEntries[1];
			int bit;

			byte[] m_oDataSp = m_oData;

			// Same quarter-turn bit addressing as Loop90_1Bit_NN, always composited with the
			// two-argument Multiply and without opacity, blend or SMask input.
			for (int y = height - 1; y >= 0; y--)
			{
				int* p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

				// Do Y
				srcPos = (int) (y * xScale + offsetX);

				for (int x = 0; x < width; x++)
				{
					bit = srcPos + piXScale[x];
					*(p + x) = APDFGraphics.Multiply(*(p + x), (m_oDataSp[bit >> 3] & (1 << (~bit & 7))) != 0 ? ipal2 : ipal1);
				}
			}
		}

		/// <summary>
		/// BPC = 8
		/// components = 1
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop90_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			byte iOpacity = pPDFGraphics.FillOpacity;
			byte[] smaskData  = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iScanY = width - 1 - offsetY;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				// One byte per sample, so entries are byte offsets of source rows rather than bit
				// offsets.
				piXScale[iScanX] = (int) ((iScanY--) * yScale) * m_iStride;
			}

			int dest;
			int srcPos;

			byte[] m_oDataSp = m_oData;
			if (iOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && smaskData == null && m_eTransparencyFlags == MaskType.None)
			{
				unsafe
				{
					int* p;
					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

						// Do Y
						srcPos = (int) (y * xScale + offsetX);
						// srcPos is the source column's byte within the row selected by
						// piXScale[x].
						for (int x = 0; x < width; x++)
						{
							*(p + x) = m_oPaletteEntries[m_oDataSp[(int) (srcPos + piXScale[x])]];
						}
					}
				}

				return;
			}

			// The slower path mirrors Loop0Flip_8Bit_NN: temporary palette, then Multiply with or
			// without the per-pixel SMask byte.
			int[] piPalette = BuildTempPalette(iOpacity, pDimValue);

			unsafe
			{
				int* p;

				for (int y = height - 1; y >= 0; y--)
				{
					dest = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

					p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					// Do Y
					srcPos = (int) (y * xScale + offsetX);

					if (smaskData == null)
					{
						for (int x = 0; x < width; x++)
						{
							*(p + x) = APDFGraphics.Multiply(*(p + x), piPalette[m_oDataSp[(int) (srcPos + piXScale[x])]], blendMode);
						}
					}
					else
					{
						for (int x = 0; x < width; x++)
						{
							*(p + x) = APDFGraphics.Multiply(*(p + x), smaskData?[dest + x] ?? 255, piPalette[m_oDataSp[(int) (srcPos + piXScale[x])]], blendMode, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// BPC = 8
		/// colorspace = mask
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop90_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iScanY = width - 1 - offsetY;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				piXScale[iScanX] = (int) ((iScanY--) * yScale) * m_iStride;
			}

			int srcPos;

			byte[] m_oDataSp = m_oData;
			// Palette colours are composited with the two-argument Multiply for every pixel.
			for (int y = height - 1; y >= 0; y--)
			{
				unsafe
				{
					int* p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					// Do Y
					srcPos = (int) (y * xScale + offsetX);
					for (int x = 0; x < width; x++)
					{
						*(p + x) = APDFGraphics.Multiply(*(p + x), m_oPaletteEntries[m_oDataSp[(int) (srcPos + piXScale[x])]]);
					}
				}
			}
		}

		/// <summary>
		/// BPC = 8
		/// Components = 3
		/// Nearest Neighbor
		/// </summary>
		protected unsafe void Loop90_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
		{
			int iOpacity = pPDFGraphics.FillOpacity;
			byte[] smaskData  = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
			BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int iScanY = width - 1 - offsetY;

			int[] piXScale = new int[width];
			for (int iScanX = 0; iScanX < width; iScanX++)
			{
				// Row offsets need no ×3 because m_iStride already counts bytes; the column part
				// is multiplied by 3 per row instead.
				piXScale[iScanX] = (int) ((iScanY--) * yScale) * m_iStride;
			}

			int dest;
			int srcPos2 = 0;

			byte[] m_oDataSp = m_oData;

			// Fast path: opaque, Normal blend, no dim and no SMask, so bytes +2, +1, +0 are packed
			// under 0xff and written directly.
			if (iOpacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && smaskData == null)
			{
				unsafe
				{
					int* p;
					for (int y = height - 1; y >= 0; y--)
					{
						p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

						// Do Y
						// Do X
						srcPos2 = (int) (y * xScale + offsetX) * 3;

						for (int x = 0; x < width; x++)
						{
							*(p + x) = (int) (0xff000000 | ((m_oDataSp[(int) (srcPos2 + piXScale[x] + 2)] << 8 | m_oDataSp[(int) (srcPos2 + piXScale[x] + 1)]) << 8) | m_oDataSp[(int) (srcPos2 + piXScale[x])]);
						}
					}
				}

				return;
			}

			// Opacity becomes the alpha byte for both remaining branches.
			iOpacity <<= 24;

			unsafe
			{
				int* p;

				for (int y = height - 1; y >= 0; y--)
				{
					dest = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

					p = (int*) ((IntPtr) bmpData.Scan0 + (y * stride));

					// Do Y
					// Do X
					srcPos2 = (int) (y * xScale + offsetX) * 3;

					// This test does not depend on the row, so every row takes the same branch;
					// with neither dim nor SMask, Multiply gets only the colour carrying opacity
					// as alpha.
					if (pDimValue == -1 && smaskData == null)
					{
						for (int x = 0; x < width; x++)
						{
							*(p + x) = APDFGraphics.Multiply(
								*(p + x), (int) ((m_oDataSp[srcPos2 + piXScale[x] + 2] << 8 | m_oDataSp[srcPos2 + piXScale[x] + 1]) << 8 | m_oDataSp[srcPos2 + piXScale[x]]) | iOpacity, blendMode);
						}
					}
					else
					{
						// Otherwise the mask overload runs with the dim value, and the mask byte
						// is 255 when SMaskData is null.
						for (int x = 0; x < width; x++)
						{
							*(p + x) = APDFGraphics.Multiply(
								*(p + x), smaskData?[dest + x] ?? 255,
								iOpacity | ((m_oDataSp[srcPos2 + piXScale[x] + 2] * 256 + m_oDataSp[srcPos2 + piXScale[x] + 1]) * 256 + m_oDataSp[srcPos2 + piXScale[x]]), blendMode, pDimValue);
						}
					}
				}
			}
		}

		#endregion
	}
}
