namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_ST (C)
    /// </remarks>
    [Flags]
    public enum TS_ST
    {
        /// <summary>
        /// A zero member for a Flags enum, meaning no flag set. It cannot be tested with HasFlag,
        /// which is always true for zero.
        /// </summary>
        TS_ST_NONE = 0x00,

        /// <summary/>
        TS_ST_CORRECTION = 0x01,
    }
}
