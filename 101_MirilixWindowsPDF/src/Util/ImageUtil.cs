/*
 * Inspects System.Drawing bitmaps for transparency or for a single uniform colour by locking their
 * pixel memory and walking it through raw pointers. HasTransparency checks palette alpha for 1 bpp
 * and 8 bpp images and each pixel's alpha byte for 32 bpp ARGB. The two IsSolidColor overloads
 * compare every pixel with the first pixel's value and report that colour through an out
 * parameter. The second overload allows a per-channel tolerance for 24 and 32 bpp images and makes
 * the minimum size optional. Every method that locks bits releases them in a finally block, so
 * each early return still unlocks the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Mirilix.Windows.PDF.Util
{
    static class ImageUtil
    {
        /// <summary>
        /// Fast determination to see if any of the image pixels are transparent.
        /// </summary>
        public static unsafe Boolean HasTransparency(Bitmap pImage)
        {
            // A null bitmap is treated as having no transparency rather than throwing.
            if (pImage == null) { return false; }

            // Stays null unless a branch calls LockBits, so the finally block unlocks only what
            // was actually locked.
            BitmapData oBitmap = null;
            try
            {
                switch (pImage.PixelFormat)
                {
                    // Only the palette entries are examined, not the pixels, so a palette entry
                    // with alpha below 255 counts even if no pixel uses it.
                    case PixelFormat.Format1bppIndexed:
                        // Check the indexed color table for transparency
                        if (pImage.Palette != null)
                        {
                            Color[] aColorTable = pImage.Palette.Entries;
                            for (int i = 0; i < aColorTable.Length; i++)
                            {
                                var oColor = aColorTable[i];
                                if (oColor.A < 255) { return true; }
                            }
                        }
                        return false;

                    case PixelFormat.Format24bppRgb:
                        // No alpha channel here...
                        return false;

                    case PixelFormat.Format32bppArgb:
                        // See if we can find any pixels with an alpha value < 255

                        Int32 iWidth = pImage.Width;
                        Int32 iHeight = pImage.Height;

                        // Locking with the image's own format keeps the native layout, which for
                        // 32 bpp ARGB is four bytes per pixel in blue, green, red, alpha order.
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly, pImage.PixelFormat);

                        byte* iPixel = (byte*)(void*)oBitmap.Scan0;
                        // iWidth now counts bytes per row instead of pixels; for a 10 pixel row
                        // that is 40 bytes, so i takes 0, 4, …, 36 and the alpha byte is read at i
                        // + 3.
                        iWidth = iWidth * 4;
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            // Each row's start is computed from Stride rather than from the
                            // previous row, so row padding and a negative stride are both handled;
                            // scanning bottom-up gives the same answer as top-down.
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i += 4)
                            {
                                byte iAlpha = *(iPixel + i + 3);// alpha
                                if (iAlpha < 255) { return true; }
                            }
                        }
                        return false;

                    // Same palette-only test as the 1 bpp case; any other pixel format falls
                    // through the switch to the final false.
                    case PixelFormat.Format8bppIndexed:
                        // Check the indexed color table for transparency
                        if (pImage.Palette != null)
                        {
                            Color[] aColorTable = pImage.Palette.Entries;
                            for (int i = 0; i < aColorTable.Length; i++)
                            {
                                var oColor = aColorTable[i];
                                if (oColor.A < 255) { return true; }
                            }
                        }
                        return false;
                }
            }
            finally
            {
                if (oBitmap != null)
                {
                    // Unlock the bits
                    pImage.UnlockBits(oBitmap);
                }
            }
            // Unknown condition
            return false;
        }

        /// <summary>
        /// Fast determination to see if all of the image pixels are pColor.
        /// </summary>
        public static unsafe Boolean IsSolidColor(Bitmap pImage, out Color pColor)
        {
            // pColor is White on every false return, so callers must check the result before using
            // the colour.
            pColor = Color.White;
            if (pImage == null) { return false; }

            Int32 iWidth = pImage.Width;
            Int32 iHeight = pImage.Height;

            // Images smaller than 16 pixels in either dimension are never reported as solid, even
            // if they are.
            if (iWidth < 16 || iHeight < 16) { return false; }

            BitmapData oBitmap = null;
            try
            {
                switch (pImage.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        // Bytes needed per row, rounded up; a 21 pixel row needs 2 + 1 = 3 bytes,
                        // and iLastByte = 5 pixels are used in the last byte.
                        Int32 iBytesPerRow = iWidth / 8 + (iWidth % 8 != 0 ? 1 : 0);
                        Int32 iLastByte = iWidth % 8;

                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        byte* iPixel = (byte*)(void*)oBitmap.Scan0;
                        // The first whole byte must be all 0 bits or all 1 bits to continue; any
                        // mixed value skips the switch and returns false. The 16 pixel minimum
                        // guarantees this first byte is fully used.
                        byte iColor = *iPixel;
                        switch (iColor)
                        {
                            case 0:
                            case 255:
                                byte iFinalMask = 0;
                                if (iLastByte > 0)
                                {
                                    switch (iColor)
                                    {
                                        case 0:
                                            // Mask of the used high bits in the last byte; with
                                            // iLastByte = 5, 2 << 2 = 8, 8 - 1 = 7, and 255 - 7 =
                                            // 248, so the five used bits must all be zero.
                                            iFinalMask = (Byte)(255 - (Byte)((2 << (7 - iLastByte)) - 1));
                                            break;
                                        case 255:
                                            // Mask of the unused low padding bits; with iLastByte
                                            // = 5 it is 7, so OR-ing it in leaves 255 only when
                                            // the five used bits are all set.
                                            iFinalMask = (Byte)((2 << (7 - iLastByte)) - 1);
                                            break;
                                    }
                                }

                                for (int row = (iHeight - 1); row >= 0; row--)
                                {
                                    iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                                    for (int i = 0; i < iBytesPerRow; i++)
                                    {
                                        byte iValue = *(iPixel + i);
                                        // The partial last byte is tested through the mask so
                                        // padding bits, whose values are not defined by the
                                        // pixels, cannot cause a mismatch.
                                        if (iLastByte > 0 && i == iBytesPerRow - 1)
                                        {
                                            switch (iColor)
                                            {
                                                case 0:
                                                    if ((iValue & iFinalMask) == 0)
                                                    {
                                                        continue;
                                                    }
                                                    return false;
                                                case 255:
                                                    if ((iValue | iFinalMask) == 255)
                                                    {
                                                        continue;
                                                    }
                                                    return false;
                                            }
                                            continue;
                                        }
                                        if (iValue != iColor) { return false; }
                                    }
                                }

                                // iColor & 1 maps an all-zero byte to palette entry 0 and an
                                // all-one byte to entry 1.
                                pColor = pImage.Palette.Entries[iColor & 1];
                                return true;
                        }
                        // one color was different from the first pixel color
                        return false;

                    // Compares palette indices, not the colours they resolve to, so two indices
                    // with identical palette colours still count as different.
                    case PixelFormat.Format8bppIndexed:
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        iPixel = (byte*)(void*)oBitmap.Scan0;

                        iColor = *iPixel;
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i++)
                            {
                                byte iNewColor = *(iPixel + i);
                                if (iNewColor != iColor) { return false; }
                            }
                        }
                        pColor = pImage.Palette.Entries[iColor];
                        return true;

                    case PixelFormat.Format24bppRgb:
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        iPixel = (byte*)(void*)oBitmap.Scan0;

                        // 24 bpp pixels are three bytes in blue, green, red order; the first pixel
                        // sets the reference colour.
                        byte iBlue = *(iPixel + 0);
                        byte iGreen = *(iPixel + 1);
                        byte iRed = *(iPixel + 2);
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i++)
                            {
                                // Byte offset of pixel i within the row; pixel 4 starts at byte
                                // 12.
                                int index = i * 3;
                                if (*(iPixel + index) != iBlue || *(iPixel + (index + 1)) != iGreen || *(iPixel + (index + 2)) != iRed) { return false; }
                            }
                        }
                        pColor = Color.FromArgb(iRed, iGreen, iBlue);
                        return true;

                    case PixelFormat.Format32bppArgb:
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        iPixel = (byte*)(void*)oBitmap.Scan0;

                        // Only the three colour channels are compared; the alpha byte at offset 3
                        // is ignored, so pixels differing only in alpha count as the same colour.
                        iRed = *(iPixel + 2);// red
                        iGreen = *(iPixel + 1);// green
                        iBlue = *(iPixel + 0);// blue
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i++)
                            {
                                int index = i * 4;
                                if (iRed != *(iPixel + (index + 2)) || iGreen != *(iPixel + (index + 1)) || iBlue != *(iPixel + index)) { return false; }
                            }
                        }
                        // The three-argument FromArgb yields a fully opaque colour whatever the
                        // source alpha was.
                        pColor = Color.FromArgb(iRed, iGreen, iBlue);
                        return true;
                }
                // Pixel formats not listed above are never reported as solid.
                return false;
            }
            finally
            {
                if (oBitmap != null)
                {
                    // Unlock the bits
                    pImage.UnlockBits(oBitmap);
                }
            }
        }

        /// <summary>
        /// Fast determination to see if all of the image pixels are pColor.
        /// </summary>
        public static unsafe Boolean IsSolidColor(Bitmap pImage, out Color pColor, int pColorPlay, Boolean pSizeLimit)
        {
            // Same contract as the first overload, but pColorPlay widens the match for 24 and 32
            // bpp images and pSizeLimit controls the minimum size.
            pColor = Color.White;
            if (pImage == null) { return false; }

            Int32 iWidth = pImage.Width;
            Int32 iHeight = pImage.Height;

            if(pSizeLimit)
            {
                // The 8 pixel minimum applies only when pSizeLimit is true; otherwise even a 1×1
                // image is checked.
                if (iWidth < 8 || iHeight < 8) { return false; }
            }
            BitmapData oBitmap = null;
            try
            {
                switch (pImage.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        Int32 iBytesPerRow = iWidth / 8 + (iWidth % 8 != 0 ? 1 : 0);
                        Int32 iLastByte = iWidth % 8;

                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        byte* iPixel = (byte*)(void*)oBitmap.Scan0;
                        // Reads only the top bit, which holds the first pixel, and expands it to 0
                        // or 255; the switch below therefore always matches, and the rest of the
                        // first byte is checked like any other byte.
                        byte iColor = (byte)((*iPixel & 0x80) != 0 ? 255 : 0);
                        switch (iColor)
                        {
                            case 0:
                            case 255:
                                byte iFinalMask = 0;
                                // Both mask cases are built as in the first overload; for width 3,
                                // 2 << 4 = 32, so the 255 case gets mask 31 and the 0 case gets
                                // 224.
                                if (iLastByte > 0)
                                {
                                    switch (iColor)
                                    {
                                        case 0:
                                            iFinalMask = (Byte)(255 - (Byte)((2 << (7 - iLastByte)) - 1));
                                            break;
                                        case 255:
                                            iFinalMask = (Byte)((2 << (7 - iLastByte)) - 1);
                                            break;
                                    }
                                }

                                for (int row = (iHeight - 1); row >= 0; row--)
                                {
                                    iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                                    for (int i = 0; i < iBytesPerRow; i++)
                                    {
                                        byte iValue = *(iPixel + i);
                                        if (iLastByte > 0 && i == iBytesPerRow - 1)
                                        {
                                            switch (iColor)
                                            {
                                                case 0:
                                                    if ((iValue & iFinalMask) == 0)
                                                    {
                                                        continue;
                                                    }
                                                    return false;
                                                case 255:
                                                    if ((iValue | iFinalMask) == 255)
                                                    {
                                                        continue;
                                                    }
                                                    return false;
                                            }
                                            continue;
                                        }
                                        if (iValue != iColor) { return false; }
                                    }
                                }

                                // The pixel bit value selects palette entry 0 or 1, as in the
                                // first overload.
                                pColor = pImage.Palette.Entries[iColor & 1];
                                return true;
                        }
                        // one color was different from the first pixel color
                        return false;

                    // Indexed images get no tolerance: pColorPlay is not applied here, so every
                    // index must match exactly.
                    case PixelFormat.Format8bppIndexed:
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        iPixel = (byte*)(void*)oBitmap.Scan0;

                        iColor = *iPixel;
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i++)
                            {
                                byte iNewColor = *(iPixel + i);
                                if (iNewColor != iColor) { return false; }
                            }
                        }
                        pColor = pImage.Palette.Entries[iColor];
                        return true;

                    case PixelFormat.Format32bppArgb:
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        iPixel = (byte*)(void*)oBitmap.Scan0;

                        byte iRed = *(iPixel + 2);// red
                        byte iGreen = *(iPixel + 1);// green
                        byte iBlue = *(iPixel + 0);// blue
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i++)
                            {
                                int index = i * 4;
                                // Each channel may differ from the first pixel by at most
                                // pColorPlay; with pColorPlay = 3 and a reference red of 100, a
                                // red of 103 passes and 104 fails. Alpha is not compared.
                                if (Math.Abs(iBlue - *(iPixel + index)) > pColorPlay || Math.Abs(iGreen - *(iPixel + (index + 1))) > pColorPlay || Math.Abs(iRed - *(iPixel + (index + 2))) > pColorPlay) { return false; }
                            }
                        }
                        // The reported colour is the first pixel's, not an average of the accepted
                        // pixels.
                        pColor = Color.FromArgb(iRed, iGreen, iBlue);
                        return true;
                    case PixelFormat.Format24bppRgb:
                        int iIndex;
                        oBitmap = pImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly,
                                                  pImage.PixelFormat);
                        iPixel = (byte*)(void*)oBitmap.Scan0;

                        iBlue = *(iPixel + 0);
                        iGreen = *(iPixel + 1);
                        iRed = *(iPixel + 2);
                        for (int row = (iHeight - 1); row >= 0; row--)
                        {
                            iPixel = (byte*)(void*)oBitmap.Scan0 + (row * oBitmap.Stride);
                            for (int i = 0; i < iWidth; i++)
                            {
                                // Three bytes per pixel, so pixel i starts at byte i * 3 of the
                                // row.
                                iIndex = i*3;
                                if (Math.Abs(iBlue - *(iPixel + iIndex)) > pColorPlay || Math.Abs(iGreen - *(iPixel + (iIndex + 1))) > pColorPlay || Math.Abs(iRed - *(iPixel + (iIndex + 2))) > pColorPlay) { return false; }
                            }
                        }
                        pColor = Color.FromArgb(iRed, iGreen, iBlue);
                        return true;
                }
                // Formats outside the four handled cases are never reported as solid.
                return false;
            }
            finally
            {
                if (oBitmap != null)
                {
                    // Unlock the bits
                    pImage.UnlockBits(oBitmap);
                }
            }
        }
    }
}
