/*
 * Returns a new StudioUserAgentParser on each call, typed as IUserAgentParser.
 */
namespace Mirilix.Studio.Data.Core
{
    class UserAgentParserFactory
    {
        public static IUserAgentParser CreateInstance()
        {
            return new StudioUserAgentParser();
        }
    }
}
