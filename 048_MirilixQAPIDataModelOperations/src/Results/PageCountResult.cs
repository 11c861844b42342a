using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    /// <summary>
    /// Stores the page count of the document returned by GetPageCount.
    /// </summary>
    public class PageCountResult : JobResult
    {
        /// <summary>
        /// Private field representing the page count.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// Gets or sets the page count.
        /// </summary>
        public int PageCount
        {
            // The value is stored as given. Nothing is checked, including zero or negative counts.
            get { return this.pageCount; }
            set { this.pageCount = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageCountResult"/> class.
        /// </summary>
        public PageCountResult()
            : base()
        {

        }
    }
}
