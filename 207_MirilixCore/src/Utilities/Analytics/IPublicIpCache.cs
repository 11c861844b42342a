/*
 * ReadCachedIp signals success as a bool and puts the address in its out parameter; WriteCachedIp
 * returns a string.
 */
namespace Mirilix.Core.Utilities.Analytics
{
    public interface IPublicIpCache
    {
        bool ReadCachedIp(out string ip);

        string WriteCachedIp(string ip);
    }
}
