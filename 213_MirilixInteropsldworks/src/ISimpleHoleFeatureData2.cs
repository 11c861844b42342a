/*
 * Declares a COM interface through which managed code reads and changes simple-hole feature data
 * in the host application: selection access, end-condition and direction references, and the
 * bodies the feature acts on. The runtime forwards each InternalCall method to the wrapped COM
 * object and marshals arguments as their attributes state. Getters return results through return
 * values and out parameters, and setters take the same kinds of objects back in.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// No InterfaceType attribute is given, so the runtime treats this interface as dual by
    /// default. Vtable slots follow the order of the declarations below, and DispIds are used only
    /// by late-bound calls.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("D98E9F26-73DB-4BD2-A967-31BF7EF35B5B")]
    [ComImport]
    public interface ISimpleHoleFeatureData2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        bool AccessSelections([In][MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In][MarshalAs(UnmanagedType.IDispatch)] object Component);

        /// <summary>
        /// This is the typed counterpart of AccessSelections: the document and component are passed
        /// as their own interface pointers rather than as IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool IAccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void ReleaseSelectionAccess();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetEndConditionReference(out int ReferenceType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        void SetEndConditionReference([In][MarshalAs(UnmanagedType.IDispatch)] object PDisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        int GetFeatureScopeBodiesCount();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Body2 IGetFeatureScopeBodies([In] int Count);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void ISetFeatureScopeBodies([In] int Count, [In][MarshalAs(UnmanagedType.Interface)] ref Body2 BodyArr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        int GetDirectionReference([MarshalAs(UnmanagedType.IDispatch)] out object Ref1, out int Type1, [MarshalAs(UnmanagedType.IDispatch)] out object Ref2, out int Type2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        bool SetDirectionReference([In][MarshalAs(UnmanagedType.IDispatch)] object Ref1, [In][MarshalAs(UnmanagedType.IDispatch)] object Ref2);
    }
}
