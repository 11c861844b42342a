/*
 * Wraps the exception from a failed file rename and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenameFileFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public RenameFileFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
