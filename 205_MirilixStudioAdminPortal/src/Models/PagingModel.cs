/*
 * Implements IPagable with settable paging state plus derived neighbour pages; PageNumber drives
 * the record arithmetic in HasNext and HasPrevious, while DisplayedPageNumber only feeds the
 * display neighbours, and none of these values are clamped.
 */
using Mirilix.Studio.Data;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class PagingModel : IPagable
    {
        public PagingModel()
        {
        }

        public bool SortAscending { get; set; }

        public int ApproximateTotal { get; set; }

        public int DisplayedPageNumber { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public int NextPageDisplay
        {
            get
            {
                return DisplayedPageNumber + 1;
            }
        }

        /// <summary>
        /// Not clamped: a DisplayedPageNumber of 0 gives -1 here.
        /// </summary>
        public int PrevPageDisplay
        {
            get
            {
                return DisplayedPageNumber - 1;
            }
        }

        public virtual int NextPageNumber
        {
            get
            {
                return PageNumber + 1;
            }
            // Assigned values are discarded, so the getter always derives from PageNumber unless a
            // subclass overrides it.
            set
            {
                //dummy setter
            }
        }

        public virtual int PreviousPageNumber
        {
            get
            {
                return PageNumber - 1;
            }
            set
            {
                //dummy setter
            }
        }

        /// <summary>
        /// For example, with PageNumber 0 and PageSize 10, nextPage is 11, so this is true only
        /// when ApproximateTotal is at least 11.
        /// </summary>
        public virtual bool HasNext
        {
            get
            {
                int nextPage = (NextPageNumber) * PageSize + 1;
                return nextPage <= ApproximateTotal;
            }
        }

        public virtual bool HasPrevious
        {
            get
            {
                // Example with PageSize 10: PageNumber 1 gives 1, so true; PageNumber 0 gives -9,
                // so false. With PageSize 0 the result is 1, so it is always true.
                int prevPage = PreviousPageNumber * PageSize + 1;
                return prevPage > 0;
            }
        }

        public string SortKey { get; set; }

        public UserFilterEnu FilterMode { get; set; }
    }
}
