/*
 * Decides whether a conversion job should be created and records each job's outcome in a Firebird
 * database, using prepared stored-procedure commands on one shared connection. Configure must run
 * first: it opens the database, or creates it when opening fails, runs the schema setup procedures
 * on that failure path, and builds the command and parameter objects that the other methods reuse.
 * BeforeJobCreated either deduplicates through a 15-second in-memory dictionary or calls
 * ADDJOB_IFNEWER, whose returned ID becomes the job's DatabaseJobId. JobCreated then hooks the
 * job's stage-end and failure events so SUCCESS and FAILURE are recorded against that ID. Each
 * shared command is used under a lock object so concurrent callers don't overwrite each other's
 * parameter values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Data.OleDb;

using Mirilix.Configuration;
using Mirilix.Converters;

using FirebirdSql.Data.FirebirdClient;

namespace Mirilix.Hydra.Jobs
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets instances be used by reference across application
    /// domain boundaries.
    /// </summary>
    class FilterListenerSQL : MarshalByRefObject, IJobListener, IConfigurable
    {
        /// <summary>
        /// Composite format string whose placeholders Configure fills, in order, with the server
        /// name, user name, password and database path; pooling=false makes each FbConnection open
        /// its own physical connection.
        /// </summary>
        internal const string ConnectionString = "server={0};user id={1}; password={2}; database={3}; pooling=false";

        /// <summary>
        /// addlock serialises use of both add commands and the legacy select; failurelock and
        /// successlock each guard the command of the same name.
        /// </summary>
        private object addlock = new object();
        private object stagelock = new object();
        private object failurelock = new object();
        private object successlock = new object();

        /// <summary>
        /// The single connection every command runs on; it is opened in Configure and disposed in
        /// Dispose.
        /// </summary>
        FbConnection sqldb;
        IDbCommand addjobifnewer;
        IDbCommand addjob;
        IDbCommand stageupdate;
        IDbCommand failure;
        IDbCommand success;
        /// <summary>
        /// Parameters bound to the addjob command in Configure and filled under addlock just before
        /// each execution.
        /// </summary>
        IDbDataParameter addjobin;
        IDbDataParameter addjobout;
        IDbDataParameter addjobiext;
        IDbDataParameter addjoboext;
        IDbDataParameter addjobinhash;
        IDbDataParameter addjobouthash;
        IDbDataParameter addjobmodtime;

        /// <summary>
        /// A separate set of parameter objects bound to addjobifnewer, filled the same way as the
        /// addjob set.
        /// </summary>
        IDbDataParameter addjobifnewerin;
        IDbDataParameter addjobifnewerout;
        IDbDataParameter addjobifneweriext;
        IDbDataParameter addjobifneweroext;
        IDbDataParameter addjobifnewerinhash;
        IDbDataParameter addjobifnewerouthash;
        IDbDataParameter addjobifnewermodtime;
        IDbDataParameter stageupdateid;
        IDbDataParameter stageupdatestage;

        IDbDataParameter failureid;
        IDbDataParameter failuremsg;
        IDbDataParameter successid;

        /// <summary>
        /// Static, so it affects every instance; Configure sets it to true when DisableLogging is
        /// "yes", and no shown code sets it back to false.
        /// </summary>
        public static bool isLoggingDisabled = false;

        /// <summary>
        /// Maps an input path to the time it was first seen; guarded by fLock, because Dictionary
        /// is not thread safe.
        /// </summary>
        private Dictionary<string, DateTime> ShortTermFilterDictionary = new Dictionary<string, DateTime>();
        private object fLock = new object();
        /// <summary>
        /// Will add the file to the local dictionary <c>ShortTermFilterDictionary</c>.  If the 
        /// file already exists in the dictionary than this will return true.
        /// </summary>
        /// <param name="inputPath">The file we are checking</param>
        /// <returns>True if the file is already in the dictionary, otherwise it returns false</returns>
        private bool IsFileInShortTermDictionary(string inputPath)
        {
            // Any exception makes the method return false, so on failure the file is treated as
            // new.
            try
            {
                // The keys are copied into an array first, because removing entries while
                // enumerating Keys would throw InvalidOperationException.
                int keysCount = ShortTermFilterDictionary.Keys.Count;
                string[] keys = new string[keysCount];
                ShortTermFilterDictionary.Keys.CopyTo(keys, 0);
                //clean the collection
                for (int i = keysCount - 1; i >= 0; i--)
                {
                    // Uses local time; an entry added at time t and checked 16 s later gives 16 >
                    // 15 and is removed, so the same path is accepted again.
                    TimeSpan timeOld = DateTime.Now.Subtract(ShortTermFilterDictionary[keys[i]]);
                    if (timeOld.TotalSeconds > 15)
                    {
                        ShortTermFilterDictionary.Remove(keys[i]);
                    }
                }


                // After the purge, presence means the path was first seen within the last 15
                // seconds; the stored time is not refreshed, so the window counts from the first
                // sighting.
                if (ShortTermFilterDictionary.ContainsKey(inputPath))
                {
                    return true;
                }
                else
                {
                    ShortTermFilterDictionary.Add(inputPath, DateTime.Now);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false to suppress the job; when FilterFromDB is set, the database decides,
        /// otherwise the in-memory dictionary does.
        /// </summary>
        public bool BeforeJobCreated(IJob j)
        {
            // Without database filtering, only the short-term dedupe applies, and an accepted job
            // is always inserted through ADDJOB.
            if (j.FilterFromDB == false)
            {
                #region Adding to the dictionary
                // The lock covers only the dictionary check, not the database insert that follows.
                lock (fLock)
                {
                    // Only the first sub-job's input path is used as the dedupe key.
                    if (IsFileInShortTermDictionary(j.SubJobs[0].InputFileName) == true)
                    {
                        return false;
                    }
                }
                #endregion
                BeforeJobCreatedUnfiltered(j);
                return true;
            }

            // With logging disabled, every database-filtered job is accepted and no DatabaseJobId
            // is assigned.
            if (isLoggingDisabled)
            {
                return true;
            }

            long newid;

            // The lock is held while the parameters are set and the command runs, so values from
            // two threads cannot mix.
            lock (addlock)
            {
                addjobifnewerin.Value = j.SubJobs[0].InputFileName;
                // string.GetHashCode returns an int, which is stored in an Int64 parameter.
                addjobifnewerinhash.Value = j.SubJobs[0].InputFileName.GetHashCode();
                addjobifneweriext.Value = Path.GetExtension(j.SubJobs[0].InputFileName);

                // The output path joins OutputDir with only the file-name part of the first output
                // name; for example, OutputDir "C:\out" and "sub\a.mp3" give "C:\out\a.mp3".
                addjobifnewerout.Value = j.OutputDir + Path.DirectorySeparatorChar + Path.GetFileName(j.OutputFileName[0]);
                addjobifnewerouthash.Value = (addjobifnewerout.Value as string).GetHashCode();
                addjobifneweroext.Value = Path.GetExtension(j.OutputFileName[0]);

                // Last-write time in ticks; the procedure's MODTIME comparison uses it to find an
                // existing row at least as new as the file.
                addjobifnewermodtime.Value = File.GetLastWriteTime(j.SubJobs[0].InputFileName).Ticks;
                // ExecuteScalar returns the ID produced by the procedure. The conversion to long
                // throws if the procedure yields a database null.
                newid = Convert.ToInt64(addjobifnewer.ExecuteScalar());
            }

            // Trace: IDs 0, 1024, 2048 and 3072 match the first clause, and 4096, 8192 and so on
            // match the second; 5120 matches neither, and -1 doesn't either, because -1 % 1024 is
            // -1.
            if ((newid < 4096 && newid % 1024 == 0) || newid % 4096 == 0)
            {
                IDbCommand deleteid = sqldb.CreateCommand();
                try
                {
                    // NonQuery swallows errors, so a failing DELETE_SYSIDS doesn't stop job
                    // creation; the command is disposed in the finally block either way.
                    NonQuery(deleteid, "EXECUTE PROCEDURE DELETE_SYSIDS;");
                }
                finally
                {
                    if (deleteid != null)
                    {
                        deleteid.Dispose();
                    }
                }
            }

            // An ID of -1 rejects the job; any other value, including one that triggered the
            // cleanup, is stored on the job.
            if (newid != -1)
            {
                j.DatabaseJobId = newid;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Always inserts through ADDJOB with no newer-row check; also called from BeforeJobCreated
        /// for jobs that aren't database-filtered.
        /// </summary>
        public void BeforeJobCreatedUnfiltered(IJob j)
        {
            if (isLoggingDisabled)
            {
                return;
            }

            long newid;
            lock (addlock)
            {
                addjobin.Value = j.SubJobs[0].InputFileName;
                addjobinhash.Value = j.SubJobs[0].InputFileName.GetHashCode();
                addjobiext.Value = Path.GetExtension(j.SubJobs[0].InputFileName);

                addjobout.Value = j.OutputDir + Path.DirectorySeparatorChar + Path.GetFileName(j.OutputFileName[0]);
                addjobouthash.Value = (addjobout.Value as string).GetHashCode();
                addjoboext.Value = Path.GetExtension(j.OutputFileName[0]);

                addjobmodtime.Value = File.GetLastWriteTime(j.SubJobs[0].InputFileName).Ticks;
                newid = Convert.ToInt64(addjob.ExecuteScalar());
            }

            // The same periodic DELETE_SYSIDS trigger as in BeforeJobCreated, using the same ID
            // trace.
            if ((newid < 4096 && newid % 1024 == 0) || newid % 4096 == 0)
            {
                IDbCommand deleteid = sqldb.CreateCommand();
                try
                {
                    NonQuery(deleteid, "EXECUTE PROCEDURE DELETE_SYSIDS;");
                }
                finally
                {
                    if (deleteid != null)
                    {
                        deleteid.Dispose();
                    }
                }
            }

            // Assigned with no -1 check, so whatever ADDJOB returns becomes the job ID.
            j.DatabaseJobId = newid;

        }

        internal const string selectCommandText = "SELECT * FROM conversionTable WHERE inputpath=? AND outputpath=?;";
        IDbCommand select;
        IDbDataParameter selectInputPath;
        IDbDataParameter selectOutputPath;
        /// <summary>
        /// True only when LegacyMode is "yes" and the legacy select was prepared without error.
        /// </summary>
        bool checkV2database;

        /// <summary>
        /// Returns false to skip a job whose CONVERSIONTABLE row is at least as new as the input
        /// and has either failed three or more times or whose output file exists; returns true in
        /// every other case, including when legacy checking is off.
        /// </summary>
        public bool BeforeJobCreatedLegacy(IJob j)
        {
            if (!isLoggingDisabled && checkV2database && j.FilterFromDB)
            {
                // Uses addlock because the select parameters are shared fields, just like the add
                // parameters.
                lock (addlock)
                {
                    selectInputPath.Value = j.SubJobs[0].InputFileName;
                    selectOutputPath.Value = j.OutputDir + Path.DirectorySeparatorChar + Path.GetFileName(j.OutputFileName[0]);
                    // The using block disposes the reader even when the method returns early from
                    // inside it.
                    using (IDataReader r = select.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // Columns are read by ordinal from SELECT *, so this depends on the
                            // table's column order; the comparison below uses ToFileTime, which
                            // counts 100-ns intervals from 1601 UTC, not the Ticks values written
                            // by the add methods.
                            long v2moddate = r.GetInt64(2);
                            int v2failures = r.GetInt32(3);
                            // Trace: a stored date of 0 never skips; a stored date equal to the
                            // file time with 3 failures skips; 2 failures and no output file lets
                            // the job proceed.
                            if (v2moddate != 0 && v2moddate >= File.GetLastWriteTime(j.SubJobs[0].InputFileName).ToFileTime() &&
                                (v2failures >= 3 || File.Exists(selectOutputPath.Value as string))
                                )
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Must run after BeforeJobCreated, since the handlers use the DatabaseJobId set there; the
        /// handlers are never unsubscribed here.
        /// </summary>
        public void JobCreated(IJob j)
        {
            j.AfterStageEnd += new JobAfterStageEventHandler(j_JobEnded);
            j.JobFailed += new JobEventHandler(j_JobFailed);
        }

        private void j_JobEnded(IJob job, JobStageEnum change)
        {
            if (isLoggingDisabled)
            {
                return;
            }

            // Only the FINISHED stage is recorded; all other stage ends are ignored.
            if (change == JobStageEnum.FINISHED)
            {
                // Jobs with more or fewer than one sub-job, or with no output names, are not
                // marked as successful.
                if (job.SubJobs.Count != 1)
                    return;
                if (job.OutputFileName.Count == 0)
                    return;
                lock (successlock)
                {
                    // DatabaseJobId is a long, assigned to a parameter declared as Int32.
                    successid.Value = job.DatabaseJobId;
                    success.ExecuteNonQuery();
                }
            }
        }
        private void j_JobFailed(IJob job)
        {
            if (isLoggingDisabled)
            {
                return;
            }

            // Records the job's LastError text against its database ID under its own lock.
            lock (failurelock)
            {
                failureid.Value = job.DatabaseJobId;
                failuremsg.Value = job.LastError;
                failure.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Releases the prepared commands and closes the connection.
        /// </summary>
        public void Dispose()
        {
            // Each command is null-checked, because Configure may have returned early or failed
            // before creating it; the connection is disposed after its commands.
            if (select != null) select.Dispose();
            if (addjobifnewer != null) addjobifnewer.Dispose();
            if (addjob != null) addjob.Dispose();
            if (stageupdate != null) stageupdate.Dispose();
            if (failure != null) failure.Dispose();
            if (success != null) success.Dispose();
            if (sqldb != null) sqldb.Dispose();
        }

        /// <summary>
        /// Overwrites CommandText, so one command object can run a sequence of statements; returns
        /// false on any exception, and every caller shown ignores that result.
        /// </summary>
        private bool NonQuery(IDbCommand cmd, string query)
        {
            try
            {
                cmd.CommandText = query;
                cmd.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true without connecting when logging is disabled; otherwise returns true only if
        /// the connection is open at the end, and any escaping exception is logged and yields
        /// false.
        /// </summary>
        public bool Configure(IConfiguration iConfig)
        {
            try
            {
                // Exact, case-sensitive comparison with "yes".
                if (iConfig.GetString("DisableLogging") == "yes")
                {
                    isLoggingDisabled = true;
                    return true;
                }

                string serv = iConfig.GetString("ServerName");
                string user = iConfig.GetString("UserName");
                string pass = iConfig.GetString("Password");
                string data = iConfig.GetString("DatabasePath");

                StringBuilder connectionBuilder = new StringBuilder();
                connectionBuilder.AppendFormat(ConnectionString, serv, user, pass, data);
                sqldb = new FbConnection(connectionBuilder.ToString());
                // Set only after Open succeeds, so the catch block can tell a failed open (create
                // the database) from a failed cleanup (log only).
                bool alreadyExists = false;
                try
                {
                    sqldb.Open();
                    alreadyExists = true;
                    IDbCommand cleanup = sqldb.CreateCommand();
                    try
                    {
                        // Runs on every successful open, removing SYSIDS rows whose ID is above
                        // 65534.
                        cleanup.CommandText = "DELETE FROM SYSIDS WHERE ID>65534;";
                        cleanup.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cleanup != null)
                        {
                            cleanup.Dispose();
                        }
                    }
                }
                catch
                {
                    // When the open succeeded, only a debug message is logged, and the schema
                    // setup below still runs on the open connection.
                    if (alreadyExists)
                    {
                        Logger.SysLog.Debug("FilterListenerSQL", "constructor",
                            "Could not log job because it could not find the server.");
                    }
                    else
                    {
                        // Creates the database with the same connection string and opens it; if
                        // either step throws, the outer catch returns false.
                        FbConnection.CreateDatabase(connectionBuilder.ToString());
                        sqldb.Open();
                        Logger.SysLog.Debug("FilterListenerSQL", "constructor",
                            "Mysql server seems to not have been setup");
                    }
                    // Schema setup runs only on this failure path; every statement goes through
                    // NonQuery, so a failing statement is ignored and the sequence continues in
                    // the order written.
                    IDbCommand checkdbidx = sqldb.CreateCommand();
                    try
                    {
                        // This SELECT runs through ExecuteNonQuery, so its rows are discarded.
                        NonQuery(checkdbidx, "SELECT RDB$INDEX_NAME FROM RDB$INDICES WHERE RDB$INDICES.RDB$UNIQUE_FLAG = 1  AND RDB$TABLE_NAME = 'CONVERSIONTABLE'   ORDER BY RDB$INDICES.RDB$RELATION_NAME; ");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_INPUTFILEPATH_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_OUTPUTFILEPATH_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE REMOVE_STARTTIME_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_STARTTIME_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE REMOVE_ENDTIME_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_ENDTIME_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_INPUTPATHHASH_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_OUTPUTPATHHASH_INDEX");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE REMOVE_SYSIDS_USED");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_SYSIDS_USED");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE REMOVE_SYSIDS_CREATED");
                        // Defines ADDJOB_IFNEWER between the removal and re-adding of
                        // SYSIDS_CREATED.
                        CreateAddJobProcedure(checkdbidx);
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_SYSIDS_CREATED");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE ADD_TABLEID_TRIGGER");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE DELETE_SYSIDS");
                        NonQuery(checkdbidx, "EXECUTE PROCEDURE REMOVE_ADD_JOB;");
                        NonQuery(checkdbidx, "GRANT EXECUTE ON PROCEDURE ADD_OUTPUTFILEPATH_INDEX TO PUBLIC;");
                        NonQuery(checkdbidx, "GRANT EXECUTE ON PROCEDURE ADD_INPUTFILEPATH_INDEX TO PUBLIC;");
                        NonQuery(checkdbidx, "GRANT EXECUTE ON PROCEDURE ADD_STARTTIME_INDEX TO PUBLIC;");
                        NonQuery(checkdbidx, "GRANT EXECUTE ON PROCEDURE ADD_ENDTIME_INDEX TO PUBLIC;");
                        NonQuery(checkdbidx, "GRANT EXECUTE ON PROCEDURE DELETE_SYSIDS TO PUBLIC;");
                        NonQuery(checkdbidx, "GRANT EXECUTE ON PROCEDURE ADDJOB TO PUBLIC;");
                    }
                    finally
                    {
                        if (checkdbidx != null)
                        {
                            checkdbidx.Dispose();
                        }
                    }
                }

                // All commands share the one connection; with the StoredProcedure type,
                // CommandText is the procedure's name.
                addjobifnewer = sqldb.CreateCommand();
                addjob = sqldb.CreateCommand();
                stageupdate = sqldb.CreateCommand();
                failure = sqldb.CreateCommand();
                success = sqldb.CreateCommand();

                addjobifnewer.CommandType = CommandType.StoredProcedure;
                addjob.CommandType = CommandType.StoredProcedure;
                stageupdate.CommandType = CommandType.StoredProcedure;
                failure.CommandType = CommandType.StoredProcedure;
                success.CommandType = CommandType.StoredProcedure;

                addjobifnewer.CommandText = "ADDJOB_IFNEWER";
                addjob.CommandText = "ADDJOB";
                stageupdate.CommandText = "STAGEUPDATE";
                failure.CommandText = "FAILURE";
                success.CommandText = "SUCCESS";

                // Parameter names must match the procedure's input names, such as those in
                // CreateAddJobProcedure.
                addjobin = addjob.CreateParameter();
                addjobin.ParameterName = "INPUTPATH";
                addjobin.DbType = System.Data.DbType.String;

                addjobout = addjob.CreateParameter();
                addjobout.ParameterName = "OUTPUTPATH";
                addjobout.DbType = System.Data.DbType.String;

                addjobiext = addjob.CreateParameter();
                addjobiext.ParameterName = "INEXT";
                addjobiext.DbType = System.Data.DbType.String;

                addjoboext = addjob.CreateParameter();
                addjoboext.ParameterName = "OUTEXT";
                addjoboext.DbType = System.Data.DbType.String;

                addjobinhash = addjob.CreateParameter();
                addjobinhash.ParameterName = "INPUTPATHHASH";
                addjobinhash.DbType = System.Data.DbType.Int64;

                addjobouthash = addjob.CreateParameter();
                addjobouthash.ParameterName = "OUTPUTPATHHASH";
                addjobouthash.DbType = System.Data.DbType.Int64;

                addjobmodtime = addjob.CreateParameter();
                addjobmodtime.ParameterName = "MODTIME";
                addjobmodtime.DbType = System.Data.DbType.Int64;

                addjobifnewerin = addjobifnewer.CreateParameter();
                addjobifnewerin.ParameterName = "INPUTPATH";
                addjobifnewerin.DbType = System.Data.DbType.String;

                addjobifnewerout = addjobifnewer.CreateParameter();
                addjobifnewerout.ParameterName = "OUTPUTPATH";
                addjobifnewerout.DbType = System.Data.DbType.String;

                addjobifneweriext = addjobifnewer.CreateParameter();
                addjobifneweriext.ParameterName = "INEXT";
                addjobifneweriext.DbType = System.Data.DbType.String;

                addjobifneweroext = addjobifnewer.CreateParameter();
                addjobifneweroext.ParameterName = "OUTEXT";
                addjobifneweroext.DbType = System.Data.DbType.String;

                addjobifnewerinhash = addjobifnewer.CreateParameter();
                addjobifnewerinhash.ParameterName = "INPUTPATHHASH";
                addjobifnewerinhash.DbType = System.Data.DbType.Int64;

                addjobifnewerouthash = addjobifnewer.CreateParameter();
                addjobifnewerouthash.ParameterName = "OUTPUTPATHHASH";
                addjobifnewerouthash.DbType = System.Data.DbType.Int64;

                addjobifnewermodtime = addjobifnewer.CreateParameter();
                addjobifnewermodtime.ParameterName = "MODTIME";
                addjobifnewermodtime.DbType = System.Data.DbType.Int64;

                stageupdateid = addjobifnewer.CreateParameter();
                stageupdateid.ParameterName = "ID";
                stageupdateid.DbType = System.Data.DbType.Int32;

                stageupdatestage = addjobifnewer.CreateParameter();
                stageupdatestage.ParameterName = "STAGE";

                failureid = addjobifnewer.CreateParameter();
                failureid.ParameterName = "ID";
                failureid.DbType = System.Data.DbType.Int32;

                failuremsg = addjobifnewer.CreateParameter();
                failuremsg.ParameterName = "MSG";

                successid = addjobifnewer.CreateParameter();
                successid.ParameterName = "ID";
                successid.DbType = System.Data.DbType.Int32;

                // Parameters are added in the order the procedure signature declares them: input
                // path, its hash, input extension, output path, its hash, output extension,
                // modification time.
                addjob.Parameters.Add(addjobin);
                addjob.Parameters.Add(addjobinhash);
                addjob.Parameters.Add(addjobiext);
                addjob.Parameters.Add(addjobout);
                addjob.Parameters.Add(addjobouthash);
                addjob.Parameters.Add(addjoboext);
                addjob.Parameters.Add(addjobmodtime);

                addjobifnewer.Parameters.Add(addjobifnewerin);
                addjobifnewer.Parameters.Add(addjobifnewerinhash);
                addjobifnewer.Parameters.Add(addjobifneweriext);
                addjobifnewer.Parameters.Add(addjobifnewerout);
                addjobifnewer.Parameters.Add(addjobifnewerouthash);
                addjobifnewer.Parameters.Add(addjobifneweroext);
                addjobifnewer.Parameters.Add(addjobifnewermodtime);

                stageupdate.Parameters.Add(stageupdateid);
                stageupdate.Parameters.Add(stageupdatestage);

                failure.Parameters.Add(failureid);
                failure.Parameters.Add(failuremsg);

                success.Parameters.Add(successid);

                // If any of these four Prepare calls throws, the outer catch logs it and Configure
                // returns false.
                addjobifnewer.Prepare();
                stageupdate.Prepare();
                failure.Prepare();
                success.Prepare();
                // If preparing ADDJOB fails, CreateAddJobProcedure runs and Prepare is retried
                // once; a second failure escapes to the outer catch.
                try
                {
                    addjob.Prepare();
                }
                catch
                {
                    IDbCommand recreateprocedure = sqldb.CreateCommand();
                    try
                    {
                        CreateAddJobProcedure(recreateprocedure);
                        addjob.Prepare();
                    }
                    finally
                    {
                        if (recreateprocedure != null)
                        {
                            recreateprocedure.Dispose();
                        }
                    }
                }

                // A failure while setting up the legacy select is logged and turns legacy checking
                // off, but Configure still succeeds.
                if (iConfig.GetString("LegacyMode") == "yes")
                {
                    try
                    {
                        select = sqldb.CreateCommand();
                        // Positional ? placeholders bind by order: the input path parameter first,
                        // then the output path.
                        select.CommandText = "SELECT * FROM CONVERSIONTABLE WHERE INPUTPATH=? AND OUTPUTPATH=?;";

                        selectInputPath = select.CreateParameter();
                        selectOutputPath = select.CreateParameter();

                        select.Parameters.Add(selectInputPath);
                        select.Parameters.Add(selectOutputPath);

                        select.Prepare();

                        checkV2database = true;
                    }
                    catch (Exception v2checkException)
                    {
                        Logger.SysLog.Error("FilterListenerSQL", "Configuration", v2checkException);
                        checkV2database = false;
                    }
                }
                else
                {
                    checkV2database = false;
                }
                return sqldb.State == ConnectionState.Open;
            }
            catch (Exception ex)
            {
                Logger.SysLog.Error("FilterListenerSQL", "Configuration", ex);
                return false;
            }
        }

        /// <summary>
        /// Defines ADDJOB_IFNEWER: it looks up the first row with the same paths, MODTIME at least
        /// the given one and no failure message; a found ID below 65535 runs SUCCESS. With no row
        /// found, a new ID from GET_SYSIDS is inserted; otherwise the row is updated and its
        /// failure fields are reset. SUSPEND returns ID as a row for ExecuteScalar. Trace: with a
        /// stored MODTIME of 100, a call with 90 finds the row and updates it; a call with 110
        /// inserts a new row. NonQuery hides the error when the procedure already exists.
        /// </summary>
        private void CreateAddJobProcedure(IDbCommand cmd)
        {
            NonQuery(cmd, "CREATE PROCEDURE ADDJOB_IFNEWER("
            + " INPUTPATH VARCHAR(4096), INPUTPATHHASH BIGINT, INEXT VARCHAR(16), "
            + " OUTPUTPATH VARCHAR(4096), OUTPUTPATHHASH BIGINT, OUTEXT VARCHAR(16), "
            + " MODTIME BIGINT)"
            + " RETURNS (ID INT) AS BEGIN"
            + " SELECT FIRST 1 TABLEID FROM CONVERSIONTABLE"
            + " WHERE INPUTPATH=:INPUTPATH AND OUTPUTPATH=:OUTPUTPATH AND MODTIME>=:MODTIME AND FIRSTFAILUREMSG IS NULL"
            + " INTO :ID;"
            + " IF (ID<65535) THEN"
            + " EXECUTE PROCEDURE SUCCESS(ID);"
            + " IF (ID IS NULL) THEN BEGIN"
            + " EXECUTE PROCEDURE INSERT_SYSIDS(); EXECUTE PROCEDURE GET_SYSIDS() RETURNING_VALUES ID;"
            + " INSERT INTO CONVERSIONTABLE (TABLEID, INPUTPATH, INPUTPATHHASH, OUTPUTPATH, OUTPUTPATHHASH, INEXT, OUTEXT, STARTER, MODTIME)"
            + " VALUES (:ID, :INPUTPATH, :INPUTPATHHASH, :OUTPUTPATH, :OUTPUTPATHHASH, :INEXT, :OUTEXT, 'YES', :MODTIME);"
            + " END"
            + " ELSE"
            + " UPDATE CONVERSIONTABLE SET TABLEID=:ID, INPUTPATH=:INPUTPATH, INPUTPATHHASH=:INPUTPATHHASH, OUTPUTPATH=:OUTPUTPATH, OUTPUTPATHHASH=:OUTPUTPATHHASH"
            + " , INEXT=:INEXT, OUTEXT=:OUTEXT, STARTER='YES', FIRSTTIMESTAMP=NULL, FIRSTFAILUREMSG=NULL, STARTED=NULL,"
            + " STARTER='YES', MODTIME=:MODTIME"
            + " WHERE INPUTPATH=:INPUTPATH AND OUTPUTPATH=:OUTPUTPATH;"
            + " SUSPEND;"
            + " END;");
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public string LastError
        {
            get
            {
                return null;
            }
        }
    }
}
