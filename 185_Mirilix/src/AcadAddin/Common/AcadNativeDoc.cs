/*
 * Opens a drawing file through a DatabaseMonitor and answers host queries about it: page type,
 * stored page-setup data, plot-setting updates, layout objects, system variables and lists of
 * sheet or view names. NativeDocumentFactory builds an AcadNativeDocument with the add-in version
 * and calls Process(fileName) on it. That creates the monitor, which every database-backed member
 * then reads. Process or OpenDoc must run before those members, because they dereference the
 * monitor without a null check. The catching members log any exception and return null, false,
 * default(T) or an empty list rather than rethrowing.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.PlottingServices;
using Mirilix.Core.Logger;
using Mirilix.Windows.Utilities.Plugin;
using Mirilix.Interop.acad;
using SelviDex;
using DateTime = System.DateTime;
using PlotRotation = Autodesk.AutoCAD.DatabaseServices.PlotRotation;

#endregion

namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// Hands the add-in version to each document it creates, so the version-specific task names
    /// built in FilterSheets and GetViews match this add-in.
    /// </summary>
    internal class NativeDocumentFactory : IDocumentFactory, IDrawingProcessor<NativeDocumentData>, IDisposable
    {
        #region Variables

        /// <summary>
        /// Version text supplied at construction and passed unchanged into every AcadNativeDocument
        /// this factory creates.
        /// </summary>
        private string m_sAddinVersion;

        #endregion

        #region Constructor(s)/Destructor

        public NativeDocumentFactory(string pVersion)
        {
            this.m_sAddinVersion = pVersion;
        }

        #endregion

        #region IDocumentFactory Members

        /// <summary>
        /// The document is built, then Process opens the file's database, so the returned object is
        /// ready for queries. An exception from opening is not caught here and reaches the caller.
        /// </summary>
        public ANativeDoc CreateNativeDocument(string pFileName, APlugin pPlugin)
        {
            var oDoc = new AcadNativeDocument(pPlugin, this.m_sAddinVersion);
            oDoc.Process(pFileName);
            return oDoc;
        }

        #endregion

        #region IDrawingProcessor<NativeDocumentData> Members

        public void Process()
        {
            throw new NotImplementedException();
        }

        public void Process(string pFileName)
        {
            throw new NotImplementedException();
        }

        public IList<NativeDocumentData> IntersectsWith(string pLayoutName)
        {
            throw new NotImplementedException();
        }

        public IList<NativeDocumentData> GetAllData()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fixed identifier for this processor, independent of any opened file.
        /// </summary>
        public string Name
        {
            get { return "DocumentFactory"; }
        }

        #endregion
    }

    /// <summary>
    /// Wraps one opened drawing database at a time and maps the host's document calls onto it. The
    /// name constants below are matched by FilterSheets.
    /// </summary>
    internal class AcadNativeDocument : ANativeDoc, IDrawingProcessor<NativeDocumentData>, IDisposable
    {
        #region Constants

        /// <summary>
        /// Prefix for log scope names, e.g. FilterSheets logs
        /// "Mirilix.AcadAddin.Common.AcadNativeDocument.FilterSheets(All Layouts)".
        /// </summary>
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.AcadNativeDocument.";

        // Native Sheet Names
        private const string MODEL_SPACE = "MODEL";
        /// <summary>
        /// Returned by CurrentPageType whenever the active layout is not the model layout.
        /// </summary>
        private const string PAPER_SPACE = "PAPER";
        /// <summary>
        /// This and the next constant are passed through FilterSheets unchanged, as a one-item
        /// list.
        /// </summary>
        private const string CURRENT_LAYOUT_TAB = "*CURRENT TAB*";
        private const string LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";
        /// <summary>
        /// The two model filters ask the layout task with false, while the two layout filters
        /// below, as well as null and empty, ask it with true.
        /// </summary>
        private const string MODEL_LAYOUTS = "Model and Layouts";
        private const string MODEL_LAYOUTS_BY_NAME = "Model and Layouts by Name";
        private const string ALL_LAYOUTS = "All Layouts";
        private const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        private const string ALL_VIEWS = "All Model Views";
        private const string ALL_VIEWS_BY_NAME = "All Views by Name";
        /// <summary>
        /// Prepended to each view name by FilterSheets, e.g. a view named North becomes
        /// "VIEW=North". The Views property lists the same names without it.
        /// </summary>
        private const string VIEW_PREFIX = "VIEW=";

        #endregion

        #region Variables

        /// <summary>
        /// Only stored and returned through CurrentSheetName. Nothing in this class reads it from
        /// or writes it to the database.
        /// </summary>
        private string m_sCurrentSheetName;
        /// <summary>
        /// Null until Process or OpenDoc runs. Each of those calls disposes the previous monitor
        /// and replaces it, so only one file is held open at a time.
        /// </summary>
        private DatabaseMonitor m_oDatabaseMonitor;
        /// <summary>
        /// Holds the layout found by the most recent successful QueryType lookup, overwritten on
        /// each one.
        /// </summary>
        private Layout m_oActiveLayout;
        private string m_sAddinVersion;

        #endregion

        #region Constructor(s)/Destructor

        public AcadNativeDocument(APlugin pPlugin, string pVersion) : base(pPlugin)
        {
            this.m_sAddinVersion = pVersion;
        }

        #endregion

        #region ANativeDoc Abstract Members

        public override string CurrentPageType
        {
            get
            {
                // The active layout is looked up on every read rather than cached, so the answer
                // follows tab changes in the database.
                Layout oLayout = Utilities.GetActiveLayout(m_oDatabaseMonitor.Database);
                if (oLayout.ModelType)
                    return MODEL_SPACE;
                return PAPER_SPACE;
            }
        }

        /// <summary>
        /// Reads the page-setup entry stored under pKey. Any exception is logged and null is
        /// returned instead.
        /// </summary>
        public override string[] GetNativeData(string pKey)
        {
            try
            {
                return Utilities.GetCustomPageSetup(m_oDatabaseMonitor.Database, pKey);
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(e);
            }

            return null;
        }

        public override bool SetNativeData(string pKey, string[] pData)
        {
            try
            {
                // The extended data read here is handed, together with the key and values, to
                // UpdatePlotSettings, whose result becomes the return value. Any exception yields
                // false.
                ResultBuffer oResBuf = Utilities.GetXData(m_oDatabaseMonitor.Database);
                return Utilities.UpdatePlotSettings(m_oDatabaseMonitor.Database, oResBuf, pKey, pData);
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(e);
            }

            return false;
        }

        /// <summary>
        /// pType is matched case-insensitively against three names. Each match resolves a Layout,
        /// stores it in m_oActiveLayout and converts its AcadObject with As&lt;T&gt;. For example,
        /// ("layout", "Sheet1") takes the third branch with name Sheet1. An unknown pType returns
        /// default(T). Because End sits in finally, every Begin is closed, on early returns and on
        /// exceptions alike.
        /// </summary>
        public override T QueryType<T>(string pType, params string[] pArgs)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "QueryType<" + typeof(T) + ">(" + pType + ", pArgs)");
                if (String.Compare( "ActiveLayout", pType, true ) == 0)
                {
                    m_oActiveLayout = Utilities.GetActiveLayout(m_oDatabaseMonitor.Database);
                    return Interop.acad.Utilities.As<T>(m_oActiveLayout.AcadObject);
                }
                if (String.Compare( "ModelSpace", pType, true ) == 0)
                {
                    m_oActiveLayout = Utilities.GetModelSpaceLayout(m_oDatabaseMonitor.Database);
                    return Interop.acad.Utilities.As<T>(m_oActiveLayout.AcadObject);
                }
                // The length check keeps a "Layout" request with no name from indexing an empty
                // array; it falls through to default(T) instead. Arguments after the first are
                // ignored.
                if (String.Compare( "Layout", pType, true ) == 0 && pArgs.Length > 0)
                {
                    var sLayoutName = pArgs[0];
                    m_oActiveLayout = Utilities.GetLayout(m_oDatabaseMonitor.Database, sLayoutName);
                    return Interop.acad.Utilities.As<T>(m_oActiveLayout.AcadObject);
                }                
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(e);
            }
            finally
            {
                PushbuttonPub.log.End();
            }

            return default(T);
        }

        public override object GetVariable(string pKey)
        {
            try
            {
                // Reads the value from the running application's system variables, not from the
                // monitored file's database. Any exception yields null.
                return Application.GetSystemVariable(pKey);
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(e);
            }

            return null;
        }

        #endregion

        #region IDrawingProcessor<NativeDocumentData> Members

        public void Process()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The old monitor is disposed before being replaced, so reprocessing does not leave the
        /// previous file held open.
        /// </summary>
        public void Process(string pFileName)
        {
            if(m_oDatabaseMonitor != null)
                m_oDatabaseMonitor.Dispose();

            m_oDatabaseMonitor = new DatabaseMonitor(pFileName);
        }

        public IList<NativeDocumentData> IntersectsWith(string pLayoutName)
        {
            throw new NotImplementedException();
        }

        public IList<NativeDocumentData> GetAllData()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ANativeDoc Members

        public override void Dispose()
        {
            // The null check lets Dispose run on a document that was never opened.
            if(m_oDatabaseMonitor != null)
                m_oDatabaseMonitor.Dispose();
        }
        
        public override bool Initialize(object pCadDoc)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens the file in the same way as Process. An exception from the DatabaseMonitor
        /// constructor is not caught, so true is returned only after the file opened.
        /// </summary>
        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            if(m_oDatabaseMonitor != null)
                m_oDatabaseMonitor.Dispose();

            m_oDatabaseMonitor = new DatabaseMonitor(pFileName);
            return true;
        }

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            throw new NotImplementedException();
        }

        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)

        {
            throw new NotImplementedException();
        }

        public override bool CloseDoc(bool pSave)
        {
            m_oDatabaseMonitor.Dispose();
            
            return true;
        }

        public override bool ReleaseDoc()
        {
            m_oDatabaseMonitor.Dispose();
            return true;
        }

        public override bool ExeCmd(string pCmd, string pArgs)
        {
            throw new NotImplementedException();
        }

        public override int SheetCount
        {
            get { throw new NotImplementedException(); }
        }

        public override string GetSheetName(int pSheetNum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Plain stored value, with no link to the database's actual current layout.
        /// </summary>
        public override string CurrentSheetName
        {
            get { return m_sCurrentSheetName; }
            set { m_sCurrentSheetName = value; }
        }

        public override PbWindowStateEnu WindowState
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gives the database's file name once a file is open, and an empty string before that.
        /// </summary>
        public override string FullName
        {
            get
            {
                if (m_oDatabaseMonitor != null)
                    return m_oDatabaseMonitor.Database.Filename;
                return string.Empty;
            }
        }

        /// <summary>
        /// Drops the folder and extension from the database file name, e.g. Plans\A101.dwg gives
        /// "A101". Empty before a file is opened.
        /// </summary>
        public override string Name
        {
            get
            {
                if (m_oDatabaseMonitor != null)
                    return Path.GetFileNameWithoutExtension(m_oDatabaseMonitor.Database.Filename);
                return string.Empty;
            }
        }

        public override bool IsActive
        {
            get { throw new NotImplementedException(); }
        }

        public override bool Refresh()
        {
            throw new NotImplementedException();
        }

        public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
        {
            throw new NotImplementedException();
        }

        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2,
                                          string sLayout)
        {
            throw new NotImplementedException();
        }

        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Expands a sheet-filter name into a list of concrete names. The result is never null: if
        /// the task is missing, or an exception is thrown before assignment, the caller gets an
        /// empty list.
        /// </summary>
        public override List<string> FilterSheets(string pSheetFilter)
        {
            var sData = new List<string>();

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "FilterSheets(" + pSheetFilter + ")");
                // The task name is built from the add-in version, as "Acad" + version + "Layout".
                // If no task is registered under that name or it is not an ILayoutReader, the
                // as-cast gives null and the layout cases return an empty list.
                var oProcessor = TaskFactory<LayoutData>.GetTask("Acad" + m_sAddinVersion + "Layout") as ILayoutReader;

                switch (pSheetFilter)
                {
                    case "":
                    case null:
                    case ALL_LAYOUTS:
                    case ALL_LAYOUTS_BY_NAME:
                        if (oProcessor != null)
                        {
                            oProcessor.Process(m_oDatabaseMonitor.Database, true);
                            IList<LayoutData> oData = oProcessor.GetAllData();
                            // Only the layout names are kept, in the order the task reports them.
                            sData = oData.Select(layout => layout.Name).ToList();
                        }
                        break;

                    case MODEL_LAYOUTS:
                    case MODEL_LAYOUTS_BY_NAME:
                        if (oProcessor != null)
                        {
                            oProcessor.Process(m_oDatabaseMonitor.Database, false);
                            IList<LayoutData> oData = oProcessor.GetAllData();
                            sData = oData.Select(data => data.Name).ToList();
                        }
                        break;
                    case ALL_VIEWS:
                    case ALL_VIEWS_BY_NAME:
                        // View filters list the prefixed view names, so callers can tell views
                        // from layouts.
                        sData = GetViews(VIEW_PREFIX);
                        break;
                    case CURRENT_LAYOUT_TAB:
                    case LAST_ACTIVE_LAYOUT_TAB:
                    case MODEL_SPACE:
                    // Any other filter, including the named tab keywords and MODEL, is treated as
                    // a literal sheet name and returned as its own one-item list.
                    default:
                        sData.Add(pSheetFilter);
                        break;
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(e);
            }
            finally
            {
                PushbuttonPub.log.End();
            }

            return sData;
        }

        /// <summary>
        /// Lists the names reported by the version-specific view task, each preceded by pPrefix.
        /// The result is empty when no task is registered or an exception is logged.
        /// </summary>
        private List<string> GetViews(string pPrefix)
        {
            List<string> sData = new List<string>();
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "GetViews(" + pPrefix + ")");
                // The name follows the same pattern as the layout task, ending in "View" instead.
                // No interface cast is applied, so any task found is used.
                var oProcessor = TaskFactory<ViewData>.GetTask("Acad" + m_sAddinVersion + "View");
                if (oProcessor != null)
                {
                    oProcessor.Process(m_oDatabaseMonitor.Database);
                    IList<ViewData> oData = oProcessor.GetAllData();
                    sData = oData.Select(view => pPrefix + view.Name).ToList();
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(e);
            }
            finally
            {
                PushbuttonPub.log.End();
            }

            return sData;
        }

        /// <summary>
        /// Same names as the view filters in FilterSheets, but with no prefix.
        /// </summary>
        public override List<string> Views
        {
            get
            {
                List<string> sData = GetViews(string.Empty);
                return sData;
            }
        }

        #endregion

        #region IDrawingProcessor<NativeDocumentData> Members

        /// <summary>
        /// Implemented explicitly so this fixed identifier does not clash with the public Name
        /// property, which returns the file name.
        /// </summary>
        string IDrawingProcessor<NativeDocumentData>.Name
        {
            get { return "NativeDocument"; }
        }

        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
