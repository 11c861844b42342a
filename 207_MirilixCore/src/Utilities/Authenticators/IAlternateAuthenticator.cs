/*
 * Gets a user ID token asynchronously for the hosts that an IHostnameProvider describes.
 */
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    public interface IAlternateAuthenticator
    {
        Task<string> GetUserIdToken(IHostnameProvider hostnameProvider);
    }
}
