using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Threading.Tasks;
using Mirilix.Core.Application.Properties;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Pdf to image file converter
    /// </summary>
    public abstract class APDFToImage : IPDFToFile
    {
        protected ImageColorspace _exportColorspace;
        protected int _exportDPI;
        protected bool _createMultiPageTIFFs;
        protected String _exportPageNumberFormat;
        protected bool _openInViewer;
        protected int _monochromeTIFFCompression;
        protected String _exportTIFFDir;
        protected readonly IPDFGraphicsFactory _pdfGraphicsFactory;
        protected Action<String> _errorMessageAction;
        protected bool _drawText;
        protected bool _drawAnnotations;

        protected readonly int[] DPI_ARRAY = new int[] {300, 250, 200, 150, 96, 72};

        public static readonly int QUICK_TIFF_ID = UniqueID.Get();

        protected APDFToImage(PDFToImageDescriptor pDescriptor)
        {
            _exportColorspace = pDescriptor.ExportColorspace;
            _exportDPI = pDescriptor.ExportDPI;
            _createMultiPageTIFFs = pDescriptor.CreateMultiPageTIFFs;
            _exportPageNumberFormat = pDescriptor.ExportPageNumberFormat;
            _openInViewer = pDescriptor.OpenInViewer;
            _monochromeTIFFCompression = pDescriptor.MonochromeTIFFCompression;
            _exportTIFFDir = pDescriptor.ExportTIFFDirectory;
            _drawText = pDescriptor.DrawText;
            _drawAnnotations = pDescriptor.DrawAnnotations;
            this._pdfGraphicsFactory = pDescriptor.PDFGraphicsFactory;
            this._errorMessageAction = pDescriptor.PresentErrorMessageAction;
        }

        public Task<bool> Save(Document pDocument, String pDestPath, List<int> pSelectedPages, bool pRenderPages, ProgressDialogViewModel pProgressViewModel)
        {
            return Task.Run(() =>
            {
                if (!RemoveExistingFile(pDestPath))
                {
                    return false;
                }
                if (pSelectedPages == null)
                {
                    return false;
                }

                if (_exportDPI <= 0)
                {
                    _exportDPI = 120;
                }

                String extension = Path.GetExtension(pDestPath).ToLowerInvariant();
                ImageType outImageType = ResolveExtensionToImageType(extension);

                pDocument.Pages.PriorityLockEnter(1f, true);
                Dictionary<String, IBBImageInfo> outImages = new Dictionary<string, IBBImageInfo>();
                CreateEncoderParameters(outImageType);

                try
                {
                    for (int i = 0; i < pSelectedPages.Count; ++i)
                    {
                        int pageNumber = pSelectedPages[i];

                        Page p = pDocument.DocCatalog.Pages[pageNumber];

                        if (pProgressViewModel.UserCancelled)
                        {
                            CancelPDFToImage(new List<string>(outImages.Keys));
                            return false;
                        }

                        ReportProgress(pProgressViewModel, i + 1, pSelectedPages.Count);
                        String pageToImageError;
                        using (IPDFBitmap pdfBm = ConvertPageToImage(p, outImageType, pRenderPages, out pageToImageError))
                        {
                            if (pdfBm == null || !string.IsNullOrEmpty(pageToImageError))
                            {
                                if (_errorMessageAction != null)
                                {
                                    _errorMessageAction(pageToImageError);
                                }
                                return false;
                            }
                            using (MemoryStream imageStream = new MemoryStream())
                            {
                                pdfBm.Save(imageStream, ResolveImageTypeToPDFImageType(outImageType));
                                if (_createMultiPageTIFFs && outImageType == ImageType.Tiff)
                                {
                                    if (i == 0)
                                    {

                                        IBBImageInfo baseImageInfo;
                                        baseImageInfo = UtilitiesFactory.Worker.GetImageInfo(imageStream);

                                        baseImageInfo.SetDPI(_exportDPI, _exportDPI);
                                        SaveTIFFBaseImage(baseImageInfo, pDestPath);
                                        outImages.Add(pDestPath, baseImageInfo);
                                    }
                                    else
                                    {
                                        IBBImageInfo baseImg;
                                        if (outImages.TryGetValue(pDestPath, out baseImg))
                                        {
                                            AppendTIFFImage(baseImg, imageStream);
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    IBBImageInfo bmInfo;

                                    bmInfo = UtilitiesFactory.Worker.GetImageInfo(imageStream);

                                    bmInfo.SetDPI(_exportDPI, _exportDPI);
                                    String fileName = PDFUtil.GetFileNameFormat(pDestPath, _exportPageNumberFormat, pSelectedPages, pageNumber);

                                    outImages.Add(fileName, bmInfo);
                                }
                            }
                        }
                    }

                    foreach (var outImage in outImages)
                    {
                        SaveImageToFile(outImage.Value, outImage.Key, outImageType);
                    }
                }
                finally
                {
                    pProgressViewModel.Finished = true;
                }

                if (_openInViewer)
                {
                    OpenOutputImageFiles(new List<String>(outImages.Keys));
                }

                return true;
            });
        }

        #region protected methods
        protected abstract void CreateEncoderParameters(ImageType pImageType);
        protected abstract void SaveTIFFBaseImage(IBBImageInfo pBaseImageInfo, string pFilePath);
        protected abstract void AppendTIFFImage(IBBImageInfo pBaseImageInfo, MemoryStream pImageStream);
        protected abstract void CancelPDFToImage(List<String> pOutputFilePaths);
        protected abstract void SaveImageToFile(IBBImageInfo pImageInfo, String pFilePath, ImageType pImageType);
        protected abstract void OpenOutputImageFiles(List<String> pOutputFiles);
        #endregion

        #region private methods
        IPDFBitmap ConvertPageToImage(Page pPage, ImageType pImageType, bool pRenderPage, out string pageToImageError)
        {
            IPDFBitmap pdfBitmap = null;
            pageToImageError = null;
            try
            {
                string createBlankBitmapError;
                pdfBitmap = CreateBlankBitmap(pPage, out createBlankBitmapError);
                if (!string.IsNullOrEmpty(createBlankBitmapError))
                {
                    pageToImageError = createBlankBitmapError;
                    return null;
                }

#if MACOS
                using (APDFGraphics g = _pdfGraphicsFactory.CreatePDFGraphics(pdfBitmap, APDFGraphicsType.CoreGraphics))
#else
                using (APDFGraphics g = _pdfGraphicsFactory.CreatePDFGraphics(pdfBitmap, APDFGraphicsType.Managed))
#endif
                {
                    g.IsPresentation = true;
                    g.TranslateTransform(0, pdfBitmap.Height);
                    g.ScaleTransform(_exportDPI / 72f, -_exportDPI / 72f);
                    g.ClearRectangle(BBColor.White, new BBRectangleF(0, 0, pdfBitmap.Width, pdfBitmap.Height));//white background
                    Annotation.FORCE_NODIMMING = true;

                    if (pRenderPage)
                    {
                        var drawParams = DrawParams.Page(false, false, false);
                        drawParams.DrawText = _drawText;

                        bool drawn = pPage.Draw(g, BBRectangleF.Empty, QUICK_TIFF_ID, 0, 1, 1, true, _drawAnnotations, false, false, drawParams, false, true);


                        if (drawn)
                        {
                            if (g.IsBuffered)
                            {
                                IPDFBitmap bitmap = g.GetBackgroundBuffer();
                                bitmap.LockBitsByteArr();
                                pdfBitmap = bitmap;
                            }
                            else
                            {
                                PDFUtil.Report.Err("Drawing page to non-buffered graphics.");
                            }
                        }
                    }
                    else
                    {
                        switch (pImageType)
                        {
                            case (ImageType.Tiff):
                            case (ImageType.PNG):
                                g.Clear(BBColor.Transparent);
                                break;
                            default:
                                g.Clear(BBColor.White);
                                break;
                        }

                        pPage.Annotations.Draw(g, BBRectangleF.Empty, QUICK_TIFF_ID, 0, 1, 1);
                    }
                }

                switch (_exportColorspace)
                {
                    case (ImageColorspace.RBG):
                        pdfBitmap.ConvertPixelFormat(PDFPixelFormat.Interl24bGdi);
                        break;
                    case (ImageColorspace.GrayScale):
                    case (ImageColorspace.X8GrayScale):
                        pdfBitmap.ConvertToGrayscale();
                        break;
                    case (ImageColorspace.Monochrome):
                        pdfBitmap.ConvertToMonochrome();
                        break;
                }
            }
            catch (ArgumentException)
            {
                pageToImageError = Resources.ErrExportAsImageDPIError;
            }
            finally
            {
                Annotation.FORCE_NODIMMING = false;
                pPage.UnloadPage(false);
            }

            return pdfBitmap;
        }

        void ReportProgress(ProgressDialogViewModel pProgressVM, int pPageCounter, int pTotalFiles)
        {
            float progress = (float)pPageCounter / pTotalFiles;
            pProgressVM.Message = string.Format(Resources.StrXOfY, pPageCounter, pTotalFiles);
            pProgressVM.Increment = progress;
        }

        bool RemoveExistingFile(String pDestPath)
        {
            try
            {
                if (File.Exists(pDestPath))
                {
                    File.Delete(pDestPath);
                }
                return true;
            }
            catch (IOException)
            {
                if (_errorMessageAction != null)
                {
                    _errorMessageAction(Resources.ErrFileInUse);
                }
                return false;
            }
        }

        ImageType ResolveExtensionToImageType(String pExtension)
        {
            switch (pExtension)
            {
                case ".bmp":
                    return ImageType.BMP;
                case ".png":
                    return ImageType.PNG;
                case ".jpg":
                case ".jpeg":
                    return ImageType.JPEG;
                case ".tif":
                case ".tiff":
                    return ImageType.Tiff;
                case ".gif":
                    return ImageType.GIF;
                default:
                    PDFUtil.Report.Warn("Exporting to unsupported image type: " + pExtension + ".  Defaulting to PNG");
                    return ImageType.PNG;
            }
        }

        PDFImageFormat ResolveImageTypeToPDFImageType(ImageType pImageType)
        {
            switch (pImageType)
            {
                case (ImageType.BMP):
                    return PDFImageFormat.Bmp;
                case (ImageType.GIF):
                    return PDFImageFormat.Gif;
                case (ImageType.JPEG):
                case (ImageType.JPEG2000):
                    return PDFImageFormat.Jpeg;
                case (ImageType.Tiff):
                    return PDFImageFormat.Tiff;
                default:
                    return PDFImageFormat.Png;
            }
        }

        int GetColorDepth(ImageType pImageType, bool pRenderPages)
        {
            int defaultBitDepth = 32;
            int coloredDepth = 1;
            int outBitDepth = 0;
            switch (pImageType)
            {
                case (ImageType.BMP):
                case (ImageType.GIF):
                    defaultBitDepth = 24;
                    break;
                case (ImageType.JPEG):
                    defaultBitDepth = 24;
                    coloredDepth = 8;
                    break;
                default:
                    break;
            }

            switch (_exportColorspace)
            {
                default:
                    outBitDepth = pRenderPages ? 24 : defaultBitDepth;
                    if (pRenderPages) // must be export color
                    {
                        _exportColorspace = ImageColorspace.RBG;
                    }
                    break;
                case (ImageColorspace.RBG):
                    outBitDepth = pRenderPages ? 24 : defaultBitDepth;
                    break;
                case (ImageColorspace.GrayScale):
                case (ImageColorspace.X8GrayScale):
                    outBitDepth = 8;
                    break;
                case (ImageColorspace.Monochrome):
                    outBitDepth = coloredDepth;
                    break;
            }
            return outBitDepth;
        }

        private IPDFBitmap CreateBlankBitmap(Page pPage, out string pError)
        {
            pError = null;
            // loop attempts to create bitmap image with prioritized dpi settings. If a lower dpi is used, _exportDPI is adjusted.
            int dpiIndex = 0;
            IPDFBitmap pdfBitmap = null;
            while (dpiIndex < DPI_ARRAY.Length)
            {
                int oldDpi = _exportDPI;
                try
                {
                    // create the image with a calculated dpi
                    pdfBitmap = this._pdfGraphicsFactory.CreatePDFBitmap(null, null,
                        (int)(pPage.Width / 72 * _exportDPI),
                        (int)(pPage.Height / 72 * _exportDPI),
                        PDFPixelFormat.Interl32bGdi, false, false);
                    break;
                }
                catch (OutOfMemoryException)
                {
                    while (dpiIndex < DPI_ARRAY.Length && DPI_ARRAY[dpiIndex] >= oldDpi)
                    {
                        dpiIndex++;
                    }
                    if (dpiIndex == DPI_ARRAY.Length)
                    {
                        pError = "Page size too large to complete OCR operation on a 32 bit system";
                        return null; // none of the dpi are lower, so error out of ocr operation.
                    }
                    else
                    {
                        _exportDPI = DPI_ARRAY[dpiIndex];
                        PDFUtil.Report.MsgSilent("OCR dpi has been reduced from " + oldDpi + " to " + _exportDPI);

                        GC.Collect();
                    }
                }
            }

            return pdfBitmap;
        }


        #endregion
    }

    public class PDFToImageDescriptor
    {
        public PDFToImageDescriptor()
        {
        }

        public ImageColorspace ExportColorspace { get; set; }

        public int ExportDPI { get; set; }

        public bool CreateMultiPageTIFFs { get; set; }

        public String ExportPageNumberFormat { get; set; }

        public bool OpenInViewer { get; set; }

        public int MonochromeTIFFCompression { get; set; }

        public String ExportTIFFDirectory { get; set; }

        public bool DrawText { get; set; }

        public bool DrawAnnotations { get; set; }

        public IPDFGraphicsFactory PDFGraphicsFactory { get; set; }

        public Action<String> PresentErrorMessageAction { get; set; }

        /// <summary>
        /// Convenience factory method that will create and set the descriptor based on preferences.
        /// </summary>
        /// <returns></returns>
        public static PDFToImageDescriptor CreateFromPreferences()
        {
            return new PDFToImageDescriptor
            {
                ExportColorspace = Keg.ExportImageColorspace,
                ExportDPI = Keg.ExportImageDPI,
                CreateMultiPageTIFFs = Keg.ExportCreateMultiPageTIFFs,
                ExportPageNumberFormat = Keg.ExportImagePageNumbering,
                OpenInViewer = Keg.ExportImageOpenInViewer,
                MonochromeTIFFCompression = Keg.ExportImageMonochromeTiffCompression,
                ExportTIFFDirectory = Keg.TiffDir,
                DrawText = true,
                DrawAnnotations = true,
                PDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory()
            };
        }
    }
}
