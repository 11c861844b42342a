/*
 * Describes a text run as a count plus a run type, packed on 4 bytes.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TS_RUNINFO (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("A6231949-37C5-4b74-A24E-2A26C327201D")]
    public struct TS_RUNINFO
    {
        public uint uCount;

        /// <summary>
        /// Marshaled as an int holding a TsRunType value.
        /// </summary>
        [ComAliasName("TSF.TsRunType")]
        public TsRunType type;
    }
}
