/*
 * Reads Windows version details from the local machine's registry, under the Windows NT
 * CurrentVersion key. Each property opens that key read-only on every access, reads one or more
 * values, closes the key and returns a string. Nothing is cached and no state is shared, so each
 * call sees the registry as it is at that moment. A missing key gives an empty string.
 */
namespace Mirilix.Core.SharedUtilities
{
    using System;
    using System.Text;
    using Microsoft.Win32;

    public class VersionUtil
    {
        public static string OSVersionString
        {
            get
            {
                string osVersion = String.Empty;
                // OpenSubKey returns null when the key does not exist, which leaves osVersion as
                // the empty string.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // A missing value reads as null and is appended as empty, but the separators
                    // are still added. With CSDVersion absent, version 6.3 and build 9600 give
                    // "Name 6.3.9600 ", ending in a space.
                    sb.Append(key.GetValue("ProductName") ?? String.Empty);
                    sb.Append(' ');
                    sb.Append(key.GetValue("CurrentVersion") ?? String.Empty);
                    sb.Append('.');
                    sb.Append(key.GetValue("CurrentBuildNumber") ?? String.Empty);
                    sb.Append(' ');
                    sb.Append(key.GetValue("CSDVersion") ?? String.Empty);
                    osVersion = sb.ToString();
                    key.Close();
                }
                return osVersion;
            }
        }

        // returns "Windows 10"
        public static string OSVersionName
        {
            get
            {
                string osVersion = String.Empty;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null)
                {
                    // The null check comes after the cast, so a missing ProductName gives an empty
                    // string rather than null.
                    osVersion = (string)key.GetValue("ProductName") ?? String.Empty;
                    key.Close();
                }
                return osVersion;
            }
        }

        // returns "10.0.15063"
        public static string OSVersionNumber
        {
            get
            {
                string osVersion = String.Empty;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // Joins the version and the build with a dot. If both are missing, the result
                    // is just ".".
                    sb.Append(key.GetValue("CurrentVersion") ?? String.Empty);
                    sb.Append('.');
                    sb.Append(key.GetValue("CurrentBuildNumber") ?? String.Empty);
                    osVersion = sb.ToString();
                    key.Close();
                }
                return osVersion;
            }
        }

        // returns "10.0"
        public static string OSVersionShort
        {
            get
            {
                string osVersion = String.Empty;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null)
                {
                    osVersion = (string)key.GetValue("CurrentVersion") ?? String.Empty;
                    key.Close();
                }
                return osVersion;
            }
        }

        // returns "15063"
        public static string OSVersionBuild
        {
            get
            {
                string osVersion = String.Empty;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null)
                {
                    // This is the same lookup as OSVersionShort, but it reads the build value
                    // instead.
                    osVersion = (string)key.GetValue("CurrentBuildNumber") ?? String.Empty;
                    key.Close();
                }
                return osVersion;
            }
        }

    }
}
