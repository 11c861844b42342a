/*
 * Lets callers write new StructuralMemberFeatureData(), which the CoClass attribute turns into
 * creating StructuralMemberFeatureDataClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("D1F5D09C-7509-4C45-97FF-ED1DBEC2E932")]
    [CoClass(typeof(StructuralMemberFeatureDataClass))]
    public interface StructuralMemberFeatureData : IStructuralMemberFeatureData
    {
    }
}
