/*
 * Exposes a creatable COM class with just two forwarding stubs: one takes typed ModelDoc2 and
 * Component2 interface pointers and returns a bool, and the other takes no arguments. Neither stub
 * has a managed body, and the class keeps no state of its own.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("A742BE56-7559-4B26-B4B5-B3CB49CBE6A6")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfaceFlattenFeatureDataClass : ISurfaceFlattenFeatureData, SurfaceFlattenFeatureData
    {

        /// <summary>
        /// Unlike AccessSelections in the other classes here, both arguments are marshaled as typed
        /// interfaces rather than IDispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] Component2 Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern void ReleaseSelectionAccess();
    }
}
