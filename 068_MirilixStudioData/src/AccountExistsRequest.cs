namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Encapsulation of the account exists request.
    /// </summary>
    public class AccountExistsRequest
    {
        /// <summary>
        /// Request to check whether any user has the given email.
        /// </summary>
        private string _userToken;

        /// <summary>
        /// User token given to the client after it begins a session.
        /// </summary>
        public string UserToken
        {
            get
            {
                return this._userToken;
            }
            set
            {
                this._userToken = value;
            }
        }

        /// <summary>
        /// Compared exactly against Users.Email; a null or unmatched email yields false.
        /// </summary>
        private string _userEmail;

        /// <summary>
        /// Email address to check.
        /// </summary>
        public string UserEmail
        {
            get
            {
                return this._userEmail;
            }
            set
            {
                this._userEmail = value;
            }
        }
    }
}
