using System.Threading;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR;

namespace Mirilix.Core.Utilities.Dependencies.Studio
{
	/// <summary>
	/// The standard factory: a SignalRClient on the Microsoft.AspNet.SignalR.Client hub connection
	/// to the host's SignalR address.
	/// </summary>
	public class SignalRFactory : ISignalRFactory
	{
		public SignalRClient CreateSignalRClient(IHostnameProvider pHostnameProvider, int pTimeout, string pAuthenticationHeaderString,
			CancellationToken pLeaveSessionCancelToken, IStudioLogger pLogger, IExpiringAuthenticator pExpiringAuthenticator)
		{
			return new SignalRClient(pHostnameProvider, pTimeout, pAuthenticationHeaderString, pLeaveSessionCancelToken, pLogger, pExpiringAuthenticator);
		}
	}
}
