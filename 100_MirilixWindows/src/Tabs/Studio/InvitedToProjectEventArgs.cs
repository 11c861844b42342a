/*
 * Event data with no fields; handlers can tell this event apart only by its type.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class InvitedToProjectEventArgs : EventArgs
    {
        #region Constructor

        public InvitedToProjectEventArgs()
        { }

        #endregion
    }
}
