/*
 * Collects a drawing's layouts as LayoutData records holding the name, tab order and whether the
 * tab is selected, optionally leaving out the model layout. Process(bool) and Process(string,
 * bool) open a database through DatabaseMonitor, with an empty name or the given file name, and
 * Process<D>(D, bool) takes a Database directly; all three go through GetLayouts, which clears and
 * refills the list GetAllData returns. Errors are logged, not thrown, so after a failure the list
 * may be partial or may still hold an earlier run's layouts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Windows.Utilities.Plugin;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Mirilix.Interop.acad;
using Utilities = Mirilix.Interop.acad.Utilities;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    internal class LayoutProcessor : ILayoutReader
    {
        private const string CLASS_NAME = "Mirilix.AcadAddin.Common.LayoutProcessor";
        /// <summary>
        /// Its contents are replaced by every GetLayouts call; the field is never reassigned after
        /// construction.
        /// </summary>
        private List<LayoutData> m_oLayouts;

        public LayoutProcessor()
        {
            using (new LogBeginEnd("Mirilix.AcadAddin.Common.LayoutProcessorLayoutProcessor()"))
            {
                m_oLayouts = new List<LayoutData>();
            }
        }

        /// <summary>
        /// The Begin call here is matched by End in finally, so the log's begin/end pairs stay
        /// balanced even when opening the database fails.
        /// </summary>
        public void Process(bool pSkipModel)
        {
            try
            {
                PushbuttonPub.log.Begin("Mirilix.AcadAddin.Common.LayoutProcessorProcess(" + pSkipModel.ToString() + ")");
                // The monitor is disposed right after GetLayouts, so its Database is used only
                // inside this block.
                using (DatabaseMonitor databaseMonitor = new DatabaseMonitor(string.Empty))
                {
                    GetLayouts(pSkipModel, databaseMonitor.Database);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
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
                PushbuttonPub.log.Begin("Mirilix.AcadAddin.Common.LayoutProcessorProcess(" + pFileName + ", " + pSkipModel.ToString() + ")");
                using (DatabaseMonitor databaseMonitor = new DatabaseMonitor(pFileName))
                {
                    GetLayouts(pSkipModel, databaseMonitor.Database);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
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
                // This Begin nests inside the caller's Begin/End, so each run logs two levels.
                PushbuttonPub.log.Begin("Mirilix.AcadAddin.Common.LayoutProcessorGetLayouts(" + pSkipModel.ToString() + ", db)");
                // Cleared inside the try, so a read error leaves only the layouts added before it.
                m_oLayouts.Clear();

                // The transaction only reads and is disposed without a commit.
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    DBDictionary dbLayout = (DBDictionary)trans.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                    foreach (DBDictionaryEntry iter in dbLayout)
                    {
                        // Dictionary entries that are not Layout objects are skipped.
                        Layout layout = trans.GetObject(iter.Value, OpenMode.ForRead) as Layout;
                        if (layout != null)
                        {
                            // Keeps every layout when pSkipModel is false; when it is true, the
                            // model layout is dropped, so Model, Layout1 and Layout2 become
                            // Layout1 and Layout2.
                            if (!pSkipModel || !layout.ModelType)
                            {
                                LayoutData pdfLayout = new LayoutData();

                                pdfLayout.Name = layout.LayoutName;
                                pdfLayout.TabOrder = layout.TabOrder;
                                pdfLayout.IsSelected = layout.TabSelected;

                                // Records follow dictionary order, not tab order; TabOrder is kept
                                // on each record for ordering.
                                m_oLayouts.Add(pdfLayout);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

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

        public IList<LayoutData> GetAllData()
        {
            // Returns the internal list itself, which later Process calls clear and refill.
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

        /// <summary>
        /// Any pInput that is not a Database is ignored, and the list is left as it was.
        /// </summary>
        public void Process<D>(D pInput, bool pSkipModel)
        {
            Database db = pInput as Database;
            if (db != null) 
            {
                try
                {
                    PushbuttonPub.log.Begin("Mirilix.AcadAddin.Common.LayoutProcessorProcess<"+ pInput.GetType() +">(pInput, " + pSkipModel.ToString() + ")");
                    GetLayouts(pSkipModel, db);
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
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
    }
}
