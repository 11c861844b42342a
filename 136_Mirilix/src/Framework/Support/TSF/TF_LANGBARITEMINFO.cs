namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_LB_* (C)
    /// </remarks>
    [Flags]
    public enum TF_LBI : uint
    {
        /// <summary/>
        TF_LBI_ICON = 0x00000001,
        /// <summary/>
        TF_LBI_TEXT = 0x00000002,
        /// <summary/>
        TF_LBI_TOOLTIP = 0x00000004,
        /// <summary/>
        TF_LBI_BITMAP = 0x00000008,
        /// <summary/>
        TF_LBI_BALLOON = 0x00000010,
        /// <summary/>
        TF_LBI_CUSTOMUI = 0x00000020,
        /// <summary/>
        TF_LBI_BMPALL = (TF_LBI_BITMAP | TF_LBI_TOOLTIP),
        /// <summary/>
        TF_LBI_BMPBTNALL = (TF_LBI_BMPALL | TF_LBI_TEXT),
        /// <summary/>
        TF_LBI_BTNALL = (TF_LBI_ICON | TF_LBI_TEXT | TF_LBI_TOOLTIP),

        /// <summary/>
        TF_LBI_STATUS = 0x00010000,
    }

    /// <remarks>
    /// TF_LBIStatus (C)
    /// </remarks>
    [Flags]
    public enum TF_LBI_STATUS : uint
    {
        /// <summary/>
        TF_LBI_STATUS_HIDDEN = 0x00000001, /* LBIStatus */

        /// <summary/>
        TF_LBI_STATUS_DISABLED = 0x00000002, /* LBIStatus */

        /// <summary>Only supported for buttons</summary>
        TF_LBI_STATUS_BTN_TOGGLED = 0x00010000, /* LBIBtnStatus */
    }

    /// <remarks>
    /// TF_LBIStyle
    /// </remarks>
    [Flags]
    public enum TF_LBI_STYLE : uint
    {
        /// <summary/>
        TF_LBI_STYLE_HIDDENSTATUSCONTROL = 0x00000001,

        /// <summary/>
        TF_LBI_STYLE_SHOWNINTRAY = 0x00000002,

        /// <summary>Hide whenever I am the only or the last item</summary>
        TF_LBI_STYLE_HIDEONNOOTHERITEMS = 0x00000004,

        /// <summary>Hidden in language bar. Shows in tray only</summary>
        TF_LBI_STYLE_SHOWNINTRAYONLY = 0x00000008,

        /// <summary>Hide by default</summary>
        TF_LBI_STYLE_HIDDENBYDEFAULT = 0x00000010,

        /// <summary>Display the icon with the text color</summary>
        TF_LBI_STYLE_TEXTCOLORICON = 0x00000020,

        /// <summary>Only supported for buttons</summary>
        TF_LBI_STYLE_BTN_BUTTON = 0x00010000,

        /// <summary>Menu button. Only supported for buttons</summary>
        TF_LBI_STYLE_BTN_MENU = 0x00020000,

        /// <summary>Only supported for buttons</summary>
        TF_LBI_STYLE_BTN_TOGGLE = 0x00040000,
    }

    /// <remarks>
    /// TF_LBMENUF_* (C)
    /// </remarks>
    [Flags]
    public enum TF_LBMENUF : uint
    {
        /// <summary/>
        TF_LBMENUF_CHECKED = 0x00000001,
        /// <summary/>
        TF_LBMENUF_SUBMENU = 0x00000002,
        /// <summary/>
        TF_LBMENUF_SEPARATOR = 0x00000004,
        /// <summary/>
        TF_LBMENUF_RADIOCHECKED = 0x00000008,
        /// <summary/>
        TF_LBMENUF_GRAYED = 0x00000010,
    }

    /// <remarks>
    /// TF_LBBALLOONINFO (C)
    /// TfLBBalloonStyle (CS)
    /// </remarks>
    [Guid("F399A969-9E97-4ddd-B974-2BFB934CFBC9")]
    public enum TfLBBalloonStyle
    {
        /// <summary/>
        TF_LB_BALLOON_RECO,
        /// <summary/>
        TF_LB_BALLOON_SHOW,
        /// <summary/>
        TF_LB_BALLOON_MISS,
    }

    /// <summary>
    /// For the flag enums above, composites are plain ORs. For example, BMPALL is 0x08 | 0x04 =
    /// 0x0C, BMPBTNALL is 0x0C | 0x02 = 0x0E, and BTNALL is 0x01 | 0x02 | 0x04 = 0x07.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("37574483-5C50-4092-A55C-922E3A67E5B8")]
    public struct TF_LBBALLOONINFO
    {
        /// <summary>
        /// Stored as the enum's int value. The ordinals 0 to 2 must stay in declaration order.
        /// </summary>
        [ComAliasName("TSF.TfLBBalloonStyle")]
        public TfLBBalloonStyle style;

        /// <summary>
        /// Marshaled as a BSTR, so the interop marshaler allocates and frees the native string.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrText;
    }
}
