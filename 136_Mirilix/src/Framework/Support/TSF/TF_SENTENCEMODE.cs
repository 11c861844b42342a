namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_SENTENCEMODE (C)
    /// </remarks>
    [Flags]
    public enum TF_SENTENCEMODE
    {
        /// <summary/>
        TF_SENTENCEMODE_NONE = 0x00000000,

        /// <summary/>
        TF_SENTENCEMODE_PLAURALCLAUSE = 0x00000001,

        /// <summary/>
        TF_SENTENCEMODE_SINGLECONVERT = 0x00000002,

        /// <summary/>
        TF_SENTENCEMODE_AUTOMATIC = 0x00000004,

        /// <summary/>
        TF_SENTENCEMODE_PHRASEPREDICT = 0x00000008,

        /// <summary/>
        TF_SENTENCEMODE_CONVERSATION = 0x00000010,
    }
}
