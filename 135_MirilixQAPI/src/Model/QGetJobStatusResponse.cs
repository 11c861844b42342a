namespace Mirilix.Q.API.Model
{
    /// <summary>
    /// Reply holding a job's status as a raw int; read the inherited error fields alongside it.
    /// </summary>
    public class QGetJobStatusResponse : QClientResponse
    {
        #region Protected Fields

        /// <summary>
        /// Job status. Check Result Code for error code
        /// </summary>
        private int status;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets job status. Check Result Code for error code
        /// </summary>
        public int Status
        {
            get
            {
                return status;
            }
            // Stored unchecked; any int is accepted.
            set
            {
                status = value;
            }
        }

        #endregion
    }
}
