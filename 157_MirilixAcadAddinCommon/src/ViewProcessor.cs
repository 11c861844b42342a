using System;
using System.Collections.Generic;
using Mirilix.Utilities.Plugin;
using SelviDex;
using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAddin.Common
{
    /// <summary>
    /// AutoCAD view processor
    /// </summary>
    public class ViewProcessor : MarshalByRefObject, IDrawingProcessor<ViewData>, IDisposable
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ViewProcessor()
        {
            m_oViews = new List<ViewData>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Process the active document
        /// </summary>
        public void Process()
        {
            try
            {
                // An empty file name is what selects the open drawing here; Process(string) passes
                // a real path to the same monitor.
                using (DatabaseMonitor monitor = new DatabaseMonitor(string.Empty))
                {
                    GetViews(monitor.Database);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so a failed read leaves whatever GetViews
                // collected before the error.
                PushbuttonPub.log.Err(null, null, ex);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Get drawing view information
        /// </summary>
        /// <param name="oDatabase">AutoCAD Database object</param>
        private void GetViews(Database oDatabase)
        {
            // AutoCAD view
            try
            {
                // Results from an earlier call are dropped first, so GetAllData returns only the
                // views of the database read last.
                m_oViews.Clear();
                using (Transaction oTrans = oDatabase.TransactionManager.StartTransaction())
                {
                    ViewTable oViewTable = (ViewTable)oTrans.GetObject(oDatabase.ViewTableId, OpenMode.ForRead);
                    // Each ObjectId of the view table is one saved named view; a drawing with none
                    // yields an empty list, not null.
                    foreach (ObjectId itemId in oViewTable)
                    {
                        // Records that do not cast to ViewTableRecord are skipped rather than
                        // failing the whole read.
                        ViewTableRecord oView = oTrans.GetObject(itemId, OpenMode.ForRead) as ViewTableRecord;

                        if (oView != null)
                        {
                            ViewData oViewData = new ViewData()
                            {
                                Name = oView.Name
                            };

                            m_oViews.Add(oViewData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
        }
        #endregion

        #region IDrawingProcessor<ViewData> Members

        /// <summary>
        /// Process the file
        /// </summary>
        /// <param name="pFileName">File name</param>
        public void Process(string pFileName)
        {
            try
            {
                using (DatabaseMonitor monitor = new DatabaseMonitor(pFileName))
                {
                    GetViews(monitor.Database);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        /// <summary>
        /// Get the extracted data which is intersect with the layout
        /// </summary>
        /// <param name="layoutName">Layout name</param>
        /// <returns>List of ViewData objects</returns>
        public IList<ViewData> IntersectsWith(string layoutName)
        {
            // Views are not matched against layouts; callers must use GetAllData instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get all extracted data 
        /// </summary>
        /// <returns>List of ViewData objects</returns>
        public IList<ViewData> GetAllData()
        {
            // The live list is returned, not a copy, so a later Process or Dispose clears what the
            // caller holds.
            return m_oViews;
        }

        /// <summary>
        /// Dispose method, for deconstructor
        /// </summary>
        public void Dispose()
        {
            // Dispose only empties the list; the object can still be used, and Process fills it
            // again.
            m_oViews.Clear();
        }
        #endregion

		#region IDrawingProcessor<ViewData> Members
        /// <summary>
        /// Process AutoCAD database object
        /// </summary>
        /// <typeparam name="D">Input data type</typeparam>
        /// <param name="pInput">AutoCAD database object</param>
        public void Process<D>(D pInput)
        {
            // Any input that is not a Database is ignored silently and leaves the list unchanged.
            Database oDatabase = pInput as Database;

            if (oDatabase != null)
            {
                try
                {
                    GetViews(oDatabase);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }
        }

		public string Name
    	{
    		get { return "ViewProcessor" ; }
    		// The name is fixed, so assignments are accepted and discarded.
    		set { }
    	}
		#endregion

        #region Member Variables
        private List<ViewData> m_oViews;    // The list of found views
        #endregion

    }
}
