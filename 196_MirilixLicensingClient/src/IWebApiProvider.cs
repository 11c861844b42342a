using System;
using System.Collections.Generic;
using Mirilix.Licensing.Client.Responses;
using System.Threading.Tasks;

namespace Mirilix.Licensing.Client
{
    /// <summary>
    /// Values are implicit, so Windows is 0 and Mac is 1; inserting or reordering members changes
    /// those numbers.
    /// </summary>
    public enum OperatingSystem
    {
        Windows,
        Mac
    }

    /// <summary>
    /// Every call takes the bearer token explicitly rather than holding one, so callers must fetch
    /// a fresh token before each request.
    /// </summary>
    interface IWebApiProvider
    {
        /// <summary>
        /// Records a single user action; actionDateTime carries its offset, so the time zone of the
        /// action is kept.
        /// </summary>
        Task<ProviderResponseMessage<Log>> LogAsync(
            string bearerToken,
            int serial,
            string productKey,
            string version,
            string device,
            string userName,
            string action,
            DateTimeOffset actionDateTime,
            string context,
            string contextType,
            string additionalData);

        /// <summary>
        /// Takes the same serial, product key and computer identity as authorization, plus the
        /// version being reported.
        /// </summary>
        Task<ProviderResponseMessage<Update>> UpdateAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId,
            string computerName,
            string version);

        /// <summary>
        /// The status is passed as free text, not as the Status enum, so callers must send the text
        /// the service expects.
        /// </summary>
        Task<ProviderResponseMessage<BooleanResponse>> Status(
            string bearerToken,
            string status,
            int serial,
            string productKey,
            string computerId,
            string userName);

        /// <summary>
        /// Needs only the serial; no product key or computer identity is sent.
        /// </summary>
        Task<ProviderResponseMessage<License>> GetLicenseAsync(string bearerToken, int serial);

        /// <summary>
        /// Authorizes a license to be used on a computer.
        /// </summary>
        /// <returns>Refreshed authorization.</returns>
        Task<ProviderResponseMessage<Device>> AuthorizeAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId,
            string computerName,
            string userName,
            string version);

        /// <summary>
        /// Authorizes a license to be used on an imaged computer.
        /// </summary>
        /// <returns>Refreshed authorization.</returns>
        Task<ProviderResponseMessage<Device>> AuthorizeImagedAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string oldComputerId,
            string newComputerId,
            string computerName,
            string userName,
            string version);

        /// <summary>
        /// Unauthorizes the computer.
        /// </summary>
        Task<ProviderResponseMessage<Device>> UnauthorizeAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId);

        /// <summary>
        /// Pings the specified authorization.
        /// </summary>
        /// <returns>Refreshed authorization.</returns>
        Task<ProviderResponseMessage<Ping>> PingAsync(
            string bearerToken,
            int serialNumber,
            string productKey,
            string computerId,
            string version,
            string computerName,
            string userName,
            bool isBootPing);

        /// <summary>
        /// Acquires a seat.
        /// </summary>
        Task<ProviderResponseMessage<Seat>> AcquireSeatAsync(
            string bearerToken,
            int serial,
            string productKey,
            string version,
            string device,
            string userName,
            DateTimeOffset? expiration, 
            string deviceContext, 
            string deviceContextType);

        /// <summary>
        /// Acquires a named user seat.
        /// </summary>
        Task<ProviderResponseMessage<NamedUserSeat>> AcquireSeatAsync(
            string bearerToken,
            string version,
            string device,
            string userName,
            DateTimeOffset? expiration, 
            string deviceContext, 
            string deviceContextType,
            string osVersion,
            OperatingSystem operatingSystem,
            string deviceFriendlyName = null);

        /// <summary>
        /// Releases the oldest device. 
        /// </summary>
        /// <returns>Refreshed authorization.</returns>
        Task<ProviderResponseMessage<Seat>> ReleaseOldestDeviceAsync(string bearerToken);

        /// <summary>
        /// Gets all of the existing devices for a serial number.
        /// </summary>
        Task<ProviderResponseMessage<IEnumerable<Seat>>> GetSeatsAsync(string bearerToken, int serial);

        /// <summary>
        /// Updates a named user seat.
        /// </summary>
        Task<ProviderResponseMessage<Seat>> UpdateSeatAsync(
            string bearerToken, 
            int serial, 
            string seatToken, 
            DateTimeOffset? newExpiration,
            string computerName);

        /// <summary>
        /// Releases a specific device and returns a refreshed authorization token (may be the
        /// same if the specified device was not this one).
        /// </summary>
        /// <returns>
        /// Refreshed authorization. Will return null on a successful release.
        /// </returns>
        Task<ProviderResponseMessage<Seat>> ReleaseSeatAsync(string bearerToken, string token);

        /// <summary>
        /// Looks up a seat by its seat token rather than by serial, unlike GetSeatsAsync.
        /// </summary>
        Task<ProviderResponseMessage<Seat>> GetSeatAsync(string bearerToken, string seatToken);
        /// <summary>
        /// The user is identified only by the bearer token.
        /// </summary>
        Task<ProviderResponseMessage<User>> GetUserAsync(string bearerToken);

        /// <summary>
        /// Declared here instead of inheriting IDisposable, so a using block on this interface will
        /// not compile.
        /// </summary>
        void Dispose();
    }
}
