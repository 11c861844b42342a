/*
 * Holds one discipline entry of a selection list: an id, a display name that includes its sheet
 * count, and a selection flag. Only real changes to that flag raise both a property notification
 * and IsSelectedChanged, so an owner can react.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class DisciplineItemViewModel : ViewModel, IDisciplineItemViewModel
    {
        public event EventHandler IsSelectedChanged;

        private int _discipline;
        private int _sheetCount;
        private string _name;
        private bool _isSelected;
        public string Name
        {
            get => _name;
        }
        public int Discipline
        {
            get => _discipline;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Only an actual change notifies, so setting the same value twice raises nothing.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                    RaiseIsSelectedChanged();
                }
            }
        }

        /// <summary>
        /// The title "Civil" with 12 sheets gives the name "Civil (12)". Setting _isSelected
        /// directly here raises no events.
        /// </summary>
        public DisciplineItemViewModel(int pDiscipline, string pDisciplineTitle, int pSheetCount, bool pIsSelected = false)
        {
            _discipline = pDiscipline;
            _sheetCount = pSheetCount;
            _name = $"{pDisciplineTitle} ({pSheetCount})";
            _isSelected = pIsSelected;
        }

        protected void RaiseIsSelectedChanged()
        {
            IsSelectedChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
