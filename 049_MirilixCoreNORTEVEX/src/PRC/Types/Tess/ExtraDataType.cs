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
        LineWidth          = 17
    }
}
