namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_IAS (C)
    /// </remarks>
    [Flags]
    public enum TS_IAS
    {
        /// <summary/>
        TS_IAS_NOQUERY = 0x0001,

        /// <summary/>
        TS_IAS_QUERYONLY = 0x0002,
    }
}
