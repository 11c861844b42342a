/*
 * Wraps the exception from a failed file move for the FailedEventArgs base constructor.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class MoveProjectFileToFolderFailedEventArgs : FailedEventArgs
    {
        public MoveProjectFileToFolderFailedEventArgs(Exception e) : base(e)
        { }
    }  
}
