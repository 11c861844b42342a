/*
 * Wraps the exception from a failed permissions update and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdatePermissionsFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UpdatePermissionsFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
