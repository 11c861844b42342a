/*
 * Wraps the COM section-settings object for managed callers: the runtime forwards each extern
 * method to the COM class with this GUID, applying the marshalling set on each parameter. The
 * class declares IAcadObjectEvents as its event source.
 */
namespace Mirilix.Interop.acad17
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ClassInterface((short) 0), Guid("26A325BD-C715-48C5-AE7D-8E9EBEE01922"), ComSourceInterfaces(typeof(IAcadObjectEvents)), ComImport]
    public class AcadSectionSettingsClass : IAcadSectionSettings, AcadSectionSettings, IAcadObjectEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x402)]
        public virtual extern void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x403)]
        public virtual extern void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x404)]
        public virtual extern void Delete();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x421)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// The section type is passed as an enum value. The settings object travels by reference as
        /// an interface pointer, so the caller must pass a variable of type
        /// AcadSectionTypeSettings.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetSectionTypeSettings([In] AcSectionType secType, [In, MarshalAs(UnmanagedType.Interface)] ref AcadSectionTypeSettings pUnk);
        /// <summary>
        /// TypeLibFunc 0x40 hides Erase from type-library browsers, but it can still be called from
        /// managed code.
        /// </summary>
        [DispId(0x44d), TypeLibFunc((short) 0x40), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Erase();
    }
}
