/*
 * Wraps a SignalR hub context so other code can get the client proxy for one connection, looked up
 * by the connection ID carried in a SignalREndPoint.
 */
using Mirilix.Studio.Collaboration;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Mirilix.Studio
{
    public class SignalRClientProxyFactory
    {
        public IHubContext _context;

        public SignalRClientProxyFactory(IHubContext context)
        {
            _context = context;
        }

        public IClientProxy GetClientProxy(SignalREndPoint e)
        {
            // A null context makes every lookup throw instead of returning a proxy.
            if (_context != null)
            {
                return _context.Clients.Client(e.ConnectionID);
            }
            else
            {
                throw new System.Exception(@"GetClientProxy called outside of SignalR Process");
            }
        }
    }
}
