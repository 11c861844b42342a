/*
 * Support code for the conversion pipeline. It sets up the PDF-library licences once, checks
 * plugin entitlements and drives progress callbacks. It maps target file extensions to
 * ConverterFileType through a lazily built table derived from the format descriptions. ExportPdf
 * sends a loaded PDF to PDF, PostScript, multipage TIFF or per-page raster output. The raster path
 * renders each page to TIFF, reloads it as a bitmap and re-saves it in the requested format. Other
 * helpers merge or append PDFs, probe files for locks or password access, pick a save folder from
 * the registry and launch a viewer; the licence flag and extension table are static state shared
 * by all callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Aspose.Cells;
using Aspose.Pdf;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Facades;
using Aspose.Pdf.Printing;
using Aspose.Slides;

using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Entitlement;
using Mirilix.Windows.Utilities.UI;
using SelviDex;

using Microsoft.Win32;

using Mirilix.Plugin.Localization;

using static DradeZa.Documents;

using Rectangle = System.Drawing.Rectangle;
using Document = Aspose.Pdf.Document;
using ColorDepth = Aspose.Pdf.Devices.ColorDepth;
using Image = System.Drawing.Image;
using PDF = DradeZa;
using IBBRegistryKey = SelviDex.IBBRegistryKey;

namespace Mirilix.Distillery
{
    public class Util
    {
        /// <summary>
        /// Base path under the current-user hive; GetSaveAsFolder appends the application name to
        /// it to keep a per-application SaveAsFolder value.
        /// </summary>
        public const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45\";
        /// <summary>
        /// Group 1 captures the run of decimal digits that GetPdfPageFromPseudoLink parses as a
        /// page index.
        /// </summary>
        public const string PSEUDO_LINK_PATTERN = @"https://www.(\d+).link/";
        /// <summary>
        /// Set only after all four licences have loaded, so a failed attempt is tried again on the
        /// next SetLicense call.
        /// </summary>
        private static bool _hasLicenseBeenSet = false;

        /// <summary>
        /// Order of the exposed format list; it holds the same seven formats as the keys of
        /// _fileTypeDescriptions.
        /// </summary>
        private static List<ConverterFileType> _fileTypeList = new List<ConverterFileType>
        {
            ConverterFileType.PDF,
            ConverterFileType.TIFF,
            ConverterFileType.JPEG,
            ConverterFileType.PNG,
            ConverterFileType.BMP,
            ConverterFileType.GIF,
            ConverterFileType.Postscript
        };
        
        /// <summary>
        /// Raster formats reported by IsImageFormat; they match the cases ExportPdf sends to
        /// ExportAsImageFiles, while TIFF goes to a single multipage file instead.
        /// </summary>
        private static HashSet<ConverterFileType> _supportedImageFormats = new HashSet<ConverterFileType>
        {
            ConverterFileType.JPEG,
            ConverterFileType.PNG,
            ConverterFileType.BMP,
            ConverterFileType.GIF,
        };

        /// <summary>
        /// Each value pairs a localized description with semicolon-separated wildcard patterns. The
        /// keys double as ExportPdf's set of accepted formats, and the patterns feed the extension
        /// lookup.
        /// </summary>
        private static Dictionary<ConverterFileType, Tuple<string, string>> _fileTypeDescriptions =
            new Dictionary<ConverterFileType, Tuple<string, string>>
        {
            { ConverterFileType.PDF , new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPDF, "*.pdf") },
            { ConverterFileType.TIFF, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionTIFF, "*.tif;*.tiff") },
            { ConverterFileType.JPEG , new Tuple<string, string>(CoreLoc.Translated.FileDescriptionJPG, "*.jpg;*.jpeg;*.jpe") },
            { ConverterFileType.PNG , new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPNG, "*.png") },
            { ConverterFileType.BMP , new Tuple<string, string>(CoreLoc.Translated.FileDescriptionBMP, "*.bmp") },
            { ConverterFileType.GIF , new Tuple<string, string>(CoreLoc.Translated.FileDescriptionGIF, "*.gif") },
            { ConverterFileType.Postscript  , new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPS, "*.ps") }
        };

        /// <summary>
        /// Returns the shared dictionary itself, not a copy. Edits change what ExportPdf accepts,
        /// and if made before the first lookup, also what GetFileType recognizes.
        /// </summary>
        public static Dictionary<ConverterFileType, Tuple<string, string>> FileFormatDictionary =>
            Util._fileTypeDescriptions;

        public static List<ConverterFileType> FileFormatList => Util._fileTypeList;

        /// <summary>
        /// Writes component version strings to the log under one category; only SetLicense calls
        /// it, right after the first successful load.
        /// </summary>
        private static void LogAsposeVersions(ILogger log)
        {
            log.Log("Library initialization", Aspose.Words.BuildVersionInfo.Product + " : " +
                Aspose.Words.BuildVersionInfo.Version);
            log.Log("Library initialization", "Aspose.PDF : " + Aspose.Words.BuildVersionInfo.Version);
            log.Log("Library initialization", "Aspose.Slides for .NET : " + Aspose.Words.BuildVersionInfo.Version);
            log.Log("Library initialization", "Aspose.Cells : " + CellsHelper.GetVersion());
        }
        
        /// <summary>
        /// Loads the same licence resource into the Words, Cells, Pdf and Slides components once
        /// per process. Any failure inside the try, including in version logging, becomes
        /// AsposeLicensingError and the original exception is discarded. The log is optional;
        /// without it versions are simply not written.
        /// </summary>
        public static void SetLicense(ILogger log = null)
        {
            try
            {
                if (!_hasLicenseBeenSet)
                {
                    new Aspose.Words.License().SetLicense("Aspose.Total.lic");
                    new Aspose.Cells.License().SetLicense("Aspose.Total.lic");
                    new Aspose.Pdf.License().SetLicense("Aspose.Total.lic");
                    new Aspose.Slides.License().SetLicense("Aspose.Total.lic");
                    _hasLicenseBeenSet = true;
                    if (log != null)
                        LogAsposeVersions(log);
                }
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception ex)
#pragma warning restore CS0168 // Variable is declared but never used
            {
                throw new DistilleryException(DistilleryResult.AsposeLicensingError);
            }
        }

        /// <summary>
        /// Shows the progress form, which runs the callback, then converts its integer result. A
        /// result of 2 becomes Canceled and every other value is cast straight to DistilleryResult,
        /// so the form's codes have to line up with the enum.
        /// </summary>
        public static Distillery.DistilleryResult ProgressShow(
            IWin32Window owner, WaitCallback callback, string title)
        {
            FormProgress formProgress = 
                FormProgress.ProgressShow(
                    owner, callback, title);
            return formProgress.Result == 2 ? 
                Distillery.DistilleryResult.Canceled : (Distillery.DistilleryResult) formProgress.Result;
        }

        public static Document ConcatenatePdfs(List<Document> pdfDocs)
        {
            // Null or empty input returns null rather than an empty document; otherwise the pages
            // of every input are copied, in list order, into a new Document.
            if (pdfDocs == null || pdfDocs.Count() == 0) return null;

            var concatenatedPdfDocument = new Document();
            new PdfFileEditor().Concatenate(pdfDocs.ToArray(), concatenatedPdfDocument);
            return concatenatedPdfDocument;
        }

        /// <summary>
        /// Canceled passes through without logging. Any other code, Success included, is logged
        /// with its localized message and returned unchanged, so a caller can write return
        /// LogDistilleryError(log, r).
        /// </summary>
        public static Distillery.DistilleryResult LogDistilleryError(ILogger log, Distillery.DistilleryResult result)
        {
            if (result == Distillery.DistilleryResult.Canceled)
                return Distillery.DistilleryResult.Canceled;

            log.Log(null, "PROCESSOR ERROR: " + DistilleryException.GetMessage(result));
            return result;
        }

        /// <summary>
        /// Succeeds when at least one of eight plugin features is enabled; any exception from
        /// getting or querying the entitlement service yields false instead of propagating.
        /// </summary>
        public static bool IsRegistrationValid(ILogger log)
        {
            try
            {
                IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
                return entitlementService.IsFeatureEnabled("Plugins.AutoCadAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.ExcelAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.NavisworksAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.OutlookAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.PowerPointAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.RevitAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.SolidWorksAddIn")
                || entitlementService.IsFeatureEnabled("Plugins.WordAddIn");
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception e)
#pragma warning restore CS0168 // Variable is declared but never used
            {
                return false;
            }
        }

        /// <summary>
        /// Throwing form of IsRegistrationValid, for paths where a missing entitlement must stop
        /// the operation with MirilixPermissionsError.
        /// </summary>
        public static void ValidateRegistration(ILogger log)
        {
            if (!IsRegistrationValid(log))
                throw new DistilleryException(DistilleryResult.MirilixPermissionsError);
        }

        /// <summary>
        /// A null callback makes this a no-op. When the user has asked to abort, it throws a
        /// Canceled DistilleryException before incrementing, which is how loops that report
        /// progress stop on cancellation.
        /// </summary>
        public static void ProgressBarInc(IProgressCallback callback, int pIncVal)
        {
            if (callback != null)
            {
                if (callback.IsAborting)
                    throw new DistilleryException(DistilleryResult.Canceled);
                callback.Increment((double) pIncVal);
            }
        }

        /// <summary>
        /// Same abort check as ProgressBarInc, made before the status text changes.
        /// </summary>
        public static void ProgressBarSetText(IProgressCallback callback, string pText)
        {
            if (callback != null)
            {
                if (callback.IsAborting)
                    throw new DistilleryException(DistilleryResult.Canceled);
                callback.SetText(pText);
            }
        }

        /// <summary>
        /// Overwrite returns false at once so the caller writes the target normally. Append inserts
        /// the source's pages after the target's last page, any other mode inserts them at index 0,
        /// and both files are opened with the same password.
        /// </summary>
        public static bool AppendPrepend(
            ConverterAppendMode mode, string targetPath, string sourcePath, string pwd)
        {
            if (mode == ConverterAppendMode.Overwrite) return false;

            // Stays false if either open fails, the insert fails or the save fails; it becomes
            // true only after a successful incremental save of the target.
            bool result = false;

            DocumentOpenResultEnu openResult;
            var docsClass = new Documents(null);
            DradeZa.Document targetDoc = docsClass.Open(targetPath, true, out openResult, pwd, default, false, false);
            if (targetDoc != null && openResult == DocumentOpenResultEnu.Success)
            {
                try
                {
                    // The nested finally blocks close the source before the target, and each
                    // document is closed even when insert or save throws.
                    PDF.Document sourceDoc = docsClass.Open(sourcePath, true, out openResult, pwd, default, false, false);
                    if (sourceDoc != null && openResult == DocumentOpenResultEnu.Success)
                    {
                        try
                        {
                            // Example: a 5-page target in Append mode gives pageNumber 5, so the
                            // source pages follow page five; Prepend gives 0 and puts them first.
                            int pageNumber = mode == ConverterAppendMode.Append ? targetDoc.DocCatalog.Pages.Count : 0;
                            if (targetDoc.Pages.Insert(pageNumber, sourceDoc, true, true, true,true, true, -1, false))
                                result = targetDoc.Save(PDF.Document.SaveTypeEnum.IncrimentalUpdate, -1);
                        }
                        finally { docsClass.Close(sourceDoc, false, false, false); }
                    }
                }
                finally { docsClass.Close(targetDoc, false, false, false); }
            }
            return result;
        }

        /// <summary>
        /// Any exception, such as access denied or an invalid path, yields false; File.Delete does
        /// not throw for a missing file, so that case returns true.
        /// </summary>
        public static bool Delete(string filename)
        {
            try {File.Delete(filename); }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception exception) { return false; }
#pragma warning restore CS0168 // Variable is declared but never used

            return true;
        }

        /// <summary>
        /// A missing file returns true. Otherwise access means the library opened the file with the
        /// given password, and the document is closed straight away.
        /// </summary>
        public static bool IsAccessPermittedToPdf(string pwd, string pathPdfFile, bool overwrite)
        {
            if (!File.Exists(pathPdfFile))
                return true;

            bool result = false;

            DocumentOpenResultEnu openResult;
            var docsClass = new Documents(null);
            DradeZa.Document doc = docsClass.Open(pathPdfFile, true, out openResult, pwd, default, false, false);
            if (doc != null && openResult == DocumentOpenResultEnu.Success)
            {
                // If it can be opened, then permissions to the PDF are granted.
                result = true;
                docsClass.Close(doc, false, false, false);
            }
            return result;
        }

        /// <summary>
        /// Opens the file with FileShare.None and disposes it at once. Any failure, including
        /// access denied, counts as locked, while a missing file reports unlocked.
        /// </summary>
        public static bool IsFileLocked(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    using var _ = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
                }
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception ex)
#pragma warning restore CS0168 // Variable is declared but never used
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only ASCII letters and digits, so ".PDF" becomes "PDF" and "*.tif" becomes "tif";
        /// the regex is rebuilt on each call.
        /// </summary>
        private static string StripNonAlphanumeric(string str)
        {
            var rg = new Regex(@"[^a-zA-Z0-9]");
            return rg.Replace(str, "");
        }

        /// <summary>
        /// Splits each pattern list and strips the wildcard and dot, so "*.tif;*.tiff" yields keys
        /// "tif" and "tiff", both mapping to TIFF. Keys compare without case, and a later entry for
        /// the same extension would overwrite an earlier one.
        /// </summary>
        private static Dictionary<string, ConverterFileType> GetExtensionToTypeDict()
        {
            var dict = new Dictionary<string, ConverterFileType>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in _fileTypeDescriptions)
            {
                var fileExtensions = kv.Value.Item2.Split(';')
                    .Select(str => StripNonAlphanumeric(str));
                foreach (var fileExtension in fileExtensions)
                    dict[fileExtension] = kv.Key;
            }
            return dict;
        }

        static Dictionary<string, ConverterFileType> _extensionToFileType = null;

        // Exposed static method
        public static ConverterFileType GetFileType(string targetFilename)
        {
            // Built on the first call and reused afterwards, so later edits to the description
            // table are not picked up.
            if (_extensionToFileType == null)
                _extensionToFileType = GetExtensionToTypeDict();

            // Example: "Report.Final.JPE" gives ".JPE", stripped to "JPE", which matches "jpe"
            // without regard to case and returns JPEG. An extension matching no pattern, or no
            // extension at all, throws BadTargetFilename.
            var fileExtension = StripNonAlphanumeric(Path.GetExtension(targetFilename));

            if (_extensionToFileType.ContainsKey(fileExtension))
                return _extensionToFileType[fileExtension];
            else
                throw new DistilleryException(DistilleryResult.BadTargetFilename);
        }

        /// <summary>
        /// True only for JPEG, PNG, BMP and GIF.
        /// </summary>
        public static bool IsImageFormat(ConverterFileType type)
        {
            return _supportedImageFormats.Contains(type);
        }
        
        // Converter static method

        public static DistilleryResult ExportPdf(
            Document pdf, ConverterFileType format, string filename,
            int resolution = 300, ConverterColorDepth colorDepth = ConverterColorDepth.Default)
        {
            // Formats absent from the description table are rejected before any output is written.
            if (!FileFormatDictionary.ContainsKey(format))
                throw new DistilleryException(DistilleryResult.UnsupportedFunctionality);

            switch (format)
            {
                // PDF saves directly and falls through to Success; the other cases return their
                // exporter's result.
                case ConverterFileType.PDF: pdf.Save(filename); break;
                case ConverterFileType.Postscript: return ExportAsPostscript(pdf, filename);
                case ConverterFileType.TIFF: return ExportAsMultipageTiff(pdf, filename, resolution, colorDepth);

                case ConverterFileType.JPEG:
                case ConverterFileType.PNG:
                case ConverterFileType.BMP:
                case ConverterFileType.GIF:
                    return ExportAsImageFiles(pdf, format, filename, resolution, colorDepth);

                default: break;
            }
            return DistilleryResult.Success;
        }
        
        /// <summary>
        /// Prints the bound document to a file with PrintToFile set, using the printer named by
        /// PushbuttonPub.GetPrinterName, so the file holds whatever that printer's driver emits.
        /// The print dialog is suppressed, and the viewer is closed even if printing throws.
        /// </summary>
        private static DistilleryResult ExportAsPostscript(Document pdf, string filename)
        {
            var viewer = new PdfViewer();
            try
            {
                viewer.BindPdf(pdf);
                var printerSettings = new PrinterSettings();
                printerSettings.Copies = 1;
                printerSettings.PrinterName = SelviDex.PushbuttonPub.GetPrinterName();
                printerSettings.PrintFileName = filename;
                printerSettings.PrintToFile = true;

                viewer.PrintPageDialog = false;
                viewer.PrintDocumentWithSettings(printerSettings);
            }
            finally
            {
                viewer.Close();
            }
            return DistilleryResult.Success;
        }

        /// <summary>
        /// Returns null when the input does not match. On a match the digits are parsed and used
        /// directly as the index into the document's page collection; a digit run too large for int
        /// makes int.Parse throw OverflowException.
        /// </summary>
        public static PDF.Page GetPdfPageFromPseudoLink(string input, PDF.Document doc)
        {
            var match = Regex.Match(input, Util.PSEUDO_LINK_PATTERN);
            if (match.Success)
            {
                int page = int.Parse(match.Groups[1].Value);
                return doc.DocCatalog.Pages[page];
            }
            return null;
        }

        /// <summary>
        /// For monochrome, every page is first converted to device gray in place and the document
        /// is saved back to its source, so the caller's PDF is changed before rendering.
        /// </summary>
        private static DistilleryResult ExportAsMultipageTiff(
            Document pdf, string filename, int rez, ConverterColorDepth colorDepth = ConverterColorDepth.Default)
        {
            var resolution = new Resolution(rez);

            if (colorDepth == ConverterColorDepth.cMonochrome)
            {
                var converter = new RgbToDeviceGrayConversionStrategy();
                for (int i = 1; i <= pdf.Pages.Count; ++i)
                {
                    var page = pdf.Pages[i];
                    converter.Convert(page);
                }
                pdf.Save();
            }

            var depth = ColorDepth.Default;
            var compression = CompressionType.None;

            // Depth selection: Color32 gets 1bpp and is the only setting with CCITT4 compression.
            // 24-bit gets 4bpp, grayscale and monochrome get 8bpp, and any other setting keeps the
            // library default with no compression.
            if (colorDepth == ConverterColorDepth.Color32)
                depth = ColorDepth.Format1bpp;
            else if (colorDepth == ConverterColorDepth.c24BitColor)
                depth = ColorDepth.Format4bpp;
            else if (colorDepth == ConverterColorDepth.cGrayScale || colorDepth == ConverterColorDepth.cMonochrome)
                depth = ColorDepth.Format8bpp;

            if (colorDepth == ConverterColorDepth.Color32)
                compression = CompressionType.CCITT4;

            var tiffSettings = new TiffSettings
                { Compression = compression, Depth = depth };
            ((DocumentDevice) new TiffDevice(resolution, tiffSettings)).Process(pdf, filename);
            return DistilleryResult.Success;
        }

        /// <summary>
        /// Example: template "out\scan.png" with n = 3 gives out\scan-1.png, out\scan-2.png and
        /// out\scan-3.png. An n of 1 or less returns just out\scan.png, so a single-page export
        /// keeps the chosen name.
        /// </summary>
        public static List<string> GetFilenamesForExportedImages(string filenameTemplate, int n)
        {
            string folder = Path.GetDirectoryName(filenameTemplate);
            string rawFilename = Path.GetFileNameWithoutExtension(filenameTemplate);
            string extension = Path.GetExtension(filenameTemplate);

            var output = new List<string>();
            if (n > 1)
                for (int i = 1; i <= n; ++i)
                    output.Add(Path.Combine(folder, rawFilename + "-" + i.ToString() + extension));
            else
                output.Add(Path.Combine(folder, rawFilename + extension));

            return output;
        }

        /// <summary>
        /// Produces one image per page. Each page is rendered to TIFF into its final path, read
        /// back into a Bitmap, and the file is deleted. The bitmap is then redrawn through an
        /// optional color matrix and saved in the target format at that same path.
        /// </summary>
        private static DistilleryResult ExportAsImageFiles(
            Document pdf, ConverterFileType format, string filename,
            int rez, ConverterColorDepth colorDepth = ConverterColorDepth.Default)
        {
            var resolution = new Resolution(rez);

            // Each output channel becomes R+G+B−1, since the fifth row is the offset. White gives
            // 2, clamped to 1, and a 0.5 grey gives 0.5; with the later 0.75 threshold, pixels are
            // pushed to full on or off per channel.
            var clrRGB = new float[][]
            {
                new float[] { 1, 1, 1, 0, 0 },
                new float[] { 1, 1, 1, 0, 0 },
                new float[] { 1, 1, 1, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { -1, -1, -1, 0, 1 }
            };

            // Replaces each channel with about the mean of R, G and B (0.333 each), so (0.9, 0.3,
            // 0.0) becomes about 0.4 in all three channels; alpha passes through.
            var clrGrey = new float[][]
            {
                new float[] { 0.333f, 0.333f, 0.333f, 0, 0 },
                new float[] { 0.333f, 0.333f, 0.333f, 0, 0 },
                new float[] { 0.333f, 0.333f, 0.333f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 }
            };

            var depth = ColorDepth.Default;
            // 24-bit and Color32 both render at 4bpp, grayscale and monochrome at 8bpp, anything
            // else at the default depth; this TIFF is only an intermediate step.
            if (colorDepth == ConverterColorDepth.c24BitColor || colorDepth == ConverterColorDepth.Color32)
                depth = ColorDepth.Format4bpp;
            else if (colorDepth == ConverterColorDepth.cGrayScale || colorDepth == ConverterColorDepth.cMonochrome)
                depth = ColorDepth.Format8bpp;
            var settings = new TiffSettings();
            settings.Depth = depth;
            var tiffDevice = new TiffDevice(resolution, settings);
            // Stays null only for formats outside the four raster cases, none of which ExportPdf
            // sends here.
            ImageFormat imgFormat = null;

            switch (format)
            {
                case ConverterFileType.PNG: imgFormat = ImageFormat.Png; break;
                case ConverterFileType.JPEG: imgFormat = ImageFormat.Jpeg; break;
                case ConverterFileType.BMP: imgFormat = ImageFormat.Bmp; break;
                case ConverterFileType.GIF: imgFormat = ImageFormat.Gif; break;
                default: break;
            }

            if (tiffDevice == null)
               throw new DistilleryException(DistilleryResult.UnsupportedFunctionality);

            int pageNumber = 1;
            foreach (var fullImagePath in GetFilenamesForExportedImages(filename, pdf.Pages.Count))
            {
                using (FileStream fileStream = new FileStream(fullImagePath, FileMode.Create))
                {
                    // Renders just the current page (start and end are both pageNumber) into the
                    // stream, then rewinds it so Image.FromStream reads from the beginning.
                    tiffDevice.Process(pdf, pageNumber, pageNumber, (Stream) fileStream);
                    fileStream.Position = 0;
                    Bitmap tiffImage;
                    using (var sourceImage = Image.FromStream(fileStream))
                        tiffImage = new Bitmap(sourceImage);
                    fileStream.Close();
                    if (File.Exists(fullImagePath))
                        File.Delete(fullImagePath);
                    
                    // Color32 uses the threshold matrix, monochrome the averaging matrix, and
                    // other depths are saved without recoloring.
                    float[][] convMatrix = null;
                    if (colorDepth == ConverterColorDepth.Color32)
                        convMatrix = clrRGB;
                    else if (colorDepth == ConverterColorDepth.cMonochrome)
                        convMatrix = clrGrey;
                    try
                    {
                        // The bitmap is disposed even if recoloring or saving throws.
                        ConvertTiffToOtherImageFormats(fullImagePath, tiffImage, imgFormat, convMatrix, colorDepth);
                    }
                    finally { tiffImage.Dispose(); }
                }
                // Page numbers start at 1 and advance in step with the generated filenames, so
                // file k holds page k.
                ++pageNumber;
            }
            return DistilleryResult.Success;
        }

        /// <summary>
        /// Falls back to the desktop folder when the Personal folder path does not exist.
        /// </summary>
        private static string GetDefaultDirectory()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (Directory.Exists(folder))
                return folder;
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        /// <summary>
        /// CreateSubKey opens or creates the per-application key; a null key falls back to the
        /// default directory. A stored folder that still exists is returned; otherwise the default
        /// is returned and written back so the next call finds it. The key is closed on both paths.
        /// </summary>
        private static string GetSaveAsFolder(string app)
        {
            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(Util.BREWERY_REG_KEY + app);
            if (key == null)
                return Util.GetDefaultDirectory();
            try
            {
                string valueAsString = (string) key.GetValue("SaveAsFolder", (object) "");
                if (Directory.Exists(valueAsString))
                    return valueAsString;
                string defaultDirectory = Util.GetDefaultDirectory();
                key.SetValue("SaveAsFolder", (object) defaultDirectory);
                return defaultDirectory;
            }
            finally { key.Close(); }
        }

        /// <summary>
        /// An empty array returns true, as does one holding only null or empty strings.
        /// </summary>
        private static bool IsAllArrayElementsAreEmptyOrNull(string[] inputArr)
        {
            foreach (string i in inputArr)
            {
                if (!string.IsNullOrEmpty(i))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A blank initialPath is replaced by the remembered save folder, and a null jo by fresh
        /// options, before the dialog opens. On OK, jo receives the dialog's options and the chosen
        /// name is returned. Otherwise jo is set to null and null is returned, so callers must
        /// check both.
        /// </summary>
        public static string DoShowSaveAs(
            IntPtr pHwnd, string app, string initialPath, Hashtable colorDepths, ref JobOpts jo)
        {
            if (string.IsNullOrEmpty(initialPath))
                initialPath = Util.GetSaveAsFolder(app);

            if (jo == null)
                jo = new JobOpts();

            var saveAsDialog = new SaveAsDialog(app, initialPath, jo, colorDepths);
            saveAsDialog.ShowPrintQuality = false;
            saveAsDialog.RequireFileExtension = true;
            string result;
            if (DialogResult.OK == saveAsDialog.ShowDialog(pHwnd))
            {
                jo = saveAsDialog.JobOptions;
                result = saveAsDialog.FileName;
            }
            else
            {
                jo = null;
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Draws the bitmap onto itself through the image attributes, baking the color matrix into
        /// its pixels, plus a 0.75 per-channel threshold for Color32. It then saves to
        /// fullImagePath in imgFormat; with no matrix it is a plain redraw.
        /// </summary>
        private static void ConvertTiffToOtherImageFormats(
            string fullImagePath, System.Drawing.Bitmap tiffImage, ImageFormat imgFormat,
            float[][] convMatrix, ConverterColorDepth colorDepth)
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image) tiffImage))
            {
                using (var imageAttributes = new ImageAttributes())
                {
                    if (convMatrix != null)
                    {
                        if (colorDepth == ConverterColorDepth.Color32)
                        {
                            imageAttributes.SetColorMatrix(new ColorMatrix(convMatrix));
                            imageAttributes.SetThreshold(0.75f);
                        }
                        else if (colorDepth == ConverterColorDepth.cMonochrome)
                            imageAttributes.SetColorMatrix(new ColorMatrix(convMatrix));
                    }

                    var dstRect = new Rectangle(System.Drawing.Point.Empty, tiffImage.Size);
                    graphics.DrawImage((System.Drawing.Image) tiffImage, dstRect,
                        0, 0, tiffImage.Width, tiffImage.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                    tiffImage.Save(fullImagePath, imgFormat);
                }    
            }
        }

        /// <summary>
        /// Reads the install folder from the machine-wide registry key for the current product
        /// year. If the launcher executable exists, it is run with the force flag ("True" or
        /// "False") and the quoted file name. Its standard output is read to the end before waiting
        /// for exit and is returned.
        /// </summary>
        public static string OpenInViewer(bool pForceOpenInRevu, string fileName)
        {
            string viewerPath = "";
            string revuPath = "";

            string viewerKey = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
            IBBRegistryKey launcherExe = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(viewerKey);
            if (launcherExe != null)
            {
                viewerPath = launcherExe.GetValue("InstallFolder") + @"Revu\CyvoRo.exe";
                revuPath = launcherExe.GetValue("InstallFolder") + @"Revu\Revu.exe";
                launcherExe.Close();
            }

            var applicationOutput = string.Empty;

            if (!string.IsNullOrEmpty(viewerPath) && File.Exists(viewerPath))
            {
                using (Process process = new Process
                {
                    StartInfo =
                    {
                        FileName = viewerPath,
                        Arguments = pForceOpenInRevu + " \"" + fileName + "\"",
                        UseShellExecute = false,
                        RedirectStandardOutput = true
                    }
                })
                {
                    process.Start();
                    applicationOutput = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }
            }
            else
            {
                // Without the launcher, a forced open starts Revu.exe directly without waiting;
                // otherwise a process is started with the file name itself. Both paths return an
                // empty string.
                if (pForceOpenInRevu && !string.IsNullOrEmpty(revuPath))
                {
                    Process.Start(revuPath, "\"" + fileName + "\"")?.Dispose();
                }
                else
                {
                    using (Process process = new Process {StartInfo = {FileName = fileName}})
                        process.Start();
                }
            }
            return applicationOutput;
        }
    }
}
