/*
 * Adapts a StudioUser to the services-facing user interface by exposing its id, user agent, logger
 * and connection details. Members that need the authenticated connection throw
 * StudioOfflineException when that connection is null. OnLostConnection passes a lost connection
 * back to the user without waiting for it to finish.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Interfaces;
using Mirilix.Core.Utilities.Common;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;

namespace Mirilix.Studio.Client.SDK.Services
{
    public class ServicesUser : IServicesUser
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ServicesUser"/> class.
        /// </summary>
        /// <param name="user">User</param>
        /// <exception cref="ArgumentNullException"></exception>
        public ServicesUser(StudioUser user)
        {
            // A null user is rejected up front, so the other members can dereference _user.
            _user = user ?? throw new ArgumentNullException(nameof(user));
        }

        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        public string UserId => _user.Info.Id.Value;

        /// <inheritdoc />
        public string UserAgent => _user.UserAgent;

        /// <inheritdoc />
        public Mirilix.Core.Utilities.Authenticators.IHostnameProvider HostnameProvider =>
            _user.AuthenticatedConnection?.HostnameProvider ??
            throw new StudioOfflineException("HostnameProvider not available offline");

        /// <inheritdoc />
        public async Task<string> GetAuthenticationToken()
        {
            // If AuthenticatedConnection is null, ?. yields null and ?? throws before anything is
            // awaited. Otherwise the token is fetched with the connection's own hostname provider
            // and false as the second argument. ConfigureAwait(false) lets the rest of the method
            // continue on any thread.
            var userTokenResult = await (_user.AuthenticatedConnection?.ExpiringAuthenticator.GetUserTokenAndEmail(_user.AuthenticatedConnection.HostnameProvider, false) ??
                    throw new StudioOfflineException("GetAuthenticationToken not available offline"))
                .ConfigureAwait(false);

            return userTokenResult.AccessToken;
        }

        #endregion

        #region Impl

        private readonly StudioUser _user;

        /// <inheritdoc />
        public void OnLostConnection() {
            // LostConnection is started with true and its returned task is passed to Ignore
            // instead of being awaited, so this method returns at once.
            _user.LostConnection(true).Ignore();
        }

        #endregion

        public IStudioLogger Logger => _user.Logger;
    }
}
