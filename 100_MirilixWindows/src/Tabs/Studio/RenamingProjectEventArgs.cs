/*
 * Event data with no fields; handlers can tell this event apart only by its type.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenamingProjectEventArgs : EventArgs
    {
        #region Constructor

        public RenamingProjectEventArgs()
        { }

        #endregion

    }
}
