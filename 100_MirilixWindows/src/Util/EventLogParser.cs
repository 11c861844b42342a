using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mirilix.Windows.Util
{
    /// <summary>
    /// Reads the entries of one event log of this machine.
    /// </summary>
    public class EventLogParser
    {
        private readonly string _logName;

        private EventLogParser(string pLogName)
        {
            _logName = pLogName;
        }

        public static EventLogParser FromEventLogName(string pLogName)
        {
            if (string.IsNullOrEmpty(pLogName))
            {
                throw new ArgumentException("An event log name is required.", nameof(pLogName));
            }
            return new EventLogParser(pLogName);
        }

        public string LogName => _logName;

        /// <summary>
        /// The entries of the given type written after pAfter (local time), oldest first.
        /// </summary>
        public List<EventLogEntry> GetEntries(EventLogEntryType pType, DateTime pAfter)
        {
            List<EventLogEntry> lEntries = new List<EventLogEntry>();
            using (EventLog lLog = new EventLog(_logName))
            {
                foreach (EventLogEntry lEntry in lLog.Entries)
                {
                    if (lEntry.EntryType == pType && lEntry.TimeGenerated > pAfter)
                    {
                        lEntries.Add(lEntry);
                    }
                }
            }
            lEntries.Sort((a, b) => a.TimeGenerated.CompareTo(b.TimeGenerated));
            return lEntries;
        }
    }
}
