/*
 * Reads a DSD file through a DsdData object and turns each of its entries into a DSDData record,
 * which it keeps in a list that GetAllData hands out. Process(string) empties that list before
 * reading, so each call replaces the records from any earlier file rather than adding to them.
 * Each record joins one entry's drawing, layout and page setup data with the sheet set values that
 * belong to the whole file. A failure is logged and then thrown again to the caller.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.PlottingServices;
using Mirilix.Windows.Utilities.Plugin;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;

using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    class DSDFileProcessor : IDrawingProcessor<DSDData>
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.DSDFileProcessor";

        /// <summary>
        /// Holds the records from the most recent Process(string) call. GetAllData returns this
        /// same list object, so a later Process call also clears and refills what earlier callers
        /// are holding.
        /// </summary>
        private List<DSDData> m_oDSDEntries;

        public DSDFileProcessor()
        {
            m_oDSDEntries = new List<DSDData>();
        }

        #region IDrawingProcessor Members

        public void Process()
        {
            throw new NotImplementedException();
        }

        public void Process(string pFileName)
        {
            using (new LogBeginEnd(CLASS_NAME + "Process(string pFileName)"))
            {
                try
                {
                    // Emptied first so that reading a second file does not add its entries to
                    // those of the first.
                    m_oDSDEntries.Clear();
                    DsdData dsd = new DsdData();
                    dsd.ReadDsd(pFileName);

                    foreach (DsdEntry entry in dsd.GetDsdEntryCollection())
                    {
                        // IsSheetSet and SheetSetFile come from the file as a whole, so every
                        // record built from one file carries the same two values.
                        DSDData data = new DSDData()
                        {
                             Filename = entry.DwgName
                            ,Layout = entry.Layout
                            ,PageSetup = entry.Nps
                            ,PageSetupFile = entry.NpsSourceDwg
                            ,IsSheetSet = dsd.IsSheetSet
                            ,SheetSetFile = dsd.SheetSetName
                        };
                        m_oDSDEntries.Add(data);
                    }
                }
                catch (System.Exception x)
                {
                    PushbuttonPub.log.Err(null, null, x);
                    // Rethrown after logging so the caller learns of the failure. If the read
                    // itself fails the list stays empty; if a later entry fails, the entries added
                    // before it remain.
                    throw;
                }
            }
        }

        public IList<DSDData> IntersectsWith(string layoutName)
        {
            throw new NotImplementedException();
        }

        public IList<DSDData> GetAllData()
        {
            return m_oDSDEntries;
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }


        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        public string Name
        {
            get { return "DSDFileProcessor"; }
        }

        #endregion
    }
}
