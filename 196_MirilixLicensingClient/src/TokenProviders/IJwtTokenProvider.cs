/*
 * Declares an asynchronous source that hands back a JwtToken through a task.
 */
using System.Threading.Tasks;

namespace Mirilix.Licensing.Client.TokenProviders
{
    public interface IJwtTokenProvider
    {
        Task<JwtToken> GetJwtToken();
    }
}
