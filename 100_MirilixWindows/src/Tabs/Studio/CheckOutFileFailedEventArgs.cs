/*
 * Wraps the exception from a failed check-out and passes it straight to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class CheckOutFileFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public CheckOutFileFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
