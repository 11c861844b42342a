namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_MOD_* (C)
    /// </remarks>
    [Flags]
    public enum TF_MOD : uint
    {
        /// <summary/>
        TF_MOD_ALT = 0x0001,
        /// <summary/>
        TF_MOD_CONTROL = 0x0002,
        /// <summary/>
        TF_MOD_SHIFT = 0x0004,
        /// <summary/>
        TF_MOD_RALT = 0x0008,
        /// <summary/>
        TF_MOD_RCONTROL = 0x0010,
        /// <summary/>
        TF_MOD_RSHIFT = 0x0020,
        /// <summary/>
        TF_MOD_LALT = 0x0040,
        /// <summary/>
        TF_MOD_LCONTROL = 0x0080,
        /// <summary/>
        TF_MOD_LSHIFT = 0x0100,
        /// <summary/>
        TF_MOD_ON_KEYUP = 0x0200,
        /// <summary/>
        TF_MOD_IGNORE_ALL_MODIFIER = 0x0400,
    }

    /// <remarks>
    /// TF_PRESERVEDKEY (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("77C12F95-B783-450D-879F-1CD2362C6521")]
    public struct TF_PRESERVEDKEY
    {
        /// <summary/>
        public uint uVKey;
        /// <summary/>
        public TF_MOD uModifiers;
    }
}
