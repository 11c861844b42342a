/*
 * Forwards calls to a creatable COM class that manages a set of entities and selection access;
 * each member is an extern stub that the runtime dispatches to the COM object, with no managed
 * state in between. Selection access comes in an IDispatch form and a typed-interface form, and
 * there is a parameterless release call. An entity count with get and set calls moves the entities
 * as IDispatch objects.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("B32901E5-1A5D-4C16-98C6-2A3D7602F723")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfaceKnitFeatureDataClass : ISurfaceKnitFeatureData, SurfaceKnitFeatureData
    {

        /// <summary>
        /// Both inputs are marshaled as IDispatch, so late-bound callers can pass any COM object;
        /// the I-prefixed variant checks the types at compile time instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern bool IAccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] Component2 Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Returns the COM object's int on each call; no value is cached here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern int GetEntitiesCount();

        /// <summary>
        /// The result is one object marshaled from IDispatch, which the caller casts to the type it
        /// needs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetEntities([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// FaceArr is one object passed by reference as an IDispatch pointer, so the COM method
        /// receives the address of that pointer together with Count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(7)]
        public virtual extern void ISetEntities([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.InAttribute()] ref object FaceArr);
    }
}
