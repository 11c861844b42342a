/*
 * Wraps the exception from a failed file open and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class ProjectFileOpenFailedEventArgs : FailedEventArgs
    {
        # region Construtors

        public ProjectFileOpenFailedEventArgs(Exception pException)
            : base(pException)
        { }

        # endregion
    }
}
