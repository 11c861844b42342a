/*
 * Tracks one image resource while a file-size reduction is planned and run. Each placement of the
 * image is reported to UpdateRCD. The first call parses the image and caches its data sizes, the
 * share of pixels inside the crop box, its bits per pixel and a depth suggested by a pixel scan;
 * every call lowers the lowest effective DPI. GetReducedSizeAssumption combines this cached state
 * with the options to estimate the reduced size without touching the image. ReduceImage then
 * decodes, downsamples, converts and re-encodes the stream, and RemoveICCProfile and
 * DisableImageProcessing rewrite the color space or small images; all of these read what the first
 * UpdateRCD call stored, so placements are reported first.
 */
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Threading.Tasks;
    using DradeZa;
    using DradeZa.Util;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.ColorSpace;
    using DradeZa.PDFGraphics.Cleanse;
    using DradeZa.PDFGraphics.DrawImage;

    /// <summary>
    /// One image resource plus the figures gathered from its placements; the base ResourceItem
    /// supplies m_oResObj, m_oDocument, the cached m_iSize and UpdateUsage.
    /// </summary>
    internal class ResourceItemImage : ResourceItem
    {
        /// <summary>
        /// Fixed byte count added to the small-image estimate, with 20 more for images that are
        /// small but not tiny; it is static and writable, so a change applies to every instance.
        /// </summary>
        private static int MAX_FLATE_SIZE = 120;

        /// <summary>
        /// Encoding category of the stream, set on the first UpdateRCD call and None before it; the
        /// estimate maps it to a target format when the options leave the format unchanged.
        /// </summary>
        private ImageTypeEnum mImageType;

        /// <summary>
        /// Current depth derived from bits per pixel and the color space; it stays NoChange unless
        /// a color space with a positive bit count is found, and it is the key for every per-depth
        /// option lookup.
        /// </summary>
        private ReduceColorDepthEnum mReducedColorDepth;

        /// <summary>
        /// Depth suggested by the pixel scan in the static GetRDC; it differs from the current
        /// depth exactly when CanAutoReduceBitDepth is true.
        /// </summary>
        private ReduceColorDepthEnum mRecommendedColorDepth;

        /// <summary>
        /// Each placement matrix reported to UpdateRCD is appended here; the list is created on the
        /// first call.
        /// </summary>
        private List<Matrix> mListOfMatrices;

        /// <summary>
        /// Lowest effective resolution, in pixels per inch, over all placements; -1 means no
        /// placement has been reported yet.
        /// </summary>
        private float mDpi;

        /// <summary>
        /// Share of the image's pixels that lie inside the page crop box, 1 when no cropping
        /// applies; the estimate scales data by it when CropToCropBox is set.
        /// </summary>
        private float fPixelRatio;

        /// <summary>
        /// Length of the stream dictionary written as PDF text, taken on the first UpdateRCD call;
        /// the estimate adds it back after scaling the data part.
        /// </summary>
        private long fDataDict;

        /// <summary>
        /// Length of the raw (still encoded) stream data, taken on the first UpdateRCD call.
        /// </summary>
        private long fDataImage;

        /// <summary>
        /// Set once the first placement has parsed the image, so the costly inspection in UpdateRCD
        /// runs only once per resource.
        /// </summary>
        private bool fImageChecked;

        /// <summary>
        /// DocObject produced by the first parse; ReduceImage and DisableImageProcessing parse
        /// again with this value, which is null until UpdateRCD has run.
        /// </summary>
        private DocObject fImageDocObject;

        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }

        /// <summary>
        /// True when the pixel scan suggests a depth different from the one read from the stream.
        /// </summary>
        public bool CanAutoReduceBitDepth => this.mRecommendedColorDepth != this.mReducedColorDepth;

        /// <summary>
        /// True when the first placement found part of the image outside the crop box.
        /// </summary>
        public bool Croppable => this.fPixelRatio != 1f;

        public PDFObject ResObj => this.m_oResObj;

        /// <summary>
        /// Bits per pixel (bits per component times component count), kept at 8 when no positive
        /// bit count is found; it sizes the uncompressed data and picks depth-specific factors.
        /// </summary>
        private int nBitsPerPixelComponent = 8;

        /// <summary>
        /// Reads the pixel size at construction, so Width and Height must resolve to PDFNumber
        /// values; if either resolves to anything else, the as-cast yields null and reading
        /// ValueInt throws.
        /// </summary>
        internal ResourceItemImage(Document pDocument, PDFObject pResObj, ResourceItemType pResType) : base(pDocument, pResObj, pResType)
        {
            this.mImageType = ImageTypeEnum.None;
            this.mReducedColorDepth = ReduceColorDepthEnum.NoChange;
            this.mListOfMatrices = null;
            this.fImageChecked = false;
            this.fImageDocObject = null;
            this.mDpi = -1f;
            this.fPixelRatio = 1f;
            this.fDataDict = 0L;
            this.fDataImage = 0L;
            PDFDictionary pDFDictionary = pResObj as PDFDictionary;
            this.PixelWidth = (pDocument.ResolveReference(pDFDictionary["Width"]) as PDFNumber).ValueInt;
            this.PixelHeight = (pDocument.ResolveReference(pDFDictionary["Height"]) as PDFNumber).ValueInt;
        }

        internal ImageTypeEnum GetImageType()
        {
            return this.mImageType;
        }

        internal ReduceColorDepthEnum GetColorDepth()
        {
            return this.mReducedColorDepth;
        }

        /// <summary>
        /// Records one placement of the image under pMatrix. The first call also inspects the
        /// image; every call folds the placement's resolution into mDpi and registers usage with
        /// the base class.
        /// </summary>
        internal void UpdateRCD(DocObject pDocObject, string pContentStream, Matrix pMatrix)
        {
            if (this.mListOfMatrices == null)
            {
                this.mListOfMatrices = new List<Matrix>();
            }
            this.mListOfMatrices.Add(pMatrix);
            // Corners of the unit square; images are painted into the unit square, so their
            // transformed edges give the drawn width and height in user space units.
            PointF[] array = new PointF[]
            {
                new PointF(0f, 0f),
                new PointF(1f, 0f),
                new PointF(0f, 1f)
            };
            pMatrix.TransformPoints(array);
            // Example: a matrix scaling by 144 horizontally moves (1,0) to (144,0), so the drawn
            // width is 144 units, which is two inches at 72 units per inch.
            float pDistanceX = GraphicUtil.LineLength(array[0], array[1]);
            float pDistanceX2 = GraphicUtil.LineLength(array[0], array[2]);
            if (!this.fImageChecked)
            {
                this.fImageChecked = true;
                // Parsed only here; the sizes, type and DocObject taken from it are reused by
                // every later method.
                PDFImage pDFImage = new PDFImage(null, pDocObject, this.m_oResObj as PDFStream);
                pDFImage.Parse();
                this.fImageDocObject = pDFImage.DocObject;
                this.fDataDict = (long)pDFImage.PDFStream.ToPDFStringDictOnly().Length;
                this.fDataImage = (long)pDFImage.PDFStream.GetRawData().Length;
                this.mImageType = pDFImage.PDFStream.GetImageType(this.m_oDocument);
                // Crop share is computed only for placements that GetOrthogonalEnum reports as
                // orthogonal; others keep a ratio of 1.
                if (PDFRectangle.GetOrthogonalEnum(array) != OrthogonalEnum.None)
                {
                    Page page = pDocObject.GetPage();
                    RectangleF boundingRectFOrthogonal = PDFRectangle.GetBoundingRectFOrthogonal(array);
                    RectangleF rectangleF = RectangleF.Intersect(boundingRectFOrthogonal, page.CropBox);
                    // Pixels kept scale with the visible share of each side. Example: a 400×200
                    // image drawn in a 200×100 box with only 100×100 inside the crop box keeps
                    // 200×200 pixels, giving a ratio of 40000/80000 = 0.5.
                    int num = (int)(pDFImage.Width * (rectangleF.Width / boundingRectFOrthogonal.Width));
                    int num2 = (int)(pDFImage.Height * (rectangleF.Height / boundingRectFOrthogonal.Height));
                    this.fPixelRatio = (float)(num * num2) / (float)(pDFImage.Width * pDFImage.Height);
                    // An infinite region XOR the crop box is everything outside the crop box; if
                    // the drawn box touches none of it, the image lies wholly inside and the ratio
                    // returns to 1.
                    Region region = new Region();
                    region.MakeInfinite();
                    region.Xor(page.CropBox);
                    if (!region.IsVisible(boundingRectFOrthogonal))
                    {
                        this.fPixelRatio = 1f;
                    }
                    region.Dispose();
                }
                AColorSpace colorSpace = PDFImage.GetColorSpace(pDocObject.Document, pDFImage.PDFStream);
                if (colorSpace != null)
                {
                    int num3 = colorSpace.BitsPerComponent;
                    // When the color space reports 0 bits, the stream's BitsPerComponent entry is
                    // used; if TryParse fails, the value stays 0 and the depth is not set.
                    if (num3 == 0)
                    {
                        PDFObject pDFObject = pDFImage.PDFStream["BitsPerComponent"];
                        if (pDFObject is PDFNumber)
                        {
                            num3 = (pDFObject as PDFNumber).ValueInt;
                        }
                        else
                        {
                            int.TryParse(pDFObject.ToString(), out num3);
                        }
                    }
                    if (num3 > 0)
                    {
                        // Example: 8 bits per component in a three-component space gives 24, which
                        // falls to FullColor; one component of 8 bits is Grayscale for DeviceGray
                        // and Color8Bit otherwise.
                        this.nBitsPerPixelComponent = num3 * colorSpace.ComponentCount;
                        if (this.nBitsPerPixelComponent == 1)
                        {
                            this.mReducedColorDepth = ReduceColorDepthEnum.Monochrome;
                        }
                        else if (this.nBitsPerPixelComponent == 8)
                        {
                            this.mReducedColorDepth = ((!(colorSpace is DeviceGray)) ? ReduceColorDepthEnum.Color8Bit : ReduceColorDepthEnum.Grayscale);
                        }
                        else
                        {
                            this.mReducedColorDepth = ReduceColorDepthEnum.FullColor;
                        }
                    }
                }
                // The pixel scan runs once, after the current depth is known, because the scan
                // uses that depth to decide when to stop early.
                this.mRecommendedColorDepth = ResourceItemImage.GetRDC(this.mReducedColorDepth, pDFImage);
            }
            // Effective DPI is pixels per drawn inch. Example: 600 pixels over 144 units is
            // 600/144×72 = 300 DPI; the smaller of the two axes is used, and the smallest over all
            // placements is kept.
            float pDistance = (float)this.PixelWidth / pDistanceX * 72f;
            float pDistance2 = (float)this.PixelHeight / pDistanceX2 * 72f;
            base.UpdateUsage(pDocObject, pContentStream);
            // The first placement sets mDpi outright, replacing the -1 marker; later placements
            // can only lower it.
            if (this.mDpi < 0f)
            {
                this.mDpi = Math.Min(pDistance, pDistance2);
                return;
            }
            this.mDpi = Math.Min(this.mDpi, Math.Min(pDistance, pDistance2));
        }

        /// <summary>
        /// Rounded lowest effective DPI; this is -1 if no placement has been reported.
        /// </summary>
        internal int GetDPI()
        {
            return (int)Math.Round((double)this.mDpi);
        }

        /// <summary>
        /// Encoded size of the stream, computed lazily and cached in m_iSize, which holds -1 until
        /// then; non-stream resources count as 0.
        /// </summary>
        internal override int Size
        {
            get
            {
                if (!(this.m_oResObj is PDFStream))
                {
                    return 0;
                }
                if (this.m_iSize == -1)
                {
                    this.m_iSize = (int)(this.m_oResObj as PDFStream).GetSize();
                }
                return this.m_iSize;
            }
        }

        /// <summary>
        /// Estimates the byte size after reduction using only cached figures and fixed factors. The
        /// work is uncompressed bytes times a product of factors for crop, depth, downsampling and
        /// format, plus the dictionary length, and the result is capped at the current Size.
        /// </summary>
        internal long GetReducedSizeAssumption(ReduceFileSizeOptions pOptions)
        {
            int num = this.PixelWidth * this.PixelHeight;
            bool flag = num < PDFImage.SMALL_PIXEL_COUNT;
            bool flag2 = num < PDFImage.TINY_PIXEL_COUNT;
            float num2 = 1f;
            // Uncompressed size in bytes. Example: 1000×1000 pixels at 24 bits per pixel gives
            // 3,000,000.
            long num3 = (long)(this.nBitsPerPixelComponent / 8f * (float)num);
            ReduceColorDepthEnum reducedColorDepth = pOptions.GetReducedColorDepth(this.mReducedColorDepth);
            ReduceImageFormat newImageFormat = pOptions.GetNewImageFormat(this.mReducedColorDepth);
            // The auto depth adjustment is applied before the early returns, but only its effect
            // on the later branches matters.
            if (pOptions.AutoReduceBitDepth && this.CanAutoReduceBitDepth)
            {
                this.GetNewColorDepth(pOptions, ref newImageFormat, ref reducedColorDepth);
            }
            // Without a first placement there are no cached figures, so the current size is the
            // only estimate.
            if (!this.fImageChecked)
            {
                return (long)this.Size;
            }
            // No conversion requested and the image is not small: the data keeps its encoding, so
            // only crop can shrink it, adding 18 bytes to the dictionary length and scaling the
            // raw data by the pixel ratio.
            if (!pOptions.GetConvertFlag(this.mReducedColorDepth) && !flag)
            {
                if (pOptions.CropToCropBox)
                {
                    return (long)((float)(this.fDataDict + 18L) + (float)this.fDataImage * this.fPixelRatio);
                }
                return (long)this.Size;
            }
            else
            {
                // The crop share starts the factor product on the conversion path.
                if (pOptions.CropToCropBox && this.fPixelRatio != 1f)
                {
                    num2 = this.fPixelRatio;
                }
                ReduceColorDepthEnum reduceColorDepthEnum = reducedColorDepth;
                // Depth factors apply only when the source has more bits per pixel than the
                // target; for an 8-bit source going to Grayscale, 260 bytes are taken from the
                // uncompressed size instead of scaling it.
                switch (reduceColorDepthEnum)
                {
                    case ReduceColorDepthEnum.Color8Bit:
                        if (this.nBitsPerPixelComponent == 24 || this.nBitsPerPixelComponent == 32)
                        {
                            if (!flag)
                            {
                                num2 *= 0.3f;
                            }
                        }
                        break;
                    case ReduceColorDepthEnum.Grayscale:
                        switch (this.nBitsPerPixelComponent)
                        {
                            case 8:
                                num3 -= 260L;
                                break;
                            case 24:
                            case 32:
                                num2 *= 0.3f;
                                break;
                        }
                        break;
                    case ReduceColorDepthEnum.Monochrome:
                        switch (this.nBitsPerPixelComponent)
                        {
                            case 4:
                                num2 *= 0.25f;
                                break;
                            case 8:
                                num2 *= 0.15f;
                                break;
                            default:
                                switch (this.nBitsPerPixelComponent)
                                {
                                    case 24:
                                    case 32:
                                        num2 *= 0.1f;
                                        break;
                                }
                                break;
                        }
                        break;
                }
                // Small images skip the DPI and format factors: the result is uncompressed bytes
                // times the factors so far plus MAX_FLATE_SIZE; those not tiny get a further 0.6
                // factor and 20 more bytes.
                if (flag)
                {
                    int num4 = ResourceItemImage.MAX_FLATE_SIZE;
                    if (!flag2)
                    {
                        num2 *= 0.6f;
                        num4 += 20;
                    }
                    return (long)(num3 * num2 + (float)num4);
                }
                // Downsampling shrinks both axes by max/actual, so the pixel count scales by its
                // square. Example: 300 DPI with a 150 DPI limit gives (0.5)² = 0.25.
                int num5 = pOptions.GetMaxDPI(this.mReducedColorDepth);
                if ((float)num5 < this.mDpi)
                {
                    num2 *= (float)num5 / this.mDpi * ((float)num5 / this.mDpi);
                }
                // A resample or depth change forces a re-encode even when no format is chosen, so
                // the format is then derived from the current encoding.
                if (newImageFormat == ReduceImageFormat.NoChange && ((float)num5 < this.mDpi || reducedColorDepth != ReduceColorDepthEnum.NoChange))
                {
                    newImageFormat = this.GetNewFormatFromImageType(this.GetImageType());
                }
                // Format factors, with lower JPEG and JPEG2000 quality giving smaller factors;
                // Color8Bit results are multiplied by 3 for JPEG and 6 for JPEG2000.
                switch (newImageFormat)
                {
                    case ReduceImageFormat.MonochromeTiff:
                        num2 *= 0.15f;
                        break;
                    case ReduceImageFormat.PNG:
                        num2 *= 0.4f;
                        break;
                    case ReduceImageFormat.JPEG:
                        {
                            ImageQualityLevel quality = pOptions.GetQuality(this.mReducedColorDepth);
                            if (quality != ImageQualityLevel.High)
                            {
                                if (quality != ImageQualityLevel.Medium)
                                {
                                    if (quality == ImageQualityLevel.Low)
                                    {
                                        num2 *= 0.04f;
                                    }
                                }
                                else
                                {
                                    num2 *= 0.07f;
                                }
                            }
                            else
                            {
                                num2 *= 0.105f;
                            }
                            if (reducedColorDepth == ReduceColorDepthEnum.Color8Bit || (reducedColorDepth == ReduceColorDepthEnum.NoChange && this.mReducedColorDepth == ReduceColorDepthEnum.Color8Bit))
                            {
                                num2 *= 3f;
                            }
                            break;
                        }
                    case ReduceImageFormat.JPEG2000:
                        {
                            ImageQualityLevel quality2 = pOptions.GetQuality(this.mReducedColorDepth);
                            if (quality2 != ImageQualityLevel.High)
                            {
                                if (quality2 != ImageQualityLevel.Medium)
                                {
                                    if (quality2 == ImageQualityLevel.Low)
                                    {
                                        num2 *= 0.034f;
                                    }
                                }
                                else
                                {
                                    num2 *= 0.065f;
                                }
                            }
                            else
                            {
                                num2 *= 0.1f;
                            }
                            if (reducedColorDepth == ReduceColorDepthEnum.Color8Bit || (reducedColorDepth == ReduceColorDepthEnum.NoChange && this.mReducedColorDepth == ReduceColorDepthEnum.Color8Bit))
                            {
                                num2 *= 6f;
                            }
                            break;
                        }
                    case ReduceImageFormat.JBIG2:
                        num2 *= 0.04f;
                        break;
                    case ReduceImageFormat.NoChange:
                        // NoChange keeps the current encoded size as the base instead of the
                        // uncompressed bytes.
                        num3 = (long)this.Size;
                        break;
                }
                // Example: 3,000,000 × 0.25 × 0.07 (JPEG medium) = 52,500 bytes plus the
                // dictionary length.
                long val = (long)(num3 * num2 + (float)this.fDataDict);
                // The estimate never exceeds the current size.
                if ((long)this.Size < val)
                {
                    return (long)this.Size;
                }
                return val;
            }
        }

        /// <summary>
        /// Maps an encoding category to the target format that keeps the same kind of encoding;
        /// unknown categories give NoChange.
        /// </summary>
        private ReduceImageFormat GetNewFormatFromImageType(ImageTypeEnum pImageType)
        {
            ImageTypeEnum imageTypeEnum = pImageType;
            switch (imageTypeEnum)
            {
                case ImageTypeEnum.Bitmap:
                case ImageTypeEnum.Bitmap_TIFF:
                case ImageTypeEnum.Bitmap_PNG:
                case ImageTypeEnum.Bitmap_ZIP:
                    return ReduceImageFormat.PNG;
                case ImageTypeEnum.BitmapMono:
                    return ReduceImageFormat.MonochromeTiff;
                case ImageTypeEnum.JBIG2:
                    return ReduceImageFormat.JBIG2;
                case ImageTypeEnum.JPEG:
                    return ReduceImageFormat.JPEG;
                case ImageTypeEnum.JPEG2000:
                    return ReduceImageFormat.JPEG2000;
            }
            return ReduceImageFormat.NoChange;
        }

        /// <summary>
        /// Picks the more reduced of the requested depth and the recommended one, ordering
        /// Monochrome, Grayscale, Color8Bit, FullColor. Example: recommended Grayscale with
        /// requested Color8Bit gives Grayscale, and recommended FullColor with requested NoChange
        /// gives FullColor; when the recommendation is none of these four, the request passes
        /// through.
        /// </summary>
        private ReduceColorDepthEnum GetRDC(ReduceColorDepthEnum pColorDepth)
        {
            switch (this.mRecommendedColorDepth)
            {
                case ReduceColorDepthEnum.Color8Bit:
                    if (pColorDepth != ReduceColorDepthEnum.Monochrome && pColorDepth != ReduceColorDepthEnum.Grayscale)
                    {
                        return this.mRecommendedColorDepth;
                    }
                    return pColorDepth;
                case ReduceColorDepthEnum.Grayscale:
                    if (pColorDepth != ReduceColorDepthEnum.Monochrome)
                    {
                        return this.mRecommendedColorDepth;
                    }
                    return pColorDepth;
                case ReduceColorDepthEnum.Monochrome:
                    return this.mRecommendedColorDepth;
                case ReduceColorDepthEnum.FullColor:
                    if (pColorDepth == ReduceColorDepthEnum.Monochrome || pColorDepth == ReduceColorDepthEnum.Grayscale || pColorDepth == ReduceColorDepthEnum.Color8Bit)
                    {
                        return pColorDepth;
                    }
                    return this.mRecommendedColorDepth;
                default:
                    return pColorDepth;
            }
        }

        /// <summary>
        /// Applies the recommended depth. When it changes the depth, the format is looked up again
        /// for the new depth; the options' mapping for that depth then replaces it unless the
        /// mapping is NoChange.
        /// </summary>
        private void GetNewColorDepth(ReduceFileSizeOptions pOptions, ref ReduceImageFormat pFormat, ref ReduceColorDepthEnum pReducedColorDepth)
        {
            ReduceColorDepthEnum rDC = this.GetRDC(pReducedColorDepth);
            if (rDC != pReducedColorDepth)
            {
                pReducedColorDepth = rDC;
                pFormat = pOptions.GetNewImageFormat(pReducedColorDepth);
            }
            ReduceColorDepthEnum reducedColorDepth = pOptions.GetReducedColorDepth(pReducedColorDepth);
            if (reducedColorDepth != ReduceColorDepthEnum.NoChange)
            {
                pReducedColorDepth = reducedColorDepth;
            }
        }

        /// <summary>
        /// Runs ReduceImage on a task; cancellation is checked only once, before the work starts,
        /// and a cancelled run yields false.
        /// </summary>
        internal Task<bool> ReduceImageAsync(ReduceFileSizeData pReduceFSData, CancellationToken pToken)
        {
            return Task.Factory.StartNew(() => !pToken.IsCancellationRequested && this.ReduceImage(pReduceFSData));
        }

        /// <summary>
        /// Rebuilds the image stream: decodes it, downsamples to the DPI limit, converts the color
        /// depth, picks the encoding and quality, and hands the result to SetImageIfSmaller. It
        /// returns that call's result, true when nothing needs doing, and false on any exception.
        /// </summary>
        internal unsafe bool ReduceImage(ReduceFileSizeData pReduceFSData)
        {
            PDFImage pDFImage = new PDFImage(null, this.fImageDocObject, this.m_oResObj as PDFStream);
            pDFImage.Parse();
            ReduceFileSizeOptions reduceFSOpt = pReduceFSData.ReduceFSOpt;
            ReduceImageFormat newImageFormat = reduceFSOpt.GetNewImageFormat(this.mReducedColorDepth);
            ReduceColorDepthEnum reducedColorDepth = reduceFSOpt.GetReducedColorDepth(this.mReducedColorDepth);
            int maxDPI = reduceFSOpt.GetMaxDPI(this.mReducedColorDepth);
            if (reduceFSOpt.AutoReduceBitDepth && this.CanAutoReduceBitDepth)
            {
                this.GetNewColorDepth(reduceFSOpt, ref newImageFormat, ref reducedColorDepth);
            }
            // Small images are always re-encoded, even when no option asks for a change.
            bool flag = pDFImage.Width * pDFImage.Height < PDFImage.SMALL_PIXEL_COUNT;
            // DPI passed to the encoder: the truncated current DPI, or the limit after
            // downsampling.
            int num = (int)this.mDpi;
            if ((int)this.mDpi > maxDPI || newImageFormat != ReduceImageFormat.NoChange || reducedColorDepth != ReduceColorDepthEnum.NoChange || flag)
            {
                float num2 = 1f;
                int newWidth = pDFImage.Width;
                int newHeight = pDFImage.Height;
                ImageTypeEnum imageType = ImageTypeEnum.Bitmap;
                try
                {
                    ADrawImage aDrawImage = pDFImage.GetImage(false, false, false, null);
                    bool flag2 = (int)this.mDpi > maxDPI;
                    int pQuality = -1;
                    if (flag2)
                    {
                        num = maxDPI;
                        // Example: a 1000-pixel-wide image at 300 DPI with a 150 DPI limit scales
                        // by 0.5 to 500 pixels; any side that rounds to 0 is kept at 1.
                        num2 = (float)maxDPI / this.mDpi;
                        newWidth = (int)Math.Round((double)((float)newWidth * num2));
                        newHeight = (int)Math.Round((double)((float)newHeight * num2));
                        if (newHeight == 0)
                        {
                            newHeight = 1;
                        }
                        if (newWidth == 0)
                        {
                            newWidth = 1;
                        }
                        ADrawImage aDrawImage2 = aDrawImage;
                        // Target is a blank 32-bit ARGB image; the pixel buffer stays pinned while
                        // a bitmap and graphics object draw on it, and it is unlocked after.
                        aDrawImage = ADrawImage.CreateBlank(null, null, newWidth, newHeight, false, PixelFormat.Format32bppArgb, true);
                        aDrawImage.IsDisposable = true;
                        fixed (byte* ptr = aDrawImage.LockBits(aDrawImage.PixelFormat))
                        {
                            Bitmap bitmap = aDrawImage.GetBitmap(new IntPtr((void*)ptr));
                            APDFGraphics aPDFGraphics = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Normal);
                            // A white background fills transparent areas, and nearest-neighbor
                            // sampling keeps pixel values from being blended.
                            aPDFGraphics.Clear(Color.White);
                            aPDFGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                            aPDFGraphics.DrawImage(aDrawImage2, new RectangleF(0f, 0f, (float)newWidth, (float)newHeight), true);
                            // The decoded source is no longer needed once it has been drawn onto
                            // the smaller image.
                            aDrawImage2.Dispose();
                            bitmap.Dispose();
                        }
                        aDrawImage.UnlockBits();
                    }
                    switch (reducedColorDepth)
                    {
                        case ReduceColorDepthEnum.Color8Bit:
                            aDrawImage.ConvertTo8BitColor();
                            break;
                        case ReduceColorDepthEnum.Grayscale:
                            aDrawImage.ConvertToGrayscale();
                            break;
                        case ReduceColorDepthEnum.Monochrome:
                            aDrawImage.ConvertToMonochrome();
                            break;
                        // With no depth change, a resampled image is now 32-bit ARGB, so it is
                        // converted back to match its original depth; a Color8Bit source bound for
                        // JPEG or JPEG2000 goes to 24-bit RGB instead.
                        case ReduceColorDepthEnum.NoChange:
                            if (flag2)
                            {
                                switch (this.mReducedColorDepth)
                                {
                                    case ReduceColorDepthEnum.Color8Bit:
                                        if (newImageFormat == ReduceImageFormat.JPEG2000 || newImageFormat == ReduceImageFormat.JPEG)
                                        {
                                            aDrawImage.ConvertPixelFormat(PixelFormat.Format24bppRgb);
                                        }
                                        else
                                        {
                                            aDrawImage.ConvertTo8BitColor();
                                        }
                                        break;
                                    case ReduceColorDepthEnum.Grayscale:
                                        aDrawImage.ConvertToGrayscale();
                                        break;
                                    case ReduceColorDepthEnum.Monochrome:
                                        aDrawImage.ConvertToMonochrome();
                                        break;
                                    default:
                                        aDrawImage.ConvertPixelFormat(PixelFormat.Format24bppRgb);
                                        break;
                                }
                            }
                            break;
                    }
                    // Expected color space: DeviceGray for image masks or streams without a
                    // ColorSpace entry, otherwise a clone of the current entry, taken before the
                    // stream is rewritten.
                    PDFObject pDFObject = new PDFString("/DeviceGray");
                    if (!pDFImage.ImageMask && ((PDFDictionary)pDFImage.PDFStream).ContainsKey("ColorSpace"))
                    {
                        pDFObject = pDFImage.PDFStream["ColorSpace"].Clone();
                    }
                    // Quality is 90, 65 or 40 for high, medium and low; it stays -1 for lossless
                    // formats and for any quality level not matched.
                    switch (newImageFormat)
                    {
                        case ReduceImageFormat.JPEG:
                            {
                                ImageQualityLevel quality = reduceFSOpt.GetQuality(this.mReducedColorDepth);
                                if (quality != ImageQualityLevel.High)
                                {
                                    if (quality != ImageQualityLevel.Medium)
                                    {
                                        if (quality == ImageQualityLevel.Low)
                                        {
                                            pQuality = 40;
                                        }
                                    }
                                    else
                                    {
                                        pQuality = 65;
                                    }
                                }
                                else
                                {
                                    pQuality = 90;
                                }
                                imageType = ImageTypeEnum.JPEG;
                                break;
                            }
                        case ReduceImageFormat.JPEG2000:
                            {
                                ImageQualityLevel quality2 = reduceFSOpt.GetQuality(this.mReducedColorDepth);
                                if (quality2 != ImageQualityLevel.High)
                                {
                                    if (quality2 != ImageQualityLevel.Medium)
                                    {
                                        if (quality2 == ImageQualityLevel.Low)
                                        {
                                            pQuality = 40;
                                        }
                                    }
                                    else
                                    {
                                        pQuality = 65;
                                    }
                                }
                                else
                                {
                                    pQuality = 90;
                                }
                                imageType = ImageTypeEnum.JPEG2000;
                                break;
                            }
                        case ReduceImageFormat.PNG:
                            imageType = ImageTypeEnum.Bitmap;
                            break;
                        case ReduceImageFormat.JBIG2:
                            imageType = ImageTypeEnum.JBIG2;
                            break;
                        case ReduceImageFormat.MonochromeTiff:
                            imageType = ImageTypeEnum.BitmapMono;
                            break;
                        // Keeping the format still re-encodes with the current encoding, so JPEG
                        // and JPEG2000 sources get the configured quality.
                        case ReduceImageFormat.NoChange:
                            if (pDFImage.ImageType == ImageTypeEnum.JPEG)
                            {
                                ImageQualityLevel quality3 = reduceFSOpt.GetQuality(this.mReducedColorDepth);
                                if (quality3 != ImageQualityLevel.High)
                                {
                                    if (quality3 != ImageQualityLevel.Medium)
                                    {
                                        if (quality3 == ImageQualityLevel.Low)
                                        {
                                            pQuality = 40;
                                        }
                                    }
                                    else
                                    {
                                        pQuality = 65;
                                    }
                                }
                                else
                                {
                                    pQuality = 90;
                                }
                            }
                            if (pDFImage.ImageType == ImageTypeEnum.JPEG2000)
                            {
                                ImageQualityLevel quality4 = reduceFSOpt.GetQuality(this.mReducedColorDepth);
                                if (quality4 != ImageQualityLevel.High)
                                {
                                    if (quality4 != ImageQualityLevel.Medium)
                                    {
                                        if (quality4 == ImageQualityLevel.Low)
                                        {
                                            pQuality = 40;
                                        }
                                    }
                                    else
                                    {
                                        pQuality = 65;
                                    }
                                }
                                else
                                {
                                    pQuality = 90;
                                }
                            }
                            imageType = pDFImage.ImageType;
                            break;
                    }
                    // Only this call replaces the stream data; its result is what ReduceImage
                    // returns.
                    bool flag3 = pDFImage.SetImageIfSmaller(aDrawImage, null, imageType, false, num, pQuality);
                    PDFObject pDFObject2 = pDFImage.PDFStream["ColorSpace"];
                    // If re-encoding rewrote the ColorSpace entry, the change from the expected
                    // value is recorded with pReduceFSData under the resource key.
                    if (!pDFObject2.ToPDFString().Equals(pDFObject.ToPDFString()))
                    {
                        pReduceFSData.AddReferenceChange(pDFObject, pDFObject2, this.m_oResObj.Key);
                    }
                    return flag3;
                }
                catch (Exception ex)
                {
                    // Any failure during decoding, resampling or encoding is reported and treated
                    // as no reduction.
                    PDFUtil.Report.Err(ex);
                    return false;
                }
            }
            // Nothing to change: already at or below the DPI limit, no format or depth change, and
            // not small.
            return true;
        }

        /// <summary>
        /// Suggests the lowest depth that holds the image's pixels by counting distinct colors and
        /// summing how far each pixel's channels sit from their mean. Monochrome input is returned
        /// as is, and so is the input when the image cannot be decoded.
        /// </summary>
        private static ReduceColorDepthEnum GetRDC(ReduceColorDepthEnum pColorDepth, PDFImage pImage)
        {
            if (pColorDepth == ReduceColorDepthEnum.Monochrome)
            {
                return ReduceColorDepthEnum.Monochrome;
            }
            Dictionary<int, int> colorCountDict = new Dictionary<int, int>();
            ADrawImage image = pImage.GetImage(false);
            if (image == null)
            {
                return pColorDepth;
            }
            long deviation = 0L;
            // The callback returns false to stop the scan early, so the counts reflect only the
            // pixels seen up to that point.
            image.ProcessPixels(delegate(int x, int y, int color)
            {
                // Splits the packed color into the three 8-bit channels held in bits 16–23, 8–15
                // and 0–7.
                byte b = (byte)((color & 16711680) >> 16);
                byte b2 = (byte)((color & 65280) >> 8);
                byte b3 = (byte)(color & 255);
                if (colorCountDict.ContainsKey(color))
                {
                    Dictionary<int, int> dictionary = colorCountDict;
                    int key = color;
                    dictionary[key] = dictionary[key] + 1;
                }
                else
                {
                    colorCountDict[color] = 1;
                    // Grayscale input stops at its third color, so it can never end as Monochrome;
                    // any input stops after its 257th color.
                    if (pColorDepth == ReduceColorDepthEnum.Grayscale && colorCountDict.Count > 2)
                    {
                        return false;
                    }
                    if (colorCountDict.Count > 256)
                    {
                        return false;
                    }
                }
                // Integer mean of the channels. Example: channels (200,100,0) give mean 100 and
                // add 100+0+100 = 200 to the deviation, while a gray pixel adds 0.
                int num = (int)((b + (int)b2 + (int)b3) / 3);
                deviation += (long)Math.Abs((int)b - num);
                deviation += (long)Math.Abs((int)b2 - num);
                deviation += (long)Math.Abs((int)b3 - num);
                // Color8Bit input stops once it has more than two colors and the deviation passes
                // 10, since the image can then only be color.
                return pColorDepth != ReduceColorDepthEnum.Color8Bit || colorCountDict.Count <= 2 || deviation <= 10L;
            });
            // Results in order: two colors or fewer is Monochrome, more than 256 is FullColor,
            // deviation under 10 is Grayscale, more than 400 pixels is Color8Bit, and anything
            // else is FullColor.
            if (colorCountDict.Count <= 2)
            {
                return ReduceColorDepthEnum.Monochrome;
            }
            if (colorCountDict.Count > 256)
            {
                return ReduceColorDepthEnum.FullColor;
            }
            if (deviation < 10L)
            {
                return ReduceColorDepthEnum.Grayscale;
            }
            if (image.Width * image.Height > 400)
            {
                return ReduceColorDepthEnum.Color8Bit;
            }
            return ReduceColorDepthEnum.FullColor;
        }

        /// <summary>
        /// Replaces ICC-based color spaces with the name of their alternate color space and
        /// re-points the old cross-reference node at the changed object, covering ColorSpace as an
        /// inline array or a reference to one.
        /// </summary>
        internal override void RemoveICCProfile(ReduceFileSizeData pReduceFileSizeData)
        {
            PDFStream pDFStream = this.m_oResObj as PDFStream;
            // Any exception ends the rewrite silently, and changes already made stay in place.
            try
            {
                PDFObject pDFObject = pDFStream["ColorSpace"];
                if (pDFObject is PDFArray)
                {
                    PDFArray pDFArray = pDFObject as PDFArray;
                    // Two-element array: entry 1 is a reference to the ICC stream, and the whole
                    // ColorSpace entry becomes the alternate's name.
                    if (pDFArray.Length == 2)
                    {
                        PDFXRefPtr pDFXRefPtr = pDFArray[1] as PDFXRefPtr;
                        XRefNode pOldXRefNode = pReduceFileSizeData.GetNode(pDFXRefPtr);
                        PDFObject pObj = this.m_oDocument.ResolvePointer(pDFXRefPtr);
                        ICCBased iCCBased = new ICCBased(this.m_oDocument, pObj as PDFDictionary);
                        pDFStream["ColorSpace"] = new PDFName(iCCBased.AlternateColorSpace.Name, false);
                        PDFXRef newRef = this.m_oDocument.GetXRef(((PDFObject)pDFStream).Key);
                        if (pOldXRefNode != null)
                        {
                            pOldXRefNode.SetReference(newRef);
                        }
                    }
                    else if (pDFArray.Length == 4)
                    {
                        // Four-element array: entry 1 holds the base space, either inline as an
                        // ICC array or as a reference to one, and only that entry is replaced by
                        // the alternate's name.
                        PDFObject pDFObject2 = pDFArray[1];
                        if (pDFObject2 is PDFArray)
                        {
                            PDFArray pDFArray2 = pDFObject2 as PDFArray;
                            PDFXRefPtr pDFXRefPtr2 = pDFArray2[1] as PDFXRefPtr;
                            XRefNode pOldXRefNode2 = pReduceFileSizeData.GetNode(pDFXRefPtr2);
                            PDFObject pObj2 = this.m_oDocument.ResolvePointer(pDFXRefPtr2);
                            ICCBased iCCBased2 = new ICCBased(this.m_oDocument, pObj2 as PDFDictionary);
                            pDFArray[1] = new PDFName(iCCBased2.AlternateColorSpace.Name, false);
                            PDFXRef newRef2 = this.m_oDocument.GetXRef(pDFArray.PDFXRefPtrRoot);
                            if (pOldXRefNode2 != null)
                            {
                                pOldXRefNode2.SetReference(newRef2);
                            }
                        }
                        else if (pDFObject2 is PDFXRefPtr)
                        {
                            PDFXRefPtr pDFXRefPtr3 = pDFObject2 as PDFXRefPtr;
                            PDFObject pDFObject3 = this.m_oDocument.ResolvePointer(pDFXRefPtr3);
                            if (pDFObject3 is PDFArray)
                            {
                                PDFArray pDFArray3 = pDFObject3 as PDFArray;
                                PDFXRefPtr pDFXRefPtr4 = pDFArray3[1] as PDFXRefPtr;
                                // Here the node looked up is the one for the reference to the base
                                // array, not for the ICC stream.
                                XRefNode pOldXRefNode3 = pReduceFileSizeData.GetNode(pDFXRefPtr3);
                                PDFObject pObj3 = this.m_oDocument.ResolvePointer(pDFXRefPtr4);
                                ICCBased iCCBased3 = new ICCBased(this.m_oDocument, pObj3 as PDFDictionary);
                                pDFArray[1] = new PDFName(iCCBased3.AlternateColorSpace.Name, false);
                                PDFXRef newRef3 = this.m_oDocument.GetXRef(pDFArray.PDFXRefPtrRoot);
                                if (pOldXRefNode3 != null)
                                {
                                    pOldXRefNode3.SetReference(newRef3);
                                }
                            }
                        }
                    }
                }
                else if (pDFObject is PDFXRefPtr)
                {
                    // ColorSpace given by reference: the same shapes are handled on the resolved
                    // array.
                    PDFXRefPtr pDFXRefPtr2 = pDFObject as PDFXRefPtr;
                    PDFObject pDFObject2 = this.m_oDocument.ResolvePointer(pDFXRefPtr2);
                    if (pDFObject2 is PDFArray)
                    {
                        PDFArray pDFArray2 = pDFObject2 as PDFArray;
                        if (pDFArray2.Length == 2)
                        {
                            PDFXRefPtr pDFXRefPtr3 = pDFArray2[1] as PDFXRefPtr;
                            XRefNode pOldXRefNode4 = pReduceFileSizeData.GetNode(pDFXRefPtr3);
                            PDFObject pObj4 = this.m_oDocument.ResolvePointer(pDFXRefPtr3);
                            ICCBased iCCBased4 = new ICCBased(this.m_oDocument, pObj4 as PDFDictionary);
                            PDFXRef pDFXRef = this.m_oDocument.GetXRef(pDFXRefPtr2);
                            // The referenced object itself is replaced by the name, so every user
                            // of that reference now sees the alternate space.
                            pDFXRef.Replace(new PDFName(iCCBased4.AlternateColorSpace.Name, false));
                            if (pOldXRefNode4 != null)
                            {
                                pOldXRefNode4.SetReference(pDFXRef);
                            }
                        }
                        else if (pDFArray2.Length == 4)
                        {
                            PDFObject pDFObject4 = pDFArray2[1];
                            if (pDFObject4 is PDFArray)
                            {
                                PDFArray pDFArray4 = pDFObject4 as PDFArray;
                                PDFXRefPtr pDFXRefPtr4 = pDFArray4[1] as PDFXRefPtr;
                                XRefNode pOldXRefNode5 = pReduceFileSizeData.GetNode(pDFXRefPtr4);
                                PDFObject pObj5 = this.m_oDocument.ResolvePointer(pDFXRefPtr4);
                                ICCBased iCCBased5 = new ICCBased(this.m_oDocument, pObj5 as PDFDictionary);
                                pDFArray2[1] = new PDFName(iCCBased5.AlternateColorSpace.Name, false);
                                PDFXRef newRef4 = this.m_oDocument.GetXRef(pDFArray2.PDFXRefPtrRoot);
                                if (pOldXRefNode5 != null)
                                {
                                    pOldXRefNode5.SetReference(newRef4);
                                }
                            }
                            else if (pDFObject4 is PDFXRefPtr)
                            {
                                PDFXRefPtr pDFXRefPtr5 = pDFObject4 as PDFXRefPtr;
                                PDFObject pDFObject5 = this.m_oDocument.ResolvePointer(pDFXRefPtr5);
                                if (pDFObject5 is PDFArray)
                                {
                                    PDFArray pDFArray5 = pDFObject5 as PDFArray;
                                    PDFXRefPtr pDFXRefPtr6 = pDFArray5[1] as PDFXRefPtr;
                                    XRefNode pOldXRefNode6 = pReduceFileSizeData.GetNode(pDFXRefPtr5);
                                    PDFObject pObj6 = this.m_oDocument.ResolvePointer(pDFXRefPtr6);
                                    ICCBased iCCBased6 = new ICCBased(this.m_oDocument, pObj6 as PDFDictionary);
                                    pDFArray2[1] = new PDFName(iCCBased6.AlternateColorSpace.Name, false);
                                    PDFXRef newRef5 = this.m_oDocument.GetXRef(pDFArray2.PDFXRefPtrRoot);
                                    if (pOldXRefNode6 != null)
                                    {
                                        pOldXRefNode6.SetReference(newRef5);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Re-encodes small images with their current encoding, no DPI and no quality; larger
        /// images are left alone.
        /// </summary>
        internal void DisableImageProcessing()
        {
            PDFImage pDFImage = new PDFImage(null, this.fImageDocObject, this.m_oResObj as PDFStream);
            pDFImage.Parse();
            bool flag = pDFImage.Width * pDFImage.Height < PDFImage.SMALL_PIXEL_COUNT;
            if (!flag)
            {
                return;
            }
            ADrawImage pNewImage = pDFImage.GetImage(false);
            // The image is decoded and passed back unchanged, so any size change comes only from
            // re-encoding.
            pDFImage.SetImageIfSmaller(pNewImage, null, pDFImage.ImageType, false, -1, -1);
        }
    }
}
