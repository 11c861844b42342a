/*
 * Adds a bearer Authorization header to every outgoing request and replaces any existing one. The
 * delegate is asked for a token before each send, so a refreshed token is picked up.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{
  public class OAuth2AuthenticationHandler : DelegatingHandler
  {
    private const string _scheme = "bearer";

    private readonly Func<Task<string>> _getToken;

    public OAuth2AuthenticationHandler(Func<Task<string>> getToken)
    {
      _getToken = getToken;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
      // If fetching the token throws or faults, the request is never sent.
      var token = await _getToken().ConfigureAwait(false);
      request.Headers.Authorization = new AuthenticationHeaderValue(_scheme, token);
      return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }
  }
}
