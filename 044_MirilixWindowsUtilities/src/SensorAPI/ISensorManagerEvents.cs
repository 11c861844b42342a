using System;
using System.Security;

using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    [ComImport, Guid("BD77DB67-45A8-42DC-8D00-6DCF15F8377A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     SuppressUnmanagedCodeSecurity]
    internal interface ISensorManagerEvents
    {
        /// <summary>
        /// This is the only callback. It must stay first, because COM dispatches by vtable slot.
        /// </summary>
        [PreserveSig]
        int OnSensorEnter(ISensor pSensor, SensorState state);
    }
}
