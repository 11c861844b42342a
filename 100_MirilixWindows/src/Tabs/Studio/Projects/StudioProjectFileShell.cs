/*
 * A project file node that also carries a remote path; Name is the file-name part of that path.
 * One constructor takes the path from the caller. The other derives it from the view model's
 * remote path for an existing node and builds the new node over that node's project file under the
 * given parent folder.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

using System.IO;
using System.Windows.Controls;

using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
    public class StudioProjectFileShell : ProjectFileNode
    {
        private readonly StudioProjectViewModel _projectViewModel;
        private readonly string m_sProjectFilePath;
        private readonly int m_iParentFolderID;

        public StudioProjectFileShell(StudioProjectViewModel pViewModel, string pProjectFilePath, IProjectFolderNode pParentFolder, IStudioProjectFile pProjectFile)
            : base(pParentFolder, pProjectFile, pViewModel)
        {
            _projectViewModel = pViewModel;
            m_sProjectFilePath = pProjectFilePath;
            // This keeps the parent folder's Id as it was at construction time, not a reference to
            // the folder.
            m_iParentFolderID = pParentFolder.Id;
        }

        public StudioProjectFileShell(StudioProjectViewModel pViewModel, ProjectFileNode pProjectFile, ProjectFolderNode pParentFolder) :
            base(pParentFolder, pProjectFile.ProjectFile, pViewModel)
        {
            _projectViewModel = pViewModel;
            m_sProjectFilePath = _projectViewModel.GetRemoteFilePath(pProjectFile);
            m_iParentFolderID = pParentFolder.Id;
        }

        public string Name
        {
            // For example, a path ending in "\Plans\site.pdf" gives "site.pdf".
            get { return System.IO.Path.GetFileName(Path); }
        }

        public string Path
        {
            get { return m_sProjectFilePath; }
        }
    }
}
