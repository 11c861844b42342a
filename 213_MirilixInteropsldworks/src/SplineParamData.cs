/*
 * Lets callers write new SplineParamData(), which the CoClass attribute turns into creating
 * SplineParamDataClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [CoClass(typeof(SplineParamDataClass))]
    [Guid("D2CA1D81-1538-4D9C-B17A-475C20AA6627")]
    public interface SplineParamData : ISplineParamData
    {
    }
}
