using Mirilix.Windows.Tabs.Studio.Projects;
using System.Linq;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
  /// <summary>
  /// This interface is intended to hide the complexities from the consumer of
  /// the various versions of files one can maintain in the local filesystem.
  /// </summary>
  public interface IStudioProjectFileSystem
  {
    #region State Analysis
    /// <summary>
    /// Checks whether the local copy exists and is ready for use.
    /// </summary>
    bool IsWorkingCopyReady(IStudioProjectFile pProjectFile);
    bool IsProjectCopyReady(IStudioProjectFile pProjectFile);
    #endregion

    #region Flow Control between State-Specific Actors
    /// <summary>
    /// Occurs during Check In.
    /// 
    /// This will move the files contents from the Working Copy subdirectory, replacing
    /// the contents of the file at the same location in the Project Copy location.
    /// </summary>
    void ReplaceProjectCopyWithWorkingCopy (IStudioProjectFile pProjectFile);

    /// <summary>
    /// Occurs during Check Out, and during Check In when we are saving a backup.
    /// </summary>
    void ReplaceWorkingCopyWithProjectCopy (IStudioProjectFile pProjectFile);

    /// <summary>
    /// Occurs when syncing a shared file or project.
    /// </summary>
    void ReplaceProjectCopyWithSpecifiedPath (IStudioProjectFile pProjectFile, string pPath);

    /// <summary>
    /// Occurs during an 'Undo Check Out'
    /// </summary>
    void ReplaceWorkingCopyWithSpecifiedPath (IStudioProjectFile pProjectFile, string pPath);

    /// <summary>
    /// Writes a copy to the given path and leaves the managed copy in place.
    /// </summary>
    void ExtractProjectCopyToSpecifiedPath (IStudioProjectFile pProjectFile, string pPath);
    void ExtractWorkingCopyToSpecifiedPath (IStudioProjectFile pProjectFile, string pPath);

    void DeleteProjectCopy (IStudioProjectFile pProjectFile);
    void DeleteWorkingCopy (IStudioProjectFile pProjectFile);
    /// <summary>
    /// Removes the file as a whole, beyond its project copy or its working copy alone.
    /// </summary>
    void DeleteProjectFile(IStudioProjectFile pProjectFile);

    /// <summary>
    /// Sets on the given path the file attributes used for project copies; working copies have
    /// their own set.
    /// </summary>
    void ApplyProjectCopyFileAttributesTo (string pPath);
    void ApplyProjectCopyFileAttributesTo (IStudioProjectFile pProjectFile);
    void ApplyWorkingCopyFileAttributesTo (string pPath);
    void ApplyWorkingCopyFileAttributesTo (IStudioProjectFile pProjectFile);
    #endregion

    #region Paths to Different Versions

    /// <summary>
    /// Gives the working copy when one exists, otherwise the project copy.
    /// </summary>
    string GetActiveCopyPathFor(IStudioProjectFile targetFile);
    string GetWorkingCopyPathFor(IStudioProjectFile targetFile);
    string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder);
    string GetProjectCopyPathFor(IStudioProjectFile targetFile);

    #endregion

    #region File-level Renaming
    void RenameFile(string pPreviousPath, string pDesiredPath);
    #endregion

    #region Start of Directory Flow
    /// <summary>
    /// A folder rename runs in two steps. The key returned here must be passed to EndRenameFolder.
    /// </summary>
    string BeginRenameFolder(string pFolderPath);
    #endregion

    #region End of Directory Flow
    void EndRenameFolder(string pFolderKey, string pDesiredName);
    #endregion

    /// <summary>
    /// The flag asks for the working copy to be prepared before the file is opened.
    /// </summary>
    void OpenWorkingCopy(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy);
    void OpenProjectCopy(IProjectFileToken pProjectFileToken);
    void CheckOut(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy);
    void CheckIn(IProjectFileToken pProjectFileToken);
    void DiscardChanges(IProjectFileToken pProjectFileToken);
    void EditOffline(IProjectFileToken pProjectFileToken);

    void ReplaceFile(IProjectFileToken pProjectFileToken, string pPath);
    void RevertChanges(IProjectFileToken pProjectFileToken);
    void Sync(IProjectFileToken pProjectFileToken);
    void UndoCheckOut(IProjectFileToken pProjectFileToken);
  }
}
