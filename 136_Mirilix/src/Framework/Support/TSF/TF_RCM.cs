namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_RCM (C)
    /// </remarks>
    [Flags]
    public enum TF_RCM
    {
        /// <summary/>
        TF_RCM_COMLESS = 0x00000001,

        /// <summary/>
        TF_RCM_VKEY = 0x00000002,

        /// <summary/>
        TF_RCM_HINT_READING_LENGTH = 0x00000004,

        /// <summary/>
        TF_RCM_HINT_COLLISION = 0x00000008,
    }
}
