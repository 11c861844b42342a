namespace Mirilix.Q.API.Model
{
    /// <summary>
    /// Base for every reply record from the service; derived replies add one payload field and
    /// carry the error code and message from here.
    /// </summary>
    public class QClientResponse
    {
        #region Protected Fields

        /// <summary>
        /// Client Response Error Code
        /// </summary>
        private int errorCode;

        /// <summary>
        /// Client Response Error message
        /// </summary>
        private string errorMsg;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Client Response Error Code
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
            // Stored as given, with no check; any int is accepted, and zero is the default when
            // never set.
            set
            {
                errorCode = value;
            }
        }

        /// <summary>
        /// Gets or sets Client Response Error message
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }

        #endregion
    }
}
