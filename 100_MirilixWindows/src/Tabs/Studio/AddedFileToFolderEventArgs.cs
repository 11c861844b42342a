/*
 * Event arguments for a completed file add, carrying the path the file came from, the new
 * ProjectFile and the existing folder that now holds it.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddedFileToFolderEventArgs : EventArgs
    {
        /// <summary>
        /// All three values are stored as given; nothing is checked for null.
        /// </summary>
        public AddedFileToFolderEventArgs(string pSourcePath, ProjectFile pNewFile, ProjectFolder pExistingFolder)
        {
            this.SourcePath     = pSourcePath;
            this.NewFile        = pNewFile;
            this.ExistingFolder = pExistingFolder;
        }

        public string SourcePath { get; private set; }
        public ProjectFile NewFile { get; private set; }
        public ProjectFolder ExistingFolder { get; private set; }
    }

}
