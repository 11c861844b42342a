/*
 * Declares checks for whether an account exists and a way to map one, each keyed by account name
 * or SID.
 */
using System.Security.Principal;

namespace Mirilix.Studio.Data.Authentication
{
    public interface IAccountMapper
    {
        bool AccountExists(string userAccountName);
        bool AccountExists(SecurityIdentifier userSid);
        void MapAccount(string userAccountName);
        void MapAccount(SecurityIdentifier userSid);
    }
}
