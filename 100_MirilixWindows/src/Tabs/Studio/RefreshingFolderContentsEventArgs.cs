/*
 * Event arguments raised before a folder's contents are refreshed, carrying the ProjectFolder
 * about to be refreshed.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RefreshingFolderContentsEventArgs : EventArgs
    {
        public RefreshingFolderContentsEventArgs(ProjectFolder pProjectFolder)
        {
            this.ProjectFolder = pProjectFolder;
        }
        public ProjectFolder ProjectFolder { get; private set; }
    }
}
