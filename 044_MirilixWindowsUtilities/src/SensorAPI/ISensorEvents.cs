/*
 * COM callback interface that a sensor calls on state changes, new data reports, other events and
 * leaving; each handler returns an HRESULT as an int.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    [ComImport, Guid("5D8DCC91-4641-47E7-B7C3-B74F48A6C391"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     SuppressUnmanagedCodeSecurity]
    internal interface ISensorEvents
    {
        [PreserveSig]
        int OnStateChanged(ISensor pSensor, SensorState state);

        [PreserveSig]
        int OnDataUpdated(ISensor pSensor, ISensorDataReport pNewData);

        [PreserveSig]
        int OnEvent(ISensor pSensor, Guid eventID, IPortableDeviceValues pEventData);

        /// <summary>
        /// Receives only a Guid, not the sensor object.
        /// </summary>
        [PreserveSig]
        int OnLeave(Guid pID);
    }
}
