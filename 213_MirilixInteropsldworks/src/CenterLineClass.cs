/*
 * Declares a managed wrapper for a COM class whose methods have no managed bodies, so each call is
 * forwarded by the runtime to the underlying COM object and the returned interface pointers come
 * back wrapped as managed interfaces.
 */
namespace Mirilix.Interop.sldworks
{

    /// <summary>
    /// ComImport ties this class to the COM class with the GUID below; ClassInterfaceType.None
    /// generates no class interface, so callers use ICenterLine or CenterLine.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9680E56C-4D4E-4509-9742-C829BEFCD39A")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class CenterLineClass : Mirilix.Interop.sldworks.ICenterLine, Mirilix.Interop.sldworks.CenterLine
    {
        /// <summary>
        /// InternalCall with extern means the runtime supplies the call, and DispId 1 identifies it
        /// for late-bound dispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Mirilix.Interop.sldworks.CenterLine GetNext();

        /// <summary>
        /// DispId 2 must stay distinct from GetNext's 1, since dispatch callers select the method
        /// by this number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Mirilix.Interop.sldworks.Annotation GetAnnotation();
    }
}
