/*
 * Defines the contract a project context offers for project files and folders: feature checks,
 * open-document lookup, folder and file create, rename and delete, refreshing and updating item
 * info, discarding and closing, and conflict detection. Most changes return a bool rather than
 * throwing, and folder creation returns the new ProjectFolder. HasPendingChange takes the
 * IProjectFile abstraction while the other file members take the concrete ProjectFile.
 */
using System;
using DradeZa.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.DataTransferObjects;
using Mirilix.Framework.DocComponents;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Because it also extends IModel and IProjectPathProvider, an implementer must supply their
    /// members too.
    /// </summary>
    public interface IProjectContext : IModel, IProjectPathProvider
    {
        /// <summary>
        /// Checks if this context is supports to given feature.
        /// </summary>
        bool IsFeatureSupported(Feature feature);

        bool IsOpen(ProjectFile targetFile);

        /// <summary>
        /// Lookup needs both the file and a DocType, so one project file can map to more than one
        /// open document kind.
        /// </summary>
        DMSStudioProjectDocument GetOpenDocumentFor(ProjectFile targetFile, AStudioProjectDocComponent.DocType docType);

        ProjectFolder AddFolderToFolder(String newFolderName, ProjectFolder parent);

        bool UpdateProjectInfo();

        bool RenameFolder(ProjectFolder pFolder, string pName);

        bool RenameFile(ProjectFile pFile, string pName);

        bool DeleteFolder(ProjectFolder pFolder);

        bool DeleteFile(ProjectFile pProjectFile);

        /// <summary>
        /// These default values come from the interface and apply only to calls made through an
        /// IProjectContext reference; an implementing class's own defaults are used when it is
        /// called directly.
        /// </summary>
        bool RefreshFolderContents(ProjectFolder target, bool showByForce = true, bool recursive = false);

        void UpdateProjectFileInfo(ProjectFile targetFile);

        void UpdateProjectFolderInfo(ProjectFolder targetFolder);

        void DiscardChanges(ProjectFile targetFile);

        /// <summary>
        /// Close receives the loaded DradeZa document alongside the project file, so the caller
        /// must pass the document it holds.
        /// </summary>
        void Close(ProjectFile targetFile, DradeZa.Document pDocument);

        bool HasPendingChange(IProjectFile targetFile);

        bool DetectConflictFor(ProjectFile targetFile);

        /// <summary>
        /// Start and Stop take no file, so they act on the context as a whole, unlike
        /// DetectConflictFor, which checks a single file.
        /// </summary>
        void StartDetectingConflicts();

        void StopDetectingConflicts();
    }
}
