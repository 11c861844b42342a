/*
 * Implements IAnalytics for the case where tracking is off. Every tracking and exception method is
 * empty. Start does work only on its first call: it replaces the session fields and asks the
 * uploader to send whatever log files are still on disk. TrackPreference is the only method that
 * writes. It opens the writer on demand and writes one AnalyticsPreference event, built by the
 * event factory from the default and session fields, so the change of preference is still
 * recorded.
 */
using System; using Mirilix.Core.Utilities.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Utilities.Analytics
{
    public class DisabledAnalytics : IAnalytics
    {
        public DisabledAnalytics(IAnalyticsWriter writer, IAnalyticsUploader uploader, IEnumerable<KeyValuePair<string, string>> defaultFields)
        {
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
            _analyticsUploader = uploader ?? throw new ArgumentNullException(nameof(uploader));
            // The default fields are copied to an array, so later changes to the caller's sequence
            // are not seen; null throws.
            _defaultFields = defaultFields?.ToArray() ?? throw new ArgumentNullException(nameof(defaultFields));
            // The factory gets this same list instance, and Start later clears and refills it.
            _sessionFields = new List<KeyValuePair<string, string>>();
            _eventFactory = new AnalyticsEventFactory(_defaultFields, _sessionFields);
            Hasher = new AnalyticsHasher(null);
        }

        private readonly IAnalyticsUploader _analyticsUploader;
        private readonly IAnalyticsWriter _writer;
        private readonly IReadOnlyList<KeyValuePair<string, string>> _defaultFields;
        private readonly List<KeyValuePair<string, string>> _sessionFields;
        private readonly AnalyticsEventFactory _eventFactory;
        private int _startCount;

        public IAnalyticsHasher Hasher { get; }

        public void Start(IEnumerable<KeyValuePair<string, string>> sessionFields = null, IEnumerable<KeyValuePair<string, string>> startEventFields = null)
        {
            // The counter is incremented on every call and never reset, because Stop is empty, so
            // only the first Start ever does anything.
            if (++_startCount > 1)
            {
                //Inner usages do nothing
                return;
            }

            // When sessionFields is null the list stays as it is, which before the first fill
            // means empty.
            if (sessionFields != null)
            {
                _sessionFields.Clear();
                _sessionFields.AddRange(sessionFields);
            }

            // A null active filename means the uploader skips no file as the one still being
            // written.
            _analyticsUploader.TryUploadData(null);
        }

        public void Stop()
        {
        }

        public void EventTrack(Enum category, string eventName)
        {
        }

        public void EventTrack<T>(Enum category, string eventName, T eventValue)
        {
        }

        public void EventTrack(Enum category, IReadOnlyList<KeyValuePair<string, string>> fields)
        {
        }

        public void EventTrack(Enum category, Func<IReadOnlyList<KeyValuePair<string, string>>> factory)
        {
        }

        public void UnexpectedCondition(string message)
        {
        }

        /// <summary>
        /// Virtual, so a derived class can report exceptions even while tracking is off.
        /// </summary>
        public virtual void HandledException(Exception exception, string addText = null)
        {
        }

        public void BetaException(Exception exception, string addText = null)
        {
        }

        public virtual void UnhandledException(Exception exception, string eventSource)
        {
        }

        public virtual void FatalException(Exception exception, string eventSource)
        {
        }

        public void TrackPreference(bool analyticsEnabled)
        {
            // CreateLog runs only when no log is open; if it fails, the preference event is
            // dropped silently.
            if (!_writer.IsOpen && !_writer.CreateLog())
            {
                return;
            }

            // Exceptions from the factory or the writer are swallowed, and WriteEvent's result is
            // ignored, so this method never throws once the log is open.
            try
            {
                var fields = _eventFactory.CreateEvent(AnalyticsCategoryBase.AnalyticsPreference, new[] { new KeyValuePair<string, string>("evName", analyticsEnabled ? "Enabled" : "Disabled") });
                _writer.WriteEvent(DateTime.UtcNow, fields);
            }
            catch (Exception)
            {
                //nothing to do
            }
        }
    }
}
