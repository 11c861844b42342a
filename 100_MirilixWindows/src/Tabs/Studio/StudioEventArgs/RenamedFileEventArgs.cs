/*
 * Event data for a renamed project file: the previous file name as a string and the file object,
 * both fixed at construction; unlike the folder rename event, no new name string is carried.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class RenamedFileEventArgs : EventArgs
    {
        private readonly string _oldFileName;
        private readonly IProjectFile _projectFile;

        public RenamedFileEventArgs(string pOldFileName, IProjectFile pProjectFile)
        {
            _oldFileName = pOldFileName;
            _projectFile = pProjectFile;
        }

        public string OldFileName => _oldFileName;
        public IProjectFile ProjectFile => _projectFile;
    }
}
