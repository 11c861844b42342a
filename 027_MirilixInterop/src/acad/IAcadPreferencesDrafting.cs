/*
 * Declares a ComImport interface of drafting settings. Apart from the read-only Application, each
 * setting is a get/set pair on one DispId. Flags cross as VARIANT_BOOL, and sizes and the
 * alignment enum cross as 32-bit integers. As in the other interfaces, early-bound calls use the
 * declaration position, not the DispId.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("6CA0C79C-A982-409C-9821-76A69E49931A")]
    public interface IAcadPreferencesDrafting {
        AcadApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        bool AutoSnapMarker
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool AutoSnapMagnet
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool AutoSnapTooltip
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(4)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool AutoSnapAperture
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// AutoSnapApertureSize is a 32-bit integer with no managed-side range check. A value the
        /// COM object refuses only shows up as an exception from the setter.
        /// </summary>
        int AutoSnapApertureSize
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(6)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        AcColor AutoSnapMarkerColor
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(7)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// The marker size likewise crosses as an unchecked 32-bit integer.
        /// </summary>
        int AutoSnapMarkerSize
        {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(8)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        bool PolarTrackingVector
        {
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(9)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool FullScreenTrackingVector
        {
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(11)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool AutoTrackTooltip
        {
            [DispId(12)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(12)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// The enum crosses as its 32-bit value in both directions. This is the final slot.
        /// </summary>
        AcAlignmentPointAcquisition AlignmentPointAcquisition
        {
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(13)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }
    }
}
