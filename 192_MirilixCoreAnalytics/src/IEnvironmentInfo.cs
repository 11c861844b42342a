using System;
using System.Collections.Generic;

namespace Mirilix.Core.Analytics
{
    /// <summary>
    /// Host reported environment information
    /// </summary>
    public interface IEnvironmentInfo
    {
        /// <summary>
        /// Environment values the host reports for analytics events.
        /// </summary>
        string GetArchitectureShortString();

        int GetNumberScreens();

        string GetPlatform();

        string GetDotNetFrameworkVersion();

        string GetDotNetCoreVersion();

        /// <summary>
        /// A number that identifies the .NET Framework install available on the system
        /// </summary>
        string GetDotNetReleaseKey();

        /// <summary>
        /// Alphanumeric operating system description
        /// </summary>
        string GetOperatingSystemString();

        /// <summary>
        /// Numeric version number for the operating system (comma separated)
        /// </summary>
        string GetOperatingSystemVersion();

        /// <summary>
        /// Operating system UI language and locale
        /// </summary>
        string GetOperatingSystemLocale();

        /// <summary>
        /// Application UI language and locale
        /// </summary>
        string GetApplicationLocale();

        /// <summary>
        /// Monitor DPI x.1
        /// </summary>
        int GetScreenDpi();
        string GetScreenResolution();

        /// <summary>
        /// Total installed memory in MB
        /// </summary>
        int GetTotalSystemMemory();

        /// <summary>
        /// Memory still available to start applications
        /// </summary>
        int GetAvailableSystemMemory();

        /// <summary>
        /// CPU core count. Note this attribute may be a string in the future.
        /// </summary>
        int GetNumCores();

        string GetActiveGpu();

        /// <summary>
        /// Application version number
        /// </summary>
        string GetApplicationVersion();

        string GetAllInstalledVersions();

        /// <summary>
        /// Application build flavor
        /// </summary>
        string GetApplicationEdition();

        /// <summary>
        /// This indicates the application's licenses status, which is either trial expired, trial active (not in expired state at 
        /// startup), purchased product, and may have other states considered "unlicensed"
        /// Applies only to Mirilix desktop products
        /// </summary>                           
        bool GetIsProductLicensed();

        string GetAnonymizedIp();

        IReadOnlyList<IDictionary<string, string>> GetGpuInfos();
        string GetGpuInfosString();

        string GetManufacturer();

        string GetModel();

        string GetCpuModel();
    }
}
