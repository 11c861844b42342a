/*
 * Forwards calls to a creatable COM class with selection-access calls and a bounding-entity count,
 * getter and setter. Each member is an extern stub that the runtime routes to the COM object, and
 * the class stores no managed state.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("467C984E-DF2D-4644-B4CF-0AC4A722323B")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfacePlanarFeatureDataClass : ISurfacePlanarFeatureData, SurfacePlanarFeatureData
    {

        /// <summary>
        /// Both arguments are marshaled as IDispatch, so any COM object held as object can be
        /// passed; the COM method's bool is returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object Component);

        /// <summary>
        /// Typed variant taking ModelDoc2 and Component2 interface pointers, so wrong argument
        /// types fail at compile time instead of in the COM call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern bool IAccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] Component2 Component);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Each call asks the COM object for the count; nothing is cached here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        public virtual extern int GetBoundingEntitiesCount();

        /// <summary>
        /// Count goes in unchanged; the result is one object marshaled from IDispatch and must be
        /// cast by the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetBoundingEntities([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// Unlike the set methods in the other classes here, this one takes only Count and returns
        /// an object marshaled from IDispatch, with no array reference; the caller receives an
        /// object back rather than passing entities in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object ISetBoundingEntities([System.Runtime.InteropServices.InAttribute()] int Count);
    }
}
