/*
 * Declares the context a project folder picker works against: it checks project membership, finds
 * root, parent and current folders, and has Load, Expand and Collapse signatures matching
 * ISelectionState, plus events for project and folder listings.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.States
{
    using DradeZa;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.Client.SDK.Projects;
    using System;

    public interface ISelectionContext
    {
        #region Instance Methods

        /// <summary>
        /// Exposes an ISelectionState, whose navigation methods have the same signatures as the
        /// ones declared here.
        /// </summary>
        ISelectionState State { get; }

        bool InProject { get; }

        bool ActivelyInProject(String pProjectID);

        bool LeaveProject();

        void JoinProject(String pProjectID);

        IProjectFolderNode GetRootFolderFor(StudioProjectInfo pProject);

        void ListFolderContentsFor(IProjectFolderNode pProjectFolder);

        IProjectFolderNode GetParentFor(IProjectFolderNode pChildFolder);

        IProjectFolderNode GetCurrentFolder();

        void Load();

        void Expand(StudioProjectInfo pProject);

        void Expand(IProjectFolderNode pProjectFolder);

        void Collapse();

        #endregion Instance Methods

        #region Instance Events

        /// <summary>
        /// The display events carry plain EventArgs, while the listing events carry Studio client
        /// listing arguments.
        /// </summary>
        event EventHandler<EventArgs> ProjectListingDisplayEvent;

        event EventHandler<EventArgs> ProjectFolderListingDisplayEvent;

        event EventHandler<Mirilix.Studio.Client.ProjectListingEventArgs> ProjectListingEvent;

        event EventHandler<Mirilix.Studio.Client.ProjectFolderListingEventArgs> ProjectFolderListingEvent;

        #endregion Instance Events
    }
}
