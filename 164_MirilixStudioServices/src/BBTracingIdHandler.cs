/*
 * Logs each failed HTTP response as a multi-line error block and returns every response unchanged.
 * The request is forwarded down the pipeline first. Only when the status code falls outside
 * 200–299 is the block built, from the request URI, the numeric status, the reason phrase, the
 * user id fixed at construction and the first bb-tracing-id response header. Exceptions from the
 * inner handler pass through without being logged.
 */
using Mirilix.Core.Utilities.Studio.Log;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{
  public class BBTracingIdHandler : DelegatingHandler
  {
    private const string _header = "bb-tracing-id";

    private readonly IStudioLogger _logger;

    private readonly string _userId;

    public BBTracingIdHandler(IStudioLogger logger, string userId)
    {
      _logger = logger ?? throw new ArgumentNullException(nameof(logger));
      _userId = userId ?? throw new ArgumentNullException(nameof(userId));
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
      var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
      if (!response.IsSuccessStatusCode)
      {
        var builder = new StringBuilder();
        builder.AppendLine("Services Client Error");
        builder.AppendLine("{");
        builder.AppendLine("  request-uri: " + request.RequestUri.ToString());
        builder.AppendLine("  status-code: " + (int)response.StatusCode);
        builder.AppendLine("  reason-phrase: " + response.ReasonPhrase);
        builder.AppendLine("  user-id: " + _userId);
        // TryGetValues leaves values null when the header is absent, so the log then shows "(not
        // found)".
        response.Headers.TryGetValues(_header, out var values);
        builder.AppendLine("  bb-tracing-id: " + (values?.FirstOrDefault() ?? "(not found)"));
        builder.AppendLine("}");
        var error = builder.ToString();
        _logger.Error(error);
      }
      return response;
    }
  }
}
