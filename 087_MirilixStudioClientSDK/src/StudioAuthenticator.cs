using System;
using System.Globalization;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Signs in to one Studio server: the server's token endpoint is asked for a token, with the account's e-mail and
    /// password or with the user token of the sign-in the credential type names (the host's authenticators in its
    /// behaviours), and the signed-in account is read from the server. A refusal of the server is raised as the
    /// connection's StudioException; nothing is signed in then.
    /// </summary>
    public class StudioAuthenticator : IStudioAuthenticator
    {
        private readonly IStudioLogger _logger;
        private readonly StudioEndpoint _endpoint;
        private readonly string _userAgent;
        private readonly IStudioBehaviors _behaviors;
        private readonly IHostnameProvider _hostnameProvider;

        public StudioAuthenticator(IStudioLogger logger, StudioEndpoint endpoint, string userAgent, IStudioBehaviors behaviors, IHostnameProvider hostnameProvider)
        {
            _logger = logger;
            _endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
            _userAgent = userAgent;
            _behaviors = behaviors;
            _hostnameProvider = hostnameProvider ?? throw new ArgumentNullException(nameof(hostnameProvider));
        }

        /// <summary>
        /// Signs in with the e-mail and password of the credentials, or, for a credential type with a sign-in of its
        /// own, with that sign-in (prompting the user when it needs to).
        /// </summary>
        public async Task<IAuthenticatedStudioConnection> Authenticate(StudioCredentials credentials, string expectedEmail = null)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (credentials.CredentialType != StudioCredentialType.StudioCredentialsOnly)
            {
                return await Authenticate(credentials.CredentialType, false, false, expectedEmail).ConfigureAwait(false);
            }

            IAuthenticatedStudioConnection overridden = await GetOverriddenConnection().ConfigureAwait(false);
            if (overridden != null)
            {
                return overridden;
            }

            AuthenticatedStudioConnection connection = CreateConnection();
            await connection.Authenticate(credentials.Email, credentials.Password).ConfigureAwait(false);
            await ReadAccount(connection, expectedEmail ?? credentials.Email).ConfigureAwait(false);
            return connection;
        }

        /// <summary>
        /// Signs in with the sign-in the credential type names; with noPrompt it does not ask the user, with clearToken
        /// the sign-in's stored token is dropped first.
        /// </summary>
        public Task<IAuthenticatedStudioConnection> Authenticate(StudioCredentialType credentialType, bool noPrompt, bool clearToken)
        {
            return Authenticate(credentialType, noPrompt, clearToken, null);
        }

        private async Task<IAuthenticatedStudioConnection> Authenticate(StudioCredentialType credentialType, bool noPrompt, bool clearToken, string expectedEmail)
        {
            IAuthenticatedStudioConnection overridden = await GetOverriddenConnection().ConfigureAwait(false);
            if (overridden != null)
            {
                return overridden;
            }

            AuthenticatedStudioConnection connection = CreateConnection();
            string userToken;
            if (credentialType == StudioCredentialType.ActiveDirectoryCredentialsOnly)
            {
                IAlternateAuthenticator windowsAuthenticator = _behaviors?.ImplicitCredentials
                    ?? throw new NotSupportedException("No Windows sign-in is set for " + _endpoint.Value);
                userToken = await windowsAuthenticator.GetUserToken(_hostnameProvider).ConfigureAwait(false);
            }
            else
            {
                Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator authenticator = GetExpiringAuthenticator(credentialType);
                UserTokenResult result = await authenticator.GetUserTokenAndEmail(_hostnameProvider, noPrompt, false, clearToken).ConfigureAwait(false);
                if (result == null || !result.IsValid)
                {
                    throw new UnauthorizedAccessException("The " + credentialType + " sign-in gave no token for " + _endpoint.Value);
                }
                userToken = result.IdToken;
                connection.ExpiringAuthenticator = authenticator;
            }

            await connection.Authenticate(userToken).ConfigureAwait(false);
            await ReadAccount(connection, expectedEmail).ConfigureAwait(false);
            return connection;
        }

        private Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator GetExpiringAuthenticator(StudioCredentialType credentialType)
        {
            Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator authenticator;
            switch (credentialType)
            {
                case StudioCredentialType.GoogleOpenId:
                    authenticator = _behaviors?.GoogleOpenIDAuthenticator;
                    break;
                case StudioCredentialType.Adfs:
                    authenticator = _behaviors?.ADFSAuthenticator;
                    break;
                case StudioCredentialType.Mirilix:
                case StudioCredentialType.OpenId:
                    // The program's OpenID sign-in is the Mirilix account's.
                    authenticator = _behaviors?.BBAuthenticator;
                    break;
                case StudioCredentialType.AzureOpenIdV1:
                    authenticator = _behaviors?.AzureOpenIdConnectV1;
                    break;
                default:
                    throw new NotSupportedException("No sign-in is known for credential type " + credentialType);
            }
            return authenticator ?? throw new NotSupportedException("No " + credentialType + " sign-in is set for " + _endpoint.Value);
        }

        /// <summary>
        /// The host's own connection for the endpoint, when its behaviours supply one; null otherwise.
        /// </summary>
        private Task<IAuthenticatedStudioConnection> GetOverriddenConnection()
        {
            if (_behaviors?.OverriddenConnectionProvider != null
                && _behaviors.CanOverrideConnection?.Invoke(_endpoint) == true
                && _behaviors.EndpointHasOverriddenConnection?.Invoke(_endpoint) == true)
            {
                return _behaviors.OverriddenConnectionProvider();
            }
            return Task.FromResult<IAuthenticatedStudioConnection>(null);
        }

        private AuthenticatedStudioConnection CreateConnection()
        {
            var connection = new AuthenticatedStudioConnection(_endpoint, _hostnameProvider, _userAgent, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            if (_logger != null)
            {
                connection.Logger = _logger;
            }
            return connection;
        }

        /// <summary>
        /// Reads the signed-in account from the server into the connection's user; an account other than the expected
        /// one is signed out again. The server's identity answer holds no number for the user in sessions, so the
        /// user info's SessionUserID is left at 0, its unset value.
        /// </summary>
        private async Task ReadAccount(AuthenticatedStudioConnection connection, string expectedEmail)
        {
            IdentityDto identity = await connection.GetIdentity().ConfigureAwait(false);
            if (identity == null || string.IsNullOrEmpty(identity.EmailAddress))
            {
                connection.Disconnect();
                throw new UnauthorizedAccessException("The server did not name the signed-in account");
            }
            if (!string.IsNullOrEmpty(expectedEmail) && !string.Equals(identity.EmailAddress, expectedEmail, StringComparison.OrdinalIgnoreCase))
            {
                connection.Disconnect();
                throw new UnauthorizedAccessException("Signed in as " + identity.EmailAddress + " where " + expectedEmail + " was expected");
            }

            connection.UserInfo = new StudioUserInfo(new StudioUserId(_endpoint, identity.EmailAddress), 0, identity.DefaultName);
            _logger?.Info("Signed in to " + _endpoint.Value + " as " + identity.EmailAddress);
        }
    }
}
