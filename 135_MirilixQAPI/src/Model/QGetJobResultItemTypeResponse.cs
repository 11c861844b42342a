using System;

namespace Mirilix.Q.API.Model
{
    /// <summary>
    /// Reply giving the result item type of a job; read the inherited error fields alongside the
    /// type.
    /// </summary>
    public class QGetJobResultItemTypeResponse : QClientResponse
    {
        #region Protected Fields

        /// <summary>
        /// Type of the job result for the specified job result. Check Result Code for error code.
        /// </summary>
        private string resultItemType;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Type of the job result for the specified job result. Check Result Code for error code.
        /// </summary>
        public string ResultItemType
        {
            get
            {
                return resultItemType;
            }
            // Stored as given; may stay null when never set.
            set
            {
                resultItemType = value;
            }
        }

        #endregion
    }
}
