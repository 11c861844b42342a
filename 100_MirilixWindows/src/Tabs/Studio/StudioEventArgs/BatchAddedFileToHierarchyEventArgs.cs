/*
 * Immutable event data for several project files added under one parent folder at once, with one
 * show-by-force flag for the whole batch.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class BatchAddedFileToHierarchyEventArgs : EventArgs
    {
        private readonly IProjectFolder _parent;
        /// <summary>
        /// The sequence is stored as given, not copied, so a deferred query is evaluated again each
        /// time a handler enumerates it.
        /// </summary>
        private readonly IEnumerable<IProjectFile> _addedProjectFiles;
        private readonly bool _showByForce;

        public BatchAddedFileToHierarchyEventArgs(IProjectFolder pParent, IEnumerable<IProjectFile> pAddedProjectFiles, bool pShowByForce)
        {
            _parent = pParent;
            _addedProjectFiles = pAddedProjectFiles;
            _showByForce = pShowByForce;
        }

        public IProjectFolder Parent => _parent;
        public IEnumerable<IProjectFile> AddedProjectFiles => _addedProjectFiles;
        public bool ShowByForce => _showByForce;
    }
}
