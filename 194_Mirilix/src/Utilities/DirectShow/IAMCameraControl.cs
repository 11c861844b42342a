// IAMCameraControl (strmif.h, DirectShow's camera control interface): DirectShowCamera reads the zoom range
// and reads and sets the zoom through it. It takes CameraControlProperty and CameraControlFlags of
// DirectShow.cs beside it (internal), so it is declared here and not in the DirectShow stand-in
// (stubs/DirectShow) that the core references. The declaration follows the Windows SDK: its IID and its
// three methods in order.
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.DirectShow
{
    [ComImport, Guid("C6E13370-30AC-11d0-A18C-00A0C9118956"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IAMCameraControl
    {
        [PreserveSig]
        int GetRange([In] CameraControlProperty Property, [Out] out int pMin, [Out] out int pMax, [Out] out int pSteppingDelta, [Out] out int pDefault, [Out] out CameraControlFlags pCapsFlags);

        [PreserveSig]
        int Set([In] CameraControlProperty Property, [In] int lValue, [In] CameraControlFlags Flags);

        [PreserveSig]
        int Get([In] CameraControlProperty Property, [Out] out int lValue, [Out] out CameraControlFlags Flags);
    }
}
