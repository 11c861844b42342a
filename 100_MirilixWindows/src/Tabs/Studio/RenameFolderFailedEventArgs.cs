/*
 * Wraps the exception from a failed folder rename and passes it straight to the FailedEventArgs
 * base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenameFolderFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public RenameFolderFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
