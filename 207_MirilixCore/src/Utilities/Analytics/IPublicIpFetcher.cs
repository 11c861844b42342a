/*
 * Fetches the public IP address and returns it as a string.
 */
namespace Mirilix.Core.Utilities.Analytics
{
    public interface IPublicIpFetcher
    {
        string GetPublicIp();
    }
}
