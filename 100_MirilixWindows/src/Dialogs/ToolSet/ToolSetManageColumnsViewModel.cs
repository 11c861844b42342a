using System;
using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Tabs.ToolChest2;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The tool chest's details columns dialog: which of the columns are shown and in what order.
    /// OK hands both to the column manager; Cancel leaves the columns as they were.
    /// </summary>
    public class ToolSetManageColumnsViewModel : WindowViewModel
    {
        private readonly ToolSetColumnManager _columnManager;
        private ToolSetManageColumnItem _selectedColumn;

        public ToolSetManageColumnsViewModel(ToolSetColumnManager pColumnManager)
        {
            _columnManager = pColumnManager;
            Columns = new ObservableCollection<ToolSetManageColumnItem>(
                pColumnManager.ToolSetColumns.Select(c => new ToolSetManageColumnItem(c)));
            MoveUpCommand = new RelayCommand<object>(o => Move(-1), o => CanMove(-1));
            MoveDownCommand = new RelayCommand<object>(o => Move(1), o => CanMove(1));
        }

        public override string Title => CoreLoc.Translated.StrManageColumns;

        /// <summary>
        /// The columns in display order, each with its shown state as edited here.
        /// </summary>
        public ObservableCollection<ToolSetManageColumnItem> Columns { get; }

        public ToolSetManageColumnItem SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                if (_selectedColumn != value)
                {
                    _selectedColumn = value;
                    RaisePropertyChanged(nameof(SelectedColumn));
                    MoveUpCommand.RaiseCanExecuteChanged();
                    MoveDownCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public RelayCommand<object> MoveUpCommand { get; }

        public RelayCommand<object> MoveDownCommand { get; }

        private bool CanMove(int pOffset)
        {
            int index = Columns.IndexOf(_selectedColumn);
            return index >= 0 && index + pOffset >= 0 && index + pOffset < Columns.Count;
        }

        private void Move(int pOffset)
        {
            if (!CanMove(pOffset))
            {
                return;
            }
            int index = Columns.IndexOf(_selectedColumn);
            Columns.Move(index, index + pOffset);
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        protected override void OnOkExecute(object arg)
        {
            foreach (ToolSetManageColumnItem item in Columns)
            {
                item.Column.IsVisible = item.IsVisible;
            }
            _columnManager.SetColumnOrder(Columns.Select(item => item.Column).ToList());
            base.OnOkExecute(arg);
        }
    }

    /// <summary>
    /// A row of the columns dialog: a column, its name and whether it is to be shown.
    /// </summary>
    public class ToolSetManageColumnItem : ViewModel
    {
        private Boolean _isVisible;

        public ToolSetManageColumnItem(ToolSetColumnModel pColumn)
        {
            Column = pColumn;
            _isVisible = pColumn.IsVisible;
        }

        public ToolSetColumnModel Column { get; }

        public String Name
        {
            get
            {
                switch (Column.ColumnType)
                {
                    case ToolSetColumnEnum.Subject:
                        return CoreLoc.Translated.StrSubject;
                    case ToolSetColumnEnum.Comment:
                        return CoreLoc.Translated.StrComment;
                    case ToolSetColumnEnum.Label:
                        return CoreLoc.Translated.StrLabel;
                    case ToolSetColumnEnum.Layer:
                        return CoreLoc.Translated.StrLayer;
                    default:
                        return Column.ColumnType.ToString();
                }
            }
        }

        public Boolean IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }
    }
}
