using System;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Hands the Studio sign-in the connection of the user signed in to Revu (the host's named-user token cache), so
    /// Studio can be used with the Revu login credentials.
    /// </summary>
    public class StudioNamedUserTokenProvider
    {
        private readonly Func<Task<IAuthenticatedStudioConnection>> _getAuthConnection;

        public StudioNamedUserTokenProvider(Func<Task<IAuthenticatedStudioConnection>> pGetAuthConnection)
        {
            _getAuthConnection = pGetAuthConnection ?? throw new ArgumentNullException(nameof(pGetAuthConnection));
        }

        /// <summary>
        /// The signed-in Revu user's authenticated connection; null when no one is signed in to Revu.
        /// </summary>
        public Task<IAuthenticatedStudioConnection> GetAuthConnection()
        {
            return _getAuthConnection();
        }
    }
}
