namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_SHIFT (C)
    /// </remarks>
    [Flags]
    public enum TS_SHIFT
    {
        /// <summary/>
        TS_SHIFT_COUNT_HIDDEN = 0x0001,

        /// <summary/>
        [Obsolete("Not used.")]
        TS_SHIFT_HALT_HIDDEN = 0x0002,

        /// <summary/>
        TS_SHIFT_HALT_VISIBLE = 0x0004,

        /// <summary/>
        TS_SHIFT_COUNT_ONLY = 0x0008,
    }
}
