/*
 * COM entry point for sensors: it queries them by category, type or ID, registers a manager event
 * sink, and requests access for a collection, with results returned as HRESULT ints.
 */
using System;
using System.Security;


using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    // per http://msdn.microsoft.com/en-us/library/windows/desktop/dd317671(v=vs.85).aspx
    [ComImport, Guid("BD77DB67-45A8-42DC-8D00-6DCF15F8377A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     SuppressUnmanagedCodeSecurity]
    internal interface ISensorManager
    {
        [PreserveSig]
        int GetSensorsByCategory([In] Guid pSensorCategory, out ISensorCollection pSensorsFound);

        [PreserveSig]
        int GetSensorsByType([In] Guid pSensorType, out ISensorCollection pSensorsFound);

        [PreserveSig]
        int GetSensorByID([In] Guid pSensorID, out ISensor pSensorsFound);

        /// <summary>
        /// Registers the ISensorManagerEvents object that will receive OnSensorEnter calls.
        /// </summary>
        [PreserveSig]
        int SetEventSink(ISensorManagerEvents pEvents);

        /// <summary>
        /// Takes the window handle as an IntPtr and a bool for whether the permission request is
        /// modal.
        /// </summary>
        [PreserveSig]
        int RequestPermissions([In] IntPtr pHWnd,
                               [In] ISensorCollection pSensors,
                               [In] bool pModal);
    }
}
