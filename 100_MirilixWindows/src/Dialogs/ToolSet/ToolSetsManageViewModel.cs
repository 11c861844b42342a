/*
 * Backs the window that manages toolsets: it wraps the toolset collection shared with its caller,
 * tracks the view's selection, and exposes commands that reorder, show or hide, delete, edit,
 * import, export, sort and add toolsets. Selection changes go through NotifySelectionChanged,
 * which refreshes the toggle text and the CanExecute of the selection-dependent commands. The
 * ToolSetManager's visibility and load events keep the three-state AreAllSelected and export
 * availability current. CleanUp detaches those handlers. Sorting refills the shared collection in
 * place rather than replacing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Text;
using Mirilix.FeatureFlags.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Redline.DockTabs.ToolChest;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// A view model mirrored towards revu's ToolSetManageDlg
    /// </summary>
    public class ToolSetsManageViewModel : WindowViewModel
    {
        /// <summary>
        /// Compares alpha numeric strings
        /// </summary>
        private class AlphaNumericStringComparer : IComparer<string>
        {
            /// <summary>
            /// Both sides are trimmed first, so leading or trailing spaces don't affect the order;
            /// a null stays null and is passed on as is.
            /// </summary>
            int IComparer<string>.Compare(string x, string y)
            {
                x = x?.Trim();
                y = y?.Trim();
                return _alphaNumericComparer.Compare(x, y);
            }

            private AlphanumericComparer _alphaNumericComparer = new AlphanumericComparer();
        }

        private readonly ToolSetManager _toolSetManager;
        /// <summary>
        /// Holds the caller's collection instance; it is assigned only in the constructor and
        /// afterwards reordered or refilled in place.
        /// </summary>
        private RangeObservableCollection<AToolSetModel> _toolSets;
        private ObservableCollection<object> _selectedItems;

        /// <param name="pToolSets">IQA - ObservableCollection is not compatible with subsignment, so we should treat this value readonly or have the underline collection manipulated</param>
        public ToolSetsManageViewModel(ToolSetManager pToolSetManager, RangeObservableCollection<AToolSetModel> pToolSets)
        {
            _toolSetManager = pToolSetManager;
            _toolSets = pToolSets;

            this.SelectAllCommand = new RelayCommand<object>(this.SelectAllExecute);
            this.AddNewToolSetCommand = new RelayCommand<object>(this.AddNewToolSetExecute);
            // Both cloud add commands are enabled only when the cloud toolsets feature flag is on
            // and the process runs as 64-bit.
            this.AddNewCloudToolSetCommand = new RelayCommand<object>(this.AddNewCloudToolSetExecute, e => FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuCloudToolSets] && RuntimeInformation.ProcessArchitecture == Architecture.X64);
            this.AddExistingToolSetCommand = new RelayCommand<object>(this.AddExistingToolSetExecute);
            this.EditToolSetCommand = new RelayCommand<object>(this.EditToolSetExecute, this.EditToolSetCanExecute);
            this.DeleteToolSetCommand = new RelayCommand<object>(this.DeleteToolSetExecute, this.DeleteToolSetCanExecute);
            this.SendToTopCommand = new RelayCommand<object>(this.SendToTopExecute, this.SendToTopCanExecute);
            this.SendToBottomCommand = new RelayCommand<object>(this.SendToBottomExecute, this.SendToBottomCanExecute);
            this.ToggleHideShowCommand = new RelayCommand<object>(this.ToggleHideShowExecute, this.ToggleHideShowCanExecute);
            this.ImportToolSetCommand = new RelayCommand<object>(this.ImportToolSetExecute);
            this.ExportToolSetCommand = new RelayCommand<object>(this.ExportToolSetExecute, this.ExportToolSetCanExecute);
            this.AddExistingCloudToolSetCommand = new RelayCommand<object>(this.AddExistingCloudToolSetCommandExecute, e => FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuCloudToolSets] && RuntimeInformation.ProcessArchitecture == Architecture.X64);
            this.SortToolSetsCommand = new RelayCommand<ToolSetManageSortType>(this.SortToolSetsExecute);

            // The selection starts as an empty list rather than null, so the commands have
            // something to evaluate before the view supplies its own list through SelectedItems.
            this._selectedItems = new ObservableCollection<object>();
            this._toolSets.CollectionChanged += _toolSets_CollectionChanged;
            this._selectedItems.CollectionChanged += _selectedItems_CollectionChanged;

            _toolSetManager.OnToolSetVisiblityChanged += _toolSetManager_OnToolSetVisiblityChanged;
            _toolSetManager.OnToolSetLoadComplete += _toolSetManager_OnToolSetLoadComplete;
        }

        private void _toolSetManager_OnToolSetLoadComplete(AToolSetModel ptoolSet)
        {
            // Load completion can change IsLoaded, which ExportToolSetCanExecute reads; the
            // refresh is posted to the main thread and is skipped when no invoker is available or
            // it cannot invoke.
            IMainThreadInvoker lInvoker = Redline.Core.GetInvoker();
            if (lInvoker != null && lInvoker.CanInvoke)
            {
                lInvoker.BeginInvoke(() =>
                {
                    ExportToolSetCommand.RaiseCanExecuteChanged();
                });
            }
        }

        private void _toolSets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(AreAllSelected));
        }

        private void _toolSetManager_OnToolSetVisiblityChanged(AToolSetModel ptoolSet)
        {
            RaisePropertyChanged(nameof(AreAllSelected));
            RaisePropertyChanged(nameof(ToggleToolSetDiaplyText));
        }

        /// <summary>
        /// Detaches the handlers from the manager and from the shared toolset collection; while
        /// they stay attached, those objects hold a reference to this view model.
        /// </summary>
        public void CleanUp()
        {
            _toolSetManager.OnToolSetVisiblityChanged -= _toolSetManager_OnToolSetVisiblityChanged;
            _toolSetManager.OnToolSetLoadComplete -= _toolSetManager_OnToolSetLoadComplete;
            _toolSets.CollectionChanged -= _toolSets_CollectionChanged;
        }

        public override string Title => CoreLoc.Translated.StrManageToolSets;

        /// <summary>
        /// Returns the show text if any selected toolset is hidden and the hide text otherwise,
        /// including for an empty selection; this matches what ToggleHideShowExecute will do.
        /// </summary>
        public string ToggleToolSetDiaplyText
        {
            get
            {
                if (_selectedItems != null)
                {
                    foreach (var tts in _selectedItems)
                    {
                        var ts = (AToolSetModel)tts;
                        if (!ts.ShowToolSet)
                        {
                            return CoreLoc.Translated.StrFeatureShow;
                        }
                    }
                }
                return CoreLoc.Translated.StrFeatureHide;
            }
        }

        /// <summary>
        /// Select All Command
        /// </summary>
        public IBBCommand SelectAllCommand { get; }

        /// <summary>
        /// Add new local toolset
        /// </summary>
        public IBBCommand AddNewToolSetCommand { get; }

        /// <summary>
        /// Add new cloud toolset
        /// </summary>
        public IBBCommand AddNewCloudToolSetCommand { get; }

        /// <summary>
        /// Add existing local toolset
        /// </summary>
        public IBBCommand AddExistingToolSetCommand { get; }

        /// <summary>
        /// Edit toolset
        /// </summary>
        public IBBCommand EditToolSetCommand { get; }

        public IBBCommand DeleteToolSetCommand { get; }

        public IBBCommand SendToTopCommand { get; }

        public IBBCommand SendToBottomCommand { get; }

        public IBBCommand ToggleHideShowCommand { get; }

        public IBBCommand ImportToolSetCommand { get; }

        public IBBCommand ExportToolSetCommand { get; }

        public IBBCommand SortToolSetsCommand { get; }

        /// <summary>
        /// Add existing cloud toolset
        /// </summary>
        public IBBCommand AddExistingCloudToolSetCommand { get; }

        /// <summary>
        /// Stricter than the cloud commands' checks: it also needs a non-empty BBID from the
        /// entitlement service and a ToolSetExchange on the manager.
        /// </summary>
        public bool CanAddCloudToolset => FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuCloudToolSets] && RuntimeInformation.ProcessArchitecture == Architecture.X64 && !string.IsNullOrEmpty(UtilitiesFactory.Worker.GetEntitlementService().BBID) && _toolSetManager?.ToolSetExchange != null;

        /// <summary>
        /// Three-state value: true when every toolset is shown, false when every one is hidden,
        /// null when they are mixed. An empty collection gives true, because All is true over no
        /// elements.
        /// </summary>
        public bool? AreAllSelected
        {
            get
            {
                if (_toolSets.All(candidate => candidate.ShowToolSet)) return true;
                if (_toolSets.All(candidate => !candidate.ShowToolSet)) return false;
                return null;
            }
            set
            {
                // Setting null changes no toolset but still raises the change, so bindings read
                // the computed state again.
                if (value != null)
                {
                    foreach (AToolSetModel ts in _toolSets)
                    {
                        ts.ShowToolSet = value.Value;
                    }
                }
                RaisePropertyChanged(nameof(AreAllSelected));
            }
        }

        public void SelectAllExecute(object parameter)
        {
            // Only an all-shown list gets hidden; a mixed (null) or all-hidden state shows
            // everything. With three toolsets of which two are shown, one click shows the third.
            if (AreAllSelected is {} allSelected && allSelected)
            {
                AreAllSelected = false;
                return;
            }
            AreAllSelected = true;
        }

        public ObservableCollection<AToolSetModel> ToolSets => _toolSets;

        /// <summary>
        /// The view supplies its selection list here; a value that isn't an
        /// ObservableCollection&lt;object&gt; leaves _selectedItems null, and every CanExecute
        /// check then reports false.
        /// </summary>
        public IList SelectedItems
        {
            set
            {
                // The change handler moves from the old list to the new one, so only the current
                // selection triggers command refresh.
                if (_selectedItems != value)
                {
                    if (_selectedItems != null) _selectedItems.CollectionChanged -= _selectedItems_CollectionChanged;
                    _selectedItems = value as ObservableCollection<object>;
                    if (_selectedItems != null) _selectedItems.CollectionChanged += _selectedItems_CollectionChanged;
                    NotifySelectionChanged();
                }
            }
            get => _selectedItems;
        }

        private void _selectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifySelectionChanged();
        }

        private void NotifySelectionChanged()
        {
            RaisePropertyChanged(nameof(NotifySelectionChanged));
            RaisePropertyChanged(nameof(ToggleToolSetDiaplyText));
            EditToolSetCommand.RaiseCanExecuteChanged();
            DeleteToolSetCommand.RaiseCanExecuteChanged();
            SendToTopCommand.RaiseCanExecuteChanged();
            SendToBottomCommand.RaiseCanExecuteChanged();
            ToggleHideShowCommand.RaiseCanExecuteChanged();
            ImportToolSetCommand.RaiseCanExecuteChanged();
            ExportToolSetCommand.RaiseCanExecuteChanged();
        }

        private bool ExportToolSetCanExecute(object obj)
        {
            // Export needs exactly one selected toolset that is loaded and is not Recents;
            // selecting two disables it.
            AToolSetModel currentToolset = _selectedItems?.Count == 1 ? _selectedItems[0] as AToolSetModel : null;
            return currentToolset != null && !currentToolset.IsRecents && currentToolset.IsLoaded;
        }

        private void ExportToolSetExecute(object obj)
        {
            if (ExportToolSetCanExecute(null))
            {
                _toolSetManager.DockTabToolChestViewModel.ExportToolSet(_selectedItems[0] as AToolSetModel);
            }
        }

        private void ImportToolSetExecute(object obj)
        {
            _toolSetManager.DockTabToolChestViewModel.ImportToolSet();
        }

        private bool ToggleHideShowCanExecute(object obj)
        {
            return _selectedItems != null;
        }

        private void ToggleHideShowExecute(object obj)
        {
            // The first pass finds whether any selected toolset is hidden, and the second applies
            // the result to all of them: if any is hidden, every selected one is shown, otherwise
            // every one is hidden.
            bool show = false;
            if (_selectedItems != null)
            {
                foreach (var tts in _selectedItems)
                {
                    var ts = (AToolSetModel)tts;
                    if (!ts.ShowToolSet)
                    {
                        show = true;
                        break;
                    }
                }
                foreach (var tts in _selectedItems)
                {
                    var ts = (AToolSetModel)tts;
                    ts.ShowToolSet = show;
                }

                RaisePropertyChanged(nameof(ToggleToolSetDiaplyText));
            }

        }

        private bool SendToBottomCanExecute(object obj)
        {
            return _selectedItems != null;
        }

        private void SendToBottomExecute(object obj)
        {
            if (SendToBottomCanExecute(null))
            {
                // Each selected toolset is moved to the last index in selection order, so the
                // selected ones end up at the bottom in that order: with A,B,C,D and the selection
                // B,A, the result is C,D,B,A.
                var ind = ToolSets.Count - 1;
                foreach (var ts in _selectedItems)
                {
                    var cur = ToolSets.IndexOf(ts as AToolSetModel);
                    if (cur != ind)
                    {
                        ToolSets.Move(cur, ind);
                    }
                }
            }
        }

        private bool SendToTopCanExecute(object obj)
        {
            return _selectedItems != null;
        }

        private void SendToTopExecute(object obj)
        {
            if (SendToTopCanExecute(null))
            {
                // ind grows by one per selected toolset, so the selected ones fill the top slots
                // in selection order: with A,B,C,D and the selection D,B, D moves to 0 and then B
                // to 1, giving D,B,A,C.
                var ind = 0;
                foreach (AToolSetModel ts in _selectedItems)
                {
                    var cur = ToolSets.IndexOf(ts);
                    if (cur != ind)
                    {
                        ToolSets.Move(cur, ind);
                    }
                    ind += 1;
                }
            }
        }

        private bool DeleteToolSetCanExecute(object obj)
        {
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                // True if at least one selected toolset is deletable; in a mixed selection,
                // DeleteToolSetExecute skips the My Tools and Recents entries.
                return _selectedItems.Any(ts =>
                {
                    var currentToolset = ts as AToolSetModel;
                    return currentToolset != null && !currentToolset.IsMyTools && !currentToolset.IsRecents;
                });
            }

            return false;
        }

        private void DeleteToolSetExecute(object obj)
        {
            if (DeleteToolSetCanExecute(null))
            {
                var list = new List<AToolSetModel>();
                foreach (var tts in _selectedItems) //this must iterate th original list and copy the selection to a temporary list because these are removed form the original
                {
                    list.Add((AToolSetModel)tts);
                }

                foreach (var ts in list)
                {
                    // "My Tools" toolset can't be deleted
                    if (ts.IsMyTools || ts.IsRecents) continue;

                    // A toolset that is removed is taken out of the top level first, so it does
                    // not leave the list with InTopLevel still set.
                    if (ts.InTopLevel)
                    {
                        ts.InTopLevel = false;
                    }
                    ToolSets.Remove(ts);
                }
            }
        }

        private bool EditToolSetCanExecute(object obj)
        {
            // Editing needs a single selected toolset that is not Recents; the edit view model
            // receives that toolset directly.
            return _selectedItems?.Count == 1 && !(_selectedItems[0] as AToolSetModel).IsRecents;
        }

        private void EditToolSetExecute(object obj)
        {
            if (EditToolSetCanExecute(null))
            {
                var editVm = new ToolSetsEditViewModel(_selectedItems[0] as AToolSetModel);
                DialogService.ShowModal((IViewModel)editVm, null);
            }
        }

        private void AddNewToolSetExecute(object obj)
        {
            // The flag selects add-new (false) or add-existing (true), matching
            // AddExistingToolSetExecute below; a null view model means no dialog is shown.
            var addVM = ToolSetsAddViewModel.Create(_toolSetManager, false);
            if (addVM != null)
            {
                this.DialogService.ShowModal(addVM, this);
            }
        }

        private async void AddNewCloudToolSetExecute(object obj)
        {
            // The cloud add view model is awaited before the dialog opens; a null result shows
            // nothing.
            var addVM = await ToolSetsAddViewModel.CreateCloud(_toolSetManager);
            if (addVM != null)
            {
                this.DialogService.ShowModal(addVM, this);
            }
        }

        private void AddExistingToolSetExecute(object obj)
        {
            var addVM = ToolSetsAddViewModel.Create(_toolSetManager, true);
            if (addVM != null)
            {
                this.DialogService.ShowModal(addVM, this);
            }
        }

        private void AddExistingCloudToolSetCommandExecute(object obj)
        {
            var addExistingBtaVm = new AddExistingBTAVM();
            this.DialogService.ShowModal(addExistingBtaVm, this);
        }

        /// <summary>
        /// Sort the toolsets, and notify the toolset manager in the correct order
        /// </summary>
        /// <param name="pSort">The sort mode</param>
        private void SortToolSetsExecute(ToolSetManageSortType pSort)
        {
            if (_toolSets != null)
            {
                // The handler is detached for the rebuild and reattached at the end, so the Clear
                // and AddRange below don't reach it.
                _toolSets.CollectionChanged -= _toolSets_CollectionChanged;
            }

            RangeObservableCollection<AToolSetModel> lTemp = new RangeObservableCollection<AToolSetModel>(
                _toolSets.OrderBy(x =>
                    {
                        // The sort key is Title (also the default), FullPath, or InTopLevelStr and
                        // Title joined by a colon, which groups by the top-level string first and
                        // then by title within each group.
                        switch (pSort)
                        {
                            case ToolSetManageSortType.Title:
                            default:
                                return x.Title;
                            case ToolSetManageSortType.Path:
                                return x.FullPath;
                            case ToolSetManageSortType.InAllProfiles:
                                return x.InTopLevelStr + ":" + x.Title;
                        }
                    },
                    new AlphaNumericStringComparer()
                )
            );

            // If sorting left the order unchanged, the list is reversed instead, so running the
            // same sort twice switches between ascending and descending.
            if (lTemp.Count == _toolSets.Count)
            {
                bool lAreSame = true;
                for (int i = 0; i < lTemp.Count && lAreSame; i++)
                {
                    lAreSame = lTemp[i] == _toolSets[i];
                }
                if (lAreSame) lTemp = new RangeObservableCollection<AToolSetModel>(lTemp.Reverse());
            }

            try
            {
                // The caller's collection is refilled in place rather than replaced; the finally
                // block restores notifications even if the refill throws.
                _toolSets.SuspendNotification();
                _toolSets.Clear();
                _toolSets.AddRange(lTemp);
            }
            finally
            {
                _toolSets.ResumeNotification();
            }

            _toolSets.CollectionChanged += _toolSets_CollectionChanged;
            RaisePropertyChanged(nameof(ToolSets));
        }
    }
}
