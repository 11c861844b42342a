using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.Markup.Column
{
    /// <summary>
    /// A row of the manage-columns dialog's display-order list: a column of the markup list, its
    /// type, and whether it is shown. DisplayOrder is the custom column's place in the custom list
    /// (-1 for built-in columns).
    /// </summary>
    public class ColumnListItem : WeakPropertyChangedNotifier, IColumnItem
    {
        private string _text;
        private bool _checked;
        private bool _visible;

        public ColumnListItem(string pText, string pKey, string pDisplayType, bool isCustomColumn, bool pAvailableInMarkupsList, bool pShow, int pDisplayOrder)
        {
            _text = pText;
            Key = pKey;
            Type = pDisplayType;
            BuiltIn = isCustomColumn;
            AvailableInMarkupsList = pAvailableInMarkupsList;
            _checked = pShow;
            _visible = pShow;
            DisplayOrder = pDisplayOrder;
        }

        public string Key { get; }

        /// <summary>
        /// The column's type as the list shows it.
        /// </summary>
        public string Type { get; }

        public bool BuiltIn { get; }

        public bool AvailableInMarkupsList { get; }

        public int DisplayOrder { get; }

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }

        /// <summary>
        /// The row's tick: the column is kept in the list.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    RaisePropertyChanged(nameof(Checked));
                }
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
    }
}
