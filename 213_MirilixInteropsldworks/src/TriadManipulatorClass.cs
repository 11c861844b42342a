/*
 * Declares a COM-imported wrapper whose three extern members forward to the native object under
 * its Guid: one takes a double scale, one returns a bool, and one takes an int index with an int
 * color value.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("FD8A3CF7-7FC8-442B-97CD-AB247F81335F")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class TriadManipulatorClass : ITriadManipulator, TriadManipulator
    {
        /// <summary>
        /// These large dispatch ids are sent to IDispatch exactly as written and must match the
        /// native type library.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(196614)]
        public virtual extern void UpdateScale([In()] double Scale);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(196615)]
        public virtual extern bool UpdatePosition();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(196618)]
        public virtual extern void SetColorRefAtIndex([In()] int Index, [In()] int ColorRef);
    }
}
