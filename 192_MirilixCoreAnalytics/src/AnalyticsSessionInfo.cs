/*
 * Immutable record of a user identifier, a numeric session id and an internal-user flag, all set
 * by the constructor.
 */
namespace Mirilix.Core.Utilities.Analytics
{
    public class AnalyticsSessionInfo
    {
        public AnalyticsSessionInfo(string userGuid, int sessionId, bool isInternalUser)
        {
            UserGuid = userGuid;
            SessionId = sessionId;
            IsInternalUser = isInternalUser;
        }

        public string UserGuid { get; }
        public int SessionId { get; }
        public bool IsInternalUser { get; }
    }
}
