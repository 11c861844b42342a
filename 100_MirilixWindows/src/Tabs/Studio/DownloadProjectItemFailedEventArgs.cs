/*
 * Wraps the exception from a failed project item download and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class DownloadProjectItemFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public DownloadProjectItemFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
