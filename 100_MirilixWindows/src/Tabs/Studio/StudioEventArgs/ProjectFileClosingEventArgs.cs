/*
 * Event data for a project file that is closing, together with a Document from the DradeZa
 * namespace; both are fixed at construction and read-only.
 */
using System;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class ProjectFileClosingEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;
        private readonly Document _document;

        public ProjectFileClosingEventArgs(IProjectFile pProjectFile, Document pDocument)
        {
            _projectFile = pProjectFile;
            _document = pDocument;
        }

        public IProjectFile ProjectFile => _projectFile;
        public Document Document => _document;
    }
}
