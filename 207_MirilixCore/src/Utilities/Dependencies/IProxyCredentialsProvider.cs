using System.Net;
using System.Threading.Tasks;
namespace Mirilix.Core.Utilities.Dependencies;
public interface IProxyCredentialsProvider
{
    /// <summary>
    /// Returns a task, so callers await it before attaching credentials to a proxy.
    /// </summary>
    Task<ICredentials> GetProxyCredentials();
}
