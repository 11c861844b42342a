namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_CH (C)
    /// </remarks>
    [Flags]
    public enum TS_CH
    {
        /// <summary/>
        TS_CH_PRECEDING_DEL = 0x0001,

        /// <summary/>
        TS_CH_FOLLOWING_DEL = 0x0002,
    }
}
