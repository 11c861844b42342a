/*
 * Lets callers write new SplitLineFeatureData(), which the CoClass attribute turns into creating
 * SplitLineFeatureDataClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [Guid("78072827-B489-4F93-8906-E25800850899")]
    [ComImport]
    [CoClass(typeof(SplitLineFeatureDataClass))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface SplitLineFeatureData : ISplitLineFeatureData
    {
    }
}
