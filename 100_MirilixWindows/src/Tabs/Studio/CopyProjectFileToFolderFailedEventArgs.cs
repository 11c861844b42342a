/*
 * Wraps the exception from a failed file copy and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class CopyProjectFileToFolderFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public CopyProjectFileToFolderFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
