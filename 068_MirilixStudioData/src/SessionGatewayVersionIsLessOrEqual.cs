/*
 * A gateway predicate matching sessions whose Version is at most maxVersion, compared by the
 * enum's int value, so a session at the limit itself matches.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class SessionGatewayVersionIsLessOrEqual : SessionGatewayRequiredPredicate
    {
        public SessionGatewayVersionIsLessOrEqual(StudioServerVersions maxVersion)
            : base(s => s.Version <= (int)maxVersion)
        {
        }
    }
}
