using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// The image res type
    /// </summary>
    internal class ResourceItemImage : ResourceItem
    {
        /// <summary>
        /// The type of the m_e image
        /// </summary>
        private ImageTypeEnum m_eImageType = ImageTypeEnum.None;
        /// <summary>
        /// The m_e color depth
        /// </summary>
        private ReduceColorDepthEnum m_eColorDepth = ReduceColorDepthEnum.NoChange;
        /// <summary>
        /// The m_e minimum color depth
        /// </summary>
        private ReduceColorDepthEnum m_eMinColorDepth;

        /// <summary>
        /// The m_o matrix list
        /// </summary>
        private List<BBMatrix> m_oMatrixList = null;
        /// <summary>
        /// The m_f limit DPI
        /// </summary>
        private float m_fLimitDPI = -1;
        /// <summary>
        /// The m_f crop ratio
        /// </summary>
        private float m_fCropRatio = 1;
        /// <summary>
        /// The m_i dictionary size
        /// </summary>
        private long m_iDictionarySize = 0;
        /// <summary>
        /// The m_i stream size
        /// </summary>
        private long m_iStreamSize = 0;
        /// <summary>
        /// The m_b initialized
        /// </summary>
        private bool m_bInitialized = false;
        /// <summary>
        /// The m_o doc object
        /// </summary>
        private DocObject m_oDocObj = null;

        /// <summary>
        /// Gets the width of the image in pixels.
        /// </summary>
        public int PixelWidth { get; private set; }

        /// <summary>
        /// Gets the height of the image in pixels.
        /// </summary>
        public int PixelHeight { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the bit depth can be reduced automatically.
        /// </summary>
        public bool CanAutoReduceBitDepth
        {
            get { return m_eMinColorDepth != m_eColorDepth; }
        }

        /// <summary>
        /// Gets a value indicating whether the image extends past the crop box.
        /// </summary>
        public bool Croppable
        {
            get { return m_fCropRatio != 1; }
        }

        /// <summary>
        /// Gets the resource object.
        /// </summary>
        public PDFObject ResObj
        {
            get { return m_oResObj; }
        }

        /// <summary>
        /// The m_i color depth
        /// </summary>
        private int m_iColorDepth = 8;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceItemImage"/> class.
        /// </summary>
        internal ResourceItemImage(Document pDocument, PDFObject pResObj, ResourceItemType pResType) : base(pDocument, pResObj, pResType)
        {
            PDFDictionary oDictionary = pResObj as PDFDictionary;

            PixelWidth = ((pDocument.GetXRefItem(oDictionary["Width"])) as PDFNumber).ValueInt;
            PixelHeight = ((pDocument.GetXRefItem(oDictionary["Height"])) as PDFNumber).ValueInt;
        }

        /// <summary>
        /// Gets or sets the type of the m_e image.
        /// </summary>
        /// <value>
        /// The type of the m_e image.
        /// </value>
        internal ImageTypeEnum ImageType
        {
            get { return m_eImageType; }
        }

        /// <summary>
        /// Gets or sets the m_e color depth.
        /// </summary>
        /// <value>
        /// The m_e color depth.
        /// </value>
        internal ReduceColorDepthEnum ColorDepth
        {
            get { return m_eColorDepth; }
        }

        /// <summary>
        /// Updates the usage.
        /// </summary>
        /// <param name="pDocObject">The doc object.</param>
        /// <param name="pResName">Name of the resource resource.</param>
        /// <param name="pMatrix">BBMatrix</param>
        internal void UpdateUsage(DocObject pDocObject, string pResName, BBMatrix pMatrix)
        {
            if (m_oMatrixList == null)
            {
                m_oMatrixList = new List<BBMatrix>();
            }
            m_oMatrixList.Add(pMatrix);

            // need to factor in the transform matrix here
            BBPointF[] modMapping = new BBPointF[3] {
                    new BBPointF(0, 0),
                    new BBPointF(1, 0),
                    new BBPointF(0, 1)
                };
            pMatrix.TransformPoints(modMapping);

            float xBoundaryLength = GraphicUtil.LineLength(modMapping[0], modMapping[1]);
            float yBoundaryLength = GraphicUtil.LineLength(modMapping[0], modMapping[2]);

            float xDPI = PixelWidth / xBoundaryLength * 72f; //72 points per inch
            float yDPI = PixelHeight / yBoundaryLength * 72f; //72 points per inch

            if (!m_bInitialized)
            {
                m_bInitialized = true;
                PDFImage oImg = new PDFImage(pDocObject, m_oResObj as PDFStream);
                oImg.Parse();
                m_oDocObj = oImg.DocObject;
                m_iDictionarySize = (oImg.PDFStream.ToPDFStringDictOnly()).Length;
                m_iStreamSize = oImg.PDFStream.DataBlock.Length;

                m_eImageType = oImg.PDFStream.GetImageType(m_oDocument);

                if (PDFRectangle.GetOrthogonalEnum(modMapping) != OrthogonalEnum.None)
                {
                    Page oPage = pDocObject.GetPage();

                    BBRectangleF modMapBBox = PDFRectangle.GetBoundingRectFOrthogonal(modMapping);
                    BBRectangleF imageClip = BBRectangleF.Intersect(modMapBBox, oPage.CropBox);

                    int newImageWidth = (int)(oImg.Width * (imageClip.Width / modMapBBox.Width));
                    int newImageHeight = (int)(oImg.Height * (imageClip.Height / modMapBBox.Height));

                    m_fCropRatio = (float)(newImageWidth * newImageHeight) / (float)(oImg.Width * oImg.Height);

                    if (oPage.CropBox.Contains(modMapBBox))
                    {
                        m_fCropRatio = 1;
                    }
                }

                AColorSpace oColorspace = PDFImage.GetColorSpace(pDocObject.Document, oImg.PDFStream);
                if (oColorspace != null)
                {
                    int iBitsPerComp = PDFImage.GetBitsPerComponent(pDocObject.Document, oImg.PDFStream);

                    if (iBitsPerComp > 0)
                    {
                        m_iColorDepth = iBitsPerComp * oColorspace.ComponentCount;

                        if (m_iColorDepth == 1)
                        {
                            m_eColorDepth = ReduceColorDepthEnum.Monochrome;
                        }
                        else if (m_iColorDepth == 8)
                        {
                            m_eColorDepth = oColorspace is DeviceGray ? ReduceColorDepthEnum.Grayscale : ReduceColorDepthEnum.Color8Bit;
                        }
                        else
                        {
                            m_eColorDepth = ReduceColorDepthEnum.FullColor;
                        }
                    }
                }

                m_eMinColorDepth = ComputeLowestColorDepth(m_eColorDepth, oImg);
            }

            base.UpdateUsage(pDocObject, pResName);
            var worstCaseMinDpi = Math.Min(xDPI, yDPI);
            if (m_fLimitDPI < 0)
            {
                m_fLimitDPI = worstCaseMinDpi;
            }
            else
            {
                m_fLimitDPI = Math.Min(m_fLimitDPI, worstCaseMinDpi);
            }
        }

        /// <summary>
        /// Gets the limit DPI.
        /// </summary>
        /// <value>
        /// The limit DPI.
        /// </value>
        internal int LimitDPI
        {
            get { return (int)Math.Round(m_fLimitDPI); }
        }
        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        internal override int Size
        {
            get
            {
                if (!(m_oResObj is PDFStream))
                {
                    return 0;
                }

                if (m_iSize == -1)
                {
                    m_iSize = (int)((m_oResObj as PDFStream).GetSize());
                }
                return m_iSize;
            }
        }

        /// <summary>
        /// Gets the reduced sizeof specified file.
        /// </summary>
        /// <param name="pReduceFSOpt">The p reduce fs opt.</param>
        internal long GetReducedSize(ReduceFileSizeOptions pReduceFSOpt)
        {
            int iPixelCount = PixelWidth * PixelHeight;
            bool isSmall = iPixelCount < PDFImage.SMALL_PIXEL_COUNT;
            bool isTiny = iPixelCount < PDFImage.TINY_PIXEL_COUNT;
            long iOrgSize = (long)((m_iColorDepth / 8.0f) * iPixelCount);

            ReduceColorDepthEnum eReduceColorDepth = pReduceFSOpt.GetReducedColorDepth(m_eColorDepth);
            ReduceImageFormat eReduceImageFormat = pReduceFSOpt.GetNewImageFormat(m_eColorDepth);

            // Auto settings
            if (pReduceFSOpt.AutoReduceBitDepth && CanAutoReduceBitDepth)
            {
                AutoReduceFormats(pReduceFSOpt, ref eReduceImageFormat, ref eReduceColorDepth);
            }

            // Not inspected, return the raw size
            if (!m_bInitialized)
            {
                return Size;
            }

            // When not reducing, but cropping, just calcuate the difference in space saved from crop
            if (!pReduceFSOpt.GetConvertFlag(m_eColorDepth) && !isSmall)
            {
                if (pReduceFSOpt.CropToCropBox)
                {
                    return (long)((m_iDictionarySize + 18) +
                                  m_iStreamSize * m_fCropRatio);
                }

                return Size;
            }

            float fChange = 1.0f;   // Percentage of change

            if (pReduceFSOpt.CropToCropBox && m_fCropRatio != 1)
            {
                fChange = m_fCropRatio;
            }

            // it is possible that an image was treated as Bitmap when it is really a 
            // DeviceGrey or 8bit colored image
            switch (eReduceColorDepth)
            {
                case ReduceColorDepthEnum.Color8Bit:
                    switch (m_iColorDepth)
                    {
                        case 24:
                        case 32:
                            if (!isSmall)
                                fChange *= 0.3f;
                            break;
                    }
                    break;
                case ReduceColorDepthEnum.Grayscale:
                    switch (m_iColorDepth)
                    {
                        case 8:
                            iOrgSize -= 260;  // new imagedict size but 8bit data
                            break;
                        case 24:
                        case 32:
                            fChange *= 0.3f;
                            break;
                    }
                    break;
                case ReduceColorDepthEnum.Monochrome:
                    switch (m_iColorDepth)
                    {
                        case 4:
                            fChange *= 0.25f;
                            break;
                        case 8:
                            fChange *= 0.15f;
                            break;
                        case 24:
                        case 32:
                            fChange *= 0.1f;
                            break;
                    }
                    break;
            }

            if (isSmall)
            {
                int imageDictSize = UNCOMPRESSED_IMAGEDICT_SIZE;

                if (!isTiny)
                {
                    fChange *= 0.6f;
                    imageDictSize += 20;    // adding decode
                }

                return (long)((iOrgSize * fChange) + imageDictSize);
            }
            int iMaxDpi = pReduceFSOpt.GetMaxDPI(m_eColorDepth);
            if (iMaxDpi < m_fLimitDPI)
            {
                fChange *= ((iMaxDpi / m_fLimitDPI) * (iMaxDpi / m_fLimitDPI));
            }
            if (eReduceImageFormat == ReduceImageFormat.NoChange)
            {
                if (iMaxDpi < m_fLimitDPI || eReduceColorDepth != ReduceColorDepthEnum.NoChange) // don't convert if just lowering dpi
                {
                    eReduceImageFormat = ConvertImageEnum(ImageType); // keep original no lossy format just so pdf size can be calculated
                }
            }

            // for reduce estimations check if image is going to be converted to a different format
            // based on available compression the approximate savings can be estimated.
            switch (eReduceImageFormat)
            {
                case ReduceImageFormat.MonochromeTiff:
                    fChange *= 0.15f;  // JBIG2 appears to compress tiffers a little more on the average
                    break;
                case ReduceImageFormat.JBIG2:
                    fChange *= 0.04f;   // JBIG2 is quite impressive
                    break;
                case ReduceImageFormat.JPEG:
                    switch (pReduceFSOpt.GetQuality(m_eColorDepth))
                    {
                        case ImageQualityLevel.High:
                            fChange *= 0.105f;
                            break;
                        case ImageQualityLevel.Medium:
                            fChange *= 0.07f;
                            break;
                        case ImageQualityLevel.Low:
                            fChange *= 0.04f;
                            break;
                    }

                    // start color image by building grayscale, high res estimate should be about 10.5% of original
                    if (eReduceColorDepth == ReduceColorDepthEnum.Color8Bit || 
                       (eReduceColorDepth == ReduceColorDepthEnum.NoChange && m_eColorDepth == ReduceColorDepthEnum.Color8Bit))
                    {
                        fChange *= 3;                    
                    }
                    break;
                case ReduceImageFormat.JPEG2000:
                    switch (pReduceFSOpt.GetQuality(m_eColorDepth))
                    {
                        case ImageQualityLevel.High:
                            fChange *= 0.10f;
                            break;
                        case ImageQualityLevel.Medium:
                            fChange *= 0.065f;
                            break;
                        case ImageQualityLevel.Low:
                            fChange *= 0.034f;
                            break;
                    }

                    // start color image by building grayscale, high res estimate should be about 10% of original
                    if (eReduceColorDepth == ReduceColorDepthEnum.Color8Bit ||
                        (eReduceColorDepth == ReduceColorDepthEnum.NoChange && m_eColorDepth == ReduceColorDepthEnum.Color8Bit))
                    {
                        fChange *= 6;
                    }
                    break;
                case ReduceImageFormat.PNG:
                    fChange *= 0.4f;
                    break;
                case ReduceImageFormat.NoChange:

                    // this case is mainly for when the image is being cropped. we will keep the image in original format
                    iOrgSize = Size;
                    break;
            }

            long lSize = ((long)((iOrgSize * fChange) + m_iDictionarySize));

            // Choose a smaller size if possible even if prg says is won't be. IE. GIF -> PNG
            if (Size < lSize)
            {
                return Size;
            }
            return lSize;
        }



        /// <summary>
        /// Converts the image enum.
        /// </summary>
        /// <param name="pImageType">Type of the p image.</param>
        /// <returns></returns>
        private ReduceImageFormat ConvertImageEnum(ImageTypeEnum pImageType)
        {
            ReduceImageFormat eReduceImageEnum;
            switch (pImageType)
            {
                case ImageTypeEnum.Bitmap:
                case ImageTypeEnum.Bitmap_TIFF:
                case ImageTypeEnum.Bitmap_PNG:
                case ImageTypeEnum.Bitmap_ZIP:
                    eReduceImageEnum = ReduceImageFormat.PNG;
                    break;
                case ImageTypeEnum.BitmapMono:
                    eReduceImageEnum = ReduceImageFormat.MonochromeTiff;
                    break;
                case ImageTypeEnum.JBIG2:
                    eReduceImageEnum = ReduceImageFormat.JBIG2;
                    break;
                case ImageTypeEnum.JPEG:
                    eReduceImageEnum = ReduceImageFormat.JPEG;
                    break;
                case ImageTypeEnum.JPEG2000:
                    eReduceImageEnum = ReduceImageFormat.JPEG2000;
                    break;
                default:
                    eReduceImageEnum = ReduceImageFormat.NoChange;
                    break;
            }

            return eReduceImageEnum;
        }

        /// <summary>
        /// gets lowest possible compatible bit depth.
        /// </summary>
        /// <param name="pUserSelectedBitDepth">User selected Bit depth.</param>
        /// <returns>Lowest possible  compatible bit depth</returns>
        private ReduceColorDepthEnum SelectLowestBitDepth(ReduceColorDepthEnum pUserSelectedBitDepth)
        {
            switch (m_eMinColorDepth)
            {
                case ReduceColorDepthEnum.FullColor:
                    if (pUserSelectedBitDepth == ReduceColorDepthEnum.Monochrome ||
                        pUserSelectedBitDepth == ReduceColorDepthEnum.Grayscale ||
                        pUserSelectedBitDepth == ReduceColorDepthEnum.Color8Bit )
                    {
                        return pUserSelectedBitDepth;
                    }
                    else
                    {
                        return m_eMinColorDepth;
                    }
                case ReduceColorDepthEnum.Color8Bit:
                    if (pUserSelectedBitDepth == ReduceColorDepthEnum.Monochrome ||
                        pUserSelectedBitDepth == ReduceColorDepthEnum.Grayscale)
                    {
                        return pUserSelectedBitDepth;
                    }
                    else
                    {
                        return m_eMinColorDepth;
                    }
                case ReduceColorDepthEnum.Grayscale:
                    if (pUserSelectedBitDepth == ReduceColorDepthEnum.Monochrome)
                    {
                        return pUserSelectedBitDepth;
                    }
                    else
                    {
                        return m_eMinColorDepth;
                    }
                case ReduceColorDepthEnum.Monochrome:
                    return m_eMinColorDepth;
                default:
                    return pUserSelectedBitDepth;
            }
        }

        /// <summary>
        /// Automatics the reduce formats.
        /// </summary>
        /// <param name="pReduceFSOpt">The p reduce fs opt.</param>
        /// <param name="pFormat">The p format.</param>
        /// <param name="pColorDepth">The p color depth.</param>
        private void AutoReduceFormats(ReduceFileSizeOptions pReduceFSOpt,
                                       ref ReduceImageFormat pFormat, ref ReduceColorDepthEnum pColorDepth)
        {
            ReduceColorDepthEnum eNewReduceColorDepth = SelectLowestBitDepth(pColorDepth);
            if (eNewReduceColorDepth != pColorDepth)
            {
                pColorDepth = eNewReduceColorDepth;
                pFormat = pReduceFSOpt.GetNewImageFormat(pColorDepth);
            }

            ReduceColorDepthEnum eReduceColorDepth = pReduceFSOpt.GetReducedColorDepth(pColorDepth);

            if (eReduceColorDepth != ReduceColorDepthEnum.NoChange)
            {
                pColorDepth = eReduceColorDepth;
            }
        }

        /// <summary>
        /// Converts the image async.
        /// </summary>
        /// <param name="pReduceFSData">The reduce fs data.</param>
        /// <param name="pToken">The cancelllation token for when the file size process is cancelled.</param>
        /// <returns>Returns true on success false on failure or if the task was cancelled</returns>
        internal Task<bool> ConvertImageAsync(ReduceFileSizeData pReduceFSData, CancellationToken pToken)
        {
            return Task.Factory.StartNew(() => !pToken.IsCancellationRequested && ConvertImage(pReduceFSData));
        }

        /// <summary>
        /// Converts the image.
        /// </summary>
        /// <param name="pReduceFSData">The reduce fs data.</param>
        internal bool ConvertImage(ReduceFileSizeData pReduceFSData)
        {
            PDFImage oImg = new PDFImage(m_oDocObj, m_oResObj as PDFStream);

            oImg.Parse();

            ReduceFileSizeOptions oReduceFSOpt = pReduceFSData.ReduceFSOpt;
            ReduceImageFormat eReduceImageFormat = oReduceFSOpt.GetNewImageFormat(m_eColorDepth);
            ReduceColorDepthEnum eReduceColorDepth = oReduceFSOpt.GetReducedColorDepth(m_eColorDepth);
            int iMaxDpi = oReduceFSOpt.GetMaxDPI(m_eColorDepth);

            // Auto settings
            if (oReduceFSOpt.AutoReduceBitDepth && CanAutoReduceBitDepth)
            {
                AutoReduceFormats(oReduceFSOpt, ref eReduceImageFormat, ref eReduceColorDepth);
            }

            bool isSmall = oImg.Width * oImg.Height < PDFImage.SMALL_PIXEL_COUNT;

            int iLimitDPI = (int)m_fLimitDPI;

            // only modify if these conditions are met
            if (iLimitDPI <= iMaxDpi && eReduceImageFormat == ReduceImageFormat.NoChange &&
                eReduceColorDepth == ReduceColorDepthEnum.NoChange && !isSmall)
            {
                return true;
            }


            float fZoom = 1.0f;
            int iWidth = oImg.Width;
            int iHeight = oImg.Height;

            try
            {
                IPDFGraphicsFactory oFactory = PDFFactory.Worker.RFSGraphicsFactory;

                PDFBitmapBuilder oBuilder = new PDFBitmapBuilder();
                oImg.GetImage(oBuilder, false);
                PDFBitmap pBmp = oBuilder.Bitmap;

                // if factor if 1 it breaks when pixel data is being assigned
                bool isScaledDown = iLimitDPI > iMaxDpi;
                if (isScaledDown)
                {
                    iLimitDPI = iMaxDpi;
                    fZoom = (float)iMaxDpi / (float)m_fLimitDPI;

                    iWidth = (int)Math.Round(iWidth * fZoom);
                    iHeight = (int)Math.Round(iHeight * fZoom);

                    if (iHeight == 0)
                        iHeight = 1;
                    if (iWidth == 0)
                        iWidth = 1;

                    using (IRenderableBitmap oldPDFBmp = oFactory.CreateRenderableBitmap(pBmp))
                    {
                        pBmp = new PDFBitmap(iWidth, iHeight, PDFPixelFormat.Format32bppArgb);
                        pBmp.IsDisposable = true;
                        pBmp.AsPDFGraphics(oFactory,
                            pdfGraphics =>
                                {
                            // this will be used in the next image sample so we need to add a pure white background
                                    pdfGraphics.Clear(BBColor.White);
                                    pdfGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                                    pdfGraphics.DrawImage(oldPDFBmp, new BBRectangleF(0, 0, iWidth, iHeight), null,
                                        CancellationToken.None,
                                        PixelSnapMode.Round);
                                });
                    }
                }

                switch (eReduceColorDepth)
                {
                    case ReduceColorDepthEnum.Color8Bit:
                        pBmp.ConvertTo8BitColor();
                        break;
                    case ReduceColorDepthEnum.Grayscale:
                        pBmp.ConvertToGrayscale();
                        break;
                    case ReduceColorDepthEnum.Monochrome:
                        pBmp.ConvertToMonochrome();
                        break;
                    case ReduceColorDepthEnum.NoChange:
                        if (isScaledDown)
                        {
                            switch (m_eColorDepth)
                            {
                                case ReduceColorDepthEnum.Color8Bit:
                                    // JPEG doesn't support 8bit so we boost it
                                    if (eReduceImageFormat == ReduceImageFormat.JPEG2000 || eReduceImageFormat == ReduceImageFormat.JPEG)
                                        pBmp.ConvertPixelFormat(PDFPixelFormat.Format24bppRgb);
                                    else
                                        pBmp.ConvertTo8BitColor();
                                    break;
                                case ReduceColorDepthEnum.Grayscale:
                                    pBmp.ConvertToGrayscale();
                                    break;
                                case ReduceColorDepthEnum.Monochrome:
                                    pBmp.ConvertToMonochrome();
                                    break;
                                default:
                                    pBmp.ConvertPixelFormat(PDFPixelFormat.Format24bppRgb);
                                    break;
                            }
                        }
                        break;
                }

                int iCompressionRatio = -1;
                ImageTypeEnum eImageType = ImageTypeEnum.Bitmap;

                PDFObject oColorSpace = new PDFString("/DeviceGray", PDFStringEncodeEnum.NONE);

                if (!oImg.ImageMask && oImg.PDFStream.ContainsKey("ColorSpace"))
                {
                    oColorSpace = oImg.PDFStream["ColorSpace"].Clone();
                }
                switch (eReduceImageFormat)
                {
                    case ReduceImageFormat.JPEG:
                        switch (oReduceFSOpt.GetQuality(m_eColorDepth))
                        {
                            case ImageQualityLevel.High:
                                iCompressionRatio = 90;
                                break;
                            case ImageQualityLevel.Medium:
                                iCompressionRatio = 65;
                                break;
                            case ImageQualityLevel.Low:
                                iCompressionRatio = 40;
                                break;
                        }
                        eImageType = ImageTypeEnum.JPEG;
                        break;
                    case ReduceImageFormat.JPEG2000:
                        switch (oReduceFSOpt.GetQuality(m_eColorDepth))
                        {
                            case ImageQualityLevel.High:
                                iCompressionRatio = 90;
                                break;
                            case ImageQualityLevel.Medium:
                                iCompressionRatio = 65;
                                break;
                            case ImageQualityLevel.Low:
                                iCompressionRatio = 40;
                                break;
                        }
                        eImageType = ImageTypeEnum.JPEG2000;
                        break;
                    case ReduceImageFormat.PNG:
                        eImageType = ImageTypeEnum.Bitmap;
                        break;
                    case ReduceImageFormat.JBIG2:
                        eImageType = ImageTypeEnum.JBIG2;
                        break;
                    case ReduceImageFormat.MonochromeTiff:
                        eImageType = ImageTypeEnum.BitmapMono;
                        break;
                    case ReduceImageFormat.NoChange:
                        // 'NoChange' means the Reduce File Size methods shouldn't automatically choose the image format.
                        // The user OR Auto can override the NoChange setting, so we have to check for those cases
                        // If it is a JPEG
                        if (oImg.ImageType == ImageTypeEnum.JPEG)
                        {
                            switch (oReduceFSOpt.GetQuality(m_eColorDepth))
                            {
                                case ImageQualityLevel.High:
                                    iCompressionRatio = 90;
                                    break;
                                case ImageQualityLevel.Medium:
                                    iCompressionRatio = 65;
                                    break;
                                case ImageQualityLevel.Low:
                                    iCompressionRatio = 40;
                                    break;
                            }
                        }
                        //  If it is a JPEG2000
                        if (oImg.ImageType == ImageTypeEnum.JPEG2000)
                        {
                            switch (oReduceFSOpt.GetQuality(m_eColorDepth))
                            {
                                case ImageQualityLevel.High:
                                    iCompressionRatio = 90;
                                    break;
                                case ImageQualityLevel.Medium:
                                    iCompressionRatio = 65;
                                    break;
                                case ImageQualityLevel.Low:
                                    iCompressionRatio = 40;
                                    break;
                            }
                        }
                        eImageType = oImg.ImageType;
                        break;
                }
                bool result = true;
                if (oReduceFSOpt.ReduceOnly)
                {
                    result = oImg.SetImageIfSmaller(pBmp, null, eImageType, false, iLimitDPI, iCompressionRatio);
                }
                else
                {
                    oImg.SetImage(pBmp, null, eImageType, false);
                }

                PDFObject oNewColorSpace = oImg.PDFStream["ColorSpace"];
                if (!oNewColorSpace.ToPDFString().Equals(oColorSpace.ToPDFString()))
                {
                    pReduceFSData.SwapColorSpace(oColorSpace, oNewColorSpace, m_oResObj.PDFXRefPtr);
                }

                return result;
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Computes the lowest color Depth.
        /// </summary>
        /// <param name="pColorDepth">ColorDepth</param>
        /// <param name="pPDFImage">image</param>
        /// <returns>returns proposed lowest color depth</returns>
        private static ReduceColorDepthEnum ComputeLowestColorDepth(ReduceColorDepthEnum pColorDepth, PDFImage pPDFImage)
        {

            if (pColorDepth == ReduceColorDepthEnum.Monochrome)
            {
                return ReduceColorDepthEnum.Monochrome;
            }
            Dictionary<int, int> colorCountDict = new Dictionary<int, int>();
            IPDFBitmapBuilder bmpBuilder = new PDFBitmapBuilder();
            PDFBitmap oImage = bmpBuilder.GetImage(pPDFImage);

            if (oImage == null)
            {
                return pColorDepth;
            }
            long deviation = 0;

            oImage.ProcessPixels((x, y, color) =>
            {
                // grab color components
                byte r = (byte)((color & 0x00ff0000) >> 0x10);
                byte g = (byte)((color & 0x0000ff00) >> 0x8);
                byte b = (byte)((color & 0x000000ff));

                // track number of colors
                if (colorCountDict.ContainsKey(color))
                {
                    colorCountDict[color]++; // track color count
                }
                else
                {
                    colorCountDict[color] = 1;

                    // in the case of grayscale only a monochrome reduction is of interest
                    if (pColorDepth == ReduceColorDepthEnum.Grayscale && colorCountDict.Count > 2)
                    {
                        // break out of process and quit
                        return false;
                    }

                    // this is our short circuit for 8bit color which will take to long to determine
                    if (colorCountDict.Count > 256)
                    {
                        // break out of process and quit
                        return false;
                    }
                }

                // keep track for grayscale. note we also use it to determine grayscale investigation
                int grayColor = (r + g + b) / 3;
                deviation += Math.Abs(r - grayColor);
                deviation += Math.Abs(g - grayColor);
                deviation += Math.Abs(b - grayColor);

                // short circuit on 8bit color analysis. if the deviation is greater than 10 for a total
                //  before checking color counts there is no reason to go further
                if (pColorDepth == ReduceColorDepthEnum.Color8Bit && colorCountDict.Count > 2 && deviation > 10)
                {
                    // break out of process and quit
                    return false;
                }

                return true;
            });

            // at this point we have completed iterating to have the maximum accurate results for lowest colorbit.
            // we can determine return of grayscale/monochrome or if we should just stay with the original colorbit.
            if (colorCountDict.Count <= 2)
            {
                return ReduceColorDepthEnum.Monochrome;
            }
            if (colorCountDict.Count <= 256)
            {
                if (deviation < 10)
                    return ReduceColorDepthEnum.Grayscale;
                return oImage.Width * oImage.Height > 400
                           ? ReduceColorDepthEnum.Color8Bit
                           : ReduceColorDepthEnum.FullColor; // Don't reduce small images
            }
            return ReduceColorDepthEnum.FullColor;
        }

        /// <summary>
        /// Removes the ICC profile.
        /// </summary>
        /// <param name="pReduceFileSizeData">ReduceFileSizeData</param>
        internal override void RemoveICCProfile(ReduceFileSizeData pReduceFileSizeData)
        {
            IColorspaceFactory oFactory = PDFFactory.Internal.GetColorSpaceFactory();
            PDFStream oStream = m_oResObj as PDFStream;
            try
            {
                PDFObject oColorSpace = oStream["ColorSpace"];

                // deal with named color here
                if (oColorSpace is PDFArray)
                {
                    PDFArray pColorSpaceArr = (oColorSpace as PDFArray);

                    if (pColorSpaceArr.Length == 2)
                    {
                        PDFXRefPtr pICCCSPtr = pColorSpaceArr[1] as PDFXRefPtr;
                        XRefNode pOldCSNode = pReduceFileSizeData.GetXRefNode(pICCCSPtr);
                        PDFObject oICCCSObj = m_oDocument.GetXRefItem(pICCCSPtr);

                        ICCBased oICCCS = oFactory.CreateICCBased(m_oDocument, oICCCSObj as PDFDictionary);
                        m_oDocument.Edit(oStream.PDFXRefPtr);
                        oStream["ColorSpace"] = new PDFName(oICCCS.AlternateColorSpace.Name);

                        PDFXRef pOldCSXRef = m_oDocument.GetXRef(oStream.PDFXRefPtr);
                        if (pOldCSNode != null)
                        {
                            pOldCSNode.RemoveReference(pOldCSXRef);
                        }
                    }
                    else if (pColorSpaceArr.Length == 4)
                    {
                        PDFObject oMainRefObj = pColorSpaceArr[1];
                        if (oMainRefObj is PDFArray)
                        {
                            PDFArray pSubCSArray = oMainRefObj as PDFArray;
                            PDFXRefPtr pICCCSPtr = pSubCSArray[1] as PDFXRefPtr;
                            XRefNode pOldCSNode = pReduceFileSizeData.GetXRefNode(pICCCSPtr);
                            PDFObject oICCCSObj = m_oDocument.GetXRefItem(pICCCSPtr);

                            ICCBased oICCCS = oFactory.CreateICCBased(m_oDocument, oICCCSObj as PDFDictionary);
                            m_oDocument.Edit(pColorSpaceArr.PDFXRefPtrRoot);
                            pColorSpaceArr[1] = new PDFName(oICCCS.AlternateColorSpace.Name);

                            PDFXRef pOldCSXRef = m_oDocument.GetXRef(pColorSpaceArr.PDFXRefPtrRoot);
                            if (pOldCSNode != null)
                            {
                                pOldCSNode.RemoveReference(pOldCSXRef);
                            }
                        }
                        else if (oMainRefObj is PDFXRefPtr)
                        {
                            PDFXRefPtr pMainXRef = oMainRefObj as PDFXRefPtr;
                            PDFObject oRefArray = m_oDocument.GetXRefItem(pMainXRef);
                            if(oRefArray is PDFArray)
                            {
                                PDFArray pSubCSArray = (oRefArray as PDFArray);
                                PDFXRefPtr pICCCSPtr = pSubCSArray[1] as PDFXRefPtr;
                                XRefNode pOldCSNode = pReduceFileSizeData.GetXRefNode(pMainXRef);
                                PDFObject oICCCSObj = m_oDocument.GetXRefItem(pICCCSPtr);

                                ICCBased oICCCS = oFactory.CreateICCBased(m_oDocument, oICCCSObj as PDFDictionary);
                                m_oDocument.Edit(pColorSpaceArr.PDFXRefPtrRoot);
                                pColorSpaceArr[1] = new PDFName(oICCCS.AlternateColorSpace.Name);

                                PDFXRef pOldCSXRef = m_oDocument.GetXRef(pColorSpaceArr.PDFXRefPtrRoot);
                                if (pOldCSNode != null)
                                {
                                    pOldCSNode.RemoveReference(pOldCSXRef);
                                }
                            }
                        }
                    }
                }
                else if (oColorSpace is PDFXRefPtr)
                {
                    PDFXRefPtr pMainXRef = oColorSpace as PDFXRefPtr;
                    PDFObject oRefArray = m_oDocument.GetXRefItem(pMainXRef);
                    if (oRefArray is PDFArray)
                    {
                        PDFArray pColorSpaceArr = (oRefArray as PDFArray);
                        if (pColorSpaceArr.Length == 2)
                        {
                            PDFXRefPtr pICCCSPtr = pColorSpaceArr[1] as PDFXRefPtr;
                            XRefNode pOldCSNode = pReduceFileSizeData.GetXRefNode(pICCCSPtr);
                            PDFObject oICCCSObj = m_oDocument.GetXRefItem(pICCCSPtr);

                            ICCBased oICCCS = oFactory.CreateICCBased(m_oDocument, oICCCSObj as PDFDictionary);
                            m_oDocument.Edit(pMainXRef);
                            PDFXRef pOldCSXRef = m_oDocument.GetXRef(pMainXRef);
                            pOldCSXRef.SetData(new PDFName(oICCCS.AlternateColorSpace.Name));
                            if (pOldCSNode != null)
                            {
                                pOldCSNode.RemoveReference(pOldCSXRef);
                            }
                        }
                        else if (pColorSpaceArr.Length == 4)
                        {
                            PDFObject oMainRefObj = pColorSpaceArr[1];
                            if (oMainRefObj is PDFArray)
                            {
                                PDFArray pSubCSArray = oMainRefObj as PDFArray;
                                PDFXRefPtr pICCCSPtr = pSubCSArray[1] as PDFXRefPtr;
                                XRefNode pOldCSNode = pReduceFileSizeData.GetXRefNode(pICCCSPtr);
                                PDFObject oICCCSObj = m_oDocument.GetXRefItem(pICCCSPtr);

                                ICCBased oICCCS = oFactory.CreateICCBased(m_oDocument, oICCCSObj as PDFDictionary);
                                m_oDocument.Edit(pColorSpaceArr.PDFXRefPtrRoot);
                                pColorSpaceArr[1] = new PDFName(oICCCS.AlternateColorSpace.Name);

                                PDFXRef pOldCSXRef = m_oDocument.GetXRef(pColorSpaceArr.PDFXRefPtrRoot);
                                if (pOldCSNode != null)
                                {
                                    pOldCSNode.RemoveReference(pOldCSXRef);
                                }
                            }
                            else if (oMainRefObj is PDFXRefPtr)
                            {
                                PDFXRefPtr pMainXRef2 = oMainRefObj as PDFXRefPtr;
                                PDFObject oRefArray2 = m_oDocument.GetXRefItem(pMainXRef2);
                                if (oRefArray2 is PDFArray)
                                {
                                    PDFArray pSubCSArray = (oRefArray2 as PDFArray);
                                    PDFXRefPtr pICCCSPtr = pSubCSArray[1] as PDFXRefPtr;
                                    XRefNode pOldCSNode = pReduceFileSizeData.GetXRefNode(pMainXRef2);
                                    PDFObject oICCCSObj = m_oDocument.GetXRefItem(pICCCSPtr);

                                    ICCBased oICCCS = oFactory.CreateICCBased(m_oDocument, oICCCSObj as PDFDictionary);
                                    m_oDocument.Edit(pColorSpaceArr.PDFXRefPtrRoot);
                                    pColorSpaceArr[1] = new PDFName(oICCCS.AlternateColorSpace.Name);

                                    PDFXRef pOldCSXRef = m_oDocument.GetXRef(pColorSpaceArr.PDFXRefPtrRoot);
                                    if (pOldCSNode != null)
                                    {
                                        pOldCSNode.RemoveReference(pOldCSXRef);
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
        /// Lowers the usage recorded for this image from the resource pResName of pDocObject (the
        /// reverse of UpdateUsage's count), for a drawing that no longer references it.
        /// </summary>
        internal void ReduceUsage(DocObject pDocObject, string pResName)
        {
            if (m_oResCountDict.TryGetValue(ResourceItemCounter.KeyName(pDocObject, pResName), out ResourceItemCounter counter)) counter.ReduceUsage();
            if (m_iTotalCounter > 0) m_iTotalCounter--;
        }

        /// <summary>
        /// True when the image, drawn without any mask or transparency, is one solid colour
        /// (returned in pColor); the same test as the cleanse's OptimizeSolidColorImages.
        /// </summary>
        internal bool IsSolidColor(out BBColor pColor)
        {
            pColor = BBColor.White;
            if (m_oDocObj == null || !(m_oResObj is PDFStream)) return false; // not inspected by UpdateUsage
            PDFImage img = new PDFImage(m_oDocObj, m_oResObj as PDFStream);
            if (!img.Parse() || img.HasTransparency()) return false;
            using PDFBitmap oImage = new PDFBitmapBuilder().GetImage(img);
            return oImage != null && oImage.IsSolidColor(out pColor, 1, true);
        }

        /// <summary>
        /// Removes the compression if it is small.
        /// </summary>
        internal void RemoveCompressionIfSmall()
        {
            PDFImage img = new PDFImage(m_oDocObj, m_oResObj as PDFStream);
            img.Parse();
            if (img.Width * img.Height >= PDFImage.SMALL_PIXEL_COUNT)
            {
                return; // we don't want to do anything to this
            }
            else
            {
                IPDFBitmapBuilder bmpBuilder = new PDFBitmapBuilder();
                PDFBitmap oImage = bmpBuilder.GetImage(img);

                img.SetImageIfSmaller(oImage, null, img.ImageType, false, -1, -1);
            }
        }

        /// <summary>
        /// The size of an uncompressed image dictionary
        /// </summary>
        private static int UNCOMPRESSED_IMAGEDICT_SIZE = 120;
    }
}
