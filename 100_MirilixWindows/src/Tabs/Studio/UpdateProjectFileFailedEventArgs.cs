/*
 * Wraps the exception from a failed project file update and passes it to the FailedEventArgs base
 * constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdateProjectFileFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UpdateProjectFileFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
