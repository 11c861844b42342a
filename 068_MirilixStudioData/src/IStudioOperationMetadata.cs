/*
 * Holds a request's user agent, client IP and request URI.
 */
namespace Mirilix.Studio.Data
{
    public interface IStudioOperationMetadata
    {
        string UserAgent { get; set; }
        string ClientIP { get; set; }
        string RequestUri { get; set; }
    }
}
