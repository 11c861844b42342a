/*
 * Lists a drawing's layouts as LayoutData records holding name, tab order and selected flag, and
 * can leave out the model layout. Three entry points lead to GetLayouts: one opens a
 * DatabaseMonitor with an empty name, one opens a DatabaseMonitor on a given file, and one takes a
 * Database directly. GetLayouts clears the list and refills it from the layout dictionary in a
 * single transaction, and GetAllData returns that list. The entry points log their start and end
 * and log failures instead of throwing them, so callers get an empty or partial list after an
 * error.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.Windows.Utilities.Plugin;
using SelviDex;


namespace Mirilix.AcadAddin.Common
{
    class LayoutProcessor : ILayoutReader
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.LayoutProcessor";
        /// <summary>
        /// Refilled by every GetLayouts call and handed out as-is by GetAllData.
        /// </summary>
        private List<LayoutData> m_oLayouts;

        public LayoutProcessor()
        {
            using (new LogBeginEnd(CLASS_NAME + "LayoutProcessor()"))
            {
                m_oLayouts = new List<LayoutData>();
            }
        }

        public void Process(bool pSkipModel)
        {
            try
            {
                // Paired with the End call in finally, so the log scope closes even when reading
                // fails.
                PushbuttonPub.log.Begin(CLASS_NAME + "Process(" + pSkipModel + ")");
                // The monitor is disposed once the layouts are read, so its Database is only used
                // inside this block.
                using(DatabaseMonitor db = new DatabaseMonitor(String.Empty))
                {
                    GetLayouts(pSkipModel, db.Database);
                }
            }
            catch (System.Exception x)
            {
                PushbuttonPub.log.Err(null, null, x);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        public void Process(string pFileName, bool pSkipModel)
        {
            try
            {

                PushbuttonPub.log.Begin(CLASS_NAME + "Process(" + pFileName + ", " + pSkipModel + ")");
                // Same as the overload above, except the monitor is created for the given file
                // name.
                using (DatabaseMonitor db = new DatabaseMonitor(pFileName))
                {
                    GetLayouts(pSkipModel, db.Database);
                }
            }
            catch (System.Exception x)
            {
                PushbuttonPub.log.Err(null, null, x);
            }
            finally
            {
                PushbuttonPub.log.End();
            }                
        }

        private void GetLayouts(bool pSkipModel, Database db)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "GetLayouts(" + pSkipModel + ", db)");
                // Cleared so that the list reflects only the database being read now.
                m_oLayouts.Clear();
                using(Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // A direct cast, so an object of the wrong type throws; the catch below logs
                    // it and leaves the list empty.
                    DBDictionary layoutDict = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                    foreach (DBDictionaryEntry entry in layoutDict)
                    {
                        Layout acadLayout = tr.GetObject(entry.Value, OpenMode.ForRead) as Layout;

                        if (acadLayout != null)
                        {
                            // With pSkipModel false every layout is kept; with it true only
                            // paper-space layouts are added.
                            if (!pSkipModel || !acadLayout.ModelType)
                            {
                                LayoutData data = new LayoutData();
                                data.Name = acadLayout.LayoutName;
                                // TabOrder is only recorded: list order follows the dictionary's
                                // enumeration, so callers sort by TabOrder if they need tab order.
                                data.TabOrder = acadLayout.TabOrder;
                                data.IsSelected = acadLayout.TabSelected;
                                m_oLayouts.Add(data);
                            }
                        }
                    }
                }
            }
            catch (System.Exception x)
            {
                PushbuttonPub.log.Err(null, null, x);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }    

        #region IDrawingProcessor Members

        public void Process()
        {
            throw new NotImplementedException();
        }

        public void Process(string pFileName)
        {
            throw new NotImplementedException();
        }

        public IList<LayoutData> IntersectsWith(string pLayoutName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the live list, which the next Process call clears.
        /// </summary>
        public IList<LayoutData> GetAllData()
        {
            return m_oLayouts;
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }


        public void Process<D>(D pInput)
        {
            throw new NotImplementedException();
        }
        #endregion



        #region ILayoutReader Members


        /// <summary>
        /// Input that is not a Database is ignored without logging, and the list from the previous
        /// call is left unchanged. The database belongs to the caller and is not disposed here.
        /// </summary>
        public void Process<D>(D pInput, bool pSkipModel)
        {
            Database db = pInput as Database;
            if (db != null)
            {
                try
                {
                    PushbuttonPub.log.Begin(CLASS_NAME + "Process<" + pInput.GetType() + ">(pInput, " + pSkipModel + ")");
                    this.GetLayouts(pSkipModel, db);
                }
                catch (System.Exception x)
                {
                    PushbuttonPub.log.Err(null, null, x);
                }
                finally
                {
                    PushbuttonPub.log.End();
                }
            }            
        }

        public string Name
        {
            get { return "LayoutProcessor"; }
        }

        #endregion
    }
}
