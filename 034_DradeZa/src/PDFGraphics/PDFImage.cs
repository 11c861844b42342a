using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// PDF Image
    /// </summary>
    internal class PDFImage : IBitmapSource
    {
        #region Member Variables

        /// <summary>
        /// PDF Stream Key = Type string
        /// </summary>
        internal const string KEY_TYPE = "Type";

        /// <summary>
        /// PDF Stream Key = Subtype string
        /// </summary>
        internal const string KEY_SUBTYPE = "Subtype";

        /// <summary>
        /// PDF Stream Key = Width string
        /// </summary>
        internal const string KEY_WIDTH_INLINE = "W";

        /// <summary>
        /// PDF Stream Key = Width string
        /// </summary>
        internal const string KEY_WIDTH = "Width";

        /// <summary>
        /// PDF Stream Key = Height string
        /// </summary>
        internal const string KEY_HEIGHT_INLINE = "H";

        /// <summary>
        /// PDF Stream Key = Height string
        /// </summary>
        internal const string KEY_HEIGHT = "Height";

        /// <summary>
        /// PDF Stream Key = ColorSpace string
        /// </summary>
        internal const string KEY_COLOR_SPACE_INLINE = "CS";

        /// <summary>
        /// PDF Stream Key = ColorSpace string
        /// </summary>
        internal const string KEY_COLOR_SPACE = "ColorSpace";

        /// <summary>
        /// PDF Stream Key = BitspecComponent string
        /// </summary>
        internal const string KEY_BITS_PER_COMPONENT_INLINE = "BPC";

        /// <summary>
        /// PDF Stream Key = BitspecComponent string
        /// </summary>
        internal const string KEY_BITS_PER_COMPONENT = "BitsPerComponent";

        /// <summary>
        /// PDF Stream Key = Intent string
        /// </summary>
        internal const string KEY_INTENT = "Intent";

        /// <summary>
        /// PDF Stream Key = ImageMask string
        /// </summary>
        internal const string KEY_IMAGE_MASK_INLINE = "IM";

        /// <summary>
        /// PDF Stream Key = ImageMask string
        /// </summary>
        internal const string KEY_IMAGE_MASK = "ImageMask";

        /// <summary>
        /// PDF Stream Key = Mask string
        /// </summary>
        internal const string KEY_MASK = "Mask";

        /// <summary>
        /// PDF Stream Key = SMask string
        /// </summary>
        internal const string KEY_SMASK = "SMask";

        /// <summary>
        /// PDF Stream Key = SMask In Data Number (0, 1, 2)
        /// </summary>
        private const string KEY_SMASKINDATA = "SMaskInData";

        /// <summary>
        /// PDF Stream Key = Decode string
        /// </summary>
        protected const string KEY_DECODE_INLINE = "D";

        /// <summary>
        /// PDF Stream Key = Decode string
        /// </summary>
        internal const string KEY_DECODE = "Decode";

        /// <summary>
        /// PDF Stream Key = Interpolate string
        /// </summary>
        protected const string KEY_INTERPOLATE_INLINE = "I";

        /// <summary>
        /// PDF Stream Key = Interpolate string
        /// </summary>
        private const string KEY_INTERPOLATE = "Interpolate";

        /// <summary>
        /// PDF Stream Key = Alternates string
        /// </summary>
        private const string KEY_ALTERNATES = "Alternates";

        /// <summary>
        /// PDF Stream Key = Name string
        /// </summary>
        private const string KEY_NAME = "Name";

        /// <summary>
        /// PDF Stream Key = StructParent string
        /// </summary>
        private const string KEY_STRUCTPARENT = "StructParent";

        /// <summary>
        /// PDF Stream Key = ID string
        /// </summary>
        private const string KEY_ID = "ID";

        /// <summary>
        /// PDF Stream Key = OPI string
        /// </summary>
        private const string KEY_OPI = "OPI";

        /// <summary>
        /// PDF Stream Key = Metadata string
        /// </summary>
        private const string KEY_METADATA = "Metadata";

        /// <summary>
        /// PDF Stream Key = Optional Content string
        /// </summary>
        private const string KEY_OC = "OC";

        /// <summary>
        /// PDF Stream Key = Matte string
        /// </summary>
        private const string KEY_MATTE = "Matte";

        /// <summary>
        /// Small pixel count size(20 X 20 pixels)
        /// </summary>
        public static int SMALL_PIXEL_COUNT = 20 * 20;

        /// <summary>
        /// Tiny pixel count size(10 X 10 pixels)
        /// </summary>
        public static int TINY_PIXEL_COUNT = 100;

        /// <summary>
        /// The PDF image stream
        /// </summary>
        protected PDFStream m_oStream;

        protected IXRefPtrResolver _xrefResolver;

        protected IDocumentEditor _docEditor;

        /// <summary>
        /// Parent Document
        /// </summary>
        protected Document m_oDoc;
        private DocObject m_oDocObj;

        /// <summary>
        /// Image type
        /// </summary>
        protected ImageTypeEnum m_eImageType;

        /// <summary>
        /// True if this is an image mask
        /// </summary>
        private bool m_bImageMask;

        /// <summary>
        /// True if image is interpolated
        /// </summary>
        private bool m_bInterpolate;

        /// <summary>
        /// Width of the image
        /// </summary>
        protected int m_iWidth;

        /// <summary>
        /// Height of the image
        /// </summary>
        protected int m_iHeight;

        #endregion Member Variables

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the PDFImage class from a PDFBitmap
        /// </summary>
        /// <param name="pDocObj">
        /// The document object this image is being used on
        /// </param>
        /// <param name="pPDFBitmap">
        /// The PDFBitmap object that will be turned into a PDFImage
        /// </param>
        /// <param name="pName">
        /// The name to used to associate this image with the document
        /// </param>
        /// <param name="pImageType">
        /// The image type
        /// </param>
        /// <param name="pIsMask">
        /// True if this image is an image mask
        /// </param>
        public PDFImage(DocObject pDocObj, PDFBitmap pPDFBitmap, string pName, ImageTypeEnum pImageType, bool pIsMask)
        {
            m_oDocObj = pDocObj;
            m_oDoc = pDocObj.Document;
            _docEditor = m_oDoc;
            _xrefResolver = m_oDoc;
            m_oStream = new PDFStream();
            PDFName oResName = null;

            if (!string.IsNullOrEmpty(pName))
            {
                oResName = new PDFName(pName, false);
            }

            SetImage(pPDFBitmap, oResName, pImageType, null, pIsMask);
        }

        /// <summary>
        /// Initializes a new instance of the PDFImage class from a PDFBitmap
        /// </summary>
        /// <param name="pDocObj">
        /// The document object this image is being used on
        /// </param>
        /// <param name="pPDFBitmap">
        /// The PDFBitmap object that will be turned into a PDFImage
        /// </param>
        /// <param name="pName">
        /// The name to used to associate this image with the document
        /// </param>
        /// <param name="pImageType">
        /// The image type
        /// </param>
        /// <param name="pImageColorSpace">
        /// The color space
        /// </param>
        /// <param name="pIsMask">
        /// True if this image is an image mask
        /// </param>
        internal PDFImage(DocObject pDocObj, PDFBitmap pPDFBitmap, string pName, ImageTypeEnum pImageType, PDFObject pImageColorSpace, bool pIsMask)
        {
            m_oDocObj = pDocObj;
            m_oDoc = pDocObj.Document;
            _docEditor = m_oDoc;
            _xrefResolver = m_oDoc;
            m_oStream = new PDFStream();

            SetImage(pPDFBitmap, new PDFName(pName, false), pImageType, pImageColorSpace, pIsMask);
        }

        /// <summary>
        /// Initializes a new instance of the PDFImage class
        /// </summary>
        /// <param name="pDocObj">
        /// The document object this image is being used on
        /// </param>
        /// <param name="pStream">
        /// The Stream object this image is based on.
        /// </param>
        public PDFImage(DocObject pDocObj, PDFStream pStream)
        {
            m_oDocObj = pDocObj;
            m_oDoc = pDocObj.Document;
            _docEditor = m_oDoc;
            _xrefResolver = m_oDoc;
            m_oStream = pStream;
            m_eImageType = ImageTypeEnum.Bitmap;
        }

        /// <summary>
        /// Initializes a new instance of the PDFImage class from a document
        /// </summary>
        /// <param name="pDocument">
        /// The document object this image is being used on
        /// </param>
        /// <param name="pStream">
        /// The Stream object this image is based on.
        /// </param>
        public PDFImage(Document pDocument, PDFStream pStream)
        {
            m_oDocObj = null;
            m_oDoc = pDocument;
            _docEditor = m_oDoc;
            _xrefResolver = m_oDoc;
            m_oStream = pStream;
            m_eImageType = ImageTypeEnum.Bitmap;
        }

        /// <summary>
        /// Initializes a new instance of the PDFImage class with no stream
        /// </summary>
        /// <param name="pDocObj">
        /// The document object this image is being used on
        /// </param>
        internal PDFImage(DocObject pDocObj)
        {
            m_oStream = null;
            m_oDocObj = pDocObj;
            m_oDoc = pDocObj.Document;
            _docEditor = m_oDoc;
            _xrefResolver = m_oDoc;
            m_eImageType = ImageTypeEnum.Bitmap;
        }

        /// <summary>
        /// An image on another stream of this image's owner: its document object when there is
        /// one, else its document.
        /// </summary>
        private PDFImage NewImageOnOwner(PDFStream pStream)
        {
            return m_oDocObj != null ? new PDFImage(m_oDocObj, pStream) : new PDFImage(m_oDoc, pStream);
        }

        /// <summary>
        /// Clear all our references and set to null
        /// </summary>
        internal void Dispose()
        {
            m_oStream = null;
            m_oDocObj = null;
            _docEditor = null;
            _xrefResolver = null;
            m_oDoc = null;
        }
        #endregion Constructors and Destructor

        #region Public Methods

        /// <summary>
        /// Remove the image
        /// </summary>
        /// <param name="pResName">The image name</param>
        /// <returns>true or false</returns>
        public bool Delete(PDFName pResName)
        {
            if (m_oDocObj != null)
            {
                m_oDocObj.SetResourcePtr("XObject", pResName.Value, null);
                Dispose();
                m_eImageType = ImageTypeEnum.None;
                m_bImageMask = false;
                m_bInterpolate = false;
                m_iWidth = 0;
                m_iHeight = 0;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the mask color of the image
        /// </summary>
        public PDFObject MaskColor
        {
            get
            {
                return _xrefResolver.GetXRefItem(m_oStream[KEY_MASK]);
            }

            set
            {
                _docEditor.Edit(m_oStream.PDFXRefPtr);

                if (value == null)
                {
                    m_oStream.Remove(KEY_MASK);
                    return;
                }
                m_oStream[KEY_MASK] = value;
                m_oStream.CachedObjectClear();
            }
        }

        /// <summary>
        /// Gets true if this image is an image mask. An image mask can be used
        /// to give the image a unique color instead of the colorspace color.
        /// </summary>
        /// <see cref="CheckImageMask"/>
        public bool ImageMask
        {
            get { return m_bImageMask; }
        }

        /// <summary>
        /// Gets true if this image is an image mask. An image mask can be used
        /// to give the image a unique color instead of the colorspace color.
        /// </summary>
        /// <see cref="ImageMask"/>
        public bool CheckImageMask()
        {
            if (m_oStream == null)
            {
                return false;
            }

            var imStm = m_oStream[KEY_IMAGE_MASK_INLINE] as PDFBool;
            if (imStm == null)
            {
                imStm = m_oStream[KEY_IMAGE_MASK] as PDFBool;
            }

            if (imStm != null)
            {
                m_bImageMask = imStm.Value;
            }
            else
            {
                m_bImageMask = false;
            }

            return m_bImageMask;
        }

        /// <summary>
        /// Checks the Mask array to see if it contains enough values for a given color space
        /// and if it does not, we remove the mask.
        /// </summary>
        /// <returns>True if the mask array was updated</returns>
        public bool CheckAndRepairMask()
        {
            var maskArr = _xrefResolver.GetXRefItem(m_oStream[KEY_MASK]) as PDFArray;

            // Darn, there isn't anyway around this as we need to know the colorspace to work with the mask
            // otherwise we need to infer the colorspace based on what is in the mask
            if (maskArr != null)
            {
                AColorSpace colorSpace = null;
                var csObj = m_oStream[KEY_COLOR_SPACE_INLINE] ?? m_oStream[KEY_COLOR_SPACE];

                if (csObj != null)
                {
                    colorSpace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, csObj);
                }

                if (colorSpace != null && (colorSpace.ComponentCount * 2) != maskArr.Length)
                {
                    _docEditor.Edit(m_oStream);
                    m_oStream.Remove(KEY_MASK);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets or sets true if image is to be interpolated
        /// </summary>
        public virtual bool Interpolate
        {
            get
            {
                return m_bInterpolate;
            }

            set
            {
                if (value != m_bInterpolate)
                {
                    _docEditor.Edit(m_oStream);
                    m_bInterpolate = value;
                    m_oStream[KEY_INTERPOLATE] = new PDFBool(value);
                }
            }
        }

        /// <summary>
        /// Gets the name of the image
        /// </summary>
        public string Name
        {
            get
            {
                var res = m_oStream[KEY_NAME] as PDFName;

                if (res != null)
                {
                    return res.Value;
                }

                return null;
            }
        }

        public string ID
        {
            get
            {
                var res = m_oStream[KEY_ID];

                if (res != null)
                {
                    res = _xrefResolver.GetXRefItem(res);
                    if(res is PDFString)
                    {
                        return (res as PDFString).Value;
                    }
                    else
                    {
                        return null;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the optional metadata stream for the image
        /// </summary>
        public PDFStream MetaData
        {
            get
            {
                var res = m_oStream[KEY_METADATA];
                if (res != null)
                {
                    res = _xrefResolver.GetXRefItem(res);
                    return res as PDFStream;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the optional content entry for the image
        /// </summary>
        public PDFDictionary OC
        {
            get
            {
                var res = m_oStream[KEY_OC];

                if (res != null)
                {
                    res = _xrefResolver.GetXRefItem(res);
                    if (res is PDFDictionary)
                    {
                        return res as PDFDictionary;
                    }
                    else
                    {
                        return null;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the structure parent element for this image
        /// </summary>
        public PDFNumber StructParent
        {
            get { return m_oStream[KEY_STRUCTPARENT] as PDFNumber; }
        }

        /// <summary>
        /// Gets true if this PDF supports OPI
        /// </summary>
        public PDFDictionary OPI
        {
            get
            {
                var opiObj = m_oStream[KEY_OPI];
                opiObj = _xrefResolver.GetXRefItem(opiObj);

                if (opiObj is PDFDictionary)
                {
                    return opiObj as PDFDictionary;
                }

                return null;
            }
        }

        public PDFStream PDFStream
        {
            get { return m_oStream; }
        }

        public DocObject DocObject
        {
            get
            {
                return m_oDocObj;
            }
        }

        Document IBitmapSource.Document => m_oDoc;
        PDFXRefPtr IBitmapSource.StreamPtr => m_oStream?.PDFXRefPtr;

        /// <summary>
        /// Checks if this image has transparency
        /// </summary>
        /// <returns>True if softmask, explicit mask or image mask exists</returns>
        public bool HasTransparency()
        {
            return (m_oStream.ContainsKey(KEY_IMAGE_MASK) ||
                m_oStream.ContainsKey(KEY_IMAGE_MASK_INLINE) ||
                m_oStream.ContainsKey(KEY_SMASK) ||
                m_oStream.ContainsKey(KEY_MASK));
        }

        /// <summary>
        /// Check if this image has transparency, except for the cache.
        /// </summary>
        /// <remarks>The cache will cause the bitmap to take longer to make, even though it happes parrellel.<remarks>
        /// <returns>True if softmask, explicit mask or image mask exists</returns>
        /// <param name="pPDFBitmap"> the cached bitmap, teh cached bitmaps SMask should be for this, allows one to be built in parralell.</param>
        public bool HasTransparencyNotIL(IRenderableBitmap pPDFBitmap)
        {
            if (m_oStream.ContainsKey(KEY_SMASK) ||
                m_oStream.ContainsKey(KEY_MASK))
            {
                return true;
            }
            else if (m_oStream.ContainsKey(KEY_IMAGE_MASK))
            {
                return pPDFBitmap.CheckImageMaskForTransparency();
            }

            return false;
        }

        /// <summary>
        /// Checks if this image has transparency in the inline Image Dictionary
        /// </summary>
        /// <returns>True if image dictionary has /IM==true </returns>
        public bool HasTransparencyInline()
        {
            return m_oStream.ContainsKey(KEY_IMAGE_MASK_INLINE);
        }

        /// <summary>
        /// Checks if this image, soft mask, or explicit mask has transparency
        /// </summary>
        /// <returns>True if softmask, explicit mask or image mask exists</returns>
        internal static bool HasTransparency(PDFStream pPDFStream)
        {
            return (pPDFStream.ContainsKey(KEY_IMAGE_MASK) ||
                    pPDFStream.ContainsKey(KEY_IMAGE_MASK_INLINE) ||
                    pPDFStream.ContainsKey(KEY_SMASK) ||
                    pPDFStream.ContainsKey(KEY_MASK));
        }

        /// <summary>
        /// Gets the the mask for this image as a PDFImage
        /// </summary>
        /// <returns>The mask image</returns>
        public PDFImage MaskPDFImage
        {
            get
            {
                PDFStream maskStmContainer = _xrefResolver.GetXRefItem(m_oStream[KEY_MASK]) as PDFStream;

                if (maskStmContainer != null)
                {
                    return NewImageOnOwner(maskStmContainer);
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the mask for this image
        /// </summary>
        /// <param name="maskImage">
        /// The mask image
        /// </param>
        public void SetExplicitMask(PDFImage maskImage)
        {
            _docEditor.Edit(m_oStream.PDFXRefPtr);
            m_oStream[KEY_MASK] = maskImage.PDFStream.PDFXRefPtr;
        }

        /// <summary>
        /// Sets the mask for this image
        /// </summary>
        /// <param name="maskImage">
        /// The mask image
        /// </param>
        internal void SetExplicitMaskXRefPtr(PDFXRefPtr maskImagePtr)
        {
            _docEditor.Edit(m_oStream.PDFXRefPtr);
            m_oStream[KEY_MASK] = maskImagePtr;
        }

        /// <summary>
        /// Set the soft mask as an XrefPtr
        /// </summary>
        /// <param name="maskImagePtr">XRefPtr to a PDFImage</param>
        internal void SetSoftMaskXRefPtr(PDFXRefPtr maskImagePtr)
        {
            _docEditor.Edit(m_oStream.PDFXRefPtr);
            m_oStream[KEY_SMASK] = maskImagePtr;
        }

        /// <summary>
        /// Used to give the image resource id to the Image Track to determine
        /// for images that are used more than once.
        /// </summary>
        /// <param name="imageTracker">The Image Tracker</param>
        public void AddResourceMask(ILargeImageTracker imageTracker)
        {
            PDFStream maskStm = _xrefResolver.GetXRefItem(m_oStream[KEY_MASK]) as PDFStream;

            if (maskStm == null)
            {
                maskStm = _xrefResolver.GetXRefItem(m_oStream[KEY_SMASK]) as PDFStream;
            }

            if (maskStm != null)
            {
                imageTracker.ResourceAdd(maskStm.PDFXRefPtr);
            }
        }

        /// <summary>
        /// Gets the soft mask for this image as a PDFImage
        /// </summary>
        public PDFImage GetSMaskImage()
        {
            PDFXRefPtr sMaskPtr = m_oStream[KEY_SMASK] as PDFXRefPtr;
            if (sMaskPtr != null)
            {
                PDFStream sMaskStream = _xrefResolver.GetXRefItem(sMaskPtr) as PDFStream;
                if (sMaskStream != null)
                {
                    PDFImage pdfImage = null;
                    try
                    {
                        pdfImage = NewImageOnOwner(sMaskStream);
                        pdfImage.ParseWidth();
                        pdfImage.ParseHeight();
                    }
                    catch (Exception oExp)
                    {
                        PDFUtil.Report.Err(oExp, "GetSMaskImage() Threw Exception");
                    }
                    return pdfImage;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the image's xref
        /// </summary>
        public PDFXRef XRef
        {
            get { return _xrefResolver.GetXRef(m_oStream.PDFXRefPtr); }
        }

        /// <summary>
        /// Gets the image type
        /// </summary>
        public ImageTypeEnum ImageType
        {
            get
            {
                return m_eImageType;
            }
        }

        /// <summary>
        /// Gets the image ColorSpace
        /// </summary>
        internal PDFObject ColorSpace
        {
            get
            {
                if (m_oStream.ContainsKey(KEY_COLOR_SPACE_INLINE))
                {
                    return _xrefResolver.GetXRefItem(m_oStream[KEY_COLOR_SPACE_INLINE]);
                }
                else
                {
                    return _xrefResolver.GetXRefItem(m_oStream[KEY_COLOR_SPACE]);
                }
            }
        }

        /// <summary>
        /// Gets the height of the image
        /// </summary>
        public int Height
        {
            get { return m_iHeight; }
        }

        /// <summary>
        /// Gets the width of the image
        /// </summary>
        public int Width
        {
            get { return m_iWidth; }
        }

        /// <summary>
        /// Gets the underlying image
        /// </summary>
        /// <param name="pBuilder">
        /// The object that is requesting the image
        /// </param>
        public void GetImage(IBitmapBuilder pBuilder)
        {
            GetImage(pBuilder, true);
        }

        /// <summary>
        /// Used to parse the height and width off the image stream, This also detect image type.
        /// </summary>
        public bool Parse()
        {
            try
            {
                ParseWidth();
                ParseHeight();

                var isMonochromeObj = m_oStream[KEY_IMAGE_MASK_INLINE] as PDFBool;
                if (isMonochromeObj == null)
                {
                    isMonochromeObj = m_oStream[KEY_IMAGE_MASK] as PDFBool;
                }

                if (isMonochromeObj != null)
                {
                    m_bImageMask = isMonochromeObj.Value;
                }
                else
                {
                    m_bImageMask = false;
                }
                if (isMonochromeObj != null && isMonochromeObj.Value)
                {
                    m_eImageType = ImageTypeEnum.BitmapMono;
                }

                // Interpolation will increase the rendered image, don't turn it on for small images.
                var isInterpolated = m_oStream[KEY_INTERPOLATE_INLINE] as PDFBool;
                if (isInterpolated == null)
                {
                    isInterpolated = m_oStream[KEY_INTERPOLATE] as PDFBool;
                }

                if (isInterpolated != null)
                {
                    m_bInterpolate = isInterpolated.Value;
                }
                else
                {
                    m_bInterpolate = m_iHeight > 512 &&
                        m_iWidth > 512;
                }

                return true;
            }
            catch (Exception oExp)
            {
                PDFUtil.Report.Err(oExp, "Parse() Threw Exception");
                return false;
            }
        }

        /// <summary>
        /// Parses the width of the image
        /// </summary>
        public void ParseWidth()
        {
            // Set width
            var pdfWidth = _xrefResolver.GetXRefItem(m_oStream[KEY_WIDTH_INLINE]) as PDFNumber;

            if (pdfWidth == null)
            {
                pdfWidth = _xrefResolver.GetXRefItem(m_oStream[KEY_WIDTH]) as PDFNumber;
            }

            if (pdfWidth != null)
            {
                m_iWidth = pdfWidth.ValueInt;
            }
        }

        /// <summary>
        /// Parses the height of the image
        /// </summary>
        public void ParseHeight()
        {
            // Set height
            var pdfHeight = _xrefResolver.GetXRefItem(m_oStream[KEY_HEIGHT_INLINE]) as PDFNumber;

            if (pdfHeight == null)
            {
                pdfHeight = _xrefResolver.GetXRefItem(m_oStream[KEY_HEIGHT]) as PDFNumber;
            }

            if (pdfHeight != null)
            {
                m_iHeight = pdfHeight.ValueInt;
            }
        }

        /// <summary>
        /// Gets the underlying image
        /// </summary>
        /// <param name="pBuilder">The object that is requesting the image</param>
        /// <param name="pApplySoftMask">Whether a soft mask should be applied (for when an image contains a null mask key, and null Decode)</param>
        public void GetImage(IBitmapBuilder pBuilder, bool pApplyMask)
        {
            Parse();
            TryGetImage(pBuilder, pApplyMask, true);
        }


        /// <summary>
        /// A copy of the cached bitmap of this object
        /// </summary>
        PDFBitmap IBitmapSource.PDFBitmapCache
        {
            get { return PDFStream.CachedPDFBitmap; }
            set
            {
                var pdfbitmap = value;
                if (pdfbitmap != null)
                {
                    PDFStream.CachedPDFBitmap = pdfbitmap;
                }
            }
        }

        /// <summary>
        /// Gets the underlying image
        /// </summary>
        /// <param name="pBuilder">The object that is requesting the image</param>
        /// <param name="pApplySoftMask">Whether a soft mask should be applied (for when an image contains a null mask key, and null Decode)</param>
        /// <param name="pFirstTry">True if this is the first time attempting to parse the image</param>
        public bool TryGetImage(IBitmapBuilder pBuilder, bool pApplyMask, bool pFirstTry)
        {
            try
            {
                // If this is the second time we are here then we need to go back to
                // the original stream. We stored the un-edited length when the stream was loaded.
                if (!pFirstTry)
                {
                    m_oStream.TrimToLength(_xrefResolver);
                }

                AColorSpace imageColorspace = null;
                var maskObj = _xrefResolver.GetXRefItem(m_oStream[KEY_MASK]);
                PDFImage sMaskImage = GetSMaskImage();

                var sMaskInDataObj = m_oStream[KEY_SMASKINDATA] as PDFNumber;
                if (sMaskInDataObj != null)
                {
                    PDFUtil.Report.Msg("Image\\SMaskInData", "Value = " + sMaskInDataObj.ValueInt);
                }
                var alternatesObj = m_oStream[KEY_ALTERNATES] as PDFArray;

                if (alternatesObj != null)
                {
                    PDFUtil.Report.Msg("Image\\Alternate", "Found Length = " + alternatesObj.Length);
                }

                var colorSpace = m_oStream[KEY_COLOR_SPACE_INLINE] ?? m_oStream[KEY_COLOR_SPACE];
                var colorSpaceFactory = PDFFactory.Internal.GetColorSpaceFactory();

                if (sMaskImage != null)
                {
                    // Hack to get Acrobat to interpolate images the same as us
                    // It doesn't appear that non soft masked images are interpolated
                    if (sMaskImage.Width > 8 || sMaskImage.Height > 8)
                    {
                        m_bInterpolate = true;
                    }
                }

                // Get the decompressed data
                lock (m_oStream.SyncRoot)
                {
                    using (var oStream = m_oStream.DeCompress(_xrefResolver, AColorSpace.IsDataRaw(_xrefResolver, colorSpace), ref m_eImageType))
                    {
                        if (oStream != null)
                        {
                            switch (m_eImageType)
                            {
                                case ImageTypeEnum.JPEG:

                                    //source ColorSpace will be good for all subImages.
                                    imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, colorSpace);

                                    //dot match resized by pdf creation
                                    if (imageColorspace is DeviceRGB && oStream.Length != m_iWidth * m_iHeight * 3 ||
                                        imageColorspace is DeviceCMYK && oStream.Length != m_iWidth * m_iHeight * 4 ||
                                        imageColorspace is DeviceGray && oStream.Length != m_iWidth * m_iHeight)
                                    {
                                        PDFUtil.Report.Err("colorSpace does not match streamed data");
                                        if (oStream.Length == m_iWidth * m_iHeight * 3)
                                            imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, new PDFName("DeviceRGB"));
                                        else if (oStream.Length == m_iWidth * m_iHeight * 4)
                                            imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, new PDFName("DeviceCMYK"));
                                        else if (oStream.Length == m_iWidth * m_iHeight)
                                            imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, new PDFName("DeviceGray"));
                                    }

                                    if (imageColorspace == null)
                                    {
                                        return false;
                                    }

                                    if (maskObj != null && pApplyMask)
                                    {
                                        ConditionMaskColorSpace(imageColorspace, maskObj);
                                    }

                                    ComponentInterpolator jpgComponentInterpolator = GetComponentInterpolator(imageColorspace);

                                    var maskData = GetMaskData(sMaskImage, maskObj, imageColorspace, pApplyMask);

                                    pBuilder.GetImage(oStream,
                                        imageColorspace,
                                        jpgComponentInterpolator,
                                        maskData,
                                        m_iWidth,
                                        m_iHeight,
                                        m_bInterpolate,
                                        m_bImageMask);
                                    oStream.SetLength(0);
                                    break;
                                case ImageTypeEnum.JPEG2000:                // Let the builder determine the color space from the JP2 stream
                                    if (colorSpace != null)
                                    {
                                        imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, colorSpace);
                                    }

                                    if (imageColorspace == null)
                                    {
                                        imageColorspace = colorSpaceFactory.CreateDeviceRGB();
                                    }

                                    if (maskObj != null && pApplyMask)
                                    {
                                        ConditionMaskColorSpace(imageColorspace, maskObj);
                                    }

                                    var jp2MaskData = GetMaskData(sMaskImage, maskObj, imageColorspace, pApplyMask);
                                    if (imageColorspace is Indexed)
                                    {
                                        var imgCS = imageColorspace as Indexed;
                                        var jp2ComponentInterpolator = GetComponentInterpolator(imgCS.AlternateColorSpace);

                                        pBuilder.GetImage(oStream,
                                            imgCS.AlternateColorSpace,
                                            jp2ComponentInterpolator,
                                            jp2MaskData,
                                            m_iWidth,
                                            m_iHeight,
                                            m_bInterpolate,
                                            m_bImageMask);
                                    }
                                    else
                                    {
                                        pBuilder.GetImage(oStream,
                                            imageColorspace,
                                            GetComponentInterpolator(imageColorspace),
                                            jp2MaskData,
                                            m_iWidth,
                                            m_iHeight,
                                            m_bInterpolate,
                                            m_bImageMask);
                                    }
                                    break;
                                case ImageTypeEnum.BitmapMono:
                                case ImageTypeEnum.JBIG2:                        // Bilevel jbig2, compressed by PDF Tools DLL
                                    if (colorSpace != null)
                                    {
                                        imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, colorSpace);
                                    }
                                    if (imageColorspace == null)
                                    {
                                        imageColorspace = colorSpaceFactory.CreateDeviceGray();
                                    }

                                    var monoComponentInterpolator = (m_eImageType == ImageTypeEnum.BitmapMono) ?
                                        GetComponentInterpolator(imageColorspace, 1) :
                                        GetComponentInterpolator(imageColorspace, 1, true);   // jbig2 reverses decode
                                    var monoMaskData = GetMaskData(sMaskImage, maskObj, imageColorspace, pApplyMask);

                                    pBuilder.GetImage(oStream,
                                        imageColorspace,
                                        monoComponentInterpolator,
                                        monoMaskData,
                                        m_iWidth,
                                        m_iHeight,
                                        m_bInterpolate,
                                        m_bImageMask);
                                    break;
                                case ImageTypeEnum.Bitmap:
                                case ImageTypeEnum.Bitmap_TIFF:
                                case ImageTypeEnum.Bitmap_PNG:
                                case ImageTypeEnum.Bitmap_ZIP:
                                    if (colorSpace != null)
                                    {
                                        imageColorspace = AColorSpace.FromPDFObject(_xrefResolver, m_oDocObj, colorSpace);
                                    }

                                    if (imageColorspace == null)
                                    {
                                        imageColorspace = colorSpaceFactory.CreateDeviceRGB();
                                    }

                                    if (maskObj != null && pApplyMask)
                                    {
                                        ConditionMaskColorSpace(imageColorspace, maskObj);
                                    }

                                    ComponentInterpolator bmpComponentInterpolator = GetComponentInterpolator(imageColorspace);
                                    var fleMaskData = GetMaskData(sMaskImage, maskObj, imageColorspace, pApplyMask);

                                    pBuilder.GetImage(oStream,
                                        imageColorspace,
                                        bmpComponentInterpolator,
                                        fleMaskData,
                                        m_iWidth,
                                        m_iHeight,
                                        m_bInterpolate,
                                        m_bImageMask);
                                    break;
                            }
                        }
                    }
                }
            }catch(Exception Exp)
            {
                if (pFirstTry)
                {
                    return TryGetImage(pBuilder, pApplyMask, false);
                }
                else
                {
                    PDFUtil.Report.Err(Exp, "GetImage() Threw Exception");
                    m_oStream.RestoreLength();
                    return false;
                }
            }

            return true;
        }

        private MaskData GetMaskData(PDFImage pSMaskImage, PDFObject pMaskObject, AColorSpace pColorSpace, bool pApplyMask)
        {
            var maskData = new MaskData();

            // soft mask has to be the same size, and not this exact pdfimage (could be in many places), and cannot be itself
            if (pApplyMask && pSMaskImage != null && pSMaskImage.PDFStream.PDFXRefPtr != PDFStream.PDFXRefPtr)
            {
                maskData.SMask = pSMaskImage;
                maskData.MatteColor = GetMatteColor(pSMaskImage.PDFStream, pColorSpace);
            }

            if (pApplyMask && pMaskObject != null)
            {
                if (pMaskObject is PDFArray && pColorSpace != null)
                {
                    int[] oColorMask = ((pMaskObject) as PDFArray).OfType<PDFNumber>().Select(x => x.ValueInt).ToArray();
                    if (oColorMask.Length == pColorSpace.ComponentCount * 2)
                    {
                        maskData.ColorMask = oColorMask;
                    }
                }
                else if (pMaskObject is PDFStream)
                {
                    var isMonochromeObj = ((PDFStream)pMaskObject)[KEY_IMAGE_MASK];

                    if (isMonochromeObj == null || !(isMonochromeObj as PDFBool).Value)
                    {
                        PDFUtil.Report.Msg("Image\\Mask", "Mask not monochrome!!");
                    }

                    var maskPdfImage = NewImageOnOwner((PDFStream)pMaskObject);

                    if (maskPdfImage.PDFStream.PDFXRefPtr != PDFStream.PDFXRefPtr)
                    {
                        maskData.ImageMask = maskPdfImage;
                    }
                }
                else
                {
                    PDFUtil.Report.Msg("Image\\Mask", "Not a Stream: " + pMaskObject.GetType().ToString());
                }
            }

            return maskData;
        }

        public BBColor? GetMatteColor(PDFStream pSMaskStream, AColorSpace pColorSpace)
        {
            if (pSMaskStream.ContainsKey(KEY_MATTE))
            {
                var matteArray = _xrefResolver.GetXRefItem(pSMaskStream[KEY_MATTE]) as PDFArray;
                if (matteArray != null)
                {
                    var values = new float[matteArray.Length];
                    for (int i = 0; i < matteArray.Length; i++)
                    {
                        var matteComponent = _xrefResolver.GetXRefItem(matteArray[i]) as PDFNumber;
                        if (matteComponent == null)
                        {
                            return null;
                        }
                        values[i] = matteComponent.ValueFloat;
                    }

                    return pColorSpace.ParseColor(values);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the image
        /// </summary>
        /// <param name="pPDFBitmap">
        /// The bitmap to set as the image
        /// </param>
        /// <param name="pName">
        /// The name to use when adding the image to the document
        /// </param>
        /// <param name="pImageType">
        /// The image type
        /// </param>
        /// <param name="pIsMask">
        /// True if this image is an image mask
        /// </param>
        public virtual void SetImage(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, bool pIsMask)
        {
            SetImage(pPDFBitmap, pName, pImageType, null, pIsMask, false, -1, -1);
        }

        /// <summary>
        /// Sets the image
        /// </summary>
        /// <param name="pPDFBitmap">
        /// The bitmap to set as the image
        /// </param>
        /// <param name="pName">
        /// The name to use when adding the image to the document
        /// </param>
        /// <param name="pImageType">
        /// The image type
        /// </param>
        /// <param name="pIsMask">
        /// True if this image is an image mask
        /// </param>
        public virtual void SetImage(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, bool pIsMask, bool pMonoReverse)
        {
            SetImage(pPDFBitmap, pName, pImageType, null, pIsMask, pMonoReverse, -1, -1);
        }

        /// <summary>
        /// Sets the image
        /// </summary>
        /// <param name="pPDFBitmap">
        /// The bitmap to set as the image
        /// </param>
        /// <param name="pName">
        /// The name to use when adding the image to the document
        /// </param>
        /// <param name="pImageType">
        /// The image type
        /// </param>
        /// <param name="pImageColorSpace">
        /// The colorspace
        /// </param>
        /// <param name="pIsMask">
        /// True if this image is an image mask
        /// </param>
        internal virtual void SetImage(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, PDFObject pImageColorSpace, bool pIsMask)
        {
            SetImage(pPDFBitmap, pName, pImageType, pImageColorSpace, pIsMask, false, -1, -1);
        }

        /// <summary>
        /// Sets the image if it's smaller than the existing one. If image is bigger,
        /// it's either a partially painted image or bigger image used at different place which we should keep
        /// </summary>
        /// <param name="pPDFBitmap">The bitmap to set as the image</param>
        /// <param name="pName">The name to use when adding the image to the document</param>
        /// <param name="pImageType">The image type</param>
        /// <param name="pIsMask">True if this image is an image mask</param>
        /// <param name="pDPI">DPI setting from setting</param>
        /// <param name="pImageQuality">ImageQuality from settings</param>
        /// <returns>True if image was set</returns>
        internal virtual bool SetImageIfSmaller(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, bool pIsMask, int pDPI, int pImageQuality)
        {
            return SetImage(pPDFBitmap, pName, pImageType, null, pIsMask, false, pDPI, pImageQuality, true);
        }

        /// <summary>
        /// Sets the image
        /// </summary>
        /// <param name="pPDFBitmap">The bitmap to set as the image</param>
        /// <param name="pName">The name to use when adding the image to the document</param>
        /// <param name="pImageType">The image type</param>
        /// <param name="pImageColorSpace">The colorspace</param>
        /// <param name="pIsMask">True if this image is an image mask</param>
        /// <param name="pMonoReverse">True if the palette of a mono image is reversed</param>
        /// <param name="pDPI">DPI setting from setting</param>
        /// <param name="pImageQuality">ImageQuality from settings</param>
        /// <param name="pSkipIfSizeIncreased">True if the image is kept when the new data is bigger</param>
        /// <returns>True if image was set</returns>
        internal virtual bool SetImage(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, PDFObject pImageColorSpace, bool pIsMask, bool pMonoReverse, int pDPI, int pImageQuality, bool pSkipIfSizeIncreased = false)
        {
            PDFXRef oXRef = _xrefResolver.GetXRef(m_oStream.PDFXRefPtr);

            // A stream that is not yet in the document gets added as a resource or a plain object
            void AddToDocument()
            {
                if (oXRef != null)
                {
                    return;
                }

                if (pName != null)
                {
                    m_oDocObj.AddResource("XObject", pName.Value, m_oStream);
                }
                else
                {
                    m_oDoc.Add(m_oStream);
                }
            }

            // Small images are always stored as plain bitmaps
            if (pPDFBitmap.Width * pPDFBitmap.Height < SMALL_PIXEL_COUNT)
            {
                if (oXRef != null)
                {
                    _docEditor.Edit(oXRef.GetXRefPtr());
                }
                m_eImageType = ImageTypeEnum.Bitmap;
                m_iWidth = pPDFBitmap.Width;
                m_iHeight = pPDFBitmap.Height;
                m_oStream[KEY_TYPE] = new PDFName("XObject", false);
                m_oStream[KEY_SUBTYPE] = new PDFName("Image", false);
                m_oStream[KEY_WIDTH] = new PDFNumberInt(m_iWidth);
                m_oStream[KEY_HEIGHT] = new PDFNumberInt(m_iHeight);

                if (pPDFBitmap.IsGrayScale())
                {
                    m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceGray", false);
                    m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(8);
                }
                else if (pPDFBitmap.IsBlackAndWhite())
                {
                    m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceGray", false);
                    m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(1);

                    if (pIsMask)
                    {
                        m_oStream[KEY_IMAGE_MASK] = new PDFBool(true);
                    }
                }
                else
                {
                    pPDFBitmap.ConvertPixelFormat(PDFPixelFormat.Format24bppRgb);
                    m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceRGB", false);
                    m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(8);
                }

                m_oStream.Remove(KEY_DECODE);
                m_oStream.Remove(KEY_ALTERNATES);

                // Tiny images are not worth compressing
                if (m_iWidth * m_iHeight < TINY_PIXEL_COUNT)
                {
                    m_oStream.SetFilter(PDFStream.FilterEnum.NONE, null);
                }
                else
                {
                    m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                }

                m_oStream.Compress(_xrefResolver, pPDFBitmap, pDPI, pImageQuality, false);
                AddToDocument();
                return true;
            }

            // Keep the current state so it can be put back when the new data is not used
            var oOrigStream = m_oStream.Clone() as PDFStream;
            ImageTypeEnum eOrigImageType = m_eImageType;
            int iOrigWidth = m_iWidth;
            int iOrigHeight = m_iHeight;
            var oOrigDecodeParms = m_oStream["DecodeParms"];

            void RestoreOriginal()
            {
                m_eImageType = eOrigImageType;
                m_iWidth = iOrigWidth;
                m_iHeight = iOrigHeight;

                if (oOrigDecodeParms == null)
                {
                    if (m_oStream["DecodeParms"] != null)
                    {
                        m_oStream.Remove("DecodeParms");
                    }
                }
                else
                {
                    m_oStream["DecodeParms"] = oOrigDecodeParms;
                }

                m_oStream.Merge(oOrigStream, true);
            }

            try
            {
                if (oXRef != null)
                {
                    _docEditor.Edit(oXRef.GetXRefPtr());
                }

                m_oStream.CachedObjectClear();

                // Palette based images can't be stored as CCITT
                if (pImageType == ImageTypeEnum.BitmapMono && pPDFBitmap.PDFPixelFormat == PDFPixelFormat.Format8bppIndexed)
                {
                    pImageType = ImageTypeEnum.Bitmap_PNG;
                }

                m_eImageType = pImageType;
                m_iWidth = pPDFBitmap.Width;
                m_iHeight = pPDFBitmap.Height;
                m_oStream[KEY_TYPE] = new PDFName("XObject", false);
                m_oStream[KEY_SUBTYPE] = new PDFName("Image", false);
                m_oStream[KEY_WIDTH] = new PDFNumberInt(m_iWidth);
                m_oStream[KEY_HEIGHT] = new PDFNumberInt(m_iHeight);
                m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceRGB", false);
                m_oStream.Remove(KEY_DECODE);
                m_oStream.Remove(KEY_ALTERNATES);
                RemoveSMaskMatte(_xrefResolver, _docEditor, m_oStream);

                // Bits per component from the image type and pixel format
                switch (m_eImageType)
                {
                    case ImageTypeEnum.None:
                    case ImageTypeEnum.Bitmap:
                    case ImageTypeEnum.Bitmap_TIFF:
                    case ImageTypeEnum.Bitmap_PNG:
                    case ImageTypeEnum.Bitmap_ZIP:
                        switch (pPDFBitmap.PDFPixelFormat)
                        {
                            case PDFPixelFormat.Format1bppIndexed:
                                m_eImageType = ImageTypeEnum.BitmapMono;
                                m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(1);
                                break;
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format8bppIndexed:
                                m_eImageType = ImageTypeEnum.Bitmap;
                                m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(8);
                                break;
                            case PDFPixelFormat.Format32bppArgb:
                                // The alpha channel goes into a soft mask
                                var oSMaskBitmap = pPDFBitmap.GetSMask();
                                if (oSMaskBitmap != null)
                                {
                                    m_oStream[KEY_SMASK] = m_oDoc.AddImage(m_oDocObj, oSMaskBitmap, null, ImageTypeEnum.Bitmap, BBColor.Transparent).GetXRefPtr();
                                }
                                m_eImageType = ImageTypeEnum.Bitmap;
                                m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(8);
                                break;
                        }
                        break;
                    case ImageTypeEnum.BitmapMono:
                    case ImageTypeEnum.JBIG2:
                        m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(1);
                        break;
                    case ImageTypeEnum.JPEG:
                    case ImageTypeEnum.JPEG2000:
                        m_oStream[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(8);
                        break;
                }

                if ((m_eImageType == ImageTypeEnum.JPEG || m_eImageType == ImageTypeEnum.JPEG2000) && pPDFBitmap.IsGrayScale())
                {
                    m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceGray", false);
                }

                // Filter and color space for the encoding
                switch (m_eImageType)
                {
                    case ImageTypeEnum.JPEG:
                        // Derive the quality from the compression ratio of the original jpeg
                        if (eOrigImageType == ImageTypeEnum.JPEG && pImageQuality == -1)
                        {
                            long lOrigSize = oOrigStream.DataBlock.Length;
                            long lRawSize = iOrigWidth * iOrigHeight * 3;
                            pImageQuality = (int)((float)lOrigSize / lRawSize * lOrigSize / lRawSize * 65000f);

                            if (pImageQuality < 30)
                            {
                                pImageQuality = 30;
                            }

                            if (pImageQuality > 100)
                            {
                                pImageQuality = 100;
                            }
                        }
                        m_oStream.SetFilter(PDFStream.FilterEnum.DCT_FULLNAME, null);
                        break;
                    case ImageTypeEnum.JPEG2000:
                        m_oStream.SetFilter(PDFStream.FilterEnum.JPX_FULLNAME, null);
                        break;
                    case ImageTypeEnum.JBIG2:
                        if (pPDFBitmap.IsBlackAndWhite())
                        {
                            m_oStream[KEY_COLOR_SPACE] = pImageColorSpace ?? new PDFName("DeviceGray", false);
                        }
                        else
                        {
                            var aJbig2Palette = PaletteEntriesBuildPDFArray(pPDFBitmap.PaletteEntriesTryBuild(), pMonoReverse);
                            if (aJbig2Palette != null)
                            {
                                m_oStream[KEY_COLOR_SPACE] = aJbig2Palette;
                                m_oStream.Remove(KEY_IMAGE_MASK);
                            }
                            else
                            {
                                m_oStream[KEY_COLOR_SPACE] = pImageColorSpace ?? new PDFName("DeviceGray", false);
                            }
                        }

                        m_oStream.SetFilter(PDFStream.FilterEnum.JBIG2_FULLNAME, null);

                        if (pIsMask)
                        {
                            m_oStream[KEY_IMAGE_MASK] = new PDFBool(true);
                        }
                        break;
                    case ImageTypeEnum.BitmapMono:
                        {
                            var oFaxParms = new PDFDictionary();
                            oFaxParms["K"] = new PDFNumberInt(-1);
                            oFaxParms["Columns"] = new PDFNumberInt(pPDFBitmap.Width);

                            if (pPDFBitmap.IsBlackAndWhite())
                            {
                                m_oStream[KEY_COLOR_SPACE] = pImageColorSpace ?? new PDFName("DeviceGray", false);
                            }
                            else
                            {
                                var aMonoPalette = PaletteEntriesBuildPDFArray(pPDFBitmap.PaletteEntriesTryBuild(), pMonoReverse);
                                if (aMonoPalette != null)
                                {
                                    m_oStream[KEY_COLOR_SPACE] = aMonoPalette;
                                    m_oStream.Remove(KEY_IMAGE_MASK);
                                }
                                else
                                {
                                    m_oStream[KEY_COLOR_SPACE] = pImageColorSpace ?? new PDFName("DeviceGray", false);
                                }
                            }

                            if (pIsMask)
                            {
                                m_oStream[KEY_IMAGE_MASK] = new PDFBool(true);
                            }

                            m_oStream.SetFilter(PDFStream.FilterEnum.CCITT_FAX_FULLNAME, oFaxParms);
                            break;
                        }
                    case ImageTypeEnum.Bitmap:
                    case ImageTypeEnum.Bitmap_TIFF:
                    case ImageTypeEnum.Bitmap_PNG:
                    case ImageTypeEnum.Bitmap_ZIP:
                        {
                            var oFlateParms = new PDFDictionary();
                            oFlateParms["Predictor"] = new PDFNumberInt(15);

                            if (pPDFBitmap.PDFPixelFormat == PDFPixelFormat.Format8bppIndexed)
                            {
                                if (pPDFBitmap.TryParseGrayScale())
                                {
                                    m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceGray", false);
                                }
                                else
                                {
                                    var aPalette = PaletteEntriesBuildPDFArray(pPDFBitmap.PaletteEntriesTryBuild(), pMonoReverse);
                                    if (aPalette != null)
                                    {
                                        m_oStream[KEY_COLOR_SPACE] = aPalette;
                                        m_oStream.Remove(KEY_IMAGE_MASK);
                                    }
                                    else
                                    {
                                        m_oStream[KEY_COLOR_SPACE] = new PDFName("DeviceGray", false);
                                    }
                                }
                                oFlateParms["Colors"] = new PDFNumberInt(1);
                            }
                            else
                            {
                                oFlateParms["Colors"] = new PDFNumberInt(3);
                            }

                            oFlateParms["Columns"] = new PDFNumberInt(pPDFBitmap.Width);
                            m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, oFlateParms);
                            break;
                        }
                }

                bool bCompressed = m_oStream.Compress(_xrefResolver, pPDFBitmap, pDPI, pImageQuality, pSkipIfSizeIncreased);

                // CCITT did poorly on this image, use flate instead
                if (m_eImageType == ImageTypeEnum.BitmapMono && m_oStream.DataBlock.Length > pPDFBitmap.Stride * pPDFBitmap.Height * 0.5f)
                {
                    var oMonoFlateParms = new PDFDictionary();
                    oMonoFlateParms["Colors"] = new PDFNumberInt(1);
                    oMonoFlateParms["Columns"] = new PDFNumberInt(pPDFBitmap.Width);
                    oMonoFlateParms[KEY_BITS_PER_COMPONENT] = new PDFNumberInt(1);
                    m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, oMonoFlateParms);
                    bCompressed |= m_oStream.Compress(_xrefResolver, pPDFBitmap, pDPI, pImageQuality, pSkipIfSizeIncreased);
                }

                if (!bCompressed)
                {
                    RestoreOriginal();
                }

                AddToDocument();
                return bCompressed;
            }
            catch (Exception oExp)
            {
                RestoreOriginal();
                AddToDocument();
                PDFUtil.Report.Err(oExp, "SetImage() Threw Exception");
                return false;
            }
        }

        public static ColorSpace.ComponentInterpolator GetComponentInterpolator(PDFStream imageStream, AColorSpace destColorspace, IXRefPtrResolver resolver, int? bitsPerComponentDefault = null, bool reverseDecodeArray = false)
        {
            var bitsPerComponent = GetBitsPerComponent(resolver, imageStream, bitsPerComponentDefault);

            var decodeArray = imageStream[KEY_DECODE_INLINE] as PDFArray;
            if (decodeArray == null)
            {
                decodeArray = imageStream[KEY_DECODE] as PDFArray;
            }

            float[] decode;
            if (decodeArray == null || (destColorspace.DEFAULT_DECODE_ARRAY != null && decodeArray.Length < destColorspace.DEFAULT_DECODE_ARRAY.Length))
            {
                decode = destColorspace.DEFAULT_DECODE_ARRAY;
            }
            else
            {
                decode = new float[decodeArray.Length];
                for (int i = 0; i < decodeArray.Length; i++)
                {
                    decode[i] = (decodeArray[i] as PDFNumber)?.ValueFloat ?? 0;
                }
            }

            if (reverseDecodeArray)
            {
                decode = Enumerable.Reverse(decode).ToArray();
            }

            return new ColorSpace.ComponentInterpolator(decode, bitsPerComponent, destColorspace.ComponentCount, destColorspace.CanBeSimple);
        }

        public ColorSpace.ComponentInterpolator GetComponentInterpolator(AColorSpace destColorspace, int? bitsPerComponentDefault = null, bool reverse = false)
        {
            return GetComponentInterpolator(PDFStream, destColorspace, _xrefResolver, bitsPerComponentDefault, reverse);
        }

        internal PDFArray PaletteEntriesBuildPDFArray(int[] pPaletteEntries, bool pReversePalette)
        {
            if (pPaletteEntries != null)
            {
                PDFArray aOut = new PDFArray();
                aOut.Add(new PDFName("Indexed"));
                aOut.Add(new PDFName("DeviceRGB"));
                aOut.Add((pPaletteEntries.Length) - 1);
                int b, g, r;
                var sbOut = new System.Text.StringBuilder();
                if (!pReversePalette)
                {
                    foreach (var c in pPaletteEntries)
                    {
                        b = (c & 0xff);
                        g = (c >> 8) & 0xff;
                        r = (c >> 16) & 0xff;
                        sbOut.Append((char)r);
                        sbOut.Append((char)g);
                        sbOut.Append((char)b);
                    }
                }
                else
                {
                    for (int i = pPaletteEntries.Length - 1; i >= 0; i--)
                    {
                        var c = pPaletteEntries[i];
                        b = (c & 0xff);
                        g = (c >> 8) & 0xff;
                        r = (c >> 16) & 0xff;
                        sbOut.Append((char)r);
                        sbOut.Append((char)g);
                        sbOut.Append((char)b);
                    }
                }

                var oPal = new PDFString(sbOut.ToString());
                oPal.EncodeEnum = PDFStringEncodeEnum.HEX;
                aOut.Add(oPal);
                return aOut;
            }
            else
            {
                return null;
            }
        }

        internal void ConditionMaskColorSpace(AColorSpace pColorSpace, PDFObject pMask)
        {
            if ((pMask is PDFArray) && (pColorSpace is Indexed))
            {
                var maskArray = pMask as PDFArray;
                (pColorSpace as Indexed).CondidionForMask(maskArray);
            }
        }

        public static HashSet<int> ProcessColorKeyMask(PDFArray pArray, int pChannels)
        {
            var colors = new HashSet<int>();
            if (pArray == null || pArray.Length < (pChannels == 1 ? 2 : 6))
            {
                return colors;
            }

            if (pChannels == 1)
            {
                var min = ColorKeyComponent(pArray, 0);
                var max = ColorKeyComponent(pArray, 1);

                for (int j = min; j <= max; j++)
                {
                    var grayByte = (byte)j;
                    colors.Add((unchecked((int)0xff000000)) | (int)(grayByte << 8 | grayByte) << 8 | grayByte);
                }
            }
            else
            {
                int[] min = new int[3];
                int count = 1;
                int[] rangeMin = new int[3];
                int[] rangeMax = new int[3];

                /* Create the min color and size range */
                for (int i = 0; i < 3; i++)
                {
                    rangeMin[i] = ColorKeyComponent(pArray, i * 2);
                    rangeMax[i] = ColorKeyComponent(pArray, i * 2 + 1);
                    min[i] = rangeMin[i];
                    count *= Math.Max(rangeMax[i] - rangeMin[i] + 1, 0);
                }

                for (int i = 0; i < count; i++)
                {
                    /* Add the color to the list of colors */
                    colors.Add((unchecked((int)0xff000000)) | (int)(((byte)min[0] << 8 | (byte)min[1]) << 8 | (byte)min[2]));

                    /* Get to the next color value to add */
                    for (int j = 0; j < 3; j++)
                    {
                        min[j]++;
                        if (min[j] > rangeMax[j])
                        {
                            min[j] = rangeMin[j]; /* Back to the minimum, increment next */
                            continue;
                        }
                        break;
                    }
                }
            }
            return colors;
        }

        private static int ColorKeyComponent(PDFArray pArray, int pIndex)
        {
            var value = (pArray[pIndex] as PDFNumber).ValueInt;
            return Math.Min(Math.Max(value, 0), 255);
        }

        /// <summary>
        /// Determines whether [is monochrome].
        /// </summary>
        internal static bool IsMonochrome(PDFDictionary pdfImageDict)
        {
            PDFNumber pdfBitsPerComponent = pdfImageDict[KEY_BITS_PER_COMPONENT] as PDFNumber;
            if (pdfBitsPerComponent == null)
            {
                pdfBitsPerComponent = pdfImageDict[KEY_BITS_PER_COMPONENT_INLINE] as PDFNumber;
            }

            return (pdfBitsPerComponent != null && pdfBitsPerComponent.ValueInt == 1);
        }

        internal bool FlattenImageTransparency(BBColor pColorFill, BBColor pColorBack)
        {
            // Regular image mask
            var om = m_oStream[KEY_IMAGE_MASK] as PDFBool;

            if (om != null && om.Value)
            {
                return false;
            }

            // Inline image mask
            om = m_oStream[KEY_IMAGE_MASK_INLINE] as PDFBool;

            if (om != null && om.Value)
            {
                bool bInvert = false;

                PDFArray pa = m_oStream[KEY_DECODE_INLINE] as PDFArray;

                if (pa != null)
                {
                    bInvert = ((pa[0] as PDFNumber).ValueInt == 1);
                }

                if ((pColorFill.ToArgb() == unchecked((int)0xffffffff) &&
                     pColorBack.ToArgb() == unchecked((int)0xff000000) && !bInvert) ||
                    (pColorBack.ToArgb() == unchecked((int)0xffffffff) &&
                     pColorFill.ToArgb() == unchecked((int)0xff000000) && bInvert))
                {
                    PDFArray paNew = new PDFArray();

                    paNew.Add(new PDFNumberInt(1));
                    paNew.Add(new PDFNumberInt(0));

                    m_oStream[KEY_DECODE_INLINE] = paNew;
                }
                else if (pColorFill.ToArgb() != unchecked((int)0xffffffff) ||
                         pColorBack.ToArgb() != unchecked((int)0xff000000) ||
                         pColorBack.ToArgb() != unchecked((int)0xffffffff) ||
                         pColorFill.ToArgb() != unchecked((int)0xff000000))
                {
                    m_oStream.Remove(KEY_DECODE_INLINE);

                    PDFArray csa = new PDFArray();
                    csa.Add(new PDFName(KEY_INTERPOLATE_INLINE));
                    csa.Add(new PDFName("RGB"));
                    csa.Add(new PDFNumberInt(1));

                    System.Text.StringBuilder sbOut = new System.Text.StringBuilder();
                    int b, g, r;

                    foreach (var c in new[] { pColorFill.ToArgb(), pColorBack.ToArgb() })
                    {
                        b = (c & 0xff);
                        g = (c >> 8) & 0xff;
                        r = (c >> 16) & 0xff;
                        sbOut.Append((char)r);
                        sbOut.Append((char)g);
                        sbOut.Append((char)b);
                    }

                    PDFString csi = new PDFString(sbOut.ToString());
                    csi.EncodeEnum = PDFStringEncodeEnum.HEX;

                    csa.Add(csi);

                    m_oStream[KEY_COLOR_SPACE_INLINE] = csa;
                }

                if (!m_oStream.ContainsKey(KEY_COLOR_SPACE_INLINE))
                {
                    m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("G");
                }

                m_oStream.Remove(KEY_IMAGE_MASK_INLINE);
                return true;
            }

            return false;
        }

        private bool IsGrayscale()
        {
            var colorspace = m_oStream[KEY_COLOR_SPACE_INLINE];
            if (colorspace == null)
            {
                colorspace = m_oStream[KEY_COLOR_SPACE];
            }

            return AColorSpace.IsGrayScale(_xrefResolver, colorspace);
        }

        private bool IsIndexed()
        {
            var colorspace = m_oStream[KEY_COLOR_SPACE_INLINE];
            if (colorspace == null)
            {
                colorspace = m_oStream[KEY_COLOR_SPACE];
            }
            return AColorSpace.IsIndex(_xrefResolver, colorspace);
        }

        private bool IsCMYK()
        {
            var colorspace = m_oStream[KEY_COLOR_SPACE_INLINE];
            if (colorspace == null)
            {
                colorspace = m_oStream[KEY_COLOR_SPACE];
            }
            return AColorSpace.IsCMYK(_xrefResolver, colorspace);
        }

        internal void BuildColorMask(BBColor pMask, float pMaskTolerance)
        {
            // Cannot mask a transparent color
            if (pMask.ToArgb() == BBColor.Transparent.ToArgb())
            {
                return;
            }

            bool bMonochrome = IsMonochrome(m_oStream);
            bool bGrayscale = IsGrayscale();

            // No tolerance for monochrome bitmaps
            if (bMonochrome)
            {
                pMaskTolerance = 0f;
            }

            // Build RGB or gray int masks
            int iMaskTol = (int)(pMaskTolerance * 255f);
            PDFArray aMask = new PDFArray();

            if (bMonochrome || bGrayscale)
            {
                byte bColorStart = pMask.R;
                int iColorEnd = 255;

                if (bMonochrome)
                {
                    bColorStart = (byte)(bColorStart / 255);
                    iColorEnd = 1;
                }

                int low = Math.Max(bColorStart - iMaskTol, 0);
                int high = Math.Min(bColorStart + iMaskTol, iColorEnd);

                aMask.Add(new PDFNumberInt(low));
                aMask.Add(new PDFNumberInt(high));
            }
            else if (IsIndexed())
            {
                // Build index image and look for min and max index maskKeys
                // Will not handle if colorKey mask takes muiltiple ranges in index
                PDFBitmapBuilder oBuilder = new PDFBitmapBuilder();
                GetImage(oBuilder, false);
                var oPDFImage = oBuilder.Bitmap;

                if (oPDFImage != null)
                {
                    var indices = oPDFImage.PaletteEntries;
                    oPDFImage.Dispose();

                    int iMaskKey = pMask.ToArgb();

                    // Loop thorugh palette looking for index key
                    // Though KeyColor is RGB, it has been converted to grayscale in PDFImage
                    int iMatch = -1;
                    for (int i = 0; i < indices.Length; i++)
                    {
                        if (indices[i] == iMaskKey)
                        {
                            iMatch = i;
                            break;
                        }
                    }

                    // Found a match
                    if (iMatch > -1)
                    {
                        int iLow = Math.Max(iMatch, 0);
                        int iHigh = Math.Min(iMatch, 255);

                        aMask.Add(new PDFNumberInt(iLow));
                        aMask.Add(new PDFNumberInt(iHigh));
                    }
                }
            }
            else
            {
                if (IsCMYK())
                {
                    // Converts to RGB instead of converting key color to CMYK.
                    // While it would be more accurate from a color standpoint
                    // it would not be backwards compatible with < 9.3 Acrobat
                    PDFBitmapBuilder oBuilder = new PDFBitmapBuilder();
                    GetImage(oBuilder);
                    var oPDFImage = oBuilder.Bitmap;

                    if (this is PDFInlineImage)
                    {
                        SetImage(oPDFImage, null, m_eImageType, new PDFName("RGB"), false);
                    }
                    else
                    {
                        SetImage(oPDFImage, null, m_eImageType, new PDFName("DeviceRGB"), false);
                    }
                    oPDFImage.Dispose();
                }

                // Process the RGB Color
                int rMask = Math.Max(pMask.R - iMaskTol, 0);
                int rMaskMax = Math.Min(pMask.R + iMaskTol, 255);
                int gMask = Math.Max(pMask.G - iMaskTol, 0);
                int gMaskMax = Math.Min(pMask.G + iMaskTol, 255);
                int bMask = Math.Max(pMask.B - iMaskTol, 0);
                int bMaskMax = Math.Min(pMask.B + iMaskTol, 255);

                aMask.Add(new PDFNumberInt(rMask));
                aMask.Add(new PDFNumberInt(rMaskMax));
                aMask.Add(new PDFNumberInt(gMask));
                aMask.Add(new PDFNumberInt(gMaskMax));
                aMask.Add(new PDFNumberInt(bMask));
                aMask.Add(new PDFNumberInt(bMaskMax));
            }

            // Set mask entry in stream.
            if (aMask.Length > 0)
            {
                MaskColor = aMask;
            }
        }

        /// <summary>
        /// Gets the DPI of the image
        /// </summary>
        /// <param name="pCTM">The CTM of the image</param>
        /// <returns>The DPI</returns>
        internal float GetDPI(BBMatrix pCTM, out float pImageDisplaySize, out ImageTypeEnum pImageType)
        {
            pImageType = m_eImageType;


            if (m_iHeight == 0 || m_iWidth == 0)
            {
                Parse();
            }

            // Setup the points
            var uLL = BBPointF.Empty;
            var uLR = new BBPointF(1, 0);
            var uUL = new BBPointF(0, 1);

            // Transform the points
            BBPointF[] points = new[] { uLL, uLR, uUL };
            pCTM.TransformPoints(points);

            // Get the line lengths
            float iLenWidth = Math.Abs(GraphicUtil.LineLength(points[0], points[1]) / 72f);
            float iLenHeight = Math.Abs(GraphicUtil.LineLength(points[0], points[2]) / 72f);

            pImageDisplaySize = iLenWidth * iLenHeight;

            // Setup image size
            int iHeight = m_iHeight;
            int iWidth = m_iWidth;

            var imageMask = MaskPDFImage;

            if (imageMask == null)
            {
                imageMask = GetSMaskImage();
            }

            if (imageMask != null)
            {
                imageMask.Parse();
                iWidth = Math.Max(imageMask.Width, iWidth);
                iHeight = Math.Max(imageMask.Height, iHeight);
            }

            // Calculate the DPI
            var dpiWidth = (iLenWidth > 0 && iWidth > 0) ? iWidth / iLenWidth : -1;
            var dpiHeight = (iLenHeight > 0 && iHeight > 0) ? iHeight / iLenHeight : -1;

            pImageType = m_oStream.GetImageType(_xrefResolver);

            return Math.Max(dpiWidth, dpiHeight);
        }

        internal static AColorSpace GetColorSpace(Document pDocument, PDFStream pPDFStream)
        {
            var colorSpaceFactory = PDFFactory.Internal.GetColorSpaceFactory();
            // isMask will not have color space
            var maskObj = pPDFStream[KEY_IMAGE_MASK];

            if (maskObj != null && maskObj is PDFBool && (maskObj as PDFBool).Value)
            {
                return colorSpaceFactory.CreateDeviceGray();
            }

            var colorSpace = pPDFStream[KEY_COLOR_SPACE_INLINE];
            if (colorSpace == null)
            {
                colorSpace = pPDFStream[KEY_COLOR_SPACE];
            }

            colorSpace = pDocument.GetXRefItem(colorSpace);

            return AColorSpace.FromPDFObject(pDocument, null, colorSpace);
        }

        internal static bool RemoveSMask(Document pDocument, PDFStream pPDFStream)
        {
            if (pPDFStream != null && pPDFStream.ContainsKey(PDFImage.KEY_SMASK))
            {
                pDocument.Edit(pPDFStream);
                pPDFStream.Remove(PDFImage.KEY_SMASK);
            }

            return false;
        }

        internal static void RemoveSMaskMatte(IXRefPtrResolver pPtrResolver, IDocumentEditor pEditor, PDFStream pPDFStream)
        {
            if (pPDFStream != null && pPDFStream.ContainsKey(KEY_SMASK))
            {
                var smask = pPtrResolver.GetXRefItem(pPDFStream[KEY_SMASK]) as PDFStream;
                if (smask != null && smask.ContainsKey(KEY_MATTE))
                {
                    pEditor.Edit(smask);
                    smask.Remove(KEY_MATTE);
                }
            }
        }

        internal static bool ValidateIntent(Document pDocument, PDFStream pPDFStream, bool pFix)
        {
            if (pPDFStream != null && pPDFStream.ContainsKey(PDFImage.KEY_INTENT))
            {
                var iOut = pPDFStream[PDFImage.KEY_INTENT] as PDFName;
                if (iOut != null)
                {
                    // PDF Spec table 7.2 says these are the only valid intents
                    var intentName = iOut.Value;
                    if (intentName != "AbsoluteColorimetric" &&
                        intentName != "RelativeColorimetric" &&
                        intentName != "Saturation" &&
                        intentName != "Perceptual")
                    {
                        // PDF Spec says RelativeColorimetric is the default
                        if (pFix)
                        {
                            pDocument.Edit(pPDFStream);
                            pPDFStream.Remove(PDFImage.KEY_INTENT);
                            return true;
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        internal static int GetBitsPerComponent(IXRefPtrResolver pResolver, PDFStream pPDFStream, int? bitsPerComponentDefault = null)
        {
            PDFNumber imageBitsPerComponent = null;
            if (pPDFStream.ContainsKey(PDFImage.KEY_BITS_PER_COMPONENT))
            {
                imageBitsPerComponent = pResolver.GetXRefItem(pPDFStream[PDFImage.KEY_BITS_PER_COMPONENT]) as PDFNumber;
            }
            else
            {
                imageBitsPerComponent = pResolver.GetXRefItem(pPDFStream[PDFImage.KEY_BITS_PER_COMPONENT_INLINE]) as PDFNumber;
            }

            if (imageBitsPerComponent != null)
            {
                return imageBitsPerComponent.ValueInt;
            }

            if (bitsPerComponentDefault.HasValue)
            {
                return bitsPerComponentDefault.Value;
            }
            else
            {
                // isMask will not have a BPC entry
                var maskObj = pPDFStream[PDFImage.KEY_IMAGE_MASK];

                if (maskObj != null && maskObj is PDFBool && (maskObj as PDFBool).Value)
                {
                    return 1;
                }
                else
                {
                    return 8;
                }
            }
        }

        #endregion Public Methods
    }
}
