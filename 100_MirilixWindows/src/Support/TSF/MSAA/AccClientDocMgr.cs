/*
 * Declares COM interop types for the accessibility side of the Text Services Framework: coclass
 * wrappers, the interfaces they expose, and a point struct for hit-testing. The extern
 * InternalCall methods have no managed body, and the runtime forwards each call to the native COM
 * object created for the class. PreserveSig is not set, so a failing HRESULT surfaces as an
 * exception and the out parameters carry the results.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF.MSAA
{
	/// <summary>
	/// Creating this class with new creates the COM object whose CLSID is in its Guid attribute.
	/// IAccDictionary lists the same methods in another order, and the interface order is the one
	/// that sets the native call layout.
	/// </summary>
	[ComImport]
	[Guid("6572EE16-5FE5-4331-BB6D-76A49C56E423")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class AccDictionaryClass : IAccDictionary, AccDictionary
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ConvertValueToString(
			[In] ref Guid Term,
			[In] uint lcid,
			[In][MarshalAs(UnmanagedType.Struct)] object varValue,
			[MarshalAs(UnmanagedType.BStr)] out string pbstrResult,
			out uint plcid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetLocalizedString(
			[In] ref Guid Term,
			[In] uint lcid,
			[MarshalAs(UnmanagedType.BStr)] out string pResult,
			out uint plcid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetMnemonicString(
			[In] ref Guid Term,
			[MarshalAs(UnmanagedType.BStr)] out string pResult);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetParentTerm([In] ref Guid Term, out Guid pParentTerm);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LookupMnemonicTerm(
			[In][MarshalAs(UnmanagedType.BStr)] string bstrMnemonic, out Guid pTerm);
	}

	[ComImport]
	[Guid("FC48CC30-4F3E-4FA1-803B-AD0E196A83B1")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class AccClientDocMgrClass : IAccClientDocMgr, AccClientDocMgr
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetDocuments(
			[MarshalAs(UnmanagedType.Interface)] out IEnumUnknown enumUnknown);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetFocused(
			[In] ref Guid riid,
			[MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

		/// <summary>
		/// hWnd is passed by reference as the window to look up, and riid names the interface
		/// wanted back in ppunk, which the caller then casts to that interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LookupByHWND(
			[In][ComAliasName("TSF.wireHWND")] ref IntPtr hWnd,
			[In] ref Guid riid,
			[MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

		/// <summary>
		/// pt is passed by value, so tagPOINT must keep the exact layout of a Win32 POINT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LookupByPoint(
			[In] tagPOINT pt,
			[In] ref Guid riid,
			[MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
	}

	/// <summary>
	/// For an IUnknown-based interface the declaration order of the methods fixes their vtable
	/// slots, so reordering them sends calls to the wrong native methods.
	/// </summary>
	[ComImport]
	[Guid("1DC4CB5F-D737-474D-ADE9-5CCFC9BC1CC9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAccDictionary
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetLocalizedString(
			[In] ref Guid Term,
			[In] uint lcid,
			[MarshalAs(UnmanagedType.BStr)] out string pResult,
			out uint plcid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParentTerm([In] ref Guid Term, out Guid pParentTerm);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetMnemonicString(
			[In] ref Guid Term,
			[MarshalAs(UnmanagedType.BStr)] out string pResult);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void LookupMnemonicTerm(
			[In][MarshalAs(UnmanagedType.BStr)] string bstrMnemonic,
			out Guid pTerm);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ConvertValueToString(
			[In] ref Guid Term,
			[In] uint lcid,
			[In][MarshalAs(UnmanagedType.Struct)] object varValue,
			[MarshalAs(UnmanagedType.BStr)] out string pbstrResult,
			out uint plcid);
	}

	/// <summary>
	/// Managed form of the standard COM enumerator over IUnknown objects, returned by GetDocuments.
	/// </summary>
	[ComImport]
	[Guid("00000100-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumUnknown
	{
		/// <summary>
		/// rgelt is marshaled as a single IUnknown, so one call returns at most one object through
		/// it, and pceltFetched reports how many came back, with zero meaning the enumeration is
		/// exhausted.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoteNext(
			[In] uint celt,
			[MarshalAs(UnmanagedType.IUnknown)] out object rgelt,
			out uint pceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint celt);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumUnknown ppenum);
	}

	/// <summary>
	/// The out value of GetLength, though named puIndex, is the number of strings available to
	/// GetString.
	/// </summary>
	[ComImport]
	[Guid("151d69f0-86f4-4674-b721-56911e797f47")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITfReverseConversionList
	{
		/// <summary>
		/// Gets the number of strings.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetLength(out uint puIndex);

		/// <summary>
		/// Gets one string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetString(
			[In] uint uIndex,
			[MarshalAs(UnmanagedType.BStr)] out string pbstr);
	}

	/// <summary>
	/// Both calls take no arguments and return nothing, and a failure arrives as an exception.
	/// </summary>
	[ComImport]
	[Guid("08CD963F-7A3E-4F5C-9BD8-D692BB043C5B")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class MSAAControlClass : ITfMSAAControl, MSAAControl
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SystemDisableMSAA();

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SystemEnableMSAA();
	}

	/// <summary>
	/// Pack = 4 with two 32-bit ints gives an 8-byte struct with x at offset 0 and y at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct tagPOINT
	{
		public int x;

		public int y;
	}
}
