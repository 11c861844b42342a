/*
 * Wraps the exception from a failed file delete and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class DeleteFileFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public DeleteFileFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
