/*
 * Wraps a SignalR connection ID as an EndPoint, and ToString writes it as "C:" plus the ID, the
 * form SignalRTransportEncoder parses back.
 */
using System.Net;

namespace Mirilix.Studio
{
    public class SignalREndPoint : EndPoint
    {
        string _ConnectionID;

        public SignalREndPoint(string connectionID)
        {
            _ConnectionID = connectionID;
        }

        public override string ToString()
        {
            return "C:" + _ConnectionID;
        }

        public string ConnectionID
        {
            get { return _ConnectionID; }
        }
    }
}
