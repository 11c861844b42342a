using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Interface for obtaining device info metrics.
    /// 
    /// Note that this *MUST* return to managed functions available on both .NET Framework 4.8 and .NET 8.
    /// It cannot refer to any other assemblies, so it just needs to roll its own crap.
    /// </summary>
    public interface IEnvironmentInfo
    {
        /// <summary>
        /// Gets the current CPU Architecture used by the machine
        /// </summary>
        /// <returns>Architecture of the current machine(x64, x86, arm...)</returns>
        string GetArchitectureShortString();

        /// <summary>
        /// Gets the number of screens connected
        /// </summary>
        int GetNumberScreens();

        /// <summary>
        /// Enum value representing the Operating System's platform identifier.
        /// </summary>
        string GetPlatform();

        /// <summary>
        /// Gets the current version of the .NetFramework for the current environment
        /// </summary>
        /// <returns>ie. 4.6.1</returns>
        string GetDotNetFrameworkVersion();

        /// <summary>
        /// Gets the current version of .NET Core for the current environment
        /// </summary>
        /// <returns></returns>
        string GetDotNetCoreVersion();

        /// <summary>
        /// Gets the release key.  It is a number which can be used to identify the installed version of .NET
        /// based on checking the registry: HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\Release
        /// https://msdn.microsoft.com/en-us/library/hh925568(v=vs.110).aspx#net_b
        /// </summary>
        string GetDotNetReleaseKey();

        /// <summary>
        /// Simple function to retreive only the operating system (Windows or MacOSX)
        /// </summary>
        /// <returns>Returns the string representing the product family name for the operating system</returns>
        string GetOperatingSystemString();

        /// <summary>
        /// Returns the current version of Windows the user's computer is using, based on the registry.
        /// </summary>
        /// <returns>The version of Windows</returns>
        /// <example>6.2</example>
        string GetOperatingSystemVersion();

        /// <summary>
        /// Returns the OS's current culture
        /// </summary>
        /// <returns></returns>
        string GetOperatingSystemLocale();

        /// <summary>
        /// Returns the Application's current culture
        /// </summary>
        /// <returns></returns>
        string GetApplicationLocale();

        /// <summary>
        /// Gets the current screen DPI
        /// </summary>
        /// <returns>integer representing the DPI</returns>
        int GetScreenDpi();

        /// <summary>
        /// Gets the current resolution of the primary display.
        /// </summary>
        /// <returns>resultion of a display</returns>
        /// <example>1600x768</example>
        string GetScreenResolution();

        /// <summary>
        /// The total available physical memory in MB
        /// </summary>
        /// <returns>Amount of memory in MB</returns>
        int GetTotalSystemMemory();

        /// <summary>
        /// Amount of memory available
        /// </summary>
        /// <returns>Amount of memory in MB</returns>
        int GetAvailableSystemMemory();

        /// <summary>
        /// Gets the number of CPU cores
        /// </summary>
        int GetNumCores();

        /// <summary>
        /// Find the active Gpu that is detected
        /// </summary>
        /// <returns>Gets the first active GPU detected</returns>
        string GetActiveGpu();

        /// <summary>
        /// Gets the version of the application the logger was created for
        /// </summary>
        /// <returns>A version string for the application instance</returns>
        string GetApplicationVersion();

        /// <summary>
        /// Generates a deliminated list of all of the active versions of Revu
        /// on the machine
        /// </summary>
        /// <returns>List of versions</returns>
        string GetAllInstalledVersions();

        /// <summary>
        /// Gets the edition of the application the logger was created for
        /// </summary>
        /// <returns>An edition string for the application instance</returns>
        string GetApplicationEdition();

        /// <summary>
        /// Gets if the application is currently licensed or not
        /// </summary>
        /// <returns></returns>
        bool GetIsProductLicensed();

        /// <summary>
        /// Poll from an outside server to obtain the anonymized version of the current IP address
        /// </summary>
        /// <returns>Anonymized version of the IP address for the local machine</returns>
        string GetAnonymizedIp();

        /// <summary>
        /// Obtains the local GPU metadata
        /// </summary>
        /// <returns>list of GPU's</returns>
        IReadOnlyList<IDictionary<string, string>> GetGpuInfos();

        /// <summary>
        /// Retrieves a delimited GPU infos
        /// </summary>
        /// <returns>Get GPU infos</returns>
        string GetGpuInfosString();

        /// <summary>
        /// Gets the manufacturer as indicated by Windows Management Instrumentation
        /// </summary>
        string GetManufacturer();

        /// <summary>
        /// Gets the model inferred by Windows Management Instrumentation
        /// </summary>
        string GetModel();

        /// <summary>
        /// Gets the model and speed of the cpu inferred by Windows Management Instrumentation
        /// At present, Mirilix Revu and Studio Desktop only support Intel/AMD CPUs.
        /// </summary>
        string GetCpuModel();
    }
}
