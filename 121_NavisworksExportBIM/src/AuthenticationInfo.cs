/*
 * Holds the access token and user identity for one login session; Reset nulls all three in place,
 * so every holder of this instance sees the cleared values.
 */
namespace NavisworksExportBIM
{
    public class AuthenticationInfo
    {
        public string AccessToken { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public AuthenticationInfo(string accessToken, string userId, string userName)
        {
            AccessToken = accessToken;
            UserId = userId;
            UserName = userName;
        }

        public void Reset()
        {
            AccessToken = null;
            UserId = null;
            UserName = null;
        }
    }
}
