using System;

namespace Mirilix.Core.Logger
{
    /// <summary>
    /// Defines the standard logger implementation
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Opens a log file with the provided arbitrary header information
        /// If <paramref name="fileName"/> exists then logger appends to it
        /// </summary>
        /// <param name="fileName">Absolute filepath of the file to open or create</param>
        /// <param name="companyName">Product company name</param>
        /// <param name="productYear">Product year</param>
        /// <param name="fullProductName">Product name</param>
        /// <param name="buildNumber">Product build number</param>
        /// <param name="additionalHeaderNameValues">A tuple list containing additional header name-value pairs</param>
        /// <param name="debugMode">When set to true commands will log their start and stop and other detailed debugging</param>
        /// <returns></returns>
        bool Open(string fileName, string companyName, string productYear, string fullProductName, string buildNumber, Tuple<string, string>[] additionalHeaderNameValues, bool debugMode = true);

        /// <summary>
        /// This will reset the log back to an unopened state.
        /// Use this, and then Open with a new log file name.
        /// </summary>
        void Close();

        /// <summary>
        /// Current open log's core folder (ie C:\Users\username\ApplicationData\Mirilix Software\Revu\v20.1.0.32). 
        /// If this cannot be determined then returns string.Empty
        /// </summary>
        string LogFolder { get; }

        /// <summary>
        /// Full filepath of current open log. If a log it not currently open, this will return the full filepath ofthe 
        /// last opened file. If no files has ever been opened then will return string.Empty
        /// </summary>
        string OpenLogFilePath { get; }

        /// <summary>
        /// Returns true if the logger instance is available and open for writing.
        /// </summary>
        /// <returns></returns>
        bool IsAvailable();

        /// <summary>
        ///  Log a debug message
        /// </summary>
        /// <param name="pLocation"></param>
        /// <param name="pMessage"></param>
        void Debug(string pLocation, string pMessage);

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="pE"> The exception to be logged or NULL.</param>
        void Err(Exception pE);

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="pLocation">The function where error occurred.</param>
        /// <param name="pMessage">The error message specific to this exception or NULL if not required.</param>
        /// <param name="pE">The exception to be logged or NULL.</param>
        void Err(string pLocation, string pMessage, Exception pE);

        /// <summary>
        /// Logs a simple general use message.
        /// 
        /// You can think of this like the Application.Exit method which logs some general information but is not a
        /// warning or error.
        /// </summary>
        void Log(string pLocation, string pMessage);

        /// <summary>
        /// Writes a MESSAGE entry with an empty location, so the entry is not attributed to the
        /// innermost Begin block the way a null location would be.
        /// </summary>
        void Log(string pMessage);

        /// <summary>
        /// Logs a warning
        /// </summary>
        /// <param name="pLocation">The function of warning occurrence.</param>
        /// <param name="pMessage">The error warning message.</param>
        void Warn(string pLocation, string pMessage);

        /// <summary>
        /// Begin a log stack block (with indented nested output)
        /// </summary>
        /// <param name="pLocation">typically the calling function name</param>
        void Begin(string pLocation);

        /// <summary>
        /// Logs the end of block with a "Result" that typically is an OK/NOTOK
        /// </summary>
        /// <param name="pResult">A simple OK or NOTOK but could be a result code</param>
        void End(string pResult);

        /// <summary>
        /// Logs the end of a block 
        /// </summary>
        void End();

        /// <summary>
        /// Get a value indicating whether debug logging is on.
        /// </summary>
        bool IsDebuggingOn { get; }
    }
}
