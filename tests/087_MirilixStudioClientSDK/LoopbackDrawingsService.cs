namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The drawings service's answers for the filing cabinet Tw7Kq when the loopback servers of the project-services tests
    /// serve it under /drawings/: no sheets, no disciplines, the server's time and the upload batches waiting for review.
    /// </summary>
    internal static class LoopbackDrawingsService
    {
        public static string Answer(string path, int pendingAudit = 0)
        {
            switch (path.ToLowerInvariant())
            {
                case "/drawings/utctime": return "2026-01-05T10:00:00Z";
                case "/drawings/filingcabinets/tw7kq/sheets/versions": return "{\"count\":0,\"items\":[]}";
                case "/drawings/filingcabinets/tw7kq/disciplinetemplate": return "{\"disciplines\":[]}";
                case "/drawings/filingcabinets/tw7kq/sheets/versions/latest/active/disciplines": return "{\"items\":[]}";
                case "/drawings/filingcabinets/tw7kq/files/completedbatchcount": return "{\"completedBatchCount\":" + pendingAudit + "}";
            }
            return null;
        }
    }
}
