using System;

namespace Mirilix.Studio.AdminPortal.Models
{
    /// <summary>
    /// Shared contract for page-number and offset paging. For offset paging NextPageNumber and
    /// PreviousPageNumber hold offsets, so views show NextPageDisplay and PrevPageDisplay instead.
    /// </summary>
    public interface IPagable
    {
        /// <summary>
        /// TRUE if this PagingModel has another model after it
        /// </summary>
        Boolean HasNext { get; }

        /// <summary>
        /// TRUE if this PagingModel has a model before it
        /// </summary>
        Boolean HasPrevious { get; }

        /// <summary>
        /// Whether or not the sorted data is in an ascending or descending order
        /// </summary>
        Boolean SortAscending { get; set; }

        /// <summary>
        /// The exact or approximate number of records available after filtering
        /// </summary>
        Int32 ApproximateTotal { get; set; }

        /// <summary>
        /// The page number this model is associated with
        /// </summary>
        Int32 DisplayedPageNumber { get; set; }

        /// <summary>
        /// Gets the next page offset (for offset based paging) or next page number (for page based paging)
        /// </summary>
        Int32 NextPageNumber { get; set; }

        /// <summary>
        /// Gets the next page number (regardless of it being offset or page based)
        /// </summary>
        Int32 NextPageDisplay { get; }

        /// <summary>
        /// Gets the current page number (always a page number)
        /// </summary>
        Int32 PageNumber { get; set; }

        /// <summary>
        /// Gets the current page size (the number of elements to appear in each 'page' of result sets)
        /// </summary>
        Int32 PageSize { get; set; }

        /// <summary>
        /// Gets the current page number (always a page number)
        /// </summary>
        Int32 PrevPageDisplay { get; }

        /// <summary>
        /// Gets the previous page offset (for offset based paging) or previous page number (for page based paging)
        /// </summary>
        Int32 PreviousPageNumber { get; set; }

        /// <summary>
        /// Gets the property that the current result set is sorted by
        /// </summary>
        String SortKey { get; set; }

        /// <summary>
        /// Gets the type of user filtering being applied
        /// </summary>
        UserFilterEnu FilterMode { get; set; }
    }
}
