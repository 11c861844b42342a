/*
 * Event arguments raised after a folder's contents were refreshed, carrying the ProjectFolder that
 * was refreshed.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RefreshedFolderContentsEventArgs : EventArgs
    {
        public RefreshedFolderContentsEventArgs(ProjectFolder pProjectFolder)
        {
            this.ProjectFolder = pProjectFolder;
        }
        public ProjectFolder ProjectFolder { get; private set; }
    }
}
