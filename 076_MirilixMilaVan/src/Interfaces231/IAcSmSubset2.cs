/*
 * Declares a two-method COM interface with no base interfaces, so after IUnknown its vtable holds
 * only this getter and setter, in order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces231
{
  [Guid("4C8406E1-E615-4435-87EC-94C2ABE47BA1"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmSubset2
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetOverrideSheetPublish();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetOverrideSheetPublish([In] bool overridePublish);
  }
}
