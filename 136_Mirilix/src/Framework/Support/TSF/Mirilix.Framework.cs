/*
 * Declares managed views of Text Services Framework COM interfaces for language bar items and
 * their managers, menus, the message pump, mouse tracking, persisted property loading and
 * preserved-key notification, so managed code can call into the native framework or be called back
 * by it. Each interface is bound to its native counterpart by the IID in its Guid attribute, and
 * InterfaceIsIUnknown makes the runtime build each vtable strictly in declaration order. No method
 * uses PreserveSig, so a failing HRESULT surfaces as a COMException rather than a return value.
 * Each Advise method returns a cookie that the matching Unadvise method takes to end the
 * connection.
 */
using System;
using Mirilix.Core.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
  /// <summary>
  /// Language bar balloon item. Managed COM interop does not place inherited members in a derived
  /// interface's vtable, so the base item methods are restated here first in their native order;
  /// reordering or removing any of them would shift GetBalloonInfo into the wrong slot.
  /// </summary>
  [ComImport]
  [Guid("01C2D285-D3C7-4B7B-B5B5-D97411D0C283")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface ITfLangBarItemBalloon : ITfLangBarItem
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInfo(out TF_LANGBARITEMINFO pInfo);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetStatus(out TF_LBI_STATUS pdwStatus);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Show([In] int fShow);

    /// <summary>
    /// The marshaler turns the returned BSTR into a managed string and then frees the native
    /// buffer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTooltipString([MarshalAs(UnmanagedType.BStr)] out string pbstrToolTip);

    /// <summary>
    /// Receives which button was clicked, the click point and the item's area; the RECT goes by
    /// reference to match the native pointer parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnClick([In] [ComAliasName("TSF.TfLBIClick")] TfLBIClick click, [In] POINT pt, [In] ref RECT prcArea);

    /// <summary>
    /// The framework passes its suggested size in pszDefault, and the item answers with the size it
    /// wants in psz.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetPreferredSize([In] ref SIZE pszDefault, out SIZE psz);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetBalloonInfo(out TF_LBBALLOONINFO pInfo);
  }

  /// <summary>
  /// Language bar item drawn from a bitmap. As with the balloon item, the restated base methods
  /// must keep their order ahead of DrawBitmap.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComConversionLoss]
  [Guid("73830352-D722-4179-ADA5-F045C98DF355")]
  public interface ITfLangBarItemBitmap : ITfLangBarItem
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInfo(out TF_LANGBARITEMINFO pInfo);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetStatus(out TF_LBI_STATUS pdwStatus);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Show([In] int fShow);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTooltipString([MarshalAs(UnmanagedType.BStr)] out string pbstrToolTip);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnClick([In] [ComAliasName("TSF.TfLBIClick")] TfLBIClick click, [In] POINT pt, [In] ref RECT prcArea);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetPreferredSize([In] ref SIZE pszDefault, out SIZE psz);

    /// <summary>
    /// The bitmap and mask come back as raw IntPtr handles, so the marshaler takes no ownership of
    /// those GDI objects.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void DrawBitmap([In] int bmWidth, [In] int bmHeight, [In] uint dwFlags, [ComAliasName("TSF.wireHBITMAP")] out IntPtr phbmp, [ComAliasName("TSF.wireHBITMAP")] out IntPtr phbmpMask);
  }

  /// <summary>
  /// Bitmap button item that combines the click, menu, bitmap and text members in a single vtable;
  /// the declaration order here is the slot order.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComConversionLoss]
  [Guid("A26A0525-3FAE-4FA0-89EE-88A964F9F1B5")]
  public interface ITfLangBarItemBitmapButton : ITfLangBarItem
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInfo(out TF_LANGBARITEMINFO pInfo);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetStatus(out TF_LBI_STATUS pdwStatus);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Show([In] int fShow);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTooltipString([MarshalAs(UnmanagedType.BStr)] out string pbstrToolTip);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnClick([In] [ComAliasName("TSF.TfLBIClick")] TfLBIClick click, [In] POINT pt, [In] ref RECT prcArea);

    /// <summary>
    /// The item fills the supplied menu through AddMenuItem, and the uId it gives each entry is the
    /// value later passed to OnMenuSelect.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void InitMenu([In] [MarshalAs(UnmanagedType.Interface)] ITfMenu pMenu);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnMenuSelect([In] uint wID);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetPreferredSize([In] ref SIZE pszDefault, out SIZE psz);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void DrawBitmap([In] int bmWidth, [In] int bmHeight, [In] uint dwFlags, [ComAliasName("TSF.wireHBITMAP")] out IntPtr phbmp, [ComAliasName("TSF.wireHBITMAP")] out IntPtr phbmpMask);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetText([MarshalAs(UnmanagedType.BStr)] out string pbstrText);
  }

  /// <summary>
  /// Plain button item with an icon and text; its slot layout differs from the bitmap button's, so
  /// members must not be copied between the two in a different order.
  /// </summary>
  [ComImport]
  [Guid("28C7F1D0-DE25-11D2-AFDD-00105A2799B5")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComConversionLoss]
  public interface ITfLangBarItemButton : ITfLangBarItem
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInfo(out TF_LANGBARITEMINFO pInfo);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetStatus(out TF_LBI_STATUS pdwStatus);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Show([In] int fShow);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTooltipString([MarshalAs(UnmanagedType.BStr)] out string pbstrToolTip);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnClick([In] [ComAliasName("TSF.TfLBIClick")] TfLBIClick click, [In] POINT pt, [In] ref RECT prcArea);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void InitMenu([In] [MarshalAs(UnmanagedType.Interface)] ITfMenu pMenu);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnMenuSelect([In] uint wID);

    /// <summary>
    /// The icon arrives as a raw handle that the interop layer neither wraps nor releases.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetIcon([ComAliasName("TSF.wireHICON")] out IntPtr phIcon);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetText([MarshalAs(UnmanagedType.BStr)] out string pbstrText);
  }

  /// <summary>
  /// Manages the items shown on the language bar for one thread, including their enumeration,
  /// lookup by GUID and change sinks.
  /// </summary>
  [ComImport]
  [Guid("BA468C55-9956-4FB1-A59D-52A7DD7CC6AA")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface ITfLangBarItemMgr
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void EnumItems([MarshalAs(UnmanagedType.Interface)] out IEnumTfLangBarItems ppEnum);

    /// <summary>
    /// The GUID goes by reference because the native method takes a pointer to it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetItem([In] ref Guid rguid, [MarshalAs(UnmanagedType.Interface)] out ITfLangBarItem ppItem);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void AddItem([In] [MarshalAs(UnmanagedType.Interface)] ITfLangBarItem punk);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveItem([In] [MarshalAs(UnmanagedType.Interface)] ITfLangBarItem punk);

    /// <summary>
    /// Connects a sink to the item named by rguidItem; keep the returned cookie, because
    /// UnadviseItemSink needs it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AdviseItemSink([In] [MarshalAs(UnmanagedType.Interface)] ITfLangBarItemSink punk, out uint pdwCookie, [In] ref Guid rguidItem);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnadviseItemSink([In] uint dwCookie);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetItemFloatingRect([In] uint dwThreadId, [In] ref Guid rguid, out RECT prc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetItemsStatus([In] uint ulCount, [In] ref Guid prgguid, out uint pdwStatus);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetItemNum(out uint pulCount);

    /// <summary>
    /// pcFetched is both read and written, and carries a count between caller and callee.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetItems([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfLangBarItem ppItem, out TF_LANGBARITEMINFO pInfo, out uint pdwStatus, [In] [Out] ref uint pcFetched);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void AdviseItemsSink([In] uint ulCount, [In] [MarshalAs(UnmanagedType.Interface)] ref ITfLangBarItemSink ppunk, [In] ref Guid pguidItem, out uint pdwCookie);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnadviseItemsSink([In] uint ulCount, [In] ref uint pdwCookie);
  }

  /// <summary>
  /// Callback an item's owner uses to report which parts of the item changed, as TF_LBI flags.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("57DBE1A0-DE25-11D2-AFDD-00105A2799B5")]
  [ComImport]
  public interface ITfLangBarItemSink
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnUpdate([In] TF_LBI dwFlags);
  }

  /// <summary>
  /// Entry point to the language bar as a whole: event sinks, per-thread item managers and
  /// profiles, focus and floating-toolbar state.
  /// </summary>
  [Guid("87955690-E627-11D2-8DDB-00105A2799B5")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComImport]
  public interface ITfLangBarMgr
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AdviseEventSink([In] [MarshalAs(UnmanagedType.Interface)] ITfLangBarEventSink pSink, [In] [ComAliasName("TSF.wireHWND")] ref IntPtr hwnd, [In] uint dwFlags, [In] ref uint pdwCookie);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnadviseEventSink([In] uint dwCookie);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetThreadMarshalInterface([In] uint dwThreadId, [In] uint dwType, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

    /// <summary>
    /// Besides the item manager, returns the thread id the manager actually belongs to in
    /// pdwThreadid.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetThreadLangBarItemMgr([In] uint dwThreadId, [MarshalAs(UnmanagedType.Interface)] out ITfLangBarItemMgr pplbi, out uint pdwThreadid);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInputProcessorProfiles([In] uint dwThreadId, [MarshalAs(UnmanagedType.Interface)] out ITfInputProcessorProfiles ppaip, out uint pdwThreadid);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void RestoreLastFocus(out uint pdwThreadid, [In] int fPrev);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetModalInput([In] [MarshalAs(UnmanagedType.Interface)] ITfLangBarEventSink pSink, [In] uint dwThreadId, [In] uint dwFlags);

    /// <summary>
    /// The TF_SFT flags select how the floating toolbar is shown; GetShowFloatingStatus reads the
    /// current flags back.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ShowFloating([In] TF_SFT dwFlags);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetShowFloatingStatus(out TF_SFT pdwFlags);
  }

  /// <summary>
  /// Sink for input language changes, called once before a change so it can be accepted or refused,
  /// and again after it.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("43C9FE15-F494-4C17-9DE2-B8A4AC350AA8")]
  public interface ITfLanguageProfileNotifySink
  {
    /// <summary>
    /// pfAccept is marshaled as a four-byte Win32 BOOL; returning false asks the framework to
    /// refuse the language switch.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnLanguageChange([In] LanguageID langid, [MarshalAs(UnmanagedType.Bool)] out bool pfAccept);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnLanguageChanged();
  }

  /// <summary>
  /// Menu that a language bar item fills in during InitMenu.
  /// </summary>
  [Guid("6F8A98E4-AAA0-4F15-8C5B-07E0DF0A3DD8")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface ITfMenu
  {
    /// <summary>
    /// pch is marshaled as a UTF-16 string while cch gives its length in characters; ppMenu is in
    /// and out so it can receive a submenu when the flags request one.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AddMenuItem([In] uint uId, [In] TF_LBMENUF dwFlags, [In] [ComAliasName("TSF.wireHBITMAP")] IntPtr hbmp, [In] [ComAliasName("TSF.wireHBITMAP")] IntPtr hbmpMask, [MarshalAs(UnmanagedType.LPWStr)] string pch, [In] uint cch, [In] [Out] [MarshalAs(UnmanagedType.Interface)] ref ITfMenu ppMenu);
  }

  /// <summary>
  /// Message retrieval routed through the framework, in ANSI (A) and Unicode (W) forms that mirror
  /// the Win32 PeekMessage and GetMessage functions.
  /// </summary>
  [Guid("8F1B8AD8-0B6B-4874-90C5-BD76011E8F7C")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComImport]
  public interface ITfMessagePump
  {
    /// <summary>
    /// Because the interop layer consumes the HRESULT, the value the Win32 function would return
    /// comes back in pfResult instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void PeekMessageA(out MSG pMsg, [In] [ComAliasName("TSF.wireHWND")] ref IntPtr hwnd, [In] uint wMsgFilterMin, [In] uint wMsgFilterMax, [In] uint wRemoveMsg, out int pfResult);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetMessageA(out MSG pMsg, [In] [ComAliasName("TSF.wireHWND")] ref IntPtr hwnd, [In] uint wMsgFilterMin, [In] uint wMsgFilterMax, out int pfResult);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void PeekMessageW(out MSG pMsg, [In] [ComAliasName("TSF.wireHWND")] ref IntPtr hwnd, [In] uint wMsgFilterMin, [In] uint wMsgFilterMax, [In] uint wRemoveMsg, out int pfResult);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetMessageW(out MSG pMsg, [In] [ComAliasName("TSF.wireHWND")] ref IntPtr hwnd, [In] uint wMsgFilterMin, [In] uint wMsgFilterMax, out int pfResult);
  }

  /// <summary>
  /// Receives mouse events over a tracked range, with the edge, quadrant and button state of each
  /// event.
  /// </summary>
  [Guid("A1ADAAA2-3A24-449D-AC96-5183E7F5C217")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface ITfMouseSink
  {
    /// <summary>
    /// Setting pfEaten to true claims the event so it is not handled further.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnMouseEvent([In] uint uEdge, [In] uint uQuadrant, [In] uint dwBtnStatus, [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);
  }

  /// <summary>
  /// Attaches mouse sinks to ranges given as ITfRange objects.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("09D146CD-A544-4132-925B-7AFA8EF322D0")]
  [ComImport]
  public interface ITfMouseTracker
  {
    /// <summary>
    /// The returned cookie is the only handle UnadviseMouseSink accepts for this connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AdviseMouseSink([In] [MarshalAs(UnmanagedType.Interface)] ITfRange range, [In] [MarshalAs(UnmanagedType.Interface)] ITfMouseSink pSink, out uint pdwCookie);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnadviseMouseSink([In] uint dwCookie);
  }

  /// <summary>
  /// Same contract as ITfMouseTracker, but ranges are given as ITfRangeACP, that is, in character
  /// positions.
  /// </summary>
  [Guid("3BDD78E2-C16E-47FD-B883-CE6FACC1A208")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface ITfMouseTrackerACP
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AdviseMouseSink([In] [MarshalAs(UnmanagedType.Interface)] ITfRangeACP range, [In] [MarshalAs(UnmanagedType.Interface)] ITfMouseSink pSink, out uint pdwCookie);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnadviseMouseSink([In] uint dwCookie);
  }

  /// <summary>
  /// Loads persisted property data on demand from its header.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("4EF89150-0807-11D3-8DF0-00105A2799B5")]
  public interface ITfPersistentPropertyLoaderACP
  {
    /// <summary>
    /// For the property described by the header, returns a COM IStream from which its data can be
    /// read.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void LoadProperty([In] ref TF_PERSISTENT_PROPERTY_HEADER_ACP pHdr, [MarshalAs(UnmanagedType.Interface)] out System.Runtime.InteropServices.ComTypes.IStream ppStream);
  }

  /// <summary>
  /// Notified when a preserved key's definition is updated.
  /// </summary>
  [Guid("6F77C993-D2B1-446E-853E-5912EFC8A286")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComImport]
  public interface ITfPreservedKeyNotifySink
  {
    /// <summary>
    /// The TF_PRESERVEDKEY goes by reference to match the native pointer and describes the key that
    /// changed.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnUpdated([In] ref TF_PRESERVEDKEY pprekey);
  }
}
