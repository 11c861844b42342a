namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_STATUS (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("BC7D979A-846A-444d-AFEF-0A9BFA82B961")]
    public struct TF_STATUS
    {
        /// <summary/>
        public TF_SD_DYNAMIC dwDynamicFlags;

        /// <summary/>
        public TF_SD_STATIC dwStaticFlags;
    }

    /// <remarks>
    /// TF_SD_* (C)
    /// </remarks>
    [Flags]
    public enum TF_SD_DYNAMIC
    {
        /// <summary/>
        TF_SD_READONLY = 0x0001,

        /// <summary/>
        TF_SS_LOADING = 0x0002,

        /// <summary/>
        TF_SS_MASKALL = 0x0003,
    }

    /// <remarks>
    /// TF_SD_* (C)
    /// </remarks>
    [Flags]
    public enum TF_SD_STATIC
    {
        /// <summary/>
        TF_SS_DISJOINTSEL = 0x0001,

        /// <summary/>
        TF_SS_REGIONS = 0x0002,

        /// <summary/>
        TF_SS_TRANSITORY = 0x0004,
    }
}
