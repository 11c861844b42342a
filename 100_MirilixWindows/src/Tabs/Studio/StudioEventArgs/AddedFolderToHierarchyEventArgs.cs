/*
 * Immutable event data for a folder added to the project hierarchy: the folder and a show-by-force
 * flag, set once by the constructor and exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class AddedFolderToHierarchyEventArgs: EventArgs
    {
        private readonly IProjectFolder _projectFolder;
        private readonly bool _showByForce;

        public AddedFolderToHierarchyEventArgs(IProjectFolder pProjectFolder, bool pShowByForce)
        {
            _projectFolder = pProjectFolder;
            _showByForce = pShowByForce;
        }

        public IProjectFolder ProjectFolder => _projectFolder;
        public bool ShowByForce => _showByForce;
    }
}
