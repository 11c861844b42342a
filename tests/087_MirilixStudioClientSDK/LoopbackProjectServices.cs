namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// What the loopback servers of the project-services tests answer beside the permissions and issues: the discovery
    /// list of the services under the server's root, the drawings service for the filing cabinet Tw7Kq (no sheets, no
    /// disciplines, the server's time and the upload batches waiting for review) and the markups service's project markups.
    /// </summary>
    internal static class LoopbackProjectServices
    {
        public static string Discovery(string root) =>
            "[{\"Name\":\"Permissions\",\"FullUrl\":\"" + root + "permissions/\"},{\"Name\":\"Drawings\",\"FullUrl\":\"" + root + "drawings/\"}," +
            "{\"Name\":\"Issues\",\"FullUrl\":\"" + root + "issues/\"},{\"Name\":\"Markups\",\"FullUrl\":\"" + root + "markups/\"}," +
            "{\"Name\":\"UWA\",\"FullUrl\":\"http://localhost:8090/uwa\"}]";

        public static string Answer(string path, int pendingAudit = 0, string markups = "[]")
        {
            switch (path.ToLowerInvariant())
            {
                case "/drawings/utctime": return "2026-01-05T10:00:00Z";
                case "/drawings/filingcabinets/tw7kq/sheets/versions": return "{\"count\":0,\"items\":[]}";
                case "/drawings/filingcabinets/tw7kq/disciplinetemplate": return "{\"disciplines\":[]}";
                case "/drawings/filingcabinets/tw7kq/sheets/versions/latest/active/disciplines": return "{\"items\":[]}";
                case "/drawings/filingcabinets/tw7kq/files/completedbatchcount": return "{\"completedBatchCount\":" + pendingAudit + "}";
                case "/markups/projects/tw7kq/markups": return markups;
            }
            return null;
        }
    }
}
