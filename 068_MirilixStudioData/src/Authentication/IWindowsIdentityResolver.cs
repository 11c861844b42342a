/*
 * Declares directory lookups for Windows users. Settings hold the domain, a principal name and
 * password, the current user entry and whether groups are used. Its methods find a user's
 * directory entry by name or SID and convert search results, entries or principals into a
 * DirectoryEntryDto. Others map between SIDs, GUIDs, emails and NT account names, and check
 * credentials, placement under a configured path, and group membership.
 */
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;


namespace Mirilix.Studio.Data.Authentication
{
    public interface IWindowsIdentityResolver
    {
        string DomainName { get; set; }
        string StudioPrincipalName { get; set; }
        string StudioPrincipalPassword { get; set; }
        DirectoryEntryDto UserEntryDto { get; set; }
        bool UseGroups { get; set; }

        DirectoryEntryDto GetUserDirectoryEntry(string username);
        DirectoryEntryDto ConvertToEntryDto(SearchResult result);
        DirectoryEntryDto ConvertToEntryDto(DirectoryEntry userEntry);
        DirectoryEntryDto ConvertToEntryDto(UserPrincipal userPrincipal);
        DirectoryEntryDto GetUserDirectoryEntry(SecurityIdentifier userSid);
        System.Guid ResolveIdentity(SecurityIdentifier userSid);
        SecurityIdentifier GetUserSid(string userId);
        string GetUserEmail(System.Guid userGuid);
        string GetUserEmail(string userId);
        string GetUserEmail(SecurityIdentifier userSid);
        string GetNTAccountName(SecurityIdentifier userSid);

        bool UserExistsUnderConfiguredPath(System.Guid userGuid);
        bool UserExistsUnderConfiguredPath(string username);
        bool ValidateCredentials(string username, string password);
        bool IsMemberOfAuthorizedGroups(SecurityIdentifier userSid);
    }
}
