namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_RIUIE_* (C)
    /// </remarks>
    [Flags]
    public enum TF_RIUIE
    {
        /// <summary/>
        TF_RIUIE_CONTEXT = 0x00000001,

        /// <summary/>
        TF_RIUIE_STRING = 0x00000002,

        /// <summary/>
        TF_RIUIE_MAXREADINGSTRINGLENGTH = 0x00000004,

        /// <summary/>
        TF_RIUIE_ERRORINDEX = 0x00000008,

        /// <summary/>
        TF_RIUIE_VERTICALORDER = 0x00000010,
    }
}
