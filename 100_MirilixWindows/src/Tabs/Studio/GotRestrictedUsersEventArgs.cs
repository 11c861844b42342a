/*
 * Event data with no fields; handlers can tell this event apart only by its type.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class GotRestrictedUsersEventArgs : EventArgs
    {
        #region Constructor

        public GotRestrictedUsersEventArgs()
        { }

        #endregion
    }
}
