/*
 * Forwards two ISplineHandle calls to a COM object, Reset with no arguments and Select with a
 * single flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("155B2D9E-5D63-4571-87CE-086DE4A5341D")]
    public class SplineHandleClass : ISplineHandle, SplineHandle
    {
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
        /// <summary>
        /// AppendFlag goes through unchanged, and the bool result comes from the COM side without
        /// any managed check.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Select([In] bool AppendFlag);
    }
}
