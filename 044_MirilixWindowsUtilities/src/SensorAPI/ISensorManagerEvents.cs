/*
 * COM callback interface with a single handler, which is called with a sensor and its SensorState
 * when that sensor enters.
 */
using System;
using System.Security;

using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    [ComImport, Guid("9B3B0B86-266A-4AAD-B21F-FDE5501001B7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     SuppressUnmanagedCodeSecurity]
    internal interface ISensorManagerEvents
    {
        [PreserveSig]
        int OnSensorEnter(ISensor pSensor, SensorState state);
    }
}
