/*
 * Flags enum in which zero means no flag is set.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;

    /// <remarks>
    /// TS_TC (C)
    /// </remarks>
    [Flags]
    public enum TS_TC
    {
        TS_TC_NONE = 0x00,
        TS_TC_CORRECTION = 0x01,
    }
}
