/*
 * Reports an event-log exception with an optional time, the installed versions and an event name.
 */
using System;

namespace Mirilix.Core.Analytics
{
    public interface IEventLogAnalytics
    {
        void EventLogException(DateTime? eventTime, string installedVersions, string eventName);
    }
}
