/*
 * Six blend choices, from None = 0 through Decal = 5.
 */
namespace DradeZa.PDFGraphics3D.Scene
{
    public enum TextureBlendFunction
    {
        None = 0,
        Multiple = 1,
        Add = 2,
        Replace = 3,
        Blend = 4,
        Decal = 5
    }
}
