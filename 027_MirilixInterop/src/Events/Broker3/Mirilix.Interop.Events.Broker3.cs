/*
 * Declares the application and document event dispinterfaces for the Broker3 namespace, which a
 * .NET sink implements so the COM host can call it by DispId through IDispatch. Their member lists
 * and DispIds match those under Broker2; only the GUIDs differ. Because the GUID is what
 * identifies a COM interface, a sink for one is not a sink for the other. The interfaces hold no
 * state and impose no call order of their own.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker3
{
	#region _DAcadApplicationEvents
	/// <summary>
	/// DispIds run 1 to 8, then 10 to 22, then 24 and 25, and are declared out of numeric order;
	/// the number alone routes each call, so keep it when moving a member.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("8abb5515-a266-4f2c-86f5-eb69973bdac6")]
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
		/// <summary>
		/// hwnd is an int in this interface and a long in the document interface below.
		/// </summary>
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
		/// Cancel here and bstrFileName in BeginOpen are ref, so values the handler writes return
		/// to the event's caller.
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
		[PreserveSig]
		[DispId(25)]
		void WindowChanged(AcWindowState WState);
	}
	#endregion

	#region _DAcadDocumentEvents
	/// <summary>
	/// Document events, including ObjectAdded, ObjectErased and ObjectModified for single items,
	/// plus the shortcut-menu group whose out parameters the handler must fill.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("e701e4a8-5e93-49a3-8a5b-6927dd322bd6")]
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
		/// <summary>
		/// EndShortcutMenu has DispId 30 although it is declared among 15 to 20; its position in
		/// the declaration does not change its dispatch number.
		/// </summary>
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
		/// The erased item arrives as a 64-bit long id rather than as an object.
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
		/// <summary>
		/// BeginDocClose takes Cancel by ref, unlike BeginClose just above, which takes no
		/// arguments.
		/// </summary>
		[PreserveSig]
		[DispId(34)]
		void BeginDocClose(ref bool Cancel);
	}
	#endregion
}
