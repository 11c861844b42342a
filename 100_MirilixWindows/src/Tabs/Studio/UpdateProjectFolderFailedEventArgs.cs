/*
 * Wraps the exception from a failed project folder update and passes it to the FailedEventArgs
 * base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdateProjectFolderFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UpdateProjectFolderFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
