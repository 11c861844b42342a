/*
 * Wraps the exception from a failed folder copy and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class CopyProjectFolderToFolderFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public CopyProjectFolderToFolderFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
