namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_PROFILETYPE (C)
    /// </remarks>
    [Flags]
    public enum TF_PROFILETYPE
    {
        /// <summary/>
        TF_PROFILETYPE_INPUTPROCESSOR = 0x00000001,

        /// <summary/>
        TF_PROFILETYPE_KEYBOARDLAYOUT = 0x00000002,
    }
}
