/*
 * Reads page setups from drawing files and turns each one into a PlotSettingsData record. Each
 * public entry point that reads a file opens its own DatabaseMonitor and disposes it before
 * returning, so no database stays open between calls. Process walks the whole plot settings
 * dictionary into a list that GetAllData then returns, while GetPlotSettings with a setup name,
 * GetNativePageSetup and GetCustomPageSetup return one result directly. Exceptions are logged; the
 * single-result methods then return null, and Process leaves whatever it added before the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Utilities.Plugin;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    class PlotSettingsProcessor : IPlotSettingsReader
    {
        //---------------------------------------
        //  Members
        //---------------------------------------
        private List<PlotSettingsData> m_oPlotSettings;

        //---------------------------------------
        //  Constructors
        //---------------------------------------
        public PlotSettingsProcessor()
        {
            // Created empty so GetAllData returns an empty list, not null, before Process has run.
            m_oPlotSettings = new List<PlotSettingsData>();
        }

        //---------------------------------------
        //  Methods
        //---------------------------------------
        public PlotSettingsData GetPlotSettings( string pFileName, string pPlotSetup )
        {
            // Opens the file, copies the named setup and converts the copy, which the using
            // declaration disposes after conversion. A name missing from the dictionary makes
            // GetPlotSetting return null, ConvertToPSD then throws on it, and that exception is
            // logged and null returned.
            try
            {
                using ( DatabaseMonitor monitor = new DatabaseMonitor( pFileName ) )
                {
                    using Autodesk.AutoCAD.DatabaseServices.PlotSettings autoCADPlotSetting = GetPlotSetting( pPlotSetup, monitor.Database );
                    return ConvertToPSD( autoCADPlotSetting, pFileName );
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }

            return null;
        }

        //---------------------------------------
        //  IDrawingProcessor
        //---------------------------------------
        public void Process()
        {
            try
            {
                // Same as Process(string) except that String.Empty is handed to DatabaseMonitor as
                // the file name.
                using (DatabaseMonitor monitor = new DatabaseMonitor(String.Empty))
                {
                    GetPlotSettings(monitor.Database);
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
        }

        // To convert the Autodesk Plot Configuration data struct to the PbPDF plot config data struct
        private static PlotSettingsData ConvertToPSD( 
            Autodesk.AutoCAD.DatabaseServices.PlotSettings pPlotSettings, 
            string pFileName )
        {
            // Fields are copied one to one, enumerations are stored as their integer values, and
            // only the plot origin is altered according to the rotation.
            PlotSettingsData result = new PlotSettingsData();

            result.FileName = pFileName;
            result.PlotConfigName = pPlotSettings.PlotSettingsName;
            result.ConfigName = pPlotSettings.PlotConfigurationName;
            result.CanonicalMediaName = pPlotSettings.CanonicalMediaName;

            result.Width = pPlotSettings.PlotPaperSize.X;
            result.Height = pPlotSettings.PlotPaperSize.Y;

            // Rotation goes through Utilities into the interop enumeration and is stored as that
            // enum's integer, whereas PlotType and the other enums below cast the AutoCAD value
            // directly.
            Mirilix.Interop.acad.AcPlotRotation rotation = Utilities.ConvertPlotRotation( pPlotSettings );
            result.PlotRotation = (int)rotation;
            result.PlotType = (int)pPlotSettings.PlotType;
            result.CenterPlot = pPlotSettings.PlotCentered;

            Point2d plotOrigin = pPlotSettings.PlotOrigin;
            // For 90 and 270 degrees the origin's X and Y are swapped, so an origin of (10, 25) is
            // stored as PlotOriginX 25 and PlotOriginY 10; 0 and 180 degrees keep it as it is.
            switch ( pPlotSettings.PlotRotation )
            {
                case Autodesk.AutoCAD.DatabaseServices.PlotRotation.Degrees090:
                case Autodesk.AutoCAD.DatabaseServices.PlotRotation.Degrees270:
                    result.PlotOriginX = plotOrigin.Y;
                    result.PlotOriginY = plotOrigin.X;
                    break;
                case Autodesk.AutoCAD.DatabaseServices.PlotRotation.Degrees180:
                default:
                    result.PlotOriginX = plotOrigin.X;
                    result.PlotOriginY = plotOrigin.Y;
                    break;
            }

            result.UseStandardScale = pPlotSettings.UseStandardScale;
            result.StandardScale = (int)pPlotSettings.StdScaleType;
            // The custom scale is copied even when UseStandardScale is true, so readers must check
            // that flag to know which scale applies.
            result.Numerator = pPlotSettings.CustomPrintScale.Numerator;
            result.Denominator = pPlotSettings.CustomPrintScale.Denominator;

            result.PaperUnits = (int)pPlotSettings.PlotPaperUnits;
            result.PlotWithPlotStyles = pPlotSettings.PlotPlotStyles;
            result.StyleSheet = pPlotSettings.CurrentStyleSheet;
            result.ShowPlotStyles = pPlotSettings.ShowPlotStyles;
            result.PlotHidden = pPlotSettings.PlotHidden;

            result.PlotViewportsFirst = pPlotSettings.DrawViewportsFirst;
            result.PlotWithLineweights = pPlotSettings.PrintLineweights;
            result.ScaleLineweights = pPlotSettings.ScaleLineweights;
            result.PlotViewportBorders = pPlotSettings.PlotViewportBorders;

            // The plot window is stored as its lower-left and upper-right corners.
            result.LowerLeftX = pPlotSettings.PlotWindowArea.MinPoint.X;
            result.LowerLeftY = pPlotSettings.PlotWindowArea.MinPoint.Y;
            result.UpperRightX = pPlotSettings.PlotWindowArea.MaxPoint.X;
            result.UpperRightY = pPlotSettings.PlotWindowArea.MaxPoint.Y;

            result.ViewToPlot = pPlotSettings.PlotViewName;

            return result;
        }

        #region IDrawingProcessor Members


        public void Process( string pFileName )
        {
            try
            {
                // The monitor is disposed when the using block ends, so the stored records must
                // not depend on the database staying open.
                using (DatabaseMonitor monitor = new DatabaseMonitor(pFileName))
                {
                    GetPlotSettings(monitor.Database);
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }

        }

        private void GetPlotSettings( Database db )
        {
            // Cleared first so each call replaces the previous file's results instead of adding to
            // them.
            m_oPlotSettings.Clear();

            using (Transaction tx = db.TransactionManager.StartTransaction())
            {
                // Objects are only opened for read and the transaction ends without Commit, so the
                // drawing is left unchanged.
                DBDictionary dictionary = (DBDictionary)tx.GetObject(db.PlotSettingsDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry element in dictionary)
                {
                    string key = element.Key;
                    ObjectId value = element.Value;
                    // Dictionary entries that are not PlotSettings objects give null from the 'as'
                    // cast and are skipped.
                    Autodesk.AutoCAD.DatabaseServices.PlotSettings dbObject = tx.GetObject(value, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.PlotSettings;

                    if (dbObject != null)
                    {
                        // Each record carries db.Filename, the path of the database being read.
                        PlotSettingsData psd = ConvertToPSD(dbObject, db.Filename);
                        if (psd != null)
                        {
                            m_oPlotSettings.Add(psd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A copy of the object is returned, detached from the database, so its properties can
        /// be read after the transaction ends.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.PlotSettings GetPlotSetting( string pPlotSetup, Database pDatabase )
        {
            using ( Transaction transaction = pDatabase.TransactionManager.StartTransaction() )
            {
                DBDictionary plotSettingsDictionary = (DBDictionary)transaction.GetObject( pDatabase.PlotSettingsDictionaryId, OpenMode.ForRead );
                // A name not in the dictionary returns null without opening any entry.
                if ( plotSettingsDictionary.Contains( pPlotSetup ) )
                {
                    ObjectId plotSettingsId = plotSettingsDictionary.GetAt( pPlotSetup );
                    Autodesk.AutoCAD.DatabaseServices.PlotSettings dbObject = transaction.GetObject( plotSettingsId, OpenMode.ForRead ) as Autodesk.AutoCAD.DatabaseServices.PlotSettings;
                    if ( dbObject == null )
                        return null;
                    // The copy takes the same ModelType and CopyFrom fills the rest; after the
                    // transaction ends the caller owns the copy and must dispose it.
                    Autodesk.AutoCAD.DatabaseServices.PlotSettings copy = new Autodesk.AutoCAD.DatabaseServices.PlotSettings( dbObject.ModelType );
                    copy.CopyFrom( dbObject );
                    return copy;
                }
            }

            return null;
        }

        public string[] GetCustomPageSetup( string pFileName )
        {
            try
            { 
                using ( DatabaseMonitor monitor = new DatabaseMonitor( pFileName ) )
                {
                    // Reads the setup list under the fixed key 'BBSI_Plots', whereas the document
                    // class lets the caller choose the key.
                    return Utilities.GetCustomPageSetup( monitor.Database, "BBSI_Plots" );
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }
            
            return null;
        }

        public PlotSettingsData GetNativePageSetup( string pFileName )
        {
            try
            {
                using ( DatabaseMonitor monitor = new DatabaseMonitor( pFileName ) )
                {
                    using ( Transaction tx = monitor.Database.TransactionManager.StartTransaction() )
                    {
                        // get the current space block record
                        BlockTableRecord model = tx.GetObject( monitor.Database.CurrentSpaceId,
                                                               OpenMode.ForRead ) as BlockTableRecord;
                        // and its current layout
                        if ( model != null )
                        {
                            // CurrentSpaceId names the block of the space current in the file and
                            // its LayoutId gives the matching Layout, which derives from
                            // PlotSettings and so converts like any setup.
                            Layout layout = tx.GetObject( model.LayoutId, OpenMode.ForRead ) as Layout;
                            if ( layout != null )
                            {
                                // Unlike the other paths, this record gets an empty FileName.
                                return ConvertToPSD( layout, string.Empty );
                            }
                        }
                    }
                }
            }
            catch ( Exception ex ) { PushbuttonPub.log.Err( null, null, ex ); }

            // Null when the current space has no block record or layout, or when an exception was
            // logged.
            return null;
        }

        #endregion

        #region IDrawingProcessor Members


        /// <summary>
        /// Returns the live list rather than a copy, so a later Process call clears and refills
        /// what an earlier caller holds.
        /// </summary>
        public IList<PlotSettingsData> GetAllData()
        {
            return m_oPlotSettings;
        }

        #endregion

        #region IDrawingProcessor Members
        public string Name
        {
            get { return "PlotSettingsProcessor"; }
        }
        #endregion
    }
}
