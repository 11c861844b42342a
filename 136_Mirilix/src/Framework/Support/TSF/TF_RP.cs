namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_RP (C)
    /// </remarks>
    [Flags]
    public enum TF_RP
    {
        /// <summary/>
        TF_RP_HIDDENINSETTINGUI = 0x00000002,

        /// <summary/>
        TF_RP_LOCALPROCESS = 0x00000004,

        /// <summary/>
        TF_RP_LOCALTHREAD = 0x00000008,

        /// <summary/>
        TF_RP_SUBITEMINSETTINGUI = 0x00000010,
    }
}
