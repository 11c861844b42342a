using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Represents a bitmap image annotation
    /// </summary>
    public class AnnotationBBImage : AnnotationSquare
    {
        #region Fields

        /// <summary>
        /// The key that points to the annotation image data
        /// </summary>
        public const string KEY_IMAGE = "Image";

        /// <summary>
        /// The key that points to the mask data
        /// </summary>
        public const string KEY_MASKCOLOR = "Mask";

        /// <summary>
        /// The key that stores the mask tolerance data for the image
        /// </summary>
        /// <remarks>Nonstandard key</remarks>
        public const string KEY_MASKTOLERANCE = "MaskTolerance";

        /// <summary>
        /// Value of IT key
        /// </summary>
        public const string KEY_SQUAREIMAGE = "SquareImage";

        #region Nonstandard and/or nonexposed keys

        private const string KEY_MIRROR_HORIZONTAL = "MirrorHorizontal";
        private const string KEY_MIRROR_VERTICAL = "MirrorVertical";

        /// <summary>
        /// The key to locate a GIF image if it's stored in PAC data. Given GIFs' animation capabilities, this will
        /// be the raw bytes of this if it's chosen
        /// </summary>
        private const string KEY_GIF_DATA = "KEY_GIF_DATA";

        #endregion

        /// <summary>
        /// Local name to reference AnnotationBBImage within the PDF library
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationBBImage";

        private PDFBitmap m_oPDFBitmap = null;
        private PDFBitmap m_oPDFBitmapUnmasked = null;
        private PDFStream m_oMaskStream = null;
        private PDFStream m_oImageStream = null;
        private ImageTypeEnum m_eImageType;
        private PDFStream m_oGifStream = null;
        public byte[] m_oGifRawData;

        //Image data
        private int m_iChannels = 0;
        private int m_iBitsPerComponent = 0;
        private int m_iWidth = 0;
        private int m_iHeight = 0;
        private BBColor m_oMaskColor;
        private float m_fMaskTolerance = 0;

        private bool m_bMirrorHorizontal = false;
        private bool m_bMirrorVertical = false;

        #endregion


        #region Constructors

        internal AnnotationBBImage(Page pPage)
            : base(pPage)
        {
            m_eImageType = ImageTypeEnum.Bitmap;
            m_oPDFBitmapUnmasked = null;
        }

        internal AnnotationBBImage(Page pPage, PDFDictionary pDict)
            : base(pPage, pDict)
        {
            m_oPDFBitmapUnmasked = null;
        }

        #endregion

        #region AnnotationBase Overrides

        /// <summary>
        /// Get the <see cref="AnnotationTypeEnu"/> of this instance
        /// </summary>
        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.BBImage;

        /// <summary>
        /// The cached objects on the streams are cleared before the bitmaps are disposed. This
        /// stops the streams from keeping references to disposed bitmaps.
        /// </summary>
        internal override void ProcessReleaseResources()
        {
            if (m_oImageStream != null)
            {
                m_oImageStream.CachedObjectClear();
            }

            if (m_oMaskStream != null)
            {
                m_oMaskStream.CachedObjectClear();
            }

            if (m_oPDFBitmap != null)
            {
                m_oPDFBitmap.Dispose();
                m_oPDFBitmap = null;
            }

            if (m_oPDFBitmapUnmasked != null)
            {
                m_oPDFBitmapUnmasked.Dispose();
                m_oPDFBitmapUnmasked = null;
            }

            base.ProcessReleaseResources();
        }

        /// <summary>
        /// For comparison the image itself is left out and a checksum is added instead. Two
        /// annotations then compare as different when their bitmaps differ, without copying the
        /// image data.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_MASKCOLOR);
            GetDataItem(pDict, KEY_MASKTOLERANCE);

            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_MIRROR_HORIZONTAL);
                GetDataItem(pDict, KEY_MIRROR_VERTICAL);

                //Include the image data unless the data is only used for comparison
                if ((pGetDataFlgs & GetDataFlgs.ForCompare) != GetDataFlgs.ForCompare)
                {
                    GetGlobalDataItem(pDict, KEY_IMAGE, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
                }
            }

            //Just storing a checksum so that we have a distinct identifier that is different if the image is different.
            //This isn't intended to be of any use past comparing two annos together, ensuring the underlying
            //bitmaps are different.
            if ((pGetDataFlgs & GetDataFlgs.ForCompare) == GetDataFlgs.ForCompare && m_oPDFBitmap != null)
            {
                pDict["TempChecksum"] = new PDFString(m_oPDFBitmap.ComputeChecksum(), PDFStringEncodeEnum.NONE);
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_MASKCOLOR);
            SetDataItem(pDict, KEY_MASKTOLERANCE);

            SetDataItem(pDict, KEY_MIRROR_HORIZONTAL);
            SetDataItem(pDict, KEY_MIRROR_VERTICAL);

            //Need to be backwards compatible with the data that was stored differently
            //at an earlier point in time
            if (pDict[KEY_IMAGE] is PDFString)
            {
                SetGlobalDataItem_Old(pDict, KEY_IMAGE);
            }
            else
            {
                SetGlobalDataItem(pDict, KEY_IMAGE);
            }

            //Store the gif data in PAC
            SetGlobalDataItem(pDict, KEY_GIF_DATA);

            base.SetData(pDict);
        }

        /// <summary>
        /// Gets a value indicating whether this image is mirrored across the horizontal axis
        /// </summary>
        public bool MirrorHorizontal => m_bMirrorHorizontal;

        /// <summary>
        /// Gets a value indicating whether this image is mirrored across the vertical axis
        /// </summary>
        public bool MirrorVertical => m_bMirrorVertical;

        /// <summary>
        /// Gets the width of the image in pixels
        /// </summary>
        public int Width => m_iWidth;

        /// <summary>
        /// Gets the height of the image in pixels
        /// </summary>
        public int Height => m_iHeight;

        /// <summary>
        /// Mirrors the annotation
        /// </summary>
        /// <param name="pMode">Orientation to mirror the annotation</param>
        public override void Mirror(AnnotationMarkup.MirrorModeEnum pMode)
        {
            switch (pMode)
            {
                case AnnotationMarkup.MirrorModeEnum.Horizontal:
                    // Mirroring toggles, so applying the same mode twice restores the original.
                    m_bMirrorHorizontal = !m_bMirrorHorizontal;
                    break;
                case AnnotationMarkup.MirrorModeEnum.Vertical:
                    m_bMirrorVertical = !m_bMirrorVertical;
                    break;
            }
        }

        /// <summary>
        /// Sets the subject for the annotation
        /// </summary>
        public override void SetSubject()
        {
            m_sSubject = DradeZa.Properties.Resources.MsgSubjectImage;
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        /// <summary>
        /// Parse the annotations data
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            m_iChannels = 3; //Default to color image
            m_iBitsPerComponent = 8;

            m_oImageStream = m_oDoc.GetXRefItem(m_oDict[KEY_IMAGE]) as PDFStream;
            if (m_oImageStream != null)
            {
                //Get the type of image
                PDFObject oFilter = m_oDoc.GetXRefItem(m_oImageStream["Filter"]);
                // Only the first filter in a filter chain decides the image type. An absent or
                // unknown filter is treated as a plain bitmap.
                if (oFilter is PDFArray)
                {
                    //Use the first filter of the array to determine the image type
                    oFilter = m_oDoc.GetXRefItem(((PDFArray)oFilter)[0]);

                }
                if (oFilter != null)
                {
                    switch (((PDFName)oFilter).Value)
                    {
                        case "FlateDecode":
                            m_eImageType = ImageTypeEnum.Bitmap;
                            break;
                        case "DCTDecode":
                            m_eImageType = ImageTypeEnum.JPEG;
                            break;
                        case "JPXDecode":
                            m_eImageType = ImageTypeEnum.JPEG2000;
                            break;
                        case "CCITTFaxDecode":
                            m_eImageType = ImageTypeEnum.BitmapMono;
                            break;
                        default:
                            m_eImageType = ImageTypeEnum.Bitmap;
                            break;
                    }
                }
                else
                {
                    m_eImageType = ImageTypeEnum.Bitmap;
                }
                m_iBitsPerComponent = (m_eImageType == ImageTypeEnum.BitmapMono) ? 1 : 8;

                //Get the channels
                PDFName oColorSpace = m_oImageStream[RES_KEY_COLORSPACE] as PDFName;
                if (oColorSpace != null)
                {
                    // Any colour space other than DeviceGray is counted as three channels. If
                    // there is no colour space name, the default of 3 set above is kept.
                    m_iChannels = (oColorSpace.Value != "DeviceGray") ? 3 : 1;
                }

                //Get height and width
                PDFImage oPDFImage = new(this, m_oImageStream);
                oPDFImage.ParseWidth();
                oPDFImage.ParseHeight();
                m_iWidth = oPDFImage.Width;            //Get the width of the image
                m_iHeight = oPDFImage.Height;          //Get the height of the image
            }

            //Get the animation of our GIF
            m_oGifStream = m_oDoc.GetXRefItem(m_oDict[KEY_GIF_DATA]) as PDFStream;
            if (m_oGifStream != null)
            {
                m_oGifRawData = m_oGifStream.DataBlock.ToByteArray();
            }


            //Get the masking information
            PDFArray maskColor = m_oDict[KEY_MASKCOLOR] as PDFArray;
            // Tolerance is only read when a mask colour is present. Without a mask colour it is
            // always zero, and the colour is Transparent, which marks that there is no mask.
            if (maskColor != null)
            {
                m_oMaskColor = PDFArrayToColor(maskColor, m_iChannels);

                PDFNumber maskTolerance = m_oDict[KEY_MASKTOLERANCE] as PDFNumber;
                m_fMaskTolerance = maskTolerance != null ? maskTolerance.ValueFloat : 0f;
            }
            else
            {
                m_oMaskColor = BBColor.Transparent;
                m_fMaskTolerance = 0f;
            }

            //Get mirror status
            PDFBool mirrorHoriz = m_oDict[KEY_MIRROR_HORIZONTAL] as PDFBool;
            m_bMirrorHorizontal = mirrorHoriz != null ? mirrorHoriz.Value : false;
            PDFBool mirrorVert = m_oDict[KEY_MIRROR_VERTICAL] as PDFBool;
            m_bMirrorVertical = mirrorVert != null ? mirrorVert.Value : false;
        }

        /// <summary>
        /// Parses the image into a PDFBitmap
        /// </summary>
        private void ParseImage()
        {
            if (m_oImageStream != null)
            {
                //If the stream has a bitmap then retrieved it
                PDFBitmap oBitmap = null;
                oBitmap = m_oImageStream.CachedPDFBitmap;
                if (oBitmap != null)
                {
                    //mask bitmap not set from stream, only the Main
                    m_oPDFBitmap = oBitmap;
                }

                //If the Mask Color is set, we are forced to re-calculate the PDFBitmap with the mask
                if (m_oPDFBitmap == null || m_oMaskColor != BBColor.Transparent)
                {
                    //Get the bitmap
                    PDFImage oImage = new(this, m_oImageStream);

                    //If there is not a cached image, we need to create one
                    if (m_oPDFBitmap == null)
                    {
                        PDFBitmapBuilder oBuilder = new();
                        // The true argument decodes with the image's mask applied, and the later
                        // false argument decodes without it. The bitmap cached on the stream is
                        // always the masked one.
                        oImage.GetImage(oBuilder, true);
                        m_oPDFBitmap = oBuilder.Bitmap;
                        // A soft mask takes precedence over an explicit mask.
                        m_oMaskStream = oImage.GetSMaskImage()?.PDFStream ?? oImage.MaskPDFImage?.PDFStream;

                        //Store the bitmap in the image stream to prevent unnecessary re-calculations
                        m_oImageStream.CachedPDFBitmap = m_oPDFBitmap;
                    }

                    //If there is a mask color, and the mask map has not been generated, generate an unmasked copy of the image
                    //to allow the masking UI to work correctly
                    if (m_oMaskColor != BBColor.Transparent && m_oPDFBitmapUnmasked == null)
                    {
                        PDFBitmapBuilder oBuilder = new();
                        oImage.GetImage(oBuilder, false);
                        m_oPDFBitmapUnmasked = oBuilder.Bitmap;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the PDFBitmap packaged in PDFGraphicsHelper's <see cref="IRenderableBitmap"/> interface,
        /// which finds an optimal bitmap to fit the requested resolution. This will succeed and return null if
        /// there is no bitmap.
        /// </summary>
        /// <returns></returns>
        public IRenderableBitmap GetRenderableBitmap(PDFGraphics.IImageCache imageCache, ILargeImageTracker imageTracker, IPDFGraphicsFactory graphicsFactory)
        {
            IRenderableBitmap oResult = null;

            if (m_oImageStream != null)
            {

                //If the stream has a renderable bitmap then use it
                IRenderableBitmap oRendererBitmap = null;
                // The cache is keyed by the image stream's reference, so annotations that share an
                // image stream share one renderable bitmap.
                oRendererBitmap = imageCache.GetCachedBitmap(m_oDoc, m_oImageStream.PDFXRefPtr, graphicsFactory);
                if (oRendererBitmap != null)
                {
                    oResult = oRendererBitmap;
                }

                //If there is nothing in the cache, create and make a new one
                if (oResult == null)
                {
                    //Get the bitmap
                    PDFImage oImage = new(this, m_oImageStream);

                    // create our bitmap builder, which will harness caching state tracker for utilization
                    IRenderableBitmapBuilder oRendererBuilder = graphicsFactory.CreateRenderableBitmapBuilder(imageCache, imageTracker, null, System.Threading.CancellationToken.None, false);
                    oImage.GetImage(oRendererBuilder, true);

                    oResult = oRendererBuilder.Bitmap;

                    // Store the bitmap in the image stream to prevent unnecessary re-calcs
                    imageCache.SetCachedBitmap(m_oDoc, m_oImageStream.PDFXRefPtr, graphicsFactory, oResult);
                }
            }

            return oResult;
        }

        /// <summary>
        /// This will return the supported properties of this kind of annotation
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return
                    AnnotationPropertyEnu.Color |
                    AnnotationPropertyEnu.ColorFill |
                    AnnotationPropertyEnu.ColorMask |
                    AnnotationPropertyEnu.Opacity |
                    AnnotationPropertyEnu.LineWidth |
                    AnnotationPropertyEnu.LineStyle |
                    AnnotationPropertyEnu.LineEffect |
                    AnnotationPropertyEnu.Rotation |
                    AnnotationPropertyEnu.Encoding |
                    AnnotationPropertyEnu.Image |
                    AnnotationPropertyEnu.LayoutLocation |
                    AnnotationPropertyEnu.LayoutSize |
                    AnnotationPropertyEnu.Mirror;
            }
        }

        /// <summary>
        /// Returns an IHitTester which is an object used to test to see if you are clicking on an Annotation
        /// </summary>
        /// <param name="pDocRotation">Rotation of the Document being viewed</param>
        /// <param name="pScale">Zoom of the Document being viewed</param>
        /// <param name="pBaseScale">Scale of the document being viewed, not applicable for us</param>
        /// <returns>IHitTester that is used to test to see if you are clicking on an Annotation</returns>
        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            IHitTester oT = base.GetHitTester(pDocRotation, pScale, pBaseScale);

            //Test to see if you are clicking the box, provides a nice big area to do so
            BBPointF[] m_rPointArrayF = PDFRectangle.RectangleFToPointFArray(m_rRectangle);
            ThroughTheAAMatrix(m_rPointArrayF);
            oT.UnionPointArray(m_rPointArrayF);

            return oT;
        }

        /// <summary>
        /// Returns true/false on whether or not Appearance Stream data should be saved by Forms Data Format
        /// </summary>
        public override bool FDFIncludeAPData => true;

        /// <summary>
        /// Returns the bitmap without calling "ParseImage"
        /// Basically the bitmap can be null since ParseImage is not called here
        /// </summary>
        private PDFBitmap PDFBitmapNoParse => m_oPDFBitmapUnmasked ?? m_oPDFBitmap;

        /// <summary>
        /// Returns or sets the bitmap
        /// </summary>
        public PDFBitmap PDFBitmap
        {
            get
            {
                ParseImage();
                return PDFBitmapNoParse;
            }
            // Assigning a different bitmap drops the image stream, so the next rebuild writes a
            // new image. Both the masked and the unmasked fields point to the new bitmap until the
            // rebuild applies the mask.
            set
            {
                if (m_oPDFBitmap != value)
                {
                    m_oImageStream = null;
                    m_oPDFBitmap = value;
                    m_oPDFBitmapUnmasked = value;

                    if (m_oPDFBitmap != null)
                    {
                        // Indexed formats are counted as a single channel and every other format
                        // as three. This count is later used to convert the mask colour to and
                        // from a PDF array.
                        m_iChannels = (m_oPDFBitmap.PDFPixelFormat == PDFPixelFormat.Format1bppIndexed ||
                                       m_oPDFBitmap.PDFPixelFormat == PDFPixelFormat.Format8bppIndexed) ? 1 : 3;
                    }
                }
            }
        }

        /// <summary>
        /// Crops an image to fit a sub rectangle
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public void CropImage(BBPointF p1, BBPointF p2)
        {
            // Reading the property decodes the image if needed and returns the unmasked bitmap
            // when one exists.
            PDFBitmap oBitmap = PDFBitmap;
            if (oBitmap == null)
            {
                return;
            }

            //Remove the "AA" matrix transformation for the image
            //This is cumbersome, but assures perfect alignment with the mouse cursor
            var oP1 = BackThroughTheAAMatrix(p1);
            var oP2 = BackThroughTheAAMatrix(p2);

            var rect = m_rRectangle;
            var rectWidth = rect.Width;
            var rectHeight = rect.Height;

            //Invert the width and the height if the image is being displayed on its side
            var iCurrentRotation = m_oPage.Rotate % 360;
            if (iCurrentRotation == 90 || iCurrentRotation == 270)
            {
                rectWidth = rect.Height;
                rectHeight = rect.Width;
            }

            // Scale is rectangle units per pixel. For example, a rectangle 200 units wide showing
            // a 400-pixel bitmap gives 0.5, so a point 50 units in lands on pixel 100.
            float xScale = rectWidth / oBitmap.Width;
            float yScale = rectHeight / oBitmap.Height;

            int rotateMod = m_oPage.Rotate % 360;
            BBPoint p1Translated, p2Translated;
            switch (rotateMod)
            {
                // Page Y grows upward while bitmap rows grow downward, so Y is taken from the
                // bitmap height. Each rotation case maps page axes onto bitmap axes for that
                // orientation.
                default:
                    p1Translated = new BBPoint((int)Math.Round((oP1.X - rect.X) / xScale),
                                               (int)oBitmap.Height - (int)Math.Round((oP1.Y - rect.Y) / yScale));
                    p2Translated = new BBPoint((int)Math.Round((oP2.X - rect.X) / xScale),
                                               (int)oBitmap.Height - (int)Math.Round((oP2.Y - rect.Y) / yScale));
                    break;
                case 90:
                    p1Translated = new BBPoint((int)Math.Round((oP1.Y - rect.Y) / xScale),
                                               (int)oBitmap.Height - (int)Math.Round((rect.X + rect.Width - oP1.X) / yScale));
                    p2Translated = new BBPoint((int)Math.Round((oP2.Y - rect.Y) / xScale),
                                               (int)oBitmap.Height - (int)Math.Round((rect.X + rect.Width - oP2.X) / yScale));
                    break;
                case 180:
                    p1Translated = new BBPoint((int)oBitmap.Width - (int)Math.Round((oP1.X - rect.X) / xScale),
                                               (int)Math.Round((oP1.Y - rect.Y) / yScale));
                    p2Translated = new BBPoint((int)oBitmap.Width - (int)Math.Round((oP2.X - rect.X) / xScale),
                                               (int)Math.Round((oP2.Y - rect.Y) / yScale));
                    break;
                case 270:
                    p1Translated = new BBPoint((int)oBitmap.Width - (int)Math.Round((oP1.Y - rect.Y) / xScale),
                                               (int)oBitmap.Height - (int)Math.Round((oP1.X - rect.X) / yScale));
                    p2Translated = new BBPoint((int)oBitmap.Width - (int)Math.Round((oP2.Y - rect.Y) / xScale),
                                               (int)oBitmap.Height - (int)Math.Round((oP2.X - rect.X) / yScale));
                    break;
            }

            BBRectangle rectNew = new(Math.Min(p1Translated.X, p2Translated.X),
                                      Math.Min(p1Translated.Y, p2Translated.Y),
                                      Math.Abs(p1Translated.X - p2Translated.X),
                                      Math.Abs(p1Translated.Y - p2Translated.Y));

            // A selection with zero width or height does not crop. The rectangle and anchor below
            // are still reset to the selected points.
            if (rectNew.Width > 0 && rectNew.Height > 0)
            {
                PDFBitmap oCroppedBitmap = oBitmap.CopyRectangle(rectNew);

                if (oCroppedBitmap != null)
                {
                    this.PDFBitmap = oCroppedBitmap;
                }
            }

            //Change the control point
            ControlPointData.AnchorPoint = ControlPointData.ControlPointLowerLeft;

            //Redo the rectangle
            m_rRectangle = GraphicUtil.FindBoundingBoxPoints(oP1, oP2);
        }

        /// <summary>
        /// Get/Set the PDFImageType of image for future writes (transcode the image to a different type if it does not match the original image type)
        /// </summary>
        public ImageTypeEnum ImageType
        {
            get { return m_eImageType; }
            set
            {
                // Before the stream is dropped, the image is decoded so that a bitmap still exists
                // to re-encode in the new type at the next rebuild.
                if (m_eImageType != value)
                {
                    ParseImage();

                    m_oImageStream = null;
                    m_eImageType = value;
                    m_iBitsPerComponent = (m_eImageType == ImageTypeEnum.BitmapMono) ? 1 : 8;
                }
            }
        }

        /// <summary>
        /// Mask color
        /// </summary>
        public BBColor MaskColor
        {
            get { return m_oMaskColor; }
            set
            {
                // The current image is decoded first, because dropping the stream below would
                // otherwise leave nothing to rebuild from. Dropping it then forces the image to be
                // written again with the new mask.
                if (m_oMaskColor != value)
                {
                    ParseImage();
                    m_oImageStream = null;
                    m_oMaskColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the mask tolerance for this image
        /// </summary>
        public float MaskTolerance
        {
            get { return m_fMaskTolerance; }
            set
            {
                // An approximate float comparison is used, so tiny changes in tolerance do not
                // cause the image to be written again.
                if (!BBMath.Equals(m_fMaskTolerance, value))
                {
                    // As with the mask colour, the image is decoded before the stream is dropped
                    // so the next rebuild can re-encode it.
                    ParseImage();
                    m_oImageStream = null;
                    m_fMaskTolerance = value;
                }
            }
        }

        /// <summary>
        /// Gets the number of channels that the image contains (1 for monochrome image, 3 for color bitmaps)
        /// </summary>
        public int Channels => m_iChannels;

        /// <summary>
        /// Gets the number of bits that represent each channel
        /// </summary>
        public int BitsPerComponent => m_iBitsPerComponent;

        /// <summary>
        /// Gets the original GIF's bytes, if it's chosen
        /// </summary>
        public byte[] GifRawData => m_oGifRawData;

        /// <summary>
        /// Rebuild the annotations data
        /// </summary>
        protected override void RebuildData()
        {
            //Update subtype
            m_oDict[KEY_SUBTYPE] = new PDFName(LE_SQUARE, false);

            //Update IT (for IOs)
            m_oDict[KEY_IT] = new PDFName(KEY_SQUAREIMAGE, false);

            //Update mask information
            if (!IsColorTransparent(m_oMaskColor))
            {
                m_oDict[KEY_MASKCOLOR] = ColorToPDFArray(m_oMaskColor, m_iChannels);
                if (!BBMath.IsZero(m_fMaskTolerance))
                {
                    m_oDict[KEY_MASKTOLERANCE] = new PDFNumberFloat(m_fMaskTolerance);
                }
                else
                {
                    m_oDict.Remove(KEY_MASKTOLERANCE);
                }
            }
            else
            {
                m_oDict.Remove(KEY_MASKCOLOR);
                m_oDict.Remove(KEY_MASKTOLERANCE);
            }

            //Update mirroring status
            if (m_bMirrorHorizontal)
            {
                m_oDict[KEY_MIRROR_HORIZONTAL] = new PDFBool(m_bMirrorHorizontal);
            }
            else
            {
                m_oDict.Remove(KEY_MIRROR_HORIZONTAL);
            }

            if (m_bMirrorVertical)
            {
                m_oDict[KEY_MIRROR_VERTICAL] = new PDFBool(m_bMirrorVertical);
            }
            else
            {
                m_oDict.Remove(KEY_MIRROR_VERTICAL);
            }

            //Create Form Object
            bool bCloudyEdges;
            var oContentResult = GetAppearanceStream(out bCloudyEdges);
            FormObject oFormObject = oContentResult.FormObject;
            PDFContentBuilder oStrokeStream = new();

            // The graphics state is only added when the opacity differs from 1, which keeps fully
            // opaque appearances free of it.
            if (m_fOpacity != 1)
            {
                //Add the Graphics State to the XObject Form Resource
                PDFExtendedGraphicsState oGraphicsState = GetExtendedGraphicsState(oFormObject);
                oGraphicsState.AlphaFill = m_fOpacity;
                oGraphicsState.AlphaStroke = m_fOpacity;
                oStrokeStream.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }

            //Insert the color for the stroke
            oStrokeStream.SetStrokeRGB(Color);
            //Insert the width of the border
            oStrokeStream.SetLineWidth(m_fBorderWidth);

            if (m_eBorderStyle == BorderStyleEnu.Dashed)
            {
                oStrokeStream.SetDashPattern(m_fBorderPattern, 0);
            }

            if (!IsColorTransparent(InteriorColor))
            {
                oStrokeStream.SetFillRGB(InteriorColor);
            }

            BBRectangleF rectangleF;

            if (IsCloudy)
            {
                BuildCloud(oStrokeStream, m_rRectangle, m_fBorderWidth, m_fBorderEffectIntensity, m_bBorderEffectInverted, InteriorColor, false, !IsColorTransparent(InteriorColor));
            }
            else
            {
                // The rectangle is inset by half the border width so that the centred stroke stays
                // inside the annotation rectangle.
                oStrokeStream.Rectangle(m_rRectangle.X + m_fBorderWidth / 2, m_rRectangle.Y + m_fBorderWidth / 2,
                    m_rRectangle.Width - m_fBorderWidth, m_rRectangle.Height - m_fBorderWidth);
                // A zero-width border is never stroked. The rectangle is only filled, and only
                // when there is an interior colour.
                if (m_fBorderWidth == 0)
                {
                    if (!IsColorTransparent(InteriorColor))
                    {
                        oStrokeStream.Fill();
                    }
                }
                else
                {
                    if (IsColorTransparent(InteriorColor))
                    {
                        oStrokeStream.Stroke();
                    }
                    else
                    {
                        oStrokeStream.FillStroke();
                    }
                }
            }

            PDFArray oFormArray = new();

            // With a cloud border the outline bulges past the rectangle, so RD holds the actual
            // distance on each side from the built path's bounding box. For example, a box at x =
            // 8 around a rectangle at x = 10 gives an xDif of 2.
            if (IsCloudy)
            {
                //Get the updated bounding box for aa appropriate cloud border
                rectangleF = oStrokeStream.GetBoundingBox(m_fBorderWidth);

                //Compute the difference
                float xDif = m_rRectangle.X - rectangleF.X;
                float yDif = m_rRectangle.Y - rectangleF.Y;
                float wDif = rectangleF.Width - xDif - (float)m_rRectangle.Width;
                float hDif = rectangleF.Height - yDif - (float)m_rRectangle.Height;

                //Update the RD
                oFormArray.Add(new PDFNumberFloat(xDif));
                oFormArray.Add(new PDFNumberFloat(yDif));
                oFormArray.Add(new PDFNumberFloat(wDif));
                oFormArray.Add(new PDFNumberFloat(hDif));
            }
            else
            {
                // Without a cloud, the appearance box extends half the border width on every side.
                // The stroke is centred on the inset rectangle, so a border of 4 gives an RD of 2
                // on each side.
                rectangleF = m_rRectangle;
                float fBorder = m_fBorderWidth / 2f;
                rectangleF.Inflate(fBorder, fBorder);
                oFormArray.Add(new PDFNumberFloat(fBorder));
                oFormArray.Add(new PDFNumberFloat(fBorder));
                oFormArray.Add(new PDFNumberFloat(fBorder));
                oFormArray.Add(new PDFNumberFloat(fBorder));
            }

            m_oDict[KEY_RD] = oFormArray;

            //We want to cache the rebuild the bitmap whenever our mask color changes, as this is a destructive process that should
            //not be repeated if possible. However, because the imagestream updates when we do this, we need a side cache to store the bitmap
            //in the case where we update the mask but not the bitmap itself.
            PDFBitmap oBitmap = PDFBitmapNoParse;
            // Whenever the image stream is null, a new image XObject is written from the in-memory
            // bitmap. The mask colour and tolerance are passed in, so changing them forces a
            // rewrite, and the masked bitmap is then rebuilt from the unmasked source.
            if (m_oImageStream != null || oBitmap != null)
            {
                if (m_oImageStream == null)
                {
                    m_oDoc.Edit(oFormObject.PDFStream.PDFXRefPtr);
                    m_oImageStream = m_oDoc.GetXRefItem(m_oDoc.AddImage(oFormObject, oBitmap, KEY_IMAGE, ImageType, m_oMaskColor, m_fMaskTolerance)) as PDFStream;

                    if (m_oMaskColor != BBColor.Transparent)
                    {
                        //When a mask is used, we need to make a version of the image without it
                        m_oPDFBitmapUnmasked = oBitmap;
                        m_oPDFBitmap = oBitmap.Clone(true);

                        // The mask keys are read back from the written stream rather than from the
                        // colour and tolerance. This way the on-screen bitmap masks exactly the
                        // same pixels that the saved image declares.
                        PDFArray maskColor = m_oDoc.GetXRefItem(m_oImageStream[KEY_MASKCOLOR]) as PDFArray;
                        if (maskColor != null)
                        {
                            HashSet<int> cachedKeys = PDFImage.ProcessColorKeyMask(maskColor, m_iChannels);
                            m_oPDFBitmap.ApplyMaskColors(cachedKeys);
                        }
                    }
                    else
                    {
                        m_oPDFBitmap = oBitmap;
                    }

                    //Cache the bitmap
                    m_oImageStream.CachedPDFBitmap = m_oPDFBitmap;
                    m_oDict[KEY_IMAGE] = m_oImageStream.PDFXRefPtr;
                }
                else
                {
                    // If the image is still an inline stream object, it is first added to the
                    // document. This gives it an indirect reference that the form resources can
                    // point to.
                    PDFObject image = m_oDict[KEY_IMAGE];
                    if (image is PDFStream)
                    {
                        m_oDoc.Add(image);
                        //use the updated Xref
                        m_oDict[KEY_IMAGE] = image.PDFXRefPtr;
                    }

                    oFormObject.SetResourcePtr(RES_KEY_XOBJECT, KEY_IMAGE, m_oDict[KEY_IMAGE] as PDFXRefPtr);
                }

                //Draw the image stream into the opacity stream
                oStrokeStream.Push();

                //The following transformations are to render the image mirrored or flipped
                var fillTransformer = BBMatrix.Identity;
                // These matrix steps only hold in this order. The translate and scale map the
                // image's unit square onto the rectangle inside the border, so a 100 x 50
                // rectangle with a border of 2 gives a 96 x 46 image area.
                fillTransformer.Translate(m_rRectangle.Left + m_fBorderWidth, m_rRectangle.Top + m_fBorderWidth);
                fillTransformer.Scale(m_rRectangle.Width - (m_fBorderWidth * 2.0f), m_rRectangle.Height - (m_fBorderWidth * 2.0f));
                // The unit square is centred on the origin before rotating and mirroring, then
                // moved back, so the image turns and flips about its own centre and stays inside
                // the rectangle. For example, a horizontal mirror maps x = 0.2 to x = 0.8.
                fillTransformer.Translate(0.5f, 0.5f);
                fillTransformer.Rotate(m_oPage.Rotate);
                fillTransformer.Scale((m_bMirrorHorizontal ? -1 : 1), (m_bMirrorVertical ? -1 : 1));
                fillTransformer.Translate(-0.5f, -0.5f);

                oStrokeStream.TransformMatrix(
                    fillTransformer.Elements[0],
                    fillTransformer.Elements[1],
                    fillTransformer.Elements[2],
                    fillTransformer.Elements[3],
                    fillTransformer.Elements[4],
                    fillTransformer.Elements[5]);

                //...end of transformations

                oStrokeStream.Do(KEY_IMAGE);
                oStrokeStream.Pop();
                //End Draw the image stream into the opacity stream
            }

            // Write off the GIF data for Save, generally under normal circumstances it will stay alive in RAM
            // but the user may change GIFs in and out and we want it to be memory efficient as well
            if (m_oGifRawData != null && m_oGifRawData.Length > 0)
            {
                var oGifStream = new PDFStream(new PDFBlockStream(m_oGifRawData, 0));
                m_oGifStream = oGifStream;
                Document.Add(oGifStream);
                m_oDict[KEY_GIF_DATA] = oGifStream.PDFXRefPtr;
            }

            //Update the content stream for the annotation
            RebuildFormObject(oFormObject, bCloudyEdges, oStrokeStream, rectangleF);
            //Finish common clean-up routines for the base AnnotationBase object
            BaseRebuild();
        }

        /// <summary>
        /// Gets a renderer that can bypass creating an ApStream if either this custom object contains
        /// necessary state or we otherwise have trackers prepared that are relevant to optimize
        /// the rendering for real-time uses
        /// </summary>
        /// <param name="pFactory">Factory to utilize</param>
        /// <param name="pImageCache">Image cache to share and utilize</param>
        /// <param name="pImageTracker">Image tracker to share and utilize</param>
        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, PDFGraphics.IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererImage(this, pImageCache, pImageTracker, pFactory);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the raw stream bytes for the base image
        /// </summary>
        /// <returns></returns>
        public byte[] GetStreamBytes()
        {
            using (MemoryStream oMemStream = new())
            {
                var oImageType = ImageTypeEnum.None;
                // There is no image stream after the bitmap, type or mask has changed and before
                // a rebuild, so null is returned then.
                if (m_oImageStream == null)
                    return null;
                using var oStreamDeComp = m_oImageStream.DeCompress(m_oDoc, true, ref oImageType);
                const int BUFFERSIZE = 16 * 1024;
                byte[] aBuffer = new byte[BUFFERSIZE];
                int iSize;

                // The decompressed stream is copied in 16 KB chunks until Read returns 0.
                while ((iSize = oStreamDeComp.Read(aBuffer, 0, BUFFERSIZE)) > 0)
                    oMemStream.Write(aBuffer, 0, iSize);

                return oMemStream.ToArray();
            }
        }

        #endregion

        public override bool SupportsMidPointControlPointMoveAnalyticsLogging => false;

        #region INoApGenerator helper classes

        /// <summary>
        /// A class for rendering the square image annotation without the past generator logic. This will be used for
        /// all scenarios when forms are not being burned in. It may also assist real-time forms
        /// </summary>
        internal class NoApStreamRendererImage : INoApStreamRenderer
        {
            private IRenderableBitmap bitmap = null;

            #region Copied state from source for rendering

            /// <inheritdoc />
            public BBRectangleF Rect { get; private set; }
            private BBRectangleF m_rRectBox;
            private BBColor Color;
            private BBColor InteriorColor;
            private bool IsCloudy;
            private BBRectangleF m_rRectangle;
            private float m_fBorderWidth;
            private float m_fBorderEffectIntensity;
            private bool m_bBorderEffectInverted;
            private float[] m_fBorderPattern;
            private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
            private BorderStyleEnu m_eBorderStyle;
            private float m_fOpacity;
            private float m_fOpacityFill;
            private bool m_bMirrorHorizontal;
            private bool m_bMirrorVertical;
            private int m_iRotate;

            #endregion

            /// <summary>
            /// ctor with parameters, src ann required.
            /// </summary>
            public NoApStreamRendererImage(
                AnnotationBBImage ann,
                PDFGraphics.IImageCache imageCache,
                ILargeImageTracker imageTracker,
                IPDFGraphicsFactory pFactory)
            {
                this.bitmap = ann.GetRenderableBitmap(imageCache, imageTracker, pFactory);

                m_rRectBox = ann.m_rRectBox;
                this.Color = ann.Color;
                this.InteriorColor = ann.InteriorColor;
                this.IsCloudy = ann.IsCloudy;
                this.m_rRectangle = ann.m_rRectangle;
                this.m_fBorderWidth = ann.m_fBorderWidth;
                this.m_fBorderEffectIntensity = ann.m_fBorderEffectIntensity;
                this.m_bBorderEffectInverted = ann.m_bBorderEffectInverted;
                // The dash pattern is cloned, so later edits to the annotation do not change a
                // renderer that is already built.
                this.m_fBorderPattern = (float[])ann.m_fBorderPattern?.Clone();
                this.m_eBlendMode = ann.m_eBlendMode;
                this.m_eBorderStyle = ann.m_eBorderStyle;
                this.m_fOpacity = ann.m_fOpacity;
                this.m_fOpacityFill = ann.m_fOpacityFill;
                this.m_bMirrorHorizontal = ann.m_bMirrorHorizontal;
                this.m_bMirrorVertical = ann.m_bMirrorVertical;
                this.m_iRotate = ann.m_oPage.Rotate;
                this.Rect = ann.Rect;
            }

            #region INoApGenerator support

            /// <inheritdoc />
            public void DrawNoApStream(PDFGraphics.Rendering.APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, PDFGraphics.DrawParams pDrawParams)
            {
                if (this.bitmap != null)
                {
                    // As in the appearance stream, the unit square is mapped onto the box and
                    // turned with the page and mirrored about its centre before the image is
                    // drawn into it.
                    var matrixTransformBackup = g.Transform;
                    var fillTransformer = BBMatrix.Identity;
                    fillTransformer.Translate(m_rRectBox.X, m_rRectBox.Y);
                    fillTransformer.Scale(m_rRectBox.Width, m_rRectBox.Height);
                    fillTransformer.Translate(0.5f, 0.5f);
                    fillTransformer.Rotate(m_iRotate);
                    fillTransformer.Scale((m_bMirrorHorizontal ? -1 : 1), (m_bMirrorVertical ? -1 : 1));
                    fillTransformer.Translate(-0.5f, -0.5f);
                    g.MultiplyTransform(fillTransformer);

                    // The height is negated and Y is shifted by the original height, so the unit
                    // square is drawn with its rows flipped for the downward-growing display axis.
                    BBRectangleF oImageLocation = new BBRectangleF(0, 0, 1, 1);
                    oImageLocation.Height = -oImageLocation.Height;               //Invert the image for display purposes
                    oImageLocation.Y -= oImageLocation.Height;                    //Move the image down to its inverted state

                    g.DrawImage(bitmap, oImageLocation,
                        null,
                        default(System.Threading.CancellationToken?),
                        PDFTypes.Extended.PixelSnapMode.Grow
                    );
                    g.Transform = matrixTransformBackup;
                }

                // Create the pen

                var drawColor = pDrawParams.GetColor(this.Color);
                var fillColor = pDrawParams.GetColor(this.InteriorColor);
                var fillExist = !IsColorTransparent(fillColor);

                if (this.IsCloudy)
                {
                    BuildCloud(
                        g,
                        m_rRectangle,
                        m_fBorderWidth,
                        m_fBorderEffectIntensity,
                        m_bBorderEffectInverted,
                        drawColor,
                        fillColor,
                        false,
                        fillExist
                    );
                }
                else
                {
                    var fillRect = m_rRectangle;
                    // The border is drawn centred on a rectangle inset by half its width, as in
                    // the appearance stream, so both renderings match.
                    fillRect.Inflate(-m_fBorderWidth / 2, -m_fBorderWidth / 2);

                    // Set blend mode

                    if (this.m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                    {
                        g.EnableBlendMode();
                        g.SetTransparencyState(this.m_eBlendMode, (byte)(this.m_fOpacity * 255f), (byte)(this.m_fOpacityFill * 255f));
                    }

                    // Draw the fill

                    if (fillExist)
                    {
                        if (this.m_fOpacityFill < 1)
                        {
                            // The fill opacity is folded into the brush colour's alpha. For
                            // example, 0.5 gives an alpha of 127.
                            fillColor = BBColor.FromArgb((int)(byte)(this.m_fOpacityFill * 255), fillColor);
                        }
                        var oBrush = g.CreateBrush(fillColor);
                        g.FillRectangle(oBrush, fillRect);
                        oBrush.Dispose();
                    }

                    // Draw the border

                    if (m_fBorderWidth > 0)
                    {
                        if (this.m_fOpacity < 1)
                        {
                            // The stroke opacity is folded into the pen colour's alpha in the same
                            // way.
                            drawColor = BBColor.FromArgb((int)(byte)(this.m_fOpacity * 255), drawColor);
                        }
                        var oPen = g.CreatePen(drawColor, m_fBorderWidth);

                        if (m_eBorderStyle == BorderStyleEnu.Dashed)
                        {
                            oPen.SetDashPattern(this.m_fBorderPattern, 0);
                        }

                        g.DrawRectangle(oPen, fillRect);
                        oPen.Dispose();
                    }
                }
            }

            #endregion
        }

        #endregion
    }
}
