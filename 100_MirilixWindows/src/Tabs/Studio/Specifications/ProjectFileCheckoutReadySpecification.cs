/*
 * Decides whether a project file can be checked out. It first refreshes the file's parent folder
 * and the file's info from the project context, so the check uses current state. All four
 * conditions below must hold, and the && chain stops evaluating at the first one that fails.
 */
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Specifications
{
	public class ProjectFileCheckoutReadySpecification : ISpecification<IStudioProjectFile>
	{
		private readonly IProjectContext _projectContext;

		public ProjectFileCheckoutReadySpecification(IProjectContext pProjectContext)
		{
			_projectContext = pProjectContext;
		}

		public bool IsSpecifiedBy(IStudioProjectFile target)
		{
			var currentPath = target.Path;

			_projectContext.RefreshFolderContents(_projectContext.FindParentOf(target.ID), true);
			_projectContext.UpdateProjectFileInfo(target);

			if (target.Path != currentPath)
			{
				// The path changed, so the file was moved; the parent folder is looked up again
				// from the updated file and refreshed before the exception is thrown.
				_projectContext.RefreshFolderContents(_projectContext.FindParentOf(target.ID), true);
				throw new Core.Utilities.Collaboration.StudioException(string.Format(Properties.Resources.ErrStrFileXHasBeenMovedByAnotherUser, target.Name));
			}

			var isReady = true;
			isReady = isReady && target.State == ProjectFileState.Available;
			isReady = isReady && _projectContext.Privileges.ReviseFiles;
			isReady = isReady && !_projectContext.DetectConflictFor(target);
			isReady = isReady && _projectContext.IsFeatureSupported(Feature.BeginCheckoutToExistingPath);
			return isReady;
		}
	}
}
