/*
 * Bit flags for shader attributes, one bit per member, combined with bitwise OR.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    [Flags]
    public enum ShaderAttribFlags : UInt32
    {
        /// <summary>
        /// None is zero, so test it with equality; HasFlag(None) is always true.
        /// </summary>
        None         = 0x00000000,
        Mesh         = 0x00000001,
        Line         = 0x00000002,
        Point        = 0x00000004,
        Glyph        = 0x00000008,
        DirectionNormalMask = 0x00000010,
        BoundingSphereRelativeToParent = 0x00000020,
        Phantom      = 0x00000040,
        // Future Expansion is 0x000000F0
    }
}
