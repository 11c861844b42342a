/*
 * Returns the path held in the StudioSDKCachePath environment variable, read by calling
 * Environment.GetEnvironmentVariable through reflection, or C:/SDKCache when the variable is
 * unset.
 */
using System;
using System.Reflection;

namespace Mirilix.Studio.Client.SDK
{
    public static class DefaultSDKCache
    {
        public const string PathKey = "StudioSDKCachePath";
        public const string PathFallback = "C:/SDKCache";

        public static string GetPath()
        {
            return GetEnvironmentVariable(PathKey) ?? PathFallback;
        }

        // Reads the environment variable through reflection rather than a direct static call.
        private static string GetEnvironmentVariable(string key)
        {
            var method = typeof(Environment).GetRuntimeMethod("GetEnvironmentVariable", new[] { typeof(string) });
            // Passes null as the target because the method is static.
            return (string)method.Invoke(null, new object[] { key });
        }
    }
}
