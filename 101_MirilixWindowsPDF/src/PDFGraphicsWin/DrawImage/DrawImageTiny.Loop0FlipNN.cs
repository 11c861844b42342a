/*
 * Copies the source image held in m_oData into a locked 32-bit bitmap by nearest-neighbour
 * sampling: 1-, 8-, 24- and 32-bit source layouts at 0° with a vertical flip, and 1- and 8-bit
 * layouts at 90°. Each loop first builds a table of source offsets, one per destination column,
 * then walks destination rows from last to first and computes one source row offset per row. When
 * fill opacity is 255, blending is Normal, the dim value is -1 and no soft mask applies, pixels
 * are written directly. Otherwise each pixel is merged with the existing bitmap pixel through
 * APDFGraphics.ProcessColor, or through ProcessMask in the Mask variants.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using PDFImage = DradeZa.PDFContent.Images.Image;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFContent.Images;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
   public partial class DrawImageTiny : ADrawImage
   {
      #region Loops

      #region 0 Rotation

      /// <summary>
      /// Draws a 1-bit-per-pixel image, choosing palette entry 0 or 1 per sample. Destination row y
      /// = height - 1 receives source row 0, so the output is flipped vertically. The 1-bit fast
      /// path also requires m_eTransparencyFlags to be NoMask.
      /// </summary>
      protected unsafe void Loop0Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
      {
         byte oAlpha = pPDFGraphics.FillOpacity;
         // The graphics-state soft mask is used only when the image's own transparency is not an
         // SMask; otherwise pSMask stays null and no per-pixel mask byte is read.
         byte[] pSMask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

         BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

         int iCurrX = offsetX;
         int[] oXMap = new int[width];
         // Source column per destination column, scaled after adding offsetX and truncated toward
         // zero. Example: offsetX 2, xScale 0.5 gives columns 1, 1, 2, 2, … for x = 0, 1, 2, 3.
         for (int x = 0; x < width; ++x)
         {
            oXMap[x] = (int)(iCurrX++ * xScale);
         }

         int iCurrY = 0, iIndex;
         int iZero = m_oPaletteEntries[0];
         int iOne = m_oPaletteEntries[1];
         int* pScan0;

         byte[] pData = m_oData;

         if (oAlpha == 255 && eBlendMode == BlendModeEnum.Normal && pDimValue == -1 && pSMask == null && m_eTransparencyFlags == MaskType.NoMask)
         {
            for (int y = height - 1; y >= 0; --y)
            {
               // stride is in bytes, so dividing by 4 gives the row start in 32-bit pixels.
               // Example: stride 400, y 3 starts at pixel 300.
               pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
               // Multiplication binds tighter than the shift, so this is (sourceRow * m_iStride)
               // << 3: the bit offset of the row's first pixel. Unlike X, offsetY is added after
               // scaling.
               iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride << 3;

               for (int x = 0; x < width; ++x)
               {
                  // Bits are read most significant first. Example: bitPos 13 reads byte 1, mask 1
                  // << (~13 & 7) = 1 << 2, which is the sixth bit from the top.
                  int bitPos = iIndex + oXMap[x];
                  *(pScan0 + x) = (pData[bitPos >> 3] & (1 << (~bitPos & 0x07))) != 0 ? iOne : iZero;
               }
            }
         }
         else
         {
            int rowIndex;
            // The slow path takes its two colours from BuildTempPalette(oAlpha, pDimValue) instead
            // of m_oPaletteEntries. ProcessColor is then called without opacity or dim arguments.
            int[] paletteEntries = BuildTempPalette(oAlpha, pDimValue);
            iZero = paletteEntries[0];
            iOne = paletteEntries[1];

            for (int y = height - 1; y >= 0; --y)
            {
               // Soft-mask bytes are addressed in background-rectangle coordinates, not bitmap
               // coordinates. Example: pBmpRect at (10, 20), background width 500, y 0 gives
               // rowIndex 20 * 500 + 10 = 10010.
               rowIndex = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
               pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
               iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride << 3;

               for (int x = 0; x < width; ++x)
               {
                  int bitPos = iIndex + oXMap[x];
                  // With a soft mask, the four-argument ProcessColor receives the mask byte at
                  // rowIndex + x as well as the existing pixel and the palette colour.
                  if (pSMask == null)
                  {
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), (pData[bitPos >> 3] & (1 << (~bitPos & 0x07))) != 0 ? iOne : iZero, eBlendMode);
                  }
                  else
                  {
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), (pSMask == null ? (byte)255 : pSMask[rowIndex + x]), (pData[bitPos >> 3] & (1 << (~bitPos & 0x07))) != 0 ? iOne : iZero, eBlendMode);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Mask variant of the 1-bit loop: it uses the same flip and bit addressing, but ignores
      /// opacity, blend mode and soft mask. Each sampled palette value is passed with the existing
      /// pixel to ProcessMask.
      /// </summary>
      protected unsafe void Loop0Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
      {
         int iCurrX = offsetX;
         int[] oXMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            oXMap[x] = (int)(iCurrX++ * xScale);
         }

         int iCurrY = 0, iIndex;
         int iZero = m_oPaletteEntries[0];
         int iOne = m_oPaletteEntries[1];
         int* pScan0;

         byte[] pData = m_oData;

         for (int y = height - 1; y >= 0; --y)
         {
            pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
            iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride << 3;

            for (int x = 0; x < width; ++x)
            {
               int bitPos = iIndex + oXMap[x];
               *(pScan0 + x) = APDFGraphics.ProcessMask(*(pScan0 + x), (pData[bitPos >> 3] & (1 << (~bitPos & 0x07))) != 0 ? iOne : iZero);
            }
         }
      }
      /// <summary>
      /// 8-bit variant: each source byte is an index into a palette. The fast path writes
      /// m_oPaletteEntries directly, and the slow path looks colours up in the palette from
      /// BuildTempPalette.
      /// </summary>
      protected unsafe void Loop0Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
      {
         byte oAlpha = pPDFGraphics.FillOpacity;
         byte[] pSMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;

         BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

         int iCurrX = offsetX;
         int[] oXMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            oXMap[x] = (int)(iCurrX++ * xScale);
         }

         int iCurrY = 0, iIndex;

         int* pScan0;

         byte[] indices = m_oData;
         if (oAlpha == 255 && eBlendMode == BlendModeEnum.Normal && pDimValue == -1 && pSMask == null && m_eTransparencyFlags == MaskType.NoMask)
         {
            for (int y = height - 1; y >= 0; --y)
            {
               pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
               // One byte per pixel, so the row offset is a plain byte offset with no shift. The
               // indices are used unchecked against the palette length.
               iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

               for (int x = 0; x < width; ++x)
               {
                  *(pScan0 + x) = m_oPaletteEntries[indices[iIndex + oXMap[x]]];
               }
            }
         }
         else
         {
            int iRowIndex;
            int[] paletteEntries = BuildTempPalette(oAlpha, pDimValue);

            for (int y = height - 1; y >= 0; --y)
            {
               // Computed for every row, but read only when a soft mask is present.
               iRowIndex = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
               pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
               iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

               // The soft-mask test is hoisted per row so that each inner loop calls a single
               // ProcessColor overload.
               if (pSMask == null)
               {
                  for (int x = 0; x < width; ++x)
                  {
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), paletteEntries[indices[iIndex + oXMap[x]]], eBlendMode);
                  }
               }
               else
               {
                  for (int x = 0; x < width; ++x)
                  {
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), pSMask == null ? (byte)255 : pSMask[iRowIndex + x],
                        paletteEntries[indices[iIndex + oXMap[x]]], eBlendMode);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Mask variant of the 8-bit loop: the palette colour for each index is combined with the
      /// existing pixel by ProcessMask, with no opacity, blend or dim handling.
      /// </summary>
      protected unsafe void Loop0Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
      {
         int iCurrX = offsetX;
         int[] oXMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            oXMap[x] = (int)(iCurrX++ * xScale);
         }

         int[] paletteEntries = m_oPaletteEntries;

         int iCurrY = 0, iIndex;

         int* pScan0;

         byte[] indices = m_oData;
         for (int y = height - 1; y >= 0; --y)
         {
            pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
            iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

            for (int x = 0; x < width; ++x)
            {
               *(pScan0 + x) = APDFGraphics.ProcessMask(*(pScan0 + x), paletteEntries[indices[iIndex + oXMap[x]]]);
            }
         }
      }

      /// <summary>
      /// 24-bit variant: three bytes per source pixel, with alpha taken from fill opacity rather
      /// than from the data. Its fast-path test does not look at m_eTransparencyFlags.
      /// </summary>
      protected unsafe void Loop0Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
      {
         int iCurrAlpha = pPDFGraphics.FillOpacity;
         byte[] pSMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;

         BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

         int iCurrX = offsetX;
         int[] oXMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            // Column index times 3 is the byte offset of the pixel within a source row.
            oXMap[x] = (int)(iCurrX++ * xScale) * 3;
         }

         int iCurrY = 0, iIndex;

         int* pScan0;

         byte[] pData = m_oData;
         if (iCurrAlpha == 255 && eBlendMode == BlendModeEnum.Normal && pDimValue == -1 && pSMask == null)
         {
            for (int y = height - 1; y >= 0; --y)
            {
               pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
               iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

               // Packs bytes at offset+2, +1 and +0 into bits 16–23, 8–15 and 0–7, with alpha
               // forced to 0xFF.
               for (int x = 0; x < width; ++x)
               {
                  *(pScan0 + x) = unchecked((int)0xff000000) | ((pData[iIndex + oXMap[x] + 2] << 8 | pData[iIndex + oXMap[x] + 1]) << 8 | pData[iIndex + oXMap[x]]);
               }
            }
         }
         else
         {
            int rowIndex;
            if (pDimValue == -1 && pSMask == null)
            {
               // Moves fill opacity into the alpha byte. Example: 128 becomes 0x80000000, which is
               // negative as an int, and ORing in the colour bytes leaves it intact.
               iCurrAlpha <<= 24;

               for (int y = height - 1; y >= 0; --y)
               {
                  pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
                  iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

                  for (int x = 0; x < width; ++x)
                  {
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x),
                        iCurrAlpha | (int)((pData[iIndex + oXMap[x] + 2] << 8 | pData[iIndex + oXMap[x] + 1]) << 8 | pData[iIndex + oXMap[x]]),
                        eBlendMode);
                  }
               }
            }
            else
            {
               int offset;
               // This branch handles a dim value or a soft mask; a missing mask is passed as 255,
               // and pDimValue is forwarded to ProcessColor.
               iCurrAlpha <<= 24;

               for (int y = height - 1; y >= 0; --y)
               {
                  // Same background-coordinate addressing as the 1-bit loop. It is recomputed each
                  // row even when pSMask is null.
                  rowIndex = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

                  pScan0 = (int*)bmpData.Scan0 + (y * stride / 4);
                  iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

                  for (int x = 0; x < width; ++x)
                  {
                     offset = iIndex + oXMap[x];
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), pSMask == null ? (byte)255 : pSMask[rowIndex + x],
                        iCurrAlpha | (int)((pData[offset + 2] << 8 | pData[offset + 1]) << 8 | pData[offset]),
                        eBlendMode, pDimValue);
                  }
               }
            }
         }
      }
      /// <summary>
      /// 32-bit variant: four bytes per source pixel, with the byte at offset+3 treated as the
      /// pixel's own alpha and combined with fill opacity in the slower paths.
      /// </summary>
      protected unsafe void Loop0Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
      {
         int iCurrAlpha = pPDFGraphics.FillOpacity;
         byte[] pSMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
         BlendModeEnum pBlendMode = pPDFGraphics.BlendMode;

         int iCurrX = offsetX;
         int[] pOffsets = new int[width];
         for (int i = 0; i < width; ++i)
         {
            // Column index times 4 is the byte offset of each sampled pixel.
            pOffsets[i] = (int)(iCurrX++ * xScale) * 4;
         }

         int iCurrY = 0;

         int iIndex;
         int* pScan0;

         byte[] pData = m_oData;
         // Full opacity, normal blending, no dimming, no SMask
         if (iCurrAlpha == 255 && pBlendMode == BlendModeEnum.Normal && pDimValue == -1 && pSMask == null)
         {
            for (int y = height - 1; y >= 0; --y)
            {
               pScan0 = (int*)pBmpData.Scan0 + (y * stride / 4);
               iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

               for (int x = 0; x < width; ++x)
               {
                  int pixelOffset = iIndex + pOffsets[x];
                  // An opaque source pixel is written directly. Any other alpha goes through
                  // ProcessColor even on this fast path, so translucent pixels blend with the
                  // existing bitmap.
                  if (pData[pixelOffset + 3] == 0xff)
                  {
                     *(pScan0 + x) = unchecked((int)0xff000000) | (pData[pixelOffset + 2] * 256 | pData[pixelOffset + 1]) * 256 | pData[pixelOffset];
                  }
                  else
                  {
                     *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), ((pData[pixelOffset + 3] << 8 | pData[pixelOffset + 2]) << 8 | pData[pixelOffset + 1]) << 8 | pData[pixelOffset], pBlendMode);
                  }
               }
            }
         }
         else
         {
            // General case
            if (pDimValue == -1 && pSMask == null)
            {
               // Opacity is held shifted by 16 so that multiplying it by a source alpha byte puts
               // roughly their product / 256 in the top byte after masking with 0xFF000000.
               iCurrAlpha <<= 16;

               for (int y = height - 1; y >= 0; --y)
               {
                  pScan0 = (int*)pBmpData.Scan0 + (y * stride / 4);
                  iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

                  for (int x = 0; x < width; ++x)
                  {
                     int pixelOffset = iIndex + pOffsets[x];

                     // Reaching this branch with opacity 255 means only the blend mode is
                     // non-Normal, so source pixels are passed with their own alpha unchanged.
                     if (iCurrAlpha == (255 << 16)) // (alpha = 255 << 16)
                     {
                        *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x),
                           ((pData[pixelOffset + 3] << 8 | pData[pixelOffset + 2]) << 8 | pData[pixelOffset + 1]) << 8 | pData[pixelOffset],
                           pBlendMode);
                     }
                     else
                     {
                        // For an opaque source pixel, (opacity << 16) << 8 makes fill opacity the
                        // alpha. Otherwise alpha is scaled. Example: source alpha 128, opacity 128
                        // gives 16384 << 16 = 0x40000000, alpha 64.
                        if (pData[pixelOffset + 3] == 0xff)
                        {
                           *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), (iCurrAlpha << 8) | (pData[pixelOffset + 2] << 8 | pData[pixelOffset + 1]) << 8 | pData[pixelOffset], pBlendMode);
                        }
                        else
                        {
                           *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x),
                              ((pData[pixelOffset + 3] * iCurrAlpha) & unchecked((int)0xFF000000)) | (pData[pixelOffset + 2] << 8 | pData[pixelOffset + 1]) << 8 | pData[pixelOffset], pBlendMode);
                        }
                     }
                  }
               }
            }
            else
            {
               int offset;

               // Alpha is 255 but we have dimming
               if (pDimValue != -1 && pSMask == null && iCurrAlpha == 255)
               {
                  // Opacity is not shifted in this branch. Source alpha passes through unchanged,
                  // the mask byte is fixed at 255, and only the dim value is applied by
                  // ProcessColor.
                  for (int y = height - 1; y >= 0; --y)
                  {
                     pScan0 = (int*)pBmpData.Scan0 + (y * stride / 4);
                     iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

                     for (int x = 0; x < width; ++x)
                     {
                        int pixelOffset = iIndex + pOffsets[x];
                        *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), (byte)255,
                           ((pData[pixelOffset + 3] << 8 | pData[pixelOffset + 2]) << 8 | pData[pixelOffset + 1]) << 8 | pData[pixelOffset],
                           pBlendMode, pDimValue);
                     }
                  }
               }
               else
               {
                  // This covers a soft mask, or dimming with partial opacity. Source alpha is
                  // scaled by opacity as in the non-dim branch, but here it is scaled even for an
                  // opaque source pixel.
                  iCurrAlpha <<= 16;

                  for (int y = height - 1; y >= 0; --y)
                  {
                     pScan0 = (int*)pBmpData.Scan0 + (y * stride / 4);
                     // Background-coordinate offset of this row's soft-mask bytes; used only when
                     // pSMask is non-null.
                     int rowIndex = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                     iIndex = (int)(offsetY + iCurrY++ * yScale) * m_iStride;

                     for (int x = 0; x < width; ++x)
                     {
                        offset = iIndex + pOffsets[x];
                        *(pScan0 + x) = APDFGraphics.ProcessColor(*(pScan0 + x), (pSMask == null ? (byte)255 : pSMask[rowIndex + x]),
                           (pData[offset + 3] * iCurrAlpha & unchecked((int)0xFF000000)) | (pData[offset + 2] << 8 | pData[offset + 1]) << 8 | pData[offset],
                           pBlendMode, pDimValue);
                     }
                  }
               }
            }
         }
      }
      #endregion
      #region 90 Rotation
      /// <summary>
      /// Draws a 1-bit image rotated by 90°. Destination row x samples source column (int)(x *
      /// xScale + offsetX), and destination column y samples a source row counted backwards from
      /// width - 1 - offsetY. Here offsetX is a float added after scaling, and offsetY is an int
      /// subtracted before scaling.
      /// </summary>
      protected unsafe void Loop90_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
      {
         byte oAlpha = pPDFGraphics.FillOpacity;
         byte[] pSMask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

         BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

         // Start row for destination column 0; it decrements once per column while the table is
         // filled.
         int iCurrY = width - 1 - offsetY;
         int[] oYMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            // Bit offset of the source row for each destination column. Example: width 4, offsetY
            // 0, yScale 1 gives rows 3, 2, 1, 0, each multiplied by m_iStride and shifted left by
            // 3.
            oYMap[x] = (int)(iCurrY-- * yScale) * m_iStride << 3;
         }

         int iIndex;
         int iZero = m_oPaletteEntries[0];
         int iOne = m_oPaletteEntries[1];
         int* pScan0;

         byte[] pData = m_oData;

         if (oAlpha == 255 && eBlendMode == BlendModeEnum.Normal && pDimValue == -1 && pSMask == null && m_eTransparencyFlags == MaskType.NoMask)
         {
            // Here x indexes destination rows and y indexes destination columns; width and height
            // remain destination extents.
            for (int x = height - 1; x >= 0; --x)
            {
               pScan0 = (int*)bmpData.Scan0 + (x * stride / 4);
               // iCurrY is reused to hold the source column (a bit offset within the row) for the
               // current destination row.
               iCurrY = (int)(x * xScale + offsetX);

               for (int y = 0; y < width; ++y)
               {
                  // Adds the column bit offset to the row bit offset from the table; the bit is
                  // then extracted most significant first, as in the 0° loop.
                  iIndex = iCurrY + oYMap[y];
                  *(pScan0 + y) = (pData[iIndex >> 3] & (1 << (~iIndex & 0x07))) != 0 ? iOne : iZero;
               }
            }
         }
         else
         {
            int rowIndex;
            // As in the other slow paths, the two colours come from BuildTempPalette, and
            // ProcessColor receives no opacity or dim argument.
            int[] paletteEntries = BuildTempPalette(oAlpha, pDimValue);
            iZero = paletteEntries[0];
            iOne = paletteEntries[1];

            for (int x = height - 1; x >= 0; --x)
            {
               // The soft mask is indexed by destination row x and column y in background
               // coordinates.
               rowIndex = ((pBmpRect.Y + x) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
               pScan0 = (int*)bmpData.Scan0 + (x * stride / 4);
               iCurrY = (int)(x * xScale + offsetX);

               for (int y = 0; y < width; ++y)
               {
                  iIndex = iCurrY + oYMap[y];
                  if (pSMask == null)
                  {
                     *(pScan0 + y) = APDFGraphics.ProcessColor(*(pScan0 + y), (pData[iIndex >> 3] & (1 << (~iIndex & 0x07))) != 0 ? iOne : iZero, eBlendMode);
                  }
                  else
                  {
                     *(pScan0 + y) = APDFGraphics.ProcessColor(*(pScan0 + y), (pSMask == null ? (byte)255 : pSMask[rowIndex + y]),
                        (pData[iIndex >> 3] & (1 << (~iIndex & 0x07))) != 0 ? iOne : iZero, eBlendMode);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Mask variant of the 90° 1-bit loop: it uses the same source addressing, with each sample
      /// combined with the existing pixel by ProcessMask.
      /// </summary>
      protected unsafe void Loop90_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
      {
         int iCurrY = width - 1 - offsetY;
         int[] oYMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            oYMap[x] = (int)(iCurrY-- * yScale) * m_iStride << 3;
         }

         int iIndex;
         int iZero = m_oPaletteEntries[0];
         int iOne = m_oPaletteEntries[1];

         int* pScan0;

         byte[] pData = m_oData;

         for (int x = height - 1; x >= 0; --x)
         {
            pScan0 = (int*)bmpData.Scan0 + (x * stride / 4);
            iCurrY = (int)(x * xScale + offsetX);

            for (int y = 0; y < width; ++y)
            {
               iIndex = iCurrY + oYMap[y];
               *(pScan0 + y) = APDFGraphics.ProcessMask(*(pScan0 + y), (pData[iIndex >> 3] & (1 << (~iIndex & 0x07))) != 0 ? iOne : iZero);
            }
         }
      }
      /// <summary>
      /// 90° 8-bit variant: it uses the same rotated addressing as Loop90_1Bit_NN, with one palette
      /// index byte per source pixel.
      /// </summary>
      protected unsafe void Loop90_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
      {
         byte oAlpha = pPDFGraphics.FillOpacity;
         byte[] pSMask = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;

         BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

         int iCurrY = width - 1 - offsetY;
         int[] oYMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            // Byte offset of the reversed source row for each destination column; unlike the 1-bit
            // table, there is no shift.
            oYMap[x] = (int)(iCurrY-- * yScale) * m_iStride;
         }

         int* pScan0;

         byte[] indices = m_oData;
         if (oAlpha == 255 && eBlendMode == BlendModeEnum.Normal && pDimValue == -1 && pSMask == null && m_eTransparencyFlags == MaskType.NoMask)
         {
            for (int x = height - 1; x >= 0; --x)
            {
               pScan0 = (int*)bmpData.Scan0 + (x * stride / 4);
               // Source column for this destination row, used directly as a byte offset.
               iCurrY = (int)(x * xScale + offsetX);

               for (int y = 0; y < width; ++y)
               {
                  *(pScan0 + y) = m_oPaletteEntries[indices[iCurrY + oYMap[y]]];
               }
            }
         }
         else
         {
            int rowIndex;
            // Palette built once per call from fill opacity and dim value; the soft-mask branch
            // below is again chosen once per row.
            int[] paletteEntries = BuildTempPalette(oAlpha, pDimValue);
            
            for (int x = height - 1; x >= 0; --x)
            {
               // Mask offset for destination row x; read only in the soft-mask branch.
               rowIndex = ((pBmpRect.Y + x) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
               pScan0 = (int*)bmpData.Scan0 + (x * stride / 4);
               iCurrY = (int)(x * xScale + offsetX);

               if (pSMask == null)
               {
                  for (int y = 0; y < width; ++y)
                  {
                     *(pScan0 + y) = APDFGraphics.ProcessColor(*(pScan0 + y), paletteEntries[indices[iCurrY + oYMap[y]]], eBlendMode);
                  }
               }
               else
               {
                  for (int y = 0; y < width; ++y)
                  {
                     *(pScan0 + y) = APDFGraphics.ProcessColor(*(pScan0 + y), (pSMask == null ? (byte)255 : pSMask[rowIndex + y]),
                        paletteEntries[indices[iCurrY + oYMap[y]]], eBlendMode);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Mask variant of the 90° 8-bit loop: the palette colour for each sampled index is passed
      /// with the existing pixel to ProcessMask.
      /// </summary>
      protected unsafe void Loop90_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
      {
         int iCurrY = width - 1 - offsetY;
         int[] oYMap = new int[width];
         for (int x = 0; x < width; ++x)
         {
            oYMap[x] = (int)(iCurrY-- * yScale) * m_iStride;
         }

         int index;
         int* pScan0;

         byte[] indices = m_oData;
         for (int x = height - 1; x >= 0; --x)
         {
            pScan0 = (int*)bmpData.Scan0 + (x * stride / 4);
            // Source column for destination row x; it is added to each column's row offset from
            // oYMap.
            index = (int)(x * xScale + offsetX);

            for (int y = 0; y < width; ++y)
            {
               *(pScan0 + y) = APDFGraphics.ProcessMask(*(pScan0 + y), m_oPaletteEntries[indices[index + oYMap[y]]]);
            }
         }
      }
      #endregion
      #endregion
   }
}
