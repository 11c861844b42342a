/*
 * Gathers facts about the machine, the display, the runtime, the product and its installs for an
 * analytics environment interface on Windows, and returns most of them as short strings or
 * whole-number counts. The values come from the .NET Environment class, Windows Forms screens,
 * GDI+, Win32 memory and processor calls through Kernel32 interop, WMI queries and the registry.
 * The GPU methods share GetProps, which flattens WMI results into a list of string dictionaries,
 * and each of them then picks its own fields from that list. Several methods catch failures and
 * return a fallback such as 0, "0", "Error" or "None" instead of throwing.
 */
using Mirilix.Common.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Utilities.Interop;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.Analytics
{
    public class WinAnalyticsEnvironmentProvider : IAnalyticsEnvironmentProvider
    {
        /// <summary>
        /// Number of bytes in a gigabyte (2^30), used to turn the raw byte counts from the memory
        /// status call into whole gigabytes.
        /// </summary>
        private const int GIGABYTE = 1073741824;

        /// <summary>
        /// The process bitness is checked first, so a 32-bit process is reported as "32on64" only
        /// when the OS itself is 64-bit.
        /// </summary>
        public string GetArchitectureShortString()
        {
            if (Environment.Is64BitProcess)
            {
                return "64";
            }

            return Environment.Is64BitOperatingSystem ? "32on64" : "32";
        }

        public int GetNumberScreens()
        {
            return Screen.AllScreens.Length;
        }

        public string GetPlatform()
        {
            return "Win";
        }

        public string GetDotNetVersion()
        {
            var eh = new EnvironmentHelper();
            return eh.GetDotNetVersionWin(true);
        }

        public string GetOperatingSystemString()
        {
            var osName = VersionUtil.OSVersionName;
            // The checks run in this order, so a name containing both "10" and "7" maps to Win10,
            // and a name that matches none of them is returned unchanged.
            if (osName.Contains("10"))
            {
                return "Win10";
            }

            if (osName.Contains("8.1"))
            {
                return "Win8.1";
            }

            if (osName.Contains("7"))
            {
                return "Win7";
            }
            return osName;
        }

        public string GetOperatingSystemVersion()
        {
            return VersionUtil.OSVersionNumber;
        }

        public string GetOperatingSystemLocale()
        {
            return LocalizationUtil.GetInstalledCulture();
        }

        public string GetApplicationLocale()
        {
            return LocalizationUtil.CurrentLanguage.ShortCode;
        }

        public int GetScreenDpi()
        {
            // A Graphics created for a zero window handle draws on the desktop, so DpiX is the
            // horizontal DPI of the screen; the cast truncates any fractional part.
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                return (int)g.DpiX;
            }
        }

        public int GetScreenScale()
        {
            return -1;
        }

        public string GetScreenResolution()
        {
            // Only the primary screen is measured, in pixels, which gives a result such as
            // "1920x1080".
            return $"{Screen.PrimaryScreen.Bounds.Width}x{Screen.PrimaryScreen.Bounds.Height}";
        }

        public int GetTotalSystemMemory()
        {
            var gigabytes = 0;
            var memory = new Kernel32.MEMORYSTATUSEX();
            if (Kernel32.GlobalMemoryStatusEx(memory))
            {
                // Rounds to the nearest gigabyte: 17,003,470,848 bytes / 1,073,741,824 ≈ 15.84,
                // which gives 16. If the call fails, the method returns 0.
                gigabytes = (int)Math.Round(memory.ullTotalPhys/(double)GIGABYTE);
            }

            return gigabytes;
        }

        public int GetAvailableSystemMemory()
        {
            var gigabytes = 0;
            var memory = new Kernel32.MEMORYSTATUSEX();
            if (Kernel32.GlobalMemoryStatusEx(memory))
            {
                // Uses the same rounding as total memory; 3,758,096,384 bytes is exactly 3.5, and
                // Math.Round's default round-half-to-even turns that into 4.
                gigabytes = (int)Math.Round(memory.ullAvailPhys/(double)GIGABYTE);
            }

            return gigabytes;
        }

        /// <summary>
        /// Counts the logical processors the current process may run on. A single-processor system
        /// gives 1, a failed affinity query gives 1, and otherwise the result is the number of set
        /// bits in the process affinity mask.
        /// </summary>
        public int GetNumCores()
        {
            int num = 0;
            // -1 is the Win32 pseudo-handle for the current process.
            var pHandle = new IntPtr(-1);
            Kernel32.SYSTEM_INFO sysInfo;
            Kernel32.GetSystemInfo(out sysInfo);
            if (sysInfo.dwNumberOfProcessors == 1)
            {
                num = 1;
            }
            else
            {
                IntPtr pAffinity;
                IntPtr pSysAffinity;
                var error = Kernel32.GetProcessAffinityMask(pHandle, out pAffinity, out pSysAffinity);
                if (error == 0)
                {
                    num = 1;
                }
                else
                {
                    int count = 0;
                    // The mask is pointer-sized, so it is walked as 32 bits in a 32-bit process
                    // and as 64 bits otherwise; a mask of 0b1011 counts 3.
                    if (IntPtr.Size == 4)
                    {
                        // Casting through int keeps the bit pattern, so a sign bit in the mask is
                        // still counted after the conversion to uint.
                        for (uint i = (uint)(int)pAffinity; i != 0; i >>= 1)
                        {
                            if ((i & 0x1) == 1)
                                count++;
                        }
                    }
                    else
                    {
                        for (ulong i = (ulong)(long)pAffinity; i != 0; i >>= 1)
                        {
                            if ((i & 0x1) == 1)
                                count++;
                        }
                    }
                    num = count;
                }
            }
            return num;
        }

        /// <summary>
        /// Runs a WMI SELECT * over the named class and turns each returned object's properties
        /// into a dictionary of name to text, writing null values as "null". The last dictionary is
        /// added after the loop, so an empty result still gives one empty dictionary. On an
        /// exception, the dictionary being built gets the message under "Description" and is added,
        /// so entries collected before the failure are kept and the error appears as one more
        /// entry.
        /// </summary>
        private List<Dictionary<string, string>> GetProps(string prop)
        {
            var output = new List<Dictionary<string, string>>();
            var props = new Dictionary<string, string>();
            try
            {
                using (var driveQuery = new ManagementObjectSearcher("SELECT * FROM " + prop))
                using (var results = driveQuery.Get())
                {
                    foreach (ManagementObject queryObj in results)
                    {
                        using (queryObj)
                        {
                            foreach (var term in queryObj.Properties)
                            {
                                // A property name that repeats means the previous object is
                                // complete, so each WMI object gets its own dictionary as long as
                                // every object lists the same property names.
                                if (props.ContainsKey(term.Name))
                                {
                                    output.Add(props);
                                    props = new Dictionary<string, string>();
                                }

                                // value is a property type that toString's to he actual thing we want to read
                                props.Add(term.Name, term.Value?.ToString() ?? "null");
                            }
                        }
                    }
                }
                output.Add(props);
            }
            catch (Exception e)
            {
                props["Description"] = e.Message;
                output.Add(props);
            }
            return output;
        }

        /// <summary>
        /// Copies all four keys. A key that is missing, such as in an empty or error result,
        /// becomes "null".
        /// </summary>
        private Dictionary<string, string> GetGPUInfo(Dictionary<string, string> props)
        {
            var dictionary = new Dictionary<string, string>
            {
                ["Description"] = GetValueOrNull(props, "Description"),
                ["AdapterRAM"] = GetValueOrNull(props, "AdapterRAM"),
                ["DriverVersion"] = GetValueOrNull(props, "DriverVersion"),
                ["VideoModeDescription"] = GetValueOrNull(props, "VideoModeDescription")
            };
            return dictionary;
        }

        private static string GetValueOrNull(Dictionary<string, string> props, string key)
        {
            return props.TryGetValue(key, out var value) ? value : "null";
        }

        /// <summary>
        /// Produces one four-key dictionary per entry from GetProps, so a failed query gives one
        /// entry whose Description holds the error message and whose other three keys are "null".
        /// </summary>
        public List<Dictionary<string, string>> GetGpuInfos()
        {
            const string prop = "Win32_VideoController";
            var gpusFromPc = GetProps(prop);

            var output = new List<Dictionary<string, string>>();
            foreach (var gpu in gpusFromPc)
            {
                output.Add(GetGPUInfo(gpu));
            }

            return output;
        }

        public string GetGpuInfosString()
        {
            var infos = GetGpuInfos();
            // Joins the key/value pairs of one GPU with "; " and separate GPUs with "|", e.g.
            // "Description: A; AdapterRAM: 1073741824; DriverVersion: 1.0; VideoModeDescription:
            // null|Description: B; ...".
            return string.Join("|", infos.Select(x => string.Join("; ", x.Select(y => y.Key + ": " + y.Value))));
        }

        public string GetActiveGpu()
        {
            const string prop = "Win32_VideoController";
            var gpu = GetProps(prop);
            var output = new List<string>();
            foreach (var info in gpu)
            {
                info.TryGetValue("CurrentBitsPerPixel", out var bits);
                info.TryGetValue("Description", out var name);
                // GetProps writes a missing WMI value as the text "null", so only adapters that
                // report a real CurrentBitsPerPixel value are listed. If none qualify, the result
                // is an empty string.
                if (bits != null && bits != "null" && name != null)
                {
                    output.Add(name);
                }
            }
            return string.Join("|", output);
        }


        public string GetApplicationVersion()
        {
            var devora = Strings.BrandRevuVersion;
            var build = "0";

            try
            {
                build = UtilitiesFactory.Worker?.GetProductInformation().Build ?? "0";
                if (build.Contains("."))
                {
                    build = build.Substring(build.LastIndexOf(".", StringComparison.Ordinal) + 1);
                }
            }
            catch
            {
            }

            return $"{devora}.{build}";
        }

        /// <summary>
        /// Treats numeric subkey names other than 0 under the vendor key in HKLM as year keys. For
        /// each one, the registered build number loses everything up to its first dot and gets the
        /// year as a prefix: year 2019 with "19.3.2" gives "2019.3.2", and a build number with no
        /// dot is kept whole.
        /// </summary>
        public string GetAllInstalledVersions()
        {
            var versions = new List<string>();
            try
            {
                using (var guts = Registry.LocalMachine.OpenSubKey($@"Software\Mirilix Software"))
                {
                    if (guts != null)
                    {
                        foreach (var subYear in guts.GetSubKeyNames())
                        {
                            if (int.TryParse(subYear, out int year))
                            {
                                if (year == 0)
                                    continue;

                                var version = GenericRegistryValues.GetRegistryRevuBuildNumber(subYear);
                                if (!string.IsNullOrEmpty(version))
                                {
                                    // trim to actual build number
                                    var actualBuildNumber = version.Substring(version.IndexOf('.') + 1);
                                    versions.Add(subYear + "." + actualBuildNumber);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Entries collected before the exception stay in the list, so the result can read
                // like "2019.3.2;Error".
                versions.Add("Error");
            }

            return versions.Count > 0 ? string.Join(";", versions) : "None";
        }

        public string GetApplicationEdition()
        {
            return GenericRegistryValues.EditionString;
        }

        public bool GetIsProductLicensed()
        {
            // The product counts as licensed whenever the registry serial number is non-empty; the
            // number itself is not checked here.
            return !string.IsNullOrEmpty(GenericRegistryValues.SerialNumberFromRegistry);
        }

        public string GetAnonymizedIp()
        {
            var apip = new AnalyticsPublicIp();
            return apip.GetAnonymizedIp();
        }
    }
}
