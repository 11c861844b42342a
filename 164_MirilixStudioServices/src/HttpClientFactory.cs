/*
 * Hands out HttpClient instances that share one HttpClientHandler created with the factory.
 * Clients are built with disposeHandler false, so disposing one client leaves the shared handler
 * usable by the others. The overload taking handlers chains them in front of the shared handler
 * through CreatePipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Mirilix.Studio.Services
{
  public class HttpClientFactory : IHttpClientFactory
  {
    private readonly HttpClientHandler _httpClientHandler;

    public HttpClientFactory()
    {
      _httpClientHandler = new HttpClientHandler();
    }

    public HttpClient Create()
    {
      return new HttpClient(_httpClientHandler, disposeHandler: false);
    }

    public HttpClient Create(IEnumerable<DelegatingHandler> handlers)
    {
      return new HttpClient(CreatePipeline(_httpClientHandler, handlers), disposeHandler: false);
    }

    public static HttpMessageHandler CreatePipeline(HttpMessageHandler primaryHandler,
      IEnumerable<DelegatingHandler> additionalHandlers)
    {
      if (primaryHandler == null)
      {
        throw new ArgumentNullException(nameof(primaryHandler));
      }

      if (additionalHandlers == null)
      {
        throw new ArgumentNullException(nameof(additionalHandlers));
      }

      var result = primaryHandler;
      // Walking backwards makes the first handler the outermost. For [A, B], B wraps the primary
      // handler, A wraps B, and A is returned. An empty list returns the primary handler itself.
      foreach (var handler in additionalHandlers.Reverse())
      {
        if (handler == null)
        {
          throw new InvalidOperationException("DelegatingHandler is null.");
        }

        if (handler.InnerHandler != null)
        {
          throw new InvalidOperationException("DelegatingHandler has non-null InnerHandler.");
        }

        handler.InnerHandler = result;
        result = handler;
      }

      return result;
    }
  }
}
