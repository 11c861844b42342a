/*
 * Records analytics events as key/value lists through a writer that owns one log at a time, and
 * hands finished logs to an uploader. Start opens the session once: it stores session fields,
 * creates the log, writes a Start event that carries the environment fields, and asks the uploader
 * to send the other logs. While a log is open, the EventTrack overloads and the exception methods
 * pass their fields through the shared event factory, which puts default and session fields first.
 * While no log is open, those methods drop their events. Stop writes an End event, closes the log
 * and clears the session fields.
 */
using Mirilix.Core.Logger;
using System; using Mirilix.Core.Utilities.Interfaces;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mirilix.Core.Utilities.Analytics
{
    public class Analytics : IAnalytics, IEventLogAnalytics
    {
        // Writes analytics to log files
        private readonly IAnalyticsWriter _writer;
        // Uploads analytics log files to the server
        private readonly IAnalyticsUploader _uploader;
        // Default fields to be filled for every event
        private readonly IReadOnlyList<KeyValuePair<string, string>> _defaultFields;
        // These fields will be sent out only once per session
        private readonly IReadOnlyList<KeyValuePair<string, string>> _environmentFields;
        private readonly ILogger _logger;

        // We need to track how many times Start is called.
        // If it is called more than once, it would duplicate the events.
        private int _startCount;

        //Session event keys
        private const string SESSION_START = "Start";
        private const string SESSION_END = "End";

        // These fields are sent out at session start and at every event until session ends
#pragma warning disable IDE0052 // Remove unread private members
        private readonly List<KeyValuePair<string, string>> _sessionFields;
#pragma warning restore IDE0052 // Remove unread private members
        /// <summary>
        /// The factory holds the same session list object, so fields added by Start appear in every
        /// later event and vanish once Stop clears the list.
        /// </summary>
        private readonly AnalyticsEventFactory _eventFactory;

        public Analytics(IAnalyticsWriter writer, IAnalyticsUploader uploader,
            IEnumerable<KeyValuePair<string, string>> defaultFields,
            IEnumerable<KeyValuePair<string, string>> environmentFields,
            IAnalyticsHasher hasher, ILogger logger = null)
        {
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
            _uploader = uploader ?? throw new ArgumentNullException(nameof(uploader));
            // ToArray copies the caller's sequence once, so later changes to that sequence do not
            // reach events.
            _defaultFields = defaultFields?.ToArray() ?? throw new ArgumentNullException(nameof(defaultFields));
            _environmentFields = environmentFields?.ToArray() ?? throw new ArgumentNullException(nameof(environmentFields));
            // Optional; every use goes through ?. so a null logger only means failures are not
            // logged.
            this._logger = logger;
            this.Hasher = hasher ?? throw new ArgumentNullException();

            _sessionFields = new List<KeyValuePair<string, string>>();
            _eventFactory = new AnalyticsEventFactory(_defaultFields, _sessionFields);
        }

        /// <summary>
        /// Can be used to hash some of the fields before arriving to the core analytics
        /// </summary>
        public IAnalyticsHasher Hasher { get; }
        public void Start(IEnumerable<KeyValuePair<string, string>> sessionFields = null, IEnumerable<KeyValuePair<string, string>> startEventFields = null)
        {
            // Pre-increment: the first call sees 1 and continues; later calls return here, even if
            // the first call failed to create the log.
            if (++_startCount > 1)
            {
                return;
            }

            //Set session information valid for all events until the session ends
            if (sessionFields != null)
            {
                // Added before the log is created, so they stay in place when CreateLog fails, and
                // Stop will not clear them because it returns early without an open log.
                _sessionFields.AddRange(sessionFields);
            }

            // Without a log, no Start event is written and no upload is attempted.
            if (!_writer.CreateLog())
            {
                return;
            }

            try
            {
                // Field order matters: the factory keeps only the first use of a key (compared
                // case-insensitively), so the event name here wins over a same-named key in
                // startEventFields.
                List<KeyValuePair<string, string>> tmp =
                [
                    new(AnalyticsKey.EVENT_NAME, SESSION_START),
                ];
                // Environment fields are written only in this Start event, not in later events.
                tmp.AddRange(_environmentFields);
                if (startEventFields != null) tmp.AddRange(startEventFields);
                IReadOnlyList<KeyValuePair<string, string>> finalEntry = _eventFactory.CreateEvent(AnalyticsCategoryBase.AppSession, tmp.ToArray());
                _writer.WriteEvent(DateTime.UtcNow, finalEntry);
                // The active log name lets the uploader skip the file still being written, and
                // TryUploadData runs on a background task so Start does not wait for uploads.
                _uploader.TryUploadData(_writer.GetActiveLogFilename());
            }
            catch (Exception ex)
            {
                _logger?.Err(nameof(Analytics) + "." + nameof(Start), null, ex);
            }
        }
        public void Stop()
        {
            // No open log means no session to end, and the session fields are left as they are.
            if (!_writer.IsOpen)
            {
                return;
            }

            try
            {
                IReadOnlyList<KeyValuePair<string, string>> finalEntry = _eventFactory.CreateEvent(AnalyticsCategoryBase.AppSession, new[] { new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, SESSION_END) });
                _writer.WriteEvent(DateTime.UtcNow, finalEntry);
            }
            catch (Exception ex)
            {
                _logger?.Err(nameof(Analytics) + "." + nameof(Stop), null, ex);
            }
            finally
            {
                // Runs even when writing End throws, so the log is always closed here and later
                // one-off preference logs no longer carry session fields.
                _writer.CloseLog();
                _sessionFields.Clear();
            }
        }
        public void TrackPreference(bool analyticsEnabled)
        {
            //Preferences can be set before the session analytics are started, so if session if not open, we log this singular event in a single log that is opened and closed immediately
            bool isOpen = _writer.IsOpen;
            // CreateLog is only called when no log is open; isOpen records which case applied so
            // that finally closes only a log opened by this call.
            if (!isOpen && !_writer.CreateLog())
            {
                return;
            }

            try
            {
                // Written even without a started session, unlike the EventTrack overloads.
                IReadOnlyList<KeyValuePair<string, string>> finalEntry = _eventFactory.CreateEvent(AnalyticsCategoryBase.AnalyticsPreference, new[] { new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, analyticsEnabled ? "Enabled" : "Disabled") });
                _writer.WriteEvent(DateTime.UtcNow, finalEntry);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (!isOpen)
                {
                    _writer.CloseLog();
                }
            }
        }
        public void EventTrack(Enum category, string eventName)
        {
            // Wraps the name as a single field and goes through the open-log and empty-list checks
            // of the list overload.
            EventTrack(category, new[] { new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, eventName) });
        }
        /// <summary>
        /// Used to track an event, will be keyed in the same format as <see cref="EventTrack(Enum, string)"/>, but with the eventValue set to the string-conversion of the eventValue. <br/>
        /// Programming style suggestion: ensure eventName is non-empty
        /// </summary>
        public void EventTrack<T>(Enum category, string eventName, T eventValue)
        {
            // The delegate defers formatting until a log is known to be open; the invariant
            // culture gives 1.5 as "1.5" whatever the current culture, and a null value ends up
            // written as "(null)" by the factory.
            EventTrack(category, () => new[]
            {
                new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, eventName),
                new KeyValuePair<string, string>(AnalyticsKey.EVENT_VALUE, eventValue != null ? string.Format(CultureInfo.InvariantCulture, "{0}", eventValue) : null),
            });
        }
        /// <summary>
        /// All tracked events funnel through here; it writes nothing unless a log is open and the
        /// list has at least one field.
        /// </summary>
        public void EventTrack(Enum category, IReadOnlyList<KeyValuePair<string, string>> fields)
        {
            //Event logging is available only if session analytics are started
            if (!_writer.IsOpen)
            {
                return;
            }

            // An empty list writes nothing, not even the default and session fields.
            if (fields == null || fields.Count == 0)
            {
                return;
            }

            try
            {
                IReadOnlyList<KeyValuePair<string, string>> finalEvent = _eventFactory.CreateEvent(
                    category,
                    fields
                    );
                _writer.WriteEvent(DateTime.UtcNow, finalEvent);
            }
            catch (Exception)
            {
                //We just dump the events if something goes wrong.. preferring an app that works with missing analytics over an app that fails to function just to track some analytics.
            }
        }
        /// <summary>
        /// Checks for an open log before calling the delegate, so the counters inside the exception
        /// methods only advance while events can be written.
        /// </summary>
        public void EventTrack(Enum category, Func<IReadOnlyList<KeyValuePair<string, string>>> factory)
        {
            //Event logging is available only if session analytics are started
            if (!_writer.IsOpen)
            {
                return;
            }

            if (factory == null)
            {
                return;
            }

            try
            {
                // A null result from the delegate means "skip this event"; the capped methods
                // below rely on this.
                IReadOnlyList<KeyValuePair<string, string>> fields = factory();
                if (fields != null)
                {
                    EventTrack(category, fields);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Counts messages that reached the delegate while a log was open, for the life of the
        /// instance; Stop does not reset it.
        /// </summary>
        private int _unexpectedConditionCount;
        private const int MAX_UNEXPECTED_CONDITION = 100;
        public void UnexpectedCondition(string message)
        {
            EventTrack(AnalyticsCategoryBase.UnexpectedCondition, () =>
            {
                // Pre-increment: calls 1 to 100 are written, call 101 and later return null and
                // are skipped.
                if (++_unexpectedConditionCount > MAX_UNEXPECTED_CONDITION)
                {
                    return null;
                }

                return new[]
                {
                    new KeyValuePair<string, string>(AnalyticsKey.MESSAGE, message),
                };
            });
        }

        private int _handledExceptionCount;
        private const int MAX_HANDLED_EXCEPTIONS = 100;
        public void HandledException(Exception exception, string addText = null)
        {
            EventTrack(AnalyticsCategoryBase.HandledException, () =>
            {
                // Same cap as unexpected conditions: the first 100 handled exceptions per instance
                // are written, later ones are dropped.
                if (++_handledExceptionCount > MAX_HANDLED_EXCEPTIONS)
                {
                    return null;
                }

                return new[]
                {
                    new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, exception?.ToAnalyticsString()),
                    new KeyValuePair<string, string>(AnalyticsKey.ADDITIONAL_TEXT, addText),
                };
            });
        }

        /// <summary>
        /// Shares the handled-exception counter, so beta exceptions count toward the same cap of
        /// 100.
        /// </summary>
        public void BetaException(Exception exception, string addText = null) => HandledException(exception, addText);

        /// <summary>
        /// Holds the type and stack trace text of each unhandled exception already written, so each
        /// distinct one is written once per instance.
        /// </summary>
        private readonly HashSet<string> _unhandledExceptions = new();
        private const int MAX_UNHANDLED_EXCEPTIONS = 100;
        public void UnhandledException(Exception exception, string eventSource)
        {
            EventTrack(AnalyticsCategoryBase.UnhandledException, () =>
            {
                // The size check comes before Add, so at most 100 distinct entries are stored and
                // written.
                if (_unhandledExceptions.Count >= MAX_UNHANDLED_EXCEPTIONS)
                {
                    return null;
                }

                string hashData = exception?.ToAnalyticsString();
                // Add returns false for a repeat, and the repeat is skipped; a null exception
                // gives a null key, which the set accepts once.
                if (!_unhandledExceptions.Add(hashData))
                {
                    return null;
                }

                return new[]
                {
                    new KeyValuePair<string, string>(AnalyticsKey.EVENT_SOURCE, eventSource),
                    new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, hashData),
                };
            });
        }

        /// <summary>
        /// Same dedup scheme as unhandled exceptions, but capped at 10 distinct fatal exceptions.
        /// </summary>
        private readonly HashSet<string> _fatalExceptions = new();
        private const int MAX_FATAL_EXCEPTIONS = 10;
        public void FatalException(Exception exception, string eventSource)
        {
            EventTrack(AnalyticsCategoryBase.FatalException, () =>
            {
                if (_fatalExceptions.Count >= MAX_FATAL_EXCEPTIONS)
                {
                    return null;
                }

                string eventName = exception?.ToAnalyticsString();
                if (!_fatalExceptions.Add(eventName))
                {
                    return null;
                }

                return new[]
                {
                    new KeyValuePair<string, string>(AnalyticsKey.EVENT_SOURCE, eventSource),
                    new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, eventName),
                };
            });
        }

        /// <summary>
        /// Skips EventTrack and calls the factory directly, so there is no empty-field check, and
        /// the caller's time is used when given.
        /// </summary>
        public void EventLogException(DateTime? time, string installedVersions, string eventName)
        {
            if (!_writer.IsOpen)
            {
                return;
            }

            try
            {
                var finalEvent = _eventFactory.CreateEvent(AnalyticsCategoryBase.EventLogException, new[]
                {
                    new KeyValuePair<string, string>(AnalyticsKey.REVU_INSTALLED_VERSIONS, installedVersions),
                    new KeyValuePair<string, string>(AnalyticsKey.EVENT_NAME, eventName),
                });
                // A null time falls back to the current UTC time.
                _writer.WriteEvent(time ?? DateTime.UtcNow, finalEvent);
            }
            catch (Exception)
            {
            }
        }
    }
}
