/*
 * Exposes ISnapShot's single Activate call on a COM object, forwarded by the runtime through
 * dispatch ID 1.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("4B00564B-53BD-4CF6-B132-FEE832EE57BC")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SnapShotClass : ISnapShot, SnapShot
    {
        /// <summary>
        /// The bool result comes straight from the COM object; no managed code inspects it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool Activate();
    }
}
