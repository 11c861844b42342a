/*
 * Declares a COM-imported wrapper whose extern members forward to the native object created under
 * its Guid. Callers can fetch a feature and a note count, and can get the notes either as one
 * VARIANT or through a typed Note call that takes an int. They can also read or write four double
 * extents. The getter fills caller variables through ref parameters, while the setter takes plain
 * values.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("C720C4AC-D477-42E1-B9FA-349415F7CB1A")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class TitleBlockClass : ITitleBlock, TitleBlock
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Feature GetFeature();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern int GetNoteCount();
        /// <summary>
        /// MarshalAs Struct returns a VARIANT, which interop converts to the managed object
        /// matching its contents, so the caller must inspect or cast the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetNotes();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Note IGetNotes([In()] int Count);
        /// <summary>
        /// Each ref double is In/Out: the caller's value goes in and is replaced by what the native
        /// side writes, and C# requires all four variables to be assigned before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void GetExtents([In()] [Out()] ref double XUpperLeft, [In()] [Out()] ref double YUpperLeft, [In()] [Out()] ref double XLowerRight, [In()] [Out()] ref double YLowerRight);
        /// <summary>
        /// Takes the same four coordinates by value, in the same upper-left then lower-right order
        /// as GetExtents.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void SetExtents([In()] double XUpperLeft, [In()] double YUpperLeft, [In()] double XLowerRight, [In()] double YLowerRight);
    }
}
