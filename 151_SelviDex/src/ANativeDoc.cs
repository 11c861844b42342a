/*
 * Defines the base class through which the publishing code drives a document open in a host
 * application. Subclasses implement opening, closing and releasing the document, listing and
 * filtering sheets, plotting sheets into a PubDoc, picking points and rectangles, and reading or
 * writing native data. Virtual members supply defaults, and several richer overloads forward to a
 * simpler abstract overload. The page setup object and the selected page setup type together
 * decide what SelectedPageSetup reports.
 */
using Mirilix.Plugin.Localization;
using SelviDex;
using System;
using System.Collections.Generic;
using System.Xml;

namespace SelviDex
{
    /// <summary>
    /// Derives from MarshalByRefObject, so across application domains callers reach the document
    /// through a proxy; IDisposable is implemented with an empty virtual Dispose for subclasses to
    /// fill.
    /// </summary>
    public abstract class ANativeDoc : MarshalByRefObject, IDisposable
    {
        #region Fields

        protected APageSetup m_oPageSetup;
        protected PbWindowStateEnu m_eWindowState;
        protected APlugin m_oPlugin;
        protected pbPageSetupTypeEnu m_SelectedPageSetupType;

        public string ExportFilePath = null;

        #endregion Fields

        #region CTOR

        /// <summary>
        /// Logs the construction, keeps the plugin and starts with no page setup object and the
        /// normal window state.
        /// </summary>
        public ANativeDoc(APlugin pPlugin)
        {
            PushbuttonPub.log.Debug("SDK.ANativeDoc.ANativeDoc()","Constructor");
            m_oPlugin = pPlugin;
            m_oPageSetup = null;
            m_eWindowState = PbWindowStateEnu.pbNorm;
        }

        public abstract bool Initialize(Object pCadDoc);

        #endregion

        #region Abstract

        public abstract bool OpenDoc( ref Object pNativeApp, string pFileName );
        /// <summary>
        /// The base version drops the view-only flag and opens the document the ordinary way.
        /// </summary>
        public virtual bool OpenDoc(ref Object pNativeApp, string pFileName, bool pViewOnly)
        {
            return OpenDoc(ref pNativeApp, pFileName);
        }
        public abstract bool GetDoc(ref Object pNativeApp, ref Object pDoc );

        /// <summary>
        /// pXw and pOutFile may be null: PlotLayoutToPubDoc2 passes null for both.
        /// </summary>
        public abstract AddToPubDocResultEnu PlotLayoutToPubDoc(
            PubDoc pubDoc, 
            string[] pSheetNames, 
            JobOpts pJobOptions,
            bool pSilent, 
            bool pPlotByView,
            XmlTextWriter pXw,
            string pOutFile
            );
        /// <summary>
        /// A shorter entry point that forwards to PlotLayoutToPubDoc with no XML writer and no
        /// output file.
        /// </summary>
        public AddToPubDocResultEnu PlotLayoutToPubDoc2(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions,
                    bool pSilent, bool pPlotByView)
        {
            return PlotLayoutToPubDoc(pubDoc, pSheetNames, pJobOptions, pSilent, pPlotByView, null, null);
        }

        public abstract bool CloseDoc( bool pSave );

        public abstract bool ReleaseDoc();

        public abstract Int32 SheetCount { get; }

        public abstract String GetSheetName(Int32 pSheetNum);

        public abstract String CurrentSheetName { get; set; }
        public abstract String CurrentPageType { get; }

        public abstract PbWindowStateEnu WindowState { get; set; }
        public abstract String FullName { get; }
        public bool PrefixSheets { get; set; }
        public abstract String Name { get; }

        public abstract Boolean IsActive { get; }

        public abstract Boolean Refresh();

        public abstract Boolean GetPoint(out Double pXpos, out Double pYpos, String sLayout);
        /// <summary>
        /// The image, hot spot and bitmap scale arguments are ignored by the base version, which
        /// falls back to the layout-only overload.
        /// </summary>
        public virtual Boolean GetPoint(out Double pXpos, out Double pYpos, Object pImage,
                                        Object pHotSpot, Boolean pScaleBitmap, Double pBitmapScale, String sLayout)
        {
            return GetPoint(out pXpos, out pYpos, sLayout);
        }

        public abstract Boolean GetRectangle(out Double pX1, out Double pY1, out Double pX2, out Double pY2, String sLayout);
        /// <summary>
        /// Like the GetPoint overload above, this drops the image arguments and calls the abstract
        /// rectangle pick.
        /// </summary>
        public virtual Boolean GetRectangle(out Double pX1, out Double pY1, out Double pX2, out Double pY2, Object pImage,
                                            Object pHotSpot, Boolean pScaleBitmap, Double pBitmapScale, String sLayout)
        {
            return GetRectangle(out pX1, out pY1, out pX2, out pY2, sLayout);
        }

        public abstract String[] GetNativeData(String pKey);
        // The settings tabs (075, 080, 114, 141, 176, 225) call it to read saved settings from an exported file
        // (201's RevitNativeDoc overrides it). A document that keeps no settings file has none: null, which the
        // tabs take as "no saved settings".
        public virtual String[] GetNativeDataFromFile(String pKey, String pathName)
        {
            return null;
        }
        public abstract Boolean SetNativeData( String pKey, String[] pData );

        public abstract Boolean ExeCmd( String pCmd, String pArgs );

        public abstract Boolean TranslateCoordinates( Double pXpos, Double pYpos, out Double pX, out Double pY );

        /// <summary>
        /// The base version ignores its input, sets both outputs to 0 and reports success, so the
        /// additional translation has an effect only in a subclass that overrides it.
        /// </summary>
        public virtual Boolean TranslateCoordinates(Double pXpos, Double pYpos, out Double pX, out Double pY, Boolean doAdditionalTranslation)
        {
            pX = 0;
            pY = 0;
            return true;
        }

        /// <summary>
        /// Returns a new empty list on each call for documents without application page setups.
        /// </summary>
        public virtual List<ApplicationPageSetup> GetApplicationPageSetups()
        {
            return new List<ApplicationPageSetup>();
        }

        public virtual void ExportSelectedViews()
        {
            /* optional */
        }

        public virtual void ImportSelectedViews(string pathName)
        {
            /* optional */
        }
        #endregion Abstract

        #region Accessors & Mutators

        public APlugin Plugin
        {
            get
            {
                return m_oPlugin;
            }
        }

        public APageSetup PageSetup
        {
            get
            {
                return m_oPageSetup;
            }
        }

        /// <summary>
        /// The getter dereferences m_oPageSetup for any type other than the global one, but the
        /// constructor leaves it null, so a subclass must assign it before a non-global type is
        /// selected or read.
        /// </summary>
        public pbPageSetupTypeEnu SelectedPageSetup
        {
            get
            {
                if (m_SelectedPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
                {
                    return m_oPageSetup.PageSetupType;
                }
                return pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
            // Storing the value before the check means that even if Initialize throws, the getter
            // still follows the new selection; choosing the global type skips initializing the
            // page setup.
            set
            {
                m_SelectedPageSetupType = value;
                if (m_SelectedPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
                {
                    m_oPageSetup.Initialize(this, m_SelectedPageSetupType);
                }
            }
        }

        public virtual object GetVariable(string pKey)
        {
            return null;
        }
        #endregion Accessors & Mutators

        #region Virtual

        public virtual Boolean CheckDependencies()
        {
            return true;
        }

        /// <summary>
        /// Maps a plot result to its localized message; any value without a case, including values
        /// added to the enum later, gets the unknown-result text.
        /// </summary>
        public string EnumToString(AddToPubDocResultEnu pEnum) 
        {
            switch (pEnum)
            {
                case AddToPubDocResultEnu.pbWarnMissingDependency:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbWarnMissingDependency;
                case AddToPubDocResultEnu.pbWarnAcadPlotTypeNotSupportAnnotations:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations;
                case AddToPubDocResultEnu.pbAddToPubDocSuccessful:
                    return CoreLoc.Translated.PbSaveAsResultEnu_StartValue;
                case AddToPubDocResultEnu.pbUserCancelled:
                    return CoreLoc.Translated.PbSaveAsResultEnu_UserCancel;
                case AddToPubDocResultEnu.pbRuntimeError:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbRuntimeError;
                case AddToPubDocResultEnu.pbCreateMirilixComponentsFailed:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbCreateMirilixComponentsFailed;
                case AddToPubDocResultEnu.pbNativeAppActiveXFailure:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbNativeAppActiveXFailure;
                case AddToPubDocResultEnu.pbNativePlotSettingsNotExist:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbNativePlotSettingsNotExist;
                case AddToPubDocResultEnu.pbLocateAnnotationCoordSysFailed:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed;
                case AddToPubDocResultEnu.pbAcadSetPlotterSearchFolderFailed:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed;
                case AddToPubDocResultEnu.pbAcadSetPlotterFailed:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbAcadSetPlotterFailed;
                case AddToPubDocResultEnu.pbAcadSetMediaFailed:
                    return CoreLoc.Translated.PbSaveAsResultEnu_StartValue;
                case AddToPubDocResultEnu.pbAcadSetViewFailed:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbAcadSetViewFailed;
                case AddToPubDocResultEnu.pbAcadPsPrinterDriverNotAvail:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail;
                case AddToPubDocResultEnu.pbAddPstoPubDocFailed:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbAddPstoPubDocFailed;
                case AddToPubDocResultEnu.pbLayoutNotExist:
                    return CoreLoc.Translated.AddToPubDocResultEnu_pbLayoutNotExist;
                default:
                    return CoreLoc.Translated.PbSaveAsResultEnu_Unknown;
            }
        }

        //3D stuff
        public virtual bool ConvertToU3D(string pOutFile)
        {
            return false;
        }

        public virtual bool ConvertTo3DPDF(string pOutFile)
        {
            return false;
        }
        public virtual bool Copy3DToClipboard()
        {
            return false;
        }
        public virtual bool Set3DSettings()
        {
            return false;
        }

        /// <summary>
        /// Empty in the base class, so disposing releases nothing unless a subclass overrides it.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public virtual T QueryType<T>(string pType, params string[] pArgs) where T : class
        {
            return null;
        }
        #endregion Virtual

        public virtual String GetLocalizedSheetTypeName()
        {
            return "";
        }

        public virtual void PrePlot()
        {
        }

        /// <summary>
        /// A copy of the document's file beside the publication's temporary files, under the same extension,
        /// for converters that read the file rather than the open document. The caller deletes it.
        /// </summary>
        public virtual string CreateTempFile(PubDoc pubDoc)
        {
            // Example: a temporary name "job1.ps" and a FullName ending ".abc" give "job1.abc" in
            // the same folder as the temporary name; the copy overwrites any file already at that
            // path.
            string tempFileName = System.IO.Path.ChangeExtension(pubDoc.GetTempPsFileName(), System.IO.Path.GetExtension(FullName));
            System.IO.File.Copy(FullName, tempFileName, true);
            return tempFileName;
        }

        /// <summary>
        /// Each read returns a new empty list, so adding to it changes nothing in the document.
        /// </summary>
        public virtual List<string> Views
        {
            get { return new List<string>(); }
        }

        public abstract List<String> FilterSheets(String pSheetFilter);

    }
}
