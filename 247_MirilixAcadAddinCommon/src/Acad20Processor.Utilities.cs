/*
 * Helpers for AutoCAD databases: opening a drawing from the open document list or from disk,
 * finding layouts, and reading and writing string settings kept as XData on the named objects
 * dictionary under a registered application name. GetDatabase returns a flag telling whether the
 * caller owns the database; DatabaseMonitor keeps that flag and closes a disk-loaded database on
 * Dispose, which GetSelectedLayouts relies on. The other IDisposable classes pair a change with
 * its undo (the host's working database, the DWGCHECK variable, begin and end log entries), so
 * they belong in using blocks. UpdatePlotSettings rewrites the XData and saves the drawing to its
 * own file.
 */
namespace Mirilix.AcadAddin.Common
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;

    using SelviDex;
    using Mirilix.Windows.Utilities;
    using Mirilix.Windows.Utilities.Plugin;

    using Mirilix.Interop.acad;

    using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using AcAppServices = Autodesk.AutoCAD.ApplicationServices;
    using AcRuntime = Autodesk.AutoCAD.Runtime;
    using AcGeometry = Autodesk.AutoCAD.Geometry;
    using AcColor = Autodesk.AutoCAD.Colors;
    using AcDatabaseServices = Autodesk.AutoCAD.DatabaseServices;
    using AcEditorInput = Autodesk.AutoCAD.EditorInput;


    public class Utilities
    {
        public const string SOLDARIX_PLOTS = @"SOLDARIX_Plots";
        public const string SOLDARIX_PLT_SEL = @"SOLDARIX_PltSel";
        public const string MODEL = @"Model";

        /// <summary>
        /// An empty name means the active document; otherwise open documents are matched by full
        /// name ignoring case, and null means the drawing is not open.
        /// </summary>
        private static AcDatabaseServices.Database GetOpenedDocumentDatabase(string pFileName)
        {
            if (string.IsNullOrEmpty(pFileName))
            {
                return AcApp.DocumentManager.MdiActiveDocument.Database;
            }

            foreach (AcAppServices.Document doc in AcApp.DocumentManager)
            {
                if (string.Compare(pFileName, doc.Name, true) == 0)
                {
                    return doc.Database;
                }
            }
            
            return null;
        }

        /// <summary>
        /// A drawing that is not open is read from its file into a new database built with no
        /// default drawing and no document. pNeedToClose is true only in that case, telling the
        /// caller it must close and dispose the database. A failed read disposes the partly built
        /// database and rethrows.
        /// </summary>
        internal static AcDatabaseServices.Database GetDatabase(string pFileName, out bool pNeedToClose)
        {
            pNeedToClose = false;

            AcDatabaseServices.Database database = GetOpenedDocumentDatabase(pFileName);
            if (database == null)
            {
                database = new AcDatabaseServices.Database(false, true);

                try
                {
                    // DWGCHECK is captured before the read and written back afterwards, whether
                    // the read succeeds or throws.
                    using (new DwgCheckVariableMonitor())
                    {
                        // The file is opened with read-write sharing so a drawing in use elsewhere
                        // can still be read; code page conversion is allowed and no password is
                        // supplied.
                        database.ReadDwgFile(pFileName, FileShare.ReadWrite, true, string.Empty);
                    }
                }
                catch
                {
                    database.Dispose();
                    throw;
                }
                
                pNeedToClose = true;
            }
            return database;
        }

        /// <summary>
        /// Converts AC PlotRotation to Mirilix AcPlotRotation value.
        /// </summary>
        /// <param name="pPlotSettings">The p plot settings.</param>
        /// <returns>Returns the Mirilix Enum value.</returns>
        internal static AcPlotRotation ConvertPlotRotation(AcDatabaseServices.PlotSettings pPlotSettings)
        {
            AcPlotRotation nRotation;

            switch (pPlotSettings.PlotRotation)
            {
                case AcDatabaseServices.PlotRotation.Degrees000:
                    nRotation = AcPlotRotation.ac0degrees;
                    break;
                case AcDatabaseServices.PlotRotation.Degrees090:
                    nRotation = AcPlotRotation.ac90degrees;
                    break;
                case AcDatabaseServices.PlotRotation.Degrees180:
                    nRotation = AcPlotRotation.ac180degrees;
                    break;
                case AcDatabaseServices.PlotRotation.Degrees270:
                    nRotation = AcPlotRotation.ac270degrees;
                    break;
                // Any value outside the four quarter turns maps to 0 degrees.
                default:
                    nRotation = AcPlotRotation.ac0degrees;
                    break;
            }
            return nRotation;
        }

        /// <summary>
        /// Gets the active layout.
        /// </summary>
        /// <param name="pDatabase">The Database.</param>
        /// <returns></returns>
        public static AcDatabaseServices.Layout GetActiveLayout(AcDatabaseServices.Database pDatabase)
        {
            using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
            {
                string strLayout = AcDatabaseServices.LayoutManager.Current.CurrentLayout;
                AcDatabaseServices.ObjectId id = AcDatabaseServices.LayoutManager.Current.GetLayoutId(strLayout);
                // The layout is taken from the current space's block table record, so model space
                // yields the model layout and paper space the active layout; null is returned when
                // that record cannot be read as a block table record.
                AcDatabaseServices.BlockTableRecord btr = transaction.GetObject(pDatabase.CurrentSpaceId, AcDatabaseServices.OpenMode.ForRead) as AcDatabaseServices.BlockTableRecord;
                if (btr != null)
                {
                    return transaction.GetObject(btr.LayoutId, AcDatabaseServices.OpenMode.ForWrite) as AcDatabaseServices.Layout;
                }
            }

            return null;
        }

        public static AcDatabaseServices.Layout GetModelSpaceLayout(AcDatabaseServices.Database pDatabase)
        {
            using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
            {
                AcDatabaseServices.BlockTable btr = (AcDatabaseServices.BlockTable)transaction.GetObject(pDatabase.BlockTableId, AcDatabaseServices.OpenMode.ForRead);
                AcDatabaseServices.BlockTable btw = (AcDatabaseServices.BlockTable)transaction.GetObject(pDatabase.BlockTableId, AcDatabaseServices.OpenMode.ForWrite);
                AcDatabaseServices.BlockTableRecord ms;
                // Model space is found by its reserved block name, and its record points to the
                // model layout.
                ms = (AcDatabaseServices.BlockTableRecord)transaction.GetObject(btr[AcDatabaseServices.BlockTableRecord.ModelSpace], AcDatabaseServices.OpenMode.ForWrite);
                return transaction.GetObject(ms.LayoutId, AcDatabaseServices.OpenMode.ForWrite) as AcDatabaseServices.Layout; ;
            }
        }

        /// <summary>
        /// Gets the Layout object that corresponds to the layout name supplied.
        /// </summary>
        /// <param name="pDatabase">The p database.</param>
        /// <param name="pLayoutName">Name of the p layout.</param>
        /// <returns></returns>
        public static AcDatabaseServices.Layout GetLayout(AcDatabaseServices.Database pDatabase, string pLayoutName)
        {
            using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
            {
                //Gets the layout dictionary.
                AcDatabaseServices.DBDictionary layoutDict = (AcDatabaseServices.DBDictionary)transaction.GetObject(pDatabase.LayoutDictionaryId, AcDatabaseServices.OpenMode.ForRead);
                //Enumerates all the items in the layout dictionary.
                foreach (AcDatabaseServices.DBDictionaryEntry entry in layoutDict)
                {
                    AcDatabaseServices.Layout layout = transaction.GetObject(entry.Value, AcDatabaseServices.OpenMode.ForRead) as AcDatabaseServices.Layout;
                    // Layout names match ignoring case; the first match wins, and null means no
                    // layout has that name.
                    if (layout != null && string.Compare(layout.LayoutName, pLayoutName, true) == 0)
                    {
                        return layout;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// GetXData returns the strings of the application's XData starting with the 1001
        /// application name, so removing the first entry leaves only the stored settings: [1001
        /// "APP", 1000 "A4", 1000 "Landscape"] gives ["A4", "Landscape"]. An empty list gives an
        /// empty array.
        /// </summary>
        public static string[] GetCustomPageSetup(AcDatabaseServices.Database pDatabase, string pKey)
        {
            List<string> plotSettings = new List<string>();
            plotSettings =  GetXData(pDatabase, pKey);
            if (plotSettings != null && plotSettings.Count > 0)
                plotSettings.RemoveAt(0);
            return plotSettings.ToArray();
        }

        /// <summary>
        /// Collects only string values from the application's XData, in order; numbers and other
        /// non-string values are skipped, and absent XData gives an empty list, never null.
        /// </summary>
        public static List<string> GetXData(AcDatabaseServices.Database pDatabase, string pKey)
        {
            using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
            {
                AcDatabaseServices.DBDictionary dict = transaction.GetObject(pDatabase.NamedObjectsDictionaryId, AcDatabaseServices.OpenMode.ForWrite) as AcDatabaseServices.DBDictionary;
                AcDatabaseServices.ResultBuffer buffer = dict.GetXDataForApplication(pKey);
                List<string> items = new List<string>();
    
                if (buffer != null)
                {
                    AcDatabaseServices.ResultBufferEnumerator enumerator = buffer.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        AcDatabaseServices.TypedValue value = enumerator.Current;
                        string val = value.Value as string;
                        if (val != null)
                        {
                            items.Add(val);
                        }
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Returns the named objects dictionary's whole XData with every application's group;
        /// UpdatePlotSettings takes this buffer as pBuf.
        /// </summary>
        public static AcDatabaseServices.ResultBuffer GetXData(AcDatabaseServices.Database pDatabase)
        {
            using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
            {
                // we store our custom plotsettings in the named objects dictionary
                AcDatabaseServices.DBDictionary dict = transaction.GetObject(pDatabase.NamedObjectsDictionaryId, AcDatabaseServices.OpenMode.ForWrite) as AcDatabaseServices.DBDictionary;
                return dict.XData;
            }
        }


        /// <summary>
        /// Saves the custom page setup as XData of the Named Objects Dictionary under the custom RegApp name,
        /// registering the RegApp record first when it does not exist yet. The database is saved afterwards.
        /// </summary>
        /// <param name="pDatabase">The p database.</param>
        /// <param name="pBuf">The buffer object read using GetXData</param>
        /// <param name="pRegName">Name of the Custom RegApp record.</param>
        /// <param name="pSettings">The p settings.</param>
        public static bool UpdatePlotSettings(AcDatabaseServices.Database pDatabase, AcDatabaseServices.ResultBuffer pBuf, string pRegName, IList<string> pSettings)
        {
            try
            {
                using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
                {
                    AcDatabaseServices.DBDictionary table = transaction.GetObject(pDatabase.NamedObjectsDictionaryId, AcDatabaseServices.OpenMode.ForWrite) as AcDatabaseServices.DBDictionary;

                    bool foundCustom = false;
                    bool pSetAlreadyExists = false;
                    AcDatabaseServices.ResultBuffer newBuf = null;
                    int i = 0;

                    // The old buffer is copied value by value. In the group opened by the 1001
                    // entry matching pRegName (ignoring case), each string is replaced by the next
                    // setting with its type code kept, extra strings become empty strings, and
                    // non-strings are dropped. Leftover settings are appended as 1000 values
                    // before the next 1001 group or at the end. Example: [1001 "X", 1000 "a", 1070
                    // 3] with settings ["p", "q"] becomes [1001 "X", 1000 "p", 1000 "q"].
                    if (pBuf != null)
                    {
                        newBuf = new AcDatabaseServices.ResultBuffer();
                        AcDatabaseServices.ResultBufferEnumerator enumerator = pBuf.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            AcDatabaseServices.TypedValue value = enumerator.Current;
                            // A 1001 entry after the matching group closes it, so leftover
                            // settings are written before the next application's data is copied.
                            if (value.TypeCode == 1001 & foundCustom)
                            {
                                // RegApp code detected - stop modifying buffer
                                while (pSettings != null && i < pSettings.Count)
                                    newBuf.Add(new AcDatabaseServices.TypedValue(1000, pSettings[i++]));
                                foundCustom = false;
                            }

                            string val = value.Value as string;
                            if (value.TypeCode == 1001 && val != null && string.Compare(val, pRegName, true) == 0)
                            {
                                foundCustom = true;
                                pSetAlreadyExists = true;
                                newBuf.Add(value);
                            }
                            else
                            {
                                if (foundCustom)
                                {
                                    if (val != null)
                                    {   // replace string values with the new settings; other values are dropped
                                        if (i < pSettings.Count)
                                            newBuf.Add(new AcDatabaseServices.TypedValue((int)value.TypeCode, pSettings[i++]));
                                        else
                                            newBuf.Add(new AcDatabaseServices.TypedValue((int)value.TypeCode, string.Empty));
                                    }
                                }
                                else
                                    newBuf.Add(value);
                            }
                        }
                        while (foundCustom && pSettings != null && i < pSettings.Count)
                            newBuf.Add(new AcDatabaseServices.TypedValue(1000, pSettings[i++]));
                    }

                    // When no group matched, including when pBuf is null, the application name is
                    // registered first and a new group holding all settings is appended, since
                    // AutoCAD accepts XData only under a registered application name.
                    if (!pSetAlreadyExists)
                    {
                        AddIfRegAppRecordDoesNotExist(pDatabase, pRegName);
                        if(newBuf == null)
                            newBuf = new AcDatabaseServices.ResultBuffer();
                        UpdateResultBuffer(pRegName, pSettings, newBuf);
                    }

                    table.XData = newBuf;
                    transaction.Commit();

                    // save the database so that update takes effect.
                    pDatabase.SaveAs(pDatabase.Filename, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1027);
                }
            }
            catch (Exception)
            {
                // Any failure while rebuilding, committing or saving is reported only as false,
                // and the exception is not logged.
                return false;
            }
            return true;
        }

        private static void AddIfRegAppRecordDoesNotExist(AcDatabaseServices.Database pDatabase, string pRegName)
        {
            // Runs in its own transaction, nested in the caller's when called from
            // UpdatePlotSettings, and commits only when it adds the record; the table is opened
            // for read and upgraded to write only when the name is missing.
            using (AcDatabaseServices.Transaction transaction = pDatabase.TransactionManager.StartTransaction())
            {//Gets the RegApp table so we can verify if the RegApp name has to be added.
                AcDatabaseServices.RegAppTable regApp = transaction.GetObject(pDatabase.RegAppTableId, AcDatabaseServices.OpenMode.ForRead, false) as AcDatabaseServices.RegAppTable;
                if (regApp != null && !regApp.Has(pRegName))
                {
                    regApp.UpgradeOpen();
                    AcDatabaseServices.RegAppTableRecord regAppRecord = new AcDatabaseServices.RegAppTableRecord();
                    regAppRecord.Name = pRegName;
                    regApp.Add(regAppRecord);
                    transaction.AddNewlyCreatedDBObject(regAppRecord, true);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Appends a new group, the 1001 application name followed by each setting as a 1000
        /// string; a null list adds just the name.
        /// </summary>
        private static void UpdateResultBuffer(string pRegName, IList<string> pSettings, AcDatabaseServices.ResultBuffer newBuf)
        {
            newBuf.Add(new AcDatabaseServices.TypedValue(1001, pRegName));
            if (pSettings != null)
            {
                foreach (string val in pSettings)
                    newBuf.Add(new AcDatabaseServices.TypedValue(1000, val));
            }
        }

        /// <summary>
        /// Returns the strings of the group starting at the 1001 entry matching pRegName, including
        /// that name, and stops at the next 1001 entry: for [1001 "A", 1000 "x", 1001 "B", 1000
        /// "y"] and "B" the result is ["B", "y"].
        /// </summary>
        private static List<string> GetCustomSettings(AcDatabaseServices.ResultBuffer buf, string pRegName)
        {
            bool foundCustomSettings = false;
            List<string> settings = new List<string>();
            if (buf != null)
            {
                AcDatabaseServices.ResultBufferEnumerator enumerator = buf.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    AcDatabaseServices.TypedValue value = enumerator.Current;
                    if (value.TypeCode == 1001 & foundCustomSettings)
                    {   // we've detected another RegApp - stop collecting settings
                        foundCustomSettings = false;
                    }

                    string val = value.Value as string;
                    if (value.TypeCode == 1001 && val != null && string.Compare(val, pRegName, true) == 0)
                    {   // start collecting settings
                        foundCustomSettings = true;
                    }

                    if (foundCustomSettings && val != null)
                    {   // only string values are collected
                        settings.Add(val);
                    }
                }
            }
            return settings;
        }

        /// <summary>
        /// Opens the active document's database through DatabaseMonitor and returns the names of
        /// layouts whose tabs are selected; the model layout is reported as "Model" whatever its
        /// stored name.
        /// </summary>
        public static string[] GetSelectedLayouts()
        {
            List<string> layoutList = new List<string>();
            using (DatabaseMonitor dbMon = new DatabaseMonitor(string.Empty))
            {
                using (AcDatabaseServices.Transaction transaction = dbMon.Database.TransactionManager.StartTransaction())
                {
                    AcDatabaseServices.DBDictionary layoutDict = (AcDatabaseServices.DBDictionary)transaction.GetObject(dbMon.Database.LayoutDictionaryId, AcDatabaseServices.OpenMode.ForRead);
                    foreach (AcDatabaseServices.DBDictionaryEntry entry in layoutDict)
                    {
                        AcDatabaseServices.Layout layout = transaction.GetObject(entry.Value, AcDatabaseServices.OpenMode.ForRead) as AcDatabaseServices.Layout;
                        string layoutName=string.Empty;
                        // is model layout
                        layoutName = layout.ModelType ? MODEL : layout.LayoutName;
                        if (layout.TabSelected)
                        {
                            layoutList.Add(layoutName);
                        }
                    }
                }
            }

            return layoutList.ToArray();
        }
    }


    /// <summary>
    /// Makes pDatabase the host's working database for the object's lifetime and restores the
    /// previous one on Dispose.
    /// </summary>
    public class HostApplicationServicesMonitor : IDisposable
    {
        private AcDatabaseServices.Database m_oCachedDatabase;

        public HostApplicationServicesMonitor(AcDatabaseServices.Database pDatabase)
        {
            m_oCachedDatabase = AcDatabaseServices.HostApplicationServices.WorkingDatabase;
            AcDatabaseServices.HostApplicationServices.WorkingDatabase = pDatabase;
        }

        #region IDisposable Members

        public void Dispose()
        {
            AcDatabaseServices.HostApplicationServices.WorkingDatabase = m_oCachedDatabase;
        }

        #endregion
    }

    /// <summary>
    /// Captures DWGCHECK at construction and writes that value back on Dispose, undoing any change
    /// made in between; it does not change the variable itself.
    /// </summary>
    public class DwgCheckVariableMonitor : IDisposable
    {
        private short m_oCachedValue;

        public DwgCheckVariableMonitor()
        {
            m_oCachedValue = (short)AcApp.GetSystemVariable("DWGCHECK");
        }

        #region IDisposable Members

        public void Dispose()
        {
            AcApp.SetSystemVariable("DWGCHECK", m_oCachedValue);
        }

        #endregion
    }

    /// <summary>
    /// Wraps GetDatabase; Dispose closes and disposes the database only when it was read from disk,
    /// leaving a database owned by an open document untouched.
    /// </summary>
    public class DatabaseMonitor : IDisposable
    {
        private AcDatabaseServices.Database m_oDatabase;
        private bool m_bNeedToClose;

        public DatabaseMonitor(string pFileName)
        {
            m_oDatabase = Utilities.GetDatabase(pFileName, out m_bNeedToClose);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (m_bNeedToClose == true)
            {
                // CloseInput(true) loads all remaining objects and releases the file before the
                // database is disposed.
                m_oDatabase.CloseInput(true);
                m_oDatabase.Dispose();
            }
        }
        #endregion

        public AcDatabaseServices.Database Database
        {
            get { return m_oDatabase; }
        }
    }


    /// <summary>
    /// Writes a begin entry with the given name on construction and the matching end entry on
    /// Dispose, so a using block brackets the logged work.
    /// </summary>
    public class LogBeginEnd : IDisposable
    {
        private string m_sFunctionName;

        public LogBeginEnd(string pMessage)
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
