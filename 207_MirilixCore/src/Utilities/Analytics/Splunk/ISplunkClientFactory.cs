/*
 * Creates an ISplunkClient asynchronously; the client it returns is disposable.
 */
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Analytics.Splunk
{
    public interface ISplunkClientFactory
    {
        Task<ISplunkClient> CreateClient();
    }
}
