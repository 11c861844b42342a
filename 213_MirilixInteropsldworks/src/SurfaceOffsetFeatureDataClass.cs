/*
 * Forwards calls to a creatable COM class that holds two separate lists plus selection-access
 * calls: faces typed as Face2, and entities passed as IDispatch objects. Every member is an extern
 * stub, so the runtime hands each call straight to the COM object and the class keeps nothing
 * itself. The face members use typed interface marshaling and the entity members use IDispatch.
 * Callers therefore get a Face2 directly from one pair but must cast the results of the other.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("AE587C54-9CEC-43E8-9A9B-318274B7D35F")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfaceOffsetFeatureDataClass : ISurfaceOffsetFeatureData, SurfaceOffsetFeatureData
    {

        /// <summary>
        /// Counts faces only, separately from GetEntitiesCount; each count comes from its own COM
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern int GetFacesCount();

        /// <summary>
        /// Marshaled as a Face2 interface pointer, so the result is typed without a cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Face2 IGetFaces([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// FaceArr is a single Face2 passed by reference, so the marshaller sends the address of
        /// one interface pointer along with Count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern void ISetFaces([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.InAttribute()] ref Face2 FaceArr);

        /// <summary>
        /// TopDoc and Component go in as IDispatch, which lets callers pass COM objects held as
        /// plain object; the bool result comes straight from the COM method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(7)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object Component);

        /// <summary>
        /// Typed form of AccessSelections: the compiler checks that TopDoc is a ModelDoc2 and
        /// Component is a Component2 before the call is marshaled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(8)]
        public virtual extern bool IAccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] Component2 Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(9)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Returns the entity count from the COM object on every call, independent of
        /// GetFacesCount.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(11)]
        public virtual extern int GetEntitiesCount();

        /// <summary>
        /// Unlike IGetFaces, the result is an untyped object from an IDispatch pointer and needs a
        /// cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(12)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetEntities([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// EntityArray is one object passed by reference and marshaled as IDispatch; Count is
        /// passed beside it unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(13)]
        public virtual extern void ISetEntities([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.InAttribute()] ref object EntityArray);
    }
}
