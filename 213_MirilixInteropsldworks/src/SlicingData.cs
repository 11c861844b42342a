/*
 * Lets callers write new SlicingData(); the CoClass attribute makes that create a SlicingDataClass
 * COM object.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("02D447E2-C40F-4DAA-A635-D5BB6263A5A6")]
    [CoClass(typeof(SlicingDataClass))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface SlicingData : ISlicingData
    {
    }
}
