using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using SelviDex;
using Mirilix.Studio.Data;
using Mirilix.Windows;
using System.Linq;

using ICSharpCode.SharpZipLib.Zip;
using System.IO;

using Mirilix.Core.Networking;
using Mirilix.Windows.Controls;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
  /// <summary>
  /// Maps a project file or folder to its local copies on disk; callers go through here rather than
  /// building paths themselves.
  /// </summary>
  public interface IProjectPathProvider
  {
    /// <summary>
    /// Returns the change with Working Copy priority. Since the Working Copy will only
    /// be present if there are pending changes, this method will return the file from the 
    /// Project Copy path if there are no pending changes.
    /// </summary>
    string GetActiveCopyPathFor(IStudioProjectFile targetFile);

    /// <summary>
    /// Path where local edits to this file are kept before check-in.
    /// </summary>
    string GetWorkingCopyPathFor(IStudioProjectFile targetFile);

    string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder);

    /// <summary>
    /// Path of the local copy that mirrors the file as last synced from the project.
    /// </summary>
    string GetProjectCopyPathFor(IStudioProjectFile targetFile);

    /// <summary>
    /// Path where a backup of the project copy is kept, separate from both the working and the
    /// project copy.
    /// </summary>
    string GetProjectCopyBackupPathFor(IStudioProjectFile targetFile);
  }

  /// <summary>
  /// A cloud project as held on the client; its properties are refreshed from the server response
  /// object through UpdatePropertiesFrom.
  /// </summary>
  public interface IStudioProject
  {
    void UpdatePropertiesFrom(Project source);

    /// <summary>
    /// The value associated with the server back-end.
    /// </summary>
    string PublicID { get; set; }
    UserAccessControlMode AccessControlMode { get; set; }
    bool EmailNotifications { get; set; }
    ProjectType Type { get; set; }
    string Name { get; set; }

    System.DateTime Created { get; set; }
    /// <summary>
    /// Property used to determine what actions are available for this project
    /// </summary>
    string OwnerEmail { get; set; }
    /// <summary>
    /// Read-only here; it reflects what the current user may do in this project.
    /// </summary>
    ProjectPrivileges Privileges { get; }
    Mirilix.Windows.Tabs.Studio.DataTransferObjects.ProjectStatisticsDTO Statistics { get; }
    StorageLocationType StorageLocation { get; }
    Guid Guid { get; set; }
    IStudioProjectFile CreateFile();
    /// <summary>
    /// Creates a file under the folder whose ID is given, with the given name.
    /// </summary>
    IStudioProjectFile CreateFile(int pParentFolderID, string pName);
    IStudioProjectFolder CreateFolder();
    /// <summary>
    /// Root folder of the project tree; other items hang beneath it by ParentFolderID.
    /// </summary>
    IStudioProjectFolder CreateRootFolder();
    /// <summary>
    /// A cache of the sessions running in this project (as retrieved from the server).
    /// </summary>
    List<Session> Sessions { get; set; }
  }

  /// <summary>
  /// A file in a project, with its server metadata and its local sync, lock and session state.
  /// </summary>
  public interface IStudioProjectFile : IStudioProjectItem
  {
    IStudioProject Project { get; }
    ProjectFileState State { get; }
    StorageLocationType StorageLocation { get; }
    bool IsPDF { get; }
    /// <summary>
    /// Checksum of the file as known from metadata, used with size to judge whether the local copy
    /// matches.
    /// </summary>
    int CRC { get; }
    long Size { get; }
    /// <summary>
    /// Email of the user who holds the file's lock.
    /// </summary>
    string LockOwner { get; }

    /// <summary>
    /// The current user's email is passed in so that state such as lock ownership can be judged
    /// relative to that user.
    /// </summary>
    void UpdatePropertiesFrom(ProjectFile source, string currentUserEmail);
    /// <summary>
    /// Asks whether the file at the given path must be fetched again.
    /// </summary>
    bool DownloadRequired(string pTargetPath);
    string SessionName { get; }
    string SessionID { get; }
    string SessionOwnerEmail { get; }
    void ForceAvailabilityCheck();
    bool IsOpen { get; }

    /// <summary>
    /// Sets a new ID, which matters when the server assigns an ID to a file created locally.
    /// </summary>
    void SetID(int pNewID);

    bool ConflictDetected { get; }

    bool IsProjectCopyAvailable { get; }
  }

  /// <summary>
  /// A project folder; it keeps the IDs of its direct child folders and files rather than the
  /// objects.
  /// </summary>
  public interface IStudioProjectFolder : IStudioProjectItem
  {
    void SetName(string pNewName);
    HashSet<int> FolderIds { get; }
    HashSet<int> FileIds { get; }
    IStudioProject Project { get; }
    void UpdatePropertiesFrom(ProjectFolder source);
    /// <summary>
    /// Takes either a file ID or a folder ID, since both share one ID space in these lookups.
    /// </summary>
    bool IsParentOf(int pFileOrFolderID);
    bool IsEmpty();
  }

  /// <summary>
  /// Members shared by project files and folders.
  /// </summary>
  public interface IStudioProjectItem
  {
    int ID { get; }
    Guid GUID { get; }
    SyncState SyncState { get; }
    bool HasIncludedItems();
    int ParentFolderID { get; }
    string Name { get; }
    DateTime Created { get; }
    string Path { get; }

    void ClearIncludedItemsCache();

    /// <summary>
    /// Sync state calls take the repository so that the state can be worked out across related
    /// items in the tree.
    /// </summary>
    SyncState ComputeSyncState(Repositories.IProjectItemRepository search);
    SyncState ToggleSyncState(Repositories.IProjectItemRepository search);
    SyncState ClearSyncState(Repositories.IProjectItemRepository search);
  }
}
