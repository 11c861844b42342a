// Stand-in for the Solid Framework SDK (SolidFramework.dll): licence and native-platform members that
// 248_MirilixWindows calls. Not the vendor's code; no engine stands behind it.
using System;
using System.IO;

namespace SolidFramework
{
    /// <summary>The SDK's licence. The stand-in holds no licence and refuses every key.</summary>
    public static class License
    {
        public static void Import(string pLicense)
        {
            throw new InvalidOperationException("SolidFramework stand-in: no licence can be imported (the converter SDK is not present).");
        }

        /// <summary>False: nothing was ever imported.</summary>
        internal static bool Imported { get { return false; } }
    }

    /// <summary>Progress of a conversion.</summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string pStatusDescription, int pProgress, int pMaxProgress)
        {
            StatusDescription = pStatusDescription; Progress = pProgress; MaxProgress = pMaxProgress;
        }
        public string StatusDescription { get; private set; }
        public int Progress { get; private set; }
        public int MaxProgress { get; private set; }
    }

    /// <summary>A warning that a conversion reports.</summary>
    public class WarningEventArgs : EventArgs
    {
        public WarningEventArgs(string pMessage) { Message = pMessage; }
        public string Message { get; private set; }
    }
}

namespace SolidFramework.Configuration
{
    /// <summary>Where the SDK's native libraries stand for the running platform.</summary>
    public static class Installer
    {
        public static string GetNativePlatform()
        {
            return Environment.Is64BitProcess ? "x64" : "x86";
        }

        public static string GetNativePlatformDirectory(string pPlatform)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pPlatform);
        }
    }
}
