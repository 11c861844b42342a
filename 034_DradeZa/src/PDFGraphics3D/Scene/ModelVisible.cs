/*
 * Bit values where FrontAndBack = 1 | 2 = 3 and NotVisible = 0 sets no bit.
 */
namespace DradeZa.PDFGraphics3D.Scene
{
    public enum ModelVisible : uint
    {
        NotVisible = 0,
        Front = 1,
        Back = 2,
        FrontAndBack = Front | Back
    };
}
