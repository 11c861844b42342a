using Mirilix.Utilities;
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace Mirilix.Utilities
{
    /// <summary>
    /// Utility class for pulling information about the product version and DLL Versions
    /// </summary>
    public class VersionUtil
    {
        /// <summary>
        /// Version pattern of the DLLs of the application.
        /// </summary>
        public const string DLLVersion = "15.5.*";
        /// <summary>
        /// Major version of the Product version of the application.
        /// </summary>
        public const int MajorVersion = 15;
        /// <summary>
        /// Minor version of the Product version of the application.
        /// </summary>
        public const int MinorVersion = 5;

        /// <summary>
        /// Returns the ProductVersion of the application 
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                string prodVersion = "0.0.0.0";
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software, Inc.\DradeZa");
                if (key != null)
                {
                    prodVersion = key.GetValue("ProductVersion") as string;
                    // When ProductVersion holds the marker string compared here, the real version
                    // is read from ProductVersion.Version.
                    if (prodVersion == LookupStrings.DecodeString("ᓡᒟᒝ"))
                        prodVersion = key.GetValue("ProductVersion.Version") as string;

                    key.Close();
                }

                return prodVersion;
            }
        }

        /// <summary>
        /// Gets a human-readable string in the form of '<os> <version>.<builddata> <architecture>'.
        /// </summary>
        public static string OSVersionString
        {
            get
            {
                // Empty when the key is missing. Missing values become empty strings, so the
                // separators remain and a key with none of the values gives " . ".
                string osVersion = string.Empty;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null)
                {
                    StringBuilder value = new StringBuilder();
                    value.Append(key.GetValue("ProductName") ?? string.Empty);
                    value.Append(' ');
                    value.Append(key.GetValue("CurrentVersion") ?? string.Empty);
                    value.Append('.');
                    value.Append(key.GetValue("CurrentBuildNumber") ?? string.Empty);
                    value.Append(' ');
                    value.Append(key.GetValue("BuildLabEx") ?? string.Empty);
                    osVersion = value.ToString();

                    key.Close();
                }

                return osVersion;
            }
        }
    }
}
