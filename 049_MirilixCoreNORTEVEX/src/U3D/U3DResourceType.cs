namespace Mirilix.Core.NORTEVEX.U3D
{
    public enum U3DResourceType
    {
        // First, motion resources that describe animatable nodes
        Node        = 0x00000000,

        // Next, shader resources
        ModelRes    = 0x00000001,
        LightRes    = 0x00000002,

        // Then resource resources
        TextureRes    = 0x00000003,
        LitTextureRes = 0x00000004,
        MaterialRes   = 0x00000005,

        // Last, motion resources that describe static lights
        MotionRes   = 0x00000006
    }
}
