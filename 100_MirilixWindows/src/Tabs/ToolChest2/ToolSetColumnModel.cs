using System;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// One detail column of the tool chest's details view: which field of a tool set item it shows,
    /// whether it is shown and searched, and its width. The cells of an item read and write the
    /// field through GetFieldData and SetFieldData.
    /// </summary>
    public class ToolSetColumnModel : ViewModel
    {
        private readonly ToolSetColumnManager _manager;
        private Boolean _isVisible = true;
        private Double _width;

        public ToolSetColumnModel(ToolSetColumnManager pManager, ToolSetColumnEnum pColumnType)
        {
            _manager = pManager;
            ColumnType = pColumnType;
        }

        /// <summary>
        /// The field of the item this column shows
        /// </summary>
        public ToolSetColumnEnum ColumnType { get; }

        public Boolean IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    NotifyVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Hidden columns are not searched.
        /// </summary>
        public Boolean IsSearchable
        {
            get { return _isVisible; }
        }

        /// <summary>
        /// The column's width, set by the manager's BalanceColumnWidths
        /// </summary>
        public Double Width
        {
            get { return _width; }
            internal set
            {
                if (_width != value)
                {
                    _width = value;
                    RaisePropertyChanged(nameof(Width));
                }
            }
        }

        public void NotifyVisibleChanged()
        {
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(IsSearchable));
        }

        /// <summary>
        /// The column's place in the details view, from 1; an item raises ColumnCell1..ColumnCell4
        /// by it.
        /// </summary>
        public Int32 GetIndex()
        {
            return _manager.ToolSetColumns.IndexOf(this) + 1;
        }

        public String GetFieldData(AToolSetItemModel pItem)
        {
            switch (ColumnType)
            {
                case ToolSetColumnEnum.Subject:
                    return pItem.Subject;
                case ToolSetColumnEnum.Comment:
                    return pItem.Comment;
                case ToolSetColumnEnum.Label:
                    return pItem.Label;
                case ToolSetColumnEnum.Layer:
                    return pItem.Layer;
            }
            return String.Empty;
        }

        public void SetFieldData(AToolSetItemModel pItem, String pValue)
        {
            if (!CanEdit(pItem))
            {
                return;
            }
            switch (ColumnType)
            {
                case ToolSetColumnEnum.Subject:
                    pItem.Subject = pValue;
                    break;
                case ToolSetColumnEnum.Comment:
                    pItem.Comment = pValue;
                    break;
                case ToolSetColumnEnum.Label:
                    pItem.Label = pValue;
                    break;
                case ToolSetColumnEnum.Layer:
                    pItem.Layer = pValue;
                    break;
            }
        }

        /// <summary>
        /// Cells of items without a markup are read-only.
        /// </summary>
        public Boolean CanEdit(AToolSetItemModel pItem)
        {
            return ColumnType != ToolSetColumnEnum.All && pItem?.PrimaryAnnotation is DradeZa.Annotations.AnnotationMarkup;
        }
    }
}
