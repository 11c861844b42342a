/*
 * Reports whether a project file can be opened: every file passes when the context supports
 * OpenPdfFromAWS, otherwise the file system's IsProjectCopyReady check decides for that file.
 */
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;



namespace Mirilix.Windows.Tabs.Studio.Specifications
{
	public class ProjectFileOpenReadySpecification : ISpecification<IStudioProjectFile>
	{
		private readonly IProjectContext _projectContext;

		public ProjectFileOpenReadySpecification(IProjectContext pProjectContext)
		{
			_projectContext = pProjectContext;
		}

		public bool IsSpecifiedBy(IStudioProjectFile target)
		{
			if (_projectContext.IsFeatureSupported(Feature.OpenPdfFromAWS))
			{
				return true;
			}

			var fileSystem = _projectContext.GetFileSystem();

			return fileSystem.IsProjectCopyReady(target);
		}
	}
}
