namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    public enum ExtraDataType
    {
        /// <summary>
        /// Pattern is zero, so a default-constructed ExtraDataType reads as Pattern.
        /// </summary>
        Pattern            = 0,
        Picture            = 1,
        Triangles          = 2,
        Quads              = 3,
        //0x004      reserved
        //0x005      reserved
        FaceViewMode        = 6,
        FrameDrawMode       = 7,
        FixedSizeMode       = 8,
        Symbol             = 9,
        Cylinder           = 10,
        Color              = 11,
        LineStipple        = 12,
        Font               = 13,
        Text               = 14,
        Points             = 15,
        Polygon            = 16,
        LineWidth          = 17,

        // The markup builder (034 TessMarkupBuilder) reads the same codes under these names: the
        // three block modes by what it does with them (faces the camera, fixed to the frame at a
        // fixed size, fixed size), the others by the data each one reads.
        AddTriangle             = Triangles,
        AddQuad                 = Quads,
        AddCircle               = FaceViewMode,
        AddCylinder             = FrameDrawMode,
        AddSphere               = FixedSizeMode,
        AddSetPolyLineRGBAColor = Color,
        AddSetFont              = Font,
        AddText                 = Text,

        // Kinds the builder names and does not support, with no code in the list above: the
        // next free values, which no file written to this list carries.
        AddBSplineCurve          = 18,
        AddNURBSCurve            = 19,
        AddPolyPolyLine          = 20,
        AddSetPolyLineColor      = 21,
        AddSetPolyLineIndexColor = 22,
        AddStrokeStyle           = 23,
        AddFillColor             = 24,
        AddFillTexture           = 25,
        AddNURBSSurface          = 26,
        AddAttribute             = 27
    }
}
