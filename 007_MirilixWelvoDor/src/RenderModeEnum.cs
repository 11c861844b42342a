/*
 * Byte-sized enumeration of sixteen render modes numbered 0 to 15 in sequence; None is zero, so it
 * is the default value of any field of this type.
 */
namespace Mirilix.WelvoDor
{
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
}
