/*
 * Wraps the exception from a failed folder delete and passes it straight to the FailedEventArgs
 * base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class DeleteFolderFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public DeleteFolderFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
