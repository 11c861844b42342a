/*
 * Declares an authenticator that reports its authority and whether the user is authenticated. It
 * issues tokens, creates accounts and updates statistics from the client IP and user agent.
 */
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data.Authentication
{
    public interface IAuthenticator
    {
        SecurityAuthority Authority { get; }
        bool IsAuthenticated();

        string GenerateAuthToken(string clientIP, string userAgent);

        void CreateAccount(string clientIP, string userAgent, string language);
        void UpdateStatistics(string clientIP, string userAgent);
    }

    public enum SecurityAuthority
    { 
        ActiveDirectory = 0,
        Studio
    }
}
