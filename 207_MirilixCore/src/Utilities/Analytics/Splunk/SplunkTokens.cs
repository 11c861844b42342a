/*
 * Holds the Sandbox, Plugins and Revu token strings as compile-time constants, so C# copies their
 * values into the code that uses them at build.
 */
namespace Mirilix.Core.Utilities.Analytics.Splunk
{
    public static class SplunkTokens
    {
        public const string Sandbox = "SPLUNK_SANDBOX_TOKEN";
        public const string Plugins = "SPLUNK_PLUGINS_TOKEN";
        public const string Revu = "SPLUNK_REVU_TOKEN";
    }
}
