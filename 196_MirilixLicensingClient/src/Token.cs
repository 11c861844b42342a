using System;
using Mirilix.Licensing.Client.TokenProviders;

namespace Mirilix.Licensing.Client
{
    /// <summary>
    /// Class for containing the token and answering whether the token is valid.
    /// </summary>
    public class Token
    {
        private readonly object _tokenLock = new object();
        public string AccessToken { get; private set; }
        public string TokenType { get; set; }
        public DateTimeOffset Expiration { get; private set; }

        public bool IsTokenValid()
        {
            lock (_tokenLock)
            {
                // subtracting 5 minutes to provide a buffer so the token is less likely to expire when we request it
                // so if the token is expired or already will expire in the next 5 minutes we will return false, asking for a new token
                bool emptyToken = !string.IsNullOrWhiteSpace(AccessToken);
                // Five-minute margin: a token expiring at 12:04 is already invalid at 12:00, so a
                // fresh one is fetched before a request can fail mid-flight.
                bool firedInFuture = Expiration > DateTimeOffset.UtcNow.AddMinutes(5);
                // Valid only when the token is non-blank and not within the margin; a new Token
                // starts invalid.
                return emptyToken && firedInFuture;
            }
        }

        public void SetToken(JwtToken jwtToken)
        {
            lock (_tokenLock)
            {
                AccessToken = jwtToken.AccessToken;
                Expiration = jwtToken.ExpiresOn;
            }
        }

        /// <summary>
        /// Copies all three fields under the lock so readers never see an access token paired with
        /// another token's expiry.
        /// </summary>
        public void SetToken(Token token)
        {
            lock (_tokenLock)
            {
                AccessToken = token.AccessToken;
                Expiration = token.Expiration;
                TokenType = token.TokenType;
            }
        }
    }
}
