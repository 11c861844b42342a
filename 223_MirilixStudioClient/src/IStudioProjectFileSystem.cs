/*
 * Declares the local file operations for project files, treating each file as having a project
 * copy and a working copy. Methods replace one copy with the other or with a given path, extract
 * either to a path, delete either or the whole project file, apply file attributes, and report
 * paths. Workflow steps such as open, check out, check in, discard, sync and undo take an
 * IProjectFileToken instead of the file.
 */
using System;

namespace Mirilix.Studio.Client
{
    public interface IStudioProjectFileSystem
    {
        Boolean IsWorkingCopyReady(IStudioProjectFile pProjectFile);
        Boolean IsProjectCopyReady(IStudioProjectFile pProjectFile);
        
        void ReplaceProjectCopyWithWorkingCopy(IStudioProjectFile pProjectFile);
        void ReplaceWorkingCopyWithProjectCopy(IStudioProjectFile pProjectFile);
        void ReplaceProjectCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, String pPath);
        void ReplaceWorkingCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, String pPath);
        void ExtractProjectCopyToSpecifiedPath(IStudioProjectFile pProjectFile, String pPath);
        void ExtractWorkingCopyToSpecifiedPath(IStudioProjectFile pProjectFile, String pPath);
        void DeleteProjectCopy(IStudioProjectFile pProjectFile);
        void DeleteWorkingCopy(IStudioProjectFile pProjectFile);
        void DeleteProjectFile(IStudioProjectFile pProjectFile);

        /// <summary>
        /// Each attribute method has one overload for a raw path and one for a project file.
        /// </summary>
        void ApplyProjectCopyFileAttributesTo(String pPath);
        void ApplyProjectCopyFileAttributesTo(IStudioProjectFile pProjectFile);
        void ApplyWorkingCopyFileAttributesTo(String pPath);
        void ApplyWorkingCopyFileAttributesTo(IStudioProjectFile pProjectFile);

        String GetActiveCopyPathFor(IStudioProjectFile targetFile);
        String GetWorkingCopyPathFor(IStudioProjectFile targetFile);
        String GetWorkingCopyPathFor(IStudioProjectFolder targetFolder);
        String GetProjectCopyPathFor(IStudioProjectFile targetFile);

        void RenameFile(String pPreviousPath, String pDesiredPath);
        /// <summary>
        /// Call order matters here: the string BeginRenameFolder returns is the pFolderKey that
        /// EndRenameFolder expects with the new name.
        /// </summary>
        String BeginRenameFolder(String pFolderPath);
        void EndRenameFolder(String pFolderKey, String pDesiredName);

        void OpenWorkingCopy(IProjectFileToken pProjectFileToken, Boolean pPrepareWorkingCopy);
        void OpenProjectCopy(IProjectFileToken pProjectFileToken);

        void CheckOut(IProjectFileToken pProjectFileToken, Boolean pPrepareWorkingCopy);
        void CheckIn(IProjectFileToken pProjectFileToken);

        void DiscardChanges(IProjectFileToken pProjectFileToken);

        void EditOffline(IProjectFileToken pProjectFileToken);

        void ReplaceFile(IProjectFileToken pProjectFileToken, String pPath);
        void RevertChanges(IProjectFileToken pProjectFileToken);
        void Sync(IProjectFileToken pProjectFileToken);
        void UndoCheckOut(IProjectFileToken pProjectFileToken);
    }
}
