/*
 * Lets callers write new StructuralMemberGroup(), which the CoClass attribute turns into creating
 * StructuralMemberGroupClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [Guid("8B067348-20B0-40B4-9352-C75A8B488D16")]
    [ComImport]
    [CoClass(typeof(StructuralMemberGroupClass))]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface StructuralMemberGroup : IStructuralMemberGroup
    {
    }
}
