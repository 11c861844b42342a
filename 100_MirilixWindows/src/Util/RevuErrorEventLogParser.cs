using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Mirilix.Core.Utilities.Analytics;

namespace Mirilix.Windows.Util
{
    /// <summary>
    /// Reports to analytics the error entries of an event log that name this program's executable (its crashes, hangs
    /// and unhandled .NET exceptions), each once: the time of the last entry looked at is kept in the configuration
    /// values, and the first run only sets that time.
    /// </summary>
    public class RevuErrorEventLogParser
    {
        private const string KEY_LAST_EVENT_LOG_ERROR = "LastEventLogErrorTime";

        private readonly EventLogParser _parser;
        private readonly IConfigurationValuesProvider _configuration;

        public RevuErrorEventLogParser(EventLogParser pParser, IConfigurationValuesProvider pConfiguration)
        {
            _parser = pParser ?? throw new ArgumentNullException(nameof(pParser));
            _configuration = pConfiguration ?? throw new ArgumentNullException(nameof(pConfiguration));
        }

        public void RecordRevuEventLogErrors(IEventLogAnalytics pAnalytics, IEnvironmentInfo pEnvironmentInfo)
        {
            if (pAnalytics == null)
            {
                return;
            }

            DateTime lNow = DateTime.Now;
            if (!_configuration.TryGet(KEY_LAST_EVENT_LOG_ERROR, out string lStored)
                || !DateTime.TryParse(lStored, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime lLast))
            {
                _configuration.Set(KEY_LAST_EVENT_LOG_ERROR, lNow.ToString("o", CultureInfo.InvariantCulture));
                return;
            }

            string lExecutable = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            string lInstalledVersions = pEnvironmentInfo?.GetAllInstalledVersions();
            DateTime lNewest = lLast;
            foreach (EventLogEntry lEntry in _parser.GetEntries(EventLogEntryType.Error, lLast))
            {
                if (lEntry.Message != null && lEntry.Message.IndexOf(lExecutable, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    pAnalytics.EventLogException(lEntry.TimeGenerated.ToUniversalTime(), lInstalledVersions, lEntry.Source);
                }
                lNewest = lEntry.TimeGenerated;
            }
            if (lNewest > lLast)
            {
                _configuration.Set(KEY_LAST_EVENT_LOG_ERROR, lNewest.ToString("o", CultureInfo.InvariantCulture));
            }
        }
    }
}
