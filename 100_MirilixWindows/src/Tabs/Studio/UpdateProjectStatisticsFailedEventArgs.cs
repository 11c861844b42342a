/*
 * Wraps the exception from a failed statistics update and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class UpdateProjectStatisticsFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public UpdateProjectStatisticsFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
