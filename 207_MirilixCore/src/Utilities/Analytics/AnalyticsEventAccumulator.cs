using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Gathers the fields of one analytics event while an operation runs (values, appended values
    /// and timers in milliseconds) and hands them to the analytics service as one event on Finalize.
    /// Fields keep the order they were first added in; an event is sent once.
    /// </summary>
    public class AnalyticsEventAccumulator
    {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly Dictionary<string, Stopwatch> _timers = new Dictionary<string, Stopwatch>();
        private Enum _category;
        private bool _finalized;

        /// <summary>
        /// An event with no category yet (Unknown until SetCategory is called).
        /// </summary>
        public AnalyticsEventAccumulator(string pEventName)
            : this(AnalyticsCategory.Unknown, pEventName)
        {
        }

        public AnalyticsEventAccumulator(Enum pCategory)
        {
            _category = pCategory;
        }

        public AnalyticsEventAccumulator(Enum pCategory, string pEventName)
            : this(pCategory)
        {
            Add(AnalyticsKey.EVENT_NAME, pEventName);
        }

        public AnalyticsEventAccumulator(Enum pCategory, string pEventValue, string pEventName)
            : this(pCategory, pEventName)
        {
            Add(AnalyticsKey.EVENT_VALUE, pEventValue);
        }

        public void SetCategory(Enum pCategory)
        {
            _category = pCategory;
        }

        /// <summary>
        /// Sets the field's value; with pReplace false a value already set is kept.
        /// </summary>
        public void Add(string pKey, object pValue, bool pReplace = true)
        {
            if (_values.ContainsKey(pKey))
            {
                if (!pReplace)
                {
                    return;
                }
            }
            else
            {
                _keys.Add(pKey);
            }
            _values[pKey] = pValue == null ? null : string.Format(CultureInfo.InvariantCulture, "{0}", pValue);
        }

        /// <summary>
        /// Sets the field's value, or appends it to the value already set, separated by a semicolon
        /// (commas are reserved by the analytics log).
        /// </summary>
        public void AddOrAppend(string pKey, object pValue)
        {
            string value;
            if (_values.TryGetValue(pKey, out value) && value != null)
            {
                Add(pKey, value + ";" + string.Format(CultureInfo.InvariantCulture, "{0}", pValue));
            }
            else
            {
                Add(pKey, pValue);
            }
        }

        /// <summary>
        /// Starts (or restarts) the timer whose elapsed milliseconds become the field pKey.
        /// </summary>
        public void TimerStart(string pKey)
        {
            _timers[pKey] = Stopwatch.StartNew();
        }

        /// <summary>
        /// Stops the timer and sets its elapsed milliseconds as the field's value.
        /// </summary>
        public void TimerFinalize(string pKey)
        {
            Stopwatch timer;
            if (_timers.TryGetValue(pKey, out timer))
            {
                _timers.Remove(pKey);
                timer.Stop();
                Add(pKey, timer.ElapsedMilliseconds);
            }
        }

        private IReadOnlyList<KeyValuePair<string, string>> GetFields()
        {
            var fields = new List<KeyValuePair<string, string>>(_keys.Count);
            foreach (string key in _keys)
            {
                fields.Add(new KeyValuePair<string, string>(key, _values[key]));
            }
            return fields;
        }

        /// <summary>
        /// Stops the running timers and sends the event to the analytics service (none when it is
        /// null). Later calls send nothing.
        /// </summary>
        public void Finalize(IAnalytics pAnalytics)
        {
            if (_finalized)
            {
                return;
            }
            _finalized = true;

            foreach (string key in new List<string>(_timers.Keys))
            {
                TimerFinalize(key);
            }

            pAnalytics?.EventTrack(_category, GetFields());
        }
    }
}
