/*
 * Immutable event data for several project files updated together under one parent folder.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class BatchUpdatedProjectFileEventArgs : EventArgs
    {
        private readonly IProjectFolder _parent;
        /// <summary>
        /// Stored by reference without copying, so the files a handler sees depend on the caller's
        /// sequence at enumeration time.
        /// </summary>
        private readonly IEnumerable<IProjectFile> _updatedProjectFiles;

        public BatchUpdatedProjectFileEventArgs(IProjectFolder pParent, IEnumerable<IProjectFile> pUpdatedProjectFiles)
        {
            _parent = pParent;
            _updatedProjectFiles = pUpdatedProjectFiles;
        }

        public IProjectFolder Parent => _parent;
        public IEnumerable<IProjectFile> UpdatedProjectFiles => _updatedProjectFiles;
    }
}
