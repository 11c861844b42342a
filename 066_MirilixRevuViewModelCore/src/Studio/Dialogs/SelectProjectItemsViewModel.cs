/*
 * Drives a dialog that browses a project folder tree and returns the chosen files in
 * SelectedFiles. Assigning CurrentDir is the single point of navigation: it refreshes the Up, Back
 * and Forward command states and the folder path, then starts an asynchronous load of the folder's
 * subdirectories followed by its filtered files into Items. Double-click and Up push the current
 * folder onto the back stack and clear the forward stack, while Back and Forward move the current
 * folder between the two stacks. OK is enabled only while the selection holds a file, and
 * double-clicking a file selects just that file and closes at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
   public class SelectProjectItemsViewModel : WindowViewModel
   {
      /// <summary>
      /// Applied to files only; subdirectories are always listed. A null filter argument becomes
      /// one that accepts every file.
      /// </summary>
      private readonly Func<IProjectFileNode, bool> _fileFilter;
      private INotifyTask<IEnumerable<IDocumentItemViewModel>> _items;
      /// <summary>
      /// Shared empty list stored whenever the selection is set to null, so SelectedItems never
      /// returns null to OnOkCanExecute or OnOkExecute.
      /// </summary>
      private readonly IReadOnlyList<IDocumentItemViewModel> _emptySelection;
      /// <summary>
      /// Back and forward navigation stacks, each holding folders pushed and popped only by the
      /// navigation handlers.
      /// </summary>
      private readonly Stack<DirectoryViewModel> _backHistory;
      private readonly Stack<DirectoryViewModel> _forwardHistory;
      /// <summary>
      /// Column view models are created only on the first access of their properties.
      /// </summary>
      private readonly Lazy<IExplorerColumnViewModel> _nameColumn;
      private readonly Lazy<IExplorerColumnViewModel> _dateModifiedColumn;
      private readonly Lazy<IExplorerColumnViewModel> _sizeColumn;
      private IReadOnlyList<object> _selectedItems;
      private DirectoryViewModel _currentDir;
      private IBBCommand _backCommand;
      private IBBCommand _forwardCommand;
      private IBBCommand _upCommand;
      private IBBCommand _doubleClickCommand;

      public SelectProjectItemsViewModel(IProjectFolderNode pRootNode, bool pIsMultiSelect = false, Func<IProjectFileNode, bool> pFileFilter = null)
      {
         IsMultiSelect = pIsMultiSelect;
         _fileFilter = pFileFilter ?? (x => true);
         _emptySelection = new List<IDocumentItemViewModel>();
         _selectedItems = _emptySelection;
         _backHistory = new Stack<DirectoryViewModel>();
         _forwardHistory = new Stack<DirectoryViewModel>();
         _nameColumn = new Lazy<IExplorerColumnViewModel>(() => new NameColumnViewModel());
         _dateModifiedColumn = new Lazy<IExplorerColumnViewModel>(() => new DateModifiedColumnViewModel());
         _sizeColumn = new Lazy<IExplorerColumnViewModel>(() => new SizeColumnViewModel());

         // Goes through the CurrentDir setter, so the root's contents start loading and the
         // command states are set during construction.
         CurrentDir = new RootDirectoryViewModel(pRootNode);
      }

      public override string Title => IsMultiSelect ? CoreLoc.Translated.StrSelectProjectDocuments : CoreLoc.Translated.StrSelectProjectDocument;

      #region Properties

      public bool IsMultiSelect { get; }

      public INotifyTask<IEnumerable<IDocumentItemViewModel>> Items
      {
         get => _items;
         set
         {
            if (_items != value)
            {
               _items = value;
               RaisePropertyChanged();
            }
         }
      }

      #endregion

      #region Commands

      public IBBCommand BackCommand => _backCommand ?? (_backCommand = new RelayCommand<object>(OnBackExecute, OnBackCanExecute));

      public IBBCommand ForwardCommand => _forwardCommand ?? (_forwardCommand = new RelayCommand<object>(OnForwardExecute, OnForwardCanExecute));

      public IBBCommand UpCommand => _upCommand ?? (_upCommand = new RelayCommand<object>(OnUpExecute, OnUpCanExecute));

      public IBBCommand DoubleClickCommand => _doubleClickCommand ?? (_doubleClickCommand = new RelayCommand<object>(OnDoubleClickExecute, null));

      private void OnDoubleClickExecute(object item)
      {
         // Opening a folder counts as a new navigation: any forward history is discarded and the
         // current folder becomes the Back target.
         if (item is DirectoryViewModel oldDir)
         {
            var curDir = CurrentDir;

            _forwardHistory.Clear();
            _backHistory.Push(curDir);
            CurrentDir = oldDir;
         }
         else if (item is FileViewModel fVM)
         {
            // Calls the base OK directly, skipping the override below, so the result is only the
            // double-clicked file whatever the current selection is.
            SelectedFiles = new List<IProjectFileNode> {fVM.FileNode};
            base.OnOkExecute(null);
         }
      }

      public IExplorerColumnViewModel NameColumn => _nameColumn.Value;

      public IExplorerColumnViewModel DateModifiedColumn => _dateModifiedColumn.Value;

      public IExplorerColumnViewModel SizeColumn => _sizeColumn.Value;

      private bool OnBackCanExecute(object obj) => _backHistory.Any();

      private void OnBackExecute(object obj)
      {
         if (_backHistory.Any())
         {
            var oldDir = _backHistory.Pop();

            _forwardHistory.Push(CurrentDir);
            CurrentDir = oldDir;
         }
      }

      private bool OnForwardCanExecute(object obj) => _forwardHistory.Any();

      private void OnForwardExecute(object obj)
      {
         if (_forwardHistory.Any())
         {
            var oldDir = _forwardHistory.Pop();

            _backHistory.Push(CurrentDir);
            CurrentDir = oldDir;
         }
      }

      private bool OnUpCanExecute(object obj)
      {
         // Up is allowed only below the root and when the parent is itself a DirectoryViewModel;
         // OnUpExecute repeats the same checks before moving.
         return !(CurrentDir is IRootDirectoryViewModel) && CurrentDir.Parent is DirectoryViewModel;
      }

      private void OnUpExecute(object obj)
      {
         if (!(CurrentDir is IRootDirectoryViewModel))
         {
            if (CurrentDir.Parent is DirectoryViewModel parent)
            {
               var curDir = CurrentDir;

               _forwardHistory.Clear();
               _backHistory.Push(curDir);
               CurrentDir = parent;
            }
         }
      }

      #endregion

      #region Navigation and selection

      public string CurrentFolderPath => CurrentDir.FolderNode.ProjectFolder.Info.Path;

      public DirectoryViewModel CurrentDir
      {
         get => _currentDir;
         private set
         {
            if (_currentDir != value)
            {
               _currentDir = value;
               // Command states depend on the current folder and both stacks, which the navigation
               // handlers update before they assign here.
               UpCommand.RaiseCanExecuteChanged();
               BackCommand.RaiseCanExecuteChanged();
               ForwardCommand.RaiseCanExecuteChanged();
               RaisePropertyChanged(nameof(CurrentFolderPath));

               // Each change starts a fresh load, and Items is replaced with a NotifyTask for the
               // new folder.
               Items = NotifyTask.Create(GetItems(_currentDir), null);
            }
         }
      }

      public IReadOnlyList<object> SelectedItems
      {
         get => _selectedItems;
         set
         {
            if (_selectedItems != value)
            {
               // Null is stored as the empty selection; the OK command is re-evaluated on each
               // change.
               _selectedItems = value ?? _emptySelection;
               RaisePropertyChanged();
               OkCommand.RaiseCanExecuteChanged();
            }
         }
      }

      public List<IProjectFileNode> SelectedFiles { get; private set; }

      #endregion

      private async Task<IEnumerable<IDocumentItemViewModel>> GetItems(IDirectoryViewModel pDir)
      {
         var items = new List<IDocumentItemViewModel>();

         var dirs = await pDir.GetDirectories();
         items.AddRange(dirs);

         // Files are read from pDir as well, so folders and files always come from the same
         // directory even if navigation happens during the directory load.
         var files = await pDir.GetFiles();
         // Only FileViewModel entries that pass the filter are kept, and any other file entries
         // are dropped. Directories are added first, so they precede files.
         items.AddRange(files.Where(x => x is FileViewModel fVM && _fileFilter(fVM.FileNode)));

         return items;
      }

      protected override bool OnOkCanExecute(object arg)
      {
         return SelectedItems.Any(x => x is FileViewModel);
      }

      protected override void OnOkExecute(object arg)
      {
         // Keeps only the selected files, in selection order; any selected folders are ignored.
         SelectedFiles = SelectedItems.OfType<FileViewModel>().Select(file => file.FileNode).ToList();
         base.OnOkExecute(arg);
      }
   }
}
