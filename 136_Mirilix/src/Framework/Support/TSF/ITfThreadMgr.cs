// ITfThreadMgr is Windows' own text-services (msctf) interface, named by TF_CreateThreadMgr/TF_GetThreadMgr
// (100_MirilixWindows/src/Support/TSF/TSFSupport.cs, and the copy in TextFrameworkFunctions.cs here) and by
// ITfTextInputProcessor(Ex).Activate; declared here with the interface ID and method order of the Windows SDK
// (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// The per-thread text-services manager: activates the client, creates document managers and moves the
	/// input focus between them.
	/// </summary>
	[Guid("AA80E801-2021-11D2-93E0-0060B067B86E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfThreadMgr
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Activate([ComAliasName("TSF.TfClientId")] out uint ptid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Deactivate();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateDocumentMgr([MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr ppdim);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumDocumentMgrs([MarshalAs(UnmanagedType.Interface)] out IEnumTfDocumentMgrs ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetFocus([MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr ppdimFocus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFocus([In][MarshalAs(UnmanagedType.Interface)] ITfDocumentMgr pdimFocus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void AssociateFocus([In] IntPtr hwnd, [In][MarshalAs(UnmanagedType.Interface)] ITfDocumentMgr pdimNew, [MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr ppdimPrev);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsThreadFocus([MarshalAs(UnmanagedType.Bool)] out bool pfThreadFocus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetFunctionProvider([In] ref Guid clsid, [MarshalAs(UnmanagedType.Interface)] out ITfFunctionProvider ppFuncProv);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumFunctionProviders([MarshalAs(UnmanagedType.Interface)] out IEnumTfFunctionProviders ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetGlobalCompartment([MarshalAs(UnmanagedType.Interface)] out ITfCompartmentMgr ppCompMgr);
	}
}
