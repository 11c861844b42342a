using System.Threading;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR;

namespace Mirilix.Core.Utilities.Dependencies.Studio
{
	/// <summary>
	/// Creates the realtime (SignalR) client of a session for this platform. The client makes its
	/// hub connection only when it connects.
	/// </summary>
	public interface ISignalRFactory
	{
		SignalRClient CreateSignalRClient(IHostnameProvider pHostnameProvider, int pTimeout, string pAuthenticationHeaderString,
			CancellationToken pLeaveSessionCancelToken, IStudioLogger pLogger, IExpiringAuthenticator pExpiringAuthenticator);
	}
}
