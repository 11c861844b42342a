/*
 * Exception-carrying event arguments for a failed add of a file to a folder.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddFileToFolderFailedEventArgs : FailedEventArgs
    {
        public AddFileToFolderFailedEventArgs(Exception pException) : base(pException) { }
    }
}
