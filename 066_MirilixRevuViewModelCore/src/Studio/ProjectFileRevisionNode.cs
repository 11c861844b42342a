/*
 * Extends a file node with the local temporary path and revision number of one revision of that
 * file, leaving all status and permission behaviour to the base node. Both values are plain
 * settable properties with no change notification.
 */
using JetBrains.Annotations;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class ProjectFileRevisionNode : ProjectFileNode
    {
        public ProjectFileRevisionNode([CanBeNull] IProjectItemNode pParent, IStudioProjectFile pFile, [NotNull] IStudioProjectViewModel pViewModel, string pTempFilePath, int pRevisionNumber) :
            base(pParent, pFile, pViewModel)
        {
            TempFilePath   = pTempFilePath;
            RevisionNumber = pRevisionNumber;
        }

        /// <summary>
        /// Zero means the node was built through the shorter constructor, without a revision
        /// number.
        /// </summary>
        public int  RevisionNumber { get; set; }
        public string TempFilePath  { get; set; }

        /// <summary>
        /// A node for the file's project copy at pTempFilePath, which carries no revision number (0).
        /// </summary>
        public ProjectFileRevisionNode([CanBeNull] IProjectItemNode pParent, IStudioProjectFile pFile, [NotNull] IStudioProjectViewModel pViewModel, string pTempFilePath) :
            this(pParent, pFile, pViewModel, pTempFilePath, 0)
        {
        }
    }
}
