/*
 * Event data carrying the project file revision that was opened; the property is named ProjectItem
 * but its type is IProjectFileRevision, fixed at construction.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class RevisionOpenedEventArgs : EventArgs
    {
        private readonly IProjectFileRevision _projectItem;

        public RevisionOpenedEventArgs(IProjectFileRevision pProjectItem)
        {
            _projectItem = pProjectItem;
        }

        public IProjectFileRevision ProjectItem => _projectItem;
    }
}
