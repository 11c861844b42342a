/*
 * Declares matching of a notification of any type against stored per-user notification rules,
 * returning the matched rules as a list.
 */
using System.Collections.Generic;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Notifications
{
    public interface INotificationFilter
    {
        List<UserNotificationRule> MatchRules<T>(T notification);
    }
}
