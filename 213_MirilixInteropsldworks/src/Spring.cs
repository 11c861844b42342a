/*
 * Lets callers write new Spring(), which the CoClass attribute turns into creating SpringClass.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
    [CoClass(typeof(SpringClass))]
    [ComImport]
    [Guid("74C82C9F-5198-4E20-A3A4-43FEFAF682EE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public interface Spring : ISpring
    {
    }
}
