/*
 * Decides whether a project file must be downloaded to its local project copy path.
 */
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Specifications {
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    public class ProjectFileDownloadSpecification : ISpecification<IProjectFile> {
        /// <summary>
        /// Supplies feature support, local copy paths and the node-to-file lookup used by both
        /// overloads.
        /// </summary>
        private readonly IProjectContext _projectContext;

        public ProjectFileDownloadSpecification(IProjectContext pProjectContext) {
            _projectContext = pProjectContext;
        }

        /// <summary>
        /// Returns false without looking at the file when the context lacks the ProjectOpenRevision
        /// feature; otherwise the file itself decides, through DownloadRequired, against the local
        /// copy path the context gives for it.
        /// </summary>
        public bool IsSpecifiedBy(IProjectFile target) {
            if (!_projectContext.IsFeatureSupported(Feature.ProjectOpenRevision)) {
                return false;
            }
            string localFilePath = _projectContext.GetProjectCopyPathFor(target);
            return target.DownloadRequired(localFilePath);
        }

        /// <summary>
        /// A node of the project tree is judged by the context's file with its ID.
        /// </summary>
        public bool IsSpecifiedBy(Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode target) {
            return IsSpecifiedBy(_projectContext.FileFor(target));
        }
    }
}
