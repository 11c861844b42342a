/*
 * Wraps a raster image in a drawable, PDF-aware bitmap base class and picks the concrete subclass
 * for each request: DrawImageTiny1x1, DrawImageTiny, DrawImageNormal2 or DrawImageLarge2,
 * depending on size, pixel format, interpolation and whether stripping is allowed. Files are
 * loaded either from a deflate-compressed raw layout with a .TDL2 extension or through GDI+
 * decoding. Placement is held in three draw points (m_oDrawPoints). RotateFlip permutes them, and
 * the rectangle-based Draw overloads swap them in only for the length of one call. ApplySMask
 * combines the colour of this image with the values of a second image into a new 32bpp ARGB image.
 * Most pixel-format and palette conversions throw at this level and are left to subclasses.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;

    using Mirilix.Core.Graphics;
    using DradeZa;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.ColorSpace;
    using DradeZa.PDFGraphics.PathBuilder;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphicsWin;
    using DradeZa.Util;
    using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

    using DeviceContext = SharpDX.Direct2D1.DeviceContext;

    public abstract class ADrawImage : APDFBitmap
    {
        /// <summary>
        /// Default palettes of GDI+ 1bpp and 8bpp indexed bitmaps, filled once by the static
        /// constructor as ARGB integers.
        /// </summary>
        protected static int[] BMP1BIT_PALETTE_ENTRIES;
        protected static int[] BMP8BIT_PALETTE_ENTRIES;
        /// <summary>
        /// Kind of transparency this image carries. The constructor sets None, ApplySMask sets
        /// SMask on its result, and IsImageMaskColor tests for ColorMask.
        /// </summary>
        protected MaskType m_eTransparencyFlags;

        /// <summary>
        /// Builds throwaway 1x1 indexed bitmaps only to read the palettes GDI+ gives new bitmaps of
        /// each format.
        /// </summary>
        static ADrawImage()
        {
            Bitmap temp1 = new Bitmap(1, 1, PixelFormat.Format1bppIndexed);
            BMP1BIT_PALETTE_ENTRIES = PaletteToIntArray(temp1.Palette);

            temp1 = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
            BMP8BIT_PALETTE_ENTRIES = PaletteToIntArray(temp1.Palette);
        }

        /// <summary>
        /// Converts each palette entry to its ARGB integer. Index i of the result matches entry i;
        /// the loop only runs from the end.
        /// </summary>
        public static int[] PaletteToIntArray(ColorPalette pPalette)
        {
            Color[] entries = pPalette.Entries;
            int[] returnvalue = new int[entries.Length];

            for (int i = entries.Length - 1; i >= 0; --i)
            {
                returnvalue[i] = entries[i].ToArgb();
            }

            return returnvalue;
        }

        protected enum MaskType
        {
            None,
            ColorMask,
            Simple,
            SMask
        }

        public abstract bool EqualsData(ADrawImage pDrawImage);

        protected abstract void CopyData(ADrawImage pSourceDrawImage, MaskType pMaskType, bool pFullCopy, bool pDisposeSource);

        internal abstract void ResetAliasPalette();

        public abstract void Draw(Graphics pGraphics, BBRectangle pBitmapRect);

        public abstract void Draw(Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia);

        public abstract void Draw(DeviceContext pGraphics, BBRectangle pBitmapRect);

        public abstract void Draw(DeviceContext pGraphics, BBRectangle pBitmapRect, ImageAttributes ia);

        public abstract void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, int pDimValue, bool pWidenRect = true);

        public abstract void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint);

        public abstract void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c);

        public abstract void DrawMask(APDFGraphics pPDFGraphics, float[] pElements);

        /// <summary>
        /// Returns an image loaded from disk. A .TDL2 extension, in any letter case, is read as a
        /// deflate stream; every other extension is decoded by GDI+ and passed to FromBitmap, which
        /// chooses the class from pInterpolate. The TDL2 branch always builds a DrawImageNormal2
        /// and ignores pInterpolate.
        /// </summary>
        public static ADrawImage FromFile(string pFileName, bool pInterpolate)
        {
            ADrawImage returnvalue = null;

            if (Path.GetExtension(pFileName).ToUpper() == ".TDL2")
            {
                FileStream fsIn = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                System.IO.Compression.DeflateStream dsCompress = new System.IO.Compression.DeflateStream(fsIn, System.IO.Compression.CompressionMode.Decompress);
                try
                {
                    // The header is five Int32 values in this order: height, width, bytes per row,
                    // pixel format, and palette entry count. The palette entries and then the raw
                    // pixel bytes follow.
                    BinaryReader bwYEET = new BinaryReader(dsCompress);

                    int bmpHeight = bwYEET.ReadInt32();
                    int bmpWidth = bwYEET.ReadInt32();
                    int pixelLength = bwYEET.ReadInt32();
                    PDFGraphicsTypes.PDFPixelFormat pPixelFormat = (PDFGraphicsTypes.PDFPixelFormat)bwYEET.ReadInt32();

                    if (bmpHeight < 0 || bmpWidth < 0 || pixelLength < 0)
                    {
                        throw new InvalidDataException("Invalid image dimensions in " + pFileName);
                    }

                    int palLength = bwYEET.ReadInt32();
                    if (palLength < 0)
                    {
                        throw new InvalidDataException("Invalid palette length in " + pFileName);
                    }

                    // entries are collected as they are read, so the palette never outgrows the file content
                    System.Collections.Generic.List<int> colorList = new System.Collections.Generic.List<int>();
                    for (int i = 0; i < palLength; i++)
                    {
                        colorList.Add(bwYEET.ReadInt32());
                    }
                    int[] colors = colorList.ToArray();

                    // The row count times the bytes per row is taken in long, so the check can
                    // reject products above int.MaxValue before they wrap. For example, 70000 rows
                    // of 40000 bytes give 2.8 billion and throw.
                    long totalBytesLong = (long)bmpHeight * (long)pixelLength;
                    if (totalBytesLong > int.MaxValue)
                    {
                        throw new InvalidDataException("Image data too large in " + pFileName);
                    }

                    int totalBytes = (int)totalBytesLong;
                    byte[] pixels = new byte[totalBytes];
                    int totalRead = 0;
                    // Read may return fewer bytes than asked, so it is called again until the
                    // buffer is full. It stops early when the stream returns zero, and any bytes
                    // not filled stay zero.
                    while (totalRead < totalBytes)
                    {
                        int bytesRead = dsCompress.Read(pixels, totalRead, totalBytes - totalRead);
                        if (bytesRead <= 0)
                        {
                            break;
                        }
                        totalRead += bytesRead;
                    }

                    returnvalue = new DrawImageNormal2(bmpWidth, bmpHeight, pPixelFormat, colors, pixels);
                }
                finally
                {
                    // Closing the deflate stream also closes the FileStream it wraps, because the
                    // stream was created without leaveOpen.
                    dsCompress.Close();
                }
            } else
            {
                // The FileStream stays open until FromBitmap has finished, because a GDI+ Bitmap
                // made from a stream needs that stream for its lifetime. The two false arguments
                // turn off embedded colour management and image data validation.
                using (FileStream fsIn = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (Bitmap image = Bitmap.FromStream(fsIn, false, false) as Bitmap)
                {
                    returnvalue = ADrawImage.FromBitmap(image, pInterpolate);
                }
            }
           
            return returnvalue;
        }

        /// <summary>
        /// Decodes any extension through GDI+ and also reports whether the extension is .jpg or
        /// .jpeg, compared without case. pDPI receives only the horizontal resolution of the
        /// decoded bitmap.
        /// </summary>
        public static ADrawImage FromFile(string pFileName, bool pInterpolate, out bool pIsJpeg, out float pDPI)
        {
            ADrawImage returnvalue = null;

            string extension = Path.GetExtension(pFileName);
            if (String.Compare(extension, ".jpg", true) == 0 || String.Compare(extension, ".jpeg", true) == 0)
            {
                pIsJpeg = true;
            }
            else
            {
                pIsJpeg = false;
            }

            using (FileStream fsIn = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (Bitmap image = Bitmap.FromStream(fsIn, false, false) as Bitmap)
            {
                pDPI = image.HorizontalResolution;
                returnvalue = ADrawImage.FromBitmap(image, pInterpolate);
            }

            return returnvalue;
        }

        /// <summary>
        /// With interpolation the bitmap becomes a DrawImageNormal2; without it, a DrawImageTiny.
        /// </summary>
        public static ADrawImage FromBitmap(Bitmap pBitmap, bool pInterpolate)
        {
            if (pInterpolate)
            {
                return DrawImageNormal2.FromBitmap(pBitmap);
            }
            else
            {
                return DrawImageTiny.FromBitmap(pBitmap);
            }
        }

        /// <summary>
        /// Same as the full overload with no PDFContent.
        /// </summary>
        public static ADrawImage CreateNew(Page pPage, int pWidth, int pHeight, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, bool pAllowStripping, bool pInterpolate)
        {
            return CreateNew(pPage, null, pWidth, pHeight, pPDFPixelFormat, pAllowStripping, pInterpolate);
        }

        /// <summary>
        /// Chooses the concrete class for a new blank image. When interpolation is off and either
        /// side is under 8 pixels, one of the four listed formats gets a tiny class. Other formats,
        /// and every larger image, go on to the size test. Images above the large threshold with a
        /// page may become DrawImageLarge2; everything else becomes DrawImageNormal2.
        /// </summary>
        public static ADrawImage CreateNew(Page pPage, PDFContent pPDFContent, int pWidth, int pHeight, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, bool pAllowStripping, bool pInterpolate)
        {
            // The product is taken in long, so very large width times height cannot wrap. For
            // 1bpp the count is divided by 4 so a bilevel image needs four times as many pixels
            // to count as large.
            long totalPixels = (long)pWidth * pHeight;
            //avoid overflow and RAM issues

            if (pPDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
            {
                totalPixels /= 4;
            }

            ADrawImage returnvalue;
            if (!pInterpolate)
            {
                //tiny objects don't need to be interpolated
                if ((pWidth < 8) || (pHeight < 8))
                {
                    switch (pPDFPixelFormat)
                    {
                        case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                        case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                        case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                        case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                            // A 1x1 image of these formats gets the 1x1 class, which takes no size
                            // arguments.
                            if (pWidth == 1 && pHeight == 1)
                            {
                                return new DrawImageTiny1x1(pPDFPixelFormat);
                            }
                            else
                            {
                                return new DrawImageTiny(pWidth, pHeight, pPDFPixelFormat);
                            }
                    }
                }
            }

            // Tiny images of unlisted formats and all larger requests reach this point with no
            // image chosen yet.
            returnvalue = null;
            int stripNum = 1;

            // Large means more than 4,000,000 weighted pixels. For example, a 32bpp image of
            // 3000x2000 has 6,000,000 pixels and is large, while a 1bpp image of 4000x3000 weighs
            // 3,000,000 and is not.
            if (totalPixels > 1000 * 4000)
            {
                if (pAllowStripping)
                {
                    // Strips are only counted past 12,500,000 weighted pixels, as the quotient
                    // rounded up. For example, 32bpp 10000x3000 is 30,000,000, which is 2 with a
                    // remainder of 5,000,000, so 3 strips. Without stripping, or below that limit,
                    // stripNum stays 1.
                    if (totalPixels > 1000 * 12500)
                    {
                        stripNum = (int)((totalPixels / (1000 * 12500)) + (totalPixels % (1000 * 12500) == 0 ? 0 : 1)); //avoid overflow and RAM issues
                    }
                }


                if (pPage != null)
                {
                    // Indexed formats become DrawImageLarge2 only when they are split into more
                    // than one strip; otherwise they fall through to DrawImageNormal2. Every other
                    // format becomes DrawImageLarge2 whenever the image is large and a page is
                    // given. The last argument is true exactly when stripping was not allowed.
                    switch (pPDFPixelFormat)
                    {
                        case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                        case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                            if (stripNum > 1)
                            {
                                returnvalue = new DrawImageLarge2(pPage, pWidth, pHeight, pPDFPixelFormat, stripNum, !pAllowStripping);
                            }
                            break;
                        default:
                            returnvalue = new DrawImageLarge2(pPage, pWidth, pHeight, pPDFPixelFormat, stripNum, !pAllowStripping);
                            break;
                    }

                }
            }

            // Only the large class receives the content, which may be null when called through the
            // shorter overload.
            if (returnvalue is DrawImageLarge2)
            {
                ((DrawImageLarge2)returnvalue).SetPDFContent(pPDFContent);
            }

            if (returnvalue == null)
            {
                return new DrawImageNormal2(pWidth, pHeight, pPDFPixelFormat);
            }
            else
            {
                return returnvalue;
            }
        }


        /// <summary>
        /// Placement and masking start empty: the transparency kind is None until a subclass or
        /// ApplySMask changes it.
        /// </summary>
        protected ADrawImage(int pWidth, int pHeight, PDFGraphicsTypes.PDFPixelFormat pPixelFormat)
            : base(pWidth, pHeight, pPixelFormat, 1f)
        {
            m_eTransparencyFlags = MaskType.None;
        }

        /// <summary>
        /// Releases nothing at this level.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Completes the parallelogram spanned by the three draw points: point 2 plus the vector
        /// from point 0 to point 1. For example, points (0,0), (10,0) and (0,5) give (10,5).
        /// </summary>
        public BBPointF GetFarPoint()
        {
            float tempWidth = m_oDrawPoints[1].X - m_oDrawPoints[0].X;
            float tempHeight = m_oDrawPoints[1].Y - m_oDrawPoints[0].Y;
            return new BBPointF(m_oDrawPoints[2].X + tempWidth, m_oDrawPoints[2].Y + tempHeight);
        }

        /// <summary>
        /// Rotates or flips the placement by reassigning the three draw points among the four
        /// corners; the pixel data is not touched. The clone is needed because later assignments
        /// read entries that earlier ones overwrite. For example, with points (0,0), (10,0), (0,5)
        /// and far point (10,5), Rotate90FlipNone gives (10,0), (10,5), (0,0). Unknown values do
        /// nothing, like RotateNoneFlipNone.
        /// </summary>
        public override void RotateFlip(PDFGraphicsTypes.PDFRotateFlipType pRotateFlipType)
        {
            BBPointF[] tempDrawPoints = (BBPointF[])m_oDrawPoints.Clone();
            BBPointF farPoint = GetFarPoint();
            switch (pRotateFlipType)
            {
                default:
                case PDFGraphicsTypes.PDFRotateFlipType.RotateNoneFlipNone:
                    return;
                case PDFGraphicsTypes.PDFRotateFlipType.Rotate90FlipNone:
                    m_oDrawPoints[0] = tempDrawPoints[1];
                    m_oDrawPoints[1] = farPoint;
                    m_oDrawPoints[2] = tempDrawPoints[0];
                    break;
                case PDFGraphicsTypes.PDFRotateFlipType.Rotate180FlipNone:
                    m_oDrawPoints[0] = farPoint;
                    m_oDrawPoints[1] = tempDrawPoints[2];
                    m_oDrawPoints[2] = tempDrawPoints[1];
                    break;
                case PDFGraphicsTypes.PDFRotateFlipType.Rotate270FlipNone:
                    m_oDrawPoints[0] = tempDrawPoints[2];
                    m_oDrawPoints[1] = tempDrawPoints[0];
                    m_oDrawPoints[2] = farPoint;
                    break;
                case PDFGraphicsTypes.PDFRotateFlipType.RotateNoneFlipX:
                    m_oDrawPoints[0] = tempDrawPoints[1];
                    m_oDrawPoints[1] = tempDrawPoints[0];
                    m_oDrawPoints[2] = farPoint;
                    break;
                case PDFGraphicsTypes.PDFRotateFlipType.Rotate90FlipX:
                    m_oDrawPoints[0] = tempDrawPoints[0];
                    m_oDrawPoints[1] = tempDrawPoints[2];
                    m_oDrawPoints[2] = tempDrawPoints[1];
                    break;
                case PDFGraphicsTypes.PDFRotateFlipType.Rotate180FlipX:
                    m_oDrawPoints[0] = tempDrawPoints[2];
                    m_oDrawPoints[1] = farPoint;
                    m_oDrawPoints[2] = tempDrawPoints[0];
                    break;
                case PDFGraphicsTypes.PDFRotateFlipType.Rotate270FlipX:
                    m_oDrawPoints[0] = farPoint;
                    m_oDrawPoints[1] = tempDrawPoints[1];
                    m_oDrawPoints[2] = tempDrawPoints[2];
                    break;
            }
        }

        /// <summary>
        /// Every method from here to AdjustHueLuminositySaturation throws ArgumentException at this
        /// level, so callers depend on a subclass override to convert anything.
        /// </summary>
        public override byte[] ConvertPixelFormatRow(byte[] pRowData, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, int pRowIndex)
        {
            throw new ArgumentException("ADrawImage cannot convert row to PixelFormat: " + pPDFPixelFormat.ToString());
        }

        public override bool ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            throw new ArgumentException("ADrawImage cannot lock bits on PixelFormat: " + pPDFPixelFormat.ToString());
        }

        public override bool ConvertToGrayscale()
        {
            throw new ArgumentException("ADrawImage cannot convert to grayscale!");
        }

        public override bool ConvertToColorScale(ColorInterpolation pColorInterpolation)
        {
            throw new ArgumentException("ADrawImage cannot convert to colorscale!");
        }

        public override bool ConvertToMonochrome()
        {
            throw new ArgumentException("ADrawImage cannot convert to monochrome!");
        }

        public override bool ConvertTo8BitColor()
        {
            throw new ArgumentException("ADrawImage cannot convert to 8 bit color!");
        }

        public override bool AdjustHueLuminositySaturation(float pHue, float pLuminosity, float pSaturation)
        {
            throw new ArgumentException("ADrawImage cannot adjust Brightness and Contrast!");
        }

        /// <summary>
        /// True only when the transparency kind is ColorMask; an SMask result reports false.
        /// </summary>
        public override bool IsImageMaskColor
        {
            get
            {
                return m_eTransparencyFlags == MaskType.ColorMask;
            }
        }

        /// <summary>
        /// Throws at this level; only subclasses can return a soft mask.
        /// </summary>
        public override PDFGraphicsTypes.IPDFBitmap GetSMask()
        {
            throw new ArgumentException("ADrawImage cannot return the SMask for this type!");
        }

        /// <summary>
        /// Returns a new 32bpp ARGB image sized to the larger width and the larger height of the
        /// two images. Its three colour bytes come from this image, and its alpha comes from the
        /// first byte of the matching mask pixel, both read as 24bpp rows. A smaller image is
        /// sampled by truncating the scaled coordinate, with no blending between pixels. The mask
        /// must be an ADrawImage, because it is cast before DrawImageRow reads it.
        /// </summary>
        public override PDFGraphicsTypes.IPDFBitmap ApplySMask(Page pPage, PDFGraphicsTypes.IPDFBitmap sMaskImage)
        {
            int bmpHeight = this.Height;
            int bmpWidth = this.Width;
            int pHeight = sMaskImage.Height;
            int pWidth = sMaskImage.Width;

            int outputHeight = bmpHeight > pHeight ? bmpHeight : pHeight;
            int outputWidth = bmpWidth > pWidth ? bmpWidth : pWidth;

            // Created without stripping or interpolation, so a target with a side under 8 pixels
            // becomes one of the tiny classes.
            ADrawImage returnvalue = CreateNew(pPage, null, outputWidth, outputHeight, PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB, false, false);
            DrawImageRow thisRows = new DrawImageRow(this, PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB);
            byte[] thisByteRow = null;
            DrawImageRow sMaskRows = new DrawImageRow(sMaskImage as ADrawImage, PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB);
            byte[] sMaskByteRow = null;

            // Each ratio is source size over output size, so it is 1 exactly when that source
            // already has the output size, and below 1 when it must be stretched.
            float h1h2 = (float)bmpHeight / (float)outputHeight;
            float w1w2 = (float)bmpWidth / (float)outputWidth;
            float h3h4 = (float)pHeight / (float)outputHeight;
            float w3w4 = (float)pWidth / (float)outputWidth;

            int n;
            // This lock, unlock and lock sequence prepares the destination; the buffer from the
            // last call is written directly at Stride times the row index.
            returnvalue.BuildNextStripeLockBits(out n);
            returnvalue.UnlockBitsByteArr();
            byte[] destBitmapPixels = returnvalue.LockBitsByteArr();

            // Four branches do the same per-pixel work. They differ only in which source, if any,
            // needs its row and column indices scaled.
            if (bmpHeight == pHeight && bmpWidth == pWidth)
            {
                for (int i = 0; i < outputHeight; i++)
                {
                    int strideCursor = returnvalue.Stride * i;
                    thisByteRow = thisRows.GetRow(i);
                    sMaskByteRow = sMaskRows.GetRow(i);

                    for (int j = 0; j < outputWidth; j++)
                    {
                        // Both sources use 3 bytes per pixel, so the mask cursor starts at the
                        // same offset; only its first byte is used as alpha.
                        int tempCursor = j * 3;
                        int tempCursor2 = tempCursor;
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = sMaskByteRow[tempCursor2];
                    }
                }
            } else if (h1h2 == 1.0f && w1w2 == 1.0f)
            {
                for (int i = 0; i < outputHeight; i++)
                {
                    int strideCursor = returnvalue.Stride * i;
                    thisByteRow = thisRows.GetRow(i);
                    sMaskByteRow = sMaskRows.GetRow((int)(i * h3h4));

                    for (int j = 0; j < outputWidth; j++)
                    {
                        int tempCursor = j * 3;
                        int tempCursor2 = (int)(j * w3w4) * 3;
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = sMaskByteRow[tempCursor2];
                    }
                }
            } else if (h3h4 == 1.0f && w3w4 == 1.0f)
            {
                for (int i = 0; i < outputHeight; i++)
                {
                    int strideCursor = returnvalue.Stride * i;
                    thisByteRow = thisRows.GetRow((int)(i * h1h2));
                    sMaskByteRow = sMaskRows.GetRow(i);

                    for (int j = 0; j < outputWidth; j++)
                    {
                        int tempCursor = (int)(j * w1w2) * 3;
                        int tempCursor2 = j * 3;
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = sMaskByteRow[tempCursor2];
                    }
                }
            } else
            {
                for (int i = 0; i < outputHeight; i++)
                {
                    int strideCursor = returnvalue.Stride * i;
                    thisByteRow = thisRows.GetRow((int)(i * h1h2));
                    sMaskByteRow = sMaskRows.GetRow((int)(i * h3h4));

                    for (int j = 0; j < outputWidth; j++)
                    {
                        int tempCursor = (int)(j * w1w2) * 3;
                        int tempCursor2 = (int)(j * w3w4) * 3;
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = thisByteRow[tempCursor++];
                        destBitmapPixels[strideCursor++] = sMaskByteRow[tempCursor2];
                    }
                }
            }



            // The result is placed exactly like this image and is flagged as carrying a soft mask.
            returnvalue.m_oDrawPoints = (BBPointF[])this.m_oDrawPoints.Clone();
            returnvalue.m_eTransparencyFlags = MaskType.SMask;
            return returnvalue;
        }



        /// <summary>
        /// Always reports that no grayscale form was found at this level.
        /// </summary>
        public override bool TryParseGrayScale()
        {
            return false;
        }

        /// <summary>
        /// True only for a palette of exactly two entries with black first and white second. White
        /// then black, or no palette, gives false.
        /// </summary>
        public override bool IsBlackAndWhite()
        {
            int[] palEntries = PaletteEntries;
            if (palEntries == null)
            {
                return false;
            }

            if ((palEntries.Length == 2) && (palEntries[0] == Color.Black.ToArgb()) && (palEntries[1] == Color.White.ToArgb()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The palette builders below all throw at this level.
        /// </summary>
        public override void BuildGreyScalePalette()
        {
            throw new ArgumentException("ADrawImage cannot BuildGrayScalePalette!");
        }

        public override void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            throw new ArgumentException("ADrawImage cannot Build1BitScalePalette!");
        }

        public override void Build8BitScalePalette()
        {
            throw new ArgumentException("ADrawImage cannot Build8BitScalePalette!");
        }

        public override void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            throw new ArgumentException("ADrawImage cannot Build8BitScalePalette!");
        }

        /// <summary>
        /// Draws into a target rectangle by temporarily replacing the draw points and calling the
        /// two-argument Draw. The finally block restores the earlier points even if drawing throws,
        /// so the image keeps its own placement afterwards. The first point sits on the Y plus
        /// Height edge, so the target rectangle's Y axis runs opposite to the order GDI+ expects.
        /// </summary>
        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect)
        {
            // GDI+ wants the top left corner, top right corner, and bottom left corner
            BBPointF[] tempPoints = DrawPoints;
            try
            {
                ResetPoints(new BBPointF[3]{ new BBPointF(pDrawToRect.X, 
                                                         pDrawToRect.Y + pDrawToRect.Height), 
                                                         new BBPointF(pDrawToRect.X + pDrawToRect.Width, 
                                                         pDrawToRect.Y + pDrawToRect.Height), 
                                                         new BBPointF(pDrawToRect.X, 
                                                         pDrawToRect.Y) });


                Draw(pGraphics, pBitmapRect);
            }
            finally
            {
                ResetPoints(tempPoints);
            }
        }

        /// <summary>
        /// Direct2D version of the rectangle overload above, with the same temporary point swap and
        /// restore.
        /// </summary>
        public void Draw(DeviceContext pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect)
        {
            BBPointF[] tempPoints = DrawPoints;
            try
            {
                ResetPoints(new BBPointF[3]{ new BBPointF(pDrawToRect.X,
                                                         pDrawToRect.Y + pDrawToRect.Height),
                                                         new BBPointF(pDrawToRect.X + pDrawToRect.Width,
                                                         pDrawToRect.Y + pDrawToRect.Height),
                                                         new BBPointF(pDrawToRect.X,
                                                         pDrawToRect.Y) });


                Draw(pGraphics, pBitmapRect);
            }
            finally
            {
                ResetPoints(tempPoints);
            }
        }

        /// <summary>
        /// Builds a matrix, read as PDF-style a b c d e f elements, that maps the unit square onto
        /// the rectangle with Y flipped. It then combines this matrix with the current transform of
        /// the graphics object and draws with the result. For example, X=10, Y=20, W=100, H=50
        /// gives elements 100, 0, 0, -50, 10, 70, so the unit point (0,0) lands at (10,70) and
        /// (1,1) at (110,20).
        /// </summary>
        public void DrawTo(APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, int pDimValue, bool pWidenRect = true)
        {
            float[] tempElements = new float[6] { pDrawToRect.Width, 0.0f, 0.0f, -pDrawToRect.Height, pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height };
            float[] destElements = GraphicUtil.MatrixMultiply(pPDFGraphics.TransformElements, tempElements);
            DrawTo(pPDFGraphics, destElements, pDimValue, pWidenRect);
        }

        /// <summary>
        /// Fills with no extra transform.
        /// </summary>
        public override void FillPath(BBColor pColor, PDFPath pPath)
        {
            FillPath(pColor, pPath, BBMatrix.Identity);
        }


        /// <summary>
        /// Fills a path by turning it into a GDI region and asking for its scan rectangles under
        /// the given matrix. Each rectangle is rounded to integers and filled through
        /// FillRectangle, so partly covered pixels are settled by rounding rather than
        /// antialiasing.
        /// </summary>
        public override void FillPath(BBColor pColor, PDFPath pPath, BBMatrix pMatrix)
        {
            PDFGraphicsPathGDI gpath = new PDFGraphicsPathGDI(pPath);
            using (gpath.GraphicsPath)
            using (Region region = new Region(gpath.GraphicsPath))
            {
                RectangleF[] scans = region.GetRegionScans(pMatrix.ToGDI());
                BBRectangleF[] scans2 = scans.ToBB();
                foreach (BBRectangleF rect in scans2)
                {
                    FillRectangle(pColor, BBRectangle.Round(rect));
                }
            }
        }



        /// <summary>
        /// Callers are always told that the image mask needs a transparency check.
        /// </summary>
        public override bool CheckImageMaskForTransparency()
        {
            //SET TO ALWAYS CHECK
            return true;
        }

        /// <summary>
        /// Resolution is not stored at this level: this call has no effect, and both resolution
        /// properties report 96.
        /// </summary>
        public override void SetResolution(float pHorizonalDPI, float pVerticalDPI)
        {
        }

        public override float HorizontalResolution
        {
            get { return 96.0f; }
        }

        public override float VerticalResolution
        {
            get { return 96.0f; }
        }

        /// <summary>
        /// Creates or overwrites the file and writes it through the stream overload. Any exception
        /// is passed to PDFUtil.Report.Err and not rethrown, so callers get no failure signal, and
        /// the stream is closed in every case.
        /// </summary>
        public override void Save(string pFileName, PDFGraphicsTypes.PDFImageFormat pImageFormat)
        {
            FileStream fsFileStream = null;
            try
            {
                fsFileStream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                Save(fsFileStream, pImageFormat);
            }
            catch (Exception myException)
            {
                PDFUtil.Report.Err(myException);
            }
            finally
            {
                if (fsFileStream != null)
                {
                    fsFileStream.Close();
                }
            }
        }

        /// <summary>
        /// Maps the three GDI+ formats with direct equivalents; any other format, such as 32bpp
        /// RGB, becomes 32bpp ARGB.
        /// </summary>
        protected static PDFGraphicsTypes.PDFPixelFormat ConvertFormat(PixelFormat pPixelFormat)
        {
            switch (pPixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed;
                case PixelFormat.Format8bppIndexed:
                    return PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed;
                case PixelFormat.Format24bppRgb:
                    return PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB;
            }
            return PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB;
        }

        /// <summary>
        /// Reverse mapping, with the same fallback to 32bpp ARGB for any other value.
        /// </summary>
        protected static PixelFormat ConvertFormat(PDFGraphicsTypes.PDFPixelFormat pPixelFormat)
        {
            switch (pPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    return PixelFormat.Format1bppIndexed;
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    return PixelFormat.Format8bppIndexed;
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                    return PixelFormat.Format24bppRgb;
            }
            return PixelFormat.Format32bppArgb;
        }
    }
}
