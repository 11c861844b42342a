/*
 * Event arguments raised before a file add, carrying the full path of the file to be added and the
 * existing folder that will receive it.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddingFileToFolderEventArgs : EventArgs
    {
        public AddingFileToFolderEventArgs(string pNewFileFullPath, ProjectFolder pExistingFolder)
        {
            this.NewFileFullPath  = pNewFileFullPath;
            this.ExistingFolder   = pExistingFolder;
        }

        public string NewFileFullPath { get; private set; }
        public ProjectFolder ExistingFolder { get; private set; }
    }

}
