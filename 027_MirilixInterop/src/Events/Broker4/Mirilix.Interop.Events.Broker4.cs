/*
 * Declares only the application event dispinterface for the Broker4 namespace. It has the same
 * members and DispIds as the Broker2 and Broker3 versions but a GUID of its own. The COM host
 * calls it through IDispatch by DispId, and a sink must implement this exact interface to be
 * matched.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker4
{
	/// <summary>
	/// DispIds are not in declaration order, so keep each member's number when reordering or adding
	/// members.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("f77ec6c7-34c1-477d-bd9b-b4a7254f851c")]
	public interface _DAcadApplicationEvents
	{
		[PreserveSig]
		[DispId(1)]
		void SysVarChanged(string pbstrName, object pvarNewValue);
		[PreserveSig]
		[DispId(2)]
		void NewDrawing();
		[PreserveSig]
		[DispId(3)]
		void AppActivate();
		[PreserveSig]
		[DispId(4)]
		void AppDeactivate();
		[PreserveSig]
		[DispId(5)]
		void WindowMovedOrResized(int hwnd, bool bIsResized);
		[PreserveSig]
		[DispId(6)]
		void BeginModal();
		[PreserveSig]
		[DispId(7)]
		void EndModal();
		/// <summary>
		/// Both Cancel flags, here and in BeginFileDrop, are ref, so an assignment in the handler
		/// returns to the caller.
		/// </summary>
		[PreserveSig]
		[DispId(8)]
		void BeginQuit(ref bool Cancel);
		[PreserveSig]
		[DispId(10)]
		void BeginFileDrop(string szFileName, ref bool Cancel);
		[PreserveSig]
		[DispId(11)]
		void ARXLoaded(string szFullPath);
		[PreserveSig]
		[DispId(12)]
		void ARXUnloaded(string szFullPath);
		[PreserveSig]
		[DispId(13)]
		void BeginPlot(string szDocName);
		[PreserveSig]
		[DispId(14)]
		void EndPlot(string szDocName);
		[PreserveSig]
		[DispId(19)]
		void BeginSave(string szDocName);
		[PreserveSig]
		[DispId(20)]
		void EndSave(string szDocName);
		[PreserveSig]
		[DispId(21)]
		void BeginOpen(ref string bstrFileName);
		[PreserveSig]
		[DispId(22)]
		void EndOpen(string szDocName);
		[PreserveSig]
		[DispId(17)]
		void BeginCommand(string szGlobalCmdName);
		[PreserveSig]
		[DispId(18)]
		void EndCommand(string szGlobalCmdName);
		[PreserveSig]
		[DispId(15)]
		void BeginLisp(string szExpr);
		[PreserveSig]
		[DispId(16)]
		void EndLisp();
		[PreserveSig]
		[DispId(24)]
		void LispCancelled();
		/// <summary>
		/// WindowChanged receives the AcWindowState value as declared in Mirilix.Interop.acad.
		/// </summary>
		[PreserveSig]
		[DispId(25)]
		void WindowChanged(AcWindowState WState);
	}
}
