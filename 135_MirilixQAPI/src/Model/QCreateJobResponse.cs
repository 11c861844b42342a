namespace Mirilix.Q.API.Model
{
    /// <summary>
    /// Reply to a create-job call, carrying the new job's id beside the shared error fields.
    /// </summary>
    public class QCreateJobResponse : QClientResponse
    {
        #region Protected Fields

        /// <summary>
        /// Job id generated as a result of this call.
        /// </summary>
        private int id;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Job id generated as a result of this call.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            // Zero is the default when never set.
            set
            {
                id = value;
            }
        }

        #endregion
    }
}
