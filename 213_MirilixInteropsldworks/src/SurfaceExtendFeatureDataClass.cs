/*
 * Wraps a COM class so .NET code can create it and call it: every method is an extern stub with no
 * managed body, and the runtime forwards each call to the underlying COM object. The members form
 * three groups: a count with a get/set pair for items, two selection-access calls plus a release
 * call, and a count with a get/set pair for propagating edges. The class holds no managed state,
 * so every value lives in the COM object and each call reads or writes it directly.
 */
namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// FCanCreate marks the class as creatable. With ComImport and the Guid as its class
    /// identifier, new on this type asks COM to create that class instead of building a managed
    /// object. ClassInterfaceType.None means no class interface is generated, so callers reach the
    /// members only through the implemented interfaces.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("79EE057D-BE92-4557-B679-E04824A26C3F")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfaceExtendFeatureDataClass : ISurfaceExtendFeatureData, SurfaceExtendFeatureData
    {

        /// <summary>
        /// Returns the int from the COM object as is; nothing on the managed side caches it, so
        /// each call asks the object again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern int GetItemsCount();

        /// <summary>
        /// Count goes in unchanged, and the result comes back as one object marshaled from an
        /// IDispatch pointer, so callers must cast it to the interface they expect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetItems([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// ItemArr is a ref to a single object marshaled as IDispatch, so the marshaller passes the
        /// address of one interface pointer next to Count, not a managed array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern void ISetItems([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.InAttribute()] ref object ItemArr);

        /// <summary>
        /// Takes TopDoc and Component as untyped objects marshaled as IDispatch, so COM objects
        /// held as object are passed with no compile-time type check; the bool is returned as the
        /// COM method gives it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(12)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object Component);

        /// <summary>
        /// Same two inputs as AccessSelections, but marshaled as ModelDoc2 and Component2 interface
        /// pointers, so the compiler checks the argument types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(13)]
        public virtual extern bool IAccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.InAttribute()] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.InAttribute()] Component2 Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(14)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Each call reads the count from the COM object again; no managed copy is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(15)]
        public virtual extern int GetPropagatingEdgesCount();

        /// <summary>
        /// Unlike IGetItems, the result is marshaled as a typed Edge interface pointer, so it
        /// arrives as an Edge without a cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(17)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Edge IGetPropagatingEdges([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// EdgeArr passes one Edge by reference as an interface pointer, and Count travels beside
        /// it to the COM method unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(18)]
        public virtual extern void ISetPropagatingEdges([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.InAttribute()] ref Edge EdgeArr);
    }
}
