using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Reports the reader's web identity with a fixed product token appended.
    /// </summary>
    public class DefaultUserAgentProvider : IUserAgentProvider, Mirilix.Studio.Client.IUserAgentProvider
    {
        public string GetUserAgent()
        {
            // The result is the library user-agent string followed by " Mirilix-Studio/2.0".
            return Mirilix.Utilities.WebUtilInfo.GetUserAgentString(Revu.Application.Reader, false) + " Mirilix-Studio/2.0";
        }
    }
}
