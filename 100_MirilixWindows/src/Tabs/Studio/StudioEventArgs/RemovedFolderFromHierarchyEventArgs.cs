/*
 * Event data naming the folder removed from the hierarchy; an auto-property with a private setter
 * holds it, so only this class can change it.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class RemovedFolderFromHierarchyEventArgs : EventArgs
    {
        public RemovedFolderFromHierarchyEventArgs(IProjectFolder pProjectFolder)
        {
            ProjectFolder = pProjectFolder;
        }

        public IProjectFolder ProjectFolder { get; private set; } 
    }
}
