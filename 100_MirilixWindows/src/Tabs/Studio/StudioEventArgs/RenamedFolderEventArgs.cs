/*
 * Event data for a renamed project folder: old and new folder paths as strings plus the folder
 * object, all fixed at construction and read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class RenamedFolderEventArgs : EventArgs
    {
        private readonly string _oldFolderPath;
        /// <summary>
        /// Both paths are stored as given; the class does not check that they differ or match the
        /// folder's own path.
        /// </summary>
        private readonly string _newFolderPath;
        private readonly IProjectFolder _projectFolder;

        public RenamedFolderEventArgs(string pOldFolderPath, string pNewFolderPath, IProjectFolder pProjectFolder)
        {
            _oldFolderPath = pOldFolderPath;
            _newFolderPath = pNewFolderPath;
            _projectFolder = pProjectFolder;
        }

        public string OldFolderPath => _oldFolderPath;
        public string NewFolderPath => _newFolderPath;
        public IProjectFolder ProjectFolder => _projectFolder;
    }
}
