/*
 * Holds an 8-bit grey image in one byte array whose rows are padded to a multiple of 4 bytes, with
 * RowsIndexes giving the start offset of each row. The constructors convert 32-bit colour bitmaps
 * to grey, and some of them threshold through a 256-entry table to 0 or WHITE. Each transform
 * leaves the source untouched and allocates a new image, although the shear-based ones can return
 * null. Rotation by any angle runs through RotateCos, which chains ShearScale and Transpose
 * passes; ShearScale sizes its output with GetRange from 8.8 fixed-point tables built by
 * ScaleTable. The per-pixel loops other than Clone touch only the first Width bytes of each row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Core.Application.Rendering.VisualSearch.Image
{
    public class ImageGrey
    {
        /// <summary>
        /// Background level written by the thresholding constructors and used as the threshold in
        /// RemoveWhiteArea, where only values below it count as content. It is a mutable static, so
        /// a change applies to every instance from then on.
        /// </summary>
        public static byte WHITE = 254;

        public int Width { get; protected set; }
        
        public int Height { get; protected set; }

        /// <summary>
        /// Width rounded up to a multiple of 4 and used as the row stride; e.g. Width 5 gives (5 +
        /// 3) / 4 * 4 = 8, and Width 8 stays 8.
        /// </summary>
        public int ByteWidth { get; protected set; }
        
        /// <summary>
        /// Row-major pixels at ByteWidth bytes per row; null when Width or Height is 0.
        /// </summary>
        public byte[] Data { get; protected set; }
        
        /// <summary>
        /// Total byte count ByteWidth * Height, row padding included.
        /// </summary>
        public int DataSize { get; protected set; }
        
        /// <summary>
        /// Start offset of each row in Data (i * ByteWidth); every pixel access in this class goes
        /// through it.
        /// </summary>
        public int[] RowsIndexes { get; protected set; }

        /// <summary>
        /// Negative sizes are clamped to 0. The new array is zero-filled, so a fresh image is black
        /// until Clear or SetToValue runs.
        /// </summary>
        public ImageGrey(int width, int height)
        {
            Width = width < 0 ? 0 : width;
            Height = height < 0 ? 0 : height;
            ByteWidth = (Width + 3) / 4 * 4;
            DataSize = ByteWidth * Height;
            Data = null;
            if (DataSize > 0)
            {
                Data = new byte[ByteWidth * Height];
            }
            // Must follow the size fields, because it reads Height and ByteWidth.
            BuildRowsIndexes();
        }

        /// <summary>
        /// Converts a PDFBitmap at 4 bytes per pixel, reading rows at the bitmap's Stride and
        /// writing them at ByteWidth. Each output value is the weighted sum of bytes 2, 1 and 0,
        /// truncated by the cast; e.g. bytes 200, 100 and 50 at positions 2, 1 and 0 give about 60
        /// + 59 + 5.5 = 124.5, stored as 124.
        /// </summary>
        public unsafe ImageGrey(PDFBitmap pBitmap)
        {

            // Unlike the (width, height) constructor, these sizes are taken as given and not
            // clamped.
            int width = Width = pBitmap.Width;
            int height = Height = pBitmap.Height;
            ByteWidth = (Width + 3) / 4 * 4;
            DataSize = ByteWidth * Height;
            Data = null;
            if (DataSize > 0)
            {
                Data = new byte[ByteWidth * Height];
            }
            BuildRowsIndexes();

            // Both buffers stay pinned for the whole loop, so the raw pointers remain valid.
            fixed (byte* pInput = pBitmap.GetBytes())
            fixed (byte* pOutput = Data)
            {
                for (int i = 0; i < height; i++)
                {
                    byte* pOut = pOutput + RowsIndexes[i];
                    // Input rows advance by the bitmap's Stride and output rows by RowsIndexes, so
                    // the two paddings never mix.
                    byte* pIn = pInput + (i * pBitmap.Stride);
                    for (int j = 0; j < width; j++)
                    {
                        // The weights pair 0.30 with pIn[2] and 0.11 with pIn[0]. Their sum is
                        // 1.0, so the result stays within 0..255.
                        byte pixel = (byte)(pIn[2] * 0.30f + pIn[1] * 0.59f + pIn[0] * 0.11f);
                        *pOut++ = pixel;
                        // Skips the fourth byte of each input pixel.
                        pIn += 4;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a two-level mask from a System.Drawing bitmap: a 256-entry table maps every grey
        /// level to WHITE except the grey levels of colours whose flag is true, which map to 0. A
        /// pixel becomes 0 when its grey level equals that of any flagged colour, so distinct
        /// colours with the same grey level are not told apart. With null colours or no flagged
        /// ones, the whole image is WHITE.
        /// </summary>
        public unsafe ImageGrey(Bitmap pBitmap, List<Tuple<Color, bool>> colors)
        {
            int lutSize = 256;
            byte[] lut = new byte[lutSize];
            for (int i = 0; i < lutSize; i++)
            {
                lut[i] = WHITE;
            }
            if (colors != null)
            {
                foreach (var c in colors)
                {
                    if (c.Item2)
                    {
                        Color color = c.Item1;
                        // Example: pure red (R 255, G 0, B 0) gives index 76, so every pixel whose
                        // grey level is 76 becomes 0.
                        byte indexByte = (byte)(color.B * 0.11f + color.G * 0.59f + color.R * 0.30f);
                        lut[indexByte] = 0;
                    }
                }
            }

            int width = Width = pBitmap.Width;
            int height = Height = pBitmap.Height;
            ByteWidth = (Width + 3) / 4 * 4;
            DataSize = ByteWidth * Height;
            Data = null;
            if (DataSize > 0)
            {
                Data = new byte[ByteWidth * Height];
            }
            BuildRowsIndexes();
            // LockBits with Format32bppArgb presents any source format as 32-bit pixels stored in
            // memory as blue, green, red and alpha, which is why byte 2 carries the red weight.
            // UnlockBits after the loop releases the lock.
            BitmapData bits = pBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            fixed (byte* pOut = Data)
            {
                for (int i = 0; i < height; i++)
                {

                    byte* pOut2 = pOut + RowsIndexes[i];
                    // Scan0 plus i * Stride gives row i of the locked data, and Stride may exceed
                    // Width * 4.
                    byte* pIn = (byte*)bits.Scan0 + (i * bits.Stride);
                    for (int j = 0; j < width; j++)
                    {
                        byte pixel = (byte)(pIn[2] * 0.30f + pIn[1] * 0.59f + pIn[0] * 0.11f);
                        *pOut2++ = lut[pixel];
                        pIn += 4;
                    }
                }
            }
            pBitmap.UnlockBits(bits);
        }

        /// <summary>
        /// Thresholds a PDFBitmap: grey levels from left to right inclusive become 0 and all others
        /// WHITE. E.g. with left 0 and right 128, a grey level of 100 becomes 0 and 200 becomes
        /// WHITE. When left is greater than right, every pixel becomes WHITE.
        /// </summary>
        public unsafe ImageGrey(PDFBitmap pBitmap, int left, int right)
        {
            int lutSize = 256;
            byte[] lut = new byte[lutSize];
            for (int i = 0; i < lutSize; i++)
            {
                if (i < left || i > right)
                {
                    lut[i] = WHITE;
                }
                else
                {
                    lut[i] = 0;
                }
            }

            int width = Width = pBitmap.Width;
            int height = Height = pBitmap.Height;
            ByteWidth = (Width + 3) / 4 * 4;
            DataSize = ByteWidth * Height;
            Data = null;
            if (DataSize > 0)
            {
                Data = new byte[ByteWidth * Height];
            }
            BuildRowsIndexes();
            fixed (byte* pInput = pBitmap.GetBytes())
            fixed (byte* pOutput = Data)
            {
                for (int i = 0; i < height; i++)
                {
                    byte* pOut = pOutput + RowsIndexes[i];
                    byte* pIn = pInput + (i * pBitmap.Stride);
                    for (int j = 0; j < width; j++)
                    {
                        byte indexByte = (byte)(pIn[2] * 0.30f + pIn[1] * 0.59f + pIn[0] * 0.11f);
                        *pOut++ = lut[indexByte];
                        pIn += 4;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same range threshold as the PDFBitmap version, but reads a System.Drawing
        /// bitmap locked as 32bpp ARGB.
        /// </summary>
        public unsafe ImageGrey(Bitmap pBitmap, int left, int right)
        {
            int lutSize = 256;
            byte[] lut = new byte[lutSize];
            for (int i = 0; i < lutSize; i++)
            {
                if (i < left || i > right)
                {
                    lut[i] = WHITE;
                }
                else
                {
                    lut[i] = 0;
                }
            }

            int width = Width = pBitmap.Width;
            int height = Height = pBitmap.Height;
            ByteWidth = (Width + 3) / 4 * 4;
            DataSize = ByteWidth * Height;
            Data = null;
            if (DataSize > 0)
            {
                Data = new byte[ByteWidth * Height];
            }
            BuildRowsIndexes();
            BitmapData bits = pBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            fixed (byte* pOutput = Data)
            {
                for (int i = 0; i < height; i++)
                {

                    byte* pOut = pOutput + RowsIndexes[i];
                    byte* pIn = (byte*)bits.Scan0 + (i * bits.Stride);
                    for (int j = 0; j < width; j++)
                    {
                        byte indexByte = (byte)(pIn[2] * 0.30f + pIn[1] * 0.59f + pIn[0] * 0.11f);
                        *pOut++ = lut[indexByte];
                        pIn += 4;
                    }
                }
            }
            pBitmap.UnlockBits(bits);
        }

        /// <summary>
        /// Fills every pixel with 255, one above WHITE, so a cleared image holds no content as far
        /// as RemoveWhiteArea is concerned.
        /// </summary>
        public void Clear()
        {
            SetToValue(255);
        }

        /// <summary>
        /// Writes val to the Width pixels of each row; the padding bytes keep their previous
        /// values.
        /// </summary>
        public unsafe void SetToValue(byte val)
        {
            fixed (byte* pOutput = Data)
            {
                int width = Width;
                int height = Height;
                for (int i = 0; i < height; i++)
                {
                    byte* pOut = pOutput + RowsIndexes[i];
                    for (int j = 0; j < width; j++)
                    {
                        *pOut++ = val;
                    }
                }
            }
        }

        /// <summary>
        /// Expands each grey value into equal blue, green and red bytes with alpha 255 in a new
        /// bitmap of the same size. The caller owns the returned Bitmap and must dispose it.
        /// </summary>
        public unsafe Bitmap Image2Bitmap()
        {
            int width = Width;
            int height = Height;
            Bitmap bm = new Bitmap(width, height);
            BitmapData bits = bm.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            fixed (byte* pImg = Data)
            {
                byte* pOutput = (byte*)bits.Scan0;
                for (int i = 0; i < height; i++)
                {
                    byte* pImg2 = pImg + RowsIndexes[i];
                    byte* pOut2 = pOutput;
                    for (int j = 0; j < width; j++)
                    {
                        byte pixel = *pImg2++;
                        pOut2[3] = 255;
                        pOut2[2] = pixel;
                        pOut2[1] = pixel;
                        pOut2[0] = pixel;
                        pOut2 += 4;
                    }
                    // Output rows advance by the bitmap's Stride, while input rows come from
                    // RowsIndexes.
                    pOutput += bits.Stride;
                }
            }
            bm.UnlockBits(bits);

            return bm;
        }

        /// <summary>
        /// The temporary bitmap is disposed even when Save throws.
        /// </summary>
        public void SaveImage(string fileName)
        {
            Bitmap bm = Image2Bitmap();
            try
            {
                bm.Save(fileName);
            }
            finally
            {
                bm.Dispose();
            }
        }

        /// <summary>
        /// Reverses both axes: source row i is written backwards into row height - 1 - i, so on a 3
        /// x 2 image pixel (0, 0) lands at (2, 1).
        /// </summary>
        public unsafe ImageGrey Rotate180()
        {
            ImageGrey result = new ImageGrey(Width, Height);
            fixed (byte* pInput = Data)
            fixed (byte* pOutput = result.Data)
            {
                int width = Width;
                int height = Height;
                int i = 0;
                int j = height - 1;
                while (i < height)
                {
                    byte* pIn = pInput + RowsIndexes[i];
                    byte* pOut = pOutput + result.RowsIndexes[j] + width - 1;
                    for (int k = 0; k < width; k++)
                    {
                        *pOut-- = *pIn++;
                    }
                    ++i;
                    --j;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the image a quarter turn clockwise with y pointing down. The result is Height wide
        /// and Width tall, and source pixel (s, i) goes to column height - 1 - i of row s, so on a
        /// 4 x 2 image pixel (3, 0) ends at (1, 3).
        /// </summary>
        public unsafe ImageGrey Rotate90()
        {
            ImageGrey result = new ImageGrey(Height, Width);
            fixed (byte* pInput = Data)
            fixed (byte* pOutput = result.Data)
            {
                int width = Width;
                int height = Height;
                int i = 0;
                // j is the destination column, and it moves right to left as i moves down the
                // source.
                int j = height - 1;
                while (i < height)
                {
                    byte* pIn = pInput + RowsIndexes[i];
                    for (int s = 0, k = 0; s < width; s++, k++)
                    {
                        *(pOutput + result.RowsIndexes[k] + j) = *(pIn + s);
                    }
                    ++i;
                    --j;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the image a quarter turn the other way: source pixel (s, i) goes to column i of
        /// row width - 1 - s. On a 4 x 2 image, pixel (3, 0) ends at (0, 0) and pixel (0, 0) ends
        /// at (0, 3).
        /// </summary>
        public unsafe ImageGrey Rotate270()
        {
            ImageGrey result = new ImageGrey(Height, Width);
            fixed (byte* pInput = Data)
            fixed (byte* pOutput = result.Data)
            {
                int width = Width;
                int height = Height;
                int i = 0;
                int j = 0;
                while (i < height)
                {
                    byte* pIn = pInput + RowsIndexes[i];
                    for (int s = 0, k = width - 1; s < width; s++, k--)
                    {
                        *(pOutput + result.RowsIndexes[k] + j) = *(pIn + s);
                    }
                    ++i;
                    ++j;
                }
            }
            return result;
        }

        /// <summary>
        /// Reverses each row left to right and keeps the row order.
        /// </summary>
        public unsafe ImageGrey Mirror()
        {
            ImageGrey result = new ImageGrey(Width, Height);
            var height = Height;
            var width = Width;
            fixed (byte* pInput = Data)
            fixed (byte* pOutput = result.Data)
            {
                for (int i = 0; i < height; i++)
                {
                    byte* pIn = pInput + RowsIndexes[i];
                    byte* pOut = pOutput + result.RowsIndexes[i] + width - 1;
                    for (int j = 0; j < width; j++)
                    {
                        *pOut-- = *pIn++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reverses the order of the rows and copies each row unchanged.
        /// </summary>
        public unsafe ImageGrey Flip()
        {
            ImageGrey result = new ImageGrey(Width, Height);
            var height = Height;
            var width = Width;
            fixed (byte* pInput = Data)
            fixed (byte* pOutput = result.Data)
            {
                for (int i = 0; i < height; i++)
                {
                    byte* pIn = pInput + RowsIndexes[i];
                    byte* pOut = pOutput + result.RowsIndexes[height - 1 - i];
                    for (int j = 0; j < width; j++)
                    {
                        *pOut++ = *pIn++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// pRect is first clipped to the image, so the copy stays inside it; e.g. on a 10 x 10
        /// image, (8, 8, 5, 5) is cut to (8, 8, 2, 2). With no overlap, Rectangle.Intersect yields
        /// an empty rectangle and the result is a 0 x 0 image with null Data.
        /// </summary>
        public unsafe ImageGrey Cut(Rectangle pRect)
        {
            Rectangle rect = new Rectangle(0, 0, Width, Height);
            rect = Rectangle.Intersect(rect, pRect);
            int w = rect.Width;
            int h = rect.Height;
            int cl = rect.X;
            int ct = rect.Y;

            ImageGrey image = new ImageGrey(w, h);
            fixed (byte* pIn = Data)
            fixed (byte* pOut = image.Data)
            {
                for (int i = 0; i < h; i++)
                {
                    byte* pIn2 = pIn + RowsIndexes[i + ct];
                    byte* pOut2 = pOut + image.RowsIndexes[i];
                    for (int j = 0; j < w; j++)
                    {
                        pOut2[j] = pIn2[cl + j];
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Copies four bytes per step as an int, which relies on ByteWidth being a multiple of 4.
        /// For Width 5 the loop runs at j = 0 and 4 and copies 8 bytes, exactly one padded row, so
        /// the padding is copied as well.
        /// </summary>
        public unsafe ImageGrey Clone()
        {
            ImageGrey result = new ImageGrey(Width, Height);
            int width = Width;
            int height = Height;
            fixed (byte* pIn = Data)
            fixed (byte* pOut = result.Data)
            {
                for (int i = 0; i < height; i++)
                {
                    int* pIn2 = (int*)(pIn + RowsIndexes[i]);
                    int* pOut2 = (int*)(pOut + result.RowsIndexes[i]);
                    for (int j = 0; j < width; j += 4)
                    {
                        *pOut2++ = *pIn2++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the first and last rows and columns holding a pixel below WHITE, grows that box by
        /// one pixel on each side within the image, and returns it through Cut. Example: on a 10 x
        /// 10 image whose only dark pixel is (4, 5), the box (4, 5, 1, 1) grows to (3, 4, 3, 3).
        /// </summary>
        public unsafe ImageGrey RemoveWhiteArea()
        {
            int width = Width;
            int height = Height;
            int top = -1;
            int bottom = -1;
            int left = -1;
            int right = -1;

            fixed (byte* pImg = Data)
            {
                for (int i = 0; i < height && top == -1; i++)
                {
                    byte* pPix = pImg + RowsIndexes[i];
                    for (int j = 0; j < width; j++)
                    {
                        if (*pPix++ < WHITE)
                        {
                            top = i;
                            break;
                        }
                    }
                }

                // With no pixel below WHITE there is no box, so a full copy is returned. Once top
                // is found a dark pixel exists, so each of the three scans below is sure to find a
                // value.
                if (top == -1)
                {
                    return this.Clone();
                }
                for (int i = height - 1; i >= 0 && bottom == -1; i--)
                {
                    byte* pPix = pImg + RowsIndexes[i];
                    for (int j = 0; j < width; j++)
                    {
                        if (*pPix++ < WHITE)
                        {
                            bottom = i;
                            break;
                        }
                    }
                }

                for (int j = 0; j < width && left == -1; j++)
                {
                    for (int i = 0; i < height; i++)
                    {
                        if ((pImg + RowsIndexes[i])[j] < WHITE)
                        {
                            left = j;
                            break;
                        }
                    }
                }

                for (int j = width - 1; j >= 0 && right == -1; j--)
                {
                    for (int i = 0; i < height; i++)
                    {
                        if ((pImg + RowsIndexes[i])[j] < WHITE)
                        {
                            right = j;
                            break;
                        }
                    }
                }
            }

            // The one-pixel margin is clamped to the image, so content touching an edge gets no
            // margin on that side.
            left = Math.Max(0, left - 1);
            top = Math.Max(0, top - 1);
            right = Math.Min(width - 1, right + 1);
            bottom = Math.Min(height - 1, bottom + 1);

            Rectangle objRect = new Rectangle(left, top, right - left + 1, bottom - top + 1);
            return this.Cut(objRect);
        }

        /// <summary>
        /// The caller must keep y in 0..Height - 1, because it indexes RowsIndexes, and x in
        /// 0..Width - 1 to stay on the row's pixels.
        /// </summary>
        public unsafe byte GetPixel(int x, int y)
        {
            byte val;
            fixed (byte* pImg = Data)
            {
                val = (pImg + RowsIndexes[y])[x];
            }
            return val;
        }

        /// <summary>
        /// Writes val at (x, y) under the same range rules as GetPixel and returns val.
        /// </summary>
        public unsafe byte SetPixel(int x, int y, byte val)
        {
            fixed (byte* pImg = Data)
            {
                (pImg + RowsIndexes[y])[x] = val;
            }
            return val;
        }

        /// <summary>
        /// Each output pixel becomes the minimum of the source over itself and whichever of its
        /// left, right, upper and lower neighbours lie inside the image, so dark (low) areas grow
        /// by one pixel in a plus shape. The work is done by scattering: each source pixel lowers
        /// the output at those positions, first for interior pixels, then for the edges and
        /// corners. Example: a single 0 at (5, 5) on 255 gives 0 at (5, 5), (4, 5), (6, 5), (5, 4)
        /// and (5, 6). Width and Height must both be at least 1.
        /// </summary>
        public unsafe ImageGrey Dilation()
        {
            int width = Width;
            int height = Height;

            // Starts at 255 because the scatter only lowers values through Math.Min; the
            // zero-filled array from the constructor would otherwise stay 0 everywhere.
            ImageGrey dilationtion = new ImageGrey(width, height);
            dilationtion.SetToValue(255);

            byte[] LUT = new byte[512];
            LUT[0] = 0;
            for (int i = 1; i < 512; i++)
            {
                LUT[i] = 255;
            }

            fixed (byte* pImgIn = Data)
            fixed (byte* pImgOut = dilationtion.Data)
            {
                byte* pIn = pImgIn, pOut;
                pOut = pImgOut;
                // Interior pixel (j, i) lowers the output at (j, i), at its left and right
                // neighbours, and at the same column in rows i - 1 and i + 1.
                for (int i = 1; i < height - 1; i++)
                {
                    byte* pImgOut1 = pOut + dilationtion.RowsIndexes[i - 1] + 1;
                    byte* pImgOut2 = pOut + dilationtion.RowsIndexes[i] + 1;
                    byte* pImgOut3 = pOut + dilationtion.RowsIndexes[i + 1] + 1;
                    byte* pImgIn2 = pIn + RowsIndexes[i] + 1;
                    for (int j = 1; j < width - 1; j++)
                    {
                        *pImgOut2 = Math.Min(*pImgOut2, *pImgIn2);
                        *(pImgOut2 - 1) = Math.Min(*(pImgOut2 - 1), *pImgIn2);
                        (pImgOut2 + 1)[0] = Math.Min((pImgOut2 + 1)[0], *pImgIn2);
                        *pImgOut1 = Math.Min(*pImgOut1, *pImgIn2);
                        *pImgOut3 = Math.Min(*pImgOut3, *pImgIn2);
                        pImgOut1++;
                        pImgOut2++;
                        pImgOut3++;
                        pImgIn2++;
                    }
                }

                // The top and bottom rows spread horizontally within themselves here; their
                // spread into neighbouring rows follows after the corners.
                int i2 = height - 1;
                byte* pImgOut1_1 = pImgOut + 1;
                byte* pImgOut2_1 = pImgOut + dilationtion.RowsIndexes[i2] + 1;
                byte* pImgIn3 = pImgIn + 1;
                byte* pImgIn2_1 = pImgIn + RowsIndexes[i2] + 1;
                for (int j = 1; j < width - 1; j++)
                {
                    *pImgOut1_1 = Math.Min(*pImgOut1_1, *pImgIn3);
                    *(pImgOut1_1 - 1) = Math.Min(*(pImgOut1_1 - 1), *pImgIn3);
                    (pImgOut1_1 + 1)[0] = Math.Min((pImgOut1_1 + 1)[0], *pImgIn3);
                    *pImgOut2_1 = Math.Min(*pImgOut2_1, *pImgIn2_1);
                    *(pImgOut2_1 - 1) = Math.Min(*(pImgOut2_1 - 1), *pImgIn2_1);
                    (pImgOut2_1 + 1)[0] = Math.Min((pImgOut2_1 + 1)[0], *pImgIn2_1);
                    pImgOut1_1++;
                    pImgOut2_1++;
                    pImgIn3++;
                    pImgIn2_1++;
                }

                // The first and last columns of the interior rows spread vertically here, into the
                // same column; their inward spread follows after the corners.
                int j2 = width - 1;
                for (int i = 1; i < height - 1; i++)
                {
                    pIn = pImgIn + RowsIndexes[i];
                    pOut = pImgOut + dilationtion.RowsIndexes[i];
                    *pOut = Math.Min(*pOut, *pIn);
                    pOut[j2] = Math.Min(pOut[j2], pIn[j2]);
                    pOut = pImgOut + dilationtion.RowsIndexes[i - 1];
                    *pOut = Math.Min(*pOut, *pIn);
                    pOut[j2] = Math.Min(pOut[j2], pIn[j2]);
                    pOut = pImgOut + dilationtion.RowsIndexes[i + 1];
                    *pOut = Math.Min(*pOut, *pIn);
                    pOut[j2] = Math.Min(pOut[j2], pIn[j2]);
                }

                // The four corner pixels take the minimum with themselves here.
                pIn = pImgIn;
                pOut = pImgOut;
                *pOut = Math.Min(*pOut, *pIn);
                pOut[j2] = Math.Min(pOut[j2], pIn[j2]);
                pOut = pImgOut + dilationtion.RowsIndexes[i2];
                pIn = pImgIn + RowsIndexes[i2];
                *pOut = Math.Min(*pOut, *pIn);
                pOut[j2] = Math.Min(pOut[j2], pIn[j2]);

                // Edge pixels also spread into their inner neighbours.
                if (width > 1)
                {
                    // This includes rows 0 and height - 1, so corner pixels also reach their
                    // horizontal neighbour; with width 2 the two columns lower each other.
                    for (int i = 0; i < height; i++)
                    {
                        pIn = pImgIn + RowsIndexes[i];
                        pOut = pImgOut + dilationtion.RowsIndexes[i];
                        pOut[1] = Math.Min(pOut[1], pIn[0]);
                        pOut[j2 - 1] = Math.Min(pOut[j2 - 1], pIn[j2]);
                    }
                }
                // This includes columns 0 and width - 1, so corner pixels reach the adjacent row;
                // with height 2 the two rows lower each other.
                if (height > 1)
                {
                    byte* pTopIn = pImgIn;
                    byte* pBottomIn = pImgIn + RowsIndexes[i2];
                    byte* pSecondOut = pImgOut + dilationtion.RowsIndexes[1];
                    byte* pBeforeLastOut = pImgOut + dilationtion.RowsIndexes[i2 - 1];
                    for (int j = 0; j < width; j++)
                    {
                        pSecondOut[j] = Math.Min(pSecondOut[j], pTopIn[j]);
                        pBeforeLastOut[j] = Math.Min(pBeforeLastOut[j], pBottomIn[j]);
                    }
                }
            }

            return dilationtion;
        }

        /// <summary>
        /// Halves each side, rounding up, by averaging each 2 x 2 block with integer division; e.g.
        /// a 5 x 3 image gives 3 x 2, and block values 1, 2, 2, 2 sum to 7 and give 7 / 4 = 1. For
        /// odd sizes, the last column averages its two vertical pixels, the last row averages its
        /// two horizontal pixels, and the corner is copied.
        /// </summary>
        public unsafe ImageGrey Downsample()
        {

            int width = Width;
            int height = Height;
            int w = width / 2 + ((width % 2 != 0) ? 1 : 0);
            int h = height / 2 + ((height % 2 != 0) ? 1 : 0);

            ImageGrey res = new ImageGrey(w, h);

            int halfHeight = Height / 2;
            int halfWidth = Width / 2;
            bool wIsOdd = Width % 2 == 1;
            bool hIsOdd = Height % 2 == 1;

            fixed (byte* pInput = Data)
            fixed (byte* pOut = res.Data)
            {
                for (int i = 0; i < halfHeight; i++)
                {
                    byte* pIn0 = pInput + RowsIndexes[2 * i];
                    byte* pIn1 = pInput + RowsIndexes[2 * i + 1];
                    byte* pOut2 = pOut + res.RowsIndexes[i];
                    for (int j = 0; j < halfWidth; j++)
                    {
                        int sum = *pIn0 + pIn0[1] + *pIn1 + pIn1[1];
                        *pOut2++ = (byte)(sum / 4);
                        pIn0 += 2;
                        pIn1 += 2;
                    }
                    if (wIsOdd)
                    {
                        *pOut2 = (byte)((*pIn0 + *pIn1) / 2);
                    }
                }
                if (hIsOdd)
                {
                    byte* pIn0 = pInput + RowsIndexes[2 * halfHeight];
                    byte* pOut2 = pOut + res.RowsIndexes[halfHeight];
                    for (int j = 0; j < halfWidth; j++)
                    {
                        *pOut2++ = (byte)((*pIn0 + pIn0[1]) / 2);
                        pIn0 += 2;
                    }
                    if (wIsOdd)
                    {
                        *pOut2 = *pIn0;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Swaps the axes, so source pixel (x, y) becomes result pixel (y, x) in an image Height
        /// wide and Width tall. The source is read column by column, with one row offset per pixel.
        /// </summary>
        public unsafe ImageGrey Transpose()
        {
            int height = Height;
            int widh = Width;
            ImageGrey trans = new ImageGrey(height, widh);

            fixed (byte* pInput = Data)
            fixed (byte* pOutput = trans.Data)
            {
                for (int i = 0; i < widh; i++)
                {
                    byte* pOut = pOutput + trans.RowsIndexes[i];
                    for (int j = 0; j < height; j++)
                    {
                        byte* pIn = pInput + RowsIndexes[j] + i;
                        *pOut++ = *pIn;
                    }
                }
            }
            return trans;
        }

        /// <summary>
        /// dAngle is in degrees; e.g. 90 becomes pi / 2 before RotateRadian.
        /// </summary>
        public ImageGrey Rotate(double dAngle, double dScaleFactor)
        {
            double dAngleRad = (dAngle / 180.0) * Math.PI;
            return this.RotateRadian(dAngleRad, dScaleFactor);
        }

        public ImageGrey RotateRadian(double dAngleRad, double dScaleFactor)
        {
            double dCosAlpha = Math.Cos(dAngleRad);
            double dSinAlpha = Math.Sin(dAngleRad);
            return RotateCos(dCosAlpha, dSinAlpha, dScaleFactor);
        }

        /// <summary>
        /// Rotates with two scale-and-shear passes along rows, with Transpose between them so the
        /// second pass works on the other axis. The branch is chosen so the later division is by
        /// whichever of cos and sin has the larger magnitude, which is at least about 0.707; e.g.
        /// at 90 degrees cos is near 0, so the first branch divides by sin = 1. dScaleFactor enters
        /// only the second pass. Exceptions are caught, and outputImage is returned as last
        /// assigned, which is null when a ShearScale pass returned null.
        /// </summary>
        public ImageGrey RotateCos(double dCosAlpha, double dSinAlpha, double dScaleFactor)
        {
            ImageGrey outputImage = null;
            try
            {
                // Vertical Shear
                if (Math.Abs(dCosAlpha) < Math.Abs(dSinAlpha))
                {
                    // This branch ends after the second shear and does not transpose back.
                    outputImage = ShearScale(-dSinAlpha, dCosAlpha);
                    outputImage = outputImage.Transpose();
                    outputImage = outputImage.ShearScale(1 / dSinAlpha * dScaleFactor, -dCosAlpha / dSinAlpha * dScaleFactor);
                }
                // Horizontal Shear
                else
                {
                    outputImage = ShearScale(dCosAlpha, dSinAlpha);
                    outputImage = outputImage.Transpose();
                    outputImage = outputImage.ShearScale(1 / dCosAlpha * dScaleFactor, -dSinAlpha / dCosAlpha * dScaleFactor);
                    outputImage = outputImage.Transpose();
                }
            }
            catch (Exception)
            {
            }

            return outputImage;
        }

        /// <summary>
        /// Returns the smallest integer rectangle holding the four corners after RotatePoint; the +
        /// 1 on width and height includes both extreme coordinates, so x from -3 to 4 gives width
        /// 8.
        /// </summary>
        protected Rectangle RotateRectangle(Rectangle inputRectangle, double cosAlpha, double sinAlpha)
        {
            Point a = new Point(inputRectangle.X, inputRectangle.Y);            // Up Left
            a = RotatePoint(a, cosAlpha, sinAlpha);
            Point b = new Point(inputRectangle.X + inputRectangle.Width, inputRectangle.Y);   // Up Right
            b = RotatePoint(b, cosAlpha, sinAlpha);
            Point c = new Point(inputRectangle.X + inputRectangle.Width, inputRectangle.Y + inputRectangle.Height);  // Low Right
            c = RotatePoint(c, cosAlpha, sinAlpha);
            Point d = new Point(inputRectangle.X, inputRectangle.Y + inputRectangle.Height);      // Low Left
            d = RotatePoint(d, cosAlpha, sinAlpha);

            int xmin = Math.Min(Math.Min(a.X, b.X), Math.Min(c.X, d.X));
            int ymin = Math.Min(Math.Min(a.Y, b.Y), Math.Min(c.Y, d.Y));
            int xmax = Math.Max(Math.Max(a.X, b.X), Math.Max(c.X, d.X));
            int ymax = Math.Max(Math.Max(a.Y, b.Y), Math.Max(c.Y, d.Y));

            Rectangle outputRectangle = new Rectangle(xmin, ymin, xmax - xmin + 1, ymax - ymin + 1);
            return outputRectangle;
        }

        /// <summary>
        /// The int casts truncate toward zero, so 2.7 gives 2 and -2.7 gives -2, not -3.
        /// </summary>
        protected Point RotatePoint(Point inputPoint, double cosAlpha, double sinAlpha)
        {
            int y = (int)(sinAlpha * inputPoint.X - cosAlpha * inputPoint.Y);
            int x = (int)(cosAlpha * inputPoint.X - sinAlpha * inputPoint.Y);
            Point outputPoint = new Point(x, y);
            return outputPoint;
        }

        /// <summary>
        /// Maps each source row to an output row: columns are stretched by dScaleFactor, row y is
        /// shifted by dShearFactor * y, and pixels are repeated or dropped rather than blended.
        /// Positions are fixed point with 8 fraction bits (value * 256). A negative dScaleFactor
        /// writes each row right to left, mirroring it. The output keeps Height, takes its width
        /// from GetRange and starts at 255, so areas no row reaches stay white. Null comes back
        /// when the span is empty or any exception occurs.
        /// </summary>
        public unsafe ImageGrey ShearScale(double dScaleFactor, double dShearFactor)
        {
            ImageGrey outputImage = null;
            try
            {
                bool reversed = dScaleFactor < 0;
                int width = Width;
                int height = Height;
                // tableX holds width + 1 fixed-point edges, one left edge per column plus the
                // right edge of the last column; tableY holds each row's shift.
                int[] tableX = new int[width + 1];
                int[] tableY = new int[height];
                int imin = 0;
                int imax = 0;
                fixed (int* pTableX = tableX, pTableY = tableY)
                {
                    ScaleTable(pTableX, width + 1, 0, dScaleFactor);
                    ScaleTable(pTableY, height, 0, dShearFactor);
                    GetRange(width, height, pTableX, pTableY, reversed, ref imin, ref imax);
                }

                // Returns null when the output span is empty.
                if (imin > imax)
                    return null;
                // Length is the output width; e.g. imin -9 and imax 0 give 10.
                long Length = imax - imin + 1;
                outputImage = new ImageGrey((int)Length, height);
                outputImage.Clear();

                // Left[i] receives the number of output pixels that source column i fills.
                int[] Left = new int[width + 1];

                int remaining = 0;
                fixed (byte* pInput = Data, pOutput = outputImage.Data)
                fixed (int* pLeft = Left, pTableX = tableX,  pTableY = tableY)
                {
                    // Turns edge differences into whole pixel counts and carries the 8-bit
                    // fraction to the next column so rounding errors do not add up. With scale 1.5
                    // each difference is 384: column 0 gets 384 >> 8 = 1 and carries 128, then
                    // column 1 gets (384 + 128) >> 8 = 2 and carries 0, so counts alternate 1, 2
                    // and average 1.5. With scale 0.5 they alternate 0, 1, so every other column
                    // is dropped.
                    for (int i = 0; i < width; i++)
                    {
                        int tableXValue = pTableX[i + 1] - pTableX[i] + remaining;
                        pLeft[i] = tableXValue >> 8;
                        // For negative differences, >> rounds toward minus infinity and & 0xFF
                        // still yields a fraction 0..255. E.g. -384 gives count -2 with carry 128,
                        // and then -256 gives -1, so counts alternate -2, -1.
                        remaining = tableXValue & 0xFF;
                    }

                    for (long ky = 0; ky < height; ky++)
                    {
                        byte* pRow = pInput + RowsIndexes[ky];
                        byte* pOut = pOutput + outputImage.RowsIndexes[ky];
                        // The row shift is fixed point; yy >> 8 minus imin gives the output column
                        // where this row starts.
                        int yy = *(pTableY + ky);
                        // Reversed rows start at their rightmost column and move left; their
                        // counts are negative, so they are negated to get repeat counts.
                        if (reversed)
                        {
                            long position = 0;
                            position = (yy >> 8) - imin;
                            for (int x = 0; x < width; x++)
                            {
                                int repeatCount = pLeft[x];
                                repeatCount *= -1;
                                // position >= 0 stops writing at the left edge of the output row,
                                // just as position < Length does at the right edge in the forward
                                // case.
                                for (; repeatCount != 0 && position >= 0; repeatCount--)
                                {
                                    pOut[position--] = pRow[x];
                                }
                            }
                        }
                        else
                        {
                            long position = 0;
                            position = (yy >> 8) - imin;
                            for (int x = 0; x < width; x++)
                            {
                                for (long repeatCount = pLeft[x]; repeatCount != 0 && position < Length; repeatCount--)
                                {
                                    *(pOut + position++) = pRow[x];
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                outputImage = null;
            }

            return outputImage;
        }

        /// <summary>
        /// Sets pTable[i] to (int)(256 * factor * (i + offset)), two entries per step, plus the
        /// last entry after the loop when tableSize is odd. Size 5 fills 0..3 in the loop and
        /// leaves i at 4, which is then set; size 4 leaves i at 4, so nothing more is written. The
        /// casts truncate toward zero, so factor 0.3 gives 0, 76, 153 and 230 for i = 0..3.
        /// </summary>
        protected unsafe void ScaleTable(int* pTable, long tableSize, long offset, double factor)
        {
            long i;
            double factor256 = 256 * factor;
            for (i = 0; i < tableSize - 1; i += 2)
            {
                double value = factor256 * (i + offset);
                *(pTable + i) = (int)value;
                *(pTable + (i + 1)) = (int)(value + factor256);
            }

            if (i == tableSize - 1)
            {
                *(pTable + i) = (int)(factor256 * (i + offset));
            }
        }

        /// <summary>
        /// Finds the smallest and largest output column any row reaches. For a row with shift p,
        /// the first edge gives p &gt;&gt; 8 and the far edge adds tableX[width] &gt;&gt; 8, minus
        /// 1 for a forward row or plus 1 for a reversed row, whose far end lies on the left.
        /// Example: width 10, scale 1 and no shear give 0..9, while scale -1 makes tableX[10] =
        /// -2560, so each row spans -9..0. With height 0 the loop never runs, imin stays above
        /// imax, and ShearScale returns null.
        /// </summary>
        private unsafe void GetRange(int width, int height, int* pTableX, int* pTableY, bool reversed, ref int imin, ref int imax)
        {
            imin = int.MaxValue;
            imax = int.MinValue;

            for (int j = 0; j < height; j++)
            {
                int i = 0;
                int position = pTableY[j];
                int min = (pTableX[i] + position) >> 8;
                // Uses the edge at width, so the final column's extent is included.
                int max = (position >> 8) + (pTableX[width] >> 8) + (reversed ? 1 : -1);

                if (reversed)
                {
                    if (imin > max)
                        imin = max;
                    if (imax < min)
                        imax = min;
                }
                else
                {
                    if (imin > min)
                        imin = min;
                    if (imax < max)
                        imax = max;
                }
            }
        }

        /// <summary>
        /// Sets RowsIndexes[i] = i * ByteWidth, e.g. 0, 8, 16 for ByteWidth 8. It reads Height and
        /// ByteWidth, so it must run after they are set and before any pixel access, as every
        /// constructor does.
        /// </summary>
        protected void BuildRowsIndexes()
        {
            int curIndex = 0;
            RowsIndexes = new int[Height];
            for (int i = 0; i < Height; i++)
            {
                RowsIndexes[i] = curIndex;
                curIndex += ByteWidth;
            }
        }

        /// <summary>
        /// Takes a grey image held as [x, y] (the first bound is the width, the second the height).
        /// </summary>
        public unsafe ImageGrey(byte[,] pImage)
            : this(pImage.GetUpperBound(0) + 1, pImage.GetUpperBound(1) + 1)
        {
            // The chained constructor has already allocated Data and RowsIndexes, and pImage[j, i]
            // walks the first index along image row i.
            int width = Width;
            int height = Height;
            fixed (byte* pOutput = Data)
            {
                for (int i = 0; i < height; i++)
                {
                    byte* pOut = pOutput + RowsIndexes[i];
                    for (int j = 0; j < width; j++)
                    {
                        *pOut++ = pImage[j, i];
                    }
                }
            }
        }

        /// <summary>
        /// Copies the pixels into a new [x, y] array of Width by Height; the row padding is left out.
        /// </summary>
        public unsafe byte[,] Image2ByteArray()
        {
            int width = Width;
            int height = Height;
            byte[,] result = new byte[width, height];
            fixed (byte* pInput = Data)
            {
                for (int i = 0; i < height; i++)
                {
                    byte* pIn = pInput + RowsIndexes[i];
                    for (int j = 0; j < width; j++)
                    {
                        result[j, i] = *pIn++;
                    }
                }
            }
            return result;
        }
    }

}
