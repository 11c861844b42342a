/*
 * Wraps a creatable COM class so managed code can drive a property-manager page through a
 * runtime-callable wrapper. Every method is extern with an InternalCall, runtime-supplied body, so
 * each call goes straight to the COM object and no managed logic runs. The DispId values run
 * consecutively from 131073 to 131098, one per method, for callers that bind through dispatch.
 * Most methods return an int from the server. The ones that also hand back data do so through ref
 * or out parameters, so callers must read both the return and those parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// Because of ComImport and the Guid, `new PtnrPMPageClass()` asks COM to create the object by
    /// that class id instead of running a managed constructor body. FCanCreate marks the class as
    /// creatable. ClassInterfaceType.None means no extra class interface is generated, so members
    /// are reached through the two implemented interfaces.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("09731C48-E3C7-4154-962C-CFD50714ED45")]
    public class PtnrPMPageClass : IPtnrPMPage, PtnrPMPage
    {
        [MethodImpl(MethodImplOptions.InternalCall , MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131073)]
        public extern virtual int SetButtons([In] int ButtonTypes);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131074)]
        public extern virtual int SetGroupRange([In] int FirstGroupId, [In] int FirstCheckId, [In] int GroupCount);

        [DispId(131075)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual int Show();

        /// <summary>
        /// Status is [In][Out], so the caller's value is sent to the server and whatever the server
        /// writes comes back in the same variable. The result is only 32 bits wide, unlike
        /// GetDialogWindowx64.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131076)]
        public extern virtual int GetDialogWindow([In][Out] ref int Status);

        /// <summary>
        /// The bool return and the Status written back are two separate outputs of one call, so
        /// read Status after the call as well as the bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131077)]
        public extern virtual bool GetGroupVisible([In] int GroupID, [In][Out] ref int Status);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131078)]
        public extern virtual int SetGroupVisible([In] int GroupID, [In] bool Visible);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131079)]
        public extern virtual bool GetGroupExpanded([In] int GroupID, [In][Out] ref int Status);

        [DispId(131080)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual int SetGroupExpanded([In] int GroupID, [In] bool Expanded);

        /// <summary>
        /// ControlAndToolTips is a single int marshalled by reference, and ControlAndToolTipCount
        /// travels beside it as a plain value. The managed signature carries no array length of its
        /// own.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131081)]
        public extern virtual int SetToolTips([In] int ControlAndToolTipCount, [In] ref int ControlAndToolTips);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131082)]
        public extern virtual int RecalculateVerticalSpacing();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131083)]
        public extern virtual int ShowControl([In] int ControlID, [In] int DividerID, [In] bool Show);

        [DispId(131084)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual int AddPage();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131085)]
        public extern virtual int CreatePage([In] int HHandle);

        /// <summary>
        /// Active is out, so no value is sent in and it holds what the server wrote. The int return
        /// is a separate result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131086)]
        public extern virtual int IsPageActive(out bool Active);

        /// <summary>
        /// TipString crosses as a BSTR, so the managed string is copied into a COM-allocated string
        /// for the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131087)]
        public extern virtual int SetControlTip([In] int ControlID, [In][MarshalAs(UnmanagedType.BStr)] string TipString);

        /// <summary>
        /// On return the server's BSTR is converted into a managed string for TipString.
        /// </summary>
        [DispId(131088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual int GetControlTip([In] int ControlID, [MarshalAs(UnmanagedType.BStr)] out string TipString);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131089)]
        public extern virtual int SwitchPage([In] int PageId);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131090)]
        public extern virtual int GetTotalNumberOfPages(out int NumberOfPages);

        [MethodImpl(MethodImplOptions.InternalCall , MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131091)]
        public extern virtual int GetPageIndex(out int PageIndex);

        [DispId(131092)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual int GetPageNumber(out int PageNumber);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131093)]
        public extern virtual int SetPageNumber([In] int PageNumber);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131094)]
        public extern virtual int GetCurrentPageNumber(out int PageNumber);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131095)]
        public extern virtual int SetButtonEnabled([In] int ButtonType, [In] bool BEnabled);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131096)]
        public extern virtual int Redraw();

        /// <summary>
        /// Returns a 64-bit long, so a value such as 0x100000000, which needs more than 32 bits,
        /// survives here but cannot fit in the int returned by GetDialogWindow.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131097)]
        public extern virtual long GetDialogWindowx64([In][Out] ref int Status);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(131098)]
        public extern virtual int SetAllowProgressiveRender([In] bool Allow);
    }
}
