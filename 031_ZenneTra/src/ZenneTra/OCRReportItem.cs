using System;

namespace ZenneTra
{
    /// <summary>
    /// This class stores information about an error that occured during the conversion process.
    /// </summary>
    public class OCRReportItem
    {
        protected int error;
        protected string errorMessage = String.Empty;
        /// <summary>
        /// -1 means no specific page.
        /// </summary>
        protected int pageIndex = -1;
        protected string documentName = String.Empty;

        /// <summary>
        /// Ctor
        /// </summary>
        public OCRReportItem()
        {
        }

        /// <summary>
        /// Gets or sets the error message
        /// </summary>
        public String ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the page index
        /// </summary>
        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                pageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the document name
        /// </summary>
        public String DocumentName
        {
            get
            {
                return documentName;
            }
            set
            {
                documentName = value;
            }
        }

        /// <summary>
        /// Gets or sets the error
        /// </summary>
        public int Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }
    }
}
