/*
 * Holds a user token and a public project ID as plain settable properties.
 */
namespace Mirilix.Studio.Data
{
    public class GetProjectSessionsRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }
    }
}
