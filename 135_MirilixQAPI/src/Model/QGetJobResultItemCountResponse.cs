namespace Mirilix.Q.API.Model
{
    /// <summary>
    /// Reply giving how many result items a job produced; read the inherited error fields alongside
    /// the count.
    /// </summary>
    public class QGetJobResultItemCountResponse : QClientResponse
    {
        #region Protected Fields

        /// <summary>
        /// Number of items for the specified job result. Check Result Code for error code
        /// </summary>
        private int resultItemCount;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets number of items for the specified job result. Check Result Code for error code
        /// </summary>
        public int ResultItemCount
        {
            get
            {
                return resultItemCount;
            }
            // Stored unchecked, so a negative value is kept as is.
            set
            {
                resultItemCount = value;
            }
        }

        #endregion
    }
}
