namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_IE (C)
    /// </remarks>
    public enum TS_IE
    {
        /// <summary/>
        TS_IE_CORRECTION = 1,

        /// <summary/>
        [Obsolete("Not used.")]
        TS_IE_COMPOSITION = 2,
    }
}
