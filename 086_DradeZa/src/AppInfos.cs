using System;
using Microsoft.Win32;

namespace DradeZa
{
    /// <summary>
    /// Facts about the installed program that the engine's preferences read while their type is
    /// initialised, so nothing here may throw.
    /// </summary>
    public sealed class AppInfos
    {
        private static readonly AppInfos s_oInstance = new AppInfos();

        private string m_stInstallDir;

        private AppInfos()
        {
        }

        public static AppInfos GetInstance()
        {
            return s_oInstance;
        }

        /// <summary>
        /// The folder the product is installed in: the InstallDir value that the installer writes
        /// (the same key StampUtil reads), else the folder of the running program.
        /// </summary>
        public string InstallDir
        {
            get
            {
                if (m_stInstallDir == null)
                {
                    string stDir = null;
                    try
                    {
                        using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix\Mirilix PDF\InstalledFolders"))
                        {
                            stDir = oKey?.GetValue("InstallDir", null) as string;
                        }
                    }
                    catch (Exception)
                    {
                        stDir = null;
                    }
                    m_stInstallDir = string.IsNullOrEmpty(stDir) ? AppDomain.CurrentDomain.BaseDirectory : stDir;
                }
                return m_stInstallDir;
            }
        }
    }

    /// <summary>
    /// Paths that differ by platform, as the engine's preferences ask for them.
    /// </summary>
    public static class PlatformSupport
    {
        /// <summary>
        /// The examples folder that ships beside the client program in pInstallDir; an empty string
        /// when the install folder is not known.
        /// </summary>
        public static string getClientExamplesDirectory(string pInstallDir)
        {
            if (string.IsNullOrEmpty(pInstallDir))
            {
                return "";
            }
            return System.IO.Path.Combine(pInstallDir, "Examples");
        }
    }

    /// <summary>
    /// Default size of a new blank page, in inches: A4 in metric regions, Letter elsewhere.
    /// </summary>
    public static class PageSizeList
    {
        public static float GetDefaultPageWidth()
        {
            return System.Globalization.RegionInfo.CurrentRegion.IsMetric ? 21.0f / 2.54f : 8.5f;
        }

        public static float GetDefaultPageHeight()
        {
            return System.Globalization.RegionInfo.CurrentRegion.IsMetric ? 29.7f / 2.54f : 11f;
        }
    }
}
