using System;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Licensing.Client
{
    /// <summary>
    /// What the registration code (072_MirilixCoreRegistration) calls on the licensing client, as
    /// Provider declares it.
    /// </summary>
    public interface IProvider
    {
        ProviderResponseMessage<Device> Authorize(string serial, string productKey, string computerId, string computerName, string userName, string version);

        ProviderResponseMessage<Device> Unauthorize(string serial, string productKey, string computerId);

        ProviderResponseMessage<Ping> Ping(string serial, string productKey, string computerId, string version, string computerName, string userName, bool isBootPing);

        ProviderResponseMessage<Update> UpdateLicense(string serial, string productKey, string computerId, string computerName, string version);

        ProviderResponseMessage<License> GetLicenseInfo(string serial);

        ProviderResponseMessage<Seat> AcquireSeat(string serial, string productKey, string version, string computerId, string userName, DateTimeOffset? expiration, string deviceContext, Provider.DeviceContextType deviceContextType);

        ProviderResponseMessage<Seat> UpdateSeat(string serial, string seatToken, DateTimeOffset? newExpiration, string computerName = null);

        ProviderResponseMessage<Seat> ReleaseSeat(string seatToken);

        ProviderResponseMessage<BooleanResponse> Notify(Provider.NotificationType notificationType, string serial, string productKey, string computerId, string userName);

        ProviderResponseMessage<Log> Log(string serial, string productKey, string version, string computerId, string userName, Provider.ActionType action, DateTimeOffset actionDateTime, string deviceContext, Provider.DeviceContextType deviceContextType, string additionalData);
    }
}
