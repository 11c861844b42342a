namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_POPF (C)
    /// </remarks>
    [Flags]
    public enum TF_POPF
    {
        /// <summary/>
        TF_POPF_ALL = 0x00000001,
    }

    /// <remarks>
    /// TF_SFT (C)
    /// </remarks>
    [Flags]
    public enum TF_SFT : uint
    {
        /// <summary/>
        TF_SFT_SHOWNORMAL = 0x00000001,
        /// <summary/>
        TF_SFT_DOCK = 0x00000002,
        /// <summary/>
        TF_SFT_MINIMIZED = 0x00000004,
        /// <summary/>
        TF_SFT_HIDDEN = 0x00000008,
        /// <summary/>
        TF_SFT_NOTRANSPARENCY = 0x00000010,
        /// <summary/>
        TF_SFT_LOWTRANSPARENCY = 0x00000020,
        /// <summary/>
        TF_SFT_HIGHTRANSPARENCY = 0x00000040,
        /// <summary/>
        TF_SFT_LABELS = 0x00000080,
        /// <summary/>
        TF_SFT_NOLABELS = 0x00000100,
        /// <summary/>
        TF_SFT_EXTRAICONSONMINIMIZED = 0x00000200,
        /// <summary/>
        TF_SFT_NOEXTRAICONSONMINIMIZED = 0x00000400,
        /// <summary/>
        TF_SFT_DESKBAND = 0x00000800,
    }

    /// <remarks>
    /// TF_ST (C)
    /// </remarks>
    [Flags]
    public enum TF_ST : uint
    {
        /// <summary/>
        TF_ST_CORRECTION = 0x0001,
    }

    /// <remarks>
    /// TF_TF (C)
    /// </remarks>
    [Flags]
    public enum TF_TF : uint
    {
        /// <summary/>
        TF_TF_MOVESTART = 0x0001,
        /// <summary/>
        TF_TF_IGNOREEND = 0x0002,
    }

    /// <remarks>
    /// TF_TMF (C)
    /// </remarks>
    [Flags]
    public enum TF_TMF : uint
    {
        /// <summary/>
        TF_TMF_NOACTIVATETIP = 0x00000001,
        /// <summary/>
        TF_TMF_SECUREMODE = 0x00000002,
        /// <summary/>
        TF_TMF_UIELEMENTENABLEDONLY = 0x00000004,
        /// <summary/>
        TF_TMF_COMLESS = 0x00000008,
        /// <summary/>
        TF_TMF_WOW16 = 0x00000010,
        /// <summary/>
        TF_TMF_CONSOLE = 0x00000040,
        /// <summary/>
        TF_TMF_ACTIVATED = 0x80000000,
    }

    /// <remarks>
    /// TF_TMAE (C)
    /// </remarks>
    [Flags]
    public enum TF_TMAE : uint
    {
        /// <summary>Don't activate any TIP and keyboard layout</summary>
        TF_TMAE_NOACTIVATETIP = 0x00000001,
        /// <summary>Secure mode</summary>
        TF_TMAE_SECUREMODE = 0x00000002,
        /// <summary>Activate UIElement-enabled only</summary>
        TF_TMAE_UIELEMENTENABLEDONLY = 0x00000004,
        /// <summary>Come from COM-less app</summary>
        TF_TMAE_COMLESS = 0x00000008,
        /// <summary>Come from Win16 app</summary>
        TF_TMAE_WOW16 = 0x00000010,

        /// <summary>Don't activate any Text Services Framework base keyboard layout</summary>
        TF_TMAE_NOACTIVATEKEYBOARDLAYOUT = 0x00000020,
        /// <summary>Activate Console-enabled TIP only</summary>
        TF_TMAE_CONSOLE = 0x00000040,
    }

    /// <remarks>
    /// TF_TRANSITORYEXTENSION (C)
    /// </remarks>
    [Flags]
    public enum TF_TRANSITORYEXTENSION
    {
        /// <summary>
        /// Zero member, so test it with == rather than HasFlag, which always returns true for zero.
        /// </summary>
        TF_TRANSITORYEXTENSION_NONE = 0x0000,

        /// <summary/>
        TF_TRANSITORYEXTENSION_FLOATING = 0x0001,

        /// <summary/>
        TF_TRANSITORYEXTENSION_ATSELECTION = 0x0002,
    }

    /// <remarks>
    /// TF_TU (C)
    /// </remarks>
    [Flags]
    public enum TF_TU : uint
    {
        /// <summary/>
        TF_TU_CORRECTION = 0x0001,
    }

    /// <remarks>
    /// TF_URP (C)
    /// </remarks>
    [Flags]
    public enum TF_URP
    {
        /// <summary/>
        TF_URP_ALLPROFILES = 0x00000002,
        /// <summary/>
        TF_URP_LOCALPROCESS = 0x00000004,
        /// <summary/>
        TF_URP_LOCALTHREAD = 0x00000008,
    }

    /// <remarks>
    /// TS_AS (C)
    /// </remarks>
    [Flags]
    public enum TS_AS
    {
        /// <summary/>
        TS_AS_TEXT_CHANGE = 0x00000001,
        /// <summary/>
        TS_AS_SEL_CHANGE = 0x00000002,
        /// <summary/>
        TS_AS_LAYOUT_CHANGE = 0x00000004,
        /// <summary/>
        TS_AS_ATTR_CHANGE = 0x00000008,
        /// <summary/>
        TS_AS_STATUS_CHANGE = 0x00000010,
        /// <summary/>
        TS_AS_ALL_SINKS = 0x0000001F,
    }
}
