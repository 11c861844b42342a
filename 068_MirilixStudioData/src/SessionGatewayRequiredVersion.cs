/*
 * A gateway predicate matching only sessions whose Version equals the given StudioServerVersions,
 * compared by the enum's int value.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class SessionGatewayRequiredVersion : SessionGatewayRequiredPredicate
    {
        public SessionGatewayRequiredVersion(StudioServerVersions versionRequired)
            : base(s => s.Version == (int)versionRequired)
        {
        }
    }
}
