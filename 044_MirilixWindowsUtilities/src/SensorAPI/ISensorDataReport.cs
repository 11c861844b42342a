/*
 * COM interface for one sensor data report, which is read as a timestamp plus values looked up by
 * property key.
 */
using System; using Mirilix.Utilities.SensorAPI;
using System.Security;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    [ComImport, Guid("0AB9DF9B-C4B5-4796-8898-0470706A2E1D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     SuppressUnmanagedCodeSecurity]
    internal interface ISensorDataReport
    {
        [PreserveSig]
        int GetTimestamp(out SYSTEMTIME pTimeStamp);

        /// <summary>
        /// The value is passed by reference so the native side fills the caller's PropVariant.
        /// </summary>
        [PreserveSig]
        int GetSensorValue(PropertyKey pKey, [In, Out] ref PropVariant pValue);

        [PreserveSig]
        int GetSensorValues(IPortableDeviceKeyCollection pKeys,
                            [In, Out] ref IPortableDeviceValues pValues);

    }
}
