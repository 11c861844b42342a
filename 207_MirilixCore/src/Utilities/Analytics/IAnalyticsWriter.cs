using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Analytics
{
    public interface IAnalyticsWriter
    {
        /// <summary>
        /// Determines if the transaction log is able to be written to
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Writes an event to the cache table (type selected by tableType parameter) with the given timestamp and field values
        /// and queues it to be sent
        /// </summary>
        /// <param name="time"></param>
        /// <param name="fields">list of key-value pairs of Field name and Field value</param>
        /// <returns>whether or not the event was successfully written to the cache table</returns> 
        bool WriteEvent(DateTime time, IReadOnlyList<KeyValuePair<string, string>> fields);

        /// <summary>
        /// Opens a new transaction log
        /// </summary>
        /// <returns>true if the log was created (or if the file already exists), false otherwise</returns>
        bool CreateLog();

        /// <summary>
        /// Closes the transaction log
        /// </summary>
        void CloseLog();

        /// <summary>
        /// get the filename of the currently active log
        /// </summary>
        /// <returns>Filename of the currently active log</returns>
        string GetActiveLogFilename();
    }
}
