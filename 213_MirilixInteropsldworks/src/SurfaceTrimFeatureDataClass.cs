/*
 * Forwards calls to a creatable COM class with selection access, an int type query and two lists:
 * trim tools passed as IDispatch objects, and pieces to keep typed as Body2. The runtime routes
 * each extern stub to the COM object, and the class keeps no managed state. The two lists use
 * different marshaling, so trim-tool results need a cast while piece results arrive as Body2.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("2FB4B7B6-87B4-4B10-8961-9EBF65EAC73F")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfaceTrimFeatureDataClass : ISurfaceTrimFeatureData, SurfaceTrimFeatureData
    {

        /// <summary>
        /// TopDoc and Component are marshaled as IDispatch, and the bool comes back unchanged from
        /// the COM method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object Component);

        /// <summary>
        /// Typed counterpart of AccessSelections, taking ModelDoc2 and Component2 interface
        /// pointers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern bool IAccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] Component2 Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// This parameterless GetType hides object.GetType, so a call on a
        /// SurfaceTrimFeatureDataClass reference gets this int from COM. To obtain the runtime
        /// System.Type, first cast the instance to object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern int GetType();

        /// <summary>
        /// Counts trim tools only; the pieces list has its own count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(5)]
        public virtual extern int GetTrimToolsCount();

        /// <summary>
        /// The result is an untyped object from an IDispatch pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetTrimTools([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// DispArr is one object passed by reference as IDispatch, with Count sent beside it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(7)]
        public virtual extern void ISetTrimTools([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.InAttribute()] ref object DispArr);

        /// <summary>
        /// Returns the pieces-to-keep count from the COM object on each call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(9)]
        public virtual extern int GetPiecesToKeepCount();

        /// <summary>
        /// Marshaled as a Body2 interface pointer, so the piece arrives typed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Body2 IGetPiecesToKeep([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// BodyArr is a single Body2 passed by reference, so the marshaller passes the address of
        /// one interface pointer with Count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(11)]
        public virtual extern void ISetPiecesToKeep([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.InAttribute()] ref Body2 BodyArr);
    }
}
