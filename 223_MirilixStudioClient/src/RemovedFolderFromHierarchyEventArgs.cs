/*
 * Event data for a folder removed from the hierarchy; the folder is set only in the constructor.
 */
using System;

namespace Mirilix.Studio.Client
{
    public class RemovedFolderFromHierarchyEventArgs : EventArgs
    {
        public RemovedFolderFromHierarchyEventArgs(IStudioProjectFolder pProjectFolder)
        {
            this.ProjectFolder = pProjectFolder;
        }

        public IStudioProjectFolder ProjectFolder { get; private set; }
    }
}
