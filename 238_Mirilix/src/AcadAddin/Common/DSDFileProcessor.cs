/*
 * Reads a DSD file through AutoCAD's DsdData and turns each of its sheet entries into a DSDData
 * record, which is kept in a list that GetAllData returns. Process(string) has to run before
 * GetAllData returns anything useful. Each run clears the previous results first, so the list
 * reflects only the most recent file read.
 */
using Mirilix.Windows.Utilities.Plugin;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.PlottingServices;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    class DSDFileProcessor : IDrawingProcessor<DSDData>
    {
        const string CLASS_NAME = "Mirilix.AcadAddin.Common.DSDFileProcessor";

        /// <summary>
        /// GetAllData returns this same list, not a copy, so a caller holding it sees the list
        /// emptied and refilled by later Process(string) calls.
        /// </summary>
        private List<DSDData> m_oDSDEntries;

        public DSDFileProcessor()
        {
            m_oDSDEntries = new List<DSDData>();
        }

        #region IDrawingProcessor Methods

        public void Process()
        {
            throw new NotImplementedException();
        }

        public void Process(string pFileName)
        {
            using (LogBeginEnd oBeginEnd = new LogBeginEnd(CLASS_NAME + "Process(string pFileName)"))
            {
                try
                {
                    // Clearing first makes each call replace the earlier results. If reading
                    // fails, the list keeps only the records added before the failure.
                    m_oDSDEntries.Clear();
                    Autodesk.AutoCAD.PlottingServices.DsdData m_oDSDData = new Autodesk.AutoCAD.PlottingServices.DsdData();
                    m_oDSDData.ReadDsd(pFileName);
                    foreach (DsdEntry dsdItem in m_oDSDData.GetDsdEntryCollection())
                    {
                        // Filename, Layout and the page setup fields come from the individual
                        // entry. IsSheetSet and SheetSetFile come from the whole DSD file, so
                        // every record built from one file carries the same values for those two.
                        DSDData dsdData = new DSDData
                        {
                            Filename = dsdItem.DwgName,
                            Layout = dsdItem.Layout,
                            PageSetup = dsdItem.Nps,
                            PageSetupFile = dsdItem.NpsSourceDwg,
                            IsSheetSet = m_oDSDData.IsSheetSet,
                            SheetSetFile = m_oDSDData.SheetSetName,
                        };
                        m_oDSDEntries.Add(dsdData);
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                    // The error is logged and then rethrown, so the caller still sees the failure.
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

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDrawingProcessor<DSDData> Members

        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDrawingProcessor Members


        public string Name
        {
            get { return "DSDFileProcessor"; }
        }

        #endregion
    }
}
