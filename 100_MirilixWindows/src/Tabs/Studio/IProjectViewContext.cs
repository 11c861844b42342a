/*
 * Defines the commands a project view exposes for files, folders and sessions: open, check in and
 * out, edit offline, revert, discard, copy, cut and paste, rename, delete, upload, download,
 * history, properties, and joining or sending to sessions. Most file commands have two overloads,
 * one for a single ProjectFile and one for a sequence. Every method returns void, so outcomes are
 * not passed back to the caller through return values. ReadyToPaste is the only property.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Views.Abstractions;
using Mirilix.Windows.Tabs.Studio.Controllers;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// As an IView parameterized by IProjectViewController, the view is tied to that controller
    /// type.
    /// </summary>
    public interface IProjectViewContext : IView<IProjectViewController>
    {
        /// <summary>
        /// Read-only from this contract; it is the one query a caller can make before invoking
        /// Paste.
        /// </summary>
        bool ReadyToPaste { get; }

        void UpdateServerCopy(IEnumerable<ProjectFile> targetFiles);

        void UpdateServerCopy(ProjectFile targetFile);

        void EditOffline(IEnumerable<ProjectFile> targetFiles);

        void EditOffline(ProjectFile targetFile);

        void DiscardChanges(IEnumerable<ProjectFile> targetFiles);

        void DiscardChanges(ProjectFile targetFile);

        void RevertChanges(IEnumerable<ProjectFile> targetFiles);

        void RevertChanges(ProjectFile targetFile);

        void SaveAs(ProjectFile targetFile);

        void UploadFiles(ProjectFolder targetFolder);

        void UploadFolder(ProjectFolder targetFolder);

        void CheckIn(IEnumerable<ProjectFile> targetFiles);

        void CheckIn(ProjectFile targetFile);

        void CheckOut(IEnumerable<ProjectFile> targetFiles);

        void CheckOut(ProjectFile targetFile);

        /// <summary>
        /// Copy and Cut take IProjectItem, so files and folders can be mixed; Paste then takes only
        /// the destination folder.
        /// </summary>
        void Copy(IEnumerable<IProjectItem> targetItems);

        void NewFolder(ProjectFolder targetFolder);

        void Cut(IEnumerable<IProjectItem> targetItems);

        void DeleteFile(IEnumerable<ProjectFile> targetFiles);

        void DeleteFile(ProjectFile targetFile);

        void DeleteFolder(IEnumerable<ProjectFolder> targetFolders);

        void DeleteFolder(ProjectFolder targetFolder);

        /// <summary>
        /// Unlike DeleteFile and DeleteFolder, this accepts a mixed sequence of files and folders.
        /// </summary>
        void DeleteItems(IEnumerable<IProjectItem> targetItems);

        void DownloadCopy(ProjectFolder targetFolder);

        void Join();

        /// <summary>
        /// A session can be joined from a project file or from a public session ID string.
        /// </summary>
        void JoinSession(ProjectFile targetFile);

        void JoinSession(string publicSessionID);

        void Leave();

        void Open(IEnumerable<ProjectFile> targetFiles);

        void Open(ProjectFile targetFile);

        void OpenProjectCopy(ProjectFile targetFile);

        void OpenProjectCopy(IEnumerable<ProjectFile> targetFiles);

        void Paste(ProjectFolder targetFolder);

        void Refresh();

        void RenameFile(ProjectFile targetFile);

        void RenameFolder(ProjectFolder targetFolder);

        void ReplaceFile(ProjectFile targetFile);

        void SendToExistingSession(IEnumerable<ProjectFile> targetFiles, String publicSessionID);

        void SendToExistingSession(ProjectFile targetFile, string publicSessionID);

        /// <summary>
        /// Only a sequence overload exists here, unlike SendToExistingSession, which also has a
        /// single-file form.
        /// </summary>
        void SendToNewSession(IEnumerable<ProjectFile> targetFiles);

        void ShowCheckOutReview(ProjectFolder targetFolder);

        void ShowHistory(ProjectFile targetFile);

        void ShowProperties(ProjectFile targetFile);

        void ShowProperties(ProjectFolder targetFolder);

        void ShowSessions();

        void UndoCheckOut(IEnumerable<ProjectFile> targetFiles);

        void UndoCheckOut(ProjectFile targetFile);

        void RevokeCheckOut(ProjectFile targetFile);

        /// <summary>
        /// The sign-in handler receives the StudioClientMode the client signed in with.
        /// </summary>
        void HandleSignInEvent(StudioClientMode mode);
    }
}
