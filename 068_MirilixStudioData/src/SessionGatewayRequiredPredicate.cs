/*
 * Turns a caller-supplied test into a session gateway: ValidateSession calls the predicate with
 * the session and throws StudioException 11011 when it returns false, otherwise it returns without
 * effect.
 */
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class SessionGatewayRequiredPredicate : ISessionGateway
    {
        public delegate bool SessionPredicate(Session session);

        private SessionPredicate _predicate;

        public SessionGatewayRequiredPredicate(SessionPredicate predicate)
        {
            _predicate = predicate;
        }

        public void ValidateSession(Session session)
        {
            if (!_predicate(session))
            {
                throw new StudioException(11011);
            }
        }
    }
}
