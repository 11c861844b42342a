/*
 * Declares conversion of event data into a dictionary of string keys and values.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Notifications
{
    public interface IRealtimeEventData
    {
        Dictionary<string, string> ToDictionary();
    }
}
