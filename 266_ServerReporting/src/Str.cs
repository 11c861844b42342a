/*
 * Gathers the string constants that the site's pages and controls share as keys: cache entry
 * names, session variable names, query string names, sort directions, DataTable column names, page
 * and control paths, and state and filter words. Cache and session entries are looked up by these
 * exact values, so two keys with the same text in the same store share one slot. A column constant
 * must match the column name the data queries return.
 */
namespace ServerReporting
{
    /// <summary>
    /// Constant strings, including data types, database column names,
    /// query string variables, and page names.
    /// </summary>
    public class Str
    {
        /// <summary>
        /// Ends in a backslash so that a file or folder name can be appended directly.
        /// </summary>
        public const string MIRILIX_DIR = @"Mirilix Software\";

        // Data Types
        public const string SYSTEM_DATETIME = "System.DateTime";
        /// <summary>
        /// Full framework type names, in the form that Type.GetType accepts.
        /// </summary>
        public const string SYSTEM_TIMESPAN = "System.TimeSpan";
        public const string SYSTEM_STRING = "System.String";
        public const string SYSTEM_INT = "System.Int32";
        public const string SYSTEM_LONG = "System.Int64";
        public const string SYSTEM_DECIMAL = "System.Decimal";

        // Column Names
        public const string COLUMN_PROCESS = "procName";
        public const string COLUMN_PID = "pid";
        public const string COLUMN_CPU = "cpu";
        public const string COLUMN_MEM = "mem";
        public const string COLUMN_PEAKMEM = "peakMem";
        public const string COLUMN_USERNAME = "username";
        public const string COLUMN_DATE = "date";

        public const string COLUMN_SUCCEEDED = "succeeded";
        public const string COLUMN_FAILED = "failed";
        public const string COLUMN_TOTAL = "total";

        /// <summary>
        /// Grid column positions are found with DataTable.Columns.IndexOf on these names, which
        /// returns -1 when a name is absent.
        /// </summary>
        public const string COLUMN_JOBID = "JOBID";
        public const string COLUMN_JOBPATHID = "JOBPATHID";
        public const string COLUMN_INPUT_PATH = "INPUTPATH";
        public const string COLUMN_OUTPUT_PATH = "OUTPUTPATH";
        public const string COLUMN_STATE = "STATE";
        public const string COLUMN_STOP_TIME = "STOPTIME";
        public const string COLUMN_START_TIME = "STARTTIME";
        public const string COLUMN_UPDATE_TIME = "UPDATETIME";
        public const string COLUMN_FILE_MODIFIED_TIME = "FILEMODIFIEDTIME";
        public const string COLUMN_INPUT_EXT = "INPUTEXT";
        public const string COLUMN_ERROR_MSG = "ERRORMESSAGE";
        /// <summary>
        /// JobList parses this column's cells as decimals and passes them to
        /// DataLayer.ConvertDaysToSecondsString.
        /// </summary>
        public const string COLUMN_CONVERSION_TIME = "conversiontime";
        public const string COLUMN_SENDER = "SENDER";
        public const string COLUMN_APPLINK = "APPLINK";
        public const string COLUMN_OUTPUT_EXT = "OUTPUTEXT";
        public const string COLUMN_PRINTTIME = "PRINTTIME";

        public const string COLUMN_LONGEST = "longest";
        public const string COLUMN_SHORTEST = "shortest";
        public const string COLUMN_AVERAGE_COMPLETE = "avecomplete";
        public const string COLUMN_AVERAGE_FAIL = "avefail";

        public const string COLUMN_ACAD = "acad";
        public const string COLUMN_SOLIDWORKS = "solidworks";
        public const string COLUMN_OFFICE = "office";
        public const string COLUMN_IMAGE = "image";
        /// <summary>
        /// Queue-count columns, each prefixed with q; qtotal carries the total.
        /// </summary>
        public const string COLUMN_QUEUE_ACAD = "qacad";
        public const string COLUMN_QUEUE_SOLIDWORKDS = "qsolidworks";
        public const string COLUMN_QUEUE_OFFICE = "qoffice";
        public const string COLUMN_QUEUE_IMAGE = "qimage";
        public const string COLUMN_QUEUE_TOTAL = "qtotal";

        // Log names
        public const string LOG_REPORTING = "ServerReporting.log";
        public const string LOG_FENRATRA = "Mirilix Conversion Server";
        public const string LOG_NA = "N/A";
        
        // Query String Variable Names
        public const string QUERY_QUEUE = "queue";
        
        // Session Variable Names
        public const string SESSION_JOBLIST = "joblist";
        public const string SESSION_CLIENT_DATALIST = "clientdatalist";
        public const string SESSION_USERNAME = "username";
        public const string SESSION_SEARCH = "search";
        /// <summary>
        /// JobList stores the chosen job id here as a boxed int, and JobDetails unboxes it with a
        /// cast, so the value must stay an int.
        /// </summary>
        public const string SESSION_JOBID = "jobid";
        /// <summary>
        /// Hold the last sort column and direction, so that a repeated click on the same column
        /// toggles between asc and desc.
        /// </summary>
        public const string SESSION_SORT_EXP = "sortExp";
        public const string SESSION_SORT_DIR = "sortDir";
        public const string SESSION_BBSERVER_USER = "bbserveruser";

        // Sorting session variables
        public const string SORT_ASC = "asc";
        public const string SORT_DESC = "desc";

        // Pages
        public const string PAGE_OVERVIEW = "Default.aspx";
        public const string PAGE_LOGIN = "Login.aspx";
        public const string PAGE_LISTPAGE = "ListPage.aspx";
        public const string PAGE_GRAPHPAGE = "GraphPage.aspx";
        public const string PAGE_STATS = "StatsPage.aspx";
        public const string PAGE_PROCESS = "ProcessListPage.aspx";
        public const string PAGE_DETAILS = "JobDetailsPage.aspx";
        public const string PAGE_CLIENT_PRINTS = "ClientPrints.aspx";
        public const string PAGE_LOGS = "LogsPage.aspx";

        // Controls
        public const string CONTROL_DASHBOARD = @"Controls\Dashboard.ascx";
        public const string CONTROL_JOBLIST = @"Controls\JobList.ascx";
        public const string CONTROL_GRAPH = @"Controls\Graph.ascx";
        public const string CONTROL_PROCESS_LIST = @"Controls\ProcessList.ascx";
        public const string CONTROL_STATS = @"Controls\Statistics.ascx";

        // Cache variable names
        public const string CACHE_CONNECTION_STRING = "connectionString";
        /// <summary>
        /// The dashboard chart and job-list tables expire after five minutes and one minute; the
        /// two statistics tables expire after five minutes.
        /// </summary>
        public const string CACHE_DEFAULT_CHART_DATA = "defaultChartData";
        public const string CACHE_DEFAULT_JOBLIST_DATA = "defaultJobListData";
        public const string CACHE_STATISTICS = "statistics";
        public const string CACHE_CLIENT_STATS = "clientstatistics";

        // State Strings
        public const string STATE_FINISHED = "finished";
        public const string STATE_FAILED = "failed";
        public const string STATE_WORKING = "working";

        // Filter Strings
        public const string FILTER_ALL = "all";
        public const string FILTER_OTHER = "other";
        public const string FILTER_PDF = "pdf";
        public const string FILTER_TIFF = "tiff";
    }
}
