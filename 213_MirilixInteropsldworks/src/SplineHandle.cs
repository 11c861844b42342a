/*
 * Lets callers write new SplineHandle(), which the CoClass attribute turns into creating
 * SplineHandleClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [Guid("155B2D9E-5D63-4571-87CE-086DE4A5341D")]
    [ComImport]
    [CoClass(typeof(SplineHandleClass))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface SplineHandle : ISplineHandle
    {
    }
}
