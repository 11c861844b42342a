/*
 * Writes analytics events to one open log file, one JSON-style line per event. CreateLog gets the
 * directory from the path provider, creates it if missing, asks for a new file, and wraps the
 * stream in a UTF-8 writer without a byte order mark. WriteEvent serializes the time and fields
 * and passes the line to WriteSizeLimitedLine, which caps its length and flushes after every
 * write. CloseLog flushes, disposes and clears the writer. One lock object guards creating,
 * writing and closing, and writes return false until CreateLog has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Analytics
{
    public class AnalyticsWriter : IAnalyticsWriter
    {
        /// <summary>
        /// Upper bound on the characters of a truncated event line, not counting the newline
        /// appended after truncation.
        /// </summary>
        public const int MAX_CHAR_PER_EVENT = 10000;

        public AnalyticsWriter(IAnalyticsPathProvider pathProvider, ILogger logger = null)
        {
            _pathProvider = pathProvider ?? throw new ArgumentNullException(nameof(pathProvider));
            _logger = logger;
            _logFileLock = new object();
        }

        /// <summary>
        /// Shared by CreateLog, CloseLog and WriteSizeLimitedLine, so a close can't dispose the
        /// writer in the middle of a write.
        /// </summary>
        private readonly object _logFileLock;
        private readonly IAnalyticsPathProvider _pathProvider;
        private readonly ILogger _logger;

        /// <summary>
        /// Null whenever no log is open; IsOpen and every write check it.
        /// </summary>
        private StreamWriter _writer;
        private string _activeLogFilename;

        public bool IsOpen => _writer != null;

        /// <summary>
        /// Empty or null fields throw before anything is serialized; a missing log only makes the
        /// result false.
        /// </summary>
        public bool WriteEvent(DateTime time, IReadOnlyList<KeyValuePair<string, string>> fields)
        {
            if (fields == null)
            {
                throw new ArgumentNullException(nameof(fields));
            }
            if (fields.Count == 0)
            {
                throw new ArgumentException($"{nameof(fields)} cannot be empty.");
            }

            var eventJson = SerializeEvent(time, fields);

            return WriteSizeLimitedLine(eventJson);
        }

        public bool WriteSizeLimitedLine(string eventData)
        {
            // No log or empty data returns false without taking the lock.
            if (_writer == null || string.IsNullOrEmpty(eventData))
            {
                return false;
            }

            // Keeps the first 9998 characters and appends a closing quote, brace and newline, so a
            // 12000-character line becomes exactly 10000 before its newline.
            if (eventData.Length > MAX_CHAR_PER_EVENT)
            {
                //truncate event
                eventData = eventData.Substring(0, MAX_CHAR_PER_EVENT - 2) + "\"}" + Environment.NewLine;
            }

            lock (_logFileLock)
            {
                // Checked again inside the lock because CloseLog may have cleared the writer after
                // the first check.
                if (_writer == null)
                {
                    return false;
                }
                _writer.Write(eventData);
                // Flushing after every line puts each event in the file even if CloseLog is never
                // reached.
                _writer.Flush();
            }

            return true;
        }

        public bool CreateLog()
        {
            // An already open log is kept and reported as false, not replaced.
            if (_writer != null)
            {
                return false;
            }

            try
            {
                Monitor.Enter(_logFileLock); //avoid timeouts since we're inside lock (although unlikely)

                var directory = _pathProvider.GetDirectory();

                if (!directory.Exists())
                {
                    directory.CreateDirectory();
                }

                var file = _pathProvider.CreateFile();
                // Any exception from the directory, file creation or open is logged below and
                // leaves _writer null, so the method returns false.
                var stream = file.OpenFile(BBFileMode.CreateNew, BBFileAccess.Write, BBFileShare.None);

                // UTF8Encoding(false) writes no byte order mark at the start of the file.
                _writer = new StreamWriter(stream, new UTF8Encoding(false));
                _activeLogFilename = file.FilePath;
            }
            catch (Exception e)
            {
                _logger?.Log(nameof(AnalyticsWriter) + ".OpenLog", e.ToString());
            }
            finally
            {
                Monitor.Exit(_logFileLock);
            }

            return _writer != null;
        }

        public void CloseLog()
        {
            if (_writer == null)
            {
                return;
            }

            try
            {
                Monitor.Enter(_logFileLock); //avoid timeouts since we're inside lock (although unlikely)

                // A flush failure is logged, and the finally block still disposes and clears the
                // writer.
                _writer.Flush();
            }
            catch (Exception e)
            {
                _logger?.Log(nameof(AnalyticsWriter) + ".CloseLog", e.ToString());
            }
            finally
            {
                try
                {
                    _writer.Dispose();
                }
                catch (Exception e)
                {
                    _logger?.Log(nameof(AnalyticsWriter) + ".CloseLog", e.ToString());
                }
                finally
                {
                    // Cleared even when Dispose throws, so IsOpen turns false and a later
                    // CreateLog can open a new file.
                    _writer = null;
                    _activeLogFilename = null;
                    Monitor.Exit(_logFileLock);
                }
            }
        }

        public string GetActiveLogFilename()
        {
            return _activeLogFilename;
        }

        private static string GetEpochTime(DateTime fromTime)
        {
            // Seconds since the Unix epoch with three decimals and a dot separator in any culture;
            // 1970-01-01 00:00:01.5 UTC gives "1.500". A value whose kind is Unspecified is
            // treated as local time by ToUniversalTime.
            return (fromTime.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds.ToString("f3", CultureInfo.InvariantCulture);
        }

        private static string SerializeEvent(DateTime time, IEnumerable<KeyValuePair<string, string>> fields)
        {
            var epochTime = GetEpochTime(time);
            // Keys and values are inserted as they are. Fields a=1 and b=2 at 1.5 seconds produce
            // {"time":1.500,"event":"a=1,b=2"} followed by a newline.
            var fields2 = string.Join(",", fields.Select(f => f.Key + "=" + f.Value));

            var sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"time\":" + epochTime + ",");
            sb.Append("\"event\":\"" + fields2 + "\"");
            sb.Append("}");
            sb.AppendLine();

            return sb.ToString();
        }
    }
}
