/*
 * Base tree node shared by project items: it holds the parent link, the view model, the child list
 * and the sync flags persisted in the project's maps. Children start as a single shared
 * placeholder so the tree can show an expand arrow; the first expansion clears it and calls
 * LoadChildren, which subclasses override. IncludeInSync writes through to the project's sync map.
 * UpdateHasSyncedDescendantState recomputes the descendant flag from the children and walks up the
 * Parent chain, storing each result.
 */
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public class ProjectFileTreeViewItem : WeakPropertyChangedNotifier, IProjectItemNode
    {
        private string _label;
        private bool _includeInSync;
        private bool _hasSyncedDescendant;

        private bool _isExpanded;
        private bool _isCut;

        /// <summary>
        /// One placeholder shared by every node's child list; HasDummyChild finds it by reference,
        /// so its presence marks a node whose real children are not loaded yet.
        /// </summary>
        private static readonly ProjectFileTreeViewItem DummyChild = new();

        private readonly StudioProjectItemId _projectItemId;

        protected ProjectFileTreeViewItem(IProjectItemNode pParent, IStudioProjectViewModel pViewModel, StudioProjectItemId pProjectItemId)
        {
            ViewModel     = pViewModel;

            _projectItemId = pProjectItemId;
            Parent        = pParent;
            Children    = new ObservableCollection<IProjectItemNode> { DummyChild };

            // The stored map value wins; without one the node inherits the parent's current
            // IncludeInSync, and a root defaults to false. Example: an unstored file under an
            // included folder starts included. The field is set directly, so nothing is written to
            // the map or raised.
            bool? stored = null;
            if(ViewModel is not null && _projectItemId is not null && ViewModel.Project.SyncIncludeMap.ContainsKey(_projectItemId.Value))
            {
                stored = ViewModel.Project.SyncIncludeMap[_projectItemId.Value];
            }

            if(Parent is not null && stored == null)
            {
                _includeInSync = Parent.IncludeInSync;
            }
            else if(stored == null)
            {
                _includeInSync = false;
            }
            else
            {
                _includeInSync = stored == true;
            }


            bool? descStored = null;
            if(ViewModel is not null && _projectItemId is not null && ViewModel.Project.HasSyncedDescendantMap.ContainsKey(_projectItemId.Value))
            {
                descStored = ViewModel.Project.HasSyncedDescendantMap[_projectItemId.Value];
            }

            // A missing map entry means no synced descendant.
            _hasSyncedDescendant = descStored ?? false;
        }

        // To stub out sub container in nodes
        private ProjectFileTreeViewItem() { }


        public IProjectItemNode Parent { get; set; }

        public IStudioProjectViewModel ViewModel { get; set; }

        public ObservableCollection<IProjectItemNode> Children { get; set; }

        public bool HasDummyChild => Children.Contains(DummyChild);

        /// <summary>
        /// -1 stands for a node built without a project item id, such as the placeholder.
        /// </summary>
        public int Id => _projectItemId?.Value ?? -1;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                // Expanding also expands every ancestor, one parent at a time through their own
                // setters; collapsing leaves the parents alone.
                if(value && Parent != null)
                {
                    Parent.IsExpanded = true;
                }
                // Children load only while the placeholder is present, so later expansions keep
                // the loaded list; this check runs on collapse too.
                if(HasDummyChild)
                {
                    Children.Clear();
                    LoadChildren();
                }
            }
        }

        public string Label
        {
            // A null or empty label falls back to ToString, which a subclass may override to
            // supply a name.
            get => !string.IsNullOrEmpty(_label) ? _label : ToString();
            set => _label = value;
        }

        public bool IncludeInSync
        {
            get => _includeInSync;
            set
            {
                if(_includeInSync != value)
                {
                    _includeInSync = value;

                    // A node without view model or id changes only its own flag; children and
                    // descendant flags are not touched here either.
                    if (ViewModel is not null && _projectItemId is not null)
                    {
                        var projectItemId = _projectItemId.Value;
                        ViewModel.Project.SetSyncMapValue(projectItemId, value);
                    }
                    RaisePropertyChanged(nameof(IncludeInSync));
                }
            }
        }

        public bool HasSyncedDescendant  {
            get => _hasSyncedDescendant;
            set
            {
                if(_hasSyncedDescendant != value)
                {
                    _hasSyncedDescendant = value;
                    RaisePropertyChanged(nameof(HasSyncedDescendant));
                }
            }
        }

        public virtual bool IsHidden => true;

        public virtual bool CanRename => false;

        public virtual bool CanDelete => false;

        public bool IsCut
        {
            get => _isCut;
            set
            {
                _isCut = value;
                RaisePropertyChanged("IsCut");
            }
        }

        /// <summary>
        /// Empty here; subclasses fill Children once the placeholder has been removed.
        /// </summary>
        protected virtual void LoadChildren() { }

        protected virtual void OnInfoChanged(object pSender, System.EventArgs pEventArgs)
        {
            RaisePropertyChanged(nameof(Label));
        }

        public void UpdateHasSyncedDescendantState(bool pRecursive = true)
        {
            bool hasSyncedChildren  = false;

            // Stops at the first child that is included or has synced descendants; the placeholder
            // counts as neither.
            foreach(var child in Children)
            {
                if(child.IncludeInSync || child.HasSyncedDescendant)
                {
                    hasSyncedChildren = true;
                    break;
                }
            }

            HasSyncedDescendant = hasSyncedChildren;

            if(ViewModel is not null && _projectItemId is not null)
            {
                var projectItemId = _projectItemId.Value;
                ViewModel.Project?.SetHasSyncedDescendantMapValue(projectItemId, HasSyncedDescendant);
            }

            // Each ancestor recomputes from its own children, so a change near a leaf reaches the
            // root; with pRecursive false only this node and its map entry change.
            if(pRecursive && Parent != null)
            {
                Parent.UpdateHasSyncedDescendantState(pRecursive);
            }
        }
    }
}
