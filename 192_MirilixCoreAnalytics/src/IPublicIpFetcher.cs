namespace Mirilix.Core.Analytics
{
    public interface IPublicIpFetcher
    {
        /// <summary>
        /// returns null or empty string if something goes wrong
        /// </summary>
        string GetPublicIp();
    }
}
