/*
 * Declares a COM-imported class in which every method is an extern with no managed body, so the
 * runtime's COM interop forwards each call to the native object created under the class Guid. Two
 * overloads take a document and a component, one as typed interfaces and one as IDispatch objects.
 * The other members return an int count and a single Body2 for an int argument, pass an int with a
 * Body2 reference, and return a bool. No state is kept in managed code.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Because the class is ComImport with this Guid, constructing it with new asks COM to create
    /// the object registered under that CLSID, and FCanCreate marks it creatable in the type
    /// library.
    /// </summary>
    [Guid("97C75B25-7466-44CA-9E0A-31CAA7F928F0")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ThickenFeatureDataClass : IThickenFeatureData, ThickenFeatureData
    {
        /// <summary>
        /// This overload and the next differ only in marshaling: here ModelDoc2 and Component2
        /// cross as typed interface pointers, while the next one sends any object as an IDispatch
        /// pointer for late-bound callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool IAccessSelections([In(), MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In(), MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern bool AccessSelections([In(), MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In(), MarshalAs(UnmanagedType.IDispatch)] object Component);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void ReleaseSelectionAccess();
        /// <summary>
        /// Members of a ComImport class use HRESULT translation, so the int is the native
        /// out-retval and a failing HRESULT surfaces as an exception instead of a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int GetFeatureScopeBodiesCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Body2 IGetFeatureScopeBodies([In()] int Count);
        /// <summary>
        /// BodyArr is passed by reference as a single Body2 interface slot marked In, and Count
        /// travels as a separate int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void ISetFeatureScopeBodies([In()] int Count, [In()] [MarshalAs(UnmanagedType.Interface)] ref Body2 BodyArr);
        /// <summary>
        /// In COM interop the bool result is marshaled by default as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern bool IsBossFeature();
    }
}
