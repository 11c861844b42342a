/*
 * Loads a type library from a file, with RegKind choosing whether it also gets registered.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
  public static class Oleaut32
  {
    public enum RegKind
    {
      RegKind_Default = 0,
      RegKind_Register = 1,
      RegKind_None = 2
    }

    /// <summary>
    /// With PreserveSig set to false, a failing HRESULT is raised as an exception.
    /// </summary>
    [DllImport("oleaut32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, PreserveSig = false)]
    public static extern void LoadTypeLibEx(
      string strTypeLibName,
      Oleaut32.RegKind regKind,
      [MarshalAs(UnmanagedType.Interface)] out object typeLib);


  }
}
