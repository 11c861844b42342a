/*
 * Wraps a Brewery engine document: page, link, bookmark, measure, metadata and save calls go to
 * one PsDoc, and many of them are logged through PushbuttonPub.log. When DistilleryDocs is set,
 * saving and result texts go to that object instead, and stamp, file-attachment and signature
 * calls are skipped. Three public static dictionaries hold custom-bookmark data across instances;
 * the first constructor creates two of them once and resets the third each time it runs.
 * PubDocAnnotation wraps one engine annotation and sends drawing and text calls to its normal
 * appearance stream. Both classes derive from MarshalByRefObject, so callers in another
 * application domain reach them through a proxy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mirilix.Brewery;
using Mirilix.Brewery.PDFMark;
using Mirilix.Brewery.SaveFileDialog;
using Mirilix.Brewery.GUI; // IBBSaveAsDialogFactory stands there (129)
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.Plugin.Localization;
using SelviDex.Interfaces;
using BrewAnnot = Mirilix.Brewery.PDFMark.Annotation;
using TextData = Mirilix.Core.Utilities.Plugin.TextData;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace SelviDex
{
    /// <summary>
    /// Each instance owns one engine document, and almost every public member passes its arguments
    /// on to it. HasDistilleryDoc decides which object handles saving and a few page additions.
    /// </summary>
    public class PubDoc : MarshalByRefObject
    {
        /// <summary>
        /// This is assigned only in the constructors and never replaced, so BreweryPsDoc returns
        /// the same engine object for the life of the wrapper.
        /// </summary>
        private readonly Mirilix.Brewery.PsDoc _psDoc;
        /// <summary>
        /// When this is non-null, SaveAsEx and EnumToString use it, and AddBrxStamp2, AddFileAttach
        /// and AddDigSig return without touching the engine. Setting it back to null restores the
        /// engine path.
        /// </summary>
        private IDistilleryDocuments _distilleryDocs = null;
        /// <summary>
        /// This starts empty and is written only by SaveAsEx, when a save returns -9. It then holds
        /// the converter's error text, which ConverterErrorDescription reads.
        /// </summary>
        private string _errorDescription;

        /// <summary>
        /// It is shared by all instances and created together with pubDocCustomBookmarks only while
        /// that dictionary is still null, so its entries survive later constructions.
        /// </summary>
        static public Dictionary<string, string> bookmarkViewInfo = null;

        /// <summary>
        /// It is public and static, so every PubDoc and any other caller share one instance. The
        /// first constructor creates it only when it is null and never clears it.
        /// </summary>
        public static Dictionary<string, List<double>> pubDocCustomBookmarks=null;

        /// <summary>
        /// Unlike the two dictionaries above, this one is replaced with an empty dictionary each
        /// time the first constructor runs, so it only reflects work done since the latest such
        /// construction. The PsDoc constructor leaves it alone.
        /// </summary>
        public static Dictionary<string, List<double>> custBookmarksProcessedPoints;
        /// <summary>
        /// This builds a new BrewStaticFunctions object on every call, and nothing is cached
        /// between calls.
        /// </summary>
        private static BrewStaticFunctions GetBreweryStaticFunctions() => new BrewStaticFunctions();

        /// <summary>
        /// It is static, so the value can be read without building a PubDoc or an engine document.
        /// </summary>
        public static long GetPrinterSyncronizeTime()
        {
            return GetBreweryStaticFunctions().GetPrinterSyncronizeTime();
        }

        /// <summary>
        /// Exceptions thrown during setup are logged and not rethrown, and the finally block logs
        /// End in every case, so a caller cannot tell from the constructor whether setup completed.
        /// </summary>
        public PubDoc(object pBBSaveAsDialogFactory=null)
        {
            try
            {
                PushbuttonPub.log.Begin("SDK.PubDoc.PubDoc()");
                 
                // The factory arrives as object and is converted with 'as'. A non-null argument
                // that is not an IBBSaveAsDialogFactory becomes null and is handled like no
                // factory at all.
                if (pBBSaveAsDialogFactory == null )
                    _psDoc = new PsDoc(null, null);
                else
                    _psDoc = new PsDoc(pBBSaveAsDialogFactory as IBBSaveAsDialogFactory, null);
                this._errorDescription = "";

                // Only pubDocCustomBookmarks is tested, and bookmarkViewInfo is built in the same
                // branch. On the first construction both are created; on later ones both keep
                // their contents.
                if (pubDocCustomBookmarks == null)
                {
                    pubDocCustomBookmarks = new Dictionary<string, List<double>>();
                    bookmarkViewInfo = new Dictionary<string, string>();
                }

                custBookmarksProcessedPoints = new Dictionary<string, List<double>>();
                
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("SelviDex.PubDoc.PubDoc", null, e);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>
        /// This wraps an engine document the caller already has, and null gets a new PsDoc with no
        /// dialog factory. The static bookmark dictionaries are left as they are.
        /// </summary>
        public PubDoc(Mirilix.Brewery.PsDoc pBrewPsDoc)
        {
            try
            {
                PushbuttonPub.log.Begin("SDK.PubDoc.PubDoc()");
                _psDoc = pBrewPsDoc ?? new PsDoc(null, null);
                this._errorDescription = "";
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SelviDex.PubDoc.PubDoc(IPSDoc)", null, ex);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>
        /// Passes a null page label to the engine. The result is the engine's return value, or 0 if
        /// anything throws. A null pJobOptions throws NullReferenceException, which is logged and
        /// swallowed like any engine failure, and End logs the value returned.
        /// </summary>
        public int AddPage(string pFileName, int pPageCount, JobOpts pJobOptions, int pSpecialType)
        {
            int ret = 0;
            try
            {
                PushbuttonPub.log.Begin("SDK.PubDoc.AddPsFile()");
                ret = _psDoc.DoAddPsFileEx(pFileName, pPageCount, pJobOptions.JobOptionsObj, pSpecialType, null);

            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SelviDex.PubDoc.AddPage", null, ex);

            }
            finally
            {
                PushbuttonPub.log.End(ret.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Same as the overload above, but pPageLabel goes to the engine. On an exception the
        /// result is 0 and the error is logged, not rethrown.
        /// </summary>
        public int AddPage(string pFileName, int pPageCount, JobOpts pJobOptions, int pSpecialType, string pPageLabel)
        {
            int ret = 0;
            try
            {
                PushbuttonPub.log.Begin("SDK.PubDoc.AddPsFile()");
                ret = _psDoc.DoAddPsFileEx(pFileName, pPageCount, pJobOptions.JobOptionsObj, pSpecialType, pPageLabel);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SelviDex.PubDoc.AddPage(...label)", null, ex);
            }
            finally
            {
                PushbuttonPub.log.End(ret.ToString());
            }
            return ret;
        }

        /// <summary>
        /// It reads no state of this document; each call asks a new static-functions object for a
        /// temporary file path.
        /// </summary>
        public string GetTempPsFileName()
        {
            string val = GetBreweryStaticFunctions().GetTempFile();
            PushbuttonPub.log.Debug("SDK.PubDoc.GetTempPsFileName()", val);
            return val;
        }


        /// <summary>
        /// This overload targets a URL; its name uses a capital L, while the page-target overload
        /// uses a lower-case l.
        /// </summary>
        public void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pUrl)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddHyperLink()", pUrl);
            _psDoc.DoAddHyperLink(pPage, pX1, pY1, pX2, pY2, pUrl);
        }
        /// <summary>
        /// The source rectangle on pSourcePage links to page pDestPage; only the destination number
        /// is logged.
        /// </summary>
        public void AddHyperlink(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddHyperlink()", pDestPage.ToString());
            _psDoc.DoAddHyperlink(pSourcePage, pX1, pY1, pX2, pY2, pDestPage);
        }
        /// <summary>
        /// link.BoundingBox is read for the log message before forwarding, so a null link throws
        /// NullReferenceException before the engine is called.
        /// </summary>
        public void AddHyperLink(int pSourcePage, int pDestPage, double pX1, double pY1, double pX2, double pY2, Mirilix.Core.Utilities.Plugin.HyperLinkData link)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddHyperlink() to view", link.BoundingBox.ToString());
            _psDoc.DoAddHyperLink(pSourcePage, pDestPage, pX1, pY1, pX2, pY2, link);
        }

        /// <summary>
        /// title and sheetTitle are passed to the engine together with the source rectangle and
        /// destination page number.
        /// </summary>
        public void AddHyperlinkInfo(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage,string title, string sheetTitle)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddHyperlinkInfo()", pDestPage.ToString());
            _psDoc.DoAddHyperLinkInfo(pSourcePage, pX1, pY1, pX2, pY2, pDestPage, title, sheetTitle);
        }

        public void AddSpaces(string fileName, Dictionary<string, KeyValuePair<List<System.Drawing.PointF>, List<System.Drawing.PointF>>> rooms, bool addMarkupToRooms)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddSpaces()", fileName);
            _psDoc.AddSpaces(fileName, rooms, addMarkupToRooms);
        }

        /// <summary>
        /// This forwards to the overload below with a null viewPortId.
        /// </summary>
        public void AddMeasures(string fileName, double scaleFactor, string mediaUnit, string displayUnit, double accuracy, string name, System.Drawing.PointF lowerLeft, System.Drawing.PointF upperRight)
        {
            AddMeasures(fileName, scaleFactor, mediaUnit, displayUnit, accuracy, name, lowerLeft, upperRight, null);
        }

        public void AddMeasures(string fileName, double scaleFactor, string mediaUnit, string displayUnit, double accuracy, string name, System.Drawing.PointF lowerLeft, System.Drawing.PointF upperRight, long? viewPortId)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddMeasures()", fileName);
            _psDoc.AddMeasures(fileName, scaleFactor, mediaUnit, displayUnit, accuracy, name, lowerLeft, upperRight, viewPortId);
        }

        /// <summary>
        /// The last engine argument is always 0 here, whereas AddJumpToPageBookmark passes a page
        /// index in that position.
        /// </summary>
        public void AddDestination(string fileName, string name, System.Drawing.PointF lowerLeft, System.Drawing.PointF upperRight)
        {
            _psDoc.AddDestination(fileName, name, lowerLeft, upperRight, 0);
        }

        public void AddTags(string filename, Dictionary<long, Tuple<string, string, object>> tagDictionary)
        {
            _psDoc.AddTags(filename, tagDictionary);
        }

        /// <summary>
        /// Pairs stored here can be read back as a dictionary through GetCustomInfo.
        /// </summary>
        public void AddCustomInfo(string pKey, string pValue)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddCustomInfo()", pKey + " = " + pValue);
            _psDoc.AddCustomInfo(pKey, pValue);
        }


        /// <summary>
        /// Besides annotations, this empties the engine's bookmark list and its post-process tasks,
        /// so bookmarks added through the Add...Bookmark methods are lost as well.
        /// </summary>
        public void ClearAnnotations()
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.ClearAnnotations()", null);
            _psDoc.ClearAnnots();
            _psDoc.GetBookmarks().Clear();
            _psDoc.ClearPostProcessTasks();
        }

        /// <summary>
        /// The empty title makes ShowSaveAsEx take the DoShowSaveAs branch, with prepending
        /// allowed.
        /// </summary>
        public string ShowSaveAs(IntPtr pHWnd, string pFileName, string pAppName, JobOpts pJobOpts)
        {
            return ShowSaveAsEx(pHWnd, pFileName, pAppName, string.Empty, pJobOpts, true);
        }

        /// <summary>
        /// Only an empty title selects DoShowSaveAs, which always receives true and ignores
        /// pCanPrepend. Any other title, null included, goes to DoShowSaveAsEx2 with pCanPrepend
        /// and 0. pAppName fills two engine arguments in both branches, and the returned string is
        /// the engine's result, logged before it is returned.
        /// </summary>
        public string ShowSaveAsEx(IntPtr pHWnd, string pFileName, string pAppName, string pTitle, JobOpts pJobOpts, bool pCanPrepend = true)
        {
            WinWrapper winWrapper = new WinWrapper(pHWnd);
            Mirilix.Brewery.JobOptions opts;
            string result;
            if (pTitle == string.Empty)
            {
                result = _psDoc.DoShowSaveAs(winWrapper, pFileName, pAppName, pAppName, true, out opts);
            }
            else
            {
                result = _psDoc.DoShowSaveAsEx2(winWrapper, pFileName, pAppName, pAppName, pTitle, 0, pCanPrepend, out opts);
            }
            // pJobOpts is written only when the dialog hands back options, so in that case
            // pJobOpts must be non-null. Otherwise the caller's job options stay unchanged.
            if (opts != null)
            {
                pJobOpts.JobOptionsObj = opts;
            }
            PushbuttonPub.log.Debug("SDK.PubDoc.ShowSaveAsEx()", result);
            return result;
        }

        /// <summary>
        /// ret starts at -9, so an exception anywhere in the try block also returns
        /// (PbSaveAsResultEnu)-9. In that path _errorDescription is not updated; the exception is
        /// only logged.
        /// </summary>
        public PbSaveAsResultEnu SaveAsEx(IntPtr pHWnd, string pFileName, string pAppName, bool pSilent, bool pReadOpenInViewer = true, bool pApplySecurity = true)
        {
            var ret = -9;
            try
            {
                WinWrapper winWrapper = new WinWrapper(pHWnd);
                PushbuttonPub.log.Begin("SDK.PubDoc.SaveAs()");
                // For a bare file name such as "out.pdf", GetDirectoryName returns an empty
                // string, and no directory is created.
                var targetDir = Path.GetDirectoryName(pFileName);
                if (!string.IsNullOrEmpty(targetDir) && !Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);
                // With no distillery document the engine saves through DoSaveAs2; otherwise
                // DistilleryDocs saves, with the same arguments in the same order.
                if (!HasDistilleryDoc)
                    ret = _psDoc.DoSaveAs2(winWrapper, pFileName, pAppName, pReadOpenInViewer, pSilent, pApplySecurity);
                else
                    ret = DistilleryDocs.DoSaveAs(winWrapper, pFileName, pAppName, pReadOpenInViewer, pSilent, pApplySecurity);
                // The error text is always taken from _psDoc's converter, even when the distillery
                // document performed the save.
                if (ret == -9)
                    this._errorDescription = _psDoc.GetUtilsConverterErrorDescription();
                return (PbSaveAsResultEnu)ret;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                return (PbSaveAsResultEnu)ret;
            }
            finally
            {
                PushbuttonPub.log.End(ret.ToString() + " : " + ret.ToString());
            }

        }

        /// <summary>
        /// This saves with the dialog not silent, opening in the viewer allowed and security
        /// applied.
        /// </summary>
        public PbSaveAsResultEnu SaveAs(IntPtr pHWnd, string pFileName, string pAppName)
        {
            return SaveAsEx(pHWnd, pFileName, pAppName, false, true, true);
        }

        /// <summary>
        /// Empty strings fill the two engine arguments between author and the dates, and only the
        /// title is logged.
        /// </summary>
        public void SetDocInfo(string pTitle, string pAuthor, DateTime pModDate, DateTime pCreateDate)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.SetDocInfo()", "Title : " + pTitle);
            _psDoc.SetDocInfo(pTitle, pAuthor, "", "", pModDate, pCreateDate);
        }

        /// <summary>
        /// This returns an empty string until a save returns -9.
        /// </summary>
        public string ConverterErrorDescription => this._errorDescription;


        /// <summary>
        /// The count is read from the engine on every access, not stored here.
        /// </summary>
        public int AnnotationCount => _psDoc.GetAnnotationCount();

        public void AddRawPs(string pPostScript)
        {
            _psDoc.AppendRawPostscript(pPostScript);
        }

        /// <summary>
        /// The blend-mode enum is passed to the engine as its int value. While a distillery
        /// document is set, nothing happens and the caller is not told.
        /// </summary>
        public void AddBrxStamp2(string pFileName, int pPage, float pX, float pY, float pOpacity,
            GraphicsUtil.BlendModeEnum pBlendMode, float pRotation, float pScale)
        {
            if (!HasDistilleryDoc)
                _psDoc.DoAddBrxStamp2(pFileName, pPage, pX, pY, pOpacity, (int)pBlendMode, pRotation, pScale);
        }


        /// <summary>
        /// Returns true only when no distillery document is set and the engine returns a non-null
        /// object. Because of the short-circuit, the engine is not called at all when a distillery
        /// document is present.
        /// </summary>
        public bool AddFileAttach(int pPage, double pX, double pY, string pFileName, bool pIsHidden = false)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddFileAttachment()", pFileName);
            return !HasDistilleryDoc && _psDoc.DoAddFileAttach(pPage, pX, pY, pFileName, pIsHidden) != null;
        }

        // 176's DigSigTab calls it for the PostScript route (page 0, the translated rectangle). As with
        // AddFileAttach, the engine document (148's IPSDoc.DoAddDigSig) makes the signature field, and nothing
        // is asked of it while a distillery document is set.
        public bool AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription)
        {
            PushbuttonPub.log.Debug("SDK.PubDoc.AddDigSig()", pName);
            return !HasDistilleryDoc && _psDoc.DoAddDigSig(pPage, pX1, pY1, pX2, pY2, pName, pDescription) != null;
        }


        public void AddShxText(string pShxFont, string pText, int pPage, float pX, float pY, float pScale, TextData pData)
        {
            _psDoc.DoAddSHXText(pShxFont, pText, pPage, pX, pY, pScale, pData);
        }

        /// <summary>
        /// This is the engine's input-file count; the page accessors below take an index into the
        /// same input-file list.
        /// </summary>
        public int GetPageCount() { return _psDoc.InputFileCount(); }
        /// <summary>
        /// The height comes from that input file's job options, and 0 is returned when the engine
        /// has no file at pPage.
        /// </summary>
        public double GetPageHeight(int pPage)
        {
            ABrewFile file = _psDoc.DoGetInputFile(pPage);
            if (file != null)
                return file.GetJobOptions().GetHeight();
            return 0;
        }

        /// <summary>
        /// Like GetPageHeight, this returns 0 when no input file exists at the index.
        /// </summary>
        public double GetPageWidth(int pPage)
        {
            ABrewFile file = _psDoc.DoGetInputFile(pPage);
            if (file != null)
                return file.GetJobOptions().GetWidth();
            return 0;
        }

        /// <summary>
        /// Returns null, not an empty string, when no input file exists at pPage.
        /// </summary>
        public string GetPsFileName(int pPage)
        {
            ABrewFile file = _psDoc.DoGetInputFile(pPage);
            if (file != null)
                return file.GetFileName();
            return null;
        }
        /// <summary>
        /// The returned index is the one GetPageHeight, GetPageWidth and GetPsFileName accept.
        /// </summary>
        public int GetPageNumber(string pPsFileName)
        {
            return _psDoc.DoGetInputFile(pPsFileName).GetIndex();
        }
        /// <summary>
        /// A negative page applies the setting to every input file; with pPage -1 and three files,
        /// files 0, 1 and 2 are all changed. A non-negative index changes only that file and is
        /// ignored when no file exists there.
        /// </summary>
        public void SetPageTransparentcy(int pPage, string pBlendMode, double pAlpha)
        {
            if (pPage < 0)
            {
                for (int i = 0; i < _psDoc.InputFileCount(); i++)
                {
                    var file = _psDoc.DoGetInputFile(i);
                    file.GetJobOptions().SetPageTransparentcy(pBlendMode, pAlpha);
                }
            }
            else
            {
                var file = _psDoc.DoGetInputFile(pPage);
                if (file != null)
                    file.GetJobOptions().SetPageTransparentcy(pBlendMode, pAlpha);
            }
        }

        public void SetDocView(string pKey, string pValue)
        {
            _psDoc.SetDocView(pKey, pValue);
        }

        /// <summary>
        /// With a distillery document, the enum's int value goes to DistilleryDocs for the text.
        /// Otherwise each listed result maps to a localized string, and any value without a case
        /// gets the Unknown text.
        /// </summary>
        public string EnumToString(PbSaveAsResultEnu pEnum)
        {
            if (HasDistilleryDoc)
                return DistilleryDocs.GetErrorString((int)pEnum);
            switch (pEnum)
            {
                case PbSaveAsResultEnu.StartValue:
                    return CoreLoc.Translated.PbSaveAsResultEnu_StartValue;
                case PbSaveAsResultEnu.SaveAsSuccessful:
                    return CoreLoc.Translated.PbSaveAsResultEnu_StartValue;
                case PbSaveAsResultEnu.NoPsFiles:
                    return CoreLoc.Translated.PbSaveAsResultEnu_NoPsFiles;
                case PbSaveAsResultEnu.ConverterNotAvail:
                    return CoreLoc.Translated.PbSaveAsResultEnu_ConverterNotAvail;
                case PbSaveAsResultEnu.FileTypeNotAvail:
                    return CoreLoc.Translated.PbSaveAsResultEnu_FileTypeNotAvail;
                case PbSaveAsResultEnu.CreateTempTargetPsFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_CreateTempTargetPsFailed;
                case PbSaveAsResultEnu.AddingJobOptionsFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_AddingJobOptionsFailed;
                case PbSaveAsResultEnu.AddingPsFileFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_AddingPsFileFailed;
                case PbSaveAsResultEnu.AddingPdfMarksFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_AddingPdfMarksFailed;
                case PbSaveAsResultEnu.ConverterFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_ConverterFailed;
                case PbSaveAsResultEnu.DeleteExistingTargetFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_DeleteExistingTargetFailed;
                case PbSaveAsResultEnu.MoveToTargetFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_MoveToTargetFailed;
                case PbSaveAsResultEnu.ViewerNotInstalled:
                    return CoreLoc.Translated.PbSaveAsResultEnu_ViewerNotInstalled;
                case PbSaveAsResultEnu.NotRegisteredFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_NotRegisteredFailed;
                case PbSaveAsResultEnu.BlankTargetFileName:
                    return CoreLoc.Translated.PbSaveAsResultEnu_BlankTargetFileName;
                case PbSaveAsResultEnu.RegSettingsNotFound:
                    return CoreLoc.Translated.PbSaveAsResultEnu_RegSettingsNotFound;
                case PbSaveAsResultEnu.UserCancel:
                    return CoreLoc.Translated.PbSaveAsResultEnu_UserCancel;
                default:
                    return CoreLoc.Translated.PbSaveAsResultEnu_Unknown;
            }
        }
        /// <summary>
        /// pPage is one-based when looking up the file name: pPage 1 reads input file 0. A missing
        /// file gives a null name. The bookmark gets pPage unchanged, and a destination named
        /// pTitle is added with the rectangle corners narrowed to float.
        /// </summary>
        public void AddSnapshotViewBookmark(string pTitle, int pCount, int pColor, int pStyle, int pPage, double pX1, double pY1, double pX2, double pY2)
        {
            var file = _psDoc.DoGetInputFile(pPage - 1)?.FileName;
            _psDoc.GetBookmarks().AddSnapshotView(pTitle, pCount, pColor, pStyle, pPage, pX1, pY1, pX2, pY2);
            _psDoc.AddDestination(file, pTitle, new System.Drawing.PointF((float)pX1, (float)pY1), new System.Drawing.PointF((float)pX2, (float)pY2), 0);
        }

        public void AddLinkToFileBookmark(string pTitle, int pColor, int pStyle, int pPage, string pFile)
        {
            _psDoc.GetBookmarks().AddLinkToFile(pTitle, pColor, pStyle, pPage, pFile);
        }

        /// <summary>
        /// With addDestination, a destination named pTitle is added at the zero rectangle, and the
        /// engine receives pPage - 1 in the page position. For example, pPage 3 uses input file 2
        /// and index 2.
        /// </summary>
        public void AddJumpToPageBookmark(string pTitle, int pCount, int pColor, int pStyle, int pPage, bool addDestination = false)
        {
            _psDoc.GetBookmarks().AddJumpToPage(pTitle, pCount, pColor, pStyle, pPage);
            if (addDestination)
            {
                var file = _psDoc.DoGetInputFile(pPage - 1)?.FileName;
                _psDoc.AddDestination(file, pTitle, new System.Drawing.PointF(0, 0), new System.Drawing.PointF(0, 0), pPage - 1);
            }            
        }

        public void AddHyperlinkBookmark(string pTitle, int pCount, int pColor, int pStyle, int pPage, string pUrl)
        {
            _psDoc.GetBookmarks().AddHyperlink(pTitle, pCount, pColor, pStyle, pPage, pUrl);
        }

        /// <summary>
        /// The caller's delegate is turned into the Windows utilities ConvertFileEvent type,
        /// wrapped, and registered with the engine converter for pFileType. The return value is
        /// whatever the converter reports.
        /// </summary>
        public bool OverrideSupportedFileType(int pFileType, ConvertFileEvent pEvent)
        {
            var e = new ConvertFileEventWrapper(new Mirilix.Windows.Utilities.Plugin.ConvertFileEvent(pEvent)); // the wrapper takes 044's copy of this delegate
            return _psDoc.GetUtils().GetConverter().DoOverrideSupportedFileType(pFileType, e);
        }
        /// <summary>
        /// The offset is kept in the engine document; this property only reads and writes it there.
        /// </summary>
        public int PageOffset
        {
            get { return _psDoc.GetPageOffset(); }
            set { _psDoc.SetPageOffset(value); }
        }
        /// <summary>
        /// This property is write-only; the value is only stored in the engine.
        /// </summary>
        public int StampPage { set => _psDoc.SetStampPage(value); }
        public string UserEnteredPassword { get => _psDoc.GetUserEnteredPassword(); set => _psDoc.SetUserEnteredPassword(value); }

        public bool HasPostProcessTasks()
        {
            return _psDoc.HasPostProcessTasks();
        }

        /// <summary>
        /// This is the same object as _psDoc, exposed to the assembly only.
        /// </summary>
        internal Mirilix.Brewery.PsDoc BreweryPsDoc => _psDoc;


        /// <summary>
        /// Keys and values come back as two arrays paired by position; for keys [a, b] and values
        /// [1, 2] the result is {a: 1, b: 2}. The loop runs over the key count, so the values array
        /// must be at least as long, and a repeated key makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public Dictionary<string,string> GetCustomInfo()
        {
            var ret = new Dictionary<string, string>();
            var keys = _psDoc.GetCustomInfoKeys();
            var values = _psDoc.GetCustomInfoValues();
            var end = keys.Length;
            for (var i = 0; i < end; i++)
                ret.Add(keys[i], values[i]);
            return ret;
        }

        public void ReverseInputFiles(int reverseIndex)
        {
            _psDoc.ReverseInputFiles(reverseIndex);
        }

        public void AddHyperlink(System.Drawing.Color pColor, string pUrl, System.Drawing.Color pTargetColor, System.Drawing.Color pRestoreColor, bool pDrop)
        {
            _psDoc.AddHyperlink(pColor, pUrl, pTargetColor, pRestoreColor, pDrop);
        }
        public void AddHyperlinkTarget(System.Drawing.Color pColor, System.Drawing.Color pRestoreColor)
        {
            _psDoc.AddHyperlinkTarget(pColor, pRestoreColor);
        }

        /// <summary>
        /// This is true exactly while DistilleryDocs holds a non-null object.
        /// </summary>
        public bool HasDistilleryDoc => _distilleryDocs != null;

        public IDistilleryDocuments DistilleryDocs { get => _distilleryDocs; set => _distilleryDocs = value; }

        /// <summary>
        /// This goes through BreweryPsDoc, which is the same engine document as _psDoc.
        /// </summary>
        public void ClearPostProcessData() => BreweryPsDoc.ClearPostProcessData();
    }

    /// <summary>
    /// Wraps one engine annotation and the appearance stream taken from it at construction. Every
    /// drawing and text call below writes to that single stream. The constructor is internal, so
    /// only code in this assembly creates instances.
    /// </summary>
    public class PubDocAnnotation : MarshalByRefObject
    {
        private BrewAnnot m_oAnnotation;
        private AppearanceStream m_oApStream;

        /// <summary>
        /// Requests the "/N" appearance stream, the normal appearance in PDF annotation terms, with
        /// origin 0,0 and the annotation's own width, height and rotation. A null pAnnotation
        /// throws NullReferenceException.
        /// </summary>
        internal PubDocAnnotation(BrewAnnot pAnnotation)
        {
            m_oAnnotation = pAnnotation;
            m_oApStream = m_oAnnotation.DoGetAppearanceStream("/N", 0, 0, pAnnotation.GetWidth(),
                pAnnotation.GetHeight(), pAnnotation.GetApRotation());
        }

        #region drawing

        /// <summary>
        /// Width and height are turned into corner coordinates. For x 10, y 20, width 100 and
        /// height 50, the stream receives 10, 20, 110, 70.
        /// </summary>
        public void SetAPBox(double x, double y, double width, double height)
        {
            m_oApStream.SetAPBox(x, y, x + width, y + height);
        }

        /// <summary>
        /// The six values are forwarded in the order given; SetCM and SetTM below do the same for
        /// their own stream calls.
        /// </summary>
        public void SetAPMatrix(double a, double b, double c, double d, double e, double f)
        {
            m_oApStream.SetAPMatrix(a, b, c, d, e, f);
        }

        public void SetCM(double a, double b, double c, double d, double e, double f)
        {
            m_oApStream.SetCM(a, b, c, d, e, f);
        }

        public void SetTM(double a, double b, double c, double d, double e, double f)
        {
            m_oApStream.SetTM(a, b, c, d, e, f);
        }

        /// <summary>
        /// Color components are forwarded as given; this wrapper neither scales nor checks their
        /// range.
        /// </summary>
        public void SetColorStroke(double red, double green, double blue)
        {
            m_oApStream.SetColorStroke(red, green, blue);
        }

        public void SetColorFill(double red, double green, double blue)
        {
            m_oApStream.SetColorFill(red, green, blue);
        }

        public void SetGrayStroke(double gray)
        {
            m_oApStream.SetGrayStroke(gray);
        }

        public void SetGrayFill(double gray)
        {
            m_oApStream.SetGrayFill(gray);
        }

        public void SetPenWidth(double width)
        {
            m_oApStream.SetPenWidth(width);
        }

        /// <summary>
        /// The int reaches the stream's line cap unchanged; this wrapper checks no range.
        /// </summary>
        public void SetLineCap(int lineStyle)
        {
            var lineCap = 0;
            try
            {
                lineCap = (int)lineStyle;
            }
            catch (Exception)
            {
                
            }
            m_oApStream.SetLineCap(lineCap);

        }

        /// <summary>
        /// As with SetLineCap, the caller's int is forwarded to the stream unchanged.
        /// </summary>
        public void SetLineJoin(int pLineJoin)
        {
            var lineJoin = 2;
            try
            {
                lineJoin = (int)pLineJoin;
            }
            catch (Exception)
            {

            }
            m_oApStream.SetLineJoin(lineJoin);


        }

        /// <summary>
        /// The two points arrive as object and are unboxed to PointF. A null or any other type
        /// throws inside the try, and that exception, or one from SetAxialGradient itself, is
        /// swallowed, so no gradient is set and the caller is not told.
        /// </summary>
        public void SetAxialGradientFill(object p1, object p2, System.Drawing.Color c1, System.Drawing.Color c2, bool pOutline)
        {
            try
            {
                m_oApStream.SetAxialGradient((System.Drawing.PointF)p1, (System.Drawing.PointF)p2, c1, c2, pOutline);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The blend mode is passed as a plain int, and pen and brush opacity are set separately
        /// along with the knockout flag.
        /// </summary>
        public void SetGraphicsState(int pBlendMode, double penAlpha, double brushAlpha, bool textKnockout)
        {
            var blend = 0;
            try
            {
                blend = (int)pBlendMode;
            }
            catch (Exception)
            {

            }
            m_oApStream.SetGraphicsState(blend, penAlpha, brushAlpha, textKnockout);
            
        }

        public void DrawMoveTo(double x, double y)
        {
            m_oApStream.DrawMoveTo(x, y);
        }

        public void DrawLineTo(double x, double y)
        {
            m_oApStream.DrawLineTo(x, y);
        }

        public void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            m_oApStream.DrawCurveTo(x1, y1, x2, y2, x3, y3);
        }

        public void DrawCurveToB(double x1, double y1, double x3, double y3)
        {
            m_oApStream.DrawCurveToB(x1, y1, x3, y3);
        }

        public void DrawCurveToE(double x2, double y2, double x3, double y3)
        {
            m_oApStream.DrawCurveToE(x2, y2, x3, y3);
        }

        public void DrawClosePath()
        {
            m_oApStream.DrawClosePath();
        }

        public void DrawRect(double x, double y, double width, double height)
        {
            m_oApStream.DrawRect(x, y, width, height);
        }

        public void Stroke(bool closePath)
        {
            m_oApStream.Stroke(closePath);
        }

        public void Fill(bool andStroke, bool nonZeroWidening)
        {
            m_oApStream.Fill(andStroke, nonZeroWidening);
        }

        public void Clip(bool nonZeroWidening)
        {
            m_oApStream.Clip(nonZeroWidening);
        }


        public void TextBegin(double x, double y, string fontName, double fontSize)
        {
            m_oApStream.TextBegin(x, y, fontName, fontSize);
        }

        /// <summary>
        /// The render mode is forwarded as the caller's int, together with spacing, horizontal
        /// scale, leading and rise, in one stream call.
        /// </summary>
        public void TextBeginEx(double x, double y, string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int pRender, double rise)
        {
            var render = 0;
            try
            {
                render = (int)pRender;
            }
            catch (Exception)
            {

            }
            m_oApStream.TextBeginEx(x, y, fontName, fontSize, charSpace, wordSpace, horiScale, leading, render, rise);
        }
        public void TextMoveTo(double x, double y)
        {
            m_oApStream.TextMoveTo(x, y);
        }
        public void TextFont(string fontName, double fontSize)
        {
            m_oApStream.TextFont(fontName, fontSize);
        }
        /// <summary>
        /// This takes the same spacing and render arguments as TextBeginEx but no position.
        /// </summary>
        public void TextFontEx(string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int pRender, double rise)
        {
            var render = 0;
            try
            {
                render = (int)pRender;
            }
            catch (Exception)
            {

            }
            m_oApStream.TextFontEx(fontName, fontSize, charSpace, wordSpace, horiScale, leading, render, rise);
        }
        /// <summary>
        /// The caller's int is forwarded to the stream's text render setting unchanged.
        /// </summary>
        public void TextRender(int pRender)
        {
            var render = 0;
            try
            {
                render = (int)pRender;
            }
            catch (Exception)
            {

            }
            m_oApStream.TextRender(render);
        }
        public void TextWrite(string text)
        {
            m_oApStream.TextWrite(text);
        }
        /// <summary>
        /// The leading value is handed to the stream along with the text, in the same call.
        /// </summary>
        public void TextWrite(string text, double leading)
        {
            m_oApStream.TextWrite(text, leading);
        }
        public void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise)
        {
            m_oApStream.TextWriteEx(text, charSpace, wordSpace, horiScale, rise);
        }
        public void TextWriteNextLn(string text)
        {
            m_oApStream.TextWriteNextLn(text);
        }
        public void TextWriteFormat(string text)
        {
            m_oApStream.TextWriteFormat(text);
        }
        public void TextWriteLns(string text)
        {
            m_oApStream.TextWriteLns(text);
        }
        public void TextEnd()
        {
            m_oApStream.TextEnd();
        }
        /// <summary>
        /// The inline and non-inline image calls go to two different stream methods, PutImageInline
        /// and DoPutImage.
        /// </summary>
        public void PutImageInline(string fileName)
        {
            m_oApStream.PutImageInline(fileName);
        }
        public void PutImage(string fileName)
        {
            m_oApStream.DoPutImage(fileName);
        }
        /// <summary>
        /// This is forwarded to the stream; the wrapper keeps no count of pushes against
        /// PopGraphicsState calls.
        /// </summary>
        public void PushGraphicsState()
        {
            m_oApStream.PushGraphicsState();
        }
        public void PopGraphicsState()
        {
            m_oApStream.PopGraphicsState();
        }
        /// <summary>
        /// The command string reaches the stream as given; nothing here checks or escapes it.
        /// </summary>
        public void UserCommand(string command)
        {
            m_oApStream.UserCommand(command);
        }

        #endregion
    }
}
