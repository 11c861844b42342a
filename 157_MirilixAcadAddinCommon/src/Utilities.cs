using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Mirilix.Interop.acad;
using SelviDex;
using System.IO;

namespace Mirilix.AcadAddin.Common
{
    public class Utilities
    {
        #region Class Constants

        public const string BBSI_PLOTS = "BBSI_Plots";
        public const string BBSI_PLT_SEL = "BBSI_PltSel";
        public const string MODEL = "Model";

        #endregion

        #region Document Opening and DataBase Acquisition

        /// <summary>
        /// Get an OPENED document database corresponding to the input filename
        /// </summary>
        /// <param name="pFileName">The file name corresponding to the database to get</param>
        /// <returns>If the input filename is empty, return the document database of the current active document.
        /// If the input filename is not opened, return NULL.</returns>
        private static Database GetOpenedDocumentDatabase(string pFileName)
        {
            if (String.IsNullOrEmpty(pFileName))
            {
                return AcadApp.DocumentManager.MdiActiveDocument.Database;
            }
            foreach (Autodesk.AutoCAD.ApplicationServices.Document dwg in AcadApp.DocumentManager)
            {
                if (String.Compare(pFileName, dwg.Name, true) == 0)
                {
                    return dwg.Database;
                }
            }
            return null;
        }

        /// <summary>
        /// This routine gets the Database for this document, It will open the document if needed.
        /// </summary>
        /// <param name="pFileName">The input file name</param>
        /// <param name="pNeedToClose">To indicate if the caller needs to close the database prior.</param>
        /// <returns>A new database handle.</returns>
        internal static Database GetDatabase(string pFileName, out bool pNeedToClose)
        {
            pNeedToClose = false;
            Database db = GetOpenedDocumentDatabase(pFileName);
            if (db == null)
            {
                db = new Database(false, true);
                try
                {
                    using (DwgCheckVariableMonitor dwgCheckMonitor = new DwgCheckVariableMonitor())
                    {
                        db.ReadDwgFile(pFileName, System.IO.FileShare.ReadWrite, true, String.Empty);
                    }
                }
                catch
                {
                    db.Dispose();
                    throw;
                }
                pNeedToClose = true;
            }
            return db;
        }


        #endregion

        internal static AcPlotRotation ConvertPlotRotation(PlotSettings pPlotSettings)
        {
            switch (pPlotSettings.PlotRotation)
            {
            case PlotRotation.Degrees000:
                return AcPlotRotation.ac0degrees;
            case PlotRotation.Degrees090:
                return AcPlotRotation.ac90degrees;
            case PlotRotation.Degrees180:
                return AcPlotRotation.ac180degrees;
            case PlotRotation.Degrees270:
                return AcPlotRotation.ac270degrees;
            default:
                return AcPlotRotation.ac0degrees;
            }
        }


        ///<summary>
        ///This method gets the layout found on the current tab that is selected (current layout). Returns null if the layout cannot be found.
        ///</summary>
        public static Layout GetActiveLayout(Database pDatabase)
        {
            using (Transaction tr = pDatabase.TransactionManager.StartTransaction())
            {
                String strCurrLayout = LayoutManager.Current.CurrentLayout;
                ObjectId layoutID = LayoutManager.Current.GetLayoutId(strCurrLayout);

                // HACK: There is a bug here in AutoCAD, during a plot using "Batch Plot", this code will fail and it 
                //       will simply return null.  This is a workable work around for the problem.
                BlockTableRecord ms = tr.GetObject(pDatabase.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                if (ms != null)
                {
                    return tr.GetObject(ms.LayoutId, OpenMode.ForWrite) as Layout;
                }
            }

            return null;
        }

        ///<summary>
        ///This method gets the Model space layout.  Returns null if no model space is found.
        ///</summary>
        public static Layout GetModelSpaceLayout(Database pDatabase)
        {
            using (Transaction trans = pDatabase.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable acBlkTbl;
                acBlkTbl = trans.GetObject(pDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                trans.GetObject(pDatabase.BlockTableId, OpenMode.ForWrite);

                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],OpenMode.ForWrite) as BlockTableRecord;

                return trans.GetObject(acBlkTblRec.LayoutId, OpenMode.ForWrite) as Layout;
            }
        }

        ///<summary>
        ///This method gets the layout with the given layout name.  Returns null if a layout with the exact name cannot be found..
        ///</summary>
        public static Layout GetLayout(Database pDatabase, string pLayoutName)
        {
            Transaction trans = pDatabase.TransactionManager.StartTransaction();
            using (trans)
            {
                // Open the Layout Dictionary for read
                DBDictionary acLyoutDict;
                acLyoutDict = (DBDictionary)trans.GetObject(pDatabase.LayoutDictionaryId, OpenMode.ForRead);

                foreach (DBDictionaryEntry item in acLyoutDict)
                {
                    Layout layout = trans.GetObject(item.Value, OpenMode.ForRead) as Layout;
                    if (layout != null)
                    {
                        if (String.Compare(layout.LayoutName, pLayoutName, true) == 0)
                        {
                            return layout;
                        }
                    }
                }
            }
            return null;
        }

        #region Custom Page Setup

        /// <summary>
        /// This method gets the custom page setup settings associated with "pKey".
        /// </summary>
        /// <param name="pDatabase"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static string[] GetCustomPageSetup(Database pDatabase, string pKey)
        {
            List<string> args = new List<string>();

            args = GetXData(pDatabase, pKey);
            if (args != null && args.Count > 0)
            {
                args.RemoveAt(0);
            }
            return args.ToArray();
        }

        public static List<string> GetXData(Database pDatabase, string pKey)
        {
            using (Transaction trans = pDatabase.TransactionManager.StartTransaction())
            {
                // Open the dictionary
                DBDictionary dict;
                dict = trans.GetObject(pDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;

                ResultBuffer buf = dict.GetXDataForApplication(pKey);
                List<string> args = new List<string>();

                if (buf != null)
                {
                    foreach (TypedValue entry in buf)
                    {
                        string item = entry.Value as string;
                        if (item != null)
                        {
                            args.Add(item);
                        }
                    }
                }
                return args;
            }
        }

        /// <summary>
        /// This routine extracts the XData from the database and returns it.
        /// </summary>
        /// <param name="pDatabase">The input database containing the XData of interest.</param>
        /// <returns>The XData extracted from the input database.</returns>
        public static ResultBuffer GetXData(Database pDatabase)
        {
            using (Transaction trans = pDatabase.TransactionManager.StartTransaction())
            {
                // Open the dictionary
                DBDictionary dict;
                dict = trans.GetObject(pDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;

                return dict.XData;
            }
        }

        /// <summary>
        /// This method saves the settings in "pSettings" under the custom page key "pRegName".
        /// </summary>
        /// <param name="pDatabase"></param>
        /// <param name="pBuf"></param>
        /// <param name="pRegName"></param>
        /// <param name="pSettings"></param>
        /// <returns></returns>
        public static bool UpdatePlotSettings(Database pDatabase, ResultBuffer pBuf, string pRegName, IList<String> pSettings)
        {
            try
            {
                using (Transaction trans = pDatabase.TransactionManager.StartTransaction())
                {
                    bool foundReg = false;

                    // Open the dictionary
                    DBDictionary dict;
                    dict = trans.GetObject(pDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;

                    // If key not found, add the settings to the named object
                    bool keyFound = false;  // if key match found
                    bool keyUpdated = false;

                    ResultBuffer newBuf = null;
                    int dataCount = 0;
                    if (pBuf != null)
                    {
                        newBuf = new ResultBuffer();

                        foreach (TypedValue entry in pBuf)
                        {
                            if (entry.TypeCode == 1001 && foundReg == true)
                            {
                                while (pSettings != null && dataCount < pSettings.Count)
                                {
                                    newBuf.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, pSettings[dataCount++]));
                                }
                                foundReg = false;
                            }
                            string item = entry.Value as string;

                            if (entry.TypeCode == 1001 && item != null && String.Compare(item, pRegName, true) == 0)
                            {
                                keyFound = true;
                                foundReg = true;
                                newBuf.Add(entry);
                            }
                            else if (foundReg == true)
                            {
                                if (entry.Value is string)
                                {
                                    if (dataCount < pSettings.Count)
                                    {
                                        newBuf.Add(new TypedValue((int)entry.TypeCode, pSettings[dataCount++]));
                                    }
                                    else
                                    {
                                        newBuf.Add(new TypedValue((int)entry.TypeCode, String.Empty));
                                    }
                                }
                            }
                            else
                            {
                                newBuf.Add(entry);
                            }
                        }
                        while (foundReg && pSettings != null && dataCount < pSettings.Count)
                        {
                            newBuf.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, pSettings[dataCount++]));
                        }
                    }
                    if (!keyFound)
                    {
                        AddIfRegAppRecordDoesNotExist(pDatabase, pRegName);

                        if (newBuf == null)
                        {
                            newBuf = new ResultBuffer();
                        }

                        UpdateResultBuffer(pRegName, pSettings, newBuf);
                    }
                    dict.XData = newBuf;

                    trans.Commit();
                    pDatabase.SaveAs(pDatabase.Filename, DwgVersion.Current);
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        private static void AddIfRegAppRecordDoesNotExist(Database pDatabase, string pRegName)
        {
            using (Transaction trans = pDatabase.TransactionManager.StartTransaction())
            {
                // Open the RegAppTableRecord table for read
                RegAppTable acRegAppTbl;
                acRegAppTbl = trans.GetObject(pDatabase.RegAppTableId,
                                              OpenMode.ForRead, false) as RegAppTable;
                if (acRegAppTbl != null)
                {
                    if (!acRegAppTbl.Has(pRegName))
                    {
                        acRegAppTbl.UpgradeOpen();

                        RegAppTableRecord regAppTblRcd = new RegAppTableRecord();
                        regAppTblRcd.Name = pRegName;
                        acRegAppTbl.Add(regAppTblRcd);
                        trans.AddNewlyCreatedDBObject(regAppTblRcd, true);

                        // Save the new RegAppTableRecord to the data base
                        trans.Commit();
                    }
                }
            }
        }

        private static void UpdateResultBuffer(String pRegName, IList<String> pSettings, ResultBuffer newBuf)
        {
            newBuf.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, pRegName));
            if (pSettings != null)
            {
                foreach (String setting in pSettings)
                {
                    newBuf.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, setting));
                }
            }
        }

        private static List<String> GetCustomSettings(ResultBuffer buf, string pRegName)
        {
            bool foundReg = false;
            List<String> items = new List<string>();

            if (buf != null)
            {
                foreach (TypedValue entry in buf)
                {
                    if (entry.TypeCode == 1001 && foundReg == true)
                    {
                        foundReg = false;
                    }
                    string item = entry.Value as string;

                    if (entry.TypeCode == 1001 && item != null && String.Compare(item, pRegName, true) == 0)
                    {
                        foundReg = true;
                    }
                    if (foundReg == true && item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        #endregion

        /// <summary>
        /// This method gets the selected layouts and returns them in a string array.
        /// </summary>
        /// <returns>The selected layouts</returns>
        public static string[] GetSelectedLayouts()
        {
            List<string> layouts = new List<string>();
            using (DatabaseMonitor acTr = new DatabaseMonitor(string.Empty))
            {
                using (Transaction trans = acTr.Database.TransactionManager.StartTransaction())
                {
                    // This example uses a Transaction to open the
                    // Layout Dictionary of the Database
                    DBDictionary layoutDictionary =
                            trans.GetObject(acTr.Database.LayoutDictionaryId,
                                            OpenMode.ForRead) as DBDictionary;
                    foreach (DBDictionaryEntry item in layoutDictionary)
                    {
                        Layout layout = trans.GetObject(item.Value, OpenMode.ForRead) as Layout;
                        String tabName = String.Empty;

                        tabName = (layout.ModelType == true) ? MODEL : layout.LayoutName;
                        if (layout.TabSelected == true)
                        {
                            layouts.Add(tabName);
                        }
                    }
                }
            }
            return layouts.ToArray();
        }
    }

    /// <summary>
    /// This routine monitoring and changing the Host Application Services working Database, and will restore the working database after leaving its scope of context.
    /// </summary>
    public class HostApplicationServicesMonitor : IDisposable
    {
        private Database m_oCachedDatabase;

        /// <summary>
        /// The constructor will cache the existing working Database, and set the passed-in database to the working one.
        /// </summary>
        /// <param name="pDatabase">The new input working Database</param>
        public HostApplicationServicesMonitor(Database pDatabase)
        {
            m_oCachedDatabase = HostApplicationServices.WorkingDatabase;
            HostApplicationServices.WorkingDatabase = pDatabase;
        }


        /// <summary>
        /// The Disposable routine will just restore to the existing working database.
        /// </summary>
        public void Dispose()
        {
            HostApplicationServices.WorkingDatabase = m_oCachedDatabase;
        }
    }
    
    // used to restore the DWGCHECK system variable after we are finished opening documents on "read only" mode so 
    // we don't get these error pop-ups.
    public class DwgCheckVariableMonitor : IDisposable
    {
        short m_oCachedValue;
        public DwgCheckVariableMonitor()
        {
            m_oCachedValue = (short)AcadApp.GetSystemVariable("DWGCHECK");
        }

        public void Dispose()
        {
            AcadApp.SetSystemVariable("DWGCHECK", m_oCachedValue);
        }
    }

    public class DatabaseMonitor : IDisposable
    {
        private bool m_bNeedToClose;
        private Database m_oDatabase;

        public DatabaseMonitor(string pFileName)
        {
            m_oDatabase = Utilities.GetDatabase(pFileName, out m_bNeedToClose);
        }

        public void Dispose()
        {
            if (m_bNeedToClose)
            {
                m_oDatabase.CloseInput(true);
                m_oDatabase.Dispose();
            }
        }

        public Database Database
        {
            get
            {
                return m_oDatabase;
            }
        }
    }

    /// <summary>
    /// This simple class logs the beginning of a scope on construction and its end on disposal,
    /// so that you wrap the code with USING (new LogBeginEnd()) { ...code... }.  The EXIT will be automatically
    /// handled because it will dispose correctly.
    /// </summary>
    public class LogBeginEnd : IDisposable
    {
        String m_sFunctionName;

        public LogBeginEnd(String pMessage)
        {
            m_sFunctionName = pMessage;
            PushbuttonPub.log.Begin(m_sFunctionName);
        }

        public void Dispose()
        {
            PushbuttonPub.log.End();
        }
    }
}
