/*
 * Reads conversion-job and client-print records from a Firebird database and shapes them into
 * DataTables for ASP.NET pages, alongside a few helpers that format GridView cells.
 * BuildConnectionString derives the connection string from the registry and an XML config file.
 * Each query method then opens the calling thread's connection, builds SQL from constant templates
 * by swapping a column list in for the "*" and appending WHERE conditions, reads rows into a table
 * made by a matching Generate method, and closes the connection in finally. Failures are logged
 * and the empty or partly filled table is returned instead of an exception. Convert helpers turn
 * durations into display text, and CreateFileTypeFilterSQL turns input-type codes into inputext
 * conditions.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using FirebirdSql.Data.FirebirdClient;
using System.Data;
using System.Text;
using System.IO;
using Microsoft.Win32;

using Mirilix.Configuration;

namespace ServerReporting
{
   public static class DataLayer
   {
      #region Static Variables

      /// <summary>
      /// Joins every job path to the job named by its latestjobid, so each path contributes one row
      /// for its most recent run. Query methods replace the single "*" with one of the column lists
      /// below, so the order of those lists is the reader index order.
      /// </summary>
      private const string SQL_ALLJOBS = @"SELECT * FROM jobpaths STRAIGHT JOIN jobs ON (latestjobid=jobid)";
      /// <summary>
      /// Same join, limited to the ten rows with the newest updatetime; only the short job list
      /// uses it.
      /// </summary>
      private const string SQL_RECENT_10 = @"SELECT FIRST 10 * FROM jobpaths STRAIGHT JOIN jobs ON (latestjobid=jobid) ORDER BY updatetime DESC";
      private const string SQL_ERROR_MSG = @"SELECT errormessage FROM failed";
      /// <summary>
      /// {0} takes the job id, and the subquery finds that job's path, so the result is every run
      /// recorded for the same path, not just the given job.
      /// </summary>
      private const string SQL_HISTORY = @"SELECT starttime, updatetime, state FROM jobs WHERE jobpathid=(SELECT jobpathid FROM jobs WHERE jobid={0})";
      private const string SQL_CLIENTJOBS = @"SELECT state, sender, applink, outputext, starttime, printtime FROM clientjobs";
      private const string SQL_CLIENTJOBS_GRAPH = @"SELECT * FROM clientjobs";
      /// <summary>
      /// stopTime-startTime is a timestamp difference, which comes back as a decimal number of days
      /// and is turned into text by ConvertDaysToSecondsString.
      /// </summary>
      private const string SQL_LONGEST_CONVERSION = @"SELECT MAX(stopTime-startTime) FROM jobs WHERE state='finished'";
      /// <summary>
      /// printtime holds milliseconds; rows with a zero print time are excluded, so MAX, MIN and
      /// AVG consider only recorded times.
      /// </summary>
      private const string SQL_LONGEST_CLIENTPRINT = @"SELECT MAX(printtime) FROM clientjobs WHERE state='finished' AND printtime!='0'";
      private const string SQL_AVERAGE_SUCCESS = @"SELECT AVG(stopTime-startTime) FROM jobpaths STRAIGHT JOIN jobs ON (latestjobid=jobid) WHERE state='finished'";
      private const string SQL_AVERAGE_CLIENTPRINT_SUCCESS = @"SELECT AVG(printtime) FROM clientjobs WHERE state='finished' AND printtime!='0'";
      private const string SQL_ORDER_BY_UPDATE = @" ORDER BY updatetime DESC";

      /// <summary>
      /// Column order matches reader indices 0 to 7 in GetJobDetailsData; the seventh item,
      /// updatetime - starttime, is the elapsed time in days.
      /// </summary>
      private const string SQL_DETAILS_COLUMNS = @"jobid, inputpath, outputpath, filemodifiedtime, starttime, updatetime, (updatetime - starttime), state";
      private const string SQL_SHORT_LIST_COLUMNS = @"inputpath, updatetime, state";
      /// <summary>
      /// Reader indices 0 to 7 in the filtered GetJobListData follow this order, ending with
      /// latestjobid, which is stored as JOBID.
      /// </summary>
      private const string SQL_FULL_LIST_COLUMNS = @"inputpath, outputpath, updatetime, state, inputext, starttime, (updatetime - starttime), latestjobid";
      /// <summary>
      /// Only start time and state are needed per row, because GetChartData buckets rows by start
      /// date and counts states.
      /// </summary>
      private const string SQL_GRAPH_COLUMNS = @"starttime, state";
      private const string SQL_COUNT = @"SELECT COUNT(*) FROM jobs";
      /// <summary>
      /// Counts paths whose latest job is still working; GetJobQueues appends a file-type condition
      /// to it with a leading AND.
      /// </summary>
      private const string SQL_COUNT_QUEUES = @"SELECT COUNT(*) FROM jobpaths STRAIGHT JOIN jobs ON (latestjobid=jobid) WHERE state='working'";
      private const string SQL_CLIENTJOBS_COUNT = @"SELECT COUNT(*) FROM clientjobs";

      /// <summary>
      /// Month abbreviation followed by the day number, used as the label of each chart row.
      /// </summary>
      private const string GRAPH_DATE_FORMAT = "MMM d";
      /// <summary>
      /// Format of the timestamp literals placed in WHERE clauses by BuildFbDateTime: day first,
      /// then month and year, with a 24-hour clock.
      /// </summary>
      private const string FB_DATE_FORMAT = "dd.MM.yyyy HH:mm:ss";

      /// <summary>
      /// Filled by BuildConnectionString with server, user, password and database; a custom string
      /// read from the registry bypasses this template entirely.
      /// </summary>
      private const string CONNECTION_STRING_TEMPLATE = "server={0};user id={1}; password={2}; database={3}; pooling=false";


      /// <summary>
      /// Key under HKEY_LOCAL_MACHINE that may hold the CustomConnectString and config values.
      /// </summary>
      private const string REG_BASE_SERVER_KEY = @"SOFTWARE\Mirilix Software\Server";

      private const string ERROR_GETTING_JOB_DATA = "Error getting data from JOBS/JOBPATHS tables";
      private const string ERROR_GETTING_CLIENT_DATA = "Error getting data from CLIENTJOBS table";

      /// <summary>
      /// Each thread has its own connection. Each query method opens it and closes it
      /// again in finally.
      /// </summary>
      [ThreadStatic]
      private static IDbConnection sqldb;

      #endregion





      /// <summary>
      /// This function reads the registry and basicconfig.xml file to create the connection string to the firebird database.
      /// </summary>
      /// <returns>The database connection string.</returns>
      public static string BuildConnectionString()
      {
         // Fallback values, used for any setting that no config file or matching listener entry
         // supplies.
         var server = "localhost";
         var user = "SYSDBA";
         var pw = "masterkey";
         var db = "BBConversionServer.fdb";

         var sb = new StringBuilder();

         try
         {
            var configPath = string.Empty;

            // OpenSubKey returns null when the key is absent; in that case the default config path
            // and the defaults apply.
            using (var registry = Registry.LocalMachine.OpenSubKey(REG_BASE_SERVER_KEY))
            {
               if (registry != null)
               {
                  try
                  {
                     // A non-empty CustomConnectString wins outright and is returned as stored,
                     // skipping the config file and the template.
                     var customConnectString = (string)registry.GetValue("CustomConnectString", string.Empty);
                     if (customConnectString != string.Empty) return customConnectString;

                     configPath = (string)registry.GetValue("config", string.Empty);
                  }
                  finally
                  {
                     registry.Close();
                  }
               }
            }

            // With no config value in the registry, the fixed installation path is tried instead.
            if (configPath == string.Empty) configPath = @"C:\Program Files\Mirilix Software\Conversion Server\basicconfig.xml";

            if (File.Exists(configPath))
            {
               // Only the first listener item named FLSQL is used, and its Server, UserID,
               // Password and Database settings replace all four defaults.
               var config = (XmlConfiguration)XmlConfiguration.CreateFromFile(configPath);
               var lstnrs = (XmlConfiguration)config.SubConfiguration("configuration/sequencer/listeners");

               foreach (XmlConfiguration lstnr in lstnrs.SubConfigurations("item"))
               {
                  if (lstnr.GetString("name") == "FLSQL")
                  {
                     server = lstnr.GetString("Server");
                     user = lstnr.GetString("UserID");
                     pw = lstnr.GetString("Password");
                     db = lstnr.GetString("Database");

                     break;
                  }
               }
            }
            else
            {
               // A missing file is not treated as an error; the defaults are formatted into the
               // template.
               ProcessData.log.Debug("BuildConnectionString", "basicconfig.xml not located, using default connection string");
            }
            sb.AppendFormat(CONNECTION_STRING_TEMPLATE, server, user, pw, db);
            return sb.ToString();
         }
         catch (Exception e)
         {
            // Any exception while reading the registry or the XML lands here. The string is built
            // from whatever values were set before the failure, so some of them may already come
            // from the config file.
            ProcessData.log.Err("BuildConnectionString", "Error reading config, switching to default connection string", e);

            sb.AppendFormat(CONNECTION_STRING_TEMPLATE, server, user, pw, db);
            return sb.ToString();
         }
      }


      #region Database Commands

      /// <summary>
      /// Initializes a firebird connection and opens it.
      /// </summary>
      /// <param name="pConnectString">The string necessary to connect to the database.</param>
      private static bool ConnectToDatabase(string pConnectString)
      {
         try
         {
            // The connection object is created once per thread from the first connect string. Later
            // calls on that thread reuse it even if they pass a different string.
            if (sqldb == null) sqldb = new FbConnection(pConnectString);
            // Reopens a connection that an earlier call closed. On failure the method returns
            // false, and each caller then skips its query and returns its empty table.
            if (sqldb.State != ConnectionState.Open) sqldb.Open();

            return true;
         }
         catch
         {
            ProcessData.LogError("ConnectToDatabase", "Error connecting to firebird database", null);
         }

         return false;
      }

      /// <summary>
      /// Closes the firebird connection.
      /// </summary>
      private static void CloseDatabaseConnection()
      {
         // Does nothing when the thread has no connection yet or it is already closed. The object
         // is kept, so the next ConnectToDatabase on this thread reuses it.
         if (sqldb != null && sqldb.State != ConnectionState.Closed) sqldb.Close();
      }

      /// <summary>
      /// Adds a named parameter with the given value to the command.
      /// </summary>
      private static void AddParameter(IDbCommand pCmd, string pName, object pValue)
      {
         // The parameter name has to match the placeholder written into the SQL text, such as
         // @state.
         IDbDataParameter param = pCmd.CreateParameter();
         param.ParameterName = pName;
         param.Value = pValue;
         pCmd.Parameters.Add(param);
      }

      #endregion
      #region Client Chart Data

      internal static DataTable GetChartData(string pConnectString)
      {
         DataTable dt = GenerateNewChartTable(false);

         // Covers six days back from the current time up to now, with no input-type filter.
         // Because the end time equals Now, the 15-second check in the overload leaves out the
         // upper bound.
         dt = GetChartData(pConnectString, false, true, true, 0, DateTime.Now.AddDays(-6), DateTime.Now, false);
         return dt;
      }

      /// <summary>
      /// Builds one chart row per day. Rows arrive sorted by starttime and are bucketed by the date
      /// part of starttime. Each bucket counts all its rows, states starting with finished and
      /// states starting with failed.
      /// </summary>
      internal static DataTable GetChartData(string pConnectString, bool bAll, bool bSucceeded, bool bFailed, int pInputTypes, DateTime pStartTime, DateTime pEndTime, bool pClientInstead)
      {
         DataTable dt = GenerateNewChartTable(true);

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               IDbCommand cmd = sqldb.CreateCommand();

               StringBuilder sql;
               // Client mode reads clientjobs instead of the job path join; both templates have
               // one "*", which is replaced with starttime, state.
               if (pClientInstead) sql = new StringBuilder(SQL_CLIENTJOBS_GRAPH);
               else sql = new StringBuilder(SQL_ALLJOBS);

               sql.Replace("*", SQL_GRAPH_COLUMNS);

               // appendStr starts as WHERE and switches to AND after the first condition, so the
               // conditions can be combined in any mix.
               string appendStr = " WHERE ";

               // The input-type filter is skipped in client mode and when the code is 0.
               if (!pClientInstead && pInputTypes != 0)
               {
                  sql.Append(appendStr + CreateFileTypeFilterSQL(pInputTypes));
                  appendStr = " AND ";
               }

               // The time range is applied only when the end is after the start. It filters on
               // updatetime, while the rows are grouped by starttime.
               if (pEndTime > pStartTime)
               {
                  string sStart = BuildFbDateTime(pStartTime);

                  sql.AppendFormat("{0}updatetime>'{1}'", appendStr, sStart);
                  appendStr = " AND ";

                  // An end within the last 15 seconds, or in the future, is treated as open-ended,
                  // so rows updated right now still match.
                  if (pEndTime < DateTime.Now.AddSeconds(-15))
                  {
                     string sEnd = BuildFbDateTime(pEndTime);

                     sql.AppendFormat("{0}updatetime<'{1}'", appendStr, sEnd);
                  }
               }
               sql.Append(" ORDER BY starttime");


               cmd.CommandText = sql.ToString();
               IDataReader dr = cmd.ExecuteReader();

               // dtRow is the day being counted; MinValue marks that no row has been read yet.
               DateTime dtStart = DateTime.MinValue;
               DateTime dtRow = DateTime.MinValue;

               DataRow add;
               int total = 0;
               int succeeded = 0;
               int failed = 0;

               while (dr.Read())
               {
                  dtStart = dr.GetDateTime(0).Date;

                  if (dtRow == DateTime.MinValue)
                  {
                     dtRow = dtStart;
                  }
                  else if (dtStart != dtRow) //new row, so save the previous one into the table
                  {
                     add = dt.NewRow();
                     add["date"] = dtRow.ToString(GRAPH_DATE_FORMAT);
                     add["succeeded"] = succeeded;
                     add["failed"] = failed;
                     add["total"] = total;

                     dt.Rows.Add(add);

                     // Inserts zero rows for each day strictly between the day just written and
                     // the new one, so gaps show on the chart. Days before the first row and after
                     // the last row are not filled.
                     FillInnerDates(dt, dtRow, dtStart);

                     // prepare for next day
                     dtRow = dtStart;
                     succeeded = failed = total = 0;
                  }

                  // Every row counts toward total, including states that are neither finished nor
                  // failed, so total can exceed succeeded plus failed.
                  total++;

                  string state = dr.GetString(1);

                  // These are prefix tests, so any state that begins with finished or failed is
                  // counted.
                  if (state.StartsWith("finished")) succeeded++;
                  else if (state.StartsWith("failed")) failed++;
               }

               // The last day is written here because the loop only writes a day when the next one
               // starts. With no rows, total is 0 and the table stays empty.
               if (total > 0)
               {
                  add = dt.NewRow();
                  add["date"] = dtRow.ToString(GRAPH_DATE_FORMAT);
                  add["succeeded"] = succeeded;
                  add["failed"] = failed;
                  add["total"] = total;

                  dt.Rows.Add(add);
               }
            }
            catch
            {
               ProcessData.LogError("GetChartData", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }

         return dt;
      }

      /// <summary>
      /// Example: a first day of 1 and a last day of 4 add rows for days 2 and 3. Adjacent or equal
      /// days add nothing.
      /// </summary>
      private static void FillInnerDates(DataTable dt, DateTime pFirstDate, DateTime pLastDate)
      {
         for (DateTime dtToAdd = pFirstDate.AddDays(1); dtToAdd < pLastDate; dtToAdd = dtToAdd.AddDays(1))
         {
            DataRow add = dt.NewRow();
            add["date"] = dtToAdd.ToString(GRAPH_DATE_FORMAT);
            add["succeeded"] = 0;
            add["failed"] = 0;
            add["total"] = 0;

            dt.Rows.Add(add);
         }
      }

      /// <summary>
      /// The total column is added only when pIncludeTotal is set. GetChartData writes total, so it
      /// uses the true variant.
      /// </summary>
      private static DataTable GenerateNewChartTable(bool pIncludeTotal)
      {
         DataTable dt = new DataTable();

         dt.Columns.Add(new DataColumn("date", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("succeeded", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("failed", Type.GetType("System.Int32")));

         if (pIncludeTotal) dt.Columns.Add(new DataColumn("total", Type.GetType("System.Int32")));

         return dt;
      }

      #endregion
      #region Job List Data
              
      /// <summary>
      /// Fills the short list with the ten most recently updated paths; their updatetime is stored
      /// in the STOPTIME column.
      /// </summary>
      internal static DataTable GetJobListData(string pConnectString)
      {
         DataTable dt = GenerateNewJoblistTable(false);
         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               IDbCommand cmd = sqldb.CreateCommand();

               cmd.CommandText = SQL_RECENT_10.Replace("*", SQL_SHORT_LIST_COLUMNS);
               IDataReader dr = cmd.ExecuteReader();

               while (dr.Read())
               {
                  DataRow add = dt.NewRow();

                  add["INPUTPATH"] = dr.GetString(0);
                  add["STOPTIME"] = dr.GetDateTime(1);
                  add["STATE"] = dr.GetString(2);

                  dt.Rows.Add(add);
               }
            }
            catch
            {
               ProcessData.LogError("GetJobListData", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      /// <summary>
      /// Each supplied filter adds one condition: status ("all" skips it), numeric input-type code
      /// (0 skips it), time range, path search, and queue name (empty or "total" skips it). Status
      /// and search are bound as parameters; the other values are written into the SQL text.
      /// </summary>
      internal static DataTable GetJobListData(string pConnectString, string pJobStatusType, int pInputTypes, string pSearch, string pQueue, DateTime pStartTime, DateTime pEndTime)
      {
         DataTable dt = GenerateNewJoblistTable(true);

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               IDbCommand cmd = sqldb.CreateCommand();

               StringBuilder sql = new StringBuilder(SQL_ALLJOBS);
               sql.Replace("*", SQL_FULL_LIST_COLUMNS);

               string appendStr = " WHERE ";

               if (pJobStatusType != "all")
               {
                  sql.AppendFormat("{0}state=@state", appendStr);
                  AddParameter(cmd, "@state", pJobStatusType);
                  appendStr = " AND ";
               }

               if (pInputTypes != 0)
               {
                  sql.Append(appendStr + CreateFileTypeFilterSQL(pInputTypes));
                  appendStr = " AND ";
               }

               if (pEndTime > pStartTime)
               {
                  string sStart = BuildFbDateTime(pStartTime);

                  sql.AppendFormat("{0}updatetime>'{1}'", appendStr, sStart);
                  appendStr = " AND ";

                  if (pEndTime < DateTime.Now.AddSeconds(-15))
                  {
                     string sEnd = BuildFbDateTime(pEndTime);

                     sql.AppendFormat("{0}updatetime<'{1}'", appendStr, sEnd);
                  }
               }

               if (pSearch != string.Empty)
               {
                  // The column is upper-cased before LIKE, so pSearch has to be upper case already
                  // and carry its own wildcards to match, for example %REPORT%.
                  sql.AppendFormat("{0}UPPER(inputpath) LIKE @search", appendStr);
                  AddParameter(cmd, "@search", pSearch);
                  appendStr = " AND ";
               }

               // Queue names map to the same filters as input codes 1, 2, 3 and 8. This is the
               // last condition, so appendStr is not advanced.
               if (pQueue != string.Empty && pQueue != "total") sql.Append(appendStr + CreateFileTypeFilterSQL(pQueue));

               sql.Append(SQL_ORDER_BY_UPDATE);

               cmd.CommandText = sql.ToString();

               IDataReader dr = cmd.ExecuteReader();

               DataRow add;

               while (dr.Read())
               {
                  add = dt.NewRow();

                  add["INPUTPATH"] = dr.GetString(0);
                  add["OUTPUTPATH"] = dr.GetString(1);
                  add["STOPTIME"] = dr.GetDateTime(2);
                  add["STATE"] = dr.GetString(3);
                  add["INPUTEXT"] = dr.GetString(4);
                  add["STARTTIME"] = dr.GetDateTime(5);
                  add["conversiontime"] = dr.GetDecimal(6);
                  add["JOBID"] = dr.GetInt32(7);

                  // For a job still in progress, STOPTIME becomes DateTime.MinValue and
                  // conversiontime becomes 0, so its last update is not shown as an end time.
                  if (JobIsUnfinished(dr.GetString(3))) //if the state is not finished or failed
                  {
                     add["STOPTIME"] = DateTime.MinValue;
                     add["conversiontime"] = 0;
                  }

                  dt.Rows.Add(add);
               }
            }
            catch
            {
               ProcessData.LogError("GetJobListData", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      /// <summary>
      /// The short list has only STATE, INPUTPATH and STOPTIME. The full list adds the output path,
      /// input extension, start time, conversiontime and JOBID.
      /// </summary>
      private static DataTable GenerateNewJoblistTable(bool bFullList)
      {
         DataTable dt = new DataTable();
         dt.Columns.Add(new DataColumn("STATE", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("INPUTPATH", Type.GetType("System.String")));

         if (bFullList)
         {
            dt.Columns.Add(new DataColumn("OUTPUTPATH", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("INPUTEXT", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("STARTTIME", Type.GetType("System.DateTime")));
         }

         dt.Columns.Add(new DataColumn("STOPTIME", Type.GetType("System.DateTime")));

         if (bFullList)
         {
            dt.Columns.Add(new DataColumn("conversiontime", System.Type.GetType("System.Decimal")));
            dt.Columns.Add(new DataColumn("JOBID", Type.GetType("System.Int32")));
         }

         return dt;
      }

      #endregion
      #region Job Detail Data

      /// <summary>
      /// Returns at most one row for the job. pFail is set when the state starts with failed;
      /// ERRORMESSAGE is then read from the failed table using the same jobid condition.
      /// </summary>
      internal static DataTable GetJobDetailsData(string pConnectString, int pJobID, out bool pFail)
      {
         DataTable dt = GenerateNewDetailsTable();
         pFail = false;

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               IDbCommand cmd = sqldb.CreateCommand();
               // Kept in a variable because the error-message query reuses the same WHERE text.
               string where = @" WHERE jobid=" + pJobID.ToString();

               StringBuilder sql = new StringBuilder(SQL_ALLJOBS);
               sql.Replace("*", SQL_DETAILS_COLUMNS);
               sql.Append(where);

               cmd.CommandText = sql.ToString();

               IDataReader dr = cmd.ExecuteReader();

               // One row is created before the loop and overwritten by each row read, so if
               // several rows matched, only the last one's values would remain.
               DataRow add = dt.NewRow();

               while (dr.Read())
               {
                  add["JOBID"] = dr.GetInt32(0);
                  add["INPUTPATH"] = dr.GetString(1);
                  add["OUTPUTPATH"] = dr.GetString(2);
                  // filemodifiedtime is stored as a 64-bit tick count and becomes a DateTime here.
                  add["FILEMODIFIEDTIME"] = new DateTime(dr.GetInt64(3));
                  add["STARTTIME"] = dr.GetDateTime(4);
                  add["UPDATETIME"] = dr.GetDateTime(5);
                  add["conversiontime"] = ConvertDaysToSecondsString(dr.GetDecimal(6));
                  add["STATE"] = dr.GetString(7);
               }

               // Closes the reader before the second command runs on the same connection.
               dr.Close();

               // If no job matched, STATE is DBNull and the cast throws; the catch logs the error
               // and the table is returned with no rows.
               string state = (string)add["STATE"];
               if (state.StartsWith("failed"))
               {
                  pFail = true;
                  cmd.CommandText = SQL_ERROR_MSG + where;
                  add["ERRORMESSAGE"] = (string)cmd.ExecuteScalar();
               }

               dt.Rows.Add(add);
            }
            catch
            {
               ProcessData.LogError("GetJobDetailsData", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      private static DataTable GenerateNewDetailsTable()
      {
         DataTable dt = new DataTable();

         dt.Columns.Add(new DataColumn("JOBID", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("INPUTPATH", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("OUTPUTPATH", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("FILEMODIFIEDTIME", Type.GetType("System.DateTime")));
         dt.Columns.Add(new DataColumn("STARTTIME", Type.GetType("System.DateTime")));
         dt.Columns.Add(new DataColumn("UPDATETIME", Type.GetType("System.DateTime")));
         dt.Columns.Add(new DataColumn("conversiontime", System.Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("STATE", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("ERRORMESSAGE", Type.GetType("System.String")));

         return dt;
      }

      internal static DataTable GetJobHistoryData(string pConnectString, int pJobID)
      {
         DataTable dt = GenerateNewHistoryTable();

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               IDbCommand cmd = sqldb.CreateCommand();

               // Sorted newest update first by appending the shared ORDER BY clause.
               cmd.CommandText = string.Format(SQL_HISTORY, pJobID.ToString()) + SQL_ORDER_BY_UPDATE;

               IDataReader dr = cmd.ExecuteReader();

               while (dr.Read())
               {
                  DataRow add = dt.NewRow();

                  add["STARTTIME"] = dr.GetDateTime(0);
                  add["UPDATETIME"] = dr.GetDateTime(1);
                  add["STATE"] = dr.GetString(2);

                  dt.Rows.Add(add);
               }
            }
            catch
            {
               ProcessData.LogError("GetJobHistoryData", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      private static DataTable GenerateNewHistoryTable()
      {
         DataTable dt = new DataTable();

         dt.Columns.Add(new DataColumn("STARTTIME", Type.GetType("System.DateTime")));
         dt.Columns.Add(new DataColumn("UPDATETIME", Type.GetType("System.DateTime")));
         dt.Columns.Add(new DataColumn("STATE", Type.GetType("System.String")));

         return dt;
      }

      #endregion
      #region Statistic Data

      /// <summary>
      /// Fills one row by column index, in the order GenerateNewStatsTable creates the columns:
      /// counts of all, finished and failed jobs, then the longest, shortest and average finished
      /// durations and the average failed duration, each as text.
      /// </summary>
      internal static DataTable CalculateJobStats(string pConnectString)
      {
         DataTable dt = GenerateNewStatsTable();

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               DataRow add = dt.NewRow();
               IDbCommand cmd = sqldb.CreateCommand();
               decimal val;

               cmd.CommandText = SQL_COUNT;
               // Indexes 0 to 2 count all rows in jobs, not only the latest job of each path.
               add[0] = (int)cmd.ExecuteScalar();

               cmd.CommandText = @"SELECT COUNT(*) FROM jobs WHERE state='finished'";
               add[1] = (int)cmd.ExecuteScalar();

               cmd.CommandText = @"SELECT COUNT(*) FROM jobs WHERE state='failed'";
               add[2] = (int)cmd.ExecuteScalar();


               // Inserting at the full length is the same as appending. The extra condition drops
               // rows whose updatetime is not after starttime.
               cmd.CommandText = SQL_LONGEST_CONVERSION.Insert(SQL_LONGEST_CONVERSION.Length, " AND updatetime > starttime");
               // A NULL result from an empty match makes the as-cast yield null, so val becomes 0
               // and the text reads 0:00.0.
               val = (cmd.ExecuteScalar() as decimal?) ?? 0;
               add[3] = ConvertDaysToSecondsString(val);

               // MAX and MIN have the same length, so inserting at the original length still
               // appends at the end.
               cmd.CommandText = SQL_LONGEST_CONVERSION.Replace("MAX", "MIN").Insert(SQL_LONGEST_CONVERSION.Length, " AND updatetime > starttime");
               val = (cmd.ExecuteScalar() as decimal?) ?? 0;
               add[4] = ConvertDaysToSecondsString(val);

               // Unlike the MAX and MIN queries, the average covers only the latest job of each
               // path.
               cmd.CommandText = SQL_AVERAGE_SUCCESS.Insert(SQL_AVERAGE_SUCCESS.Length, " AND updatetime > starttime");
               val = (cmd.ExecuteScalar() as decimal?) ?? 0;
               add[5] = ConvertDaysToSecondsString(val);

               // Failed jobs are timed up to updatetime instead of stopTime. The two replacements
               // change the length by -2 and +2, so the original length still marks the end of the
               // text for Insert.
               cmd.CommandText = SQL_AVERAGE_SUCCESS.Replace("finished", "failed").Replace("stopTime", "updatetime").Insert(SQL_AVERAGE_SUCCESS.Length, " AND updatetime > starttime");
               val = (cmd.ExecuteScalar() as decimal?) ?? 0;
               add[6] = ConvertDaysToSecondsString(val);

               dt.Rows.Add(add);
            }
            catch
            {
               ProcessData.LogError("CalculateJobStats", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      private static DataTable GenerateNewStatsTable()
      {
         DataTable dt = new DataTable();

         dt.Columns.Add(new DataColumn("total", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("succeeded", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("failed", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("longest", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("shortest", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("avecomplete", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("avefail", Type.GetType("System.String")));

         return dt;
      }

      /// <summary>
      /// Uses the same table layout as the job stats, filled from clientjobs. Print times are
      /// milliseconds and go through ConvertMillisecondsToSecondsString, where 0 gives an empty
      /// string.
      /// </summary>
      internal static DataTable CalculateClientPrintStats(string pConnectString)
      {
         DataTable dt = GenerateNewStatsTable();

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               DataRow add = dt.NewRow();
               IDbCommand cmd = sqldb.CreateCommand();
               long val;

               cmd.CommandText = SQL_CLIENTJOBS_COUNT;
               add[0] = (int)cmd.ExecuteScalar();

               cmd.CommandText = @"SELECT COUNT(*) FROM clientjobs WHERE state='finished'";
               add[1] = (int)cmd.ExecuteScalar();

               cmd.CommandText = @"SELECT COUNT(*) FROM clientjobs WHERE state='failed'";
               add[2] = (int)cmd.ExecuteScalar();

               cmd.CommandText = SQL_LONGEST_CLIENTPRINT;
               // An empty match gives a NULL result, which becomes 0 and then an empty string; the
               // value is narrowed to int before conversion.
               val = (cmd.ExecuteScalar() as long?) ?? 0;
               add[3] = ConvertMillisecondsToSecondsString((int)val);

               cmd.CommandText = SQL_LONGEST_CLIENTPRINT.Replace("MAX", "MIN");
               val = (cmd.ExecuteScalar() as long?) ?? 0;
               add[4] = ConvertMillisecondsToSecondsString((int)val);
                        
               cmd.CommandText = SQL_AVERAGE_CLIENTPRINT_SUCCESS;
               val = (cmd.ExecuteScalar() as long?) ?? 0;
               add[5] = ConvertMillisecondsToSecondsString((int)val);

               dt.Rows.Add(add);
            }
            catch
            {
               ProcessData.LogError("CalculateClientPrintStats", ERROR_GETTING_CLIENT_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      #endregion
      #region Queue Data

      /// <summary>
      /// Index 0 counts every working row in jobs. Indexes 1 to 4 count paths whose latest job is
      /// working, filtered by type codes 1, 2, 3 and 8. Indexes 5 to 9 hold the queue names that
      /// GetJobListData accepts as pQueue.
      /// </summary>
      internal static DataTable GetJobQueues(string pConnectString)
      {
         DataTable dt = GenerateNewQueueTable();

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               DataRow add = dt.NewRow();
               IDbCommand cmd = sqldb.CreateCommand();

               cmd.CommandText = @"SELECT COUNT(*) FROM jobs WHERE state='working'";
               add[0] = (int)cmd.ExecuteScalar();

               cmd.CommandText = SQL_COUNT_QUEUES + " AND " + CreateFileTypeFilterSQL(1);
               add[1] = (int)cmd.ExecuteScalar();

               cmd.CommandText = SQL_COUNT_QUEUES + " AND " + CreateFileTypeFilterSQL(2);
               add[2] = (int)cmd.ExecuteScalar();

               cmd.CommandText = SQL_COUNT_QUEUES + " AND " + CreateFileTypeFilterSQL(3);
               add[3] = (int)cmd.ExecuteScalar();

               cmd.CommandText = SQL_COUNT_QUEUES + " AND " + CreateFileTypeFilterSQL(8);
               add[4] = (int)cmd.ExecuteScalar();

               add[5] = "total";
               add[6] = "acad";
               add[7] = "solidworks";
               add[8] = "office";
               add[9] = "image";

               dt.Rows.Add(add);
            }
            catch
            {
               ProcessData.LogError("GetJobQueues", ERROR_GETTING_JOB_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      /// <summary>
      /// Five integer counts come first, then five text columns holding the matching queue names in
      /// the same order.
      /// </summary>
      private static DataTable GenerateNewQueueTable()
      {
         DataTable dt = new DataTable();

         dt.Columns.Add(new DataColumn("total", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("acad", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("solidworks", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("office", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("image", Type.GetType("System.Int32")));
         dt.Columns.Add(new DataColumn("qtotal", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("qacad", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("qsolidworks", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("qoffice", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("qimage", Type.GetType("System.String")));

         return dt;
      }

      #endregion
      #region Client Data

      /// <summary>
      /// Builds the client print list, newest start first, filtered by state, output extension and
      /// a time range. Unlike the job list, the range tests starttime.
      /// </summary>
      internal static DataTable GetClientPrintListData(string pConnectString, string pJobStatusType, string pOutputFilter, DateTime pStartTime, DateTime pEndTime)
      {
         DataTable dt = GenerateNewClientPrintListTable();

         if (ConnectToDatabase(pConnectString))
         {
            try
            {
               IDbCommand cmd = sqldb.CreateCommand();

               StringBuilder sql = new StringBuilder(SQL_CLIENTJOBS);

               string appendStr = " WHERE ";

               if (pJobStatusType != "all")
               {
                  sql.AppendFormat("{0}state=@state", appendStr);
                  AddParameter(cmd, "@state", pJobStatusType);
                  appendStr = " AND ";
               }

               // pdf and tiff select one extension each, and other selects every extension except
               // those two. An unrecognised value adds no condition.
               if (pOutputFilter != "all")
               {
                  switch (pOutputFilter)
                  {
                     case "pdf":
                        sql.Append(appendStr + @"outputext = '.pdf'");
                        break;

                     case "tiff":
                        sql.Append(appendStr + @"outputext = '.tif'");
                        break;

                     case "other":
                        sql.Append(appendStr + @"outputext NOT IN ('.pdf','.tif')");
                        break;
                  }

                  appendStr = " AND ";
               }


               if (pEndTime > pStartTime)
               {
                  string sStart = BuildFbDateTime(pStartTime);

                  sql.AppendFormat("{0}starttime>'{1}'", appendStr, sStart);
                  appendStr = " AND ";

                  // Same 15-second rule as in the job queries: a recent end leaves the range open
                  // at the top.
                  if (pEndTime < DateTime.Now.AddSeconds(-15))
                  {
                     string sEnd = BuildFbDateTime(pEndTime);

                     sql.AppendFormat("{0}starttime<'{1}'", appendStr, sEnd);
                  }
               }

               sql.Append(" ORDER BY starttime DESC");

               cmd.CommandText = sql.ToString();

               IDataReader dr = cmd.ExecuteReader();

               DataRow add;
               string sender;

               while (dr.Read())
               {
                  add = dt.NewRow();

                  add["STATE"] = dr.GetString(0);

                  sender = dr.GetString(1);
                  // Drops the text after the last colon: host:1234 becomes host, and a:b:c becomes
                  // a:b. A sender without a colon is kept whole.
                  if (sender.Contains(":")) add["SENDER"] = sender.Substring(0, sender.LastIndexOf(":"));
                  else add["SENDER"] = sender;

                  add["APPLINK"] = dr.GetString(2);
                  add["OUTPUTEXT"] = dr.GetString(3);
                  add["STARTTIME"] = dr.GetDateTime(4);
                  // printtime is in milliseconds; zero shows as an empty cell.
                  add["PRINTTIME"] = ConvertMillisecondsToSecondsString(dr.GetInt32(5));

                  dt.Rows.Add(add);
               }
            }
            catch
            {
               ProcessData.LogError("GetClientPrintListData", ERROR_GETTING_CLIENT_DATA, null);
            }
            finally
            {
               CloseDatabaseConnection();
            }
         }
         return dt;
      }

      private static DataTable GenerateNewClientPrintListTable()
      {
         DataTable dt = new DataTable();

         dt.Columns.Add(new DataColumn("STATE", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("SENDER", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("APPLINK", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("OUTPUTEXT", Type.GetType("System.String")));
         dt.Columns.Add(new DataColumn("STARTTIME", Type.GetType("System.DateTime")));
         dt.Columns.Add(new DataColumn("PRINTTIME", Type.GetType("System.String")));

         return dt;
      }
                     
      #endregion
      #region UI Tweaks

      /// <summary>
      /// Passes 0 as the limit, so file names are never truncated.
      /// </summary>
      internal static void ShortenPathsAndMakeTooltips(GridView pGrid, List<int> pColumns)
      {
         ShortenPathsAndMakeTooltips(pGrid, pColumns, 0);
      }

      /// <summary>
      /// Keeps the full cell text as the tooltip, then shows only the file name. With pMaxChars
      /// set, longer names are cut to pMaxChars - 3 characters plus an ellipsis, so a limit of 10
      /// turns reportfinal.pdf into reportf... . Any exception from GetFileName or Substring leaves
      /// the full text in the cell.
      /// </summary>
      internal static void ShortenPathsAndMakeTooltips(GridView pGrid, List<int> pColumns, int pMaxChars)
      {
         foreach (GridViewRow row in pGrid.Rows)
         {
            foreach (int col in pColumns)
            {
               string path = row.Cells[col].Text;
               row.Cells[col].ToolTip = path;

               try
               {
                  string fn = Path.GetFileName(path);

                  if (pMaxChars > 0 && fn.Length > pMaxChars) fn = fn.Substring(0, pMaxChars - 3) + @"...";

                  row.Cells[col].Text = fn;
               }
               catch { }
            }
         }
      }

      /// <summary>
      /// Sets the row's Image control to a red dot for failed states, a green dot for finished
      /// states and a yellow dot for any other state. Returns false only in the yellow case. A row
      /// without the Image control returns true and is left unchanged.
      /// </summary>
      internal static bool StateToDot(GridViewRow pRow, int pStateCol)
      {
         var img = (Image)pRow.FindControl("Image");
         var finished = true;

         if (img != null)
         {
            img.ImageAlign = ImageAlign.AbsMiddle;

            string state = pRow.Cells[pStateCol].Text;

            if (state.StartsWith("failed")) img.ImageUrl = "/Images/DotRed.gif";
            else if (state.StartsWith("finished")) img.ImageUrl = "/Images/DotGreen.gif";
            else
            {
               img.ImageUrl = "/Images/DotYellow.gif";
               finished = false;
            }
         }
         
         return finished;
      }
      #endregion
      #region Misc Functions

      /// <summary>
      /// Any state that starts with neither failed nor finished, such as working, counts as
      /// unfinished.
      /// </summary>
      internal static bool JobIsUnfinished(string pState)
      {
         if (pState.StartsWith("failed") || pState.StartsWith("finished")) return false;

         return true;
      }

      /// <summary>
      /// Example: 65000 becomes 1:05 and 5270 becomes 0:05.2. A value of 0 returns an empty string
      /// instead of 0:00.0.
      /// </summary>
      internal static string ConvertMillisecondsToSecondsString(int pMilliseconds)
      {
         if (pMilliseconds == 0) return string.Empty;

         TimeSpan ts = new TimeSpan(0, 0, 0, 0, pMilliseconds);
         return ConvertTimeSpanToSecondsString(ts);
      }

      internal static string ConvertDaysToSecondsString(decimal pDays)
      {
         // Converts days to 100-nanosecond ticks: 0.5 days gives 432,000,000,000 ticks, a 12-hour
         // span shown as 12:00:00. The cast drops any fraction of a tick.
         long val = (long)(pDays * 24 * 60 * 60 * 1000 * 1000 * 10); //converting to ticks

         TimeSpan ts = new TimeSpan(val);
         return ConvertTimeSpanToSecondsString(ts);
      }

      /// <summary>
      /// Starts at the largest nonzero unit and shows everything below it. 1 day 2 h 3 min 4 s
      /// gives 1:02:03:04, and 90.5 s gives 1:30 with the fraction dropped. Under a minute, seconds
      /// are shown with tenths, so 5.27 s gives 0:05.2.
      /// </summary>
      internal static string ConvertTimeSpanToSecondsString(TimeSpan ts)
      {
         string converted = string.Empty;

         if (ts.Days > 0)
         {
            converted = string.Format("{0}:{1:00}:{2:00}:{3:00}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
         }
         else if (ts.Hours > 0)
         {
            converted = string.Format("{0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
         }
         else if (ts.Minutes > 0)
         {
            converted = string.Format("{0}:{1:00}", ts.Minutes, ts.Seconds);
         }
         else
         {
            converted = string.Format("0:{0:00}.{1:0}", ts.Seconds, ts.Milliseconds / 100);
         }

         return converted;
      }

      /// <summary>
      /// Returns ASC or DESC for use after an ORDER BY column; any value outside the two cases
      /// gives an empty string.
      /// </summary>
      internal static string ConvertSortDirectionToSql(SortDirection pSortDireciton)
      {
         string SortDirectionSQL = string.Empty;
         
         switch (pSortDireciton)
         {
            case SortDirection.Ascending:
               SortDirectionSQL = "ASC";
               break;

            case SortDirection.Descending:
               SortDirectionSQL = "DESC";
               break;

            default:
               break;
         }

         return SortDirectionSQL;
      }

      #endregion
      #region Private Functions

      /// <summary>
      /// Callers wrap the result in single quotes to form a timestamp literal.
      /// </summary>
      private static string BuildFbDateTime(DateTime pDateTime)
      {
         return pDateTime.ToString(FB_DATE_FORMAT);
      }

      /// <summary>
      /// Translates a queue name into the matching numeric type filter. Any other name, including
      /// total, gives an empty string.
      /// </summary>
      private static string CreateFileTypeFilterSQL(string pInputStr)
      {
         switch (pInputStr)
         {
            case "acad":
               return CreateFileTypeFilterSQL(1);

            case "solidworks":
               return CreateFileTypeFilterSQL(2);

            case "office":
               return CreateFileTypeFilterSQL(3);

            case "image":
               return CreateFileTypeFilterSQL(8);

            default:
               return string.Empty;
         }
      }

      /// <summary>
      /// Returns an inputext condition for a type code: 1 dwg, 2 the six extensions in autocadall,
      /// 3 word, excel and powerpoint together, 4 to 6 each of those alone, 7 dwf, 8 images, 9 ps,
      /// and 10 everything not covered by codes 1 to 9. Any other code gives an empty string.
      /// </summary>
      private static string CreateFileTypeFilterSQL(int pInputTypes)
      {
         string strSql = string.Empty;

         const string dot = @"inputext = '.{0}'";
         const string multi = @"inputext IN ({0})";
         const string triple = @"inputext IN ({0},{1},{2})";
         const string notin = @"inputext NOT IN ({0},{1},{2},{3},{4},{5},{6},{7})";

         const string autocadall = @"'.asm','.prt','.drw','.sldasm','.sldprt','.slddrw'";
         const string wordall = @"'.doc','.docx','.dot','.rtf','.xml'";
         const string excelall = @"'.xls','.xlsx'";
         const string powerpointall = @"'.ppt','.pptx'";
         const string imageall = @"'.bmp','.jpg','.gif','.tif','.png'";

         switch (pInputTypes)
         {
            case 1:
               strSql = string.Format(dot, "dwg");
               break;

            case 2:
               strSql = string.Format(multi, autocadall);
               break;

            case 3:
               // Each list is already comma-separated quoted values, so the three join into one IN
               // list of nine extensions.
               strSql = string.Format(triple, wordall, excelall, powerpointall);
               break;

            case 4:
               strSql = string.Format(multi, wordall);
               break;

            case 5:
               strSql = string.Format(multi, excelall);
               break;

            case 6:
               strSql = string.Format(multi, powerpointall);
               break;
            
            case 7:
               strSql = string.Format(dot, "dwf");
               break;
            
            case 8:
               strSql = string.Format(multi, imageall);
               break;
            
            case 9:
               strSql = string.Format(dot, "ps");
               break;

            case 10:
               // Lists every extension used by codes 1 to 9, so any other extension falls into
               // this bucket. A NULL inputext does not match NOT IN.
               strSql = string.Format(notin, "'.dwg'", autocadall, wordall, excelall, powerpointall, "'.dwf'", imageall, "'.ps'");
               break;

            default:
               break;
         }

         return strSql;
      }

      #endregion
   }
}
