/*
 * Carries a project file added to the hierarchy, together with a flag telling handlers whether to
 * show it by force; both values are fixed at construction.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class AddedFileToHierarchyEventArgs: EventArgs
    {
        private readonly IProjectFile _projectFile;
        private readonly bool _showByForce;

        public AddedFileToHierarchyEventArgs(IProjectFile pProjectFile, bool pShowByForce)
        {
            _projectFile = pProjectFile;
            _showByForce = pShowByForce;
        }

        public IProjectFile ProjectFile => _projectFile;
        public bool ShowByForce => _showByForce;
    }
}
