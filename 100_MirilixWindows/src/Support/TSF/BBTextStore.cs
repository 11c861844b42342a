/*
 * Declares a flags enum and the COM interop definition of the Text Services Framework anchor
 * interface, which marks a position in a text stream. Its methods compare, shift, clone and track
 * change history for anchors.
 */
using System;

using System.Runtime.InteropServices;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Support.Annotations.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Support.TSF
{
	#region enums

	[Flags]
    public enum GXFPF
    {
        GXFPF_ROUND_NEAREST = 0x1,
        GXFPF_NEAREST = 0x2
    }
	#endregion

	#region interfaces

    /// <summary>
    /// With ComImport and InterfaceIsIUnknown the runtime calls methods through the vtable in
    /// declared order, so members must not be reordered; a failed HRESULT surfaces as a thrown
    /// COMException.
    /// </summary>
    [ComImport]
    [Guid("0FEB7E34-5A60-4356-8EF7-ABDEC2FF7CF8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAnchor
    {
        void SetGravity([In, ComAliasName("TSF.TsGravity")] TsGravity gravity);


        void GetGravity([ComAliasName("TSF.TsGravity")] out TsGravity pgravity);


        /// <summary>
        /// MarshalAs Bool marshals the out flag as a 4-byte Win32 BOOL.
        /// </summary>
        void IsEqual([In, MarshalAs(UnmanagedType.Interface)] IAnchor paWith,
            [MarshalAs(UnmanagedType.Bool)] out bool pfEqual);


        void Compare([In, MarshalAs(UnmanagedType.Interface)] IAnchor paWith, out int plResult);


        void Shift([In] uint dwFlags, [In] int cchReq, out int pcch,
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paHaltAnchor);


        void ShiftTo([In, MarshalAs(UnmanagedType.Interface)] IAnchor paSite);


        void ShiftRegion([In] uint dwFlags, [In, ComAliasName("TSF.TsShiftDir")] TsShiftDir dir,
            [MarshalAs(UnmanagedType.Bool)] out bool pfNoRegion);


        void SetChangeHistoryMask([In] uint dwMask);


        void GetChangeHistory(out TS_CH pdwHistory);


        void ClearChangeHistory();

        /// <summary>
        /// Returns the new anchor through an out parameter, the COM convention for handing back
        /// interfaces.
        /// </summary>
        void Clone([MarshalAs(UnmanagedType.Interface)] out IAnchor ppaClone);
    }
	#endregion
}
