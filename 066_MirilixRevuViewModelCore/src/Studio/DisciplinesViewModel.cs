/*
 * Keeps a discipline filter for an explorer view, made of one "All" item plus one item per
 * discipline. Its selection rules keep either All or at least one discipline selected. Every
 * item's IsSelectedChanged goes to OnItemSelected, which enforces those rules and raises
 * FilterUpdated. _update makes that handler ignore events while SelectAll and UnselectAll change
 * selections themselves. GetFilter turns the current selection into a predicate over studio items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using EventArgs = System.EventArgs;
    public class DisciplinesViewModel : ViewModel, IDisciplineCollectionViewModel, IExplorerFilter
    {
        private List<IDisciplineItemViewModel> _items;
        private IEnumerable<IDisciplineItemViewModel> _allItemCollection;
        private IEnumerable<DrawingDisciplineInfo> _disciplines;
        /// <summary>
        /// OnItemSelected returns early while this is running, so changes made here don't re-enter
        /// the selection rules.
        /// </summary>
        private readonly Transaction _update = new Transaction();

        private IEnumerable<DrawingDisciplineInfo> Disciplines => _disciplines ?? new List<DrawingDisciplineInfo>();

        private IDisciplineItemViewModel AllItem => AllItemCollection.FirstOrDefault();

        public IEnumerable<IDisciplineItemViewModel> AllItemCollection => _allItemCollection ?? new List<IDisciplineItemViewModel>();

        public IEnumerable<IDisciplineItemViewModel> Items => _items ?? new List<IDisciplineItemViewModel>();

        public DisciplinesViewModel(IEnumerable<DrawingDisciplineInfo> disciplines = null)
        {
            UpdateDisciplines(disciplines);
        }

        public void UpdateDisciplines(IEnumerable<DrawingDisciplineInfo> newDisciplines)
        {
            // Captured before rebuilding so selections survive a refresh, matched by discipline id
            // rather than by item instance.
            var old = _items ?? new List<IDisciplineItemViewModel>();

            _disciplines = newDisciplines;

            _allItemCollection = new List<IDisciplineItemViewModel> { CreateAllItem() };
            _items = CreateItems();

            var isSelected = false;

            var oldSelection = new HashSet<int>(old.Where(i => i.IsSelected).Select(i => i.Discipline));
            if (oldSelection.Any())
            {
                // Each restored item raises IsSelectedChanged, so OnItemSelected runs once per
                // item and raises FilterUpdated. If none of the old ids exist in the new list,
                // nothing is selected here and All is chosen below.
                foreach (var item in _items.Where(i => oldSelection.Contains(i.Discipline)))
                {
                    item.IsSelected = true;
                    isSelected = true;
                }
            }

            if (!isSelected)
            {
                SelectAll();
            }

            RaisePropertyChanged(nameof(AllItemCollection));
            RaisePropertyChanged(nameof(Items));
        }

        private void SelectAll()
        {
            using (_update.Start())
            {
                // Discipline items are cleared so All is the only selection.
                AllItem.IsSelected = true;
                foreach (var discipline in Items)
                {
                    if (discipline != AllItem)
                    {
                        discipline.IsSelected = false;
                    }
                }
            }
            FilterUpdated?.Invoke();
        }

        private void UnselectAll()
        {
            using (_update.Start())
            {
                // Only All is cleared, and discipline items keep their state, so the discipline
                // that just changed becomes the selection.
                AllItem.IsSelected = false;
            }
            FilterUpdated?.Invoke();
        }

        private IDisciplineItemViewModel CreateAllItem()
        {
            // Id -1 marks the All item. Its count is the total across disciplines: 3 and 5 sheets
            // give 8.
            var allItem = new DisciplineItemViewModel(-1, CoreLoc.Translated.StrAll, Disciplines.Sum(d => d.SheetsCount));
            allItem.IsSelectedChanged += OnItemSelected;
            return allItem;
        }

        private List<IDisciplineItemViewModel> CreateItems()
        {
            var result = new List<IDisciplineItemViewModel>();
            foreach (var disc in Disciplines.OrderBy(x => x.Position))
            {
                var localizedDiscipline = LocalizedDisciplineTitleLookup.GetLocalizedDiscipline(disc.Id, disc.Title);
                var item = new DisciplineItemViewModel(disc.Id, localizedDiscipline, disc.SheetsCount) { IsSelected = false };
                item.IsSelectedChanged += OnItemSelected;

                result.Add(item);
            }
            return result;
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            if (_update.IsRunning)
            {
                return;
            }

            // All was on, so either the user just picked All, which clears the rest, or a
            // discipline changed, which drops All.
            if (AllItem.IsSelected)
            {
                if (sender == AllItem)
                {
                    SelectAll();
                }
                else
                {
                    UnselectAll();
                }
                return;
            }

            // Unchecking the last discipline, or unchecking All with nothing else checked, falls
            // back to All, so the filter never ends up empty.
            if (!Items.Any(i => i.IsSelected))
            {
                SelectAll();
            }
            else
            {
                FilterUpdated?.Invoke();
            }
        }

        public bool FilterToggle => !AllItem.IsSelected;

        public Func<IStudioItemViewModel, bool> GetFilter()
        {
            var allSelected = AllItem.IsSelected;
            // The selection is copied now, so later changes need a new GetFilter call.
            var selectedDisciplines = Items.Where(i => i.IsSelected).Select(i => i.Discipline).ToList();

            // Items that are not drawing items give null and match no discipline, so they pass
            // only when All is selected.
            return item => allSelected || selectedDisciplines.Any(d => d == (item as IDrawingItemViewModel)?.Discipline);
        }

        public event Action FilterUpdated;
    }
}
