namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Signs in from the cache while the server cannot be reached: the user name and password are
    /// checked against the credentials saved at the account's last sign-in online. A user name that
    /// is the key of an account (see ISidToEmailMappingService) stands for that account's e-mail. On
    /// success the credentials take the account's e-mail, which keys everything cached for it.
    /// </summary>
    public class SignInService
    {
        private readonly ISidToEmailMappingService emailMap;
        private readonly ICredentialsProvider credentials;
        private readonly IStudioCacheService cache;

        public SignInService(ISidToEmailMappingService emailMap, ICredentialsProvider credentials, IStudioCacheService cache)
        {
            this.emailMap = emailMap;
            this.credentials = credentials;
            this.cache = cache;
        }

        /// <summary>
        /// False for an empty user name or password, an account with no saved credentials, or a
        /// password other than the saved one.
        /// </summary>
        public bool SignIn(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            var userEmail = emailMap != null && emailMap.Contains(userName) ? emailMap.LookupEmailFrom(userName) : userName;
            if (!cache.VerifyCredentials(userEmail, password))
            {
                return false;
            }

            credentials.Email = userEmail;
            return true;
        }
    }
}
