/*
 * A gateway predicate matching only sessions whose ContentHost equals the given string, compared
 * case-sensitively.
 */
namespace Mirilix.Studio.Data
{
    public class SessionGatewayRequiredContentHost : SessionGatewayRequiredPredicate
    {
        public SessionGatewayRequiredContentHost(string contentHost)
            : base(s => s.ContentHost == contentHost)
        {
        }
    }
}
