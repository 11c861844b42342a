/*
 * Callback contract taking an attendee name, a YesAction callback and optional analytics events.
 */
using Mirilix.Core.Utilities.Analytics;
using System;

namespace Mirilix.Studio.Client.SDK
{
    public interface IFollowRequestHandler
    {
        void ReceivedFollowRequest(string attendeeName, Action YesAction, AnalyticsEventAccumulator events = null);
    }
}
