/*
 * Decides whether a file's project copy must be downloaded. It answers true when no project copy
 * exists on disk; otherwise the file itself judges the existing copy at its project-copy path.
 */
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Specifications
{
	public class ProjectCopyDownloadRequiredSpecification : ISpecification<IStudioProjectFile>
	{
		private readonly IProjectContext m_ProjectContext;

		public ProjectCopyDownloadRequiredSpecification(IProjectContext pProjectContext)
		{
			m_ProjectContext = pProjectContext;
		}

		public bool IsSpecifiedBy(IStudioProjectFile target)
		{
			var fileSystem = m_ProjectContext.GetFileSystem();
			if (fileSystem.IsProjectCopyReady(target))
			{
				var projectCopyPath = fileSystem.GetProjectCopyPathFor(target);
				return target.DownloadRequired(projectCopyPath);
			}
			return true;
		}
	}
}
