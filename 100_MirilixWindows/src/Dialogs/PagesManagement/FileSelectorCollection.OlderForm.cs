/*
 * Presents a read-only, sortable view of the file list with two click-to-sort commands, one by
 * display text and one by file size. Each command sorts descending when its column is already
 * ascending and ascending in every other case, sets the column and direction, then sorts with the
 * matching comparer. Both comparers read SortDirection, so it must be set before Sort runs. A
 * manual Move clears the column and the direction, because the order then matches neither sort.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class FileSelectorCollection : SortableReadOnlyObservableCollectionWithCollectionChanged<IPageRangeDocItem>
    {
        private FileSelectorSortColumn _sortColumn;
        /// <summary>
        /// Null means the list is in no sorted order; Move sets it to null.
        /// </summary>
        private SortDirections? _sortDirection;

        public IBBCommand SortCommand
        {
            get;
        }
        public IBBCommand SortFileSizeCommand
        {
            get;
        }

        public FileSelectorCollection(RangeObservableCollection<IPageRangeDocItem> list) : base(list)
        {
            this.SortCommand = new RelayCommand<object>((e) =>
            {
                // Example: the first Text click sorts ascending, the second descending, the third
                // ascending again; switching over from Size always starts ascending.
                if (
                    this.SortDirection == SortDirections.Ascending &&
                    this.SortColumn == FileSelectorSortColumn.Text)
                    this.SortDirection = SortDirections.Descending;
                else
                    this.SortDirection = SortDirections.Ascending;

                // Column and direction are set before sorting because CompareItems reads
                // SortDirection.
                this.SortColumn = FileSelectorSortColumn.Text;
                this.Sort(CompareItems);
            });

            this.SortFileSizeCommand = new RelayCommand<object>((e) =>
            {
                if (
                    this.SortDirection == SortDirections.Ascending &&
                    this.SortColumn == FileSelectorSortColumn.Size)
                    this.SortDirection = SortDirections.Descending;
                else
                    this.SortDirection = SortDirections.Ascending;

                this.SortColumn = FileSelectorSortColumn.Size;
                this.Sort(CompareItemsByFileSize);
            });
        }

 
        #region Properties

        /// <summary>
        /// Changed only by the two commands and by Move; PropertyChanged fires only when the value
        /// actually changes.
        /// </summary>
        public SortDirections? SortDirection
        {
            get
            {
                return _sortDirection;
            }
            private set
            {
                if (value != _sortDirection)
                {
                    _sortDirection = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SortDirection)));
                }
            }
        }
        /// <summary>
        /// Setting this alone does not re-sort the list.
        /// </summary>
        public FileSelectorSortColumn SortColumn
        {
            get
            {
                return _sortColumn;
            }
            set
            {
                if (value != _sortColumn)
                {
                    _sortColumn = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SortColumn)));
                }
            }
        }

        #endregion

        #region Private Methods

        private int CompareItems(IPageRangeDocItem x, IPageRangeDocItem y)
        {
            PageRangeDocItemWPF item1 = x as PageRangeDocItemWPF;
            PageRangeDocItemWPF item2 = y as PageRangeDocItemWPF;

            // A PageRangeDocItemWPF with non-null Text sorts by that text; other items sort by
            // ShortFileName.
            string shortName1 = item1?.Text ?? x.ShortFileName;
            string shortName2 = item2?.Text ?? y.ShortFileName;

            int comparison = string.Compare(shortName1, shortName2, System.StringComparison.InvariantCultureIgnoreCase);

            // Every direction other than Ascending reverses the order by negating the comparison.
            if (this.SortDirection == SortDirections.Ascending)
                return comparison;
            else
                return comparison * -1;
        }
        
        private int CompareItemsByFileSize(IPageRangeDocItem x, IPageRangeDocItem y)
        {
            PageRangeDocItemWPF item1 = x as PageRangeDocItemWPF;
            PageRangeDocItemWPF item2 = y as PageRangeDocItemWPF;

            // A PageRangeDocItemWPF always uses its FileSize; other items query their file source,
            // and an unknown size counts as 0, so those items come first when sorting ascending.
            long size1 = item1?.FileSize ?? x.Document?.FileSource?.GetFileSize() ?? 0;
            long size2 = item2?.FileSize ?? y.Document?.FileSource?.GetFileSize() ?? 0;
            int comparison = size1.CompareTo(size2);

            if (this.SortDirection == SortDirections.Ascending)
                return comparison;
            else
                return comparison * -1;
        }

        /// <summary>
        /// Clearing both values means the next click on either column sorts ascending.
        /// </summary>
        public override void Move(int oldIndex, int newIndex)
        {
            base.Move(oldIndex, newIndex);

            this.SortColumn = FileSelectorSortColumn.None;
            this.SortDirection = null;
        }
        #endregion
    }
}
