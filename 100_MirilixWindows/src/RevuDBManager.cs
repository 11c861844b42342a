/*
 * Keeps the local SQL Server Compact database RevuDB.sdf, stored beside the preferences file, and
 * hands out RevuDBEntities contexts for it. Startup waits until preferences are loaded, then a
 * background thread waits for the file, opens the cached context through RevuDBE and runs a test
 * query to set IsLoaded. RevuDBETempConnection upgrades the file when the stored version is not
 * "4.0", builds the entity connection string and adds the sPagePosition column if it is missing.
 * If that fails it retries once, then turns the recent-file feature off. Clear_Close and
 * Reset_Database drop the cached context and replace the database file.
 */
using System;
using System.Linq;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using Mirilix.Framework.Support.Preferences;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using System.Threading;
using System.IO;

namespace Mirilix.Windows
{
    public class RevuDBManager
    {
        #region Statics
        /// <summary>
        /// Holds the last ID handed out; it starts at -1 so the first call takes the current tick
        /// count.
        /// </summary>
        private static long mID = -1;
        /// <summary>
        /// Returns increasing values: the current tick count, or the last ID plus one when the
        /// clock has not moved past it. For example, two calls within tick T give T and then T+1.
        /// </summary>
        public static long GetUniqueID()
        {
            long lID = System.DateTime.Now.Ticks;

            if (lID <= mID)
            {
                mID++;
            }
            else
            {
                mID = lID;
            }

            return mID;
        }

        #endregion
        
        #region Members
        private RevuDBEntities _LocalDB;
        private bool _isloaded;
        private string _DBPath;
        private bool _TriedUpgrade = false;
        #endregion


        #region Constructors
        
        public RevuDBManager()
        {
            string sDir = Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);

            _DBPath = Path.Combine(sDir, "RevuDB.sdf");
            // Points |DataDirectory| in the entity connection string at the same folder as
            // _DBPath, so both refer to one file.
            AppDomain.CurrentDomain.SetData("DataDirectory", sDir);
            _isloaded = false;
            _LocalDB = null;
        }

        #endregion

        #region Internal Funcs

        /// <summary>
        /// The OnLoaded handler receives a double, which the overload below ignores.
        /// </summary>
        internal void Startup(PreferenceManager prefs)
        {
            if (APreferences.Keg.Loaded)
            {
                Thread_Startup();
            }
            else
            {
                prefs.OnLoaded += new HandlerDouble(Thread_Startup);
            }
        }

        void Thread_Startup(double value)
        {
            Thread_Startup();
        }

        private void Thread_Startup()
        {   
            Thread th = new Thread(new ThreadStart(this.Thread_Funk));
            th.IsBackground = true;
            th.Start();
        }

        private void Thread_Funk()
        {
            if (APreferences.Keg.RecentFileEnable == true)
            {
                try
                {
                    int k = 0;

                    // Checks for the file up to 51 times with a 100 ms sleep between checks, about
                    // five seconds in all, then goes on even if the file never appears.
                    while (!File.Exists(_DBPath) && k++ <= 50)
                    {
                        Thread.Sleep(100);
                    }
                    
                    if (this.RevuDBE != null)
                    {
                        // Counting PinnedFiles makes the lazily built context open a connection
                        // and run a query, so failures show up here. The count itself is
                        // discarded.
                        k = (from a in RevuDBE.PinnedFiles select a).Count();
                    }
                    
                    this._isloaded = true;
                }
                catch (Exception ex)
                {
                    // A context that was built but failed the query still marks the manager as
                    // loaded. The error is reported either way.
                    if (RevuDBE != null)
                    {
                        this._isloaded = true;
                    }

                    PDFUtil.Report.Err(ex);                    
                }
            }            
        }

        public bool IsLoaded
        {
            get
            {
                return this._isloaded;
            }
        }

        public RevuDBEntities RevuDBE
        {
            get
            {
                // Returns null whenever the feature is disabled, so callers must check for null.
                // The first context is cached in _LocalDB until Clear_Close.
                if (APreferences.Keg.RecentFileEnable == true)
                {
                    if (_LocalDB == null)
                    {
                        _LocalDB = RevuDBETempConnection;
                    }
                    return _LocalDB;
                }

                return null;
            }
        }

        public RevuDBEntities RevuDBETempConnection
        {
            get
            {
                if (APreferences.Keg.RecentFileEnable == true)
                {
                    if (APreferences.Keg.RecentFileDataBaseVersion != "4.0")
                    {
                        try
                        {
                            using (SqlCeEngine engine = new SqlCeEngine("Data Source=\"" + _DBPath + "\""))
                            {
                                // The version is stored as "4.0" before Upgrade runs, and any
                                // upgrade exception is swallowed. A failed upgrade is therefore
                                // only tried again after the catch below resets the version.
                                APreferences.Keg.RecentFileDataBaseVersion = "4.0";
                                engine.Upgrade();
                            }
                        }
                        catch
                        {
                        }

                    }




                    RevuDBEntities l_db = null;

                    try
                    {
                        // The csdl, ssdl and msl model resources are looked up in the assembly
                        // that calls this getter.
                        var asm = System.Reflection.Assembly.GetCallingAssembly();


                        var efConnBldr =
                            "metadata=res://" +
                            asm.FullName +
                            "/RevuDBModel.csdl|res://" +
                            asm.FullName + "/RevuDBModel.ssdl|res://" + asm.FullName + "/RevuDBModel.msl; provider=System.Data.SqlServerCe.4.0; provider connection string=\"Data Source=|DataDirectory|\\RevuDB.sdf\"";

                        l_db = new RevuDBEntities(efConnBldr);

                        int apply = l_db.ExecuteStoreQuery<int>("SELECT Count(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE  (TABLE_NAME = 'RecentFile') AND (COLUMN_NAME = 'sPagePosition')").FirstOrDefault();

                        // Adds a nullable 128-character sPagePosition column to RecentFile when
                        // INFORMATION_SCHEMA reports none, so the table matches
                        // RecentFile.sPagePosition.
                        if (apply == 0)
                        {
                            l_db.ExecuteStoreCommand("ALTER TABLE RecentFile ADD sPagePosition national character varying (128) NULL");
                        }
                        
                    }
                    catch (System.Exception ex)
                    {
                        PDFUtil.Report.Err(ex);

                        if (l_db != null)
                        {
                            l_db.Dispose();
                        }

                        // On the first failure the code sets the version to "unknown" and calls
                        // itself again, which forces another Upgrade attempt. Because
                        // _TriedUpgrade stays true, a second failure shows an error, disables the
                        // feature and returns null.
                        if (_TriedUpgrade == true)
                        {
                            Mirilix.Framework.Redline.Core.DoErrorMessage(Mirilix.Core.Localization.CoreLoc.Translated.ErrConnectingToRecents);
                            APreferences.Keg.RecentFileEnable = false;
                            return null;
                        }

                        _TriedUpgrade = true;
                        APreferences.Keg.RecentFileDataBaseVersion = "unknown";

                        return RevuDBETempConnection;
                    }

                    return l_db;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// The next RevuDBE access builds a new context.
        /// </summary>
        internal void Clear_Close()
        {
            if (_LocalDB != null)
            {
                _LocalDB.Connection.Close();
            }
            _LocalDB = null;
        }

        /// <summary>
        /// Deletes the database at the same path as _DBPath and copies in RevuDB.sdf from
        /// COMMON_FILES_LOCATION through LocalizationUtil. Errors are reported, not thrown.
        /// </summary>
        internal void Reset_Database()
        {
            try
            {
                string sTest = Path.Combine(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION), "RevuDB.sdf");
                string sOrig = Path.Combine(PreferenceCan.COMMON_FILES_LOCATION, "RevuDB.sdf");
                File.Delete(sTest);
                LocalizationUtil.CopyLocalizedFile(sOrig, sTest);
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }          
        }

    }
}
