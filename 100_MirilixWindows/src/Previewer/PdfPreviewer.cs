using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Studio.Previewer;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Previewer
{
    using PDF = DradeZa;

    /// <summary>
    /// Generates the images for the Previewer
    /// </summary>
    public class PdfPreviewer : IPdfPreviewer, IDisposable
    {
        /// <summary>
        /// Extension of image cached images
        /// </summary>
        private const string CACHE_IMAGE_EXT = ".bic";

        /// <summary>
        /// Number of cached files we keep in the cache directory
        /// </summary>
        private const int MAX_FILE_CACHE = 800;

        /// <summary>
        /// Width of preview image
        /// </summary>
        private const int PREVIEW_IMAGE_WIDTH = 380;

        /// <summary>
        /// Height of preview image
        /// </summary>
        private const int PREVIEW_IMAGE_HEIGHT = 280;

        /// <summary>
        /// Cannot be Null
        /// </summary>
        private readonly Func<IPDFGraphicsFactory> _getFactory;

        /// <summary>
        /// Location for the cache
        /// </summary>
        private readonly string _cacheDirectory;

        /// <summary>
        /// Font used for images
        /// </summary>
        private readonly Font _font;

        /// <summary>
        /// Queue used to render images
        /// </summary>
        private readonly TaskQueue<byte[]> _queue;

        /// <summary>
        /// Creates an PdfPreviewer Object
        /// </summary>
        /// <param name="pGetFactory">Fetches a PDFGraphics Factory to use</param>
        /// <param name="pFont">Font to use when generating
        /// (can be null, if null then it will use a default font)</param>
        public PdfPreviewer(Func<IPDFGraphicsFactory> pGetFactory, Font pFont = null)
        {
            if (pGetFactory == null)
            {
                throw new ArgumentNullException("pGetFactory");
            }
            _getFactory = pGetFactory;
            // A default font is created only when none is supplied, yet Dispose always disposes
            // _font, including a font the caller passed in.
            _font = pFont ?? new Font("Microsoft Sans Serif", 9);
            // The TaskQueue is given 4 here; what this value limits is defined by TaskQueue
            // itself.
            _queue = new TaskQueue<byte[]>(4);

            _cacheDirectory = Path.Combine(Path.GetTempPath(),
                "Mirilix Software\\Revu",
                UtilitiesFactory.Worker.GetBrand().ProductYear,
                "Cache");

            // Cleanup runs only once, here in the constructor, so the cache can grow past 800
            // files while this instance is alive.
            if (Directory.Exists(_cacheDirectory))
            {
                ProcessCleanupCache();
            }
        }

        /// <summary>
        /// Public method to add an image generation task to an internal processing queue,
        /// cancel the request if the image is no longer needed
        /// </summary>
        /// <param name="pLocalFileName">Starting point for the image to be generated</param>
        /// <param name="pCancelToken">Token to cancel the currently active request</param>
        /// <returns>Image data for the image generate</returns>
        public Task<byte[]> Enqueue(string pLocalFileName, CancellationToken pCancelToken)
        {
            TaskCompletionSource<byte[]> completionSource = new TaskCompletionSource<byte[]>();
            // The completion source is handed to the queue, which must complete it; the task
            // returned here finishes only when that happens.
            _queue.Enqueue(new PreviewTaskItem(() => GetImageData(pLocalFileName, pCancelToken), pCancelToken, completionSource));

            return completionSource.Task;
        }

        /// <summary>
        /// Perform any cleanup required
        /// </summary>
        public void Dispose()
        {
            _font.Dispose();
        }

        /// <summary>
        /// Gets the ImageData for the preview begin generated based on the provided filename
        /// </summary>
        /// <param name="pLocalFileName">File to render</param>
        /// <param name="pCancelToken">Cancellation Token</param>
        /// <returns>byte[] of PNG data representing the bitmap on success; otherwise null</returns>
        private async Task<byte[]> GetImageData(string pLocalFileName, CancellationToken pCancelToken)
        {
            Bitmap bitmap = await GetBitmap(pLocalFileName, pCancelToken);
            if (bitmap == null)
            {
                // Null means the operation was cancelled, the document could not be opened or
                // rendered, or the open result was neither opened nor password.
                return null;
            }
            using (bitmap)
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Png);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Returns a bitmap based on the file provided; the cache will be checked, if not available, then it will be rendered
        /// </summary>
        /// <param name="pLocalFileName">File Name for the document for which an image is required</param>
        /// <param name="pCancelToken">Cancellation Token</param>
        /// <returns>Bitmap on success; otherwise null </returns>
        private async Task<Bitmap> GetBitmap(string pLocalFileName, CancellationToken pCancelToken)
        {
            Bitmap cachedBitmap;
            // A cached hit skips opening the PDF entirely; cancellation is checked again
            // afterwards because the lookup touches the disk.
            if (IsLatestImageCached(pLocalFileName, pCancelToken, out cachedBitmap))
            {
                return cachedBitmap;
            }
            if (pCancelToken.IsCancellationRequested)
            {
                return null;
            }
            return await RenderBitmap(pLocalFileName, pCancelToken);
        }

        /// <summary>
        /// Provides a boolean indicating if an up-to-date cached file was found
        /// </summary>
        /// <param name="pLocalFileName">File for which the cached image is being requested</param>
        /// <param name="pCancelToken">Cancellation Token</param>
        /// <param name="pCachedBitmap">Return Bitmap (if cached available)</param>
        /// <returns>true if the operation Succeed; otherwise Failed</returns>
        private bool IsLatestImageCached(string pLocalFileName, CancellationToken pCancelToken, out Bitmap pCachedBitmap)
        {
            pCachedBitmap = null;

            if (pCancelToken.IsCancellationRequested)
            {
                return false;
            }

            string cacheFileName = GetCacheFileName(pLocalFileName);
            if (cacheFileName == null)
            {
                return false;
            }

            if (pCancelToken.IsCancellationRequested)
            {
                return false;
            }

            FileInfo realInformation = new FileInfo(pLocalFileName);
            FileInfo cacheInformation = new FileInfo(cacheFileName);

            // A cache file is stale when it was written before the source document was last
            // modified; equal timestamps count as fresh.
            if (cacheInformation.LastWriteTime < realInformation.LastWriteTime)
            {
                return false;
            }
            // The cached file was saved as JPEG under the .bic extension; Bitmap loads it by
            // content, not by extension.
            pCachedBitmap = new Bitmap(cacheFileName);
            return true;
        }

        /// <summary>
        /// This method will generate a new preview bitmap
        /// </summary>
        /// <param name="pLocalFileName">Document to open</param>
        /// <param name="pCancelToken">Cancellation token</param>
        /// <returns>A new bitmap on success; otherwise null</returns>
        private async Task<Bitmap> RenderBitmap(string pLocalFileName, CancellationToken pCancelToken)
        {
            Document previewDocument = null;
            PDF.Documents.DocumentOpenResultEnu result;
            var previewDocuments = new PDF.Documents(null) { IsPreviewDocs = true };
            try
            {
                // If we are able to open the document continue...
                previewDocument = previewDocuments.Open(pLocalFileName, true, out result, true, null);

                // Password-protected documents are never opened, so their cache entry is always
                // stored under a page count of 1.
                int pageCount = 1;
                Bitmap bitmap = null;
                if (result == PDF.Documents.DocumentOpenResultEnu.PasswordFailure)
                {
                    bitmap = RenderBitmapFailedPassword(pCancelToken);
                }
                else if (result == PDF.Documents.DocumentOpenResultEnu.Success)
                {
                    // get the file ready for rendering
                    bitmap = await RenderOpenedFile(previewDocument, pCancelToken);
                    pageCount = previewDocument.DocCatalog.Pages.Count;
                }

                // A cancelled render is not cached, because a partial result would otherwise be
                // served as up to date.
                if (bitmap == null || pCancelToken.IsCancellationRequested)
                {
                    return null;
                }

                // The real page count goes into the name, so a later change in page count makes
                // the wildcard lookup find two entries and clear both.
                string cacheFile = BuildCacheFileName(true, pageCount, pLocalFileName);
                if (!Directory.Exists(_cacheDirectory))
                {
                    Directory.CreateDirectory(_cacheDirectory);
                }
                using (FileStream stream = new FileStream(cacheFile, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.None))
                {
                    // The cache holds JPEG data while callers receive PNG from GetImageData; the
                    // bitmap itself is returned to the caller after saving.
                    bitmap.Save(stream, ImageFormat.Jpeg);
                }
                return bitmap;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // Runs on every path, including the early returns and failures, so the preview
                // document set never keeps files open.
                previewDocuments.Close(previewDocument, false, false, false);
                // Need to re-enable the close all since this may be called from an External documents manager
                previewDocuments.CloseAll(false, false);
            }
            return null;
        }

        /// <summary>
        /// This method will generate a new preview bitmap based on a newly opened PDF document
        /// </summary>
        /// <param name="pDocument">Document opened</param>
        /// <param name="pCancelToken">Cancellation token</param>
        /// <returns>Bitmap on success; otherwise null</returns>
        private async Task<Bitmap> RenderOpenedFile(Document pDocument, CancellationToken pCancelToken)
        {
            Page page = pDocument.DocCatalog.Pages[0];
            float scaleW = PREVIEW_IMAGE_WIDTH / page.Width;
            float scaleH = PREVIEW_IMAGE_HEIGHT / page.Height;
            // The smaller factor keeps the whole page inside 380x280; a 612x792 page gives
            // min(0.62, 0.35) = 0.35, which is about 216x280.
            float scale = (scaleW < scaleH) ? scaleW : scaleH;

            Bitmap result;
            if (pDocument.IsPackage)
            {
                // PDF Package
                result = RenderIsPackage(pDocument, page, scale, pCancelToken);
            }
            else if (pDocument.DocCatalog.NeedsRendering)
            {
                // PDF Dynamic Form
                result = RenderPdfNeedsRendering(page, scale, pCancelToken);
            }
            else
            {
                // all other PDF documents
                result = await RenderBasic(page, scale, pCancelToken);
            }
            return result;
        }

        /// <summary>
        /// Renders a preview image for an open PDF documen package
        /// </summary>
        /// <param name="pDocument">Document being opened</param>
        /// <param name="pPage">First page of the document being opened</param>
        /// <param name="pScale">Scale to use to stamp the image</param>
        /// <param name="pCancelToken">Cancellation token</param>
        /// <returns>Bitmap containg the image for the package</returns>
        private Bitmap RenderIsPackage(Document pDocument, Page pPage, float pScale, CancellationToken pCancelToken)
        {
            PDFBitmapGDI bitmap = new PDFBitmapGDI((int)(pPage.Width * pScale), (int)(pPage.Height * pScale), PDFPixelFormat.Format32bppArgb);
            using (var g = APDFGraphics.FromImage(bitmap, APDFGraphicsType.BESTPDF, 1f))
            {
                using (IBBFont f = g.PDFGraphicsFactory.CreateFont(_font.Name, _font.Size))
                {
                    if (pCancelToken.IsCancellationRequested)
                    {
                        return null;
                    }
                    g.Clear(BBColor.White);
                    g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;

                    PDFBitmapGDI packageIcon = new PDFBitmapGDI(Resources.package);
                    // The icon sits at 10,10 with size 32x32, and the caption starts at x = 48,
                    // just to the right of it.
                    g.DrawRenderSurface(packageIcon, 10, 10, 32, 32);
                    g.DrawString(CoreLoc.Translated.StrFeaturePDFPackage, f, g.CreateBrush(PDFColors.Black), 48, 14);

                    int filesCount = 0;
                    var fileAttachments = pDocument.DocCatalog.FileAttachments;
                    if (fileAttachments != null)
                    {
                        var brush = g.CreateBrush(PDFColors.DarkGray);
                        using (IBBFont smallFont = g.PDFGraphicsFactory.CreateFont(f.Name, 6))
                        {
                            foreach (FileAttachment file in fileAttachments)
                            {
                                g.DrawString(Path.GetFileName(file.FileName), smallFont, brush, 52, 42 + (filesCount++ * 18));
                                // The counter has already been incremented at this point, so the
                                // loop stops after 13 names, drawn at y = 42 through 258.
                                if (filesCount > 12)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Only the wrapped GDI bitmap is returned; the caller takes ownership of it and
            // disposes it after encoding.
            return (Bitmap)bitmap.Bitmap;
        }

        /// <summary>
        /// Renders a view image for dynamic forms
        /// </summary>
        /// <param name="pPage">First page of the PDF file</param>
        /// <param name="pScale">Scale to use</param>
        /// <param name="pCancelToken">Cancellation Token</param>
        /// <returns>Bitmap containg the image for the page</returns>
        private Bitmap RenderPdfNeedsRendering(Page pPage, float pScale, CancellationToken pCancelToken)
        {
            PDFBitmapGDI bitmap = new PDFBitmapGDI((int)(pPage.Width * pScale), (int)(pPage.Height * pScale), PDFPixelFormat.Format32bppArgb);
            using (var apdfgraphics = APDFGraphics.FromImage(bitmap, APDFGraphicsType.BESTPDF, 1f))
            {
                using (IBBFont font = apdfgraphics.PDFGraphicsFactory.CreateFont(_font.Name, _font.Size))
                {
                    if (pCancelToken.IsCancellationRequested)
                    {
                        return null;
                    }
                    apdfgraphics.Clear(BBColor.White);
                    apdfgraphics.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                    var solidBrush = apdfgraphics.CreateBrush(PDFColors.Gray);
                    apdfgraphics.DrawString("Dynamic", font, solidBrush, 40, 35);
                    apdfgraphics.DrawString("Forms", font, solidBrush, 40, 70);
                    apdfgraphics.DrawString("Document", font, solidBrush, 40, 105);
                    apdfgraphics.DrawString("Open to view", font, solidBrush, 40, 140);
                }
            }
            return (Bitmap)bitmap.Bitmap;
        }

        /// <summary>
        /// Renders the basic image for a PDF document
        /// </summary>
        /// <param name="pPage">First page of the PDF file</param>
        /// <param name="pScale">Scale to use</param>
        /// <param name="pCancelToken">Cancellation Token</param>
        /// <returns>Bitmap containg the image for the page</returns>
        private async Task<Bitmap> RenderBasic(Page pPage, float pScale, CancellationToken pCancelToken)
        {
            if (pCancelToken.IsCancellationRequested)
            {
                return null;
            }

            var factory = _getFactory();
            if (pCancelToken.IsCancellationRequested)
            {
                return null;
            }

            Bitmap bitmap = new Bitmap(
                (int)(pPage.Width * pScale),
                (int)(pPage.Height * pScale),
                PixelFormat.Format32bppArgb);

            // The render request receives the caller's token, so cancellation can stop the page
            // render itself, not only the checks made before it.
            bitmap.AsPDFGraphics(factory, (g) =>
            {
                RenderServiceRequest graphicsRenderItem = new RenderServiceRequest(pPage)
                {
                    Graphics = g,
                    Scale = pScale,
                    BaseScale = 1,
                    ClipRect = BBRectangle.Empty,
                    DrawParams = new DrawParams()
                };
                graphicsRenderItem.MergeCancellationToken(pCancelToken);
                Revu.Application.RenderService.ProcessRenderRequest(graphicsRenderItem);
            }, APDFGraphicsType.BESTPDF);
            return bitmap;
        }

        /// <summary>
        /// Renders image representing a protected document
        /// </summary>
        /// <param name="pCancelToken">Cancellation Token</param>
        /// <returns>Bitmap containg the image for the page</returns>
        private Bitmap RenderBitmapFailedPassword(CancellationToken pCancelToken)
        {
            // The password placeholder has a fixed 210 by 280 size and does not depend on any page
            // dimensions.
            Bitmap bitmap = new Bitmap(210, PREVIEW_IMAGE_HEIGHT);
            // If cancelled here, null is returned and the new bitmap is never disposed or handed
            // to anyone.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                if (pCancelToken.IsCancellationRequested)
                {
                    return null;
                }
                g.Clear(Color.White);
                g.DrawString("Password", _font, Brushes.DarkRed, 40, 35);
                g.DrawString("Protected", _font, Brushes.DarkRed, 38, 70);
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the filename to use for the cached image if it is found
        /// </summary>
        /// <param name="pLocalFileName">File for which the cached image is being requested</param>
        /// <returns>The existing cached file on success; otherwise null</returns>
        private string GetCacheFileName(string pLocalFileName)
        {
            try
            {
                string fileNamePattern = BuildCacheFileName(false, -1, pLocalFileName);
                if (Directory.Exists(_cacheDirectory))
                {
                    var files = BBDirectory.GetFilesSafe(_cacheDirectory, fileNamePattern);
                    // Exactly one match is a hit; zero or several matches are treated as a miss,
                    // and every match is deleted so that the fresh render leaves a single entry.
                    if (files.Length == 1)
                    {
                        return files[0];
                    }
                    else
                    {
                        // if there are two files with different pages we want to delete the old one
                        foreach (string file in files)
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return null;
        }

        /// <summary>
        /// Gets the filename to use for the image cache that is being generate when missed
        /// </summary>
        /// <param name="pIncludePath">Whether the path should be included or not</param>
        /// <param name="pPageCount">Numbe of pages for the document for which the image is being generated 
        /// (can be less than 0, which means it will be a search.  see: GetCacheFileName</param>
        /// <param name="pLocalFileName">File for which the cached image is being requested</param>
        /// <returns>Cache file name or search pattern</returns>
        private string BuildCacheFileName(bool pIncludePath, int pPageCount, string pLocalFileName)
        {
            string directoryPath = Path.GetDirectoryName(pLocalFileName);
            string fileNameWO = Path.GetFileNameWithoutExtension(pLocalFileName);

            StringBuilder sb = new StringBuilder();
            if (pIncludePath)
            {
                sb.Append(_cacheDirectory);
                sb.Append("\\");
            }
            // The cache name is the directory hash, the directory path length and the file-name
            // hash in hex, then the page count and extension, e.g. "1A2B-1F-3C4D.5.bic"; the
            // extension of the source file is not part of the key.
            sb.Append(StringUtil.GetHashCode(directoryPath).ToString("X"));
            sb.Append('-');
            sb.Append(directoryPath.Length.ToString("X"));
            sb.Append('-');
            sb.Append(StringUtil.GetHashCode(fileNameWO).ToString("X"));
            sb.Append('.');
            // A page count of zero or less yields a wildcard pattern such as "1A2B-1F-3C4D.*.bic",
            // which matches the cached image for any page count of the same document.
            if (pPageCount <= 0)
            {
                sb.Append('*');
            }
            else
            {
                sb.Append(pPageCount);
            }
            sb.Append(CACHE_IMAGE_EXT);
            return sb.ToString();
        }

        /// <summary>
        /// Method will clean up the cache as required
        /// </summary>
        private void ProcessCleanupCache()
        {
            try
            {
                if (Directory.Exists(_cacheDirectory))
                {
                    var files = BBDirectory.GetFilesSafe(_cacheDirectory, "*" + CACHE_IMAGE_EXT);
                    if (files.Length <= MAX_FILE_CACHE)
                    {
                        return;
                    }

                    // Oldest first by last write time, so the most recently rendered or refreshed
                    // previews survive the purge.
                    var orderedFiles = files.Select(fileName => new FileInfo(fileName)).ToList()
                        .OrderBy(fi => fi.LastWriteTime).Select(fi => fi.FullName);

                    // Once the count exceeds 800, up to 400 of the oldest files are removed; with
                    // 850 files, about 450 remain.
                    int count = 400;
                    foreach (string file in orderedFiles)
                    {
                        try
                        {
                            if (File.Exists(file))
                            {
                                File.Delete(file);
                            }
                        }
                        catch { }
                        if (--count <= 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
    }
}
