using System.Collections.Generic;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Columns;

namespace Mirilix.Windows.Dialogs.Markup.Column
{
    /// <summary>
    /// A working copy of one custom column in the manage-columns dialog until the changes are
    /// saved. A column of the document starts clean; a column added in the dialog has no
    /// BSIColumnItem yet and starts dirty; every change marks it dirty.
    /// </summary>
    public class BSIUserDefinedItemListItem : WeakPropertyChangedNotifier
    {
        private string _text;
        private string _itemName;
        private BSIColumnItem.BSIColumnItemType _type;
        private Dictionary<string, string> _data;
        private bool _willAdjustForMinMaxRange;
        private int _stateImageIndex = -1;
        private string _toolTipText = string.Empty;

        public BSIUserDefinedItemListItem(BSIColumnItem pItem)
        {
            BSIColumnItem = pItem;
            LoadStatus = DialogManageColumnsV2ViewModel.BSIColumnItemLoadStatus.Loaded;
            _itemName = pItem.Name;
            _text = pItem.Name;
            _type = pItem.Type;
            _data = pItem.GetData();
            Dirty = false;
        }

        public BSIUserDefinedItemListItem(string pName, BSIColumnItem.BSIColumnItemType pType, Dictionary<string, string> pData)
        {
            BSIColumnItem = null;
            LoadStatus = DialogManageColumnsV2ViewModel.BSIColumnItemLoadStatus.Added;
            _itemName = pName;
            _text = pName;
            _type = pType;
            _data = pData;
            Dirty = true;
        }

        public BSIColumnItem BSIColumnItem { get; }

        public DialogManageColumnsV2ViewModel.BSIColumnItemLoadStatus LoadStatus { get; }

        public bool Dirty { get; set; }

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

        public string ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                Dirty = true;
                RaisePropertyChanged(nameof(ItemName));
            }
        }

        public BSIColumnItem.BSIColumnItemType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                Dirty = true;
                RaisePropertyChanged(nameof(Type));
            }
        }

        public Dictionary<string, string> Data
        {
            get { return _data; }
            set
            {
                _data = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// True when saving the column is to bring the markups' values within its minimum and
        /// maximum.
        /// </summary>
        public bool WillAdjustForMinMaxRange
        {
            get { return _willAdjustForMinMaxRange; }
            set
            {
                if (_willAdjustForMinMaxRange != value)
                {
                    _willAdjustForMinMaxRange = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// The row's warning image (0), or none (-1).
        /// </summary>
        public int StateImageIndex
        {
            get { return _stateImageIndex; }
            set
            {
                if (_stateImageIndex != value)
                {
                    _stateImageIndex = value;
                    RaisePropertyChanged(nameof(StateImageIndex));
                }
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                if (_toolTipText != value)
                {
                    _toolTipText = value;
                    RaisePropertyChanged(nameof(ToolTipText));
                }
            }
        }
    }
}
