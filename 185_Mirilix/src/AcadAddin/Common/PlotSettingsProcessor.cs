/*
 * Reads AutoCAD page setups (PlotSettings objects) and copies their fields into PlotSettingsData
 * records. It also reads and writes the plot-transparency flag of a named setup. Process and
 * Process(file) rebuild a cached list from a database's plot settings dictionary, and GetAllData
 * hands that list out. GetPlotTransparency and SetPlotTransparency search the cached list first,
 * so it holds entries only after a Process call. Databases are opened through DatabaseMonitor,
 * where an empty name stands for the current open document. Exceptions are logged, and the public
 * methods return null, false or nothing instead of throwing.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Mirilix.Interop.acad;
using Mirilix.Core.Logger;
using Mirilix.Windows.Utilities.Plugin;
using SelviDex;
using System.Linq;

namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// Holds one cache of converted page setups that each Process call replaces; the transparency
    /// methods read and update that cache, and they also work directly on the active document's
    /// current layout.
    /// </summary>
    class PlotSettingsProcessor : IPlotSettingsReader
    {
        /// <summary>
        /// Cleared and refilled by GetPlotSettings(Database). GetAllData returns this same list
        /// object, so changes made through it, such as in SetPlotTransparency, land in the cache
        /// itself.
        /// </summary>
        private List<PlotSettingsData> m_oPlotSettings;

        public PlotSettingsProcessor()
            : base()
        {
            m_oPlotSettings = new List<PlotSettingsData>();
        }

        #region IPlotSettingsReader
        public IList<string> PlotConfigNames()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get PlotSettings Data by File name by pPlotSetup name
        /// </summary>
        public PlotSettingsData GetPlotSettings(string pFileName, string pPlotSetup)
        {
            try
            {
                // The monitor, and the database it opened, are disposed as soon as the conversion
                // returns.
                using (var dMonitor = new DatabaseMonitor(pFileName))
                {
                    // A missing setup name makes GetPlotSetting return null. ConvertToPSD then
                    // fails on its first member access, and the catch logs the exception so the
                    // method returns null.
                    using var plotSetting = GetPlotSetting(pPlotSetup, dMonitor.Database);
                    // Only strings, numbers and flags are copied into the result, so it stays
                    // usable after the copied PlotSettings is disposed at the end of this block.
                    return ConvertToPSD(plotSetting, pFileName);
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            return null;
        }
        #endregion IPlotSettingsReader

        #region IDrawingProcessor

        /// <summary>
        /// Gets the page settings for current open file
        /// </summary>
        public void Process()
        {
            try
            {
                //Get the settings for the current open document
                using (var dMonitor = new DatabaseMonitor(String.Empty))
                {
                    GetPlotSettings(dMonitor.Database);
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        #endregion IDrawingProcessor

        #region Private Functions
        /// <summary>
        /// Converts AutoCAD Plotsettings to a plot setting data
        /// </summary>
        private static PlotSettingsData ConvertToPSD(PlotSettings pPlotSettings, string pFileName)
        {
            // Builds a new record on every call and never returns null; any failure surfaces as an
            // exception to the caller.
            var plotSettingsData = new PlotSettingsData();
            plotSettingsData.FileName = pFileName;
            plotSettingsData.PlotConfigName = pPlotSettings.PlotSettingsName;
            plotSettingsData.ConfigName = pPlotSettings.PlotConfigurationName;
            plotSettingsData.CanonicalMediaName = pPlotSettings.CanonicalMediaName;
            // Paper width and height are taken as stored, without regard to the plot rotation.
            plotSettingsData.Width = pPlotSettings.PlotPaperSize.X;
            plotSettingsData.Height = pPlotSettings.PlotPaperSize.Y;
            var plotRot = Utilities.ConvertPlotRotation(pPlotSettings);
            plotSettingsData.PlotRotation = (int)plotRot;
            plotSettingsData.PlotType = (int)pPlotSettings.PlotType;
            plotSettingsData.CenterPlot = pPlotSettings.PlotCentered;

            // The origin is stored unchanged for 0 and 180 degrees, but its axes are swapped for
            // 90 and 270. For example, an origin of (5, 10) at Degrees090 is stored as PlotOriginX
            // = 10 and PlotOriginY = 5.
            var plotOrigin = pPlotSettings.PlotOrigin;
            switch (pPlotSettings.PlotRotation)
            {
                case PlotRotation.Degrees000:
                case PlotRotation.Degrees180:
                    plotSettingsData.PlotOriginX = plotOrigin.X;
                    plotSettingsData.PlotOriginY = plotOrigin.Y;
                    break;
                case PlotRotation.Degrees090:
                case PlotRotation.Degrees270:
                    plotSettingsData.PlotOriginX = plotOrigin.Y;
                    plotSettingsData.PlotOriginY = plotOrigin.X;
                    break;
            }

            plotSettingsData.UseStandardScale = pPlotSettings.UseStandardScale;
            plotSettingsData.StandardScale = (int)pPlotSettings.StdScaleType;
            plotSettingsData.Numerator = pPlotSettings.CustomPrintScale.Numerator;
            plotSettingsData.Denominator = pPlotSettings.CustomPrintScale.Denominator;
            plotSettingsData.PaperUnits = (int)pPlotSettings.PlotPaperUnits;
            plotSettingsData.PlotWithPlotStyles = pPlotSettings.PlotPlotStyles;
            plotSettingsData.StyleSheet = pPlotSettings.CurrentStyleSheet;
            plotSettingsData.ShowPlotStyles = pPlotSettings.ShowPlotStyles;
            plotSettingsData.PlotHidden = pPlotSettings.PlotHidden;
            plotSettingsData.PlotViewportsFirst = pPlotSettings.DrawViewportsFirst;
            plotSettingsData.PlotWithLineweights = pPlotSettings.PrintLineweights;
            plotSettingsData.PlotTransparency = pPlotSettings.PlotTransparency;
            plotSettingsData.ScaleLineweights = pPlotSettings.ScaleLineweights;
            plotSettingsData.PlotViewportBorders = pPlotSettings.PlotViewportBorders;
            // The window corners are copied whatever the PlotType, so they carry values even when
            // the setup does not plot a window.
            plotSettingsData.LowerLeftX = pPlotSettings.PlotWindowArea.MinPoint.X;
            plotSettingsData.LowerLeftY = pPlotSettings.PlotWindowArea.MinPoint.Y;
            plotSettingsData.UpperRightX = pPlotSettings.PlotWindowArea.MaxPoint.X;
            plotSettingsData.UpperRightY = pPlotSettings.PlotWindowArea.MaxPoint.Y;
            plotSettingsData.ViewToPlot = pPlotSettings.PlotViewName;
            return plotSettingsData;
        }

        #region Plot Transparency

        /// <summary>
        /// Returns false when nothing matches or when anything throws. A null name throws on
        /// StartsWith, and the catch logs it and returns false. The prefix tests are ordinal-free
        /// default StartsWith calls and are case-sensitive.
        /// </summary>
        public bool GetPlotTransparency(string pageSetupName)
        {
            bool plotTransparency = false;
            try
            {
                var settionFind = false;
                if (pageSetupName.StartsWith("Native") || pageSetupName.StartsWith("Custom") || pageSetupName.StartsWith("Global"))
                {
                    // Names with these prefixes read the current space's layout of the current
                    // document. If GetNativePageSetup returns null, the property access throws,
                    // and the result is logged as false.
                    return GetNativePageSetup(String.Empty).PlotTransparency;
                }
                else
                {
                    //Find Options on plot configuration data page
                    var plotSettingsData = GetAllData().ToList<PlotSettingsData>();
                    // Cached entries come before the active document's own setups, so the first
                    // name match in that order wins. A same-named setup cached from another file
                    // is therefore chosen over the active document's.
                    plotSettingsData.AddRange(GetApplicationPlotSettings());
                    foreach (PlotSettingsData data in plotSettingsData) //only look for the settings that match those in the custom plot boxes
                    {
                        // Only a setup whose name equals the requested name is used.
                        if (pageSetupName == data.PlotConfigName)
                        {
                            plotTransparency = data.PlotTransparency;
                            settionFind = true;
                            break;
                        }
                    }
                    // As a last resort, the flag is read from the current layout, but only when
                    // that layout's name equals the requested name.
                    if (!settionFind)
                    {
                        settionFind = GetPlotTransparencyOnLayout(pageSetupName, ref plotTransparency);
                    }
                }
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(null, "Failed to get PlotTransparency setting ", ex);
            }
            return plotTransparency;
        }

        /// <summary>
        /// Opens the active document's current layout for reading. When the layout's name differs,
        /// it reports not found with false. Otherwise it copies the layout into a fresh
        /// PlotSettings and reads the flag from it. The read-only transaction loses nothing when it
        /// is left uncommitted on the early return.
        /// </summary>
        private bool GetPlotTransparencyOnLayout(string pageSetupName, ref bool plotTransparency)
        {
            bool settingFound = false;
            var curDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = curDoc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) //start the Autocad transaction
            {
                var acLayMgr = LayoutManager.Current;
                var acLayObj = tr.GetObject(acLayMgr.GetLayoutId(acLayMgr.CurrentLayout), OpenMode.ForRead) as Layout;
                if (acLayObj.LayoutName != pageSetupName) //TEST#1851 Identify the Layout to get
                {
                    plotTransparency = false;
                    return false;
                }

                var pageSettings = new PlotSettings(acLayObj.ModelType);
                pageSettings.CopyFrom(acLayObj);
                plotTransparency = pageSettings.PlotTransparency;
                settingFound = true;
                tr.Commit();
            }
            return settingFound;
        }

        /// <summary>
        /// Writes the flag into the current layout of the active document, but only when that
        /// layout's name equals pageSetupName. It returns whether the layout matched.
        /// </summary>
        private bool SetPlotTransparencyOnLayout(string pageSetupName, bool value)
        {
            bool settingFound = false;
            var curDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = curDoc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) //start the Autocad transaction
            {
                var acLayMgr = LayoutManager.Current;
                var acLayObj = tr.GetObject(acLayMgr.GetLayoutId(acLayMgr.CurrentLayout), OpenMode.ForRead) as Layout;
                if (acLayObj.LayoutName != pageSetupName) //TEST#1851 Identify the Layout to get
                {
                    return false;
                }

                // The layout's settings are copied into a standalone PlotSettings, changed there,
                // and then copied back onto the layout.
                var pageSettings = new PlotSettings(acLayObj.ModelType);
                pageSettings.CopyFrom(acLayObj);
                pageSettings.PlotTransparency = value;
                settingFound = true;
                // The layout was opened ForRead, so it must be upgraded to write before CopyFrom
                // can change it; modifying a read-opened object throws.
                acLayObj.UpgradeOpen();
                acLayObj.CopyFrom(pageSettings);
                tr.Commit();
            }
            return settingFound;
        }

        /// <summary>
        /// Sets the flag on the layout that belongs to the current space of the current document.
        /// The transaction is committed even when no block table record or layout is found, and in
        /// that case nothing is changed.
        /// </summary>
        private void SetNativePlotTransparency(bool value)
        {
            using (var dMonitor = new DatabaseMonitor(String.Empty))
            using (Transaction tr = dMonitor.Database.TransactionManager.StartTransaction())
            {
                var btr = tr.GetObject(dMonitor.Database.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                if (btr != null)
                {
                    var layout = tr.GetObject(btr.LayoutId, OpenMode.ForWrite) as Layout;
                    if (layout != null)
                    {
                        var pageSettings = new PlotSettings(layout.ModelType);
                        pageSettings.CopyFrom(layout);
                        pageSettings.PlotTransparency = value;
                        layout.CopyFrom(pageSettings);
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Only the "Native" prefix writes to the current space's layout, while GetPlotTransparency
        /// also treats "Custom" and "Global" names that way. When no cached entry matches, the
        /// current layout is changed only if its name equals pageSetupName.
        /// </summary>
        public void SetPlotTransparency(string pageSetupName, bool value)
        {
            try
            {
                var settionFind = false;
                if (pageSetupName.StartsWith("Native")) //Setup for Acad Native Config.
                {
                    // This sets the flag on the current space's layout, which GetPlotTransparency
                    // reads for "Native" names, and the search below still runs afterward.
                    SetNativePlotTransparency(value);
                }
                // Only the cache is searched here, unlike GetPlotTransparency, which also reads
                // the active document's setups.
                var plotSettingsData = GetAllData();
                foreach (PlotSettingsData data in plotSettingsData) //only look for the settings that match those in the custom plot boxes
                {
                    if (pageSetupName == data.PlotConfigName)
                    {
                        // This changes only the in-memory record; the drawing keeps its old value
                        // for this setup.
                        data.PlotTransparency = value;
                        settionFind = true;
                        break;
                    }
                }
                if (!settionFind)
                {
                    settionFind = SetPlotTransparencyOnLayout(pageSetupName, value);
                }
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(null, "Failed to update PlotTransparency setting ", ex);
            }
        }

        #endregion Plot Transparency

        /// <summary>
        /// Same as Process() except that the given file is opened instead of the current document.
        /// </summary>
        public void Process(string pFileName)
        {
            try
            {
                //Get the settings for the given document
                using (var dMonitor = new DatabaseMonitor(pFileName))
                {
                    GetPlotSettings(dMonitor.Database);
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }

        }

        /// <summary>
        /// Get the Plot Settings Data from the Database.
        /// </summary>
        private void GetPlotSettings(Database db)
        {
            // Clearing first means each call replaces the cache rather than adding to it.
            m_oPlotSettings.Clear();
            // The transaction only reads, and it is disposed without a commit.
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                DBDictionary plotDict = (DBDictionary)tr.GetObject(db.PlotSettingsDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in plotDict)
                {
                    var psKey = entry.Key;
                    var psID = entry.Value;

                    // Dictionary entries that are not PlotSettings are skipped.
                    PlotSettings ps = tr.GetObject(psID, OpenMode.ForRead) as PlotSettings;

                    if (ps != null)
                    {
                        // Every record gets the database's file name, which identifies its source
                        // drawing.
                        var data = ConvertToPSD(ps, db.Filename);
                        if (data != null)
                        {
                            m_oPlotSettings.Add(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the plot settings of the active document
        /// </summary>
        private List<PlotSettingsData> GetApplicationPlotSettings()
        {

            // Reads the same dictionary as GetPlotSettings(Database), but from the active
            // document, and returns a new list without touching the cache.
            var plotSettingsData = new List<PlotSettingsData>();

            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary plotDict = (DBDictionary)tr.GetObject(db.PlotSettingsDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in plotDict)
                {
                    var psKey = entry.Key;
                    var psID = entry.Value;

                    PlotSettings ps = tr.GetObject(psID, OpenMode.ForRead) as PlotSettings;

                    if (ps != null)
                    {
                        var data = ConvertToPSD(ps, db.Filename);
                        if (data != null)
                        {
                            plotSettingsData.Add(data);
                        }
                    }
                }
            }
            return plotSettingsData;
        }

        /// <summary>
        /// Gets the named plot settings from the database.
        /// Returns null if they do not exist.
        /// </summary>
        private PlotSettings GetPlotSetting(string pPlotSetup, Database pDatabase)
        {
            // A copy of the PlotSettings opened in this transaction is returned, so it stays usable
            // after the transaction is disposed.
            using (Transaction tr = pDatabase.TransactionManager.StartTransaction())
            {
                // The lookup is guarded by Contains, so a name that is not in the dictionary
                // returns null rather than throwing from GetAt.
                var dbDict = (DBDictionary)tr.GetObject(pDatabase.PlotSettingsDictionaryId, OpenMode.ForRead);
                if (dbDict.Contains(pPlotSetup))
                {
                    var id = dbDict.GetAt(pPlotSetup);
                    var psMatch = tr.GetObject(id, OpenMode.ForRead) as PlotSettings;
                    // The copy is built with the same ModelType as the source. Its name is
                    // assigned separately after CopyFrom.
                    var psCopy = new PlotSettings(psMatch.ModelType);
                    psCopy.CopyFrom(psMatch);
                    psCopy.PlotSettingsName = psMatch.PlotSettingsName;
                    // The returned object is not database-resident, and the caller owns it;
                    // GetPlotSettings(string, string) disposes it with a using declaration.
                    return psCopy;
                }
            }
            return null;
        }

        /// <summary>
        /// Passes the opened database and a fixed dictionary name to Utilities.GetCustomPageSetup.
        /// It returns null if opening the file or the lookup throws.
        /// </summary>
        public string[] GetCustomPageSetup(string pFileName)
        {
            try
            {
                using (var dMonitor = new DatabaseMonitor(pFileName))
                {
                    return Utilities.GetCustomPageSetup(dMonitor.Database, "BBSI_Plots");
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            return null;
        }

        /// <summary>
        /// Layout derives from PlotSettings, so the current space's layout is converted directly.
        /// Its FileName is left empty. Null is returned when the current space has no layout or on
        /// any exception.
        /// </summary>
        public PlotSettingsData GetNativePageSetup(string pFileName)
        {
            try
            {
                using (var dMonitor = new DatabaseMonitor(pFileName))
                {
                    using (Transaction tr = dMonitor.Database.TransactionManager.StartTransaction())
                    {
                        var btr = tr.GetObject(dMonitor.Database.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                        if (btr != null)
                        {
                            var layout = tr.GetObject(btr.LayoutId, OpenMode.ForRead) as Layout;
                            if (layout != null)
                            {
                                return ConvertToPSD(layout, String.Empty);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            return null;
        }

        #region Non Implemented Functions

        public IList<PlotSettingsData> IntersectsWith(string pLayoutName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the live cache rather than a copy. It is empty until a Process call fills it,
        /// and the next Process call clears it.
        /// </summary>
        public IList<PlotSettingsData> GetAllData()
        {
            
            return m_oPlotSettings;
        }

        #endregion Non Implemented Functions
        #endregion Private Functions

        #region IDisposable Members

        public void Dispose()
        {
            throw new NotImplementedException();
        }
#endregion
        #region IDrawingProcessor<PlotSettingsData> Members

        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        #endregion
        #region IProcessor Members

        public string Name
        {
            get { return "PlotSettingsProcessor"; }
        }

        #endregion
    }
}
