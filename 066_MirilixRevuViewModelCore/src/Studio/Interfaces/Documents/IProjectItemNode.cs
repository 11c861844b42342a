namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents
{
    using System.ComponentModel;

    /// <summary>
    /// Represents an item node in the project file tree.
    /// </summary>
    public interface IProjectItemNode : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the StudioProjectViewModel.
        /// </summary>
        IStudioProjectViewModel ViewModel
        {
            // Settable back-reference from each node to the project view model that owns it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        IProjectItemNode Parent
        {
            // The parent is typed as IProjectItemNode, so a file, folder or upload node can hold
            // it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is expanded in the drawing tree view.
        /// </summary>
        bool IsExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item has been cut (conceptually) in the document tree view.
        /// </summary>
        bool IsCut
        {
            get;
            set;
        }

        string Label
        {
            get;
            set;
        }

        /// <summary>
        /// IncludeInSync is settable, while HasSyncedDescendant below is read-only.
        /// </summary>
        bool IncludeInSync
        {
            get;
            set;
        }
        
        bool HasDummyChild
        { 
            get;
        }

        int Id
        {
            get;
        }

        bool CanDelete
        {
            get;
        }

        bool CanRename
        {
            get;
        }

        /// <summary>
        /// Read-only here. UpdateHasSyncedDescendantState is the declared way to recompute it,
        /// optionally down the subtree.
        /// </summary>
        bool HasSyncedDescendant
        {
            get;
        }

        void UpdateHasSyncedDescendantState(bool pRecursive);
    }
}
