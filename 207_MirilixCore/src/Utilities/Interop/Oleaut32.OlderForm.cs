/*
 * Loads a COM type library by file name; PreserveSig false turns a failing HRESULT into a thrown
 * exception instead of a return value.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Oleaut32
	{
		private const string OLEAUT32_DLL = "oleaut32.dll";
		/// <summary>
		/// Declaration order fixes the values at 0, 1 and 2, the codes the native call expects.
		/// </summary>
		public enum RegKind
		{
			RegKind_Default,
			RegKind_Register,
			RegKind_None
		}

		[DllImport(OLEAUT32_DLL, EntryPoint = "LoadTypeLibEx", CharSet = CharSet.Unicode, PreserveSig = false)]
		public static extern void LoadTypeLibEx(string strTypeLibName, 
			Oleaut32.RegKind regKind,
			[MarshalAs(UnmanagedType.Interface)] out object typeLib);
	}
}
