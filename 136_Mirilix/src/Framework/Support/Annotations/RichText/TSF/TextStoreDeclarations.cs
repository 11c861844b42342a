/*
 * Holds Text Services Framework constants as static read-only values: three service GUIDs, two
 * hidden-text flags and the default-selection index.
 */
using System;

namespace Mirilix.Framework.Support.Annotations.RichText.TSF
{
    /// <summary>
    /// Provides TextStore GUID declaratoins.
    /// </summary>
    public static class TextStoreDeclarations
    {
        public static readonly Guid GUID_TS_SERVICE_DATAOBJECT = new Guid(0x6086FBB5u, 0xE225, 0x46CE, 0xA7, 0x70, 0xC1, 0xBB, 0xD3, 0xE0, 0x5D, 0x7B);
        public static readonly Guid GUID_TS_SERVICE_ACCESSIBLE = new Guid(0xF9786200u, 0xA5BF, 0x4A0F, 0x8C, 0x24, 0xFB, 0x16, 0xF5, 0xD1, 0xAA, 0xBB);
        public static readonly Guid GUID_TS_SERVICE_ACTIVEX = new Guid(0xEA937A50u, 0xC9A6, 0x4B7D, 0x89, 0x4A, 0x49, 0xD9, 0x9B, 0x78, 0x48, 0x34);

        public static readonly int TS_GTA_HIDDEN = 1;
        public static readonly int TS_GEA_HIDDEN = 1;

        /// <summary>
        /// All bits are set, the unsigned form of -1, which TSF reads as the default selection
        /// rather than a real index.
        /// </summary>
        public static readonly uint TS_DEFAULT_SELECTION = uint.MaxValue;
    }
}
