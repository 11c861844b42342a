using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Specifications;

/// <summary>
/// Passes at once when the context supports the project-copy feature; otherwise the file system
/// must report the file's project copy as ready.
/// </summary>
public class ProjectCopyFileOpenReadySpecification : ISpecification<IStudioProjectFile>
{
	private readonly IProjectContext _projectContext;

	public ProjectCopyFileOpenReadySpecification(IProjectContext pProjectContext)
	{
		_projectContext = pProjectContext;
	}

	public bool IsSpecifiedBy(IStudioProjectFile target)
	{
		if (_projectContext.IsFeatureSupported(Feature.ProjectCopy))
		{
			return true;
		}
		IStudioProjectFileSystem fileSystem = _projectContext.GetFileSystem();
		return fileSystem.IsProjectCopyReady(target);
	}
}
