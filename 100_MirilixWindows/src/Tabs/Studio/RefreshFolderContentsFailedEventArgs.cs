/*
 * Exception-carrying event arguments for a failed refresh of a project folder's contents.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RefreshFolderContentsFailedEventArgs : FailedEventArgs
    {
        public RefreshFolderContentsFailedEventArgs(Exception pException) : base(pException) { }
    }
}
