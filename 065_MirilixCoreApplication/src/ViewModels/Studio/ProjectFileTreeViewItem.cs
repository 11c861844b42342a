/*
 * Base for project tree nodes, giving lazy child loading, expansion that spreads to ancestors and
 * an include-in-sync flag stored in the project's SyncIncludeMap. Each node starts with one shared
 * placeholder child so the tree shows an expander. The first expand swaps that placeholder for the
 * real children by calling LoadChildren, which subclasses override. The include flag starts from
 * the map, else from the parent, else false, and setting it writes back to the map under the
 * node's id.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class ProjectFileTreeViewItem : INotifyPropertyChanged
    {
        private string _label;
        private bool _includeInSync;
        private bool _isExpanded;
        private StudioProjectItemId _projectItemId;
        private bool _isCut;

        /// <summary>
        /// Null for root nodes; read by the constructor to inherit the include flag and by
        /// IsExpanded to expand ancestors.
        /// </summary>
        public ProjectFileTreeViewItem Parent;
        public StudioProjectViewModel ViewModel { get; set; }
        public ObservableCollection<ProjectFileTreeViewItem> Children { get; set; }

        /// <summary>
        /// One placeholder instance shared by every node, built with the private constructor so it
        /// carries no view model or children.
        /// </summary>
        private static readonly ProjectFileTreeViewItem DummyChild = new ProjectFileTreeViewItem();

        protected ProjectFileTreeViewItem(ProjectFileTreeViewItem pParent, StudioProjectViewModel pViewModel, StudioProjectItemId pProjectItemId)
        {
            ViewModel = pViewModel;
            _projectItemId = pProjectItemId;

            Parent = pParent;
            Children = new ObservableCollection<ProjectFileTreeViewItem> { DummyChild };

            // Nullable so that "no map entry" differs from a stored false: a stored value wins;
            // with no entry a parent's current value is copied once and not tracked later; with no
            // entry and no parent the flag is false.
            bool? included = null;
            if (ViewModel != null)
            {
                if (ViewModel.Project.SyncIncludeMap.ContainsKey(_projectItemId.Value))
                {
                    included = ViewModel.Project.SyncIncludeMap[_projectItemId.Value];
                }
            }
            
            if ((Parent != null) && included == null)
            {
                _includeInSync = Parent.IncludeInSync;
            }
            else if (included == null)
            {
                _includeInSync = false;
            }
            else
            {
                _includeInSync = included == true;
            }
        }

        private ProjectFileTreeViewItem()
        {
        }
	
        public bool HasDummyChild
        {
            // True only until the first load replaces the placeholder, which stops later expands
            // from reloading.
            get { return Children.Contains(DummyChild); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All calls in these files pass the name explicitly; CallerMemberName supplies it only
        /// when the argument is left out.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string pPropertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Only Label is re-announced; ProjectFileNode wires this to its file's InfoChanged event.
        /// </summary>
        protected virtual void OnInfoChanged(object pSender, System.EventArgs pEventArgs)
        {
            NotifyPropertyChanged("Label");
        }

        public int Id
        {
            get { return _projectItemId.Value; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Expanding a node also expands every ancestor; collapsing does not propagate.
                _isExpanded = value;
                // Setting an ancestor's IsExpanded runs its own setter, so the whole chain up to
                // the root expands and each ancestor still holding its placeholder loads its
                // children.
                if (value && Parent != null)
                {
                    Parent.IsExpanded = true;
                }
                // Loading also runs on a collapse if the placeholder is still present. Clearing
                // first gives LoadChildren an empty collection; the base LoadChildren adds
                // nothing, so a plain node ends up childless.
                if (HasDummyChild)
                {
                    Children.Clear();
                    LoadChildren();
                }
            }
        }
	
        public string Label
        {
            // A null or empty label falls back to ToString(); the setter raises no notification.
            get { return string.IsNullOrEmpty(_label) ? ToString() : _label; }
            set { _label = value; }
        }

        public bool IncludeInSync
        {
            get { return _includeInSync; }
            set
            {
                _includeInSync = value;
                // Without a view model only the local flag changes; otherwise the map entry is
                // added or overwritten, and children keep their own values.
                if (ViewModel != null)
                {
                    var id = _projectItemId.Value;

                    if (ViewModel.Project.SyncIncludeMap.ContainsKey(id))
                    {
                        ViewModel.Project.SyncIncludeMap[id] = value;
                    }
                    else
                    {
                        ViewModel.Project.SyncIncludeMap.Add(id, value);
                    }
                }

                NotifyPropertyChanged("IncludeInSync");
            }
        }

        public virtual bool IsHidden
        {
            // Nodes are hidden unless a subclass overrides this.
            get { return true; }
        }

        public virtual bool CanRename
        {
            get { return false; }
        }

        public virtual bool CanDelete
        {
            get { return false; }
        }

        public bool IsCut
        {
            get { return _isCut; }
            set
            {
                _isCut = value;
                NotifyPropertyChanged("IsCut");
            }
        }

        protected virtual void LoadChildren()
        {
        }
    }
}
