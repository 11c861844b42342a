/*
 * Event data with no fields of its own; handlers can tell this event apart only by its type.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class GettingRestrictedUsersEventArgs : EventArgs
    {
        #region Constructor

        public GettingRestrictedUsersEventArgs()
        { }

        #endregion
    }
}
