/*
 * Declares three COM dispatch interfaces that a .NET sink implements to receive application,
 * document and per-object events from the COM host whose types come from Mirilix.Interop.acad.
 * Each interface is ComImport with InterfaceIsIDispatch, so the host reaches a method through
 * IDispatch::Invoke by its DispId. The GUID on each interface is its identity, which keeps it
 * distinct from same-named interfaces in other namespaces. Nothing here holds state or calls
 * anything; the order of calls is set by the source that raises the events.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker2
{
	/// <summary>
	/// Application-level event interface. Its DispIds skip 9 and 23, and 19 to 22 are declared
	/// before 15 to 18; dispatch matches on the number, not on the member's position in the
	/// interface.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("6a9b2257-1478-44e7-af4d-1a3ada884a33")]
	public interface _DAcadApplicationEvents
	{
		/// <summary>
		/// PreserveSig keeps each declared signature as it is instead of mapping it onto an
		/// HRESULT-returning form; the same attribute stands on every member below.
		/// </summary>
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
		[PreserveSig]
		[DispId(25)]
		void WindowChanged(AcWindowState WState);
	}
	/// <summary>
	/// Document-level event interface with its own GUID. Several names repeat from the application
	/// interface but carry different DispIds; for example, BeginSave is 1 here and 19 there.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("6dd95e15-2448-48b0-871f-a4afdcef439c")]
	public interface _DAcadDocumentEvents
	{
		[PreserveSig]
		[DispId(1)]
		void BeginSave(string szDocName);
		[PreserveSig]
		[DispId(2)]
		void EndSave(string szDocName);
		[PreserveSig]
		[DispId(6)]
		void BeginCommand(string szGlobalCmdName);
		[PreserveSig]
		[DispId(7)]
		void EndCommand(string szGlobalCmdName);
		[PreserveSig]
		[DispId(8)]
		void BeginLisp(string szExpr);
		[PreserveSig]
		[DispId(9)]
		void EndLisp();
		[PreserveSig]
		[DispId(10)]
		void LispCancelled();
		[PreserveSig]
		[DispId(11)]
		void SelectionChanged();
		[PreserveSig]
		[DispId(12)]
		void Activate();
		[PreserveSig]
		[DispId(13)]
		void Deactivate();
		[PreserveSig]
		[DispId(14)]
		void BeginRightClick(object point);
		[PreserveSig]
		[DispId(15)]
		void BeginShortcutMenuDefault(out AcadPopupMenu Menu);
		[PreserveSig]
		[DispId(16)]
		void BeginShortcutMenuEdit(out AcadPopupMenu Menu, out AcadSelectionSet Selection);
		[PreserveSig]
		[DispId(17)]
		void BeginShortcutMenuCommand(out AcadPopupMenu Menu, string szGlobalCmdName);
		[PreserveSig]
		[DispId(18)]
		void BeginShortcutMenuGrip(out AcadPopupMenu Menu);
		[PreserveSig]
		[DispId(19)]
		void BeginShortcutMenuOsnap(out AcadPopupMenu Menu);
		[PreserveSig]
		[DispId(30)]
		void EndShortcutMenu(out AcadPopupMenu MenuPlaceHolder);
		[PreserveSig]
		[DispId(20)]
		void BeginDoubleClick(object point);
		[PreserveSig]
		[DispId(21)]
		void ObjectAdded(object Item);
		/// <summary>
		/// ObjectId is a 64-bit long, not an object reference, so the handler receives only the
		/// identifier.
		/// </summary>
		[PreserveSig]
		[DispId(22)]
		void ObjectErased(long ObjectId);
		[PreserveSig]
		[DispId(23)]
		void ObjectModified(object Item);
		[PreserveSig]
		[DispId(24)]
		void BeginPlot(string szDocName);
		[PreserveSig]
		[DispId(25)]
		void EndPlot(string szDocName);
		[PreserveSig]
		[DispId(29)]
		void WindowMovedOrResized(long hwnd, bool bIsResized);
		[PreserveSig]
		[DispId(31)]
		void LayoutSwitched(string szLayout);
		[PreserveSig]
		[DispId(32)]
		void WindowChanged(AcWindowState WState);
		[PreserveSig]
		[DispId(33)]
		void BeginClose();
		[PreserveSig]
		[DispId(34)]
		void BeginDocClose(ref bool Cancel);
	}
	/// <summary>
	/// Single-member interface whose Modified uses DispId -1, so a dispatch call with that id
	/// reaches it and passes the changed object as an AcadObject.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("6b854981-d908-4086-8aa1-9183b102eca7")]
	public interface IAcadObjectEvents
	{
		[PreserveSig]
		[DispId(-1)]
		void Modified(AcadObject pObject);
	}
}
