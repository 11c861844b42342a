/*
 * Collects the names of a drawing's named views into a list of ViewData. Each Process overload
 * gets a Database (from a DatabaseMonitor built with an empty string, from one built with a file
 * path, or passed in directly) and hands it to GetViews. GetViews clears the list and refills it
 * from the view table inside one read-only transaction. GetAllData returns that same list, so a
 * caller sees later refills and the clear done by Dispose. Exceptions are logged rather than
 * rethrown.
 */
using Autodesk.AutoCAD.DatabaseServices;
using SelviDex;
using System;
using System.Collections.Generic;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.AcadAddin.Common
{
    public class ViewProcessor : MarshalByRefObject, IDrawingProcessor<ViewData>, IDisposable
    {
        //!+--------------------
        //! MEMBERS ------------
        private List<ViewData> m_oViews;

        // ..................................................... METHODS


        //!+---------------------------------------------------------------------
        public ViewProcessor()
        {
            m_oViews = new List<ViewData>();
        }


        //!+--------------------------------------------------------------------
        public void Process()
        {
            try
            {
                // The monitor is disposed right after the scan, so only the copied view names
                // outlive it.
                using (var dm = new DatabaseMonitor(string.Empty))
                {
                    GetViews(dm.Database);
                }
            }
            catch (Exception pErr)
            {
                PushbuttonPub.log.Err(null, null, pErr);
            }
        }

        private void GetViews(Database db)
        {
            try
            {
                // Clearing first makes each call replace rather than append; a failure partway
                // leaves a partial list, because the exception is caught below.
                m_oViews.Clear();
                using (var trans = db.TransactionManager.StartTransaction())
                {
                    var vtAcad = (ViewTable)trans.GetObject(db.ViewTableId, OpenMode.ForRead);

                    foreach (var viewId in vtAcad)
                    {
                        // The as-cast gives null for any record that is not a ViewTableRecord, and
                        // such records are skipped.
                        var viewObj = trans.GetObject(viewId, OpenMode.ForRead) as ViewTableRecord;
                        if (null != viewObj)
                        {
                            var lViewData = new ViewData();
                            lViewData.Name = (viewObj as SymbolTableRecord).Name;
                            m_oViews.Add(lViewData);
                        }
                    }
                }
            }
            catch (Exception pErr)
            {
                PushbuttonPub.log.Err(null, null, pErr);
            }
        }

        //!+--------------------------------------------------------------------
        public void Process(string pFileName)
        {
            try
            {
                using (var dm = new DatabaseMonitor(pFileName))
                {
                    GetViews(dm.Database);
                }
            }
            catch (Exception pErr)
            {
                PushbuttonPub.log.Err(null, null, pErr);
            }
        }


        //!+-----------------------------------------------------------
        public IList<ViewData> IntersectsWith(string layoutName)
        {
            throw new NotImplementedException();
        }


        //!+-----------------------------------------------------------
        public IList<ViewData> GetAllData()
        {
            return m_oViews;
        }


        //!+-----------------------------------------------------------
        public void Dispose()
        {
            m_oViews.Clear();
        }

        public void Process<D>(D pInput)
        {
            // Input that is not a Database, including null, is ignored and leaves the current list
            // as it was.
            Database lDatabase = pInput as Database;
            if(null != lDatabase)
            {
                try
                {
                    GetViews(lDatabase);
                }
                catch (Exception pErr)
                {
                    PushbuttonPub.log.Err(null, null, pErr);
                }
            }
        }


        public string Name
        {
            get { return "ViewProcessor"; }
            // Assignments are discarded, so the name always stays "ViewProcessor".
            set { }
        }
    }
}
