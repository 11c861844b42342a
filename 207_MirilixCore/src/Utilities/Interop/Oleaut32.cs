using System.Runtime.InteropServices;
namespace Mirilix.Core.Utilities.Interop;
public static class Oleaut32
{
    public enum RegKind
    {
        RegKind_Default = 0,
        RegKind_Register = 1,
        RegKind_None = 2,
    }
    private const string OLEAUT32_DLL = "oleaut32.dll";

    /// <summary>
    /// PreserveSig = false turns a failing HRESULT into an exception. RegKind_None loads the
    /// library without registering it.
    /// </summary>
    [DllImport(OLEAUT32_DLL, CharSet = CharSet.Unicode, PreserveSig = false)]
    public static extern void LoadTypeLibEx(string strTypeLibName, RegKind regKind, [MarshalAs(UnmanagedType.Interface)] out object typeLib);
}
