/*
 * Header for a persisted property, laid out sequentially with 4-byte packing, so field order must
 * match the native struct.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_PERSISTENT_PROPERTY_HEADER_ACP (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("E26D9E1D-691E-4f29-90D7-338DCF1F8CEF")]
    public struct TF_PERSISTENT_PROPERTY_HEADER_ACP
    {
        public Guid guidType;
        /// <summary>
        /// ichStart and cch are signed character counts, while cb is unsigned.
        /// </summary>
        public int ichStart;
        public int cch;
        public uint cb;
        public uint dwPrivate;
        public Guid clsidTIP;
    }
}
