/*
 * One notification line: the users, the action and the document.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    public struct ProjectNotificationItem
    {
        public List<string> Users;
        public string Action;
        public string Document;
    }
}
