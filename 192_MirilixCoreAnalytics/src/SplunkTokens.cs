/*
 * Named string constants that can be passed as SplunkClientFactory's token argument.
 */
namespace Mirilix.Core.Analytics
{
    // ReSharper disable InconsistentNaming
    public static class SplunkTokens
    {
        public const string Plugins = "<SPLUNK_TOKEN_PLUGINS>";
        public const string Revu = "<SPLUNK_TOKEN_REVU>";
        public const string Sandbox = "<SPLUNK_TOKEN_SANDBOX>";
    }
}
