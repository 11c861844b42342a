/*
 * Event arguments raised before a subfolder add, carrying the requested name, not yet a
 * ProjectFolder, and the existing parent folder.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddingFolderToFolderEventArgs : EventArgs
    {
        public AddingFolderToFolderEventArgs(string pNewFolderName, ProjectFolder pExistingFolder)
        {
            this.NewFolderName    = pNewFolderName;
            this.ExistingFolder   = pExistingFolder;
        }

        public string NewFolderName { get; private set; }
        public ProjectFolder ExistingFolder { get; private set; }
    }

}
