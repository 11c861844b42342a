/*
 * Event data for a checked-out project file, with an integer CRC override passed through
 * unchanged; both are fixed at construction and exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class CheckedOutFileEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;
        private readonly int _crcOverride;

        public CheckedOutFileEventArgs(IProjectFile pProjectFile, int pCRCOverride)
        {
            _projectFile = pProjectFile;
            _crcOverride = pCRCOverride;
        }

        public IProjectFile ProjectFile => _projectFile;
        public int CRCOverride => _crcOverride;
    }
}
