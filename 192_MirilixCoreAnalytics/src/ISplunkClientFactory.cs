/*
 * Asynchronously creates a client that is ready to post event text.
 */
using System.Threading.Tasks;

namespace Mirilix.Core.Analytics
{
    public interface ISplunkClientFactory
    {
        Task<ISplunkClient> CreateClient();
    }
}
