/*
 * A ProjectFileNode for one stored revision of a file, adding a revision number and a temporary
 * file path; both come from the constructor and can be reassigned, and everything else comes from
 * the base node.
 */
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class ProjectFileRevisionNode : ProjectFileNode
    {
        private string _tempFilePath;
        private int _revisionNumber;

        public ProjectFileRevisionNode(ProjectFileTreeViewItem pParent, IStudioProjectFile pFile, StudioProjectViewModel pViewModel, string pTempFilePath, int pRevisionNumber)
            : base(pParent, pFile, pViewModel)
        {
            _tempFilePath = pTempFilePath;
            _revisionNumber = pRevisionNumber;
        }
        
        public int RevisionNumber
        {
            get { return _revisionNumber; }
            set { _revisionNumber = value; }
        }

        public string TempFilePath
        {
            get { return _tempFilePath; }
            set { _tempFilePath = value; }
        }
    }
}
