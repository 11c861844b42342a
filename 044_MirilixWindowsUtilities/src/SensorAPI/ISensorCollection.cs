/*
 * Declares the COM interface for a collection of sensors; each method returns its HRESULT as an
 * int, so callers check the code instead of catching exceptions.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    // per http://msdn.microsoft.com/en-us/library/windows/desktop/dd371464(v=vs.85).aspx
    [ComImport, Guid("23571E11-E545-4DD8-A337-B89BF44B10DF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     SuppressUnmanagedCodeSecurity]
    internal interface ISensorCollection
    {
        /// <summary>
        /// The index is 64-bit, matching the count that GetCount returns.
        /// </summary>
        [PreserveSig]
        int GetAt(UInt64 pIndex, out ISensor pSensor);

        [PreserveSig]
        int GetCount(out UInt64 pCount);

        [PreserveSig]
        int Add(ISensor pSensor);

        [PreserveSig]
        int Remove(ISensor pSensor);

        [PreserveSig]
        int RemoveByID(Guid pSensorID);

        [PreserveSig]
        int Clear();
 
    }
}
