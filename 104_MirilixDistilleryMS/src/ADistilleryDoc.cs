#region Using

using Mirilix.Core.Logger;
using SelviDex;
using SelviDex.Interfaces;
using Mirilix.DistilleryMS.Word;
using BBPdf = DradeZa;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.Core.Utilities.GUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;

#endregion

namespace Mirilix.DistilleryMS
{
    /// <summary>
    ///     This is the abstract distillery document class that contains the main logic that applies to
    ///     all of the individual files types. Each file type (text/word/powerpoint/excel)
    ///     has its own implementation, you should NEVER start with the excel/powerpoint code unless you
    ///     know the flow of the ms word file. The other types do not support saving as pdf as well
    ///     so you'll confuse yourself terribly if you dont follow the applications/ms word flow first
    /// </summary>
    public abstract class ADistilleryDoc : IDistilleryDoc
    {
        /// <summary>
        /// Number of times the password dialog is shown. The "incorrect password" message follows
        /// every failed try except the last, so with 3 tries the user sees it twice before the
        /// document is closed and Canceled is thrown.
        /// </summary>
        protected const int PASSWORD_RETRY_COUNT = 3;
        public static int _log_reference_count = 0;
        protected static ILogger _log = new DiskLogger();
        protected List<FormFieldInfo> _formFieldInfos = new List<FormFieldInfo>();
        /// <summary>
        /// Each of these four lists goes to AddBookmarksForLinks in DoPostprocessing under a fixed
        /// title. Derived document types fill them during conversion.
        /// </summary>
        protected List<Tuple<string, string>> _hyperlinksToBookmark = new List<Tuple<string, string>>();
        protected List<Tuple<string, string>> _worksheetsInBookmark = new List<Tuple<string, string>>();
        protected List<Tuple<string, string>> _chartsInBookmark = new List<Tuple<string, string>>();
        protected List<Tuple<string, string>> _excelBookmarksToBookmark = new List<Tuple<string, string>>();
        protected List<HeadingOutlineInfo> _headingOutlines = new List<HeadingOutlineInfo>();
        /// <summary>
        /// Per-page sizes collected during conversion. They are applied only when the page setup
        /// type is pbPageSetupTypeFixed.
        /// </summary>
        protected List<PageSize> _pageSizes = new List<PageSize>();
        private string _pathTempFile;
        protected ConversionSettings _settings;
        private bool _wasWrittenToTemp;
        private bool _countsLogReference = false;
        private List<FileAttachmentItem> _fileAttachments;
        private List<StampItem> _stamps;
        private List<DigSigItem> _signatures;
        protected bool _hasImages;
        protected bool _hasExternalHyperlinks;

        /// <summary>
        /// Returns true only when the PDF was written. WriteTemporaryFile marks the temp file as
        /// written only on true, so a failed write is attempted again on the next call.
        /// </summary>
        public abstract bool WriteAsPdf(string pathDest);

        /// <summary>
        /// File path where the doc was written in pieces until we ask to write out. the reason
        /// is that the pdf writer writes on demand (progressively),
        /// but our other features (stamps/file attachments) need file rewriting option
        /// </summary>
        public string TemporaryFilename
        {
            get { return _pathTempFile; }
        }

        /// <summary>
        /// Base types carry no properties. A new empty list is returned on every read.
        /// </summary>
        protected virtual List<Tuple<string, string>> CustomProperties
        {
            get { return new List<Tuple<string, string>>(); }
        }

        protected virtual List<Tuple<string, string>> DocumentProperties
        {
            get { return new List<Tuple<string, string>>(); }
        }

        /// <summary>
        /// Used only for the log header. Any failure reading the assembly version falls back to "No
        /// Version".
        /// </summary>
        private string Version
        {
            get
            {
                var version = "No Version";
                try
                {
                    version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                catch (Exception)
                {
                }

                return version;
            }
        }

        public ADistilleryDoc(string filepath, ConversionSettings conversionSettings)
        {
            _pathTempFile = filepath;
            _wasWrittenToTemp = false;
            _fileAttachments = null;
            _settings = conversionSettings;

            try
            {
                _log.Close();
                UtilitiesFactory.Worker.OpenLog(_log, "Brewery2.log",
                    UtilitiesFactory.Worker.GetBrand().BrewProducer + " dll:" + Version, false);
                System.Threading.Interlocked.Increment(ref _log_reference_count);
                _countsLogReference = true;
            }
            catch (Exception)
            {
            }
        }

        ~ADistilleryDoc()
        {
            try
            {
                if (_countsLogReference && System.Threading.Interlocked.Decrement(ref _log_reference_count) == 0)
                {
                    _log.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If the Temp file has been written to at least once.
        /// </summary>
        public bool WasWrittenToTemp
        {
            get { return _wasWrittenToTemp; }
        }

        /// <summary>
        /// Write the file to a temporary file let otherfunctions
        /// choose to decide if they just need a chain of temp files
        /// or need to apply security/stamps/file attachments to the
        /// temp file
        /// </summary>
        public void WriteTemporaryFile()
        {
            // The temp file is written at most once per document. Postprocessing and batch joining
            // both call this and reuse the same file.
            if (!_wasWrittenToTemp)
            {
                if (WriteAsPdf(_pathTempFile))
                {
                    _wasWrittenToTemp = true;
                }
            }
        }

        /// <summary>
        /// No local log needed, if we ever did have one we could use this property
        /// </summary>
        internal static ILogger Log
        {
            get { return _log; }
        }

        protected virtual bool BlackAndWhite
        {
            get { return false; }
        }

        /// <summary>
        /// The output file type is taken from the target file name.
        /// </summary>
        public int DoSaveAs(IWin32Window owner, string fileName, string appName, bool readOpenInViewer, bool silent,
            bool applySecurity, bool finalize = true)
        {
            var fileType = Util.GetFileType(fileName);
            return DoSaveAs(owner, fileName, appName, readOpenInViewer, silent, applySecurity, finalize, fileType);
        }

        public int DoSaveAs(IWin32Window owner, string fileName, string appName,
            bool readOpenInViewer, bool silent, bool applySecurity, bool finalize, ConverterFileType fileType)
        {
            var op = new ProcessAndSaveDistillerDocOperation(fileName, Log, this, _settings, readOpenInViewer,
                applySecurity, finalize, fileType);


            return op.Run(owner, silent);
        }

        protected virtual void PromptForPassword(string fileName, Action<string> authenticate)
        {
            // try password a few more times
            var dlg = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword)
            {
                Statement = Path.GetFileName(fileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword,
                Prompt = CoreLoc.Translated.StrPassword + ":",
                UseSystemPasswordChar = true,
                Image = DialogWinForms.DialogBoxImageEnu.validationFailed,
                StartPosition = FormStartPosition.CenterScreen,
                TopMost = true
            };

            // Each pass shows the dialog once. Cancel leaves the loop, success returns at once,
            // and any exception from authenticate counts as a wrong password.
            for (var i = 1; i <= PASSWORD_RETRY_COUNT; ++i)
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    // User cancelled, drop out silently.
                    break;
                }

                try
                {
                    authenticate(dlg.Value);                    
                    dlg.Dispose();
                    return;
                }
                catch
                {
                    // No message after the last failure, because the Canceled exception follows
                    // straight away.
                    if (i < PASSWORD_RETRY_COUNT)
                    {
                        MessageBox.Show(dlg, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                    }
                }
            }

            dlg.Dispose();
            // User cancelled or they failed to authenticate, but we don't want to return a broken doc
            Close();
            // Both a user cancel and running out of tries end here. The document is closed first,
            // so the caller never receives a half-opened one.
            throw new DistilleryException(DistilleryResult.Canceled);
        }

        internal string Password
        {
            get
            {
                // The permissions password takes precedence over the owner password. Empty string
                // when neither is set.
                if (!string.IsNullOrEmpty(_settings.PermissionsPassword))
                {
                    return _settings.PermissionsPassword;
                }

                if (!string.IsNullOrEmpty(_settings.OwnerPassword))
                {
                    return _settings.OwnerPassword;
                }

                return "";
            }
        }

        /// <summary>
        /// Page-number variants only queue the item; DoPostprocessing applies it to the temp PDF.
        /// The list is created lazily, so null means nothing was queued.
        /// </summary>
        public virtual bool DoAddFileAttach(int page, double x, double y, string filename, bool hidden)
        {
            if (_fileAttachments == null)
            {
                _fileAttachments = new List<FileAttachmentItem>();
            }

            _fileAttachments.Add(new FileAttachmentItem(page, (float) x, (float) y, filename));
            return true;
        }

        public virtual bool DoAddStamp(string pFileName, int page,
            float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale)
        {
            if (_stamps == null)
            {
                _stamps = new List<StampItem>();
            }

            _stamps.Add(new StampItem(pFileName, page, pX, pY, pOpacity, pBlendMode, pRotation, pScale));
            return true;
        }

        public virtual bool DoAddDigSig(int page, double x1, double y1, double x2, double y2, string name,
            string description)
        {
            if (_signatures == null)
            {
                _signatures = new List<DigSigItem>();
            }

            _signatures.Add(new DigSigItem(page, (float) x1, (float) y1, (float) x2, (float) y2, name, description));
            return true;
        }

        public virtual void DoPostprocessing(IProgressCallback callback)
        {
            // The temp PDF must exist before it can be opened for rewriting.
            if (!WasWrittenToTemp)
            {
                WriteTemporaryFile();
                if (!WasWrittenToTemp)
                {
                    throw new Exception("The document could not be written to the temporary PDF file");
                }
            }

            var outputPdf = new PdfHelper(_pathTempFile);
            outputPdf.Open("");

            // Kept apart from the settings because image conversion may raise it. It is applied by
            // Close in the finally block, so it is used even when a step throws.
            var finalPDFVersion = _settings.PDFVersion;
            try
            {
                if (_fileAttachments != null)
                {
                    foreach (var item in _fileAttachments)
                    {
                        outputPdf.AddFileAttachment(item.Page, item.X, item.Y, item.Filename, false);
                    }
                }

                // The number of ProgressBarInc calls here should stay in line with the step count
                // of the operation that calls this method. The image and heading steps add one
                // only when they run.
                Util.ProgressBarInc(callback);

                if (_stamps != null)
                {
                    foreach (var item in _stamps)
                    {
                        outputPdf.AddStamp(item.FileName, item.Page, item.X, item.Y, item.Opacity, item.BlendMode,
                            item.Rotation, item.Scale);
                    }
                }

                Util.ProgressBarInc(callback);

                if (_signatures != null)
                {
                    foreach (var item in _signatures)
                    {
                        outputPdf.AddDigSig(item.Page, item.X1, item.Y1, item.X2, item.Y2, item.Name, item.Description);
                    }
                }

                Util.ProgressBarInc(callback);

                outputPdf.AddFormFields(_formFieldInfos);

                Util.ProgressBarInc(callback);

                // A null PageSetup leaves page sizes untouched. Fixed setups use the sizes
                // collected per page; other setups resize to the configured size, with the
                // orientation mapped by NativeToBBOrientation.
                if (_settings.PageSetup != null)
                {
                    if (_settings.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
                    {
                        outputPdf.ResizePages(_pageSizes);
                    }
                    else
                    {
                        outputPdf.ResizePages(_settings.PageSetup,
                            NativeToBBOrientation(_settings.PageSetup.GetInt("PageOrientation")));
                    }
                }

                Util.ProgressBarInc(callback);



                if (_settings.TransferProperties)
                {
                    outputPdf.TransferCustomProperties(CustomProperties);
                    outputPdf.TransferDocumentProperties(DocumentProperties);
                }

                Util.ProgressBarInc(callback);
                
                if (_hasImages)
                {
                    // Documents with images are closed as PDF 1.7, unless PDF/A-1b was requested,
                    // which is kept.
                    if (finalPDFVersion != PDFVersion.vA_1b)
                    {
                        finalPDFVersion = PDFVersion.v1_7;
                    }
                    
                    outputPdf.ConvertImages(_settings, BlackAndWhite);
                    
                    Util.ProgressBarInc(callback);
                }


                //add a bookmark that goes to all worksheets
                outputPdf.AddBookmarksForLinks(_worksheetsInBookmark, "Worksheets");

                //add a bookmark that goes to all charts worksheets
                outputPdf.AddBookmarksForLinks(_chartsInBookmark, "Charts");

                //go through all of the pdf bookmarks, and create a little link for
                //all the excel pseudo hyperlinks inside them
                outputPdf.AddBookmarksForLinks(_excelBookmarksToBookmark, "Hyperlinks");

                //go through all of the pdf bookmarks, and create a little link for
                //all the pseudo hyperlinks inside them
                outputPdf.AddBookmarksForLinks(_hyperlinksToBookmark, "Hyperlinks");
                
                Util.ProgressBarInc(callback);

                if (_headingOutlines.Count > 0)
                {
                    outputPdf.AddOutlinesForHeadings(_headingOutlines);
                    
                    Util.ProgressBarInc(callback);
                }

                // Pseudo-links either become real actions, or all hyperlinks are removed; never
                // both.
                if (_settings.TransferHyperlinks)
                {
                    TransformPseudoLinkToAction(outputPdf.Doc);
                }
                else
                {
                    outputPdf.ClearHyperlinks();
                }

                //fixup the titles for pdf bookmarks that contain unicode characters
                outputPdf.FixOutlineTitles();

                Util.ProgressBarInc(callback);

                // Cleanse and Encrypt run after every other change. Encrypt is the last step
                // before Close.
                outputPdf.Cleanse(_settings);
                
                Util.ProgressBarInc(callback);
                
                outputPdf.Encrypt(_settings);
                
                Util.ProgressBarInc(callback);
            }
            finally
            {
                // Closing in finally releases the temp file even when a step above throws.
                outputPdf.Close(finalPDFVersion);
            }
        }

        /// <summary>
        /// This allows the doc level ability to modify the doc before we
        /// perform any final actions (such as bookmark static links, stamp and ink)
        /// </summary>
        /// <param name="doc"></param>
        public virtual void TransformPseudoLinkToAction(BBPdf.Document doc)
        {
        }

        public virtual void Close()
        {
        }

        public virtual int NumPages
        {
            get { throw new Exception("Abstract distillery doc does not count its pages"); }
        }

        public virtual List<string> Pages
        {
            get { throw new Exception("Abstract distillery doc does not list its pages"); }
        }

        /// <summary>
        /// ReleaseComObject returns the remaining reference count. The loop stops at zero or when
        /// tries runs out, so at most tries + 1 calls are made (1001 by default).
        /// </summary>
        public virtual void ReleaseObject(object obj, int tries = 1000)
        {
            while (Marshal.ReleaseComObject(obj) > 0 && tries > 0)
            {
                tries--;
            }
        }

        /// <summary>
        /// The page-name overloads throw in the base class. Types that address pages by name must
        /// override them.
        /// </summary>
        public virtual bool DoAddFileAttach(string pPageName, double pX, double pY, string pFileName, bool pIsHidden)
        {
            throw new Exception("Abstract distillery doc does not support adding a file attachment by pagename");
        }


        public virtual bool DoAddStamp(string pFileName, string pPage,
            float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale)
        {
            throw new Exception("Abstract distillery doc does not support adding a stamp by pagename");
        }

        public virtual bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name,
            string description)
        {
            throw new Exception("Abstract distillery doc does not support adding a digital signature by pagename");
        }

        /// <summary>
        /// Identity mapping. Override it where the host application's orientation values differ
        /// from those ResizePages expects.
        /// </summary>
        protected virtual int NativeToBBOrientation(int orientation)
        {
            return orientation;
        }
    }
}
