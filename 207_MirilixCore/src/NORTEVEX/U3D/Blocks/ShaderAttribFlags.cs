/*
 * Single-bit flags that combine by OR; None has no bit set.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    [Flags]
    public enum ShaderAttribFlags : uint
    {
        None = 0,
        Mesh = 0x01,
        Line = 0x02,
        Point = 0x04,
        Glyph = 0x08
    }
}
