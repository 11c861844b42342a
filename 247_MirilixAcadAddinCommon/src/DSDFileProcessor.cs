/*
 * Reads a DSD file through DsdData and turns each of its entries into a DSDData record holding the
 * drawing name, layout, page setup and the page setup's source drawing. The sheet-set flag and
 * sheet-set name are read once from the file and copied onto every record. Process(string) clears
 * and refills the list that GetAllData hands out, so results reflect the most recent file read.
 * Failures are logged and then rethrown to the caller.
 */
using System;
using SelviDex;
using Mirilix.AcadAddin.Common;
using Autodesk.AutoCAD.PlottingServices;
using Mirilix.Windows.Utilities.Plugin;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// The entry list is created empty in the constructor and is not reassigned afterwards, so
    /// GetAllData never returns null.
    /// </summary>
    internal class DSDFileProcessor : IDrawingProcessor<DSDData>
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.DSDFileProcessor";
        /// <summary>
        /// Filled by Process(string) with one record per DSD entry, in the order the DSD entry
        /// collection yields them.
        /// </summary>
        private List<DSDData> m_oDSDEntries = null;

        public DSDFileProcessor()
        {
            m_oDSDEntries = new List<DSDData>();
        }

        #region IDrawingProcessor<DSDData> Members

        public void Process()
        {
            throw new NotImplementedException();
        }

        public void Process(string pFileName)
        {
            using (new LogBeginEnd("Mirilix.AcadAddin.Common.DSDFileProcessorProcess(string pFileName)"))
            {
                try
                {
                    // Cleared before reading, so a failed read leaves an empty or partly filled
                    // list rather than the previous file's records.
                    m_oDSDEntries.Clear();

                    DsdData oDSDFile = new DsdData();
                    oDSDFile.ReadDsd(pFileName);

                    foreach (var oEntry in oDSDFile.GetDsdEntryCollection())
                    {
                        // File-level values (IsSheetSet, SheetSetName) are repeated on each entry
                        // record, so every record carries them on its own.
                        DSDData oDSD = new DSDData()
                        {
                            Filename = oEntry.DwgName,
                            Layout = oEntry.Layout,
                            PageSetup = oEntry.Nps,
                            PageSetupFile = oEntry.NpsSourceDwg,
                            IsSheetSet =  oDSDFile.IsSheetSet,
                            SheetSetFile = oDSDFile.SheetSetName,
                        };

                        m_oDSDEntries.Add(oDSD);
                    }
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    // Rethrown after logging so the caller sees the failure; the list may still
                    // hold the entries added before it.
                    throw;
                }
            }
        }

        public IList<DSDData> IntersectsWith(string layoutName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the internal list itself, so a later Process call clears and refills a list that
        /// callers already hold.
        /// </summary>
        public IList<DSDData> GetAllData()
        {
            return m_oDSDEntries;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        public string Name
        {
            get { return "DSDFileProcessor"; }
        }

        #region IDrawingProcessor<DSDData> Members


        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }


        #endregion
    }
}
