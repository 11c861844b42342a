/*
 * Wraps the exception from a failed project rename and passes it straight to the FailedEventArgs
 * base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenameProjectFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public RenameProjectFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
