/*
 * Wraps the exception from a failed item-history fetch and passes it straight to the
 * FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class GetProjectItemHistoryFailedEventArgs : FailedEventArgs
    {
        #region Constructors

        public GetProjectItemHistoryFailedEventArgs(Exception pException)
            : base(pException)
        { }

        #endregion 
    }  
}
