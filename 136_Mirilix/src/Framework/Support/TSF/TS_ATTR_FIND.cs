namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_ATTR_FIND (C)
    /// </remarks>
    [Flags]
    public enum TS_ATTR_FIND
    {
        /// <summary/>
        TS_ATTR_FIND_BACKWARDS = 0x0001,

        /// <summary/>
        TS_ATTR_FIND_WANT_OFFSET = 0x0002,

        /// <summary/>
        TS_ATTR_FIND_UPDATESTART = 0x0004,

        /// <summary/>
        TS_ATTR_FIND_WANT_VALUE = 0x0008,

        /// <summary/>
        TS_ATTR_FIND_WANT_END = 0x0010,

        /// <summary/>
        TS_ATTR_FIND_HIDDEN = 0x0020,
    }
}
