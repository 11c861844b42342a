using System;
using System.Management;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// The machine's board as the system's management service reports it.
    /// </summary>
    public static class MotherboardInfo
    {
        /// <summary>
        /// The serial number of the first board, or null where the service cannot be asked or
        /// reports none.
        /// </summary>
        public static string SerialNumber
        {
            get
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard"))
                    {
                        foreach (ManagementObject board in searcher.Get())
                        {
                            return board["SerialNumber"]?.ToString().Trim();
                        }
                    }
                }
                catch (Exception e) when (e is ManagementException || e is NotImplementedException || e is PlatformNotSupportedException || e is TypeInitializationException || e is System.Runtime.InteropServices.COMException || e is UnauthorizedAccessException)
                {
                }
                return null;
            }
        }
    }
}
