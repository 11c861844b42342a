using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
	/// <summary>
	/// A collection of files that can be sorted
	/// on a number of columns.
	/// </summary>
	/// <seealso cref="System.Collections.ObjectModel.ReadOnlyObservableCollection&lt;DradeZa.IPageRangeDocItem&gt;" />
	public class FileSelectorCollection : SortableReadOnlyObservableCollectionWithCollectionChanged<IPageRangeDocItem>
	{
		#region Fields
		public IBBCommand SortCommand { get; }
		public IBBCommand SortDateCommand { get; }
		public IBBCommand SortFileSizeCommand { get; }
		public IBBCommand SortPathCommand { get; }
        private SortDirections? _sortDirection;
		private FileSelectorSortColumn _sortColumn;
		#endregion

		/// <summary>
		/// Creates a FileSelectorCollection around a RangedObservableCollection
		/// </summary>
		/// <param name="list">RangedObservableCollection</param>
		public FileSelectorCollection(RangeObservableCollection<IPageRangeDocItem> list) : base(list)
		{
			SortCommand = new RelayCommand<object>(
				e =>
				{
                    // Clicking the same column while ascending switches to descending. A different
                    // column, a descending state, or a null direction after Move starts ascending
                    // again.
                    if (SortDirection.HasValue && SortDirection.Value == SortDirections.Ascending && SortColumn == FileSelectorSortColumn.Text)
                        SortDirection = SortDirections.Descending;
					else
                        SortDirection = SortDirections.Ascending;
					// Direction and column are set before sorting because the comparers read
					// SortDirection on every comparison.
					SortColumn = FileSelectorSortColumn.Text;
					Sort(CompareItems);
				});

			SortDateCommand = new RelayCommand<object>(
				e =>
				{
                    if (SortDirection.HasValue && SortDirection.Value == SortDirections.Ascending && SortColumn == FileSelectorSortColumn.Date)
                        SortDirection = SortDirections.Descending;
					else
                        SortDirection = SortDirections.Ascending;
					SortColumn = FileSelectorSortColumn.Date;
					Sort(CompareItemsByDate);
				});
			
			SortFileSizeCommand = new RelayCommand<object>(
				e =>
				{
                    if (SortDirection.HasValue && SortDirection.Value == SortDirections.Ascending && SortColumn == FileSelectorSortColumn.Size)
                        SortDirection = SortDirections.Descending;
					else
                        SortDirection = SortDirections.Ascending;
					SortColumn = FileSelectorSortColumn.Size;
					Sort(CompareItemsByFileSize);
				});

			SortPathCommand = new RelayCommand<object>(
				e =>
				{
					// A lifted nullable comparison, false when SortDirection is null; same effect
					// as the HasValue checks above.
					if (SortDirection == SortDirections.Ascending && SortColumn == FileSelectorSortColumn.Path)
						SortDirection = SortDirections.Descending;
					else
						SortDirection = SortDirections.Ascending;
					SortColumn = FileSelectorSortColumn.Path;
					Sort(CompareItemsByPath);
				});

		}

		/// <summary>
		/// Gets the current sort direction.
		/// </summary>
		/// <value>
		/// The sort direction.
		/// </value>
        public SortDirections? SortDirection
		{
            get => _sortDirection;
            private set
			{
				// PropertyChanged is raised only on an actual change, so re-sorting by the same
				// settings causes no notification.
				if (value != _sortDirection)
				{
					_sortDirection = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(SortDirection)));
				}
			}
		}

		/// <summary>
		/// Gets the current sort criteria.
		/// </summary>
		/// <value>
		/// The sort column.
		/// </value>
		public FileSelectorSortColumn SortColumn
		{
			get => _sortColumn;
            set
			{
				if (value != _sortColumn)
				{
					_sortColumn = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(SortColumn)));
				}
			}
		}

		/// <summary>
		/// Compares the items by display text.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns></returns>
		private int CompareItems(IPageRangeDocItem x, IPageRangeDocItem y)
		{
				var a = x as PageRangeDocItemWPF;
				var b = y as PageRangeDocItemWPF;

				// Items that are not PageRangeDocItemWPF sort by ShortFileName instead of display
				// text.
				var s1 = a != null ? a.Text : x.ShortFileName;
				var s2 = b != null ? b.Text : y.ShortFileName;

				//Compare the file names alphabetically
				var result = string.Compare(s1, s2, StringComparison.InvariantCultureIgnoreCase);

				//Descending, invert the result.
                if (SortDirection != SortDirections.Ascending)
					return result * -1;

			
			return result;
		}

		/// <summary>
		/// Compares the items by date.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns></returns>
		private int CompareItemsByDate(IPageRangeDocItem x, IPageRangeDocItem y)
		{
			var a = x as PageRangeDocItemWPF;
			var b = y as PageRangeDocItemWPF;

			// Only items that are not PageRangeDocItemWPF ask the file source for the date.
			var d1 = a != null ? a.LastWriteDateTime : x.Document.FileSource.GetLastWriteTime();
			var d2 = b != null ? b.LastWriteDateTime : y.Document.FileSource.GetLastWriteTime();

			//Compare the last write dates
			var result = DateTime.Compare(d1, d2);

			//Descending, invert the result.
            if (SortDirection != SortDirections.Ascending)
				return result * -1;

			return result;
		}

		/// <summary>
		/// Compares the items by file size.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns></returns>
		private int CompareItemsByFileSize(IPageRangeDocItem x, IPageRangeDocItem y)
		{
			var a = x as PageRangeDocItemWPF;
			var b = y as PageRangeDocItemWPF;

            // Items with no document or file source count as size 0, so they come first when
            // ascending.
            var s1 = a?.FileSize ?? x.Document?.FileSource?.GetFileSize() ?? 0;
            var s2 = b?.FileSize ?? y.Document?.FileSource?.GetFileSize() ?? 0;
			var result = s1.CompareTo(s2);

			//Descending, invert the result.
            return SortDirection == SortDirections.Ascending
				? result
				: result * -1;
        }

        /// <summary>
        /// Compares the items by file path.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        private int CompareItemsByPath(IPageRangeDocItem x, IPageRangeDocItem y)
        {
            var a = x as PageRangeDocItemWPF;
            var b = y as PageRangeDocItemWPF;

            // Falls back to FileName when an item is not PageRangeDocItemWPF or has no FullPath.
            var result = string.Compare(a?.FullPath ?? x.FileName, b?.FullPath ?? y.FileName, StringComparison.InvariantCultureIgnoreCase);

            if (SortDirection != SortDirections.Ascending)
                return result * -1;
            
            return result;
        }
        
		/// <inheritdoc />
		public override void Move(int oldIndex, int newIndex)
		{
			base.Move(oldIndex, newIndex);
			// A manual move breaks any column order, so the sort state is cleared and the next
			// column click starts ascending.
			SortColumn = FileSelectorSortColumn.None;
			SortDirection = null;
		}
	}
}
