namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_LF (C)
    /// </remarks>
    [Flags]
    public enum TS_LF
    {
        /// <summary/>
        TS_LF_SYNC = 0x0001,

        /// <summary/>
        TS_LF_READ = 0x0002,

        /// <summary/>
        TS_LF_READWRITE = 0x0006,
    }
}
