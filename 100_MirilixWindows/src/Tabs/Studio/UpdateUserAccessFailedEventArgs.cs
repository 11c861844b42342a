/*
 * Wraps the exception from a failed user-access update and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdateUserAccessFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UpdateUserAccessFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
