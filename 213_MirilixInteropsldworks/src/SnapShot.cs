/*
 * Lets callers write new SnapShot(), which the CoClass attribute turns into creating
 * SnapShotClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [CoClass(typeof(SnapShotClass))]
    [Guid("4B00564B-53BD-4CF6-B132-FEE832EE57BC")]
    public interface SnapShot : ISnapShot
    {
    }
}
