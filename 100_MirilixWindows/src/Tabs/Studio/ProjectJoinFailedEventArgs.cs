/*
 * Exception-carrying event arguments for a failed attempt to join a project.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class ProjectJoinFailedEventArgs : FailedEventArgs
    {
        public ProjectJoinFailedEventArgs(Exception pException) : base(pException) { }
    }
}
