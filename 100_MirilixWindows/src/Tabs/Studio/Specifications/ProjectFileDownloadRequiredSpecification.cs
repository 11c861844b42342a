/*
 * Decides whether a project file must be downloaded again, optionally refreshing its file info
 * from the project context first. It answers false when the ReturnProjectFile feature is off or
 * when a StudioException reports ProjectFileNotFound. Otherwise the file itself judges its
 * project-copy path.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Specifications
{
	public class ProjectFileDownloadRequiredSpecification : ISpecification<IStudioProjectFile>
	{
		private readonly IProjectContext m_ProjectContext;
        private readonly bool m_RefreshProjectFileInfo;

		public ProjectFileDownloadRequiredSpecification(IProjectContext pProjectContext, bool pRefreshProjectFileInfo)
		{
			m_ProjectContext = pProjectContext;
		    m_RefreshProjectFileInfo = pRefreshProjectFileInfo;
		}

		public bool IsSpecifiedBy(IStudioProjectFile target)
		{
            try
            {
                if (m_RefreshProjectFileInfo)
                {
                    // This runs inside the try, so a ProjectFileNotFound raised while refreshing
                    // also yields false.
                    m_ProjectContext.UpdateProjectFileInfo(target);
                }

                // determine if the feature switch for returning project files is on
                if (!m_ProjectContext.IsFeatureSupported(Feature.V2_1_1_ReturnProjectFile))
                    return false;

                var fileSystem = m_ProjectContext.GetFileSystem();
                var projectCopyPath = fileSystem.GetProjectCopyPathFor(target);

                return target.DownloadRequired(projectCopyPath);
            }
            catch (StudioException ex)
            {
                if (ex.ErrorCode == (int) StudioErrorCode.ProjectFileNotFound)
                {
                    return false;
                }
                // Any other error code is rethrown with its original stack.
                throw;
            }
		}
	}
}
