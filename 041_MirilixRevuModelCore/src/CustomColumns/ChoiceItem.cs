// Its users: ChoiceItemCollection (default-per-subject rule, sorting, UpdatePrecision, Clone), 189's
// CustomColumnPDFDataConverter (reads and creates items) and 066's
// AddModifyChoiceItemViewModel/CreateCustomColumnChoiceViewModel (create items with the constructor's six or five
// arguments). Precision is the one value changed in place: ChoiceItemCollection. UpdatePrecision relies on each
// item raising PropertyChanged for it.
using Mirilix.Core.Utilities.Events;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    /// <summary>
    /// One option of a choice column: its text, an optional subject (category), an optional number
    /// shown with the column's precision, and whether it is the default of its subject.
    /// </summary>
    public class ChoiceItem : PropertyChangedNotifier
    {
        private int _precision;

        public ChoiceItem(string pItem,
                          string pSubject,
                          bool pHasNumericValue,
                          float pNumericValue,
                          int pPrecision,
                          bool isDefault = false)
        {
            Item = pItem;
            Subject = pSubject;
            HasNumericValue = pHasNumericValue;
            NumericValue = pNumericValue;
            _precision = pPrecision;
            Default = isDefault;
        }

        public string Item { get; }

        public string Subject { get; }

        public bool HasNumericValue { get; }

        public float NumericValue { get; }

        /// <summary>
        /// Decimal places of the column; set in place when the column's precision changes.
        /// </summary>
        public int Precision
        {
            get { return _precision; }
            set
            {
                if (_precision != value)
                {
                    _precision = value;
                    NotifyPropertyChanged(nameof(Precision));
                }
            }
        }

        public bool Default { get; }

        public ChoiceItem Clone()
        {
            return new ChoiceItem(Item, Subject, HasNumericValue, NumericValue, Precision, Default);
        }
    }
}
