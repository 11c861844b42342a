/*
 * Lets callers write new SmartComponentFeatureData(), which the CoClass attribute turns into
 * creating SmartComponentFeatureDataClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("B405DB9B-FF01-4BA2-9C34-29795957BEBE")]
    [CoClass(typeof(SmartComponentFeatureDataClass))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface SmartComponentFeatureData : ISmartComponentFeatureData
    {
    }
}
