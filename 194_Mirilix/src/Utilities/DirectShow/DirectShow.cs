using System;

namespace Mirilix.Utilities.DirectShow
{
    /// <summary>
    /// Flags for rendering a pin; the value must match DirectShow's own constant.
    /// </summary>
    [Flags]
    public enum AMRenderExFlags
    {
        None = 0,
        RenderToExistingRenderers = 0x00000001
    }

    /// <summary>
    /// Filter-enumeration flags; values mirror DirectShow's category definitions and may be
    /// combined.
    /// </summary>
    [Flags]
    enum CDef
    {
        None = 0x00000000,

        /// <summary>Enumerates filters in all classes registered using REGPINCATEGORY entities.</summary>
        ClassDefault = 0x00000001,
        BypassClassManager = 0x00000002,
        /// <summary>Enumerates filters in all CLSID_ActiveMovieFilters registry entries.</summary>
        ClassLegacy = 0x00000004,
        MeritAboveDoNotUse = 0x00000008,
        /// <summary>Enumerates filters using the DEVMON_CMGR_DEVICE identifier as part of its class.</summary>
        DevmonCMGRDevice = 0x00000010,
        /// <summary>Enumerates filters using the DEVMON_DMO identifier as part of its class.</summary>
        DevmonDMO = 0x00000020,
        /// <summary>Enumerates filters using the DEVMON_PNP_DEVICE identifier as part of its class.</summary>
        DevmonPNPDevice = 0x00000040,
        DevmonFilter = 0x00000080,
        /// <summary>
        /// Covers the four Devmon bits 0x10 through 0x80.
        /// </summary>
        DevmonSelectiveMask = 0x000000f0,
    }

    /// <summary>
    /// Each video standard is one bit so a device can report several at once.
    /// </summary>
    [Flags]
    enum AnalogVideoStandard
    {
        None = 0x00000000,
        NTSC_M = 0x00000001,
        NTSC_M_J = 0x00000002,
        NTSC_433 = 0x00000004,
        PAL_B = 0x00000010,
        PAL_D = 0x00000020,
        PAL_G = 0x00000040,
        PAL_H = 0x00000080,
        PAL_I = 0x00000100,
        PAL_M = 0x00000200,
        PAL_N = 0x00000400,
        PAL_60 = 0x00000800,
        SECAM_B = 0x00001000,
        SECAM_D = 0x00002000,
        SECAM_G = 0x00004000,
        SECAM_H = 0x00008000,
        SECAM_K = 0x00010000,
        SECAM_K1 = 0x00020000,
        SECAM_L = 0x00040000,
        SECAM_L1 = 0x00080000,
        PAL_N_COMBO = 0x00100000,
        /// <summary>
        /// Masks collect each family's bits; PALMask also includes PAL_N_COMBO at 0x00100000.
        /// </summary>
        NTSCMask = 0x00000007,
        PALMask = 0x00100FF0,
        SECAMMask = 0x000FF000
    }

    [Flags]
    enum CameraControlFlags
    {
        None = 0x00000000,
        Auto = 0x00000001,
        Manual = 0x00000002
    }

    /// <summary>
    /// Ordinal values are passed to the camera control interface, so the order of members must not
    /// change.
    /// </summary>
    enum CameraControlProperty
    {
        Pan = 0,
        Tilt,
        Roll,
        Zoom,
        Exposure,
        Iris,
        Focus
    }

    enum AMPropertyPin
    {
        Category = 0,
        Medium
    }

}
