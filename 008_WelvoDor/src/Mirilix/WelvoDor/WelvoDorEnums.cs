/*
 * Declares three enums: two byte-backed ones with explicit consecutive values, and a uint flag set
 * where each view member owns one bit, so views combine with bitwise OR; System supplies the Flags
 * attribute.
 */
using System;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Artwork is 0, so an uninitialized Lighting3DEnum field holds Artwork.
    /// </summary>
    public enum Lighting3DEnum : byte
    {
        Artwork = 0,
        None = 1,
        White = 2,
        Day = 3,
        Night = 4,
        Hard = 5,
        Primary = 6,
        Blue = 7,
        Red = 8,
        Cube = 9,
        CAD = 10,
        Headlamp = 11
    }

    /// <summary>
    /// Values run 0 to 15 without gaps; casting a byte above 15 yields an unnamed value.
    /// </summary>
    public enum RenderModeEnum : byte
    {
        None = 0,

        Solid = 1,

        SolidWireframe = 2,

        Transparent = 3,

        TransparentWireframe = 4,

        BoundingBox = 5,

        TransparentBoundingBox = 6,

        TransparentBoundingBoxOutline = 7,

        Wireframe = 8,

        ShadedWireframe = 9,

        HiddenWireframe = 10,

        Vertices = 11,

        ShadedVertices = 12,

        Illustration = 13,

        SolidOutline = 14,

        ShadedIllustration = 15,
    }

    [Flags]
    public enum View3DAddType : uint
    {
        None = 0,

        Left_Orthoginal = 1 << 0,

        Left_Perspective = 1 << 1,

        Top_Orthoginal = 1 << 2,

        Top_Perspective = 1 << 3,

        Front_Orthoginal = 1 << 4,

        Front_Perspective = 1 << 5,

        Iso_Orthoginal = 1 << 6,

        Iso_Perspective = 1 << 7,

        Right_Orthoginal = 1 << 8,

        Right_Perspective = 1 << 9,

        Back_Orthoginal = 1 << 10,

        Back_Perspective = 1 << 11,

        Bottom_Orthoginal = 1 << 12,

        Bottom_Perspective = 1 << 13,

        /// <summary>
        /// Bit 28 lies outside the view bits 0 to 13, so it can be ORed with any view combination.
        /// </summary>
        Replace_Views = 1 << 28,

        /// <summary>
        /// Combines bits 0, 2, 4 and 6: 1 + 4 + 16 + 64 = 85.
        /// </summary>
        LTFI_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Orthoginal,

        LTFI_Perspective = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Perspective,

        LTF_Orthoginal_I_Perspective = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Perspective,

        LTF_Perspective_I_Orthoginal = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Orthoginal,

        /// <summary>
        /// Adds bits 8, 10 and 12 to 85: 85 + 256 + 1024 + 4096 = 5461.
        /// </summary>
        LTFRBB_Orthoginal = LTFI_Orthoginal | Right_Orthoginal | Back_Orthoginal | Bottom_Orthoginal,
    }
}
