namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TS_SS (C)
    /// </remarks>
    [Flags]
    public enum TS_SS
    {
        /// <summary/>
        TS_SS_DISJOINTSEL = 0x0001,

        /// <summary/>
        TS_SS_REGIONS = 0x0002,

        /// <summary/>
        TS_SS_TRANSITORY = 0x0004,

        /// <summary/>
        TS_SS_NOHIDDENTEXT = 0x0008,
    }

    /// <remarks>
    /// TS_STATUS (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("FEC4F516-C503-45B1-A5FD-7A3D8AB07049")]
    public struct TS_STATUS
    {
        /// <summary/>
        public TS_SD dwDynamicFlags;

        /// <summary/>
        public TS_SS dwStaticFlags;
    }

    /// <remarks>
    /// TS_SD (C)
    /// </remarks>
    [Flags]
    public enum TS_SD
    {
        /// <summary/>
        TS_SD_READONLY = 0x0001,

        /// <summary/>
        TS_SD_LOADING = 0x0002,

        /// <summary/>
        TS_SD_MASKALL = 0x0003,
    }
}
