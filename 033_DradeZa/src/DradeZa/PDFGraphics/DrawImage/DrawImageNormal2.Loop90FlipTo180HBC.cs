/*
 * Resamples the instance's source pixels (m_oData, laid out by m_iWidth, m_iHeight and m_iStride)
 * into a locked 32-bit destination bitmap by area averaging, in two orientations. The Loop90Flip
 * methods swap axes: destination columns walk source rows and destination lines walk source
 * columns. The Loop180 methods reverse both axes. Each method precomputes, for every destination
 * column, a source band with partial edge weights. Then, line by line, it computes the other
 * axis's band, sums the weighted samples and scales by normalize. The result goes through one of
 * three write paths chosen once per call: a direct write, BlendPixel with the blend mode, or
 * BlendPixel with a soft-mask byte and a dim value.
 */
namespace DradeZa.PDFGraphics.DrawImage
{
   public partial class DrawImageNormal2 : DrawImageTiny
   {
      /// <summary>
      /// Fills width by height destination pixels from a source with three bytes per pixel, in
      /// blue, green, red order, with the axes swapped. Each destination column dest averages a
      /// band of source rows that stays fixed for the whole call. Each destination line advances
      /// along the source columns, so source rows follow x and source columns follow y.
      /// </summary>
      protected unsafe void Loop90Flip_24Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
      {
         int opacity = pPDFGraphics.FillOpacity;
         byte[] sMaskData;
         // The graphics object's soft mask is used only when the image's own transparency flag is
         // not SMask. Otherwise sMask stays null and the Full path below uses a mask byte of 255.
         if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
         {
            sMaskData = pPDFGraphics.SMaskData;
         }
         else
         {
            sMaskData = null;
         }
         byte[] sMask = sMaskData;
         Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
         int backgroundWidth;
         int maskOffset;
         ColorType colorType;
         float rowSpan;
         float colSpan;
         float normalize;
         int[] firstRows;
         int[] lastRows;
         float[] firstRowWeights;
         float[] lastRowWeights;
         float[] rowWeights;
         float[] colWeights;
         float srcPos;
         float nextPos;
         int first;
         int last;
         int dest;
         int srcRow;
         int* destRow;
         float weight;
         int index;
         float blue;
         float green;
         float red;
         int rowOffset;
         float colPos;
         float nextColPos;
         int firstCol;
         int lastCol;
         byte[] data;
         int line;
         System.Drawing.Rectangle background = pPDFGraphics.BackgroundRectangle;
         backgroundWidth = background.Width;
         colorType = ColorType.Simple;
         // The write path is chosen once per call. A dim value other than -1, or a soft mask,
         // needs the Full BlendPixel overload. A fill opacity below 255, a nonzero blend mode or
         // any image transparency flag needs the plain overload. Otherwise pixels are stored
         // without reading the destination.
         if (pDimValue != -1 || sMask != null)
         {
            colorType = ColorType.Full;
         }
         else if (opacity != 255 || blendMode != 0 || m_eTransparencyFlags != ADrawImage.MaskType.None)
         {
            colorType = ColorType.Mid;
         }
         // With the fill opacity in the top byte, each composed pixel can OR it in as its alpha
         // channel. An opacity of 255 becomes 0xFF000000, which is a negative int.
         opacity <<= 24;
         float ySpan;
         // A band never covers less than one source pixel. When enlarging, each destination pixel
         // spans one source pixel's width, split between two neighbours by the fractional
         // position. The negated test also turns NaN into 1.
         if (!(yScale >= 1f))
         {
            ySpan = 1f;
         }
         else
         {
            ySpan = yScale;
         }
         rowSpan = ySpan;
         float xSpan;
         if (!(xScale >= 1f))
         {
            xSpan = 1f;
         }
         else
         {
            xSpan = xScale;
         }
         colSpan = xSpan;
         // Dividing by the band area turns the weighted sum into an average. With both scales at
         // 2.5 the area is 6.25, and each axis's weights add up to 2.5. A uniform source value of
         // 100 therefore sums to 625 and comes back as 100.
         normalize = 1f / (colSpan * rowSpan);
         firstRows = new int[width];
         lastRows = new int[width];
         firstRowWeights = new float[width];
         lastRowWeights = new float[width];
         // The extra slot in colWeights takes the last-column weight that the per-line code writes
         // before it clamps lastCol at the right edge.
         rowWeights = new float[m_iHeight + 1];
         colWeights = new float[m_iWidth + 1];
         // Interior samples of a band keep weight 1. Per pixel, only the entries at the band's
         // first and last index are overwritten.
         int row = m_iHeight;
         while (row >= 0)
         {
            rowWeights[row] = 1f;
            row--;
         }
         int col = m_iWidth;
         while (col >= 0)
         {
            colWeights[col] = 1f;
            col--;
         }
         // Row bands depend only on the destination column, so they are computed once. With yScale
         // 2.5 and srcPos 1.2, nextPos is 3.7, so rows 1 to 3 are read with weights 0.8, 1 and
         // 0.7.
         srcPos = (float)offsetY * yScale;
         int destCol = 0;
         while (destCol < width)
         {
            nextPos = srcPos + rowSpan;
            first = (int)srcPos;
            last = (int)nextPos;
            firstRowWeights[destCol] = 1f - (srcPos - (float)first);
            // A band that reaches the bottom of the source is clamped to the last row, and that
            // row gets full weight instead of its fractional part.
            if (last >= m_iHeight)
            {
               lastRowWeights[destCol] = 1f;
               last = m_iHeight - 1;
            }
            else
            {
               lastRowWeights[destCol] = nextPos - (float)last;
            }
            firstRows[destCol] = first;
            lastRows[destCol] = last;
            srcPos = nextPos;
            destCol++;
         }
         // The column position starts at offsetX unscaled, while the row position started at
         // offsetY times yScale.
         colPos = (float)offsetX;
         data = m_oData;
         line = 0;
         while (line < height)
         {
            // This is the index of this line's first pixel in a mask laid out with the background
            // rectangle's width, offset by the bitmap rectangle's origin. Adding dest gives each
            // pixel's mask byte.
            maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
            // The cast to long keeps line times stride from overflowing int before it is added to
            // Scan0. Each destination pixel is then read and written as one 32-bit int.
            destRow = (int*)((byte*)(void*)bmpData.Scan0 + (long)line * stride);
            nextColPos = colPos + colSpan;
            firstCol = (int)colPos;
            lastCol = (int)nextColPos;
            // One column band serves every pixel on this line. The last weight is stored before
            // the clamp, so at the right edge it lands in colWeights' spare slot, and the clamped
            // column keeps the weight it already holds.
            colWeights[firstCol] = 1f - (colPos - (float)firstCol);
            colWeights[lastCol] = nextColPos - (float)lastCol;
            if (lastCol >= m_iWidth)
            {
               lastCol = m_iWidth - 1;
            }
            colPos = nextColPos;
            dest = 0;
            while (dest < width)
            {
               blue = 0f;
               green = 0f;
               red = 0f;
               first = firstRows[dest];
               // Source rows are addressed through m_iStride, and rowOffset moves down one row per
               // pass of the loop below.
               rowOffset = first * m_iStride;
               last = lastRows[dest];
               // Row edge weights are set per pixel because each destination column has its own
               // row band. When first equals last, the last weight overwrites the first.
               rowWeights[first] = firstRowWeights[dest];
               rowWeights[last] = lastRowWeights[dest];
               srcRow = first;
               while (srcRow <= last)
               {
                  int srcCol = firstCol;
                  while (srcCol <= lastCol)
                  {
                     weight = colWeights[srcCol] * rowWeights[srcRow];
                     // Each source pixel is three bytes, read as blue, green, red from the start
                     // of its row.
                     index = rowOffset + srcCol * 3;
                     blue += (float)data[index] * weight;
                     green += (float)data[index + 1] * weight;
                     red += (float)data[index + 2] * weight;
                     srcCol++;
                  }
                  rowOffset += m_iStride;
                  srcRow++;
               }
               switch (colorType)
               {
                  case ColorType.Simple:
                     // The pixel is packed as opacity in the top byte, then red, green and blue.
                     // Red 200, green 100 and blue 50 with opacity 255 give 0xFFC86432. The
                     // averages are truncated toward zero, not rounded.
                     destRow[dest] = opacity | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize);
                     break;
                  case ColorType.Mid:
                     // The new pixel is combined with the current destination pixel under the
                     // graphics object's blend mode.
                     destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(destRow[dest], opacity | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode);
                     break;
                  case ColorType.Full:
                     {
                        int current = destRow[dest];
                        byte maskValue;
                        // Without a soft mask the Full overload still runs, with a full mask byte,
                        // because it was selected for the dim value.
                        if (sMask == null)
                        {
                           maskValue = 255;
                        }
                        else
                        {
                           maskValue = sMask[maskOffset + dest];
                        }
                        // This overload also takes the soft-mask byte and pDimValue.
                        destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(current, maskValue, opacity | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode, pDimValue);
                        break;
                     }
               }
               dest++;
            }
            line++;
         }
      }

      /// <summary>
      /// Performs the same axis-swapped resampling as Loop90Flip_24Bit_HBC, for a four-byte source
      /// stored as blue, green, red, alpha. The averaged source alpha is combined with the fill
      /// opacity, and pixels whose result is transparent are left untouched.
      /// </summary>
      protected unsafe void Loop90Flip_32Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
      {
         int opacity = pPDFGraphics.FillOpacity;
         byte[] sMaskData;
         if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
         {
            sMaskData = pPDFGraphics.SMaskData;
         }
         else
         {
            sMaskData = null;
         }
         byte[] sMask = sMaskData;
         Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
         int backgroundWidth;
         int maskOffset;
         ColorType colorType;
         float rowSpan;
         float colSpan;
         float normalize;
         int[] firstRows;
         int[] lastRows;
         float[] firstRowWeights;
         float[] lastRowWeights;
         float[] rowWeights;
         float[] colWeights;
         float srcPos;
         float nextPos;
         int first;
         int last;
         int srcRow;
         int* destRow;
         float weight;
         int index;
         float blue;
         float green;
         float red;
         float alpha;
         int alphaBits;
         int rowOffset;
         float colPos;
         float nextColPos;
         int firstCol;
         int lastCol;
         byte[] data;
         int line;
         System.Drawing.Rectangle background = pPDFGraphics.BackgroundRectangle;
         backgroundWidth = background.Width;
         colorType = ColorType.Simple;
         if (pDimValue != -1 || sMask != null)
         {
            colorType = ColorType.Full;
         }
         else if (opacity != 255 || blendMode != 0)
         {
            colorType = ColorType.Mid;
         }
         float ySpan;
         if (!(yScale >= 1f))
         {
            ySpan = 1f;
         }
         else
         {
            ySpan = yScale;
         }
         rowSpan = ySpan;
         float xSpan;
         if (!(xScale >= 1f))
         {
            xSpan = 1f;
         }
         else
         {
            xSpan = xScale;
         }
         colSpan = xSpan;
         normalize = 1f / (colSpan * rowSpan);
         firstRows = new int[width];
         lastRows = new int[width];
         firstRowWeights = new float[width];
         lastRowWeights = new float[width];
         rowWeights = new float[m_iHeight + 1];
         colWeights = new float[m_iWidth + 1];
         int row = m_iHeight;
         while (row >= 0)
         {
            rowWeights[row] = 1f;
            row--;
         }
         int col = m_iWidth;
         while (col >= 0)
         {
            colWeights[col] = 1f;
            col--;
         }
         srcPos = (float)offsetY * yScale;
         int destCol = 0;
         while (destCol < width)
         {
            nextPos = srcPos + rowSpan;
            first = (int)srcPos;
            last = (int)nextPos;
            firstRowWeights[destCol] = 1f - (srcPos - (float)first);
            if (last >= m_iHeight)
            {
               lastRowWeights[destCol] = 1f;
               last = m_iHeight - 1;
            }
            else
            {
               lastRowWeights[destCol] = nextPos - (float)last;
            }
            firstRows[destCol] = first;
            lastRows[destCol] = last;
            srcPos = nextPos;
            destCol++;
         }
         colPos = (float)offsetX;
         data = m_oData;
         line = 0;
         while (line < height)
         {
            maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
            destRow = (int*)((byte*)(void*)bmpData.Scan0 + (long)line * stride);
            nextColPos = colPos + colSpan;
            firstCol = (int)colPos;
            lastCol = (int)nextColPos;
            colWeights[firstCol] = 1f - (colPos - (float)firstCol);
            colWeights[lastCol] = nextColPos - (float)lastCol;
            if (lastCol >= m_iWidth)
            {
               lastCol = m_iWidth - 1;
            }
            colPos = nextColPos;
            for (int dest = 0; dest < width; dest++)
            {
               blue = 0f;
               green = 0f;
               red = 0f;
               alpha = 0f;
               first = firstRows[dest];
               rowOffset = first * m_iStride;
               last = lastRows[dest];
               rowWeights[first] = firstRowWeights[dest];
               rowWeights[last] = lastRowWeights[dest];
               srcRow = first;
               while (srcRow <= last)
               {
                  int srcCol = firstCol;
                  while (srcCol <= lastCol)
                  {
                     weight = colWeights[srcCol] * rowWeights[srcRow];
                     index = rowOffset + srcCol * 4;
                     blue += (float)data[index] * weight;
                     green += (float)data[index + 1] * weight;
                     red += (float)data[index + 2] * weight;
                     // The fourth byte, the source alpha, is averaged with the same weights as the
                     // colour channels.
                     alpha += (float)data[index + 3] * weight;
                     srcCol++;
                  }
                  rowOffset += m_iStride;
                  srcRow++;
               }
               // A fill opacity of zero leaves the destination pixel as it was.
               if (opacity == 0)
               {
                  continue;
               }
               // alphaBits carries the final alpha in bits 8 to 15, and the composition below
               // shifts it up 16 more. Adding 0.5 before the byte cast rounds the average to the
               // nearest value.
               if (opacity == 255)
               {
                  alphaBits = (byte)(alpha * normalize + 0.5f) * 256;
               }
               else
               {
                  alphaBits = (byte)(alpha * normalize + 0.5f);
                  if (alphaBits == 0)
                  {
                     // A source area that averages to alpha 0 leaves the destination pixel
                     // unchanged. With fill opacity 255 this skip does not exist, and alpha 0 goes
                     // on to the write.
                     continue;
                  }
                  if (alphaBits == 255)
                  {
                     // A fully opaque source takes the fill opacity as its alpha unchanged.
                     alphaBits = opacity * 256;
                  }
                  else
                  {
                     // Multiplying the two bytes and keeping bits 8 to 15 scales alpha by opacity
                     // over 256. Alpha 128 and opacity 128 give 16384 (0x4000), so the resulting
                     // alpha is 64.
                     alphaBits = alphaBits * opacity & 65280;
                  }
               }
               switch (colorType)
               {
                  case ColorType.Simple:
                     // 65280 is alpha 255 sitting in bits 8 to 15, so only fully opaque pixels are
                     // stored directly. In the Simple case any partial alpha still goes through
                     // BlendPixel.
                     if (alphaBits == 65280)
                     {
                        destRow[dest] = -16777216 | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize);
                        break;
                     }
                     destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(destRow[dest], ((alphaBits | (int)(red * normalize)) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode);
                     break;
                  case ColorType.Mid:
                     destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(destRow[dest], ((alphaBits | (int)(red * normalize)) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode);
                     break;
                  case ColorType.Full:
                     {
                        int current = destRow[dest];
                        byte maskValue;
                        if (sMask == null)
                        {
                           maskValue = 255;
                        }
                        else
                        {
                           maskValue = sMask[maskOffset + dest];
                        }
                        // The composed alpha comes from the source alpha and opacity, while
                        // pDimValue and the mask byte are handed to the blend.
                        destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(current, maskValue, ((alphaBits | (int)(red * normalize)) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode, pDimValue);
                        break;
                     }
               }
            }
            line++;
         }
      }

      /// <summary>
      /// Reads a 1-bit source. Each destination value is the weighted share of set bits in its
      /// source area, scaled to 0 to 100 and used as an index into fwk, whose entry is written or
      /// blended. Both axes are reversed: columns are filled from the right and lines from the
      /// bottom.
      /// </summary>
      protected unsafe void Loop180_1Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
      {
         byte opacity = pPDFGraphics.FillOpacity;
         byte[] sMaskData;
         if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
         {
            sMaskData = pPDFGraphics.SMaskData;
         }
         else
         {
            sMaskData = null;
         }
         byte[] sMask = sMaskData;
         Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
         int backgroundWidth;
         int maskOffset;
         ColorType colorType;
         float rowSpan;
         float colSpan;
         float normalize;
         int[] firstCols;
         int[] lastCols;
         float[] firstColWeights;
         float[] lastColWeights;
         float[] rowWeights;
         float[] colWeights;
         float srcPos;
         float nextPos;
         int first;
         int last;
         int srcRow;
         int* destRow;
         float rowPos;
         float nextRowPos;
         int firstRow;
         int lastRow;
         int firstRowOffset;
         int rowOffset;
         float coverage;
         byte[] data;
         int line;
         System.Drawing.Rectangle background = pPDFGraphics.BackgroundRectangle;
         backgroundWidth = background.Width;
         colorType = ColorType.Simple;
         // Here only a soft mask selects the Full path.
         if (sMask != null)
         {
            colorType = ColorType.Full;
         }
         else if (opacity != 255 || blendMode != 0 || m_eTransparencyFlags != ADrawImage.MaskType.None)
         {
            colorType = ColorType.Mid;
         }
         float ySpan;
         if (!(yScale >= 1f))
         {
            ySpan = 1f;
         }
         else
         {
            ySpan = yScale;
         }
         rowSpan = ySpan;
         float xSpan;
         if (!(xScale >= 1f))
         {
            xSpan = 1f;
         }
         else
         {
            xSpan = xScale;
         }
         colSpan = xSpan;
         // The factor 100 makes coverage times normalize run from 0 to 100 when the weights add up
         // to the band area. For an area of 4 with 3 of it covered, the index is 75.
         normalize = 100f / (colSpan * rowSpan);
         firstCols = new int[width];
         lastCols = new int[width];
         firstColWeights = new float[width];
         lastColWeights = new float[width];
         rowWeights = new float[m_iHeight + 1];
         colWeights = new float[m_iWidth + 1];
         int row = m_iHeight;
         while (row >= 0)
         {
            rowWeights[row] = 1f;
            row--;
         }
         int col = m_iWidth;
         while (col >= 0)
         {
            colWeights[col] = 1f;
            col--;
         }
         // Column bands start at the negated offsetX scaled by xScale. dest counts down from width
         // minus 1, so the first source columns land at the right edge of the destination.
         srcPos = (float)(-offsetX) * xScale;
         int dest = width;
         int count = 0;
         while (count < width)
         {
            nextPos = srcPos + colSpan;
            first = (int)srcPos;
            last = (int)nextPos;
            dest--;
            firstColWeights[dest] = 1f - (srcPos - (float)first);
            // A band that reaches the source's right edge is clamped to the last column, with full
            // weight.
            if (last >= m_iWidth)
            {
               lastColWeights[dest] = 1f;
               last = m_iWidth - 1;
            }
            else
            {
               lastColWeights[dest] = nextPos - (float)last;
            }
            firstCols[dest] = first;
            lastCols[dest] = last;
            srcPos = nextPos;
            count++;
         }
         // Rows start at offsetY unscaled and advance by rowSpan while line runs from height minus
         // 1 down to 0. The first source rows therefore land on the bottom destination line.
         rowPos = (float)offsetY;
         data = m_oData;
         line = height - 1;
         while (line >= 0)
         {
            maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
            destRow = (int*)((byte*)(void*)bmpData.Scan0 + (long)line * stride);
            nextRowPos = rowPos + rowSpan;
            firstRow = (int)rowPos;
            lastRow = (int)nextRowPos;
            // The last row weight is written before the clamp, so at the bottom edge it lands in
            // rowWeights' spare slot.
            rowWeights[firstRow] = 1f - (rowPos - (float)firstRow);
            rowWeights[lastRow] = nextRowPos - (float)lastRow;
            if (lastRow >= m_iHeight)
            {
               lastRow = m_iHeight - 1;
            }
            rowPos = nextRowPos;
            // The byte offset of the band's first row serves every pixel on this line, so
            // rowOffset is reset to it for each pixel.
            firstRowOffset = firstRow * m_iStride;
            dest = 0;
            while (dest < width)
            {
               first = firstCols[dest];
               last = lastCols[dest];
               // Column edge weights are set per pixel, since each destination column has its own
               // band. When first equals last, the last weight wins.
               colWeights[first] = firstColWeights[dest];
               colWeights[last] = lastColWeights[dest];
               rowOffset = firstRowOffset;
               coverage = 0f;
               srcRow = firstRow;
               while (srcRow <= lastRow)
               {
                  int srcCol = first;
                  while (srcCol <= last)
                  {
                     // Bits are packed eight per byte, most significant first. srcCol 10 reads
                     // byte 1 and tests mask 0x20, because ~10 & 7 is 5.
                     if ((data[rowOffset + (srcCol >> 3)] & (1 << (~srcCol & 7))) > 0)
                     {
                        coverage += colWeights[srcCol] * rowWeights[srcRow];
                     }
                     srcCol++;
                  }
                  rowOffset += m_iStride;
                  srcRow++;
               }
               switch (colorType)
               {
                  case ColorType.Simple:
                     // The int cast truncates, so partial coverage drops to the next lower index.
                     destRow[dest] = fwk[(int)(coverage * normalize)];
                     break;
                  case ColorType.Mid:
                     destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(destRow[dest], fwk[(int)(coverage * normalize)], blendMode);
                     break;
                  case ColorType.Full:
                     {
                        int current = destRow[dest];
                        byte maskValue;
                        if (sMask == null)
                        {
                           maskValue = 255;
                        }
                        else
                        {
                           maskValue = sMask[maskOffset + dest];
                        }
                        // A dim value of -1 is passed whatever pDimValue holds.
                        destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(current, maskValue, fwk[(int)(coverage * normalize)], blendMode, -1);
                        break;
                     }
               }
               dest++;
            }
            line--;
         }
      }

      /// <summary>
      /// Reads an 8-bit indexed source. Each byte picks an entry from a palette built with the fill
      /// opacity and dim value, and the picked entries' channels are averaged. Both axes are
      /// reversed, as in Loop180_1Bit_HBC.
      /// </summary>
      protected unsafe void Loop180_8Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
      {
         byte opacity = pPDFGraphics.FillOpacity;
         byte[] sMaskData;
         if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
         {
            sMaskData = pPDFGraphics.SMaskData;
         }
         else
         {
            sMaskData = null;
         }
         byte[] sMask = sMaskData;
         Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
         int backgroundWidth;
         int maskOffset;
         ColorType colorType;
         float rowSpan;
         float colSpan;
         float normalize;
         int[] firstCols;
         int[] lastCols;
         float[] firstColWeights;
         float[] lastColWeights;
         float[] rowWeights;
         float[] colWeights;
         float srcPos;
         float nextPos;
         int first;
         int last;
         int srcRow;
         float rowPos;
         float nextRowPos;
         int firstRow;
         int lastRow;
         int firstRowOffset;
         int rowOffset;
         int[] palette;
         int[] reds;
         int[] greens;
         int[] blues;
         int[] alphas;
         int entry;
         int srcCol;
         int* destRow;
         float weight;
         float blue;
         float green;
         float red;
         float alpha;
         byte[] data;
         int line;
         System.Drawing.Rectangle background = pPDFGraphics.BackgroundRectangle;
         backgroundWidth = background.Width;
         colorType = ColorType.Simple;
         if (sMask != null)
         {
            colorType = ColorType.Full;
         }
         else if (opacity != 255 || blendMode != 0 || m_eTransparencyFlags != ADrawImage.MaskType.None)
         {
            colorType = ColorType.Mid;
         }
         float ySpan;
         if (!(yScale >= 1f))
         {
            ySpan = 1f;
         }
         else
         {
            ySpan = yScale;
         }
         rowSpan = ySpan;
         float xSpan;
         if (!(xScale >= 1f))
         {
            xSpan = 1f;
         }
         else
         {
            xSpan = xScale;
         }
         colSpan = xSpan;
         normalize = 1f / (colSpan * rowSpan);
         firstCols = new int[width];
         lastCols = new int[width];
         firstColWeights = new float[width];
         lastColWeights = new float[width];
         rowWeights = new float[m_iHeight + 1];
         colWeights = new float[m_iWidth + 1];
         int row = m_iHeight;
         while (row >= 0)
         {
            rowWeights[row] = 1f;
            row--;
         }
         int col = m_iWidth;
         while (col >= 0)
         {
            colWeights[col] = 1f;
            col--;
         }
         srcPos = (float)(-offsetX) * xScale;
         int dest = width;
         int count = 0;
         while (count < width)
         {
            nextPos = srcPos + colSpan;
            first = (int)srcPos;
            last = (int)nextPos;
            dest--;
            firstColWeights[dest] = 1f - (srcPos - (float)first);
            if (last >= m_iWidth)
            {
               lastColWeights[dest] = 1f;
               last = m_iWidth - 1;
            }
            else
            {
               lastColWeights[dest] = nextPos - (float)last;
            }
            firstCols[dest] = first;
            lastCols[dest] = last;
            srcPos = nextPos;
            count++;
         }
         rowPos = (float)offsetY;
         // BuildTempPalette receives the fill opacity and pDimValue, while the Full path below
         // passes -1 as its dim value.
         palette = BuildTempPalette(opacity, pDimValue);
         // The tables hold 256 entries so any byte value can index them. Only the first
         // palette.Length entries are filled, and the rest stay 0.
         reds = new int[256];
         greens = new int[256];
         blues = new int[256];
         alphas = new int[256];
         int paletteIndex = 0;
         while (paletteIndex < palette.Length)
         {
            entry = palette[paletteIndex];
            // Each colour channel stays in place inside the int, so the weighted sums can be masked back
            // into ARGB with no shifts. The low bits of each sum hold rounding residue and are
            // removed by the & masks.
            blues[paletteIndex] = entry & 255;
            greens[paletteIndex] = entry & 65280;
            reds[paletteIndex] = entry & 16711680;
            // Alpha is shifted down to 0 to 255 so its average can be moved back into the top byte
            // after scaling.
            alphas[paletteIndex] = (entry >> 24) & 255;
            paletteIndex++;
         }
         data = m_oData;
         line = height - 1;
         while (line >= 0)
         {
            maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
            destRow = (int*)((byte*)(void*)bmpData.Scan0 + (long)line * stride);
            nextRowPos = rowPos + rowSpan;
            firstRow = (int)rowPos;
            lastRow = (int)nextRowPos;
            rowWeights[firstRow] = 1f - (rowPos - (float)firstRow);
            rowWeights[lastRow] = nextRowPos - (float)lastRow;
            if (lastRow >= m_iHeight)
            {
               lastRow = m_iHeight - 1;
            }
            rowPos = nextRowPos;
            firstRowOffset = firstRow * m_iStride;
            dest = 0;
            while (dest < width)
            {
               first = firstCols[dest];
               last = lastCols[dest];
               colWeights[first] = firstColWeights[dest];
               colWeights[last] = lastColWeights[dest];
               rowOffset = firstRowOffset;
               blue = 0f;
               green = 0f;
               red = 0f;
               alpha = 0f;
               srcRow = firstRow;
               while (srcRow <= lastRow)
               {
                  srcCol = first;
                  while (srcCol <= last)
                  {
                     weight = colWeights[srcCol] * rowWeights[srcRow];
                     blue += (float)blues[data[rowOffset + srcCol]] * weight;
                     green += (float)greens[data[rowOffset + srcCol]] * weight;
                     red += (float)reds[data[rowOffset + srcCol]] * weight;
                     // Alpha is summed only when colorType is nonzero. The Simple branch never
                     // reads it and stores a fixed 0xFF alpha.
                     if (colorType != 0)
                     {
                        alpha += (float)alphas[data[rowOffset + srcCol]] * weight;
                     }
                     srcCol++;
                  }
                  rowOffset += m_iStride;
                  srcRow++;
               }
               switch (colorType)
               {
                  case ColorType.Simple:
                     // Red values 200 and 201 with equal weight average to 200.5 times 65536,
                     // which is 0xC88000. The mask keeps 0xC80000, so red is 200.
                     destRow[dest] = -16777216 | (int)(red * normalize) & 16711680 | (int)(green * normalize) & 65280 | (int)(blue * normalize) & 255;
                     break;
                  case ColorType.Mid:
                     // The alpha average is truncated, masked to one byte and moved into the top
                     // byte before blending.
                     destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(destRow[dest], ((int)(alpha * normalize) & 255) << 24 | (int)(red * normalize) & 16711680 | (int)(green * normalize) & 65280 | (int)(blue * normalize) & 255, blendMode);
                     break;
                  case ColorType.Full:
                     {
                        int current = destRow[dest];
                        byte maskValue;
                        if (sMask == null)
                        {
                           maskValue = 255;
                        }
                        else
                        {
                           maskValue = sMask[maskOffset + dest];
                        }
                        destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(current, maskValue, ((int)(alpha * normalize) & 255) << 24 | (int)(red * normalize) & 16711680 | (int)(green * normalize) & 65280 | (int)(blue * normalize) & 255, blendMode, -1);
                        break;
                     }
               }
               dest++;
            }
            line--;
         }
      }

      /// <summary>
      /// Reads a 24-bit blue, green, red source with both axes reversed. It builds the column bands
      /// the way the other Loop180 methods do and packs pixels as Loop90Flip_24Bit_HBC does.
      /// </summary>
      protected unsafe void Loop180_24Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, System.Drawing.Rectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
      {
         int opacity = pPDFGraphics.FillOpacity;
         byte[] sMaskData;
         if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
         {
            sMaskData = pPDFGraphics.SMaskData;
         }
         else
         {
            sMaskData = null;
         }
         byte[] sMask = sMaskData;
         Mirilix.Utilities.Redline.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
         int backgroundWidth;
         int maskOffset;
         ColorType colorType;
         float rowSpan;
         float colSpan;
         float normalize;
         int[] firstCols;
         int[] lastCols;
         float[] firstColWeights;
         float[] lastColWeights;
         float[] rowWeights;
         float[] colWeights;
         float srcPos;
         float nextPos;
         int first;
         int last;
         float rowPos;
         float nextRowPos;
         int firstRow;
         int lastRow;
         int firstRowOffset;
         int rowOffset;
         int srcRow;
         int srcCol;
         int* destRow;
         float weight;
         int index;
         float blue;
         float green;
         float red;
         byte[] data;
         int line;
         System.Drawing.Rectangle background = pPDFGraphics.BackgroundRectangle;
         backgroundWidth = background.Width;
         colorType = ColorType.Simple;
         // A dim value other than -1, or a soft mask, selects the Full path. Opacity, any blend
         // mode or a transparency flag selects Mid.
         if (pDimValue != -1 || sMask != null)
         {
            colorType = ColorType.Full;
         }
         else if (opacity != 255 || blendMode != 0 || m_eTransparencyFlags != ADrawImage.MaskType.None)
         {
            colorType = ColorType.Mid;
         }
         // Opacity moves into the alpha byte so the packing below can OR it in directly.
         opacity <<= 24;
         float ySpan;
         if (!(yScale >= 1f))
         {
            ySpan = 1f;
         }
         else
         {
            ySpan = yScale;
         }
         rowSpan = ySpan;
         float xSpan;
         if (!(xScale >= 1f))
         {
            xSpan = 1f;
         }
         else
         {
            xSpan = xScale;
         }
         colSpan = xSpan;
         normalize = 1f / (colSpan * rowSpan);
         firstCols = new int[width];
         lastCols = new int[width];
         firstColWeights = new float[width];
         lastColWeights = new float[width];
         rowWeights = new float[m_iHeight + 1];
         colWeights = new float[m_iWidth + 1];
         int row = m_iHeight;
         while (row >= 0)
         {
            rowWeights[row] = 1f;
            row--;
         }
         int col = m_iWidth;
         while (col >= 0)
         {
            colWeights[col] = 1f;
            col--;
         }
         // dest counts down from width minus 1, so the first source columns fill the right edge.
         srcPos = (float)(-offsetX) * xScale;
         int dest = width;
         int count = 0;
         while (count < width)
         {
            nextPos = srcPos + colSpan;
            first = (int)srcPos;
            last = (int)nextPos;
            dest--;
            firstColWeights[dest] = 1f - (srcPos - (float)first);
            if (last >= m_iWidth)
            {
               lastColWeights[dest] = 1f;
               last = m_iWidth - 1;
            }
            else
            {
               lastColWeights[dest] = nextPos - (float)last;
            }
            firstCols[dest] = first;
            lastCols[dest] = last;
            srcPos = nextPos;
            count++;
         }
         // Rows start at offsetY unscaled, and lines are filled from the bottom up.
         rowPos = (float)offsetY;
         data = m_oData;
         line = height - 1;
         while (line >= 0)
         {
            maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
            destRow = (int*)((byte*)(void*)bmpData.Scan0 + (long)line * stride);
            nextRowPos = rowPos + rowSpan;
            firstRow = (int)rowPos;
            lastRow = (int)nextRowPos;
            // The last row weight is stored before the clamp and lands in the spare slot at the
            // bottom edge.
            rowWeights[firstRow] = 1f - (rowPos - (float)firstRow);
            rowWeights[lastRow] = nextRowPos - (float)lastRow;
            if (lastRow >= m_iHeight)
            {
               lastRow = m_iHeight - 1;
            }
            rowPos = nextRowPos;
            // The offset of the band's first row is reused for every pixel on the line.
            firstRowOffset = firstRow * m_iStride;
            dest = 0;
            while (dest < width)
            {
               first = firstCols[dest];
               last = lastCols[dest];
               // Each destination column has its own column band, so its edge weights are set per
               // pixel.
               colWeights[first] = firstColWeights[dest];
               colWeights[last] = lastColWeights[dest];
               rowOffset = firstRowOffset;
               blue = 0f;
               green = 0f;
               red = 0f;
               srcRow = firstRow;
               while (srcRow <= lastRow)
               {
                  srcCol = first;
                  while (srcCol <= last)
                  {
                     weight = colWeights[srcCol] * rowWeights[srcRow];
                     // Each source pixel is three bytes, read as blue, green, red.
                     index = rowOffset + srcCol * 3;
                     blue += (float)data[index] * weight;
                     green += (float)data[index + 1] * weight;
                     red += (float)data[index + 2] * weight;
                     srcCol++;
                  }
                  rowOffset += m_iStride;
                  srcRow++;
               }
               switch (colorType)
               {
                  case ColorType.Simple:
                     // This uses the same packing as the 90-degree 24-bit method: opacity, red,
                     // green, blue, with truncated averages.
                     destRow[dest] = opacity | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize);
                     break;
                  case ColorType.Mid:
                     destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(destRow[dest], opacity | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode);
                     break;
                  case ColorType.Full:
                     {
                        int current = destRow[dest];
                        byte maskValue;
                        if (sMask == null)
                        {
                           maskValue = 255;
                        }
                        else
                        {
                           maskValue = sMask[maskOffset + dest];
                        }
                        // This overload also gets the mask byte and pDimValue.
                        destRow[dest] = DradeZa.PDFGraphics.Rendering.APDFGraphics.BlendPixel(current, maskValue, opacity | ((int)(red * normalize) * 256 | (int)(green * normalize)) * 256 | (int)(blue * normalize), blendMode, pDimValue);
                        break;
                     }
               }
               dest++;
            }
            line--;
         }
      }
   }
}
