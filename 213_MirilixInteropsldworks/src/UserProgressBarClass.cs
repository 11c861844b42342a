/*
 * Declares a COM-imported wrapper around the native object created from its Guid. Its extern
 * members take integer bounds with a title, an int position, and a new title, plus a parameterless
 * end call. Bounds and positions are plain ints, and titles cross as BSTRs.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("6F70FAC3-CE70-4041-B626-6B219F6CFD1D")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class UserProgressBarClass : IUserProgressBar, UserProgressBar
    {
        /// <summary>
        /// ProgressBarTitle is marshaled as a BSTR allocated for the call and freed by the
        /// marshaler afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool Start([In()] int LowerBound, [In()] int UpperBound, [In()] [MarshalAs(UnmanagedType.BStr)] string ProgressBarTitle);
        /// <summary>
        /// Position goes in as an int, and the native int result is returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern int UpdateProgress([In()] int Position);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern bool UpdateTitle([In()] [MarshalAs(UnmanagedType.BStr)] string ProgressBarTitle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern bool End();
    }
}
