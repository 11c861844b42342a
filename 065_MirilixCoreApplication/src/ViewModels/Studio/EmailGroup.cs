/*
 * Backs one named email group in a selection list: members are fetched lazily, and a tri-state
 * select-all value both follows and drives SelectedMembers. Expanding the group or checking
 * select-all calls CheckAndLoadGroup, which starts LoadGroupData on a background task unless a
 * load is already running. The results are added on the main thread, and all members are selected
 * at that point if select-all is still true. Every change to SelectedMembers recomputes
 * AreAllSelected with _refreshCheckboxes off, so that recomputation never clears or selects
 * members itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using ViewModel = Mirilix.Revu.ViewModel.Core.ViewModel;

    public class EmailGroup : ViewModel
    {
        private readonly StudioViewModel _studioViewModel;

        private readonly Utilities.Studio.Log.IStudioLogger _logger;

        private readonly string _projectId;
        /// <summary>
        /// null stands for a partial selection.
        /// </summary>
        private bool? _areAllSelected;
        private bool _isLoading;

        //During the constructor of the class, there are two public variables that need to be initialized.  Therefore, when those
        //variables get refreshed, this can lead to code being run that is unnecessary.  Creating this bool that is initialized
        //to true before the variables are modified solves that problem.
        private bool _refreshCheckboxes = true;

        public EmailGroup(string pGroup, int pGroupCount, StudioViewModel pStudioViewModel, string pProjectId, Mirilix.Core.Utilities.Studio.Log.IStudioLogger pLogger)
        {
            _studioViewModel = pStudioViewModel;
            _projectId = pProjectId;
            _logger = pLogger;
            Members = new RangeObservableCollection<DomainEmail>();
            SelectedMembers = new RangeObservableCollectionKeyed<DomainEmail>();
            ((ObservableCollection<DomainEmail>) SelectedMembers).CollectionChanged += SelectedMembers_CollectionChanged;
            ExpandedCommand = new RelayCommand<object>(e =>
            {
                CheckAndLoadGroup();
            });
            GroupName = pGroup;
            GroupCount = pGroupCount;
            IsLoading = false;
            IsLoaded = false;
            // Because _areAllSelected starts null, this assignment takes the setter's full path
            // and clears the still-empty SelectedMembers.
            AreAllSelected = false;
        }

        public RangeObservableCollection<DomainEmail> Members { get; }

        public RangeObservableCollectionKeyed<DomainEmail> SelectedMembers { get; }

        public string GroupName { get; }

        public int GroupCount { get; }

        public bool? AreAllSelected
        {
            get { return _areAllSelected; }
            set
            {
                if (value == _areAllSelected)
                {
                    return;
                }
                
                _areAllSelected = value;
                RaisePropertyChanged();

                //Check if the change was due to variables being initialized
                if (_refreshCheckboxes == false)
                {
                    return;
                }

                //Check if the user clicked one of the checkboxes that affects the members.  This avoids checking for members if the 
                // member isn't going to be updated
                if (value.HasValue == false)
                {
                    return;
                }

                // Unchecking clears every selection; the resulting collection change recomputes
                // the value as false, which the equality check above absorbs.
                if (value == false)
                {
                    ((ObservableCollection<DomainEmail>) SelectedMembers).Clear();
                    
                    return;
                }

                // Checking selects all members at once if they are loaded; otherwise loading
                // starts, and LoadGroupData does the selection when it finishes.
                if (CheckAndLoadGroup())
                {
                    SelectAllGroupMembers();
                }
            }
        }

        public bool IsLoaded { get; set; }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (value != _isLoading)
                {
                    _isLoading = value;
                    RaisePropertyChanged();
                }
            }
        }

        public IBBCommand ExpandedCommand { get; }

        private void SelectAllGroupMembers()
        {
            foreach (DomainEmail member in Members)
            {
                // Skips members that are already selected, so SelectedMembers gets no duplicates;
                // each Add raises CollectionChanged and recomputes AreAllSelected.
                if (SelectedMembers.Contains(member) == false)
                {
                    ((ObservableCollection<DomainEmail>) SelectedMembers).Add(member);
                }
            }
        }

        private void SelectedMembers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _refreshCheckboxes = false;
            // With 4 members, 0 selected gives false, 4 gives true and 2 gives null; before
            // loading, Members is empty, so an empty selection counts as none selected.
            if (((ObservableCollection<DomainEmail>) SelectedMembers).Count == 0)
            {
                //All are unselected
                AreAllSelected = false;
            }
            else if (((ObservableCollection<DomainEmail>) SelectedMembers).Count == ((ObservableCollection<DomainEmail>) Members).Count)
            {
                //All are selected
                AreAllSelected = true;
            }
            else
            {
                //Some are selected, but not all        
                AreAllSelected = null;
            }
            _refreshCheckboxes = true;
        }

        private bool CheckAndLoadGroup()
        {
            // Returns true only once members are in; while a load runs, it returns false without
            // starting another.
            if (IsLoaded)
            {
                return true;
            }

            if (IsLoading == false)
            {
                IsLoading = true;
                // Not awaited: LoadGroupData handles its own failures.
                Task.Run(() => LoadGroupData());
            }

            return false;
        }

        public async Task LoadGroupData()
        {
            try
            {
                StudioGroup populatedGroup = await _studioViewModel.GetGroup(GroupName, _projectId);
                // Members and flags are updated on the main thread; IsLoaded turns true only after
                // the members are added, so CheckAndLoadGroup keeps returning false until then.
                MainThreadInvoker.BeginInvoke(() =>
                {
                    Members.AddRange(populatedGroup.GroupMembers.Select(member => new DomainEmail(member.Email)));

                    if (AreAllSelected == true)
                    {
                        SelectAllGroupMembers();
                    }

                    IsLoaded = true;
                    IsLoading = false;
                });
            }
            catch (Exception ex)
            {
                // On failure, loading stops and select-all is unchecked; IsLoaded stays false, so
                // the next expand or check retries the load.
                MainThreadInvoker.BeginInvoke(() =>
                {
                    IsLoading = false;
                    AreAllSelected = false;
                });
                _logger.Error(ex.ToString());
            }
        }
    }
}
