/*
 * Declares a ComImport interface of display settings. Apart from the read-only Application, each
 * setting is a read-write pair sharing one DispId. Flags cross as VARIANT_BOOL, sizes and counts
 * as 32-bit integers, colors as unsigned 32-bit values and the font name as a BSTR. The DispIds
 * are not in declaration order: ShowRasterImage has 17 but comes before color properties numbered
 * 16 and 21. Early-bound calls use the declaration position, so members must not be reordered to
 * sort the numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("0B1F1007-6232-4774-9989-5F4EC003AC4F")]
    public interface IAcadPreferencesDisplay {
        AcadApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        bool LayoutDisplayMargins
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool LayoutDisplayPaper
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool LayoutDisplayPaperShadow
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(4)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool LayoutShowPlotSetup
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool LayoutCreateViewport
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(6)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// Both flags here, DisplayScrollBars and DisplayScreenMenu, use VARIANT_BOOL, so true is
        /// sent as -1 and false as 0.
        /// </summary>
        bool DisplayScrollBars
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(7)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool DisplayScreenMenu
        {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(8)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// CursorSize is sent as a 32-bit integer with no range check on the managed side. If the
        /// COM object rejects the value, its failing HRESULT surfaces as an exception from the
        /// setter.
        /// </summary>
        int CursorSize
        {
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(9)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// DockedVisibleLines, like CursorSize, is an unchecked 32-bit integer. Negative or zero
        /// values reach the COM object unchanged.
        /// </summary>
        int DockedVisibleLines
        {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(10)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        bool ShowRasterImage
        {
            [DispId(17)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(17)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// Colors are uint values marshalled as U4, so the full 32-bit pattern crosses with no sign
        /// conversion. How those bits encode a color is defined by the COM side.
        /// </summary>
        uint GraphicsWinModelBackgrndColor
        {
            [DispId(16)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(16)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        uint ModelCrosshairColor
        {
            [DispId(21)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(21)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        uint GraphicsWinLayoutBackgrndColor
        {
            [DispId(24)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(24)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        uint TextWinBackgrndColor
        {
            [DispId(23)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(23)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        uint TextWinTextColor
        {
            [DispId(22)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(22)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        uint LayoutCrosshairColor
        {
            [DispId(25)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(25)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        uint AutoTrackingVecColor
        {
            [DispId(26)]
            [return: MarshalAs(UnmanagedType.U4)]
            get;
            [DispId(26)]
            [param: In, MarshalAs(UnmanagedType.U4)]
            set;
        }

        /// <summary>
        /// TextFont is a BSTR in both directions. A null string crosses as a null BSTR.
        /// </summary>
        string TextFont
        {
            [DispId(28)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(28)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// The font style enum crosses as its 32-bit value. An undefined integer cast to the enum
        /// is not caught here.
        /// </summary>
        AcTextFontStyle TextFontStyle
        {
            [DispId(27)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(27)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        int TextFontSize
        {
            [DispId(29)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(29)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// HistoryLines is a 32-bit integer with no managed-side limits.
        /// </summary>
        int HistoryLines
        {
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(11)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// This flag uses VARIANT_BOOL like the other switches. Its DispId, 14, lies between those
        /// of neighbouring members that are declared elsewhere, which does not affect its slot.
        /// </summary>
        bool MaxAutoCADWindow
        {
            [DispId(14)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(14)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool DisplayLayoutTabs
        {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(15)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool ImageFrameHighlight
        {
            [DispId(19)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(19)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool TrueColorImages
        {
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(18)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// XRefFadeIntensity is the last slot in this interface. It is an unchecked 32-bit integer,
        /// so any added member goes after it.
        /// </summary>
        int XRefFadeIntensity
        {
            [DispId(30)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(30)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }
    }
}
