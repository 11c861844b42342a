using System;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Core.Logger;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.Rendering;
using Mirilix.Studio.Client;
using Mirilix.Core.Application;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;
    /// <summary>
    /// Describes a contract for a file transition.
    /// </summary>
    public interface IFileTransition
    {
        /// <summary>
        /// Any side effect necessary to update documents opened in the current session.
        /// </summary>
        void UpdateActiveDocument(IProjectFileToken pToken);
    }

    /// <summary>
    /// Describes a contract for open file operations.
    /// </summary>
    public interface IOpenFileTransition : IFileTransition
    {
        /// <summary>
        /// Any side effect necessary to ensure the working copy is available.
        /// </summary>
        void DownloadIfNecessary(IProjectFileToken pToken);
    }

    /// <summary>
    /// Describes a contract for sync file operations.
    /// </summary>
    public interface ISyncFileTransition : IFileTransition
    {
        /// <summary>
        /// Any side effect necessary to ensure the project copy is available.
        /// </summary>
        void DownloadIfNecessary(IProjectFileToken pToken, StudioProgressViewModel pProgressViewModel);
    }

    /// <summary>
    /// Describes the paths and states a project file should reach, and reads its current copies.
    /// </summary>
    public interface ITransition
    {
        /// <summary>
        /// Path where the project copy should end up.
        /// </summary>
        String TargetProjectCopyPath { get; }
        /// <summary>
        /// Path where the working copy should end up.
        /// </summary>
        String TargetWorkingCopyPath { get; }
        /// <summary>
        /// State the working copy should have once the transition is complete.
        /// </summary>
        DMSStudioProjectDocument.DocType TargetWorkingCopyState { get; }
        DMSStudioProjectDocument.DocType TargetProjectCopyState { get; }

        /// <summary>
        /// Reads the current project copy as the transition starts.
        /// </summary>
        DMSStudioProjectDocument SourceProjectCopy();
        DMSStudioProjectDocument SourceWorkingCopy();
    }
}
