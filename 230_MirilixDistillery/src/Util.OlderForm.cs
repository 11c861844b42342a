using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using DradeZa;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities.GUI;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;
using DradeZa.Util;
using SelviDex;

using Aspose.Pdf.Devices;
using Aspose.Words;

namespace Mirilix.Distillery
{
   using ColorDepth = Aspose.Pdf.Devices.ColorDepth;
   using Resolution = Aspose.Pdf.Devices.Resolution;
   using TiffSettings = Aspose.Pdf.Devices.TiffSettings;

   /// <summary>
   /// Static helpers shared by the converters: licensing, progress, entitlement checks, PDF
   /// merging, export and the save-as dialog.
   /// </summary>
   public class Util
   {
      /// <summary>
      /// Process-wide flag so the licence files are loaded only once; it is set only after all four
      /// SetLicense calls succeed.
      /// </summary>
      private static bool _hasLicenseBeenSet = false;

      #region File formats

      /// <summary>
      /// Supported file formats.
      /// </summary>
      private static List<ConverterFileType> _fileTypeList = new List<ConverterFileType>()
      {
         ConverterFileType.Unknown, // PDF
         ConverterFileType.TIFF,
         ConverterFileType.JPEG,
         ConverterFileType.PNG,
         ConverterFileType.BMP,
         ConverterFileType.GIF,
         ConverterFileType.Poscript
      };

      /// <summary>
      /// Supported file formats is a list of ConverterFileType
      /// </summary>
      public static List<ConverterFileType> FileFormatList { get { return _fileTypeList; } }

      /// <summary>
      /// Image formats
      /// </summary>
      private static HashSet<ConverterFileType> _supportedImageFormats = new HashSet<ConverterFileType>()
      {
         ConverterFileType.JPEG,
         ConverterFileType.PNG,
         ConverterFileType.BMP,
         ConverterFileType.GIF
      };

      /// <summary>
      /// Map from supported file formats to type descriptions
      /// (Item1 is user-facing description, item2 is semicolon separated list of extensions for this format)
      /// </summary>
      private static Dictionary<ConverterFileType, Tuple<string, string>> _fileTypeDescriptions = new Dictionary<ConverterFileType, Tuple<string, string>>()
      {
         { ConverterFileType.Unknown, 
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPDF, "*.pdf") },

         { ConverterFileType.TIFF, 
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionTIFF, "*.tif;*.tiff") },

         { ConverterFileType.JPEG, 
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionJPG, "*.jpg;*.jpeg;*.jpe") },

         { ConverterFileType.PNG, 
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPNG, "*.png") },

         { ConverterFileType.BMP, 
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionBMP, "*.bmp") },

         { ConverterFileType.GIF,
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionGIF, "*.gif") },

         { ConverterFileType.Poscript,
            new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPS, "*.ps") }
      };

      /// <summary>
      /// Exposes the mutable static dictionary itself, so changes made by a caller affect
      /// GetFileType and ExportPdf.
      /// </summary>
      public static Dictionary<ConverterFileType, Tuple<string, string>> FileFormatDictionary { get { return _fileTypeDescriptions; } }


      public static List<SupportedFileType> SupportedFileTypes
      {
         get
         {
            // Built on every access, so each call returns fresh objects; the extension is the
            // first one listed, for example "*.jpg;*.jpeg;*.jpe" gives ".jpg".
            return _fileTypeList
                   .Select(type => new SupportedFileType
                   {
                      ID = (int)type,
                      Description = _fileTypeDescriptions[type].Item1 + " (" + _fileTypeDescriptions[type].Item2 + ")",
                      Extinsion = ("." + (GetExtensionsFromString(_fileTypeDescriptions[type].Item2)).First()),
                      ColorDepths = new List<SupporedColorDepth>() { new SupporedColorDepth() }
                   })
                   .ToList();
         }
      }

      /// <summary>
      /// Helper function to get extension string to be used by SupportedFileType class
      /// </summary>
      private static List<string> GetExtensionsFromString(string str)
      {
         // Each pattern is reduced to letters and digits only, for example "*.tiff" becomes
         // "tiff".
         return str.Split(';').Select(e => StripNonAlphanumeric(e)).ToList();
      }

      #endregion

      #region Registry

      /// <summary>
      /// BBRegistry root key for Brewery
      /// </summary>
      public const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45\";

      #endregion

      #region Post-recipe Processing

      /// <summary>
      /// Logs library versions
      /// </summary>
      private static void LogAsposeVersions(ILogger log)
      {
         // The PDF and Slides lines log the product build version, not a version read from those
         // libraries; only Cells reports its own.
         log.Log("Library initialization", BuildVersionInfo.Product + " : " + BuildVersionInfo.Version);
         log.Log("Library initialization", "Aspose.PDF : " + BuildVersionInfo.Version);
         log.Log("Library initialization", "Aspose.Slides for .NET : " + BuildVersionInfo.Version);
         log.Log("Library initialization", "Aspose.Cells : " + Aspose.Cells.CellsHelper.GetVersion());
      }

      /// <summary>
      /// Sets the Aspose license.
      /// </summary>
      public static void SetLicense(ILogger log = null)
      {
         try
         {
            // There are various classes within Aspose dependent on the licensing environment, and they all need to be initialize.

            if (!_hasLicenseBeenSet)
            {
               // All four libraries need their own licence object; if any call throws, the flag
               // stays false and the next call retries all four.
               new Aspose.Words.License().SetLicense("Aspose.Total.lic");
               new Aspose.Cells.License().SetLicense("Aspose.Total.lic");
               new Aspose.Pdf.License().SetLicense("Aspose.Total.lic");
               new Aspose.Slides.License().SetLicense("Aspose.Total.lic");

               _hasLicenseBeenSet = true;
               if (log != null)
               {
                  LogAsposeVersions(log);
               }
            }
         }
         catch (Exception)
         {
            // Any licensing failure, whatever its cause, is turned into AsposeLicensingError so
            // callers see a single localized message.
            throw new DistilleryException(DistilleryResult.AsposeLicensingError);
         }
      }

      /// <summary>
      /// Displays the dialog to watch the process as it occurs.
      /// </summary>
      public static DistilleryResult ProgressShow(IWin32Window owner, WaitCallback callback, string title)
      {
         var progress = FormProgress.ProgressShow(owner, callback, title, CoreLoc.Translated.MsgComplete);
         // A form result of 2 means cancel; any other value is cast directly to DistilleryResult,
         // so the form's codes must match the enum values.
         if (progress.Result == 2)
         {
            return DistilleryResult.Canceled;
         }
         return (DistilleryResult)progress.Result;
      }

      /// <summary>
      /// Concatenate PDFs.
      /// </summary>
      public static Aspose.Pdf.Document ConcatenatePdfs(List<Aspose.Pdf.Document> pdfDocs)
      {
         // An empty or null list returns null rather than an empty document, so callers must check
         // for null.
         if ((pdfDocs == null) || (pdfDocs.Count() == 0))
         {
            return null;
         }

         var combinedDoc = new Aspose.Pdf.Document();
         (new Aspose.Pdf.Facades.PdfFileEditor()).Concatenate(pdfDocs.ToArray(), combinedDoc);
         return combinedDoc;
      }

      /// <summary>
      /// Write a distillery result to the log.
      /// </summary>
      public static DistilleryResult LogDistilleryError(ILogger log, DistilleryResult result)
      {
         // Special case: users intentionally pressed cancel...
         if (result == DistilleryResult.Canceled)
         {
            // Cancels are returned without logging, so a user cancel never shows up as a processor
            // error.
            return DistilleryResult.Canceled;
         }

         // Actual error...
         log.Log(null, "PROCESSOR ERROR: " + DistilleryException.GetMessage(result, false));

         return result;
      }

      /// <summary>
      /// Whether the plug-in can be accessed.
      /// </summary>
      public static bool IsRegistrationValid(ILogger log)
      {
         try
         {
            IEntitlementService entService = UtilitiesFactory.Worker.GetEntitlementService();
            // Access is granted if any one of the listed plug-in features is enabled; the checks
            // stop at the first feature that is enabled.
            return entService.IsFeatureEnabled("Plugins.AutoCadAddIn") ||
                   entService.IsFeatureEnabled("Plugins.ExcelAddIn") ||
                   entService.IsFeatureEnabled("Plugins.NavisworksAddIn") ||
                   entService.IsFeatureEnabled("Plugins.OutlookAddIn") ||
                   entService.IsFeatureEnabled("Plugins.PowerPointAddIn") ||
                   entService.IsFeatureEnabled("Plugins.RevitAddIn") ||
                   entService.IsFeatureEnabled("Plugins.SolidWorksAddIn") ||
                   entService.IsFeatureEnabled("Plugins.WordAddIn");               
         }
         catch (Exception)
         {
            // Any failure from the entitlement service counts as not registered, so the plug-in
            // stays locked rather than crashing.
            return false;
         }
      }

      /// <summary>
      /// Ensure that the plug-in can be accessed.
      /// </summary>
      public static void ValidateRegistration(ILogger log)
      {
         if (!IsRegistrationValid(log))
         {
            throw new DistilleryException(DistilleryResult.MirilixPermissionsError);
         }
      }

      /// <summary>
      /// Advances the progress bar marker.
      /// </summary>
      public static void ProgressBarInc(IProgressCallback callback, int pIncVal)
      {
         if (callback != null)
         {
            // Checking for abort before each progress update is how a cancel stops the work: the
            // exception unwinds the running job.
            if (callback.IsAborting)
            {
               throw new DistilleryException(DistilleryResult.Canceled);
            }
            callback.Increment(pIncVal);
         }
      }

      /// <summary>
      /// Sets the text to be progressively displayed in the progress bar dialog.
      /// </summary>
      public static void ProgressBarSetText(IProgressCallback callback, string pText)
      {
         if (callback != null)
         {
            if (callback.IsAborting)
            {
               throw new DistilleryException(DistilleryResult.Canceled);
            }
            callback.SetText(pText);
         }
      }

      /// <summary>
      /// Appends or prepends a document to the target
      /// </summary>
      public static bool AppendPrepend(ConverterAppendMode mode, string targetPath, string sourcePath, string pwd)
      {
         // Off does nothing and returns false, the same value as a failed merge, so a false result
         // does not by itself mean an error.
         if (mode == ConverterAppendMode.Off)
         {
            return false;
         }

         bool success = false;

         var docs = new Documents(null);
         Documents.DocumentOpenResultEnu result;
         var doc = docs.Open(targetPath, pwd, true, out result);
         if (doc != null && result == Documents.DocumentOpenResultEnu.OK)
         {
            try
            {
               // Open the second PDF file
               var addDoc = docs.Open(sourcePath, pwd, true, out result);
               if (addDoc != null && result == Documents.DocumentOpenResultEnu.OK)
               {
                  try
                  {
                     // Insert the second PDF file
                     int index = mode == ConverterAppendMode.Append ? doc.DocCatalog.Pages.Count : 0;
                     if (doc.Pages.Insert(index, addDoc, true, true, true, true, true, -1, false))
                     {
                        // Saved incrementally into the target file; success stays false if the
                        // insert or the save fails.
                        success = doc.Save(DradeZa.Document.SaveTypeEnum.Incremental, -1);
                     }
                  }
                  finally
                  {
                     // Now release resources
                     docs.Close(addDoc, false, false, false);
                  }
               }
            }
            finally
            {
               docs.Close(doc, false, false, false);
            }
            return success;
         }
         return success;
      }

      /// <summary>
      /// Determines whether the specified file can be deleted.
      /// </summary>
      public static bool Delete(string filename)
      {
         try
         {
            File.Delete(filename);
         }
         catch (Exception)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Determines whether the user has access to open an existing pdf without repair.
      /// </summary>
      public static bool IsAccessPermittedToPdf(string pwd, string pathPdfFile, bool overwrite)
      {
         if (!File.Exists(pathPdfFile))
         {
            // A file that does not exist yet counts as accessible, because nothing needs to be
            // opened to write it.
            return true;
         }

         bool hasAccess = false;

         var docs = new Documents(null);
         Documents.DocumentOpenResultEnu result;
         var doc = docs.Open(pathPdfFile, pwd, true, out result);
         if (doc != null && result == Documents.DocumentOpenResultEnu.OK)
         {
            hasAccess = true;
            docs.Close(doc, false, false, false);
         }

         return hasAccess;
      }

      /// <summary>
      /// Determines whether the specified file is locked.
      /// </summary>
      public static bool IsFileLocked(string filePath)
      {
         try
         {
            if (File.Exists(filePath))
            {
               // Opening with FileShare.None fails if any other handle is open, and that failure
               // is reported as locked; a missing file counts as unlocked.
               var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
               fs.Close();
            }
         }
         catch (Exception)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Strip all non-alphanumeric from a string.
      /// </summary>
      private static string StripNonAlphanumeric(string str)
      {
         var rgx = new Regex("[^a-zA-Z0-9]");
         return rgx.Replace(str, "");
      }

      /// <summary>
      /// Converts a map from file type to list of extensions into a map from extensions to file types
      /// </summary>
      private static Dictionary<string, ConverterFileType> GetExtensionToTypeDict()
      {
         Dictionary<string, ConverterFileType> extensionToType = new Dictionary<string, ConverterFileType>(StringComparer.OrdinalIgnoreCase);
         foreach (KeyValuePair<ConverterFileType, Tuple<string, string>> keyValuePair in Util._fileTypeDescriptions)
         {
            string[] extensions = keyValuePair.Value.Item2.Split(new char[] { ';' });
            foreach (string extension in extensions.Select(str => StripNonAlphanumeric(str)))
            {
               // When two formats share an extension, the one that comes later in the dictionary
               // wins.
               extensionToType[extension] = keyValuePair.Key;
            }
         }
         return extensionToType;
      }

      /// <summary>
      /// Extension to file type lookup
      /// </summary>  
      private static Dictionary<string, ConverterFileType> _extensionToFileType = null;

      /// <summary>
      /// Converts a filename string into the corresponding filetype, if possible.
      /// </summary>
      /// <param name="targetFilename">target file path</param>
      public static ConverterFileType GetFileType(string targetFilename)
      {
         //  This function is extremely imperfect, as it doesn't work with "fake" filetypes and means that only extensions
         //  as associated whereas ConverterFileType is the unique data type.

         if (_extensionToFileType == null)
         {
            // The lookup is built lazily on first use from _fileTypeDescriptions, so later edits
            // to that dictionary are not picked up.
            _extensionToFileType = GetExtensionToTypeDict();
         }

         // The extension loses its dot and other symbols before lookup, for example "out.TIF"
         // gives "TIF"; the lookup ignores case, so this matches "tif".
         var targetExtension = StripNonAlphanumeric(Path.GetExtension(targetFilename));
         if (_extensionToFileType.ContainsKey(targetExtension))
         {
            return _extensionToFileType[targetExtension];
         }

         // An unknown or missing extension is thrown as BadTargetFilename rather than returning
         // Unknown, because Unknown stands for PDF.
         throw new DistilleryException(DistilleryResult.BadTargetFilename);
      }

      /// <summary>
      /// Is this file type an image?
      /// </summary>
      public static bool IsImageFormat(ConverterFileType type)
      {
         return _supportedImageFormats.Contains(type);
      }

      /// <summary>
      /// Use the appropriate library to export a PDF to a file
      /// </summary>
      public static DistilleryResult ExportPdf(Aspose.Pdf.Document pdf, ConverterFileType format, string filename, int resolution = 300)
      {
         // Bail out early if we don't support this file type...
         if (!FileFormatDictionary.ContainsKey(format))
         {
            throw new DistilleryException(DistilleryResult.UnsupportedFunctionality);
         }


         // Do the export...
         switch (format)
         {
            // In this table Unknown stands for the PDF format.
            case ConverterFileType.Unknown: // PDF document
               pdf.Save(filename);
               return DistilleryResult.Success;
            case ConverterFileType.Poscript:
               return ExportAsPostscript(pdf, filename);

            case ConverterFileType.TIFF: // Multi-page image file
               return ExportAsMultipageTiff(pdf, filename, resolution);

            case ConverterFileType.JPEG: // One image for each page of the PDF
            case ConverterFileType.PNG:
            case ConverterFileType.GIF:
            case ConverterFileType.BMP:
               return ExportAsImageFiles(pdf, format, filename, resolution);

            default:
               return DistilleryResult.Success;
         }
      }

      private static DistilleryResult ExportAsPostscript(Aspose.Pdf.Document pdf, string filename)
      {
         var pdfViewer = new Aspose.Pdf.Facades.PdfViewer();
         try
         {
            pdfViewer.BindPdf(pdf);

            var printerSettings = new System.Drawing.Printing.PrinterSettings();
            printerSettings.Copies = 1;
            // PostScript is produced by printing to a file through the named printer with the print
            // dialog turned off.
            printerSettings.PrinterName = PushbuttonPub.GetPrinterName();
            printerSettings.PrintFileName = filename;
            printerSettings.PrintToFile = true;
            pdfViewer.PrintPageDialog = false;
            pdfViewer.PrintDocumentWithSettings(printerSettings);
         }
         finally
         {
            pdfViewer.Close();
         }

         return DistilleryResult.Success;
      }

      private static DistilleryResult ExportAsMultipageTiff(Aspose.Pdf.Document pdf, string filename, int rez)
      {
         // Configure the output settings
         var resolution = new Resolution(rez);
         var tiffSettings = new TiffSettings();
         // TIFF output is written uncompressed at the default colour depth, in one multi-page
         // file.
         tiffSettings.Compression = Aspose.Pdf.Devices.CompressionType.None;
         tiffSettings.Depth = ColorDepth.Default;

         // Do the rasterization...
         var tiffDevice = new Aspose.Pdf.Devices.TiffDevice(resolution, tiffSettings);
         tiffDevice.Process(pdf, filename);

         return DistilleryResult.Success;
      }

      /// <summary>
      /// Expand a filename template from old mPt converter implementation to a list of filenames.
      /// </summary>
      public static List<string> GetFilenamesForExportedImages(string filenameTemplate, int n)
      {
         var dirName = Path.GetDirectoryName(filenameTemplate);
         var filenameNoExt = Path.GetFileNameWithoutExtension(filenameTemplate);
         var ext = Path.GetExtension(filenameTemplate);

         var filenames = new List<string>();
         for (int i = 1; i <= n; i++)
         {
            // Pages are numbered from 1, for example "C:\out\a.png" with n=2 gives
            // "C:\out\a-1.png" and "C:\out\a-2.png".
            filenames.Add(Path.Combine(dirName, filenameNoExt + "-" + i.ToString() + ext));
         }

         return filenames;
      }

      /// <summary>
      /// Export the pdf as a list of images, using the given file format, at the given resolution.
      /// </summary>
      private static DistilleryResult ExportAsImageFiles(Aspose.Pdf.Document pdf, ConverterFileType format, string filename, int rez)
      {
         var resolution = new Resolution(rez);
         ImageDevice device = null;

         switch (format)
         {
            case ConverterFileType.PNG:
               device = new Aspose.Pdf.Devices.PngDevice(resolution);
               break;

            case ConverterFileType.JPEG:
               device = new Aspose.Pdf.Devices.JpegDevice(resolution);
               break;

            case ConverterFileType.BMP:
               device = new Aspose.Pdf.Devices.BmpDevice(resolution);
               break;

            case ConverterFileType.GIF:
               device = new Aspose.Pdf.Devices.GifDevice(resolution);
               break;

            case ConverterFileType.Unknown:
            default:
               break;
         }

         // Unknown device?
         if (device == null)
         {
            throw new DistilleryException(DistilleryResult.UnsupportedFunctionality);
         }

         int pg = 1;
         // pdf.Pages is 1-based, so pg starts at 1 and moves forward together with the generated
         // filenames; existing files are overwritten.
         foreach (string fn in Util.GetFilenamesForExportedImages(filename, pdf.Pages.Count))
         {
            using (var canvas = new System.IO.FileStream(fn, System.IO.FileMode.Create))
            {
               device.Process(pdf.Pages[pg], canvas);
               canvas.Close();
               pg++;
            }
         }

         return DistilleryResult.Success;
      }

      #endregion

      #region Save As

      /// <summary>
      /// Get the default folder for use with save-as functionality.
      /// </summary>
      private static string GetDefaultDirectory()
      {
         var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
         if (Directory.Exists(path))
         {
            return path;
         }
         // Falls back to the desktop when the Personal folder path is missing or empty.
         return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
      }

      /// <summary>
      /// Get the last file location used in save-as functionality.
      /// </summary>
      private static string GetSaveAsFolder(string app)
      {
         var registry = BBRegistryFactory.GetRegistry();

         // CreateSubKey opens the per-application key, creating it if needed.
         var sub4 = registry.CurrentUser.CreateSubKey(BREWERY_REG_KEY + app);
         if (sub4 == null)
         {
            return Util.GetDefaultDirectory();
         }

         try
         {
            // Find the folder to show in the dialog
            string path = (string)sub4.GetValue("SaveAsFolder", "");
            if (Directory.Exists(path))
            {
               return path;
            }

            // A stored folder that no longer exists is replaced by the default, and the default is
            // written back so the next call finds it.
            path = Util.GetDefaultDirectory();
            sub4.SetValue("SaveAsFolder", path);

            return path;
         }
         finally
         {
            sub4.Close();
         }
      }

      /// <summary>
      /// Check if all array elements are empty or null strings
      /// </summary>
      private static bool IsAllArrayElementsAreEmptyOrNull(string[] inputArr)
      {
         foreach (string item in inputArr)
         {
            if (!string.IsNullOrEmpty(item))
            {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Dispaly the save-as dialog, returning the specified filename.
      /// </summary>
      public static string DoShowSaveAs(IntPtr pHwnd, string app, string initialPath, Hashtable colorDepths, ref JobOpts jo)
      {
         if (string.IsNullOrEmpty(initialPath))
         {
            // A null or empty path means the dialog starts in the folder remembered for this app.
            initialPath = GetSaveAsFolder(app);
         }

         if (jo == null)
         {
            jo = new JobOpts();
         }

         var dialog = new SaveAsDialog(app, initialPath, jo, colorDepths);
         dialog.ShowPrintQuality = false;
         dialog.RequireFileExtension = true;

         string fileName;
         DialogResult result = dialog.ShowDialog(pHwnd);
         if (DialogResult.OK == result)
         {
            jo = dialog.JobOptions;
            fileName = dialog.FileName;
         }
         else
         {
            // On cancel both the returned filename and jo are null, so callers must check for null
            // before using either.
            jo = null;
            fileName = null;
         }
         return fileName;
      }

      #endregion

   }
}
