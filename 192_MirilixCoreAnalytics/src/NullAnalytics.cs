/*
 * Null-object IAnalytics in which every member is empty, so calls are accepted and nothing is
 * recorded, written or uploaded. Unlike DisabledAnalytics it takes no dependencies and keeps no
 * session state. Start never triggers an upload, and TrackPreference writes nothing. The only work
 * is the constructor creating a Hasher with a null argument, so code that reads Hasher still gets
 * an object.
 */
using System; using Mirilix.Core.Utilities.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Used as a null object to use for analytics calls if analytics are permanently disabled (like in revu 32bit)
    /// </summary>
    public class NullAnalytics : IAnalytics
    {
        public NullAnalytics()
        {
            // Hasher is assigned once here and is the only state this class holds.
            Hasher = new AnalyticsHasher(null);
        }

        public IAnalyticsHasher Hasher { get; }

        /// <summary>
        /// Both arguments are ignored, and repeated calls need no matching Stop.
        /// </summary>
        public void Start(IEnumerable<KeyValuePair<string, string>> fields = null, IEnumerable<KeyValuePair<string, string>> startEventFields = null)
        {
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

        public void HandledException(Exception exception, string addText = null)
        {
        }

        public void BetaException(Exception exception, string addText = null)
        {
        }

        public void UnhandledException(Exception exception, string source)
        {
        }

        public void FatalException(Exception exception, string source)
        {
        }

        /// <summary>
        /// The preference value is discarded, and no log file is opened.
        /// </summary>
        public void TrackPreference(bool analyticsEnabled)
        {
        }
    }
}
