/*
 * Declares a function object that gives a display name and shows a settings UI for a language and
 * profile under a parent window.
 */
using System;
using Mirilix.Core.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("88F567C6-1757-49F8-A1B2-89234C1EEFF9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFnConfigure : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// hwndParent and rguidProfile go by ref as pointers. langid is passed by value as
		/// LanguageID.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Show([In][ComAliasName("TSF.wireHWND")] ref nint hwndParent, [In] LanguageID langid, [In] ref Guid rguidProfile);
	}
}
