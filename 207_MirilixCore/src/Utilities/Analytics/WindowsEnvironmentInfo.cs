/*
 * Collects hardware, operating system, display, runtime and product facts on Windows for analytics
 * reports. The values come from WMI queries, kernel32 P/Invoke, WinForms Screen, the registry and
 * app-wide services on UtilitiesFactory.Worker. The WMI-based getters catch exceptions and return
 * the exception message instead of throwing, so a returned string may be error text. The class
 * holds no state, so its methods can be called in any order.
 */
using System;
using Mirilix.Core.SharedUtilities;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Microsoft.Win32;

namespace Mirilix.Core.Utilities.Analytics
{
    public class WindowsEnvironmentInfo : IEnvironmentInfo
    {
        /// <summary>
        /// 2^30 bytes, used to turn byte counts into whole gibibytes.
        /// </summary>
        private const int GIGABYTE = 1073741824;

        /// <summary>
        /// Reads the first Win32_ComputerSystem instance. It returns an empty string when there is
        /// none. A missing or null property makes ToString throw, and the catch then returns that
        /// exception's message.
        /// </summary>
        public string GetManufacturer()
        {
            string info = string.Empty;
            try
            {
                ObjectQuery winQuery = new SelectQuery("Select * from Win32_ComputerSystem");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(winQuery))
                {
                    ManagementObject manObj = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
                    if (manObj != null)
                    {
                        info = manObj["Manufacturer"].ToString();
                    }
                }
            }
            catch (Exception exception)
            {
                info = exception.Message;
            }

            return info;
        }

        /// <summary>
        /// Same query and error handling as GetManufacturer, but reads the "Model" property.
        /// </summary>
        public string GetModel()
        {
            string info = string.Empty;
            try
            {
                ObjectQuery winQuery = new SelectQuery("Select * from Win32_ComputerSystem");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(winQuery))
                {
                    ManagementObject manObj = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
                    if (manObj != null)
                    {
                        info = manObj["Model"].ToString();
                    }
                }
            }
            catch (Exception exception)
            {
                info = exception.Message;
            }

            return info;
        }

        /// <summary>
        /// Only the first Win32_Processor instance is read, so a machine with several processor
        /// packages reports just one name.
        /// </summary>
        public string GetCpuModel()
        {
            string info = string.Empty;
            try
            {
                ObjectQuery cpuQuery = new SelectQuery("Select * from Win32_Processor");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(cpuQuery))
                {
                    ManagementObject manObj = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
                    if (manObj != null)
                    {
                        info = manObj["Name"].ToString();
                    }
                }
            }
            catch (Exception exception)
            {
                info = exception.Message;
            }

            return info;
        }

        public string GetArchitectureShortString()
        {
            // Three results: a 64-bit process gives "64", a 32-bit process on a 64-bit OS gives
            // "32on64", and anything else gives "32".
            return Environment.Is64BitProcess ? "64" : Environment.Is64BitOperatingSystem ? "32on64" : "32";
        }

        public int GetNumberScreens()
        {
            return Screen.AllScreens.Length;
        }

        public string GetPlatform()
        {
            return "Win";
        }

        public string GetDotNetFrameworkVersion()
        {
            // The literal text "null" stands in when the helper has no version.
            return EnvironmentHelper.DotNetFrameworkVersion?.Value ?? "null";
        }

        public string GetDotNetCoreVersion()
        {
            return "Not Tracked";
        }

        public string GetDotNetReleaseKey()
        {
            return EnvironmentHelper.DotNetReleaseKey?.ToString() ?? "null";
        }

        public string GetOperatingSystemString()
        {
            // The tests run in order, so any name containing "10" gives "Win10" before "7" is
            // tried. "Windows 8.1" gives "Win8.1". A name such as "Windows 8" matches none of the
            // tests and comes back unchanged.
            string version = VersionUtil.OSVersionName;

            if (version.Contains("10"))
            {
                return "Win10";
            }
            else if (version.Contains("8.1"))
            {
                return "Win8.1";
            }
            else if (version.Contains("7"))
            {
                return "Win7";
            }
            else
            {
                return version;
            }
        }

        public string GetOperatingSystemVersion()
        {
            return VersionUtil.OSVersionNumber;
        }

        public string GetOperatingSystemLocale()
        {
            return CultureInfo.InstalledUICulture.Name;
        }

        public string GetApplicationLocale()
        {
            return LocalizationUtil.CurrentLanguage.ShortCode;
        }

        /// <summary>
        /// A Graphics made from a zero window handle is tied to the desktop. Only the horizontal
        /// DPI is read, and the cast to int truncates it.
        /// </summary>
        public int GetScreenDpi()
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                return (int)g.DpiX;
            }
        }

        public string GetScreenResolution()
        {
            // Only the primary screen is measured; the result looks like "1920x1080".
            return $"{Screen.PrimaryScreen.Bounds.Width}x{Screen.PrimaryScreen.Bounds.Height}";
        }

        /// <summary>
        /// Returns total physical memory rounded to whole GiB, and 0 if the native call fails. For
        /// example, 8,321,499,136 bytes is 7.75 GiB and rounds to 8. Anything under half a GiB
        /// rounds to 0.
        /// </summary>
        public int GetTotalSystemMemory()
        {
            int memory = 0;
            Kernel32.MEMORYSTATUSEX statEx = new Kernel32.MEMORYSTATUSEX();
            if (Kernel32.GlobalMemoryStatusEx(statEx))
            {
                memory = (int) (Math.Round((double)statEx.ullTotalPhys / GIGABYTE));
            }
            return memory;
        }

        /// <summary>
        /// Same conversion as GetTotalSystemMemory, applied to available memory. Math.Round's
        /// default midpoint rounding sends exact halves to the even number, so 2.5 GiB gives 2.
        /// </summary>
        public int GetAvailableSystemMemory()
        {
            int memory = 0;
            Kernel32.MEMORYSTATUSEX statEx = new Kernel32.MEMORYSTATUSEX();
            if (Kernel32.GlobalMemoryStatusEx(statEx))
            {
                memory = (int)(Math.Round((double)statEx.ullAvailPhys / GIGABYTE));
            }
            return memory;
        }

        /// <summary>
        /// Returns the number of processors this process may run on. One reported processor gives 1
        /// directly. A failed affinity query also gives 1. Otherwise the result is the number of
        /// set bits in the process affinity mask; for example, mask 0b1011 gives 3.
        /// </summary>
        public int GetNumCores()
        {
            int numCores = 0;
            // -1 is the Win32 pseudo-handle for the current process.
            IntPtr currentProcHandle = new IntPtr(-1);

            Kernel32.SYSTEM_INFO systemInfoGetter;
            Kernel32.GetSystemInfo(out systemInfoGetter);

            if (systemInfoGetter.dwNumberOfProcessors == 1)
            {
                numCores = 1;
            }
            else
            {
                IntPtr processAffinityMask;
                IntPtr systemAffinityMask;
                if (Kernel32.GetProcessAffinityMask(currentProcHandle, out processAffinityMask, out systemAffinityMask) == 0)
                {
                    numCores = 1;
                }
                else
                {
                    // This counter counts one bits despite its name.
                    int zeroCount = 0;
                    // IntPtr.Size selects the 32-bit or 64-bit reading of the mask, so the shift
                    // loop covers the mask's full width.
                    if (IntPtr.Size == 4)
                    {
                        for (uint i = (uint)processAffinityMask.ToInt32(); i != 0; i >>= 1)
                        {
                            if ((i & 1) == 1)
                            {
                                zeroCount++;
                            }
                        }
                    }
                    else
                    {
                        for (ulong i = (ulong)processAffinityMask.ToInt64(); i != 0; i >>= 1)
                        {
                            if ((i & 1) == 1)
                            {
                                zeroCount++;
                            }
                        }
                    }
                    numCores = zeroCount;
                }
            }
            return numCores;
        }

        /// <summary>
        /// Turns the rows of a WMI class into dictionaries that map property name to string value,
        /// with null values stored as "null". A property name that repeats closes the current
        /// dictionary and opens a new one. For two instances with properties A and B, the result is
        /// two dictionaries. With no instances, the result is one empty dictionary. On an
        /// exception, the partly filled dictionary gets "Description" set to the message and is
        /// appended after any rows already collected.
        /// </summary>
        private List<Dictionary<string, string>> GetProps(string prop)
        {
            List<Dictionary<string, string>> propList = new List<Dictionary<string, string>>();
            Dictionary<string, string> propComponent = new Dictionary<string, string>();

            try
            { 
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM " + prop))
                using (ManagementObjectCollection results = mos.Get())
                {
                    foreach (ManagementObject mo in results)
                    {
                        using (mo)
                        {
                            foreach (PropertyData propertyData in mo.Properties)
                            {
                                if (propComponent.ContainsKey(propertyData.Name))
                                {
                                    propList.Add(propComponent);
                                    propComponent = new Dictionary<string, string>();
                                }
                                propComponent.Add(propertyData.Name, propertyData.Value?.ToString() ?? "null");
                            }
                        }
                    }
                }
                propList.Add(propComponent);
            }
            catch (Exception e)
            {
                propComponent["Description"] = e.Message;
                propList.Add(propComponent);
            }

            return propList;
        }

        /// <summary>
        /// Keeps only four fixed keys and puts an empty string where a key is missing, so every
        /// entry has the same shape.
        /// </summary>
        private IDictionary<string, string> GetGPUInfo(Dictionary<string, string> props)
        {
            Dictionary<string, string> list = new Dictionary<string, string>();
            string[] keys =
            {
                "Description",
                "AdapterRAM",
                "DriverVersion",
                "VideoModeDescription"
            };
            foreach (var key in keys)
            {
                if (props.ContainsKey(key))
                {
                    list[key] = props[key];
                } else {
                    list[key] = "";
                }
            }
            return list;
        }

        /// <summary>
        /// Makes one entry per dictionary from GetProps. A query error yields an entry whose
        /// Description is the error message. No controllers yields a single entry with all four
        /// fields empty.
        /// </summary>
        public IReadOnlyList<IDictionary<string, string>> GetGpuInfos()
        {
            List<Dictionary<string, string>> vcs = GetProps("Win32_VideoController");
            List<IDictionary<string, string>> gpus = new List<IDictionary<string, string>>();
            foreach (var vc in vcs)
            {
                gpus.Add(GetGPUInfo(vc));
            }
            return gpus.ToArray();
        }

        public string GetGpuInfosString()
        {
            IReadOnlyList<IDictionary<string, string>> gpuList = GetGpuInfos();
            // Uses "|" between GPUs and "; " between fields, for example "Description: X;
            // AdapterRAM: 4096; DriverVersion: 1.0; VideoModeDescription: Y".
            return string.Join("|", gpuList.Select(x => string.Join("; ", x.Select(y => y.Key + ": " + y.Value))));
        }

        public string GetActiveGpu()
        {
            List<Dictionary<string, string>> vcs = GetProps("Win32_VideoController");
            List<string> usedGpus = new List<string>();
            foreach (var vc in vcs)
            {
                string bitsPerPixel;
                string description;
                vc.TryGetValue("CurrentBitsPerPixel", out bitsPerPixel);
                vc.TryGetValue("Description", out description);

                // A controller is listed when both properties are present and its bits per pixel is not null.
                if (bitsPerPixel != null && bitsPerPixel != "null" && description != null)
                {
                    usedGpus.Add(description);
                }
            }
            // Returns an empty string when no controller qualifies.
            return string.Join("|", usedGpus);
        }

        public string GetApplicationVersion()
        {
            return UtilitiesFactory.Worker.GetBrand().BuildVersion;
        }

        public string GetAllInstalledVersions()
        {
            var installedVersions = new List<string>();

            try
            {
                // Opens the product's key under HKLM. When the key is absent, the list stays empty
                // and the method returns "None".
                using (var hive = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software"))
                {
                    if (hive != null)
                    {
                        var subKeys = hive.GetSubKeyNames();

                        foreach (var subKey in subKeys)
                        {
                            int test;
                            // Only subkeys whose names parse as nonzero integers are treated as
                            // installed versions.
                            if (int.TryParse(subKey, out test) && test != 0)
                            {
                                var buildNumber = GenericRegistryValues.GetRegistryRevuBuildNumber(subKey);
                                if (!string.IsNullOrEmpty(buildNumber))
                                {
                                    // Drops the text up to and including the first '.'. For
                                    // example, subkey "20" with build "20.3.1" yields "20.3.1".
                                    // With no '.' present, IndexOf gives -1, so the whole build
                                    // number is kept.
                                    var versionFragment = buildNumber.Substring(buildNumber.IndexOf('.') + 1);
                                    installedVersions.Add(subKey + "." + versionFragment);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Entries found before the failure are kept, so the result can look like
                // "20.3.1;Error".
                installedVersions.Add("Error");
            }

            return installedVersions.Count > 0 ? string.Join(";", installedVersions) : "None";
        }

        public string GetApplicationEdition()
        {
            return UtilitiesFactory.Worker.GetEntitlementService().ProductPackageName;
        }

        public bool GetIsProductLicensed()
        {
            // The product counts as licensed whenever the registry serial number is non-empty.
            return !string.IsNullOrEmpty(GenericRegistryValues.SerialNumberFromRegistry);
        }

        public string GetAnonymizedIp()
        {
            // Builds an AnalyticsPublicIp over the local application-data folder and a file source
            // factory, then delegates to its GetAnonymizedIp.
            var pathProvider = new AnalyticsPublicIp(
                UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(
                    IO.LocalDirectorySource.GetSpecialFolderPath(IO.BBFolders.LocalApplicationDataMirilixRevuVersion)), 
                    UtilitiesFactory.Worker.CreateFileSourceFactory());
            return pathProvider.GetAnonymizedIp();
        }
    }
}
