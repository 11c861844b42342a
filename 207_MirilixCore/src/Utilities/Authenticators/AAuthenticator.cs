namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Base of the OpenID sign-in authenticators: holds the signed-in user's token, null until a
    /// sign-in has given one.
    /// </summary>
    public abstract class AAuthenticator
    {
        /// <summary>
        /// The client registration read from the registry (OpenIDClientId, OpenIDSecret); null where it is not set.
        /// </summary>
        public class Settings
        {
            public string ClientId { get; set; }
            public string Secret { get; set; }
        }

        public UserTokenResult TokenResult { get; protected set; }
    }
}
