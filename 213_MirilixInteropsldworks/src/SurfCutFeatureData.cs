/*
 * Lets callers write new SurfCutFeatureData(), which the CoClass attribute turns into creating
 * SurfCutFeatureDataClass; the base interface is named ISurfaceCutFeatureData.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [Guid("0E16C025-301F-414B-92D3-53833F9998D6")]
    [CoClass(typeof(SurfCutFeatureDataClass))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface SurfCutFeatureData : ISurfaceCutFeatureData
    {
    }
}
