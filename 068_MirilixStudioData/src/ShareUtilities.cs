/*
 * Builds public share URLs and turns on password protection for a shared item.
 * EnablePasswordProtection sets the flag and stores the hash from the container's credential
 * provider on the entity. It does not save the change.
 */
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Various utilities related to generating and validating share links.
    /// </summary>
    public class ShareUtilities
    {
        public static string GetAbsoluteShareLink(string link)
        {
            // The link is placed after "/share/" on the configured LinkHost, always with the http
            // scheme.
            return string.Format("http://{0}/share/{1}", GlobalSettings.ShareLinkSettings.LinkHost, link);
        }

        public static void EnablePasswordProtection(SharedItem sharedItem, string password)
        {
            var credentialProvider = StudioContainer.Instance.CredentialProvider;
            sharedItem.PasswordProtected = true;
            sharedItem.PasswordHash = credentialProvider.HashPassword(password);
        }
    }
}
