using System.Linq;

namespace Mirilix.Q.API.Model
{
    /// <summary>
    /// Reply from the sign-on call; adds only the token to the shared error fields.
    /// </summary>
    public class QAuthenticationResponse : QClientResponse
    {
        #region Protected Fields

        /// <summary>
        /// Authentication token returned from the sign-on call.
        /// </summary>
        private string authToken;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Authentication token returned from the sign-on call.
        /// </summary>
        public string AuthToken
        {
            get
            {
                return authToken;
            }
            // Stored as given; null stays null, since nothing here checks or trims it.
            set
            {
                authToken = value;
            }
        }

        #endregion
    }
}
