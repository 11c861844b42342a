namespace Mirilix.Interop.acad
{

// This is the delegate type for their BeginSave event method
public delegate void _DAcadApplicationEvents_BeginSaveEventHandler(string FileName);

// This is the delegate type for their EndSave event method
public delegate void _DAcadApplicationEvents_EndSaveEventHandler(string FileName);

// This is the delegate type for their EndPlot event method
public delegate void _DAcadApplicationEvents_EndPlotEventHandler(string DrawingName);

// This is the delegate type for their EndOpen event method
public delegate void _DAcadApplicationEvents_EndOpenEventHandler(string FileName);

// This is the delegate type for their EndModal event method
public delegate void _DAcadApplicationEvents_EndModalEventHandler();

// This is the delegate type for their EndLisp event method
public delegate void _DAcadApplicationEvents_EndLispEventHandler();

// This is the delegate type for their EndCommand event method
public delegate void _DAcadApplicationEvents_EndCommandEventHandler(string CommandName);

// This is the delegate type for their LispCancelled event method
public delegate void _DAcadApplicationEvents_LispCancelledEventHandler();

// This is the delegate type for their NewDrawing event method
public delegate void _DAcadApplicationEvents_NewDrawingEventHandler();

// This is the delegate type for their SysVarChanged event method
public delegate void _DAcadApplicationEvents_SysVarChangedEventHandler(string SysvarName,object newVal);

// This is the delegate type for their WindowChanged event method
public delegate void _DAcadApplicationEvents_WindowChangedEventHandler(AcWindowState WindowState);

// This is the delegate type for their WindowMovedOrResized event method
public delegate void _DAcadApplicationEvents_WindowMovedOrResizedEventHandler(int HWNDFrame,bool bMoved);

/// <summary>
/// The source calls this interface through IDispatch, so each call is routed by its DispId, not by
/// the member's position. Members can be reordered freely. Changing a DispId, or giving two members
/// the same one, sends that event to the wrong method or to none.
/// </summary>
[System.Runtime.InteropServices.GuidAttribute("1C5F04BB-9E50-489E-A879-65225E27A6CD")]
[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
[System.Runtime.InteropServices.ComImport(), System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
public interface _DAcadDocumentEvents
{
/// <summary>
/// Every DispId in this interface must equal the number the event source raises for that event. The
/// name plays no part in routing.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(1)]
void BeginSave(string FileName);
[System.Runtime.InteropServices.DispIdAttribute(2)]
void EndSave(string FileName);
[System.Runtime.InteropServices.DispIdAttribute(6)]
void BeginCommand(string CommandName);
[System.Runtime.InteropServices.DispIdAttribute(7)]
void EndCommand(string CommandName);
[System.Runtime.InteropServices.DispIdAttribute(8)]
void BeginLisp(string FirstLine);
[System.Runtime.InteropServices.DispIdAttribute(9)]
void EndLisp();
[System.Runtime.InteropServices.DispIdAttribute(10)]
void LispCancelled();
[System.Runtime.InteropServices.DispIdAttribute(11)]
void SelectionChanged();
[System.Runtime.InteropServices.DispIdAttribute(12)]
void Activate();
[System.Runtime.InteropServices.DispIdAttribute(13)]
void Deactivate();
/// <summary>
/// PickPoint arrives as a plain object converted from a variant. Handlers must cast it to the shape
/// they expect.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(14)]
void BeginRightClick(object PickPoint);
/// <summary>
/// ShortcutMenu is out, so every handler must assign it before returning. With several handlers
/// attached, the value left by the last one invoked is the one the caller sees.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(15)]
void BeginShortcutMenuDefault(out AcadPopupMenu ShortcutMenu);
/// <summary>
/// Both menu and selection set are out parameters. A handler must assign each of them, even when it
/// does not use them.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(16)]
void BeginShortcutMenuEdit(out AcadPopupMenu ShortcutMenu,out AcadSelectionSet SelectionSet);
[System.Runtime.InteropServices.DispIdAttribute(17)]
void BeginShortcutMenuCommand(out AcadPopupMenu ShortcutMenu,string Command);
[System.Runtime.InteropServices.DispIdAttribute(18)]
void BeginShortcutMenuGrip(out AcadPopupMenu ShortcutMenu);
[System.Runtime.InteropServices.DispIdAttribute(19)]
void BeginShortcutMenuOsnap(out AcadPopupMenu ShortcutMenu);
/// <summary>
/// DispId 30 sits among 15 to 19 on purpose. Its position is irrelevant under IDispatch, but the
/// number must stay 30.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(30)]
void EndShortcutMenu(out AcadPopupMenu ShortcutMenu);
[System.Runtime.InteropServices.DispIdAttribute(20)]
void BeginDoubleClick(object PickPoint);
[System.Runtime.InteropServices.DispIdAttribute(21)]
void ObjectAdded(object Object);
/// <summary>
/// ObjectErased passes an id rather than the object, while ObjectAdded and ObjectModified pass the
/// object itself.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(22)]
void ObjectErased(long ObjectID);

[System.Runtime.InteropServices.DispIdAttribute(23)]
void ObjectModified(object Object);
[System.Runtime.InteropServices.DispIdAttribute(24)]
void BeginPlot(string DrawingName);
[System.Runtime.InteropServices.DispIdAttribute(25)]
void EndPlot(string DrawingName);
/// <summary>
/// bMoved separates a move from a resize. Both arrive through this single event.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(29)]
void WindowMovedOrResized(long HWNDFrame,bool  bMoved);
[System.Runtime.InteropServices.DispIdAttribute(31)]
void LayoutSwitched(string LayoutName);
[System.Runtime.InteropServices.DispIdAttribute(32)]
void WindowChanged(AcWindowState WindowState);
[System.Runtime.InteropServices.DispIdAttribute(33)]
void BeginClose();
/// <summary>
/// Cancel is passed by ref, so a value the handler writes goes back to the event source. Later
/// handlers see what earlier ones wrote.
/// </summary>
[System.Runtime.InteropServices.DispIdAttribute(34)]
void BeginDocClose(ref bool Cancel);
}
/// <summary>
/// Each property holds the handler for the same-named method of _DAcadDocumentEvents. Its delegate
/// signature must match that method exactly, including out and ref parameters.
/// </summary>
public interface _DAcadDocumentEventsBroker
{
    _DAcadDocumentEvents_BeginSaveEventHandler BeginSaveDelegate { get; set; }

    _DAcadDocumentEvents_EndSaveEventHandler EndSaveDelegate { get; set; }

    _DAcadDocumentEvents_BeginCommandEventHandler BeginCommandDelegate { get; set; }

    _DAcadDocumentEvents_EndCommandEventHandler EndCommandDelegate { get; set; }

    _DAcadDocumentEvents_BeginLispEventHandler BeginLispDelegate { get; set; }

    _DAcadDocumentEvents_EndLispEventHandler EndLispDelegate { get; set; }

    _DAcadDocumentEvents_LispCancelledEventHandler LispCancelledDelegate { get; set; }

    _DAcadDocumentEvents_SelectionChangedEventHandler SelectionChangedDelegate { get; set; }

    _DAcadDocumentEvents_ActivateEventHandler ActivateDelegate { get; set; }

    _DAcadDocumentEvents_DeactivateEventHandler DeactivateDelegate { get; set; }

    _DAcadDocumentEvents_BeginRightClickEventHandler BeginRightClickDelegate { get; set; }

    _DAcadDocumentEvents_BeginShortcutMenuDefaultEventHandler BeginShortcutMenuDefaultDelegate { get; set; }

    _DAcadDocumentEvents_BeginShortcutMenuEditEventHandler BeginShortcutMenuEditDelegate { get; set; }

    _DAcadDocumentEvents_BeginShortcutMenuCommandEventHandler BeginShortcutMenuCommandDelegate { get; set; }

    _DAcadDocumentEvents_BeginShortcutMenuGripEventHandler BeginShortcutMenuGripDelegate { get; set; }

    _DAcadDocumentEvents_BeginShortcutMenuOsnapEventHandler BeginShortcutMenuOsnapDelegate { get; set; }

    _DAcadDocumentEvents_EndShortcutMenuEventHandler EndShortcutMenuDelegate { get; set; }

    _DAcadDocumentEvents_BeginDoubleClickEventHandler BeginDoubleClickDelegate { get; set; }

    _DAcadDocumentEvents_ObjectAddedEventHandler ObjectAddedDelegate { get; set; }

    _DAcadDocumentEvents_ObjectErasedEventHandler ObjectErasedDelegate { get; set; }

    _DAcadDocumentEvents_ObjectModifiedEventHandler ObjectModifiedDelegate { get; set; }

    _DAcadDocumentEvents_BeginPlotEventHandler BeginPlotDelegate { get; set; }

    _DAcadDocumentEvents_EndPlotEventHandler EndPlotDelegate { get; set; }

    _DAcadDocumentEvents_WindowMovedOrResizedEventHandler WindowMovedOrResizedDelegate { get; set; }

    _DAcadDocumentEvents_LayoutSwitchedEventHandler LayoutSwitchedDelegate { get; set; }

    _DAcadDocumentEvents_WindowChangedEventHandler WindowChangedDelegate { get; set; }

    _DAcadDocumentEvents_BeginCloseEventHandler BeginCloseDelegate { get; set; }

    _DAcadDocumentEvents_BeginDocCloseEventHandler BeginDocCloseDelegate { get; set; }

    /// <summary>
    /// Holds the int cookie for this broker's connection. It is kept next to the delegates so the
    /// same broker can later detach.
    /// </summary>
    int DwCookie { get; set; }
}

// This is the delegate type for their Activate event method
public delegate void _DAcadDocumentEvents_ActivateEventHandler();

// This is the delegate type for their BeginClose event method
public delegate void _DAcadDocumentEvents_BeginCloseEventHandler();

// This is the delegate type for their BeginCommand event method
public delegate void _DAcadDocumentEvents_BeginCommandEventHandler(string CommandName);

// This is the delegate type for their BeginDocClose event method
public delegate void _DAcadDocumentEvents_BeginDocCloseEventHandler(ref bool Cancel);

// This is the delegate type for their BeginDoubleClick event method
public delegate void _DAcadDocumentEvents_BeginDoubleClickEventHandler(object PickPoint);

// This is the delegate type for their BeginLisp event method
public delegate void _DAcadDocumentEvents_BeginLispEventHandler(string FirstLine);

// This is the delegate type for their BeginPlot event method
public delegate void _DAcadDocumentEvents_BeginPlotEventHandler(string DrawingName);

// This is the delegate type for their BeginRightClick event method
public delegate void _DAcadDocumentEvents_BeginRightClickEventHandler(object PickPoint);

// This is the delegate type for their BeginSave event method
public delegate void _DAcadDocumentEvents_BeginSaveEventHandler(string FileName);

// This is the delegate type for their BeginShortcutMenuCommand event method
public delegate void _DAcadDocumentEvents_BeginShortcutMenuCommandEventHandler(out AcadPopupMenu ShortcutMenu,string Command);

// This is the delegate type for their BeginShortcutMenuDefault event method
public delegate void _DAcadDocumentEvents_BeginShortcutMenuDefaultEventHandler(out AcadPopupMenu ShortcutMenu);

// This is the delegate type for their BeginShortcutMenuEdit event method
public delegate void _DAcadDocumentEvents_BeginShortcutMenuEditEventHandler(out AcadPopupMenu ShortcutMenu,out AcadSelectionSet SelectionSet);

// This is the delegate type for their BeginShortcutMenuGrip event method
public delegate void _DAcadDocumentEvents_BeginShortcutMenuGripEventHandler(out AcadPopupMenu ShortcutMenu);

// This is the delegate type for their BeginShortcutMenuOsnap event method
public delegate void _DAcadDocumentEvents_BeginShortcutMenuOsnapEventHandler(out AcadPopupMenu ShortcutMenu);

// This is the delegate type for their Deactivate event method
public delegate void _DAcadDocumentEvents_DeactivateEventHandler();

// This is the delegate type for their EndCommand event method
public delegate void _DAcadDocumentEvents_EndCommandEventHandler(string CommandName);

// This is the delegate type for their EndLisp event method
public delegate void _DAcadDocumentEvents_EndLispEventHandler();

// This is the delegate type for their EndPlot event method
public delegate void _DAcadDocumentEvents_EndPlotEventHandler(string DrawingName);

// This is the delegate type for their EndSave event method
public delegate void _DAcadDocumentEvents_EndSaveEventHandler(string FileName);

// This is the delegate type for their EndShortcutMenu event method
public delegate void _DAcadDocumentEvents_EndShortcutMenuEventHandler(out AcadPopupMenu ShortcutMenu);

/// <summary>
/// Adding the first handler to an event here makes the provider type connect to the document's
/// event source. Removing handlers detaches it again. ComVisible(false) keeps this interface out of
/// exported type libraries.
/// </summary>
[System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_DAcadDocumentEvents), typeof(_DAcadDocumentEvents_EventProvider))]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ComVisible(false)]
public interface _DAcadDocumentEvents_Event
{

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginSaveEventHandler BeginSave;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_EndSaveEventHandler EndSave;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginCommandEventHandler BeginCommand;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_EndCommandEventHandler EndCommand;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginLispEventHandler BeginLisp;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_EndLispEventHandler EndLisp;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_LispCancelledEventHandler LispCancelled;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_SelectionChangedEventHandler SelectionChanged;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_ActivateEventHandler Activate;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_DeactivateEventHandler Deactivate;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginRightClickEventHandler BeginRightClick;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginShortcutMenuDefaultEventHandler BeginShortcutMenuDefault;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginShortcutMenuEditEventHandler BeginShortcutMenuEdit;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginShortcutMenuCommandEventHandler BeginShortcutMenuCommand;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginShortcutMenuGripEventHandler BeginShortcutMenuGrip;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginShortcutMenuOsnapEventHandler BeginShortcutMenuOsnap;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_EndShortcutMenuEventHandler EndShortcutMenu;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginDoubleClickEventHandler BeginDoubleClick;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_ObjectAddedEventHandler ObjectAdded;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_ObjectErasedEventHandler ObjectErased;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_ObjectModifiedEventHandler ObjectModified;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginPlotEventHandler BeginPlot;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_EndPlotEventHandler EndPlot;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_LayoutSwitchedEventHandler LayoutSwitched;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_WindowChangedEventHandler WindowChanged;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginCloseEventHandler BeginClose;

// EventInfo for client side access through reflection
event _DAcadDocumentEvents_BeginDocCloseEventHandler BeginDocClose;
}

// This is the delegate type for their LayoutSwitched event method
public delegate void _DAcadDocumentEvents_LayoutSwitchedEventHandler(string LayoutName);

// This is the delegate type for their LispCancelled event method
public delegate void _DAcadDocumentEvents_LispCancelledEventHandler();

// This is the delegate type for their ObjectAdded event method
public delegate void _DAcadDocumentEvents_ObjectAddedEventHandler(object Object);

// This is the delegate type for their ObjectErased event method
public delegate void _DAcadDocumentEvents_ObjectErasedEventHandler(long ObjectID);

// This is the delegate type for their ObjectModified event method
public delegate void _DAcadDocumentEvents_ObjectModifiedEventHandler(object Object);

// This is the delegate type for their SelectionChanged event method
public delegate void _DAcadDocumentEvents_SelectionChangedEventHandler();

// This is the delegate type for their WindowChanged event method
public delegate void _DAcadDocumentEvents_WindowChangedEventHandler(AcWindowState WindowState);

// This is the delegate type for their WindowMovedOrResized event method
public delegate void _DAcadDocumentEvents_WindowMovedOrResizedEventHandler(long HWNDFrame,bool bMoved);

}
namespace Mirilix.Interop.acad {
/// <summary>
/// This is the application-level counterpart of _DAcadDocumentEvents_Event and is wired to its own
/// provider type. Its WindowMovedOrResized handler takes an int frame handle, while the document
/// version takes a long.
/// </summary>
[System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_DAcadApplicationEvents), typeof(_DAcadApplicationEvents_EventProvider))]
[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ComVisible(false)]
public interface _DAcadApplicationEvents_Event
{

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_AppActivateEventHandler AppActivate;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivate;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginModalEventHandler BeginModal;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_EndModalEventHandler EndModal;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginQuitEventHandler BeginQuit;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDrop;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoaded;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloaded;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginPlotEventHandler BeginPlot;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_EndPlotEventHandler EndPlot;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_EndSaveEventHandler EndSave;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginOpenEventHandler BeginOpen;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_EndOpenEventHandler EndOpen;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginCommandEventHandler BeginCommand;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_EndCommandEventHandler EndCommand;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_BeginLispEventHandler BeginLisp;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_EndLispEventHandler EndLisp;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_LispCancelledEventHandler LispCancelled;

    // EventInfo for client side access through reflection
    event _DAcadApplicationEvents_WindowChangedEventHandler WindowChanged;
}
}

namespace ICSharpCode.ILSpy {
/// <summary>
/// Unlike the event interfaces above, these are IUnknown-based. Calls go through the vtable in
/// declaration order, so no method may be reordered, removed or inserted, even one that is never
/// called. The Guid is the IID requested when an object is cast to this interface.
/// </summary>
[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("7C23FF90-33AF-11D3-95DA-00A024A85B51")]
internal interface IApplicationContext
{
  void SetContextNameObject(IAssemblyName pName);

  void GetContextNameObject(out IAssemblyName ppName);

  void Set([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string szName, int pvValue, uint cbValue, uint dwFlags);

  void Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string szName, out int pvValue, ref uint pcbValue, uint dwFlags);

  void GetDynamicDirectory(out int wzDynamicDir, ref uint pdwSize);
}
/// <summary>
/// Methods here are PreserveSig. Each returns the raw HRESULT as an int instead of throwing, so
/// every caller must check the result itself.
/// </summary>
[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface IAssemblyCache
{
  /// <summary>
  /// The disposition is a separate output. It can report an outcome worth acting on even when the
  /// returned HRESULT signals success.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int UninstallAssembly(uint dwFlags, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszAssemblyName, nint pvReserved, out uint pulDisposition);

  /// <summary>
  /// pAsmInfo points to unmanaged memory the caller allocates and owns. It must stay valid for the
  /// whole call, because the method writes into it.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int QueryAssemblyInfo(uint dwFlags, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszAssemblyName, nint pAsmInfo);

  /// <summary>
  /// The cache item comes back through ppAsmItem only when the returned code indicates success.
  /// Check the code before touching it.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int CreateAssemblyCacheItem(uint dwFlags, nint pvReserved, out IAssemblyCacheItem ppAsmItem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszAssemblyName);

  /// <summary>
  /// The scavenger is returned untyped and needs a cast before use.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int CreateAssemblyScavenger(out object ppAsmScavenger);

  /// <summary>
  /// The path names the file that carries the assembly manifest. Failure comes back as the returned
  /// code, not as an exception.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int InstallAssembly(uint dwFlags, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszManifestFilePath, nint pvReserved);
}
/// <summary>
/// None of these methods is PreserveSig. A failing HRESULT surfaces as a COMException, and any
/// success code, zero or not, returns normally and is lost.
/// </summary>
[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface IAssemblyCacheItem
{
  void CreateStream([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszName, uint dwFormat, uint dwFlags, uint dwMaxSize, out System.Runtime.InteropServices.ComTypes.IStream ppStream);

  /// <summary>
  /// A mismatch only shows up if it is reported as a failing HRESULT, which then arrives as an
  /// exception. A non-zero success code is not visible here.
  /// </summary>
  void IsNameEqual(IAssemblyName pName);

  /// <summary>
  /// Failure here throws a COMException, since this method is not PreserveSig.
  /// </summary>
  void Commit(uint dwFlags);

  void MarkAssemblyVisible(uint dwFlags);
}
/// <summary>
/// Methods are PreserveSig, so the end of the enumeration is a returned code, not an exception.
/// Stop on any non-zero result instead of testing only for failure.
/// </summary>
[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("21B8916C-F28E-11D2-A473-00C04F8EF448")]
internal interface IAssemblyEnum
{
  /// <summary>
  /// Each successful call advances the enumerator by one. The out objects belong to the caller once
  /// returned.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetNextAssembly(out IApplicationContext ppAppCtx, out IAssemblyName ppName, uint dwFlags);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int Reset();

  /// <summary>
  /// The clone is a separate enumerator, so advancing it does not move this one.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int Clone(out IAssemblyEnum ppEnum);
}
/// <summary>
/// Method order is the vtable layout, as in the other IUnknown interfaces here. All methods are
/// PreserveSig, so results must be checked by the caller.
/// </summary>
[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("CD193BC0-B4BC-11D2-9833-00C04FC31D2E")]
internal interface IAssemblyName
{
  /// <summary>
  /// cbProperty is the byte length of the data at pvProperty. That memory is owned by the caller
  /// and only needs to live for the call.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int SetProperty(uint PropertyId, nint pvProperty, uint cbProperty);

  /// <summary>
  /// pcbProperty goes in as the buffer size in bytes and comes back as the size needed. A short
  /// buffer is reported by the returned code, with the needed size left in pcbProperty.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetProperty(uint PropertyId, nint pvProperty, ref uint pcbProperty);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int Finalize();

  /// <summary>
  /// pccDisplayName is counted in characters, not bytes. It goes in as the capacity of
  /// szDisplayName and comes back as the length required, so the StringBuilder capacity must be at
  /// least the value passed in.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetDisplayName([System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder szDisplayName, ref uint pccDisplayName, uint dwDisplayFlags);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int BindToObject(object refIID, object pAsmBindSink, IApplicationContext pApplicationContext, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string szCodeBase, long llFlags, int pvReserved, uint cbReserved, out int ppv);

  /// <summary>
  /// Buffer rules as for GetDisplayName, but the count comes first here. Swapping the two
  /// parameters would break the vtable call.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetName(ref uint lpcwBuffer, [System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder pwzName);
  /// <summary>
  /// Each half packs two 16-bit parts, high part first. For version 4.0.30319.0, pdwVersionHi is
  /// 0x00040000 (4 and 0) and pdwVersionLow is 0x766F0000 (30319 and 0).
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);

  /// <summary>
  /// The equality answer arrives as the returned code. A result other than zero can still mean "not
  /// equal" rather than a failure, so read the code and not just its sign.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int IsEqual(IAssemblyName pName, uint dwCmpFlags);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int Clone(out IAssemblyName pName);
}
/// <summary>
/// Three of the methods use PreserveSig and return codes, while the void ones throw on a failing
/// HRESULT. Callers need both kinds of error handling.
/// </summary>
[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("1D23DF4D-A1E2-4B8B-93D6-6EA3DC285A54")]
internal interface IHistoryReader
{
  /// <summary>
  /// pdwSize goes in as the StringBuilder capacity in characters and comes back as the length
  /// needed. The same applies to the other string getters here.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetFilePath([System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder wzFilePath, ref uint pdwSize);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetApplicationName([System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder wzAppName, ref uint pdwSize);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetEXEModulePath([System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder wzExePath, ref uint pdwSize);

  /// <summary>
  /// This count bounds dwIdx in GetActivationDate. Zero means no valid index exists.
  /// </summary>
  void GetNumActivations(out uint pdwNumActivations);

  /// <summary>
  /// dwIdx must be below the count from GetNumActivations. The date is a 64-bit value that the
  /// later calls take by ref.
  /// </summary>
  void GetActivationDate(uint dwIdx, out long pftDate);

  /// <summary>
  /// Pass the activation date exactly as GetActivationDate returned it. It is taken by ref, so the
  /// callee can read it and write it back.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
  int GetRunTimeVersion(ref long pftActivationDate, [System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] System.Text.StringBuilder wzRunTimeVersion, ref uint pdwSize);

  void GetNumAssemblies(ref long pftActivationDate, out uint pdwNumAsms);

  /// <summary>
  /// dwIdx must be below the count GetNumAssemblies gave for the same activation date. The result
  /// arrives as a bare IUnknown object and must be cast by the caller.
  /// </summary>
  void GetHistoryAssembly(ref long pftActivationDate, uint dwIdx, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppHistAsm);
}}
