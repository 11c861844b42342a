/*
 * Declares four ways to create an account: from a request, an account name, a SID, or an email and
 * display name. Each returns an int.
 */
using System.Security.Principal;

namespace Mirilix.Studio.Data.Authentication
{
    public interface IAccountCreator
    {
        int CreateAccount(CreateAccountRequest request, bool isMappedAccount);
        int CreateAccount(string userAccountName, string clientIP, string userAgent, string language);
        int CreateAccount(SecurityIdentifier userSid, string clientIP, string userAgent, string language);
        int CreateAccount(string userEmail, string displayName, string clientIP, string userAgent, string language, bool isMappedAccount);
    }
}
