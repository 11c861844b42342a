/*
 * Declares a function object that gives a display name and shows a registration UI for a language
 * and profile, seeded with a given string.
 */
using System;
using Mirilix.Core.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("B5E26FF5-D7AD-4304-913F-21A2ED95A1B0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFnConfigureRegisterEudc : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// Besides the parent window, language and profile that ITfFnConfigure.Show takes,
		/// bstrRegistered is passed as a BSTR that the marshaller allocates for the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Show([In][ComAliasName("TSF.wireHWND")] ref nint hwndParent, [In] LanguageID langid, [In] ref Guid rguidProfile, [In][MarshalAs(UnmanagedType.BStr)] string bstrRegistered);
	}
}
