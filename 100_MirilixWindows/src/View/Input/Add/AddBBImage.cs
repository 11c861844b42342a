/*
 * Lets the user place one or more raster images as image markups on the active PDF page. The
 * images come from a DMS or file dialog, a tool chest copy, a scanner or a camera. Init schedules
 * the chosen source, and the loaded images wait in a queue whose head is the next one previewed
 * and placed. Mouse handlers track a click or a drag, which SetScreenEndPoint can constrain to the
 * image's proportions. Paint previews the head image, and CreateRectangle turns it into a real
 * annotation cloned from the temporary annotation, checking any remote markup size limit first. A
 * cached copy of the queue lets sticky mode refill it so the same images can be placed again.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Printing;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using DradeZa.Remote;
using DradeZa.Security;
using Mirilix.Core.Utilities.MediaFoundation;

using WinDrawingImage = System.Drawing.Image;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Printing;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using CameraDropDownMode = Mirilix.Framework.View.MarkupButtons.PhotoPreview.CameraDropDownMode;
using ImageCapturedFromCamera = Mirilix.Framework.View.MarkupButtons.PhotoPreview.ImageCapturedFromCamera;
using Mirilix.Windows.Helpers;

#endregion Namespaces

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    #region Classes

    public class AddBBImage : AInteraction, IAddAnnotation
    {
        #region Classes

        /// <summary>
        /// One loaded image waiting to be placed, with the resolution, file size and JPEG flag used
        /// later for sizing, the size-limit check and encoding.
        /// </summary>
        private class AddBBImageItem
        {
            /// <summary>
            /// Original file bytes, kept only for GIF files so the annotation can keep the
            /// undecoded GIF data; null for every other source.
            /// </summary>
            public readonly byte[] GifRawData;
            /// <summary>
            /// Holds one renderable version of Image per graphics factory, so repeated Paint calls
            /// do not convert the bitmap again.
            /// </summary>
            private RenderableBitmapCache _renderableCache;

            public AddBBImageItem(PDFBitmap pImage, float pDPI, Int64 pFileSize, bool pIsJpeg, byte[] gifRawData = null)
            {
                Image = pImage;
                DPI = pDPI;
                FileSize = pFileSize;
                IsJpeg = pIsJpeg;
                GifRawData = gifRawData;
                _renderableCache = new RenderableBitmapCache();
            }

            public PDFBitmap Image { get; private set; }
            public float DPI { get; private set; }
            /// <summary>
            /// Byte size used for the remote markup size limit: the file length for files, the
            /// JPEG-encoded length for camera captures, 0 for tool chest copies and -1 when
            /// unknown.
            /// </summary>
            public Int64 FileSize { get; private set; }
            public bool IsJpeg { get; private set; }

            /// <summary>
            /// Looks up the renderable bitmap for this graphics object's factory and creates and
            /// caches it on the first request, so each factory converts Image once.
            /// </summary>
            public IRenderableBitmap GetImage(APDFGraphics pGraphics)
            {
                IRenderableBitmap image;
                if (!_renderableCache.TryGetValue(pGraphics.PDFGraphicsFactory, out image))
                {
                    image = pGraphics.PDFGraphicsFactory.CreateRenderableBitmap(Image);
                    _renderableCache.Add(pGraphics.PDFGraphicsFactory, image);
                }
                return image;
            }

            /// <summary>
            /// Releases only the cached renderable bitmaps; the PDFBitmap in Image itself is left
            /// alone.
            /// </summary>
            public void Dispose()
            {
                _renderableCache.ReleaseBitmaps();
            }
        }

        #endregion Classes

        #region Fields

        private Cursor m_oCursor;
        /// <summary>
        /// Images still to be placed; the head is the one previewed, sized and placed next, and
        /// each placement dequeues it.
        /// </summary>
        private Queue<AddBBImageItem> m_oItems;
        /// <summary>
        /// Snapshot of the queue taken after loading, so sticky mode can refill m_oItems with the
        /// same images once all of them have been placed.
        /// </summary>
        private Queue<AddBBImageItem> m_oCachedItems;
        /// <summary>
        /// Set on a left press while images are queued, so a release without a matching press is
        /// ignored.
        /// </summary>
        private bool m_bMouseDown;

        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;

        // Reuse the file dialog for efficiency. Otherwise, it'll load many
        // random resources (system services, etc) each time we open it, even
        // in a modal dialog's constructor.
        private static OpenFileDialog s_oOpenFileDialog;

        private BBPointF _pdfStartPoint;
        private BBPointF _pdfEndPoint;
        /// <summary>
        /// Last known mouse position in screen coordinates, reused by key handlers to recompute the
        /// end point without a mouse move.
        /// </summary>
        private BBPointF _screenMousePoint;
        /// <summary>
        /// Screen point where the current drag began; both the preview and the final rectangle are
        /// measured from it.
        /// </summary>
        private BBPointF _screenStartPoint;
        /// <summary>
        /// Current, possibly proportion-constrained, drag end in screen coordinates; Paint draws
        /// nothing while it is Empty.
        /// </summary>
        private BBPointF _screenEndPoint;
        /// <summary>
        /// True between a left press that started a placement and the release that finishes it.
        /// </summary>
        private bool _isGettingLine;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds the shared dialog once for the type, with image file filters and RestoreDirectory
        /// so the process working directory is kept after the dialog closes.
        /// </summary>
        static AddBBImage()
        {
            s_oOpenFileDialog = new OpenFileDialog();
            s_oOpenFileDialog.RestoreDirectory = true;
            s_oOpenFileDialog.Filter = CoreLoc.Translated.StrFilterImageFiles;
            s_oOpenFileDialog.Multiselect = true;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Shows the shared file dialog for a single image, starting in the remembered add-image
        /// folder if one is set, and returns the chosen path or null on cancel. Multiselect is
        /// shared state on the static dialog, so every caller sets it before showing it.
        /// </summary>
        internal static string ShowImageSelectionDialog(Control parentWindow)
        {
            string lsInitialDirectory = APreferences.Keg.AddImageDirectory;
            if (!string.IsNullOrEmpty(lsInitialDirectory))
            {
                s_oOpenFileDialog.InitialDirectory = lsInitialDirectory;
            }

            s_oOpenFileDialog.Multiselect = false;

            if (s_oOpenFileDialog.ShowDialog(parentWindow) == DialogResult.OK)
            {
                return s_oOpenFileDialog.FileName;
            }
            return null;
        }

        #endregion Methods

        #region Constructors

        public AddBBImage(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey,
            IMeasurementCreationContextModel pMeasurementModel, IShowMessage messageManager, IWinDMSManager dmsManager) :
            base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _dmsManager = dmsManager;
            m_oCursor = CursorManager.Image;
            m_oItems = new Queue<AddBBImageItem>();
            m_oCachedItems = new Queue<AddBBImageItem>();
            _messageManager = messageManager;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Placing an image needs comment rights on the document; with no security flags the
        /// interaction is refused.
        /// </summary>
        public override Boolean ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanComment;
        }

        public override string Message
        {
            get
            {
                return CoreLoc.Translated.StrSelectRegionToPlaceImage;
            }
        }

        public override Cursor Cursor
        {
            get
            {
                return m_oCursor;
            }
        }

        public override Boolean IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        public override bool IsMarkup
        {
            get
            {
                return true;
            }
        }

        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        public override Boolean SupportSnapToGrid
        {
            get { return true; }
        }

        public bool ShowTempAnnotationInProperties
        {
            get { return true; }
        }

        /// <summary>
        /// Image at the head of the queue, or null when nothing is queued; GetShiftPoint uses its
        /// size for the aspect ratio.
        /// </summary>
        public PDFBitmap PDFBitmap
        {
            get
            {
                if (m_oItems.Count > 0)
                {
                    return m_oItems.Peek().Image;
                }
                return null;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Disposes and clears any images left from an earlier use, then, if the parent window
        /// exists, queues ShowDialog_Invoke with the interaction key as the source mode.
        /// BeginInvoke defers the dialog until Init has returned instead of opening it inside the
        /// call.
        /// </summary>
        public override void Init()
        {
            base.Init();

            foreach (AddBBImageItem lItem in m_oItems)
                lItem.Dispose();
            m_oItems.Clear();

            foreach (AddBBImageItem lItem in m_oCachedItems)
                lItem.Dispose();
            m_oCachedItems.Clear();

            m_bMouseDown = false;

            if (((Control)Redline.Core.ParentWindow).Created)
            {
                Redline.Core.GetInvoker().BeginInvoke(new HandlerString(ShowDialog_Invoke), new object[] { Key });
            }
        }

        /// <summary>
        /// Clears the drag points and all queued and cached images so the next placement starts
        /// fresh; CreateRectangle calls this before leaving non-sticky mode.
        /// </summary>
        public override void Reset()
        {
            _pdfStartPoint = BBPointF.Empty;
            _pdfEndPoint = BBPointF.Empty;
            _screenMousePoint = BBPointF.Empty;
            _isGettingLine = false;

            base.Reset();

            foreach (AddBBImageItem lItem in m_oItems)
                lItem.Dispose();
            m_oItems.Clear();

            foreach (AddBBImageItem lItem in m_oCachedItems)
                lItem.Dispose();
            m_oCachedItems.Clear();

            m_bMouseDown = false;
        }

        /// <summary>
        /// Loads images for the source named by the interaction key, but only when none are queued
        /// yet. A failed or cancelled load, a missing camera or an unknown key reverts to the
        /// default interaction. The camera path returns at once because its image arrives later
        /// through camDropDown_OnImageCaptured. After any other successful load the queue is
        /// snapshotted for sticky mode, and the temporary markup's encoding is set from the first
        /// image.
        /// </summary>
        void ShowDialog_Invoke(String pInteractionMode)
        {
            if (m_oItems.Count == 0)
            {
                if (pInteractionMode == "AddImageFromCopy")
                {
                    if (!GetImageFromToolChestItem(m_oItems, true))
                    {
                        InputManager.SetDefaultInteraction(false);
                        return;
                    }
                }
                else if (pInteractionMode == "AddImage")
                {
                    if (!GetImageFromUser(m_oItems, true, _dmsManager))
                    {
                        InputManager.SetDefaultInteraction(false);
                        return;
                    }
                }
                else if (pInteractionMode == "AddImageFromScanner")
                {
                    if (!GetImageFromScanner(m_oItems))
                    {
                        InputManager.SetDefaultInteraction(false);
                        return;
                    }
                }
                else if (pInteractionMode == "AddImageFromCamera")
                {                    
                    if (MFCameraAPI.CameraDeviceExists) // ensure camera exists
                    {
                        GetImageFromCamera();
                        return;
                    }
                    else
                    {
                        InputManager.SetDefaultInteraction(false);
                        return;
                    }
                }
                else
                {
                    InputManager.SetDefaultInteraction(false);
                    return;
                }
                // Copies the queue order so sticky mode can place the same images again after the
                // last one is used.
                m_oCachedItems = new Queue<AddBBImageItem>(m_oItems);
                UpdateImageEncodingOnTempMarkup();
                ((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, GraphicsUtil.RefreshFlags.None);
            }
        }

        /// <summary>
        /// Single-image wrapper around the queue-based loader: the dialog allows only one
        /// selection, and success needs exactly one loaded image. On failure the outputs keep null,
        /// false and -1.
        /// </summary>
        public static bool GetImageFromUser(out PDFBitmap pPDFBitmap, out bool pIsJpeg, out Int64 pFileSize, IWinDMSManager dmsManager)
        {
            pPDFBitmap = null;
            pIsJpeg = false;
            pFileSize = -1;

            Queue<AddBBImageItem> lItems = new Queue<AddBBImageItem>();
            if (GetImageFromUser(lItems, false, dmsManager) && (lItems.Count == 1))
            {
                AddBBImageItem lItem = lItems.Dequeue();
                pPDFBitmap = lItem.Image;
                pIsJpeg = lItem.IsJpeg;
                pFileSize = lItem.FileSize;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reuses the bitmap of the current temporary image annotation, treating it as a 96 DPI
        /// JPEG with size 0.
        /// </summary>
        private static bool GetImageFromToolChestItem(Queue<AddBBImageItem> pItems, bool pMultiSelect)
        {
            AnnotationBBImage lImageAnnot = Redline.Core.TempAnnotation as AnnotationBBImage;
            pItems.Enqueue(new AddBBImageItem(lImageAnnot.PDFBitmap, 96, 0, true));
            return pItems.Count > 0;
        }

        // Queue holds the image bitmaps that represent the images chosen
        // from a DMS dialog or a file dialog.
        private static bool GetImageFromUser(Queue<AddBBImageItem> pItems, bool pMultiSelect, IWinDMSManager dmsManager)
        {
            List<ADMSDocument> selectedFiles = null;

            DialogResult result = dmsManager.OpenFilesDialog(null, true, pMultiSelect, false, false, DMSFileFilterType.Image, out selectedFiles);

            List<string> lImageFilePaths = new List<string>();
            switch (result)
            {
                // Successful DMS selection
                case DialogResult.OK:
                    if (selectedFiles != null && selectedFiles.Count > 0)
                    {
                        foreach (ADMSDocument admsDoc in selectedFiles)
                        {
                            lImageFilePaths.Add(admsDoc.LocalFileName);
                        }
                    }
                    break;

                // If not a DMS, get from WindowsFormsControl the files
                case DialogResult.Retry:
                    string lsInitialDirectory = APreferences.Keg.AddImageDirectory;
                    if (!string.IsNullOrEmpty(lsInitialDirectory))
                    {
                        s_oOpenFileDialog.InitialDirectory = lsInitialDirectory;
                    }

                    s_oOpenFileDialog.Multiselect = pMultiSelect;
                    if (s_oOpenFileDialog.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK)
                    {
                        return false;
                    }
                    lImageFilePaths.AddRange(s_oOpenFileDialog.FileNames);
                    if (lImageFilePaths.Count > 0)
                        APreferences.Keg.AddImageDirectory = Path.GetDirectoryName(lImageFilePaths[0]);
                    break;

                case DialogResult.Cancel:
                default:
                    return false;
            }

            // For each path: record the file length, flag .jpg and .jpeg (ignoring case) as JPEG,
            // decode it, then enqueue it only if decoding produced a bitmap.
            foreach (string lFileName in lImageFilePaths)
            {
                PDFBitmap lPDFBitmap = null;
                Boolean lIsJpeg = false;
                // Page size later comes from pixels divided by this DPI times 72, so a 72 DPI
                // image places one point per pixel.
                float lDPI = 72; // initialize this to the default, this will get overwritten by the bitmap DPI if we open it.
                Int64 lFileSize = -1;
                if (File.Exists(lFileName))
                {
                    FileInfo lFileInfo = new FileInfo(lFileName);
                    lFileSize = lFileInfo.Length;
                    string lExtension = Path.GetExtension(lFileName);
                    if ((String.Compare(lExtension, ".jpg", true) == 0)
                        || (String.Compare(lExtension, ".jpeg", true) == 0))
                        lIsJpeg = true;
                    else
                    {                        
                        lIsJpeg = false;
                    }

                    try
                    {
                        // The bitmap is disposed once it has been converted; only the converted
                        // PDFBitmap and its horizontal DPI are kept.
                        using (Bitmap lBitmap = new Bitmap(lFileName))
                        {
                            lBitmap.RotateBasedOnOrientation(); // Rotates the image if Exif Orientation is not 1.
                            lDPI = lBitmap.HorizontalResolution;
                            lPDFBitmap = lBitmap.ToPDFBitmap();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Decoding failed, and the file is skipped. A second plain load is tried
                        // only to tell a file GDI+ cannot decode, which it reports as
                        // OutOfMemoryException, from other failures, so the user sees an
                        // invalid-image message just in that case.
                        PDFUtil.Report.Err(ex);

                        try
                        {
                            // Try to open the images without exif info - fixing bug PDF-5344
                            using (WinDrawingImage lOpenTest = WinDrawingImage.FromFile(lFileName)) { }
                        }
                        catch (Exception lEx)
                        {
                            PDFUtil.Report.Err(lEx);

                            if (lEx is OutOfMemoryException)
                            {
                                MessageBox.Show(String.Format
                                    (CoreLoc.Translated.StrErrorInvalidImageInFile, Path.GetFileName(lFileName)));
                            }
                        }

                    }

                    // GIF bytes are read from disk as they are and passed on to the annotation
                    // next to the decoded bitmap.
                    byte[] lGifData = null; // If GIF
                    if (string.Compare(lExtension, ".gif", true) == 0)
                    {
                        using (FileStream stream = lFileInfo.OpenRead())
                        {
                            using (var ms = new MemoryStream())
                            {
                                stream.CopyTo(ms);
                                lGifData = ms.ToArray();
                            }                            
                        }
                    }

                    if (lPDFBitmap != null)
                    {
                        pItems.Enqueue(new AddBBImageItem(lPDFBitmap, lDPI, lFileSize, lIsJpeg, lGifData));
                    }
                } // File.Exists(lFileName)
            }

            return pItems.Count > 0;
        }

        /// <summary>
        /// Blocks until the scanner returns an image and reports its JPEG flag, DPI and size. Input
        /// flags are cleared afterwards, whether or not scanning produced a bitmap.
        /// </summary>
        private bool GetImageFromScanner(Queue<AddBBImageItem> pItems)
        {
            Boolean lIsJpeg = false;
            float lDPI = 72;
            Int64 lFileSize = -1;
            PDFBitmap lPDFBitmap = ScanToPDF.ScanImageWait(out lIsJpeg, out lDPI, out lFileSize, _messageManager);
            InputManager.ClearInputFlags();
            if (lPDFBitmap != null)
            {
                pItems.Enqueue(new AddBBImageItem(lPDFBitmap, lDPI, lFileSize, lIsJpeg));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the camera drop-down in capture mode on the preferred device; closing it reverts
        /// to the default interaction. A capture is handled in camDropDown_OnImageCaptured.
        /// </summary>
        private void GetImageFromCamera()
        {
            CameraDropDown lDropDown = new CameraDropDown(CameraDropDownMode.Capture, Redline.Core.ActiveDocumentContext, null);
            lDropDown.KeepImageOnClose = true;
            lDropDown.FlipOnPortrait = APreferences.Keg.CameraToolReverseOnPortrait;
            lDropDown.OnImageCaptured += new ImageCapturedFromCamera(camDropDown_OnImageCaptured);
            lDropDown.OnDropdownClosed += delegate() { InputManager.SetDefaultInteraction(false); };
            lDropDown.CameraDeviceName = APreferences.Keg.CameraDevice;
            lDropDown.ShowCentered();
        }

        /// <summary>
        /// Queues the captured frame and places it straight away in the middle of the canvas, so no
        /// click or drag is needed. The finally block always reverts to the default interaction and
        /// disposes the frame, including when the image is not a Bitmap or no document is open.
        /// </summary>
        void camDropDown_OnImageCaptured(WinDrawingImage pImage, string pUsedCameraDeviceName)
        {
            // Remember the used capture device.
            // This saves us the time it takes to go through all possible devices.
            APreferences.Keg.CameraDevice = pUsedCameraDeviceName;
            try
            {
                if (pImage != null)
                {
                    Bitmap lBitmap = pImage as Bitmap;
                    if (lBitmap != null)
                    {
                        // Encodes the frame to JPEG in memory only to measure a size for the
                        // remote markup limit check in CreateRectangle.
                        Int64 lFileSize = -1;
                        using(MemoryStream lMemoryStream = new MemoryStream())
                        {
                            lBitmap.Save(lMemoryStream, ImageFormat.Jpeg);
                            lFileSize = lMemoryStream.Length;
                        }
                        PDFBitmap lPDFBitmap = lBitmap.ToPDFBitmap();
                        m_oItems.Enqueue(new AddBBImageItem(lPDFBitmap, lBitmap.HorizontalResolution, lFileSize, true));
                        DocumentCanvas documentCanvas = ActiveDocumentCanvas;
                        if (documentCanvas.DocumentContext == null)
                            return;
                        BBRectangleF rect = documentCanvas.ClientRectangle.ToBB();
                        // The margin on each side is two fifths of the canvas size, truncated to
                        // an integer; for a 1000-pixel-wide canvas that is (int)200 * 2 = 400.
                        int lMarginWidth = (int)(rect.Width / 5f) * 2;
                        int lMarginHeight = (int)(rect.Height / 5f) * 2;
                        rect.Inflate(-lMarginWidth, -lMarginHeight);
                        // Height comes from the width and the bitmap's aspect ratio; for a 640x480
                        // frame and a 200-wide rectangle it is 200 * 0.75 = 150.
                        rect.Height = rect.Width * ((float)lBitmap.Height / (float)lBitmap.Width);
                        CreateRectangle(rect);
                    }
                }
            }
            finally
            {
                // This will close the camera.
                InputManager.SetDefaultInteraction(false);
                if (pImage != null)
                    pImage.Dispose();
                pImage = null;
            }
        }

        /// <summary>
        /// Creates the temporary image annotation, red with no border, when
        /// CheckCleanTempAnnotation reports that one is needed. The encoding is refreshed in either
        /// case so it follows the current head image.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (CheckCleanTempAnnotation<AnnotationBBImage>())
            {
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.BBImage);
                AnnotationBBImage lImageAnnot = Redline.Core.TempAnnotation as AnnotationBBImage;
                lImageAnnot.Color = BBColor.Red;
                lImageAnnot.BorderWidth = 0;
                lImageAnnot.SetSubject();
                lImageAnnot.Rebuild();
            }
            UpdateImageEncodingOnTempMarkup();
        }

        /// <summary>
        /// With the Auto preference, a JPEG head image gets JpegFlateLossless and anything else,
        /// including an empty queue, gets FlateLossless. Any other preference is applied as it is.
        /// The mask color becomes transparent and the temporary annotation is rebuilt.
        /// </summary>
        private void UpdateImageEncodingOnTempMarkup()
        {
            AnnotationBBImage lTempImageAnnot = Redline.Core.TempAnnotation as AnnotationBBImage;

            if (lTempImageAnnot != null)
            {
                if (APreferences.Keg.DefaultImageEncoding == ImageTypeEnum.Auto)
                {
                    bool bToJpeg = false;
                    if (m_oItems.Count > 0)
                        bToJpeg = m_oItems.Peek().IsJpeg;
                    lTempImageAnnot.ImageType = bToJpeg ? ImageTypeEnum.JpegFlateLossless : ImageTypeEnum.FlateLossless;
                }
                else
                {
                    lTempImageAnnot.ImageType = APreferences.Keg.DefaultImageEncoding;
                }
                lTempImageAnnot.MaskColor = BBColor.Transparent;
                Redline.Core.TempAnnotation.Rebuild();
            }
        }

        /// <summary>
        /// Starts a placement only when an image is queued and none is in progress. The start is
        /// kept in screen space for the preview and, snapped, in PDF space for single-click
        /// placement.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oItems.Count == 0)
                return;

            m_bMouseDown = true;

            if (!_isGettingLine)
            {
                var l_mousePoint = new BBPointF(e.X, e.Y);
                _screenMousePoint = l_mousePoint;
                _screenStartPoint = l_mousePoint;

                _pdfStartPoint = UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, ActiveDocumentCanvas.ScreenToPDF(l_mousePoint));
                _isGettingLine = true;
            }
        }

        /// <summary>
        /// Finishes a placement started by MouseDownLeft. A release within 3 screen pixels of the
        /// start on both axes counts as a click and places the image at its natural size. Otherwise
        /// the dragged rectangle is used.
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oItems.Count == 0 || !m_bMouseDown)
                return;

            m_bMouseDown = false;

            DocumentCanvas lCanvas = ActiveDocumentCanvas;
            DocumentContext lContext = lCanvas.DocumentContext;
            if (lContext == null)
                return;

            if (_isGettingLine)
            {
                var l_startPoint = new BBPointF(_screenStartPoint.X, _screenStartPoint.Y);
                var l_endPoint = new BBPointF(e.X, e.Y);

                _screenMousePoint = l_endPoint;

                var l_savedEndPoint = new BBPointF(_screenMousePoint.X, _screenMousePoint.Y);

                AddBBImageItem l_imageItem = m_oItems.Peek();

                // single point
                if (Math.Abs(l_savedEndPoint.X - l_startPoint.X) < 3 && Math.Abs(l_savedEndPoint.Y - l_startPoint.Y) < 3)
                {
                    // Natural size in points is pixels / DPI * 72; for example 960 pixels at 96
                    // DPI gives 720 points.
                    float l_pdfWidth = l_imageItem.Image.Width / l_imageItem.DPI * 72f;
                    float l_pdfHeight = l_imageItem.Image.Height / l_imageItem.DPI * 72f;

                    BBSizeF l_pdfSize;
                    BBRectangleF l_screenRect = BBRectangleF.Empty;

                    // View rotation plus page rotation, wrapped to 0..359; for example 270 + 180
                    // gives 450 % 360 = 90. At 90 and 270 width and height swap, and the PDF
                    // origin shifts so the rectangle sits on the right side of the clicked point
                    // for that rotation.
                    var l_docRotation = (lContext.Rotation + lContext.ActivePage.Rotate) % 360;
                    switch (l_docRotation)
                    {
                        case 90:
                            l_pdfSize = new BBSizeF(l_pdfHeight, l_pdfWidth);
                            l_screenRect = lCanvas.PDFToScreen(new BBRectangleF(_pdfStartPoint, l_pdfSize));
                            break;
                        case 180:
                            l_pdfSize = new BBSizeF(l_pdfWidth, l_pdfHeight);
                            l_screenRect = lCanvas.PDFToScreen(new BBRectangleF(new BBPointF(_pdfStartPoint.X - l_pdfWidth, _pdfStartPoint.Y), l_pdfSize));
                            break;
                        case 270:
                            l_pdfSize = new BBSizeF(l_pdfHeight, l_pdfWidth);
                            l_screenRect = lCanvas.PDFToScreen(new BBRectangleF(new BBPointF(_pdfStartPoint.X - l_pdfHeight, _pdfStartPoint.Y - l_pdfWidth), l_pdfSize));
                            break;
                        case 0:
                        default:
                            l_pdfSize = new BBSizeF(l_pdfWidth, l_pdfHeight);
                            l_screenRect = lCanvas.PDFToScreen(new BBRectangleF(new BBPointF(_pdfStartPoint.X, _pdfStartPoint.Y - l_pdfHeight), l_pdfSize));
                            break;
                    }

                    _isGettingLine = false;
                    CreateRectangle(l_screenRect);
                    return;
                }

                // Applies the last release position, constrained in proportion when needed, and
                // builds a rectangle with positive width and height whichever way the drag went.
                SetScreenEndPoint(l_endPoint);
                _isGettingLine = false;

                var l_drawRect = new BBRectangleF(Math.Min(_screenStartPoint.X, _screenEndPoint.X),
                    Math.Min(_screenStartPoint.Y, _screenEndPoint.Y),
                    Math.Abs(_screenEndPoint.X - _screenStartPoint.X),
                    Math.Abs(_screenEndPoint.Y - _screenStartPoint.Y));

                CreateRectangle(l_drawRect);
            }
        }

        /// <summary>
        /// Updates the end point only while a placement is in progress, so hover movement between
        /// placements does nothing.
        /// </summary>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            if (_isGettingLine)
            {
                var l_mousePoint = new BBPointF(e.X, e.Y);
                _screenMousePoint = l_mousePoint;

                SetScreenEndPoint(l_mousePoint);
            }
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            this.MouseMove(ActiveDocumentCanvas, e, pAnnotation);
        }

        /// <summary>
        /// Re-evaluates the end point from the last mouse position, so pressing or releasing a
        /// modifier key updates the preview without moving the mouse.
        /// </summary>
        public override void KeyUp(KeyEventArgs e)
        {
            if (_isGettingLine)
            {
                SetScreenEndPoint(_screenMousePoint);
            }
            base.KeyUp(e);
        }
        public override bool KeyDown(KeyEventArgs e)
        {
            if (_isGettingLine)
            {
                SetScreenEndPoint(_screenMousePoint);
            }
            return base.KeyDown(e);
        }

        /// <summary>
        /// Draws the snap widget, then previews the head image stretched over the dragged rectangle
        /// while a placement is in progress.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            //! Draw a little widget wherever we are snapped to during the draw.
            UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            DocumentContext lContext = pDocumentCanvas.DocumentContext;
            if (lContext == null || _screenEndPoint == BBPointF.Empty)
                return;

            if (_isGettingLine && (m_oItems.Count > 0))
            {
                AnnotationBBImage lImageAnnot = Redline.Core.TempAnnotation as AnnotationBBImage;

                BBMatrix lMatrix = pGraphics.Transform;
                try
                {
                    float l_x = Math.Min(_screenStartPoint.X, _screenEndPoint.X);
                    float l_y = Math.Min(_screenStartPoint.Y, _screenEndPoint.Y);
                    float l_width = Math.Abs(_screenEndPoint.X - _screenStartPoint.X);
                    float l_height = Math.Abs(_screenEndPoint.Y - _screenStartPoint.Y);

                    float l_lineWidth = 0;
                    if (lImageAnnot != null && lImageAnnot.BorderWidth > 0)
                    {
                        // Border width in screen pixels is the annotation border times view scale
                        // times base scale times two. The fill covers the whole rectangle, and if
                        // the border is wider or taller than the rectangle only the fill is drawn.
                        l_lineWidth = lImageAnnot.BorderWidth * lContext.Scale * Redline.BaseScaleX * 2f;

                        if (lImageAnnot.InteriorColor != BBColor.Transparent)
                        {
                            using (IPDFBrush lInteriorBrush = pGraphics.CreateBrush(lImageAnnot.InteriorColor))
                            {
                                pGraphics.FillRectangle(lInteriorBrush, l_x, l_y, l_width, l_height);
                            }
                        }

                        if ((l_lineWidth > l_width) || (l_lineWidth > l_height))
                        {
                            return;
                        }
                    }

                    // translate and rotate only image without rotated annotation
                    pGraphics.TranslateTransform(l_x + l_lineWidth / 2, l_y + l_lineWidth / 2);  // coords of upper left corner of image
                    // Maps a unit square onto the rectangle inset by half the border on each side.
                    // Scaling is skipped when the inset leaves no positive area.
                    if (l_width - l_lineWidth > 0 && l_height - l_lineWidth > 0)
                    {
                        pGraphics.ScaleTransform(l_width - l_lineWidth, l_height - l_lineWidth);
                    }
                    // Rotates by the annotation rotation plus the view rotation about the middle
                    // of the unit square, so the image turns in place inside its rectangle.
                    pGraphics.TranslateTransform(0.5f, 0.5f);
                    float l_rotation = 0;
                    if (lImageAnnot != null)
                    {
                        l_rotation = lImageAnnot.Rotation;
                    }
                    pGraphics.RotateTransform(l_rotation + lContext.Rotation);
                    pGraphics.TranslateTransform(-0.5f, -0.5f);

                    IRenderableBitmap lRB = m_oItems.Peek().GetImage(pGraphics);
                    pGraphics.DrawImage(lRB, new BBRectangleF(0, 0, 1, 1));
                }
                finally
                {
                    // Restores the transform saved before drawing, even after the early return for
                    // an oversized border.
                    pGraphics.Transform = lMatrix;
                }
            }
        }

        /// <summary>
        /// Returns the point on the line through the start point whose slope matches the image's
        /// height-to-width ratio, so the dragged rectangle keeps the image proportions. Returns
        /// Empty when no document or no image is available.
        /// </summary>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            DocumentContext lContext = ActiveDocumentCanvas.DocumentContext;
            if (lContext == null)
                return BBPointF.Empty;
            PDFBitmap lImage = PDFBitmap;
            if (lImage == null)
                return BBPointF.Empty;
            BBSize lImageSize = lImage.Size;

            float lpSlope = (float)lImageSize.Height / (float)lImageSize.Width;

            if (Redline.Core.TempAnnotation != null)
            {
                AnnotationBBImage lImageAnnot = Redline.Core.TempAnnotation as AnnotationBBImage;
                // A total rotation of 90 or 270 degrees turns the image sideways, so the ratio is
                // inverted.
                if (lImageAnnot != null)
                    if ((lImageAnnot.Rotation + lContext.Rotation) % (float)180 == 90)
                        lpSlope = 1f / lpSlope;
            }

            // Project the point onto the line through the start point that keeps the image proportions.
            float lDeltaX = pPoint.X - pStartPoint.X;
            float lDeltaY = pPoint.Y - pStartPoint.Y;
            // The slope takes the sign of the drag direction, so the constraint follows the
            // quadrant the pointer is in.
            if (lDeltaX > 0)
            {
                if (lDeltaY <= 0)
                    lpSlope = -lpSlope;
            }
            else if (lDeltaY > 0)
            {
                lpSlope = -lpSlope;
            }

            // Perpendicular projection onto y - y0 = m(x - x0). For example, slope 0.5, start
            // (0,0) and point (10,10) give x = 15/1.25 = 12 and y = 7.5/1.25 = 6.
            float lSlopeSquared = lpSlope * lpSlope;
            float lX = (lSlopeSquared * pStartPoint.X + pPoint.X - lpSlope * pStartPoint.Y + lpSlope * pPoint.Y) / (1f + lSlopeSquared);
            float lY = (-lpSlope * pStartPoint.X + lpSlope * pPoint.X + pStartPoint.Y + lSlopeSquared * pPoint.Y) / (1f + lSlopeSquared);
            return new BBPointF(lX, lY);
        }

        /// <summary>
        /// Stores the new end point, projected onto the proportion line unless SHIFTDown is set,
        /// and invalidates the canvas region built from the PDF start and end points.
        /// </summary>
        protected void SetScreenEndPoint(BBPointF endPoint)
        {
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            if(!SHIFTDown)
                endPoint = this.GetShiftPoint(endPoint, _screenStartPoint);
            System.Drawing.Region invalidRegion = new System.Drawing.Region();
            if (_pdfEndPoint != BBPointF.Empty)
            {
                invalidRegion.Union(
                    documentCanvas.PDFToScreen(new BBRectangleF(_pdfStartPoint.X, _pdfStartPoint.Y, _pdfEndPoint.X - _pdfStartPoint.X, _pdfEndPoint.Y - _pdfStartPoint.Y)).ToGDI());
            }
            _screenEndPoint = endPoint;
            invalidRegion.Union(documentCanvas.PDFToScreen(new BBRectangleF(_pdfStartPoint.X, _pdfStartPoint.Y, _pdfEndPoint.X - _pdfStartPoint.X, _pdfEndPoint.Y - _pdfStartPoint.Y)).ToGDI());
	        documentCanvas.Invalidate(invalidRegion);
            // The GDI region is disposed once the canvas has been invalidated.
            invalidRegion.Dispose();
        }

        /// <summary>
        /// Takes the head image and places it in the given screen rectangle, converted to PDF space
        /// and snapped. Emptying the queue either refills it in sticky mode or ends the
        /// interaction.
        /// </summary>
        protected void CreateRectangle(BBRectangleF pRect)
        {
            DocumentCanvas lCanvas = ActiveDocumentCanvas;
            DocumentContext lContext = lCanvas.DocumentContext;
            if (lContext == null)
                return;

            if (m_oItems.Count == 0)
                return;

            // Dequeued before the size check, so an image that exceeds the limit is dropped and
            // the next queued image becomes the head.
            AddBBImageItem lItem = m_oItems.Dequeue();

            // Check to see if this is a studio document and that the max markup size has been set
            if(lContext.Document.RemoteDocument?.MarkupSizeLimit != null)
            {
                // Verify that this new markup isn't too big
                if (lItem.FileSize > lContext.Document.RemoteDocument.MarkupSizeLimit)
                {
                    // Format error message: "You cannot insert this image as it is {0} and larger than the markup size limit of {1} allowed on this file."
                    string l_fileSizeString = ServerConfiguration.FormatByteSize(lItem.FileSize);
                    // Both sizes are formatted for display before going into the localized error
                    // text.
                    string l_loginSizeString = ServerConfiguration.FormatByteSize((long)lContext.Document.RemoteDocument.MarkupSizeLimit);
                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.ErrStudioMarkupLimitExceeded, l_fileSizeString, l_loginSizeString));

                    // When the rejected image was the last one, the interaction resets and ends;
                    // otherwise it stays active for the remaining images.
                    if (m_oItems.Count == 0)
                    {
                        Reset();
                        this.InputManager.SetDefaultInteraction(false);
                    }

                    return;
                }
            }

            // The new annotation is added to the active page using the temporary annotation as its
            // template. It receives a clone of the bitmap rather than the queue item's own bitmap,
            // along with the temporary markup's encoding and any GIF bytes.
            AnnotationBBImage lAnnotation = (AnnotationBBImage)lContext.ActivePage.Annotations.Add(AnnotationTypeEnu.BBImage, Redline.Core.TempAnnotation as AnnotationBBImage);
            lAnnotation.PDFBitmap = lItem.Image != null ? lItem.Image.Clone() : lItem.Image;
            lAnnotation.ImageType = (Redline.Core.TempAnnotation as AnnotationBBImage).ImageType;
            lAnnotation.RectangleF = UnitsManager.GetSnapRectanglePDF(lCanvas, lCanvas.ScreenToPDF(pRect));
            lAnnotation.m_oGifRawData = lItem.GifRawData;

            // Rebuilt after every property is set, so the page annotation reflects the new image
            // and rectangle.
            lAnnotation.Rebuild();

            // Make annotation the new default if desired
            if (Revu.Application.DynamicDefault)
            {
                Revu.Application.DefaultsManager.SetDefaultAnnotation(lAnnotation);
            }

            // Analytics tracking
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(lAnnotation), lAnnotation, "AddMarkupWithLineStyle");

            // Sticky mode refills the queue from the cached snapshot, selects the new annotation
            // and clears the end point so Paint stops drawing the preview. Non-sticky mode resets,
            // selects the new annotation and returns to the default interaction without the canvas
            // refresh below.
            bool lStickyInterractionMode = this.InputManager.StickyInterractionMode;
            if (m_oItems.Count == 0)
            {
                if (lStickyInterractionMode)
                {
                    lContext.ActiveAnnotation = lAnnotation;
                    m_oItems = new Queue<AddBBImageItem>(m_oCachedItems);
                    _screenEndPoint = BBPointF.Empty;
                }
                else
                {
                    Reset();
                    lContext.ActiveAnnotation = lAnnotation;
                    this.InputManager.SetDefaultInteraction(false);
                    return;
                }
            }
            else
            {
                // Images remain queued, so the temporary markup's encoding is updated to match the
                // new head image.
                UpdateImageEncodingOnTempMarkup();
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(lContext.Document, GraphicsUtil.RefreshFlags.CanvasesOnly);
        }

        #endregion Methods
    }

    #endregion Classes
}
