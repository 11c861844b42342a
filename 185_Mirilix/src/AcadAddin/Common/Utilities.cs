/*
 * Finds AutoCAD databases and layouts, and reads and writes string settings kept as extended data
 * on a drawing's named objects dictionary. GetDatabase first looks for an open document with the
 * given file name and reads the file from disk only when there is none, reporting whether the
 * caller owns the result; DatabaseMonitor wraps this so an owned database is closed on Dispose.
 * Extended data is a flat buffer of groups, each an application-name item followed by its values,
 * and GetXData, UpdatePlotSettings and GetCustomSettings all walk it in that shape. The other
 * IDisposable classes record global or log state on construction and restore or close it on
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Core.Utilities;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    public class Utilities
    {
        #region Public Constants

        /// <summary>
        /// MODEL is the tab name GetSelectedLayouts reports for the model-space layout in place of
        /// its stored LayoutName.
        /// </summary>
        public const string SOLDARIX_PLOTS = "SOLDARIX_Plots";
        public const string SOLDARIX_PLT_SEL = "SOLDARIX_PltSel";
        public const string MODEL = "Model";

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Finds the database of a drawing already open in the editor. A null or empty name picks
        /// the active document; otherwise it returns the first document whose Name equals pFileName
        /// ignoring case. It returns null when no open document matches, and GetDatabase takes that
        /// as the signal to read the file from disk.
        /// </summary>
        private static Autodesk.AutoCAD.DatabaseServices.Database GetOpenedDocumentDatabase(string pFileName)
        {
            if (String.IsNullOrEmpty(pFileName))
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            }

            foreach (Document oDoc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                if (String.Compare(pFileName, oDoc.Name, true) == 0)
                {
                    return oDoc.Database;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a database for pFileName, reusing an open document's database when there is one
        /// and otherwise reading the drawing into a new database with no document. pNeedToClose is
        /// true only in the second case, and then the caller owns the database and must close and
        /// dispose it, as DatabaseMonitor does. A database that belongs to an open document must
        /// not be disposed by the caller.
        /// </summary>
        internal static Autodesk.AutoCAD.DatabaseServices.Database GetDatabase(string pFileName, out bool pNeedToClose)
        {
            pNeedToClose = false;
            var db = GetOpenedDocumentDatabase(pFileName);
            if (db == null)
            {
                // false means no default drawing content is built, since ReadDwgFile fills the
                // database; true means the database is not bound to any document.
                db = new Autodesk.AutoCAD.DatabaseServices.Database(false, true);
                try
                {
                    // The monitor records DWGCHECK before the read and writes that value back
                    // afterwards, even if ReadDwgFile throws.
                    using (DwgCheckVariableMonitor oMonitor = new DwgCheckVariableMonitor())
                    {
                        // FileShare.ReadWrite lets the file be read while another process has it
                        // open for writing, and the true argument allows code-page conversion.
                        db.ReadDwgFile(pFileName, FileShare.ReadWrite, true, String.Empty);
                    }
                }
                catch
                {
                    // A database that failed to load is disposed here because the caller never
                    // receives it, and the exception is rethrown unchanged.
                    db.Dispose();
                    throw;
                }
                pNeedToClose = true;
            }

            return db;
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Maps the managed PlotRotation to the COM AcPlotRotation with the same angle, so
        /// Degrees090 becomes ac90degrees; any value outside the four cases falls back to
        /// ac0degrees.
        /// </summary>
        internal static AcPlotRotation ConvertPlotRotation(PlotSettings pPlotSettings)
        {
            AcPlotRotation rotation;
            switch (pPlotSettings.PlotRotation)
            {
                case PlotRotation.Degrees000:
                    rotation = AcPlotRotation.ac0degrees;
                    break;
                case PlotRotation.Degrees090:
                    rotation = AcPlotRotation.ac90degrees;
                    break;
                case PlotRotation.Degrees180:
                    rotation = AcPlotRotation.ac180degrees;
                    break;
                case PlotRotation.Degrees270:
                    rotation = AcPlotRotation.ac270degrees;
                    break;
                default:
                    rotation = AcPlotRotation.ac0degrees;
                    break;
            }
            return rotation;
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns the layout of the database's current space by opening the block table record at
        /// CurrentSpaceId and resolving its LayoutId. Model space yields the Model layout and a
        /// paper space block yields its paper layout. It returns null when the current space is not
        /// a BlockTableRecord.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Layout GetActiveLayout(Autodesk.AutoCAD.DatabaseServices.Database pDatabase)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
            {
                string sName = Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current.CurrentLayout;
                Autodesk.AutoCAD.DatabaseServices.ObjectId oId = LayoutManager.Current.GetLayoutId(sName);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord oSpace = oTrans.GetObject(pDatabase.CurrentSpaceId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
                if (oSpace != null)
                {
                    return oTrans.GetObject(oSpace.LayoutId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Layout;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns the layout that owns the model-space block record, found through the block
        /// table's ModelSpace entry whatever space is current.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Layout GetModelSpaceLayout(Autodesk.AutoCAD.DatabaseServices.Database pDatabase)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.BlockTable blockTableRead = (Autodesk.AutoCAD.DatabaseServices.BlockTable)oTrans.GetObject(pDatabase.BlockTableId, OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.BlockTable blockTableWrite = (Autodesk.AutoCAD.DatabaseServices.BlockTable)oTrans.GetObject(pDatabase.BlockTableId, OpenMode.ForWrite);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord layoutPSMRead = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)oTrans.GetObject(blockTableRead[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                return oTrans.GetObject(layoutPSMRead.LayoutId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Layout;            
            }
        }

        /// <summary>
        /// Walks the layout dictionary and returns the first Layout whose LayoutName equals
        /// pLayoutName ignoring case, so "layout1" matches "Layout1"; it returns null when none
        /// matches.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Layout GetLayout(Autodesk.AutoCAD.DatabaseServices.Database pDatabase, string pLayoutName)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.DBDictionary oLayouts = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)oTrans.GetObject(pDatabase.LayoutDictionaryId, OpenMode.ForRead);
                foreach (Autodesk.AutoCAD.DatabaseServices.DBDictionaryEntry oEntry in oLayouts)
                {
                    Autodesk.AutoCAD.DatabaseServices.Layout oLayout = oTrans.GetObject(oEntry.Value, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Layout;
                    if (oLayout != null && String.Compare(oLayout.LayoutName, pLayoutName, true) == 0)
                    {
                        return oLayout;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the strings stored as extended data under pKey on the named objects dictionary,
        /// minus the first one. GetXDataForApplication puts the application-name entry first, and
        /// GetXData keeps it because its value is a string, so dropping index 0 leaves only the
        /// stored values; with no data the result is an empty array.
        /// </summary>
        public static string[] GetCustomPageSetup(Autodesk.AutoCAD.DatabaseServices.Database pDatabase, string pKey)
        {
            List<string> oSettings = new List<string>();
            oSettings = GetXData(pDatabase, pKey);
            if (oSettings != null && oSettings.Count > 0)
            {
                oSettings.RemoveAt(0);
            }

            return oSettings.ToArray();
        }

        /// <summary>
        /// Collects, in buffer order, every string-valued item of the extended data registered
        /// under pKey on the named objects dictionary, skipping numeric, point and other non-string
        /// items. When the dictionary carries no data for pKey the returned list is empty, never
        /// null.
        /// </summary>
        public static List<string> GetXData(Autodesk.AutoCAD.DatabaseServices.Database pDatabase, string pKey)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.DBDictionary oDict = oTrans.GetObject(pDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                Autodesk.AutoCAD.DatabaseServices.ResultBuffer oBuf = oDict.GetXDataForApplication(pKey);
                List<string> oSettings = new List<string>();
                if (oBuf != null)
                {
                    Autodesk.AutoCAD.DatabaseServices.ResultBufferEnumerator itr = oBuf.GetEnumerator();
                    while (itr.MoveNext())
                    {
                        Autodesk.AutoCAD.DatabaseServices.TypedValue item = (Autodesk.AutoCAD.DatabaseServices.TypedValue)itr.Current;
                        string sVal = item.Value as string;
                        if (sVal != null)
                        {
                            oSettings.Add(sVal);
                        }
                    }
                }

                return oSettings;
            }
        }

        /// <summary>
        /// Returns the whole extended data of the named objects dictionary, holding the groups of
        /// every registered application; UpdatePlotSettings takes a buffer of this shape as pBuf.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.ResultBuffer GetXData(Autodesk.AutoCAD.DatabaseServices.Database pDatabase)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.DBDictionary oDict = oTrans.GetObject(pDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                return oDict.XData;
            }
        }

        /// <summary>
        /// Rewrites the named objects dictionary's extended data so the group registered as
        /// pRegName holds pSettings, commits, and then saves the database to its own file. Groups
        /// of other applications are copied unchanged. Any exception, including one from the save,
        /// makes the method return false, so true means the data was both committed and saved.
        /// </summary>
        public static bool UpdatePlotSettings(Autodesk.AutoCAD.DatabaseServices.Database pDatabase, Autodesk.AutoCAD.DatabaseServices.ResultBuffer pBuf, string pRegName, IList<string> pSettings)
        {
            try
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.DBDictionary oDict = oTrans.GetObject(pDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.DBDictionary;

                    // bMatch is true while the walk is inside the pRegName group, bMatched records
                    // that the group was seen at all, and i is the next index into pSettings.
                    bool bMatch = false;
                    bool bMatched = false;
                    Autodesk.AutoCAD.DatabaseServices.ResultBuffer newBuf = null;
                    int i = 0;
                    if (pBuf != null)
                    {
                        newBuf = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer();
                        Autodesk.AutoCAD.DatabaseServices.ResultBufferEnumerator itr = pBuf.GetEnumerator();
                        while (itr.MoveNext())
                        {
                            Autodesk.AutoCAD.DatabaseServices.TypedValue item = (Autodesk.AutoCAD.DatabaseServices.TypedValue)itr.Current;
                            // Reaching the next application name ends the matched group, so any
                            // settings not yet written are appended as ASCII strings before that
                            // name is copied.
                            if (item.TypeCode == (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName && bMatch)
                            {
                                while (pSettings != null && i < pSettings.Count)
                                {
                                    newBuf.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataAsciiString, pSettings[i++]));
                                }
                                bMatch = false;
                            }

                            string oVal = item.Value as string;
                            // Application names compare ignoring case, and the matching name item
                            // itself is kept in the new buffer.
                            if (item.TypeCode == (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName && oVal != null && String.Compare(oVal, pRegName, true) == 0)
                            {
                                bMatch = true;
                                bMatched = true;
                                newBuf.Add(item);
                            }
                            else if (bMatch)
                            {
                                // Inside the matched group each string item is replaced in order
                                // by the next setting, keeping its type code, and becomes an empty
                                // string once the settings run out; non-string items of the group
                                // are not copied. For example, group [P, "a", "b"] with settings
                                // ["x"] becomes [P, "x", ""], and with ["x","y","z"] it becomes
                                // [P, "x", "y", "z"], with "z" added by an append loop.
                                if (oVal != null)
                                {
                                    if (i < pSettings.Count)
                                    {
                                        newBuf.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)item.TypeCode, pSettings[i++]));
                                    }
                                    else
                                    {
                                        newBuf.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)item.TypeCode, String.Empty));
                                    }
                                }
                            }
                            else
                            {
                                newBuf.Add(item);
                            }
                        }
                        // Handles a matched group that is last in the buffer, where no following
                        // application name triggers the append of remaining settings.
                        while (bMatch && pSettings != null && i < pSettings.Count)
                        {
                            newBuf.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataAsciiString, pSettings[i++]));
                        }
                    }

                    // When no group for pRegName existed, or pBuf was null, the application name
                    // is registered first, because extended data may only name applications in the
                    // RegApp table. A new group is then appended after the existing data.
                    if (!bMatched)
                    {
                        AddIfRegAppRecordDoesNotExist(pDatabase, pRegName);
                        if (newBuf == null)
                        {
                            newBuf = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer();
                        }

                        UpdateResultBuffer(pRegName, pSettings, newBuf);
                    }

                    oDict.XData = newBuf;
                    oTrans.Commit();
                    // SaveAs to the database's own Filename writes the drawing back in place in
                    // the current DWG format, which for a document open in the editor is that
                    // document's file.
                    pDatabase.SaveAs(pDatabase.Filename, DwgVersion.Current);
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a RegAppTableRecord named pRegName unless one already exists, upgrading the table
        /// to write only when a record is needed. It runs as a nested transaction inside
        /// UpdatePlotSettings' transaction and commits only when it added a record.
        /// </summary>
        private static void AddIfRegAppRecordDoesNotExist(Autodesk.AutoCAD.DatabaseServices.Database pDatabase, string pRegName)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = pDatabase.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.RegAppTable oRegApp = oTrans.GetObject(pDatabase.RegAppTableId, OpenMode.ForRead, false) as Autodesk.AutoCAD.DatabaseServices.RegAppTable;
                if (oRegApp != null)
                {
                    if (!oRegApp.Has(pRegName))
                    {
                        oRegApp.UpgradeOpen();
                        Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord oRegAppRec = new Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord();
                        oRegAppRec.Name = pRegName;
                        oRegApp.Add(oRegAppRec);
                        oTrans.AddNewlyCreatedDBObject(oRegAppRec, true);
                        oTrans.Commit();
                    }
                }


            }
        }

        /// <summary>
        /// Appends a new group made of the application-name item followed by one ASCII string item
        /// per setting; a null pSettings gives a group with only the name.
        /// </summary>
        private static void UpdateResultBuffer(string pRegName, IList<string> pSettings, Autodesk.AutoCAD.DatabaseServices.ResultBuffer newBuf)
        {
            newBuf.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName, pRegName));
            if (pSettings != null)
            {
                foreach (string sSetting in pSettings)
                {
                    newBuf.Add(new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataAsciiString, sSetting));
                }
            }
        }

        /// <summary>
        /// Returns the string items of the pRegName group in buf, starting with the group's own
        /// name item, and stops collecting at the next application name. For example, [A, "1", P,
        /// "x", "y", B, "2"] with pRegName P gives [P, "x", "y"]. A later group with the same name
        /// is collected as well.
        /// </summary>
        private static List<string> GetCustomSettings(Autodesk.AutoCAD.DatabaseServices.ResultBuffer buf, string pRegName)
        {
            bool bMatched = false;
            List<string> settings = new List<string>();
            if (buf != null)
            {
                Autodesk.AutoCAD.DatabaseServices.ResultBufferEnumerator itr = buf.GetEnumerator();
                while (itr.MoveNext())
                {
                    Autodesk.AutoCAD.DatabaseServices.TypedValue item = (Autodesk.AutoCAD.DatabaseServices.TypedValue)itr.Current;

                    if (item.TypeCode == (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName && bMatched)
                    {
                        bMatched = false;
                    }

                    string oVal = item.Value as string;
                    if (item.TypeCode == (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.ExtendedDataRegAppName && oVal != null && String.Compare(oVal, pRegName, true) == 0)
                    {
                        bMatched = true;
                    }

                    if (bMatched && oVal != null)
                    {
                        settings.Add(oVal);
                    }
                }
            }

            return settings;
        }

        /// <summary>
        /// Opens the active document's database through an empty file name and returns the names of
        /// layouts whose tabs are selected, in layout dictionary order, with the model layout
        /// reported as MODEL.
        /// </summary>
        public static string[] GetSelectedLayouts()
        {
            List<string> selectedTabs = new List<string>();

            using (DatabaseMonitor monitor = new DatabaseMonitor(String.Empty))
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction oTrans = monitor.Database.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.DBDictionary oLayouts = oTrans.GetObject(monitor.Database.LayoutDictionaryId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                    foreach (Autodesk.AutoCAD.DatabaseServices.DBDictionaryEntry oEntry in oLayouts)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Layout oLayout = oTrans.GetObject(oEntry.Value, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Layout;
                        string sName = String.Empty;

                        sName = oLayout.ModelType ? Utilities.MODEL : oLayout.LayoutName;
                        if (oLayout.TabSelected)
                        {
                            selectedTabs.Add(sName);
                        }
                    }
                }
            }

            return selectedTabs.ToArray();
        }

        #endregion

    }

    /// <summary>
    /// Exposes the text, style name, height and rotation of a text-bearing object together with its
    /// AutoCAD entity.
    /// </summary>
    internal interface ITextHandler
    {
        string TextStyleName { get; }
        string Text { get; }
        float TextHeight { get; }
        Autodesk.AutoCAD.DatabaseServices.Entity AcadEntity { get; }
        float Rotation { get; }
    }

    /// <summary>
    /// Makes pDatabase the working database while the object lives and puts the previous working
    /// database back on Dispose. In a using block the restore happens even when an exception is
    /// thrown, and nested monitors must be disposed in the reverse order of their creation.
    /// </summary>
    public class HostApplicationServicesMonitor : IDisposable
    {
        #region Private Variables

        private Autodesk.AutoCAD.DatabaseServices.Database m_oCachedDatabase = null;

        #endregion

        #region Constructor

        public HostApplicationServicesMonitor(Autodesk.AutoCAD.DatabaseServices.Database pDatabase)
        {
            m_oCachedDatabase = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = pDatabase;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = m_oCachedDatabase;
        }

        #endregion
    }

    /// <summary>
    /// Records the DWGCHECK system variable at construction and writes that value back on Dispose,
    /// so any change made to it in between is undone; the constructor itself leaves the variable as
    /// it is.
    /// </summary>
    public class DwgCheckVariableMonitor : IDisposable
    {
        #region Variables

        private short m_oCachedValue;

        #endregion

        #region Constructor

        public DwgCheckVariableMonitor()
        {
            m_oCachedValue = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("DWGCHECK");
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("DWGCHECK", m_oCachedValue);
        }

        #endregion
    }

    /// <summary>
    /// Gives scoped access to a drawing's database through Utilities.GetDatabase. An empty name
    /// gives the active document's database, an open file's name gives its document database, and
    /// any other path gives a database read from disk. Dispose closes and disposes only that last
    /// kind, and the Database property must not be used after Dispose.
    /// </summary>
    public class DatabaseMonitor : IDisposable
    {
        #region Private Variables

        private Autodesk.AutoCAD.DatabaseServices.Database m_oDatabase;
        private bool m_bNeedToClose = false;

        #endregion

        #region Constructor

        public DatabaseMonitor(string pFileName)
        {
            m_oDatabase = Utilities.GetDatabase(pFileName, out m_bNeedToClose);
        }

        #endregion

        #region Properties

        public Autodesk.AutoCAD.DatabaseServices.Database Database
        {
            get
            {
                return m_oDatabase;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (m_bNeedToClose)
            {
                // CloseInput(true) finishes reading the file into memory and releases it before
                // the database is disposed.
                m_oDatabase.CloseInput(true);
                m_oDatabase.Dispose();
            }
        }

        #endregion
    }

    /// <summary>
    /// Writes a begin entry with pMessage to the shared log on construction and an end entry on
    /// Dispose, so a using block brackets the work inside it.
    /// </summary>
    public class LogBeginEnd : IDisposable
    {
        private string m_sFunctionName = null;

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
