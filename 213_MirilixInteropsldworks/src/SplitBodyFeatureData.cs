/*
 * Lets callers write new SplitBodyFeatureData(), which the CoClass attribute turns into creating
 * SplitBodyFeatureDataClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("D05EED21-DC9D-495F-8032-C997392A7772")]
    [CoClass(typeof(SplitBodyFeatureDataClass))]
    public interface SplitBodyFeatureData : ISplitBodyFeatureData
    {
    }
}
