/*
 * Reports one event-log exception from an optional time, the installed versions and an event name.
 */
using System;

namespace Mirilix.Core.Utilities.Analytics
{
    public interface IEventLogAnalytics
    {
        void EventLogException(DateTime? eventTime, string installedVersions, string eventName);
    }
}
