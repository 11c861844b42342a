/*
 * Wraps the exception from a failed restricted-users fetch and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class GetRestrictedUsersFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public GetRestrictedUsersFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
