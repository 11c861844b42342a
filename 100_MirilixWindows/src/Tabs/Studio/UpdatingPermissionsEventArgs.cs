/*
 * Event data with no fields of its own; handlers can tell this event apart only by its type.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdatingPermissionsEventArgs : EventArgs
    {
        #region Constructor

        public UpdatingPermissionsEventArgs()
        { }

        #endregion
    }
}
