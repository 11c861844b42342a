/*
 * Wraps the exception from a failed project update and passes it straight to the FailedEventArgs
 * base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdateProjectFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UpdateProjectFailedEventArgs(Exception pException) : base(pException)
        { }

        #endregion 
    }  
}
