/*
 * Wraps a COM class for .NET: every method is an extern InternalCall that the runtime forwards to
 * the COM object by its dispatch identifier, so no logic runs in managed code. Strings cross as
 * BSTR and object parameters as VARIANT, and the event interface listed on the class lets .NET
 * handlers attach to the object's events.
 */
namespace Mirilix.Interop.acad17 {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.Expando;

    #pragma warning disable 1591

    /// <summary>
    /// ComImport ties the type to the COM class named by the Guid, and ClassInterfaceType.None
    /// generates no class interface, so callers reach the members through the implemented
    /// interfaces.
    /// </summary>
    [Guid("CC23CA32-9892-4FBA-A108-FE31CA0F35A6")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class AcadRegisteredApplicationClass : IAcadRegisteredApplication, AcadRegisteredApplication, IAcadObjectEvents_Event {
        
        // Methods:
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x402)]
        public virtual extern void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        /// <summary>
        /// Both inputs are VARIANTs passed through unchecked, so any mismatch shows up as an
        /// exception from the COM call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x403)]
        public virtual extern void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x404)]
        public virtual extern void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x409)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AcadDictionary GetExtensionDictionary();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x475), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Erase();
    }
}
