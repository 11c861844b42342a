using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    /// <summary>
    /// Stores the page size returned by GetPageSize.
    /// </summary>
    public class PageSizeResult : JobResult
    {
        /// <summary>
        /// Private field representing the page size of the overall document -- set by the indices.
        /// </summary>
        private PageSize pageSize;

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        public PageSize PageSize
        {
            get { return this.pageSize; }
            set { this.pageSize = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageSizeResult"/> class.
        /// </summary>
        public PageSizeResult()
            : base()
        {
            // Created up front so callers can fill in the size fields without first checking for
            // null.
            this.PageSize = new PageSize();
        }
    }
}
