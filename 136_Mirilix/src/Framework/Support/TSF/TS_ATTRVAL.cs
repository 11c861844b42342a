/*
 * Text-store attribute value: attribute GUID, overlap id and a VARIANT, with 8-byte packing.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TS_ATTRVAL (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 8), Guid("2CC2B33F-1174-4507-B8D9-5BC0EB37C197")]
    public struct TS_ATTRVAL
    {
        [ComAliasName("TSF.TS_ATTRID")]
        public Guid idAttr;
        public uint dwOverlapId;
        /// <summary>
        /// The object crosses as a VARIANT.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public object varValue;
    }
}
