/*
 * Forwards calls to a creatable COM class offering selection access and a radiated-entity count,
 * getter and setter. The runtime routes every extern stub to the COM object. Radiated entities
 * move in both directions as IDispatch objects, so callers cast what they receive.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("678DCDDD-C6EC-4E81-8948-F9FB5C79F3E4")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SurfaceRadiateFeatureDataClass : ISurfaceRadiateFeatureData, SurfaceRadiateFeatureData
    {

        /// <summary>
        /// Late-bound form: TopDoc and Component are marshaled as IDispatch pointers, and the COM
        /// method's bool is returned as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern bool AccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.In] object Component);

        /// <summary>
        /// Typed form: the arguments are marshaled as ModelDoc2 and Component2 interface pointers,
        /// which the compiler checks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern bool IAccessSelections([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] ModelDoc2 TopDoc, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] [System.Runtime.InteropServices.In] Component2 Component);

        /// <summary>
        /// Takes no arguments and returns nothing, so the managed side gets no status from this
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Reads the count from the COM object on each call; no managed copy is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(8)]
        public virtual extern int GetRadiatedEntitiesCount();

        /// <summary>
        /// Returns one object marshaled from IDispatch; Count is forwarded without any managed
        /// check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(9)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetRadiatedEntities([System.Runtime.InteropServices.InAttribute()] int Count);

        /// <summary>
        /// DispArr is a single object passed by reference, so the COM method receives the address
        /// of one IDispatch pointer alongside Count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(10)]
        public virtual extern void ISetRadiatedEntities([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] [System.Runtime.InteropServices.InAttribute()] ref object DispArr);
    }
}
