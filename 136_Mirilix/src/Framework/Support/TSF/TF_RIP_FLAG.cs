namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TF_RIP_FLAG (C)
    /// </remarks>
    [Flags]
    public enum TF_RIP_FLAG
    {
        /// <summary/>
        TF_RIP_FLAG_FREEUNUSEDLIBRARIES = 0x00000001,
    }
}
