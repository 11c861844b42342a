/*
 * Draws a source image held in m_oData (row length m_iStride bytes, size m_iWidth by m_iHeight)
 * into a locked 32-bit destination bitmap with bilinear sampling, one method per orientation and
 * source depth (1, 8, 24 or 32 bits per pixel). Each method first picks Simple, Mid or Full from
 * opacity, blend mode, soft mask, dim value and transparency flags. It then precomputes, for each
 * destination column, the two source offsets and the fraction along the source axis that changes
 * with x, falling back to one neighbour at the image's far edge. Destination rows are walked from
 * height-1 down to 0, each fixing the other source axis, and the inner loop mixes four neighbours.
 * Simple writes pixels without blending (in the 32-bit methods only fully opaque ones), while Mid
 * and Full go through APDFGraphics.ProcessColor, Full adding the soft-mask byte and a dim value.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
  public partial class DrawImageNormal2 : DrawImageTiny
  {
    /// <summary>
    /// Draws a 32-bit source, four bytes per pixel read as blue, green, red, alpha: destination
    /// column x reads source row (width-1-offsetY-x)*yScale and destination row y reads source
    /// column y*xScale+offsetX.
    /// </summary>
    protected unsafe void Loop90_32Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      int opacity = pPDFGraphics.FillOpacity;
      // The graphics state's soft mask is dropped when this image's own flags are SMask, so Full
      // can then only come from a dim value.
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      // Full when a dim value or soft mask must reach ProcessColor, Mid when only opacity or blend
      // mode differs from opaque Normal, otherwise Simple; Simple therefore always has opacity
      // 255.
      if (pDimValue != -1 || sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal)
        colorType = ColorType.Mid;
      // Opacity moved to bits 8-15, where the masked interpolation sums below land; 255 gives
      // 65280 and 0 gives 0.
      int shiftedOpacity = opacity << 8;
      // Per destination column: byte offset of the upper source row, of the row below it, and the
      // vertical fraction in sixteenths.
      int[] rowStart = new int[width];
      int[] nextRowStart = new int[width];
      int[] rowFraction = new int[width];
      // srcRow falls as col rises, so column 0 reads the highest source row.
      int srcRow = width - 1 - offsetY;
      for (int col = 0; col < width; ++col)
      {
        // Example: srcRow 3 and yScale 1.5 give srcY 4.5, rowStart 4*m_iStride and rowFraction
        // (byte)(0.5*16) = 8; the fraction is always 0 to 15.
        float srcY = srcRow-- * yScale;
        rowStart[col] = (int) srcY * this.m_iStride;
        nextRowStart[col] = rowStart[col] + this.m_iStride;
        rowFraction[col] = (byte) ((srcY - (int) srcY) * 16f);
      }
      // The rows whose lower neighbour would start at or past m_oData.Length sit at the start
      // here; each uses its own row again with weight 0, and the loop stops at the first column
      // that fits.
      for (int col = 0; col < width && nextRowStart[col] >= this.m_oData.Length; ++col)
      {
        nextRowStart[col] = rowStart[col];
        rowFraction[col] = 0;
      }
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        // Row-major index into the soft mask, which is as wide as the background rectangle, for
        // this destination row's first pixel.
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        // The destination row picks the source column here, so x0, x1 and fracX stay fixed for the
        // whole inner loop.
        float srcX = y * xScale + offsetX;
        int x0 = (int) srcX;
        int x1 = x0 + 1;
        // At the last source column the right neighbour is the column itself, keeping reads inside
        // the row.
        if (x1 == this.m_iWidth)
          x1 = x0;
        // fracX is in sixteenths, so together with fracY the four weights always sum to 16*16 =
        // 256.
        int fracX = (int) ((srcX - x0) * 16f);
        int invFracX = 16 - fracX;
        int col0 = x0 * 4;
        int col1 = x1 * 4;
        for (int x = 0; x < width; ++x)
        {
          int fracY = rowFraction[x];
          int w10 = invFracX * fracY;
          int w11 = fracX * fracY;
          int invFracY = 16 - fracY;
          // Example: fracX 4 and fracY 8 give w00 96, w01 32, w10 96, w11 32, which sum to 256.
          int w00 = invFracX * invFracY;
          int w01 = fracX * invFracY;
          int row0 = rowStart[x];
          int row1 = nextRowStart[x];
          int i00 = row0 + col0;
          int i10 = row1 + col0;
          int i01 = row0 + col1;
          int i11 = row1 + col1;
          // Each weighted sum is at most 255*256 = 65280, so the mask drops the low byte and
          // leaves the rounded-down average in bits 8-15; blue moves down to bits 0-7, green stays
          // in 8-15, and red is multiplied by 256 into 16-23.
          int blue = (data[i00] * w00 + data[i10] * w10 + data[i01] * w01 + data[i11] * w11 & 65280) >> 8;
          int green = data[i00 + 1] * w00 + data[i10 + 1] * w10 + data[i01 + 1] * w01 + data[i11 + 1] * w11 & 65280;
          int red = (data[i00 + 2] * w00 + data[i10 + 2] * w10 + data[i01 + 2] * w01 + data[i11 + 2] * w11 & 65280) * 256;
          // Opacity 0 draws nothing: no branch below runs and the destination pixel keeps its
          // value.
          if (shiftedOpacity != 0)
          {
            int alpha;
            // Full opacity: the interpolated alpha, already in bits 8-15, is shifted straight into
            // bits 24-31.
            if (shiftedOpacity == 65280)
            {
              alpha = (data[i00 + 3] * w00 + data[i10 + 3] * w10 + data[i01 + 3] * w01 + data[i11 + 3] * w11 & 65280) << 16;
            }
            else
            {
              // Partial opacity: a zero interpolated alpha leaves the destination pixel untouched.
              alpha = data[i00 + 3] * w00 + data[i10 + 3] * w10 + data[i01 + 3] * w01 + data[i11 + 3] * w11 & 65280;
              if (alpha == 0)
                continue;
              // A full interpolated alpha takes the opacity alone; otherwise (a*256)*(op*256) =
              // a*op*65536, whose top byte is a*op/256, e.g. a 128 and opacity 128 give
              // 0x40000000, alpha 64. The product may set the sign bit, which belongs to the alpha
              // byte the mask keeps.
              if (alpha == 65280)
                alpha = shiftedOpacity << 16;
              else
                alpha = alpha * shiftedOpacity & -16777216;
            }
            switch (colorType)
            {
              case ColorType.Simple:
                // -16777216 is 0xFF000000: a fully opaque pixel is written without blending, while
                // partly transparent ones still go through ProcessColor.
                if (alpha == -16777216)
                {
                  dest[x] = -16777216 | red | green | blue;
                  continue;
                }
                dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
                continue;
              case ColorType.Mid:
                dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
                continue;
              case ColorType.Full:
                // Full passes this pixel's soft-mask byte, or 255 without a soft mask, plus the
                // dim value.
                dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, alpha | red | green | blue, blendMode, pDimValue);
                continue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws a 1-bit source, eight pixels per byte with the leftmost in the highest bit:
    /// destination column x reads source row (offsetY+x)*yScale, row y reads source column
    /// y*xScale+offsetX, and each pixel becomes a palette entry chosen by how much of its four
    /// neighbours is set.
    /// </summary>
    protected unsafe void Loop90Flip_1Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      byte opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      // The dim value has no part in the choice and Full passes -1 for it; transparency flags
      // other than Normal force at least Mid.
      if (sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.Normal)
        colorType = ColorType.Mid;
      int[] rowStart = new int[width];
      int[] nextRowStart = new int[width];
      // Fractions stay floats from 0 to 1 here instead of sixteenths.
      float[] rowFraction = new float[width];
      int srcRow = offsetY;
      for (int col = 0; col < width; ++col)
      {
        float srcY = srcRow++ * yScale;
        rowStart[col] = (int) srcY * this.m_iStride;
        nextRowStart[col] = rowStart[col] + this.m_iStride;
        rowFraction[col] = srcY - (int) srcY;
      }
      // srcRow rises with col, so rows past the data's end belong to the last columns and the
      // clamp walks backwards from there.
      for (int col = width - 1; col > -1 && nextRowStart[col] >= this.m_oData.Length; --col)
      {
        nextRowStart[col] = rowStart[col];
        rowFraction[col] = 0.0f;
      }
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        float srcX = y * xScale + offsetX;
        int x0 = (int) srcX;
        int x1 = x0 + 1;
        if (x1 == this.m_iWidth)
          x1 = x0;
        float fracX = srcX - x0;
        float invFracX = 1f - fracX;
        // ~x0 & 7 equals 7 - x0 % 8: pixel 10 is bit 0x20 of byte 1.
        int bit0 = 1 << (~x0 & 7);
        int bit1 = 1 << (~x1 & 7);
        int byte0 = x0 >> 3;
        int byte1 = x1 >> 3;
        for (int x = 0; x < width; ++x)
        {
          float fracY = rowFraction[x];
          float invFracY = 1f - fracY;
          int row0 = rowStart[x];
          int row1 = nextRowStart[x];
          // Coverage is the summed bilinear weight of the set neighbours, 0 to 1; with fracX 0.25,
          // fracY 0.5 and only the two left pixels set it is 0.375 + 0.375 = 0.75.
          float coverage = ((data[row0 + byte0] & bit0) == 0 ? 0.0f : invFracX * invFracY) + ((data[row1 + byte0] & bit0) == 0 ? 0.0f : invFracX * fracY) + ((data[row0 + byte1] & bit1) == 0 ? 0.0f : fracX * invFracY) + ((data[row1 + byte1] & bit1) == 0 ? 0.0f : fracX * fracY);
          switch (colorType)
          {
            case ColorType.Simple:
              // Coverage times 100, truncated, indexes m_oAlaisPalette from 0 to 100, so that
              // array must hold 101 entries; Simple writes the entry as it is.
              dest[x] = this.m_oAlaisPalette[(int) (coverage * 100f)];
              continue;
            case ColorType.Mid:
              dest[x] = APDFGraphics.ProcessColor(dest[x], this.m_oAlaisPalette[(int) (coverage * 100f)], blendMode);
              continue;
            case ColorType.Full:
              dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, this.m_oAlaisPalette[(int) (coverage * 100f)], blendMode, -1);
              continue;
          }
        }
      }
    }

    /// <summary>
    /// Draws an 8-bit indexed source, one byte per pixel, with the same mirrored mapping as the
    /// 1-bit method above, mixing the four neighbours' palette colours channel by channel.
    /// </summary>
    protected unsafe void Loop90Flip_8Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      byte opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      if (sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.Normal)
        colorType = ColorType.Mid;
      // Per-call table of packed ARGB ints indexed by source byte, built from opacity and the dim
      // value; ProcessColor below gets -1 for dim.
      int[] palette = this.BuildTempPalette(opacity, pDimValue);
      int[] rowStart = new int[width];
      int[] nextRowStart = new int[width];
      int[] rowFraction = new int[width];
      int srcRow = offsetY;
      for (int col = 0; col < width; ++col)
      {
        float srcY = srcRow++ * yScale;
        rowStart[col] = (int) srcY * this.m_iStride;
        nextRowStart[col] = rowStart[col] + this.m_iStride;
        rowFraction[col] = (byte) ((srcY - (int) srcY) * 16f);
      }
      for (int col = width - 1; col > -1 && nextRowStart[col] >= this.m_oData.Length; --col)
      {
        nextRowStart[col] = rowStart[col];
        rowFraction[col] = 0;
      }
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        float srcX = y * xScale + offsetX;
        int x0 = (int) srcX;
        int x1 = x0 + 1;
        if (x1 == this.m_iWidth)
          x1 = x0;
        int fracX = (int) ((srcX - x0) * 16f);
        int invFracX = 16 - fracX;
        for (int x = 0; x < width; ++x)
        {
          int fracY = rowFraction[x];
          int w10 = invFracX * fracY;
          int w11 = fracX * fracY;
          int invFracY = 16 - fracY;
          int w00 = invFracX * invFracY;
          int w01 = fracX * invFracY;
          int row0 = rowStart[x];
          int row1 = nextRowStart[x];
          // One byte per pixel, so x0 and x1 serve directly as offsets within the row.
          int c00 = palette[data[row0 + x0]];
          int c01 = palette[data[row0 + x1]];
          int c10 = palette[data[row1 + x0]];
          int c11 = palette[data[row1 + x1]];
          int blue = ((c00 & 255) * w00 + (c10 & 255) * w10 + (c01 & 255) * w01 + (c11 & 255) * w11 & 65280) >> 8;
          // Green sums reach 0xFF00*256 = 0xFF0000; the mask keeps the average's whole byte before
          // the shift returns it to bits 8-15.
          int green = ((c00 & 65280) * w00 + (c10 & 65280) * w10 + (c01 & 65280) * w01 + (c11 & 65280) * w11 & 16711680) >> 8;
          // Red sums reach 0xFF000000 and can set the sign bit; the arithmetic shift copies it
          // into bits 24-31, which the mask applied after the shift removes.
          int red = (c00 & 16711680) * w00 + (c10 & 16711680) * w10 + (c01 & 16711680) * w01 + (c11 & 16711680) * w11 >> 8 & 16711680;
          switch (colorType)
          {
            case ColorType.Simple:
              // Simple writes the pixel opaque and ignores palette alpha; it only arises with
              // opacity 255, Normal blend, Normal flags and no soft mask.
              dest[x] = -16777216 | red | green | blue;
              continue;
            case ColorType.Mid:
            {
              // Alpha is moved from bits 24-31 to 16-23 (the mask drops sign copies), mixed like
              // red, and the result's top byte is kept.
              int alpha = (c00 >> 8 & 16711680) * w00 + (c10 >> 8 & 16711680) * w10 + (c01 >> 8 & 16711680) * w01 + (c11 >> 8 & 16711680) * w11 & -16777216;
              dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
              continue;
            }
            case ColorType.Full:
            {
              int alpha = (c00 >> 8 & 16711680) * w00 + (c10 >> 8 & 16711680) * w10 + (c01 >> 8 & 16711680) * w01 + (c11 >> 8 & 16711680) * w11 & -16777216;
              // The soft-mask byte is passed, but the dim value goes as -1.
              dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, alpha | red | green | blue, blendMode, -1);
              continue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws a 24-bit source, three bytes per pixel read as blue, green, red, with the same
    /// mirrored mapping; every pixel gets one alpha taken from opacity.
    /// </summary>
    protected unsafe void Loop90Flip_24Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      int opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      // A dim value or soft mask makes Full; unlike the 32-bit methods, non-Normal transparency
      // flags also force Mid here.
      if (pDimValue != -1 || sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.Normal)
        colorType = ColorType.Mid;
      // Constant alpha for Mid and Full with opacity in bits 24-31, e.g. 128 gives 0x80000000.
      int alpha = opacity << 24;
      int[] rowStart = new int[width];
      int[] nextRowStart = new int[width];
      int[] rowFraction = new int[width];
      int srcRow = offsetY;
      for (int col = 0; col < width; ++col)
      {
        float srcY = srcRow++ * yScale;
        rowStart[col] = (int) srcY * this.m_iStride;
        nextRowStart[col] = rowStart[col] + this.m_iStride;
        rowFraction[col] = (byte) ((srcY - (int) srcY) * 16f);
      }
      // Clamp from the tail, since the highest source rows belong to the last columns.
      for (int col = width - 1; col > -1 && nextRowStart[col] >= this.m_oData.Length; --col)
      {
        nextRowStart[col] = rowStart[col];
        rowFraction[col] = 0;
      }
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        float srcX = y * xScale + offsetX;
        int x0 = (int) srcX;
        int x1 = x0 + 1;
        if (x1 == this.m_iWidth)
          x1 = x0;
        int fracX = (int) ((srcX - x0) * 16f);
        int invFracX = 16 - fracX;
        // Three bytes per pixel, so the neighbours start at x0*3 and x1*3 within each row.
        int col0 = x0 * 3;
        int col1 = x1 * 3;
        for (int x = 0; x < width; ++x)
        {
          int fracY = rowFraction[x];
          int invFracY = 16 - fracY;
          int w00 = invFracX * invFracY;
          int w10 = invFracX * fracY;
          int w01 = fracX * invFracY;
          int w11 = fracX * fracY;
          int row0 = rowStart[x];
          int row1 = nextRowStart[x];
          int i00 = row0 + col0;
          int i10 = row1 + col0;
          int i01 = row0 + col1;
          int i11 = row1 + col1;
          // Same 256-weight mixing and channel placement as in the 32-bit methods.
          int blue = (data[i00] * w00 + data[i10] * w10 + data[i01] * w01 + data[i11] * w11 & 65280) >> 8;
          int green = data[i00 + 1] * w00 + data[i10 + 1] * w10 + data[i01 + 1] * w01 + data[i11 + 1] * w11 & 65280;
          int red = (data[i00 + 2] * w00 + data[i10 + 2] * w10 + data[i01 + 2] * w01 + data[i11 + 2] * w11 & 65280) * 256;
          switch (colorType)
          {
            case ColorType.Simple:
              // Opaque write: Simple requires opacity 255, so the constant alpha is not needed.
              dest[x] = -16777216 | red | green | blue;
              continue;
            case ColorType.Mid:
              dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
              continue;
            case ColorType.Full:
              dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, alpha | red | green | blue, blendMode, pDimValue);
              continue;
          }
        }
      }
    }

    /// <summary>
    /// Draws a 32-bit source like Loop90_32Bit_BiL, except that destination column x reads source
    /// row (offsetY+x)*yScale, which rises with x.
    /// </summary>
    protected unsafe void Loop90Flip_32Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      int opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      if (pDimValue != -1 || sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal)
        colorType = ColorType.Mid;
      // Opacity in bits 8-15; 0 skips every pixel and 65280 means full opacity below.
      int shiftedOpacity = opacity << 8;
      int[] rowStart = new int[width];
      int[] nextRowStart = new int[width];
      int[] rowFraction = new int[width];
      int srcRow = offsetY;
      for (int col = 0; col < width; ++col)
      {
        float srcY = srcRow++ * yScale;
        rowStart[col] = (int) srcY * this.m_iStride;
        nextRowStart[col] = rowStart[col] + this.m_iStride;
        rowFraction[col] = (byte) ((srcY - (int) srcY) * 16f);
      }
      // The highest source rows are at the last columns here, so the edge fallback runs from the
      // tail backwards.
      for (int col = width - 1; col > -1 && nextRowStart[col] >= this.m_oData.Length; --col)
      {
        nextRowStart[col] = rowStart[col];
        rowFraction[col] = 0;
      }
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        float srcX = y * xScale + offsetX;
        int x0 = (int) srcX;
        int x1 = x0 + 1;
        if (x1 == this.m_iWidth)
          x1 = x0;
        int fracX = (int) ((srcX - x0) * 16f);
        int invFracX = 16 - fracX;
        int col0 = x0 * 4;
        int col1 = x1 * 4;
        for (int x = 0; x < width; ++x)
        {
          int fracY = rowFraction[x];
          int w10 = invFracX * fracY;
          int w11 = fracX * fracY;
          int invFracY = 16 - fracY;
          int w00 = invFracX * invFracY;
          int w01 = fracX * invFracY;
          int row0 = rowStart[x];
          int row1 = nextRowStart[x];
          int i00 = row0 + col0;
          int i10 = row1 + col0;
          int i01 = row0 + col1;
          int i11 = row1 + col1;
          int blue = (data[i00] * w00 + data[i10] * w10 + data[i01] * w01 + data[i11] * w11 & 65280) >> 8;
          int green = data[i00 + 1] * w00 + data[i10 + 1] * w10 + data[i01 + 1] * w01 + data[i11 + 1] * w11 & 65280;
          int red = (data[i00 + 2] * w00 + data[i10 + 2] * w10 + data[i01 + 2] * w01 + data[i11 + 2] * w11 & 65280) * 256;
          // As in Loop90_32Bit_BiL, zero opacity or a zero interpolated alpha leaves the
          // destination pixel unchanged.
          if (shiftedOpacity != 0)
          {
            int alpha;
            if (shiftedOpacity == 65280)
            {
              alpha = (data[i00 + 3] * w00 + data[i10 + 3] * w10 + data[i01 + 3] * w01 + data[i11 + 3] * w11 & 65280) << 16;
            }
            else
            {
              alpha = data[i00 + 3] * w00 + data[i10 + 3] * w10 + data[i01 + 3] * w01 + data[i11 + 3] * w11 & 65280;
              if (alpha == 0)
                continue;
              if (alpha == 65280)
                alpha = shiftedOpacity << 16;
              else
                alpha = alpha * shiftedOpacity & -16777216;
            }
            switch (colorType)
            {
              case ColorType.Simple:
                // Only fully opaque results skip ProcessColor.
                if (alpha == -16777216)
                {
                  dest[x] = -16777216 | red | green | blue;
                  continue;
                }
                dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
                continue;
              case ColorType.Mid:
                dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
                continue;
              case ColorType.Full:
                // Full carries the soft-mask byte, or 255, and the dim value.
                dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, alpha | red | green | blue, blendMode, pDimValue);
                continue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws a 1-bit source turned half way: destination column x reads source column
    /// (width-1-offsetX-x)*xScale, and destination row y, walked bottom up, reads source row
    /// offsetY + k*yScale for the k-th row drawn, so both axes run backwards.
    /// </summary>
    protected unsafe void Loop180_1Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      byte opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      if (sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.Normal)
        colorType = ColorType.Mid;
      // The column arrays hold source pixel columns, not byte offsets; bit and byte positions are
      // worked out per pixel.
      int[] colStart = new int[width];
      int[] nextColStart = new int[width];
      float[] colFraction = new float[width];
      int srcCol = width - 1 - offsetX;
      for (int col = 0; col < width; ++col)
      {
        float srcX = srcCol-- * xScale;
        colStart[col] = (int) srcX;
        nextColStart[col] = colStart[col] + 1;
        colFraction[col] = srcX - colStart[col];
      }
      // srcCol falls as col rises, so columns whose right neighbour is at or past m_iWidth come
      // first; they reuse their own column with weight 0.
      for (int col = 0; col < width && nextColStart[col] >= this.m_iWidth; ++col)
      {
        nextColStart[col] = colStart[col];
        colFraction[col] = 0.0f;
      }
      // Counts rows drawn; the first, y = height-1, reads source row offsetY.
      int rowCount = 0;
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        float srcY = offsetY + rowCount++ * yScale;
        int y0 = (int) srcY;
        int y1 = y0 + 1;
        // The last source row is its own lower neighbour.
        if (y1 == this.m_iHeight)
          y1 = y0;
        float fracY = srcY - y0;
        float invFracY = 1f - fracY;
        // Byte offsets of the two source rows, shared by every pixel of this destination row.
        int row0 = y0 * this.m_iStride;
        int row1 = y1 * this.m_iStride;
        for (int x = 0; x < width; ++x)
        {
          float fracX = colFraction[x];
          float invFracX = 1f - fracX;
          int x0 = colStart[x];
          int x1 = nextColStart[x];
          // Masks and byte indices change per pixel here because the source column follows x.
          int bit0 = 1 << (~x0 & 7);
          int bit1 = 1 << (~x1 & 7);
          int byte0 = x0 >> 3;
          int byte1 = x1 >> 3;
          float coverage = ((data[row0 + byte0] & bit0) == 0 ? 0.0f : invFracX * invFracY) + ((data[row1 + byte0] & bit0) == 0 ? 0.0f : invFracX * fracY) + ((data[row0 + byte1] & bit1) == 0 ? 0.0f : fracX * invFracY) + ((data[row1 + byte1] & bit1) == 0 ? 0.0f : fracX * fracY);
          switch (colorType)
          {
            case ColorType.Simple:
              // As in the 1-bit quarter-turn method, coverage picks one of the 101 palette
              // entries.
              dest[x] = this.m_oAlaisPalette[(int) (coverage * 100f)];
              continue;
            case ColorType.Mid:
              dest[x] = APDFGraphics.ProcessColor(dest[x], this.m_oAlaisPalette[(int) (coverage * 100f)], blendMode);
              continue;
            case ColorType.Full:
              dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, this.m_oAlaisPalette[(int) (coverage * 100f)], blendMode, -1);
              continue;
          }
        }
      }
    }

    /// <summary>
    /// Draws an 8-bit indexed source turned half way through a per-call palette; the column arrays
    /// hold pixel columns, which are also byte offsets at one byte per pixel.
    /// </summary>
    protected unsafe void Loop180_8Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      byte opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      if (sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.Normal)
        colorType = ColorType.Mid;
      int[] palette = this.BuildTempPalette(opacity, pDimValue);
      int[] colStart = new int[width];
      int[] nextColStart = new int[width];
      int[] colFraction = new int[width];
      int srcCol = width - 1 - offsetX;
      for (int col = 0; col < width; ++col)
      {
        float srcX = srcCol-- * xScale;
        colStart[col] = (int) srcX;
        nextColStart[col] = colStart[col] + 1;
        // Example: srcX 2.75 gives colStart 2, nextColStart 3 and colFraction 12.
        colFraction[col] = (byte) ((srcX - (int) srcX) * 16f);
      }
      // Right neighbours at or past m_iWidth fall back to the pixel itself with weight 0.
      for (int col = 0; col < width && nextColStart[col] >= this.m_iWidth; ++col)
      {
        nextColStart[col] = colStart[col];
        colFraction[col] = 0;
      }
      int rowCount = 0;
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        float srcY = offsetY + rowCount++ * yScale;
        int y0 = (int) srcY;
        int y1 = y0 + 1;
        if (y1 == this.m_iHeight)
          y1 = y0;
        // The vertical fraction is fixed for the row; the horizontal one comes per pixel from
        // colFraction.
        int fracY = (int) ((srcY - y0) * 16f);
        int invFracY = 16 - fracY;
        int row0 = y0 * this.m_iStride;
        int row1 = y1 * this.m_iStride;
        for (int x = 0; x < width; ++x)
        {
          int fracX = colFraction[x];
          int w01 = fracX * invFracY;
          int w11 = fracX * fracY;
          int invFracX = 16 - fracX;
          int w00 = invFracX * invFracY;
          int w10 = invFracX * fracY;
          int x0 = colStart[x];
          int x1 = nextColStart[x];
          // c01 and c11 are the right neighbours, c10 and c11 lie in the lower row.
          int c00 = palette[data[row0 + x0]];
          int c01 = palette[data[row0 + x1]];
          int c10 = palette[data[row1 + x0]];
          int c11 = palette[data[row1 + x1]];
          int blue = ((c00 & 255) * w00 + (c10 & 255) * w10 + (c01 & 255) * w01 + (c11 & 255) * w11 & 65280) >> 8;
          int green = ((c00 & 65280) * w00 + (c10 & 65280) * w10 + (c01 & 65280) * w01 + (c11 & 65280) * w11 & 16711680) >> 8;
          int red = (c00 & 16711680) * w00 + (c10 & 16711680) * w10 + (c01 & 16711680) * w01 + (c11 & 16711680) * w11 >> 8 & 16711680;
          switch (colorType)
          {
            case ColorType.Simple:
              // Opaque write without palette alpha, as in the 8-bit quarter-turn method.
              dest[x] = -16777216 | red | green | blue;
              continue;
            case ColorType.Mid:
            {
              int alpha = (c00 >> 8 & 16711680) * w00 + (c10 >> 8 & 16711680) * w10 + (c01 >> 8 & 16711680) * w01 + (c11 >> 8 & 16711680) * w11 & -16777216;
              dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
              continue;
            }
            case ColorType.Full:
            {
              // Same alpha mixing as in Mid; the dim value goes to ProcessColor as -1.
              int alpha = (c00 >> 8 & 16711680) * w00 + (c10 >> 8 & 16711680) * w10 + (c01 >> 8 & 16711680) * w01 + (c11 >> 8 & 16711680) * w11 & -16777216;
              dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, alpha | red | green | blue, blendMode, -1);
              continue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws a 24-bit source turned half way, with the same backward mapping as the 1-bit half-turn
    /// method and constant alpha from opacity.
    /// </summary>
    protected unsafe void Loop180_24Bit_BiL(
      APDFGraphics pPDFGraphics,
      BBRectangle pBmpRect,
      BitmapData bmpData,
      int stride,
      int pDimValue,
      float xScale,
      float yScale,
      int offsetX,
      int offsetY,
      int width,
      int height)
    {
      int opacity = pPDFGraphics.FillOpacity;
      byte[] sMask = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? null : pPDFGraphics.SMaskData;
      GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
      int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
      ColorType colorType = ColorType.Simple;
      if (pDimValue != -1 || sMask != null)
        colorType = ColorType.Full;
      else if (opacity != byte.MaxValue || blendMode != GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.Normal)
        colorType = ColorType.Mid;
      int alpha = opacity << 24;
      int[] colStart = new int[width];
      int[] nextColStart = new int[width];
      int[] colFraction = new int[width];
      int srcCol = width - 1 - offsetX;
      for (int col = 0; col < width; ++col)
      {
        float srcX = srcCol-- * xScale;
        // Byte offset of the left source pixel; the right neighbour is three bytes further.
        colStart[col] = (int) srcX * 3;
        nextColStart[col] = colStart[col] + 3;
        colFraction[col] = (byte) ((srcX - (int) srcX) * 16f);
      }
      // Offsets are in bytes, so the edge test compares with m_iWidth*3; right neighbours past it
      // reuse the left pixel with weight 0.
      for (int col = 0; col < width && nextColStart[col] >= this.m_iWidth * 3; ++col)
      {
        nextColStart[col] = colStart[col];
        colFraction[col] = 0;
      }
      int rowCount = 0;
      byte[] data = this.m_oData;
      for (int y = height - 1; y >= 0; --y)
      {
        int maskOffset = (pBmpRect.Y + y) * backgroundWidth + pBmpRect.X;
        int* dest = (int*) ((byte*) bmpData.Scan0.ToPointer() + y * stride);
        // Source rows advance by yScale per row drawn, starting at offsetY.
        float srcY = offsetY + rowCount++ * yScale;
        int y0 = (int) srcY;
        int y1 = y0 + 1;
        if (y1 == this.m_iHeight)
          y1 = y0;
        int fracY = (int) ((srcY - y0) * 16f);
        int invFracY = 16 - fracY;
        int row0 = y0 * this.m_iStride;
        int row1 = y1 * this.m_iStride;
        for (int x = 0; x < width; ++x)
        {
          int fracX = colFraction[x];
          int w01 = fracX * invFracY;
          int w11 = fracX * fracY;
          int invFracX = 16 - fracX;
          int w00 = invFracX * invFracY;
          int w10 = invFracX * fracY;
          int col0 = colStart[x];
          int col1 = nextColStart[x];
          int i00 = row0 + col0;
          int i10 = row1 + col0;
          int i01 = row0 + col1;
          int i11 = row1 + col1;
          // Same 256-weight mixing as the other 24-bit method.
          int blue = (data[i00] * w00 + data[i10] * w10 + data[i01] * w01 + data[i11] * w11 & 65280) >> 8;
          int green = data[i00 + 1] * w00 + data[i10 + 1] * w10 + data[i01 + 1] * w01 + data[i11 + 1] * w11 & 65280;
          int red = (data[i00 + 2] * w00 + data[i10 + 2] * w10 + data[i01 + 2] * w01 + data[i11 + 2] * w11 & 65280) * 256;
          switch (colorType)
          {
            case ColorType.Simple:
              dest[x] = -16777216 | red | green | blue;
              continue;
            case ColorType.Mid:
              dest[x] = APDFGraphics.ProcessColor(dest[x], alpha | red | green | blue, blendMode);
              continue;
            case ColorType.Full:
              // Full passes the constant alpha with the soft-mask byte, or 255, and the dim value.
              dest[x] = APDFGraphics.ProcessColor(dest[x], sMask != null ? sMask[maskOffset + x] : (byte) 255, alpha | red | green | blue, blendMode, pDimValue);
              continue;
          }
        }
      }
    }
  }
}
