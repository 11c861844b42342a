using System;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// One value a markup column can be filtered on: the value the filter compares, the text the
    /// value list shows for it, and whether it is ticked.
    /// </summary>
    public abstract class FilterViewModel : ViewModel
    {
        private bool _isSelected;

        protected FilterViewModel(object pFilterValue, string pDisplayText, bool pForceReadOnly)
        {
            FilterValue = pFilterValue;
            // A blank value is listed under the translated "blank" label, which the custom filter
            // turns back into an empty value.
            DisplayText = FilterCondition.IsFilterValueBlank(pFilterValue) ? CoreLoc.Translated.FilterBlank : (pDisplayText ?? Convert.ToString(pFilterValue));
            IsReadOnly = pForceReadOnly;
        }

        public object FilterValue { get; }

        public string DisplayText { get; }

        public bool IsReadOnly { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
