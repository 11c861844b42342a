using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Outlines;
using DradeZa.Util;
using Mirilix.Plugin.Localization;
using Mirilix.Windows.Utilities.UI;
using SelviDex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.DistilleryMS
{
    public class Util
	{
        /// <summary>
        /// Constants
        /// </summary>
        public const string BREWERY_REG_KEY = "Software\\Mirilix Software\\Brewery\\V45\\";
        /// <summary>
        /// GetPseudoLinkToPage writes a page index into the capture group and
        /// GetPdfPageFromPseudoLink reads it back as the same index, so both rely on this one
        /// pattern.
        /// </summary>
        public const string PSEUDO_LINK_PATTERN = "https://www.(\\d+).link/";

        /// <summary>
        /// The order of this list is the order of the entries SupportedFileTypes returns.
        /// </summary>
        public static List<ConverterFileType> FileFormatList { get => _fileTypeList; }
        static private List<ConverterFileType> _fileTypeList = new List<ConverterFileType>()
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
        /// TIFF and PostScript are not here, so IsImageFormat does not treat them as one image file
        /// per page.
        /// </summary>
        static private HashSet<ConverterFileType> _supportedImageFormats = new HashSet<ConverterFileType>()
        {
            ConverterFileType.JPEG,
            ConverterFileType.PNG,
            ConverterFileType.BMP,
            ConverterFileType.GIF
        };
        /// <summary>
        /// Item1 is the translated description and Item2 the dialog filter pattern. The first
        /// pattern in Item2 sets the default extension, and every pattern becomes a GetFileType
        /// key.
        /// </summary>
        static private Dictionary<ConverterFileType, Tuple<string, string>> _fileTypeDescriptions = new Dictionary<ConverterFileType, Tuple<string, string>>()
        {
            { ConverterFileType.PDF, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPDF, "*.pdf") },
            { ConverterFileType.TIFF, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionTIFF, "*.tif;*.tiff") },
            { ConverterFileType.JPEG, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionJPG, "*.jpg;*.jpeg;*.jpe") },
            { ConverterFileType.PNG, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPNG, "*.png") },
            { ConverterFileType.BMP, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionBMP, "*.bmp") },
            { ConverterFileType.GIF, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionGIF, "*.gif") },
            { ConverterFileType.Postscript, new Tuple<string, string>(CoreLoc.Translated.FileDescriptionPS, "*.ps") }
        };
        public static Dictionary<ConverterFileType, Tuple<string, string>> FileFormatDictionary { get => _fileTypeDescriptions; }

        /// <summary>
        /// Each entry takes its extension from the first pattern, e.g. "*.jpg;*.jpeg;*.jpe" gives
        /// ".jpg". Types absent from fileTypeColorDepths keep an empty depth list.
        /// </summary>
        public static List<SupportedFileType> SupportedFileTypes(Hashtable fileTypeColorDepths) =>
            Util.FileFormatList.Select<ConverterFileType, SupportedFileType>((type) =>
            {
                return new SupportedFileType
                {
                    ID = (int)type,
                    Description = _fileTypeDescriptions[type].Item1 + " (" + _fileTypeDescriptions[type].Item2 + ")",
                    Extinsion = "." + GetExtensionsFromString(_fileTypeDescriptions[type].Item2)[0],
                    ColorDepths = new List<SupporedColorDepth>()
                };
            }).Select(item =>
            {
                // Add in the color depths to the list file types
                if (fileTypeColorDepths.ContainsKey((ConverterFileType)Enum.Parse(typeof(ConverterFileType), item.ID.ToString())))
                {
                    // The ID is turned back into the enum so the key matches. A value that is not
                    // a Hashtable leaves the list empty.
                    var fileColorDepths = fileTypeColorDepths[(ConverterFileType)Enum.Parse(typeof(ConverterFileType), item.ID.ToString())] as Hashtable;
                    if (fileColorDepths != null)
                    {
                        foreach (Object fileTypeKey in fileColorDepths)
                        {
                            if (fileTypeKey is DictionaryEntry fileType)
                            {
                                ConverterColorDepth converterColorDepthKey;
                                String NameResult;
                                // Only keys that are a ConverterColorDepth with a name in
                                // ColorDepthNames are listed. The inner values are ignored, and
                                // the order follows Hashtable enumeration, which is not fixed.
                                switch (fileType.Key)
                                {
                                    case ConverterColorDepth depth:
                                        converterColorDepthKey = depth;
                                        if (ColorDepthNames.TryGetValue(converterColorDepthKey, out NameResult))
                                        {
                                            item.ColorDepths.Add(new SupporedColorDepth() { ID = (int)converterColorDepthKey, Description = NameResult });
                                        }
                                        break;
                                    default: break;

                                }
                            }
                        }
                    }
                }
                return item;
            }).ToList();


        internal static readonly Dictionary<ConverterColorDepth, string> ColorDepthNames = new Dictionary<ConverterColorDepth, string>
        {
            { ConverterColorDepth.c24BitColor, CoreLoc.Translated.ColorSettingTrue },
            { ConverterColorDepth.c256Color, CoreLoc.Translated.ColorSetting256 },
            { ConverterColorDepth.c16Color, CoreLoc.Translated.ColorSetting16 },
            { ConverterColorDepth.cGrayScale, CoreLoc.Translated.ColorSettingGray },
            { ConverterColorDepth.cMonochrome, CoreLoc.Translated.ColorSettingMono },
        };

        /// <summary>
        /// Each pattern loses every non-alphanumeric character, e.g. "*.tiff" becomes "tiff".
        /// </summary>
        static private List<string> GetExtensionsFromString(string str) => str.Split(';').Select(e => StripNonAlphanumeric(e)).ToList();


        /////////////////////////////////////////////////////////////////////////////
        // Static Public Methods
        /////////////////////////////////////////////////////////////////////////////
        static public DistilleryResult ProgressShow(IWin32Window owner, WaitCallback callback, string title)
		{
			FormProgress result = FormProgress.ProgressShow(owner, callback, title);
			// A cancelled dialog maps to Canceled. Any other Result is read as a DistilleryResult
			// code, so the callback is expected to leave one there.
			if (result.Result == (int)DialogResult.Cancel)
			{
				return DistilleryResult.Canceled;
			}

            return (DistilleryResult)result.Result;
		}

        /// Concatenate a list of PDFs
        /// IN: pdfDocs = handles to the documents to concatenate.  The output document will be the first document in this list
        /// Returns: The concatenated, open PDF. Returns null on failure.  Returns pdfDocs[0] without concatenation on error. 
        public static PdfHelper ConcatenatePdfs(List<PdfHelper> pdfDocs)
        {
            // Null or empty input gives null. With a single document nothing is inserted, but the
            // hyperlink rebuild still runs.
            if (pdfDocs == null || pdfDocs.Count == 0) return null;

            // This is the outer transaction over all inserts, and it is ended in finally on every
            // path.
            pdfDocs[0].Doc.TransactionStart(CoreLoc.Translated.StrInsertPages, DocTransRebuildEnum.RebuildInvalidateLinks, null);
            bool inNestedTrans = false;
            UpdateHyperlinkPageMap pageMaps;
            UpdateHyperlinkPageMap allPageMaps = new UpdateHyperlinkPageMap();
            var existingPageMap = new Dictionary<Page, int>();

            List<DestinationInfo> allBookmarks = new List<DestinationInfo>();

            //Establish our own page map, since the transaction's intial page map fails to register INSERT operations.
            foreach (var page in pdfDocs[0].Doc.DocCatalog.Pages)
            {
                existingPageMap.Add(page, page.Index);
                allPageMaps.AddPageMapEntry(page, page);
            }

            try
            {
                // Each source goes after the pages already present, e.g. a 4-page first document
                // and a 3-page second one put the third document at index 7.
                int insertIndex = pdfDocs[0].Doc.Pages.Count;

                for (int ii = 1; ii < pdfDocs.Count; ++ii)
                {
                    // One nested transaction per source lets a failed insert be cancelled on its
                    // own. inNestedTrans tells the catch block whether one is still open.
                    pdfDocs[0].Doc.TransactionStart("*");
                    inNestedTrans = true;

                    if (!pdfDocs[0].Doc.DocCatalog.Pages.Insert(insertIndex, pdfDocs[ii].Doc, true, true, true, true, false, -1, out pageMaps, allBookmarks))
                    {
                        pdfDocs[0].Doc.TransactionCancel(true);
                        return pdfDocs[0];
                    }

                    // The maps from every insert are merged so links into any source can be
                    // retargeted in one pass.
                    allPageMaps.AddPageMapEntryRange(pageMaps);

                    pdfDocs[0].Doc.TransactionEnd();
                    inNestedTrans = false;

                    insertIndex += pdfDocs[ii].Doc.Pages.Count;
                }

                UpdateHyperlinks.InsertPages_RebuildHyperlinks(pdfDocs[0].Doc, pdfDocs[0].Doc.Documents, allPageMaps, existingPageMap, null);

                // We do some potentially dangerous things here (that is, changing the destinations of outline items around)
                // and reverting a transaction doesn't take it into account.
                // So lets handle things manually and conservatively.  If there's a problem, bookmarks will
                // be linked to the wrong target pages, but won't *crash* like updating them while reverting
                // in a transaction can.
                foreach (var bm in allBookmarks)
                {
                    // Only GoTo actions are retargeted. A PageIndex past the last page skips the
                    // bookmark instead of failing.
                    if (bm.OutlineItem.Action is ActionGoTo action && pdfDocs[0].Doc.Pages.Count > bm.PageIndex)
                    {
                        action.EditRaw(pdfDocs[0].Doc.Pages[bm.PageIndex], true, bm.DestinationType, bm.Params);
                    }
                }
            }
            catch (Exception x)
            {
                if (inNestedTrans) pdfDocs[0].Doc.TransactionCancel(true);
                // Errors are reported, not thrown, and the caller still gets pdfDocs[0], possibly
                // with only part of the pages inserted.
                PDFUtil.Report.Err(x);
            }
            finally
            {
                pdfDocs[0].Doc.TransactionEnd();
            }

            return pdfDocs[0];
        }

        static public DistilleryResult OpenInViewer(ILogger log, string filename)
		{
			try {
				// The file is started by name, so it opens in the program associated with it. Any
				// failure becomes ErrorViewingPdf.
				using (System.Diagnostics.Process p = new System.Diagnostics.Process()) {
					p.StartInfo.FileName = filename;
					p.Start();
				}
			}
			catch (Exception ) {
				return LogDistilleryError(log, DistilleryResult.ErrorViewingPdf);
			}

			return DistilleryResult.Success;
		}

		// Logs the error the error message from the DistilleryResult into the activity log.
		// IN: result = result code representing the error 
		// Return: The result that was passed in. 
		static public DistilleryResult LogDistilleryError(ILogger log, DistilleryResult result)
		{
			// Cancellation is passed back without being logged.
			if (result == DistilleryResult.Canceled) {
				return DistilleryResult.Canceled;
			}

			log.Log( null, "PROCESSOR ERROR: " + DistilleryException.GetMessage(result) );
			return result;
		}

        static public bool IsRegistrationValid(ILogger log)
        {
            // if it's registered for any addin, it's registered for DMS
            // Check for the correct permission
            try
            {
                IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();

                // Any one of these add-in features is enough, and the check stops at the first
                // enabled one.
                return entitlementService.IsFeatureEnabled("Plugins.AutoCadAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.ExcelAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.NavisworksAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.OutlookAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.PowerPointAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.RevitAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.SolidWorksAddIn") ||
                    entitlementService.IsFeatureEnabled("Plugins.WordAddIn");
            }
            catch (Exception)
            {
                // Any failure from the entitlement service counts as not registered.
                return false;
            }
        }

        static public void ValidateRegistration(ILogger log)
        {
            // if it's registered for any addin, it's registered for DMS
            // Check for the correct permission
            if (!IsRegistrationValid(log))
            {
                throw new DistilleryException(DistilleryResult.MirilixPermissionsError);
            }
        }
        #region progress bar

        static public void ProgressBarInc(IProgressCallback callback, int pIncVal = 1)
		{
			if (callback != null) 
			{
				// Abort is checked before the update, so a cancel surfaces as a
				// DistilleryException with Canceled at the next progress call. A null callback
				// means no progress and no cancel check.
				if (callback.IsAborting) {
					throw new DistilleryException(DistilleryResult.Canceled);
				}

                callback.Increment( pIncVal );
			}
		}

		static public void ProgressBarSetText(  IProgressCallback callback, string pText )
		{
			if (callback != null) 
			{
				// Same abort check as ProgressBarInc, so setting text can also end the job.
				if (callback.IsAborting) {
					throw new DistilleryException(DistilleryResult.Canceled);
				}

                callback.SetText( pText );
			}
		}
        #endregion

        // Appends or prepends the source file onto the target file
        // IN mode = append or prepend. If None this function returns false
        // IN targetPath = the path of the target PDF file
        // IN sourcePath = the path of the source PDF file
        // IN pwd = the potential password for these documents
        // Return: false on failure 
        static public bool AppendPrepend(ConverterAppendMode mode, string targetPath, string sourcePath, string pwd)
        {
            if (mode == ConverterAppendMode.Overwrite)
            {
                return false;
            }

            bool result = false;
                
            Documents doc = new Documents();
            DradeZa.Documents.DocumentOpenResultEnu pdfOpenResult;
            // Both files are opened with the same password.
            DradeZa.Document target = doc.Open(targetPath, true, out pdfOpenResult, pwd, default, false, false);

            if (target != null && pdfOpenResult == DradeZa.Documents.DocumentOpenResultEnu.Success)
            {
                try
                {
                    DradeZa.Document source = doc.Open(sourcePath, true, out pdfOpenResult, pwd, default, false, false);
                    if (source != null && pdfOpenResult == DradeZa.Documents.DocumentOpenResultEnu.Success)
                    {
                        try
                        {
                            // Append inserts after the last target page; prepend inserts at index
                            // 0.
                            int docindex = (mode == ConverterAppendMode.Append ? target.DocCatalog.Pages.Count : 0);

                            if (target.Pages.Insert(docindex, source, true, true, true, true, true, -1))
                            {
                                // The target is saved incrementally only when the insert
                                // succeeded. Otherwise it is left unsaved and false is returned.
                                result = target.Save(DradeZa.Document.SaveTypeEnum.IncrimentalUpdate, -1);
                            }
                        }
                        finally
                        {
                            // The nested finally blocks close the source before the target.
                            doc.Close(source);
                        }
                    }
                }
                finally
                {
                    doc.Close(target);
                }
            }
            
            return result;
        }

        // General delete of any file. '
        // IN filename: File to delete 
        // Return: Success or not 
        static public bool Delete(string filename)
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

        // Confirms the guest user has permission to overwrite the PDF
        // IN pwd = the guest's password
        // IN pathPdfFile = the fully-qualified path to the PDF that needs to be overwritten
        // IN overwrite = whether we intend to overwrite the PDF
        // Return: false on failure 
        static public bool IsAccessPermittedToPdf(string pwd
                                                 , string pathPdfFile
                                                 , bool overwrite)
        {
            // Confirm the the file doesn't exist
            if (!File.Exists(pathPdfFile)) {
                // A missing file has nothing to protect, so access is granted.
                return true;
            }
            bool permissionGranted = false;
            Documents doc = new Documents();
            DradeZa.Documents.DocumentOpenResultEnu pdfOpenResult;
            DradeZa.Document pdfDoc = doc.Open(pathPdfFile, true, out pdfOpenResult, pwd, default, false, false);
            // Access is granted only when the file opens with pwd. Any other open result denies
            // it.
            if (pdfDoc != null && pdfOpenResult == DradeZa.Documents.DocumentOpenResultEnu.Success) {
                permissionGranted = true;
                doc.Close(pdfDoc);
            }
            return permissionGranted;
        }

        // Checks if a file is locked
        // IN filePath = the filename to check
        // Return: true on locked 
        static public bool IsFileLocked(string filePath)
        {
            // Ensure the file exists, then attmpet to open it exclusively
            try
            {
                if (File.Exists(filePath))
                {
                    // FileShare.None fails while any other handle is open, so an exception means
                    // locked. Access-denied or a bad path is reported as locked too.
                    using (System.IO.FileStream inputFile = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
                    {
                        inputFile.Close();
                    }
                }
            }
            catch (Exception)
            {
                // We couldn't open the file.
                return true;
            }

            // A missing file is reported as unlocked.
            return false;
        }

        /// utility function for stripping characters from a string
        static private string StripNonAlphanumeric(string str)
        {
            Regex re = new Regex("[^a-zA-Z0-9]");
            return re.Replace(str, "");
        }

        /// get a dictionary that maps from file extension -> ConverterFileType 
        static Dictionary<string, ConverterFileType> GetExtensionToTypeDict() {
            Dictionary<string, ConverterFileType> dict = new Dictionary<string, ConverterFileType>();
            foreach (var fileTypeDescription in _fileTypeDescriptions) {
                // each ConverterFileType has one or more extensions
                foreach (string ext in fileTypeDescription.Value.Item2.Split(';').Select(str => StripNonAlphanumeric(str))) {
                    // A later type with the same extension would replace an earlier one. In the
                    // current table every extension is distinct.
                    dict[ext] = fileTypeDescription.Key;
                }
            }
            return dict;
        }
        
        // cache for GetExtensionToTypeDict
        static private Dictionary<string, ConverterFileType> _extensionToFileType = null;

        /// Get the type of file based on the path of the file 
        static public ConverterFileType GetFileType(string targetFilename) {

            // Built on first use and kept for the life of the process.
            if (_extensionToFileType == null) {
                _extensionToFileType = GetExtensionToTypeDict();
            }

            // Dots are stripped, so "report.PDF" looks up "PDF". Keys are lower-case and the
            // lookup is case-sensitive. A name without an extension throws BadTargetFilename.
            string ext = StripNonAlphanumeric(Path.GetExtension(targetFilename));
            
            if (_extensionToFileType.ContainsKey(ext)) {
                return _extensionToFileType[ext];
            }
            else {
                throw new DistilleryException(DistilleryResult.BadTargetFilename);
            }
        }

        /// returns true if the ConverterFileType is exported as one image file per page
        static public bool IsImageFormat(ConverterFileType type)
        {
            return _supportedImageFormats.Contains(type);
        }

        // For those formats that permit multi-page exports (except for TIF) we automatically build
        // filenames for the exports.  This is a helper function that given the user-provided filename,
        // determines what our multi-page filenames will be.
        // IN filenameTemplate = the fully-qualified filename as provided by user
        // IN n = the number of images we expect to generate from the current PDF.  
        // Returns: A list of filenames. These filenames will be of the form:
        //  <directory>\<basename>-<N><ext>
        // where N is the 1-based page number
        static public List<string> GetFilenamesForExportedImages(string filenameTemplate, int n) {
            string dir = Path.GetDirectoryName(filenameTemplate);
            string basename = Path.GetFileNameWithoutExtension(filenameTemplate);
            string ext = Path.GetExtension(filenameTemplate);

            var filenames = new List<string>();

            // e.g. "C:\out\scan.png" with n = 3 gives scan-1.png, scan-2.png and scan-3.png in
            // C:\out. An n of 1, 0 or less gives just scan.png.
            if (n > 1) {
                for (int i = 1; i <= n; ++i)
                    filenames.Add(Path.Combine(dir, basename + "-" + i.ToString() + ext));
            }
            else {
                filenames.Add(Path.Combine(dir, basename + ext));
            }
            return filenames;
        }


        private static string GetDefaultDirectory()
        {
            // Falls back to the desktop when the documents folder does not exist.
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (Directory.Exists(directory))
            {
                return directory;
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        /// <summary>
        /// Helper function to get the "Save As" folder that is stored in the
        /// registry.
        /// <parameter name="app"> String that specifies what application
        /// you need to get the directory for.</parameter>
        /// <returns> A string that is the folder that should be used for the
        /// "Save As" dialog.</returns>
        /// </summary>
        private static string GetSaveAsFolder(string app)
        {
            // CreateSubKey also creates the key when it is absent.
            IBBRegistryKey appKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BREWERY_REG_KEY + app);

            if (appKey == null)
            {
                return GetDefaultDirectory();
            }

            try
            {
                //Value exists:
                string folder = (string)appKey.GetValue("SaveAsFolder" ,"");
                // A missing or empty value, or a folder that no longer exists, is replaced by the
                // default and written back.
                if (Directory.Exists(folder))
                {
                    return folder;
                }


                string s = Util.GetDefaultDirectory();
                appKey.SetValue("SaveAsFolder", s);
                return s;

            }
            finally
            {
                // The key is closed on every path, including a failed cast of the stored value.
                appKey.Close();
            }
        }

        /// <summary>
        /// Helper function to execute the save as dialog specified in the Brewery dll.
        /// <parameter name="pHwnd">Takes the hwnd of the parent window as interop pointer.</parameter>
        /// </summary>
        public static String DoShowSaveAs(nint pHwnd, string app, String initialPath, Hashtable colorDepths, ref JobOpts jo)
        {
            // Open the save as dialog
            // Get default SaveAs folder:
            if (String.IsNullOrEmpty(initialPath))
            {
                initialPath = Util.GetSaveAsFolder(app);
            }

            // A null jo is replaced by fresh options before the dialog opens.
            if (jo == null)
            {
                jo = new JobOpts();
            }

            var saveAs = new SaveAsDialog(app, initialPath, jo, colorDepths);
            saveAs.ShowPrintQuality = false;
            saveAs.RequireFileExtension = true;

            String filename;
            if (DialogResult.OK == saveAs.ShowDialog(pHwnd))
            {
                // On OK, jo is overwritten with the dialog's options. On cancel, both jo and the
                // returned name are null.
                jo = saveAs.JobOptions;
                filename = saveAs.FileName;
            }
            else
            {
                jo = null;
                filename = null;
            }

            if (filename != null)
            {
                // Only the extension is lowered, e.g. "C:\Out\Report.PDF" becomes
                // "C:\Out\Report.pdf", which matches the lower-case keys in GetFileType.
                filename = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(filename),
                    System.IO.Path.GetFileNameWithoutExtension(filename)) + System.IO.Path.GetExtension(filename)?.ToLower();
            }

            return filename;
        }

        // Function tests if a string is a pseudo-link of the form PSEUDO_LINK_PATTERN and returns the page it refers to.
        public static Page GetPdfPageFromPseudoLink(string input, DradeZa.Document doc)
        {
            Match m = Regex.Match(input, PSEUDO_LINK_PATTERN);

            if (m.Success)
            {
                // The number is used directly as an index into the catalog's pages. A digit run
                // beyond int range makes int.Parse throw.
                int requestedPgNum = int.Parse(m.Groups[1].Value);
                return doc.DocCatalog.Pages[requestedPgNum];
            }
            return null;
        }
        public static string GetPseudoLinkToPage(int pageIndex)
        {
            // e.g. index 5 puts "5" in place of the capture group.
            return PSEUDO_LINK_PATTERN.Replace("(\\d+)", pageIndex.ToString());
        }
    }
}
