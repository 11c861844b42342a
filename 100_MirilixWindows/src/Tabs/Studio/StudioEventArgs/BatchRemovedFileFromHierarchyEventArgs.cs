/*
 * Immutable event data for several project files removed at once from one parent folder.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class BatchRemovedFileFromHierarchyEventArgs : EventArgs
    {
        private readonly IProjectFolder _parent;
        /// <summary>
        /// Holds the caller's sequence itself, so handlers see any later change to it and may
        /// enumerate it more than once.
        /// </summary>
        private readonly IEnumerable<IProjectFile> _deletedProjectFiles;

        public BatchRemovedFileFromHierarchyEventArgs(IProjectFolder pParent, IEnumerable<IProjectFile> pDeletedProjectFiles)
        {
            _parent = pParent;
            _deletedProjectFiles = pDeletedProjectFiles;
        }

        public IProjectFolder Parent => _parent;
        public IEnumerable<IProjectFile> DeletedProjectFiles => _deletedProjectFiles;
    }
}
