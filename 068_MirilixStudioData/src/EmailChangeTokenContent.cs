using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Entity used to pass encoded email change tokens
    /// </summary>
    [Serializable]
    public class EmailChangeTokenContent
    {
        /// <summary>
        /// The ID of the user the token was issued to
        /// </summary>
        public Int32 UserID { get; set; }

        /// <summary>
        /// The previous email address
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// The date and time for which the token expires
        /// </summary>
        public DateTime Expires { get; set; }

        /// <summary>
        /// The new email address
        /// </summary>
        public String NewEmail { get; set; }
    }
}
