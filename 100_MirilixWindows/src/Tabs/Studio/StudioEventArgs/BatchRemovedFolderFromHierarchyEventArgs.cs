/*
 * Immutable event data for several project folders removed at once from one parent folder.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class BatchRemovedFolderFromHierarchyEventArgs: EventArgs
    {
        private readonly IProjectFolder _parent;
        /// <summary>
        /// The caller's sequence is kept by reference; a deferred query would run again on each
        /// enumeration by a handler.
        /// </summary>
        private readonly IEnumerable<IProjectFolder> _deletedProjectFolders;

        public BatchRemovedFolderFromHierarchyEventArgs(IProjectFolder pParent, IEnumerable<IProjectFolder> pDeletedProjectFolders)
        {
            _parent = pParent;
            _deletedProjectFolders = pDeletedProjectFolders;
        }

        public IProjectFolder Parent => _parent;
        public IEnumerable<IProjectFolder> DeletedProjectFolders => _deletedProjectFolders;
    }
}
