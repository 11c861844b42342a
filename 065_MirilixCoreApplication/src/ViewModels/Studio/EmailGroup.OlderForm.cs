/*
 * Backs one expandable email group with a tri-state select-all value, and loads the group's
 * members from the server only when first needed. Expanding the group or ticking select-all calls
 * CheckAndLoadGroup, which starts at most one background LoadGroupData at a time. The loaded
 * members are added on the main thread and all selected if select-all is still true. Every change
 * to SelectedMembers recomputes AreAllSelected, and _refreshCheckboxes keeps that recomputation
 * from clearing or reselecting members in turn.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class EmailGroup : ViewModel
    {
        #region private properties

        private readonly StudioViewModel _studioViewModel;
        private readonly IStudioLogger _logger;
        private readonly string _projectId;

        private bool? _areAllSelected;
        private bool _isLoading;
        /// <summary>
        /// This is true except while the selection handler is writing AreAllSelected. During that
        /// time the setter only stores and raises the value.
        /// </summary>
        private bool _refreshCheckboxes = true;

        #endregion

        public EmailGroup(string pGroup,
            int pGroupCount,
            StudioViewModel pStudioViewModel,
            string pProjectId,
            IStudioLogger pLogger)
        {
            _studioViewModel = pStudioViewModel;
            _projectId = pProjectId;
            _logger = pLogger;
            Members = new RangeObservableCollection<DomainEmail>();
            SelectedMembers = new RangeObservableCollectionKeyed<DomainEmail>();
            // Every add or remove in the selection goes through this handler, so the tri-state
            // value always follows the selection.
            SelectedMembers.CollectionChanged += SelectedMembers_CollectionChanged;

            ExpandedCommand = new RelayCommand<object>(e =>
            {
                CheckAndLoadGroup();
            });

            GroupName = pGroup;
            GroupCount = pGroupCount;
            IsLoading = false;
            IsLoaded = false;
            AreAllSelected = false;

        }

        #region public properties

        public RangeObservableCollection<DomainEmail> Members { get; }

        public RangeObservableCollectionKeyed<DomainEmail> SelectedMembers { get; }

        public string GroupName { get; }

        public int GroupCount { get; }

        public bool? AreAllSelected
        {
            get
            {
                return _areAllSelected;
            }
            set
            {
                if (value == _areAllSelected)
                {
                    return;
                }

                _areAllSelected = value;
                RaisePropertyChanged(nameof(AreAllSelected));

                // A null (indeterminate) value only comes from a partial selection and never
                // changes SelectedMembers.
                if (!_refreshCheckboxes || value == null) return;

                if (value == false)
                {
                    SelectedMembers.Clear();
                }
                else
                {
                    // If the group is not loaded yet, this starts the load and returns false.
                    // LoadGroupData later selects every member, because AreAllSelected is still
                    // true then.
                    if (CheckAndLoadGroup())
                    {
                        SelectAllGroupMembers();
                    }
                }
            }
        }

        public bool IsLoaded { get; set; }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (value == _isLoading)
                {
                    return;
                }

                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public IBBCommand ExpandedCommand { get; }

        #endregion

        #region private methods

        private void SelectAllGroupMembers()
        {
            foreach (var member in Members)
            {
                if (!SelectedMembers.Contains(member))
                {
                    SelectedMembers.Add(member);
                }
            }
        }

        private void SelectedMembers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _refreshCheckboxes = false;

            // For example, with 5 members, 0 selected gives false, 5 gives true and 2 gives null.
            // With no members loaded, an empty selection still yields false because this check
            // comes first.
            if (SelectedMembers.Count == 0)
            {
                AreAllSelected = false;
            }
            else if (SelectedMembers.Count == Members.Count)
            {
                AreAllSelected = true;
            }
            else
            {
                AreAllSelected = null;
            }

            _refreshCheckboxes = true;
        }

        private bool CheckAndLoadGroup()
        {
            if (IsLoaded)
            {
                return true;
            }

            // A load already in progress is not started again, and the caller just gets false.
            if (IsLoading) return false;

            IsLoading = true;
            // The task is not awaited. Its outcome shows only through IsLoaded, IsLoading and the
            // Members collection.
            Task.Run(LoadGroupData);

            return false;
        }

        #endregion
        
        public async Task LoadGroupData()
        {
            try
            {
                var populatedGroup = await _studioViewModel.GetGroup(GroupName, _projectId);
                // The collection and flag changes are marshalled to the main thread, because this
                // method runs off it.
                MainThreadInvoker.BeginInvoke(new Action(() =>
                {
                    Members.AddRange(populatedGroup.GroupMembers.Select(member => new DomainEmail(member.Email)));

                    if (AreAllSelected.GetValueOrDefault())
                    {
                        SelectAllGroupMembers();
                    }

                    IsLoaded = true;
                    IsLoading = false;
                }));
            }
            catch (Exception e)
            {
                // On failure IsLoaded stays false, so a later expand or select-all tries the load
                // again. The select-all tick is cleared.
                MainThreadInvoker.BeginInvoke(new Action(() =>
                {
                    IsLoading = false;
                    AreAllSelected = false;
                }));

                _logger.Error(e.ToString());
            }
        }
    }
}
