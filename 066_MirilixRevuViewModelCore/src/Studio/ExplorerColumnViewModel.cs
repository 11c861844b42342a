/*
 * Describes one column of an item explorer. Subclasses supply the key, the header and the
 * ascending and descending comparers. The column itself holds bindable state: visibility,
 * position, sort flag, sort direction, and the click and context-menu commands. Each of these
 * raises a change notification only when its value actually changes. GetComparer combines the sort
 * flag and the direction to pick the comparer a sort uses. Async columns are marked by
 * IsAsyncValue and load per item through LoadAsyncValue, which by default returns no task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using ViewModel = ViewModel;
    public class ExplorerColumnViewModel : ViewModel, IExplorerColumnViewModel
    {
        private IBBCommand _clickCommand = null;
        
        private IBBCommand _contextMenuCommand = null;

        private bool _isVisible = false;

        private int _displayIndex;

        private SortDirections _sortDirection;

        private bool _isSortedBy = false;

        public ExplorerColumnViewModel()
        {
            // Goes through the setter, and the field starts at 0, so this raises a DisplayIndex
            // notification. A subclass that overrides DisplayIndex has its override run here,
            // before its own constructor body.
            this.DisplayIndex = 2;
        }

        public virtual ColumnKeys Key => default(ColumnKeys);

        public virtual string Header => null;

        public virtual string ToolTip => CoreLoc.Translated.StrRightClickToShowHideColumns;

        public virtual bool IsAsyncValue => false;

        /// <summary>
        /// Get-only auto-properties, so both stay null unless a subclass overrides them. A sorted
        /// column then gets null from GetComparer.
        /// </summary>
        protected virtual IComparer<IStudioItemViewModel> AscendingComparer { get; }
        
        protected virtual IComparer<IStudioItemViewModel> DescendingComparer { get; }

        public virtual bool CanHide => true;

        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.RaisePropertyChanged(nameof(this.IsVisible));
                }
            }
        }

        public virtual int DisplayIndex
        {
            get
            {
                return this._displayIndex;
            }
            set
            {
                if (this._displayIndex != value)
                {
                    this._displayIndex = value;
                    this.RaisePropertyChanged(nameof(this.DisplayIndex));
                }
            }
        }

        public bool IsSortedBy
        {
            get
            {
                return this._isSortedBy;
            }
            set
            {
                if (this._isSortedBy != value)
                {
                    this._isSortedBy = value;
                    this.RaisePropertyChanged(nameof(this.IsSortedBy));
                }
            }
        }

        public SortDirections SortDirection
        {
            get
            {
                return this._sortDirection;
            }
            set
            {
                if (this._sortDirection != value)
                {
                    this._sortDirection = value;
                    this.RaisePropertyChanged(nameof(this.SortDirection));
                }
            }
        }

        public IBBCommand ClickCommand
        {
            get
            {
                return this._clickCommand;
            }
            set
            {
                // Commands are compared by reference, so reassigning the same command instance
                // raises nothing.
                if (!ReferenceEquals(this._clickCommand, value))
                {
                    this._clickCommand = value;
                    this.RaisePropertyChanged(nameof(this.ClickCommand));
                }
            }
        }

        public IBBCommand ContextMenuCommand
        {
            get
            {
                return this._contextMenuCommand;
            }
            set
            {
                if (!ReferenceEquals(this._contextMenuCommand, value))
                {
                    this._contextMenuCommand = value;
                    this.RaisePropertyChanged(nameof(this.ContextMenuCommand));
                }
            }
        }

        /// <summary>
        /// Returns null rather than a completed task, so the base column supplies nothing to await.
        /// </summary>
        public virtual Task LoadAsyncValue(IStudioItemViewModel item)
        {
            return null;
        }


        /// <summary>
        /// Example: with IsSortedBy false the result is null, whatever the direction. With
        /// IsSortedBy true and Ascending the result is AscendingComparer. With IsSortedBy true and
        /// any other direction value the result is DescendingComparer.
        /// </summary>
        public virtual IComparer<IStudioItemViewModel> GetComparer()
        {
            if (!this.IsSortedBy)
            {
                return null;
            }
            else if (this.SortDirection != SortDirections.Ascending)
            {
                return this.DescendingComparer;
            }
            else
            {
                return this.AscendingComparer;
            }
        }
    }
}
