/*
 * Declares managed views of a native viewer component's COM interfaces and event sinks, so .NET
 * code can call into the viewer and receive its callbacks. IAdViewer and IAdMarkupEditor are dual
 * interfaces that callers invoke. IAdViewerEvents and IAdMarkupEditorEvents are dispatch-only
 * interfaces through which the component calls back. IAdServiceHandler and IAdServiceHandlerFinder
 * are an IUnknown-only pair in which a finder hands out or accepts a handler object. No member has
 * a managed body: the runtime routes each call through COM using the GUIDs, DispIds and marshaling
 * attributes, and the four delegates at the end copy the signatures of four viewer events.
 */
namespace ExpressViewerDll
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface identifier the runtime asks for when casting a COM object to this
    /// type, so it must equal the one the native component registers. With no InterfaceType
    /// attribute the interface is treated as dual. Early-bound calls then use vtable slots in
    /// declaration order, while late-bound callers use the DispIds, so reordering members or
    /// changing either value breaks the matching call path.
    /// </summary>
    [ComImport]
    [Guid("3ABA218C-860E-41DE-BE78-02A3B906CBDC")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAdMarkupEditor
    {
        /// <summary>
        /// The property and both accessors share DispId 1 because IDispatch tells a read from a
        /// write by the invoke flags, not by a separate identifier; the setter's value is passed in
        /// only.
        /// </summary>
        [DispId(1)]
        bool Dirty { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        /// <summary>
        /// These methods return void, so a failing HRESULT from the component surfaces as an
        /// exception rather than a return code, and callers of Save, SaveAs and Close should be
        /// ready to catch COMException.
        /// </summary>
        [DispId(101), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save();
        [DispId(102), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string fileName);
        [DispId(103), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Close();
    }

    /// <summary>
    /// Because this interface is dispatch-only, every call into an implementation arrives through
    /// IDispatch::Invoke keyed by DispId. DispIds 1 to 3 are what must match the component, and
    /// member order does not affect routing.
    /// </summary>
    [ComImport]
    [Guid("194AD7DC-FD2F-46A6-A733-C813EDC8FB91")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAdMarkupEditorEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSave([In, MarshalAs(UnmanagedType.BStr)] ref string fileName, [In, MarshalAs(UnmanagedType.IDispatch)] object pCancel);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSaveAs([In, MarshalAs(UnmanagedType.BStr)] ref string fileName, [In, MarshalAs(UnmanagedType.IDispatch)] object pCancel);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSaveComplete([In, MarshalAs(UnmanagedType.BStr)] string fileName, [In] bool status);
    }

    /// <summary>
    /// This interface derives from IUnknown only, so it has no DispIds and can be reached only
    /// through its vtable; its one method occupies the first slot after the IUnknown methods.
    /// </summary>
    [ComImport]
    [Guid("BEB61016-3525-441C-ADB9-404C8EDBCC8C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAdServiceHandler
    {
        /// <summary>
        /// usService is an unsigned 16-bit code. UnmanagedType.Struct on an object marks pvArg as a
        /// VARIANT passed by reference, so whatever the caller puts in it must be representable as
        /// a VARIANT, such as an int or a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RequestService([In] ushort usService, [In, MarshalAs(UnmanagedType.Struct)] ref object pvArg);
    }

    /// <summary>
    /// Like IAdServiceHandler, this interface is IUnknown-only, so GetHandler and SetHandler are
    /// reached through vtable slots in that order after the IUnknown methods, and swapping their
    /// declarations would call the wrong native method.
    /// </summary>
    [ComImport]
    [Guid("899B70A5-962E-41BA-A5B3-264A6D18B2D2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAdServiceHandlerFinder
    {
        /// <summary>
        /// ppiHandler is passed by reference, so the native side receives the address of an
        /// interface pointer rather than the pointer itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetHandler([In, MarshalAs(UnmanagedType.Interface)] ref IAdServiceHandler ppiHandler);
        /// <summary>
        /// The handler is passed by value as a plain interface pointer, and a managed object given
        /// here is exposed to the component through a COM-callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetHandler([In, MarshalAs(UnmanagedType.Interface)] IAdServiceHandler piHandler);
    }

    /// <summary>
    /// This is another dual interface, and its DispIds are neither in declaration order nor
    /// contiguous: 101, 103 to 105, 300 to 303, then 108, then 421 to 440. Vtable callers depend on
    /// the declared order while late-bound callers depend on the numbers, so neither can be
    /// rearranged on its own.
    /// </summary>
    [ComImport]
    [Guid("EECA56CF-BF35-4D80-BC35-488F1B6536A6")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAdViewer
    {
        [DispId(101), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowPrintDialog();
        [DispId(103), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NavigateToUrl([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        [DispId(104), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExecuteCommand([In, MarshalAs(UnmanagedType.BStr)] string bstrCommand);
        /// <summary>
        /// The device context and the rectangle are plain 32-bit ints in left, top, right, bottom
        /// order; for example, a 200 by 100 area at the origin is passed as 0, 0, 200, 100.
        /// </summary>
        [DispId(105), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DrawToDC([In] int nDc, [In] int nLeft, [In] int nTop, [In] int nRight, [In] int nBottom);
        [DispId(300), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void _GoBack();
        [DispId(301), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void _GoForward();
        [DispId(302), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void _SaveHistory();
        [DispId(303), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void _ShowHelp([In, MarshalAs(UnmanagedType.BStr)] string bstrTopic);
        /// <summary>
        /// ExecuteCommandEx takes a command string like ExecuteCommand plus an extra int. Because
        /// it is declared after the 300-range members, it takes the vtable slot after _ShowHelp
        /// despite its lower DispId.
        /// </summary>
        [DispId(108), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExecuteCommandEx([In, MarshalAs(UnmanagedType.BStr)] string bstrCommand, [In] int lVal);
        /// <summary>
        /// The twenty ReservedMethod entries hold DispIds 421 to 440 in sequence and fill
        /// consecutive vtable slots, so they must stay in place for the declared layout to match
        /// the native one, and any member added later goes after them.
        /// </summary>
        [DispId(421), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod01();
        [DispId(422), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod02();
        [DispId(423), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod03();
        [DispId(424), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod04();
        [DispId(425), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod05();
        [DispId(426), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod06();
        [DispId(427), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod07();
        [DispId(428), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod08();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(429)]
        void ReservedMethod09();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(430)]
        void ReservedMethod10();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(431)]
        void ReservedMethod11();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(432)]
        void ReservedMethod12();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(433)]
        void ReservedMethod13();
        [DispId(434), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod14();
        [DispId(435), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod15();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(436)]
        void ReservedMethod16();
        [DispId(437), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod17();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(438)]
        void ReservedMethod18();
        [DispId(439), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod19();
        [DispId(440), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReservedMethod20();
    }

    /// <summary>
    /// This dispatch-only event interface is invoked by DispId, and the DispIds here run 1 to 28 in
    /// declaration order. Most handlers end with an IDispatch object named pHandled (bHandled in
    /// OnShowUiItem) typed only as object, so reading or using it goes through late binding.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("A7D421C8-FC4D-488F-AA61-4FEC541A57B8")]
    public interface IAdViewerEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnBeginDraw([In] int nReason, [In, MarshalAs(UnmanagedType.IDispatch)] object pVal);
        /// <summary>
        /// vResult is a VARIANT converted to object, so its runtime type depends on what the
        /// component stores in it; the VARIANT arguments of OnBeginLoadItem, OnEndLoadItem and the
        /// UI item events work the same way.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnEndDraw([In] int nReason, [In, MarshalAs(UnmanagedType.Struct)] object vResult);
        /// <summary>
        /// Button state comes first, then the x and y coordinates, unlike the button events below,
        /// which take only coordinates.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnMouseMove([In] int nButtons, [In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnLButtonDown([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnLButtonUp([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnLButtonDblClick([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnMButtonDown([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnMButtonUp([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnMButtonDblClick([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnRButtonDown([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(11)]
        void OnRButtonUp([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnRButtonDblClick([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        /// <summary>
        /// nWheeldelta sits between the coordinates and pHandled, so a handler reads the third
        /// argument as the wheel amount, not as a button mask.
        /// </summary>
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnMouseWheel([In] int nX, [In] int nY, [In] int nWheeldelta, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        /// <summary>
        /// This event receives the link object and an int index instead of coordinates, whereas
        /// OnOverURL and OnLeaveURL take coordinates plus the link.
        /// </summary>
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnExecuteURL([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageLink, [In] int nIndex, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnOverURL([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pLink, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(16), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnLeaveURL([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pLink);
        [DispId(17), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnKeyDown([In] int wChar, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(18), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnKeyUp([In] int wChar, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(19), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnOverObject([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageObjectNode, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(20), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnLeaveObject([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageObjectNode);
        [DispId(21), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSelectObject([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageObjectNode, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(22)]
        void OnBeginLoadItem([In, MarshalAs(UnmanagedType.BStr)] string bstrItemType, [In, MarshalAs(UnmanagedType.Struct)] object vData);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(23)]
        void OnEndLoadItem([In, MarshalAs(UnmanagedType.BStr)] string bstrItemName, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.Struct)] object vResult);
        /// <summary>
        /// The last parameter is named bHandled but has the same IDispatch type and position as
        /// pHandled in the other events.
        /// </summary>
        [DispId(24), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnShowUiItem([In, MarshalAs(UnmanagedType.BStr)] string bstrItemName, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.IDispatch)] object bHandled);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(25)]
        void OnUpdateUiItem([In, MarshalAs(UnmanagedType.BStr)] string bstrItemName, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData);
        /// <summary>
        /// msg, wparam and lparam all arrive as 32-bit ints, followed by the pHandled object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(26)]
        void OnCommand([In] int msg, [In] int wparam, [In] int lparam, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(27), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnInitLoadItem([In, MarshalAs(UnmanagedType.BStr)] string bstrItemType, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
        [DispId(28), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnUnloadItem([In, MarshalAs(UnmanagedType.BStr)] string bstrItemType, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    }

    /// <summary>
    /// ComVisible(false) keeps these delegates out of what the assembly exposes to COM. Each copies
    /// one IAdViewerEvents method parameter for parameter, with the same marshaling attributes, so
    /// a handler of that delegate type can take that event's arguments. Only OnBeginDraw,
    /// OnBeginLoadItem, OnCommand and OnEndDraw have a delegate here.
    /// </summary>
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnBeginDrawEventHandler([In] int nReason, [In, MarshalAs(UnmanagedType.IDispatch)] object pVal);

    /// <summary>
    /// This mirrors OnBeginLoadItem, DispId 22: the item type string, then a VARIANT payload.
    /// </summary>
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnBeginLoadItemEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrItemType, [In, MarshalAs(UnmanagedType.Struct)] object vData);

    /// <summary>
    /// This mirrors OnCommand, DispId 26, keeping its three int arguments and the pHandled object
    /// in the same order.
    /// </summary>
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnCommandEventHandler([In] int msg, [In] int wparam, [In] int lparam, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);

    /// <summary>
    /// This mirrors OnEndDraw, DispId 2: the int reason, then the result as a VARIANT converted to
    /// object.
    /// </summary>
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnEndDrawEventHandler([In] int nReason, [In, MarshalAs(UnmanagedType.Struct)] object vResult);
}
