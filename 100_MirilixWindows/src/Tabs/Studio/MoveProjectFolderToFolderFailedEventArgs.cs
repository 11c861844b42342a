/*
 * Wraps the exception from a failed folder move and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class MoveProjectFolderToFolderFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public MoveProjectFolderToFolderFailedEventArgs(Exception e) : base(e)
        { }

        #endregion 
    }  
}
