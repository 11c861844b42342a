/*
 * Collects the names of view table records from an AutoCAD database into a list that GetAllData
 * returns. There are three ways in: the parameterless Process, Process with a file name, or
 * Process<D> with a Database passed directly. The first two open the database through
 * DatabaseMonitor. All three end in GetViews, which clears the list before filling it, so the list
 * holds only the views of the last database read. Exceptions are logged rather than thrown, so
 * after a failure the list can be empty or partial.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using SelviDex;
using Mirilix.Utilities.Plugin;

namespace Mirilix.AcadAddin.Common
{
    public class ViewProcessor : MarshalByRefObject, IDrawingProcessor<ViewData>, IDisposable
    {
        /// <summary>
        /// This same list object is handed out by GetAllData, so callers see every later Clear and
        /// refill.
        /// </summary>
        private readonly List<ViewData> m_oViews;

        public ViewProcessor()
        {
            m_oViews = new List<ViewData>();
        }

        #region IDrawingProcessor<ViewData> implementation

        /// <summary>
        /// Gets ViewData for the current AutoCAD doc
        /// </summary>
        public void Process()
        {
            try
            {
                using (DatabaseMonitor dbMonitor = new DatabaseMonitor(string.Empty))
                {
                    GetViews(dbMonitor.Database);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Acquire data for Views in the DB.
        /// </summary>
        private void GetViews(Database db)
        {
            try
            {
                // Clearing first makes each call replace earlier results. A failure partway
                // through the loop leaves only the views read so far.
                m_oViews.Clear();
                using (Transaction oTransaction = db.TransactionManager.StartTransaction())
                {
                    ViewTable oViewTable = (ViewTable)oTransaction.GetObject(db.ViewTableId, OpenMode.ForRead);
                    foreach (ObjectId oId in oViewTable)
                    {
                        // The `as` cast skips any record that is not a ViewTableRecord instead of
                        // throwing.
                        ViewTableRecord oView = oTransaction.GetObject(oId, OpenMode.ForRead) as ViewTableRecord;
                        if (oView != null)
                        {
                            ViewData oData = new ViewData { Name = oView.Name };
                            m_oViews.Add(oData);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Gets ViewData for a AutoCAD file
        /// </summary>
        /// <param name="pFileName">Name of the file to retrieve data from.</param>
        public void Process(string pFileName)
        {
            try
            {
                using (DatabaseMonitor dbMonitor = new DatabaseMonitor(pFileName))
                {
                    GetViews(dbMonitor.Database);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// This method will not be implemented for AutoCAD.
        /// </summary>
        public IList<ViewData> IntersectsWith(string layoutName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get the view information for all views in a file.
        /// </summary>
        /// <returns><see cref="IList{T}"/> of <see cref="ViewData"/> for each view.</returns>
        public IList<ViewData> GetAllData()
        {
            // This returns the live list rather than a copy, so calling Dispose or Process again
            // changes what a caller already holds.
            return m_oViews;
        }


        public void Dispose()
        {
            // Only the list is cleared, so a later Process call can fill it again.
            m_oViews.Clear();
        }

        #endregion
        #region Implementation of IDrawingProcessor

        public void Process<D>(D pInput)
        {
            // Inputs that are not a Database, including null, are ignored silently and the
            // previous results are kept.
            Database pDatabase = pInput as Database;
            if (pDatabase != null)
            {
                try
                {
                    GetViews(pDatabase);
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                }
            }
        }

        public string Name
        {
            get { return "ViewProcessor"; }
            // Assigned values are discarded, so Name always reads "ViewProcessor".
            set { return; }
        }

        #endregion
    }
}
