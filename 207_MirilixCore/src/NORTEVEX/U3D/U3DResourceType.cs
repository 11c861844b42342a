/*
 * Numbers the resource kinds consecutively from Node (0) to MotionRes (6).
 */
namespace Mirilix.Core.NORTEVEX.U3D
{
    public enum U3DResourceType
    {
        Node            = 0,
        ModelRes        = 1,
        LightRes        = 2,
        TextureRes      = 3,
        LitTextureRes   = 4,
        MaterialRes     = 5,
        MotionRes       = 6,
    }
}
