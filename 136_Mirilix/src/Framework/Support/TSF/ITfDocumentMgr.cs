/*
 * Declares the COM document manager, which creates contexts and keeps them in a stack. Contexts
 * are pushed and popped, the top and base can be read, and all of them can be enumerated.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("AA80E7F4-2021-11D2-93E0-0060B067B86E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfDocumentMgr
	{
		/// <summary>
		/// punk is the text store object, marshalled as IUnknown. Besides the new context, the call
		/// returns through pecTextStore an edit cookie for that text store. tidOwner is the client
		/// id that will own the context.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateContext([In][ComAliasName("TSF.TfClientId")] uint tidOwner, [In] uint dwFlags, [In][MarshalAs(UnmanagedType.IUnknown)] object punk, [MarshalAs(UnmanagedType.Interface)] out ITfContext ppic, [ComAliasName("TSF.TfEditCookie")] out uint pecTextStore);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Push([In][MarshalAs(UnmanagedType.Interface)] ITfContext pic);

		/// <summary>
		/// The TF_POPF flags decide what the pop removes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Pop([In] TF_POPF dwFlags);

		/// <summary>
		/// GetTop and GetBase read the two ends of the stack without changing it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetTop([MarshalAs(UnmanagedType.Interface)] out ITfContext ppic);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetBase([MarshalAs(UnmanagedType.Interface)] out ITfContext ppic);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumContexts([MarshalAs(UnmanagedType.Interface)] out IEnumTfContexts ppEnum);
	}
}
