/*
 * Base class for context-menu entries that act on the documents selected in a navigation tree. It
 * holds the project and the selection context, turns selected view models into project nodes, and
 * picks a target folder for folder-based commands. Command availability is re-queried when the
 * project goes online or offline or finishes a refresh. Subclasses must call the matching
 * Add…Handler method to subscribe, because the constructor does not.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.Revu.Model.Core;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

    public class ADocumentMenuItemViewModel : AMenuItemViewModel
    {
        #region properties

        public IStudioProjectViewModel Project { get; }

        public IDocumentItemSelectionContext SelectionContext { get; }

        /// <summary>
        /// A disabled item of this kind is hidden entirely, not shown greyed out.
        /// </summary>
        public override bool IsVisibleWhenDisabled
        {
            get { return false; }
        }

        #endregion

        #region constructors and destructors

        public ADocumentMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
        {
            if (pProject == null)
            {
                throw new ArgumentNullException(nameof(pProject));
            }

            if (pSelectionContext == null)
            {
                throw new ArgumentNullException(nameof(pSelectionContext));
            }

            this.Project = pProject;
            this.SelectionContext = pSelectionContext;
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns null when the context returns null. Entries that are not IDocumentItemViewModel
        /// are dropped, so the list can be shorter than the selection, and an empty selection gives
        /// an empty list.
        /// </summary>
        public IList<IProjectItemNode> GetSelectedProjectItems()
        {
            var items = SelectionContext?.GetSelectedItems();
            if (items == null)
            {
                return null;
            }

            return items.OfType<IDocumentItemViewModel>()?.Select(x => x.GetProjectItem())?.ToList();
        }

        /// <summary>
        /// Nothing in this class removes this subscription once it is added.
        /// </summary>
        protected void AddProjectIsOnlineChangedHandler()
        {
            this.Project.Project.OnlineChanged += OnProjectIsOnlineChanged;
        }

        protected void AddProjectRefreshExecutedHandler()
        {
            this.Project.RefreshExecuted += OnProjectRefreshExecuted;
        }

        protected virtual void OnProjectIsOnlineChanged(object sender, EventArgs e)
        {
            // The re-query is posted through MainThreadInvoker instead of running in place, unlike
            // the refresh handler below.
            MainThreadInvoker.BeginInvoke(() => { Command.RaiseCanExecuteChanged(); });
        }

        protected virtual void OnProjectRefreshExecuted(object sender, EventArgs e)
        {
            Command.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Traces: one selected folder returns that folder. One selected file returns null with the
        /// default flag, or the current folder's node when the flag is false. An empty or null
        /// selection always falls back to the current folder. That fallback is null unless
        /// CurrentFolder is a DirectoryViewModel.
        /// </summary>
        protected IProjectFolderNode GetContextFolder(bool singleFolderSelectionOnly = true)
        {
            var selectedItems = GetSelectedProjectItems();
            if ((selectedItems != null) && (selectedItems.Count > 0))
            {
                if (selectedItems.Count == 1)
                {
                    var folderItem = selectedItems[0] as IProjectFolderNode;
                    if (folderItem != null)
                    {
                        return folderItem;
                    }
                }

                if (singleFolderSelectionOnly)
                {
                    return null;
                }
            }

            return (this.SelectionContext?.CurrentFolder as DirectoryViewModel)?.FolderNode;
        }

        #endregion
    }
}
