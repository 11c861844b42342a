/*
 * Scans the pixels of System.Drawing bitmaps. HasTransparency looks for alpha below 255. Two
 * IsSolidColor overloads check whether every pixel matches the first one; the second allows a
 * per-channel tolerance for 24 and 32 bit images and makes the size limit optional. The methods
 * lock bits read-only only for the formats whose pixels they scan, walk rows from bottom to top
 * using the locked Stride, return at the first mismatch, and unlock in a finally block, so early
 * returns still release the lock. Formats that are not handled return false.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DradeZa.Util
{
  public static class ImageUtil
  {

    #region HasTransparency(Image pImage)
    /// <summary>
    /// This method returns true if there are pixels with alpha below 255.
    /// </summary>
    /// <param name="pImage"></param>
    /// <returns>True if there are pixels with alpha below 255</returns>
    public static bool HasTransparency(Bitmap pImage)
    {
      if (pImage == null)
      {
        return false;
      }

      BitmapData data = null;

      try
      {
        // Only indexed 1bpp and 8bpp formats and 32bpp ARGB are inspected.
        switch (pImage.PixelFormat)
        {
          case PixelFormat.Format1bppIndexed:
          case PixelFormat.Format8bppIndexed:
            {
              // For indexed formats only the palette is checked: any entry with alpha below 255
              // returns true, even if no pixel uses it. Pixel data is not read.
              if (pImage.Palette != null)
              {
                foreach (Color color in pImage.Palette.Entries)
                {
                  if (color.A < 255)
                  {
                    return true;
                  }
                }
              }

              return false;
            }

          // These formats return false without reading pixels. That includes formats that carry
          // alpha, such as 16bppArgb1555, 64bppArgb and 64bppPArgb, and, through default,
          // 32bppPArgb.
          case PixelFormat.Format24bppRgb:
          case PixelFormat.Undefined:
          case PixelFormat.Format16bppArgb1555:
          case PixelFormat.Format16bppGrayScale:
          case PixelFormat.Format16bppRgb555:
          case PixelFormat.Format16bppRgb565:
          case PixelFormat.Format48bppRgb:
          case PixelFormat.Format4bppIndexed:
          case PixelFormat.Format64bppArgb:
          case PixelFormat.Format64bppPArgb:
          default: return false;

          case PixelFormat.Format32bppArgb:
            {
              int width = pImage.Width;
              int height = pImage.Height;

              // Locked in its own format, so each pixel is four bytes in memory order B, G, R, A.
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                // From here on width counts bytes of pixel data; for example, 100 px gives 400.
                // Stride may include row padding, so it is used only to find where each row
                // starts, and col steps by 4 so that scan[col + 3] is always the alpha byte.
                width *= 4;
                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col += 4)
                  {
                    if (scan[col + 3] < 255) // We can return out here now that we found some alpha
                    {
                      return true;
                    }
                  }
                }
              }

              return false;
            }
        }
      }
      finally
      {
        // Runs on every return after LockBits, including returns from inside the pixel loop.
        if (data != null)
        {
          pImage.UnlockBits(data);
        }
      }

    }
    #endregion

    #region IsSolidColor(Image pImage, Color pColor)
    /// <summary>
    /// Returns if an image contains only one color. Updates passed color to solid color.
    /// </summary>
    /// <param name="pImage"></param>
    /// <param name="pColor"></param>
    /// <returns>True if bitmap only contains one color</returns>
    public static bool IsSolidColor(Bitmap pImage, out Color pColor)
    {
      // pColor stays White whenever false is returned.
      pColor = Color.White;
      if (pImage == null)
      {
        return false;
      }

      int width = pImage.Width;
      int height = pImage.Height;

      if (width < 16 || height < 16) // No reason to do this on really small images
      {
        return false;
      }

      BitmapData data = null;

      try
      {
        switch (pImage.PixelFormat)
        {
          case PixelFormat.Format1bppIndexed:
            {
              byte bPixels, bColor, lastColor;

              // The number of bytes holding real pixels in one row; for example, width 20 gives 2
              // + 1 = 3 bytes, with extra = 4 used bits in the last byte. This is not data.Stride,
              // which also counts padding.
              int stride = (width / 8 + ((width % 8) != 0 ? 1 : 0));
              int extra = width % 8;

              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                // Because width is at least 16, the first byte holds 8 real pixels. It must be 0
                // or 255 (all pixels the same), otherwise the image is mixed and false is returned
                // at once.
                bColor = *scan;
                switch (bColor)
                {
                  case 0:
                  case 255:
                    break;
                  default:
                    return false;
                }

                lastColor = (byte)0;
                if (extra > 0)
                {
                  switch (bColor)
                  {
                    case 0:
                      // The mask covers the used high-order bits of the last byte. For example,
                      // with extra = 4, colour 0 gives 255 - 15 = 0xF0, and those bits must all be
                      // clear. Colour 255 gives 15 = 0x0F, the padding bits, and OR-ing them in
                      // must give 255, meaning the four used bits are set. Padding bits never
                      // affect the result.
                      lastColor = (byte)(255 - ((1 << (8 - extra)) - 1));
                      break;
                    case 255:
                      lastColor = (byte)((1 << (8 - extra)) - 1);
                      break;
                  }
                }

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < stride; col++)
                  {
                    bPixels = scan[col];
                    if (extra > 0 && col == stride - 1)
                    {
                      switch (bColor)
                      {
                        case 0:
                          if ((bPixels & lastColor) != 0)
                          {
                            return false;
                          }

                          break;
                        case 255:
                          if ((bPixels | lastColor) != 255)
                          {
                            return false;
                          }

                          break;
                      }
                    }
                    else if (bPixels != bColor)
                    {
                      return false;
                    }
                  }
                }
              }

              // bColor & 1 maps a row byte of 0 to palette index 0 and a row byte of 255 to index
              // 1.
              pColor = pImage.Palette.Entries[bColor & 1];
              return true;
            }

          case PixelFormat.Format8bppIndexed:
            {
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
              byte bColor;

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                // The first index byte is the reference. Indices are compared, not colours, so two
                // indices whose palette colours are equal still count as different.
                bColor = *scan;

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col++)
                  {
                    if (bColor != scan[col])
                    {
                      return false;
                    }
                  }
                }
              }

              pColor = pImage.Palette.Entries[bColor];
              return true;
            }

          case PixelFormat.Format24bppRgb:
            {
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
              byte bR, bG, bB;

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                // In 24bpp the bytes are stored B, G, R. The returned colour is the first pixel's
                // colour.
                bR = scan[2];
                bG = scan[1];
                bB = scan[0];

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col++)
                  {
                    if (bB != scan[col * 3] || bG != scan[col * 3 + 1] || bR != scan[col * 3 + 2])
                    {
                      return false;
                    }
                  }
                }
              }

              pColor = Color.FromArgb(bR, bG, bB);
              return true;
            }

          case PixelFormat.Format32bppArgb:
            {
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
              byte bR, bG, bB;

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                bR = scan[2];
                bG = scan[1];
                bB = scan[0];

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col++)
                  {
                    // Only B, G and R are compared, so alpha differences are ignored, and the
                    // returned colour is opaque.
                    if (bB != scan[col * 4] || bG != scan[col * 4 + 1] || bR != scan[col * 4 + 2])
                    {
                      return false;
                    }
                  }
                }
              }

              pColor = Color.FromArgb(bR, bG, bB);
              return true;
            }

          default:
            return false;
        }
      }
      finally
      {
        if (data != null)
        {
          pImage.UnlockBits(data);
        }
      }
    }
    #endregion

    #region IsSolidColor(Image pImage, Color pColor, int pColorPlay)
    /// <summary>
    /// Like the overload above, but for 24 and 32 bit images each channel may differ from the first
    /// pixel by up to pColorPlay. The 8-pixel minimum applies only when pSizeLimit is true;
    /// otherwise images of any size are scanned. Indexed formats are still compared exactly.
    /// </summary>
    public static bool IsSolidColor(Bitmap pImage, out Color pColor, int pColorPlay, bool pSizeLimit)
    {
      pColor = Color.White;
      if (pImage == null)
      {
        return false;
      }

      int width = pImage.Width;
      int height = pImage.Height;

      if (pSizeLimit)
      {
        if (width < 8 || height < 8)
        {
          return false;
        }
      }

      BitmapData data = null;

      try
      {
        switch (pImage.PixelFormat)
        {
          case PixelFormat.Format1bppIndexed:
            {
              byte bPixels, bColor, lastColor;

              int stride = (width / 8 + ((width % 8) != 0 ? 1 : 0));
              int extra = width % 8;

              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                // The top bit of the first byte is the first pixel and sets the reference. Unlike
                // the other overload, the first byte need not be uniform; a mixed byte fails in
                // the loop below.
                bColor = (byte)((*scan & 0x80) != 0 ? 255 : 0);

                lastColor = (byte)0;
                // When pSizeLimit is false and width is under 8, stride is 1 and that single byte
                // takes the mask path. For example, width 3 with reference 255 gives mask 0x1F, so
                // the top three bits must be set.
                if (extra > 0)
                {
                  switch (bColor)
                  {
                    case 0:
                      lastColor = (byte)(255 - ((1 << (8 - extra)) - 1));
                      break;
                    case 255:
                      lastColor = (byte)((1 << (8 - extra)) - 1);
                      break;
                  }
                }

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < stride; col++)
                  {
                    bPixels = scan[col];
                    if (extra > 0 && col == stride - 1)
                    {
                      switch (bColor)
                      {
                        case 0:
                          if ((bPixels & lastColor) != 0)
                          {
                            return false;
                          }

                          break;
                        case 255:
                          if ((bPixels | lastColor) != 255)
                          {
                            return false;
                          }

                          break;
                      }
                    }
                    else if (bPixels != bColor)
                    {
                      return false;
                    }
                  }
                }
              }

              pColor = pImage.Palette.Entries[bColor & 1];
              return true;
            }

          case PixelFormat.Format8bppIndexed:
            {
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
              byte bColor;

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                bColor = *scan;

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col++)
                  {
                    if (bColor != scan[col])
                    {
                      return false;
                    }
                  }
                }
              }

              pColor = pImage.Palette.Entries[bColor];
              return true;
            }

          case PixelFormat.Format24bppRgb:
            {
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
              byte bB, bG, bR;

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                bB = scan[0];
                bG = scan[1];
                bR = scan[2];

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col++)
                  {
                    int colm3 = col * 3;
                    // The tolerance is measured from the first pixel, not between pixels. For
                    // example, pColorPlay 2 with a first red of 100 accepts red from 98 to 102. A
                    // negative pColorPlay makes even the first pixel fail.
                    if (Math.Abs(bB-scan[colm3]) > pColorPlay || Math.Abs(bG-scan[colm3+1]) > pColorPlay || Math.Abs(bR-scan[colm3+2]) > pColorPlay)
                    {
                      return false;
                    }
                  }
                }
              }

              pColor = Color.FromArgb(bR, bG, bB);
              return true;
            }

          case PixelFormat.Format32bppArgb:
            {
              data = pImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, pImage.PixelFormat);
              byte bB, bG, bR;

              unsafe
              {
                byte* scan = (byte*)data.Scan0;
                bR = scan[2];
                bG = scan[1];
                bB = scan[0];

                for (int row = height - 1; row >= 0; row--)
                {
                  scan = (byte*)data.Scan0 + (row * data.Stride);
                  for (int col = 0; col < width; col++)
                  {
                    int colm4 = col * 4;
                    if (Math.Abs(bB - scan[colm4]) > pColorPlay || Math.Abs(bG - scan[colm4 + 1]) > pColorPlay || Math.Abs(bR - scan[colm4 + 2]) > pColorPlay)
                    {
                      return false;
                    }
                  }
                }
              }

              // Alpha is not compared, and the returned colour is opaque.
              pColor = Color.FromArgb(bR, bG, bB);
              return true;
            }

          default:
            return false;
        }
      }
      finally
      {
        if (data != null)
        {
          pImage.UnlockBits(data);
        }
      }
    }
    #endregion
  }
}
