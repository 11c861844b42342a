/*
 * Exposes a COM class, found by its GUID, to .NET so callers can read and write extended data,
 * reach the extension dictionary, and delete or erase the object. No method has a managed body, so
 * the runtime forwards each call to the COM object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Mirilix.Interop.acad17
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F3C3049A-AADC-4F4E-B35E-B15AA27DA2E7")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("Mirilix.Interop.acad17.IAcadObjectEvents\0\0")]
    public class AcadMLeaderStyleClass : IAcadMLeaderStyle, AcadMLeaderStyle, IAcadObjectEvents_Event
    {
        /// <summary>
        /// Both results come back through out parameters as VARIANTs, and each DispId lets
        /// late-bound IDispatch callers find the member.
        /// </summary>
        [DispId(1026)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

        [DispId(1027)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetXData([In][MarshalAs(UnmanagedType.Struct)] object XDataType, [In][MarshalAs(UnmanagedType.Struct)] object XDataValue);

        [DispId(1028)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Delete();

        [DispId(1033)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();

        /// <summary>
        /// FHidden hides Erase from type library browsers, but it can still be called.
        /// </summary>
        [DispId(1141)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Erase();
    }
}
