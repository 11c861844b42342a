/*
 * Reports facts about the running machine and process: user, machine name, CLR version,
 * environment variables, CPU architecture, and the installed .NET Framework version read from the
 * Windows registry. The framework lookup probes registry keys from newest to oldest and always
 * falls back to the runtime version. As a result, GetDotNetVersionWin returns a non-null string
 * unless the runtime version's ToString does not.
 */
using Mirilix.Core.Utilities;

using System;
using System.Collections.Generic;

using Microsoft.Win32;

namespace Mirilix.Common.Utilities
{
    public class EnvironmentHelper : IEnvironmentHelper
    {
        const string DOTNET_3_REG_KEY = "Software\\Microsoft\\NET Framework Setup\\NDP\\v3.0";
        const string DOTNET_3_5_REG_KEY = "Software\\Microsoft\\NET Framework Setup\\NDP\\v3.5";
        const string DOTNET_4_REG_KEY = "Software\\Microsoft\\NET Framework Setup\\NDP\\v4\\FULL";
        const string RELEASE_KEY = "Release";
        const string VERSION_KEY = "Version";


        /// <summary>
        /// Maps the DWORD "Release" value under the v4 Full key to a readable label. Release values
        /// not listed here fall through to the raw "Version" string.
        /// </summary>
        private readonly Dictionary<int, string> _netVersions = new Dictionary<int, string>
        {
            {378389, ".NET Framework 4.5"},
            {378675, ".NET Framework 4.5.1 installed with Windows 8.1"},
            {378758, ".NET Framework 4.5.1 installed on Windows 8, Windows 7 SP1, or Windows Vista SP2"},
            {379893, ".NET Framework 4.5.2"},
            {393295, ".NET Framework 4.6 installed with Windows 10"},
            {393297, ".NET Framework 4.6 installed on all other Windows OS versions"},
            {394254, ".NET Framework 4.6.1 installed on Windows 10"},
            {394271, ".NET Framework 4.6.1 installed on all other Windows OS versions"},
            {394802, ".NET Framework 4.6.2 installed on Windows 10 Anniversary Update"},
            {394806, ".NET Framework 4.6.2 installed on all other Windows OS versions"},
            {460798, ".NET Framework 4.7 installed on Windows 10 Creators Update"},
            {460805, ".NET Framework 4.7 installed on all other Windows OS versions"},
            {461308, ".NET Framework 4.7.1 installed on Windows 10 Fall Creators Update"},
            {461310, ".NET Framework 4.7.1 installed on all other Windows OS versions"}
        };

        public string GetUserName()
        {
            return Environment.UserName;
        }

        public string GetMachineName()
        {
            return Environment.MachineName;
        }

        public Version GetEnvironmentVersion()
        {
            return Environment.Version;
        }

        public string GetEnvironmentVariable(string pVariable)
        {
            return Environment.GetEnvironmentVariable(pVariable);
        }

        /// <summary>
        /// Virtual because the machine name is only a default identity; a subclass can supply a
        /// stronger identifier.
        /// </summary>
        public virtual string GetComputerUniqueID()
        {
            return GetMachineName();
        }

        /// <summary>
        /// If PROCESSOR_ARCHITECTURE is unset, the null concatenates as empty, leaving just "
        /// App=32-bit" or " App=64-bit". IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit
        /// one.
        /// </summary>
        public string GetArchitecture()
        {
            // Check to see if 32 or 64 machine, and then if we are running a 32bit app or 64bit app
            return GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") + (IntPtr.Size == 4 ? " App=32-bit" : " App=64-bit");
        }

        public virtual string GetDotNetVersion()
        {
            return GetDotNetVersionWin(false);
        }

        /// <summary>
        /// pShort selects the plain "Version" string or the mapped label. For example, with Release
        /// 394802 and pShort false, the result is the 4.6.2 Anniversary Update label from the
        /// table. With pShort true, the result is whatever "Version" holds.
        /// </summary>
        public string GetDotNetVersionWin(bool pShort)
        {
            string result = null;

            try
            {
                // Only one key is used: the v4 key wins if present, else v3.5, else v3.0.
                RegistryKey hklmRegKey = Registry.LocalMachine.OpenSubKey(DOTNET_4_REG_KEY, false);
                if (hklmRegKey != null)
                {
                    // If "Release" is absent, GetValue returns null and this unboxing throws. The
                    // empty catch below swallows that, and the runtime-version fallback takes
                    // over.
                    int netRegKeyValue = (int)hklmRegKey.GetValue(RELEASE_KEY);

                    if (!pShort && _netVersions.ContainsKey(netRegKeyValue))
                    {
                        result = _netVersions[netRegKeyValue];
                    }
                    else
                    {
                        result = (string)hklmRegKey.GetValue(VERSION_KEY);
                    }

                    hklmRegKey.Close();
                }
                else
                {
                    hklmRegKey = Registry.LocalMachine.OpenSubKey(DOTNET_3_5_REG_KEY, false);
                    if (hklmRegKey != null)
                    {
                        result = (string)hklmRegKey.GetValue(VERSION_KEY);

                        hklmRegKey.Close();
                    }
                    else
                    {
                        hklmRegKey = Registry.LocalMachine.OpenSubKey(DOTNET_3_REG_KEY, false);
                        if (hklmRegKey != null)
                        {
                            result = (string)hklmRegKey.GetValue(VERSION_KEY);

                            hklmRegKey.Close();
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when no key exists, no value was found, or any registry access threw.
            if (result == null)
            {
                if (pShort)
                {
                    result = GetEnvironmentVersion().ToString();
                }
                else
                {
                    result = "Registry key not found, possible version " + GetEnvironmentVersion().ToString();
                }
            }

            return result;
        }

    }
}
