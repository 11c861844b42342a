/*
 * Builds a new PDF document from a list of image files, adding one image-style page for each frame
 * that converts. GetPDFDocument walks the file names in order. For each file, OpenImage loads it
 * into the shared bitmap and stream fields, ImageFrameCount gives its page count, GetImage
 * converts each frame, and CloseImage then releases both fields. GetImage tags the page as JPEG or
 * bitmap and, depending on preferences, either converts the frame unchanged or redraws it at a
 * lower resolution and converts its colour space. Progress is reported in half-steps, and the
 * Cancel flag is checked after each one; when set, it closes the unfinished document and returns
 * null.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Mirilix.Core.Utilities.Extensions;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.DrawImage;

namespace DradeZa.Util
{
    /// <summary>
    /// An instance holds only one open image at a time, in fields that each file in GetPDFDocument
    /// reuses in turn.
    /// </summary>
    public class ImageToPDF
    {
        /// <summary>
        /// Decoded image of the file currently open; OpenImage sets it and CloseImage disposes it.
        /// </summary>
        private Bitmap m_oBitmap;
        /// <summary>
        /// Kept open alongside the bitmap because an image made by Image.FromStream needs its
        /// stream for as long as the image is used, so CloseImage disposes the bitmap before
        /// closing this.
        /// </summary>
        private Stream m_oBitmapStream;
        /// <summary>
        /// Second raw format that GetImage treats the same as ImageFormat.Jpeg.
        /// </summary>
        private ImageFormat m_oOtherJPEG;
        /// <summary>
        /// Only the constructor sets this false, so after Cancel is called, any later conversion by
        /// the same instance also stops at its first check.
        /// </summary>
        private Boolean m_bCancel;

        public ImageToPDF()
        {
            m_oBitmap = null;
            m_oBitmapStream = null;
            m_bCancel = false;
            m_oOtherJPEG = new ImageFormat(new Guid("{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}"));
        }

        /// <summary>
        /// Only sets the flag; a running conversion notices it at its next progress check, closes
        /// the partial document and returns null.
        /// </summary>
        public void Cancel()
        {
            m_bCancel = true;
        }

        /// <summary>
        /// Returns the new document, or null when pFileNames is null, when creation fails, on
        /// cancel, or after an exception has been reported. Missing or unreadable files are passed
        /// over, and frames that fail to convert add no page.
        /// </summary>
        public Document GetPDFDocument( Documents pDocuments, Boolean pAllowDownsampling, Boolean pTrueColorAsJpeg, Int32 pProgressID, params String[] pFileNames)
        {
            Document newDoc = null;
            try
            {
                if (pFileNames == null)
                    return null;

                // Each file gets an equal share of the progress range, and progress counts files
                // done, so progress * dividend runs from 0 to 1; with 4 files dividend is 0.25 and
                // the first half-step reports 0.125. An empty array gives infinity here, but the
                // loop then never runs, so only the initial 0.0 is reported.
                float dividend = 1.0f / (pFileNames.Length);

                newDoc = pDocuments.CreateNewDocument();
                if (newDoc != null)
                {
                    float progress = 0.0f;
                    int pagecnt = 0;
                    pDocuments.DoProgressDoc(newDoc, 0.0f, pProgressID);

                    if (m_bCancel)
                    {
                        pDocuments.Close(newDoc, false, false, false);
                        return null;
                    }

                    // The transaction is ended only on the success path; cancel and error paths
                    // close the document without calling TransactionEnd.
                    newDoc.TransactionStart("*");
                    foreach (string filename in pFileNames)
                    {
                        // A file that fails to open adds neither a page nor any progress.
                        if (OpenImage(filename))
                        {
                            // ImageFrameCount returns 1 when the page count can't be read, so such
                            // files take the single-frame path.
                            int framecount = this.ImageFrameCount;
                            if (framecount == 1)
                            {
                                PDFBitmap image;
                                ImageTypeEnum imageType;
                                float horzDpi, vertDpi;
                                // The finally block releases the file even when GetImage throws;
                                // the exception then reaches the outer catch, which closes the
                                // document.
                                try
                                {
                                    image = GetImage(0, pAllowDownsampling, pTrueColorAsJpeg, out imageType, out horzDpi, out vertDpi);
                                }
                                finally
                                {
                                    this.CloseImage();
                                }
                                // A single-frame file reports half its share after conversion and
                                // the other half after insertion.
                                progress += 0.5f;
                                pDocuments.DoProgressDoc(newDoc, progress * dividend, pProgressID);
                                if (m_bCancel)
                                {
                                    image?.Dispose();
                                    pDocuments.Close(newDoc, false, false, false);
                                    return null;
                                }

                                if (image != null)
                                {
                                    // The page size is pixels divided by DPI, which gives inches;
                                    // for example, 2480 px at 300 DPI gives 8.27. pagecnt grows
                                    // only when a page is inserted, so pages stay contiguous in
                                    // file order.
                                    newDoc.DocCatalog.Pages.Insert(pagecnt++, image.Width / horzDpi, image.Height / vertDpi, 1, Page.PageStyleEnum.Image, image, imageType);
                                    image.Dispose();
                                }
                                progress += 0.5f;
                                pDocuments.DoProgressDoc(newDoc, progress * dividend, pProgressID);
                                if (m_bCancel)
                                {
                                    pDocuments.Close(newDoc, false, false, false);
                                    return null;
                                }
                            }
                            else // Multiple page image
                            {
                                try
                                {
                                    // Each frame takes two steps of this size, so a file totals 1;
                                    // with 4 frames each step is 0.125.
                                    float progForPage = 1.0f / (2 * framecount);

                                    for (int i = 0; i < framecount; i++)
                                    {
                                        // The using block disposes each frame's bitmap after its
                                        // page is inserted, including when a cancel returns from
                                        // inside it.
                                        using (PDFBitmap image = GetImage(i, pAllowDownsampling, pTrueColorAsJpeg, out ImageTypeEnum imageType, out float horzDpi, out float vertDpi))
                                        {
                                            progress += progForPage;
                                            pDocuments.DoProgressDoc(newDoc, progress * dividend, pProgressID);
                                            if (m_bCancel)
                                            {
                                                pDocuments.Close(newDoc, false, false, false);
                                                return null;
                                            }

                                            // As in the single-frame path, a failed conversion skips the page.
                                            if (image != null)
                                            {
                                                newDoc.DocCatalog.Pages.Insert(pagecnt++, image.Width / horzDpi, image.Height / vertDpi, 1, Page.PageStyleEnum.Image, image, imageType);
                                            }
                                        }
                                        progress += progForPage;
                                        pDocuments.DoProgressDoc(newDoc, progress * dividend, pProgressID);
                                        if (m_bCancel)
                                        {
                                            pDocuments.Close(newDoc, false, false, false);
                                            return null;
                                        }
                                    }
                                }
                                finally
                                {
                                    // Runs on every exit from the frame loop, including the cancel
                                    // returns and exceptions.
                                    CloseImage();
                                }
                            }
                        }
                    }
                    newDoc.TransactionEnd();
                    return newDoc;
                }
            }
            catch (Exception eErr)
            {
                // Discards the partial document so that no half-built result is left open, then
                // reports the error; the method returns null.
                if (newDoc != null)
                {
                    pDocuments.Close(newDoc, false, false, false);
                }
                PDFUtil.Report.Err(eErr);
            }
            return null;
        }

        /// <summary>
        /// Returns false for a missing file. Decoding is done without embedded colour management
        /// and without image-data validation, and the result is passed through the
        /// RotateBasedOnOrientation extension before any frame is read.
        /// </summary>
        private Boolean OpenImage(String pFileName)
        {
            try
            {
                if (!File.Exists(pFileName))
                    return false;

                m_oBitmapStream =  new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // File can only be freed once contructed object is freed (i.e. recognized as a BMP).
                m_oBitmap = Image.FromStream(m_oBitmapStream, false, false) as Bitmap;
                m_oBitmap.RotateBasedOnOrientation();
                return true;
            }
            catch (Exception eErr)
            {
                // Releases whatever was created before the failure, so a failed open does not keep
                // the file open.
                if (m_oBitmap != null)
                {
                    m_oBitmap.Dispose();
                }
                if (m_oBitmapStream != null)
                {
                    m_oBitmapStream.Close();
                }
                PDFUtil.Report.Err(eErr);
                return false;
            }
        }
        /// <summary>
        /// Any exception while reading the page-dimension frame count is taken as a single frame.
        /// </summary>
        private Int32 ImageFrameCount
        {
            get
            {
                try
                {
                    return m_oBitmap.GetFrameCount(FrameDimension.Page);
                }
                catch
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Must only follow a successful OpenImage, because both fields are used without null
        /// checks.
        /// </summary>
        private void CloseImage()
        {
            m_oBitmap.Dispose();
            m_oBitmapStream.Close();
        }

        /// <summary>
        /// Converts one frame of the open bitmap. pHorzDPI and pVertDPI return the resolution
        /// matching the returned bitmap's pixel size, and the result is null only when both
        /// conversions fail.
        /// </summary>
        private PDFBitmap GetImage(Int32 pFrameIndex,
            Boolean pAllowDownsampling, Boolean pTrueColorAsJpeg,
            out ImageTypeEnum pImageType, out Single pHorzDPI, out Single pVertDPI)
        {
            pVertDPI = 0;
            pHorzDPI = 0;
            pImageType = ImageTypeEnum.None;
            PDFBitmap drawingImage = null;
            // Every property read below refers to this selected frame.
            m_oBitmap.SelectActiveFrame(FrameDimension.Page, pFrameIndex);

            ImageFormat svImageFormat = m_oBitmap.RawFormat;
            if (svImageFormat == ImageFormat.Jpeg || svImageFormat.Equals(m_oOtherJPEG))
            {
                pImageType = ImageTypeEnum.JPEG;
            }
            else
            {
                pImageType = ImageTypeEnum.Bitmap;
            }
            // pTrueColorAsJpeg tags 24bpp RGB and 32bpp ARGB frames as JPEG even when the source
            // was not JPEG; other pixel formats keep the type chosen above.
            if (pTrueColorAsJpeg)
            {
                switch (m_oBitmap.PixelFormat)
                {
                    // Is a normal color image
                    case PixelFormat.Format24bppRgb:
                    case PixelFormat.Format32bppArgb:
                        pImageType = ImageTypeEnum.JPEG;  // Force a conversion
                        break;
                }
            }
            pVertDPI = m_oBitmap.VerticalResolution;
            pHorzDPI = m_oBitmap.HorizontalResolution;
            // A value of 0 or less means no limit is configured; the test below then uses 300 DPI,
            // and 1bpp images are exempt from that limit.
            Int32 maxDPI = (Int32)APreferences.Keg.ImportImageDPI;

            var gfxFactory = Dependencies.PDFGraphicsFactoryGDI.Instance;

            //Should we downsample (or convert)?
            if (pAllowDownsampling == false
                || ((APreferences.Keg.ImportImageColorspace == APreferences.ImageColorspace.Default)
                    && ((maxDPI <= 0 && (pVertDPI <= 300 && pHorzDPI <= 300
                                            || m_oBitmap.PixelFormat == PixelFormat.Format1bppIndexed))
                        || (maxDPI > 0 && pHorzDPI <= maxDPI && pVertDPI <= maxDPI))))
            {
                // Converted unchanged when downsampling is disallowed, or when the colour-space
                // preference is Default and the frame is within the DPI limit. For example, a 600
                // DPI colour scan with no limit set is resampled to 300 DPI, while the same scan
                // at 1bpp passes unchanged. Any non-Default colour space always goes to the else
                // branch, even when fScale stays 1.
                drawingImage = WinGraphicUtil.ToPDFBitmap(m_oBitmap);
            }
            else
            {
                // This is the same 300 DPI threshold that the pass-through test applies when no
                // limit is set.
                if (maxDPI <= 0)
                    maxDPI = 300; // Use a reasonable dpi for printing

                Single fScale = 1.0f;
                Int32 width = m_oBitmap.Width;
                Int32 height = m_oBitmap.Height;
                // Scaling by the larger DPI uses one factor for both axes, so the aspect ratio is
                // kept. For example, 2400x3000 px at 600 DPI with a 300 limit gives fScale 0.5 and
                // 1200x1500 px; frames already under the limit keep fScale 1.
                if (maxDPI < Math.Max(pHorzDPI, pVertDPI))
                {
                    fScale = (Single)maxDPI / Math.Max(pHorzDPI, pVertDPI);
                }
                width = (Int32)Math.Round(width * fScale);
                height = (Int32)Math.Round(height * fScale);

                //Downsample the image
                PDFBitmap newBitmap = null;
                try
                {
                    // The bitmap is always 32bpp ARGB, and it is cleared to white before the
                    // source is drawn over the whole rectangle.
                    newBitmap = new PDFBitmap(width, height, PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                    newBitmap.AsPDFGraphics(gfxFactory, pdfGraphics =>
                    {
                        // NearestNeighbor is used in order to avoid blank pages in large images when mixing color and Black/White
                        pdfGraphics.Clear(Core.Graphics.BBColor.White);
                        pdfGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                        var image = DrawImageTiny.FromBitmap(m_oBitmap, false);
                        pdfGraphics.DrawImage(image, new Core.Graphics.BBRectangleF(0, 0, width, height), null, null, PDFTypes.Extended.PixelSnapMode.Grow);
                        // The wrapper made from the source bitmap is released inside the callback,
                        // once drawing is finished.
                        image.Dispose();

                    }, PDFGraphics.Rendering.APDFGraphicsType.Normal, 1f);
                    //Convert colorspace if needed
                    switch (APreferences.Keg.ImportImageColorspace)
                    {
                        // Colour-space conversion happens after resampling; Default, or any value
                        // not listed, leaves the 32bpp ARGB result.
                        case APreferences.ImageColorspace.Color8bit:
                            newBitmap.ConvertTo8BitColor();
                            break;
                        case APreferences.ImageColorspace.Grayscale8bit:
                            newBitmap.ConvertToGrayscale();
                            break;
                        case APreferences.ImageColorspace.Monochrome:
                            newBitmap.ConvertToMonochrome();
                            break;
                    }
                    drawingImage = newBitmap;
                    // The DPI is scaled by the same factor so that pixels divided by DPI in the
                    // caller still give the original size; for example, 2400 px at 600 DPI and
                    // 1200 px at 300 DPI are both 4 inches.
                    pHorzDPI = pHorzDPI * fScale;
                    pVertDPI = pVertDPI * fScale;
                }
                catch (Exception eErr)
                {
                    // On any resampling failure, the partial bitmap is released and the unchanged
                    // conversion is tried. If that also throws, the result stays null and the
                    // caller adds no page. The DPI values stay unscaled, which matches the
                    // unchanged pixels.
                    if (newBitmap != null)
                    {
                        newBitmap.Dispose();
                    }
                    try
                    {
                        drawingImage = WinGraphicUtil.ToPDFBitmap(m_oBitmap);
                    }
                    catch
                    { }
                    PDFUtil.Report.Err(eErr);
                }
            }

            return drawingImage;
        }
    }
}
