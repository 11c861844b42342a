/*
 * Exposes two ISpring reads from a COM object: the spring body as a typed Body2, and its profile
 * points as a VARIANT.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("74C82C9F-5198-4E20-A3A4-43FEFAF682EE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SpringClass : ISpring, Spring
    {
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Body2 GetSpringBody();
        /// <summary>
        /// The VARIANT result comes back as a plain object whose contents the COM side decides, so
        /// callers must cast or unpack it.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProfilePoints();
    }
}
