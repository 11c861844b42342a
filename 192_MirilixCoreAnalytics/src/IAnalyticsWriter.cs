/*
 * Contract for one log: open it, write timestamped field events, close it, report its path.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Analytics
{
    public interface IAnalyticsWriter
    {
        bool IsOpen { get; }

        bool WriteEvent(DateTime time, IReadOnlyList<KeyValuePair<string, string>> fields);

        bool CreateLog();

        void CloseLog();

        string GetActiveLogFilename();
    }
}
