/*
 * Provides the Documents tab of a studio project. It lazily creates a root directory view model
 * over the project's file tree, and navigation, breadcrumb and explorer view models built from
 * that root and the project settings. CurrentCollection tracks which collection is shown and falls
 * back to the root until one is set. Changing it raises PropertyChanged and
 * CurrentCollectionChanged and updates the explorer's folder if the explorer has been created.
 * Events from the root move the current collection to an opened collection, or back to the root
 * after removals and resets. GetDirectory walks a slash-separated path down from the root,
 * awaiting each level's Directories.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.ProjectItems;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using EventArgs = System.EventArgs;
    public class DocumentTabViewModel : StudioItemViewModel, IDocumentTabViewModel
    {
        private const string DefaultIcon = "StudioDocumentsThreeImage";

        #region Private members

        private DocumentNavigationViewModel _navigation;
        private static readonly INotifyTask<string> _icon = NotifyTask.FromResult((DefaultIcon));

        private IBreadcrumbsViewModel _breadcrumbs;
        private DocumentExplorerViewModel _explorer;
        private IDocumentCollectionViewModel _root;
        private IDocumentCollectionViewModel _currentCollection;

        #endregion

        /// <summary>
        /// Throws ArgumentNullException when pProject is null.
        /// </summary>
        public DocumentTabViewModel(IStudioProjectViewModel pProject, IProjectSettings pPreferences)
        {
            if (pProject == null)
                throw new ArgumentNullException("pProject");

            Project = pProject;
            Preferences = pPreferences;
        }

        #region IDocumentTabViewModel Members

        public TabItemKeys Key
        {
            get { return TabItemKeys.None; }
        }

        public IStudioProjectViewModel Project { get; private set; }

        public IProjectSettings Preferences { get; private set; }

        public override string Name
        {
            get { return CoreLoc.Translated.StrDocuments; }
        }

        public override INotifyTask<string> Icon
        {
            get { return _icon; }
        }

        public override string ToolTip
        {
            get { return CoreLoc.Translated.StrDocuments; }
        }

        public bool IsSelected { get; set; }

        public virtual INavigationViewModel Navigation
        {
            get { return _navigation ?? (_navigation = CreateNavigation()); }
        }

        public virtual IBreadcrumbsViewModel Breadcrumbs
        {
            get { return _breadcrumbs ?? (_breadcrumbs = CreateBreadcrumbs()); }
        }

        public virtual DocumentExplorerViewModel Explorer
        {
            get { return _explorer ?? (_explorer = CreateExplorer()); }            
        }

        public virtual IDocumentCollectionViewModel Root
        {
            get { return _root ?? (_root = CreateRoot()); }
        }

        public IDocumentCollectionViewModel CurrentCollection
        {
            // Because of the fallback, reading this before any assignment builds the root, and
            // assigning null later makes it report Root again.
            get { return _currentCollection ?? Root; }
            set
            {
                // Reference comparison, so assigning the same collection raises nothing.
                if (_currentCollection == value)
                    return;

                // The previous value is captured before it is overwritten so
                // OnCurrentCollectionChanged receives both old and new.
                var oldValue = _currentCollection;

                _currentCollection = value;
                RaisePropertyChanged("CurrentCollection");

                OnCurrentCollectionChanged(oldValue, _currentCollection);
            }
        }

        public event EventHandler CurrentCollectionChanged;

        #endregion

        #region Factory Methods

        protected virtual DocumentNavigationViewModel CreateNavigation()
        {
            return new DocumentNavigationViewModel(Project, Root, Preferences.NavigationPreferences);
        }

        protected virtual IBreadcrumbsViewModel CreateBreadcrumbs()
        {
            return new DocumentBreadcrumbsViewModel(this);
        }

        protected virtual DocumentExplorerViewModel CreateExplorer()
        {
            // The explorer starts on the current collection; later changes reach it through
            // OnCurrentCollectionChanged.
            var explorer = new DocumentExplorerViewModel(Project, Preferences.DocumentsExplorerPreferences);
            explorer.CurrentFolder = CurrentCollection;
            return explorer;
        }

        protected virtual IDocumentCollectionViewModel CreateRoot()
        {
            // Setting Parent to this tab lets ancestor searches that start from an item climb up
            // to the tab.
            var root = new RootDirectoryViewModel(Project.FileTree.RootNode)
            {
                Parent = this,
            };

            root.Opened += OnItemOpened;
            root.ChildAdded += OnItemChildAdded;
            root.ChildRemoved += OnItemChildRemoved;
            root.ChildrenReset += OnItemChildrenReset;

            return root;
        }

        #endregion

        #region Item Events

        protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
        {
            // The tab's own Opened is raised first. The opened item becomes current if it is a
            // collection, otherwise its nearest collection ancestor does; for example, opening a
            // file selects the folder that contains it.
            RaiseOpened(e);

            CurrentCollection = e.Source as IDocumentCollectionViewModel
                                ?? e.Source.FindAncestor<IDocumentCollectionViewModel>();
        }

        protected virtual void OnItemChildAdded(object sender, StudioItemChildEventArgs e)        
        {
        }

        protected virtual void OnItemChildRemoved(object sender, StudioItemChildEventArgs e)        
        {
            // After a removal, the view returns to Root unless an IDashboardChildTabViewModel is
            // still found among the current collection's ancestors.
            if ((CurrentCollection as IStudioItemViewModel).FindAncestor<IDashboardChildTabViewModel>() == null)
                CurrentCollection = Root;
        }

        protected virtual void OnItemChildrenReset(object sender, StudioItemEventArgs e)        
        {
            // When the item whose children were reset is an ancestor of the current collection,
            // the view falls back to Root.
            if (CurrentCollection.GetAncestors().Contains(e.Source))
                CurrentCollection = Root;
        }

        #endregion

        #region Navigation

        protected override void OnOpenExecute(object obj)
        {
            base.OnOpenExecute(obj);

            // Opening the tab always shows the root again, whatever collection was current before.
            CurrentCollection = Root;
        }

        protected virtual void OnCurrentCollectionChanged(IDocumentCollectionViewModel oldValue, IDocumentCollectionViewModel newValue)
        {
            CurrentCollectionChanged?.Invoke(this, EventArgs.Empty);

            if (_explorer != null)
                _explorer.CurrentFolder = CurrentCollection;
        }

        #endregion

        #region History

        /// <summary>
        /// Outer slashes are trimmed and each segment is matched against the child Name at its
        /// level, ignoring case under the current culture. For example, "/Plans/Level 1/" looks for
        /// Plans under the root, then Level 1 under Plans. Returns null if the root is not a
        /// directory or any segment finds no match.
        /// </summary>
        public async Task<IDirectoryViewModel> GetDirectory(string pPath)
        {
            var currentDirectory = Root as IDirectoryViewModel;
            if (currentDirectory == null)
                return null;

            pPath = pPath.TrimStart('/');
            pPath = pPath.TrimEnd('/');

            var directories = pPath.Split('/');
            foreach (var directory in directories)
            {
                // Each level's children are awaited before their Result is read.
                await currentDirectory.Directories.TaskCompleted;
                currentDirectory = currentDirectory.Directories.Result.FirstOrDefault((x) => string.Equals(x.Name, directory, StringComparison.CurrentCultureIgnoreCase));
                if (currentDirectory == null)
                    return null;
            }

            return currentDirectory;
        }

        #endregion
    }
}
