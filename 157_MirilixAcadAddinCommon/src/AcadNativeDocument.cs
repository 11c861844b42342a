/*
 * Wraps one drawing database, held in a DatabaseMonitor, as the host framework's document object.
 * OpenDoc or Process opens a file after disposing any monitor opened before, and the other members
 * read from that same monitor. Page setup data is read and written through Utilities helpers keyed
 * by a string, and layouts are fetched by name, as model space or as the active layout, then
 * handed back through an As<T> conversion. Sheet filters are expanded into lists of layout or view
 * names by tasks looked up with the version string given to the constructor. Most members catch
 * and log exceptions and then return null, false, default or an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SelviDex;
using Mirilix.Utilities;
using Mirilix.Utilities.Plugin;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;


namespace Mirilix.AcadAddin.Common
{
    class AcadNativeDocument : ANativeDoc, IDrawingProcessor<NativeDocumentData>
    {
        /// <summary>
        /// Prefix for the names passed to the log's Begin calls, so each entry shows the full
        /// method name.
        /// </summary>
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.AcadNativeDocument.";

        /// <summary>
        /// MODEL and PAPER are the two values CurrentPageType returns; MODEL is also one of the
        /// filter strings FilterSheets passes through unchanged.
        /// </summary>
        private const string MODEL_SPACE = "MODEL";
        private const string PAPER_SPACE = "PAPER";
        /// <summary>
        /// Special filter names that FilterSheets returns as a one-item list, as it does any filter
        /// it does not recognise.
        /// </summary>
        private const string CURRENT_LAYOUT_TAB = "*CURRENT TAB*";
        private const string LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";
        /// <summary>
        /// Filter names FilterSheets matches exactly, case included; each plain name and its 'by
        /// Name' partner take the same branch.
        /// </summary>
        private const string MODEL_LAYOUTS = "Model and Layouts";
        private const string MODEL_LAYOUTS_BY_NAME = "Model and Layouts by Name";
        private const string ALL_LAYOUTS = "All Layouts";
        private const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        private const string ALL_VIEWS = "All Model Views";
        private const string ALL_VIEWS_BY_NAME = "All Views by Name";
        /// <summary>
        /// Put in front of each view name when a view filter is expanded, so a view named Front
        /// becomes 'VIEW=Front'; the Views property passes an empty prefix instead.
        /// </summary>
        private const string VIEW_PREFIX = "VIEW=";

        //---------------------------------------
        //  Private Members
        //---------------------------------------
        private String m_sCurrentSheetName;
        /// <summary>
        /// Owns the open database; it is replaced by OpenDoc and Process and disposed by CloseDoc,
        /// ReleaseDoc and Dispose. Most members read it without a null check, so a file must be
        /// opened before they are used; FullName and Name return an empty string while it is null.
        /// </summary>
        private DatabaseMonitor m_oDatabaseMonitor;
        /// <summary>
        /// Set by each QueryType branch that succeeds to the layout it returned.
        /// </summary>
        private Layout m_oActiveLayout;
        /// <summary>
        /// Version string placed into the task names 'Acad{0}Layout' and 'Acad{0}View', so its
        /// value decides which registered layout and view tasks are used.
        /// </summary>
        private string m_sAddinVersion;
        //---------------------------------------
        //  Public Methods
        //---------------------------------------
        public AcadNativeDocument( APlugin pPlugin, String pVersion ) : base( pPlugin ) 
        { 
            m_sAddinVersion = pVersion;
        }

        /// <summary>
        /// Returns PAPER unless the active layout of the open database is the model layout, in
        /// which case it returns MODEL.
        /// </summary>
        public override string CurrentPageType
        {
            get 
            {
                string retVal = PAPER_SPACE;
                Layout layout = Utilities.GetActiveLayout( m_oDatabaseMonitor.Database );
                if ( layout.ModelType )
                    retVal = MODEL_SPACE;
                return retVal;
            }
        }

        public override string[] GetNativeData(string pKey)
        {
            // Get the datastring from the native cad drawing
            string[] datastring = null;
            // An exception is logged and null returned, so callers must handle a null array.
            try
            {
                datastring = Utilities.GetCustomPageSetup( m_oDatabaseMonitor.Database, pKey );
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            return datastring;
        }

       public override bool SetNativeData(string pKey, string[] pData)
        {
            // Store the datastring to the native cad drawing
            try
            {
                // The drawing's existing xdata buffer is read first and passed to
                // UpdatePlotSettings with the key and data; that call's result is returned, and an
                // exception yields false.
                ResultBuffer rb = Utilities.GetXData( m_oDatabaseMonitor.Database );
                return Utilities.UpdatePlotSettings( m_oDatabaseMonitor.Database, rb, pKey, pData );
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            return false;
        }

        public override T QueryType<T>(string pType, params string[] pArgs)
        {
            try
            {
                PushbuttonPub.log.Begin( CLASS_NAME + "QueryType<" + typeof( T ) + ">(" + pType + ", pArgs)" );
                // Type names compare case-insensitively, so 'activelayout' also matches. An
                // unknown name, or 'Layout' with no arguments, falls through to default(T).
                if ( string.Compare( "ActiveLayout", pType, true ) == 0 )
                {
                    m_oActiveLayout = Utilities.GetActiveLayout( m_oDatabaseMonitor.Database );
                    return Mirilix.Interop.acad.Utilities.As<T>( m_oActiveLayout.AcadObject );
                }
                else if ( string.Compare( "ModelSpace", pType, true ) == 0 )
                {
                    m_oActiveLayout = Utilities.GetModelSpaceLayout( m_oDatabaseMonitor.Database );
                    return Mirilix.Interop.acad.Utilities.As<T>( m_oActiveLayout.AcadObject );
                }
                else if ( string.Compare( "Layout", pType, true ) == 0 && pArgs.Length > 0 )
                {
                    // Only the first argument is used as the layout name; any further arguments
                    // are ignored.
                    string layoutName = pArgs[ 0 ];
                    m_oActiveLayout = Utilities.GetLayout( m_oDatabaseMonitor.Database, layoutName );
                    return Mirilix.Interop.acad.Utilities.As<T>( m_oActiveLayout.AcadObject );
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            finally { PushbuttonPub.log.End(); }
            
            // Reached when no branch matched or when an exception was logged.
            return default(T);
        }

        public override object GetVariable(string pKey)
        {
            // Get the value of a drawing environment variable.
            try
            {
                // Reads the variable from the application rather than from the monitored database;
                // an unknown name or any other exception is logged and null returned.
                return Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable( pKey );
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            return null;
        }

        //---------------------------------------
        //  IDrawingProcessor
        //---------------------------------------
        public void Process( string pFileName )
        {
            // The previous monitor is disposed before the new one is made, so only one database is
            // held at a time.
            if ( m_oDatabaseMonitor != null )
            {
                m_oDatabaseMonitor.Dispose();
            }

            m_oDatabaseMonitor = new DatabaseMonitor( pFileName );
        }

        /// <summary>
        /// Does nothing when no document was opened by OpenDoc or Process.
        /// </summary>
        public override void Dispose()
        {
            if ( m_oDatabaseMonitor != null )
            {
                m_oDatabaseMonitor.Dispose();
            }
        }

        //---------------------------------------
        //  Public Methods
        //---------------------------------------
        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            // Same replacement as Process: any earlier database is disposed before the new file is
            // opened.
            if ( m_oDatabaseMonitor != null )
            {
                m_oDatabaseMonitor.Dispose();
            }

            m_oDatabaseMonitor = new DatabaseMonitor( pFileName );

            // Returns true whenever it gets here; an exception from the DatabaseMonitor
            // constructor propagates to the caller instead of turning into false.
            return true;
        }

        public override bool CloseDoc(bool pSave)
        {
            // Requires an open document, since the monitor is disposed without a null check.
            m_oDatabaseMonitor.Dispose();

            return true;
        }

        public override bool ReleaseDoc()
        {
            m_oDatabaseMonitor.Dispose();

            return true;
        }

        /// <summary>
        /// Plain stored value; this class neither sets nor reads it anywhere except through this
        /// property.
        /// </summary>
        public override string CurrentSheetName
        {
            get
            {
                return m_sCurrentSheetName;
            }
            set
            {
                m_sCurrentSheetName = value;
            }
        }

        public override string FullName
        {
            get 
            { 
                if ( m_oDatabaseMonitor != null )
                {
                    // Returns the database's full file path; Name below strips the folder and
                    // extension, so Plans\A1.dwg gives A1.
                    return m_oDatabaseMonitor.Database.Filename;
                }
  
                return string.Empty;
            }
        }

        public override String Name
        {
            get
            {
                if ( m_oDatabaseMonitor != null )
                {
                    return Path.GetFileNameWithoutExtension( m_oDatabaseMonitor.Database.Filename );
                }

                return string.Empty;
            }
        }

        public override  List<String> FilterSheets(String pSheetFilter)
        {
            List<String> layouts = new List<string>();

            try
            {
                PushbuttonPub.log.Begin( CLASS_NAME + "FilterSheets(" + pSheetFilter + ")" );
                // Check to see if the plugin for the version has been registered.
                ILayoutReader layoutReader = TaskFactory<LayoutData>.GetTask(String.Format("Acad{0}Layout", m_sAddinVersion)) as ILayoutReader;
                // When no layout task is registered for this version, layoutReader is null and
                // both layout branches return an empty list.
                switch ( pSheetFilter )
                {
                    // An empty filter is treated the same as All Layouts.
                    case "":
                    case ALL_LAYOUTS:
                    case ALL_LAYOUTS_BY_NAME:
                        if ( layoutReader != null )
                        {
                            // The boolean passed to Process is the only difference between the two
                            // layout branches: true for the All Layouts filters, false for the
                            // Model and Layouts filters; which layouts each value includes is
                            // decided by the reader.
                            layoutReader.Process<Database>(m_oDatabaseMonitor.Database, true);
                            IList<LayoutData> allLayouts = layoutReader.GetAllData();
                            layouts = allLayouts.Select( layout => layout.Name ).ToList();
                        }
                        break;

                    case MODEL_LAYOUTS:
                    case MODEL_LAYOUTS_BY_NAME:
                        if ( layoutReader != null )
                        {
                            layoutReader.Process<Database>(m_oDatabaseMonitor.Database, false);
                            IList<LayoutData> allLayouts = layoutReader.GetAllData();
                            layouts = allLayouts.Select( data => data.Name ).ToList();
                        }
                        break;

                    case ALL_VIEWS:
                    case ALL_VIEWS_BY_NAME:
                        // View names come back with the VIEW= prefix so they can be told apart
                        // from layout names.
                        layouts = GetViews( VIEW_PREFIX );
                        break;

                    case CURRENT_LAYOUT_TAB:
                    case LAST_ACTIVE_LAYOUT_TAB:
                    case MODEL_SPACE:
                    // Special tab names, MODEL and any other text are returned as a single entry,
                    // so a specific layout name passes through without any check that it exists.
                    default:
                        layouts.Add( pSheetFilter );
                        break;
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            finally { PushbuttonPub.log.End(); }

            // If an exception is logged the list is returned empty, because it is only replaced
            // after the reader's data has been read.
            return layouts;
        }

        /// <summary>
        /// Looks up the view task for the add-in version, runs it over the open database and maps
        /// each view to prefix plus name; a missing task or an exception gives an empty list.
        /// </summary>
        private List<String> GetViews( string pPrefix )
        {
            List<String> views = new List<string>();

            try
            {
                PushbuttonPub.log.Begin( CLASS_NAME + "GetViews(" + pPrefix + ")" );
                IDrawingProcessor<ViewData> viewProcessor = TaskFactory<ViewData>.GetTask(
                                                                String.Format( "Acad{0}View", m_sAddinVersion ) );
                if ( viewProcessor != null )
                {
                    viewProcessor.Process( m_oDatabaseMonitor.Database );
                    IList<ViewData> allViews = viewProcessor.GetAllData();
                    views = allViews.Select( view => { return pPrefix + view.Name; } ).ToList();
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            finally { PushbuttonPub.log.End(); }

            return views;
        }

        public override List<string> Views
        {
            get 
            {
                // The empty prefix gives bare view names, unlike the VIEW= entries FilterSheets
                // returns.
                List<string> viewsList = GetViews( string.Empty );
                return viewsList;
            }
        }

        #region IDrawingProcessor Members
        /// <summary>
        /// Explicit implementation, so this name is only seen through the IDrawingProcessor
        /// interface and does not clash with the document's Name property.
        /// </summary>
        string IDrawingProcessor<NativeDocumentData>.Name
        {
            get { return "NativeDocument"; }
        }
        #endregion
    }
}
