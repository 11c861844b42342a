/*
 * Declares a COM-imported class whose extern members forward each call to the native object
 * created under its Guid. It has members named for selection access, a getter and a setter that
 * pass an end-condition reference as IDispatch, and a parameterless initializer. Nothing is stored
 * in managed code.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("5B68F72E-AAEE-4544-8EA9-72C8DD408039")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ThreadFeatureDataClass : IThreadFeatureData, ThreadFeatureData
    {
        /// <summary>
        /// TopDoc is typed as ModelDoc here, not ModelDoc2, and crosses as that interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool AccessSelections([In(), MarshalAs(UnmanagedType.Interface)] ModelDoc TopDoc, [In(), MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void ReleaseSelectionAccess();
        /// <summary>
        /// The reference travels as an IDispatch pointer in both directions, so the getter hands
        /// back a plain object that the caller must cast, and the setter accepts any object
        /// marshalable as IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object GetEndConditionReference();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void SetEndConditionReference([In()] [MarshalAs(UnmanagedType.IDispatch)] object Value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void InitializeThreadData();
    }
}
