/*
 * Holds one user's email and a list of status changes, each an action with its time.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    public struct UserStatusChange
    {
        public string UserEmail;
        public List<StatusChange> sc;
        public struct StatusChange
        {
            public string Action;
            public string Time;
        }
    }
}
