using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Interfaces;

public interface IAnalytics
{
    /// <summary>
    /// Both field lists are optional and may be null.
    /// </summary>
    void Start(IEnumerable<KeyValuePair<string, string>> sessionFields = null, IEnumerable<KeyValuePair<string, string>> startEventFields = null);
    void Stop();
    void TrackPreference(bool analyticsEnabled);
    void EventTrack(Enum category, string eventName);
    void EventTrack<T>(Enum category, string eventName, T eventValue);
    void EventTrack(Enum category, IReadOnlyList<KeyValuePair<string, string>> fields);
    /// <summary>
    /// The factory overload defers building the field list until the implementation calls the
    /// factory.
    /// </summary>
    void EventTrack(Enum category, Func<IReadOnlyList<KeyValuePair<string, string>>> factory);
    void UnexpectedCondition(string message);
    void HandledException(Exception exception, string addText = null);
    void BetaException(Exception exception, string addText = null);
    void UnhandledException(Exception exception, string eventSource);
    void FatalException(Exception exception, string eventSource);
    IAnalyticsHasher Hasher { get; }
}
