/*
 * Collects the names of the named views in a drawing's view table into an in-memory list of
 * ViewData. Each Process overload picks a database (the active document, a file opened through
 * DatabaseMonitor, or a Database object passed in) and hands it to GetViews. GetViews clears the
 * list before filling it, so the list reflects the last database processed. Exceptions are written
 * to the shared log rather than thrown, which can leave the list empty or partly filled.
 */
using SelviDex;
using Mirilix.Windows.Utilities.Plugin;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Application = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;

namespace Mirilix.AcadAddin.Common
{
    public class ViewProcessor : MarshalByRefObject, IDrawingProcessor<ViewData>, IDisposable
    {
        private List<ViewData> m_oViews;

        public ViewProcessor()
        {
            m_oViews = new List<ViewData>();
        }

        public void Process()
        {
                try
                {
                    // An empty file name selects the active document's database, which
                    // DatabaseMonitor does not dispose.
                    using (DatabaseMonitor monitor = new DatabaseMonitor(string.Empty))
                    { 
                        GetViews(monitor.Database);
                    }
                }
                catch (System.Exception ex)
                {
					PushbuttonPub.log.Err(null, null, ex);
                }
       }

        private void GetViews(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            try
            {
                m_oViews.Clear();
                using (Transaction oTrans = db.TransactionManager.StartTransaction())
                {
                    ViewTable viewTable = (ViewTable)oTrans.GetObject(db.ViewTableId, OpenMode.ForRead);
                    foreach (ObjectId objId in viewTable)
                    {
                        ViewTableRecord pRecord = oTrans.GetObject(objId, OpenMode.ForRead) as ViewTableRecord;
                        if (pRecord != null)
                        {
                            ViewData data = new ViewData() { Name = pRecord.Name };
                            m_oViews.Add(data);
                        }

                    }
                }

            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        public void Process(string pFileName)
        {
            try
            {
                using(DatabaseMonitor monitor = new DatabaseMonitor(pFileName))
                { 
                    GetViews(monitor.Database);
                }
            }
            catch(System.Exception ex)
            {
					PushbuttonPub.log.Err(null, null, ex);
            }
        }

        public IList<ViewData> IntersectsWith(string layoutName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the internal list itself, so a later Process or Dispose changes what the caller
        /// holds.
        /// </summary>
        public IList<ViewData> GetAllData()
        {
            return m_oViews;
        }

        public void Dispose()
        {
            m_oViews.Clear();
        }

        #region IDrawingProcessor<ViewData> Members

        /// <summary>
        /// Only a Database input is processed; any other type, or null, is ignored and the list
        /// keeps its previous contents.
        /// </summary>
        public void Process<D>(D pInput)
        {
            Database oDb = pInput as Database;
            if (oDb != null)
            {
                try
                {
                    GetViews(oDb);
                }
                catch (System.Exception ex)
                {
					PushbuttonPub.log.Err(null, null, ex);
                }
            }
        }

        #endregion

        #region IDrawingProcessor<ViewData> Members


        /// <summary>
        /// Always reports "ViewProcessor", and any assigned value is discarded.
        /// </summary>
        public string Name
        {
            get
            {
                return "ViewProcessor";
            }
            set
            {
            }
        }

        #endregion
    }
}
