/*
 * Declares a function object that gives a display name and shows a word registration UI for a
 * language and profile, seeded with a given string.
 */
using System;
using Mirilix.Core.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("BB95808A-6D8F-4BCA-8400-5390B586AEDF")]
	[ComImport]
	public interface ITfFnConfigureRegisterWord : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// Takes the same parameters as ITfFnConfigureRegisterEudc.Show, including the BSTR string
		/// bstrRegistered.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Show([In][ComAliasName("TSF.wireHWND")] ref nint hwndParent, [In] LanguageID langid, [In] ref Guid rguidProfile, [In][MarshalAs(UnmanagedType.BStr)] string bstrRegistered);
	}
}
