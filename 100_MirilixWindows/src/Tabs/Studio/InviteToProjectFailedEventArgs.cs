/*
 * Wraps the exception from a failed project invitation and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class InviteToProjectFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public InviteToProjectFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
