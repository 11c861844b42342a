/*
 * Wraps the exception from a failed undo of a check-out and passes it to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UndoCheckOutFileFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UndoCheckOutFileFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
