namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    /// <summary>
    /// Provides user agents for HTTP requests with the service.
    /// </summary>
    public interface IUserAgentProvider
    {
        /// <summary>
        /// Returns a string that should be set as the User Agent on HTTP requests.
        /// </summary>
        /// <returns></returns>
        string GetUserAgent();
    }
}
