/*
 * Combines several session gateways into one by calling ValidateSession on each in list order; the
 * first gateway that throws stops the rest, and an empty list accepts every session.
 */
using System.Transactions;
using System.Collections.Generic;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class SessionGatewayComposite : ISessionGateway
    {
        private IList<ISessionGateway> _gateways;

        public SessionGatewayComposite(IList<ISessionGateway> gateways)
        {
            _gateways = gateways;
        }

        public void ValidateSession(Session session)
        {
            foreach (var gateway in _gateways)
            {
                gateway.ValidateSession(session);
            }
        }
    }
}
