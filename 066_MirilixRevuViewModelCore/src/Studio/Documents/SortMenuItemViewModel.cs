/*
 * Represents one sort choice for an explorer column. The item shows the column header as its text
 * and tooltip, and shows an arrow icon only when that column is the current sort key. Executing it
 * hands the column object to a caller-supplied callback, which decides how the sort order changes.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class SortMenuItemViewModel : AMenuItemViewModel
    {
        readonly Action<object> _onColumnClicked;
        readonly IExplorerColumnViewModel _column;


        public SortMenuItemViewModel(IExplorerColumnViewModel pColumn, Action<object> pOnColumnClicked)
        {
            // The column must not be null because Icon reads it without a null check. The callback
            // is stored unchecked.
            _column = pColumn ?? throw new ArgumentNullException(nameof(pColumn));
            _onColumnClicked = pOnColumnClicked;
        }

        public override string Text => _column?.Header;

        /// <summary>
        /// A column sorted Ascending gets the up image, and a column sorted in any other direction
        /// gets the down image. An unsorted column gets no icon.
        /// </summary>
        public override string Icon => _column.IsSortedBy
            ? _column.SortDirection == Mirilix.Studio.Client.SDK.Projects.SortDirections.Ascending
                ? CoreLoc.Const.StrSortUpImage
                : CoreLoc.Const.StrSortDownImage
            : null;

        public override string ToolTip => _column?.Header;

        public override bool IsVisibleWhenDisabled => false;

        protected override bool OnCanExecute(object obj)
        {
            return true;
        }

        protected override void OnExecute(object obj)
        {
            // The column object itself, rather than its header, is the callback's argument.
            _onColumnClicked(_column);
        }
    }
}
