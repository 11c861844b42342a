/*
 * Runs a callback whenever a send fails with HttpRequestException, WebException or
 * OperationCanceledException, then rethrows the same exception. Responses with error status codes
 * are not failures here and pass through without the callback.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{
  public class LostConnectionHandler : DelegatingHandler
  {
    private readonly System.Action _onLostConnection;

    public LostConnectionHandler(Action onLostConnection)
    {
      _onLostConnection = onLostConnection ?? throw new ArgumentNullException(nameof(onLostConnection));
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
      try
      {
        return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
      }
      catch (HttpRequestException)
      {
        _onLostConnection();
        throw;
      }
      catch (System.Net.WebException)
      {
        _onLostConnection();
        throw;
      }
      catch (OperationCanceledException )
      {
        // This also catches TaskCanceledException, so a timeout or a cancelled token is reported
        // as a lost connection.
        _onLostConnection();
        throw;
      }
    }
  }
}
