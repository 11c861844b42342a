/*
 * Stores an 8-bit greyscale image as one byte per pixel, with each row padded to a multiple of 4
 * bytes, and offers pixel-level transforms that each return a new ImageGrey without changing the
 * source. Every pixel access goes through RowsIndexes, the start offset of each row in Data, which
 * the constructor builds once from Width, Height and ByteWidth. The transforms cover exact
 * rotations, mirroring, flipping, cutting, cloning, a min-based dilation, 2x2 downsampling and
 * transposing. Arbitrary rotation chains ShearScale and Transpose passes, and ShearScale works in
 * fixed point with 8 fractional bits. Image2Bitmap converts the result to an opaque 32-bit bitmap
 * for display or saving.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.PDF.Search.Image
{
    public class ImageGrey
    {
        private int width;

        public int Width
        {
            get
            {
                return width;
            }
            protected set
            {
                width = value;
            }
        }

        private int height;

        public int Height
        {
            get
            {
                return height;
            }
            protected set
            {
                height = value;
            }
        }

        /// <summary>
        /// Row stride in bytes, that is Width rounded up to a multiple of 4; the bytes past Width
        /// in each row are padding.
        /// </summary>
        private int byteWidth;

        public int ByteWidth
        {
            get
            {
                return byteWidth;
            }
            protected set
            {
                byteWidth = value;
            }
        }

        /// <summary>
        /// Pixels in row-major order, with rows ByteWidth bytes apart; null when DataSize is 0. The
        /// getter returns the array itself, so writes through it change this image.
        /// </summary>
        private byte[] data;

        public byte[] Data
        {
            get
            {
                return data;
            }
            protected set
            {
                data = value;
            }
        }
        private int dataSize;

        public int DataSize
        {
            get
            {
                return dataSize;
            }
            protected set
            {
                dataSize = value;
            }
        }

        /// <summary>
        /// Byte offset in Data where each row starts, one entry per row (row y starts at y *
        /// ByteWidth).
        /// </summary>
        private int[] rowsIndexes;

        public int[] RowsIndexes
        {
            get
            {
                return rowsIndexes;
            }
            protected set
            {
                rowsIndexes = value;
            }
        }

        public static byte WHITE = 254;

        /// <summary>
        /// Negative sizes are clamped to 0. Example: width 5 gives ByteWidth 8, and with height 3
        /// that makes a 24-byte buffer; width 8 keeps ByteWidth 8. A zero width or height leaves
        /// Data null, and loops over such an image run zero times.
        /// </summary>
        public ImageGrey(int width, int height)
        {
            Width = (width < 0) ? 0 : width;
            Height = (height < 0) ? 0 : height;
            ByteWidth = (Width + 3) / 4 * 4;
            DataSize = ByteWidth * Height;

            Data = null;
            if (DataSize > 0)
                Data = new byte[ByteWidth * Height];

            // Must run after ByteWidth and Height are set, because the offsets are computed from
            // them.
            BuildRowsIndexes();
        }

        /// <summary>
        /// Fills the image with white color
        /// </summary>
        public void Clear()
        {
            SetToValue(255);
        }

        /// <summary>
        /// Writes only the first Width bytes of each row and leaves the padding bytes as they were.
        /// </summary>
        public unsafe void SetToValue(byte val)
        {
            fixed (byte* pArray = Data)
            {
                int width = Width;
                int height = Height;
                for (int y = 0; y < height; y++)
                {
                    byte* pDest = pArray + RowsIndexes[y];
                    for (int x = 0; x < width; x++)
                    {
                        *(pDest++) = val;
                    }
                }
            }
        }

        /// <summary>
        /// The caller owns the returned bitmap and has to dispose it; SaveImage does so in a
        /// finally block.
        /// </summary>
        public unsafe System.Drawing.Bitmap Image2Bitmap()
        {
            int width = Width;
            int height = Height;
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height);
            // The bitmap is locked in Format32bppArgb so that the pixel layout written below is
            // fixed no matter how the bitmap was created.
            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            fixed (byte* pArray = Data)
            {
                byte* pResult = (byte*)(bmpData.Scan0.ToPointer());

                for (int y = 0; y < height; y++)
                {
                    byte* pSource = pArray + RowsIndexes[y];
                    byte* pDest = pResult;
                    for (int x = 0; x < width; x++)
                    {
                        // In memory Format32bppArgb stores each pixel as blue, green, red, alpha,
                        // so offset 3 gets 255 (opaque) and offsets 0 to 2 all get the same grey
                        // value.
                        byte val = *(pSource++);
                        *(pDest + 3) = unchecked((byte)0xff);
                        *(pDest + 2) = val;
                        *(pDest + 1) = val;
                        *(pDest + 0) = val;

                        pDest += 4;
                    }
                    // Bitmap rows lie Stride bytes apart, which need not equal 4 * width, so the
                    // next row is found from Stride and not from where pDest stopped.
                    pResult += bmpData.Stride;
                }
            }
            // The bits are unlocked before the bitmap is returned, since a bitmap that is still
            // locked cannot be drawn or saved.
            bmp.UnlockBits(bmpData);
            return bmp;
        }

        public void SaveImage(string fileName)
        {
            // The temporary bitmap is disposed even when Save throws.
            System.Drawing.Bitmap bmp = Image2Bitmap();
            try
            {
                bmp.Save(fileName);
            }
            finally
            {
                bmp.Dispose();
            }

        }
        /// <summary>
        /// Rotates the image 180 degrees
        /// </summary>
        /// <returns>Rotated image</returns>
        public unsafe ImageGrey Rotate180()
        {
            // Source pixel (x, y) ends up at (width-1-x, height-1-y): rows are taken top to bottom
            // and written bottom to top, and each row is written right to left starting from its
            // last real column.
            ImageGrey newImage = new ImageGrey(Width, Height);
            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                int width = Width;
                int height = Height;
                for (int y = 0, yy = height - 1; y < height; y++, yy--)
                {
                    byte* pInput = pSource + RowsIndexes[y];
                    byte* pOutput = pDest + (newImage.RowsIndexes[yy] + width) - 1;
                    for (int x = 0; x < width; x++)
                    {
                        *(pOutput--) = *(pInput++);
                    }
                }
            }
            return newImage;
        }


        /// <summary>
        /// Rotates the image 90 degrees
        /// </summary>
        /// <returns>Rotated image</returns>
        public unsafe ImageGrey Rotate90()
        {
            // Width and height swap. Source pixel (x, y) goes to row x, column height-1-y, which
            // is a clockwise turn. Example with width 3 and height 2: the top-right pixel (2,0)
            // lands at column 1, row 2, the bottom-right corner of the 2x3 result.
            ImageGrey newImage = new ImageGrey(Height, Width);
            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                int width = Width;
                int height = Height;
                for (int y = 0, xx = height - 1; y < height; y++, xx--)
                {
                    byte* pInput = pSource + RowsIndexes[y];
                    for (int x = 0, yy = 0; x < width; x++, yy++)
                    {
                        byte* pOutput = pDest + newImage.RowsIndexes[yy];
                        pOutput[xx] = pInput[x];
                    }
                }
            }

            return newImage;
        }

        /// <summary>
        /// Rotates the image 270 degrees
        /// </summary>
        /// <returns>Rotated image</returns>
        public unsafe ImageGrey Rotate270()
        {
            // Width and height swap. Source pixel (x, y) goes to row width-1-x, column y, which is
            // a counter-clockwise quarter turn. Example with width 3 and height 2: the top-right
            // pixel (2,0) lands at row 0, column 0.
            ImageGrey newImage = new ImageGrey(Height, Width);
            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                int width = Width;
                int height = Height;
                for (int y = 0, newWidth = 0; y < height; y++, newWidth++)
                {
                    byte* pInput = pSource + RowsIndexes[y];
                    for (int x = 0, newHeight = width - 1; x < width; x++, newHeight--)
                    {
                        byte* pOutput = pDest + newImage.RowsIndexes[newHeight];
                        pOutput[newWidth] = pInput[x];
                    }
                }
            }

            return newImage;
        }

        /// <summary>
        /// Mirrors the image
        /// </summary>
        /// <returns>Mirrored image</returns>
        public unsafe ImageGrey Mirror()
        {
            // Each row keeps its place and has its pixel order reversed, so the image is mirrored
            // left to right.
            ImageGrey newImage = new ImageGrey(Width, Height);

            int oldHeight = Height;
            int newWidth = Width;
            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                for (int y = 0; y < oldHeight; y++)
                {
                    byte* pInput = pSource + RowsIndexes[y];
                    byte* pOutput = (pDest + newImage.RowsIndexes[y] + newWidth) - 1;

                    for (int x = 0; x < newWidth; x++)
                    {
                        *(pOutput--) = *(pInput++);
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Flips the image 
        /// </summary>
        /// <returns>Flipped image</returns>
        public unsafe ImageGrey Flip()
        {
            // Rows are copied unchanged but in reverse order (row y goes to row height-1-y), so
            // the image is turned upside down.
            ImageGrey newImage = new ImageGrey(Width, Height);

            int oldHeight = Height;
            int newWidth = Width;

            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                for (int y = 0; y < oldHeight; y++)
                {
                    byte* pInput = pSource + RowsIndexes[y];
                    byte* pOutput = pDest + newImage.RowsIndexes[oldHeight - 1 - y];

                    for (int x = 0; x < newWidth; x++)
                    {
                        *(pOutput++) = *(pInput++);
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Cuts the image with the input rectangle.
        /// </summary>
        /// <param name="pRect">Input rectangle</param>
        /// <returns>Cut image</returns>
        public unsafe ImageGrey Cut(System.Drawing.Rectangle pRect)
        {
            // The rectangle is first clipped to the image. Example: for a 10x10 image, (8,8,5,5)
            // becomes (8,8,2,2), and a 2x2 image is copied from there. Rectangle.Intersect returns
            // an empty rectangle when the two do not overlap, which gives a 0x0 result with null
            // Data.
            System.Drawing.Rectangle initRect = new System.Drawing.Rectangle(0, 0, Width, Height);
            initRect = System.Drawing.Rectangle.Intersect(initRect, pRect);

            int width = initRect.Width;
            int height = initRect.Height;
            int shiftFromLeft = initRect.X;
            int shiftFromTop = initRect.Y;

            ImageGrey newImage = new ImageGrey(width, height);

            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                for (int y = 0; y < height; y++)
                {
                    byte* pInput = pSource + RowsIndexes[y + shiftFromTop];
                    byte* pOutput = pDest + newImage.RowsIndexes[y];

                    for (int x = 0; x < width; x++)
                    {
                        pOutput[x] = pInput[shiftFromLeft + x];
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Clones the current image.
        /// </summary>
        /// <returns>A cloned version of the image</returns>
        public unsafe ImageGrey Clone()
        {
            // Copies whole rows, padding included, four bytes at a time. This relies on ByteWidth
            // being a multiple of 4. Example: width 5 runs x = 0 and 4, which copies two ints,
            // that is all 8 bytes of the row.
            ImageGrey newImage = new ImageGrey(Width, Height);
            int width = Width;
            int height = Height;
            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                for (int y = 0; y < height; y++)
                {
                    int* pSourceRow = (int*)(pSource + RowsIndexes[y]);
                    int* pDestRow = (int*)(pDest + newImage.RowsIndexes[y]);
                    for (int x = 0; x < width; x += 4)
                    {
                        *(pDestRow++) = *(pSourceRow++);
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Gets the value in the (x,y) position of the image
        /// </summary>
        /// <param name="x">X-coordinate of the pixel.</param>
        /// <param name="y">Y-coordinate of the pixel.</param>
        public unsafe byte GetPixel(int x, int y)
        {
            // Only y is checked, through the RowsIndexes lookup. The caller must keep 0 <= x <
            // Width, because a larger x reads from the next row or past the buffer.
            byte result = (byte)0;
            fixed (byte* pArray = Data)
            {
                byte* pRow = pArray + RowsIndexes[y];
                result = pRow[x];
            }
            return result;
        }

        /// <summary>
        /// Sets the value in the (x,y) position of the image
        /// </summary>
        /// <param name="x">X-coordinate of the pixel.</param>
        /// <param name="y">Y-coordinate of the pixel.</param>
        /// <param name="val">Value</param>
        public unsafe byte SetPixel(int x, int y, byte val)
        {
            // Same precondition on x as GetPixel. The value written is returned unchanged.
            fixed (byte* pArray = Data)
            {
                byte* pRow = pArray + RowsIndexes[y];
                pRow[x] = val;
            }
            return val;
        }

        /// <summary>
        /// Implements the dilation operator on the matrix. 
        /// </summary>
        /// <returns>Dilated image</returns>
        public unsafe ImageGrey Dilation()
        {
            int width = Width;
            int height = Height;

            ImageGrey newImage = new ImageGrey(width, height);
            // Starting every output pixel at 255 makes each Math.Min below keep the darkest value
            // seen so far. Each result pixel becomes the minimum of itself and those of its up,
            // down, left and right neighbours that lie inside the image. Dark pixels grow by one
            // pixel along the axes, not diagonally.
            newImage.SetToValue(255);

            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                // These two pointers are reused as scratch pointers by the edge passes further
                // down.
                byte* pSourcePixel = pSource;
                byte* pDestPixel = pDest;

                int W = width;
                // The edge passes index rows 0 and end_y directly, so the image must have at least
                // one row and one column.
                int end_y = height - 1;
                // Scatter form of the filter: each interior source pixel lowers the output at its
                // own position, at its left and right neighbours and at the pixels directly above
                // and below it. The row-above and row-below pointers write only the centre column.
                for (int y = 1; y < end_y; y++)
                {
                    byte* pDestRow1 = (pDest + newImage.RowsIndexes[y - 1]) + 1;
                    byte* pDestRow2 = (pDest + newImage.RowsIndexes[y]) + 1;
                    byte* pDestRow3 = (pDest + newImage.RowsIndexes[y + 1]) + 1;

                    byte* pSourceRow = (pSource + RowsIndexes[y]) + 1;

                    for (int x = 1; x < W - 1; x++)
                    {
                        *pDestRow2 = Math.Min(*pDestRow2, *pSourceRow);
                        *(pDestRow2 - 1) = Math.Min(*(pDestRow2 - 1), *pSourceRow);
                        *(pDestRow2 + 1) = Math.Min(*(pDestRow2 + 1), *pSourceRow);

                        *pDestRow1 = Math.Min(*pDestRow1, *pSourceRow);
                        *pDestRow3 = Math.Min(*pDestRow3, *pSourceRow);

                        pDestRow1++;
                        pDestRow2++;
                        pDestRow3++;
                        pSourceRow++;
                    }
                }
                // The top and bottom rows only spread sideways here. Their vertical spread
                // follows after the corners.
                int xW = W - 1;
                byte* pDestRow = pDest + 1;
                // For a one-row image end_y is 0, so both halves of this pass work on row 0 and
                // simply apply the same spread twice.
                byte* pDestRow0 = (pDest + newImage.RowsIndexes[end_y]) + 1;
                byte* pSourceRowO = pSource + 1;
                byte* pSourceRow0 = (pSource + RowsIndexes[end_y]) + 1;
                for (int x = 1; x < W - 1; x++)
                {
                    *pDestRow = Math.Min(*pDestRow, *pSourceRowO);
                    *(pDestRow - 1) = Math.Min(*(pDestRow - 1), *pSourceRowO);
                    *(pDestRow + 1) = Math.Min(*(pDestRow + 1), *pSourceRowO);

                    *pDestRow0 = Math.Min(*pDestRow0, *pSourceRow0);
                    *(pDestRow0 - 1) = Math.Min(*(pDestRow0 - 1), *pSourceRow0);
                    *(pDestRow0 + 1) = Math.Min(*(pDestRow0 + 1), *pSourceRow0);

                    pDestRow++;
                    pDestRow0++;
                    pSourceRowO++;
                    pSourceRow0++;
                }
                // The left and right columns spread up and down only; their sideways spread
                // follows after the corners.
                for (int y = 1; y < end_y; y++)
                {

                    // Column 0 and column xW of each inner row spread into the same column of the
                    // rows above and below.
                    pSourcePixel = pSource + RowsIndexes[y];
                    pDestPixel = pDest + newImage.RowsIndexes[y];

                    *pDestPixel = Math.Min(*pDestPixel, *(pSourcePixel));
                    *(pDestPixel + xW) = Math.Min(*(pDestPixel + xW), *(pSourcePixel + xW));

                    pDestPixel = pDest + newImage.RowsIndexes[y - 1];

                    *pDestPixel = Math.Min(*pDestPixel, *(pSourcePixel));
                    *(pDestPixel + xW) = Math.Min(*(pDestPixel + xW), *(pSourcePixel + xW));

                    pDestPixel = pDest + newImage.RowsIndexes[y + 1];

                    *pDestPixel = Math.Min(*pDestPixel, *(pSourcePixel));
                    *(pDestPixel + xW) = Math.Min(*(pDestPixel + xW), *(pSourcePixel + xW));
                }
                // The four corner pixels take the minimum with themselves here.
                pSourcePixel = pSource;
                pDestPixel = pDest;

                *pDestPixel = Math.Min(*pDestPixel, *pSourcePixel);
                *(pDestPixel + xW) = Math.Min(*(pDestPixel + xW), *(pSourcePixel + xW));

                // yh equals end_y; it is used to handle the bottom-left and bottom-right corners.
                int yh = height - 1;
                pDestPixel = pDest + newImage.RowsIndexes[yh];
                pSourcePixel = pSource + RowsIndexes[yh];

                *pDestPixel = Math.Min(*pDestPixel, *pSourcePixel);
                *(pDestPixel + xW) = Math.Min(*(pDestPixel + xW), *(pSourcePixel + xW));

                // Edge pixels also spread into their inner neighbours.
                if (W > 1)
                {
                    // Source column 0 feeds output column 1 and source column xW feeds output
                    // column xW-1, for every row including the corners. The W > 1 guard keeps xW-1
                    // and column 1 inside the row.
                    for (int y = 0; y < height; y++)
                    {
                        pSourcePixel = pSource + RowsIndexes[y];
                        pDestPixel = pDest + newImage.RowsIndexes[y];
                        *(pDestPixel + 1) = Math.Min(*(pDestPixel + 1), *pSourcePixel);
                        *(pDestPixel + xW - 1) = Math.Min(*(pDestPixel + xW - 1), *(pSourcePixel + xW));
                    }
                }
                // Source row 0 feeds output row 1 and the last source row feeds the row before it,
                // over the full width. With height 2, end_y-1 is 0, so the two rows feed each
                // other.
                if (height > 1)
                {
                    byte* pSecondDest = pDest + newImage.RowsIndexes[1];
                    byte* pBeforeLastDest = pDest + newImage.RowsIndexes[end_y - 1];
                    byte* pLastSource = pSource + RowsIndexes[end_y];
                    for (int x = 0; x < W; x++)
                    {
                        pSecondDest[x] = Math.Min(pSecondDest[x], pSource[x]);
                        pBeforeLastDest[x] = Math.Min(pBeforeLastDest[x], pLastSource[x]);
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Downsamples the image
        /// </summary>
        /// <returns>Image in which the original image was down sampled</returns>
        public unsafe ImageGrey Downsample()
        {
            int width = Width;
            int height = Height;

            // Rounds up, so an odd last column or row still gets its own output pixel. Example:
            // width 5 gives 3, and width 4 gives 2.
            int newWidth = width / 2 + ((width % 2 == 0) ? 0 : 1);
            int newHeight = height / 2 + ((height % 2 == 0) ? 0 : 1);

            ImageGrey newImage = new ImageGrey(newWidth, newHeight);

            int iTo = Height / 2;
            int jTo = Width / 2;
            bool isOddWidth = Width % 2 == 1;
            bool isOddHeight = Height % 2 == 1;
            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                for (int i = 0; i < iTo; i++)
                {
                    byte* row1 = pSource + RowsIndexes[2 * i];
                    byte* row2 = pSource + RowsIndexes[2 * i + 1];

                    byte* pDestPixel = pDest + newImage.RowsIndexes[i];
                    for (int j = 0; j < jTo; j++)
                    {
                        // Each output pixel is the truncated mean of a 2x2 block. Example: 10, 11,
                        // 12, 13 adds up to 46, which gives 11.
                        int avg = *row1 + *(row1 + 1) + *row2 + *(row2 + 1);
                        *(pDestPixel++) = (byte)(avg / 4);
                        row1 += 2;
                        row2 += 2;
                    }
                    // With an odd width, row1 and row2 now point at the last column, which has no
                    // right partner, so only its two vertical pixels are averaged.
                    if (isOddWidth)
                    {
                        *pDestPixel = (byte)((*row1 + *row2) / 2);
                    }
                }

                // With an odd height, the last source row has no row below it, so pixel pairs
                // along that row are averaged, and the single corner pixel is copied as is.
                if (isOddHeight)
                {
                    byte* row1 = pSource + RowsIndexes[2 * iTo];
                    byte* pDestPixel = pDest + newImage.RowsIndexes[iTo];
                    for (int j = 0; j < jTo; j++)
                    {
                        *(pDestPixel++) = (byte)((*row1 + *(row1 + 1)) / 2);
                        row1 += 2;
                    }
                    if (isOddWidth)
                    {
                        *pDestPixel = *row1;
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Transposes the image
        /// </summary>
        /// <returns>Transposed image</returns>
        public unsafe ImageGrey Transpose()
        {
            // Output pixel (x, y) is source pixel (y, x), so width and height swap. Each output
            // row is filled by stepping down one source column.
            int newWidth = Height;
            int newHeight = Width;
            ImageGrey newImage = new ImageGrey(newWidth, newHeight);

            fixed (byte* pSource = Data)
            fixed (byte* pDest = newImage.Data)
            {
                for (int y = 0; y < newHeight; y++)
                {
                    byte* row = pDest + newImage.RowsIndexes[y];
                    for (int x = 0; x < newWidth; x++)
                    {
                        byte* source = pSource + RowsIndexes[x] + y;
                        *(row++) = *(source);
                    }
                }
            }
            return newImage;
        }

        /// <summary>
        /// Only one interface needed for rotation
        /// </summary>
        /// <param name="dAngle"> angle of rotation clockwise in degree [0 - 360]</param>
        /// <param name="dScaleFactor">scale factor, use dScaleFactor = 1.0 to keep the image size</param>
        public ImageGrey Rotate(double dAngle, double dScaleFactor)
        {
            // Converts degrees to radians and uses the same cosine and sine route as RotateRadian.
            double dAngleRad = dAngle / 180.0 * 3.1415926535897932;
            return RotateRadian(dAngleRad, dScaleFactor);
        }


        /// <summary>
        /// Only one interface needed for rotation
        /// </summary>
        /// <param name="dAngleRad"> angle of rotation clockwise in radian [0 - 2PI]</param>
        /// <param name="dScaleFactor">scale factor, use dScaleFactor = 1.0 to keep the image size</param>        
        public ImageGrey RotateRadian(double dAngleRad, double dScaleFactor)
        {
            double dCosAlpha = Math.Cos(dAngleRad);
            double dSinAlpha = Math.Sin(dAngleRad);
            ImageGrey rotatedImage = RotateCos(dCosAlpha, dSinAlpha, dScaleFactor);
            return rotatedImage;
        }

        /// <summary>
        /// Only one interface needed for rotation
        /// </summary>
        /// <param name="dCosAlpha">cos(angle of rotation clockwise in radian [0 - 2π])</param>
        /// <param name="dSinAlpha">sin(angle of rotation clockwise in radian [0 - 2π])</param>
        /// <param name="dScaleFactor">scale factor, use dScaleFactor = 1.0 to keep the image size</param>
        public ImageGrey RotateCos(double dCosAlpha, double dSinAlpha, double dScaleFactor)
        {
            ImageGrey rotatedImage = null;
            try
            {
                // Whichever of |cos| and |sin| is larger becomes the divisor in the second shear,
                // so its reciprocal stays at most about 1.41. Example: at 90 degrees cos is about
                // 0 and sin is 1, so the first branch divides by sin and not by a value near 0.
                // That branch transposes once and the other transposes twice.
                if (Math.Abs(dCosAlpha) < Math.Abs(dSinAlpha))
                {
                    rotatedImage = this.ShearScale(-dSinAlpha, dCosAlpha);
                    rotatedImage = rotatedImage.Transpose();
                    rotatedImage = rotatedImage.ShearScale(1.0 / dSinAlpha * dScaleFactor, -dCosAlpha / dSinAlpha * dScaleFactor);
                }
                else
                {
                    // Pass 1 scales each row by cos and shifts row y by about y * sin. Pass 2 runs
                    // on the transposed image and undoes the extra stretch through the reciprocal
                    // terms. The final transpose restores the row and column order.
                    rotatedImage = ShearScale(dCosAlpha, dSinAlpha);
                    rotatedImage = rotatedImage.Transpose();
                    rotatedImage = rotatedImage.ShearScale(1.0 / dCosAlpha * dScaleFactor, -dSinAlpha / dCosAlpha * dScaleFactor);
                    rotatedImage = rotatedImage.Transpose();
                }
            }
            catch (System.Exception)
            {

            }
            // A null from any ShearScale step gives a null result. Either the following Transpose
            // throws on it and the exception is caught here, or that null is the last step.
            return rotatedImage;
        }

        // this function is no necessary any more, since shear function can calculate information by itself.
        protected System.Drawing.Rectangle RotateRectangle(System.Drawing.Rectangle inputRectangle, double cosAlpha, double sinAlpha)
        {
            // Each corner is rotated about the origin. The right and bottom corners use X + Width
            // and Y + Height, that is one past the last pixel.
            System.Drawing.Point pt1 = new System.Drawing.Point(inputRectangle.X, inputRectangle.Y);
            pt1 = RotatePoint(pt1, cosAlpha, sinAlpha);

            System.Drawing.Point pt2 = new System.Drawing.Point(inputRectangle.X + inputRectangle.Width, inputRectangle.Y);
            pt2 = RotatePoint(pt2, cosAlpha, sinAlpha);

            System.Drawing.Point pt3 = new System.Drawing.Point(inputRectangle.X + inputRectangle.Width, inputRectangle.Y + inputRectangle.Height);
            pt3 = RotatePoint(pt3, cosAlpha, sinAlpha);

            System.Drawing.Point pt4 = new System.Drawing.Point(inputRectangle.X, inputRectangle.Y + inputRectangle.Height);
            pt4 = RotatePoint(pt4, cosAlpha, sinAlpha);

            int minx = Math.Min(Math.Min(pt1.X, pt2.X), Math.Min(pt3.X, pt4.X));
            int miny = Math.Min(Math.Min(pt1.Y, pt2.Y), Math.Min(pt3.Y, pt4.Y));
            int maxx = Math.Max(Math.Max(pt1.X, pt2.X), Math.Max(pt3.X, pt4.X));
            int maxy = Math.Max(Math.Max(pt1.Y, pt2.Y), Math.Max(pt3.Y, pt4.Y));

            // The bounding box of the four rotated corners, with +1 so the size counts both end
            // pixels. Example: (0,0,10,5) with cos 0 and sin 1 gives x in -5..0 and y in 0..10,
            // which is (-5,0,6,11).
            System.Drawing.Rectangle outputRectangle = new System.Drawing.Rectangle(minx, miny, maxx - minx + 1, maxy - miny + 1);
            return outputRectangle;

        }

        // this function is no necessary any more, since shear function can calculate information by itself.
        protected System.Drawing.Point RotatePoint(System.Drawing.Point inputPoint, double cosAlpha, double sinAlpha)
        {
            // The (int) casts truncate toward zero, so negative results round up toward 0.
            int x = (int)(cosAlpha * inputPoint.X - sinAlpha * inputPoint.Y);
            int y = (int)(sinAlpha * inputPoint.X + cosAlpha * inputPoint.Y);
            System.Drawing.Point outputPoint = new System.Drawing.Point(x, y);
            return outputPoint;
        }

        /// <summary>
        /// Maps source column i of row y to an output span that starts near i * dScaleFactor + y *
        /// dShearFactor. The positions are in fixed point with 8 fractional bits. Rows keep their
        /// count, the output width is whatever span the rows cover, and uncovered pixels stay 255.
        /// Any exception gives null.
        /// </summary>
        public unsafe ImageGrey ShearScale(double dScaleFactor, double dShearFactor)
        {
            ImageGrey newImage = null;
            try
            {
                // The flag comes from the sign of dScaleFactor. When it is set, the column spans
                // are negative and each row is written right to left.
                bool shearFactorNegative = dScaleFactor < 0;

                int sourceWidth = Width;
                int sourceHeight = Height;

                // scale tables
                int[] sourceScaleTable = new int[sourceWidth + 1];
                // sourceScaleTable holds width + 1 column edges, so column i spans from entry i to
                // entry i + 1. shearScaleTable holds the shift of each row start in the same
                // units.
                int[] shearScaleTable = new int[sourceHeight];
                int start_x = 0, end_x = 0;
                fixed (int* sourceScaleTableP = sourceScaleTable, shearScaleTableP = shearScaleTable)
                {
                    ScaleTable(sourceScaleTableP, sourceWidth + 1, 0, dScaleFactor);
                    ScaleTable(shearScaleTableP, sourceHeight, 0, dShearFactor);
                    BuildScaleShearTables(sourceWidth, sourceHeight, sourceScaleTableP, shearScaleTableP, shearFactorNegative, ref start_x, ref end_x);
                }
                // Happens when there are no rows, because start_x is then still Int32.MaxValue.
                if (start_x > end_x)
                    return null;
                int destWidth = end_x - start_x + 1;
                int destHeight = sourceHeight;

                newImage = new ImageGrey(destWidth, destHeight);
                newImage.Clear();

                int[] destScaleTable = new int[sourceWidth + 1];
                int rest = 0;
                fixed (byte* pSourceArr = Data)
                fixed (byte* pDestArr = newImage.Data)
                fixed (int* destScaleTableP = destScaleTable, sourceScaleTableP = sourceScaleTable, shearScaleTableP = shearScaleTable)
                {
                    for (int i = 0; i < sourceWidth; i++)
                    {
                        // Turns edge differences into whole-pixel counts per column and carries
                        // the fraction to the next column, so rounding does not add up. Example:
                        // scale 1.5 steps 384 per column; column 0 gives 384, that is 1 pixel with
                        // 128 left over; column 1 gives 512, that is 2 pixels. This repeats as 1,
                        // 2, 1, 2. For negative values >> rounds down and & 0xff still leaves 0 to
                        // 255.
                        int fullval = (*(sourceScaleTableP + i + 1) - *(sourceScaleTableP + i)) + rest;
                        *(destScaleTableP + i) = fullval >> 8;
                        rest = (fullval) & 0xff;
                    }

                    for (long y = 0; y < sourceHeight; y++)
                    {
                        byte* pRowSourceArr = pSourceArr + RowsIndexes[y];
                        byte* pRowDestArr = pDestArr + newImage.RowsIndexes[y];
                        // The span counts are the same for every row; only the starting output
                        // column changes, by the row's shear offset taken relative to start_x.
                        int destUpLeftX = *(shearScaleTableP + y);

                        if (shearFactorNegative)
                        {
                            int j = 0;
                            j = (destUpLeftX >> 8) - start_x;
                            for (int i = 0; i < sourceWidth; i++)
                            {
                                // With a negative scale the counts are negative, so each is
                                // negated and the source pixel is repeated while j moves left.
                                int length = *(destScaleTableP + i);
                                length *= (-1);
                                for (; length != 0 && j >= 0; length--)
                                    *(pRowDestArr + j--) = *(pRowSourceArr + i);
                            }
                        }
                        else
                        {
                            long j = 0;
                            j = (destUpLeftX >> 8) - start_x;
                            for (int i = 0; i < sourceWidth; i++)
                            {
                                // The copy stops once j reaches destWidth, so a span that runs
                                // past the computed width is cut off.
                                for (long length = *(destScaleTableP + i); length != 0 && j < destWidth; length--)
                                {
                                    *(pRowDestArr + j++) = *(pRowSourceArr + i);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                newImage = null;
            }
            return newImage;
        }

        /// <summary>
        /// Fills entry i with (int)(factor * 256 * (i + offset)), two entries per step; the second
        /// of a pair is found by adding one step to the first. When tableSize is odd, the if after
        /// the loop fills the last entry.
        /// </summary>
        protected unsafe void ScaleTable(int* pTable, long tableSize, long offset, double factor)
        {
            long i;
            double factor256 = factor * 256.0;

            for (i = 0; i < tableSize - 1; i += 2)
            {
                double full = factor256 * (i + offset);
                *(pTable + i) = (int)full;
                *(pTable + i + 1) = (int)(full + factor256);
            }
            if (i == tableSize - 1)
            {
                *(pTable + i) = (int)(factor256 * (i + offset));
            }
        }
        /// <summary>
        /// Finds the lowest and highest output column that any row reaches, in whole pixels, and
        /// returns them in start_x and end_x. Example: width 4, scale 1, shear 0.5, height 3: the
        /// row shifts are 0, 0 and 1. Row ends span 0..3, 0..3 and 1..4, so start_x is 0, end_x is
        /// 4 and the output is 5 pixels wide.
        /// </summary>
        unsafe void BuildScaleShearTables(int width, int height, int* sourceScaleTable, int* shearScaleTable, bool shearFactorNegative, ref int start_x, ref int end_x)
        {
            start_x = Int32.MaxValue;
            end_x = Int32.MinValue;

            for (int i = 0; i < height; i++)
            {
                int leftmost = 0;
                int shearScaleFactor = shearScaleTable[i];
                // sourceScaleTable[0] is 0 when the table was built with offset 0, so this is the
                // row's start column. The shift >> 8 rounds toward negative infinity, so -384
                // becomes -2.
                int leftTableEnd = (sourceScaleTable[leftmost] + shearScaleFactor) >> 8;
                // The edge at width is used, so the final column's extent is included.
                int rightTableEnd = (shearScaleFactor >> 8) + (sourceScaleTable[width] >> 8) + (shearFactorNegative ? 1 : -1);

                // With a negative scale the row runs leftward from its start, so the start column
                // marks the right limit and the far end marks the left limit.
                if (shearFactorNegative)
                {
                    if (start_x > rightTableEnd)
                    {
                        start_x = rightTableEnd;
                    }
                    if (end_x < leftTableEnd)
                    {
                        end_x = leftTableEnd;
                    }
                }
                else
                {
                    if (start_x > leftTableEnd)
                    {
                        start_x = leftTableEnd;
                    }
                    if (end_x < rightTableEnd)
                    {
                        end_x = rightTableEnd;
                    }
                }
            }
        }

        /// <summary>
        /// Every pixel access goes through these offsets, so code that changes Height or ByteWidth
        /// through the protected setters has to call this again.
        /// </summary>
        protected void BuildRowsIndexes()
        {
            int offset = 0;
            RowsIndexes = new int[Height];
            for (int y = 0; y < Height; y++)
            {
                RowsIndexes[y] = offset;
                offset += ByteWidth;
            }
        }
    }
}
