namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TS_TEXTCHANGE (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("F3181BD6-BCF0-41D3-A81C-474B17EC38FB")]
    public struct TS_TEXTCHANGE
    {
        /// <summary/>
        public int acpStart;

        /// <summary/>
        public int acpOldEnd;

        /// <summary/>
        public int acpNewEnd;
    }
}
