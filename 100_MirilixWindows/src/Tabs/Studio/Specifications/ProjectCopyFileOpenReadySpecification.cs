using System.IO;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Studio.Client;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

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

	/// <summary>
	/// A specification with no project context: a project file node passes when its project copy
	/// is on disk.
	/// </summary>
	public ProjectCopyFileOpenReadySpecification()
	{
	}

	/// <summary>
	/// Passes when the node's project copy is on disk.
	/// </summary>
	public bool IsSpecifiedBy(IProjectFileNode target)
	{
		string projectCopyPath = target.ProjectFile.GetProjectCopyPathNonAsync();
		return File.Exists(projectCopyPath);
	}
}
