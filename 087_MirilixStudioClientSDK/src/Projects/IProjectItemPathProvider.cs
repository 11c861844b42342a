/*
 * Resolves local paths for one user's copies of project items: project and working copies of
 * files, folders, backups, deleted copies and conflict recovery files. The file project-copy and
 * working-copy lookups come in both Task-returning and NonAsync forms. The deleted-copy and
 * conflict-recovery lookups are synchronous only.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IProjectItemPathProvider
	{
		IStudioBehaviors StudioBehaviors { get; set; }
		Task<string> GetProjectCopyPathFor( StudioUserId userCode, StudioProjectFileInfo targetFileInfo );
		string GetProjectCopyPathForNonAsync(StudioUserId userCode, StudioProjectFileInfo targetFileInfo);
		Task<string> GetWorkingCopyPathFor( StudioUserId userCode, StudioProjectFileInfo targetFileInfo );
		string GetWorkingCopyPathForNonAsync(StudioUserId userCode, StudioProjectFileInfo targetFileInfo);
		Task<string> GetProjectFolderPathFor( StudioUserId userCode, StudioProjectFolderInfo targetFolderInfo );
		/// <summary>
		/// Works from a project id string and a hierarchy path rather than from an info object.
		/// </summary>
		Task<string> ComputeWorkingTreePath( StudioUserId userCode, string projectId, string hierarchyPath );
		Task<string> GetProjectBackupPath( StudioUserId userId, StudioProjectFileInfo targetFileInfo );
		Task<string> GetWorkginCopyPathFor( StudioUserId userId, StudioProjectFolderInfo targetFolderInfo );
		string GetDeletedCopyPath( StudioUserId userId, StudioProjectFileInfo targetFileInfo );
		string GetConflictRecoveryFilePath( StudioUserId userId, StudioProjectFileInfo targetFileInfo );
	}
}
