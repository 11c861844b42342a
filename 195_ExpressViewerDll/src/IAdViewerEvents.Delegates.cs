// The event delegates of IAdViewerEvents that the sink helper (Interop.ExpressViewerDll.dll.cs) and the
// ActiveX wrapper (001) name; each mirrors the event method of the same name, as the four beside
// IAdViewerEvents (Interop.ExpressViewerDLL.cs) do.
namespace ExpressViewerDll
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnMouseMoveEventHandler([In] int nButtons, [In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnLButtonDownEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnLButtonUpEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnLButtonDblClickEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnMButtonDownEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnMButtonUpEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnMButtonDblClickEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnRButtonDownEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnRButtonUpEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnRButtonDblClickEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnMouseWheelEventHandler([In] int nX, [In] int nY, [In] int nWheeldelta, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnExecuteURLEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageLink, [In] int nIndex, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnOverURLEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pLink, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnLeaveURLEventHandler([In] int nX, [In] int nY, [In, MarshalAs(UnmanagedType.IDispatch)] object pLink);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnKeyDownEventHandler([In] int wChar, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnKeyUpEventHandler([In] int wChar, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnOverObjectEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageObjectNode, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnLeaveObjectEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageObjectNode);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnSelectObjectEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object piAdPageObjectNode, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnEndLoadItemEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrItemName, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.Struct)] object vResult);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnShowUiItemEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrItemName, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.IDispatch)] object bHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnUpdateUiItemEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrItemName, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnInitLoadItemEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrItemType, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
    [ComVisible(false)]
    public delegate void IAdViewerEvents_OnUnloadItemEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrItemType, [In, MarshalAs(UnmanagedType.Struct)] object vState, [In, MarshalAs(UnmanagedType.Struct)] object vData, [In, MarshalAs(UnmanagedType.IDispatch)] object pHandled);
}
