using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using Mirilix.Licensing.Client.Responses;
using Mirilix.Licensing.Client.TokenProviders;
using Mirilix.Licensing.Client.WebApi;

namespace Mirilix.Licensing.Client
{
    public sealed class Provider : IProvider, IDisposable
    {
        private readonly Token _token;
        private readonly string _resourceId;
        private readonly string _clientId;
        private readonly string _authority;
        private readonly IJwtTokenProvider _jwtTokenProvider;
        private readonly string _secret;
        private readonly IWebApiProvider _api;
        private readonly IWebProxy _proxy;

        public Provider(string authority, string clientId, string resource, string secret, IWebProxy proxy, Uri apiBaseAddress)
        {
            _token = new Token();
            _authority = authority;
            _jwtTokenProvider = new JwtTokenProvider(clientId, apiBaseAddress, proxy);
            _api = apiBaseAddress == null ? new WebApiProvider(new Uri(resource), proxy) : new WebApiProvider(apiBaseAddress, proxy);
        }

        internal Provider(string authority, string clientId, string secret, string resourceId, WebApiProvider api, IJwtTokenProvider jwtTokenProvider)
        {
            _token = new Token();

            _authority = authority;
            _resourceId = resourceId;
            _api = api;
            _clientId = clientId;
            _jwtTokenProvider = jwtTokenProvider;
            _secret = secret;
        }

        internal Provider(IWebApiProvider api, IJwtTokenProvider jwtTokenProvider)
        {
            _token = new Token();
            _api = api;
            _jwtTokenProvider = jwtTokenProvider;
        }

        /// <summary>
        /// Acquires a lock for a license.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <param name="computerName">Computer name of the device that will be given the lock.</param>
        /// <param name="userName">Username on the device.</param>
        /// <param name="version">The version number.</param>
        /// <returns>Device information</returns>
        public async Task<ProviderResponseMessage<Device>> AuthorizeAsync(string serial, string productKey, string computerId, string computerName, string userName, string version)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.AuthorizeAsync(token, serialNumber, productKey, computerId, computerName, userName, version).ConfigureAwait(false);
        }

        /// <summary>
        /// Acquires a lock for a license.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <param name="computerName">Computer name of the device that will be given the lock.</param>
        /// <param name="userName">Username on the device.</param>
        /// <param name="version">The version number.</param>
        /// <returns>Device information</returns>
        public ProviderResponseMessage<Device> Authorize(string serial, string productKey, string computerId, string computerName, string userName, string version)
        {
            return Task.Run(() => AuthorizeAsync(serial, productKey, computerId, computerName, userName, version)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Acquires a lock for a license that has been imaged.
        /// </summary>
        /// <param name="serial">Serial number on the prior device that was imaged.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="oldComputerId">Unique computer id of the prior device that was imaged.</param>
        /// <param name="newComputerId">Unique computer id of the newly imaged device.</param>
        /// <param name="computerName">Computer name of the device that will be given the lock.</param>
        /// <param name="userName">Username on the device.</param>
        /// <param name="version">The version number.</param>
        /// <returns>Device information</returns>
        public async Task<ProviderResponseMessage<Device>> AuthorizeImagedAsync(string serial, string productKey, string oldComputerId, string newComputerId, string computerName, string userName, string version)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.AuthorizeImagedAsync(token, serialNumber, productKey, oldComputerId, newComputerId, computerName, userName, version).ConfigureAwait(false);
        }

        /// <summary>
        /// Acquires a lock for a license that has been imaged.
        /// </summary>
        /// <param name="serial">Serial number on the prior device that was imaged.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="oldComputerId">Unique computer id of the prior device that was imaged.</param>
        /// <param name="newComputerId">Unique computer id of the newly imaged device.</param>
        /// <param name="computerName">Computer name of the device that will be given the lock.</param>
        /// <param name="userName">Username on the device.</param>
        /// <param name="version">The version number.</param>
        /// <returns>Device information</returns>
        public ProviderResponseMessage<Device> AuthorizeImaged(string serial, string productKey, string oldComputerId, string newComputerId, string computerName, string userName, string version)
        {
            return Task.Run(() => AuthorizeImagedAsync(serial, productKey, oldComputerId, newComputerId, computerName, userName, version)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Removes a lock provisioned by Authorize.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <returns>Device information</returns>
        public async Task<ProviderResponseMessage<Device>> UnauthorizeAsync(string serial, string productKey, string computerId)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            if (string.IsNullOrWhiteSpace(productKey))
            {
                throw new ArgumentOutOfRangeException(nameof(productKey));
            }

            if (string.IsNullOrWhiteSpace(computerId))
            {
                throw new ArgumentOutOfRangeException(nameof(computerId));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.UnauthorizeAsync(token, serialNumber, productKey, computerId).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes a lock provisioned by Authorize.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <returns>Device information</returns>
        public ProviderResponseMessage<Device> Unauthorize(string serial, string productKey, string computerId)
        {
            return Task.Run(() => UnauthorizeAsync(serial, productKey, computerId)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Pings the server to tell it that the device is still using the lock.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that was given the lock.</param>
        /// <param name="version">Version of the application.</param>
        /// <param name="computerName">Computer name of the device that was given the lock.</param>
        /// <param name="userName">Name of the user logged into the device.</param>
        /// <param name="isBootPing">Tells the server if its the first ping since the device has been turned on.</param>
        /// <returns>Ping information</returns>
        public async Task<ProviderResponseMessage<Ping>> PingAsync(string serial, string productKey, string computerId, string version, string computerName, string userName, bool isBootPing = false)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.PingAsync(token, serialNumber, productKey, computerId, version, computerName, userName, isBootPing).ConfigureAwait(false);
        }

        /// <summary>
        /// Pings the server to tell it that the device is still using the lock.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that was given the lock.</param>
        /// <param name="version">Version of the application.</param>
        /// <param name="computerName">Computer name of the device that was given the lock.</param>
        /// <param name="userName">Name of the user logged into the device.</param>
        /// <param name="isBootPing">Tells the server if its the first ping since the device has been turned on.</param>
        /// <returns>Ping information</returns>
        public ProviderResponseMessage<Ping> Ping(string serial, string productKey, string computerId, string version, string computerName, string userName, bool isBootPing)
        {
            return Task.Run(() => PingAsync(serial, productKey, computerId, version, computerName, userName, isBootPing)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Updates a license to the current account.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <param name="computerName">Computer name of the device that will be given the lock.</param>
        /// <param name="version">Version of the application.</param>
        /// <returns>Update information</returns>
        public async Task<ProviderResponseMessage<Update>> UpdateLicenseAsync(string serial, string productKey, string computerId, string computerName, string version)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            if (string.IsNullOrWhiteSpace(productKey))
            {
                throw new ArgumentNullException(nameof(productKey));
            }

            if (string.IsNullOrWhiteSpace(computerId))
            {
                throw new ArgumentNullException(nameof(computerId));
            }

            if (string.IsNullOrWhiteSpace(version))
            {
                throw new ArgumentNullException(nameof(version));
            }

            if (string.IsNullOrWhiteSpace(computerName))
            {
                throw new ArgumentNullException(nameof(computerName));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.UpdateAsync(token, serialNumber, productKey, computerId, computerName, version).ConfigureAwait(false);
        }

        /// <summary>
        /// Updates a license to the current account.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <param name="computerName">Computer name of the device that will be given the lock.</param>
        /// <param name="version">Version of the application.</param>
        /// <returns>Update information</returns>
        public ProviderResponseMessage<Update> UpdateLicense(string serial, string productKey, string computerId, string computerName, string version)
        {
            return Task.Run(() => UpdateLicenseAsync(serial, productKey, computerId, computerName, version)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Get all of the seats that are in use for an enterprise license.
        /// </summary>
        /// <param name="serial">The serial number of the enterprise license.</param>
        /// <returns>The seats in use.</returns>
        public async Task<ProviderResponseMessage<IEnumerable<Seat>>> GetSeatsAsync(string serial)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.GetSeatsAsync(token, serialNumber).ConfigureAwait(false);
        }

        /// <summary>
        /// Get all of the seats that are in use for an enterprise license.
        /// </summary>
        /// <param name="serial">The serial number of the enterprise license.</param>
        /// <returns>The seats in use.</returns>
        public ProviderResponseMessage<IEnumerable<Seat>> GetSeats(string serial)
        {
            return Task.Run(() => GetSeatsAsync(serial)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Get the license information for a given serial number.
        /// </summary>
        /// <param name="serial">The serial number to get license info for.</param>
        /// <returns>License information.</returns>
        public async Task<ProviderResponseMessage<License>> GetLicenseInfoAsync(string serial)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.GetLicenseAsync(token, serialNumber).ConfigureAwait(false);
        }

        /// <summary>
        /// Get the license information for a given serial number.
        /// </summary>
        /// <param name="serial">The serial number to get license info for.</param>
        /// <returns>License information.</returns>
        public ProviderResponseMessage<License> GetLicenseInfo(string serial)
        {
            return Task.Run(() => GetLicenseInfoAsync(serial)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the user information from the access token.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<ProviderResponseMessage<User>> GetUserInfoAsync(string token)
        {
            var bearer = string.Format(CultureInfo.InvariantCulture, "{0} {1}", "Bearer", token);
            return await _api.GetUserAsync(bearer).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the user information from the access token.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public ProviderResponseMessage<User> GetUserInfo(string token)
        {
            return Task.Run(() => GetUserInfoAsync(token)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Acquires a seat for an enterprise license.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number.</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <param name="expiration">DateTimeOffset to expire seat at or null for seats that do not expire.</param>
        /// <param name="version">Version of the application.</param>
        /// <param name="userName">The user name of the user that has the seat.</param>
        /// <param name="deviceContext">The type of software or device the seat is being acquired for.</param>
        /// <param name="deviceContextType">Attempts to identify the type of client using the seat using an enum.</param>
        /// <returns>The seat information.</returns>
        public async Task<ProviderResponseMessage<Seat>> AcquireSeatAsync(string serial, string productKey, string version, string computerId, string userName, DateTimeOffset? expiration, string deviceContext, DeviceContextType deviceContextType)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            if (string.IsNullOrWhiteSpace(productKey))
            {
                throw new ArgumentOutOfRangeException(nameof(productKey));
            }

            Version appVersion;
            if (!Version.TryParse(version, out appVersion))
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.AcquireSeatAsync(token, serialNumber, productKey, version, computerId, userName, expiration, deviceContext, ((int)deviceContextType).ToString()).ConfigureAwait(false);
        }

        public async Task<ProviderResponseMessage<NamedUserSeat>> AcquireSeatAsync(string token, string version, string computerId, string userName, DateTimeOffset? expiration, string deviceContext, DeviceContextType deviceContextType, string osVersion, OperatingSystem operatingSystem, string deviceFriendlyName = null)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new SecurityException(Resource.InvalidToken);
            }

            Version appVersion;
            if (!Version.TryParse(version, out appVersion))
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }

            var bearer = string.Format(CultureInfo.InvariantCulture, "{0} {1}", "Bearer", token);

            return await _api.AcquireSeatAsync(bearer, version, computerId, userName, expiration, deviceContext, ((int)deviceContextType).ToString(), osVersion, operatingSystem, deviceFriendlyName).ConfigureAwait(false);
        }

        /// <summary>
        /// Acquires a seat for an enterprise license.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number.</param>
        /// <param name="computerId">Unique computer id of the device that will be given the lock.</param>
        /// <param name="expiration">DateTimeOffset to expire seat at or null for seats that do not expire.</param>
        /// <param name="version">Version of the application.</param>
        /// <param name="userName">The user name of the user that has the seat.</param>
        /// <param name="deviceContext">The type of software or device the seat is being acquired for.</param>
        /// <param name="deviceContextType">Attempts to identify the type of client using the seat using an enum.</param>
        /// <returns>The seat information.</returns>
        public ProviderResponseMessage<Seat> AcquireSeat(string serial, string productKey, string version, string computerId, string userName, DateTimeOffset? expiration, string deviceContext, DeviceContextType deviceContextType)
        {
            return Task.Run(() => AcquireSeatAsync(serial, productKey, version, computerId, userName, expiration, deviceContext, deviceContextType)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Releases a seat that was acquired.
        /// </summary>
        /// <param name="seatToken">The token for the seat that was received when acquiring the seat.</param>
        /// <returns>No body is returned on success.</returns>
        public async Task<ProviderResponseMessage<Seat>> ReleaseSeatAsync(string seatToken)
        {
            if (string.IsNullOrWhiteSpace(seatToken) || seatToken.Length < 64)   // the guids are 32 hex chars now (no dashes)
            {
                throw new ArgumentOutOfRangeException(nameof(seatToken));
            }

            Guid serverToken;
            if (!Guid.TryParse(seatToken.Substring(0, 32), out serverToken))
            {
                throw new ArgumentOutOfRangeException(nameof(seatToken));
            }

            Guid sessionToken;
            if (!Guid.TryParse(seatToken.Substring(32, 32), out sessionToken))
            {
                throw new ArgumentOutOfRangeException(nameof(seatToken));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.ReleaseSeatAsync(token, seatToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Releases a seat that was acquired.
        /// </summary>
        /// <param name="seatToken">The token for the seat that was received when acquiring the seat.</param>
        /// <returns>No body is returned on success.</returns>
        public ProviderResponseMessage<Seat> ReleaseSeat(string seatToken)
        {
            return Task.Run(() => ReleaseSeatAsync(seatToken)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Releases the oldest device that doesn't have expiration set.
        /// </summary>
        /// <returns></returns>
        public async Task<ProviderResponseMessage<Seat>> ReleaseOldestDeviceAsync()
        {
            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.ReleaseOldestDeviceAsync(token).ConfigureAwait(false);
        }

        /// <summary>
        /// Updates a seat that was acquired.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="seatToken">The token for the seat that was received when acquiring the seat.</param>
        /// <param name="newExpiration">The new expiration of the seat.</param>
        /// <param name="computerName">Computer name of the device.</param>
        /// <returns>Seat information.</returns>
        public async Task<ProviderResponseMessage<Seat>> UpdateSeatAsync(string serial, string seatToken, DateTimeOffset? newExpiration = null, string computerName = null)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            if (string.IsNullOrWhiteSpace(seatToken) || seatToken.Length < 64)  // the guids are 32 hex chars now (no dashes)
            {
                throw new ArgumentOutOfRangeException(nameof(seatToken));
            }

            Guid serverToken;
            if (!Guid.TryParse(seatToken.Substring(0, 32), out serverToken))
            {
                throw new ArgumentOutOfRangeException(nameof(seatToken));
            }

            Guid sessionToken;
            if (!Guid.TryParse(seatToken.Substring(32, 32), out sessionToken))
            {
                throw new ArgumentOutOfRangeException(nameof(seatToken));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.UpdateSeatAsync(token, serialNumber, seatToken, newExpiration, computerName).ConfigureAwait(false);
        }

        /// <summary>
        /// Get information about a seat by token.
        /// </summary>
        /// <param name="seatToken">The token of a seat.</param>
        /// <returns>Information about the seat.</returns>
        public async Task<ProviderResponseMessage<Seat>> GetSeatAsync(string seatToken)
        {
            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.GetSeatAsync(token, seatToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Updates a seat that was acquired.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="seatToken">The token for the seat that was received when acquiring the seat.</param>
        /// <param name="newExpiration">The new expiration of the seat.</param>
        /// <param name="computerName">Computer name of the device.</param>
        /// <returns>Seat information.</returns>
        public ProviderResponseMessage<Seat> UpdateSeat(string serial, string seatToken, DateTimeOffset? newExpiration, string computerName = null)
        {
            return Task.Run(() => UpdateSeatAsync(serial, seatToken, newExpiration, computerName)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Notifies Mirilix that license or seat change.
        /// </summary>
        /// <param name="notificationType">The type of notification.</param>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device.</param>
        /// <param name="userName">Username on the device.</param>
        /// <returns>No body is returned on success.</returns>
        public async Task<ProviderResponseMessage<BooleanResponse>> NotifyAsync(NotificationType notificationType, string serial, string productKey, string computerId, string userName)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            if (string.IsNullOrEmpty(productKey))
            {
                throw new ArgumentOutOfRangeException(nameof(productKey));
            }

            if (string.IsNullOrEmpty(computerId))
            {
                throw new ArgumentOutOfRangeException(nameof(computerId));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.Status(token, ((int)notificationType).ToString(CultureInfo.InvariantCulture), serialNumber, productKey, computerId, userName).ConfigureAwait(false);
        }

        /// <summary>
        /// Notifies Mirilix that license or seat change.
        /// </summary>
        /// <param name="notificationType">The type of notification.</param>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number</param>
        /// <param name="computerId">Unique computer id of the device.</param>
        /// <param name="userName">Username on the device.</param>
        /// <returns>No body is returned on success.</returns>
        public ProviderResponseMessage<BooleanResponse> Notify(NotificationType notificationType, string serial, string productKey, string computerId, string userName)
        {
            return Task.Run(() => NotifyAsync(notificationType, serial, productKey, computerId, userName)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Logs an acton that was taken against a license or seat.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number.</param>
        /// <param name="version">Version of the application.</param>
        /// <param name="computerId">Unique computer id of the device.</param>
        /// <param name="userName">Name of the user logged into the device.</param>
        /// <param name="action">The action that was taken.</param>
        /// <param name="actionDateTime">The date and time the action was taken.</param>
        /// <param name="deviceContext">The type of software or device the seat is being acquired for.</param>
        /// <param name="deviceContextType">Attempts to identify the type of client using the seat using an enum.</param>
        /// <param name="additionalData">JSON object data to be attached to the log.</param>
        /// <returns>Log information</returns>
        public async Task<ProviderResponseMessage<Log>> LogAsync(string serial, string productKey, string version, string computerId, string userName, ActionType action, DateTimeOffset actionDateTime, string deviceContext, DeviceContextType deviceContextType, string additionalData)
        {
            int serialNumber;
            if (!int.TryParse(serial, out serialNumber))
            {
                throw new ArgumentOutOfRangeException(nameof(serial));
            }

            if (string.IsNullOrEmpty(productKey))
            {
                throw new ArgumentOutOfRangeException(nameof(productKey));
            }

            try
            {
                // ReSharper disable once ObjectCreationAsStatement
                new Version(version);
            }
            catch
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }

            var token = await GetBearerToken().ConfigureAwait(false);
            return await _api.LogAsync(token, serialNumber, productKey, version, computerId, userName, ((int)action).ToString(CultureInfo.InvariantCulture), actionDateTime, deviceContext, ((int)deviceContextType).ToString(), additionalData).ConfigureAwait(false);
        }

        /// <summary>
        /// Logs an acton that was taken against a license or seat.
        /// </summary>
        /// <param name="serial">Serial number of the license.</param>
        /// <param name="productKey">Product key of the license for the given serial number.</param>
        /// <param name="version">Version of the application.</param>
        /// <param name="computerId">Unique computer id of the device.</param>
        /// <param name="userName">Name of the user logged into the device.</param>
        /// <param name="action">The action that was taken.</param>
        /// <param name="actionDateTime">The date and time the action was taken.</param>
        /// <param name="deviceContext">The type of software or device the seat is being acquired for.</param>
        /// <param name="deviceContextType">Attempts to identify the type of client using the seat using an enum.</param>
        /// <param name="additionalData">JSON object data to be attached to the log.</param>
        /// <returns>Log information</returns>
        public ProviderResponseMessage<Log> Log(string serial, string productKey, string version, string computerId, string userName, ActionType action, DateTimeOffset actionDateTime, string deviceContext, DeviceContextType deviceContextType, string additionalData)
        {
            return Task.Run(() => LogAsync(serial, productKey, version, computerId, userName, action, actionDateTime, deviceContext, deviceContextType, additionalData)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public async Task GetJwtTokenAsync()
        {
            var token = await _jwtTokenProvider.GetJwtToken().ConfigureAwait(false);
            if (token == null)
            {
                throw new ProviderException(Enums.AuthErrorCode.AzureFailure, "Unknown error, jwtToken is null");
            }
            if (!string.IsNullOrWhiteSpace(token.Error))
            {
                throw new ProviderException(Enums.AuthErrorCode.AzureFailure, token.Error);
            }
            if (string.IsNullOrWhiteSpace(token.AccessToken))
            {
                throw new ProviderException(Enums.AuthErrorCode.AzureFailure, string.Format(CultureInfo.InvariantCulture, "Azure {0} did not return a token", _authority));
            }

            _token.SetToken(token);
        }

        internal async Task<string> GetBearerToken()
        {
            if (!_token.IsTokenValid())
            {
                await GetJwtTokenAsync().ConfigureAwait(false);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", "Bearer", _token.AccessToken);
        }

        public Token LoadAuthToken()
        {
            Task.Run(() => GetBearerToken()).ConfigureAwait(false).GetAwaiter().GetResult();
            return _token;
        }

        public void SetAuthToken(Token token)
        {
            _token.SetToken(token);
        }

        public void Dispose()
        {
            if (_api != null)
            {
                _api.Dispose();
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The type of action that was taken on a license or seat.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "It is the type of action that was taken.")]
        public enum ActionType
        {
            /// <summary>
            /// Authorize.
            /// </summary>
            Authorize = 1,

            /// <summary>
            /// Unauthorize.
            /// </summary>
            Unauthorize = 2,

            /// <summary>
            /// Acquire seat.
            /// </summary>
            AcquireSeat = 3,

            /// <summary>
            /// Release seat.
            /// </summary>
            ReleaseSeat = 4,

            /// <summary>
            /// Update seat.
            /// </summary>
            UpdateSeat = 5
        }

        /// <summary>
        /// The type of software the device is connecting with.
        /// </summary>
        public enum DeviceContextType
        {
            /// <summary>
            /// Revu
            /// </summary>
            Revu = 1,

            /// <summary>
            /// PluginsAndSuch
            /// </summary>
            Plugins = 2,

            /// <summary>
            /// Other
            /// </summary>
            Other = 3,

            /// <summary>
            /// Script
            /// </summary>
            Script = 4,

            /// <summary>
            /// Stapler
            /// </summary>
            Stapler = 5
        }

        /// <summary>
        /// The notification type to send to Mirilix.
        /// </summary>
        public enum NotificationType
        {
            /// <summary>
            /// The revoke request was canceled.
            /// </summary>
            RevokeCancelled = 0,

            /// <summary>
            /// Revoke request is pending review.
            /// </summary>
            RevokePending = 1,

            /// <summary>
            /// Actively in the process of revoking.
            /// </summary>
            Revoking = 2,

            /// <summary>
            /// The device was recovered.
            /// </summary>
            Revoked = 3,
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Licensing.Client.Resource", typeof(Resource).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to The serial number must be null or a valid int.
        /// </summary>
        internal static string InvalidSerial
        {
            get
            {
                return ResourceManager.GetString("InvalidSerial", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to The token must be a valid authentication token.
        /// </summary>
        internal static string InvalidToken
        {
            get
            {
                return ResourceManager.GetString("InvalidToken", resourceCulture);
            }
        }
    }
}
