/*
 * Abstracts waiting on a SemaphoreSlim for session access, cancellable by a token, and yields a
 * SessionAccessGrantedWaitResult.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
	public interface ISessionAccessGrantedWaiter
	{
		Task<SessionAccessGrantedWaitResult> Wait( SemaphoreSlim AccessGranted, CancellationToken LinkedCancelToken );
	}
}
