/*
 * Forwards two COM calls named as a pair, AccessSelections and ReleaseSelectionAccess, with no
 * managed logic between them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("B405DB9B-FF01-4BA2-9C34-29795957BEBE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SmartComponentFeatureDataClass : ISmartComponentFeatureData, SmartComponentFeatureData
    {
        /// <summary>
        /// The bool argument goes to the COM side unchanged as ShowPMP, and the bool result comes
        /// back from it.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool AccessSelections([In] bool ShowPMP);
        /// <summary>
        /// Returns nothing, so a failing HRESULT shows up only as a COMException.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseSelectionAccess();
    }
}
