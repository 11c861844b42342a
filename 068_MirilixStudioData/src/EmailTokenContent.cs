using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Descrbes the contract for email tokens used during account activation and password restoration
    /// </summary>
    [Serializable]
    public class EmailTokenContent
    {
        /// <summary>
        /// The ID of the user the token was issued to
        /// </summary>
        public Int32 UserID { get; set; }

        /// <summary>
        /// The email address for which the token was issued
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// The date and time for which the token expires
        /// </summary>
        public DateTime Expires { get; set; }

        /// <summary>
        /// The determined function of the token
        /// </summary>
        public EmailAction Action { get; set; }
    }
}
