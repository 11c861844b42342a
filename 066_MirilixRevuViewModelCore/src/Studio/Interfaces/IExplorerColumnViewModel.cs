using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for the columns to display in the explorer view.  Eg, show a column for Item Information like "Size", "Date Modified", "Tags", etc.
    /// </summary>
    public interface IExplorerColumnViewModel : IViewModel
    {
        /// <summary>
        /// Column placement attribute.  Lower display indices are displayed left.
        /// </summary>
        int DisplayIndex { get; set; }

        /// <summary>
        /// The key type for the column.
        /// </summary>
        ColumnKeys Key { get; }

        /// <summary>
        /// What is displayed as the column title.
        /// </summary>
        string Header { get; }

        /// <summary>
        /// The hover over tooltip that displays descriptive information about the column.
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// If the column must call an async method to get its value.
        /// </summary>
        bool IsAsyncValue { get; }

        /// <summary>
        /// If the column should be allowed to hide.
        /// </summary>
        bool CanHide { get; }

        /// <summary>
        /// If the column is currently being displayed to the user.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// If this column defines the sort direction currently applied to the list.
        /// </summary>
        bool IsSortedBy { get; set; }

        /// <summary>
        /// The sort direction applied to the list.
        /// </summary>
        SortDirections SortDirection { get; set; }

        /// <summary>
        /// The Action to perform when header clicked.
        /// </summary>
        IBBCommand ClickCommand { get; set; }

        /// <summary>
        /// The Action to get the context menu.
        /// </summary>
        IBBCommand ContextMenuCommand { get; set; }

        /// <summary>
        /// Set the value for the item so that it can get it
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Task LoadAsyncValue(IStudioItemViewModel item);

        /// <summary>
        /// Get a comparer for sorting list items by this column.
        /// </summary>
        /// <returns></returns>
        IComparer<IStudioItemViewModel> GetComparer();
    }
}
