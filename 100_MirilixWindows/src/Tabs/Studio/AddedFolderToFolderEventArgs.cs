/*
 * Event arguments for a completed subfolder add, pairing the newly created ProjectFolder with the
 * existing folder it was placed under.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddedFolderToFolderEventArgs : EventArgs
    {
        public AddedFolderToFolderEventArgs(ProjectFolder pNewFolder, ProjectFolder pExistingFolder)
        {
            this.NewFolder = pNewFolder;
            this.ExistingFolder = pExistingFolder;
        }

        public ProjectFolder NewFolder { get; private set; }
        public ProjectFolder ExistingFolder { get; private set; }
    }

}
