/*
 * Wraps the exception from a failed check-in and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class CheckInFileFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public CheckInFileFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
